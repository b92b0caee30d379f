using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections;
using System.Security.Permissions;

namespace ArtDraw
{
    public static class TempMethodsClass
    {
        /// <summary>
        /// Subarray of an array
        /// </summary>
        /// <typeparam name="T">Type of array elements</typeparam>
        /// <param name="data">The original array</param>
        /// <param name="index">Starting index where to start cutting the subarray</param>
        /// <param name="length">How many elements to cut out</param>
        /// <returns>An array cut from the original array</returns>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            // Throws ArgumentException when index plus length runs past the end of data.
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        /// <summary>
        /// A list cut from the original list
        /// </summary>
        /// <typeparam name="T">Type of list elements</typeparam>
        /// <param name="data">original list</param>
        /// <param name="index">starting index to cut from</param>
        /// <param name="length">Length of the new list</param>
        /// <returns>The new list</returns>
        public static IList<T> SubList<T>(this IList<T> data, int index, int length)
        {
            T[] result = new T[length];
            // The whole list is copied to an array first, so each call costs the full list length.
            Array.Copy(data.ToArray(), index, result, 0, length);

            return result.Cast<T>().ToList();
        }

        /// <summary>
        /// Wrapping sublist will cut an out of bounds length "from the other side" (index 0)
        /// </summary>
        /// <typeparam name="T">Type of list elements</typeparam>
        /// <param name="data">source list</param>
        /// <param name="index">Starting index</param>
        /// <param name="length">Length needed, if there are not enough items will wrap</param>
        /// <returns>The sublist</returns>
        public static IList<T> WrappingSubList<T>(this IList<T> data, int index, int length)
        {
            IList<T> returnList = new List<T>();

            // Example: Count 5, index 3, length 4 gives items 3, 4, 0, 1. A length over Count
            // repeats items; an empty list throws DivideByZeroException.
            for (int i = 0; i < length; i++)
                returnList.Add(data[(i + index) % data.Count]);
            return returnList;
        }
    }
}
