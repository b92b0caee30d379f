using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ArtDataSet;
using ArtNesting;
using CaldaRen;
using CydeDor;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 021's jobs from the main window: FormNesting joins FormMain with the shared database; the nesting
    /// engine places the job's parts on a sheet with the default strategy (FormNesting's own start reads
    /// the main window's methods under hidden names, README), and the placement is applied the way
    /// FormNesting applies it (move, then rotate about the part's rotation point).
    /// </summary>
    public class ArtNestingTests
    {
        private const double SheetWidth = 100;
        private const double SheetHeight = 80;

        private static ClosedShape Rectangle(double x, double y, double w, double h)
        {
            return new ClosedShape(new List<DSegment2D>
            {
                new DLine2D(x, y, x + w, y),
                new DLine2D(x + w, y, x + w, y + h),
                new DLine2D(x + w, y + h, x, y + h),
                new DLine2D(x, y + h, x, y),
            });
        }

        private static ClosedShape Disc(double cx, double cy, double r)
        {
            return new ClosedShape(new List<DSegment2D>
            {
                new DArc2D(new DPoint2D(cx + r, cy), new DPoint2D(cx - r, cy), 1.0),
                new DArc2D(new DPoint2D(cx - r, cy), new DPoint2D(cx + r, cy), 1.0),
            });
        }

        /// <summary>Nests the shapes of FormMain's database on one sheet, synchronously, and applies the result.</summary>
        private static NestingResult Nest(FormMain main, IList<ClosedShape> shapes)
        {
            ArtTSDataBase db = main.DataBase;
            foreach (ClosedShape shape in shapes)
            {
                db.Add(shape);
                db.SelectItem(shape);
            }
            SettingsObject settings = new SettingsObject();
            settings.Width = (float)SheetWidth;
            settings.Height = (float)SheetHeight;
            settings.Strategy = new SearchStrategy();
            BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
            IProgressReporter reporter = ProgressReporter.LinkToBW("nest", worker, true, false);
            NestingRun run = new NestingRun(settings, shapes, new List<Group>(), new List<IComplexShape>(), db.LayerSet, db, worker, true, reporter, true);
            NestingResult result = (NestingResult)run.doWorkArgs.Result;
            foreach (NestedPart part in result.NestedParts.Where(p => !p.Overflow))
            {
                Entity entity = db[part.EntityId];
                db.Move(entity, part.MoveX, part.MoveY, 0.0);
                db.Rotate(entity, part.RotateX, part.RotateY, part.Angle / 180.0 * Math.PI);
            }
            return result;
        }

        [Fact]
        public void FormMainOpensNestingWithTheSharedDatabase()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                FormNesting nesting = Assert.IsType<FormNesting>(main.Modules["NESTING"]);
                Assert.Same(main, nesting.MdiParent);
                Assert.Same(main.DataBase, typeof(FormNesting).GetField("dataBase", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(nesting));
            }
        }

        [Fact]
        public void FourRectanglesAndADiscNestOnOneSheetWithoutOverlap()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                // Drawn on top of each other and off the sheet.
                List<ClosedShape> shapes = new List<ClosedShape>
                {
                    Rectangle(200, 200, 30, 20), Rectangle(205, 205, 30, 20), Rectangle(210, 200, 25, 25),
                    Rectangle(190, 190, 40, 15), Disc(215, 215, 10),
                };
                NestingResult result = Nest(main, shapes);

                Assert.Equal(5, result.GetCompletedShapeCount());
                Assert.DoesNotContain(result.NestedParts, p => p.Overflow);
                foreach (ClosedShape shape in shapes)
                {
                    Bounds b = shape.Bounds;
                    Assert.True(b.XMin >= -0.01 && b.YMin >= -0.01 && b.XMax <= SheetWidth + 0.01 && b.YMax <= SheetHeight + 0.01, "off the sheet: " + b);
                }
                for (int i = 0; i < shapes.Count; i++)
                    for (int j = i + 1; j < shapes.Count; j++)
                    {
                        IList<DSegment2D> overlap = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, shapes[i].Segments, shapes[j].Segments);
                        double area = overlap == null ? 0 : Math.Abs(CydeDor.Methods.Area(overlap));
                        Assert.True(area < 0.01, "parts " + i + " and " + j + " overlap by " + area);
                    }
            }
        }

        [Fact]
        public void APartTooBigForTheSheetIsLeftUnnested()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                ClosedShape small = Rectangle(300, 300, 20, 20);
                ClosedShape big = Rectangle(400, 400, 150, 20);
                NestingResult result = Nest(main, new List<ClosedShape> { small, big });

                Assert.Equal(1, result.GetCompletedShapeCount());
                Assert.True(result.NestedParts.Single(p => p.EntityId == big.EntityID).Overflow);
                Assert.False(result.NestedParts.Single(p => p.EntityId == small.EntityID).Overflow);
                Assert.Equal(400, big.Bounds.XMin, 6);
            }
        }
    }
}
