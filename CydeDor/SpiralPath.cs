/*
 * Generates lead-in and lead-out toolpaths that leave or join a closed path along a spiral whose
 * distance from the path grows with travel. The public AngledShiftedPath works out the path's
 * winding and forwards to a private worker of the same name. That worker restarts the path at the
 * requested position and splits it into short lines. It then steps from vertex to vertex, pushing
 * each new point further off the base path, and trims the result to the requested length.
 * CalculateNormals and ShortenCircle then clean the segments up. AngledShiftedPathWorker,
 * AngledShiftedPathWorker2 and RemoveLoops are alternative builders that, like the main worker,
 * take a base path and return or reshape offset lines.
 */
using ArtCollections;
using RalbeTec;
using System;
using System.Collections.Generic;
using CydeDor.PathIntersection;
using ArtToolPath;
using Intersection = CydeDor.Intersections;

namespace CydeDor
{
    /// <summary>
    /// provides operation to draw spiral paths for lead in and lead out operations
    /// </summary>
    public class SpiralPath
    {
        /// <summary>
        /// Returns up to length of spiral segments that start at startPoint or at the position
        /// given by startSegmentNumber and startPositionOnSegment. The spiral leaves the path at
        /// angle, measured in radians against the local path direction.
        /// </summary>
        public static IList<DSegment2D> AngledShiftedPath(IList<DSegment2D> path, double angle, DPoint2D startPoint, int startSegmentNumber,
                                                          double startPositionOnSegment, double length, double tolerance, bool reverse, bool isLeadinOrLeadout)
        {
            // The winding is combined with reverse to pick the worker's direction flags, so the
            // spiral turns the same way relative to the material on clockwise and
            // counter-clockwise paths.
            bool isClockwise = DSegment2D.IsClockwise(path);

            // The worker walks the path forward only when reverse equals isLeadinOrLeadout. So
            // reverse is read one way for a lead-in and the opposite way for a lead-out.
            IList<DSegment2D> points = AngledShiftedPath(path, angle, startSegmentNumber, startPositionOnSegment, length, tolerance, (reverse == isLeadinOrLeadout),
                                                         (reverse == isClockwise), startPoint);
            // The worker applies the same Swap to its start path when it walks the path the other
            // way, and here Swap flips the generated segments for the lead-in/lead-out case.
            if (isLeadinOrLeadout) DSegment2D.Swap(points);
            return points;
        }

        /// <summary>
        /// Builds the spiral by offsetting the route again and again by a fixed ring width. Each
        /// time it finds the offset route nearest to the last point and steps along it. Every
        /// emitted segment runs from the last point to a point further along that nearest offset
        /// route.
        /// </summary>
        private static IList<DSegment2D> AngledShiftedPathWorker2(IList<DSegment2D> path, double angle, int startSegmentNumber,
                                                      double startPositionOnSegment, double length, double tolerance, bool reverse, bool reverseAngle, bool reverseOffset, DPoint2D startPoint)
        {
            double offset = 0.1;
            // newOffset is how far to advance along each new ring, so that the ring width and the
            // advance together follow the requested angle. Example: angle 45° gives 0.1/1/2 =
            // 0.05, and angle 30° gives 0.1/0.577/2 ≈ 0.087.
            double newOffset = offset/System.Math.Tan(angle)/2;

            DPoint2D lastPoint = startPoint;

            List<DSegment2D> currentGCode = new List<DSegment2D>();
            double currentLength = length;

            IList<DSegment2D> routeCollection = path;
            while (true)
            {
                // Each pass offsets the route chosen in the previous pass rather than the original
                // path, so the rings move one offset further out every iteration.
                SegmentPath shiftedPath = SegmentPath.CreatePathWorker3(offset, null, false, false, ArtToolPath.PathOffset.Centre, tolerance, routeCollection, reverseOffset, false);

                #region ShortesPathIndex2D
                IList<DSegment2D> shortestPath = null;
                double shortestPathDistance = double.PositiveInfinity;
                int shortestPathPosition = 0;
                double shortestPathPosiotionOnSegment = 0;
                // Of all routes the offset may produce, the one whose nearest point lies closest
                // to lastPoint is kept, along with that point's segment index and position so the
                // walk can resume from there.
                foreach (IList<DSegment2D> route in shiftedPath.Routes)
                {
                    int positionNumber;
                    double position;
                    DPoint2D nearestPoint = Methods.FindNearestPoint2D(route, lastPoint, out positionNumber, out position);

                    double distance = DPoint2D.Distance(lastPoint, nearestPoint);
                    if (distance < shortestPathDistance)
                    {
                        shortestPathDistance = distance;
                        shortestPath = route;
                        shortestPathPosition = positionNumber;
                        shortestPathPosiotionOnSegment = position;
                    }
                }
                #endregion

                // If no offset route exists, or the nearest one is further than one ring width
                // plus tolerance, the spiral cannot continue and the segments built so far are
                // returned.
                if (shortestPath == null || shortestPathDistance > offset + tolerance)
                {
                    break;
                }

                #region NextAngledPoint2D
                int roundedPositionNumber;
                double roundedPosition;
                DPoint2D nextPoint = Methods.GetNextPoint2D(shortestPath, shortestPathPosition, shortestPathPosiotionOnSegment, newOffset, out roundedPositionNumber, out roundedPosition);
                DLine2D nextSegment = new DLine2D(lastPoint, nextPoint);
                double nextSegmentLength = Methods.Length2D(nextSegment);
                #endregion

                // An exact match uses the whole segment. A shorter remaining length cuts the
                // segment at currentLength, so the total emitted length never exceeds length.
                if (currentLength == nextSegmentLength)
                {
                    currentGCode.Add(nextSegment);
                    break;
                }
                if (currentLength < nextSegmentLength)
                {
                    currentGCode.Add(Methods.GetUntil2D(nextSegment, currentLength));
                    break;
                }
                
                currentGCode.Add(nextSegment);

                currentLength -= nextSegmentLength;
                lastPoint = nextPoint;
                // The chosen ring becomes the route that is offset next, so the spiral continues
                // from the ring it just reached.
                routeCollection = shortestPath;
                
            }

            return currentGCode;
        }

