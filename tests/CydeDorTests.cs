using System;
using System.Collections.Generic;
using System.Linq;
using ArtCollections;
using ArtToolPath;
using CydeDor;
using CydeDor.Optimizations;
using CydeDor.PathIntersection;
using CydeDor.ParametricShapes;
using RalbeTec;
using Xunit;

namespace Tests
{
    public class CydeDorTests
    {
        private static List<DSegment2D> Square(double x0, double y0, double size)
        {
            // Counterclockwise.
            return new List<DSegment2D>
            {
                new DLine2D(x0, y0, x0 + size, y0),
                new DLine2D(x0 + size, y0, x0 + size, y0 + size),
                new DLine2D(x0 + size, y0 + size, x0, y0 + size),
                new DLine2D(x0, y0 + size, x0, y0),
            };
        }

        private static void AssertClosed(IList<DSegment2D> path, double tolerance)
        {
            for (int i = 0; i < path.Count; i++)
            {
                DPoint2D end = path[i].P2;
                DPoint2D next = path[(i + 1) % path.Count].P1;
                Assert.True(DPoint2D.Distance(end, next) < tolerance, "gap after segment " + i + ": " + end + " / " + next);
            }
        }

        private static void AssertBounds(Bounds b, double xmin, double ymin, double xmax, double ymax, int digits)
        {
            Assert.Equal(xmin, b.XMin, digits);
            Assert.Equal(ymin, b.YMin, digits);
            Assert.Equal(xmax, b.XMax, digits);
            Assert.Equal(ymax, b.YMax, digits);
        }

        [Fact]
        public void OpenPathIsOffsetToTheChosenSide()
        {
            var line = new List<DSegment2D> { new DLine2D(0, 0, 10, 0) };

            var left = SegmentPath.CreatePathWorker3(2, null, false, true, PathOffset.Left, 0.01, DSegment2D.Duplicate(line), false, true);
            var right = SegmentPath.CreatePathWorker3(2, null, false, true, PathOffset.Right, 0.01, DSegment2D.Duplicate(line), false, true);
            var centre = SegmentPath.CreatePathWorker3(2, null, false, true, PathOffset.None, 0.01, DSegment2D.Duplicate(line), false, true);

            // Half the cut width to the left (+Y) or right (-Y) of the direction of travel.
            Assert.All(left.Routes.SelectMany(r => r), s => { Assert.Equal(1, s.P1.Y, 6); Assert.Equal(1, s.P2.Y, 6); });
            Assert.All(right.Routes.SelectMany(r => r), s => { Assert.Equal(-1, s.P1.Y, 6); Assert.Equal(-1, s.P2.Y, 6); });
            Assert.NotEmpty(left.Routes);
            Assert.NotEmpty(right.Routes);
            // The right offset keeps the original direction.
            Assert.True(right.Routes[0][0].P1.X < right.Routes[0].Last().P2.X);
            // No offset: the path itself.
            Assert.Equal(new DPoint2D(0, 0), centre.Routes.Single().Single().P1);
            Assert.Equal(new DPoint2D(10, 0), centre.Routes.Single().Single().P2);
            // Inside is the left of the path, Outside its right.
            Assert.Equal(PathOffset.Left, PathOffset.Inside);
            Assert.Equal(PathOffset.Right, PathOffset.Outside);
        }

        [Fact]
        public void ShortFirstSegmentOfAnOpenPathIsFoldedIntoTheNext()
        {
            var path = new List<DSegment2D>
            {
                new DLine2D(0, 0, 0.0001, 0),
                new DLine2D(0.0001, 0, 10, 0),
                new DLine2D(10, 0, 10, 10),
            };

            var route = SegmentPath.CreatePathWorker3(2, null, false, true, PathOffset.Centre, 0.01, path, false, true).Routes.Single();

            // The short piece is merged into the second line; the last line keeps its end.
            Assert.Equal(2, route.Count);
            Assert.Equal(new DPoint2D(0, 0), route[0].P1);
            Assert.Equal(new DPoint2D(10, 0), route[0].P2);
            Assert.Equal(new DPoint2D(10, 10), route[1].P2);
        }

