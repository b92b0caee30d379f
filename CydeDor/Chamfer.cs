using System;
using System.Collections.Generic;
using System.Linq;
using RalbeTec;

namespace CydeDor
{
    /// <summary>
    /// Methods to add a radius to the intersections in a list of segments.
    /// </summary>
    public static class Chamfer
    {
        /// <summary>
        /// Adds a radius to the intersections in a list of segments.
        /// If applied to an unordered group of collpane-like consecutive segments, the corners made
        /// by the meeting of segments, will end being radiuses, and the path will no longer be continuous.
        /// </summary>
        /// <param name="path">The list of segments that build a path.
        /// They should be ordinated in a way that P1 of the following is P2 of the previous.</param>
        /// <param name="radius">The radius to be added in each corner of the path</param>
        /// <param name="tolerance">The distance to use for tolerances</param>
        /// <returns>A path with corners rendered to a fillet</returns>
        public static IList<DSegment2D> ChamferPath(IList<DSegment2D> path, double radius, double tolerance)
        {
            List<DSegment2D> result = new List<DSegment2D>();
            foreach(DSegment2D s in path)
            {
                // Work on copies, so the caller's segments are never changed. Arcs tighter than
                // the radius are flattened first.
                result.Add(LimitArcCurvature(s, radius));
            }
            bool revise;
            do
            {
                revise = false;
                // Walk backwards so that replacing a pair with a different number of pieces never
                // shifts the indices of corners not yet visited.
                for(int i = result.Count-2; i >= 0; i--)
                {
                    revise |= RoundIntersection(result, i, radius, tolerance);
                }
                // The corner between the last and first segments is handled last, which treats the
                // path as closed. A result of one segment or none is cleared, so the returned list
                // is empty.
                if(result.Count > 1)
                    revise |= RoundIntersection(result, result.Count-1, radius, tolerance);
                else
                {
                    result.Clear();
                    revise = false;
                }
                // Drop degenerate pieces whose ends coincide, such as those left when a trim
                // consumed a whole segment.
                for(int i = result.Count-1; i >= 0; i--)
                {
                    if(result[i].P1 == result[i].P2)
                        result.RemoveAt(i);
                }
            } while(revise);
            return result;
        }

