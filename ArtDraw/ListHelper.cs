using System.Collections.Generic;

namespace ArtDraw
{
    internal static class ListHelper
    {
        /// <summary>
        /// The first item, or the default of T when there is none.
        /// </summary>
        public static T FirstOrDefault<T>(IEnumerable<T> items)
        {
            foreach (T item in items)
                return item;
            return default(T);
        }
    }
}
