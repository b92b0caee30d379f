using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaRen
{
    public static class IListExtention
    {
        /// <summary>
        /// Sorts the IList collection using a stable sort algorithm (a sort algorithm that ensures that elements
        /// comparing as being equals aren't reordered).
        /// </summary>
        /// <typeparam name="T">Type of the elements in the colleciton</typeparam>
        /// <param name="iList">the collection</param>
        /// <param name="comparisonFunction">the comparison function to use</param>
        public static void StableSort<T>(IList<T> iList, Comparison<T> comparisonFunction)
        {
            // Empty and single-item lists are already sorted and are left untouched.
            if (iList.Count <= 1)
                return;

            // iList is drained into ascending runs and refilled at the end, so it must support
            // RemoveAt and Add, and is empty while sorting.
            List<List<T>> continualSortedGroups = new List<List<T>>();

            // Start off by generating ordered sublists
            while (iList.Count > 0)
            {
                List<T> continualSortedGroup = new List<T>();
                continualSortedGroup.Add(iList[0]);
                iList.RemoveAt(0);

                // Equal neighbours (comparison 0) stay in one run, keeping their order. Example:
                // 3,5,2,4,4 gives runs [3,5] and [2,4,4].
                while (iList.Count > 0
                        && comparisonFunction(continualSortedGroup[continualSortedGroup.Count - 1], iList[0]) <= 0)
                {
                    continualSortedGroup.Add(iList[0]);
                    iList.RemoveAt(0);
                }
                continualSortedGroups.Add(continualSortedGroup);
            }

            while (continualSortedGroups.Count > 1)
            {
                // Runs are merged in pairs: after removing index+1, the next index points at a
                // fresh pair, so 4 runs become 2 per pass.
                for (int index = 0; index < continualSortedGroups.Count - 1; index++)
                {
                    merge<T>(continualSortedGroups[index], continualSortedGroups[index + 1], comparisonFunction);
                    continualSortedGroups.RemoveAt(index + 1);
                }
            }

            foreach (T item in continualSortedGroups[0])
                iList.Add(item);
        }

        /// <summary>
        /// Merges to collections together while keeping the elements form the first collection before second
        /// in the case of elements that are considered equals
        /// </summary>
        /// <typeparam name="T">The type of the elements in the collection</typeparam>
        /// <param name="collection1">Collection 1</param>
        /// <param name="collection2">Collection 2</param>
        /// <param name="compareFunction">The comparison function to use</param>
        private static void merge<T>(List<T> collection1, List<T> collection2, Comparison<T> compareFunction)
        {
            List<T> mergedCollection = new List<T>();

            while (collection1.Count > 0 && collection2.Count > 0)
            {
                // Ties take from collection1, the earlier run, which keeps the sort stable.
                if (compareFunction(collection1[0], collection2[0]) <= 0)
                {
                    mergedCollection.Add(collection1[0]);
                    collection1.RemoveAt(0);
                }
                else
                {
                    mergedCollection.Add(collection2[0]);
                    collection2.RemoveAt(0);
                }
            }

            mergedCollection.AddRange(collection1);
            mergedCollection.AddRange(collection2);

            // The result is left in collection1; collection2 ends empty and the caller removes it.
            collection1.Clear();
            collection2.Clear();
            collection1.AddRange(mergedCollection);
        }
    }
}