        /// <summary>
        /// Add radius to the intersection of a list of segments shaping a path.
        /// </summary>
        /// <param name="path">The list of segments that build a path.
        /// They should be ordinated in a way that P1 of the following is P2 of the previous</param>
        /// <param name="index">The index in the list where the current segment is(the segment where the intersection ends)</param>
        /// <param name="radius">the radius to be added to the intersection of the segments</param>
        /// <param name="tolerance">The minimum distance to be considered to work and tangent angle limit for arcs</param>
        /// <returns>A boolean, true if the arc does not fits some segment of the path, and should be revised, false if it does not need to be revised.</returns>
        public static bool RoundIntersection(List<DSegment2D> path, int index, double radius, double tolerance)
        {
            DSegment2D current = path[index];
            DSegment2D next;
            bool first = index == path.Count - 1;
            if(first)
                next = path[0];
            else
                next = path[index + 1];
            // get angle difference between segments, span is the angle that has to be travelled by the arc added
            // with that radius  to the intersection of those segments.
            double angleBetweenSegments = current.Tangent2().Direction;
            double angleAfterPathSegment = next.Tangent1().Negate().Direction;
            double span = angleAfterPathSegment - angleBetweenSegments;
            DArc2D c1 = current as DArc2D;
            DArc2D n1 = next as DArc2D;
            // Bring span into (-π, π] so that its sign gives the turn direction and its size gives
            // the arc sweep.
            if(span > Math.PI)
                span -= Math.PI * 2;
            else if(span < -Math.PI)
                span += Math.PI * 2;
            else if(span == Math.PI || span == -Math.PI)
            {
                double tm1 = c1 == null ? 0 : c1.Bulge;
                double tm2 = n1 == null ? 0 : n1.Bulge;
                if(tm1 >= 0 && tm2 >= 0)
                    span = -Math.PI;
                else if(tm1 <= 0 && tm2 <= 0)
                    span = Math.PI;
                else
                {
                    double rc = c1 == null ? double.PositiveInfinity : c1.Radius;
                    double rn = n1 == null ? double.PositiveInfinity : n1.Radius;
                    if(tm1 < 0 == rc < rn)
                        span = -Math.PI;
                    else
                        span = Math.PI;
                }
            }
            // If recurrence in stackoverflows, tolerance will be used here to prevent that
            if(Math.Cos(span / 2) >= 1 / (tolerance / 2 / radius + 1)) // Differences in angles are too tiny to be considered
                return false;
            // If the segment of the intersection is too small for a radius, it will use the maximum possible radius.
            // base triangle: r = hipo * sin(alfa), where r = radius to add, 
            //      hipo = line from intersection of segments to the point where they meet the arc, and alfa = span/2 
            path.RemoveAt(index); // Remove the segment where the radius will be added
            // If index was the last slot, the first removal shrinks the list so that index equals
            // Count. The paired segment was path[0], which is still at 0.
            path.RemoveAt(index == path.Count ? 0 : index); // Remove the other segment where the radius will be added

            double distanceCurrentSegment, distanceNextSegment;
            IList<DSegment2D> chamfer;
            if(c1 == null)
            {
                if(n1 == null)
                    distanceNextSegment = distanceCurrentSegment = distanceFromTangetPoint(current, next, radius, span);
                else
                {
                    // The arc is no larger than the fillet and bends the same way as the corner,
                    // so no fillet can be tangent inside it. Instead, build the fillet from the
                    // far end of next.
                    if(n1.Radius <= radius && span < 0 == n1.Bulge < 0)
                    {
                        // Reverse current so FilletFromPoint can start from next.P2, using the
                        // negated span. Then reverse the result back into path order.
                        DSegment2D auxLine = DSegment2D.Duplicate(current);
                        auxLine.Swap();
                        chamfer = FilletFromPoint(next.P2, auxLine, radius, -span, tolerance);
                        DSegment2D.Swap(chamfer);
                        goto changeArc;
                    }
                    else
                        LineArcDistances((DLine2D)current, n1, radius, span, out distanceCurrentSegment,// Distance from the corner to where the arc meets the current segment
                        out distanceNextSegment);// Distance from the corner to where the arc meets the next segment
                }
            }
            else if(n1 == null) // Next is not arc
            {
                // The same case as above, mirrored: the current arc is too tight. Fillet from its
                // start point onto next.
                if(c1.Radius <= radius && span < 0 == c1.Bulge < 0)
                {
                    chamfer = FilletFromPoint(current.P1, next, radius, span, tolerance);
                    goto changeArc;
                }
                DArc2D ca = (DArc2D)DSegment2D.Duplicate(c1);
                DLine2D nl = (DLine2D)DSegment2D.Duplicate(next);
                ca.Swap();
                nl.Swap();
                // Reverse both segments so LineArcDistances sees the line first. The output order
                // is swapped to match.
                LineArcDistances(nl, ca, radius, -span, out distanceNextSegment, out distanceCurrentSegment);
            }
            else
            {
                if(c1.Radius <= radius && span < 0 == c1.Bulge < 0)
                {
                    if(n1.Radius <= radius && span < 0 == n1.Bulge < 0)
                    {
                        // Both arcs are too tight, so one arc of the given radius replaces both,
                        // from current.P1 to next.P2.
                        chamfer = new List<DSegment2D>();
                        chamfer.Add(new DArc2D(current.P1, next.P2, radius, span));
                        goto changeArc;
                    }
                    chamfer = FilletFromPoint(current.P1, next, radius, span, tolerance);
                    goto changeArc;
                }
                if(n1.Radius <= radius && span < 0 == n1.Bulge < 0)
                {
                    DSegment2D auxLine = DSegment2D.Duplicate(current);
                    auxLine.Swap();
                    chamfer = FilletFromPoint(next.P2, auxLine, radius, -span, tolerance);
                    DSegment2D.Swap(chamfer);
                    goto changeArc;
                }
                ArcArcDistances(c1, n1, radius, span, out distanceCurrentSegment, out distanceNextSegment, tolerance);
            }
            // if lengths of segments are still greater than the distances
            double lcs = Methods.Length2D(current);
            double lns = Methods.Length2D(next);
            // Both tangent points fall on their segments: trim both ends and put the fillet arc
            // between them.
            if(lcs >= distanceCurrentSegment && lns >= distanceNextSegment)
            {
                chamfer = new List<DSegment2D>();
                
                // In case it meets in some of the arcs connected to the other arc
                DSegment2D cu = null, ne = null;
                DPoint2D p1, p2;
                // Get remainder segment and point of intersection for the radius, and add new "logic" arc to the list of segments of the path 
                if(lcs > distanceCurrentSegment) // Beginning of current segment
                {
                    cu = Methods.GetUntil2D(current, lcs - distanceCurrentSegment);
                    p1 = cu.P2;
                    chamfer.Add(cu);
                }
                else
                {
                    p1 = current.P1;
                }
                if(lns > distanceNextSegment) // Ending of next segment
                {
                    ne = Methods.GetRemainderAfter2D(next, distanceNextSegment);
                    p2 = ne.P1;
                }
                else
                {
                    p2 = next.P2;
                }
                chamfer.Add(new DArc2D(p1, p2, radius, span));
                if(ne != null)
                    chamfer.Add(ne);
            }
            else if(lcs < distanceCurrentSegment && lns < distanceNextSegment)
            {
                // If both conditions are true, both sides of the corners are too small, 
                // use the whole arc to pass through the path
                if(lcs < lns)
                {
                    chamfer = FilletFromPoint(current.P1, next, radius, span, tolerance);
                }
                else
                {
                    DSegment2D au = DSegment2D.Duplicate(current);
                    au.Swap();
                    chamfer = FilletFromPoint(next.P2, au, radius, -span, tolerance);
                    DSegment2D.Swap(chamfer);
                }
            }
            // if only one doesn't fit try it connecting both apropriatly
            else if(lcs < distanceCurrentSegment)
            {
                // Only current is too short, so anchor at current.P1.
                chamfer = FilletFromPoint(current.P1, next, radius, span, tolerance);
            }
            else
            {
                // Only next is too short: work reversed from next.P2, then restore the order.
                DSegment2D au = DSegment2D.Duplicate(current);
                au.Swap();
                chamfer = FilletFromPoint(next.P2, au, radius, -span, tolerance);
                DSegment2D.Swap(chamfer);
            }
            changeArc:
            if(index > path.Count)
                path.AddRange(chamfer);
            else
                path.InsertRange(index, chamfer);
            // Any corner that was changed reports true, so ChamferPath makes another pass. The new
            // pieces can make fresh corners with their neighbours.
            return true;
        }