        [Fact]
        public void ClosedPathIsOffsetOutwardOrInward()
        {
            var outward = SegmentPath.CreatePathWorker3(2, null, false, true, PathOffset.Centre, 0.01, Square(0, 0, 10), true, false);
            var inward = SegmentPath.CreatePathWorker3(2, null, false, true, PathOffset.Centre, 0.01, Square(0, 0, 10), false, false);

            var o = outward.Routes.Single();
            var i = inward.Routes.Single();
            AssertClosed(o, 1e-6);
            AssertClosed(i, 1e-6);
            // Outward, the corners are rounded with arcs of the offset radius.
            AssertBounds(Bounds.GetBounds(o), -1, -1, 11, 11, 6);
            Assert.Equal(4, o.OfType<DArc2D>().Count());
            Assert.Equal(144 - 4 + Math.PI, Math.Abs(DSegment2D.Area(o)), 6);
            // Inward, the corners stay sharp.
            AssertBounds(Bounds.GetBounds(i), 1, 1, 9, 9, 6);
            Assert.Equal(64, Math.Abs(DSegment2D.Area(i)), 6);
        }

        [Fact]
        public void KnifeSpursAtBluntCornersAreLiftedAtBothEnds()
        {
            var path = Square(0, 0, 10);
            IList<SegmentPath.SegmentLiftRange> lifts;

            SegmentPath.AddSharpKnifeInsideAndOutsideCorners2(path, null, true, false, 1, 1, 30, 0.01, true, false, out lifts);

            // The four sides and a spur of length 1 on each side of each corner. Every spur is
            // lifted where it starts and where it ends: a lift straddles the end of a segment.
            Assert.Equal(12, path.Count);
            var spurs = Enumerable.Range(0, 12).Where(i => Math.Abs(CydeDor.Methods.Length2D(path[i]) - 1) < 1e-9);
            Assert.Equal(spurs.SelectMany(i => new[] { (i + 11) % 12, i }).OrderBy(i => i), lifts.Select(l => l.StartSegment).OrderBy(i => i));
            Assert.All(lifts, l => Assert.Equal(CydeDor.Methods.Length2D(path[l.StartSegment]), l.StartPosition + l.Length / 2, 9));
        }

        [Fact]
        public void LinesArcsAndCirclesIntersect()
        {
            var crossing = Intersections.Intersect(new DLine2D(0, 0, 10, 10), new DLine2D(0, 10, 10, 0));
            Assert.Equal(5, crossing.Single().X, 9);
            Assert.Equal(5, crossing.Single().Y, 9);
            Assert.Empty(Intersections.Intersect(new DLine2D(0, 0, 10, 0), new DLine2D(0, 1, 10, 1)));
            // Lines that would cross beyond their ends do not intersect.
            Assert.Empty(Intersections.Intersect(new DLine2D(0, 0, 1, 1), new DLine2D(0, 10, 10, 0)));

            // The upper half circle of radius 5 meets y = 3 at x = -4 and x = 4.
            var arc = new DArc2D(new DPoint2D(0, 0), 5, 0, Math.PI, true);
            var onArc = Intersections.Intersect(arc, new DLine2D(-10, 3, 10, 3)).OrderBy(p => p.X).ToList();
            Assert.Equal(2, onArc.Count);
            Assert.Equal(-4, onArc[0].X, 6);
            Assert.Equal(4, onArc[1].X, 6);
            Assert.Equal(3, onArc[0].Y, 6);
            // The lower half of that circle is not part of the arc.
            Assert.Empty(Intersections.Intersect(arc, new DLine2D(-10, -3, 10, -3)));

            var circles = Intersections.Intersect(new DCircle2D(0, 0, 5), new DCircle2D(8, 0, 5)).OrderBy(p => p.Y).ToList();
            Assert.Equal(2, circles.Count);
            Assert.Equal(4, circles[0].X, 6);
            Assert.Equal(-3, circles[0].Y, 6);
            Assert.Equal(3, circles[1].Y, 6);

            var circleLine = Intersections.Intersect(new DCircle2D(0, 0, 5), new DLine2D(-10, 0, 10, 0)).OrderBy(p => p.X).ToList();
            Assert.Equal(new[] { -5.0, 5.0 }, circleLine.Select(p => Math.Round(p.X, 6)));
        }

