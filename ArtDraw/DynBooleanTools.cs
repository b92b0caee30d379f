/*
 * Runs a tool window that lets the user pick two shapes in the 3D view, previews a path boolean
 * between them and, on Apply, writes the result into the drawing database. Picks go through
 * SetFirstEntity and SetSecondEntity, which raise dirty flags. The refresh handler rebuilds vertex
 * arrays only for the dirty parts, and the render handler draws them with Direct3D lines, running
 * the refresh itself first whenever anything is still dirty. Apply repeats the preview's boolean,
 * adds and joins the resulting entities and may delete the originals, all in one undo block. Event
 * handlers are attached in the constructor and detached on close, and a user close reports every
 * created entity to the MDI parent.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using ArtDataSet;
using DataTools;
using CydeDor;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using ArtControlLibrary.DisplayComponent.DXDisplay;

namespace ArtDraw
{
	/// <summary>
	/// Picks two shapes in the 3D view and previews the boolean result. The first outline is drawn
	/// green, the second hot pink and the result red.
	/// </summary>
	public class DynBooleanTools : Form
	{
		/// <summary>
		/// The owning drawing form; its dataBase holds every entity that is picked, added or
		/// deleted here.
		/// </summary>
		private FormDraw formDraw;

		/// <summary>
		/// Taken from formDraw.displayForm; its Art3D raises the mouse, refresh and render events
		/// handled below.
		/// </summary>
		private ArtDisplay.FormDisplay display;

		/// <summary>
		/// Stays between -1 and 1 because of the focus timer's tick, which counts the focus calls
		/// made on each side of the window edge.
		/// </summary>
		private int focusCounter;

		/// <summary>
		/// Guards only the refresh and render subscriptions; the mouse handlers are added and
		/// removed whatever its value.
		/// </summary>
		private bool handlersAttached;

		/// <summary>
		/// Created on the first refresh that has a shape set, from the capabilities of the device
		/// passed in the event.
		/// </summary>
		private VertexBufferDictionary vertexBuffers;

		/// <summary>
		/// Collects the entities added by every Apply since the handlers were attached, and is
		/// reported when the user closes the window.
		/// </summary>
		private List<Entity> createdEntities = new List<Entity>();

		private Entity firstEntity;

		private Entity secondEntity;

		/// <summary>
		/// Set only by an operation change and cleared when resultLines is rebuilt, which needs
		/// both slots to be filled.
		/// </summary>
		private bool resultDirty;

		/// <summary>
		/// Set by SetFirstEntity when the entity changes and cleared once firstOutline is rebuilt.
		/// </summary>
		private bool firstDirty;

		private bool secondDirty;

		/// <summary>
		/// Vertex strip of the first shape, drawn green; stays from the last build even when the
		/// slot is cleared, so drawing checks the slot as well.
		/// </summary>
		private Vector3[] firstOutline;

		private Vector3[] secondOutline;

		/// <summary>
		/// Flattened result as separate start/end pairs, drawn red; null whenever one slot is empty
		/// during a refresh.
		/// </summary>
		private Vector3[] resultLines;

		private IContainer components;

		private Label labelFirst;

		private Label labelSecond;

		private Button buttonSwap;

		private RadioButton radioIntersection;

		private RadioButton radioExclude;

		private RadioButton radioDifference;

		private RadioButton radioUnion;

		private Button buttonApply;

		private Button buttonClose;

		private Label labelOperation;

		private CheckBox checkKeepFirst;

		private CheckBox checkKeepSecond;

		private Label labelFirstMarker;

		private Label labelSecondMarker;

		private Timer focusTimer;

		/// <summary>
		/// InitializeComponent must come before AttachHandlers, because the setters called there
		/// write to labelFirst and labelSecond.
		/// </summary>
		public DynBooleanTools(FormDraw formDraw)
		{
			this.formDraw = formDraw;
			display = this.formDraw.displayForm;
			InitializeComponent();
			AttachHandlers();
		}

		private Entity GetFirstEntity()
		{
			return firstEntity;
		}

		/// <summary>
		/// The outline is marked for rebuilding only when the shape actually changes.
		/// </summary>
		private void SetFirstEntity(Entity entity)
		{
			if (firstEntity != entity)
			{
				firstDirty = true;
			}
			firstEntity = entity;
			// An empty slot shows one resource string; a filled one shows another string with the
			// entity ID appended.
			labelFirst.Text = ((entity == null) ? ResourceStrings.LookupString(25866743) : (ResourceStrings.LookupString(25866720) + entity.EntityID));
		}

		private Entity GetSecondEntity()
		{
			return secondEntity;
		}

		private void SetSecondEntity(Entity entity)
		{
			if (secondEntity != entity)
			{
				secondDirty = true;
			}
			secondEntity = entity;
			labelSecond.Text = ((entity == null) ? ResourceStrings.LookupString(25866743) : (ResourceStrings.LookupString(25866720) + entity.EntityID));
		}

		private void DynBooleanTools_Load(object sender, EventArgs e)
		{
			focusTimer.Enabled = true;
		}

		private void AttachHandlers()
		{
			if (!handlersAttached)
			{
				handlersAttached = true;
				display.Art3D.RefreshModules += Display_RefreshModules;
				display.Art3D.RenderModulesTop += Display_RenderModulesTop;
			}
			// The first two selected entities fill the slots, and any missing one stays null.
			SetFirstEntity(Enumerable.ElementAtOrDefault(formDraw.dataBase.Selection, 0));
			SetSecondEntity(Enumerable.ElementAtOrDefault(formDraw.dataBase.Selection, 1));
			display.Art3D.MouseDown += Display_MouseDown;
			display.Art3D.MouseMove += Display_MouseMove;
			display.Art3D.MouseUp += Display_MouseUp;
			createdEntities.Clear();
		}

		private void DetachHandlers()
		{
			if (handlersAttached)
			{
				handlersAttached = false;
				display.Art3D.RefreshModules -= Display_RefreshModules;
				display.Art3D.RenderModulesTop -= Display_RenderModulesTop;
			}
			display.Art3D.MouseDown -= Display_MouseDown;
			display.Art3D.MouseMove -= Display_MouseMove;
			display.Art3D.MouseUp -= Display_MouseUp;
		}

		/// <summary>
		/// Only left clicks pick. The click is converted to drawing coordinates and the nearest
		/// entity on the current work sheet within the view's selection tolerance is chosen; if
		/// there is none, nothing changes.
		/// </summary>
		private void Display_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				VectorPair vectorPair = display.Art3D.ConvertMouseCoordinates(e.Location);
				Entity entity = formDraw.dataBase.FindNearestTo(((double)vectorPair.xreal), ((double)vectorPair.yreal), (double)display.Art3D.m_CurrentView.SelectionTolerance, SettingsData.Globals.WorkSheet);
				if (entity == null)
				{
					return;
				}
				if (entity != GetFirstEntity())
				{
					// Shapes inside a group are refused with a message and not picked.
					if (formDraw.dataBase.GetContainingGroup(entity) != null)
					{
						ArtMessageBox.MessageBoxEx.Show(ResourceStrings.LookupString(25866696));
						return;
					}
					// Text can't be picked directly: the user is asked to convert it, and Cancel
					// leaves the text as it is and picks nothing.
					SimpleText simpleText = entity as SimpleText;
					if (simpleText != null)
					{
						if (ArtMessageBox.MessageBoxEx.Show(ResourceStrings.LookupString(25866632), ResourceStrings.LookupString(25866576), MessageBoxButtons.OKCancel) == DialogResult.OK)
						{
							formDraw.dataBase.EnableMutipleUndo();
							formDraw.dataBase.Delete(entity);
							foreach (Entity item in simpleText.LetterShapes)
							{
								formDraw.dataBase.Add(item);
								formDraw.dataBase.SetSheetNumber(item, entity.SheetNumber);
							}
							formDraw.dataBase.DisableMutipleUndo();
							// After the text is split into letter shapes, the click is replayed so
							// the letter under the cursor is picked. Deleting the text and adding
							// the letters share one multiple-undo block.
							Display_MouseDown(sender, e);
						}
						return;
					}
					// The new pick becomes the first shape and the previous first moves to second.
					// Two clicks fill both slots and a third drops the older one. Clicking the
					// current first shape changes nothing.
					SetSecondEntity(GetFirstEntity());
					SetFirstEntity(entity);
					display.Art3D.UpdateDisplay = true;
				}
			}
		}

		private void Display_MouseUp(object sender, MouseEventArgs e)
		{
		}

		private void Display_MouseMove(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// When both slots are empty this returns at once and leaves all three arrays as they were;
		/// the render handler also returns early then, so none of them is drawn.
		/// </summary>
		private void Display_RefreshModules(object sender, RefreshModuleEventArgs e)
		{
			if (GetFirstEntity() == null && GetSecondEntity() == null)
			{
				return;
			}
			if (vertexBuffers == null)
			{
				vertexBuffers = new VertexBufferDictionary(e.Device.DeviceCaps);
			}
			if (GetFirstEntity() != null && GetSecondEntity() != null)
			{
				// The result is rebuilt only when the operation or either shape changed. With only
				// one shape set, resultLines is null and resultDirty stays set.
				if (resultDirty || firstDirty || secondDirty)
				{
					List<Vector3> resultPoints = new List<Vector3>();
					// Reads the radio buttons at build time, so the preview always matches the
					// operation Apply would use.
					PathBoolean.ClipType type = GetClipType();
					// The shape's own ID is removed from the returned IDs. The segments of the
					// remaining IDs go to DoBoolean as extra path lists beside the main outline,
					// and IDs that look up to null are skipped.
					List<int> firstIDs = formDraw.dataBase.GetEntityIDs(new Entity[1] { GetFirstEntity() });
					firstIDs.Remove(GetFirstEntity().EntityID);
					List<int> secondIDs = formDraw.dataBase.GetEntityIDs(new Entity[1] { GetSecondEntity() });
					secondIDs.Remove(GetSecondEntity().EntityID);
					IList<IList<DSegment2D>> firstExtraPaths = new List<IList<DSegment2D>>();
					IList<IList<DSegment2D>> secondExtraPaths = new List<IList<DSegment2D>>();
					foreach (int id in firstIDs)
					{
						Entity entity = formDraw.dataBase[id];
						if (entity != null)
						{
							firstExtraPaths.Add(entity.Segments);
						}
					}
					foreach (int id in secondIDs)
					{
						Entity entity = formDraw.dataBase[id];
						if (entity != null)
						{
							secondExtraPaths.Add(entity.Segments);
						}
					}
					// The first shape's segments and extra paths form one side, the second's the
					// other; the order matters for Difference.
					IList<IList<DSegment2D>> resultPaths = PathBoolean.DoBoolean(type, GetFirstEntity().Segments, GetSecondEntity().Segments, firstExtraPaths, secondExtraPaths);
					foreach (IList<DSegment2D> path in resultPaths)
					{
						// Each flattened segment adds its start and end, so resultLines is a list
						// of separate pairs rather than a strip.
						foreach (DSegment2D segment in path.ToLines(0.1, 0.6))
						{
							DPoint3D start = segment.P13D;
							resultPoints.Add(new Vector3(((float)start.X), ((float)start.Y), ((float)start.Z)));
							DPoint3D end = segment.P23D;
							resultPoints.Add(new Vector3(((float)end.X), ((float)end.Y), ((float)end.Z)));
						}
					}
					resultLines = resultPoints.ToArray();
					resultDirty = false;
				}
			}
			else
			{
				resultLines = null;
			}
			// An outline is rebuilt only when its slot is filled and marked dirty, so an emptied
			// slot keeps its old array until a new shape is set.
			if ((GetFirstEntity() != null) & firstDirty)
			{
				List<Vector3> firstPoints = new List<Vector3>();
				// Builds a strip: the first segment adds both ends and later ones only their end.
				// N segments give N+1 vertices, which assumes each segment starts where the
				// previous one ended.
				foreach (DSegment2D segment in GetFirstEntity().Segments.ToLines(0.1, 0.4))
				{
					if (firstPoints.Count == 0)
					{
						DPoint3D start = segment.P13D;
						firstPoints.Add(new Vector3(((float)start.X), ((float)start.Y), ((float)start.Z)));
					}
					DPoint3D end = segment.P23D;
					firstPoints.Add(new Vector3(((float)end.X), ((float)end.Y), ((float)end.Z)));
				}
				firstOutline = firstPoints.ToArray();
				firstDirty = false;
			}
			// Same strip building as for the first shape, feeding secondOutline.
			if ((GetSecondEntity() != null) & secondDirty)
			{
				List<Vector3> secondPoints = new List<Vector3>();
				foreach (DSegment2D segment in GetSecondEntity().Segments.ToLines(0.1, 0.4))
				{
					if (secondPoints.Count == 0)
					{
						DPoint3D start = segment.P13D;
						secondPoints.Add(new Vector3(((float)start.X), ((float)start.Y), ((float)start.Z)));
					}
					DPoint3D end = segment.P23D;
					secondPoints.Add(new Vector3(((float)end.X), ((float)end.Y), ((float)end.Z)));
				}
				secondOutline = secondPoints.ToArray();
				secondDirty = false;
			}
		}

		/// <summary>
		/// Draws the preview above the scene; any exception while drawing is swallowed so one bad
		/// frame leaves rendering as it was.
		/// </summary>
		private void Display_RenderModulesTop(object sender, RenderModuleEventArgs e)
		{
			Microsoft.DirectX.Direct3D.Line line = null;
			float slopeScaleDepthBias = 0f;
			float depthBias = 0f;
			int index = 0;
			try
			{
				if (GetFirstEntity() == null && GetSecondEntity() == null)
				{
					return;
				}
				// Refresh is run here when anything is dirty, so the preview follows changes even
				// if no refresh event came first.
				if (firstDirty || secondDirty || resultDirty)
				{
					Display_RefreshModules(sender, new RefreshModuleEventArgs(e.Device, e.DrawingLayers));
				}
				if (resultLines != null || firstOutline != null || secondOutline != null)
				{
					// A new Line is created for each frame and disposed before the frame ends;
					// outlines use width 3 and result segments width 6.
					line = new Microsoft.DirectX.Direct3D.Line(e.Device);
					line.Antialias = true;
					// World, then view, then projection, in Direct3D's row-vector order, so
					// DrawTransform takes the stored points straight to the screen.
					Matrix matrix = display.Art3D.WorldMatrix * display.Art3D.ViewMatrix * display.Art3D.ProjectionMatrix;
					_ = display.Art3D.ProjectionMatrix * display.Art3D.ViewMatrix * display.Art3D.WorldMatrix;
					line.Width = 3f;
					// The slot check keeps a stale outline hidden once its shape has been cleared,
					// for example after Apply deletes it.
					if (GetFirstEntity() != null && firstOutline != null)
					{
						line.DrawTransform(firstOutline, matrix, System.Drawing.Color.Green);
					}
					if (GetSecondEntity() != null && secondOutline != null)
					{
						line.DrawTransform(secondOutline, matrix, System.Drawing.Color.HotPink);
					}
					// The depth bias is saved, made negative so the red result lines sit in front
					// of coplanar geometry, and restored afterwards.
					slopeScaleDepthBias = e.Device.RenderState.SlopeScaleDepthBias;
					depthBias = e.Device.RenderState.DepthBias;
					e.Device.RenderState.SlopeScaleDepthBias = -1f;
					e.Device.RenderState.DepthBias = -1E-05f;
					_ = display.Art3D.m_CurrentView.SelRectLineScaleFactor;
					if (resultLines != null)
					{
						// The counter drops by two per pass because of the extra decrement below.
						// With 6 vertices it draws (4,5), (2,3), (0,1). This relies on resultLines
						// having even length.
						for (index = resultLines.Length - 1; index >= 0; index--)
						{
							index--;
							line.Width = 6f;
							line.DrawTransform(new Vector3[2]
							{
								resultLines[index],
								resultLines[(index + 1)]
							}, matrix, System.Drawing.Color.Red);
							line.Antialias = true;
						}
					}
					if (line != null)
					{
						line.Dispose();
					}
					e.Device.RenderState.DepthBias = depthBias;
					e.Device.RenderState.SlopeScaleDepthBias = slopeScaleDepthBias;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Union is returned when none of the other three buttons is checked; the designer also
		/// starts with radioUnion checked.
		/// </summary>
		private PathBoolean.ClipType GetClipType()
		{
			PathBoolean.ClipType result = PathBoolean.ClipType.Union;
			if (radioIntersection.Checked)
			{
				result = PathBoolean.ClipType.Intersection;
			}
			else if (radioExclude.Checked)
			{
				result = PathBoolean.ClipType.Xor;
			}
			else if (radioDifference.Checked)
			{
				result = PathBoolean.ClipType.Difference;
			}
			return result;
		}

		/// <summary>
		/// Does nothing unless both slots are filled. The extra paths are gathered exactly as in
		/// the preview, so the applied result matches what was drawn red.
		/// </summary>
		private void buttonApply_Click(object sender, EventArgs e)
		{
			if (GetFirstEntity() == null || GetSecondEntity() == null)
			{
				return;
			}
			// Everything Apply adds or deletes is grouped into one undo step, closed at the end.
			formDraw.dataBase.EnableMutipleUndo();
			PathBoolean.ClipType type = GetClipType();
			List<int> firstIDs = formDraw.dataBase.GetEntityIDs(new Entity[1] { GetFirstEntity() });
			firstIDs.Remove(GetFirstEntity().EntityID);
			List<int> secondIDs = formDraw.dataBase.GetEntityIDs(new Entity[1] { GetSecondEntity() });
			secondIDs.Remove(GetSecondEntity().EntityID);
			IList<IList<DSegment2D>> firstExtraPaths = new List<IList<DSegment2D>>();
			IList<IList<DSegment2D>> secondExtraPaths = new List<IList<DSegment2D>>();
			foreach (int id in firstIDs)
			{
				Entity entity = formDraw.dataBase[id];
				if (entity != null)
				{
					firstExtraPaths.Add(entity.Segments);
				}
			}
			foreach (int id in secondIDs)
			{
				Entity entity = formDraw.dataBase[id];
				if (entity != null)
				{
					secondExtraPaths.Add(entity.Segments);
				}
			}
			IList<IList<DSegment2D>> resultPaths = DataTools.PathBoolean.DoBoolean(type, GetFirstEntity().Segments, GetSecondEntity().Segments, firstExtraPaths, secondExtraPaths);
			// A null or empty result creates nothing, but the originals are still deleted
			// according to the check boxes.
			if (resultPaths != null && resultPaths.Count != 0)
			{
				IList<OpenContour> openContours = new List<OpenContour>();
				foreach (IList<DSegment2D> path in resultPaths)
				{
					if (path.Count == 0)
					{
						continue;
					}
					// Open pieces from all result paths are collected first and joined together
					// afterwards. Only closed entities and the joined output are recorded in
					// createdEntities.
					IList<Entity> addedEntities = formDraw.dataBase.Add(path, 0.01);
					{
						foreach (Entity addedEntity in addedEntities)
						{
							if (addedEntity is OpenContour)
							{
								openContours.Add((OpenContour)addedEntity);
							}
							else
							{
								createdEntities.Add(addedEntity);
							}
							formDraw.dataBase.SetSheetNumber(addedEntity, SettingsData.Globals.WorkSheet);
						}
						continue;
					}
				}
				// Joining runs once over the open pieces from all paths, so pieces from different
				// paths can join into one contour.
				createdEntities.AddRange(CleanupTool.OpenContourJoining(formDraw.dataBase, openContours, null));
			}
			// An unchecked box deletes the shape. Clearing the slot stops its preview and blocks a
			// second Apply.
			if (!checkKeepFirst.Checked)
			{
				formDraw.dataBase.Delete(GetFirstEntity());
				SetFirstEntity(null);
			}
			if (!checkKeepSecond.Checked)
			{
				formDraw.dataBase.Delete(GetSecondEntity());
				SetSecondEntity(null);
			}
			formDraw.dataBase.DisableMutipleUndo();
			display.Art3D.UpdateDisplay = true;
		}

		/// <summary>
		/// Swapping marks both outlines dirty whenever the two shapes differ.
		/// </summary>
		private void buttonSwap_Click(object sender, EventArgs e)
		{
			// With one slot empty, a swap simply moves the shape to the other slot and clears the
			// one it left.
			Entity first = GetFirstEntity();
			Entity second = GetSecondEntity();
			SetFirstEntity(second);
			SetSecondEntity(first);
			display.Art3D.UpdateDisplay = true;
		}

		/// <summary>
		/// The window is hidden and the timer stopped before anything else, so no tick moves focus
		/// while the window closes.
		/// </summary>
		private void DynBooleanTools_FormClosed(object sender, FormClosedEventArgs e)
		{
			base.Visible = false;
			focusTimer.Enabled = false;
			// The created shapes are reported only when the user closes the window.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				// Runs for a user close whether or not anything was created; the opening and
				// closing commands are sent only when at least one entity exists.
				SettingsData.Globals.ActivateSelect.Invoke(SettingsData.Globals.MdiParent, null);
				// Each created entity's ID is sent to the MDI parent as a command, between an
				// opening command and a closing command.
				if (createdEntities.Count > 0)
				{
					SettingsData.Globals.ExecuteMdiParent(ResourceStrings.LookupString(25866535));
					foreach (Entity entity in createdEntities)
					{
						SettingsData.Globals.ExecuteMdiParent(ResourceStrings.LookupString(25866545) + entity.EntityID);
					}
					SettingsData.Globals.ExecuteMdiParent(ResourceStrings.LookupString(25866507));
				}
			}
			// Runs for every close reason, so the display stops sending events here even when the
			// window is closed in code.
			DetachHandlers();
		}

		/// <summary>
		/// CheckedChanged fires for both the button losing its check and the one gaining it, so
		/// this runs twice per switch; each run labels whichever button is checked now.
		/// </summary>
		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			if (radioUnion.Checked)
			{
				labelOperation.Text = ResourceStrings.LookupString(25866473);
			}
			else if (radioDifference.Checked)
			{
				labelOperation.Text = ResourceStrings.LookupString(25866493);
			}
			else if (radioIntersection.Checked)
			{
				labelOperation.Text = ResourceStrings.LookupString(25866444);
			}
			else if (radioExclude.Checked)
			{
				labelOperation.Text = ResourceStrings.LookupString(25866461);
			}
			// Changing the operation leaves both outlines as they are and only rebuilds the
			// result.
			resultDirty = true;
			display.Art3D.UpdateDisplay = true;
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Marks the event handled, so the request does not go on to the parent.
		/// </summary>
		private void DynBooleanTools_HelpRequested(object sender, HelpEventArgs e)
		{
			Help.ShowHelp(this, ResourceStrings.LookupString(25866413), HelpNavigator.KeywordIndex, ResourceStrings.LookupString(25866424));
			e.Handled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and lays out the controls and wires their events. The focus timer keeps its
		/// default interval. On each tick, a pointer outside the window focuses the MDI parent
		/// while focusCounter is below 1 and raises it, and a pointer inside focuses this window
		/// while the counter is above -1 and lowers it. Traced from -1 with the pointer outside,
		/// two ticks focus the parent and take the counter through 0 to 1, and later ticks do
		/// nothing until the pointer comes back in.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.labelFirst = new System.Windows.Forms.Label();
            this.labelSecond = new System.Windows.Forms.Label();
            this.buttonSwap = new System.Windows.Forms.Button();
            this.radioUnion = new System.Windows.Forms.RadioButton();
            this.radioDifference = new System.Windows.Forms.RadioButton();
            this.radioExclude = new System.Windows.Forms.RadioButton();
            this.radioIntersection = new System.Windows.Forms.RadioButton();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelOperation = new System.Windows.Forms.Label();
            this.checkKeepFirst = new System.Windows.Forms.CheckBox();
            this.checkKeepSecond = new System.Windows.Forms.CheckBox();
            this.labelFirstMarker = new System.Windows.Forms.Label();
            this.labelSecondMarker = new System.Windows.Forms.Label();
            this.focusTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelFirst
            // 
            this.labelFirst.AutoEllipsis = true;
            this.labelFirst.Location = new System.Drawing.Point(74, 12);
            this.labelFirst.Name = "labelFirst";
            this.labelFirst.Size = new System.Drawing.Size(137, 20);
            this.labelFirst.TabIndex = 2;
            this.labelFirst.Text = "Select 1st object";
            this.labelFirst.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSecond
            // 
            this.labelSecond.AutoEllipsis = true;
            this.labelSecond.Location = new System.Drawing.Point(74, 38);
            this.labelSecond.Name = "labelSecond";
            this.labelSecond.Size = new System.Drawing.Size(137, 20);
            this.labelSecond.TabIndex = 2;
            this.labelSecond.Text = "Select 1st object";
            this.labelSecond.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSwap
            // 
            this.buttonSwap.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSwap.Image = ButtonImages.SwapIcon();
            this.buttonSwap.Location = new System.Drawing.Point(12, 12);
            this.buttonSwap.Name = "buttonSwap";
            this.buttonSwap.Size = new System.Drawing.Size(30, 46);
            this.buttonSwap.TabIndex = 3;
            this.buttonSwap.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSwap.UseVisualStyleBackColor = true;
            this.buttonSwap.Click += new System.EventHandler(this.buttonSwap_Click);
            // 
            // radioUnion
            // 
            this.radioUnion.Checked = true;
            this.radioUnion.Image = ButtonImages.Union();
            this.radioUnion.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.radioUnion.Location = new System.Drawing.Point(12, 64);
            this.radioUnion.Name = "radioUnion";
            this.radioUnion.Size = new System.Drawing.Size(45, 34);
            this.radioUnion.TabIndex = 4;
            this.radioUnion.TabStop = true;
            this.radioUnion.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioUnion.UseVisualStyleBackColor = true;
            this.radioUnion.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // radioDifference
            // 
            this.radioDifference.Image = ButtonImages.Difference();
            this.radioDifference.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.radioDifference.Location = new System.Drawing.Point(63, 64);
            this.radioDifference.Name = "radioDifference";
            this.radioDifference.Size = new System.Drawing.Size(45, 34);
            this.radioDifference.TabIndex = 4;
            this.radioDifference.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioDifference.UseVisualStyleBackColor = true;
            this.radioDifference.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // radioExclude
            // 
            this.radioExclude.Image = ButtonImages.Exclude();
            this.radioExclude.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.radioExclude.Location = new System.Drawing.Point(114, 64);
            this.radioExclude.Name = "radioExclude";
            this.radioExclude.Size = new System.Drawing.Size(45, 34);
            this.radioExclude.TabIndex = 4;
            this.radioExclude.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioExclude.UseVisualStyleBackColor = true;
            this.radioExclude.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // radioIntersection
            // 
            this.radioIntersection.Image = ButtonImages.Intersection();
            this.radioIntersection.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.radioIntersection.Location = new System.Drawing.Point(165, 64);
            this.radioIntersection.Name = "radioIntersection";
            this.radioIntersection.Size = new System.Drawing.Size(45, 34);
            this.radioIntersection.TabIndex = 4;
            this.radioIntersection.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioIntersection.UseVisualStyleBackColor = true;
            this.radioIntersection.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(12, 145);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(199, 23);
            this.buttonApply.TabIndex = 5;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(12, 174);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(199, 23);
            this.buttonClose.TabIndex = 5;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // labelOperation
            // 
            this.labelOperation.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelOperation.Location = new System.Drawing.Point(12, 101);
            this.labelOperation.Name = "labelOperation";
            this.labelOperation.Size = new System.Drawing.Size(199, 20);
            this.labelOperation.TabIndex = 6;
            this.labelOperation.Text = "Union";
            this.labelOperation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkKeepFirst
            // 
            this.checkKeepFirst.AutoSize = true;
            this.checkKeepFirst.Location = new System.Drawing.Point(12, 124);
            this.checkKeepFirst.Name = "checkKeepFirst";
            this.checkKeepFirst.Size = new System.Drawing.Size(61, 17);
            this.checkKeepFirst.TabIndex = 7;
            this.checkKeepFirst.Text = "Keep W";
            this.checkKeepFirst.UseVisualStyleBackColor = true;
            // 
            // checkKeepSecond
            // 
            this.checkKeepSecond.AutoSize = true;
            this.checkKeepSecond.Location = new System.Drawing.Point(79, 124);
            this.checkKeepSecond.Name = "checkKeepSecond";
            this.checkKeepSecond.Size = new System.Drawing.Size(61, 17);
            this.checkKeepSecond.TabIndex = 7;
            this.checkKeepSecond.Text = "Keep P";
            this.checkKeepSecond.UseVisualStyleBackColor = true;
            // 
            // labelFirstMarker
            // 
            this.labelFirstMarker.BackColor = System.Drawing.Color.Green;
            this.labelFirstMarker.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFirstMarker.ForeColor = System.Drawing.Color.White;
            this.labelFirstMarker.Location = new System.Drawing.Point(48, 13);
            this.labelFirstMarker.Name = "labelFirstMarker";
            this.labelFirstMarker.Size = new System.Drawing.Size(20, 20);
            this.labelFirstMarker.TabIndex = 8;
            this.labelFirstMarker.Text = "First";
            this.labelFirstMarker.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelSecondMarker
            // 
            this.labelSecondMarker.BackColor = System.Drawing.Color.HotPink;
            this.labelSecondMarker.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSecondMarker.ForeColor = System.Drawing.Color.White;
            this.labelSecondMarker.Location = new System.Drawing.Point(48, 39);
            this.labelSecondMarker.Name = "labelSecondMarker";
            this.labelSecondMarker.Size = new System.Drawing.Size(20, 20);
            this.labelSecondMarker.TabIndex = 8;
            this.labelSecondMarker.Text = "Prim";
            this.labelSecondMarker.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // focusTimer
            // 
            this.focusTimer.Enabled = true;
            this.focusTimer.Tick += new System.EventHandler((sender, e) =>
            {
                if (!Bounds.Contains(MousePosition))
                {
                    if (focusCounter < 1)
                    {
                        SettingsData.Globals.MdiParent.Focus();
                        focusCounter++;
                    }
                }
                else if (focusCounter > -1)
                {
                    Focus();
                    focusCounter--;
                }
            });
            // 
            // DynBooleanTools
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(223, 209);
            this.Controls.Add(this.labelSecondMarker);
            this.Controls.Add(this.labelFirstMarker);
            this.Controls.Add(this.checkKeepSecond);
            this.Controls.Add(this.checkKeepFirst);
            this.Controls.Add(this.labelOperation);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.radioUnion);
            this.Controls.Add(this.radioDifference);
            this.Controls.Add(this.radioExclude);
            this.Controls.Add(this.radioIntersection);
            this.Controls.Add(this.buttonSwap);
            this.Controls.Add(this.labelSecond);
            this.Controls.Add(this.labelFirst);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DynBooleanTools";
            this.Text = "Dynamic Path boolean";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynBooleanTools_FormClosed);
            this.Load += new System.EventHandler(this.DynBooleanTools_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynBooleanTools_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
