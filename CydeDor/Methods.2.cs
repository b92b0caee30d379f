using System;
using System.Collections.Generic;
using System.Linq;

namespace CydeDor
{
    /// <summary>
    /// Static methods
    /// </summary>
    public static class Methods
    {

        /// <summary>
        /// split a segment into two at the point nearest to a given point
        /// </summary>
        /// <param name="original">The segment to split</param>
        /// <param name="point">The point to split at</param>
        /// <param name="part1">side before point</param>
        /// <param name="part2">side after point</param>
        /// <param name="tolerance">split is not performed if the point is within tolerance of the original</param>
        public static void Split(DSegment2D original, DPoint3D point, out DSegment2D part1, out DSegment2D part2, double tolerance)
        {
            if (original == null)
                throw new ArgumentNullException("original");
            if (point == null)
                throw new ArgumentNullException("point");

            // When the split point is within tolerance of an endpoint, no split is made and one
            // part is null. Callers must handle a null part1 or part2.
            if (original.P1.IsWithinDistance(new DPoint2D(point.X, point.Y), tolerance))
            {
                part1 = null;
                part2 = original;
                return;
            }
            else if (original.P2.IsWithinDistance(new DPoint2D(point.X, point.Y), tolerance))
            {
                part1 = original;
                part2 = null;
                return;
            }

            if (typeof(DLine2D).IsInstanceOfType(original))
            {
                // The split point's Z is kept, so the two line halves can have a height at the
                // split that differs from the original's interpolation.
                part1 = new DLine3D(original.P13D, point);
                part2 = new DLine3D(point, original.P23D);
            }
            else if (typeof(DArc2D).IsInstanceOfType(original))
            {
                DArc2D originalArc = (DArc2D)original;
                DPoint2D center = originalArc.Centre;
                // Both halves keep the original direction and centre. Both use Z1, so any height
                // change along the original arc is lost.
                bool counterclock = originalArc.IncludedAngleInDegrees > 0;
                DPoint2D newPoint = new DPoint2D(point.X, point.Y);
                part1 = new DArc3D(center, originalArc.P1, newPoint, counterclock, originalArc.Z1);
                part2 = new DArc3D(center, newPoint, originalArc.P2, counterclock, originalArc.Z1);
            }
            else
                throw new ArgumentException("original must be either a DLine2D or a DArc2D", "original");
        }

        /// <summary>
        /// Returns the distance between a DArc and a DPoint
        /// </summary>
        public static double MinDistance2D(DArc2D arc, DPoint2D point)
        {
            if (arc == null)
                throw new ArgumentNullException("arc");
            if (point == null)
                throw new ArgumentNullException("point");

            // A zero bulge is a straight arc, so line projection is used. The arc centre would not
            // be defined.
            if (arc.Bulge == 0)
            {
                Vector2D v1 = arc.P1.ToVector2D();
                Vector2D v2 = arc.P2.ToVector2D();
                Vector2D vpoint = point.ToVector2D();

                Vector2D seg1 = v2.Minus(v1);

                Vector2D seg1norm = seg1.Normalized();
                Vector2D toStart = vpoint.Minus(v1);

                double alongVector1 = seg1norm.Dot(toStart);
                // Past the start end, the nearest point is the endpoint itself. Past the far end
                // it is the other endpoint, and otherwise it is the perpendicular foot.
                if (alongVector1 <= 0)
                    return toStart.Length; // the nearest point is v1

                Vector2D tofinish = vpoint.Minus(v2);
                double alongVector2 = seg1norm.Dot(tofinish);
                if (alongVector2 >= 0)
                    return tofinish.Length; // the nearest point is v2

                Vector2D proj = seg1norm.Times(alongVector1);
                Vector2D perp = vpoint.Minus(v1);
                Vector2D offset = perp.Minus(proj);

                return offset.Length;
            }
            // From here on, arc.Bulge != 0
            DPoint2D center = arc.Centre;

            Vector2D vcenter = center.ToVector2D();
            Vector2D vpoint2 = point.ToVector2D();
            // A point at the centre is the same distance from every point of the arc. It is tested
            // first because Atan2 gives no direction for a zero vector.
            if (center == point)
                return arc.Radius;
            Vector2D pointToCenter = vpoint2.Minus(vcenter);

            double angle = Math.Atan2(pointToCenter.Y, pointToCenter.X);

            // When the point's direction from the centre falls within the sweep, the nearest point
            // is on the arc's radial line. Otherwise it is one of the endpoints.
            if (arc.IsWithinAngle(angle))
            {
                return Math.Abs(pointToCenter.Length - arc.Radius);
            }

            Vector2D toP1 = vpoint2.Minus(arc.P1.ToVector2D());
            Vector2D toP2 = vpoint2.Minus(arc.P2.ToVector2D());

            return Math.Min(toP1.Length, toP2.Length);
        }

        /// <summary>
        /// Returns the distance between a DArc and a DPoint
        /// </summary>
        public static double MinDistance3D(DArc2D arc, DPoint3D point)
        {
            if (arc == null)
                throw new ArgumentNullException("arc");
            if (point == null)
                throw new ArgumentNullException("point");

            if (arc.Bulge == 0)
            {
                Vector3D v1 = arc.P13D.ToVector3D();
                Vector3D v2 = arc.P23D.ToVector3D();
                Vector3D vpoint = point.ToVector3D();

                Vector3D seg1 = v2.Minus(v1);

                Vector3D seg1norm = seg1.Normalized();
                Vector3D toStart = vpoint.Minus(v1);

                double alongVector1 = seg1norm.Dot(toStart);
                if (alongVector1 <= 0)
                    return toStart.Length; // the nearest point is v1

                Vector3D tofinish = vpoint.Minus(v2);
                double alongVector2 = seg1norm.Dot(tofinish);
                if (alongVector2 >= 0)
                    return tofinish.Length; // the nearest point is v2

                Vector3D proj = seg1norm.Times(alongVector1);
                Vector3D perp = vpoint.Minus(v1);
                Vector3D offset = perp.Minus(proj);

                return offset.Length;
            }
            // From here on, arc.Bulge != 0
            DPoint3D center = new DPoint3D(arc.Centre, (arc.Z1 + arc.Z2) / 2);

            Vector3D vcenter = center.ToVector3D();
            Vector3D vpoint2 = point.ToVector3D();
            if (center == point)
                return arc.Radius;
            Vector3D pointToCenter = vpoint2.Minus(vcenter);

            // Angle containment ignores Z: it is tested on the XY projection of the direction from
            // the centre.
            double angle = Math.Atan2(pointToCenter.Y, pointToCenter.X);

            if (arc.IsWithinAngle(angle))
            {
                return Math.Abs(pointToCenter.Length - arc.Radius);
            }

            Vector3D toP1 = vpoint2.Minus(new Vector3D(arc.P1.X, arc.P1.Y, arc.Z1));
            Vector3D toP2 = vpoint2.Minus(new Vector3D(arc.P2.X, arc.P2.Y, arc.Z2));

            return Math.Min(toP1.Length, toP2.Length);
        }

        /// <summary>
        /// Returns the distance between a DLine and a DPoint
        /// </summary>
        public static double MinDistance2D(DLine2D line, DPoint2D point)
        {
            if (line == null)
                throw new ArgumentNullException("line");
            if (point == null)
                throw new ArgumentNullException("point");

            Vector2D v1 = line.P1.ToVector2D();
            Vector2D v2 = line.P2.ToVector2D();
            Vector2D vpoint = point.ToVector2D();

            Vector2D seg1 = v2.Minus(v1);

            Vector2D seg1norm = seg1.Normalized();
            Vector2D toStart = vpoint.Minus(v1);

            double alongVector1 = seg1norm.Dot(toStart);
            if (alongVector1 <= 0)
                return toStart.Length; // the nearest point is v1

            Vector2D tofinish = vpoint.Minus(v2);
            double alongVector2 = seg1norm.Dot(tofinish);
            if (alongVector2 >= 0)
                return tofinish.Length; // the nearest point is v2

            Vector2D proj = seg1norm.Times(alongVector1);
            Vector2D perp = vpoint.Minus(v1);
            Vector2D offset = perp.Minus(proj);

            return offset.Length;
        }

        /// <summary>
        /// Returns the distance between a DLine and a DPoint
        /// </summary>
        public static double MinDistance3D(DLine2D line, DPoint3D point)
        {
            if (line == null)
                throw new ArgumentNullException("line");
            if (point == null)
                throw new ArgumentNullException("point");

            Vector3D v1 = line.P13D.ToVector3D();
            Vector3D v2 = line.P23D.ToVector3D();
            Vector3D vpoint = point.ToVector3D();

            Vector3D seg1 = v2.Minus(v1);

            Vector3D seg1norm = seg1.Normalized();
            Vector3D toStart = vpoint.Minus(v1);

            double alongVector1 = seg1norm.Dot(toStart);
            if (alongVector1 <= 0)
                return toStart.Length; // the nearest point is v1

            Vector3D tofinish = vpoint.Minus(v2);
            double alongVector2 = seg1norm.Dot(tofinish);
            if (alongVector2 >= 0)
                return tofinish.Length; // the nearest point is v2

            Vector3D proj = seg1norm.Times(alongVector1);
            Vector3D perp = vpoint.Minus(v1);
            Vector3D offset = perp.Minus(proj);

            return offset.Length;
        }

        /// <summary>
        /// compute the distance from line1 to line2
        /// </summary>
        public static double MinDistance2D(DLine2D line1, DLine2D line2)
        {
            if (line1 == null)
                throw new ArgumentNullException("line1");
            if (line2 == null)
                throw new ArgumentNullException("line2");
            // Lines that cross are at distance 0. Lines that do not cross are always closest at
            // one of the four endpoints.
            if (Intersections.Intersect(line1, line2) != null)
                return 0;
            return Math.Min(
                Math.Min(MinDistance2D(line1, line2.P1), MinDistance2D(line1, line2.P2)),
                Math.Min(MinDistance2D(line2, line1.P1), MinDistance2D(line2, line1.P2)));
        }

        /// <summary>
        /// Get distance from one arc to another
        /// </summary>
        public static double MinDistance2D(DArc2D arc1, DArc2D arc2)
        {
            // Unlike the other overloads, this one does not check for null.
            if (Intersections.Intersect(arc1, arc2).Count > 0)
                return 0;
            double dist = double.PositiveInfinity;
            DPoint2D center1 = arc1.Centre;
            DPoint2D center2 = arc2.Centre;

            if (center1 != center2)
            {
                // Closest and farthest points between two circles lie on the line through their
                // centres. These points are used only where they fall within each arc's sweep.
                Vector2D angleVector = center1.ToVector2D().Minus(center2.ToVector2D()).Normalized();
                double angle = Math.Atan2(angleVector.Y, angleVector.X);
                List<DPoint2D> points1 = new List<DPoint2D>();
                double r1 = arc1.Radius;
                if (arc1.IsWithinAngle(angle))
                {
                    points1.Add(new DPoint2D(center1.X + r1 * angleVector.X, center1.Y + r1 * angleVector.Y));
                }
                double alternateAngle = angle + Math.PI;
                if (arc1.IsWithinAngle(alternateAngle))
                {
                    points1.Add(new DPoint2D(center1.X - r1 * angleVector.X, center1.Y - r1 * angleVector.Y));
                }
                if (points1.Count > 0)
                {
                    List<DPoint2D> points2 = new List<DPoint2D>();
                    double r2 = arc2.Radius;
                    if (arc2.IsWithinAngle(angle))
                    {
                        points2.Add(new DPoint2D(center2.X + r2 * angleVector.X, center2.Y + r2 * angleVector.Y));
                    }
                    if (arc2.IsWithinAngle(alternateAngle))
                    {
                        points2.Add(new DPoint2D(center2.X - r2 * angleVector.X, center2.Y - r2 * angleVector.Y));
                    }
                    if (points2.Count > 0)
                    {
                        foreach (DPoint2D point1 in points1)
                        {
                            foreach (DPoint2D point2 in points2)
                            {
                                dist = Math.Min(dist, DPoint2D.Distance(point1, point2));
                            }
                        }
                    }
                }
            }

            // Endpoint-to-arc distances cover cases where the centre-line points fall outside the
            // sweeps.
            return Math.Min(dist, Math.Min(
                 Math.Min(MinDistance2D(arc1, arc2.P1), MinDistance2D(arc1, arc2.P2)),
                 Math.Min(MinDistance2D(arc2, arc1.P1), MinDistance2D(arc2, arc1.P2))));
        }