        /// <summary>
        /// Main spiral builder. It walks the vertices of the base path, placing each new point
        /// where a ray from the previous point, tilted by angle off the travel direction, crosses
        /// the corner normal at the next base vertex. The distance from the path therefore grows at
        /// every vertex.
        /// </summary>
        private static IList<DSegment2D> AngledShiftedPath(IList<DSegment2D> path, double angle, int startSegmentNumber,
           double startPositionOnSegment, double length, double tolerance, bool reverse, bool reverseAngle, DPoint2D startPoint)
        {
            // The spiral is never longer than the base path, so a requested length of 50 on a path
            // 30 long becomes 30.
            length = Math.Min(length, Methods.Length2D(path));
            IList<DSegment2D> startPath;
            // Concatenating the section from the start position to the end with the section from
            // the beginning to the start position yields the same closed path, beginning at the
            // requested position.
            if (startSegmentNumber != 0 || startPositionOnSegment != 0)
            {
                startPath = Methods.GetSection(startSegmentNumber, startPositionOnSegment, 0, 0, path);
                foreach (DSegment2D segment in Methods.GetSection(0, 0, startSegmentNumber, startPositionOnSegment, path)) startPath.Add(segment);
            }
            else
            {
                startPath = DSegment2D.Duplicate(path);
            }
            // Swapping the path and negating the angle makes the walk run the other way round
            // while the spiral still turns off to the same side.
            if (!reverse)
            {
                DSegment2D.Swap(startPath);
                angle = -angle;
            }
            // Curves become short lines, with tolerance/10 and π/2 passed as the splitting limits.
            // The corner construction below needs straight pieces with well-defined vertices.
            IList<DLine2D> shortlyCutedStartPath = Methods.ToLines(startPath, tolerance / 10, Math.PI / 2);

            List<DPoint2D> points = new List<DPoint2D>();
            points.Add(shortlyCutedStartPath[0].P1);

            DLine2D previous = shortlyCutedStartPath[0];
            int pos = 0;

            // posibilityOnConnection holds the signed offset t reached at the previous vertex. It
            // is compared with the next t to notice when the spiral stops moving away from the
            // path.
            double posibilityOnConnection = 0;

            Vector2D direction = previous.Displacement.Normalized();
            double lengthLeft = length;
            // pos wraps to 0 at the end, so a spiral longer than one lap keeps circling the closed
            // path with increasing offset until lengthLeft runs out.
            while (lengthLeft > 0)
            {
                pos++;
                if (pos == shortlyCutedStartPath.Count) pos = 0;
                DLine2D current = shortlyCutedStartPath[pos];
                Vector2D currentDirection = current.Displacement.Normalized();
                // The average of the incoming and outgoing directions bisects the corner. Its
                // perpendicular is the line along which the offset point for this vertex is
                // placed.
                Vector2D averageDirection = currentDirection.Plus(direction).Normalized();

                Vector2D perpendicular = averageDirection.Rotate90();
                Vector2D step = direction.Rotate(angle);

                Vector2D s0 = points[points.Count - 1].ToVector2D();
                Vector2D s1 = current.P1.ToVector2D();
                Vector2D delta = s1.Minus(s0);

                // This solves s0 + u·step = s1 + t·perpendicular with 2D cross products. t is the
                // signed distance from vertex s1, along the corner normal, to where the tilted ray
                // from the last point crosses that normal.
                double t = (step.X * delta.Y - step.Y * delta.X) / (step.Y * perpendicular.X - step.X * perpendicular.Y);
                // A |t| smaller than the previous offset (beyond tolerance) means the spiral would
                // fold back toward the path, so the walk stops and keeps the points it has.
                if (Math.Abs(t) + tolerance < Math.Abs(posibilityOnConnection))
                {
                    
                    break;
                }
                // A NaN means the tilted ray runs parallel to the normal. Too large a t would
                // overshoot. Either way, a final point is placed length away along the previous
                // direction rotated by angle, and the second loop trims it.
                if (double.IsNaN(t) || Math.Abs(t) > lengthLeft)
                {
                    points.Add(new DPoint2D(s0.Plus(previous.Displacement.Normalized().Rotate(angle).Times(length))));

                    break;
                }
                else
                {
                    points.Add(new DPoint2D(current.P1.ToVector2D().Plus(perpendicular.Times(t))));
                    previous = current;
                    direction = currentDirection;
                    posibilityOnConnection = t;
                    // Only the distance actually travelled is charged, so lengthLeft tracks the
                    // spiral's own length, not the base path's length.
                    lengthLeft -= DPoint2D.Distance(points[points.Count - 1], points[points.Count - 2]);
                }
            }

            List<DLine2D> nextPath = new List<DLine2D>();
            lengthLeft = length;

            // Consecutive points are joined into lines until their running length reaches length.
            // The line that crosses the limit is cut there, and later points are dropped.
            while (points.Count > 1)
            {
                DLine2D segment = new DLine2D(points[0], points[1]);
                double segmentLength = Methods.Length2D(segment);
                if (segmentLength == lengthLeft)
                {
                    nextPath.Add(segment);
                    break;
                }
                if (segmentLength > lengthLeft)
                {
                    nextPath.Add((DLine2D)Methods.GetUntil2D(segment, lengthLeft));
                    break;
                }

                lengthLeft -= segmentLength;
                nextPath.Add(segment);
                points.RemoveAt(0);

            }

            // CalculateNormals must run first: removing intersections can leave tiny lines, which
            // ShortenCircle then merges.
            CalculateNormals(nextPath);

            ShortenCircle(nextPath, tolerance);


            List<DSegment2D> nextPathDSegment2D = new List<DSegment2D>();
            foreach (DLine2D line in nextPath)
            {
                nextPathDSegment2D.Add(line);
            }
            return nextPathDSegment2D;
        }

