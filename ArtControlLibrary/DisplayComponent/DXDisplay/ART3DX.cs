/*
 * A WinForms user control that holds a Direct3D device, its vertex buffers, its meshes and its
 * camera state. It draws the data it is given. The constructor sets up a background worker and
 * subscribes to global producer, UI-disabled and worksheet events, then removes those
 * subscriptions when the control is disposed. Most settings are plain properties over fields that
 * the rendering code reads. Each event stores its handlers in a private delegate field, and adding
 * or removing a handler uses a lock-free compare-exchange loop. The global handlers are attached
 * before InitializeComponent runs, and SuspendDisplayUpdate is set true before that call as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using ArtControlLibrary.DisplayComponent.DXDisplay;
using ArtControlLibrary.DisplayComponent.DXKeyboard;
using ArtControlLibrary.DisplayComponent.DXMouse;
using ArtControlLibrary.DisplayComponent.DXTiming;
using ArtControlLibrary.DisplayComponent.DXView;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using CaldaRen;
using ArtDataSet;
using CydeDor;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using SettingsData;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
	public partial class ART3DX : UserControl
	{
		/// <summary>
		/// Single-precision angle constants: PI, PI/2, 3*PI/2 (PI_AND_HALFPI, 4.712389) and 2*PI.
		/// They let float angle math use these values without casting Math.PI.
		/// </summary>
		public const float PI = 3.1415927f;
		public const float HALFPI = 1.5707964f;
		public const float PI_AND_HALFPI = 4.712389f;
		public const float TWOPI = 6.2831855f;

		/// <summary>
		/// The order matters. The global handlers are stored in locals so the same delegate
		/// instances can later be removed on Dispose, because -= only removes a matching delegate.
		/// SuspendDisplayUpdate is set before the designer and user variables are initialized.
		/// </summary>
		public ART3DX()
		{
			// items needed for a back ground worker thread
			 this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            // The worker's DoWork and RunWorkerCompleted handlers are attached once here, so later
            // code only has to start or cancel the worker.
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            // Without this flag, BackgroundWorker.CancelAsync throws InvalidOperationException.
            this.backgroundWorker.WorkerSupportsCancellation = true;

            // Runs when the producer reports that its queue has drained. Unless inhibit is set, it
            // clears UpdateDisplay and requests a Shallow repaint, passing the current view's
            // selection-rectangle scale factor.
            EventHandler allTasksFinished = (_, __) =>
			{
				if (inhibit) return;
				UpdateDisplay = false;
				PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, m_CurrentView.SelRectNodeScaleFactor));
			};
			Globals.Producer.AllTasksFinished += allTasksFinished;
			// Keeps the control's enabled state and the wait cursor in step with the global
			// UI-disabled flag.
			EventHandler uiDisabledChanged = (_, __) =>
			{
				if (Globals.IsUIDisabled)
				{
					// If the control is already disabled, the wait cursor and refresh are not
					// repeated on each notification.
					if (!Enabled) return;
                    Application.UseWaitCursor = true;
					Globals.RefreshCursor();
					// Disabling the control itself only happens while AllowDisable is true. When
					// AllowDisable is false, only the cursor changes.
					if (AllowDisable)
					{
						Enabled = false;
					}
				}
				else
				{
					// Re-enabling the UI always re-arms AllowDisable, so the next disable
					// notification can disable the control again.
					AllowDisable = true;
					// The overlay paint handler is removed here and added back below, which leaves
					// exactly one subscription however many times this branch runs. Removing a
					// handler that is not attached does nothing.
					Paint -= renderDefaultPolyWithDisableOverlay;
					Enabled = true;
					// Focus is taken back so keyboard input reaches the display again once the UI
					// is enabled.
					Focus();
                    Application.UseWaitCursor = false;
					Globals.RefreshCursor();
					Paint += renderDefaultPolyWithDisableOverlay;
				}
			};
			Globals.OnUIDisabledChanged += uiDisabledChanged;
			this.SuspendDisplayUpdate = true;
			
			InitializeComponent();
			InitializeUserVariables();
			// Globals.WorksheetManager is only used at run time, so the Visual Studio designer can
			// create the control without it.
			if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
			{
				// Any change to sheet properties only marks the display as needing an update. The
				// repaint itself happens elsewhere.
				EventHandler<SheetEventArgs> sheetChanged = (_, evt) => { this.UpdateDisplay = true; };
				Globals.WorksheetManager.SheetPropertiesChanged += sheetChanged;
				Disposed += (_, __) => Globals.WorksheetManager.SheetPropertiesChanged -= sheetChanged;
			}
			// The global handlers are released with the control, so a disposed display is not kept alive.
			Disposed += (_, __) =>
			{
				Globals.Producer.AllTasksFinished -= allTasksFinished;
				Globals.OnUIDisabledChanged -= uiDisabledChanged;
			};
		}

		/// <summary>
		/// Returns the field itself, not a copy. Changes made by the caller go straight into the
		/// control's int → name → point-list map.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Vector3>>> GetGDManyLists()
		{
			return _gdManyLists;
		}

        /// <summary>
        /// Plain accessors over isWorking. They do not take isWorkingLock.
        /// </summary>
        private void SetIsWorking(bool val)
		{
			isWorking = val;
		}
		private bool GetIsWorking()
		{
			return isWorking;
		}
		private Microsoft.DirectX.Direct3D.PresentParameters[] GetPresentParam()
		{
			return m_pPresentParams;
		}
		/// <summary>
		/// Lock-free subscription. The loop reads the current delegate, builds a combined copy, and
		/// swaps it in only if the field still holds what was read. Example: thread A reads null
		/// while thread B installs X. A's CompareExchange fails and returns X, so A retries with X
		/// + value, and neither handler is lost.
		/// </summary>
		internal void AddRenderedScene(EventHandler<RenderingEventArgs> value)
		{
			EventHandler<RenderingEventArgs> h = RenderedSceneInternal;
			EventHandler<RenderingEventArgs> current;
			do
			{
				current = h;
				var h2 = (EventHandler<RenderingEventArgs>)Delegate.Combine(current, value);
				h = System.Threading.Interlocked.CompareExchange(ref RenderedSceneInternal, h2, current);
			} while (!ReferenceEquals(h, current));
		}

		/// <summary>
		/// Same retry loop as AddRenderedScene, using Delegate.Remove. Remove drops the last
		/// matching occurrence and leaves the list unchanged if value is absent. Removing the only
		/// handler leaves the field null.
		/// </summary>
		internal void RemoveRenderedScene(EventHandler<RenderingEventArgs> value)
		{
			EventHandler<RenderingEventArgs> h = RenderedSceneInternal;
			EventHandler<RenderingEventArgs> current;
			do
			{
				current = h;
				var h2 = (EventHandler<RenderingEventArgs>)Delegate.Remove(current, value);
				h = System.Threading.Interlocked.CompareExchange(ref RenderedSceneInternal, h2, current);
			} while (!ReferenceEquals(h, current));
		}

		/// <summary>
		/// Same compare-exchange pattern, applied to DrawControllerInternal, the internal list kept
		/// apart from the public DrawController event.
		/// </summary>
		internal void AddDrawControllerInternal(EventHandler value)
		{
			EventHandler h = DrawControllerInternal;
			EventHandler current;
			do
			{
				current = h;
				var h2 = (EventHandler)Delegate.Combine(current, value);
				h = System.Threading.Interlocked.CompareExchange(ref DrawControllerInternal, h2, current);
			} while (!ReferenceEquals(h, current));
		}

		/// <summary>
		/// Mirror of AddDrawControllerInternal. The loop repeats until the field has not changed
		/// between the read and the swap.
		/// </summary>
		internal void RemoveDrawControllerInternal(EventHandler value)
		{
			EventHandler h = DrawControllerInternal;
			EventHandler current;
			do
			{
				current = h;
				var h2 = (EventHandler)Delegate.Remove(current, value);
				h = System.Threading.Interlocked.CompareExchange(ref DrawControllerInternal, h2, current);
			} while (!ReferenceEquals(h, current));
		}

		/// <summary>
		/// The public event is backed by drawController, a different field from
		/// DrawControllerInternal, so external and internal subscribers are held separately.
		/// </summary>
		public event EventHandler DrawController
		{
			add
			{
				EventHandler h = drawController;
				EventHandler current;
				do
				{
					current = h;
					var h2 = (EventHandler)Delegate.Combine(current, value);
					h = System.Threading.Interlocked.CompareExchange(ref drawController, h2, current);
				} while (!ReferenceEquals(h, current));
			}

			remove
			{
				EventHandler h = drawController;
				EventHandler current;
				do
				{
					current = h;
					var h2 = (EventHandler)Delegate.Remove(current, value);
					h = System.Threading.Interlocked.CompareExchange(ref drawController, h2, current);
				} while (!ReferenceEquals(h, current));
			}

		}
		/// <summary>
		/// RenderModulesTop and RenderModulesBottom keep two separate handler lists,
		/// RenderModuleTop and RenderModuleBottom. Each uses the same compare-exchange add/remove
		/// loop.
		/// </summary>
		public event RenderModuleEventHandler RenderModulesTop
		{
			add
			{
				RenderModuleEventHandler h = RenderModuleTop;
				RenderModuleEventHandler current;
				do
				{
					current = h;
					var h2 = (RenderModuleEventHandler)Delegate.Combine(current, value);
					h = System.Threading.Interlocked.CompareExchange(ref RenderModuleTop, h2, current);
				} while (!ReferenceEquals(h, current));
			}

			remove
			{
				RenderModuleEventHandler h = RenderModuleTop;
				RenderModuleEventHandler current;
				do
				{
					current = h;
					var h2 = (RenderModuleEventHandler)Delegate.Remove(current, value);
					h = System.Threading.Interlocked.CompareExchange(ref RenderModuleTop, h2, current);
				} while (!ReferenceEquals(h, current));
			}

		}

		public event RenderModuleEventHandler RenderModulesBottom
		{
			add
			{
				RenderModuleEventHandler h = RenderModuleBottom;
				RenderModuleEventHandler current;
				do
				{
					current = h;
					var h2 = (RenderModuleEventHandler)Delegate.Combine(current, value);
					h = System.Threading.Interlocked.CompareExchange(ref RenderModuleBottom, h2, current);
				} while (!ReferenceEquals(h, current));
			}

			remove
			{
				RenderModuleEventHandler h = RenderModuleBottom;
				RenderModuleEventHandler current;
				do
				{
					current = h;
					var h2 = (RenderModuleEventHandler)Delegate.Remove(current, value);
					h = System.Threading.Interlocked.CompareExchange(ref RenderModuleBottom, h2, current);
				} while (!ReferenceEquals(h, current));
			}

		}

		/// <summary>
		/// Subscribers to RefreshModules are kept in RefreshModuleDelegate. Concurrent add and
		/// remove calls are retried instead of overwriting each other.
		/// </summary>
		public event RefreshModuleEventHandler RefreshModules
		{
			add
			{
				RefreshModuleEventHandler h = RefreshModuleDelegate;
				RefreshModuleEventHandler current;
				do
				{
					current = h;
					var h2 = (RefreshModuleEventHandler)Delegate.Combine(current, value);
					h = System.Threading.Interlocked.CompareExchange(ref RefreshModuleDelegate, h2, current);
				} while (!ReferenceEquals(h, current));
			}

			remove
			{
				RefreshModuleEventHandler h = RefreshModuleDelegate;
				RefreshModuleEventHandler current;
				do
				{
					current = h;
					var h2 = (RefreshModuleEventHandler)Delegate.Remove(current, value);
					h = System.Threading.Interlocked.CompareExchange(ref RefreshModuleDelegate, h2, current);
				} while (!ReferenceEquals(h, current));
			}

		}

		/// <summary>
		/// Exposes the live vertex-buffer dictionary, not a copy. It is hidden from the property
		/// grid.
		/// </summary>
		[Browsable(false)]
		public VertexBufferDictionary VertexBuffers => vertices;

		/// <summary>
		/// Stores the flag only. Nothing in this file reads m_UserPaused.
		/// </summary>
		[Description("Determines if rendering is paused.")]
		[Bindable(false)]
		[Category("Render")]
		[Browsable(false)]
		public bool Paused
		{
			get
			{
				return m_UserPaused;
			}

			set
			{
				m_UserPaused = value;
			}
		}

		/// <summary>
		/// Backed by updateInProgress. The Hidden serialization setting keeps the designer from
		/// writing this run-time flag into generated code.
		/// </summary>
		[Description("Suspend display update.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Bindable(false)]
		[Category("Render")]
		public bool SuspendDisplayUpdate
		{
			get
			{
				return updateInProgress;
			}
			set
			{
				updateInProgress = value;
			}
		}

		/// <summary>
		/// WireFrame, Lighting and BackfaceCulling setters only store the value. No device state is
		/// changed here.
		/// </summary>
		[Category("Render")]
		[Bindable(false)]
		[Description("Determines if objects are rendered as wireframe or solid.")]
		public bool WireFrame
		{
			get
			{
				return m_WireFrame;
			}
			set
			{
				m_WireFrame = value;
			}
		}
		
		[Bindable(false)]
		[Category("Render")]
		[Description("Determines if lighting is used. If (Lighting) is False then objects are rendered using whatever color information the vertices provide. If (Lighting) is True then object visibility is determined by defined lights. But if no lights have been defined then objects appear black.")]
		public bool Lighting
		{
			get
			{
				return m_Lighting;
			}
			set
			{
				m_Lighting = value;
			}
		}
		
		[Category("Render")]
		[Description("If (BackfaceCulling) is True then Directx doesn’t bother to render backwards-facing triangles, on the assumption that they’re part of a solid object and therefore would be obscured by the rest of the object whenever they are facing backwards.")]
		[Bindable(false)]
		public bool BackfaceCulling
		{
			get
			{
				return m_BackfaceCulling;
			}
			set
			{
				m_BackfaceCulling = value;
			}
		}
		
		/// <summary>
		/// Writes the shared global, so every reader of Globals.ColorWindowBackground sees the new
		/// color, not only this control.
		/// </summary>
		private void SetBackgroundColor(Color color)
		{
			
			SettingsData.Globals.ColorWindowBackground = color;
		}

		/// <summary>
		/// Read-only view of the same global that SetBackgroundColor writes. It is not stored per
		/// control.
		/// </summary>
		[Description("Backgound color of the render display.")]
		[Browsable(false)]
		[Bindable(false)]
		[Category("Render")]
		public Color BackgroundColor => Globals.ColorWindowBackground;

		/// <summary>
		/// The world angle setters only store a value; they do not rebuild m_MatrixWorld.
		/// </summary>
		[Description("World X axis angle.")]
		[Bindable(false)]
		[Category("View")]
		public float WorldAngleX
		{
			get
			{
				return m_WorldAngleX;
			}
			set
			{
				m_WorldAngleX = value;
			}
		}

		[Category("View")]
		[Bindable(false)]
		[Description("World Y axis angle.")]
		public float WorldAngleY
		{
			get
			{
				return m_WorldAngleY;
			}
			set
			{
				m_WorldAngleY = value;
			}
		}

		[Bindable(false)]
		[Description("World Z axis angle.")]
		[Category("View")]
		public float WorldAngleZ
		{
			get
			{
				return m_WorldAngleZ;
			}
			set
			{
				m_WorldAngleZ = value;
			}
		}

		/// <summary>
		/// Camera position and target setters store raw coordinates. Any view matrix has to be
		/// rebuilt elsewhere.
		/// </summary>
		[Description("Camera X coordinate.")]
		[Category("View")]
		[Bindable(false)]
		public float CameraPositionX
		{
			get
			{
				return m_CameraPositionX;
			}
			set
			{
				m_CameraPositionX = value;
			}
		}

		[Bindable(false)]
		[Category("View")]
		[Description("Camera Y coordinate.")]
		public float CameraPositionY
		{
			get
			{
				return m_CameraPositionY;
			}
			set
			{
				m_CameraPositionY = value;
			}
		}

		[Category("View")]
		[Description("Camera Z coordinate. Distance 'out' from the screen.")]
		[Bindable(false)]
		public float CameraPositionZ
		{
			get
			{
				return m_CameraPositionZ;
			}
			set
			{
				m_CameraPositionZ = value;
			}
		}

		[Bindable(false)]
		[Category("View")]
		[Description("Camera target X coordinate.")]
		public float CameraTargetX
		{
			get
			{
				return m_CameraTargetX;
			}
			set
			{
				m_CameraTargetX = value;
			}
		}

		[Bindable(false)]
		[Category("View")]
		[Description("Camera target Y coordinate.")]
		public float CameraTargetY
		{
			get
			{
				return m_CameraTargetY;
			}
			set
			{
				m_CameraTargetY = value;
			}
		}

		[Bindable(false)]
		[Category("View")]
		[Description("Camera target Z coordinate.")]
		public float CameraTargetZ
		{
			get
			{
				return m_CameraTargetZ;
			}
			set
			{
				m_CameraTargetZ = value;
			}
		}

		/// <summary>
		/// The near and far plane distances are stored as given. Nothing here checks their order or
		/// sign.
		/// </summary>
		[Bindable(false)]
		[Category("View")]
		[Description("Near Z plane distance.")]
		public float ZNearPlane
		{
			get
			{
				return m_ZNearPlane;
			}
			set
			{
				m_ZNearPlane = value;
			}
		}

		[Category("View")]
		[Description("Far Z plane distance.")]
		[Bindable(false)]
		public float ZFarPlane
		{
			get
			{
				return m_ZFarPlane;
			}
			set
			{
				m_ZFarPlane = value;
			}
		}

		/// <summary>
		/// A stored zero means "not set", so the getter returns 5. Example: setting 0 reads back as
		/// 5, setting 12 reads back as 12. Negative values pass through unchanged.
		/// </summary>
		[Category("View")]
		[Description("Mouse wheel delta value (Zoom In/Out).")]
		[Bindable(false)]
		[DefaultValue(typeof(int), "5")]
		public int MouseWheelDelta
		{
			get
			{
				if (m_MouseWheelDelta == 0)
				{
					return 5;
				}
				else
				{
					return m_MouseWheelDelta;
				}
			}
			set
			{
				m_MouseWheelDelta = value;
			}
		}

		/// <summary>
		/// The Delayed variants queue showCutOrderOff/On as tasks on Globals.Producer. The Internal
		/// variants set m_showCutOrder right away.
		/// </summary>
		public void ShowCutOrderOffDelayed() { Globals.Producer.EnqueueTask(showCutOrderOffDelayed); }
		public void ShowCutOrderOnDelayed() { Globals.Producer.EnqueueTask(showCutOrderOnDelayed); }

		public void ShowCutOrderOnInternal() { m_showCutOrder = true; }
		public void ShowCutOrderOffInternal() { m_showCutOrder = false; }

		/// <summary>
		/// Direct access to m_showCutOrder, with no queuing through the producer.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Display cut order.")]
		[Category("Work")]
		[Bindable(false)]
		public bool ShowCutOrder
		{
			get
			{
				return m_showCutOrder;
			}
			set
			{
				m_showCutOrder = value;
			}
		}

		[Bindable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Description("Display work sheets.")]
		[Category("Work")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowWorkSheets
		{
			get
			{
				return m_ShowWorkSheets;
			}
			set
			{
				m_ShowWorkSheets = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Category("Cutting")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Description("Start Points")]
		public List<StartPointData> StartPoints
		{
			// Returns the stored list reference, so callers can change it without raising the
			// change flag.
			get
			{
				return m_startPoints;
			}
			// Stores the reference, not a copy. StartPointMarkersDataChanged is set on every
			// assignment, even when the same list is assigned again.
			set
			{
				m_startPoints = value;
				StartPointMarkersDataChanged = true;
			}
		}

		[Category("Cutting")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Description("Show start point markers.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShowStartPointMarkers
		{
			get
			{
				return m_ShowStartPointMarkers;
			}
			// Hiding the markers clears the current selection to -1. Showing them again keeps
			// whatever index is set.
			set
			{
				m_ShowStartPointMarkers = value;
				if (!value)
					curStartPointIndex = -1;
			}
		}

		#region VARS

		#region DisplayControlStuff

		public SnapFinder snapFinder;

		public Device m_pDevice;
		public DeviceType m_DeviceType;
		public VertexBuffer m_pVertexBuffer;
		public VertexBuffer m_pVertexBufferDragStartPoint; 
		public VertexBuffer m_pVertexBufferDragBox;
		public VertexBuffer m_pVertexBufferWorkSheet;
		public VertexBuffer m_pVertexBufferDragLine;
		public VertexBuffer m_pVertexBufferScreenPolyLine;
		/// <summary>
		/// Each m_pVertexData* object goes with the VertexBuffer of the same suffix declared above
		/// it.
		/// </summary>
		public object m_pVertexDataWorkSheet;
		public object m_pVertexData;
		public object m_pVertexDataDragStartPoint;
		public object m_pVertexDataDragBox ;
		public object m_pVertexDataDragLine;
		public object m_pVertexDataScreenPolyLine;
		public Texture m_pTexture;
		public bool updateDisplay;
		public Material[] m_pMeshMaterials;
		public Texture[] m_pMeshTextures;
		public EffectInstance[] m_pMeshEffectInstances;
		public Mesh m_pMesh;
		public ExtendedMaterial[] m_pMeshExtendedMaterial;
		public Mesh[] selectionMeshes;
		public Mesh selectionActiveMesh;
		
		/// <summary>
		/// selectionMeshColors, selectionMeshLocations and the bounding-box arrays below go with
		/// selectionMeshes.
		/// </summary>
		public Color[] selectionMeshColors;
		public Microsoft.DirectX.Vector3[] selectionMeshLocations;

		// expected bounding box
		public Vector3[] selectionMeshBoundingBoxMinValues;
		public Vector3[] selectionMeshBoundingBoxMaxValues;
		
		public Mesh[] selMeshes;
		public Vector3[] selMeshLocations;
		
		//Xmin, Xmax, Ymin, Ymax, Zmin, Zmax 
		//these are DrawingPart Limits not including displacement cuts
		public double XMin;
		public double XMax;
		public double YMin;
		public double YMax;
		public double ZMin;
		public double ZMax;

		public Form m_pParentForm;				
		public DXMouse.ARTMouse m_pMouse;
		public DXKeyboard.ARTKeybrd m_pKeyboard;
		public DXView.ARTView m_CurrentView;
		public Vector3 m_WorldUpVector;
		public bool m_newDrawingLoaded;
		public DXTiming.TimerType m_pTimeDelta;
		public float m_selRectScaleX;
		public float m_selRectScaleY;
		/// <summary>
		/// m_cutOrderList is the current cut order. previousCutOrderList keeps an earlier list
		/// beside it.
		/// </summary>
		public List<CutOrderData> m_cutOrderList;
		private List<CutOrderData> previousCutOrderList;
		
		public bool m_showCutOrder;
		public System.Drawing.Font winFont;
		public Sprite textSprite;

		private bool renderWorkSheets = true;

		private int curStartPointIndex;
		public bool m_ShowStartPointMarkers;
		private List<StartPointData> m_startPoints;
		public bool m_SmallStartPoints;

		public bool m_ShowCutOrderPath;
		public bool m_ShowHighlightedPaths;

		/// <summary>
		/// Backing fields for the events above. They are changed only through the compare-exchange
		/// loops, never by plain assignment in this file.
		/// </summary>
		private System.EventHandler<RenderingEventArgs> RenderedSceneInternal;
		private System.EventHandler DrawControllerInternal;
		private System.EventHandler drawController;
		public ToolPath m_HighlightedToolPath;
		private ToolPath highlightedCutPath;
		public ArtDataSet.Entity m_HighlightedToolPathEntity;
		private ArtDataSet.Entity highlightedEntity;
		private RenderModuleEventHandler RenderModuleTop;
		private RenderModuleEventHandler RenderModuleBottom;
		private RefreshModuleEventHandler RefreshModuleDelegate;
		/// <summary>
		/// World, view and projection matrices, each kept as its own field.
		/// </summary>
		protected Matrix m_MatrixWorld;
		protected Matrix m_MatrixView;
		protected Matrix m_MatrixProjection;

		private bool eqChanged;
		private ArtDataSet.ArtTSDataBase m_dataArtTSDataBase;
		private VertexBufferDictionary vertices;
		private VertexBufferDictionary progressVertices;
		private List<HardPart> hardParts;
		private int CurrentTool;

		private List<double[]> m_vertexArrayWorkSheet;
		private Graphics m_graphicsBuffer;

		/// <summary>
		/// _gdManyLists is returned by GetGDManyLists. _manyLists has the same int → string →
		/// point-list shape.
		/// </summary>
		private Dictionary<Int32, Dictionary<string, List<Vector3>>> _gdManyLists;
		private Dictionary<Int32, Dictionary<string, List<Vector3>>> _manyLists;

		private Control m_parentControl;
		private Form m_parentForm;
		private float m_scaleX;
		private float m_scaleY;
		private float m_scaleZ;
		private bool renderOptionA;
		private bool renderOptionB;
		private bool renderOptionC;
		private bool renderOptionD;

		/// <summary>
		/// Transformed (screen-space) and position-colored (world-space) vertex arrays are kept as
		/// separate fields for each use.
		/// </summary>
		private CustomVertex.TransformedColored[] tVertices;
		private CustomVertex.PositionColored[] vertices3D;
		private CustomVertex.PositionColored[] cutOrderVertices;
		private CustomVertex.TransformedColored[] originVertsNoStart;
		private CustomVertex.PositionColored[] originVerts3D;

		private int localRangeNoStart;
		private int localRange;


		private Vector3 localPointB;
		private Vector3 localPointBA;
		private Vector3 localPointBC;
		private float localWQuadraticNoStart;
		private Vector3 localPointD;
		private float localWQuadratic;
		private float localWLinear;
		private Vector3 localPointE;
		private Vector3 localPointP1;
		private Vector3 localPointP2;
		private float currentZPos;
		private Vector3 localBCopy;

		// Mouse Stuff
		private MousePoint snapToCurrentMousePos;
		private bool mouseBeingSnappedTo;
		private Vector3 crosshairCoord;
		private MousePoint dragStartMousePosition;
		private MousePoint dragMostRecentMouse;
		private MousePoint dragPreviousMouse;
		private bool leftMouseDown;
		private bool alreadyPinching;
		/// <summary>
		/// Backing field of SuspendDisplayUpdate. The constructor sets it true before
		/// InitializeComponent.
		/// </summary>
		private bool updateInProgress;
		private MousePoint startMousePos;

		// Camera location control
		private float camWorldDistance;
		private float objsPlacedAt; // current location of the objects                            

		//text output to screen
		private Microsoft.DirectX.Direct3D.Font textOutput;

		private bool handleFound;

		private bool someFlipping;
		private Dictionary<Mesh, MeshCoord> meshVolumeValue;


		//INTERN - USE THE PROPERTIES NOT THE VARIABLES
		protected float m_WorldAngleX;
		protected float m_WorldAngleY;
		protected float m_WorldAngleZ;
		protected float m_CameraPositionX;
		protected float m_CameraPositionY;
		protected float m_CameraPositionZ;

		protected float m_CameraTargetX;
		protected float m_CameraTargetY;
		protected float m_CameraTargetZ;
		protected float m_CameraElevation;
		protected float m_CameraRotation;

		protected float m_CameraViewRadius;
		protected float m_ZNearPlane;
		protected float m_ZFarPlane;
		protected bool m_BackfaceCulling;
		protected bool m_Lighting;
		protected PrimitiveType m_VertexPrimitiveType;
		protected VertexFormats m_VertexFormat; 
		protected int m_PrimitiveCount;
		protected int m_VertexCount;
		protected bool m_updateDisplay;
		protected bool m_updateDisplayCritical;
		protected bool m_WireFrame;
		protected PresentParameters[] m_pPresentParams;
		/// <summary>
		/// Zero is read as the default of 5 by MouseWheelDelta.
		/// </summary>
		protected int m_MouseWheelDelta;
		protected bool m_UserPaused;

		private int lastEQQueCount;

		private bool isWorking;

		private bool m_ShowWorkSheets;

		#endregion

		#endregion

        #region loading stuffs
		/// <summary>
		/// Starts with null bounds and a true flag.
		/// </summary>
		private OverlayBounds overlayBounds = new OverlayBounds((Bounds)null, true);


		/// <summary>
		/// Both timestamps start at the control's construction time, not at the first file or
		/// render.
		/// </summary>
		DateTime lastFileCreationDateTime = DateTime.Now;
		DateTime lastRenderDateTime = DateTime.Now;

		bool savedGfxSinceLastTransition = true;

		/// <summary>
		/// A lock object for isWorking. SetIsWorking and GetIsWorking do not use it.
		/// </summary>
		object isWorkingLock = new object();
		#endregion

		#region newRefactorPartThree

        bool shouldRenderCutOrder;
		private System.ComponentModel.BackgroundWorker backgroundWorker;
        /// <summary>
        /// Static, so these two overlay flags are shared by every ART3DX instance.
        /// </summary>
        private static bool renderFileIOUnderlay;
        private static bool renderLowerLeftOverlay;
        bool lastComHardCounted;
        bool lastComSoftCounted;
        /// <summary>
        /// When true, the AllTasksFinished handler returns without clearing UpdateDisplay or
        /// repainting.
        /// </summary>
        bool inhibit;

        private DisplayGrid dxBoundingBox;
		private Microsoft.DirectX.Direct3D.Font textOutputOverlay;
    
        bool useFastRender;

		/// <summary>
		/// Designer component container, set up through InitializeComponent.
		/// </summary>
		private System.ComponentModel.IContainer components;
        #endregion
    }
}
