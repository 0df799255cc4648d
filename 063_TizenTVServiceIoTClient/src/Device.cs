/*
 * Represents one IoT device on the client side. It holds the device's resources, its notification
 * entries and its descriptive fields, turns API calls into JSON request strings, and hands those
 * strings to ClientService. Scalar fields are read and written under the Sync lock from Base,
 * while resources and notifications live in ThreadSafeLists. Most operations first resolve a URI
 * through FindResource, which never returns null, and then check IsValidObject before building a
 * request. Device data arrives through BuildDetailInfo, ApplyChanges and AddResource. The two
 * Notify overloads raise OnPropertyUpdate or OnStatusUpdate to handlers registered through
 * IDevice.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// Tizen IoT Device class
    /// </summary>
    /// <seealso cref="Base" />
    /// <seealso cref="IDevice" />
    internal class Device : Base, IDevice
    {
        /// <summary>
        /// Resources known for this device, looked up by URI through FindResource; AddResource
        /// skips one the list already contains.
        /// </summary>
        private ThreadSafeList<Resource> _Resources;
        /// <summary>
        /// Holds at most one entry per NotificationType, filled by AddResource from each resource's
        /// notification string.
        /// </summary>
        private ThreadSafeList<Notification> _Notifications;
        private string _DeviceType;
        private DeviceStatus _Status;
        private int _CardColor;
        private IPlace _Place;
        private IGroup _Group;

        /// <summary>
        /// Private backing event. The explicit IDevice.OnPropertyUpdate accessors add and remove
        /// handlers here, so callers reach it only through the interface, and Notify(string) raises
        /// it.
        /// </summary>
        private event EventHandler<PropertyEventArgs> PropertyUpdateEvent;
        event EventHandler<PropertyEventArgs> IDevice.OnPropertyUpdate { add { PropertyUpdateEvent += value; } remove { PropertyUpdateEvent -= value; } }

        /// <summary>
        /// Backing event for IDevice.OnStatusUpdate, raised by Notify(DeviceStatus).
        /// </summary>
        private event EventHandler<DeviceStatusEventArgs> StatusUpdateEvent;
        event EventHandler<DeviceStatusEventArgs> IDevice.OnStatusUpdate { add { StatusUpdateEvent += value; } remove { StatusUpdateEvent -= value; } }

        /// <summary>
        /// Starts with empty collections, an empty type string, UNKNOWN status, no place or group
        /// and card color 0. BuildDetailInfo, ApplyChanges and AddResource fill these in later.
        /// </summary>
        internal Device()
        {
            Log.Debug(Constant.tag, "create Device");
            _Resources = new ThreadSafeList<Resource>();
            _Notifications = new ThreadSafeList<Notification>();
            _DeviceType = string.Empty ;
            _Status = DeviceStatus.UNKNOWN;
            _Place = null;
            _Group = null;
            _CardColor = 0;
        }
        /// <summary>
        /// Empties both collections and drops the references to place, group and type; the
        /// reference fields are cleared under Sync, as the property setters do.
        /// </summary>
        ~Device()
        {
            Log.Debug(Constant.tag, "delete Device");
            _Resources.Clear();
            _Resources = null;
            _Notifications.Clear();
            _Notifications = null;

            lock (Sync)
            {
                _Place = null;
                _Group = null;
                _DeviceType = null;
            }
        }

        /// <summary>
        /// Gets the device type.
        /// It depends on device vendor.
        /// For example, artik : ARTIK05x_BERES, pc ; x86_64-linux-gnu refrigerator1 vacuum_robot_1
        /// </summary>
        /// <value>
        /// The device type.
        /// </value>
        public string DeviceType
        {
            get
            {
                // Each scalar property reads and writes its field under the shared Sync lock, so a
                // getter never interleaves with a setter such as those called from
                // BuildDetailInfo.
                lock (Sync)
                {
                    return _DeviceType;
                }
            }
            set
            {
                lock (Sync)
                {
                    _DeviceType = value;
                }
            }
        }

        /// <summary>
        /// Gets the device`s status value.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public DeviceStatus Status
        {
            get
            {
                lock (Sync)
                {
                    return _Status;
                }
            }
            set
            {
                lock (Sync)
                {
                    _Status = value;
                }
            }
        }

        /// <summary>
        /// Place member variable operation getter and setter.
        /// </summary>
        public IPlace Place
        {
            // Place and Group are plain references with no validation; null is accepted and is the
            // constructor default.
            get
            {
                lock (Sync)
                {
                    return _Place;
                }
            }
            set
            {
                lock (Sync)
                {
                    _Place = value;
                }
            }
        }

        /// <summary>
        /// Group member variable operation getter and setter.
        /// </summary>
        public IGroup Group
        {
            get
            {
                lock (Sync)
                {
                    return _Group;
                }
            }
            set
            {
                lock (Sync)
                {
                    _Group = value;
                }
            }
        }

        /// <summary>
        /// Card color of device.
        /// </summary>
        public int CardColor
        {
            // Holds the integer parsed from the "Color" field in BuildDetailInfo, or 0 when that
            // field is empty.
            get
            {
                lock (Sync)
                {
                    return _CardColor;
                }
            }
            set
            {
                lock (Sync)
                {
                    _CardColor = value;
                }
            }
        }

        /// <summary>
        /// Gets the resources.
        /// </summary>
        /// <value>
        /// The resources.
        /// </value>
        public IEnumerable<IResource> Resources { get { return _Resources; } }

        /// <summary>
        /// Gets the notifications.
        /// </summary>
        /// <value>
        /// The notifications.
        /// </value>
        public IEnumerable<INotification> Notifications { get { return _Notifications; } }

        /// <summary>
        /// Subscribes the specified URIs.
        /// </summary>
        /// <param name="uris">The URIs.</param>
        /// <exception cref="ArgumentNullException">cannot subscribe empty uris</exception>
        public void Subscribe(string[] uris)
        {
            // Null or empty arrays are rejected before any request is built; Count() here is the
            // LINQ extension on the array.
            if (uris == null || uris.Count() == 0)
            {
                throw new ArgumentNullException("can not subscribe empty uris");
            }

            // The request is {"Subscribe":{"DeviceId":Id,"URI":[...uris]}}, with the inner object
            // built by CreateSubscribeRequestForm.
            JObject request = new JObject();
            request.Add("Subscribe", CreateSubscribeRequestForm(uris));

            ClientService.Subscribe(request.ToString());

            // Flags are set only after ClientService.Subscribe returns without throwing. URIs with
            // no matching resource are still sent to the service but get no local flag.
            MarkIsSubscribedFlag(uris, true);
        }

        /// <summary>
        /// Unsubscribes the specified URIs.
        /// </summary>
        /// <param name="uris">The URIs.</param>
        /// <exception cref="ArgumentNullException">cannot unsubscribe empty uris</exception>
        public void Unsubscribe(string[] uris)
        {
            if (uris == null || uris.Count() == 0)
            {
                throw new ArgumentNullException("can not unsubscribe empty uris");
            }

            JObject request = new JObject();
            // Same body as Subscribe under the key "Unsubscribe".
            request.Add("Unsubscribe", CreateSubscribeRequestForm(uris));

            ClientService.Unsubscribe(request.ToString());

            // Mirrors Subscribe: flags are cleared only after the service call returns.
            MarkIsSubscribedFlag(uris, false);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="uri">The device uri to be changed.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentException">check arguments() uri + : + property + : + value</exception>
        /// <exception cref="ClientException">SetValue Could NOT find resource : uri</exception>
        public void SetValue(string uri, string propertyName, string value)
        {
            if (uri == null || propertyName == null|| value == null)
            {
                throw new ArgumentException("check arguments(one of those is null) uri : " + uri + ", property : " + propertyName + ", value : " + value);
            }

            // Passing true makes FindResource build a placeholder that carries the uri when no
            // resource matches; the IsValidObject check still decides whether the request goes
            // out.
            Resource resource = FindResource(uri, true);
            if (!resource.IsValidObject())
            {
                throw new ClientException("SetValue Could NOT find resource : " + uri);
            }

            // Embeds the resource JSON with the new property value already set, wrapped as
            // SetPropertyValue for this DeviceId; the value stays a string here, unlike the typed
            // overload.
            JObject requestForm= CreateSetValueRequestForm(resource, propertyName, value);
            Log.Info(Constant.tag, "json: " + requestForm.ToString());

            ClientService.SetValue(requestForm.ToString());
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="uri">The device uri to be changed.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        /// <param name="type">The type.</param>
        /// <exception cref="ArgumentException">check arguments() uri + : + property + : + value</exception>
        /// <exception cref="ClientException">SetValue Could NOT find resource : uri</exception>
        public void SetValue(string uri, string propertyName, string value, PropertyType type)
        {
            if (uri == null || propertyName == null || value == null)
            {
                throw new ArgumentException("check arguments(one of those is null) uri : " + uri + ", property : " + propertyName + ", value : " + value);
            }
            try
            {
                // Unlike the other overload, no local resource lookup is made: the JSON comes only
                // from the arguments, so the uri need not be in _Resources. For example, uri
                // "/power", property "on", value "true" and type Boolean give
                // {"SetPropertyValue":{"Resource":{"URI":"/power","Properties":[{"Name":"on","Type":"Boolean","Attributes":"R","Value":true}]},"DeviceId":Id}}.
                JObject valueProperty = new JObject();
                valueProperty.Add("Name", propertyName);
                valueProperty.Add("Type", type.ToString());
                valueProperty.Add("Attributes", "R");

                // AddValue converts the string by type. A FormatException from bool, int or double
                // parsing is not a JsonException, so it leaves this method uncaught. Array parse
                // failures arrive as ClientException from OpenBuildString.
                AddValue(valueProperty, type, value);

                JArray propertyArray = new JArray();
                propertyArray.Add(valueProperty);

                JObject resource = new JObject();
                resource.Add("URI", uri);
                resource.Add("Properties", propertyArray);

                JObject setValueRequest = new JObject();
                setValueRequest.Add("Resource", resource);
                setValueRequest.Add("DeviceId", Id);

                JObject requestForm = new JObject();
                requestForm.Add("SetPropertyValue", setValueRequest);

                Log.Info(Constant.tag, "Json : " + requestForm.ToString());

                ClientService.SetValue(requestForm.ToString());
            }
            catch (JsonException e)
            {
                // Only JSON errors are turned into ClientException. The stack trace is logged
                // first because the new exception does not carry the original.
                Log.Info(Constant.tag, e.StackTrace);
                throw new ClientException("Fail to Send SetValue Command" + uri);
            }

        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>returns value</returns>
        /// <exception cref="ArgumentException">check arguments() uri + : + property</exception>
        /// <exception cref="ClientException">
        /// GetValue Could NOT find resource : uri
        /// or
        /// GetValue Could NOT find property in resource : uri [propertyName]
        /// </exception>
        public string GetValue(string uri, string propertyName)
        {
            if (uri == null || propertyName == null)
            {
                throw new ArgumentException("check arguments(one of those is null) uri : " + uri + ", property : " + propertyName);
            }

            // Reads the locally cached Property.Value and sends nothing to the service, so the
            // result is only as fresh as the last data written into that resource.
            Resource resource = FindResource(uri, false);
            if (!resource.IsValidObject())
            {
                throw new ClientException("GetValue Could NOT find resource : " + uri);
            }

            // Both lookups return placeholders rather than null, so each stage is checked with
            // IsValidObject and reported with its own message.
            Property property = resource.FindProperty(propertyName, false);
            if (!property.IsValidObject())
            {
                throw new ClientException("GetValue Could NOT find property in resource : " + uri + " [" + propertyName + "]");
            }

            return property.Value;
        }

        /// <summary>
        /// Requests the value refresh.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <exception cref="ArgumentException">RequestValueRefresh param uri Could NOT be null !!!</exception>
        /// <exception cref="ClientException">RequestValueRefresh Could NOT find resource : " + uri</exception>
        public void RequestValueRefresh(string uri)
        {
            if (uri == null)
            {
                throw new ArgumentException("RequestValueRefresh param uri Could NOT be null !!!");
            }

            // Unknown URIs are rejected locally before anything is sent.
            Resource resource = FindResource(uri, false);
            if (!resource.IsValidObject())
            {
                throw new ClientException("RequestValueRefresh Could NOT find resource : " + uri);
            }

            // Sends {"RequestPropertyValue":{"Resource":...,"DeviceId":Id}} and returns nothing,
            // unlike RefreshAllValues(string), which reads the reply back and applies it.
            JObject requestForm = CreateRefreshRequestForm(resource);
            ClientService.RequestValueRefresh(requestForm.ToString());
        }

        /// <summary>
        /// Refreshes all values.
        /// </summary>
        public void RefreshAllValues()
        {
        }

        #region AppLaunch
        /// <summary>
        /// Sets the application launch condition for TIZEN 5.0.
        /// </summary>
        /// <param name="appid">The appid.</param>
        /// <param name="bundles">The Bundles.</param>
        /// <param name="condition">The Condition.</param>
        /// <exception cref="ArgumentException">check arguments(one of those is null) appid : {0} bundles : {1} condition : {2}</exception>
        public void SetAppLaunchCondition(string appid, Tuple<string, string>[] bundles, Condition condition)
        {
            // Only nulls are rejected. An empty bundles array passes and becomes an empty Bundle
            // list in the request.
            if (appid == null || bundles == null || condition == null)
            {
                throw new ArgumentException(string.Format("SetAppLaunchCondition " +
                 "check arguments(one of those is null) appid : {0} bundles : {1} condition : {2}", appid, bundles, condition));
            }
            Log.Info(Constant.tag, "Given arguments : " + appid + " : " + condition.uri + ", " + condition.property + ", " + condition.value);
            // The condition's uri must name a resource already in this device; the condition's
            // property and value are embedded in that resource's JSON.
            Resource resource = FindResource(condition.uri, false);
            if (!resource.IsValidObject())
            {
                throw new ClientException("SetAppLaunchCondition Could NOT find resource : " + condition.uri);
            }

            // Request shape:
            // {"SetAppLaunchCondition":{"AppId":...,"Bundle":[{"key":..,"data":..}],"Condition":{"DeviceId":Id,"Resource":...}}}.
            JObject requestForm = CreateSetAppLaunchConditionRequestForm(appid, bundles, resource, condition);
            ClientService.SetAppLaunchCondition(requestForm.ToString());
        }

        /// <summary>
        /// Unset the application launch condition for TIZEN 5.0.
        /// </summary>
        /// <param name="appid">The application ID.</param>
        /// <param name="condition">The Condition.</param>
        /// <exception cref="ArgumentException">check arguments(one of appid or condition is null) , appid : {0} condition : {1}</exception>
        public void UnsetAppLaunchCondition(string appid, Condition condition)
        {
            if (appid == null || condition == null)
            {
                throw new ArgumentException(string.Format("check arguments(one of appid or condition is null) , appid : {0} condition : {1}", appid, condition));
            }
            Log.Info(Constant.tag, "Given arguments : " + appid + " : " + condition.uri + ", " + condition.property + ", " + condition.value);
            Resource resource = FindResource(condition.uri, false);
            if (!resource.IsValidObject())
            {
                throw new ClientException("UnsetAppLaunchCondition Could NOT find resource : " + condition.uri);
            }

            // Carries no Bundle; only the appid and the condition resource are sent.
            JObject requestForm = CreateUnsetAppLaunchConditionRequestForm(appid, resource, condition);
            ClientService.UnsetAppLaunchCondition(requestForm.ToString());
        }
        /// <summary>
        /// Check launch condition was registered or not.
        /// </summary>
        /// <param name="appid">The application ID.</param>
        /// <param name="condition">The Condition.</param>
        /// <returns>Whether it is registered or not..</returns>
        /// <exception cref="ArgumentException">check arguments(one of appid or condition is null) , appid : {0} condition : {1}</exception>
        public bool IsConditionRegistered(string appid, Condition condition)
        {
            if (appid == null || condition == null)
            {
                throw new ArgumentException(string.Format("check arguments(one of appid or condition is null) , appid : {0} condition : {1}", appid, condition));
            }
            Log.Info(Constant.tag, "Given arguments : " + appid + " : " + condition.uri + ", " + condition.property + ", " + condition.value);
            Resource resource = FindResource(condition.uri, false);
            if (!resource.IsValidObject())
            {
                throw new ClientException("IsConditionRegistered Could NOT find resource : " + condition.uri);
            }

            JObject requestForm = CreateIsConditionRegisteredRequestForm(appid, resource, condition);
            // Starts false and is overwritten through the out parameter of
            // ClientService.IsConditionRegistered.
            bool result = false;
            ClientService.IsConditionRegistered(requestForm.ToString(), out result);
            return result;
        }
        #endregion AppLaunch
        /// <summary>
        /// Removes all property update event handler.
        /// </summary>
        public void RemoveAllPropertyUpdateEventHandler()
        {
            try
            {
                lock (Sync)
                {
                    // When no handler was ever added, the event is null and GetInvocationList
                    // throws NullReferenceException; the catch below turns that case into a log
                    // line. The invocation list is a snapshot, so removing handlers while looping
                    // over it is allowed.
                    foreach (EventHandler<PropertyEventArgs> handler in PropertyUpdateEvent.GetInvocationList())
                    {
                        PropertyUpdateEvent -= handler;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                Log.Info(Constant.tag, "No handler in PropertyUpdateEvent " + e.Message);
            }
        }

        /// <summary>
        /// Removes all status update event handler.
        /// </summary>
        public void RemoveAllStatusUpdateEventHandler()
        {
            try
            {
                lock (Sync)
                {
                    // Same pattern as the property handlers: a null event lands in the catch
                    // below, and otherwise every handler in the snapshot is removed.
                    foreach (EventHandler<DeviceStatusEventArgs> handler in StatusUpdateEvent.GetInvocationList())
                    {
                        StatusUpdateEvent -= handler;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                Log.Info(Constant.tag, "No handler in StatusUpdateEvent " + e.Message);
            }
        }

        /// <summary>
        /// Applies the changed property of the specified Device
        /// </summary>
        /// <param name="other">The other.</param>
        public void ApplyChanges(Device other)
        {
            // A device with a different Id is ignored after logging both masked SecuredId values.
            if (Id != other.Id)
            {
                Log.Error(Constant.tag, "different device:" + this.SecuredId + ", " + other.SecuredId);
                return;
            }

            // Base fields are merged first, then Status is copied unconditionally, so an UNKNOWN
            // in the other device overwrites a known status.
            base.ApplyChanges(other);

            Status = other.Status;

            // Resources are merged by URI. A match takes the other resource's changes, and a new
            // one is added along with its notification entry. Resources missing from other are
            // kept.
            foreach (var resource in other._Resources)
            {
                Resource originResource = FindResource(resource.URI, false);
                if (originResource.IsValidObject())
                {
                    originResource.ApplyChanges(resource);
                }
                else
                {
                    AddResource(resource);
                }
            }
        }

        /// <summary>
        /// Adds the resource.
        /// </summary>
        /// <param name="resource">The resource.</param>
        public void AddResource(Resource resource)
        {
            // A resource the list already contains is not added again, but its notification is
            // still considered below.
            if (!_Resources.Contains(resource))
            {
                _Resources.Add(resource);
            }

            // "NONE" means the resource contributes no notification entry.
            if (resource.Notification == "NONE")
            {
            }
            else
            {
                try
                {
                    // The notification string must match a NotificationType name exactly, case
                    // included. Any other text makes Enum.Parse throw, the empty catch absorbs it,
                    // and no entry is added.
                    NotificationType notificationType = (NotificationType)Enum.Parse(typeof(NotificationType), resource.Notification);

                    // Only the first resource seen for each NotificationType is recorded, with
                    // that resource's URI; later resources of the same type add nothing.
                    Notification notification = _Notifications.Find(x => x.Type == notificationType);
                    if (notification == null)
                    {
                        _Notifications.Add(new Notification(Id, notificationType, resource.URI));
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Builds the detail information.
        /// </summary>
        /// <param name="jsonObject">The json object.</param>
        public void BuildDetailInfo(JObject jsonObject, bool isCachedData)
        {
            try
            {
                // Each field is applied only when its key is present, so a partial JSON updates
                // only those fields. Fields are set in order, so a parse failure partway through
                // leaves earlier fields set and later ones untouched.
                if (jsonObject["Name"] != null)
                {
                    Name = jsonObject["Name"].ToString();
                }

                if (jsonObject["Nickname"] != null)
                {
                    Nickname = jsonObject["Nickname"].ToString();
                }

                if (jsonObject["DeviceType"] != null)
                {
                    DeviceType = jsonObject["DeviceType"].ToString();
                }

                if (jsonObject["Id"] != null)
                {
                    Id = jsonObject["Id"].ToString();
                }

                if (jsonObject["Score"] != null)
                {
                    // Text like "abc" throws FormatException, which is caught below. "-1" or
                    // anything above 4294967295 throws OverflowException, which is not caught
                    // here.
                    Score = uint.Parse(jsonObject["Score"].ToString());
                }

                if (jsonObject["State"] != null)
                {
                    if (isCachedData)
                    {
                        // Cached data is not trusted for state, so Status is reset to UNKNOWN
                        // whatever the stored value says.
                        Status = DeviceStatus.UNKNOWN;
                    }
                    else
                    {
                        // The State text must match a DeviceStatus name; an unknown name makes
                        // Enum.Parse throw ArgumentException, which neither catch below handles.
                        Status = (DeviceStatus)Enum.Parse(typeof(DeviceStatus), jsonObject["State"].ToString());
                    }
                }

                if (jsonObject["Color"] != null)
                {
                    string colorValue = jsonObject["Color"].ToString();
                    // The color is read as a decimal integer with the en-US culture. "16711680"
                    // becomes 16711680 and an empty string becomes 0, but hex text such as
                    // "FF0000" throws FormatException, and the Index step is then skipped.
                    CultureInfo provider = CultureInfo.CreateSpecificCulture("en-US");
                    CardColor = !string.IsNullOrEmpty(colorValue) ? Int32.Parse(colorValue, provider) : 0;
                }

                if (jsonObject["Index"] != null)
                {
                    Index = uint.Parse(jsonObject["Index"].ToString());
                    Log.Debug(Constant.tag, " -- Device [" + Name + "/" + Nickname + "/" + Index.ToString() + "]");
                }
            }
            catch (JsonException e)
            {
                Log.Info(Constant.tag, e.StackTrace);
            }
            catch (FormatException e)
            {
                Log.Info(Constant.tag, e.Message);
            }
        }

        /// <summary>
        /// Only URIs that resolve to a valid resource get the flag; unknown URIs are skipped
        /// without error.
        /// </summary>
        private void MarkIsSubscribedFlag(string[] uris, bool isSubscribed)
        {
            foreach (string uri in uris)
            {
                Resource resource = FindResource(uri, false);
                if (resource.IsValidObject())
                {
                    resource.IsSubscribed = isSubscribed;
                }
            }
        }

        /// <summary>
        /// Builds {"DeviceId":Id,"URI":[uri,...]} in the array's order; JSON errors become
        /// ClientException with the cause kept.
        /// </summary>
        private JObject CreateSubscribeRequestForm(string[] uris)
        {
            JObject subscribeRequestFrom = null;
            try
            {
                subscribeRequestFrom = new JObject();
                subscribeRequestFrom.Add("DeviceId", Id);

                JArray uriArray = new JArray();
                foreach (string uri in uris)
                {
                    uriArray.Add(uri);
                }
                subscribeRequestFrom.Add("URI", uriArray);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to CreateSubscribeRequestForm", e);
            }

            return subscribeRequestFrom;
        }

        /// <summary>
        /// Wraps the resource JSON from GetJsonObject(true) as GetPropertyValue for this DeviceId;
        /// RefreshAllValues(string) sends it.
        /// </summary>
        private JObject CreateGetValueRequestForm(Resource resource)
        {
            JObject getValueRequestForm = null;
            try
            {
                JObject resourceObject = resource.GetJsonObject(true);

                JObject requestObject = new JObject();
                requestObject.Add("Resource", resourceObject);
                requestObject.Add("DeviceId", Id);

                getValueRequestForm = new JObject();
                getValueRequestForm.Add("GetPropertyValue", requestObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make the get value request form", e);
            }

            return getValueRequestForm;
        }

        /// <summary>
        /// Same shape as the get-value form, keyed RequestPropertyValue.
        /// </summary>
        private JObject CreateRefreshRequestForm(Resource resource)
        {
            JObject refreshRequestForm = null;
            try
            {
                JObject resourceObject = resource.GetJsonObject(true);

                JObject requestObject = new JObject();
                requestObject.Add("Resource", resourceObject);
                requestObject.Add("DeviceId", Id);

                refreshRequestForm = new JObject();
                refreshRequestForm.Add("RequestPropertyValue", requestObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make the resource refresh request form", e);
            }

            return refreshRequestForm;
        }

        /// <summary>
        /// The resource JSON is produced with the named property already holding the new value,
        /// then wrapped as SetPropertyValue for this DeviceId.
        /// </summary>
        private JObject CreateSetValueRequestForm(Resource resource, string propertyName, string propertyValue)
        {
            JObject valueRequestForm = null;
            try
            {
                JObject resourceObject = resource.GetJsonObject(propertyName, propertyValue, true);

                JObject requestObject = new JObject();
                requestObject.Add("Resource", resourceObject);
                requestObject.Add("DeviceId", Id);

                valueRequestForm = new JObject();
                valueRequestForm.Add("SetPropertyValue", requestObject);
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, e.Message);
                throw new ClientException("Fail to make the set value request form", e);
            }

            return valueRequestForm;
        }

        /// <summary>
        /// Each bundle tuple becomes an object with Item1 under "key" and Item2 under "data", in
        /// array order. The condition resource JSON is built with false as the last argument,
        /// whereas the get, refresh and set-value forms pass true.
        /// </summary>
        private JObject CreateSetAppLaunchConditionRequestForm(string appid, Tuple<string,string>[] bundles, Resource resource, Condition condition)
        {
            JObject valueRequestForm = null;
            try
            {
                JArray bundleArray = new JArray();
                foreach (Tuple<string, string> key_value in bundles)
                {
                    JObject bundle = new JObject();
                    bundle.Add("key", key_value.Item1);
                    bundle.Add("data", key_value.Item2);
                    bundleArray.Add(bundle);
                }
                JObject condition_object = new JObject();
                JObject resource_object = resource.GetJsonObject(condition.property, condition.value, false);
                condition_object.Add("DeviceId", Id);
                condition_object.Add("Resource", resource_object);

                JObject requestObject = new JObject();
                requestObject.Add("AppId", appid);
                requestObject.Add("Bundle", bundleArray);
                requestObject.Add("Condition", condition_object);

                valueRequestForm = new JObject();
                valueRequestForm.Add("SetAppLaunchCondition", requestObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make the SetAppLaunchCondition request form", e);
            }

            return valueRequestForm;
        }

        /// <summary>
        /// Same condition object as the set form, without Bundle, under the key
        /// UnsetAppLaunchCondition.
        /// </summary>
        private JObject CreateUnsetAppLaunchConditionRequestForm(string appid, Resource resource, Condition condition)
        {
            JObject valueRequestForm = null;
            try
            {
                JObject condition_object = new JObject();
                JObject resource_object = resource.GetJsonObject(condition.property, condition.value, false);
                condition_object.Add("DeviceId", Id);
                condition_object.Add("Resource", resource_object);

                JObject requestObject = new JObject();
                requestObject.Add("AppId", appid);
                requestObject.Add("Condition", condition_object);

                valueRequestForm = new JObject();
                valueRequestForm.Add("UnsetAppLaunchCondition", requestObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make the UnsetAppLaunchCondition request form", e);
            }

            return valueRequestForm;
        }
        /// <summary>
        /// Identical to the unset form except for the top-level key IsConditionRegistered.
        /// </summary>
        private JObject CreateIsConditionRegisteredRequestForm(string appid, Resource resource, Condition condition)
        {
            JObject valueRequestForm = null;
            try
            {
                JObject condition_object = new JObject();
                JObject resource_object = resource.GetJsonObject(condition.property, condition.value, false);
                condition_object.Add("DeviceId", Id);
                condition_object.Add("Resource", resource_object);

                JObject requestObject = new JObject();
                requestObject.Add("AppId", appid);
                requestObject.Add("Condition", condition_object);

                valueRequestForm = new JObject();
                valueRequestForm.Add("IsConditionRegistered", requestObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make the UnsetAppLaunchCondition request form", e);
            }

            return valueRequestForm;
        }

        /// <summary>
        /// Handles a GetPropertyValue reply. The nested tokens are serialized and re-parsed to get
        /// JObjects, and the update is applied only when its DeviceId equals this device's Id;
        /// replies without that key pass silently.
        /// </summary>
        private void UpdateValue(JObject updatedJsonObject)
        {
            try
            {
                if (updatedJsonObject["GetPropertyValue"] != null)
                {
                    JObject eventValues = JObject.Parse(updatedJsonObject["GetPropertyValue"].ToString());
                    //check device id is same with me.
                    if (eventValues["DeviceId"].ToString() == Id)
                    {
                        JObject resource = JObject.Parse(eventValues["Resource"].ToString());

                        // A URI not in _Resources yields a fresh placeholder, so the parsed data
                        // goes into an object this device does not keep.
                        Resource targetResource = FindResource(resource["URI"].ToString(), false);
                        targetResource.BuildDetailInfo(resource);
                    }
                }
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to UpdateValue", e);
            }
        }

        /// <summary>
        /// Finds the resource.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public Resource FindResource(string uri, bool is_for_setvalue = false)
        {
            // Linear search that returns the first resource whose URI equals uri exactly; the
            // result is never null.
            Resource resource = _Resources.Find(x => x.URI == uri);

            if (resource == null)
            {
                // With is_for_setvalue true, the placeholder keeps the uri; otherwise it is an
                // empty Resource.
                resource = (is_for_setvalue) ? new Resource(uri) : new Resource();
            }

            return resource;
        }

        /// <summary>
        /// Refreshes all values.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <exception cref="ClientException">
        /// Failed to update values of
        /// or
        /// Failed to update values due to invalid resource URI
        /// or
        /// Failed to update values of
        /// </exception>
        public void RefreshAllValues(string uri)
        {
            try
            {
                // Builds a GetPropertyValue request, reads the JSON reply that
                // ClientService.GetValue returns through its out parameter, and applies it through
                // UpdateValue. An unknown uri still sends a request built from a placeholder.
                Resource resource = FindResource(uri, false);

                JObject requestForm = CreateGetValueRequestForm(resource);
                string updatedJson = GetUpdatedJson(requestForm.ToString());

                using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(updatedJson)))
                {
                    // The reply's root must be a JSON object for this cast to succeed.
                    UpdateValue((JObject)JObject.ReadFrom(reader));
                }
            }
            catch (JsonException je)
            {
                // JSON, null-argument and client errors are all rethrown as ClientException naming
                // the uri, with the original kept as the inner exception.
                throw new ClientException("Failed to update values of " + uri, je);
            }
            catch (ArgumentNullException e)
            {
                throw new ClientException("Failed to update values due to invalid resource URI ", e);
            }
            catch (ClientException e)
            {
                throw new ClientException("Failed to update values of " + uri, e);
            }
        }

        private string GetUpdatedJson(string requestForm)
        {
            string resultJson;
            // The service fills resultJson through the out parameter.
            ClientService.GetValue(requestForm.ToString(), out resultJson);
            return resultJson;
        }

        /// <summary>
        /// Notifies the specified URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>When there is no subscriber, return false</returns>
        public bool Notify(string uri)
        {
            // Returns false only when no property handler is registered. With handlers present it
            // returns true even when uri matches no resource; in that case nothing is raised and
            // only a debug line is logged.
            if (PropertyUpdateEvent != null)
            {
                Resource resource = FindResource(uri, false);

                if (resource.IsValidObject())
                {
                    PropertyUpdateEvent(this, new PropertyEventArgs(uri));
                }
                else
                {
                    Log.Debug(Constant.tag, uri + " has not been subscribed in this client");
                }
            }
            else
            {
                Log.Info(Constant.tag, "No handler to notify");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Notifies the specified status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>True if it has a subscriber</returns>
        public bool Notify(DeviceStatus status)
        {
            if (StatusUpdateEvent != null)
            {
                // Raises the status event with the given status; this method does not store that
                // status in Status.
                StatusUpdateEvent(this, new DeviceStatusEventArgs(status));
                return true;
            }
            else
            {
                Log.Info(Constant.tag, "No handler to notify");
                return false;
            }
        }

        private void AddValue(JObject objectJson, PropertyType type, string value)
        {
            // Scalars become typed JSON values: Boolean via bool.Parse (case-insensitive, so
            // "true" or "False"), Integer via int.Parse, and both Float and Double via
            // double.Parse with the invariant culture, so "1.5" gives 1.5 on any locale. Object
            // and every array type are parsed as JSON by OpenBuildString. Types not listed add no
            // Value key.
            switch (type)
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
                    JArray array = OpenBuildString(value);
                    objectJson.Add("Value", array);
                    break;
            }
        }

        /// <summary>
        /// Reads placeJson as one JSON array such as [1,2,3]; malformed JSON becomes a
        /// ClientException quoting the text.
        /// </summary>
        private JArray OpenBuildString(string placeJson)
        {
            JArray root = null;
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(placeJson)))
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
