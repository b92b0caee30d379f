/*
 * Combines boolean predicates over Func delegates rather than expression trees. True and False
 * serve as starting values for Or and And. Both combinators short-circuit, so the second predicate
 * runs only when the first does not already decide the result.
 */
using System;
using System.Linq.Expressions;

namespace CaldaRen
{
    public static class PredicateBuilder
    {
        public static Func<T, bool> True<T>() { return f => true; }
        public static Func<T, bool> False<T>() { return f => false; }

        public static Func<T, bool> Or<T>(Func<T, bool> expr1, Func<T, bool> expr2)
        {
            return a => expr1(a) ? true : expr2(a);
        }
        public static Func<T, bool> And<T>(Func<T, bool> expr1, Func<T, bool> expr2)
        {
            return a => expr1(a) ? expr2(a) : false;
        }
    }
}
