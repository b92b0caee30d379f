/*
 * Computes intersection points, point-to-segment distances and closest approaches between 2D line
 * segments, circular arcs and full circles, plus one 3D point-to-segment query. The general
 * Intersect and NearestPoint2DMid overloads dispatch on each DSegment2D's runtime type and then
 * call the specific overloads, with the arc argument first. Arc intersection reduces to
 * circle–circle or circle–line intersection, then keeps only the points inside each arc's sweep.
 * For arcs, the closest-point routines use a parameter t that runs from P1 at −1 to P2 at 1. They
 * test only the stationary points of the distance, and then the endpoints. All methods are static
 * and keep no state between calls.
 */
using System;
using System.Collections.Generic;

namespace CydeDor
{
    /// <summary>
    /// The two regions separate exact intersection queries from distance and closest-point queries;
    /// the closest-point queries reuse the intersection overloads to detect contact first.
    /// </summary>
    public static class Intersections
    {
        #region Intersections

        /// <summary>
        /// Returns every point where two segments meet, as a possibly empty list. Any segment that
        /// is not a DLine2D is cast to DArc2D, so callers must pass only lines and arcs; any other
        /// subtype makes the cast throw InvalidCastException.
        /// </summary>
        public static IList<DPoint2D> Intersect(DSegment2D segment1, DSegment2D segment2)
        {
            if (segment1 == null)
                throw new ArgumentNullException(nameof(segment1));
            if (segment2 == null)
                throw new ArgumentNullException(nameof(segment2));

            if (segment1 is DLine2D)
            {
                if (segment2 is DLine2D)
                {
                    // The line–line overload yields one point or null, so its result is wrapped to
                    // match the list return type.
                    List<DPoint2D> list = new List<DPoint2D>();
                    DPoint2D p1 = Intersect((DLine2D) segment1, (DLine2D) segment2);
                    if (p1 != null)
                        list.Add(p1);
                    return list;
                }
                // Line first and arc second: the arguments are swapped so that the (arc, line)
                // overload runs, which gives the same points as the other order would.
                return Intersect((DArc2D) segment2, (DLine2D) segment1);
            }

            if (segment2 is DLine2D)
                return Intersect((DArc2D) segment1, (DLine2D) segment2);
            return Intersect((DArc2D) segment1, (DArc2D) segment2);
        }

        /// <summary>
        /// Dispatches on the segment type; the circle's null check is left to the overload it
        /// calls, which performs it.
        /// </summary>
        public static IList<DPoint2D> Intersect(DCircle2D circle, DSegment2D segment)
        {
            if (segment == null)
                throw new ArgumentNullException(nameof(segment));

            if (segment is DLine2D)
                return Intersect(circle, (DLine2D) segment);

            return Intersect(circle, (DArc2D) segment);
        }

        /// <summary>
        /// Returns the single meeting point of two segments, or null. Collinear overlapping
        /// segments yield one representative endpoint rather than the overlap. Some paths return a
        /// new DPoint2D, while others return an endpoint instance of the inputs themselves, so
        /// changing the result may change an input.
        /// </summary>
        public static DPoint2D Intersect(DLine2D line1, DLine2D line2)
        {
            if (line1 == null)
                throw new ArgumentNullException(nameof(line1));
            if (line2 == null)
                throw new ArgumentNullException(nameof(line2));

            // Rejects early on disjoint bounding boxes; segments that share an endpoint always
            // pass this test, so the checks below still see them.
            if (!line1.Bounds.Intersects2D(line2.Bounds))
                return null;
            // Shared endpoints are checked in this fixed order. When the segments share both ends,
            // line1.P1 is reported.
            if (line1.P1 == line2.P1)
                return new DPoint2D(line1.P1);
            if (line1.P1 == line2.P2)
                return new DPoint2D(line1.P1);
            if (line1.P2 == line2.P1)
                return new DPoint2D(line1.P2);
            if (line1.P2 == line2.P2)
                return new DPoint2D(line1.P2);

            // A zero-length segment is a point. It counts only if its distance to the other
            // segment is exactly 0.0, with no tolerance.
            if (line1.P1 == line1.P2)
            {
                if (Methods.MinDistance2D(line2, line1.P1) == 0.0)
                    return line1.P1;
                return null;
            }
            if (line2.P1 == line2.P2)
            {
                if (Methods.MinDistance2D(line1, line2.P1) == 0.0)
                    return line2.P1;
                return null;
            }

            // vector1 and vector2 are unit normals of line1 and line2. vector3 and vector4 are
            // each line's Position projected on its own normal. Subtracting them below gives
            // num1/num2, the offsets of line1's endpoints measured along line2's normal, and
            // num3/num4, those of line2's endpoints along line1's normal. The signs show which
            // side each endpoint lies on.
            Vector2D vector1 = line1.Displacement.Rotate90().Normalized();
            Vector2D vector2 = line2.Displacement.Rotate90().Normalized();
            double vector3 = line1.Position.Dot(vector1);
            double vector4 = line2.Position.Dot(vector2);
            double num1 = line1.P1.ToVector2D().Dot(vector2) - vector4;
            double num2 = line1.P2.ToVector2D().Dot(vector2) - vector4;
            double num3 = line2.P1.ToVector2D().Dot(vector1) - vector3;
            double num4 = line2.P2.ToVector2D().Dot(vector1) - vector3;
            // If both endpoints of either segment lie strictly on one side of the other's line,
            // the segments cannot meet. A zero value counts as touching and never rejects.
            if (num1 > 0.0 && num2 > 0.0 || num1 < 0.0 && num2 < 0.0 || num3 < 0.0 && num4 < 0.0 || num3 > 0.0 && num4 > 0.0)
                return null;

            // All four offsets zero means the segments are collinear. Their endpoints are
            // projected onto the longer segment's direction. Disjoint intervals [min, max] mean no
            // contact; otherwise the first endpoint lying strictly inside the other interval is
            // returned, falling back to line2.P2. Example: line1 projects to 0..4 and line2 to
            // 2..6. num5 = 0 is not inside (2, 6), but num6 = 4 is, so line1.P2 is returned.
            if (num1 == 0.0 && num2 == 0.0 && (num3 == 0.0 && num4 == 0.0))
            {
                Vector2D normalized = line1.Displacement.Length > line2.Displacement.Length ? line1.Displacement.Normalized() : line2.Displacement.Normalized();
                double num5 = normalized.Dot(line1.P1.ToVector2D());
                double num6 = normalized.Dot(line1.P2.ToVector2D());
                double num7 = normalized.Dot(line2.P1.ToVector2D());
                double num8 = normalized.Dot(line2.P2.ToVector2D());
                if (Math.Max(num5, num6) < Math.Min(num7, num8) || Math.Min(num5, num6) > Math.Max(num7, num8))
                    return null;
                if (Math.Min(num7, num8) < num5 && num5 < Math.Max(num7, num8))
                    return line1.P1;
                if (Math.Min(num7, num8) < num6 && num6 < Math.Max(num7, num8))
                    return line1.P2;
                if (Math.Min(num5, num6) < num7 && num7 < Math.Max(num5, num6))
                    return line2.P1;
                return line2.P2;
            }

            // An endpoint lying exactly on the other segment's line is itself the answer, and no
            // interpolation is needed.
            if (num1 == 0.0)
                return line1.P1;
            if (num2 == 0.0)
                return line1.P2;
            if (num3 == 0.0)
                return line2.P1;
            if (num4 == 0.0)
                return line2.P2;

            // The crossing is interpolated along the shorter segment. Here both offsets are
            // nonzero with opposite signs, so t = −num2/(num1 − num2) lies strictly between 0 and
            // 1. The point weighs P1 by t and P2 by 1 − t, which makes its weighted offset zero.
            // Example: num1 = 2 and num2 = −1 give t = 1/3, so the point is P1/3 + 2·P2/3.
            if (Methods.Length2D(line1) < Methods.Length2D(line2))
            {
                double num5 = (0.0 - num2) / (num1 - num2);
                // Mathematically t is already inside (0, 1), so the midpoint fallback is reached
                // only when floating-point rounding pushes it out.
                if (num5 > 1.0 || num5 < 0.0)
                    num5 = 0.5;
                return new DPoint2D(
                    line1.P1.X*num5 + line1.P2.X*(1.0 - num5), line1.P1.Y*num5 + line1.P2.Y*(1.0 - num5));
            }

            // The same interpolation is done along line2 using its offsets from line1. In this
            // branch, t equal to exactly 0 or 1 also falls back to 0.5.
            double num9 = (0.0 - num4) / (num3 - num4);
            if (num9 >= 1.0 || num9 <= 0.0)
                num9 = 0.5;
            return new DPoint2D(
                line2.P1.X*num9 + line2.P2.X*(1.0 - num9), line2.P1.Y*num9 + line2.P2.Y*(1.0 - num9));
        }

