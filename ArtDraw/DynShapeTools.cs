/*
 * Runs a tool window for placing parametric shapes in the 3D drawing view. The user drags out a
 * new shape, or moves it by its center handle and resizes it by its corner handles, and edits its
 * properties in bound controls. Construction hooks the display's mouse and render events. Mouse
 * handlers change m_MouseMode, m_W1, m_W2 and anchor, and the render handlers read them to draw a
 * live preview with world-matrix transforms. Only mouse-up writes the final geometry into Shape.
 * Finished shapes wait in parametricShapes until DoneWithForm, run on close, unhooks the events
 * and adds each one to the drawing database as a ClosedShape.
 */
using ArtControlLibrary;
using ArtControlLibrary.DisplayComponent.DXDisplay;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using ArtDataSet;
using ArtDisplay;
using CydeDor;
using CydeDor.ParametricShapes;
using ArtMessageBox;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using SettingsData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using DXDisplay = ArtControlLibrary.DisplayComponent.DXDisplay;

namespace ArtDraw
{
    public partial class DynShapeTools : Form
    {
        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr Param0, int Param1, int Param2, int Param3);

        /// <summary>
        /// Shapes waiting to be committed. btClear_Click and DoneWithForm add to it, and
        /// DoneWithForm empties it after writing every entry to the database. Its Count also forms
        /// the vertex-buffer key in Art3D_RefreshModules.
        /// </summary>
        private List<ParametricShape> parametricShapes = new List<ParametricShape>();
        private FormDraw m_formDraw;
        private FormDisplay m_formDisplay;
        /// <summary>
        /// Focus hand-off counter used by timer_Tick. Starting from 0 it stays between -1 and 1, so
        /// repeated ticks on one side of the form border stop calling Focus after at most two
        /// ticks.
        /// </summary>
        private int mouse;
        /// <summary>
        /// Backing field for Shape, the shape currently being edited. It is null while nothing is
        /// placed, and then a mouse drag creates a new one.
        /// </summary>
        private ParametricShape m_Shape = null;
        /// <summary>
        /// Points of the dashed guide outline. Art3D_RefreshModules sets them from the shape's
        /// bounding rectangle, and Art3D_RenderModulesTop replaces them with the drag rectangle
        /// while drawing or clears them.
        /// </summary>
        private Vector3[] gridLines;
        /// <summary>
        /// True while the display events are subscribed. AddEvent and DoneWithForm check it, so
        /// handlers are never attached twice and never removed when not attached.
        /// </summary>
        private bool active = false;
        /// <summary>
        /// Holds the line buffer of the current shape under a single key made from the queue count.
        /// </summary>
        private VertexBufferDictionary m_VBD_Shapes;
        /// <summary>
        /// Receives the buffers of shapes already queued, so they keep rendering after a new
        /// current shape takes over m_VBD_Shapes.
        /// </summary>
        private VertexBufferDictionary m_VBD_Preview;
        private DragMode m_MouseMode;
        private DPoint3D refPoint = new DPoint3D();
        /// <summary>
        /// Screen-pixel position of the last left press. Art3D_MouseUp compares it with p2 to
        /// detect a click without a drag.
        /// </summary>
        private Point p1;
        private Point p2;
        /// <summary>
        /// World point under the cursor at the left press. It is the start corner when drawing, the
        /// grab point when moving, and the grabbed corner when resizing.
        /// </summary>
        private DPoint3D m_W1;
        /// <summary>
        /// Corner opposite the grabbed one during a resize. It stays fixed while the other corner
        /// follows the mouse.
        /// </summary>
        private DPoint3D m_W2;
        /// <summary>
        /// Latest world point under the cursor. While a button is held it is replaced by the snap
        /// finder's nearest point whenever snapping applies.
        /// </summary>
        private DPoint3D anchor;
        /// <summary>
        /// Type text passed to the constructor. It is read only when the form loads, to preselect
        /// the matching combo item.
        /// </summary>
        private string m_p;
        private IContainer components;
        private ImageList imgList;
        private Panel panel1;
        private Button btDone;
        private Button btClear;
        private Panel panel4;
        private GroupBox groupBox1;
        private Button btLoc9;
        private Button btLoc8;
        private Button btLoc7;
        private Button btLoc6;
        private Button btLoc5;
        private Button btLoc4;
        private Button btLoc3;
        private Button btLoc2;
        private Button btLoc1;
        private GroupBox groupBox2;
        private TableLayoutPanel tableLayout;
        private Timer timer;
        private IconComboBox cbtypes;

        /// <summary>
        /// m_formDisplay must be set before AddEvent, which subscribes to its Art3D events. m_p can
        /// be set after InitializeComponent because it is first read in the Load handler.
        /// </summary>
        public DynShapeTools(FormDraw formDraw, string desiredType)
        {
            this.m_formDraw = formDraw;
            this.m_formDisplay = m_formDraw.displayForm;
            InitializeComponent();
            AddEvent();
            m_p = desiredType;
        }

        /// <summary>
        /// Reports whether the current shape has pending changes. It returns false when no shape
        /// exists, so rendering never rebuilds buffers for a null shape.
        /// </summary>
        private bool shapeChanged()
        {
            if ((null != Shape))
            {
                return (Shape.hasChanged == true);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Setting this also switches btClear's caption between two resource texts, one for when a
        /// shape exists and one for when it does not. The same button then either queues the shape
        /// or creates a new one.
        /// </summary>
        private ParametricShape Shape
        {
            get { return m_Shape; }
            set
            {
                m_Shape = value;
                this.btClear.Text = (value != null) ? ResourceStrings.LookupString(25869636) : ResourceStrings.LookupString(25869684);
            }
        }

        /// <summary>
        /// Subscribes this form to the display's refresh, top-layer render and mouse events.
        /// </summary>
        private void AddEvent()
        {
            if (!active)
            {
                active = true;
                this.m_formDisplay.Art3D.RefreshModules += new DXDisplay.RefreshModuleEventHandler(Art3D_RefreshModules);
                this.m_formDisplay.Art3D.RenderModulesTop += new DXDisplay.RenderModuleEventHandler(Art3D_RenderModulesTop);
                this.m_formDisplay.Art3D.MouseDown += new MouseEventHandler(Art3D_MouseDown);
                this.m_formDisplay.Art3D.MouseMove += new MouseEventHandler(Art3D_MouseMove);
                this.m_formDisplay.Art3D.MouseUp += new MouseEventHandler(Art3D_MouseUp);
            }
        }

        /// <summary>
        /// On a left press, records the start points and picks the drag mode. With no shape the
        /// press starts drawing. Otherwise it is hit-tested against the handles, center first and
        /// then the four corners, each within SelRectLineScaleFactor * 5 world units. A press that
        /// hits no handle leaves m_MouseMode unchanged.
        /// </summary>
        private void Art3D_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                p2 = e.Location;
                p1 = e.Location;
                VectorPair vec = this.m_formDisplay.Art3D.ConvertMouseCoordinates(e.Location);
                DPoint3D ptFirst = new DPoint3D(vec.xreal, vec.yreal, vec.zreal);
                m_W1 = ptFirst;
                if ((null == Shape))
                {
                    this.m_MouseMode = DragMode.MouseDownDrawing;
                }
                else
                {
                    // Because the center is tested first, on a shape smaller than the handle
                    // radius a press near both center and corner moves instead of resizes.
                    Bounds bounds = Shape.Bounds;
                    double offset = this.m_formDisplay.Art3D.m_CurrentView.SelRectLineScaleFactor * 5F;
                    if (ptFirst.IsWithinDistance(bounds.Center, offset))
                    {
                        this.m_MouseMode = DragMode.MouseDownMoving;
                    }
                    else if (ptFirst.IsWithinDistance(new DPoint3D(bounds.XMin, bounds.YMin, 0), offset))
                    {
                        // Grabbing the lower-left corner fixes the upper-right one. For bounds X
                        // 0..10 and Y 0..6, m_W2 becomes (10,6) and the reference becomes
                        // TopRight. The other three branches mirror this.
                        m_W2 = new DPoint3D(bounds.XMax, bounds.YMax, 0);
                        Shape.Ref = ReferenceLocation.TopRight;
                        this.m_MouseMode = DragMode.MouseDownResizing;
                    }
                    else if (ptFirst.IsWithinDistance(new DPoint3D(bounds.XMax, bounds.YMax, 0), offset))
                    {
                        m_W2 = new DPoint3D(bounds.XMin, bounds.YMin, 0);
                        Shape.Ref = ReferenceLocation.LowerLeft;
                        this.m_MouseMode = DragMode.MouseDownResizing;
                    }
                    else if (ptFirst.IsWithinDistance(new DPoint3D(bounds.XMax, bounds.YMin, 0), offset))
                    {
                        m_W2 = new DPoint3D(bounds.XMin, bounds.YMax, 0);
                        Shape.Ref = ReferenceLocation.TopLeft;
                        this.m_MouseMode = DragMode.MouseDownResizing;
                    }
                    else if (ptFirst.IsWithinDistance(new DPoint3D(bounds.XMin, bounds.YMax, 0), offset))
                    {
                        m_W2 = new DPoint3D(bounds.XMax, bounds.YMin, 0);
                        Shape.Ref = ReferenceLocation.LowerRight;
                        this.m_MouseMode = DragMode.MouseDownResizing;
                    }

                    // Puts the shape's X and Y on the fixed corner, which now matches the
                    // reference location set above. Scaling on mouse-up therefore keeps that
                    // corner in place.
                    if (this.m_MouseMode == DragMode.MouseDownResizing)
                    {
                        Shape.X = m_W2.X;
                        Shape.Y = m_W2.Y;
                    }
                }
            }
        }

