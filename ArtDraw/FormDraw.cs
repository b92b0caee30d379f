/*
 * Hosts the drawing and node-editing module of a host MDI window: on load it looks up the host's
 * public methods by reflection, hands the host a ribbon of tools, and subscribes to mouse and key
 * events on the display form's 3D view. A ToolMode value, set by ribbon clicks or by text commands
 * through Execute, decides what every event does. Drawing builds a new OpenContour one point at a
 * time, while editing works on a clone of a picked entity and writes it back through SaveShape.
 * DrawingNodes is rebuilt from the clone's segments by RefreshSelectionNodes, and the
 * refreshNeeded flag makes RenderLines rebuild the vertex buffers on the next frame.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using System.IO;
using System.Reflection;

using CydeDor;

using ArtDataSet;

using ArtToolPath;

using ArtControlLibrary.DisplayComponent.VertexHandlers;
using ArtControlLibrary.DisplayComponent.DXDisplay;

using SD = System.Drawing;
using Microsoft.DirectX.Direct3D;
using Qio = Qios.DevSuite.Components;

using SettingsData;

namespace ArtDraw
{
    using MS = Microsoft.DirectX;

    /// <summary>
    /// InitializeComponent disables the form and places it at 10000,10000, so the user meets its
    /// tools only through the ribbon passed to the host in the Load handler and through the
    /// floating tool windows it opens.
    /// </summary>
    public class FormDraw : Form
    {

        #region Enum "ToolMode"

        /// <summary>
        /// Top-level state kept in programState. StartUp opens the tool window that matches the
        /// mode, and only StartingShape and EditingShape attach the render handlers. Idle is the
        /// field's default until a click or command sets a mode.
        /// </summary>
        private enum ToolMode
        {
            Idle = 0,
            EditingShape = 1,
            SimpleText = 2,
            StartingShape = 3,
            ShapeTools = 4,
            BooleanTools = 5
        }

        /// <summary>
        /// Names the editing sub-mode that CancelShapeExcept should leave on. Each value other than
        /// None matches one of the bool properties below (SelectingNodes, SelectingShape,
        /// MovingNodes and so on), and None turns all of them off.
        /// </summary>
        private enum SelectionMode
        {
            None = 0,
            SelectNodes = 1,
            SelectShape = 2,
            MoveNodes = 3,
            AddNode = 4,
            ConvertToLine = 5,
            ConvertToArc = 6
        }

        /// <summary>
        /// Ways JoinSelectedNodes closes the gap between the two end nodes: Connect adds a straight
        /// segment, MergeCenter moves both ends to their midpoint, MoveLeftToRight moves the first
        /// node onto the second and MoveRightToLeft the second onto the first.
        /// </summary>
        public enum NodeJoinMode
        {
            Connect = 0,
            MoveLeftToRight = 1,
            MoveRightToLeft = 2,
            MergeCenter = 3
        }

        #endregion

        /// <summary>
        /// Last cursor position while drawing, in world units. RenderNodes draws the rubber-band
        /// line and the cursor marker here and GETMOUSE3DPOS returns it. When a 2D position
        /// replaces X and Y, its Z is kept.
        /// </summary>
        private DPoint3D currentMousePosition = new DPoint3D();

        /// <summary>
        /// Set by the constructor, so it refers to the most recently created FormDraw.
        /// </summary>
        public static FormDraw Instance;

        /// <summary>
        /// Handles for the shape being drawn or edited. While editing, RefreshSelectionNodes
        /// replaces this list with a new object, so a reference taken earlier keeps the old nodes.
        /// While drawing, the Add...ToEndOfPath methods append to it and the last entry is the
        /// current end of the path.
        /// </summary>
        public List<DrawingNode> DrawingNodes = new List<DrawingNode>();
        /// <summary>
        /// Nodes the user has picked out of DrawingNodes; moving, deleting, joining, breaking and
        /// filleting all act on this list.
        /// </summary>
        public List<DrawingNode> SelectedNodes = new List<DrawingNode>();

        /// <summary>
        /// Segment highlighted under the cursor in add-node and convert modes;
        /// GenerateNodeSelectVBO draws it in the selected-node colour.
        /// </summary>
        private List<DSegment2D> SnapPreviewSeg = new List<DSegment2D>();
        /// <summary>
        /// Points drawn as small X marks where a click would insert a node or convert a segment.
        /// </summary>
        private List<DPoint2D> SnapPreviewDots = new List<DPoint2D>();

        /// <summary>
        /// Instance is set before InitializeComponent, which wires the Load handler that finishes
        /// setup.
        /// </summary>
        public FormDraw()
        {
            Instance = this;
            InitializeComponent();
            commandParameters = new List<string>();
        }

        private ToolMode programState;

        #region LineType Management

        /// <summary>
        /// Unit-sized marker shapes built lazily by CreateNodeVBs and then scaled and moved to each
        /// node in RenderNodes. By their contents, the NODE lists are circles, the NODE_CROSS lists
        /// are plain squares and the NODE_SQUARE lists are squares with both diagonals; each has a
        /// normal and a selected colour.
        /// </summary>
        private LineSegmentList mLineList_NODE;
        private LineSegmentList mLineList_NODE_SELECTED;
        private LineSegmentList mLineList_NODE_SQUARE;
        private LineSegmentList mLineList_NODE_SQUARE_SELECTED;
        private LineSegmentList mLineList_NODE_CROSS;
        private LineSegmentList mLineList_NODE_CROSS_SELECTED;

        /// <summary>
        /// Keeps RefreshLines and RenderLines from being subscribed twice; StartUp sets it when it
        /// subscribes and OnLoseActivation clears it when it unsubscribes.
        /// </summary>
        private bool renderHandlersAttached = false;

        /// <summary>
        /// Created from the device caps by the first RefreshLines or RenderLines call. It holds
        /// DRAW_LINE_SEGMENT for the shape and DRAW_LINE_SEGMENT_SELECT for the hover preview.
        /// </summary>
        private VertexBufferDictionary mLineLists = null;
        /// <summary>
        /// Set after any change to the shape or its nodes; the next RenderLines rebuilds the shape
        /// buffer and then clears it.
        /// </summary>
        private bool refreshNeeded = false;

        /// <summary>
        /// World and screen positions of the last left-button press. MouseMove measures drag
        /// offsets from the world position, and MouseUp compares the screen position with the
        /// release point to tell a click from a drag.
        /// </summary>
        private VectorPair Mouse3DInitialPos;
        private SD.Point Mouse3DInitialScreenPos = new SD.Point();

        /// <summary>
        /// Floating tool windows, each created on demand by its Open... method and reused until it
        /// is disposed, except the text tool, which is rebuilt each time.
        /// </summary>
        private DynEditingTools editingTools;
        private DynDrawingTools drawingTools;
        private DynShapeTools shapeTools;
        private DynBooleanTools booleanTools;
        private DynTextTool textTool;

        /// <summary>
        /// Entity stored in the database that is under edit. It stays hidden while editingEntity, a
        /// clone, receives the changes; SaveShape compares the two to decide which change requests
        /// to send.
        /// </summary>
        private Entity originalEntity;
        private Entity editingEntity;

        /// <summary>
        /// Value SelectedDrawingNode had before its last change, so a Shift-click in move mode can
        /// put the anchor node back.
        /// </summary>
        public DrawingNode PreviousSelectedDrawingNode;
        private DrawingNode selectedDrawingNode;
        /// <summary>
        /// Node under the cursor found by the latest mouse handler; MouseDown, MouseMove and
        /// MouseUp all overwrite it.
        /// </summary>
        private DrawingNode pickedNode;

        /// <summary>
        /// While true, every RenderLines call rebuilds the hover preview buffer from SnapPreviewSeg
        /// and SnapPreviewDots.
        /// </summary>
        private bool previewNeeded = false;

        #endregion

        /// <summary>
        /// Kind of segment the next click adds while drawing. ArcMidPoint and ArcEndPoint
        /// alternate: a click in ArcMidPoint adds an arc whose end then follows the cursor in
        /// ArcEndPoint, and the next click fixes that end and returns to ArcMidPoint.
        /// </summary>
        private DrawingLineType lineType;

        public DrawingLineType currentLineType { get { return lineType; } }
        private void SetLineType(DrawingLineType newType) { lineType = newType; }

        /// <summary>
        /// Handler for the parametric shape items added in the Load handler. A visible shape tool
        /// window is closed with OK first, then a new one is opened titled after the clicked item,
        /// and the mode switches to ShapeTools.
        /// </summary>
        private void LaunchShapeTool(object sender, Qio.QCompositeEventArgs e)
        {

            if ((shapeTools != null) && (shapeTools.Visible))
            {
                shapeTools.DialogResult = DialogResult.OK;
                shapeTools.Close();
            }

            shapeTools = new DynShapeTools(this, ((Qio.QCompositeMenuItem)sender).Title);
            SettingsData.Globals.ActivateSelect.Invoke(SettingsData.Globals.MdiParent, null);

            programState = ToolMode.ShapeTools;
            StartUp();

        }

        public DrawingNode SelectedDrawingNode
        {
            get { return this.selectedDrawingNode; }
            set
            {
                // PreviousSelectedDrawingNode changes only when the new value differs, so setting
                // the same node twice keeps the older previous value.
                if (value != this.selectedDrawingNode) this.PreviousSelectedDrawingNode = this.selectedDrawingNode;
                this.selectedDrawingNode = value;
            }
        }

        /// <summary>
        /// Pick radius in world units, six times the view's SelRectLineScaleFactor; for example a
        /// factor of 0.5 gives a radius of 3.
        /// </summary>
        public float NodeSelectionTolerance { get { return this.displayForm.Art3D.m_CurrentView.SelRectLineScaleFactor * 6; } }

        /// <summary>
        /// Every sub-mode property follows one pattern: setting true turns the other sub-modes off
        /// through CancelShapeExcept and points the host's context menu at the finish and cancel
        /// commands; setting false resets menu and cursor only if the mode was on. The field is
        /// written after that check, and the matching button on the editing tools window is synced
        /// while that window exists.
        /// </summary>
        [Description("Determines if your in select shape mode."), Bindable(true), Category("Draw")]
        public bool SelectingShape
        {
            get { return this.selectingShape; }
            set
            {
                if (value)
                {
                    // The others are turned off before this field is set, so their setters run
                    // while this mode still reads as off.
                    CancelShapeExcept(SelectionMode.SelectShape);

                    SettingsData.Globals.ContextMenuFinishText = "Finish Functions";
                    SettingsData.Globals.ContextMenuFinishCommand = null;
                    SettingsData.Globals.ContextMenuCancelCommand = "SHAPEEXIT";
                }
                else
                {
                    // Compared with the old field value, so clearing a mode that was already off
                    // leaves the menu text and cursor alone.
                    if (this.selectingShape)
                    {
                        SettingsData.Globals.ContextMenuFinishText = "Finish Functions";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        displayForm.Art3D.Cursor = Cursors.Default;
                    }
                }

                selectingShape = value;

                if (this.editingTools != null)
                {
                    if (!editingTools.IsDisposed)
                        editingTools.btnShape.Checked = value;
                }

            }
        }

        /// <summary>
        /// Box and click selection of nodes. Its finish command NODEFINISH is routed through
        /// Execute to FinishShape.
        /// </summary>
        [Description("Determines if your in select individual nodes mode."), Category("Draw"), Bindable(true)]
        public bool SelectingNodes
        {
            get { return selectingNodes; }
            set
            {
                if (value)
                {
                    CancelShapeExcept(SelectionMode.SelectNodes);

                    SettingsData.Globals.ContextMenuFinishText = "Finish Selection";
                    SettingsData.Globals.ContextMenuFinishCommand = "NODEFINISH";
                    SettingsData.Globals.ContextMenuCancelCommand = "SHAPEEXIT";
                }
                else
                {
                    if (selectingNodes)
                    {
                        SettingsData.Globals.ContextMenuFinishText = "Finish Functions";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        displayForm.Art3D.Cursor = Cursors.Default;
                    }
                }

                selectingNodes = value;

                if (this.editingTools != null)
                {
                    if (!editingTools.IsDisposed)
                        editingTools.btnSelect.Checked = value;
                }
            }
        }

        /// <summary>
        /// Drag mode for the selected nodes; MouseDown turns it on when a node is grabbed and
        /// MouseUp turns it off.
        /// </summary>
        [Description("Determines if your in select individual nodes mode."), Category("Draw"), Bindable(true)]
        public bool MovingNodes
        {
            get { return movingNodes; }
            set
            {
                if (value)
                {
                    CancelShapeExcept(SelectionMode.MoveNodes);

                    SettingsData.Globals.ContextMenuFinishText = "Finish Selection";
                    SettingsData.Globals.ContextMenuFinishCommand = "NODEFINISH";
                    SettingsData.Globals.ContextMenuCancelCommand = "SHAPEEXIT";

                    displayForm.Art3D.Cursor = Cursors.SizeAll;
                }
                else
                {
                    if (movingNodes)
                    {
                        SettingsData.Globals.ContextMenuFinishText = "Finish Functions";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        displayForm.Art3D.Cursor = Cursors.Default;
                    }
                }

                movingNodes = value;

                if (this.editingTools != null)
                {
                    if (!editingTools.IsDisposed)
                        editingTools.btnMove.Checked = value;
                }
            }
        }

        /// <summary>
        /// While on, MouseMove previews where a node would be inserted and MouseDown splits the
        /// nearest segment there.
        /// </summary>
        [Description("Allows the user to add new nodes to a shape."), Category("Draw"), Bindable(true)]
        public bool AddingNodes
        {
            get { return addingNodes; }
            set
            {
                if (value)
                {
                    CancelShapeExcept(SelectionMode.AddNode);

                    SettingsData.Globals.ContextMenuFinishText = "Finish Selection";
                    SettingsData.Globals.ContextMenuFinishCommand = "NODEFINISH";
                    SettingsData.Globals.ContextMenuCancelCommand = "SHAPEEXIT";

                    displayForm.Art3D.Cursor = addNodeCursor;
                }
                else
                {
                    if (addingNodes)
                    {
                        SettingsData.Globals.ContextMenuFinishText = "Finish Functions";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        displayForm.Art3D.Cursor = Cursors.Default;
                    }
                }

                addingNodes = value;

                if (this.editingTools != null)
                {
                    if (!editingTools.IsDisposed)
                        editingTools.btnAdd.Checked = value;
                }
            }
        }

        /// <summary>
        /// While on, a click replaces the segment nearest the cursor with a straight segment built
        /// from it, at the same index in Segments and RawSegments.
        /// </summary>
        [Description("Allows the user to convert an arc to a line."), Bindable(true), Category("Draw")]
        public bool ConvertingToLine
        {
            get { return convertingToLine; }
            set
            {
                if (value)
                {
                    CancelShapeExcept(SelectionMode.ConvertToLine);

                    SettingsData.Globals.ContextMenuFinishText = "Finish Selection";
                    SettingsData.Globals.ContextMenuFinishCommand = "NODEFINISH";
                    SettingsData.Globals.ContextMenuCancelCommand = "SHAPEEXIT";

                    displayForm.Art3D.Cursor = convertToLineCursor;
                }
                else
                {
                    if (convertingToLine)
                    {
                        SettingsData.Globals.ContextMenuFinishText = "Finish Functions";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        displayForm.Art3D.Cursor = Cursors.Default;
                    }
                }

                convertingToLine = value;

                if (this.editingTools != null)
                {
                    if (!editingTools.IsDisposed)
                        editingTools.btnToLine.Checked = value;
                }
            }
        }

        /// <summary>
        /// While on, a click replaces the segment nearest the cursor with an arc built from it, at
        /// the same index in Segments and RawSegments.
        /// </summary>
        [Description("Allows the user to convert an arc to a line."), Bindable(true), Category("Draw")]
        public bool ConvertingToArc
        {
            get { return convertingToArc; }
            set
            {
                if (value)
                {
                    CancelShapeExcept(SelectionMode.ConvertToArc);

                    SettingsData.Globals.ContextMenuFinishText = "Finish Selection";
                    SettingsData.Globals.ContextMenuFinishCommand = "NODEFINISH";
                    SettingsData.Globals.ContextMenuCancelCommand = "SHAPEEXIT";

                    displayForm.Art3D.Cursor = convertToArcCursor;
                }
                else
                {
                    if (convertingToArc)
                    {
                        SettingsData.Globals.ContextMenuFinishText = "Finish Functions";
                        SettingsData.Globals.ContextMenuFinishCommand = null;
                        displayForm.Art3D.Cursor = Cursors.Default;
                    }
                }

                convertingToArc = value;

                if (this.editingTools != null)
                {
                    if (!editingTools.IsDisposed)
                        editingTools.btnToArc.Checked = value;
                }
            }
        }

        /// <summary>
        /// Methods of the host window looked up by name in LoadSetupToolbarItems. GetMethod returns
        /// null for a name the host lacks, and invoking that null reference throws.
        /// </summary>
        private PropertyInfo[] mainWindowProperties;
        private MethodInfo displayProgressPanelMethod;
        private MethodInfo hideProgressPanelMethod;
        private MethodInfo getFormDisplayMethod;
        private MethodInfo addChildContextMenuMethod;
        public MethodInfo _UpdateProgressBar;
        public MethodInfo _ShowProgressBar;
        public MethodInfo _ShowStatusText;
        private MethodInfo addChildMainMenuMethod;
        private MethodInfo addChildToolbarMethod;
        private MethodInfo addAToolMethod;
        private MethodInfo addChildVariablesMethod;
        /// <summary>
        /// Set through SetDataBase and used without null checks by every save, add and lookup, so
        /// it must be assigned before any command that touches shapes.
        /// </summary>
        internal ArtTSDataBase dataBase;

        /// <summary>
        /// Every command Execute parses appends its parameters here; only an unrecognised command
        /// type clears the list. ANGLE reads entry 0.
        /// </summary>
        private List<string> commandParameters;

        /// <summary>
        /// The host's display form; LoadSetupToolbarItems fetches it from the host when it is still
        /// null. Its Art3D view supplies the events, coordinates, snapping and buffers this form
        /// uses.
        /// </summary>
        internal ArtDisplay.FormDisplay displayForm;

        /// <summary>
        /// Loaded once in StartUp from byte arrays in ButtonImages and disposed in Dispose.
        /// </summary>
        private Cursor addNodeCursor;
        private Cursor lineLengthCursor;
        private Cursor convertToLineCursor;
        private Cursor convertToArcCursor;

        /// <summary>
        /// Backing fields for the sub-mode properties. They are written only in the setters, and
        /// setting one true turns the rest off, so at most one is true at a time.
        /// </summary>
        private bool selectingShape;
        private bool selectingNodes;
        private bool movingNodes;
        private bool addingNodes;
        private bool convertingToLine;
        private bool convertingToArc;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private ArtControlLibrary.ToolStripButtonEx addDrgTool;
        private System.Windows.Forms.ToolStrip toolStrip2;
        /// <summary>
        /// Checked while the module is active. Every display event handler returns at once when it
        /// is clear; StartUp sets it and OnLoseActivation clears it. StartUp also hands it to the
        /// host's context menu.
        /// </summary>
        public System.Windows.Forms.ToolStripButton chkActive;
        private ArtControlLibrary.ToolStripButtonEx addTool;
        private System.Windows.Forms.ToolStripButton btnAddRectTool;
        private System.Windows.Forms.ToolStripButton btnShapeRames;
        private System.Windows.Forms.ToolStripButton btnOffsetShape;
        private Qio.Ribbon.QRibbon ribbon;
        private Qio.Ribbon.QRibbonPage ribbonPage;
        private Qio.Ribbon.QRibbonPanel shapeToolsPanel;
        private Qio.Ribbon.QRibbonItem toolAddShape;
        private Qio.Ribbon.QRibbonItem toolEditShape;
        private Qio.Ribbon.QRibbonItem toolPresetShape;
        private Qio.Ribbon.QRibbonItem btnShape;
        private Qio.Ribbon.QRibbonItem btnInsertTextBox;
        private Qio.Ribbon.QRibbonItem btnAddText;
        private Qio.Ribbon.QRibbonPanel dynamicToolsPanel;

        /// <summary>
        /// Called from the Load handler. It resolves the host methods by name, fetches the display
        /// form, and subscribes the mouse and key handlers to Art3D.
        /// </summary>
        private void LoadSetupToolbarItems()
        {

            Type mainWindowType = SettingsData.Globals.MdiParent.GetType();

            mainWindowProperties = mainWindowType.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            displayProgressPanelMethod = mainWindowType.GetMethod("DisplayProgressPanel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            hideProgressPanelMethod = mainWindowType.GetMethod("HideProgressPanel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            getFormDisplayMethod = mainWindowType.GetMethod("GetFormDisplay", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            addChildMainMenuMethod = mainWindowType.GetMethod("AddChildMainMenu", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            addChildToolbarMethod = mainWindowType.GetMethod("AddChildToolbar", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            addAToolMethod = mainWindowType.GetMethod("AddATool", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            addChildVariablesMethod = mainWindowType.GetMethod("AddChildVariables", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
            addChildContextMenuMethod = mainWindowType.GetMethod("AddChildContextMenu", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            if (displayForm == null)
            {
                // The host is asked for a form by name and the result is cast to FormDisplay.
                displayForm = (ArtDisplay.FormDisplay)getFormDisplayMethod.Invoke(SettingsData.Globals.MdiParent, new Object[] { "MakerDisplayForm" });
            }

            // Left-button press. It records the press in screen and world units, then, in
            // EditingShape, either picks an entity or acts on the current shape according to the
            // sub-mode: insert a node, convert a segment, start a node drag, or start a drag box.
            displayForm.Art3D.MouseDown += new MouseEventHandler((sender, e) =>
            {
                if (!chkActive.Checked) { return; }
                if (e.Button != MouseButtons.Left) { return; }

                this.Mouse3DInitialScreenPos = e.Location;
                this.Mouse3DInitialPos = displayForm.Art3D.ConvertMouseCoordinates(e.Location);

                if (programState == ToolMode.EditingShape)
                {

                    // With no shape under edit and shape picking off, the press picks an entity
                    // and nothing else happens.
                    if ((editingEntity == null) && (!SelectingShape))
                    {
                        SelectEntity(e.Location);
                    }
                    else
                    {

                        // Looks among all nodes within the pick radius. A press on a node already
                        // selected starts dragging the whole selection; a press on another node
                        // without Shift makes it the only selected node and starts a drag. With
                        // Shift on an unselected node the selection is left for MouseUp to toggle.
                        this.pickedNode = GetDrawingNode(Mouse3DInitialPos, NodeSelectionTolerance, DrawingNodes);
                        if (pickedNode != null)
                        {
                            if (SelectedNodes.Contains(pickedNode))
                            {
                                MovingNodes = true;
                            }
                            else if (Control.ModifierKeys != Keys.Shift)
                            {
                                SelectedNodes.Clear();
                                SelectedNodes.Add(pickedNode);
                                MovingNodes = true;
                            }
                        }

                        // Picking a shape replaces the current edit; SelectEntity saves the
                        // current clone before switching.
                        if ((SelectingShape) || (editingEntity == null))
                        {
                            SelectEntity(e.Location);
                            SelectingShape = false;
                        }
                        else
                        {

                            if (this.AddingNodes)
                            {

                                // The insert position is the snap finder's point when it has one,
                                // otherwise the raw world position under the cursor.
                                DPoint2D location = new DPoint2D(Mouse3DInitialPos.xreal, Mouse3DInitialPos.yreal);
                                if (displayForm.Art3D.snapFinder.ShouldSnapToThis)
                                {
                                    location = displayForm.Art3D.snapFinder.nearestPoint;
                                }
                                // InjectNewPointInPath returns false when the point is too far
                                // from the path or lands on a segment end; nodes are rebuilt only
                                // after a real split.
                                if (InjectNewPointInPath(location)) { this.refreshNeeded = true; RefreshSelectionNodes(); }

                            }
                            else if ((ConvertingToArc) || (ConvertingToLine))
                            {

                                DPoint2D location = new DPoint2D(Mouse3DInitialPos.xreal, Mouse3DInitialPos.yreal);
                                int index; double parameter;
                                // Finds the segment nearest the press. The same index is used in
                                // Segments and RawSegments, which stay paired index for index.
                                // Converting a segment that already has the target type does
                                // nothing.
                                Methods.FindNearestPoint2D(editingEntity.Segments, location, out index, out parameter);

                                if ((ConvertingToLine) && (editingEntity.Segments[index] is DLine2D)) { return; }
                                if ((ConvertingToArc) && (editingEntity.Segments[index] is DArc2D)) { return; }

                                DSegment2D cSegment = null;
                                DSegment2D cSegmentRaw = null;

                                if (ConvertingToLine)
                                {
                                    cSegment = DataTools.Methods.ConvertSegToLine2D(editingEntity.Segments[index]);
                                    cSegmentRaw = DataTools.Methods.ConvertSegToLine2D(editingEntity.RawSegments[index]);
                                }
                                else if (ConvertingToArc)
                                {
                                    cSegment = DataTools.Methods.ConvertSegToArc2D(editingEntity.Segments[index]);
                                    cSegmentRaw = DataTools.Methods.ConvertSegToArc2D(editingEntity.RawSegments[index]);
                                }

                                // Replaced at the same index in both lists, keeping Segments[i]
                                // and RawSegments[i] paired as RefreshSelectionNodes expects.
                                editingEntity.Segments.RemoveAt(index);
                                editingEntity.Segments.Insert(index, cSegment);
                                editingEntity.RawSegments.RemoveAt(index);
                                editingEntity.RawSegments.Insert(index, cSegmentRaw);

                                // Holding Shift keeps the conversion mode on for further clicks;
                                // without it the mode ends after one conversion.
                                if (Control.ModifierKeys != Keys.Shift)
                                {
                                    if (ConvertingToArc) { ConvertingToArc = false; }
                                    if (ConvertingToLine) { ConvertingToLine = false; }
                                }

                                this.refreshNeeded = true;
                                RefreshSelectionNodes();

                            }
                            else if (this.MovingNodes)
                            {
                                // The grabbed node becomes the anchor for snapping. P1Seg starts
                                // at a node and P2Seg ends there, so the relative snap positions
                                // set here are the far ends of the neighbouring segments: only one
                                // side at an end of an open path, both sides otherwise.
                                this.SelectedDrawingNode = this.pickedNode;
                                if (this.SelectedDrawingNode != null)
                                {
                                    if ((this.SelectedDrawingNode.P1Seg != null) || (this.SelectedDrawingNode.P2Seg != null))
                                    {
                                        if (this.SelectedDrawingNode.P1Seg == null)
                                        {
                                            displayForm.Art3D.snapFinder.SetRelativeSnapPositions(this.SelectedDrawingNode.P2Seg.P13D);
                                        }
                                        else if (this.SelectedDrawingNode.P2Seg == null)
                                        {
                                            displayForm.Art3D.snapFinder.SetRelativeSnapPositions(this.SelectedDrawingNode.P1Seg.P23D);
                                        }
                                        else if ((this.SelectedDrawingNode.P2Seg != null) && (this.SelectedDrawingNode.P1Seg != null))
                                        {
                                            displayForm.Art3D.snapFinder.SetRelativeSnapPositions(this.SelectedDrawingNode.P1Seg.P23D, this.SelectedDrawingNode.P2Seg.P13D);
                                        }
                                    }
                                }
                                // Each selected node remembers its position at press time;
                                // MouseMove recomputes from these, so each move event works from
                                // the press position instead of adding to the previous move.
                                foreach (DrawingNode dvalue in SelectedNodes)
                                {
                                    dvalue.BeforeDragPoint = dvalue.DraggingPoint;
                                    dvalue.BeforeDragPointRaw = dvalue.DraggingPointRaw;
                                }
                                this.refreshNeeded = true;
                                // The stored start point plus DrawDragLine make the view draw a
                                // line from the press point while the drag lasts.
                                displayForm.Art3D.Store3DMouseStartCoordinates(new MousePoint(e.X, e.Y));
                                displayForm.Art3D.DrawDragLine = true;
                                displayForm.Art3D.UpdateDisplay = true;
                            }
                            else
                            {
                                // Press on empty space with no sub-mode starts a drag box. The
                                // first MouseMove then turns SelectingNodes on, so MouseUp selects
                                // the nodes inside the box.
                                MousePoint screenPoints = new MousePoint(e.X, e.Y);
                                displayForm.Art3D.Store3DMouseStartCoordinates(screenPoints);
                                displayForm.Art3D.DrawDragBox = true;
                            }

                        }

                    }

                }

            });

            // Pointer move. In EditingShape it updates the cursor and the hover preview per
            // sub-mode and drags selected nodes; in StartingShape it moves the rubber-band end to
            // the cursor or snap point.
            displayForm.Art3D.MouseMove += new MouseEventHandler((sender, e) =>
            {

                if (!chkActive.Checked) { return; }

                if (programState == ToolMode.EditingShape)
                {

                    if (SelectingNodes)
                    {

                        // In node selection, Shift shows the add cursor; otherwise the cursor
                        // becomes SizeAll over an already selected node, where a press would start
                        // a drag.
                        if ((Control.ModifierKeys & Keys.Shift) != 0)
                        {
                            if (addNodeCursor != null)
                            {
                                displayForm.Art3D.Cursor = addNodeCursor;
                            }
                        }
                        else
                        {
                            // The world position is taken from the host's global mouse coordinates
                            // rather than converted from e.Location.
                            VectorPair moveto = new VectorPair();
                            moveto.xreal = (float)SettingsData.Globals.MouseWorldXCoordinate;
                            moveto.yreal = (float)SettingsData.Globals.MouseWorldYCoordinate;
                            moveto.zreal = (float)SettingsData.Globals.MouseWorldZCoordinate;

                            this.pickedNode = GetDrawingNode(moveto, NodeSelectionTolerance, this.SelectedNodes);

                            if (this.pickedNode != null)
                            {
                                displayForm.Art3D.Cursor = Cursors.SizeAll;
                            }
                            else
                            {
                                displayForm.Art3D.Cursor = Cursors.Default;
                            }
                        }

                        displayForm.Art3D.UpdateDisplay = true;

                    }
                    else if (MovingNodes)
                    {

                        // Offset is press position minus current position in world XY. Example:
                        // pressed at (10,5) and now at (12,5) gives delta (-2,0); each node moves
                        // to BeforeDragPoint - delta, two units to the right.
                        if (e.Button == MouseButtons.Left)
                        {
                            VectorPair before = displayForm.Art3D.ConvertMouseCoordinates(e.Location);
                            DPoint2D delta = new DPoint2D(Mouse3DInitialPos.xreal, Mouse3DInitialPos.yreal) - new DPoint2D(before.xreal, before.yreal);
                            // With Shift the offset passes through SnapToPolarCoordinates with
                            // PolarAngleIncrement, taken about the origin because delta is already
                            // an offset.
                            if ((Control.ModifierKeys & Keys.Shift) != 0)
                            {
                                delta = DPoint2D.SnapToPolarCoordinates(new DPoint2D(), delta, SettingsData.Globals.PolarAngleIncrement);
                            }
                            // A snap point overrides the offset so the anchor node lands exactly
                            // on it while the other selected nodes keep their spacing. The check
                            // against the node's start skips the case where the snap point is the
                            // anchor's own starting position.
                            if ((displayForm.Art3D.snapFinder.ShouldSnapToThis) && (this.SelectedDrawingNode != null) && (this.SelectedDrawingNode.BeforeDragPoint.ToDPoint2D() != displayForm.Art3D.snapFinder.nearestPoint))
                            {
                                delta = this.SelectedDrawingNode.BeforeDragPoint.ToDPoint2D() - displayForm.Art3D.snapFinder.nearestPoint;
                            }
                            foreach (DrawingNode node in this.SelectedNodes)
                            {
                                DPoint3D newPt = node.BeforeDragPoint - delta;
                                // Raw coordinates differ from display coordinates by the entity's
                                // DTheta rotation, so the offset is rotated by -DTheta before it
                                // is applied to the raw points.
                                DPoint3D newPtRaw = node.BeforeDragPointRaw - delta.Rotate(-node.ParentEntity.DTheta);
                                node.CenterPoint = newPt;
                                node.CenterPointRaw = newPtRaw;
                                node.DraggingPoint = newPt;
                                node.DraggingPointRaw = newPtRaw;
                            }
                            this.refreshNeeded = true;
                            displayForm.Art3D.UpdateDisplay = true;
                        }

                    }
                    else if (SelectingShape)
                    {
                        return;
                    }
                    else if ((ConvertingToLine) || (ConvertingToArc))
                    {

                        // Highlights the segment nearest the cursor, refreshing the highlight only
                        // when that segment changes. The No cursor shows when the segment already
                        // has the target type or the cursor is farther than four line-scale units
                        // from it.
                        if (editingEntity == null) { return; }

                        DPoint2D XY = new DPoint2D(SettingsData.Globals.MouseWorldXCoordinate, SettingsData.Globals.MouseWorldYCoordinate);
                        int index; double parameter;
                        Methods.FindNearestPoint2D(editingEntity.Segments, XY, out index, out parameter);

                        DPoint2D location = Methods.GetPoint2D(editingEntity.Segments[index], parameter);

                        if ((this.SnapPreviewSeg.Count == 0) || (this.SnapPreviewSeg[0] != editingEntity.Segments[index]))
                        {
                            this.SnapPreviewSeg.Clear();
                            this.SnapPreviewSeg.Add(editingEntity.Segments[index]);
                            this.previewNeeded = true;
                            displayForm.Art3D.UpdateDisplay = true;
                        }

                        bool canConvert = true;
                        if ((ConvertingToLine) && (editingEntity.Segments[index] is DLine2D)) { canConvert = false; }
                        else if ((ConvertingToArc) && (editingEntity.Segments[index] is DArc2D)) { canConvert = false; }

                        if ((canConvert) && (location.IsWithinDistance(XY, 4 * displayForm.Art3D.m_CurrentView.SelRectLineScaleFactor)))
                        {
                            if (this.ConvertingToLine)
                                displayForm.Art3D.Cursor = convertToLineCursor;
                            else if (this.ConvertingToArc)
                                displayForm.Art3D.Cursor = convertToArcCursor;

                            if (new Random().Next(1000) > 500)
                            {
                                this.SnapPreviewDots.Clear();
                                this.SnapPreviewDots.Add(location);
                                displayForm.Art3D.UpdateDisplay = true;
                            }
                        }
                        else
                        {
                            if (this.SnapPreviewDots.Count > 0)
                            {
                                this.SnapPreviewDots.Clear();
                            }

                            displayForm.Art3D.Cursor = Cursors.No;
                            return;
                        }

                    }
                    else if (this.AddingNodes)
                    {
                        // Insert preview. Within four line-scale units of the path the nearest
                        // path point and its segment are shown with the add cursor; farther away
                        // the preview is cleared and the No cursor shown. The snap point replaces
                        // the cursor position when available, matching what MouseDown inserts.
                        if (editingEntity == null) { return; }

                        DPoint2D XY = new DPoint2D(SettingsData.Globals.MouseWorldXCoordinate, SettingsData.Globals.MouseWorldYCoordinate);
                        if (displayForm.Art3D.snapFinder.ShouldSnapToThis)
                        {
                            XY = displayForm.Art3D.snapFinder.nearestPoint;
                        }

                        int index;
                        double parameter;
                        DPoint2D location = Methods.FindNearestPoint2D(editingEntity.Segments, XY, out index, out parameter);

                        if (location.IsWithinDistance(XY, 4 * displayForm.Art3D.m_CurrentView.SelRectLineScaleFactor))
                        {
                            if (displayForm.Art3D.Cursor != addNodeCursor)
                            {
                                displayForm.Art3D.Cursor = addNodeCursor;
                            }

                            if ((this.SnapPreviewSeg.Count == 0) || (this.SnapPreviewSeg[0] != editingEntity.Segments[index]))
                            {
                                this.SnapPreviewSeg.Clear();
                                this.SnapPreviewSeg.Add(editingEntity.Segments[index]);
                            }
                            this.SnapPreviewDots.Clear();
                            this.SnapPreviewDots.Add(location);
                            this.previewNeeded = true;
                            displayForm.Art3D.UpdateDisplay = true;
                        }
                        else
                        {
                            if (this.SnapPreviewSeg.Count > 0)
                            {
                                this.SnapPreviewSeg.Clear();
                            }
                            if (this.SnapPreviewDots.Count > 0)
                            {
                                this.SnapPreviewDots.Clear();
                            }
                            this.previewNeeded = true;
                            displayForm.Art3D.UpdateDisplay = true;
                            displayForm.Art3D.Cursor = Cursors.No;
                        }
                        return;
                    }
                    else
                    {
                        // With no sub-mode on, any move in EditingShape switches to node
                        // selection; this is how a plain press and drag becomes a box selection.
                        SelectingNodes = true;
                        return;
                    }

                }
                else if (programState == ToolMode.StartingShape)
                {

                    // Nothing to preview until the first point of the new shape is placed.
                    if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return; }

                    DPoint2D XY = new DPoint2D(SettingsData.Globals.MouseWorldXCoordinate, SettingsData.Globals.MouseWorldYCoordinate);

                    if (displayForm.Art3D.snapFinder.ShouldSnapToThis)
                    {
                        XY = displayForm.Art3D.snapFinder.nearestPoint;
                    }

                    // Skips the update when the position has not changed since the last move.
                    if (XY != currentMousePosition.ToDPoint2D())
                    {
                        SetNewNodePosition(XY, false);
                    }

                }

            });

            displayForm.Art3D.MouseUp += new MouseEventHandler(Art3D_MouseUp);

            displayForm.Art3D.MouseHover += new EventHandler(Art3D_MouseHover);

            displayForm.Art3D.KeyPress += new KeyPressEventHandler((sender, e) =>
            {
                if (!chkActive.Checked) { return; }
            });

            displayForm.Art3D.KeyDown += new KeyEventHandler((sender, e) =>
            {
                if (!chkActive.Checked) { return; }
            });

            displayForm.Art3D.KeyUp += new KeyEventHandler(Art3D_KeyUp);

        }

        private void Art3D_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Arrow keys nudge the selected nodes by NudgeDistance, ten times that with Shift, while
        /// selecting or moving nodes. Example: NudgeDistance 0.5 with Shift+Right gives delta
        /// (5,0). Other keys give a zero delta, which MoveSelectedNodes ignores.
        /// SelectedDrawingNode must be set because MoveSelectedNodes uses its entity's DTheta.
        /// </summary>
        private void Art3D_KeyUp(object sender, KeyEventArgs e)
        {
            if (!chkActive.Checked) { return; }

            if ((MovingNodes) || (SelectingNodes))
            {
                if (this.SelectedDrawingNode != null)
                {
                    DPoint2D delta = new DPoint2D();

                    if (e.KeyCode == Keys.Right)
                    {
                        delta.X += SettingsData.Globals.NudgeDistance;
                    }
                    if (e.KeyCode == Keys.Left)
                    {
                        delta.X -= SettingsData.Globals.NudgeDistance;
                    }
                    if (e.KeyCode == Keys.Up)
                    {
                        delta.Y += SettingsData.Globals.NudgeDistance;
                    }
                    if (e.KeyCode == Keys.Down)
                    {
                        delta.Y -= SettingsData.Globals.NudgeDistance;
                    }
                    if (e.Shift)
                    {
                        delta *= new DPoint2D(10, 10);
                    }

                    MoveSelectedNodes(delta, true);

                }
            }

        }

        /// <summary>
        /// Shifts every selected node by the same offset. SelectedDrawingNode must be set, because
        /// its entity's DTheta turns the offset into raw coordinates. A zero offset (a position is
        /// first turned into one) moves nothing.
        /// </summary>
        public void MoveSelectedNodes(DPoint2D NewPosition, bool Relative)
        {
            DPoint3D NewDraggingPoint = new DPoint3D(NewPosition);
            if (!Relative)
            {
                // Example: anchor at (3,4) and target (5,4) give an offset of (2,0), which is then
                // added to every selected node.
                NewDraggingPoint = new DPoint3D(NewPosition - SelectedDrawingNode.DraggingPoint.ToDPoint2D());
            }
            if ((NewDraggingPoint.X == 0) && (NewDraggingPoint.Y == 0)) { return; }
            // The grabbed node's entity supplies DTheta for all selected nodes; rotating by
            // -DTheta gives the matching offset in raw coordinates.
            DPoint3D NewDraggingPointRaw = NewDraggingPoint.Rotate(-SelectedDrawingNode.ParentEntity.DTheta);
            foreach (DrawingNode node in SelectedNodes)
            {
                DPoint3D NewPt = node.DraggingPoint + NewDraggingPoint;
                DPoint3D NewPtRaw = node.DraggingPointRaw + NewDraggingPointRaw;
                node.CenterPoint = NewPt;
                node.CenterPointRaw = NewPtRaw;
                node.DraggingPoint = NewPt;
                node.DraggingPointRaw = NewPtRaw;
            }
            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Must be called before any command that saves, adds or selects shapes.
        /// </summary>
        public void SetDataBase(ArtTSDataBase db)
        {
            dataBase = db;
        }

        /// <summary>
        /// Runs after every mode change. It turns chkActive on, sends a status command to the host,
        /// hands chkActive to the host's context menu, loads the cursors once, opens the tool
        /// window for programState, and attaches the render handlers the first time a drawing or
        /// editing mode starts.
        /// </summary>
        void StartUp()
        {

            if (!chkActive.Checked)
            {
                chkActive.Checked = true;
            }

            SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new Object[] { "PUSHSTATUS" });

            object[] TempPI = new object[] { this.chkActive };

            addChildContextMenuMethod.Invoke(MdiParent, TempPI);

            if (this.addNodeCursor == null)
            {
                // Each cursor is created only while its field is null, so repeated StartUp calls
                // reuse them until Dispose releases them.
                using (var stream = new MemoryStream(ButtonImages.FreehandCursor()))
                {
                    if (stream != null)
                        this.addNodeCursor = new Cursor(stream);
                }
            }

            if (this.lineLengthCursor == null)
            {
                using (var stream = new MemoryStream(ButtonImages.LineLengthCursor()))
                {
                    if (stream != null)
                        this.lineLengthCursor = new Cursor(stream);
                }
            }

            if (this.convertToLineCursor == null)
            {
                using (var stream = new MemoryStream(ButtonImages.ArcRadiusCursor()))
                {
                    if (stream != null)
                        this.convertToLineCursor = new Cursor(stream);
                }
            }

            if (this.convertToArcCursor == null)
            {
                using (var stream = new MemoryStream(ButtonImages.JoinCursor()))
                {
                    if (stream != null)
                        this.convertToArcCursor = new Cursor(stream);
                }
            }

            // When the host reports an ArtMainView module, no floating tool window is opened here.
            bool C = SettingsData.Globals.ModuleExists("ArtMainView");

            if (!C)
            {
                if (programState == ToolMode.EditingShape)
                {
                    OpenEditingTools();
                }
                else if (programState == ToolMode.StartingShape)
                {
                    OpenDrawingTools();
                }
                else if (programState == ToolMode.ShapeTools)
                {
                    OpenShapeTools();
                }
                else if (programState == ToolMode.BooleanTools)
                {
                    OpenBooleanTools();
                }
                else if (programState == ToolMode.SimpleText)
                {
                    OpenTextTool();
                }
            }

            // Attached once, and only for StartingShape or EditingShape; switching to another mode
            // later leaves them attached until OnLoseActivation removes them.
            if (!this.renderHandlersAttached)
            {
                if ((programState == ToolMode.StartingShape) || (programState == ToolMode.EditingShape))
                {
                    this.renderHandlersAttached = true;
                    displayForm.Art3D.RefreshModules += new RefreshModuleEventHandler(RefreshLines);
                    displayForm.Art3D.RenderModulesTop += new RenderModuleEventHandler(RenderLines);
                }
            }

        }

        /// <summary>
        /// Passes toolStrip2, which holds chkActive, to the host's AddChildVariables method.
        /// </summary>
        void LoadMDITools()
        {
            addChildVariablesMethod.Invoke(MdiParent, new object[] { this.toolStrip2 });
        }

        void LoadContextTools()
        {

        }

        /// <summary>
        /// Text command entry point. ProcessCommand splits the string into a type and parameters;
        /// the type is upper-cased, trimmed and matched exactly. Most branches return true, several
        /// return false or an empty DPoint3D when the mode does not fit, and the GET commands
        /// return a point. An empty string does nothing and returns true.
        /// </summary>
        public object Execute(string cmd)
        {

            if (cmd.Length > 0)
            {

                string Name;
                string CommandType;
                string[] ParameterList;
                DataTools.Methods.ProcessCommand(cmd, out Name, out CommandType, out ParameterList);

                for (int i = 0; i < ParameterList.Length; i++)
                {
                    commandParameters.Add(ParameterList[i]);
                }

                CommandType = CommandType.ToUpper().Trim();

                if (string.Compare(CommandType, "MAKESHAPE") == 0)
                {

                    // Entering drawing from another mode turns the editing sub-modes off first;
                    // repeating MAKESHAPE while drawing keeps the path in progress.
                    if (programState != ToolMode.StartingShape)
                    {
                        CancelAllFunctions();
                    }

                    programState = ToolMode.StartingShape;
                    StartUp();

                }
                else if (string.Compare(CommandType, "EDITSHAPE") == 0)
                {

                    // Entering editing from another mode turns sub-modes off first; repeating
                    // EDITSHAPE keeps the current edit.
                    if (programState != ToolMode.EditingShape)
                    {
                        CancelAllFunctions();
                    }

                    programState = ToolMode.EditingShape;
                    StartUp();

                }
                else if (string.Compare(CommandType, "SELECTBYID") == 0)
                {

                    // Parameters form a path of entity IDs: the first is a top-level entity in the
                    // database and each next one a child shape of the previous. Example: "12 40"
                    // selects child 40 of entity 12. Non-numeric parameters are dropped, and if
                    // any ID is not found along the path nothing is selected.
                    List<int> IDs = new List<int>();
                    foreach (string parameter in ParameterList)
                    {

                        int result;
                        if (Int32.TryParse(parameter, out result))
                        {
                            IDs.Add(result);
                        }

                    }
                    if (IDs.Count > 0)
                    {
                        Entity EntityToSelect = null;
                        if (dataBase.ContainsKey(IDs[0]))
                        {
                            EntityToSelect = dataBase[IDs[0]];
                            IDs.RemoveAt(0);
                            while (IDs.Count > 0)
                            {
                                List<Entity> validChildren = EntityToSelect.GetChildShapes();
                                Entity TempEntity = null;
                                foreach (Entity e in validChildren)
                                {
                                    if (e.EntityID == IDs[0])
                                    {
                                        TempEntity = e;
                                        break;
                                    }
                                }
                                if (TempEntity == null)
                                {
                                    EntityToSelect = null;
                                    break;
                                }
                                EntityToSelect = TempEntity;
                                IDs.RemoveAt(0);
                            }
                        }
                        if (EntityToSelect != null)
                        {
                            SelectEntity(EntityToSelect);
                        }
                    }

                }
                else if (string.Compare(CommandType, "SHAPEPROJ") == 0)
                {
                    if (programState != ToolMode.StartingShape) { return false; }

                    // "ARC" is shorthand for ArcEndPoint. Other names are matched against
                    // DrawingLineType ignoring case, and an unknown name throws.
                    // The drawing tool window sends the first letter of its button: L, A or S.
                    ParameterList[0] = ParameterList[0].ToUpper() == "L" ? "Line" : ParameterList[0].ToUpper() == "S" ? "Spline" : ParameterList[0].ToUpper() == "A" ? "ArcMidPoint" : ParameterList[0];
                    if (ParameterList[0].ToUpper() == "ARC")
                    {
                        ParameterList[0] = DrawingLineType.ArcEndPoint.ToString();
                    }

                    // Enum.Parse ignores case, so "line" and "SPLINE" both match.
                    // alterCurrentLineType removes the pending arc when the type leaves
                    // ArcEndPoint.
                    alterCurrentLineType((DrawingLineType)Enum.Parse(typeof(DrawingLineType), ParameterList[0], true));
                }
                else if (string.Compare(CommandType, "NODEADD") == 0)
                {
                    // Adds a point at X, Y, Z; the fourth parameter is parsed as a Boolean and
                    // passed as the relative flag, so true offsets the point from the last node.
                    if (programState != ToolMode.StartingShape) { return false; }
                    if (ParameterList.Length != 4) { return false; }

                    double X;
                    double Y;
                    double Z;
                    if ((Double.TryParse(ParameterList[0], out X)) &&
                        (Double.TryParse(ParameterList[1], out Y)) &&
                        (Double.TryParse(ParameterList[2], out Z)))
                    {
                        bool AngleRelative = Boolean.Parse(ParameterList[3]);
                        AddPointToShape(new DPoint3D(X, Y, Z), AngleRelative);
                    }
                }
                else if (string.Compare(CommandType, "NODEADDRADII") == 0)
                {
                    // Parameters are angle in degrees, distance and Z. PolarLocationToXY turns
                    // them into an offset, and the point is always added relative to the last
                    // node.
                    if (programState != ToolMode.StartingShape) { return false; }
                    if (ParameterList.Length != 4) { return false; }

                    double X;
                    double Y;
                    double Z;
                    if ((Double.TryParse(ParameterList[0], out X)) &&
                        (Double.TryParse(ParameterList[1], out Y)) &&
                        (Double.TryParse(ParameterList[2], out Z)))
                    {
                        bool isRelative = Boolean.Parse(ParameterList[3]);
                        AddPointToShape(PolarLocationToXY(X, Y, Z, isRelative), true);
                    }
                }
                else if (string.Compare(CommandType, "NODEBACKUP") == 0)
                {
                    DeleteLastNode();
                }
                else if (string.Compare(CommandType, "NODEFINISH") == 0)
                {
                    // NODEFINISH saves the shape and closes it; NODEIGNORE saves it open.
                    FinishShape(true);
                }
                else if (string.Compare(CommandType, "NODEIGNORE") == 0)
                {
                    FinishShape(false);
                }
                else if (string.Compare(CommandType, "SHAPEEXIT") == 0)
                {
                    // Discards only a shape being drawn; in editing mode this command does
                    // nothing.
                    if (programState == ToolMode.StartingShape)
                    {
                        CancelShapeCreation();
                    }
                }
                else if (string.Compare(CommandType, "GETRECTPREV") == 0)
                {

                    // Returns the last fixed point. While an arc end follows the cursor the last
                    // entry is that end node, so the entry before it, the arc midpoint just
                    // clicked, is returned instead.
                    if (programState != ToolMode.StartingShape) { return new DPoint3D(); }
                    if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return new DPoint3D(); }

                    if ((this.currentLineType == DrawingLineType.ArcEndPoint) &&
                        (this.DrawingNodes[this.DrawingNodes.Count - 1].GetType() == typeof(DrawingNode)))
                    {
                        DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 2];
                        return node.DraggingPoint;
                    }

                    DrawingNode drgNode = this.DrawingNodes[this.DrawingNodes.Count - 1];
                    return drgNode.DraggingPoint;

                }
                else if (string.Compare(CommandType, "GETLASTPOS") == 0)
                {

                    // Second-to-last node's position; at least two nodes are needed.
                    if (programState != ToolMode.StartingShape) { return new DPoint3D(); }
                    if ((editingEntity == null) || (this.DrawingNodes.Count <= 1)) { return new DPoint3D(); }

                    DrawingNode drgNode = this.DrawingNodes[this.DrawingNodes.Count - 2];
                    return drgNode.DraggingPoint;

                }
                else if (string.Compare(CommandType, "GETMOUSE3DPOS") == 0)
                {
                    return this.currentMousePosition;
                }
                else if (string.Compare(CommandType, "SETRECTPOS") == 0)
                {

                    // Expects X, Y, Z and a Boolean relative flag. In ArcEndPoint it moves the
                    // pending arc end; otherwise it moves only the preview position.
                    if (programState != ToolMode.StartingShape) { return new DPoint3D(); }

                    double X, Y, Z;
                    if ((Double.TryParse(ParameterList[0], out X)) &&
                        (Double.TryParse(ParameterList[1], out Y)) &&
                        (Double.TryParse(ParameterList[2], out Z)))
                    {
                        bool isRelative = Boolean.Parse(ParameterList[3]);
                        SetNewNodePosition(new DPoint3D(X, Y, Z), isRelative);
                    }

                }
                else if (string.Compare(CommandType, "SETRADIIPOS") == 0)
                {

                    // Like SETRECTPOS, but X and Y are an angle in degrees and a distance, and the
                    // resulting offset is always applied relative.
                    if (programState != ToolMode.StartingShape) { return new DPoint3D(); }

                    double X, Y, Z;
                    if ((Double.TryParse(ParameterList[0], out X)) &&
                        (Double.TryParse(ParameterList[1], out Y)) &&
                        (Double.TryParse(ParameterList[2], out Z)))
                    {
                        bool isRelative = Boolean.Parse(ParameterList[3]);
                        SetNewNodePosition(PolarLocationToXY(X, Y, Z, isRelative), true);
                    }

                }
                else if (string.Compare(CommandType, "SETNEXTTON") == 0)
                {

                    // Moves the last node directly through MoveLastNode, whatever the line type.
                    if (programState != ToolMode.StartingShape) { return new DPoint3D(); }

                    double X, Y, Z;
                    if ((Double.TryParse(ParameterList[0], out X)) &&
                        (Double.TryParse(ParameterList[1], out Y)) &&
                        (Double.TryParse(ParameterList[2], out Z)))
                    {
                        bool isRelative = Boolean.Parse(ParameterList[3]);
                        MoveLastNode(new DPoint3D(X, Y, Z), isRelative);
                    }

                }
                else if (string.Compare(CommandType, "ANGLE") == 0)
                {

                    // Returns heading and distance from the last fixed node to the current mouse
                    // position packed as (angle, distance, Z); the first stored parameter selects
                    // relative heading.
                    return GetAngleOrientation(Boolean.Parse(commandParameters[0]));

                }
                else if ((string.Compare(CommandType, "ROUNDFILLET") == 0) || (string.Compare(CommandType, "FLATFILLET") == 0))
                {

                    // ROUNDFILLET and FLATFILLET round each selected corner by the distance in the
                    // first parameter; FLATFILLET then turns the arcs the rounding produced into
                    // straight segments. Arc midpoint nodes are skipped, as are end nodes that
                    // lack a segment on one side.
                    if (ParameterList.Length == 0) { throw new MissingFieldException("Internal Error: Invalid parameters for fillet command."); }

                    // Positions are copied first because RefreshSelectionNodes, run after each
                    // corner, replaces DrawingNodes; each corner is found again in the new list by
                    // position within 0.01.
                    List<DPoint3D> chosenPoints = new List<DPoint3D>();

                    foreach (DrawingNode node in SelectedNodes)
                    {
                        if (node is DrawingNodeArcPoint) continue;
                        chosenPoints.Add(node.CenterPoint);
                    }

                    foreach (DPoint3D chosen in chosenPoints)
                    {
                        DrawingNode nearestNode = GetDrawingNode(chosen, 0.01, DrawingNodes);
                        if ((nearestNode != null) && (nearestNode.P1Seg != null) && (nearestNode.P2Seg != null))
                        {
                            Double filletDistance;
                            if (!(Double.TryParse(ParameterList[0], out filletDistance))) { return false; }
                            // The pair is given as incoming then outgoing segment, for display and
                            // raw copies alike; after RoundIntersection the lists are read back
                            // and may hold two or more segments.
                            List<DSegment2D> newSeg = new List<DSegment2D> { nearestNode.P2Seg, nearestNode.P1Seg };
                            List<DSegment2D> newSegRaw = new List<DSegment2D> { nearestNode.P2SegRaw, nearestNode.P1SegRaw };

                            Chamfer.RoundIntersection(newSeg, 0, filletDistance, DataTools.Methods.PrecisionTolerance);
                            Chamfer.RoundIntersection(newSegRaw, 0, filletDistance, DataTools.Methods.PrecisionTolerance);

                            if (string.Compare(CommandType, "FLATFILLET") == 0)
                            {
                                // With two segments back, only the second is converted if it is an
                                // arc; with more, every segment but the first and last is
                                // converted, so the original neighbours keep their type.
                                if (newSeg.Count == 2)
                                {
                                    if (newSeg[1] is DArc3D)
                                        newSeg[1] = new DLine3D(newSeg[1]);
                                    else if (newSeg[1] is DArc2D)
                                        newSeg[1] = new DLine2D(newSeg[1]);
                                    if (newSegRaw[1] is DArc3D)
                                        newSegRaw[1] = new DLine3D(newSegRaw[1]);
                                    else if (newSegRaw[1] is DArc2D)
                                        newSegRaw[1] = new DLine2D(newSegRaw[1]);
                                }
                                else
                                {
                                    for (int i = 1; i < newSeg.Count - 1; i++)
                                    {
                                        if (newSeg[i] is DArc3D)
                                            newSeg[i] = new DLine3D(newSeg[i]);
                                        else if (newSeg[i] is DArc2D)
                                            newSeg[i] = new DLine2D(newSeg[i]);
                                    }
                                    for (int i = 1; i < newSegRaw.Count - 1; i++)
                                    {
                                        if (newSegRaw[i] is DArc3D)
                                            newSegRaw[i] = new DLine3D(newSegRaw[i]);
                                        else if (newSegRaw[i] is DArc2D)
                                            newSegRaw[i] = new DLine2D(newSegRaw[i]);
                                    }
                                }
                            }

                            // Both old segments are removed, larger index first so the smaller
                            // index still names the right item, and the new run is inserted where
                            // the corner was. For an ordinary node P1Index = P2Index + 1: a corner
                            // between segments 3 and 4 removes 4 then 3 and inserts the run from
                            // 3. At the closing node of a closed shape P1Index is 0, so the run
                            // goes in at the start of the list.
                            int insertPoint = nearestNode.P1Index;

                            if (nearestNode.P1Index > nearestNode.P2Index)
                            {
                                insertPoint--;
                                editingEntity.Segments.RemoveAt(nearestNode.P1Index);
                                editingEntity.Segments.RemoveAt(nearestNode.P2Index);
                                editingEntity.RawSegments.RemoveAt(nearestNode.P1Index);
                                editingEntity.RawSegments.RemoveAt(nearestNode.P2Index);
                            }
                            else
                            {
                                editingEntity.Segments.RemoveAt(nearestNode.P2Index);
                                editingEntity.Segments.RemoveAt(nearestNode.P1Index);
                                editingEntity.RawSegments.RemoveAt(nearestNode.P2Index);
                                editingEntity.RawSegments.RemoveAt(nearestNode.P1Index);
                            }

                            for (int i = 0; i < newSeg.Count; i++)
                            {
                                editingEntity.Segments.Insert(insertPoint + i, newSeg[i]);
                            }
                            for (int i = 0; i < newSegRaw.Count; i++)
                            {
                                editingEntity.RawSegments.Insert(insertPoint + i, newSegRaw[i]);
                            }

                            RefreshSelectionNodes(); this.refreshNeeded = true;
                        }
                    }

                    displayForm.Art3D.UpdateDisplay = true;

                }
                else
                {
                    // Unrecognised command types clear the accumulated parameters.
                    commandParameters.Clear();
                }

            }

            return true;

        }

        /// <summary>
        /// Typed-position variant. In ArcEndPoint the arc's end node moves and its position becomes
        /// the mouse position; otherwise only the rubber-band position moves, offset from the last
        /// node when isRelative.
        /// </summary>
        public void SetNewNodePosition(DPoint3D location, bool isRelative)
        {
            if (this.currentLineType == DrawingLineType.ArcEndPoint)
            {
                DPoint3D UpdatePoint = MoveLastNode(location, isRelative);
                this.currentMousePosition = UpdatePoint;
                refreshNeeded = true;
            }
            else
            {
                MoveMouseCurrentPosition(location, isRelative);
            }
            displayForm.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Mouse-driven variant. Shift snaps the point around the last node's position by
        /// PolarAngleIncrement, Z is kept from the previous mouse position, and in ArcEndPoint the
        /// arc end also follows.
        /// </summary>
        public void SetNewNodePosition(DPoint2D location, bool isRelative)
        {
            if ((Control.ModifierKeys == Keys.Shift) && (this.DrawingNodes.Count > 0))
            {
                DrawingNode node = this.DrawingNodes.Last();
                location = DPoint2D.SnapToPolarCoordinates(node.DraggingPoint.ToDPoint2D(), location, SettingsData.Globals.PolarAngleIncrement);
            }
            this.currentMousePosition = new DPoint3D(location.X, location.Y, this.currentMousePosition.Z);

            if (this.currentLineType == DrawingLineType.ArcEndPoint)
            {
                MoveLastNode(location, isRelative);
                refreshNeeded = true;
            }
            displayForm.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Leaving ArcEndPoint removes the unfinished arc first, because in that state the arc's
        /// end node is still following the cursor.
        /// </summary>
        public void alterCurrentLineType(DrawingLineType newType)
        {
            if (newType == this.currentLineType) { return; }
            if (this.currentLineType == DrawingLineType.ArcEndPoint)
            {
                //Remove the arc which is in transition
                DeleteLastNode();
            }
            SetLineType(newType);
        }

        /// <summary>
        /// Per-frame handler on RenderModulesTop. It rebuilds the shape buffer when refreshNeeded
        /// and the preview buffer when previewNeeded, hides every list in mLineLists, re-shows only
        /// this module's two lists, draws node markers directly, then renders the dictionary.
        /// </summary>
        private void RenderLines(object sender, RenderModuleEventArgs e)
        {
            if (!chkActive.Checked) { return; }

            if (this.mLineLists == null)
            {
                this.mLineLists = new VertexBufferDictionary(e.Device.DeviceCaps);
            }

            #region Rebuild if Needed

            if (refreshNeeded)
            {
                // refreshNeeded is cleared only after RefreshLines returns, so if it throws the
                // rebuild is attempted again on the next frame.
                RefreshLines(sender, new RefreshModuleEventArgs(e.Device, e.DrawingLayers));
                refreshNeeded = false;
                CreateNodeVBs();
            }

            if (previewNeeded)
            {
                GenerateNodeSelectVBO();
            }

            #endregion

            // Every list is hidden and only the two named ones re-shown, so any other list in the
            // dictionary is left out of the Render call below.
            foreach (LineSegmentList list in this.mLineLists.Values)
            {
                list.Visible = false;
            }

            if (!this.mLineLists.ContainsKey("DRAW_LINE_SEGMENT"))
            {
                this.mLineLists.AddNewLineSegmentList("DRAW_LINE_SEGMENT");
            }

            if (!this.mLineLists.ContainsKey("DRAW_LINE_SEGMENT_SELECT"))
            {
                this.mLineLists.AddNewLineSegmentList("DRAW_LINE_SEGMENT_SELECT");
            }

            // Markers are drawn with the device directly, before the buffered lines are rendered.
            RenderNodes(e);

            this.mLineLists["DRAW_LINE_SEGMENT"].Visible = true;
            this.mLineLists["DRAW_LINE_SEGMENT_SELECT"].Visible = true;

            this.mLineLists.Render(e.Device, true, e.DrawingLayers);

        }

        /// <summary>
        /// Draws per-node markers by setting the device's world transform to a scale of four
        /// line-scale units plus a translation to each node, then rendering a unit-sized marker
        /// list. The transform is restored to WorldMatrix at the end; an early return before the
        /// markers exist leaves it untouched.
        /// </summary>
        private void RenderNodes(RenderModuleEventArgs e)
        {

            if (displayForm.Art3D.m_pDevice == null) { return; }

            if (this.mLineList_NODE_CROSS == null)
            {
                return;
            }

            float lineScalar = (displayForm.Art3D.m_CurrentView.SelRectLineScaleFactor * 4);

            MS.Matrix WorldMatrix = displayForm.Art3D.WorldMatrix;
            MS.Matrix WorldScalingMatrix = WorldMatrix * MS.Matrix.Scaling(lineScalar, lineScalar, lineScalar);

            #region Last Mouse Position and Rubber Band

            // While drawing, a dashed antialiased line runs from the last node to the cursor; when
            // extending a spline that already has midpoints, a preview spline through its start,
            // midpoints and the cursor is drawn instead.
            if (this.programState == ToolMode.StartingShape)
            {
                if (this.DrawingNodes.Count > 0)
                {
                    DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];

                    using (Microsoft.DirectX.Direct3D.Line glLine = new Microsoft.DirectX.Direct3D.Line(e.Device))
                    {
                        glLine.Pattern = 252645135;
                        glLine.PatternScale = 1f;
                        glLine.Antialias = true;
                        glLine.Width = 1f;

                        MS.Matrix TransformMatrix = displayForm.Art3D.WorldMatrix * displayForm.Art3D.ViewMatrix * displayForm.Art3D.ProjectionMatrix;
                        DSpline2D ReferenceSpline = node.P2Seg as DSpline2D;
                        if ((ReferenceSpline != null) && (currentLineType == DrawingLineType.Spline) && (ReferenceSpline.MidPoints.Count > 0))
                        {
                            Spline ProjectedSpline = new Spline();
                            List<DPoint3D> Points = new List<DPoint3D>();
                            Points.Add(ReferenceSpline.P13D);
                            Points.AddRange(ReferenceSpline.MidPoints);
                            Points.Add(currentMousePosition);
                            ProjectedSpline.Precision = 2.0;
                            ProjectedSpline.ListDataPoint = Points;
                            MS.Vector3[] Segments = ProjectedSpline.SplineVector3;
                            glLine.DrawTransform(Segments, TransformMatrix, SettingsData.Globals.ColorSelectedExternalShape);
                        }
                        else
                        {

                            glLine.DrawTransform(new MS.Vector3[]{
                                new MS.Vector3((float) node.DraggingPoint.X, (float) node.DraggingPoint.Y, (float) node.DraggingPoint.Z),
                                new MS.Vector3((float) this.currentMousePosition.X, (float) this.currentMousePosition.Y, (float) node.DraggingPoint.Z)
                                },
                            TransformMatrix, SettingsData.Globals.ColorSelectedExternalShape);

                        }
                    }

                    // Marker at the cursor: a circle when the next click places an arc midpoint,
                    // otherwise the plain square.
                    displayForm.Art3D.m_pDevice.Transform.World = WorldScalingMatrix * MS.Matrix.Translation((float)currentMousePosition.X, (float)currentMousePosition.Y, 0);
                    if (this.currentLineType == DrawingLineType.ArcMidPoint)
                    {
                        this.mLineList_NODE.Render(e.Device, false, null);
                    }
                    else
                    {
                        this.mLineList_NODE_CROSS.Render(e.Device, false, null);
                    }
                }
            }

            #endregion

            // Marker per node: circle for arc midpoints, crossed square for SelectedDrawingNode,
            // plain square for the rest, each in the selected colour when the node is in
            // SelectedNodes.
            foreach (DrawingNode node in this.DrawingNodes)
            {
                displayForm.Art3D.m_pDevice.Transform.World = WorldScalingMatrix * MS.Matrix.Translation((float) node.DraggingPoint.X, (float) node.DraggingPoint.Y, (float) node.DraggingPoint.Z);
                if (node is DrawingNodeArcPoint)
                {
                    if (this.SelectedNodes.Contains(node))
                    {
                        this.mLineList_NODE_SELECTED.Render(e.Device, false, null);
                    }
                    else
                    {
                        this.mLineList_NODE.Render(e.Device, false, null);
                    }
                }
                else if (this.SelectedDrawingNode == node)
                {
                    if (this.SelectedNodes.Contains(node))
                    {
                        this.mLineList_NODE_SQUARE_SELECTED.Render(e.Device, false, null);
                    }
                    else
                    {
                        this.mLineList_NODE_SQUARE.Render(e.Device, false, null);
                    }
                }
                else
                {
                    if (this.SelectedNodes.Contains(node))
                    {
                        this.mLineList_NODE_CROSS_SELECTED.Render(e.Device, false, null);
                    }
                    else
                    {
                        this.mLineList_NODE_CROSS.Render(e.Device, false, null);
                    }
                }
            }

            displayForm.Art3D.m_pDevice.Transform.World = WorldMatrix;

        }

        /// <summary>
        /// Refills DRAW_LINE_SEGMENT with every segment of editingEntity in the selected-shape
        /// colour. The display calls it on RefreshModules, and RenderLines calls it when
        /// refreshNeeded is set.
        /// </summary>
        private void RefreshLines(object sender, RefreshModuleEventArgs e)
        {

            if (!chkActive.Checked) { return; }

            if (this.mLineLists == null)
            {
                this.mLineLists = new VertexBufferDictionary(e.Device.DeviceCaps);
            }

            CreateNodeVBs();

            if (!this.mLineLists.ContainsKey("DRAW_LINE_SEGMENT"))
            {
                this.mLineLists.AddNewLineSegmentList("DRAW_LINE_SEGMENT");
            }

            LineSegmentList ShapeLine = this.mLineLists["DRAW_LINE_SEGMENT"];
            ShapeLine.Clear();

            if (this.editingEntity != null)
            {

                foreach (DSegment2D seg in this.editingEntity.Segments)
                {
                    displayForm.Art3D.AddSegmentToVB(ShapeLine, seg, SettingsData.Globals.ColorSelectedExternalShape, this.editingEntity.EntityID, this.editingEntity.Layer, this.displayForm.Art3D.m_CurrentView.SelRectNodeScaleFactor);
                }

            }

        }

        /// <summary>
        /// Refills DRAW_LINE_SEGMENT_SELECT from the hover preview. It does nothing while no shape
        /// is under edit, and expects mLineLists to exist, which RenderLines ensures before
        /// calling.
        /// </summary>
        private void GenerateNodeSelectVBO()
        {

            if (this.editingEntity == null) { return; }

            string selSquareBuf = "DRAW_LINE_SEGMENT_SELECT";
            if (!this.mLineLists.ContainsKey(selSquareBuf))
            {
                this.mLineLists.AddNewLineSegmentList(selSquareBuf);
            }

            LineSegmentList ShapeLine = this.mLineLists[selSquareBuf];
            ShapeLine.Clear();

            LineSegment vert = null;
            float vlen = (float)displayForm.Art3D.m_CurrentView.SelRectNodeScaleFactor;

            foreach (DPoint2D p in this.SnapPreviewDots)
            {
                // Each dot becomes two diagonals of half-size SelRectNodeScaleFactor. Example: a
                // dot at (2,3) with factor 0.5 gives lines (1.5,2.5)-(2.5,3.5) and
                // (2.5,2.5)-(1.5,3.5).
                vert = new LineSegment(VertexType.Absolute, new MS.Vector3((float)p.X - vlen, (float)p.Y - vlen, 0), new MS.Vector3((float)p.X + vlen, (float)p.Y + vlen, 0), MS.Vector3.Empty, SettingsData.Globals.ColorEditingNode);
                ShapeLine.Add(editingEntity.Layer, vert, true);
                vert = new LineSegment(VertexType.Absolute, new MS.Vector3((float)p.X + vlen, (float)p.Y - vlen, 0), new MS.Vector3((float)p.X - vlen, (float)p.Y + vlen, 0), MS.Vector3.Empty, SettingsData.Globals.ColorEditingNode);
                ShapeLine.Add(editingEntity.Layer, vert, true);
            }

            foreach (DSegment2D seg in this.SnapPreviewSeg)
            {
                displayForm.Art3D.AddSegmentToVB(
                    ShapeLine, seg, SettingsData.Globals.ColorEditingNodeSelected,
                    editingEntity.EntityID, editingEntity.Layer,
                    displayForm.Art3D.m_CurrentView.SelRectNodeScaleFactor);
            }

        }

        /// <summary>
        /// Builds a circle of radius radius around the origin from sin and cos, so vertex 0 is at
        /// (0, radius). The angle step is 2π/latitude, 36° for latitude 10, and the inclusive loop
        /// end brings the last vertex back to angle 2π.
        /// </summary>
        private LineSegmentList GenerateCircleLineList(SD.Color col, float radius, int latitude)
        {

            LineSegmentList list = new LineSegmentList();

            MS.Vector3 headPoint = MS.Vector3.Empty;

            for (int i = 0; i <= latitude; i++)
            {
                float angle = ((float)Math.PI * 2 / latitude) * i;
                MS.Vector3 newVertex = new MS.Vector3(
                    (float)Math.Sin(angle), (float)Math.Cos(angle), 0);

                // headPoint equals Empty only on the first pass, since every unit-circle vertex is
                // non-zero, so that pass seeds it.
                if (headPoint == MS.Vector3.Empty)
                {
                    headPoint = newVertex;
                }

                LineSegment seg = new LineSegment(VertexType.Absolute,
                    MS.Vector3.Add(MS.Vector3.Empty, headPoint * radius), MS.Vector3.Add(MS.Vector3.Empty, newVertex * radius),
                    MS.Vector3.Empty, col);

                list.Add(seg);
                headPoint = newVertex;
            }

            return list;

        }

        /// <summary>
        /// Square outline from -halfsize to +halfsize, plus both diagonals when shouldCross. With
        /// halfsize 1 it is a 2 by 2 square that RenderNodes scales per frame.
        /// </summary>
        private LineSegmentList GenerateNodeLineList(SD.Color col, float halfsize, bool shouldCross)
        {

            LineSegmentList list = new LineSegmentList();

            LineSegment block1 = new LineSegment(VertexType.Absolute,
                    new MS.Vector3(-halfsize, -halfsize, 0), new MS.Vector3(halfsize, -halfsize, 0),
                    MS.Vector3.Empty, col);
            list.Add(block1);

            block1 = new LineSegment(VertexType.Absolute,
                    new MS.Vector3(halfsize, -halfsize, 0), new MS.Vector3(halfsize, halfsize, 0),
                    MS.Vector3.Empty, col);
            list.Add(block1);

            block1 = new LineSegment(VertexType.Absolute,
                    new MS.Vector3(halfsize, halfsize, 0), new MS.Vector3(-halfsize, halfsize, 0),
                    MS.Vector3.Empty, col);
            list.Add(block1);

            block1 = new LineSegment(VertexType.Absolute,
                    new MS.Vector3(-halfsize, halfsize, 0), new MS.Vector3(-halfsize, -halfsize, 0),
                    MS.Vector3.Empty, col);
            list.Add(block1);

            if (shouldCross)
            {
                block1 = new LineSegment(VertexType.Absolute,
                        new MS.Vector3(-halfsize, halfsize, 0), new MS.Vector3(halfsize, -halfsize, 0),
                        MS.Vector3.Empty, col);
                list.Add(block1);

                block1 = new LineSegment(VertexType.Absolute,
                        new MS.Vector3(halfsize, halfsize, 0), new MS.Vector3(-halfsize, -halfsize, 0),
                        MS.Vector3.Empty, col);
                list.Add(block1);
            }

            return list;
        }

        /// <summary>
        /// Each marker list is created once, in the colours the settings hold at that moment; later
        /// colour changes do not reach lists already built.
        /// </summary>
        private void CreateNodeVBs()
        {

            SD.Color NormalColor = SettingsData.Globals.ColorEditingNode;
            SD.Color SelectedColor = SettingsData.Globals.ColorEditingNodeSelected;

            if (this.mLineList_NODE == null)
            {
                this.mLineList_NODE = GenerateCircleLineList(NormalColor, 1, 10);
            }

            if (this.mLineList_NODE_SELECTED == null)
            {
                this.mLineList_NODE_SELECTED = GenerateCircleLineList(SelectedColor, 1, 10);
            }

            if (this.mLineList_NODE_CROSS == null)
            {
                this.mLineList_NODE_CROSS = GenerateNodeLineList(NormalColor, 1, false);
            }

            if (this.mLineList_NODE_CROSS_SELECTED == null)
            {
                this.mLineList_NODE_CROSS_SELECTED = GenerateNodeLineList(SelectedColor, 1, false);
            }

            if (this.mLineList_NODE_SQUARE == null)
            {
                this.mLineList_NODE_SQUARE = GenerateNodeLineList(NormalColor, 1, true);
            }

            if (this.mLineList_NODE_SQUARE_SELECTED == null)
            {
                this.mLineList_NODE_SQUARE_SELECTED = GenerateNodeLineList(SelectedColor, 1, true);
            }

        }

        /// <summary>
        /// Called when the module loses activation. It turns sub-modes and chkActive off, then by
        /// mode saves an edited shape, offers to finish a shape being drawn, or closes an open tool
        /// window. Afterwards the previews, buffers, nodes and both entity references are cleared
        /// and the render handlers detached.
        /// </summary>
        public void OnLoseActivation()
        {

            CancelAllFunctions();

            if (chkActive.Checked)
            {
                chkActive.Checked = false;
            }

            // An edited clone is written back through SaveShape before the host is sent its reload
            // and finish commands.
            if (programState == ToolMode.EditingShape)
            {

                if (this.originalEntity != null)
                {
                    refreshNeeded = true;
                    try
                    {
                        Entity undo = originalEntity;
                        Entity redo = editingEntity;
                        SaveShape(ref undo, ref redo);
                        originalEntity = undo;
                        editingEntity = redo;
                        SelectedNodes.Clear();
                        SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "EDGEPROPRELOAD" });
                        SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "EDGEFINISH" });
                    }
                    catch
                    {
                        throw;
                    }
                }

            }
            else if (programState == ToolMode.StartingShape)
            {

                if (this.editingEntity != null)
                {

                    // No to the first question discards the drawn shape, since editingEntity is
                    // cleared below without saving. Yes leads to a second question: Yes saves it
                    // closed, No saves it open.
                    DialogResult isRenderClosedRes = ArtMessageBox.MessageBoxEx.Show("Would you like the shape to close for rending?", "Close Shape For Path Rendering?", MessageBoxButtons.YesNo);

                    if (isRenderClosedRes == DialogResult.Yes)
                    {

                        DialogResult isRenderClosedRes2 = ArtMessageBox.MessageBoxEx.Show("Keep the path closed for Rendering?", "Closed or Open For Rendering?", MessageBoxButtons.YesNo);

                        bool t; t = isRenderClosedRes2 == DialogResult.Yes ? true : false;

                        FinishShape(t);

                    }

                }

            }
            else if (programState == ToolMode.ShapeTools)
            {
                if ((this.shapeTools != null) && (!this.shapeTools.IsDisposed) && (this.shapeTools.Visible))
                {
                    this.shapeTools.Close();
                }
            }
            else if (programState == ToolMode.BooleanTools)
            {
                if ((this.booleanTools != null) && (!this.booleanTools.IsDisposed) && (this.booleanTools.Visible))
                {
                    this.booleanTools.Close();
                }
            }
            else if (programState == ToolMode.SimpleText)
            {
                if ((this.textTool != null) && (!textTool.IsDisposed) && (textTool.Visible))
                {
                    textTool.Close();
                }
            }

            if (this.SnapPreviewSeg != null)
            {
                this.SnapPreviewSeg.Clear();
            }
            if (this.mLineLists != null)
            {
                this.mLineLists.Clear();
            }
            if (this.editingTools != null)
            {
                this.editingTools.Hide();
            }
            if (this.drawingTools != null)
            {
                this.drawingTools.Hide();
            }
            if (this.shapeTools != null)
            {
                this.shapeTools.Hide();
            }
            if (this.booleanTools != null)
            {
                this.booleanTools.Hide();
            }
            if (this.SelectedNodes != null)
            {
                this.SelectedNodes.Clear();
            }
            if (this.DrawingNodes != null)
            {
                this.DrawingNodes.Clear();
            }

            this.originalEntity = null;
            this.editingEntity = null;

            // Removing with new delegate instances works because delegate equality compares the
            // target object and method.
            if (this.renderHandlersAttached)
            {
                this.renderHandlersAttached = false;
                displayForm.Art3D.RefreshModules -= new RefreshModuleEventHandler(RefreshLines);
                displayForm.Art3D.RenderModulesTop -= new RenderModuleEventHandler(RenderLines);
            }

            SettingsData.Globals.ExecuteMdiParent("EDGECANCEL");

        }

        /// <summary>
        /// Turns every editing sub-mode off and sends the host its cancel command; Execute uses it
        /// before switching between drawing and editing.
        /// </summary>
        public void CancelAllFunctions()
        {
            CancelShapeExcept(SelectionMode.None);
            SettingsData.Globals.ExecuteMdiParent("EDGECANCEL");
        }

        /// <summary>
        /// Clears the snap finder's extra segments and relative positions and the hover preview,
        /// then turns off every sub-mode except mode through the property setters, so their menu
        /// and cursor resets run. With None, all are turned off.
        /// </summary>
        private void CancelShapeExcept(SelectionMode mode)
        {
            displayForm.Art3D.snapFinder.AdditionalSegmentsToSearch.Clear();
            SnapPreviewDots.Clear();
            SnapPreviewSeg.Clear();
            previewNeeded = true;
            displayForm.Art3D.snapFinder.SetRelativeSnapPositions(null);

            if (mode != SelectionMode.SelectNodes)
            {
                if (SelectingNodes)
                {
                    CancelSelect();
                }
            }

            if (mode != SelectionMode.SelectShape)
            {
                if (SelectingShape)
                {
                    CancelSelectShape();
                }
            }

            if (mode != SelectionMode.MoveNodes)
            {
                if (MovingNodes)
                {
                    CancelMoveNodes();
                }
            }

            if (mode != SelectionMode.AddNode)
            {
                if (AddingNodes)
                {
                    CancelAddNode();
                }
            }

            if (mode != SelectionMode.ConvertToArc)
            {
                if (ConvertingToArc)
                {
                    CancelConvertToArc();
                }
            }

            if (mode != SelectionMode.ConvertToLine)
            {
                if (ConvertingToLine)
                {
                    CancelConvertToLine();
                }
            }

        }

        private void CancelSelect()
        {
            SelectingNodes = false;
        }
        private void CancelSelectShape()
        {
            SelectingShape = false;
        }

        private void CancelMoveNodes()
        {
            MovingNodes = false;
        }
        private void CancelAddNode()
        {
            AddingNodes = false;
        }
        private void CancelConvertToLine()
        {
            ConvertingToLine = false;
        }
        private void CancelConvertToArc()
        {
            ConvertingToArc = false;
        }

        /// <summary>
        /// Writes the edited clone (Redo) back over the stored entity (Undo) as change requests in
        /// one undo step. If the edit changed the type, such as an OpenContour joined into a
        /// ClosedShape, the old entity is deleted or detached from its outside shape, the new one
        /// added and re-attached to that owner, Undo then names the added entity and Redo a clone
        /// of it. Otherwise ModifyShape is sent only when the raw segments differ. Toolpaths are
        /// recomputed afterwards.
        /// </summary>
        private void SaveShape(ref Entity Undo, ref Entity Redo)
        {

            // Multiple-step mode is enabled only if it was off, and the finally block turns it off
            // only in that case, so grouping set up by a caller is left in place.
            bool MultipleUndo = !(dataBase.IsMultipleStepEnabled);
            if (MultipleUndo) { dataBase.EnableMutipleUndo(); }

            try
            {

                originalEntity.RemovePropertyValue("IgnoreLine");

                // SelectEntity hid the stored entity while its clone was being edited.
                displayForm.Art3D.ShowEntity(Undo);

                if (Redo.GetType() != Undo.GetType())
                {
                    bool isChildShape = (Undo.OutsideShape == null) ? false : true;
                    Entity OldOwner = isChildShape ? Undo.OutsideShape : null;
                    if (!isChildShape)
                    {

                        ChangeRequest Change = new ChangeRequest();
                        Change.SheetNumber = SettingsData.Globals.WorkSheet;
                        Change.Entity = Undo;
                        Change.Type = ChangeType.Delete;
                        dataBase.EnactChange(Change);

                    }
                    else
                    {

                        ClosedShape OldClosedOwner = OldOwner as ClosedShape;
                        if (OldClosedOwner != null)
                        {

                            ChangeRequest Change = new ChangeRequest();
                            Change.SheetNumber = SettingsData.Globals.WorkSheet;
                            Change.Entity = OldOwner;
                            Change.ChildEntity = Undo;
                            Change.Type = ChangeType.DeleteChildElement;
                            dataBase.EnactChange(Change);

                        }

                    }

                    // From here Undo names the edited entity, which is added to the database, and
                    // Redo becomes a new Entity.Clone of it for the caller to keep editing.
                    Undo = Redo;

                    Redo = Entity.Clone(Undo);
                    ChangeRequest Add = new ChangeRequest();
                    Add.SheetNumber = SettingsData.Globals.WorkSheet;
                    Add.Entity = Undo;
                    Add.Type = ChangeType.Add;
                    dataBase.EnactChange(Add);

                    if (isChildShape)
                    {

                        ChangeRequest Change = new ChangeRequest();
                        Change.SheetNumber = SettingsData.Globals.WorkSheet;
                        Change.Entity = OldOwner;
                        Change.ChildEntity = Undo;
                        Change.Type = ChangeType.AddChildElement;
                        dataBase.EnactChange(Change);

                    }

                }
                else
                {
                    bool shouldModifyShape = false;
                    // A different segment count triggers the modify; otherwise the first pair that
                    // EqualSegments reports as different does.
                    if (Undo.RawSegments.Count != Redo.RawSegments.Count)
                    {
                        shouldModifyShape = true;
                    }
                    else
                    {
                        for (int i = 0; i < Undo.RawSegments.Count; i++)
                        {
                            if (!DSegment2D.EqualSegments(Undo.RawSegments[i], Redo.RawSegments[i]))
                            {
                                shouldModifyShape = true;
                                break;
                            }
                        }
                    }

                    if (shouldModifyShape)
                    {
                        ChangeRequest Change = new ChangeRequest();
                        Change.SheetNumber = SettingsData.Globals.WorkSheet;
                        // The change carries a copy of the new raw path and targets the stored
                        // entity.
                        Change.Path = new List<DSegment2D>(Redo.RawSegments);
                        Change.Entity = Undo;
                        Change.Type = ChangeType.ModifyShape;
                        dataBase.EnactChange(Change);

                    }

                }

                // Each message ReToolpathEntity returns is shown in its own warning box.
                List<string> ToolPathIssues = ToolPathingTool.ReToolpathEntity(Undo, dataBase, false);
                if (ToolPathIssues != null && ToolPathIssues.Count > 0)
                {
                    foreach (string message in ToolPathIssues)
                    {
                        ArtMessageBox.MessageBoxEx.Show(message, "Some Toolpaths Become Unavaiable!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

            }
            finally
            {
                if (MultipleUndo) { dataBase.DisableMutipleUndo(); }
            }

        }

        /// <summary>
        /// Splits the segment nearest donorPoint so a new node appears there, using the same index
        /// and parameter for Segments and RawSegments. Returns false when the point is farther than
        /// four line-scale units from the path or its parameter falls on a segment end.
        /// </summary>
        private bool InjectNewPointInPath(DPoint2D donorPoint)
        {

            int donorSegIndex;
            double donorSegParameter;
            DPoint2D location = Methods.FindNearestPoint2D(editingEntity.Segments, donorPoint, out donorSegIndex, out donorSegParameter);

            if (location.IsWithinDistance(donorPoint, 4 * displayForm.Art3D.m_CurrentView.SelRectLineScaleFactor))
            {

                // The parameter is pulled back by 1E-06, then rejected when it is exactly 0 or at
                // least the segment's length, both of which would split at an existing node.
                // Example: on a segment of length 10, a parameter of 4 splits it into pieces of
                // about 4 and 6.
                if (donorSegParameter > 1E-06f) { donorSegParameter -= 1E-06f; }

                if ((donorSegParameter == 0) || (donorSegParameter >= Methods.Length2D(editingEntity.Segments[donorSegIndex])))
                {
                    return false;
                }
                else
                {

                    DataTools.SegmentInfo seg = new DataTools.SegmentInfo(donorSegIndex, donorSegParameter, editingEntity.Segments[donorSegIndex]);
                    List<DataTools.SegmentInfo> St = new List<DataTools.SegmentInfo> { seg };
                    // The single entry is split in its list, then the original segment is removed
                    // and the resulting pieces inserted in order at its index.
                    DataTools.Methods.SplitSegmentAt(St, 0, donorSegParameter);
                    editingEntity.Segments.RemoveAt(donorSegIndex);
                    for (int i = 0; i < St.Count; i++)
                    {
                        editingEntity.Segments.Insert(donorSegIndex + i, St[i].CurrentSegment);
                    }

                    // The raw segment is split at the same index and parameter, keeping the two
                    // lists paired.
                    DataTools.SegmentInfo segRaw = new DataTools.SegmentInfo(donorSegIndex, donorSegParameter, editingEntity.RawSegments[donorSegIndex]);
                    List<DataTools.SegmentInfo> StRaw = new List<DataTools.SegmentInfo> { segRaw };
                    DataTools.Methods.SplitSegmentAt(StRaw, 0, donorSegParameter);
                    editingEntity.RawSegments.RemoveAt(donorSegIndex);
                    for (int i = 0; i < StRaw.Count; i++)
                    {
                        editingEntity.RawSegments.Insert(donorSegIndex + i, StRaw[i].CurrentSegment);
                    }

                    return true;

                }

            }

            return false;

        }

        /// <summary>
        /// Turns an angle in degrees and a distance into an XY offset. With isRelative and enough
        /// earlier nodes, the heading of the last fixed segment is added to the angle. Xcoord holds
        /// sin and Ycoord cos and they are swapped when the point is built, so the angle runs from
        /// +X: 0° with distance 5 gives (5,0,Z) and 90° gives (0,5,Z).
        /// </summary>
        private DPoint3D PolarLocationToXY(double MouseAngle, double Distance, double newZ, bool isRelative)
        {
            MouseAngle = (Math.PI * MouseAngle) / 180;
            // In ArcEndPoint the list ends with the arc midpoint and the moving end, so the
            // heading is taken from the node before the arc to the arc midpoint, and three entries
            // are needed instead of two.
            bool twoSegs = (currentLineType == DrawingLineType.ArcEndPoint) && (this.DrawingNodes[this.DrawingNodes.Count - 1].GetType() == typeof(DrawingNode));
            if (isRelative)
            {
                if (editingEntity != null)
                {
                    if (this.DrawingNodes.Count > (twoSegs ? 2 : 1))
                    {
                        DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
                        DrawingNode node1 = this.DrawingNodes[this.DrawingNodes.Count - 2];

                        if (twoSegs)
                        {
                            node = this.DrawingNodes[this.DrawingNodes.Count - 2];
                            node1 = this.DrawingNodes[this.DrawingNodes.Count - 3];
                        }

                        MouseAngle += Methods.AngleBetween(node1.DraggingPoint.ToDPoint2D(), node.DraggingPoint.ToDPoint2D());
                    }
                }
            }
            double Xcoord = Math.Sin(MouseAngle) * Distance;
            double Ycoord = Math.Cos(MouseAngle) * Distance;
            return new DPoint3D(Ycoord, Xcoord, newZ);
        }

        public DPoint3D GetAngleOrientation(bool useRelative)
        {
            return getAngleDistanceFromXY(this.currentMousePosition, useRelative);
        }

        /// <summary>
        /// Returns (AngleBetween heading, distance, Z) from the last fixed node to XYZ; with
        /// useRelative the heading of the previous segment is subtracted. Returns null outside
        /// drawing mode and (0,0,Z) before the first node is placed.
        /// </summary>
        public DPoint3D getAngleDistanceFromXY(DPoint3D XYZ, bool useRelative)
        {
            if (programState != ToolMode.StartingShape) { return null; }

            double distance = 0;
            double headingAngle = 0;

            if (this.DrawingNodes.Count <= 0)
            {
                return new DPoint3D(0, 0, XYZ.Z);
            }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];

            // While an arc end is pending, the arc midpoint is the last fixed point.
            if (this.currentLineType == DrawingLineType.ArcEndPoint)
            {
                if (this.DrawingNodes[this.DrawingNodes.Count - 1].GetType() == typeof(DrawingNode))
                {
                    node = this.DrawingNodes[this.DrawingNodes.Count - 2];
                }
            }

            headingAngle += Methods.AngleBetween(node.DraggingPoint.ToDPoint2D(), XYZ.ToDPoint2D());

            if ((useRelative) && (editingEntity != null) && (this.DrawingNodes.Count > 1))
            {
                DrawingNode node1 = this.DrawingNodes[this.DrawingNodes.Count - 2];
                if (useRelative)
                {
                    headingAngle -= Methods.AngleBetween(node1.DraggingPoint.ToDPoint2D(), node.DraggingPoint.ToDPoint2D());
                }
            }

            distance = DPoint2D.Distance(node.DraggingPoint.ToDPoint2D(), XYZ.ToDPoint2D());
            return new DPoint3D(headingAngle, distance, XYZ.Z);
        }

        /// <summary>
        /// Handles a placed point while drawing. The first point creates a new OpenContour on the
        /// current sheet with a single start node; later points extend the path according to the
        /// line type. After each point the snap finder searches all raw segments but the newest,
        /// with the new point as the relative origin.
        /// </summary>
        private void AddPointToShape(DPoint3D unscaledPosition, bool relative)
        {

            if (programState != ToolMode.StartingShape) return;

            if ((editingEntity == null) || (this.DrawingNodes.Count <= 0))
            {
                editingEntity = new OpenContour();
                dataBase.SetSheetNumber(editingEntity, SettingsData.Globals.WorkSheet);
                DrawingNode node = new DrawingNode();
                node.ParentEntity = editingEntity;
                node.CenterPoint = new DPoint3D(unscaledPosition);
                node.DraggingPoint = new DPoint3D(unscaledPosition);
                this.DrawingNodes.Add(node);
            }
            else
            {
                DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
                // In ArcEndPoint the click fixes the arc end, which is already at the cursor, so
                // only the type switches back. In ArcMidPoint an arc is added with its midpoint at
                // the click and a provisional end one unit off in X and Y, which then follows the
                // cursor.
                if (currentLineType == DrawingLineType.ArcEndPoint)
                {
                    SetLineType(DrawingLineType.ArcMidPoint);
                }
                else if (currentLineType == DrawingLineType.ArcMidPoint)
                {
                    AddArcToEndOfPath(editingEntity, unscaledPosition + new DPoint3D(1, 1, 0), unscaledPosition, relative);
                    SetLineType(DrawingLineType.ArcEndPoint);
                }
                else if (currentLineType == DrawingLineType.Line)
                {
                    AddLineToEndOfPath(editingEntity, unscaledPosition, relative);
                }
                else if (currentLineType == DrawingLineType.Spline)
                {
                    AddSplineToEndofPath(editingEntity, unscaledPosition, relative);
                }
            }

            if (editingEntity.RawSegments.Count > 0)
            {
                displayForm.Art3D.snapFinder.AdditionalSegmentsToSearch.Clear();
                IList<DSegment2D> newAdditional = new List<DSegment2D>(editingEntity.RawSegments);
                // The newest segment, which ends at the point just placed, is left out of the snap
                // search.
                newAdditional.RemoveAt(newAdditional.Count - 1);
                displayForm.Art3D.snapFinder.AdditionalSegmentsToSearch.Add(newAdditional);
                displayForm.Art3D.snapFinder.SetRelativeSnapPositions(unscaledPosition);
            }

            refreshNeeded = true;
        }

        /// <summary>
        /// Left-button release. In editing, a release on the press pixel is a click that toggles
        /// the node under it in the selection, or in move mode without Shift only makes it the
        /// anchor; a click away from nodes picks an entity. A release elsewhere ends a box
        /// selection or a drag. In drawing, the release places the next point, snapped and
        /// Shift-constrained like the preview.
        /// </summary>
        private void Art3D_MouseUp(object sender, MouseEventArgs e)
        {

            if (!chkActive.Checked) { return; }
            if (e.Button != MouseButtons.Left) { return; }

            MousePoint MouseStartScreen = new MousePoint(this.Mouse3DInitialScreenPos.X, this.Mouse3DInitialScreenPos.Y);
            MousePoint MouseEndScreen = new MousePoint(e.X, e.Y);
            VectorPair MouseEnd = displayForm.Art3D.ConvertMouseCoordinates(e.Location);

            if (programState == ToolMode.EditingShape)
            {

                if ((SelectingNodes) || (MovingNodes))
                {

                    // Exact pixel equality separates a click from a drag; moving by one pixel
                    // already counts as a drag.
                    if ((MouseEndScreen.screenX == MouseStartScreen.screenX) && (MouseEndScreen.screenY == MouseStartScreen.screenY))
                    {

                        bool shiftPressed = (Control.ModifierKeys == Keys.Shift);

                        // Searches all nodes, not only the selected ones.
                        this.pickedNode = GetDrawingNode(MouseEnd, NodeSelectionTolerance);

                        // Without Shift, move mode makes the clicked node the anchor and keeps the
                        // selection, while select mode clears the selection before the toggle
                        // below. With Shift in move mode, the anchor MouseDown set is undone by
                        // restoring the previous one.
                        if (!shiftPressed)
                        {
                            if (MovingNodes)
                                SelectedDrawingNode = pickedNode;
                            else
                                SelectedNodes.Clear();
                        }
                        else if (MovingNodes)
                        {
                            SelectedDrawingNode = PreviousSelectedDrawingNode;
                        }

                        // The toggle applies outside move mode or with Shift; LastSelected records
                        // when the node joined the selection.
                        if ((this.pickedNode != null) && ((!MovingNodes) || (shiftPressed)))
                        {
                            if (SelectedNodes.Contains(this.pickedNode))
                            {
                                SelectedNodes.Remove(this.pickedNode);
                            }
                            else
                            {
                                this.pickedNode.LastSelected = DateTime.Now;
                                SelectedNodes.Add(this.pickedNode);
                            }
                        }
                        else if (this.pickedNode == null)
                        {
                            // A click away from every node picks a shape instead; SelectEntity
                            // saves the current edit first.
                            SelectEntity(e.Location);
                            SelectingShape = false;
                        }

                        displayForm.Art3D.DrawDragBox = false;
                        displayForm.Art3D.DrawDragLine = false;
                        refreshNeeded = true;
                        SelectingNodes = false;
                        MovingNodes = false;
                        displayForm.Art3D.UpdateDisplay = true;
                        refreshNeeded = true;
                        return;
                    }
                }

                if (SelectingNodes)
                {
                    // Without Shift the box replaces the selection, with Shift its nodes are
                    // added. FindPointsInFrustrum tests each node's DraggingPoint against the
                    // region spanned by the press and release points.
                    if ((Control.ModifierKeys & Keys.Shift) == 0)
                    {
                        SelectedNodes.Clear();
                    }

                    Dictionary<Object, DPoint3D> points = new Dictionary<Object, DPoint3D>();
                    foreach (DrawingNode node in this.DrawingNodes)
                    {
                        points.Add(node, node.DraggingPoint);
                    }

                    Dictionary<Object, DPoint3D> picked = ArtControlLibrary.FrustrumSelector.FindPointsInFrustrum(MouseStartScreen, MouseEndScreen, displayForm.Art3D, points);

                    // All nodes picked by one box get the same LastSelected time.
                    DateTime now = DateTime.Now;
                    foreach (DrawingNode node in picked.Keys)
                    {
                        node.LastSelected = now;
                    }

                    foreach (DrawingNode key in picked.Keys)
                    {
                        if (!SelectedNodes.Contains(key))
                        {
                            SelectedNodes.Add(key);
                        }
                    }

                    displayForm.Art3D.DrawDragBox = false;
                    refreshNeeded = true;
                    SelectingNodes = false;
                    displayForm.Art3D.UpdateDisplay = true;
                    return;

                }

                if (MovingNodes)
                {
                    MovingNodes = false;
                    refreshNeeded = true;
                    displayForm.Art3D.DrawDragLine = false;
                    displayForm.Art3D.UpdateDisplay = true;
                    return;
                }

            }
            else if (programState == ToolMode.StartingShape)
            {
                DPoint2D location = new DPoint2D(MouseEnd.xreal, MouseEnd.yreal);
                if (displayForm.Art3D.snapFinder.ShouldSnapToThis)
                {
                    location = displayForm.Art3D.snapFinder.nearestPoint;
                }

                if ((Control.ModifierKeys == Keys.Shift) && (this.DrawingNodes.Count > 0))
                {
                    DrawingNode nod = this.DrawingNodes.Last();
                    location = DPoint2D.SnapToPolarCoordinates(nod.DraggingPoint.ToDPoint2D(), location, SettingsData.Globals.PolarAngleIncrement);
                }

                // Z comes from the current mouse position, which typed commands can set.
                AddPointToShape(new DPoint3D(location.X, location.Y, this.currentMousePosition.Z), false);
            }
        }

        /// <summary>
        /// Removes the selected corner nodes. For each one the segment ending at it (P2Seg) is
        /// removed and its neighbours joined by DeleteSegmentAndJoinUp; a start node with no
        /// incoming segment drops its outgoing segment instead. Arc midpoint nodes are skipped.
        /// Segments and RawSegments go through separate passes with the same rule.
        /// </summary>
        public bool DeleteSelectedNodes(bool ShowConfirmation)
        {
            if (editingEntity == null)
            {
                ArtMessageBox.MessageBoxEx.Show("Please select a shape to edit first.", "Node Editing");
                return false;
            }

            if ((ShowConfirmation) && (ArtMessageBox.MessageBoxEx.Show("Delete the selected nodes?", "Delete Nodes?", MessageBoxButtons.YesNo) == DialogResult.No))
            {
                return false;
            }

            // A closed shape keeps at least three segments: entries are dropped from the end of
            // SelectedNodes until segment count minus selection count reaches three. Example: 5
            // segments and 4 selected nodes drop 2 nodes, leaving 2 to delete.
            if (editingEntity.GetType() == typeof(ClosedShape))
            {
                while (editingEntity.Segments.Count - SelectedNodes.Count < 3)
                {
                    if (SelectedNodes.Count < 1) { break; }
                    SelectedNodes.RemoveAt(SelectedNodes.Count - 1);
                }
            }

            foreach (DrawingNode node in SelectedNodes)
            {
                if (node is DrawingNodeArcPoint) continue;

                int index = editingEntity.Segments.IndexOf(node.P2Seg);
                if (index != -1)
                {
                    DataTools.Methods.DeleteSegmentAndJoinUp(editingEntity.Segments, index);
                    continue;
                }

                index = editingEntity.Segments.IndexOf(node.P1Seg);
                if (index == -1) continue;
                editingEntity.Segments.RemoveAt(index);
            }

            foreach (DrawingNode node in SelectedNodes)
            {
                if (node is DrawingNodeArcPoint) continue;

                int index = editingEntity.RawSegments.IndexOf(node.P2SegRaw);
                if (index != -1)
                {
                    DataTools.Methods.DeleteSegmentAndJoinUp(editingEntity.RawSegments, index);
                }
                else
                {
                    index = editingEntity.RawSegments.IndexOf(node.P1SegRaw);
                    if (index != -1)
                    {
                        editingEntity.RawSegments.RemoveAt(index);
                    }
                }
            }

            refreshNeeded = true;
            RefreshSelectionNodes();
            return true;
        }

        /// <summary>
        /// Joins the two end nodes of an open contour and turns it into a closed shape. The pair is
        /// ordered so firstNode is the path's start and secondNode its end, the gap is closed
        /// according to joinmode, and the entity is converted. Checks run before the prompt and
        /// again in the try; failures there show their message and return false, while any other
        /// InvalidOperationException is rethrown.
        /// </summary>
        public bool JoinSelectedNodes(NodeJoinMode joinmode, bool ShowConfirmation)
        {
            if (editingEntity == null)
            {
                ArtMessageBox.MessageBoxEx.Show("Please select a shape to edit first.", "Node Editing");
                return false;
            }

            if (editingEntity.GetType() != typeof(OpenContour))
            {
                ArtMessageBox.MessageBoxEx.Show("Only the end nodes of an open shape can be joined.", "Node Editing");
                return false;
            }

            if ((SelectedNodes.Count != 2) || (SelectedNodes[0] == SelectedNodes[1]))
            {
                ArtMessageBox.MessageBoxEx.Show("Please select exactly two end nodes to join.", "Node Editing");
                return false;
            }

            DrawingNode firstNode = SelectedNodes.ElementAtOrDefault(0);
            DrawingNode secondNode = SelectedNodes.ElementAtOrDefault(1);
            if (firstNode.P1Seg == null)
            {
                if (secondNode.P2Seg == null)
                {
                    firstNode = SelectedNodes.ElementAtOrDefault(1);
                    secondNode = SelectedNodes.ElementAtOrDefault(0);
                }
            }

            if ((firstNode == null) || (secondNode == null) || (firstNode.GetType() == typeof(DrawingNodeArcPoint)) || (secondNode.GetType() == typeof(DrawingNodeArcPoint)))
            {
                ArtMessageBox.MessageBoxEx.Show("The selected nodes cannot be joined.", "Node Editing");
                return false;
            }

            // A node with segments on both sides is an interior node, not an end of the path.
            if (((firstNode.P1Seg != null) && (firstNode.P2Seg != null)) || ((secondNode.P1Seg != null) && (secondNode.P2Seg != null)))
            {
                ArtMessageBox.MessageBoxEx.Show("The selected nodes cannot be joined.", "Node Editing");
                return false;
            }

            if ((ShowConfirmation) && (ArtMessageBox.MessageBoxEx.Show("Join the selected nodes?", "Join Nodes?", MessageBoxButtons.YesNo) == DialogResult.No))
            {
                return false;
            }

            InvalidOperationException joinError = null;

            try
            {
                firstNode = SelectedNodes.ElementAtOrDefault(0);
                secondNode = SelectedNodes.ElementAtOrDefault(1);
                if (firstNode.P1Seg == null)
                {
                    if (secondNode.P2Seg == null)
                    {
                        firstNode = SelectedNodes.ElementAtOrDefault(1);
                        secondNode = SelectedNodes.ElementAtOrDefault(0);
                    }
                }

                if ((firstNode == null) || (secondNode == null) || (firstNode.GetType() == typeof(DrawingNodeArcPoint)) || (secondNode.GetType() == typeof(DrawingNodeArcPoint)))
                {
                    joinError = new InvalidOperationException("The selected nodes cannot be joined.");
                    throw joinError;
                }

                // Fails if any segment other than these two ends at the path's start point or at
                // its end point.
                foreach (DSegment2D seg in editingEntity.Segments)
                {
                    if ((seg != firstNode.P1Seg) && (seg != secondNode.P2Seg))
                    {
                        if ((seg.P2 == firstNode.P1Seg.P1) || (seg.P2 == secondNode.P2Seg.P2))
                        {
                            throw joinError = new InvalidOperationException("The selected nodes cannot be joined.");
                        }
                    }
                }

                // When the two ends already coincide nothing is moved or added, but the shape is
                // still converted.
                if (!(firstNode.DraggingPoint == secondNode.DraggingPoint))
                {
                    if (joinmode == NodeJoinMode.Connect)
                    {
                        DSegment2D joinSeg = null;
                        DSegment2D joinSegRaw = null;
                        // The closing line matches the first segment's kind, DLine3D for 3D paths
                        // and DLine2D otherwise, and runs from the end node to the start node so
                        // it continues the path's direction.
                        if ((editingEntity.Segments[0] is DLine3D) || (editingEntity.Segments[0] is DArc3D))
                        {
                            joinSeg = new DLine3D(secondNode.CenterPoint, firstNode.CenterPoint);
                            joinSegRaw = new DLine3D(secondNode.CenterPointRaw, firstNode.CenterPointRaw);
                        }
                        else
                        {
                            joinSeg = new DLine2D(new DPoint2D(secondNode.CenterPoint), new DPoint2D(firstNode.CenterPoint));
                            joinSegRaw = new DLine2D(new DPoint2D(secondNode.CenterPointRaw), new DPoint2D(firstNode.CenterPointRaw));
                        }
                        editingEntity.Segments.Add(joinSeg);
                        editingEntity.RawSegments.Add(joinSegRaw);
                    }
                    else if (joinmode == NodeJoinMode.MergeCenter)
                    {
                        // Midpoint of the two ends in single precision, with Z averaged
                        // separately. Example: ends at (0,0,0) and (4,2,1) merge at (2,1,0.5).
                        MS.Vector2 center = MS.Vector2.Lerp(new MS.Vector2((float)firstNode.CenterPoint.X, (float)firstNode.CenterPoint.Y), new MS.Vector2((float)secondNode.CenterPoint.X, (float)secondNode.CenterPoint.Y), 0.5f);
                        MS.Vector2 centerRaw = MS.Vector2.Lerp(new MS.Vector2((float)firstNode.CenterPointRaw.X, (float)firstNode.CenterPointRaw.Y), new MS.Vector2((float)secondNode.CenterPointRaw.X, (float)secondNode.CenterPointRaw.Y), 0.5f);

                        DPoint3D mergedPoint = new DPoint3D(center.X, center.Y, (firstNode.CenterPoint.Z + secondNode.CenterPoint.Z) / 2);
                        firstNode.CenterPoint = mergedPoint;
                        secondNode.CenterPoint = mergedPoint;
                        firstNode.DraggingPoint = mergedPoint;
                        secondNode.DraggingPoint = mergedPoint;

                        DPoint3D mergedPointRaw = new DPoint3D(centerRaw.X, centerRaw.Y, (firstNode.CenterPointRaw.Z + secondNode.CenterPointRaw.Z) / 2);
                        firstNode.CenterPointRaw = mergedPointRaw;
                        secondNode.CenterPointRaw = mergedPointRaw;
                        firstNode.DraggingPointRaw = mergedPointRaw;
                        secondNode.DraggingPointRaw = mergedPointRaw;
                    }
                    else if (joinmode == NodeJoinMode.MoveLeftToRight)
                    {
                        firstNode.CenterPoint = secondNode.CenterPoint;
                        firstNode.CenterPointRaw = secondNode.CenterPointRaw;
                    }
                    else if (joinmode == NodeJoinMode.MoveRightToLeft)
                    {
                        secondNode.CenterPoint = firstNode.CenterPoint;
                        secondNode.CenterPointRaw = firstNode.CenterPointRaw;
                    }
                }

                if (editingEntity.GetType() == typeof(OpenContour))
                {
                    // ConvertToClosedShape returns a new entity that replaces the edit clone;
                    // originalEntity keeps the old type, so the next SaveShape sees a type change
                    // and replaces the stored entity.
                    editingEntity = OpenContour.ConvertToClosedShape((OpenContour)editingEntity);
                }
            }
            catch (InvalidOperationException)
            {
                if (joinError != null)
                {
                    ArtMessageBox.MessageBoxEx.Show(joinError.Message, "Node Editing");
                    return false;
                }
                throw;
            }

            RefreshSelectionNodes();
            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;
            return true;
        }

        /// <summary>
        /// Opens the shape at the one selected node. A ClosedShape is rotated so it starts and ends
        /// at the node and becomes an OpenContour; an OpenContour is cut there, the part before the
        /// node becomes a new OpenContour in the database, and the rest is saved at once through
        /// SaveShape. An arc midpoint is first turned into a real node by splitting the arc at its
        /// position.
        /// </summary>
        public bool BreakSelectedNode(bool ShowConfirmation)
        {
            if (editingEntity == null)
            {
                ArtMessageBox.MessageBoxEx.Show("Please select a shape to edit first.", "Break Node");
                return false;
            }

            if ((editingEntity.GetType() != typeof(ClosedShape)) && (editingEntity.GetType() != typeof(OpenContour)))
            {
                ArtMessageBox.MessageBoxEx.Show("Only closed or open shapes can be broken.", "Break Node");
                return false;
            }

            if (SelectedNodes.Count != 1)
            {
                ArtMessageBox.MessageBoxEx.Show("Please select exactly one node to break.", "Break Node");
                return false;
            }

            if (editingEntity.GetType() == typeof(ClosedShape))
            {
                if ((ShowConfirmation) && (ArtMessageBox.MessageBoxEx.Show("Breaking this node will open the closed shape. Continue?", "Open Shape?", MessageBoxButtons.YesNo) == DialogResult.No))
                {
                    return false;
                }
            }

            // InjectNewPointInPath splits the arc at the midpoint's position; after nodes are
            // rebuilt, the new node is found again within 0.001 of that point.
            if (SelectedNodes[0] is DrawingNodeArcPoint)
            {
                DrawingNode arcNode = SelectedNodes[0];
                InjectNewPointInPath(arcNode.DraggingPoint.ToDPoint2D());
                refreshNeeded = true;
                RefreshSelectionNodes();
                SelectedNodes.Clear();

                DrawingNode splitNode = GetDrawingNode(arcNode.DraggingPoint, 0.001, DrawingNodes);
                if ((splitNode != null) && (!(splitNode is DrawingNodeArcPoint)))
                {
                    if (!SelectedNodes.Contains(splitNode))
                    {
                        SelectedNodes.Add(splitNode);
                    }
                }
                else
                {
                    ArtMessageBox.MessageBoxEx.Show("No node could be found at the arc point.", "Break Node");
                    return false;
                }
            }

            // Grouping works as in SaveShape: enabled only if it was off, so the split-off add and
            // the save form one undo step.
            bool MultipleUndo = !dataBase.IsMultipleStepEnabled;
            if (MultipleUndo) { dataBase.EnableMutipleUndo(); }

            DrawingNode node = SelectedNodes.ElementAtOrDefault(0);
            // Index just after the node's incoming segment. For a node ending segment 2, segIndex
            // is 3 and segments 0 to 2 form the head; a node with no incoming segment gives
            // IndexOf -1, segIndex 0 and an empty head.
            int segIndex = editingEntity.Segments.IndexOf(node.P2Seg) + 1;
            int rawIndex = editingEntity.RawSegments.IndexOf(node.P2SegRaw) + 1;
            IList<DSegment2D> headSegments = TempMethodsClass.SubList<DSegment2D>(editingEntity.Segments, 0, segIndex);
            IList<DSegment2D> headRawSegments = TempMethodsClass.SubList<DSegment2D>(editingEntity.RawSegments, 0, rawIndex);
            ((List<DSegment2D>)editingEntity.Segments).RemoveRange(0, segIndex);
            ((List<DSegment2D>)editingEntity.RawSegments).RemoveRange(0, rawIndex);

            // Appending the head to the end rotates the loop so it starts and ends at the node.
            // Example: segments A B C D with the node after B become C D A B.
            if (editingEntity.GetType() == typeof(ClosedShape))
            {
                ((List<DSegment2D>)editingEntity.Segments).AddRange(headSegments);
                ((List<DSegment2D>)editingEntity.RawSegments).AddRange(headRawSegments);
                editingEntity = ClosedShape.ConvertToOpenContour((ClosedShape)editingEntity);
            }
            else if (editingEntity.GetType() == typeof(OpenContour))
            {
                // The head becomes its own contour on the same sheet and layer, and a child of the
                // same outside shape when the original had one.
                OpenContour splitOff = new OpenContour(headSegments);
                dataBase.Add(splitOff);
                dataBase.SetSheetNumber(splitOff, SettingsData.Globals.WorkSheet);
                dataBase.SetLayer(splitOff, editingEntity.Layer);
                if ((originalEntity.OutsideShape != null) && (originalEntity.OutsideShape is ClosedShape))
                {
                    dataBase.AddChildElement((ClosedShape)originalEntity.OutsideShape, splitOff);
                }

                Entity undo = originalEntity;
                Entity redo = editingEntity;
                SaveShape(ref undo, ref redo);
                originalEntity = undo;
                editingEntity = redo;
                displayForm.Art3D.DataSetDataChanged = true;
            }

            if (MultipleUndo) { dataBase.DisableMutipleUndo(); }

            RefreshSelectionNodes();
            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;
            return true;
        }

        private DrawingNode GetDrawingNode(VectorPair point, double scaleFactor)
        {
            return GetDrawingNode(point, scaleFactor, DrawingNodes);
        }

        private DrawingNode GetDrawingNode(VectorPair point, double scaleFactor, List<DrawingNode> NodeList)
        {
            if ((point == null) ||
                (NodeList == null) ||
                (NodeList.Count == 0))
                return null;

            DPoint3D p2D = new DPoint3D(point.xreal, point.yreal, point.zreal);

            return GetDrawingNode(p2D, scaleFactor, NodeList);
        }

        /// <summary>
        /// Returns the node whose DraggingPoint is nearest point among those strictly closer than
        /// scaleFactor; on a tie the earlier node stays. Returns null for a null point, an empty
        /// list or when no node is in range.
        /// </summary>
        private DrawingNode GetDrawingNode(DPoint3D point, double scaleFactor, List<DrawingNode> NodeList)
        {
            if ((point == null) ||
                (NodeList == null) ||
                (NodeList.Count == 0))
                return null;

            DrawingNode nearestPoint = null;
            double distance = scaleFactor;

            foreach (DrawingNode node in NodeList)
            {
                double newDistance = DPoint3D.Distance(node.DraggingPoint, point);
                if (newDistance < distance)
                {
                    nearestPoint = node;
                    distance = newDistance;
                }
            }

            return nearestPoint;
        }

        /// <summary>
        /// Each tool entry follows the same steps: the host's ActivateSelect runs, the mode is set,
        /// then StartUp opens the matching tools.
        /// </summary>
        private void EditShape_Click(object sender, EventArgs e)
        {

            SettingsData.Globals.ActivateSelect.Invoke(SettingsData.Globals.MdiParent, null);

            programState = ToolMode.EditingShape;
            StartUp();

        }

        /// <summary>
        /// The window is reused until disposed; the display form is maximised and the window placed
        /// top-most, 100 pixels in from the display's right edge and 50 below its top. The other
        /// Open... methods place their windows the same way.
        /// </summary>
        public void OpenEditingTools()
        {

            if ((editingTools == null) || (editingTools.IsDisposed))
            {
                editingTools = new DynEditingTools();
            }

            displayForm.WindowState = FormWindowState.Maximized;

            editingTools.TopMost = true;
            editingTools.StartPosition = FormStartPosition.Manual;
            editingTools.Left = displayForm.PointToScreen(SD.Point.Empty).X + displayForm.Width - editingTools.Width - 100;
            editingTools.Top = displayForm.PointToScreen(SD.Point.Empty).Y + 50;

            editingTools.Show();

        }

        public void OpenDrawingTools()
        {
            if ((drawingTools == null) || (drawingTools.IsDisposed))
            {
                drawingTools = new DynDrawingTools();
            }

            displayForm.WindowState = FormWindowState.Maximized;

            drawingTools.TopMost = true;
            drawingTools.StartPosition = FormStartPosition.Manual;
            drawingTools.Left = displayForm.PointToScreen(SD.Point.Empty).X + displayForm.Width - drawingTools.Width - 100;
            drawingTools.Top = displayForm.PointToScreen(SD.Point.Empty).Y + 50;

            drawingTools.Show();

        }

        public void OpenShapeTools()
        {
            if ((shapeTools == null) || (shapeTools.IsDisposed))
            {
                shapeTools = new DynShapeTools(this, null);
            }

            displayForm.WindowState = FormWindowState.Maximized;

            shapeTools.TopMost = true;
            shapeTools.StartPosition = FormStartPosition.Manual;
            shapeTools.Left = displayForm.PointToScreen(SD.Point.Empty).X + displayForm.Width - shapeTools.Width - 100;
            shapeTools.Top = displayForm.PointToScreen(SD.Point.Empty).Y + 50;

            shapeTools.Show();

        }

        public void OpenBooleanTools()
        {
            if ((booleanTools == null) || (booleanTools.IsDisposed))
            {
                booleanTools = new DynBooleanTools(this);
            }

            displayForm.WindowState = FormWindowState.Maximized;

            booleanTools.TopMost = true;
            booleanTools.StartPosition = FormStartPosition.Manual;
            booleanTools.Left = displayForm.PointToScreen(SD.Point.Empty).X + displayForm.Width - booleanTools.Width - 100;
            booleanTools.Top = displayForm.PointToScreen(SD.Point.Empty).Y + 50;

            booleanTools.Show();

        }

        /// <summary>
        /// Unlike the other tool windows, the text tool is closed and rebuilt on every call.
        /// </summary>
        public void OpenTextTool()
        {

            if ((textTool != null) && (!textTool.IsDisposed))
            {
                textTool.Close();
            }

            textTool = new DynTextTool(this);

            displayForm.WindowState = FormWindowState.Maximized;

            textTool.TopMost = true;
            textTool.StartPosition = FormStartPosition.Manual;
            textTool.Left = displayForm.PointToScreen(SD.Point.Empty).X + displayForm.Width - textTool.Width - 100;
            textTool.Top = displayForm.PointToScreen(SD.Point.Empty).Y + 50;

            textTool.Show();

        }

        /// <summary>
        /// Converts the screen point to world coordinates before picking.
        /// </summary>
        public void SelectEntity(SD.Point ScreenPos)
        {
            MousePoint pt = new MousePoint();
            pt.screenX = ScreenPos.X;
            pt.screenY = ScreenPos.Y;
            VectorPair WorldPosition = displayForm.Art3D.ConvertMouseCoordinates(pt);
            SelectEntity(WorldPosition);
        }

        /// <summary>
        /// Picks within the view's SelectionTolerance on the current sheet: a top-level hit is
        /// refined to its nearest child, and with no top-level hit the children are searched
        /// directly. A pick of the entity already under edit does nothing.
        /// </summary>
        public void SelectEntity(VectorPair WorldPosition)
        {

            Entity Temp = dataBase.FindNearestTo(WorldPosition.xreal, WorldPosition.yreal, displayForm.Art3D.m_CurrentView.SelectionTolerance, SettingsData.Globals.WorkSheet);

            if (Temp == null)
            {
                Temp = dataBase.FindNearestChildTo(WorldPosition.xreal, WorldPosition.yreal, displayForm.Art3D.m_CurrentView.SelectionTolerance, SettingsData.Globals.WorkSheet);
            }
            else
            {
                Temp = dataBase.FindNearestChildTo(WorldPosition.xreal, WorldPosition.yreal, displayForm.Art3D.m_CurrentView.SelectionTolerance, SettingsData.Globals.WorkSheet, Temp, true);
            }

            if ((Temp == null) || (Temp == originalEntity)) { return; }

            SelectEntity(Temp);

            RefreshSelectionNodes();

        }

        /// <summary>
        /// Saves any edit in progress, then starts editing Entity. A SimpleText instead offers to
        /// replace it with copies of its letter shapes and re-picks at the cursor; any other entity
        /// is cloned into editingEntity and the stored one hidden.
        /// </summary>
        public void SelectEntity(Entity Entity)
        {

            if ((originalEntity != null) && (editingEntity != null))
            {
                Entity undo = originalEntity;
                Entity redo = editingEntity;
                SaveShape(ref undo, ref redo);
                originalEntity = undo;
                editingEntity = redo;
                SelectedNodes.Clear();
            }

            SimpleText simpleText = Entity as SimpleText;
            if (simpleText != null)
            {
                // The cursor position is read before the message box and converted to view-client
                // coordinates for the re-pick.
                SD.Point p = System.Windows.Forms.Cursor.Position;
                if (ArtMessageBox.MessageBoxEx.Show("It look like you have been selecting a simple text." + System.Environment.NewLine +
                    "Would you like to break the simple text into" + System.Environment.NewLine + "an assembly of inner editable shaped?",
                    "Simple Text Object!", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    // The delete and the added letter shapes form one undo step; each copy keeps
                    // the text's sheet.
                    dataBase.EnableMutipleUndo();
                    dataBase.Delete(Entity);

                    foreach (Entity E in simpleText.LetterShapes)
                    {
                        Entity newE = Entity.Clone(E);
                        dataBase.Add(newE); dataBase.SetSheetNumber(newE, Entity.SheetNumber);
                    }

                    dataBase.DisableMutipleUndo();

                    SelectEntity(displayForm.Art3D.PointToClient(p));
                }
                return;
            }

            originalEntity = Entity;
            this.SelectedNodes.Clear();
            if (Entity == null) { return; }
            originalEntity.GetType();

            editingEntity = Entity.Clone(originalEntity);
            // The stored entity stays hidden while its clone is edited; SaveShape shows it again.
            displayForm.Art3D.HideEntity(originalEntity);
            displayForm.Art3D.UpdateDisplay = true;

            RefreshSelectionNodes();

        }

        /// <summary>
        /// Rebuilds DrawingNodes from editingEntity. For each segment i it may add a start node
        /// (segment 0 of an open contour), an arc midpoint node for arcs, one midpoint node for
        /// each j below MidPoints.Count - 1 of an enumerable segment, and always the node where
        /// segment i ends. Example: an open path of a line then an arc gives start, end of line,
        /// arc midpoint, end of arc.
        /// </summary>
        public void RefreshSelectionNodes()
        {
            DrawingNodes = new List<DrawingNode>();
            if (editingEntity == null) { return; }

            DrawingNode prevNode = null;
            for (int i = 0; i < editingEntity.Segments.Count; i++)
            {

                bool isClosedShape = false;
                int nextIndex = -1;
                DSegment2D nextSeg = null;
                DSegment2D nextSegRaw = null;
                // On the last segment of a closed shape the outgoing segment wraps to segment 0.
                if ((i == editingEntity.Segments.Count - 1) && (editingEntity is ClosedShape))
                {
                    isClosedShape = true;
                    nextSeg = editingEntity.Segments.ElementAtOrDefault(0);
                    nextSegRaw = editingEntity.RawSegments.ElementAtOrDefault(0);
                    nextIndex = 0;
                }
                else
                {
                    nextSeg = editingEntity.Segments.ElementAtOrDefault(i + 1);
                    nextSegRaw = editingEntity.RawSegments.ElementAtOrDefault(i + 1);
                    if (nextSeg != null) { nextIndex = i + 1; }
                }

                if ((i == 0) && (editingEntity.GetType() == typeof(OpenContour)))
                {
                    DrawingNode drgNode = new DrawingNode(editingEntity, editingEntity.Segments[i], null, editingEntity.RawSegments.ElementAtOrDefault(i), null);
                    this.DrawingNodes.Add(drgNode);
                    drgNode.P1Index = i;
                    drgNode.P2Index = -1;
                    prevNode = drgNode;
                }

                DrawingNodeArcPoint nodeMidPt = null;
                if (editingEntity.Segments[i] is DArc2D)
                {
                    nodeMidPt = new DrawingNodeArcPoint(editingEntity, (DArc2D)editingEntity.Segments[i], (DArc2D)editingEntity.RawSegments.ElementAtOrDefault(i));
                    this.DrawingNodes.Add(nodeMidPt);
                }

                if (editingEntity.Segments[i] is EnumerableSegment)
                {
                    EnumerableSegment enSeg = (editingEntity.Segments[i] as EnumerableSegment);
                    for (int j = 0; j < enSeg.MidPoints.Count - 1; j++)
                    {
                        DrawingNodeMidPoint drgNode = new DrawingNodeMidPoint(editingEntity, (EnumerableSegment)editingEntity.RawSegments[i], enSeg, j);
                        this.DrawingNodes.Add(drgNode);
                    }
                }

                // Segment i is this node's incoming segment (P2Index) and the next one its
                // outgoing segment (P1Index, -1 at the open end); the fillet code uses this
                // pairing to find and replace both segments.
                DrawingNode rawDataNode = new DrawingNode(editingEntity, nextSeg, editingEntity.Segments[i], nextSegRaw, editingEntity.RawSegments.ElementAtOrDefault(i));
                rawDataNode.P1Index = nextIndex;
                rawDataNode.P2Index = i;
                this.DrawingNodes.Add(rawDataNode);

                // The previous end node's P1ArcNode and this end node's P2ArcNode both point at
                // the arc between them, or null when the segment is not an arc.
                if (prevNode != null)
                    prevNode.P1ArcNode = nodeMidPt;
                if (nodeMidPt != null)
                    rawDataNode.P2ArcNode = nodeMidPt;
                prevNode = rawDataNode;

                // On the closing segment, when segment 0 is an arc its midpoint is the first
                // entry, and the closing node's outgoing arc link points at it.
                if ((isClosedShape) && (this.DrawingNodes.Count > 1) && (this.DrawingNodes[0].GetType() == typeof(DrawingNodeArcPoint)))
                {
                    rawDataNode.P1ArcNode = (DrawingNodeArcPoint)this.DrawingNodes[0];
                }

            }

            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;

        }

        /// <summary>
        /// Ends drawing. It optionally closes the path, which needs at least three nodes, expands
        /// every enumerable raw segment into short pieces, adds the entity to the database when any
        /// raw segment remains, and has the host select it. CancelShapeCreation runs at the end
        /// whether or not anything was saved.
        /// </summary>
        public void FinishShape(bool shouldJoin)
        {

            if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return; }

            if (shouldJoin)
            {
                if (this.DrawingNodes.Count >= 3)
                {
                    this.SelectedNodes = new List<DrawingNode>
                    {
                        this.DrawingNodes[0], this.DrawingNodes.Last()
                    };

                    // In ArcEndPoint the last node is a provisional arc end, so it is moved onto
                    // the start instead of adding a closing line.
                    if (currentLineType == DrawingLineType.ArcEndPoint)
                    {
                        JoinSelectedNodes(NodeJoinMode.MoveRightToLeft, false);
                    }
                    else
                    {
                        JoinSelectedNodes(NodeJoinMode.Connect, false);
                    }
                }
            }

            if (editingEntity != null)
            {

                //Reduce Bezier Spline (to multiple lines)
                bool ProgressShow = false;

                // The progress window is shown only once an enumerable segment is found; the total
                // is one more than the raw segment count.
                CaldaRen.IProgressReporter progress = CaldaRen.ProgressReporter.GetProgressByKey("drawing_shape_save", true);

                progress.SetTitle("Saving Path...");
                progress.SetProgress(1, 1 + editingEntity.RawSegments.Count);

                for (int i = 0; i < editingEntity.RawSegments.Count; i++)
                {
                    progress.IncrementProgress(1);

                    // Each enumerable segment is replaced in place by its pieces after
                    // RoundCorners, and i jumps past the inserted run. Example: a segment at index
                    // 2 that yields 5 pieces leaves index 7 as the next one checked.
                    EnumerableSegment bezSeg = editingEntity.RawSegments[i] as EnumerableSegment;
                    if (bezSeg == null)
                    {
                        continue;
                    }

                    if (!ProgressShow)
                    {
                        progress.Show();
                        ProgressShow = true;
                    }

                    editingEntity.RawSegments.RemoveAt(i);
                    IList<DSegment2D> SubSegs = new List<DSegment2D>(bezSeg);
                    SubSegs = DSegment2D.RoundCorners(SubSegs, 0.01, false);
                    for (int SubId = 0; SubId < SubSegs.Count; SubId++)
                    {
                        editingEntity.RawSegments.Insert(SubId + i, SubSegs[SubId]);
                    }

                    i += SubSegs.Count - 1;

                }

                if (editingEntity.RawSegments.Count > 0)
                {

                    // After joining, the last segment's end is set to the first segment's start in
                    // both lists, so the loop closes on the same point.
                    if (shouldJoin)
                    {
                        var f1 = editingEntity.Segments.First();
                        var f2 = editingEntity.Segments.Last();
                        if (f1 != f2)
                        {
                            f2.P23D = f1.P13D;
                        }

                        var s1 = editingEntity.RawSegments.First();
                        var s2 = editingEntity.RawSegments.Last();
                        if (s1 != s2)
                        {
                            s2.P23D = s1.P13D;
                        }
                    }

                    // The add and the sheet assignment form one undo step.
                    dataBase.EnableMutipleUndo();
                    dataBase.Add(editingEntity);
                    dataBase.SetSheetNumber(editingEntity, SettingsData.Globals.WorkSheet);
                    dataBase.DisableMutipleUndo();

                    SettingsData.Globals.ExecuteMdiParent("EDGEFINISH");
                    SettingsData.Globals.ExecuteMdiParent("EDGESELECT " + editingEntity.EntityID);

                }

                progress.Close();
            }

            CancelShapeCreation();
        }

        /// <summary>
        /// Discards drawing state: nodes, selection, preview, both entity references and the snap
        /// finder's extra segments. A pending ArcEndPoint returns to ArcMidPoint so the next arc
        /// starts with a midpoint click.
        /// </summary>
        public void CancelShapeCreation()
        {
            if (currentLineType == DrawingLineType.ArcEndPoint)
            {
                SetLineType(DrawingLineType.ArcMidPoint);
            }

            if (this.SnapPreviewSeg != null)
            {
                this.SnapPreviewSeg.Clear();
            }
            if (this.SelectedNodes != null)
            {
                this.SelectedNodes.Clear();
            }
            if (this.DrawingNodes != null)
            {
                this.DrawingNodes.Clear();
            }

            originalEntity = null;
            editingEntity = null;

            displayForm.Art3D.snapFinder.AdditionalSegmentsToSearch.Clear();

            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;

        }

        /// <summary>
        /// Appends a straight segment from the last node to endPoint, offset from that node when
        /// relative, to both lists, adds its end node and links the previous node to it as the
        /// outgoing segment. Returns the absolute end; before the first point it returns endPoint
        /// unchanged.
        /// </summary>
        public DPoint3D AddLineToEndOfPath(Entity entity, DPoint3D endPoint, bool relative)
        {
            if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return endPoint; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
            if (node != null)
            {

                DPoint3D start = node.DraggingPoint;
                if (relative)
                {
                    endPoint = endPoint + start;
                }

                DLine3D newSeg = new DLine3D(start, endPoint);
                DLine3D newSegRaw = new DLine3D(newSeg);

                entity.Segments.Add(newSeg);
                entity.RawSegments.Add(newSegRaw);

                DrawingNode drgNode = new DrawingNode(entity, null, newSeg, null, newSegRaw);
                drgNode.P1Index = entity.Segments.Count - 1;

                if (this.DrawingNodes.Count > 0)
                {
                    this.DrawingNodes.Last().P2Index = drgNode.P1Index;
                }

                this.DrawingNodes.Add(drgNode);
                node.P1Seg = newSeg;
                node.P1SegRaw = newSegRaw;
                refreshNeeded = true;
                displayForm.Art3D.UpdateDisplay = true;

            }

            return endPoint;

        }

        /// <summary>
        /// Appends an arc from the last node, adding an arc midpoint node and then the end node, so
        /// while the end follows the cursor the list ends with midpoint then end. With relative,
        /// the midpoint is offset from the start and the end from the midpoint: start (0,0), mid
        /// (2,1) and end (2,-1) give an absolute midpoint (2,1) and end (4,0).
        /// </summary>
        public DPoint3D AddArcToEndOfPath(Entity entity, DPoint3D endPoint, DPoint3D midPoint, bool relative)
        {
            if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return endPoint; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
            if (node != null)
            {

                DPoint3D start = node.DraggingPoint;
                if (relative)
                {
                    midPoint += start;
                    endPoint += midPoint;
                }

                // The arc is built from start and end only; the midpoint and end node positions
                // are set below.
                DArc3D newSeg = new DArc3D(start.ToDPoint2D(), endPoint.ToDPoint2D(), 0.01, endPoint.Z);
                DArc3D newSegRaw = new DArc3D(newSeg);

                entity.Segments.Add(newSeg);
                entity.RawSegments.Add(newSegRaw);

                DrawingNodeArcPoint drgArcNode = new DrawingNodeArcPoint(entity, newSeg, newSegRaw);
                this.DrawingNodes.Add(drgArcNode);

                DrawingNode drgNode = new DrawingNode(entity, null, newSeg, null, newSegRaw);
                drgNode.P1Index = entity.Segments.Count - 1;

                if (this.DrawingNodes.Count > 0)
                {
                    this.DrawingNodes.Last().P2Index = drgNode.P1Index;
                }

                this.DrawingNodes.Add(drgNode);
                drgNode.P2ArcNode = drgArcNode;

                node.P1Seg = newSeg;
                node.P1SegRaw = newSegRaw;
                node.P1ArcNode = drgArcNode;

                drgArcNode.CenterPoint = midPoint;
                drgArcNode.CenterPointRaw = midPoint;
                drgArcNode.DraggingPoint = midPoint;
                drgArcNode.DraggingPointRaw = midPoint;

                drgNode.CenterPoint = endPoint;
                drgNode.CenterPointRaw = endPoint;
                drgNode.DraggingPoint = endPoint;
                drgNode.DraggingPointRaw = endPoint;

                refreshNeeded = true;
                displayForm.Art3D.UpdateDisplay = true;

            }

            return endPoint;

        }

        /// <summary>
        /// If the last node already ends a spline, that spline is extended to endPoint, its raw
        /// copy too when it is a separate object, and nodes are rebuilt; otherwise a new two-point
        /// spline starts at the last node. For relative input the base point is found by stepping
        /// back through the node list by the spline's midpoint count.
        /// </summary>
        public DPoint3D AddSplineToEndofPath(Entity entity, DPoint3D endPoint, bool relative)
        {

            if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return endPoint; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
            if (node != null)
            {

                DSpline2D spline = node.P2Seg as DSpline2D;
                if (spline != null)
                {

                    DrawingNode parentNode = null;
                    if (spline.MidPoints.Count == 0) { parentNode = this.DrawingNodes[this.DrawingNodes.Count - 2]; }
                    else { parentNode = this.DrawingNodes[this.DrawingNodes.Count - spline.MidPoints.Count - 1]; }

                    DPoint3D start = parentNode.DraggingPoint;
                    if (relative)
                    {
                        endPoint = endPoint + start;
                    }
                    DSpline2D F = (node.P2SegRaw as DSpline2D);
                    spline.ExtendTo(endPoint);
                    if (spline != F)
                        F.ExtendTo(endPoint);
                    RefreshSelectionNodes();

                }
                else
                {

                    DPoint3D start = node.DraggingPoint;
                    if (relative)
                    {
                        endPoint = endPoint + start;
                    }

                    DSpline2D newSeg = new DSpline2D(start, endPoint);
                    DSpline2D newSegRaw = new DSpline2D(start, endPoint);

                    entity.Segments.Add(newSeg);
                    entity.RawSegments.Add(newSegRaw);

                    DrawingNode drgNode = new DrawingNode(entity, null, newSeg, null, newSegRaw);
                    drgNode.P1Index = entity.Segments.Count - 1;

                    if (this.DrawingNodes.Count > 0)
                    {
                        this.DrawingNodes.Last().P2Index = drgNode.P1Index;
                    }

                    this.DrawingNodes.Add(drgNode);
                    node.P1Seg = newSeg;
                    node.P1SegRaw = newSegRaw;

                }

                refreshNeeded = true;
                displayForm.Art3D.UpdateDisplay = true;

            }

            return endPoint;

        }

        /// <summary>
        /// Removes the last point and re-adds its segment as an arc to the same end position, with
        /// the midpoint halfway between the removed raw segment's ends.
        /// </summary>
        public void ConvertLastNodeToArc()
        {
            if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
            DeleteLastNode();

            DPoint3D midPoint = new DPoint3D(
                (node.P2SegRaw.P13D.X + node.P2SegRaw.P23D.X) / 2,
                (node.P2SegRaw.P13D.Y + node.P2SegRaw.P23D.Y) / 2,
                (node.P2SegRaw.P13D.Z + node.P2SegRaw.P23D.Z) / 2);

            AddArcToEndOfPath(node.ParentEntity, node.DraggingPoint, midPoint, false);

            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Removes the last point and re-adds its segment as a straight line to the same end
        /// position.
        /// </summary>
        public void ConvertLastNodeToLine(Entity entity)
        {
            if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
            DeleteLastNode();

            AddLineToEndOfPath(node.ParentEntity, node.DraggingPoint, false);

            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;
        }

        /// <summary>
        /// Undoes the last placed point. For a spline end preceded by a midpoint node, only the
        /// spline's last midpoint goes and the end moves to the spline's end; otherwise the end
        /// node, its arc midpoint node if any and its incoming segment in both lists are removed,
        /// and the new last node loses its outgoing link.
        /// </summary>
        public void DeleteLastNode()
        {

            if ((editingEntity == null) || (this.DrawingNodes.Count <= 0)) { return; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
            if (node != null)
            {

                if (node.P2Seg is DSpline2D)
                {

                    DSpline2D currentSeg = node.P2Seg as DSpline2D;
                    DSpline2D currentSegRaw = node.P2SegRaw as DSpline2D;

                    DrawingNode midNode = this.DrawingNodes[this.DrawingNodes.Count - 2];
                    if (midNode is DrawingNodeMidPoint)
                    {
                        this.DrawingNodes.Remove(midNode);
                        currentSeg.MidPoints.RemoveAt(currentSeg.MidPoints.Count - 1);
                        node.DraggingPoint = currentSeg.P23D;
                        node.CenterPoint = currentSeg.P23D;
                        node.DraggingPointRaw = currentSegRaw.P23D;
                        node.CenterPointRaw = currentSegRaw.P23D;
                    }
                    else
                    {
                        if (midNode is DrawingNodeMidPoint)
                        {
                            this.DrawingNodes.Remove(midNode);
                        }
                        this.DrawingNodes.Remove(node);
                        if (node.P2ArcNode != null)
                        {
                            this.DrawingNodes.Remove(node.P2ArcNode);
                        }
                        node.ParentEntity.RawSegments.Remove(node.P2SegRaw);
                        node.ParentEntity.Segments.Remove(node.P2Seg);

                        if (this.DrawingNodes.Count >= 1)
                        {
                            midNode.P1SegRaw = null;
                            midNode.P1Seg = null;
                        }
                    }

                }
                else
                {

                    // Removing a point while an arc end is pending also leaves ArcEndPoint, so the
                    // next click places an arc midpoint.
                    if (currentLineType == DrawingLineType.ArcEndPoint) { SetLineType(DrawingLineType.ArcMidPoint); }

                    this.DrawingNodes.Remove(node);
                    if (node.P2ArcNode != null)
                    {
                        this.DrawingNodes.Remove(node.P2ArcNode);
                    }
                    node.ParentEntity.RawSegments.Remove(node.P2SegRaw);
                    node.ParentEntity.Segments.Remove(node.P2Seg);

                    if (this.DrawingNodes.Count >= 1)
                    {
                        // After an arc's end and midpoint nodes are removed, the node before the
                        // arc is last and is unlinked here.
                        DrawingNode midNode = this.DrawingNodes[this.DrawingNodes.Count - 1];
                        midNode.P1SegRaw = null;
                        midNode.P1Seg = null;
                    }

                }

                refreshNeeded = true;
                displayForm.Art3D.UpdateDisplay = true;

            }
        }

        /// <summary>
        /// Relative positions add only the last node's XY; newPosition keeps its own Z.
        /// </summary>
        public DPoint3D MoveMouseCurrentPosition(DPoint3D newPosition, bool relative)
        {
            if ((relative) && (this.DrawingNodes.Count > 0))
            {
                DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
                if (node != null)
                {
                    newPosition += new DPoint3D(node.DraggingPoint.ToDPoint2D());
                }
            }
            this.currentMousePosition = newPosition;
            return newPosition;
        }

        /// <summary>
        /// Sets all four positions of the last node. For relative input the base is the arc
        /// midpoint in ArcEndPoint and otherwise the start of the node's incoming raw segment; a
        /// node with no incoming segment is moved absolutely.
        /// </summary>
        public DPoint3D MoveLastNode(DPoint3D endPoint, bool relative)
        {
            if ((this.DrawingNodes == null) || (this.DrawingNodes.Count <= 0)) { return endPoint; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
            if (node != null)
            {

                if ((relative) && (node.P2SegRaw != null))
                {

                    if ((currentLineType == DrawingLineType.ArcEndPoint) &&
                        (this.DrawingNodes[this.DrawingNodes.Count - 1].GetType() == typeof(DrawingNode)))
                    {
                        endPoint = this.DrawingNodes[this.DrawingNodes.Count - 2].DraggingPoint + endPoint;
                    }
                    else
                    {
                        endPoint = node.P2SegRaw.P13D + endPoint;
                    }

                }

                node.CenterPoint = endPoint;
                node.CenterPointRaw = endPoint;
                node.DraggingPoint = endPoint;
                node.DraggingPointRaw = endPoint;

            }

            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;

            return endPoint;
        }

        /// <summary>
        /// Keeps the node's current Z; relative offsets start from the incoming raw segment's
        /// start, with no ArcEndPoint case.
        /// </summary>
        public DPoint3D MoveLastNode(DPoint2D XYLocation, bool relative)
        {

            DPoint3D endPoint = new DPoint3D(XYLocation);

            if ((this.DrawingNodes == null) || (this.DrawingNodes.Count <= 0)) { return endPoint; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 1];
            if (node != null)
            {

                endPoint.Z = node.CenterPoint.Z;

                if ((relative) && (node.P2SegRaw != null)) { endPoint += node.P2SegRaw.P13D; }

                node.CenterPoint = endPoint;
                node.CenterPointRaw = endPoint;
                node.DraggingPoint = endPoint;
                node.DraggingPointRaw = endPoint;

            }

            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;

            return endPoint;
        }

        /// <summary>
        /// Moves the entry before the last; relative offsets start from its incoming raw segment's
        /// start, and at least two nodes are needed.
        /// </summary>
        public DPoint3D MoveSecondLastNode(DPoint3D endPoint, bool relative)
        {
            if ((editingEntity == null) || (this.DrawingNodes.Count <= 1)) { return endPoint; }

            DrawingNode node = this.DrawingNodes[this.DrawingNodes.Count - 2];
            if (node != null)
            {

                if ((relative) && (node.P2SegRaw != null)) { endPoint += node.P2SegRaw.P13D; }

                node.CenterPoint = endPoint;
                node.CenterPointRaw = endPoint;
                node.DraggingPoint = endPoint;
                node.DraggingPointRaw = endPoint;

            }

            refreshNeeded = true;
            displayForm.Art3D.UpdateDisplay = true;

            return endPoint;

        }

        private void ShapeTools_Click(object sender, EventArgs e)
        {

            SettingsData.Globals.ActivateSelect.Invoke(SettingsData.Globals.MdiParent, null);

            programState = ToolMode.ShapeTools;
            StartUp();

        }

        private void DrawShape_Click(object sender, EventArgs e)
        {

            SettingsData.Globals.ActivateSelect.Invoke(SettingsData.Globals.MdiParent, null);

            programState = ToolMode.StartingShape;
            StartUp();

        }

        private void BooleanTools_Click(object sender, EventArgs e)
        {

            SettingsData.Globals.ActivateSelect.Invoke(SettingsData.Globals.MdiParent, null);

            programState = ToolMode.BooleanTools;
            StartUp();

        }

        /// <summary>
        /// Offsets each selected shape by the dialog's distance; the new paths are added on the
        /// same sheet and layer with copied properties and selected. Child shapes of each outer
        /// shape are offset in the opposite direction with CreatePathWorker3. Display updates are
        /// suspended and the whole operation is one undo step.
        /// </summary>
        private void OffsetShapes_Click(object sender, EventArgs e)
        {

            if (dataBase.Selection.Count < 1)
            {
                ArtMessageBox.MessageBoxEx.Show("Please select a large number of entities to offset.", "Offset Selected Path");
                return;
            }

            DynOffsetPathSettings w = new DynOffsetPathSettings();
            if (w.ShowDialog() == DialogResult.OK)
            {

                displayForm.Art3D.SuspendDisplayUpdate = true;
                dataBase.EnableMutipleUndo();

                IList<Entity> selectedShapes = new List<Entity>(dataBase.Selection);
                // The selection is resolved to entities through GetEntitys and then cleared, so
                // only the new offset paths end up selected.
                selectedShapes = dataBase.GetEntitys(selectedShapes.ToArray()).Values.ToList();
                dataBase.UnSelectAll();

                bool AdjustByNew = w.SharpCorners;
                double? minAdjust = null;
                if (AdjustByNew)
                {
                    minAdjust = w.CornerLength;
                }

                // True when the dialog's IsInternalOffset is false; it selects PathOffset.Inside
                // for outer shapes and Outside for their children.
                bool offsetToInternalFlag = !w.IsInternalOffset;

                // Holes, contours and components the expansion above added are offset once, with their parent's children below.
                HashSet<int> partsOfOthers = new HashSet<int>(selectedShapes.SelectMany(s => dataBase.GetEntityIDs(new List<Entity> { s }).Where(id => id != s.EntityID)));
                foreach (Entity entity in selectedShapes)
                {
                    if (partsOfOthers.Contains(entity.EntityID)) continue;

                    // The path worker takes a cut width and offsets by half of it.
                    double T1 = 2 * w.Offset;
                    double? AdjustMinLenth = minAdjust;
                    bool AdjustByClosedShapeFlag = AdjustByNew;

                    int newSegCount;

                    foreach (IList<DSegment2D> ParallelizedSegment in SegmentPath.CreatePathWorker2(T1, AdjustMinLenth, AdjustByClosedShapeFlag, true, offsetToInternalFlag ? PathOffset.Inside : PathOffset.Outside, SettingsData.Globals.ToolpathingTolerance, entity.Segments, entity.IsOutsideShape && offsetToInternalFlag, entity is OpenContour, false, out newSegCount).Routes)
                    {

                        // dataBase.Add turns each route into one or more entities using
                        // PrecisionTolerance.
                        IList<Entity> TEMP = dataBase.Add(ParallelizedSegment, DataTools.Methods.PrecisionTolerance);
                        foreach (Entity tE in TEMP)
                        {
                            dataBase.SetSheetNumber(tE, entity.SheetNumber);
                            dataBase.SetLayer(tE, entity.Layer);
                            tE.Properties = new Dictionary<String, CProp>(entity.Properties);
                        }
                        dataBase.SelectItems(TEMP);

                    }

                    // Children are every ID GetEntityIDs returns for the shape except its own;
                    // each is offset with a fixed 0.001 tolerance.
                    List<int> AllChildShapes = dataBase.GetEntityIDs(new List<Entity> { entity });
                    AllChildShapes.Remove(entity.EntityID);
                    foreach (int CHID in AllChildShapes)
                    {

                        Entity childShape = dataBase[CHID];
                        if (childShape != null)
                        {

                            foreach (IList<DSegment2D> ParallelizedSegment in SegmentPath.CreatePathWorker3(T1, minAdjust, AdjustByNew, true, offsetToInternalFlag ? PathOffset.Outside : PathOffset.Inside, 0.001, childShape.Segments, childShape.IsOutsideShape ^ !offsetToInternalFlag, childShape is OpenContour).Routes)
                            {

                                IList<Entity> OffsetProfile = dataBase.Add(ParallelizedSegment, DataTools.Methods.PrecisionTolerance);
                                foreach (Entity tE in OffsetProfile)
                                {
                                    dataBase.SetSheetNumber(tE, entity.SheetNumber);
                                    dataBase.SetLayer(tE, childShape.Layer);
                                    tE.Properties = new Dictionary<String, CProp>(childShape.Properties);
                                }
                                dataBase.SelectItems(OffsetProfile);

                            }

                        }

                    }

                    SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "PSHINTERIORTOOLMANAGER" });

                }

                dataBase.DisableMutipleUndo();
                displayForm.Art3D.SuspendDisplayUpdate = false;
                // Display updates resume before the display is made to recompute.
                displayForm.Art3D.CancelDisplayWorkerAndUpdateCritical();

            }

        }

        private void BooleanTools_ItemActivated(object sender, Qio.QCompositeEventArgs e)
        {
            BooleanTools_Click(sender, e);
        }

        private void ShapeTools_ItemActivated(object sender, Qio.QCompositeEventArgs e)
        {
            ShapeTools_Click(sender, e);
        }

        private void DrawShape_ItemActivated(object sender, Qio.QCompositeEventArgs e)
        {
            DrawShape_Click(sender, e);
        }

        private void EditShape_ItemActivated(object sender, Qio.QCompositeEventArgs e)
        {
            EditShape_Click(sender, e);
        }

        private void OffsetShapes_ItemActivated(object sender, Qio.QCompositeEventArgs e)
        {
            OffsetShapes_Click(sender, e);
        }

        private void AddText_ItemActivated(object sender, Qio.QCompositeEventArgs e)
        {

            SettingsData.Globals.ActivateSelect.Invoke(SettingsData.Globals.MdiParent, null);

            programState = ToolMode.SimpleText;
            StartUp();

        }

        /// <summary>
        /// Cursors are released whether or not disposing is true; designer components only when
        /// disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (this.convertToLineCursor != null)
            {
                this.convertToLineCursor.Dispose();
                this.convertToLineCursor = null;
            }
            if (this.convertToArcCursor != null)
            {
                this.convertToArcCursor.Dispose();
                this.convertToArcCursor = null;
            }
            if (this.lineLengthCursor != null)
            {
                this.lineLengthCursor.Dispose();
                this.lineLengthCursor = null;
            }
            if (this.addNodeCursor != null)
            {
                this.addNodeCursor.Dispose();
                this.addNodeCursor = null;
            }
            if (disposing && (components != null)) { components.Dispose(); }

            base.Dispose(disposing);

        }

        /// <summary>
        /// Builds the tool strips and ribbon and wires their clicks to the mode handlers; the form
        /// itself is disabled and placed at 10000,10000. The Load handler resolves host methods and
        /// display events, hands toolStrip2 to the host, adds one 16-pixel ribbon item per
        /// parametric type from DynShapeTools, titled by its DisplayName or type name and grouped
        /// three per vertical group, then gives the ribbon to the host.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDraw));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.addDrgTool = new ArtControlLibrary.ToolStripButtonEx();
            this.btnAddRectTool = new System.Windows.Forms.ToolStripButton();
            this.addTool = new ArtControlLibrary.ToolStripButtonEx();
            this.btnShapeRames = new System.Windows.Forms.ToolStripButton();
            this.btnOffsetShape = new System.Windows.Forms.ToolStripButton();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.chkActive = new System.Windows.Forms.ToolStripButton();
            this.ribbon = new Qio.Ribbon.QRibbon();
            this.ribbonPage = new Qio.Ribbon.QRibbonPage();
            this.shapeToolsPanel = new Qio.Ribbon.QRibbonPanel();
            this.toolAddShape = new Qio.Ribbon.QRibbonItem();
            this.toolEditShape = new Qio.Ribbon.QRibbonItem();
            this.toolPresetShape = new Qio.Ribbon.QRibbonItem();
            this.btnShape = new Qio.Ribbon.QRibbonItem();
            this.btnInsertTextBox = new Qio.Ribbon.QRibbonItem();
            this.btnAddText = new Qio.Ribbon.QRibbonItem();
            this.dynamicToolsPanel = new Qio.Ribbon.QRibbonPanel();
            this.toolStrip1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            this.ribbon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonPage)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDrgTool,
            this.btnAddRectTool,
            this.addTool,
            this.btnShapeRames,
            this.btnOffsetShape});
            this.toolStrip1.Location = new System.Drawing.Point(42, 32);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(104, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // addDrgTool
            // 
            this.addDrgTool.AutoRepeatDelay = 0;
            this.addDrgTool.AutoRepeatInterval = 0;
            this.addDrgTool.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addDrgTool.IconSize = new System.Drawing.Size(0, 0);
            this.addDrgTool.ImageSmall = ButtonImages.DrawShapeImage();
            this.addDrgTool.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addDrgTool.Name = "addDrgTool";
            this.addDrgTool.Size = new System.Drawing.Size(23, 22);
            this.addDrgTool.Text = "Draw New Shape";
            this.addDrgTool.UseLargeImage = false;
            this.addDrgTool.Click += new System.EventHandler(this.EditShape_Click);
            // 
            // btnAddRectTool
            // 
            this.btnAddRectTool.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAddRectTool.Image = ButtonImages.PellShapeImage();
            this.btnAddRectTool.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddRectTool.Name = "btnAddRectTool";
            this.btnAddRectTool.Size = new System.Drawing.Size(23, 22);
            this.btnAddRectTool.Text = "Create Pell Shape";
            this.btnAddRectTool.Click += new System.EventHandler(this.DrawShape_Click);
            // 
            // addTool
            // 
            this.addTool.AutoRepeatDelay = 0;
            this.addTool.AutoRepeatInterval = 0;
            this.addTool.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addTool.IconSize = new System.Drawing.Size(0, 0);
            this.addTool.ImageSmall = ButtonImages.ContourShapeImage();
            this.addTool.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addTool.Name = "addTool";
            this.addTool.Size = new System.Drawing.Size(23, 22);
            this.addTool.Text = "Create Contour Shape";
            this.addTool.UseLargeImage = false;
            this.addTool.Click += new System.EventHandler(this.ShapeTools_Click);
            // 
            // btnShapeRames
            // 
            this.btnShapeRames.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnShapeRames.Image = ButtonImages.ShapeMixingImage();
            this.btnShapeRames.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnShapeRames.Name = "btnShapeRames";
            this.btnShapeRames.Size = new System.Drawing.Size(23, 22);
            this.btnShapeRames.Text = "Shape Mixing";
            this.btnShapeRames.Click += new System.EventHandler(this.BooleanTools_Click);
            // 
            // btnOffsetShape
            // 
            this.btnOffsetShape.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnOffsetShape.Image = ButtonImages.OffsetShapeImage();
            this.btnOffsetShape.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOffsetShape.Name = "btnOffsetShape";
            this.btnOffsetShape.Size = new System.Drawing.Size(23, 22);
            this.btnOffsetShape.Text = "Offset Shape(s)";
            this.btnOffsetShape.Visible = false;
            this.btnOffsetShape.Click += new System.EventHandler(this.OffsetShapes_Click);
            // 
            // toolStrip2
            // 
            this.toolStrip2.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolStrip2.Enabled = false;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chkActive});
            this.toolStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStrip2.Location = new System.Drawing.Point(0, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(39, 246);
            this.toolStrip2.TabIndex = 33;
            this.toolStrip2.Text = "toolStrip2";
            this.toolStrip2.Visible = false;
            // 
            // activate
            // 
            this.chkActive.CheckOnClick = true;
            this.chkActive.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.chkActive.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.chkActive.Name = "activate";
            this.chkActive.Size = new System.Drawing.Size(36, 19);
            this.chkActive.Text = "Active";
            // 
            // ribbon
            // 
            this.ribbon.ActiveTabPage = this.ribbonPage;
            this.ribbon.Controls.Add(this.ribbonPage);
            this.ribbon.Location = new System.Drawing.Point(12, 69);
            this.ribbon.Name = "te";
            this.ribbon.PersistGuid = new System.Guid("79828cb9-fe9c-4faf-838f-8ea978f6168b");
            this.ribbon.Size = new System.Drawing.Size(493, 134);
            this.ribbon.TabIndex = 34;
            // 
            // ribbonPage
            // 
            this.ribbonPage.ButtonOrder = 0;
            this.ribbonPage.HotkeyText = "D";
            this.ribbonPage.Items.Add(this.shapeToolsPanel);
            this.ribbonPage.Items.Add(this.dynamicToolsPanel);
            this.ribbonPage.Location = new System.Drawing.Point(2, 31);
            this.ribbonPage.Name = "tf";
            this.ribbonPage.PersistGuid = new System.Guid("6f62d323-d25e-4eb7-985f-1bfb8b0a133f");
            this.ribbonPage.Size = new System.Drawing.Size(487, 99);
            this.ribbonPage.Tag = "Draw";
            this.ribbonPage.Text = "DRAW TOOLS";
            // 
            // shapeToolsPanel
            // 
            this.shapeToolsPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("tg.Icon")));
            this.shapeToolsPanel.IconResourceName = "artmoon";
            this.shapeToolsPanel.Items.Add(this.toolAddShape);
            this.shapeToolsPanel.Items.Add(this.toolEditShape);
            this.shapeToolsPanel.Items.Add(this.toolPresetShape);
            this.shapeToolsPanel.Items.Add(this.btnShape);
            this.shapeToolsPanel.Items.Add(this.btnInsertTextBox);
            this.shapeToolsPanel.Items.Add(this.btnAddText);
            this.shapeToolsPanel.Title = "Shape Tools";
            // 
            // tool_add_shape
            // 
            this.toolAddShape.Configuration.Direction = Qio.QPartDirection.Vertical;
            this.toolAddShape.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.toolAddShape.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qio.QPartAlignment.Centered;
            this.toolAddShape.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(55, 0);
            this.toolAddShape.Configuration.TitleConfiguration.WrapText = true;
            this.toolAddShape.HotkeyText = "T";
            this.toolAddShape.IconResourceName = "artmoon";
            this.toolAddShape.Title = "Draw New Shape";
            this.toolAddShape.ToolTipText = "Draw New Shape";
            this.toolAddShape.ItemActivated += new Qio.QCompositeEventHandler(this.DrawShape_ItemActivated);
            // 
            // tool_Edit_Shape
            // 
            this.toolEditShape.Configuration.Direction = Qio.QPartDirection.Vertical;
            this.toolEditShape.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.toolEditShape.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qio.QPartAlignment.Centered;
            this.toolEditShape.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(55, 0);
            this.toolEditShape.Configuration.TitleConfiguration.WrapText = true;
            this.toolEditShape.HotkeyText = "D";
            this.toolEditShape.IconResourceName = "_addchildresource";
            this.toolEditShape.Title = "Edit Selected Shape";
            this.toolEditShape.ToolTipText = "Edit Selected Shape";
            this.toolEditShape.ItemActivated += new Qio.QCompositeEventHandler(this.EditShape_ItemActivated);
            // 
            // tool_preset_shape
            // 
            this.toolPresetShape.Configuration.Direction = Qio.QPartDirection.Vertical;
            this.toolPresetShape.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.toolPresetShape.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qio.QPartAlignment.Centered;
            this.toolPresetShape.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(55, 0);
            this.toolPresetShape.Configuration.TitleConfiguration.WrapText = true;
            this.toolPresetShape.HotkeyText = "C";
            this.toolPresetShape.IconResourceName = "_preresource";
            this.toolPresetShape.Title = "Create Pell Shape";
            this.toolPresetShape.ToolTipText = "Create Pell Shape";
            this.toolPresetShape.ItemActivated += new Qio.QCompositeEventHandler(this.ShapeTools_ItemActivated);
            // 
            // btnShape
            // 
            this.btnShape.Configuration.Direction = Qio.QPartDirection.Vertical;
            this.btnShape.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.btnShape.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qio.QPartAlignment.Centered;
            this.btnShape.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(55, 0);
            this.btnShape.Configuration.TitleConfiguration.WrapText = true;
            this.btnShape.HotkeyText = "V";
            this.btnShape.IconResourceName = "_shaperesource";
            this.btnShape.Title = "Mix Pell Shapes";
            this.btnShape.ToolTipText = "Mix Pell Shapes";
            this.btnShape.ItemActivated += new Qio.QCompositeEventHandler(this.BooleanTools_ItemActivated);
            // 
            // btnInsertTextBox
            // 
            this.btnInsertTextBox.Configuration.Direction = Qio.QPartDirection.Vertical;
            this.btnInsertTextBox.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.btnInsertTextBox.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qio.QPartAlignment.Centered;
            this.btnInsertTextBox.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(55, 0);
            this.btnInsertTextBox.Configuration.TitleConfiguration.WrapText = true;
            this.btnInsertTextBox.HotkeyText = "E";
            this.btnInsertTextBox.IconResourceName = "_offsetresource";
            this.btnInsertTextBox.Title = "Offset Selected Path";
            this.btnInsertTextBox.ToolTipText = "Offset Selected Path";
            this.btnInsertTextBox.ItemActivated += new Qio.QCompositeEventHandler(this.OffsetShapes_ItemActivated);
            // 
            // btnAddText
            // 
            this.btnAddText.Configuration.Direction = Qio.QPartDirection.Vertical;
            this.btnAddText.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.btnAddText.Configuration.TitleConfiguration.ContentAlignmentHorizontal = Qio.QPartAlignment.Centered;
            this.btnAddText.Configuration.TitleConfiguration.MaximumSize = new System.Drawing.Size(50, 0);
            this.btnAddText.Configuration.TitleConfiguration.WrapText = true;
            this.btnAddText.HotkeyText = "A";
            this.btnAddText.IconResourceName = "article_content";
            this.btnAddText.Title = "Add Text";
            this.btnAddText.ToolTipText = "Add Text";
            this.btnAddText.ItemActivated += new Qio.QCompositeEventHandler(this.AddText_ItemActivated);
            // 
            // DynamicTools
            // 
            this.dynamicToolsPanel.ItemName = "DynamicTools";
            this.dynamicToolsPanel.Title = "DynamicTools";
            // 
            // FormDraw
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(547, 246);
            this.Controls.Add(this.ribbon);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.toolStrip2);
            this.Enabled = false;
            this.Location = new System.Drawing.Point(10000, 10000);
            this.Name = "FormDraw";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormDraw";
            this.Load += new System.EventHandler((sender, e) =>
            {
                chkActive.Tag = this;

                LoadSetupToolbarItems();

                LoadMDITools();

                LoadContextTools();

                #region parametric shape tools

                Qio.Ribbon.QRibbonItemGroup lastGroup = null;

                foreach (KeyValuePair<Type, System.Drawing.Bitmap> kvp in DynShapeTools.GetParametricIcons(16, SD.Color.FromArgb(253, 0, 0), false))
                {

                    Type Type = kvp.Key;
                    string strDesc = Type.Name;
                    object[] attribute = Type.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                    if (attribute.Length > 0)
                    {
                        strDesc = ((DisplayNameAttribute)(attribute[0])).DisplayName;
                    }
                    //remove DS prefix
                    else if (strDesc.StartsWith("DS"))
                    {
                        strDesc = strDesc.Remove(0, 4);
                    }

                    Qio.Ribbon.QRibbonItem ribbonPart = new Qio.Ribbon.QRibbonItem();
                    ribbonPart.Icon = System.Drawing.Icon.FromHandle(kvp.Value.GetHicon());
                    ribbonPart.Configuration.IconConfiguration.IconSize = new SD.Size(16, 16);
                    if (strDesc.Length > 0)
                    {
                        if (strDesc.ToUpper() == "CLOSED CURVE SHAPE")
                        {
                            ribbonPart.Title = "Closed Curve Shape";
                            ribbonPart.HotkeyText = "C";
                        }
                        else
                        {
                            ribbonPart.Title = strDesc;
                            ribbonPart.HotkeyText = strDesc[0].ToString().ToUpper();
                        }
                    }
                    else
                    {
                        ribbonPart.HotkeyText = string.Empty;
                    }
                    ribbonPart.ToolTipText = strDesc;

                    if (lastGroup == null)
                    {
                        lastGroup = new Qio.Ribbon.QRibbonItemGroup();
                        lastGroup.Configuration.Direction = Qio.QPartDirection.Vertical;
                    }

                    ribbonPart.ItemActivated += new Qio.QCompositeEventHandler(LaunchShapeTool);
                    lastGroup.Items.Add(ribbonPart);

                    if (lastGroup.Items.Count >= 3)
                    {
                        dynamicToolsPanel.Items.Add(lastGroup);
                        lastGroup = null;
                    }

                }

                if (lastGroup != null)
                {
                    dynamicToolsPanel.Items.Add(lastGroup);
                }

                #endregion

                addChildToolbarMethod.Invoke(MdiParent, new Object[] { ribbon });

            });
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            this.ribbon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonPage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
