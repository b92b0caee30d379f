using System.Collections.Generic;

namespace RalbeTec
{
    /// <summary>
    /// Provides functions to increase the accuracy of the results in accumulative mathematical functions.
    /// </summary>
    public static class AccumulativeAccuracy
    {
        /// <summary>
        /// Accurately sums up a list of double precission values.
        /// </summary>
        /// <param name="list">List of double precission values to sum up.</param>
        public static double Sum(IList<double> list)
        {
            // Works on a copy, so the caller's list is unchanged.
            var lst = new List<double>(list);
            while (lst.Count > 1)
            {
                // Each pass walks down from index Count/2 - 1, folding every element up to index
                // Count/2 into index 0; later elements wait for the next pass. [1, 2, 3, 4]
                // becomes [6, 4], then [10].
                int i = (lst.Count / 2) - 1;
                while (i >= 0)
                {
                    var sum = lst[i] + lst[i + 1];
                    lst.RemoveAt(i);
                    lst.RemoveAt(i);
                    lst.Insert(i, sum);

                    i--;
                }
            }

            if (lst.Count == 0)
                return 0;
            else
                return lst[0]; 
        }

        /// <summary>
        /// Finds the average of an series of numbers without significant accuracy distortions.
        /// </summary>
        /// <param name="list">Series of numbers to find the average of.</param>
        public static double Average(IList<double> list)
        {
            if (list.Count == 0)
                return 0;

            var copy = new List<double>(list);
            copy.Sort();

            // Subtracting a value taken from the series keeps the summed differences small, and
            // adding it back restores the mean. With [10, 11, 12] it is 11: differences -1, 0, 1
            // average 0, result 11.
            var a = list[list.Count / 2];

            for (int i = 0; i < copy.Count; i++)
            {
                copy[i] = copy[i] - a;
            }

            var v = Sum(copy) / copy.Count;

            return a + v;
        }
    }
}