        /// <summary>
        /// Adds a radius "from P1 OF f" to d
        /// </summary>
        /// <param name="d">The start of the smaller segment</param>
        /// <param name="f">The other segment to be used</param>
        /// <param name="radius">The radius to be used for building the arc</param>
        /// <param name="angle">The angle that will have the resulting arc</param>
        /// <param name="tolerance">The angle tolerance for arcs</param>
        /// <returns>the list of segments that should be used to get the fillet with the radius</returns>
        private static IList<DSegment2D> FilletFromPoint(DPoint2D d, DSegment2D f, double radius, double angle, double tolerance)
        {
            // Anything that is not an arc is cast to a line.
            if(f is DArc2D)
                return FilletFromPointToArc(d, (DArc2D)f, radius, angle, tolerance);
            return FilletFromPointToLine(d, (DLine2D)f, radius, angle); 
        }

        private static IList<DSegment2D> FilletFromPointToArc(DPoint2D d, DArc2D f, double radius, double angle, double tolerance)
        {
            DPoint2D c = f.Centre;
            double dic = DPoint2D.Distance(d, c);
            double rc = f.Radius;
            // The fillet centre lies on a circle concentric with f. Its radius is rc - radius when
            // d is inside f and rc + radius otherwise.
            double rcPlus_n_rcMinus = dic < rc ? rc - radius : rc + radius;
            List<DSegment2D> result;
            // That offset circle has shrunk to nothing, so fall back to a single arc from d to the
            // end of f.
            if(rcPlus_n_rcMinus < tolerance)
            {
                result = new List<DSegment2D>();
                result.Add(new DArc2D(d, f.P2, radius, angle));
                return result;
            }
            double dicPow = dic * dic;
            double r1omega = radius * radius;
            double comega_x_m2dicomegaPow = rcPlus_n_rcMinus * rcPlus_n_rcMinus;
            // Law of cosines in the triangle formed by d, f's centre and the fillet centre, with
            // sides dic, the offset radius and radius.
            double cosTetaC1 = (dicPow + comega_x_m2dicomegaPow - r1omega) /
                2 / rcPlus_n_rcMinus / dic;
            double rad = Math.Acos(cosTetaC1);
            // No such triangle exists, so use the same single-arc fallback.
            if(double.IsNaN(rad))
            {
                result = new List<DSegment2D>();
                result.Add(new DArc2D(d, f.P2, radius, angle));
                return result;
            }
            if(f.Bulge < 0)
                    rad = -rad;
            Vector2D ct = c.ToVector2D();
            DPoint2D itp = new DPoint2D(
                d.ToVector2D().Minus(ct).Normalized().Rotate(rad).Times(rc).Plus(ct));
            double anglein = DPoint2D.AngleRadians(f.P1, f.Centre, itp);
            // For a negative bulge the arc runs the other way, so measure the swept angle from the
            // other side.
            if(f.Bulge < 0)
                anglein = 2 * Math.PI - anglein;
            anglein = Math.Abs(anglein);
            double largc2 = anglein * rc;
            result = new List<DSegment2D>();
            DPoint2D above;
            // The tangent point lies beyond f's end, so the fillet runs to f.P2 and nothing of f
            // remains.
            if(largc2 >= Methods.Length2D(f))
                above = f.P2;
            else
            {
                result.Add(Methods.GetRemainderAfter2D(f, largc2));
                above = result[0].P1;
            }
            result.Insert(0, new DArc2D(d, above, radius, angle));
            return result;
        }