        [Fact]
        public void ArcThroughThreePoints()
        {
            // Over the top from (0,0) through (5,5) to (10,0): a clockwise half circle.
            var arc = new DArc2D(new DPoint2D(0, 0), new DPoint2D(5, 5), new DPoint2D(10, 0));
            Assert.Equal(5, arc.Centre.X, 9);
            Assert.Equal(0, arc.Centre.Y, 9);
            Assert.Equal(5, arc.Radius, 9);
            Assert.Equal(-1, arc.Bulge, 9);
            Assert.Equal(-1, DArc2D.Get3PointBulge(new DPoint2D(0, 0), new DPoint2D(5, 5), new DPoint2D(10, 0)), 9);
            // Below the chord it turns counterclockwise; on the chord it is flat.
            Assert.Equal(1, DArc2D.Get3PointBulge(new DPoint2D(0, 0), new DPoint2D(5, -5), new DPoint2D(10, 0)), 9);
            Assert.Equal(0, DArc2D.Get3PointBulge(new DPoint2D(0, 0), new DPoint2D(5, 0), new DPoint2D(10, 0)), 9);
        }

        [Fact]
        public void FilletThatUsesUpTheWholeNextLineEndsAtItsFarEnd()
        {
            // A right angle whose second leg is exactly the tangent distance of a radius 2 fillet.
            double leg = 2 * Math.Tan(Math.PI / 4);
            var path = new List<DSegment2D> { new DLine2D(0, 0, 10, 0), new DLine2D(10, 0, 10, leg) };

            Assert.True(Chamfer.RoundIntersection(path, 0, 2, 1e-6));

            DArc2D fillet = Assert.IsType<DArc2D>(path.Last());
            Assert.Equal(2, fillet.Radius, 9);
            Assert.Equal(10, fillet.P2.X, 9);
            Assert.Equal(leg, fillet.P2.Y, 9);
            Assert.Equal(path[0].P2, fillet.P1);
        }

        [Fact]
        public void PolarSnapRoundsTheAngleAtTheOrigin()
        {
            // (4,5) lies 5 away from (1,1) at 53.13 degrees; steps of 15 degrees give 60.
            var snapped = DPoint2D.SnapToPolarCoordinates(new DPoint2D(1, 1), new DPoint2D(4, 5), 15);
            Assert.Equal(1 + 5 * Math.Cos(Math.PI / 3), snapped.X, 9);
            Assert.Equal(1 + 5 * Math.Sin(Math.PI / 3), snapped.Y, 9);
        }

        [Fact]
        public void BoundsIncludeTheBulgeOfArcs()
        {
            var path = new List<DSegment2D>
            {
                new DLine3D(0, 0, -2, 10, 0, 3),
                new DArc2D(new DPoint2D(10, 0), new DPoint2D(0, 0), 1),
            };
            // The half circle from (10,0) back to (0,0) counterclockwise reaches y = 5.
            var b = Bounds.GetBounds(path);
            AssertBounds(b, 0, 0, 10, 5, 9);
            Assert.Equal(-2, b.ZMin, 9);
            Assert.Equal(3, b.ZMax, 9);
        }

        [Fact]
        public void NestedShapesFormAnInsideOutsideTree()
        {
            var outer = Square(0, 0, 100);
            var hole = Square(10, 10, 80);
            var island = Square(20, 20, 60);
            var islandHole = Square(30, 30, 10);
            var apart = Square(200, 0, 10);
            var input = new List<IList<DSegment2D>> { island, apart, islandHole, outer, hole };

            var sorted = TreeCalculations.HierarchySortRoutes(input);

            // Two levels per tree: each outline with the holes directly inside it; the island in
            // the hole starts a tree of its own, listed after the top-level outlines.
            Assert.Equal(3, sorted.Count);
            Assert.Same(apart, sorted[0].Value1);
            Assert.Empty(sorted[0].Value2);
            Assert.Same(outer, sorted[1].Value1);
            Assert.Same(hole, sorted[1].Value2.Single());
            Assert.Same(island, sorted[2].Value1);
            Assert.Same(islandHole, sorted[2].Value2.Single());
        }

