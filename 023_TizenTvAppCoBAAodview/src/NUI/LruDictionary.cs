/*
 * A size-capped map that tracks use order. values holds the data, and the linked list keys holds
 * the same keys from least to most recently used. Get and Set move a key to the newest end.
 * RemoveOldest evicts the front entry and reports it through DestroyValue, and Clear reports every
 * entry before emptying both collections. It never evicts on its own: Set throws once more than
 * maxCount keys are held, so callers must call RemoveOldest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class LruDictionary<K, V>
    {
        private int maxCount;

        Dictionary<K, V> values = new Dictionary<K, V>();
        LinkedList<K> keys = new LinkedList<K>();

        public LruDictionary(int maxCount)
        {
            this.maxCount = maxCount;
        }

        public V Get(K key)
        {
            if (values.ContainsKey(key))
            {
                keys.Remove(key);
                keys.AddLast(key);
            }

            // A missing key returns default(V) and leaves the order unchanged.
            return values.GetOrDefault(key);
        }

        public void Set(K key, V value)
        {
            // For an existing key only its place in the order changes; the stored value is left as
            // it was.
            if (values.ContainsKey(key))
            {
                keys.Remove(key);
                keys.AddLast(key);
            }
            else
            {
                keys.AddLast(key);
                values.Add(key, value);
            }

            // Checked after the key is added, so the new key remains in both collections when this
            // throws.
            if (keys.Count > maxCount)
            {
                throw new Exception("Count of keys can not be beyond max count!\n " + GetErrorInfo());
            }
        }

        public void RemoveOldest()
        {

            try
            {
                // On an empty dictionary, keys.First is null; the NullReferenceException is caught
                // and rethrown with the contents. An exception from a DestroyValue handler is
                // wrapped the same way, after the entry has already been removed.
                K oldestKey = keys.First.Value;
                V oldestValue = values[oldestKey];
                keys.RemoveFirst();
                values.Remove(oldestKey);

                DestroyValue?.Invoke(oldestKey, oldestValue);

            }
            catch (Exception e)
            {
                throw new Exception("Can not find oldestKey in Values!\n " + GetErrorInfo() + "\n " + e.GetType().Name + ": " + e.Message);
            }
        }

        public delegate void DestroyValueDelegate(K key, V value);
        public event DestroyValueDelegate DestroyValue;

        public void Clear()
        {
            foreach(var kvp in values)
            {
                DestroyValue?.Invoke(kvp.Key, kvp.Value);
            }
            keys.Clear();
            values.Clear();
        }

        private string GetErrorInfo()
        {
            return $"keys = [ {string.Join(" | ", keys.Select(k => k.ToString()))} ]\n values : [ {string.Join(" | ", values.Keys.Select(vk => vk.ToString()))} ]";
        }
    }
}