        /// <summary>
        /// Intersects a full circle with a segment and returns zero, one or two points. It finds
        /// the foot of the perpendicular from the centre to the infinite line, then steps ±sqrt(r²
        /// − d²) along the unit direction, keeping the points that IsWithinLength accepts. Example:
        /// centre (0,0), r = 5, line (−10,3)–(10,3) gives foot (0,3), d = 3 and step 4, so the
        /// points are (4,3) and (−4,3).
        /// </summary>
        public static IList<DPoint2D> Intersect(DCircle2D circle, DLine2D line)
        {
            if (circle == null)
                throw new ArgumentNullException(nameof(circle));
            if (line == null)
                throw new ArgumentNullException(nameof(line));

            Vector2D center = circle.Centre.ToVector2D();
            Vector2D p1 = line.P1.ToVector2D();
            Vector2D normalized = line.P2.ToVector2D().Minus(p1).Normalized();
            Vector2D vector2D1 = center.Minus(p1);
            // The projection of (centre − P1) onto the direction, minus (centre − P1) itself, is
            // the vector from the centre to the foot point; its length is the centre-to-line
            // distance.
            Vector2D vector2D2 = normalized.Times(normalized.Dot(vector2D1)).Minus(vector2D1);
            Vector2D vector2D3 = vector2D2.Plus(center);
            double length = vector2D2.Length;
            double radius = circle.Radius;

            List<DPoint2D> list = new List<DPoint2D>();
            if (length < radius)
            {
                // vector2D4 has half-chord length along the line. Adding and subtracting it gives
                // the two crossings, in that order.
                Vector2D vector2D4 = normalized.Times(Math.Sqrt(radius*radius - length*length));
                DPoint2D p2Mode = new DPoint2D(vector2D3.Plus(vector2D4));
                if (line.IsWithinLength(p2Mode))
                    list.Add(p2Mode);
                p2Mode = new DPoint2D(vector2D3.Minus(vector2D4));
                if (line.IsWithinLength(p2Mode))
                    list.Add(p2Mode);
            }
            else if (length == radius)
            {
                // Exact tangency yields the foot point. With no tolerance, a nearly tangent line
                // gives either two close points or none.
                DPoint2D p2Mode = new DPoint2D(vector2D3);
                if (line.IsWithinLength(p2Mode))
                    list.Add(p2Mode);
            }

            return list;
        }

        /// <summary>
        /// Intersects two full circles. Concentric circles, identical ones included, give an empty
        /// list, which also protects the division by num1 below.
        /// </summary>
        public static IList<DPoint2D> Intersect(DCircle2D circle1, DCircle2D circle2)
        {
            if (circle1 == null)
                throw new ArgumentNullException(nameof(circle1));
            if (circle2 == null)
                throw new ArgumentNullException(nameof(circle2));

            List<DPoint2D> intersectionPoints = new List<DPoint2D>();
            DPoint2D d1 = new DPoint2D(circle2.Centre.X - circle1.Centre.X,
                circle2.Centre.Y - circle1.Centre.Y);
            double num1 = d1.X*d1.X + d1.Y*d1.Y;
            if (num1 == 0.0)
                return intersectionPoints;
            // num2 is the fraction of the centre-to-centre vector d at which the common chord
            // crosses it: (|d|² + r1² − r2²)/(2|d|²). Equal radii use 0.5 directly, which is the
            // same value.
            double num2 = circle1.Radius == circle2.Radius
                ? 0.5
                : (num1 + circle1.Radius*circle1.Radius - circle2.Radius*circle2.Radius)/2.0/num1;
            DPoint2D d2 = new DPoint2D(d1.X*num2, d1.Y*num2);
            // num3 = r1²/|d|² − num2² is the squared half-chord divided by |d|². Zero means
            // tangency and negative means no contact. Example: centres (0,0) and (8,0), both with
            // r = 5: num2 = 0.5 and num3 = 25/64 − 1/4 = 9/64.
            double num3 = circle1.Radius*circle1.Radius/num1 - num2*num2;
            if (num3 == 0.0)
                intersectionPoints.Add(new DPoint2D(circle1.Centre.X + d2.X, circle1.Centre.Y + d2.Y));
            else if (num3 > 0.0)
            {
                double num4 = Math.Sqrt(num3);
                // d3 is d rotated a quarter turn and scaled by sqrt(num3), which is half-chord
                // length. In the example above, sqrt(9/64)·8 = 3, so d3 = (0,3) and the points are
                // (4,3), then (4,−3).
                DPoint2D d3 = new DPoint2D(-num4*d1.Y, num4*d1.X);
                intersectionPoints.Add(new DPoint2D(circle1.Centre.X + d2.X + d3.X, circle1.Centre.Y + d2.Y + d3.Y));
                intersectionPoints.Add(new DPoint2D(circle1.Centre.X + d2.X - d3.X, circle1.Centre.Y + d2.Y - d3.Y));
            }
            return intersectionPoints;
        }

