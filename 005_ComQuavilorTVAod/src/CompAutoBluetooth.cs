/*
 * Handles the "auto_bt_connection" service command by reading a JSON payload from the request's
 * "SendMessage" entry, passing it to the Bluetooth app and replying through the callback with an
 * ok or fail status. The constructor registers the command with ServiceManager and subscribes to
 * changes of the AutoConnectMobileList config string. A change to that string is forwarded as an
 * AOD setting value through a second service call. The component holds one element, which is also
 * its current element, and ServiceCommand keeps the command names and dictionary keys these paths
 * share.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.Service.CoBA.Core.Util;

using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;

using Com.Quavilor.TV.Aod;


namespace Com.Quavilor.TV.Aod
{
    public class CompAutoBluetooth : Component, IHandleService, IConfigStrListener
    {
        public const string CLASS_ID = "s/autobluetooth";

        /// <summary>
        /// Handle returned by RegisterCommand; UnregisterServiceCommand needs it and does nothing
        /// while it is still null.
        /// </summary>
        private object commandObject = null;

        public CompAutoBluetooth(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompAutoBluetooth Constructor " + CLASS_ID + "/" + instanceId);

            SetID(InstanceID);

            Elements = new Element[]
            {
                new CompAutoBluetoothElement(this),
            };

            // Elements must be filled first, because the current element is taken from index 0 of
            // that array.
            CurrentElement = Elements[0];
            RegisterServiceCommand();
            // From here on, changes to this config key arrive in OnChange.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.AutoConnectMobileList, this);
       }

        ~CompAutoBluetooth()
        {
        }

        private void RegisterServiceCommand()
        {
            commandObject = Singleton<ServiceManager>.GetInstance().RegisterCommand(ServiceCommand.AUTO_BT_CONNECTION, ServiceCommand.AUTO_BT_CONNECTION_DOXYGEN, this);
        }

        private void UnregisterServiceCommand()
        {
            if (commandObject != null)
            {
                Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandObject);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAutoBluetooth(parent, instanceId);
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Debug("Command: " + command);
            try
            {
                // Other commands are logged and dropped without calling the callback.
                if (!string.Equals(command, ServiceCommand.AUTO_BT_CONNECTION))
                {
                    FSLogger.Debug("'" + command + "' is invalid command");
                    return;
                }
                // A null or empty request also returns without any reply.
                if(values == null || values.Count == 0)
                {
                    FSLogger.Error("Wrong values!!!");
                    return;
                }

                JObject sendMessage = new JObject();
                // A missing "SendMessage" entry or text that does not parse as a JSON object leads
                // to a "fail" reply, which carries no request_id.
                if(GetSendMessage(values, ref sendMessage) == false)
                {
                    // 2. Invoke callback
                    JObject tmp = new JObject()
                    {
                        {"event", command},
                        {"stat", "fail"},
                    };
                    // The reply is written into the caller's own values dictionary under the
                    // Response key, and that same dictionary is handed back.
                    values.Add(ServiceCommand.KEY_Response, tmp.ToString());
                    callback.Invoke(values);
                    return;
                }

                // 1. call launch btapp
                this.LaunchBTApp(sendMessage.ToString());

                // 2. Invoke callback
                JObject res = new JObject()
                {
                    {"request_id", sendMessage["request_id"].ToString()},
                    {"event", command},
                    {"stat", "ok"}
                };
                // The reply repeats the payload's request_id. For example, SendMessage
                // {"request_id":"7"} gives
                // {"request_id":"7","event":"auto_bt_connection","stat":"ok"}.
                values.Add(ServiceCommand.KEY_Response, res.ToString());
                callback.Invoke(values);
                
            }
            catch (Exception e)
            {
                // Any exception above, including one from the launch or from building the reply,
                // is only logged, and the callback is not invoked.
                FSLogger.Error(e);
            }
        }

        private void LaunchBTApp(string data)
        {
            FSLogger.Error("data: " + data);
            // The Bluetooth app receives the raw payload text under "data", with "auto_connect" as
            // its command.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("cmd", "auto_connect");
            param.Add("data", data);
            AppLauncher.LaunchApp("org.tizen.btapp", param, false);
        }

        private void UpdateAodSettings(string value)
        {
            // The whole changed config string is sent unchanged under the auto_bt_connection_list
            // key, and no reply callback is given.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(ServiceCommand.AUTO_BT_CONNECTION_LIST, value);

            Singleton<ServiceManager>.GetInstance().InvokeService(ServiceCommand.SET_AOD_SETTING_VALUE, param, null);
        }

        /// <summary>
        /// Returns true only when "SendMessage" exists and JObject.Parse accepts it. On any failure
        /// jObject keeps the value the caller passed in.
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
                string res;
                // This literal matches KEY_SendMessage.
                bool ret = values.TryGetValue("SendMessage", out res);
                if (ret == false)
                {
                    FSLogger.Error("Failed TryGetValue");
                    return false;
                }

                jObject = JObject.Parse(res);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            return true;
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Only AutoConnectMobileList is handled, and any other key is ignored.
            switch (key)
            {
                case FSConfigAdapter.StrKey.AutoConnectMobileList:
                {
                    FSLogger.Info("AutoConnectMobileList: " + changedValue);
                    this.UpdateAodSettings(changedValue);
                    break;
                }
            }
        }
    }

    public class CompAutoBluetoothElement : Element
    {
        public CompAutoBluetooth ParentComp = null;

        public CompAutoBluetoothElement(Entity parent) : base(parent, null)
        {
            // The "as" cast leaves ParentComp null when the parent is not a CompAutoBluetooth.
            ParentComp = parent as CompAutoBluetooth;
        }

        public override void Update()
        {
        }
    }

    public static class ServiceCommand
    {
        public const string AUTO_BT_CONNECTION = "auto_bt_connection";
        public const string AUTO_BT_CONNECTION_LIST = "auto_bt_connection_list";
        /// <summary>
        /// This text is passed to RegisterCommand together with the command name.
        /// </summary>
        public const string AUTO_BT_CONNECTION_DOXYGEN = "key: SendMessage, value: json ";
        public const string SET_AOD_SETTING_VALUE = "set_aod_setting_value";

        public const string KEY_SendMessage = "SendMessage";
        public const string KEY_Response = "Response";
    }
}
