/*
 * Forwards notification requests to a "NotificationHelper" module over the shared websocket
 * connection and hands answers to caller-supplied delegates. Each request method runs init(),
 * which registers NotiCallback under "NOTICallback" once. It then stores the caller's delegate in
 * NotiCBList under the command's function name and sends the command with SendAsync and no reply
 * handler. When a message comes back, NotiCallback looks up its "req" name and passes the raw
 * "rsp" JSON to the matching delegate. The table and the flag are static and shared by every
 * caller.
 */
using System.Collections.Generic;
using Tizen;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealNotification
    {
        //Event CB
        public delegate void CallbackDelegate(JsonData InValue);

        /// <summary>
        /// Set by the first init() so NotiCallback is registered with the websocket layer only
        /// once.
        /// </summary>
        private static bool bRegistered = false;
        /// <summary>
        /// Holds one delegate per request name such as "add_noti"; a newer registration for the
        /// same name replaces the older one.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> NotiCBList = new Dictionary<string, CallbackDelegate>();
        private static void init()
        {
            if (false == bRegistered)
            {
                SealLogger.D("SealNoti - register callback!\n");
                Tizen.TV.Service.Seal.WebsocketConnection.SetCallback("NOTICallback", NotiCallback);
                bRegistered = true;
            }
        }   

        /// <summary>
        /// Passes "rsp" on unparsed as JsonData, unlike the network handler, which converts it to
        /// bool. Messages with an unknown "req" are ignored, and the returned string is always
        /// empty.
        /// </summary>
        private static string NotiCallback(JsonData RetValue)
        {
            string req = RetValue["req"].ToString();
            SealLogger.D("Seal - NotiCallback req = " + req);

            if (NotiCBList.ContainsKey(req))
            {
                NotiCBList[req](RetValue["rsp"]);
            }

            return "";
        }

        /// <summary>
        /// Public, so callers may also register a delegate for any request name directly. Only one
        /// delegate is kept per name, so if Add is called twice before an answer arrives, any
        /// answer to either call reaches only the second CbFunc.
        /// </summary>
        public static void AddEventListener(string eventType, CallbackDelegate CbFunc)
        {
			SealLogger.D("SealNoti - NotiCBList eventType = " + eventType);
			if (NotiCBList.ContainsKey(eventType))
			{
                 NotiCBList.Remove(eventType);
			}
			NotiCBList[eventType] = CbFunc;
        }

        /// <summary>
        /// Returns an empty string at once; the outcome reaches CbFunc through NotiCallback when a
        /// message with req "add_noti" arrives.
        /// </summary>
        public static string Add(string strNotification, string strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification add_noti 111 strNotification:" + strNotification);
            string ret = "";

            init();

			// The delegate is stored before SendAsync so that an answer arriving quickly still
			// finds it.
			AddEventListener("add_noti", CbFunc);

            CommandObject command = new CommandObject();
            command.SetModule("NotificationHelper");
            command.SetFunction("add_noti");

            command.AddParameters("strNotification", strNotification);
            // SendAsync gets a null handler because answers are routed by name through
            // NotiCallback rather than per call.
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealNotification Add ret = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Same flow as Add, keyed by "delete_noti".
        /// </summary>
        public static string Remove(string strNotification, string strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification delete_noti strNotification:" + strNotification);
            string ret = "";

            init();

			AddEventListener("delete_noti", CbFunc);

            CommandObject command = new CommandObject();
            command.SetModule("NotificationHelper");
            command.SetFunction("delete_noti");

            command.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealNotification Remove ret = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Same flow as Add, keyed by "update_noti".
        /// </summary>
        public static string Update(string strNotification, string strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification update_noti strNotification:" + strNotification);
            string ret = "";

            init();

			AddEventListener("update_noti", CbFunc);

            CommandObject command = new CommandObject();
            command.SetModule("NotificationHelper");
            command.SetFunction("update_noti");

            command.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealNotification Update ret = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Same flow as Add, keyed by "update_list".
        /// </summary>
        public static string UpdateList(string strNotification, string strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification UpdateList strNotification:" + strNotification);
            string ret = "";

            init();

			AddEventListener("update_list", CbFunc);

            CommandObject command = new CommandObject();
            command.SetModule("NotificationHelper");
            command.SetFunction("update_list");

            command.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealNotification UpdateList ret = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Same flow as Add, keyed by "get_noti"; the fetched data arrives only through CbFunc, not
        /// in the returned string.
        /// </summary>
        public static string Get(string strNotification, string strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification get_noti strNotification:" + strNotification);
            string ret = "";

            init();

			AddEventListener("get_noti", CbFunc);

            CommandObject command = new CommandObject();
            command.SetModule("NotificationHelper");
            command.SetFunction("get_noti");

            command.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealNotification Get ret = " + ret.ToString());
            return ret;
        }

        public static string GetIDList(string strNotification, string strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification GetIDList strNotification:" + strNotification);
            string ret = "";

            init();

			// The listener key and the function name are the same string, so an answer whose req
			// equals "get_noti_id_list" reaches this CbFunc.
			AddEventListener("get_noti_id_list", CbFunc);

            CommandObject command = new CommandObject();
            command.SetModule("NotificationHelper");
            command.SetFunction("get_noti_id_list");

            command.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealNotification GetIDList ret = " + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Same flow as Add, keyed by "show_remindMe"; the closing log line omits ret, which is
        /// empty in any case.
        /// </summary>
        public static string RemindMe(string strNotification, string strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification show_remindMe 11.6 strNotification:" + strNotification);
            string ret = "";

            init();

			AddEventListener("show_remindMe", CbFunc);

            CommandObject command = new CommandObject();
            command.SetModule("NotificationHelper");
            command.SetFunction("show_remindMe");

            command.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealNotification RemindMe ret");
            return ret;
        }
    }
}
