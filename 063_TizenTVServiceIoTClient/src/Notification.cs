/*
 * Describes one kind of device alert for one device and builds the JSON requests that register,
 * unregister or query an app-launch condition tied to it. RegisterApp, UnregisterApp and
 * IsRegistered each build a request from this instance's device id, type, resource URL and fixed
 * AppId field. Each logs the request and hands it to the matching ClientService call, which throws
 * ClientException on failure. The request bodies are built from the inside out: GetProperty goes
 * inside GetResoureData, which goes inside GetCondition. GetBundles is added only for the set
 * request. Equality and hashing look at the type alone.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    internal class Notification :IEquatable<Notification>, INotification
    {
        /// <summary>
        /// Guards _Type. It is assigned in the constructor before Type is set, because the Type
        /// setter locks on it and locking on a null object would throw.
        /// </summary>
        private readonly object Sync;

        NotificationType _Type = NotificationType.NONE;

        private string DeviceId = string.Empty;
        private string AppId = "com.quavilor.tv.iot-service-notification";
        private string NotificationResourceUrl = "";

        internal Notification(string deviceId, NotificationType type, string url)
        {
            // Must come first; the Type assignment two lines below already takes this lock.
            Sync = new object();

            DeviceId = deviceId;
            Type = type;
            NotificationResourceUrl = url;
        }

        ~Notification()
        {
            Log.Debug(Constant.tag, "delete Notification"+ _Type.ToString());
        }

        public NotificationType Type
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
        /// Hashing and equality use only the type, so notifications for different devices or URLs
        /// are equal when their types match. For example, MOTION for device A equals MOTION for
        /// device B.
        /// </summary>
        public override int GetHashCode()
        {
            return _Type.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Null and any non-Notification object compare unequal; otherwise the check defers to
            // the typed overload.
            if (obj == null)
                return false;

            Notification objAsToken = obj as Notification;
            if (objAsToken == null)
                return false;
            else
                return Equals(objAsToken);
        }

        public bool Equals(Notification other)
        {
            if (other == null)
                return false;
            return _Type.Equals(other._Type);
        }

        public void RegisterApp(string appId)
        {
            string jsonObject = CreateSetAppLaunchConditionRequestForm();
            Log.Info(Constant.tag, "SetAppLaunchCondition:" + jsonObject);
            ClientService.SetAppLaunchCondition(jsonObject);
        }

        public void UnregisterApp(string appId)
        {
            string jsonObject = CreateUnsetAppLaunchConditionRequestForm();
            Log.Info(Constant.tag, "UnsetAppLaunchCondition:" + jsonObject);
            ClientService.UnsetAppLaunchCondition(jsonObject);
        }

        public bool IsRegistered(string appId)
        {
            string jsonObject = CreateIsConditionRegisteredRequestForm();
            Log.Info(Constant.tag, "IsConditionRegistered:" + jsonObject);

            // The result arrives through ClientService's out parameter. A failed call throws
            // before any value is returned here.
            bool registered = false;
            ClientService.IsConditionRegistered(jsonObject, out registered);

            return registered;
        }

        /// <summary>
        /// Produces {"NotificationParam":{"AppId":…,"DeviceId":…,"Type":…}}, with the type written
        /// as its enum member name, e.g. MOTION.
        /// </summary>
        private string BuildParam(string appId)
        {
            JObject jsonBody = new JObject();
            jsonBody.Add("AppId", appId);
            jsonBody.Add("DeviceId", DeviceId);
            jsonBody.Add("Type", Type.ToString());

            JObject jsonObject = new JObject();
            jsonObject.Add("NotificationParam", jsonBody);

            return jsonObject.ToString();
        }

        /// <summary>
        /// Three key/data pairs in a fixed order: ServiceId, always VideoNotification; then Type,
        /// with the type name; then Id, with the device id.
        /// </summary>
        private JArray GetBundles()
        {
            JArray Bundles = new JArray();

            JObject data1 = new JObject();
            data1.Add("key", "ServiceId");
            data1.Add("data", "VideoNotification");
            Bundles.Add(data1);

            JObject data2 = new JObject();
            data2.Add("key", "Type");
            data2.Add("data", Type.ToString());
            Bundles.Add(data2);

            JObject data3 = new JObject();
            data3.Add("key", "Id");
            data3.Add("data", DeviceId);
            Bundles.Add(data3);

            return Bundles;
        }

        private JArray GetProperty()
        {
            JArray Properties = new JArray();

            JObject resProp = new JObject();
            resProp.Add("Attributes", "RO"); // Property attribute (read only/read write)

            // Each type fixes the property's name, value type and expected value. MOTION and SOUND
            // give a Boolean value of true, BELL gives button set to pushed, and HUMAN gives value
            // set to human. Any other type, such as NONE, matches no case, and the property
            // carries only Attributes.
            switch (Type)
            {
                case NotificationType.MOTION:
                case NotificationType.SOUND:
                    resProp.Add("Name", "value");
                    resProp.Add("Type", "Boolean");
                    resProp.Add("Value", true);
                    break;

                case NotificationType.BELL:
                    resProp.Add("Name", "button");
                    resProp.Add("Type", "String");
                    resProp.Add("Value", "pushed");
                    break;

                case NotificationType.HUMAN:
                    resProp.Add("Name", "value");
                    resProp.Add("Type", "String");
                    resProp.Add("Value", "human");
                    break;
            }

            Properties.Add(resProp);

            return Properties;
        }

        private JObject GetResoureData()
        {
            //Resource data is in JSON format.
            JObject resData = new JObject();
            resData.Add("URI", NotificationResourceUrl);
            resData.Add("Properties", GetProperty());

            return resData;
        }

        private JObject GetCondition()
        {
            // The condition combines this notification's device id with its resource description.
            // All three request forms share this same condition.
            JObject conObject = new JObject();
            conObject.Add("DeviceId", DeviceId);
            conObject.Add("Resource", GetResoureData());

            return conObject;
        }

        private string CreateSetAppLaunchConditionRequestForm()
        {
            JObject jsonObject = null;

            try
            {
                // Only this form includes the Bundle array; the unset and query forms carry just
                // AppId and Condition.
                JObject bodyObject = new JObject();
                bodyObject.Add("AppId", AppId);
                bodyObject.Add("Bundle", GetBundles());
                bodyObject.Add("Condition", GetCondition());

                jsonObject = new JObject();
                jsonObject.Add("SetAppLaunchCondition", bodyObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make the SetAppLaunchCondition request form", e);
            }

            return jsonObject.ToString();
        }

        private string CreateUnsetAppLaunchConditionRequestForm()
        {
            JObject jsonObject = null;

            try
            {
                JObject bodyObject = new JObject();
                bodyObject.Add("AppId", AppId);
                bodyObject.Add("Condition", GetCondition());

                jsonObject = new JObject();
                jsonObject.Add("UnsetAppLaunchCondition", bodyObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make the UnsetAppLaunchCondition request form", e);
            }

            return jsonObject.ToString();
        }

        private string CreateIsConditionRegisteredRequestForm()
        {
            // Same body as the unset form, wrapped under the IsConditionRegistered key instead.
            JObject jsonObject = null;

            try
            {
                JObject bodyObject = new JObject();
                bodyObject.Add("AppId", AppId);
                bodyObject.Add("Condition", GetCondition());

                jsonObject = new JObject();
                jsonObject.Add("IsConditionRegistered", bodyObject);
            }
            catch (JsonException e)
            {
                throw new ClientException("Fail to make the UnsetAppLaunchCondition request form", e);
            }

            return jsonObject.ToString();
        }
    }
}
