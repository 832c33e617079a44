/*
 * Adds List<T>.RemoveAll behaviour to any IList<T>, removing matches in place and returning how
 * many were removed.
 */
using System;
using System.Collections.Generic;

namespace MobileBanking.Extensions
{
    public static class ListExtensions
    {
        public static int RemoveAll<T>(this IList<T> list, Predicate<T> match)
        {
            var count = 0;

            // Runs from the end so RemoveAt never shifts items not yet visited. Example: [1,2,2,3]
            // with x == 2 removes index 2, then index 1, and returns 2.
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (match(list[i]))
                {
                    ++count;

                    list.RemoveAt(i);
                }
            }

            return count;
        }
    }
}