        /// <summary>
        /// Intersects two arcs. Concentric arcs meet only when their radii are equal, and then only
        /// endpoints are reported, never an overlapping stretch. Arcs with distinct centres use
        /// circle–circle intersection, and each point is then filtered by both sweeps.
        /// </summary>
        public static IList<DPoint2D> Intersect(DArc2D arc1, DArc2D arc2)
        {
            if (arc1 == null)
                throw new ArgumentNullException(nameof(arc1));
            if (arc2 == null)
                throw new ArgumentNullException(nameof(arc2));

            List<DPoint2D> dPoint2DList = new List<DPoint2D>();
            DPoint2D centre1 = arc1.Centre;
            DPoint2D centre2 = arc2.Centre;
            if (centre1 == centre2)
            {
                if (arc1.Radius == arc2.Radius)
                {
                    // Each matching endpoint pair is added separately, so one point can appear
                    // twice when an arc's own two endpoints coincide.
                    if (arc1.P1 == arc2.P1)
                        dPoint2DList.Add(arc1.P1);
                    if (arc1.P1 == arc2.P2)
                        dPoint2DList.Add(arc1.P1);
                    if (arc1.P2 == arc2.P1)
                        dPoint2DList.Add(arc1.P2);
                    if (arc1.P2 == arc2.P2)
                        dPoint2DList.Add(arc1.P2);

                    if (dPoint2DList.Count == 0)
                    {
                        // With no shared endpoint, at most one endpoint lying inside the other
                        // arc's sweep is reported, taken in this order, even when the arcs overlap
                        // along a stretch.
                        if (arc1.IsWithinAngle(arc2.StartAngleInRadians))
                            dPoint2DList.Add(arc2.P1);
                        else if (arc1.IsWithinAngle(arc2.EndAngleInRadians))
                            dPoint2DList.Add(arc2.P2);
                        else if (arc2.IsWithinAngle(arc1.StartAngleInRadians))
                            dPoint2DList.Add(arc1.P1);
                        else if (arc2.IsWithinAngle(arc1.EndAngleInRadians))
                            dPoint2DList.Add(arc1.P2);
                    }
                }
                return dPoint2DList;
            }

            double startAngleInRadians1 = arc1.StartAngleInRadians;
            double includedAngleInRadians1 = arc1.IncludedAngleInRadians;
            double startAngleInRadians2 = arc2.StartAngleInRadians;
            double includedAngleInRadians2 = arc2.IncludedAngleInRadians;
            IList<DPoint2D> dPoint2DList1 = Intersect(new DCircle2D(centre1, arc1.Radius),
                new DCircle2D(centre2, arc2.Radius));
            // Consumes the candidate list from the front. That list was just built by the
            // circle–circle call, so removing items from it touches nothing else.
            while (dPoint2DList1.Count > 0)
            {
                DPoint2D p = dPoint2DList1[0];
                dPoint2DList1.RemoveAt(0);

                // Math.Atan2 gives the point's angle about arc1's centre in (−π, π]. For a
                // positive sweep, whole turns shift it into [start, start + 2π), and it is
                // rejected past start + sweep. Otherwise it is shifted into (start − 2π, start]
                // and rejected below start + sweep. Example: start = 3π/2 and sweep = π/2 with
                // Atan2 giving −π/4: adding 2π gives 7π/4, which is kept.
                double angle = Math.Atan2(p.Y - centre1.Y, p.X - centre1.X);
                if (includedAngleInRadians1 > 0.0)
                {
                    for (; angle >= (startAngleInRadians1 + 2.0*Math.PI); angle -= 2.0*Math.PI) ;
                    for (; angle < startAngleInRadians1; angle += 2.0*Math.PI) ;
                    if (angle > (startAngleInRadians1 + includedAngleInRadians1))
                        continue;
                }
                else
                {
                    for (; angle <= (startAngleInRadians1 - 2.0*Math.PI); angle += 2.0*Math.PI) ;
                    for (; angle > startAngleInRadians1; angle -= 2.0*Math.PI) ;
                    if (angle < (startAngleInRadians1 + includedAngleInRadians1))
                        continue;
                }

                // The same test is made about arc2's centre. The two loops here run in the
                // opposite order but leave the angle in the same range as above.
                angle = Math.Atan2(p.Y - centre2.Y, p.X - centre2.X);
                if (includedAngleInRadians2 > 0.0)
                {
                    for (; angle > startAngleInRadians2; angle -= 2.0*Math.PI) ;
                    for (; angle < startAngleInRadians2; angle += 2.0*Math.PI) ;
                    if (angle > (startAngleInRadians2 + includedAngleInRadians2))
                        continue;
                }
                else
                {
                    for (; angle < startAngleInRadians2; angle += 2.0*Math.PI) ;
                    for (; angle > startAngleInRadians2; angle -= 2.0*Math.PI) ;
                    if (angle < (startAngleInRadians2 + includedAngleInRadians2))
                        continue;
                }

                dPoint2DList.Add(p);
            }
            return dPoint2DList;
        }

        /// <summary>
        /// Intersects a full circle with an arc. Only the arc's sweep filters the circle–circle
        /// points, using the same whole-turn normalisation. Concentric inputs return an empty list
        /// even when the arc lies on the circle.
        /// </summary>
        public static IList<DPoint2D> Intersect(DCircle2D circle, DArc2D arc)
        {
            if (arc == null)
                throw new ArgumentNullException(nameof(arc));
            if (circle == null)
                throw new ArgumentNullException(nameof(circle));

            List<DPoint2D> dPoint2DList = new List<DPoint2D>();
            DPoint2D centre1 = circle.Centre;
            DPoint2D centre2 = arc.Centre;
            if (centre1 == centre2)
                return dPoint2DList;

            double startAngleInRadians = arc.StartAngleInRadians;
            double includedAngleInRadians = arc.IncludedAngleInRadians;
            IList<DPoint2D> dPoint2DList1 = Intersect(new DCircle2D(centre1, circle.Radius),
                new DCircle2D(centre2, arc.Radius));
            while (dPoint2DList1.Count > 0)
            {
                DPoint2D p = dPoint2DList1[0];
                dPoint2DList1.RemoveAt(0);

                // The angle is measured about the arc's centre, centre2, not the circle's centre.
                double angle = Math.Atan2(p.Y - centre2.Y, p.X - centre2.X);
                if (includedAngleInRadians > 0.0)
                {
                    for (; angle > startAngleInRadians; angle -= 2.0*Math.PI) ;
                    for (; angle < startAngleInRadians; angle += 2.0*Math.PI) ;
                    if (angle > (startAngleInRadians + includedAngleInRadians))
                        continue;
                }
                else
                {
                    for (; angle < startAngleInRadians; angle += 2.0*Math.PI) ;
                    for (; angle > startAngleInRadians; angle -= 2.0*Math.PI) ;
                    if (angle < (startAngleInRadians + includedAngleInRadians))
                        continue;
                }

                dPoint2DList.Add(p);
            }
            return dPoint2DList;
        }

        public static IList<DPoint2D> Intersect(DArc2D arc, DLine2D line)
        {
            if (arc == null)
                throw new ArgumentNullException(nameof(arc));
            if (line == null)
                throw new ArgumentNullException(nameof(line));

            // Starts from the full-circle crossings and then removes points outside the arc's
            // sweep, judged by their direction from the centre, or outside the segment.
            IList<DPoint2D> list = Intersect(new DCircle2D(arc.Centre, arc.Radius), line);
            Vector2D v = arc.Centre.ToVector2D();
            // The loop runs backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (int index = list.Count - 1; index >= 0; --index)
            {
                if (!arc.IsWithinAngle(list[index].ToVector2D().Minus(v).Direction) ||
                    !line.IsWithinLength(list[index]))
                    list.RemoveAt(index);
            }
            return list;
        }

