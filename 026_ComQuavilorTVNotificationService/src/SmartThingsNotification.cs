/*
 * Supplies the notification service with everything specific to SmartThings IoT messages: the
 * service's identity, a country-dependent name and icon, a whitelist of allowed and remindable
 * message codes, a device filter and icons for device types. All state is held in static
 * properties shared by every caller, and the lists in them are filled lazily rather than at
 * startup. IsAllowedCode triggers LoadIoTWhiteList, which picks between a server whitelist file
 * and a packaged local one by version, then fills both IoTWhiteList and IoTRemindableCodes from
 * the chosen file. IsRemindableIoTMessage only reads IoTRemindableCodes and never loads it, so
 * within this class it returns false until a whitelist load has succeeded. GetDeviceIconPath
 * builds the device icon table on first use and falls back to the SmartThings icon for unknown
 * types.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security;

using LitJson;

using Tizen.TV.UIFW.UIConfig;

using Com.Quavilor.TV.NotificationMsgProvider;

using Resource = Com.Quavilor.TV.NotificationMsgProvider.Resource;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Holds only static members, so nothing here needs an instance and all callers share the same
    /// cached lists.
    /// </summary>
    class SmartThingsNotification
    {
        /// <summary>
        /// Used as the service key when the service is written to the database in
        /// RegisterIotService.
        /// </summary>
        private const string IotServiceId = "com.quavilor.notification.iot";
        private const string IotServiceName = "SmartThings";
        /// <summary>
        /// Replaces IotServiceName when the TV country reported by system info is exactly CHI_DTV.
        /// </summary>
        private const string IotServiceNameCN = "Quavilor Connect";
        /// <summary>
        /// Returned unchanged by GetButtonName, so callers get the string key itself rather than
        /// translated text.
        /// </summary>
        private const string IotServiceButtonName = "COM_SID_CLOSE";

        /// <summary>
        /// IsAllowedDevice compares each comma-separated entry with this value after lower-casing
        /// the entry, so "TV" and "tv" both match.
        /// </summary>
        private const string IotDeviceFilter = "tv";

        /// <summary>
        /// Allowed codes that user can control devices from other app on TV
        /// </summary>
        public static HashSet<string> IoTWhiteList { get; internal set; } = null;

        /// <summary>
        /// Allowed codes that can reminded user when there is new IoT message
        /// </summary>
        public static HashSet<string> IoTRemindableCodes { get; internal set; } = null;

        /// <summary>
        /// Maps a device type string to a resource icon path; stays null until the first
        /// GetDeviceIconPath call or an explicit LoadDeviceIconList.
        /// </summary>
        public static Dictionary<string, string> DeviceIconList { get; internal set; } = null;

        public static string GetServiceId()
        {
            return IotServiceId;
        }

        public static string GetButtonName()
        {
            return IotServiceButtonName;
        }

        /// <summary>
        /// Starts from the default name and switches only on a positive country match, so any
        /// failure to read the country leaves the default name.
        /// </summary>
        public static string GetServiceName()
        {
            string serviceName = IotServiceName;

            try
            {
                // The country is read on every call and not cached, and the comparison is exact
                // and case-sensitive.
                string country = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TV_COUNTRY);
                if (!string.IsNullOrEmpty(country) && country.Equals("CHI_DTV"))
                {
                    serviceName = IotServiceNameCN;
                }
            }
            catch (ArgumentException e)
            {
                // An ArgumentException from the system info lookup is logged and swallowed, and
                // the default name is returned.
                ComUtil.LOGE(e.Message);
            }

            return serviceName;
        }

        /// <summary>
        /// get path of SmartThings icon
        /// </summary>
        /// <returns>png icon file path</returns>
        public static string GetIconFile()
        {
            // The default icon path is resolved first so that it is the result whenever the
            // country lookup fails or does not match.
            string path = ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_smartthings_acc.png");

            try
            {
                // Uses the same country test as GetServiceName, so the name and icon always come
                // from the same rule, though each call queries the country again.
                string country = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TV_COUNTRY);
                if (!string.IsNullOrEmpty(country) && country.Equals("CHI_DTV"))
                {
                    path = ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_smartthings_acc_china.png");
                }
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE(e.Message);
            }

            return path;
        }

        /// <summary>
        /// Add SmartThings service to DB
        /// </summary>
        /// <param name="msgCode">message code</param>
        public static ServiceInfo RegisterIotService(string msgCode)
        {
            // The name and icon are resolved at registration time, so the stored record reflects
            // the country reported at that moment.
            string serviceName = GetServiceName();
            string iconFile = GetIconFile();

            ComUtil.LOGI("service name:" + serviceName);
            ComUtil.LOGI("iot icon:" + iconFile);

            // The popup name is the same localized service name, and the service is stored with
            // its default option and popup both switched on.
            ServiceInfo info = new ServiceInfo
            {
                service_id = IotServiceId,
                service_icon = iconFile,
                service_name = serviceName,
                service_default_option = true,
                service_show_popup = true,
                service_popup_name = serviceName,
            };
            // The record is stored first and the same object is then returned, so the caller sees
            // exactly what was written.
            ServiceController.AddServiceToDB(info);

            return info;
        }

        /// <summary>
        /// check whitelist message code
        /// </summary>
        /// <param name="code">msgCode</param>
        public static bool IsAllowedCode(string code)
        {
            // A null set means no successful load has happened yet; a failed load leaves it null,
            // so the next call tries to load again.
            if(IoTWhiteList == null)
            {
                if (!LoadIoTWhiteList())
                {
                    ComUtil.LOGE("failed to get whitelist");
                    return false;
                }
            }

            // The null check is still needed because a load that succeeds without an
            // allowed_code_list field sets IoTWhiteList to null, so every such code is rejected.
            return IoTWhiteList != null && IoTWhiteList.Contains(code);
        }

        private static bool LoadIoTWhiteList()
        {
            // The server copy is preferred when it exists and is not older than the local copy;
            // the local path is the fallback in every branch.
            string serverWhiteListPath = Resource.Path.IoTWhiteList;
            string localWhiteListPath = Resource.Path.DefaultWhiteList;

            JsonData whiteListObj = null;

            try
            {
                // With no server file, the local file is used alone, and a read or parse failure
                // there is caught below and makes the load fail.
                if (!File.Exists(serverWhiteListPath))
                {
                    ComUtil.LOGI("Whitelist file does not exist: " + serverWhiteListPath);
                    whiteListObj = JsonMapper.ToObject(File.ReadAllText(localWhiteListPath));
                }
                else
                {
                    // Both files are read and parsed before either is chosen, so a failure to read
                    // or parse either one fails the whole load even if the other is valid.
                    JsonData serverWhiteListObj = JsonMapper.ToObject(File.ReadAllText(serverWhiteListPath));
                    JsonData localWhiteListObj = JsonMapper.ToObject(File.ReadAllText(localWhiteListPath));
                    whiteListObj = serverWhiteListObj;

                    // The versions are compared only when both files declare one; if either lacks
                    // it, the local file is used.
                    if (serverWhiteListObj.ContainsKey("version") && localWhiteListObj.ContainsKey("version"))
                    {
                        ComUtil.LOGI(string.Format("server version:{0}", serverWhiteListObj["version"]));
                        ComUtil.LOGI(string.Format("local version:{0}", localWhiteListObj["version"]));

                        // check version if version is available
                        int serverVersion;
                        // TryParse leaves the value at 0 when the text is not an integer, so a
                        // file with an unparsable version counts as version 0 in the comparison.
                        int.TryParse(serverWhiteListObj["version"]?.ToString(), out serverVersion);
                        int localVersion;
                        int.TryParse(localWhiteListObj["version"]?.ToString(), out localVersion);

                        // The local file wins only when strictly newer: with server 5 and local 3,
                        // or with both at 4, the server file is used; with server "abc" (0) and
                        // local 3, the local file is used.
                        if (localVersion > serverVersion)
                        {
                            whiteListObj = localWhiteListObj;
                            ComUtil.LOGI("use local white list " + localWhiteListPath);
                        }
                        else
                        {
                            ComUtil.LOGI("use server white list " + serverWhiteListPath);
                        }
                    }
                    else
                    {
                        whiteListObj = localWhiteListObj;
                        ComUtil.LOGI("use local white list " + localWhiteListPath);
                    }
                }

                // The chosen file must still carry a version: if the server file lacked one, the
                // local file was chosen, and it fails here when it has none either.
                if (!whiteListObj.ContainsKey("version"))
                {
                    ComUtil.LOGE("whitelist have no version");
                    return false;
                }
            }
            catch (ArgumentException ae)
            {
                ComUtil.LOGE(ae.Message);
                return false;
            }
            catch (IOException ioe)
            {
                ComUtil.LOGE(ioe.Message);
                return false;
            }
            catch (UnauthorizedAccessException uae)
            {
                ComUtil.LOGE(uae.Message);
                return false;
            }
            catch (NotSupportedException ne)
            {
                ComUtil.LOGE(ne.Message);
                return false;
            }
            catch (SecurityException se)
            {
                ComUtil.LOGE(se.Message);
                return false;
            }
            catch (JsonException e)
            {
                ComUtil.LOGE(e.Message);
                return false;
            }

            // Reached only after a successful read, so the selected object is non-null and has a
            // version key here.
            ComUtil.LOGI(string.Format("version:{0}", whiteListObj["version"]));

            // Both sets come from the same chosen file, and either is set to null when its field
            // is missing, without failing the load.
            IoTWhiteList = ParseWhiteList(whiteListObj, "allowed_code_list");
            IoTRemindableCodes = ParseWhiteList(whiteListObj, "remindable_code_list");

            return true;
        }

        /// <summary>
        /// check whitelist device
        /// </summary>
        /// <param name="code">device</param>
        public static bool IsAllowedDevice(string code)
        {
            // check empty or not
            if (!string.IsNullOrEmpty(code))
            {
                // split the string by comma
                string[] deviceList = code.Split(",");
                // Entries are split on commas and not trimmed, so "light, tv" yields " tv", which
                // does not match the filter.
                foreach (string device in deviceList)
                {
                    // check skip device
                    ComUtil.LOGI("skip device: " + device);
                    // One matching entry rejects the whole list: "light,TV" lower-cases "TV" to
                    // "tv" and returns false.
                    if (device.ToLower() == IotDeviceFilter)
                    {
                        // allowed device matches one of skip device
                        // skip event
                        return false;
                    }
                }
            }

            // A null or empty list, or one with no "tv" entry, is allowed.
            return true;
        }

        /// <summary>
        /// Get device type icon file
        /// icon file
        /// </summary>
        /// <param name="deviceType">deviceType</param>
        public static string GetDeviceIconPath(string deviceType)
        {
            // The service icon, chosen by country, is the fallback for any device type that has no
            // mapped icon.
            string deviceIconFile = GetIconFile();

            // load the icon list once and reuse it
            if (DeviceIconList == null)
            {
                // The table is built only on the first call, and later calls reuse the same
                // dictionary.
                LoadDeviceIconList();
            }

            try
            {
                // A null deviceType makes ContainsKey throw ArgumentException, which is caught
                // below, so null returns the fallback icon.
                if (DeviceIconList.ContainsKey(deviceType))
                {
                    deviceIconFile = DeviceIconList[deviceType];
                }
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE(e.Message);
            }

            return deviceIconFile;
        }

        /// <summary>
        /// Check the message able to be reminded
        /// </summary>
        /// <param name="msgCode">msg code</param>
        public static bool IsRemindableIoTMessage(string msgCode)
        {
            // Missing and empty sets are treated the same, and both return false without trying to
            // load the whitelist.
            if ((IoTRemindableCodes == null) || (IoTRemindableCodes.Count == 0))
            {
                ComUtil.LOGI("remindable code not found");
                return false;
            }

            // Matching is exact and case-sensitive, as HashSet uses the default string comparer.
            return IoTRemindableCodes.Contains(msgCode);
        }

        /// <summary>
        /// Turns a JSON array field into a set of strings; returns null when the object or field is
        /// missing, which the callers treat as "no codes".
        /// </summary>
        private static HashSet<string> ParseWhiteList(JsonData whiteList, string fieldName)
        {
            if (whiteList == null || !whiteList.ContainsKey(fieldName))
            {
                ComUtil.LOGE("Failed to parse WhiteList with (" + fieldName + ")");
                return null;
            }

            ComUtil.LOGI("- " + fieldName);

            HashSet<string> codeList = new HashSet<string>();
            // Each element is turned into text with ToString, and repeated codes collapse into one
            // entry of the set.
            foreach (object code in (IEnumerable)whiteList[fieldName])
            {
                codeList.Add(code.ToString());
            }

            return codeList;
        }

        /// <summary>
        /// Replaces the whole table in one assignment; because the collection initializer adds each
        /// pair with Add, every device type key in it must be distinct.
        /// </summary>
        internal static void LoadDeviceIconList()
        {
            // Paths are resolved when the table is built, and several device types share one icon
            // file, such as both microwave types and both steam closet types.
            DeviceIconList = new Dictionary<string, string>
            {
                { SmartThingsDeviceType.DEVICE_TYPE_ACTIVE_SPEAKER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_speaker.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_AIR_CONDITIONER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_floor_ac.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_AIR_PURIFIER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_purifier.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_AIR_QUALITY_MONITOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_air_quality_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_BD_PLAYER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_bd.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_CAMERA, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_camera.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_COMPUTER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_pc.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_CONTACT_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_open_close_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_DESKTOP_PC, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_pc.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_DISHWASHER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_dishwasher.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_DRYER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_dryer.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_GAME_CONSOLE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_game_control.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_GARAGE_DOOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_garage_doors.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_LIGHT, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_light_bulbs.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_MICRO_OVEN, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_microwave_oven.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_MICROWAVE_OVEN, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_microwave_oven.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_NETWORK_SPEAKER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_soundbar.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_OVEN, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_oven.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_PRINTER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_printer.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_RANGE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_range.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_REFRIGERATOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_refrigerator.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ROBOT_CLEANER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_robot_vaccum.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_SMART_LOCK, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_lock.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_SMARTPLUG, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_outlets.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_SMOKE_DETECTOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_smoke_detector_alarm.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_STEAM_CLOSET, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_steam_closet.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_SWITCH, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_dimmer_and_switchs.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_THERMOSTAT, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_thermostat.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_TV, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_tv.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_WASHER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_washer.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_WIRELESS_ROUTER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_wifi_hub.svg") },

                { SmartThingsDeviceType.DEVICE_TYPE_ST_AIR_QUALITY_MONITOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_air_quality_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_BLU_RAY_PLAYER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_bd.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_CONTACT_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_open_close_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_DOORBELL, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_door_bell.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_GAS_VALVE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_valves.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_HEALTH_TRACKER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_health_tracker.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_IRRIGATION, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_irrigation.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_MOBILE_PRESENCE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_phone.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_MOISTURE_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_moisture_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_MOTION_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_motion_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_MULTIFUNCTION_SENSOR, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_multipurpose_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_NETWORK_AUDIO, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_speaker.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_REMOTE_CONTROLLER, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_remote_and_buttons.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_SENSOR_PRESENCE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_presence_sensor.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_SENSOR_SMOKE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_smoke_detector_alarm.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_SMARTTHING_HUB, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_hub.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_STEAM_CLOSET, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_steam_closet.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_VENT, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_vent.svg") },
                { SmartThingsDeviceType.DEVICE_TYPE_ST_VOICE_ASSISTANCE, ResourceUtility.GetResourcePath(Resource.Path.PACKAGE_ID, "st_ic_device_voice_assistance.svg") }
            };
        }
    }
}
