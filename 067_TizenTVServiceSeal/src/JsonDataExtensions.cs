using System.Collections;

namespace LitJson
{
    /// <summary>The JsonData members that the code calls and LitJson names otherwise.</summary>
    public static class JsonDataExtensions
    {
        /// <summary>The value under the key, or null when the object has none.</summary>
        public static JsonData GetValue(this JsonData data, string key) => data.ContainsKey(key) ? data[key] : null;

        /// <summary>Adds a member to the object (JsonData's IDictionary.Add).</summary>
        public static void Add(this JsonData data, string key, object value) => ((IDictionary)data).Add(key, value);
    }
}
