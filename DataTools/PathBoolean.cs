/*
 * Computes intersection, union, difference and xor of 2D paths given as lists of DSegment2D.
 * DoBoolean first strips zero-length segments from the caller's lists. It then works on
 * counter-clockwise copies and calls GetLoops, which cuts each segment where it crosses the other
 * path and tags every piece as inside or outside that path. DoBoolean keeps the pieces the
 * operation needs and chains them with CleanupTool.OrderPath. RemoveZeroSegments is the shared
 * cutter for GetLoops and SplitPathsAtInteresctions, and the five-argument DoBoolean extends the
 * scheme to shapes that carry child paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CydeDor;
using ArtCollections;

namespace DataTools
{
    /// <summary>
    /// Holds no fields, so every method works only on its arguments and its own locals.
    /// </summary>
    public static class PathBoolean
    {
        /// <summary>
        /// Cuts the segments of path in place at each point in intersections, taking the points in
        /// the given order. For each point, FindNearestPoint2D gives the nearest segment and a
        /// value t. Because t is compared with that segment's length, it is used as a distance
        /// along the segment. The list is edited as the loop runs, so a later point finds its
        /// nearest segment among pieces made by earlier points. Several points on one segment
        /// therefore cut it into several pieces.
        /// </summary>
        private static void RemoveZeroSegments(ref IList<DSegment2D> path, IList<DPoint2D> intersections)
        {
            DPoint2D pointA;
            double dALength;
            SegmentInfo someInfo;
            List<SegmentInfo> info;
            // Holds segments that have already had a hit at an end. HashSet.Add returns false for
            // a segment recorded before.
            HashSet<DSegment2D> processedSegments = new HashSet<DSegment2D>();
            int nearestSegmentIndex;
            double t;
            List<SegmentInfo> newSegments;
            int counter;
            int counter2;
            SegmentInfo newInfo;
            List<SegmentInfo> updatedInfo;
            foreach (DPoint2D point in intersections)
            {
                pointA = point;
                // An empty path has no nearest segment to look up, so any remaining points are
                // ignored.
                if (path.Count == 0) break;
                CydeDor.Methods.FindNearestPoint2D(path, pointA, out nearestSegmentIndex, out t);
                dALength = CydeDor.Methods.Length2D(path[nearestSegmentIndex]);
                // This is an interior hit. For example, a segment of length 4 with t = 1.5 becomes
                // pieces of length 1.5 and 2.5. A hit with t <= 0 or t >= length lies at an end
                // and goes to the else branch.
                if (t > 0 && dALength > t)
                {
                    someInfo = new SegmentInfo(nearestSegmentIndex, t, path[nearestSegmentIndex]);
                    info = new List<SegmentInfo>();
                    info.Add(someInfo);
                    newSegments = info;
                    // SplitSegmentAt gets the one-element list and index 0, and the same list is
                    // then read back as the replacement pieces.
                    Methods.SplitSegmentAt(newSegments, 0, t);

                    // Pieces shorter than 0.001 are dropped. The counter steps back after RemoveAt
                    // so the element that moved into the freed slot is still checked.
                    for (counter = 0; counter < newSegments.Count;counter++)
                    {
                        if (CydeDor.Methods.Length2D(newSegments[counter].CurrentSegment) < 0.001)
                        {
                            newSegments.RemoveAt(counter--);
                        }
                    }

                    // The original segment is removed before its pieces go in at the same place,
                    // which keeps the path order. Piece k lands at nearestSegmentIndex + k,
                    // clamped to Count, the largest index Insert accepts.
                    path.RemoveAt(nearestSegmentIndex);

                    for (counter2 = 0; counter2 < newSegments.Count; counter2++)
                    {
                        path.Insert(Math.Min(nearestSegmentIndex + counter2,path.Count), newSegments[counter2].CurrentSegment);
                    }

                }
                else
                {
                    // The first end hit on a segment only records it and leaves it whole. A repeat
                    // end hit on the same segment cuts it at half its length, so a segment of
                    // length 3 is split at 1.5.
                    if (!processedSegments.Add(path[nearestSegmentIndex]))
                    {
                        newInfo = new SegmentInfo(nearestSegmentIndex, dALength / 2, path[nearestSegmentIndex]);
                        updatedInfo = new List<SegmentInfo>();
                        updatedInfo.Add(newInfo);
                        newSegments = updatedInfo;
                        Methods.SplitSegmentAt(newSegments, 0, dALength / 2);
                        

                        for (counter = 0; counter < newSegments.Count; counter++)
                        {
                            if (CydeDor.Methods.Length2D(newSegments[counter].CurrentSegment) < 0.001)
                            {
                                newSegments.RemoveAt(counter--);
                            }
                        }

                        path.RemoveAt(nearestSegmentIndex);

                        for (counter2 = 0; counter2 < newSegments.Count; counter2++)
                        {
                            path.Insert(Math.Min(nearestSegmentIndex + counter2, path.Count), newSegments[counter2].CurrentSegment);
                        }
                    }                
                }
            }
        }

        /// <summary>
        /// Cuts pathA's segments where they cross pathB and records each piece with whether it lies
        /// inside pathB (SplitA). It then does the same for pathB against pathA (SplitB). A piece
        /// is tested at its midpoint. If the midpoint lies within 1e-6 of the other path, its start
        /// point P1 is tested instead. If P1 is also on the other path, the piece runs along it.
        /// Both paths need at least one segment, because their first segments are read before any
        /// loop.
        /// </summary>
        public static LoopResult GetLoops(IList<DSegment2D> pathA, IList<DSegment2D> pathB)
        {
            int counterA;
            IList<DSegment2D> tempPathB;
            IList<DSegment2D> tempPathA;
            List<DPoint2D> intersections;
            int counterB;
            IList<DPoint2D> intersects;
            // Intersection points for each (A segment, B segment) pair, filled in the first pass
            // and looked up again in the second with the same key order.
            Dictionary<KeyValuePair<DSegment2D, DSegment2D>, IList<DPoint2D>> preProcessedIntersects = new Dictionary<KeyValuePair<DSegment2D, DSegment2D>, IList<DPoint2D>>();
            // A copy of pathA taken before the first pass; the second pass runs against this copy.
            IList<DSegment2D> pathADupe = DSegment2D.Duplicate(pathA);
            // Sets the starting state. When A's first point lies on B, the midpoint of A's first
            // segment is tested instead, since a point on the boundary gives no clear inside
            // answer.
            bool foundTouch = CydeDor.Methods.MinDistance2D(pathB, pathA[0].P1) < 1e-06;
            bool wasInside = foundTouch || CydeDor.Methods.IsWithin2D(pathB, pathA[0].P1);
            if (foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathB, pathA[0].Midpoint);
            LoopResult result = new LoopResult();
            
            // Any exception in the first pass is caught and dropped. SplitA then keeps only the
            // pieces classified before it, and the second pass still runs.
            try
            {
                for (counterA = 0; counterA < pathA.Count; counterA++)
                {
                    intersections = new List<DPoint2D>();
                    for (counterB = 0; counterB < pathB.Count; counterB++)
                    {

                        KeyValuePair<DSegment2D,DSegment2D> key = new KeyValuePair<DSegment2D,DSegment2D>(pathA[counterA],pathB[counterB]);
                        if (preProcessedIntersects.ContainsKey(key))
                        {
                            intersections.AddRange(preProcessedIntersects[key]);
                        }
                        else
                        {
                            intersects = Intersections.Intersect(pathA[counterA], pathB[counterB]);
                            // The answer is stored even when it is empty, so an empty list is
                            // reused as well.
                            preProcessedIntersects.Add(new KeyValuePair<DSegment2D, DSegment2D>(pathA[counterA], pathB[counterB]), intersects);
                            intersections.AddRange(intersects);
                        }
                   
                    }
                    bool foundIntersection = false;
                    if (intersections.Count > 0)
                    {
                        // The segment is wrapped in its own list so RemoveZeroSegments cuts only
                        // this segment. The points are sorted by distance from its P1 so the cuts
                        // run outward from the start.
                        tempPathA = new List<DSegment2D> { pathA[counterA] };
                        SortNearestPoint2D(ref intersections, pathA[counterA].P1);
                        RemoveZeroSegments(ref tempPathA, intersections);
                        // Pieces are classified one by one only when the cut produced more than
                        // one. A single piece falls through to the whole-segment test below.
                        if (tempPathA.Count>1)
                        {
                            foreach (DSegment2D segment in tempPathA)
                            {
                                // If a piece's midpoint and start both lie within 1e-6 of pathB,
                                // the piece runs along B. It is then taken out of SplitA and not
                                // added.
                                foundTouch = CydeDor.Methods.MinDistance2D(pathB, segment.Midpoint) < 1e-06;
                                if (!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathB, segment.Midpoint);
                                else
                                {
                                    foundTouch &= CydeDor.Methods.MinDistance2D(pathB, segment.P1) < 1e-06;
                                    if (!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathB, segment.P1);
                                    else
                                    {
                                        result.SplitA.Remove(segment);
                                        wasInside = true;
                                        continue;
                                    }
                                }
                                // The piece itself is the key, stored with its own inside flag.
                                result.SplitA.Add(segment, wasInside);
                                wasInside = !wasInside;
                            }
                            wasInside = !wasInside;
                            foundIntersection = true;
                        }
                    }

                    if (!foundIntersection)
                    {
                        // With no usable cut, the whole segment gets the same midpoint-then-start
                        // test. A segment lying along B is removed from SplitA and skipped.
                        foundTouch = CydeDor.Methods.MinDistance2D(pathB, pathA[counterA].Midpoint) < 1e-06;
                        if(!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathB, pathA[counterA].Midpoint);
                        else
                        {
                            foundTouch &= CydeDor.Methods.MinDistance2D(pathB, pathA[counterA].P1) < 1e-06;
                            if (!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathB, pathA[counterA].P1);
                            else
                            {
                                result.SplitA.Remove(pathA[counterA]);
                                wasInside = true;
                                continue;
                            }
                        }
                        // An entry already added for the same segment is overwritten, not
                        // duplicated.
                        if(!result.SplitA.ContainsKey(pathA[counterA]))  result.SplitA.Add(new KeyValuePair<DSegment2D,bool>(pathA[counterA],wasInside));
                        else result.SplitA[pathA[counterA]] = wasInside;

                    }
                };
            }
            catch (Exception e)
            {
            }

            //now we do it the other way around
            pathA = pathADupe;

            //now do pathB first
            foundTouch = CydeDor.Methods.MinDistance2D(pathA, pathB[0].P1) < 1e-06;
            // Sets the second pass's starting state, the mirror of the first: B's first point, or
            // the midpoint of its first segment if that point touches A.
            if (!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathA, pathB[0].P1);
            else wasInside = CydeDor.Methods.IsWithin2D(pathA, pathB[0].Midpoint);

            for (counterB = 0; counterB < pathB.Count; counterB++)
            {
                intersections = new List<DPoint2D>();
                for (counterA = 0; counterA < pathA.Count; counterA++)
                {
                    // The key order is (A segment, B segment), as in the first pass. On a miss the
                    // points are computed as Intersect(B, A) and not stored.
                    KeyValuePair<DSegment2D, DSegment2D> key = new KeyValuePair<DSegment2D, DSegment2D>(pathA[counterA], pathB[counterB]);
                    if (preProcessedIntersects.ContainsKey(key))
                    {
                        intersections.AddRange(preProcessedIntersects[key]);
                    }
                    else
                    {
                        intersections.AddRange(Intersections.Intersect(pathB[counterB], pathA[counterA]));
                    }
                }
                bool foundIntersection = false;

                if (intersections.Count > 0)
                {
                    tempPathB = new List<DSegment2D> { pathB[counterB] };
                    SortNearestPoint2D(ref intersections, pathB[counterB].P1);
                    RemoveZeroSegments(ref tempPathB, intersections);
                    if (tempPathB.Count > 1)
                    {
                        foreach (DSegment2D segment in tempPathB)
                        {
                            // This is the same test as for A, except that a piece of B lying along
                            // A is kept and tagged false. Its matching A piece was dropped, so a
                            // shared edge lands in pathB2. It then appears once in a union and not
                            // in a difference or intersection.
                            foundTouch = CydeDor.Methods.MinDistance2D(pathA, segment.Midpoint) < 1e-06;
                            if (!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathA, segment.Midpoint);
                            else
                            {
                                foundTouch &= CydeDor.Methods.MinDistance2D(pathA, segment.P1) < 1e-06;
                                if (!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathA, segment.P1);
                                else wasInside = false;
                            }
                            result.SplitB.Add(segment, wasInside);
                            wasInside = !wasInside;
                        }
                        wasInside = !wasInside;
                        foundIntersection = true;
                    }
                }
                if (!foundIntersection)
                {
                    foundTouch = CydeDor.Methods.MinDistance2D(pathA, pathB[counterB].Midpoint) < 1e-06;
                    if (!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathA, pathB[counterB].Midpoint);
                    else
                    {
                        foundTouch &= CydeDor.Methods.MinDistance2D(pathA, pathB[counterB].P1) < 1e-06;
                        if (!foundTouch) wasInside = CydeDor.Methods.IsWithin2D(pathA, pathB[counterB].P1);
                        else wasInside = false;
                    }
                    // As in the first pass, an existing entry for the same segment is overwritten
                    // rather than added twice.
                    if (!result.SplitB.ContainsKey(pathB[counterB])) result.SplitB.Add(new KeyValuePair<DSegment2D, bool>(pathB[counterB], wasInside));
                    else result.SplitB[pathB[counterB]] = wasInside;
                }

            };

            return result;
        }

        /// <summary>
        /// Reorders points by distance from p, nearest first, and replaces the caller's list
        /// through ref. Because OrderBy is stable, equal distances keep their order.
        /// </summary>
        private static void SortNearestPoint2D(ref List<DPoint2D> points, DPoint2D p)
        {
            points = points.OrderBy(e => DPoint2D.Distance(p, e)).ToList();
        }

        /// <summary>
        /// Cuts both lists in place wherever a segment of one crosses a segment of the other, and
        /// returns the distinct crossing points. After a pair is cut, each original segment is
        /// replaced by its pieces at the same index. The loops go on over the edited lists, so the
        /// A segment at counterA is then its first piece.
        /// </summary>
        public static List<DPoint2D> SplitPathsAtInteresctions(ref IList<DSegment2D> splitPathA, ref IList<DSegment2D> splitPathB)
        {
            Dictionary<string, DPoint2D> points = new Dictionary<string, DPoint2D>();
            for(int counterA = 0; counterA < splitPathA.Count;counterA++)
            {
                for(int counterB = 0; counterB < splitPathB.Count;counterB++)
                {
                    IList<DPoint2D> intersections = Intersections.Intersect(splitPathA[counterA], splitPathB[counterB]);
                    if(intersections.Count >= 1)
                    {
                        foreach(DPoint2D point in intersections)
                        {
                            DPoint2D pointA = point;
                            // Points are merged by X and Y rounded to six decimals, so 1.2345674
                            // and 1.2345671 both give 1.234567 and count once.
                            string key = string.Format("{0}:{1}", Math.Round(pointA.X, 6), Math.Round(pointA.Y, 6));
                            if (points.ContainsKey(key)) continue;
                            points.Add(key, pointA);
                        }

                        IList<DSegment2D> tempA = new List<DSegment2D> { splitPathA[counterA] };
                        IList<DSegment2D> tempB = new List<DSegment2D> { splitPathB[counterB] };
                        // Each of the two segments is cut only by this pair's points, in the order
                        // Intersect returned them.
                        RemoveZeroSegments(ref tempA, intersections);
                        RemoveZeroSegments(ref tempB, intersections);
                        splitPathA.RemoveAt(counterA);
                        for (int counter = 0; counter < tempA.Count; counter++)
                        {
                            // Pieces go back at counterA, counterA + 1 and so on, clamped to the
                            // list length as Insert requires.
                            splitPathA.Insert(Math.Min(counterA + counter, splitPathA.Count), tempA[counter]);
                        }
                        splitPathB.RemoveAt(counterB);
                        for (int counter = 0; counter < tempB.Count; counter++)
                        {
                            splitPathB.Insert(Math.Min(counterB + counter, splitPathB.Count), tempB[counter]);
                        }
                        // This applies when counterA is above 2 and the segments before, at and
                        // after counterA share one start point. counterA then jumps past the
                        // tempA.Count - 1 pieces inserted after the first.
                        if (splitPathA.Count > counterA + 1 && counterA > 2)
                        {
                            if(splitPathA[counterA + 1].P1 == splitPathA[counterA].P1 && splitPathA[counterA].P1 == splitPathA[counterA - 1].P1)
                            {
                                counterA += tempA.Count - 1;
                            }
                        }
                        if (splitPathB.Count > counterB + 1 && counterB > 2)
                        {
                            if (splitPathB[counterB + 1].P1 == splitPathB[counterB].P1 && splitPathB[counterB].P1 == splitPathB[counterB - 1].P1)
                            {
                                counterB += tempB.Count - 1;
                            }
                        }
                    }
                }
            }

            return new List<DPoint2D>(points.Values);
        }

        /// <summary>
        /// combines two Path objects via the desired action
        /// </summary>
        /// <param name="action">action to take</param>
        /// <param name="pathA">path A (will be modified)</param>
        /// <param name="pathB">path B (will be modified)</param>
        public static IList<DSegment2D> DoBoolean(ClipType action, IList<DSegment2D> pathA, IList<DSegment2D> pathB)
        {
            // Delegates with closed set to true, so a difference or intersection also brings in
            // B's pieces that lie inside A.
            return DoBoolean(action, pathA, pathB, true);
        }

       

        /// <summary>
        /// combines two Path objects via the desired action
        /// </summary>
        /// <param name="action">action to take</param>
        /// <param name="pathA">path A (will be modified)</param>
        /// <param name="pathB">path B (will be modified)</param>
        /// <param name="closed"> whether its a segment comparison or the whole poly</param>
        public static IList<DSegment2D> DoBoolean(ClipType action, IList<DSegment2D> pathA, IList<DSegment2D> pathB, bool closed)
        {
            // Zero-length segments (P1 equal to P2) are removed from the caller's own lists. The
            // scan runs backwards so RemoveAt never shifts an index still to be visited.
            for (int counter = pathA.Count - 1; counter >=0; counter--)
            {
                if (pathA[counter].P1 == pathA[counter].P2)
                {
                    pathA.RemoveAt(counter);
                }
            }
            for (int counter = pathB.Count - 1; counter >= 0; counter--)
            {
                if (pathB[counter].P1 == pathB[counter].P2)
                {
                    pathB.RemoveAt(counter);
                }
            }

            // Xor is built as A minus B followed by B minus A. Both calls use the three-argument
            // overload, so closed is true for them whatever was passed here.
            if (action == ClipType.Xor)
            {
                //wow let us kind of cheat here and use oither functions we've already pre-written...
                IList<DSegment2D> temp = DoBoolean(ClipType.Difference, pathA, pathB);
                IList<DSegment2D> temp2 = DoBoolean(ClipType.Difference, pathB, pathA);
                foreach (DSegment2D tempPath in temp2)
                {
                    temp.Add(tempPath);
                }
                return temp;
            }



            Dictionary<string, DPoint2D> intersections = new Dictionary<string, DPoint2D>();
            IList<DSegment2D> tempPathA;
            IList<DSegment2D> tempPathB;

            //clone the paths so we don't mess them up by accident
            tempPathA = DSegment2D.Duplicate(pathA);
            tempPathB = DSegment2D.Duplicate(pathB);

            // If A is empty, a union returns a copy of B and other actions an empty list. If B is
            // empty, an intersection returns an empty list and other actions a copy of A.
            if (tempPathA.Count == 0) return action == ClipType.Union ? tempPathB : tempPathA; //only occurs with empty paths, can't do any real operations 
            if (tempPathB.Count == 0) return action == ClipType.Intersection ? tempPathB : tempPathA; //only occurs with empty paths, can't do any real operations 
            
            //force counter clockwise
            CydeDor.Methods.ForcePathCounterClockWise(tempPathA);
            CydeDor.Methods.ForcePathCounterClockWise(tempPathB);

            // GetLoops receives the cleaned counter-clockwise copies. Its pieces are then sorted
            // into pathA1 (A inside B), pathA2 (A outside B), pathB1 (B inside A) and pathB2 (B
            // outside A).
            LoopResult results = GetLoops(tempPathA, tempPathB);
            IList<DSegment2D> pathA1 = new List<DSegment2D>();
            IList<DSegment2D> pathA2 = new List<DSegment2D>();
            IList<DSegment2D> pathB1 = new List<DSegment2D>();
            IList<DSegment2D> pathB2 = new List<DSegment2D>();
            foreach (KeyValuePair<DSegment2D, bool> splitA in results.SplitA)
            {
                if (splitA.Value)
                {
                    pathA1.Add(splitA.Key);
                }
                else
                {
                    pathA2.Add(splitA.Key);
                }
            }
            foreach (KeyValuePair<DSegment2D, bool> splitB in results.SplitB)
            {
                if (splitB.Value)
                {
                    pathB1.Add(splitB.Key);
                }
                else
                {
                    pathB2.Add(splitB.Key);
                }
            }
            switch (action)
            {
                // Take A as the square 0..2 and B as the square 1..3. A's edges outside B plus B's
                // edges inside A trace the L-shape left after the corner 1..2 by 1..2 is removed.
                case ClipType.Difference:
                    //add back the pathA's it's the A leftovers
                    List<DSegment2D> newPathA = new List<DSegment2D>(pathA2);
                    if (closed)
                    {
                        // Swap's result is not used, so it is called for its effect on pathB1
                        // before that list is added.
                        DSegment2D.Swap(pathB1);
                        newPathA.AddRange(pathB1); //add the B parts inside A (and these need to be flipped so they are vice versa B to A)
                    }
                    // OrderPath chains the loose pieces into path order, and pathA2 is reassigned
                    // to its result.
                    pathA2 = CleanupTool.OrderPath(newPathA);
                    return pathA2;
                case ClipType.Intersection:
                    List<DSegment2D> newPathA2 = new List<DSegment2D>(pathA1); //add the A join 
                    if (closed)
                    {
                        newPathA2.AddRange(pathB1); //add the B join
                    }
                    // The cast needs OrderPath to return a List<DSegment2D>; any other IList would
                    // throw InvalidCastException here.
                    newPathA2 = (List<DSegment2D>)CleanupTool.OrderPath(newPathA2);
                    return newPathA2;
                    
                // Union keeps the pieces of each path that lie outside the other. For the two
                // squares above, that is the outer outline of both.
                case ClipType.Union:
                    List<DSegment2D> newPath = new List<DSegment2D>(pathA2); //add the leftovers
                    newPath.AddRange(pathB2); //add the leftvers
                    newPath = (List<DSegment2D>)CleanupTool.OrderPath(newPath); 
                    return newPath;
                case ClipType.Xor:
                    List<DSegment2D> newPathA3 = new List<DSegment2D>();
                    newPathA3.AddRange(DSegment2D.Duplicate(pathA));
                    newPathA3.AddRange(DSegment2D.Duplicate(pathB));
                    return newPathA3;
                // Any other ClipType value, such as an integer cast to the enum, gives null.
                default:
                    return null;                    
            }

        }
        
        /// <summary>
        /// combines several Path objects via the desired action
        /// </summary>
        /// <param name="action">action to take</param>
        /// <param name="ShapeA">shape a</param>
        /// <param name="childrenA">children of ShapeA</param>
        /// <param name="ShapeB">shape b</param>
        /// <param name="childrenB">children of ShapeB</param>
        /// <returns>list of all the results that were finalized</returns>
        public static IList<IList<DSegment2D>> DoBoolean(ClipType action, IList<DSegment2D> ShapeA, IList<DSegment2D> ShapeB, IList<IList<DSegment2D>> childrenA, IList<IList<DSegment2D>> childrenB)
        {
            // Combines two shapes that carry child paths. The first entry of the returned list is
            // the boolean of the two outer shapes, and later entries are extra paths made from the
            // children. An intersection subtracts children from the result, while a union or
            // difference turns leftover parts of children into separate output paths. Xor is A
            // minus B followed by B minus A, each side passing its own children.
            if (action == ClipType.Xor)
            {
                IList<IList<DSegment2D>> resultsA = DoBoolean(ClipType.Difference, ShapeA, ShapeB, childrenA, childrenB);
                IList<IList<DSegment2D>> resultsB = DoBoolean(ClipType.Difference, ShapeB, ShapeA, childrenB, childrenA);
                foreach (IList<DSegment2D> results in resultsB)
                {
                    resultsA.Add(results);
                }
                return resultsA;
            }

            List<IList<DSegment2D>> finalizedSegments = null;
            IList<IList<DSegment2D>> childrenClippedA;
            IList<IList<DSegment2D>> childrenClippedB;
            IList<DSegment2D> result;


            if (childrenA == null)
            {
                childrenA = new List<IList<DSegment2D>>();
            }
            if (childrenB == null)
            {
                childrenB = new List<IList<DSegment2D>>(); //make empty list for procesing
            }


            // The outer shapes are combined first, which also strips zero-length segments from
            // ShapeA and ShapeB. An empty result returns at once as a one-element list holding
            // that empty list, and the children are not looked at.
            result = DoBoolean(action,ShapeA,ShapeB);

            if (result.Count == 0) //if it cuts a shape away entirely it's zero result 
            {
                List<IList<DSegment2D>> myResult = new List<IList<DSegment2D>>();
                myResult.Add(result);
                return myResult;
            }

            childrenClippedA = new List<IList<DSegment2D>>();
            childrenClippedB = new List<IList<DSegment2D>>();
            
            //start clipping each child independently in turn
            foreach (IList<DSegment2D> simpleClipper in childrenA)
            {
                // Children are copied so the merges and differences below do not edit the caller's
                // child lists.
                childrenClippedA.Add(DSegment2D.Duplicate(simpleClipper));
            }
            foreach (IList<DSegment2D> simpleClipper in childrenB)
            {
                childrenClippedB.Add(DSegment2D.Duplicate(simpleClipper));
            }

            List<IList<DSegment2D>> additionalShapesFinalized = new List<IList<DSegment2D>>();
            
            if (childrenClippedA.Count > 0 || childrenClippedB.Count > 0)
            { 
                if (action == ClipType.Intersection)
                {
                    // When only one side has children, each of them is subtracted from the
                    // intersection in turn.
                    if (childrenClippedA.Count == 0)
                    {
                        foreach (IList<DSegment2D> childB in childrenClippedB)
                        {
                            result = DoBoolean(ClipType.Difference, result, childB);
                        }
                    }
                    else if (childrenClippedB.Count == 0)
                    {
                        foreach (IList<DSegment2D> child in childrenClippedA)
                        {
                            result = DoBoolean(ClipType.Difference, result, child);
                        }
                    }
                    else
                    {
                        //merge the children of B into the children of A they touch
                        for (int childACounter = 0; childACounter < childrenClippedA.Count; childACounter++)
                        {
                            for (int childBCounter = 0; childBCounter < childrenClippedB.Count; childBCounter++)
                            {
                                if (Intersections.Intersect(childrenClippedA[childACounter], childrenClippedB[childBCounter]).Count() > 0)
                                {
                                    childrenClippedA[childACounter] = DoBoolean(ClipType.Union, childrenClippedA[childACounter], childrenClippedB[childBCounter]);
                                    childrenClippedB.RemoveAt(childBCounter);
                                    childBCounter--;
                                }
                            }
                        }

                        //merge the children of A that touch each other
                        for (int childACounter = 0; childACounter < childrenClippedA.Count; childACounter++)
                        {
                            for (int otherCounter = childACounter + 1; otherCounter < childrenClippedA.Count; otherCounter++)
                            {
                                if (Intersections.Intersect(childrenClippedA[childACounter], childrenClippedA[otherCounter]).Count() > 0)
                                {
                                    childrenClippedA[childACounter] = DoBoolean(ClipType.Union, childrenClippedA[childACounter], childrenClippedA[otherCounter]);
                                    childrenClippedA.RemoveAt(otherCounter);
                                    otherCounter--;
                                }
                            }
                        }

                        // Each remaining child is subtracted only where Methods.Intersects reports
                        // contact with the current result.
                        foreach (IList<DSegment2D> childB in childrenClippedB)
                        {
                            if (Methods.Intersects(result, childB))
                            {
                                result = DoBoolean(ClipType.Difference, result, childB);
                            }
                        }
                        foreach (IList<DSegment2D> child in childrenClippedA)
                        {
                            if (Methods.Intersects(result, child))
                            {
                                result = DoBoolean(ClipType.Difference, result, child);
                            }
                        }
                    }
                }
                else if (action == ClipType.Union)
                {
                    // For a union the outer result is only the combined outline. Each A child
                    // minus ShapeB, each B child minus ShapeA and each overlap of a B child with
                    // an A child become separate output paths, and empty ones are skipped.
                    foreach (IList<DSegment2D> child in childrenClippedA)
                    {
                        IList<DSegment2D> clippedResult = DoBoolean(ClipType.Difference, child, ShapeB);
                        if (clippedResult.Count > 0)
                        {
                            additionalShapesFinalized.Add(clippedResult);
                        }
                    }
                    foreach (IList<DSegment2D> childB in childrenClippedB)
                    {
                        IList<DSegment2D> changedChildB = DoBoolean(ClipType.Difference, childB, ShapeA);
                        if (changedChildB.Count > 0)
                        {
                            additionalShapesFinalized.Add(changedChildB);
                        }
                    }
                    foreach (IList<DSegment2D> childB in childrenClippedB)
                        foreach (IList<DSegment2D> child in childrenClippedA)
                        {
                            IList<DSegment2D> changedChildB = DoBoolean(ClipType.Intersection, childB, child);
                            if (changedChildB.Count > 0)
                            {
                                additionalShapesFinalized.Add(changedChildB);
                            }
                        }
                }
                else if (action == ClipType.Difference)
                {
                    //basic: the difference of a path with other paths is path simply aggregated over existing paths

                    List<int> intersectingPreAnswered = new List<int>();
                    // Each A child that crosses the result is subtracted from it, and each B child
                    // it crosses loses that A child's area. The A child's index is recorded so the
                    // last loop does not emit it again. An index can be recorded twice, which the
                    // Contains check below handles.
                    for (int childAPreCounter = 0; childAPreCounter < childrenClippedA.Count; childAPreCounter++)
                    {
                        if (Methods.Intersects(childrenClippedA[childAPreCounter], result))
                        {
                            result = DoBoolean(ClipType.Difference, result, childrenClippedA[childAPreCounter]);
                            intersectingPreAnswered.Add(childAPreCounter);
                        }
                        for (int childBCounter = 0; childBCounter < childrenClippedB.Count; childBCounter++)
                        {
                            if (Methods.Intersects(childrenClippedA[childAPreCounter], childrenClippedB[childBCounter]))
                            {
                                childrenClippedB[childBCounter] = DoBoolean(ClipType.Difference, childrenClippedB[childBCounter], childrenClippedA[childAPreCounter]);
                                intersectingPreAnswered.Add(childAPreCounter);
                            }
                        }
                    }

                    //find the intersection of the B child with A and add it to the results
                    for (int childBCounter = 0; childBCounter < childrenClippedB.Count; childBCounter++)
                    {
                        if (Methods.Intersects(ShapeA, childrenClippedB[childBCounter]))
                        {
                            childrenClippedB[childBCounter] = DoBoolean(ClipType.Intersection, childrenClippedB[childBCounter], ShapeA);
                            additionalShapesFinalized.Add(childrenClippedB[childBCounter]);
                        }
                    }

                    //condition the other children as well
                    for (int childBCounter = 0; childBCounter < childrenClippedA.Count; childBCounter++)
                    {
                        if (!intersectingPreAnswered.Contains(childBCounter))
                        {
                            if (Methods.Intersects(ShapeB, childrenClippedA[childBCounter]))
                            {

                                childrenClippedA[childBCounter] = DoBoolean(ClipType.Difference, childrenClippedA[childBCounter], ShapeB);
                                additionalShapesFinalized.Add(childrenClippedA[childBCounter]);
                            }
                            else
                            {
                                additionalShapesFinalized.Add(childrenClippedA[childBCounter]);
                            }
                        }
                    }
                }
            }

            // The combined outer result comes first, then the extra paths in the order they were
            // found.
            List<IList<DSegment2D>> toReturn = new List<IList<DSegment2D>>();
            toReturn.Add(result);
            finalizedSegments = toReturn;
            foreach (IList<DSegment2D> results in additionalShapesFinalized)
            {
                finalizedSegments.Add(results);
            }
            return finalizedSegments;
        }

        /// <summary>
        /// Selects the operation DoBoolean performs.
        /// </summary>
        public enum ClipType
        {
            Intersection, Union, Difference, Xor
        }

        /// <summary>
        /// Output of GetLoops. SplitA maps each piece of A to true when it lies inside B, and
        /// SplitB does the same for B. Pieces of A running along B are absent, while pieces of B
        /// running along A are mapped to false.
        /// </summary>
        public class LoopResult
        {
            public CollectionDictionary<DSegment2D, bool> SplitA = new CollectionDictionary<DSegment2D, bool>();
            public CollectionDictionary<DSegment2D, bool> SplitB = new CollectionDictionary<DSegment2D, bool>();
        }
    }
}
