/*
 * Runs manual nesting of parts on a sheet inside an MDI host. It switches a manual-nesting mode on
 * and off, keeps a spacing gap in step between two input boxes and the current nesting template,
 * and runs directional nudging on a BackgroundWorker. The form reaches its host through MethodInfo
 * handles that it looks up by reflection on MdiParent when it loads. One of those handles also
 * supplies the FormDisplay whose Art3D view takes cursors, key handlers and drag state. Anything
 * touching displayForm or the cached handles depends on OnFormLoad having run first. Templates are
 * loaded lazily into strategyMap and saved when the MDI parent closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using CaldaRen;
using SettingsData;
using CydeDor;
using Microsoft.DirectX;
using System.Reflection;
using RalbeTec;
using DataTools;
using ToolShop;
using System.IO;
using System.ComponentModel; 
using ArtDataSet;
using ArtDisplay;
using ArtSelect;
using ArtMessageBox;
using Qios.DevSuite.Components;
using Qios.DevSuite.Components.Ribbon;
namespace ArtNesting
{
    public partial class FormNesting : Form
    {
        #region Private Members
        /// <summary>
        /// Handles to public instance methods of the MDI parent, filled by CacheMdiMethods and
        /// invoked with MdiParent as the target; each stays null until the form has loaded.
        /// </summary>
        private MethodInfo mdiPrepareMethod;
        private MethodInfo mdiStartMethod;
        private MethodInfo mdiRibbonInitMethod;
        private MethodInfo mdiStopMethod;
        private MethodInfo NestStartedMethod;
        private MethodInfo buttonCheckedMethod;
        private MethodInfo mdiCloseMethod;
        private MethodInfo ResetFlagMethod;
        private MethodInfo ClearTextMethod;
        private MethodInfo mdiGetDisplayMethod;
        private MethodInfo mdiSelectionMethod;
        private MethodInfo mdiCancelMethod;
        private MethodInfo SetEnabledMethod;
        /// <summary>
        /// Passed to every SheetNester the worker creates; its Count decides in
        /// OnNestingStateChanged whether manual nesting may stay switched on.
        /// </summary>
        private ArtTSDataBase dataBase;
        private NestingStrategyMap strategyMap;
        private FormDisplay displayForm;
        private List<Entity> entities;
        private List<double[]> screenPolylines;
        private ToolStripLabel statusLabel;
        /// <summary>
        /// Set true when a key with the Shift modifier is pressed in OnNestKeyDown, and cleared on
        /// any key release and whenever manual nesting is switched off.
        /// </summary>
        private bool isNestingActive;
        private bool isDisplayPaused;
        private Vector3 centerPoint3D;
        private Vector3 dragPoint;
        private DPoint2D centerPoint2D;
        private DPoint2D dragCurrentPoint;
        private bool copySelectionFlag;
        private bool isMovingSelection;
        private bool isDragging;
        private bool isCopyArmed;
        /// <summary>
        /// KeyValue of the last key pressed while nestButton is checked; 0 means no key is held.
        /// </summary>
        private int armedKeyCode;
        private Cursor rotateCursor;
        private Cursor copyCursor;
        private Cursor DragCursor;
        private bool isDragLineShown;
        private double dragOffset;
        private bool isCursorOverridden;
        private Cursor MoveCursor;
        private string currentTemplateName;
        private bool isFirstRun = true;
        private bool isLoaded;
        private BackgroundWorker nestWorker;
        private Cursor ResizeCursor;
        private bool cancelled;
        private double dragStartX;
        private double dragStartY;
        private double dragEndX;
        private double dragEndY;
        /// <summary>
        /// Cursor saved by SetCursorOverride(true) and put back by SetCursorOverride(false).
        /// </summary>
        private Cursor previousCursor = Cursor.Current;
        private List<int> assignedMaterialIds;
        private List<int> pendingEntityIds;
        private Dictionary<string, Dictionary<double, List<Entity>>> entitiesByMaterial;
        private string lastMaterialName;
        private double lastMaterialThickness;
        private List<int> addedSheets = new List<int>();
        private int nestCount;
        #endregion


        #region "Constructors"
        public FormNesting() : base() {
            this.InitializeComponent();

            // Progress and cancellation are enabled because the worker itself is handed to the
            // SheetNester nudge methods.
            this.nestWorker = new BackgroundWorker();
            this.nestWorker.WorkerReportsProgress = true;
            this.nestWorker.WorkerSupportsCancellation = true;
            this.nestWorker.DoWork += new DoWorkEventHandler((sender, e) => {
                var worker = (BackgroundWorker)sender;
                // The argument must be a NestJob; any other object makes this cast throw inside
                // DoWork.
                var w = (NestJob)e.Argument;

                NestDirection dir = w.Direction;
                e.Cancel = false;

                // A fresh SheetNester is built for each run with the gap read at that moment, and
                // the using block disposes it even if a nudge throws.
                using (var bumpCls = new SheetNester(this.dataBase, this.GetGapFromTextBox()))
                {
                if (!worker.CancellationPending)
                {
                    // Left and Right moves collect Y-band segments, while Up and Down collect
                    // X-band segments; any direction other than Left, Right or Up is treated as
                    // Down below.
                    if (dir == NestDirection.Left || dir == NestDirection.Right) bumpCls.CollectYBandSegments();
                    else bumpCls.CollectXBandSegments();

                    if (!worker.CancellationPending)
                    {
                        if (dir == NestDirection.Left)
                        {
                            bumpCls.NudgeLeftAsync(worker, w.ShowResult);
                        }
                        else if (dir == NestDirection.Right)
                        {
                            bumpCls.NudgeRightAsync(worker, w.ShowResult);
                        }
                        else if (dir == NestDirection.Up)
                        {
                            bumpCls.NudgeUpAsync(worker, w.ShowResult);
                        }                                
                        else                       
                        {
                            bumpCls.NudgeDownAsync(worker, w.ShowResult);
                        }

                        // Cancellation is checked before collecting, between collecting and
                        // nudging, and after nudging; a pending request at any of these points
                        // sets e.Cancel so that OnNestingCompleted receives a cancelled result.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    e.Cancel = true;
                }
                }
            });
            nestWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnNestingCompleted);

            this.rotateCursor = null;
            this.MoveCursor = null;
            this.ResizeCursor = null;
            this.copyCursor = null;
            this.DragCursor = null;
            this.isCursorOverridden = false;
            this.isDragLineShown = false;
            this.isCopyArmed = false;
            this.armedKeyCode = 0;
            // LoadCursorFromFile needs a file path, so the resource bytes are written to a
            // temporary file, loaded and then deleted.
            IntPtr hWnd = IntPtr.Zero;

            try
            {
                string name = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllBytes(name, AppImageAssets.ke());
                hWnd = Win32.LoadCursorFromFile(name);
                System.IO.File.Delete(name);
                if (hWnd.Equals(IntPtr.Zero) == false)
                {
                    this.ResizeCursor = new Cursor(hWnd);
                }
            }
            finally
            {
                // If loading gave a zero handle or threw, ResizeCursor falls back to WaitCursor;
                // having no catch, an exception still leaves the constructor.
                if (this.ResizeCursor == null) { this.ResizeCursor = Cursors.WaitCursor; }
            }

            // The rotate, drag and copy cursors are built from embedded cursor resources read
            // through memory streams.
            using (System.IO.MemoryStream myMemStream = new System.IO.MemoryStream(ArtSelect.Properties.Resources.RotateCursor))
            {
                if (myMemStream != null)
                {
                    this.rotateCursor = new Cursor(myMemStream);
                }
            }

            using (System.IO.MemoryStream myMemStream = new System.IO.MemoryStream(ArtSelect.Properties.Resources.AddToSelectionCursor))
            {
                if (myMemStream != null)
                {
                    this.DragCursor = new Cursor(myMemStream);
                }
            }

            using (System.IO.MemoryStream myMemStream = new System.IO.MemoryStream(ArtSelect.Properties.Resources.CopySelectionCursor))
            {
                if (myMemStream != null)
                {
                    this.copyCursor = new Cursor(myMemStream);
                }
            }

            // The padlock bitmap becomes MoveCursor: a copy has the colour (0,128,128) made
            // transparent and is turned into an icon handle, and the original bitmap is disposed
            // in the finally block; MoveCursor stays null if the resource is null.
            System.Drawing.Bitmap padLock = ArtSelect.Properties.Resources.PadlockCursor;
            try
            {
                if (padLock != null)
                {
                    System.Drawing.Color transparent = System.Drawing.Color.FromArgb(0, 128, 128);
                    System.Drawing.Bitmap padLockTransparent = new System.Drawing.Bitmap(padLock);
                    padLockTransparent.MakeTransparent(transparent);
                    IntPtr ptr = padLockTransparent.GetHicon();
                    this.MoveCursor = new Cursor(ptr);
                }
            }
            finally
            {
                if (padLock != null)
                {
                    padLock.Dispose();
                }
            }

            // Subscribed in the constructor, so sheet rotations reach the form even before it
            // loads.
            Globals.WorksheetManager.SheetPropertiesChanged += new EventHandler<SheetEventArgs>(OnSheetPropertiesChanged);
        }

        #endregion


        #region FormNesting Properties

        private void SetStrategyMap(NestingStrategyMap value)
        {
            this.strategyMap = value;
        }

        /// <summary>
        /// Loads lazily; if the loader returns null, the field stays null and the next call tries
        /// to load again.
        /// </summary>
        private NestingStrategyMap GetStrategyMap()
        {
            if (this.strategyMap == null)
            {
                this.strategyMap = LoadStrategyMap();
            }

            return this.strategyMap;
        }

        private List<Entity> GetEntities()
        {
            return this.entities;
        }

        private void SetEntities(List<Entity> value)
        {
            this.entities = value;
        }

        private List<double[]> GetScreenPolylines()
        {
            return this.screenPolylines;
        }

        private void SetScreenPolylines(List<double[]> value)
        {
            this.screenPolylines = value;
        }

        private bool IsNestingActive()
        {
            return this.isNestingActive;
        }

        private void SetNestingActive(bool value)
        {
            this.isNestingActive = value;
        }

        private bool IsNestingEnabled()
        {
            return this.manualNestButton.Checked;
        }

        /// <summary>
        /// Keeps the ribbon button, the menu item and the global manual-nesting flag equal.
        /// </summary>
        private void SetNestingEnabled(bool value)
        {
            this.manualNestButton.Checked = value;
            this.manualNestItem.Checked = value;
            SettingsData.Globals.IsManualNesting = value;
        }

        internal FormDisplay GetDisplayForm()
        {
            return this.displayForm;
        }

        private bool IsDisplayPaused()
        {
            return this.isDisplayPaused;
        }

        private void SetDisplayPaused(bool value)
        {
            this.isDisplayPaused = value;
        }

        /// <summary>
        /// Switching on saves the current Art3D cursor before showing MoveCursor, so two calls with
        /// true in a row would save MoveCursor itself; pair each true with a false.
        /// </summary>
        private void SetCursorOverride(bool value)
        {
            this.isCursorOverridden = value;
            if (this.isCursorOverridden)
            {
                this.previousCursor = this.displayForm.Art3D.Cursor;

                this.displayForm.Art3D.Cursor = this.MoveCursor;
            }
            else
            {
                this.displayForm.Art3D.Cursor = this.previousCursor;
            }
        }

        private bool IsCursorOverridden()
        {
            return this.isCursorOverridden;
        }

        /// <summary>
        /// Converted through Units.FromUnitString, and SetGapTextBox formats with Units.GetString,
        /// so both directions use the same unit handling.
        /// </summary>
        private double GetGapFromTextBox()
        {
            return SettingsData.Units.FromUnitString(this.fallbackInputBox.Text);
        }

        private void SetGapTextBox(double value)
        {
            this.fallbackInputBox.Text = SettingsData.Units.GetString(value);
        }

        private bool IsMovingSelection()
        {
            return this.isMovingSelection;
        }

        /// <summary>
        /// Shows SizeAll while moving and Default otherwise; the earlier cursor is not restored.
        /// </summary>
        private void SetMovingSelection(bool value)
        {
            this.isMovingSelection = value;
            if (value)
            {
                this.displayForm.Art3D.Cursor = Cursors.SizeAll;
            }
            else
            {
                this.displayForm.Art3D.Cursor = Cursors.Default;
            }
        }

        public bool CopySelection
        {
            get { return this.copySelectionFlag; }
            set { this.copySelectionFlag = value; }
        }

        private bool IsDragging()
        {
            return this.isDragging;
        }

        /// <summary>
        /// Works only on transitions. Entering a drag stores centerPoint2D as the 3D mouse start,
        /// turns the drag line on and freezes the camera. Leaving clears the screen polyline
        /// segments and the drag line, resets the shown flag and unfreezes the camera. The rotation
        /// handle is hidden whenever value is true.
        /// </summary>
        private void SetDragging(bool value)
        {
            this.displayForm.Art3D.ShowRotationHandle = !value;
            if (value)
            {
                if (!this.isDragging)
                {
                    this.displayForm.Art3D.Store3DMouseStartCoordinates((float)this.centerPoint2D.X, (float)this.centerPoint2D.Y, 0f);
                    this.displayForm.Art3D.DrawDragLine = true;
                    this.displayForm.Art3D.m_CurrentView.FreezeCamera = true;
                    this.displayForm.Art3D.UpdateDisplay = true;
                }
            }
            else
            {
                if (this.isDragging)
                {
                    this.displayForm.Art3D.ScreenPolyLineSegments = null;
                    this.displayForm.Art3D.DrawDragLine = false;
                    if (this.IsDragLineShown())
                    {
                        this.SetDragLineShown(false);
                    }
                    this.displayForm.Art3D.m_CurrentView.FreezeCamera = false;

                    this.displayForm.Art3D.UpdateDisplay = true;
                }
            }
            this.isDragging = value;
        }

        private bool IsDragLineShown()
        {
            return this.isDragLineShown;
        }

        private void SetDragLineShown(bool value)
        {
            this.isDragLineShown = value;
        }
        #endregion

        #region FormNesting Events

        /// <summary>
        /// CacheMdiMethods must run before the ribbon-init handle is invoked and before anything
        /// uses displayForm, because it fills both.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            this.nestButton.Tag = this;
            this.CacheMdiMethods();
            this.ShowToolStrip();
            object[] RibbonData = new object[] { this.ribbon };
            this.mdiRibbonInitMethod.Invoke(this.MdiParent, RibbonData);
            this.LoadGapFromTemplate();
            this.Execute("A");
            StrategyEditorForm.AddSavedHandler(new EventHandler(this.OnTemplatesChanged));
            // Templates are saved when the host closes, through GetStrategyMap, which may load
            // them first if they were never read.
            this.MdiParent.FormClosing += new FormClosingEventHandler((v, z) => { SaveTemplates(this.GetStrategyMap()); });
            // Sheet number, material, deletion and property changes on the worksheet manager all
            // route to UpdateRailCutEnabled.
            Globals.WorksheetManager.CurrentSheetNumberChanged += new EventHandler(this.UpdateRailCutEnabled);
            Globals.WorksheetManager.CurrentWorksheetMaterialChanged += new EventHandler(this.UpdateRailCutEnabled);
            Globals.WorksheetManager.CurrentWorksheetDeleted += new EventHandler(this.UpdateRailCutEnabled);
            Globals.WorksheetManager.SheetPropertiesChanged += new EventHandler<SheetEventArgs>(this.UpdateRailCutEnabled);
        }

        private void OnTemplatesChanged(object sender, EventArgs e)
        {
            this.LoadGapFromTemplate();
        }

        /// <summary>
        /// The gap falls back to 0 when no template map exists or the map has no current strategy.
        /// </summary>
        private void LoadGapFromTemplate()
        {
            NestingStrategyMap map = SettingsData.AllTemplates.LoadNestingTemplates();
            if (map == null)
            {
                this.SetGapTextBox(0.0);
            }
            else
            {
                SearchStrategy currentStrategy = map.CurrentStrategy;
                this.SetGapTextBox((currentStrategy == null) ? 0.0 : currentStrategy.Gap);
            }
        }

        /// <summary>
        /// Writes the parsed gap into the CurrentStrategy of a map loaded afresh from the
        /// templates; a null map or null current strategy leaves everything unchanged.
        /// </summary>
        private void SaveGapToTemplate()
        {
            NestingStrategyMap map = SettingsData.AllTemplates.LoadNestingTemplates();
            if (map != null)
            {
                SearchStrategy currentStrategy = map.CurrentStrategy;
                if (currentStrategy == null)
                {
                }
                else
                {
                    currentStrategy.Gap = this.GetGapFromTextBox();
                }
            }
        }

        /// <summary>
        /// Both command buttons issue the same command string.
        /// </summary>
        private void OnFirstCommandClick(object sender, EventArgs e)
        {
            object ret = this.Execute("@LpNestAdvanced");
        }

        private void OnSecondCommandClick(object sender, EventArgs e)
        {
            object ret = this.Execute("@LpNestAdvanced");
        }

        /// <summary>
        /// Runs when manual nesting is toggled. With an empty database (Count 0), it forces the
        /// button, the menu item and the global flag off. Otherwise, mouse editing is enabled when
        /// the display is not paused, and a running display update is cancelled when
        /// FullRefreshTime exceeds 500.
        /// </summary>
        private void OnNestingStateChanged(object sender, EventArgs e)
        {

            if (this.dataBase.Count > 0)
            {
                if (!this.IsDisplayPaused() && this.manualNestButton.Checked)
                {
                    this.EnableMouseEditing();
                    if (this.displayForm.Art3D.FullRefreshTime > 500.0) this.displayForm.Art3D.CancelDisplayWorkerAndUpdateCritical();
                }

                // The gap boxes can be edited only while manual nesting is on.
                this.fallbackInputBox.Enabled = this.manualNestButton.Checked;
                this.ribbonInputBox.Enabled = this.manualNestButton.Checked;

                // Switching on hooks the key handlers, sets the context-menu texts and commands,
                // and runs the start command. Switching off cancels the nudge worker, unhooks the
                // handlers by delegate equality, clears the active flag and activates selection on
                // the host.
                if (this.IsNestingEnabled())
                {
                    this.displayForm.Art3D.KeyDown += new KeyEventHandler(OnNestKeyDown);
                    this.displayForm.Art3D.KeyUp += new KeyEventHandler(OnNestKeyUp);
                    SettingsData.Globals.ContextMenuFinishText = "Pause/Finish Nesting";
                    SettingsData.Globals.ContextMenuFinishCommand = "finish nesting";
                    SettingsData.Globals.ContextMenuCancelText = "Cancel Command";
                    SettingsData.Globals.ContextMenuCancelCommand = "Cancel";
                    object ret = this.Execute("@LpStartNest");
                }
                else
                {
                    this.CancelWrkrBumpNest();
                    this.displayForm.Art3D.KeyDown -= new KeyEventHandler(OnNestKeyDown);
                    this.displayForm.Art3D.KeyUp -= new KeyEventHandler(OnNestKeyUp);
                    this.SetNestingActive(false);
                    SettingsData.Globals.ActivateSelect.Invoke(this.MdiParent, null);
                }
            }
            else
            {
                this.manualNestButton.Checked = false;
                this.manualNestItem.Checked = false;
                SettingsData.Globals.IsManualNesting = false;
            }

            // The menu item mirrors the button in both branches.
            this.manualNestMenuItem.Checked = this.manualNestButton.Checked;
        }

        private void OnGapKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.ValidateInput(sender);
            }
        }

        private void OnGapEnter(object sender, EventArgs e)
        {
            this.ValidateInput(sender);
        }

        /// <summary>
        /// Reads the ribbon box whatever the sender is. Unparsable text, a negative value and NaN
        /// are all rejected: "-1" cancels, "2.5" passes, and "NaN" parses but fails the IsNaN test,
        /// since NaN &lt; 0 is false.
        /// </summary>
        private void ValidateGapInput(object sender, CancelEventArgs e)
        {
            double gap;
            e.Cancel = !double.TryParse(this.ribbonInputBox.InputBox.Text, out gap) || gap < 0.0 || double.IsNaN(gap);
            if (e.Cancel)
            {
                // Both boxes are flagged with the same message so the error shows wherever the
                // user is looking.
                this.errorProvider.SetError(this.fallbackInputBox.Control, StringTable.hc(-939650570));
                this.errorProvider.SetError(this.ribbonInputBox.InputBox, StringTable.hc(-939650570));
            }
        }

        /// <summary>
        /// Copies the edited text to the other box, clears both error marks, then pushes the gap
        /// into the current template.
        /// </summary>
        private void OnGapInputChanged(object sender, EventArgs e)
        {
            if (sender == this.ribbonInputBox.InputBox)
            {
                this.fallbackInputBox.Text = this.ribbonInputBox.InputBox.Text;
            }
            else
            {
                this.ribbonInputBox.InputBox.Text = this.fallbackInputBox.Text;
            }
            this.errorProvider.SetError(this.fallbackInputBox.Control, string.Empty);
            this.errorProvider.SetError(this.ribbonInputBox.InputBox, string.Empty);
            this.SaveGapToTemplate();
        }

        /// <summary>
        /// Undo changes are ignored. A counter-clockwise rotation passes false, a clockwise one
        /// passes true, and any other change type does nothing.
        /// </summary>
        private void OnSheetPropertiesChanged(object sender, SheetEventArgs e)
        {
            if (e.IsUndo)
            {
                return;
            }
            switch (e.ChangeType)
            {
                case Material.ChangeType.RotateCounterClockwise:
                    this.RotateSheetEntities(false);
                    break;
                case Material.ChangeType.RotateClockwise:
                    this.RotateSheetEntities(true);
                    break;
            }
        }

        /// <summary>
        /// Each handle is found by name among public instance methods of the host's runtime type;
        /// GetMethod returns null for a missing name, and invoking that null handle later would
        /// throw.
        /// </summary>
        private void CacheMdiMethods()
        {
            Type mdiType = this.MdiParent.GetType();
            this.mdiPrepareMethod = mdiType.GetMethod(StringTable.hc(-939650544), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.mdiStartMethod = mdiType.GetMethod(StringTable.hc(-939650502), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.mdiRibbonInitMethod = mdiType.GetMethod(StringTable.hc(-939650490), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.mdiStopMethod = mdiType.GetMethod(StringTable.hc(-939650476), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.NestStartedMethod = mdiType.GetMethod(StringTable.hc(-939650442), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.buttonCheckedMethod = mdiType.GetMethod(StringTable.hc(-939650424), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.mdiCloseMethod = mdiType.GetMethod(StringTable.hc(-939650411), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.ResetFlagMethod = mdiType.GetMethod(StringTable.hc(-939650371), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.ClearTextMethod = mdiType.GetMethod(StringTable.hc(-939650361), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.mdiGetDisplayMethod = mdiType.GetMethod(StringTable.hc(-939650352), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            // The display form is fetched at once by invoking the host with a single string
            // argument, and the result is cast to FormDisplay.
            this.displayForm = (FormDisplay)this.mdiGetDisplayMethod.Invoke(this.MdiParent, new object[] { StringTable.hc(-939650310) });
            this.mdiSelectionMethod = mdiType.GetMethod(StringTable.hc(-939650319), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.mdiCancelMethod = mdiType.GetMethod(StringTable.hc(-939650269), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            this.SetEnabledMethod = mdiType.GetMethod(StringTable.hc(-939650219), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
        }

        /// <summary>
        /// Acts only while nestButton is checked. Any key arms copying, and a Shift modifier marks
        /// nesting active. Ctrl while moving with the drag line shown switches to the copy cursor
        /// and sets CopySelection. The Shift key alone, while neither moving nor dragging, sends
        /// "Break" to the host and shows DragCursor.
        /// </summary>
        private void OnNestKeyDown(object sender, KeyEventArgs e)
        {
            if (this.nestButton.Checked)
            {
                this.isCopyArmed = true;
                if (e.Shift)
                {
                    this.SetNestingActive(true);
                }
                this.armedKeyCode = e.KeyValue;
                if (this.IsMovingSelection())
                {
                    if (this.IsDragLineShown() && this.armedKeyCode == (int)Keys.ControlKey)
                    {
                        this.displayForm.Art3D.Cursor = this.copyCursor;
                        this.CopySelection = true;
                    }
                }
                if (this.IsDragging() && this.IsDragLineShown() && this.armedKeyCode == (int)Keys.ControlKey)
                {
                    this.CopySelection = true;
                }
                if (this.armedKeyCode == (int)Keys.ShiftKey && !(this.IsMovingSelection()) && !(this.IsDragging()))
                {
                    this.NestStartedMethod.Invoke(this.MdiParent, new object[] { "Break" });
                    this.displayForm.Art3D.Cursor = this.DragCursor;
                }
            }
        }

        /// <summary>
        /// Acts only while nestButton is checked; any release disarms copying, clears the active
        /// flag and resets armedKeyCode to 0.
        /// </summary>
        private void OnNestKeyUp(object sender, KeyEventArgs e)
        {
            if (this.nestButton.Checked)
            {
                this.isCopyArmed = false;
                this.SetNestingActive(false);
                this.armedKeyCode = 0;

                // Releasing Ctrl during a copy with the drag line shown returns the cursor to
                // SizeAll and ends the copy.
                if (this.CopySelection)
                {
                    if (this.IsDragLineShown() && e.KeyValue == (int)Keys.ControlKey)
                    {
                        this.displayForm.Art3D.Cursor = Cursors.SizeAll;
                        this.CopySelection = false;
                    }
                }

                if (this.IsDragging() && this.IsDragLineShown() && this.armedKeyCode == (int)Keys.ControlKey)
                {
                    this.CopySelection = false;
                }

                // Releasing Shift while idle, with no copy under way, restores the default cursor
                // and sends "Break" to the host again.
                if (e.KeyValue == (int)Keys.ShiftKey && !(this.IsMovingSelection()) && !this.CopySelection && !(this.IsDragging()))
                {
                    this.displayForm.Art3D.Cursor = Cursors.Default;
                    this.NestStartedMethod.Invoke(this.MdiParent, new object[] { "Break" });
                }
            }
        }

        /// <summary>
        /// Returns the template names in the enumeration order of Strategies, or an empty list when
        /// no map could be obtained.
        /// </summary>
        public IList<string> GetNestingTemplates()
        {
            List<string> names = new List<string>();
            NestingStrategyMap map = this.GetStrategyMap();
            if (map == null)
            {
                return names;
            }
            foreach (KeyValuePair<string, SearchStrategy> kv in map.Strategies)
            {
                names.Add(kv.Key);
            }
            return names;
        }

        /// <summary>
        /// A successful load returns the loader's result directly, which may be null, without
        /// adding a default strategy. An exception yields an empty map instead. A missing file
        /// passes silently, while any other error shows a message naming the NestTempMan.xml path.
        /// </summary>
        private static NestingStrategyMap LoadStrategyMap()
        {
            NestingStrategyMap strategies = null;
            try
            {
                return SettingsData.AllTemplates.LoadNestingTemplates();
            }
            catch (Exception e)
            {
                strategies = new NestingStrategyMap();
                if (e is FileNotFoundException)
                {
                }
                else
                {
                    ArtMessageBox.MessageBoxEx.Show("Unable to read Template file." + Environment.NewLine + SettingsData.Globals.GetFullPath("NestTempMan.xml") + Environment.NewLine + "An 'XML Schema error' occurs when using an old template." + Environment.NewLine + Environment.NewLine + "Exception: " + e.GetType().ToString() + " - " + e.Message, StringTable.hc(-939649998), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            // Reached only after a load failure, so the empty replacement map always gets a
            // default SearchStrategy as its current strategy.
            if ((strategies != null) && (strategies.CurrentStrategy == null))
            {
                strategies.CurrentStrategy = new SearchStrategy();
            }
            return strategies;
        }
        #endregion
    }
}
