/*
 * Builds predicates over T as plain delegates rather than expression trees: True and False return
 * constant starting predicates, and Or and And combine two predicates into one that calls both on
 * the same item.
 */
using System;
using System.Linq.Expressions;
using System.Linq.Expressions;

namespace CaldaRen
{
    public static class PredicateBuilder
    {
        public static Func <T, bool> True <T>() { return f => true; }
        public static Func <T, bool> False <T> () { return f => false; }

        public static Func<T, bool> Or <T> (Func<T, bool> expr1,
                                                Func<T, bool> expr2)
        {
            // C# short-circuiting means expr2 runs only when expr1 returns false; in And it runs
            // only when expr1 returns true.
            return pTItem => expr1(pTItem) || expr2(pTItem);
        }

        public static Func<T, bool> And <T> (Func<T, bool> expr1,
                                                 Func<T, bool> expr2)
        {
            return pTItem => expr1(pTItem) && expr2(pTItem);
        }
    }
}
