/*
 * Represents a real interval whose ends can each be open or closed and may be infinite. The &
 * operator intersects two intervals. The == operator treats all empty intervals as equal and
 * compares infinite ends without their inclusive flag. ToString writes bracket notation, and
 * GetHashCode hashes that text.
 */
using System.Text;

namespace RalbeTec
{
    public struct Interval
    {
        /// <summary>
        /// Never assigned here, so it holds the default value: both bounds 0 and both ends open,
        /// which IsEmpty reports as empty.
        /// </summary>
        public static Interval EmptyInterval;

        private bool lowerInclusive;
        private bool upperInclusive;
        private double lower;
        private double upper;

        public Interval(double lowerBound, bool lowerBoundInclusive, double upperBound, bool upperBoundInclusive)
        {
            lower = lowerBound;
            lowerInclusive = lowerBoundInclusive;
            upper = upperBound;
            upperInclusive = upperBoundInclusive;
        }

        public bool LowerBoundInclusive
        {
            get { return lowerInclusive; }
            set { lowerInclusive = value; }
        }

        public bool UpperBoundInclusive
        {
            get { return upperInclusive; }
            set { upperInclusive = value; }
        }

        public double LowerBound
        {
            get { return lower; }
            set { lower = value; }
        }

        public double UpperBound
        {
            get { return upper; }
            set { upper = value; }
        }

        /// <summary>
        /// Only a single point with at least one open end counts as empty. An interval with upper
        /// &lt; lower is not flagged here, so the &amp; operator checks reversed bounds itself.
        /// </summary>
        public bool IsEmpty()
        {
            if (upper != lower)
            {
                return false;
            }
            if (!upperInclusive)
            {
                return true;
            }
            return !lowerInclusive;
        }

        public static Interval operator &(Interval i1, Interval i2)
        {
            if (i1.IsEmpty() || i2.IsEmpty())
            {
                return EmptyInterval;
            }
            Interval result = new Interval();
            // Keeps the larger lower bound; on a tie the end stays closed only if both inputs are
            // closed.
            if (i2.lower > i1.lower)
            {
                result.lower = i2.lower;
                result.lowerInclusive = i2.lowerInclusive;
            }
            else if (i2.lower == i1.lower)
            {
                result.lower = i2.lower;
                result.lowerInclusive = i2.lowerInclusive && i1.lowerInclusive;
            }
            else
            {
                result.lower = i1.lower;
                result.lowerInclusive = i1.lowerInclusive;
            }
            // Applies the same rule to the upper bound, keeping the smaller one.
            if (i2.upper < i1.upper)
            {
                result.upper = i2.upper;
                result.upperInclusive = i2.upperInclusive;
            }
            else if (i2.upper == i1.upper)
            {
                result.upper = i2.upper;
                result.upperInclusive = i2.upperInclusive && i1.upperInclusive;
            }
            else
            {
                result.upper = i1.upper;
                result.upperInclusive = i1.upperInclusive;
            }
            // [1, 5) & [3, 5] gives [3, 5). [1, 2] & [3, 4] puts lower 3 above upper 2, so the
            // result is EmptyInterval.
            if (result.upper < result.lower || result.upper == result.lower && (!result.upperInclusive || !result.lowerInclusive))
            {
                return EmptyInterval;
            }
            return result;
        }

        public static bool operator ==(Interval i1, Interval i2)
        {
            if (i1.IsEmpty())
            {
                return i2.IsEmpty();
            }
            if (i2.IsEmpty())
            {
                return false;
            }
            // An infinite end matches any infinite end of the same sign regardless of its
            // inclusive flag. Finite ends must match in both value and flag.
            if (double.IsPositiveInfinity(i1.upper))
            {
                if (!double.IsPositiveInfinity(i2.upper))
                {
                    return false;
                }
                return double.IsNegativeInfinity(i1.lower) && double.IsNegativeInfinity(i2.lower) || i1.lower == i2.lower && i1.lowerInclusive == i2.lowerInclusive;
            }
            if (double.IsPositiveInfinity(i2.upper))
            {
                return false;
            }
            if (double.IsNegativeInfinity(i1.lower))
            {
                if (!double.IsNegativeInfinity(i2.lower))
                {
                    return false;
                }
                return double.IsPositiveInfinity(i1.upper) && double.IsPositiveInfinity(i2.upper) || i1.upper == i2.upper && i1.upperInclusive == i2.upperInclusive;
            }
            if (double.IsNegativeInfinity(i2.lower))
            {
                return false;
            }
            // Both ends are finite here, so all four fields must match.
            return i1.upperInclusive == i2.upperInclusive && i1.lowerInclusive == i2.lowerInclusive && i1.lower == i2.lower && i1.upper == i2.upper;
        }

        public static bool operator !=(Interval i1, Interval i2)
        {
            return !(i1 == i2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Interval))
            {
                return false;
            }
            return this == (Interval)obj;
        }

        public override string ToString()
        {
            if (IsEmpty())
            {
                return StringDecoder.DecodeString(-609093819);
            }
            StringBuilder builder = new StringBuilder();
            // Infinite ends always print an open bracket, matching how == ignores their flags.
            if (!lowerInclusive || double.IsInfinity(lower))
            {
                builder.Append('(');
            }
            else
            {
                builder.Append('[');
            }
            builder.Append(lower);
            builder.Append(StringDecoder.DecodeString(-609093798));
            builder.Append(upper);
            if (!upperInclusive || double.IsInfinity(upper))
            {
                builder.Append(')');
            }
            else
            {
                builder.Append(']');
            }
            return builder.ToString();
        }

        public override int GetHashCode()
        {
            // Hashes the printed form. Intervals that differ only in the flag of an infinite end
            // hash alike, and so do empty intervals with different bounds.
            return ToString().GetHashCode();
        }
    }
}