        /// <summary>
        /// Shorten segments of circular motion created by shifting entry point of connecting segment.
        /// </summary>
        private static void ShortenCircle(IList<DLine2D> nextPath, double tolerance)
        {
            // Walking backwards, each line shorter than tolerance/10 is merged with the run of
            // preceding lines whose combined length still stays within that limit. With tolerance
            // 0.01 and trailing lengths 0.005, 0.0004, 0.0003, the last two become one line.
            for (int i = nextPath.Count - 1; i > 0; i--)
            {
                double lengthTotal = Methods.Length2D(nextPath[i]);
                if (lengthTotal < tolerance/10)
                {
                    int indexesIn = 1;
                    // indexesIn counts the lines ending at i that are merged. The line that pushes
                    // the sum over the limit is not counted, and if the sum never exceeds the
                    // limit the count reaches i + 1.
                    for (int j = i - 1; j >= 0; j--, indexesIn++)
                    {
                        lengthTotal += Methods.Length2D(nextPath[j]);
                        if (lengthTotal > tolerance/10) break;
                    }
                    // A count of 1 means the short line's predecessor alone exceeds the limit, so
                    // nothing is merged in that case.
                    if (indexesIn > 1)
                    {
                        DPoint2D from = nextPath[i - indexesIn + 1].P1;
                        DPoint2D to = nextPath[i].P2;
                        // i is moved to the merged line's index, and the loop's decrement then
                        // continues with the line before it.
                        i -= indexesIn - 1;
                        for (int j = 0; j < indexesIn; j++)
                        {
                            nextPath.RemoveAt(i);
                        }
                        nextPath.Insert(i, new DLine2D(from, to));
                    }
                }
            }

            // Second pass with a finer limit of tolerance/20. A remaining very short line is
            // absorbed into a neighbour, keeping the end points of both.
            for (int i = nextPath.Count - 1; i >= 0; i--)
            {
                if (Methods.Length2D(nextPath[i]) < tolerance/20)
                {
                    if (i == 0)
                    {
                        if (nextPath.Count > 1)
                        {
                            DPoint2D from = nextPath[0].P1;
                            DPoint2D to = nextPath[1].P2;
                            nextPath.RemoveAt(0);
                            nextPath.RemoveAt(0);
                            nextPath.Insert(0, new DLine2D(from, to));
                        }
                    }
                    else
                    {
                        // Post-decrement reads line i's end, then moves i to the previous line,
                        // which is replaced together with line i by one straight line.
                        DPoint2D to = nextPath[i--].P2;
                        DPoint2D from = nextPath[i].P1;
                        nextPath.RemoveAt(i);
                        nextPath.RemoveAt(i);
                        nextPath.Insert(i, new DLine2D(from, to));
                    }
                }

            }
        }

