using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SettingsData;
using ArtDataSet;
using System.Resources;
using System.Reflection;
using System.IO;
using DataTools;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Linq;
using ArtMessageBox;
using ArtControlLibrary.DisplayComponent.DXDisplay;
using CydeDor;
using Qios.DevSuite.Components;
using Qios.DevSuite.Components.Ribbon;
using ArtControlLibrary;

namespace ArtSelect
{
    /// <summary>
    /// FormSelect presents the select toolstrip, and is the main
    /// form for all selection operations.
    /// </summary>
    public partial class FormSelect : System.Windows.Forms.Form
    {
        /// <summary>
        /// Every selection query and edit goes through this object; the constructor creates one,
        /// SetDataBase replaces it, and Dispose disposes whichever one the form holds at that time.
        /// </summary>
        private ArtTSDataBase theDataBase;
        /// <summary>
        /// True from the mouse down that starts a move, copy or rotate drag until that drag is
        /// concluded; HandleMouseMove draws a preview only while it is set.
        /// </summary>
        private bool mIsDragging;
        /// <summary>
        /// Pivot of the current rotation in world units, copied from the selection center when
        /// rotate mode starts; used by the preview and by the ENDROTATION command.
        /// </summary>
        private double mRotationCenterX;
        private double mRotationCenterY;
        /// <summary>
        /// Backing fields for the world-space selection bounds; the four X and Y values all being
        /// zero is how the mouse handlers tell that no selection box is shown.
        /// </summary>
        private double mXSelMin;
        private double mYSelMin;
        private double mZSelMin;
        private double mXSelMax;
        private double mYSelMax;
        private double mZSelMax;
        /// <summary>
        /// Screen positions of the selection corners as computed in RefreshSelection, stored boxed;
        /// reset to null whenever the selection is cleared or restarted.
        /// </summary>
        private object Xsel1;
        private object Ysel1;
        private object Xsel2;
        private object Ysel2;
        /// <summary>
        /// Rotation angle in radians measured during a rotate drag; EnableRotateSelection resets it
        /// to zero, and ConcludeRotateSelection sends no rotation while it stays zero.
        /// </summary>
        private double rotationDelta;
        /// <summary>
        /// Five corner points (x, y) of the rectangle being rotated, with the last equal to the
        /// first so the outline is closed; allocated by PrepareRotateSelection and overwritten with
        /// the rotated outline after each applied rotation.
        /// </summary>
        private double[,] mRotationPoints;
        /// <summary>
        /// Handles to public instance methods of the MDI parent, resolved by name in
        /// InitializeSelectOperations and called with MdiParent as target and an object array of
        /// arguments; they are null until that method runs.
        /// </summary>
        private MethodInfo formCoreProcessCommand;
        private MethodInfo formCoreAddToolStrip;
        private MethodInfo formCoreAddRibbon;
        private MethodInfo formCoreAddMenuStrip;
        private MethodInfo formCoreExecute;
        private MethodInfo formCoreButtonDown;
        private MethodInfo formCoreShowDisplay;
        private MethodInfo formCoreSetReadMode;
        private MethodInfo formCoreSetEditMode;
        /// <summary>
        /// The display whose Art3D control supplies mouse and key events and coordinate conversion;
        /// fetched from the parent at load when not already set.
        /// </summary>
        public ArtDisplay.FormDisplay displayWindow;
        /// <summary>
        /// Pending select command (SELECT_POINT or SELECT_POINTS); Execute substitutes it when an
        /// incoming command is empty or only a pick token, and completed selections reset it to
        /// empty.
        /// </summary>
        private string strCommand;
        /// <summary>
        /// Pick state read by SelectPoint and SelectPoints: PICK_WINDOW after a left mouse down,
        /// PICK_POINT after the mouse up, empty after completed operations or for commands not
        /// driven by the mouse.
        /// </summary>
        private string msgText;
        /// <summary>
        /// Argument strings collected from Execute calls; window selection and the external move
        /// and rotate commands read the last two or four entries as coordinates, and most commands
        /// clear the list when done.
        /// </summary>
        private List<string> mSrcFormPoints;
        /// <summary>
        /// Center of the bounds of all selected entities, computed by RefreshRotationBounds and
        /// used as the starting pivot for rotation.
        /// </summary>
        private double mSelectionCenterX;
        private double mSelectionCenterY;
        private double mSelectionCenterZ;
        /// <summary>
        /// Screen position of the last left mouse down; HandleMouseUp compares it with the release
        /// position to tell a click from a drag.
        /// </summary>
        private double mScreenMouseDownX;
        private double mScreenMouseDownY;
        /// <summary>
        /// World point under the cursor when a drag starts; it is the origin for Shift polar
        /// snapping during moves and the arm start for measuring the rotation angle.
        /// </summary>
        private double mDragPointX;
        private double mDragPointY;
        private double mDragPointZ;
        /// <summary>
        /// Most recent screen position of a drag; ConcludeMoveSelectedEntities converts it back to
        /// world units to compute the final offset.
        /// </summary>
        private double mLastMouseMoveX;
        private double mLastMouseMoveY;
        /// <summary>
        /// World target of the current move or copy drag after snapping; the applied offset is this
        /// minus oldPos.
        /// </summary>
        private double newXPos;
        private double newYPos;
        private double newZPos;
        /// <summary>
        /// Set to the mouse down position together with mScreenMouseDownX and mScreenMouseDownY.
        /// </summary>
        private double mMouseMoveStartX;
        private double mMouseMoveStartY;
        /// <summary>
        /// World position at the start of a move or copy drag; the preview and the final EXMOVE or
        /// COPYMOVE offset are measured from here.
        /// </summary>
        private double oldPosX;
        private double oldPosY;
        private double oldPosZ;
        /// <summary>
        /// Screen position at release, compared with the mouse down position in HandleMouseUp.
        /// </summary>
        private double mMouseMoveX;
        private double mMouseMoveY;
        private bool mSelectingWindow;
        private bool mMoveSelection;
        private bool mRotateSelection;
        private bool mCopySelection;
        /// <summary>
        /// Key state from the display: mIsKeyDown and ExCtrlKeyCode are set by HandleKeyDown and
        /// cleared by the KeyUp handler, and only the most recent key pressed is kept in
        /// ExCtrlKeyCode.
        /// </summary>
        private bool mIsKeyDown;
        /// <summary>
        /// True while Execute runs an external move or rotate command; the MoveSelection and
        /// RotateSelection setters then leave the Globals context menu texts unchanged, while the
        /// CopySelection setter updates them in either case.
        /// </summary>
        private bool mExternalCommand;
        private int ExCtrlKeyCode;
        /// <summary>
        /// Cursors built from resources in the constructor and disposed in Dispose.
        /// </summary>
        private Cursor mRotateCursor;
        private Cursor mAddToSelection;
        private Cursor mCopyCursor;
        private Cursor mMoveCursor;
        /// <summary>
        /// Set by OnPausedChanged when a move or rotate is refused for the current selection; mouse
        /// moves are ignored until the next left mouse up clears it.
        /// </summary>
        private bool mIsPaused;
        /// <summary>
        /// Guards the worksheet rotate buttons so a second rotation cannot be started while the
        /// background worker is busy.
        /// </summary>
        private bool isRotating;
        private BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Reentrancy guard for HandleMouseMove, which can be entered again through
        /// Application.DoEvents inside it.
        /// </summary>
        private bool isInUpdate;

        /// <summary>
        /// Cursor saved by OnPausedChanged before the move cursor replaces it, and restored when
        /// the pause ends.
        /// </summary>
        private Cursor sysCurs = Cursor.Current;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormSelect()
        {
            // Runs first because everything below reads or changes controls the designer code
            // creates.
            InitializeComponent();

            // Above 96 DPI on a non-touch setup, the three toolstrips keep their designed size as
            // a minimum and get a fixed 28-pixel height with autosizing off.
            if (!ArtMessageBox.MessageBoxEx.useTouch)
            {
                if (Globals.DPI > 96)
                {
                    this.toolStripCenter.MinimumSize = this.toolStripCenter.Size;
                    this.toolStripCenter.AutoSize = false;
                    this.toolStripCenter.Height = 28;

                    this.toolStripEnd.MinimumSize = this.toolStripEnd.Size;
                    this.toolStripEnd.AutoSize = false;
                    this.toolStripEnd.Height = 28;

                    this.secondToolStrip.MinimumSize = this.secondToolStrip.Size;
                    this.secondToolStrip.AutoSize = false;
                    this.secondToolStrip.Height = 28;
                }
            }

            // Only when the RotateCursor resource comes back as an Icon is it drawn onto the
            // selMulti button; otherwise the designer image stays.
            ResourceManager icons = new ResourceManager("ArtSelect.Properties.Resources",
                typeof(FormSelect).Assembly);
            object rotateCursor;

            rotateCursor = icons.GetObject("RotateCursor");
            if (rotateCursor is Icon)
            {
                this.selMulti.Image = ((Icon)rotateCursor).ToBitmap();
            }

            //Object in the background thread
            this.backgroundWorker1 = new BackgroundWorker();
            // The worker runs the worksheet rotation started by RotateSheet; since it is started
            // from the UI thread, its completion handler runs on the UI thread and may touch the
            // toolstrip buttons.
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork
              += new DoWorkEventHandler(backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted
              += new RunWorkerCompletedEventHandler(
                  backgroundWorker1_RunWorkerCompleted);
            // End the background thread intialization

            Visible = false;

            // Start with no pending command, no pick state, no key held and no pause.
            strCommand = string.Empty;
            msgText = string.Empty;
            mIsKeyDown = false;
            mIsPaused = false;
            ExCtrlKeyCode = 0;

            // A local data base lets the form work before SetDataBase is called; SetDataBase later
            // replaces it.
            theDataBase = new ArtTSDataBase();
            mSrcFormPoints = new List<string>();

            // Zero bounds mean no selection box, which the mouse handlers check before offering
            // move and rotate handles.
            XSelMin = 0;
            XSelMax = 0;
            YSelMin = 0;
            YSelMax = 0;
            ZSelMin = 0;
            ZSelMax = 0;

            displayWindow = null;

            Xsel1 = null;
            Ysel1 = null;
            Xsel2 = null;
            Ysel2 = null;
            SelectingWindow = false;
            mMoveSelection = false;
            mCopySelection = false;
            mIsDragging = false;

            mRotationPoints = null;

            mRotateCursor = null;
            mAddToSelection = null;
            mCopyCursor = null;
            mMoveCursor = null;

            // Each cursor is built from a resource byte array through a MemoryStream that is
            // disposed in the finally block once the Cursor has been constructed from it.
            Stream s = new MemoryStream(Properties.Resources.RotateCursor);
            try
            {
                if (s != null)
                {
                    this.mRotateCursor = new System.Windows.Forms.Cursor(s);
                }
            }
            finally
            {
                s.Dispose();
            }

            Stream s2 = new MemoryStream(Properties.Resources.AddToSelectionCursor);
            try
            {
                if (s2 != null)
                {
                    this.mAddToSelection
                        = new System.Windows.Forms.Cursor(s2);
                }
            }
            finally
            {
                s2.Dispose();
            }

            Stream s3 = new MemoryStream(Properties.Resources.CopySelectionCursor);
            try
            {
                if (s3 != null)
                {
                    this.mCopyCursor
                        = new System.Windows.Forms.Cursor(s3);
                }
            }
            finally
            {
                s3.Dispose();
            }

            // The padlock bitmap is copied, its magenta pixels made transparent, and turned into
            // an icon handle that becomes mMoveCursor, the cursor shown while a move or rotate is
            // refused.
            using (System.Drawing.Bitmap c = Properties.Resources.PadlockCursor)
            {
                if (c != null)
                {
                    System.Drawing.Bitmap tempbm = new Bitmap(c);
                    tempbm.MakeTransparent(Color.FromArgb(255, 0, 255));
                    IntPtr h = tempbm.GetHicon();
                    this.mMoveCursor
                        = new System.Windows.Forms.Cursor(h);
                }
            }
        }

        /// <summary>
        /// Sets the ArtTSDataBase class for use in this form.
        /// </summary>
        /// <param name="db">An ArtTSDataBase to use in all operations.</param>
        public void SetDataBase(ArtTSDataBase db)
        {
            // Each call subscribes UpdateComboBoxSelectionLayerList to the new data base, so the
            // layer combo box follows its selection changes.
            theDataBase = db;

            theDataBase.SelectionChangedForLayerListComboBox
                += new EventHandler(
                    UpdateComboBoxSelectionLayerList);
        }

        /// <summary>
        /// Update the combobox when a selection is changed. 
        /// </summary>
        private void UpdateComboBoxSelectionLayerList(
            object theSender,
            EventArgs theEventArgs)
        {
            // The event can be raised on another thread; Invoke runs the update synchronously on
            // the form's thread, which owns the combo box.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(UpdateComboBoxSelectionLayer));
            }
            else
            {
                UpdateComboBoxSelectionLayer();
            }
        }

        /// <summary>
        /// Refreshes the layer list on the main form's thread when the layers change.
        /// </summary>
        internal void HandleLayersChanged(object sender, ArtDataSet.LayersLibrary.LayersChangedEventArgs e)
        {
            // Runs LayersListChanged synchronously on the parent's thread; the event arguments are
            // not used.
            MdiParent.Invoke(new ThreadStart(LayersListChanged));
        }

        /// <summary>
        /// Update the combobox selection layer list.
        /// </summary>
        private void UpdateComboBoxSelectionLayer()
        {
            // While the display is paused, suspended or the UI is disabled, the update is skipped
            // and the combo box keeps its last state until the next selection change.
            if (displayWindow.Art3D.Paused || displayWindow.Art3D.SuspendDisplayUpdate || Globals.IsUIDisabled) return;

            comboBoxSelectedLayers.BeginUpdate();
            // The handler is detached so that setting SelectedItem here does not run
            // ComboBoxSelLayerList_SelectedIndexChanged, which could open the move-to-layer
            // dialog.
            comboBoxSelectedLayers.SelectedIndexChanged -= ComboBoxSelLayerList_SelectedIndexChanged;

            // The SELECT_MULTIPLE placeholder is removed first so that it appears at most once and
            // only while several layers are selected.
            comboBoxSelectedLayers.Items.Remove(Constants.SELECT_MULTIPLE);
            IList<string> selLayers = theDataBase.SelectionLayers;

            // Zero selected layers shows the default layer; one layer shows it and makes it the
            // default; two or more insert the placeholder at index 0 and clear the default. For
            // example, a selection spanning layers A and B shows SELECT_MULTIPLE.
            if (selLayers.Count == 0)
            {
                comboBoxSelectedLayers.SelectedItem = theDataBase.CurrentDefaultLayer.ToUpper();
            }
            else if (selLayers.Count == 1)
            {
                comboBoxSelectedLayers.SelectedItem = selLayers[0].ToUpper();
                theDataBase.CurrentDefaultLayer = selLayers[0].ToUpper();
            }
            else
            {
                comboBoxSelectedLayers.Items.Insert(0, Constants.SELECT_MULTIPLE);
                comboBoxSelectedLayers.SelectedItem = Constants.SELECT_MULTIPLE;
                theDataBase.CurrentDefaultLayer = null;
            }

            // Reattached only after SelectedItem is set, so the programmatic change above raises
            // no user action.
            comboBoxSelectedLayers.SelectedIndexChanged += ComboBoxSelLayerList_SelectedIndexChanged;
            comboBoxSelectedLayers.EndUpdate();
        }
        #region Properties Selection MinMax

