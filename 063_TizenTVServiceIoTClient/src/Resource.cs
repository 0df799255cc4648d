/*
 * Models one resource of a device, keyed by URI, with a list of Property objects plus notification
 * and subscription state. BuildDetailInfo merges a JSON resource into the existing list. It resets
 * every known value, then updates or appends properties by name. Finally it adds fixed post-only
 * properties for certain URIs and marks one URI as subscribed. GetJsonObject packs properties into
 * a URI and Properties object for outgoing requests, and ApplyChanges merges another instance with
 * the same URI. Lookups return an empty-name Property instead of null, and callers test
 * IsValidObject to tell found from not found.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// The Resource class.
    /// </summary>
    internal class Resource: IEquatable<Resource>, IResource
    {
        /// <summary>
        /// Guards URI, Notification and IsSubscribed; the property list is not accessed under this
        /// lock.
        /// </summary>
        private readonly object Sync;

        /// <summary>
        /// The URI of the resource.
        /// </summary>
        private string _URI;

        /// <summary>
        /// The list of properties.
        /// </summary>
        private ThreadSafeList<Property> _Properties;
        private bool _IsSubscribed;
        private string _Notification;

        /// <summary>
        /// Initializes a new instance of the Resource class.
        /// </summary>
        internal Resource()
        {
            Sync = new object();
            _URI = string.Empty;
            _Properties = new ThreadSafeList<Property>();
            _IsSubscribed = false;
            _Notification = string.Empty;
        }


        /// <summary>
        /// Initializes a new instance of the Resource class.
        /// </summary>
        /// <param name="uri"></param>
        internal Resource(string uri)
        {
            Sync = new object();
            _URI = uri;
            _Properties = new ThreadSafeList<Property>();
            _IsSubscribed = false;
            _Notification = string.Empty;
        }

        /// <summary>
        /// The destructor
        /// </summary>
        ~Resource()
        {
            _Properties.Clear();
            _Properties = null;
        }

        /// <summary>
        /// Merges other's properties by name. A known property takes other's value through
        /// Property.ApplyChanges. An unknown one is added as the very instance other holds, so both
        /// resources then share it. A URI mismatch is logged and changes nothing.
        /// </summary>
        public void ApplyChanges(Resource other)
        {
            if (URI != other.URI)
            {
                Log.Error(Constant.tag, "different resource:" + URI + ", " + other.URI);
                return;
            }
            foreach (Property prop in other._Properties)
            {
                Property p = FindProperty(prop.Name);
                if (p.IsValidObject())
                {
                    p.ApplyChanges(prop);
                }
                else
                {
                    AddProperty(prop);
                }
            }
        }

        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        public string URI
        {
            get
            {
                lock (Sync)
                {
                    return _URI;
                }
            }

            set
            {
                lock (Sync)
                {
                    _URI = value;
                }
            }
        }

        public string Notification
        {
            get
            {
                lock (Sync)
                {
                    return _Notification;
                }
            }

            set
            {
                lock (Sync)
                {
                    _Notification = value;
                }

            }
        }

        public bool IsSubscribed
        {
            get
            {
                lock (Sync)
                {
                    return _IsSubscribed;
                }
            }

            set
            {
                lock (Sync)
                {
                    _IsSubscribed = value;
                }

            }
        }

        /// <summary>
        /// An empty URI marks an instance that has not been filled from JSON.
        /// </summary>
        public bool IsValidObject()
        {
            if (URI == string.Empty) return false;
            return true;
        }

        /// <summary>
        /// Returns the internal list itself rather than a copy, and the returned sequence is not
        /// guarded by Sync.
        /// </summary>
        public IEnumerable<IProperty> Properties { get { return _Properties; } }

        /// <summary>
        /// Returns an integer hash code that is computed by URI.
        /// </summary>
        /// <returns>
        /// A hash code for the current object.
        /// </returns>
        public override int GetHashCode()
        {
            return URI.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified System.Object is of the same URI with the current object.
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

            Resource r = obj as Resource;
            if (r == null)
            {
                return false;
            }

            return Equals(r);
        }

        /// <summary>
        /// Determines whether the specified Resource is equal to the current object.
        /// </summary>
        /// <param name="other">The Resource to compare with the current object.</param>
        /// <returns>
        /// true if the specified Resource is equal to the current object; otherwise, false.
        /// </returns>
        public bool Equals(Resource other)
        {
            if (other == null)
            {
                return false;
            }

            bool retValue = false;
            lock (Sync)
            {
                // Reads other's URI field directly, so only this instance's lock is taken, not
                // other's.
                retValue = URI.Equals(other._URI);
            }
            return retValue;
        }

        /// <summary>
        /// Adds a new property to the resource.
        /// </summary>
        /// <param name="property">The new property to be added.</param>
        /// <returns>void</returns>
        public void AddProperty(Property property)
        {
            if (!_Properties.Contains(property))
            {
                _Properties.Add(property);
            }
        }

        /// <summary>
        /// Looks up a property by exact name. When none exists it returns a placeholder that is not
        /// added to the list. With is_for_setvalue true that is a post-only property carrying the
        /// requested name. Otherwise it is an empty-name property whose IsValidObject is false.
        /// </summary>
        public Property FindProperty(string name, bool is_for_setvalue = false)
        {
            Property p = _Properties.Find(property => property.Name == name);
            if (p == null)
            {
                p = is_for_setvalue ? new Property(name) : new Property();
            }
            return p;
        }

        /// <summary>
        /// A missing Name leaves the search name empty, so the result is an existing empty-name
        /// property if one is listed, otherwise a new placeholder.
        /// </summary>
        private Property FindPropertyByJsonPropertyObject(JObject jsonPropertyObject)
        {
            string name = string.Empty;

            try
            {
                if (jsonPropertyObject["Name"] != null)
                {
                    name = jsonPropertyObject["Name"].ToString();
                }
            }
            catch (JsonException e)
            {
                Log.Info(Constant.tag, e.Message);
            }

            Property p = _Properties.Find(property => property.Name == name);
            return (p == null) ? new Property() : p;
        }

        /// <summary>
        /// Refreshes this resource from JSON without dropping known properties. URI and
        /// Notification change only when present. Every existing value is reset first, so a
        /// property absent from this JSON ends up with the reset wrapper instead of its previous
        /// value. Each entry then updates the property of the same name or appends a new one. After
        /// that, post-only properties and the subscription flag are applied. Only JsonException is
        /// caught here.
        /// </summary>
        public void BuildDetailInfo(JObject jsonObject)
        {
            try
            {
                if (jsonObject["URI"] != null)
                {
                    URI = jsonObject["URI"].ToString();
                }
                if (jsonObject["Notification"] != null)
                {
                    Notification = jsonObject["Notification"].ToString();
                }
                foreach (var property in _Properties)
                {
                    property.ResetValue();
                }
                if (jsonObject["Properties"] != null)
                {
                    JArray jsonPropertiesArray = JArray.Parse(jsonObject["Properties"].ToString());

                    foreach (JObject jsonPropertyObject in jsonPropertiesArray)
                    {
                        Property property = FindPropertyByJsonPropertyObject(jsonPropertyObject);

                        // A placeholder is appended before it is filled, so the BuildDetailInfo
                        // call below sets its name while it is already in the list.
                        if (!property.IsValidObject())
                        {
                            _Properties.Add(property);
                        }

                        property.BuildDetailInfo(jsonPropertyObject);
                    }
                }

                // Runs after the URI is read because the post-only set depends on it. Existing
                // names are not added twice, so repeated builds keep a single copy.
                AddPostOnlyProperty();
                CheckUnchanged();
            }
            catch (JsonException e)
            {
                Log.Warn(Constant.tag, "error occur at Resource :: BuildDetailInfo");
                Log.Warn(Constant.tag, e.Message);
            }
        }

        /// <summary>
        /// Lists every property without values, skipping post-only ones when isForGet is true. The
        /// result has the form {"URI": uri, "Properties": [{"Name", "Type", "Attributes"}, ...]}.
        /// </summary>
        public JObject GetJsonObject(bool isForGet = true)
        {
            JObject retObject = new JObject();
            try
            {
                JArray propertiesJson = new JArray();
                foreach (Property property in Properties)
                {
                    //exclude post-only property for GET request
                    if(isForGet && property.IsPostOnly)
                    {
                        continue;
                    }
                    propertiesJson.Add(property.GetJsonObject());
                }

                retObject = PackProperties(propertiesJson);

            }
            catch (JsonException e)
            {
                Log.Info(Constant.tag, e.Message);
            }
            return retObject;
        }

        /// <summary>
        /// Builds a one-property request carrying a typed value. If propertyName is unknown, the
        /// placeholder from FindProperty is serialized instead. Without is_for_setvalue it has an
        /// empty Name; with it, it has the given name and String type. Errors from value parsing
        /// other than JsonException reach the caller.
        /// </summary>
        public JObject GetJsonObject(string propertyName, string propertyValue, bool is_for_setvalue = false)
        {
            JObject retObject = new JObject();
            try
            {
                JArray propertiesJson = new JArray();

                Property property = FindProperty(propertyName, is_for_setvalue);

                JObject jsonPropertyObject = property.GetJsonObject(propertyValue);
                propertiesJson.Add(jsonPropertyObject);

                retObject = PackProperties(propertiesJson);
            }
            catch (JsonException e)
            {
                Log.Info(Constant.tag, e.StackTrace);
            }

            return retObject;
        }

        private JObject PackProperties(JArray propertiesObject)
        {
            JObject objectJson = new JObject();
            objectJson.Add("URI", URI);
            objectJson.Add("Properties", propertiesObject);
            return objectJson;
        }

        /// <summary>
        /// Post-only entries start with no value and are not observable, so their Attributes
        /// serialize as "R".
        /// </summary>
        private Property BuildPostOnlyProperty(string propertyName, PropertyType type)
        {
            Property property = new Property();
            property.Name = propertyName;
            property.Type = type;
            property.IsObservable = false;
            property.Value = string.Empty;
            property.IsPostOnly = true;
            return property;
        }

        /// <summary>
        /// Adds the named post-only property only when no property of that name is listed, which
        /// also leaves a same-named property from JSON untouched.
        /// </summary>
        private void AddPostOnlyProperty(string propertyName, PropertyType type)
        {
            Property p = _Properties.Find(property => property.Name == propertyName);
            if (p == null)
            {
                p = BuildPostOnlyProperty(propertyName, type);
                _Properties.Add(p);
            }
        }

        /// <summary>
        /// Picks at most one extra property by URI: a substring match for the video stream path and
        /// exact matches for the other two.
        /// </summary>
        private void AddPostOnlyProperty()
        {
            if (URI.Contains("/capability/videoStream"))
            {
                AddPostOnlyProperty("liveStream", PropertyType.Boolean);//only for video stream resource
            }
            else if (URI == "/sec/mde")
            {
                AddPostOnlyProperty("x.com.quavilor.mde.control", PropertyType.Object);//only for MDE device 
            }
            else if (URI == "/sec/networkaudio/playback")
            {
                AddPostOnlyProperty("x.com.quavilor.networkaudio.command", PropertyType.String);
            }
        }

        /// <summary>
        /// Marks the /oic/p resource as subscribed on every build; nothing here sets the flag back
        /// to false.
        /// </summary>
        private void CheckUnchanged()
        {
            // these resource will be changed by other ST API. but ST does not support PUSH notification for this resource.
            if (URI == "/oic/p") IsSubscribed = true;
        }
    }
}
