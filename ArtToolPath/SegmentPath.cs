/*
 * Turns 2D outlines made of lines and arcs into cutter toolpaths offset by half the cut width,
 * either for one shape (CreatePathWorker2/3) or for an outer boundary with holes
 * (InnerOuterToolpaths and its wrappers). The usual order is: CleanupShape tidies the outline, the
 * orientation is fixed by swapping, onePieceToolpath offsets every segment and joins the corners,
 * RemoveOutsideElements splits crossings and drops segments on the wrong side, and a DirectedNet2D
 * pass keeps one consistent loop. directedGraph2 and JoinSegmentsTogether then cut the result into
 * routes. For knife tools, AddSharpKnifeInsideAndOutsideCorners2 adds spurs or trims at corners
 * and reports the lift ranges. Many steps move the end points of shared segment objects in place,
 * so the order of calls matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CydeDor;
using DataTools;
using Methods = CydeDor.Methods;

namespace ArtToolPath
{
    /// <summary>
    /// Result of a path build. Instances are produced only by GetDrillPath and the CreatePathWorker
    /// methods; all the geometry lives in static methods.
    /// </summary>
    public class SegmentPath
    {

        /// <summary>
        /// One inner list per continuous route, in cutting order. Stays null until a builder
        /// assigns it.
        /// </summary>
        public IList<IList<DSegment2D>> Routes = null;
        /// <summary>
        /// When CreatePathWorker2 fills it, it has one flag per entry of Routes, in the same order:
        /// false for routes of the forward pass and true for the routes of the reversed pass that
        /// follow them.
        /// </summary>
        public IList<bool> Reverse = null; // only settable when V-Cut, defines if a route must be reversed when executed.

        /// <summary>
        /// Compute the toolpath parameters (offsets, addition of straight interposition segments, etc..)
        /// for an inner shape that must be cut.
        /// </summary>
        /// <param name="outerShape">Outside boundary that confines the area where the toolpath must be built.</param>
        /// <param name="innerShapes">One or more closed shapes internal to the out boundaty to be excluded from the toolpath.</param>
        /// <param name="cutWidth">Width of the knife used</param>
        /// <param name="tolerance">Gaps and overlaps bellow this doesn't count as such.</param>
        /// <param name="isReverseDirection">True to produce the external-cut artworks</param>
        /// <returns></returns>
        public static IList<IList<DSegment2D>> RemainingAreas(
            IList<DSegment2D> outerShape, IList<IList<DSegment2D>> innerShapes,
            double cutWidth, double tolerance, bool isReverseDirection)
        {
            // Sharp corners are off and no extension is passed, so every corner of the result is
            // rounded.
            IList<IList<DSegment2D>> ret = InnerOuterToolpaths(
                outerShape, innerShapes, cutWidth, tolerance, false, null);
            // DSegment2D.Swap is the same call InnerOuterToolpaths uses after an
            // IsCounterClockwise test to flip orientation, so here it turns each returned route
            // round in place.
            if (isReverseDirection)
            {
                foreach (IList<DSegment2D> seg in ret)
                {
                    DSegment2D.Swap(seg);
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the centre toolpath of the area between an outer boundary and its holes. The
        /// outer offset and each hole offset are built and filtered on their own, merged, split
        /// where they cross, filtered against all shapes at once and rebuilt through a directed
        /// net. The result is then cut into continuous routes. An empty or null outer shape skips
        /// the cross-shape cleanup, so only the hole offsets are cut into routes.
        /// </summary>
        public static IList<IList<DSegment2D>> InnerOuterToolpaths(
            IList<DSegment2D> outerShape, IList<IList<DSegment2D>> innerShapes,
            double cutWidth, double tolerance, bool sharpCorners, double? sharpCornerLength)
        {
            // Halved the same way as in CreatePathWorker3, so both entry points read a user
            // tolerance alike. For example 0.2 becomes 0.1 here, and the cleanup epsilon below is
            // then 0.1 / 32 = 0.003125.
            tolerance /= 2;  // Half of the user-specified tolerance.
            // The shape is cleaned as a closed path, so the end of its last segment is also forced
            // onto the start of the first.
            outerShape = CleanupShape(outerShape, false, tolerance / 32);   // No duplication
            // Create a new list of inner shape, cloning the list array.
            List<IList<DSegment2D>> newInnerShapes =
                new List<IList<DSegment2D>>(); // As inner shapes are updated, they are added to this list.
            foreach (IList<DSegment2D> innerShape in innerShapes)
            {
                newInnerShapes.Add(CleanupShape(innerShape, false, tolerance / 32));
            }
            // From here on innerShapes is this local list, so later in-place removals
            // (removeFloating2d drops empty entries) never touch the caller's list.
            innerShapes = newInnerShapes;
            // The gap is the distance from the shape to the tool centre. Example: cutWidth 1 gives
            // gapSize 0.5.
            double gapSize = cutWidth / 2; // In no circumnstance the gap should be smaller than half of the cutting tool.
            // Math.Min caps the tolerance at a quarter of the cut width. With cutWidth 1 and a
            // user tolerance of 0.8: 0.8 / 2 = 0.4, then min(0.4, 0.25) = 0.25. The cleanup above
            // already ran with the uncapped 0.4.
            tolerance = Math.Min(tolerance, gapSize / 2); //Tolerance can't be less than half of the gap.

            // All external shapes must be CCW.
            if (!DSegment2D.IsCounterClockwise(outerShape)) DSegment2D.Swap(outerShape);
            // All internal shape must be CW.
            foreach (IList<DSegment2D> innerShape in innerShapes)
            {
                // Shift offsets every segment to its left. On a counterclockwise outer shape left
                // is inward, and on a clockwise hole left is away from the hole, so both offsets
                // move into the area to be cut.
                if (DSegment2D.IsCounterClockwise(innerShape)) DSegment2D.Swap(innerShape);
            }
            // Collects the small corner polygons that onePieceToolpath records for both the outer
            // and the hole offsets; removeContained2D later drops merged segments that lie deep
            // inside any of them.
            List<IList<DSegment2D>> report = new List<IList<DSegment2D>>();
            List<DSegment2D> toolpath = null;
            // Offset the outside shape by half of the tool width and round corners.
            if (outerShape != null && outerShape.Count > 0)
            {
                IList<IList<DSegment2D>> boundaries;
                // isOutsideShape is false, so removeOutsideSegments later drops offset segments
                // whose midpoint is not inside the outer shape. Corners are joined at tolerance/16
                // and the closing corner at the full tolerance.
                toolpath = onePieceToolpath(outerShape,
                    gapSize,
                    sharpCornerLength,
                    sharpCorners,
                    PathOffset.Centre,
                    false,
                    false,
                    tolerance,
                    out boundaries);

                if (boundaries != null)
                    report.AddRange(boundaries);

                // Remove those elements that fall outside it.
                RemoveOutsideElements(tolerance, outerShape, false, false,
                    gapSize, toolpath, boundaries);
                // For a closed path with reversed direction false, the net also removes negative
                // cycles and crossovers, and invertParallelChoice flips the sign
                // compareParallelPaths returns.
                recursiveRemove2D(outerShape, toolpath, tolerance, false, false, true);
            }
            // Perform the same operation on the internal shapes - for each internal shape.
            List<IList<DSegment2D>> keepinList = new List<IList<DSegment2D>>();
            // Each hole is offset, filtered against itself only and added to keepinList;
            // interactions between holes and the outer path are handled after the merge.
            if (innerShapes != null)
                foreach (IList<DSegment2D> innerShape in innerShapes)
                {
                    IList<IList<DSegment2D>> report_out;
                    // Holes pass isOutsideShape true and an eighth of the tolerance, so their
                    // inner corners are joined at tolerance/128 and the closing corner at
                    // tolerance/8.
                    List<DSegment2D> boundary = onePieceToolpath(innerShape,
                                        gapSize,
                                        sharpCornerLength,
                                        sharpCorners,
                                        PathOffset.Centre,
                                        false,
                                        true,
                                        tolerance / 8,
                                        out report_out);

                    if (report_out != null)
                        report.AddRange(report_out);
                    // Skip those shapes with all elements removed (because are too small for the current tool).
                    if (boundary == null || boundary.Count == 0) continue;

                    // Remove those elements that fall inside it.
                    RemoveOutsideElements(tolerance,
                                          innerShape, true, false,
                                          gapSize,
                                          boundary, report_out);
                    // isReversedDirection true skips the negative cycle and crossover removal in
                    // the net. A sixteenth of the tolerance keeps the small hole offsets from
                    // being merged away.
                    recursiveRemove2D(innerShape, boundary,
                                      tolerance / 16, false, true, true);

                    keepinList.Add(boundary);
                }

            // Merge the remaining areas with the original path.
            List<DSegment2D> outers = new List<DSegment2D>();
            if (toolpath != null && toolpath.Count > 0)
            {
                outers.AddRange(toolpath);
            }
            if (keepinList != null && keepinList.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift entries that have not been visited
                // yet.
                for (int ii = keepinList.Count - 1; ii >= 0; ii--)
                {
                    if (keepinList[ii].Count == 0) keepinList.RemoveAt(ii);
                }
                foreach (IList<DSegment2D> sl in keepinList)
                {
                    outers.AddRange(sl);
                }
                // Only when an outer toolpath exists, even an empty one, are the merged pieces
                // split and filtered against all shapes; otherwise the hole offsets go straight to
                // directedGraph2.
                if (toolpath != null)
                {
                    // Split at a thirty-second of the tolerance, so the offsets of a hole and of
                    // the outer boundary that cross each other become separate pieces that can be
                    // kept or dropped on their own.
                    removeIntersections(outers, tolerance / 32);
                    // Drops pieces whose midpoint is outside the outer shape or inside any hole,
                    // pieces closer than gapSize - tolerance to any shape segment, and pieces deep
                    // inside a recorded corner polygon.
                    removeContained2D(outerShape, innerShapes, outers, gapSize, tolerance, report);
                    // The final net pass settles parallel alternatives with compareRemainingPaths,
                    // which favours the shorter run whenever the loop between two runs encloses a
                    // hole.
                    removeFloating2d(outerShape, innerShapes, outers, tolerance);
                }
            }
            // Starts a new route wherever a segment begins more than tolerance/2 from where the
            // previous one ended, then glues open chains whose ends meet.
            IList<IList<DSegment2D>> islands = directedGraph2(outers, tolerance);

            // Join path segments together.
            IList<IList<DSegment2D>> joinedUpIslands = new List<IList<DSegment2D>>();
            foreach (IList<DSegment2D> island in islands)
            {
                // Segments shorter than twice the working tolerance are folded into their
                // neighbour, e.g. under 0.5 when the tolerance was capped at 0.25.
                joinedUpIslands.Add(JoinSegmentsTogether(island, tolerance * 2));
            }
            return joinedUpIslands;
        }

        /// <summary>
        /// Pairs each route from InnerOuterToolpaths with the routes nested in it, testing only the
        /// first start point of each route. A route whose start lies inside the first route of an
        /// existing pair is added to that pair. Otherwise it starts a new pair and takes over any
        /// earlier pairs without children whose first point lies inside it. Example: if hole route
        /// B comes before outer route A, B first forms its own pair; A then adopts B and that pair
        /// is removed. Only one level of nesting is kept, since pairs that already have children
        /// are never adopted.
        /// </summary>
        public static IList<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>> InnerOuterToolpathsSorted(
            IList<DSegment2D> outerShape, IList<IList<DSegment2D>> innerShapes,
            double cutWidth, double tolerance, bool sharpCorners, double? extentionLength)
        {
            List<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>> all
                = new List<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>>();
            foreach (IList<DSegment2D> tp in SegmentPath.InnerOuterToolpaths(
                outerShape, innerShapes,
                cutWidth, tolerance, sharpCorners, extentionLength))
            {
                if (tp == null || tp.Count == 0) continue;
                bool add = false;
                // A route that crosses a container boundary is placed by its first point alone.
                DPoint2D test = tp[0].P1;
                foreach (Pair<IList<DSegment2D>, IList<IList<DSegment2D>>> inAll in all)
                {
                    // The first matching pair wins; pairs are checked in the order they were
                    // created.
                    if (Methods.IsWithin2D(inAll.Value1, test))
                    {
                        add = true;
                        inAll.Value2.Add(tp);
                        break;
                    }
                }
                if (!add)
                {
                    Pair<IList<DSegment2D>, IList<IList<DSegment2D>>> newll =
                        new Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>();
                    newll.Value1 = tp;
                    newll.Value2 = new List<IList<DSegment2D>>();
                    // Walks backwards because adopted pairs are removed from all while it is being
                    // scanned.
                    for (int ii = all.Count - 1; ii >= 0; ii--)
                    {
                        // Only pairs with no children yet are adopted, and only their first route
                        // is moved into the new pair.
                        if (all[ii].Value2.Count == 0 && Methods.IsWithin2D(tp, all[ii].Value1[0].P1))
                        {
                            newll.Value2.Add(all[ii].Value1);
                            all.RemoveAt(ii);
                        }
                    }
                    all.Add(newll);
                }
            }
            return all;
        }

        /// <summary>
        /// Normalises an outline before offsetting: forces consecutive ends together, drops
        /// zero-length segments, turns very flat arcs into lines, folds away segments shorter than
        /// epsilon until nothing changes, and halves wide arcs. An empty shape comes back as it is;
        /// after the length pass, a result of one segment or none returns at once without the arc
        /// split.
        /// </summary>
        private static IList<DSegment2D> CleanupShape(IList<DSegment2D> shape,
            bool isOpenPath, double epsilon)
        {
            // Shortest segment must be above this length.
            double tooShort = epsilon;

            if ((shape = DSegment2D.Duplicate(shape)).Count == 0) return shape;
            // If consecutive segments are not joined by the same point, then force them together.
            DSegment2D prev = isOpenPath ? null : shape[shape.Count - 1];
            bool first = true;
            // Gaps are closed by moving the end of the earlier segment, never the start of the
            // later one.
            foreach (DSegment2D elem in shape)
            {
                if (first)
                {
                    first = false;
                    if (isOpenPath)
                    {
                        prev = elem;
                        continue;
                    }
                }
                // Will join consecutive segments to end up with contiguous segment chains.
                if (prev.P2 != elem.P1) prev.P2 = elem.P1;
                prev = elem;
            }

            // Remove zero-length segments.
            List<DSegment2D> newshape = new List<DSegment2D>();
            foreach (DSegment2D elem in shape)
            {
                // Equals is an exact test; nearly degenerate segments are left to the length pass
                // below.
                if (!elem.P1.Equals(elem.P2)) newshape.Add(elem);
            }
            shape = newshape;

            // Turn too-short arcs into lines.
            for (int ii = shape.Count - 1; ii >= 0; ii--)
            {
                // Chord times the absolute bulge decides flatness. Example: chord 0.01 with bulge
                // 0.2 gives 0.002, below an epsilon of 0.003125, so the arc becomes a line with
                // the same ends.
                DArc2D arc = shape[ii] as DArc2D;
                if (arc != null &&
                    Math.Abs(arc.Bulge) * DPoint2D.Distance(arc.P1, arc.P2) < epsilon)
                {
                    DLine2D line = new DLine2D(arc.P1, arc.P2);
                    shape.RemoveAt(ii);
                    shape.Insert(ii, line);
                }
            }

            // Remove too-short segments.
            bool removed;
            // Each pass may change the neighbours of other segments, so passes repeat until one
            // removes nothing.
            do
            {
                if (shape.Count <= 1) return shape;
                removed = false;
                for (int i = shape.Count - 1; i >= 0; i--)
                {
                    // Segments at least tooShort long are kept. The neighbour tests below use a
                    // strict "greater than", so a neighbour exactly tooShort long counts as too
                    // short to absorb.
                    if (Methods.Length2D(shape[i]) >= tooShort) continue;
                    int next = i + 1;
                    if (next == shape.Count) next = 0;
                    int previous = i - 1;
                    if (previous < 0) previous = shape.Count - 1;

                    // The first segment of an open path has no predecessor, so it is merged into
                    // the next one, provided that one is not too short itself.
                    if (isOpenPath && i == 0)
                    {
                        // The first segment of an open path is only removed when its successor is
                        // long enough; otherwise it stays for a later pass.
                        if (!(Methods.Length2D(shape[next]) > tooShort)) continue;
                        shape[next].P1 = shape[i].P1;
                        shape.RemoveAt(i);
                        removed = true;
                        break;
                    }
                    // Mirror case for the last segment of an open path, which is folded into its
                    // predecessor.
                    if (isOpenPath && i == shape.Count - 1)
                    {
                        if (!(Methods.Length2D(shape[previous]) > tooShort)) continue;
                        shape[previous].P2 = shape[i].P2;
                        shape.RemoveAt(i);
                        removed = true;
                        break;
                    }
                    // With two long neighbours the short piece is dropped and the gap closed on a
                    // line. If the previous segment is a line its end moves; if it is an arc, the
                    // next segment's start moves instead, so a preceding arc keeps its ends.
                    if (Methods.Length2D(shape[next]) > tooShort && Methods.Length2D(shape[previous]) > tooShort)
                    {
                        if (shape[previous] is DLine2D) shape[previous].P2 = shape[next].P1;
                        else shape[next].P1 = shape[previous].P2;
                        shape.RemoveAt(i);
                        removed = true;
                    }
                    else if (Methods.Length2D(shape[next]) + Methods.Length2D(shape[i]) < tooShort)
                    {
                        // A short segment next to another short one merges with it into one
                        // straight DLine3D while the pair stays short. Example with tooShort
                        // 0.003: lengths 0.001 and 0.0015 sum to 0.0025 and merge; the merged
                        // piece is tested again on the next pass.
                        shape[next] = new DLine3D(shape[i].P13D, shape[next].P23D);
                        shape.RemoveAt(i);
                        removed = true;
                    }
                    else if (Methods.Length2D(shape[previous]) + Methods.Length2D(shape[i]) < tooShort)
                    {
                        // Same merge with the previous segment. If neither neighbour case applies,
                        // the short segment stays.
                        shape[previous] = new DLine3D(shape[previous].P13D, shape[i].P23D);
                        shape.RemoveAt(i);
                        removed = true;
                    }
                } // foreach i
            } while (removed); // until stable.

            // Split arcs wider than 120 degrees in two.
            for (int i = 0; i < shape.Count; i++)
            {
                // Lines are skipped; only arcs are tested against the width threshold.
                DArc2D arc = shape[i] as DArc2D;
                if (arc == null) continue;
                if (Math.Abs(arc.Bulge) <= 0.5773502691896257) continue;
                DSegment2D s1, s2;
                // Splits at the arc's own midpoint, passing epsilon to the split.
                Methods.Split(arc, new DPoint3D(arc.Midpoint), out s1, out s2, epsilon);
                shape.RemoveAt(i);
                shape.Insert(i, s2);
                shape.Insert(i, s1);
                // Stepping back makes the loop test the first half again, so an arc is halved
                // repeatedly until every piece is below the threshold.
                i--;
            }
            return shape;
        }

        /// <summary>
        /// Create an approximate one piece toolpath by offsetting each segment of the shape
        /// and joining consecutive offsets at the corners.
        /// If extentionLength is passed, it is scaled by the gap size and used to extend the corners.
        /// </summary>
        private static List<DSegment2D> onePieceToolpath(IList<DSegment2D> shape,
            double gapSize, double? extentionLength, bool sharpCorners,
            PathOffset openContourOffset, bool isOpenPath,
            bool isOutsideShape,
            double tolerance,
            out IList<IList<DSegment2D>> boundaries)
        {
            // The copy returned by removeElements is what gets offset; degenerate stubs, collinear
            // runs and back-and-forth zigzags would otherwise produce corner joints of their own.
            shape = removeElements(shape, isOpenPath);
            if (extentionLength.HasValue)
            {
                // The extension is given as a multiple of the gap. Example: 1.5 with gapSize 0.5
                // becomes 0.75.
                extentionLength = extentionLength.Value * gapSize;
            }
            // Assigned before any early return, so callers always get a list, empty when there are
            // no corners to record.
            boundaries = new List<IList<DSegment2D>>();
            List<DSegment2D> toolpath = new List<DSegment2D>();
            IEnumerator<DSegment2D> it = shape.GetEnumerator();
            DSegment2D element;
            DSegment2D shifted = null;
            // Reads the first segment. An empty shape returns an empty toolpath. A zero-length
            // first segment leaves shifted null, and Shift also returns null when an arc's inside
            // radius would collapse.
            do
            {
                if (it.MoveNext()) element = it.Current;
                else return new List<DSegment2D>();
                if (element.P1 != element.P2)
                {
                    shifted = Shift(element, gapSize);
                    // An offset arc whose chord has shrunk below tolerance/128 is replaced by a
                    // line between the same points.
                    if (shifted is DArc2D && DPoint2D.Distance(shifted.P1, shifted.P2) < tolerance / 128)
                        shifted = new DLine2D(shifted.P1, shifted.P2);
                }
            } while (element == null);
            // Kept so that the closing corner can join the last offset back onto the first one.
            DSegment2D firstShifted = shifted;
            if (shifted != null) toolpath.Add(shifted);

            // Each step offsets the next segment, joins it to the previous offset with
            // computeArcAt and appends it, so the toolpath reads offset, corner pieces, offset,
            // and so on.
            while (true)
            {
                DSegment2D next = null;
                DSegment2D shiftedNext = null;
                do
                {
                    if (!it.MoveNext()) break;
                    next = it.Current;
                } while (next == null);
                if (next == null) break;
                if (next.P1 != next.P2)
                {
                    shiftedNext = Shift(next, gapSize);
                    if (shiftedNext is DArc2D && DPoint2D.Distance(shiftedNext.P1, shiftedNext.P2) < tolerance / 128)
                        shiftedNext = new DLine2D(shiftedNext.P1, shiftedNext.P2);
                }
                // An explicit extension length wins; otherwise sharpCorners asks getExtention for
                // one based on the corner angle; otherwise there is none and corners are rounded.
                double? leadExtension;
                if (extentionLength.HasValue) leadExtension = extentionLength.Value;
                else if (sharpCorners) leadExtension = getExtention(element, next, gapSize);
                else leadExtension = null;
                // A zero-length offset was not appended by the previous step. If computeArcAt
                // gives it a length by moving one of its ends, it is appended now, ahead of the
                // next offset.
                bool wasDegenerate = shifted != null && shifted.P1 == shifted.P2;
                // Inner corners are joined at a sixteenth of the tolerance passed in. computeArcAt
                // may move the end of shifted and the start of shiftedNext, and may append
                // connecting pieces.
                computeArcAt(tolerance / 16, gapSize, toolpath, element, shifted, next, shiftedNext,
                    sharpCorners, leadExtension, isOutsideShape, boundaries, shape);
                if (wasDegenerate && !ReferenceEquals(shifted, shiftedNext) && shifted.P1 != shifted.P2)
                    toolpath.Add(shifted);
                // Appended after the corner pieces, so the sequence stays in cutting order.
                if (shiftedNext != null && Methods.Length2D(shiftedNext) > 0)
                    toolpath.Add(shiftedNext);
                // The offset just appended becomes the left side of the next corner, so edits made
                // to its start at the next joint show in the toolpath.
                shifted = shiftedNext;
                element = next;
            }
            // Only closed paths get a closing corner; an open path's last offset simply ends.
            if (!isOpenPath)
            {
                DSegment2D first = shape[0];
                double? closingExtension;
                if (extentionLength.HasValue) closingExtension = extentionLength.Value;
                else if (sharpCorners) closingExtension = getExtention(element, first, gapSize);
                else closingExtension = null;
                // The closing corner uses the full tolerance. Moving firstShifted's start here
                // edits the segment already at toolpath[0].
                computeArcAt(tolerance, gapSize, toolpath, element, shifted, first, firstShifted,
                    sharpCorners, closingExtension, isOutsideShape, boundaries, shape);
            }
            else if (openContourOffset == PathOffset.Right)
            {
                // For a right offset CreatePathWorker3 reversed the elements first, so offsetting
                // to the left landed on the right side; swapping back restores the original
                // direction.
                DSegment2D.Swap(toolpath);
            }
            return toolpath;
        }

        /// <summary>
        /// Returns a simplified copy of the shape: degenerate segments are dropped,
        /// collinear lines are merged and back-and-forth line triples are collapsed.
        /// </summary>
        private static IList<DSegment2D> removeElements(IList<DSegment2D> shape, bool isOpenPath)
        {
            // All edits below act on the result of Duplicate2D; the shape passed in is left as it
            // is.
            IList<DSegment2D> toolpath = DSegment2D.Duplicate2D(shape);

            // Interior zero-length segments are removed only when their point coincides with the
            // start of the next or the end of the previous segment, so one that bridges a real gap
            // is kept.
            for (int n = toolpath.Count - 2; n > 0; n--)
            {
                DPoint2D peer = toolpath[n].P1;
                if (peer == toolpath[n].P2)
                {
                    if (peer == toolpath[n + 1].P1 || peer == toolpath[n - 1].P2)
                        toolpath.RemoveAt(n);
                }
            }
            // For closed paths the first and last entries get the same test, with the list treated
            // as a ring.
            if (!isOpenPath && toolpath.Count > 1)
            {
                DPoint2D peer = toolpath[0].P1;
                if (peer == toolpath[0].P2)
                {
                    if (peer == toolpath[1].P1 || peer == toolpath[toolpath.Count - 1].P2)
                        toolpath.RemoveAt(0);
                }
                if (toolpath.Count > 1)
                {
                    peer = toolpath[toolpath.Count - 1].P1;
                    if (peer == toolpath[toolpath.Count - 1].P2)
                    {
                        if (peer == toolpath[0].P1 || peer == toolpath[toolpath.Count - 2].P2)
                            toolpath.RemoveAt(toolpath.Count - 1);
                    }
                }
            }

            bool collapsed;
            // Repeats both merges until a pass changes nothing, since each merge can create new
            // candidates.
            do
            {
                collapsed = false;
                // Adjacent lines with the same normalised direction become one: the later line
                // takes the earlier one's start.
                for (int ii = toolpath.Count - 2; ii >= 0; ii--)
                {
                    DLine2D cur = toolpath[ii] as DLine2D;
                    if (cur == null) continue;
                    DLine2D n = toolpath[ii + 1] as DLine2D;
                    if (n == null) continue;
                    if (cur.Displacement.Normalized() == n.Displacement.Normalized())
                    {
                        n.P1 = cur.P1;
                        toolpath.RemoveAt(ii);
                        collapsed = true;
                    }
                }
                // Same merge across the closing joint, between the last and first lines of a
                // closed path.
                if (!isOpenPath && toolpath.Count > 1)
                {
                    DLine2D cur = toolpath[toolpath.Count - 1] as DLine2D;
                    if (cur != null)
                    {
                        DLine2D n = toolpath[0] as DLine2D;
                        if (n != null)
                        {
                            if (cur.Displacement.Normalized() == n.Displacement.Normalized())
                            {
                                n.P1 = cur.P1;
                                toolpath.RemoveAt(toolpath.Count - 1);
                                collapsed = true;
                            }
                        }
                    }
                }
                // Looks for three lines where the middle runs against both neighbours. When the
                // middle one is the shortest of the three, all three collapse into one. Example:
                // (10,0)→(0,0), then (0,0)→(2,0), then (2,0)→(-5,0): lengths 10, 2, 7, so the
                // first line ends at (-5,0) and the other two go.
                for (int ii = toolpath.Count - 2; ii > 0; ii--)
                {
                    DLine2D cur = toolpath[ii] as DLine2D;
                    if (cur == null) continue;

                    DLine2D same = toolpath[ii + 1] as DLine2D;
                    if (same == null) continue;

                    DLine2D other = toolpath[ii - 1] as DLine2D;
                    if (other == null) continue;

                    Vector2D curDispl = cur.Displacement.Normalized();
                    Vector2D oScreen = curDispl.Negate();
                    if (oScreen == other.Displacement.Normalized())
                    {
                        if (oScreen == same.Displacement.Normalized())
                        {
                            double aa = Methods.Length2D(cur); // actual length.
                            if (aa <= Methods.Length2D(other) && aa <= Methods.Length2D(same)) // Shortest is actual.
                            {
                                other.P2 = same.P2;
                                // The second RemoveAt at the same index removes the third line,
                                // which moved into that slot.
                                toolpath.RemoveAt(ii);
                                toolpath.RemoveAt(ii);
                                collapsed = true;
                            }
                        }
                    }
                }
                // The same collapse where the triple wraps round a closed path: first with the
                // zigzag at index 0, then with it at the last index.
                if (!isOpenPath && toolpath.Count > 2)
                {
                    DLine2D cur = toolpath[0] as DLine2D;
                    if (cur != null)
                    {
                        DLine2D n = toolpath[1] as DLine2D;
                        if (n != null)
                        {
                            DLine2D pp = toolpath[toolpath.Count - 1] as DLine2D;
                            if (pp != null)
                            {

                                Vector2D curDispl = cur.Displacement.Normalized();
                                Vector2D oScreen = curDispl.Negate();
                                if (oScreen == pp.Displacement.Normalized())
                                {
                                    if (oScreen == n.Displacement.Normalized())
                                    {
                                        double aa = Methods.Length2D(cur);
                                        double bb = Methods.Length2D(n);
                                        double cc = Methods.Length2D(pp);
                                        if (aa <= cc && aa <= bb)
                                        {
                                            // Here the middle line is at index 0 and its successor
                                            // at 1; the last line is extended to the successor's
                                            // end and both leading entries go.
                                            pp.P2 = n.P2;
                                            toolpath.RemoveAt(0);
                                            toolpath.RemoveAt(0);
                                            collapsed = true;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    if (toolpath.Count > 2)
                    {
                        cur = toolpath[toolpath.Count - 1] as DLine2D;
                        if (cur != null)
                        {
                            DLine2D n = toolpath[0] as DLine2D;
                            if (n != null)
                            {
                                DLine2D pp = toolpath[toolpath.Count - 2] as DLine2D;
                                if (pp != null)
                                {

                                    Vector2D curDispl = cur.Displacement.Normalized();
                                    Vector2D oScreen = curDispl.Negate();
                                    if (oScreen == pp.Displacement.Normalized())
                                    {
                                        if (oScreen == n.Displacement.Normalized())
                                        {
                                            double aa = Methods.Length2D(cur);
                                            double bb = Methods.Length2D(n);
                                            double cc = Methods.Length2D(pp);
                                            if (aa <= cc && aa <= bb)
                                            {
                                                // Middle line is last, its successor is at 0; the
                                                // line before the middle takes the successor's end,
                                                // then the successor and the middle are removed.
                                                pp.P2 = n.P2;
                                                toolpath.RemoveAt(0);
                                                toolpath.RemoveAt(toolpath.Count - 1);
                                                collapsed = true;
                                            }
                                        }
                                    }

                                }
                            }
                        }

                    }
                }
            } while (collapsed);
            return toolpath;
        }

        /// <summary>
        /// Length of the corner extension between two consecutive segments, or null when the corner is wider than 180 degrees.
        /// </summary>
        private static double? getExtention(DSegment2D element, DSegment2D next, double gapSize)
        {
            // The corner point is the start of next. The two arms are element's start and next's
            // end, or, for arcs, a point back along the tangent at the corner, since an arc's far
            // end says little about the corner direction.
            DPoint2D pt2 = next.P1;
            Vector2D v2 = pt2.ToVector2D();
            DArc2D arc1 = element as DArc2D;
            DPoint2D pt1 = arc1 != null ?
                new DPoint2D(arc1.Tangent2().Negate().Plus(v2)) :
                element.P1;
            DArc2D arc2 = next as DArc2D;
            DPoint2D pt3 = arc2 != null
                ? new DPoint2D(arc2.Tangent1().Negate().Plus(v2))
                : next.P2;
            // alpha is the angle at the corner between the two arms, as measured by AngleRadians.
            double alpha = DPoint2D.AngleRadians(pt1, pt2, pt3);
            // Angles above π give no extension at all.
            if (alpha > Math.PI) return null;
            // Example: a right-angle corner, alpha = π/2, gives tan(π/8) ≈ 0.4142; with gapSize
            // 0.5 the extension is about 0.207. A straight joint, alpha = π, gives 0.
            return gapSize * Math.Tan((Math.PI - alpha) / 4);
        }

        /// <summary>
        /// As long as an X-crossing line pair is found, split the segments at the crossing.
        /// </summary>
        /// <param name="segments"></param>
        /// <param name="tolerance"></param>
        private static void removeIntersections(IList<DSegment2D> segments, double tolerance)
        {
            // Pairwise over all segments, with bounding boxes as a quick filter before the exact
            // intersection.
            for (int xindex = 0; xindex < segments.Count; xindex++)
            {
                DSegment2D x = segments[xindex];
                Bounds bx = x.Bounds;
                for (int yindex = xindex + 1; yindex < segments.Count; yindex++)
                {
                    DSegment2D y = segments[yindex];
                    Bounds by = y.Bounds;
                    if (by.Intersects2D(bx))
                    {
                        IList<DPoint2D> inse = Intersections.Intersect(x, y);
                        // With no true crossing, an end of one segment lying within tolerance/2 of
                        // the other's interior, but not near the other's ends, counts as a
                        // T-junction at that end point. Only the first such end found is used.
                        if (inse.Count == 0)
                        {
                            if (Methods.MinDistance2D(x, y.P1) < tolerance / 2 &&
                                !y.P1.IsWithinDistance(x.P1, tolerance / 2) &&
                                !y.P1.IsWithinDistance(x.P2, tolerance / 2))
                            {
                                inse.Add(new DPoint2D(y.P1));
                            }
                            else if (Methods.MinDistance2D(x, y.P2) < tolerance / 2 &&
                                !y.P2.IsWithinDistance(x.P1, tolerance / 2) &&
                                !y.P2.IsWithinDistance(x.P2, tolerance / 2))
                            {
                                inse.Add(new DPoint2D(y.P2));
                            }
                            else if (Methods.MinDistance2D(y, x.P1) < tolerance / 2 &&
                                !x.P1.IsWithinDistance(y.P1, tolerance / 2) &&
                                !x.P1.IsWithinDistance(y.P2, tolerance / 2))
                            {
                                inse.Add(new DPoint2D(x.P1));
                            }
                            else if (Methods.MinDistance2D(y, x.P2) < tolerance / 2 &&
                                !x.P2.IsWithinDistance(y.P1, tolerance / 2) &&
                                !x.P2.IsWithinDistance(y.P2, tolerance / 2))
                            {
                                inse.Add(new DPoint2D(x.P2));
                            }
                            else
                            {
                                // Touching only near the ends counts as a joint, not a crossing,
                                // so the pair is left alone.
                                continue;
                            }
                        }
                        // y is split first: its index is larger, so inserting its pieces cannot
                        // move x.
                        bool doBreak = segmentsCross(segments, tolerance, yindex, inse);
                        doBreak |= segmentsCross(segments, tolerance, xindex, inse);

                        // If a split replaced a segment, xindex is stepped back and the inner loop
                        // left, so the new piece now at that index is checked against everything
                        // again.
                        if (doBreak)
                        {
                            --xindex;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Split the segment at the crossing point.
        /// </summary>
        /// <returns>True to stop.</returns>
        private static bool segmentsCross(IList<DSegment2D> segments,
            double tolerance,
            int xindex, IList<DPoint2D> inse)
        {
            // With two crossing points, the one whose nearest end of x is farther away is used.
            // Example: x from (0,0) to (10,0) with crossings (1,0) and (5,0): the nearest-end
            // distances are 1 and 5, so (5,0) is chosen.
            DSegment2D x = segments[xindex];
            DPoint2D crossing;
            if (inse.Count > 1)
            {
                Vector2D origin = inse[0].ToVector2D();
                Vector2D v0 = inse[1].ToVector2D();
                Vector2D v1 = x.P1.ToVector2D();
                Vector2D d0 = v1.Minus(origin);
                if (Math.Min(d0.Length,
                             x.P2.ToVector2D().Minus(origin).Length)
                   > Math.Min(x.P1.ToVector2D().Minus(v0).Length,
                              x.P2.ToVector2D().Minus(v0).Length))
                    crossing = inse[0];
                else crossing = inse[1];
            }
            else
            {
                crossing = inse[0];
            }
            // A crossing within tolerance/2 of either end means no split, which is what lets
            // removeIntersections finish: pieces that already meet at the crossing are not split
            // again.
            if (crossing.IsWithinDistance(x.P1, tolerance / 2) ||
                crossing.IsWithinDistance(x.P2, tolerance / 2)) return false;


            if (!ReferenceEquals(crossing, null))
            {
                // splitAt gives a first piece ending at the crossing and a second piece starting
                // there.
                SegmentSplit split = splitAt(x, crossing, tolerance);
                segments.RemoveAt(xindex);
                int count = 0;
                // Second is inserted before First at the same index, so First ends up in front;
                // zero-length pieces are dropped.
                if (split.Second.P1 != split.Second.P2)
                {
                    segments.Insert(xindex, split.Second);
                    ++count;
                }
                if (split.First.P1 != split.First.P2)
                {
                    segments.Insert(xindex, split.First);
                    ++count;
                }
                // True when two pieces, or none, replaced the segment.
                return count != 1;
            }
            return false;
        }

        /// <summary>
        /// Remove toolpath segments on the wrong side of the shape or too close to it.
        /// </summary>
        private static void removeOutsideSegments(IList<DSegment2D> outerShape, IList<DSegment2D> toolpath,
            double gapSize, double tolerance, bool isOutsideShape, bool isOpenPath)
        {
            // Walks backwards so removals do not disturb entries that have not been visited yet.
            for (int ii = toolpath.Count - 1; ii >= 0; ii--)
            {
                DSegment2D elem = toolpath[ii];
                if (elem.P1 == elem.P2)
                {
                    toolpath.RemoveAt(ii);
                    continue;
                }

                // Get rid of the toolpath sections that don't belong to the shape.
                DPoint2D mid = elem.Midpoint;
                // Open paths have no inside, so only the distance test below applies to them.
                if (!isOpenPath)
                {
                    // Equal to isOutsideShape means the wrong side: for an outer boundary,
                    // midpoints outside are dropped; for a hole or an outside cut, midpoints
                    // inside are dropped.
                    if (Methods.IsWithin2D(outerShape, mid.X, mid.Y) == isOutsideShape)
                    {
                        toolpath.RemoveAt(ii);
                        continue;
                    }
                }
                bool remove = false;
                double distance;
                // Any shape segment nearer than gapSize - tolerance means the tool would cut into
                // the shape. Example: gapSize 0.5 and tolerance 0.25 drop segments closer than
                // 0.25.
                foreach (DSegment2D boundary in outerShape)
                {
                    distance = Methods.MinDistance2D(boundary, elem);
                    if (distance <= gapSize - tolerance)
                    {
                        remove = true;
                        break;
                    }
                }
                if (remove)
                {
                    toolpath.RemoveAt(ii);
                }
            }
        }

        /// <summary>
        /// Remove segments that fall inside the shapes or too close to them.
        /// </summary>
        /// <param name="outerShape"></param>
        /// <param name="innerShapes"></param>
        /// <param name="toolpath"></param>
        /// <param name="gapSize"></param>
        /// <param name="tolerance"></param>
        /// <param name="boundaries"></param>
        private static void removeContained2D(
            IList<DSegment2D> outerShape, IList<IList<DSegment2D>> innerShapes,
            IList<DSegment2D> toolpath,
            double gapSize,
            double tolerance,
            IList<IList<DSegment2D>> boundaries)
        {
            // The distance test below checks against the outer boundary and all holes at once.
            List<DSegment2D> all = new List<DSegment2D>();
            if (outerShape != null) all.AddRange(outerShape);
            if (innerShapes != null)
                foreach (IList<DSegment2D> shape in innerShapes)
                {
                    all.AddRange(shape);
                }

            // Each test looks only at the segment's midpoint, so a piece that crosses a boundary
            // is judged by its middle; removeIntersections splits crossing pieces first.
            for (int ii = toolpath.Count - 1; ii >= 0; ii--)
            {
                DSegment2D elem = toolpath[ii];
                // Look for isolated vertices created by two lines overlapping and showing an X.
                if (elem.P1 == elem.P2)
                {
                    toolpath.RemoveAt(ii);
                    continue;
                }

                // Get rid of the toolpath sections that don't belong to the shape.
                DPoint2D mid = elem.Midpoint;
                // An empty outer shape skips the outside test.
                if (outerShape != null)
                {
                    if (outerShape.Count > 0 && !Methods.IsWithin2D(outerShape, mid.X, mid.Y))
                    {
                        toolpath.RemoveAt(ii);
                        continue;
                    }
                }
                // A midpoint inside any hole drops the segment.
                if (innerShapes != null) // Filter out inner-cut used by cutouts.
                {
                    bool me = false;
                    foreach (IList<DSegment2D> inner in innerShapes)
                    {
                        if (Methods.IsWithin2D(inner, mid.X, mid.Y))
                        {
                            toolpath.RemoveAt(ii);
                            me = true;
                            break;
                        }
                    }
                    if (me) continue;
                }
                bool remove = false;
                double distance;
                // Same clearance rule as removeOutsideSegments, applied across every shape.
                foreach (DSegment2D boundary in all)
                {
                    distance = Methods.MinDistance2D(boundary, elem);
                    if (distance <= gapSize - tolerance)
                    {
                        remove = true;
                        break;
                    }
                }
                if (remove)
                {
                    toolpath.RemoveAt(ii);
                }
            }

            // Remove segments inside a cutout.
            if (boundaries != null && boundaries.Count > 0)
            {
                // A midpoint inside a corner polygon but more than tolerance from its edges marks
                // a segment sitting in the corner area rather than along its rim; the rim pieces
                // themselves survive.
                for (int ii = toolpath.Count - 1; ii >= 0; ii--)
                {
                    DPoint2D mid = toolpath[ii].Midpoint;
                    foreach (IList<DSegment2D> boundary in boundaries)
                        if (Methods.IsWithin2D(boundary, mid))
                        {
                            double min = double.PositiveInfinity;
                            foreach (DSegment2D seg in boundary)
                            {
                                double dist = Methods.MinDistance2D(seg, mid);
                                if (dist < min) min = dist;
                            }
                            if (min > tolerance)
                            {
                                toolpath.RemoveAt(ii);
                                break;
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Split the path into chains of connected segments, then glue open chains whose ends meet.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        private static IList<IList<DSegment2D>> directedGraph2(IList<DSegment2D> path, double tolerance)
        {
            // The first list is added before the loop, so empty input gives one empty island,
            // which the cleanup loop below then removes.
            List<IList<DSegment2D>> islands = new List<IList<DSegment2D>>();
            DSegment2D prev = null;
            List<DSegment2D> current = new List<DSegment2D>();
            islands.Add(current);
            foreach (DSegment2D segment in path)
            {
                // A new island starts whenever a segment does not start within tolerance/2 of the
                // end of the current one.
                if (prev != null && current.Count > 0 &&
                    !segment.P1.IsWithinDistance(current[current.Count - 1].P2, tolerance / 2))
                {
                    current = new List<DSegment2D>();
                    islands.Add(current);
                }
                current.Add(segment);
                prev = segment;
            }
            // Walks backwards so an island can be moved into an earlier one and removed without
            // skipping any.
            for (int ii = islands.Count - 1; ii >= 0; ii--)
            {
                if (islands[ii].Count == 0)
                {
                    islands.RemoveAt(ii);
                    continue;
                }
                // Closed islands, whose last end meets their first start, are left as they are.
                if (!islands[ii][islands[ii].Count - 1].P2.IsWithinDistance(
                    islands[ii][0].P1, tolerance / 2))
                {
                    // Only earlier islands are candidates, and each open island joins at most one
                    // of them in this single pass.
                    for (int jj = ii - 1; jj >= 0; jj--)
                    {
                        if (islands[jj][islands[jj].Count - 1].P2.IsWithinDistance(
                            islands[ii][0].P1, tolerance / 2))
                        {
                            // The earlier island ends where this one starts, so this one is
                            // appended to it.
                            foreach (DSegment2D seg in islands[ii])
                            {
                                islands[jj].Add(seg);
                            }
                            islands.RemoveAt(ii);
                            break;
                        }
                        if (islands[ii][islands[ii].Count - 1].P2.IsWithinDistance(
                            islands[jj][0].P1, tolerance / 2))
                        {
                            // This island ends where the earlier one starts, so it is inserted in
                            // front, last segment first, which keeps its order.
                            for (int kk = islands[ii].Count - 1; kk >= 0; kk--)
                            {
                                islands[jj].Insert(0, islands[ii][kk]);
                            }
                            islands.RemoveAt(ii);
                            break;
                        }
                    }
                }
            }
            return islands;
        }

        /// <summary>
        /// Clean-up for open paths after the net pass. The first loop removes any segment whose
        /// neighbours already meet exactly, one per pass. The second removes dead ends: a segment
        /// is kept only if its start meets some other segment's end and its end meets some other
        /// segment's start, within threshold. Both loops restart after each removal and treat the
        /// list as a ring.
        /// </summary>
        private static void recursiveRemove2D(IList<DSegment2D> toolpath, double threshold, bool isOpenPath)
        {
            bool someRemoval;
            // Remove segments whose neighbours already connect to each other.
            do
            {
                someRemoval = false;
                for (int index = toolpath.Count - 1; index >= 0; index--)
                {
                    // Index 0 uses the last segment as its neighbour before it, and the last index
                    // uses the first as its neighbour after it.
                    DSegment2D before = toolpath[index > 0 ? index - 1 : toolpath.Count - 1];
                    DSegment2D after = toolpath[index < toolpath.Count - 1 ? index + 1 : 0];
                    if (before.P2 == after.P1)
                    {
                        toolpath.RemoveAt(index);
                        someRemoval = true;
                        break;
                    }
                }
            } while (someRemoval);
            // Remove 1-2-1 dead ends.
            do
            {
                someRemoval = false;
                for (int yindex = toolpath.Count - 1; yindex >= 0; yindex--)
                {
                    // On an open path the first segment needs no predecessor and the last needs no
                    // successor.
                    bool ok = isOpenPath ? yindex == 0 : false;
                    bool no = isOpenPath ? yindex == toolpath.Count - 1 : false;
                    for (int xindex = toolpath.Count - 1; xindex >= 0; xindex--)
                    {
                        if (yindex != xindex)
                        {
                            // Any other segment may satisfy the test, not only the neighbours in
                            // the list.
                            if (toolpath[yindex].P1.IsWithinDistance(toolpath[xindex].P2, threshold)) ok = true;
                            if (toolpath[yindex].P2.IsWithinDistance(toolpath[xindex].P1, threshold)) no = true;
                            if (ok)
                            {
                                if (no) break;
                            }
                        }
                    }
                    // Kept only if both ends connect; otherwise removed, and the search starts
                    // again from the end.
                    if (no && ok) continue;
                    toolpath.RemoveAt(yindex);
                    someRemoval = true;
                    break;
                }
            } while (someRemoval);
        }

        /// <summary>
        /// Rebuild the toolpath through a directed net, dropping dead ends, bridges and parallel duplicates.
        /// </summary>
        private static void recursiveRemove2D(IList<DSegment2D> shape, IList<DSegment2D> toolpath,
            double tolerance, bool isOpenPath, bool isReversedDirection, bool invertParallelChoice)
        {
            // Connectors for near misses: every ordered pair whose end and start are not equal but
            // lie within tolerance/8 gets a short line. The scan is quadratic in the number of
            // segments.
            List<DSegment2D> bridges = new List<DSegment2D>();
            foreach (DSegment2D a in toolpath)
            {
                foreach (DSegment2D b in toolpath)
                {
                    if (!ReferenceEquals(a, b) && a.P2 != b.P1 && a.P2.IsWithinDistance(b.P1, tolerance / 8))
                    {
                        bridges.Add(new DLine2D(a.P2, b.P1));
                    }
                }
            }
            // The net, with its own tolerance, decides which pieces connect.
            DirectedNet2D net = new DirectedNet2D();
            net.Tolerance = tolerance;
            foreach (DSegment2D seg in toolpath)
            {
                net.AddPath(seg);
            }
            foreach (DSegment2D bridge in bridges)
            {
                // Connectors are only added where the net does not already link the two points in
                // either direction.
                net.AddPathIfNoExistingConnectionIgnoreDirection(bridge);
            }
            // Tiny loops below tolerance are removed once, before the main passes.
            net.RemoveMiniLoops(tolerance);
            int count;
            // Passes repeat until one leaves the segment count unchanged.
            do
            {
                count = net.Segments.Count;
                // Bridge and discontinuity removal is only done for closed paths; negative cycles
                // and crossovers are only removed when the direction is not reversed.
                if (!isOpenPath)
                {
                    net.RemoveDiscontinuities();
                    net.RemoveBridges();
                    if (!isReversedDirection)
                    {
                        net.RemoveNegativeCycles();
                        net.RemoveNegativeCrossovers();
                    }
                }
                // Where two routes run between the same nodes, the net consults
                // compareParallelPaths to choose between them.
                net.RemoveParallelPaths((a, b) =>
                    compareParallelPaths(a, b, isOpenPath, isReversedDirection, invertParallelChoice));
                net.Remove1221LogicalImpossibilities();
                net.RemoveIslandInsideCrossovers();
            } while (count != net.Segments.Count);
            // The caller's list is cleared and refilled, so the caller keeps the same list object.
            toolpath.Clear();
            foreach (PathSegment2D seg in net.Segments)
            {
                toolpath.Add(seg.Segment);
            }
            // Open paths get a final pass that drops dead ends, with threshold equal to tolerance.
            if (isOpenPath)
            {
                recursiveRemove2D(toolpath, tolerance, isOpenPath);
            }
        }

        /// <summary>
        /// Ranks two parallel runs between the same nodes for the net. For closed paths in normal
        /// direction, a run that is a closed loop of non-negative area wins at once: -1 if it is
        /// the first, 1 if it is the second. Otherwise the sign of the area of first followed by
        /// reversed second decides, so the result says on which side of first the second lies;
        /// invert flips it.
        /// </summary>
        private static int compareParallelPaths(IList<PathSegment2D> first, IList<PathSegment2D> second,
            bool isOpenPath, bool isReversedDirection, bool invert)
        {
            IList<DSegment2D> loop;
            if (!isOpenPath && !isReversedDirection)
            {
                // A run is a closed loop when its first segment's previous node is its last
                // segment's next node.
                if (ReferenceEquals(first[0].PreviousNode, first[first.Count - 1].NextNode))
                {
                    loop = new List<DSegment2D>();
                    foreach (PathSegment2D p in first)
                    {
                        loop.Add(p.Segment);
                    }
                    if (DSegment2D.Area(loop) >= 0) return -1;
                }
                if (ReferenceEquals(second[0].PreviousNode, second[second.Count - 1].NextNode))
                {
                    loop = new List<DSegment2D>();
                    foreach (PathSegment2D p in second)
                    {
                        loop.Add(p.Segment);
                    }
                    if (DSegment2D.Area(loop) >= 0) return 1;
                }
            }
            // The loop follows first forward and second backward, enclosing the area between them.
            loop = new List<DSegment2D>();
            foreach (PathSegment2D p in first)
            {
                loop.Add(DSegment2D.Duplicate(p.Segment));
            }
            // Swap acts on the result of Duplicate rather than on the net's own segments.
            for (int ii = second.Count - 1; ii >= 0; ii--)
            {
                DSegment2D seg = DSegment2D.Duplicate(second[ii].Segment);
                seg.Swap();
                loop.Add(seg);
            }
            // Zero area, as for two runs over the same line, gives 0 and leaves the choice to the
            // net.
            double area = DSegment2D.Area(loop);
            int result;
            if (area > 0) result = 1;
            else if (area == 0) result = 0;
            else result = -1;
            // InnerOuterToolpaths passes invert true for the outer boundary; CreatePathWorker3
            // passes false.
            if (invert) result = -result;
            return result;
        }

        /// <summary>
        /// Rebuild the merged toolpath through a directed net, dropping floating and duplicated segments.
        /// </summary>
        private static void removeFloating2d(
            IList<DSegment2D> outerShape, IList<IList<DSegment2D>> innerShapes,
            IList<DSegment2D> toolpath,
            double tolerance)
        {
            // compareRemainingPaths reads inner[0], so empty holes must be gone first.
            for (int ii = innerShapes.Count - 1; ii >= 0; ii--)
            {
                if (innerShapes[ii].Count == 0) innerShapes.RemoveAt(ii);
            }
            // Same near-miss connectors as recursiveRemove2D, built over index pairs.
            List<DSegment2D> bridges = new List<DSegment2D>();
            for (int xindex = 0; xindex < toolpath.Count; xindex++)
            {
                DSegment2D x = toolpath[xindex];
                for (int yindex = 0; yindex < toolpath.Count; yindex++)
                {
                    DSegment2D y = toolpath[yindex];
                    if (xindex != yindex && x.P2 != y.P1 && x.P2.IsWithinDistance(y.P1, tolerance / 8))
                    {
                        bridges.Add(new DLine2D(x.P2, y.P1));
                    }
                }
            }
            // Same net rebuild as recursiveRemove2D for a closed path, but without removing
            // negative cycles or crossovers.
            DirectedNet2D net = new DirectedNet2D();
            net.Tolerance = tolerance;
            foreach (DSegment2D seg in toolpath)
            {
                net.AddPath(seg);
            }
            foreach (DSegment2D bridge in bridges)
            {
                net.AddPathIfNoExistingConnectionIgnoreDirection(bridge);
            }
            net.RemoveMiniLoops(tolerance);
            int count;
            do
            {
                count = net.Segments.Count;
                // Runs until a pass leaves the segment count unchanged.
                net.RemoveDiscontinuities();
                net.RemoveBridges();
                // Parallel choices depend on whether the loop between the runs encloses a hole.
                net.RemoveParallelPaths((a, b) => compareRemainingPaths(a, b, innerShapes));
                net.Remove1221LogicalImpossibilities();
                net.RemoveIslandInsideCrossovers();
            } while (count != net.Segments.Count);
            // The caller's list is refilled in place from the net.
            toolpath.Clear();
            foreach (PathSegment2D seg in net.Segments)
            {
                toolpath.Add(seg.Segment);
            }
        }

        /// <summary>
        /// Ranks two parallel runs. If the loop they form, first forward and second backward,
        /// encloses the first point of any hole, the shorter run ranks lower: lengths 12 and 15
        /// give -1. Otherwise a positive loop area gives -1, zero gives 0 and negative gives 1, the
        /// opposite sign from compareParallelPaths before its inversion.
        /// </summary>
        private static int compareRemainingPaths(IList<PathSegment2D> first, IList<PathSegment2D> second,
            IList<IList<DSegment2D>> innerShapes)
        {
            IList<DSegment2D> loop = new List<DSegment2D>();
            foreach (PathSegment2D p in first)
            {
                loop.Add(DSegment2D.Duplicate(p.Segment));
            }
            for (int ii = second.Count - 1; ii >= 0; ii--)
            {
                DSegment2D seg = DSegment2D.Duplicate(second[ii].Segment);
                seg.Swap();
                loop.Add(seg);
            }
            // One point per hole is tested, so a hole only partly inside the loop counts by its
            // first start point.
            bool enclosesInner = false;
            foreach (IList<DSegment2D> inner in innerShapes)
            {
                if (Methods.IsWithin2D(loop, inner[0].P1))
                {
                    enclosesInner = true;
                    break;
                }
            }
            if (enclosesInner)
            {
                double firstLength = 0;
                double secondLength = 0;
                foreach (PathSegment2D p in first)
                {
                    firstLength += Methods.Length2D(p.Segment);
                }
                foreach (PathSegment2D p in second)
                {
                    secondLength += Methods.Length2D(p.Segment);
                }
                return firstLength.CompareTo(secondLength);
            }
            // Same loop area as in compareParallelPaths, with the sign reversed.
            double area = DSegment2D.Area(loop);
            if (area > 0) return -1;
            if (area == 0) return 0;
            return 1;
        }

        /// <summary>
        /// For each segment of b, takes the distance from its end point to the nearest segment of
        /// a, and returns the largest of these. Empty b gives negative infinity; empty a makes
        /// every distance positive infinity.
        /// </summary>
        private static double GetLongestDistance(IList<DSegment2D> a, IList<DSegment2D> b)
        {
            DSegment2D s;
            double ret = double.NegativeInfinity;
            foreach (DSegment2D m in b)
            {
                s = m;
                DPoint2D p = s.P2;
                double test = double.PositiveInfinity;
                foreach (DSegment2D n in a)
                {
                    double hh = Methods.MinDistance2D(n, p);
                    test = Math.Min(test, hh);
                }
                ret = Math.Max(ret, test);
            }
            return ret;
        }

        /// <summary>
        /// A drill path is a single route holding one zero-length line at the centre of the
        /// combined bounds. Example: bounds X 0..10 and Y 2..6 give (5,4). At least one element is
        /// needed, since bounds start as null and are read after the loop.
        /// </summary>
        public static SegmentPath GetDrillPath(IList<DSegment2D> elements)
        {
            DSegment2D elem;
            Bounds bounds = null;
            foreach (DSegment2D d in elements)
            {
                elem = d;
                if (bounds == null) bounds = elem.Bounds;
                else bounds = bounds.Combine(elem.Bounds);
            }
            DPoint2D pt = new DPoint2D(
                (bounds.XMin + bounds.XMax) / 2,
                (bounds.YMin + bounds.YMax) / 2);
            List<DSegment2D> route = new List<DSegment2D>();
            // Start and end are the same point, so the route is one plunge position.
            route.Add(new DLine2D(
                pt,
                pt));
            SegmentPath ret = new SegmentPath();
            ret.Routes = new List<IList<DSegment2D>>();
            ret.Routes.Add(route);
            return ret;
        }



        /// <summary>
        /// Builds the path with the overload below, then, only when hasKnifeInsideCut is set,
        /// rewrites each route in place for knife corners and gathers one lift list per route, in
        /// route order. Without a knife cut, forcedLiftSets is left empty.
        /// </summary>
        public static SegmentPath CreatePathWorker2(double cutWidth,
      double? extentionLength,
      bool sharpCorners,
      bool toolpathOpenContours,
      PathOffset openContourOffset,
      double tolerance, IList<DSegment2D> elements, bool isOutsideShape, bool isOpenPath,
      bool vCut,
      bool hasKnifeInsideCut,
      double leadingOffset, double trailingOffset, double minCornerAngleDegrees,
      bool isReverseDirection,
      out IList<IList<SegmentLiftRange>> forcedLiftSets)
        {
            int numVCutForwardCuts;
            SegmentPath path = CreatePathWorker2(cutWidth, extentionLength, sharpCorners,
                toolpathOpenContours, openContourOffset,
                tolerance, elements, isOutsideShape, isOpenPath, vCut,
                out numVCutForwardCuts);
            // Always assigned, so callers get a list even when no corner work is done.
            forcedLiftSets = new List<IList<SegmentLiftRange>>();
            if (hasKnifeInsideCut)
            {
                // V-cut routes come in two blocks: the first numVCutForwardCuts are from the
                // forward pass, the rest from the reversed pass.
                if (vCut)
                {
                    for (int ii = 0; ii < numVCutForwardCuts; ii++)
                    {
                        IList<SegmentLiftRange> set;
                        AddSharpKnifeInsideAndOutsideCorners2(path.Routes[ii], elements, isOutsideShape, isOpenPath,
                            leadingOffset, trailingOffset, minCornerAngleDegrees, tolerance, isReverseDirection,
                            false, out set);
                        forcedLiftSets.Add(set);
                    }
                    // Return-pass routes are processed with the direction flag inverted and
                    // isVCutReturnPath true, which also swaps the roles of sharp and blunt corners
                    // in determineCorners.
                    for (int ii = numVCutForwardCuts; ii < path.Routes.Count; ii++)
                    {
                        IList<SegmentLiftRange> set;
                        AddSharpKnifeInsideAndOutsideCorners2(path.Routes[ii], elements, isOutsideShape, isOpenPath, 
                            leadingOffset, trailingOffset, minCornerAngleDegrees, tolerance, !isReverseDirection, 
                            true, out set);
                        forcedLiftSets.Add(set);
                    }
                }
                else
                {
                    foreach (IList<DSegment2D> route in path.Routes)
                    {
                        IList<SegmentLiftRange> set;
                        AddSharpKnifeInsideAndOutsideCorners2(route, elements, isOutsideShape, isOpenPath,
                            leadingOffset, trailingOffset, minCornerAngleDegrees, tolerance, isReverseDirection,
                            false, out set);
                        forcedLiftSets.Add(set);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Generates the cut path. The image emmitting function (the toolhead) is positioned at the left (standing at the beginning of a route, facing its last point) of the segment sequence forming the path, by offsetting the path to the left of what is passed in the main list for counterclockwise operations, and to the right for clockwise operations.
        /// </summary>
        /// <param name="cutWidth"></param>
        /// <param name="extentionLength"></param>
        /// <param name="sharpCorners"></param>
        /// <param name="toolpathOpenContours"></param>
        /// <param name="openContourOffset"></param>
        /// <param name="tolerance"></param>
        /// <param name="elements"></param>
        /// <param name="isOutsideShape"></param>
        /// <param name="isOpenPath"></param>
        /// <param name="vCut"></param>
        /// <param name="numVCutForwardCuts"></param>
        /// <returns></returns>
        public static SegmentPath CreatePathWorker2(double cutWidth,
            double? extentionLength,
            bool sharpCorners,
            bool toolpathOpenContours,
            PathOffset openContourOffset,
            double tolerance, IList<DSegment2D> elements, bool isOutsideShape, bool isOpenPath,
            bool vCut,
            out int numVCutForwardCuts)
        {
            // Zero unless a V-cut is built; callers use it to split Routes into forward and return
            // passes.
            numVCutForwardCuts = 0;
            if (vCut)
            {
                SegmentPath forwardCut = CreatePathWorker3(cutWidth, extentionLength, sharpCorners,
                    toolpathOpenContours, openContourOffset,
                    tolerance, elements, isOutsideShape, isOpenPath);
                // Counted before the reversed routes are appended to the same list.
                numVCutForwardCuts = forwardCut.Routes.Count;
                // For an open path, the orientation swap in CreatePathWorker3 depends only on the
                // offset side, so reversing the elements puts the left offset on the other side of
                // the line.
                if (isOpenPath)
                {
                    // Duplicate keeps the reversal off the caller's elements.
                    IList<DSegment2D> reversed = DSegment2D.Duplicate(elements);
                    DSegment2D.Swap(reversed);
                    SegmentPath reversedCut = CreatePathWorker3(cutWidth, extentionLength, sharpCorners,
                        toolpathOpenContours, openContourOffset,
                        tolerance, reversed, isOutsideShape, isOpenPath);
                    forwardCut.Reverse = new List<bool>();
                    foreach (IList<DSegment2D> r in forwardCut.Routes)
                    {
                        forwardCut.Reverse.Add(false);
                    }
                    foreach (IList<DSegment2D> r in reversedCut.Routes)
                    {
                        forwardCut.Routes.Add(r);
                        forwardCut.Reverse.Add(true);
                    }
                }
                else
                {
                    // Reversing a closed shape changes IsCounterClockwise, and isOutsideShape is
                    // flipped with it, so CreatePathWorker3's swap test gives the same outcome.
                    // The reversed pass is therefore offset to the opposite side of the outline,
                    // and its inside/outside filter is flipped to match.
                    IList<DSegment2D> reversed = DSegment2D.Duplicate(elements);
                    DSegment2D.Swap(reversed);
                    SegmentPath reversedCut = CreatePathWorker3(cutWidth, extentionLength, sharpCorners,
                        toolpathOpenContours, openContourOffset,
                        tolerance, reversed, !isOutsideShape, isOpenPath);
                    // Reverse gets one flag per route: false for each forward route, then true for
                    // each appended route.
                    forwardCut.Reverse = new List<bool>();
                    foreach (IList<DSegment2D> r in forwardCut.Routes)
                    {
                        forwardCut.Reverse.Add(false);
                    }
                    foreach (IList<DSegment2D> r in reversedCut.Routes)
                    {
                        forwardCut.Routes.Add(r);
                        forwardCut.Reverse.Add(true);
                    }
                }
                return forwardCut;
            }
            else

                return CreatePathWorker3(cutWidth, extentionLength, sharpCorners,
                    toolpathOpenContours, openContourOffset,
                    tolerance, elements, isOutsideShape, isOpenPath);
        }

        /// <summary>
        /// Generates the cut path for a single shape.
        /// </summary>
        /// <param name="cutWidth"></param>
        /// <param name="extentionLength"></param>
        /// <param name="sharpCorners"></param>
        /// <param name="toolpathOpenContours"></param>
        /// <param name="openContourOffset"></param>
        /// <param name="tolerance"></param>
        /// <param name="elements"></param>
        /// <param name="isOutsideShape"></param>
        /// <param name="isOpenPath"></param>
        /// <returns></returns>
        public static SegmentPath CreatePathWorker3(double cutWidth,
            double? extentionLength,
            bool sharpCorners,
            bool toolpathOpenContours,
            PathOffset openContourOffset,
            double tolerance, IList<DSegment2D> elements, bool isOutsideShape, bool isOpenPath)
        {
            // Zero cut width returns the outline itself, unchanged, as the only route.
            if (cutWidth == 0)
            {
                SegmentPath ret = new SegmentPath();
                ret.Routes = new List<IList<DSegment2D>>();
                ret.Routes.Add(DSegment2D.Duplicate(elements));
                return ret;
            }

            // Same tolerance handling as InnerOuterToolpaths: halve it, then cap it at a quarter
            // of the cut width.
            tolerance /= 2;  // Half of the user-specified tolerance.
            double gapSize = cutWidth / 2; // In no circumnstance the gap should be smaller than half of the cutting tool.
            if (cutWidth != 0) tolerance = Math.Min(tolerance, gapSize / 2); //Tolerance can't be less than half of the gap.
            SegmentPath ret2 = new SegmentPath();
            ret2.Routes = new List<IList<DSegment2D>>();

            // Empty input gives a result with an empty Routes list.
            if (elements.Count <= 0)
                return ret2;
            // Open contours are only cut when toolpathOpenContours allows it. Outlines with gaps
            // wider than the working tolerance are rejected; the test runs before cleanup.
            if ((isOpenPath && !toolpathOpenContours) ||
                !contiguousShape(elements, isOpenPath, tolerance))
                return ret2;

            // Precondition first: get ride of nonsense like segments shorter than tolerance.
            elements = CleanupShape(elements, isOpenPath, tolerance / 32);


            if (isOpenPath)
            {
                // A centre offset on an open contour needs no offsetting: the cleaned outline is
                // the route.
                if (openContourOffset == PathOffset.Centre || cutWidth == 0)
                {
                    ret2.Routes.Add(DSegment2D.Duplicate(elements));
                    return ret2;
                }
            }

            // Fix ordering so that nothe shape can be offset 
            // twice on the same axis.
            if (((!isOpenPath) && (DSegment2D.IsCounterClockwise(elements) == isOutsideShape))
                || (isOpenPath && openContourOffset == PathOffset.Right))
                DSegment2D.Swap(elements);

            // Filter out zero length elements.
            List<DSegment2D> justNonZero = new List<DSegment2D>();
            // CleanupShape already dropped zero-length segments; the swap above may change
            // endpoint equality in some cases, and this filter makes sure of it.
            foreach (DSegment2D elem in elements)
            {
                if (!elem.P1.Equals(elem.P2)) justNonZero.Add(elem);
            }
            elements = justNonZero;
            if (cutWidth == 0)
            {
                ret2.Routes.Add(DSegment2D.Duplicate(elements));
                return ret2;
            }

            IList<IList<DSegment2D>> boundaries; // boundaries to be tweaked for control by either triggering 
            // area or boundary over / under cut.
            List<DSegment2D> toolpath;
            // An ArgumentException from the offset and corner code ends the build with no routes
            // rather than an exception.
            try
            {
                toolpath = onePieceToolpath(elements,
                        gapSize,
                        extentionLength,
                        sharpCorners,
                        openContourOffset,
                        isOpenPath,
                        isOutsideShape,
                        tolerance / 8,
                        out boundaries);
            }
            catch (ArgumentException)
            {
                return ret2;
            }
            if (toolpath.Count == 0)
                return ret2;

            // Filtering uses the full working tolerance, while corners were built with an eighth
            // of it.
            RemoveOutsideElements(tolerance,
                                  elements, isOutsideShape, isOpenPath, gapSize, toolpath, boundaries);
            // isReversedDirection is isOutsideShape, so outside cuts skip the negative cycle and
            // crossover removal; the parallel choice is not inverted.
            recursiveRemove2D(elements, toolpath, tolerance, isOpenPath, isOutsideShape, false);
            if (toolpath.Count == 0) return ret2;

            // Each island becomes one route after short pieces are folded together.
            IList<IList<DSegment2D>> islands = directedGraph2(toolpath, tolerance);
            foreach (IList<DSegment2D> island in islands)
            {
                ret2.Routes.Add(JoinSegmentsTogether(island, tolerance * 2));
            }
            return ret2;
        }

        /// <summary>
        /// Folds every segment whose ends are within epsilon of each other into the segment after
        /// it, repeating passes until none joins. A closed route keeps at least two segments and an
        /// open one at least one. Example: [A, t, B] with t tiny becomes [A, J], where J runs from
        /// t's start to B's end.
        /// </summary>
        private static IList<DSegment2D> JoinSegmentsTogether(IList<DSegment2D> segments,
                                                              double epsilon)
        {
            if (segments.Count == 0) return new List<DSegment2D>();
            List<DSegment2D> ret = new List<DSegment2D>(segments);
            // Whether the route is closed is decided once, with an exact test, before any joins.
            bool closed = ret[ret.Count - 1].P2 == ret[0].P1;
            do
            {
                if (closed)
                {
                    if (ret.Count <= 2) break;
                }
                else
                {
                    if (ret.Count <= 1) break;
                }
                bool joined = false;
                for (int i = 0; i < ret.Count; i++)
                {

                    // On a closed route a tiny last segment is joined with the first one, and the
                    // merged piece goes to the end.
                    if (i == ret.Count - 1)
                    {
                        if (closed)
                        {
                            if (ret[i].P1.IsWithinDistance(ret[i].P2, epsilon))
                            {
                                DSegment2D seg = Joint(ret[i], ret[0]);
                                ret.RemoveAt(i);
                                ret.RemoveAt(0);
                                ret.Add(seg);
                                joined = true;
                            }
                        }
                        continue;
                    }
                    // The loop goes on from the merged piece in the same pass, so a chain of tiny
                    // pieces can fold into one segment.
                    if (ret[i].P1.IsWithinDistance(ret[i].P2, epsilon))
                    {
                        DSegment2D joint = Joint(ret[i], ret[i + 1]);
                        ret.RemoveAt(i);
                        ret.RemoveAt(i);
                        ret.Insert(i, joint);
                        joined = true;
                    }
                }
                if (!joined) break;
            } while (true);
            return ret.Count > 0 ? ret : new List<DSegment2D>(segments);
        }

        /// <summary>
        /// The merged piece takes the type of the second segment and spans from first's start to
        /// second's end.
        /// </summary>
        private static DSegment2D Joint(DSegment2D first, DSegment2D second)
        {
            DArc2D arc = second as DArc2D;
            if (arc == null)
            {
                return new DLine2D(first.P1, second.P2);
            }

            // An arc keeps second's bulge with the new start, so its shape changes a little with
            // the new chord.
            return new DArc2D(first.P1, second.P2, arc.Bulge);
        }

        /// <summary>
        /// Remove segments that fall outside the shape.
        /// </summary>
        /// <param name="tolerance"></param>
        /// <param name="outerShape"></param>
        /// <param name="isOutsideShape"></param>
        /// <param name="isOpenPath"></param>
        /// <param name="gapSize"></param>
        /// <param name="toolpath"></param>
        /// <param name="boundaries"></param>
        private static void RemoveOutsideElements(double tolerance, IList<DSegment2D> outerShape,
                                            bool isOutsideShape,
                                            bool isOpenPath, double gapSize,
                                            IList<DSegment2D> toolpath,
                                            IList<IList<DSegment2D>> boundaries)
        {
            // Crossings are split first so each piece on either side of a boundary is judged by
            // its own midpoint.
            removeIntersections(toolpath, tolerance / 16);
            // Drops wrong-side pieces and pieces that come too close to the shape.
            removeOutsideSegments(outerShape, toolpath, gapSize, tolerance, isOutsideShape, isOpenPath);

            // Remove segments inside a cutout.
            if (boundaries != null && boundaries.Count > 0)
            {
                // Same corner-polygon rule as in removeContained2D.
                for (int ii = toolpath.Count - 1; ii >= 0; ii--)
                {
                    DPoint2D mid = toolpath[ii].Midpoint;
                    foreach (IList<DSegment2D> boundary in boundaries)
                        if (Methods.IsWithin2D(boundary, mid))
                        {
                            double min = double.PositiveInfinity;
                            foreach (DSegment2D seg in boundary)
                            {
                                double dist = Methods.MinDistance2D(seg, mid);
                                if (dist < min) min = dist;
                            }
                            if (min > tolerance)
                            {
                                toolpath.RemoveAt(ii);
                                break;
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Round every segment end point to the given grid, dropping segments that collapse.
        /// </summary>
        private static void snapToGrid(IList<DSegment2D> segments, double grid)
        {
            // Snapped copies are collected first, then replace the contents of the caller's list;
            // segments whose ends snap to the same point are dropped.
            List<DSegment2D> snapped = new List<DSegment2D>();
            foreach (DSegment2D segment in segments)
            {
                DSegment2D s = snapSegment(segment, grid);
                if (s.P1 != s.P2) snapped.Add(s);
            }
            segments.Clear();
            foreach (DSegment2D s in snapped)
            {
                segments.Add(s);
            }
        }

        /// <summary>
        /// Arcs keep their bulge, so a snapped arc keeps its sweep over the new chord.
        /// </summary>
        private static DSegment2D snapSegment(DSegment2D segment, double grid)
        {
            DArc2D arc = segment as DArc2D;
            if (arc != null)
            {
                return new DArc2D(
                    new DPoint2D(snapValue(arc.P1.X, grid), snapValue(arc.P1.Y, grid)),
                    new DPoint2D(snapValue(arc.P2.X, grid), snapValue(arc.P2.Y, grid)),
                    arc.Bulge);
            }
            return new DLine2D(
                new DPoint2D(snapValue(segment.P1.X, grid), snapValue(segment.P1.Y, grid)),
                new DPoint2D(snapValue(segment.P2.X, grid), snapValue(segment.P2.Y, grid)));
        }

        /// <summary>
        /// Math.Round with no mode rounds halves to even. Example, grid 0.5: 1.26 / 0.5 = 2.52
        /// rounds to 3, giving 1.5; 0.75 / 0.5 = 1.5 rounds to 2, giving 1.0.
        /// </summary>
        private static double snapValue(double value, double grid)
        {
            try
            {
                double snapped = Math.Round(value / grid) * grid;
                // A zero grid gives an infinite or NaN quotient, and the product then comes out as
                // NaN, so the value comes back unsnapped.
                if (double.IsInfinity(snapped) || double.IsNaN(snapped)) return value;
                return snapped;
            }
            catch (OverflowException)
            {
                return value;
            }
        }

        /// <summary>
        /// Join two consecutive offset segments at their corner.
        /// </summary>
        private static void computeArcAt(double tolerance, double gapSize,
            IList<DSegment2D> toolpath,
            DSegment2D element, DSegment2D shiftedElement,
            DSegment2D next, DSegment2D shiftedNext,
            bool sharpCorners,
            double? leadExtension,
            bool isOutsideShape,
            IList<IList<DSegment2D>> boundaries,
            IList<DSegment2D> shape)
        {
            // If either offset vanished, because Shift returned null or the first segment had zero
            // length, the corner is built from the original segments instead of two offsets.
            if (shiftedElement == null || shiftedNext == null)
            {
                addRoundCorner(tolerance, gapSize, toolpath, element, shiftedElement,
                    next, shiftedNext, sharpCorners, leadExtension);
                return;
            }
            joinShiftedSegments(tolerance, gapSize, toolpath, element, shiftedElement,
                next, shiftedNext, sharpCorners, leadExtension, isOutsideShape, boundaries, shape);
        }

        /// <summary>
        /// Corner where one of the offset segments vanished: add a rounding arc or a pair of extension lines.
        /// </summary>
        private static void addRoundCorner(double tolerance, double gapSize,
            IList<DSegment2D> toolpath,
            DSegment2D element, DSegment2D shiftedElement,
            DSegment2D next, DSegment2D shiftedNext,
            bool sharpCorners, double? leadExtension)
        {
            // The arc is built around the original corner point next.P1, from the end of the
            // previous offset to the start of the next one. A missing side is replaced by
            // getPointAtDistance on the original segment.
            DArc2D midarc;
            if (shiftedElement == null || Methods.Length2D(shiftedElement) == 0)
            {
                DPoint2D pt = getPointAtDistance(element, gapSize);
                if (shiftedNext == null || Methods.Length2D(shiftedNext) == 0)
                    midarc = new DArc2D(next.P1, pt, getPointAtDistance(next, gapSize), false);
                else midarc = new DArc2D(next.P1, pt, shiftedNext.P1, false);
            }
            else midarc = new DArc2D(next.P1, shiftedElement.P2, getPointAtDistance(next, gapSize), false);

            // The arc is not used if its included angle is zero or positive, its bulge is outside
            // [-1, 1] or NaN, or its ends lie within tolerance/2 of each other.
            if (midarc.IncludedAngleInDegrees >= 0 || midarc.Bulge < -1 || midarc.Bulge > 1 ||
                double.IsNaN(midarc.Bulge) || midarc.P1.IsWithinDistance(midarc.P2, tolerance / 2))
                return;

            // With sharpCorners set but no extension length, nothing is added for this corner.
            if (sharpCorners)
            {
                if (leadExtension.HasValue)
                {
                    // fan leaves the arc start at right angles to the line from the corner point,
                    // and wan arrives at the arc end the same way, both extension long.
                    Vector2D v = midarc.P1.ToVector2D();
                    Vector2D d = v.Minus(next.P1.ToVector2D()).Normalized().RotateNeg90().Times(leadExtension.Value);
                    DLine2D fan = new DLine2D(midarc.P1, new DPoint2D(midarc.P1.ToVector2D().Plus(d)));

                    Vector2D tt = midarc.P2.ToVector2D();
                    Vector2D u = tt.Minus(next.P1.ToVector2D()).Normalized().Rotate90().Times(leadExtension.Value);
                    DLine2D wan = new DLine2D(new DPoint2D(midarc.P2.ToVector2D().Plus(u)), midarc.P2);
                    toolpath.Add(fan);
                    // Where the two lines cross, both are cut back to the crossing, or to the
                    // midpoint of two crossings, forming a pointed corner.
                    IList<DPoint2D> ints = Intersections.Intersect(fan, wan);
                    if (ints != null && ints.Count > 0)
                    {
                        DPoint2D mid = ints.Count == 1 ? ints[0] : new DPoint2D((ints[0].X + ints[1].X) / 2, (ints[0].Y + ints[1].Y) / 2);
                        fan.P2 = mid;
                        wan.P1 = mid;
                    }
                    else
                    {
                        // With no crossing, a closing line from fan's end to wan's start is added
                        // only when wan points to the right of fan.
                        Vector2D normal = fan.P2.ToVector2D().Minus(fan.P1.ToVector2D()).Rotate90();
                        if (normal.Dot(wan.P2.ToVector2D().Minus(wan.P1.ToVector2D())) < 0)
                            toolpath.Add(new DLine2D(fan.P2, wan.P1));
                    }
                    toolpath.Add(wan);
                }
            }
            else
            {
                toolpath.Add(midarc);
            }
        }

        /// <summary>
        /// Point at the given distance from both ends of the segment, on its left side.
        /// </summary>
        private static DPoint2D getPointAtDistance(DSegment2D segment, double distance)
        {
            // Finds the point at the given distance from both ends, on the left of the chord.
            Vector2D p1 = segment.P1.ToVector2D();
            Vector2D p2 = segment.P2.ToVector2D();
            Vector2D mid = p1.Plus(p2).Times(0.5);
            Vector2D chord = p2.Minus(p1);
            Vector2D normal = chord.Normalized().Rotate90();
            double half = chord.Length / 2;
            // Example: chord length 6 and distance 5 give half 3 and height sqrt(25 - 9) = 4, so
            // the point is 4 to the left of the midpoint. A distance shorter than half the chord
            // makes the height NaN.
            double height = Math.Sqrt(distance * distance - half * half);
            return new DPoint2D(mid.Plus(normal.Times(height)));
        }

        /// <summary>
        /// Closed triangle made of copies of the two extension lines and a line back to fan's
        /// start, recorded so later filters can find segments inside the corner.
        /// </summary>
        private static List<DSegment2D> cornerBoundary(DLine2D fan, DLine2D wan)
        {
            List<DSegment2D> bound = new List<DSegment2D>();
            bound.Add(DSegment2D.Duplicate(fan));
            bound.Add(DSegment2D.Duplicate(wan));
            bound.Add(new DLine2D(wan.P2, fan.P1));
            return bound;
        }

        /// <summary>
        /// Join two offset segments by trimming at their crossing, extending the corner or adding a fillet.
        /// </summary>
        private static void joinShiftedSegments(double tolerance, double gapSize,
            IList<DSegment2D> toolpath,
            DSegment2D element, DSegment2D shiftedElement,
            DSegment2D next, DSegment2D shiftedNext,
            bool sharpCorners, double? leadExtension, bool isOutsideShape,
            IList<IList<DSegment2D>> boundaries, IList<DSegment2D> shape)
        {
            // Offsets that already nearly meet are snapped together by moving the end of the
            // earlier one.
            if (shiftedElement.P2.IsWithinDistance(shiftedNext.P1, tolerance))
            {
                shiftedElement.P2 = shiftedNext.P1;
                return;
            }
            // The remaining cases depend on how many points the two offsets share.
            IList<DPoint2D> crossings = Intersections.Intersect(shiftedElement, shiftedNext);
            // Two crossings can only happen when an arc is involved. The part of each offset
            // between the crossings is emitted as a separate piece, forming a small loop for the
            // net to sort out, and both offsets are then trimmed to the nearer crossing.
            if (crossings.Count == 2)
            {
                double distance, nearAlong, farAlong;
                DPoint2D near, far;
                Methods.FindNearestPoint2D(shiftedElement, crossings[0], out distance, out nearAlong);
                Methods.FindNearestPoint2D(shiftedElement, crossings[1], out distance, out farAlong);
                // Orders the crossings by their distance along shiftedElement, so near is the
                // first one reached.
                if (nearAlong < farAlong)
                {
                    near = crossings[0];
                    far = crossings[1];
                }
                else
                {
                    double swap = nearAlong;
                    nearAlong = farAlong;
                    farAlong = swap;
                    near = crossings[1];
                    far = crossings[0];
                }
                // The piece of shiftedElement between near and far.
                toolpath.Add(Methods.GetRemainderAfter2D(Methods.GetUntil2D(shiftedElement, farAlong), nearAlong));
                Methods.FindNearestPoint2D(shiftedNext, far, out distance, out nearAlong);
                Methods.FindNearestPoint2D(shiftedNext, near, out distance, out farAlong);
                // The piece of shiftedNext between the two crossings, measured along shiftedNext.
                toolpath.Add(Methods.GetRemainderAfter2D(Methods.GetUntil2D(shiftedNext, farAlong), nearAlong));
                shiftedElement.P2 = near;
                shiftedNext.P1 = near;
                return;
            }
            // One crossing trims both offsets to it.
            if (crossings.Count == 1)
            {
                DPoint2D crossing = crossings[0];
                // A crossing at least gapSize + tolerance from the original segment is clear of
                // the shape; the part of shiftedNext before the crossing is then also kept as its
                // own piece.
                if (Methods.MinDistance2D(element, crossings[0]) >= gapSize + tolerance)
                {
                    shiftedElement.P2 = crossing;
                    toolpath.Add(Methods.GetUntil2D(shiftedNext, Methods.DistanceAlongSegment(shiftedNext, crossing)));
                    shiftedNext.P1 = crossing;
                    return;
                }
                shiftedElement.P2 = crossing;
                shiftedNext.P1 = crossing;
                return;
            }
            // No crossing: the offsets are apart. With sharpCorners they are joined by extension
            // lines, and with no extension length nothing is added.
            if (sharpCorners)
            {
                if (leadExtension.HasValue)
                {
                    double length = leadExtension.Value;
                    // Each pass builds fan from the end of the earlier offset and wan into the
                    // start of the later one. If the connecting line would come too close to the
                    // shape, the length grows by 1% and the pass repeats, up to ten times the
                    // starting length; from 0.2 that is about 232 tries, to 2.0.
                    while (true)
                    {
                        // A zero-length offset takes its direction from the original segment.
                        DLine2D fan = shiftedElement != null && Methods.Length2D(shiftedElement) > 0
                            ? Extention2(shiftedElement, length)
                            : Extention2(shiftedElement, length, element);
                        DLine2D wan = shiftedNext != null && Methods.Length2D(shiftedNext) > 0
                            ? Extention1(shiftedNext, length)
                            : Extention1(shiftedNext, length, next);
                        bool nextIsLine = shiftedNext is DLine2D;
                        if (fan == null)
                        {
                            if (wan != null)
                            {
                                if (nextIsLine) shiftedNext.P1 = wan.P1;
                                else toolpath.Add(wan);
                            }
                            return;
                        }
                        bool elementIsLine = shiftedElement is DLine2D;
                        // Only an arc offset gets fan appended as its own piece; a retry removes
                        // it again first.
                        if (!elementIsLine) toolpath.Add(fan);
                        if (wan != null)
                        {
                            // If the extensions cross, both are cut to the crossing, or the
                            // midpoint of two crossings, and the corner triangle is recorded.
                            IList<DPoint2D> ints = Intersections.Intersect(fan, wan);
                            if (ints != null && ints.Count > 0)
                            {
                                DPoint2D mid = ints.Count == 1 ? ints[0] : new DPoint2D((ints[0].X + ints[1].X) / 2, (ints[0].Y + ints[1].Y) / 2);
                                fan.P2 = mid;
                                wan.P1 = mid;
                                boundaries.Add(cornerBoundary(fan, wan));
                            }
                            else if (Methods.MinDistance2D(fan, wan) < tolerance)
                            {
                                // Near-miss handling when the extensions pass within tolerance:
                                // the end nearer the other line sets where they are joined.
                                double hh = Methods.MinDistance2D(fan, wan.P1);
                                if (hh < tolerance)
                                {
                                    // If fan's end is nearer to wan than wan's start is to fan,
                                    // wan is rebuilt from fan's end.
                                    if (Methods.MinDistance2D(wan, fan.P2) < hh)
                                    {
                                        wan = new DLine2D(fan.P2, wan.P2);
                                        if (elementIsLine) shiftedElement.P2 = fan.P2;
                                        toolpath.Add(wan);
                                        boundaries.Add(cornerBoundary(fan, wan));
                                        return;
                                    }
                                    // Otherwise fan is rebuilt to end at wan's start, replacing
                                    // the arc piece appended earlier.
                                    fan = new DLine2D(fan.P1, wan.P1);
                                    if (!elementIsLine) toolpath.RemoveAt(toolpath.Count - 1);
                                    toolpath.Add(fan);
                                    if (nextIsLine) shiftedNext.P1 = wan.P1;
                                    else toolpath.Add(wan);
                                    boundaries.Add(cornerBoundary(fan, wan));
                                    return;
                                }
                                if (Methods.MinDistance2D(wan, fan.P2) < hh)
                                {
                                    wan = new DLine2D(fan.P2, wan.P2);
                                    if (elementIsLine) shiftedElement.P2 = fan.P2;
                                    toolpath.Add(wan);
                                    boundaries.Add(cornerBoundary(fan, wan));
                                    return;
                                }
                                // Neither end is near: one straight line from fan's start to wan's
                                // end replaces both extensions.
                                if (!elementIsLine) toolpath.RemoveAt(toolpath.Count - 1);
                                toolpath.Add(new DLine2D(fan.P1, wan.P2));
                                return;
                            }
                            else
                            {
                                // Extensions far apart: jj is the left normal of fan and ss the
                                // direction of wan.
                                Vector2D uu = fan.Displacement.Normalized();
                                Vector2D jj = uu.Rotate90();
                                Vector2D ss = wan.Displacement.Normalized();
                                // A connector is only considered when wan does not point to fan's
                                // left beyond tolerance.
                                if (jj.Dot(ss) <= tolerance)
                                {
                                    Vector2D tr = ss.Rotate90();
                                    // The gap from fan's end to wan's start must not lie behind
                                    // either line beyond tolerance, measured across each line's
                                    // normal.
                                    if (jj.Dot(fan.P2.ToVector2D()) + tolerance > jj.Dot(wan.P1.ToVector2D()) &&
                                        tr.Dot(wan.P1.ToVector2D()) + tolerance > tr.Dot(fan.P2.ToVector2D()))
                                    {
                                        DLine2D extraLine = new DLine2D(fan.P2, wan.P1);
                                        // Grow the extension until the connecting line keeps clear of the shape.
                                        if (Methods.MinDistance2D(shape, extraLine) < gapSize - (tolerance / 2) &&
                                            length <= leadExtension.Value * 10)
                                        {
                                            // The extension grows by 1% and the corner is rebuilt;
                                            // the arc piece appended for fan is removed first so
                                            // it is not added twice.
                                            length *= 1.01;
                                            if (!elementIsLine) toolpath.RemoveAt(toolpath.Count - 1);
                                            continue;
                                        }
                                        // The connector is kept, and the four-sided corner area is
                                        // recorded as a boundary.
                                        toolpath.Add(extraLine);
                                        List<DSegment2D> bound = new List<DSegment2D>();
                                        bound.Add(DSegment2D.Duplicate(fan));
                                        bound.Add(DSegment2D.Duplicate(toolpath[toolpath.Count - 1]));
                                        bound.Add(DSegment2D.Duplicate(wan));
                                        bound.Add(new DLine2D(wan.P2, fan.P1));
                                        boundaries.Add(bound);
                                    }
                                }
                            }
                            if (nextIsLine) shiftedNext.P1 = wan.P1;
                            else toolpath.Add(wan);
                        }
                        // Reached whenever wan is missing or once its handling is done.
                        if (elementIsLine) shiftedElement.P2 = fan.P2;
                        return;
                    }
                }
                // sharpCorners set with no extension length: the corner gets no joining pieces.
                return;
            }
            // Round corners: first try closing small gaps by moving one end onto the other offset.
            if (Methods.MinDistance2D(shiftedElement, shiftedNext.P1) < tolerance)
            {
                shiftedElement.P2 = shiftedNext.P1;
                return;
            }
            if (Methods.MinDistance2D(shiftedNext, shiftedElement.P2) < tolerance)
            {
                shiftedNext.P1 = shiftedElement.P2;
                return;
            }
            // Offsets closer than tolerance meet at the middle of their nearest points.
            if (Methods.MinDistance2D(shiftedElement, shiftedNext) < tolerance)
            {
                DPoint2D xt = Intersections.NearestPoint2DMid(shiftedElement, shiftedNext).Value1;
                shiftedElement.P2 = xt;
                shiftedNext.P1 = xt;
                return;
            }
            // Otherwise a fillet around the original corner point joins the two offsets.
            DArc2D fillet = new DArc2D(next.P1, shiftedElement.P2, shiftedNext.P1, false);
            // The fillet is only added when it is no longer than a half circle plus twice the
            // tolerance.
            if (Methods.Length2D(fillet) <= Math.PI * fillet.Radius + tolerance * 2) // Otherwise it's the site hole completely !!
                toolpath.Add(fillet);
        }

        /// <summary>
        /// Extension that ends at the segment's start, placed extentionLength along the start
        /// tangent. Null in, null out.
        /// </summary>
        public static DLine2D Extention1(DSegment2D segment, double extentionLength)
        {
            if (segment == null) return null;
            Vector2D pt = segment.P1.ToVector2D();
            Vector2D td = segment.Tangent1();
            return new DLine2D(new DPoint2D(pt.Plus(td.Times(extentionLength))), segment.P1);
        }
        /// <summary>
        /// Extension starting at the segment's end and running extentionLength along the end
        /// tangent.
        /// </summary>
        public static DLine2D Extention2(DSegment2D segment, double extentionLength)
        {
            if (segment == null) return null;
            DPoint2D pt = segment.P2;
            Vector2D pp = segment.P2.ToVector2D();
            Vector2D d = segment.Tangent2();
            return new DLine2D(pt, new DPoint2D(pp.Plus(d.Times(extentionLength))));
        }
        /// <summary>
        /// Variant for a zero-length offset: the position comes from the offset, the direction from
        /// the original segment.
        /// </summary>
        public static DLine2D Extention1(DSegment2D segment, double extentionLength, DSegment2D baseSegment)
        {
            if (segment == null) return null;
            Vector2D pt = segment.P1.ToVector2D();
            Vector2D td = baseSegment.Tangent1();
            return new DLine2D(new DPoint2D(pt.Plus(td.Times(extentionLength))), segment.P1);
        }
        /// <summary>
        /// Same as above, at the end of the segment.
        /// </summary>
        public static DLine2D Extention2(DSegment2D segment, double extentionLength, DSegment2D baseSegment)
        {
            if (segment == null) return null;
            DPoint2D pt = segment.P2;
            Vector2D pp = segment.P2.ToVector2D();
            Vector2D d = baseSegment.Tangent2();
            return new DLine2D(pt, new DPoint2D(pp.Plus(d.Times(extentionLength))));
        }

        /// <summary>
        /// Checks that each segment starts within epsilon of where the previous one ended; closed
        /// paths also need the last end near the first start. Empty input is never contiguous; a
        /// single open segment always is.
        /// </summary>
        private static bool contiguousShape(IList<DSegment2D> elements, bool isOpenPath, double epsilon)
        {
            switch (elements.Count)
            {
                case 0:
                    return false;
                case 1:
                    // A lone closed segment only counts when its ends coincide within epsilon.
                    return isOpenPath || elements[0].P1.IsWithinDistance(elements[0].P2, epsilon);
                default:
                    IEnumerator<DSegment2D> it = elements.GetEnumerator();
                    it.MoveNext();
                    DSegment2D first = it.Current;
                    while (it.MoveNext())
                    {
                        DSegment2D second = it.Current;
                        if (!first.P2.IsWithinDistance(second.P1, epsilon)) return false;
                        first = second;
                    }
                    // Open paths pass once every joint is checked.
                    return isOpenPath || elements[0].P1.IsWithinDistance(first.P2, epsilon);
            }
        }



        /// <summary>
        /// Generates a shifted duplicate of a line, with separate offsets for each end.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="gapSize1"></param>
        /// <param name="gapSize2"></param>
        /// <returns></returns>
        public static DSegment2D ShiftLine(
            DSegment2D element,
            double gapSize1, double gapSize2)
        {
            // Only lines are accepted; the cast throws for anything else.
            DLine2D linePart = (DLine2D)element;
            // Some math..
            double dx = linePart.P2.X - linePart.P1.X;
            double dy = linePart.P2.Y - linePart.P1.Y;
            // A zero-length line makes l zero, and the offsets come out as NaN.
            double l = Math.Sqrt(dx * dx + dy * dy);
            double scale1 = gapSize1 / l;
            // Left normal scaled per end. Example: (0,0)→(4,0) with gaps 1 and 2 gives
            // (0,1)→(4,2).
            double mmx1 = -dy * scale1;
            double mmy1 = dx * scale1;
            double scale2 = gapSize2 / l;
            double mmx2 = -dy * scale2;
            double mmy2 = dx * scale2;
            return new DLine2D(
                linePart.P1.X + mmx1,
                linePart.P1.Y + mmy1,
                linePart.P2.X + mmx2,
                linePart.P2.Y + mmy2); // the clone.
        }

        /// <summary>
        /// Generates a shifted duplicate of and element. If Arc, just offset radius.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="gapSize"></param>
        /// <returns></returns>
        public static DSegment2D Shift(
            DSegment2D element,
            double gapSize)
        {
            // Lines move along their left normal. Example: (0,0)→(4,0) with gap 0.5 becomes
            // (0,0.5)→(4,0.5). A zero-length line makes the offsets NaN.
            if (element is DLine2D)
            {
                DLine2D linePart = (DLine2D)element;
                // Some math..
                double dx = linePart.P2.X - linePart.P1.X;
                double dy = linePart.P2.Y - linePart.P1.Y;
                double l = Math.Sqrt(dx * dx + dy * dy);
                double scale = gapSize / l;
                double mmx = -dy * scale;
                double mmy = dx * scale;
                return new DLine2D(
                    linePart.P1.X + mmx,
                    linePart.P1.Y + mmy,
                    linePart.P2.X + mmx,
                    linePart.P2.Y + mmy); // the clone.
            }
            // Anything that is not a DLine2D is cast to an arc, and the cast throws for any other
            // type.
            DArc2D arcPart = (DArc2D)element;
            double r = arcPart.Radius;
            // Invert radius offset as needed.
            double a = arcPart.IncludedAngleInRadians;
            // A positive included angle shrinks the radius by the gap and a negative one grows it.
            // Example, radius 2 and gap 0.5: 1.5 or 2.5.
            if (a > 0)
            {
                // The arc vanishes when the gap reaches its radius; callers treat null as a
                // missing offset.
                if (gapSize >= r) return null; // Gap too big, path disappears..
                gapSize = -gapSize;
            }
            // Same centre, start angle and sweep, with the new radius.
            return new DArc2D(arcPart.Centre, arcPart.Radius + gapSize, arcPart.StartAngleInRadians, arcPart.IncludedAngleInRadians); // the clone.
        }

        /// <summary>
        /// Pair of pieces produced by splitAt.
        /// </summary>
        private sealed class SegmentSplit
        {
            public DSegment2D First;
            public DSegment2D Second;
        }

        /// <summary>
        /// Splits a segment into two copies that meet at midPoint: the first ends there and the
        /// second starts there.
        /// </summary>
        private static SegmentSplit splitAt(
            DSegment2D segment,
            DPoint2D midPoint,
            double tolerance)
        {
            SegmentSplit ret = new SegmentSplit();
            if (segment is DLine2D)
            {
                // The copy constructor builds each piece, then only the shared end is moved.
                DLine2D uni = new DLine2D((DLine2D)segment);
                DLine2D aa = new DLine2D(uni);
                uni.P2 = midPoint;
                aa.P1 = midPoint;
                ret.First = uni;
                ret.Second = aa;
            }
            else
            {
                DArc2D uni = new DArc2D((DArc2D)segment);
                DArc2D aa = new DArc2D(uni);
                uni.P2 = midPoint;
                aa.P1 = midPoint;
                ret.First = uni;
                ret.Second = aa;
            }
            return ret;
        }

        //Add arcs.
        [Obsolete]
        public static void AddSharpKnifeInsideAndOutsideCorners(IList<DSegment2D> path,
            IList<DSegment2D> elements, bool isOutsideShape, bool isOpenPath, double leadingOffset, double trailingOffset,
            double minCornerAngleDegrees, double tolerance, bool isReverseDirection, bool isVCut, 
            bool isVCutFirstPass,
            out IList<SegmentLiftRange> forcedLifts)
        {
            // Zero lead and trail offsets leave the path unchanged.
            forcedLifts = new List<SegmentLiftRange>();
            if (leadingOffset == 0 && trailingOffset == 0)
                return;
            // The path is cleaned with the full tolerance and its contents replaced in place.
            IList<DSegment2D> remedied = CleanupShape(path, isOpenPath, tolerance);
            if (remedied.Count == 0) return;
            path.Clear();
            foreach (var e in remedied)
            {
                path.Add(e);
            }
            if (isVCut)
            {
                // For V-cuts the direction flag becomes true only when it equals isVCutFirstPass.
                // Example: reverse false on the first pass gives false.
                isReverseDirection = isReverseDirection == isVCutFirstPass;
            }
            // Degrees to radians, e.g. 30 becomes about 0.5236.
            double minCornerAngle = minCornerAngleDegrees / 180 * Math.PI;
            List<int> Sharps = new List<int>();
            List<int> Blunts = new List<int>();
            List<int> Pass = new List<int>();
            List<DPoint2D> SharpArcPoint = new List<DPoint2D>();
            List<DPoint2D> BluntArcPoint = new List<DPoint2D>();

            // delta is π minus the angle between the reversed tangents at a joint; its sign gives
            // the turning side. Corners within ±minCornerAngle are ignored, and the return pass of
            // a V-cut uses the opposite sign for sharp.
            if (!isOpenPath)
            {
                if (isVCut && !isVCutFirstPass)
                {
                    double delta0 = Math.PI - DPoint2D.AngleRadians(
                        path[path.Count - 1].Tangent2().Negate(), Vector2D.Zero, path[0].Tangent1().Negate());
                    if (delta0 > minCornerAngle)
                    {
                        Sharps.Add(0);
                        SharpArcPoint.Add(path[0].P1);
                        Pass.Add(0);
                    }
                    else if (delta0 < -minCornerAngle)
                    {
                        Blunts.Add(0);
                        BluntArcPoint.Add(path[0].P1);
                        Pass.Add(0);
                    }
                }
                else
                {
                    double delta0 = Math.PI - DPoint2D.AngleRadians(
                        path[path.Count - 1].Tangent2().Negate(), Vector2D.Zero, path[0].Tangent1().Negate());
                    if (delta0 < -minCornerAngle)
                    {
                        Sharps.Add(0);
                        SharpArcPoint.Add(path[0].P1);
                        Pass.Add(0);
                    }
                    else if (delta0 > minCornerAngle)
                    {
                        Blunts.Add(0);
                        BluntArcPoint.Add(path[0].P1);
                        Pass.Add(0);
                    }
                }
            }
            // Open paths record every corner beyond the threshold as sharp, whatever its side.
            for (int ii = 1; ii < path.Count; ii++)
            {
                if (isOpenPath)
                {
                    double delta = Math.PI - DPoint2D.AngleRadians(
                        path[ii - 1].Tangent2().Negate(), Vector2D.Zero, path[ii].Tangent1().Negate());
                    if (delta > minCornerAngle || delta < -minCornerAngle)
                    {
                        Sharps.Add(ii);
                        SharpArcPoint.Add(path[ii].P1);
                        Pass.Add(ii);
                    }
                }
                else if (isVCut && !isVCutFirstPass)
                {
                    double delta = Math.PI - DPoint2D.AngleRadians(
                        path[ii - 1].Tangent2().Negate(), Vector2D.Zero, path[ii].Tangent1().Negate());
                    if (delta > minCornerAngle)
                    {
                        Sharps.Add(ii);
                        SharpArcPoint.Add(path[ii].P1);
                        Pass.Add(ii);
                    }
                    else if (delta < -minCornerAngle)
                    {
                        Blunts.Add(ii);
                        BluntArcPoint.Add(path[ii].P1);
                        Pass.Add(ii);
                    }
                }
                else
                {
                    double delta = Math.PI - DPoint2D.AngleRadians(
                        path[ii - 1].Tangent2().Negate(), Vector2D.Zero, path[ii].Tangent1().Negate());
                    if (delta < -minCornerAngle)
                    {
                        Sharps.Add(ii);
                        SharpArcPoint.Add(path[ii].P1);
                        Pass.Add(ii);
                    }
                    else if (delta > minCornerAngle)
                    {
                        Blunts.Add(ii);
                        BluntArcPoint.Add(path[ii].P1);
                        Pass.Add(ii);
                    }
                }
            }
            // One group per path segment, so corners can be changed without losing track of the
            // original index.
            List<SegmentPath2> pseudoPath = new List<SegmentPath2>();
            int idx = 0;
            foreach (var p in path)
            {
                SegmentPath2 seg = new SegmentPath2();
                seg.originalIndex = idx++;
                seg.Segments.Add(p);
                pseudoPath.Add(seg);
            }
            // Unlike the newer version, negative offsets act on blunt corners and positive ones on
            // sharp corners.
            if (leadingOffset < 0 || trailingOffset < 0)
            {
                for (int ii = 0; ii < Blunts.Count; ii++)
                {
                    addSharpKnife(Blunts[ii], BluntArcPoint[ii],
                        leadingOffset, trailingOffset,
                        pseudoPath, path, isOutsideShape, isOpenPath, Pass, tolerance, isReverseDirection,
                        isVCut, isVCutFirstPass, false);
                }
            }
            if (leadingOffset > 0 || trailingOffset > 0)
            {
                for (int ii = 0; ii < Sharps.Count; ii++)
                {
                    addSharpKnife(Sharps[ii], SharpArcPoint[ii],
                        leadingOffset, trailingOffset,
                        pseudoPath, path, isOutsideShape, isOpenPath, Pass, tolerance,
                        isReverseDirection, isVCut, isVCutFirstPass, true);
                }
            }
            // The path is rebuilt from the groups, and lifts are placed at both ends of each spur.
            path.Clear();
            SegmentLiftRange firstLift = null;
            foreach (SegmentPath2 seg in pseudoPath)
            {
                if (seg.forcedLiftBefore)
                {
                    int n = path.Count;
                    // Special case so that this will be the final lift on the way back.
                    if (n == 0)
                    {
                        // A spur before the first segment gets its first lift placed at the end of
                        // the final segment once the path is complete.
                        firstLift = new SegmentLiftRange();
                        firstLift.Length = tolerance / 10;
                    }
                    else
                    {
                        SegmentLiftRange lift = new SegmentLiftRange();
                        lift.Length = tolerance / 10;
                        lift.StartSegment = n - 1;
                        lift.StartPosition = Methods.Length2D(path[n - 1]) - (tolerance / 20);
                        forcedLifts.Add(lift);
                    }
                    // Each lift starts tolerance/20 before the end of its segment and runs
                    // tolerance/10, so it straddles the joint. Example: tolerance 0.1 gives a
                    // start 0.005 before the end and a length of 0.01.
                    SegmentLiftRange lift2 = new SegmentLiftRange();
                    lift2.Length = tolerance / 10;
                    lift2.StartSegment = n;
                    lift2.StartPosition = Methods.Length2D(seg.Segments[0]) - (tolerance / 20);
                    forcedLifts.Add(lift2);

                }
                foreach (DSegment2D d in seg.Segments)
                {
                    path.Add(d);
                }
                // Spur at the end of a group: lifts at the end of the segment before it and at the
                // end of the spur.
                if (seg.forcedLiftAfter)
                {
                    int n = path.Count - 1;
                    // Special case so that this will be the final lift on the way back.
                    if (n == 0)
                    {
                        firstLift = new SegmentLiftRange();
                        firstLift.Length = tolerance / 10;
                    }
                    else
                    {
                        SegmentLiftRange lift = new SegmentLiftRange();
                        lift.Length = tolerance / 10;
                        lift.StartSegment = n - 1;
                        lift.StartPosition = Methods.Length2D(path[n - 1]) - (tolerance / 20);
                        forcedLifts.Add(lift);
                    }
                    SegmentLiftRange lift2 = new SegmentLiftRange();
                    lift2.Length = tolerance / 10;
                    lift2.StartSegment = n;
                    lift2.StartPosition = Methods.Length2D(path[n]) - (tolerance / 20);
                    forcedLifts.Add(lift2);

                }
            }
            // Deferred lift on the last segment, covering the joint back to the start of the
            // route.
            if (firstLift != null)
            {
                firstLift.StartSegment = path.Count - 1;
                firstLift.StartPosition = Methods.Length2D(path[path.Count - 1]) - (tolerance / 20);
                forcedLifts.Add(firstLift);
            }

        }

        /// <summary>
        /// One group per original path segment: its Segments start with that segment and collect
        /// spurs and trims, and its flags mark where lifts are needed.
        /// </summary>
        private class SegmentPath2
        {
            /// <summary>
            /// Index of the original segment in the path.
            /// </summary>
            public int originalIndex;
            /// <summary>
            /// Set when a spur was inserted at the start of the group.
            /// </summary>
            public bool forcedLiftBefore;
            /// <summary>
            /// Set when a spur was appended at the end of the group.
            /// </summary>
            public bool forcedLiftAfter;
            public List<DSegment2D> Segments = new List<DSegment2D>(); // One original segment.
        }

        /// <summary>
        /// Sends positive offset parts to sharp handling and negated negative parts to blunt
        /// handling. Example: lead -2 and trail 3 give the sharp side (0, 3) and the blunt side (2,
        /// 0).
        /// </summary>
        private static void addSharpKnife(int mid, DPoint2D useDoint,
            double leadOffset, double trailingOffset, List<SegmentPath2> pseudoPath,
            IList<DSegment2D> path,
            bool isOutsideShape, bool isOpenPath,
            List<int> Pass, double tolerance, bool isReverseDirection,
            bool isVCut, bool isVCutFirstPass, bool addOrTrim)
        {
            if (addOrTrim)
            {
                // Negative parts are clamped to zero, so only positive offsets reach
                // applySharpCorner.
                applySharpCorner(mid, useDoint, Math.Max(leadOffset, 0), Math.Max(trailingOffset, 0),
                    pseudoPath, path, isOutsideShape, isOpenPath, Pass, tolerance,
                    isReverseDirection, isVCut, isVCutFirstPass);
                return;
            }
            // Negative offsets are negated into positive lengths.
            applyBluntCorner(mid, useDoint, Math.Max(-leadOffset, 0), Math.Max(-trailingOffset, 0),
                pseudoPath, path, isOutsideShape, isOpenPath, Pass, tolerance,
                isReverseDirection, isVCut, isVCutFirstPass);
        }

        /// <summary>
        /// Prepares a sharp corner: picks the spur length, swaps lead and trail for reversed cuts
        /// that have a lead, then calls adjustCornerSegments with a margin of tolerance.
        /// Out-of-range indices and the start of an open path are ignored.
        /// </summary>
        private static void applySharpCorner(int mid, DPoint2D corner,
            double leadOffset, double trailOffset, List<SegmentPath2> pseudoPath,
            IList<DSegment2D> path, bool isOutsideShape, bool isOpenPath,
            List<int> pass, double tolerance, bool isReverseDirection,
            bool isVCut, bool isVCutFirstPass)
        {
            if (mid < 0 || mid >= path.Count) return;
            if (isOpenPath && mid == 0) return;
            // Chosen before the swap: the trail offset on a V-cut return pass, otherwise the lead
            // offset.
            double extension = isVCut && !isVCutFirstPass ? trailOffset : leadOffset;
            // Taken before the swap, so only a non-zero original lead enables adjusting the run
            // into the corner.
            bool adjustLagging = leadOffset != 0;
            if (adjustLagging && isReverseDirection)
            {
                double swap = leadOffset;
                leadOffset = trailOffset;
                trailOffset = swap;
            }
            // Spurs run the other way on reversed plain cuts and on V-cut return passes.
            bool reverseSpur = (isReverseDirection && !isVCut) || (isVCut && !isVCutFirstPass);
            adjustCornerSegments(mid, corner, leadOffset, trailOffset, extension, adjustLagging, tolerance,
                pseudoPath, path, isOutsideShape, isOpenPath, pass, tolerance, reverseSpur);
        }

        /// <summary>
        /// Prepares a blunt corner: the spur length is chosen the opposite way from
        /// applySharpCorner, lead and trail swap whenever the cut is reversed, and the margin is a
        /// fixed 1 unit.
        /// </summary>
        private static void applyBluntCorner(int mid, DPoint2D corner,
            double leadOffset, double trailOffset, List<SegmentPath2> pseudoPath,
            IList<DSegment2D> path, bool isOutsideShape, bool isOpenPath,
            List<int> pass, double tolerance, bool isReverseDirection,
            bool isVCut, bool isVCutFirstPass)
        {
            if (mid < 0 || mid >= path.Count) return;
            if (isOpenPath && mid == 0) return;
            // Lead on a V-cut return pass, otherwise trail.
            double extension = isVCut && !isVCutFirstPass ? leadOffset : trailOffset;
            if (isReverseDirection)
            {
                double swap = leadOffset;
                leadOffset = trailOffset;
                trailOffset = swap;
            }
            bool reverseSpur = (isReverseDirection && !isVCut) || (isVCut && !isVCutFirstPass);
            // Here adjustLagging is tested after the swap.
            adjustCornerSegments(mid, corner, leadOffset, trailOffset, extension, leadOffset != 0, 1,
                pseudoPath, path, isOutsideShape, isOpenPath, pass, tolerance, reverseSpur);
        }

        /// <summary>
        /// Short line leaving the corner along the tangent, used when a straight run is too short for the knife.
        /// </summary>
        private static DLine2D cornerSpur(Vector2D tangent, Vector2D point, double extension, bool reverse, out DPoint2D tip)
        {
            // Root is extension back along the tangent from the point, tip one unit further.
            // Example: point (0,0), tangent (1,0), extension 2 give root (-2,0) and tip (-3,0);
            // reverse only changes the line's direction.
            DPoint2D root = new DPoint2D(point.Minus(tangent.Times(extension)));
            tip = new DPoint2D(point.Minus(tangent.Times(extension + 1)));
            return reverse ? new DLine2D(tip, root) : new DLine2D(root, tip);
        }

        /// <summary>
        /// Make sure the runs before and after a corner are long enough for the knife,
        /// trimming them or adding spurs as needed.
        /// </summary>
        private static void adjustCornerSegments(int mid, DPoint2D corner,
            double leadOffset, double trailOffset, double extension, bool adjustLagging, double margin,
            List<SegmentPath2> pseudoPath, IList<DSegment2D> path,
            bool isOutsideShape, bool isOpenPath, List<int> pass, double tolerance, bool reverseSpur)
        {
            DPoint2D tip;
            // Run into the corner: lengthen or trim the previous group so the knife has leadOffset
            // plus margin to work with.
            if (adjustLagging)
            {
                int previous = mid == 0 ? pseudoPath.Count - 1 : mid - 1;
                List<DSegment2D> previousSegments = pseudoPath[previous].Segments;
                int last = previousSegments.Count - 1;
                // The previous group no longer ends at the corner, because an earlier corner
                // trimmed it; a closed path then only gets a spur.
                if (last < 0 || previousSegments[last].P2 != corner)
                {
                    if (!isOpenPath)
                    {
                        DLine2D spur = cornerSpur(path[previous].Tangent2(), path[previous].P2.ToVector2D(),
                            extension, reverseSpur, out tip);
                        // A spur is kept only when its tip lies on the cut side: outside the path
                        // for outside shapes, inside for inside shapes.
                        if (isOutsideShape != Methods.IsWithin2D(path, tip))
                        {
                            previousSegments.Add(spur);
                            pseudoPath[previous].forcedLiftAfter = true;
                        }
                    }
                }
                else
                {
                    // Measure the connected run leading into the corner.
                    double available = Methods.Length2D(previousSegments[last]);
                    // Walks backwards through connected segments, across groups, adding lengths
                    // until the run is long enough.
                    DPoint2D start = previousSegments[last].P1;
                    int group = previous;
                    int index = last;
                    while (available < leadOffset + margin)
                    {
                        // Stops at the start of a group that begins at another corner, at an empty
                        // group, or at a gap in connectivity.
                        if (index == 0 && pass.Contains(group)) break;
                        index--;
                        if (index < 0)
                        {
                            group--;
                            if (group < 0) group = pseudoPath.Count - 1;
                            if (pseudoPath[group].Segments.Count == 0) break;
                            index = pseudoPath[group].Segments.Count - 1;
                        }
                        if (pseudoPath[group].Segments[index].P2 != start) break;
                        available += Methods.Length2D(pseudoPath[group].Segments[index]);
                        start = pseudoPath[group].Segments[index].P1;
                    }
                    // Example: lead 3, margin 0.1 and connected lengths 1 and 1.5 give 2.5, short
                    // of 3.1; 2.5 is also under lead + 1 = 4, so this branch trims what the run
                    // offers, here all of it.
                    if (leadOffset < 0 || available < leadOffset + 1)
                    {
                        DLine2D spur = null;
                        bool addSpur = false;
                        if (!isOpenPath)
                        {
                            spur = cornerSpur(path[previous].Tangent2(), path[previous].P2.ToVector2D(),
                                extension, reverseSpur, out tip);
                            addSpur = isOutsideShape != Methods.IsWithin2D(path, tip);
                        }
                        DSegment2D lastSegment = previousSegments[previousSegments.Count - 1];
                        // Trims at most leadOffset unless a spur will be added and the last
                        // segment is a line at least as long as the run.
                        if (!addSpur || lastSegment is DArc2D || Methods.Length2D(lastSegment) < available)
                            available = Math.Min(available, leadOffset);
                        trimBackward(pseudoPath, previous, available, tolerance, 0);
                        if (addSpur)
                        {
                            previousSegments.Add(spur);
                            pseudoPath[previous].forcedLiftAfter = true;
                        }
                    }
                    else
                    {
                        // The run is long enough: leadOffset is trimmed and a segment ending
                        // within tolerance of the cut is removed whole.
                        trimBackward(pseudoPath, previous, leadOffset, tolerance, tolerance);
                    }
                }
            }
            // Zero trail offset leaves the run leaving the corner alone.
            if (trailOffset == 0) return;

            List<DSegment2D> currentSegments = pseudoPath[mid].Segments;
            // The current group no longer starts at the corner: open paths stop here, and closed
            // paths may get a spur before the group.
            if (currentSegments.Count == 0 || currentSegments[0].P1 != corner)
            {
                if (isOpenPath) return;
                DLine2D spur = cornerSpur(path[mid].Tangent1(), path[mid].P1.ToVector2D(),
                    extension, reverseSpur, out tip);
                if (isOutsideShape != Methods.IsWithin2D(path, tip))
                {
                    currentSegments.Insert(0, spur);
                    pseudoPath[mid].forcedLiftBefore = true;
                }
                return;
            }
            // Measure the connected run leaving the corner.
            double run = Methods.Length2D(currentSegments[0]);
            DPoint2D end = currentSegments[0].P2;
            int segmentIndex = 0;
            int segmentGroup = mid;
            // Measures the connected run forward, stopping before a group that begins at another
            // corner.
            while (run < trailOffset + margin)
            {
                int following = segmentGroup + 1;
                if (following == pseudoPath.Count) following = 0;
                // At the last segment of a group whose successor starts a corner, the count stops.
                if (segmentIndex == pseudoPath[segmentGroup].Segments.Count - 1 && pass.Contains(following)) break;
                segmentIndex++;
                if (segmentIndex == pseudoPath[segmentGroup].Segments.Count)
                {
                    segmentGroup++;
                    if (segmentGroup == pseudoPath.Count) segmentGroup = 0;
                    if (pseudoPath[segmentGroup].Segments.Count == 0) break;
                    segmentIndex = 0;
                }
                if (pseudoPath[segmentGroup].Segments[segmentIndex].P1 != end) break;
                run += Methods.Length2D(pseudoPath[segmentGroup].Segments[segmentIndex]);
                end = pseudoPath[segmentGroup].Segments[segmentIndex].P2;
            }
            // Short runs are trimmed by what is there and may get a spur, as on the lagging side.
            if (run < trailOffset + margin)
            {
                DLine2D spur = null;
                bool addSpur = false;
                if (!isOpenPath)
                {
                    spur = cornerSpur(path[mid].Tangent1(), path[mid].P1.ToVector2D(),
                        extension, reverseSpur, out tip);
                    addSpur = isOutsideShape != Methods.IsWithin2D(path, tip);
                }
                DSegment2D firstSegment = currentSegments[0];
                if (!addSpur || firstSegment is DArc2D || Methods.Length2D(firstSegment) < run)
                    run = Math.Min(run, trailOffset);
                trimForward(pseudoPath, mid, run, tolerance, 0);
                if (addSpur)
                {
                    currentSegments.Insert(0, spur);
                    pseudoPath[mid].forcedLiftBefore = true;
                }
            }
            else
            {
                // Long run: trailOffset is trimmed from the start.
                trimForward(pseudoPath, mid, trailOffset, tolerance, tolerance);
            }
        }

        /// <summary>
        /// Remove the given length from the end of a group, continuing into the previous groups.
        /// </summary>
        private static void trimBackward(List<SegmentPath2> pseudoPath, int group, double length,
            double tolerance, double lowerMargin)
        {
            // Trims from the end of the group backwards, moving into earlier groups and wrapping
            // round the ring.
            int index = pseudoPath[group].Segments.Count - 1;
            while (length > 0)
            {
                List<DSegment2D> segments = pseudoPath[group].Segments;
                double segmentLength = Methods.Length2D(segments[index]);
                // A segment longer than the remaining length plus tolerance is shortened, which
                // finishes. Example: length 2, tolerance 0.1, segment 3: it is cut to 1.
                if (segmentLength > length + tolerance)
                {
                    segments[index] = Methods.GetUntil2D(segments[index], segmentLength - length);
                    return;
                }
                // A segment shorter than the remaining length minus lowerMargin is removed and the
                // rest carries over: a segment of 1.5 with 2 to go leaves 0.5 for the one before.
                if (segmentLength < length - lowerMargin)
                {
                    segments.RemoveAt(index);
                    length -= segmentLength;
                    index--;
                    if (index < 0)
                    {
                        group--;
                        if (group < 0) group = pseudoPath.Count - 1;
                        if (pseudoPath[group].Segments.Count == 0) return;
                        index = pseudoPath[group].Segments.Count - 1;
                    }
                }
                else
                {
                    // A segment within the band around the remaining length is removed whole,
                    // which finishes.
                    segments.RemoveAt(index);
                    return;
                }
            }
        }

        /// <summary>
        /// Remove the given length from the start of a group, continuing into the following groups.
        /// </summary>
        private static void trimForward(List<SegmentPath2> pseudoPath, int group, double length,
            double tolerance, double lowerMargin)
        {
            // Mirror of trimBackward, trimming from the start and moving into later groups. The
            // starting group must not be empty.
            while (length > 0)
            {
                List<DSegment2D> segments = pseudoPath[group].Segments;
                double segmentLength = Methods.Length2D(segments[0]);
                // GetRemainderAfter2D keeps the part of the segment beyond length.
                if (segmentLength > length + tolerance)
                {
                    segments[0] = Methods.GetRemainderAfter2D(segments[0], length);
                    return;
                }
                if (segmentLength < length - lowerMargin)
                {
                    segments.RemoveAt(0);
                    length -= segmentLength;
                    // Once a group is emptied, trimming goes on in the next group round the ring,
                    // stopping at an empty one.
                    if (segments.Count == 0)
                    {
                        group++;
                        if (group == pseudoPath.Count) group = 0;
                        if (pseudoPath[group].Segments.Count == 0) return;
                    }
                }
                else
                {
                    segments.RemoveAt(0);
                    return;
                }
            }
        }

        /// <summary>
        /// A lift is given by a segment index in the route, a distance along that segment and a
        /// length.
        /// </summary>
        public class SegmentLiftRange
        {
            public int StartSegment;
            public double StartPosition;
            public double Length;
        }

        /// <summary>
        /// Adds short knife spurs at blunt corners and trims the path at sharp corners.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="elements"></param>
        /// <param name="isOutsideShape"></param>
        /// <param name="isOpenPath"></param>
        /// <param name="leadingOffset"></param>
        /// <param name="trailingOffset"></param>
        /// <param name="minCornerAngleDegrees"></param>
        /// <param name="tolerance"></param>
        /// <param name="isReverseDirection"></param>
        /// <param name="isVCutReturnPath"></param>
        /// <param name="forcedLifts"></param>
        public static void AddSharpKnifeInsideAndOutsideCorners2(
            IList<DSegment2D> path, 
            IList<DSegment2D> elements, 
            bool isOutsideShape, 
            bool isOpenPath, 
            double leadingOffset, 
            double trailingOffset,
            double minCornerAngleDegrees, 
            double tolerance, 
            bool isReverseDirection, 
            bool isVCutReturnPath,
            out IList<SegmentLiftRange> forcedLifts)
        {
            // Zero offsets leave the path and return no lifts.
            forcedLifts = new List<SegmentLiftRange>();
            if (leadingOffset == 0 && trailingOffset == 0)
                return;
            // The path list keeps its identity; its contents are replaced by the cleaned segments.
            IList<DSegment2D> remedied = CleanupShape(path, isOpenPath, tolerance);
            if (remedied.Count == 0) return;
            path.Clear();
            foreach (var e in remedied)
            {
                path.Add(e);
            }

            // Closed paths are turned round for processing whenever the area sign, isOutsideShape
            // and the direction flag combine that way. Example: positive area, inside shape and
            // forward direction give (true != false) == false, which is false, so doSwap is true.
            bool doSwap = !isOpenPath && !(((Methods.AreaLineIntegral(path) > 0) != isOutsideShape) == isReverseDirection);
            if (doSwap)
            {
                DSegment2D.Swap(path);
            }
            double minCornerAngle = minCornerAngleDegrees / 180 * Math.PI;
            List<int> Sharps;
            List<int> Blunts;
            List<int> Pass;
            List<DPoint2D> SharpArcPoint;
            List<DPoint2D> BluntArcPoint;
            // Sharps and blunts are corner group indices with their points; Pass lists every
            // corner group.
            determineCorners(
                path, 
                isOpenPath, 
                isOutsideShape, 
                isReverseDirection, 
                isVCutReturnPath, 
                minCornerAngle, 
                out Sharps, 
                out Blunts, 
                out Pass, 
                out SharpArcPoint, 
                out BluntArcPoint);
            List<SegmentPath2> pseudoPath = createSegmentPath2(path);
            // Positive offsets add spurs at blunt corners.
            if (leadingOffset > 0 || trailingOffset > 0)
            {
                for (int ii = 0; ii < Blunts.Count; ii++)
                {
                    addSharpKnife2(
                        Blunts[ii], 
                        BluntArcPoint[ii],
                        System.Math.Max(0, leadingOffset),
                        System.Math.Max(0, trailingOffset),
                        pseudoPath,
                        path,
                        isOutsideShape, 
                        isOpenPath, 
                        Pass,
                        tolerance,
                        isReverseDirection);
                }
            }
            // Negative offsets trim the runs at sharp corners. trimSharpKnife2 trims the run
            // before the corner by its third argument, so lead -1 and trail -2 trim 2 before the
            // corner and 1 after it.
            if (leadingOffset < 0 || trailingOffset < 0)
            {
                for (int ii = 0; ii < Sharps.Count; ii++)
                {
                    trimSharpKnife2(
                        Sharps[ii], 
                        SharpArcPoint[ii],
                        System.Math.Max(0, -trailingOffset),
                        System.Math.Max(0, -leadingOffset),
                        pseudoPath,
                        path, 
                        isOutsideShape, 
                        isOpenPath, 
                        Pass,
                        tolerance, 
                        isReverseDirection);
                }
            }
            path.Clear();
            // Each spur is lifted at both of its ends. A lift is kept as the joint it straddles:
            // joint k runs from the end of path[k] into the next segment, and -1 is the closing
            // joint of the route.
            List<int> liftJoints = new List<int>();
            foreach (SegmentPath2 seg in pseudoPath)
            {
                // A spur at the start of a group is lifted at the joint into it and at the joint
                // out of it; on the first group the first joint is -1.
                if (seg.forcedLiftBefore)
                {
                    liftJoints.Add(path.Count - 1);
                    liftJoints.Add(path.Count);
                }
                foreach (DSegment2D d in seg.Segments)
                {
                    path.Add(d);
                }
                // A spur at the end of a group: joints Count-2 and Count-1 lie on either side of
                // it.
                if (seg.forcedLiftAfter)
                {
                    liftJoints.Add(path.Count - 2);
                    liftJoints.Add(path.Count - 1);
                }
            }
            // Restores the caller's direction; the joint indices are mapped to match below.
            if (!isOpenPath)
            {
                if (doSwap)
                {
                    DSegment2D.Swap(path);
                }
            }
            // As in AddSharpKnifeInsideAndOutsideCorners, each lift starts tolerance/20 before the
            // end of the segment at its joint and runs for tolerance/10. The swap turns joint k
            // into joint Count - 2 - k, wrapping round.
            foreach (int joint in liftJoints)
            {
                // Joint -1 is the closing joint. Example of the mapping: 5 segments and joint 1
                // give (10 - 2 - 1) % 5 = 2, i.e. 5 - 2 - 1, and the closing joint 4 maps to
                // itself.
                int k = joint < 0 ? path.Count - 1 : joint;
                if (doSwap)
                {
                    k = (2 * path.Count - 2 - k) % path.Count;
                }
                SegmentLiftRange lift = new SegmentLiftRange();
                lift.Length = tolerance / 10;
                lift.StartSegment = k;
                // The lift position is measured on the path as it is after the swap back.
                lift.StartPosition = Methods.Length2D(path[k]) - (tolerance / 20);
                forcedLifts.Add(lift);
            }
        }

        /// <summary>
        /// Create list of SegmentPath2 (path objects consolidating all correspondant segments map per original path line/arcs.
        /// This will map the final path segments back ot the original ones. Used in finding corners.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static List<SegmentPath2> createSegmentPath2(IList<DSegment2D> path)
        {
            // Groups follow the path order, each holding its single original segment.
            List<SegmentPath2> pseudoPath = new List<SegmentPath2>();
            int idx = 0;
            foreach (var p in path)
            {
                SegmentPath2 seg = new SegmentPath2();
                seg.originalIndex = idx++;
                seg.Segments.Add(p);
                pseudoPath.Add(seg);
            }
            return pseudoPath;
        }

        /// <summary>
        /// Classifies joints by the sign of delta, π minus the angle between the reversed tangents.
        /// On closed paths, negative delta beyond the threshold is blunt and positive is sharp,
        /// including the closing joint 0. On open paths every corner beyond the threshold is in
        /// both lists. Pass gets every recorded index.
        /// </summary>
        private static void determineCorners(
            IList<DSegment2D> path, 
            bool isOpenPath, 
            bool isOutsideShape, 
            bool isReverseDirection, 
            bool isVCutReturnPath,
            double minCornerAngle,
            out List<int> sharps, 
            out List<int> blunts, 
            out List<int> pass, 
            out List<DPoint2D> sharpArcPoint, 
            out List<DPoint2D> bluntArcPoint)
        {
            sharps = new List<int>();
            blunts = new List<int>();
            pass = new List<int>();
            sharpArcPoint = new List<DPoint2D>();
            bluntArcPoint = new List<DPoint2D>();

            // The closing joint from the last segment to the first is checked only on closed
            // paths.
            if (!isOpenPath)
            {
                double delta0 = Math.PI - DPoint2D.AngleRadians(
                    path[path.Count - 1].Tangent2().Negate(), Vector2D.Zero, path[0].Tangent1().Negate());
                if (delta0 < -minCornerAngle)
                {
                    blunts.Add(0);
                    bluntArcPoint.Add(path[0].P1);
                    pass.Add(0);
                }
                else if (delta0 > minCornerAngle)
                {
                    sharps.Add(0);
                    sharpArcPoint.Add(path[0].P1);
                    pass.Add(0);
                }
            }
            // Index ii is the group whose start is the corner.
            for (int ii = 1; ii < path.Count; ii++)
            {
                if (isOpenPath)
                {
                    double delta = Math.PI - DPoint2D.AngleRadians(
                        path[ii - 1].Tangent2().Negate(), Vector2D.Zero, path[ii].Tangent1().Negate());
                    // Open paths record corners on either side in both lists, so both spur and
                    // trim handling apply to them.
                    if (delta > minCornerAngle || delta < -minCornerAngle)
                    {
                        sharps.Add(ii);
                        sharpArcPoint.Add(path[ii].P1);
                        blunts.Add(ii);
                        bluntArcPoint.Add(path[ii].P1);
                        pass.Add(ii);
                    }
                }
                else
                {
                    double delta = Math.PI - DPoint2D.AngleRadians(
                        path[ii - 1].Tangent2().Negate(), Vector2D.Zero, path[ii].Tangent1().Negate());
                    if (delta < -minCornerAngle)
                    {
                        blunts.Add(ii);
                        bluntArcPoint.Add(path[ii].P1);
                        pass.Add(ii);
                    }
                    else if (delta > minCornerAngle)
                    {
                        sharps.Add(ii);
                        sharpArcPoint.Add(path[ii].P1);
                        pass.Add(ii);
                    }
                }
            }
            // On a closed V-cut return pass the two lists and their points are exchanged.
            if (!isOpenPath)
            {
                if (isVCutReturnPath)
                {
                    List<int> swap_i = sharps;
                    sharps = blunts;
                    blunts = swap_i;
                    List<DPoint2D> swap = sharpArcPoint;
                    sharpArcPoint = bluntArcPoint;
                    bluntArcPoint = swap;
                }
            }
        }

        /// <summary>
        /// Adds a spur at a blunt corner on each side allowed by its offset. On each side, the spur
        /// points along the tangent of the segment next to the corner. Probes are tried at 100%,
        /// 90%, down to 10% of the offset.
        /// </summary>
        private static void addSharpKnife2(
            int mid, 
            DPoint2D useDoint,
            double leadingOffset, 
            double trailingOffset, 
            List<SegmentPath2> pseudoPath,
            IList<DSegment2D> path,
            bool isOutsideShape, 
            bool isOpenPath,
            List<int> pass, 
            double tolerance, 
            bool isReverseDirection)
        {
            // Add segments before the corner that are too short to hold
            // drag forces on the cutter.
            if (trailingOffset > 0)
            {
                // The group before the corner, wrapping to the last one for corner 0.
                int previous = mid == 0 ? path.Count - 1 : mid - 1;
                List<DSegment2D> previousSegments = pseudoPath[previous].Segments;
                if (previousSegments.Count != 0)
                {
                    int lastDSegment2D = previousSegments.Count - 1;
                    DSegment2D previousSegment = null;
                    do
                    {
                        if (Methods.Length2D(previousSegments[lastDSegment2D]) > 0)
                        {
                            previousSegment = previousSegments[lastDSegment2D--];
                        }
                    } while (previousSegment == null && lastDSegment2D >= 0);
                    if (previousSegment != null)
                    {
                        Vector2D direction = previousSegment.Tangent2();
                        // Stop at the end of the tangent 
                        // or when the segment crosses the path center line..
                        for (int jj = 10; jj > 0; jj--)
                        {
                            // Example: trailingOffset 2 tries points 2.0, 1.8, down to 0.2 from
                            // the corner.
                            double scale = ((double)jj) / 10;
                            DPoint2D point = new DPoint2D(useDoint.ToVector2D() + direction * scale * trailingOffset);
                            // A probe is taken when it lies within tolerance of the path or on the
                            // cut side given by isOutsideShape.
                            if (Methods.MinDistance2D(path, point) < tolerance
                                || isOutsideShape != Methods.IsWithin2D(path, point))
                            {
                                // The spur goes out from the corner to the probe, and the lift
                                // flag marks a lift at its end.
                                DSegment2D added = new DLine2D(useDoint, point);
                                previousSegments.Add(added);
                                pseudoPath[previous].forcedLiftAfter = true;
                                break;
                            }
                        }
                    }
                }
            }
            // Add segment after the corner that are too short to hold
            // drag forces on the cutter.
            if (leadingOffset > 0)
            {
                // An empty group at the corner gets no spur after the corner.
                List<DSegment2D> thisSegments = pseudoPath[mid].Segments;
                if (thisSegments.Count == 0)
                {
                    return;
                }
                int firstDSegment2D = 0;
                DSegment2D currentSegment = null;
                do
                {
                    if (Methods.Length2D(thisSegments[firstDSegment2D]) > 0)
                    {
                        currentSegment = thisSegments[firstDSegment2D++];
                    }
                } while (currentSegment == null && firstDSegment2D < thisSegments.Count);
                if (currentSegment == null)
                {
                    return;
                }
                Vector2D direction = currentSegment.Tangent1();
                // Stop at the end of the tangent.
                for (int jj = 10; jj > 0; jj--)
                {
                    double scale = ((double)jj) / 10;
                    DPoint2D point = new DPoint2D(useDoint.ToVector2D() + direction * scale * leadingOffset);
                    if (Methods.MinDistance2D(path, point) < tolerance
                        || isOutsideShape != Methods.IsWithin2D(path, point))
                    {
                        // This spur comes in from the probe to the corner and is put at the start
                        // of the group.
                        DSegment2D added = new DLine2D(point, useDoint);
                        thisSegments.Insert(0, added);
                        pseudoPath[mid].forcedLiftBefore = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Trims a sharp corner: the connected run before it loses leadingOffset from its end and
        /// the run after it loses trailingOffset from its start. The lists are the live group
        /// lists, so the trims edit pseudoPath directly.
        /// </summary>
        private static void trimSharpKnife2(
            int mid,
            DPoint2D useDoint,
            double leadingOffset,
            double trailingOffset,
            List<SegmentPath2> pseudoPath,
            IList<DSegment2D> path,
            bool isOutsideShape,
            bool isOpenPath,
            List<int> pass,
            double tolerance,
            bool isReverseDirection)
        {
            // Shorten the path before the corner by the leading distance.
            List<List<DSegment2D>> laggingSegments = getLaggingList(isOpenPath, mid, pseudoPath, pass);
            if (laggingSegments.Count != 0)
            {
                double remaining = leadingOffset;
                // Stops once what remains is within tolerance. Example: 2 to trim with tolerance
                // 0.1 and last segments 1.2 then 3: 1.2 ≤ 2.1 is removed, leaving 0.8; then 3 is
                // cut to 2.2.
                while (remaining > tolerance && laggingSegments.Count > 0)
                {
                    List<DSegment2D> segments = laggingSegments[laggingSegments.Count - 1];
                    if (segments.Count == 0)
                    {
                        laggingSegments.RemoveAt(laggingSegments.Count - 1);
                    }
                    else
                    {
                        double length = Methods.Length2D(segments[segments.Count - 1]);
                        // A segment no longer than the remainder plus tolerance is removed whole.
                        if (length <= remaining + tolerance)
                        {
                            remaining -= length;
                            segments.RemoveAt(segments.Count - 1);
                        }
                        else
                        {
                            // Otherwise it is cut so that exactly the remainder is removed.
                            segments[segments.Count - 1] = Methods.GetUntil2D(segments[segments.Count - 1], length - remaining);
                            remaining = 0;
                        }
                    }
                }
            }
            // Shorten the path after the corner by the trailing distance.
            List<List<DSegment2D>> leadingSegments = getLeadingList(isOpenPath, mid, pseudoPath, pass);
            // Empty only when there is no group to trim after the corner.
            if (leadingSegments.Count == 0)
            {
                return;
            }
            double rest = trailingOffset;
            // Mirror of the loop above, working from the start of the first group after the
            // corner.
            while (rest > tolerance && leadingSegments.Count > 0)
            {
                List<DSegment2D> segments = leadingSegments[0];
                if (segments.Count == 0)
                {
                    leadingSegments.RemoveAt(0);
                }
                else
                {
                    double length = Methods.Length2D(segments[0]);
                    if (length <= rest + tolerance)
                    {
                        rest -= length;
                        segments.RemoveAt(0);
                    }
                    else
                    {
                        segments[0] = Methods.GetRemainderAfter2D(segments[0], rest);
                        rest = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the groups of the run that ends at corner group indexOfSegments, earliest first.
        /// Going back from the previous group, it stops once it reaches a group that starts at a
        /// corner, and includes it. Example: corner 5 with Pass {2, 5} gives groups [2, 3, 4].
        /// </summary>
        private static List<List<DSegment2D>> getLaggingList(bool isOpenPath, int indexOfSegments,
            List<SegmentPath2> pseudoPath, List<int> Pass)
        {
            int previous = indexOfSegments == 0 ? pseudoPath.Count - 1 : indexOfSegments - 1;
            List<DSegment2D> ret = pseudoPath[previous].Segments;
            List<List<DSegment2D>> concatenation = new List<List<DSegment2D>>();
            concatenation.Add(ret);
            List<List<DSegment2D>> ret2 = concatenation;
            // Pass always includes the corner itself, so on a closed path the walk ends at the
            // latest after one full turn.
            while (!Pass.Contains(previous))
            {
                // Open paths do not wrap past the first group.
                if (isOpenPath && (previous == 0)) break;
                previous = previous == 0 ? pseudoPath.Count - 1 : previous - 1;
                ret = pseudoPath[previous].Segments;
                ret2.Insert(0, ret);
            }
            return ret2;
        }

        /// <summary>
        /// Gathers the corner group and the groups after it up to, but not including, the next
        /// group that starts a corner. Example: corner 2 with Pass {2, 5} gives [2, 3, 4].
        /// </summary>
        private static List<List<DSegment2D>> getLeadingList(bool isOpenPath, int indexOfSegments,
            List<SegmentPath2> pseudoPath, List<int> Pass)
        {
            List<DSegment2D> ret = pseudoPath[indexOfSegments].Segments;

            List<List<DSegment2D>> concatenation = new List<List<DSegment2D>>();
            concatenation.Add(ret);
            List<List<DSegment2D>> ret2 = concatenation;
            // On an open path the last group has no successor.
            if (isOpenPath)
            {
                if (indexOfSegments == pseudoPath.Count - 1)
                    return ret2;
            }
            int next = indexOfSegments == pseudoPath.Count - 1 ? 0 : indexOfSegments + 1;
            // Wraps round for closed paths.
            while (!Pass.Contains(next))
            {
                ret = pseudoPath[next].Segments;
                ret2.Add(ret);
                if (isOpenPath && next == pseudoPath.Count - 1) break;
                next = (next == pseudoPath.Count - 1) ? 0 : next + 1;
            }
            return ret2;
        }

        /// <summary>
        /// A corner is regular when the two offsets meet: they cross, come within tolerance, or can
        /// be joined by a fillet no longer than a half circle plus twice the tolerance. A vanished
        /// offset makes it irregular.
        /// </summary>
        public static bool IsRegularCorner(DSegment2D firstPiece, DSegment2D secondPiece, double gapWidth, double tolerance)
        {
            DSegment2D shiftedFirst = Shift(firstPiece, gapWidth);
            if (shiftedFirst == null) return false;
            DSegment2D shiftedSecond = Shift(secondPiece, gapWidth);
            if (shiftedSecond == null) return false;
            // Do Segments actually intersect ?
            if (Intersections.Intersect(shiftedFirst, shiftedSecond).Count > 0)
                return true;
            // If not, then do actual extremes intersect ? 
            if (Methods.MinDistance2D(shiftedFirst, shiftedSecond) < tolerance) return true;
            // Same fillet as the round-corner case of joinShiftedSegments, built around the second
            // piece's start point.
            DArc2D fillet = new DArc2D(secondPiece.P1, shiftedFirst.P2, shiftedSecond.P1, false); // circle shapes don't care the orientation.
            if (Methods.Length2D(fillet) <= Math.PI * fillet.Radius + (tolerance * 2)) // Otherwise it's the site hole completely !!
                return true;
            return false;
        }

    }
}
