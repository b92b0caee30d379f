/*
 * Turns closed or open outlines made of lines and arcs into routes for a cutting tool, offsetting
 * each outline by half the cut width and keeping only the offset pieces the tool can follow. For
 * one outline, DuplicateThenRemoveSmallSegments cleans a copy, CreateSingleInnerOrOuterToolpath
 * offsets each segment and joins neighbours with arcs or extension lines,
 * RemoveElementsTooCloseToJoiningElements and ResolveToolpathNet prune the result through a
 * DirectedNet2D, and CreatePathTraversalList with ForceContiguous chain the survivors into routes.
 * InnerOuterToolpaths does this for an outer outline and its holes, then splits, prunes and
 * re-nets the combined pieces; CreatePathWorker2 and CreatePathWorker3 do it for one outline,
 * adding reverse passes for V-cuts and trimmed corners with lift ranges. Most helpers edit the
 * lists they receive in place. Tolerance is halved on entry and each step uses a fixed fraction of
 * it.
 */
using System;
using System.Collections.Generic;
using DataTools;
using CydeDor;

namespace ArtToolPath
{
    /// <summary>
    /// Represents one or more routes of lines and arcs that a cutting tool travels.  For V-cuts the
    /// Reverse flags mark which routes are travelled in the opposite direction.
    /// </summary>
    public class SegmentPath
    {
        /// <summary>
        /// Each inner list is one route whose segments are meant to be travelled in order; the
        /// creation methods fill it through CreatePathTraversalList and ForceContiguous, or with a
        /// plain copy when no offset is needed.
        /// </summary>
        public IList<IList<DSegment2D>> Routes;
        /// <summary>
        /// One flag per entry of Routes, in the same order, set only by the V-cut branch of
        /// CreatePathWorker2: false for forward routes and true for the appended back routes; every
        /// other creation path leaves it null.
        /// </summary>
        public IList<bool> Reverse;

        #region Top level methods for creation of toolpaths.

        /// <summary>
        /// Creates the toolpath for the areas remaining between an outer shape and its inner shapes.
        /// </summary>
        /// <param name="outerShape">The outer shape</param>
        /// <param name="innerShapes">A list of zero or more closed paths representing inner cut
        /// holes in the material.</param>
        /// <param name="cutWidth">The width of the cut the knife makes.  This is used to 
        /// offset the path by half width</param>
        /// <param name="tolerance">The tolerance used to remove joins that are too close to each
        /// other</param>
        /// <returns>The toolpaths for the outer shape and all inner shapes</returns>
        public static IList<IList<DSegment2D>> RemainingAreas (
            IList<DSegment2D> outerShape, IList<IList<DSegment2D>> innerShapes,
            double cutWidth, double tolerance)
        {
            // Passes sharpCorners false with no corner length, so JoinAdjacentOffsets joins the
            // offset pieces with arcs or by snapping their ends, and no joining shapes are
            // produced.
            return InnerOuterToolpaths(outerShape, innerShapes, cutWidth, tolerance, false, null);
        }