        private static IList<DSegment2D> FilletFromPointToLine(DPoint2D d, DLine2D f, double radius, double angle)
        {
            List<DSegment2D> result = new List<DSegment2D>();
            double cm = DPoint2D.Distance(d, f.P1);
            // Turn angle at f.P1 between the incoming direction from d and the line.
            double toc = DPoint2D.AngleRadians(d, f.P1, f.P2) - Math.PI;
            double tam = 1 - cm / radius * Math.Sin(Math.Abs(toc));
            double rad = Math.Acos(tam);
            // The acos argument left [-1, 1], meaning no tangent fit exists. Connect d straight to
            // f.P2 with one arc.
            if(double.IsNaN(rad))
            {
                result.Add(new DArc2D(d, f.P2, radius, angle));
                return result;
            }
            double rs = radius * Math.Sin(rad);
            double m2 = rs - cm * Math.Cos(toc);
            double lm2 = Methods.Length2D(f);
            DPoint2D after;
            DSegment2D agm2 = null;
            // The tangent point would fall beyond the line's end, so the arc goes to f.P2 instead.
            if(m2 > lm2) // The radius self intersects the segment beyond its limits so, only the origin used
            {
                result.Add(new DArc2D(d, f.P2, radius, angle));
                return result;
            }
            else if(m2 < lm2)
            {
                agm2 = Methods.GetRemainderAfter2D(f, m2);
                after = agm2.P1;
            }
            else
                after = f.P2;
            if(angle < 0)
                rad = -rad;
            // The bulge is tan of a quarter of the sweep, so this arc sweeps rad, with its sign
            // taken from the turn.
            result.Add(new DArc2D(d, after, Math.Tan(rad / 4)));

            if(agm2 != null)
                result.Add(agm2);
            return result;
        }

