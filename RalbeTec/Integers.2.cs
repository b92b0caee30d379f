/*
 * Computes the greatest common divisor and lowest common multiple of two non-negative ints,
 * rejecting negatives with ArgumentOutOfRangeException.
 */
using System;

namespace RalbeTec
{
    public static class Integers
    {
        public static int GreatestCommonDivisor(int a, int b)
        {
            if (a < 0)
            {
                throw new ArgumentOutOfRangeException(StringDecoder.DecodeString(-609093805), StringDecoder.DecodeString(-609093774));
            }
            if (b < 0)
            {
                throw new ArgumentOutOfRangeException(StringDecoder.DecodeString(-609093805), StringDecoder.DecodeString(-609093750));
            }
            if (a == b)
            {
                return a;
            }
            // gcd(0, n) is n.
            if (a == 0 || b == 0)
            {
                return Math.Max(a, b);
            }
            // Euclid's algorithm: 12 and 18 give 18 % 12 = 6, then 12 % 6 = 0, leaving 6.
            int larger = Math.Max(a, b);
            int smaller = Math.Min(a, b);
            while (smaller > 0)
            {
                int remainder = larger % smaller;
                larger = smaller;
                smaller = remainder;
            }
            return larger;
        }

        public static int LowestCommonMultiple(int a, int b)
        {
            if (a < 0)
            {
                throw new ArgumentOutOfRangeException(StringDecoder.DecodeString(-609093805), StringDecoder.DecodeString(-609093774));
            }
            if (b < 0)
            {
                throw new ArgumentOutOfRangeException(StringDecoder.DecodeString(-609093805), StringDecoder.DecodeString(-609093750));
            }
            if (a == b)
            {
                return a;
            }
            // Any zero operand gives 0.
            if (a == 0 || b == 0)
            {
                return 0;
            }
            // Dividing b by the divisor before multiplying keeps the intermediate smaller: 4 and 6
            // give 4 * (6 / 2) = 12.
            return a * (b / GreatestCommonDivisor(a, b));
        }
    }
}