        [Fact]
        public void TreeFlattensDepthFirstOrBreadthFirst()
        {
            // a holds b holds c holds d; e stands alone. Flatten(1) makes every node a tree.
            Comparison<string> nesting = (x, y) => x.Length > y.Length && x.EndsWith(y) ? 1 : y.Length > x.Length && y.EndsWith(x) ? -1 : 0;
            var values = new List<string> { "c", "bc", "abc", "e" };

            var depth = Tree<string>.HierarchySort(values, nesting);
            Assert.Equal(new[] { "abc", "e" }, depth.RootSiblings.Select(n => n.Value));
            Assert.Equal("abc", depth.Root.Value);
            Assert.Equal("c", depth.Root.Children.Single().Children.Single().Value);
            depth.Flatten(1);
            Assert.Equal(new[] { "abc", "bc", "c", "e" }, depth.RootSiblings.Select(n => n.Value));

            var breadth = Tree<string>.HierarchySort(new List<string> { "c", "bc", "abc", "xe", "e" }, nesting);
            breadth.EnumerationTransversalType = TreeTransversalType.BreathFirst;
            breadth.Flatten(1);
            Assert.Equal(new[] { "abc", "xe", "bc", "e", "c" }, breadth.RootSiblings.Select(n => n.Value));
            Assert.All(breadth.RootSiblings, n => Assert.Empty(n.Children));
        }

        public static IEnumerable<object[]> Shapes()
        {
            yield return new object[] { new ParaRectangle(10, 4), 4, 40.0 };
            yield return new object[] { new ParaEllipse(10, 10), 3, Math.PI * 25 };
            yield return new object[] { new ParaEllipse(10, 4), 300, Math.PI * 10 };
            yield return new object[] { new ParaPolygon(10, 10), 6, 6 * 25 * Math.Sin(Math.PI / 3) / 2 };
            // Five points: ten triangles between the outer radius 5 and the inner radius 2.5.
            yield return new object[] { new ParaStar(10, 10), 10, 10 * 5 * 2.5 * Math.Sin(Math.PI / 5) / 2 };
            yield return new object[] { new ParaGear(10, 10), 40, double.NaN };
            // Corners of radius 1: four quarter circles replace the corner squares.
            yield return new object[] { new ParaRoundedRectangle(10, 4), 8, 40 - 4 + Math.PI };
        }

        [Theory]
        [MemberData(nameof(Shapes))]
        public void ParametricShapeOutlineAndItsNineReferencePoints(ParametricShape shape, int count, double area)
        {
            var outline = shape.GetShape();
            Assert.Equal(count, outline.Count);
            AssertClosed(outline, 1e-6);
            if (!double.IsNaN(area))
                Assert.Equal(area, Math.Abs(DSegment2D.Area(outline)), shape is ParaEllipse && count == 300 ? 1 : 6);
            // The default reference is the lower left corner of the box at (X, Y); the outline
            // lies in the box, centred across it.
            double w = shape.Width, h = shape.Height;
            var lowerLeft = Bounds.GetBounds(outline);
            Assert.InRange(lowerLeft.XMin, -1e-6, w / 2);
            Assert.InRange(lowerLeft.XMax, w / 2, w + 1e-6);
            Assert.InRange(lowerLeft.YMin, -1e-6, h / 2);
            Assert.InRange(lowerLeft.YMax, h / 2, h + 1e-6);
            Assert.Equal(w / 2, (lowerLeft.XMin + lowerLeft.XMax) / 2, 1);
            var fromLowerLeft = shape.GenerateSegments(ReferenceLocation.BL);

            shape.X = 100;
            shape.Y = 50;
            foreach (ReferenceLocation location in new[] { ReferenceLocation.TL, ReferenceLocation.TC, ReferenceLocation.TR,
                ReferenceLocation.CL, ReferenceLocation.CC, ReferenceLocation.CR,
                ReferenceLocation.BL, ReferenceLocation.BC, ReferenceLocation.BR })
            {
                // (X, Y) is the chosen one of the nine points of the box: the outline moves by
                // that point's place in the box.
                DPoint2D fraction = ParametricShape.GetRefOffset(location);
                var segments = shape.GenerateSegments(location);
                for (int i = 0; i < segments.Count; i++)
                {
                    Assert.Equal(fromLowerLeft[i].P1.X + 100 - fraction.X * w, segments[i].P1.X, 6);
                    Assert.Equal(fromLowerLeft[i].P1.Y + 50 - fraction.Y * h, segments[i].P1.Y, 6);
                }
                shape.Ref = location;
                Assert.Equal(100 - fraction.X * w, shape.Bounds.XMin, 6);
                Assert.Equal(50 - fraction.Y * h, shape.Bounds.YMin, 6);
            }
            // The long names are the same nine points.
            Assert.Equal(new DPoint2D(0, 1), ParametricShape.GetRefOffset(ReferenceLocation.TopLeft));
            Assert.Equal(new DPoint2D(0.5, 0.5), ParametricShape.GetRefOffset(ReferenceLocation.Center));
            Assert.Equal(new DPoint2D(1, 0), ParametricShape.GetRefOffset(ReferenceLocation.LowerRight));
            Assert.Equal(new DPoint2D(1, 0.5), ParametricShape.GetRefOffset(ReferenceLocation.MiddleRight));
        }

