/*
 * Computes boolean operations between 2D paths stored as lists of segments. The two-path DoBoolean
 * drops zero-length segments and copies both paths. It forces the copies counterclockwise and cuts
 * them at their mutual crossings with SplitPathsAtInteresctions and AddPointsToPath. It then sorts
 * every piece as inside or outside the other path and joins the chosen pieces with
 * CleanupTool.OrderPath. Crossing points are matched through PointAsText keys rounded to six
 * decimals. The overload with child lists runs the two-path DoBoolean on the outer shapes and then
 * combines the children with more two-path calls, returning the outer result first and any extra
 * loops after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CydeDor;

namespace DataTools
{
    public static class PathBoolean
    {

        /// <summary>
        /// Cuts path segments at each given point. For every point the nearest segment is found,
        /// and dist is treated as a position along that segment: a cut happens only when dist is
        /// positive and below the segment's length. Otherwise the path is left unchanged for that
        /// point. The segment at index is replaced in place by the pieces SplitSegmentAt leaves in
        /// parts. The ref parameter is never reassigned, only modified.
        /// </summary>
        static void AddPointsToPath(ref IList<DSegment2D> path, IList<DPoint2D> points)
        {
            foreach (DPoint2D point in points)
            {
                int index;
                double dist;

                CydeDor.Methods.FindNearestPoint2D(path, point, out index, out dist);
                if (dist > 0)
                {

                    if (path[index].Length2D() > dist)
                    {
                        SegmentInfo part1 = new SegmentInfo(index, dist, path[index]);
                        List<SegmentInfo> parts = new List<SegmentInfo>() { part1 };
                        Methods.SplitSegmentAt(parts, 0, dist);
                        for (int i = 0; i < parts.Count; i++)
                        {
                            // Pieces shorter than 0.001 are dropped. The i-- keeps the loop from
                            // skipping the entry that shifts into slot i after RemoveAt.
                            if (parts[i].CurrentSegment.Length2D() < 0.001)
                            {
                                parts.RemoveAt(i);
                                i--;
                            }
                        }
                        path.RemoveAt(index);
                        for (int i = 0; i < parts.Count; i++)
                        {
                            // Math.Min clamps the slot to the list end. For example, if the
                            // removed segment was last in a three-segment path (index 2, two
                            // segments left), the pieces go to slots min(2,2)=2 and then
                            // min(3,3)=3, which appends them in order.
                            path.Insert(Math.Min(index + i, path.Count), parts[i].CurrentSegment);

                        }
                    }
                }
            }
        }


        /// <summary>
        /// Compares every segment of A with every segment of B. Where a pair crosses, both segments
        /// are replaced in their own lists by the pieces cut at the crossing points. The lists
        /// therefore grow while they are scanned, and later indices run over the new pieces. Both
        /// lists change in place. Returns each crossing point once, with duplicates merged through
        /// their PointAsText key.
        /// </summary>
        public static List<DPoint2D> SplitPathsAtInteresctions(ref IList<DSegment2D> splitPathA, ref IList<DSegment2D> splitPathB)
        {
            string key;
            Dictionary<string, DPoint2D> dctSplitPoints = new Dictionary<string, DPoint2D>();
            for (int i = 0; i < splitPathA.Count; i++)
            {
                for (int j = 0; j < splitPathB.Count; j++)
                {
                    IList<DPoint2D> lstIPoints = Intersections.Intersect(splitPathA[i], splitPathB[j]);
                    if (lstIPoints.Count >= 1)
                    {
                        foreach (DPoint2D point in lstIPoints)
                        {
                            // Crossings found from several segment pairs, such as a shared vertex,
                            // collapse to one entry when they agree to six decimals.
                            key = PointAsText(point);
                            if (!dctSplitPoints.ContainsKey(key))
                            {
                                dctSplitPoints.Add(key, point);

                            }
                        }
                        // Each crossing segment is wrapped in a one-item list so that
                        // AddPointsToPath cuts only that segment. The resulting pieces can then be
                        // spliced back at i or j.
                        List<DSegment2D> subsplitpathA = new List<DSegment2D>
                        {
                            splitPathA[i]
                        };
                        IList<DSegment2D> newSplitPathA = subsplitpathA;
                        List<DSegment2D> subsplitpathB = new List<DSegment2D>
                        {
                            splitPathB[j]
                        };
                        IList<DSegment2D> newPathB = subsplitpathB;

                        AddPointsToPath(ref newSplitPathA, lstIPoints);
                        AddPointsToPath(ref newPathB, lstIPoints);

                        // The original segment at i is replaced by its pieces in order. Afterwards
                        // splitPathA[i] is the first piece, and the inner loop goes on comparing
                        // that piece with the rest of B.
                        splitPathA.RemoveAt(i);
                        for (int sp = 0; sp < newSplitPathA.Count; sp++)
                        {
                            splitPathA.Insert(Math.Min(i + sp, splitPathA.Count), newSplitPathA[sp]);
                        }
                        splitPathB.RemoveAt(j);
                        for (int sp = 0; sp < newPathB.Count; sp++)
                        {
                            splitPathB.Insert(Math.Min(j + sp, splitPathB.Count), newPathB[sp]);
                        }

                        // When i is above 2 and segments i-1, i and i+1 all start at the same P1,
                        // i jumps past the pieces just inserted. Because this happens inside the j
                        // loop, the remaining B segments are then compared with the segment now at
                        // the new i.
                        if (splitPathA.Count > i + 1 && i > 2 &&
                            splitPathA[i + 1].P1 == splitPathA[i].P1 &&
                            splitPathA[i].P1 == splitPathA[i - 1].P1)
                        {
                            i += (newSplitPathA.Count - 1);
                        }
                        // Same rule for B: j skips past its newly inserted pieces when j is above
                        // 2 and the three segments around j share their start point.
                        if (splitPathB.Count > j + 1 && j > 2 &&
                            splitPathB[j + 1].P1 == splitPathB[j].P1 &&
                            splitPathB[j].P1 == splitPathB[j - 1].P1)
                        {
                            j += (newPathB.Count - 1);
                        }
                    }
                }


            }
            return dctSplitPoints.Values.ToList();
        }



        /// <summary>
        /// Rounds each coordinate to six decimals and joins them with "x", so points that agree to
        /// six decimals get the same key. For example, (1.0000004, 2.5) gives "1x2.5" when the
        /// current culture uses "." as its decimal separator. The number text follows the current
        /// culture.
        /// </summary>
        private static string PointAsText(DPoint2D point)
        {
            return Math.Round(point.X, 6) + "x" + Math.Round(point.Y, 6);
        }

        /// <summary>
        /// Returns the segments of the boolean result of two paths. Zero-length segments are first
        /// removed from the caller's own lists, so callers see that change. All later work uses
        /// copies made with DSegment2D.Duplicate.
        /// </summary>
        public static IList<DSegment2D> DoBoolean(ClipType action, IList<DSegment2D> pathA, IList<DSegment2D> pathB)
        {

            // The loop walks backwards so that RemoveAt never shifts an entry that has not been
            // checked yet.
            for (int i = pathA.Count - 1; i >= 0; i--)
            {
                if (pathA[i].P1 == pathA[i].P2)
                {
                    pathA.RemoveAt(i);
                    continue;
                }
            }
            for (int i = pathB.Count - 1; i >= 0; i--)
            {
                if (pathB[i].P1 == pathB[i].P2)
                {
                    pathB.RemoveAt(i);
                    continue;
                }
            }
            // Xor is built as (A - B) plus (B - A). The second set is added to the first.
            if (action == ClipType.Xor)
            {
                // Both recursive calls receive inputs already cleared of zero-length segments. The
                // B-minus-A segments are appended to the list returned for A minus B.
                IList<DSegment2D> remoresult1 = DoBoolean(ClipType.Difference, pathA, pathB);
                IList<DSegment2D> remoresult2 = DoBoolean(ClipType.Difference, pathB, pathA);
                foreach (DSegment2D pB in remoresult2)
                {
                    DSegment2D shift = pB;
                    remoresult1.Add(shift);
                }
                return remoresult1;
            }

            Dictionary<string, DPoint2D> dctSplitPoints = new Dictionary<string, DPoint2D>();
            IList<DSegment2D> splitPathA = DSegment2D.Duplicate(pathA);
            IList<DSegment2D> splitPathB = DSegment2D.Duplicate(pathB);
            // With an empty operand, the result follows from the operation: union keeps the other
            // operand, intersection is empty, and difference keeps A.
            if (splitPathA.Count == 0)
            {
                return action == ClipType.Union ? splitPathB : new List<DSegment2D>();
            }
            else if (splitPathB.Count == 0)
            {
                return action == ClipType.Intersection ? new List<DSegment2D>() : splitPathA;
            }


            // Both copies get the same orientation before splitting. The pieces, and the B pieces
            // reversed for Difference, therefore start from a known winding.
            CydeDor.Methods.ForcePathCounterClockWise(splitPathA);
            CydeDor.Methods.ForcePathCounterClockWise(splitPathB);

            IList<DPoint2D> lstIPoints = SplitPathsAtInteresctions(ref splitPathA, ref splitPathB);
            foreach (DPoint2D point in lstIPoints)
            {
                string key = PointAsText(point);
                if (!dctSplitPoints.ContainsKey(key))
                {
                    dctSplitPoints.Add(key, point);
                }
            }
            // A segment whose two ends are both crossing points would pass the inside test below
            // wherever it lies, so it is cut at half its length. Each half then has one end that
            // is not a crossing point, and IsWithin2D decides that end. After the insert, i moves
            // onto the second half, whose start is the cut point, so that half is not cut again.
            // For example, a segment of length 4 between two crossings becomes two halves of
            // length 2.
            for (int i = 0; i < splitPathA.Count; i++)
            {
                if (dctSplitPoints.ContainsKey(PointAsText(splitPathA[i].P1)) && dctSplitPoints.ContainsKey(PointAsText(splitPathA[i].P2)))
                {
                    KeyValuePair<DSegment2D, DSegment2D> splitresult = Methods.SplitSegmentAt(splitPathA[i], 0.5 * splitPathA[i].Length2D());
                    splitPathA.RemoveAt(i);
                    splitPathA.Insert(i, splitresult.Key);
                    splitPathA.Insert(i + 1, splitresult.Value);
                }
            }

            // Same midpoint cut for B, for the same reason.
            for (int i = 0; i < splitPathB.Count; i++)
            {
                if (dctSplitPoints.ContainsKey(PointAsText(splitPathB[i].P1)) && dctSplitPoints.ContainsKey(PointAsText(splitPathB[i].P2)))
                {
                    KeyValuePair<DSegment2D, DSegment2D> splitresult = Methods.SplitSegmentAt(splitPathB[i], splitPathB[i].Length2D() * 0.5);
                    splitPathB.RemoveAt(i);
                    splitPathB.Insert(i, splitresult.Key);
                    splitPathB.Insert(i + 1, splitresult.Value);
                }
            }

            #region what is in what
            //make resultlist
            List<DSegment2D> pathAinB = new List<DSegment2D>();
            List<DSegment2D> pathAnotinB = new List<DSegment2D>();
            List<DSegment2D> pathBinA = new List<DSegment2D>();
            List<DSegment2D> pathBnotinA = new List<DSegment2D>();

            // A piece counts as inside the other path only when each of its endpoints is a
            // crossing point or passes the other path's IsWithin2D test. One failing endpoint puts
            // it in the outside list, so every piece lands in exactly one of the two lists.
            foreach (DSegment2D dSeg in splitPathA)
            {
                if ((dctSplitPoints.ContainsKey(PointAsText(dSeg.P1)) || splitPathB.IsWithin2D(dSeg.P1)) && (dctSplitPoints.ContainsKey(PointAsText(dSeg.P2)) || splitPathB.IsWithin2D(dSeg.P2)))
                {
                    pathAinB.Add(dSeg);
                }
                else
                {
                    pathAnotinB.Add(dSeg);
                }
            }
            foreach (DSegment2D dSeg in splitPathB)
            {
                if ((dctSplitPoints.ContainsKey(PointAsText(dSeg.P1)) || splitPathA.IsWithin2D(dSeg.P1)) && (dctSplitPoints.ContainsKey(PointAsText(dSeg.P2)) || splitPathA.IsWithin2D(dSeg.P2)))
                {
                    pathBinA.Add(dSeg);
                }
                else
                {
                    pathBnotinA.Add(dSeg);
                }
            }
            #endregion


            switch (action)
            {

                // Difference keeps A's outside pieces plus B's inside pieces, after
                // DSegment2D.Swap is applied to the B pieces. OrderPath then joins them into one
                // sequence.
                case ClipType.Difference:
                    {
                        List<DSegment2D> retVal = new List<DSegment2D>(pathAnotinB);
                        DSegment2D.Swap(pathBinA as IList<DSegment2D>);
                        retVal.AddRange(pathBinA);
                        retVal = CleanupTool.OrderPath(retVal) as List<DSegment2D>;
                        return retVal;
                    }
                // Intersection keeps the inside pieces of both paths.
                case ClipType.Intersection:
                    {
                        List<DSegment2D> retVal = new List<DSegment2D>(pathAinB);
                        retVal.AddRange(pathBinA);
                        retVal = CleanupTool.OrderPath(retVal) as List<DSegment2D>;
                        return retVal;
                    }
                // Union keeps the outside pieces of both paths.
                case ClipType.Union:
                    {
                        List<DSegment2D> retVal = new List<DSegment2D>(pathAnotinB);
                        retVal.AddRange(pathBnotinA);
                        retVal = CleanupTool.OrderPath(retVal) as List<DSegment2D>;
                        return retVal;
                    }
                // Xor returns early above through two Difference calls, so this case is not
                // reached from the code above.
                case ClipType.Xor:
                    {
                        return new List<DSegment2D>();
                    }
                // A value outside the enum's members gives null instead of a segment list.
                default:
                    return null;
            }

        }

        /// <summary>
        /// Applies a boolean operation to shapes that carry child loops. Returns a list whose first
        /// entry is the resulting outer segments and whose later entries are extra loops built from
        /// the children. Null child lists count as empty. In the Intersection and Difference cases,
        /// children that touch the shape are subtracted from it. In the Union case, children come
        /// back only as separate loops.
        /// </summary>
        public static IList<IList<DSegment2D>> DoBoolean(ClipType action, IList<DSegment2D> ShapeA, IList<DSegment2D> ShapeB, IList<IList<DSegment2D>> childrenA, IList<IList<DSegment2D>> childrenB)
        {
            if (action == ClipType.Xor)
            {
                // The two results are concatenated. The B-minus-A outer shape therefore follows
                // the extra loops of the A-minus-B result instead of being first.
                IList<IList<DSegment2D>> remoresult1 = DoBoolean(ClipType.Difference, ShapeA, ShapeB, childrenA, childrenB);
                IList<IList<DSegment2D>> remoresult2 = DoBoolean(ClipType.Difference, ShapeB, ShapeA, childrenB, childrenA);
                foreach (IList<DSegment2D> pB in remoresult2)
                {
                    remoresult1.Add(pB);
                }
                return remoresult1;
            }
            if (childrenA == null)
            {
                childrenA = new List<IList<DSegment2D>>();
            }
            if (childrenB == null)
            {
                childrenB = new List<IList<DSegment2D>>();
            }
            // ShapeA and ShapeB lose their zero-length segments in place through this call. An
            // empty outer result returns at once, and the children are ignored.
            IList<DSegment2D> newShape = DoBoolean(action, ShapeA, ShapeB);
            if (newShape.Count == 0)
            {
                return new List<IList<DSegment2D>>() { newShape };
            }
            // The children are copied into new outer lists. Replacing or removing entries below
            // therefore changes newChildrenA and newChildrenB, not the caller's childrenA and
            // childrenB.
            IList<IList<DSegment2D>> newChildrenA = new List<IList<DSegment2D>>();
            foreach (IList<DSegment2D> child in childrenA)
            {
                newChildrenA.Add(DSegment2D.Duplicate(child));
            }
            IList<IList<DSegment2D>> newChildrenB = new List<IList<DSegment2D>>();
            foreach (IList<DSegment2D> child in childrenB)
            {
                newChildrenB.Add(DSegment2D.Duplicate(child));
            }
            IList<IList<DSegment2D>> returnList = new List<IList<DSegment2D>>();
            // With no children on either side the switch is skipped, and the result holds the
            // outer shape alone.
            if (newChildrenA.Count > 0 || newChildrenB.Count > 0)
            {
                switch (action)
                {
                    case ClipType.Intersection:
                        {
                            // When only one side has children, each child is subtracted in turn,
                            // and every call works on the previous result.
                            if (newChildrenA.Count == 0)
                            {
                                foreach (IList<DSegment2D> childB in newChildrenB)
                                {
                                    newShape = DoBoolean(ClipType.Difference, newShape, childB);
                                }

                            }
                            else if (newChildrenB.Count == 0)
                            {
                                foreach (IList<DSegment2D> childA in newChildrenA)
                                {
                                    newShape = DoBoolean(ClipType.Difference, newShape, childA);
                                }

                            }
                            else
                            {
                                // Each A child absorbs, by Union, every B child whose outline
                                // crosses it, and that B child is removed. The j-- keeps the index
                                // on the entry that shifts into slot j. B children left afterwards
                                // cross no A child.
                                for (int i = 0; i < newChildrenA.Count; i++)
                                {
                                    for (int j = 0; j < newChildrenB.Count; j++)
                                    {
                                        if (Intersections.Intersect(newChildrenA[i], newChildrenB[j]).Count() > 0)
                                        {
                                            newChildrenA[i] = DoBoolean(ClipType.Union, newChildrenA[i], newChildrenB[j]);
                                            // remove this one.
                                            newChildrenB.RemoveAt(j);
                                            j--;
                                        }
                                    }
                                }
                                // A children whose outlines cross each other are merged the same
                                // way. A child lying wholly inside another without any crossing
                                // stays separate.
                                for (int i = 0; i < newChildrenA.Count; i++)
                                {
                                    for (int j = i + 1; j < newChildrenA.Count; j++)
                                    {
                                        if (Intersections.Intersect(newChildrenA[i], newChildrenA[j]).Count() > 0)
                                        {
                                            newChildrenA[i] = DoBoolean(ClipType.Union, newChildrenA[i], newChildrenA[j]);
                                            newChildrenA.RemoveAt(j);
                                            j--;
                                        }
                                    }
                                }
                                // clip all a things from shape
                                foreach (IList<DSegment2D> childA in newChildrenB)
                                {
                                    // Only children that pass the Intersects test are subtracted;
                                    // the others leave the shape unchanged.
                                    if (newShape.Intersects(childA))
                                    {
                                        newShape = DoBoolean(ClipType.Difference, newShape, childA);
                                    }
                                }
                                foreach (IList<DSegment2D> childB in newChildrenA)
                                {
                                    if (newShape.Intersects(childB))
                                    {
                                        newShape = DoBoolean(ClipType.Difference, newShape, childB);
                                    }
                                }
                            }
                            break;
                        }
                    case ClipType.Union:
                        {
                            // The outer newShape stays as computed. Each A child minus ShapeB,
                            // each B child minus ShapeA, and each overlap of an A child with a B
                            // child is added as its own loop when it is not empty.
                            foreach (IList<DSegment2D> childA in newChildrenA)
                            {
                                IList<DSegment2D> addon = DoBoolean(ClipType.Difference, childA, ShapeB);
                                if (addon.Count > 0)
                                {
                                    returnList.Add(addon);
                                }
                            }
                            foreach (IList<DSegment2D> childB in newChildrenB)
                            {
                                IList<DSegment2D> addon = DoBoolean(ClipType.Difference, childB, ShapeA);
                                if (addon.Count > 0)
                                {
                                    returnList.Add(addon);
                                }
                            }
                            foreach (IList<DSegment2D> childB in newChildrenB)
                            {
                                foreach (IList<DSegment2D> childA in newChildrenA)
                                {
                                    IList<DSegment2D> addon = DoBoolean(ClipType.Intersection, childB, childA);
                                    if (addon.Count > 0)
                                    {
                                        returnList.Add(addon);
                                    }
                                }
                            }
                            break;
                        }
                    case ClipType.Difference:
                        {
                            // used records the indexes of A children already consumed, either
                            // subtracted from the shape or used to trim a B child. An index may be
                            // added twice, which Contains tolerates.
                            List<int> used = new List<int>();
                            for (int i = 0; i < newChildrenA.Count; i++)
                            {
                                if (newChildrenA[i].Intersects(newShape))
                                {
                                    // newShape is updated step by step, so each later subtraction
                                    // works on the already reduced shape.
                                    newShape = DoBoolean(ClipType.Difference, newShape, newChildrenA[i]);
                                    used.Add(i);

                                }
                                for (int j = 0; j < newChildrenB.Count; j++)
                                {
                                    if (newChildrenA[i].Intersects(newChildrenB[j]))
                                    {
                                        // A B child is trimmed by every A child it touches. The
                                        // trimmed version is the one tested against ShapeA below.
                                        newChildrenB[j] = DoBoolean(ClipType.Difference, newChildrenB[j], newChildrenA[i]);
                                        used.Add(i);
                                    }
                                }

                            }
                            // B children that pass the Intersects test against the original ShapeA
                            // are clipped to it and added as loops. B children that fail it are
                            // dropped.
                            for (int j = 0; j < newChildrenB.Count; j++)
                            {
                                if (ShapeA.Intersects(newChildrenB[j]))
                                {
                                    newChildrenB[j] = DoBoolean(ClipType.Intersection, newChildrenB[j], ShapeA);
                                    returnList.Add(newChildrenB[j]);
                                }

                            }

                            // A children not yet consumed are trimmed by ShapeB when they touch it
                            // and are added in either case.
                            for (int i = 0; i < newChildrenA.Count; i++)
                            {
                                if (!used.Contains(i))
                                {
                                    if (ShapeB.Intersects(newChildrenA[i]))
                                    {
                                        newChildrenA[i] = DoBoolean(ClipType.Difference, newChildrenA[i], ShapeB);
                                        returnList.Add(newChildrenA[i]);
                                    }
                                    else
                                    {
                                        returnList.Add(newChildrenA[i]);
                                    }
                                }
                            }
                            break;
                        }
                }
            }
            // The outer shape is placed first, followed by the extra loops in the order they were
            // collected.
            IList<IList<DSegment2D>> result = new List<IList<DSegment2D>>() { newShape };
            foreach (IList<DSegment2D> renewed in returnList)
            {
                result.Add(renewed);
            }
            return result;
        }


        /// <summary>
        /// Both DoBoolean overloads build Xor from two Difference calls instead of handling it
        /// directly.
        /// </summary>
        public enum ClipType
        {
            Intersection,
            Union,
            Difference,
            Xor,
        }

    }
}
