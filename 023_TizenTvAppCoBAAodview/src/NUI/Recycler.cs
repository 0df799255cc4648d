/*
 * Pools objects by key for reuse, capped per key and in total. Put stores a value unless a cap is
 * reached, in which case it hands the value to DestroyValue instead. Obtain returns the most
 * recently stored value for a key after passing it to ResetValue, or null when none is pooled.
 * Clear destroys every pooled value.
 */
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class Recycler<K, V> 
        where V:class
    {
        private Dictionary<K, LinkedList<V>> recycled = new Dictionary<K, LinkedList<V>>();
        private readonly int maxTotal;
        private readonly int maxByKey;
        /// <summary>
        /// Counts values across all keys and is kept in step by Put, Obtain and Clear.
        /// </summary>
        private int totalCount = 0;

        public Recycler(int maxTotal, int maxByKey)
        {
            this.maxTotal = maxTotal;
            this.maxByKey = maxByKey;
        }

        public void Put(K key, V value)
        {
            if (!recycled.ContainsKey(key))
            {
                recycled.Add(key, new LinkedList<V>());
            }
            LinkedList<V> items = recycled[key];
            // The per-key cap is checked first. Example: with maxByKey 2 and maxTotal 5, a third
            // Put under one key destroys that value even when only 2 are pooled overall.
            if (items.Count+1 > maxByKey)
            {
                DestroyValue?.Invoke(key, value);
            }else if(totalCount + 1 > maxTotal)
            {
                DestroyValue?.Invoke(key, value);
            }
            else
            {
                items.AddLast(value);
                totalCount++;
            }
        }

        public V Obtain(K key)
        {
            LinkedList<V> items = recycled.GetOrDefault(key, null);

            if (items == null || items.Count == 0)
            {
                return default(V);
            }

            // Last in, first out. ResetValue runs before the value leaves the list.
            V value = items.Last.Value;
            ResetValue?.Invoke(value);
            items.RemoveLast();
            totalCount--;

            return value;
        }

        public delegate void DestroyValueDelegate(K key, V value);
        public event DestroyValueDelegate DestroyValue;

        public delegate void ResetValueDelegate(V value);
        public event ResetValueDelegate ResetValue;
        public void Clear()
        {
            foreach (var item in recycled)
            {
                foreach (var v in item.Value)
                {
                    DestroyValue?.Invoke(item.Key, v);
                }
            }
            recycled.Clear();
            totalCount = 0;
        }
    }
}
