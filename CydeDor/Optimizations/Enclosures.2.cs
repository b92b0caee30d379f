using RalbeTec;
using System;
using System.Collections.Generic;

namespace CydeDor.Optimizations
{
    [Serializable]
    public static partial class Enclosures
    {
        public enum MinBoundsOptimization { None, NearCircle }
        /// <span class="code-SummaryComment"><summary></span>
        /// Creates an approximation of min bounds circle by equalizing distances 
        /// from center to each point with practically non-negative difference.
        /// Result Circle may have points outside it (with tolerance), but bounds depth 
        /// is less than tolerance.
        /// May omit some points at or inside Circle's boundary.
        /// Larger tolerance values give larger circles, but have faster computation.
        /// 0 tolerance should produce minimal bound circle, but rarely will it succeed.
        /// <span class="code-SummaryComment"></summary></span>
        /// <span class="code-SummaryComment"><param name="points">i</param></span>
        /// <span class="code-SummaryComment"><param name="tolerance">tolerance > 0</param></span>
        /// <span class="code-SummaryComment"><returns>null if bounds-tolerance is not reached</returns></span>
        public static DCircle2D CircleApproximation(IList<Vector2D> points, double tolerance)
        {
            // Two or fewer points are not handled and give null.
            if (points.Count <= 2) return null;
            var meanX = new List<double>();
            var meanY = new List<double>();
            foreach (Vector2D p in points)
            {
                meanX.Add(p.X);
                meanY.Add(p.Y);
            }
            // The start center is the mean of the coordinates.
            Vector2D center = new Vector2D(AccumulativeAccuracy.Average(meanX), AccumulativeAccuracy.Average(meanY));
            // guess center
            var distanceIdeal = new List<double>();
            foreach (Vector2D point in points)
            {
                distanceIdeal.Add(point.Minus(center).Length);
            }
            double rIdeal = AccumulativeAccuracy.Average(distanceIdeal);
            // A mean radius below the tolerance means the points are too close together to bound,
            // so no circle is returned.
            if (rIdeal < tolerance) return null;
            // won't bound single point
            double minimalExceedingMax = double.PositiveInfinity;
            // place weighted center
            double radialDeviation;
            bool finite;
            do
            {
                List<Vector2D> meansDeviations = new List<Vector2D>();
                radialDeviation = 0;
                // None inside or being point {0,0} by definition
                foreach (Vector2D p in points)
                {
                    Vector2D diff = p.Minus(center);
                    // Turns the center-to-point vector into the offset between the point and the
                    // circle of radius rIdeal: positive outside, reversed inside.
                    diff = diff.Times(1 - rIdeal / diff.Length);
                    // Move in "direction" proportional to the "amount"
                    // Trivial mathematical derivation omitted....
                    // Adding Infinite Vectors will result in NaN 
                    // Omit all Infinite vectors: 
                    // HyperInfinity isn't accepted for geometry purposes
                    // We wish for finite circle.
                    if (diff.IsFinite)
                    {
                        if (diff.Length > radialDeviation) radialDeviation = diff.Length;
                        meansDeviations.Add(diff);
                    }
                    else
                    {
                        // A point at the center gives a non-finite offset; it still counts with a
                        // deviation of rIdeal so the final tolerance check covers it.
                        if (rIdeal > radialDeviation) radialDeviation = rIdeal;
                        continue;
                    }
                }
                // Assumes at least one finite offset; if every point sits at the center this
                // indexing throws.
                Vector2D maxBounding = meansDeviations[0];
                foreach (Vector2D v in meansDeviations)
                {
                    if (v.Length > maxBounding.Length) maxBounding = v;
                }

                // A zero largest offset means every kept point already lies on the circle of
                // radius rIdeal, so no further move is possible.
                if(maxBounding.X ==0 && maxBounding.Y == 0)
                {
                    break;
                }
                var list = new List<double>();
                foreach(Vector2D v in meansDeviations)
                {
                    // The negated dot product measures how far each offset points against the
                    // largest one, that is, how much moving toward it would push other points
                    // further out.
                    double test = -v.Dot(maxBounding) / maxBounding.Length;
                    list.Add(test);
                }
                double maxDeviation = 0;
                foreach (double d in list)
                {
                    if (d > maxDeviation) maxDeviation = d;
                }
                if (maxDeviation > tolerance)
                {
                    return null;    //  Since the maximal deviation exceeds tolerance
                }
                //      the circle does not cover the points.
                if (minimalExceedingMax <= maxBounding.Length)
                {
                    return null;    
                }
                //      points are out of circle and repel it outwards incrementally more. 
                //      No encirclement.
                //      Also divergence of circle moving beyond scale of its estimable enclosure.
                minimalExceedingMax = maxBounding.Length;

                // The loop continues only while the largest offset exceeds its worst opposing
                // projection by at least the tolerance; otherwise the step would be too small to
                // matter.
                finite = !((maxBounding.Length - maxDeviation) < tolerance);
                if (finite)
                {
                    // Shortens the largest offset by maxDeviation before moving; for example a
                    // length of 5 with maxDeviation 1 moves the center 4/5 of the way along it.
                    Vector2D move = maxBounding.Times(1 - maxDeviation / maxBounding.Length);
                    center = center.Plus(move);
                    distanceIdeal = new List<double>();
                    foreach (Vector2D point in points)
                    {
                        distanceIdeal.Add(point.Minus(center).Length);
                    }
                    rIdeal = AccumulativeAccuracy.Average(distanceIdeal);
                }
            }
            while (finite);

            // The result is accepted only when no point, including those at the center, lies
            // farther than the tolerance from the circle.
            if (radialDeviation > tolerance)
            {
                return null;    //need more tweak in this case
            }
            else return new DCircle2D(center.X, center.Y, rIdeal);
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// The smallest-area circle covering a point set.
        /// CURRENTLY OBSOLETE
        /// Does not find minimal circle resulting from only 3 or 4  points such that 
        /// 1. there exist as the shape has a line of symmetry with both vertices 
        /// localized on this line e.g.
        /// 1                2
        ///  X--------d------X
        /// 2. Four Point Scenario of convex quadrilateral 
        /// X is all of points
        /// 1                3
        ///  X --------------X
        ///    \     o       \
        ///     \    .        \
        ///      \   .         \ 
        ///       \  .          \  
        ///        \ .           \
        ///         \.            \
        /// 2        X-------------X 4
        /// </summary>
        /// <span class="code-SummaryComment"><param name="flags"></param></span>
        /// <span class="code-SummaryComment"><returns></returns></span>
        public static DCircle2D MinBoundingCircle2D(IList<Vector2D> points, MinBoundsOptimization flags)
        {
            // Delegates with an infinite limit, so the tolerance never stops the search.
            return MinBoundingCircle2D(points, flags, double.PositiveInfinity);
        }
    }
}
