/*
 * Keeps a table of always-on display settings, mirrors part of it into the VCONFKEY_AOD JSON
 * config, and posts it to a server. Load registers a service command and two config listeners,
 * then calls UpdateSettingData. That call rebuilds the table from defaults plus a cached JSON file
 * (or a vconf device list) whenever its size is not SETTINGLIST_COUNT, and then learns, with
 * retries, whether the server supports ambient config. Commands edit the table and restart a timer
 * whose callback saves the cache file and posts. A parental-control value of 0 empties the table,
 * so the next access rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Com.Quavilor.TV.Aod;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;

namespace Tizen.Tv.App.Aod.Manager
{
    /// <summary>
    /// Acts as the service-command handler, the string and int config listener, and the timer
    /// handler for itself, so one instance receives commands, config changes and timer ticks.
    /// </summary>
    public class AodSettingManager : Singleton<AodSettingManager>, IHandleService, IConfigStrListener, ITimer, IConfigIntListener
    {
        /// <summary>
        /// Used both to register the command and as the only command name OnCommand accepts; any
        /// other name is logged and dropped.
        /// </summary>
        private const string SET_AOD_SETTING_VALUE = "set_aod_setting_value";
        /// <summary>
        /// Help text handed to RegisterCommand together with the command name; it is never parsed
        /// here.
        /// </summary>
        private const string doxygen = "key: overlaid_info|auto_brightness|brightness|off_timer|off_timer_time|supportUAF, value: Y/N, -10 ~ 10, 1,2,3,4 ";
        /// <summary>
        /// Appended to DB.PATH_DATA to form the cache path; the file holds currentSetting
        /// serialized as one JSON object.
        /// </summary>
        private const string aodSettingCacheFile = ".AodSettingCache";
        /// <summary>
        /// Comparing its Count with SETTINGLIST_COUNT is the readiness test: a count of 0 after a
        /// parental-control reset, or any other mismatch, makes the next update rebuild it.
        /// </summary>
        private Dictionary<string, string> currentSetting = new Dictionary<string, string>();
        /// <summary>
        /// Handle from RegisterCommand; a non-null value stops Load from registering a second time
        /// and is what UnregisterServiceCommand releases.
        /// </summary>
        private object commandObject = null;
        /// <summary>
        /// Becomes true after the first post that the server accepts, and is reset only by the
        /// parental-control handler.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Created on the first StartTimer call and reused after that.
        /// </summary>
        private CSTimer timer = null;
        /// <summary>
        /// Delay passed to GetTimer, so several commands that arrive within it end in a single save
        /// and post.
        /// </summary>
        private const int POST_DELAY_TIME = 1000;
        /// <summary>
        /// Upper bound on GetAmbientConfig calls in one UpdateAmbientConfigFromCiel run.
        /// </summary>
        private const int RETRY_COUNT_AMBIENTCONFIG = 10;


        public AodSettingManager() { }
        /// <summary>
        /// Releases both config listeners and the service command that Load registered.
        /// </summary>
        ~AodSettingManager()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.VCONFKEY_AMBIENTD_CONFIG, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.VCONFKEY_SETAPPL_PARENTAL_CONTROL_INT, this);
            UnregisterServiceCommand();
        }

        /// <summary>
        /// Registers the command and listeners before the first UpdateSettingData, so changes
        /// arriving after that point are received.
        /// </summary>
        public void Load()
        {
            FSLogger.Debug("Load");
            RegisterServiceCommand();
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.VCONFKEY_SETAPPL_PARENTAL_CONTROL_INT, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.VCONFKEY_AMBIENTD_CONFIG, this);
            UpdateSettingData();
        }
        /// <summary>
        /// Rebuilds the table only when it is not ready, but always goes on to the ambient-config
        /// step, which contacts the server only while support is still unknown.
        /// </summary>
        public void UpdateSettingData()
        {
            FSLogger.Debug(string.Format("UpdateSettingData currentSetting.Count:{0}", currentSetting.Count));
            if (currentSetting.Count != AodSettingList.SETTINGLIST_COUNT)
            {
                InitializeCurrentSetting();
            }

            UpdateAmbientConfigFromCiel();
        }
        /// <summary>
        /// If the table is not ready, the argument is ignored and a full update runs, so device
        /// info comes from the cache file or vconf. Otherwise only that key is replaced, then saved
        /// and posted immediately without the timer.
        /// </summary>
        public void UpdateSettingDataAutoAmbientDeviceInfo(string autoAmbientDeviceInfo)
        {
            FSLogger.Debug(string.Format("UpdateSettingDataAutoAmbientDeviceInfo currentSetting.Count:{0}", currentSetting.Count));
            if (currentSetting.Count != AodSettingList.SETTINGLIST_COUNT)
            {
                UpdateSettingData();
            }
            else
            {
                UpdateAutoAmbientDeviceInfo(autoAmbientDeviceInfo);
                SaveSettingDataToFile();
                PostSettingDataToCiel();
            }
        }
        /// <summary>
        /// Adds exactly ten keys, which must equal SETTINGLIST_COUNT or every update will rebuild
        /// the table. The two device-list keys start as null, and ambient_config is keyed by
        /// ServerSetting.AMBIENT_CONFIG.
        /// </summary>
        private void InitializeCurrentSettingAttribute()
        {
            currentSetting.Clear();
            currentSetting.Add(AodSettingList.overlaid_info, "N");
            currentSetting.Add(AodSettingList.auto_brightness, "Y");
            currentSetting.Add(AodSettingList.brightness, "0");
            currentSetting.Add(AodSettingList.off_timer, "Y");
            currentSetting.Add(AodSettingList.off_timer_time, "4");
            currentSetting.Add(AodSettingList.auto_ambient, "N");
            currentSetting.Add(AodSettingList.auto_ambient_device_info, null);
            currentSetting.Add(AodSettingList.auto_bt_connection_list, null);
            currentSetting.Add(AodSettingList.supportUAF, "Y");
            currentSetting.Add(ServerSetting.AMBIENT_CONFIG, "Y");
        }
        /// <summary>
        /// Reads the mobile key list from vconf; a read exception, an empty string or whitespace
        /// all become null.
        /// </summary>
        private string GetAutoAmbientDeviceInfo()
        {
            string autoAmbientDeviceInfo = null;
            try
            {
                autoAmbientDeviceInfo = Tizen.TV.System.Vconf.GetString("db/org.tizen.bleapp/added_mobile_keylist");
            }
            catch (Exception)
            {
                FSLogger.Error("VCONF_MOBILE_KEY_LIST vconf get failed");
            }
            FSLogger.Debug("autoAmbientDeviceInfo: " + autoAmbientDeviceInfo);
            // For example, "   " returns null, so the table stores null instead of blank text.
            if (string.IsNullOrEmpty(autoAmbientDeviceInfo) || string.IsNullOrWhiteSpace(autoAmbientDeviceInfo))
            {
                return null;
            }

            return autoAmbientDeviceInfo;

        }
        /// <summary>
        /// Replaces the value if the key exists and adds it otherwise, so the call works whether or
        /// not the table was filled.
        /// </summary>
        private void UpdateAutoAmbientDeviceInfo(string autoAmbientDeviceInfo)
        {
            FSLogger.Debug("autoAmbientDeviceInfo: " + autoAmbientDeviceInfo);
            if (currentSetting.ContainsKey(AodSettingList.auto_ambient_device_info))
            {
                currentSetting.Remove(AodSettingList.auto_ambient_device_info);
                currentSetting.Add(AodSettingList.auto_ambient_device_info, autoAmbientDeviceInfo);
            }
            else
            {
                currentSetting.Add(AodSettingList.auto_ambient_device_info, autoAmbientDeviceInfo);
            }

        }
        /// <summary>
        /// Defaults go in first so the cache file can only override known keys. Without a file,
        /// device info comes from vconf and a new file is written. In both cases selected keys are
        /// then mirrored into VCONFKEY_AOD.
        /// </summary>
        private void InitializeCurrentSetting()
        {
            FSLogger.Debug("InitializeCurrentSetting");

            InitializeCurrentSettingAttribute();

            if (FSFile.Exists(DB.PATH_DATA + aodSettingCacheFile))
            {
                LoadSettingDataFromFile();
            }
            else
            {
                string autoAmbientDeviceInfo = GetAutoAmbientDeviceInfo();
                UpdateAutoAmbientDeviceInfo(autoAmbientDeviceInfo);
                SaveSettingDataToFile();
            }

            SaveSettingDataForAodVconf();
        }

        private void SaveSettingDataToFile()
        {
            FSLogger.Debug("SaveSettingDataToFile");
            // Rewrites the whole file each time; null values are serialized as JSON null.
            using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + aodSettingCacheFile))
            {
                string jsonString = JsonConvert.SerializeObject(currentSetting);
                writer.WriteLine(jsonString);
            }
        }

        /// <summary>
        /// Only keys that already exist in the table take file values; unknown keys are logged and
        /// skipped. A file whose content deserializes to null leaves the defaults unchanged.
        /// </summary>
        private void LoadSettingDataFromFile()
        {
            var jsonObject = new Dictionary<string, string>();
            using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + aodSettingCacheFile))
            {
                string jsonString = reader.ReadToEnd();
                jsonObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
                if (jsonObject != null)
                {
                    foreach (var json in jsonObject)
                    {
                        if (currentSetting.ContainsKey(json.Key))
                        {
                            currentSetting[json.Key] = json.Value;
                        }
                        else
                        {
                            FSLogger.Error("Invalid key: " + json.Key + ", value: " + json.Value);
                        }
                    }
                }
            }
            FSLogger.Debug("LoadSettingDataFromFile Done");
        }

        /// <summary>
        /// Accepts only SET_AOD_SETTING_VALUE with a non-empty values map and rebuilds the table
        /// first if it is not ready. Known keys are updated and unknown keys are logged. Persisting
        /// and posting are left to the timer, and every exception is caught and logged.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command);

            try
            {
                if (!string.Equals(command, SET_AOD_SETTING_VALUE))
                {
                    FSLogger.Debug("'" + command + "' is invalid command");
                    return;
                }

                if (values == null || values.Count == 0)
                {
                    FSLogger.Error("Wrong values!!!");
                    return;
                }

                if (currentSetting.Count != AodSettingList.SETTINGLIST_COUNT)
                {
                    InitializeCurrentSetting();
                }

                foreach (var value in values)
                {
                    if (currentSetting.ContainsKey(value.Key))
                    {
                        FSLogger.Debug("Update Key: " + value.Key + ", Value: " + currentSetting[value.Key] + " -> " + value.Value);
                        // A KPI event is sent only when the old value is non-null and differs. For
                        // example, brightness "0" to "3" is logged, but auto_ambient_device_info
                        // going from null to a value is not.
                        if (currentSetting[value.Key] != null && currentSetting[value.Key] != value.Value)
                        {
                            Singleton<AodKPILogger>.GetInstance().OnChangeAodSettingData(value.Key, value.Value);
                        }
                        currentSetting[value.Key] = value.Value;
                    }
                    else
                    {
                        FSLogger.Debug("Invalid Key: " + value.Key + ", Value: " + value.Value);
                    }
                }

                // Runs only after the loop, so one command with several keys causes one delayed
                // save and post.
                StartTimer();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void RegisterServiceCommand()
        {
            if (commandObject == null)
            {
                // The help text and this instance as handler are registered under the command
                // name.
                commandObject = Singleton<ServiceManager>.GetInstance().RegisterCommand(SET_AOD_SETTING_VALUE, doxygen, this);
            }
        }

        private void UnregisterServiceCommand()
        {
            if (commandObject != null)
            {
                Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandObject);
            }
        }

        /// <summary>
        /// Key names for the settings table; SETTINGLIST_COUNT is the number of entries
        /// InitializeCurrentSettingAttribute creates, ambient_config included.
        /// </summary>
        internal class AodSettingList
        {
            public const string auto_brightness = "auto_brightness";
            public const string brightness = "brightness";
            public const string auto_ambient = "auto_ambient";
            public const string auto_ambient_device_info = "auto_ambient_device_info";

            public const string overlaid_info = "overlaid_info";
            public const string off_timer = "off_timer";
            public const string off_timer_time = "off_timer_time";
            public const string auto_bt_connection_list = "auto_bt_connection_list";
            public const string supportUAF = "supportUAF";

            public const int SETTINGLIST_COUNT = 10;

            /// <summary>
            /// These five keys are placed under the nested "attribute" object in the posted body;
            /// all other keys sit at the top level.
            /// </summary>
            public static bool IsAttributeField(string key)
            {
                if (string.Equals(key, overlaid_info) ||
                    string.Equals(key, off_timer) ||
                    string.Equals(key, off_timer_time) ||
                    string.Equals(key, auto_bt_connection_list) ||
                    string.Equals(key, supportUAF))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Posts only when the cached server support is Support; Invalid and NotSupport both return
        /// early. Because the method is async void, both try blocks catch errors so none escape to
        /// the caller.
        /// </summary>
        private async void PostSettingDataToCiel()
        {
            try
            {
                if (!IsSupportAmbientConfig())
                {
                    FSLogger.Info("Not supported ambient config, return");
                    return;
                }

                try
                {
                    JObject commandBody = new JObject();
                    JObject commandBodyAttribute = new JObject();
                    // For example, the defaults give top-level auto_brightness, brightness,
                    // auto_ambient, auto_ambient_device_info and ambient_config, plus attribute
                    // holding overlaid_info, off_timer, off_timer_time, auto_bt_connection_list
                    // and supportUAF.
                    foreach (var setting in currentSetting)
                    {
                        if (!AodSettingList.IsAttributeField(setting.Key))
                        {
                            commandBody.Add(setting.Key, setting.Value);
                        }
                        else
                        {
                            commandBodyAttribute.Add(setting.Key, setting.Value);
                        }
                    }

                    // The attribute object is added only when at least one attribute key exists in
                    // the table.
                    if (commandBodyAttribute.Count > 0)
                    {
                        commandBody.Add("attribute", commandBodyAttribute);
                    }
                    FSLogger.Error("Body: " + commandBody);
                    var ret = await Singleton<CLHttpRequestManager>.GetInstance().PostPortlandSetting(commandBody.ToString());
                    FSLogger.Error($"ret: {ret}");
                    // Only a true result sets the flag; a false result leaves it unchanged.
                    if (!initialized && ret)
                    {
                        initialized = true;
                    }
                    commandBody = null;
                    commandBodyAttribute = null;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Any non-empty ambient config value triggers UpdateSettingData; empty values and other
        /// keys are ignored.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Info(string.Format("key: {0}", key));
            FSLogger.Info("changedValue: " + changedValue);

            switch (key)
            {
                case FSConfigAdapter.StrKey.VCONFKEY_AMBIENTD_CONFIG:
                    if (!string.IsNullOrEmpty(changedValue))
                    {
                        UpdateSettingData();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Parental-control value 0 empties the table and clears initialized; the next
        /// UpdateSettingData or OnCommand reloads from the cache file because the count is then 0.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.VCONFKEY_SETAPPL_PARENTAL_CONTROL_INT:
                    if (changedValue == 0)
                    {
                        FSLogger.Debug("deinitialize aod settings");
                        initialized = false;
                        currentSetting.Clear();
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The first call creates the timer with this instance as handler. Later calls stop and
        /// restart it, so the delay is measured from the most recent command.
        /// </summary>
        private void StartTimer()
        {
            FSLogger.Debug("StartTimer");
            if (timer == null)
            {
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(POST_DELAY_TIME);
                timer.SetHandler(this);
            }
            else
            {
                timer.Stop(true);
            }
            timer.Start();
        }

        /// <summary>
        /// Saves the file before posting, so the cache holds the latest values even when the post
        /// is skipped or fails.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.Error("OnTimer");
            SaveSettingDataToFile();
            PostSettingDataToCiel();
            return false;
        }

        /// <summary>
        /// Merges overlaid_info, off_timer, off_timer_time and ambient_config into the JSON stored
        /// in VCONFKEY_AOD, keeps any other keys in it, and writes it back only when a value was
        /// added or changed.
        /// </summary>
        private void SaveSettingDataForAodVconf()
        {
            bool isModified = false;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VCONFKEY_AOD, out string portlandStatus);
            JObject json = null;
            // An empty or missing config string starts a new JSON object; non-empty text is parsed
            // as a JSON object.
            if (!string.IsNullOrEmpty(portlandStatus))
            {
                json = JObject.Parse(portlandStatus);
            }
            if (json == null)
            {
                json = new JObject();
            }

            // Once the server answer is known, the table's ambient_config follows it (Support
            // gives "Y", NotSupport gives "N"); while it is Invalid, the default or cached value
            // is kept.
            if (ServerSetting.supportCielAmbientConfig != ServerSetting.SERVER_SUPPORT.Invalid)
            {
                currentSetting[ServerSetting.AMBIENT_CONFIG] = (ServerSetting.supportCielAmbientConfig == ServerSetting.SERVER_SUPPORT.Support) ? "Y" : "N";
            }

            foreach (var setting in currentSetting)
            {
                if (setting.Key == AodSettingList.overlaid_info ||
                    setting.Key == AodSettingList.off_timer ||
                    setting.Key == AodSettingList.off_timer_time ||
                    setting.Key == ServerSetting.AMBIENT_CONFIG)
                {
                    FSLogger.Debug("setting.Key: " + setting.Key);
                    if (json[setting.Key] == null)
                    {
                        json.Add(setting.Key, currentSetting[setting.Key]);
                        isModified = true;
                        FSLogger.Debug("json add setting value: " + currentSetting[setting.Key]);

                    }
                    else
                    {
                        // Compares the stored token's text with the table value; for example, a
                        // stored off_timer_time of "4" with table value "2" sets isModified.
                        if (json[setting.Key].ToString() != currentSetting[setting.Key])
                        {
                            isModified = true;
                        }
                        json[setting.Key] = currentSetting[setting.Key];
                        FSLogger.Debug("json replace setting value: " + currentSetting[setting.Key]);
                    }
                }
            }

            // When nothing changed, the config key is not written again.
            if (isModified)
            {
                FSLogger.Debug($"json: {json}");
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.VCONFKEY_AOD, json.ToString());
            }
        }

        /// <summary>
        /// Called only after the server first reports Support; its result is only logged, and
        /// exceptions are caught.
        /// </summary>
        private async void PostTimeline()
        {
            try
            {
                var ret = await Singleton<CLHttpRequestManager>.GetInstance().PostTimeline();
                FSLogger.Info($"ret: {ret}");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// The static field is shared by all instances; Invalid means the server has not answered
        /// yet.
        /// </summary>
        public class ServerSetting
        {

            public enum SERVER_SUPPORT
            {
                Invalid,
                Support,
                NotSupport
            }
            public const string COMMAND_UPDATE_CONTENT_AMBIENT_CONFIG = "update_content_ambient_config";
            public const string AMBIENT_CONFIG = "ambient_config";

            /// <summary>
            /// Holds the same text as AMBIENT_CONFIG, so both refer to one JSON key.
            /// </summary>
            public const string support_ciel_ambient_config = "ambient_config";

            public static SERVER_SUPPORT supportCielAmbientConfig = SERVER_SUPPORT.Invalid;
        };

        /// <summary>
        /// When support is already known it only logs. Otherwise it asks the server up to
        /// RETRY_COUNT_AMBIENTCONFIG times and stops at the first answer that is not Invalid. On an
        /// answer, it stores it, writes it to VCONFKEY_AOD, and on Support posts the timeline and
        /// settings.
        /// </summary>
        private async void UpdateAmbientConfigFromCiel()
        {
            try
            {
                if (ServerSetting.supportCielAmbientConfig != ServerSetting.SERVER_SUPPORT.Invalid)
                {
                    FSLogger.Info($"already get supportCielAmbientConfig : {ServerSetting.supportCielAmbientConfig}");
                    InvokeAmbientConfig(ServerSetting.supportCielAmbientConfig);
                    return;
                }

                var ret = ServerSetting.SERVER_SUPPORT.Invalid;
                // There is no delay between attempts; for example, the answers Invalid, Invalid,
                // Support mean three calls and then the loop stops.
                for (int retryCount = RETRY_COUNT_AMBIENTCONFIG; retryCount > 0 && ret == ServerSetting.SERVER_SUPPORT.Invalid; retryCount--)
                {
                    try
                    {
                        // An exception here leaves ret as Invalid, so the loop simply tries again.
                        ret = await Singleton<CLHttpRequestManager>.GetInstance().GetAmbientConfig();
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }

                    FSLogger.Info($"ret: {ret}");
                }
                // After ten Invalid answers the static value stays Invalid, so the next
                // UpdateSettingData starts the queries again.
                if (ret == ServerSetting.SERVER_SUPPORT.Invalid)
                {
                    FSLogger.Error("SERVER_SUPPORT invalid");
                    return;
                }
                ServerSetting.supportCielAmbientConfig = ret;
                bool isSupport = ret == ServerSetting.SERVER_SUPPORT.Support;
                SaveAmbientConfigForAodVconf(ret);
                InvokeAmbientConfig(ret);

                if (isSupport)
                {
                    PostTimeline();
                    PostSettingDataToCiel();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
        /// <summary>
        /// Only logs the support value.
        /// </summary>
        private void InvokeAmbientConfig(ServerSetting.SERVER_SUPPORT support)
        {
            FSLogger.Info($"support {support}");
        }
        /// <summary>
        /// Same merge as SaveSettingDataForAodVconf, but for ambient_config only: Support writes
        /// "Y", any other value "N", and the config is written only when the key was missing or
        /// different.
        /// </summary>
        private void SaveAmbientConfigForAodVconf(ServerSetting.SERVER_SUPPORT support)
        {
            FSLogger.Info($"aod support: {support}");
            string value = (support == ServerSetting.SERVER_SUPPORT.Support) ? "Y" : "N";
            FSLogger.Info("value: " + value);
            bool isModified = false;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VCONFKEY_AOD, out string portlandStatus);
            JObject json = null;
            if (!string.IsNullOrEmpty(portlandStatus))
            {
                json = JObject.Parse(portlandStatus);
            }
            if (json == null)
            {
                json = new JObject();
            }
            if (json[ServerSetting.AMBIENT_CONFIG] == null)
            {
                json.Add(ServerSetting.AMBIENT_CONFIG, value);
                isModified = true;
            }
            else
            {
                if (json[ServerSetting.AMBIENT_CONFIG].ToString() != value)
                {
                    isModified = true;
                }
                json[ServerSetting.AMBIENT_CONFIG] = value;
            }

            if (isModified)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.VCONFKEY_AOD, json.ToString());
                FSLogger.Info($"PortlandStatus set json: {json}");
            }
        }

        /// <summary>
        /// Only Support counts as supported; Invalid, meaning not yet known, is treated as
        /// unsupported.
        /// </summary>
        private bool IsSupportAmbientConfig()
        {
            FSLogger.Info($"supportCielAmbientConfig: {ServerSetting.supportCielAmbientConfig}");
            return ServerSetting.supportCielAmbientConfig == ServerSetting.SERVER_SUPPORT.Support;
        }

        /// <summary>
        /// Reads ambient_config back from VCONFKEY_AOD; an empty config or a missing key gives
        /// false, and only the exact text "Y" gives true.
        /// </summary>
        private bool IsSupportAmbientConfigAodVconf()
        {
            string ambientConfig = null;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VCONFKEY_AOD, out string aodStatus);
            FSLogger.Debug("aodStatus: " + aodStatus);
            if (!string.IsNullOrEmpty(aodStatus))
            {
                JObject json = JObject.Parse(aodStatus);
                if (json != null && json[ServerSetting.support_ciel_ambient_config] != null)
                {
                    ambientConfig = json[ServerSetting.support_ciel_ambient_config].ToString();
                }
            }
            FSLogger.Info("support_ciel_ambient_config: " + ambientConfig);
            if (ambientConfig == null)
            {
                return false;
            }

            return ambientConfig == "Y";
        }
    }
}
