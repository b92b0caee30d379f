/*
 * Drives the hosted VeCAD drawing control from the main CAD form. On load it restores user
 * settings into the control and the toolbars, finds the MDI parent's public methods by reflection,
 * and builds the combo boxes and the command window inside tool strip labels. ReadArtCadSettings
 * and SaveArtCadSettings mirror each other through shared fields such as snapModeSaved,
 * cadProfile, charQuality and the navigator and tip values, so a value read at start is written
 * back when the save runs. Menu and toolbar handlers go through small On... wrappers. Most of
 * these pass a CommandTypes value through Execute(int) to VeCAD.Execute, while the file wrappers
 * keep the form caption in step with the control's current file name.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Security.Principal;

namespace ArtCad
{ 
	public partial class FormArtCad : System.Windows.Forms.Form
	{
        #region Private Methods
		/// <summary>
		/// Looks up five public instance methods on the runtime type of the MDI parent and caches
		/// each MethodInfo in a field, so later calls can invoke them without repeating the
		/// reflection lookup.
		/// </summary>
		private void GetRefsToExternalFunctions()
		{
			Type parentClass = SettingsData.Globals.MdiParent.GetType();

			// Type.GetMethod returns null when no matching public instance method exists and
			// throws AmbiguousMatchException when the name is overloaded, so each of these five
			// names must appear exactly once on the parent type.
			_ShowCommandInfo = parentClass.GetMethod("ShowCommandInfo", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
			_Execute = parentClass.GetMethod("Execute", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
			_GetModuleFunction = parentClass.GetMethod("GetModuleFunction", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
			_GetModuleWindow = parentClass.GetMethod("GetModuleWindow", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
			_ActivateModule = parentClass.GetMethod("ActivateModule", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

			// The display window is fetched only while the field is null, so a repeated call keeps
			// the existing reference. The parent's GetModuleWindow is invoked with the single
			// argument VIEW, and its result is cast to FormDisplay, so any other returned type
			// raises InvalidCastException here.
			if (this.displayWindow == null)
			{
				displayWindow = (ArtDisplay.FormDisplay)_GetModuleWindow.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW" });
			}
		}

		/// <summary>
		/// Create the combo controls after the form has loaded so that the 
		/// child windows are available for the vecad parent windows.
		/// Also get references to external function for faster access
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FormArtCad_Load(object sender, EventArgs e)
		{
			forceClose = false;

			// Settings are read first, so the window state, profile, snap, grid and polar values
			// are already applied before the combos and the command window are created below.
			ReadArtCadSettings();

			GetRefsToExternalFunctions();

			// Create the combo controls
			comboLayers = VeCAD.CboxCreate(
				101,											// child id for layers combo
				(int)((OwnerToolStripLabel)this.objectPropertiesToolStrip.Items["layersLabel"]).Handle,	// parent window for combo
				0, 0,											// x, y pos
				210,											// width
				this.layersLabel.Height,						// height
				330 );											// no of lines in list view

			// Each combo gets its own child id (101 to 105), is parented to the window handle of
			// an OwnerToolStripLabel found by item name, and takes that label's height. If a label
			// is renamed in the designer, Items[...] returns null and reading Handle throws.
			comboColours = VeCAD.CboxCreate(
				102,											// child id for colours combo
				(int)((OwnerToolStripLabel)this.objectPropertiesToolStrip.Items["coloursLabel"]).Handle,	// parent window for combo
				0, 0,											// x, y pos
				100,											// width 
				this.coloursLabel.Height,						// height
				330 );											// no of lines in list view

			comboLineType = VeCAD.CboxCreate(
				103,											// child id for line types combo
				(int)((OwnerToolStripLabel)this.objectPropertiesToolStrip.Items["linetypesLabel"]).Handle,	// parent window for combo
				0, 0,											// x, y pos
				180,											// width
				this.linetypesLabel.Height,						// height
				330 );											// no of lines in list view

			comboLineWeight = VeCAD.CboxCreate(
				104,											// child id for line weights combo
				(int)((OwnerToolStripLabel)this.objectPropertiesToolStrip.Items["lineweightsLabel"]).Handle,	// parent window for combo
				0, 0,											// x, y pos
				110,											// width
				this.lineweightsLabel.Height,					// height
				330 );											// no of lines in list view

			// The dimension styles combo is the only one hosted on dimensionToolStrip rather than
			// objectPropertiesToolStrip.
			comboDimensionStyles = VeCAD.CboxCreate(
				105,											// child id for dimension styles combo
				(int)((OwnerToolStripLabel)this.dimensionToolStrip.Items["dimensionStylesLabel"]).Handle,	// parent window for combo
				0, 0,											// x, y pos
				150,											// width
				this.dimensionStylesLabel.Height,						// height
				330 );											// no of lines in list view

			// Runs after all five combos exist. The command window is then created inside
			// commandToolStrip, sized to that strip's width and height as they stand during load.
			VeCAD.Update();

			VeCAD.CWCreate((int)commandToolStrip.Handle, 0, 0, commandToolStrip.Width, commandToolStrip.Height);

			// The caption starts as the control's short file name, which is the same source
			// OnFileOpen, OnFileNew and OnFileSaveAs use.
			OnSetCaptionText(VeCAD.GetShortFileName());

			// Hide the scrollbar
			CaldaRen.Win32.ShowScrollBar(VeCAD.Handle, 3, false);

			// Focus returns to the drawing control as the last step, after the combo and command
			// windows have been created.
			VeCAD.WndSetFocus();
		}

		/// <summary>
		/// F3 flips the Enabled state of nine snap toolbar buttons and nine matching menu items
		/// together, using the endpoint button as the reference. Checked states and snapModeSaved
		/// are not touched here, so the chosen snap set is still in place when the items are
		/// enabled again.
		/// </summary>
		private void VeCAD_KeyDownEvent(object sender, AxVECAD_OCXLib._DVecadEvents_KeyDownEvent e)
		{
			if (e.virtKey == (int)Keys.F3)
			{
				// Example: if the endpoint button is enabled, isReverse is false and all eighteen
				// items are disabled. A second F3 finds the button disabled and enables all
				// eighteen.
				bool isReverse = !endPointToolStripButton.Enabled;
				endPointToolStripButton.Enabled = isReverse;
				midPointToolStripButton.Enabled = isReverse;
				centreToolStripButton.Enabled = isReverse;
				pointToolStripButton.Enabled = isReverse;
				intersectionToolStripButton.Enabled = isReverse;
				perpendicularToolStripButton.Enabled = isReverse;
				tangentToolStripButton.Enabled = isReverse;
				nearestToolStripButton.Enabled = isReverse;
				gripToolStripButton.Enabled = isReverse;
                toEndpointToolStripMenuItem.Enabled = isReverse;
                toMidpointToolStripMenuItem.Enabled = isReverse;
                toCentreToolStripMenuItem.Enabled = isReverse;
                toNodeToolStripMenuItem.Enabled = isReverse;
                toIntersectionToolStripMenuItem.Enabled = isReverse;
                toPerpendicularToolStripMenuItem.Enabled = isReverse;
                toTangentToolStripMenuItem.Enabled = isReverse;
                toNearestToolStripMenuItem.Enabled = isReverse;
                toGripToolStripMenuItem.Enabled = isReverse;

                // Focus goes back to the control after the toolbar change, so the following
                // keystrokes reach the drawing again.
                VeCAD.WndSetFocus();
			}
		}
		#endregion Private Methods

		#region Private Methods
		/// <summary>
		/// Restores the form, navigator, tip and profile fields from the application settings. It
		/// also pushes the snap, grid and polar settings into the VeCAD control and sets the snap
		/// buttons and menu items to match.
		/// </summary>
		private void ReadArtCadSettings()
		{
			// Read the relevant settings values
			WindowState = ArtCad.Properties.Settings.Default.Maximized ? 
				FormWindowState.Maximized : FormWindowState.Normal;
			bShowTipAtStartup = ArtCad.Properties.Settings.Default.ShowTip;
			tipIndex = ArtCad.Properties.Settings.Default.CurrentTip;
			bShowNavigator = ArtCad.Properties.Settings.Default.ShowNavigator;
			navX = ArtCad.Properties.Settings.Default.NavigatorLeft;
			navY = ArtCad.Properties.Settings.Default.NavigatorTop;
			navHeight = ArtCad.Properties.Settings.Default.NavigatorHeight;
			navWidth = ArtCad.Properties.Settings.Default.NavigatorWidth;
			cadProfile = ArtCad.Properties.Settings.Default.CadProfile;
			// charQuality defaults to 15. It is replaced by the control's parameter 5 only when a
			// profile name is set and ProfileLoad succeeds, and in every case the final value is
			// written back as parameter 5.
			charQuality = 15;
			if (cadProfile.Length > 0)
			{
				bool retVal;
				retVal = VeCAD.ProfileLoad(cadProfile);
				if (retVal)
				{
					charQuality = VeCAD.GetParam(5);
				}
			}
			VeCAD.SetParam(5, charQuality);
			// Set up the default file extension for dwg or dxf
			fileExt = ArtCad.Properties.Settings.Default.DefaultFileExtension;
			VeCAD.SetParam(26, fileExt);
			// Set up the snap settings
			VeCAD.SnapPutOn(ArtCad.Properties.Settings.Default.ObjectSnapOn ? 1 : 0);
			// Both masks are reset before they are rebuilt, so no bits from an earlier call
			// survive.
			snapModeSaved = 0;
			snapModeActive = 0;

			// All Checked assignments on the snap buttons and menu items sit between
			// RemoveSnapCheckedEvents and AddSnapCheckedEvents. Any new snap control should be set
			// inside the same pair.
			RemoveSnapCheckedEvents();
			
			// When ObjectSnapAll is set, the individual ObjectSnap flags are ignored and every
			// mode is checked. 511 is the OR of all nine flag bits used in the else branch
			// (1+2+4+8+16+32+64+128+256).
			if (ArtCad.Properties.Settings.Default.ObjectSnapAll)
			{
				snapModeSaved = 511;
				this.endPointToolStripButton.Checked = true;
				this.midPointToolStripButton.Checked = true;
				this.centreToolStripButton.Checked = true;
				this.pointToolStripButton.Checked = true;
				this.intersectionToolStripButton.Checked = true;
				this.perpendicularToolStripButton.Checked = true;
				this.tangentToolStripButton.Checked = true;
				this.nearestToolStripButton.Checked = true;
				this.gripToolStripButton.Checked = true;

				this.toEndpointToolStripMenuItem.Checked = true;
				this.toMidpointToolStripMenuItem.Checked = true;
				this.toCentreToolStripMenuItem.Checked = true;
				this.toNodeToolStripMenuItem.Checked = true;
				this.toIntersectionToolStripMenuItem.Checked = true;
				this.toPerpendicularToolStripMenuItem.Checked = true;
				this.toTangentToolStripMenuItem.Checked = true;
				this.toNearestToolStripMenuItem.Checked = true;

				this.toGripToolStripMenuItem.Checked = true;
			}
			else
			{
				// Each flag ORs its bit into snapModeSaved and sets the matching button and menu
				// item. Example: with only Endpoint and Centre set, the mask is 2 | 8 = 10.
				if (ArtCad.Properties.Settings.Default.ObjectSnapEndpoint) 
					snapModeSaved |= 2;			// endpoint

				this.endPointToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapEndpoint;
				this.toEndpointToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapEndpoint;

				if (ArtCad.Properties.Settings.Default.ObjectSnapMidpoint) 
					snapModeSaved |= 4;			// midpoint

				this.midPointToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapMidpoint;
				this.toMidpointToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapMidpoint;

				if (ArtCad.Properties.Settings.Default.ObjectSnapCentre) 
					snapModeSaved |= 8;			// centre

				this.centreToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapCentre;
				this.toCentreToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapCentre;

				if (ArtCad.Properties.Settings.Default.ObjectSnapGrip) 
					snapModeSaved |= 256;		// grip

				this.gripToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapGrip;
				this.toGripToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapGrip;

				if (ArtCad.Properties.Settings.Default.ObjectSnapIntersection) 
					snapModeSaved |= 32;		// intersection

				this.intersectionToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapIntersection;
				this.toIntersectionToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapIntersection;

				if (ArtCad.Properties.Settings.Default.ObjectSnapNearest) 
					snapModeSaved |= 16;		// nearest

				this.nearestToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapNearest;
				this.toNearestToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapNearest;

				if (ArtCad.Properties.Settings.Default.ObjectSnapNode) 
					snapModeSaved |= 1;			// node

				this.pointToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapNode;
				this.toNodeToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapNode;

				if (ArtCad.Properties.Settings.Default.ObjectSnapPerpendicular) 
					snapModeSaved |= 64;		// perpendicular

				this.perpendicularToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapPerpendicular;
				this.toPerpendicularToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapPerpendicular;

				if (ArtCad.Properties.Settings.Default.ObjectSnapTangent) 
					snapModeSaved |= 128;		// tangent

				this.tangentToolStripButton.Checked = ArtCad.Properties.Settings.Default.ObjectSnapTangent;
				this.toTangentToolStripMenuItem.Checked = ArtCad.Properties.Settings.Default.ObjectSnapTangent;
			}
			AddSnapCheckedEvents();

			// snapModeSaved keeps the chosen modes even when object snap is off, while
			// snapModeActive, the value sent to the control, drops to 0. Example: a saved mask of
			// 10 with ObjectSnapOn false sends 0, yet SaveArtCadSettings still writes Endpoint and
			// Centre back from the saved mask.
			if (ArtCad.Properties.Settings.Default.ObjectSnapOn) 
				snapModeActive = snapModeSaved;
			else 
				snapModeActive = 0;

			// The snap buttons and menu items start enabled only when object snap is on, the same
			// Enabled state the F3 handler later toggles.
			this.endPointToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.midPointToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.centreToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.pointToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.intersectionToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.perpendicularToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.tangentToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.nearestToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.gripToolStripButton.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toEndpointToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toMidpointToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toCentreToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toNodeToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toIntersectionToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toPerpendicularToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toTangentToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toNearestToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;
			this.toGripToolStripMenuItem.Enabled = ArtCad.Properties.Settings.Default.ObjectSnapOn;

			// Sent only after snapModeActive is final. The on/off switch was already passed
			// separately through SnapPutOn.
			VeCAD.SnapPutMode(snapModeActive);

			// Grid Settings
			VeCAD.GridPutShow(ArtCad.Properties.Settings.Default.GridShow ? 1 : 0);
			VeCAD.GridPutSnap(ArtCad.Properties.Settings.Default.GridSnap ? 1 : 0);
			// Only a stored GridLevel of exactly 1 passes 1; any other value passes 0.
			VeCAD.GridPutLevel(ArtCad.Properties.Settings.Default.GridLevel == 1 ? 1 : 0);
			VeCAD.GridPutSize(
				ArtCad.Properties.Settings.Default.GridSizeX, 
				ArtCad.Properties.Settings.Default.GridSizeY, 
				ArtCad.Properties.Settings.Default.GridSizeZ);
			VeCAD.GridPutBoldStep(
				ArtCad.Properties.Settings.Default.GridBoldStepX,
				ArtCad.Properties.Settings.Default.GridBoldStepY,
				ArtCad.Properties.Settings.Default.GridBoldStepZ);
			// Index 0 carries the regular grid colour and type and index 1 the bold grid.
			// SaveArtCadSettings reads them back with the same indexes into the same settings.
			VeCAD.GridPutColor(0, ArtCad.Properties.Settings.Default.GridColour);
			VeCAD.GridPutColor(1, ArtCad.Properties.Settings.Default.GridColourBold);
			VeCAD.GridPutType(0, ArtCad.Properties.Settings.Default.GridType);
			VeCAD.GridPutType(1, ArtCad.Properties.Settings.Default.GridTypeBold);

			// Polar Settings
			VeCAD.PolarPutOn(ArtCad.Properties.Settings.Default.PolarOn ? 1 : 0);
			VeCAD.PolarPutAbs(ArtCad.Properties.Settings.Default.PolarAbsoluteAngle ? 1 : 0);
			VeCAD.PolarPutDist(ArtCad.Properties.Settings.Default.PolarDistance);
			VeCAD.PolarPutDistOn(ArtCad.Properties.Settings.Default.PolarDistanceOn ? 1 : 0);
			VeCAD.PolarPutInc(ArtCad.Properties.Settings.Default.PolarIncrementAngle);

		}
		#endregion Private Methods

		#region Private Methods
		/// <summary>
		/// Save the settings
		/// </summary>
		private void SaveArtCadSettings()
		{
			// Save the relevant settigs values
			ArtCad.Properties.Settings.Default.Maximized = this.WindowState == FormWindowState.Maximized;
			// Mirrors ReadArtCadSettings. The form, navigator and tip values come from fields,
			// while snap-on, grid and polar values are read back from the control, so changes made
			// inside it are kept.
			ArtCad.Properties.Settings.Default.ShowTip = bShowTipAtStartup;
			ArtCad.Properties.Settings.Default.CurrentTip = tipIndex;
			ArtCad.Properties.Settings.Default.ShowNavigator = bShowNavigator;
			ArtCad.Properties.Settings.Default.NavigatorLeft = navX;
			ArtCad.Properties.Settings.Default.NavigatorTop = navY;
			ArtCad.Properties.Settings.Default.NavigatorHeight = navHeight;
			ArtCad.Properties.Settings.Default.NavigatorWidth = navWidth;

			// Save the snap settings
			ArtCad.Properties.Settings.Default.ObjectSnapOn =  VeCAD.SnapGetOn();
			// ObjectSnapOn comes from the control, but the mode flags come from snapModeSaved
			// rather than the active mask, so turning snap off does not lose the chosen modes.
			// ObjectSnapAll is true only when all nine bits are set (511), and every individual
			// flag is written as well.
			ArtCad.Properties.Settings.Default.ObjectSnapAll = (this.snapModeSaved == 511);
			ArtCad.Properties.Settings.Default.ObjectSnapEndpoint = ((this.snapModeSaved & 2) == 2);
			ArtCad.Properties.Settings.Default.ObjectSnapCentre = ((this.snapModeSaved & 8) == 8);
			ArtCad.Properties.Settings.Default.ObjectSnapGrip = ((this.snapModeSaved & 256) == 256);
			ArtCad.Properties.Settings.Default.ObjectSnapIntersection = ((this.snapModeSaved & 32) == 32);
			ArtCad.Properties.Settings.Default.ObjectSnapMidpoint = ((this.snapModeSaved & 4) == 4);
			ArtCad.Properties.Settings.Default.ObjectSnapNearest = ((this.snapModeSaved & 16) == 16);
			ArtCad.Properties.Settings.Default.ObjectSnapNode = ((this.snapModeSaved & 1) == 1);
			ArtCad.Properties.Settings.Default.ObjectSnapPerpendicular = ((this.snapModeSaved & 64) == 64);
			ArtCad.Properties.Settings.Default.ObjectSnapTangent = ((this.snapModeSaved & 128) == 128);

			// Grid Settings
			ArtCad.Properties.Settings.Default.GridShow = VeCAD.GridGetShow();
			ArtCad.Properties.Settings.Default.GridSnap = VeCAD.GridGetSnap();
			ArtCad.Properties.Settings.Default.GridLevel = VeCAD.GridGetLevel();
			// GridGetSize and GridGetBoldStep return their values through ref arguments, so the
			// locals are set to 0 before each call and copied into the settings afterwards.
			double X = 0, Y = 0, Z = 0;
			VeCAD.GridGetSize(ref X, ref Y, ref Z);
			ArtCad.Properties.Settings.Default.GridSizeX = X;
			ArtCad.Properties.Settings.Default.GridSizeY = Y;
			ArtCad.Properties.Settings.Default.GridSizeZ = Z;
			int stepX = 0, stepY = 0, stepZ = 0;
			VeCAD.GridGetBoldStep(ref stepX, ref stepY, ref stepZ);
			ArtCad.Properties.Settings.Default.GridBoldStepX = stepX;
			ArtCad.Properties.Settings.Default.GridBoldStepY = stepY;
			ArtCad.Properties.Settings.Default.GridBoldStepZ = stepZ;
			ArtCad.Properties.Settings.Default.GridColour = VeCAD.GridGetColor(0);
			ArtCad.Properties.Settings.Default.GridColourBold = VeCAD.GridGetColor(1);
			ArtCad.Properties.Settings.Default.GridType = VeCAD.GridGetType(0);
			ArtCad.Properties.Settings.Default.GridTypeBold = VeCAD.GridGetType(1);

			// Polar Settings
			ArtCad.Properties.Settings.Default.PolarOn = VeCAD.PolarGetOn();
			ArtCad.Properties.Settings.Default.PolarAbsoluteAngle = VeCAD.PolarGetAbs();
			ArtCad.Properties.Settings.Default.PolarDistance = VeCAD.PolarGetDist();
			ArtCad.Properties.Settings.Default.PolarDistanceOn = VeCAD.PolarGetDistOn();
			ArtCad.Properties.Settings.Default.PolarIncrementAngle = VeCAD.PolarGetInc();

			// Save current settings
			ArtCad.Properties.Settings.Default.Save();

			// Save the profile
			charQuality = VeCAD.GetParam(5);
			// The settings file is saved before the profile and the drawing. charQuality is
			// refreshed from parameter 5 just above, and the profile is written back only when a
			// profile name was configured.
			if (cadProfile.Length > 0)
			{
				// User wanted the profile saved
				VeCAD.ProfileSave(cadProfile);
			}

			// If the selection count after SelectEntity(0, 1) is above zero, those entities are
			// erased before the drawing is written out below.
			VeCAD.SelectEntity(0, 1);
			if (VeCAD.SelCount() > 0)
			{
				VeCAD.SelErase();
			}

			int style;
			string name;
			style = VeCAD.GetFirstTStyle();
			while (style != 0)
			{
				name = VeCAD.TStyleGetName(style);
				style = VeCAD.GetNextTStyle(style);
			}

			// The drawing is written to ArtCAD.vec, resolved through
			// SettingsData.Globals.GetFullPath, whatever file the control had open.
			VeCAD.FileSaveAs(SettingsData.Globals.GetFullPath("ArtCAD.vec"));
		}

		/// <summary>
		/// Pops up a dialog box with a user selected Tip end-user considers tip-worthy.
		/// </summary>
		private void OnTipOfTheDay()
		{
			// TipOfTheDay takes ints by reference, so the bool and the index are copied into
			// locals, passed in, and copied back into the fields. Any nonzero show flag maps to
			// true.
			string filename = SettingsData.Globals.GetFullPath("TipOfDay.txt");
			int bShowTip = bShowTipAtStartup ? 1 : 0;
			int tipIx = tipIndex;
			VeCAD.TipOfTheDay(VeCAD.Handle.ToInt32(), filename, ref bShowTip, ref tipIx);
			bShowTipAtStartup = bShowTip == 0 ? false : true;
			tipIndex = tipIx;
		}

		/// <summary>
		/// Method to execute the different VECAD commands. 
		/// </summary>
		/// <param name="cmd"></param>
		public void Execute(string cmd)
		{
			// An empty command does nothing. ProcessCommand splits cmd into an identifier and
			// input values, and the inputs are appended to @params.
			if (cmd.Length > 0)
			{
				// Check for a comma separated command string
				string unmatched, indentifier;
				string[] inputs;
				DataTools.Methods.ProcessCommand(cmd, out unmatched, out indentifier, out inputs);

				for (int i = 0; i < inputs.Length; i++)
				{
					@params.Add(inputs[i]);
				}

				// The identifier is upper-cased and trimmed, so the exact comparisons below ignore
				// case and surrounding spaces. An empty identifier and the MOUSEDOWN, MOUSEUP and
				// MOUSEMOVE events all resolve to activeFunction. Example: " mousemove " becomes
				// MOUSEMOVE and then activeFunction.
				indentifier = indentifier.ToUpper();
				indentifier = indentifier.Trim();

				if (indentifier.Length == 0) indentifier = activeFunction;
				if (string.Compare(indentifier, "MOUSEDOWN") == 0)
				{
					// Use the active function on mouse move/down/up
					indentifier = activeFunction;
				}
				else if (string.Compare(indentifier, "MOUSEUP") == 0)
				{
					// Use the active function on mouse move/down/up
					indentifier = activeFunction;
				}
				else if (string.Compare(indentifier, "MOUSEMOVE") == 0)
				{
					// Use the active function on mouse move/down/up
					indentifier = activeFunction;
				}

				// Check if a refresh of the selection
				if (string.Compare(indentifier, "REFRESHSELECTION") == 0)
				{
					@params.Clear();
				}
				else if (string.Compare(indentifier, "ENTITYID") == 0)
				{
					@params.Clear();
				}
				else if (string.Compare(indentifier, "CANCEL") == 0)
				{
					// CANCEL is the only identifier here that changes state: activeFunction is
					// emptied, so later empty or mouse identifiers resolve to an empty string.
					activeFunction = "";
					@params.Clear();
				}

				// Remove all the attribs before the next run
				@params.Clear();
			}
		}
		#region MenuItemClicks
		// File
		private void openToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The menu click handlers forward to On... methods that are also public, so other code
			// can reach the same actions.
			this.OnOpen();
		}

		private void newToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.OnFileNew();
		}

		private void recentToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.OnOpenRecent();
		}

		private void standardToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			// The standard toolbar's visibility follows the menu item's Checked state on every
			// change.
			this.standardToolStrip.Visible = this.standardToolStripMenuItem.Checked;
		}
		#endregion

		// File ---------------------------------------------------------
		protected void OnSetCaptionText(string captionText)
		{
			this.Text = captionText;
		}

		/// <summary>
		/// The file is added to the recent list only when OnFileOpen reports success.
		/// </summary>
		public void OnOpen()
		{
			if (OnFileOpen(null)) VeCAD.RecentAdd(VeCAD.GetFileName());
		}

		/// <summary>
		/// recentIndex starts at 1 and is passed by reference to RecentDialog. When the dialog
		/// returns true, a non-empty chosen name is opened and an empty one starts a new drawing
		/// instead. When it returns false, nothing happens.
		/// </summary>
		public void OnOpenRecent()
		{
			// Open the Recent File dialog
			int recentIndex = 1;
			if (VeCAD.RecentDialog(this.Handle.ToInt32(), ref recentIndex))
			{
				// Obtain the selected filename and open it
				string filename = VeCAD.RecentGetFileName();
				if (filename.Length > 0)
				{
					OnFileOpen(filename);
				}
				else
				{
					OnFileNew();
				}
			}
		}

		/// <summary>
		/// The caption changes only on a successful open. The result is returned so that OnOpen can
		/// decide whether to add a recent entry.
		/// </summary>
		protected bool OnFileOpen(string filename)
		{
			bool retVal = VeCAD.FileOpen(filename);
			if (retVal) OnSetCaptionText(VeCAD.GetShortFileName());
			return retVal;
		}

		/// <summary>
		/// A new drawing also refreshes the caption from the control's short file name.
		/// </summary>
		public void OnFileNew()
		{
			VeCAD.FileNew();
			OnSetCaptionText(VeCAD.GetShortFileName());
		}

		protected void OnRedraw()
		{
			VeCAD.WndRedraw();
		}

		protected void OnSetFocus()
		{
			VeCAD.WndSetFocus();
		}

		/// <summary>
		/// The wrappers from here on cast a CommandTypes value to int. That selects the
		/// Execute(int) overload rather than Execute(string), so these commands skip the string
		/// parsing and go straight to VeCAD.Execute.
		/// </summary>
		public void OnZoomExt()
		{
			this.Execute((int)ArtDataSet.CommandTypes.ZOOMEXTENTS);
		}

		protected void OnZoomIn()
		{
			this.Execute((int)ArtDataSet.CommandTypes.ZOOMIN);
		}

		protected void OnZoomOut()
		{
			this.Execute((int)ArtDataSet.CommandTypes.ZOOMOUT);
		}

		public void OnZoomPrev()
		{
			this.Execute((int)ArtDataSet.CommandTypes.ZOOMPREV);
		}

		public void OnZoomWindow()
		{
			this.Execute((int)ArtDataSet.CommandTypes.ZOOMWINDOW);
		}

		protected void OnZoomSel()
		{
			this.Execute((int)ArtDataSet.CommandTypes.ZOOMSEL);
		}

		protected void On3dBack()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_BACK);
		}

		protected void On3dBottom()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_BOTTOM);
		}

		protected void On3dFront()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_FRONT);
		}

		protected void On3dLeft()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_LEFT);
		}

		protected void On3dNe()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_NE);
		}

		protected void On3dNw()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_NW);
		}

		protected void On3dRight()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_RIGHT);
		}

		protected void On3dSe()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_SE);
		}

		protected void On3dSw()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_SW);
		}

		protected void On3dTop()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_TOP);
		}

		protected void On3dVpoint()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_VPOINT);
		}

		protected void OnPanPoint()
		{
			this.Execute((int)ArtDataSet.CommandTypes.PANPOINT);
		}

		public void OnPanRtime()
		{
			this.Execute((int)ArtDataSet.CommandTypes.PANREALTIME);
		}

		public void OnZoomRtime()
		{
			this.Execute((int)ArtDataSet.CommandTypes.ZOOMREALTIME);
		}

		/// <summary>
		/// Save keeps the caption unchanged. Save As below updates it only when FileSaveAs(null)
		/// returns true.
		/// </summary>
		public void OnFileSave()
		{
			VeCAD.FileSave();
		}

		protected void OnFileSaveAs()
		{
			if(VeCAD.FileSaveAs(null))
				OnSetCaptionText(VeCAD.GetShortFileName());
		}

		/// <summary>
		/// Print setup calls the control directly, while preview and print go through command
		/// codes.
		/// </summary>
		protected void OnFilePrintsetup()
		{
			VeCAD.PrintSetup();
		}

		protected void OnFilePrintpreview()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FILE_PRINTPREVIEW);
		}

		public void OnFilePrint()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FILE_PRINT);
		}

		protected void OnPreviewExit()
		{
			this.Execute((int)ArtDataSet.CommandTypes.PRINTFAST);
		}

		public void OnPreviewPrint()
		{
			this.Execute((int)ArtDataSet.CommandTypes.PRINTFULL);
		}

		protected void OnToolsOptions()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLS_OPTIONS);
		}

		public void OnToolsArea()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLS_AREA);
		}

		public void OnToolAreaip()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLS_AREAIP);
		}

		public void OnToolsDistance()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLS_DISTANCE);
		}

		protected void OnToolDistalong()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLS_DISTALONG);
		}

		protected void OnToolCalibrate()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLS_CALIBRATE);
		}

		protected void OnToolDwginfo()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLS_DWGINFO);
		}

		protected void OnFmtLayer()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_LAYER);
		}

		protected void OnLayersOrder()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_LAYERSORDER);
		}

		protected void OnFmtColor()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_COLOR);
		}

		protected void OnFmtLinetype()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_LINETYPE);
		}

		protected void OnFmtLineweight()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_LINEWEIGHT);
		}

		protected void OnFmtTextstyle()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_TEXTSTYLE);
		}

		protected void OnFmtDimstyle()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_DIMSTYLE);
		}

		protected void OnFmtPntstyle()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_PNTSTYLE);
		}

		protected void OnFmtMlinestyle()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_MLINESTYLE);
		}

		protected void OnFmtPage()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_PAGE);
		}

		protected void OnViewPage()
		{
			this.Execute((int)ArtDataSet.CommandTypes.PAGEMODE);	// VIEW_PAGE
		}
		protected void OnViewBlock()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_BLOCK);
		}

		protected void OnFmtAttman()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_ATTMAN);
		}

		protected void OnDrawLine()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_LINE);
		}

		protected void OnDrawRay()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_RAY);
		}

		protected void OnDrawXline()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_XLINE);
		}

		protected void OnDrawCircCr()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_CIRC_CR);
		}

		protected void OnDrawCircCd()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_CIRC_CD);
		}

		protected void OnDrawCirc2p()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_CIRC_2P);
		}

		protected void OnDrawCirc3p()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_CIRC_3P);
		}

		protected void OnDrawArc3p()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_3P);
		}

		protected void OnDrawArcSca()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_SCA);
		}

		protected void OnDrawArcSce()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_SCE);
		}

		protected void OnDrawArcScl()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_SCL);
		}

		protected void OnDrawArcSea()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_SEA);
		}

		protected void OnDrawArcSed()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_SED);
		}

		protected void OnDrawArcSer()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_SER);
		}

		protected void OnDrawArcCsa()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_CSA);
		}

		protected void OnDrawArcCse()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_CSE);
		}

		protected void OnDrawArcCsl()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_CSL);
		}

		protected void OnDrawArcContinue()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ARC_CONTINUE);
		}

		protected void OnDrawEllipse()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_ELLIPSE);
		}

		protected void OnDrawPolyline()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_POLY);
		}

		protected void OnDrawMline()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_MLINE);
		}

		protected void OnDrawRect()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_RECT);
		}

		protected void OnDrawPolygon()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_REGULAR);
		}

		protected void OnDrawSpline()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_SPLINE);
		}

		protected void OnInsImage()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_IMAGE);
		}

		protected void OnInsImageManager()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_IMAGE_MANAGER);
		}

		protected void OnInsXref()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_XREF);
		}

		protected void OnInsXrefManager()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_XREF_MANAGER);
		}

		protected void OnDrawText()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_TEXT);
		}

		protected void OnDrawMtext()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_MTEXT);
		}

		protected void OnDrawWintext()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_WINTEXT);
		}

		protected void OnDrawPointSingle()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_POINT_SINGLE);
		}

		protected void OnDrawHatch()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_HATCH);
		}

		protected void OnInsBlock()
		{
			this.Execute((int)ArtDataSet.CommandTypes.DRAW_BLOCK);
		}

		protected void OnCreateBlock()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_BLOCKNEW);
		}

		protected void OnInsAttdef()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_CREATE_ATTRIB);
		}

		// Edit menu
		public void OnEditUndo()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_UNDO);
		}

		public void OnEditRedo()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_REDO);
		}

		public void OnEditCut()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_CUT);
		}

		public void OnEditCbCopy()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_CB_COPY);
		}

		public void OnEditPaste()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_PASTE);
		}

		protected void OnEditErase()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_ERASE);
		}

		protected void OnEditCopy()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_COPY);
		}

		protected void OnEditMove()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_MOVE);
		}

		protected void OnEditRotate()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_ROTATE);
		}

		protected void OnEditScale()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SCALE);
		}

		protected void OnEditMirror()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_MIRROR);
		}

		protected void OnEditExplode()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_EXPLODE);
		}

		protected void OnEditJoin()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_JOIN);
		}

		protected void OnEditTrim()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_TRIM);
		}

		protected void OnEditExtend()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_EXTEND);
		}

		protected void OnEditFillet()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_FILLET);
		}

		protected void OnEditUnselect()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_UNSELECT);
		}

		protected void OnEditProp()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_PROP);
		}

		/// <summary>
		/// Attribute editing is sent as FMT_ENTATTRIB, a format code, although the wrapper sits
		/// with the Edit commands.
		/// </summary>
		protected void OnEditAttrib()
		{
			this.Execute((int)ArtDataSet.CommandTypes.FMT_ENTATTRIB);
		}

		protected void OnRepeatLast()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_REPEATLAST);
		}

		protected void OnToolAids()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLAIDS);
		}

		protected void OnExportAvshp()
		{
			this.Execute((int)ArtDataSet.CommandTypes.AVSHP);
		}

		protected void OnToolAvshpLat()
		{
			this.Execute((int)ArtDataSet.CommandTypes.AUTOVUESHP);
		}

		protected void OnToolAvshpInsert()
		{
			this.Execute((int)ArtDataSet.CommandTypes.AUTOVUESHPMARKER);
		}

		protected void OnToolConvert()
		{
			this.Execute((int)ArtDataSet.CommandTypes.CONVERT);
		}

		protected void OnToolInsertAvshp()
		{
			this.Execute((int)ArtDataSet.CommandTypes.INSERTAVSHP);
		}

		protected void OnSelectByhandler()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYHANDLER);
		}

		protected void OnSelectBykey()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYKEY);
		}

		protected void OnSelectBylayer()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYLAYER);
		}

		protected void OnSelectBytext()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYTEXT);
		}

		protected void OnSelectBypoint()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYPT);
		}

		protected void OnSelectByrect()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYRECT);
		}

		protected void OnSelectBydist()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYDIST);
		}

		protected void OnSelectBypolygon()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYPOLYGON);
		}

		protected void OnSelectBypolyline()
		{
			this.Execute((int)ArtDataSet.CommandTypes.EDIT_SELECTBYPOLYLINE);
		}

		protected void OnToolRasterize()
		{
			this.Execute((int)ArtDataSet.CommandTypes.TOOLS_RASTERIZE);
		}

		protected void OnViewOnlycurlayer()
		{
			this.Execute((int)ArtDataSet.CommandTypes.VIEW_ONLYCURLAYER);
		}

		// Other options
		protected void Execute(int Cmd)
		{
			// All CommandTypes wrappers end here, and the int is passed on unchanged. The
			// CommandTypes values must therefore equal the codes that VeCAD.Execute accepts.
			VeCAD.Execute(Cmd);
		}
		#endregion Private Methods

	}
}