        /// <summary>
        /// Get distance from one arc to a line
        /// </summary>
        public static double MinDistance2D(DArc2D arc, DLine2D line)
        {
            if (line == null)
                throw new ArgumentNullException("line");
            if (arc == null)
                throw new ArgumentNullException("arc");
            // A zero-length line has no direction, so it is treated as a point.
            if (line.P2 == line.P1)
                return MinDistance2D(arc, line.P1);// degenerate line
            if (Intersections.Intersect(arc, line).Count > 0)
                return 0;

            double distance = Math.Min(Math.Min(MinDistance2D(line, arc.P1), MinDistance2D(line, arc.P2)),
                                       Math.Min(MinDistance2D(arc, line.P1), MinDistance2D(arc, line.P2)));

            // calculate the perpendicular to the line toward the arc center
            Vector2D lineDisplacement = line.Displacement;
            // The arc point nearest or farthest from an infinite line lies along the line's normal
            // from the centre. Both normal directions are tried, when within the sweep.
            Vector2D perp = lineDisplacement.Rotate90().Normalized();
            perp = perp.Times(arc.Radius);
            double perpAngle = perp.Direction;
            DPoint2D arcCenter = arc.Centre;
            if (arc.IsWithinAngle(perpAngle))
                distance = Math.Min(distance,
                    MinDistance2D(line, new DPoint2D(arcCenter.X + perp.X, arcCenter.Y + perp.Y)));
            perpAngle += Math.PI;
            if (arc.IsWithinAngle(perpAngle))
                distance = Math.Min(distance,
                    MinDistance2D(line, new DPoint2D(arcCenter.X - perp.X, arcCenter.Y - perp.Y)));
            return distance;
        }

        /// <summary>
        /// Get the distance from a DSegment to a DPoint
        /// </summary>
        public static double MinDistance2D(DSegment2D segment, DPoint2D point)
        {
            if (segment is DLine2D)
                return MinDistance2D((DLine2D)segment, point);
            else if (segment is DArc2D)
                return MinDistance2D((DArc2D)segment, point);
            else
                throw new InvalidCastException();
        }

        /// <summary>
        /// Get the distance from a DSegment to another DSegment
        /// </summary>
        public static double MinDistance2D(DSegment2D segment1, DSegment2D segment2)
        {
            // Anything that is not a DLine2D is cast to DArc2D, so other subclasses throw
            // InvalidCastException.
            if (segment1 is DLine2D)
            {
                if (segment2 is DLine2D)
                    return MinDistance2D((DLine2D)segment1, (DLine2D)segment2);
                else
                    return MinDistance2D((DArc2D)segment2, (DLine2D)segment1);
            }
            else if (segment2 is DLine2D)
            {
                return MinDistance2D((DArc2D)segment1, (DLine2D)segment2);
            }
            else
            {
                return MinDistance2D((DArc2D)segment1, (DArc2D)segment2);
            }
        }

