/*
 * Returns a list's first element, or the type's default when empty; a null list throws
 * ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CylaRen
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal static class ListExtensions
    {
        internal static T First<T>(List<T> items)
        {
            if (items == null) { throw new ArgumentNullException(); }

            if (items.Count > 0)
                return items[0];

            return default(T);
        }
    }
}
