using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArtDataSet;
using ArtNesting;
using CaldaRen;
using CydeDor;
using SettingsData;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 021 from the main window. FormMain creates FormNesting with the shared database but does not show it: its
    /// Load, and the NEST command's progress and completion, call the main window's methods it looks up under
    /// hidden names (README). So the tests run the nest that NEST builds on the shared database (a NestingRun
    /// with the current sheet's size and the named template, placing the parts as the completion does), and
    /// the rail cut dialog that the rail cut button opens.
    /// </summary>
    public class ArtNestingTests : IDisposable
    {
        private readonly string dir;
        private readonly string oldToolShopDir;

        public ArtNestingTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "nesting" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            oldToolShopDir = SettingsData.Properties.Settings.Default.ToolShopDir;
            SettingsData.Properties.Settings.Default.ToolShopDir = dir;
            // One template, "Default": the strategy's defaults.
            NestingStrategyMap map = new NestingStrategyMap { CurrentStrategy = new SearchStrategy() };
            map.Strategies.Add("Default", new SearchStrategy());
            AllTemplates.SaveNestingTemplates(map);
        }

        public void Dispose()
        {
            SettingsData.Properties.Settings.Default.ToolShopDir = oldToolShopDir;
            Directory.Delete(dir, true);
        }

        private static ClosedShape Rectangle(double x, double y, double width, double height)
        {
            return new ClosedShape(new List<DSegment2D>
            {
                new DLine2D(x, y, x + width, y), new DLine2D(x + width, y, x + width, y + height),
                new DLine2D(x + width, y + height, x, y + height), new DLine2D(x, y + height, x, y),
            });
        }

        private static ClosedShape Disc(double x, double y, double radius)
        {
            DPoint2D centre = new DPoint2D(x, y);
            return new ClosedShape(new List<DSegment2D> { new DArc2D(centre, radius, 0, Math.PI, true), new DArc2D(centre, radius, Math.PI, 2 * Math.PI, true) });
        }

        /// <summary>The parts go on the current sheet of the job, selected, as NEST takes them.</summary>
        private static void AddSelected(ArtTSDataBase db, IEnumerable<ClosedShape> parts)
        {
            foreach (ClosedShape part in parts)
            {
                db.Add(part);
                db.SetSheetNumber(part, Globals.WorkSheet);
                db.SelectItem(part);
            }
        }

        /// <summary>
        /// The nest "NESTING:NEST template" runs (FormNesting.RunNesting): the sheet's size, the template's strategy,
        /// the selected shapes, run at once; each placed part is moved, then turned, as the completion does.
        /// </summary>
        private static NestingResult Nest(ArtTSDataBase db, string template)
        {
            SettingsObject settings = new SettingsObject
            {
                Width = (float)Globals.WorkSheetWidth,
                Height = (float)Globals.WorkSheetHeight,
                Strategy = AllTemplates.LoadNestingTemplates().Strategies[template],
            };
            using (BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true })
            {
                IProgressReporter reporter = CaldaRen.ProgressReporter.LinkToBW("Nesting Parts", worker, true, true);
                List<ClosedShape> selected = db.Selection.OfType<ClosedShape>().ToList();
                // The nest must end in reasonable time: after 30 s it is cancelled, as the progress window's
                // Cancel does, and the test fails.
                System.Threading.Tasks.Task<NestingRun> running = System.Threading.Tasks.Task.Run(() => new NestingRun(settings, selected, new List<Group>(), new List<IComplexShape>(), db.LayerSet, db, worker, true, reporter, true));
                bool finished = running.Wait(TimeSpan.FromSeconds(30));
                if (!finished)
                    worker.CancelAsync();
                NestingRun run = running.Result;
                reporter.Close();
                Assert.True(finished, "The nest took longer than 30 s.");
                NestingResult result = (NestingResult)run.doWorkArgs.Result;
                foreach (NestedPart part in result.GetPlacedParts().Where(p => !p.Overflow))
                {
                    Entity entity = db[part.EntityId];
                    db.Move(entity, part.MoveX, part.MoveY, 0.0);
                    db.Rotate(entity, part.RotateX, part.RotateY, part.Angle / 180.0 * Math.PI);
                }
                return result;
            }
        }

        private static bool Inside(Bounds inner, Bounds outer)
        {
            const double tolerance = 1e-6;
            return inner.XMin >= outer.XMin - tolerance && inner.YMin >= outer.YMin - tolerance && inner.XMax <= outer.XMax + tolerance && inner.YMax <= outer.YMax + tolerance;
        }

        private static bool Overlap(Entity a, Entity b)
        {
            IList<DSegment2D> common = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, a.Segments, b.Segments);
            return common != null && Math.Abs(CydeDor.Methods.Area(common)) > 1e-6;
        }

        /// <summary>Runs the test in a shown main window, then closes it: closed, not only disposed, since closing
        /// the first open window ends the progress windows' loop.</summary>
        private static void InMainWindow(Action<FormMain> test)
        {
            FormMain main = new FormMain();
            try
            {
                main.Show();
                test(main);
            }
            finally
            {
                main.Close();
                main.Dispose();
            }
        }

        [Fact]
        public void FormMainOpensNestingWithTheSharedDatabase()
        {
            InMainWindow(main =>
            {
                FormNesting nesting = Assert.IsType<FormNesting>(main.Modules["NESTING"]);
                Assert.Same(main, nesting.MdiParent);
                Assert.Same(main.DataBase, typeof(FormNesting).GetField("dataBase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(nesting));
                Assert.Equal(new[] { "Default" }, nesting.GetNestingTemplates());
            });
        }

        [Fact]
        public void FourRectanglesAndADiscAreNestedOnOneSheetApartAndInside()
        {
            InMainWindow(main =>
            {
                ArtTSDataBase db = main.DataBase;
                // Piled on each other at the origin.
                List<ClosedShape> parts = new List<ClosedShape> { Rectangle(0, 0, 400, 300), Rectangle(50, 50, 600, 200), Rectangle(10, 10, 300, 300), Rectangle(0, 0, 200, 500), Disc(100, 100, 150) };
                AddSelected(db, parts);
                Assert.True(Overlap(parts[0], parts[4]));

                NestingResult result = Nest(db, "Default");

                Assert.Equal(parts.Select(p => p.EntityID).OrderBy(id => id), result.GetPlacedParts().Select(p => p.EntityId).OrderBy(id => id));
                Assert.DoesNotContain(result.GetPlacedParts(), p => p.Overflow);
                Bounds sheet = new Bounds(0, 0, 0, Globals.WorkSheetWidth, Globals.WorkSheetHeight, 0);
                foreach (ClosedShape part in parts)
                    Assert.True(Inside(part.Bounds, sheet), part + " at " + part.Bounds);
                for (int i = 0; i < parts.Count; i++)
                    for (int j = i + 1; j < parts.Count; j++)
                        Assert.False(Overlap(parts[i], parts[j]), parts[i] + " overlaps " + parts[j]);
                // The parts keep their size: a rectangle is not turned into a different one.
                Assert.Equal(600, parts[1].Bounds.Width, 6);
                Assert.Equal(200, parts[1].Bounds.Height, 6);
            });
        }

        [Fact]
        public void PartTooBigForTheSheetIsLeftUnnested()
        {
            InMainWindow(main =>
            {
                ArtTSDataBase db = main.DataBase;
                ClosedShape tooBig = Rectangle(0, 0, Globals.WorkSheetWidth + 100, 100);
                ClosedShape small = Rectangle(0, 0, 100, 100);
                AddSelected(db, new[] { tooBig, small });
                Bounds before = tooBig.Bounds;

                NestingResult result = Nest(db, "Default");

                Assert.True(result.GetPlacedParts().Single(p => p.EntityId == tooBig.EntityID).Overflow);
                Assert.False(result.GetPlacedParts().Single(p => p.EntityId == small.EntityID).Overflow);
                Assert.Equal(before.XMin, tooBig.Bounds.XMin);
                Assert.Equal(before.YMin, tooBig.Bounds.YMin);
                Assert.Equal(1, result.GetCompletedShapeCount());
            });
        }

        [Fact]
        public void RailCutIsAddedToTheSheet()
        {
            // The rail cut's toolpathing template: a tool 10 wide.
            Type toolType = SettingsData.Toolpathing.ToolTypeBuilder.GenerateToolType(new List<SettingsData.Toolpathing.ToolParameter> { SettingsData.Toolpathing.ToolParameter.ToolName, SettingsData.Toolpathing.ToolParameter.CutWidth, SettingsData.Toolpathing.ToolParameter.Depth }, 1);
            object tool = Activator.CreateInstance(toolType);
            toolType.GetProperty(SettingsData.Toolpathing.ToolParameter.CutWidth.Name).SetValue(tool, 10.0);
            toolType.GetProperty(SettingsData.Toolpathing.ToolParameter.Depth.Name).SetValue(tool, 18.0);
            AllTemplates.LoadToolpathingTemplates().Templates["RAIL"] = new SettingsData.Toolpathing.ToolpathingStrategy { MainTool = tool };
            InMainWindow(main =>
            {
                ArtTSDataBase db = main.DataBase;
                FormNesting nesting = (FormNesting)main.Modules["NESTING"];
                ClosedShape part = Rectangle(0, 0, 1000, 600);
                AddSelected(db, new[] { part });
                int sheet = Globals.WorkSheet;

                // The dialog the rail cut button opens (FormNesting.ShowAddRailCutDialog): a vertical cut by the
                // template, confirmed with OK.
                using (DynAddRailCut dialog = new DynAddRailCut(nesting, db, sheet))
                {
                    // The OK button's Click handler. (Under Mono the button's DialogResult closes the dialog before its
                    // Click handler runs, so PerformClick would close it without cutting.)
                    MethodInfo ok = typeof(DynAddRailCut).GetMethod("OnOKButtonClick", BindingFlags.Instance | BindingFlags.NonPublic);
                    dialog.Shown += (s, e) =>
                    {
                        dialog.RailCutDirection = RailCutDirection.Right;
                        dialog.ByTemplateOrLayer = ToolpathByOptions.ByTemplate;
                        dialog.RailCutToolpathingStrategyName = "RAIL";
                        ok.Invoke(dialog, new object[] { dialog, EventArgs.Empty });
                    };
                    dialog.ShowDialog(main);
                }

                OpenContour cut = Assert.Single(db.OfType<OpenContour>(), e => e.IsRailCut);
                Assert.Equal(sheet, cut.SheetNumber);
                // A vertical cut just right of the part, half the tool's width clear of it, across the sheet.
                Assert.Equal(1005, (cut.Bounds.XMin + cut.Bounds.XMax) / 2, 3);
                Assert.True(cut.Bounds.Height >= Globals.WorkSheetHeight);
                Assert.True(db.HasRailCutOnSheetNumber(sheet));
                Assert.True(Globals.GetWorkSheetMaterial(sheet).HasRailCut);
                // The main window's command sets the button to remove it.
                Assert.True(nesting.HasRailCutButton);
                main.Execute("NESTING:RESETRAILTSS");
                Assert.False(nesting.HasRailCutButton);
            });
        }

        [Fact]
        public void RailCutReplacedOnAnotherSheetLeavesTheCurrentSheetsCut()
        {
            Type toolType = SettingsData.Toolpathing.ToolTypeBuilder.GenerateToolType(new List<SettingsData.Toolpathing.ToolParameter> { SettingsData.Toolpathing.ToolParameter.ToolName, SettingsData.Toolpathing.ToolParameter.CutWidth, SettingsData.Toolpathing.ToolParameter.Depth }, 1);
            object tool = Activator.CreateInstance(toolType);
            toolType.GetProperty(SettingsData.Toolpathing.ToolParameter.CutWidth.Name).SetValue(tool, 10.0);
            AllTemplates.LoadToolpathingTemplates().Templates["RAIL"] = new SettingsData.Toolpathing.ToolpathingStrategy { MainTool = tool };
            InMainWindow(main =>
            {
                ArtTSDataBase db = main.DataBase;
                int current = Globals.WorkSheet;
                int other = current + 1;
                Globals.WorksheetManager.AddWorkSheet(other, new Material(Globals.GetWorkSheetMaterial(current)));
                foreach (int sheet in new[] { current, other })
                {
                    ClosedShape part = Rectangle(0, 0, 1000, 600);
                    db.Add(part);
                    db.SetSheetNumber(part, sheet);
                }
                // What the rail cut dialog's OK plans (DynAddRailCut): on the current sheet, then twice on the
                // other, the second replacing the first.
                RailCutter cutter = new RailCutter(db);
                foreach (int sheet in new[] { current, other, other })
                    Assert.True(cutter.PlanRailCut(sheet, RailCutDirection.Right, 0, 0, 0, ToolpathByOptions.ByTemplate, "RAIL", main.GetUndoManager()));

                Assert.True(Globals.GetWorkSheetMaterial(current).HasRailCut);
                Assert.True(Globals.GetWorkSheetMaterial(other).HasRailCut);
                Assert.Equal(1, db.OfType<OpenContour>().Count(e => e.IsRailCut && e.SheetNumber == other));
            });
        }
    }
}
