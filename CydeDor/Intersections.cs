using System;
using System.Collections;
using System.Collections.Generic;


namespace CydeDor
{
    /// <summary>
    /// Computes various forms of intersections between geometric primitives.
    /// </summary>
    public static class Intersections
    {
        /// <summary>
        /// Yields any points of intersection between these segments.
        /// </summary>
        /// <returns>returns an empty enumerable collection if there is no intersection</returns>
        public static IList<DPoint2D> Intersect(DSegment2D segment1, DSegment2D segment2)
        {
            if (segment1 == null) throw new ArgumentNullException("segment1");
            if (segment2 == null) throw new ArgumentNullException("segment2");

            // Any segment that is not a DLine2D is cast to DArc2D. Mixed pairs always pass the arc
            // first.
            if (segment1 is DLine2D)
            {
                if (segment2 is DLine2D)
                    return Intersect((DLine2D)segment1, (DLine2D)segment2);
                else
                    return Intersect((DArc2D)segment2, (DLine2D)segment1);
            }
            else
            {
                if (segment2 is DLine2D)
                    return Intersect((DArc2D)segment1, (DLine2D)segment2);
                else
                    return Intersect((DArc2D)segment1, (DArc2D)segment2);
            }
        }


        /// <summary>
        /// Yields any points of intersection between this circle and segment.
        /// </summary>
        /// <returns>returns an empty enumerable collection if there is no intersection</returns>
        public static IList<DPoint2D> Intersect(DCircle2D circle, DSegment2D segment)
        {
            // A null circle is checked inside the overload called below.
            if (segment == null) throw new ArgumentNullException("segment");

            if (segment is DLine2D)
                return Intersect(circle, (DLine2D)segment);
            else
                return Intersect(circle, (DArc2D)segment);
        }


        /// <summary>
        /// If the intersections between the two passed lines is not a single point this 
        /// method still attempts to find a single point that you could consider the intersection.
        /// If the lines do not intersect at all this still doesn't necessarily return null.
        /// If the lines partially overlap then this method picks the the end point of one
        /// line segment that is nearest the other line and then places down a new point
        /// that is close to that point.
        /// </summary>
        /// <returns>returns null if there was no intersection</returns>
        public static DPoint2D IntersectForceSinglePoint(DLine2D line1, DLine2D line2)
        {
            IList<DPoint2D> points = Intersect(line1, line2);
            if (points == null)
                return null;

            switch (points.Count)
            {
                case 0:
                    return null;

                case 1:
                    return points[0];

                default:
                    // Two or more points are reduced to the midpoint of the first two. Example:
                    // (0,0) and (2,0) give (1,0).
                    return new DPoint2D((points[0].X + points[1].X) / 2, (points[0].Y + points[1].Y) / 2);
            }
        }


        /// <summary>
        /// Yields any points of intersection between these line segments. 
        /// The intersections are ordered based on the how close they are to the start point of line1.
        /// </summary>
        /// <returns>returns an empty enumerable collection if there is no intersection</returns>
        public static IList<DPoint2D> IntersectionsOrderedByLine1(DLine2D line1, DLine2D line2)
        {
            IList<DPoint2D> points = Intersect(line1, line2);

            // sort points by distance from line1.P1
            ((List<DPoint2D>)points).Sort(delegate(DPoint2D point1, DPoint2D point2)
            {
                // The sort key is the dot product with Displacement, which is the distance along
                // line1 scaled by its length. Example: on (0,0)-(2,0), the point (1,0) gets key 2
                // and (2,0) gets key 4. List.Sort is not stable, so equal keys may come back in
                // either order.
                return ((point1.ToVector2D() - line1.Position).Dot(line1.Displacement)).CompareTo((point2.ToVector2D() - line1.Position).Dot(line1.Displacement));
            });

            return points;
        }


        /// <summary>
        /// Returns the intersection of these line segments that lies furthest along line1.
        /// </summary>
        /// <returns>returns null if there is no intersection</returns>
        public static DPoint2D LastIntersectionOnLine1(DLine2D line1, DLine2D line2)
        {
            // The list comes back sorted from line1's Position end to its far end, so the last
            // item is the farthest along line1.
            IList<DPoint2D> points = IntersectionsOrderedByLine1(line1, line2);
            if (points.Count == 0)
                return null;

            return points[points.Count - 1];
        }


        #region Helper methods