        [Fact]
        public void ShapeTakesOverTheSizeOfAnotherAndMirrorsOnNegativeScale()
        {
            var rect = new ParaRectangle(10, 4) { X = 3, Y = 2 };
            var copy = new ParaRoundedRectangle(rect);
            Assert.Equal(10, copy.Width);
            Assert.Equal(4, copy.Height);
            Assert.Equal(3, copy.X);

            // A negative factor mirrors the box about its reference side: a right reference moves it right,
            // a left one left.
            rect.Ref = ReferenceLocation.TopRight;
            rect.Scale(-1, 1);
            Assert.Equal(13, rect.X, 9);
            rect.Ref = ReferenceLocation.LowerLeft;
            rect.Scale(-2, -1);
            Assert.Equal(-7, rect.X, 9);
            Assert.Equal(20, rect.Width, 9);
        }

        [Fact]
        public void ShapeMirrorsBelowItsBottomReferenceOnNegativeScale()
        {
            // The shape tool fixes the lower left corner when the upper right one is dragged past it.
            var rect = new ParaRectangle(10, 4) { Ref = ReferenceLocation.LowerLeft };
            rect.Scale(1, -1);
            Assert.Equal(-4, rect.Bounds.YMin, 9);
            Assert.Equal(0, rect.Bounds.YMax, 9);
        }

        [Fact]
        public void GearMirrorsBelowItsBottomReferenceOnNegativeScale()
        {
            var gear = new ParaGear(10, 10) { Ref = ReferenceLocation.LowerLeft };
            gear.Scale(-1, -1);
            Assert.Equal(-10, gear.Bounds.YMin, 9);
            Assert.Equal(0, gear.Bounds.YMax, 9);
        }

        [Fact]
        public void StarMirrorsAboutItsRightReferenceOnNegativeScale()
        {
            // As the rectangle above: a right reference moves the star right.
            var star = new ParaStar(10, 10) { X = 3, Y = 2, Ref = ReferenceLocation.TopRight };
            star.Scale(-1, -1);
            Assert.Equal(13, star.X, 9);
        }

        [Fact]
        public void StarMirrorsBelowItsBottomReferenceOnNegativeScale()
        {
            // The shape tool fixes the lower left corner when the upper right one is dragged: a drag
            // past it down and left puts the star below and left of that corner.
            var star = new ParaStar(10, 10) { Ref = ReferenceLocation.LowerLeft };
            star.Scale(-1, -1);
            Assert.Equal(-10, star.Bounds.YMin, 9);
            Assert.Equal(0, star.Bounds.YMax, 9);
        }

