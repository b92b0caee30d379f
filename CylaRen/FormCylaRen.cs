/*
 * Runs a touch-oriented editing and machine front end as a child of the parent window. It reaches
 * parent features through reflected methods and through command strings sent via
 * SettingsData.Globals.Execute. The Load handler calls InitialiseFormDisplay first, because that
 * fetches the 3D display and hooks its mouse events; it then creates the controller, UAC and
 * docked panels and registers the tool strips. A press in the 3D view goes to drag zoom, get-info
 * or origin jogging, and otherwise becomes a SELECT or USER command. Selection helpers filter
 * entities by bounds, DrawMeshes draws the bit, markers, table and stock each frame, and a timer
 * works through queued camera targets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using ArtMessageBox;
using ArtControlLibrary.DisplayComponent.DXDisplay;

using DataTools;
using SettingsData;
using CydeDor;
using ArtDataSet;
using ArtDisplay;
using ArtTouch;
using ArtTransform;
using ArtControlLibrary;
using Material = Microsoft.DirectX.Direct3D.Material;
using Font = System.Drawing.Font;

namespace CylaRen
{
	public partial class FormCylaRen : System.Windows.Forms.Form, ICylaRen
	{
        /// <summary>
        /// The most recently constructed instance, assigned before InitializeComponent runs.
        /// </summary>
        static public FormCylaRen I = null;
        /// <summary>
        /// Starts as an empty database. SetDataBase replaces it, and the selection, counting and
        /// get-info code all read whichever instance this field holds when they run.
        /// </summary>
        public ArtDataSet.ArtTSDataBase dataSet = new ArtDataSet.ArtTSDataBase();

        /// <summary>
        /// Null until InitialiseController runs from the Load handler. DrawMeshes reads its tool
        /// head, settings and selected cell. The MouseDown and MouseUp handlers use it to jog X and
        /// Y while the origin panel is visible.
        /// </summary>
        public MachController Controller;

        /// <summary>
        /// Both mode properties follow the same pattern. Setting true cancels every mode, publishes
        /// context-menu texts through the shared globals and changes the cursor. Setting false
        /// undoes the cursor and camera changes only when the mode was on, so cancelling an idle
        /// mode has no side effects.
        /// </summary>
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Description("Drag and Zoom.")]
        [System.ComponentModel.Category("View")]
        public bool usingDragZoom
        {
            get
            {
                return this.m_usingDragZoom;
            }
            // Turning the mode on first cancels every mode, including this one, so only one mouse
            // mode is active at a time.
            set
            {
                if (value)
                {
                    // CancelAllFunctions goes through both setters with false while
                    // m_usingDragZoom still holds its old value. If drag zoom was already on, its
                    // cursor and smooth camera are restored first and then set again by the lines
                    // that follow.
                    this.CancelAllFunctions();
                    // The finish command is cleared and only the cancel command gets a value.
                    // These globals are shared, so whichever mode was entered last decides what
                    // the context menu shows.
                    SettingsData.Globals.ContextMenuFinishText = "Stop Zooming";
                    SettingsData.Globals.ContextMenuFinishCommand = null;
                    SettingsData.Globals.ContextMenuCancelCommand = "STOP ZOOMING";

                    // m_DragCursor is built from an image in the Load handler. Until then the
                    // field is null.
                    this.display.Art3D.Cursor = this.m_DragCursor;

                    // Smooth camera is paused while zooming, so each REGEN/CENTRE step is applied
                    // at once.
                    this.display.Art3D.m_CurrentView.PauseSmoothCamera = true;
                }
                else if (this.m_usingDragZoom)
                {
                    // Leaving the mode resets only the finish text and command. The cancel command
                    // set on entry keeps its value.
                    SettingsData.Globals.ContextMenuFinishText = "Stop Zooming";
                    SettingsData.Globals.ContextMenuFinishCommand = null;
                    this.display.Art3D.Cursor = Cursors.Default;
                    this.display.Art3D.m_CurrentView.PauseSmoothCamera = false;

                }
                // The field is written last, so the branches above compare the new value with the
                // previous state.
                this.m_usingDragZoom = value;
            }
        }

        [System.ComponentModel.Category("View")]
        [System.ComponentModel.Description("Find information on a toolpath")]
        [System.ComponentModel.Bindable(true)]
        public bool usingGetInfo
        {
            get
            {
                return this.m_usingGetInfo;
            }
            set
            {
                // Turning get-info on cancels the other mouse modes first and shows the help
                // cursor.
                if (value)
                {
                    // Cancelling first turns off drag zoom through its setter, which restores the
                    // default cursor and resumes the smooth camera before the help cursor is set.
                    this.CancelAllFunctions();
                    SettingsData.Globals.ContextMenuFinishText = "Stop Zooming";
                    SettingsData.Globals.ContextMenuFinishCommand = null;
                    SettingsData.Globals.ContextMenuCancelCommand = "STOP ZOOMING";

                    this.display.Art3D.Cursor = System.Windows.Forms.Cursors.Help;
                }
                else if (this.m_usingGetInfo)
                {
                    // The smooth camera is not touched here, because only drag zoom pauses it.
                    SettingsData.Globals.ContextMenuFinishText = "Stop Zooming";
                    SettingsData.Globals.ContextMenuFinishCommand = null;
                    this.display.Art3D.Cursor = Cursors.Default;
                }
                // The backing field is written after the branches, for the same reason as in
                // usingDragZoom.
                this.m_usingGetInfo = value;
            }
        }

        #region Variables

        /// <summary>
        /// Filled by InitialiseFormDisplay from the parent's type. Each field stays null if the
        /// parent has no public instance method with exactly that name.
        /// </summary>
        private MethodInfo _GetToolStrips = null;
        private MethodInfo _GetToolStripPanels = null;
        private MethodInfo _Execute = null;
        private MethodInfo _GetChildForm = null;
        private MethodInfo _ShowViewingPanels = null;

        /// <summary>
        /// These three are public and resolved the same way, so other classes can invoke the
        /// parent's progress bar and status text helpers through this form.
        /// </summary>
        public MethodInfo _UpdateProgressBar = null;
        public MethodInfo _ShowProgressBar = null;
        public MethodInfo _ShowStatusText = null;

        private MethodInfo _AddToolStrip = null;
        private MethodInfo _ShowHideStatusBar = null;
        private MethodInfo _GetStatusBar = null;

        /// <summary>
        /// Execute falls back to this value for an empty, &lt;ENTER&gt;, &lt;RETURN&gt; or NEW1
        /// command. UNDO resets it to empty.
        /// </summary>
        private string m_previousCommand = string.Empty;
        /// <summary>
        /// Holds the current command's parameters only while Execute runs. Every exit path of the
        /// parsing branch clears it.
        /// </summary>
        private List<string> PlayNavigation = new List<string>();

        /// <summary>
        /// The parent's child form named "Display", fetched once in InitialiseFormDisplay. Mouse
        /// hooks, highlighting, camera changes and mesh drawing all go through its Art3D view.
        /// </summary>
        internal ArtDisplay.FormDisplay display = null;

        public static ArtDataSet.Entity machinePos = null;
        public static IList<CydeDor.DSegment2D> machinePosSegments;
        
        /// <summary>
        /// The bit mesh, a textured cylinder built by setRouterBitLength. While it is null,
        /// setMachinePos knows the meshes, texture and draw hook have not been created yet.
        /// </summary>
        private Mesh d_Teapot = null;
        /// <summary>
        /// Torus mesh drawn twice per frame: once as the blue position ring and once as the red
        /// marker.
        /// </summary>
        private Mesh machSegmentMesh = null;
        /// <summary>
        /// Unit box mesh that DrawMeshes scales into both the table and the stock slab.
        /// </summary>
        private Mesh d_ZSensor = null;
        /// <summary>
        /// Loaded once from a relative file path in setMachinePos. It is bound only while the bit
        /// is drawn.
        /// </summary>
        private Texture SegTexture = null;

        /// <summary>
        /// Latest machine position stored by setMachinePos. The bit is drawn at all three
        /// coordinates, and the ring at its X and Y on Z = 0.
        /// </summary>
        private ArtControlLibrary.DisplayComponent.DXDisplay.MeshCoord machineSegment = new ArtControlLibrary.DisplayComponent.DXDisplay.MeshCoord(0f, 0f, 0f);
        /// <summary>
        /// Position of the red marker. DrawMeshes skips it when all three coordinates are zero, so
        /// a marker exactly at the origin is never drawn.
        /// </summary>
        public ArtControlLibrary.DisplayComponent.DXDisplay.MeshCoord MeshBufferCoord = new ArtControlLibrary.DisplayComponent.DXDisplay.MeshCoord(0f, 0f, 0f);

        public MessageBoxCloser msgBoxCloser = new MessageBoxCloser();

        /// <summary>
        /// Created in the Load handler. CheckToolStripButtonClick asks it whether each button's
        /// text is allowed, and Form1_Closing saves it.
        /// </summary>
        public UserAccountControl UAC;

        /// <summary>
        /// List of all tool strips in the order of definition.
        /// </summary>
        private List<ToolStrip> _toolbarPanels = null;

        /// <summary>
        /// The parent's status strip, fetched in the Load handler and hidden there.
        /// </summary>
        private StatusStrip _StatusBar;
        private System.Windows.Forms.Cursor m_DragCursor;
        /// <summary>
        /// Backing fields for the two mouse modes. After either setter runs with true, only that
        /// mode is on, because turning a mode on first cancels both.
        /// </summary>
        private bool m_usingDragZoom;
        private bool m_usingGetInfo;

        /// <summary>
        /// Set on every left press. The drag-zoom move handler measures horizontal motion from this
        /// point.
        /// </summary>
        public System.Drawing.Point mouseStart;
        public System.Drawing.Point mouseCurrent;
        public System.Drawing.Point mouseEnd;
        /// <summary>
        /// Pixel offset in X from mouseStart at the previous move event. Each press resets it to 0,
        /// so the first move is measured from the press point.
        /// </summary>
        public int currentDragZoomPerc;

        /// <summary>
        /// The entity and toolpath from the last get-info hit. The tree's AfterSelect handler reads
        /// these fields when it fires, so it always acts on the most recent hit.
        /// </summary>
        private ArtDataSet.Entity m_clickedEntity;
        private ArtDataSet.ToolPath m_clickedToolPath;

        /// <summary>
        /// Static. It is reset to the origin when toolStripButtonEx9 switches the camera animation
        /// on.
        /// </summary>
        private static Microsoft.DirectX.Vector3 _viewObjectOrigin;

        #endregion

        #region Interface Panels

        /// <summary>
        /// Status panel.
        /// </summary>
        public DynStatus DynStatus;

        /// <summary>
        /// Array panel with array copy controls.
        /// </summary>
        public DynArrayCopy ArrayPanel;

        /// <summary>
        /// Move panel with move controls.
        /// </summary>
        public DynMove MovePanel;

        /// <summary>
        /// Rotate panel with rotation controls.
        /// </summary>
        public DynRotate RotatePanel;

        /// <summary>
        /// Linear copy panel with linear copy controls.
        /// </summary>
        public DynLinearCopy LinearCopyPanel;

        /// <summary>
        /// Control panel for machine control.
        /// </summary>
        public DynOrigin DynOrigin;

        /// <summary>
        /// Auto panel.
        /// </summary>
        public DynAuto DynAuto;

        #endregion

        #region Fromdesigner
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private ToolStrip standardTS;
        private MenuStrip menuStrip;
        private ToolStripMenuItem mainMenu;
        private ToolStrip display_functionsTS;
        private ToolStripMenuItem fileToolStripMenuItem;
        private BackgroundWorker backgroundWorker1;
        private Panel bottomPanel;
        private ToolStrip toolStripButtonModesMain;
        private ToolStrip toolStripButtonModesSecond;
        private ToolStrip toolStripUpdaterParent;
        private PictureBox pictureBox1;
        private Panel container;
        private ToolStrip toolStripMain;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ArtControlLibrary.ToolStripButtonEx but_undo;
        /// <summary>
        /// Public. ShowButtonController checks it and hands it to the parent's ShowViewingPanels,
        /// and the Load handler puts this form in its Tag.
        /// </summary>
        public ArtControlLibrary.ToolStripButtonEx buttonController;
        private ArtControlLibrary.ToolStripButtonEx but_selAll;
        private ArtControlLibrary.ToolStripButtonEx but_selWiz;
        private ArtControlLibrary.ToolStripButtonEx but_move;
        private ArtControlLibrary.ToolStripButtonEx but_dragZoom;
        private ArtControlLibrary.ToolStripButtonEx toolStripDropDownButtonClosedOps;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesTransform;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesEdit;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesSelect;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonSettings;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonOpenArtCFolder;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonMachine;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonAuto;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonProgramMach;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesButton10;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonToolChanger2;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonUpdateMachine1234;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonClearWorkSheet;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonBluePrint;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesButton1;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesButton2;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesButton7;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesButton6;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesButton4;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonDelete;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonModesButton11;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonGroup;
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonUngroup;
        private ToolStripStatusLabel xPos;
        private ToolStripStatusLabel yPos;
        private ToolStripStatusLabel zPos;
        private ToolStripStatusLabel xabsposlabel;
        private ToolStripStatusLabel yabsposlabel;
        private ToolStripStatusLabel zabsposlabel;
        private ToolStripStatusLabel xwcptrans;
        private ToolStripStatusLabel ywcptrans;
        private ToolStripStatusLabel zwcptrans;
        private ToolStripStatusLabel diaValuelabel;
        private ToolStripStatusLabel angleValuelabel;
        private ToolStripStatusLabel rpmValuelabel;
        private ToolStripStatusLabel toollabel;
        private ToolStripStatusLabel spin2label;
        private ToolStripStatusLabel feedratelabel;
        private ToolStripStatusLabel powerStatus;
        /// <summary>
        /// Public. InitialiseController hides every label in it, and the Load handler moves it onto
        /// the parent window.
        /// </summary>
        public StatusStrip MachinePosStatusBar;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button showKeyboard_button;
        /// <summary>
        /// Horizontally laid out strips are moved into this panel by InitStandardTS.
        /// setTabPageToolsDisplayed places them left to right and sets the panel's height. The Load
        /// handler moves the panel onto the parent and docks it at the top.
        /// </summary>
        public Panel touchStripPanel;
        /// <summary>
        /// Its click toggles it. When checked it only unchecks and returns. Otherwise it resets
        /// _viewObjectOrigin, starts asdaTimer and checks itself. The timer then moves the camera
        /// only while this button stays checked.
        /// </summary>
        private ArtControlLibrary.ToolStripButtonEx toolStripButtonEx9;
        /// <summary>
        /// Each tick sets a 30 ms interval, pauses the smooth camera and moves camera position and
        /// zoom toward the first queued target by 0.2 of the gap, or 0.1 when only one target
        /// remains. A target is dropped once the zoom is within 0.1 and the distance within 0.1.
        /// For example, zoom 1.0 heading to 2.0 with one target becomes 1.1 after a tick.
        /// </summary>
        private System.Windows.Forms.Timer asdaTimer;
        private ToolStrip toolStripLineSegments;
        private ToolStrip toolStripPanelingOps;
        /// <summary>
        /// These two drop-down buttons sit on toolStripPanelingOps. InitStandardTS moves the items
        /// of the FileOps strip into the first and those of the ClosedOps strip into the second.
        /// </summary>
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripDropDownButton toolStripDropDownButton2;
        #endregion

        /// <summary>
        /// Only fields are set here. The display, controller, UAC and docked panels are created
        /// later by the Load handler, which adds controls to this.MdiParent, so the form must have
        /// its parent before it loads.
        /// </summary>
        public FormCylaRen()
        {
            I = this;
            this.InitializeComponent();

            // Both fields already hold these values from their initialisers; they are set again
            // after InitializeComponent.
            this.PlayNavigation = new List<string>();

            this.m_previousCommand = string.Empty;
        }

        /// <summary>
        /// Parallel static queues, shared by every instance, of camera targets. Index 0 of each
        /// list is the current target, and the timer removes both entries together when the camera
        /// reaches it.
        /// </summary>
        private static List<Microsoft.DirectX.Vector3> m_animateCameraPositions = new List<Microsoft.DirectX.Vector3>();
        private static List<float> m_animateCameraZoomFactors = new List<float>();

        /// <summary>
        /// Resolves the MDI parent's helper methods by name through reflection. GetMethod returns
        /// null for a name the parent does not have, and the later Invoke through that field then
        /// throws.
        /// </summary>
        private void InitialiseFormDisplay()
        {
            // The parent comes from the shared globals here, while several other methods invoke
            // these reflected methods on this.MdiParent.
            Type mdiType = SettingsData.Globals.MdiParent.GetType();

            // Each lookup takes public instance methods by exact name. If the parent has overloads
            // with the same name, GetMethod throws AmbiguousMatchException.
            _GetToolStripPanels = mdiType.GetMethod("GetToolStripPanels",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _GetToolStrips = mdiType.GetMethod("GetToolStrips",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _Execute = mdiType.GetMethod("Execute",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _GetChildForm = mdiType.GetMethod("GetChildForm",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _AddToolStrip = mdiType.GetMethod("AddToolStrip",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _ShowHideStatusBar = mdiType.GetMethod("ShowHideStatusBar",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _GetStatusBar = mdiType.GetMethod("GetStatusBar",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _ShowViewingPanels = mdiType.GetMethod("ShowViewingPanels",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _UpdateProgressBar = mdiType.GetMethod("UpdateProgressBar",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _ShowProgressBar = mdiType.GetMethod("ShowProgressBar",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            _ShowStatusText = mdiType.GetMethod("ShowStatusText",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            // The display child form is fetched from the parent only once.
            if (display == null)
            {
                // The argument is the child form's name, and the direct cast throws
                // InvalidCastException if the parent returns anything other than a FormDisplay.
                object[] o = new object[] { "Display" };
                display = (ArtDisplay.FormDisplay)_GetChildForm.Invoke(SettingsData.Globals.MdiParent, o);
            }

            // The Load handler calls this method, and each call adds another MouseDown, MouseMove,
            // MouseUp and key handler to the same view.
            this.display.Art3D.MouseDown += new MouseEventHandler(
                (Object a, MouseEventArgs e) =>
                {
                    // A left press goes through drag zoom, then get-info, then the origin jog
                    // panel. The jog branch is reached only when get-info is off. A press that no
                    // mode handles falls through to the command switch at the end.
                    if (e.Button == MouseButtons.Left)
                    {
                        // Stored for every left press, so the move handler always measures from
                        // the latest press.
                        this.mouseStart = e.Location;

                        if (this.usingDragZoom)
                        {
                            // make sure no line is drawn
                            this.display.Art3D.DrawDragLine = false;

                            // set start position
                            this.mouseStart = new System.Drawing.Point(e.X, e.Y);

                            // Reset so that the first move event measures from the press point.
                            this.currentDragZoomPerc = 0;


                            // Asks for a redraw so the view repaints without the drag line.
                            this.display.Art3D.UpdateDisplay = true;

                            // Returning here skips the SELECT command, so starting a zoom does not
                            // change the selection.
                            return;
                        }

                        if (this.usingGetInfo)
                        {
                            // Get-info handles one click. The mode ends before the lookup, whether
                            // or not a toolpath is found.
                            this.usingGetInfo = false;

                            // The MousePoint carries the pixel position, and
                            // ConvertMouseCoordinates maps it to world X and Y for the hit test.
                            ArtControlLibrary.DisplayComponent.DXDisplay.MousePoint temp = new ArtControlLibrary.DisplayComponent.DXDisplay.MousePoint();
                            temp.screenX = e.X;
                            temp.screenY = e.Y;

                            ArtControlLibrary.DisplayComponent.DXDisplay.VectorPair ptvec = this.display.Art3D.ConvertMouseCoordinates(temp);

                            this.m_clickedEntity = null;

                            double height;
                            // Hit test on the current worksheet only. The tolerance is five times
                            // the view's selection tolerance.
                            int index = DataTools.Methods.FindToolPath(
                                this.dataSet.EntitiesOnSheetNumber(SettingsData.Globals.WorkSheet),
                                ptvec.xreal,
                                ptvec.yreal,
                                this.display.Art3D.m_CurrentView.SelectionTolerance * 5,
                                true,
                                out height,
                                out this.m_clickedEntity);

                            // Returns without any command when nothing was hit. A hit entity whose
                            // index gives no toolpath falls through to the normal click handling
                            // below.
                            if (this.m_clickedEntity == null || index < 0)
                                return;

                            // index is the position, within the hit entity, of the toolpath that
                            // FindToolPath found.
                            this.m_clickedToolPath = this.m_clickedEntity.GetToolPath(index);

                            if (this.m_clickedToolPath != null)
                            {
                                // Highlighting is turned on here. CheckToolStripButtonClick turns
                                // it off again at the next toolbar button click.
                                this.display.Art3D.HighlightToolPath(this.m_clickedEntity, this.m_clickedToolPath);
                                this.display.Art3D.ShowHighlightedPaths = true;

                                // Painting of the info tree is held until EndUpdate further down,
                                // and the tree is emptied so it shows only the latest hit.
                                this.DynStatus.treeViewInfo.BeginUpdate();
                                this.DynStatus.treeViewInfo.Nodes.Clear();

                                // Nodes.Add with a key names the root "info", so the lines that
                                // follow can look it up by that key.
                                this.DynStatus.treeViewInfo.Nodes.Add("info", "Entity ID: " + this.m_clickedEntity.EntityID);
                                // The selected state is tested against the list of individually
                                // selected entities.
                                this.DynStatus.treeViewInfo.Nodes["info"].Nodes.Add("Is Selected: " + Functions.BoolToYes(this.dataSet.SelectedIndividualEntities.Contains(this.m_clickedEntity)));
                                this.DynStatus.treeViewInfo.Nodes["info"].Nodes.Add("Is Outside Shape: " + Functions.BoolToYes(this.m_clickedEntity.IsOutsideShape));

                                // One line per entity property. Boolean values go through
                                // BoolToYes, and any other value through ToString.
                                foreach (CProp prop in this.m_clickedEntity.Properties.Values)
                                {
                                    string propValue = prop.Value is bool ? Functions.BoolToYes((bool)prop.Value) : prop.Value.ToString();

                                    Functions.CropString(propValue, 20);
                                    // The ellipsis is appended only when the value's length is
                                    // exactly 20.
                                    if (propValue.Length == 20)
                                        propValue += "...";

                                    this.DynStatus.treeViewInfo.Nodes["info"].Nodes.Add(prop.Name + ": " + propValue);
                                }

                                // Strategy is looked up by reflection, so any toolpath type with a
                                // public Strategy property gets the strategy section and other
                                // types skip it.
                                PropertyInfo tpP = this.m_clickedToolPath.GetType().GetProperty("Strategy");
                                if (tpP != null)
                                {
                                    this.DynStatus.treeViewInfo.Nodes.Add("Toolpath Strategy", "Toolpath Strategy");
                                    // The as cast gives null when the value is not a
                                    // ToolpathingStrategy.
                                    SettingsData.Toolpathing.ToolpathingStrategy strat = tpP.GetValue(this.m_clickedToolPath, null) as SettingsData.Toolpathing.ToolpathingStrategy;

                                    string tool = string.Empty;
                                    double length = 0;

                                    // Every public property of the main tool is listed, in the
                                    // order reflection returns them.
                                    object main = strat.MainTool;
                                    var t = main.GetType().GetProperties();
                                    foreach (PropertyInfo p in t)
                                    {
                                        var value = p.GetValue(main, null);

                                        // value is replaced by its display string here, so the
                                        // string cast on the next line always succeeds.
                                        value = value is bool ? Functions.BoolToYes((bool)value) : value.ToString();
                                        this.DynStatus.treeViewInfo.Nodes["Toolpath Strategy"].Nodes.Add(p.Name + ": " + (string)value);

                                        // The item number and tool length are captured while the
                                        // list is built. A ToolLength that does not parse leaves
                                        // length at 0.
                                        if (p.Name == "ItemNumber")
                                            tool = value.ToString();
                                        else if (p.Name == "ToolLength")
                                            double.TryParse(value.ToString(), out length);
                                    }

                                    // The tool lookup takes the captured item number, the
                                    // worksheet thickness and the current material's name.
                                    string materialName = SettingsData.Globals.WorksheetManager.CurrentMaterial.Name;

                                    CylaRen.Tools.Tool t1 = CylaRen.ToolLibrary.I.GetTool(tool, SettingsData.Globals.WorkSheetThickness, materialName);
                                }

                                // This key ends with a space, so each later lookup must use
                                // exactly the same string.
                                this.DynStatus.treeViewInfo.Nodes.Add("Bounds ", "Bounds ");
                                this.DynStatus.treeViewInfo.Nodes["Bounds "].Nodes.Add("XMin: " + this.m_clickedToolPath.Bounds.XMin);
                                this.DynStatus.treeViewInfo.Nodes["Bounds "].Nodes.Add("XMax: " + this.m_clickedToolPath.Bounds.XMax);
                                this.DynStatus.treeViewInfo.Nodes["Bounds "].Nodes.Add("YMax: " + this.m_clickedToolPath.Bounds.YMax);
                                this.DynStatus.treeViewInfo.Nodes["Bounds "].Nodes.Add("YMin: " + this.m_clickedToolPath.Bounds.YMin);
                                // The centre is the minimum plus half the size. For example, XMin
                                // 10 and Width 40 give XCenter 30.
                                this.DynStatus.treeViewInfo.Nodes["Bounds "].Nodes.Add("XCenter: " + (this.m_clickedToolPath.Bounds.XMin + this.m_clickedToolPath.Bounds.Width / 2));
                                this.DynStatus.treeViewInfo.Nodes["Bounds "].Nodes.Add("YCenter: " + (this.m_clickedToolPath.Bounds.YMin + this.m_clickedToolPath.Bounds.Height / 2));
                                this.DynStatus.treeViewInfo.Nodes["Bounds "].Nodes.Add("Area: " + this.m_clickedToolPath.Bounds.Area);

                                this.DynStatus.treeViewInfo.Nodes.Add("Dimension (x, y): ", "Dimension (x, y): ");
                                this.DynStatus.treeViewInfo.Nodes["Dimension (x, y): "].Nodes.Add("Width: " + this.m_clickedToolPath.Bounds.Width);
                                this.DynStatus.treeViewInfo.Nodes["Dimension (x, y): "].Nodes.Add("Height: " + this.m_clickedToolPath.Bounds.Height);
                                // The "Depth" row shows the toolpath's lowest Z.
                                this.DynStatus.treeViewInfo.Nodes["Dimension (x, y): "].Nodes.Add("Depth: " + this.m_clickedToolPath.Bounds.ZMin);

                                // Output data is computed for the current worksheet thickness as a
                                // list of segment lists. Null inner lists are skipped.
                                IList<IList<DSegment2D>> defaultOutputData = DataTools.Methods.GetToolpathOutputData(this.m_clickedToolPath, SettingsData.Globals.WorkSheetThickness);

                                // The label uses the toolpath's own Count, while the child nodes
                                // come from the output data.
                                TreeNode path = new TreeNode(this.m_clickedToolPath.Count + " Geometry Elements");
                                // AfterSelect checks for this name to recognise the geometry node
                                // and its children.
                                path.Name = "defaultpath";
                                this.DynStatus.treeViewInfo.Nodes.Add(path);

                                foreach (IList<DSegment2D> list in defaultOutputData)
                                {
                                    if (list != null)
                                        foreach (DSegment2D seg in list)
                                        {
                                            // The test reads the number of top-level nodes, and
                                            // the break ends only the current inner list.
                                            if (this.DynStatus.treeViewInfo.Nodes.Count >= 1000)
                                                break;
                                            object o = seg;
                                            String nodeText = String.Empty;
                                            // The first matching test wins, so a type that derives
                                            // from an earlier one in the list shows the earlier
                                            // name. Any other DSegment2D shows "DSegment2D".
                                            if (o is DLine2D)
                                                nodeText = "DLine2D";
                                            else if (o is DLine3D)
                                                nodeText = "DLine3D";
                                            else if (o is DArc2D)
                                                nodeText = "DArc2D";
                                            else if (o is DArc3D)
                                                nodeText = "DArc3D";
                                            else if (o is DCircle2D)
                                                nodeText = "DCircle2D";
                                            else if (o is DPlane3D)
                                                nodeText = "DPlane3D";
                                            else if (o is DPoint2D)
                                                nodeText = "DPoint2D";
                                            else if (o is DPoint3D)
                                                nodeText = "DPoint3D";
                                            else if (o is DRectangle)
                                                nodeText = "DRectangle";
                                            else if (o is DSegment2D)
                                                nodeText = "DSegment2D";

                                            TreeNode geo = new TreeNode(nodeText);
                                            // The segment is kept in Tag so the AfterSelect
                                            // handler can highlight it.
                                            geo.Tag = seg;

                                            path.Nodes.Add(geo);
                                        }
                                }

                                // The handler is attached only once. After that, the tree's Tag
                                // holds its state: 1 means the whole toolpath is highlighted, and
                                // 2 means a single segment is.
                                if (this.DynStatus.treeViewInfo.Tag == null)
                                {
                                    this.DynStatus.treeViewInfo.Tag = 1; 

                                    this.DynStatus.treeViewInfo.AfterSelect += (sender, args) => 
                                    {
                                        if (sender == null)
                                            return;

                                        TreeView senderView = null;
                                        if (sender is TreeView) 
                                            senderView = (TreeView)sender;

                                        TreeNode node = args.Node;

                                        if (node.Parent != null)
                                        {
                                            // Selecting a segment under the geometry node
                                            // highlights only that segment.
                                            if (node.Parent.Name == "defaultpath" && node.Tag != null)
                                            {
                                                senderView.Tag = 2;
                                                // Reads m_clickedEntity and m_clickedToolPath when
                                                // the event fires, so the highlight always follows
                                                // the latest get-info click.
                                                this.display.Art3D.HighlightLineSegments(this.m_clickedEntity, this.m_clickedToolPath, new List<DSegment2D>() { node.Tag as DSegment2D });
                                                this.display.Art3D.UpdateDisplay = true;
                                                return;
                                            }
                                        }

                                        // Selecting the geometry node itself, or any other node
                                        // while a segment is highlighted, returns to highlighting
                                        // the whole toolpath.
                                        if (node.Name == "defaultpath" || (senderView != null && (int)senderView.Tag == 2))
                                        {
                                            senderView.Tag = 1; 
                                            this.display.Art3D.HighlightToolPath(this.m_clickedEntity, this.m_clickedToolPath);
                                            this.display.Art3D.UpdateDisplay = true;
                                        }
                                    };
                                }

                                // Hides the expand glyphs and root lines, so the tree reads as a
                                // flat list.
                                this.DynStatus.treeViewInfo.ShowPlusMinus = false;
                                this.DynStatus.treeViewInfo.ShowRootLines = false;

                                // A new Font is created only when the size is not already 7, not
                                // on every click.
                                if (this.DynStatus.treeViewInfo.Font.SizeInPoints != 7)
                                    this.DynStatus.treeViewInfo.Font = new Font(this.DynStatus.treeViewInfo.Font.FontFamily, 7);
                                this.DynStatus.treeViewInfo.ExpandAll();

                                // Everything is expanded except the geometry list, which can hold
                                // many entries.
                                path.Collapse();

                                // Ends the update begun before the tree was cleared, then repaints
                                // the 3D view with the new highlight.
                                this.DynStatus.treeViewInfo.EndUpdate();
                                this.display.Art3D.UpdateDisplay = true;
                                // Returning here skips the SELECT at the end, so a successful
                                // get-info click leaves the selection unchanged.
                                return;
                            }
                        }
                        else if (this.DynOrigin.Visible)
                        {
                            // While the origin panel is visible, a left press that no mode took
                            // jogs X and Y to the clicked world point. CylaRen_MouseUp stops both
                            // axes when the button is released.
                            ArtControlLibrary.DisplayComponent.DXDisplay.MousePoint temp = new ArtControlLibrary.DisplayComponent.DXDisplay.MousePoint();
                            temp.screenX = e.X;
                            temp.screenY = e.Y;
                            ArtControlLibrary.DisplayComponent.DXDisplay.VectorPair vec = this.display.Art3D.ConvertMouseCoordinates(temp);

                            this.Controller.AJogXYto(vec.xreal, vec.yreal);
                            return;
                        }
                    }

                    // Clicks not used by a mode above are sent to the parent as commands carrying
                    // the screen coordinates as floats. Left selects, right opens the user action,
                    // and other buttons send a plain SELECT.
                    switch (e.Button)
                    {
                        case MouseButtons.Left:
                            // For whole pixels the float casts do not change the text: a press at
                            // (120, 45) sends SELECT/120,45.
                            SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { string.Format("SELECT/{0},{1}", (float)e.X, (float)e.Y) });
                            break;
                        case MouseButtons.Right:
                            // A right press at (120, 45) sends USER/120,45/NONE. ANIMATE and the
                            // context menu follow when the button is released.
                            SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { string.Format("USER/{0},{1}/NONE", (float)e.X, (float)e.Y) });
                            break;
                        default:
                            SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "SELECT" });
                            break;
                    }
                });
            // Horizontal drag zooms about the point under the view centre. The zoom step is half
            // the pixel change since the last move event.
            this.display.Art3D.MouseMove += new MouseEventHandler((Object a, MouseEventArgs e) =>
            {
                // Only drags with the left button zoom, and only while the mode is on. Other moves
                // do nothing here.
                if (this.usingDragZoom && e.Button == MouseButtons.Left)
                {
                    this.mouseCurrent = e.Location;

                    // currentDragZoomPerc holds the X offset from the press point at the last
                    // event, so diffZoomValue is only the new motion. For example, an offset of 30
                    // then 40 gives a diff of 10, which sends -5.
                    int X = e.Location.X - this.mouseStart.X, diffZoomValue;

                    diffZoomValue = X - this.currentDragZoomPerc;
                    this.currentDragZoomPerc += diffZoomValue;

                    MousePoint mp;
                    // The view centre is converted to world coordinates so the REGEN/CENTRE
                    // command zooms about what is in the middle of the screen.
                    mp.screenX = this.display.Art3D.Width / 2;
                    mp.screenY = this.display.Art3D.Height / 2;

                    ArtControlLibrary.DisplayComponent.DXDisplay.VectorPair vec = this.display.Art3D.ConvertMouseCoordinates(mp);

                    // The sign of the argument is the opposite of the drag direction. Moving 10
                    // pixels right sends -5, and moving 10 pixels left sends 5.
                    if (diffZoomValue > 0)
                        this.display.Execute(String.Format("REGEN/CENTRE/{0},{1},{2}/{3}", vec.xreal, vec.yreal, vec.zreal, -diffZoomValue / 2.0f));
                    else
                        this.display.Execute(String.Format("REGEN/CENTRE/{0},{1},{2}/{3}", vec.xreal, vec.yreal, vec.zreal, -diffZoomValue / 2.0f));
                }
            });
            // MouseUp ends the modes that MouseDown started and stops the origin jog. Otherwise it
            // sends PAN or ANIMATE.
            this.display.Art3D.MouseUp += new MouseEventHandler(CylaRen_MouseUp);
            this.display.Art3D.KeyDown += new KeyEventHandler(art3d_KeyDown);
            this.display.Art3D.KeyUp += new KeyEventHandler(art3d_KeyUp);
        }

        /// <summary>
        /// Handlers read this.dataSet when they run, so from the next event on they use the new
        /// database.
        /// </summary>
        public void SetDataBase(ArtDataSet.ArtTSDataBase db)
        {
            this.dataSet = db;
        }

        /// <summary>
        /// The button is checked before being passed to the parent's ShowViewingPanels.
        /// </summary>
        private void ShowButtonController()
        {
            if (!this.buttonController.Checked)
            {
                this.buttonController.Checked = true;
            }

            // Invoked on this.MdiParent, although the method was resolved from the parent held in
            // the globals.
            _ShowViewingPanels.Invoke(this.MdiParent, new object[] { this.buttonController });
        }
        
        /// <summary>
        /// Leaving the form ends any active mouse mode and restores the default cursor.
        /// </summary>
        public void OnLoseActivation()
        {
            this.CancelAllFunctions();

        }

        /// <summary>
        /// Drag zoom is cancelled before get-info. Each setter given false changes cursor or camera
        /// only if its mode was on.
        /// </summary>
        public void CancelAllFunctions()
        {
            this.cancelDragZoom();
            this.cancelGetInfo();
        }

        public void cancelDragZoom()
        {
            this.usingDragZoom = false;

        }

        public void cancelGetInfo()
        {
            this.usingGetInfo = false;
        }

        /// <summary>
        /// Runs when Execute receives SHOWKEYBOARD. It needs the reflected methods from
        /// InitialiseFormDisplay and the strips registered by InitialiseTopPanel. A second call
        /// reorders the already reordered _toolbarPanels again and attaches another
        /// CheckClickAllowed handler to each button.
        /// </summary>
        private void InitStandardTS()
        {
            // One renderer instance is shared by the parent's menu strip, its ToolStripPanels and
            // every strip in the list.
            Office2007Renderer.Office2007Renderer renderer = new Office2007Renderer.Office2007Renderer();
            ToolStripPanel[] tspanel = (ToolStripPanel[])_GetToolStripPanels.Invoke(SettingsData.Globals.MdiParent, null);

            this.InitialiseToolbarPanels();

            List<ToolStrip> orderedPanels = new List<ToolStrip>();

            //set the renderer of the main menu
            foreach (System.Windows.Forms.Control ctrl in SettingsData.Globals.MdiParent.Controls)
            {
                //test for systemmenu or toolstrip
                if (ctrl is MenuStrip)
                {
                    MenuStrip ms = (MenuStrip)ctrl;
                    ms.Renderer = renderer;
                }
                else if (ctrl is ToolStripPanel)
                {
                    ToolStripPanel tspnel = ((ToolStripPanel)ctrl);
                    tspnel.Renderer = renderer;
                }
            }

            // Needs at least two panels from the parent. The second one becomes the 112-pixel
            // vertical touch column.
            ToolStripPanel touchPanel = tspanel[1];
            touchPanel.Width = 112;
            touchPanel.Orientation = Orientation.Vertical;
            touchPanel.AutoSize = false;
            touchPanel.BringToFront();

            // Builds the display order. Ordinary strips are inserted at the front, which reverses
            // them. ModesMain also goes to the front. ModesSecond goes just before the last entry
            // if ModesMain came earlier, and is appended at the end otherwise. For example, [A,
            // ModesMain, B, ModesSecond] becomes [B, ModesMain, ModesSecond, A].
            bool afterFirstSeperator = false;
            foreach (ToolStrip ts in this._toolbarPanels)
            {
                // A hidden grip stops the user from dragging strips to other places.
                ts.GripStyle = ToolStripGripStyle.Hidden;

                if (ts.Name != "toolStripButtonModesSecond" && ts.Name != "toolStripButtonModesMain")
                    orderedPanels.Insert(0, ts);    
                else if (ts.Name == "toolStripButtonModesMain")
                {
                    orderedPanels.Insert(0, ts);    
                    afterFirstSeperator = true;
                }
                else if (ts.Name == "toolStripButtonModesSecond" && afterFirstSeperator == true)
                {
                    // Count - 1 puts it just before the current last entry. The list cannot be
                    // empty here, because ModesMain was inserted before the flag was set.
                    orderedPanels.Insert(orderedPanels.Count - 1, ts);    
                }
                else
                    orderedPanels.Add(ts);                
            }

            this._toolbarPanels = orderedPanels;

            // This second pass styles each strip. It then joins it to the touch column, empties it
            // into a drop-down, or moves it into touchStripPanel.
            foreach (ToolStrip ts in this._toolbarPanels)
            {
                ts.Renderer = renderer;
                
                // These strips are stacked vertically in the touch column with fixed 55×52
                // image-only buttons. All other strips are laid out horizontally in
                // touchStripPanel.
                if (ts == toolStripPanelingOps
                    || ts.Name == "toolStripDropDownButtonImports"
                    || ts.Name == "toolStripDropDownButtonClosedOps"
                    || ts == toolStripUpdaterParent
                    || ts.Name == "toolStripViewOps"
                    || ts.Name == "toolStripFileOps")
                {
                    //set the images to be large and set the tb buttons
                    foreach (ToolStripItem tsbtn in ts.Items)
                    {
                        // The exact type test skips separators, drop-down buttons and any class
                        // derived from ToolStripButtonEx, so those items keep their sizes.
                        if (tsbtn.GetType() == typeof(ToolStripButtonEx))
                        {
                            // The large image is used only when the button has one. Otherwise the
                            // button keeps its small image.
                            if (((ToolStripButtonEx)tsbtn).ImageLarge != null)
                            {
                                tsbtn.ImageTransparentColor = Color.Transparent;
                                ((ToolStripButtonEx)tsbtn).UseLargeImage = true;
                            }
                            else
                                ((ToolStripButtonEx)tsbtn).UseLargeImage = false;

                            tsbtn.ImageScaling = ToolStripItemImageScaling.None;
                            tsbtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
                            tsbtn.AutoSize = false;
                            tsbtn.Size = new Size(55, 52);
                        }
                    }

                    //set tb style and size
                    ts.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
                    // ImageScalingSize is set on the strip, but the buttons use ImageScaling None,
                    // so their images keep their own size.
                    ts.ImageScalingSize = new Size(48, 48);                    
                    
                    // Matches the 112-pixel touch column.
                    ts.Width = touchPanel.Width;

                    if (ts.Name == "toolStripDropDownButtonClosedOps")
                    {
                        // The items are copied to a list first. Adding a ToolStripItem to another
                        // strip removes it from its current one, so moving them while enumerating
                        // ts.Items would change the collection mid-loop.
                        List<ToolStripItem> items = new List<ToolStripItem>();
                        foreach (ToolStripItem item in ts.Items)
                            items.Add(item);
                        ts.Items.Clear();
                        // ClosedOps items go under toolStripDropDownButton2 and FileOps items
                        // under toolStripDropDownButton1. The emptied strips stay in
                        // _toolbarPanels.
                        this.toolStripDropDownButton2.DropDown.Items.AddRange(items.ToArray());
                    }
                    else if (ts.Name == "toolStripFileOps")
                    {
                        List<ToolStripItem> items = new List<ToolStripItem>();
                        foreach (ToolStripItem item in ts.Items)
                            items.Add(item);
                        ts.Items.Clear();
                        this.toolStripDropDownButton1.DropDown.Items.AddRange(items.ToArray());
                    }
                    else
                    {
                        //join the tbs to the touchstrip
                        touchPanel.Join(ts, 1);
                    }
                }                
                else
                {
                    ts.ImageScalingSize = new Size(48, 48);        
                    int width = 0;

                    // A copy of the items is walked: under Mono, what DoEvents runs below now and then
                    // changes ts.Items, which ended the loop with "Collection was modified".
                    foreach (ToolStripItem tsbtn in new ArrayList(ts.Items))
                    {
                        if (tsbtn.GetType() == typeof(ToolStripButtonEx))
                        {
                            if (((ToolStripButtonEx)tsbtn).ImageLarge != null)
                                ((ToolStripButtonEx)tsbtn).UseLargeImage = true;
                            else
                                ((ToolStripButtonEx)tsbtn).UseLargeImage = false;

                            ((ToolStripButtonEx)tsbtn).CheckClickAllowed += new ArtControlLibrary.CheckClickAllowedEventHandler(this.CheckToolStripButtonClick);
                            //Trim the tooltip for all buttons to match the UAC privilege level text   
                            if (tsbtn.Text.Contains("(") && tsbtn.Text.Contains(")"))
                                tsbtn.Text = tsbtn.Text.Remove(tsbtn.Text.IndexOf('('), tsbtn.Text.LastIndexOf(')') - (tsbtn.Text.IndexOf('(') -1)).Trim();

                            tsbtn.ImageScaling = ToolStripItemImageScaling.None;
                            tsbtn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                            tsbtn.TextImageRelation = TextImageRelation.ImageAboveText;
                            
                            //Process updates graphical elements
                            Application.DoEvents();

                            tsbtn.AutoSize = false;
                            // Width comes from the measured text and height is fixed at 68. A
                            // width below 63 is raised to 63, so short labels still give a
                            // touch-sized target.
                            tsbtn.Size = new Size(TextRenderer.MeasureText(tsbtn.Text, tsbtn.Font).Width, 68);
                            
                            if (tsbtn.Size.Width < 63)
                                tsbtn.Width = 63;

                            width += tsbtn.Width;
                        }
                    }

                    // With Stretch off and the size set to PreferredSize, each strip is only as
                    // wide as its buttons. setTabPageToolsDisplayed then uses PreferredSize.Width
                    // to place strips side by side.
                    ts.Stretch = false;
                    ts.Size = ts.PreferredSize;
                    // Widens the overflow button, which shows when the strip is narrower than its
                    // items, to a touch-sized 40 pixels.
                    ts.OverflowButton.Width = 40;

                    // Moving the strip into touchStripPanel is what lets setTabPageToolsDisplayed
                    // position it.
                    this.touchStripPanel.Controls.Add(ts);
                }
            }

            // The list names only ModesSecond, so setTabPageToolsDisplayed inserts ModesMain and
            // the common strips as well.
            List<String> tabsToUse2 = new List<string>();
            tabsToUse2.Add("toolStripButtonModesSecond");
            // Ends by showing ModesSecond together with the common strips that
            // setTabPageToolsDisplayed always adds.
            this.setTabPageToolsDisplayed(tabsToUse2);
        }

        /// <summary>
        /// Any button click clears the toolpath highlight. Senders that are not ToolStripButtonEx
        /// are always allowed. Others are allowed only if UAC permits the button's text.
        /// </summary>
        public bool CheckToolStripButtonClick(object sender, EventArgs e)
        {
            this.display.Art3D.ShowHighlightedPaths = false;
            this.display.Art3D.UpdateDisplay = true;
            if (sender == null || !(sender is ToolStripButtonEx))
                return true;

            ToolStripButtonEx button = (ToolStripButtonEx)sender;

            // Check permissions                
            return this.UAC.ActionIsAllowed(button.Text);
        }

        private void InitialiseToolbarPanels()
        {
            // The strip list is fetched from the parent only the first time. InitStandardTS
            // replaces it with its reordered list.
            if (this._toolbarPanels == null)
                this._toolbarPanels = (List<ToolStrip>)_GetToolStrips.Invoke(this.MdiParent, null);
        }

        /// <summary>
        /// Registers this form's strips with the parent. The positions ModesMain and ModesSecond
        /// take in the returned list decide where InitStandardTS places them.
        /// </summary>
        private void InitialiseTopPanel()
        {
            // ModesSecond is registered before ModesMain. If the parent's list keeps that order,
            // ModesSecond reaches InitStandardTS before ModesMain and is appended at the end.
            _AddToolStrip.Invoke(this.MdiParent, new object[] { this.toolStripButtonModesSecond });
            _AddToolStrip.Invoke(this.MdiParent, new object[] { this.toolStripButtonModesMain });
            _AddToolStrip.Invoke(this.MdiParent, new object[] { this.toolStripPanelingOps });
            _AddToolStrip.Invoke(this.MdiParent, new object[] { this.toolStripUpdaterParent });
            _AddToolStrip.Invoke(this.MdiParent, new object[] { this.toolStripMain });
            _AddToolStrip.Invoke(this.MdiParent, new object[] { this.toolStripLineSegments });
        }

        /// <summary>
        /// Empty commands are ignored. A SELECT/ command is passed to the parent's Execute on the
        /// thread that owns the parent, unless it starts with CANCEL (checked ignoring case).
        /// </summary>
        public void Execute(string cmd)
        {
            // A null cmd throws here, because Length is read before any other check.
            if (cmd.Length > 0)
            {
                // The SELECT/ test is case-sensitive and the CANCEL test is not. "select/1,2"
                // therefore goes to the parsing branch, and so does "cancel SELECT/1,2".
                if (cmd.Contains("SELECT/") && !cmd.ToUpper().StartsWith("CANCEL"))
                {
                    // Control.Invoke blocks until the parent's thread has run the command.
                    SettingsData.Globals.MdiParent.Invoke(new System.Windows.Forms.MethodInvoker(delegate() { SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { cmd }); }));
                    return;
                }
                else
                {
                    string name, parim;
                    string[] pars;
                    // ProcessCommand fills name, parim and pars from cmd. Only parim and pars are
                    // used in this branch.
                    DataTools.Methods.ProcessCommand(cmd, out name, out parim, out pars);

                    // The parameters are kept in PlayNavigation only while this command runs.
                    // Every path below clears the list.
                    for (int i = 0; i < pars.Length; i++)
                    {
                        this.PlayNavigation.Add(pars[i]);
                    }

                    // Upper-cased and trimmed so the case-sensitive comparisons below match any
                    // spelling.
                    parim = parim.ToUpper();
                    parim = parim.Trim();

                    // An empty command, <ENTER>, <RETURN> and NEW1 all fall back to the previous
                    // command.
                    if (parim.Length == 0)
                    {
                        // An empty previous command gives an empty parim again, and none of the
                        // branches that follow match it.
                        parim = this.m_previousCommand;
                    }

                    if (string.Compare(parim, "<ENTER>") == 0) // previous command
                    {
                        parim = this.m_previousCommand;
                    }
                    else if (string.Compare(parim, "<RETURN>") == 0) // previous command
                    {
                        parim = this.m_previousCommand;
                    }
                    else if (string.Compare(parim, "NEW1") == 0) // previous command
                    {
                        parim = this.m_previousCommand;
                    }

                    // The recognised words are PARSE, SHOWKEYBOARD, CANCEL, UNDO, GETCOMMANDS and
                    // EXIT. Any other word only clears the parameters.
                    if (string.Compare(parim, "PARSE") == 0)
                    {
                        // PARSE only asks the 3D view for a redraw.
                        this.display.Art3D.UpdateDisplay = true;
                        this.PlayNavigation.Clear();
                        return;
                    }
                    else if (string.Compare(parim, "SHOWKEYBOARD") == 0)
                    {
                        // Rebuilds the touch toolbars, then sets the touch flags on both
                        // MessageBoxEx and DynFileDialog.
                        this.InitStandardTS();
                        MessageBoxEx.useTouch = DynFileDialog.useTouch = true;
                        this.PlayNavigation.Clear();
                        return;
                    }
                    else if (string.Compare(parim, "CANCEL") == 0)
                    {                        
                        this.PlayNavigation.Clear();
                        return;
                    }
                    else if (string.Compare(parim, "UNDO") == 0)
                    {
                        // Clears the previous command, so an empty command or <ENTER> after UNDO
                        // repeats nothing.
                        this.m_previousCommand = string.Empty;
                        this.PlayNavigation.Clear();
                        return;
                    }
                    else if (string.Compare(parim, "GETCOMMANDS") == 0)
                    {
                        // A fixed string goes to the parser, and the parameters in pars are not
                        // used.
                        Parser.Parse("GETCOMMANDS");
                        this.PlayNavigation.Clear();
                        return;
                    }
                    else if (string.Compare(parim, "EXIT") == 0)
                    {
                        // Runs the closing handler directly: it saves UAC and closes the
                        // controller. The form itself is not closed here.
                        this.Form1_Closing(this, new FormClosingEventArgs(CloseReason.FormOwnerClosing, false));
                        this.PlayNavigation.Clear();
                        return;
                    }

                    // Unrecognised words end here, with nothing done beyond clearing the
                    // parameters.
                    this.PlayNavigation.Clear();

                }

            }
        }

        /// <summary>
        /// Straight-line distance between two 3D points. For example, (0,0,0) to (3,4,0) gives 5.
        /// </summary>
        public double GetDistance(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1) + (z2 - z1) * (z2 - z1));
        }

        /// <summary>
        /// Returns the direction of (XDISTANCE, YDISTANCE) in radians, counter-clockwise from +X,
        /// in the range [0, 2π). For example, (1, 1) gives π/4, (-1, 1) gives 3π/4, (-1, -1) gives
        /// 5π/4 and (1, -1) gives 7π/4.
        /// </summary>
        public double GETANGLE(double XDISTANCE, double YDISTANCE)
        {
            double TANGENT;

            double A = 0;
            // A zero X goes to the else branch below, so (0, positive Y) gives π/2 and (0,
            // negative Y) gives 3π/2. (0, 0) also gives π/2, and the division by zero never
            // happens.
            if (XDISTANCE == 0)
            {
                A = Math.PI / 2;
            }
            else
            {
                // A is the reference angle in [0, π/2]. The branches below move it into the right
                // quadrant.
                A = Math.Abs(Math.Atan(YDISTANCE / XDISTANCE));
            }

            if (XDISTANCE > 0)
            {
                if (YDISTANCE >= 0)
                {
                    TANGENT = A;
                }
                else
                {
                    // Fourth quadrant: this equals 2π - A. For example, A = π/6 gives 11π/6.
                    TANGENT = Math.PI / 2 - A + 3 * Math.PI / 2;
                }

            }
            else
            {
                if (YDISTANCE >= 0)
                {
                    // Second quadrant: this equals π - A.
                    TANGENT = Math.PI / 2 - A + Math.PI / 2;
                }
                else
                {
                    // Third quadrant: π plus the reference angle.
                    TANGENT = A + Math.PI;
                }
            }

            return TANGENT;
        }

        /// <summary>
        /// Releasing the left button ends drag zoom or get-info and switches the parent back to
        /// select mode. While the origin panel is shown, it stops the X and Y jog.
        /// </summary>
        private void CylaRen_MouseUp(Object a, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.usingDragZoom)
                {
                    // Going through the property restores the cursor and smooth camera before the
                    // parent switches back to select mode.
                    this.usingDragZoom = false;
                    this.display.Art3D.UpdateDisplay = true;

                    // activate select mode 
                    SettingsData.Globals.ActivateSelect.Invoke(this.MdiParent, null);

                    return;
                }

                if (this.usingGetInfo)
                {
                    this.usingGetInfo = false;
                    this.display.Art3D.UpdateDisplay = true;

                    SettingsData.Globals.ActivateSelect.Invoke(this.MdiParent, null);
                    return;
                }

                // The jog stop runs only on a left release, matching the left-press jog in the
                // MouseDown handler.
                if (this.DynOrigin.Visible)
                {
                    this.Controller.JogXstop();
                    this.Controller.JogYstop();
                    // Returning here skips the PAN command.
                    return;
                }
            }

            switch (e.Button)
            {
                
                // A left release in no active mode sends PAN with the screen coordinates.
                case MouseButtons.Left:                    
                    // A release at (120, 45) sends USER/120,45/PAN.
                    SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { string.Format("USER/{0},{1}/PAN", (float)e.X, (float)e.Y) });
                    break;
                case MouseButtons.Right:
                    // A right release sends ANIMATE first and then opens the context menu at the
                    // click's screen position.
                    SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { string.Format("USER/{0},{1}/ANIMATE", (float)e.X, (float)e.Y) });
                    // PointToScreen converts the view-relative location, so the menu opens at the
                    // cursor.
                    SettingsData.Globals.ShowContextMenu(this.display.Art3D.PointToScreen(e.Location));
                    break;
            }

        }
        
        private void art3d_KeyDown(Object a, KeyEventArgs e)
        {
        }

        private void art3d_KeyUp(Object a, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Each click opens another modeless selection wizard that is given this form.
        /// </summary>
        public void toolStripButton2_Click(object sender, EventArgs e)
        {
            DynSelectionWizard DSW = new DynSelectionWizard(this);
            DSW.Show();
        }
        
        
        #region Entity Selection Stuff

        /// <summary>
        /// Only asks the parent to REGEN. The selection itself is not changed.
        /// </summary>
        public void refreshSelection()
        {            
            SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent,
                new object[] { string.Format("REGEN") });
        }
        /// <summary>
        /// Removes selected entities whose bound value passes the test. It does nothing when the
        /// selection is empty or the operand is not &lt;, = or &gt;.
        /// </summary>
        public void unselectByParam(string paramName, char operand, string compVal)
        {
            if (this.dataSet.SelectedIndividualEntities.Count == 0)
                return;

            // == Fix if paramName = Width-Height ==
            string[] paramParts = new string[2] { string.Empty, string.Empty };
            // "Axis-Position" names, such as "X-CENTER", are split. Without a dash the position is
            // empty, and the defaults below apply: X uses XMin, Y uses YMin and Z uses ZMax.
            if (paramName.Contains("-"))
            {
                // For "X-CENTER", paramParts becomes ["X", "CENTER"]. Parts after the second are
                // never read.
                paramParts = paramName.Split('-');
                paramName = paramParts[0];
            }

            switch (operand)
            {
                case '<':
                case '=':
                case '>':
                    foreach (ArtDataSet.Entity item in this.dataSet.SelectedIndividualEntities)
                    {
                        try
                        {                            
                            double compare = 0;
                            
                            // == Using item of type CydeDor.Bounds

                            bool success = true;
                            // The axis or size name is upper-cased before matching, so "width" and
                            // "WIDTH" both work.
                            switch (paramName.ToUpper())
                            {
                                case "WIDTH": compare = item.Bounds.Width; break;
                                case "HEIGHT": compare = item.Bounds.Height; break;
                                case "AREA": compare = item.Bounds.Area; break;
                                case "X":
                                    // Matched case-sensitively, unlike the axis name, so
                                    // "x-center" falls to XMin.
                                    switch (paramParts[1])
                                    {
                                        case "MIN": compare = item.Bounds.XMin; break;
                                        // The centre is the mean of min and max. For example, XMin
                                        // 10 and XMax 50 give 30.
                                        case "CENTER": compare = (item.Bounds.XMax + item.Bounds.XMin) / 2; break;
                                        case "MAX": compare = item.Bounds.XMax; break;
                                        default: compare = item.Bounds.XMin; break;
                                    } break;

                                case "Y":
                                    switch (paramParts[1])
                                    {
                                        case "MAX": compare = item.Bounds.YMax; break;
                                        case "CENTER": compare = (item.Bounds.YMax + item.Bounds.YMin) / 2; break;
                                        case "MIN": compare = item.Bounds.YMin; break;
                                        default: compare = item.Bounds.YMin; break;
                                    } break;

                                case "Z":
                                    switch (paramParts[1])
                                    {
                                        case "MIN": compare = item.Bounds.ZMin; break;
                                        case "MAX": compare = item.Bounds.ZMax; break;
                                        // Z has no CENTER case, so "Z-CENTER" falls through to
                                        // ZMax.
                                        default: compare = item.Bounds.ZMax; break;
                                    } break;
                                // An unknown parameter name leaves the entity unchanged.
                                default:
                                    success = false;
                                    break;
                            }                            

                            if (success)
                            {
                                switch (operand)
                                {
                                    case '>':
                                        // compVal is parsed once per entity with the current
                                        // culture. A bad value shows one message for each entity.
                                        if (compare > double.Parse(compVal))
                                            this.dataSet.UnSelectItem(item);
                                        break;
                                    case '=':
                                        // Exact floating-point equality. Only bounds that are
                                        // exactly the parsed value match.
                                        if (compare == double.Parse(compVal))
                                            this.dataSet.UnSelectItem(item);
                                        break;
                                    case '<':
                                        if (compare < double.Parse(compVal))
                                            this.dataSet.UnSelectItem(item);
                                        break;
                                    default:
                                        break;
                                }
                            }

                        }
                        catch (FormatException e1)
                        {
                            ArtMessageBox.MessageBoxEx.Show("Script is Corrupt.\n" + e1.Message);
                        }
                    }
                    // REGEN runs once after the loop, so the display shows the changed selection.
                    SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "REGEN" });
                    break;
                default:
                    break;            
            }            
        }
        public void UnSelectAll()
        {
            this.dataSet.UnSelectAll();
        }

        public void SelectAllOnSheet()
        {
            // Selects only entities on the current worksheet.
            this.dataSet.SelectAllOnSheet(SettingsData.Globals.WorkSheet, false);
        }

        /// <summary>
        /// This overload always replaces the current selection.
        /// </summary>
        public void selectByParam(string paramName, char operand, string compVal)
        {
            this.selectByParam(paramName, operand, compVal, true);
        }

        /// <summary>
        /// Selects entities on the current worksheet whose bound value passes the test. With
        /// unselectAll, the previous selection is cleared first. Parameter names follow the same
        /// rules as unselectByParam.
        /// </summary>
        public void selectByParam(string paramName, char operand, string compVal, bool unselectAll)
        {
            // == Fix if paramName = Width-Height ==
            string[] paramParts = new string[2] { string.Empty, string.Empty };
            if (paramName.Contains("-")) {
                paramParts = paramName.Split('-');
                paramName = paramParts[0];
            }

            switch (operand)
            {
                case '<':
                case '=':                
                case '>':
                    // The selection is cleared before the loop, so with unselectAll false the
                    // matches are added to the existing selection.
                    if (unselectAll)
                        this.dataSet.UnSelectAll();

                    // Tests entities on the current worksheet, while unselectByParam walks the
                    // current selection.
                    IEnumerable<ArtDataSet.Entity> workingDataSet = this.dataSet.EntitiesOnSheetNumber(Globals.WorkSheet);

                    foreach (ArtDataSet.Entity item in workingDataSet)
                    {                        
                        try
                        {
                            double compare = 0;

                            bool success = true;
                            switch (paramName.ToUpper())
                            {
                                case "WIDTH": compare = item.Bounds.Width; break;
                                case "HEIGHT": compare = item.Bounds.Height; break;
                                case "AREA": compare = item.Bounds.Area; break;
                                case "X":
                                    switch (paramParts[1])
                                    {
                                        case "MIN": compare = item.Bounds.XMin; break;
                                        case "CENTER": compare = (item.Bounds.XMax + item.Bounds.XMin) / 2; break;
                                        case "MAX": compare = item.Bounds.XMax; break;
                                        default: compare = item.Bounds.XMin; break;
                                    } break;

                                case "Y":
                                    switch (paramParts[1])
                                    {
                                        case "MAX": compare = item.Bounds.YMax; break;
                                        case "CENTER": compare = (item.Bounds.YMax + item.Bounds.YMin) / 2; break;
                                        case "MIN": compare = item.Bounds.YMin; break;
                                        default: compare = item.Bounds.YMin; break;
                                    } break;

                                case "Z":
                                    switch (paramParts[1])
                                    {
                                        case "MIN": compare = item.Bounds.ZMin; break;
                                        case "MAX": compare = item.Bounds.ZMax; break;
                                        default: compare = item.Bounds.ZMax; break;
                                    } break;
                                default:
                                    success = false;
                                    break;
                            }

                            if (success)
                            {
                                switch (operand)
                                {
                                    case '>':
                                        // For example, "WIDTH", '>' and "100" select every entity
                                        // on the sheet wider than 100.
                                        if (compare > double.Parse(compVal))
                                            this.dataSet.SelectItem(item);
                                        break;
                                    case '=':
                                        if (compare == double.Parse(compVal))
                                            this.dataSet.SelectItem(item);
                                        break;
                                    case '<':
                                        if (compare < double.Parse(compVal))
                                            this.dataSet.SelectItem(item);
                                        break;
                                    default:
                                        break;
                                }
                            }

                        }
                        catch (FormatException e1)
                        {
                            // Each failing entity shows its own message, so a bad compVal shows
                            // one message per entity on the sheet.
                            ArtMessageBox.MessageBoxEx.Show("Script is Corrupt.\n" + e1.Message);
                        }
                    }
                    // REGEN runs only for a valid operand, after all entities are processed.
                    SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "REGEN" });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Counts each entity that has its own toolpaths, one level down. For a closed shape that
        /// is its holes and open contours. For a complex shape it counts one for any additional
        /// toolpaths, plus its components and their holes and contours. For example, a closed shape
        /// and two holes that all have toolpaths count 3.
        /// </summary>
        public int NumWithTP()
        {
            // Regenerates first so the counts reflect current toolpaths.
            SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "REGEN" });
            IEnumerable<ArtDataSet.Entity> dataSetList = this.dataSet.EntitiesOnSheetNumber(SettingsData.Globals.WorkSheet);
            
            int ret = 0;
            // Walks the top-level entities of the sheet. Nested holes, contours and components are
            // counted in the branches that follow.
            foreach (ArtDataSet.Entity item in dataSetList)
            {
                // Each entity counts at most once, however many toolpaths it has.
                if (item.GetToolPaths().Count > 0)
                    ret++;

                // Open contours have no children to count.
                if (item is ArtDataSet.OpenContour)
                    continue;

                if (item is ArtDataSet.ClosedShape)
                {
                    foreach (ArtDataSet.ClosedShape hole in ((ArtDataSet.ClosedShape)item).Holes)
                    {
                        if (hole.GetToolPaths().Count > 0)
                            ret++;
                    }

                    foreach (ArtDataSet.OpenContour oc in ((ArtDataSet.ClosedShape)item).OpenContours)
                    {
                        if (oc.GetToolPaths().Count > 0)
                            ret++;
                    }
                }
                else if (item is ArtDataSet.IComplexShape)
                {
                    ArtDataSet.IComplexShape cs = (ArtDataSet.IComplexShape)item;

                    // All additional toolpaths together count as one.
                    if (cs.AdditionalToolpaths.Count > 0)
                        ret++;

                    foreach (ArtDataSet.Entity entity in cs.ComponentShapes)
                    {
                        if (entity.GetToolPaths().Count > 0)
                            ret++;

                        // Only closed component shapes have their holes and open contours walked.
                        // Other component types count only for themselves.
                        if (entity is ArtDataSet.ClosedShape)
                        {
                            ArtDataSet.ClosedShape temp = ((ArtDataSet.ClosedShape)entity);

                            foreach (ArtDataSet.ClosedShape hole in temp.Holes)
                            {
                                if (hole.GetToolPaths().Count > 0)
                                    ret++;
                            }

                            foreach (ArtDataSet.OpenContour oc in temp.OpenContours)
                            {
                                if (oc.GetToolPaths().Count > 0)
                                    ret++;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        #region Debug

        /// <summary>
        /// Concatenates every segment of every toolpath in the selection into one message.
        /// </summary>
        internal void dataSetSelectionAll()
        {
            List<ToolPath> list = new List<ToolPath>();

            IEnumerable<ArtDataSet.Entity> selectionToExecuteOn = this.dataSet.Selection;
            foreach (ArtDataSet.Entity entity in selectionToExecuteOn)
            {                
                list.AddRange(entity.GetToolPaths());

                if (entity is ArtDataSet.OpenContour)
                    continue;

                if (entity is ArtDataSet.ClosedShape)
                {
                    ArtDataSet.ClosedShape temp = (ArtDataSet.ClosedShape)entity;
                    foreach (ArtDataSet.ClosedShape hole2 in temp.Holes)
                    {
                        list.AddRange(hole2.GetToolPaths());
                    }

                    foreach (ArtDataSet.OpenContour oc2 in temp.OpenContours)
                    {
                        list.AddRange(oc2.GetToolPaths());
                    }
                }
                else if (entity is ArtDataSet.IComplexShape)
                {
                    ArtDataSet.IComplexShape cs = (ArtDataSet.IComplexShape)entity;
                    if (cs.AdditionalToolpaths.Count > 0)
                        list.AddRange(entity.GetToolPaths());

                    foreach (ArtDataSet.Entity temp in cs.ComponentShapes)
                    {
                        list.AddRange(temp.GetToolPaths());

                        if (temp is ArtDataSet.ClosedShape)
                        {
                            ArtDataSet.ClosedShape cshape = ((ArtDataSet.ClosedShape)temp);

                            foreach (ArtDataSet.ClosedShape hole2 in cshape.Holes)
                            {
                                list.AddRange(hole2.GetToolPaths());
                            }

                            foreach (ArtDataSet.OpenContour oc2 in cshape.OpenContours)
                            {
                                list.AddRange(oc2.GetToolPaths());
                            }
                        }
                    }
                }
            }

            string deb = string.Empty;
            foreach (ToolPath path in list)
            {
                foreach (DSegment2D seg in path)
                {
                    // Segments are joined with no separator, using each segment's ToString.
                    deb += seg.ToString();
                }
            }

            ArtMessageBox.MessageBoxEx.Show(deb);
        }
        #endregion
        #endregion
      

        #region debug

        /// <summary>
        /// Drag zoom button handler: hides the parent's status bar and starts the worker, whose
        /// DoWork handler is OpenLastFile.
        /// </summary>
        private void CylaRen_Click(object sender, EventArgs e)
        {
            this._ShowHideStatusBar.Invoke(this.MdiParent, new object[] { false });
            // RunWorkerAsync throws if the worker is already running, so a second click while busy
            // does nothing.
            if (!this.backgroundWorker1.IsBusy)
            {
                this.backgroundWorker1.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Computes the bounding sphere of a mesh.
        /// </summary>
        public static float ComputeBoundingSphere(Mesh mesh, out Microsoft.DirectX.Vector3 center)
        {
            float radius;
            GraphicsStream stream = null;

            try
            {
                // The lock is read-only because the vertices are only read. The finally block
                // unlocks only if the lock succeeded.
                stream = mesh.LockVertexBuffer(LockFlags.ReadOnly);
                // Returns the radius and writes the sphere's centre to center.
                radius = Microsoft.DirectX.Direct3D.Geometry.ComputeBoundingSphere(
                    stream,
                    mesh.NumberVertices,
                    mesh.VertexFormat,
                    out center);
            }
            finally
            {
                if (stream != null)
                    mesh.UnlockVertexBuffer();
            }

            return radius;
        }

        /// <summary>
        /// Projects a sphere to a cylinder to make its vertices have [0, 1] spherical coordinates 
        /// </summary>
        /// <param name="mesh"></param>
        /// <returns>The same mesh, projected.</returns>
        private static Mesh AddTextureCoordinates(Mesh mesh)
        {
            Microsoft.DirectX.Vector3 tempVector, center;

            // Only the centre is used. Each vertex direction is measured from it.
            ComputeBoundingSphere(mesh, out center);

            // The lock reads the vertices as PositionNormalTextured. setRouterBitLength supplies
            // that layout by cloning with Position, Normal and Texture1.
            using (VertexBuffer vb = mesh.VertexBuffer)
            {
                CustomVertex.PositionNormalTextured[] data = 
                    (CustomVertex.PositionNormalTextured[])vb.Lock(
                    0,
                    typeof(CustomVertex.PositionNormalTextured),
                    LockFlags.None,
                    new int[] { mesh.NumberVertices });

                try
                {
                    for (int i = 0; i < data.Length; ++i)
                    {
                        // normalize is required for cylinderical texture coordinates
                        tempVector = Microsoft.DirectX.Vector3.Normalize(data[i].Position - center);

                        // phi is the polar angle from +Z. A direction of Z = -1 gives phi = π.
                        double phi = System.Math.Acos(tempVector.Z);

                        // Only directions pointing close to -Z (Z ≤ -0.9) get a varying V. All
                        // other vertices share V = 0.121. For example, Z = -0.95 gives phi ≈ 2.82
                        // and V ≈ 0.90, and Z = -1 gives V = 1.
                        if (tempVector.Z > -0.9)
                            data[i].Tv = 0.121f;
                        else 
                            data[i].Tv = (float)(phi / (Math.PI));   // must be between 0 and 1

                        // At the poles sin(phi) is 0, so a fixed U of 0.5 avoids dividing by zero
                        // below.
                        if (tempVector.Z == 1 || tempVector.Z == -1)
                            data[i].Tu = 0.5f;
                        else
                        {
                            // The clamp keeps rounding error from pushing the ratio past ±1, where
                            // Acos returns NaN. theta falls in [0, 0.5].
                            float theta = (float)(System.Math.Acos(System.Math.Max(System.Math.Min(tempVector.Y / System.Math.Sin(phi), 1.0), -1.0)) / (2 * Math.PI));

                            // Mirrors theta for X ≤ 0 so that U covers [0, 1] around the axis. (1,
                            // 0, 0) gives 0.25, and (0, 1, 0) gives theta 0, so U = 1.
                            data[i].Tu = tempVector.X > 0 ? theta : 1 - theta;
                        }                        
                    }
                }
                finally
                {
                    // Unlock runs even when a vertex calculation throws.
                    vb.Unlock();
                }
            }

            // The same mesh instance is returned, now with its Tu and Tv written.
            return mesh;
        }

        /// <summary>
        /// Rebuilds the bit mesh as a cylinder with 200 slices and 1 stack. It is cloned to add a
        /// texture slot, because AddTextureCoordinates needs that vertex layout. The untextured
        /// source is disposed.
        /// </summary>
        public void setRouterBitLength(float length, float diameter)
        {
            // Both end radii get the same value, so the bit is a straight cylinder, and 200 slices
            // keep its outline smooth.
            Mesh tempMesh = Mesh.Cylinder(this.display.Art3D.m_pDevice, diameter, diameter, length, 200, 1);

            this.d_Teapot = AddTextureCoordinates(tempMesh.Clone(tempMesh.Options.Value, Microsoft.DirectX.Direct3D.VertexFormats.Position
                | Microsoft.DirectX.Direct3D.VertexFormats.Normal
                | Microsoft.DirectX.Direct3D.VertexFormats.Texture1,
                this.display.Art3D.m_pDevice));
            // Normals are recomputed on the clone, which is the mesh that gets drawn.
            this.d_Teapot.ComputeNormals();

            tempMesh.Dispose();
        }

        /// <summary>
        /// The first call creates all meshes and hooks DrawMeshes into the display. It stores
        /// nothing and returns if the 3D device does not exist yet.
        /// </summary>
        public void setMachinePos(CydeDor.Vector3D Position)
        {            
            if (this.d_Teapot == null)
            {                
                if (this.display.Art3D.m_pDevice == null)
                    return;

                // Builds the default bit with length 60 and 5 passed for each end radius.
                setRouterBitLength(60, 5);

                // Torus with inner radius 1, outer radius 10, and 100 sides and rings. DrawMeshes
                // flattens it into the position marker.
                Mesh tempMesh1 = Mesh.Torus(this.display.Art3D.m_pDevice, 1, 10, 100, 100);
                this.machSegmentMesh = tempMesh1.Clone(tempMesh1.Options.Value,
                    Microsoft.DirectX.Direct3D.VertexFormats.Position
                    | Microsoft.DirectX.Direct3D.VertexFormats.Normal
                    | Microsoft.DirectX.Direct3D.VertexFormats.Texture1,
                    this.display.Art3D.m_pDevice);

                tempMesh1.Dispose();
                this.machSegmentMesh.ComputeNormals();

                // A unit cube, scaled in DrawMeshes into the table and the stock slab.
                Mesh tempMesh2 = Mesh.Box(this.display.Art3D.m_pDevice, 1, 1, 1);

                d_ZSensor = tempMesh2.Clone(
                    tempMesh2.Options.Value, 
                    Microsoft.DirectX.Direct3D.VertexFormats.Position 
                    | Microsoft.DirectX.Direct3D.VertexFormats.Normal 
                    | Microsoft.DirectX.Direct3D.VertexFormats.Texture1, 
                    this.display.Art3D.m_pDevice);

                tempMesh2.Dispose();
                d_ZSensor.ComputeNormals();

                // The hook is attached inside this first-call block only, so DrawMeshes is never
                // added twice.
                this.display.Art3D.DrawController += new EventHandler(this.DrawMeshes);
                // A relative path, so it resolves against the process's working directory.
                this.SegTexture = TextureLoader.FromFile(this.display.Art3D.m_pDevice, @"..\..\Graphics\ArtText.bmp");
                // Reset to the origin, which DrawMeshes treats as "no red marker".
                this.MeshBufferCoord = new MeshCoord(0f, 0f, 0f);
            }
            // Every call, including the first, stores the position and asks for a redraw.
            // DrawMeshes reads it on the next frame.
            this.machineSegment = new MeshCoord((float)Position.X, (float)Position.Y, (float)Position.Z);
            this.display.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Runs on each draw of the 3D view once setMachinePos has hooked it. It draws the textured
        /// bit, the blue ring at the machine's XY, the optional red marker, the table box and the
        /// stock slab, in that order. A missing Controller, cell or material throws inside the try
        /// and ends that frame's drawing.
        /// </summary>
        public void DrawMeshes(Object sender, EventArgs e)
        {            
            // Any exception while drawing is swallowed, so one failed frame does not break the
            // render loop. The light settings after the catch are restored in either case.
            try
            {
                // The device is shared with the rest of the display, so every state this drawing
                // needs is set here on each call.
                this.display.Art3D.m_pDevice.RenderState.Wrap0 = WrapCoordinates.Zero;
                // Culling is off so that box interiors and cylinder caps show from any side.
                this.display.Art3D.m_pDevice.RenderState.CullMode = Cull.None;
                this.display.Art3D.m_pDevice.RenderState.Lighting = true;
                this.display.Art3D.m_pDevice.RenderState.ZBufferEnable = true;
                this.display.Art3D.m_pDevice.RenderState.FillMode = Microsoft.DirectX.Direct3D.FillMode.Solid;
                // With source-alpha blending, the alpha of each material sets how see-through its
                // mesh is.
                this.display.Art3D.m_pDevice.RenderState.AlphaBlendEnable = true;
                this.display.Art3D.m_pDevice.RenderState.AlphaSourceBlend = Blend.SourceAlpha;
                this.display.Art3D.m_pDevice.RenderState.DestinationBlend = Blend.InvSourceAlpha;
                this.display.Art3D.m_pDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                // Light 0 is switched off and a white directional light 1 is used for these
                // meshes. Both are switched back at the end of the method.
                this.display.Art3D.m_pDevice.Lights[0].Enabled = false;
                this.display.Art3D.m_pDevice.Lights[1].Diffuse = Color.White;
                this.display.Art3D.m_pDevice.Lights[1].Specular = Color.White;
                this.display.Art3D.m_pDevice.Lights[1].Type = LightType.Directional;
                // This vector points mostly along +Z, with a small tilt toward -X and -Y.
                this.display.Art3D.m_pDevice.Lights[1].Direction = new Microsoft.DirectX.Vector3(-1f, -1f, 3f);
                this.display.Art3D.m_pDevice.Lights[1].Enabled = true;

                // router bit at the machine position
                if (this.d_Teapot != null && this.machineSegment != null)
                {
                    // Lighting is off for the bit, so its texture shows at full colour whatever
                    // the light direction.
                    this.display.Art3D.m_pDevice.RenderState.Lighting = false;
                    Material machMat1 = new Material();            
                    machMat1.Diffuse = Color.FromArgb(255, 255, 255, 255);
                    machMat1.Ambient = Color.FromArgb(255, 255, 255, 255);
                    machMat1.Specular = Color.FromArgb(255, 255, 255, 255);
                    machMat1.SpecularSharpness = 20;

                    // Stage 0 holds the bit texture. It is unbound once the bit is drawn.
                    this.display.Art3D.m_pDevice.SetTexture(0, SegTexture);
                    this.display.Art3D.m_pDevice.Material = machMat1;

                    Matrix world1 = Matrix.Identity;
                    Matrix matrix1 = Matrix.Identity;
                    float zOffset = 0;
                    // Adds half the current tool's length to Z. The D3DX cylinder is centred on
                    // its origin along Z, so with a matching mesh length its lower end sits at the
                    // machine Z. Without a tool head the bit is drawn centred on the position.
                    if (this.Controller.CurrentToolhead != null)
                        zOffset = (float)this.Controller.CurrentToolhead.CurrentTool.TotalLength / 2;

                    // Uses row-vector matrices, so in A * B the transform A is applied first.
                    // Every world matrix below is built in the order scale, then translate.
                    matrix1 = Matrix.Translation(this.machineSegment.X, this.machineSegment.Y, this.machineSegment.Z + zOffset);
                    // world1 is the identity, so the product is just the translation.
                    world1 = Matrix.Multiply(world1, matrix1);

                    this.display.Art3D.m_pDevice.Transform.World = world1;

                    this.d_Teapot.DrawSubset(0);

                    // Unbinds the texture so the meshes drawn after the bit are not textured with
                    // it.
                    this.display.Art3D.m_pDevice.SetTexture(0, null);

                    this.display.Art3D.m_pDevice.RenderState.FillMode = Microsoft.DirectX.Direct3D.FillMode.Solid;
                }

                // ring for the machine position
                Material machMat2 = new Material();
                machMat2.Diffuse = Color.Blue;
                machMat2.Ambient = Color.Blue;                
                machMat2.Specular = Color.White;
                machMat2.SpecularSharpness = 20;
                
                Matrix matrix3 = Matrix.Identity, matrix4 = Matrix.Identity, scaleMat2 = Matrix.Identity;

                // Flattens the torus into a disc marker: the outer radius 10 becomes 5 in X and Y,
                // and Z becomes 1% of its size. It is drawn at Z = 0, not at the tool Z.
                scaleMat2.Scale(0.5f, 0.5f, 0.01f);
                matrix3 = Matrix.Multiply(matrix3, scaleMat2);

                matrix4 = Matrix.Translation(this.machineSegment.X, this.machineSegment.Y, 0);

                // When the view's line scale factor is above 1, the marker grows with it.
                // Otherwise it stays at base size and is made partly transparent (alpha 200 of
                // 255).
                if (this.display.Art3D.m_CurrentView.SelRectLineScaleFactor > 1)
                    matrix3 = Matrix.Multiply(matrix3, Matrix.Scaling(this.display.Art3D.m_CurrentView.SelRectLineScaleFactor,
                        this.display.Art3D.m_CurrentView.SelRectLineScaleFactor, 
                        this.display.Art3D.m_CurrentView.SelRectLineScaleFactor));
                else
                {
                    machMat2.Diffuse = Color.FromArgb(200, machMat2.Diffuse);
                    machMat2.Ambient = Color.FromArgb(200, machMat2.Ambient); 
                    machMat2.Specular = Color.FromArgb(200, machMat2.Specular); 
                }

                // Applies the scale, then any view scaling, then the translation, so the ring is
                // sized about its own centre before it is moved.
                matrix3 = Matrix.Multiply(matrix3, matrix4);

                this.display.Art3D.m_pDevice.Transform.World = matrix3;
                this.display.Art3D.m_pDevice.Material = machMat2;                
                this.display.Art3D.m_pDevice.RenderState.FillMode = Microsoft.DirectX.Direct3D.FillMode.Solid;
                // Lighting was off for the bit, so it is turned back on for the ring.
                this.display.Art3D.m_pDevice.RenderState.Lighting = true;

                this.machSegmentMesh.DrawSubset(0);

                // A red marker is drawn only when MeshBufferCoord is not at the origin. An
                // all-zero coordinate means no marker.
                if (this.MeshBufferCoord != null)
                {
                    if (this.MeshBufferCoord.X != 0 || this.MeshBufferCoord.Y != 0 || this.MeshBufferCoord.Z != 0)
                    {
                        // This reuses the blue material, so the specular colour and sharpness
                        // carry over from the ring.
                        machMat2.Diffuse = Color.Red;
                        machMat2.Ambient = Color.Red;

                        matrix3 = Matrix.Identity;
                        Matrix matrix5 = Matrix.Identity, scaleMat1 = Matrix.Identity;

                        // Same X and Y scale as the ring, but 25 times its Z scale: 0.25 against
                        // 0.01.
                        scaleMat1.Scale(0.5f, 0.5f, 0.25f);
                        matrix3 = Matrix.Multiply(matrix3, scaleMat1);

                        // Like the ring, the marker is drawn at Z = 0.
                        matrix5 = Matrix.Translation(this.MeshBufferCoord.X, this.MeshBufferCoord.Y, 0);
                        if (this.display.Art3D.m_CurrentView.SelRectLineScaleFactor > 1)
                        {
                            matrix3 = Matrix.Multiply(matrix3, Matrix.Scaling(this.display.Art3D.m_CurrentView.SelRectLineScaleFactor,
                                this.display.Art3D.m_CurrentView.SelRectLineScaleFactor,
                                this.display.Art3D.m_CurrentView.SelRectLineScaleFactor));
                        }
                        else
                        {
                            machMat2.Diffuse = Color.FromArgb(200, machMat2.Diffuse);
                            machMat2.Ambient = Color.FromArgb(200, machMat2.Ambient);
                            machMat2.Specular = Color.FromArgb(200, machMat2.Specular);
                        }

                        matrix3 = Matrix.Multiply(matrix3, matrix5);

                        this.display.Art3D.m_pDevice.Transform.World = matrix3;                    
                        this.display.Art3D.m_pDevice.Material = machMat2;
                        this.machSegmentMesh.DrawSubset(0);
                    }
                }

                //--Table
                if (d_ZSensor != null)
                {
                    this.display.Art3D.m_pDevice.RenderState.Lighting = true;

                    Material zSensorMaterial = new Material();
                    // An alpha of 230 out of 255 gives a slightly translucent grey.
                    zSensorMaterial.Diffuse = Color.FromArgb(230, 128, 128, 128);
                    zSensorMaterial.Ambient = Color.FromArgb(230, 128, 128, 128);
                    zSensorMaterial.Specular = Color.FromArgb(230, 128, 128, 128);
                    zSensorMaterial.SpecularSharpness = 20;

                    Matrix translateMat = Matrix.Identity, scaleMat = Matrix.Identity, worldMat = Matrix.Identity;
                    // A unit box scaled to the table size. Its height is the table Z dimension
                    // minus the material thickness, so the table and stock together fill
                    // TableZDimension.
                    Microsoft.DirectX.Vector3 scale = new Microsoft.DirectX.Vector3((float)this.Controller.settings.TableXDimension,
                    (float)this.Controller.settings.TableYDimension,
                    (float)this.Controller.settings.TableZDimension - (float)SettingsData.Globals.CurrentMaterial.Thickness);

                    scaleMat.Scale(scale);
                    worldMat = Matrix.Multiply(worldMat, scaleMat);

                    // Places the box's minimum corner at the negated cell offset and its top face
                    // at offset Z minus thickness. For example, table Z 50, thickness 18 and
                    // offset Z 0 give scale Z 32, centre -34, top -18 and bottom -50.
                    translateMat = Matrix.Translation((float)-this.Controller.SelectedCell.Offset[0] + scale.X / 2,
                        (float)-this.Controller.SelectedCell.Offset[1] + scale.Y / 2,
                        (float)this.Controller.SelectedCell.Offset[2] - scale.Z / 2 - (float)SettingsData.Globals.CurrentMaterial.Thickness);

                    worldMat = Matrix.Multiply(worldMat, translateMat);
                    // The rotation comes after the translation, so the table turns about the world
                    // origin, not its own centre. Degrees are converted to radians and negated.
                    worldMat = Matrix.Multiply(worldMat, Matrix.RotationZ((float)(Math.PI * -this.Controller.SelectedCell.Degrees / 180)));

                    this.display.Art3D.m_pDevice.Transform.World = worldMat;
                    this.display.Art3D.m_pDevice.Material = zSensorMaterial;
                    this.display.Art3D.m_pDevice.RenderState.FillMode = Microsoft.DirectX.Direct3D.FillMode.Solid;
                    this.display.Art3D.m_pDevice.RenderState.Lighting = true;

                    // Drawn twice, first solid and then as a wireframe, so the box edges stay
                    // visible through the translucent fill.
                    d_ZSensor.DrawSubset(0);

                    this.display.Art3D.m_pDevice.RenderState.FillMode = Microsoft.DirectX.Direct3D.FillMode.WireFrame;
                    this.display.Art3D.m_pDevice.RenderState.Lighting = true;
                    d_ZSensor.DrawSubset(0);
                }

                //--Material
                if (d_ZSensor != null)
                {
                    this.display.Art3D.m_pDevice.RenderState.Lighting = true;

                    Material zSensorThicknessMaterial = new Material();
                    // An alpha of 100 makes the stock mostly see-through, while its specular
                    // colour is opaque red.
                    zSensorThicknessMaterial.Diffuse = Color.FromArgb(100, 255, 255, 255);
                    zSensorThicknessMaterial.Ambient = Color.FromArgb(100, 255, 255, 255);
                    zSensorThicknessMaterial.Specular = Color.FromArgb(255, 255, 0, 0);
                    zSensorThicknessMaterial.Emissive = Color.FromArgb(100, 255, 255, 255);

                    Matrix translateMat1 = Matrix.Identity, matrix_2 = Matrix.Identity, scaleMat1 = Matrix.Identity;

                    // The stock spans from the origin to twice the worksheet box centre, so it
                    // assumes the sheet starts at (0, 0). For example, a centre of (600, 300)
                    // gives a 1200 × 600 slab.
                    scaleMat1.Scale((float)this.display.Art3D.WorkSheetBoxCentreCoordinate.X * 2, (float)this.display.Art3D.WorkSheetBoxCentreCoordinate.Y * 2
                        , (float)SettingsData.Globals.CurrentMaterial.Thickness);
                    // *= keeps the scale-then-translate order used for the other meshes.
                    matrix_2 *= scaleMat1;

                    // The slab's top sits 0.0001 below Z = 0, so geometry drawn at Z = 0 is not
                    // hidden by the stock face. For example, a thickness of 18 gives a centre of
                    // -9.0001 and a top of -0.0001.
                    translateMat1 = Matrix.Translation((float)this.display.Art3D.WorkSheetBoxCentreCoordinate.X, (float)this.display.Art3D.WorkSheetBoxCentreCoordinate.Y,
                        (float)(-SettingsData.Globals.CurrentMaterial.Thickness / 2)
                        - 0.0001f
                        );
                    matrix_2 *= translateMat1;
                    this.display.Art3D.m_pDevice.Transform.World = matrix_2;
                    this.display.Art3D.m_pDevice.Material = zSensorThicknessMaterial;
                    this.display.Art3D.m_pDevice.RenderState.FillMode = Microsoft.DirectX.Direct3D.FillMode.Solid;
                    this.display.Art3D.m_pDevice.RenderState.Lighting = true;
                    d_ZSensor.DrawSubset(0);
                }

                // Restores the cull mode that the rest of the display draws with. This line is
                // inside the try, so an exception skips it.
                this.display.Art3D.m_pDevice.RenderState.CullMode = Cull.CounterClockwise;
            }
            catch (Exception)
            {
            }

            // Runs even when drawing threw, so lights 0 and 1 always end in the state the main
            // display expects.
            this.display.Art3D.m_pDevice.Lights[0].Enabled = true;
            this.display.Art3D.m_pDevice.Lights[1].Enabled = false;
        }

        #endregion

        // changes made for docking tabpagepanel to re-show buttons
        private void setTabPageToolsDisplayed(List<String> tabsToUse)
        {
            // The caller's list is changed in place. When it does not name
            // toolStripButtonModesMain, ModesMain is inserted at index 0 and five common strips
            // are appended. A list that already names ModesMain gets none of them.
            List<ToolStrip> shownPanels = new List<ToolStrip>();

            //Common main tabs, always displayed in all sequnces of event.
            if (!tabsToUse.Contains("toolStripButtonModesMain"))
            {
                // For example, ["toolStripButtonModesSecond"] becomes [ModesMain, ModesSecond,
                // Imports, ClosedOps, UpdaterParent, ViewOps, PanelingOps].
                tabsToUse.Insert(0, this.toolStripButtonModesMain.Name);
                tabsToUse.Add("toolStripDropDownButtonImports");
                tabsToUse.Add("toolStripDropDownButtonClosedOps");
                tabsToUse.Add(this.toolStripUpdaterParent.Name);
                tabsToUse.Add("toolStripViewOps");
                tabsToUse.Add(this.toolStripPanelingOps.Name);
            }

            // Strips named in the list are shown and all others are hidden. Visible is set only
            // when it changes.
            for (int i = 0; i < this._toolbarPanels.Count; i++)
            {
                var p = this._toolbarPanels[i];

                //All panels that need to be shown will be displayed.
                if (tabsToUse.Contains(p.Name))
                {
                    // shownPanels keeps _toolbarPanels order, but only its Count is used below.
                    shownPanels.Add(p);
                    if (!p.Visible)
                        p.Visible = true;
                }
                //All other panels, restore defaults.
                else if (p.Visible)
                    p.Visible = false;
            }

            // docking buttons to control panel
            int currWidth = 0;
            int currTallestHeight = 0;

            for (int i = 0; i < shownPanels.Count; i++)
            {
                // The loop runs shownPanels.Count times over the first names in tabsToUse, so
                // placement follows the order of the names. A name with no matching strip gives
                // null and uses up one pass.
                ToolStrip view = this._toolbarPanels.Find(x => x.Name == tabsToUse[i]);

                // Only strips that sit in touchStripPanel are laid out here. Strips joined to the
                // touch column or emptied into drop-downs are skipped.
                if (view != null && view.Parent == touchStripPanel)
                {
                    // Keeps the largest height seen so far.
                    if (!(currTallestHeight >= view.Height))
                        currTallestHeight = view.Height;

                    // Strips are laid left to right from x = 0, each starting where the previous
                    // one's preferred width ends.
                    view.Left = currWidth;

                    view.Top = 0;

                    // A strip that would run past the panel's right edge is limited to the
                    // remaining width.
                    if (view.Left + view.PreferredSize.Width > this.touchStripPanel.Width)
                    {
                        //width of reserved display must be
                        view.MaximumSize = new Size(this.touchStripPanel.Width - view.Left + 1,
                            view.Height);
                    }

                    // For example, preferred widths of 300 and 250 place the strips at Left 0 and
                    // 300.
                    currWidth += view.PreferredSize.Width;
                }
            }
            // The panel takes the height of the tallest strip it laid out.
            this.touchStripPanel.Height = currTallestHeight;
        }

        /// <summary>
        /// Focus of toolbar mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripDropDownButtonClosedOps_Click(object sender, EventArgs e)
        {
            // Shows ModesSecond plus the common strips, the same set InitStandardTS ends with.
            List<String> tabsToUse = new List<String>();
            tabsToUse.Add("toolStripButtonModesSecond");
            this.setTabPageToolsDisplayed(tabsToUse); 
        }

        private void toolStripButtonModesMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        private void navigateToolStripMain(object sender, EventArgs e)
        {
            // Neither name is ModesMain, so the common strips are shown as well.
            List<string> tabsToUse = new List<string>();
            tabsToUse.Add("toolStripSelectOps");
            tabsToUse.Add("toolStripLineSegments");
            this.setTabPageToolsDisplayed(tabsToUse);
        }

        private void navigateToolStripMain2(object sender, EventArgs e)
        {
            // The list names ModesMain, so no common strips are added. Only toolStripMain and
            // ModesMain stay visible.
            List<string> tabsToUse = new List<string>();
            tabsToUse.Add("toolStripMain");
            tabsToUse.Add("toolStripButtonModesMain");
            this.setTabPageToolsDisplayed(tabsToUse);
        }

        private void navigateToolStripMain3(object sender, EventArgs e)
        {
            // Each click opens another modeless select wizard that is given this form.
            DynSelectWizard DSW = new DynSelectWizard(this);
            DSW.Show();
        }

        /// <summary>
        /// Moves the main menu entries into a settings drop down button.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Takes the first MenuStrip among the parent's controls.
            MenuStrip mainMenuStrip = null;
            foreach (System.Windows.Forms.Control ctrl in SettingsData.Globals.MdiParent.Controls)
            {
                if (ctrl is MenuStrip)
                {
                    mainMenuStrip = (MenuStrip)ctrl;
                    break;
                }
            }

            ToolStripDropDownButton dropDownButton = null;
            // The drop-down is reused when ModesSecond already holds one with this key, so later
            // clicks move any new menu entries into the same button.
            if (this.toolStripButtonModesSecond.Items.ContainsKey("toolStripDropDownButtonSettings"))
            {
                dropDownButton = (ToolStripDropDownButton)this.toolStripButtonModesSecond.Items["toolStripDropDownButtonSettings"];
            }
            else
            {
                // The ClosedOps button's large image is used as the icon.
                dropDownButton = new ToolStripDropDownButton("Settings", this.toolStripDropDownButtonClosedOps.ImageLarge);
                dropDownButton.DropDown = new ToolStripDropDown();
                dropDownButton.Name = "toolStripDropDownButtonSettings";
            }
            
            // Index 0 each time: adding the item to the drop-down removes it from the menu strip,
            // so Count shrinks until the menu is empty.
            while (mainMenuStrip.Items.Count > 0)
            {
                dropDownButton.DropDown.Items.Add(mainMenuStrip.Items[0]);
            }
            
            mainMenuStrip.Visible = false;
            this.toolStripButtonModesSecond.Items.Add(dropDownButton);

            // The starting values are lower bounds: each item ends up at least 50 wide and 5 tall.
            int width = 50;
            int height = 5;

            // The first pass lets items autosize at 12 pt to find the widest and tallest.
            foreach (ToolStripItem item in dropDownButton.DropDown.Items)
            {
                item.AutoSize = true;
                // Each item gets a new 12-point font of its own family.
                item.Font = new Font(item.Font.FontFamily, 12);
                item.TextAlign = ContentAlignment.MiddleLeft;

                width = Math.Max(width, item.Width);
                height = Math.Max(height, item.Height);

            }

            // All items get the widest width plus 10% and the tallest height. For example, a
            // widest item of 120 gives 132.
            width = (int)(width * 1.1f);
            foreach (ToolStripItem item in dropDownButton.DropDown.Items)
            {
                item.AutoSize = false;
                item.Width = width;
                item.Height = height;
            }

        }

        /// <summary>
        /// Shows the viewing panels, then enters drag-zoom mode.
        /// </summary>
        private void buttonController_Click(object sender, EventArgs e)
        {
            this.ShowButtonController();            
            this.usingDragZoom = true;
        }

        private void viewMenu_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Focus of toolbar mode toolstrip.
        /// </summary>
        private void toolStripButtonModesMain_Click(object sender, EventArgs e)
        {
            // Shows ClosedOps and toolStripMain with the common strips. ClosedOps is also one of
            // the common names, so the list names it twice.
            List<String> tabsToUse = new List<String>();
            tabsToUse.Add("toolStripDropDownButtonClosedOps");
            tabsToUse.Add("toolStripMain");
            this.setTabPageToolsDisplayed(tabsToUse);
        }

        private void toolStripButtonEx1_Click(object sender, EventArgs e)
        {
            // Nothing happens when the check for a delete returns false.
            if (this.dataSet.IsSelectionValidForOperation(ArtDataSet.EntityOperationType.Delete, true, "Delete"))
            {
                // The camera is frozen through delete and REGEN, so the view does not jump.
                this.display.Art3D.m_CurrentView.FreezeCamera = true;
                // Multiple undo is enabled only around the delete, so it can be undone as one
                // step.
                this.dataSet.EnableMutipleUndo();
                this.dataSet.DeleteSelection();
                // _Execute was resolved from the parent in the globals and is invoked on
                // this.MdiParent.
                _Execute.Invoke(
                    this.MdiParent,
                    new object[] { "REGEN" });
                this.dataSet.DisableMutipleUndo();
                this.display.Art3D.m_CurrentView.FreezeCamera = false;
            }
        }

        private void but_negate_Click(object sender, EventArgs e)
        {
            NegateShapes();
        }
        
        /// <summary>
        /// Divide button handler, reached through but_negate_Click. It checks the selection like
        /// delete does, and the parent's NEGATE command does the work between enabling and
        /// disabling multiple undo.
        /// </summary>
        public void NegateShapes()
        {
            if (this.dataSet.IsSelectionValidForOperation(ArtDataSet.EntityOperationType.Negate, true, "Negate"))
            {
                this.dataSet.EnableMutipleUndo();
                SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { string.Format("NEGATE") });
                this.dataSet.DisableMutipleUndo();
                display.Art3D.UpdateDisplay = true;
            }
        }

        private void but_group_Click(object sender, EventArgs e)
        {
            if (this.dataSet.IsSelectionValidForOperation(ArtDataSet.EntityOperationType.Group, true, "Group"))
            {
                this.dataSet.EnableMutipleUndo();
                // No redraw is requested here, unlike NegateShapes.
                SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { string.Format("GROUP") });
                this.dataSet.DisableMutipleUndo();
            }
        }

        private void but_ungroup_Click(object sender, EventArgs e)
        {
            if (this.dataSet.IsSelectionValidForOperation(ArtDataSet.EntityOperationType.Ungroup, true, "Ungroup"))
            {
                // UNGROUP runs without enabling multiple undo, unlike GROUP.
                SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { string.Format("UNGROUP") });
            }
        }
        
        private void but_linearCopy_Click(object sender, EventArgs e)
        {            
            // A new panel is created on every click. While it is docked in the container, the
            // status panel is hidden, and it is shown again when the panel closes.
            this.LinearCopyPanel = new DynLinearCopy(this);
            this.LinearCopyPanel.TopLevel = false;
            this.container.Controls.Add(this.LinearCopyPanel);

            this.DynStatus.Visible = false;
            this.LinearCopyPanel.Show();
            this.LinearCopyPanel.Dock = DockStyle.Fill;
            this.LinearCopyPanel.BringToFront();
            this.LinearCopyPanel.FormClosed += (sender1, e1) =>
            {
                this.container.Controls.Remove(this.LinearCopyPanel);
                this.DynStatus.Visible = true;
            };
        }

        // for dynamic linearcopy panel
        public CydeDor.Bounds GetBounds()
        {
            // Computed fresh from the current selection on every call.
            return DataTools.Methods.GetBounds(this.dataSet.Selection);
        }

        /// <summary>
        /// True when the text contains an unsigned number anywhere that is not preceded by '-' or a
        /// digit. For example, "ab 3.5" gives true and "-5" gives false.
        /// </summary>
        public static bool IsNumeric(string input)
        {
            // The lookbehind rejects a '-' or digit before the number and the lookahead rejects a
            // digit after it. A number between letters still counts: "x12y" gives true. A new
            // Regex is built on every call.
            Regex reg = new Regex(@"(?<![-0-9])[0-9]+(\.[0-9]+)?(?![0-9])");
            return reg.IsMatch(input);
        }

        /// <summary>
        /// Walks child controls recursively. A TextBox tagged "R" with numeric text gets the
        /// numeric keypad, and other text boxes get the keyboard. Each call adds another handler.
        /// The argument must be a Control.ControlCollection.
        /// </summary>
        public static void EnableTouchKeyboard(Object ctrls)
        {
            foreach (Control cntrl in (Control.ControlCollection)ctrls)
            {
                if (cntrl is TextBox)
                {
                    TextBox tb = (TextBox)cntrl;
                    // The Tag test applies only to TextBox. A MaskedTextBox is judged by its text
                    // alone.
                    if ((string)tb.Tag == "R" && IsNumeric(tb.Text))
                    {
                        tb.MouseClick += new MouseEventHandler(showKeypad_MouseClick);
                        continue;
                    }

                    tb.MouseClick += new MouseEventHandler(showKeyboard_MouseClick);
                }
                else if (cntrl is MaskedTextBox)
                {
                    MaskedTextBox maskTB = (MaskedTextBox)cntrl;

                    if (IsNumeric(maskTB.Text))
                        maskTB.MouseClick += new MouseEventHandler(showKeypad_MouseClick);
                    else
                        maskTB.MouseClick += new MouseEventHandler(showKeyboard_MouseClick);
                }
                else
                    EnableTouchKeyboard(cntrl.Controls);
            }
        }

        public static void showKeyboard_MouseClick(object sender, MouseEventArgs e)
        {
            // A click with exactly Ctrl held is ignored, so the text can be edited without the
            // on-screen keyboard.
            if (ModifierKeys == Keys.Control)
                return;

            if (sender is TextBox)
            {
                TextBox tb = (TextBox)sender;
                // The returned text replaces the box's content.
                tb.Text = DynKeyboard.GetValue(tb.Text, false, tb.Multiline);
            }
            else if (sender is MaskedTextBox)
            {
                MaskedTextBox tb = (MaskedTextBox)sender;
                tb.Text = DynKeyboard.GetValue(tb.Text, false);
            }
        }

        public static void showKeypad_MouseClick(object sender, MouseEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tb = (TextBox)sender;
                // A missing or non-string Tag is replaced with "R", so the keypad always gets a
                // string.
                if (tb.Tag == null || !(tb.Tag.GetType() == typeof(string)))
                    tb.Tag = "R"; // ignore when text is unknown
                DynNumericKeypad DNK = new DynNumericKeypad(tb.Text, tb.Tag.ToString());
                // ShowDialog blocks until the keypad closes, and its Value then replaces the text
                // whatever the dialog result.
                DNK.ShowDialog();
                tb.Text = DNK.Value;
            }
            else if (sender is MaskedTextBox)
            {
                MaskedTextBox tb = (MaskedTextBox)sender;
                if (tb.Tag == null || !(tb.Tag.GetType() == typeof(string)))
                    tb.Tag = "R"; // ignore when text is unknown
                DynNumericKeypad DNK = new DynNumericKeypad(tb.Text, tb.Tag.ToString());
                DNK.ShowDialog();
                tb.Text = DNK.Value;
            }
         }

        #region linear array
        private void but_dragZoom_Click(object sender, EventArgs e)
        {
            // Array / Pattern button handler. It docks a new array-copy panel the same way as the
            // linear copy panel and shows the status panel again when that panel closes.
            this.ArrayPanel = new DynArrayCopy(this);
            this.ArrayPanel.TopLevel = false;
            this.container.Controls.Add(this.ArrayPanel);

            this.DynStatus.Visible = false;
            this.ArrayPanel.Show();
            this.ArrayPanel.Dock = DockStyle.Fill;
            this.ArrayPanel.BringToFront();
            this.ArrayPanel.FormClosed += (sender1, e1) =>
            {
                this.container.Controls.Remove(this.ArrayPanel);
                this.DynStatus.Visible = true;
            };
        }
        #endregion

        #region Machine Controller Stuff

        /// <summary>
        /// Creates a new controller and hides every machine status label. The status thread is
        /// started only if it is not already running, because starting a running thread throws.
        /// </summary>
        public void InitialiseController()
        {            
            // Each call replaces any earlier controller.
            this.Controller = new MachController();
            // Hides the machine status
            foreach (ToolStripStatusLabel ts in this.MachinePosStatusBar.Items)
            {
                ts.Visible = false;
            }

            if (!this.Controller.StatusChecker.IsAlive)
            {
                this.Controller.StatusChecker.Start();
            }
        }

        /// <summary>
        /// Hides everything in the bottom panel, including the logo and the status strip. While
        /// DynOrigin is shown, clicks in the 3D view jog the machine.
        /// </summary>
        private void controlPanel_Click(object sender, EventArgs e)
        {
            // clean the bottom panel
            foreach (Control cntrl in this.bottomPanel.Controls)
                cntrl.Visible = false;

            // Only DynOrigin is made visible again, and its RecommendedHeight sets the panel's
            // height.
            this.DynOrigin.Visible = true;
            this.DynOrigin.BringToFront();

            this.bottomPanel.Height = this.DynOrigin.RecommendedHeight;
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region ICylaRen Members
        object ICylaRen.Parse(string par)
        {
            // An explicit interface member, reachable only through an ICylaRen reference. It
            // forwards to Parser.Parse.
            return Parser.Parse(par);
        }

        #endregion

        private void AutoPanel_Click(object sender, EventArgs e)
        {
            // clean the bottom panel
            foreach (Control cntrl in this.bottomPanel.Controls)
                cntrl.Visible = false;

            // Only DynAuto is made visible again.
            this.DynAuto.Visible = true;
            this.DynAuto.BringToFront();

            // The bottom panel is sized to the auto panel's preferred height.
            this.bottomPanel.Height = this.DynAuto.PreferredSize.Height;
        }
        
        /// <summary>
        /// Saves the user account settings, then lets the controller shut down. It also runs when
        /// Execute receives EXIT.
        /// </summary>
        private void Form1_Closing(object sender, FormClosingEventArgs e)
        {
            // Saves first, then closes the controller through the static MachController.I rather
            // than this.Controller.
            bool ret = this.UAC.Save(true);

            MachController.I.Closing();
        }
        
        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            // Safety button handler: shows navigateMenuStrip and toolStripUpdaterParent plus the
            // common strips. UpdaterParent is also one of the common names.
            List<string> temp = new List<string>();
            temp.Add("navigateMenuStrip");
            temp.Add("toolStripUpdaterParent");            
            this.setTabPageToolsDisplayed(temp);
        }
        
        /// <summary>
        /// A null list means the current selection. ZoomEntities is used only to work out the
        /// target view. The camera is put back straight away, and the timer animates to the target.
        /// </summary>
        public void ZoomOutToEntities(IList<ArtDataSet.Entity> entities)
        {
            if (entities == null)
                entities = this.dataSet.Selection;

            float currentZoom = this.display.Art3D.m_CurrentView.OrthoZoomFactor;

            Microsoft.DirectX.Vector3 currentCameraPosition = this.display.Art3D.m_CurrentView.CameraPosition;

            // The camera position and zoom read after ZoomEntities become the queued target, and
            // the saved values are then put back.
            this.display.ZoomEntities(entities);

            // Targets are queued in static lists shared by every instance, so successive calls
            // animate in turn. The zoom target is 1.2 times the fitted zoom, and never below 0.03.
            m_animateCameraPositions.Add(this.display.Art3D.m_CurrentView.CameraPosition);
            // For example, a fitted zoom of 2 queues 2.4, and a fitted zoom of 0.02 queues 0.03.
            m_animateCameraZoomFactors.Add(Math.Max(0.03f, this.display.Art3D.m_CurrentView.OrthoZoomFactor * 1.2f));

            this.display.Art3D.m_CurrentView.CameraPosition = currentCameraPosition;
            this.display.Art3D.m_CurrentView.OrthoZoomFactor = currentZoom;

            // The timer moves the camera only while toolStripButtonEx9 is checked. Otherwise it
            // disables itself and leaves the queue as it is.
            this.asdaTimer.Enabled = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components holds asdaTimer, so disposing the container releases the timer along
                // with the form.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCylaRen));
            this.standardTS = new System.Windows.Forms.ToolStrip();
            this.but_selAll = new ArtControlLibrary.ToolStripButtonEx();
            this.but_selWiz = new ArtControlLibrary.ToolStripButtonEx();
            this.but_move = new ArtControlLibrary.ToolStripButtonEx();
            this.but_dragZoom = new ArtControlLibrary.ToolStripButtonEx();
            this.but_undo = new ArtControlLibrary.ToolStripButtonEx();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.mainMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.display_functionsTS = new System.Windows.Forms.ToolStrip();
            this.buttonController = new ArtControlLibrary.ToolStripButtonEx();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.MachinePosStatusBar = new System.Windows.Forms.StatusStrip();
            this.xPos = new System.Windows.Forms.ToolStripStatusLabel();
            this.yPos = new System.Windows.Forms.ToolStripStatusLabel();
            this.zPos = new System.Windows.Forms.ToolStripStatusLabel();
            this.xabsposlabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.yabsposlabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.zabsposlabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.xwcptrans = new System.Windows.Forms.ToolStripStatusLabel();
            this.ywcptrans = new System.Windows.Forms.ToolStripStatusLabel();
            this.zwcptrans = new System.Windows.Forms.ToolStripStatusLabel();
            this.diaValuelabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.angleValuelabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.rpmValuelabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toollabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.spin2label = new System.Windows.Forms.ToolStripStatusLabel();
            this.feedratelabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.powerStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripButtonModesMain = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButtonClosedOps = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesSecond = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonModesEdit = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesSelect = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonSettings = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonOpenArtCFolder = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesTransform = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonMachine = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonAuto = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonProgramMach = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesButton10 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonToolChanger2 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonUpdateMachine1234 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonEx9 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripUpdaterParent = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonBluePrint = new ArtControlLibrary.ToolStripButtonEx();
            this.container = new System.Windows.Forms.Panel();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonModesButton1 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesButton2 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesButton7 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesButton6 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesButton4 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonModesButton11 = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonGroup = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripButtonUngroup = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonDelete = new ArtControlLibrary.ToolStripButtonEx();
            this.touchStripPanel = new System.Windows.Forms.Panel();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.showKeyboard_button = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.asdaTimer = new System.Windows.Forms.Timer(this.components);
            this.toolStripLineSegments = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonClearWorkSheet = new ArtControlLibrary.ToolStripButtonEx();
            this.toolStripPanelingOps = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
            this.standardTS.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.display_functionsTS.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.MachinePosStatusBar.SuspendLayout();
            this.toolStripButtonModesMain.SuspendLayout();
            this.toolStripButtonModesSecond.SuspendLayout();
            this.toolStripUpdaterParent.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.toolStripLineSegments.SuspendLayout();
            this.toolStripPanelingOps.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardTS
            // 
            this.standardTS.Dock = System.Windows.Forms.DockStyle.None;
            this.standardTS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.but_selAll,
            this.but_selWiz,
            this.but_move,
            this.but_dragZoom,
            this.but_undo});
            this.standardTS.Location = new System.Drawing.Point(592, 408);
            this.standardTS.Name = "standardTS";
            this.standardTS.Size = new System.Drawing.Size(136, 25);
            this.standardTS.TabIndex = 31;
            this.standardTS.Text = "toolStrip1";
            // 
            // but_selAll
            // 
            this.but_selAll.AutoRepeatDelay = 0;
            this.but_selAll.AutoRepeatInterval = 0;
            this.but_selAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.but_selAll.Image = ((System.Drawing.Image)(resources.GetObject("but_selAll.Image")));
            this.but_selAll.ImageLarge = null;
            this.but_selAll.ImageSmall = ((System.Drawing.Image)(resources.GetObject("but_selAll.ImageSmall")));
            this.but_selAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.but_selAll.Name = "but_selAll";
            this.but_selAll.Size = new System.Drawing.Size(23, 22);
            this.but_selAll.Text = "but_selAll";
            this.but_selAll.UseLargeImage = false;
            this.but_selAll.Click += new System.EventHandler((object a, EventArgs e) =>
            {
                this.SelectAllOnSheet();
            });
            // 
            // but_selWiz
            // 
            this.but_selWiz.AutoRepeatDelay = 0;
            this.but_selWiz.AutoRepeatInterval = 0;
            this.but_selWiz.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.but_selWiz.Image = ((System.Drawing.Image)(resources.GetObject("but_selWiz.Image")));
            this.but_selWiz.ImageLarge = null;
            this.but_selWiz.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.but_selWiz.ImageSmall = ((System.Drawing.Image)(resources.GetObject("but_selWiz.ImageSmall")));
            this.but_selWiz.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.but_selWiz.Name = "but_selWiz";
            this.but_selWiz.Size = new System.Drawing.Size(23, 22);
            this.but_selWiz.Text = "but_selWiz";
            this.but_selWiz.UseLargeImage = false;
            this.but_selWiz.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // but_move
            // 
            this.but_move.AutoRepeatDelay = 0;
            this.but_move.AutoRepeatInterval = 0;
            this.but_move.Image = null;
            this.but_move.ImageLarge = null;
            this.but_move.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.but_move.ImageSmall = null;
            this.but_move.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.but_move.Name = "but_move";
            this.but_move.Size = new System.Drawing.Size(32, 22);
            this.but_move.Text = "Move";
            this.but_move.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.but_move.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.but_move.UseLargeImage = false;
            this.but_move.Click += new System.EventHandler(this.but_move_Click);
            // 
            // but_dragZoom
            // 
            this.but_dragZoom.AutoRepeatDelay = 0;
            this.but_dragZoom.AutoRepeatInterval = 0;
            this.but_dragZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.but_dragZoom.Image = ((System.Drawing.Image)(resources.GetObject("but_dragZoom.Image")));
            this.but_dragZoom.ImageLarge = null;
            this.but_dragZoom.ImageSmall = ((System.Drawing.Image)(resources.GetObject("but_dragZoom.ImageSmall")));
            this.but_dragZoom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.but_dragZoom.Name = "but_dragZoom";
            this.but_dragZoom.Size = new System.Drawing.Size(23, 22);
            this.but_dragZoom.Text = "drag zoom";
            this.but_dragZoom.UseLargeImage = false;
            this.but_dragZoom.Click += new System.EventHandler(this.CylaRen_Click);
            // 
            // but_undo
            // 
            this.but_undo.AutoRepeatDelay = 0;
            this.but_undo.AutoRepeatInterval = 0;
            this.but_undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.but_undo.Image = ((System.Drawing.Image)(resources.GetObject("but_undo.Image")));
            this.but_undo.ImageLarge = null;
            this.but_undo.ImageSmall = ((System.Drawing.Image)(resources.GetObject("but_undo.ImageSmall")));
            this.but_undo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.but_undo.Name = "but_undo";
            this.but_undo.Size = new System.Drawing.Size(23, 22);
            this.but_undo.Text = "but_undo";
            this.but_undo.UseLargeImage = false;
            this.but_undo.Click += new System.EventHandler(this.but_undo_Click);
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mainMenu});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1233, 24);
            this.menuStrip.TabIndex = 1;
            this.menuStrip.Text = "menuStrip1";
            // 
            // mainMenu
            // 
            this.mainMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(72, 20);
            this.mainMenu.Text = "填充(&B)";
            this.mainMenu.Click += new System.EventHandler((object a, EventArgs e) =>
            {
                return;
            });
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.fileToolStripMenuItem.Text = "文件(&F)";
            this.fileToolStripMenuItem.Click += new System.EventHandler(this.but_undo_Click);
            // 
            // display_functionsTS
            // 
            this.display_functionsTS.Dock = System.Windows.Forms.DockStyle.Left;
            this.display_functionsTS.Enabled = false;
            this.display_functionsTS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonController});
            this.display_functionsTS.Location = new System.Drawing.Point(0, 0);
            this.display_functionsTS.Name = "display_functionsTS";
            this.display_functionsTS.Size = new System.Drawing.Size(32, 549);
            this.display_functionsTS.TabIndex = 2;
            this.display_functionsTS.Text = "display_functionsTS";
            this.display_functionsTS.Visible = false;
            // 
            // buttonController
            // 
            this.buttonController.AutoRepeatDelay = 0;
            this.buttonController.AutoRepeatInterval = 0;
            this.buttonController.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonController.Image = ((System.Drawing.Image)(resources.GetObject("buttonController.Image")));
            this.buttonController.ImageLarge = null;
            this.buttonController.ImageSmall = ((System.Drawing.Image)(resources.GetObject("buttonController.ImageSmall")));
            this.buttonController.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonController.Name = "buttonController";
            this.buttonController.Size = new System.Drawing.Size(21, 20);
            this.buttonController.Text = "buttonController";
            this.buttonController.UseLargeImage = false;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OpenLastFile);
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.Color.White;
            this.bottomPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bottomPanel.Controls.Add(this.pictureBox1);
            this.bottomPanel.Controls.Add(this.MachinePosStatusBar);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 447);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(1233, 102);
            this.bottomPanel.TabIndex = 32;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::CylaRen.Properties.Resources.Logo_small;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(351, 71);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // MachinePosStatusBar
            // 
            this.MachinePosStatusBar.BackColor = System.Drawing.SystemColors.Control;
            this.MachinePosStatusBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MachinePosStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xPos,
            this.yPos,
            this.zPos,
            this.xabsposlabel,
            this.yabsposlabel,
            this.zabsposlabel,
            this.xwcptrans,
            this.ywcptrans,
            this.zwcptrans,
            this.diaValuelabel,
            this.angleValuelabel,
            this.rpmValuelabel,
            this.toollabel,
            this.spin2label,
            this.feedratelabel,
            this.powerStatus});
            this.MachinePosStatusBar.Location = new System.Drawing.Point(0, 71);
            this.MachinePosStatusBar.Name = "MachinePosStatusBar";
            this.MachinePosStatusBar.Size = new System.Drawing.Size(1229, 27);
            this.MachinePosStatusBar.SizingGrip = false;
            this.MachinePosStatusBar.TabIndex = 3;
            this.MachinePosStatusBar.Text = "statusStrip2";
            this.MachinePosStatusBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler((object a, ToolStripItemClickedEventArgs e) =>
            {
                return;
            });
            // 
            // xPos
            // 
            this.xPos.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xPos.ForeColor = System.Drawing.Color.Black;
            this.xPos.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.xPos.Name = "xPos";
            this.xPos.Size = new System.Drawing.Size(49, 30);
            this.xPos.Text = "20.45";
            // 
            // yPos
            // 
            this.yPos.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.yPos.ForeColor = System.Drawing.Color.Black;
            this.yPos.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.yPos.Name = "yPos";
            this.yPos.Size = new System.Drawing.Size(49, 30);
            this.yPos.Text = "20.45";
            // 
            // zPos
            // 
            this.zPos.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zPos.ForeColor = System.Drawing.Color.Black;
            this.zPos.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.zPos.Name = "zPos";
            this.zPos.Size = new System.Drawing.Size(49, 30);
            this.zPos.Text = "20.45";
            // 
            // xabsposlabel
            // 
            this.xabsposlabel.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xabsposlabel.ForeColor = System.Drawing.Color.Black;
            this.xabsposlabel.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.xabsposlabel.Name = "xabsposlabel";
            this.xabsposlabel.Size = new System.Drawing.Size(49, 30);
            this.xabsposlabel.Text = "20.45";
            // 
            // yabsposlabel
            // 
            this.yabsposlabel.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.yabsposlabel.ForeColor = System.Drawing.Color.Black;
            this.yabsposlabel.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.yabsposlabel.Name = "yabsposlabel";
            this.yabsposlabel.Size = new System.Drawing.Size(49, 30);
            this.yabsposlabel.Text = "20.45";
            // 
            // zabsposlabel
            // 
            this.zabsposlabel.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zabsposlabel.ForeColor = System.Drawing.Color.Black;
            this.zabsposlabel.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.zabsposlabel.Name = "zabsposlabel";
            this.zabsposlabel.Size = new System.Drawing.Size(49, 30);
            this.zabsposlabel.Text = "20.45";
            // 
            // xwcptrans
            // 
            this.xwcptrans.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xwcptrans.ForeColor = System.Drawing.Color.Black;
            this.xwcptrans.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.xwcptrans.Name = "xwcptrans";
            this.xwcptrans.Size = new System.Drawing.Size(49, 30);
            this.xwcptrans.Text = "20.45";
            // 
            // ywcptrans
            // 
            this.ywcptrans.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ywcptrans.ForeColor = System.Drawing.Color.Black;
            this.ywcptrans.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.ywcptrans.Name = "ywcptrans";
            this.ywcptrans.Size = new System.Drawing.Size(49, 30);
            this.ywcptrans.Text = "20.45";
            // 
            // zwcptrans
            // 
            this.zwcptrans.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zwcptrans.ForeColor = System.Drawing.Color.Black;
            this.zwcptrans.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.zwcptrans.Name = "zwcptrans";
            this.zwcptrans.Size = new System.Drawing.Size(49, 30);
            this.zwcptrans.Text = "20.45";
            // 
            // diaValuelabel
            // 
            this.diaValuelabel.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.diaValuelabel.ForeColor = System.Drawing.Color.Black;
            this.diaValuelabel.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.diaValuelabel.Name = "diaValuelabel";
            this.diaValuelabel.Size = new System.Drawing.Size(49, 30);
            this.diaValuelabel.Text = "20.45";
            // 
            // angleValuelabel
            // 
            this.angleValuelabel.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.angleValuelabel.ForeColor = System.Drawing.Color.Black;
            this.angleValuelabel.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.angleValuelabel.Name = "angleValuelabel";
            this.angleValuelabel.Size = new System.Drawing.Size(49, 30);
            this.angleValuelabel.Text = "20.45";
            // 
            // rpmValuelabel
            // 
            this.rpmValuelabel.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rpmValuelabel.ForeColor = System.Drawing.Color.Black;
            this.rpmValuelabel.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.rpmValuelabel.Name = "rpmValuelabel";
            this.rpmValuelabel.Size = new System.Drawing.Size(49, 30);
            this.rpmValuelabel.Text = "20.45";
            // 
            // toollabel
            // 
            this.toollabel.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toollabel.ForeColor = System.Drawing.Color.Black;
            this.toollabel.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.toollabel.Name = "toollabel";
            this.toollabel.Size = new System.Drawing.Size(49, 30);
            this.toollabel.Text = "20.45";
            // 
            // spin2label
            // 
            this.spin2label.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.spin2label.ForeColor = System.Drawing.Color.Black;
            this.spin2label.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.spin2label.Name = "spin2label";
            this.spin2label.Size = new System.Drawing.Size(49, 30);
            this.spin2label.Text = "20.45";
            // 
            // feedratelabel
            // 
            this.feedratelabel.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.feedratelabel.ForeColor = System.Drawing.Color.Black;
            this.feedratelabel.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.feedratelabel.Name = "feedratelabel";
            this.feedratelabel.Size = new System.Drawing.Size(49, 30);
            this.feedratelabel.Text = "20.45";
            // 
            // powerStatus
            // 
            this.powerStatus.Font = new System.Drawing.Font("Maiandra GD", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.powerStatus.ForeColor = System.Drawing.Color.Black;
            this.powerStatus.Margin = new System.Windows.Forms.Padding(0, -1, 0, -2);
            this.powerStatus.Name = "powerStatus";
            this.powerStatus.Size = new System.Drawing.Size(49, 30);
            this.powerStatus.Text = "20.45";
            this.powerStatus.Click += new System.EventHandler((object a, EventArgs e) =>
            {
                return;
            });
            // 
            // toolStripButtonModesMain
            // 
            this.toolStripButtonModesMain.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripButtonModesMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonClosedOps});
            this.toolStripButtonModesMain.Location = new System.Drawing.Point(0, 24);
            this.toolStripButtonModesMain.Name = "toolStripButtonModesMain";
            this.toolStripButtonModesMain.Size = new System.Drawing.Size(64, 70);
            this.toolStripButtonModesMain.TabIndex = 19;
            this.toolStripButtonModesMain.Text = "toolStrip1";
            this.toolStripButtonModesMain.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripButtonModesMain_ItemClicked);
            // 
            // toolStripDropDownButtonClosedOps
            // 
            this.toolStripDropDownButtonClosedOps.AutoRepeatDelay = 0;
            this.toolStripDropDownButtonClosedOps.AutoRepeatInterval = 0;
            this.toolStripDropDownButtonClosedOps.Image = global::CylaRen.Properties.Resources.Pattern;
            this.toolStripDropDownButtonClosedOps.ImageLarge = global::CylaRen.Properties.Resources.Pattern;
            this.toolStripDropDownButtonClosedOps.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripDropDownButtonClosedOps.ImageSmall = global::CylaRen.Properties.Resources.Pattern;
            this.toolStripDropDownButtonClosedOps.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonClosedOps.Name = "toolStripDropDownButtonClosedOps";
            this.toolStripDropDownButtonClosedOps.Size = new System.Drawing.Size(52, 67);
            this.toolStripDropDownButtonClosedOps.Text = "Pattern";
            this.toolStripDropDownButtonClosedOps.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripDropDownButtonClosedOps.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripDropDownButtonClosedOps.UseLargeImage = false;
            this.toolStripDropDownButtonClosedOps.Click += new System.EventHandler(this.toolStripDropDownButtonClosedOps_Click);
            // 
            // toolStripButtonModesSecond
            // 
            this.toolStripButtonModesSecond.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripButtonModesSecond.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonModesEdit,
            this.toolStripButtonModesSelect,
            this.toolStripButtonSettings,
            this.toolStripButtonOpenArtCFolder,
            this.toolStripButtonModesTransform,
            this.toolStripButtonMachine,
            this.toolStripButtonAuto,
            this.toolStripButtonProgramMach,
            this.toolStripButtonModesButton10,
            this.toolStripButtonToolChanger2,
            this.toolStripButtonUpdateMachine1234,
            this.toolStripButtonEx9});
            this.toolStripButtonModesSecond.Location = new System.Drawing.Point(64, 24);
            this.toolStripButtonModesSecond.Name = "toolStripButtonModesSecond";
            this.toolStripButtonModesSecond.Size = new System.Drawing.Size(686, 70);
            this.toolStripButtonModesSecond.TabIndex = 18;
            this.toolStripButtonModesSecond.Text = "toolStrip2";
            // 
            // toolStripButtonModesEdit
            // 
            this.toolStripButtonModesEdit.AutoRepeatDelay = 0;
            this.toolStripButtonModesEdit.AutoRepeatInterval = 0;
            this.toolStripButtonModesEdit.Image = global::CylaRen.Properties.Resources.Edit;
            this.toolStripButtonModesEdit.ImageLarge = null;
            this.toolStripButtonModesEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesEdit.ImageSmall = global::CylaRen.Properties.Resources.Edit;
            this.toolStripButtonModesEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesEdit.Name = "toolStripButtonModesEdit";
            this.toolStripButtonModesEdit.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesEdit.Text = "Edit";
            this.toolStripButtonModesEdit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonModesEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesEdit.ToolTipText = "Edit";
            this.toolStripButtonModesEdit.UseLargeImage = false;
            this.toolStripButtonModesEdit.Click += new System.EventHandler(this.navigateToolStripMain2);
            // 
            // toolStripButtonModesSelect
            // 
            this.toolStripButtonModesSelect.AutoRepeatDelay = 0;
            this.toolStripButtonModesSelect.AutoRepeatInterval = 0;
            this.toolStripButtonModesSelect.Image = global::CylaRen.Properties.Resources.Select;
            this.toolStripButtonModesSelect.ImageLarge = null;
            this.toolStripButtonModesSelect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesSelect.ImageSmall = global::CylaRen.Properties.Resources.Select;
            this.toolStripButtonModesSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesSelect.Name = "toolStripButtonModesSelect";
            this.toolStripButtonModesSelect.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesSelect.Text = "Select";
            this.toolStripButtonModesSelect.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonModesSelect.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesSelect.ToolTipText = "Select";
            this.toolStripButtonModesSelect.UseLargeImage = false;
            this.toolStripButtonModesSelect.Click += new System.EventHandler(this.navigateToolStripMain);
            // 
            // toolStripButtonSettings
            // 
            this.toolStripButtonSettings.AutoRepeatDelay = 0;
            this.toolStripButtonSettings.AutoRepeatInterval = 0;
            this.toolStripButtonSettings.Image = global::CylaRen.Properties.Resources.Settings;
            this.toolStripButtonSettings.ImageLarge = null;
            this.toolStripButtonSettings.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonSettings.ImageSmall = global::CylaRen.Properties.Resources.Settings;
            this.toolStripButtonSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSettings.Name = "toolStripButtonSettings";
            this.toolStripButtonSettings.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonSettings.Text = "Settings";
            this.toolStripButtonSettings.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonSettings.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonSettings.ToolTipText = "Settings";
            this.toolStripButtonSettings.UseLargeImage = false;
            this.toolStripButtonSettings.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButtonOpenArtCFolder
            // 
            this.toolStripButtonOpenArtCFolder.AutoRepeatDelay = 0;
            this.toolStripButtonOpenArtCFolder.AutoRepeatInterval = 0;
            this.toolStripButtonOpenArtCFolder.Image = global::CylaRen.Properties.Resources.Safety;
            this.toolStripButtonOpenArtCFolder.ImageLarge = null;
            this.toolStripButtonOpenArtCFolder.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonOpenArtCFolder.ImageSmall = global::CylaRen.Properties.Resources.Safety;
            this.toolStripButtonOpenArtCFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOpenArtCFolder.Name = "toolStripButtonOpenArtCFolder";
            this.toolStripButtonOpenArtCFolder.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonOpenArtCFolder.Text = "Safety";
            this.toolStripButtonOpenArtCFolder.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonOpenArtCFolder.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonOpenArtCFolder.ToolTipText = "Safety";
            this.toolStripButtonOpenArtCFolder.UseLargeImage = false;
            this.toolStripButtonOpenArtCFolder.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // toolStripButtonModesTransform
            // 
            this.toolStripButtonModesTransform.AutoRepeatDelay = 0;
            this.toolStripButtonModesTransform.AutoRepeatInterval = 0;
            this.toolStripButtonModesTransform.Image = global::CylaRen.Properties.Resources.Transform;
            this.toolStripButtonModesTransform.ImageLarge = null;
            this.toolStripButtonModesTransform.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesTransform.ImageSmall = global::CylaRen.Properties.Resources.Transform;
            this.toolStripButtonModesTransform.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesTransform.Name = "toolStripButtonModesTransform";
            this.toolStripButtonModesTransform.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesTransform.Text = "Transform";
            this.toolStripButtonModesTransform.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonModesTransform.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesTransform.ToolTipText = "Transform";
            this.toolStripButtonModesTransform.UseLargeImage = false;
            this.toolStripButtonModesTransform.Click += new System.EventHandler(this.toolStripButtonModesMain_Click);
            // 
            // toolStripButtonMachine
            // 
            this.toolStripButtonMachine.AutoRepeatDelay = 0;
            this.toolStripButtonMachine.AutoRepeatInterval = 0;
            this.toolStripButtonMachine.Image = global::CylaRen.Properties.Resources.Machine;
            this.toolStripButtonMachine.ImageLarge = null;
            this.toolStripButtonMachine.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonMachine.ImageSmall = global::CylaRen.Properties.Resources.Machine;
            this.toolStripButtonMachine.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMachine.Name = "toolStripButtonMachine";
            this.toolStripButtonMachine.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonMachine.Text = "Machine";
            this.toolStripButtonMachine.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonMachine.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonMachine.ToolTipText = "Machine";
            this.toolStripButtonMachine.UseLargeImage = false;
            this.toolStripButtonMachine.Click += new System.EventHandler(this.controlPanel_Click);
            // 
            // toolStripButtonAuto
            // 
            this.toolStripButtonAuto.AutoRepeatDelay = 0;
            this.toolStripButtonAuto.AutoRepeatInterval = 0;
            this.toolStripButtonAuto.Image = global::CylaRen.Properties.Resources.Auto;
            this.toolStripButtonAuto.ImageLarge = null;
            this.toolStripButtonAuto.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonAuto.ImageSmall = global::CylaRen.Properties.Resources.Auto;
            this.toolStripButtonAuto.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAuto.Name = "toolStripButtonAuto";
            this.toolStripButtonAuto.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonAuto.Text = "Auto";
            this.toolStripButtonAuto.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonAuto.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonAuto.ToolTipText = "Auto";
            this.toolStripButtonAuto.UseLargeImage = false;
            this.toolStripButtonAuto.Click += new System.EventHandler(this.AutoPanel_Click);
            // 
            // toolStripButtonProgramMach
            // 
            this.toolStripButtonProgramMach.AutoRepeatDelay = 0;
            this.toolStripButtonProgramMach.AutoRepeatInterval = 0;
            this.toolStripButtonProgramMach.Image = global::CylaRen.Properties.Resources.Control;
            this.toolStripButtonProgramMach.ImageLarge = null;
            this.toolStripButtonProgramMach.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonProgramMach.ImageSmall = global::CylaRen.Properties.Resources.Control;
            this.toolStripButtonProgramMach.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonProgramMach.Name = "toolStripButtonProgramMach";
            this.toolStripButtonProgramMach.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonProgramMach.Text = "Control";
            this.toolStripButtonProgramMach.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonProgramMach.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonProgramMach.ToolTipText = "Control";
            this.toolStripButtonProgramMach.UseLargeImage = false;
            this.toolStripButtonProgramMach.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripButtonModesButton10
            // 
            this.toolStripButtonModesButton10.AutoRepeatDelay = 0;
            this.toolStripButtonModesButton10.AutoRepeatInterval = 0;
            this.toolStripButtonModesButton10.Image = global::CylaRen.Properties.Resources.Reference;
            this.toolStripButtonModesButton10.ImageLarge = null;
            this.toolStripButtonModesButton10.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesButton10.ImageSmall = global::CylaRen.Properties.Resources.Reference;
            this.toolStripButtonModesButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesButton10.Name = "toolStripButtonModesButton10";
            this.toolStripButtonModesButton10.Size = new System.Drawing.Size(53, 67);
            this.toolStripButtonModesButton10.Text = "Reference";
            this.toolStripButtonModesButton10.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonModesButton10.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesButton10.ToolTipText = "Control";
            this.toolStripButtonModesButton10.UseLargeImage = false;
            this.toolStripButtonModesButton10.Click += new System.EventHandler((object a, EventArgs e) =>
            {
                string[] buttonSymbols =
                {
                    "Global Settings",
                    "Tool Changer Manager",
                    "Accessory Manager",
                    "Government Official Importer"
                };

                ArtMessageBox.DynMessageBox diag2 = new ArtMessageBox.DynMessageBox("A list of the next settings pages available",
                    buttonSymbols);
                DialogResult s = diag2.ShowDialog();
                if (s == DialogResult.Cancel)
                    return;

                Form temp = null;
                if (diag2.Value == buttonSymbols[0])
                    temp = new DynGeneralSettings();
                else if (diag2.Value == buttonSymbols[1])
                    temp = new DynToolChangerManager();
                else if (diag2.Value == buttonSymbols[2])
                    temp = new DynAccessoryManager();
                else if (diag2.Value == buttonSymbols[3])
                    temp = new DynImportV3();

                if (temp != null)
                    temp.ShowDialog();
            });
            // 
            // toolStripButtonToolChanger2
            // 
            this.toolStripButtonToolChanger2.AutoRepeatDelay = 0;
            this.toolStripButtonToolChanger2.AutoRepeatInterval = 0;
            this.toolStripButtonToolChanger2.Image = global::CylaRen.Properties.Resources.BitInfo;
            this.toolStripButtonToolChanger2.ImageLarge = null;
            this.toolStripButtonToolChanger2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonToolChanger2.ImageSmall = global::CylaRen.Properties.Resources.BitInfo;
            this.toolStripButtonToolChanger2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonToolChanger2.Name = "toolStripButtonToolChanger2";
            this.toolStripButtonToolChanger2.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonToolChanger2.Text = "Bit Info";
            this.toolStripButtonToolChanger2.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonToolChanger2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonToolChanger2.ToolTipText = "Control";
            this.toolStripButtonToolChanger2.UseLargeImage = false;
            this.toolStripButtonToolChanger2.Click += new System.EventHandler((object a, EventArgs e) =>
            {
                this.ShowButtonController();
                this.usingGetInfo = true;
            });
            // 
            // toolStripButtonUpdateMachine1234
            // 
            this.toolStripButtonUpdateMachine1234.AutoRepeatDelay = 0;
            this.toolStripButtonUpdateMachine1234.AutoRepeatInterval = 0;
            this.toolStripButtonUpdateMachine1234.Image = global::CylaRen.Properties.Resources.Updater;
            this.toolStripButtonUpdateMachine1234.ImageLarge = null;
            this.toolStripButtonUpdateMachine1234.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonUpdateMachine1234.ImageSmall = global::CylaRen.Properties.Resources.Updater;
            this.toolStripButtonUpdateMachine1234.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUpdateMachine1234.Name = "toolStripButtonUpdateMachine1234";
            this.toolStripButtonUpdateMachine1234.Size = new System.Drawing.Size(67, 67);
            this.toolStripButtonUpdateMachine1234.Text = "Updater";
            this.toolStripButtonUpdateMachine1234.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonUpdateMachine1234.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonUpdateMachine1234.ToolTipText = "Updater";
            this.toolStripButtonUpdateMachine1234.UseLargeImage = false;
            this.toolStripButtonUpdateMachine1234.Click += new System.EventHandler(this.viewMenu_Click);
            // 
            // toolStripButtonEx9
            // 
            this.toolStripButtonEx9.AutoRepeatDelay = 0;
            this.toolStripButtonEx9.AutoRepeatInterval = 0;
            this.toolStripButtonEx9.Image = global::CylaRen.Properties.Resources.Machine;
            this.toolStripButtonEx9.ImageLarge = global::CylaRen.Properties.Resources.Machine;
            this.toolStripButtonEx9.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonEx9.ImageSmall = ((System.Drawing.Image)(resources.GetObject("toolStripButtonEx9.ImageSmall")));
            this.toolStripButtonEx9.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonEx9.Name = "toolStripButtonEx9";
            this.toolStripButtonEx9.Size = new System.Drawing.Size(86, 67);
            this.toolStripButtonEx9.Text = "top umap u do w";
            this.toolStripButtonEx9.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonEx9.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonEx9.UseLargeImage = true;
            this.toolStripButtonEx9.Click += new System.EventHandler((object a, EventArgs e) =>
            {
                if (this.toolStripButtonEx9.Checked)
                {
                    this.toolStripButtonEx9.Checked = false;
                    return;
                }

                _viewObjectOrigin = new Microsoft.DirectX.Vector3(0, 0, 0);
                this.asdaTimer.Enabled = true;
                this.toolStripButtonEx9.Checked = true;
            });
            // 
            // toolStripUpdaterParent
            // 
            this.toolStripUpdaterParent.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripUpdaterParent.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBluePrint});
            this.toolStripUpdaterParent.Location = new System.Drawing.Point(9, 94);
            this.toolStripUpdaterParent.Name = "toolStripUpdaterParent";
            this.toolStripUpdaterParent.Size = new System.Drawing.Size(64, 55);
            this.toolStripUpdaterParent.TabIndex = 33;
            this.toolStripUpdaterParent.Text = "toolStrip1";
            // 
            // toolStripButtonBluePrint
            // 
            this.toolStripButtonBluePrint.AutoRepeatDelay = 0;
            this.toolStripButtonBluePrint.AutoRepeatInterval = 0;
            this.toolStripButtonBluePrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBluePrint.Image = global::CylaRen.Properties.Resources.Blueprint;
            this.toolStripButtonBluePrint.ImageLarge = null;
            this.toolStripButtonBluePrint.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonBluePrint.ImageSmall = global::CylaRen.Properties.Resources.Blueprint;
            this.toolStripButtonBluePrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonBluePrint.Name = "toolStripButtonBluePrint";
            this.toolStripButtonBluePrint.Size = new System.Drawing.Size(52, 52);
            this.toolStripButtonBluePrint.Text = "Blueprint";
            this.toolStripButtonBluePrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonBluePrint.UseLargeImage = false;
            this.toolStripButtonBluePrint.Click += new System.EventHandler(this.buttonController_Click);
            // 
            // container
            // 
            this.container.Dock = System.Windows.Forms.DockStyle.Right;
            this.container.Location = new System.Drawing.Point(1071, 24);
            this.container.Name = "container";
            this.container.Size = new System.Drawing.Size(162, 423);
            this.container.TabIndex = 34;
            // 
            // toolStripMain
            // 
            this.toolStripMain.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonModesButton1,
            this.toolStripButtonModesButton2,
            this.toolStripButtonModesButton7,
            this.toolStripButtonModesButton6,
            this.toolStripButtonModesButton4,
            this.toolStripButtonModesButton11,
            this.toolStripSeparator1,
            this.toolStripButtonGroup,
            this.toolStripButtonUngroup,
            this.toolStripSeparator2,
            this.toolStripButtonDelete});
            this.toolStripMain.Location = new System.Drawing.Point(150, 96);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(499, 70);
            this.toolStripMain.TabIndex = 35;
            this.toolStripMain.Text = "toolStrip1";
            // 
            // toolStripButtonModesButton1
            // 
            this.toolStripButtonModesButton1.AutoRepeatDelay = 0;
            this.toolStripButtonModesButton1.AutoRepeatInterval = 0;
            this.toolStripButtonModesButton1.Image = global::CylaRen.Properties.Resources.MoveTo;
            this.toolStripButtonModesButton1.ImageLarge = null;
            this.toolStripButtonModesButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesButton1.ImageSmall = global::CylaRen.Properties.Resources.MoveTo;
            this.toolStripButtonModesButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesButton1.Name = "toolStripButtonModesButton1";
            this.toolStripButtonModesButton1.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesButton1.Text = "Move To";
            this.toolStripButtonModesButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesButton1.UseLargeImage = false;
            this.toolStripButtonModesButton1.Click += new System.EventHandler((object a, EventArgs e) =>
            {
                CydeDor.Bounds db = DataTools.Methods.GetBounds(this.dataSet.Selection);
                this.MovePanel = new DynMove(this, db, db, db);
                this.MovePanel.TopLevel = false;
                this.container.Controls.Add(this.MovePanel);

                this.DynStatus.Visible = false;
                this.MovePanel.Show();
                this.MovePanel.Dock = DockStyle.Fill;
                this.MovePanel.BringToFront();
                this.MovePanel.FormClosed += (sender1, e1) =>
                {
                    this.container.Controls.Remove(this.MovePanel);
                    this.DynStatus.Visible = true;
                };
            });
            // 
            // toolStripButtonModesButton2
            // 
            this.toolStripButtonModesButton2.AutoRepeatDelay = 0;
            this.toolStripButtonModesButton2.AutoRepeatInterval = 0;
            this.toolStripButtonModesButton2.Image = global::CylaRen.Properties.Resources.MoveVia;
            this.toolStripButtonModesButton2.ImageLarge = null;
            this.toolStripButtonModesButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesButton2.ImageSmall = global::CylaRen.Properties.Resources.MoveVia;
            this.toolStripButtonModesButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesButton2.Name = "toolStripButtonModesButton2";
            this.toolStripButtonModesButton2.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesButton2.Text = "Move via";
            this.toolStripButtonModesButton2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesButton2.UseLargeImage = false;
            this.toolStripButtonModesButton2.Click += new System.EventHandler(this.but_linearCopy_Click);
            // 
            // toolStripButtonModesButton7
            // 
            this.toolStripButtonModesButton7.AutoRepeatDelay = 0;
            this.toolStripButtonModesButton7.AutoRepeatInterval = 0;
            this.toolStripButtonModesButton7.Image = global::CylaRen.Properties.Resources.ArrayPattern;
            this.toolStripButtonModesButton7.ImageLarge = null;
            this.toolStripButtonModesButton7.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesButton7.ImageSmall = global::CylaRen.Properties.Resources.ArrayPattern;
            this.toolStripButtonModesButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesButton7.Name = "toolStripButtonModesButton7";
            this.toolStripButtonModesButton7.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesButton7.Text = "Array / Pattern";
            this.toolStripButtonModesButton7.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesButton7.UseLargeImage = false;
            this.toolStripButtonModesButton7.Click += new System.EventHandler(this.but_dragZoom_Click);
            // 
            // toolStripButtonModesButton6
            // 
            this.toolStripButtonModesButton6.AutoRepeatDelay = 0;
            this.toolStripButtonModesButton6.AutoRepeatInterval = 0;
            this.toolStripButtonModesButton6.Image = global::CylaRen.Properties.Resources.RotateTo;
            this.toolStripButtonModesButton6.ImageLarge = null;
            this.toolStripButtonModesButton6.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesButton6.ImageSmall = global::CylaRen.Properties.Resources.RotateTo;
            this.toolStripButtonModesButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesButton6.Name = "toolStripButtonModesButton6";
            this.toolStripButtonModesButton6.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesButton6.Text = "Rotate To";
            this.toolStripButtonModesButton6.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesButton6.UseLargeImage = false;
            this.toolStripButtonModesButton6.Click += new System.EventHandler((object a, EventArgs e) =>
            {
                CydeDor.Bounds da = DataTools.Methods.GetBounds(this.dataSet.Selection);
                this.RotatePanel = new DynRotate(this,
                    da.XMin,
                    da.YMin,
                    0,
                    da.XMax,
                    da.YMax,
                    0);
                this.RotatePanel.TopLevel = false;
                this.container.Controls.Add(this.RotatePanel);

                this.DynStatus.Visible = false;
                this.RotatePanel.Show();
                this.RotatePanel.Dock = DockStyle.Fill;
                this.RotatePanel.BringToFront();
                this.RotatePanel.FormClosed += (sender1, e1) =>
                {
                    this.container.Controls.Remove(this.RotatePanel);
                    this.DynStatus.Visible = true;
                };
            });
            // 
            // toolStripButtonModesButton4
            // 
            this.toolStripButtonModesButton4.AutoRepeatDelay = 0;
            this.toolStripButtonModesButton4.AutoRepeatInterval = 0;
            this.toolStripButtonModesButton4.Image = global::CylaRen.Properties.Resources.RotateVia;
            this.toolStripButtonModesButton4.ImageLarge = null;
            this.toolStripButtonModesButton4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesButton4.ImageSmall = global::CylaRen.Properties.Resources.RotateVia;
            this.toolStripButtonModesButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesButton4.Name = "toolStripButtonModesButton4";
            this.toolStripButtonModesButton4.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesButton4.Text = "Rotate via";
            this.toolStripButtonModesButton4.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesButton4.UseLargeImage = false;
            // 
            // toolStripButtonModesButton11
            // 
            this.toolStripButtonModesButton11.AutoRepeatDelay = 0;
            this.toolStripButtonModesButton11.AutoRepeatInterval = 0;
            this.toolStripButtonModesButton11.Image = global::CylaRen.Properties.Resources.Divide;
            this.toolStripButtonModesButton11.ImageLarge = null;
            this.toolStripButtonModesButton11.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonModesButton11.ImageSmall = global::CylaRen.Properties.Resources.Divide;
            this.toolStripButtonModesButton11.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonModesButton11.Name = "toolStripButtonModesButton11";
            this.toolStripButtonModesButton11.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonModesButton11.Text = "Divide";
            this.toolStripButtonModesButton11.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonModesButton11.UseLargeImage = false;
            this.toolStripButtonModesButton11.Click += new System.EventHandler(this.but_negate_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 70);
            // 
            // toolStripButtonGroup
            // 
            this.toolStripButtonGroup.AutoRepeatDelay = 0;
            this.toolStripButtonGroup.AutoRepeatInterval = 0;
            this.toolStripButtonGroup.Image = global::CylaRen.Properties.Resources.Group;
            this.toolStripButtonGroup.ImageLarge = null;
            this.toolStripButtonGroup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonGroup.ImageSmall = global::CylaRen.Properties.Resources.Group;
            this.toolStripButtonGroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonGroup.Name = "toolStripButtonGroup";
            this.toolStripButtonGroup.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonGroup.Text = "Group";
            this.toolStripButtonGroup.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonGroup.UseLargeImage = false;
            this.toolStripButtonGroup.Click += new System.EventHandler(this.but_group_Click);
            // 
            // toolStripButtonUngroup
            // 
            this.toolStripButtonUngroup.AutoRepeatDelay = 0;
            this.toolStripButtonUngroup.AutoRepeatInterval = 0;
            this.toolStripButtonUngroup.Image = global::CylaRen.Properties.Resources.Ungroup;
            this.toolStripButtonUngroup.ImageLarge = null;
            this.toolStripButtonUngroup.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonUngroup.ImageSmall = global::CylaRen.Properties.Resources.Ungroup;
            this.toolStripButtonUngroup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUngroup.Name = "toolStripButtonUngroup";
            this.toolStripButtonUngroup.Size = new System.Drawing.Size(59, 67);
            this.toolStripButtonUngroup.Text = "Ungroup";
            this.toolStripButtonUngroup.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonUngroup.UseLargeImage = false;
            this.toolStripButtonUngroup.Click += new System.EventHandler(this.but_ungroup_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 70);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.AutoRepeatDelay = 0;
            this.toolStripButtonDelete.AutoRepeatInterval = 0;
            this.toolStripButtonDelete.Image = global::CylaRen.Properties.Resources.Delete;
            this.toolStripButtonDelete.ImageLarge = null;
            this.toolStripButtonDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonDelete.ImageSmall = global::CylaRen.Properties.Resources.Delete;
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(52, 67);
            this.toolStripButtonDelete.Text = "Delete";
            this.toolStripButtonDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonDelete.UseLargeImage = false;
            this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonEx1_Click);
            // 
            // touchStripPanel
            // 
            this.touchStripPanel.Location = new System.Drawing.Point(0, 152);
            this.touchStripPanel.Name = "touchStripPanel";
            this.touchStripPanel.Size = new System.Drawing.Size(110, 200);
            this.touchStripPanel.TabIndex = 36;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.showKeyboard_button);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(235, 31);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // showKeyboard_button
            // 
            this.showKeyboard_button.Location = new System.Drawing.Point(0, 0);
            this.showKeyboard_button.Name = "showKeyboard_button";
            this.showKeyboard_button.Size = new System.Drawing.Size(97, 29);
            this.showKeyboard_button.TabIndex = 0;
            this.showKeyboard_button.Text = "showKeyboard_button";
            this.showKeyboard_button.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(235, 31);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // asdaTimer
            // 
            this.asdaTimer.Tick += new System.EventHandler((object a, EventArgs e) =>
            {
                if (!this.toolStripButtonEx9.Checked)
                {
                    this.display.Art3D.m_CurrentView.PauseSmoothCamera = false;
                    this.asdaTimer.Enabled = false;
                    return;
                }

                this.asdaTimer.Interval = 30;
                this.display.Art3D.m_CurrentView.PauseSmoothCamera = true;

                if (m_animateCameraPositions.Count == 0 || m_animateCameraZoomFactors.Count == 0)
                {
                    this.asdaTimer.Enabled = false;
                    return;
                }

                if (Math.Abs(this.display.Art3D.m_CurrentView.OrthoZoomFactor - m_animateCameraZoomFactors[0]) < 0.1f && this.display.Art3D.GetDistanceIn3D(this.display.Art3D.m_CurrentView.CameraPosition, m_animateCameraPositions[0]) < 0.1f)
                {
                    m_animateCameraPositions.RemoveAt(0);
                    m_animateCameraZoomFactors.RemoveAt(0);
                    return;
                }

                float lerpFactor = m_animateCameraPositions.Count == 1 ? 0.1f : 0.2f;

                Microsoft.DirectX.Vector3 currentCameraPosition = this.display.Art3D.m_CurrentView.CameraPosition;
                Microsoft.DirectX.Vector3 lerpCameraPosition = Microsoft.DirectX.Vector3.Lerp(currentCameraPosition, m_animateCameraPositions[0], lerpFactor);
                this.display.Art3D.m_CurrentView.CameraPosition = lerpCameraPosition;

                this.display.Art3D.m_CurrentView.OrthoZoomFactor = this.display.Art3D.m_CurrentView.OrthoZoomFactor + (m_animateCameraZoomFactors[0] - this.display.Art3D.m_CurrentView.OrthoZoomFactor) * lerpFactor;

                this.display.Art3D.UpdateDisplay = true;
            });
            // 
            // toolStripLineSegments
            // 
            this.toolStripLineSegments.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripLineSegments.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonClearWorkSheet});
            this.toolStripLineSegments.Location = new System.Drawing.Point(504, 177);
            this.toolStripLineSegments.Name = "toolStripLineSegments";
            this.toolStripLineSegments.Size = new System.Drawing.Size(93, 72);
            this.toolStripLineSegments.TabIndex = 37;
            this.toolStripLineSegments.Text = "toolStrip1";
            // 
            // toolStripButtonClearWorkSheet
            // 
            this.toolStripButtonClearWorkSheet.AutoRepeatDelay = 0;
            this.toolStripButtonClearWorkSheet.AutoRepeatInterval = 0;
            this.toolStripButtonClearWorkSheet.AutoSize = false;
            this.toolStripButtonClearWorkSheet.Image = global::CylaRen.Properties.Resources.SelectObjects;
            this.toolStripButtonClearWorkSheet.ImageLarge = null;
            this.toolStripButtonClearWorkSheet.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonClearWorkSheet.ImageSmall = global::CylaRen.Properties.Resources.SelectObjects;
            this.toolStripButtonClearWorkSheet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClearWorkSheet.Name = "toolStripButtonClearWorkSheet";
            this.toolStripButtonClearWorkSheet.Size = new System.Drawing.Size(81, 69);
            this.toolStripButtonClearWorkSheet.Text = "select objects";
            this.toolStripButtonClearWorkSheet.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolStripButtonClearWorkSheet.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonClearWorkSheet.UseLargeImage = false;
            this.toolStripButtonClearWorkSheet.Click += new System.EventHandler(this.navigateToolStripMain3);
            // 
            // toolStripPanelingOps
            // 
            this.toolStripPanelingOps.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripPanelingOps.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.toolStripDropDownButton2});
            this.toolStripPanelingOps.Location = new System.Drawing.Point(206, 194);
            this.toolStripPanelingOps.Name = "toolStripPanelingOps";
            this.toolStripPanelingOps.Size = new System.Drawing.Size(134, 53);
            this.toolStripPanelingOps.TabIndex = 38;
            this.toolStripPanelingOps.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F);
            this.toolStripDropDownButton1.Image = global::CylaRen.Properties.Resources.DropDown1;
            this.toolStripDropDownButton1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(61, 50);
            this.toolStripDropDownButton1.Text = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton2.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F);
            this.toolStripDropDownButton2.Image = global::CylaRen.Properties.Resources.DropDown2;
            this.toolStripDropDownButton2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripDropDownButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new System.Drawing.Size(61, 50);
            this.toolStripDropDownButton2.Text = "Art";
            this.toolStripDropDownButton2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // FormCylaRen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1233, 549);
            this.Controls.Add(this.toolStripPanelingOps);
            this.Controls.Add(this.toolStripLineSegments);
            this.Controls.Add(this.touchStripPanel);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.container);
            this.Controls.Add(this.toolStripUpdaterParent);
            this.Controls.Add(this.toolStripButtonModesSecond);
            this.Controls.Add(this.standardTS);
            this.Controls.Add(this.toolStripButtonModesMain);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.display_functionsTS);
            this.Enabled = false;
            this.Location = new System.Drawing.Point(10000, 10000);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FormCylaRen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormCylaRen";
            this.Load += new System.EventHandler((object a, EventArgs e) =>
            {
                this.InitialiseFormDisplay();
                this.InitialiseController();

                this.UAC = new UserAccountControl(true);

                this.m_DragCursor = new System.Windows.Forms.Cursor( 
                    global::CylaRen.Properties.Resources.Blueprint.GetHicon());

                this.buttonController.Tag = this;
                this.InitialiseTopPanel();                

                this.MdiParent.Controls.Add(this.container);
                this.MdiParent.Controls.Add(this.touchStripPanel);
                this.MdiParent.Controls.Add(this.bottomPanel);
                Application.DoEvents();

                this.touchStripPanel.BringToFront();
                this.touchStripPanel.Dock = DockStyle.Top;
                this.bottomPanel.BringToFront();
                this.container.BringToFront();

                this.DynStatus = new DynStatus();
                this.DynStatus.TopLevel = false;
                this.container.Controls.Add(this.DynStatus);
                this.DynStatus.Show();
                this.DynStatus.Dock = DockStyle.Fill;                
                this.DynStatus.BringToFront();

                this.DynOrigin = new DynOrigin(this);
                this.DynOrigin.TopLevel = false;
                this.bottomPanel.Controls.Add(this.DynOrigin);
                this.DynOrigin.Show();
                this.DynOrigin.BringToFront();
                this.DynOrigin.Visible = false;

                this.DynAuto = new DynAuto(this);
                this.DynAuto.TopLevel = false;
                this.bottomPanel.Controls.Add(this.DynAuto);
                this.DynAuto.Show();
                this.DynAuto.BringToFront();
                this.DynAuto.Visible = false;

                object o = _GetStatusBar.Invoke(this.MdiParent, new object[] { });
                this._StatusBar = (StatusStrip)o;
                _StatusBar.Visible = false;

                this.MdiParent.Controls.Add(this.MachinePosStatusBar);
            });
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_Closing);            
            this.standardTS.ResumeLayout(false);
            this.standardTS.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.display_functionsTS.ResumeLayout(false);
            this.display_functionsTS.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.MachinePosStatusBar.ResumeLayout(false);
            this.MachinePosStatusBar.PerformLayout();
            this.toolStripButtonModesMain.ResumeLayout(false);
            this.toolStripButtonModesMain.PerformLayout();
            this.toolStripButtonModesSecond.ResumeLayout(false);
            this.toolStripButtonModesSecond.PerformLayout();
            this.toolStripUpdaterParent.ResumeLayout(false);
            this.toolStripUpdaterParent.PerformLayout();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.toolStripLineSegments.ResumeLayout(false);
            this.toolStripLineSegments.PerformLayout();
            this.toolStripPanelingOps.ResumeLayout(false);
            this.toolStripPanelingOps.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
