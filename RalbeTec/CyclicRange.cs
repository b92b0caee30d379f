/*
 * Models intervals on the real line that may wrap past infinity, so that [3, 1] means everything
 * from 3 upward plus everything up to 1. The constructor decides wrapping from the order of the
 * bounds, and the Empty and Full properties build the two special cases. Intersect splits an
 * overlap into a list of plain or wrapping pieces. The list and static overloads call the
 * single-range Intersect for each pair and concatenate the pieces without merging them.
 */
using System;
using System.Collections.Generic;

namespace RalbeTec
{
    /// <summary>
    /// Represents a cyclic range of double data type. In other words a range that might
    /// cross a point of infinity. This range is convinient in e.g. defining the range of
    /// angular acuations.
    /// </summary>
    public struct CyclicRange
    {
        #region private instance fieleds

        private double minimum;

        private double maximum;

        /// <summary>
        /// True when the range wraps, covering [minimum, +infinity) and (-infinity, maximum].
        /// </summary>
        private bool crossesInfinity;

        /// <summary>
        /// A default-constructed value has this false, so it is the point range [0, 0] rather than
        /// Empty.
        /// </summary>
        private bool isEmpty;

        #endregion private instance fieleds

        #region constructors

        public CyclicRange(double minimum, double maximum)
        {
            this.minimum = minimum;

            this.maximum = maximum;

            // Equal bounds give a plain single-point range; only a strictly larger minimum makes
            // it wrap.
            crossesInfinity = minimum > maximum;

            isEmpty = false;
        }

        #endregion constructors

        #region properties

        public double Minimum
        {
            get
            {
                return minimum;
            }
            set
            {
                // The setters change one field only and leave crossesInfinity as it was, so after
                // changing the order of the bounds the caller must set CrossesInfinity too.
                minimum = value;
            }
        }

        public double Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                maximum = value;
            }
        }

        /// <summary>
        /// Returns true if the range covers a the positive infinity point. e.g. [pi, -pi]
        /// </summary>
        public bool CrossesInfinity
        {
            get
            {
                return crossesInfinity;
            }
            set
            {
                crossesInfinity = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return isEmpty;
            }
            set
            {
                isEmpty = value;
            }
        } 
        #endregion properties

        #region public instance methods

        /// <summary>
        /// Finds the intersection of a range with another range.
        /// </summary>
        /// <param name="other">The other range that should be intersected this one.</param>
        /// <returns>
        /// An ordered list of resulting ranges that move from composite range(s) towards the
        /// end direction.
        /// </returns>
        public IList<CyclicRange> Intersect(CyclicRange other)
        {
            List<CyclicRange> result = new List<CyclicRange>();

            if (isEmpty || other.isEmpty)
                return result;

            // Only a range with the flag set, such as Full, is taken as the whole line here; a
            // plain range from -infinity to +infinity goes through the ordinary branches instead.
            if (double.IsPositiveInfinity(this.maximum) && double.IsNegativeInfinity(this.minimum) && this.crossesInfinity)
            {
                return new List<CyclicRange>() { other };
            }
            else if (double.IsPositiveInfinity(other.maximum) && double.IsNegativeInfinity(other.minimum) && other.crossesInfinity)
            {
                return new List<CyclicRange>() { this };
            }

            if (crossesInfinity)
            {
                if (other.crossesInfinity)
                {
                    // Both ranges contain the infinity point, so the later start and the earlier
                    // end always give a range that still wraps: [1, 0] with [5, 4] gives [5, 0].
                    result.Add(new CyclicRange(Math.Max(minimum, other.minimum), Math.Min(maximum, other.maximum)));

                    // The upper arm of one range can also overlap the lower arm of the other,
                    // which gives one extra plain piece: [1, 0] with [5, 4] also gives [1, 4].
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
                    // For a wrapping this and a plain other, the upper arm [minimum, +infinity)
                    // cuts the top of other and the lower arm cuts its bottom. With this [3, 1]
                    // and other [0, 5], pMin is 3, giving [3, 5], and nMax is 1, giving [0, 1];
                    // the upper piece is added first.
                    var pMin = Math.Max(minimum, other.minimum);
                    if (pMin < other.maximum)
                    {
                        result.Add(new CyclicRange(pMin, other.maximum));
                    }

                    var nMax = Math.Min(maximum, other.maximum);
                    if (nMax > other.minimum)
                    {
                        result.Add(new CyclicRange(other.minimum, nMax));
                    }
                }
            }
            else if (other.crossesInfinity)
            {
                // Mirror of the branch above with the roles swapped: this [0, 5] with other [3, 1]
                // gives [3, 5] then [0, 1].
                var pMin = Math.Max(minimum, other.minimum);
                if (pMin < maximum)
                {
                    result.Add(new CyclicRange(pMin, maximum));
                }

                var nMax = Math.Min(maximum, other.maximum);
                if (nMax > minimum)
                {
                    result.Add(new CyclicRange(minimum, nMax));
                }
            }
            else
            {
                var max = Math.Max(minimum, other.minimum);
                var min = Math.Min(maximum, other.maximum);

                // The strict test drops ranges that only touch, so [0, 1] with [1, 2] yields an
                // empty list rather than the point [1, 1].
                if (max < min)
                {
                    result.Add(new CyclicRange(max, min));
                }
            }

            return result;
        }

        public IList<CyclicRange> Intersect(IList<CyclicRange> others)
        {
            List<CyclicRange> result = new List<CyclicRange>();
            // Pieces are appended in the order of others and are never merged, so overlapping
            // inputs can give overlapping or repeated pieces.
            foreach (CyclicRange other in others)
            {
                result.AddRange(Intersect(other));
            }

            return result;
        }


        public override string ToString()
        {
            if (isEmpty)
                return "[empty]";
            else
                return string.Format("[{0},{1}]", minimum, maximum);
        } 

        #endregion public instance methods

        #region public instance static methods

        public static CyclicRange Empty
        {
            get
            {
                // Only isEmpty is set, so the bounds stay 0; Intersect returns an empty list as
                // soon as either side has this flag.
                return new CyclicRange() { isEmpty = true };
            }
        }

        public static CyclicRange Full
        {
            get
            {
                // The constructor would compute crossesInfinity as -infinity > +infinity, which is
                // false, so the fields are set directly to get the wrapping form that Intersect
                // recognizes as full.
                return new CyclicRange()
                {
                    isEmpty = false,
                    maximum = double.PositiveInfinity,
                    minimum = double.NegativeInfinity,
                    crossesInfinity = true,
                };
            }
        }

        public static IList<CyclicRange> Intersect(IList<CyclicRange> range1, IList<CyclicRange> range2)
        {
            List<CyclicRange> result = new List<CyclicRange>();
            // Every pair is intersected, so lists of n and m ranges make n times m calls; an empty
            // list on either side gives an empty result.
            foreach (CyclicRange r1 in range1)
            {
                foreach (CyclicRange r2 in range2)
                {
                    result.AddRange(r1.Intersect(r2));
                }
            }

            return result;
        }


        #endregion public instance static methods
    }
}
