/*
 * A mutable, serializable holder of two values of independent types; the constructor sets both,
 * and either can be read or replaced later through its property.
 */
using System;
using System.Diagnostics;

namespace CydeDor
{
    [Serializable]
    public class Pair<T1, T2>
    {
        T1 value1;
        T2 value2;
        public Pair(T1 value1, T2 value2)
        {
            Value1 = value1;
            Value2 = value2;
        }
        /// <summary>
        /// DebuggerStepThrough makes the debugger step over these plain field accessors.
        /// </summary>
        public T1 Value1 { [DebuggerStepThrough] get { return value1; } [DebuggerStepThrough] set { this.value1 = value; } }
        public T2 Value2 { [DebuggerStepThrough] get { return value2; } [DebuggerStepThrough] set { this.value2 = value; } }
    }
}