        [Fact]
        public void ShapeIsRebuiltForAnotherReferenceAndForCornerMatching()
        {
            var shape = new ParaRoundedRectangle(20, 10);
            Assert.Equal(0, Bounds.GetBounds(shape.GetShape()).XMin, 9);
            Assert.Equal(0, Bounds.GetBounds(shape.GetShape(ReferenceLocation.TR)).XMax, 9);

            // Turning matching corners back on gives every corner the top left radius again.
            shape.MatchingCorners = false;
            shape.TopRightRadius = 1;
            Assert.Contains(shape.GetShape().OfType<DArc2D>(), a => Math.Abs(a.Radius - 1) < 1e-9);
            shape.MatchingCorners = true;
            Assert.All(shape.GetShape().OfType<DArc2D>(), a => Assert.Equal(2.5, a.Radius, 9));
        }

        [Fact]
        public void AreaOfAPathCountsItsArcs()
        {
            // A half disc of radius 1: a half circle and its diameter.
            var halfDisc = new List<DSegment2D> { new DArc2D(new DPoint2D(1, 0), new DPoint2D(-1, 0), 1), new DLine2D(-1, 0, 1, 0) };
            Assert.Equal(Math.PI / 2, Methods.Area(halfDisc), 9);
            Assert.Equal(DSegment2D.Area(halfDisc), Methods.AreaLineIntegral(halfDisc), 9);
        }

        [Fact]
        public void SpiralLeadOutLeavesTheContourAtTheAngle()
        {
            var square = Square(0, 0, 100);
            var start = new DPoint2D(50, 0);

            var leadOut = SpiralPath.AngledShiftedPath(square, Math.PI / 4, start, 0, 50, 5, 0.01, false, false);
            var leadIn = SpiralPath.AngledShiftedPath(square, Math.PI / 4, start, 0, 50, 5, 0.01, false, true);
            var reversed = SpiralPath.AngledShiftedPath(square, Math.PI / 4, start, 0, 50, 5, 0.01, true, false);

            // The lead-out leaves the start point forward along the contour and 45 degrees into
            // it; the lead-in arrives at the start point the same way; reversed, it goes backward.
            double side = 5 * Math.Sqrt(0.5);
            Assert.Equal(start, leadOut[0].P1);
            Assert.Equal(5, Methods.Length2D(leadOut), 9);
            Assert.Equal(50 + side, leadOut.Last().P2.X, 9);
            Assert.Equal(side, leadOut.Last().P2.Y, 9);
            Assert.Equal(start, leadIn.Last().P2);
            Assert.Equal(50 - side, leadIn[0].P1.X, 9);
            Assert.Equal(side, leadIn[0].P1.Y, 9);
            Assert.Equal(50 - side, reversed.Last().P2.X, 9);
            Assert.Equal(side, reversed.Last().P2.Y, 9);
        }

        [Fact]
        public void PathIntersectionEngineFindsAndCutsOutLoops()
        {
            // The path crosses itself at (5,0): first on its first segment, again on its fourth.
            var path = new List<DLine2D>
            {
                new DLine2D(0, 0, 10, 0), new DLine2D(10, 0, 10, 5), new DLine2D(10, 5, 5, 5),
                new DLine2D(5, 5, 5, -5), new DLine2D(5, -5, 8, -5),
            };
            double loopLength = 0;
            Assert.False(PathIntersectionEngine.RemoveFirstIntersectionAroundSegmentIndex2D(path, 2, loop => { loopLength = Methods.Length2D(loop.Cast<DSegment2D>()); return false; }));
            Assert.Equal(20, loopLength, 9);
            Assert.Equal(5, path.Count);

            Assert.True(PathIntersectionEngine.RemoveFirstIntersectionAroundSegmentIndex2D(path, 2));
            Assert.Equal(3, path.Count);
            Assert.Equal(new DPoint2D(5, 0), path[0].P2);
            Assert.Equal(new DPoint2D(5, 0), path[1].P1);
            Assert.Equal(new DPoint2D(8, -5), path[2].P2);
            Assert.False(PathIntersectionEngine.RemoveFirstIntersectionAroundSegmentIndex2D(path, 1));

            // Of two crossings, the one nearest the start of both paths together is found.
            var line = new List<DLine2D> { new DLine2D(0, 0, 10, 0) };
            var hat = new List<DLine2D> { new DLine2D(2, -1, 2, 1), new DLine2D(2, 1, 8, 1), new DLine2D(8, 1, 8, -1) };
            int index1, index2;
            double position1, position2;
            Assert.True(PathIntersectionEngine.FindFirstIntersection2D(line, hat, out index1, out position1, out index2, out position2));
            Assert.Equal(0, index1);
            Assert.Equal(2, position1, 9);
            Assert.Equal(0, index2);
            Assert.Equal(1, position2, 9);
        }