        /// <summary>
        /// Gives 0 when the boxes overlap on both axes. Otherwise it gives the straight-line gap
        /// between their nearest corners or edges.
        /// </summary>
        public static double MinDistance2D(Bounds bounds1, Bounds bounds2)
        {
            if (bounds1 == null)
                throw new ArgumentNullException("bounds1");
            if (bounds2 == null)
                throw new ArgumentNullException("bounds2");
            double dx = 0;
            double dy = 0;
            if (bounds1.XMin > bounds2.XMax)
                dx = bounds1.XMin - bounds2.XMax;
            else if (bounds2.XMin > bounds1.XMax)
                dx = bounds2.XMin - bounds1.XMax;
            if (bounds1.YMin > bounds2.YMax)
                dy = bounds1.YMin - bounds2.YMax;
            else if (bounds2.YMin > bounds1.YMax)
                dy = bounds2.YMin - bounds1.YMax;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public static double MinDistance2D(Bounds bounds, DPoint2D point)
        {
            if (bounds == null)
                throw new ArgumentNullException("bounds");
            if (point == null)
                throw new ArgumentNullException("point");
            double dx = 0;
            double dy = 0;
            if (point.X > bounds.XMax)
                dx = point.X - bounds.XMax;
            else if (bounds.XMin > point.X)
                dx = bounds.XMin - point.X;
            if (point.Y > bounds.YMax)
                dy = point.Y - bounds.YMax;
            else if (bounds.YMin > point.Y)
                dy = bounds.YMin - point.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Find the minimim distance between segment and segments
        /// </summary>
        /// <param name="segments">A list of segments representing a path</param>
        /// <param name="segment">A segment</param>
        /// <returns>the shortest distance from segment to any part of the path</returns>
        public static double MinDistance2D(IEnumerable<DSegment2D> segments, DSegment2D segment)
        {
            double dist = double.PositiveInfinity;
            Bounds boundsOfSegment = segment.Bounds;
            foreach (DSegment2D s in segments)
            {
                Bounds sBounds = s.Bounds;
                // The box gap is a lower bound for the true distance, so a segment whose box is
                // already no closer than the best distance is skipped.
                if (MinDistance2D(boundsOfSegment, sBounds) < dist)
                    dist = Math.Min(dist, MinDistance2D(segment, s));
            }
            return dist;
        }

        /// <summary>
        /// Get distance from one set of segments to another
        /// </summary>
        /// <param name="segments1">A collection of segments representing a path</param>
        /// <param name="segments2">Another collection of segments representing a path</param>
        /// <returns>Minimum distance from any part of segments1 to any part of segments2</returns>
        public static double MinDistance2D(IEnumerable<DSegment2D> segments1, IEnumerable<DSegment2D> segments2)
        {
            double dist = double.PositiveInfinity;
            foreach (DSegment2D s in segments2)
            {
                dist = Math.Min(dist, MinDistance2D(segments1, s));
            }
            return dist;
        }

        /// <summary>
        /// Find the minimim distance between any path component and a point
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="point">The test point</param>
        /// <returns>The nearest distance from the point to the path</returns>
        public static double MinDistance2D(IEnumerable<DSegment2D> path, DPoint2D point)
        {
            double dist = double.PositiveInfinity;
            foreach (DSegment2D m in path)
            {
                Bounds mBounds = m.Bounds;
                // Pruning on the box gap as a lower bound. The result is unchanged, and fewer
                // exact distances are computed.
                if (MinDistance2D(mBounds, point) >= dist)
                    continue;
                dist = Math.Min(dist, MinDistance2D(m, point));
            }
            return dist;
        }

        /// <summary>
        /// Find the minimim distance between any path component and a point
        /// </summary>
        /// <param name="path">The path of 3D points that must each have constant Z, where the points are wrapped around</param>
        /// <param name="point">The test point</param>
        /// <returns>The nearest distance from the point to the path</returns>
        public static double MinDistance2D(IList<Vector3D> path, Vector3D point)
        {
            List<DSegment2D> segments = new List<DSegment2D>();
            // The last point is joined to the first, so the polygon is treated as closed. An empty
            // list throws here.
            Vector3D last = path[path.Count - 1];
            foreach (Vector3D p in path)
            {
                segments.Add(new DLine3D(last, p));
                last = p;
            }
            return MinDistance2D(segments, new DPoint2D(point.ToVector2D()));
        }

        /// <summary>
        /// Return the nearest point on the segment from the given point
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="x">x coordinate of the label point in World coordinates</param>
        /// <param name="y">y coordinate of the label point in World coordinates</param>
        /// <param name="distance">The distance to the segment</param>
        /// <param name="positionOnSegment">The position on the segment of the nearest point</param>
        /// <returns>The nearest point</returns>
        public static DPoint2D FindNearestPoint2D(DSegment2D segment, double x, double y, out double distance, out double positionOnSegment)
        {
            return FindNearestPoint2D(segment, new DPoint2D(x, y), out distance, out positionOnSegment);
        }

        /// <summary>
        /// Return the nearest point on this segment from the given point
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="point">The reference point</param>
        /// <param name="distance">The distance to the segment</param>
        /// <param name="positionOnSegment">The position on the segment of the nearest point</param>
        /// <returns>The nearest point</returns>
        public static DPoint2D FindNearestPoint2D(DSegment2D segment, DPoint2D point, out double distance, out double positionOnSegment)
        {
            if (segment is DLine2D)
            {
                Pair<DPoint2D, double> dp = Intersections.NearestPoint2D((DLine2D)segment, point, out positionOnSegment);
                distance = dp.Value2;
                return dp.Value1;
            }
            else
            {
                Pair<DPoint2D, double> dp = Intersections.NearestPoint2D((DArc2D)segment, point, out positionOnSegment);
                distance = dp.Value2;
                return dp.Value1;
            }
        }

        /// <summary>
        /// Return the nearest point on this segment from the given point
        /// </summary>
        /// <param name="segment">The DLine3D</param>
        /// <param name="point">The reference point</param>
        /// <param name="distance">The distance to the segment</param>
        /// <param name="positionOnSegment">The position on the segment of the nearest point</param>
        /// <returns>The nearest point</returns>
        public static DPoint3D FindNearestPoint3D(DLine3D segment, DPoint3D point, out double distance, out double positionOnSegment)
        {
            Pair<DPoint3D, double> dp = Intersections.NearestPoint3D(segment, point, out positionOnSegment);
            distance = dp.Value2;
            return dp.Value1;
        }

        /// <summary>
        /// find the nearest point on a path to a point on the X-Y plane
        /// </summary>
        /// <param name="path">The path to test</param>
        /// <param name="point">The reference point (with Z discounted)</param>
        /// <param name="segmentIndex">The index of the nearest segment</param>
        /// <param name="positionOnSegment">The position along that segment of the nearest point on the path</param>
        /// <returns>The nearest point on the path</returns>
        public static DPoint2D FindNearestPoint2D(IList<DSegment2D> path, DPoint2D point, out int segmentIndex, out double positionOnSegment)
        {
            DSegment2D bestSegment = null;
            segmentIndex = 0;
            int testIndex = 0;
            double bestDistance = 0;
            DPoint2D bestPoint = null;
            positionOnSegment = 0;
            foreach (DSegment2D mseg in path)
            {
                double posOnSeg;
                double dist;
                DPoint2D p = FindNearestPoint2D(mseg, point, out dist, out posOnSeg);
                // Ties keep the earlier segment. An empty path returns null with segmentIndex 0.
                if (bestSegment == null || dist < bestDistance)
                {
                    bestSegment = mseg;
                    bestDistance = dist;
                    bestPoint = p;
                    segmentIndex = testIndex;
                    positionOnSegment = posOnSeg;
                }
                ++testIndex;
            }
            return bestPoint;
        }

        /// <summary>
        /// find the nearest point on a path to a point on the X-Y plane within a given range
        /// </summary>
        /// <param name="path">The path to test</param>
        /// <param name="startIndex">The index of the starting segment of the allowable range</param>
        /// <param name="startPosition">The position on the starting segment of the allowable range</param>
        /// <param name="endIndex">The index of the ending segment of the allowable range</param>
        /// <param name="endPosition">The position on the ending segment of the allowable range</param>
        /// <param name="point">The reference point (with Z discounted)</param>
        /// <param name="segmentIndex">The index of the nearest segment</param>
        /// <param name="positionOnSegment">The position along that segment of the nearest point on the path</param>
        /// <returns>The nearest point on the path</returns>
        public static DPoint2D FindNearestPoint2DWithinRange(IList<DSegment2D> path, int startIndex, double startPosition,
            int endIndex, double endPosition, DPoint2D point, out int segmentIndex, out double positionOnSegment)
        {
            double dist, posOnSeg;
            // When the range starts and ends on the same segment in order, only that trimmed piece
            // is searched. Otherwise the range wraps forward through the closed path.
            if (startIndex == endIndex && startPosition <= endPosition)
            {
                // The out arguments are in the other order here: posOnSeg receives the distance
                // and dist receives the position. The position is then shifted by startPosition
                // because the piece starts there.
                DPoint2D result = FindNearestPoint2D(GetRemainderAfter2D(GetUntil2D(path[startIndex], endPosition), startPosition), point, out posOnSeg, out dist);
                segmentIndex = startIndex;
                positionOnSegment = dist + startPosition;
                return result;
            }
            double dsofar;
            DPoint2D resultSoFar = FindNearestPoint2D(GetRemainderAfter2D(path[startIndex], startPosition), point, out dsofar, out posOnSeg);
            segmentIndex = startIndex;
            // Positions found on the trimmed start piece are shifted back to the full segment by
            // adding startPosition. Positions on the end piece need no shift, since it starts at
            // 0.
            positionOnSegment = posOnSeg + startPosition;
            if (++startIndex == path.Count) startIndex = 0;
            while (startIndex != endIndex)
            {
                double distTry, posOnSegTry;
                DPoint2D resultTry = FindNearestPoint2D(path[startIndex], point, out distTry, out posOnSegTry);
                if (distTry < dsofar)
                {
                    dsofar = distTry;
                    resultSoFar = resultTry;
                    segmentIndex = startIndex;
                    positionOnSegment = posOnSegTry;
                }
                if (++startIndex == path.Count)
                    startIndex = 0;
            }
            double distEnd, posOnSegEnd;
            DPoint2D resultEnd = FindNearestPoint2D(GetUntil2D(path[endIndex], endPosition), point, out distEnd, out posOnSegEnd);
            if (distEnd < dsofar)
            {
                dsofar = distEnd;
                resultSoFar = resultEnd;
                segmentIndex = endIndex;
                positionOnSegment = posOnSegEnd;
            }
            return resultSoFar;
        }

        /// <summary>
        /// Determine whether an angle sweep includes an angle
        /// </summary>
        /// <param name="start">The start angle</param>
        /// <param name="included">The included angle</param>
        /// <param name="angle">The angle to check</param>
        public static bool IsWithinAngle(double start, double included, double angle)
        {
            const double twopi = 2 * Math.PI;
            // A clockwise sweep is negative. The angle is moved into (start - 2pi, start] and must
            // not go below start + included.
            if (included < 0)
            {
                while (angle > start)
                    angle -= twopi;
                while (angle <= start - twopi)
                    angle += twopi;
                return angle >= start + included;
            }
            else
            {
                while (angle < start) angle += twopi;
                while (angle >= start + twopi) angle -= twopi;
                return angle <= start + included;
            }
        }

        /// <summary>
        /// Determine how far a point can be moved in a given direction before it intrudes on a given segment
        /// </summary>
        /// <param name="point">The point to move</param>
        /// <param name="direction">The direction to move it</param>
        /// <param name="segment">The segment which limits the movement</param>
        /// <param name="minGap">The minimum gap between the point and the segment</param>
        /// <returns>The maximum distance the point can be moved before intruding on the segment by more than minGap</returns>
        public static double HowFarCanIMoveIn2DDirection(DPoint2D point, Vector2D direction, DSegment2D segment, double minGap)
        {
            List<object> segments = new List<object>();
            // The keep-out zone is the segment grown by minGap: circles at both ends plus two
            // parallel copies for a line or two concentric arcs. Rays are cast against each piece.
            var bounds = new DCircle2D(segment.P1, minGap).Bounds;
            segments.Add(new DCircle2D(segment.P1, minGap));
            bounds = bounds.Combine(new DCircle2D(segment.P2, minGap).Bounds);
            segments.Add(new DCircle2D(segment.P2, minGap));
            if (segment.P1 != segment.P2)
            {
                if (segment is DLine2D)
                {
                    DLine2D line = segment as DLine2D;
                    Vector2D ldelta = line.Displacement;
                    Vector2D miner = ldelta.Rotate90().Normalized().Times(minGap); // neg 90 or 90 doesn't matter
                    DPoint2D lp1 = new DPoint2D(line.P1.ToVector2D().Plus(miner));
                    DPoint2D lp2 = new DPoint2D(line.P2.ToVector2D().Plus(miner));
                    segments.Add(new DLine2D(lp1, lp2));
                    lp1 = new DPoint2D(line.P1.ToVector2D().Minus(miner));
                    lp2 = new DPoint2D(line.P2.ToVector2D().Minus(miner));
                    segments.Add(new DLine2D(lp1, lp2));
                }
                else
                {
                    DArc2D arc = (DArc2D)segment;
                    double r = arc.Radius;
                    DPoint2D c = arc.Centre;
                    double a1 = arc.StartAngleInRadians;
                    double a2 = arc.IncludedAngleInRadians;
                    DArc2D aplus = new DArc2D(c, r + minGap, a1, a2);
                    bounds = bounds.Combine(aplus.Bounds);
                    segments.Add(aplus);
                    // The inner arc exists only while minGap is below the radius, otherwise its
                    // radius would be zero or negative.
                    if (minGap < r)
                    {
                        DArc2D aminus = new DArc2D(c, r - minGap, a1, a2);
                        segments.Add(aminus);
                    }
                }
            }
            Vector2D p = point.ToVector2D();
            // The farthest corner of the grown bounds sets the ray length, long enough that any
            // hit is found. Infinity means there is no hit in this direction.
            double dmax = p.Minus(new Vector2D(bounds.XMin, bounds.YMin)).Length;
            dmax = Math.Max(dmax, p.Minus(new Vector2D(bounds.XMin, bounds.YMax)).Length);
            dmax = Math.Max(dmax, p.Minus(new Vector2D(bounds.XMax, bounds.YMax)).Length);
            dmax = Math.Max(dmax, p.Minus(new Vector2D(bounds.XMax, bounds.YMin)).Length);
            DLine2D pline = new DLine2D(point, new DPoint2D(p.Plus(direction.Normalized().Times(dmax))));
            List<DPoint2D> collisions = new List<DPoint2D>();
            foreach (object o in segments)
            {
                DCircle2D dcirc = o as DCircle2D;
                if (null != dcirc)
                {
                    collisions.AddRange(Intersections.Intersect(dcirc, pline));
                }
                else
                {
                    DSegment2D dseg = (DSegment2D)o;
                    collisions.AddRange(Intersections.Intersect(dseg, pline));
                }
            }
            double dist = double.PositiveInfinity;
            foreach (DPoint2D col in collisions)
            {
                dist = Math.Min(dist, p.Minus(col.ToVector2D()).Length);
            }
            return dist;
        }

        /// <summary>
        /// Determine how far a point can move to the left before it intrudes on a given segment
        /// </summary>
        /// <param name="point">The point to move</param>
        /// <param name="segment">The segment which limits the movement</param>
        /// <param name="minGap">The minimum gap between the point and the segment</param>
        /// <returns>The maximum distance the point can be moved before intruding on the segment by more than minGap</returns>
        public static double HowFarCanIMoveLeft(DPoint2D point, DSegment2D segment, double minGap)
        {
            Bounds bounds = segment.Bounds;
            // Quick reject: a point left of the grown box, or above or below it, cannot hit
            // anything while moving left.
            if (point.X < (bounds.XMin - minGap) || point.Y > bounds.YMax + minGap || point.Y < bounds.YMin - minGap)
                return double.PositiveInfinity; // there can be no collision
            List<object> segments = new List<object>();
            // From here the bounds are rebuilt from the grown shapes, replacing the plain segment
            // bounds.
            bounds = new DCircle2D(segment.P1, minGap).Bounds;
            segments.Add(new DCircle2D(segment.P1, minGap));
            bounds = bounds.Combine(new DCircle2D(segment.P2, minGap).Bounds);
            segments.Add(new DCircle2D(segment.P2, minGap));
            if (segment.P1 != segment.P2)
            {
                if (segment is DLine2D)
                {
                    DLine2D line = segment as DLine2D;
                    Vector2D ldelta = line.Displacement;
                    Vector2D miner = ldelta.Rotate90().Normalized().Times(minGap); // neg 90 or 90 doesn't matter
                    DPoint2D lp1 = new DPoint2D(line.P1.ToVector2D().Plus(miner));
                    DPoint2D lp2 = new DPoint2D(line.P2.ToVector2D().Plus(miner));
                    segments.Add(new DLine2D(lp1, lp2));
                    lp1 = new DPoint2D(line.P1.ToVector2D().Minus(miner));
                    lp2 = new DPoint2D(line.P2.ToVector2D().Minus(miner));
                    segments.Add(new DLine2D(lp1, lp2));
                }
                else
                {
                    DArc2D arc = (DArc2D)segment;
                    double r = arc.Radius;
                    DPoint2D c = arc.Centre;
                    double a1 = arc.StartAngleInRadians;
                    double a2 = arc.IncludedAngleInRadians;
                    DArc2D aplus = new DArc2D(c, r + minGap, a1, a2);
                    bounds = bounds.Combine(aplus.Bounds);
                    segments.Add(aplus);
                    if (minGap < r)
                    {
                        DArc2D aminus = new DArc2D(c, r - minGap, a1, a2);
                        segments.Add(aminus);
                    }
                }
            }
            Vector2D p = point.ToVector2D();
            double dmax = p.Minus(new Vector2D(bounds.XMin, bounds.YMin)).Length;
            dmax = Math.Max(dmax, p.Minus(new Vector2D(bounds.XMin, bounds.YMax)).Length);
            dmax = Math.Max(dmax, p.Minus(new Vector2D(bounds.XMax, bounds.YMax)).Length);
            dmax = Math.Max(dmax, p.Minus(new Vector2D(bounds.XMax, bounds.YMin)).Length);
            DLine2D pline = new DLine2D(point, new DPoint2D(point.X - dmax, point.Y));
            List<DPoint2D> collisions = new List<DPoint2D>();
            foreach (object o in segments)
            {
                DCircle2D dcirc = o as DCircle2D;
                if (null != dcirc)
                {
                    collisions.AddRange(Intersections.Intersect(dcirc, pline));
                }
                else
                {
                    DSegment2D dseg = (DSegment2D)o;
                    collisions.AddRange(Intersections.Intersect(dseg, pline));
                }
            }
            double dist = double.PositiveInfinity;
            foreach (DPoint2D col in collisions)
            {
                dist = Math.Min(dist, p.Minus(col.ToVector2D()).Length);
            }
            return dist;
        }

        /// <summary>
        /// Determine how far a segment can be moved in a given direction before intruding on a given segment
        /// </summary>
        /// <param name="movingSegment">The segment to move</param>
        /// <param name="direction">The direction to move it in</param>
        /// <param name="segment">The segment that limits the movement</param>
        /// <param name="minGap">The minimum gap between the moving segment and the limiting segment</param>
        /// <returns>The maximum distance possible</returns>
        public static double HowFarCanIMoveIn2DDirection(DSegment2D movingSegment, Vector2D direction, DSegment2D segment, double minGap)
        {
            direction = direction.Normalized();
            Vector2D oppDir = direction.Times(-1);
            double dist = HowFarCanIMoveIn2DDirection(movingSegment.P1, direction, segment, minGap);
            dist = Math.Min(dist, HowFarCanIMoveIn2DDirection(movingSegment.P2, direction, segment, minGap));
            // Moving a segment one way is the same as moving the other segment's endpoints the
            // opposite way. Both endpoint sets are tested, but interior-to-interior contact needs
            // the checks below.
            dist = Math.Min(dist, HowFarCanIMoveIn2DDirection(segment.P1, oppDir, movingSegment, minGap));
            dist = Math.Min(dist, HowFarCanIMoveIn2DDirection(segment.P2, oppDir, movingSegment, minGap));
            bool swap = false;
            DLine2D minedLine = null;
            Vector2D minedDir = new Vector2D();
            DArc2D minedArc = movingSegment as DArc2D;
            if (null != minedArc)
            {
                DArc2D minerArc = segment as DArc2D;
                if (null != minerArc)
                {
                    DCircle2D c1 = new DCircle2D(minedArc.Centre, minedArc.Radius);
                    DCircle2D c2 = new DCircle2D(minerArc.Centre, minerArc.Radius);
                    double maxDistance = c1.Centre.ToVector2D().Minus(c2.Centre.ToVector2D()).Length + c2.Radius;
                    Vector2D c1Centre = c1.Centre.ToVector2D();
                    DLine2D searchLine = new DLine2D(c1.Centre, new DPoint2D(c1Centre.Plus(direction.Normalized().Times(maxDistance))));
                    // Two arcs touch, without gap, when their centres are r1 + r2 apart. The
                    // moving centre's ray is intersected with that circle. minGap is not used in
                    // this case.
                    IList<DPoint2D> centreIntersections = Intersections.Intersect(new DCircle2D(c2.Centre, c1.Radius + c2.Radius), searchLine);
                    foreach (DPoint2D pt in centreIntersections)
                    {
                        Vector2D pvec = pt.ToVector2D();
                        Vector2D p2toArc = c2.Centre.ToVector2D().Minus(pvec);
                        // A contact only counts if the contact direction falls inside the moving
                        // arc's sweep. The other arc's sweep is not checked.
                        if (minedArc.IsWithinAngle(Math.Atan2(p2toArc.Y, p2toArc.X)))
                            dist = Math.Min(dist, pvec.Minus(c1Centre).Length);
                    }
                }
                else
                {
                    swap = true;
                    minedLine = segment as DLine2D;
                    minedDir = oppDir;
                }
            }
            else
            {
                minedArc = segment as DArc2D;
                if (null != minedArc)
                {
                    swap = true;
                    minedLine = movingSegment as DLine2D;
                    minedDir = direction;
                }
            }
            if (swap)
            {
                DCircle2D minedCircle = new DCircle2D(minedArc.Centre, minedArc.Radius);
                Vector2D ldir = minedLine.Displacement;
                Vector2D z = ldir.Normalized();
                Vector2D perp = z.Rotate90();
                Vector2D vmax = perp.Times(minedCircle.Radius);
                Vector2D cradial = minedCircle.Centre.ToVector2D();
                Vector2D c1 = cradial.Plus(vmax);
                Vector2D c2 = cradial.Minus(vmax);
                double angle = Math.Atan2(vmax.Y, vmax.X);
                double maxDistance;
                // When no limit has been found yet, the search length is the diagonal of the
                // combined bounds.
                if (double.IsPositiveInfinity(dist))
                {
                    Bounds mb = minedLine.Bounds.Combine(minedArc.Bounds);
                    double ymax = mb.YMax - mb.YMin;
                    double xmax = mb.XMax - mb.XMin;
                    maxDistance = Math.Sqrt(ymax * ymax + xmax * xmax);
                }
                else
                    maxDistance = dist;
                // The arc points tangent to the line direction, at the centre ± the line normal
                // times the radius, are where an arc first meets a line moving against it.
                if (minedArc.IsWithinAngle(angle))
                {
                    DLine2D pl1 = new DLine2D(new DPoint2D(c1), new DPoint2D(c1.Minus(minedDir.Times(maxDistance))));
                    DPoint2D l1 = Intersections.Intersect(pl1, minedLine);
                    if (null != l1)
                        dist = Math.Min(dist, l1.ToVector2D().Minus(c1).Length);
                }
                if (minedArc.IsWithinAngle(angle + Math.PI))
                {
                    DLine2D pl2 = new DLine2D(new DPoint2D(c2), new DPoint2D(c2.Minus(minedDir.Times(maxDistance))));
                    DPoint2D l2 = Intersections.Intersect(pl2, minedLine);
                    if (null != l2)
                        dist = Math.Min(dist, l2.ToVector2D().Minus(c2).Length);
                }
            }
            return dist;
        }

        /// <summary>
        /// Find the total length of a segment in the X-Y plane
        /// </summary>
        /// <param name="segment">The segment to measure</param>
        /// <returns>The length in the X-Y plane</returns>
        public static double Length2D(DSegment2D segment)
        {
            if (segment == null)
                throw new ArgumentNullException("segment");
            DArc2D asArc = segment as DArc2D;
            if (null != asArc)
            {
                double ia = asArc.IncludedAngleInRadians;
                // For an arc, chord length divided by Sgn(ia/2) gives the arc length. This assumes
                // MathExtention.Sgn is the sin(x)/x style ratio of chord to arc. For a semicircle
                // of radius 1: chord 2, Sgn(pi/2) = 2/pi, length pi.
                return DPoint2D.Distance(segment.P1, segment.P2) / RalbeTec.MathExtention.Sgn(ia / 2);
            }
            else
                return ((DLine2D)segment).Displacement.Length;
        }

        /// <summary>
        /// Find the total length of a path in the X-Y plane
        /// </summary>
        /// <param name="path">The path</param>
        /// <returns>The sum of the length of the segments in the path</returns>
        public static double Length2D(IEnumerable<DSegment2D> path)
        {
            double len = 0.0;
            foreach (DSegment2D segment in path)
            {
                len += Length2D(segment);
            }
            return len;
        }

        /// <summary>
        /// Find the total length of a segment
        /// </summary>
        /// <param name="segment">The segment to measure</param>
        /// <returns>The length</returns>
        public static double Length3D(DSegment2D segment)
        {
            if (segment == null)
                throw new ArgumentNullException("segment");
            DArc2D asArc = segment as DArc2D;
            if (null != asArc)
            {
                double ia = asArc.IncludedAngleInRadians;
                // Same chord-over-Sgn ratio as the 2D length, applied to the 3D endpoint distance.
                // The height change is therefore scaled as if it were spread along the arc.
                return DPoint3D.Distance(segment.P13D, segment.P23D) / RalbeTec.MathExtention.Sgn(ia / 2);
            }
            else
                return ((DLine2D)segment).Displacement3D.Length;
        }

        /// <summary>
        /// Find the total length of a path
        /// </summary>
        /// <param name="path">The path</param>
        /// <returns>The sum of the lengths of the segments in the path</returns>
        public static double Length3D(IEnumerable<DSegment2D> path)
        {
            double len = 0.0;
            foreach (DSegment2D segment in path)
            {
                len += Length3D(segment);
            }
            return len;
        }

        /// <summary>
        /// Compute a parallel segment at an offset
        /// </summary>
        /// <param name="segment">The base segment</param>
        /// <param name="displacement">The distance</param>
        /// <returns>The parallel segment, or null if a parallel segment does not exist</returns>
        public static DSegment2D Parallel(DSegment2D segment, double displacement)
        {
            if (segment is DLine2D)
            {
                DLine2D line = (DLine2D)segment;
                double dx = line.P2.X - line.P1.X;
                double dy = line.P2.Y - line.P1.Y;
                double d = Math.Sqrt(dx * dx + dy * dy);
                double dd = displacement / d;

                // The line is shifted by the left-hand normal (-dy, dx) scaled to the
                // displacement. A zero-length line divides by zero.
                double dx1 = -dy * dd;
                double dy1 = dx * dd;

                return new DLine2D(line.P1.X + dx1, line.P1.Y + dy1, line.P2.X + dx1, line.P2.Y + dy1);
            }
            else // arc2
            {
                DArc2D arc = (DArc2D)segment;
                double r = arc.Radius;
                double a2 = arc.IncludedAngleInRadians;
                // The offset side is kept consistent with lines: for counterclockwise arcs the
                // sign is flipped, so positive moves inward. Clockwise arcs take the displacement
                // as is.
                if (a2 > 0)
                {
                    // For a counterclockwise arc a positive displacement shrinks the radius. An
                    // offset at or beyond the radius has no parallel arc, so null is returned.
                    if (displacement >= r) return null;
                    displacement = -displacement;
                }
                return new DArc2D(arc.Centre, arc.Radius + displacement,
                     arc.StartAngleInRadians, a2);
            }
        }

        /// <summary>
        /// Compute a DArc as a set of lines within a tolerance
        /// </summary>
        /// <param name="arc">The DArc</param>
        /// <param name="maxError">The maximum error (deviation)</param>
        /// <param name="maxAngleRadians">The largest segment angle allowed</param>
        public static IList<DLine2D> ToLines(DArc2D arc, double maxError, double maxAngleRadians)
        {
            List<DLine2D> result;
            // Bulge times chord is twice the sagitta, so this is a conservative check that the arc
            // stays within maxError of its chord. In that case a single chord line is enough.
            if (Math.Abs(arc.Bulge) * DPoint2D.Distance(arc.P1, arc.P2) < maxError)
            {
                result = new List<DLine2D>
                {
                    new DLine2D(arc.P1, arc.P2)
                };
                return result;
            }
            double maxRadians;
            double radius = arc.Radius;
            // When the radius is no larger than the tolerance, the acos argument would be 0 or
            // negative, so only the angle cap applies.
            if (arc.Radius > maxError)
            {
                // A chord with half-angle a deviates from the arc by r(1 - cos a). Solving r(1 -
                // cos a) = maxError gives the largest step. For r = 10 and maxError = 0.1 the step
                // is 2*acos(0.99), about 0.283 rad.
                maxRadians = 2 * Math.Acos((radius - maxError) / radius);
                if (maxRadians > maxAngleRadians)
                    maxRadians = maxAngleRadians;
            }
            else
                maxRadians = maxAngleRadians;
            double arcAngle = arc.IncludedAngleInRadians;
            // The step takes the arc's direction, so the loop below walks clockwise arcs with
            // negative steps.
            if (arcAngle < 0)
                maxRadians = -maxRadians;
            List<DPoint2D> pts = new List<DPoint2D>();
            pts.Add(arc.P1);
            double endAngle = arc.EndAngleInRadians;
            Vector2D center = arc.Centre.ToVector2D();
            arcAngle -= maxRadians;
            // The loop continues while the remaining angle keeps the same sign as the step. The
            // last partial piece is closed by adding P2 exactly, which avoids a rounding gap at
            // the end.
            for (; maxRadians < 0 == arcAngle < 0; arcAngle -= maxRadians)
            {
                // Each point sits at endAngle minus the remaining angle, so the points advance
                // from the start angle toward the end.
                pts.Add(new DPoint2D(center.Plus(new Vector2D(endAngle - arcAngle).Times(radius))));
            }
            pts.Add(arc.P2);
            List<DLine2D> lineSegs = new List<DLine2D>();
            for (int i = 0; i < pts.Count - 1; i++)
            {
                lineSegs.Add(new DLine2D(pts[i], pts[i + 1]));
            }
            return lineSegs;
        }

        /// <summary>
        /// Compute a path of segments as a path of lines within a tolerance
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="maxError">The maximum error (deviation)</param>
        /// <param name="maxAngleRadians">The largest segment angle allowed</param>
        public static IList<DLine2D> ToLines(IList<DSegment2D> path, double maxError, double maxAngleRadians)
        {
            List<DLine2D> path2 = new List<DLine2D>();
            foreach (DSegment2D seg in path)
            {
                if (seg is DLine2D)
                {
                    path2.Add((DLine2D)DSegment2D.Duplicate(seg));
                    continue;
                }
                DArc2D arc = seg as DArc2D;
                if (arc == null)
                    throw new ArgumentException("Path only supports DArcs and Lines at the moment; found a " + seg.GetType().Name, "path");
                foreach (DLine2D l in ToLines(arc, maxError, maxAngleRadians))
                {
                    path2.Add(l);
                }
            }
            return path2;
        }

        /// <summary>
        /// Force a counterclockwise path.
        /// If the path is closed and clockwise, swap it into counterclockwise
        /// </summary>
        public static void ForcePathCounterClockWise(IList<DSegment2D> path)
        {
            if (!IsPathCounterClockWise(path))
                DSegment2D.Swap(path);
        }

        /// <summary>
        /// Determine whether a closed path is counterclockwise
        /// </summary>
        /// <param name="path">The path</param>
        /// <returns>True iff the path is closed and counterclockwise</returns>
        public static bool IsPathCounterClockWise(IList<DSegment2D> path)
        {
            // With fewer than three segments the path is reported as counterclockwise, so
            // ForcePathCounterClockWise never swaps it.
            if (path.Count < 3) return true;
            // This sign test relies on the signed area: a positive area means counterclockwise. A
            // zero area counts as clockwise.
            return IsCounterClockWise2(path) > 0;
        }

        /// <summary>
        /// Return a point somewhere along a segment
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="lengthAlongSegment">The distance along the segment</param>
        /// <returns>The selected point</returns>
        public static DPoint3D GetPoint3D(DSegment2D segment, double lengthAlongSegment)
        {
            // Positions outside 0..length are clamped to the endpoints, so overshoot never
            // extrapolates.
            if (lengthAlongSegment >= Length3D(segment))
                return segment.P23D;
            if (lengthAlongSegment <= 0)
                return segment.P13D;
            DArc2D arc = segment as DArc2D;
            if (arc != null && arc.Bulge != 0)
            {
                // The 3D length was already computed in the clamp check above, and it is the same
                // value used here for height.
                double totalLength = Length3D(arc);
                DPoint2D center = arc.Centre;
                double radius = arc.Radius;
                // Arc length over radius gives the angle swept from P1. A negative bulge
                // (clockwise) rotates the other way.
                double angle = lengthAlongSegment / radius;
                if (arc.Bulge < 0)
                    angle = -angle;
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                double iCos = RalbeTec.MathExtention.OneMinusCos(angle);
                DPoint2D p = arc.P1;
                // P1 is rotated about the centre by that angle: R·p + (I - R)·c, where iCos is 1 -
                // cos. The height is interpolated linearly by 3D length.
                return new DPoint3D(
                    cos * p.X - sin * p.Y + iCos * center.X + sin * center.Y,
                    sin * p.X + cos * p.Y - sin * center.X + iCos * center.Y,
                    arc.Z1 + (lengthAlongSegment / totalLength) * (arc.Z2 - arc.Z1));
            }
            else
            {
                DSegment2D hold = segment;
                return hold.P13D + new DPoint3D(((hold.P23D - hold.P13D).ToVector3D().Normalized()).Times(lengthAlongSegment));
            }
        }

        /// <summary>
        /// Return a point somewhere along a path
        /// </summary>
        /// <param name="segments">The path</param>
        /// <param name="distance">The distance along the path</param>
        /// <returns>The selected point</returns>
        public static DPoint3D GetPoint3D(IList<DSegment2D> segments, double distance)
        {
            int dummy1;
            double dummy2;
            return GetPoint3D(segments, distance, out dummy1, out dummy2);
        }

        /// <summary>
        /// Return a point somewhere along a path
        /// </summary>
        /// <param name="segments">The path</param>
        /// <param name="distance">The distance along the path</param>
        /// <param name="segmentNumber">The index of the segment the point lies within</param>
        /// <param name="distanceAlongSegment">The position along that segment of the point</param>
        /// <returns>The selected point</returns>
        public static DPoint3D GetPoint3D(IList<DSegment2D> segments, double distance, out int segmentNumber, out double distanceAlongSegment)
        {
            segmentNumber = 0;
            distanceAlongSegment = 0.0;
            if (segments == null)
                return null;
            // A positive distance does not need the list to be non-empty, but zero or a negative
            // distance indexes segments[0] and so needs at least one segment.
            if (distance <= 0.0)
                return segments[0].P13D;
            double left = distance;
            DSegment2D lastseg = null;
            for (segmentNumber = 0; segmentNumber < segments.Count; ++segmentNumber)
            {
                double d = Length3D(segments[segmentNumber]);
                // An exact match returns the segment end, not the start of the next segment. On a
                // joined path these are the same point.
                if (d == left)
                {
                    distanceAlongSegment = d;
                    return segments[segmentNumber].P23D;
                }
                else if (d < left)
                    left -= d;
                else
                {
                    distanceAlongSegment = left;
                    return GetPoint3D(segments[segmentNumber], left);
                }
                lastseg = segments[segmentNumber];
            }
            // A distance past the end of the path returns the last end point. An empty list
            // returns null.
            if (lastseg != null)
                return lastseg.P23D;
            return null;
        }

        /// <summary>
        /// Return a point somewhere along a segment
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="lengthAlongSegment">The distance along the segment</param>
        /// <returns>The selected point</returns>
        public static DPoint2D GetPoint2D(DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment >= Length2D(segment))
                return segment.P2;
            if (lengthAlongSegment <= 0)
                return segment.P1;
            DArc2D arc = segment as DArc2D;
            if (arc != null && arc.Bulge != 0)
            {
                DPoint2D center = arc.Centre;
                double radius = arc.Radius;
                double angle = lengthAlongSegment / radius;
                if (arc.Bulge < 0)
                    angle = -angle;
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                double iCos = RalbeTec.MathExtention.OneMinusCos(angle);
                DPoint2D p = arc.P1;
                return new DPoint2D(
                    cos * p.X - sin * p.Y + iCos * center.X + sin * center.Y,
                    sin * p.X + cos * p.Y - sin * center.X + iCos * center.Y);
            }
            else
            {
                DSegment2D hold = segment;
                return hold.P1 + new DPoint2D(((hold.P2 - hold.P1).ToVector2D().Normalized()).Times(lengthAlongSegment));
            }
        }

        /// <summary>
        /// Return a point somewhere along a path
        /// </summary>
        /// <param name="segments">The path</param>
        /// <param name="distance">The distance along the path</param>
        /// <returns>The selected point</returns>
        public static DPoint2D GetPoint2D(IEnumerable<DSegment2D> segments, double distance)
        {
            if (segments == null)
                return null;
            // The foreach only returns the first start point. For an empty sequence it falls
            // through, and the main loop then returns null.
            if (distance <= 0.0)
                foreach (DSegment2D hold in segments)
                {
                    return hold.P1;
                }
            double left = distance;
            DSegment2D lastseg = null;
            foreach (DSegment2D seg in segments)
            {
                double len = Length2D(seg);
                if (len == left)
                    return seg.P2;
                if (len < left)
                    left -= len;
                else
                    return GetPoint2D(seg, left);
                lastseg = seg;
            }
            if (lastseg != null)
                return lastseg.P2;
            return null;
        }

        /// <summary>
        /// Return a point on a path at a specified distance away from the point of a given distance on the path
        /// </summary>
        /// <param name="segments">The path</param>
        /// <param name="startIndex">The index of the starting path component</param>
        /// <param name="startDisplacement">The distance from the start of the path component the start position is</param>
        /// <param name="inputLength">The distanca along the path to go</param>
        /// <param name="endIndex">The index of the segment the end point of the input is</param>
        /// <param name="endDisplacement">The distance from the start of the path component the end point is</param>
        /// <returns>The point along the path at the specified distance from the starting point</returns>
        public static DPoint2D GetNextPoint2D(IList<DSegment2D> segments, int startIndex, double startDisplacement, double inputLength,
            out int endIndex, out double endDisplacement)
        {
            // The path is treated as closed. Indices wrap in both directions, so a length longer
            // than the whole path goes round more than once.
            if (inputLength >= 0)
            {
                double length = inputLength;
                endIndex = startIndex;
                DSegment2D seg = segments[startIndex];
                double segLen = Length2D(seg);
                if (length + startDisplacement > segLen)
                {
                    length -= segLen - startDisplacement;
                    if (++endIndex == segments.Count) endIndex = 0;
                    seg = segments[endIndex];
                    segLen = Length2D(seg);
                    // A strict comparison leaves a position equal to the segment length on that
                    // segment, not at 0 on the next one.
                    while (segLen < length)
                    {
                        length -= segLen;
                        if (++endIndex == segments.Count)
                            endIndex = 0;
                        seg = segments[endIndex];
                        segLen = Length2D(seg);
                    }
                    endDisplacement = length;
                }
                else
                {
                    endDisplacement = length + startDisplacement;
                }
            }
            else
            {
                double negLen = -inputLength;
                endIndex = startIndex;
                DSegment2D seg;
                double segLen;
                if (negLen > startDisplacement)
                {
                    negLen -= startDisplacement;
                    if (--endIndex < 0)
                        endIndex = segments.Count - 1;
                    seg = segments[endIndex];
                    segLen = Length2D(seg);
                    while (segLen < negLen)
                    {
                        negLen -= segLen;
                        if (--endIndex < 0)
                            endIndex = segments.Count - 1;
                        seg = segments[endIndex];
                        segLen = Length2D(seg);
                    }
                    // Walking backwards leaves negLen measured from the segment end, so it is
                    // converted back to a distance from the start.
                    endDisplacement = segLen - negLen;
                }
                else
                {
                    endDisplacement = startDisplacement - negLen;
                }
            }
            return GetPoint2D(segments[endIndex], endDisplacement);
        }

        /// <summary>
        /// Return a segment from a point somewhere along a given segment
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="lengthAlongSegment">The distance to the starting point</param>
        /// <returns>The selected remain component</returns>
        /// <remarks>If the lengthAlongSegment is zero, a duplicate of the original segment is returned to avoid creating a degenerate segment</remarks>
        public static DSegment2D GetRemainderAfter2D(DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment <= 0)
                return DSegment2D.Duplicate(segment);
            double length = Length2D(segment);
            if (lengthAlongSegment >= length)
            {
                // Past the end, a zero-length line at P2 is returned and never null, so callers
                // always get a segment.
                return new DLine2D(segment.P2, segment.P2);
            }
            DArc2D arc = segment as DArc2D;
            if (arc != null)
            {
                DPoint2D center = arc.Centre;
                double radius = arc.Radius;
                double angle = lengthAlongSegment / radius;
                if (arc.Bulge < 0)
                    angle = -angle;
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                double iCos = RalbeTec.MathExtention.OneMinusCos(angle);
                DPoint2D p = arc.P1;
                DPoint2D newP1 = new DPoint2D(
                    cos * p.X - sin * p.Y + iCos * center.X + sin * center.Y,
                    sin * p.X + cos * p.Y - sin * center.X + iCos * center.Y);
                // The bulge of what remains comes from its sweep (remaining length over radius),
                // keeping the original direction. The bulge is tan(sweep/4).
                double bulge = arc.Bulge > 0 ? (length - lengthAlongSegment) / radius : -(length - lengthAlongSegment) / radius;
                return new DArc2D(newP1, arc.P2, Math.Tan(bulge / 4));
            }
            else
            {
                DLine2D line = (DLine2D)segment;
                Vector2D n1 = line.Position;
                Vector2D dir = line.Displacement;
                return new DLine2D(new DPoint2D(n1.Plus(dir.Normalized().Times(lengthAlongSegment))), line.P2);
            }
        }

