/*
 * Reduces a fraction whose numerator and denominator are given as lists of factors, and supplies
 * an endless prime sequence for that work. Simplify checks the input and hands it to simplify,
 * which drops ones, cancels equal factors, then splits every remaining factor into primes through
 * simplify0 and cancels again. PrimesSequence extends a static prime cache shared by all callers,
 * so later factorizations reuse primes found earlier.
 */
using System;
using System.Collections.Generic;

namespace RalbeTec
{
    /// <summary>
    /// Общие алгоритмы для хватания простых чисел из последовательности и включения их там в специально созданные для этого структуры
    /// </summary>
    public class Primes
    {
        /// <summary>
        /// Null until PrimesSequence first runs; after that it holds every prime found so far in
        /// ascending order, starting with 2 and 3.
        /// </summary>
        private static List<int> _Primes = null;
        /// <summary>
        /// Нормировка простой дроби
        /// </summary>
        /// <param name="numerators">К списку простых числителей могут быть добавлены простые делители из списка знаменателей.</param>
        /// <param name="denominators">Список простых знаменателей также может быть изменен!</param>
        public static void Simplify(IList<int> numerators, IList<int> denominators) // целочисленная дробь
        {
            int last = 0;
            // A zero factor in the denominator is rejected before either list is changed.
            if (denominators.Contains(0))
                throw new DivideByZeroException();
            // A zero factor makes the whole value zero, so both lists are cleared and the
            // denominator is given the single factor 1.
            if (numerators.Contains(0))
            {
                numerators.Clear();
                denominators.Clear();
                denominators.Add(1);
            }

            foreach (int num in numerators)
            {
                last = num;
                if (last < 0) throw new ArgumentOutOfRangeException("numerator");
            }

            foreach (int den in denominators)
                if (den < 0) throw new ArgumentOutOfRangeException("denominator");

            // Factors must be positive from here on: simplify0 divides each one by primes until it
            // reaches 1, and a negative value would never get there.
            simplify(numerators, denominators);
        }

        private static void simplify(IList<int> numerator, IList<int> denominator)
        {
            // A factor of one changes nothing in a product, so both lists lose their ones first.
            for (int a = numerator.Count - 1; a >= 0; a--)
                if (numerator[a] == 1) numerator.RemoveAt(a);

            for (int b = denominator.Count - 1; b >= 0; b--)
                if (denominator[b] == 1) denominator.RemoveAt(b);

            // Cancels factors that are equal as given, before any factorization; each match
            // removes one copy from each side.
            for (int i = numerator.Count - 1; i >= 0; i--)
            {
                int j = denominator.IndexOf(numerator[i]);
                if (j >= 0)
                {
                    numerator.RemoveAt(i);
                    denominator.RemoveAt(j);
                }
            }

            // If either side is now empty, the other side is left unfactored.
            if (numerator.Count == 0 || denominator.Count == 0)
                return;

            // Both sides become sorted prime lists, so a shared prime cancels once per common
            // occurrence. Example: {6} over {4} becomes {2, 3} over {2, 2}, which leaves {3} over
            // {2}.
            simplify0(numerator);
            simplify0(denominator);

            for (int i = 0; i < numerator.Count; i++)
            {
                int j = denominator.IndexOf(numerator[i]);
                if (j >= 0)
                {
                    numerator.RemoveAt(i);
                    denominator.RemoveAt(j);
                    // Steps back because RemoveAt shifted the next numerator entry into position
                    // i.
                    i--;
                }
            }
        }
                
        /// <summary>
        /// Replaces each entry with its prime factors and leaves the list sorted ascending.
        /// </summary>
        private static void simplify0(IList<int> source)
        {
            // Walks backward so the prime factors appended at the end are never revisited; the
            // original entry, reduced to 1 by the divisions, is then removed.
            for (int ai = source.Count - 1; ai >= 0; ai--)
            {
                if (source[ai] != 1)
                {
                    foreach (int prime in Primes.PrimesSequence())
                    {
                        while (source[ai] % prime == 0)
                        {
                            source.Add(prime);
                            source[ai] /= prime;
                        }
                        if (source[ai] == 1)
                            break;
                    }
                }
                source.RemoveAt(ai);
            }
            // A List<int> is sorted in place; any other IList<int> is rebuilt from a sorted copy.
            if (source is List<int>)
            {
                (source as List<int>).Sort();
                return;
            }
            List<int> sort = new List<int>(source);
            sort.Sort();
            source.Clear();
            foreach (int a in sort) source.Add(a);
        }

        /// <summary>
        /// Endless sequence: yields the cached primes, then tests odd candidates after the last one
        /// by trial division with the cached primes, stopping at the first prime above the square
        /// root, and caches each new prime. Example: after 7, candidate 9 fails on 3, and 11 passes
        /// once 5 exceeds √11.
        /// </summary>
        public static IEnumerable<int> PrimesSequence()
        {
            if (_Primes == null)
            {
                _Primes = new List<int>();
                _Primes.Add(2); _Primes.Add(3);
            }

            foreach (int currentPrime in _Primes)
                yield return currentPrime;

            while (true)
            {
                int candidate = _Primes[_Primes.Count - 1];
                bool isPrime;
                do
                {
                    isPrime = true;
                    // checked raises OverflowException instead of wrapping once a candidate would
                    // pass int.MaxValue.
                    candidate = checked(candidate + 2);
                    foreach (int prime in _Primes)
                    {
                        if (candidate % prime == 0)
                        {
                            isPrime = false;
                            break;
                        }
                        if (prime > Math.Sqrt(candidate))
                            break;
                    }
                } while (!isPrime);

                _Primes.Add(candidate);
                yield return candidate;
            }
        }
    }
}