        /// <summary>
        /// Order connecting segments to maintain constant normals and shift connection point to point where connection angles between segments are equal.
        /// </summary>
        private static void CalculateNormals(IList<DLine2D> nextPath)
        {
            // Looks for zig-zags, where a line is flanked by neighbours that both double back on
            // it. It lets PathIntersectionEngine remove an intersection there and rescans from the
            // start after every change.
            int j = 1;
            while (j < nextPath.Count - 1)
            {
                Vector2D prevStepNormalized = nextPath[j - 1].Displacement.Normalized();
                Vector2D stepNormalized = nextPath[j].Displacement.Normalized();

                for (; j < nextPath.Count - 1; j++)
                {
                    Vector2D nextStepNormalized = nextPath[j + 1].Displacement.Normalized();
                    // This guard skips degenerate lines whose normalized direction has no length,
                    // because their angles are undefined.
                    if (prevStepNormalized.Length > 0 && stepNormalized.Length > 0 && nextStepNormalized.Length > 0)
                    {
                        // acos(−a·b) is 0 when b reverses a and π when both point the same way. So
                        // alpha and beta near zero mean sharp reversals at both ends of line j.
                        double alpha = Math.Acos(prevStepNormalized.Negate().Dot(stepNormalized));
                        double beta = Math.Acos(nextStepNormalized.Negate().Dot(stepNormalized));

                        // Both turns must reverse by under 10°, which is what a narrow spike or
                        // self-overlap in the spiral looks like.
                        if (alpha < 10 * Math.PI / 180 && beta < 10 * Math.PI / 180)
                        {
                            if (PathIntersectionEngine.RemoveFirstIntersectionAroundSegmentIndex2D(nextPath, j))
                            {
                                if (nextPath.Count <= 2) return;
                                j = 1;
                                break;
                            }
                        }
                    }
                    prevStepNormalized = stepNormalized;
                    stepNormalized = nextStepNormalized;
                }
            }
        }

        /// <summary>
        /// Builds a spiral by offsetting each base line sideways by an amount that rises with
        /// distance travelled. The pieces are then clipped against the base path and cleaned up,
        /// and the result is cut to length.
        /// </summary>
        private static IList<DSegment2D> AngledShiftedPathWorker(IList<DSegment2D> path, double angle, int startSegmentNumber,
           double startPositionOnSegment, double length, double tolerance, bool clockwise, bool startClockwise, bool removeInside)
        {
            IList<DSegment2D> allPath;
            if (startSegmentNumber != 0 || startPositionOnSegment != 0)
            {
                allPath = Methods.GetSection(startSegmentNumber, startPositionOnSegment, 0, 0, path);
                foreach (DSegment2D segment in Methods.GetSection(0, 0, startSegmentNumber, startPositionOnSegment, path)) allPath.Add(segment);
            }
            else
            {
                allPath = DSegment2D.Duplicate(path);
            }

            IList<DLine2D> shortlyCutedbaseHoleRoute = Methods.ToLines(allPath, tolerance / 10, Math.PI / 2);
            // cutLength is the target sideways offset: the rise over length at this angle, capped
            // at length. For length 10, 30° gives 5.77; 60° would give 17.3 and is capped to 10.
            double cutLength = Math.Min(Math.Abs(length * Math.Tan(angle)), length);

            // The order of steps matters. CalculateAround splits the raw offset lines at crossings
            // with the base path. ShortenPath then closes the gaps this leaves, and
            // ShortenPathWorker removes the zig-zags that gap-closing can create.
            List<DLine2D> nextPath = CalculateConnecting(shortlyCutedbaseHoleRoute, cutLength, angle, clockwise, startClockwise);
            CalculateAround(shortlyCutedbaseHoleRoute, nextPath, removeInside, tolerance);
            ShortenPath(nextPath, allPath);
            ShortenPathWorker(nextPath);
            IList<DSegment2D> segmentsOut = new List<DSegment2D>();
            foreach (DLine2D line in nextPath)
            {
                segmentsOut.Add(line);
            }
            // Truncation to length happens last, after cleanup has changed the shape of the path.
            segmentsOut = Methods.GetUntil2D(segmentsOut, length);
            return segmentsOut;
        }