        /// <summary>
        /// Return the path components after a given length along a path.
        /// </summary>
        /// <param name="segments">The path</param>
        /// <param name="lengthAlongSegment">The length along the path at which to start</param>
        /// <returns>The portion of the path after the given length</returns>
        public static IList<DSegment2D> GetRemainderAfter2D(IList<DSegment2D> segments, double lengthAlongSegment)
        {
            List<DSegment2D> newPath = new List<DSegment2D>();
            double left = lengthAlongSegment;
            for (int i = 0; i < segments.Count; i++)
            {
                DSegment2D seg = segments[i];
                double len = Length2D(seg);
                if (len < left)
                {
                    left -= len;
                    continue;
                }
                // A cut exactly at a segment boundary drops that whole segment rather than adding
                // a zero-length remainder.
                if (len == left)
                {
                    for (int j = i + 1; j < segments.Count; j++)
                    {
                        newPath.Add(DSegment2D.Duplicate(segments[j]));
                    }
                    break;
                }
                newPath.Add(GetRemainderAfter2D(seg, left));
                for (int j = i + 1; j < segments.Count; j++)
                {
                    newPath.Add(DSegment2D.Duplicate(segments[j]));
                }
                break;
            }
            return newPath;
        }

        /// <summary>
        /// Returns a segment from the beginning of a segment for a given length along the segment.
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="lengthAlongSegment">The length along the segment of the ending point</param>
        /// <returns>The smaller component</returns>
        public static DSegment2D GetUntil2D(DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment <= 0)
                return new DLine2D(segment.P1, segment.P1);
            if (lengthAlongSegment >= Length2D(segment))
                return DSegment2D.Duplicate(segment);
            DArc2D arc = segment as DArc2D;
            if (arc != null)
            {
                DPoint2D center = arc.Centre;
                double radius = arc.Radius;
                double angle = lengthAlongSegment / radius;
                if (arc.Bulge < 0)
                    angle = -angle;
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                double iCos = RalbeTec.MathExtention.OneMinusCos(angle);
                DPoint2D p1 = arc.P1;
                DPoint2D newP1 = new DPoint2D(
                    cos * p1.X - sin * p1.Y + iCos * center.X + sin * center.Y,
                    sin * p1.X + cos * p1.Y - sin * center.X + iCos * center.Y);
                // Here the angle is already signed by direction, so tan(angle/4) gives the bulge
                // of the first part directly.
                return new DArc2D(p1, newP1, Math.Tan(angle / 4));
            }
            else
            {
                DLine2D line = (DLine2D)segment;
                DPoint2D n1 = line.P1;
                // Position is used as the start point vector, and the new end lies
                // lengthAlongSegment along the unit direction.
                Vector2D dir = line.Position;
                DPoint2D newP2 = new DPoint2D(dir.Plus(line.Displacement.Normalized().Times(lengthAlongSegment)));
                return new DLine2D(n1, newP2);
            }
        }

