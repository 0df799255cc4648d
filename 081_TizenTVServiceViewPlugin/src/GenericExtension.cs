/*
 * Extension helpers for lists, dictionaries and linked lists. They measure the length of the
 * matching prefix or suffix of two lists, search linearly for the first match, and look up a
 * dictionary key with a fallback.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin
{
    internal static class GenericExtension
    {
        /// <summary>
        /// Reads both lists through listAccessor up to the shorter count and returns the first
        /// index where they differ, or that count if none differ; an empty list gives 0.
        /// </summary>
        private static int FindCommonLengthImpl<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals, Func<IReadOnlyList<T>, int, T> listAccessor)
        {
            int len = Math.Min(self.Count, that.Count);
            for (int i = 0; i < len; ++i)
            {
                var a = listAccessor(self, i);
                var b = listAccessor(that, i);
                if (!equals(a, b))
                {
                    return i;
                }
            }

            return len;
        }

        internal static int FindCommonHeadLength<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals)
        {
            return FindCommonLengthImpl(self, that, equals, (list, index) => list[index]);
        }

        internal static int FindCommonTailLength<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals)
        {
            // Indexing from the end turns the head scan into a tail scan: [1,2,3] and [0,2,3] give
            // 2, while their common head length is 0.
            return FindCommonLengthImpl(self, that, equals, (list, index) => list[list.Count - index - 1]);
        }

        internal static int FindIndex<T>(this IReadOnlyList<T> self, Predicate<T> predicate)
        {
            for (int i = 0; i < self.Count; ++i)
            {
                if (predicate.Invoke(self[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        internal static V GetOrDefault<K, V>(this Dictionary<K, V> dictionary, K key, V defaultValue = default(V))
        {
            V ret;
            // A null key returns defaultValue without calling TryGetValue, which would throw
            // ArgumentNullException.
            if (key != null && dictionary.TryGetValue(key, out ret))
            {
                return ret;
            }
            return defaultValue;
        }

        /// <summary>
        /// Scans from First and returns the first node whose value matches, or null if none does.
        /// </summary>
        internal static LinkedListNode<T> Find<T>(this LinkedList<T> list, Predicate<T> predicate)
        {
            for (var it = list.First; it != null; it = it.Next)
            {
                if (predicate(it.Value))
                {
                    return it;
                }
            }

            return null;
        }
    }
}