        private static void CalculateAround(IList<DLine2D> baseHoleRoute, List<DLine2D> nextPath, bool removeInside, double tolerance)
        {
            // There is nothing to clip when the list is empty or holds a single zero-length line.
            if (nextPath.Count == 0 || (nextPath.Count == 1 && nextPath[0].P1 == nextPath[0].P2)) return;

            // Each line is split at its first crossing with any base line, ignoring crossings
            // within tolerance of its own ends. The loop then continues from the second half, so
            // both halves are re-checked and every crossing ends up as a split.
            for (int j = nextPath.Count - 1; j >= 0; j--)
            {
                DPoint2D pisek = null;
                foreach (DLine2D start in baseHoleRoute)
                {
                    IList<DPoint2D> intersect = Intersections.Intersect(nextPath[j], start);
                    if (intersect != null)
                    {
                        foreach (DPoint2D point in intersect)
                        {
                            if (point.IsWithinDistance(nextPath[j].P1, tolerance)) continue;
                            if (point.IsWithinDistance(nextPath[j].P2, tolerance)) continue;
                            pisek = point;
                            break;
                        }
                    }
                    if (pisek != null) break;
                }
                if (pisek != null)
                {
                    DLine2D p1 = new DLine2D(nextPath[j].P1, pisek);
                    DLine2D p2 = new DLine2D(pisek, nextPath[j].P2);
                    nextPath.RemoveAt(j);
                    nextPath.Insert(j, p2);
                    nextPath.Insert(j, p1);
                    j += 2;
                }
            }

            List<DSegment2D> baherserosa = new List<DSegment2D>();
            foreach (DLine2D start in baseHoleRoute)
            {
                baherserosa.Add(start);
            }

            for (int j = nextPath.Count - 1; j >= 0; j--)
            {
                DPoint2D midPoint = nextPath[j].Midpoint;
                // A piece is dropped when its midpoint is on the side selected by removeInside, or
                // lies exactly on the base path. Splitting beforehand makes each piece lie wholly
                // on one side.
                if (Methods.IsWithin2D(baherserosa, midPoint) == removeInside || Methods.MinDistance2D(baherserosa, midPoint) == 0)
                    nextPath.RemoveAt(j);
            }

            if (nextPath.Count == 0)
            {
                return;
            }

            
                int index = 0;
                double posibility = 0;

                // For each remaining line, MinRangeInterval combines its endpoints' distances to
                // every non-degenerate base line. The section with the largest EndValue is taken
                // (later sections win ties), and the line with the largest such distance is kept.
                double totalMinDistance = double.NegativeInfinity;
                for (int j = 0; j < nextPath.Count; j++)
                {
                    MinRangeInterval minLength = new MinRangeInterval();
                    foreach (DLine2D baseHole in baseHoleRoute)
                    {
                        // Base lines shorter than tolerance are skipped, because their distances
                        // would add nothing reliable to the interval.
                        if (baseHole.P1.IsWithinDistance(baseHole.P2, tolerance))
                        {
                            continue;
                        }

                        double minDistanceP1 = Methods.MinDistance2D(baseHole, nextPath[j].P1);
                        double minDistanceP2 = Methods.MinDistance2D(baseHole, nextPath[j].P2);

                        minLength.CombineRange(minDistanceP1, minDistanceP2);
                    }
                    double region = 0;
                    double minDistance = minLength.Pattern[0].StartValue;
                    foreach (IntervalSection region2 in minLength.Pattern)
                    {
                        if (region2.EndValue >= minDistance)
                        {
                            minDistance = region2.EndValue;
                            region = region2.EndIndex;
                        }
                    }

                    
                    // Using >= means that among equal distances the later line wins, which keeps
                    // more of the path.
                    if (minDistance >= totalMinDistance)
                    {
                        totalMinDistance = minDistance;
                        posibility = region;
                        index = j;

                    }
                }
                // Everything after the chosen line is dropped. The chosen line is then cut to
                // region times its length and moved to the end, so it becomes the final piece.
                if (index < nextPath.Count - 1)
                {
                    nextPath.RemoveRange(index + 1, nextPath.Count - index - 1);
                }
                nextPath.Add((DLine2D)Methods.GetUntil2D(nextPath[index], posibility*Methods.Length2D(nextPath[index])));
                nextPath.RemoveAt(index);

        }

        /// <summary>
        /// Merges pairs of lines that form a sharp S-bend until a full pass finds none. The turn at
        /// one joint is under 45° and at the next over 315° (or the reverse), so the pair becomes
        /// one straight line from the first start to the second end.
        /// </summary>
        private static void ShortenPathWorker(List<DLine2D> nextPath)
        {
            bool foundShortenPathCue;
            do
            {
                foundShortenPathCue = false;
                for (int j = 0; j < nextPath.Count - 2; j++)
                {
                    double angle1 = DPoint2D.AngleRadians(nextPath[j].P1, nextPath[j].P2, nextPath[j+1].P2);
                    double angle2 = DPoint2D.AngleRadians(nextPath[j+1].P1, nextPath[j+1].P2, nextPath[j+2].P2);
                    // AngleRadians is compared with both π/4 and 2π−π/4, so it is treated as a
                    // full-turn angle. Near 0 and near 2π are sharp turns in opposite senses.
                    if ((angle1 < Math.PI/4 && angle2 > Math.PI*2 - Math.PI/4) || (angle1 > Math.PI * 2 - Math.PI / 4 && angle2 < Math.PI / 4))
                    {
                        // After the merge, the new line at j is tested again with its new
                        // neighbours in the same pass, and the do-while repeats until nothing
                        // changes.
                        DLine2D joinedLine = new DLine2D(nextPath[j].P1, nextPath[j + 1].P2);
                        nextPath.RemoveAt(j);
                        nextPath.RemoveAt(j);
                        nextPath.Insert(j, joinedLine);
                        foundShortenPathCue = true;
                    }
                }
            } while (foundShortenPathCue);
        }

