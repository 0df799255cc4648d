using System.Collections.Generic;

namespace Tizen.TV.UIFW.UIConfig
{
    /// <summary>
    /// A dictionary keyed by two keys: the first picks an inner table (for ColorChipTable, a theme) and
    /// the second an entry in it (a chip). Indexing with the first key gives the inner table.
    /// </summary>
    public class MultiKeyDictionary<K1, K2, V> : Dictionary<K1, Dictionary<K2, V>>
    {
        /// <summary>Adds or replaces the value under (key1, key2), creating key1's table on first use.</summary>
        public void Add(K1 key1, K2 key2, V value)
        {
            if (!TryGetValue(key1, out var inner))
            {
                inner = new Dictionary<K2, V>();
                Add(key1, inner);
            }
            inner[key2] = value;
        }

        public bool ContainsKey(K1 key1, K2 key2) => TryGetValue(key1, out var inner) && inner.ContainsKey(key2);
    }
}
