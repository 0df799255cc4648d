// Stand-in for Tizen.NUI.PropertyMap and PropertyValue: keyed values, as views and visuals take them.
using System.Collections.Generic;

namespace Tizen.NUI
{
    public class PropertyValue : BaseHandle
    {
        public PropertyValue(object value) { Value = value; }
        public PropertyValue(int value) { Value = value; }
        public PropertyValue(float value) { Value = value; }
        public PropertyValue(bool value) { Value = value; }
        public PropertyValue(string value) { Value = value; }
        public PropertyValue(Color value) { Value = value; }
        public PropertyValue(Vector2 value) { Value = value; }
        public PropertyValue(Vector3 value) { Value = value; }
        public PropertyValue(Vector4 value) { Value = value; }
        public PropertyValue(PropertyMap value) { Value = value; }

        internal object Value { get; }

        public bool Get(out int value) { bool ok = Value is int; value = ok ? (int)Value : 0; return ok; }
        public bool Get(out float value) { bool ok = Value is float || Value is int; value = ok ? global::System.Convert.ToSingle(Value) : 0; return ok; }
        public bool Get(out bool value) { bool ok = Value is bool; value = ok && (bool)Value; return ok; }
        public bool Get(out string value) { value = Value as string; return value != null; }
    }

    public class PropertyMap : BaseHandle
    {
        private readonly Dictionary<object, PropertyValue> values = new Dictionary<object, PropertyValue>();

        /// <summary>
        /// A key that is already present has its value replaced here, so Find gives the latest
        /// value and Count counts the key once; the toolkit's map appends without checking for
        /// duplicates, and its Find gives the first match.
        /// </summary>
        public PropertyMap Add(string key, PropertyValue value) { values[key] = value; return this; }
        public PropertyMap Add(int key, PropertyValue value) { values[key] = value; return this; }
        public void Insert(string key, PropertyValue value) => values[key] = value;
        public void Insert(int key, PropertyValue value) => values[key] = value;
        public PropertyValue Find(string key) => values.TryGetValue(key, out var v) ? v : null;
        public PropertyValue Find(int key) => values.TryGetValue(key, out var v) ? v : null;
        public uint Count() => (uint)values.Count;
        public void Clear() => values.Clear();
    }
}