        /// <summary>
        /// Since this also considers endpoints as part of a line segment it is possible
        /// for two line segments to intersect even though their intersecting lines are perpendicular to
        /// each other. If this occurs then this method might return both end points of one line that are the nearest
        /// to the other line.
        /// Note that this returns an empty enumerable collection if there is no intersection
        /// </summary>
        public static IList<DPoint2D> Intersect(DLine2D line1, DLine2D line2)
        {
            if (line1 == null) throw new ArgumentNullException("line1");
            if (line2 == null) throw new ArgumentNullException("line2");

            List<DPoint2D> list = new List<DPoint2D>();

            // When the bounds do not intersect, the empty list is returned without any further
            // tests.
            if (!line1.Bounds.Intersects2D(line2.Bounds))
                return list;

            // check for zero length lines (the line is a point)
            if (line1.P1 == line1.P2)
            {
                if (Methods.MinDistance2D(line2, line1.P1) == 0.0)
                    list.Add(line1.P1);
                return list;
            }
            if (line2.P1 == line2.P2)
            {
                if (Methods.MinDistance2D(line1, line2.P1) == 0.0)
                    list.Add(line2.P1);
                return list;
            }

            // check for common endpoints
            if (line1.P1 == line2.P1)
            {
                // A shared endpoint is always reported, plus at most one more point. That second
                // point is the far end of whichever line lies on the other, which covers collinear
                // overlap.
                list.Add(line1.P1);
                if (Methods.MinDistance2D(line1, line2.P2) == 0.0)
                    list.Add(line2.P2);
                else if (Methods.MinDistance2D(line2, line1.P2) == 0.0)
                    list.Add(line1.P2);
                return list;
            }
            if (line1.P1 == line2.P2)
            {
                list.Add(line1.P1);
                if (Methods.MinDistance2D(line1, line2.P1) == 0.0)
                    list.Add(line2.P1);
                else if (Methods.MinDistance2D(line2, line1.P2) == 0.0)
                    list.Add(line1.P2);
                return list;
            }
            if (line1.P2 == line2.P1)
            {
                list.Add(line1.P2);
                if (Methods.MinDistance2D(line1, line2.P2) == 0.0)
                    list.Add(line2.P2);
                else if (Methods.MinDistance2D(line2, line1.P1) == 0.0)
                    list.Add(line1.P1);
                return list;
            }
            if (line1.P2 == line2.P2)
            {
                list.Add(line1.P2);
                if (Methods.MinDistance2D(line1, line2.P1) == 0.0)
                    list.Add(line2.P1);
                else if (Methods.MinDistance2D(line2, line1.P1) == 0.0)
                    list.Add(line1.P1);
                return list;
            }

            // check for overlap
            if (Methods.MinDistance2D(line1, line2.P1) == 0.0)
            {
                // No endpoints are shared here. An endpoint lying exactly on the other line gives
                // the first point, and a second endpoint found on a line gives the other end of
                // the overlap. All these tests need a distance of exactly zero, so near misses
                // fall through to the crossing math below.
                list.Add(line2.P1);
                if (Methods.MinDistance2D(line1, line2.P2) == 0.0)
                    list.Add(line2.P2);
                else if (Methods.MinDistance2D(line2, line1.P1) == 0.0)
                    list.Add(line1.P1);
                else if (Methods.MinDistance2D(line2, line1.P2) == 0.0)
                    list.Add(line1.P2);
                return list;
            }
            if (Methods.MinDistance2D(line1, line2.P2) == 0.0)
            {
                list.Add(line2.P2);
                if (Methods.MinDistance2D(line2, line1.P1) == 0.0)
                    list.Add(line1.P1);
                else if (Methods.MinDistance2D(line2, line1.P2) == 0.0)
                    list.Add(line1.P2);
                return list;
            }
            // By here line2's ends are not on line1, so only line1's own ends can still touch
            // line2.
            if (Methods.MinDistance2D(line2, line1.P1) == 0.0)
            {
                list.Add(line1.P1);
                if (Methods.MinDistance2D(line2, line1.P2) == 0.0)
                    list.Add(line1.P2);
                return list;
            }
            if (Methods.MinDistance2D(line2, line1.P2) == 0.0)
            {
                list.Add(line1.P2);
                return list;
            }

            // it's possible that the lines aren't intersecting at all since we treat lines as line segments
            Vector2D line1_norm = line1.Displacement.Rotate90().Normalized();
            // The normals are unit length, so the dot products below are true signed distances
            // from the other line.
            Vector2D line2_norm = line2.Displacement.Rotate90().Normalized();
            Vector2D line1_position = line1.Position;
            Vector2D line2_position = line2.Position;

            double line1_distance = line1_position.Dot(line1_norm);
            double line2_distance = line2_position.Dot(line2_norm);

            double line1_p1_line2_distance = line1.P1.ToVector2D().Dot(line2_norm) - line2_distance;
            double line1_p2_line2_distance = line1.P2.ToVector2D().Dot(line2_norm) - line2_distance;

            double line2_p1_line1_distance = line2.P1.ToVector2D().Dot(line1_norm) - line1_distance;
            double line2_p2_line1_distance = line2.P2.ToVector2D().Dot(line1_norm) - line1_distance;

            // Each distance is signed by the side of the other line the point lies on. If both
            // ends of either line are strictly on one side, the lines cannot cross. A zero
            // distance counts as touching and passes on.
            if (line1_p1_line2_distance > 0 && line1_p2_line2_distance > 0
                || line1_p1_line2_distance < 0 && line1_p2_line2_distance < 0
                || line2_p1_line1_distance < 0 && line2_p2_line1_distance < 0
                || line2_p1_line1_distance > 0 && line2_p2_line1_distance > 0)
            {
                // no intersection
                return list;
            }

            // there is an intersection involving the ends of lines
            if (Methods.Length2D(line1) < Methods.Length2D(line2))
            {
                double percentIntersection = -line1_p2_line2_distance / (line1_p1_line2_distance - line1_p2_line2_distance);

                // Two equal distances would both be on one side, which has already returned,
                // unless both are zero. So here NaN means 0/0, the collinear case, and the
                // endpoint lying deepest in the other line is used instead.
                if (double.IsNaN(percentIntersection))
                {
                    // happens when lines are parallel
                    list.Add(NearestPoint(line1, line2));
                    return list;
                }

                // Correction:
                // Sometimes the above math said that a point on line1 intersected a point outside of line2.
                // The following will make sure that the point on line1 used in the intersection 
                // point (which may have been outside of line2's length) is within the range of line2

                if (percentIntersection > 1.0) percentIntersection = 1.0;
                if (percentIntersection < 0.0) percentIntersection = 0.0;
                // This projects line2's ends onto line1, measured from line1.P2 towards P1 and
                // divided by line1's length, which puts them on the same scale as t. Clamping t
                // between the smaller and the larger projection keeps the point inside line2's
                // shadow on line1.
                double length2 = line1.Displacement.Length;
                Vector2D normal2 = line1.Displacement.Normalized().Negate();
                Vector2D line2_start = line1.P2.ToVector2D();
                double line2_p1_projection = (line2.Position - line2_start).Dot(normal2);
                double line2_p2_projection = (line2.P2.ToVector2D() - line2_start).Dot(normal2);

                double tmp = Math.Max(line2_p1_projection, line2_p2_projection) / length2;
                double tmp2 = Math.Min(line2_p1_projection, line2_p2_projection) / length2;

                if (percentIntersection > tmp) percentIntersection = tmp;
                else if (percentIntersection < tmp2) percentIntersection = tmp2;

                // When the whole shadow lies outside [0, 1], the clamp pushes t out of range and
                // the lines are treated as not meeting.
                if (percentIntersection > 1.0 || percentIntersection < 0.0)
                {
                    // lines don't really intersect
                    return list;
                }

                list.Add(new DPoint2D(line1.P1.X * percentIntersection + line1.P2.X * (1 - percentIntersection),
                                      line1.P1.Y * percentIntersection + line1.P2.Y * (1 - percentIntersection)));
            }
            else
            {
                // This is the same formula with the roles swapped: t is measured along line2, with
                // 0 at line2.P2 and 1 at line2.P1.
                double percentIntersection = -line2_p2_line1_distance / (line2_p1_line1_distance - line2_p2_line1_distance);

                // correct percent intersection
                if (percentIntersection > 1.0) percentIntersection = 1.0;
                if (percentIntersection < 0.0) percentIntersection = 0.0;

                // The clamps above leave NaN unchanged because every comparison with NaN is false,
                // so this check still catches parallel lines.
                if (double.IsNaN(percentIntersection))
                {
                    // happens when lines are parallel
                    list.Add(NearestPoint(line1, line2));
                    return list;
                }

                // See note above about "Correction".
                double length2 = line2.Displacement.Length;
                Vector2D normal2 = line2.Displacement.Normalized().Negate();
                Vector2D line2_start = line2.P2.ToVector2D();
                double line2_p1_projection = (line1.Position - line2_start).Dot(normal2);
                double line2_p2_projection = (line1.P2.ToVector2D() - line2_start).Dot(normal2);

                double tmp = Math.Max(line2_p1_projection, line2_p2_projection) / length2;
                double tmp2 = Math.Min(line2_p1_projection, line2_p2_projection) / length2;

                if (percentIntersection > tmp) percentIntersection = tmp;
                else if (percentIntersection < tmp2) percentIntersection = tmp2;

                if (percentIntersection > 1.0 || percentIntersection < 0.0)
                {
                    // lines don't really intersect
                    return list;
                }

                list.Add(new DPoint2D(line2.P1.X * percentIntersection + line2.P2.X * (1 - percentIntersection),
                                      line2.P1.Y * percentIntersection + line2.P2.Y * (1 - percentIntersection)));
            }

            return list;
        }


        /// <summary>
        /// Picks the end point of either line that lies furthest inside the span of the other line.
        /// </summary>
        private static DPoint2D NearestPoint(DLine2D line1, DLine2D line2)
        {
            // Each candidate is the smaller of its two inward projections from the ends of the
            // other line, which is how deep the point sits inside that line's span. The largest
            // score wins, and line1.P1 wins ties because the tests are strict. Example: against
            // line2 (0,0)-(10,0), a point at x = 3 scores min(3, 7) = 3.
            DPoint2D point = line1.P1;

            Vector2D normal1 = (line2.Displacement).Normalized();
            Vector2D normal2 = normal1.Negate();
            double candidate;

            candidate = Math.Min((point.ToVector2D() - line2.P1.ToVector2D()).Dot(normal1),
                                                point.ToVector2D().Minus(line2.P2.ToVector2D()).Dot(normal2));
            DPoint2D nearest = point;
            double smallestDistance = candidate;

            point = line1.P2;
            candidate = Math.Min((point.ToVector2D().Minus(line2.P1.ToVector2D())).Dot(normal1), point.ToVector2D().Minus(line2.P2.ToVector2D()).Dot(normal2));
            if (candidate > smallestDistance)
            {
                nearest = point;
                smallestDistance = candidate;
            }

            point = line2.P1;
            Vector2D normal = line1.Displacement.Normalized();
            Vector2D n = normal.Negate();
            candidate = Math.Min((point.ToVector2D().Minus(line1.P1.ToVector2D())).Dot(normal), point.ToVector2D().Minus(line1.P2.ToVector2D()).Dot(n));
            if (candidate > smallestDistance)
            {
                nearest = point;
                smallestDistance = candidate;
            }

            point = line2.P2;
            candidate = Math.Min((point.ToVector2D().Minus(line1.P1.ToVector2D())).Dot(normal), point.ToVector2D().Minus(line1.P2.ToVector2D()).Dot(n));
            if (candidate > smallestDistance)
            {
                nearest = point;
                smallestDistance = candidate;
            }

            return nearest;
        }


        /// <summary>
        /// Yields any points of intersection between this circle and line.
        /// </summary>
        public static IList<DPoint2D> Intersect(DCircle2D circle, DLine2D line)
        {
            if (circle == null) throw new ArgumentNullException("circle");
            if (line == null) throw new ArgumentNullException("line");

            Vector2D center = circle.Centre.ToVector2D(); ;
            Vector2D start = line.P1.ToVector2D();
            Vector2D line_norm = (line.P2.ToVector2D() - start).Normalized();
            // proj_center is the vector from the centre to the foot of the perpendicular on the
            // infinite line, so its length is the line's distance from the centre.
            Vector2D proj_center = line_norm * line_norm.Dot(center - start) - (center - start);
            Vector2D closest_point = proj_center + center;
            double distance = proj_center.Length;

            double radius = circle.Radius;

            List<DPoint2D> list = new List<DPoint2D>();

            if (distance < radius)
            {
                // Example: centre (0,0), radius 5, line (-10,3)-(10,3) gives a foot at (0,3) and
                // distance 3. radius_x is then (4,0), so the crossings are (4,3) and (-4,3).
                Vector2D radius_x = line_norm * Math.Sqrt(radius * radius - distance * distance);

                DPoint2D point = new DPoint2D(closest_point + radius_x);
                // Only crossings within the segment's length are kept, so the result can hold 0, 1
                // or 2 points.
                if (line.IsWithinLength(point))
                    list.Add(point);

                point = new DPoint2D(closest_point - radius_x);
                if (line.IsWithinLength(point))
                    list.Add(point);
            }
            else if (distance == radius)
            {
                // Only an exact match of distance and radius counts as tangent, and it yields one
                // point.
                DPoint2D point = new DPoint2D(closest_point);
                if (line.IsWithinLength(point))
                    list.Add(point);
            }
            return list;
        }