        /// <summary>
        /// Gets the cathetus of the triangle that is formed by the intersection of two lines
        /// and the centre of the arc that will substitute the corner between both, tangent to both lines.
        /// </summary>
        /// <param name="rLine">The line everything is relative to</param>
        /// <param name="lLine">The other line</param>
        /// <param name="radius">The radius of the arc tangent to both lines</param>
        /// <param name="angle">The angle between both lines</param>
        /// <returns>The distance from the intersection(P2 of current segment here) to the new arc is made, where it's tangent to rline</returns>
        private static double distanceFromTangetPoint(DSegment2D rLine, DSegment2D lLine, double radius, double angle)
        {
            double result = radius;
            // The tangent point lies r·tan(span/2) from the corner. Example: a 90° turn with
            // radius 5 gives 5. Abs makes the result independent of turn direction.
            return Math.Abs(result * Math.Tan(angle / 2));
            
        }

        private static void ArcArcDistances(DArc2D rArc, DArc2D lArc, double radius, double angle, out double rDistance, out double lDistance, double tolerance)
        {
            // Only negative angles are solved directly. For positive ones, reverse both arcs and
            // swap their roles, which mirrors the corner. The two distances come back swapped to
            // match.
            if(angle < 0)
            {
                ArcArcDistancesOriented(rArc, lArc, radius, angle, out rDistance, out lDistance, tolerance);
                return;
            }
            ArcArcDistancesOriented(new DArc2D(lArc.P2, lArc.P1, -lArc.Bulge), new DArc2D(rArc.P2, rArc.P1, -rArc.Bulge),
                radius, -angle, out lDistance, out rDistance, tolerance);
        }

