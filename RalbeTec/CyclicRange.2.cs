/*
 * Models ranges on a value line that may wrap past infinity. When minimum exceeds maximum, the
 * range runs from minimum upward and from below up to maximum. Intersect chooses a branch by which
 * operands wrap and returns a list of pieces, because a wrapping range and a plain range can
 * overlap in two parts. Emptiness is a separate flag, set by Empty or the IsEmpty setter, and
 * intersecting an empty range gives no pieces.
 */
using System;
using System.Collections.Generic;

namespace RalbeTec
{
    public struct CyclicRange
    {
        private double minimum;
        private double maximum;
        /// <summary>
        /// Set by the constructor from minimum &gt; maximum and by its own setter. The Minimum and
        /// Maximum setters leave it unchanged.
        /// </summary>
        private bool crossesInfinity;
        private bool isEmpty;

        public CyclicRange(double minimum, double maximum)
        {
            this.minimum = minimum;
            this.maximum = maximum;
            crossesInfinity = minimum > maximum;
            isEmpty = false;
        }

        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        public bool CrossesInfinity
        {
            get { return crossesInfinity; }
            set { crossesInfinity = value; }
        }

        public bool IsEmpty
        {
            get { return isEmpty; }
            set { isEmpty = value; }
        }

        public IList<CyclicRange> Intersect(CyclicRange other)
        {
            List<CyclicRange> result = new List<CyclicRange>();
            if (isEmpty || other.isEmpty)
            {
                return result;
            }
            if (crossesInfinity)
            {
                if (other.crossesInfinity)
                {
                    // Both ranges wrap, so both contain the region above the larger minimum and
                    // below the smaller maximum, which is again a wrapping range.
                    result.Add(new CyclicRange(Math.Max(minimum, other.minimum), Math.Min(maximum, other.maximum)));
                    // The upper arm of one can also meet the lower arm of the other: (1, 0) and
                    // (5, 4) also give (1, 4).
                    if (minimum < other.maximum)
                    {
                        result.Add(new CyclicRange(minimum, other.maximum));
                    }
                    else if (other.minimum < maximum)
                    {
                        result.Add(new CyclicRange(other.minimum, maximum));
                    }
                }
                else
                {
                    // This range wraps and other doesn't. The overlap is the part of other above
                    // this.minimum plus the part below this.maximum, so (8, 2) with (0, 10) gives
                    // (8, 10) and (0, 2).
                    double start = Math.Max(minimum, other.minimum);
                    if (start < other.maximum)
                    {
                        result.Add(new CyclicRange(start, other.maximum));
                    }
                    double end = Math.Min(maximum, other.maximum);
                    if (end > other.minimum)
                    {
                        result.Add(new CyclicRange(other.minimum, end));
                    }
                }
            }
            else if (other.crossesInfinity)
            {
                // Mirrors the branch above with the roles of this and other swapped.
                double start = Math.Max(minimum, other.minimum);
                if (start < maximum)
                {
                    result.Add(new CyclicRange(start, maximum));
                }
                double end = Math.Min(maximum, other.maximum);
                if (end > minimum)
                {
                    result.Add(new CyclicRange(minimum, end));
                }
            }
            else
            {
                // Neither range wraps. The strict start < end test means ranges that only touch,
                // such as (0, 2) and (2, 5), give nothing.
                double start = Math.Max(minimum, other.minimum);
                double end = Math.Min(maximum, other.maximum);
                if (start < end)
                {
                    result.Add(new CyclicRange(start, end));
                }
            }
            return result;
        }

        /// <summary>
        /// Concatenates the pieces from each range in order and does not merge overlapping pieces.
        /// </summary>
        public IList<CyclicRange> Intersect(IList<CyclicRange> others)
        {
            List<CyclicRange> result = new List<CyclicRange>();
            foreach (CyclicRange other in others)
            {
                result.AddRange(Intersect(other));
            }
            return result;
        }

        public override string ToString()
        {
            if (isEmpty)
            {
                return StringDecoder.DecodeString(-609093878);
            }
            return string.Format(StringDecoder.DecodeString(-609093858), minimum, maximum);
        }

        public static CyclicRange Empty
        {
            get
            {
                // The bounds stay 0 and CrossesInfinity stays false; only the flag marks the range
                // as empty.
                return new CyclicRange { isEmpty = true };
            }
        }
    }
}
