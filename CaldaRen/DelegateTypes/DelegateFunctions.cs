/*
 * Filters, maps, folds, generates, deduplicates, groups, sorts and pairs sequences, with behaviour
 * supplied as delegates. Methods that return IEnumerable are iterator blocks, so their bodies run
 * only as the caller enumerates, and the two Generate overloads without a quantity never end on
 * their own. Categorize with a map function first builds pairs through Map and then groups them.
 * SortDictionary sorts each group and the keys, then joins them back with Zip.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaRen.DelegateTypes
{
    public static class DelegateFunctions
    {
        public static IEnumerable<T> Filter<T>(IEnumerable<T> inputList, Predicate<T> filterFunction)
        {
            foreach (T element in inputList)
                if (filterFunction(element))
                    yield return element;
            yield break;
        }

        public static IEnumerable<B> Map<A, B>(this IEnumerable<A> inputList, OneToOne<A, B> mapFunction)
        {
            foreach (A element in inputList)
                yield return mapFunction(element);
            yield break;
        }

        /// <summary>
        /// Folds left to right, passing the running value and the next element to
        /// collapsingFunction. An empty input returns initialValue unchanged. For example, summing
        /// 1, 2, 3 from 0 gives 1, then 3, then 6.
        /// </summary>
        public static B Collapse<A, B>(IEnumerable<A> inputList, TwoToOne<B, A, B> collapsingFunction, B initialValue)
        {
            A nextElement;
            B accumlatedValue = initialValue;
            foreach (A element in inputList)
            {
                nextElement = element;
                accumlatedValue = collapsingFunction(accumlatedValue, nextElement);
            }
            return accumlatedValue;
        }

        public static IEnumerable<T> Generate<T>(Generator<T> generationFunction)
        {
            while (true)
                yield return generationFunction();
        }

        /// <summary>
        /// Each call receives the number of earlier calls, so the function sees 0, 1, 2 and so on.
        /// </summary>
        public static IEnumerable<T> Generate<T>(OneToOne<int, T> generationFunction)
        {
            int idx = 0;
            while (true)
                yield return generationFunction(idx++);
        }

        /// <summary>
        /// A quantity of zero or less yields nothing.
        /// </summary>
        public static IEnumerable<T> Generate<T>(Generator<T> generationFunction, int quantity)
        {
            for (int ctr = 0; ctr < quantity; ctr++)
                yield return generationFunction();
        }

        public static IEnumerable<T> Generate<T>(OneToOne<int, T> generationFunction, int quantity)
        {
            for (int ctr = 0; ctr < quantity; ctr++)
                yield return generationFunction(ctr);
        }

        /// <summary>
        /// Stops at the first match. An empty input gives false, and an endless input with no match
        /// never returns.
        /// </summary>
        public static bool Contains<T>(IEnumerable<T> inputList, Predicate<T> condition)
        {
            foreach (T element in inputList)
                if (condition(element))
                    return true;
            return false;
        }

        public static IEnumerable<T> DistinctValues<T>(IEnumerable<T> inputList)
        {
            // The dictionary serves as a set of values already seen. Only the first occurrence of
            // each value is yielded, in input order. A null item makes the dictionary throw
            // ArgumentNullException, but only once enumeration reaches it.
            var values = new Dictionary<T,T>();
            foreach (T item in inputList)
                if (!values.ContainsKey(item))
                {
                    values.Add(item, item);
                    yield return item;
                }
        }

        /// <summary>
        /// Groups each pair's Key under its Value, keeping input order inside each list. For
        /// example, (a,x), (b,y), (c,x) gives x: [a, c] and y: [b].
        /// </summary>
        public static IDictionary<TCategory, IList<TValue>> Categorize<TValue, TCategory>(IEnumerable<KeyValuePair<TValue, TCategory>> inputList)
        {
            var result = new Dictionary<TCategory, IList<TValue>>();
            foreach (var entry in inputList)
            {
                if (entry.Value == null)
                    throw new ArgumentException("Cannot categorize element because its category is null", "entry.Value");
                if (!result.ContainsKey(entry.Value))
                    result.Add(entry.Value, new List<TValue>());
                result[entry.Value].Add(entry.Key);
            }
            return result;
        }

        /// <summary>
        /// Pairs each value with the category that mapFunction returns, then groups the pairs with
        /// the other overload.
        /// </summary>
        public static IDictionary<TCategory, IList<TValue>> Categorize<TValue, TCategory>(IEnumerable<TValue> inputList, OneToOne<TValue,TCategory> mapFunction)
        { return Categorize(Map<TValue, KeyValuePair<TValue, TCategory>>(inputList, val => new KeyValuePair<TValue,TCategory>(val,mapFunction(val)))); }

        /// <summary>
        /// Each group is copied into a new list before sorting, so the caller's sequences are left
        /// unchanged. A null comparison falls back to the default ordering, which needs the element
        /// type to be comparable.
        /// </summary>
        public static IEnumerable<KeyValuePair<TCategory, IList<TValue>>> SortDictionary<TCategory, TValue>(IEnumerable<KeyValuePair<TCategory, IEnumerable<TValue>>> inputList, Comparison<TCategory> categorySort, Comparison<TValue> valueSort)
        {
            var categoryList = new List<TCategory>();
            var valueList = new List<List<TValue>>();
            foreach (var entry in inputList)
            {
                categoryList.Add(entry.Key);
                var val = new List<TValue>(entry.Value);
                if (valueSort == null)
                    val.Sort();
                else
                    val.Sort(valueSort);
                valueList.Add(val);
            }
            var categories = categoryList.ToArray();
            var values = valueList.ToArray();
            if (categorySort == null)
                Array.Sort(categories, values);
            else
                Array.Sort(categories, values, new BasicComparer<TCategory>(categorySort));
            // Both arrays have one entry per input pair, so they always have equal length and
            // Zip's length check does not throw here.
            return Zip<TCategory, IList<TValue>>(categories, values);
        }
        public static IEnumerable<KeyValuePair<TCategory, IList<TValue>>> SortDictionary<TCategory, TValue>(IEnumerable<KeyValuePair<TCategory, IEnumerable<TValue>>> inputList)
        { return SortDictionary(inputList, null, null); }

        /// <summary>
        /// Pairs elements by position. Because this is an iterator, the null checks run only when
        /// enumeration starts, not at the call. If one sequence ends before the other, the matching
        /// pairs are yielded first and then ArgumentException is thrown.
        /// </summary>
        public static IEnumerable<KeyValuePair<T1, T2>> Zip<T1, T2>(IEnumerable<T1> list1, IEnumerable<T2> list2)
        {
            bool hasNext1, hasNext2;
            if (list1 == null)
                throw new ArgumentNullException("list1");
            if (list2 == null)
                throw new ArgumentNullException("list2");
            IEnumerator<T1> enumerator1 = list1.GetEnumerator();
            IEnumerator<T2> enumerator2 = list2.GetEnumerator();
            hasNext1 = enumerator1.MoveNext();
            hasNext2 = enumerator2.MoveNext();
            while (hasNext1 && hasNext2)
            {
                yield return new KeyValuePair<T1, T2>(enumerator1.Current, enumerator2.Current);
                hasNext1 = enumerator1.MoveNext();
                hasNext2 = enumerator2.MoveNext();
            }
            if (hasNext1 || hasNext2)
                throw new ArgumentException("Lists do not have equal size", "list1");
            yield break;
        }

        /// <summary>
        /// Runs eagerly and splits the pairs into a key list and a value list, both in input order.
        /// </summary>
        public static KeyValuePair<IList<T1>, IList<T2>> Unzip<T1, T2>(IEnumerable<KeyValuePair<T1, T2>> inputList)
        {
            var list1 = new List<T1>();
            var list2 = new List<T2>();
            foreach (var entry in inputList)
            {
                list1.Add(entry.Key);
                list2.Add(entry.Value);
            }
            return new KeyValuePair<IList<T1>, IList<T2>>(list1, list2);
        }

        /// <summary>
        /// Items the predicate accepts go to the Key list and the rest go to the Value list, each
        /// in input order.
        /// </summary>
        public static KeyValuePair<IList<T>, IList<T>> Split<T>(IEnumerable<T> list, Predicate<T> isFirstGroup)
        {
            var list1 = new List<T>();
            var list2 = new List<T>();
            foreach (T item in list)
            {
                if (isFirstGroup(item))
                    list1.Add(item);
                else
                    list2.Add(item);
            }
            return new KeyValuePair<IList<T>, IList<T>>(list1, list2);
        }
    }
}
