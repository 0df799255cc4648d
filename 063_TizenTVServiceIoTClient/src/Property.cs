/*
 * Holds one named, typed value of a device resource, and its public accessors lock a per-instance
 * object. BuildDetailInfo fills it from a JSON property entry. It stores the value not as the raw
 * token but as the serialized text of a wrapper object with a single Value member. GetJsonObject
 * turns it back into a Name, Type and Attributes entry. The overload that takes value text also
 * converts that text into a JSON token of the property's type. Equality and hashing use the name
 * only.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// The Property class.
    /// </summary>
    internal class Property : IEquatable<Property>, IProperty
    {
        /// <summary>
        /// Each getter and setter holds this lock for its single read or write only, so reading two
        /// properties in a row is not one atomic step.
        /// </summary>
        private readonly object Sync;
        private string _Name;
        private PropertyType _Type;
        private bool _IsObservable;
        private string _Value;
        private bool _IsPostOnly;

        /// <summary>
        /// Initializes a new instance of the Property class.
        /// </summary>
        internal Property()
        {
            // The default instance has an empty name, which IsValidObject reports as invalid;
            // Resource uses such an instance as its not-found result.
            Sync = new object();
            _Name = string.Empty;
            _Type = PropertyType.String;
            _IsObservable = false;
            _Value = string.Empty;
            _IsPostOnly = false;
        }

        /// <summary>
        /// Initializes a new instance of the Property class.
        /// </summary>
        /// <param name="property_name">the property of the post only.</param>
        internal Property(string property_name)
        {
            // A named instance marked post-only, with String type and an empty value.
            // Resource.FindProperty returns one of these when a set request names a property the
            // resource does not list.
            Sync = new object();
            _Name = property_name;
            _Type = PropertyType.String;
            _IsObservable = false;
            _Value = string.Empty;
            _IsPostOnly = true;
        }

        /// <summary>
        /// The destructor
        /// </summary>
        ~Property()
        {
        }

        /// <summary>
        /// Resource.GetJsonObject leaves post-only properties out when it builds a GET request.
        /// </summary>
        public bool IsPostOnly
        {
            get
            {
                lock (Sync)
                {
                    return _IsPostOnly;
                }
            }
            set
            {
                lock (Sync)
                {
                    _IsPostOnly = value;
                }
            }
        }

        /// <summary>
        /// Copies only the value from other, and only when both names match and the incoming value
        /// is not an empty string. A name mismatch is logged and changes nothing. A value produced
        /// by ResetValue is non-empty wrapper text, so it is copied as well.
        /// </summary>
        public void ApplyChanges(Property other)
        {
            if (_Name != other.Name)
            {
                Log.Error(Constant.tag, "different property:" + _Name + ", " + other.Name);
                return;
            }
            if (other.Value != string.Empty)
            {
                lock (Sync)
                {
                    _Value = other.Value;
                }
            }
        }

        /// <summary>
        /// Holds the serialized wrapper text written by BuildDetailInfo or ResetValue, unless a
        /// caller sets other text directly.
        /// </summary>
        public string Value
        {
            get
            {
                lock (Sync)
                {
                    return _Value;
                }
            }

            set
            {
                lock (Sync)
                {
                    _Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        public string Name
        {
            get
            {
                lock (Sync)
                {
                    return _Name;
                }
            }

            set
            {
                lock (Sync)
                {
                    _Name = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the property.
        /// </summary>
        public PropertyType Type
        {
            get
            {
                lock (Sync)
                {
                    return _Type;
                }
            }
            set
            {
                lock (Sync)
                {
                    _Type = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the boolean value of the observable property.
        /// </summary>
        public bool IsObservable
        {
            get
            {
                lock (Sync)
                {
                    return _IsObservable;
                }
            }

            set
            {
                lock (Sync)
                {
                    _IsObservable = value;
                }
            }
        }

        /// <summary>
        /// Returns an integer hash code that is computed by name.
        /// </summary>
        /// <returns>
        /// A hash code for the current object.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashing by name matches Equals, so two instances with the same name hash alike and
            // compare equal whatever their values.
            return Name.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current object.</param>
        /// <returns>
        /// true if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Property p = obj as Property;
            if (p == null)
            {
                return false;
            }

            return Equals(p);
        }

        /// <summary>
        /// Determines whether the specified Property is equal to the current object.
        /// </summary>
        /// <param name="other">The Property to compare with the current object.</param>
        /// <returns>
        /// true if the specified Property is equal to the current object; otherwise, false.
        /// </returns>
        public bool Equals(Property other)
        {
            if (other == null)
            {
                return false;
            }

            return Name.Equals(other.Name);
        }

        /// <summary>
        /// An empty name marks a placeholder that Resource did not find in its list.
        /// </summary>
        public bool IsValidObject()
        {
            if (Name == string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts the value text to the JSON token for Type and stores it under Value. Numbers
        /// are parsed with the invariant culture, so "21.5" becomes 21.5 whatever the system
        /// locale. Float is stored as a double. Object and all array types are parsed as a JSON
        /// array through OpenBuildString. Text that does not fit the type makes the parse call
        /// throw to the caller.
        /// </summary>
        private void AddValue(JObject objectJson, string value)
        {
            switch (Type)
            {
                case PropertyType.Boolean:
                    objectJson.Add("Value", bool.Parse(value));
                    break;
                case PropertyType.Integer:
                    objectJson.Add("Value", int.Parse(value));
                    break;
                case PropertyType.String:
                    objectJson.Add("Value", value);
                    break;
                case PropertyType.Float:
                    objectJson.Add("Value", double.Parse(value, CultureInfo.InvariantCulture));
                    break;
                case PropertyType.Double:
                    objectJson.Add("Value", double.Parse(value, CultureInfo.InvariantCulture));
                    break;
                case PropertyType.Object:
                case PropertyType.DoubleArray:
                case PropertyType.BooleanArray:
                case PropertyType.IntegerArray:
                case PropertyType.StringArray:
                case PropertyType.ObjectArray:
                case PropertyType.FloatArray:
                case PropertyType.Array:
                    JArray childValueArray = OpenBuildString(value);
                    objectJson.Add("Value", childValueArray);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Always starts with "R" and appends "O" when observable, so the result is either "R" or
        /// "RO"; BuildDetailInfo reads the "O" back.
        /// </summary>
        private string GetAttributes()
        {
            string attribute = "R";
            if (IsObservable)
            {
                attribute += "O";
            }
            return attribute;
        }

        /// <summary>
        /// Gets the json object.
        /// </summary>
        /// <returns>The json of the resource.</returns>
        public JObject GetJsonObject()
        {
            JObject jsonProperty = new JObject();
            jsonProperty.Add("Name", Name);
            jsonProperty.Add("Type", Type.ToString());
            jsonProperty.Add("Attributes", GetAttributes());
            return jsonProperty;
        }

        /// <summary>
        /// The same entry as the overload above plus a typed Value, as used for set requests.
        /// </summary>
        public JObject GetJsonObject(string value)
        {
            JObject jsonProperty = new JObject();
            jsonProperty.Add("Name", Name);
            jsonProperty.Add("Type", Type.ToString());
            jsonProperty.Add("Attributes", GetAttributes());
            AddValue(jsonProperty, value);
            return jsonProperty;
        }

        /// <summary>
        /// Replaces the value with the serialized text of {"Value": ""} rather than an empty
        /// string.
        /// </summary>
        public void ResetValue()
        {
            JObject valuejson = new JObject();
            valuejson.Add("Value", "");
            Value = valuejson.ToString();
        }

        /// <summary>
        /// Updates only the members present in jsonObject, in the order Name, Value, Type,
        /// Attributes. An unknown Type name makes Enum.Parse throw ArgumentException, which is
        /// logged; by then Name and Value are already set and Attributes is skipped. For input
        /// {"Name":"temp","Value":25}, the stored Value is the serialized text of {"Value": 25}.
        /// </summary>
        public void BuildDetailInfo(JObject jsonObject)
        {
            try
            {
                if (jsonObject["Name"] != null)
                {
                    Name = jsonObject["Name"].ToString();
                }

                //Value
                if (jsonObject["Value"] != null)
                {
                    JObject jsonValue = new JObject();
                    jsonValue.Add("Value", jsonObject["Value"]);
                    Value = jsonValue.ToString();
                }

                if (jsonObject["Type"] != null)
                {
                    // This Enum.Parse overload is case-sensitive, so the text must match a
                    // PropertyType member name exactly.
                    Type = (PropertyType)Enum.Parse(typeof(PropertyType), jsonObject["Type"].ToString());
                }

                if (jsonObject["Attributes"] != null)
                {
                    string attributesString = jsonObject["Attributes"].ToString();
                    // Any "O" anywhere in the attribute text marks the property observable, and
                    // attribute text without one sets IsObservable back to false.
                    IsObservable = attributesString.Contains("O");
                }
            }
            catch (JsonException e)
            {
                Log.Warn(Constant.tag, "error occur at Property :: BuildDetailInfo");
                Log.Warn(Constant.tag, e.Message);
            }
            catch (ArgumentException e)
            {
                Log.Warn(Constant.tag, "error occur at Property :: BuildDetailInfo");
                Log.Warn(Constant.tag, e.Message);
            }
        }

        /// <summary>
        /// Parses the text as a JSON array for AddValue and rethrows JSON syntax errors as
        /// ClientException carrying the text.
        /// </summary>
        private JArray OpenBuildString(string placeJson)
        {
            JArray root = null;
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new global::System.IO.StringReader(placeJson)))
                {
                    root = (JArray)JToken.ReadFrom(reader);
                }
            }
            catch (JsonException e)
            {
                throw new ClientException("open error: " + placeJson, e);
            }

            return root;
        }
    }
}