        /// <summary>
        /// In standby, only updates the cursor to show which handle lies under the mouse, using the
        /// same distance tests as mouse-down. While a button is held, it moves anchor, snapping it
        /// if the snap finder says so, and requests a redraw so the preview follows.
        /// </summary>
        private void Art3D_MouseMove(object sender, MouseEventArgs e)
        {
            p2 = e.Location;
            if ((this.m_MouseMode == DragMode.MouseStandBy))
            {
                VectorPair vec = this.m_formDisplay.Art3D.ConvertMouseCoordinates(e.Location);
                DPoint3D ptCurrent = new DPoint3D(vec.xreal, vec.yreal, vec.zreal);
                this.anchor = ptCurrent;

                if ((null == Shape))
                {
                    this.m_formDisplay.Art3D.Cursor = Cursors.Cross;

                }
                else
                {
                    Bounds bounds = Shape.Bounds;
                    double offset = this.m_formDisplay.Art3D.m_CurrentView.SelRectLineScaleFactor * 5F;
                    if (ptCurrent.IsWithinDistance(bounds.Center, offset))
                    {
                        this.m_formDisplay.Art3D.Cursor = Cursors.SizeAll;
                    }
                    else if (ptCurrent.IsWithinDistance(new DPoint3D(bounds.XMin, bounds.YMin, 0), offset) || ptCurrent.IsWithinDistance(new DPoint3D(bounds.XMax, bounds.YMax, 0), offset))
                    {
                        // The (XMin,YMin) and (XMax,YMax) corners lie on one diagonal and share
                        // the NE-SW cursor. The other two corners share NW-SE.
                        this.m_formDisplay.Art3D.Cursor = Cursors.SizeNESW;
                    }
                    else if (ptCurrent.IsWithinDistance(new DPoint3D(bounds.XMax, bounds.YMin, 0), offset) || ptCurrent.IsWithinDistance(new DPoint3D(bounds.XMin, bounds.YMax, 0), offset))
                    {
                        this.m_formDisplay.Art3D.Cursor = Cursors.SizeNWSE;
                    }
                    else
                    {
                        this.m_formDisplay.Art3D.Cursor = Cursors.Default;
                    }
                }
            }
            else
            {
                VectorPair vec = this.m_formDisplay.Art3D.ConvertMouseCoordinates(e.Location);
                DPoint3D closeToPoint = new DPoint3D(vec.xreal, vec.yreal, vec.zreal);
                this.anchor = closeToPoint;
                if ((this.m_formDisplay.Art3D.snapFinder.ShouldSnapToThis == true))
                {
                    this.anchor = this.m_formDisplay.Art3D.snapFinder.nearestPoint3D;
                }
                this.m_formDisplay.Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Ends a drag by applying its result to Shape. It then returns to standby, pushes the new
        /// values into the UI and requests a redraw.
        /// </summary>
        private void Art3D_MouseUp(object sender, MouseEventArgs e)
        {
            if ((this.m_MouseMode != DragMode.MouseStandBy))
            {
                p2 = e.Location;
                // Converts the release point to world space, snapped if applicable. When drawing,
                // a release within 2 pixels of the press on both axes is treated as a click: p2 is
                // moved 100 pixels right and down and the conversion runs again. For example,
                // press (200,150) and release (201,150) give p2 = (300,250), so the new shape
                // spans 100 screen pixels.
                while (true)
                {
                    VectorPair vec = this.m_formDisplay.Art3D.ConvertMouseCoordinates(p2);
                    DPoint3D ptSecond = new DPoint3D(vec.xreal, vec.yreal, vec.zreal);
                    if ((this.m_formDisplay.Art3D.snapFinder.ShouldSnapToThis == true))
                    {
                        ptSecond = this.m_formDisplay.Art3D.snapFinder.nearestPoint3D;
                    }
                    this.anchor = ptSecond;

                    if ((this.m_MouseMode != DragMode.MouseDownDrawing))
                    {
                        break;
                    }

                    if (Math.Abs(p2.X - p1.X) >= 2 || Math.Abs(p2.Y - p1.Y) >= 2)
                    {
                        break;
                    }

                    p2.X = p1.X + 100;
                    p2.Y = p1.Y + 100;
                }

                if ((this.m_MouseMode == DragMode.MouseDownDrawing))
                {
                    // With no type chosen, selects a default entry found by resource text before
                    // reading SelectedItem.
                    if ((null == this.cbtypes.SelectedItem))
                    {
                        this.cbtypes.SelectedIndex = this.cbtypes.FindString(ResourceStrings.LookupString(25869655));
                    }

                    IconComboBox.IconComboItem icon_item = cbtypes.SelectedItem as IconComboBox.IconComboItem;

                    // Item Data holds the type's assembly-qualified name, set in
                    // InitializeControlSettings, so Type.GetType can resolve it.
                    Type type = Type.GetType(icon_item.Data);

                    // Creates the chosen type through its (width, height) constructor using the
                    // absolute drag extent. For example, m_W1 (10,20) and anchor (4,30) give width
                    // 6 and height 10.
                    ParametricShape shape = Activator.CreateInstance(type, new object[] { Math.Abs(anchor.X - m_W1.X), Math.Abs(anchor.Y - m_W1.Y) }) as ParametricShape;
                    shape.X = m_W1.X;
                    shape.Y = m_W1.Y;

                    this.Shape = shape;

                    this.changeReferencePointToCorner();

                    // Builds the ReferenceLocation name from the drag direction: one vertical part
                    // chosen by whether the drag went down, then one horizontal part chosen by
                    // whether it went left. The press point at X,Y thereby becomes the matching
                    // corner. Enum.Parse throws if the joined text is not a member name.
                    string location;
                    if ((m_W1.Y > anchor.Y))
                    {
                        location = ResourceStrings.LookupString(25869607);
                    }
                    else
                    {
                        location = ResourceStrings.LookupString(25867082);
                    }
                    location += ((m_W1.X > anchor.X) ? ResourceStrings.LookupString(25869623) : ResourceStrings.LookupString(25869615));

                    Shape.Ref = (ReferenceLocation)Enum.Parse(typeof(ReferenceLocation), location);

                    this.m_formDisplay.Art3D.Cursor = Cursors.Default;
                }
                else if ((this.m_MouseMode == DragMode.MouseDownMoving))
                {
                    // Moving shifts the shape by the world distance between press and release.
                    Shape.X += anchor.X - m_W1.X;
                    Shape.Y += anchor.Y - m_W1.Y;
                }
                else if ((this.m_MouseMode == DragMode.MouseDownResizing))
                {
                    // The scale factor is the new distance from the fixed corner divided by the
                    // old size, signed by which side the grabbed corner was on. For example, fixed
                    // X 0, Width 10, grabbed at X 10 and released at X 15 gives scaleFactorX =
                    // 1.5. Dragging past the fixed corner gives a negative factor and mirrors the
                    // shape.
                    double scaleFactorX, scaleFactorY;
                    if (m_W1.X > m_W2.X)
                    {
                        scaleFactorX = (anchor.X - m_W2.X) / Shape.Width;
                    }
                    else
                    {
                        scaleFactorX = (m_W2.X - anchor.X) / Shape.Width;
                    }

                    if (m_W1.Y > m_W2.Y)
                    {
                        scaleFactorY = (anchor.Y - m_W2.Y) / Shape.Height;
                    }
                    else
                    {
                        scaleFactorY = (m_W2.Y - anchor.Y) / Shape.Height;
                    }

                    // With Shift held, both axes take one factor: the larger of the two when
                    // scaleFactorX is positive, otherwise the smaller (more negative) one, so
                    // mirrored resizes stay uniform too.
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        if (scaleFactorX > 0)
                        {
                            scaleFactorY = scaleFactorX = Math.Max(scaleFactorX, scaleFactorY);
                        }
                        else
                        {
                            scaleFactorY = scaleFactorX = Math.Min(scaleFactorX, scaleFactorY);
                        }
                    }

                    Shape.Scale(scaleFactorX, scaleFactorY);
                }

                // Every branch above leaves Shape non-null, which SetUIDimensions needs.
                this.m_MouseMode = DragMode.MouseStandBy;
                SetUIDimensions();
                this.m_formDisplay.Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Asks whether to keep a shape still being edited, and queues it on Yes. It then
        /// unsubscribes from the display and turns every queued shape into a ClosedShape in the
        /// database. The list is cleared at the end, so a repeated call adds nothing twice.
        /// </summary>
        private void DoneWithForm()
        {
            if ((null != Shape))
            {
                if ((MessageBoxEx.Show(ResourceStrings.LookupString(25869631), ResourceStrings.LookupString(25869550), MessageBoxButtons.YesNo) == DialogResult.Yes))
                {
                    this.parametricShapes.Add(Shape);
                }

                this.Shape = null;
            }

            if ((active == true))
            {
                active = false;
                // Removing a new delegate for the same method and target detaches the one added in
                // AddEvent, because delegates with equal method and target compare equal.
                this.m_formDisplay.Art3D.RefreshModules -= new DXDisplay.RefreshModuleEventHandler(Art3D_RefreshModules);
                this.m_formDisplay.Art3D.RenderModulesTop -= new DXDisplay.RenderModuleEventHandler(Art3D_RenderModulesTop);
                this.m_formDisplay.Art3D.MouseDown -= new MouseEventHandler(Art3D_MouseDown);
                this.m_formDisplay.Art3D.MouseMove -= new MouseEventHandler(Art3D_MouseMove);
                this.m_formDisplay.Art3D.MouseUp -= new MouseEventHandler(Art3D_MouseUp);
            }

            ParametricShape T = null;
            double X, Y;
            foreach (ParametricShape shape in parametricShapes)
            {
                if ((null != shape))
                {
                    // Saves the shape's three position values, zeroes them and generates the
                    // segments at the origin. The saved offsets are then applied through
                    // dataBase.Move, so the move becomes part of the database operation.
                    T = shape; var T_X = T.X; X = T.Y; Y = T.Z;
                    T.X = T.Y = T.Z = 0;
                    List<DSegment2D> segments = T.GetShape();
                    if (T is ParaEllipse)
                    {
                        // Ellipse segments go through DSegment2D.RoundCorners with 0.01 before
                        // building the closed shape. No other shape type does.
                        segments = DSegment2D.RoundCorners(segments, 0.01, true) as List<DSegment2D>;

                    }
                    ClosedShape closedShape = new ClosedShape(segments);
                    if (closedShape != null)
                    {
                        // If multi-step undo is off, it is switched on just around Add, Move and
                        // SetSheetNumber and then switched off again, leaving the database setting
                        // as it was.
                        bool multipleUndoEnabled = this.m_formDraw.dataBase.IsMultipleStepEnabled;
                        if (!multipleUndoEnabled)
                        {
                            this.m_formDraw.dataBase.EnableMutipleUndo();
                        }
                        this.m_formDraw.dataBase.Add(closedShape);
                        this.m_formDraw.dataBase.Move(closedShape, T_X, X, Y);
                        this.m_formDraw.dataBase.SetSheetNumber(closedShape, Globals.WorkSheet);

                        if (!multipleUndoEnabled)
                        {
                            this.m_formDraw.dataBase.DisableMutipleUndo();
                        }
                    }
                }
            }

            this.parametricShapes.Clear();
        }

        /// <summary>
        /// Rebuilds the vertex buffer of the current shape and the guide outline. The key is a
        /// resource prefix plus the queue count, so after a shape is queued the key changes. For
        /// example, after the first queue the old "…0" buffer no longer matches "…1" and is moved
        /// into m_VBD_Preview, where it keeps rendering.
        /// </summary>
        private void Art3D_RefreshModules(object sender, RefreshModuleEventArgs e)
        {
            if ((this.Shape == null))
            {
                return;
            }
            if ((this.m_VBD_Shapes == null))
            {
                this.m_VBD_Shapes = new VertexBufferDictionary(e.Device.DeviceCaps);
            }

            if ((this.m_VBD_Preview == null))
            {
                this.m_VBD_Preview = new VertexBufferDictionary(e.Device.DeviceCaps);
            }

            string key = ResourceStrings.LookupString(25869560) + this.parametricShapes.Count;
            List<string> keys = this.m_VBD_Shapes.Keys.ToList();
            foreach (string k in keys)
            {
                if (k != key)
                {
                    m_VBD_Preview.Add(k, this.m_VBD_Shapes[k]);
                    this.m_VBD_Shapes.Remove(k);
                }
            }

            if ((this.m_VBD_Shapes.ContainsKey(key) == false))
            {
                this.m_VBD_Shapes.AddNewLineSegmentList(key);
            }

            LineSegmentList idSelected = this.m_VBD_Shapes[key];

            {
                // The buffer is cleared and refilled from GetShape on every refresh, so it always
                // matches the shape's current geometry.
                idSelected.Clear();
                idSelected.Visible = true;

                List<DSegment2D> segments = Shape.GetShape();
                for (int i = 0; i < segments.Count; i++)
                {
                    this.m_formDisplay.Art3D.AddSegmentToVB(idSelected, segments[i], Globals.ColorSelectedExternalShape, this.parametricShapes.Count, ResourceStrings.LookupString(25869512), this.m_formDisplay.Art3D.m_CurrentView.SelRectNodeScaleFactor);
                }
                List<Vector3> gridLine = new List<Vector3>();
                // The guide outline follows a ParaRectangle copied from the shape. The polyline
                // starts at the first segment's start point and then adds each segment's end
                // point.
                ParaRectangle rect = new ParaRectangle(this.Shape);
                foreach (DSegment2D segment in ((ParametricShape)rect).GetShape())
                {
                    if (gridLine.Count == 0)
                    {
                        DPoint3D p32D = segment.P13D;
                        gridLine.Add(new Vector3((float)p32D.X, (float)p32D.Y, (float)p32D.Z));
                    }

                    DPoint3D p22D = segment.P23D;
                    gridLine.Add(new Vector3((float)p22D.X, (float)p22D.Y, (float)p22D.Z));
                }

                gridLines = gridLine.ToArray();
            }
        }

        /// <summary>
        /// Draws the preview on top of the scene. It refreshes buffers when the shape reports
        /// changes and draws the queued shapes. It then builds a world matrix that shows an
        /// uncommitted move or resize, draws the dashed guide with the five handle points, renders
        /// the current shape and restores the display's world matrix.
        /// </summary>
        private void Art3D_RenderModulesTop(object sender, RenderModuleEventArgs e)
        {
            if ((this.m_formDisplay.Art3D.m_pDevice == null))
            {
                return;
            }
            if ((this.m_VBD_Shapes == null))
            {
                this.m_VBD_Shapes = new VertexBufferDictionary(e.Device.DeviceCaps);
            }

            if ((shapeChanged() == true))
            {
                this.Art3D_RefreshModules(sender, new RefreshModuleEventArgs(e.Device, e.DrawingLayers));
            }

            if ((this.m_VBD_Preview != null))
            {
                this.m_VBD_Preview.Render(e.Device, true, e.DrawingLayers);
            }

            // Handle positions come from the shape's bounds, or while drawing from the rectangle
            // between the press point and anchor.
            Bounds bounds = null;
            if ((Shape != null))
            {
                bounds = Shape.Bounds;
            }
            else if ((m_W1 != null) && (anchor != null))
            {
                bounds = new Bounds(this.m_W1.X, this.m_W1.Y, this.m_W1.Z, this.anchor.X, this.anchor.Y, this.anchor.Z);
            }

            Microsoft.DirectX.Matrix worldMatrix = m_formDisplay.Art3D.WorldMatrix;

            if ((this.Shape == null))
            {
                if ((this.m_MouseMode == DragMode.MouseDownDrawing) && (this.anchor != null) && (this.m_W1 != null))
                {
                    // While drawing a new shape, the guide runs through the four corners of the
                    // drag rectangle at Z 0.
                    this.gridLines = new Vector3[4];
                    gridLines[0] = new Vector3((float)this.m_W1.X, (float)this.m_W1.Y, 0);
                    gridLines[1] = new Vector3((float)this.anchor.X, (float)this.m_W1.Y, 0);
                    gridLines[2] = new Vector3((float)this.anchor.X, (float)this.anchor.Y, 0);
                    gridLines[3] = new Vector3((float)this.m_W1.X, (float)this.anchor.Y, 0);
                }
                else
                {
                    this.gridLines = null;
                }
            }
            else
            {
                if ((this.m_MouseMode == DragMode.MouseDownMoving))
                {
                    if ((this.anchor != null) && (this.m_W1 != null))
                    {
                        // While moving, the device world matrix is offset by the drag delta so the
                        // shape buffer appears moved without changing Shape.
                        worldMatrix = worldMatrix * Microsoft.DirectX.Matrix.Translation((float)(anchor.X - m_W1.X), (float)(anchor.Y - m_W1.Y), 0);
                        m_formDisplay.Art3D.m_pDevice.Transform.World = worldMatrix;
                    }
                }
                else if ((this.m_MouseMode == DragMode.MouseDownResizing))
                {
                    if ((this.anchor != null) && (this.m_W1 != null) && (this.m_W2 != null))
                    {
                        // Resize preview: translate the fixed corner to the origin, scale by the
                        // same factors Art3D_MouseUp would use, and translate back.
                        // ISquareParametricShape shapes are also forced to a uniform factor here.
                        // The Z scale is 0, flattening the preview onto the plane.
                        worldMatrix = worldMatrix * Microsoft.DirectX.Matrix.Translation((float)-this.m_W2.X, (float)-this.m_W2.Y, 0);

                        double scaleFactorX;
                        if (m_W1.X > m_W2.X)
                        {
                            scaleFactorX = (anchor.X - m_W2.X) / Shape.Width;
                        }
                        else
                        {
                            scaleFactorX = (m_W2.X - anchor.X) / Shape.Width;
                        }
                        double scaleFactorY;
                        if (m_W1.Y > m_W2.Y)
                        {
                            scaleFactorY = (anchor.Y - m_W2.Y) / Shape.Height;
                        }
                        else
                        {
                            scaleFactorY = (m_W2.Y - anchor.Y) / Shape.Height;
                        }
                        if ((Control.ModifierKeys == Keys.Shift) || (Shape is ISquareParametricShape))
                        {
                            if (scaleFactorX > 0)
                            {
                                scaleFactorY = scaleFactorX = Math.Max(scaleFactorX, scaleFactorY);
                            }
                            else
                            {
                                scaleFactorY = scaleFactorX = Math.Min(scaleFactorX, scaleFactorY);
                            }
                        }

                        worldMatrix = worldMatrix * Microsoft.DirectX.Matrix.Scaling((float)scaleFactorX, (float)scaleFactorY, 0);
                        worldMatrix = worldMatrix * Microsoft.DirectX.Matrix.Translation((float)m_W2.X, (float)m_W2.Y, 0);
                        m_formDisplay.Art3D.m_pDevice.Transform.World = worldMatrix;
                    }
                }
            }

            if ((this.gridLines != null))
            {
                Line MyLine = new Line(e.Device);
                MyLine.Pattern = (int)0xF0F0F0F;
                MyLine.PatternScale = 1f;
                MyLine.Antialias = true;
                MyLine.Width = 1f;
                // The guide is transformed by the same world matrix as the shape, so it moves and
                // scales with the preview.
                Microsoft.DirectX.Matrix combined = worldMatrix * m_formDisplay.Art3D.ViewMatrix * m_formDisplay.Art3D.ProjectionMatrix;
                MyLine.DrawTransform(this.gridLines, combined, Globals.ColorGrid);
                MyLine.Dispose();
                if ((bounds != null))
                {
                    // Handle markers sit at the four bounds corners and the center at the top Z of
                    // the bounds. They are drawn as 10-pixel points only when a guide exists.
                    CustomVertex.PositionColored[] points = new CustomVertex.PositionColored[5];
                    points[0] = new CustomVertex.PositionColored((float)bounds.XMin, (float)bounds.YMin, (float)bounds.ZMax, 0);
                    points[1] = new CustomVertex.PositionColored((float)bounds.XMin, (float)bounds.YMax, (float)bounds.ZMax, 0);
                    points[2] = new CustomVertex.PositionColored((float)bounds.XMax, (float)bounds.YMax, (float)bounds.ZMax, 0);
                    points[3] = new CustomVertex.PositionColored((float)bounds.XMax, (float)bounds.YMin, (float)bounds.ZMax, 0);
                    points[4] = new CustomVertex.PositionColored((float)bounds.Center.X, (float)bounds.Center.Y, (float)bounds.ZMax, 0);

                    e.Device.VertexFormat = CustomVertex.PositionColored.Format;
                    e.Device.SetRenderState(RenderStates.PointSize, 10f);
                    e.Device.DrawUserPrimitives(PrimitiveType.PointList, 5, points);
                }
            }

            this.m_VBD_Shapes.Render(e.Device, true, e.DrawingLayers);
            // Restores the display's own world matrix so later render modules are not affected by
            // the move or resize transform.
            e.Device.Transform.World = m_formDisplay.Art3D.WorldMatrix;
        }

        /// <summary>
        /// Packs x into the high 16 bits and y into the low 16 bits of the message's last argument.
        /// For example, x 80 and y 60 give 80 * 65536 + 60 = 5242940.
        /// </summary>
        public static void SetListViewSpacing(ListView lst, int x, int y)
        {
            SendMessage(lst.Handle, 0x1000 + 53, 0, (x << 16) + y);
        }

        /// <summary>
        /// Finds, by reflection over ParametricShape's assembly, every class that derives from it
        /// and whose namespace ends with a resource-defined suffix. Classes marked
        /// [Browsable(false)] are skipped, and the order follows GetTypes.
        /// </summary>
        public static List<Type> GetParametricClasses()
        {
            var list = new List<Type>();
            string ps = ResourceStrings.LookupString(25869520);
            var types = Assembly.GetAssembly(typeof(ParametricShape)).GetTypes().ToArray();
            foreach (Type t in types)
            {
                if (t.IsClass && t.Namespace != null && t.Namespace.EndsWith(ps) && t.IsSubclassOf(typeof(ParametricShape)))
                {
                    var attributes = t.GetCustomAttributes(typeof(BrowsableAttribute), false);
                    if (attributes.Length == 0 || ((BrowsableAttribute)attributes[0]).Browsable == true)
                    {
                        list.Add(t);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Same as the overload below, with an identity transform.
        /// </summary>
        public static Dictionary<Type, Bitmap> GetParametricIcons(int iconSize, Color color, bool alpha)
        {
            return GetParametricIcons(iconSize, color, alpha, new System.Drawing.Drawing2D.Matrix());
        }

        /// <summary>
        /// Draws one icon per shape class found by GetParametricClasses by building a sample shape
        /// and stroking its outline. Each class needs a constructor taking two size values. With
        /// alpha off, the bitmap is filled with the pen color at half brightness and that color is
        /// then made transparent. For example, (200,100,50) becomes (100,50,25).
        /// </summary>
        public static Dictionary<Type, Bitmap> GetParametricIcons(int iconSize, Color color, bool alpha, System.Drawing.Drawing2D.Matrix matrix)
        {
            var dict = new Dictionary<Type, Bitmap>();
            var list = GetParametricClasses();

            var pen = new Pen(color);
            var modededColor = Color.FromArgb(color.R / 2, color.G / 2, color.B / 2);
            foreach (Type type in list)
            {
                Bitmap bitmap = new Bitmap(iconSize, iconSize, alpha ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    if (!alpha)
                    {
                        g.Clear(modededColor);
                    }

                    if (alpha)
                    {
                        g.SmoothingMode = SmoothingMode.HighQuality;
                    }
                    else
                    {
                        g.SmoothingMode = SmoothingMode.HighSpeed;
                    }

                    if (matrix != null)
                    {
                        g.Transform = matrix;
                    }

                    // The sample is iconSize - 4 square and centered, leaving 2 pixels on each
                    // side. For iconSize 32 that is 28 by 28 centered at (16,16).
                    var shape = Activator.CreateInstance(type, iconSize - 4, iconSize - 4) as ParametricShape;

                    shape.X = iconSize / 2;
                    shape.Y = iconSize / 2;

                    var segments = shape.GenerateSegments(ReferenceLocation.Center);

                    foreach (var segment in segments)
                    {
                        // Arcs are flattened into straight lines through Methods.ToLines, and
                        // other segments are drawn from P1 to P2.
                        var arc = segment as DArc2D;
                        if (arc != null)
                        {
                            var lines = Methods.ToLines(arc, 0.01, 0.04);
                            foreach (var line in lines)
                            {
                                g.DrawLine(pen, (float)line.P1.X, (float)line.P1.Y, (float)line.P2.X, (float)line.P2.Y);
                            }
                            continue;
                        }
                        g.DrawLine(pen, (float)segment.P1.X, (float)segment.P1.Y, (float)segment.P2.X, (float)segment.P2.Y);
                    }
                }

                if (!alpha)
                {
                    bitmap.MakeTransparent(modededColor);
                }

                dict.Add(type, bitmap);
            }
            return dict;
        }

        /// <summary>
        /// Load handler. It fills the type combo with an icon and display text for every shape
        /// class, then preselects the requested type or a default. FindString returns -1 when no
        /// item matches, leaving the combo with no selection.
        /// </summary>
        private void InitializeControlSettings(object sender, EventArgs e)
        {
            this.imgList.ImageSize = new Size(24, 24);

            // GDI+ Matrix calls prepend by default, so a point is translated first, then scaled by
            // 0.75, then flipped. Y 0 becomes -32, then -24, then 24, and Y 32 becomes 0, so
            // 32-unit icons fit a 24-pixel area with Y pointing up.
            var matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Scale(1, -1);
            matrix.Scale(.75f, .75f);
            matrix.Translate(0, -32);

            foreach (var kvp in GetParametricIcons(32, Color.Black, true, matrix))
            {
                var type = kvp.Key;
                string text = type.Name;
                // A DisplayNameAttribute gives the label. Otherwise the type name is used, with
                // its first four characters removed when it starts with a resource-defined prefix.
                var attributes = type.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                if (attributes.Length > 0)
                {
                    text = ((DisplayNameAttribute)attributes[0]).DisplayName;
                }
                else
                {
                    if (text.StartsWith(ResourceStrings.LookupString(25869491)))
                        text = text.Remove(0, 4);
                }

                this.imgList.Images.Add(type.Name, kvp.Value);

                // Item Data carries the assembly-qualified type name that every Type.GetType call
                // on selection depends on.
                var itm = new IconComboBox.IconComboItem(text, type.AssemblyQualifiedName);
                itm.ItemImage = kvp.Value;
                this.cbtypes.Items.Add(itm);
            }

            if (!string.IsNullOrEmpty(m_p))
            {
                this.cbtypes.SelectedIndex = this.cbtypes.FindString(m_p);
            }
            else
            {
                this.cbtypes.SelectedIndex = this.cbtypes.FindString(ResourceStrings.LookupString(25869655));
            }
        }

        /// <summary>
        /// Pushes the shape's state into the UI and requires a non-null Shape. It clicks the
        /// location button matching Ref, which re-highlights it. It then refreshes each panel1
        /// control whose Tag is a PropertyDescriptor. Each control's change handler is detached
        /// while its value is written, so filling the UI does not write back into the shape and
        /// recurse.
        /// </summary>
        private void SetUIDimensions()
        {
            switch (this.Shape.Ref)
            {
                case ReferenceLocation.TopLeft:
                    this.btLoc1.PerformClick();
                    break;
                case ReferenceLocation.TopCenter:
                    this.btLoc2.PerformClick();
                    break;
                case ReferenceLocation.TopRight:
                    this.btLoc3.PerformClick();
                    break;
                case ReferenceLocation.MiddleLeft:
                    this.btLoc4.PerformClick();
                    break;
                case ReferenceLocation.Center:
                    this.btLoc5.PerformClick();
                    break;
                case ReferenceLocation.MiddleRight:
                    this.btLoc6.PerformClick();
                    break;
                case ReferenceLocation.LowerLeft:
                    this.btLoc7.PerformClick();
                    break;
                case ReferenceLocation.LowerCenter:
                    this.btLoc8.PerformClick();
                    break;
                case ReferenceLocation.LowerRight:
                    this.btLoc9.PerformClick();
                    break;
            }

            foreach (var ctrl in this.panel1.Controls)
            {
                PropertyDescriptor pd = (ctrl as Control).Tag as PropertyDescriptor;
                if (pd == null)
                    continue;

                TextBox tBox = ctrl as TextBox;
                if (tBox != null)
                {
                    tBox.TextChanged -= new EventHandler(DoForAllEdit_ValueChanged);
                    tBox.Text = pd.GetValue(Shape) as string;
                    tBox.TextChanged += new EventHandler(DoForAllEdit_ValueChanged);
                }
                else
                {
                    var nBox = ctrl as NumericUpDown;
                    if (nBox != null)
                    {
                        nBox.ValueChanged -= new EventHandler(DoForAllEdit_ValueChanged);
                        object val = pd.GetValue(Shape);
                        var attributes = pd.Attributes.OfType<ConvertToUnits>().ToArray();
                        if (attributes.Length > 0)
                        {
                            // Properties marked ConvertToUnits pass through Units.fromMM before
                            // being shown. NumericUpDown.Value throws if the result lies outside
                            // its Minimum and Maximum.
                            val = Units.fromMM(Convert.ToDouble(val));
                        }

                        nBox.Value = System.Convert.ToDecimal(val);
                        nBox.ValueChanged += new EventHandler(DoForAllEdit_ValueChanged);
                    }
                    else
                    {
                        var checkBox = ctrl as CheckBox;
                        if (checkBox != null)
                        {
                            checkBox.CheckedChanged -= new EventHandler(DoForAllEdit_ValueChanged);
                            object val = pd.GetValue(Shape);
                            checkBox.Checked = (bool)Convert.ChangeType(val, typeof(bool));
                            checkBox.CheckedChanged += new EventHandler(DoForAllEdit_ValueChanged);

                        }
                    }
                }

            }
        }

        /// <summary>
        /// Selects the whole text on entry so typing replaces the value.
        /// </summary>
        private void nud_Enter(object sender, EventArgs e)
        {
            var nud = sender as NumericUpDown;

            if (nud != null)
            {
                nud.Select(0, nud.Text.Length);
            }
            else
            {
                var tBox = sender as TextBox;
                if (tBox != null)
                {
                    tBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Writes an edited control's value back into the shape through the PropertyDescriptor in
        /// its Tag. Numeric values are first converted to the property type, and properties marked
        /// ConvertToUnits go through Units.toMM, the reverse of the Units.fromMM used for display.
        /// It then requests a redraw and re-reads every tagged control from the shape.
        /// </summary>
        private void DoForAllEdit_ValueChanged(object sender, EventArgs e)
        {
            var ctrl = sender as Control;

            if (ctrl != null)
            {
                PropertyDescriptor pd = ctrl.Tag as PropertyDescriptor;

                if (pd != null)
                {
                    if (ctrl is NumericUpDown)
                    {
                        object val = Convert.ChangeType(((NumericUpDown)ctrl).Value, pd.PropertyType);

                        var attributes = pd.Attributes.OfType<ConvertToUnits>().ToArray();
                        if (attributes.Length > 0)
                        {
                            val = Units.toMM(val);
                        }

                        pd.SetValue(Shape, val);
                    }
                    else if (ctrl is TextBox)
                    {
                        pd.SetValue(Shape, ((TextBox)ctrl).Text);
                    }
                    else if (ctrl is CheckBox)
                    {
                        pd.SetValue(Shape, ((CheckBox)ctrl).Checked);
                    }

                    this.m_formDisplay.Art3D.UpdateDisplay = true;
                }

                TypeDescriptor.GetProperties(Shape, false);
                SetUIDimensions();
            }
        }

        /// <summary>
        /// Sets the shape's reference location from one of the nine location buttons. All nine are
        /// reset to gray and the clicked one turns red, so exactly one shows as active. Nothing
        /// happens without a shape, or if the sender's Name does not have a digit as its second
        /// character.
        /// </summary>
        private void Location_Button_Click(object sender, EventArgs e)
        {
            if ((this.Shape == null))
                return;
            if (((sender is Button))
                        && Char.IsDigit(((Button)sender).Name[1]))
            {
                this.btLoc1.BackColor = System.Drawing.Color.Gray;
                this.btLoc2.BackColor = System.Drawing.Color.Gray;
                this.btLoc3.BackColor = System.Drawing.Color.Gray;
                this.btLoc4.BackColor = System.Drawing.Color.Gray;
                this.btLoc5.BackColor = System.Drawing.Color.Gray;
                this.btLoc6.BackColor = System.Drawing.Color.Gray;
                this.btLoc7.BackColor = System.Drawing.Color.Gray;
                this.btLoc8.BackColor = System.Drawing.Color.Gray;
                this.btLoc9.BackColor = System.Drawing.Color.Gray;
                if (sender == this.btLoc1)
                {
                    Shape.Ref = ReferenceLocation.TopLeft;
                }
                else if (sender == this.btLoc2)
                {
                    Shape.Ref = ReferenceLocation.TopCenter;
                }
                else if (sender == this.btLoc3)
                {
                    Shape.Ref = ReferenceLocation.TopRight;
                }
                else if (sender == this.btLoc4)
                {
                    Shape.Ref = ReferenceLocation.MiddleLeft;
                }
                else if (sender == this.btLoc5)
                {
                    Shape.Ref = ReferenceLocation.Center;
                }
                else if (sender == this.btLoc6)
                {
                    Shape.Ref = ReferenceLocation.MiddleRight;
                }
                else if (sender == this.btLoc7)
                {
                    Shape.Ref = ReferenceLocation.LowerLeft;
                }
                else if (sender == this.btLoc8)
                {
                    Shape.Ref = ReferenceLocation.LowerCenter;
                }
                else if (sender == this.btLoc9)
                {
                    Shape.Ref = ReferenceLocation.LowerRight;
                }

                ((Button)sender).BackColor = System.Drawing.Color.Red;
                this.m_formDisplay.Art3D.UpdateDisplay = true;
            }
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// With a shape present, queues it and clears Shape, and the next refresh moves its buffer
        /// to the preview set. Without one, creates a new shape of the selected type. If the last
        /// queued shape has that type, the new one is copied from it and offset by a third of its
        /// size. For example, width 30 and height 12 shift it +10 in X and -4 in Y. Otherwise it is
        /// 100 by 100.
        /// </summary>
        private void btClear_Click(object sender, EventArgs e)
        {
            // A call with a null sender and no selection first selects the default entry.
            if ((null == sender) && (null == this.cbtypes.SelectedItem))
            {
                this.cbtypes.SelectedIndex = this.cbtypes.FindString(ResourceStrings.LookupString(25869655));
            }

            if ((null != Shape))
            {
                this.parametricShapes.Add(Shape);
                this.Shape = null;
            }
            else if (null == Shape && (null != cbtypes.SelectedItem))
            {

                IconComboBox.IconComboItem icon_item = cbtypes.SelectedItem as IconComboBox.IconComboItem;
                Type type = Type.GetType(icon_item.Data);

                ParametricShape shape = null;
                if ((0 < parametricShapes.Count) && (type == parametricShapes.Last().GetType()))
                {
                    shape = Activator.CreateInstance(type, parametricShapes.Last()) as ParametricShape;
                    shape.X += shape.Width / 3;
                    shape.Y -= shape.Height / 3;
                }
                else
                    shape = Activator.CreateInstance(type, 100, 100) as ParametricShape;

                this.Shape = shape;
                this.changeReferencePointToCorner();
            }

            this.m_formDisplay.Art3D.UpdateDisplay = true;
        }

        private void tableLayout_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Turns the current shape into the newly selected type through that type's constructor
        /// taking a ParametricShape. With no shape, the selection only affects the next drawing.
        /// </summary>
        private void cbtypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((null != this.cbtypes.SelectedItem) && (null != Shape))
            {
                IconComboBox.IconComboItem icon_item = cbtypes.SelectedItem as IconComboBox.IconComboItem;
                Type type = Type.GetType(icon_item.Data);

                ParametricShape shape = Activator.CreateInstance(type, this.Shape) as ParametricShape;

                this.Shape = shape;
                this.changeReferencePointToCorner();
                this.m_formDisplay.Art3D.UpdateDisplay = true;
            }
        }

        /// <summary>
        /// Fits the form's height to panel4 and moves toward it in steps of a fifth of the
        /// remaining gap, never less than 1 pixel. It ticks every 10 ms while changing and every
        /// 100 ms once settled. For example, going from 300 to 350 steps +10, then +8, and so on,
        /// and a gap of -3 steps -1. It also passes focus to the MDI parent when the mouse leaves
        /// the form and back when it returns.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            this.panel4.Dock = DockStyle.Top;
            int desiredHeight = this.panel4.Bottom + 3;
            if (this.panel4.Height < this.btDone.Bottom + 8)
            {
                // If panel4 is shorter than btDone.Bottom + 8 it grows to that height, and the
                // target height grows by that amount plus 2 pixels.
                desiredHeight += this.btDone.Bottom + 10 - this.panel4.Height;
                this.panel4.Height = this.btDone.Bottom + 8;
            }

            if (this.ClientSize.Height != desiredHeight)
            {
                this.AutoSize = false;
                double difference = desiredHeight - this.ClientSize.Height;
                if (desiredHeight > this.ClientSize.Height)
                {
                    this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + (int)Math.Max(1d, difference / 5d));
                }
                else if (desiredHeight < this.ClientSize.Height)
                {
                    this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + (int)Math.Min(-1d, difference / 5d));
                }
                this.timer.Interval = 10;
                this.Update();
            }
            else
            {
                this.timer.Interval = 100;
            }

            if (!this.Bounds.Contains(Control.MousePosition))
            {
                if (mouse < 1)
                {
                    Globals.MdiParent.Focus();
                    mouse++;
                }
            }
            else if (mouse > -1)
            {
                this.Focus();
                mouse--;
            }
        }

        /// <summary>
        /// Hides the form before DoneWithForm so the keep-shape prompt appears without the tool
        /// window. A close by the user then re-activates selection on the MDI parent and runs two
        /// parent commands named by resource text.
        /// </summary>
        private void DynShapeTools_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Visible = false;
            DoneWithForm();
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Globals.ActivateSelect.Invoke(Globals.MdiParent, null);
                Globals.ExecuteMdiParent(ResourceStrings.LookupString(25869446));
                Globals.ExecuteMdiParent(ResourceStrings.LookupString(25869414));
            }
        }

        /// <summary>
        /// Opens the help file at a keyword, and marks the event handled so it is not passed on to
        /// parent controls.
        /// </summary>
        private void DynShapeTools_HelpRequested(object sender, HelpEventArgs e)
        {
            Help.ShowHelp(this, ResourceStrings.LookupString(25866413), HelpNavigator.KeywordIndex, ResourceStrings.LookupString(25869318));
            e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout as a three-row table: the type combo, the property panel, and a
        /// 110-pixel row holding panel4 with the location grid and the two buttons. The nine
        /// 10-by-9 location buttons form a 3-by-3 grid, and btLoc7 starts red. Control names come
        /// from resource strings, and Location_Button_Click's digit check reads them. The timer
        /// starts enabled, and Load runs InitializeControlSettings.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.imgList = new ImageList(this.components);
            this.panel1 = new Panel();
            this.btDone = new Button();
            this.btClear = new Button();
            this.panel4 = new Panel();
            this.groupBox1 = new GroupBox();
            this.btLoc9 = new Button();
            this.btLoc8 = new Button();
            this.btLoc7 = new Button();
            this.btLoc6 = new Button();
            this.btLoc5 = new Button();
            this.btLoc4 = new Button();
            this.btLoc3 = new Button();
            this.btLoc2 = new Button();
            this.btLoc1 = new Button();
            this.groupBox2 = new GroupBox();
            this.tableLayout = new TableLayoutPanel();
            this.cbtypes = new IconComboBox();
            this.timer = new Timer(this.components);
            this.panel4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgList
            // 
            this.imgList.ColorDepth = ColorDepth.Depth24Bit;
            this.imgList.ImageSize = new Size(16, 16);
            this.imgList.TransparentColor = Color.Transparent;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 47);
            this.panel1.MaximumSize = new Size(280, 180);
            this.panel1.MinimumSize = new Size(260, 158);
            this.panel1.Name = ResourceStrings.LookupString(25869329);
            this.panel1.Size = new Size(278, 158);
            this.panel1.TabIndex = 36;
            this.panel1.SizeChanged += new EventHandler((s, args) => { });
            // 
            // btDone
            // 
            this.btDone.Location = new Point(176, 99);
            this.btDone.Name = ResourceStrings.LookupString(25867200);
            this.btDone.Size = new Size(93, 23);
            this.btDone.TabIndex = 37;
            this.btDone.Text = ResourceStrings.LookupString(25867222);
            this.btDone.UseVisualStyleBackColor = true;
            this.btDone.Click += new EventHandler(this.btOk_Click);
            // 
            // btClear
            // 
            this.btClear.Location = new Point(9, 99);
            this.btClear.Name = ResourceStrings.LookupString(25870317);
            this.btClear.Size = new Size(121, 23);
            this.btClear.TabIndex = 37;
            this.btClear.Text = ResourceStrings.LookupString(25869684);
            this.btClear.UseVisualStyleBackColor = true;
            this.btClear.Click += new EventHandler(this.btClear_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.groupBox1);
            this.panel4.Controls.Add(this.btClear);
            this.panel4.Controls.Add(this.btDone);
            this.panel4.Dock = DockStyle.Fill;
            this.panel4.Location = new Point(3, 211);
            this.panel4.Name = ResourceStrings.LookupString(25870276);
            this.panel4.Size = new Size(278, 129);
            this.panel4.TabIndex = 36;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btLoc9);
            this.groupBox1.Controls.Add(this.btLoc8);
            this.groupBox1.Controls.Add(this.btLoc7);
            this.groupBox1.Controls.Add(this.btLoc6);
            this.groupBox1.Controls.Add(this.btLoc5);
            this.groupBox1.Controls.Add(this.btLoc4);
            this.groupBox1.Controls.Add(this.btLoc3);
            this.groupBox1.Controls.Add(this.btLoc2);
            this.groupBox1.Controls.Add(this.btLoc1);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.ForeColor = SystemColors.ControlText;
            this.groupBox1.Location = new Point(66, 3);
            this.groupBox1.Name = ResourceStrings.LookupString(25870294);
            this.groupBox1.Size = new Size(147, 84);
            this.groupBox1.TabIndex = 38;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = ResourceStrings.LookupString(25870251);
            // 
            // btLoc9
            // 
            this.btLoc9.BackColor = SystemColors.ControlDark;
            this.btLoc9.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc9.FlatAppearance.BorderSize = 0;
            this.btLoc9.FlatStyle = FlatStyle.Flat;
            this.btLoc9.Location = new Point(124, 66);
            this.btLoc9.Name = ResourceStrings.LookupString(25870209);
            this.btLoc9.Size = new Size(10, 9);
            this.btLoc9.TabIndex = 9;
            this.btLoc9.UseVisualStyleBackColor = false;
            this.btLoc9.Click += new EventHandler(this.Location_Button_Click);
            // 
            // btLoc8
            // 
            this.btLoc8.BackColor = SystemColors.ControlDark;
            this.btLoc8.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc8.FlatAppearance.BorderSize = 0;
            this.btLoc8.FlatStyle = FlatStyle.Flat;
            this.btLoc8.Location = new Point(67, 66);
            this.btLoc8.Name = ResourceStrings.LookupString(25870224);
            this.btLoc8.Size = new Size(10, 9);
            this.btLoc8.TabIndex = 8;
            this.btLoc8.UseVisualStyleBackColor = false;
            this.btLoc8.Click += new EventHandler(this.Location_Button_Click);
            // 
            // btLoc7
            // 
            this.btLoc7.BackColor = Color.Red;
            this.btLoc7.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc7.FlatAppearance.BorderSize = 0;
            this.btLoc7.FlatStyle = FlatStyle.Flat;
            this.btLoc7.Location = new Point(12, 66);
            this.btLoc7.Name = ResourceStrings.LookupString(25870183);
            this.btLoc7.Size = new Size(10, 9);
            this.btLoc7.TabIndex = 7;
            this.btLoc7.UseVisualStyleBackColor = false;
            this.btLoc7.Click += new EventHandler(this.Location_Button_Click);
            // 
            // btLoc6
            // 
            this.btLoc6.BackColor = SystemColors.ControlDark;
            this.btLoc6.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc6.FlatAppearance.BorderSize = 0;
            this.btLoc6.FlatStyle = FlatStyle.Flat;
            this.btLoc6.Location = new Point(124, 43);
            this.btLoc6.Name = ResourceStrings.LookupString(25870198);
            this.btLoc6.Size = new Size(10, 9);
            this.btLoc6.TabIndex = 6;
            this.btLoc6.UseVisualStyleBackColor = false;
            this.btLoc6.Click += new EventHandler(this.Location_Button_Click);
            // 
            // btLoc5
            // 
            this.btLoc5.BackColor = SystemColors.ControlDark;
            this.btLoc5.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc5.FlatAppearance.BorderSize = 0;
            this.btLoc5.FlatStyle = FlatStyle.Flat;
            this.btLoc5.Location = new Point(67, 43);
            this.btLoc5.Name = ResourceStrings.LookupString(25870149);
            this.btLoc5.Size = new Size(10, 9);
            this.btLoc5.TabIndex = 5;
            this.btLoc5.UseVisualStyleBackColor = false;
            this.btLoc5.Click += new EventHandler(this.Location_Button_Click);
            // 
            // btLoc4
            // 
            this.btLoc4.BackColor = SystemColors.ControlDark;
            this.btLoc4.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc4.FlatAppearance.BorderSize = 0;
            this.btLoc4.FlatStyle = FlatStyle.Flat;
            this.btLoc4.Location = new Point(12, 43);
            this.btLoc4.Name = ResourceStrings.LookupString(25870164);
            this.btLoc4.Size = new Size(10, 9);
            this.btLoc4.TabIndex = 4;
            this.btLoc4.UseVisualStyleBackColor = false;
            this.btLoc4.Click += new EventHandler(this.Location_Button_Click);
            // 
            // btLoc3
            // 
            this.btLoc3.BackColor = SystemColors.ControlDark;
            this.btLoc3.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc3.FlatAppearance.BorderSize = 0;
            this.btLoc3.FlatStyle = FlatStyle.Flat;
            this.btLoc3.Location = new Point(124, 21);
            this.btLoc3.Name = ResourceStrings.LookupString(25870171);
            this.btLoc3.Size = new Size(10, 9);
            this.btLoc3.TabIndex = 3;
            this.btLoc3.UseVisualStyleBackColor = false;
            this.btLoc3.Click += new EventHandler(this.Location_Button_Click);
            // 
            // btLoc2
            // 
            this.btLoc2.BackColor = SystemColors.ControlDark;
            this.btLoc2.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc2.FlatAppearance.BorderSize = 0;
            this.btLoc2.FlatStyle = FlatStyle.Flat;
            this.btLoc2.Location = new Point(67, 21);
            this.btLoc2.Name = ResourceStrings.LookupString(25870122);
            this.btLoc2.Size = new Size(10, 9);
            this.btLoc2.TabIndex = 2;
            this.btLoc2.UseVisualStyleBackColor = false;
            this.btLoc2.Click += new EventHandler(this.Location_Button_Click);
            // 
            // btLoc1
            // 
            this.btLoc1.BackColor = SystemColors.ControlDark;
            this.btLoc1.FlatAppearance.BorderColor = SystemColors.Control;
            this.btLoc1.FlatAppearance.BorderSize = 0;
            this.btLoc1.FlatStyle = FlatStyle.Flat;
            this.btLoc1.ForeColor = SystemColors.Control;
            this.btLoc1.Location = new Point(12, 21);
            this.btLoc1.Name = ResourceStrings.LookupString(25870137);
            this.btLoc1.Size = new Size(10, 9);
            this.btLoc1.TabIndex = 1;
            this.btLoc1.UseVisualStyleBackColor = false;
            this.btLoc1.Click += new EventHandler(this.Location_Button_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Location = new Point(16, 18);
            this.groupBox2.Name = ResourceStrings.LookupString(25868895);
            this.groupBox2.Size = new Size(113, 52);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            // 
            // tableLayout
            // 
            this.tableLayout.ColumnCount = 1;
            this.tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayout.Controls.Add(this.cbtypes, 0, 0);
            this.tableLayout.Controls.Add(this.panel4, 0, 2);
            this.tableLayout.Controls.Add(this.panel1, 0, 1);
            this.tableLayout.Dock = DockStyle.Fill;
            this.tableLayout.Location = new Point(0, 0);
            this.tableLayout.Name = ResourceStrings.LookupString(25870088);
            this.tableLayout.RowCount = 3;
            this.tableLayout.RowStyles.Add(new RowStyle());
            this.tableLayout.RowStyles.Add(new RowStyle());
            this.tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 110F));
            this.tableLayout.Size = new Size(284, 343);
            this.tableLayout.TabIndex = 37;
            this.tableLayout.SizeChanged += new EventHandler(this.tableLayout_SizeChanged);
            // 
            // cbtypes
            // 
            this.cbtypes.Dock = DockStyle.Fill;
            this.cbtypes.DrawMode = DrawMode.OwnerDrawFixed;
            this.cbtypes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbtypes.Font = new System.Drawing.Font(ResourceStrings.LookupString(25866352), 12F);
            this.cbtypes.FormattingEnabled = true;
            this.cbtypes.ItemHeight = 32;
            this.cbtypes.Location = new Point(3, 3);
            this.cbtypes.Name = ResourceStrings.LookupString(25870048);
            this.cbtypes.SelectedItem = null;
            this.cbtypes.Size = new Size(278, 38);
            this.cbtypes.TabIndex = 0;
            this.cbtypes.ToolTipText = string.Empty;
            this.cbtypes.SelectedIndexChanged += new EventHandler(this.cbtypes_SelectedIndexChanged);
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // 
            // DynShapeTools
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(284, 343);
            this.Controls.Add(this.tableLayout);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = ResourceStrings.LookupString(25870076);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = ResourceStrings.LookupString(25870024);
            this.FormClosed += new FormClosedEventHandler(this.DynShapeTools_FormClosed);
            this.Load += new EventHandler(this.InitializeControlSettings);
            this.HelpRequested += new HelpEventHandler(this.DynShapeTools_HelpRequested);
            this.panel4.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayout.ResumeLayout(false);
            this.tableLayout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
