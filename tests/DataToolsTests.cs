using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArtDataSet;
using ArtNesting;
using CydeDor;
using DataTools;
using SettingsData;
using SettingsData.Toolpathing;
using ToolShop;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's jobs: the machine output of a toolpath (lead-in, lead-out, bridges, depth), the path
    /// booleans, the import clean-up, the rail-cut template lookup and the nesting templates it
    /// reads with 021.
    /// </summary>
    public class DataToolsTests
    {
        private static List<DSegment2D> Square(double x0, double y0, double size)
        {
            return new List<DSegment2D>
            {
                new DLine2D(x0, y0, x0 + size, y0),
                new DLine2D(x0 + size, y0, x0 + size, y0 + size),
                new DLine2D(x0 + size, y0 + size, x0, y0 + size),
                new DLine2D(x0, y0 + size, x0, y0),
            };
        }

        /// <summary>A tool 2 wide cutting 6 deep, with lead-ins and lead-outs.</summary>
        private static object Tool()
        {
            Type type = ToolTypeBuilder.GenerateToolType(new List<ToolParameter> { ToolParameter.ToolName, ToolParameter.CutWidth, ToolParameter.Depth, ToolParameter.HasLeadin, ToolParameter.HasLeadout }, 1);
            object tool = Activator.CreateInstance(type);
            type.GetProperty(ToolParameter.CutWidth.Name).SetValue(tool, 2.0);
            type.GetProperty(ToolParameter.Depth.Name).SetValue(tool, 6.0);
            type.GetProperty(ToolParameter.HasLeadin.Name).SetValue(tool, true);
            type.GetProperty(ToolParameter.HasLeadout.Name).SetValue(tool, true);
            return tool;
        }

        private static double Area(IList<DSegment2D> path)
        {
            double twice = 0;
            foreach (DSegment2D s in path)
                twice += s.P1.X * s.P2.Y - s.P2.X * s.P1.Y;
            return Math.Abs(twice / 2);
        }

        private static void AssertClosed(IList<DSegment2D> path)
        {
            for (int i = 0; i < path.Count; i++)
                Assert.True(DPoint2D.Distance(path[i].P2, path[(i + 1) % path.Count].P1) < 1e-9, "gap after segment " + i);
        }

        private static HashSet<string> Corners(IList<DSegment2D> path)
        {
            return new HashSet<string>(path.Select(s => s.P1.X + "," + s.P1.Y));
        }

        private static void AssertAt(DPoint2D point, double x, double y)
        {
            Assert.Equal(x, point.X, 9);
            Assert.Equal(y, point.Y, 9);
        }

        [Fact]
        public void ShapeAndHoleAreCutWithLeadsAndTheBridgeLiftsTheTool()
        {
            using (FormMain main = new FormMain())
            {
                ArtTSDataBase db = main.DataBase;
                ClosedShape outer = new ClosedShape(Square(0, 0, 100)) { Layer = "CUT" };
                ClosedShape hole = new ClosedShape(Square(40, 40, 20)) { Layer = "CUT", IsOutsideShape = false };
                outer.Holes.Add(hole);
                hole.ParentShape = outer;
                db.Add(outer);
                var strategy = new ToolpathingStrategy { MainTool = Tool() };
                var leadin = new LeadinParameters { Type = LeadinType.LineTangent, Length = 5, Angle = 90 };
                var leadout = new LeadoutParameters { Type = LeadinType.LineTangent, Length = 5, Angle = 90 };
                // The paths run half the cut width outside the shape and inside the hole.
                var outside = new ClosedToolPath(Square(-1, -1, 102), outer, new LeadinParameters(leadin), new LeadoutParameters(leadout), 0, 50, false) { Strategy = strategy };
                var inside = new ClosedToolPath(Square(41, 41, 18), hole, new LeadinParameters(leadin), new LeadoutParameters(leadout), 0, 9, true) { Strategy = strategy };
                // A bridge 10 long, 40 along the right-hand side.
                outside.Bridges.Add(new Bridge { Segment = 1, StartPosition = 40, Length = 10, Height = 3, Is2D = true });
                db.AddToolPath(inside, hole);
                db.AddToolPath(outside, outer);

                // The hole: one run, entered and left from the waste inside it.
                IList<SegmentInfo> run = Assert.Single(DataTools.Methods.GetNormalToolpathSegmentInfos(inside, 6));
                Assert.Equal(SegmentType.LeadIn, run[0].SegmentType);
                AssertAt(run[0].CurrentSegment.P1, 50, 46);
                Assert.True(DataTools.Methods.IsWithin2D(hole, run[0].CurrentSegment.P1.X, run[0].CurrentSegment.P1.Y));
                Assert.Equal(-6, run[0].CurrentSegment.Z2, 9);
                SegmentInfo firstCut = run.First(s => s.SegmentType == SegmentType.Normal);
                AssertAt(firstCut.CurrentSegment.P1, 50, 41);
                Assert.Equal(SegmentType.LeadOut, run[run.Count - 1].SegmentType);
                AssertAt(run[run.Count - 1].CurrentSegment.P1, 50, 41);
                Assert.Equal(72, run.Where(s => s.SegmentType == SegmentType.Normal).Sum(s => s.CurrentSegment.Length2D()), 9);
                Assert.All(run.Where(s => s.SegmentType == SegmentType.Normal), s => Assert.Equal(-6, s.CurrentSegment.Z1, 9));

                // The outside: entered from outside the part; the tool lifts over the bridge,
                // which the cut clears by half the cut width at each end.
                List<IList<SegmentInfo>> runs = DataTools.Methods.GetNormalToolpathSegmentInfos(outside, 6);
                Assert.Equal(2, runs.Count);
                Assert.Equal(SegmentType.LeadIn, runs[0][0].SegmentType);
                Assert.False(DataTools.Methods.IsWithin2D(outer, runs[0][0].CurrentSegment.P1.X, runs[0][0].CurrentSegment.P1.Y));
                AssertAt(runs[0][runs[0].Count - 1].CurrentSegment.P2, 101, 38);
                AssertAt(runs[1][0].CurrentSegment.P1, 101, 50);
                Assert.Equal(SegmentType.LeadOut, runs[1][runs[1].Count - 1].SegmentType);
                double cut = runs.SelectMany(r => r).Where(s => s.SegmentType == SegmentType.Normal).Sum(s => s.CurrentSegment.Length2D());
                Assert.Equal(4 * 102 - 12, cut, 9);

                // The output the machine gets is the same runs as segments.
                IList<IList<DSegment2D>> output = DataTools.Methods.GetToolpathOutputData(outside, 6);
                Assert.Equal(runs.Select(r => r.Count), output.Select(o => o.Count));
            }
        }

        [Fact]
        public void UnionAndDifferenceOfTwoOverlappingSquares()
        {
            IList<DSegment2D> union = PathBoolean.DoBoolean(PathBoolean.ClipType.Union, Square(0, 0, 10), Square(5, 5, 10));
            AssertClosed(union);
            Assert.Equal(175, Area(union), 6);
            Assert.Equal(new HashSet<string> { "0,0", "10,0", "10,5", "15,5", "15,15", "5,15", "5,10", "0,10" }, Corners(union));

            IList<DSegment2D> difference = PathBoolean.DoBoolean(PathBoolean.ClipType.Difference, Square(0, 0, 10), Square(5, 5, 10));
            AssertClosed(difference);
            Assert.Equal(75, Area(difference), 6);
            Assert.Equal(new HashSet<string> { "0,0", "10,0", "10,5", "5,5", "5,10", "0,10" }, Corners(difference));
        }

        [Fact]
        public void ALinkBetweenTwoToolpathsRunsAtTheLiftedHeight()
        {
            using (FormMain main = new FormMain())
            {
                ArtTSDataBase db = main.DataBase;
                ClosedShape a = new ClosedShape(Square(0, 0, 10)) { Layer = "CUT" };
                ClosedShape b = new ClosedShape(Square(20, 0, 10)) { Layer = "CUT" };
                db.Add(a);
                db.Add(b);
                var strategy = new ToolpathingStrategy { MainTool = Tool() };
                db.AddToolPath(new ClosedToolPath(Square(0, 0, 10), a, new LeadinParameters(), new LeadoutParameters(), 0, 0, false) { Strategy = strategy }, a);
                db.AddToolPath(new ClosedToolPath(Square(20, 0, 10), b, new LeadinParameters(), new LeadoutParameters(), 0, 0, false) { Strategy = strategy }, b);
                db.EnableMutipleUndo();
                db.Link(a, 0, a, b, 0, b, new List<DSegment2D> { new DLine2D(0, 0, 10, -5), new DLine2D(10, -5, 20, 0) });
                db.DisableMutipleUndo();
                IList<IList<DSegment2D>> output = DataTools.Methods.GetToolpathOutputData(a.GetClosedToolPath(0), 6);
                // One run: the first square, the link at the height the tool lifted to, the second square.
                IList<DSegment2D> run = Assert.Single(output);
                int i = run.IndexOf(run.Single(s => s.P2.X == 10 && s.P2.Y == -5));
                AssertAt(run[i].P1, 0, 0);
                AssertAt(run[i + 1].P2, 20, 0);
                Assert.Equal(new[] { run[i - 1].Z2, run[i - 1].Z2, run[i + 2].Z1, run[i + 2].Z1 }, new[] { run[i].Z1, run[i].Z2, run[i + 1].Z1, run[i + 1].Z2 });
            }
        }

        [Fact]
        public void XorAndEmptyOperandsOfBooleans()
        {
            IList<DSegment2D> xor = PathBoolean.DoBoolean(PathBoolean.ClipType.Xor, Square(0, 0, 10), Square(5, 5, 10));
            Assert.Equal(new HashSet<string> { "0,0", "10,0", "10,5", "5,5", "5,10", "0,10", "15,5", "15,15", "5,15", "10,10" }, Corners(xor));

            Assert.Empty(PathBoolean.DoBoolean(PathBoolean.ClipType.Intersection, new List<DSegment2D>(), Square(0, 0, 10)));
            Assert.Empty(PathBoolean.DoBoolean(PathBoolean.ClipType.Intersection, Square(0, 0, 10), new List<DSegment2D>()));
            Assert.Empty(PathBoolean.DoBoolean(PathBoolean.ClipType.Difference, new List<DSegment2D>(), Square(0, 0, 10)));
        }

        [Fact]
        public void CleanupJoinsNearEndsIntoAShapeAndDropsAShortSegment()
        {
            using (FormMain main = new FormMain())
            {
                // The progress window needs an open window to hang from.
                main.Show();
                ArtTSDataBase db = main.DataBase;
                // Two halves of a square whose ends are 0.004 apart, within the clean-up
                // tolerance, and a line far from both.
                var first = new OpenContour(new List<DSegment2D> { new DLine2D(0, 0, 10, 0), new DLine2D(10, 0, 10, 10) }) { Layer = "CUT" };
                var second = new OpenContour(new List<DSegment2D> { new DLine2D(10, 10.004, 0, 10), new DLine2D(0, 10, 0, 0.004) }) { Layer = "CUT" };
                var apart = new OpenContour(new List<DSegment2D> { new DLine2D(50, 0, 60, 0) }) { Layer = "CUT" };
                db.Add(first);
                db.Add(second);
                db.Add(apart);

                IList<Entity> result = CleanupTool.OpenContourJoining(db, new List<OpenContour> { first, second, apart });

                ClosedShape joined = Assert.Single(result.OfType<ClosedShape>());
                Assert.Same(apart, Assert.Single(result.OfType<OpenContour>()));
                Assert.Equal(4, joined.RawSegments.Count);
                Assert.Equal("CUT", joined.Layer);
                Assert.Equal(new Entity[] { joined, apart }.OrderBy(e => e.EntityID), db.OrderBy(e => e.EntityID));
                // Closing the window the progress window hangs from ends its thread too.
                main.Close();
            }

            // A segment shorter than the limit goes; its neighbours meet at its middle.
            List<DSegment2D> path = Square(0, 0, 10);
            path[1] = new DLine2D(10, 0.05, 10, 10);
            path.Insert(1, new DLine2D(10, 0, 10, 0.05));

            IList<DSegment2D> cleaned = CleanupTool.RemoveSmallSegments(path, 0.1);

            Assert.Equal(4, cleaned.Count);
            AssertClosed(cleaned);
            AssertAt(cleaned[0].P2, 10, 0.025);
            Assert.Equal(5, path.Count);
        }

        [Fact]
        public void EngravingIsSplitIntoRunsWhereItsSegmentsDoNotMeet()
        {
            var segments = new List<DSegment2D> { new DLine2D(0, 0, 10, 0), new DLine2D(10, 0, 10, 10), new DLine2D(20, 20, 30, 20) };
            var engraving = new Engraving(segments, new[] { SegmentType.Leadin, SegmentType.Ordinary, SegmentType.Ordinary });

            IList<IList<SegmentInfo>> runs = ControllerTools.GetToolpathData(engraving, 6);

            Assert.Equal(new[] { 2, 1 }, runs.Select(r => r.Count));
            Assert.Equal(SegmentType.LeadIn, runs[0][0].SegmentType);
            // Each entry keeps its place in the whole engraving.
            Assert.Equal(2, runs[1][0].SegmentIndex);
        }

        [Fact]
        public void RailCutTemplateIsFoundByNameAndRefusedWithoutATool()
        {
            string dir = Path.Combine(Path.GetTempPath(), "DataToolsTests" + Guid.NewGuid().ToString("N"));
            string oldDir = SettingsData.Properties.Settings.Default.ToolShopDir;
            Directory.CreateDirectory(dir);
            try
            {
                SettingsData.Properties.Settings.Default.ToolShopDir = dir;
                var nesting = new SearchStrategy { ByTemplateOrLayer = ToolpathByOptions.ByTemplate, RailCutToolpathingStrategyName = " RAIL " };
                Assert.Null(StrategyMethods.GetRailCutTemplate(nesting, "MDF", 18, null, null));

                nesting.HasRailCut = true;
                Assert.Throws<ApplicationException>(() => StrategyMethods.GetRailCutTemplate(nesting, "MDF", 18, null, null));

                var rail = new ToolpathingStrategy { MainTool = Tool() };
                AllTemplates.LoadToolpathingTemplates().Templates["RAIL"] = rail;
                Assert.Same(rail, StrategyMethods.GetRailCutTemplate(nesting, "MDF", 18, null, null));

                AllTemplates.LoadToolpathingTemplates().Templates["RAIL"] = new ToolpathingStrategy();
                Assert.Throws<ApplicationException>(() => StrategyMethods.GetRailCutTemplate(nesting, "MDF", 18, null, null));
            }
            finally
            {
                SettingsData.Properties.Settings.Default.ToolShopDir = oldDir;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void NestingTemplatesAreSavedAndReadBackFromTheirFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "DataToolsTests" + Guid.NewGuid().ToString("N"));
            string oldDir = SettingsData.Properties.Settings.Default.ToolShopDir;
            Directory.CreateDirectory(dir);
            try
            {
                SettingsData.Properties.Settings.Default.ToolShopDir = dir;
                // None saved yet: none, and a new current strategy.
                Assert.Empty(AllTemplates.LoadNestingTemplates().Strategies);

                var map = new NestingStrategyMap();
                var sheets = new SearchStrategy { Gap = 8, MultiSheetNesting = true };
                sheets.SetInternalFields(RailCutDirection.UpLeft, 8, 150, 2.5, 4, ToolpathByOptions.ByTemplate, "RAIL", "RAILCUT");
                sheets.HasRailCut = true;
                map.Strategies.Add("SHEETS", sheets);
                map.Strategies.Add("PLAIN", new SearchStrategy());
                map.CurrentStrategy = new SearchStrategy(sheets) { Gap = 3 };
                AllTemplates.SaveNestingTemplates(map);

                NestingStrategyMap read = AllTemplates.LoadNestingTemplates();

                Assert.Equal(new[] { "PLAIN", "SHEETS" }, read.Strategies.Keys.OrderBy(k => k));
                SearchStrategy back = read.Strategies["SHEETS"];
                Assert.True(back.HasRailCut);
                Assert.True(back.MultiSheetNesting);
                Assert.Equal(RailCutDirection.UpLeft, back.RailCutDirection);
                Assert.Equal(ToolpathByOptions.ByTemplate, back.ByTemplateOrLayer);
                Assert.Equal("RAIL", back.RailCutToolpathingStrategyName);
                Assert.Equal("RAILCUT", back.RailCutLayerName);
                Assert.Equal(150, back.MinRemnantWidth);
                Assert.Equal(2.5, back.PartClearance);
                Assert.Equal(4, back.OvercutDistance);
                Assert.Equal(8, back.Gap);
                Assert.Equal(3, read.CurrentStrategy.Gap);
            }
            finally
            {
                SettingsData.Properties.Settings.Default.ToolShopDir = oldDir;
                Directory.Delete(dir, true);
            }
        }
    }
}
