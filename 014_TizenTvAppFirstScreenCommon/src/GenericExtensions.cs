/*
 * Small helpers for dictionary lookup with a fallback value and for finding a linked-list node by
 * condition.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.Tv.App.FirstScreen.Common
{
    public static class GenericExtensions
    {
        public static V GetOrDefault<K, V>(this Dictionary<K, V> dictionary, K key, V defaultValue = default(V))
        {
            V value;
            // A null key returns the default without calling TryGetValue, which throws on a null
            // key.
            return (key != null && dictionary.TryGetValue(key, out value)) ? value : defaultValue;
        }

        public static LinkedListNode<T> Find<T>(this LinkedList<T> list, Predicate<T> predicate)
        {
            // Walks from the head and returns the first matching node; an empty list or no match
            // gives null.
            for (var node = list.First; node != null; node = node.Next)
            {
                if (predicate(node.Value))
                {
                    return node;
                }
            }
            return null;
        }
    }
}
