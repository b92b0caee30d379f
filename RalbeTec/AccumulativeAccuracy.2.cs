/*
 * Adds and averages lists of doubles. The sum repeatedly combines neighbouring values; the average
 * works on differences from a reference element.
 */
using System.Collections.Generic;

namespace RalbeTec
{
    public static class AccumulativeAccuracy
    {
        /// <summary>
        /// Works on a copy. Each pass merges the first Count/2 + 1 values into one, so [a, b, c, d,
        /// e] becomes [a+b+c, d, e], then [a+b+c+d, e]. An empty list gives 0.
        /// </summary>
        public static double Sum(IList<double> list)
        {
            List<double> values = new List<double>(list);
            while (values.Count > 1)
            {
                int index = values.Count / 2 - 1;
                while (index >= 0)
                {
                    double pairSum = values[index] + values[index + 1];
                    values.RemoveAt(index);
                    values.RemoveAt(index);
                    values.Insert(index, pairSum);
                    index--;
                }
            }
            if (values.Count != 0)
            {
                return values[0];
            }
            return 0d;
        }

        /// <summary>
        /// The reference is list[Count/2] of the input as given. For example, [10, 11, 12] gives
        /// reference 11, differences -1, 0, 1, offset 0 and result 11.
        /// </summary>
        public static double Average(IList<double> list)
        {
            if (list.Count == 0)
            {
                return 0d;
            }
            List<double> values = new List<double>(list);
            values.Sort();
            double reference = list[list.Count / 2];
            for (int i = 0; i < values.Count; i++)
            {
                values[i] -= reference;
            }
            double offset = Sum(values) / values.Count;
            return reference + offset;
        }
    }
}