        /// <summary>
        /// Closes gaps between consecutive lines without moving back toward the base path. Each gap
        /// is bridged to the first later end point that lies at least as far from the full path as
        /// the gap's start.
        /// </summary>
        private static void ShortenPath(List<DLine2D> nextPath, IList<DSegment2D> full)
        {
            for (int j = 0; j < nextPath.Count - 1; j++)
            {
                if (nextPath[j].P2 != nextPath[j + 1].P1)
                {
                    // maxDist is how far the end of line j lies from the full path. Joining only
                    // to points at least that far away keeps the offset from shrinking.
                    double maxDist = Methods.MinDistance2D(full, nextPath[j].P2);
                    bool found = false;
                    for (int k = j + 1; k < nextPath.Count; k++)
                    {
                        // Lines before the matching one are discarded. Line j is stretched to the
                        // point found, so the path stays connected.
                        if (Methods.MinDistance2D(full, nextPath[k].P1) >= maxDist)
                        {
                            nextPath[j].P2 = nextPath[k].P1;
                            if (k > j + 1) nextPath.RemoveRange(j + 1, k - j - 1);
                            found = true;
                            break;
                        }
                        if (Methods.MinDistance2D(full, nextPath[k].P2) >= maxDist)
                        {
                            nextPath[j].P2 = nextPath[k].P2;
                            // When only the end of line k qualifies, line k collapses to a point
                            // at that end, because line j now reaches there directly.
                            nextPath[k].P1 = nextPath[k].P2;
                            if (k > j + 1) nextPath.RemoveRange(j + 1, k - j - 1);
                            found = true;
                            break;
                        }
                    }
                    // If no later point is far enough away, the rest of the path is dropped after
                    // line j.
                    if (found == false)
                    {
                        nextPath.RemoveRange(j + 1, nextPath.Count - j - 1);
                    }
                }
            }


        }

        /// <summary>
        /// Calculates connection of interior of path and exterior of path
        /// </summary>
        private static List<DLine2D> CalculateConnecting(IList<DLine2D> shortlyCutedbaseHoleRoute, double cutLength, double angle, bool clockwise,bool startClockwise)
        {
            // When the two winding flags differ, the route is walked the other way and the angle
            // negated. This keeps the offset on the same side as CalculateMakeLineNoSE's choice of
            // normal.
            if (clockwise != startClockwise)
            {
                DSegment2D.Swap(shortlyCutedbaseHoleRoute);
                angle = -angle;
            }
            List<DLine2D> nextPath = new List<DLine2D>();
            double lengthStart = 0;
            double step = Math.Tan(angle);
            double rToPodeliti = Math.Abs(step * Methods.Length2D(shortlyCutedbaseHoleRoute[0]));
            nextPath.Add(CalculateMakeLineNoSE(shortlyCutedbaseHoleRoute[0], lengthStart, rToPodeliti, cutLength, angle, clockwise, startClockwise));
            // Further lines are added only until the accumulated offset reaches cutLength. The
            // line that reaches it is built as the final, angled exit.
            if (rToPodeliti < cutLength)
            {
                for (int i = 1; i < shortlyCutedbaseHoleRoute.Count; i++)
                {
                    lengthStart = rToPodeliti;
                    rToPodeliti += Math.Abs(step * Methods.Length2D(shortlyCutedbaseHoleRoute[i]));
                    nextPath.Add(CalculateMakeLineNoSE(shortlyCutedbaseHoleRoute[i], lengthStart, rToPodeliti, cutLength, angle, clockwise, startClockwise));
                    // Each new line is joined to the previous one before the next is built,
                    // because the join looks at the last two lines in nextPath.
                    ShortenPath(shortlyCutedbaseHoleRoute, nextPath, i);

                    if (rToPodeliti >= cutLength) break;
                }
            }
            return nextPath;
        }

