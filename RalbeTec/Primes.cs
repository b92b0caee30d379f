/*
 * Cancels a fraction whose numerator and denominator are given as lists of positive integer
 * factors, editing both lists in place. Simplify checks the input and then calls
 * Simplify_NumsDenes. Simplify_NumsDenes drops ones and cancels equal values, then factors what is
 * left with Simplify_FromPrimes and cancels equal primes. The primes come from PrimesSequence,
 * which grows one static cache shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalbeTec
{
    /// <summary>
    /// Раздел для простых чисел
    /// </summary>
    public class Primes
    {
        /// <summary>
        /// Список простых чисел
        /// </summary>
        private static List<int> primesSet;

        /// <summary>
        /// Упростить дробь до простых чисел
        /// </summary>
        /// <param name="numerators">Числитель</param>
        /// <param name="denominators">Знаменатель</param>
        public static void Simplify(IList<int> numerators, IList<int> denominators)
        {
            // A zero denominator is checked first, so it throws even when a numerator is zero.
            if (denominators.Contains(0))
                throw new DivideByZeroException();
            // A zero numerator makes the value zero. The 1 put in denominators is removed later
            // with the other ones, so both lists end empty.
            if (numerators.Contains(0))
            {
                numerators.Clear();
                denominators.Clear();
                denominators.Add(1);
            }

            foreach (int n in numerators)
            {
                if (n < 0)
                    throw new ArgumentOutOfRangeException("all numerators must be positive");
            }

            foreach (int n in denominators)
            {
                if (n < 0)
                    throw new ArgumentOutOfRangeException("all denominators must be positive");
            }

            Simplify_NumsDenes(numerators, denominators);
        }

        /// <summary>
        /// Сокращает дроби между собой
        /// </summary>
        /// <param name="numerators">Числитель</param>
        /// <param name="denominators">Знаменатель</param>
        private static void Simplify_NumsDenes(IList<int> numerators, IList<int> denominators)
        {
            for (int i = numerators.Count - 1; i >= 0; i--)
            {
                if (numerators[i] == 1)
                    numerators.RemoveAt(i);
            }
            for (int i = denominators.Count - 1; i >= 0; i--)
            {
                if (denominators[i] == 1)
                    denominators.RemoveAt(i);
            }
            // Equal whole values cancel before factoring. For example, [6, 5] over [6] leaves [5]
            // over an empty list.
            for (int n = numerators.Count - 1; n >= 0; n--)
            {
                int d = denominators.IndexOf(numerators[n]);
                if (d >= 0)
                {
                    numerators.RemoveAt(n);
                    denominators.RemoveAt(d);
                }
            }
            // If either side is empty, nothing more can cancel, and the remaining values stay
            // unfactored.
            if (numerators.Count == 0 || denominators.Count == 0)
                return;

            Simplify_FromPrimes(numerators);
            Simplify_FromPrimes(denominators);

            // Each numerator prime removes one equal denominator prime, and n-- re-examines the
            // shifted index. For example, [6, 10] over [4] factor to [2, 2, 3, 5] over [2, 2] and
            // end as [3, 5] over nothing.
            for (int n = 0; n < numerators.Count; n++)
            {
                int d = denominators.IndexOf(numerators[n]);
                if (d >= 0)
                {
                    numerators.RemoveAt(n);
                    denominators.RemoveAt(d);
                    n--;
                }
            }
        }

        /// <summary>
        /// Делит данные числа на простые числа
        /// </summary>
        /// <param name="list">Аргументы, которые необходимо разделить</param>
        private static void Simplify_FromPrimes(IList<int> list)
        {
            // Walks from the end, so factors appended after index n are never revisited. For
            // example, 12 appends 2, 2, 3 and is then removed.
            for (int n = list.Count - 1; n >= 0; n--)
            {
                if (list[n] != 1)
                {
                    foreach (int p in PrimesSequence())
                    {
                        while (list[n] % p == 0)
                        {
                            list.Add(p);
                            list[n] = list[n] / p;
                        }
                        if (list[n] == 1)
                            break;
                    }
                }
                list.RemoveAt(n);
            }
            // IList has no Sort, so other list types are copied, sorted and written back.
            if (list is List<int>)
            {
                (list as List<int>).Sort();
                return;
            }
            List<int> ret = new List<int>(list);
            ret.Sort();
            list.Clear();
            foreach (int p in ret)
                list.Add(p);
        }
        /// <summary>
        /// Бесконечный список простых элементов
        /// </summary>
        /// <returns>Очередное простое число</returns>
        public static IEnumerable<int> PrimesSequence()
        {
            if (primesSet == null)
            {
                primesSet = new List<int>();
                primesSet.Add(2);
                primesSet.Add(3);
            }
            // Cached primes are replayed first, and the search continues from the largest one.
            foreach (int n in primesSet)
                yield return n;
            int nm = primesSet[primesSet.Count - 1];
            while (true)
            {
                bool nc = true;
                // Odd candidates are divided by cached primes, stopping once a prime exceeds the
                // square root. For example, 25 is rejected by 5, while 7 passes after 2 and 3.
                nm += 2;
                foreach (int f in primesSet)
                {
                    if (nm % f == 0)
                    {
                        nc = false;
                        break;
                    }
                    if (f > Math.Sqrt(nm))
                        break;
                }
                if (!nc)
                    continue;
                primesSet.Add(nm);
                yield return nm;
                nm = primesSet[primesSet.Count - 1];
            }
        }
    }
}