        /// <summary>
        /// Given two circles, this method calculates the points where the circles intersect
        /// </summary>
        public static IList<DPoint2D> Intersect(DCircle2D circle1, DCircle2D circle2)
        {
            if (circle1 == null) throw new ArgumentNullException("circle1");
            if (circle2 == null) throw new ArgumentNullException("circle2");

            List<DPoint2D> list = new List<DPoint2D>();

            // find distance between points
            DPoint2D vecDistance = new DPoint2D(circle2.Centre.X - circle1.Centre.X, circle2.Centre.Y - circle1.Centre.Y);
            double distanceSquared = vecDistance.X * vecDistance.X + vecDistance.Y * vecDistance.Y;
            // Concentric circles return no points, even when they are identical.
            if (distanceSquared == 0)
                return list; // no intersection

            // coeff is where the common chord crosses the line of centres, as a fraction of the
            // distance from circle1's centre. Equal radii give exactly 0.5, and the formula would
            // give the same value.
            double coeff = (circle1.Radius == circle2.Radius) ? 0.5 : (distanceSquared + circle1.Radius * circle1.Radius - circle2.Radius * circle2.Radius) / 2 / distanceSquared;

            DPoint2D _vec2 = new DPoint2D(vecDistance.X * coeff, vecDistance.Y * coeff);
            // alpha is (half chord / centre distance) squared. It is zero for circles that touch,
            // which gives one point, and negative for circles that miss, which gives none.
            double alpha = circle1.Radius * circle1.Radius / distanceSquared - coeff * coeff;
            if (alpha == 0.0)
            {
                list.Add(new DPoint2D(circle1.Centre.X + _vec2.X, circle1.Centre.Y + _vec2.Y));
            }
            else if (alpha > 0.0)
            {
                double mod = Math.Sqrt(alpha);
                // _vec3 is the centre offset turned a quarter turn and scaled to half the chord.
                // Example: centres (0,0) and (2,0) with radii √2 give d² = 4, coeff = 0.5 and
                // alpha = 0.25, so the crossings are (1,1) and (1,-1).
                DPoint2D _vec3 = new DPoint2D(-mod * vecDistance.Y, mod * vecDistance.X);
                list.Add(new DPoint2D(circle1.Centre.X + _vec2.X + _vec3.X, circle1.Centre.Y + _vec2.Y + _vec3.Y));
                list.Add(new DPoint2D(circle1.Centre.X + _vec2.X - _vec3.X, circle1.Centre.Y + _vec2.Y - _vec3.Y));
            }
            return list;
        }


        /// <summary>
        /// Yields any points of intersection between this arc and arc.
        /// </summary>
        public static IList<DPoint2D> Intersect(DArc2D arc1, DArc2D arc2)
        {
            if (arc1 == null) throw new ArgumentNullException("arc1");
            if (arc2 == null) throw new ArgumentNullException("arc2");

            List<DPoint2D> list = new List<DPoint2D>();

            DPoint2D c1 = arc1.Centre;
            DPoint2D c2 = arc2.Centre;

            // Concentric arcs with different radii never meet. On the same circle, shared
            // endpoints are reported. When there are none, at most one point is added: the first
            // end of either arc that lies inside the other.
            if (c1 == c2)
            {
                // arcs share same center
                if (arc1.Radius == arc2.Radius)
                {
                    // arc1 is overlapped by arc2
                    if (arc1.P1 == arc2.P1) list.Add(arc1.P1);
                    if (arc1.P1 == arc2.P2) list.Add(arc1.P1);
                    if (arc1.P2 == arc2.P1) list.Add(arc1.P2);
                    if (arc1.P2 == arc2.P2) list.Add(arc1.P2);

                    if (list.Count == 0)
                    {
                        if (arc1.IsWithinAngle(arc2.StartAngleInRadians))
                            list.Add(arc2.P1);
                        else if (arc1.IsWithinAngle(arc2.EndAngleInRadians))
                            list.Add(arc2.P2);
                        else if (arc2.IsWithinAngle(arc1.StartAngleInRadians))
                            list.Add(arc1.P1);
                        else if (arc2.IsWithinAngle(arc1.EndAngleInRadians))
                            list.Add(arc1.P2);
                    }
                }
                return list;
            }

            // Candidates come from the two full circles; each candidate must then lie within both
            // arcs' angles.
            double arc1StartAngle = arc1.StartAngleInRadians;
            double arc1IncludedAngle = arc1.IncludedAngleInRadians;
            double arc2StartAngle = arc2.StartAngleInRadians;
            double arc2IncludedAngle = arc2.IncludedAngleInRadians;

            foreach (DPoint2D p in Intersect(new DCircle2D(c1, arc1.Radius), new DCircle2D(c2, arc2.Radius)))
            {
                // check arc1 angles
                double a = Math.Atan2(p.Y - c1.Y, p.X - c1.X);
                // A positive sweep moves a into [start, start + 2π) and a negative sweep moves it
                // into (start - 2π, start], so one comparison with start + sweep decides
                // membership. A sweep of exactly zero takes the else branch and keeps only points
                // at the start angle.
                if (arc1IncludedAngle > 0.0)
                {
                    while (a >= arc1StartAngle + 2 * Math.PI) a -= 2 * Math.PI;
                    while (a < arc1StartAngle) a += 2 * Math.PI;
                    if (a > arc1StartAngle + arc1IncludedAngle) continue;
                }
                else
                {
                    while (a <= arc1StartAngle - 2 * Math.PI) a += 2 * Math.PI;
                    while (a > arc1StartAngle) a -= 2 * Math.PI;
                    if (a < arc1StartAngle + arc1IncludedAngle) continue;
                }

                // check arc2 angles
                a = Math.Atan2(p.Y - c2.Y, p.X - c2.X);
                if (arc2IncludedAngle > 0.0)
                {
                    while (a > arc2StartAngle) a -= 2 * Math.PI;
                    while (a < arc2StartAngle) a += 2 * Math.PI;
                    if (a > arc2StartAngle + arc2IncludedAngle) continue;
                }
                else
                {
                    while (a < arc2StartAngle) a += 2 * Math.PI;
                    while (a > arc2StartAngle) a -= 2 * Math.PI;
                    if (a < arc2StartAngle + arc2IncludedAngle) continue;
                }

                list.Add(p);
            }

            return list;
        }


        /// <summary>
        /// Yields any points of intersection between this circle and arc.
        /// </summary>
        public static IList<DPoint2D> Intersect(DCircle2D circle, DArc2D arc)
        {
            if (arc == null) throw new ArgumentNullException("arc");
            if (circle == null) throw new ArgumentNullException("circle");

            List<DPoint2D> list = new List<DPoint2D>();

            DPoint2D c1 = circle.Centre;
            DPoint2D c2 = arc.Centre;

            // Concentric shapes return no points, even when the radii match.
            if (c1 == c2)
            {
                return list;
            }

            double arcStartAngle = arc.StartAngleInRadians;
            double arcIncludedAngle = arc.IncludedAngleInRadians;

            foreach (DPoint2D p in Intersect(new DCircle2D(c1, circle.Radius), new DCircle2D(c2, arc.Radius)))
            {
                // check arc angles
                double a = Math.Atan2(p.Y - c2.Y, p.X - c2.X);
                if (arcIncludedAngle > 0.0)
                {
                    while (a > arcStartAngle) a -= 2 * Math.PI;
                    while (a < arcStartAngle) a += 2 * Math.PI;
                    if (a > arcStartAngle + arcIncludedAngle) continue;
                }
                else
                {
                    while (a < arcStartAngle) a += 2 * Math.PI;
                    while (a > arcStartAngle) a -= 2 * Math.PI;
                    if (a < arcStartAngle + arcIncludedAngle) continue;
                }

                list.Add(p);
            }

            return list;
        }


        /// <summary>
        /// Yields any points of intersection between this arc and line.
        /// </summary>
        public static IList<DPoint2D> Intersect(DArc2D arc, DLine2D line)
        {
            if (arc == null) throw new ArgumentNullException("arc");
            if (line == null) throw new ArgumentNullException("line");

            // Candidates come from the full circle and are already within the line's length. The
            // loop drops those outside the arc's angle. Walking backwards keeps RemoveAt from
            // shifting items that have not been visited yet.
            IList<DPoint2D> points = Intersect(new DCircle2D(arc.Centre, arc.Radius), line);

            Vector2D start = arc.Centre.ToVector2D();
            for (int i = points.Count - 1; i >= 0; --i)
            {
                if (!arc.IsWithinAngle((points[i].ToVector2D() - start).Direction) || !line.IsWithinLength(points[i]))
                    points.RemoveAt(i);
            }

            return points;
        }