        /// <summary>
        /// Joins the last two connecting lines at the base corner at index i. First the lines are
        /// trimmed to their single intersection. Then, where possible, a pair of bridging steps is
        /// inserted between them, following the previous and next base directions.
        /// </summary>
        private static void ShortenPath(IList<DLine2D> shortlyCutedbaseHoleRoute, List<DLine2D> nextPath, int i)
        {
            // When IntersectForceSinglePoint returns a point, both lines end and start there, so
            // the connecting path has no gap or overlap at the corner.
            DPoint2D cross = Intersection.IntersectForceSinglePoint(nextPath[nextPath.Count - 2], nextPath[nextPath.Count - 1]);
            if (cross != null)
            {
                nextPath[nextPath.Count - 2].P2 = cross;
                nextPath[nextPath.Count - 1].P1 = cross;
            }

            // distance is the current sideways offset at this corner, measured from the base
            // vertex to the start of the newest line. It sets the length of both bridging steps.
            double distance = DPoint2D.Distance(shortlyCutedbaseHoleRoute[i].P1, nextPath[nextPath.Count - 1].P1);
            Vector2D direction = nextPath[nextPath.Count - 2].P2.ToVector2D();
            Vector2D directionPrevios = shortlyCutedbaseHoleRoute[i - 1].Displacement;
            Vector2D directionPreviosNormalized = directionPrevios.Normalized();

            // The outgoing step continues from the end of the previous line along the previous
            // base direction. The incoming step arrives at the newest line along the next base
            // direction.
            DLine2D stepLine = new DLine2D(nextPath[nextPath.Count - 2].P2, new DPoint2D(direction.Plus(directionPreviosNormalized.Times(distance))));
            DLine2D stepLine2 = stepLine;
            Vector2D directionNext = shortlyCutedbaseHoleRoute[i].Displacement;
            Vector2D directionNextNormalized = directionNext.Normalized();

            Vector2D prevousPoint = nextPath[nextPath.Count - 1].P1.ToVector2D();
            DLine2D stepLine3 = new DLine2D(new DPoint2D(prevousPoint.Minus(directionNextNormalized.Normalized().Times(distance))), nextPath[nextPath.Count - 1].P1);


            // If the two steps cross, both are cut at the crossing and inserted before the newest
            // line, giving a clean two-line bridge.
            cross = Intersection.IntersectForceSinglePoint(stepLine2, stepLine3);
            if (cross != null)
            {
                stepLine2.P2 = cross;
                stepLine3.P1 = cross;
                nextPath.Insert(nextPath.Count - 1, stepLine2);
                nextPath.Insert(nextPath.Count - 1, stepLine3);
                return;
            }

            // When they do not cross, each step's end points are measured by their perpendicular
            // distance from the other step's line, to see whether the steps head toward each
            // other.
            Vector2D point1 = stepLine2.Displacement.Normalized();
            Vector2D point0 = stepLine3.P1.ToVector2D();
            Vector2D delta0 = point0.Minus(stepLine2.P1.ToVector2D());
            Vector2D projVect0 = delta0.Minus(point1.Times(point1.Dot(delta0)));
            double distance0 = projVect0.Length;

            point0 = stepLine3.P2.ToVector2D();
            delta0 = point0.Minus(stepLine2.P1.ToVector2D());
            projVect0 = delta0.Minus(point1.Times(point1.Dot(delta0)));
            double distance1 = projVect0.Length;

            // If stepLine3 gets closer to stepLine2's line toward its end, or stepLine2 moves away
            // from stepLine3's line, no bridge is added and the lines stay joined as trimmed
            // above.
            if (distance1 < distance0) return;


            point1 = stepLine3.Displacement.Normalized();
            point0 = stepLine2.P1.ToVector2D();
            delta0 = point0.Minus(stepLine3.P1.ToVector2D());
            projVect0 = delta0.Minus(point1.Times(point1.Dot(delta0)));
            distance0 = projVect0.Length;

            point0 = stepLine2.P2.ToVector2D();
            delta0 = point0.Minus(stepLine3.P1.ToVector2D());
            projVect0 = delta0.Minus(point1.Times(point1.Dot(delta0)));
            distance1 = projVect0.Length;

            if (distance1 > distance0) return;
            // The bridge is three lines: the outgoing step, a straight link between the two steps,
            // and the incoming step, all placed before the newest line.
            nextPath.Insert(nextPath.Count - 1, stepLine2);
            nextPath.Insert(nextPath.Count - 1, new DLine2D(stepLine2.P2, stepLine3.P1));
            nextPath.Insert(nextPath.Count - 1, stepLine3);
        }

        /// <summary>
        /// Calculate one segment connection from interior to exterior
        /// </summary>
        private static DLine2D CalculateMakeLineNoSE(DLine2D line, double lengthStart, double lengthEnd, double cutLength, double angle, bool clockwise, bool startClockwise)
        {
            // Offsets one base line sideways, starting lengthStart away at P1. The end lies
            // lengthEnd away at P2, or, for the last line, follows an exit ray tilted by angle.
            Vector2D direction = line.Displacement;
            Vector2D normalized = direction.Normalized();
            Vector2D normal;
            // Matching winding flags choose the +90° normal, and differing flags the −90° normal,
            // which puts the offset on the same side CalculateConnecting expects.
            if (clockwise == startClockwise)
            {
                normal = normalized.Rotate90();
            }
            else
            {
                normal = normalized.RotateNeg90();
            }

            // The line that pushes the offset past cutLength becomes the exit. It leaves at angle
            // to the base direction, long enough to rise by lengthEnd − lengthStart.
            if (lengthEnd > cutLength)
            {
                //Last segment
                Vector2D temp1 = line.P1.ToVector2D();
                Vector2D pointStart2 = temp1.Plus(normal.Times(lengthStart));
                double steepDirection = Math.Abs(Math.Sin(angle));
                // For shallow angles (|sin| < 0.5, below 30°) the length is the rise divided by
                // |tan|. For steeper angles it is the rise divided by |sin|. A rise of 2 at 20°
                // gives about 5.49; at 45° it gives about 2.83.
                if (steepDirection < 0.5)
                {
                    return new DLine2D(new DPoint2D(pointStart2),
                                       new DPoint2D(pointStart2.Plus(new Vector2D(line.Displacement.Direction + angle).Times((lengthEnd - lengthStart) / Math.Abs(Math.Tan(angle))))));
                }
                double lastLength = (lengthEnd - lengthStart) / steepDirection;

                return new DLine2D(new DPoint2D(pointStart2), new DPoint2D(pointStart2.Plus(new Vector2D(line.Displacement.Direction + angle).Times(lastLength))));
            }
            else
            {
                // Between cuts, the offset line links the two offset end points, so the distance
                // from the base grows linearly along it.
                Vector2D temp = line.P1.ToVector2D();
                Vector2D pointStart = temp.Plus(normal.Times(lengthStart));
                return new DLine2D(new DPoint2D(pointStart), new DPoint2D(line.P2.ToVector2D().Plus(normal.Times(lengthEnd))));
            }
        }

