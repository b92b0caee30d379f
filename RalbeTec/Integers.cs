using System;

namespace RalbeTec
{
    /// <summary>
    /// Provides functions related to the <a href="http://en.wikipedia.org/wiki/Integer">concept of integers</a> basic arithemetics.
    /// </summary>
    public static class Integers
    {
        /// <summary>
        /// Finds the greates nuber that divides a and b.
        /// </summary>
        /// <param name="a">non negative integer.</param>
        /// <param name="b">non negative integer.</param>
        public static int GreatestCommonDivisor(int a, int b)
        {
            int max, min;

            if (a < 0) throw new ArgumentOutOfRangeException("a", "Should be non negative integer.");

            if (b < 0) throw new ArgumentOutOfRangeException("b", "Should be non negative integer.");

            if (a == b)
            {
                return a;
            }

            if (a == 0 || b == 0)
            {
                return Math.Max(a, b);
            }

            max = Math.Max(a, b);
            min = Math.Min(a, b);

            // Euclid's method: gcd(max, min) equals gcd(min, max % min), so the loop ends with the
            // divisor in max. For 18 and 12: 18 % 12 = 6, then 12 % 6 = 0, giving 6.
            while (min > 0)
            {
                var temp = max % min;
                max = min;
                min = temp;
            }

            return max;
        }

        public static int LowestCommonMultiple(int a, int b)
        {
            if (a < 0) throw new ArgumentOutOfRangeException("a", "Should be non negative integer.");

            if (b < 0) throw new ArgumentOutOfRangeException("b", "Should be non negative integer.");

            if (a == b) return a;

            if (a == 0 || b == 0) return 0;

            // Dividing b before multiplying keeps the intermediate no larger than the result. For
            // 4 and 6: 4 * (6 / 2) = 12.
            return a * (b / GreatestCommonDivisor(a, b));

        }
    }
}