        /// <summary>
        /// Yields any points of intersection between these segment collections.
        /// Each point is yielded only once.
        /// </summary>
        /// <returns>returns an empty enumerable collection if there is no intersection</returns>
        public static IEnumerable<DPoint2D> Intersect(IList<DSegment2D> list1, IList<DSegment2D> list2)
        {
            // This method is an iterator, so these checks run only when enumeration starts, not at
            // the call.
            if (list1 == null) throw new ArgumentNullException("list1");
            if (list2 == null) throw new ArgumentNullException("list2");

            // Only the keys are used; the values stay null. Repeats are detected through
            // DPoint2D's own equality and hashing.
            Dictionary<DPoint2D, DPoint2D> found = new Dictionary<DPoint2D, DPoint2D>();
            foreach (DSegment2D segment1 in list1)
            {
                foreach (DSegment2D segment2 in list2)
                {
                    // Pairs whose bounds do not meet are skipped before the more costly segment
                    // test.
                    if (segment1.Bounds.Intersects2D(segment2.Bounds))
                    {
                        foreach (DPoint2D p in Intersections.Intersect(segment1, segment2))
                        {
                            if (found.ContainsKey(p))
                                continue;
                            found.Add(p, null);
                            yield return p;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields any points of intersection between this segment and this list of segments.
        /// </summary>
        public static IEnumerable<KeyValuePair<int, DPoint2D>> Intersect(DSegment2D seg1, IList<DSegment2D> list)
        {
            // The key is the index in list of the segment that was hit. One segment can produce
            // several entries with the same index, and nothing is de-duplicated.
            for (int i = 0; i < list.Count; ++i)
            {
                DSegment2D seg2 = list[i];

                if (seg1.Bounds.Intersects2D(seg2.Bounds))
                {
                    foreach (DPoint2D p in Intersections.Intersect(seg1, seg2))
                        yield return new KeyValuePair<int, DPoint2D>(i, p);
                }
            }
        }
        /// <summary>
        /// Like the above intersect, this yields any points of intersection between the ray and
        /// the passed list of segments. However, the segments are expanded to be infinite length lines
        /// when they are used to intersect with ray.
        /// </summary>
        public static IEnumerable<KeyValuePair<int, DPoint2D>> IntersectRayLines(DLine2D rayline, IList<DSegment2D> segs)
        {
            // provide a very long length for the lines used
            DLine2D line = new DLine2D(rayline.P1 + new DPoint2D(rayline.Tangent1() * 1e9),
                                       rayline.P2 + new DPoint2D(rayline.Tangent2() * 1e9));

            // The stretched line reaches 1e9 units past each end along that end's tangent, so
            // crossings farther out are not found.
            foreach (KeyValuePair<int, DPoint2D> p in Intersect(line, segs))
                yield return p;
        }
        /// <summary>
        /// This one creates a ray out of the passed segment and determines any intersection points
        /// between the direction ray and the segments passed in the segment list.
        /// </summary>
        /// <param name="useStartTangent">True = ray comes out of start of segment, otherwise out of end</param>
        public static IEnumerable<KeyValuePair<int, DPoint2D>> IntersectRayLines(DSegment2D segment, bool useStartTangent, IList<DSegment2D> segs)
        {
            // The ray starts at the chosen end and runs 1e9 units along its tangent. It has no
            // length behind the start.
            DPoint2D pos = (useStartTangent) ? segment.P1 : segment.P2;
            Vector2D displacement = (useStartTangent) ? segment.Tangent1() : segment.Tangent2();
            DLine2D line = new DLine2D(pos, pos + new DPoint2D(displacement * 1e9));
            foreach (KeyValuePair<int, DPoint2D> p in Intersect(line, segs))
                yield return p;
        }
        /// <summary>
        /// Intersects the infinite lines running through the two passed lines.
        /// </summary>
        /// <returns>returns null if the lines are parallel</returns>
        public static DPoint2D IntersectRayLines(DLine2D line1, DLine2D line2)
        {
            // Example: line1 (0,0)-(1,0) and line2 (2,-1)-(2,1) give denominator 2 and t = 2, so
            // the result is (2,0).
            double dx1 = line1.P2.X - line1.P1.X;
            double dy1 = line1.P2.Y - line1.P1.Y;
            double dx2 = line2.P2.X - line2.P1.X;
            double dy2 = line2.P2.Y - line2.P1.Y;
            double denominator = dx1 * dy2 - dy1 * dx2;
            // Parallel lines give a zero denominator, and so does a zero-length line.
            if (denominator == 0.0)
                return null;

            double offsetX = line2.P1.X - line1.P1.X;
            double offsetY = line2.P1.Y - line1.P1.Y;
            // t is measured along line1 in units of its length. Values outside [0, 1] are kept
            // because both lines are treated as infinite.
            double t = (offsetX * dy2 - offsetY * dx2) / denominator;
            return new DPoint2D(line1.P1.X + t * dx1, line1.P1.Y + t * dy1);
        }


        #endregion  // Helper methods

        #region Nearest Point methods


        /// <summary>
        /// Compute the distance from a point to the nearest point on a line.
        /// </summary>
        public static double Distance(DLine2D line, DPoint2D point)
        {
            if (line == null) throw new ArgumentNullException("line");
            if (point == null) throw new ArgumentNullException("point");

            // check for zero length lines (the line is a point)
            if (line.P1 == line.P2)
            {
                Vector2D offset = (line.P1.ToVector2D()) - (point.ToVector2D());
                return offset.Length;
            }

            // normal2 is the unit perpendicular. The three cases are: before P1 use the distance
            // to P1, past P2 use the distance to P2, otherwise use the perpendicular distance.
            Vector2D normal = line.Displacement.Normalized();
            Vector2D normal2 = new DPoint2D(-normal.Y, normal.X).ToVector2D();
            Vector2D diff = point.ToVector2D().Minus(line.P1.ToVector2D());
            Vector2D diff2 = (point.ToVector2D() - line.P2.ToVector2D());
            // The <= and >= send a point exactly level with an end to that end; the distance is
            // the same either way.
            if (diff.Dot(normal) <= 0.0)
                return diff.Length;
            else if (diff2.Dot(normal) >= 0.0)
                return diff2.Length;
            else
                return Math.Abs(diff.Dot(normal2));
        }


        /// <summary>
        /// Compute the nearest point on a line to a point.
        /// </summary>
        /// <returns>returns the nearest point and the distance between the point and nearest point</returns>
        public static Pair<DPoint2D, double> NearestPoint2D(DLine2D line, DPoint2D point)
        {
            // The position along the segment is thrown away.
            double dummy;
            return NearestPoint2D(line, point, out dummy);
        }
        /// <summary>
        /// Compute the nearest point on a line to a point.
        /// </summary>
        /// <returns>returns the nearest point and the distance between the point and nearest point</returns>
        public static Pair<DPoint2D, double> NearestPoint2D(DLine2D line, DPoint2D point, out double positionOnSegment)
        {
            if (line == null) throw new ArgumentNullException("line");
            if (point == null) throw new ArgumentNullException("point");

            Pair<DPoint2D, double> p;

            // check for zero length lines (the line is a point)
            if (line.P1 == line.P2)
            {
                p = new Pair<DPoint2D, double>();
                p.Value1 = new DPoint2D(line.P1);
                p.Value2 = DPoint2D.Distance(line.P1, point);
                positionOnSegment = 0.0;
                return p;
            }


            Vector2D normal = line.Displacement.Normalized();
            Vector2D diff = point.ToVector2D().Minus(line.P1.ToVector2D());
            Vector2D diff2 = (point.ToVector2D() - line.P2.ToVector2D());
            DPoint2D found;

            // length is the signed projection of the point onto the segment's direction, measured
            // from P1. Example: segment (0,0)-(4,0) and point (1,2) give found (1,0),
            // positionOnSegment 1 and distance 2.
            double length = diff.Dot(normal);
            if (length <= 0.0)
            {
                found = new DPoint2D(line.P1);
                positionOnSegment = 0.0;
            }
            else if (diff2.Dot(normal) >= 0.0)
            {
                found = new DPoint2D(line.P2);
                // The far end reports the full length, so positionOnSegment always lies in [0,
                // length].
                positionOnSegment = Methods.Length2D(line);
            }
            else
            {
                normal = normal.Times(length);
                found = new DPoint2D(line.P1.ToVector2D().Plus(normal));
                positionOnSegment = normal.Length;
            }
            p = new Pair<DPoint2D, double>();
            p.Value1 = found;
            p.Value2 = DPoint2D.Distance(found, point);
            return p;
        }


        /// <summary>
        /// Compute the nearest point on a line to a point. The point is 3D but it is projected
        /// to make things 2D.
        /// </summary>
        /// <returns>returns the nearest point and the distance between the point and nearest point</returns>
        public static Pair<DPoint3D, double> NearestPoint3D(DLine2D line, DPoint3D point, out double positionOnSegment)
        {
            if (line == null) throw new ArgumentNullException("line");
            if (point == null) throw new ArgumentNullException("point");

            Pair<DPoint3D, double> p;

            // check for zero length lines (the line is a point)
            if (line.P13D == line.P23D)
            {
                p = new Pair<DPoint3D, double>();
                p.Value1 = new DPoint3D(line.P13D);
                p.Value2 = DPoint3D.Distance(line.P13D, point);
                positionOnSegment = 0.0;
                return p;
            }


            // All arithmetic uses the 3D points P13D and P23D, so the returned distance includes
            // any difference in height.
            Vector3D normal = (line.P23D - line.P13D).ToVector3D().Normalized();
            Vector3D diff = point.ToVector3D().Minus(line.P13D.ToVector3D());
            Vector3D diff2 = (point.ToVector3D() - line.P23D.ToVector3D());
            DPoint3D found;

            double length = diff.Dot(normal);
            if (length <= 0.0)
            {
                found = new DPoint3D(line.P13D);
                positionOnSegment = 0.0;
            }
            else if (diff2.Dot(normal) >= 0.0)
            {
                found = new DPoint3D(line.P23D);
                positionOnSegment = Methods.Length3D(line);
            }
            else
            {
                normal = normal.Times(length);
                found = new DPoint3D(line.P13D.ToVector3D().Plus(normal));
                positionOnSegment = normal.Length;
            }
            p = new Pair<DPoint3D, double>();
            p.Value1 = found;
            p.Value2 = DPoint3D.Distance(found, point);
            return p;
        }


        /// <summary>
        /// Compute the distance to the nearest point on an arc from a point.
        /// </summary>
        public static double Distance(DArc2D arc, DPoint2D point)
        {
            if (arc == null) throw new ArgumentNullException("arc");
            if (point == null) throw new ArgumentNullException("point");

            // chordMid holds the arc's centre.
            DPoint2D chordMid = arc.Centre;
            double angle = DPoint2D.AngleRadians(arc.P1, chordMid, point);
            double includAngle = arc.IncludedAngleInRadians;
            // angle is the turn from P1 to the point about the centre. For a negative sweep it is
            // shifted back by a full turn before comparing, so the point is inside the sweep when
            // it lies between 0 and the included angle on the arc's own side.
            if ((includAngle > 0.0) ? (includAngle > angle) : (angle - 2.0 * Math.PI > includAngle))
            {
                // the point lies within the sweep of the arc
                Vector2D diff = point.ToVector2D();
                Vector2D diff2 = diff - chordMid.ToVector2D();
                // Inside the sweep, the distance is the radial gap |distance from centre -
                // radius|.
                return Math.Abs(diff2.Length - arc.Radius);
            }

            Vector2D diff3 = point.ToVector2D();
            Vector2D diff4 = diff3 - arc.P1.ToVector2D();
            // Outside the sweep, the nearer endpoint is used.
            return Math.Min(diff4.Length, (point.ToVector2D()).Minus(arc.P2.ToVector2D()).Length);
        }


        /// <summary>
        /// Compute the nearest point on an arc from a point.
        /// </summary>
        /// <returns>returns the nearest point and the distance between the nearest point and source point</returns>
        public static Pair<DPoint2D, double> NearestPoint2D(DArc2D arc, DPoint2D point, out double positionOnSegment)
        {
            if (arc == null) throw new ArgumentNullException("arc");
            if (point == null) throw new ArgumentNullException("point");

            // A zero bulge is handled as the straight chord from P1 to P2.
            if (arc.Bulge == 0.0)
                return NearestPoint2D(new DLine2D(arc.P1.X, arc.P1.Y, arc.P2.X, arc.P2.Y), point, out positionOnSegment);

            DPoint2D chordMid = arc.Centre;
            double angle = DPoint2D.AngleRadians(arc.P1, chordMid, point);
            double includAngle = arc.IncludedAngleInRadians;
            DPoint2D found;
            if ((includAngle > 0.0) ? (includAngle > angle) : (angle - 2.0 * Math.PI > includAngle))
            {
                Vector2D center = chordMid.ToVector2D();
                Vector2D normal = point.ToVector2D().Minus(center);
                double distance = normal.Length;
                // A point at the centre is equally far from the whole arc, so the arc's midpoint
                // and half its length are returned.
                if (distance == 0.0)
                {
                    found = arc.Midpoint;
                    positionOnSegment = Methods.Length2D(arc) / 2.0;
                }
                else
                {
                    normal = normal.Divide(distance);
                    normal = normal.Times(arc.Radius);

                    found = new DPoint2D(center.Plus(normal));
                    // The position is the arc length from P1, which is |turn from P1| * radius.
                    positionOnSegment = Math.Abs((includAngle > 0.0) ? angle : angle - 2.0 * Math.PI) * arc.Radius;
                }

                Pair<DPoint2D, double> p3 = new Pair<DPoint2D, double>();
                p3.Value1 = found;
                p3.Value2 = DPoint2D.Distance(found, point);
                return p3;
            }

            Vector2D diff = point.ToVector2D();
            Vector2D diff2 = diff.Minus(arc.P1.ToVector2D());
            // When the point is equally far from both ends, P2 is returned.
            if (diff2.Length < diff.Minus(arc.P2.ToVector2D()).Length)
            {
                found = new DPoint2D(arc.P1);
                positionOnSegment = 0.0;
            }
            else
            {
                found = new DPoint2D(arc.P2);
                positionOnSegment = Methods.Length2D(arc);
            }
            Pair<DPoint2D, double> p2 = new Pair<DPoint2D, double>();
            p2.Value1 = found;
            p2.Value2 = DPoint2D.Distance(found, point);
            return p2;
        }
        /// <summary>
        /// Compute the nearest point on the arc curve to the source point.
        /// </summary>
        /// <returns>returns the nearest point and the distance between the nearest point and source point</returns>
        public static Pair<DPoint2D, double> NearestPoint2DSafe(DArc2D arc, DPoint2D point)
        {
            // There are no null checks here; a zero-length arc is treated as the single point P1.
            if (arc.P1 == arc.P2)
                return new Pair<DPoint2D, double>(arc.P1, DPoint2D.Distance(arc.P1, point));

            // A zero bulge is handled as the straight chord, and the result of the line overload
            // is returned.
            if (arc.Bulge == 0.0)
                return NearestPoint2D(new DLine2D(arc.P1, arc.P2), point);


            Vector2D nearest = new Vector2D();
            double nearestDist = double.PositiveInfinity;
            
            Vector2D start = arc.P1.ToVector2D();
            Vector2D end = arc.P2.ToVector2D();
            Vector2D c = point.ToVector2D();
            
            double sweeping_angle = arc.IncludedAngleInRadians;
            
            // "The 90deg rotation of the normalized vector between the endpoints of the arc curve is a unitary vector
            //  collinear to the interception line with the Bezier parametric function. Is a bit trickier with parabolic
            //  function and is dependant of bulge factor value, this because the said rotation only moves the vector
            //  closer to the intended and desired value, and is also equal to the 90deg rotation for a arc of unity
            //  bulge value"
            Vector2D bt = start - end;      // tangent
            Vector2D tmps = (start + end) - c * 2.0;
            double tmpa = bt.Dot(tmps);
            Vector2D bn = bt.Rotate90();    // normal
            double tmpb = tmps.Dot(bn);
            double tmpc = bt.Dot(bt);
            double tmpd;

            // Below the threshold the half-angle stands in for its own sine. The two agree to
            // first order, and a sine is never evaluated for a vanishing sweep.
            if( Math.Abs( sweeping_angle ) > 1e-323 )
                tmpd = Math.Sin( sweeping_angle / 2.0 );
            else
                tmpd = sweeping_angle / 2.0;

            double tmpf = Math.Cos(sweeping_angle / 2.0);
            double d = (tmpd * tmpa) / (-tmpd * tmpb + tmpf * tmpc);

            // Dividing by half the sweep puts the angle from Atan on the same parameter scale as
            // the sampling loops below.
            double e = Math.Atan(d) / (sweeping_angle / 2.0);

            // A step of 2π / sweep in the parameter is half a turn round the arc's circle, so each
            // loop visits the point at e and the points half a turn away from it. Only samples
            // strictly inside (-1, 1) are measured. Example: a quarter arc (sweep π/2) has a step
            // of 4, so at most one sample lands inside the range.
            double pdifa = Math.Abs(2.0 * Math.PI / sweeping_angle);   //parametric increment

            double tmpp, tmppa;
            Vector2D tmpq = (start + end);
            double tmppp;
            double pp;

            {
                // The parameter runs from -1 at P1 to +1 at P2 and moves the point round the arc
                // linearly, param * sweep / 2 from the arc's middle. Check with param = 1: tmpp =
                // -1 and tmppd = sin(0) = 0, so the point is (start + end - (start - end)) / 2 =
                // end. The same working gives start for param = -1. For param = 0 it gives the
                // chord midpoint pushed out along bn by tan(sweep / 4) / 2 of the chord length.
                double param = e;
                while (param < 1.0)
                {
                    if (param > -1.0)
                    {
                        if (Math.Abs((sweeping_angle * param) / 2.0) <= 4.9406564584e-314)
                            tmpp = -param;
                        else
                            tmpp = -(Math.Sin((param * sweeping_angle) / 2.0)) / (Math.Sin(sweeping_angle / 2.0));            //P0 factor
                        
                        tmppa = ((param + 1.0) * sweeping_angle) / 4.0;
                        if (Math.Abs(tmppa) <= 5e-323)
                            tmppp = tmppa;
                        else
                            tmppp = Math.Sin(tmppa);

                        double tmppb = ((param - 1.0) * sweeping_angle) / 4.0;
                        double tmppd;

                        if (Math.Abs(tmppb) <= 5e-323)
                            tmppd = tmppb;
                        else
                            tmppd = Math.Sin(tmppb);

                        double tmppe;

                        if (Math.Abs(sweeping_angle) > 1e-323)
                            tmppe = Math.Sin(sweeping_angle / 2.0);
                        else
                            tmppe = sweeping_angle / 2.0;

                        double tmppf = -2.0f * ((tmppp * tmppd) / tmppe);                                                           //P1 factor
                        Vector2D __ptn = (tmpq + (tmpp * bt) + (tmppf * bn)) / 2.0;                                                 // Intercept Point

                        pp = (__ptn - c).Length;
                        if (pp < nearestDist)
                        {
                            nearestDist = pp;
                            nearest = __ptn;
                        }
                    }
                    param += pdifa;
                }
            }
            {
                // The second loop starts one step below e, so e itself is measured only once.
                double param = e - pdifa;
                while (param > -1.0)
                {
                    if (param < 1.0)
                    {
                        if (Math.Abs((sweeping_angle * param) / 2.0) <= 4.9406564584e-314)
                            tmpp = -param;
                        else
                            tmpp = -(Math.Sin((param * sweeping_angle) / 2.0)) / (Math.Sin(sweeping_angle / 2.0));         //P0 factor
                        
                        tmppa = ((param + 1.0) * sweeping_angle) / 4.0;
                        if (Math.Abs(tmppa) <= 5e-323)
                            tmppp = tmppa;
                        
                        else
                            tmppp = Math.Sin(tmppa);

                        double tmppb = ((param - 1.0) * sweeping_angle) / 4.0;
                        double tmppd;
                        if (Math.Abs(tmppb) <= 5e-323) 
                            tmppd = tmppb;
                        else
                            tmppd = Math.Sin(tmppb);

                        double tmppe;
                        if (Math.Abs(sweeping_angle) > 1e-323) 
                            tmppe = Math.Sin(sweeping_angle / 2.0);
                        else 
                            tmppe = sweeping_angle / 2.0;

                        double tmppf = -2.0f * ((tmppp * tmppd) / tmppe);                                                       //P1 factor
                        Vector2D __ptn = (tmpq + (tmpp * bt) + (tmppf * bn)) / 2.0;                                             //Intercept Point

                        pp = (__ptn - c).Length;
                        if (pp < nearestDist)
                        {
                            nearestDist = pp;
                            nearest = __ptn;
                        }
                    }
                    param -= pdifa;
                }
            }
            
            // The ends are checked after the samples. The tests are strict, so on a tie the
            // earlier sample is kept, and an end wins only when it is strictly closer.
            Vector2D tmpr = (start - c);
            tmppa = tmpr.Length;
            if (tmppa < nearestDist) 
            {
                nearestDist = tmppa;
                nearest = start;
            }
            
            tmppa = (end - c).Length;
            if (tmppa < nearestDist)
            {
                nearestDist = tmppa;
                nearest = end;
            }
            
            return new Pair<DPoint2D, double>(new DPoint2D(nearest), nearestDist);
        }


        /// <summary>
        /// Runs NearestPoint2DMid on two sample arcs.
        /// </summary>
        public static void test()
        {
            Vector2D p1 = new Vector2D(1.0, 0.0);
            Vector2D p2 = new Vector2D(0.0, 1.0);
            double bulge1 = Math.PI / 2.0;
            DArc2D arc = new DArc2D(new DPoint2D(p1), new DPoint2D(p2), Math.Tan(bulge1 / 4.0));

            Vector2D p3 = new Vector2D(1.0, 2.0);
            Vector2D p4 = new Vector2D(2.0, 1.0);
            double bulge2 = Math.PI / 2.0;
            DArc2D arc2 = new DArc2D(new DPoint2D(p3), new DPoint2D(p4), Math.Tan(bulge2 / 4.0));

            NearestPoint2DMid(arc, arc2);
        }
        /// <summary>
        /// Compute the nearest points of a line or an arc.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DMid(DSegment2D seg1, DSegment2D seg2)
        {
            DArc2D arc1;
            DArc2D arc2;
            // An arc is always passed first to the mixed overloads. Anything that is not a DArc2D
            // is cast to DLine2D.
            if ((arc1 = seg1 as DArc2D) != null)
            {
                DLine2D tmp = new DLine2D(arc1.P1, arc1.P2);
                
                if ((arc2 = seg2 as DArc2D) != null)
                    return NearestPoint2DMidSafe(arc1, arc2);
                else
                    return NearestPoint2DMidSafe(arc1, (DLine2D)seg2);
            }
            else if ((arc2 = seg2 as DArc2D) != null)
                return NearestPoint2DMidSafe(arc2, (DLine2D)seg1);

            else
                return NearestPoint2DMid((DLine2D)seg1, (DLine2D)seg2);
        }
        /// <summary>
        /// Compute the nearest points of a line & a line.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DMid(DLine2D line1, DLine2D line2)
        {
            // Degenerate inputs are handled as points. Each result pairs the point found with the
            // other input through DPoint2D's / operator.
            if (line1.P1 == line1.P2)   // case line1 is just a point
            {
                if (line2.P1 == line2.P2)
                    return new Pair<DPoint2D, double>(line1.P1 / line2.P1, DPoint2D.Distance(line1.P1, line2.P1));
                Pair<DPoint2D, double> d = NearestPoint2D(line2, line1.P1);
                return new Pair<DPoint2D, double>(d.Value1 / line1.P1, d.Value2);
            }
            if (line2.P1 == line2.P2)   // case line2 is just a point
            {
                Pair<DPoint2D, double> d = NearestPoint2D(line1, line2.P2);
                return new Pair<DPoint2D, double>(d.Value1 / line2.P2, d.Value2);
            }

            // we'll check if there's any intersection, and return the intersecting (midpoint) if so.
            IList<DPoint2D> tmp = Intersect(line1, line2);
            // Any crossing returns its first point with distance 0, ahead of the nearest-point
            // search.
            if (tmp != null)
                if (tmp.Count > 0)
                    return new Pair<DPoint2D, double>(tmp[0], 0.0);

            // else we just find the nearest point along the line of the two end points,
            // and return the end points along with this found point.

            double smallestDistance = double.PositiveInfinity;
            DPoint2D nearest = null;

            DLine2D l1 = line1;
            DPoint2D p1 = line2.P1;
            Pair<DPoint2D, double> tmpPoint = NearestPoint2D(l1, p1);
            // For two segments that do not cross, the closest pair always includes an endpoint of
            // one of them, so these four end-to-segment checks are enough.
            if (tmpPoint.Value2 < smallestDistance)
            {
                nearest = tmpPoint.Value1 / p1;
                smallestDistance = tmpPoint.Value2;
            }

            DLine2D l2 = line1;
            DPoint2D p2 = line2.P2;
            tmpPoint = NearestPoint2D(l2, p2);
            if (tmpPoint.Value2 < smallestDistance)
            {
                nearest = tmpPoint.Value1 / p2;
                smallestDistance = tmpPoint.Value2;
            }
            DLine2D l3 = line2;
            DPoint2D p3 = line1.P1;
            tmpPoint = NearestPoint2D(l3, p3);
            if (tmpPoint.Value2 < smallestDistance)
            {
                nearest = tmpPoint.Value1 / p3;
                smallestDistance = tmpPoint.Value2;
            }

            DLine2D l4 = line2;
            DPoint2D p4 = line1.P2;
            tmpPoint = NearestPoint2D(l4, p4);
            if (tmpPoint.Value2 < smallestDistance)
            {
                nearest = tmpPoint.Value1 / p4;
                smallestDistance = tmpPoint.Value2;
            }

            Pair<DPoint2D, double> ret = new Pair<DPoint2D, double>();
            ret.Value1 = nearest;
            ret.Value2 = smallestDistance;
            return ret;
        }


        /// <summary>
        /// Compute the intercept or nearest points between a line and arc.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DMidSafe(DArc2D arc1, DLine2D line2)
        {
            if (arc1.P1 == arc1.P2) // case line1 is just a point
            {
                if (line2.P1 == line2.P2)
                    return new Pair<DPoint2D, double>(arc1.P1 / line2.P1, DPoint2D.Distance(arc1.P1, line2.P1));
                
                Pair<DPoint2D, double> d = NearestPoint2D(line2, arc1.P1);
                return new Pair<DPoint2D, double>(d.Value1 / arc1.P1, d.Value2);
            }

            if (line2.P1 == line2.P2)   // case line2 is just a point
            {
                Pair<DPoint2D, double> d = NearestPoint2DSafe(arc1, line2.P2);
                return new Pair<DPoint2D, double>(d.Value1 / line2.P2, d.Value2);
            }

            // we'll check if there's any intersection, and return the intersecting (midpoint) if so.
            IList<DPoint2D> tmp = Intersect(arc1, line2);
            if (tmp != null)
                if (tmp.Count > 0)
                    return new Pair<DPoint2D, double>(tmp[0], 0.0);

            // else we just find the nearest point along the line of the two end points,
            // and return the end points along with this found point.

            DPoint2D nearest = null;
            double smallestDistance = double.PositiveInfinity;

            // now we calculate the nearest bezier points on the arc...
            Vector2D nearestptv = new Vector2D();
            // direc1 is perpendicular to line2. param1 is derived from it and picks the first
            // sample on the arc.
            Vector2D direc1 = (line2.Displacement).Rotate90();

            Vector2D start1 = arc1.P1.ToVector2D();
            Vector2D end1 = arc1.P2.ToVector2D();
            Vector2D bt1 = start1 - end1; // tangent
            Vector2D bn1 = bt1.Rotate90(); // normal
            double angle = arc1.IncludedAngleInRadians;
            // Sampling then proceeds as in NearestPoint2DSafe, half a turn round the arc's circle
            // per step.
            double param1 = -2.0 / angle * Math.Atan(bt1.Dot(direc1) / bn1.Dot(direc1));

            Vector2D _tmpa = bt1, _tmpp = bn1;

            double pdifa = Math.Abs(2.0 * Math.PI / angle);   //parametric increment

            Vector2D tmpq = (start1 + end1);
            double tmppp;

            {
                double param = param1;
                while (param < 1.0)
                {
                    if (param > -1.0)
                    {
                        double tmpp;

                        if (Math.Abs((angle * param) / 2.0) <= 4.9406564584e-314)
                            tmpp = -param;
                        else
                            tmpp = -(Math.Sin((param * angle) / 2.0)) / (Math.Sin(angle / 2.0));            //P0 factor

                        double tmppa = ((param + 1.0) * angle) / 4.0;
                        if (Math.Abs(tmppa) <= 5e-323)
                            tmppp = tmppa;
                        else
                            tmppp = Math.Sin(tmppa);

                        double tmppb = ((param - 1.0) * angle) / 4.0, tmppd;

                        if (Math.Abs(tmppb) <= 5e-323)
                            tmppd = tmppb;
                        else
                            tmppd = Math.Sin(tmppb);

                        double tmppe, tmppf;

                        if (Math.Abs(angle) > 1e-323)
                            tmppe = Math.Sin(angle / 2.0);
                        else
                            tmppe = angle / 2.0;

                        tmppf = -2.0f * ((tmppp * tmppd) / tmppe);                                                      //P1 factor
                        Vector2D __ptn = (tmpq + (tmpp * _tmpa) + (tmppf * _tmpp)) / 2.0;                               // Intercept Point

                        // Each arc sample is measured against the line segment; the closest sample
                        // and its foot on the line are kept.
                        Pair<DPoint2D, double> tmpPoint = NearestPoint2D(line2, new DPoint2D(__ptn));
                        if (tmpPoint.Value2 < smallestDistance)
                        {
                            smallestDistance = tmpPoint.Value2;
                            nearestptv = __ptn;
                            nearest = tmpPoint.Value1;
                        }
                    }
                    param += pdifa;
                }
            }
            {
                double param = param1 - pdifa;
                while (param > -1.0)
                {
                    if (param < 1.0)
                    {
                        double tmpp;

                        if (Math.Abs((angle * param) / 2.0) <= 4.9406564584e-314)
                            tmpp = -param;
                        else
                            tmpp = -(Math.Sin((param * angle) / 2.0)) / (Math.Sin(angle / 2.0));         //P0 factor

                        double tmppa = ((param + 1.0) * angle) / 4.0;
                        if (Math.Abs(tmppa) <= 5e-323)
                            tmppp = tmppa;
                        else
                            tmppp = Math.Sin(tmppa);

                        double tmppb = ((param - 1.0) * angle) / 4.0, tmppd;
                        if (Math.Abs(tmppb) <= 5e-323)
                            tmppd = tmppb;
                        else
                            tmppd = Math.Sin(tmppb);

                        double tmppe, tmppf;
                        if (Math.Abs(angle) > 1e-323)
                            tmppe = Math.Sin(angle / 2.0);
                        else
                            tmppe = angle / 2.0;

                        tmppf = -2.0f * ((tmppp * tmppd) / tmppe);                                                      //P1 factor
                        Vector2D __ptn = (tmpq + (tmpp * _tmpa) + (tmppf * _tmpp)) / 2.0;                               // Intercept Point

                        Pair<DPoint2D, double> tmpPoint = NearestPoint2D(line2, new DPoint2D(__ptn));
                        if (tmpPoint.Value2 < smallestDistance)
                        {
                            smallestDistance = tmpPoint.Value2;
                            nearestptv = __ptn;
                            nearest = tmpPoint.Value1;
                        }
                    }
                    param -= pdifa;
                }
            }

            // now we need to find the nearest point on line given the nearest bezier point to the segment
            if (nearest != null)
            {
                // The kept arc sample is paired with its foot on the line through DPoint2D's /
                // operator.
                nearest = new DPoint2D(nearestptv) / nearest;
            }

            Pair<DPoint2D, double> tmpPoint2;
            // The ends of either shape can still beat every interior sample, so all four end
            // checks run after the sampling.
            tmpPoint2 = NearestPoint2DSafe(arc1, line2.P1);
            if (tmpPoint2.Value2 < smallestDistance)
            {
                nearest = tmpPoint2.Value1 / line2.P1;
                smallestDistance = tmpPoint2.Value2;
            }

            tmpPoint2 = NearestPoint2DSafe(arc1, line2.P2);
            if (tmpPoint2.Value2 < smallestDistance)
            {
                nearest = tmpPoint2.Value1 / line2.P2;
                smallestDistance = tmpPoint2.Value2;
            }

            tmpPoint2 = NearestPoint2D(line2, arc1.P1);
            if (tmpPoint2.Value2 < smallestDistance)
            {
                nearest = tmpPoint2.Value1 / arc1.P1;
                smallestDistance = tmpPoint2.Value2;
            }

            tmpPoint2 = NearestPoint2D(line2, arc1.P2);
            if (tmpPoint2.Value2 < smallestDistance)
            {
                nearest = tmpPoint2.Value1 / arc1.P2;
                smallestDistance = tmpPoint2.Value2;
            }

            return new Pair<DPoint2D, double>(nearest, smallestDistance);
        }
        

        /// <summary>
        /// Computes the nearest points of the arcs.
        /// The intercepts with the bezier curves are computed first, then the ends of the arcs
        /// are checked for being any closer.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DMidSafe(DArc2D arc1, DArc2D arc2)
        {
            if (arc1.P1 == arc1.P2) // arc1 is just a point
            {
                if (arc2.P1 == arc2.P2)
                    return new Pair<DPoint2D, double>(arc1.P1 / arc2.P1, DPoint2D.Distance(arc1.P1, arc2.P1));
                Pair<DPoint2D, double> d = NearestPoint2DSafe(arc2, arc1.P1);
                return new Pair<DPoint2D, double>(d.Value1 / arc1.P1, d.Value2);
            }

            if (arc2.P1 == arc2.P2) // arc2 is just a point
            {
                Pair<DPoint2D, double> d = NearestPoint2DSafe(arc1, arc2.P2);
                return new Pair<DPoint2D, double>(d.Value1 / arc2.P2, d.Value2);
            }

            // we'll check if there's any intersection, and return the intersecting (midpoint) if so.
            IList<DPoint2D> tmp = Intersect(arc1, arc2);
            if (tmp != null)
                if (tmp.Count > 0)
                    return new Pair<DPoint2D, double>(tmp[0], 0.0);

            // else we just find the nearest point along the line of the two end points,
            // and return the end points along with this found point.

            DPoint2D nearest = null;
            double smallestDistance = double.PositiveInfinity;

            // now we calculate the nearest bezier points on the arc...
            Vector2D nearestptv = new Vector2D();

            // Both sampling phases start from the direction between the two centres. When it has
            // no length, only the end checks below run.
            Vector2D direc1 = (arc1.Centre.ToVector2D() - arc2.Centre.ToVector2D()).Normalized();
            if (direc1.Length > 0.0)
            {
                {
                    Vector2D start1 = arc1.P1.ToVector2D();
                    Vector2D end1 = arc1.P2.ToVector2D();
                    Vector2D bt1 = start1 - end1;       // tangent
                    Vector2D bn1 = bt1.Rotate90();   // normal
                    double angle = arc1.IncludedAngleInRadians;
                    double param1 = -2.0 / angle * Math.Atan((bt1.Dot(direc1)) / (bn1.Dot(direc1)));

                    Vector2D _tmpa = bt1, _tmpp = bn1;

                    double pdifa = Math.Abs(2.0 * Math.PI / angle);   //parametric increment

                    Vector2D tmpq = (start1 + end1);
                    double tmppp;
                    {
                        double param = param1;
                        while (param < 1.0)
                        {
                            if (param > -1.0)
                            {
                                double tmpp;

                                if (Math.Abs((angle * param) / 2.0) <= 4.9406564584e-314)
                                    tmpp = -param;
                                else
                                    tmpp = -(Math.Sin((param * angle) / 2.0)) / (Math.Sin(angle / 2.0));            //P0 factor

                                double tmppa = ((param + 1.0) * angle) / 4.0;
                                if (Math.Abs(tmppa) <= 5e-323)
                                    tmppp = tmppa;
                                else
                                    tmppp = Math.Sin(tmppa);

                                double tmppb = ((param - 1.0) * angle) / 4.0, tmppd;

                                if (Math.Abs(tmppb) <= 5e-323)
                                    tmppd = tmppb;
                                else
                                    tmppd = Math.Sin(tmppb);

                                double tmppe, tmppf;

                                if (Math.Abs(angle) > 1e-323)
                                    tmppe = Math.Sin(angle / 2.0);
                                else
                                    tmppe = angle / 2.0;

                                tmppf = -2.0f * ((tmppp * tmppd) / tmppe);                                                          //P1 factor
                                Vector2D __ptn = (tmpq + (tmpp * _tmpa) + (tmppf * _tmpp)) / 2.0;                                    // Intercept Point

                                Pair<DPoint2D, double> tmpPoint = NearestPoint2DSafe(arc2, new DPoint2D(__ptn));
                                if (tmpPoint.Value2 < smallestDistance)
                                {
                                    smallestDistance = tmpPoint.Value2;
                                    nearestptv = __ptn;
                                    nearest = tmpPoint.Value1;
                                }
                            }
                            param += pdifa;
                        }
                    }
                    {
                        double param = param1 - pdifa;
                        while (param > -1.0)
                        {
                            if (param < 1.0)
                            {
                                double tmpp;

                                if (Math.Abs((angle * param) / 2.0) <= 4.9406564584e-314)
                                    tmpp = -param;
                                else
                                    tmpp = -(Math.Sin((param * angle) / 2.0)) / (Math.Sin(angle / 2.0));         //P0 factor

                                double tmppa = ((param + 1.0) * angle) / 4.0;
                                if (Math.Abs(tmppa) <= 5e-323)
                                    tmppp = tmppa;
                                else
                                    tmppp = Math.Sin(tmppa);

                                double tmppb = ((param - 1.0) * angle) / 4.0, tmppd;
                                if (Math.Abs(tmppb) <= 5e-323)
                                    tmppd = tmppb;
                                else
                                    tmppd = Math.Sin(tmppb);

                                double tmppe, tmppf;
                                if (Math.Abs(angle) > 1e-323)
                                    tmppe = Math.Sin(angle / 2.0);
                                else
                                    tmppe = angle / 2.0;

                                tmppf = -2.0f * ((tmppp * tmppd) / tmppe);                                                      //P1 factor
                                Vector2D __ptn = (tmpq + (tmpp * _tmpa) + (tmppf * _tmpp)) / 2.0;                               // Intercept Point

                                Pair<DPoint2D, double> tmpPoint = NearestPoint2DSafe(arc2, new DPoint2D(__ptn));
                                if (tmpPoint.Value2 < smallestDistance)
                                {
                                    smallestDistance = tmpPoint.Value2;
                                    nearestptv = __ptn;
                                    nearest = tmpPoint.Value1;
                                }
                            }
                            param -= pdifa;
                        }
                    }

                    // now we need to find the nearest point on arc2 given the nearest bezier point to the arc1 curve
                    if (nearest != null)
                    {
                        nearest = new DPoint2D(nearestptv) / nearest;
                    }
                }

                {
                    // This phase shares smallestDistance with the first phase, so it records a
                    // pair only when it is strictly closer than everything found so far.
                    Vector2D nearestarv = new Vector2D();
                    DPoint2D nearesta = null;
                    Vector2D start2 = arc2.P1.ToVector2D();
                    Vector2D end2 = arc2.P2.ToVector2D();
                    Vector2D bt2 = start2 - end2; // tangent
                    Vector2D bn2 = bt2.Rotate90(); // normal
                    double angle = arc2.IncludedAngleInRadians;
                    double param1 = -2.0 / angle * Math.Atan((bt2.Dot(direc1)) / (bn2.Dot(direc1)));

                    Vector2D _tmpa = bt2, _tmpp = bn2;

                    double pdifa = Math.Abs(2.0 * Math.PI / angle);   //parametric increment

                    Vector2D tmpq = (start2 + end2);
                    double tmppp;
                    {
                        double param = param1;
                        while (param < 1.0)
                        {
                            if (param > -1.0)
                            {
                                double tmpp;

                                if (Math.Abs((angle * param) / 2.0) <= 4.9406564584e-314)
                                    tmpp = -param;
                                else
                                    tmpp = -(Math.Sin((param * angle) / 2.0)) / (Math.Sin(angle / 2.0));            //P0 factor

                                double tmppa = ((param + 1.0) * angle) / 4.0;
                                if (Math.Abs(tmppa) <= 5e-323)
                                    tmppp = tmppa;
                                else
                                    tmppp = Math.Sin(tmppa);

                                double tmppb = ((param - 1.0) * angle) / 4.0, tmppd;

                                if (Math.Abs(tmppb) <= 5e-323)
                                    tmppd = tmppb;
                                else
                                    tmppd = Math.Sin(tmppb);

                                double tmppe, tmppf;

                                if (Math.Abs(angle) > 1e-323)
                                    tmppe = Math.Sin(angle / 2.0);
                                else
                                    tmppe = angle / 2.0;

                                tmppf = -2.0f * ((tmppp * tmppd) / tmppe);                                                          //P1 factor
                                Vector2D __ptn = (tmpq + (tmpp * _tmpa) + (tmppf * _tmpp)) / 2.0;                                    // Intercept Point

                                Pair<DPoint2D, double> tmpPoint = NearestPoint2DSafe(arc1, new DPoint2D(__ptn));
                                if (tmpPoint.Value2 < smallestDistance)
                                {
                                    smallestDistance = tmpPoint.Value2;
                                    nearestarv = __ptn;
                                    nearesta = tmpPoint.Value1;
                                }
                            }
                            param += pdifa;
                        }
                    }
                    {
                        double param = param1 - pdifa;
                        while (param > -1.0)
                        {
                            if (param < 1.0)
                            {
                                double tmpp;

                                if (Math.Abs((angle * param) / 2.0) <= 4.9406564584e-314)
                                    tmpp = -param;
                                else
                                    tmpp = -(Math.Sin((param * angle) / 2.0)) / (Math.Sin(angle / 2.0));         //P0 factor

                                double tmppa = ((param + 1.0) * angle) / 4.0;
                                if (Math.Abs(tmppa) <= 5e-323)
                                    tmppp = tmppa;
                                else
                                    tmppp = Math.Sin(tmppa);

                                double tmppb = ((param - 1.0) * angle) / 4.0, tmppd;
                                if (Math.Abs(tmppb) <= 5e-323)
                                    tmppd = tmppb;
                                else
                                    tmppd = Math.Sin(tmppb);

                                double tmppe, tmppf;
                                if (Math.Abs(angle) > 1e-323)
                                    tmppe = Math.Sin(angle / 2.0);
                                else
                                    tmppe = angle / 2.0;

                                tmppf = -2.0f * ((tmppp * tmppd) / tmppe);                       //P1 factor
                                Vector2D __ptn = (tmpq + (tmpp * _tmpa) + (tmppf * _tmpp)) / 2.0; // Intercept Point

                                Pair<DPoint2D, double> tmpPoint = NearestPoint2DSafe(arc1, new DPoint2D(__ptn));
                                if (tmpPoint.Value2 < smallestDistance)
                                {
                                    smallestDistance = tmpPoint.Value2;
                                    nearestarv = __ptn;
                                    nearesta = tmpPoint.Value1;
                                }
                            }
                            param -= pdifa;
                        }
                    }

                    // now we need to find the nearest point on arc1 given the nearest bezier point to the arc2 curve
                    if (nearesta != null)
                    {
                        // The result is overwritten only when this phase found a closer pair.
                        nearest = new DPoint2D(nearestarv) / nearesta;
                    }
                }
            }


            // The checks from each arc to the other's ends come last, so an end pair wins only
            // when it is strictly closer than every sample.
            Pair<DPoint2D, double> tmpPoint2;
            tmpPoint2 = NearestPoint2DSafe(arc1, arc2.P1);
            if (tmpPoint2.Value2 < smallestDistance)
            {
                nearest = tmpPoint2.Value1 / arc2.P1;
                smallestDistance = tmpPoint2.Value2;
            }

            tmpPoint2 = NearestPoint2DSafe(arc1, arc2.P2);
            if (tmpPoint2.Value2 < smallestDistance)
            {
                nearest = tmpPoint2.Value1 / arc2.P2;
                smallestDistance = tmpPoint2.Value2;
            }

            tmpPoint2 = NearestPoint2DSafe(arc2, arc1.P1);
            if (tmpPoint2.Value2 < smallestDistance)
            {
                nearest = tmpPoint2.Value1 / arc1.P1;
                smallestDistance = tmpPoint2.Value2;
            }

            tmpPoint2 = NearestPoint2DSafe(arc2, arc1.P2);
            if (tmpPoint2.Value2 < smallestDistance)
            {
                nearest = tmpPoint2.Value1 / arc1.P2;
                smallestDistance = tmpPoint2.Value2;
            }

            return new Pair<DPoint2D, double>(nearest, smallestDistance);
        }


        #endregion  // Nearest Point methods
    }
}