        /// <summary>
        /// Splits crossing segments at their intersection and removes the loops formed between them.
        /// </summary>
        private static void RemoveLoops(List<DLine2D> nextPath)
        {
            // Repeats until no pair of non-adjacent lines crosses inside either line. Each pass
            // splits at one crossing and then starts over, because the indices shift.
            bool split;
            do
            {
                split = false;
                for (int i = 0; i < nextPath.Count - 1 && !split; i++)
                {
                    for (int k = i + 1; k < nextPath.Count; k++)
                    {
                        // Lines already joined end to start are skipped, because their shared
                        // point would count as a crossing.
                        if (nextPath[i].P2 == nextPath[k].P1) continue;
                        IList<DPoint2D> intersect = Intersections.Intersect(nextPath[i], nextPath[k]);
                        if (intersect == null || intersect.Count == 0) continue;

                        DPoint2D cross = null;
                        if (intersect.Count == 1)
                        {
                            cross = intersect[0];
                        }
                        else
                        {
                            // With several intersection points, the first one that is not an end
                            // point of both lines is taken as the place to split.
                            foreach (DPoint2D point in intersect)
                            {
                                if ((point != nextPath[k].P1 && point != nextPath[k].P2) || (point != nextPath[i].P1 && point != nextPath[i].P2))
                                {
                                    cross = point;
                                    break;
                                }
                            }
                        }
                        if (cross == null) continue;

                        // Line k is split first because it lies after i, so inserting there leaves
                        // index i unchanged for the second split.
                        if (cross != nextPath[k].P1 && cross != nextPath[k].P2)
                        {
                            split = true;
                            DLine2D first = new DLine2D(nextPath[k].P1, cross);
                            DLine2D second = new DLine2D(cross, nextPath[k].P2);
                            nextPath.RemoveAt(k);
                            nextPath.Insert(k, second);
                            nextPath.Insert(k, first);
                        }
                        if (cross != nextPath[i].P1 && cross != nextPath[i].P2)
                        {
                            split = true;
                            DLine2D first = new DLine2D(nextPath[i].P1, cross);
                            DLine2D second = new DLine2D(cross, nextPath[i].P2);
                            nextPath.RemoveAt(i);
                            nextPath.Insert(i, second);
                            nextPath.Insert(i, first);
                        }
                        if (split) break;
                    }
                }
            } while (split);

            // Drops interior lines that are not linked both ways: each kept line needs an earlier
            // line ending where it starts and a later line starting where it ends. This repeats
            // until nothing changes, and the first and last lines are never removed.
            bool removed;
            do
            {
                removed = false;
                for (int i = nextPath.Count - 2; i >= 1 && !removed; i--)
                {
                    bool connected = false;
                    for (int k = i + 1; k < nextPath.Count; k++)
                    {
                        if (nextPath[i].P2 == nextPath[k].P1)
                        {
                            connected = true;
                            break;
                        }
                    }
                    if (connected)
                    {
                        connected = false;
                        for (int k = i - 1; k >= 0; k--)
                        {
                            if (nextPath[k].P2 == nextPath[i].P1)
                            {
                                connected = true;
                                break;
                            }
                        }
                    }
                    if (!connected)
                    {
                        nextPath.RemoveAt(i);
                        removed = true;
                    }
                }
            } while (removed);

            // For each line, the furthest later line that ends at the same point is found.
            // Everything between them is cut, which removes a loop returning to that point.
            for (int i = 0; i < nextPath.Count - 2; i++)
            {
                for (int k = nextPath.Count - 2; k >= i + 1; k--)
                {
                    if (nextPath[i].P2 == nextPath[k].P2)
                    {
                        nextPath.RemoveRange(i + 1, k - i);
                        break;
                    }
                }
            }
        }

    }
}