        /// <summary>
        /// Lazily yields each distinct meeting point between any segment of list1 and any of list2.
        /// Nothing runs until enumeration begins, and each enumeration starts with an empty set, so
        /// repeated enumerations repeat all the work.
        /// </summary>
        public static IEnumerable<DPoint2D> Intersect(IList<DSegment2D> list1, IList<DSegment2D> list2)
        {
            // The values stay null; the dictionary serves only as a set of keys. Distinctness is
            // whatever Equals and GetHashCode DPoint2D defines.
            Dictionary<DPoint2D, DPoint2D> seen = new Dictionary<DPoint2D, DPoint2D>();
            foreach (DSegment2D segment1 in list1)
            {
                foreach (DSegment2D segment2 in list2)
                {
                    // Bounding boxes are compared before the pairwise intersection is computed.
                    if (segment1.Bounds.Intersects2D(segment2.Bounds))
                    {
                        foreach (DPoint2D point in Intersect(segment1, segment2))
                        {
                            if (!seen.ContainsKey(point))
                            {
                                seen.Add(point, null);
                                yield return point;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Distance Methods

        /// <summary>
        /// Shortest distance from a point to a segment. A zero-length segment gives the distance to
        /// P1.
        /// </summary>
        public static double Distance(DLine2D line, DPoint2D point)
        {
            if (line == null)
                throw new ArgumentNullException(nameof(line));
            if (point == null)
                throw new ArgumentNullException(nameof(point));
            if (line.P1 == line.P2)
            {
                Vector2D temp0 = line.P1.ToVector2D();
                Vector2D temp1 = temp0.Minus(point.ToVector2D());
                return temp1.Length;
            }
            Vector2D displacement = line.Displacement.Normalized();
            Vector2D vector2D1 = new DPoint2D(-displacement.Y, displacement.X).ToVector2D();
            Vector2D vector2D2 = point.ToVector2D().Minus(line.P1.ToVector2D());
            Vector2D vector2D3 = point.ToVector2D().Minus(line.P2.ToVector2D());
            // The projection decides the region: at or before P1 gives the distance to P1;
            // strictly before P2 gives the perpendicular distance through the unit normal;
            // otherwise it gives the distance to P2. Example: segment (0,0)–(10,0) and point (5,3)
            // give projections 5 and −5, so the distance is |(5,3)·(0,1)| = 3.
            return vector2D2.Dot(displacement) <= 0.0 ? vector2D2.Length :
                vector2D3.Dot(displacement) < 0.0 ? Math.Abs(vector2D2.Dot(vector2D1)) : vector2D3.Length;
        }

        /// <summary>
        /// Returns the same pair as the overload below and discards the position along the segment.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2D(DLine2D line, DPoint2D point)
        {
            double num;
            return NearestPoint2D(line, point, out num);
        }

        /// <summary>
        /// Pairs the closest point on the segment (always a new DPoint2D) with its distance to the
        /// given point. positionOnSegment is set to the distance from P1 along the segment.
        /// Example: segment (0,0)–(10,0) and point (4,2) give projection 4, so the result is (4,0)
        /// with position 4 and distance 2.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2D(DLine2D line, DPoint2D point, out double positionOnSegment)
        {
            if (line == null)
                throw new ArgumentNullException(nameof(line));
            if (point == null)
                throw new ArgumentNullException(nameof(point));
            if (line.P1 == line.P2)
            {
                Pair<DPoint2D, double> pair1 = new Pair<DPoint2D, double>();
                pair1.Value1 = new DPoint2D(line.P1);
                pair1.Value2 = DPoint2D.Distance(line.P1, point);
                positionOnSegment = 0.0;
                return pair1;
            }
            Vector2D displacement = line.Displacement.Normalized();
            Vector2D vector1 = point.ToVector2D().Minus(line.P1.ToVector2D());
            Vector2D vector2 = point.ToVector2D().Minus(line.P2.ToVector2D());
            double num = vector1.Dot(displacement);
            DPoint2D dpoint2D;
            // A projection at or before P1 clamps to P1, and one at or past P2 clamps to P2 with
            // the full length as its position.
            if (num <= 0.0)
            {
                dpoint2D = new DPoint2D(line.P1);
                positionOnSegment = 0.0;
            }
            else if (vector2.Dot(displacement) >= 0.0)
            {
                dpoint2D = new DPoint2D(line.P2);
                positionOnSegment = Methods.Length2D(line);
            }
            else
            {
                // Since num > 0 here, the scaled direction's length equals num, which is the
                // distance travelled from P1.
                displacement = displacement.Times(num);
                dpoint2D = new DPoint2D(line.P1.ToVector2D().Plus(displacement));
                positionOnSegment = displacement.Length;
            }
            Pair<DPoint2D, double> pair2 = new Pair<DPoint2D, double>();
            pair2.Value1 = dpoint2D;
            pair2.Value2 = DPoint2D.Distance(dpoint2D, point);
            return pair2;
        }

        /// <summary>
        /// 3D counterpart of NearestPoint2D, with the same clamping and position rules, taking P13D
        /// and P23D as the endpoints.
        /// </summary>
        public static Pair<DPoint3D, double> NearestPoint3D(DLine3D line, DPoint3D point, out double positionOnSegment)
        {
            if (line == null)
                throw new ArgumentNullException(nameof(line));
            if (point == null)
                throw new ArgumentNullException(nameof(point));
            if (line.P13D == line.P23D)
            {
                Pair<DPoint3D, double> pair1 = new Pair<DPoint3D, double>();
                pair1.Value1 = new DPoint3D(line.P13D);
                pair1.Value2 = DPoint3D.Distance(line.P13D, point);
                positionOnSegment = 0.0;
                return pair1;
            }
            Vector3D displacement = line.Displacement.Normalized();
            Vector3D vector1 = point.ToVector3D().Minus(line.P13D.ToVector3D());
            Vector3D vector2 = point.ToVector3D().Minus(line.P23D.ToVector3D());
            double num = vector1.Dot(displacement);
            DPoint3D dpoint3D;
            if (num <= 0.0)
            {
                dpoint3D = new DPoint3D(line.P13D);
                positionOnSegment = 0.0;
            }
            else if (vector2.Dot(displacement) >= 0.0)
            {
                dpoint3D = new DPoint3D(line.P23D);
                positionOnSegment = Methods.Length3D(line);
            }
            else
            {
                displacement = displacement.Times(num);
                dpoint3D = new DPoint3D(line.P13D.ToVector3D().Plus(displacement));
                positionOnSegment = displacement.Length;
            }
            Pair<DPoint3D, double> pair2 = new Pair<DPoint3D, double>();
            pair2.Value1 = dpoint3D;
            pair2.Value2 = DPoint3D.Distance(dpoint3D, point);
            return pair2;
        }

        /// <summary>
        /// Distance from a point to an arc. num1 is DPoint2D.AngleRadians(P1, centre, point). A
        /// point within the sweep gets |distance to centre − radius|; any other point gets the
        /// nearer endpoint's distance.
        /// </summary>
        public static double Distance(DArc2D arc, DPoint2D point)
        {
            if (arc == null)
                throw new ArgumentNullException(nameof(arc));
            if (point == null)
                throw new ArgumentNullException(nameof(point));

            DPoint2D p1 = arc.Centre;
            double num1 = DPoint2D.AngleRadians(arc.P1, p1, point);
            double num2 = arc.IncludedAngleInRadians;
            // For a positive sweep the point is inside when num1 < sweep; for a negative sweep it
            // is inside when num1 − 2π > sweep. Example: sweep −π/2 with num1 = 7π/4 gives −π/4 >
            // −π/2, so the point is inside.
            if (num2 > 0.0 ? num2 > num1 : num1 - 2.0*Math.PI > num2)
            {
                double num3 = Math.Abs(point.ToVector2D().Minus(p1.ToVector2D()).Length - arc.Radius);
                return num3;
            }
            double num4 = Math.Min(point.ToVector2D().Minus(arc.P1.ToVector2D()).Length,
                point.ToVector2D().Minus(arc.P2.ToVector2D()).Length);
            return num4;
        }

        /// <summary>
        /// Closest point on an arc, with the arc length from P1 in positionOnSegment. An arc with
        /// zero bulge is treated as its chord.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2D(DArc2D arc, DPoint2D point, out double positionOnSegment)
        {
            if (arc == null)
                throw new ArgumentNullException(nameof(arc));
            if (point == null)
                throw new ArgumentNullException(nameof(point));

            if (arc.Bulge == 0.0)
                return NearestPoint2D(new DLine2D(arc.P1.X, arc.P1.Y, arc.P2.X, arc.P2.Y), point, out positionOnSegment);

            DPoint2D p1 = arc.Centre;
            double num1 = DPoint2D.AngleRadians(arc.P1, p1, point);
            double num2 = arc.IncludedAngleInRadians;

            DPoint2D dpoint2D;
            if (num2 > 0.0 ? num2 > num1 : num1 - 2.0*Math.PI > num2)
            {
                Vector2D vector2D1 = p1.ToVector2D();
                Vector2D vector2D2 = point.ToVector2D().Minus(vector2D1);
                double length = vector2D2.Length;
                // A point exactly at the centre is equally far from every arc point, so the
                // midpoint and half the arc length are returned.
                if (length == 0.0)
                {
                    dpoint2D = arc.Midpoint;
                    positionOnSegment = Methods.Length2D(arc)/2.0;
                }
                else
                {
                    // Radial projection: the unit vector from the centre toward the point, times
                    // the radius, added to the centre.
                    vector2D2 = vector2D2.Divide(length);
                    vector2D2 = vector2D2.Times(arc.Radius);
                    dpoint2D = new DPoint2D(vector2D1.Plus(vector2D2));
                    // The signed angle from P1 (num1, or num1 − 2π for a negative sweep) times the
                    // radius gives the arc length. Example: radius 2 and num1 = π/4 on a positive
                    // sweep give π/2.
                    positionOnSegment = Math.Abs(num2 > 0.0 ? num1 : num1 - 2.0*Math.PI)*arc.Radius;
                }
            }
            else
            {
                Vector2D vector2D3 = point.ToVector2D();
                Vector2D vector2D2 = vector2D3.Minus(arc.P1.ToVector2D());
                // Outside the sweep the nearer endpoint wins, and an exact tie goes to P2.
                if (vector2D2.Length < vector2D3.Minus(arc.P2.ToVector2D()).Length)
                {
                    dpoint2D = new DPoint2D(arc.P1);
                    positionOnSegment = 0.0;
                }
                else
                {
                    dpoint2D = new DPoint2D(arc.P2);
                    positionOnSegment = Methods.Length2D(arc);
                }
            }
            Pair<DPoint2D, double> pair1 = new Pair<DPoint2D, double>();
            pair1.Value1 = dpoint2D;
            pair1.Value2 = DPoint2D.Distance(dpoint2D, point);
            return pair1;
        }

        /// <summary>
        /// Closest point on an arc, found without the centre or angles. Points follow v(t) = (P1 +
        /// P2 + s1·(P1 − P2) + s2·perp(P1 − P2))/2. At t = −1, s1 = 1 and s2 = 0, giving P1; at t =
        /// 1, s1 = −1 and s2 = 0, giving P2. Closed arcs return P1, and arcs with zero bulge fall
        /// back to the chord.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DSafe(DArc2D arc, DPoint2D point)
        {
            if (arc.P1 == arc.P2)
                return new Pair<DPoint2D, double>(arc.P1, DPoint2D.Distance(arc.P1, point));
            if (arc.Bulge == 0.0)
                return NearestPoint2D(new DLine2D(arc.P1, arc.P2), point);

            // dist starts at infinity, so the first finite candidate (at the latest, P1 below)
            // replaces the default bestPoint.
            Vector2D bestPoint = new Vector2D();
            double dist = double.PositiveInfinity;

            Vector2D v1 = arc.P1.ToVector2D();
            Vector2D v2 = arc.P2.ToVector2D();
            Vector2D vTarg = point.ToVector2D();

            double dr = arc.IncludedAngleInRadians;

            // Do first minimum estimate
            Vector2D v2mv1 = v1 - v2;
            // v2mv1 holds v1 − v2. v1pv2m2t is P1 + P2 − 2·target, which is twice the offset from
            // the target to the chord midpoint.
            Vector2D v1pv2m2t = v1 + v2 - vTarg * 2.0;
            double v2mv1Dotv1pv2m2t = v2mv1.Dot(v1pv2m2t);
            Vector2D v2mv1Perp = v2mv1.Rotate90();
            double v1pv2m2tDotv2mv1Perp = v1pv2m2t.Dot(v2mv1Perp);
            double v2mv1Dotv2mv1 = v2mv1.Dot(v2mv1);
            // Below the tiny threshold, the sine is replaced by its argument dr/2.
            double sind2Mode = Math.Abs(dr) > 1e-323
                ? Math.Sin(dr/2.0)
                : dr/2.0;
            double cosd2 = Math.Cos(dr/2.0);
            double denom = -sind2Mode*v1pv2m2tDotv2mv1Perp + cosd2*v2mv1Dotv2mv1;
            double t0 = sind2Mode*v2mv1Dotv1pv2m2t/denom;
            // ti is the parameter where tan(ti·dr/2) = t0. Math.Atan picks one stationary point of
            // the distance, and the others repeat every half turn. pi is not π: it is 2π/|dr|, the
            // step in t that moves the point half a turn, because s1 and s2 depend on t only
            // through sin(t·dr/2) and cos(t·dr/2).
            double ti = Math.Atan(t0)/(dr/2.0);
            double pi = Math.Abs(2.0*Math.PI/dr);

            // Set up estimate point
            Vector2D vCentre = v1 + v2;

            // Do forwards spiral max steps
            double t = ti;
            // Forward pass from ti by half turns, skipping values at or below −1. Together with
            // the backward pass, every candidate strictly inside (−1, 1) is visited, so both the
            // nearest and the farthest stationary points inside the arc are compared.
            for (; t < 1.0; t += pi)
            {
                if (t <= -1.0)
                    continue;
                // Find sins
                double s1;
                // s1 = −sin(t·dr/2)/sin(dr/2); when t·dr/2 is tiny, −t is used in its place.
                if (Math.Abs(dr*t/2.0) > 4.9406564584e-314)
                    s1 = -Math.Sin(t*dr/2.0)/Math.Sin(dr/2.0);
                else
                    s1 = -t;

                double arg1 = (t + 1.0)*dr/4.0;
                double sin1;
                if (Math.Abs(arg1) > 5e-323)
                    sin1 = Math.Sin(arg1);
                else
                    sin1 = arg1;

                double arg2 = (t - 1.0)*dr/4.0;
                double sin2;
                if (Math.Abs(arg2) > 5e-323)
                    sin2 = Math.Sin(arg2);
                else
                    sin2 = arg2;

                double sind2 = Math.Abs(dr) > 1e-323
                    ? Math.Sin(dr/2.0)
                    : dr/2.0;
                // s2 = −2·sin((t+1)dr/4)·sin((t−1)dr/4)/sin(dr/2). It is zero at both ends and
                // equals tan(dr/4) at t = 0, the arc's middle. For example, dr = π/2 gives about
                // 0.414.
                double s2 = -2.0*sin1*sin2/sind2;

                Vector2D v = (vCentre + s1*v2mv1 + s2*v2mv1Perp)/2.0;

                double length = (v - vTarg).Length;

                // The strict comparison keeps the earlier candidate when two are equally far.
                if (length >= dist)
                    continue;

                dist = length;
                bestPoint = v;
            }
            // Do backwards spiral max step
            double tm = ti - pi;
            // Backward pass from ti − pi, skipping values at or above 1, so ti itself is not
            // evaluated twice.
            for (; tm > -1.0; tm -= pi)
            {
                if (tm >= 1.0)
                    continue;
                // Find sins
                double s1;
                if (Math.Abs(dr*tm/2.0) > 4.9406564584e-314)
                    s1 = -Math.Sin(tm*dr/2.0)/Math.Sin(dr/2.0);
                else
                    s1 = -tm;

                double arg1 = (tm + 1.0)*dr/4.0;
                double sin1;
                if (Math.Abs(arg1) > 5e-323)
                    sin1 = Math.Sin(arg1);
                else
                    sin1 = arg1;

                double arg2 = (tm - 1.0)*dr/4.0;
                double sin2;
                if (Math.Abs(arg2) > 5e-323)
                    sin2 = Math.Sin(arg2);
                else
                    sin2 = arg2;

                double sind2 = Math.Abs(dr) > 1e-323
                    ? Math.Sin(dr/2.0)
                    : dr/2.0;
                double s2 = -2.0*sin1*sin2/sind2;

                Vector2D v = (vCentre + s1*v2mv1 + s2*v2mv1Perp)/2.0;

                double length = (v - vTarg).Length;

                if (length >= dist)
                    continue;

                dist = length;
                bestPoint = v;
            }
            // The endpoints compete last, and only a strictly nearer endpoint replaces an interior
            // candidate.
            double endDist = (v1 - vTarg).Length;
            if (endDist < dist)
            {
                dist = endDist;
                bestPoint = v1;
            }
            endDist = (v2 - vTarg).Length;
            if (endDist < dist)
            {
                dist = endDist;
                bestPoint = v2;
            }
            return new Pair<DPoint2D, double>(new DPoint2D(bestPoint), dist);
        }

        /// <summary>
        /// Builds two quarter-circle arcs, (1,0)→(0,1) and (1,2)→(2,1), passing tan(sweep/4) as the
        /// third DArc2D argument, runs the segment-to-segment closest-point query on them and
        /// discards the result.
        /// </summary>
        public static void test()
        {
            Vector2D v1 = new Vector2D(1.0, 0.0);
            Vector2D v2 = new Vector2D(0.0, 1.0);
            double d1 = Math.PI/2.0;
            Vector2D v3 = new Vector2D(1.0, 2.0);
            Vector2D v4 = new Vector2D(2.0, 1.0);
            double d2 = Math.PI/2.0;
            NearestPoint2DMid(new DArc2D(new DPoint2D(v1), new DPoint2D(v2), Math.Tan(d1/4.0)),
                new DArc2D(new DPoint2D(v3), new DPoint2D(v4), Math.Tan(d2/4.0)));
        }

        /// <summary>
        /// Closest approach between two segments. It dispatches on runtime type to the line–line,
        /// arc–line or arc–arc routine, with the arc first. Segments that are not arcs are cast to
        /// DLine2D.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DMid(DSegment2D seg1, DSegment2D seg2)
        {
            DArc2D c1;
            if ((c1 = seg1 as DArc2D) != null)
            {
                new DLine2D(c1.P1, c1.P2);

                DArc2D c2;
                if ((c2 = seg2 as DArc2D) != null)
                    return NearestPoint2DMidSafe(c1, c2);

                return NearestPoint2DMidSafe(c1, (DLine2D) seg2);
            }

            DArc2D c;
            if ((c = seg2 as DArc2D) != null)
                return NearestPoint2DMidSafe(c, (DLine2D) seg1);

            return NearestPoint2DMid((DLine2D) seg1, (DLine2D) seg2);
        }

        /// <summary>
        /// Closest approach between two segments. Returns the distance and a point made by
        /// DPoint2D's / operator from the two nearest points, except on intersection, where the
        /// crossing point itself comes back with distance 0.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DMid(DLine2D line1, DLine2D line2)
        {
            // Zero-length segments reduce to point queries; line2.P2 equals line2.P1 in that case.
            if (line1.P1 == line1.P2)
            {
                if (line2.P1 == line2.P2)
                    return new Pair<DPoint2D, double>(line1.P1/line2.P1, DPoint2D.Distance(line1.P1, line2.P1));
                Pair<DPoint2D, double> pair1 = NearestPoint2D(line2, line1.P1);
                return new Pair<DPoint2D, double>(pair1.Value1/line1.P1, pair1.Value2);
            }
            if (line2.P1 == line2.P2)
            {
                Pair<DPoint2D, double> pair1 = NearestPoint2D(line1, line2.P2);
                return new Pair<DPoint2D, double>(pair1.Value1/line2.P2, pair1.Value2);
            }
            DPoint2D p = Intersect(line1, line2);
            if (p != null)
                return new Pair<DPoint2D, double>(p, 0.0);

            // Segments that do not cross are closest at an endpoint of one of them, so four
            // endpoint-to-segment checks suffice. Ties keep the earlier candidate.
            double num = double.PositiveInfinity;
            DPoint2D point = null;
            Pair<DPoint2D, double> pair2 = NearestPoint2D(line1, line2.P1);
            if (pair2.Value2 < num)
            {
                point = pair2.Value1 / line2.P1;
                num = pair2.Value2;
            }
            Pair<DPoint2D, double> pair3 = NearestPoint2D(line1, line2.P2);
            if (pair3.Value2 < num)
            {
                point = pair3.Value1 / line2.P2;
                num = pair3.Value2;
            }
            Pair<DPoint2D, double> pair4 = NearestPoint2D(line2, line1.P1);
            if (pair4.Value2 < num)
            {
                point = pair4.Value1 / line1.P1;
                num = pair4.Value2;
            }
            Pair<DPoint2D, double> pair5 = NearestPoint2D(line2, line1.P2);
            if (pair5.Value2 < num)
            {
                point = pair5.Value1 / line1.P2;
                num = pair5.Value2;
            }
            return new Pair<DPoint2D, double>(point, num);
        }

        /// <summary>
        /// Closest approach between an arc and a segment. Zero-length inputs reduce to point
        /// queries. Any crossing returns its first point with distance 0. Otherwise the arc is
        /// sampled where it runs parallel to the segment, and then every endpoint is checked.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DMidSafe(DArc2D arc1, DLine2D line2)
        {
            if (arc1.P1 == arc1.P2)
            {
                if (line2.P1 == line2.P2)
                    return new Pair<DPoint2D, double>(arc1.P1/line2.P1, DPoint2D.Distance(arc1.P1, line2.P1));
                Pair<DPoint2D, double> pair1 = NearestPoint2D(line2, arc1.P1);
                return new Pair<DPoint2D, double>(pair1.Value1/arc1.P1, pair1.Value2);
            }
            if (line2.P1 == line2.P2)
            {
                Pair<DPoint2D, double> pair1 = NearestPoint2DSafe(arc1, line2.P2);
                return new Pair<DPoint2D, double>(pair1.Value1/line2.P2, pair1.Value2);
            }
            IList<DPoint2D> list = Intersect(arc1, line2);
            if (list != null && list.Count > 0)
                return new Pair<DPoint2D, double>(list[0], 0.0);

            DPoint2D point = null;
            double num = double.PositiveInfinity;
            Vector2D center = new Vector2D();

            // normal is the segment's direction turned a quarter turn. The arc points that are
            // extreme along it are where the arc's tangent is parallel to the segment.
            Vector2D normal = line2.Displacement.Rotate90();

            Vector2D v1 = arc1.P1.ToVector2D();
            Vector2D v2 = arc1.P2.ToVector2D();

            Vector2D v2mv1 = v1 - v2;
            Vector2D v2mv1Perp = v2mv1.Rotate90();

            double ang = arc1.IncludedAngleInRadians;

            // Solves d/dt(v(t)·normal) = 0: tan(t·ang/2) = −(v2mv1·normal)/(v2mv1Perp·normal).
            // Stepping by pi then gives the other solutions every half turn.
            double ti = -2.0/ang*Math.Atan(v2mv1.Dot(normal)/v2mv1Perp.Dot(normal));

            Vector2D vCentre = v1 + v2;

            double pi = Math.Abs(2.0*Math.PI/ang);

            // Do forwards spiral max step
            double t = ti;
            for (; t < 1.0; t += pi)
            {
                if (t <= -1.0)
                    continue;
                // Find sins
                double s1;
                if (Math.Abs(ang*t/2.0) > 4.9406564584e-314)
                    s1 = -Math.Sin(t*ang/2.0)/Math.Sin(ang/2.0);
                else
                    s1 = -t;

                double arg1 = (t + 1.0)*ang/4.0;
                double sin1;
                if (Math.Abs(arg1) > 5e-323)
                    sin1 = Math.Sin(arg1);
                else
                    sin1 = arg1;

                double arg2 = (t - 1.0)*ang/4.0;
                double sin2;
                if (Math.Abs(arg2) > 5e-323)
                    sin2 = Math.Sin(arg2);
                else
                    sin2 = arg2;

                double sind2 = Math.Abs(ang) > 1e-323
                    ? Math.Sin(ang/2.0)
                    : ang/2.0;
                double s2 = -2.0*sin1*sin2/sind2;

                Vector2D v = (vCentre + s1*v2mv1 + s2*v2mv1Perp)/2.0;

                // Each sampled arc point is measured against the segment, not the infinite line,
                // so the segment's clamping applies.
                Pair<DPoint2D, double> p = NearestPoint2D(line2, new DPoint2D(v));

                if (p.Value2 >= num)
                    continue;

                num = p.Value2;
                center = v;
                point = p.Value1;
            }

            // Do backwards spiral max step
            double tm = ti - pi;
            for (; tm > -1.0; tm -= pi)
            {
                if (tm >= 1.0)
                    continue;
                // Find sins
                double s1;
                if (Math.Abs(ang*tm/2.0) > 4.9406564584e-314)
                    s1 = -Math.Sin(tm*ang/2.0)/Math.Sin(ang/2.0);
                else
                    s1 = -tm;

                double arg1 = (tm + 1.0)*ang/4.0;
                double sin1;
                if (Math.Abs(arg1) > 5e-323)
                    sin1 = Math.Sin(arg1);
                else
                    sin1 = arg1;

                double arg2 = (tm - 1.0)*ang/4.0;
                double sin2;
                if (Math.Abs(arg2) > 5e-323)
                    sin2 = Math.Sin(arg2);
                else
                    sin2 = arg2;

                double sind2 = Math.Abs(ang) > 1e-323
                    ? Math.Sin(ang/2.0)
                    : ang/2.0;
                double s2 = -2.0*sin1*sin2/sind2;

                Vector2D v = (vCentre + s1*v2mv1 + s2*v2mv1Perp)/2.0;

                Pair<DPoint2D, double> p = NearestPoint2D(line2, new DPoint2D(v));

                if (p.Value2 >= num)
                    continue;

                num = p.Value2;
                center = v;
                point = p.Value1;
            }

            // The best arc sample (center) and its nearest point on the segment are combined with
            // the / operator before the endpoint candidates compete with them.
            if (point != null)
                point = new DPoint2D(center)/point;

            // Check all the other points
            Pair<DPoint2D, double> p1 = NearestPoint2DSafe(arc1, line2.P1);
            // Endpoint candidates replace the sampled result only when strictly nearer. Each
            // replacement again combines its pair with the / operator.
            if (p1.Value2 < num)
            {
                point = p1.Value1/line2.P1;
                num = p1.Value2;
            }
            Pair<DPoint2D, double> p2 = NearestPoint2DSafe(arc1, line2.P2);
            if (p2.Value2 < num)
            {
                point = p2.Value1/line2.P2;
                num = p2.Value2;
            }
            Pair<DPoint2D, double> p3 = NearestPoint2D(line2, arc1.P1);
            if (p3.Value2 < num)
            {
                point = p3.Value1/arc1.P1;
                num = p3.Value2;
            }
            Pair<DPoint2D, double> p4 = NearestPoint2D(line2, arc1.P2);
            if (p4.Value2 < num)
            {
                point = p4.Value1/arc1.P2;
                num = p4.Value2;
            }

            return new Pair<DPoint2D, double>(point, num);
        }

        /// <summary>
        /// Closest approach between two arcs. The closest and farthest points of two circles lie on
        /// the line through their centres. So each arc is sampled where it is extreme along the
        /// centre-to-centre direction, and each sample is measured against the other arc.
        /// </summary>
        public static Pair<DPoint2D, double> NearestPoint2DMidSafe(DArc2D arc1, DArc2D arc2)
        {
            if (arc1.P1 == arc1.P2)
            {
                if (arc2.P1 == arc2.P2)
                    return new Pair<DPoint2D, double>(arc1.P1/arc2.P1, DPoint2D.Distance(arc1.P1, arc2.P1));
                Pair<DPoint2D, double> pair1 = NearestPoint2DSafe(arc2, arc1.P1);
                return new Pair<DPoint2D, double>(pair1.Value1/arc1.P1, pair1.Value2);
            }
            if (arc2.P1 == arc2.P2)
            {
                Pair<DPoint2D, double> pair1 = NearestPoint2DSafe(arc1, arc2.P2);
                return new Pair<DPoint2D, double>(pair1.Value1/arc2.P2, pair1.Value2);
            }
            // When the arcs meet, the first intersection point is returned with distance 0.
            IList<DPoint2D> list = Intersect(arc1, arc2);
            if (list != null && list.Count > 0)
                return new Pair<DPoint2D, double>(list[0], 0.0);

            double num1 = double.PositiveInfinity;
            DPoint2D point = null;
            Vector2D normal = (arc1.Centre.ToVector2D() - arc2.Centre.ToVector2D()).Normalized();

            // Sampling runs only when normal has positive length, which requires distinct centres;
            // otherwise only the endpoint checks below decide.
            bool flag = normal.Length > 0.0;

            if (flag)
            {
                Vector2D center = new Vector2D();

                Vector2D v1 = arc1.P1.ToVector2D();
                Vector2D v2 = arc1.P2.ToVector2D();

                Vector2D v2mv1 = v1 - v2;
                Vector2D v2mv1Perp = v2mv1.Rotate90();

                double ang = arc1.IncludedAngleInRadians;

                double ti = -2.0/ang*Math.Atan(v2mv1.Dot(normal)/v2mv1Perp.Dot(normal));

                Vector2D vCentre = v1 + v2;

                double pi = Math.Abs(2.0*Math.PI/ang);

                // Do forwards spiral max step
                double t = ti;
                for (; t < 1.0; t += pi)
                {
                    if (t <= -1.0)
                        continue;
                    // Find sins
                    double s1;
                    if (Math.Abs(ang*t/2.0) > 4.9406564584e-314)
                        s1 = -Math.Sin(t*ang/2.0)/Math.Sin(ang/2.0);
                    else
                        s1 = -t;

                    double arg1 = (t + 1.0)*ang/4.0;
                    double sin1;
                    if (Math.Abs(arg1) > 5e-323)
                        sin1 = Math.Sin(arg1);
                    else
                        sin1 = arg1;

                    double arg2 = (t - 1.0)*ang/4.0;
                    double sin2;
                    if (Math.Abs(arg2) > 5e-323)
                        sin2 = Math.Sin(arg2);
                    else
                        sin2 = arg2;

                    double sind2 = Math.Abs(ang) > 1e-323
                        ? Math.Sin(ang/2.0)
                        : ang/2.0;
                    double s2 = -2.0*sin1*sin2/sind2;

                    Vector2D v = (vCentre + s1*v2mv1 + s2*v2mv1Perp)/2.0;

                    // Samples on arc1 are measured against arc2 with NearestPoint2DSafe, which
                    // itself samples arc2.
                    Pair<DPoint2D, double> p = NearestPoint2DSafe(arc2, new DPoint2D(v));

                    if (p.Value2 >= num1)
                        continue;

                    num1 = p.Value2;
                    center = v;
                    point = p.Value1;
                }

                // Do backwards spiral max step
                double tm = ti - pi;
                for (; tm > -1.0; tm -= pi)
                {
                    if (tm >= 1.0)
                        continue;
                    // Find sins
                    double s1;
                    if (Math.Abs(ang*tm/2.0) > 4.9406564584e-314)
                        s1 = -Math.Sin(tm*ang/2.0)/Math.Sin(ang/2.0);
                    else
                        s1 = -tm;

                    double arg1 = (tm + 1.0)*ang/4.0;
                    double sin1;
                    if (Math.Abs(arg1) > 5e-323)
                        sin1 = Math.Sin(arg1);
                    else
                        sin1 = arg1;

                    double arg2 = (tm - 1.0)*ang/4.0;
                    double sin2;
                    if (Math.Abs(arg2) > 5e-323)
                        sin2 = Math.Sin(arg2);
                    else
                        sin2 = arg2;

                    double sind2 = Math.Abs(ang) > 1e-323
                        ? Math.Sin(ang/2.0)
                        : ang/2.0;
                    double s2 = -2.0*sin1*sin2/sind2;

                    Vector2D v = (vCentre + s1*v2mv1 + s2*v2mv1Perp)/2.0;

                    Pair<DPoint2D, double> p = NearestPoint2DSafe(arc2, new DPoint2D(v));

                    if (p.Value2 >= num1)
                        continue;

                    num1 = p.Value2;
                    center = v;
                    point = p.Value1;
                }

                if (point != null)
                    point = new DPoint2D(center)/point;

                // Second pass with the roles swapped: arc2 is sampled and measured against arc1.
                // It shares num1 with the first pass, so it takes over only with a strictly
                // smaller distance.
                Vector2D center2 = new Vector2D();
                DPoint2D nearest2 = null;

                Vector2D v3 = arc2.P1.ToVector2D();
                Vector2D v4 = arc2.P2.ToVector2D();

                Vector2D v4mv3 = v3 - v4;
                Vector2D v4mv3Perp = v4mv3.Rotate90();

                double ang2 = arc2.IncludedAngleInRadians;

                double ti2 = -2.0/ang2*Math.Atan(v4mv3.Dot(normal)/v4mv3Perp.Dot(normal));

                Vector2D v4pv3 = v3 + v4;

                double pi2 = Math.Abs(2.0*Math.PI/ang2);

                // Do forwards spiral max step
                double t2 = ti2;
                for (; t2 < 1.0; t2 += pi2)
                {
                    if (t2 <= -1.0)
                        continue;
                    // Find sins
                    double s1;
                    if (Math.Abs(ang2*t2/2.0) > 4.9406564584e-314)
                        s1 = -Math.Sin(t2*ang2/2.0)/Math.Sin(ang2/2.0);
                    else
                        s1 = -t2;

                    double arg1 = (t2 + 1.0)*ang2/4.0;
                    double sin1;
                    if (Math.Abs(arg1) > 5e-323)
                        sin1 = Math.Sin(arg1);
                    else
                        sin1 = arg1;

                    double arg2 = (t2 - 1.0)*ang2/4.0;
                    double sin2;
                    if (Math.Abs(arg2) > 5e-323)
                        sin2 = Math.Sin(arg2);
                    else
                        sin2 = arg2;

                    double sind2 = Math.Abs(ang2) > 1e-323
                        ? Math.Sin(ang2/2.0)
                        : ang2/2.0;
                    double s2 = -2.0*sin1*sin2/sind2;

                    Vector2D v = (v4pv3 + s1*v4mv3 + s2*v4mv3Perp)/2.0;

                    Pair<DPoint2D, double> p = NearestPoint2DSafe(arc1, new DPoint2D(v));

                    if (p.Value2 >= num1)
                        continue;

                    num1 = p.Value2;
                    center2 = v;
                    nearest2 = p.Value1;
                }

                // Do backwards spiral max step
                double tm2 = ti2 - pi2;
                for (; tm2 > -1.0; tm2 -= pi2)
                {
                    if (tm2 >= 1.0)
                        continue;
                    // Find sins
                    double s1;
                    if (Math.Abs(ang2*tm2/2.0) > 4.9406564584e-314)
                        s1 = -Math.Sin(tm2*ang2/2.0)/Math.Sin(ang2/2.0);
                    else
                        s1 = -tm2;

                    double arg1 = (tm2 + 1.0)*ang2/4.0;
                    double sin1;
                    if (Math.Abs(arg1) > 5e-323)
                        sin1 = Math.Sin(arg1);
                    else
                        sin1 = arg1;

                    double arg2 = (tm2 - 1.0)*ang2/4.0;
                    double sin2;
                    if (Math.Abs(arg2) > 5e-323)
                        sin2 = Math.Sin(arg2);
                    else
                        sin2 = arg2;

                    double sind2 = Math.Abs(ang2) > 1e-323
                        ? Math.Sin(ang2/2.0)
                        : ang2/2.0;
                    double s2 = -2.0*sin1*sin2/sind2;

                    Vector2D v = (v4pv3 + s1*v4mv3 + s2*v4mv3Perp)/2.0;

                    Pair<DPoint2D, double> p = NearestPoint2DSafe(arc1, new DPoint2D(v));

                    if (p.Value2 >= num1)
                        continue;

                    num1 = p.Value2;
                    center2 = v;
                    nearest2 = p.Value1;
                }
                // If any arc2 sample won, its pair replaces the first pass's point; otherwise the
                // earlier point stands.
                if (nearest2 != null)
                    point = new DPoint2D(center2)/nearest2;
            }

            // Finally, every endpoint is measured against the other arc, and a strictly nearer
            // endpoint overrides the sampled result.
            Pair<DPoint2D, double> pair2 = NearestPoint2DSafe(arc1, arc2.P1);
            if (pair2.Value2 < num1)
            {
                point = pair2.Value1/arc2.P1;
                num1 = pair2.Value2;
            }
            Pair<DPoint2D, double> pair3 = NearestPoint2DSafe(arc1, arc2.P2);
            if (pair3.Value2 < num1)
            {
                point = pair3.Value1/arc2.P2;
                num1 = pair3.Value2;
            }
            Pair<DPoint2D, double> pair4 = NearestPoint2DSafe(arc2, arc1.P1);
            if (pair4.Value2 < num1)
            {
                point = pair4.Value1/arc1.P1;
                num1 = pair4.Value2;
            }
            Pair<DPoint2D, double> pair5 = NearestPoint2DSafe(arc2, arc1.P2);
            if (pair5.Value2 < num1)
            {
                point = pair5.Value1/arc1.P2;
                num1 = pair5.Value2;
            }
            return new Pair<DPoint2D, double>(point, num1);
        }

        #endregion
    }
}
