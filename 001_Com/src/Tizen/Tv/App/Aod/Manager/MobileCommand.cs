/*
 * Turns a mobile command into service calls and relays the service's reply back over IoT
 * notification. RequestAction adds the current app id and status, both read from the stored
 * latest-status JSON config, to the incoming JSON. It wraps the result under the SendMessage key
 * and routes it by command name, mostly to ServiceManager with SendResponse as the callback.
 * SendResponse expects a dictionary holding both the original SendMessage JSON and the service's
 * Response JSON, copies request fields into the response and sends it.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.Aod;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.Aod.Util;

namespace Tizen.Tv.App.Aod.Manager
{
    public class MobileCommand
    {
        protected const char ATTR_DELIMITER = '_';
        protected const string SEND_MESSAGE = "SendMessage";
        protected const string RESPONSE = "Response";

        /// <summary>
        /// Fixed at construction; it picks the routing branch in RequestAction and is the default
        /// service name.
        /// </summary>
        protected string Command { get; }

        internal MobileCommand(string cmd)
        {
            Command = cmd;
        }

        ~MobileCommand()
        {
        }

        internal void RequestAction(JObject data)
        {
            FSLogger.Debug("RequestAction : " + Command);
            var currentAppId = GetCurrentAppId();
            var currentStatus = GetCurrentPortlandStatus();
            // JObject.Add throws if the incoming JSON already has either key, so callers must not
            // set them.
            data.Add("current_app_id", currentAppId);
            data.Add("current_status", currentStatus);

            // The serialized request travels with the call, so SendResponse can read request,
            // request_id, app id and status back out of the callback data.
            var obj = new Dictionary<string, string>{
                {SEND_MESSAGE, data.ToString()}
            };

            switch (Command)
            {
                case "update_content_app":
                    // Index 1 is the text after the first underscore: "x_42_y" gives item_id "42".
                    // Without an underscore attr[1] throws and no service is invoked.
                    var attr = data["item_attr"].ToString().Split(ATTR_DELIMITER);
                    var item_id = attr[1];
                    var request = data["request"].ToString();
                    var subCommand = request + ":" + item_id;
                    // The plain request is invoked without a callback; only the reply to the
                    // request:item_id call reaches SendResponse.
                    Singleton< ServiceManager>.GetInstance().InvokeService(request, obj, null);
                    Singleton<ServiceManager>.GetInstance().InvokeService(subCommand, obj, SendResponse);
                    BPIFactory.GetInstance().ShowToastPopup(new ToastPopup("Command : " + Command + " / " + subCommand));
                    FSLogger.Debug("ToastPopup");
                    break;

                case "mobile_information":
                    Singleton<AodKPILogger>.GetInstance().SendMobileInfo(data);
                    break;

                case "reset_photos":
                    var album_id = data["item_id"].ToString();
                    // For item_id "7" the service name becomes "reset_photos:7".
                    var command = Command + ":" + album_id;
                    Singleton<ServiceManager>.GetInstance().InvokeService(command, obj, SendResponse);
                    break;

                default:
                    Singleton<ServiceManager>.GetInstance().InvokeService(Command, obj, SendResponse);
                    break;
            }
        }

        internal void SendResponse(object data)
        {
            try
            {
                // Any other callback type is forwarded as its string form unchanged; null fails at
                // ToString and is only logged by the catch below.
                if (!(data is Dictionary<string, string>))
                {
                    FSLogger.Error("callback data is not dictinary type!");
                    FSLogger.Debug("Response Json : " + data.ToString());
                    Singleton<IoTNotificationControl>.GetInstance().Send(data.ToString());
                    return;
                }
                var objData = data as Dictionary<string, string>;
                if (!objData.ContainsKey(SEND_MESSAGE))
                {
                    FSLogger.Error("callback data don't have SendMessage");
                    return;
                }

                if (!objData.ContainsKey(RESPONSE))
                {
                    FSLogger.Error("callback data don't have Response");
                    return;
                }

                string mobile;
                var isSuccess = objData.TryGetValue(SEND_MESSAGE, out mobile);
                if (!isSuccess)
                {
                    FSLogger.Error("Failed to get sendMessage");
                    return;
                }

                string tv;
                isSuccess = objData.TryGetValue(RESPONSE, out tv);

                if (!isSuccess)
                {
                    FSLogger.Error("Failed to get response");
                    return;
                }

                var mobileJson = JObject.Parse(mobile);
                var tvJson = JObject.Parse(tv);
                // Only request_id may be absent. A missing request, current_app_id or
                // current_status throws, the catch logs it, and nothing is sent.
                var requestId = mobileJson["request_id"]?.ToString();
                var request = mobileJson["request"].ToString();
                var currentAppId = mobileJson["current_app_id"].ToString();
                var currentStatus = mobileJson["current_status"].ToString();

                // The request's fields are written into the response JSON.
                AodUtil.UpdateJson(ref tvJson, "request_id", requestId);
                AodUtil.UpdateJson(ref tvJson, "event", request);

                // For update_content_app the app id captured before the command ran is reported as
                // previous_app_id instead of current_app_id.
                if (String.Equals(request, "update_content_app"))
                {
                    AodUtil.UpdateJson(ref tvJson, "previous_app_id", currentAppId);
                }
                else
                {
                    AodUtil.UpdateJson(ref tvJson, "current_app_id", currentAppId);
                }

                AodUtil.UpdateJson(ref tvJson, "current_status", currentStatus);

                FSLogger.Debug("Response Json : " + tvJson);
                Singleton<IoTNotificationControl>.GetInstance().Send(tvJson.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

        }

        /// <summary>
        /// Returns the text after the last '@' of lastPreviewFocus in the stored status, e.g.
        /// "a@b@c" gives "c". It returns an empty string when no status is stored, the field is
        /// missing or it has no '@'.
        /// </summary>
        private string GetCurrentAppId()
        {
            var source = "";
            var appId = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AodLatestStatus, out var aodStatus);
            FSLogger.Debug("aodStatus: " + aodStatus);
            if (!string.IsNullOrEmpty(aodStatus))
            {
                var jsonStatus = JObject.Parse(aodStatus);
                if (jsonStatus != null && jsonStatus["lastPreviewFocus"] != null)
                {
                    source = jsonStatus["lastPreviewFocus"].ToString();

                }
            }

            if (source.Contains("@"))
            {
                appId = source.Substring(source.LastIndexOf("@", StringComparison.InvariantCulture) + 1);
            }


            FSLogger.Debug("GetCurrentAppId: " + appId);

            return appId;
        }

        /// <summary>
        /// Returns the stored currentStatus value, or "off" when no status is stored or the field
        /// is missing.
        /// </summary>
        private string GetCurrentPortlandStatus()
        {
            var output = "off";

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AodLatestStatus, out var aodStatus);
            FSLogger.Debug("aodStatus: " + aodStatus);
            if (!string.IsNullOrEmpty(aodStatus))
            {
                var jsonStatus = JObject.Parse(aodStatus);
                if (jsonStatus != null && jsonStatus["currentStatus"] != null)
                {
                    output = jsonStatus["currentStatus"].ToString();

                }
            }

            FSLogger.Debug("GetCurrentPortlandStatus: " + output);
            return output;
        }
    }
}
