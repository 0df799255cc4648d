/*
 * Keeps two global switches, allow all notifications and allow sound, cached in memory and
 * mirrored to vconf keys, and passes service registration and lookup to ServiceManager. Init must
 * run first: it loads both cached values and subscribes to key changes. After that, changes made
 * elsewhere reload the cache and raise AllowAllChanged or AllowSoundChanged. The setters write
 * vconf and the cache together. Registration from JSON validates the fields and aligns any given
 * default option with the global allow-all switch before adding the service.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.TV.System;

namespace Com.Quavilor.TV.NotificationApp.Common
{
    static class NotificationSetting
    {
        const string dbSoundAllowed = "db/notification_service/allow_sound";
        const string dbAllowAll = "db/notification_service/allow_all_notification";
        static bool alllowSound = false;
        static bool allowAll = false;

        /// <summary>
        /// The values are read before subscribing, so the cache holds the current values even if no
        /// change ever arrives. Until Init runs, both cached flags stay false.
        /// </summary>
        public static void Init()
        {
            Vconf.GetBool(dbSoundAllowed, out alllowSound);
            Vconf.GetBool(dbAllowAll, out allowAll);
            Vconf.NotifyKeyChanged(dbAllowAll, OnAllowAllNotiChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(dbSoundAllowed, OnAllowSoundChanged, IntPtr.Zero);
        }

        public static event EventHandler AllowAllChanged;
        public static event EventHandler AllowSoundChanged;

        /// <summary>
        /// The getter returns false whenever the app reports no sound support, whatever value is
        /// stored. The setter still writes the stored value in that case.
        /// </summary>
        public static bool AllowSound
        {
            get
            {
                if(!NotificationApp.Instance.SupportNotificationSound)
                {
                    return false;
                }
                return NotificationSetting.alllowSound;
            }
            set
            {
                Vconf.SetBool(dbSoundAllowed, value);
                NotificationSetting.alllowSound = value;
            }
        }

        public static bool AllowAllNotifications
        {
            get
            {
                return allowAll;
            }
            set
            {
                Vconf.SetBool(dbAllowAll, value);
                NotificationSetting.allowAll = value;
            }
        }

        /// <summary>
        /// The on/off state is stored as the string form of the bool, "True" or "False", under the
        /// service_onoff_option item.
        /// </summary>
        public static void UpdateServiceInfo(string serviceId, bool isAllowed)
        {
            NotiLogger.Info($"serviceid : {serviceId} , value {isAllowed}");
            ServiceManager.UpdateItem(serviceId, "service_onoff_option", isAllowed.ToString());
        }

        public static void UpdateServiceInfo(ServiceInfo info)
        {
            ServiceManager.UpdateService(info);
        }

        /// <summary>
        /// A null sender id returns null at once and never reaches ServiceManager.
        /// </summary>
        public static ServiceInfo GetService(String senderId)
        {
            if (senderId == null)
            {
                return null;
            }
            return ServiceManager.GetService(senderId);
        }

        public static List<ServiceInfo> GetServicesList()
        {
            return ServiceManager.GetServicesList();
        }

        /// <summary>
        /// Blank or whitespace-only input is rejected before parsing. Malformed JSON that raises
        /// JsonException is logged, and nothing is registered.
        /// </summary>
        public static void RegisterService(string json)
        {
            if (string.IsNullOrEmpty(json) || string.IsNullOrWhiteSpace(json))
            {
                NotiLogger.Error("Service Registration Failed : Param is null");
                return;
            }

            try
            {
                // The JSON is parsed twice: once as a loose tree to test whether the
                // default-option key was present at all, and once into ServiceInfo to get the
                // typed fields.
                JsonData data = JsonMapper.ToObject(json);
                ServiceInfo info = JsonMapper.ToObject<ServiceInfo>(json);

                // A service that asks for a popup must also give the popup's name, or registration
                // stops here.
                if (info.service_show_popup && string.IsNullOrEmpty(info.service_popup_name))
                {
                    NotiLogger.Error("Service Registration Failed : The field 'service_popup_name' is empty");
                    return;
                }

                if (Extensions.IsNullorEmptyOrWhiteSpace(info.service_name) ||
                    Extensions.IsNullorEmptyOrWhiteSpace(info.service_icon) ||
                    Extensions.IsNullorEmptyOrWhiteSpace(info.service_id))
                {
                    NotiLogger.Error("Service Registration Failed : Param is invalid");
                    return;
                }

                // When the key is absent, the ServiceInfo keeps its field default of true. When it
                // is present but differs from the global allow-all switch, the global value wins.
                // Example: with allow-all off and the JSON default true, the service is registered
                // with default false.
                if (!data.ContainsKey("service_default_option"))
                {
                    NotiLogger.Info("isallowed is null");
                    data["service_default_option"] = true;
                }
                else if (info.service_default_option != AllowAllNotifications)
                {
                    NotiLogger.Info($"{info.service_id} : service_default_option is changed to {!info.service_default_option} " +
                        $"since AllowAllNotifications is {AllowAllNotifications}");
                    info.service_default_option = AllowAllNotifications;
                    data["service_default_option"] = info.service_default_option;
                }
                RegisterService(info);
            }
            catch (JsonException e)
            {
                NotiLogger.Error("Service Registration Failed : Invalid Format ->" + e.Message);
            }
        }
        /// <summary>
        /// The name of each blank argument is collected before failing, so one log line names all
        /// of them; with a blank name and icon the list reads " name icon". This path goes straight
        /// to ServiceManager, without the popup check or the allow-all alignment that the JSON path
        /// applies.
        /// </summary>
        public static void RegisterService(string id, string name, string icon, bool isAllowed = true)
        {
            string emptyValue = string.Empty;
            if (String.IsNullOrWhiteSpace(id))
            {
                emptyValue += " id";
            }
            if (String.IsNullOrWhiteSpace(name))
            {
                emptyValue += " name";
            }
            if (String.IsNullOrWhiteSpace(icon))
            {
                emptyValue += " icon";
            }
            if (!String.IsNullOrEmpty(emptyValue))
            {
                NotiLogger.Error(String.Format("Service Registration failed - the argument is null or blank ({0}) ",
                    string.Join(',', new string[] { emptyValue })));
                return;
            }
            ServiceInfo service = new ServiceInfo()
            {
                service_name = name,
                service_id = id,
                service_icon = icon,
                service_default_option = isAllowed
            };
            RegisterService(service);
        }
        /// <summary>
        /// Only null or empty ids are rejected here; a whitespace-only id is passed on to
        /// ServiceManager.DeleteService.
        /// </summary>
        public static void UnregisterService(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                NotiLogger.Error(String.Format("Service Unregistration failed - the argument is null or blank ({0})",
                   "id"));
                return;
            }
            ServiceManager.DeleteService(id);
        }

        private static void RegisterService(ServiceInfo service)
        {
            ServiceManager.AddService(service);
        }

        /// <summary>
        /// Both vconf callbacks reread their key into the cache before raising the event, so
        /// handlers see the new value; the sender and args passed are null. The logged sound value
        /// goes through AllowSound, so it shows false on devices without sound support.
        /// </summary>
        private static void OnAllowSoundChanged(IntPtr node, IntPtr userData)
        {
            Vconf.GetBool(dbSoundAllowed, out alllowSound);
            NotiLogger.Info("the AllowSound value has been changed : " + AllowSound.ToString());
            AllowSoundChanged?.Invoke(null, null);
        }

        private static void OnAllowAllNotiChanged(IntPtr node, IntPtr userData)
        {
            Vconf.GetBool(dbAllowAll, out allowAll);
            NotiLogger.Info("the AllowAllNotifications value has been changed : " + AllowAllNotifications.ToString());
            AllowAllChanged?.Invoke(null, null);
        }
    }
}
