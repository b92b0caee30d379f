/*
 * Finds where two paths of 2D line segments first cross, measured by the combined distance
 * travelled along both paths, and uses that search to cut loops out of a single path. A private
 * instance reads each path lazily through an enumerator and records each segment with its length
 * and its starting distance. It pairs segment i of the first path with segment j of the second as
 * a cached AreaToEvaluate. FindFirstIntersection walks this grid of pairs best-first by the sum of
 * the two starting distances and asks each area for its nearest crossing. It stops once no
 * unvisited pair can start at or below the best total found. The static helpers split one path at
 * a segment index, search the part before it against the part after it, map the result back to
 * indices in the whole path, and can rebuild the path without the loop between the crossing
 * points.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CydeDor.PathIntersection
{
    /// <summary>
    /// An instance holds the state of one search, and its enumerators are used up as segments are
    /// read, so FindFirstIntersection2D builds a fresh instance for every search.
    /// </summary>
    public class PathIntersectionEngine
    {
        /// <summary>
        /// Decides between crossings with equal totals: LengthOnRight keeps the one with less
        /// distance on the first path, and any other value keeps the one with less distance on the
        /// second path. It also sets the order of the frontier scan and is copied into each area.
        /// The static entry points never set it, so it keeps its default there.
        /// </summary>
        public BiasType LengthBiasType;
        private IEnumerator<DLine2D> firstPathEnumerator;
        private IEnumerator<DLine2D> secondPathEnumerator;
        /// <summary>
        /// Jagged cache indexed [first segment][second segment]. Each row fills from column 0
        /// upwards, so a row's Count is how many second-path segments it already has areas for.
        /// </summary>
        private List<List<AreaToEvaluate>> areaCache = new List<List<AreaToEvaluate>>();

        private List<DLine2D> firstSegments = new List<DLine2D>();

        /// <summary>
        /// Entry i is the distance along the first path to the start of segment i, which is the
        /// running sum of firstLengths before i. Lengths 3, 4 and 5 give starts 0, 3 and 7. The
        /// three first-path lists grow in step.
        /// </summary>
        private List<double> firstStartLengths = new List<double>();

        private List<double> firstLengths = new List<double>();

        private List<DLine2D> secondSegments = new List<DLine2D>();

        private List<double> secondStartLengths = new List<double>();

        private List<double> secondLengths = new List<double>();

        /// <summary>
        /// Once set, the enumerator is not advanced again, and any lookup past the end returns null
        /// at once.
        /// </summary>
        private bool firstPathExhausted;

        private bool secondPathExhausted;

        public PathIntersectionEngine()
        {
        }

        /// <summary>
        /// Removes the loop between the nearest crossing of the segments before index with the
        /// segments after index. When removalCondition is given, the loop is built first, and the
        /// path is left untouched unless the condition accepts the loop. The method returns false
        /// when index is outside the path, when no crossing exists, or when the condition rejects
        /// the loop.
        /// </summary>
        public static bool RemoveFirstIntersectionAroundSegmentIndex2D(IList<DLine2D> path, int index, Predicate<IList<DLine2D>> removalCondition)
        {
            int startIndex;
            int endIndex;
            double startPosition;
            double endPosition;
            if (!PathIntersectionEngine.FindFirstIntersectionAroundSegmentIndex2D(path, index, out startIndex, out startPosition, out endIndex, out endPosition))
            {
                return false;
            }
            if (removalCondition != null)
            {
                // The loop runs from startPosition on segment startIndex, through each whole
                // segment strictly between the two indices, to endPosition on segment endIndex. A
                // piece that would have zero length is left out.
                List<DLine2D> loop = new List<DLine2D>();
                if (startPosition < Methods.Length2D(path[startIndex]))
                {
                    loop.Add((DLine2D)Methods.GetRemainderAfter2D(path[startIndex], startPosition));
                }
                for (int i = startIndex + 1; i < endIndex; i++)
                {
                    loop.Add(path[i]);
                }
                if (endPosition > 0)
                {
                    loop.Add((DLine2D)Methods.GetUntil2D(path[endIndex], endPosition));
                }
                if (!removalCondition(loop))
                {
                    return false;
                }
            }
            // The kept path is the segments before startIndex, startIndex cut at startPosition,
            // endIndex from endPosition on, and the segments after endIndex. Example: in 10
            // segments with crossings at (2, 1.5) and (6, 0.5), segments 3 to 5 are dropped and 7
            // segments remain.
            List<DSegment2D> remaining = new List<DSegment2D>();
            for (int j = 0; j < startIndex; j++)
            {
                remaining.Add(path[j]);
            }
            if (startPosition > 0)
            {
                remaining.Add(Methods.GetUntil2D(path[startIndex], startPosition));
            }
            if (endPosition < Methods.Length2D(path[endIndex]))
            {
                remaining.Add(Methods.GetRemainderAfter2D(path[endIndex], endPosition));
            }
            for (int k = endIndex + 1; k < path.Count; k++)
            {
                remaining.Add(path[k]);
            }
            // The result is gathered first because it is read from path, which is then cleared and
            // refilled in place, so the caller's list itself changes.
            path.Clear();
            foreach (DLine2D segment in remaining)
            {
                path.Add(segment);
            }
            return true;
        }

        public static bool RemoveFirstIntersectionAroundSegmentIndex2D(IList<DLine2D> path, int index)
        {
            return PathIntersectionEngine.RemoveFirstIntersectionAroundSegmentIndex2D(path, index, null);
        }

        /// <summary>
        /// Indices are segment indices within each sequence, and positions are distances from the
        /// start of that segment. Each sequence is read only as far as the search needs.
        /// </summary>
        public static bool FindFirstIntersection2D(IEnumerable<DLine2D> path1, IEnumerable<DLine2D> path2, out int path1Index, out double path1Position, out int path2Index, out double path2Position)
        {
            PathIntersectionEngine pathIntersectionEngine = new PathIntersectionEngine()
            {
                firstPathEnumerator = path1.GetEnumerator(),
                secondPathEnumerator = path2.GetEnumerator()
            };
            return pathIntersectionEngine.FindFirstIntersection(out path1Index, out path1Position, out path2Index, out path2Position);
        }

        /// <summary>
        /// The segment at index belongs to neither part, so path1Index lies before index and
        /// path2Index lies after it. The crossing chosen is the one nearest to index in total
        /// distance travelled away from it in both directions.
        /// </summary>
        public static bool FindFirstIntersectionAroundSegmentIndex2D(IEnumerable<DLine2D> path, int index, out int path1Index, out double path1Position, out int path2Index, out double path2Position)
        {
            IEnumerable<DLine2D> precedingPath;
            IEnumerable<DLine2D> followingPath;
            if (!PathIntersectionEngine.SplitPathAtIndex(path, index, out precedingPath, out followingPath))
            {
                path2Index = 0;
                path1Index = 0;
                path2Position = 0;
                path1Position = 0;
                return false;
            }
            int reversedIndex;
            int followingIndex;
            double reversedPosition;
            double followingPosition;
            if (!PathIntersectionEngine.FindFirstIntersection2D(precedingPath, followingPath, out reversedIndex, out reversedPosition, out followingIndex, out followingPosition))
            {
                path1Position = path2Position = path1Index = path2Index = 0;
                return false;
            }
            // The preceding part is indexed outward from the segment just before index, and its
            // positions run back from that segment's end, so both are mapped back here. Example:
            // index 5, reversedIndex 0 and reversedPosition 1.0 on a segment of length 4 give
            // segment 4 at position 3.0. followingIndex 2 maps to segment 8.
            path1Index = index - reversedIndex - 1;
            // ElementAt enumerates path again, so path must yield the same segments a second time.
            path1Position = Methods.Length2D(path.ElementAt<DLine2D>(path1Index)) - reversedPosition;
            path2Index = followingIndex + index + 1;
            path2Position = followingPosition;
            return true;
        }

        /// <summary>
        /// path1 holds segments 0 to index-1, passed through Duplicate and then Swap. path2 lazily
        /// yields the segments after index. The split fails when the path has no segment at index,
        /// so a 3-segment path splits at index 2 but not at 3.
        /// </summary>
        private static bool SplitPathAtIndex(IEnumerable<DLine2D> path, int index, out IEnumerable<DLine2D> path1, out IEnumerable<DLine2D> path2)
        {
            List<DLine2D> preceding = new List<DLine2D>();
            IEnumerator<DLine2D> enumerator = path.GetEnumerator();
            for (int i = 0; i < index; i++)
            {
                if (!enumerator.MoveNext())
                {
                    path1 = null;
                    path2 = null;
                    return false;
                }
                preceding.Add((DLine2D)DSegment2D.Duplicate(enumerator.Current));
            }
            // This MoveNext steps onto segment index itself, which is why EnumerateRemaining
            // starts after it.
            if (!enumerator.MoveNext())
            {
                path1 = null;
                path2 = null;
                return false;
            }
            DSegment2D.Swap(preceding);
            path1 = preceding;
            path2 = PathIntersectionEngine.EnumerateRemaining(enumerator);
            return true;
        }

        /// <summary>
        /// This iterator shares the advanced enumerator, so it can be walked only once.
        /// </summary>
        private static IEnumerable<DLine2D> EnumerateRemaining(IEnumerator<DLine2D> pathEn)
        {
            while (pathEn.MoveNext())
            {
                yield return pathEn.Current;
            }
        }

        /// <summary>
        /// evaluatedCounts[i] is the number of areas examined in row i, and these are always
        /// columns 0 to count-1. The candidates are the next column of each row and column 0 of the
        /// next new row. Each round opens the candidate with the smallest start sum that is not
        /// above bestTotal and keeps the best crossing total found.
        /// </summary>
        private bool FindFirstIntersection(out int fParam1Index, out double fParam1Position, out int fParam2Index, out double fParam2Position)
        {
            double? nextStart;
            int minCount;
            List<int> evaluatedCounts = new List<int>();
            double bestTotal = double.PositiveInfinity;
            double bestLeftLength = double.PositiveInfinity;
            double bestRightLength = double.PositiveInfinity;
            int bestLeftIndex = -1;
            int bestRightIndex = -1;
            double bestLeftPosition = 0;
            double bestRightPosition = 0;
            bool found = false;
            do
            {
                nextStart = null;
                int nextLeft = -1;
                int nextRight = -1;
                if (this.LengthBiasType != BiasType.LengthOnRight)
                {
                    // A row is a candidate only when its count is below every earlier row's count.
                    // This keeps the counts non-increasing down the rows and opens a cell only
                    // after the cell above it. minCount still drops when the area is missing, and
                    // on ties the lowest row wins.
                    minCount = int.MaxValue;
                    for (int i = 0; i <= evaluatedCounts.Count; i++)
                    {
                        int count = (i == evaluatedCounts.Count ? 0 : evaluatedCounts[i]);
                        if (count >= minCount)
                        {
                            continue;
                        }
                        minCount = count;
                        double? start = this.GetAreaStartLength(i, count);
                        if (!start.HasValue)
                        {
                            continue;
                        }
                        double value = start.Value;
                        if (nextStart.HasValue && !(value < nextStart.Value))
                        {
                            continue;
                        }
                        // Pairs whose start sum exceeds bestTotal are never opened. Once every
                        // candidate does, nextStart stays null and the loop ends.
                        if (value <= bestTotal)
                        {
                            nextStart = new double?(value);
                            nextLeft = i;
                            nextRight = count;
                        }
                    }
                }
                else
                {
                    // Here a row is a candidate when its count is below the previous row's count,
                    // and row 0 always qualifies. Because the scan runs upwards, ties keep the
                    // highest row.
                    for (int j = evaluatedCounts.Count; j >= 0; j--)
                    {
                        int count = (j == evaluatedCounts.Count ? 0 : evaluatedCounts[j]);
                        if (j > 0 && count >= evaluatedCounts[j - 1])
                        {
                            continue;
                        }
                        double? start = this.GetAreaStartLength(j, count);
                        if (!start.HasValue)
                        {
                            continue;
                        }
                        double value = start.Value;
                        if (nextStart.HasValue && !(value < nextStart.Value))
                        {
                            continue;
                        }
                        if (value <= bestTotal)
                        {
                            nextStart = new double?(value);
                            nextLeft = j;
                            nextRight = count;
                        }
                    }
                }
                if (!nextStart.HasValue)
                {
                    // In a do-while, continue jumps to the condition, so a null nextStart ends the
                    // search.
                    continue;
                }
                // The chosen cell is marked as visited even if its area has no crossing.
                if (nextLeft == evaluatedCounts.Count)
                {
                    evaluatedCounts.Add(1);
                }
                else
                {
                    evaluatedCounts[nextLeft] = evaluatedCounts[nextLeft] + 1;
                }
                AreaToEvaluate area = this.GetArea(nextLeft, nextRight);
                double leftLength = 0;
                double rightLength = 0;
                // leftLength and rightLength are full distances along each path. For example, 7.5
                // on a segment that starts at 7 gives position 0.5.
                if (!area.GetMinimumZeroPoint(out leftLength, out rightLength))
                {
                    continue;
                }
                double total = leftLength + rightLength;
                if (total < bestTotal)
                {
                    found = true;
                    bestTotal = total;
                    bestLeftLength = leftLength;
                    bestRightLength = rightLength;
                    bestLeftIndex = nextLeft;
                    bestRightIndex = nextRight;
                    bestLeftPosition = leftLength - this.firstStartLengths[nextLeft];
                    bestRightPosition = rightLength - this.secondStartLengths[nextRight];
                }
                else
                {
                    // An equal total replaces the kept crossing only when the bias rule prefers
                    // it.
                    if (total != bestTotal)
                    {
                        continue;
                    }
                    if (this.LengthBiasType == BiasType.LengthOnRight)
                    {
                        if (leftLength >= bestLeftLength)
                        {
                            continue;
                        }
                        bestLeftLength = leftLength;
                        bestRightLength = rightLength;
                        bestLeftIndex = nextLeft;
                        bestRightIndex = nextRight;
                        bestLeftPosition = leftLength - this.firstStartLengths[nextLeft];
                        bestRightPosition = rightLength - this.secondStartLengths[nextRight];
                    }
                    else
                    {
                        if (rightLength >= bestRightLength)
                        {
                            continue;
                        }
                        bestLeftLength = leftLength;
                        bestRightLength = rightLength;
                        bestLeftIndex = nextLeft;
                        bestRightIndex = nextRight;
                        bestLeftPosition = leftLength - this.firstStartLengths[nextLeft];
                        bestRightPosition = rightLength - this.secondStartLengths[nextRight];
                    }
                }
            }
            while (nextStart.HasValue);
            fParam1Index = bestLeftIndex;
            fParam2Index = bestRightIndex;
            fParam1Position = bestLeftPosition;
            fParam2Position = bestRightPosition;
            return found;
        }

        /// <summary>
        /// This start sum is the value the search orders pairs by. It is null when either index is
        /// past the end of its path.
        /// </summary>
        private double? GetAreaStartLength(int i, int j)
        {
            AreaToEvaluate areaToEvaluate = this.GetArea(i, j);
            if (areaToEvaluate == null)
            {
                return null;
            }
            return new double?(this.firstStartLengths[i] + this.secondStartLengths[j]);
        }

        /// <summary>
        /// Getting segment j first ensures that every lower column exists, so filling the row up to
        /// j creates each missing area. Rows beyond the cache are padded with empty lists.
        /// </summary>
        private AreaToEvaluate GetArea(int i, int j)
        {
            if (this.GetFirstSegment(i) == null || this.GetSecondSegment(j) == null)
            {
                return null;
            }
            while (i >= this.areaCache.Count)
            {
                this.areaCache.Add(new List<AreaToEvaluate>());
            }
            while (j >= this.areaCache[i].Count)
            {
                this.areaCache[i].Add(this.CreateArea(i, j));
            }
            return this.areaCache[i][j];
        }

        /// <summary>
        /// The left side follows first-path segment i and the bottom side follows second-path
        /// segment j. Except for segment 0, the starting values come from the previous segment's
        /// end point, not from this segment's P1.
        /// </summary>
        private AreaToEvaluate CreateArea(int i, int j)
        {
            DLine2D firstSegment = this.GetFirstSegment(i);
            DLine2D secondSegment = this.GetSecondSegment(j);
            AreaToEvaluate areaToEvaluate = new AreaToEvaluate()
            {
                EndingValueOnBottomSide = secondSegment.P2.ToVector2D(),
                EndingValueOnLeftSide = firstSegment.P2.ToVector2D(),
                LengthBiasType = this.LengthBiasType,
                LengthOfBottomSide = this.secondLengths[j],
                LengthOfLeftSide = this.firstLengths[i],
                StartingLengthOnBottom = this.secondStartLengths[j],
                StartingLengthOnLeft = this.firstStartLengths[i],
                StartingValueOnBottomSide = (j == 0 ? secondSegment.P1.ToVector2D() : this.GetSecondSegment(j - 1).P2.ToVector2D()),
                StartingValueOnLeftSide = (i == 0 ? firstSegment.P1.ToVector2D() : this.GetFirstSegment(i - 1).P2.ToVector2D())
            };
            return areaToEvaluate;
        }

        /// <summary>
        /// The enumerator is advanced only until index i exists, and the start, length and segment
        /// of each new segment are appended together. The method returns null past the end and
        /// throws on a negative index.
        /// </summary>
        private DLine2D GetFirstSegment(int i)
        {
            if (i < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (i < this.firstSegments.Count)
            {
                return this.firstSegments[i];
            }
            if (this.firstPathExhausted)
            {
                return null;
            }
            while (this.firstPathEnumerator.MoveNext())
            {
                if (this.firstStartLengths.Count == 0)
                {
                    this.firstStartLengths.Add(0);
                }
                else
                {
                    this.firstStartLengths.Add(this.firstStartLengths[this.firstStartLengths.Count - 1] + this.firstLengths[this.firstLengths.Count - 1]);
                }
                this.firstLengths.Add(Methods.Length2D(this.firstPathEnumerator.Current));
                this.firstSegments.Add(this.firstPathEnumerator.Current);
                if (this.firstSegments.Count > i)
                {
                    return this.firstSegments[i];
                }
            }
            this.firstPathExhausted = true;
            return null;
        }

        /// <summary>
        /// This reads the second path lazily in the same way, filling the second-path lists.
        /// </summary>
        private DLine2D GetSecondSegment(int i)
        {
            if (i < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (i < this.secondSegments.Count)
            {
                return this.secondSegments[i];
            }
            if (this.secondPathExhausted)
            {
                return null;
            }
            while (this.secondPathEnumerator.MoveNext())
            {
                if (this.secondStartLengths.Count == 0)
                {
                    this.secondStartLengths.Add(0);
                }
                else
                {
                    this.secondStartLengths.Add(this.secondStartLengths[this.secondStartLengths.Count - 1] + this.secondLengths[this.secondLengths.Count - 1]);
                }
                this.secondLengths.Add(Methods.Length2D(this.secondPathEnumerator.Current));
                this.secondSegments.Add(this.secondPathEnumerator.Current);
                if (this.secondSegments.Count > i)
                {
                    return this.secondSegments[i];
                }
            }
            this.secondPathExhausted = true;
            return null;
        }
    }
}
