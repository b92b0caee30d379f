using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArtDataSet;
using ArtDraw;
using CydeDor;
using Qios.DevSuite.Components;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The drawing module (002) as FormMain hosts it: commands go through FormMain.Execute as
    /// "DRAW:...", ribbon items are activated in FormMain's ribbon, and the results are read from
    /// the job database FormMain hands the module.
    /// </summary>
    public class ArtDrawTests : IDisposable
    {
        /// <summary>
        /// The tool windows FormDraw opened are top-level windows of their own, with timers: they
        /// go with each test.
        /// </summary>
        public void Dispose()
        {
            if (FormDraw.Instance == null)
                return;
            foreach (string name in new[] { "drawingTools", "editingTools", "shapeTools", "booleanTools", "textTool" })
            {
                Form tool = Field<Form>(FormDraw.Instance, name);
                if (tool != null)
                    tool.Dispose();
            }
        }

        private static void Run(FormMain main, params string[] commands)
        {
            foreach (string command in commands)
                main.Execute("DRAW:" + command);
        }

        /// <summary>A closed square, 10 wide, its lower left corner at (x, y), drawn node by node.</summary>
        private static Entity DrawSquare(FormMain main, double x, double y)
        {
            List<Entity> before = main.DataBase.ToList();
            Run(main, "MAKESHAPE",
                string.Format("NODEADD {0},{1},0,false", x, y),
                string.Format("NODEADD {0},{1},0,false", x + 10, y),
                string.Format("NODEADD {0},{1},0,false", x + 10, y + 10),
                string.Format("NODEADD {0},{1},0,false", x, y + 10),
                "NODEFINISH");
            return main.DataBase.Except(before).Single();
        }

        /// <summary>Activates the ribbon item of that title, as a click on it in FormMain does.</summary>
        private static void Activate(Control root, string title)
        {
            QCompositeItemBase item = FindItem(root, title);
            Assert.NotNull(item);
            item.PerformActivate();
        }

        private static QCompositeItemBase FindItem(Control root, string title)
        {
            foreach (Control control in root.Controls)
            {
                Qios.DevSuite.Components.Ribbon.QRibbonPage page = control as Qios.DevSuite.Components.Ribbon.QRibbonPage;
                QCompositeItemBase item = (page != null) ? FindItem(page.Items, title) : FindItem(control, title);
                if (item != null)
                    return item;
            }
            return null;
        }

        private static QCompositeItemBase FindItem(IEnumerable<QCompositeItemBase> items, string title)
        {
            foreach (QCompositeItemBase item in items)
            {
                if (item.Title == title)
                    return item;
                QCompositeGroup group = item as QCompositeGroup;
                QCompositeItemBase inner = (group != null) ? FindItem(group.Items, title) : null;
                if (inner != null)
                    return inner;
            }
            return null;
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Runs the action that opens a modal dialog of that type and, once it shows, answers it.
        /// Mono raises Idle for the message loops of every thread (the progress window of a saved
        /// shape runs one of its own), so only this thread's loop may answer.
        /// </summary>
        private static void OnDialog<T>(Action<T> answer, Action open) where T : Form
        {
            System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                if (System.Threading.Thread.CurrentThread != thread)
                    return;
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                if (dialog == null)
                    return;
                Application.Idle -= idle;
                answer(dialog);
            };
            Application.Idle += idle;
            try
            {
                open();
            }
            finally
            {
                Application.Idle -= idle;
            }
        }

        private static bool Near(double a, double b)
        {
            return Math.Abs(a - b) < 1e-3;
        }

        [Fact]
        public void AClosedShapeOfThreeLinesAndAnArcIsDrawnIntoTheDatabase()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                Run(main, "MAKESHAPE", "NODEADD 0,0,0,false", "NODEADD 10,0,0,false", "NODEADD 10,10,0,false", "NODEADD 0,10,0,false",
                    "SHAPEPROJ A", "NODEADD -3,5,0,false", "SETNEXTTON 0,0,0,false", "NODEFINISH");

                Entity shape = Assert.Single(main.DataBase);
                Assert.IsType<ClosedShape>(shape);
                Assert.Equal(4, shape.Segments.Count);
                Assert.Equal(1, shape.Segments.Count(s => s is DArc2D));
                Assert.True(Near(shape.Bounds.XMin, -3) && Near(shape.Bounds.XMax, 10) && Near(shape.Bounds.YMax, 10));
            }
        }

        [Fact]
        public void TheClosingNodeOfAShapeStartingWithAnArcHoldsThatArcsPoint()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                ClosedShape shape = new ClosedShape(new List<DSegment2D> { new DArc2D(new DPoint2D(0, 0), new DPoint2D(5, -3), new DPoint2D(10, 0)),
                    new DLine2D(10, 0, 10, 10), new DLine2D(10, 10, 0, 10), new DLine2D(0, 10, 0, 0) });
                main.DataBase.Add(shape);
                main.DataBase.SetSheetNumber(shape, SettingsData.Globals.WorkSheet);
                FormDraw draw = (FormDraw)main.Modules["DRAW"];
                Activate(main, "Edit Selected Shape");
                Run(main, "SELECTBYID " + shape.EntityID);

                // The closing node at (0,0) starts the arc, whose point node comes first.
                Assert.IsType<DrawingNodeArcPoint>(draw.DrawingNodes[0]);
                Assert.Same(draw.DrawingNodes[0], draw.DrawingNodes.Last().P1ArcNode);
            }
        }

        [Fact]
        public void ACopiedSplineTakesAHeightOfItsOwn()
        {
            DSpline2D spline = new DSpline2D(new DPoint3D(0, 0, 0), new DPoint3D(10, 0, 0));
            spline.ExtendTo(new DPoint3D(20, 5, 0));
            DSpline2D copy = (DSpline2D)spline.Duplicate();
            copy.Z2 = 3;
            Assert.Equal(3, copy.Z2);
            Assert.Equal(0, spline.Z2);
        }

        [Fact]
        public void ASplineKeepsItsPathThroughBinarySerialization()
        {
            DSpline2D spline = new DSpline2D(new DPoint3D(0, 0, 0), new DPoint3D(10, 0, 0));
            spline.ExtendTo(new DPoint3D(20, 5, 0));
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, spline);
            stream.Position = 0;
            DSpline2D loaded = (DSpline2D)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream);

            Assert.Equal(2, loaded.MidPoints.Count);
            Assert.True(Near(loaded.P23D.X, 20) && Near(loaded.P23D.Y, 5));
            Assert.True(Near(loaded.Bounds.XMax, 20) && Near(loaded.Bounds.YMax, 5));
        }

        /// <summary>Focuses the box and types the value, then lets the window's timer run before the next box.</summary>
        private static void Type(TextBox box, string value)
        {
            box.Focus();
            box.Text = value;
            DateTime until = DateTime.Now.AddMilliseconds(300);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>Types each node (its radio button, the two values, Z 0) into the drawing tools and sets it.</summary>
        private static void SetNodes(DynDrawingTools tools, params string[][] nodes)
        {
            foreach (string[] node in nodes)
            {
                Field<RadioButton>(tools, node[0]).Checked = true;
                Type(Field<TextBox>(tools, "_xInput"), node[1]);
                Type(Field<TextBox>(tools, "_yInput"), node[2]);
                Type(Field<TextBox>(tools, "_zInput"), "0");
                Field<Button>(tools, "_setCommandButton").PerformClick();
            }
        }

        [Fact]
        public void NodesTypedIntoTheDrawingToolsAndSetMakeAShape()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                Activate(main, "Draw New Shape");
                DynDrawingTools tools = Field<DynDrawingTools>(main.Modules["DRAW"], "drawingTools");
                // The pointer rests on the window, as while typing into it.
                Cursor.Position = new System.Drawing.Point(tools.Left + tools.Width / 2, tools.Top + tools.Height / 2);
                // (200,0) as X and Y, then (260,0) and (260,40) as angle and distance from the last node.
                SetNodes(tools, new[] { "_cartesianRadio", "200", "0" }, new[] { "_polarRadio", "0", "60" }, new[] { "_polarRadio", "90", "40" });
                Field<Button>(tools, "_finishShapeAndJoinCommandButton").PerformClick();

                Entity shape = Assert.Single(main.DataBase);
                Assert.IsType<ClosedShape>(shape);
                Assert.Equal(3, shape.Segments.Count);
                Assert.True(Near(shape.Bounds.XMin, 200) && Near(shape.Bounds.YMin, 0) && Near(shape.Bounds.XMax, 260) && Near(shape.Bounds.YMax, 40),
                    shape.Bounds.XMin + " " + shape.Bounds.YMin + " " + shape.Bounds.XMax + " " + shape.Bounds.YMax);
            }
        }

        [Fact]
        public void NodesTypedInInchesIntoTheDrawingToolsAreSetInInches()
        {
            SettingsData.UnitType units = SettingsData.Globals.UIUnits;
            try
            {
                SettingsData.Globals.UIUnits = SettingsData.UnitType.Inches;
                using (FormMain main = new FormMain())
                {
                    main.Show();
                    Activate(main, "Draw New Shape");
                    DynDrawingTools tools = Field<DynDrawingTools>(main.Modules["DRAW"], "drawingTools");
                    Cursor.Position = new System.Drawing.Point(tools.Left + tools.Width / 2, tools.Top + tools.Height / 2);
                    // (2,0) in as X and Y, then 1 in at 0 degrees and 1 in at 90 degrees: (50.8,0), (76.2,0), (76.2,25.4) mm.
                    SetNodes(tools, new[] { "_cartesianRadio", "2", "0" }, new[] { "_polarRadio", "0", "1" }, new[] { "_polarRadio", "90", "1" });
                    // Only the distance typed again keeps the angle Set left in the box: (76.2,50.8) mm.
                    Type(Field<TextBox>(tools, "_yInput"), "1");
                    Field<Button>(tools, "_setCommandButton").PerformClick();
                    Field<Button>(tools, "_finishShapeAndJoinCommandButton").PerformClick();

                    Entity shape = Assert.Single(main.DataBase);
                    Assert.True(Near(shape.Bounds.XMin, 50.8) && Near(shape.Bounds.YMin, 0) && Near(shape.Bounds.XMax, 76.2) && Near(shape.Bounds.YMax, 50.8),
                        shape.Bounds.XMin + " " + shape.Bounds.YMin + " " + shape.Bounds.XMax + " " + shape.Bounds.YMax);
                }
            }
            finally
            {
                SettingsData.Globals.UIUnits = units;
            }
        }

        /// <summary>
        /// A 10 x 10 square drawn at the origin, opened for editing from the ribbon with its (10,0)
        /// node selected.
        /// </summary>
        private static FormDraw EditSquareAtItsCorner(FormMain main)
        {
            Entity square = DrawSquare(main, 0, 0);
            FormDraw draw = (FormDraw)main.Modules["DRAW"];
            Activate(main, "Edit Selected Shape");
            Run(main, "SELECTBYID " + square.EntityID);
            DrawingNode corner = draw.DrawingNodes.Single(n => Near(n.CenterPoint.X, 10) && Near(n.CenterPoint.Y, 0));
            draw.SelectedNodes.Add(corner);
            draw.SelectedDrawingNode = corner;
            return draw;
        }

        /// <summary>
        /// Moves the selected node by each (mode, X, Y) through the editing tools and checks that it lands on the
        /// expected (X, Y) in millimetres.
        /// </summary>
        private static void MoveNode(FormDraw draw, DynEditingTools tools, params (string, string, string, double, double)[] moves)
        {
            foreach (var move in moves)
            {
                Field<GroupBox>(tools, "moveGroup").Controls.OfType<RadioButton>().Single(r => r.Text == move.Item1).Checked = true;
                Field<TextBox>(tools, "txtX").Text = move.Item2;
                Field<TextBox>(tools, "txtY").Text = move.Item3;
                Field<Button>(tools, "btnMove2").PerformClick();
                DPoint3D at = draw.SelectedDrawingNode.CenterPoint;
                Assert.True(Near(at.X, move.Item4) && Near(at.Y, move.Item5), move + ": " + at.X + " " + at.Y);
            }
        }

        [Fact]
        public void ANodeMovedExactlyOrRelativelyIsSavedWhenTheEditingToolsClose()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                FormDraw draw = EditSquareAtItsCorner(main);
                DynEditingTools tools = Field<DynEditingTools>(draw, "editingTools");
                // The corner (10,0) goes to (0,0), to (15,0), then by (5,-5) to (20,-5).
                MoveNode(draw, tools, ("Exact", "0", "0", 0.0, 0.0), ("Exact", "15", "0", 15.0, 0.0), ("Relative", "5", "-5", 20.0, -5.0));
                tools.Close();

                Entity saved = main.DataBase.Single();
                Assert.True(Near(saved.Bounds.XMax, 20) && Near(saved.Bounds.XMin, 0) && Near(saved.Bounds.YMin, -5) && Near(saved.Bounds.YMax, 10));
            }
        }

        [Fact]
        public void ANodeMovedInInchesMovesByInches()
        {
            SettingsData.UnitType units = SettingsData.Globals.UIUnits;
            try
            {
                SettingsData.Globals.UIUnits = SettingsData.UnitType.Inches;
                using (FormMain main = new FormMain())
                {
                    main.Show();
                    FormDraw draw = EditSquareAtItsCorner(main);
                    DynEditingTools tools = Field<DynEditingTools>(draw, "editingTools");
                    // The corner (10,0) goes to 1,0 in, then by 1,-1 in: (25.4,0), (50.8,-25.4) mm.
                    MoveNode(draw, tools, ("Exact", "1", "0", 25.4, 0.0), ("Relative", "1", "-1", 50.8, -25.4));
                }
            }
            finally
            {
                SettingsData.Globals.UIUnits = units;
            }
        }

        [Fact]
        public void TheEditingToolsFilletRoundsTheSelectedCorner()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                FormDraw draw = EditSquareAtItsCorner(main);
                OnDialog<DynNumberInput>(dialog =>
                {
                    dialog.Value = 2;
                    Field<Button>(dialog, "buttonOK").PerformClick();
                }, () => Field<DynEditingTools>(draw, "editingTools").btnFillet.PerformClick());
                draw.OnLoseActivation();

                Entity saved = main.DataBase.Single();
                Assert.Equal(5, saved.Segments.Count);
                DArc2D fillet = Assert.Single(saved.Segments.OfType<DArc2D>());
                Assert.True(Near(fillet.Radius, 2) && Near(fillet.Bounds.XMax, 10) && Near(fillet.Bounds.YMin, 0));
                Assert.True(Near(saved.Bounds.XMax, 10) && Near(saved.Bounds.YMax, 10));
            }
        }

        /// <summary>Two overlapping squares, 10 wide, at 0,0 and 5,5, selected, and the mixing tool opened from the ribbon.</summary>
        private static DynBooleanTools MixTwoSquares(FormMain main)
        {
            main.Show();
            main.DataBase.SelectItems(new[] { DrawSquare(main, 0, 0), DrawSquare(main, 5, 5) });
            Activate(main, "Mix Pell Shapes");
            return Application.OpenForms.OfType<DynBooleanTools>().Single();
        }

        [Fact]
        public void TheUnionOfTwoOverlappingShapesReplacesThem()
        {
            using (FormMain main = new FormMain())
            {
                DynBooleanTools tools = MixTwoSquares(main);
                Field<CheckBox>(tools, "checkKeepFirst").Checked = false;
                Field<CheckBox>(tools, "checkKeepSecond").Checked = false;
                Field<RadioButton>(tools, "radioUnion").Checked = true;
                Field<Button>(tools, "buttonApply").PerformClick();

                Entity union = Assert.Single(main.DataBase);
                Assert.True(Near(union.Bounds.XMin, 0) && Near(union.Bounds.YMin, 0) && Near(union.Bounds.XMax, 15) && Near(union.Bounds.YMax, 15));
                Assert.Equal(8, union.Segments.Count);
            }
        }

        [Fact]
        public void TheIntersectionOfTwoOverlappingShapesIsTheirOverlap()
        {
            using (FormMain main = new FormMain())
            {
                DynBooleanTools tools = MixTwoSquares(main);
                Field<RadioButton>(tools, "radioIntersection").Checked = true;
                Field<Button>(tools, "buttonApply").PerformClick();

                // The Keep boxes start unchecked: the squares go, their overlap stays.
                Entity overlap = Assert.Single(main.DataBase);
                Assert.True(Near(overlap.Bounds.XMin, 5) && Near(overlap.Bounds.YMin, 5) && Near(overlap.Bounds.XMax, 10) && Near(overlap.Bounds.YMax, 10));
                Assert.Equal(4, overlap.Segments.Count);
            }
        }

        [Fact]
        public void AnOutsideOffsetAddsAShapeGrownByTheDistance()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                Entity square = DrawSquare(main, 0, 0);
                main.DataBase.SelectItems(new[] { square });

                OnDialog<DynOffsetPathSettings>(dialog =>
                {
                    Field<NumericUpDown>(dialog, "offsetInput").Value = 2;
                    Field<RadioButton>(dialog, "externalRadioButton").Checked = true;
                    Field<RadioButton>(dialog, "roundRadioButton").Checked = true;
                    Field<Button>(dialog, "okButton").PerformClick();
                }, () => Activate(main, "Offset Selected Path"));

                // The square stays; beside it the path 2 outside, its corners rounded.
                Entity offset = main.DataBase.Single(e => e.EntityID != square.EntityID);
                Assert.True(Near(offset.Bounds.XMin, -2) && Near(offset.Bounds.YMin, -2) && Near(offset.Bounds.XMax, 12) && Near(offset.Bounds.YMax, 12));
                Assert.Equal(4, offset.Segments.OfType<DArc2D>().Count());
            }
        }

        [Fact]
        public void AnInsideOffsetOfAShapeWithAHoleOffsetsTheHoleOnce()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                Run(main, "MAKESHAPE", "NODEADD 0,0,0,false", "NODEADD 30,0,0,false", "NODEADD 30,30,0,false", "NODEADD 0,30,0,false", "NODEFINISH");
                ClosedShape square = (ClosedShape)main.DataBase.Single();
                Entity hole = DrawSquare(main, 10, 10);
                // A square 30 wide with a hole from 10 to 20, as the sorting tool nests them.
                main.DataBase.AddChildElement(square, hole);
                main.DataBase.SelectItems(new[] { square });

                OnDialog<DynOffsetPathSettings>(dialog =>
                {
                    Field<NumericUpDown>(dialog, "offsetInput").Value = 2;
                    Field<RadioButton>(dialog, "internalRadioButton").Checked = true;
                    Field<RadioButton>(dialog, "roundRadioButton").Checked = true;
                    Field<Button>(dialog, "okButton").PerformClick();
                }, () => Activate(main, "Offset Selected Path"));

                // The square's path 2 inside it and the hole's path 2 outside the hole, once each.
                List<Entity> offsets = main.DataBase.GetEntitys(main.DataBase.ToArray()).Values.Where(e => e.EntityID != square.EntityID && e.EntityID != hole.EntityID).OrderBy(e => e.Bounds.XMin).ToList();
                Assert.Equal(2, offsets.Count);
                Assert.True(Near(offsets[0].Bounds.XMin, 2) && Near(offsets[0].Bounds.YMin, 2) && Near(offsets[0].Bounds.XMax, 28) && Near(offsets[0].Bounds.YMax, 28));
                Assert.True(Near(offsets[1].Bounds.XMin, 8) && Near(offsets[1].Bounds.YMin, 8) && Near(offsets[1].Bounds.XMax, 22) && Near(offsets[1].Bounds.YMax, 22));
            }
        }

        [Fact]
        public void ALineOfTextBecomesLetterShapes()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                Control view = main.GetFormDisplay("MakerDisplayForm").Art3D;

                Activate(main, "Add Text");
                Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, view.Width / 2, view.Height / 2, 0));
                foreach (char c in "Hi\r")
                    Raise(view, "OnKeyPress", new KeyPressEventArgs(c));

                SimpleText text = main.DataBase.OfType<SimpleText>().Single();
                Assert.Equal("Hi", text.Text);
                // H is one shape, i two: its stem and its dot.
                Assert.Equal(3, text.LetterShapes.Count);
            }
        }

        [Fact]
        public void ATextOfHeight20IsThatHighStandingOnItsPoint()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                var view = main.GetFormDisplay("MakerDisplayForm").Art3D;
                // A click converts to world coordinates once the view has drawn a frame.
                DateTime until = DateTime.Now.AddSeconds(10);
                while (float.IsNaN(view.ConvertToMouseCoordinates(0, 0, 0).X) && DateTime.Now < until)
                {
                    Application.DoEvents();
                    view.UpdateDisplayShallow();
                }

                Activate(main, "Add Text");
                Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, view.Width / 2, view.Height / 2, 0));
                Field<NumericUpDown>(Field<Form>(main.Modules["DRAW"], "textTool"), "heightUpDown").Value = 20;
                foreach (char c in "HT\r")
                    Raise(view, "OnKeyPress", new KeyPressEventArgs(c));

                SimpleText text = main.DataBase.OfType<SimpleText>().Single();
                // The letters stand on the clicked point (the text's offset) and are 20 high.
                Assert.True(Near(text.Bounds.YMin, text.DY) && Near(text.Bounds.YMax, text.DY + 20), text.DY + " " + text.Bounds.YMin + " " + text.Bounds.YMax);
            }
        }
    }
}