        private static void ArcArcDistancesOriented(DArc2D rArc, DArc2D lArc, double radius, double angle, out double rDistance, out double lDistance, double tolerance)
        {
            double lbulge = rArc.Bulge, rbulge = lArc.Bulge;
            double lradius = rArc.Radius, rradius = lArc.Radius;
            // Possible fillet centres lie on circles offset from each arc by radius. The direction
            // of the offset follows the bulge sign.
            double lballray = lbulge > 0 ? lradius + radius : lradius - radius;
            double rballray = rbulge > 0 ? rradius + radius : rradius - radius;
            // An offset circle that is smaller than tolerance cannot carry a fillet. An infinite
            // distance makes the length check fail on that side and forces the fill-from-point
            // paths.
            if(lballray < tolerance)
            {
                rDistance = double.PositiveInfinity;
                if(rballray < tolerance)
                    lDistance = double.PositiveInfinity;
                else
                {
                    lDistance = 0;
                }

                return;
            }
            else if(rballray < tolerance)
            {
                rDistance = 0;
                lDistance = double.PositiveInfinity;
                return;
            }

            DPoint2D lc = rArc.Centre;
            DPoint2D rc = lArc.Centre;
            double c1c2 = DPoint2D.Distance(lc, rc);
            // Law of cosines in the triangle formed by the two centres and the fillet centre gives
            // the angle at each arc centre.
            double lalpha = Math.Acos((c1c2 * c1c2 + lballray * lballray - rballray * rballray) /
                2 / lballray / c1c2);
            double ralpha = Math.Acos((c1c2 * c1c2 + rballray * rballray - lballray * lballray) /
                2 / rballray / c1c2);
            // The side of the centre axis on which each tangent point lies depends on whether the
            // arcs bend the same way.
            if(lbulge > 0 == rbulge > 0)
                lalpha = -lalpha;
            else
                ralpha = -ralpha;

            Vector2D lvc = lc.ToVector2D(), rvc = rc.ToVector2D(); // Vectorize centres of both arcs
            Vector2D axis = lvc.Minus(rvc).Normalized(); // Where the two centres intersect
            Vector2D laxis = axis.Negate().Rotate(lalpha); // Left axis
            DPoint2D lpc = new DPoint2D(laxis.Times(lradius).Plus(lvc)); // Point on the first arc
            Vector2D raxis = axis.Rotate(ralpha); // Rigth axis
            DPoint2D rpc = new DPoint2D(raxis.Times(rradius).Plus(rvc)); // Point on the second arc
            // Arc length from the tangent point back to the corner, measured in the arc's own
            // direction.
            if(lbulge > 0)
                rDistance = Math.Abs(DPoint2D.AngleRadians(lpc, lc, rArc.P2)) * lradius;
            else
                rDistance = Math.Abs(DPoint2D.AngleRadians(rArc.P2, lc, lpc)) * lradius;
            if(rbulge > 0)
                lDistance = Math.Abs(DPoint2D.AngleRadians(lArc.P1, rc, rpc)) * rradius;
            else
                lDistance = Math.Abs(DPoint2D.AngleRadians(rpc, rc, lArc.P1)) * rradius;
        }

        private static void LineArcDistances(DLine2D rline, DArc2D lArc, double radius, double angle, out double rDistance, out double lDistance)
        {
            if(angle > 0)
            {
                // Mirror in the X axis, which flips the bulge and the angle, so only negative
                // angles need solving. Distances are unchanged by the mirroring.
                LineArcDistancesOriented(new DLine2D(rline.P1.X, -rline.P1.Y, rline.P2.X, -rline.P2.Y),
                    new DArc2D(new DPoint2D(lArc.P1.X, -lArc.P1.Y), new DPoint2D(lArc.P2.X, -lArc.P2.Y), -lArc.Bulge),
                    radius, -angle,
                    out rDistance, out lDistance);
                return;
            }
            LineArcDistancesOriented(rline, lArc, radius, angle, out rDistance, out lDistance);
        }

        private static void LineArcDistancesOriented(DLine2D rline, DArc2D lArc, double radius, double angle, out double rDistance, out double lDistance)
        {
            double lr = lArc.Radius;
            // From the triangle between the arc centre, the fillet centre and the line.
            double ab = (-lr * Math.Cos(angle) - radius) / (radius + lr);
            double alfa = Math.Acos(ab);
            rDistance = (radius + lr) * Math.Sin(alfa) + lr * Math.Sin(angle);
            lDistance = lr * (alfa - angle - Math.PI);
        }

        /// <summary>
        /// Returns a copy of the segment; an arc whose radius is smaller than the given distance
        /// gets its bulge recalculated from that distance.
        /// </summary>
        private static DSegment2D LimitArcCurvature(DSegment2D s, double dis)
        {
            DArc2D a;
            DSegment2D d = DSegment2D.Duplicate(s);
            if((a = d as DArc2D) == null)
                return d;
            double r = a.Radius;
            if(r < dis)
            {
                double h = DPoint2D.Distance(a.P1, a.P2) / 2;
                // Recompute the bulge from the chord for an arc of radius dis, so the arc is no
                // tighter than the fillet radius. The sign of the original bulge is kept.
                double b = Math.Tan(Math.Asin(h / dis) / 2);
                if(a.Bulge < 0)
                    b = -b;
                a.Bulge = b;
            }
            return d;
        }
    }
}