        /// <summary>
        /// On pause the current display cursor is saved and the move cursor shown; on resume the
        /// saved cursor is restored.
        /// </summary>
        private void OnPausedChanged(bool a)
        {
            mIsPaused = a;
            if (mIsPaused)
            {
                sysCurs = this.displayWindow.Art3D.Cursor;
                this.displayWindow.Art3D.Cursor = mMoveCursor;
            }
            else
            {
                this.displayWindow.Art3D.Cursor = sysCurs;
            }
        }

        private bool IsPaused()
        {
            return mIsPaused;
        }

        /// <summary>
        /// Gets or sets the minimum X coordinate of the current window selection.
        /// </summary>
        [Bindable(true),
        Category("Selection"),
        Description("Minimum X Coordinate of selection.")]
        public double XSelMin
        {
            // The selection bound properties are plain accessors with no validation; callers keep
            // min and max consistent.
            get { return mXSelMin; }
            set { mXSelMin = value; }
        }

        /// <summary>
        /// Gets or sets the minimum Y coordinate of the current window selection.
        /// </summary>
        [Bindable(true),
        Category("Selection"),
        Description("Minimum Y Coordinate of selection.")]
        public double YSelMin
        {
            get { return mYSelMin; }
            set { mYSelMin = value; }
        }

        /// <summary>
        /// Gets or sets the minimum Z coordinate of the current window selection.
        /// </summary>
        [Bindable(true),
        Category("Selection"),
        Description("Minimum Z Coordinate of selection.")]
        public double ZSelMin
        {
            get { return mZSelMin; }
            set { mZSelMin = value; }
        }

        /// <summary>
        /// Gets or sets the maximum X coordinate of the current window selection.
        /// </summary>
        [Bindable(true),
        Category("Selection"),
        Description("Maximum X Coordinate of selection.")]
        public double XSelMax
        {
            get { return mXSelMax; }
            set { mXSelMax = value; }
        }

        /// <summary>
        /// Gets or sets the maximum Y coordinate of the current window selection.
        /// </summary>
        [Bindable(true),
        Category("Selection"),
        Description("Maximum Y Coordinate of selection.")]
        public double YSelMax
        {
            get { return mYSelMax; }
            set { mYSelMax = value; }
        }

        /// <summary>
        /// Gets or sets the maximum Z coordinate of the current window selection.
        /// </summary>
        [Bindable(true),
        Category("Selection"),
        Description("Maximum Z Coordinate of selection.")]
        public double ZSelMax
        {
            get { return mZSelMax; }
            set { mZSelMax = value; }
        }

        /// <summary>
        /// Gets or sets whether a window is being selected.
        /// </summary>
        [Bindable(true),
        Category("Select"),
        Description("Select window.")]
        public bool SelectingWindow
        {
            get { return mSelectingWindow; }
            set { mSelectingWindow = value; }
        }

        #endregion

        #region Properties Work