        /// <summary>
        /// Returns the part of a path before a specified distance
        /// </summary>
        /// <param name="segments">The path</param>
        /// <param name="distance">The distance along the path</param>
        /// <returns>The selected part of the path</returns>
        public static IList<DSegment2D> GetUntil2D(IEnumerable<DSegment2D> segments, double distance)
        {
            List<DSegment2D> newPath = new List<DSegment2D>();
            double left = distance;
            foreach (DSegment2D seg in segments)
            {
                double len = Length2D(seg);
                // An exact boundary match keeps the whole segment and stops, so no zero-length
                // piece is added.
                if (len == left)
                {
                    newPath.Add(DSegment2D.Duplicate(seg));
                    break;
                }
                if (len < left)
                {
                    newPath.Add(DSegment2D.Duplicate(seg));
                    left -= len;
                    continue;
                }
                else
                {
                    newPath.Add(GetUntil2D(seg, left));
                    break;
                }
            }
            return newPath;
        }

        /// <summary>
        /// Set the height of a segment to a completely flat height
        /// </summary>
        /// <param name="segment">The segment to set the height of</param>
        /// <param name="height">The new height</param>
        /// <returns>Equivalent DArc3D or DLine3D segment</returns>
        public static DSegment2D SetHeight(DSegment2D segment, double height)
        {
            if (segment == null)
                throw new ArgumentNullException("segment");
            DArc2D arc = segment as DArc2D;
            if (null != arc)
                return new DArc3D(arc, height);
            if (!(segment is DLine2D))
                throw new InvalidOperationException();
            return new DLine3D(segment.P1.X, segment.P1.Y, height, segment.P2.X, segment.P2.Y, height);
        }


