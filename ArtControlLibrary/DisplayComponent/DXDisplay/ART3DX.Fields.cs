/*
 * Holds the constructor, event plumbing and field state of a Direct3D display control built on
 * Managed DirectX. The constructor subscribes to the global task producer and the UI-disabled
 * notification, and detaches both when the control is disposed. It then builds a cancellable
 * BackgroundWorker, raises SuspendDisplayUpdate, runs the designer and user initialisation, and
 * subscribes to worksheet changes outside the designer. Subscriber lists sit in private delegates
 * behind synchronized add and remove members. Most properties store straight into backing fields;
 * a few setters also raise change flags or reset related state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SettingsData;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class ART3DX : System.Windows.Forms.UserControl
    {
        #region Constructor

        /// <summary>
        /// The handlers below subscribe to global events and reference this. The global producer and
        /// Globals therefore keep a reference to this control while the handlers stay subscribed.
        /// </summary>
        public ART3DX()
        {
            // When the global producer reports that all queued tasks are done,
            // Producer_AllTasksFinished paints one END frame.
            Globals.Producer.AllTasksFinished += Producer_AllTasksFinished;

            #region Disabling Enabled

            // Globals_OnUIDisabledChanged reads Globals.IsUIDisabled on each notification, so it
            // toggles this control without needing an argument from the sender.
            Globals.OnUIDisabledChanged += Globals_OnUIDisabledChanged;

            // The lambda detaches the two global handlers when the control is disposed, so the
            // long-lived producer and Globals stop calling into a disposed control.
            this.Disposed += (s, ev) =>
                {
                    Globals.Producer.AllTasksFinished -= Producer_AllTasksFinished;
                    Globals.OnUIDisabledChanged -= Globals_OnUIDisabledChanged;
                };

            #endregion

            #region Construct BackgroundWorker

            {
                // The worker is created here, so m_BW is non-null before InitializeComponent and
                // InitializeUserVariables run.
                this.m_BW = new System.ComponentModel.BackgroundWorker();
                this.m_BW.DoWork += BW_DoWork;
                this.m_BW.RunWorkerCompleted += BW_RunWorkerCompleted;

                // Without this, BackgroundWorker.CancelAsync throws InvalidOperationException
                // instead of setting CancellationPending.
                this.m_BW.WorkerSupportsCancellation = true;
            }

            #endregion

            // SuspendDisplayUpdate is set first, so it is already true while InitializeComponent
            // and InitializeUserVariables run; nothing in this constructor clears it again.
            this.SuspendDisplayUpdate = true; InitializeComponent(); this.InitializeUserVariables();

            // UsageMode is Designtime when the control is hosted in the Windows Forms designer, so
            // the worksheet manager is neither read nor subscribed to there.
            if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
            {
                SettingsData.WorksheetManager sm = SettingsData.Globals.WorksheetManager;
                sm.SheetPropertiesChanged += _SheetManagerEvent;
            }
        }

        /// <summary>
        /// Clears UpdateDisplay first and then paints one frame tagged RenderEnum.END with the
        /// current view's SelRectNodeScaleFactor. m_CurrentView must be set before the producer
        /// first raises AllTasksFinished, or this dereference throws NullReferenceException.
        /// </summary>
        private void Producer_AllTasksFinished(object a, EventArgs e)
        {
            UpdateDisplay = false; PaintDisplay(new RenderingEventArgs(true, RenderEnum.END, this.m_CurrentView.SelRectNodeScaleFactor));
        }

        /// <summary>
        /// Disabling acts only while the control is enabled: it turns on the application wait
        /// cursor and clears Enabled only when AllowDisable is true, so with AllowDisable false the
        /// wait cursor shows while the control stays usable. Re-enabling always resets AllowDisable
        /// to true, so one suppression lasts only until the next re-enable.
        /// </summary>
        private void Globals_OnUIDisabledChanged(object a, EventArgs e)
        {
            if (Globals.IsUIDisabled == true)
            {
                if (this.Enabled)
                {
                    System.Windows.Forms.Application.UseWaitCursor = true;
                    Globals.RefreshCursor();

                    if (AllowDisable)
                    {
                        this.Enabled = false;
                    }
                }
            }
            else
            {
                AllowDisable = true;
                // DrawRectangle is removed before it is added again. Removing an absent handler
                // does nothing, so repeated enable notifications leave exactly one subscription
                // instead of stacking copies that would each draw on every Paint.
                this.Paint -= new System.Windows.Forms.PaintEventHandler(DrawRectangle);
                this.Enabled = true;
                // Enabled is set before Focus, because Windows Forms refuses focus to a disabled
                // control.
                this.Focus();
                System.Windows.Forms.Application.UseWaitCursor = false;
                Globals.RefreshCursor();
                this.Paint += new System.Windows.Forms.PaintEventHandler(DrawRectangle);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// These delegates are private, so only ART3DX can invoke them; outside code reaches them
        /// only through the Add/Remove methods and event accessors below.
        /// </summary>
        private EventHandler<RenderingEventArgs> m_FrameObserver;
        private EventHandler m_KeyboardListeners;
        private EventHandler m_ControllerDraw;
        private RenderModuleEventHandler m_RenderModulesTop;
        private RenderModuleEventHandler m_RenderModulesBottom;
        private RefreshModuleEventHandler m_RefreshModules;

        /// <summary>
        /// For an instance method, MethodImplOptions.Synchronized locks on this. Every add and
        /// remove here is therefore serialized against the others, and each one swaps in a new
        /// immutable delegate, so a reader holding the old value keeps a consistent list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        internal void AddPaintObserver(EventHandler<RenderingEventArgs> observer) { this.m_FrameObserver += observer; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        internal void RemovePaintObserver(EventHandler<RenderingEventArgs> observer) { this.m_FrameObserver -= observer; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        internal void AddKeyboardListener(EventHandler observer) { this.m_KeyboardListeners += observer; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        internal void RemoveKeyboardListener(EventHandler observer) { this.m_KeyboardListeners -= observer; }

        /// <summary>
        /// The explicit accessors back the event with m_ControllerDraw, which this class can invoke
        /// directly. They use the same instance lock as the methods above.
        /// </summary>
        public event EventHandler DrawController
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_ControllerDraw += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_ControllerDraw -= value; }
        }

        public event RenderModuleEventHandler RenderModulesTop
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_RenderModulesTop += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_RenderModulesTop -= value; }
        }

        public event RenderModuleEventHandler RenderModulesBottom
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_RenderModulesBottom += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_RenderModulesBottom -= value; }
        }

        public event RefreshModuleEventHandler RefreshModules
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_RefreshModules += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_RefreshModules -= value; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Single-precision values of π, π/2, 3π/2 and 2π.
        /// </summary>
        public const float PI = 3.1415927f;
        public const float HALFPI = 1.5707964f;
        public const float PI_AND_HALFPI = 4.712389f;
        public const float TWOPI = 6.2831855f;

        private bool hasLoaded;
        private ArtDataSet.ArtTSDataBase database;

        private Graphics m_grfx;

        /// <summary>
        /// A two-level lookup: an Int32 key, then a String key, leads to a list of Vector3 points.
        /// mesh_boundsCornersDictionary has the same shape.
        /// </summary>
        private Dictionary<Int32, Dictionary<String, List<Microsoft.DirectX.Vector3>>> mesh_pointsDictionary;
        private Dictionary<Int32, Dictionary<String, List<Microsoft.DirectX.Vector3>>> mesh_boundsCornersDictionary;

        private System.Windows.Forms.Control form_Control;
        private System.Windows.Forms.Form form_ParentForm;

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller that changes it changes this
        /// control's state.
        /// </summary>
        private Dictionary<Int32, Dictionary<String, List<Microsoft.DirectX.Vector3>>> GetMeshPointsDictionary()
        {
            return this.mesh_pointsDictionary;
        }

        private System.ComponentModel.BackgroundWorker m_BW;
        private System.ComponentModel.IContainer components;

        private Dictionary<Microsoft.DirectX.Direct3D.Mesh, MeshCoord> m_MeshCoordinates;
        private DisplayGrid m_DisplayGrid;

        /// <summary>
        /// These two flags are static, so one value is shared by every ART3DX instance, unlike the
        /// per-instance device flags further down.
        /// </summary>
        private static bool s_DeviceCreated;
        private static bool s_DeviceResetting;

        private bool m_IsRendering;
        private bool m_RenderPending;
        private bool m_FirstFrame = true;
        /// <summary>
        /// A dedicated lock object, separate from this, which the Synchronized members lock on;
        /// code locking here does not contend with observer registration.
        /// </summary>
        private object m_RenderLock = new object();
        /// <summary>
        /// The cast to CydeDor.Bounds picks the constructor overload for a null bounds value; the
        /// state starts with no bounds and the flag true.
        /// </summary>
        private ModelBoundsState m_DrawingPartScaledBounds = new ModelBoundsState((CydeDor.Bounds)null, true);
        /// <summary>
        /// Both timestamps start at construction time rather than DateTime.MinValue, so the first
        /// elapsed time measured against them counts from when the control was created.
        /// </summary>
        private DateTime m_LastRenderTime = DateTime.Now;
        private DateTime m_LastUpdateTime = DateTime.Now;

        private float m_ViewScale;
        private float m_ViewOffsetX;
        private float m_ViewOffsetY;

        private bool m_DeviceLost;
        private bool m_DeviceResizing;
        private bool m_DragStartPointActive;
        private bool m_DragBoxActive;

        private Microsoft.DirectX.Vector3 m_CameraEye;
        private Microsoft.DirectX.Vector3 m_CameraLookAt;
        private Microsoft.DirectX.Vector3 m_CameraUp;
        private float m_CameraFieldOfView;
        private Microsoft.DirectX.Vector3 m_LightDirection;
        private float m_AspectRatio;
        private float m_ZoomFactor;
        private Microsoft.DirectX.Vector3 m_DragStart;
        private Microsoft.DirectX.Vector3 m_DragEnd;
        private Microsoft.DirectX.Vector3 m_DragOffset;
        private float m_DragDistance;
        private Microsoft.DirectX.Vector3 m_PanOrigin;
        private float m_PanOffsetX;
        private float m_PanOffsetY;

        private bool m_MouseDown;
        private bool m_MouseMoved;
        private bool m_RightMouseDown;
        private bool m_KeyShiftDown;
        private bool m_HighlightChanged;
        private bool m_WorkSheetsChanged;

        private ArtControlLibrary.DisplayComponent.VertexHandlers.VertexBufferDictionary m_VertexBuffers;
        /// <summary>
        /// Returns the dictionary itself. The property is get-only, but callers can still add,
        /// remove or change entries. Browsable(false) keeps it out of the property grid.
        /// </summary>
        [Browsable(false)]
        public ArtControlLibrary.DisplayComponent.VertexHandlers.VertexBufferDictionary VertexBuffers
        {
            get
            {
                return this.m_VertexBuffers;
            }
        }

        private ArtControlLibrary.DisplayComponent.VertexHandlers.VertexBufferDictionary m_HighlightedVertexBuffers;

        #region Rendering Parameter Options

        protected Microsoft.DirectX.Matrix m_MatrixWorld;
        protected Microsoft.DirectX.Matrix m_MatrixView;
        protected Microsoft.DirectX.Matrix m_MatrixProjection;

        protected bool m_UserPaused;
        [Category("Render"), Description("Determines if rendering is paused."),
        Browsable(false), Bindable(false)]
        public bool Paused
        {
            get
            {
                // Reading or writing Paused only touches m_UserPaused; setting it has no side
                // effect here.
                return this.m_UserPaused;
            }
            set
            {
                this.m_UserPaused = value;
            }
        }

        private bool m_SuspendDisplayUpdate;
        [Category("Render"), Description("Suspend display update."), Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
        public bool SuspendDisplayUpdate
        {
            get
            {
                return this.m_SuspendDisplayUpdate;
            }
            set
            {
                this.m_SuspendDisplayUpdate = value;
            }
        }

        protected bool m_BackfaceCulling;
        protected bool m_Lighting;
        protected bool m_WireFrame;

        /// <summary>
        /// Anti-aliasing starts on, while the other render flags in this group start at false.
        /// </summary>
        private bool m_AntiAliasing = true;

        [Category("Render"), Description("Determines if objects are rendered as wireframe or solid."),
        Bindable(false)]
        public bool WireFrame
        {
            get
            {
                return this.m_WireFrame;
            }
            set
            {
                this.m_WireFrame = value;
            }
        }

        [Category("Render"), Description("Determines if lighting is used. If (Lighting) is False then objects are rendered " +
        "using whatever color information the vertices provide. If (Lighting) is True then object visibility is determined " +
        "by defined lights. But if no lights have been defined then objects appear black."),
        Bindable(false)]
        public bool Lighting
        {
            get
            {
                return this.m_Lighting;
            }
            set
            {
                this.m_Lighting = value;
            }
        }

        [Category("Render"), Description("If (BackfaceCulling) is True then Directx doesn’t bother to render " +
        "backwards-facing triangles, on the assumption that they’re part of a solid object and therefore would be " +
        "obscured by the rest of the object whenever they are facing backwards."),
        Bindable(false)]
        public bool BackfaceCulling
        {
            get
            {
                return this.m_BackfaceCulling;
            }
            set
            {
                this.m_BackfaceCulling = value;
            }
        }

        #region Rendered Display Background Color Change

        /// <summary>
        /// The color is stored in Globals.ColorWindowBackground, so it is shared by everything that
        /// reads that global. BackgroundColor has only a getter, so changes come through this
        /// private method.
        /// </summary>
        private void SetBackgroundColor(System.Drawing.Color color) { Globals.ColorWindowBackground = color; }

        [Browsable(false), Bindable(false), Category("Render"), Description("Backgound color of the render display.")]
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return Globals.ColorWindowBackground;
            }
        }

        #endregion

        #endregion

        #region Rendered Display Motion/Zoom Parameters

        /// <summary>
        /// None of the angle or camera setters clamp or wrap their values; any float, including
        /// values past TWOPI, is stored as given.
        /// </summary>
        protected float m_WorldAngleX;
        [Category("View"), Description("World X axis angle."), Bindable(false)]
        public float WorldAngleX
        {
            get { return this.m_WorldAngleX; }
            set
            {
                this.m_WorldAngleX = value;
            }
        }

        protected float m_WorldAngleY;
        [Category("View"), Description("World Y axis angle."), Bindable(false)]
        public float WorldAngleY
        {
            get { return this.m_WorldAngleY; }
            set
            {
                this.m_WorldAngleY = value;
            }
        }

        protected float m_WorldAngleZ;
        [Category("View"), Description("World Z axis angle."), Bindable(false)]
        public float WorldAngleZ
        {
            get { return this.m_WorldAngleZ; }
            set
            {
                this.m_WorldAngleZ = value;
            }
        }

        protected float m_CameraPositionX;
        [Category("View"), Description("Camera X coordinate."), Bindable(false)]
        public float CameraPositionX
        {
            get { return this.m_CameraPositionX; }
            set { this.m_CameraPositionX = value; }
        }

        protected float m_CameraPositionY;
        [Category("View"), Description("Camera Y coordinate."), Bindable(false)]
        public float CameraPositionY
        {
            get { return this.m_CameraPositionY; }
            set { this.m_CameraPositionY = value; }
        }

        protected float m_CameraPositionZ;
        [Category("View"), Description("Camera Z coordinate. Distance 'out' from the screen."), Bindable(false)]
        public float CameraPositionZ
        {
            get { return this.m_CameraPositionZ; }
            set
            {
                this.m_CameraPositionZ = value;
            }
        }

        protected float m_CameraTargetX;
        [Category("View"), Description("Camera target X coordinate."), Bindable(false)]
        public float CameraTargetX
        {
            get { return this.m_CameraTargetX; }
            set
            {
                this.m_CameraTargetX = value;
            }
        }

        protected float m_CameraTargetY;
        [Category("View"), Description("Camera target Y coordinate."), Bindable(false)]
        public float CameraTargetY
        {
            get { return this.m_CameraTargetY; }
            set
            {
                this.m_CameraTargetY = value;
            }
        }

        protected float m_CameraTargetZ;
        [Category("View"), Description("Camera target Z coordinate."), Bindable(false)]
        public float CameraTargetZ
        {
            get { return this.m_CameraTargetZ; }
            set
            {
                this.m_CameraTargetZ = value;
            }
        }

        protected float m_CameraElevation;
        protected float m_CameraRotation;
        protected float m_CameraViewRadius;

        protected float m_ZNearPlane;
        [Category("View"), Description("Near Z plane distance."), Bindable(false)]
        public float ZNearPlane
        {
            get { return this.m_ZNearPlane; }
            set { this.m_ZNearPlane = value; }
        }

        protected float m_ZFarPlane;
        [Category("View"), Description("Far Z plane distance."), Bindable(false)]
        public float ZFarPlane
        {
            get { return this.m_ZFarPlane; }
            set { this.m_ZFarPlane = value; }
        }

        protected Microsoft.DirectX.Direct3D.PrimitiveType m_VertexPrimitiveType;
        protected Microsoft.DirectX.Direct3D.VertexFormats m_VertexFormat;

        protected int m_PrimitiveCount;
        protected int m_VertexCount;

        protected bool m_updateDisplay;
        protected bool m_updateDisplayCritical;

        /// <summary>
        /// Holds an array of PresentParameters, not a single set; GetPresentParams returns the same
        /// array instance.
        /// </summary>
        protected Microsoft.DirectX.Direct3D.PresentParameters[] m_pPresentParams;

        private Microsoft.DirectX.Direct3D.PresentParameters[] GetPresentParams()
        {
            return this.m_pPresentParams;
        }

        protected int m_MouseWheelDelta;
        [Category("View"), Description("Mouse wheel delta value (Zoom In/Out)."),
         DefaultValue(5), Bindable(false)]
        public int MouseWheelDelta
        {
            // An unset field is 0 and reads as 5, matching DefaultValue(5). Setting 0 also reads
            // back as 5, and any other value, negative ones included, is returned unchanged.
            get
            {
                if (m_MouseWheelDelta == 0)
                    return 5;

                return m_MouseWheelDelta;
            }
            set
            {
                m_MouseWheelDelta = value;
            }
        }

        #endregion

        #region Device and Display Parameters

        /// <summary>
        /// The Delayed methods do not change the flag themselves. They enqueue ShowCutOrderOffTask
        /// or ShowCutOrderOnTask on the global producer, so the change happens when the producer
        /// runs that task, after any work queued before it.
        /// </summary>
        public void ShowCutOrderOffDelayed()
        {
            SettingsData.Globals.Producer.EnqueueTask(ShowCutOrderOffTask);
        }
        public void ShowCutOrderOnDelayed()
        {
            SettingsData.Globals.Producer.EnqueueTask(ShowCutOrderOnTask);
        }
        /// <summary>
        /// The Internal methods set m_showCutOrder immediately, on the calling thread.
        /// </summary>
        public void ShowCutOrderOnInternal()
        {
            this.m_showCutOrder = true;
        }
        public void ShowCutOrderOffInternal()
        {
            this.m_showCutOrder = false;
        }

        /// <summary>
        /// m_showCutOrder is public and ShowCutOrder wraps the same field, so the field, the
        /// property and the Internal methods all write one storage location.
        /// </summary>
        public bool m_showCutOrder;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false), Bindable(false), Category("Work"), Description("Display cut order.")]
        public bool ShowCutOrder
        {
            get { return m_showCutOrder; }
            set { m_showCutOrder = value; }
        }

        bool m_showWorkSheets;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false), Bindable(false), Category("Work"), Description("Display work sheets.")]
        public bool ShowWorkSheets
        {
            get { return m_showWorkSheets; }
            set { m_showWorkSheets = value; }
        }

        public List<CutOrderData> m_cutOrderList;
        List<CutOrderData> m_CutOrderSave;

        private List<CutOrderSegment> m_CutOrderSegments;

        private List<StartPointData> m_StartPoints;
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false),
        Category("Cutting"), Description("Start Points"), Browsable(false)]
        public List<StartPointData> StartPoints
        {
            get { return this.m_StartPoints; }
            // The setter stores the caller's list reference and raises
            // StartPointMarkersDataChanged on every assignment, even for the same list or null.
            // Adding to or removing from the list in place does not raise the flag.
            set
            {
                this.m_StartPoints = value;
                this.StartPointMarkersDataChanged = true;
            }
        }

        private int m_StartPointIndex;
        private int m_PreviousStartPointIndex;

        public bool m_ShowStartPointMarkers;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false), Bindable(false), Category("Cutting"), Description("Show start point markers.")]
        public bool ShowStartPointMarkers
        {
            get
            {
                return this.m_ShowStartPointMarkers;
            }
            set
            {
                // Hiding the markers resets m_PreviousStartPointIndex to -1; showing them leaves
                // it as it was.
                this.m_ShowStartPointMarkers = value;
                if (value == false)
                    this.m_PreviousStartPointIndex = -1;

            }
        }
        public bool m_SmallStartPoints;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false), Bindable(false), Category("Cutting"), Description("Show small start point markers.")]
        public bool SmallStartPoints
        {
            get
            {
                return this.m_SmallStartPoints;
            }
            set
            {
                this.m_SmallStartPoints = value;
            }
        }

        public bool m_ShowCutOrderPath;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false), Bindable(false), Category("Cutting"), Description("Show cut order path.")]
        public bool ShowCutOrderPath
        {
            get
            {
                return this.m_ShowCutOrderPath;
            }
            set
            {
                this.m_ShowCutOrderPath = value;
            }
        }

        public bool m_ShowHighlightedPaths;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false), Bindable(false), Category("Cutting"), Description("Show cut order path.")]
        public bool ShowHighlightedPaths
        {
            get
            {
                return this.m_ShowHighlightedPaths;
            }
            // For each of the two keys from b.bc, the matching VertexBuffers entry is shown or
            // hidden only if the dictionary exists and holds that key; a missing entry is skipped
            // without error. m_ShowHighlightedPaths is always updated. For example, if only the
            // first key is present, only that buffer changes. Buffers added after this call are
            // not touched by it.
            set
            {
                if (this.VertexBuffers != null && this.VertexBuffers.ContainsKey(b.bc(-1817828540)))
                    this.VertexBuffers[b.bc(-1817828540)].Visible = value;

                if (this.VertexBuffers != null && this.VertexBuffers.ContainsKey(b.bc(-1817828516)))
                    this.VertexBuffers[b.bc(-1817828516)].Visible = value;

                this.m_ShowHighlightedPaths = value;
            }
        }

        /// <summary>
        /// Each highlighted tool path and entity has a private Save counterpart of the same type.
        /// </summary>
        public ArtDataSet.ToolPath m_HighlightedToolPath;
        private ArtDataSet.ToolPath m_HighlightedToolPathSave;

        public ArtDataSet.Entity m_HighlightedToolPathEntity;
        private ArtDataSet.Entity m_HighlightedToolPathEntitySave;

        #region Screen Polyline

        List<double[]> m_ScreenPolyLineSegments;

        [Category("Cutting"), Description("Screen polyline"), Bindable(false),
        Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public List<double[]> ScreenPolyLineSegments
        {
            get
            {
                return this.m_ScreenPolyLineSegments;
            }
            // Assigning the list, even null or the same list, sets
            // m_ScreenPolyLineSegmentsChanged, which stays set until
            // SetScreenPolyLineSegmentsChanged clears it. Changing the list in place does not set
            // the flag.
            set
            {
                this.m_ScreenPolyLineSegments = value;
                this.m_ScreenPolyLineSegmentsChanged = true;
            }
        }

        private bool m_ScreenPolyLineSegmentsChanged;

        private void SetScreenPolyLineSegmentsChanged(bool changed)
        {
            this.m_ScreenPolyLineSegmentsChanged = changed;
        }

        private bool GetScreenPolyLineSegmentsChanged()
        {
            return this.m_ScreenPolyLineSegmentsChanged;
        }

        #endregion

        #region Meshes and Mesh Parameters

        /// <summary>
        /// The Direct3D device and the vertex buffers below are public fields, so any holder of the
        /// control can read or replace them directly.
        /// </summary>
        public Microsoft.DirectX.Direct3D.Device m_pDevice;
        public Microsoft.DirectX.Direct3D.DeviceType m_DeviceType;

        public Microsoft.DirectX.Direct3D.VertexBuffer m_pVertexBuffer;
        public Microsoft.DirectX.Direct3D.VertexBuffer m_pVertexBufferDragStartPoint;
        public Microsoft.DirectX.Direct3D.VertexBuffer m_pVertexBufferDragBox;

        public Microsoft.DirectX.Direct3D.VertexBuffer m_pVertexBufferWorkSheet;
        public Microsoft.DirectX.Direct3D.VertexBuffer m_pVertexBufferDragLine;
        public Microsoft.DirectX.Direct3D.VertexBuffer m_pVertexBufferScreenPolyLine;

        public Microsoft.DirectX.Direct3D.Texture m_pTexture;

        public bool updateDisplay;

        public Microsoft.DirectX.Direct3D.Material[] m_pMeshMaterials;
        public Microsoft.DirectX.Direct3D.Texture[] m_pMeshTextures;
        public Microsoft.DirectX.Direct3D.EffectInstance[] m_pMeshEffectInstances;
        public Microsoft.DirectX.Direct3D.Mesh m_pMesh;
        public Microsoft.DirectX.Direct3D.ExtendedMaterial[] m_pMeshExtendedMaterial;

        public Microsoft.DirectX.Direct3D.Mesh[] selectionMeshes;
        public Microsoft.DirectX.Direct3D.Mesh selectionActiveMesh;
        public System.Drawing.Color[] selectionMeshColors;
        public Microsoft.DirectX.Vector3[] selectionMeshLocations;
        public Microsoft.DirectX.Vector3[] selectionMeshBoundingBoxMinValues;
        public Microsoft.DirectX.Vector3[] selectionMeshBoundingBoxMaxValues;
        /// <summary>
        /// TransformedColored vertices carry screen-space pixel positions that Direct3D draws
        /// without the world, view and projection transforms. PositionColored vertices carry world
        /// positions that go through those matrices.
        /// </summary>
        private Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored[] m_pVertexWorkSheet;
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] m_pVertexMain;
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] m_pVertexDragLine;
        private Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored[] m_pVertexScreenBox;
        private Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] m_pVertexScreenPolyLine;
        public object m_pVertexDataWorkSheet;
        public object m_pVertexData;
        public object m_pVertexDataDragStartPoint;
        public object m_pVertexDataDragBox;
        public object m_pVertexDataDragLine;
        public object m_pVertexDataScreenPolyLine;

        public Microsoft.DirectX.Direct3D.Mesh[] selMeshes;
        public Microsoft.DirectX.Vector3[] selMeshLocations;

        private int m_primVertexCount;
        private int m_primPointCount;
        private int m_screenPolyLineVertexCount;

        public double XMin;
        public double XMax;
        public double YMin;
        public double YMax;
        public double ZMin;
        public double ZMax;

        #endregion

        #endregion

        #region Parent Form/Control Fields

        public System.Windows.Forms.Form m_pParentForm;
        
        /// <summary>
        /// Producer_AllTasksFinished reads SelRectNodeScaleFactor from this view, so it must be
        /// assigned before the producer's first AllTasksFinished.
        /// </summary>
        public ArtControlLibrary.DisplayComponent.DXView.ARTView m_CurrentView;

        public ArtControlLibrary.DisplayComponent.DXKeyboard.ARTKeybrd m_pKeyboard;
        public ArtControlLibrary.DisplayComponent.DXMouse.ARTMouse m_pMouse;

        /// <summary>
        /// A corrected click point paired with its own change flag, m_correctedClickPointChanged.
        /// </summary>
        private MousePoint m_correctedClickPoint;
        bool m_correctedClickPointChanged;
        private Microsoft.DirectX.Vector3 m_clickPosition;
        
        private MousePoint m_imagePoint;
        private MousePoint m_arcCenter;
        private MousePoint m_arcStart;
        private MousePoint m_arcEnd;

        #endregion

        #region Common Program Block Containing Timers and Other Parameters

        public bool m_newDrawingLoaded;

        /// <summary>
        /// Holds a TimerType value from the DXTiming namespace.
        /// </summary>
        public ArtControlLibrary.DisplayComponent.DXTiming.TimerType m_pTimeDelta;

        #endregion

        #region Font Parameters

        public System.Drawing.Font winFont;
        /// <summary>
        /// Two Direct3D fonts, directXFont and m_GridFont, alongside the System.Drawing.Font in
        /// winFont.
        /// </summary>
        private Microsoft.DirectX.Direct3D.Font directXFont;
        private Microsoft.DirectX.Direct3D.Font m_GridFont;

        #endregion

        public Microsoft.DirectX.Direct3D.Sprite textSprite;

        #region World Box Properties and Parameters

        public Microsoft.DirectX.Vector3 m_WorldUpVector;

        #endregion

        #region Red Selection Box

        /// <summary>
        /// Separate X and Y scale factors for the red selection rectangle.
        /// </summary>
        public float m_selRectScaleX;
        public float m_selRectScaleY;

        #endregion

        public SnapFinder snapFinder;

        #endregion
    }
}