        [Fact]
        public void BulgeLimitsKeepArcsWithinToleranceOfAPoint()
        {
            var start = new DPoint2D(0, 0);
            var end = new DPoint2D(10, 0);

            // The half circle below the chord passes (5,-5); moving the point by the tolerance
            // along the radius gives the limits.
            var range = DSegment2D.CalculateBulgeLimits(start, end, new DPoint2D(5, -5), 0.5);
            Assert.False(range.CrossesInfinity);
            Assert.True(range.Minimum < 1 && range.Maximum > 1);
            Assert.Equal(DArc2D.Get3PointBulge(start, new DPoint2D(5, -4.5), end), range.Minimum, 9);
            Assert.Equal(DArc2D.Get3PointBulge(start, new DPoint2D(5, -5.5), end), range.Maximum, 9);
            foreach (double bulge in new[] { range.Minimum, range.Maximum })
            {
                var arc = new DArc2D(start, end, bulge);
                Assert.Equal(0.5, Math.Abs(DPoint2D.Distance(arc.Centre, new DPoint2D(5, -5)) - arc.Radius), 9);
            }

            // A point near the chord allows arcs to both sides of it.
            var flat = DSegment2D.CalculateBulgeLimits(start, end, new DPoint2D(5, 0.1), 0.5);
            Assert.True(flat.Minimum < 0 && flat.Maximum > 0);

            // A point on the line beyond the end is reached only by arcs of nearly a full turn.
            var beyond = DSegment2D.CalculateBulgeLimits(start, end, new DPoint2D(15, 0), 0.5);
            Assert.True(beyond.CrossesInfinity);
            Assert.True(beyond.Minimum > 0 && beyond.Maximum < 0);

            // Within tolerance of an end every arc qualifies.
            var full = DSegment2D.CalculateBulgeLimits(start, end, new DPoint2D(10.2, 0), 0.5);
            Assert.Equal(CyclicRange.Full.Minimum, full.Minimum);
            Assert.True(full.CrossesInfinity);
        }

        [Fact]
        public void MinBoundingCircleEnclosesAllPoints()
        {
            // An obtuse triangle: the circle on its longest side.
            var obtuse = new List<Vector2D> { new Vector2D(0, 0), new Vector2D(10, 0), new Vector2D(5, 1) };
            var c1 = Enclosures.MinBoundingCircle2D(obtuse, Enclosures.MinBoundsOptimization.None);
            Assert.Equal(5, c1.Centre.X, 9);
            Assert.Equal(0, c1.Centre.Y, 9);
            Assert.Equal(5, c1.Radius, 9);

            // Points on a circle with one inside: that circle.
            var ring = Enumerable.Range(0, 7).Select(i => new Vector2D(3 + 2 * Math.Cos(i), 4 + 2 * Math.Sin(i))).ToList();
            ring.Insert(2, new Vector2D(3.5, 4));
            var c2 = Enclosures.MinBoundingCircle2D(ring, Enclosures.MinBoundsOptimization.NearCircle);
            Assert.Equal(3, c2.Centre.X, 9);
            Assert.Equal(4, c2.Centre.Y, 9);
            Assert.Equal(2, c2.Radius, 9);

            // Larger than the tolerance: no circle.
            Assert.Null(Enclosures.MinBoundingCircle2D(obtuse, Enclosures.MinBoundsOptimization.None, 4.9));
            Assert.Equal(0, Enclosures.MinBoundingCircle2D(new List<Vector2D> { new Vector2D(1, 1) }, Enclosures.MinBoundsOptimization.None).Radius);
        }
    }
}