        /// <summary>
        /// Top level method to create an inner or outer toolpath.  This takes two closed paths
        /// as inputs.  There is normally one outer path, and zero or more inner paths.
        /// </summary>
        /// <param name="outerShape">The outer shape</param>
        /// <param name="innerShapes">A list of zero or more closed paths representing inner cut
        /// holes in the material.</param>
        /// <param name="cutWidth">The width of the cut the knife makes.  This is used to 
        /// offset the path by half width</param>
        /// <param name="tolerance">The tolerance used to remove joins that are too close to each
        /// other</param>
        /// <param name="sharpCorners">Whether to attempt to create sharp corners between
        /// elements.</param>
        /// <param name="sharpCornerLength">If set, the length of the corner extensions as a multiple of
        /// half the cut width.</param>
        /// <returns>The toolpaths for the outer shape and all inner shapes</returns>
        public static IList<IList<DSegment2D>> InnerOuterToolpaths (
            IList<DSegment2D> outerShape, IList<IList<DSegment2D>> innerShapes, 
            double cutWidth, double tolerance, bool sharpCorners, double? sharpCornerLength)
        {
            // Every later threshold here is a fraction of this halved value; a caller tolerance of
            // 0.2 becomes 0.1, so small segments are removed below 0.1 / 32 = 0.003125 in the
            // cleaning step that follows.
            tolerance /= 2;

            // DuplicateThenRemoveSmallSegments copies its input, so from here on outerShape and
            // innerShapes refer to private copies that can be reversed and trimmed without
            // touching the caller's lists.
            outerShape = DuplicateThenRemoveSmallSegments (outerShape, false, tolerance / 32);
            var consolidated = new List<IList<DSegment2D>>();
            foreach (var element in innerShapes)
            {
                consolidated.Add(DuplicateThenRemoveSmallSegments (element, false, tolerance / 32));
            }
            innerShapes = consolidated;

            // Holds half of cutWidth; this is the distance every offset and closeness test in this
            // method uses.
            var doubleKnifeCut = cutWidth / 2;
            // Caps the tolerance at a quarter of the cut width: with cutWidth 0.4 the offset is
            // 0.2 and the tolerance can be at most 0.1, so the closeness test offset minus
            // tolerance stays positive.
            tolerance = Math.Min(tolerance, doubleKnifeCut / 2);

            // The outer outline is made counter-clockwise and every hole clockwise. MoveBy shifts
            // a line toward its left side, so after this the offsets of both kinds of outline move
            // into the material between them.
            if (!DSegment2D.IsCounterClockwise(outerShape))
            {
                DSegment2D.Swap(outerShape);
            }
            foreach (var element in innerShapes)
            {
                if (DSegment2D.IsCounterClockwise(element))
                {
                    DSegment2D.Swap(element);
                }
            }

            // Collects the corner-joining polygons of all outlines, because the combined pruning
            // in RemoveElementsOutsideBounds must test each piece against the joins of every
            // outline, not only its own.
            var allJoinElements = new List<IList<DSegment2D>>();
            {
                //----------------------
                // Create the outer contour toolpath segments
                //----------------------
                List<DSegment2D> outerShapeToolpath = null;
                {
                    if ((outerShape != null) && (outerShape.Count > 0))
                    {
                        // The outer outline is offset with isOutsideShape false and a fine join
                        // tolerance of tolerance / 64; outerJoinElements receives the polygons
                        // built for sharp corners.
                        outerShapeToolpath = CreateSingleInnerOrOuterToolpath(outerShape, 
                            doubleKnifeCut, sharpCornerLength, sharpCorners, PathOffset.Centre, false, 
                            false, tolerance / 64, out IList<IList<DSegment2D>> outerJoinElements);
                        if (outerJoinElements != null)
                        {
                            allJoinElements.AddRange (outerJoinElements);
                        }
                        // The outer toolpath is pruned against its own outline and resolved
                        // through a directed net before any hole is considered, so the later
                        // combined pass starts from a clean outer route.
                        RemoveElementsTooCloseToJoiningElements(tolerance, outerShape, false, false,
                        doubleKnifeCut, outerShapeToolpath, outerJoinElements);
                        ResolveToolpathNet(outerShape, 
                            outerShapeToolpath, tolerance, false, false);
                    }

                    //----------------------
                    // Create the inner contour toolpath segments
                    //----------------------
                    var innerShapeToolpaths = new List<IList<DSegment2D>>();
                    if (innerShapes != null)
                    {
                        foreach (var innerShape in innerShapes)
                        {
                            // Holes are offset with isOutsideShape true and a coarser join
                            // tolerance of tolerance / 8.
                            var innerShapeToolpath = CreateSingleInnerOrOuterToolpath(innerShape,
                                doubleKnifeCut, sharpCornerLength, sharpCorners, PathOffset.Centre, false, 
                                true, tolerance / 8, out IList<IList<DSegment2D>> innerJoinElements);
                            if (innerJoinElements != null)
                            {
                                allJoinElements.AddRange (innerJoinElements);
                            }
                            // A hole whose offset produced nothing, for example one too small for
                            // the cut, is skipped here and adds nothing to the combined toolpath.
                            if ((innerShapeToolpath != null) && (innerShapeToolpath.Count > 0))
                            {
                                RemoveElementsTooCloseToJoiningElements(tolerance, innerShape, true, false,
                                    doubleKnifeCut,
                                    innerShapeToolpath,
                                    innerJoinElements);
                                ResolveToolpathNet(innerShape, 
                                    innerShapeToolpath, tolerance, false, true);
                                // Only toolpaths that were non-empty before ResolveToolpathNet are
                                // added; the net may still empty them, which the loop below deals
                                // with.
                                innerShapeToolpaths.Add(innerShapeToolpath);
                            }
                        }
                    }

                    //------------------------
                    // Stitch the inner and outer contours together into a single toolpath
                    //-----------------------
                    var zippered = new List<DSegment2D>();
                    // The outer pieces come first and the hole pieces follow, so the combined list
                    // holds every offset piece of every outline before any linking is done.
                    if ((outerShapeToolpath != null) && (outerShapeToolpath.Count > 0))
                    {
                        zippered.AddRange(outerShapeToolpath);
                    }

                    // Runs backwards so that RemoveAt does not shift the indexes still to be
                    // visited; it drops hole toolpaths that ResolveToolpathNet emptied.
                    for (int i = innerShapeToolpaths.Count - 1; i >= 0; --i)
                    {
                        if (innerShapeToolpaths[i].Count == 0)
                        {
                            innerShapeToolpaths.RemoveAt(i);
                        }
                    }

                    if ((innerShapeToolpaths != null) && (innerShapeToolpaths.Count > 0))
                    {
                        foreach (var innerShapeToolpath in innerShapeToolpaths)
                        {
                            zippered.AddRange(innerShapeToolpath);
                        }

                        //--------------
                        // Remove wayward bits of toolpath that are outside the base material or
                        // still inside a hole.
                        //-------------
                        if (outerShapeToolpath != null)
                        {
                            // Runs only when an outer toolpath and at least one hole toolpath
                            // exist. Pieces are first cut wherever outer and hole offsets cross or
                            // touch, so that the following removals can discard just the part of a
                            // piece lying in the wrong place rather than the whole piece.
                            SplitIntersectingSegments(zippered, tolerance / 32);

                            // Removes pieces whose midpoint is outside the outer outline or inside
                            // a hole, pieces closer than the offset minus tolerance to any
                            // outline, and pieces buried inside a sharp-corner join polygon.
                            RemoveElementsOutsideBounds(outerShape, innerShapes, zippered, doubleKnifeCut, tolerance, allJoinElements);

                            // A second directed-net pass over the combined pieces, where
                            // InnerShapeParallelPathComparer decides between alternative routes
                            // around a hole.
                            RemoveElementsOutsideMaterial(outerShape, innerShapes, zippered, tolerance);
                        }
                    }

                    //--------------------
                    // Now link the elements into paths that can be travelled continuously.
                    //---------------------
                    var pathUnjoined = CreatePathTraversalList(zippered, tolerance);
                    var result = new List<IList<DSegment2D>>();
                    // Each linked chain is tidied by ForceContiguous at twice the halved
                    // tolerance, which folds any piece whose ends lie that close together into its
                    // neighbour.
                    foreach (IList<DSegment2D> element in pathUnjoined)
                    {
                        result.Add(ForceContiguous(element, tolerance * 2));
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Creates the inner and outer toolpaths and groups each independent path with the paths that lie
        /// inside it.
        /// </summary>
        /// <param name="outerShape">The outer shape</param>
        /// <param name="innerShapes">A list of zero or more closed paths representing inner cut
        /// holes in the material.</param>
        /// <param name="cutWidth">The width of the cut the knife makes.  This is used to 
        /// offset the path by half width</param>
        /// <param name="tolerance">The tolerance used to remove joins that are too close to each
        /// other</param>
        /// <param name="sharpCorners">Whether to attempt to create sharp corners between
        /// elements.</param>
        /// <param name="extentionLength">If set, the length of the corner extensions as a multiple of
        /// half the cut width.</param>
        /// <returns>Each independent path paired with the paths that lie inside it</returns>
        public static IList<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>> InnerOuterToolpathsSorted(
            IList<DSegment2D> outerShape, IList<IList<DSegment2D>> innerShapes,
            double cutWidth, double tolerance, bool sharpCorners, double? extentionLength)
        {
            // Value1 of each pair is a top-level route and Value2 holds the routes found to lie
            // inside it.
            var allPathsUnsorted = new List<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>>();
            //----------------
            // Now get a list of paths which represent each independent block of elements in the path.
            //----------------
            foreach (var independent in InnerOuterToolpaths(outerShape, innerShapes, 
                cutWidth, tolerance, sharpCorners, extentionLength))
            {
                // Empty routes have no first point to test, so they are dropped.
                if ((independent == null) || (independent.Count == 0))
                {
                    continue;
                }

                //----------
                // Add the path to an independent path that already contains it
                //-----------
                bool foundParent = false;
                // Containment is decided from the first point of the route alone, on the
                // assumption that a route lies either fully inside another or fully outside it.
                DPoint2D firstPoint = independent[0].P1;
                foreach (var item in allPathsUnsorted)
                {
                    // Only the Value1 route of each pair is tested, and the first one that
                    // contains the point wins, so a route nested two levels deep is attached to
                    // the top-level route rather than to the route directly around it.
                    if (Methods.IsWithin2D(item.Value1, firstPoint))
                    {
                        // An independent path which is within another independent path
                        foundParent = true;
                        item.Value2.Add(independent);
                        break;
                    }
                }

                //-----------
                // Otherwise start a new independent path and adopt any earlier paths that lie within it.
                //-----------
                if (!foundParent)
                {
                    var pair = new Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>();
                    pair.Value1 = independent;
                    pair.Value2 = new List<IList<DSegment2D>>();
                    // A new top-level route adopts earlier top-level routes that lie inside it,
                    // but only those that have no children yet; for example, if a small route A
                    // comes first and a larger route B around it comes next, A starts as its own
                    // pair and is then moved under B. The loop runs backwards so that RemoveAt
                    // does not disturb the indexes still to be visited.
                    for (int i = allPathsUnsorted.Count - 1; i >= 0; --i)
                    {
                        if ((allPathsUnsorted[i].Value2.Count == 0) && 
                            Methods.IsWithin2D(independent, allPathsUnsorted[i].Value1[0].P1))
                        {
                            pair.Value2.Add(allPathsUnsorted[i].Value1);
                            allPathsUnsorted.RemoveAt(i);
                        }
                    }
                    allPathsUnsorted.Add(pair);
                }
            }
            return allPathsUnsorted;
        }

        #endregion



        /// <summary>
        /// This method duplicates the geometry, closes gaps between neighbouring segments, turns
        /// nearly flat arcs into lines and removes segments shorter than the tolerance.
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="isOpenPath"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        private static IList<DSegment2D> DuplicateThenRemoveSmallSegments(IList<DSegment2D> elements,
            bool isOpenPath, double tolerance)
        {
            // Duplicates first so that the caller's segments are never moved; an empty copy is
            // returned unchanged.
            elements = DSegment2D.Duplicate(elements);
            if (elements.Count == 0)
            {
                return elements;
            }

            // Make every segment end where the next one starts
            DSegment2D lastSegment = isOpenPath ? null : elements[elements.Count - 1];
            // For a closed path lastSegment already holds the final segment, so the first
            // iteration also closes the gap where the path wraps around; for an open path the
            // first segment only becomes lastSegment.
            bool first = true;
            foreach (DSegment2D element in elements)
            {
                if (first)
                {
                    first = false;
                    if (isOpenPath)
                    {
                        lastSegment = element;
                        continue;
                    }
                }

                // A gap is closed by moving the previous segment's end onto the next segment's
                // start; start points are never moved in this pass.
                if (lastSegment.P2 != element.P1)
                {
                    lastSegment.P2 = element.P1;
                }
                lastSegment = element;
            }

            // Segments whose ends now coincide exactly are dropped before the length tests.
            var cleansed1 = new List<DSegment2D>();
            foreach (var element in elements)
            {
                if (!element.P1.Equals(element.P2))
                {
                    cleansed1.Add(element);
                }
            }
            elements = cleansed1;

            // Replace nearly flat arcs with lines
            for (int i = elements.Count - 1; i >= 0; --i)
            {
                // An arc is replaced by a straight line between the same end points when the
                // absolute bulge times the chord length is below the tolerance; with bulge 0.01
                // and chord 2 the product is 0.02, so with tolerance 0.05 the arc becomes a line.
                if (elements[i] is DArc2D dArc)
                {
                    double displacement = Math.Abs(dArc.Bulge) * DPoint2D.Distance(dArc.P1, dArc.P2);
                    if (displacement < tolerance)
                    {
                        var newLine = new DLine2D(dArc.P1, dArc.P2);
                        elements.RemoveAt(i);
                        elements.Insert(i, (DSegment2D)newLine);
                    }
                }
            }

            // The passes repeat until one full pass removes nothing, because each removal can
            // leave a new short neighbour or join two short segments.
            bool changed;
            do
            {
                // One segment or none is returned as it is; the neighbour lookups below need at
                // least two.
                if (elements.Count <= 1)
                {
                    return elements;
                }

                changed = false;
                // Walks backwards so that removing index j does not shift the segments still to be
                // visited in the same pass.
                for (int j = elements.Count - 1; j >= 0; j--)
                {
                    if (Methods.Length2D(elements[j]) >= tolerance)
                    {
                        continue;
                    }

                    // Neighbour indexes wrap around, so for a closed path the first and last
                    // segments count as neighbours.
                    int nextIndex = j + 1;
                    if (nextIndex == elements.Count)
                    {
                        nextIndex = 0;
                    }
                    int previousIndex = j - 1;
                    if (previousIndex < 0)
                    {
                        previousIndex = elements.Count - 1;
                    }

                    // The first short segment of an open path is folded into its successor, but
                    // only if the successor is longer than the tolerance.
                    if (isOpenPath && (j == 0))
                    {
                        // On an open path a short first segment is absorbed by moving the next
                        // segment's start back onto the path's start, keeping the path's end
                        // point. If the next segment is not longer than the tolerance this segment
                        // is left for now. The break starts a new pass after each change.
                        if (!(Methods.Length2D(elements[nextIndex]) > tolerance))
                        {
                            continue;
                        }
                        elements[nextIndex].P1 = elements[j].P1;
                        elements.RemoveAt(j);
                        changed = true;
                        break;
                    }

                    if (isOpenPath && (j == elements.Count - 1))
                    {
                        // The mirror case for the last segment of an open path keeps the path's
                        // end point by moving the previous segment's end forward.
                        if (!(Methods.Length2D(elements[previousIndex]) > tolerance))
                        {
                            continue;
                        }
                        // Open path, join the last short segment onto the previous one
                        elements[previousIndex].P2 = elements[j].P2;
                        elements.RemoveAt(j);
                        changed = true;
                        break;
                    }

                    // When both neighbours are long the short segment is removed and its gap
                    // closed: a line before it is stretched to the next segment's start, otherwise
                    // the next segment's start is pulled back to the end of the previous segment.
                    // For example, long line A, short s and long B become A ending at B's start,
                    // then B.
                    if ((Methods.Length2D(elements[nextIndex]) > tolerance) &&
                        (Methods.Length2D(elements[previousIndex]) > tolerance))
                    {
                        if (elements[previousIndex] is DLine2D)
                        {
                            elements[previousIndex].P2 = elements[nextIndex].P1;
                        }
                        else
                        {
                            elements[nextIndex].P1 = elements[previousIndex].P2;
                        }
                        elements.RemoveAt(j);
                        changed = true;
                    }
                    else if (Methods.Length2D(elements[nextIndex]) + Methods.Length2D(elements[j]) < tolerance)
                    {
                        // Merge the short segment with the short segment that follows
                        elements[nextIndex] = (DSegment2D)new DLine3D(elements[j].P13D, elements[nextIndex].P23D);
                        // Two short segments whose lengths add up to less than the tolerance
                        // become a single line from the start of the first to the end of the
                        // second; if neither neighbour is long and no merge fits, the short
                        // segment is left in place.
                        elements.RemoveAt(j);
                        changed = true;
                    }
                    else if (Methods.Length2D(elements[previousIndex]) + Methods.Length2D(elements[j]) < tolerance)
                    {
                        // Merge the short segment with the short segment that precedes it
                        elements[previousIndex] = (DSegment2D)new DLine3D(elements[previousIndex].P13D, elements[j].P23D);
                        elements.RemoveAt(j);
                        changed = true;
                    }
                }
            } while (changed);
            return elements;
        }

        //----------------
        // Offset a path by the given amount and join the offset segments together.  Corners are joined with
        // arcs, or with extended lines when sharp corners are wanted.  The joining shapes created for sharp
        // corners are returned in joiningElements.
        //---------------
        private static List<DSegment2D> CreateSingleInnerOrOuterToolpath(
            IList<DSegment2D> inPath, double halfThisKnifeCut,
            double? sharpCornerLength, bool sharpCorners, PathOffset openContourOffset,
            bool isOpenPath, bool isOutsideShape, double tolerance, out IList<IList<DSegment2D>> joiningElements)
        {
            // MergeCollinearLines works on a 2D copy, so inPath itself is not changed by the
            // offsetting below.
            var path = MergeCollinearLines(inPath, isOpenPath);

            // The corner length is given in half cut widths: a value of 1.5 with a half cut of 0.2
            // becomes a length of 0.3.
            if (sharpCornerLength != null)
            {
                sharpCornerLength *= halfThisKnifeCut;
            }
            // Always assigned, so callers can iterate it even when no sharp corner is made.
            joiningElements = new List<IList<DSegment2D>>();

            var outputPath = new List<DSegment2D>();
            var enumerator = path.GetEnumerator();
            DSegment2D previous;
            DSegment2D previousOffset = null;
            // Finds the first non-null segment; when the path runs out first, an empty toolpath is
            // returned. A zero-length segment gets no offset, and MoveBy returns null for an arc
            // that collapses, so previousOffset may still be null after this loop.
            do
            {
                if (!enumerator.MoveNext())
                {
                    return new List<DSegment2D>();
                }
                previous = enumerator.Current;
                if (previous.P1 != previous.P2)
                {
                    previousOffset = MoveBy(previous, halfThisKnifeCut);
                    // An offset arc whose chord is shorter than tolerance / 128 is replaced by a
                    // straight line between the same end points.
                    if (previousOffset is DArc2D &&
                        DPoint2D.Distance(previousOffset.P1, previousOffset.P2) < tolerance / 128)
                    {
                        previousOffset = new DLine2D(previousOffset.P1, previousOffset.P2);
                    }
                }
            } while (previous == null);

            // Kept so that the closing join at the end of a closed path can trim the start of the
            // first offset, which is the same object already in outputPath.
            var firstOffset = previousOffset;
            if (previousOffset != null)
            {
                outputPath.Add(previousOffset);
            }

            while (true)
            {
                DSegment2D current = null;
                DSegment2D currentOffset = null;
                // Skips null entries; when the enumerator is exhausted current stays null and the
                // loop ends.
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    if (current != null)
                    {
                        break;
                    }
                }
                if (current == null)
                {
                    break;
                }

                if (current.P1 != current.P2)
                {
                    currentOffset = MoveBy(current, halfThisKnifeCut);
                    if (currentOffset is DArc2D &&
                        DPoint2D.Distance(currentOffset.P1, currentOffset.P2) < tolerance / 128)
                    {
                        currentOffset = new DLine2D(currentOffset.P1, currentOffset.P2);
                    }
                }

                // A fixed corner length takes precedence; without one a length is computed for
                // each corner only when sharp corners are on, and a null extension makes
                // JoinAdjacentOffsets use an arc or snap the ends instead.
                double? extension = sharpCornerLength ??
                    (sharpCorners ? CalculateSharpCornerExtension(previous, current, halfThisKnifeCut) : null);
                // Zero-length offsets are never added at the end of this loop. Remembering that
                // the previous one was zero length before the join lets it be added once the join
                // has moved its end and given it a length.
                bool previousWasCollapsed = previousOffset != null && previousOffset.P1 == previousOffset.P2;
                // Joining may change the end of previousOffset, which may already be in
                // outputPath, and the start of currentOffset, and may append connecting arcs or
                // extension lines; these land in outputPath before currentOffset.
                JoinOffsetSegments(tolerance, halfThisKnifeCut, outputPath, previous, previousOffset, current,
                    currentOffset, sharpCorners, extension, isOutsideShape, joiningElements, path);
                if (previousWasCollapsed && !ReferenceEquals(previousOffset, currentOffset) &&
                    previousOffset.P1 != previousOffset.P2)
                {
                    outputPath.Add(previousOffset);
                }
                if (currentOffset != null && Methods.Length2D(currentOffset) > 0)
                {
                    outputPath.Add(currentOffset);
                }
                previousOffset = currentOffset;
                previous = current;
            }

            // Closes the loop by joining the last offset to the first; because firstOffset is the
            // same object already at the front of outputPath, any trim of its start applies to the
            // output directly.
            if (!isOpenPath)
            {
                // Join the end of the closed path back to its start
                double? extension = sharpCornerLength ??
                    (sharpCorners ? CalculateSharpCornerExtension(previous, path[0], halfThisKnifeCut) : null);
                JoinOffsetSegments(tolerance, halfThisKnifeCut, outputPath, previous, previousOffset, path[0],
                    firstOffset, sharpCorners, extension, isOutsideShape, joiningElements, path);
            }
            else if (openContourOffset == PathOffset.Right)
            {
                // CreatePathWorker3 reverses right-offset open paths before offsetting them, so
                // this reversal puts the route back into the input's direction.
                DSegment2D.Swap(outputPath);
            }
            return outputPath;
        }

        //----------
        // Duplicate the path, remove zero length segments at joins, merge neighbouring collinear lines and
        // remove short spikes where a line doubles back on itself.
        //----------
        private static IList<DSegment2D> MergeCollinearLines(IList<DSegment2D> path, bool isOpenPath)
        {
            // Works on a 2D duplicate, so the caller's path is left untouched.
            var result = DSegment2D.Duplicate2D(path);
            // Zero-length segments between the first and last are removed only where they share a
            // point with a neighbour; the first and last segments are handled separately below for
            // closed paths.
            for (int i = result.Count - 2; i > 0; i--)
            {
                var point = result[i].P1;
                if (point == result[i].P2)
                {
                    if (point == result[i + 1].P1 || point == result[i - 1].P2)
                    {
                        result.RemoveAt(i);
                    }
                }
            }

            // For closed paths the first and last segments are tested against their neighbours
            // across the wrap-around in the same way.
            if (!isOpenPath && result.Count > 1)
            {
                var point = result[0].P1;
                if (point == result[0].P2)
                {
                    if (point == result[1].P1 || point == result[result.Count - 1].P2)
                    {
                        result.RemoveAt(0);
                    }
                }
                if (result.Count > 1)
                {
                    point = result[result.Count - 1].P1;
                    if (point == result[result.Count - 1].P2)
                    {
                        if (point == result[0].P1 || point == result[result.Count - 2].P2)
                        {
                            result.RemoveAt(result.Count - 1);
                        }
                    }
                }
            }

            // Merging and spike removal are repeated until a full pass changes nothing, because
            // one merge can make two more lines adjacent in the same direction.
            bool changed;
            do
            {
                changed = false;

                // Merge neighbouring lines that run in the same direction
                for (int i = result.Count - 2; i >= 0; i--)
                {
                    // Only pairs of lines are merged, and only when their unit directions compare
                    // exactly equal; for example (0,0)-(1,0) followed by (1,0)-(3,0) becomes
                    // (0,0)-(3,0), with the second line's start moved back and the first removed.
                    var firstLine = result[i] as DLine2D;
                    if (firstLine == null)
                    {
                        continue;
                    }
                    var secondLine = result[i + 1] as DLine2D;
                    if (secondLine == null)
                    {
                        continue;
                    }
                    if (firstLine.Displacement.Normalized() == secondLine.Displacement.Normalized())
                    {
                        secondLine.P1 = firstLine.P1;
                        result.RemoveAt(i);
                        changed = true;
                    }
                }

                // Across the wrap-around of a closed path the last line is folded into the first
                // in the same way.
                if (!isOpenPath && result.Count > 1)
                {
                    var lastLine = result[result.Count - 1] as DLine2D;
                    if (lastLine != null)
                    {
                        var firstLine = result[0] as DLine2D;
                        if (firstLine != null)
                        {
                            if (lastLine.Displacement.Normalized() == firstLine.Displacement.Normalized())
                            {
                                firstLine.P1 = lastLine.P1;
                                result.RemoveAt(result.Count - 1);
                                changed = true;
                            }
                        }
                    }
                }

                // Remove short lines that double back between two longer lines
                for (int i = result.Count - 2; i > 0; i--)
                {
                    // A spike is a line running opposite to both of its neighbours while being no
                    // longer than either; for example (0,0)-(5,0), (5,0)-(4,0), (4,0)-(9,0)
                    // becomes the single line (0,0)-(9,0), with the spike and the following line
                    // both removed.
                    var line = result[i] as DLine2D;
                    if (line == null)
                    {
                        continue;
                    }
                    var nextLine = result[i + 1] as DLine2D;
                    if (nextLine == null)
                    {
                        continue;
                    }
                    var previousLine = result[i - 1] as DLine2D;
                    if (previousLine == null)
                    {
                        continue;
                    }
                    var reversed = line.Displacement.Normalized().Negate();
                    if (reversed == previousLine.Displacement.Normalized() &&
                        reversed == nextLine.Displacement.Normalized())
                    {
                        double length = Methods.Length2D(line);
                        if (length <= Methods.Length2D(previousLine) && length <= Methods.Length2D(nextLine))
                        {
                            previousLine.P2 = nextLine.P2;
                            result.RemoveAt(i);
                            result.RemoveAt(i);
                            changed = true;
                        }
                    }
                }

                // The same spike test applied where the spike is the first segment of a closed
                // path, and then where it is the last.
                if (!isOpenPath && result.Count > 2)
                {
                    var line = result[0] as DLine2D;
                    if (line != null)
                    {
                        var nextLine = result[1] as DLine2D;
                        if (nextLine != null)
                        {
                            var previousLine = result[result.Count - 1] as DLine2D;
                            if (previousLine != null)
                            {
                                var reversed = line.Displacement.Normalized().Negate();
                                if (reversed == previousLine.Displacement.Normalized() &&
                                    reversed == nextLine.Displacement.Normalized())
                                {
                                    double length = Methods.Length2D(line);
                                    if (length <= Methods.Length2D(previousLine) && length <= Methods.Length2D(nextLine))
                                    {
                                        previousLine.P2 = nextLine.P2;
                                        // The spike at index 0 and its successor at index 1 are
                                        // removed after the last line has been stretched to the
                                        // successor's end.
                                        result.RemoveAt(0);
                                        result.RemoveAt(0);
                                        changed = true;
                                    }
                                }
                            }
                        }
                    }

                    if (result.Count > 2)
                    {
                        line = result[result.Count - 1] as DLine2D;
                        if (line != null)
                        {
                            var nextLine = result[0] as DLine2D;
                            if (nextLine != null)
                            {
                                var previousLine = result[result.Count - 2] as DLine2D;
                                if (previousLine != null)
                                {
                                    var reversed = line.Displacement.Normalized().Negate();
                                    if (reversed == previousLine.Displacement.Normalized() &&
                                        reversed == nextLine.Displacement.Normalized())
                                    {
                                        double length = Methods.Length2D(line);
                                        if (length <= Methods.Length2D(previousLine) && length <= Methods.Length2D(nextLine))
                                        {
                                            previousLine.P2 = nextLine.P2;
                                            // Removing index 0 first shifts the list, so the
                                            // second RemoveAt takes the spike at the old last
                                            // index, while the stretched line before it is kept.
                                            result.RemoveAt(0);
                                            result.RemoveAt(result.Count - 1);
                                            changed = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } while (changed);
            return result;
        }

        //----------
        // Work out how long the corner extensions must be so that the offset lines meet at a sharp corner.
        // Returns null when the corner is reflex.
        //----------
        private static double? CalculateSharpCornerExtension(DSegment2D previous, DSegment2D next, double offset)
        {
            // The corner is where next starts, and its position is the reference point for both
            // directions measured below.
            DPoint2D corner = next.P1;
            Vector2D cornerVector = corner.ToVector2D();

            DPoint2D before;
            // For an arc the point used is one step back along its end tangent from the corner, so
            // the angle reflects the direction at the corner rather than the arc's far end; for a
            // line the far end point itself is used.
            if (previous is DArc2D previousArc)
            {
                before = new DPoint2D(previousArc.Tangent2().Negate().Plus(cornerVector));
            }
            else
            {
                before = previous.P1;
            }

            DPoint2D after;
            if (next is DArc2D nextArc)
            {
                after = new DPoint2D(nextArc.Tangent1().Negate().Plus(cornerVector));
            }
            else
            {
                after = next.P2;
            }

            // Angles above pi return null, so no extension is made for that corner.
            double angle = DPoint2D.AngleRadians(before, corner, after);
            if (angle > Math.PI)
            {
                return null;
            }
            // The extension grows as the corner angle shrinks: for angle pi / 2 and offset 0.2 it
            // is 0.2 times tan(pi / 8), about 0.083, and for a straight continuation with angle pi
            // it is 0.
            return offset * Math.Tan((Math.PI - angle) / 4);
        }

        //----------
        // Split segments where they cross or nearly touch other segments of the path.
        //----------
        private static void SplitIntersectingSegments(IList<DSegment2D> path, double tolerance)
        {
            for (int i = 0; i < path.Count; i++)
            {
                var first = path[i];
                var firstBounds = first.Bounds;
                // Only later segments are compared with each, so every pair is tested once; the
                // bounding box test skips pairs that cannot meet.
                for (int j = i + 1; j < path.Count; j++)
                {
                    var second = path[j];
                    if (!second.Bounds.Intersects2D(firstBounds))
                    {
                        continue;
                    }

                    // With no true crossing, a near touch still counts: an end of one segment
                    // within tolerance / 2 of the other segment but not within tolerance / 2 of
                    // that segment's own ends, as at a T-junction. Only the first such end found
                    // is used.
                    IList<DPoint2D> crossings = Intersections.Intersect(first, second);
                    if (crossings.Count == 0)
                    {
                        if (Methods.MinDistance2D(first, second.P1) < tolerance / 2 &&
                            !second.P1.IsWithinDistance(first.P1, tolerance / 2) &&
                            !second.P1.IsWithinDistance(first.P2, tolerance / 2))
                        {
                            crossings.Add(new DPoint2D(second.P1));
                        }
                        else if (Methods.MinDistance2D(first, second.P2) < tolerance / 2 &&
                            !second.P2.IsWithinDistance(first.P1, tolerance / 2) &&
                            !second.P2.IsWithinDistance(first.P2, tolerance / 2))
                        {
                            crossings.Add(new DPoint2D(second.P2));
                        }
                        else if (Methods.MinDistance2D(second, first.P1) < tolerance / 2 &&
                            !first.P1.IsWithinDistance(second.P1, tolerance / 2) &&
                            !first.P1.IsWithinDistance(second.P2, tolerance / 2))
                        {
                            crossings.Add(new DPoint2D(first.P1));
                        }
                        else if (Methods.MinDistance2D(second, first.P2) < tolerance / 2 &&
                            !first.P2.IsWithinDistance(second.P1, tolerance / 2) &&
                            !first.P2.IsWithinDistance(second.P2, tolerance / 2))
                        {
                            crossings.Add(new DPoint2D(first.P2));
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Index j is split first because j is greater than i, so inserting pieces at j
                    // cannot move the segment at i.
                    bool split = SplitSegmentAtPoint(path, tolerance, j, crossings);
                    split |= SplitSegmentAtPoint(path, tolerance, i, crossings);
                    if (split)
                    {
                        // After a split the scan restarts at the same i, so the new pieces are
                        // tested against all later segments again.
                        i--;
                        break;
                    }
                }
            }
        }

        //----------
        // Split the segment at the given index at one of the given points.  Returns true when the path
        // changed shape.
        //----------
        private static bool SplitSegmentAtPoint(IList<DSegment2D> path, double tolerance, int index,
            IList<DPoint2D> points)
        {
            var segment = path[index];
            DPoint2D point;
            // With two candidate points the one farther from the segment's nearest end is chosen;
            // for a segment from (0,0) to (10,0) and points (1,0) and (5,0), the distances are 1
            // and 5, so (5,0) is used.
            if (points.Count > 1)
            {
                Vector2D firstPoint = points[0].ToVector2D();
                Vector2D secondPoint = points[1].ToVector2D();
                double firstDistance = Math.Min(segment.P1.ToVector2D().Minus(firstPoint).Length,
                    segment.P2.ToVector2D().Minus(firstPoint).Length);
                double secondDistance = Math.Min(segment.P1.ToVector2D().Minus(secondPoint).Length,
                    segment.P2.ToVector2D().Minus(secondPoint).Length);
                if (firstDistance > secondDistance)
                {
                    point = points[0];
                }
                else
                {
                    point = points[1];
                }
            }
            else
            {
                point = points[0];
            }

            // A point within tolerance / 2 of either end would leave a tiny piece, so no split is
            // made and false is returned.
            if (point.IsWithinDistance(segment.P1, tolerance / 2) || point.IsWithinDistance(segment.P2, tolerance / 2))
            {
                return false;
            }

            if ((object)point != null)
            {
                // The pieces are snapped to a grid the size of the tolerance; any piece whose ends
                // coincide after snapping is dropped. After is inserted before Before at the same
                // index, so the path ends up holding Before then After.
                var split = SplitSegment(segment, point, tolerance);
                path.RemoveAt(index);
                int added = 0;
                if (split.After.P1 != split.After.P2)
                {
                    path.Insert(index, split.After);
                    added++;
                }
                if (split.Before.P1 != split.Before.P2)
                {
                    path.Insert(index, split.Before);
                    added++;
                }
                // True when two pieces replaced the segment or none survived; a single surviving
                // piece is treated as no change, so the caller does not rescan.
                return added != 1;
            }
            return false;
        }

        //----------
        // Remove path elements on the wrong side of the shape or closer to the shape than the knife allows.
        //----------
        private static void RemoveElementsTooCloseToShape(IList<DSegment2D> shape, IList<DSegment2D> path,
            double halfKnifeCut, double tolerance, bool isOutsideShape, bool isOpenPath)
        {
            // Walks backwards so that RemoveAt keeps the remaining indexes valid.
            for (int i = path.Count - 1; i >= 0; i--)
            {
                var element = path[i];
                if (element.P1 == element.P2)
                {
                    path.RemoveAt(i);
                    continue;
                }

                var midpoint = element.Midpoint;
                // For closed paths a piece is dropped when its midpoint's inside test equals
                // isOutsideShape: with isOutsideShape false, pieces whose midpoint is outside the
                // shape are removed; with true, pieces whose midpoint is inside are removed. Open
                // paths skip this test.
                if (!isOpenPath)
                {
                    if (Methods.IsWithin2D(shape, midpoint.X, midpoint.Y) == isOutsideShape)
                    {
                        path.RemoveAt(i);
                        continue;
                    }
                }

                bool tooClose = false;
                foreach (var shapeElement in shape)
                {
                    var distance = Methods.MinDistance2D(shapeElement, element);
                    // The limit leaves slack for rounding: with a half cut of 0.2 and tolerance
                    // 0.05, pieces are removed only when they come within 0.15 of any shape
                    // segment, so offsets lying exactly 0.2 away survive.
                    if (distance <= halfKnifeCut - tolerance)
                    {
                        tooClose = true;
                        break;
                    }
                }
                if (tooClose)
                {
                    path.RemoveAt(i);
                }
            }
        }

        //-------------
        // Remove path elements that lie outside the material, inside a hole, too close to any shape, or
        // inside a joining element away from its edge.
        //-----------
        private static void RemoveElementsOutsideBounds(
            IList<DSegment2D> exteriorShape, IList<IList<DSegment2D>> innerShapes, 
            IList<DSegment2D> pathElements, double halfKnifeCut, double tolerance,
            IList<IList<DSegment2D>> extendedElements)
        {
            // All outlines are gathered into one list so the closeness test below checks each
            // piece against every outline at once.
            var combinedShapes = new List<DSegment2D>();
            if (exteriorShape != null)
            {
                combinedShapes.AddRange(exteriorShape);
            }
            if (innerShapes != null)
            {
                foreach (var innerShape in innerShapes)
                {
                    combinedShapes.AddRange(innerShape);
                }
            }

            for (int i = pathElements.Count - 1; i >= 0; --i)
            {
                var pathElement = pathElements[i];
                if (pathElement.P1 == pathElement.P2)
                {
                    pathElements.RemoveAt(i);
                    continue;
                }

                var midpoint = pathElement.Midpoint;
                if (exteriorShape != null)
                {
                    // An empty exterior outline disables this test instead of removing everything.
                    if (exteriorShape.Count > 0 && !Methods.IsWithin2D(exteriorShape, midpoint.X, midpoint.Y))
                    {
                        pathElements.RemoveAt(i);
                        continue;
                    }
                }

                // A midpoint inside any hole removes the piece; found lets the outer loop skip the
                // closeness test for it.
                if (innerShapes != null)
                {
                    bool found = false;
                    foreach (var innerShape in innerShapes)
                    {
                        if (Methods.IsWithin2D(innerShape, midpoint.X, midpoint.Y))
                        {
                            pathElements.RemoveAt(i);
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        continue;
                    }
                }

                // Uses the same limit as RemoveElementsTooCloseToShape, the offset minus
                // tolerance, but against all outlines together.
                bool matches = false;
                foreach (var element in combinedShapes)
                {
                    var minDistance = Methods.MinDistance2D(element, pathElement);
                    if (minDistance <= halfKnifeCut - tolerance)
                    {
                        matches = true;
                        break;
                    }
                }
                if (matches)
                {
                    pathElements.RemoveAt(i);
                }
            }

            // A piece whose midpoint falls inside a corner join polygon is removed only when that
            // midpoint is farther than tolerance from every edge of the polygon; pieces lying
            // along its edges, such as the extension lines that form it, stay.
            if (extendedElements != null)
            {
                for (int i = pathElements.Count - 1; i >= 0; --i)
                {
                    DPoint2D centre = pathElements[i].Midpoint;
                    foreach (var extended in extendedElements)
                    {
                        if (Methods.IsWithin2D(extended, centre))
                        {
                            double smallestDistance = double.PositiveInfinity;
                            foreach (var element in extended)
                            {
                                var dist = Methods.MinDistance2D(element, centre);
                                if (dist < smallestDistance)
                                {
                                    smallestDistance = dist;
                                }
                            }
                            if (smallestDistance > tolerance)
                            {
                                pathElements.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
            }
        }

        //---------
        // Take a list of path segments and create a list of paths which are more easily traversed by a tool
        //---------
        private static IList<IList<DSegment2D>> CreatePathTraversalList(IList<DSegment2D> remainingElements, double tolerance)
        {
            // The first pass chains consecutive pieces while each one starts within tolerance / 2
            // of the previous end, opening a new chain at every larger gap.
            var pathElementsLinked = new List<IList<DSegment2D>>();
            List<DSegment2D> innerLinked = new List<DSegment2D>();
            pathElementsLinked.Add(innerLinked);

            foreach (var currentElement in remainingElements)
            {
                if (innerLinked.Count > 0)
                {
                    if (!currentElement.P1.IsWithinDistance(innerLinked[innerLinked.Count - 1].P2,
                            tolerance / 2))
                    {
                        innerLinked = new List<DSegment2D>();
                        pathElementsLinked.Add(innerLinked);
                    }
                }
                innerLinked.Add(currentElement);
            }

            // Iterate from the back to preserve indexes on delete.
            // Remove empty paths and join open paths onto paths that they continue.
            for (int i = pathElementsLinked.Count - 1; i >= 0; --i)
            {
                // Empty chains can only arise from empty input, since every new chain receives the
                // piece that opened it.
                if (pathElementsLinked[i].Count == 0)
                {
                    pathElementsLinked.RemoveAt(i);
                    continue;
                }
                // Chains whose end does not meet their own start are open; each one is appended to
                // an earlier chain that ends where it starts, or placed in front of an earlier
                // chain that starts where it ends. For example chains [A, B] ending at p and [C]
                // starting at p become [A, B, C]. Only chains with a lower index are searched, and
                // closed chains are left alone.
                if (!pathElementsLinked[i][pathElementsLinked[i].Count - 1].P2.IsWithinDistance(
                        pathElementsLinked[i][0].P1, tolerance / 2))
                {
                    for (int j = i - 1; j >= 0; --j)
                    {
                        if (pathElementsLinked[j][pathElementsLinked[j].Count - 1].P2
                                .IsWithinDistance(pathElementsLinked[i][0].P1, tolerance / 2))
                        {
                            foreach (var element in pathElementsLinked[i])
                            {
                                pathElementsLinked[j].Add(element);
                            }
                            pathElementsLinked.RemoveAt(i);
                            break;
                        }

                        if (pathElementsLinked[i][pathElementsLinked[i].Count - 1].P2
                                .IsWithinDistance(pathElementsLinked[j][0].P1, tolerance / 2))
                        {
                            // Inserting from the last element to the first at index 0 keeps the
                            // chain's own order in front of the earlier chain.
                            for (int index = pathElementsLinked[i].Count - 1; index >= 0; --index)
                            {
                                pathElementsLinked[j].Insert(0, pathElementsLinked[i][index]);
                            }
                            pathElementsLinked.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            return pathElementsLinked;
        }

        //----------
        // Remove segments that do not connect to other segments at both ends.
        //----------
        private static void RemoveUnconnectedSegments(IList<DSegment2D> path, double tolerance, bool isOpenPath)
        {
            bool removed;
            do
            {
                removed = false;
                // A segment is removed when the segment before it already ends exactly where the
                // segment after it starts, with neighbours wrapping around the list; one removal
                // per pass, then the scan restarts.
                for (int i = path.Count - 1; i >= 0; i--)
                {
                    var previous = path[i > 0 ? i - 1 : path.Count - 1];
                    var next = path[i < path.Count - 1 ? i + 1 : 0];
                    if (previous.P2 == next.P1)
                    {
                        path.RemoveAt(i);
                        removed = true;
                        break;
                    }
                }
            } while (removed);

            do
            {
                removed = false;
                for (int i = path.Count - 1; i >= 0; i--)
                {
                    // For open paths the path's own start and end count as connected, so the first
                    // and last segments are not removed just for having nothing before or after
                    // them.
                    bool startConnected = isOpenPath && i == 0;
                    bool endConnected = isOpenPath && i == path.Count - 1;
                    for (int j = path.Count - 1; j >= 0; j--)
                    {
                        if (i == j)
                        {
                            continue;
                        }
                        if (path[i].P1.IsWithinDistance(path[j].P2, tolerance))
                        {
                            startConnected = true;
                        }
                        if (path[i].P2.IsWithinDistance(path[j].P1, tolerance))
                        {
                            endConnected = true;
                        }
                        if (startConnected && endConnected)
                        {
                            break;
                        }
                    }
                    // A segment is kept only if some other segment ends within tolerance of its
                    // start and some other segment starts within tolerance of its end; each
                    // removal restarts the search because it can leave a neighbour unconnected.
                    if (!endConnected || !startConnected)
                    {
                        path.RemoveAt(i);
                        removed = true;
                        break;
                    }
                }
            } while (removed);
        }

        //----------
        // Put the path segments into a directed net, bridge small gaps and remove the parts of the net that
        // cannot be travelled sensibly, then copy the remaining segments back into the path.
        //----------
        private static void ResolveToolpathNet(IList<DSegment2D> shape, IList<DSegment2D> path,
            double tolerance, bool isOpenPath, bool isOutsideShape)
        {
            // The comparer carries the path's kind into RemoveParallelPaths, which calls Compare
            // for each pair of alternative routes it finds.
            var comparer = new ParallelPathComparer();
            comparer.IsOpenPath = isOpenPath;
            comparer.IsOutsideShape = isOutsideShape;

            // For every pair of different segments whose end and start are not identical but lie
            // within tolerance / 8, a short bridging line is made so the net can still connect
            // them; it is added only if the net has no connection there in either direction.
            var connectingElements = new List<DSegment2D>();
            foreach (var first in path)
            {
                foreach (var second in path)
                {
                    if (!ReferenceEquals(first, second) && first.P2 != second.P1 &&
                        first.P2.IsWithinDistance(second.P1, tolerance / 8))
                    {
                        connectingElements.Add(new DLine2D(first.P2, second.P1));
                    }
                }
            }

            var directedNet = new DirectedNet2D();
            directedNet.Tolerance = tolerance;
            foreach (var item in path)
            {
                directedNet.AddPath(item);
            }
            foreach (var connectingElement in connectingElements)
            {
                directedNet.AddPathIfNoExistingConnectionIgnoreDirection(connectingElement);
            }

            // Remove mini loops left as a result of joining ends of shapes together.
            directedNet.RemoveMiniLoops(tolerance);

            int oldSegmentsCount;
            // The pruning passes repeat until a whole round leaves the segment count unchanged.
            // Closed paths also get discontinuity and bridge removal, and when isOutsideShape is
            // false they also get negative cycle and crossover removal; open paths get only the
            // parallel path, 1221 and island crossover passes.
            do
            {
                oldSegmentsCount = directedNet.Segments.Count;
                if (!comparer.IsOpenPath)
                {
                    directedNet.RemoveDiscontinuities();
                    directedNet.RemoveBridges();
                    if (!comparer.IsOutsideShape)
                    {
                        directedNet.RemoveNegativeCycles();
                        directedNet.RemoveNegativeCrossovers();
                    }
                }
                directedNet.RemoveParallelPaths(comparer.Compare);
                directedNet.Remove1221LogicalImpossibilities();
                directedNet.RemoveIslandInsideCrossovers();
            } while (oldSegmentsCount != directedNet.Segments.Count);

            // The caller's list is cleared and refilled from the net, so the resolved segments
            // replace the input in the same list object.
            path.Clear();
            foreach (var item in directedNet.Segments)
            {
                path.Add(item.Segment);
            }
            // Open paths then lose segments not joined to others at both ends, apart from the
            // path's own start and end.
            if (comparer.IsOpenPath)
            {
                RemoveUnconnectedSegments(path, tolerance, comparer.IsOpenPath);
            }
        }

        //------------
        // Resolve the combined inner and outer toolpath with a directed net, preferring the shorter of two
        // parallel routes around an inner shape.
        //------------
        private static void RemoveElementsOutsideMaterial(
            IList<DSegment2D> exteriorShape, IList<IList<DSegment2D>> innerShapes,
            IList<DSegment2D> path, double tolerance)
        {
            // comparer.InnerShapes refers to the caller's list object, so empty holes removed here
            // are also gone from that list.
            var comparer = new InnerShapeParallelPathComparer();
            comparer.InnerShapes = innerShapes;
            for (int i = comparer.InnerShapes.Count - 1; i >= 0; i--)
            {
                if (comparer.InnerShapes[i].Count == 0)
                {
                    comparer.InnerShapes.RemoveAt(i);
                }
            }

            // Builds the same tolerance / 8 bridging lines as ResolveToolpathNet, here compared by
            // index instead of by reference.
            var connectingElements = new List<DSegment2D>();
            for (int i = 0; i < path.Count; i++)
            {
                var first = path[i];
                for (int j = 0; j < path.Count; j++)
                {
                    var second = path[j];
                    if (i != j && first.P2 != second.P1 && first.P2.IsWithinDistance(second.P1, tolerance / 8))
                    {
                        connectingElements.Add(new DLine2D(first.P2, second.P1));
                    }
                }
            }

            var directedNet = new DirectedNet2D();
            directedNet.Tolerance = tolerance;
            foreach (var element in path)
            {
                directedNet.AddPath(element);
            }
            foreach (var connectingElement in connectingElements)
            {
                directedNet.AddPathIfNoExistingConnectionIgnoreDirection(connectingElement);
            }
            directedNet.RemoveMiniLoops(tolerance);

            // Runs the closed-path passes until the segment count stops changing, with
            // InnerShapeParallelPathComparer choosing between routes that go different ways around
            // a hole.
            int oldSegmentsCount;
            do
            {
                oldSegmentsCount = directedNet.Segments.Count;
                directedNet.RemoveDiscontinuities();
                directedNet.RemoveBridges();
                directedNet.RemoveParallelPaths(comparer.Compare);
                directedNet.Remove1221LogicalImpossibilities();
                directedNet.RemoveIslandInsideCrossovers();
            } while (oldSegmentsCount != directedNet.Segments.Count);

            path.Clear();
            foreach (var item in directedNet.Segments)
            {
                path.Add(item.Segment);
            }
        }

        /// <summary>
        /// Returns one route holding a zero-length line at the centre of the combined bounding box
        /// of all elements, a single point rather than a cut; Reverse is left null.
        /// </summary>
        public static SegmentPath GetDrillPath(IList<DSegment2D> elements)
        {
            // The first element's bounds seed the box and every later element's bounds are
            // combined into it.
            Bounds bounds = null;
            foreach (var element in elements)
            {
                if (bounds == null)
                {
                    bounds = element.Bounds;
                    continue;
                }
                bounds = bounds.Combine(element.Bounds);
            }

            // The centre of the box: for x from 0 to 4 and y from 0 to 2 the point is (2, 1).
            var where = new DPoint2D((bounds.XMin + bounds.XMax) / 2.0,
                (bounds.YMin + bounds.YMax) / 2.0);
            var path = new List<DSegment2D>();
            path.Add(new DLine2D(where, where));
            var drillPath = new SegmentPath();
            drillPath.Routes = new List<IList<DSegment2D>>();
            drillPath.Routes.Add(path);
            return drillPath;
        }

        /// <summary>
        /// Creates the toolpath and, when the knife cuts inside corners, the forced lifts for each route.
        /// </summary>
        /// <param name="extentionLength">If set, the length of the corner extensions as a multiple of
        /// half the cut width.</param>
        /// <param name="sharpCorners">When enabled this allows the blade to position itself in sharp corners</param>
        /// <param name="openContourOffset">If the path is an open path, do we use it as a centre line or as left or right offset</param>
        /// <param name="isOutsideShape">For closed paths, is the boundary of the material outside or inside the shape.</param>
        public static SegmentPath CreatePathWorker2(double cutWidth, double? extentionLength,
            bool sharpCorners, bool toolpathOpenContours, PathOffset openContourOffset, 
            double tolerance, IList<DSegment2D> elements, bool isOutsideShape, bool isOpenPath, 
            bool vCut, bool hasKnifeInsideCut, double leadingOffset, double trailingOffset, 
            double minCornerAngleDegrees, bool isReverseDirection,
            out IList<IList<SegmentLiftRange>> forcedLiftSets)
        {
            // For V-cuts this receives the count of forward routes, which come before the reversed
            // routes in path.Routes; without a V-cut it is 0.
            int numFirstPassCuts;
            var path = CreatePathWorker2(cutWidth, extentionLength, 
                sharpCorners, toolpathOpenContours, openContourOffset, 
                tolerance, elements, isOutsideShape, isOpenPath, vCut, out numFirstPassCuts);

            // Always assigned; it gets one lift list per route only when hasKnifeInsideCut is set,
            // otherwise it stays empty.
            forcedLiftSets = new List<IList<SegmentLiftRange>>();

            if (hasKnifeInsideCut)
            {
                if (vCut)
                {
                    // Forward V-cut routes are treated as first passes and the appended reverse
                    // routes as second passes, which changes which turns count as corners and
                    // which offset sets the lead line length.
                    for (int i = 0; i < numFirstPassCuts; ++i)
                    {
                        IList<SegmentLiftRange> forcedLifts = null;
                        AddSharpKnifeInsideCorners(path.Routes[i], elements, isOutsideShape, isOpenPath, leadingOffset,
                            trailingOffset, minCornerAngleDegrees, tolerance, isReverseDirection, vCut, true,
                            out forcedLifts);
                        forcedLiftSets.Add(forcedLifts);
                    }
                    for (int i = numFirstPassCuts; i < path.Routes.Count; ++i)
                    {
                        IList<SegmentLiftRange> forcedLifts = null;
                        AddSharpKnifeInsideCorners(path.Routes[i], elements, isOutsideShape, isOpenPath, leadingOffset,
                            trailingOffset, minCornerAngleDegrees, tolerance, isReverseDirection, vCut, false,
                            out forcedLifts);
                        forcedLiftSets.Add(forcedLifts);
                    }
                }
                else
                {
                    // Without a V-cut every route is handled as a first pass with isVCut false.
                    foreach (var route in path.Routes)
                    {
                        IList<SegmentLiftRange> forcedLifts = null;
                        AddSharpKnifeInsideCorners(route, elements, isOutsideShape, isOpenPath, leadingOffset,
                            trailingOffset, minCornerAngleDegrees, tolerance, isReverseDirection, false, true,
                            out forcedLifts);
                        forcedLiftSets.Add(forcedLifts);
                    }
                }
            }
            return path;
        }


        /// <summary>
        /// Creates the toolpath.  For V-cuts the path is created in both directions and the reversed
        /// routes are appended after the forward routes.
        /// </summary>
        /// <param name="extentionLength">If set, the length of the corner extensions as a multiple of
        /// half the cut width.</param>
        /// <param name="sharpCorners">When enabled this allows the blade to position itself in sharp corners</param>
        /// <param name="openContourOffset">If the path is an open path, do we use it as a centre line or as left or right offset</param>
        /// <param name="isOutsideShape">For closed paths, is the boundary of the material outside or inside the shape.</param>
        /// <param name="numVCutForwardCuts">The number of forward routes</param>
        public static SegmentPath CreatePathWorker2(double cutWidth, double? extentionLength, 
            bool sharpCorners, bool toolpathOpenContours, PathOffset openContourOffset,
            double tolerance, IList<DSegment2D> elements, bool isOutsideShape, bool isOpenPath, bool vCut,
            out int numVCutForwardCuts)
        {
            // Stays 0 unless the V-cut branch sets it.
            numVCutForwardCuts = 0;
            if (vCut)
            {
                // The forward routes are computed first and counted before the back routes are
                // appended, so the count marks where the reversed routes begin.
                var path = CreatePathWorker3(cutWidth, extentionLength, sharpCorners, toolpathOpenContours,               
                    openContourOffset, tolerance, elements, isOutsideShape, isOpenPath);
                numVCutForwardCuts = path.Routes.Count;

                //  Establish contours along the righthand or outer edge of the blade
                IList<DSegment2D> reversedElements;
                SegmentPath backPath;
                // An open path is reversed and offset with the same isOutsideShape, so its offset
                // lands on the other side of the line than the forward pass.
                if (isOpenPath)
                {
                    reversedElements = DSegment2D.Duplicate(elements);
                    DSegment2D.Swap(reversedElements);
                    backPath = CreatePathWorker3(cutWidth, extentionLength, sharpCorners,
                        toolpathOpenContours, openContourOffset, tolerance, reversedElements, isOutsideShape, isOpenPath);
                    // Reverse is filled to match Routes index for index: false for each forward
                    // route and true for each back route.
                    path.Reverse = new List<bool>();
                    foreach (var element in path.Routes)
                    {
                        path.Reverse.Add(false);
                    }
                    foreach (var element in backPath.Routes)
                    {
                        path.Routes.Add(element);
                        path.Reverse.Add(true);
                    }
                }
                else
                {
                    var reverse = DSegment2D.Duplicate(elements);
                    DSegment2D.Swap(reverse);
                    // For a closed path the reversed copy is offset with isOutsideShape flipped.
                    // Reversal also flips the winding, so the orientation test in
                    // CreatePathWorker3 gives the same answer as for the forward copy and the copy
                    // is left running the other way round, which puts its offset on the other side
                    // of the outline.
                    backPath = CreatePathWorker3(cutWidth, extentionLength, sharpCorners, 
                        toolpathOpenContours, openContourOffset, tolerance, reverse, !isOutsideShape, isOpenPath);
                    path.Reverse = new List<bool>();
                    foreach (var element in path.Routes)
                    {
                        path.Reverse.Add(false);
                    }
                    foreach (var element in backPath.Routes)
                    {
                        path.Routes.Add(element);
                        path.Reverse.Add(true);
                    }
                }
                return path;
            }

            return CreatePathWorker3(cutWidth, extentionLength, sharpCorners,
                    toolpathOpenContours, openContourOffset, tolerance, elements, isOutsideShape, isOpenPath);
        }

        /// <summary>
        /// This is the core worker method inside this class that converts a given
        /// path of lines and arcs into the routes that the tool travels.
        /// </summary>
        /// <param name="cutWidth">The width of the cut the knife makes</param>
        /// <param name="extentionLength">If set, the length of the corner extensions as a multiple of
        /// half the cut width.</param>
        /// <param name="sharpCorners">When enabled this allows the blade to position itself in sharp corners rather
        /// than always making it follow an arc equal to the blade cutter width.</param>
        /// <param name="toolpathOpenContours">Whether open paths are allowed</param>
        /// <param name="openContourOffset">If the path is an open path, do we use it as a centre line or as left or right offset</param>
        /// <param name="tolerance"></param>
        /// <param name="elements"></param>
        /// <param name="isOutsideShape">For closed paths, is the boundary of the material outside or inside the shape.</param>
        /// <param name="isOpenPath"></param>
        public static SegmentPath CreatePathWorker3(double cutWidth, double? extentionLength, 
            bool sharpCorners, bool toolpathOpenContours, PathOffset openContourOffset, 
            double tolerance, IList<DSegment2D> elements, bool isOutsideShape, bool isOpenPath)
        {
            SegmentPath outputPath;
            // A zero cut width needs no offset, so a plain copy of the elements is the only route
            // and Reverse stays null.
            if (cutWidth == 0)
            {
                // Zero cut width, just return a copy of the given path.
                outputPath = new SegmentPath();
                outputPath.Routes = new List<IList<DSegment2D>>();
                outputPath.Routes.Add(DSegment2D.Duplicate(elements));
                return outputPath;
            }

            // Same scaling as InnerOuterToolpaths: the tolerance is halved and then capped at a
            // quarter of the cut width.
            tolerance /= 2;
            var halfTheKnifeCut = cutWidth / 2;

            if (cutWidth != 0)
            {
                tolerance = Math.Min(tolerance, halfTheKnifeCut / 2);
            }

            outputPath = new SegmentPath();
            outputPath.Routes = new List<IList<DSegment2D>>();

            // Empty input gives a SegmentPath with an empty Routes list.
            if (elements.Count <= 0)
            {
                return outputPath;
            }

            // We are after an open path but the user told us not to allow open paths
            if ((isOpenPath && !toolpathOpenContours) ||
                !IsContiguous(elements, isOpenPath, tolerance))
            {
                // Open paths when open contours are not allowed, and paths whose segments do not
                // meet within tolerance, yield no routes; a closed path must also end where it
                // starts.
                return outputPath;
            }

            // From here on elements is a cleaned copy, so the caller's list is not changed by the
            // reversals below.
            elements = DuplicateThenRemoveSmallSegments(elements, isOpenPath, tolerance / 32);

            //------
            // If this was an open path but the blade is just centred on the path then just return a copy
            //-----
            if (isOpenPath)
            {
                // A centred open path needs no offset, so the cleaned copy is the route.
                if ((openContourOffset == PathOffset.Centre) || (cutWidth == 0))
                {
                    outputPath.Routes.Add(DSegment2D.Duplicate(elements));
                    return outputPath;
                }
            }

            // Closed paths are reversed when their counter-clockwise test equals isOutsideShape,
            // leaving them counter-clockwise when isOutsideShape is false and clockwise when it is
            // true; since MoveBy offsets to the left, the offset then goes inward or outward
            // respectively. A right-offset open path is reversed so the left offset lands on its
            // right side.
            if ((!isOpenPath && DSegment2D.IsCounterClockwise(elements) == isOutsideShape) ||
                (isOpenPath && openContourOffset == PathOffset.Right))
            {
                DSegment2D.Swap(elements);
            }

            // Removes segments whose ends coincide exactly, since MoveBy would otherwise be asked
            // to offset a line with no length.
            var cleansed1 = new List<DSegment2D>();
            foreach (var element in elements)
            {
                if (!element.P1.Equals(element.P2))
                {
                    cleansed1.Add(element);
                }
            }
            elements = cleansed1;

            if (cutWidth == 0)
            {
                outputPath.Routes.Add(DSegment2D.Duplicate(elements));
                return outputPath;
            }

            //----------
            // Offset the path by half a knife width to get the far side of the blade.
            //----------
            {
                IList<DSegment2D> offsetLeftEdgePath;
                IList<IList<DSegment2D>> extendedElements;
                try
                {
                    offsetLeftEdgePath = CreateSingleInnerOrOuterToolpath(elements,
                        halfTheKnifeCut, extentionLength, sharpCorners, openContourOffset, isOpenPath, isOutsideShape,
                        tolerance / 8, out extendedElements);
                }
                catch (ArgumentException)
                {
                    // An ArgumentException while offsetting is treated as no usable toolpath, and
                    // the still empty output is returned.
                    return outputPath;
                }

                // Everything may have collapsed during offsetting, for example when every arc was
                // smaller than half the cut.
                if (offsetLeftEdgePath.Count == 0)
                {
                    return outputPath;
                }

                //---------
                // Remove elements that are too close to the shape or inside the extended elements
                //---------
                RemoveElementsTooCloseToJoiningElements(tolerance, elements, isOutsideShape, isOpenPath,
                    halfTheKnifeCut, offsetLeftEdgePath, extendedElements);

                // The pruned offsets go through the directed net, which may empty the list,
                // checked just below.
                ResolveToolpathNet(elements,
                    offsetLeftEdgePath, tolerance, isOpenPath, isOutsideShape);

                if (offsetLeftEdgePath.Count == 0)
                {
                    return outputPath;
                }

                // ---------
                // Tie the remaining segments together into paths that can be travelled
                // ---------
                var reOrdered = CreatePathTraversalList(offsetLeftEdgePath, tolerance);
                foreach (var path in reOrdered)
                {
                    // Each linked route is tidied by ForceContiguous at twice the tolerance before
                    // it is stored.
                    outputPath.Routes.Add(ForceContiguous(path, tolerance * 2));
                }
            }

            return outputPath;
        }

        /// <summary>
        /// This method removes segments shorter than the tolerance from a path, joining their neighbours
        /// so that the path stays contiguous.
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        private static IList<DSegment2D> ForceContiguous(IList<DSegment2D> elements, double tolerance)
        {
            if (elements.Count == 0)
            {
                return new List<DSegment2D>();
            }

            // Works on a copy of the list; the segment objects themselves are shared with
            // elements.
            var unsolved = new List<DSegment2D>(elements);
            // The path counts as circular only if the last end and the first start are exactly
            // equal.
            bool isCircular = unsolved[unsolved.Count - 1].P2 == unsolved[0].P1;

            {
                bool repeat;
                do
                {
                    // A circular path is never reduced below two segments and an open one never
                    // below one, which also ends the loop.
                    if (isCircular && unsolved.Count <= 2)
                    {
                        break;
                    }
                    if (!isCircular && unsolved.Count <= 1)
                    {
                        break;
                    }

                    repeat = false;
                    for (int i = 0; i < unsolved.Count; ++i)
                    {
                        // Special first/last rule
                        if (i == unsolved.Count - 1)
                        {
                            // For a circular path the last segment, if its ends are within
                            // tolerance, is combined with the first and the result goes at the end
                            // of the list.
                            if (isCircular && unsolved[i].P1.IsWithinDistance(unsolved[i].P2, tolerance))
                            {
                                DSegment2D joiner = ForceContiguousSegmentCombine(unsolved[i], unsolved[0]);
                                unsolved.RemoveAt(i);
                                unsolved.RemoveAt(0);
                                unsolved.Add(joiner);
                                repeat = true; // re-scan the path until no more changes can occur.
                            }
                        }
                        else
                        {
                            // A segment whose ends are within tolerance is combined with its
                            // successor into one segment from its start to the successor's end;
                            // for example (0,0)-(0.001,0) followed by (0.001,0)-(5,0) with
                            // tolerance 0.01 becomes (0,0)-(5,0). The index is not stepped back,
                            // and repeat forces another full pass.
                            if (unsolved[i].P1.IsWithinDistance(unsolved[i].P2, tolerance))
                            {
                                DSegment2D joiner = ForceContiguousSegmentCombine(unsolved[i], unsolved[i + 1]);
                                unsolved.RemoveAt(i);
                                unsolved.RemoveAt(i);
                                unsolved.Insert(i, joiner);
                                repeat = true; // re-scan the path until no more changes can occur.
                            }
                        }
                    }
                }
                while (repeat);

                // The combining loop keeps at least one segment, so the fallback copy of elements
                // is returned only if this check ever fails.
                if (unsolved.Count > 0)
                {
                    return unsolved;
                }
                return new List<DSegment2D>(elements);
            }
        }

        /// <summary>
        /// The result runs from the start of toRemain to the end of toTruncate; when toTruncate is
        /// an arc its bulge is reused on the new end points, otherwise a line is made.
        /// </summary>
        private static DSegment2D ForceContiguousSegmentCombine(DSegment2D toRemain, DSegment2D toTruncate)
        {
            DArc2D arc = toTruncate as DArc2D;
            if (arc != null)
            {
                return new DArc2D(toRemain.P1, toTruncate.P2, arc.Bulge);
            }
            return new DLine2D(toRemain.P1, toTruncate.P2);
        }

        //----------
        // Remove path elements too close to the shape and those that lie well inside a joining element.
        //----------
        private static void RemoveElementsTooCloseToJoiningElements(double tolerance, IList<DSegment2D> shape,
            bool isOutsideShape, bool isOpenPath, double halfKnifeCut, IList<DSegment2D> path,
            IList<IList<DSegment2D>> joiningElements)
        {
            // Pieces are first cut where they cross or nearly touch, at tolerance / 16, so the
            // removals below can drop just the offending part of a piece.
            SplitIntersectingSegments(path, tolerance / 16);
            // Drops pieces on the wrong side of the shape or closer to it than half the cut minus
            // tolerance.
            RemoveElementsTooCloseToShape(shape, path, halfKnifeCut, tolerance, isOutsideShape, isOpenPath);
            // Then drops pieces whose midpoint lies inside a sharp-corner join polygon and farther
            // than tolerance from all of its edges, the same rule used in
            // RemoveElementsOutsideBounds.
            if (joiningElements != null)
            {
                for (int i = path.Count - 1; i >= 0; i--)
                {
                    DPoint2D midpoint = path[i].Midpoint;
                    foreach (var joiningElement in joiningElements)
                    {
                        if (Methods.IsWithin2D(joiningElement, midpoint))
                        {
                            double smallestDistance = double.PositiveInfinity;
                            foreach (var element in joiningElement)
                            {
                                var dist = Methods.MinDistance2D(element, midpoint);
                                if (dist < smallestDistance)
                                {
                                    smallestDistance = dist;
                                }
                            }
                            if (smallestDistance > tolerance)
                            {
                                path.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
            }
        }

        //----------
        // Round the end points of a segment to a grid of the given size.
        //----------
        private static DSegment2D SnapToGrid(DSegment2D segment, double gridSize)
        {
            // Both end points are rounded to the grid, while an arc keeps its bulge on the moved
            // end points.
            DArc2D arc = segment as DArc2D;
            if (arc != null)
            {
                return new DArc2D(
                    new DPoint2D(SnapValue(arc.P1.X, gridSize), SnapValue(arc.P1.Y, gridSize)),
                    new DPoint2D(SnapValue(arc.P2.X, gridSize), SnapValue(arc.P2.Y, gridSize)),
                    arc.Bulge);
            }
            return new DLine2D(
                new DPoint2D(SnapValue(segment.P1.X, gridSize), SnapValue(segment.P1.Y, gridSize)),
                new DPoint2D(SnapValue(segment.P2.X, gridSize), SnapValue(segment.P2.Y, gridSize)));
        }

        /// <summary>
        /// Rounds to the nearest grid multiple with Math.Round's default rounding to even, so 1.234
        /// on a 0.01 grid gives 1.23 and 2.5 on a 1.0 grid gives 2. A zero grid turns the value
        /// into infinity and then NaN, and the unrounded value is returned instead.
        /// </summary>
        private static double SnapValue(double value, double gridSize)
        {
            try
            {
                double snapped = Math.Round(value / gridSize) * gridSize;
                if (double.IsInfinity(snapped) || double.IsNaN(snapped))
                {
                    return value;
                }
                return snapped;
            }
            catch (OverflowException)
            {
                return value;
            }
        }

        //----------
        // Join the offset of the previous segment to the offset of the current segment.
        //----------
        private static void JoinOffsetSegments(double tolerance, double offset, IList<DSegment2D> outputPath,
            DSegment2D previous, DSegment2D previousOffset, DSegment2D current, DSegment2D currentOffset,
            bool sharpCorners, double? extension, bool isOutsideShape,
            IList<IList<DSegment2D>> joiningElements, IList<DSegment2D> path)
        {
            // A null offset means the source segment had no length or was an arc that MoveBy
            // collapsed; such corners are joined around the original corner point instead of
            // between two offsets.
            if (previousOffset == null || currentOffset == null)
            {
                JoinAroundCollapsedOffset(tolerance, offset, outputPath, previous, previousOffset, current,
                    currentOffset, sharpCorners, extension);
                return;
            }
            JoinAdjacentOffsets(tolerance, offset, outputPath, previous, previousOffset, current, currentOffset,
                sharpCorners, extension, isOutsideShape, joiningElements, path);
        }

        //----------
        // Join around a corner where one of the offsets could not be created.
        //----------
        private static void JoinAroundCollapsedOffset(double tolerance, double offset, IList<DSegment2D> outputPath,
            DSegment2D previous, DSegment2D previousOffset, DSegment2D current, DSegment2D currentOffset,
            bool sharpCorners, double? extension)
        {
            DArc2D arc;
            // Builds an arc from the corner current.P1 to the start of currentOffset. Where an
            // offset is missing or has zero length, PointAtDistanceFromEnds supplies a substitute
            // end point at the offset distance from both ends of the source segment.
            if (previousOffset == null || Methods.Length2D(previousOffset) == 0)
            {
                DPoint2D start = PointAtDistanceFromEnds(previous, offset);
                if (currentOffset == null || Methods.Length2D(currentOffset) == 0)
                {
                    arc = new DArc2D(current.P1, start, PointAtDistanceFromEnds(current, offset), false);
                }
                else
                {
                    arc = new DArc2D(current.P1, start, currentOffset.P1, false);
                }
            }
            else
            {
                arc = new DArc2D(current.P1, previousOffset.P2, PointAtDistanceFromEnds(current, offset), false);
            }

            // The arc is discarded unless its included angle is negative, its bulge lies between
            // -1 and 1 and is a number, and its ends are at least tolerance / 2 apart; in that
            // case nothing is added for this corner.
            if (arc.IncludedAngleInDegrees >= 0 || arc.Bulge < -1 || arc.Bulge > 1 || double.IsNaN(arc.Bulge) ||
                arc.P1.IsWithinDistance(arc.P2, tolerance / 2))
            {
                return;
            }

            // With sharp corners on, the arc is replaced by two extension lines when a length is
            // known; with sharp corners on and no length, nothing is added at all.
            if (sharpCorners)
            {
                if (extension.HasValue)
                {
                    // Each extension runs at right angles to the line from the corner to the arc's
                    // end, one turned one way at the start and the other way at the end, so both
                    // point around the corner and can meet.
                    Vector2D startDirection = arc.P1.ToVector2D().Minus(current.P1.ToVector2D())
                        .Normalized().RotateNeg90().Times(extension.Value);
                    var startLine = new DLine2D(arc.P1, new DPoint2D(arc.P1.ToVector2D().Plus(startDirection)));
                    Vector2D endDirection = arc.P2.ToVector2D().Minus(current.P1.ToVector2D())
                        .Normalized().Rotate90().Times(extension.Value);
                    var endLine = new DLine2D(new DPoint2D(arc.P2.ToVector2D().Plus(endDirection)), arc.P2);
                    outputPath.Add(startLine);
                    // startLine is already in outputPath, so moving its end to the crossing
                    // updates the output.
                    DPoint2D crossing = Intersections.Intersect(startLine, endLine);
                    if (crossing != null)
                    {
                        startLine.P2 = crossing;
                        endLine.P1 = crossing;
                    }
                    else
                    {
                        // When the extensions do not cross, a connecting line is added only when
                        // the end line runs against the start line's left normal, a negative dot
                        // product.
                        Vector2D normal = startLine.P2.ToVector2D().Minus(startLine.P1.ToVector2D()).Rotate90();
                        if (normal.Dot(endLine.P2.ToVector2D().Minus(endLine.P1.ToVector2D())) < 0)
                        {
                            outputPath.Add(new DLine2D(startLine.P2, endLine.P1));
                        }
                    }
                    outputPath.Add(endLine);
                }
            }
            else
            {
                // Without sharp corners the arc itself joins the two offsets.
                outputPath.Add(arc);
            }
        }

        //----------
        // The point on the left of the segment that lies the given distance from both of its ends.
        //----------
        private static DPoint2D PointAtDistanceFromEnds(DSegment2D segment, double distance)
        {
            // Returns the apex of an isosceles triangle over the chord, on the chord's left. For a
            // chord from (0,0) to (6,0) and distance 5, half the chord is 3, the height is 4 and
            // the point is (3,4).
            Vector2D start = segment.P1.ToVector2D();
            Vector2D end = segment.P2.ToVector2D();
            Vector2D middle = start.Plus(end).Times(0.5);
            Vector2D chord = end.Minus(start);
            Vector2D normal = chord.Normalized().Rotate90();
            double halfChord = chord.Length / 2;
            // A chord longer than twice the distance makes the root negative and Math.Sqrt returns
            // NaN; the arc built from that point then fails the NaN bulge check in
            // JoinAroundCollapsedOffset and is not added.
            double height = Math.Sqrt(distance * distance - halfChord * halfChord);
            return new DPoint2D(middle.Plus(normal.Times(height)));
        }

        //----------
        // Join the offsets of two neighbouring segments, trimming where they cross and adding an arc or
        // sharp corner extensions where they do not meet.
        //----------
        private static void JoinAdjacentOffsets(double tolerance, double offset, IList<DSegment2D> outputPath,
            DSegment2D previous, DSegment2D previousOffset, DSegment2D current, DSegment2D currentOffset,
            bool sharpCorners, double? extension, bool isOutsideShape,
            IList<IList<DSegment2D>> joiningElements, IList<DSegment2D> path)
        {
            // Ends already within tolerance are simply snapped together by moving the previous
            // offset's end; nothing is added.
            if (previousOffset.P2.IsWithinDistance(currentOffset.P1, tolerance))
            {
                previousOffset.P2 = currentOffset.P1;
                return;
            }

            // With two crossings, which can happen where an arc is involved, the crossings are
            // ordered by their position along previousOffset as reported by FindNearestPoint2D.
            IList<DPoint2D> crossings = Intersections.Intersect(previousOffset, currentOffset);
            if (crossings.Count == 2)
            {
                double unused;
                double firstPosition;
                double secondPosition;
                DPoint2D nearer;
                DPoint2D further;
                Methods.FindNearestPoint2D(previousOffset, crossings[0], out unused, out firstPosition);
                Methods.FindNearestPoint2D(previousOffset, crossings[1], out unused, out secondPosition);
                if (firstPosition < secondPosition)
                {
                    nearer = crossings[0];
                    further = crossings[1];
                }
                else
                {
                    double swap = firstPosition;
                    firstPosition = secondPosition;
                    secondPosition = swap;
                    nearer = crossings[1];
                    further = crossings[0];
                }
                // The part of previousOffset between the two crossings and the matching part of
                // currentOffset are appended as separate pieces, forming a small loop between the
                // crossings.
                outputPath.Add(Methods.GetRemainderAfter2D(
                    Methods.GetUntil2D(previousOffset, secondPosition), firstPosition));
                Methods.FindNearestPoint2D(currentOffset, further, out unused, out firstPosition);
                Methods.FindNearestPoint2D(currentOffset, nearer, out unused, out secondPosition);
                outputPath.Add(Methods.GetRemainderAfter2D(
                    Methods.GetUntil2D(currentOffset, secondPosition), firstPosition));
                // Both offsets are then trimmed to meet at the crossing nearer the start of
                // previousOffset.
                previousOffset.P2 = nearer;
                currentOffset.P1 = nearer;
                return;
            }

            if (crossings.Count == 1)
            {
                DPoint2D crossing = crossings[0];
                // If the crossing lies at least offset plus tolerance from the original previous
                // segment, the part of currentOffset before the crossing is kept as a separate
                // piece before its start is moved; with offset 0.2 and tolerance 0.01 a crossing
                // 0.25 away keeps that piece, one 0.2 away does not.
                if (Methods.MinDistance2D(previous, crossings[0]) >= offset + tolerance)
                {
                    previousOffset.P2 = crossing;
                    outputPath.Add(Methods.GetUntil2D(currentOffset,
                        Methods.DistanceAlongSegment(currentOffset, crossing)));
                    currentOffset.P1 = crossing;
                    return;
                }
                // Otherwise both offsets are simply cut back to the single crossing.
                previousOffset.P2 = crossing;
                currentOffset.P1 = crossing;
                return;
            }

            // Offsets that neither touch nor cross are joined with extension lines when sharp
            // corners are on and a length is known; with sharp corners on and no length, this
            // corner gets no joining piece.
            if (sharpCorners)
            {
                if (extension.HasValue)
                {
                    double length = extension.Value;
                    DLine2D startExtension;
                    DLine2D endExtension;
                    bool previousIsLine;
                    bool currentIsLine;
                    // Each pass builds the two extensions at the current length; the bridge case
                    // at the end of the loop may lengthen them by 1% and try again.
                    while (true)
                    {
                        // A zero-length offset has no direction of its own, so the overload taking
                        // the source segment uses that segment's tangent instead.
                        if (previousOffset != null && Methods.Length2D(previousOffset) > 0)
                        {
                            startExtension = Extention2(previousOffset, length);
                        }
                        else
                        {
                            startExtension = Extention2(previousOffset, length, previous);
                        }
                        if (currentOffset != null && Methods.Length2D(currentOffset) > 0)
                        {
                            endExtension = Extention1(currentOffset, length);
                        }
                        else
                        {
                            endExtension = Extention1(currentOffset, length, current);
                        }
                        currentIsLine = currentOffset is DLine2D;

                        if (startExtension == null)
                        {
                            if (endExtension != null)
                            {
                                if (currentIsLine)
                                {
                                    currentOffset.P1 = endExtension.P1;
                                    return;
                                }
                                outputPath.Add(endExtension);
                            }
                            return;
                        }

                        // A line offset is lengthened in place to reach the corner, so its
                        // extension is not appended; an arc offset keeps its shape and its
                        // extension is appended as its own segment.
                        previousIsLine = previousOffset is DLine2D;
                        if (!previousIsLine)
                        {
                            outputPath.Add(startExtension);
                        }

                        // With no end extension the previous line is stretched to the end of its
                        // extension and no polygon is recorded.
                        if (endExtension == null)
                        {
                            if (previousIsLine)
                            {
                                previousOffset.P2 = startExtension.P2;
                            }
                            return;
                        }

                        // When the extensions cross, both are cut back to the crossing and the
                        // triangle they form with the line closing them is recorded as a joining
                        // polygon for the later pruning of pieces inside it.
                        DPoint2D crossing = Intersections.Intersect(startExtension, endExtension);
                        if (crossing != null)
                        {
                            startExtension.P2 = crossing;
                            endExtension.P1 = crossing;
                            joiningElements.Add(new List<DSegment2D>
                            {
                                DSegment2D.Duplicate(startExtension),
                                DSegment2D.Duplicate(endExtension),
                                new DLine2D(endExtension.P2, startExtension.P1)
                            });
                            break;
                        }

                        // Extensions that pass within tolerance of each other without crossing are
                        // joined by snapping one end onto the other extension, whichever end lies
                        // closer, or, when neither end is within tolerance, by one straight line
                        // from the start extension's start to the end extension's end.
                        if (Methods.MinDistance2D(startExtension, endExtension) < tolerance)
                        {
                            double gap = Methods.MinDistance2D(startExtension, endExtension.P1);
                            if (gap < tolerance)
                            {
                                // If the start extension's tip is closer to the end extension than
                                // the gap, the end extension is rebuilt from that tip, so the
                                // start extension is kept whole.
                                if (Methods.MinDistance2D(endExtension, startExtension.P2) < gap)
                                {
                                    endExtension = new DLine2D(startExtension.P2, endExtension.P2);
                                    if (previousIsLine)
                                    {
                                        previousOffset.P2 = startExtension.P2;
                                    }
                                    outputPath.Add(endExtension);
                                    joiningElements.Add(new List<DSegment2D>
                                    {
                                        DSegment2D.Duplicate(startExtension),
                                        DSegment2D.Duplicate(endExtension),
                                        new DLine2D(endExtension.P2, startExtension.P1)
                                    });
                                    return;
                                }

                                // Otherwise the start extension is redirected to end at the start
                                // of the end extension; an arc's start extension already in
                                // outputPath is replaced, a line's is appended as its own segment.
                                startExtension = new DLine2D(startExtension.P1, endExtension.P1);
                                if (!previousIsLine)
                                {
                                    outputPath.RemoveAt(outputPath.Count - 1);
                                }
                                outputPath.Add(startExtension);
                                if (currentIsLine)
                                {
                                    currentOffset.P1 = endExtension.P1;
                                }
                                else
                                {
                                    outputPath.Add(endExtension);
                                }
                                joiningElements.Add(new List<DSegment2D>
                                {
                                    DSegment2D.Duplicate(startExtension),
                                    DSegment2D.Duplicate(endExtension),
                                    new DLine2D(endExtension.P2, startExtension.P1)
                                });
                                return;
                            }

                            if (Methods.MinDistance2D(endExtension, startExtension.P2) < gap)
                            {
                                endExtension = new DLine2D(startExtension.P2, endExtension.P2);
                                if (previousIsLine)
                                {
                                    previousOffset.P2 = startExtension.P2;
                                }
                                outputPath.Add(endExtension);
                                joiningElements.Add(new List<DSegment2D>
                                {
                                    DSegment2D.Duplicate(startExtension),
                                    DSegment2D.Duplicate(endExtension),
                                    new DLine2D(endExtension.P2, startExtension.P1)
                                });
                                return;
                            }

                            // Neither end is within tolerance of the other extension, so the two
                            // extensions are replaced by one line from the previous offset's end
                            // to the current offset's start.
                            if (!previousIsLine)
                            {
                                outputPath.RemoveAt(outputPath.Count - 1);
                            }
                            outputPath.Add(new DLine2D(startExtension.P1, endExtension.P2));
                            return;
                        }

                        // Stops without a bridge when the end extension points more than tolerance
                        // to the left of the start extension, or when either extension's tip lies
                        // beyond the other's tip across its normal; the tips are then still
                        // applied to the offsets after the loop.
                        Vector2D startNormal = startExtension.Displacement.Normalized().Rotate90();
                        Vector2D endDirection = endExtension.Displacement.Normalized();
                        if (!(startNormal.Dot(endDirection) <= tolerance))
                        {
                            break;
                        }
                        Vector2D endNormal = endDirection.Rotate90();
                        if (!(startNormal.Dot(startExtension.P2.ToVector2D()) + tolerance >
                                startNormal.Dot(endExtension.P1.ToVector2D())) ||
                            !(endNormal.Dot(endExtension.P1.ToVector2D()) + tolerance >
                                endNormal.Dot(startExtension.P2.ToVector2D())))
                        {
                            break;
                        }

                        // Bridge the gap between the extensions, lengthening them while the bridge is too
                        // close to the path.
                        var bridge = new DLine2D(startExtension.P2, endExtension.P1);
                        // The bridge is accepted once it stays at least offset minus tolerance / 2
                        // away from the source path, or once the length has grown past ten times
                        // the first length; starting at 0.1, growth by 1% per pass passes 1.0
                        // after 232 passes.
                        if (!(Methods.MinDistance2D(path, bridge) < offset - tolerance / 2) ||
                            length > extension.Value * 10)
                        {
                            outputPath.Add(bridge);
                            joiningElements.Add(new List<DSegment2D>
                            {
                                DSegment2D.Duplicate(startExtension),
                                DSegment2D.Duplicate(outputPath[outputPath.Count - 1]),
                                DSegment2D.Duplicate(endExtension),
                                new DLine2D(endExtension.P2, startExtension.P1)
                            });
                            break;
                        }
                        // The rejected start extension of an arc is taken back out of outputPath
                        // before the next, longer attempt.
                        if (!previousIsLine)
                        {
                            outputPath.RemoveAt(outputPath.Count - 1);
                        }
                        length *= 1.01;
                    }

                    // Applies the final extension tips: a line offset is stretched to them, an arc
                    // offset gets its end extension appended.
                    if (currentIsLine)
                    {
                        currentOffset.P1 = endExtension.P1;
                    }
                    else
                    {
                        outputPath.Add(endExtension);
                    }
                    if (previousIsLine)
                    {
                        previousOffset.P2 = startExtension.P2;
                    }
                }
                return;
            }

            // Without sharp corners, first try snapping: the current start onto the previous
            // offset, or the previous end onto the current offset, whichever lies within
            // tolerance.
            if (Methods.MinDistance2D(previousOffset, currentOffset.P1) < tolerance)
            {
                previousOffset.P2 = currentOffset.P1;
                return;
            }
            if (Methods.MinDistance2D(currentOffset, previousOffset.P2) < tolerance)
            {
                currentOffset.P1 = previousOffset.P2;
                return;
            }
            // Offsets that pass within tolerance of each other meet at the middle point of their
            // nearest approach.
            if (Methods.MinDistance2D(previousOffset, currentOffset) < tolerance)
            {
                DPoint2D nearest = Intersections.NearestPoint2DMid(previousOffset, currentOffset).Value1;
                previousOffset.P2 = nearest;
                currentOffset.P1 = nearest;
                return;
            }

            // Otherwise an arc is built on the original corner point from the previous offset's
            // end to the current offset's start.
            var arc = new DArc2D(current.P1, previousOffset.P2, currentOffset.P1, false);
            // The arc is added only if its length is at most half a circle plus twice the
            // tolerance; with radius 0.2 and tolerance 0.01 the limit is about 0.628 + 0.02 =
            // 0.648, and longer arcs are not added.
            if (Methods.Length2D(arc) <= Math.PI * arc.Radius + tolerance * 2)
            {
                outputPath.Add(arc);
            }
        }

        /// <summary>
        /// Returns a line ending at the segment's start, whose other end lies extentionLength along
        /// the start tangent from that point; null when there is no segment.
        /// </summary>
        public static DLine2D Extention1(DSegment2D segment, double extentionLength)
        {
            if (segment == null)
            {
                return null;
            }
            Vector2D start = segment.P1.ToVector2D();
            Vector2D tangent = segment.Tangent1();
            return new DLine2D(new DPoint2D(start.Plus(tangent.Times(extentionLength))), segment.P1);
        }

        /// <summary>
        /// Returns a line from the segment's end to a point extentionLength along its end tangent;
        /// null when there is no segment.
        /// </summary>
        public static DLine2D Extention2(DSegment2D segment, double extentionLength)
        {
            if (segment == null)
            {
                return null;
            }
            DPoint2D end = segment.P2;
            Vector2D endVector = segment.P2.ToVector2D();
            Vector2D tangent = segment.Tangent2();
            return new DLine2D(end, new DPoint2D(endVector.Plus(tangent.Times(extentionLength))));
        }

        /// <summary>
        /// Same as the two-argument form, but the direction comes from baseSegment, for offsets too
        /// short to have a tangent of their own.
        /// </summary>
        public static DLine2D Extention1(DSegment2D segment, double extentionLength, DSegment2D baseSegment)
        {
            if (segment == null)
            {
                return null;
            }
            Vector2D start = segment.P1.ToVector2D();
            Vector2D tangent = baseSegment.Tangent1();
            return new DLine2D(new DPoint2D(start.Plus(tangent.Times(extentionLength))), segment.P1);
        }

        /// <summary>
        /// Same as the two-argument form, but the direction comes from baseSegment's end tangent.
        /// </summary>
        public static DLine2D Extention2(DSegment2D segment, double extentionLength, DSegment2D baseSegment)
        {
            if (segment == null)
            {
                return null;
            }
            DPoint2D end = segment.P2;
            Vector2D endVector = segment.P2.ToVector2D();
            Vector2D tangent = baseSegment.Tangent2();
            return new DLine2D(end, new DPoint2D(endVector.Plus(tangent.Times(extentionLength))));
        }

        //----------
        // Check that each segment starts where the previous one ends and, for closed paths, that the
        // last segment ends where the first one starts.
        //----------
        private static bool IsContiguous(IList<DSegment2D> elements, bool isOpenPath, double tolerance)
        {
            // No segments is never contiguous; a single segment passes for an open path, and for a
            // closed path only if its ends meet within tolerance.
            switch (elements.Count)
            {
                case 0:
                    return false;
                case 1:
                    return isOpenPath || elements[0].P1.IsWithinDistance(elements[0].P2, tolerance);
            }

            // Each gap between one segment's end and the next one's start must be within
            // tolerance.
            DSegment2D previous = elements[0];
            for (int i = 1; i < elements.Count; i++)
            {
                DSegment2D current = elements[i];
                if (!previous.P2.IsWithinDistance(current.P1, tolerance))
                {
                    return false;
                }
                previous = current;
            }
            // A closed path must also end within tolerance of where it starts.
            return isOpenPath || elements[0].P1.IsWithinDistance(previous.P2, tolerance);
        }

        /// <summary>
        /// Offsets a line or arc by the given distance; a line to its left, an arc toward or away
        /// from its centre depending on its sweep.
        /// </summary>
        private static DSegment2D MoveBy(DSegment2D segment, double offset)
        {
            DLine2D drbLine;
            // A line is moved along its left normal, the direction rotated a quarter turn
            // counter-clockwise: (0,0)-(4,0) moved by 0.5 becomes (0,0.5)-(4,0.5).
            if (segment is DLine2D dLine)
            {
                drbLine = dLine;
                var lineX = drbLine.P2.X - drbLine.P1.X;
                var lineY = drbLine.P2.Y - drbLine.P1.Y;
                var lineLength = Math.Sqrt(lineX * lineX + lineY * lineY);
                var lineLengthScaler = offset / lineLength;
                var offsetX = -lineY * lineLengthScaler;
                var offsetY = lineX * lineLengthScaler;

                return new DLine2D(
                    drbLine.P1.X + offsetX, drbLine.P1.Y + offsetY,
                    drbLine.P2.X + offsetX, drbLine.P2.Y + offsetY);
            }
            
            // Move the arc
            DArc2D drbArc = (DArc2D)segment;

            //-------
            // Apply an offset to an arc.  If we offset inwards by the radius of the arc or more
            // then the arc disappears.
            //--------
            var originalR = drbArc.Radius;
            // Any segment that is not a line is cast to DArc2D; the new arc keeps the centre,
            // start angle and sweep, and only the radius changes.
            var sweepInRadians = drbArc.IncludedAngleInRadians;

            // Inside criteria
            if (sweepInRadians > 0)
            {
                // For a positive sweep the radius shrinks by the offset and the arc vanishes when
                // the offset reaches the radius: radius 1 with offset 0.25 gives 0.75, offset 1
                // gives null. A sweep of zero or less grows the radius instead.
                if (offset >= originalR)
                {
                    return null;
                }
                else
                {
                    offset = -offset;
                }
            }

            // Offset the arc by the given offset
            return new DArc2D(drbArc.Centre, drbArc.Radius + offset,
                drbArc.StartAngleInRadians, sweepInRadians);
        }

        //----------
        // Split a segment at the given point, snapping both parts to the given grid.
        //----------
        private static SegmentSplit SplitSegment(DSegment2D segment, DPoint2D point, double gridSize)
        {
            // Callers pass their tolerance as the grid size, so both pieces are rounded to that
            // grid.
            var result = new SegmentSplit();

            if (segment is DLine2D dLine)
            {
                // For a line both pieces are copies, so the input line is not changed.
                var before = new DLine2D(dLine);
                var after = new DLine2D(before);
                before.P2 = point;
                after.P1 = point;
                result.Before = SnapToGrid(before, gridSize);
                result.After = SnapToGrid(after, gridSize);
            }
            else
            {
                // For an arc, after is copied before the end point is changed, then the input arc
                // itself becomes the before piece; SplitSegmentAtPoint removes that object from
                // the path right afterwards.
                var arc = (DArc2D)segment;
                var after = new DArc2D(arc);
                arc.P2 = point;
                after.P1 = point;
                result.Before = SnapToGrid(arc, gridSize);
                result.After = SnapToGrid(after, gridSize);
            }

            return result;
        }

        /// <summary>
        /// Trims the path back from sharp corners by the leading and trailing offsets and adds lead lines
        /// into the corners, returning the places where the tool must lift.
        /// </summary>
        public static void AddSharpKnifeInsideCorners(IList<DSegment2D> path, IList<DSegment2D> elements,
            bool isOutsideShape, bool isOpenPath, double leadingOffset, double trailingOffset,
            double minCornerAngleDegrees, double tolerance, bool isReverseDirection, bool isVCut,
            bool isVCutFirstPass, out IList<SegmentLiftRange> forcedLifts)
        {
            // Always assigned. With both offsets zero the route is returned without cleaning or
            // trimming and no lifts are made.
            forcedLifts = new List<SegmentLiftRange>();
            if (leadingOffset == 0 && trailingOffset == 0)
            {
                return;
            }

            // Cleaning uses the full tolerance here, not a fraction, and its result is copied back
            // into the same list, so the route stored in the SegmentPath changes in place.
            var cleaned = DuplicateThenRemoveSmallSegments(path, isOpenPath, tolerance);
            if (cleaned.Count == 0)
            {
                return;
            }
            path.Clear();
            foreach (var segment in cleaned)
            {
                path.Add(segment);
            }

            if (isVCut)
            {
                // For V-cuts the effective reverse flag is true when the given flag equals the
                // pass flag: a first pass with isReverseDirection true stays true, while a back
                // pass with true becomes false.
                isReverseDirection = isReverseDirection == isVCutFirstPass;
            }

            // Degrees to radians: 30 degrees gives about 0.524.
            double minCornerAngle = minCornerAngleDegrees / 180 * Math.PI;
            var cornerIndexes = new List<int>();
            var breakIndexes = new List<int>();
            var cornerPoints = new List<DPoint2D>();

            if (!isOpenPath)
            {
                // The signed turning angle where the last segment meets the first is pi minus the
                // angle between the two negated tangents; its sign gives the turn direction.
                // cornerIndexes collect the turns that get trimmed and lead lines, while
                // breakIndexes mark every turn beyond the limit and stop the trimming walks in
                // ApplyCornerOffsets.
                double angle = Math.PI - DPoint2D.AngleRadians(path[path.Count - 1].Tangent2().Negate(),
                    Vector2D.Zero, path[0].Tangent1().Negate());
                // V-cut back passes run the other way, so for them positive turns are the corners
                // and negative turns only breaks; first passes and non-V-cut routes take negative
                // turns as corners.
                if (isVCut && !isVCutFirstPass)
                {
                    if (angle > minCornerAngle)
                    {
                        cornerIndexes.Add(0);
                        cornerPoints.Add(path[0].P1);
                        breakIndexes.Add(0);
                    }
                    else if (angle < -minCornerAngle)
                    {
                        breakIndexes.Add(0);
                    }
                }
                else
                {
                    if (angle < -minCornerAngle)
                    {
                        cornerIndexes.Add(0);
                        cornerPoints.Add(path[0].P1);
                        breakIndexes.Add(0);
                    }
                    else if (angle > minCornerAngle)
                    {
                        breakIndexes.Add(0);
                    }
                }
            }

            for (int i = 1; i < path.Count; i++)
            {
                double angle = Math.PI - DPoint2D.AngleRadians(path[i - 1].Tangent2().Negate(),
                    Vector2D.Zero, path[i].Tangent1().Negate());
                // On an open path every turn beyond the limit in either direction is a corner;
                // index 0 is never tested because an open path has no join before its first
                // segment.
                if (isOpenPath)
                {
                    if (angle > minCornerAngle || angle < -minCornerAngle)
                    {
                        cornerIndexes.Add(i);
                        cornerPoints.Add(path[i].P1);
                        breakIndexes.Add(i);
                    }
                }
                else if (isVCut && !isVCutFirstPass)
                {
                    if (angle > minCornerAngle)
                    {
                        cornerIndexes.Add(i);
                        cornerPoints.Add(path[i].P1);
                        breakIndexes.Add(i);
                    }
                    else if (angle < -minCornerAngle)
                    {
                        breakIndexes.Add(i);
                    }
                }
                else
                {
                    if (angle < -minCornerAngle)
                    {
                        cornerIndexes.Add(i);
                        cornerPoints.Add(path[i].P1);
                        breakIndexes.Add(i);
                    }
                    else if (angle > minCornerAngle)
                    {
                        breakIndexes.Add(i);
                    }
                }
            }

            // Each segment gets its own group with its index, so the corner at index i lies
            // between groups[i - 1] and groups[i]; trimming removes segments from groups and lead
            // lines are added to them.
            var groups = new List<CornerSegmentGroup>();
            int index = 0;
            foreach (var segment in path)
            {
                var group = new CornerSegmentGroup();
                group.Index = index++;
                group.Segments.Add(segment);
                groups.Add(group);
            }

            // Corners are applied in path order, and a later corner sees the trims already made by
            // earlier ones.
            for (int i = 0; i < cornerIndexes.Count; i++)
            {
                ApplyCornerOffsets(cornerIndexes[i], cornerPoints[i], leadingOffset, trailingOffset, groups, path,
                    isOutsideShape, isOpenPath, breakIndexes, tolerance, isReverseDirection, isVCut, isVCutFirstPass);
            }

            // The route is rebuilt by concatenating the groups, and lift ranges are made at each
            // lead line inserted or appended.
            path.Clear();
            SegmentLiftRange closingLift = null;
            foreach (var group in groups)
            {
                // A lead line inserted before a group gives two lifts: one across the end of the
                // segment before it and one across the end of the lead line. Each is tolerance /
                // 10 long and starts tolerance / 20 before the segment's end, so with tolerance
                // 0.1 it runs from 0.005 before the end to 0.005 past it.
                if (group.LiftBefore)
                {
                    int start = path.Count;
                    // When the lead line is the first segment of the route, the lift for the
                    // segment before it belongs at the end of the route; it is held in closingLift
                    // until the final length is known.
                    if (start == 0)
                    {
                        closingLift = new SegmentLiftRange();
                        closingLift.Length = tolerance / 10;
                    }
                    else
                    {
                        var lift = new SegmentLiftRange();
                        lift.Length = tolerance / 10;
                        lift.StartSegment = start - 1;
                        lift.StartPosition = Methods.Length2D(path[start - 1]) - tolerance / 20;
                        forcedLifts.Add(lift);
                    }
                    var leadLift = new SegmentLiftRange();
                    leadLift.Length = tolerance / 10;
                    leadLift.StartSegment = start;
                    leadLift.StartPosition = Methods.Length2D(group.Segments[0]) - tolerance / 20;
                    forcedLifts.Add(leadLift);
                }

                foreach (var segment in group.Segments)
                {
                    path.Add(segment);
                }

                // An appended lead line is the last segment of its group, so the lifts go across
                // the end of the segment before it and across its own end.
                if (group.LiftAfter)
                {
                    int last = path.Count - 1;
                    if (last == 0)
                    {
                        closingLift = new SegmentLiftRange();
                        closingLift.Length = tolerance / 10;
                    }
                    else
                    {
                        var lift = new SegmentLiftRange();
                        lift.Length = tolerance / 10;
                        lift.StartSegment = last - 1;
                        lift.StartPosition = Methods.Length2D(path[last - 1]) - tolerance / 20;
                        forcedLifts.Add(lift);
                    }
                    var leadLift = new SegmentLiftRange();
                    leadLift.Length = tolerance / 10;
                    leadLift.StartSegment = last;
                    leadLift.StartPosition = Methods.Length2D(path[last]) - tolerance / 20;
                    forcedLifts.Add(leadLift);
                }
            }

            // The pending lift is placed across the end of the route's final segment, where a
            // closed route wraps around to its start.
            if (closingLift != null)
            {
                closingLift.StartSegment = path.Count - 1;
                closingLift.StartPosition = Methods.Length2D(path[path.Count - 1]) - tolerance / 20;
                forcedLifts.Add(closingLift);
            }
        }

        //----------
        // Trim the path before and after a corner by the leading and trailing offsets, adding lead lines
        // into the corner where they lie off the material.
        //----------
        private static void ApplyCornerOffsets(int corner, DPoint2D cornerPoint, double leadingOffset,
            double trailingOffset, List<CornerSegmentGroup> groups, IList<DSegment2D> path, bool isOutsideShape,
            bool isOpenPath, List<int> breaks, double tolerance, bool isReverseDirection, bool isVCut,
            bool isVCutFirstPass)
        {
            // An open path has no segment before index 0, so no corner is made there.
            if (isOpenPath && corner == 0)
            {
                return;
            }

            // The lead line distance uses the offset values as given, before the swap below: the
            // trailing offset normally, the leading offset on a V-cut back pass.
            double approach;
            if (isVCut && !isVCutFirstPass)
            {
                approach = leadingOffset;
            }
            else
            {
                approach = trailingOffset;
            }

            if (isReverseDirection)
            {
                double swap = leadingOffset;
                leadingOffset = trailingOffset;
                trailingOffset = swap;
            }

            // Lead lines run the other way when a non-V-cut route is cut in reverse and on every
            // V-cut back pass.
            bool reverseLeadLine = (isReverseDirection && !isVCut) || (isVCut && !isVCutFirstPass);

            if (leadingOffset != 0)
            {
                int previousIndex = corner == 0 ? groups.Count - 1 : corner - 1;
                int segmentIndex = groups[previousIndex].Segments.Count - 1;
                // If the group before the corner is empty or no longer ends at the corner, an
                // earlier corner has already trimmed it, so a closed path only gets a lead line
                // there, if one is needed.
                if (segmentIndex < 0 || groups[previousIndex].Segments[segmentIndex].P2 != cornerPoint)
                {
                    if (!isOpenPath)
                    {
                        bool isNeeded;
                        var leadLine = CreateLeadLine(path, path[previousIndex].Tangent2(),
                            path[previousIndex].P2.ToVector2D(), approach, reverseLeadLine, isOutsideShape, out isNeeded);
                        if (isNeeded)
                        {
                            groups[previousIndex].Segments.Add(leadLine);
                            groups[previousIndex].LiftAfter = true;
                        }
                    }
                }
                else
                {
                    // Walks backwards from the corner adding up the lengths of connected segments
                    // until at least leadingOffset + 1 is available, stopping at a break, at a gap
                    // between segments or at an empty group.
                    double available = Methods.Length2D(groups[previousIndex].Segments[segmentIndex]);
                    DPoint2D point = groups[previousIndex].Segments[segmentIndex].P1;
                    int groupIndex = previousIndex;
                    while (available < leadingOffset + 1)
                    {
                        if (segmentIndex == 0 && breaks.Contains(groupIndex))
                        {
                            break;
                        }
                        segmentIndex--;
                        if (segmentIndex < 0)
                        {
                            groupIndex--;
                            if (groupIndex < 0)
                            {
                                groupIndex = groups.Count - 1;
                            }
                            if (groups[groupIndex].Segments.Count == 0)
                            {
                                break;
                            }
                            segmentIndex = groups[groupIndex].Segments.Count - 1;
                        }
                        if (groups[groupIndex].Segments[segmentIndex].P2 != point)
                        {
                            break;
                        }
                        available += Methods.Length2D(groups[groupIndex].Segments[segmentIndex]);
                        point = groups[groupIndex].Segments[segmentIndex].P1;
                    }

                    // Too little length before the corner; for a closed path a lead line may be
                    // placed instead of the full trim.
                    if (available < leadingOffset + 1)
                    {
                        DLine2D leadLine;
                        bool isNeeded;
                        if (isOpenPath)
                        {
                            isNeeded = false;
                            leadLine = null;
                        }
                        else
                        {
                            leadLine = CreateLeadLine(path, path[previousIndex].Tangent2(),
                                path[previousIndex].P2.ToVector2D(), approach, reverseLeadLine, isOutsideShape,
                                out isNeeded);
                        }

                        var lastSegment = groups[previousIndex].Segments[groups[previousIndex].Segments.Count - 1];
                        // The trim is limited to the leading offset unless a lead line is needed,
                        // the last segment is a line and that line is at least as long as the
                        // available length; for example with available 3 and offset 2, a 3.5 long
                        // last line is trimmed by all 3, a 2.5 long one by only 2.
                        if (!isNeeded || lastSegment is DArc2D || Methods.Length2D(lastSegment) < available)
                        {
                            available = Math.Min(available, leadingOffset);
                        }

                        int trimGroup = previousIndex;
                        int trimSegment = groups[previousIndex].Segments.Count - 1;
                        // Trims from the corner backwards: a segment longer than the remaining
                        // amount plus tolerance is shortened and trimming stops; a shorter one is
                        // removed and trimming continues into earlier segments and groups; one
                        // within tolerance of the amount is removed and trimming stops.
                        while (available > 0)
                        {
                            double length = Methods.Length2D(groups[trimGroup].Segments[trimSegment]);
                            if (length > available + tolerance)
                            {
                                groups[trimGroup].Segments[trimSegment] = Methods.GetUntil2D(
                                    groups[trimGroup].Segments[trimSegment], length - available);
                                break;
                            }
                            if (length < available)
                            {
                                groups[trimGroup].Segments.RemoveAt(trimSegment);
                                available -= length;
                                trimSegment--;
                                if (trimSegment < 0)
                                {
                                    trimGroup--;
                                    if (trimGroup < 0)
                                    {
                                        trimGroup = groups.Count - 1;
                                    }
                                    if (groups[trimGroup].Segments.Count == 0)
                                    {
                                        break;
                                    }
                                    trimSegment = groups[trimGroup].Segments.Count - 1;
                                }
                            }
                            else
                            {
                                groups[trimGroup].Segments.RemoveAt(trimSegment);
                                break;
                            }
                        }

                        // The lead line is appended to the group before the corner and marked for
                        // lifts at its end.
                        if (isNeeded)
                        {
                            groups[previousIndex].Segments.Add(leadLine);
                            groups[previousIndex].LiftAfter = true;
                        }
                    }
                    else
                    {
                        // Enough length is available, so exactly leadingOffset is cut from the
                        // end; leadingOffset counts down as whole segments are removed. For
                        // segments 3 and then 0.5 ending at the corner and an offset of 2, the 0.5
                        // segment is removed and the 3 segment shortened to 1.5.
                        int trimGroup = previousIndex;
                        int trimSegment = groups[previousIndex].Segments.Count - 1;
                        while (leadingOffset > 0)
                        {
                            double length = Methods.Length2D(groups[trimGroup].Segments[trimSegment]);
                            if (length > leadingOffset + tolerance)
                            {
                                groups[trimGroup].Segments[trimSegment] = Methods.GetUntil2D(
                                    groups[trimGroup].Segments[trimSegment], length - leadingOffset);
                                break;
                            }
                            if (length < leadingOffset - tolerance)
                            {
                                groups[trimGroup].Segments.RemoveAt(trimSegment);
                                leadingOffset -= length;
                                trimSegment--;
                                if (trimSegment < 0)
                                {
                                    trimGroup--;
                                    if (trimGroup < 0)
                                    {
                                        trimGroup = groups.Count - 1;
                                    }
                                    if (groups[trimGroup].Segments.Count == 0)
                                    {
                                        break;
                                    }
                                    trimSegment = groups[trimGroup].Segments.Count - 1;
                                }
                            }
                            else
                            {
                                groups[trimGroup].Segments.RemoveAt(trimSegment);
                                break;
                            }
                        }
                    }
                }
            }

            // The trailing side below mirrors the leading side, working forward from the start of
            // the corner's group.
            if (trailingOffset == 0)
            {
                return;
            }

            // An empty corner group, or one no longer starting at the corner, gets only a lead
            // line inserted at its front on a closed path.
            if (groups[corner].Segments.Count == 0 || groups[corner].Segments[0].P1 != cornerPoint)
            {
                if (isOpenPath)
                {
                    return;
                }
                bool isNeeded;
                var leadLine = CreateLeadLine(path, path[corner].Tangent1(), path[corner].P1.ToVector2D(),
                    approach, reverseLeadLine, isOutsideShape, out isNeeded);
                if (isNeeded)
                {
                    groups[corner].Segments.Insert(0, leadLine);
                    groups[corner].LiftBefore = true;
                }
                return;
            }

            double trailingAvailable = Methods.Length2D(groups[corner].Segments[0]);
            DPoint2D trailingPoint = groups[corner].Segments[0].P2;
            int trailingSegment = 0;
            int trailingGroup = corner;
            // Walks forward adding connected lengths until trailingOffset + 1 is reached, stopping
            // before a group that is a break, at a gap or at an empty group.
            while (trailingAvailable < trailingOffset + 1)
            {
                int nextGroup = trailingGroup + 1;
                if (nextGroup == groups.Count)
                {
                    nextGroup = 0;
                }
                if (trailingSegment == groups[trailingGroup].Segments.Count - 1 && breaks.Contains(nextGroup))
                {
                    break;
                }
                trailingSegment++;
                if (trailingSegment == groups[trailingGroup].Segments.Count)
                {
                    trailingGroup++;
                    if (trailingGroup == groups.Count)
                    {
                        trailingGroup = 0;
                    }
                    if (groups[trailingGroup].Segments.Count == 0)
                    {
                        break;
                    }
                    trailingSegment = 0;
                }
                if (groups[trailingGroup].Segments[trailingSegment].P1 != trailingPoint)
                {
                    break;
                }
                trailingAvailable += Methods.Length2D(groups[trailingGroup].Segments[trailingSegment]);
                trailingPoint = groups[trailingGroup].Segments[trailingSegment].P2;
            }

            // Too little length after the corner; the same rules as the leading side decide
            // between a lead line and a trim capped at the trailing offset.
            if (trailingAvailable < trailingOffset + 1)
            {
                DLine2D leadLine;
                bool isNeeded;
                if (isOpenPath)
                {
                    isNeeded = false;
                    leadLine = null;
                }
                else
                {
                    leadLine = CreateLeadLine(path, path[corner].Tangent1(), path[corner].P1.ToVector2D(),
                        approach, reverseLeadLine, isOutsideShape, out isNeeded);
                }

                int trimGroup = corner;
                var firstSegment = groups[corner].Segments[0];
                if (!isNeeded || firstSegment is DArc2D || Methods.Length2D(firstSegment) < trailingAvailable)
                {
                    trailingAvailable = Math.Min(trailingAvailable, trailingOffset);
                }

                // Trims from the front of the corner group forward, cutting the remaining amount
                // off the start of a segment with GetRemainderAfter2D, or removing whole segments
                // and moving on to the next group when one empties.
                while (trailingAvailable > 0)
                {
                    double length = Methods.Length2D(groups[trimGroup].Segments[0]);
                    if (length > trailingAvailable + tolerance)
                    {
                        groups[trimGroup].Segments[0] = Methods.GetRemainderAfter2D(
                            groups[trimGroup].Segments[0], trailingAvailable);
                        break;
                    }
                    if (length < trailingAvailable)
                    {
                        groups[trimGroup].Segments.RemoveAt(0);
                        trailingAvailable -= length;
                        if (groups[trimGroup].Segments.Count != 0)
                        {
                            continue;
                        }
                        trimGroup++;
                        if (trimGroup == groups.Count)
                        {
                            trimGroup = 0;
                        }
                        if (groups[trimGroup].Segments.Count != 0)
                        {
                            continue;
                        }
                        break;
                    }
                    groups[trimGroup].Segments.RemoveAt(0);
                    break;
                }

                // The lead line is inserted in front of the corner group and marked for lifts
                // before it.
                if (isNeeded)
                {
                    groups[corner].Segments.Insert(0, leadLine);
                    groups[corner].LiftBefore = true;
                }
            }
            else
            {
                // Enough length is available, so exactly trailingOffset is cut from the start,
                // removing whole segments and moving on to the next group when one empties.
                int trimGroup = corner;
                while (trailingOffset > 0)
                {
                    double length = Methods.Length2D(groups[trimGroup].Segments[0]);
                    if (length > trailingOffset + tolerance)
                    {
                        groups[trimGroup].Segments[0] = Methods.GetRemainderAfter2D(
                            groups[trimGroup].Segments[0], trailingOffset);
                        return;
                    }
                    if (length < trailingOffset - tolerance)
                    {
                        groups[trimGroup].Segments.RemoveAt(0);
                        trailingOffset -= length;
                        if (groups[trimGroup].Segments.Count == 0)
                        {
                            trimGroup++;
                            if (trimGroup == groups.Count)
                            {
                                trimGroup = 0;
                            }
                            if (groups[trimGroup].Segments.Count == 0)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        groups[trimGroup].Segments.RemoveAt(0);
                        return;
                    }
                }
            }
        }

        //----------
        // Create a unit length lead line the given distance back along the direction from the point, and
        // report whether it lies off the material.
        //----------
        private static DLine2D CreateLeadLine(IList<DSegment2D> path, Vector2D direction, Vector2D point,
            double distance, bool reversed, bool isOutsideShape, out bool isNeeded)
        {
            // The line is distance + 1 units of direction from its far end to the point and
            // distance units from its near end, so a unit-length direction gives a lead line one
            // unit long.
            var near = new DPoint2D(point.Minus(direction.Times(distance)));
            var far = new DPoint2D(point.Minus(direction.Times(distance + 1)));
            // A lead line is needed when the inside test of its far end on the route differs from
            // isOutsideShape; for example with isOutsideShape false it is needed when the far end
            // is inside the route.
            isNeeded = isOutsideShape != Methods.IsWithin2D(path, far);
            // The reversed form runs from the far end to the near end, for routes travelled the
            // other way.
            if (reversed)
            {
                return new DLine2D(far, near);
            }
            return new DLine2D(near, far);
        }

        /// <summary>
        /// Orders two alternative routes for DirectedNet2D.RemoveParallelPaths using signed areas;
        /// IsOpenPath and IsOutsideShape are set by ResolveToolpathNet before use.
        /// </summary>
        private sealed class ParallelPathComparer
        {
            public bool IsOpenPath;
            public bool IsOutsideShape;

            public int Compare(IList<PathSegment2D> a, IList<PathSegment2D> b)
            {
                // Only for closed paths where isOutsideShape is false: a route that closes on
                // itself, its first segment's previous node being its last segment's next node,
                // and whose own area is zero or more returns -1 when it is a and 1 when it is b.
                if (!IsOpenPath && !IsOutsideShape)
                {
                    if (ReferenceEquals(a[0].PreviousNode, a[a.Count - 1].NextNode))
                    {
                        var loopA = new List<DSegment2D>();
                        foreach (var item in a)
                        {
                            loopA.Add(item.Segment);
                        }
                        if (DSegment2D.Area(loopA) >= 0)
                        {
                            return -1;
                        }
                    }
                    if (ReferenceEquals(b[0].PreviousNode, b[b.Count - 1].NextNode))
                    {
                        var loopB = new List<DSegment2D>();
                        foreach (var item in b)
                        {
                            loopB.Add(item.Segment);
                        }
                        if (DSegment2D.Area(loopB) >= 0)
                        {
                            return 1;
                        }
                    }
                }

                // Otherwise a followed by b reversed forms one loop, and the sign of its signed
                // area gives the result: positive gives 1, zero gives 0, negative gives -1.
                var combined = new List<DSegment2D>();
                foreach (var item in a)
                {
                    combined.Add(DSegment2D.Duplicate(item.Segment));
                }
                for (int i = b.Count - 1; i >= 0; --i)
                {
                    DSegment2D swapped = DSegment2D.Duplicate(b[i].Segment);
                    swapped.Swap();
                    combined.Add(swapped);
                }

                var area = DSegment2D.Area(combined);
                int result;
                if (area > 0)
                {
                    result = 1;
                }
                else if (area == 0)
                {
                    result = 0;
                }
                else
                {
                    result = -1;
                }
                return result;
            }
        }

        /// <summary>
        /// Holds the segments that stand for one original route segment at index Index after
        /// trimming, plus any lead line; LiftBefore and LiftAfter mark a lead line inserted at the
        /// front or appended at the end.
        /// </summary>
        private sealed class CornerSegmentGroup
        {
            public int Index;
            public bool LiftBefore;
            public bool LiftAfter;
            public List<DSegment2D> Segments = new List<DSegment2D>();
        }

        private sealed class InnerShapeParallelPathComparer
        {
            public IList<IList<DSegment2D>> InnerShapes;

            /// <summary>
            /// Builds one loop from a followed by b reversed, the same way as ParallelPathComparer.
            /// </summary>
            public int Compare(IList<PathSegment2D> a, IList<PathSegment2D> b)
            {
                var combined = new List<DSegment2D>();
                foreach (var item in a)
                {
                    combined.Add(DSegment2D.Duplicate(item.Segment));
                }
                for (int i = b.Count - 1; i >= 0; i--)
                {
                    DSegment2D swapped = DSegment2D.Duplicate(b[i].Segment);
                    swapped.Swap();
                    combined.Add(swapped);
                }

                // The loop is taken to enclose a hole when the first point of any remaining hole
                // outline lies inside it.
                bool enclosesInnerShape = false;
                foreach (var innerShape in InnerShapes)
                {
                    if (Methods.IsWithin2D(combined, innerShape[0].P1))
                    {
                        enclosesInnerShape = true;
                        break;
                    }
                }

                if (enclosesInnerShape)
                {
                    // Prefer the shorter way around the inner shape
                    double lengthA = 0;
                    // Around a hole the comparison is by total route length, so lengths 3 and 5
                    // give -1.
                    double lengthB = 0;
                    foreach (var item in a)
                    {
                        lengthA += Methods.Length2D(item.Segment);
                    }
                    foreach (var item in b)
                    {
                        lengthB += Methods.Length2D(item.Segment);
                    }
                    return lengthA.CompareTo(lengthB);
                }

                // Otherwise the area sign is mapped the opposite way to ParallelPathComparer:
                // positive gives -1, zero gives 0, negative gives 1.
                var area = DSegment2D.Area(combined);
                int result;
                if (area > 0)
                {
                    result = -1;
                }
                else if (area == 0)
                {
                    result = 0;
                }
                else
                {
                    result = 1;
                }
                return result;
            }
        }

        /// <summary>
        /// The two pieces made by SplitSegment: Before ends at the split point and After starts
        /// there.
        /// </summary>
        private sealed class SegmentSplit
        {
            public DSegment2D Before;
            public DSegment2D After;
        }

        /// <summary>
        /// One forced lift on a route: StartSegment is the index of a segment in the route,
        /// StartPosition a distance along that segment and Length the distance covered;
        /// AddSharpKnifeInsideCorners sets them so each range is centred on a segment's end.
        /// </summary>
        public class SegmentLiftRange
        {
            public int StartSegment;
            public double StartPosition;
            public double Length;
        }
    }
}
