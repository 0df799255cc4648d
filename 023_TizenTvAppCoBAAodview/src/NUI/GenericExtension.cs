using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    static class GenericExtension
    {
        // Find the common head and tail of list({ KEY, key } <= common)

        private static int FindCommonLengthImpl<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals,
            Func<IReadOnlyList<T>, int, T> listAccessor)
        {
            int result;

            // Compares only up to the shorter length, so an empty list always gives 0.
            int commonLength = Math.Min(self.Count, that.Count);
            for (result = 0; result < commonLength; ++result)
            {
                var a = listAccessor(self, result);
                var b = listAccessor(that, result);
                if (!equals(a, b))
                {
                    break;
                }
            }

            // If one of the list is the prefix of the other, the result is the length of the smaller one
            return result;
        }

        /// <summary>
        /// Example: [a,b,c] against [a,b,x] gives 2.
        /// </summary>
        internal static int FindCommonHeadLength<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals)
        {
            return FindCommonLengthImpl(self, that, equals, (list, index) => list[index]);
        }

        /// <summary>
        /// Reads both lists from the end, so [x,b,c] against [a,b,c] gives 2; head and tail results
        /// may overlap when the lists share elements.
        /// </summary>
        internal static int FindCommonTailLength<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals)
        {
            return FindCommonLengthImpl(self, that, equals, (list, index) => list[list.Count - index - 1]);
        }

        internal static int FindIndex<T>(this IReadOnlyList<T> self, Predicate<T> predicate)
        {
            for (int i = 0; i < self.Count; ++i)
            {
                if (predicate(self[i]))
                {
                    return i;
                }
            }
            // -1 means no element matched, or the list is empty.
            return -1;
        }

        // Extension function for Dictionary to avoid throwing an exception when trying to get an item which is not in the dictionary, and return a default instead.
        internal static V GetOrDefault<K, V>(this Dictionary<K, V> dictionary, K key, V defaultValue = default(V))
        {
            V value;
            // A null key returns the default at once, since TryGetValue would throw on it.
            if (key != null && dictionary.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }
    }
}
