/*
 * Turns a JSON push message into a NotificationInfo, or into side effects such as registering or
 * deleting a service or removing notifications. ParseMessage is the entry point: it parses the
 * text with LitJson and checks which keys are present to decide whether the payload is an IoT
 * message, a service message or invalid. It then hands the payload to the matching parser. Service
 * messages are either action messages (service registration, notification deletion, tune or launch
 * actions) or display notifications with images, text, timeouts and buttons. Actions become Tizen
 * AppControl objects whose ExtraData carries the launch parameters, and every field lookup goes
 * through GetValueFromJsonData, so a missing or unreadable key is logged and skipped instead of
 * thrown.
 */
using System;
using Tizen;
using Tizen.Applications;
using LitJson;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Stateless static parser; the only shared state is the read-only payload type table, built
    /// once in the static constructor before any parse runs.
    /// </summary>
    internal class NotificationPayloadParser
    {
        /// <summary>
        /// Invalid means ParseMessage returns null; Service and IoT choose the parsing branch.
        /// </summary>
        private enum NotificationPayloadType { Invalid, Service, IoT }
        /// <summary>
        /// Indexed as [data, message type, code] by GetNotificationPayloadType.
        /// </summary>
        private static readonly NotificationPayloadType[,,] payloadTypeTable;

        static NotificationPayloadParser()
        {
            // All eight combinations of the three presence flags are filled in explicitly, so
            // every lookup hits a set entry.
            payloadTypeTable = new NotificationPayloadType[2, 2, 2];

            // Reading the indices as [data, message type, code]: a code without a message type
            // gives IoT whether or not data is present. Data with a message type gives Service
            // even when a code is also present, and every other combination is Invalid. For
            // example [1,1,1] resolves to Service, so the message type wins over the code.
            payloadTypeTable[0, 0, 0] = NotificationPayloadType.Invalid;
            payloadTypeTable[0, 0, 1] = NotificationPayloadType.IoT;
            payloadTypeTable[0, 1, 0] = NotificationPayloadType.Invalid;
            payloadTypeTable[0, 1, 1] = NotificationPayloadType.Invalid;
            payloadTypeTable[1, 0, 0] = NotificationPayloadType.Invalid;
            payloadTypeTable[1, 0, 1] = NotificationPayloadType.IoT;
            payloadTypeTable[1, 1, 0] = NotificationPayloadType.Service;
            payloadTypeTable[1, 1, 1] = NotificationPayloadType.Service;
        }

        /// <summary>
        /// Builds a ServiceInfo from a service_info object and, depending on serviceType, also
        /// changes the service database. service_id is required: without it the partly filled
        /// object is returned at once, no other field is read and the database is not touched. The
        /// default "None" matches no case in the final switch. So only calls from
        /// ParseActionMessage, which pass "service_register" or "service_delete", write to the
        /// database.
        /// </summary>
        private static ServiceInfo ParseServiceInfo(JsonData jsServiceInfo, string serviceType = "None")
        {
            ServiceInfo serviceInfo = new ServiceInfo();

            JsonData jdValue;
            if (GetValueFromJsonData(jsServiceInfo, "service_id", out jdValue))
            {
                serviceInfo.service_id = jdValue.ToString();
                ComUtil.LOGI("ServiceId:" + serviceInfo.service_id);
            }
            else
            {
                ComUtil.LOGE("service id is null");
                return serviceInfo;
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_name", out jdValue))
            {
                serviceInfo.service_name = jdValue.ToString();
                ComUtil.LOGI("ServiceName:" + serviceInfo.service_name);
            }
            else
            {
                // A missing name falls back to a fixed placeholder; a missing name SID is simply
                // left unset.
                serviceInfo.service_name = "Unknown";
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_name_sid", out jdValue))
            {
                serviceInfo.service_name_sid = jdValue.ToString();
                ComUtil.LOGI("ServiceNameSID:" + serviceInfo.service_name_sid);
            }

            string serviceIcon;
            if (GetValueFromJsonData(jsServiceInfo, "service_icon", out jdValue))
            {
                serviceIcon = jdValue.ToString();
                ComUtil.LOGI("ServiceIcon:" + serviceIcon);
                if (serviceIcon.Contains("http"))
                {
                    string imageName = serviceInfo.service_id + ParseImageName(serviceIcon);
                    serviceInfo.service_icon = DataRequester.DownloadImage(serviceIcon, imageName);
                }
                else
                {
                    serviceInfo.service_icon = serviceIcon;
                }
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_default_option", out jdValue))
            {
                serviceInfo.service_default_option = ServiceManager.StringToBoolean(jdValue.ToString());
                ComUtil.LOGI(string.Format("default option:{0}", serviceInfo.service_default_option));
            }

            if (GetValueFromJsonData(jsServiceInfo, "service_show_popup", out jdValue))
            {
                serviceInfo.service_show_popup = ServiceManager.StringToBoolean(jdValue.ToString());
                ComUtil.LOGI(string.Format("popup option:{0}", serviceInfo.service_show_popup));
            }

            // Checked after service_show_popup, so a missing popup name turns the popup off even
            // when the payload asked for it.
            if (GetValueFromJsonData(jsServiceInfo, "service_popup_name", out jdValue))
            {
                serviceInfo.service_popup_name = jdValue.ToString();
                ComUtil.LOGI("managed app name:" + serviceInfo.service_popup_name);
            }
            else
            {
                serviceInfo.service_show_popup = false;
                ComUtil.LOGI("managed app name is null");
            }

            switch (serviceType)
            {
                case "service_register":
                    ServiceController.AddServiceToDB(serviceInfo);
                    break;

                case "service_delete":
                    // Deletion needs only the service id; the other fields read above are not used
                    // for it.
                    ServiceController.DeleteServiceFromDB(serviceInfo.service_id);
                    break;
                default: break;
            }

            return serviceInfo;
        }

        /// <summary>
        /// Fills ExtraData for antenna tuning. Major, minor and source id are each optional and
        /// added only when present. The payload key tune_sourceid is stored under the ExtraData key
        /// "ServiceId".
        /// </summary>
        private static void ParseActionTuneAntenna(JsonData jsAction, AppControl appControl)
        {
            appControl.ExtraData.Add("tune_type", "antenna");

            JsonData jdValue;
            if (GetValueFromJsonData(jsAction, "tune_major", out jdValue))
            {
                string major = jdValue.ToString();
                appControl.ExtraData.Add("Major", major);
                ComUtil.LOGI("Major:" + major);
            }

            if (GetValueFromJsonData(jsAction, "tune_minor", out jdValue))
            {
                string minor = jdValue.ToString();
                appControl.ExtraData.Add("Minor", minor);
                ComUtil.LOGI("Minor:" + minor);
            }

            if (GetValueFromJsonData(jsAction, "tune_sourceid", out jdValue))
            {
                string sourceId = jdValue.ToString();
                appControl.ExtraData.Add("ServiceId", sourceId);
                ComUtil.LOGI("SourceId:" + sourceId);
            }
        }

        /// <summary>
        /// Same shape as antenna tuning, but the third field is tune_source, stored under "Source".
        /// </summary>
        private static void ParseActionTuneMBR(JsonData jsAction, AppControl appControl)
        {
            appControl.ExtraData.Add("tune_type", "mbr");

            JsonData jdValue;
            if (GetValueFromJsonData(jsAction, "tune_major", out jdValue))
            {
                string major = jdValue.ToString();
                appControl.ExtraData.Add("Major", major);
                ComUtil.LOGI("Major:" + major);
            }

            if (GetValueFromJsonData(jsAction, "tune_minor", out jdValue))
            {
                string minor = jdValue.ToString();
                appControl.ExtraData.Add("Minor", minor);
                ComUtil.LOGI("Minor:" + minor);
            }

            if (GetValueFromJsonData(jsAction, "tune_source", out jdValue))
            {
                string source = jdValue.ToString();
                appControl.ExtraData.Add("Source", source);
                ComUtil.LOGI("MBR source:" + source);
            }
        }

        /// <summary>
        /// RVU tuning carries only a channel number.
        /// </summary>
        private static void ParseActionTuneRVU(JsonData jsAction, AppControl appControl)
        {
            appControl.ExtraData.Add("tune_type", "rvu");

            JsonData jdValue;            
            if (GetValueFromJsonData(jsAction, "tune_chnum", out jdValue))
            {
                string channel = jdValue.ToString();
                appControl.ExtraData.Add("Channel", channel);
                ComUtil.LOGI("RVU channel num:" + channel);
            }
        }

        /// <summary>
        /// MVPD tuning carries only a URL.
        /// </summary>
        private static void ParseActionTuneMVPD(JsonData jsAction, AppControl appControl)
        {
            appControl.ExtraData.Add("tune_type", "mvpd");

            JsonData jdValue;
            if (GetValueFromJsonData(jsAction, "tune_url", out jdValue))
            {
                string url = jdValue.ToString();
                appControl.ExtraData.Add("URL", url);
                ComUtil.LOGI("MVPD URL:" + url);
            }
        }

        /// <summary>
        /// Requires tune_type; without it the AppControl is left untouched. Otherwise the control
        /// is aimed at this notification service app with the event key set to "Tune", and the
        /// sub-type adds its own extras. A tune_type outside the four cases still gets the
        /// application id and event key, but no tune_type extra.
        /// </summary>
        private static void ParseActionTune(JsonData jsAction, AppControl appControl)
        {
            JsonData jdValue;
            if (!GetValueFromJsonData(jsAction, "tune_type", out jdValue))
            {
                ComUtil.LOGE("tuneType is null");
                return;
            }

            appControl.ApplicationId = "com.quavilor.tv.notification-serviceapp";
            appControl.ExtraData.Add(NotificationPayloadData.EventKey, "Tune");
            ComUtil.LOGI("tuneType:" + jdValue.ToString());

            switch (jdValue.ToString())
            {
                case "antenna":
                    ParseActionTuneAntenna(jsAction, appControl);
                    break;

                case "mbr":
                    ParseActionTuneMBR(jsAction, appControl);
                    break;

                case "rvu":
                    ParseActionTuneRVU(jsAction, appControl);
                    break;

                case "mvpd":
                    ParseActionTuneMVPD(jsAction, appControl);
                    break;
            }
        }

        /// <summary>
        /// Copies each {key, value} element of the array into ExtraData as strings. An element
        /// missing either field is skipped, and because of the &amp;&amp; the value is looked up
        /// only after the key is found.
        /// </summary>
        private static void ParseActionArgs(JsonData jsArgArr, AppControl appControl)
        {
            foreach (JsonData jsArg in jsArgArr)
            {
                JsonData jdKey;
                JsonData jdValue;
                if (GetValueFromJsonData(jsArg, "key", out jdKey)
                    && GetValueFromJsonData(jsArg, "value", out jdValue))
                {
                    string key = jdKey.ToString();
                    string value = jdValue.ToString();
                    appControl.ExtraData.Add(key, value);
                    ComUtil.LOGI("key:" + key + ", value:" + value);
                }
            }
        }

        /// <summary>
        /// Needs both launch_appid and launch_params. ParseAction has already set ActionType to
        /// Launch before calling here, so a payload without launch_params yields a Launch action
        /// whose AppControl has no application id. The URI and arguments are read from inside
        /// launch_params.
        /// </summary>
        private static void ParseActionLaunch(JsonData jsAction, AppControl appControl)
        {            
            JsonData jdAppId;
            if (!GetValueFromJsonData(jsAction, "launch_appid", out jdAppId))
            {
                ComUtil.LOGI("appid is null");
                return;
            }

            JsonData jsParam;
            if (!GetValueFromJsonData(jsAction, "launch_params", out jsParam))
            {
                ComUtil.LOGI("params is null");
                return;
            }

            // Set only after both checks pass, so a rejected launch leaves ApplicationId unset.
            appControl.ApplicationId = jdAppId.ToString();
            ComUtil.LOGI("appid:" + appControl.ApplicationId);

            JsonData jdValue;
            if (GetValueFromJsonData(jsParam, "launch_uri", out jdValue))
            {
                appControl.Uri = jdValue.ToString();
                ComUtil.LOGI("Uri:" + appControl.Uri);
            }

            JsonData jsArgArr;
            if (GetValueFromJsonData(jsParam, "launch_args", out jsArgArr))
            {
                ComUtil.LOGI("arg count:" + jsArgArr.Count.ToString());
                ParseActionArgs(jsArgArr, appControl);
            }
        }

        /// <summary>
        /// Deep links are routed through this notification service app, with the store app id in
        /// ExtraData under "Appld" next to the event key "Deeplink". The optional content id and
        /// args are read directly from launch_info, unlike ParseActionLaunch, which reads them from
        /// launch_params.
        /// </summary>
        private static void ParseActionDeepLink(JsonData jsAction, AppControl appControl)
        {
            JsonData jdAppId;
            if (!GetValueFromJsonData(jsAction, "launch_store_appid", out jdAppId))
            {
                ComUtil.LOGE("appid is null");
                return;
            }

            appControl.ApplicationId = "com.quavilor.tv.notification-serviceapp";
            appControl.ExtraData.Add(NotificationPayloadData.EventKey, "Deeplink");
            appControl.ExtraData.Add("Appld", jdAppId.ToString());

            ComUtil.LOGI("appid:" + jdAppId.ToString());

            JsonData jdContentid;
            if (GetValueFromJsonData(jsAction, "launch_contentid", out jdContentid))
            {
                appControl.ExtraData.Add("ContentId", jdContentid.ToString());
                ComUtil.LOGI("content id:" + jdContentid.ToString());
            }

            JsonData jsArgArr;
            if (GetValueFromJsonData(jsAction, "launch_args", out jsArgArr))
            {
                ComUtil.LOGI("arg count:" + jsArgArr.Count.ToString());
                ParseActionArgs(jsArgArr, appControl);
            }
        }

        /// <summary>
        /// Dispatches on action_type, records the result in notiInfo.ActionType and fills
        /// appControl. The type is set only when the matching info object is found. So "tune"
        /// without tune_info, or "launch" without either app id, leaves ActionType as it was, while
        /// any other action type sets None.
        /// </summary>
        private static void ParseAction(JsonData jsAction, NotificationInfo notiInfo, AppControl appControl)
        {
            JsonData jdActionType;
            if (!GetValueFromJsonData(jsAction, "action_type", out jdActionType))
            {
                ComUtil.LOGE("action type is null");
                return;
            }

            ComUtil.LOGI("action type:" + jdActionType.ToString());

            switch (jdActionType.ToString())
            {
                case "tune":
                    JsonData jdTuneInfo;
                    if (GetValueFromJsonData(jsAction, "tune_info", out jdTuneInfo))
                    {
                        notiInfo.ActionType = NotificationPayloadData.ActionType.Tune;
                        ParseActionTune(jdTuneInfo, appControl);
                    }
                    break;

                case "launch":
                    JsonData jdLunchInfo;
                    if (GetValueFromJsonData(jsAction, "launch_info", out jdLunchInfo))
                    {
                        JsonData jdValue;
                        // launch_appid takes precedence: a launch_info carrying both ids is parsed
                        // as a plain launch, and one with neither sets nothing.
                        if (GetValueFromJsonData(jdLunchInfo, "launch_appid", out jdValue))
                        {
                            notiInfo.ActionType = NotificationPayloadData.ActionType.Launch;
                            ParseActionLaunch(jdLunchInfo, appControl);
                        }
                        else if (GetValueFromJsonData(jdLunchInfo, "launch_store_appid", out jdValue))
                        {
                            notiInfo.ActionType = NotificationPayloadData.ActionType.Deeplink;
                            ParseActionDeepLink(jdLunchInfo, appControl);
                        }
                    }
                    break;

                default:
                    notiInfo.ActionType = NotificationPayloadData.ActionType.None;
                    break;
            }
        }

        /// <summary>
        /// Creates one ButtonInfo per array element and passes each to notiInfo.SetButtonInfo in
        /// array order. ParseAction writes notiInfo.ActionType for every button with an action, so
        /// the last button whose action is recognized decides the notification's ActionType.
        /// </summary>
        public static void ParseButton(JsonData jsButtonArr, NotificationInfo notiInfo)
        {
            foreach (JsonData jsButton in jsButtonArr)
            {
                NotificationInfo.ButtonInfo buttonInfo = new NotificationInfo.ButtonInfo();

                JsonData jdValue;
                if (GetValueFromJsonData(jsButton, "text_sid", out jdValue))
                {
                    // text_sid is a resource key resolved with the current resource Culture;
                    // ResourceManager.GetString returns null for an unknown key.
                    buttonInfo.name = NotificationServiceAppTextResources.Resources.ResourceManager.GetString(jdValue.ToString(),
                            NotificationServiceAppTextResources.Resources.Culture);

                    ComUtil.LOGI("button name:" + buttonInfo.name);
                }
                else
                {
                    // A button without text_sid is labelled with the OK string.
                    buttonInfo.name = NotificationServiceAppTextResources.Resources.COM_SID_OK;
                    ComUtil.LOGE("button name is null, set default");
                }

                JsonData jdAction;
                if (GetValueFromJsonData(jsButton, "action", out jdAction))
                {
                    // Each button gets its own AppControl, and only when it has an action object.
                    buttonInfo.appControl = new AppControl();
                    ParseAction(jdAction, notiInfo, buttonInfo.appControl);
                }

                notiInfo.SetButtonInfo(buttonInfo);
            }
        }

        /// <summary>
        /// Removes notifications described by a noti_info object. With a message_id, the tag
        /// deleted is service_id + message_id when service_id is present, matching how
        /// ParseNotificationPayloadData builds Tag; service "S1" and message "42" delete "S142".
        /// Without a message_id every notification of the service is removed, and with neither
        /// field nothing is removed.
        /// </summary>
        public static void ParsNotiDeleteInfo(JsonData jsDeleteInfo)
        {
            string service_id = null;

            JsonData jdValue;
            if (GetValueFromJsonData(jsDeleteInfo, "service_id", out jdValue))
            {
                service_id = jdValue.ToString();
                ComUtil.LOGI("service id:" + service_id);
            }
            else
            {
                ComUtil.LOGE("service id is null");
            }

            if (GetValueFromJsonData(jsDeleteInfo, "message_id", out jdValue))
            {
                ComUtil.LOGI("remove notificaiton by messageId:" + jdValue.ToString());

                string messageId = jdValue.ToString();
                if (!string.IsNullOrEmpty(service_id))
                {
                    messageId = service_id + jdValue.ToString();
                }

                NotificationController.DeleteNotification(messageId);
            }
            else
            {
                if (!string.IsNullOrEmpty(service_id))
                {
                    ComUtil.LOGI("remove notificaiton by service id");
                    NotificationController.DeleteNotificationByServiceId(service_id);
                }
            }
        }

        /// <summary>
        /// Handles service messages of type "action". Register and delete go to ParseServiceInfo
        /// with the action type, so the database is updated, and noti_delete removes notifications
        /// without touching notiInfo. Tune and launch build notiInfo.Action from the whole action
        /// message, because ParseAction reads action_type, tune_info and launch_info at that level.
        /// Unknown types leave notiInfo as created.
        /// </summary>
        public static void ParseActionMessage(JsonData jsActionMessage, NotificationInfo notiInfo)
        {
            JsonData jdActionType;
            if (!GetValueFromJsonData(jsActionMessage, "action_type", out jdActionType))
            {
                ComUtil.LOGE("action type is null");
                return;
            }

            ComUtil.LOGI("action type:" + jdActionType.ToString());

            switch (jdActionType.ToString())
            {
                case "service_register":
                case "service_delete":
                    JsonData jdServiceInfo;
                    if (GetValueFromJsonData(jsActionMessage, "service_info", out jdServiceInfo))
                    {
                        notiInfo.ServiceInfo = ParseServiceInfo(jdServiceInfo, jdActionType.ToString());
                    }
                    break;

                case "noti_delete":
                    JsonData jdDeleteInfo;
                    if (GetValueFromJsonData(jsActionMessage, "noti_info", out jdDeleteInfo))
                    {
                        ParsNotiDeleteInfo(jdDeleteInfo);
                    }
                    break;

                case "tune":
                case "launch":
                    notiInfo.Action = new AppControl();
                    ParseAction(jsActionMessage, notiInfo, notiInfo.Action);
                    break;
            }
        }

        /// <summary>
        /// Fills a display notification from the notification object. The order of lookups matters:
        /// service_info is read first so its id can prefix the tag, and message_id is read before
        /// the images so the tag can prefix downloaded file names.
        /// </summary>
        public static void ParseNotificationPayloadData(JsonData jsNotiData, NotificationInfo notiInfo)
        {
            JsonData jdValue;
            if (GetValueFromJsonData(jsNotiData, "service_info", out jdValue))
            {
                // The default serviceType is passed here, so a notification never changes the
                // service database.
                notiInfo.ServiceInfo = ParseServiceInfo(jdValue);
            }

            if (GetValueFromJsonData(jsNotiData, "message_id", out jdValue))
            {
                if (notiInfo.ServiceInfo != null && !string.IsNullOrEmpty(notiInfo.ServiceInfo.service_id))
                {
                    // Service "S1" and message "42" give Tag "S142", the same form
                    // ParsNotiDeleteInfo deletes by.
                    notiInfo.Tag = notiInfo.ServiceInfo.service_id + jdValue.ToString();
                }
                else
                {
                    notiInfo.Tag = jdValue.ToString();
                }
                ComUtil.LOGI("message id:" + notiInfo.Tag);
            }

            if (GetValueFromJsonData(jsNotiData, "type", out jdValue))
            {
                notiInfo.NotiType = jdValue.ToString();
                ComUtil.LOGI("noti type:" + notiInfo.NotiType);
            }
            else
            {
                // Notifications without a type are treated as "user_requested".
                notiInfo.NotiType = "user_requested";
                ComUtil.LOGI("noti type is null, set default");
            }

            if (GetValueFromJsonData(jsNotiData, "layout_type", out jdValue))
            {
                // layout_type is only logged; nothing is stored.
                ComUtil.LOGI("layout type:" + jdValue.ToString());
            }

            if (GetValueFromJsonData(jsNotiData, "main_image", out jdValue))
            {
                string iconPath = jdValue.ToString();
                ComUtil.LOGI("icon:" + iconPath);
                // Same rule as service icons: remote images are downloaded and named with the tag
                // plus the last path segment.
                if (iconPath.Contains("http"))
                {
                    string imageName = notiInfo.Tag + ParseImageName(iconPath);
                    notiInfo.IconPath = DataRequester.DownloadImage(iconPath, imageName);
                    ComUtil.LOGI("icon path:" + notiInfo.IconPath);
                }
                else
                {
                    notiInfo.IconPath = iconPath;
                }
            }

            if (GetValueFromJsonData(jsNotiData, "large_image", out jdValue))
            {
                string thumbnail = jdValue.ToString();
                ComUtil.LOGI("thumbnail:" + thumbnail);
                if (thumbnail.Contains("http"))
                {
                    string imageName = notiInfo.Tag + ParseImageName(thumbnail);
                    notiInfo.ThumbnailPath = DataRequester.DownloadImage(thumbnail, imageName);
                    ComUtil.LOGI("thumbnail path:" + notiInfo.ThumbnailPath);
                }
                else
                {
                    notiInfo.ThumbnailPath = thumbnail;
                }
            }

            if (GetValueFromJsonData(jsNotiData, "title", out jdValue))
            {
                notiInfo.Title = jdValue.ToString();
                ComUtil.LOGI("title:" + notiInfo.Title);
            }

            if (GetValueFromJsonData(jsNotiData, "message", out jdValue))
            {
                // Content text from the root message, set by CreateDefaultNotificationInfo, takes
                // priority over this field.
                if (!notiInfo.HasContentTextFromIot)
                {
                    notiInfo.ContentText = jdValue.ToString();
                    ComUtil.LOGI("message:" + notiInfo.ContentText);
                }
                else
                {
                    ComUtil.LOGI("ignore tvnoti content text");
                }
            }

            if (GetValueFromJsonData(jsNotiData, "message_sid", out jdValue))
            {
                notiInfo.ContentTextSID = jdValue.ToString();
                ComUtil.LOGI("message SID:" + notiInfo.ContentTextSID);
            }

            if (GetValueFromJsonData(jsNotiData, "hide_timeout", out jdValue))
            {
                // The timeout must be integer text; int.Parse throws FormatException otherwise,
                // and ParseMessage catches only JsonException.
                notiInfo.HideTimeOut = int.Parse(jdValue.ToString());
                ComUtil.LOGI("hide timeout:" + notiInfo.HideTimeOut.ToString());
            }


            if (GetValueFromJsonData(jsNotiData, "delete_timeout", out jdValue))
            {
                notiInfo.DeleteTimeOut = int.Parse(jdValue.ToString());
                ComUtil.LOGI("delete timeout:" + notiInfo.DeleteTimeOut.ToString());
            }

            if (GetValueFromJsonData(jsNotiData, "buttons", out jdValue))
            {
                ComUtil.LOGI("button count:" + jdValue.Count.ToString());
                ParseButton(jdValue, notiInfo);
            }
        }

        /// <summary>
        /// Returns true unless the payload names a skip filter value that the IoT helper rejects. A
        /// null payload or one without the key passes, so filtering applies only to messages that
        /// carry the key.
        /// </summary>
        private static bool IsAllowedDevice(JsonData jsData)
        {
            JsonData jdValue;
            if (jsData == null
                || !GetValueFromJsonData(jsData, "x.com.quavilor.tv.skip_filter", out jdValue))
            {
                return true;
            }

            ComUtil.LOGI("Skip Filter:" + jdValue.ToString());
            if (!SmartThingsNotification.IsAllowedDevice(jdValue.ToString()))
            {
                ComUtil.LOGI("Skip this message");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The message code is checked first; the device filter runs only for allowed codes.
        /// </summary>
        private static bool IsAllowedIotMessage(string msgCode, JsonData jsData)
        {
            if (!SmartThingsNotification.IsAllowedCode(msgCode))
            {
                ComUtil.LOGI(msgCode + " is not allowed");
                return false;
            }

            return IsAllowedDevice(jsData);
        }

        /// <summary>
        /// Builds an IoT notification from the root message's base fields, then takes title and
        /// icon from the device data. It sets the type to "app" and adds a single button whose
        /// label resource key comes from the helper. The title falls back from the root title to
        /// "dname" and then to the helper's service name. Without device data the title may stay
        /// empty and IconPath is not set.
        /// </summary>
        private static NotificationInfo ParseIotMessage(JsonData jsMessage, JsonData jsData)
        {
            NotificationInfo notiInfo = CreateDefaultNotificationInfo(jsMessage);

            if (jsData != null)
            {
                if (string.IsNullOrEmpty(notiInfo.Title))
                {
                    JsonData jdValue;
                    if (GetValueFromJsonData(jsData, "dname", out jdValue))
                    {
                        notiInfo.Title = jdValue.ToString();
                        ComUtil.LOGI("Title:" + notiInfo.Title);
                    }
                    else
                    {
                        notiInfo.Title = SmartThingsNotification.GetServiceName();
                    }
                }

                JsonData jdDeviceType;
                if (GetValueFromJsonData(jsData, "dt", out jdDeviceType))
                {
                    ComUtil.LOGI("Device type:" + jdDeviceType.ToString());
                    notiInfo.IconPath = SmartThingsNotification.GetDeviceIconPath(jdDeviceType.ToString());
                    ComUtil.LOGI("icon path:" + notiInfo.IconPath);
                }
            }

            notiInfo.NotiType = "app";

            NotificationInfo.ButtonInfo buttonInfo = new NotificationInfo.ButtonInfo
            {
                name = NotificationServiceAppTextResources.Resources.ResourceManager.GetString(
                    SmartThingsNotification.GetButtonName(),
                    NotificationServiceAppTextResources.Resources.Culture)
            };

            notiInfo.SetButtonInfo(buttonInfo);

            ComUtil.LOGI("done.");
            return notiInfo;
        }

        /// <summary>
        /// Entry point. Returns null for a null message, malformed JSON, an invalid payload type or
        /// a message the filters reject, and a NotificationInfo otherwise. An action message such
        /// as service_delete still returns a NotificationInfo even though its work was a side
        /// effect.
        /// </summary>
        public static NotificationInfo ParseMessage(String message)
        {
            if (message == null)
            {
                ComUtil.LOGE("message is null");
                return null;
            }

            NotificationInfo notiInfo = null;
            JsonData jsRoot = null;
            try
            {
                jsRoot = JsonMapper.ToObject(message);
            }
            catch (JsonException e)
            {
                ComUtil.LOGE(e.Message);
                return null;
            }

            JsonData jsDetailData;
            // The data and code flags come from the root, while the message type is looked up
            // inside the data object or its rep, so a message type at root level does not count.
            bool hasData = GetValueFromJsonData(jsRoot, "x.com.quavilor.data", out jsDetailData);
            JsonData jdCode;
            bool hasCode = GetValueFromJsonData(jsRoot, "x.com.quavilor.code", out jdCode);

            JsonData jsData;
            // When data wraps its content in "rep", that inner object replaces it for the rest of
            // parsing; when data is absent the lookup gets null and simply fails.
            if (GetValueFromJsonData(jsDetailData, "rep", out jsData))
            {
                ComUtil.LOGI("has a 'rep'");
                jsDetailData = jsData;
            }

            JsonData jdMessageType;
            bool hasMessageType = GetValueFromJsonData(jsDetailData, "x.com.quavilor.tv.message_type", out jdMessageType);
            var payloadType = GetNotificationPayloadType(hasData, hasMessageType, hasCode);
            switch (payloadType)
            {
                case NotificationPayloadType.IoT:
                    ComUtil.LOGI("IoT notification");
                    // jdCode is non-null here, because the table yields IoT only when hasCode is
                    // true.
                    string msgCode = jdCode.ToString();
                    ComUtil.LOGI("msg code:" + msgCode);
                    if (!IsAllowedIotMessage(msgCode, jsDetailData))
                    {
                        break;
                    }

                    notiInfo = ParseIotMessage(jsRoot, jsDetailData);
                    notiInfo.ServiceInfo = SmartThingsNotification.RegisterIotService(msgCode);
                    // The tag is the service id plus the message code, so repeated messages with
                    // the same code share one tag.
                    notiInfo.Tag = notiInfo.ServiceInfo.service_id + msgCode;
                    notiInfo.AutoRemove = (notiInfo.IsIoTThingsNotification ? false : true);

                    // Remindable messages are never auto-removed and get an extra snooze button
                    // whose AppControl targets this app and carries the tag under
                    // KEY_NOTIFICATION_REMIND_REQUESTED.
                    if (SmartThingsNotification.IsRemindableIoTMessage(msgCode))
                    {
                        ComUtil.LOGI(msgCode + " is remindable notification");
                        notiInfo.IsRemindable = true;
                        notiInfo.AutoRemove = false;

                        AppControl appControl = new AppControl {
                            ApplicationId = "com.quavilor.tv.notification-serviceapp"
                        };
                        appControl.ExtraData.Add("KEY_NOTIFICATION_REMIND_REQUESTED", notiInfo.Tag);

                        notiInfo.SetButtonInfo(new NotificationInfo.ButtonInfo {
                            name = NotificationServiceAppTextResources.Resources.TV_SID_NOTI_CAFEB_TT_MIN_SNOOZE,
                            appControl = appControl
                        });
                    }

                    ComUtil.LOGI("service id:" + notiInfo.ServiceInfo.service_id);
                    ComUtil.LOGI("tag:" + notiInfo.Tag);

                    break;
                case NotificationPayloadType.Service:
                    ComUtil.LOGI("service notification");
                    // jdMessageType is non-null here, because Service requires hasMessageType.
                    ComUtil.LOGI("message type is " + jdMessageType.ToString());
                    if (!IsAllowedDevice(jsDetailData))
                    {
                        break;
                    }

                    // Base fields are read from the root before the type-specific parsing, so
                    // HasContentTextFromIot is already set when ParseNotificationPayloadData runs.
                    notiInfo = CreateDefaultNotificationInfo(jsRoot);
                    // A message type other than "action" or "notification" returns the base info
                    // with MessageType untouched.
                    if (jdMessageType.ToString() == "action")
                    {
                        JsonData jsActionMessage;
                        if (GetValueFromJsonData(jsDetailData, "x.com.quavilor.tv.action", out jsActionMessage))
                        {
                            notiInfo.MessageType = NotificationPayloadData.MessageType.Action;
                            ParseActionMessage(jsActionMessage, notiInfo);
                        }
                    }
                    else if (jdMessageType.ToString() == "notification")
                    {
                        JsonData jsNotiData;
                        if (GetValueFromJsonData(jsDetailData, "x.com.quavilor.tv.notification", out jsNotiData))
                        {
                            notiInfo.MessageType = NotificationPayloadData.MessageType.None;
                            ParseNotificationPayloadData(jsNotiData, notiInfo);
                        }
                    }

                    break;
                default:
                    ComUtil.LOGE("Invaild message");
                    break;
            }

            return notiInfo;
        }

        /// <summary>
        /// Returns true and the child only when the object is non-null and has the key. On a null
        /// object, a missing key or a JsonException it logs, sets value to null and returns false,
        /// so callers test the bool and never get a JsonException from here. Every absent optional
        /// field therefore produces an error log line.
        /// </summary>
        private static bool GetValueFromJsonData(JsonData jsData, string fieldName, out JsonData value)
        {
            try
            {
                if (jsData != null && jsData.ContainsKey(fieldName))
                {
                    value = jsData.GetValue(fieldName);
                    return true;
                }
            }
            catch (JsonException e)
            {
                ComUtil.LOGE(e.Message);
            }

            ComUtil.LOGE("field name is null: " + fieldName);

            value = null;
            return false;
        }

        private static string ParseImageName(string url)
        {
            int index = url.LastIndexOf('/') + 1;
            return url.Substring(index, url.Length - index);
        }

        /// <summary>
        /// Reads the provider id, title and content text at the root of the message.
        /// HasContentTextFromIot records that the content came from here, and
        /// ParseNotificationPayloadData checks it before overwriting.
        /// </summary>
        private static NotificationInfo CreateDefaultNotificationInfo(JsonData jsMessage)
        {
            NotificationInfo notiInfo = new NotificationInfo();

            JsonData jdValue;
            if (GetValueFromJsonData(jsMessage, "x.org.iotivity.ns.providerid", out jdValue))
            {
                notiInfo.RequestId = jdValue.ToString();
                ComUtil.LOGI("ID:" + notiInfo.RequestId);
            }
            if (GetValueFromJsonData(jsMessage, "x.org.iotivity.ns.title", out jdValue))
            {
                notiInfo.Title = jdValue.ToString();
                ComUtil.LOGI("Title:" + notiInfo.Title);
            }
            if (GetValueFromJsonData(jsMessage, "x.org.iotivity.ns.contenttext", out jdValue))
            {
                notiInfo.ContentText = jdValue.ToString();
                notiInfo.HasContentTextFromIot = true;
                ComUtil.LOGI("Content:" + notiInfo.ContentText);
            }

            return notiInfo;
        }

        /// <summary>
        /// Each flag becomes an index through ComUtil.ToInt; the table is 2 by 2 by 2, so those
        /// indices must be 0 or 1.
        /// </summary>
        private static NotificationPayloadType GetNotificationPayloadType(bool hasData, bool hasMessageType, bool hasCode)
        {
            return payloadTypeTable[ComUtil.ToInt(hasData), ComUtil.ToInt(hasMessageType), ComUtil.ToInt(hasCode)];
        }
    }
}