        /// <summary>
        /// Gets or sets whether the selection is being moved.
        /// </summary>
        [Bindable(true),
        Category("Work"),
        Description("Move Selection.")]
        public bool MoveSelection
        {
            get { return mMoveSelection; }
            // Entering move mode first ends any active mode through CancelAllFunctions; if move
            // mode was already on, that call runs the leaving branch below before mMoveSelection
            // is set to true again.
            set
            {
                if (value)
                {
                    CancelAllFunctions();

                    // External commands manage their own context menu, so its texts change only
                    // for mouse-driven moves.
                    if (!ExternalCommand)
                    {
                        Globals.ContextMenuFinishText = "Finish Move";
                        Globals.ContextMenuFinishCommand = "BEGINMOVE";
                        Globals.ContextMenuCancelText = "Cancel Move";
                        Globals.ContextMenuCancelCommand = "CANCELMOVE";
                    }

                    // The camera is frozen so the view cannot change while the selection is
                    // dragged.
                    displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                }
                else if (mMoveSelection)
                {
                    if (!ExternalCommand)
                    {
                        // Restores the context menu to its plain select entries.
                        Globals.ContextMenuFinishText = "Select";
                        Globals.ContextMenuFinishCommand = "SELECT";
                        Globals.ContextMenuCancelText = "Cancel Move";
                        Globals.ContextMenuCancelCommand = null;
                    }

                    if (mIsDragging)
                    {
                        mIsDragging = false;
                    }

                    // Clears the preview outline and drag line and unfreezes the camera so the
                    // display returns to normal drawing.
                    displayWindow.Art3D.ScreenPolyLineSegments = null;
                    displayWindow.Art3D.ShowCutOrderPath = false;
                    displayWindow.Art3D.DrawDragLine = false;

                    displayWindow.Art3D.m_CurrentView.FreezeCamera = false;

                    displayWindow.Art3D.UpdateDisplay = true;
                }
                mMoveSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the selection is being copied.
        /// </summary>
        [Bindable(true),
        Category("Work"),
        Description("Copy Selection.")]
        public bool CopySelection
        {
            get { return mCopySelection; }
            // Same pattern as MoveSelection, except that the context menu texts are set whether or
            // not an external command is running.
            set
            {
                if (value)
                {
                    CancelAllFunctions();

                    Globals.ContextMenuFinishText = "Finish Copy";
                    Globals.ContextMenuFinishCommand = "BEGINCOPY";
                    Globals.ContextMenuCancelText = "Cancel Move";
                    Globals.ContextMenuCancelCommand = "CANCELMOVE";

                    // Freezes the camera for the duration of the copy drag.
                    displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                }
                else if (mCopySelection)
                {
                    // Leaving copy mode restores the plain select menu texts and clears the
                    // preview.
                    Globals.ContextMenuFinishText = "Select";
                    Globals.ContextMenuFinishCommand = "SELECT";
                    Globals.ContextMenuCancelText = "Cancel Move";
                    Globals.ContextMenuCancelCommand = null;

                    if (mIsDragging)
                    {
                        mIsDragging = false;
                    }

                    displayWindow.Art3D.ScreenPolyLineSegments = null;
                    displayWindow.Art3D.ShowCutOrderPath = false;
                    displayWindow.Art3D.DrawDragLine = false;

                    displayWindow.Art3D.m_CurrentView.FreezeCamera = false;

                    displayWindow.Art3D.UpdateDisplay = true;
                }
                mCopySelection = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the selection is being rotated.
        /// </summary>
        public bool RotateSelection
        {
            get { return mRotateSelection; }
            set
            {
                // The rotation handle is hidden while rotating and shown otherwise; this runs on
                // every assignment.
                displayWindow.Art3D.ShowRotationHandle = !value;

                if (value)
                {
                    // Only a switch from off to on cancels other modes and re-anchors, so setting
                    // true twice does not reset a rotation in progress.
                    if (!mRotateSelection)
                    {
                        CancelAllFunctions();

                        if (!ExternalCommand)
                        {
                            Globals.ContextMenuFinishText = "Finish Rotation";
                            Globals.ContextMenuFinishCommand = "ENDROTATION";
                            Globals.ContextMenuCancelText = "Cancel Move";
                            Globals.ContextMenuCancelCommand = "CANCELMOVE";
                        }

                        // The selection center is stored as the drag start so the drag line runs
                        // from the pivot to the cursor; the rotation pivot is fixed at this center
                        // for the whole rotation.
                        displayWindow.Art3D.Store3DMouseStartCoordinates(
                            (float)mSelectionCenterX,
                            (float)mSelectionCenterY,
                            0);
                        mRotationCenterX = mSelectionCenterX;
                        mRotationCenterY = mSelectionCenterY;

                        displayWindow.Art3D.DrawDragLine = true;
                        displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                        displayWindow.Art3D.UpdateDisplay = true;

                        // Tells other code through Globals that the mouse is currently driving a
                        // rotation.
                        Globals.IsMouseRotation = true;
                    }
                }
                else if (mRotateSelection)
                {
                    // Leaving rotate mode restores the plain select menu texts for mouse-driven
                    // rotations.
                    if (!ExternalCommand)
                    {
                        Globals.ContextMenuFinishText = "Select";
                        Globals.ContextMenuFinishCommand = "SELECT";
                        Globals.ContextMenuCancelText = "Cancel Move";
                        Globals.ContextMenuCancelCommand = null;
                    }

                    // Clears the rotated outline and drag line and unfreezes the camera.
                    displayWindow.Art3D.ScreenPolyLineSegments = null;
                    displayWindow.Art3D.DrawDragLine = false;

                    if (mIsDragging)
                    {
                        mIsDragging = false;
                    }

                    displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
                    displayWindow.Art3D.UpdateDisplay = true;

                    Globals.IsMouseRotation = false;
                }
                mRotateSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets whtehter an object is being dragged.
        /// </summary>
        [Bindable(true),
        Category("Work"),
        Description("Currently Dragging an Object.")]
        public bool Dragging
        {
            // Plain accessor for mIsDragging with no side effects, unlike the mode properties.
            get { return mIsDragging; }
            set { mIsDragging = value; }
        }

        /// <summary>
        /// Gets or sets whether external commands are being called.
        /// </summary>
        public bool ExternalCommand
        {
            // Set around the external move and rotate commands in Execute.
            get { return mExternalCommand; }
            set { mExternalCommand = value; }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Initialize methods in FormCore.
        /// </summary>
        private void InitializeSelectOperations()
        {
            // Each lookup is by exact public instance method name on the parent's type; if a name
            // is absent, GetMethod returns null and the first Invoke through that field throws.
            Type parentType = MdiParent.GetType();
            formCoreProcessCommand = parentType.GetMethod(
                "NewDisplayFromMacro",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.InvokeMethod);
            // The field formCoreAddToolStrip is bound to the parent's EnableMultipleUndo method;
            // InitializeToolstrips passes each toolstrip to it.
            formCoreAddToolStrip = parentType.GetMethod(
                "EnableMultipleUndo",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.InvokeMethod);
            // formCoreAddRibbon is bound to UpdateDisplayLayerList and receives the ribbon at
            // load.
            formCoreAddRibbon = parentType.GetMethod(
                "UpdateDisplayLayerList",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.InvokeMethod);
            // formCoreAddMenuStrip is bound to DisableMultipleUndo and receives
            // encapsulatingToolStrip.
            formCoreAddMenuStrip = parentType.GetMethod(
                "DisableMultipleUndo",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.InvokeMethod);
            // formCoreExecute runs command strings on the parent; Execute forwards commands meant
            // for other forms through it.
            formCoreExecute = parentType.GetMethod(
                "ProcessStringMessage",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.InvokeMethod);
            formCoreButtonDown = parentType.GetMethod(
                "StoreButtonDown",
                BindingFlags.Instance |
                 BindingFlags.Public |
                 BindingFlags.InvokeMethod);
            formCoreShowDisplay = parentType.GetMethod(
                "ShowDisplay",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.InvokeMethod);
            formCoreSetReadMode = parentType.GetMethod(
                "SetReadMode",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.InvokeMethod);
            formCoreSetEditMode = parentType.GetMethod(
                "SetPathEditMode",
                BindingFlags.Instance |
                BindingFlags.Public |
                BindingFlags.InvokeMethod);

            // The display is requested from the parent only when none has been assigned, so a
            // display set beforehand is kept.
            if (displayWindow == null)
            {
                object[] parms = new object[] { "DisplayWindow" };
                displayWindow = (ArtDisplay.FormDisplay)formCoreShowDisplay.Invoke(
                    MdiParent, parms);
            }

            // These handlers are attached each time this method runs; the load handler calls it
            // once.
            displayWindow.Art3D.MouseDown
                += new MouseEventHandler(HandleMouseDown);
            displayWindow.Art3D.MouseMove
                += new MouseEventHandler(HandleMouseMove);
            displayWindow.Art3D.MouseUp
                += new MouseEventHandler(HandleMouseUp);
            displayWindow.Art3D.KeyDown
                += new KeyEventHandler(HandleKeyDown);
            // On key release the key state is cleared; releasing Ctrl during a copy drag switches
            // back to move, and releasing Shift outside any mode restores the default cursor and
            // unchecks Select Multiple.
            displayWindow.Art3D.KeyUp
                += new KeyEventHandler(
                    delegate(object sender, KeyEventArgs e)
                    {
                        if (buttonSelect.Checked)
                        {
                            mIsKeyDown = false;
                            ExCtrlKeyCode = 0;

                            if (mCopySelection)
                            {
                                // mMoveSelection and mCopySelection are set directly rather than
                                // through the properties, because the setters would cancel the
                                // other modes and end the drag in progress.
                                if (mIsDragging && e.KeyValue == (int)Keys.ControlKey)
                                {
                                    displayWindow.Art3D.Cursor = Cursors.SizeAll;
                                    mMoveSelection = true;
                                    Globals.ContextMenuFinishText = "Finish Move";
                                    Globals.ContextMenuFinishCommand = "BEGINMOVE";
                                    Globals.ContextMenuCancelText = "Cancel Move";
                                    Globals.ContextMenuCancelCommand = "CANCELMOVE";
                                    mCopySelection = false;
                                }
                            }
                            if (e.KeyValue == (int)Keys.ShiftKey && !mMoveSelection && !mCopySelection && !mRotateSelection)
                            {
                                displayWindow.Art3D.Cursor = Cursors.Default;
                                selectMultipleButton.Checked = false;
                            }
                        }
                    });
        }

        /// <summary>
        /// Checks the Select button when a key is down.
        /// </summary>
        private void CheckSelectButton()
        {
            // In touch mode the Select button is left as it is; the parent's SetReadMode is called
            // with the button in either case.
            if (!buttonSelect.Checked && !ArtMessageBox.MessageBoxEx.useTouch)
            {
                buttonSelect.Checked = true;
            }
            object[] parms = new object[] { buttonSelect };
            formCoreSetReadMode.Invoke(MdiParent, parms);
        }
        #endregion

        #region Keyboard Interfaces
        /// <summary>
        /// Test the key down state for move and copy operations.
        /// </summary>
        /// <param name="sender">The control that sent the event.</param>
        /// <param name="e">Key arguments for the event.</param>
        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are tracked only in select mode; the last key pressed is stored for the Shift
            // and Ctrl checks in the mouse handlers.
            if (buttonSelect.Checked)
            {
                mIsKeyDown = true;
                ExCtrlKeyCode = e.KeyValue;

                if (mMoveSelection)
                {
                    // Pressing Ctrl during a move drag turns it into a copy by swapping the fields
                    // directly, which keeps the drag and its origin intact.
                    if (mIsDragging && e.KeyValue == (int)Keys.ControlKey)
                    {
                        displayWindow.Art3D.Cursor = this.mCopyCursor;
                        mMoveSelection = false;
                        mCopySelection = true;
                        Globals.ContextMenuFinishText = "Finish Copy";
                        Globals.ContextMenuFinishCommand = "BEGINCOPY";
                        Globals.ContextMenuCancelText = "Cancel Move";
                        Globals.ContextMenuCancelCommand = "CANCELMOVE";
                    }
                }
                // Holding Shift with no mode active means add to selection: Select Multiple is
                // checked and the add cursor is shown.
                if (ExCtrlKeyCode == (int)Keys.ShiftKey && !mMoveSelection && !mCopySelection && !mRotateSelection)
                {
                    selectMultipleButton.Checked = true;
                    displayWindow.Art3D.Cursor = mAddToSelection;
                }
            }
        }
        #endregion

        #region Cancel Operations
        /// <summary>
        /// Enables move selection with the mouse.
        /// </summary>
        /// <param name="windowX">Mouse cursor X position.</param>
        /// <param name="windowY">Mouse cursor Y position.</param>
        private void EnableMoveSelection(int windowX, int windowY)
        {
            // MoveSelection is set first because its setter cancels other modes and freezes the
            // camera; the drag origin is recorded after that.
            MoveSelection = true;

            mScreenMouseDownX = Convert.ToDouble(windowX);
            mScreenMouseDownY = Convert.ToDouble(windowY);
            mMouseMoveStartX = mScreenMouseDownX;
            mMouseMoveStartY = mScreenMouseDownY;
            mMouseMoveX = mScreenMouseDownX;
            mMouseMoveY = mScreenMouseDownY;
            mLastMouseMoveX = mScreenMouseDownX;
            mLastMouseMoveY = mScreenMouseDownY;

            MousePoint dragPoint;
            dragPoint.screenX = windowX;
            dragPoint.screenY = windowY;
            mIsDragging = true;
            // oldPos and the drag point come from the same conversion, so the offset starts at
            // zero; for example a press at a point that maps to world (5, 3) yields zero movement
            // until the mouse moves.
            VectorPair tPoint = displayWindow.Art3D.ConvertMouseCoordinates(dragPoint);
            oldPosX = tPoint.xreal;
            oldPosY = tPoint.yreal;
            oldPosZ = tPoint.zreal;
            mDragPointX = tPoint.xreal;
            mDragPointY = tPoint.yreal;
            mDragPointZ = tPoint.zreal;

            // Anchors the drag line at the mouse down position so the display can draw it during
            // the move.
            displayWindow.Art3D.Store3DMouseStartCoordinates(dragPoint);
            displayWindow.Art3D.DrawDragLine = true;
            displayWindow.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Cancel all select and move operations.
        /// </summary>
        public void CancelAllFunctions()
        {
            // Each active mode is ended through its setter, which clears the preview and unfreezes
            // the camera; modes that are off are skipped.
            if (MoveSelection)
            {
                CancelMoveSelection();
            }

            if (RotateSelection)
            {
                CancelRotateSelection();
            }

            if (CopySelection)
            {
                CancelCopySelection();
            }
        }

        /// <summary>
        /// Cancels move selection.
        /// </summary>
        public void CancelMoveSelection()
        {
            MoveSelection = false;
        }

        /// <summary>
        /// Cancels rotate selection.
        /// </summary>
        public void CancelRotateSelection()
        {
            RotateSelection = false;
        }

        /// <summary>
        /// Cancels copy selection.
        /// </summary>
        public void CancelCopySelection()
        {
            CopySelection = false;
        }
        #endregion

        #region Normal operations
        /// <summary>
        /// Reset the current select window and refresh the current selections.
        /// </summary>
        public void RefreshSelection()
        {
            // Counts only selected entities on the current worksheet, so a selection that lies
            // entirely on other sheets hides the box.
            int selectedOnSheet = theDataBase.Selection
                .Where(x => x.SheetNumber == SettingsData.Globals.WorkSheet).Count();

            if (theDataBase != null && selectedOnSheet > 0)
            {
                // Bounds are recomputed from the selection before they are converted for the
                // display.
                SelectionRefreshBounds();

                // Temporary variables for normalizing the window screen coordinates
                // with the curent working area
                VectorPair tPair = new VectorPair();

                // Calculate Xsel1 and Ysel1.
                tPair.xreal = Convert.ToSingle(XSelMin);
                tPair.yreal = Convert.ToSingle(YSelMin);

                // The world minimum and maximum corners are converted with
                // ConvertToMouseCoordinates and kept in Xsel1, Ysel1, Xsel2 and Ysel2.
                VectorPair tPoint = this.displayWindow.Art3D.ConvertToMouseCoordinates(tPair);
                Xsel1 = tPoint.xreal;
                Ysel1 = tPoint.yreal;

                // Calculate Xsel2 and Ysel2
                tPair.xreal = Convert.ToSingle(XSelMax);
                tPair.yreal = Convert.ToSingle(YSelMax);

                tPoint = this.displayWindow.Art3D.ConvertToMouseCoordinates(tPair);
                Xsel2 = tPoint.xreal;
                Ysel2 = tPoint.yreal;

                // The world bounds are handed to the display as the selection start and end
                // coordinates before the selection box is switched on.
                MousePoint mousePoint;
                mousePoint.screenX = Convert.ToSingle(XSelMin);
                mousePoint.screenY = Convert.ToSingle(YSelMin);

                this.displayWindow.Art3D.StoreSelectionStartCoordinates(mousePoint);

                mousePoint.screenX = Convert.ToSingle(XSelMax);
                mousePoint.screenY = Convert.ToSingle(YSelMax);

                this.displayWindow.Art3D.StoreSelectionEndCoordinates(mousePoint);

                this.displayWindow.Art3D.DrawSelectionBox = true;
            }
            else
            {
                // With nothing selected on this sheet, the box is hidden and the X and Y bounds
                // zeroed, which disables the move and rotate handles; the Z bounds are left as
                // they are.
                this.displayWindow.Art3D.DrawSelectionBox = false;

                XSelMin = 0;
                XSelMax = 0;
                YSelMin = 0;
                YSelMax = 0;

                this.displayWindow.Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Refreshes the selection bounds based on selected entities.
        /// </summary>
        private void SelectionRefreshBounds()
        {
            // Bounds are combined only over entities on the current worksheet; if none are found,
            // the bound fields keep their previous values.
            Globals.SetCulture();

            Bounds b = null;

            // Iterates over a new list built from the selection rather than the selection itself.
            foreach (Entity entity in new List<Entity>(theDataBase.Selection))
            {
                if (entity.SheetNumber != SettingsData.Globals.WorkSheet) continue;

                if (b == null)
                    b = entity.Bounds;
                else
                    b = b.Combine(entity.Bounds);
            }

            if (b != null)
            {
                XSelMin = b.XMin;
                XSelMax = b.XMax;

                YSelMin = b.YMin;
                YSelMax = b.YMax;
            }
        }

        /// <summary>
        /// Shows the dialog for dynamic layer management.
        /// </summary>
        private void CallDynamicLayerManager(bool useStickies)
        {
            // Shows the manager modally with the currently active form as owner; useStickies is
            // passed straight to it.
            DynLayerManager lm = new DynLayerManager(this, theDataBase, useStickies);
            lm.ShowDialog(Form.ActiveForm);
        }

        /// <summary>
        /// Selects geometry by layer.
        /// </summary>
        /// <param name="layerName">The name of the layer to select.</param>
        private void SelectByLayer(string layerName)
        {
            // Clear any previous selections.
            ClearSelectedEntities();

            // The selection is cleared first, so afterwards only that layer's shapes are selected;
            // an InvalidOperationException from the data base becomes an information message and
            // RefreshSelection runs either way.
            try
            {
                theDataBase.SelectByLayer(layerName);
            }
            catch (System.InvalidOperationException e)
            {
                // This local string hides the msgText field, so the pick state is not changed by
                // the message.
                string msgText = String.Format(
                    "No entities found on layer " + Environment.NewLine + "{0}",
                    e.Message);

                MessageBoxEx.Show(msgText, "ArtuCam.NET", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            RefreshSelection();
        }

        /// <summary>
        /// Selects the shape with the given ID number.
        /// </summary>
        /// <param name="objectID">The ID number of the shape to select.</param>
        private void SelectByObjectID(int objectID)
        {
            // Replaces the selection with the one object and then refreshes the box.
            ClearSelectedEntities();
            theDataBase.SelectItem(objectID);
            RefreshSelection();
        }

        /// <summary>
        /// Selects the shape with the given index.
        /// </summary>
        /// <param name="index">The index number of the shape to select.</param>
        private void SelectByIndex(int index)
        {
            // Adds to the selection without clearing it and without refreshing the box; the
            // Execute branch only asks for a redraw.
            theDataBase.SelectItem(index);
        }

        /// <summary>
        /// Unselects the shape with the given index.
        /// </summary>
        /// <param name="index">The index number of the shape to unselect.</param>
        private void UnselectByIndex(int index)
        {
            // Removes one item and refreshes the box so its bounds shrink to what remains.
            theDataBase.UnSelectItem(index);
            RefreshSelection();
        }

        /// <summary>
        /// Checks the Select button and the Select menu item.
        /// </summary>
        private void CancelSelect_Click(object sender, EventArgs e)
        {
            // Wired to the Select menu item: checks the Select button and, when that took effect,
            // the menu item too.
            CheckSelectButton();
            if (buttonSelect.Checked)
            {
                toolStripMenuItemSelect.Checked = true;
            }
        }

        /// <summary>
        /// Toggles the Select Multiple button.
        /// </summary>
        private void SelectMultiple_Click(object sender, EventArgs e)
        {
            // Toggling here raises the button's CheckedChanged, whose handler does nothing.
            this.selectMultipleButton.Checked = !this.selectMultipleButton.Checked;
        }

        private void MultipleShapesCheckChanged_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Selects the Select button.
        /// </summary>
        private void CheckSelect_Click(object sender, EventArgs e)
        {
            // Checking the button raises CheckSelect_CheckedChanged, which sets up the menus;
            // CheckSelectButton then tells the parent.
            this.buttonSelect.Checked = true;
            CheckSelectButton();
        }

        /// <summary>
        /// Refreshes the select buttons when the Select button is checked/unchecked.
        /// </summary>
        private void CheckSelect_CheckedChanged(object sender, EventArgs e)
        {
            // The marquee button and ribbon item mirror the Select button in both directions of
            // the change.
            this.toolStripButtonMarquee.Checked = this.buttonSelect.Checked;
            this.itemSelect.Checked = this.buttonSelect.Checked;

            ToolStripItem[] items;
            if (!buttonSelect.Checked)
            {
                // Leaving select mode removes the selection context menu items, disables the
                // worksheet controls and clears Globals.IsSelect.
                items = new ToolStripItem[] {
                        toolStripMenuItemSelComList,
                        moveShapesToolStripMenuItem,
                        toolStripMenuItemNegateShapes,
                        toolStripMenuItemProperties,
                        toolStripSeparatorSC4,
                        toolStripSeparatorSC5 };

                Globals.RemoveContextMenuItems(items);
                this.toolStripMenuItemSelect.Checked = false;
                this.comboBoxSheetNumber.Enabled = false;
                this.tsbAddSheet.Enabled = false;
                this.tsbDeleteSheet.Enabled = false;
                this.selMulti.Enabled = false;
                this.tsbRotCCW.Enabled = false;
                this.tsbRotCW.Enabled = false;
                Globals.IsSelect = false;
            }
            else
            {
                // Entering select mode resets the context menu texts, adds the items in their
                // display order, enables the worksheet controls and restores the default cursor.
                Globals.ContextMenuFinishText = "Select";
                Globals.ContextMenuFinishCommand = "SELECT";
                Globals.ContextMenuCancelText = "Cancel Move";
                Globals.ContextMenuCancelCommand = null;

                items = new ToolStripItem[] {
                        toolStripSeparatorSC4,
                        toolStripMenuItemSelComList,
                        moveShapesToolStripMenuItem,
                        toolStripSeparatorSC5,
                        toolStripMenuItemNegateShapes,
                        toolStripMenuItemProperties };

                Globals.AddContextMenuItems(items);
                this.toolStripMenuItemSelect.Checked = true;
                this.comboBoxSheetNumber.Enabled = true;
                this.tsbAddSheet.Enabled = true;
                this.tsbDeleteSheet.Enabled = true;
                this.selMulti.Enabled = true;
                this.tsbRotCCW.Enabled = true;
                this.tsbRotCW.Enabled = true;
                displayWindow.Art3D.Cursor = System.Windows.Forms.Cursors.Default;
                Globals.IsSelect = true;
            }
        }
        #endregion

        #region Toolbars
        /// <summary>
        /// Updates the combo box that shows sheet numbers.
        /// </summary>
        private void UpdateSheetComboBox(int theSheet)
        {
            // Rebuilds the list from the worksheet names; the clear can raise
            // SelectedIndexChanged, but that handler returns at once when nothing is selected.
            comboBoxSheetNumber.Items.Clear();

            foreach (string sheetName in Globals.GetWorkSheetNamesWithMaterialInfo())
            {
                comboBoxSheetNumber.Items.Add(sheetName);
            }

            if (comboBoxSheetNumber.Items.Count > 0)
            {
                // A positive theSheet selects that sheet; any other value selects the current
                // worksheet. For example the load handler passes 1, and the worksheet events pass
                // -1. The handler is detached so this does not switch worksheets.
                comboBoxSheetNumber.SelectedIndexChanged -= comboBoxSheetNumber_SelectedIndexChanged;
                comboBoxSheetNumber.SelectedItem = theSheet > 0 ?
                    Globals.GetWorkSheetNameWithMaterialInfo(theSheet) :
                    Globals.GetWorkSheetNameWithMaterialInfo(SettingsData.Globals.WorkSheet);
                comboBoxSheetNumber.SelectedIndexChanged += comboBoxSheetNumber_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Call the method in FormCore to add a worksheet.
        /// </summary>
        private void addWorksheetStripButton_Click(object sender, EventArgs e)
        {
            // Calls the parent's SetPathEditMode with true.
            object[] parms;

            parms = new object[] { true };
            formCoreSetEditMode.Invoke(MdiParent, parms);
        }

        /// <summary>
        /// Deletes the selected worksheet and its shapes.
        /// </summary>
        private void deleteWorksheetStripButton_Click(object sender, EventArgs e)
        {
            bool bValue;
            int theSheetNumber;

            // Redraws before the work and again in the finally block, so the display is redrawn
            // even when an exception leaves the method.
            Execute("REDRAW");
            try
            {
                // The sheet number is the text before SHEET_MATERIAL_SEPARATOR, or the whole text
                // when the separator is absent; with no item selected the ToString call throws and
                // only the finally block runs.
                string worksheetIDWithMaterialID = comboBoxSheetNumber.SelectedItem.ToString();
                if (worksheetIDWithMaterialID.Contains(Constants.SHEET_MATERIAL_SEPARATOR))
                {
                    worksheetIDWithMaterialID = worksheetIDWithMaterialID.Substring(0, worksheetIDWithMaterialID
                        .IndexOf(Constants.SHEET_MATERIAL_SEPARATOR));
                }

                bValue = int.TryParse(worksheetIDWithMaterialID, out theSheetNumber);
                if (bValue == true)
                {
                    // Sheets already output are deleted here directly with their shapes; other
                    // sheets go through the DynDeleteSheet dialog. Sheet 1 is refused in both
                    // paths.
                    if (Globals.GetWorkSheetMaterial(theSheetNumber).AlreadyOutputted)
                    {
                        if (theSheetNumber != 1)
                        {
                            // Remembers whether the current worksheet is the one being deleted,
                            // since that must be known after the deletion.
                            bool bConfirm = SettingsData.Globals.WorkSheet == theSheetNumber;
                            // Entities are collected first and deleted in a second loop, so the
                            // data base is not changed while EntitiesOnSheetNumber is being
                            // enumerated.
                            List<Entity> toRemove = new List<Entity>();
                            foreach (Entity e2 in theDataBase.EntitiesOnSheetNumber(theSheetNumber))
                            {
                                toRemove.Add(e2);
                            }
                            foreach (Entity e2 in toRemove)
                            {
                                theDataBase.Delete(e2);
                            }
                            Globals.WorksheetManager.DeleteWorkSheet(theSheetNumber);
                            if (bConfirm)
                            {
                                // Picks the remaining sheet nearest to the deleted number; the
                                // loop runs from the highest number down with a strict comparison,
                                // so ties go to the higher sheet. Deleting 3 with sheets 1, 2 and
                                // 4 left chooses 4. With no sheets left the result stays -1.
                                List<Int32> sheets = new List<int>(SettingsData.Globals.GetWorkSheets());
                                sheets.Sort();
                                Int32 val = Int32.MaxValue;
                                Int32 closestSheetNumber = -1;
                                for (Int32 i = sheets.Count - 1; i >= 0; --i)
                                {
                                    Int32 _val = Math.Abs(theSheetNumber - sheets[i]);
                                    if (_val < val)
                                    {
                                        closestSheetNumber = sheets[i];
                                        val = _val;
                                    }
                                }
                                SettingsData.Globals.WorkSheet = closestSheetNumber;
                            }

                            // The combo box, selection, display and the parent's layer and
                            // material views are refreshed after the sheet is gone.
                            UpdateSheetComboBox(-1);
                            ClearSelectedEntities();

                            // Refresh the layer in core form.
                            Execute("REFRESH");

                            object[] parms;
                            parms = new object[] { "Layer" };
                            formCoreExecute.Invoke(MdiParent, parms);

                            parms = new object[] { "Material" };
                            formCoreExecute.Invoke(MdiParent, parms);
                        }
                        else
                        {
                            MessageBoxEx.Show("Can not delete material layer 1.", "ArtuCam.NET", MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        if (theSheetNumber != 1)
                        {
                            // The dialog works on the data base itself; the form refreshes only
                            // when it returns OK.
                            DynDeleteSheet ds = new DynDeleteSheet(theDataBase);
                            if (ds.ShowDialog() == DialogResult.OK)
                            {
                                UpdateSheetComboBox(-1);
                                ClearSelectedEntities();

                                // Refresh the layer in core form.
                                Execute("REFRESH");

                                object[] parms2;
                                parms2 = new object[] { "Layer" };
                                formCoreExecute.Invoke(MdiParent, parms2);

                                parms2 = new object[] { "Material" };
                                formCoreExecute.Invoke(MdiParent, parms2);
                            }
                        }
                        else
                        {
                            MessageBoxEx.Show("Can not delete material layer 1.", "ArtuCam.NET", MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                    }
                }
            }
            finally
            {
                Execute("REDRAW");
            }
        }

        /// <summary>
        /// Catches the worksheet changed event to update the highlighting
        /// of whatever was just selected.
        /// </summary>
        /// <param name="sender">The toolstrip sender.</param>
        /// <param name="e">The event arguments.</param>
        private void comboBoxSheetNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list leaves nothing selected, which ends here without switching sheets.
            if (comboBoxSheetNumber.SelectedItem == null)
                return;

            string worksheetID;
            string worksheetIDWithMaterialID = comboBoxSheetNumber.SelectedItem.ToString();
            if (worksheetIDWithMaterialID.Contains(Constants.SHEET_MATERIAL_SEPARATOR))
            {
                worksheetID = worksheetIDWithMaterialID.Substring(0, worksheetIDWithMaterialID
                    .IndexOf(Constants.SHEET_MATERIAL_SEPARATOR));
            }
            else
            {
                worksheetID = worksheetIDWithMaterialID;
            }

            int worksheet;
            // Only a parsable number that differs from the current worksheet switches sheets, so
            // reselecting the current sheet does nothing.
            bool bValue = int.TryParse(worksheetID, out worksheet);
            if (bValue == true)
            {
                if (worksheet != SettingsData.Globals.WorkSheet)
                {
                    SettingsData.Globals.WorkSheet = worksheet;

                    // The selection is cleared before the switch is shown, because the selection
                    // box tracks shapes on the current worksheet only.
                    ClearSelectedEntities();
                    Execute("REFRESH");

                    RefreshSelection();

                    object[] parms;
                    parms = new object[] { "Layer" };
                    formCoreExecute.Invoke(MdiParent, parms);

                    parms = new object[] { "Material" };
                    formCoreExecute.Invoke(MdiParent, parms);

                    // Toggling Enabled and clearing ActiveControl takes focus away from the combo
                    // box, so that SetFocusToDisplayWindow can give it to the display.
                    this.comboBoxSheetNumber.Enabled = false;
                    comboBoxSheetNumber.Enabled = true;
                    this.ActiveControl = null;

                    this.SetFocusToDisplayWindow();
                }
            }
        }

        /// <summary>
        /// Gives the keyboard focus to the 3D display.
        /// </summary>
        private void SetFocusToDisplayWindow()
        {
            // Activates the main window and then focuses Art3D so that key events reach
            // HandleKeyDown.
            SettingsData.Globals.MdiParent.Activate();
            displayWindow.ActiveControl = displayWindow.Art3D;
            displayWindow.ActiveControl.Focus();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Parse commands from core commands that are sent to this form.
        /// </summary>
        /// <param name="cmd">The input command line.</param>
        public void Execute(string cmd)
        {
            // An empty command is ignored; otherwise ProcessCommand splits it into a target form,
            // a command word and arguments.
            if (cmd.Length > 0)
            {
                string strReturnCmd;
                string strCmd;
                string[] strArgs;

                DataTools.Methods.ProcessCommand(cmd, out strReturnCmd, out strCmd, out strArgs);

                // A command with a target other than SELECT is forwarded unchanged to the parent's
                // ProcessStringMessage and not handled here.
                if (strReturnCmd != null && strReturnCmd.ToUpper() != "SELECT")
                {
                    // If the command is for another form, call FormCore's
                    // Execute.
                    object[] parms2 = new object[] { cmd };
                    formCoreExecute.Invoke(MdiParent, parms2);
                    return;
                }

                // Arguments accumulate across calls, so coordinates sent in separate commands can
                // be combined later; each branch decides whether to clear them.
                for (int i = 0; i < strArgs.Length; i++)
                {
                    mSrcFormPoints.Add(strArgs[i]);
                }

                strCmd = strCmd.ToUpper();
                strCmd = strCmd.Trim();

                // An empty command or a bare pick token repeats the pending command in strCommand,
                // so new coordinates continue the selection already in progress.
                if (strCmd.Length == 0)
                    strCmd = strCommand;

                if (String.Compare(strCmd, Constants.PICK_WINDOW) == 0)
                    strCmd = strCommand;
                else if (String.Compare(strCmd, Constants.PICK_POINT) == 0)
                    strCmd = strCommand;
                else if (String.Compare(strCmd, Constants.PICK_POINTS) == 0)
                    strCmd = strCommand;

                // SELECT_WINDOW only gives the display keyboard focus.
                if (String.Compare(strCmd, Constants.SELECT_WINDOW) == 0)
                {
                    SetFocusToDisplayWindow();
                }
                else if (String.Compare(strCmd, "REFRESH") == 0)
                {
                    // Recomputes the selection box, redraws and drops collected arguments.
                    RefreshSelection();
                    displayWindow.Art3D.UpdateDisplay = true;
                    mSrcFormPoints.Clear();
                }
                else if (String.Compare(strCmd, Constants.UNSELECT_ALL) == 0)
                {
                    // Unselect All Operation.
                    msgText = Constants.PICK_POINT;
                    // Only the pick state and arguments change in this branch; the selection
                    // itself is left as it is.
                    mSrcFormPoints.Clear();
                }
                else if (String.Compare(strCmd, Constants.SELECT_BY_OBJECT_ID) == 0)
                {
                    // Select By Object ID operation.
                    if (strArgs.Length == 1)
                    {
                        // Convert.ToInt32 throws on text that is not a number; with a different
                        // argument count nothing is selected but the arguments are still cleared.
                        int index = Convert.ToInt32(strArgs[0]);

                        SelectByObjectID(index);

                        displayWindow.Art3D.UpdateDisplay = true;
                    }

                    mSrcFormPoints.Clear();
                }
                else if (String.Compare(strCmd, Constants.SELECT_BY_INDEX) == 0)
                {
                    // Select By Index operation.
                    if (strArgs.Length == 1)
                    {
                        int index = Convert.ToInt32(strArgs[0]);

                        // Adds the indexed shape to the existing selection.
                        SelectByIndex(index);

                        displayWindow.Art3D.UpdateDisplay = true;
                    }

                    mSrcFormPoints.Clear();
                }
                else if (String.Compare(strCmd, Constants.UNSELECT_BY_INDEX) == 0)
                {
                    // Unselect By Index operation.
                    if (strArgs.Length == 1)
                    {
                        int index = Convert.ToInt32(strArgs[0]);

                        UnselectByIndex(index);

                        displayWindow.Art3D.UpdateDisplay = true;
                    }

                    mSrcFormPoints.Clear();
                }
                else if (String.Compare(strCmd, Constants.SELECT_BY_LAYER) == 0)
                {
                    // Select By Layer operation.
                    if (strArgs.Length == 1)
                    {
                        string layerName = strArgs[0];
                        msgText = string.Empty;

                        // Selects the named layer alone, replacing the current selection.
                        SelectByLayer(layerName);

                        displayWindow.Art3D.UpdateDisplay = true;
                    }

                    mSrcFormPoints.Clear();
                }
                else if (String.Compare(strCmd, Constants.SELECT_ALL) == 0)
                {
                    // Select All operation.
                    SelectAll();
                    // Raising the selection event updates the layer combo box after Select All.
                    theDataBase.OnSelectionChangedForLayerListComboBox();
                    msgText = string.Empty;
                    displayWindow.Art3D.UpdateDisplay = true;
                }
                else if (String.Compare(strCmd, Constants.INVERSE_DRAWING) == 0)
                {
                    // Negate the selected shapes.
                    NegateSelected();
                    // Negates without the undo bracket that the Negate menu handler uses.
                    displayWindow.Art3D.UpdateDisplay = true;
                }
                else if (String.Compare(strCmd, Constants.CLEAR_SELECTIONS) == 0)
                {
                    // Clear Selections operation.
                    System.Object[] parms = new object[] { "REDRAW" };
                    // The parent redraws through NewDisplayFromMacro before the selection is
                    // cleared and the bounds zeroed.
                    formCoreProcessCommand.Invoke(MdiParent, parms);

                    ClearSelectedEntities();
                    msgText = string.Empty;

                    XSelMin = 0;
                    XSelMax = 0;
                    YSelMin = 0;
                    YSelMax = 0;

                    displayWindow.Art3D.UpdateDisplay = true;
                }
                else if (String.Compare(strCmd, Constants.SELECT_CKSELECTMULTIPLE) == 0)
                {
                    // Toggle Cksel operation.
                    if (strArgs.Length == 1)
                    {
                        // An argument of 1 checks Select Multiple and any other number unchecks
                        // it; the early return leaves the argument in mSrcFormPoints. With no
                        // single argument the branch does nothing.
                        bool isSelect = Convert.ToInt32(strArgs[0]) == 1 ? true : false;
                        selectMultipleButton.Checked = isSelect;
                        return;
                    }
                }
                else if (String.Compare(strCmd, Constants.SELECT_POINT) == 0)
                {
                    // Select Point operation.
                    bool isShift = selectMultipleButton.Checked;
                    // A click adds to the selection when Select Multiple is checked or Shift is
                    // currently held.
                    if (mIsKeyDown && ExCtrlKeyCode == (int)Keys.ShiftKey)
                    {
                        isShift = true;
                    }

                    if (strArgs.Length >= 2)
                    {
                        // Coordinates are parsed with the current culture, the same culture
                        // String.Format used when HandleMouseUp built the command; fewer than two
                        // arguments select nothing.
                        SelectPoint(isShift, double.Parse(strArgs[0]), double.Parse(strArgs[1]));
                        theDataBase.OnSelectionChangedForLayerListComboBox();
                    }

                    msgText = string.Empty;

                    displayWindow.Art3D.UpdateDisplay = true;
                }
                else if (String.Compare(strCmd, Constants.SELECT_POINTS) == 0)
                {
                    // Selectes Points operation.
                    bool isShift = selectMultipleButton.Checked;
                    if (mIsKeyDown && ExCtrlKeyCode == (int)Keys.ShiftKey)
                    {
                        isShift = true;
                    }

                    // SelectPoints reads the collected arguments in mSrcFormPoints rather than
                    // strArgs.
                    SelectPoints(isShift);
                    msgText = string.Empty;

                    displayWindow.Art3D.UpdateDisplay = true;
                }
                else if (String.Compare(strCmd, Constants.CREATE_DEFAULT_LAYERS) == 0)
                {
                    // Rebuilds the worksheet list and selects the current worksheet.
                    UpdateSheetComboBox(SettingsData.Globals.WorkSheet);
                }
                else if (String.Compare(strCmd, Constants.SELECT_BY_DYNAMIC_LAYER_MGR) == 0)
                {
                    // Select By Dynamic Layer Manager operation.
                    if (strArgs.Length == 1)
                    {
                        // 0 means false and any other number true.
                        bool useStickies = (Convert.ToInt32(strArgs[0]) == 0 ? false : true);
                        CallDynamicLayerManager(useStickies);
                    }

                    mSrcFormPoints.Clear();
                }
                else if (String.Compare(strCmd, Constants.SELECT_CANCEL) == 0)
                {
                    // Cancel Selection operation.
                    strCommand = string.Empty;
                    // Drops the pending command and pick state, hides the drag box and line, and
                    // ends any active mode.
                    msgText = string.Empty;

                    this.displayWindow.Art3D.DrawDragBox = false;
                    this.displayWindow.Art3D.DrawDragLine = false;
                    this.displayWindow.Art3D.UpdateDisplay = true;

                    CancelAllFunctions();

                    mSrcFormPoints.Clear();
                }
                else if (strCmd == Constants.ENABLE_MOVE)
                {
                    // Starts using mouse movements to move an entity.
                    this.ExternalCommand = true;
                    // Reads the last two collected arguments as integer screen coordinates; it
                    // needs at least two entries, and int.Parse rejects decimals.
                    EnableMoveSelection(
                            int.Parse(mSrcFormPoints[mSrcFormPoints.Count - 2]),
                            int.Parse(mSrcFormPoints[mSrcFormPoints.Count - 1]));

                    this.ExternalCommand = false;
                    mSrcFormPoints.Clear();
                }
                else if (strCmd == Constants.MOVE_ITEMS)
                {
                    this.ExternalCommand = true;
                    // Draws the move preview for the given screen position without changing the
                    // shapes.
                    DragMoveSelection(
                            int.Parse(mSrcFormPoints[mSrcFormPoints.Count - 2]),
                            int.Parse(mSrcFormPoints[mSrcFormPoints.Count - 1]));

                    this.ExternalCommand = false;
                    mSrcFormPoints.Clear();
                }
                else if (strCmd == Constants.CANCEL_MOVE)
                {
                    this.ExternalCommand = true;
                    // Runs ConcludeMoveSelectedEntities, which sends EXMOVE when move mode is on
                    // and COPYMOVE otherwise for the last drag position; the mode flags are left
                    // as they are.
                    ConcludeMoveSelectedEntities();

                    this.ExternalCommand = false;
                    mSrcFormPoints.Clear();
                }
                else if (strCmd == Constants.ENABLE_ROTATE)
                {
                    // Starts using mouse movements to rotate an entity.
                    this.ExternalCommand = true;
                    // Starts a rotation at the given screen point; the external flag keeps the
                    // context menu texts unchanged.
                    EnableRotateSelection(
                            int.Parse(mSrcFormPoints[mSrcFormPoints.Count - 2]),
                            int.Parse(mSrcFormPoints[mSrcFormPoints.Count - 1]));

                    this.ExternalCommand = false;
                    mSrcFormPoints.Clear();
                }
                else if (strCmd == Constants.ROTATE_ITEMS)
                {
                    this.ExternalCommand = true;
                    // Updates the rotation preview for the given screen position.
                    DragRotateSelection(
                            int.Parse(mSrcFormPoints[mSrcFormPoints.Count - 2]),
                            int.Parse(mSrcFormPoints[mSrcFormPoints.Count - 1]));

                    this.ExternalCommand = false;
                    mSrcFormPoints.Clear();
                }
                else if (strCmd == Constants.CANCEL_ROTATE)
                {
                    this.ExternalCommand = true;
                    // Applies any nonzero rotation measured so far and leaves rotate mode.
                    ConcludeRotateSelection();

                    this.ExternalCommand = false;
                    mSrcFormPoints.Clear();
                }
                else if (strCmd == Constants.SELECT_DIRECT)
                {
                    // Enters select mode as if the Select button had been clicked.
                    this.buttonSelect.Checked = true;
                    CheckSelectButton();
                }
                else
                {
                    // Unknown commands discard the collected arguments so they cannot leak into a
                    // later command.
                    mSrcFormPoints.Clear();
                }
            }
        }

        #region Clearing selections
        /// <summary>
        /// Clears the selected entities.
        /// </summary>
        private void ClearSelectedEntities()
        {
            // UnSelectAll and hiding the box are skipped when the data base holds no entities; the
            // screen corners and arguments are reset in every case, but the bound fields are left
            // to the callers.
            if (theDataBase.Count > 0)
            {
                theDataBase.UnSelectAll();
                this.displayWindow.Art3D.DrawSelectionBox = false;
            }

            Xsel1 = null;
            Ysel1 = null;
            Xsel2 = null;
            Ysel2 = null;

            mSrcFormPoints.Clear();
        }
        #endregion

        #region Selecting Shapes
        /// <summary>
        /// Select a single point on screen.
        /// </summary>
        private void SelectPoint(bool keepPrevious, double windowX, double windowY)
        {
            object[] parms;

            // A point pick starts from an empty box, so a stale box is not drawn if nothing is
            // hit.
            XSelMin = 0;
            XSelMax = 0;
            YSelMin = 0;
            YSelMax = 0;

            Xsel1 = null;
            Ysel1 = null;
            Xsel2 = null;
            Ysel2 = null;

            parms = new object[] { "CLONESCREENSTARTCOORDINATES" };

            // Asks the parent to run CLONESCREENSTARTCOORDINATES before the pick.
            formCoreProcessCommand.Invoke(MdiParent, parms);

            // Recorded so that a follow-up pick token repeats a point selection; it is reset only
            // once a selection has been made.
            strCommand = Constants.SELECT_POINT;

            // Only PICK_POINT or an empty pick state performs the pick; any other state only
            // clears the arguments.
            if (string.Compare(msgText, Constants.PICK_POINT) == 0
                || msgText.Length == 0)
            {
                MousePoint mousePoint;
                mousePoint.screenX = Convert.ToSingle(windowX);
                mousePoint.screenY = Convert.ToSingle(windowY);

                // The screen point is converted to world units, and the parent receives those in
                // an RSELECTION command.
                VectorPair vp = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);

                parms = new object[] {
                        String.Format("RSELECTION {0},{1}", vp.xreal, vp.yreal) };

                formCoreProcessCommand.Invoke(MdiParent, parms);

                // With an empty data base nothing is selected and strCommand keeps SELECT_POINT.
                if (theDataBase.Count > 0)
                {
                    // First check for any selection, if so unselect everything.
                    if (keepPrevious == false && theDataBase.Selection.Count > 0)
                    {
                        theDataBase.UnSelectAll();
                        this.displayWindow.Art3D.DrawSelectionBox = false;

                        this.displayWindow.Art3D
                            .UpdateDisplayTraditional();
                    }

                    // Select entity by point.
                    theDataBase.SelectNearestTo(vp.xreal, vp.yreal, keepPrevious,
                        this.displayWindow
                        .Art3D.m_CurrentView.SelectionTolerance,
                        SettingsData.Globals.WorkSheet);

                    // Nearest-shape selection uses the view's selection tolerance and the current
                    // worksheet; afterwards the pending command is cleared and the box refreshed.
                    strCommand = string.Empty;
                    RefreshSelection();
                }
            }

            mSrcFormPoints.Clear();
        }

        /// <summary>
        /// Select multiple points by screen location.
        /// </summary>
        private void SelectPoints(bool keepPrevious)
        {
            // Works as a small state machine on the count of collected arguments: 0 asks the
            // parent to start a point pick, 2 records the first corner, 4 or more completes the
            // window, and 1 or 3 restart the pick.
            object[] parms = new object[1];

            XSelMin = 0;
            XSelMax = 0;
            YSelMin = 0;
            YSelMax = 0;

            Xsel1 = null;
            Ysel1 = null;
            Xsel2 = null;
            Ysel2 = null;

            parms[0] = "CLONESCREENSTARTCOORDINATES";

            // Asks the parent to run CLONESCREENSTARTCOORDINATES before the window pick.
            formCoreProcessCommand.Invoke(MdiParent, parms);

            strCommand = Constants.SELECT_POINTS;

            // No coordinates yet: the parent receives SELECT_POINTS followed by ON and the method
            // returns.
            if (mSrcFormPoints.Count == 0)
            {
                parms[0] = Constants.SELECT_POINTS + " ON";

                formCoreProcessCommand.Invoke(MdiParent, parms);
                return;
            }

            double XEnd1, XEnd2, YEnd1, YEnd2;

            // Two values are the first corner; in PICK_WINDOW state they are screen coordinates
            // converted to world units, and with no pick state they are passed on unchanged. Any
            // other pick state falls through and keeps them.
            if (mSrcFormPoints.Count == 2)
            {
                if (string.Compare(msgText, Constants.PICK_WINDOW) == 0)
                {
                    MousePoint mousePoint;
                    mousePoint.screenX = (float)Convert.ToDouble(mSrcFormPoints[0]);
                    mousePoint.screenY = (float)Convert.ToDouble(mSrcFormPoints[1]);

                    VectorPair vp = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);

                    parms[0] = String.Format("CIMGTOECB {0},{1}", vp.xreal, vp.yreal);
                    formCoreProcessCommand.Invoke(MdiParent, parms);

                    parms[0] = "PUSHSCREENSTARTCOORDINATES";
                    formCoreProcessCommand.Invoke(MdiParent, parms);

                    // The drag box is shown once the first corner has been recorded.
                    this.displayWindow.Art3D.DrawDragBox = true;
                    return;
                }

                if (msgText.Length == 0)
                {
                    parms[0] = String.Format("CIMGTOECB {0},{1}", mSrcFormPoints[0], mSrcFormPoints[1]);
                    formCoreProcessCommand.Invoke(MdiParent, parms);

                    parms[0] = "PUSHSCREENSTARTCOORDINATES";
                    formCoreProcessCommand.Invoke(MdiParent, parms);
                    return;
                }
            }
            else if (mSrcFormPoints.Count >= 4)
            {
                // The last four values are corner one then corner two. For example HandleMouseUp
                // sends 10,20,110,80 for a drag from (10,20) to (110,80). In PICK_WINDOW state
                // this branch does nothing.
                if (string.Compare(msgText, Constants.PICK_POINT) == 0
                    || msgText.Length == 0)
                {
                    double windowX = Convert.ToDouble(mSrcFormPoints[mSrcFormPoints.Count - 4]);
                    double windowY = Convert.ToDouble(mSrcFormPoints[mSrcFormPoints.Count - 3]);
                    double windowEX = Convert.ToDouble(mSrcFormPoints[mSrcFormPoints.Count - 2]);
                    double windowEY = Convert.ToDouble(mSrcFormPoints[mSrcFormPoints.Count - 1]);

                    // A non-empty pick state means the values are screen coordinates from the
                    // mouse; an empty state means they are world coordinates, which are sent
                    // unchanged in RSELECTION and then converted to screen positions for the
                    // frustum below.
                    if (msgText.Length > 0)
                    {
                        MousePoint mousePoint;
                        mousePoint.screenX = (float)windowEX;
                        mousePoint.screenY = (float)windowEY;

                        VectorPair vp = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);

                        parms[0] = String.Format("RSELECTION {0},{1}", vp.xreal, vp.yreal);
                        formCoreProcessCommand.Invoke(MdiParent, parms);
                    }
                    else
                    {
                        parms[0] = String.Format("RSELECTION {0},{1}", windowEX, windowEY);
                        formCoreProcessCommand.Invoke(MdiParent, parms);

                        VectorPair tPair = new VectorPair();
                        tPair.xreal = (float)windowX;
                        tPair.yreal = (float)windowY;
                        tPair.zreal = 0f;

                        VectorPair tPoint = this.displayWindow.Art3D.ConvertToMouseCoordinates(tPair);

                        windowX = tPoint.xreal;
                        windowY = tPoint.yreal;

                        tPair.xreal = (float)windowEX;
                        tPair.yreal = (float)windowEY;
                        tPair.zreal = 0f;

                        tPoint = this.displayWindow.Art3D.ConvertToMouseCoordinates(tPair);

                        windowEX = tPoint.xreal;
                        windowEY = tPoint.yreal;
                    }

                    // The corners are ordered so that XEnd1 <= XEnd2 and YEnd1 <= YEnd2; a drag
                    // from (110,80) to (10,20) gives the same 10, 110, 20 and 80 as the reverse
                    // drag.
                    if (windowX > windowEX)
                    {
                        XEnd1 = windowEX;
                        XEnd2 = windowX;
                    }
                    else
                    {
                        XEnd1 = windowX;
                        XEnd2 = windowEX;
                    }

                    if (windowY > windowEY)
                    {
                        YEnd1 = windowEY;
                        YEnd2 = windowY;
                    }
                    else
                    {
                        YEnd1 = windowY;
                        YEnd2 = windowEY;
                    }

                    // With an empty data base the drag visuals are hidden but the pending command
                    // and arguments are kept.
                    if (theDataBase.Count > 0)
                    {
                        this.displayWindow.Art3D.DrawSelectionBox = false;
                        this.displayWindow.Art3D.UpdateDisplay = true;

                        // Holds the four window corners on the near plane in entries 0 to 11 and
                        // on the far plane in entries 12 to 23, three values each, in the order
                        // (X1,Y1), (X2,Y1), (X1,Y2), (X2,Y2); corner k sits at 3k and 12 + 3k.
                        double[] viewAreaForSelection = new double[24];

                        // The screen coordinates must be translated to
                        // world coordinates since screen coordinates touch
                        // only the near point of the volume.
                        VectorPair tPoint;

                        MousePoint mousePoint;
                        mousePoint.screenX = Convert.ToSingle(XEnd1);
                        mousePoint.screenY = Convert.ToSingle(YEnd1);

                        tPoint = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);

                        viewAreaForSelection[0] = tPoint.xnear;
                        viewAreaForSelection[1] = tPoint.ynear;
                        viewAreaForSelection[2] = tPoint.znear;

                        viewAreaForSelection[12] = tPoint.xfar;
                        viewAreaForSelection[13] = tPoint.yfar;
                        viewAreaForSelection[14] = tPoint.zfar;

                        mousePoint.screenX = Convert.ToSingle(XEnd2);
                        mousePoint.screenY = Convert.ToSingle(YEnd1);

                        tPoint = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);

                        viewAreaForSelection[3] = tPoint.xnear;
                        viewAreaForSelection[4] = tPoint.ynear;
                        viewAreaForSelection[5] = tPoint.znear;

                        viewAreaForSelection[15] = tPoint.xfar;
                        viewAreaForSelection[16] = tPoint.yfar;
                        viewAreaForSelection[17] = tPoint.zfar;

                        mousePoint.screenX = Convert.ToSingle(XEnd1);
                        mousePoint.screenY = Convert.ToSingle(YEnd2);

                        tPoint = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);

                        viewAreaForSelection[6] = tPoint.xnear;
                        viewAreaForSelection[7] = tPoint.ynear;
                        viewAreaForSelection[8] = tPoint.znear;

                        viewAreaForSelection[18] = tPoint.xfar;
                        viewAreaForSelection[19] = tPoint.yfar;
                        viewAreaForSelection[20] = tPoint.zfar;

                        mousePoint.screenX = Convert.ToSingle(XEnd2);
                        mousePoint.screenY = Convert.ToSingle(YEnd2);

                        tPoint = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);

                        viewAreaForSelection[9] = tPoint.xnear;
                        viewAreaForSelection[10] = tPoint.ynear;
                        viewAreaForSelection[11] = tPoint.znear;

                        viewAreaForSelection[21] = tPoint.xfar;
                        viewAreaForSelection[22] = tPoint.yfar;
                        viewAreaForSelection[23] = tPoint.zfar;

                        // Selects shapes inside that volume on the current worksheet, adding to
                        // the selection when keepPrevious is set, and then updates the layer combo
                        // box.
                        theDataBase.SelectFrustrum(viewAreaForSelection, keepPrevious,
                            SettingsData.Globals.WorkSheet);
                        theDataBase.OnSelectionChangedForLayerListComboBox();

                        this.displayWindow.Art3D.DrawDragBox = false;
                        this.displayWindow.Art3D.DrawDragLine = false;

                        // The pick is complete, so the pending command and arguments are reset
                        // before the box is refreshed.
                        strCommand = string.Empty;
                        mSrcFormPoints.Clear();

                        RefreshSelection();
                        return;
                    }

                    this.displayWindow.Art3D.DrawDragBox = false;
                    this.displayWindow.Art3D.DrawDragLine = false;
                    return;
                }
            }
            else
            {
                // One or three values are an incomplete pair; they are dropped and the parent is
                // asked to start the point pick again.
                mSrcFormPoints.Clear();

                parms[0] = Constants.SELECT_POINTS;
                formCoreProcessCommand.Invoke(MdiParent, parms);
            }
        }
        #endregion

        #region Mouse Interfaces
        /// <summary>
        /// Handle mouse downs for the selection toolbar.
        /// </summary>
        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            // Mouse downs are handled only in select mode and while the display is not panning.
            if (buttonSelect.Checked && !displayWindow.PanWindow)
            {
                //Tracks the mouse down in the XYFrame
                int mouseX = e.X;
                int mouseY = e.Y;

                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    // Cursors were already set in MouseMove.
                    if (RotateSelection)
                    {
                        displayWindow.Art3D.Cursor = mRotateCursor;
                        return;
                    }
                    else
                    {
                        if (MoveSelection)
                        {
                            displayWindow.Art3D.Cursor = System.Windows.Forms.Cursors.SizeAll;
                            return;
                        }
                        else
                        {
                            if (CopySelection)
                            {
                                displayWindow.Art3D.Cursor = this.mCopyCursor;
                                return;
                            }
                        }
                    }

                    // No mode was active, so these assignments only make sure both flags are off.
                    MoveSelection = false;
                    CopySelection = false;

                    // Relative snapping is cleared so it applies only when a handle or snapped
                    // shape sets it below.
                    this.displayWindow.Art3D.snapFinder.SetRelativeSnapPositions(null);

                    // Set once a handle or snapped shape has claimed the click, so that later
                    // checks do not start a second operation.
                    bool handled = false;

                    if (displayWindow.Art3D.DrawSelectionBox
                        && this.displayWindow.Art3D.IntersectsSelectionNode(
                            SelectionNode.SelectionMove, new System.Drawing.Point(e.X, e.Y)))
                    {
                        // With Shift held, clicks on handles fall through to window selection so
                        // they add to the selection.
                        if (!this.mIsKeyDown || this.ExCtrlKeyCode != (int)Keys.ShiftKey)
                        {
                            // If the selection cannot be moved, the pause begins: the padlock
                            // cursor shows and mouse moves are ignored until release.
                            if (!theDataBase.IsSelectionValidForOperation(
                                EntityOperationType.Move))
                            {
                                OnPausedChanged(true);
                                return;
                            }

                            // The move handle's location becomes the relative snap point, so the
                            // handle snaps onto snap targets while dragging.
                            this.displayWindow.Art3D.snapFinder.SetRelativeSnapPositions(
                                new CydeDor.DPoint3D[] { new CydeDor.DPoint3D(
                                    this.displayWindow.Art3D.GetSelectionNodeLocation(
                                        SelectionNode.SelectionMove))});

                            EnableMoveSelection(mouseX, mouseY);
                            handled = true;
                        }
                    }

                    if (!handled && displayWindow.Art3D.DrawSelectionBox
                        && this.displayWindow.Art3D.IntersectsSelectionNode(
                            SelectionNode.UpperLeftRotate, new System.Drawing.Point(e.X, e.Y)))
                    {
                        if (!this.mIsKeyDown || this.ExCtrlKeyCode != (int)Keys.ShiftKey)
                        {
                            // Don't allow rotating when the selection box isn't shown.
                            if (!(XSelMin == 0 && YSelMin == 0
                                && XSelMax == 0 && YSelMax == 0))
                            {
                                // The data base decides whether the selection may be rotated; a
                                // refusal pauses input as for moves.
                                if (!theDataBase.IsSelectionValidForOperation(
                                    EntityOperationType.Rotate))
                                {
                                    OnPausedChanged(true);
                                    return;
                                }
                                EnableRotateSelection(mouseX, mouseY);
                            }

                            // The click counts as handled even with zero bounds, so no window
                            // selection starts from the rotate handle.
                            handled = true;
                        }
                    }

                    // We're not doing any move or rotate operations on the selection box, so check for snap to shape.
                    if (!handled
                        && this.displayWindow.Art3D.snapFinder.ShouldSnapToThis
                        && this.displayWindow.Art3D.snapFinder.nearestEntity != null)
                    {
                        // Clicking a snapped shape that is selected, or whose outside shape is
                        // selected, starts a move relative to the snapped point.
                        if (theDataBase.SelectedIndividualEntities.Contains(displayWindow.Art3D.snapFinder.nearestEntity) ||
                            theDataBase.SelectedIndividualEntities.Contains(displayWindow.Art3D.snapFinder.nearestEntity.OutsideShape))
                        {
                            this.displayWindow.Art3D.snapFinder.SetRelativeSnapPositions(
                            new CydeDor.DPoint3D[] { new CydeDor.DPoint3D(
                            this.displayWindow.Art3D.snapFinder.nearestPoint)});

                            EnableMoveSelection(mouseX, mouseY);
                            handled = true;
                        }
                    }

                    // A click that hit no handle or snapped selected shape leaves move mode off.
                    if (!handled)
                    {
                        MoveSelection = false;
                    }

                    // Shift turns a move started here back into a plain click so it can add to the
                    // selection.
                    if (MoveSelection && this.mIsKeyDown && this.ExCtrlKeyCode == (int)Keys.ShiftKey)
                    {
                        MoveSelection = false;
                    }

                    // The click starts a window pick; the recorded positions let HandleMouseUp
                    // tell a click from a drag.
                    msgText = Constants.PICK_WINDOW;
                    mScreenMouseDownX = Convert.ToDouble(e.X);
                    mScreenMouseDownY = Convert.ToDouble(e.Y);
                    mMouseMoveStartX = mScreenMouseDownX;
                    mMouseMoveStartY = mScreenMouseDownY;
                    mMouseMoveX = mScreenMouseDownX;
                    mMouseMoveY = mScreenMouseDownY;
                    mLastMouseMoveX = mScreenMouseDownX;
                    mLastMouseMoveY = mScreenMouseDownY;

                    MousePoint tpoint;
                    tpoint.screenX = mouseX;
                    tpoint.screenY = mouseY;

                    // This path repeats the move set-up from the same point, leaving oldPos at the
                    // click position.
                    if (MoveSelection)
                    {
                        mIsDragging = true;
                        VectorPair tPoint = displayWindow.Art3D.ConvertMouseCoordinates(tpoint);
                        oldPosX = tPoint.xreal;
                        oldPosY = tPoint.yreal;
                        oldPosZ = tPoint.zreal;

                        displayWindow.Art3D.Store3DMouseStartCoordinates(tpoint);
                        displayWindow.Art3D.DrawDragLine = true;
                        displayWindow.Art3D.UpdateDisplay = true;
                    }
                    else
                    {
                        // Outside rotate mode the click starts a drag box in screen coordinates,
                        // without snap points.
                        if (!RotateSelection)
                        {
                            // Keep the screen coordinates on the form and do
                            // not use snap points.
                            displayWindow.Art3D.Store3DMouseStartCoordinates(tpoint);
                            displayWindow.Art3D.DrawDragBox = true;
                        }
                    }
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // Right mouse button operations.
                    bool bHasMaterialActive = false;
                    // Right click rebuilds the Material Selection List submenu with one entry per
                    // other worksheet and enables the context items according to the selection and
                    // mode.
                    bool bCanNegate = true;

                    if (theDataBase.SelectedCount > 0)
                    {
                        // The submenu is cleared first so entries from earlier right clicks do not
                        // pile up.
                        SettingsData.Globals.ClearDropDownContextMenuItems(toolStripMenuItemSelComList);

                        foreach (KeyValuePair<int, string> ksyvalue in SettingsData.Globals.GetWorkSheetEntries())
                        {
                            if (ksyvalue.Key == SettingsData.Globals.WorkSheet)
                            {
                                continue;
                            }

                            ToolStripMenuItem item = new ToolStripMenuItem();
                            item.Text = ksyvalue.Value;
                            // Clicking an entry moves the selected shapes to that worksheet; the
                            // sheet number is the second word of the entry text, so an entry
                            // reading Sheet 4 gives 4, and text that does not split into exactly
                            // two words does nothing.
                            item.Click += delegate(object itemSender, EventArgs itemArgs)
                            {
                                if (theDataBase.IsSelectionValidForOperation(
                                    EntityOperationType.MoveToSheet, true,
                                    "Cannot Set Worksheet On Any Shape"))
                                {
                                    string[] listOfStrings = ((ToolStripItem)itemSender).Text.Split(' ');
                                    if (listOfStrings.Length == 2)
                                    {
                                        int val = Convert.ToInt32(listOfStrings[1]);

                                        // The per-entity sheet changes are wrapped in the data
                                        // base's EnableMutipleUndo and DisableMutipleUndo calls,
                                        // and the selection is cleared afterwards since the shapes
                                        // have left this sheet.
                                        theDataBase.EnableMutipleUndo();
                                        foreach (Entity ent in theDataBase.Selection)
                                        {
                                            theDataBase.SetSheetNumber(ent, val);
                                        }
                                        theDataBase.DisableMutipleUndo();
                                        ClearSelectedEntities();
                                        RefreshSelection();
                                    }
                                }
                            };

                            SettingsData.Globals.AddDropDownContextMenuItem(toolStripMenuItemSelComList, item);
                            bHasMaterialActive = true;
                        }
                    }

                    // Items are disabled while a move, copy or rotate is in progress; bCanNegate
                    // stays true, so Change Layer depends on the mode alone.
                    bool enableMaterialList = bHasMaterialActive
                        && !MoveSelection
                        && !CopySelection
                        && !RotateSelection;

                    bool enableMoveShapes = bCanNegate
                        && !MoveSelection
                        && !CopySelection
                        && !RotateSelection;

                    SettingsData.Globals.EnableContextMenuItem(toolStripMenuItemSelComList, enableMaterialList);
                    SettingsData.Globals.EnableContextMenuItem(moveShapesToolStripMenuItem, enableMoveShapes);
                    SettingsData.Globals.EnableContextMenuItem(toolStripMenuItemProperties, theDataBase.SelectedCount > 0);
                    SettingsData.Globals.EnableContextMenuItem(toolStripMenuItemNegateShapes, theDataBase.SelectedCount > 0);
                }
            }
        }

        /// <summary>
        /// Starts dragging a rotation of the selected entities.
        /// </summary>
        /// <param name="windowX">Mouse cursor X position.</param>
        /// <param name="windowY">Mouse cursor Y position.</param>
        private void EnableRotateSelection(int windowX, int windowY)
        {
            // PrepareRotateSelection enters rotate mode, or re-anchors it; with nothing selected
            // it returns false and no drag starts.
            if (PrepareRotateSelection())
            {
                VectorPair screenCoordinates = new VectorPair();
                screenCoordinates.xreal = windowX;
                screenCoordinates.yreal = windowY;

                // The screen point is converted with ConvertToMouseCoordinates and compared with
                // itself.
                VectorPair worldCoordinates =
                displayWindow.Art3D.ConvertToMouseCoordinates(screenCoordinates);

                double deltaX = worldCoordinates.xreal - windowX;
                double deltaY = worldCoordinates.yreal - windowY;

                // Do not proceed if the mouse hasn't moved yet.
                if (((deltaX * deltaX) + (deltaY * deltaY)) > 4.0)
                {
                    MousePoint mousePoint;
                    mousePoint.screenX = windowX;
                    mousePoint.screenY = windowY;

                    // Convert the MousePoint's X and Y to real X and Y.
                    VectorPair tPair = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);
                    // The world point under the cursor is the start of the rotation arm; the angle
                    // is measured from it around the pivot.
                    mDragPointX = tPair.xreal;
                    mDragPointY = tPair.yreal;
                    mDragPointZ = tPair.zreal;

                    mIsDragging = true;

                    rotationDelta = 0;

                    // Draw a simple rectangle that will represent the rotation.
                    List<double[]> screenPairXY = new List<double[]>();
                    double[] screenPairPoint;

                    screenPairPoint = new double[3];
                    screenPairPoint[0] = this.mRotationPoints[0, 0];
                    screenPairPoint[1] = this.mRotationPoints[0, 1];
                    screenPairPoint[2] = 0;
                    screenPairXY.Add(screenPairPoint);

                    screenPairPoint = new double[3];
                    screenPairPoint[0] = this.mRotationPoints[1, 0];
                    screenPairPoint[1] = this.mRotationPoints[1, 1];
                    screenPairPoint[2] = 0;
                    screenPairXY.Add(screenPairPoint);

                    screenPairPoint = new double[3];
                    screenPairPoint[0] = this.mRotationPoints[2, 0];
                    screenPairPoint[1] = this.mRotationPoints[2, 1];
                    screenPairPoint[2] = 0;
                    screenPairXY.Add(screenPairPoint);

                    screenPairPoint = new double[3];
                    screenPairPoint[0] = this.mRotationPoints[3, 0];
                    screenPairPoint[1] = this.mRotationPoints[3, 1];
                    screenPairPoint[2] = 0;
                    screenPairXY.Add(screenPairPoint);

                    screenPairPoint = new double[3];
                    screenPairPoint[0] = this.mRotationPoints[4, 0];
                    screenPairPoint[1] = this.mRotationPoints[4, 1];
                    screenPairPoint[2] = 0;
                    screenPairXY.Add(screenPairPoint);

                    this.displayWindow.Art3D.ScreenPolyLineSegments = screenPairXY;
                    displayWindow.Art3D.ShowCutOrderPath = true;
                    displayWindow.Art3D.UpdateDisplay = true;
                }
            }
        }

        /// <summary>
        /// Handle mouse move events from the display window.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            // A reentrant call from DoEvents returns at once; every path below clears the flag
            // before leaving.
            if (isInUpdate)
                return;
            else
                isInUpdate = true;

            if (buttonSelect.Checked)
            {
                if (!displayWindow.PanWindow)
                {
                    // While paused, moves are ignored until the mouse is released.
                    if (IsPaused())
                    {
                        isInUpdate = false;
                        return;
                    }

                    // Set the add to selection cursor if we know we can.
                    if (mIsKeyDown && this.ExCtrlKeyCode ==
                        (int)Keys.ShiftKey
                        && !MoveSelection && !mCopySelection
                        && !RotateSelection)
                    {
                        displayWindow.Art3D.Cursor = mAddToSelection;
                        this.selectMultipleButton.Checked = true;
                    }
                    else if (this.XSelMin != 0 || this.YSelMin != 0 || this.XSelMax != 0
                        || this.YSelMax != 0)
                    {
                        // The snap marker is hidden over the move handle so it does not compete
                        // with the size cursor.
                        if (this.displayWindow.Art3D.IntersectsSelectionNode(
                            SelectionNode.SelectionMove, new System.Drawing.Point(e.X, e.Y)))
                        {
                            displayWindow.Art3D.Cursor = System.Windows.Forms.Cursors.SizeAll;
                            displayWindow.Art3D.snapFinder.Visible = false;
                        }
                        else if (this.displayWindow.Art3D.IntersectsSelectionNode(
                            SelectionNode.UpperLeftRotate, new System.Drawing.Point(e.X, e.Y)))
                        { displayWindow.Art3D.Cursor = mRotateCursor; }
                        else
                        {
                            // Over a snapped shape that is selected, or whose outside shape is
                            // selected, the size cursor shows that a drag here will move the
                            // selection.
                            bool snapsToSelection = this.displayWindow.Art3D.snapFinder.ShouldSnapToThis
                                && this.displayWindow.Art3D.snapFinder.nearestEntity != null
                                && (theDataBase.SelectedIndividualEntities.Contains(displayWindow.Art3D.snapFinder.nearestEntity) ||
                                    theDataBase.SelectedIndividualEntities.Contains(displayWindow.Art3D.snapFinder.nearestEntity.OutsideShape));

                            if (snapsToSelection)
                            {
                                displayWindow.Art3D.Cursor = System.Windows.Forms.Cursors.SizeAll;
                            }
                            else
                            {
                                displayWindow.Art3D.snapFinder.Visible = true;

                                // Show the appropriate cursor. This screws up the "SizeAllCursor"
                                // unless we use the Application.DoEvents function.
                                if (displayWindow.Art3D.Cursor == System.Windows.Forms.Cursors.SizeAll)
                                {
                                    // DoEvents lets the cursor change take effect; it can raise
                                    // another mouse move, which the isInUpdate guard turns away.
                                    System.Windows.Forms.Application.DoEvents();
                                }

                                displayWindow.Art3D.Cursor = Cursors.Default;
                            }
                        }
                    }

                    // With the left button held, the active mode draws its preview; with no mode
                    // the display is redrawn so the drag box follows the mouse.
                    if (e.Button == System.Windows.Forms.MouseButtons.Left)
                    {
                        if (RotateSelection)
                        {
                            if (mIsDragging)
                            {
                                int theX = e.X;
                                int theY = e.Y;

                                DragRotateSelection(theX, theY);
                            }
                        }
                        else if (MoveSelection || mCopySelection)
                        {
                            if (mIsDragging)
                            {
                                int theX = e.X;
                                int theY = e.Y;

                                DragMoveSelection(theX, theY);
                            }
                        }
                        else
                        {
                            this.displayWindow.Art3D.UpdateDisplay = true;
                        }
                    }
                }
            }

            isInUpdate = false;
        }

        /// <summary>
        /// Draws the moved selection rectangle while dragging.
        /// </summary>
        private void DragMoveSelection(int windowX, int windowY)
        {
            // The cursor shows move or copy according to the current mode.
            if (MoveSelection)
            {
                displayWindow.Art3D.Cursor = Cursors.SizeAll;
            }
            else
            {
                displayWindow.Art3D.Cursor = this.mCopyCursor;
            }

            mLastMouseMoveX = System.Convert.ToDouble(windowX);
            mLastMouseMoveY = System.Convert.ToDouble(windowY);

            mMouseMoveX = mLastMouseMoveX;
            mMouseMoveY = mLastMouseMoveY;

            MousePoint mousePoint;
            mousePoint.screenX = (float)mLastMouseMoveX;
            mousePoint.screenY = (float)mLastMouseMoveY;

            // The mouse position is converted to world units as the candidate target.
            VectorPair tPair = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);
            newXPos = tPair.xreal;
            newYPos = tPair.yreal;
            newZPos = tPair.zreal;

            // If the display window is showing a frame, adjust for that.
            if (displayWindow.Art3D.snapFinder.FirstRelativeSnapPosition != null
                && this.displayWindow.Art3D.snapFinder.ShouldSnapToThis)
            {
                // Compensate for the fact that we're moving everything
                // relative to a certain point.
                double diffX = oldPosX - displayWindow.Art3D.snapFinder.FirstRelativeSnapPosition.X;
                double diffY = oldPosY - displayWindow.Art3D.snapFinder.FirstRelativeSnapPosition.Y;
                newXPos = displayWindow.Art3D.snapFinder.nearestPoint.X + diffX;
                newYPos = displayWindow.Art3D.snapFinder.nearestPoint.Y + diffY;

                this.displayWindow.Art3D.snapFinder.Visible = true;
            }
            else
            {
                this.displayWindow.Art3D.snapFinder.Visible = false;
            }

            if ((Control.ModifierKeys & Keys.Shift) != 0) // Then the shift key has been pressed.
            {
                // Snap to the nearest eight sides of movement.
                CydeDor.DPoint2D res = CydeDor.DPoint2D.SnapToPolarCoordinates(
                    new CydeDor.DPoint2D(mDragPointX, mDragPointY),
                    new CydeDor.DPoint2D(newXPos, newYPos),
                    Globals.PolarAngleIncrement);
                newXPos = res.X;
                newYPos = res.Y;
            }

            // Setup the screen delta rectangle.
            List<double[]> screenPairXY = new List<double[]>();
            double[] screenPairPoint;

            screenPairPoint = new double[3];
            screenPairPoint[0] = this.XSelMin + newXPos - oldPosX;
            screenPairPoint[1] = this.YSelMin + newYPos - oldPosY;
            screenPairPoint[2] = 0;
            screenPairXY.Add(screenPairPoint);

            screenPairPoint = new double[3];
            screenPairPoint[0] = this.XSelMax + newXPos - oldPosX;
            screenPairPoint[1] = this.YSelMin + newYPos - oldPosY;
            screenPairPoint[2] = 0;
            screenPairXY.Add(screenPairPoint);
            screenPairXY.Add(screenPairPoint);

            screenPairPoint = new double[3];
            screenPairPoint[0] = this.XSelMax + newXPos - oldPosX;
            screenPairPoint[1] = this.YSelMax + newYPos - oldPosY;
            screenPairPoint[2] = 0;
            screenPairXY.Add(screenPairPoint);
            screenPairXY.Add(screenPairPoint);

            screenPairPoint = new double[3];
            screenPairPoint[0] = this.XSelMin + newXPos - oldPosX;
            screenPairPoint[1] = this.YSelMax + newYPos - oldPosY;
            screenPairPoint[2] = 0;
            screenPairXY.Add(screenPairPoint);
            screenPairXY.Add(screenPairPoint);
            screenPairXY.Add(screenPairXY[0]);

            // The outline is handed to the display and drawn through its cut-order path.
            this.displayWindow.Art3D.ScreenPolyLineSegments = screenPairXY;
            this.displayWindow.Art3D.ShowCutOrderPath = true;
            this.displayWindow.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Draws the rotated selection outline while dragging.
        /// </summary>
        private void DragRotateSelection(int windowX, int windowY)
        {
            MousePoint mousePoint;
            mousePoint.screenX = windowX;
            mousePoint.screenY = windowY;

            displayWindow.Art3D.Cursor =
                this.mRotateCursor;

            // The mouse position is converted to world units, and the same more-than-2-units test
            // as in EnableRotateSelection decides whether the preview updates.
            VectorPair tPair = this.displayWindow.Art3D.ConvertMouseCoordinates(mousePoint);

            double deltaX = tPair.xreal - windowX;
            double deltaY = tPair.yreal - windowY;

            if (((deltaX * deltaX) + (deltaY * deltaY)) > 4.0)
            {
                // The angle in radians from the centerpoint of the
                // selection, the original mouse down position and the
                // current mouse down position.
                rotationDelta = CydeDor.DPoint2D.AngleRadians(
                    new CydeDor.DPoint2D(mDragPointX, mDragPointY),
                    new CydeDor.DPoint2D(mRotationCenterX, mRotationCenterY),
                    new CydeDor.DPoint2D(tPair.xreal, tPair.yreal));

                // Shift rounds the angle to a multiple of PolarAngleIncrement degrees; with an
                // increment of 45, 0.9 rad is 51.6 degrees, 51.6 / 45 rounds to 1, giving 45
                // degrees or about 0.785 rad.
                if ((Control.ModifierKeys & Keys.Shift) != 0)
                {
                    // Snap to the nearest eight sides of rotation.
                    int tempDelta = (int)System.Math.Round(
                        rotationDelta * (180.0 / System.Math.PI)
                        / Globals.PolarAngleIncrement);
                    rotationDelta = System.Math.PI
                        * (Globals.PolarAngleIncrement * tempDelta) / 180.0;
                }

                List<double[]> screenPairXY = new List<double[]>();

                // Each stored corner is turned about the pivot by keeping its distance and adding
                // the delta to its angle; a corner at (1,0) around (0,0) with a delta of pi/2 ends
                // near (0,1).
                for (int i = 0; i < this.mRotationPoints.GetLength(0); ++i)
                {
                    double[] screenPairPoint = new double[3];

                    deltaX = mRotationPoints[i, 0] - mRotationCenterX;
                    deltaY = mRotationPoints[i, 1] - mRotationCenterY;

                    double tempDelta = rotationDelta
                        + System.Math.Atan2(deltaY, deltaX);

                    double len = System.Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

                    screenPairPoint[0] = mRotationCenterX + System.Math.Cos(tempDelta) * len;
                    screenPairPoint[1] = mRotationCenterY + System.Math.Sin(tempDelta) * len;
                    screenPairPoint[2] = 0.0;

                    screenPairXY.Add(screenPairPoint);
                }

                this.displayWindow.Art3D.ScreenPolyLineSegments = screenPairXY;
                this.displayWindow.Art3D.ShowCutOrderPath = true;
                this.displayWindow.Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Move the mouse up event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The mouse event.</param>
        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            // Releases are ignored while display updates are suspended.
            if (displayWindow.Art3D.SuspendDisplayUpdate) return;

            if (buttonSelect.Checked
                && !displayWindow.PanWindow
                && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Releasing after a refused move or rotate only ends the pause.
                if (IsPaused())
                {
                    OnPausedChanged(false);
                    return;
                }

                string strInput = string.Empty;

                // Marks the coordinates built below as screen positions for SelectPoint and
                // SelectPoints.
                msgText = Constants.PICK_POINT;

                mMouseMoveX = System.Convert.ToDouble(e.X);
                mMouseMoveY = System.Convert.ToDouble(e.Y);

                mLastMouseMoveX = mMouseMoveX;
                mLastMouseMoveY = mMouseMoveY;

                // A rotate drag is applied on release; a rotate mode with no drag stays active.
                if (RotateSelection)
                {
                    if (mIsDragging)
                    {
                        displayWindow.Art3D.Cursor = Cursors.Default;
                        mIsDragging = false;

                        // With the Ctrl key down the rotation is applied to a copy.
                        if (mIsKeyDown && ExCtrlKeyCode == (int)Keys.ControlKey)
                        {
                            // With Ctrl held, a COPYMOVE with zero offset is sent to the parent
                            // before the rotation command.
                            theDataBase.EnableMutipleUndo();
                            object[] parms = new object[1];
                            parms[0] = System.String.Format(Constants.COPYMOVE + " {0},{1},{2}",
                                0.0, 0.0, 0.0);
                            formCoreExecute.Invoke(MdiParent, parms);
                            theDataBase.DisableMutipleUndo();
                        }

                        ConcludeRotateSelection();
                    }
                }
                else
                {
                    // Releasing where the mouse went down is a click, so any move or copy mode is
                    // dropped and the release becomes a selection.
                    if ((mScreenMouseDownX == mMouseMoveX)
                        && (mScreenMouseDownY == mMouseMoveY))
                    {
                        MoveSelection = false;
                        CopySelection = false;
                    }

                    // A real drag in move or copy mode sends its command, and both modes are then
                    // cleared.
                    if (MoveSelection || CopySelection)
                    {
                        if (mIsDragging)
                        {
                            displayWindow.Art3D.Cursor = Cursors.Default;

                            ConcludeMoveSelectedEntities();
                            this.displayWindow.Art3D.snapFinder.Visible = true;
                        }

                        MoveSelection = false;
                        CopySelection = false;
                    }
                    else
                    {
                        // Performing a select
                        this.displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                        // A click builds SELECT_POINT x,y; a drag builds SELECT_POINTS
                        // x1,y1,x2,y2, for example 10,20,110,80 for a drag from (10,20) to
                        // (110,80).
                        if ((mScreenMouseDownX == mMouseMoveX)
                            && (mScreenMouseDownY == mMouseMoveY))
                        {
                            this.displayWindow.Art3D.DrawDragBox = false;
                            strInput = System.String.Format(
                                Constants.SELECT_POINT + " {0},{1}",
                                mScreenMouseDownX,
                                mScreenMouseDownY);
                        }
                        else
                        {
                            strInput = System.String.Format(
                                Constants.SELECT_POINTS + " {0},{1},{2},",
                                mScreenMouseDownX,
                                mScreenMouseDownY,
                                mMouseMoveX);
                            strInput = strInput + System.String.Format("{0}",
                                mMouseMoveY);
                        }

                        Execute(strInput);

                        // When a full refresh has taken longer than 500, pending display work is
                        // cancelled before the camera unfreezes.
                        if (this.displayWindow.Art3D.FullRefreshTime > 500.0)
                        {
                            this.displayWindow.Art3D.AllowDisable = false;
                            this.displayWindow.Art3D.CancelDisplayWorkerAndUpdateCritical();
                            this.displayWindow.Art3D.m_CurrentView.FreezeCameraOffDelayed();
                        }
                        else
                        {
                            this.displayWindow.Art3D.m_CurrentView.FreezeCameraOffDelayed();
                        }
                    }
                }

                // In touch mode select mode ends after every left release.
                if (ArtMessageBox.MessageBoxEx.useTouch)
                {
                    buttonSelect.Checked = false;
                }
            }
        }

        #endregion

        #region Move Operations Commands


        /// <summary>
        /// End movement of selected entities.
        /// </summary>
        private void ConcludeMoveSelectedEntities()
        {
            // The final target is computed like the drag preview, except that the relative snap
            // applies whenever ShouldSnapToThis holds.
            mIsDragging = false;

            MousePoint tPoint;
            tPoint.screenX = (float)mLastMouseMoveX;
            tPoint.screenY = (float)mLastMouseMoveY;

            // Convert the MousePoint's X and Y to real X and Y.
            VectorPair tPair = this.displayWindow.Art3D.ConvertMouseCoordinates(tPoint);
            newXPos = tPair.xreal;
            newYPos = tPair.yreal;
            newZPos = tPair.zreal;

            // If the display window is showing a frame, adjust for that.
            if (displayWindow.Art3D.snapFinder.FirstRelativeSnapPosition != null)
            {
                if (this.displayWindow.Art3D.snapFinder.ShouldSnapToThis)
                {
                    // Compensate for the fact that we're moving everything
                    // relative to a certain point.
                    double diffX = oldPosX - displayWindow.Art3D.snapFinder.FirstRelativeSnapPosition.X;
                    double diffY = oldPosY - displayWindow.Art3D.snapFinder.FirstRelativeSnapPosition.Y;
                    newXPos = displayWindow.Art3D.snapFinder.nearestPoint.X + diffX;
                    newYPos = displayWindow.Art3D.snapFinder.nearestPoint.Y + diffY;
                }
            }

            // Shift snaps the final target to polar directions exactly as the preview did, so the
            // result matches what was drawn.
            if ((Control.ModifierKeys & Keys.Shift) != 0) // Then the shift key has been pressed.
            {
                // Snap to the nearest eight sides of movement.
                CydeDor.DPoint2D res = CydeDor.DPoint2D.SnapToPolarCoordinates(
                    new CydeDor.DPoint2D(mDragPointX, mDragPointY),
                    new CydeDor.DPoint2D(newXPos, newYPos),
                    Globals.PolarAngleIncrement);
                newXPos = res.X;
                newYPos = res.Y;
            }

            // Display updates are suspended while the parent runs the command, and the command is
            // wrapped in the data base's undo calls.
            this.displayWindow.Art3D.SuspendDisplayUpdate = true;
            object[] parms = new object[1];

            theDataBase.EnableMutipleUndo();
            // Move mode sends EXMOVE DIST with the offset; any other state sends COPYMOVE. A drag
            // from (0,0) to (5,-2) sends 5,-2,0 when Z is unchanged.
            if (this.MoveSelection)
            {
                parms[0] = System.String.Format(Constants.EXMOVE + " DIST {0},{1},{2}",
                    newXPos - oldPosX, newYPos - oldPosY, newZPos - oldPosZ);
            }
            else
            {
                parms[0] = System.String.Format(Constants.COPYMOVE + " {0},{1},{2}",
                    newXPos - oldPosX, newYPos - oldPosY, newZPos - oldPosZ);
            }

            formCoreExecute.Invoke(MdiParent, parms);
            theDataBase.DisableMutipleUndo();

            // Turns display updates back on and clears the drag line and preview.
            this.displayWindow.Art3D.SuspendDisplayUpdate = false;
            this.displayWindow.Art3D.DrawDragLine = false;
            this.displayWindow.Art3D.ShowCutOrderPath = false;
            this.displayWindow.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Performs the actions to conclude rotation of selected entities.
        /// </summary>
        private void ConcludeRotateSelection()
        {
            // A zero delta, from a click or a drag shorter than the threshold, sends no rotation.
            if (rotationDelta != 0)
            {
                object[] parms = new Object[1];

                theDataBase.EnableMutipleUndo();
                // The command carries the pivot and the angle in degrees, so a delta of pi/4 is
                // sent as 45.
                parms[0] = System.String.Format(Constants.ENDROTATION
                + " {0},{1},{2}",
                this.mRotationCenterX,
                this.mRotationCenterY,
                (rotationDelta * 180.0 / System.Math.PI));

                formCoreExecute.Invoke(MdiParent, parms);
                theDataBase.DisableMutipleUndo();

                // The first five preview points replace the stored outline, so a later rotation
                // starts from the rotated rectangle; this needs a preview of at least five points.
                List<double[]> pairs = displayWindow.Art3D.ScreenPolyLineSegments;
                mRotationPoints[0, 0] = pairs[0][0];
                mRotationPoints[0, 1] = pairs[0][1];

                mRotationPoints[1, 0] = pairs[1][0];
                mRotationPoints[1, 1] = pairs[1][1];

                mRotationPoints[2, 0] = pairs[2][0];
                mRotationPoints[2, 1] = pairs[2][1];

                mRotationPoints[3, 0] = pairs[3][0];
                mRotationPoints[3, 1] = pairs[3][1];

                mRotationPoints[4, 0] = pairs[4][0];
                mRotationPoints[4, 1] = pairs[4][1];

                this.displayWindow.Art3D.ShowCutOrderPath = false;
                // The bounds and center are recomputed from the moved shapes.
                RefreshRotationBounds();
                this.displayWindow.Art3D.UpdateDisplay = true;
            }

            // Leaving rotate mode restores the menus and rotation handle.
            RotateSelection = false;

            this.displayWindow.Art3D.ScreenPolyLineSegments = null;
            this.displayWindow.Art3D.DrawDragLine = false;

            if (mIsDragging)
            {
                mIsDragging = false;
            }

            this.displayWindow.Art3D.m_CurrentView.FreezeCamera = false;
            this.displayWindow.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Computes the bounds and the center of all selected entities.
        /// </summary>
        private void RefreshRotationBounds()
        {
            // Combines bounds over every selected entity, whatever its worksheet, and sets all six
            // bounds plus the center; with nothing selected the values stay as they were. Bounds X
            // 2..10 give a center of 6.
            if (theDataBase != null)
            {
                Bounds bounds = null;

                foreach (Entity entity in theDataBase.Selection)
                {
                    if (bounds != null)
                        bounds = bounds.Combine(entity.Bounds);
                    else
                        bounds = new Bounds(entity.Bounds);
                }

                if (bounds != null)
                {
                    XSelMin = bounds.XMin;
                    XSelMax = bounds.XMax;
                    mSelectionCenterX = (XSelMin + XSelMax) / 2.0;

                    YSelMin = bounds.YMin;
                    YSelMax = bounds.YMax;
                    mSelectionCenterY = (YSelMin + YSelMax) / 2.0;

                    ZSelMin = bounds.ZMin;
                    ZSelMax = bounds.ZMax;
                    mSelectionCenterZ = (ZSelMin + ZSelMax) / 2.0;
                }
            }
        }

        /// <summary>
        /// Starts rotate selection mode when shapes are selected.
        /// </summary>
        /// <returns>True when rotate selection mode is active.</returns>
        private bool PrepareRotateSelection()
        {
            // Entering rotate mode needs a selection; the outline is taken from fresh bounds.
            if (!RotateSelection)
            {
                if (theDataBase != null && theDataBase.SelectedCount > 0)
                {
                    RefreshRotationBounds();

                    // Corners in the order (min,min), (min,max), (max,max), (max,min) and back to
                    // (min,min), closing the rectangle.
                    mRotationPoints = new double[5, 2];
                    mRotationPoints[0, 0] = XSelMin;
                    mRotationPoints[0, 1] = YSelMin;
                    mRotationPoints[1, 0] = XSelMin;
                    mRotationPoints[1, 1] = YSelMax;
                    mRotationPoints[2, 0] = XSelMax;
                    mRotationPoints[2, 1] = YSelMax;
                    mRotationPoints[3, 0] = XSelMax;
                    mRotationPoints[3, 1] = YSelMin;
                    mRotationPoints[4, 0] = XSelMin;
                    mRotationPoints[4, 1] = YSelMin;

                    // The setter stores the pivot as the drag start and freezes the camera.
                    RotateSelection = true;
                }
            }
            else
            {
                // Already rotating: the pivot is stored again as the drag start and the camera
                // frozen, without cancelling the rotation.
                displayWindow.Art3D.Store3DMouseStartCoordinates(
                    (float)mRotationCenterX, (float)mRotationCenterY, 0);
                displayWindow.Art3D.DrawDragLine = true;
                displayWindow.Art3D.m_CurrentView.FreezeCamera = true;
                displayWindow.Art3D.UpdateDisplay = true;
            }

            return RotateSelection;
        }
        #endregion
        #endregion

        /// <summary>
        /// Event handler for Shapes -> Negate Shape(s).
        /// </summary>
        public void negateShapesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The data base checks the selection and shows the given message when no shape may be
            // negated; valid selections are negated inside the undo calls.
            if (theDataBase.IsSelectionValidForOperation(
                                    EntityOperationType.Negate, true,
                                    "Cannot Negate Any Shape"))
            {
                this.theDataBase.EnableMutipleUndo();
                NegateSelected();
                theDataBase.DisableMutipleUndo();
                this.displayWindow.Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Selects all shapes.
        /// </summary>
        private void toolStripMenuItemSelectAll_Click(object sender, EventArgs e)
        {
            // Goes through Execute so menu, toolbar and command input share one path.
            Execute(Constants.SELECT_ALL);
        }

        /// <summary>
        /// Clears the current selection.
        /// </summary>
        private void toolStripMenuItemCancelSelect_Click(object sender, EventArgs e)
        {
            Execute(Constants.CLEAR_SELECTIONS);
        }

        /// <summary>
        /// Selects all shapes.
        /// </summary>
        private void toolStripButtonSelectAll_Click(object sender, EventArgs e)
        {
            Execute(Constants.SELECT_ALL);
        }

        /// <summary>
        /// Selects the shapes of the layers picked in the DynSelectByLayer dialog.
        /// </summary>
        private void selectLayersToolStripButton_Click(object sender, EventArgs e)
        {
            // Enters select mode and, when the dialog returns OK, selects the shapes on every
            // chosen layer.
            CheckSelectButton();

            DynSelectByLayer dynSelect = new DynSelectByLayer(theDataBase);
            if (dynSelect.ShowDialog() == DialogResult.OK)
            {
                ClearSelectedEntities();

                try
                {
                    // Layers are added one after another; an exception on any of them clears the
                    // whole selection, including layers already added.
                    foreach (string layerName in dynSelect.SelectedLayers)
                    {
                        theDataBase.SelectByLayer(layerName);
                    }

                    theDataBase.OnSelectionChangedForLayerListComboBox();
                }
                catch (System.InvalidOperationException ex)
                {
                    string msgText = String.Format(
                        "No entities found on layer " + Environment.NewLine + "{0}",
                        ex.Message);

                    MessageBoxEx.Show(msgText, "ArtuCam.NET", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                    ClearSelectedEntities();
                }

                RefreshSelection();
                displayWindow.Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Shows the dynamic layer manager.
        /// </summary>
        private void selectLayersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CallDynamicLayerManager(false);
        }

        /// <summary>
        /// Called when the user clicks on the Move to Another Layer
        /// toolstrip button. This method moves the selection to another
        /// layer using the DynMoveLayer dialog box to pick the destination
        /// layer.
        /// </summary>
        private void toolStripButtonMove_Click(object sender, EventArgs e)
        {
            // Opens the move-to-layer dialog with the layer shown in the combo box, after the data
            // base checks the selection.
            if (theDataBase != null
                && theDataBase.SelectedCount > 0)
            {
                if (theDataBase.IsSelectionValidForOperation(
                                    EntityOperationType.MoveToLayer, true,
                                    "Move to Another Layer"))
                {
                    DynMoveToLayer dynMove = new DynMoveToLayer(theDataBase,
                    comboBoxSelectedLayers.SelectedItem as string);

                    dynMove.ShowDialog();
                    dynMove.Dispose();
                }
            }
            else
            {
                MessageBoxEx.Show(
                    "No shapes are selected. Please select some " +
                    "shapes first.",
                    "Move to Another Layer",
                    MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// MenuItem version of toolStripButtonMove_Click
        /// </summary>
        private void toolStripMenuItemMoveShapes_Click(object sender, EventArgs e)
        {
            // Checks for a selection before delegating, showing a message when nothing is
            // selected.
            if (theDataBase != null
                && theDataBase.SelectedCount > 0)
            {
                toolStripButtonMove_Click(sender, e);
            }
            else
            {
                MessageBoxEx.Show(
                    "No shapes are selected. Please select some " +
                    "shapes first.",
                    "Move to Another Layer",
                    MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Edit Shape Properties.
        /// </summary>
        private void toolStripMenuItemProperties_Click(object sender, EventArgs e)
        {
            if (theDataBase != null
                && theDataBase.SelectedCount > 0)
            {
                // The properties dialog gets the form and the data base and is disposed after it
                // closes.
                DynEditProperties editProperties = new DynEditProperties(this, theDataBase);
                editProperties.ShowDialog();
                editProperties.Dispose();
            }
            else
            {
                MessageBoxEx.Show(
                    "No shapes are selected. Please select some " +
                    "shapes first.",
                    "Move to Another Layer",
                    MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Rotate Counter Clockwise.
        /// </summary>
        private void tsbRotCCW_Click(object sender, EventArgs e)
        {
            // Ignored while a worksheet rotation is still running.
            if (isRotating == true)
                return;

            RotateSheet(RotateSheetDirection.CCW);
        }

        /// <summary>
        /// Rotate Clockwise.
        /// </summary>
        private void tsbRotCW_Click(object sender, EventArgs e)
        {
            if (isRotating == true)
                return;

            RotateSheet(RotateSheetDirection.CW);
        }

        private void RotateSheet(RotateSheetDirection dir)
        {
            // Marks a rotation as running and disables the opposite button; the first test
            // compares with the enum's zero value.
            isRotating = true;
            if (dir == default(RotateSheetDirection))
            {
                this.tsbRotCW.Enabled = false;
            }
            else if (dir == RotateSheetDirection.CW)
            {
                this.tsbRotCCW.Enabled = false;
            }

            Execute("REDRAW");

            // The direction is passed to the worker as its argument; RunWorkerAsync throws if the
            // worker is still busy, which isRotating prevents.
            this.backgroundWorker1.RunWorkerAsync(dir);
        }

        private void backgroundWorker1_RunWorkerCompleted(
        object sender, RunWorkerCompletedEventArgs e)
        {
            // After the worker finishes, the display is redrawn and refreshed unless the work was
            // cancelled, and both buttons are enabled again.
            Execute("REDRAW");

            if (!e.Cancelled)
                Execute("REFRESH");

            isRotating = false;

            this.tsbRotCCW.Enabled = true;
            this.tsbRotCW.Enabled = true;
        }

        /// <summary>
        /// Empty handler kept for the ribbon page's Activated event.
        /// </summary>
        private void ribbonPage1_Activated(object sender, EventArgs e)
        {
        }

        private void page2_Activated(object sender, EventArgs e)
        {
        }

        #region QRibbon
        /// <summary>
        /// Ribbon items forward to the same handlers as the toolbar and menus.
        /// </summary>
        private void ribbonButton1_ItemActivate(object sender, QCompositeEventArgs e)
        {
            CheckSelect_Click(sender, e);
        }

        private void itemSelectAll_ItemActivate(object sender, QCompositeEventArgs e)
        {
            Execute(Constants.SELECT_ALL);
        }

        private void itemCancelSelect_ItemActivate(object sender, QCompositeEventArgs e)
        {
            Execute(Constants.CLEAR_SELECTIONS);
        }

        private void itemSelectByLayer_ItemActivate(object sender, QCompositeEventArgs e)
        {
            selectLayersToolStripButton_Click(sender, e);
        }

        private void itemLayerManager_ItemActivate(object sender, QCompositeEventArgs e)
        {
            selectLayersToolStripMenuItem_Click(sender, e);
        }
        #endregion

        #region ComboBox Event
        private void ComboBoxSelLayerList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The placeholder for several layers triggers nothing.
            string selectedItem = comboBoxSelectedLayers.Text;
            if (selectedItem == Constants.SELECT_MULTIPLE)
            {
                return;
            }

            // With no selection, picking a layer only makes it the default for new shapes.
            if (theDataBase.Selection.Count == 0)
            {
                theDataBase.CurrentDefaultLayer = selectedItem;
                return;
            }

            IList<string> selLayers = theDataBase.SelectionLayers;
            // Picking the layer that the whole selection is already on does nothing; otherwise the
            // move-to-layer dialog opens.
            if (selLayers.Count == 1)
            {
                if (selLayers[0] == selectedItem)
                {
                    return;
                }
            }

            toolStripButtonMove_Click(sender, e);
        }
        #endregion

        /// <summary>
        /// Calls the main form with the mode switched off.
        /// </summary>
        private void selMulti_Click(object sender, EventArgs e)
        {
            // Calls the parent's SetPathEditMode with false.
            object[] parms;
            parms = new object[] { false };
            formCoreSetEditMode.Invoke(MdiParent, parms);
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the worksheet events before releasing resources.
            DetachFromWorksheets();
            // The cursors built in the constructor are disposed and their fields cleared.
            if (mMoveCursor != null)
            {
                mMoveCursor.Dispose();
                mMoveCursor = null;
            }
            if (mRotateCursor != null)
            {
                mRotateCursor.Dispose();
                mRotateCursor = null;
            }
            if (mCopyCursor != null)
            {
                mCopyCursor.Dispose();
                mCopyCursor = null;
            }
            if (mAddToSelection != null)
            {
                mAddToSelection.Dispose();
                mAddToSelection = null;
            }
            // Disposes the data base the form holds, including one passed in through SetDataBase.
            if (theDataBase != null)
            {
                theDataBase.Dispose();
                theDataBase = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
