/*
 * Static client for the app service addressed as module "Was" over a shared WebSocket connection,
 * plus a dispatcher for the events that service pushes back. Each command method follows the same
 * path: call init, build a CommandObject with module "Was", a function name and named parameters,
 * send it with WebsocketConnection.SendSync, log the reply string, then return it raw, parsed to
 * an int with CommonFunc.ParseToInt, or parsed to JSON with "-1" mapped to null. Two static fields
 * hold shared state: bRegistered, which makes init register WasCallback with the connection once,
 * and WasCBList, which maps event-type text to listener delegates. The add and remove listener
 * methods never call init, so pushed events reach listeners only after at least one command method
 * has run.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Holds the numeric codes used in requests and events, the listener registry, and one static
    /// wrapper per remote function; nothing here is per-instance.
    /// </summary>
    public class SealWas
    {
        // Event Type
        public const int WAS_EVENT_INSTALL_START = 100; // package.installProgressChanged event
        public const int WAS_EVENT_DOWNLOAD_PROGRESS = 101; // package.observeInstallProgress event
        public const int WAS_EVENT_DOWNLOAD_SUCCESS = 102; // package.successCallback event
        public const int WAS_EVENT_DOWNLOAD_FAILED = 103; // package.failCallback event
        public const int WAS_EVENT_DOWNLOAD_CANCELED = 104; // package.cancel
        public const int WAS_EVENT_INSTALL_PLUGIN = 105; // plugin install start
        public const int WAS_EVENT_DOWNLOAD_PLUGIN_FAILED = 106; // plugin download fail.
        public const int WAS_EVENT_INSTALL_PLUGIN_SUCCESS = 107; // plugin install success
        public const int WAS_EVENT_INSTALL_PLUGIN_FAILED = 108; // plugin install fail
        public const int WAS_EVENT_INSTALL_PROGRESS = 109; // package.installProgressChanged event
        public const int WAS_EVENT_INSTALL_SUCCESS = 110; // package.package.installSuccessCallback event
        public const int WAS_EVENT_INSTALL_FALIED = 111; // package.package.installFailCallback event
        public const string WAS_EVENT_INSTALL_NOTIFY_CB = "NotifySelfCB"; // install Notify Callback
        public const int WAS_EVENT_UNINSTALL_START = 120; // package.observeInstallProgress event
        public const int WAS_EVENT_UNINSTALL_PROGRESS = 121; // package.observeInstallProgress event
        public const int WAS_EVENT_UNINSTALL_SUCCESS = 122; // package.successCallback event
        public const int WAS_EVENT_UNINSTALL_FAILED = 123; // package.failCallback event
        public const int WAS_EVENT_INSTALL_CANCELED_SUCCESS = 130; // long term install canceled event
        public const int WAS_EVENT_INSTALL_CANCELED_FAILED = 131; // long term install canceled failed event
        
        /// <summary>
        /// Codes 140 to 144 cover the states of a batch uninstall that MultiUninstallApps starts
        /// and CancelMultiUninstallApps stops.
        /// </summary>
        public const int WAS_EVENT_MULTI_UNINSTALL_START = 140; // multi uninstall start
        public const int WAS_EVENT_MULTI_UNINSTALL_PROGRESS = 141; // multi uninstall progress
        public const int WAS_EVENT_MULTI_UNINSTALL_CANCELED = 142; // multi uninstall canceled
        public const int WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 143; // multi uninstall complete
        public const int WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE = 144; // canceling multi uninstall processes is complete

        public const int WAS_EVENT_APP_SYNC_COMPLETED = 200; // App Sync success(nothing to do)
        public const int WAS_EVENT_APP_SYNC_UNINSTALL_COMPLETED = 201; // App Sync uninstall success
        public const int WAS_EVENT_APP_SYNC_INSTALL_COMPLETED = 202; // App Sync install success
        public const int WAS_EVENT_APP_SYNC_FAILED = 203; // App Sync fail
        /// <summary>
        /// WasCallback matches listeners by the event type as text, so listeners for these two
        /// events register under "2000" and "2001".
        /// </summary>
        public const int WAS_EVENT_APP_LIST_UPDATE = 2000;
        public const int WAS_EVENT_APP_LIST_SYNC = 2001;

        /// <summary>
        /// WasCallback handles these the same way as the other event codes, keyed by their text
        /// "300" and "301".
        /// </summary>
        public const int WAS_EVENT_RM_RESTORE_SUCCESS = 300;
        public const int WAS_EVENT_RM_RESTORE_FAILED = 301;

        public const int WAS_EVENT_APP_AUTO_UPDATE_COMPLETE = 400; // Auto update successs(nothing to do)

        /// <summary>
        /// The launch, terminate and resume codes 900 to 907 come in pairs of outcome and failure,
        /// except the launch start, launched and showed steps.
        /// </summary>
        public const int WAS_EVENT_LAUNCH_START = 900;
        public const int WAS_EVENT_LAUNCHED = 901;
        public const int WAS_EVENT_SHOWED = 902;
        public const int WAS_EVENT_LAUNCH_FAILED = 903;
        public const int WAS_EVENT_TERMINATE = 904;
        public const int WAS_EVENT_TERMINATE_FAILED = 905;
        public const int WAS_EVENT_RESUME = 906;
        public const int WAS_EVENT_RESUME_FAILED = 907;

        /// <summary>
        /// Selects whether an app is named by its id (0) or by its run title (1).
        /// </summary>
        public const int WAS_APP_ID_TYPE_ID = 0;
        public const int WAS_APP_ID_TYPE_RUNTITLE = 1;

        /// <summary>
        /// These SSO event codes sit in the 3000 range, apart from the 100 to 2001 app event codes,
        /// so one event-type key never serves both groups.
        /// </summary>
        public const int WAS_SSO_REQUEST_ACCESS_TOKEN = 3000;
        public const int WAS_SSO_STATE_CHANGE = 3001;
        public const int WAS_SSO_SHOW_POPUP = 3002;
        public const int WAS_SSO_REQUEST_OAUTH_TOKEN = 3003;
        public const int WAS_SSO_IDENTIFY_USER_INFO = 3004;

        /* APPS_SYNC_STATUS */
        public const int WAS_APPS_SYNC_STATUS_INIT = 0;                         /* at initial booting time */
        public const int WAS_APPS_SYNC_STATUS_START = 1;                        /* start sync */
        public const int WAS_APPS_SYNC_STATUS_END_COMPLETE = 2;                 /* complete sync */
        public const int WAS_APPS_SYNC_STATUS_END_FAIL_OTHERS = 3;              /* fail to sync because of other reasons */
        public const int WAS_APPS_SYNC_STATUS_END_FAIL_MEMORY_FULL = 4;         /* fail to sync because memory is full */

        /* FEATURED */
        public const int WAS_APP_INFO_FEATURED_MYAPP = 0x01;
        public const int WAS_APP_INFO_FEATURED_RECOMMONDED = 0x02;
        public const int WAS_APP_INFO_FEATURED_ALL = 0xffff;

        /* PREMIUM_GAME */
        public const int WAS_APP_INFO_PREMIUM_GAME_FALSE = 0x01;
        public const int WAS_APP_INFO_PREMIUM_GAME_TRUE = 0x02;
        public const int WAS_APP_INFO_PREMIUM_GAME_ALL = 0xffff;

        /* APP_TYPE */
        public const int WAS_APPS_TYPE_WIDGET = 0x01;
        public const int WAS_APPS_TYPE_TIZEN_WEB_APP = 0x02;
        public const int WAS_APPS_TYPE_TIZEN_NATIVE_APP = 0x04;
        public const int WAS_APPS_TYPE_TIZEN_NETFLIX_APP = 0x08;
        public const int WAS_APPS_TYPE_TIZEN_GPLAYER_APP = 0x10;
        public const int WAS_APPS_TYPE_TIZEN_RACH_APP = 0x20;
        public const int WAS_APPS_TYPE_TIZEN_SDK_APP = 0x40;
        public const int WAS_APPS_TYPE_A2T_APP = 0x80;
        public const int WAS_APPS_TYPE_ALL = 0xffff;

        /* APP_VIEWMODE */
        public const int WAS_APP_VIEWMODE_MOSTLYPLAYED = 0;
        public const int WAS_APP_VIEWMODE_CUSTOM = 1;
        public const int WAS_APP_VIEWMODE_LASTDOWNLOAD = 2;
        public const int WAS_APP_VIEWMODE_A_TO_Z = 3;
        public const int WAS_APP_VIEWMODE_Z_TO_A = 4;

        /* AUTO_UPDATE_STATUS */
        public const int WAS_AUTO_UPDATE_STATUS_INIT = 0; /* at initial booting time */
        public const int WAS_AUTO_UPDATE_STATUS_START = 1;/* start sync */
        public const int WAS_AUTO_UPDATE_STATUS_END_COMPLETE = 2;/* complete sync */
        public const int WAS_AUTO_UPDATE_STATUS_END_FAIL_OTHERS = 3; /* fail to sync because of other reasons */
        public const int WAS_AUTO_UPDATE_STATUS_END_FAIL_MEMORY_FULL = 4; /* fail to sync because memory is full */

        /* APP_STATUS */
        public const int WAS_STOPPED = 0;
        public const int WAS_RUNNING = 1;

        /* SSO_LOGED_STATUS */
        public const int SSO_NOT_LOGIN = 0;
        public const int SSO_LOGEDIN = 1;

        /* SSO_CP_LINK_STATUS */
        public const int SSO_CP_NOT_LINK = 0;
        public const int SSO_CP_LINKED = 1;

        /* WAS_APPS_OPERATION_TYPE */
        public const int WAS_APPS_OPERATION_APP_SYNC = 0;
        public const int WAS_APPS_OPERATION_AUTO_UPDATE = 1;
        public const int WAS_APPS_OPERATION_MANUAL_UPDATE = 2;

        /* WAS_REQUEST_TYPE */
        public const int WAS_REQUEST_NEED_UPDATE_APP_LIST = 0; // need to update app list in system

		/* SSO_TERM_STATE */
		public const int SSO_TERM_DISAGREE_E = 0;
		public const int SSO_TERM_AGREE_E = 1;
		/* SSO_TERM PAGE */
		public const int SSO_LOGIN_PAGE_E = 0;
		public const int SSO_CREATE_ACCOUNT_PAGE_E = 1;
		public const int SSO_CREATE_ACCOUNT_FACEBOOK_PAGE_E = 2;
		public const int SSO_LOGOUT_PAGE_E = 3;
		public const int SSO_EDIT_PROFILE_PAGE_E = 4;
		public const int SSO_REMOVE_ACCOUNT_PAGE_E = 5;
		public const int SSO_TERMS_TC_PAGE_E = 6;
		public const int SSO_TERMS_PP_PAGE_E = 7;
		public const int SSO_TERMS_GAME_PAGE_E = 8;
		/* SSO_TERM POPUP */
		public const int SSO_POPUP_NOT_READY = -1;
		public const int SSO_POPUP_OFF = 0;
		public const int SSO_POPUP_ON = 1;

		/* APPS_SETUP_STATE */
		public const int WAS_APPS_SETUP_NOT_START = 0;
		public const int WAS_APPS_SETUP_DOING = 1;
		public const int WAS_APPS_SETUP_SUCCESSFUL = 2;
		public const int WAS_APPS_SETUP_RESTORE = 3;

		/// <summary>
		/// Status codes: success is 0 and the failures are negative. WAS_FALSE equals -1, the same
		/// value as the "-1" reply string that the JSON-returning methods map to null.
		/// </summary>
		public const int WAS_TRUE = 0;
		public const int WAS_FALSE = -1;
		public const int WAS_FALSE_RETRY = -2;
		public const int WAS_DOING = -3;

        /* DB commands */
        public const int cmd_db_set_app_lock = 0;
        public const int cmd_db_get_ticker_mode = 1;
        public const int cmd_db_set_ticker_mode = 2;
        public const int cmd_db_get_emanual_id = 3;
        public const int cmd_db_get_app_count = 4;
        public const int cmd_db_get_app_list = 5;
        public const int cmd_db_get_recently_used_app_list = 6;
        public const int cmd_db_get_ticker_app_list = 7;
        public const int cmd_db_get_app_info = 8;
        public const int cmd_db_write_all_app_info_to_xml = 9;
        public const int cmd_db_get_app_runtitle_by_ait_id = 10;
        public const int cmd_db_find_app_login_state_change = 11;
        public const int cmd_db_get_appid_by_runtitle = 12;
        public const int cmd_db_get_infolink_ver = 13;
        public const int cmd_db_get_app_rating = 14;
        public const int cmd_db_set_app_rating = 15;
        public const int cmd_db_check_is_usb_app = 16;
        public const int cmd_db_get_tv_sync_status = 17;

        /* SSO commands */
        public const int cmd_sso_register_cb = 0;
        public const int cmd_sso_get_login_info = 1;
        public const int cmd_sso_get_login_state = 2;
        public const int cmd_sso_get_guid = 3;
        public const int cmd_sso_get_auth_token = 4;
        public const int cmd_sso_get_cp_account_info = 5;
        public const int cmd_sso_is_linked_cp = 6;
        public const int cmd_sso_get_popup_state = 7;
        public const int cmd_sso_get_term_state = 8;
        public const int cmd_sso_request_access_token = 9;
        public const int cmd_sso_subscribe_login_state_change = 10;
        public const int cmd_sso_unsubscribe_login_state_change = 11;
        public const int cmd_sso_show = 12;
        public const int cmd_sso_generate_token_with_authcode = 13;
        public const int cmd_sso_identify_current_user_info = 14;

        /// <summary>
        /// Static flag read and set only by init, so the connection callback is registered at most
        /// once for the lifetime of the process once init has run.
        /// </summary>
        private static bool bRegistered = false;

        /// <summary>
        /// Signature of every listener; it receives the "rsp" object of a pushed event after
        /// WasCallback has turned it back into JsonData.
        /// </summary>
        public delegate void CallbackDelegate(JsonData InValue);

        /// <summary>
        /// Listener registry keyed by event type as text, e.g. WAS_EVENT_INSTALL_SUCCESS registers
        /// as "110". The key "WASAllcb" holds catch-all listeners that run for every event. Each
        /// value is a multicast delegate, so one key can carry several listeners.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> WasCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Every command method calls this first; the flag check skips re-registration on every
        /// call after the first.
        /// </summary>
        private static void init()
        {
            if (bRegistered == false)
            {
                SealLogger.D("SealWas - register callback!\n");
                // Hooks WasCallback to the connection under the name "WASCallback"; the dispatch
                // to listeners depends on this registration.
                WebsocketConnection.SetCallback("WASCallback", WasCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// Entry point for events pushed by the service. It reads rsp.eventType as text, turns rsp
        /// into JsonData through a string round trip with JsonHelper, then runs the type-specific
        /// listeners followed by the catch-all ones. All listeners share the same TempData object,
        /// so a change one listener makes is seen by the listeners that run after it.
        /// </summary>
        private static string WasCallback(JsonData RetValue)
        {
            string eventType = RetValue["rsp"]["eventType"].ToString();
        
            SealLogger.E("SealWas - WasCallback eventType = " + eventType);

            // The rsp node is written to text and parsed again, and the parsed result is what
            // every listener receives.
            JsonData TempData = JsonHelper.ConvertJsonObject(RetValue["rsp"].ToString());

            if (WasCBList.ContainsKey(eventType))
            {
                // Taking the invocation list lets each listener run in its own try block. A
                // listener that throws is logged and skipped, and the rest still run. The array is
                // fixed before the loop, so listeners that add or remove entries during dispatch
                // don't change this round.
                Delegate[] DelegateData = WasCBList[eventType].GetInvocationList();
                foreach (CallbackDelegate callback in DelegateData)
                {
                    try
                    {
                        callback(TempData);
                    }
                    catch (Exception e)
                    {
                        SealLogger.D("SealWas - WasCallback error = " + e);
                    }
                }
            }
            
            // The catch-all listeners run after the specific ones, even for event types that have
            // no specific listener.
            if (WasCBList.ContainsKey("WASAllcb"))
            {
                Delegate[] DelegateData = WasCBList["WASAllcb"].GetInvocationList();
                foreach (CallbackDelegate callback in DelegateData)
                {
                    try
                    {
                        callback(TempData);
                    }
                    catch (Exception e)
                    {
                        SealLogger.D("SealWas - WasCallback error = " + e);
                    }
                    
                }
            }
            // Returns the empty string to the connection once both listener groups have been
            // handled.
            return "";
        }

        /// <summary>
        /// Appends CbFunc to the listeners for eventType. Adding the same delegate twice makes it
        /// run twice per event. Passing "WASAllcb" adds to the catch-all group without replacing
        /// it, unlike SetAllEventListener.
        /// </summary>
        public static void AddEventListener(String eventType, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealWas - addEventListener eventType = " + eventType);

            if (WasCBList.ContainsKey(eventType))
            {
                WasCBList[eventType] += CbFunc;
            }
            else
            {
                WasCBList[eventType] = CbFunc;
            }
        }

        /// <summary>
        /// With no CbFunc, it drops every listener for eventType. Otherwise it subtracts CbFunc,
        /// which under C# delegate rules removes its last occurrence only, and it does nothing if
        /// the type has no entry.
        /// </summary>
        public static void RemoveEventListener(String eventType, CallbackDelegate CbFunc = null)
        {
            SealLogger.D("SealWas - addEventListener eventType = " + eventType);

            if (WasCBList.ContainsKey(eventType))
            {
                if (CbFunc == null)
                {
                    WasCBList.Remove(eventType);
                }
                else
                {
                    WasCBList[eventType] -= CbFunc;
                    // Subtracting the last delegate leaves null. Removing the key then keeps
                    // WasCallback's ContainsKey check false instead of calling GetInvocationList
                    // on null.
                    if (WasCBList[eventType] == null)
                    {
                        WasCBList.Remove(eventType);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every catch-all listener with CbFunc, so only one catch-all remains after this
        /// call. Catch-alls added earlier through AddEventListener("WASAllcb", ...) are dropped as
        /// well.
        /// </summary>
        public static void SetAllEventListener(CallbackDelegate CbFunc)
        {
            SealLogger.D("SealWas - SetAllEventListener ");

            if (WasCBList.ContainsKey("WASAllcb"))
            {
                WasCBList.Remove("WASAllcb");
            }
            WasCBList["WASAllcb"] = CbFunc;
        }

        /// <summary>
        /// Clears only the catch-all entry; listeners registered for specific event types stay in
        /// place.
        /// </summary>
        public static void RemoveAllEventListener()
        {
            SealLogger.E("SealWas - RemoveAllEventListener ");

            if (WasCBList.ContainsKey("WASAllcb"))
            {
                WasCBList.Remove("WASAllcb");
            }
        }

        /// <summary>
        /// Returns the number of apps matching the three filter values, each usually built from the
        /// flag constants, e.g. WAS_APP_INFO_FEATURED_ALL, WAS_APP_INFO_PREMIUM_GAME_ALL,
        /// WAS_APPS_TYPE_ALL. The reply string is turned into an int by CommonFunc.ParseToInt.
        /// </summary>
        public static int GetAppCount(int feature, int premium, int appType)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getAppCount");

            Cmd.AddParameters("feature", feature);
            Cmd.AddParameters("premium", premium);
            Cmd.AddParameters("type", appType);

            // SendSync returns the reply as a string. The log and the int parse below both work on
            // that string.
            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());
            
            SealLogger.D("SealWas GetAppCount result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Fetches one app's details by "app_id" and returns them as JsonData, or null when the
        /// reply is exactly "-1".
        /// </summary>
        public static JsonData GetAppInfo(String appId)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getAppInfo");

            Cmd.AddParameters("app_id", appId);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas GetAppInfo result =" + Result);
			
			// Only the exact text "-1" becomes null; any other reply goes to ConvertJsonObject.
			if (Result == "-1")
			{
                return null;
            }
            return JsonHelper.ConvertJsonObject(Result);
        }

        /// <summary>
        /// Same request shape and "-1" to null rule as GetAppInfo, using the same "app_id" key;
        /// only the remote function name differs.
        /// </summary>
        public static JsonData GetAppInfoByTizenid(String appId)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getAppInfoByTizenid");

            Cmd.AddParameters("app_id", appId);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas GetAppInfoByTizenid result =" + Result);
			
			if (Result == "-1")
            {
                return null;
            }
			return JsonHelper.ConvertJsonObject(Result);
        }

        /// <summary>
        /// Requests a page of the app list. The filters follow GetAppCount, viewMode takes a
        /// WAS_APP_VIEWMODE value, and index with count picks the slice, e.g. index 20 and count 10
        /// for the third page of ten.
        /// </summary>
        public static JsonData GetAppList(int feature, int premium, int appType, int viewMode, int index, int count)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getAppList");

            Cmd.AddParameters("feature", feature);
            Cmd.AddParameters("premium", premium);
            Cmd.AddParameters("type", appType);
            Cmd.AddParameters("viewmode", viewMode);
            Cmd.AddParameters("index", index);
            Cmd.AddParameters("count", count);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas GetAppList result =" + Result);
			if (Result == "-1")
            {
                return null;
            }
			return JsonHelper.ConvertJsonObject(Result);
        }

        /// <summary>
        /// Rating lookup by "app_id", returned as JsonData or null on "-1".
        /// </summary>
        public static JsonData GetAppRating(string appId)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getAppRating");
            Cmd.AddParameters("app_id", appId);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getAppRating result =" + Result);
			if (Result == "-1")
            {
                return null;
            }
            return JsonHelper.ConvertJsonObject(Result);
        }

        /// <summary>
        /// Sends the lock flag as the int "is_lock" and returns the parsed int reply.
        /// </summary>
        public static int SetAppLock(String appId, int isLock)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("setAppLock");

            Cmd.AddParameters("app_id", appId);
            Cmd.AddParameters("is_lock", isLock);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas setAppLock result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Sends an int "rating" for the given "app_id" and returns the parsed reply.
        /// </summary>
        public static int SetAppRating(String appId, int rating)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("setAppRating");

            Cmd.AddParameters("app_id", appId);
            Cmd.AddParameters("rating", rating);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());
            
            SealLogger.D("SealWas setAppRating result =" + Result);

            return CommonFunc.ParseToInt(Result);

        }
        /// <summary>
        /// Install and update methods use the camelCase keys "appId" and "appType", while the query
        /// methods use "app_id". Each remote function expects its own spelling, so keys can't be
        /// unified.
        /// </summary>
        public static int CancelInstallApp(String appId, int appType)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("cancelInstallApp");

            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("appType", appType);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());
            
            SealLogger.D("SealWas cancelInstallApp result =" + Result);

            return CommonFunc.ParseToInt(Result);

        }

        /// <summary>
        /// Takes no parameters; only the function name is sent.
        /// </summary>
        public static int CancelMultiUninstallApps()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("cancelMultiUninstallApps");

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas cancelMultiUninstallApps result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Sends the package source and target paths as given. The int reply reports only the
        /// request, since progress codes such as WAS_EVENT_INSTALL_PROGRESS come back as events
        /// through WasCallback.
        /// </summary>
        public static int InstallApp(string appId, int appType, string packetPath, string installPath)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("installApp");

            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("appType", appType);
            Cmd.AddParameters("packetPath", packetPath);
            Cmd.AddParameters("installPath", installPath);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas installApp result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Fire-and-forget: SendAsync gets a null reply handler, so nothing is returned or awaited.
        /// The function name comes from the constant WAS_EVENT_INSTALL_NOTIFY_CB ("NotifySelfCB"),
        /// not from a literal.
        /// </summary>
        public static void NotifySelfCB(String strAppsParam)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction(SealWas.WAS_EVENT_INSTALL_NOTIFY_CB);

            Cmd.AddParameters("AppsParam", strAppsParam);


            WebsocketConnection.SendAsync(Cmd.GetCommand(),null);

            SealLogger.D("SealWas NotifySelfCB strAppsParam =" + strAppsParam);

            return;
        }
        
        /// <summary>
        /// Unlike the other commands, it hands the caller's whole JsonData to SetParameters, so the
        /// caller builds every key the remote function needs.
        /// </summary>
        public static int MultiUninstallApps(JsonData Param)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("multiUninstallApps");

            Cmd.SetParameters(Param);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas multiUninstallApps result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Besides setting the function name, it sends "uninstallApp" again as a "func" parameter;
        /// MonitorAppAutoUpdate does the same with its own name.
        /// </summary>
        public static int UninstallApp(String appId, int appType)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("uninstallApp");

            Cmd.AddParameters("func", "uninstallApp");
            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("appType", appType);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());
            
			SealLogger.D("SealWas uninstallApp result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Same parameters as UninstallApp, without the extra "func" key.
        /// </summary>
        public static int UpdateApp(String appId, int appType)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("updateApp");

            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("appType", appType);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas updateApp result =" + Result);

            return CommonFunc.ParseToInt(Result);

        }

        /// <summary>
        /// ForceLaunchApp, LaunchApp and LaunchAppForDeeplink send the identical "appId", "payload"
        /// and "callerId" keys and differ only in the remote function name.
        /// </summary>
        public static int ForceLaunchApp(string appId, string payload, string callerId)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("forceLaunchApp");

            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("payload", payload);
            Cmd.AddParameters("callerId", callerId);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas forceLaunchApp result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Launch outcomes such as WAS_EVENT_LAUNCHED or WAS_EVENT_LAUNCH_FAILED are event codes
        /// delivered through WasCallback; this call returns only the parsed int reply.
        /// </summary>
        public static int LaunchApp(string appId, string payload, string callerId)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("launchApp");

            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("payload", payload);
            Cmd.AddParameters("callerId", callerId);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas launchApp result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Same request as LaunchApp sent to "launchAppForDeeplink".
        /// </summary>
        public static int LaunchAppForDeeplink(string appId, string payload, string callerId)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("launchAppForDeeplink");

            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("payload", payload);
            Cmd.AddParameters("callerId", callerId);


            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas launchAppForDeeplink result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Sends only "appId" and returns the parsed reply.
        /// </summary>
        public static int TerminateApp(string appId)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("terminateApp");

            Cmd.AddParameters("appId", appId);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas terminateApp result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Parameterless query whose reply is parsed to an int.
        /// </summary>
        public static int GetSSOLoginState()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getSSOLoginState");


            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getSSOLoginState result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Returns null on "-1". Otherwise it parses the reply and adds a "returnStatus" entry
        /// holding the string "0", so callers get that key alongside the service's fields.
        /// </summary>
        public static JsonData GetSSOLoginInfo()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getSSOLoginInfo");


            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getSSOLoginInfo result =" + Result);
			
			if (Result == "-1")
            {
                return null;
            }
			JsonData temRes = JsonHelper.ConvertJsonObject(Result);
			temRes.Add("returnStatus", "0");
            return temRes;
        }

        /// <summary>
        /// The key here is lowercase "callerid", unlike "callerId" in the launch methods, so each
        /// must be kept as written.
        /// </summary>
        public static int ShowSSOPopup(int type, string payload, string callerid)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("showSSOPopup");

            Cmd.AddParameters("type", type);
            Cmd.AddParameters("payload", payload);
            Cmd.AddParameters("callerid", callerid);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas showSSOPopup result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Subscription is requested here, and changes arrive as pushed events dispatched by
        /// WasCallback to listeners registered with AddEventListener.
        /// </summary>
        public static int SubscribeSSOStateChange()
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("subscribeSSOStateChange");


            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas subscribeSSOStateChange result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Counterpart of SubscribeSSOStateChange; it doesn't touch the local listener registry, so
        /// registered listeners stay until removed.
        /// </summary>
        public static int UnsubscribeSSOStateChange()
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("unsubscribeSSOStateChange");


            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas unsubscribeSSOStateChange result =" + Result);

            return CommonFunc.ParseToInt(Result);
        }

        /// <summary>
        /// Returns the debug reply as JsonData, or null on "-1".
        /// </summary>
        public static JsonData GetDebugInfo()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getDebugInfo");


            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getDebugInfo result =" + Result);

            if (Result == "-1")
            {
                return null;
            }
            return JsonHelper.ConvertJsonObject(Result);
        }

        /// <summary>
        /// Sends "operateType" and returns null when the reply is "-1" or "1-". Otherwise it parses
        /// the reply and adds "returnStatus" = "0" the same way GetSSOLoginInfo does.
        /// </summary>
        public static JsonData GetDeviceNeedMemory(int operateType)
        {
            init();

            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getDeviceNeedMemory");

            Cmd.AddParameters("operateType", operateType);

            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getDeviceNeedMemory result =" + Result);

            if (Result == "-1" || Result == "1-")
            {
                return null;
            }
			JsonData temRes = JsonHelper.ConvertJsonObject(Result);
			temRes.Add("returnStatus", "0");
			
			return temRes;
        }

        /// <summary>
        /// Returns the reply string unchanged, with no "-1" check, so an error reply reaches the
        /// caller as text.
        /// </summary>
        public static string GetInfolinkVer()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getInfolinkVer");


            string InfolinkVer = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getInfolinkVer result =" + InfolinkVer);
			
            return InfolinkVer;
		}
		
		 /// <summary>
		 /// The reply text is parsed to an int and returned.
		 /// </summary>
		 public static int GetAppsSyncState()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getAppsSyncState");

            string appsSyncState = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getAppsSyncState result =" + appsSyncState);

            return CommonFunc.ParseToInt(appsSyncState);
        }

        /// <summary>
        /// Sends "key" and "appId" and returns the raw reply text without parsing.
        /// </summary>
        public static string GetMetadataKey(string key, string appId)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getMetadataKey");

            Cmd.AddParameters("key", key);
            Cmd.AddParameters("appId", appId);

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getMetadataKey result =" + result);

            return result;
        }

        
        /// <summary>
        /// Returns the reply text as is; GetUsedMemoryByte differs only in the remote function
        /// name.
        /// </summary>
        public static string GetUsedMemory()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getUsedMemory");

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getUsedMemory result =" + result);
            return result;
        }
        
        /// <summary>
        /// Raw string reply, not converted to a number here.
        /// </summary>
        public static string GetUsedMemoryByte()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getUsedMemoryByte");

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getUsedMemoryByte result =" + result);
            return result;

        }

        /// <summary>
        /// Starts a sync through a parameterless request and returns the parsed reply.
        /// </summary>
        public static int AppsSync()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("appsSync");

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas appsSync result =" + result);

            return CommonFunc.ParseToInt(result);
        }

        /// <summary>
        /// Parameterless query; the reply text is parsed to an int.
        /// </summary>
        public static int CheckAppAutoUpdateState()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("checkAppAutoUpdateState");

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas checkAppAutoUpdateState result =" + result);

            return CommonFunc.ParseToInt(result);
        }

        /// <summary>
        /// Returns null when the reply is "-1" or "0", so callers can't tell those two replies
        /// apart. Any other reply is parsed as JSON.
        /// </summary>
        public static JsonData GetInstallingApps()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getInstallingApps");

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getInstallingApps result =" + result);
			if (result == "-1" || result == "0")
            {
                return null;
            }
            return JsonHelper.ConvertJsonObject(result);
        }

        /// <summary>
        /// Sends "appId" and "appType" to start monitoring; UnmonitorWebAppInstallStatus sends the
        /// same pair to stop it.
        /// </summary>
        public static int MonitorWebAppInstallStatus(string appId, int appType)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("monitorWebAppInstallStatus");

            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("appType", appType);

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas monitorWebAppInstallStatus result =" + result);

            return CommonFunc.ParseToInt(result);
        }

        /// <summary>
        /// Mirror of MonitorWebAppInstallStatus with the same keys.
        /// </summary>
        public static int UnmonitorWebAppInstallStatus(string appId, int appType)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("unmonitorWebAppInstallStatus");

            Cmd.AddParameters("appId", appId);
            Cmd.AddParameters("appType", appType);

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas unmonitorWebAppInstallStatus result =" + result);

            return CommonFunc.ParseToInt(result);
        }

        /// <summary>
        /// Parameterless query; the reply text goes through ParseToInt.
        /// </summary>
        public static int GetTVSyncState()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getTVSyncState");

            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getTVSyncState result =" + result);

            return CommonFunc.ParseToInt(result);

        }

        /// <summary>
        /// Sends its own function name again as the "func" parameter, as UninstallApp does.
        /// </summary>
        public static int MonitorAppAutoUpdate()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("monitorAppAutoUpdate");

            Cmd.AddParameters("func", "monitorAppAutoUpdate");
            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas monitorAppAutoUpdate result =" + result);

            return CommonFunc.ParseToInt(result);
        }

        /// <summary>
        /// Sends "type" as given; the WAS_REQUEST_TYPE group defines only
        /// WAS_REQUEST_NEED_UPDATE_APP_LIST, which is 0.
        /// </summary>
        public static int RequestAppList(int type)
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("requestAppList");

            Cmd.AddParameters("type", type);
            string result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas requestAppList result =" + result);

            return CommonFunc.ParseToInt(result);
        }

        /// <summary>
        /// Returns the reply text unchanged, with no sentinel check or parsing.
        /// </summary>
        public static string GetLoginUid()
        {
            init();
            CommandObject Cmd = new CommandObject();
            Cmd.SetModule("Was");
            Cmd.SetFunction("getLoginUid");


            string Result = WebsocketConnection.SendSync(Cmd.GetCommand());

            SealLogger.D("SealWas getLoginUid result =" + Result);

            return Result;
        }
    }
}
