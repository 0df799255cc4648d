/*
 * Handles JSON requests relayed from a mobile device through the CoBA service manager. Load
 * registers each name in commandList with ServiceManager and keeps the returned handles in
 * commandObject, index for index, so that the finalizer can unregister them. Requests then arrive
 * in OnCommand, which switches on the command name. Each branch first parses the SendMessage entry
 * of the values dictionary into a JObject. Most branches reply by adding a Response entry to that
 * dictionary and passing it to the callback. The launch-type commands send no reply and press a
 * virtual AOD key instead, while update_setting changes ambient settings and the stored AOD status
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.Network.Curl;
using Tizen.TV.Application.Window;
using Com.Quavilor.TV.Aod;
using Tizen.Tv.App.Aod.Util;

namespace Tizen.Tv.App.Aod.Manager
{
    public class CommandManager : Singleton<CommandManager>, IHandleService
    {
        /// <summary>
        /// Names registered in Load. Their order matters, because commandObject stores the handle
        /// for commandList[i] at index i. set_aod_setting_value and update_aod_loading are not in
        /// this list: this class only invokes them as outgoing services, and OnCommand has no case
        /// for them.
        /// </summary>
        private static readonly string[] commandList = {
            API_VERSION_CMD,
			TV_INFORMATION_CMD,
            UPDATE_CONTENT_APP_CMD,
            UPDATE_PORTLAND_SETTING,
            CURRENT_STATUS,
            START_MOBILE_AOD,
            GET_CONNECTION_INFO,
            UPDATE_PHOTO_INFO,
            CANCEL_PHOTO_UPDATE
        };

        private const string API_VERSION_CMD = "api_version";
        private const string TV_INFORMATION_CMD = "tv_information";
        private const string UPDATE_CONTENT_APP_CMD = "update_content_app";
        private const string UPDATE_PORTLAND_SETTING = "update_setting";
        private const string CURRENT_STATUS = "current_status";
        private const string START_MOBILE_AOD = "start_mobile_aod";
        private const string GET_CONNECTION_INFO = "get_connection_info";
        private const string UPDATE_PHOTO_INFO = "update_photo_info";
        private const string CANCEL_PHOTO_UPDATE = "cancel_photo_update";
        private const string SET_AOD_SETTING_VALUE = "set_aod_setting_value";
        private const string UPDATE_AOD_LOADING = "update_aod_loading";

        /// <summary>
        /// Values of the function field in an update_setting message, each selecting one branch in
        /// OnCommand; overlaid_info, off_timer and off_timer_time are also keys in the stored AOD
        /// status JSON.
        /// </summary>
        private const string ATTRIBUTE_OVERLAID_INFO = "overlaid_info";
        private const string ATTRIBUTE_OFF_TIMER = "off_timer";
        private const string ATTRIBUTE_OFF_TIMER_TIME = "off_timer_time";
        private const string ATTRIBUTE_AUTO_BRIGHTNESS = "auto_brightness";
        private const string ATTRIBUTE_BRIGHTNESS = "brightness";

        /// <summary>
        /// Key code sent as a single click through the virtual input device to bring up AOD for the
        /// launch-type commands.
        /// </summary>
        private const uint AOD_LAUNCH_KEY_CODE = 570;

        /// <summary>
        /// Handles returned by RegisterCommand, parallel to commandList; entries stay null until
        /// Load runs.
        /// </summary>
        private object[] commandObject = new object[commandList.Length];

        // Ingore AOD Loading Activity When SWU is running
        private const string SWU_RUNNING_VCONF = "memory/menu/support/softwareupdate/is_swu_in_monopoly_mode";

        /// <summary>
        /// Description string passed with every registration: the request JSON is expected under
        /// the SendMessage key.
        /// </summary>
        private static readonly string doxygen = "key:SendMessage, Value: json from mobile";
        /// <summary>
        /// Static, so one virtual device is shared; it stays null if the constructor fails to
        /// create it, and the launch-key step is then skipped.
        /// </summary>
        private static VirtualKey virtualInputDevice;
        private const string SEND_MESSAGE = "SendMessage";
        private const string RESPONSE = "Response";

        public CommandManager()
        {
            FSLogger.Debug();

            // A failure here is logged and swallowed, so construction still succeeds.
            try
            {
                virtualInputDevice = new VirtualKey("AodVirtualInputDevice");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Undoes Load: each non-null handle is unregistered, so this also works if Load never ran,
        /// and the shared virtual device is disposed. Exceptions are caught and logged.
        /// </summary>
        ~CommandManager()
        {
            FSLogger.Debug();

            try
            {
                if (commandObject != null && commandObject.Length > 0)
                {
                    foreach (var command in commandObject)
                    {
                        if (command != null)
                        {
                            ServiceManager.GetInstance().UnregisterCommand(command);
                        }
                    }
                }

                if (virtualInputDevice != null)
                {
                    virtualInputDevice.Dispose();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void Load()
        {
            FSLogger.Debug();
            // Running Load again registers the commands again and overwrites the stored handles.
            for (int i = 0; i < commandList.Length; i++)
            {
                commandObject[i] =
                    ServiceManager.GetInstance().RegisterCommand(commandList[i], doxygen, this);
            }
        }

        /// <summary>
        /// Dispatches one request by name. For commands that reply, values carries both the request
        /// and the reply: the Response entry is added to it and the dictionary is passed to
        /// callback. Any exception thrown inside a branch is caught at the end and logged, and then
        /// no reply is sent.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command);
            try
            {
                switch (command)
                {
                    case API_VERSION_CMD:
                        {
                            JObject sendMessage = new JObject();
                            // If SendMessage is missing or cannot be parsed, the reply is a
                            // Response of {"stat":"fail"}.
                            if (false == GetSendMessage(values, ref sendMessage))
                            {
                                JObject payload = new JObject
                                {
                                    { "stat", "fail"}
                                };
                                values.Add(RESPONSE, payload.ToString());
                                callback(values);
                                return;
                            }

                            // The reply echoes request_id from the request. Unlike the other
                            // branches, this one passes the JObject itself to callback instead of
                            // a Response entry in values.
                            JObject settingData = new JObject
                            {
                                { "version", "1.0"},
                                { "request_id", sendMessage["request_id"].ToString()}
                            };

                            callback(settingData);
                        }
                        break;

                    case TV_INFORMATION_CMD:
                        {
                            JObject sendMessage = new JObject();
                            if (false == GetSendMessage(values, ref sendMessage))
                            {
                                JObject payload = new JObject
                                {
                                    { "stat", "fail"}
                                };
                                values.Add(RESPONSE, payload.ToString());
                                callback(values);
                                return;
                            }

                            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ThisDeviceLanguage, out string language);
                            // Keeps only the part before the first dot, e.g. "en_US.UTF-8" becomes
                            // "en_US"; a value with no dot is kept whole.
                            language = language.Split('.')[0];

                            // Each CurlManager call also fills response, which the next call
                            // overwrites and which is never sent; only the second out value of
                            // each call goes into the reply.
                            CurlManager.GetCountyCode(out StringBuilder response, out StringBuilder countryCode);
                            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ModelID, out string modelId);
                            CurlManager.GetInfoLinkFirmcodeout(out response, out StringBuilder firmcode);
                            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TumUhdResolution, out int resolution);
                            CurlManager.GetSmartTVClient(out response, out StringBuilder smartTVClient);

                            const string lifeStyleType = "portland";

                            // resolution is added as a number and the other fields as strings;
                            // lifeStyleType is always portland.
                            JObject jsonData = new JObject()
                            {
                                {"stat", "ok"},
                                {"lang", language},
                                {"countrycode", countryCode.ToString()},
                                {"modelid", modelId },
                                {"firmcode", firmcode.ToString()},
                                {"resolution", resolution},
                                {"smartTVclient", smartTVClient.ToString()},
                                {"lifeStyleType", lifeStyleType}
                            };

                            values.Add(RESPONSE, jsonData.ToString());
                            callback(values);
                            return;
                        }

                    // These commands share one path: they only bring up AOD on the TV and send no
                    // reply through callback, whatever the outcome.
                    case UPDATE_CONTENT_APP_CMD:
                    case START_MOBILE_AOD:
                    case GET_CONNECTION_INFO:
                    case UPDATE_PHOTO_INFO:
                    case CANCEL_PHOTO_UPDATE:
                        {
                            JObject sendMessage = new JObject();
                            if (false == GetSendMessage(values, ref sendMessage))
                            {
                                FSLogger.Error("Failed TryGetValue");
                                // Leaves the switch without a reply when the request cannot be
                                // parsed.
                                break;
                            }

                            // AOD should not handle message while SWU is running
                            bool isSWUMonopolyRunning = false;
                            Vconf.GetBool(SWU_RUNNING_VCONF, out isSWUMonopolyRunning);
                            // While the software update holds this flag, the request is dropped
                            // before any key is sent.
                            if (isSWUMonopolyRunning)
                            {
                                FSLogger.Error("Ignore mobile request");
                                return;
                            }

                            FSLogger.Debug("sendMessage : " + sendMessage.ToString());

                            try
                            {
                                FSLogger.Error("send aod launch key");
                                if (virtualInputDevice != null)
                                {
                                    // The launch is marked for KPI logging only after the key has
                                    // been sent; if Send throws, the exception is logged and the
                                    // flow continues.
                                    virtualInputDevice.Send(AOD_LAUNCH_KEY_CODE, ActionType.SingleClick);
                                    // Launched From Mobile
                                    AodKPILogger.GetInstance().SetLaunchedByMobile(true);
                                }
                            }
                            catch (Exception e)
                            {
                                FSLogger.Exception(e);
                            }

                            // After the launch key, cancel_photo_update also calls the
                            // update_aod_loading service; the value it sends is the literal
                            // "cancle".
                            if (CANCEL_PHOTO_UPDATE == command)
                            {
                                FSLogger.Info("CANCEL_PHOTO_UPDATE case, send cancle");
                                Dictionary<string, string> loadingState = new Dictionary<string, string>
                                {
                                    {"update", "cancle" }
                                };
                                ServiceManager.GetInstance().InvokeService(UPDATE_AOD_LOADING, loadingState);
                            }
                        }
                        break;

                    case UPDATE_PORTLAND_SETTING:
                        {
                            JObject sendMessage = new JObject();
                            // Unlike api_version, a request that cannot be parsed gets no fail
                            // reply here.
                            if (false == GetSendMessage(values, ref sendMessage))
                            {
                                FSLogger.Error("Failed to get SendMessage");
                                return;
                            }

                            JObject settingData = new JObject
                            {
                                {"stat", "ok"}
                            };

                            // If the message has no function field, this throws; the outer catch
                            // logs it and nothing is replied.
                            string function = sendMessage["function"].ToString();

                            FSLogger.Debug("function : " + function);

                            Dictionary<string, string> kvData = new Dictionary<string, string>();

                            // Each recognised function updates the device setting and fills
                            // kvData, which is later sent to set_aod_setting_value. overlaid_info
                            // is only stored, with no AmbientSettingManager call.
                            if (function == ATTRIBUTE_OVERLAID_INFO)
                            {
                                string value = sendMessage["value"].ToString();
                                SetPortlandSetting(function, value);
                                kvData.Add(function, value);
                            }
                            else if (function == ATTRIBUTE_OFF_TIMER)
                            {
                                string portlandOffTimerValue = sendMessage["value"].ToString();
                                string offTimer = null, offTimerTime = null;
                                // "N" turns the timer off. Any other value is taken as the timer
                                // time: e.g. "30" stores off_timer "Y" and off_timer_time "30" and
                                // calls SetOffTimer(true, 30). A non-numeric value still stores
                                // "Y" but parses to 0.
                                if (portlandOffTimerValue == "N")
                                {
                                    offTimer = "N";
                                    offTimerTime = null;
                                    AmbientSettingManager.GetInstance().SetOffTimer(false, 0);
                                }
                                else
                                {
                                    offTimer = "Y";
                                    offTimerTime = portlandOffTimerValue;
                                    int.TryParse(offTimerTime, out int time);
                                    AmbientSettingManager.GetInstance().SetOffTimer(true, time);
                                }

                                SetPortlandSetting(ATTRIBUTE_OFF_TIMER, offTimer);
                                // When the timer is off, off_timer_time is both stored and sent as
                                // null.
                                SetPortlandSetting(ATTRIBUTE_OFF_TIMER_TIME, offTimerTime);
                                kvData.Add(ATTRIBUTE_OFF_TIMER, offTimer);
                                kvData.Add(ATTRIBUTE_OFF_TIMER_TIME, offTimerTime);
                            }
                            else if (function == ATTRIBUTE_AUTO_BRIGHTNESS)
                            {
                                string portlandAutoBrightnessValue = sendMessage["value"].ToString();
                                bool autoBrightness = false;
                                // Only "N" turns auto brightness off; any other string, including
                                // an empty one, turns it on. The raw string is what is passed on
                                // in kvData.
                                if (portlandAutoBrightnessValue == "N")
                                {
                                    autoBrightness = false;
                                }
                                else
                                {
                                    autoBrightness = true;
                                }
                                AmbientSettingManager.GetInstance().SetAutoBrightness(autoBrightness);
                                kvData.Add(function, portlandAutoBrightnessValue);
                            }
                            else if (function == ATTRIBUTE_BRIGHTNESS)
                            {
                                string portlandBrightnessValue = sendMessage["value"].ToString();
                                // A value that cannot be parsed yields 0, which is passed to
                                // SetBrightness; kvData still carries the raw string.
                                int.TryParse(portlandBrightnessValue, out int brightness);
                                FSLogger.Debug(string.Format("brightness {0}", brightness));
                                AmbientSettingManager.GetInstance().SetBrightness(brightness);
                                kvData.Add(function, portlandBrightnessValue);
                            }
                            else
                            {
                                // An unknown function is only logged: no setting changes, no
                                // service is invoked and no reply is sent.
                                FSLogger.Debug("Not handled event: " + function);
                                return;
                            }

                            ServiceManager.GetInstance().InvokeService(SET_AOD_SETTING_VALUE, kvData);

                            FSLogger.Debug("settingData: " + settingData.ToString());

                            // Send response
                            values.Add(RESPONSE, settingData.ToString());
                            // Once this point is reached, the reply is {"stat":"ok"}; it does not
                            // report the outcome of the setting calls.
                            callback(values);
                        }
                        break;

                    case CURRENT_STATUS:
                        SendCurrentStatus(values, callback);
                        break;

                    default:
                        FSLogger.Error("Unknown Command:" + command);
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Replies {"stat":"ok"} if SendMessage parses and {"stat":"fail"} otherwise; no actual
        /// status values are included.
        /// </summary>
        private void SendCurrentStatus(Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            JObject sendMessage = new JObject();
            if (false == GetSendMessage(values, ref sendMessage))
            {
                JObject payload = new JObject
                {
                    { "stat", "fail"}
                };
                values.Add(RESPONSE, payload.ToString());
                callback(values);
                return;
            }

            JObject settingData = new JObject
            {
                { "stat", "ok"}
            };
            values.Add(RESPONSE, settingData.ToString());
            callback(values);
        }

        /// <summary>
        /// Returns true only if values is non-empty, has a SendMessage entry, and that entry parses
        /// as a JSON object, which is then placed in jObject. Any exception, including a parse
        /// error or valid JSON that is not an object, is logged and reported as false, and jObject
        /// keeps the caller's empty object.
        /// </summary>
        private bool GetSendMessage(Dictionary<string, string> values, ref JObject jObject)
        {
            try
            {
                if (values == null || values.Count == 0)
                {
                    FSLogger.Error("Wrong values!!!");
                    return false;
                }

                bool ret = values.TryGetValue(SEND_MESSAGE, out string sendMessage);
                if (!ret)
                {
                    FSLogger.Error("Failed TryGetValue");
                    return false;
                }

                jObject = JObject.Parse(sendMessage);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates one key of the AOD status JSON stored in config under AODStatus. The key is
        /// added if absent and replaced otherwise. The whole JSON is written back only if the key
        /// was new or its text differed: e.g. with stored {"overlaid_info":"Y"}, the value "Y"
        /// writes nothing, while "N" writes the changed JSON.
        /// </summary>
        private void SetPortlandSetting(string function, string value)
        {
            FSLogger.Debug("Function: " + function + ", Value: " + value);

            bool changed = false;

            // Get portland setting
            JObject portlandSetting = null;
            AodUtil.GetAodStatusJson(out portlandSetting);

            if (portlandSetting[function] == null)
            {
                portlandSetting.Add(function, value);
                changed = true;
            }
            else
            {
                if (portlandSetting[function].ToString() != value)
                    changed = true;

                portlandSetting[function] = value;
            }

            if (changed)
            {
                FSLogger.Debug(string.Format("json: {0}", portlandSetting));
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AODStatus,
                    portlandSetting.ToString());
            }
        }
    }
}
