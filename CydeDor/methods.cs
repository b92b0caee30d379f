/*
 * Geometry helpers for plan paths built from line and arc segments, some of which carry heights.
 * They measure segments and paths, find the point at a given distance along them, cut them into
 * pieces, and measure minimum distances between points, boxes, segments and paths. They also test
 * winding and area for closed outlines, find clearance along a move direction, flatten arcs into
 * lines and build arcs through three points. Path-level methods walk an IList of segments in
 * order, summing Length2D or Length3D to turn a distance into a segment index and offset, and the
 * cyclic variants wrap from the last segment back to the first. Single-segment work branches on
 * DLine2D versus DArc2D, and a position along a curved arc is reached by rotating P1 about the
 * centre through length divided by radius.
 */
using System ;
using System.Collections.Generic ;
using ArtCollections ;
using RalbeTec ;

namespace CydeDor
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state; several of them are
    /// extension methods on DSegment2D, DArc2D and IList&lt;DSegment2D&gt;.
    /// </summary>
    public static class Methods
    {

        /// <summary>
        /// Cuts a segment at a point taken to lie on it and returns the two pieces through the out
        /// parameters. A point within tolerance of either end is not cut: one out value is null and
        /// the other is the original instance itself, so callers must handle a null piece. The
        /// point's Z goes into the new pieces, while the tolerance is only compared in plan.
        /// </summary>
        public static void Split(DSegment2D original, DPoint3D point, out DSegment2D part1, out DSegment2D part2,
            double tolerance)
        {
            if (original == null)
            {
                throw new ArgumentNullException("original");
            }
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            // Point at the start: nothing comes before it, so part1 is null and the whole segment
            // is part2.
            if (original.P1.IsWithinDistance(new DPoint2D(point.X, point.Y), tolerance))
            {
                part1 = null;
                part2 = original;
                return;
            }
            // Point at the end: the whole segment is part1 and part2 is null.
            if (original.P2.IsWithinDistance(new DPoint2D(point.X, point.Y), tolerance))
            {
                part1 = original;
                part2 = null;
                return;
            }
            // A line becomes two DLine3D pieces joined at the point, so the cut point's height is
            // their shared end height and the outer ends keep the original P13D and P23D.
            if (typeof(DLine2D).IsInstanceOfType(original))
            {
                part1 = new DLine3D(original.P13D, point);
                part2 = new DLine3D(point, original.P23D);
            }
            else if (typeof(DArc2D).IsInstanceOfType(original))
            {
                var arc = (DArc2D)original;
                var ctr = arc.Centre;
                // The arc's sense is read from the sign of the included angle; both halves keep
                // the original centre and sense, so their sweeps together cover the original
                // sweep.
                var ccw = arc.IncludedAngleInDegrees > 0;
                var pt = new DPoint2D(point.X, point.Y);
                // Both halves receive the start height Z1 as their height argument.
                part1 = new DArc3D(ctr, arc.P1, pt, ccw, arc.Z1);
                part2 = new DArc3D(ctr, pt, arc.P2, ccw, arc.Z1);
            }
            else
            {
                // A DSegment2D that is neither a line nor an arc is rejected rather than cut.
                throw new ArgumentException("Unknown DSegment2D type passed.", "original");
            }
        }

        /// <summary>
        /// Plan distance from a point to an arc. An arc with zero bulge is handled as its straight
        /// chord from P1 to P2, using the same projection steps as the line overload. Otherwise the
        /// radial distance is used when the point's direction from the centre falls inside the
        /// arc's angle, and the nearer endpoint is used when it does not.
        /// </summary>
        public static double MinDistance2D(DArc2D arc, DPoint2D point)
        {
            if (arc == null)
            {
                throw new ArgumentNullException("arc");
            }
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            // Zero bulge means a straight arc, so the point is projected onto the chord direction.
            if (arc.Bulge == 0)
            {
                var p1 = arc.P1.ToVector2D();
                var p2 = arc.P2.ToVector2D();
                var dp = point.ToVector2D();
                var direction = p2.Minus(p1).Normalized();
                var q = dp.Minus(p1);
                var progress = direction.Dot(q);
                // progress is the signed distance of the projection from P1; at or before P1 the
                // nearest point is P1 itself.
                if (progress <= 0)
                {
                    return q.Length;
                }
                var r = dp.Minus(p2);
                var distanceAway = direction.Dot(r);
                // A non-negative dot product with the vector from P2 puts the projection at or
                // beyond P2, so P2 is nearest.
                if (distanceAway >= 0)
                {
                    return r.Length;
                }
                // Between the ends, the along-chord component is removed, leaving the
                // perpendicular offset, whose length is the distance.
                direction = direction.Times(progress);
                var s = dp.Minus(p1);
                var px = s.Minus(direction);
                return px.Length;
            }
            else
            {
                var center = arc.Centre;
                var centerv = center.ToVector2D();
                var dpv = point.ToVector2D();
                // At the centre every point of the arc is one radius away, and Atan2 would give no
                // meaningful direction.
                if (center == point)
                {
                    return arc.Radius;
                }
                var v = dpv.Minus(centerv);
                // If the ray from the centre through the point crosses the arc, the closest arc
                // point lies on that ray one radius out; e.g. radius 5 with the point 8 away gives
                // 3, and 2 away also gives 3.
                if (arc.IsWithinAngle(Math.Atan2(v.Y, v.X)))
                {
                    return Math.Abs(v.Length - arc.Radius);
                }
                // Otherwise the closest point of the arc is one of its endpoints.
                return Math.Min(dpv.Minus(arc.P1.ToVector2D()).Length, dpv.Minus(arc.P2.ToVector2D()).Length);
            }
        }

        /// <summary>
        /// 3D distance from a point to an arc whose ends may sit at different heights. The straight
        /// case projects onto the 3D chord. The curved case places the centre at the mean of Z1 and
        /// Z2 and decides by the plan angle alone whether the radial distance or an endpoint
        /// distance applies.
        /// </summary>
        public static double MinDistance3D(DArc2D arc, DPoint3D point)
        {
            if (arc == null)
            {
                throw new ArgumentNullException("arc");
            }
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            if (arc.Bulge == 0)
            {
                var p1 = arc.P13D.ToVector3D();
                var p2 = arc.P23D.ToVector3D();
                var dp = point.ToVector3D();
                var direction = p2.Minus(p1).Normalized();
                var q = dp.Minus(p1);
                var progress = direction.Dot(q);
                if (progress <= 0)
                {
                    return q.Length;
                }
                var r = dp.Minus(p2);
                var distanceAway = direction.Dot(r);
                if (distanceAway >= 0)
                {
                    return r.Length;
                }
                direction = direction.Times(progress);
                var s = dp.Minus(p1);
                var px = s.Minus(direction);
                return px.Length;
            }
            else
            {
                // The centre height is the average of the end heights; e.g. Z1 0 and Z2 4 put the
                // centre at height 2, so the radial test below measures from mid-height.
                var center = new DPoint3D(arc.Centre, (arc.Z1 + arc.Z2) / 2);
                var centerv = center.ToVector3D();
                var dpv = point.ToVector3D();
                if (center == point)
                {
                    return arc.Radius;
                }
                var v = dpv.Minus(centerv);
                // The angle test uses only X and Y, so a height difference changes v.Length but
                // not whether the arc counts as facing the point.
                if (arc.IsWithinAngle(Math.Atan2(v.Y, v.X)))
                {
                    return Math.Abs(v.Length - arc.Radius);
                }
                return Math.Min(dpv.Minus(new Vector3D(arc.P1.X, arc.P1.Y, arc.Z1)).Length,
                    dpv.Minus(new Vector3D(arc.P2.X, arc.P2.Y, arc.Z2)).Length);
            }
        }

        /// <summary>
        /// Distance from a point to a finite line segment, found by projecting onto the line and
        /// clamping to its ends. Example: for line (0,0)-(4,0) and point (2,3), progress is 2 and
        /// the dot with (−2,3) is −2, so the perpendicular (0,3) gives 3. Point (6,1) gives r =
        /// (2,1) with dot 2 ≥ 0, so the result is √5.
        /// </summary>
        public static double MinDistance2D(DLine2D line, DPoint2D point)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            var p1 = line.P1.ToVector2D();
            var p2 = line.P2.ToVector2D();
            var dp = point.ToVector2D();
            var direction = p2.Minus(p1).Normalized();
            var q = dp.Minus(p1);
            var progress = direction.Dot(q);
            if (progress <= 0)
            {
                return q.Length;
            }
            var r = dp.Minus(p2);
            var distanceAway = direction.Dot(r);
            if (distanceAway >= 0)
            {
                return r.Length;
            }
            direction = direction.Times(progress);
            var s = dp.Minus(p1);
            var px = s.Minus(direction);
            return px.Length;
        }

        /// <summary>
        /// Same clamped projection as the plan overload, but using the line's end heights from P13D
        /// and P23D and the point's Z, so the result is a full 3D distance.
        /// </summary>
        public static double MinDistance3D(DLine2D line, DPoint3D point)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            var p1 = line.P13D.ToVector3D();
            var p2 = line.P23D.ToVector3D();
            var dp = point.ToVector3D();
            var direction = p2.Minus(p1).Normalized();
            var q = dp.Minus(p1);
            var progress = direction.Dot(q);
            if (progress <= 0)
            {
                return q.Length;
            }
            var r = dp.Minus(p2);
            var distanceAway = direction.Dot(r);
            if (distanceAway >= 0)
            {
                return r.Length;
            }
            direction = direction.Times(progress);
            var s = dp.Minus(p1);
            var px = s.Minus(direction);
            return px.Length;
        }

        /// <summary>
        /// Plan distance between two line segments: 0 when they intersect, otherwise the smallest
        /// of the four endpoint-to-segment distances, because two straight segments that do not
        /// cross are closest at an endpoint of one of them.
        /// </summary>
        public static double MinDistance2D(DLine2D line1, DLine2D line2)
        {
            if (line1 == null)
            {
                throw new ArgumentNullException("line1");
            }
            if (line2 == null)
            {
                throw new ArgumentNullException("line2");
            }
            var intersections = Intersections.Intersect(line1, line2);
            // A null intersection result is treated like an empty one and falls through to the
            // endpoint checks.
            if (intersections != null && intersections.Count > 0)
            {
                return 0;
            }
            return Math.Min(Math.Min(MinDistance2D(line1, line2.P1), MinDistance2D(line1, line2.P2)),
                Math.Min(MinDistance2D(line2, line1.P1), MinDistance2D(line2, line1.P2)));
        }

        /// <summary>
        /// Plan distance between two arcs. An intersection gives 0. Otherwise the candidates are
        /// the endpoint-to-arc distances plus, when the centres differ, pairs of points where each
        /// arc meets the line through both centres, since that line carries the closest points of
        /// the two full circles.
        /// </summary>
        public static double MinDistance2D(DArc2D arc1, DArc2D arc2)
        {
            if (Intersections.Intersect(arc1, arc2).Count > 0)
            {
                return 0;
            }
            var ret = double.PositiveInfinity;
            var c1 = arc1.Centre;
            var c2 = arc2.Centre;
            // Concentric arcs have no centre line, so only the endpoint candidates are used.
            if (c1 != c2)
            {
                // dir points from the second centre toward the first; dirDir is its angle and
                // dirDir2 the opposite angle.
                var dir = c1.ToVector2D().Minus(c2.ToVector2D()).Normalized();
                var dirDir = Math.Atan2(dir.Y, dir.X);
                var bb1 = new List<DPoint2D>();
                var r1 = arc1.Radius;
                // bb1 collects the points of arc1 that lie on the centre line, at c1 plus or minus
                // the radius along dir, each kept only if the arc covers that angle.
                if (arc1.IsWithinAngle(dirDir))
                {
                    bb1.Add(new DPoint2D(c1.X + r1 * dir.X, c1.Y + r1 * dir.Y));
                }
                var dirDir2 = dirDir + Math.PI;
                if (arc1.IsWithinAngle(dirDir2))
                {
                    bb1.Add(new DPoint2D(c1.X - r1 * dir.X, c1.Y - r1 * dir.Y));
                }
                // Pairs are compared only when both arcs have at least one such point.
                if (bb1.Count > 0)
                {
                    var bb2 = new List<DPoint2D>();
                    var r2 = arc2.Radius;
                    if (arc2.IsWithinAngle(dirDir))
                    {
                        bb2.Add(new DPoint2D(c2.X + r2 * dir.X, c2.Y + r2 * dir.Y));
                    }
                    if (arc2.IsWithinAngle(dirDir2))
                    {
                        bb2.Add(new DPoint2D(c2.X - r2 * dir.X, c2.Y - r2 * dir.Y));
                    }
                    if (bb2.Count > 0)
                    {
                        foreach (var p1 in bb1)
                        {
                            foreach (var p2 in bb2)
                            {
                                ret = Math.Min(ret, DPoint2D.Distance(p1, p2));
                            }
                        }
                    }
                }
            }
            // The endpoint distances are always included, so the result is finite even when no
            // centre-line point lies on either arc.
            return Math.Min(ret,
                Math.Min(Math.Min(MinDistance2D(arc1, arc2.P1), MinDistance2D(arc1, arc2.P2)),
                    Math.Min(MinDistance2D(arc2, arc1.P1), MinDistance2D(arc2, arc1.P2))));
        }

        /// <summary>
        /// Plan distance between an arc and a line segment. A zero-length line is handled as a
        /// point and an intersection gives 0. Otherwise the result is the smallest of the endpoint
        /// distances and the distances from the line to the arc points where the arc runs parallel
        /// to the line.
        /// </summary>
        public static double MinDistance2D(DArc2D arc, DLine2D line)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }
            if (arc == null)
            {
                throw new ArgumentNullException("arc");
            }
            // A zero-length line has no direction, so it is handled as a point before any normal
            // is computed.
            if (line.P2 == line.P1)
            {
                return MinDistance2D(arc, line.P1);
            }
            if (Intersections.Intersect(arc, line).Count > 0)
            {
                return 0;
            }
            // The starting value is the smallest of the four endpoint-to-other-segment distances.
            var ret = Math.Min(Math.Min(MinDistance2D(line, arc.P1), MinDistance2D(line, arc.P2)),
                Math.Min(MinDistance2D(arc, line.P1), MinDistance2D(arc, line.P2)));
            //The minimum distance is towards the centre of the arc
            var lp = line.Displacement.Rotate90().Normalized().Times(arc.Radius);
            // lp is the line's normal scaled to the arc radius; the arc points at centre plus and
            // minus lp are where the tangent is parallel to the line, and these are the interior
            // candidates checked.
            var dir = lp.Direction;
            var tstDir = dir;
            var center = arc.Centre;
            if (arc.IsWithinAngle(tstDir))
            {
                ret = Math.Min(ret, MinDistance2D(line, new DPoint2D(center.X + lp.X, center.Y + lp.Y)));
            }
            // The opposite side of the circle, half a turn on, is tested the same way.
            tstDir += Math.PI;
            if (arc.IsWithinAngle(tstDir))
            {
                ret = Math.Min(ret, MinDistance2D(line, new DPoint2D(center.X - lp.X, center.Y - lp.Y)));
            }
            return ret;
        }

        /// <summary>
        /// Sends a segment-to-point distance to the line or arc overload; any other segment type
        /// throws InvalidCastException.
        /// </summary>
        public static double MinDistance2D(DSegment2D segment, DPoint2D point)
        {
            {
                var line = segment as DLine2D;
                if (line != null)
                {
                    return MinDistance2D(line, point);
                }
            }
            {
                var arc = segment as DArc2D;
                if (arc != null)
                {
                    return MinDistance2D(arc, point);
                }
            }
            throw new InvalidCastException();
        }

        /// <summary>
        /// Sends a segment pair to the matching overload. Two lines use the line pair overload, and
        /// a mixed pair always calls the arc-first overload whatever the argument order. A segment
        /// that is not a line is cast to DArc2D, so other types throw InvalidCastException at the
        /// cast.
        /// </summary>
        public static double MinDistance2D(DSegment2D segment1, DSegment2D segment2)
        {
            {
                var line1 = segment1 as DLine2D;
                if (line1 != null)
                {
                    var line2 = segment2 as DLine2D;
                    if (line2 != null)
                    {
                        return MinDistance2D(line1, line2);
                    }
                    return MinDistance2D((DArc2D)segment2, line1);
                }
            }
            {
                var line2 = segment2 as DLine2D;
                if (line2 != null)
                {
                    return MinDistance2D((DArc2D)segment1, line2);
                }
                return MinDistance2D((DArc2D)segment1, (DArc2D)segment2);
            }
        }

        /// <summary>
        /// Gap between two axis-aligned boxes. Each axis contributes the separation between the
        /// boxes on that axis, or 0 where their ranges overlap, and the two gaps are combined by
        /// Pythagoras. Example: x ranges [0,1] and [4,5] with y ranges [0,1] and [5,6] give gaps 3
        /// and 4 and a distance of 5; overlapping boxes give 0.
        /// </summary>
        public static double MinDistance2D(Bounds bounds1, Bounds bounds2)
        {
            if (bounds1 == null)
            {
                throw new ArgumentNullException("bounds1");
            }
            if (bounds2 == null)
            {
                throw new ArgumentNullException("bounds2");
            }
            double x = 0;
            double y = 0;
            if (bounds1.XMin > bounds2.XMax)
            {
                x = bounds1.XMin - bounds2.XMax;
            }
            else if (bounds2.XMin > bounds1.XMax)
            {
                x = bounds2.XMin - bounds1.XMax;
            }
            if (bounds1.YMin > bounds2.YMax)
            {
                y = bounds1.YMin - bounds2.YMax;
            }
            else if (bounds2.YMin > bounds1.YMax)
            {
                y = bounds2.YMin - bounds1.YMax;
            }
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Same gap-per-axis rule for a point against a box; a point inside the box or on its edge
        /// returns 0.
        /// </summary>
        public static double MinDistance2D(Bounds bounds, DPoint2D point)
        {
            if (bounds == null)
            {
                throw new ArgumentNullException("bounds");
            }
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            double x = 0;
            double y = 0;
            if (point.X > bounds.XMax)
            {
                x = point.X - bounds.XMax;
            }
            else if (bounds.XMin > point.X)
            {
                x = bounds.XMin - point.X;
            }
            if (point.Y > bounds.YMax)
            {
                y = point.Y - bounds.YMax;
            }
            else if (bounds.YMin > point.Y)
            {
                y = bounds.YMin - point.Y;
            }
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Smallest distance from one segment to any segment of a collection, or positive infinity
        /// for an empty collection. The gap between bounding boxes is a lower bound for the gap
        /// between the segments inside them. A segment whose box is already at least the best
        /// distance found cannot improve it, so its exact distance is not computed.
        /// </summary>
        public static double MinDistance2D(IEnumerable<DSegment2D> segments, DSegment2D segment)
        {
            var ret = double.PositiveInfinity;
            var segB = segment.Bounds;
            foreach (var s in segments)
            {
                var b = s.Bounds;
                if (MinDistance2D(segB, b) < ret)
                {
                    ret = Math.Min(ret, MinDistance2D(segment, s));
                }
            }
            return ret;
        }

        /// <summary>
        /// Smallest distance between two collections, comparing one segment of segments2 at a time
        /// against all of segments1; an empty collection on either side gives positive infinity.
        /// </summary>
        public static double MinDistance2D(IEnumerable<DSegment2D> segments1, IEnumerable<DSegment2D> segments2)
        {
            var ret = double.PositiveInfinity;
            foreach (var s1 in segments2)
            {
                ret = Math.Min(ret, MinDistance2D(segments1, s1));
            }
            return ret;
        }

        /// <summary>
        /// Smallest distance from a point to any segment of a path, with the same box pruning; an
        /// empty path gives positive infinity.
        /// </summary>
        public static double MinDistance2D(IEnumerable<DSegment2D> path, DPoint2D point)
        {
            var ret = double.PositiveInfinity;
            foreach (var segment in path)
            {
                var b = segment.Bounds;
                if (MinDistance2D(b, point) < ret)
                {
                    ret = Math.Min(ret, MinDistance2D(segment, point));
                }
            }
            return ret;
        }

        /// <summary>
        /// Treats the points as a closed polygon, with a closing edge from the last point back to
        /// the first, and returns the plan distance from the point to that outline. At least one
        /// point is needed, because the first step reads the last element.
        /// </summary>
        public static double MinDistance2D(IList<Vector3D> path, Vector3D point)
        {
            var segments = new List<DSegment2D>();
            var prev = path[path.Count - 1];
            foreach (var p in path)
            {
                // The edges are DLine3D and keep their heights, but only plan distance is
                // measured.
                segments.Add(new DLine3D(prev, p));
                prev = p;
            }
            return MinDistance2D(segments, new DPoint2D(point.ToVector2D()));
        }

        /// <summary>
        /// Convenience overload that takes the query point as separate coordinates.
        /// </summary>
        public static DPoint2D FindNearestPoint2D(DSegment2D segment, double x, double y, out double distance,
            out double positionOnSegment)
        {
            return FindNearestPoint2D(segment, new DPoint2D(x, y), out distance, out positionOnSegment);
        }

        /// <summary>
        /// Nearest point on a single segment. The pair from Intersections holds the point in Value1
        /// and the distance in Value2, and positionOnSegment comes straight from that call.
        /// Anything that is not a DLine2D is cast to DArc2D.
        /// </summary>
        public static DPoint2D FindNearestPoint2D(DSegment2D segment, DPoint2D point, out double distance,
            out double positionOnSegment)
        {
            if (segment is DLine2D)
            {
                var P = Intersections.NearestPoint2D((DLine2D)segment, point, out positionOnSegment);
                distance = P.Value2;
                return P.Value1;
            }
            var P1 = Intersections.NearestPoint2D((DArc2D)segment, point, out positionOnSegment);
            distance = P1.Value2;
            return P1.Value1;
        }

        public static DPoint3D FindNearestPoint3D(DSegment2D segment, DPoint3D point, out double distance,
            out double positionOnSegment)
        {
            if (segment is DArc2D)
            {
                var arc = (DArc2D)segment;
                DArc2D.SmallBulgePlotLowAccuracy(arc, (int)(Length3D(arc) * 2));
                return FindNearestPoint3D((DArc2D)segment, point, out distance, out positionOnSegment);
            }
            return FindNearestPoint3D((DLine2D)segment, point, out distance, out positionOnSegment);
        }

        /// <summary>
        /// 3D nearest point on a line, unpacking the Intersections pair the same way as the plan
        /// version: Value1 is the point and Value2 the distance.
        /// </summary>
        public static DPoint3D FindNearestPoint3D(DLine2D segment, DPoint3D point, out double distance,
            out double positionOnSegment)
        {
            var P = Intersections.NearestPoint3D(segment, point, out positionOnSegment);
            distance = P.Value2;
            return P.Value1;
        }

        /// <summary>
        /// Nearest point on a whole path, checking every segment in order. The first segment is
        /// always taken as the initial best because closest starts null; after that only a strictly
        /// smaller distance replaces it, so on ties the earlier segment wins. An empty path returns
        /// null with segmentIndex and positionOnSegment left at 0.
        /// </summary>
        public static DPoint2D FindNearestPoint2D(IList<DSegment2D> path, DPoint2D point, out int segmentIndex,
            out double positionOnSegment)
        {
            DSegment2D closest = null;
            segmentIndex = 0;
            var i = 0;
            var ret = 0.0;
            DPoint2D point1 = null;
            positionOnSegment = 0;
            foreach (var segment in path)
            {
                double distance, p;
                var testPt = FindNearestPoint2D(segment, point, out distance, out p);
                if (closest == null || distance < ret)
                {
                    closest = segment;
                    ret = distance;
                    point1 = testPt;
                    segmentIndex = i;
                    positionOnSegment = p;
                }
                i++;
            }
            return point1;
        }

        /// <summary>
        /// Nearest point on the stretch of a cyclic path from (startIndex, startPosition) forward
        /// to (endIndex, endPosition), wrapping from the last segment to the first. The first and
        /// last segments are trimmed to the part inside the range, and positions are reported along
        /// the untrimmed segment.
        /// </summary>
        public static DPoint2D FindNearestPoint2DWithinRange(IList<DSegment2D> path, int startIndex, double startPosition,
            int endIndex, double endPosition, DPoint2D point, out int segmentIndex, out double positionOnSegment)
        {
            // Range inside one segment: it is trimmed to endPosition first and then startPosition
            // is cut off the front, so the piece begins at startPosition and adding startPosition
            // back gives a position along the full segment. Example: range 2 to 5, nearest at 1.5
            // along the piece, reported as 3.5.
            if (startIndex == endIndex && startPosition <= endPosition)
            {
                var untilEnd = GetUntil2D(path[startIndex], endPosition);
                var remainderAfter = GetRemainderAfter2D(untilEnd, startPosition);
                double distance, position;
                var ret = FindNearestPoint2D(remainderAfter, point, out distance, out position);
                segmentIndex = startIndex;
                positionOnSegment = position + startPosition;
                return ret;
            }
            // Otherwise the range spans several segments; this includes the same segment with
            // startPosition after endPosition, which goes all the way round the path.
            double closestDistance;
            DPoint2D closestPoint;
            var curIndex = startIndex;
            {
                double distance, position;
                // Start piece: the remainder after startPosition, so its position is again offset
                // by startPosition.
                var startPt = FindNearestPoint2D(GetRemainderAfter2D(path[startIndex], startPosition), point,
                    out distance, out position);
                closestDistance = distance;
                closestPoint = startPt;
                segmentIndex = startIndex;
                positionOnSegment = position + startPosition;
            }
            // Advance with wraparound, where index Count becomes 0.
            curIndex++;
            if (curIndex == path.Count)
            {
                curIndex = 0;
            }
            // Whole segments strictly between start and end; only a strictly closer point replaces
            // the current best.
            while (curIndex != endIndex)
            {
                double distance, position;
                var testPt = FindNearestPoint2D(path[curIndex], point, out distance, out position);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestPoint = testPt;
                    segmentIndex = curIndex;
                    positionOnSegment = position;
                }
                curIndex++;
                if (curIndex == path.Count)
                {
                    curIndex = 0;
                }
            }
            {
                double distance, position;
                // End piece: the part up to endPosition begins at the segment's own start, so its
                // position needs no offset.
                var endPt = FindNearestPoint2D(GetUntil2D(path[endIndex], endPosition), point, out distance, out position);
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestPoint = endPt;
                    segmentIndex = endIndex;
                    positionOnSegment = position;
                }
            }
            return closestPoint;
        }

        /// <summary>
        /// Tests whether an angle in radians lies within a sweep of included radians from start,
        /// where a negative included angle sweeps clockwise. The angle is first shifted by whole
        /// turns into the one-turn window that begins at start in the sweep's direction, then
        /// compared with the sweep's end. Example: start 0, included π/2 and angle −π/4 becomes
        /// 7π/4, past π/2, so false; angle 2π + 0.1 becomes 0.1 and is inside.
        /// </summary>
        public static bool IsWithinAngle(double start, double included, double angle)
        {
            if (included < 0)
            {
                // Clockwise case: the angle is brought into (start − 2π, start] and is inside when
                // it has not gone below start + included.
                for (; angle > start; angle -= Math.PI * 2)
                {
                }
                for (; angle <= start - Math.PI * 2; angle += Math.PI * 2)
                {
                }
                return angle >= start + included;
            }
            // Counter-clockwise case: the angle is brought into [start, start + 2π) and compared
            // with start + included.
            while (angle < start)
            {
                angle += Math.PI * 2;
            }
            while (angle >= start + Math.PI * 2)
            {
                angle -= Math.PI * 2;
            }
            return angle <= start + included;
        }

        /// <summary>
        /// How far a point can travel along a direction before coming within minGap of a segment.
        /// The segment is grown into the outline of its minGap zone: circles of radius minGap at
        /// both ends, plus two lines offset by ±minGap for a straight segment, or concentric arcs
        /// at radius ± minGap for an arc. A ray from the point is intersected with each part, and
        /// the nearest hit is the answer; positive infinity means no hit.
        /// </summary>
        public static double HowFarCanIMoveIn2DDirection(DPoint2D point, Vector2D direction, DSegment2D segment,
            double minGap)
        {
            // Holds a mix of DCircle2D and DSegment2D objects, so it is typed as object and each
            // entry is checked by type when intersected.
            var dirPlus2DCutterRadius = new List<object>();

            DLine2D linSegment;
            var segCircle = new DCircle2D(segment.P1, minGap);
            var bounds = segCircle.Bounds;
            dirPlus2DCutterRadius.Add(segCircle);
            segCircle = new DCircle2D(segment.P2, minGap);
            bounds = bounds.Combine(segCircle.Bounds);
            dirPlus2DCutterRadius.Add(segCircle);
            // A degenerate segment whose ends coincide is represented by the end circles only.
            if (segment.P1 != segment.P2)
            {
                {
                    var line = segment as DLine2D;
                    if (line != null)
                    {
                        linSegment = line;
                        // offset is the line's normal scaled to minGap, giving one parallel line
                        // on each side.
                        var offset =
                            linSegment.Displacement.Rotate90().Normalized().Times(minGap);
                        var pt1 = new DPoint2D(linSegment.P1.ToVector2D().Plus(offset));
                        var pt2 = new DPoint2D(linSegment.P2.ToVector2D().Plus(offset));
                        dirPlus2DCutterRadius.Add(new DLine2D(pt1, pt2));
                        pt1 = new DPoint2D(linSegment.P1.ToVector2D().Minus(offset));
                        pt2 = new DPoint2D(linSegment.P2.ToVector2D().Minus(offset));
                        dirPlus2DCutterRadius.Add(new DLine2D(pt1, pt2));
                    }
                    else
                    {
                        var arc = (DArc2D)segment;
                        var arcRadius = arc.Radius;
                        var arcCentre = arc.Centre;
                        var arcSAngle = arc.StartAngleInRadians;
                        var arcSweep = arc.IncludedAngleInRadians;
                        var arc1 = new DArc2D(arcCentre, arcRadius + minGap, arcSAngle, arcSweep);
                        bounds = bounds.Combine(arc1.Bounds);
                        dirPlus2DCutterRadius.Add(arc1);
                        // The inner arc is added only while minGap is smaller than the radius;
                        // otherwise the zone around the arc has no inner edge.
                        if (minGap < arcRadius)
                        {
                            arc1 = new DArc2D(arcCentre, arcRadius - minGap, arcSAngle, arcSweep);
                            dirPlus2DCutterRadius.Add(arc1);
                        }
                    }
                }
            }
            // The ray is made as long as the distance to the farthest corner of the zone's
            // bounding box, so it reaches every point of the box that lies in the travel
            // direction.
            var p = point.ToVector2D();
            var longestMove =
                p.Minus(new Vector2D(bounds.XMin, bounds.YMin)).Length;
            longestMove = Math.Max(longestMove, p.Minus(new Vector2D(bounds.XMin, bounds.YMax)).Length);
            longestMove = Math.Max(longestMove, p.Minus(new Vector2D(bounds.XMax, bounds.YMax)).Length);
            longestMove = Math.Max(longestMove, p.Minus(new Vector2D(bounds.XMax, bounds.YMin)).Length);
            var movingLine =
                new DLine2D(point, new DPoint2D(p.Plus(direction.Normalized().Times(longestMove))));
            var touches = new List<DPoint2D>();
            foreach (var offsetSegment in dirPlus2DCutterRadius)
            {
                var offsetCircle = offsetSegment as DCircle2D;
                if (offsetCircle != null)
                {
                    touches.AddRange(Intersections.Intersect(offsetCircle, movingLine));
                    continue;
                }
                var segment1 = (DSegment2D)offsetSegment;
                touches.AddRange(Intersections.Intersect(segment1, movingLine));
            }
            var distance = double.PositiveInfinity;
            // The nearest crossing along the ray is the allowed travel; with no crossing the loop
            // leaves positive infinity.
            foreach (var touch in touches)
            {
                distance = Math.Min(distance, p.Minus(touch.ToVector2D()).Length);
            }
            return distance;
        }

        /// <summary>
        /// Same clearance test as the point-and-direction overload, but with the direction fixed to
        /// negative X. Before building anything it returns positive infinity when the point is left
        /// of the segment's box by more than minGap, or above or below it by more than minGap,
        /// because a leftward move cannot then come near the segment.
        /// </summary>
        public static double HowFarCanIMoveLeft(DPoint2D point, DSegment2D segment, double minGap)
        {
            var bounds = segment.Bounds;
            if (point.X < bounds.XMin - minGap)
            {
                return double.PositiveInfinity;
            }
            if (point.Y > bounds.YMax + minGap)
            {
                return double.PositiveInfinity;
            }
            if (point.Y < bounds.YMin - minGap)
            {
                return double.PositiveInfinity;
            }
            var moveLeft = new List<object>();
            {
                DLine2D linSegment;
                var segCircle = new DCircle2D(segment.P1, minGap);
                // bounds is reassigned here from the end circles, replacing the segment box that
                // the early checks used.
                bounds = segCircle.Bounds;
                moveLeft.Add(segCircle);
                segCircle = new DCircle2D(segment.P2, minGap);
                bounds = bounds.Combine(segCircle.Bounds);
                moveLeft.Add(segCircle);
                if (segment.P1 != segment.P2)
                {
                    {
                        var line = segment as DLine2D;
                        if (line != null)
                        {
                            linSegment = line;
                            var offset =
                                linSegment.Displacement.Rotate90().Normalized().Times(minGap);
                            var pt1 = new DPoint2D(linSegment.P1.ToVector2D().Plus(offset));
                            var pt2 = new DPoint2D(linSegment.P2.ToVector2D().Plus(offset));
                            moveLeft.Add(new DLine2D(pt1, pt2));
                            pt1 = new DPoint2D(linSegment.P1.ToVector2D().Minus(offset));
                            pt2 = new DPoint2D(linSegment.P2.ToVector2D().Minus(offset));
                            moveLeft.Add(new DLine2D(pt1, pt2));
                        }
                        else
                        {
                            var arc = (DArc2D)segment;
                            var arcRadius = arc.Radius;
                            var arcCentre = arc.Centre;
                            var arcSAngle = arc.StartAngleInRadians;
                            var arcSweep = arc.IncludedAngleInRadians;
                            var arc1 = new DArc2D(arcCentre, arcRadius + minGap, arcSAngle, arcSweep);
                            bounds = bounds.Combine(arc1.Bounds);
                            moveLeft.Add(arc1);
                            if (minGap < arcRadius)
                            {
                                arc1 = new DArc2D(arcCentre, arcRadius - minGap, arcSAngle, arcSweep);
                                moveLeft.Add(arc1);
                            }
                        }
                    }
                }
            }
            var p = point.ToVector2D();
            var longestMove =
                p.Minus(new Vector2D(bounds.XMin, bounds.YMin)).Length;
            longestMove = Math.Max(longestMove, p.Minus(new Vector2D(bounds.XMin, bounds.YMax)).Length);
            longestMove = Math.Max(longestMove, p.Minus(new Vector2D(bounds.XMax, bounds.YMax)).Length);
            longestMove = Math.Max(longestMove, p.Minus(new Vector2D(bounds.XMax, bounds.YMin)).Length);
            // The ray runs straight left, from the point to longestMove units in the negative X
            // direction.
            var movingLine = new DLine2D(point, new DPoint2D(point.X - longestMove, point.Y));
            var touches = new List<DPoint2D>();
            foreach (var offsetSegment in moveLeft)
            {
                var offsetCircle = offsetSegment as DCircle2D;
                if (offsetCircle != null)
                {
                    touches.AddRange(Intersections.Intersect(offsetCircle, movingLine));
                    continue;
                }
                var segment1 = (DSegment2D)offsetSegment;
                touches.AddRange(Intersections.Intersect(segment1, movingLine));
            }
            var distance = double.PositiveInfinity;
            foreach (var touch in touches)
            {
                distance = Math.Min(distance, p.Minus(touch.ToVector2D()).Length);
            }
            return distance;
        }

        /// <summary>
        /// How far one segment can travel along a direction before coming within minGap of another.
        /// Endpoint contacts are found by moving each end of the moving segment toward the fixed
        /// one, and each end of the fixed segment in the opposite direction toward the moving one,
        /// which is the same relative motion. Contacts between curved interiors are then added for
        /// arc pairs and for an arc paired with a line; no further test is made for two lines.
        /// </summary>
        public static double HowFarCanIMoveIn2DDirection(DSegment2D movingSegment, Vector2D direction,
            DSegment2D segment, double minGap)
        {
            direction = direction.Normalized();
            var oppositeDirection = direction.Times(-1);
            var distance = HowFarCanIMoveIn2DDirection(movingSegment.P1, direction, segment, minGap);
            distance = Math.Min(distance, HowFarCanIMoveIn2DDirection(movingSegment.P2, direction, segment, minGap));
            distance = Math.Min(distance, HowFarCanIMoveIn2DDirection(segment.P1, oppositeDirection, movingSegment, minGap));
            distance = Math.Min(distance, HowFarCanIMoveIn2DDirection(segment.P2, oppositeDirection, movingSegment, minGap));
            // circleMoving, circleArc, testOffsetSegment and testDirection describe the
            // arc-and-line case, whichever of the two is moving, for the shared block further
            // down.
            var circleMoving = false;
            DLine2D testOffsetSegment = null;
            Vector2D testDirection = default(Vector2D);
            DArc2D circleArc = null;
            var movArc = movingSegment as DArc2D;
            if (movArc != null)
            {
                var tstArc = segment as DArc2D;
                if (tstArc != null)
                {
                    // Arc against arc: the two full circles touch when their centres are the sum
                    // of the radii apart, so the moving centre's path is intersected with a circle
                    // of radius mc.Radius + tc.Radius around the fixed centre.
                    var mc = new DCircle2D(movArc.Centre, movArc.Radius);
                    var tc = new DCircle2D(tstArc.Centre, tstArc.Radius);
                    var distTestMoving = mc.Centre.ToVector2D().Minus(tc.Centre.ToVector2D()).Length;
                    var distTest = distTestMoving + tc.Radius;
                    var mcc = mc.Centre.ToVector2D();
                    // dirTest runs from the moving centre along the travel direction, as far as
                    // the centre distance plus the fixed radius.
                    var dirTest = new DLine2D(mc.Centre, new DPoint2D(mcc.Plus(direction.Normalized().Times(distTest))));
                    var arcRubs = Intersections.Intersect(new DCircle2D(tc.Centre, mc.Radius + tc.Radius), dirTest);
                    foreach (var arcRub in arcRubs)
                    {
                        var point = arcRub.ToVector2D();
                        var arcRubToCenter = tc.Centre.ToVector2D().Minus(point);
                        // A contact counts only when the direction from the contact position
                        // toward the fixed centre lies within the moving arc's angle, so the
                        // touching point is on the arc and not elsewhere on its circle; the travel
                        // is the distance the centre moves.
                        if (movArc.IsWithinAngle(Math.Atan2(arcRubToCenter.Y, arcRubToCenter.X)))
                        {
                            distance = Math.Min(distance, point.Minus(mcc).Length);
                        }
                    }
                }
                else
                {
                    // Moving arc against a fixed line: the arc's side points are followed along
                    // the travel direction, which the shared block gets by stepping back along
                    // oppositeDirection.
                    circleMoving = true;
                    circleArc = movArc;
                    testOffsetSegment = segment as DLine2D;
                    testDirection = oppositeDirection;
                }
            }
            else
            {
                var tstArc = segment as DArc2D;
                if (tstArc != null)
                {
                    // Moving line against a fixed arc: the arc's side points are followed
                    // backwards relative to the line, against the line's travel.
                    circleMoving = true;
                    circleArc = tstArc;
                    testOffsetSegment = movingSegment as DLine2D;
                    testDirection = direction;
                }
            }
            if (circleMoving)
            {
                var movingCircle = new DCircle2D(circleArc.Centre, circleArc.Radius);
                // towards90Offset is the line's normal scaled to the arc radius; the centre plus
                // and minus it are the circle points where the tangent is parallel to the line.
                var offsetlineo =
                    testOffsetSegment.Displacement;
                var offsetlinedir = offsetlineo.Normalized();
                var towards90Degree = offsetlinedir.Rotate90();
                var towards90Offset = towards90Degree.Times(movingCircle.Radius);
                var mcenter = movingCircle.Centre.ToVector2D();
                var centerPlus90 = mcenter.Plus(towards90Offset);
                var centerMinus90 = mcenter.Minus(towards90Offset);
                var plus90Angle = Math.Atan2(towards90Offset.Y, towards90Offset.X);
                double testLength;
                // With no finite limit yet, the probe ray is as long as the diagonal of the
                // combined bounding boxes; otherwise only contacts shorter than the current limit
                // matter, so the limit itself is used.
                if (double.IsPositiveInfinity(distance))
                {
                    var testBounds = testOffsetSegment.Bounds.Combine(circleArc.Bounds);
                    var height = testBounds.YMax - testBounds.YMin;
                    var width = testBounds.XMax - testBounds.XMin;
                    testLength = Math.Sqrt(height * height + width * width);
                }
                else
                {
                    testLength = distance;
                }
                // Each side point is used only if the arc actually covers that angle.
                if (circleArc.IsWithinAngle(plus90Angle))
                {
                    //"plus" means counter-clockwise
                    var testCcwLine = new DLine2D(new DPoint2D(centerPlus90),
                        new DPoint2D(centerPlus90.Minus(testDirection.Times(testLength))));
                    // A null intersection result is tolerated and adds no contact.
                    var ccwTouches = Intersections.Intersect(testCcwLine, testOffsetSegment);
                    if (ccwTouches != null)
                    {
                        foreach (var ccwTouch in ccwTouches)
                        {
                            distance = Math.Min(distance, ccwTouch.ToVector2D().Minus(centerPlus90).Length);
                        }
                    }
                }
                if (circleArc.IsWithinAngle(plus90Angle + Math.PI))
                {
                    //"Minus" means clockwise
                    var testCaLine = new DLine2D(new DPoint2D(centerMinus90),
                        new DPoint2D(centerMinus90.Minus(testDirection.Times(testLength))));
                    var caTouches = Intersections.Intersect(testCaLine, testOffsetSegment);
                    if (caTouches != null)
                    {
                        foreach (var caTouch in caTouches)
                        {
                            distance = Math.Min(distance, caTouch.ToVector2D().Minus(centerMinus90).Length);
                        }
                    }
                }
            }
            return distance;
        }

        /// <summary>
        /// Plan length of a segment. Lines use the length of their displacement, and arcs are
        /// computed from the chord between the endpoints and the included angle. Any non-arc is
        /// cast to DLine2D, so other types throw InvalidCastException, and a null segment throws
        /// ArgumentNullException.
        /// </summary>
        public static double Length2D(this DSegment2D segment)
        {
            if (segment == null)
            {
                throw new ArgumentNullException("segment");
            }
            {
                var arc = segment as DArc2D;
                if (arc != null)
                {
                    var inc = arc.IncludedAngleInRadians;
                    return DPoint2D.Distance(segment.P1, segment.P2) / MathExtention.Sgn(inc / 2);
                }
            }
            return ((DLine2D)segment).Displacement.Length;
        }

        /// <summary>
        /// Total plan length of a path; an empty path gives 0.
        /// </summary>
        public static double Length2D(IEnumerable<DSegment2D> path)
        {
            var ret = 0.0;
            foreach (var segment in path)
            {
                ret += Length2D(segment);
            }
            return ret;
        }

        /// <summary>
        /// 3D counterpart of Length2D: lines use the 3D displacement, so a rising line is longer
        /// than its plan, and arcs use the chord between P13D and P23D.
        /// </summary>
        public static double Length3D(this DSegment2D segment)
        {
            if (segment == null)
            {
                throw new ArgumentNullException("segment");
            }
            {
                var arc = segment as DArc2D;
                if (arc != null)
                {
                    var inc = arc.IncludedAngleInRadians;
                    return DPoint3D.Distance(segment.P13D, segment.P23D) / MathExtention.Sgn(inc / 2);
                }
            }
            return ((DLine2D)segment).Displacement3D.Length;
        }

        /// <summary>
        /// Total 3D length of a path; an empty path gives 0.
        /// </summary>
        public static double Length3D(IEnumerable<DSegment2D> path)
        {
            var ret = 0.0;
            foreach (var segment in path)
            {
                ret += Length3D(segment);
            }
            return ret;
        }

        /// <summary>
        /// Builds a copy of a segment shifted sideways by displacement. A line moves along its
        /// left-hand normal (−dy, dx), scaled so the shift equals displacement; e.g. (0,0)-(10,0)
        /// with displacement 2 gives cos 0.2, offsets 0 and 2, and the line (0,2)-(10,2). Any
        /// non-line is cast to DArc2D and keeps its centre, start angle and sweep while its radius
        /// changes.
        /// </summary>
        public static DSegment2D Parallel(DSegment2D segment, double displacement)
        {
            if (segment is DLine2D)
            {
                var line = (DLine2D)segment;
                var dx = line.P2.X - line.P1.X;
                var dy = line.P2.Y - line.P1.Y;
                var pathLength = Math.Sqrt(dx * dx + dy * dy);
                var cos = displacement / pathLength;
                var offB = -dy * cos;
                var offA = dx * cos;
                return new DLine2D(line.P1.X + offB, line.P1.Y + offA, line.P2.X + offB, line.P2.Y + offA);
            }
            {
                var arc = (DArc2D)segment;
                var r = arc.Radius;
                var sweep = arc.IncludedAngleInRadians;
                // For a positive sweep the radius shrinks by displacement, and null is returned
                // when that would leave no radius; for a negative sweep the radius grows by
                // displacement. Example: radius 5 with a positive sweep and displacement 2 gives
                // radius 3, while displacement 5 gives null.
                if (sweep > 0)
                {
                    //This is an outer arc and so shrink it to create an inner track
                    if (displacement >= r)
                    {
                        return null;
                    }
                    displacement = -displacement;
                }
                return new DArc2D(arc.Centre, arc.Radius + displacement, arc.StartAngleInRadians, sweep);
            }
        }

        /// <summary>
        /// Flattens an arc into straight lines whose sagitta stays within maxError and whose step
        /// angle never exceeds maxAngleRadians. Inner points are placed at equal angular steps from
        /// P1, and the last line ends exactly at P2, so it is usually shorter than the others.
        /// </summary>
        public static IList<DLine2D> ToLines(this DArc2D arc, double maxError, double maxAngleRadians)
        {
            // A shallow arc whose bulge times chord is under maxError is replaced by its chord
            // alone.
            if (Math.Abs(arc.Bulge) * DPoint2D.Distance(arc.P1, arc.P2) < maxError)
            {
                var lll = new List<DLine2D>();
                lll.Add(new DLine2D(arc.P1, arc.P2));
                return lll;
            }
            double deltaAngle;
            var radius = arc.Radius;
            if (arc.Radius > maxError)
            {
                // Step angle for a chord whose sagitta equals maxError, from r(1 − cos(δ/2)) =
                // maxError. Example: radius 10 and maxError 0.1 give 2·acos(0.99) ≈ 0.283 rad,
                // which is then capped at maxAngleRadians.
                deltaAngle = 2 * Math.Acos((radius - maxError) / radius);
                if (deltaAngle > maxAngleRadians)
                {
                    deltaAngle = maxAngleRadians;
                }
            }
            else
            {
                // When the radius is not larger than maxError, the step falls back to
                // maxAngleRadians.
                deltaAngle = maxAngleRadians;
            }
            var remainingAngle = arc.IncludedAngleInRadians;
            if (remainingAngle < 0)
            {
                // Clockwise arcs step with a negative angle, so remainingAngle moves toward zero
                // from the negative side.
                deltaAngle = -deltaAngle;
            }
            var points = new List<DPoint2D>();
            points.Add(arc.P1);
            // Each inner point is placed measured back from EndAngleInRadians by the angle still
            // remaining.
            var angle1 = arc.EndAngleInRadians;
            var center = arc.Centre.ToVector2D();
            remainingAngle -= deltaAngle;
            // Points are added while remainingAngle keeps the sweep's sign. Example: included 1.0
            // and step 0.3 leave 0.7, 0.4 and 0.1, giving three inner points, and then −0.2 stops
            // the loop; with P1 and P2 that makes five points and four lines.
            while ((deltaAngle < 0) == (remainingAngle < 0))
            {
                points.Add(new DPoint2D(center.Plus(new Vector2D(angle1 - remainingAngle).Times(radius))));
                remainingAngle -= deltaAngle;
            }
            points.Add(arc.P2);
            var lines = new List<DLine2D>();
            for (var index = 0; index < points.Count - 1; index++)
            {
                lines.Add(new DLine2D(points[index], points[index + 1]));
            }
            return lines;
        }

        /// <summary>
        /// 3D version of ToLines: same step angle and point placement, with each inner height
        /// interpolated between Z1 and Z2 by the fraction of the sweep already covered, and the
        /// ends taken from P13D and P23D.
        /// </summary>
        public static IList<DLine3D> ToLines3D(DArc2D arc, double maxError, double maxAngleRadians)
        {
            if (Math.Abs(arc.Bulge) * DPoint3D.Distance(arc.P13D, arc.P23D) < maxError)
            {
                var lll = new List<DLine3D>();
                lll.Add(new DLine3D(arc.P13D, arc.P23D));
                return lll;
            }
            double deltaAngle;
            var radius = arc.Radius;
            if (arc.Radius > maxError)
            {
                deltaAngle = 2 * Math.Acos((radius - maxError) / radius);
                if (deltaAngle > maxAngleRadians)
                {
                    deltaAngle = maxAngleRadians;
                }
            }
            else
            {
                deltaAngle = maxAngleRadians;
            }
            var totalAngle = arc.IncludedAngleInRadians;
            var remainingAngle = totalAngle;
            if (remainingAngle < 0)
            {
                deltaAngle = -deltaAngle;
            }
            var points = new List<DPoint3D>();
            points.Add(arc.P13D);
            var angle1 = arc.EndAngleInRadians;
            var center = arc.Centre.ToVector2D();
            remainingAngle -= deltaAngle;
            while ((deltaAngle < 0) == (remainingAngle < 0))
            {
                // The height is Z1 + (Z2 − Z1)·(1 − remaining/total); e.g. Z1 0 and Z2 10 with a
                // quarter of the sweep covered gives 2.5.
                points.Add(
                    new DPoint3D(
                        center.Plus(new Vector2D(angle1 - remainingAngle).Times(radius)), 
                        arc.Z1 + ((arc.Z2 - arc.Z1)*(1 - (remainingAngle/totalAngle)))));
                remainingAngle -= deltaAngle;
            }
            points.Add(arc.P23D);
            var lines = new List<DLine3D>();
            for (var index = 0; index < points.Count - 1; index++)
            {
                lines.Add(new DLine3D(points[index], points[index + 1]));
            }
            return lines;
        }

        /// <summary>
        /// Flattens a whole path to lines. Lines pass through DSegment2D.Duplicate, arcs are
        /// expanded with ToLines, and any other segment type throws ArgumentException. Output order
        /// follows the input, so the result traces the same route.
        /// </summary>
        public static IList<DLine2D> ToLines(this IList<DSegment2D> path, double maxError, double maxAngleRadians)
        {
            var line = new List<DLine2D>();
            foreach (var s in path)
            {
                if (s is DLine2D)
                {
                    line.Add((DLine2D)DSegment2D.Duplicate(s));
                    continue;
                }
                var arc = s as DArc2D;
                if (arc == null)
                {
                    throw new ArgumentException("Unknown segment type " + s.GetType().Name, "path");
                }
                foreach (var ln in ToLines(arc, maxError, maxAngleRadians))
                {
                    line.Add(ln);
                }
            }
            return line;
        }

        /// <summary>
        /// Leaves the path alone when IsPathCounterClockWise already reports true; otherwise hands
        /// it to DSegment2D.Swap.
        /// </summary>
        public static void ForcePathCounterClockWise(IList<DSegment2D> path)
        {
            if (!IsPathCounterClockWise(path))
            {
                DSegment2D.Swap(path);
            }
        }

        /// <summary>
        /// Orientation comes from the sign of AreaLineIntegral, with a positive value reported as
        /// counter-clockwise. Paths of fewer than three segments are reported as counter-clockwise
        /// without computing anything.
        /// </summary>
        public static bool IsPathCounterClockWise(IList<DSegment2D> path)
        {
            if (path.Count < 3)
            {
                return true;
            }
            return AreaLineIntegral(path) > 0;
        }

        /// <summary>
        /// Point at a 3D length along a segment, clamped to P13D at or below 0 and to P23D at or
        /// beyond the segment's 3D length. For a curved arc the start point is rotated about the
        /// centre by length/radius, clockwise for a negative bulge, with height interpolated
        /// linearly along the length. Lines and flat arcs step from P13D along the unit 3D
        /// direction.
        /// </summary>
        public static DPoint3D GetPoint3D(this DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment >= Length3D(segment))
            {
                return segment.P23D;
            }
            if (lengthAlongSegment <= 0)
            {
                return segment.P13D;
            }
            {
                var arc = segment as DArc2D;
                if (!ReferenceEquals(arc, null) && arc.Bulge != 0)
                {
                    var length = Length3D(arc);
                    var Centre = arc.Centre;
                    var Radius = arc.Radius;
                    // alpha is the turn in radians; e.g. radius 2 and length π give a quarter turn
                    // of π/2.
                    var alpha = arc.Bulge > 0 ? lengthAlongSegment / Radius : -lengthAlongSegment / Radius;
                    var cos = Math.Cos(alpha);
                    var sin = Math.Sin(alpha);
                    var oneMinusCos = MathExtention.OneMinusCos(alpha);
                    var cos1 = arc.P1;
                    // Rotation of P1 about the centre by alpha, written out as x' = cx + cos·(x −
                    // cx) − sin·(y − cy) and y' = cy + sin·(x − cx) + cos·(y − cy).
                    return new DPoint3D(
                        cos * cos1.X - sin * cos1.Y + oneMinusCos * Centre.X + sin * Centre.Y,
                        sin * cos1.X + cos * cos1.Y - sin * Centre.X + oneMinusCos * Centre.Y,
                        arc.Z1 + lengthAlongSegment / length * (arc.Z2 - arc.Z1));
                }
            }
            var line = segment;
            return line.P13D + new DPoint3D(line.P23D.ToVector3D().Minus(line.P13D.ToVector3D()).Normalized().Times(lengthAlongSegment));
        }

        /// <summary>
        /// Path point at a 3D distance, discarding the segment index and offset.
        /// </summary>
        public static DPoint3D GetPoint3D(IList<DSegment2D> segments, double distance)
        {
            int i;
            double d;
            return GetPoint3D(segments, distance, out i, out d);
        }

        /// <summary>
        /// Walks the path subtracting each segment's 3D length until the distance falls within a
        /// segment, then returns the point there with that segment's index and offset. A null path
        /// gives null and a distance at or below 0 gives the first segment's start. A distance past
        /// the end gives the last segment's end, with segmentNumber left equal to the segment count
        /// and the offset left at 0.
        /// </summary>
        public static DPoint3D GetPoint3D(IList<DSegment2D> segments, double distance, out int segmentNumber,
            out double distanceAlongSegment)
        {
            segmentNumber = 0;
            distanceAlongSegment = 0;
            if (segments == null)
            {
                return null;
            }
            if (distance <= 0)
            {
                return segments[0].P13D;
            }
            double remainder = distance;
            DSegment2D segment = null;
            for (segmentNumber = 0; segmentNumber < segments.Count; segmentNumber++)
            {
                var length = Length3D(segments[segmentNumber]);
                // Landing exactly on a segment end returns that end and reports the full segment
                // length, so the position stays on the earlier segment rather than at 0 on the
                // next.
                if (length == remainder)
                {
                    distanceAlongSegment = length;
                    return segments[segmentNumber].P23D;
                }
                if (length < remainder)
                {
                    remainder -= length;
                }
                else
                {
                    distanceAlongSegment = remainder;
                    return GetPoint3D(segments[segmentNumber], remainder);
                }
                segment = segments[segmentNumber];
            }
            if (segment != null)
            {
                return segment.P23D;
            }
            return null;
        }

        /// <summary>
        /// Plan counterpart of GetPoint3D for one segment: clamped to P1 and P2 by plan length,
        /// rotating P1 about the centre for curved arcs and stepping along the unit chord direction
        /// otherwise.
        /// </summary>
        public static DPoint2D GetPoint2D(this DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment >= Length2D(segment))
            {
                return segment.P2;
            }
            if (lengthAlongSegment <= 0)
            {
                return segment.P1;
            }
            {
                var arc = segment as DArc2D;
                if (!ReferenceEquals(arc, null) && arc.Bulge != 0)
                {
                    var Centre = arc.Centre;
                    var Radius = arc.Radius;
                    var alpha = arc.Bulge > 0 ? lengthAlongSegment / Radius : -lengthAlongSegment / Radius;
                    var cos = Math.Cos(alpha);
                    var sin = Math.Sin(alpha);
                    var oneMinusCos = MathExtention.OneMinusCos(alpha);
                    var cos1 = arc.P1;
                    return new DPoint2D(
                        cos * cos1.X - sin * cos1.Y + oneMinusCos * Centre.X + sin * Centre.Y,
                        sin * cos1.X + cos * cos1.Y - sin * Centre.X + oneMinusCos * Centre.Y);
                }
            }
            var line = segment;
            return line.P1 + new DPoint2D(line.P2.ToVector2D().Minus(line.P1.ToVector2D()).Normalized().Times(lengthAlongSegment));
        }

        /// <summary>
        /// Plan point at a distance along a path of any enumerable kind. A null path gives null, a
        /// distance at or below 0 gives the first segment's P1, an exact segment end returns that
        /// end, and a distance past the end returns the last P2.
        /// </summary>
        public static DPoint2D GetPoint2D(IEnumerable<DSegment2D> segments, double distance)
        {
            if (segments == null)
            {
                return null;
            }
            if (distance <= 0)
            {
                // The loop returns on the first segment, so it only reads the start; with no
                // segments it falls through to the walk below, which also finds nothing and
                // returns null.
                foreach (var s in segments)
                {
                    return s.P1;
                }
            }
            double remainder = distance;
            DSegment2D segment = null;
            foreach (var s1 in segments)
            {
                var length = Length2D(s1);
                if (length == remainder)
                {
                    return s1.P2;
                }
                if (length < remainder)
                {
                    remainder -= length;
                }
                else
                {
                    return GetPoint2D(s1, remainder);
                }
                segment = s1;
            }
            if (segment != null)
            {
                return segment.P2;
            }
            return null;
        }

        /// <summary>
        /// Moves a signed length along a closed path from a segment index and offset, wrapping at
        /// both ends, and returns the point reached with its segment index and offset. Positive
        /// lengths go forward and negative ones backward. Example: with segments of length 10, 4
        /// and 6, starting at index 0 offset 8 with length 7, 2 is used on segment 0, the remaining
        /// 5 passes segment 1 (4), and the walk lands at index 2 offset 1.
        /// </summary>
        public static DPoint2D GetNextPoint2D(IList<DSegment2D> segments, int startIndex, double startDisplacement,
            double inputLength, out int endIndex, out double endDisplacement)
        {
            if (inputLength >= 0)
            {
                var remainder = inputLength;
                endIndex = startIndex;
                var currentLength = Length2D(segments[startIndex]);
                // The walk stays within the starting segment when the target offset does not
                // exceed its length; otherwise the rest of that segment is used up and the walk
                // moves on.
                if (remainder + startDisplacement > currentLength)
                {
                    remainder -= currentLength - startDisplacement;
                    endIndex++;
                    if (endIndex == segments.Count)
                    {
                        endIndex = 0;
                    }
                    currentLength = Length2D(segments[endIndex]);
                    // Whole segments are skipped while shorter than what is left; a remainder
                    // equal to a segment's length stops on that segment at its end.
                    while (currentLength < remainder)
                    {
                        remainder -= currentLength;
                        endIndex++;
                        if (endIndex == segments.Count)
                        {
                            endIndex = 0;
                        }
                        currentLength = Length2D(segments[endIndex]);
                    }
                    endDisplacement = remainder;
                }
                else
                {
                    endDisplacement = remainder + startDisplacement;
                }
            }
            else
            {
                var remainder = -inputLength;
                endIndex = startIndex;
                // Backward moves count from the segment start: the walk stays within the starting
                // segment when the length back is no more than the offset.
                if (remainder > startDisplacement)
                {
                    remainder -= startDisplacement;
                    endIndex--;
                    if (endIndex < 0)
                    {
                        endIndex = segments.Count - 1;
                    }
                    var currentLength = Length2D(segments[endIndex]);
                    while (currentLength < remainder)
                    {
                        remainder -= currentLength;
                        endIndex--;
                        if (endIndex < 0)
                        {
                            endIndex = segments.Count - 1;
                        }
                        currentLength = Length2D(segments[endIndex]);
                    }
                    // The remainder was measured back from the end of the segment reached, so the
                    // offset from its start is its length minus the remainder.
                    endDisplacement = currentLength - remainder;
                }
                else
                {
                    endDisplacement = startDisplacement - remainder;
                }
            }
            return GetPoint2D(segments[endIndex], endDisplacement);
        }

        /// <summary>
        /// The part of a segment after a 3D length along it. At or below 0 the whole segment is
        /// duplicated, and at or beyond the end a zero-length line at P2 is returned. An arc gets a
        /// new start at P1 rotated by length/radius, and a line gets a new start stepped along its
        /// 3D direction, keeping P23D.
        /// </summary>
        public static DSegment2D GetRemainderAfter3D(this DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment <= 0)
            {
                return DSegment2D.Duplicate(segment);
            }
            var length = Length3D(segment);
            if (lengthAlongSegment >= length)
            {
                return new DLine2D(segment.P2, segment.P2);
            }
            {
                var arc = segment as DArc2D;
                if (!ReferenceEquals(arc, null))
                {
                    var Centre = arc.Centre;
                    var Radius = arc.Radius;
                    var alpha = arc.Bulge > 0 ? lengthAlongSegment / Radius : -lengthAlongSegment / Radius;
                    var cos = Math.Cos(alpha);
                    var sin = Math.Sin(alpha);
                    var oneMinusCos = MathExtention.OneMinusCos(alpha);
                    var cos1 = arc.P1;
                    var p1 = new DPoint2D(
                        cos * cos1.X - sin * cos1.Y + oneMinusCos * Centre.X + sin * Centre.Y,
                        sin * cos1.X + cos * cos1.Y - sin * Centre.X + oneMinusCos * Centre.Y);
                    // The new arc's third argument is the tangent of a quarter of the remaining
                    // turn, with the bulge's sign carried into that turn.
                    var increment = arc.Bulge > 0 ? (length - lengthAlongSegment) / Radius : -(length - lengthAlongSegment) / Radius;
                    return new DArc2D(p1, arc.P2, Math.Tan(increment / 4));
                }
                var line = (DLine2D)segment;
                var p13 = line.P13D.ToVector3D();
                var dp3 = line.Displacement3D;
                return new DLine3D(new DPoint3D(p13.Plus(dp3.Normalized().Times(lengthAlongSegment))), line.P23D);
            }
        }

        /// <summary>
        /// Plan version of GetRemainderAfter3D, using Length2D for the clamping and the line's plan
        /// displacement for the new start.
        /// </summary>
        public static DSegment2D GetRemainderAfter2D(this DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment <= 0)
            {
                return DSegment2D.Duplicate(segment);
            }
            var length = Length2D(segment);
            if (lengthAlongSegment >= length)
            {
                return new DLine2D(segment.P2, segment.P2);
            }
            {
                var arc = segment as DArc2D;
                if (!ReferenceEquals(arc, null))
                {
                    var Centre = arc.Centre;
                    var Radius = arc.Radius;
                    var alpha = arc.Bulge > 0 ? lengthAlongSegment / Radius : -lengthAlongSegment / Radius;
                    var cos = Math.Cos(alpha);
                    var sin = Math.Sin(alpha);
                    var oneMinusCos = MathExtention.OneMinusCos(alpha);
                    var cos1 = arc.P1;
                    var p1 = new DPoint2D(
                        cos * cos1.X - sin * cos1.Y + oneMinusCos * Centre.X + sin * Centre.Y,
                        sin * cos1.X + cos * cos1.Y - sin * Centre.X + oneMinusCos * Centre.Y);
                    var increment = arc.Bulge > 0 ? (length - lengthAlongSegment) / Radius : -(length - lengthAlongSegment) / Radius;
                    return new DArc2D(p1, arc.P2, Math.Tan(increment / 4));
                }
                var line = (DLine2D)segment;
                var p1v = line.Position;
                var dp = line.Displacement;
                return new DLine2D(new DPoint2D(p1v.Plus(dp.Normalized().Times(lengthAlongSegment))), line.P2);
            }
        }

        /// <summary>
        /// Drops the first lengthAlongSegment of a path: whole segments before that length are
        /// skipped, the segment containing it is trimmed, and all later segments are duplicated. A
        /// length exactly at a segment end starts the result with the next segment, and a length
        /// past the whole path gives an empty list.
        /// </summary>
        public static IList<DSegment2D> GetRemainderAfter2D(IList<DSegment2D> segments, double lengthAlongSegment)
        {
            var ret = new List<DSegment2D>();
            var lengthLeft = lengthAlongSegment;
            for (var index = 0; index < segments.Count; index++)
            {
                var l = Length2D(segments[index]);
                if (l < lengthLeft)
                {
                    lengthLeft = lengthLeft - l;
                    continue;
                }
                if (l == lengthLeft)
                {
                    for (var index1 = index + 1; index1 < segments.Count; index1++)
                    {
                        ret.Add(DSegment2D.Duplicate(segments[index1]));
                    }
                    break;
                }
                ret.Add(GetRemainderAfter2D(segments[index], lengthLeft));
                for (var index1 = index + 1; index1 < segments.Count; index1++)
                {
                    ret.Add(DSegment2D.Duplicate(segments[index1]));
                }
                break;
            }
            return ret;
        }

        /// <summary>
        /// The part of a segment up to a 3D length along it. Lengths at or below 0 give a
        /// zero-length DLine3D at the start, and lengths at or beyond the end give a duplicate.
        /// Otherwise the result is an arc from P1 to P1 rotated by length/radius, or a line
        /// shortened along its 3D direction.
        /// </summary>
        public static DSegment2D GetUntil3D(this DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment <= 0)
            {
                return new DLine3D(segment.P13D, segment.P13D);
            }
            var length = Length3D(segment);
            if (lengthAlongSegment >= length)
            {
                return DSegment2D.Duplicate(segment);
            }
            {
                var arc = segment as DArc2D;
                if (!ReferenceEquals(arc, null))
                {
                    var Centre = arc.Centre;
                    var Radius = arc.Radius;
                    var alpha = arc.Bulge > 0 ? lengthAlongSegment / Radius : -lengthAlongSegment / Radius;
                    var cos = Math.Cos(alpha);
                    var sin = Math.Sin(alpha);
                    var oneMinusCos = MathExtention.OneMinusCos(alpha);
                    var cos1 = arc.P1;
                    var p12 = new DPoint2D(
                        cos * cos1.X - sin * cos1.Y + oneMinusCos * Centre.X + sin * Centre.Y,
                        sin * cos1.X + cos * cos1.Y - sin * Centre.X + oneMinusCos * Centre.Y);
                    // The shortened arc's third argument is tan(alpha/4), from the same signed
                    // turn used to find its end.
                    return new DArc2D(cos1, p12, Math.Tan(alpha / 4));
                }
            }
            var line = (DLine2D)segment;
            var p1 = line.P13D;
            var p13 = line.P13D.ToVector3D();
            return new DLine3D(p1, new DPoint3D(p13.Plus(line.Displacement3D.Normalized().Times(lengthAlongSegment))));
        }

        /// <summary>
        /// Plan version of GetUntil3D, clamped by Length2D and returning DLine2D pieces for lines.
        /// </summary>
        public static DSegment2D GetUntil2D(this DSegment2D segment, double lengthAlongSegment)
        {
            if (lengthAlongSegment <= 0)
            {
                return new DLine2D(segment.P1, segment.P1);
            }
            if (lengthAlongSegment >= Length2D(segment))
            {
                return DSegment2D.Duplicate(segment);
            }
            {
                var arc = segment as DArc2D;
                if (!ReferenceEquals(arc, null))
                {
                    var Centre = arc.Centre;
                    var Radius = arc.Radius;
                    var alpha = arc.Bulge > 0 ? lengthAlongSegment / Radius : -lengthAlongSegment / Radius;
                    var cos = Math.Cos(alpha);
                    var sin = Math.Sin(alpha);
                    var oneMinusCos = MathExtention.OneMinusCos(alpha);
                    var cos1 = arc.P1;
                    var p12 = new DPoint2D(
                        cos * cos1.X - sin * cos1.Y + oneMinusCos * Centre.X + sin * Centre.Y,
                        sin * cos1.X + cos * cos1.Y - sin * Centre.X + oneMinusCos * Centre.Y);
                    return new DArc2D(cos1, p12, Math.Tan(alpha / 4));
                }
            }
            var line = (DLine2D)segment;
            var p1 = line.P1;
            var p13 = line.Position;
            return new DLine2D(p1, new DPoint2D(p13.Plus(line.Displacement.Normalized().Times(lengthAlongSegment))));
        }

        /// <summary>
        /// Keeps the first distance of a path: whole segments are duplicated while they fit, the
        /// segment where the distance ends is trimmed with GetUntil2D, and the walk stops there. An
        /// exact fit ends with a whole duplicate, and a distance past the end gives duplicates of
        /// all segments.
        /// </summary>
        public static IList<DSegment2D> GetUntil2D(IEnumerable<DSegment2D> segments, double distance)
        {
            var ret = new List<DSegment2D>();
            var remainder = distance;
            foreach (var segment in segments)
            {
                var length = Length2D(segment);
                if (length == remainder)
                {
                    ret.Add(DSegment2D.Duplicate(segment));
                    break;
                }
                if (length < remainder)
                {
                    ret.Add(DSegment2D.Duplicate(segment));
                    remainder -= length;
                }
                else
                {
                    ret.Add(GetUntil2D(segment, remainder));
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Gives a segment one constant height: arcs become DArc3D, lines become DLine3D with both
        /// ends at that height, and other segment types throw InvalidOperationException.
        /// </summary>
        public static DSegment2D SetHeight(DSegment2D segment, double height)
        {
            if (segment == null)
            {
                throw new ArgumentNullException("segment");
            }
            {
                var arc = segment as DArc2D;
                if (arc != null)
                {
                    return new DArc3D(arc, height);
                }
            }
            if (!(segment is DLine2D))
            {
                throw new InvalidOperationException();
            }
            return new DLine3D(segment.P1.X, segment.P1.Y, height, segment.P2.X, segment.P2.Y, height);
        }

        /// <summary>
        /// Distance from a segment's start to a point's position along it. For arcs, the point's
        /// angle about the centre is shifted by whole turns into the one-turn window after the
        /// start in the arc's direction, and the angle from the start times the radius is returned;
        /// e.g. radius 2 with the point a quarter turn on gives π. For lines it is the signed
        /// projection onto the line's direction, so points before P1 give negative values and
        /// points past P2 give values greater than the line's length.
        /// </summary>
        public static double DistanceAlongSegment(DSegment2D segment, DPoint2D point)
        {
            if (segment == null)
            {
                throw new ArgumentNullException("segment");
            }
            if (point == null)
            {
                throw new ArgumentNullException("point");
            }
            {
                var arc = segment as DArc2D;
                if (arc != null)
                {
                    var c = point.ToVector2D().Minus(arc.Centre.ToVector2D());
                    var atan2 = Math.Atan2(c.Y, c.X);
                    // Counter-clockwise arcs map the angle into [start, start + 2π), and clockwise
                    // arcs into (start − 2π, start].
                    if (arc.IncludedAngleInRadians > 0)
                    {
                        while (atan2 < arc.StartAngleInRadians)
                        {
                            atan2 += Math.PI * 2;
                        }
                        while (atan2 >= arc.StartAngleInRadians + Math.PI * 2)
                        {
                            atan2 -= Math.PI * 2;
                        }
                    }
                    else
                    {
                        while (atan2 > arc.StartAngleInRadians)
                        {
                            atan2 -= Math.PI * 2;
                        }
                        while (atan2 <= arc.StartAngleInRadians - Math.PI * 2)
                        {
                            atan2 += Math.PI * 2;
                        }
                    }
                    atan2 -= arc.StartAngleInRadians;
                    return Math.Abs(atan2 * arc.Radius);
                }
            }
            {
                var line = segment as DLine2D;
                if (line == null)
                {
                    throw new InvalidOperationException();
                }
                var d =
                    line.Displacement;
                var direction = d.Normalized();
                var dif =
                    point.ToVector2D();
                return direction.Dot(dif.Minus(line.P1.ToVector2D()));
            }
        }

        /// <summary>
        /// Unit tangent in the direction of travel at a length along a segment. Lines and flat arcs
        /// use the chord direction. Curved arcs take the radius direction at that point and turn it
        /// a quarter turn, with Rotate90 for a positive sweep and RotateNeg90 for a negative one.
        /// </summary>
        public static Vector2D TangentAt2D(this DSegment2D segment, double lengthAlongSegment)
        {
            DArc2D arc = null;
            {
                var arc1 = segment as DArc2D;
                if (arc1 != null)
                {
                    arc = arc1;
                }
            }
            if (segment is DLine2D || (arc != null && arc.Bulge == 0))
            {
                var displacement = segment.P2.ToVector2D().Minus(segment.P1.ToVector2D());
                return displacement.Normalized();
            }
            if (arc == null)
            {
                throw new InvalidOperationException("Unknown segment type");
            }
            var pt = GetPoint2D(segment, lengthAlongSegment);
            var center = arc.Centre;
            if (arc.IncludedAngleInRadians > 0)
            {
                var dpv = pt.ToVector2D();
                var v = dpv.Minus(center.ToVector2D());
                var direction = v.Normalized();
                return direction.Rotate90();
            }
            var dpv1 = pt.ToVector2D();
            var v1 = dpv1.Minus(center.ToVector2D());
            var direction1 = v1.Normalized();
            return direction1.RotateNeg90();
        }

        /// <summary>
        /// The tangent turned by Rotate90, so the side the normal points to follows the direction
        /// of travel.
        /// </summary>
        public static Vector2D NormalAt2D(DSegment2D segment, double lengthAlongSegment)
        {
            return TangentAt2D(segment, lengthAlongSegment).Rotate90();
        }

        /// <summary>
        /// Joins consecutive points into lines without closing the loop, so n points give n − 1
        /// segments and fewer than two points give an empty list.
        /// </summary>
        public static IList<DSegment2D> ConvertPointsToSegments(IList<DPoint2D> path)
        {
            var ret = new List<DSegment2D>();
            var previous = path.Count > 0 ? path[0] : null;
            for (var index = 1; index < path.Count; index++)
            {
                ret.Add(new DLine2D(previous, path[index]));
                previous = path[index];
            }
            return ret;
        }

        /// <summary>
        /// 3D version: consecutive points become DLine3D segments that keep each point's Z, again
        /// without a closing edge.
        /// </summary>
        public static IList<DSegment2D> ConvertPointsToSegments(IList<DPoint3D> path)
        {
            var ret = new List<DSegment2D>();
            var previous = path.Count > 0 ? path[0] : null;
            for (var index = 1; index < path.Count; index++)
            {
                var line = new DLine3D(previous.X, previous.Y, previous.Z, path[index].X, path[index].Y,
                    path[index].Z);
                ret.Add(line);
                previous = path[index];
            }
            return ret;
        }

        /// <summary>
        /// Point-in-area test for a closed outline, passed on to the coordinate overload.
        /// </summary>
        public static bool IsWithin2D(this IList<DSegment2D> closedArea, DPoint2D point)
        {
            return IsWithin2D(closedArea, point.X, point.Y);
        }

        /// <summary>
        /// Winding test. It sums, in degrees, the signed angle each segment subtends at the point,
        /// plus a straight closing step wherever a segment does not start where the previous one
        /// ended, including from the last segment's end to the first segment's start. A total
        /// beyond ±180 means the outline winds round the point, so the point is inside. An empty
        /// outline is never inside.
        /// </summary>
        public static bool IsWithin2D(IList<DSegment2D> closedArea, double x, double y)
        {
            if (closedArea.Count == 0)
            {
                return false;
            }
            var degrees = 0.0;
            var previous = closedArea[closedArea.Count - 1].P2;
            foreach (var segment in closedArea)
            {
                var p1 = segment.P1;
                if (p1 != (previous))
                {
                    // Gaps between segments are bridged with a straight step so the angle sum
                    // still goes round a closed loop.
                    degrees += DeltaAngle2D(previous, new DPoint2D(x, y), p1);
                }
                degrees += GetDegrees(segment, x, y);
                previous = segment.P2;
            }
            return degrees > 180 || degrees < -180;
        }

        /// <summary>
        /// Same winding test for a polygon given as vertices, closing from the last vertex back to
        /// the first; an empty polygon gives false.
        /// </summary>
        public static bool IsWithin2D(IList<Vector2D> closedArea, Vector2D vector)
        {
            if (closedArea.Count == 0)
            {
                return false;
            }
            var degrees = 0.0;
            var previous = closedArea[closedArea.Count - 1];
            foreach (var vect in closedArea)
            {
                degrees += DeltaAngle2D(previous, vector, vect);
                previous = vect;
            }
            return degrees > 180 || degrees < -180;
        }

        /// <summary>
        /// Vertex winding test in plan, ignoring the Z of both the polygon and the point.
        /// </summary>
        public static bool IsWithin2D(IList<Vector3D> closedArea, Vector3D vector)
        {
            if (closedArea.Count == 0)
            {
                return false;
            }
            var degrees = 0.0;
            var previous = closedArea[closedArea.Count - 1];
            foreach (var vect in closedArea)
            {
                degrees += DeltaAngle2D(previous.ToVector2D(), vector.ToVector2D(), vect.ToVector2D());
                previous = vect;
            }
            return degrees > 180 || degrees < -180;
        }

        /// <summary>
        /// Direction from Point1 to Point2 as an angle in [0, 2π). Axis-aligned and coincident
        /// cases are set directly, and the others use Atan plus a quadrant correction. Examples:
        /// from the origin to (−1,−1) gives π/4 + π = 5π/4, to (1,−1) gives −π/4 + 2π = 7π/4, and
        /// identical points give 0.
        /// </summary>
        public static double AngleBetween(DPoint2D Point1, DPoint2D Point2)
        {
            double TanAngle;
            var AngleBetween = 0.0;
            TanAngle = Point2.X - Point1.X;
            var dAngle = Point2.Y - Point1.Y;
            if (TanAngle == 0)
            {
                if (dAngle == 0)
                {
                    AngleBetween = 0;
                }
                else if (dAngle > 0)
                {
                    AngleBetween = Math.PI / 2;
                }
                else
                {
                    AngleBetween = Math.PI * 3 / 2;
                }
            }
            else if (dAngle == 0)
            {
                if (TanAngle > 0)
                {
                    AngleBetween = 0;
                }
                else
                {
                    AngleBetween = Math.PI;
                }
            }
            else if (TanAngle < 0)
            {
                AngleBetween = Math.Atan(dAngle / TanAngle) + Math.PI;
            }
            else if (dAngle < 0)
            {
                AngleBetween = Math.Atan(dAngle / TanAngle) + Math.PI * 2;
            }
            else
            {
                AngleBetween = Math.Atan(dAngle / TanAngle);
            }
            return AngleBetween;
        }

        /// <summary>
        /// Signed angle in degrees that a segment subtends at a point, used by the winding test;
        /// for lines, an AngleRadians result above π is reduced by a full turn.
        /// </summary>
        private static double GetDegrees(DSegment2D seg, double x, double y)
        {
            if (seg is DLine2D)
            {
                var angle = DPoint2D.AngleRadians(seg.P1, new DPoint2D(x, y), seg.P2);
                if (angle > Math.PI)
                {
                    angle -= Math.PI * 2;
                }
                return angle * 180 / Math.PI;
            }
            if (seg is DArc2D)
            {
                // Works on a new DArc2D built from the segment, which is what Swap reverses; a
                // clockwise arc is measured as counter-clockwise and its angle is negated at the
                // end.
                var arc = new DArc2D((DArc2D)seg);
                var isCw = arc.IncludedAngleInRadians < 0;
                if (isCw)
                {
                    arc.Swap();
                }
                var pt = new DPoint2D(x, y);
                var angle = DPoint2D.AngleRadians(arc.P1, pt, arc.P2);
                // An angle beyond half a turn is ambiguous for an arc, so an expression in the
                // bulge, the chord and the point's position decides; when it is positive a full
                // turn is subtracted and the arc's contribution winds the other way.
                if (angle > Math.PI)
                {
                    //Check for center point inside the arc
                    var p1 = arc.P1.ToVector2D();
                    var p2 = arc.P2.ToVector2D();
                    var p = new Vector2D(x, y);
                    var bump = arc.Bulge;
                    var mid = p1.Plus(p2).Divide(2.0);
                    var radius = p2.Minus(p1).Divide(4.0).Rotate90();
                    var pq = p.Minus(p2);
                    var c = -2.0 * pq.Dot(radius);
                    if (c + bump * (p.Dot(p) - p2.Dot(p2) - 2.0 * pq.Dot(mid) - bump * c) > 0)
                    {
                        angle -= 2 * Math.PI;
                    }
                }
                if (isCw)
                {
                    angle = -angle;
                }
                return angle * 180 / Math.PI;
            }
            throw new ArgumentException("Invalid segment type");
        }

        /// <summary>
        /// Signed angle in degrees at position, from lastVector to nextVector; results above half a
        /// turn are reduced by a full turn, so a step that turns the other way counts as negative.
        /// </summary>
        public static double DeltaAngle2D(Vector2D lastVector, Vector2D position, Vector2D nextVector)
        {
            var angle = DPoint2D.AngleRadians(lastVector, position, nextVector);
            if (angle > Math.PI)
            {
                angle -= Math.PI * 2;
            }
            return angle * 180 / Math.PI;
        }

        /// <summary>
        /// Same as the vector overload, for DPoint2D arguments.
        /// </summary>
        public static double DeltaAngle2D(DPoint2D lastVector, DPoint2D position, DPoint2D nextVector)
        {
            var angle = DPoint2D.AngleRadians(lastVector, position, nextVector);
            if (angle > Math.PI)
            {
                angle -= Math.PI * 2;
            }
            return angle * 180 / Math.PI;
        }

        /// <summary>
        /// Plan length along a closed path from (segment1, position1) forward to (segment2,
        /// position2), wrapping from the last segment to the first. It starts at −position1, adds
        /// whole segment lengths until it reaches segment2, then adds position2. Example: with
        /// lengths 10, 4 and 6, going from index 2 offset 1 to index 0 offset 3 gives −1 + 6 + 3 =
        /// 8. The same segment gives position2 − position1, which is negative when the end comes
        /// before the start.
        /// </summary>
        public static double DistanceBetween(int segment1, double position1, int segment2, double position2,
            IList<DSegment2D> toolPath)
        {
            double ret = -position1;
            while (segment1 != segment2)
            {
                ret += Length2D(toolPath[segment1]);
                if (++segment1 != toolPath.Count)
                {
                    continue;
                }
                segment1 = 0;
            }
            return ret + position2;
        }

        /// <summary>
        /// Builds the stretch of a closed path between two positions as new segments, going forward
        /// with wraparound. Within one segment, ordered positions trim both ends and equal
        /// positions give an empty list. Otherwise the result collects the start segment's tail,
        /// duplicates of the whole segments in between, and the end segment's head.
        /// </summary>
        public static IList<DSegment2D> GetSection(int segment1, double position1, int segment2, double position2,
            IList<DSegment2D> toolPath)
        {
            var ret = new List<DSegment2D>();
            if (segment1 == segment2 && position1 <= position2)
            {
                if (position1 != position2)
                {
                    ret.Add(GetRemainderAfter2D(GetUntil2D(toolPath[segment2], position2), position1));
                }
                return ret;
            }
            // A start at or past the start segment's end contributes nothing, avoiding a
            // zero-length piece.
            if (position1 < Length2D(toolPath[segment1]))
            {
                ret.Add(GetRemainderAfter2D(toolPath[segment1], position1));
            }
            {
                var nextIndex = segment1 == (toolPath.Count - 1) ? 0 : segment1 + 1;
                while (nextIndex != segment2)
                {
                    ret.Add(DSegment2D.Duplicate(toolPath[nextIndex]));
                    nextIndex = nextIndex == (toolPath.Count - 1) ? 0 : nextIndex + 1;
                }
            }
            // An end position of 0 contributes nothing from the end segment.
            if (position2 > 0)
            {
                ret.Add(GetUntil2D(toolPath[segment2], position2));
            }
            return ret;
        }

        /// <summary>
        /// Unsigned enclosed area of a closed path: the absolute value of AreaLineIntegral.
        /// </summary>
        public static double Area(IList<DSegment2D> area)
        {
            return Math.Abs(AreaLineIntegral(area));
        }

        /// <summary>
        /// Area of a polygon given by its vertices, closed from the last vertex back to the first.
        /// Example: (0,0), (4,0), (4,3) gives 6.
        /// </summary>
        public static double Area(IList<DPoint2D> area)
        {
            var nl = new List<DSegment2D>();
            var previous = area[area.Count - 1];
            for (var index = 0; index < area.Count; index++)
            {
                nl.Add(new DLine2D(previous, area[index]));
                previous = area[index];
            }
            return Area(nl);
        }

        /// <summary>
        /// Signed area from a shoelace-style sum over segment ends, starting from the last
        /// segment's end so the path is closed. Each step adds xr·pty − yr·ptx for the move from
        /// the previous end to the current end, and arcs add a bulge term that scales with the
        /// squared chord length xyd. The sign flips with the direction of travel, and null or empty
        /// paths give 0. Example: the unit square through (0,0), (1,0), (1,1), (0,1) gives steps 0,
        /// 0, −1 and −1, for a result of −1.
        /// </summary>
        public static double AreaLineIntegral(IList<DSegment2D> path)
        {
            if (path == null || path.Count == 0)
            {
                return 0;
            }
            var ret = 0.0;
            var ptx = path[path.Count - 1].P2.X;
            var pty = path[path.Count - 1].P2.Y;
            for (var i = 0; i < path.Count; i++)
            {
                var xr = path[i].P2.X;
                var yr = path[i].P2.Y;
                ret += xr * pty - yr * ptx;
                var arc = path[i] as DArc2D;
                if (arc != null)
                {
                    var bg = arc.Bulge;
                    var xt = xr - ptx;
                    var yt = yr - pty;
                    var xyd = xt * xt + yt * yt;
                    var pb = (1 / bg + bg) / 2;
                    ret += xyd * ((pb - bg) / 2 - Math.Atan(bg) * pb * pb);
                }
                ptx = xr;
                pty = yr;
            }
            return ret / 2;
        }

        /// <summary>
        /// Farthest-apart pair among the segments' start points; only P1 is read, which on a
        /// connected closed path reaches every vertex. Returns null when there are fewer than two
        /// segments.
        /// </summary>
        public static Pair<DPoint2D, DPoint2D> GetExtremities(IList<DSegment2D> area)
        {
            var pp = new List<DPoint2D>();
            foreach (var segment in area)
            {
                pp.Add(segment.P1);
            }
            return FindFarthestPair(pp);
        }

        /// <summary>
        /// Checks every pair once, which is O(n²), and keeps the first pair reaching the largest
        /// distance; fewer than two points leave dist at negative infinity, which signals the null
        /// result.
        /// </summary>
        private static Pair<DPoint2D, DPoint2D> FindFarthestPair(IList<DPoint2D> pp)
        {
            var ret = new Pair<DPoint2D, DPoint2D>();
            var dist = double.NegativeInfinity;
            for (var i = 0; i < pp.Count - 1; i++)
            {
                for (var j = i + 1; j < pp.Count; j++)
                {
                    var d = DPoint2D.Distance(pp[i], pp[j]);
                    if (d > dist)
                    {
                        ret.Value1 = pp[i];
                        ret.Value2 = pp[j];
                        dist = d;
                    }
                }
            }
            if (double.IsNegativeInfinity(dist))
            {
                return null;
            }
            return ret;
        }

        /// <summary>
        /// Largest of the per-segment maximum distances from a line; an empty area gives 0.
        /// </summary>
        public static double MaxDistanceFrom2D(DLine2D referenceLine, IList<DSegment2D> candidateArea)
        {
            var max = 0.0;
            foreach (var segment in candidateArea)
            {
                var d = MaxDistanceFrom2D(referenceLine, segment);
                if (d > max)
                {
                    max = d;
                }
            }
            return max;
        }

        /// <summary>
        /// Distance from an area to the farther end of a line, with each end measured as its
        /// nearest distance to the area.
        /// </summary>
        public static double MaxDistanceFrom2D(IList<DSegment2D> referenceArea, DLine2D candidateLine)
        {
            var ret = Math.Max(MinDistance2D(referenceArea, candidateLine.P1),
                MinDistance2D(referenceArea, candidateLine.P2));
            return ret;
        }

        /// <summary>
        /// Maximum distance from a line to a segment, taken from the segment's ends and, for arcs,
        /// from the far side of the arc. The arc centre is placed relative to the line as before
        /// P1, past P2, or beside the line. The distance from the nearest line point to the centre,
        /// plus the radius, is used when the arc covers the direction pointing away from that line
        /// point.
        /// </summary>
        public static double MaxDistanceFrom2D(DLine2D referenceLine, DSegment2D candidateSegment)
        {
            var ret = Math.Max(MinDistance2D(referenceLine, candidateSegment.P1),
                MinDistance2D(referenceLine, candidateSegment.P2));
            var arc = candidateSegment as DArc2D;
            if (arc != null)
            {
                var c = arc.Centre.ToVector2D();
                var d = referenceLine.Displacement.Normalized();
                var p1 = referenceLine.P1.ToVector2D();
                var p2 = referenceLine.P2.ToVector2D();
                var h = c.Minus(p1);
                var h2 = c.Minus(p2);
                // Centre before P1: the nearest line point is P1, and the farthest arc point lies
                // along the direction from P1 to the centre.
                if (h.Dot(d) < 0)
                {
                    if (IsWithinAngle(arc.StartAngleInRadians, arc.IncludedAngleInRadians, h.Direction))
                    {
                        ret = Math.Max(ret, h.Length + arc.Radius);
                    }
                }
                else if (h2.Dot(d) > 0)
                {
                    if (IsWithinAngle(arc.StartAngleInRadians, arc.IncludedAngleInRadians, h2.Direction))
                    {
                        ret = Math.Max(ret, h2.Length + arc.Radius);
                    }
                }
                else
                {
                    // Centre beside the line: f is the foot of the perpendicular from the centre,
                    // and g points from that foot to the centre.
                    var f = p1.Plus(d.Times(d.Dot(h)));
                    var g = c.Minus(f);
                    if (IsWithinAngle(arc.StartAngleInRadians, arc.IncludedAngleInRadians, g.Direction))
                    {
                        ret = Math.Max(ret, g.Length + arc.Radius);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns a new list in which arcs are flattened to lines and every segment becomes a
        /// DLine3D whose height changes linearly with plan length, from height1 at the start to
        /// height2 at the end. Example: lines of length 3 and 1 with heights 0 and 4 get end
        /// heights 0, 3 and 4. A total length of 0 makes the fractions 0/0, so the heights come out
        /// NaN.
        /// </summary>
        public static List<DSegment2D> ApplyHeights(IList<DSegment2D> path, double height1, double height2, double tolerance)
        {
            var ret = new List<DSegment2D>(path);
            // Arcs are replaced working from the back, so inserting their lines does not shift the
            // indices still to be visited; flattening uses half the tolerance and steps of at most
            // π/4.
            for (var i = ret.Count - 1; i >= 0; i--)
            {
                var arc = ret[i] as DArc2D;
                if (arc == null)
                {
                    continue;
                }
                ret.RemoveAt(i);
                var n = 0;
                foreach (var ln in ToLines(arc, tolerance / 2.0, Math.PI / 4))
                {
                    ret.Insert(i + n++, ln);
                }
            }
            {
                // a[i] holds the plan length from the start of the path to the start of segment i,
                // with a[Count] the total, and is then converted into the height at that point.
                var a = new double[ret.Count + 1];
                a[0] = 0;
                for (var i = 0; i < ret.Count; i++)
                {
                    a[i + 1] = a[i] + Length2D(ret[i]);
                }
                var sum = a[a.Length - 1];
                for (var i = 0; i < a.Length; i++)
                {
                    a[i] = (1 - a[i] / sum) * height1 + (a[i] / sum) * height2;
                }
                for (var i = 0; i < ret.Count; i++)
                {
                    var line = ret[i];
                    ret.RemoveAt(i);
                    // Each segment is rebuilt at the same index with its own start and end
                    // heights, a[i] and a[i + 1].
                    ret.Insert(i, new DLine3D(line.P1.X, line.P1.Y, a[i], line.P2.X, line.P2.Y, a[i + 1]));
                }
            }
            return ret;
        }

        /// <summary>
        /// Plan midpoint by length of a non-empty path; a null or empty path throws
        /// ArgumentException.
        /// </summary>
        public static DPoint2D GetMidPoint2D(IList<DSegment2D> segments)
        {
            if (segments == null || segments.Count == 0)
            {
                throw new ArgumentException("Zero segments passed.", "segments");
            }
            return GetPoint2D(segments, Length2D(segments) / 2);
        }

        #region GetMaxCrossSectionWidthCandidates
        /// <summary>
        /// Finds pairs of points, one on seg1 and one on seg2, whose separation measured along
        /// directionOfCut is the largest, and keeps every pair that ties for that width. Lines are
        /// handled as arcs with zero bulge. Candidate points come from
        /// FindCrossCoordinatesFromAPointOnAnArbitraryAxis at the tolerance divided by 1e8. The key
        /// of each returned pair is always the seg1 point and the value the seg2 point.
        /// </summary>
        public static IList<KeyValuePair<Vector2D, Vector2D>> GetMaxCrossSectionWidthCandidates(DSegment2D seg1, DSegment2D seg2, Vector2D directionOfCut,
            double tolerance)
        {
            var arc1 = seg1 as DArc2D;
            if (arc1 == null)
            {
                arc1 = new DArc2D(seg1.P1, seg1.P2, 0);
            }
            var arc2 = seg2 as DArc2D;
            if (arc2 == null)
            {
                arc2 = new DArc2D(seg2.P1, seg2.P2, 0);
            }
            // The search axis is directionOfCut turned a quarter turn and normalised.
            var v = directionOfCut.Rotate90();
            var direction = v.Normalized();
            double widthMax = 0;
            var candList = new List<KeyValuePair<Vector2D, Vector2D>>();
            var p0 = arc1.P1.ToVector2D();
            var p0crossList = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(p0, direction, tolerance / 100000000);
            // Each endpoint of seg1 is tried against seg2: a strictly wider pair replaces the
            // list, and an equal width joins it.
            foreach (var p0cross in p0crossList)
            {
                var widthTest = Math.Abs(directionOfCut.Dot(p0cross - p0));
                if (widthTest > widthMax)
                {
                    widthMax = widthTest;
                    candList.Clear();
                    candList.Add(new KeyValuePair<Vector2D, Vector2D>(p0, p0cross));
                }
                else if (widthTest == widthMax)
                {
                    candList.Add(new KeyValuePair<Vector2D, Vector2D>(p0, p0cross));
                }
            }
            var p1 = arc1.P2.ToVector2D();
            var p1crossList = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(p1, direction, tolerance / 100000000);
            foreach (var p1cross in p1crossList)
            {
                var widthTest = Math.Abs(directionOfCut.Dot(p1cross - p1));
                if (widthTest > widthMax)
                {
                    widthMax = widthTest;
                    candList.Clear();
                    candList.Add(new KeyValuePair<Vector2D, Vector2D>(p1, p1cross));
                }
                else if (widthTest == widthMax)
                {
                    candList.Add(new KeyValuePair<Vector2D, Vector2D>(p1, p1cross));
                }
            }
            var q0 = arc2.P1.ToVector2D();
            var q0crossList = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q0, direction, tolerance / 100000000);
            // For seg2's endpoints the found point is on seg1, so it goes in the key to keep seg1
            // first.
            foreach (var q0cross in q0crossList)
            {
                var widthTest = Math.Abs(directionOfCut.Dot(q0cross - q0));
                if (widthTest > widthMax)
                {
                    widthMax = widthTest;
                    candList.Clear();
                    candList.Add(new KeyValuePair<Vector2D, Vector2D>(q0cross, q0));
                }
                else if (widthTest == widthMax)
                {
                    candList.Add(new KeyValuePair<Vector2D, Vector2D>(q0cross, q0));
                }
            }
            var q1 = arc2.P2.ToVector2D();
            var q1crossList = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1, direction, tolerance / 100000000);
            foreach (var q1cross in q1crossList)
            {
                var widthTest = Math.Abs(directionOfCut.Dot(q1cross - q1));
                if (widthTest > widthMax)
                {
                    widthMax = widthTest;
                    candList.Clear();
                    candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1cross, q1));
                }
                else if (widthTest == widthMax)
                {
                    candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1cross, q1));
                }
            }
            // With at least one curved segment, more candidates come from two points built from
            // both centres and radii, using the segment with the larger absolute bulge as the
            // first in the formula.
            if (arc1.Bulge != 0 || arc2.Bulge != 0)
            {
                if (Math.Abs(arc1.Bulge) > Math.Abs(arc2.Bulge))
                {
                    var rad1 = arc1.Radius;
                    var rad2 = arc2.Radius;
                    // The point is used only if it is finite, and both segments must yield cross
                    // points from it before any pair is compared.
                    var q1V = (arc1.Centre.ToVector2D() + rad1 * arc2.CentreDividedByRadius) / (1.0 + rad1 / rad2);
                    if (q1V.IsFinite)
                    {
                        var q1CrossList = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1V, direction, tolerance / 100000000);
                        if (q1CrossList.Count > 0)
                        {
                            var q1XCrossList = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1V, direction, tolerance / 100000000);
                            if (q1XCrossList.Count > 0)
                            {
                                foreach (var q1Cross in q1CrossList)
                                {
                                    foreach (var q1XCross in q1XCrossList)
                                    {
                                        var widthTest = Math.Abs(directionOfCut.Dot(q1Cross - q1XCross));
                                        if (widthTest > widthMax)
                                        {
                                            widthMax = widthTest;
                                            candList.Clear();
                                            candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1Cross, q1XCross));
                                        }
                                        else if (widthTest == widthMax)
                                        {
                                            candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1Cross, q1XCross));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The divisor 1 − rad1/rad2 is zero when the radii are equal; the point is
                    // used only if IsFinite holds.
                    var q1Vm = (arc1.Centre.ToVector2D() - rad1 * arc2.CentreDividedByRadius) / (1.0 - rad1 / rad2);
                    if (q1Vm.IsFinite)
                    {
                        var q1mCrossList = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1Vm, direction, tolerance / 100000000);
                        if (q1mCrossList.Count > 0)
                        {
                            var q1mXCrossList = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1Vm, direction, tolerance / 100000000);
                            if (q1mXCrossList.Count > 0)
                            {
                                foreach (var q1mCross in q1mCrossList)
                                {
                                    foreach (var q1mXCross in q1mXCrossList)
                                    {
                                        var widthTest = Math.Abs(directionOfCut.Dot(q1mCross - q1mXCross));
                                        if (widthTest > widthMax)
                                        {
                                            widthMax = widthTest;
                                            candList.Clear();
                                            candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1mCross, q1mXCross));
                                        }
                                        else if (widthTest == widthMax)
                                        {
                                            candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1mCross, q1mXCross));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Mirror case where seg2 is more curved: the arcs swap roles in the centre
                    // formula, while the pairs still put the seg1 point first.
                    var rad1 = arc2.Radius;
                    var rad2 = arc1.Radius;
                    var q1V = (arc2.Centre.ToVector2D() + rad1 * arc1.CentreDividedByRadius) / (1.0 + rad1 / rad2);
                    if (q1V.IsFinite)
                    {
                        var q1mCrossList = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1V, direction, tolerance / 100000000);
                        if (q1mCrossList.Count > 0)
                        {
                            var q1CrossList = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1V, direction, tolerance / 100000000);
                            if (q1CrossList.Count > 0)
                            {
                                foreach (var q1mCross in q1mCrossList)
                                {
                                    foreach (var q1Cross in q1CrossList)
                                    {
                                        var widthTest = Math.Abs(directionOfCut.Dot(q1mCross - q1Cross));
                                        if (widthTest > widthMax)
                                        {
                                            widthMax = widthTest;
                                            candList.Clear();
                                            candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1mCross, q1Cross));
                                        }
                                        else if (widthTest == widthMax)
                                        {
                                            candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1mCross, q1Cross));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    var q1Vm = (arc2.Centre.ToVector2D() - rad1 * arc1.CentreDividedByRadius) / (1.0 - rad1 / rad2);
                    if (q1Vm.IsFinite)
                    {
                        var q1XCrossList = arc1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1Vm, direction, tolerance / 100000000);
                        if (q1XCrossList.Count > 0)
                        {
                            var q1mCrossList = arc2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(q1Vm, direction, tolerance / 100000000);
                            if (q1mCrossList.Count > 0)
                            {
                                foreach (var q1XCross in q1XCrossList)
                                {
                                    foreach (var q1mCross in q1mCrossList)
                                    {
                                        var widthTest = Math.Abs(directionOfCut.Dot(q1XCross - q1mCross));
                                        if (widthTest > widthMax)
                                        {
                                            widthMax = widthTest;
                                            candList.Clear();
                                            candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1XCross, q1mCross));
                                        }
                                        else if (widthTest == widthMax)
                                        {
                                            candList.Add(new KeyValuePair<Vector2D, Vector2D>(q1XCross, q1mCross));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return candList;
        }
        #endregion GetMaxCrossSectionWidthCandidates

        /// <summary>
        /// Bulge of the arc through three points, returned as the tangent of a quarter of the
        /// signed sweep from ArcStart to ArcEnd, positive for a counter-clockwise arc. The centre
        /// comes from the chord slopes with the circumcentre formula, applied once with dy/dx
        /// slopes for X and once with dx/dy slopes for Y.
        /// </summary>
        public static double Get3PointBulge(DPoint2D ArcStart, DPoint2D RefPoint, DPoint2D ArcEnd)
        {
            var ArcCenter = new DPoint3D();
            var x1 = ArcStart.X;
            var x2 = RefPoint.X;
            var x3 = ArcEnd.X;
            var y1 = ArcStart.Y;
            var y2 = RefPoint.Y;
            var y3 = ArcEnd.Y;

            // Tiny nudges keep the slopes finite and unequal: equal X values would divide by zero,
            // zero slopes are replaced by 1e-12, and equal slopes would make the denominator 2(m2
            // − m1) zero.
            if (x1 == x2)
            {
                x1 += 0.0000000000001;
            }
            if (x3 == x2)
            {
                x3 += 0.0000000000001;
            }

            var m1 = (y2 - y1) / (x2 - x1);
            var m2 = (y3 - y2) / (x3 - x2);

            if (m1 == 0)
            {
                m1 = 0.000000000001;
            }
            if (m2 == 0)
            {
                m2 = 0.000000000001;
            }

            if (m2 == m1)
            {
                m1 += 0.000000000001;
            }
            // Circumcentre X from the two chord slopes; Y below uses the same formula with X and Y
            // exchanged.
            ArcCenter.X = (m1 * m2 * (y1 - y3) + m2 * (x1 + x2) - m1 * (x2 + x3)) / (2 * (m2 - m1));

            // The nudges to x1 and x3 above carry over into this second pass and into the
            // orientation test.
            if (y1 == y2)
            {
                y1 += 0.0000000000001;
            }
            if (y3 == y2)
            {
                y3 += 0.0000000000001;
            }

            m1 = (x2 - x1) / (y2 - y1);
            m2 = (x3 - x2) / (y3 - y2);

            if (m1 == 0)
            {
                m1 = 0.000000000001;
            }
            if (m2 == 0)
            {
                m2 = 0.000000000001;
            }

            if (m2 == m1)
            {
                m1 += 0.000000000001;
            }
            ArcCenter.Y = (m1 * m2 * (x1 - x3) + m2 * (y1 + y2) - m1 * (y2 + y3)) / (2 * (m2 - m1));

            var thetaStart = Math.Atan2(ArcStart.Y - ArcCenter.Y, ArcStart.X - ArcCenter.X);
            var thetaEnd = Math.Atan2(ArcEnd.Y - ArcCenter.Y, ArcEnd.X - ArcCenter.X);
            var CCW = false;
            // z is the cross product of P3 − P1 with P2 − P1; z ≤ 0 means the three points turn
            // counter-clockwise, with collinear points included.
            var z = Math.Sign((x3 - x1) * (y2 - y1) - (y3 - y1) * (x2 - x1));
            if (z <= 0)
            {
                CCW = true;
            }
            // The start angle is moved by whole turns so the sweep to the end angle has the arc's
            // sign, lying in [0, 2π) for counter-clockwise and in (−2π, 0] for clockwise.
            if (CCW)
            {
                while (thetaStart > thetaEnd)
                {
                    thetaStart -= Math.PI * 2;
                }
            }
            else
            {
                while (thetaStart < thetaEnd)
                {
                    thetaStart += Math.PI * 2;
                }
            }
            var thetaTotal = thetaEnd - thetaStart;
            var t = Math.Tan(thetaTotal / 4);
            // If the centre calculation produced NaN, a fixed magnitude is used instead, negated
            // for a clockwise arc.
            if (double.IsNaN(t))
            {
                t = 0.5774986495569472;
                if (!CCW)
                {
                    t = -t;
                }
            }
            return t;
        }

        /// <summary>
        /// Centre of the circle through three points, using the same slope formulas as
        /// Get3PointBulge. A vertical chord takes the large finite slope 1e13 so the division stays
        /// finite, and equal slopes get a 1e-12 nudge so the denominator is not zero.
        /// </summary>
        public static DPoint2D GetThreePointArcCenter(DPoint2D ArcStart, DPoint2D RefPoint, DPoint2D ArcEnd)
        {
            var x1 = ArcStart.X;
            var x2 = RefPoint.X;
            var x3 = ArcEnd.X;
            var y1 = ArcStart.Y;
            var y2 = RefPoint.Y;
            var y3 = ArcEnd.Y;
            double m1, m2;

            if (x2 == x1)
            {
                m1 = 1e13;
            }
            else
            {
                m1 = (y2 - y1) / (x2 - x1);
            }
            if (x3 == x2)
            {
                m2 = 1e13;
            }
            else
            {
                m2 = (y3 - y2) / (x3 - x2);
            }
            if (m2 == m1)
            {
                m1 += 0.000000000001;
            }

            DPoint2D ret = new DPoint2D();
            ret.X = (m1 * m2 * (y1 - y3) + m2 * (x1 + x2) - m1 * (x2 + x3)) / (2 * (m2 - m1));

            if (y2 == y1)
            {
                m1 = 1e13;
            }
            else
            {
                m1 = (x2 - x1) / (y2 - y1);
            }
            if (y3 == y2)
            {
                m2 = 1e13;
            }
            else
            {
                m2 = (x3 - x2) / (y3 - y2);
            }
            if (m2 == m1)
            {
                m1 += 0.000000000001;
            }

            ret.Y = (m1 * m2 * (x1 - x3) + m2 * (y1 + y2) - m1 * (y2 + y3)) / (2 * (m2 - m1));

            return ret;
        }

        /// <summary>
        /// Like GetNextPoint2D, but for open or closed paths. A closed path wraps at either end. An
        /// open path stops at its ends: moving forward past the end returns the last P2 with that
        /// segment's length as the offset, and moving backward past the start returns the first P1
        /// with index 0 and offset 0.
        /// </summary>
        public static DPoint2D GetNextPoint(IList<DSegment2D> path, bool isClosedPath, int startIndex,
    double startDisplacement, double inputLength, out int endIndex, out double endDisplacement)
        {
            if (inputLength >= 0)
            {
                var remainder = inputLength;
                endIndex = startIndex;
                var currentLength = Length2D(path[startIndex]);

                if (remainder + startDisplacement > currentLength)
                {
                    remainder -= currentLength - startDisplacement;
                    endIndex++;
                    // Forward past the last segment of an open path: the result is clamped to its
                    // end.
                    if (endIndex == path.Count)
                    {
                        if (isClosedPath)
                        {
                            endIndex = 0;
                        }
                        else
                        {
                            endIndex--;
                            endDisplacement = currentLength;
                            return path[endIndex].P2;
                        }

                    }
                    currentLength = Length2D(path[endIndex]);
                    while (currentLength < remainder)
                    {
                        remainder -= currentLength;
                        endIndex++;
                        if (endIndex == path.Count)
                        {
                            if (!isClosedPath)
                            {
                                endIndex--;
                                endDisplacement = Length2D(path[endIndex]);
                                return path[endIndex].P2;
                            }
                            else
                            {
                                endIndex = 0;
                            }

                        }
                        currentLength = Length2D(path[endIndex]);
                    }
                    endDisplacement = remainder;
                }
                else
                {
                    endDisplacement = remainder + startDisplacement;
                }
            }
            else
            {
                var remainder = -inputLength;
                endIndex = startIndex;
                if (remainder > startDisplacement)
                {
                    remainder -= startDisplacement;
                    endIndex--;
                    // Backward past the first segment of an open path: the result is clamped to
                    // its start.
                    if (endIndex < 0)
                    {
                        if (!isClosedPath)
                        {
                            endIndex = 0;
                            endDisplacement = 0;
                            return path[0].P1;
                        }
                        else
                        {
                            endIndex = path.Count - 1;
                        }

                    }
                    var currentLength = Length2D(path[endIndex]);
                    while (currentLength < remainder)
                    {
                        remainder -= currentLength;
                        endIndex--;
                        if (endIndex < 0)
                        {
                            if (!isClosedPath)
                            {
                                endIndex = 0;
                                endDisplacement = 0;
                                return path[0].P1;
                            }
                            else
                            {
                                endIndex = path.Count - 1;
                            }

                        }
                        currentLength = Length2D(path[endIndex]);
                    }
                    endDisplacement = currentLength - remainder;
                }
                else
                {
                    endDisplacement = startDisplacement - remainder;
                }
            }
            return GetPoint2D(path[endIndex], endDisplacement);
        }
    }
}