        /// <summary>
        /// Get the displacement of a point along a segment
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="point">The point</param>
        /// <returns>The position of the point relative to the segment's start</returns>
        public static double DistanceAlongSegment(DSegment2D segment, DPoint2D point)
        {
            if (segment == null)
                throw new ArgumentNullException("segment");
            if (point == null)
                throw new ArgumentNullException("point");
            if (segment is DArc2D)
            {
                DArc2D arc = segment as DArc2D;
                Vector2D v = point.ToVector2D().Minus(arc.Centre.ToVector2D());
                double angle = Math.Atan2(v.Y, v.X);
                // The angle is brought into the arc's sweep direction so the distance is measured
                // the way the arc runs. Points outside the sweep give positions past its length.
                if (arc.IncludedAngleInRadians > 0)
                {
                    while (angle < arc.StartAngleInRadians)
                        angle += 2 * Math.PI;
                    while (angle >= arc.StartAngleInRadians + 2 * Math.PI)
                        angle -= 2 * Math.PI;
                }
                else
                {
                    while (angle > arc.StartAngleInRadians) angle -= 2 * Math.PI;
                    while (angle <= arc.StartAngleInRadians - 2 * Math.PI) angle += 2 * Math.PI;
                }
                angle -= arc.StartAngleInRadians;
                return Math.Abs(angle * arc.Radius);
            }
            if (segment is DLine2D)
            {
                DLine2D line = segment as DLine2D;
                Vector2D dir = line.Displacement;
                Vector2D ndir = dir.Normalized();
                Vector2D p = point.ToVector2D();
                // The signed projection onto the line: negative before P1 and greater than the
                // length past P2.
                return ndir.Dot(p.Minus(line.P1.ToVector2D()));
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Returns the tangent vector of a path at a position along the path, from a side view
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="lengthAlongSegment">The position along the segment</param>
        /// <returns>The vector tangent to the path at the specified position along the path</returns>
        public static Vector2D TangentAt2D(DSegment2D segment, double lengthAlongSegment)
        {
            DArc2D arc = segment as DArc2D;
            // Lines and zero-bulge arcs have one tangent everywhere, from P1 to P2. A zero-length
            // segment normalizes a zero vector.
            if (segment is DLine2D || arc != null && arc.Bulge == 0)
            {
                Vector2D endVector = segment.P2.ToVector2D();
                Vector2D seg1 = endVector.Minus(segment.P1.ToVector2D());
                return seg1.Normalized();
            }
            if (arc == null)
                throw new InvalidOperationException(Resources.ErrorUnrecognizedDSegment2DSubclass);
            DPoint2D p = GetPoint2D(segment, lengthAlongSegment);
            DPoint2D center = arc.Centre;
            Vector2D pv = p.ToVector2D();
            Vector2D pcv = pv.Minus(center.ToVector2D());
            Vector2D n = pcv.Normalized();
            // The tangent of a counterclockwise arc is the radius direction turned left. A
            // clockwise arc turns it right.
            if (arc.IncludedAngleInRadians > 0)
                return n.Rotate90();
            return n.RotateNeg90();
        }

        /// <summary>
        /// Returns the normal vector of a path at a position along the path, from a side view
        /// </summary>
        /// <param name="segment">The segment</param>
        /// <param name="lengthAlongSegment">The position along the segment</param>
        /// <returns>The vector normal to the path at the specified position along the path</returns>
        public static Vector2D NormalAt2D(DSegment2D segment, double lengthAlongSegment)
        {
            // The normal is the tangent turned left, so for a counterclockwise arc it points away
            // from the centre.
            return TangentAt2D(segment, lengthAlongSegment).Rotate90();
        }

        /// <summary>
        /// Create some DLine segments representing a path of points with no height information
        /// </summary>
        /// <param name="path">The points</param>
        /// <returns>The segments</returns>
        public static IList<DSegment2D> ConvertPointsToSegments(IList<DPoint2D> path)
        {
            List<DSegment2D> newPath = new List<DSegment2D>();
            DPoint2D lp = path.Count > 0 ? path[0] : null;
            for (int i = 1; i < path.Count; ++i)
            {
                newPath.Add(new DLine2D(lp, path[i]));
                lp = path[i];
            }
            return newPath;
        }

        /// <summary>
        /// Create some DLine3D segments representing a path of points with height information
        /// </summary>
        /// <param name="path">The points</param>
        /// <returns>The segments</returns>
        public static IList<DSegment2D> ConvertPointsToSegments(IList<DPoint3D> path)
        {
            List<DSegment2D> newPath = new List<DSegment2D>();
            // With one point or none the loop never runs, so an empty list is returned and the
            // null start point is never used.
            DPoint3D lp = path.Count > 0 ? path[0] : null;
            for (int i = 1; i < path.Count; ++i)
            {
                DLine3D line = new DLine3D(lp.X, lp.Y, lp.Z, path[i].X, path[i].Y, path[i].Z);
                newPath.Add(line);
                lp = path[i];
            }
            return newPath;
        }

        /// <summary>
        /// Determine whether a 2D point is inside a closed area
        /// </summary>
        /// <param name="closedArea">The closed (outer) area</param>
        /// <param name="point">The point</param>
        /// <returns>True iff the point is inside the closed area</returns>
        public static bool IsWithin2D(IList<DSegment2D> closedArea, DPoint2D point)
        {
            return IsWithin2D(closedArea, point.X, point.Y);
        }

        /// <summary>
        /// Determine whether a 2D point is inside a closed area
        /// </summary>
        /// <param name="closedArea">The closed (outer) area</param>
        /// <param name="x">The x component of the point</param>
        /// <param name="y">The y component of the point</param>
        /// <returns>True iff the point is inside the closed area</returns>
        public static bool IsWithin2D(IList<DSegment2D> closedArea, double x, double y)
        {
            if (closedArea.Count == 0)
                return false;
            double ang = 0.0;
            // Starting from the last segment's end means a gap between the last and the first
            // segment is also bridged by a straight edge.
            DPoint2D lastP = closedArea[closedArea.Count - 1].P2;
            foreach (DSegment2D seg in closedArea)
            {
                DPoint2D seg1 = seg.P1;
                // Any gap between consecutive segments is bridged with a straight edge, so a path
                // that is not exactly joined still behaves as closed.
                if (seg1 != lastP)
                    ang += DeltaAngle2D(lastP, new DPoint2D(x, y), seg1);
                // Arcs add the angle they sweep as seen from the point, which can be more than 180
                // degrees when the point sits inside the arc's bulge.
                ang += ComputeAngleFromSegment(seg, x, y);
                lastP = seg.P2;
            }
            // The summed winding angle is about ±360 degrees for a point inside and about 0 for a
            // point outside. Splitting at ±180 keeps the test stable against rounding.
            return ang > 180.0 || ang < -180.0;
        }

        /// <summary>
        /// Determine whether a 2D point is inside a closed area
        /// </summary>
        /// <param name="closedArea">The closed (outer) area</param>
        /// <param name="vector">The point</param>
        /// <returns>True iff the point is inside the closed area</returns>
        public static bool IsWithin2D(IList<Vector2D> closedArea, Vector2D vector)
        {
            if (closedArea.Count == 0)
                return false;
            double ang = 0.0;
            Vector2D lastV = closedArea[closedArea.Count - 1];
            foreach (Vector2D seg in closedArea)
            {
                ang += DeltaAngle2D(lastV, vector, seg);
                lastV = seg;
            }
            return ang > 180.0 || ang < -180.0;
        }

        /// <summary>
        /// Determine whether a 2D point, specified in a 3D vector, is inside a closed area
        /// </summary>
        /// <param name="closedArea">The closed (outer) area</param>
        /// <param name="vector">The point</param>
        /// <returns>True iff the point is inside the closed area</returns>
        public static bool IsWithin2D(IList<Vector3D> closedArea, Vector3D vector)
        {
            if (closedArea.Count == 0)
                return false;
            double ang = 0.0;
            Vector3D lastV = closedArea[closedArea.Count - 1];
            foreach (Vector3D seg in closedArea)
            {
                ang += DeltaAngle2D(lastV.ToVector2D(), vector.ToVector2D(), seg.ToVector2D());
                lastV = seg;
            }
            return ang > 180.0 || ang < -180.0;
        }

        /// <summary>
        /// Returns the angle in radians between two points, where the value is 0 &lt;= angle &lt; 2 pi
        /// </summary>
        public static double AngleBetween(DPoint2D Point1, DPoint2D Point2)
        {
            double DeltaX, DeltaY, Angle;
            DeltaX = Point2.X - Point1.X;
            DeltaY = Point2.Y - Point1.Y;
            Angle = 0;
            if (DeltaX == 0)
            {
                if (DeltaY == 0) Angle = 0;
                else if (DeltaY > 0) Angle = Math.PI / 2;
                else Angle = 3 * Math.PI / 2;
            }
            else if (DeltaY == 0)
            {
                if (DeltaX > 0) Angle = 0;
                else Angle = Math.PI;
            }
            else
            {
                // Atan is corrected by quadrant so the result lies in [0, 2pi). For a delta of
                // (-1, -1) the angle is pi/4 + pi = 5pi/4.
                if (DeltaX < 0)
                    Angle = Math.Atan(DeltaY / DeltaX) + Math.PI;
                else if (DeltaY < 0)
                    Angle = Math.Atan(DeltaY / DeltaX) + 2 * Math.PI;
                else Angle = Math.Atan(DeltaY / DeltaX);
            }
            return Angle;
        }

        private static double ComputeAngleFromSegment(DSegment2D seg, double x, double y)
        {
            if (seg is DLine2D)
            {
                // AngleRadians seems to return 0..2pi here, and values above pi are mapped to
                // negative so a line never turns the winding sum the long way.
                double ang = DPoint2D.AngleRadians(seg.P1, new DPoint2D(x, y), seg.P2);
                if (ang > Math.PI)
                    ang = ang - 2 * Math.PI;
                return ang * 180 / Math.PI;
            }
            else if (seg is DArc2D)
            {
                // The arc is copied so that Swap does not change the caller's segment.
                DArc2D arc = new DArc2D((DArc2D)seg);
                // A clockwise arc is swapped so the angle is always measured on a counterclockwise
                // arc. The sign is restored afterwards.
                bool swapped = arc.IncludedAngleInRadians < 0;
                if (swapped)
                    arc.Swap();
                DPoint2D p = new DPoint2D(x, y);
                double internalAngle = DPoint2D.AngleRadians(arc.P1, p, arc.P2);
                // An internal angle above pi is ambiguous: it is either the short way round with
                // the opposite sign, or a true sweep of more than pi. The test below tells these
                // apart.
                if (internalAngle > Math.PI)
                {
                    Vector2D v1 = arc.P1.ToVector2D();
                    Vector2D v2 = arc.P2.ToVector2D();
                    Vector2D vp = new Vector2D(x, y);
                    double bulge = arc.Bulge;
                    Vector2D m = v1.Plus(v2).Divide(2);
                    Vector2D q = v2.Minus(v1).Divide(4).Rotate90();
                    Vector2D vpv2 = vp.Minus(v2);
                    double f = -2.0 * vpv2.Dot(q);
                    // The sign of r shows which side of the arc's circle the point lies on,
                    // relative to the bulge. A positive r selects the short-way reading, so 2 pi
                    // is subtracted.
                    double r = f + bulge * (vp.Dot(vp) - v2.Dot(v2) - 2 * vpv2.Dot(m) - bulge * f);
                    if (r > 0)
                        internalAngle -= 2 * Math.PI;
                }
                if (swapped)
                    internalAngle = -internalAngle;
                return internalAngle * 180 / Math.PI;
            }
            else
                throw new ArgumentException(Resources.ErrorInvalidSegmentSubtype);
        }

        /// <summary>
        /// Compute the angle between two vectors off a central one
        /// </summary>
        /// <param name="lastVector">The first vector</param>
        /// <param name="position">The reference position</param>
        /// <param name="nextVector">The second vector</param>
        /// <returns>angle in degrees, -180 to 180</returns>
        public static double DeltaAngle2D(Vector2D lastVector, Vector2D position, Vector2D nextVector)
        {
            double delta = DPoint2D.AngleRadians(lastVector, position, nextVector);
            // Folds a 0..2pi angle into -pi..pi before converting to degrees. For example 270
            // degrees becomes -90.
            if (delta > Math.PI) delta -= 2 * Math.PI;
            return delta * 180 / Math.PI;
        }

        /// <summary>
        /// Compute the angle between two vectors off a central one
        /// </summary>
        /// <param name="lastVector">The first vector</param>
        /// <param name="position">The reference position</param>
        /// <param name="nextVector">The second vector</param>
        /// <returns>angle in degrees, -180 to 180</returns>
        public static double DeltaAngle2D(DPoint2D lastVector, DPoint2D position, DPoint2D nextVector)
        {
            double delta = DPoint2D.AngleRadians(lastVector, position, nextVector);
            if (delta > Math.PI) delta -= 2 * Math.PI;
            return delta * 180 / Math.PI;
        }

        /// <summary>
        /// Find the distance along a tool path between two points on the tool path
        /// </summary>
        /// <param name="segment1">The segment index of the start</param>
        /// <param name="position1">The position on the segment of the start</param>
        /// <param name="segment2">The segment index of the end</param>
        /// <param name="position2">The position on the segment of the end</param>
        /// <param name="toolPath">The tool dpath</param>
        /// <returns>The distance</returns>
        public static double DistanceBetween(int segment1, double position1, int segment2, double position2, IList<DSegment2D> toolPath)
        {
            // Measuring from the start of segment1 and subtracting position1 gives the distance
            // from the start point. Segments are walked with wraparound until segment2 is reached.
            double d = -position1;
            while (segment1 != segment2)
            {
                d += Length2D(toolPath[segment1]);
                int segnext = segment1 + 1;
                if (segnext == toolPath.Count)
                    segnext = 0;
                segment1 = segnext;
            }
            return d + position2;
        }

        /// <summary>
        /// Extract a section of a path bounded by two points
        /// </summary>
        /// <param name="segment1">Path segment the beginning of the section is (might be just the end of the path segment)</param>
        /// <param name="position1">The position along the path segment that the beginning of the section is (might be just at the end of the path segment)</param>
        /// <param name="segment2">Path segment the end of the section is</param>
        /// <param name="position2">The position along the path segment that the end of the section is</param>
        /// <param name="toolPath">The path</param>
        /// <returns>The portion of the path from the first indicated point to the second</returns>
        public static IList<DSegment2D> GetSection(int segment1, double position1, int segment2, double position2, IList<DSegment2D> toolPath)
        {
            List<DSegment2D> section = new List<DSegment2D>();
            // When start and end are on the same segment with position1 <= position2, only the
            // inner piece is returned, or an empty list if the positions are equal. When position1
            // > position2 on the same segment, the section wraps all the way round the path.
            if (segment1 == segment2)
            {
                if (position1 <= position2)
                {
                    if (position1 != position2)
                        section.Add(GetRemainderAfter2D(GetUntil2D(toolPath[segment2], position2), position1));
                    return section;
                }
            }
            // The start piece is skipped when position1 is at or past the segment end, and the end
            // piece is skipped when position2 is 0. Both checks avoid degenerate segments.
            if (position1 < Length2D(toolPath[segment1])) // avoid zero length segments
                section.Add(GetRemainderAfter2D(toolPath[segment1], position1));
            // Whole segments between the two ends are copied with wraparound, so a section can
            // cross the path's closing point.
            for (int i = segment1 == toolPath.Count - 1 ? 0 : segment1 + 1; i != segment2;
              i = i == toolPath.Count - 1 ? 0 : i + 1)
                section.Add(DSegment2D.Duplicate(toolPath[i]));
            if (position2 > 0) // avoid zero length segments
                section.Add(GetUntil2D(toolPath[segment2], position2));
            return section;
        }

        /// <summary>
        /// Compute the projected area in the X-Y plane
        /// </summary>
        /// <param name="area">The closed curve</param>
        /// <returns>The projected area</returns>
        public static double Area(IList<DSegment2D> area)
        {
            return Math.Abs(IsCounterClockWise2(area));
        }

        /// <summary>
        /// Compute the projected area in the X-Y plane
        /// </summary>
        /// <param name="area">The closed curve</param>
        /// <returns>The projected area</returns>
        public static double Area(IList<DPoint2D> area)
        {
            List<DSegment2D> segList = new List<DSegment2D>();
            // The polygon is closed from the last point back to the first. An empty list throws
            // here.
            DPoint2D lastP = area[area.Count - 1];
            for (int i = 0; i < area.Count; ++i)
            {
                segList.Add(new DLine2D(lastP, area[i]));
                lastP = area[i];
            }
            return Area(segList);
        }

        /// <summary>
        /// Returns the signed area enclosed by the segments: positive when counterclockwise,
        /// negative when clockwise, 0 for a null or empty list. Each segment adds the shoelace term
        /// from its start (the previous end) to its end, and arcs add their chord-to-arc area as
        /// well.
        /// </summary>
        private static double IsCounterClockWise2(IList<DSegment2D> segments)
        {
            if (segments == null || segments.Count == 0) return 0.0;
            double area = 0.0;
            // The closing edge runs from the last segment's end to the first segment's end. The
            // path is treated as closed even if its ends do not meet.
            DPoint2D lastEnd = segments[segments.Count - 1].P2;
            double lastX = lastEnd.X;
            double lastY = lastEnd.Y;
            for (int i = 0; i < segments.Count; i++)
            {
                double x = segments[i].P2.X;
                double y = segments[i].P2.Y;
                area += x * lastY - y * lastX;
                if (segments[i] is DArc2D)
                {
                    DArc2D arc = (DArc2D)segments[i];
                    double b = arc.Bulge;
                    double cX = x - lastX;
                    double cY = y - lastY;
                    double sqCD = cX * cX + cY * cY;
                    // With bulge b = tan(theta/4), v1 = (1/b + b)/2 is 1/sin(theta/2). For a
                    // semicircle b = 1, so v1 = 1.
                    double v1 = (1.0 / b + b) / 2;
                    // This adds the area between the chord and the arc, taken from the squared
                    // chord length and the bulge. A zero bulge would divide by zero in v1, so a
                    // DArc2D with bulge 0 would give a non-finite area here.
                    area += sqCD * ((v1 - b) / 2 - Math.Atan(b) * v1 * v1);
                }
                lastX = x;
                lastY = y;
            }
            return area / 2;
        }


        /// <summary>
        /// Get the endpoints of the longest segment within the specified area in the X-Y plane
        /// </summary>
        /// <param name="area">The area (such as the boundary of a pocket)</param>
        /// <returns>The endpoints, or null if the area is zero width</returns>
        public static Pair<DPoint2D, DPoint2D> GetExtremities(IList<DSegment2D> area)
        {
            List<DPoint2D> points = new List<DPoint2D>();
            foreach (DSegment2D seg in area)
            {
                // Only segment start points are compared, so points in the middle of an arc are
                // never extremities.
                points.Add(seg.P1);
            }
            return GetExtremities(points);
        }

        private static Pair<DPoint2D, DPoint2D> GetExtremities(IList<DPoint2D> points)
        {
            Pair<DPoint2D, DPoint2D> ret = new Pair<DPoint2D, DPoint2D>();
            double dmax = double.NegativeInfinity;
            for (int i = 0; i < points.Count - 1; ++i)
                for (int j = i + 1; j < points.Count; ++j)
                {
                    double d = DPoint2D.Distance(points[i], points[j]);
                    if (d > dmax)
                    {
                        ret.Value1 = points[i];
                        ret.Value2 = points[j];
                        dmax = d;
                    }
                }
            // With fewer than two points no pair is tested, and null is returned.
            if (double.IsNegativeInfinity(dmax))
                return null;
            return ret;
        }

        /// <summary>
        /// Find the maximum distance from a line to an area
        /// </summary>
        /// <param name="referenceLine">The reference line</param>
        /// <param name="candidateArea">The candidate area</param>
        /// <returns>The maximum distance from the line to the area</returns>
        public static double MaxDistanceFrom2D(DLine2D referenceLine, IList<DSegment2D> candidateArea)
        {
            double max = 0;
            double m;
            foreach (DSegment2D seg in candidateArea)
            {
                m = MaxDistanceFrom2D(referenceLine, seg);
                if (m > max)
                    max = m;
            }
            return max;
        }

        /// <summary>
        /// Find the maximim distance from a segment to an area
        /// </summary>
        /// <param name="referenceArea">The reference area</param>
        /// <param name="candidateLine">The candidate line</param>
        /// <returns>The max distance from the segment to the area</returns>
        public static double MaxDistanceFrom2D(IList<DSegment2D> referenceArea, DLine2D candidateLine)
        {
            double dist = Math.Max(MinDistance2D(referenceArea, candidateLine.P1), MinDistance2D(referenceArea, candidateLine.P2));
            return dist;
        }

        /// <summary>
        /// Find the maximum distance from a line to a segment
        /// </summary>
        /// <param name="referenceLine">The reference line</param>
        /// <param name="candidateSegment">The segment</param>
        /// <returns>The maximum distance from the line to the segment</returns>
        public static double MaxDistanceFrom2D(DLine2D referenceLine, DSegment2D candidateSegment)
        {
            double dist = Math.Max(MinDistance2D(referenceLine, candidateSegment.P1), MinDistance2D(referenceLine, candidateSegment.P2));
            DArc2D arc = candidateSegment as DArc2D;
            if (null != arc)
            {
                Vector2D center = arc.Centre.ToVector2D();
                Vector2D dir = referenceLine.Displacement.Normalized();
                Vector2D p1 = referenceLine.P1.ToVector2D();
                Vector2D p2 = referenceLine.P2.ToVector2D();
                Vector2D toCenterStart = center.Minus(p1);
                Vector2D toCenterFinish = center.Minus(p2);
                // Whether the arc centre lies before, beyond or beside the line decides which
                // reference point (P1, P2 or the perpendicular foot) the farthest arc point is
                // measured from.
                if (toCenterStart.Dot(dir) < 0)
                {
                    if (IsWithinAngle(arc.StartAngleInRadians, arc.IncludedAngleInRadians, toCenterStart.Direction))
                    {
                        dist = Math.Max(dist, (toCenterStart.Length + arc.Radius));
                    }
                }
                else if (toCenterFinish.Dot(dir) > 0)
                {
                    if (IsWithinAngle(arc.StartAngleInRadians, arc.IncludedAngleInRadians, toCenterFinish.Direction))
                    {
                        dist = Math.Max(dist, (toCenterFinish.Length + arc.Radius));
                    }
                }
                else
                {
                    Vector2D center2 = p1.Plus(dir.Times(dir.Dot(toCenterStart)));
                    Vector2D toCenter = center.Minus(center2);
                    if (IsWithinAngle(arc.StartAngleInRadians, arc.IncludedAngleInRadians, toCenter.Direction))
                    {
                        dist = Math.Max(dist, (toCenter.Length + arc.Radius));
                    }
                }
            }
            return dist;
        }

        /// <summary>
        /// Add variable height to a path
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="height1">The height at the beginning of the path</param>
        /// <param name="height2">The height at the end of the path</param>
        /// <param name="tolerance">Precision of the result</param>
        /// <returns>A linear change from one height to the other that is within the tolerance of the actual values</returns>
        public static List<DSegment2D> ApplyHeights(IList<DSegment2D> path, double height1, double height2, double tolerance)
        {
            List<DSegment2D> path2 = new List<DSegment2D>(path); // shallow copy
            // The loop walks backwards so that inserting an arc's lines does not shift the indices
            // still to be visited.
            for (int i = path2.Count - 1; i >= 0; i--)
            {
                DArc2D a = path2[i] as DArc2D;
                if (null == a) continue;
                path2.RemoveAt(i);
                int k = 0;
                // Arcs are flattened first so that each resulting line can carry its own linear
                // height. Half the tolerance is used for the flattening error.
                foreach (DLine2D l in ToLines(a, tolerance / 2, Math.PI / 4)) // allow up to 45 degrees change along arcs
                {
                    path2.Insert(i + k++, l);
                }
            }
            double[] ds = new double[path2.Count + 1];
            ds[0] = 0;
            for (int i = 0; i < path2.Count; ++i)
            {
                ds[i + 1] = ds[i] + Length2D(path2[i]);
            }
            double dsum = ds[ds.Length - 1];
            for (int i = 0; i < ds.Length; ++i)
            {
                // Heights are interpolated linearly by cumulative 2D length. With lengths 3 and 1,
                // heights 0 to 4 give 0, 3 and 4. A path of total length zero divides by zero and
                // produces NaN heights.
                ds[i] = (1 - ds[i] / dsum) * height1 + (ds[i] / dsum) * height2;
            }
            for (int i = 0; i < path2.Count; ++i)
            {
                DSegment2D seg = path2[i];
                path2.RemoveAt(i);
                // Every output segment is a DLine3D whose ends take consecutive interpolated
                // heights, so adjoining lines share a height.
                path2.Insert(i, new DLine3D(seg.P1.X, seg.P1.Y, ds[i], seg.P2.X, seg.P2.Y, ds[i + 1]));
            }
            return path2;
        }

        /// <summary>
        /// Find the midpoint of a path
        /// </summary>
        /// <param name="segments">The path to test</param>
        /// <returns>The midpoint</returns>
        public static DPoint2D GetMidPoint2D(IList<DSegment2D> segments)
        {
            if (segments == null || segments.Count == 0)
                throw new ArgumentException(Resources.ErrorOneOrMoreSegmentsRequired, "segments");

            return GetPoint2D(segments, Length2D(segments) / 2);
        }


        /// <param name="directionOfCut">The X component is the displacement of each new cut, the Y component is the displacement perpendicular</param>
        /// <param name="tolerance">convergence tolerance</param>
        public static IList<KeyValuePair<Vector2D, Vector2D>> GetMaxCrossSectionWidthCandidates(DSegment2D seg1, DSegment2D seg2, Vector2D directionOfCut, double tolerance)
        {
            DArc2D arc1 = seg1 as DArc2D;
            // A line is turned into a zero-bulge arc so both inputs go through the same arc
            // routines.
            if (arc1 == null) arc1 = new DArc2D(seg1.P1, seg1.P2, 0);
            DArc2D arc2 = seg2 as DArc2D;
            if (arc2 == null) arc2 = new DArc2D(seg2.P1, seg2.P2, 0);

            Vector2D direction = directionOfCut.Rotate90().Normalized(); // a unit vector perpendicular to the direction of the cut
            double maxdist = 0;
            List<KeyValuePair<Vector2D, Vector2D>> points = new List<KeyValuePair<Vector2D, Vector2D>>();

            Vector2D point1;

            // base case, arc1 endpoints intersect with arc2
            point1 = arc1.P1.ToVector2D();

            // The cut-direction gap is measured from each endpoint to the other arc, then from the
            // points where the circles lie in proportion to their radii. All pairs tied at the
            // maximum are kept.
            IList<Vector2D> crosspoints = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(point1, direction, tolerance / 100000000);
            foreach (Vector2D pt2 in crosspoints)
            {
                double dist = Math.Abs(directionOfCut.Dot(pt2 - point1));
                if (dist > maxdist)
                {
                    maxdist = dist;
                    points.Clear();
                    points.Add(new KeyValuePair<Vector2D, Vector2D>(point1, pt2));
                }
                else if (dist == maxdist)
                    points.Add(new KeyValuePair<Vector2D, Vector2D>(point1, pt2));
            }

            Vector2D point2 = arc1.P2.ToVector2D();

            IList<Vector2D> crosspoints2 = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(point2, direction, tolerance / 100000000);
            foreach (Vector2D pt2 in crosspoints2)
            {
                double dist = Math.Abs(directionOfCut.Dot(pt2 - point2));
                if (dist > maxdist)
                {
                    maxdist = dist;
                    points.Clear();
                    points.Add(new KeyValuePair<Vector2D, Vector2D>(point2, pt2));
                }
                else if (dist == maxdist)
                    points.Add(new KeyValuePair<Vector2D, Vector2D>(point2, pt2));
            }

            // base case, arc2 endpoints intersect with arc1
            point1 = arc2.P1.ToVector2D();

            IList<Vector2D> crosspoints3 = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(point1, direction, tolerance / 100000000);
            foreach (Vector2D pt3 in crosspoints3)
            {
                double dist = Math.Abs(directionOfCut.Dot(pt3 - point1));
                if (dist > maxdist)
                {
                    maxdist = dist;
                    points.Clear();
                    points.Add(new KeyValuePair<Vector2D, Vector2D>(pt3, point1));
                }
                else if (dist == maxdist)
                    points.Add(new KeyValuePair<Vector2D, Vector2D>(pt3, point1));
            }

            point2 = arc2.P2.ToVector2D();

            IList<Vector2D> crosspoints4 = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(point2, direction, tolerance / 100000000);
            foreach (Vector2D pt4 in crosspoints4)
            {
                double dist = Math.Abs(directionOfCut.Dot(pt4 - point2));
                if (dist > maxdist)
                {
                    maxdist = dist;
                    points.Clear();
                    points.Add(new KeyValuePair<Vector2D, Vector2D>(pt4, point2));
                }
                else if (dist == maxdist)
                    points.Add(new KeyValuePair<Vector2D, Vector2D>(pt4, point2));
            }

            // Limit of the maximum distance
            if (arc1.Bulge != 0 || arc2.Bulge != 0)
            {
                if (Math.Abs(arc1.Bulge) > Math.Abs(arc2.Bulge))
                {
                    double d1 = arc1.Radius;
                    double d2 = arc2.Radius;
                    Vector2D limit1 = (arc1.Centre.ToVector2D() + d1 * arc2.CentreDividedByRadius)
                        / (1 + d1 / d2);
                    // A limit point that is not finite occurs when the radius ratio makes the
                    // divisor 0, for example equal radii in the 1 - d1/d2 form. Such points are
                    // skipped.
                    if (limit1.IsFinite)
                    {
                        IList<Vector2D> crosspoints5 = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(limit1, direction, tolerance / 100000000);
                        if (crosspoints5.Count > 0)
                        {
                            IList<Vector2D> crosspoints6 = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(limit1, direction, tolerance / 100000000);
                            if (crosspoints6.Count > 0)
                            {
                                foreach (Vector2D pt5 in crosspoints5)
                                {
                                    foreach (Vector2D pt6 in crosspoints6)
                                    {
                                        double dist = Math.Abs(directionOfCut.Dot(pt5 - pt6));
                                        if (dist > maxdist)
                                        {
                                            maxdist = dist;
                                            points.Clear();
                                            points.Add(new KeyValuePair<Vector2D, Vector2D>(pt5, pt6));
                                        }
                                        else if (dist == maxdist)
                                            points.Add(new KeyValuePair<Vector2D, Vector2D>(pt5, pt6));
                                    }
                                }
                            }
                        }
                    }

                    Vector2D limit2 = (arc1.Centre.ToVector2D() - d1 * arc2.CentreDividedByRadius)
                        / (1 - d1 / d2);
                    if (limit2.IsFinite)
                    {
                        IList<Vector2D> crosspoints7 = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(limit2, direction, tolerance / 100000000);
                        if (crosspoints7.Count > 0)
                        {
                            IList<Vector2D> crosspoints8 = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(limit2, direction, tolerance / 100000000);
                            if (crosspoints8.Count > 0)
                            {
                                foreach (Vector2D pt7 in crosspoints7)
                                {
                                    foreach (Vector2D pt8 in crosspoints8)
                                    {
                                        double dist = Math.Abs(directionOfCut.Dot(pt7 - pt8));
                                        if (dist > maxdist)
                                        {
                                            maxdist = dist;
                                            points.Clear();
                                            points.Add(new KeyValuePair<Vector2D, Vector2D>(pt7, pt8));
                                        }
                                        else if (dist == maxdist)
                                            points.Add(new KeyValuePair<Vector2D, Vector2D>(pt7, pt8));
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    double d1 = arc2.Radius;
                    double d2 = arc1.Radius;
                    Vector2D limit1 = (arc2.Centre.ToVector2D() + d1 * arc1.CentreDividedByRadius)
                        / (1 + d1 / d2);
                    if (limit1.IsFinite)
                    {
                        IList<Vector2D> crosspoints5 = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(limit1, direction, tolerance / 100000000);
                        if (crosspoints5.Count > 0)
                        {
                            IList<Vector2D> crosspoints6 = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(limit1, direction, tolerance / 100000000);
                            if (crosspoints6.Count > 0)
                            {
                                foreach (Vector2D pt5 in crosspoints5)
                                {
                                    foreach (Vector2D pt6 in crosspoints6)
                                    {
                                        double dist = Math.Abs(directionOfCut.Dot(pt5 - pt6));
                                        if (dist > maxdist)
                                        {
                                            maxdist = dist;
                                            points.Clear();
                                            points.Add(new KeyValuePair<Vector2D, Vector2D>(pt5, pt6));
                                        }
                                        else if (dist == maxdist)
                                            points.Add(new KeyValuePair<Vector2D, Vector2D>(pt5, pt6));
                                    }
                                }
                            }
                        }
                    }

                    Vector2D limit2 = (arc2.Centre.ToVector2D() - d1 * arc1.CentreDividedByRadius)
                        / (1 - d1 / d2);
                    if (limit2.IsFinite)
                    {
                        IList<Vector2D> crosspoints7 = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(limit2, direction, tolerance / 100000000);
                        if (crosspoints7.Count > 0)
                        {
                            IList<Vector2D> crosspoints8 = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(limit2, direction, tolerance / 100000000);
                            if (crosspoints8.Count > 0)
                            {
                                foreach (Vector2D pt7 in crosspoints7)
                                {
                                    foreach (Vector2D pt8 in crosspoints8)
                                    {
                                        double dist = Math.Abs(directionOfCut.Dot(pt7 - pt8));
                                        if (dist > maxdist)
                                        {
                                            maxdist = dist;
                                            points.Clear();
                                            points.Add(new KeyValuePair<Vector2D, Vector2D>(pt7, pt8));
                                        }
                                        else if (dist == maxdist)
                                            points.Add(new KeyValuePair<Vector2D, Vector2D>(pt7, pt8));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Determine the bulge for an arc given a start, middle, and end coordinate
        /// </summary>
        /// <param name="ArcStart">The arc start point</param>
        /// <param name="RefPoint">The middle</param>
        /// <param name="ArcEnd">The arc end point</param>
        /// <returns>The bulge</returns>
        public static double Get3PointBulge(DPoint2D ArcStart, DPoint2D RefPoint, DPoint2D ArcEnd)
        {
            DPoint3D CenterOfArc = new DPoint3D();
            double X1 = ArcStart.X;
            double X2 = RefPoint.X;
            double X3 = ArcEnd.X;

            double Y1 = ArcStart.Y;
            double Y2 = RefPoint.Y;
            double Y3 = ArcEnd.Y;

            // Tiny nudges avoid division by zero for vertical or horizontal chords and parallel
            // slopes. The centre is only approximate for these inputs.
            if (X1 == X2) X1 += 0.00000000000010;
            if (X3 == X2) X3 += 0.00000000000010;
            double M1 = (Y2 - Y1) / (X2 - X1);
            double M2 = (Y3 - Y2) / (X3 - X2);
            if (M1 == 0) M1 = 0.000000000001;
            if (M2 == 0) M2 = 0.000000000001;
            if (M2 == M1) M1 = M1 + 0.000000000001;
            CenterOfArc.X = ((M1 * M2 * (Y1 - Y3)) + (M2 * (X1 + X2)) - (M1 * (X2 + X3))) / (2 * (M2 - M1));

            if (Y1 == Y2) Y1 += 0.00000000000010;
            if (Y3 == Y2) Y3 += 0.00000000000010;
            M1 = (X2 - X1) / (Y2 - Y1);
            M2 = (X3 - X2) / (Y3 - Y2);
            if (M1 == 0) M1 = 0.000000000001;
            if (M2 == 0) M2 = 0.000000000001;
            if (M2 == M1) M1 = M1 + 0.000000000001;
            CenterOfArc.Y = ((M1 * M2 * (X1 - X3)) + (M2 * (Y1 + Y2)) - (M1 * (Y2 + Y3))) / (2 * (M2 - M1));

            double StartAngle = Math.Atan2(ArcStart.Y - CenterOfArc.Y, ArcStart.X - CenterOfArc.X);
            double EndAngle = Math.Atan2(ArcEnd.Y - CenterOfArc.Y, ArcEnd.X - CenterOfArc.X);
            bool IsClockWise = false;
            // The sign of the cross product of (end - start) and (ref - start) gives the turning
            // direction. Collinear points count as clockwise.
            float CW = Math.Sign(((X3 - X1) * (Y2 - Y1)) - ((Y3 - Y1) * (X2 - X1)));
            if (CW <= 0) IsClockWise = true;
            if (IsClockWise)
            {
                // The start angle is unwrapped so that end minus start has the sweep's sign, and
                // tan(sweep/4) then gives the bulge.
                while (StartAngle > EndAngle)
                {
                    StartAngle -= 2 * Math.PI;
                }
            }
            else
            {
                while (StartAngle < EndAngle)
                {
                    StartAngle += 2 * Math.PI;
                }
            }
            double ArcSize = EndAngle - StartAngle;
            double Bulge = Math.Tan(ArcSize / 4);
            if (double.IsNaN(Bulge))
            {
                Bulge = 0.5774986495569472;
                if (!IsClockWise) Bulge = -Bulge;
            }
            return Bulge;
        }


        /// <summary>
        /// Determine the centre of an arc given a start, middle, and end coordinate
        /// </summary>
        /// <param name="ArcStart">The arc start point</param>
        /// <param name="RefPoint">The middle</param>
        /// <param name="ArcEnd">The arc end point</param>
        /// <returns>The centre</returns>
        public static DPoint2D GetThreePointArcCenter(DPoint2D ArcStart, DPoint2D RefPoint, DPoint2D ArcEnd)
        {
            double dAx = ArcStart.X, dAy = ArcStart.Y;
            double dBx = RefPoint.X, dBy = RefPoint.Y;
            double dCx = ArcEnd.X, dCy = ArcEnd.Y;

            double ma, mb;

            // A vertical chord gets a very large slope in place of infinity. Equal slopes are
            // nudged so the division by (mb - ma) stays finite.
            if (dBx - dAx == 0)
                ma = 1e13;
            else
                ma = (dBy - dAy) / (dBx - dAx);
            if (dCx - dBx == 0)
                mb = 1e13;
            else
                mb = (dCy - dBy) / (dCx - dBx);
            if (mb == ma)
                ma = ma + 1e-12;
            DPoint2D centerOfArc = new DPoint2D();
            centerOfArc.X = (ma * mb * (dAy - dCy) + mb * (dAx + dBx) - ma * (dBx + dCx)) / (2 * (mb - ma));

            if (dBy - dAy == 0)
                ma = 1e13;
            else
                ma = (dBx - dAx) / (dBy - dAy);
            if (dCy - dBy == 0)
                mb = 1e13;
            else
                mb = (dCx - dBx) / (dCy - dBy);
            if (mb == ma)
                ma = ma + 1e-12;
            centerOfArc.Y = (ma * mb * (dAx - dCx) + mb * (dAy + dBy) - ma * (dBy + dCy)) / (2 * (mb - ma));

            return centerOfArc;
        }
    }
}
