using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArtControlLibrary.DisplayComponent.DXDisplay;
using ArtDataSet;
using ArtDisplay;
using CydeDor;
using Microsoft.DirectX;
using Qios.DevSuite.Components;
using Qios.DevSuite.Components.Ribbon;
using SettingsData;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The display from the main window: FormMain opens FormDisplay, the job's shapes go into the
    /// shared database, and the display's commands run through FormMain.Execute("VIEW:...").
    /// </summary>
    public class DisplayTests
    {
        private static ClosedShape Rectangle(double x0, double y0, double x1, double y1)
        {
            return new ClosedShape(new List<DSegment2D>
            {
                new DLine2D(x0, y0, x1, y0), new DLine2D(x1, y0, x1, y1),
                new DLine2D(x1, y1, x0, y1), new DLine2D(x0, y1, x0, y0),
            });
        }

        /// <summary>Shows the main window (which opens the display first); the camera moves at once.</summary>
        private static FormDisplay Open(FormMain main)
        {
            main.WindowState = FormWindowState.Normal;
            main.ClientSize = new System.Drawing.Size(1000, 800);
            main.Show();
            Application.DoEvents();
            FormDisplay display = main.GetFormDisplay("MakerDisplayForm");
            main.Execute("VIEW:REMOVESMOOTHCAMERA\r");
            return display;
        }

        /// <summary>Adds the shapes to the job's current sheet and builds the display data at once.</summary>
        private static void Load(FormMain main, params Entity[] shapes)
        {
            foreach (Entity shape in shapes)
            {
                shape.SheetNumber = Globals.WorkSheet;
                main.DataBase.Add(shape);
            }
            main.Execute("VIEW:UPDATEDISPLAYTRADITIONAL\r");
        }

        /// <summary>Lets the display's background build finish, then paints a frame.</summary>
        private static void Settle(FormDisplay display)
        {
            DateTime until = DateTime.Now.AddSeconds(10);
            do
                Application.DoEvents();
            while (display.Art3D.IsDisplayBusy && DateTime.Now < until);
            display.Art3D.UpdateDisplayShallow();
        }

        private static void Pump(int milliseconds)
        {
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        private static void Until(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(3);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>Moves the mouse over the display to the screen point of a world point.</summary>
        private static void MouseOver(ART3DX art, float x, float y, int dx, int dy)
        {
            Vector3 screen = art.ConvertToMouseCoordinates(x, y, 0);
            MethodInfo onMove = typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance);
            onMove.Invoke(art, new object[] { new MouseEventArgs(MouseButtons.None, 0, (int)Math.Round(screen.X) + dx, (int)Math.Round(screen.Y) + dy, 0) });
        }

        private static void Near(double expected, double actual, double tolerance)
        {
            Assert.True(Math.Abs(expected - actual) <= tolerance, string.Format("expected {0} but was {1}", expected, actual));
        }

        private static IEnumerable<QCompositeItemBase> RibbonItems(Control control)
        {
            foreach (Control child in control.Controls)
            {
                QRibbonPage page = child as QRibbonPage;
                if (page != null)
                    foreach (QCompositeItemBase item in Flatten(page.Items))
                        yield return item;
                foreach (QCompositeItemBase item in RibbonItems(child))
                    yield return item;
            }
        }

        private static IEnumerable<QCompositeItemBase> Flatten(IEnumerable items)
        {
            foreach (QCompositeItemBase item in items)
            {
                yield return item;
                PropertyInfo children = item.GetType().GetProperty("Items");
                if (children != null)
                    foreach (QCompositeItemBase inner in Flatten((IEnumerable)children.GetValue(item, null)))
                        yield return inner;
            }
        }

        [Fact]
        public void TheDisplayIsTheFirstChildAndEveryModuleFindsIt()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                Assert.Same(display, main.MdiChildren[0]);
                Assert.Same(display, main.ShowDisplay("DisplayWindow"));
                Assert.Same(display, main.GetModuleWindow("VIEW"));
                Assert.Same(display, main.GetChildForm("Display"));
                Assert.Same(display, main.GetChildForm("FormDisplay"));
                Assert.Same(main, main.GetToolShopFormMainProerty("cg_Main"));
                // Each name the modules look up is one method.
                foreach (string name in new[] { "GetFormDisplay", "ShowDisplay", "GetModuleWindow", "GetChildForm", "Send_Text", "DisableMenus",
                    "EnableMenus", "DisableToolbar", "EnableToolbar", "Menu_WaitCursor", "GetToolShopFormMainProerty", "ShowMouseCoordinates", "Execute" })
                    Assert.NotNull(typeof(FormMain).GetMethod(name));
            }
        }

        [Fact]
        public void TheDisplaysRibbonRunsFromTheMainWindow()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                Load(main, Rectangle(0, 0, 100, 50));
                QCompositeItemBase left = null;
                foreach (QCompositeItemBase item in RibbonItems(main))
                    if (item is QRibbonItem && ((QRibbonItem)item).Title == "Left View")
                        left = item;
                Assert.NotNull(left);
                Assert.NotSame(display, left.GetControl().FindForm());
                ((QRibbonItem)left).PerformActivate();
                Settle(display);
                Vector3 direction = display.Art3D.m_CurrentView.CameraDirection;
                Near(-1, direction.X, 1e-4);
            }
        }

        [Fact]
        public void AnIsometricViewAndZoomSheetMoveTheCamera()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                Load(main, Rectangle(0, 0, 100, 50));
                var view = display.Art3D.m_CurrentView;
                List<QCompositeItemBase> items = RibbonItems(main).ToList();
                // Isometric NW looks from the branch's ISOMETRIC_SE corner, (1,-1,1)/sqrt 3.
                ((QRibbonItem)items.First(i => i is QRibbonItem && ((QRibbonItem)i).Title == "Isometric NW")).PerformActivate();
                Settle(display);
                Near(1 / Math.Sqrt(3), view.CameraDirection.X, 1e-4);
                Near(-1 / Math.Sqrt(3), view.CameraDirection.Y, 1e-4);
                // Zoom Sheet looks down on the worksheet's box centre from 2.613 of its radii.
                ((QRibbonItem)items.First(i => i is QRibbonItem && ((QRibbonItem)i).Title == "Zoom Sheet")).PerformActivate();
                Settle(display);
                Vector3 centre = display.Art3D.WorkSheetBoxCentreCoordinate;
                Near(1, view.CameraDirection.Z, 1e-4);
                Near(centre.X, view.CameraPosition.X, 0.05);
                Near(centre.Y, view.CameraPosition.Y, 0.05);
                Near(centre.Z + 2.613 * display.Art3D.WorkSheetBoxCentreRadius, view.CameraPosition.Z, 0.05);
            }
        }

        [Fact]
        public void ShapesOfTheJobBecomeLinesOfTheirSheet()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                Load(main, Rectangle(0, 0, 100, 50), Rectangle(200, 0, 260, 40));
                Assert.Equal(8, display.Art3D.VertexBuffers[Globals.GetWorkSheetName(Globals.WorkSheet)].Count);
            }
        }

        [Fact]
        public void ZoomExtentsFitsTheShapesBounds()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                Load(main, Rectangle(0, 0, 100, 50), Rectangle(200, 0, 260, 40));
                main.Execute("VIEW:ZOOM_EXT\r");
                Settle(display);
                // Plan view of the box 0..260 x 0..50.
                Fits(display.Art3D, 130, 25, Math.Sqrt(130 * 130 + 25 * 25));
            }
        }

        [Fact]
        public void AZoomWindowDragEndsWithoutItsBox()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                Load(main, Rectangle(0, 0, 100, 50));
                display.ZoomWindow = true;
                MethodInfo onDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo onUp = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);
                onDown.Invoke(display.Art3D, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0) });
                Assert.True(display.Art3D.DrawDragBox);

                onUp.Invoke(display.Art3D, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 300, 250, 0) });

                // The zoom is done and the rubber box no longer drawn.
                Assert.False(display.ZoomWindow);
                Assert.False(display.Art3D.DrawDragBox);
            }
        }

        /// <summary>The box's centre in the middle of the control, its half diagonal half the control's height.</summary>
        private static void Fits(ART3DX art, float x, float y, double halfDiagonal)
        {
            Vector3 centre = art.ConvertToMouseCoordinates(x, y, 0);
            Near(art.Width / 2.0, centre.X, 1);
            Near(art.Height / 2.0, centre.Y, 1);
            Vector3 right = art.ConvertToMouseCoordinates((float)(x + halfDiagonal), y, 0);
            Near(art.Height / 2.0, right.X - centre.X, 1);
        }

        [Fact]
        public void ZoomExtentsAfterOpeningAJobFitsItsShapes()
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tslr");
            using (var saved = new FormMain())
            {
                ClosedShape shape = Rectangle(200, 100, 300, 150);
                shape.SheetNumber = Globals.WorkSheet;
                saved.DataBase.Add(shape);
                saved.SaveJob(file);
            }
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                main.OpenJob(file);
                System.IO.File.Delete(file);
                main.Execute("VIEW:ZOOM_EXT\r");
                Settle(display);
                Fits(display.Art3D, 250, 125, Math.Sqrt(50 * 50 + 25 * 25));
            }
        }

        [Fact]
        public void AViewAndAnOrbitMoveTheCameraAsTheMathsSays()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                Load(main, Rectangle(0, 0, 100, 50), Rectangle(200, 0, 260, 40));
                var view = display.Art3D.m_CurrentView;

                // The left view looks along +X at the box centre (130,25,0) from 2.613 half diagonals.
                main.Execute("VIEW:LEFTVIEW\r");
                Settle(display);
                double distance = 2.613 * Math.Sqrt(130 * 130 + 25 * 25);
                Vector3 p0 = view.CameraPosition, d0 = view.CameraDirection;
                Near(130 - distance, p0.X, 0.05);
                Near(25, p0.Y, 1e-3);
                Near(0, p0.Z, 1e-3);
                Near(-1, d0.X, 1e-4);

                // Orbiting 30 degrees turns the view by 30 degrees and slides the camera sideways
                // by the view radius times sin 30.
                main.Execute("VIEW:30,ORBITLEFT\r");
                Settle(display);
                Vector3 p1 = view.CameraPosition, d1 = view.CameraDirection;
                Near(Math.Cos(Math.PI / 6), Vector3.Dot(d0, d1), 1e-4);
                Near(Math.Sin(Math.PI / 6), Math.Abs(Vector3.Cross(d0, d1).Z), 1e-4);
                Vector3 slide = p1 - p0;
                Near(view.ViewRadius * 0.5, slide.Length(), 0.05);
                Near(0, Vector3.Dot(slide, d0), 0.05);
            }
        }

        [Fact]
        public void TheMouseOverTheDisplayPicksTheShapeUnderIt()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                ClosedShape first = Rectangle(0, 0, 100, 50), second = Rectangle(200, 0, 260, 40);
                Load(main, first, second);
                main.Execute("VIEW:ZOOM_EXT\r");
                Settle(display);
                Globals.SnapsEnabled = true;
                // The snap search runs every 100 ms (500 while snaps were off) and looks again when
                // the mouse has moved since its last look.
                MouseOver(display.Art3D, 230, 0, 0, 3);
                Pump(700);
                MouseOver(display.Art3D, 230, 0, 0, 0);
                Until(() => display.Art3D.snapFinder.nearestEntity != null);
                // The world point under the mouse (one pixel is about 0.8 units here).
                Near(230, Globals.MouseWorldXCoordinate, 1);
                Near(0, Globals.MouseWorldYCoordinate, 1);
                Assert.Same(second, display.Art3D.snapFinder.nearestEntity);
            }
        }

        [Fact]
        public void ASnapFindsTheEndPointNearTheMouse()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                Load(main, Rectangle(0, 0, 100, 50), Rectangle(200, 0, 260, 40));
                main.Execute("VIEW:ZOOM_EXT\r");
                Settle(display);
                Globals.SnapsEnabled = true;
                Globals.SnapToEndPoint = true;
                Globals.SnapToGrid = false;
                SnapFinder snaps = display.Art3D.snapFinder;
                MouseOver(display.Art3D, 100, 50, 8, 6);
                Pump(700);
                MouseOver(display.Art3D, 100, 50, 3, 2);
                Until(() => snaps.snapType != SnapFinder.SnapTypes.None);
                Assert.Equal(SnapFinder.SnapTypes.EndPoint, snaps.snapType);
                Assert.Equal(100, snaps.nearestPoint.X, 6);
                Assert.Equal(50, snaps.nearestPoint.Y, 6);
            }
        }

        [Fact]
        public void TheSnapSearchSeesOnlyNormalShapesOfAVisibleSheet()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                ClosedShape first = Rectangle(0, 0, 100, 50), second = Rectangle(200, 0, 260, 40);
                Load(main, first, second);
                Settle(display);
                second.DisplayData.DisplayState = DisplayStateEnum.Hidden;
                Assert.Equal(new Entity[] { first }, display.Art3D.SheetEntitiesInCameraView(Globals.WorkSheet).ToArray());
                // With every layer of the sheet hidden the sheet shows nothing.
                Dictionary<Layer, bool> layers = main.DataBase.LayerSet.Values.ToDictionary(l => l, l => l.Visible);
                try
                {
                    foreach (Layer layer in layers.Keys)
                        layer.Visible = false;
                    Assert.Empty(display.Art3D.SheetEntitiesInCameraView(Globals.WorkSheet));
                }
                finally
                {
                    foreach (KeyValuePair<Layer, bool> layer in layers)
                        layer.Key.Visible = layer.Value;
                }
            }
        }
            private static LinearToolPath ToolPathAlong(params DSegment2D[] segments)
        {
            // A tool 2 wide cutting 6 deep, with no lead-in or lead-out.
            Type type = SettingsData.Toolpathing.ToolTypeBuilder.GenerateToolType(new List<SettingsData.Toolpathing.ToolParameter>
                { SettingsData.Toolpathing.ToolParameter.ToolName, SettingsData.Toolpathing.ToolParameter.CutWidth, SettingsData.Toolpathing.ToolParameter.Depth }, 1);
            object tool = Activator.CreateInstance(type);
            type.GetProperty(SettingsData.Toolpathing.ToolParameter.CutWidth.Name).SetValue(tool, 2.0);
            type.GetProperty(SettingsData.Toolpathing.ToolParameter.Depth.Name).SetValue(tool, 6.0);
            LinearToolPath path = new LinearToolPath(new List<DSegment2D>(segments));
            path.Strategy = new SettingsData.Toolpathing.ToolpathingStrategy { MainTool = tool };
            return path;
        }

        [Fact]
        public void TheCutOrderListFollowsTheJobsToolpaths()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                OpenContour first = new OpenContour(new List<DSegment2D> { new DLine2D(10, 10, 90, 10) });
                OpenContour second = new OpenContour(new List<DSegment2D> { new DLine2D(150, 30, 150, 80) });
                first.SheetNumber = second.SheetNumber = Globals.WorkSheet;
                main.DataBase.Add(first);
                main.DataBase.Add(second);
                main.DataBase.AddToolPath(ToolPathAlong(new DLine2D(150, 30, 150, 80)), second);
                main.DataBase.AddToolPath(ToolPathAlong(new DLine2D(10, 10, 90, 10)), first);
                main.Execute("VIEW:SHOWCUTORDER\r");
                main.Execute("VIEW:UPDATEDISPLAYTRADITIONAL\r");
                Settle(display);
                List<CutOrderData> cutOrder = display.Art3D.m_cutOrderList;
                Assert.Equal(2, cutOrder.Count);
                Assert.Equal(1, cutOrder[0].CutOrderIndex);
                Assert.Equal(150, cutOrder[0].X, 6);
                Assert.Equal(30, cutOrder[0].Y, 6);
                Assert.Equal(2, cutOrder[1].CutOrderIndex);
                Assert.Equal(10, cutOrder[1].X, 6);
            }
        }
            [Fact]
        public void AToolpathBecomesLinesOfItsShapesToolpathRegion()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                OpenContour contour = new OpenContour(new List<DSegment2D> { new DLine2D(10, 10, 90, 10) });
                contour.SheetNumber = Globals.WorkSheet;
                main.DataBase.Add(contour);
                main.DataBase.AddToolPath(ToolPathAlong(new DLine2D(10, 12, 90, 12)), contour);
                main.Execute("VIEW:UPDATEDISPLAYTRADITIONAL\r");
                Settle(display);
                var sheet = display.Art3D.VertexBuffers[Globals.GetWorkSheetName(Globals.WorkSheet)];
                List<ArtControlLibrary.DisplayComponent.VertexHandlers.LineSegment> outline = sheet.GetLayerRegion(contour.Layer, contour.EntityID.ToString());
                List<ArtControlLibrary.DisplayComponent.VertexHandlers.LineSegment> toolpath = sheet.GetLayerRegion(contour.Layer, contour.EntityID + "Toolpath");
                Assert.Single(outline);
                Assert.Equal(10, outline[0].P1.Y, 4);
                Assert.NotEmpty(toolpath);
                foreach (var line in toolpath)
                {
                    Assert.Equal(12, line.P1.Y, 4);
                    Assert.Equal(12, line.P2.Y, 4);
                }
            }
        }

        [Fact]
        public void EveryCopyOfAHighlightedToolpathIsShifted()
        {
            using (var main = new FormMain())
            {
                FormDisplay display = Open(main);
                // 30 lines at y = 10: the eight shifted copies make 240 segments, three batches of the highlight list.
                List<DSegment2D> lines = new List<DSegment2D>();
                for (int i = 0; i < 30; i++)
                    lines.Add(new DLine2D(10 * i, 10, 10 * i + 10, 10));
                OpenContour contour = new OpenContour(lines);
                contour.SheetNumber = Globals.WorkSheet;
                main.DataBase.Add(contour);
                LinearToolPath path = ToolPathAlong(lines.ToArray());
                main.DataBase.AddToolPath(path, contour);
                Settle(display);
                display.Art3D.HighlightToolPath(contour, path);
                var segments = display.Art3D.VertexBuffers["ArtStdHighlightPath0"].Values.SelectMany(l => l.Value2).SelectMany(b => b).ToList();
                Assert.True(segments.Count > 200);
                // Every copy is moved off the path in x or y, so none starts at (10 i, 10).
                Assert.DoesNotContain(segments, s => Math.Abs(s.P1.Y - 10) < 1e-3 && Math.Abs(s.P1.X - 10 * Math.Round(s.P1.X / 10)) < 1e-3);
            }
        }
    }
}
