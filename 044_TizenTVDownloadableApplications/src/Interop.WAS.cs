/*
 * Declares the native web app service client for P/Invoke. It mirrors the service's C types as
 * enums and sequential structs, and it groups the entry points into management, DB, launcher and
 * utility classes. Long-running operations take a callback plus userData, return an int at once,
 * and report progress and outcome later through the callback with a CallBackType event. Queries
 * return their results through out parameters, some as a pointer to a run of structs the caller
 * reads. The structs map onto the native layout field by field, so their field order and types
 * must not change.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

/// <summary>
/// The web app service (WAS), the TV's daemon that syncs, installs, updates, uninstalls and launches
/// the downloadable web apps and keeps their DB, through its client library.
/// </summary>
internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// Resolved by file name when the first entry point that uses it is called.
        /// </summary>
        public const string WAS = "libwebappservice-api.so";
    }

    /// <summary>
    /// The events of the service's callbacks. Those that AppManager.CallBackEventType also names keep its
    /// numbers, as the callers cast one to the other.
    /// </summary>
    internal enum CallBackType
    {
        /// <summary>
        /// The numbers are grouped in ranges by phase: 100s for download and install, 120s for
        /// uninstall, 130s for cancel, 140s for multi uninstall, 150s for plugins, 200s for sync,
        /// update and restore, 300s for launch and terminate, and 500s for the built-in service
        /// reset.
        /// </summary>
        WAS_EVENT_INSTALL_START = 100,
        WAS_EVENT_DOWNLOAD_PROGRESS = 101,
        WAS_EVENT_DOWNLOAD_SUCCESS = 102,
        WAS_EVENT_DOWNLOAD_FAILED = 103,
        WAS_EVENT_DOWNLOAD_CANCELED = 104,
        WAS_EVENT_INSTALL_PROGRESS = 109,
        WAS_EVENT_INSTALL_SUCCESS = 110,
        WAS_EVENT_INSTALL_FALIED = 111,
        WAS_EVENT_UNINSTALL_START = 120,
        WAS_EVENT_UNINSTALL_PROGRESS = 121,
        WAS_EVENT_UNINSTALL_SUCCESS = 122,
        WAS_EVENT_UNINSTALL_FAILED = 123,
        WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS = 130,
        WAS_EVENT_DOWNLOAD_CANCELED_FAILED = 131,
        WAS_EVENT_MULTI_UNINSTALL_START = 140,
        WAS_EVENT_MULTI_UNINSTALL_PROGRESS = 141,
        WAS_EVENT_MULTI_UNINSTALL_CANCELED = 142,
        WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 143,
        WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE = 144,
        WAS_EVENT_INSTALL_PLUGIN = 150,
        WAS_EVENT_DOWNLOAD_PLUGIN_FAILED = 151,
        WAS_EVENT_INSTALL_PLUGIN_SUCCESS = 152,
        WAS_EVENT_INSTALL_PLUGIN_FAILED = 153,
        WAS_EVENT_APP_SYNC_COMPLETED = 200,
        WAS_EVENT_APP_SYNC_UNINSTALL_COMPLETED = 201,
        WAS_EVENT_APP_SYNC_INSTALL_COMPLETED = 202,
        WAS_EVENT_APP_SYNC_FAILED = 203,
        WAS_EVENT_APP_AUTO_UPDATE_COMPLETE = 210,
        WAS_EVENT_RM_RESTORE_SUCCESS = 220,
        WAS_EVENT_RM_RESTORE_FAILED = 221,
        WAS_EVENT_LAUNCH_START = 300,
        WAS_EVENT_LAUNCHED = 301,
        WAS_EVENT_SHOWED = 302,
        WAS_EVENT_LAUNCH_FAILED = 303,
        WAS_EVENT_RESUME = 304,
        WAS_EVENT_RESUME_FAILED = 305,
        WAS_EVENT_TERMINATE = 310,
        WAS_EVENT_TERMINATE_FAILED = 311,
        WAS_EVENT_BUILTIN_APP_SERVICE_RESET_START = 500,
        WAS_EVENT_BUILTIN_APP_SERVICE_RESET_PROGRESS = 501,
        WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END = 502
    }

    /// <summary>
    /// An app of the service's DB.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AppInfoData
    {
        /// <summary>
        /// Each string field is a native string pointer that the marshaller turns into a managed
        /// string when the struct comes back through out.
        /// </summary>
        public string app_id;
        public string app_tizen_id;
        public string app_version;
        public string app_title;
        public string app_runtitle;
        public string app_package_name;
        public string app_installed_path;
        public string app_icon_path;
        public string app_panel_icon_path;
        public string install_date;
        public string app_widget_category;
        public string type;
        public string icon_colorpick;
        public string title_font_colorpick;
        public string app_firstscreen_icon_path;
        public string gamepad;
        public string firstscreen_icon_dir;
        public string ambient_screen_support;
        public string ambient_icon_path;
        public string hbbtv;
        public string native_id;
        public string waiting_screen_type;
        public string launch_user_data;
        /// <summary>
        /// This is the first numeric field, and every field above it is a string pointer. Moving a
        /// field here shifts every offset after it.
        /// </summary>
        public uint app_size;
        public uint use_count;
        public int app_index;
        public int app_featured;
        public int app_type;
        public int installState;
        public int is_hidden;
        public int is_support_voice;
        public int is_support_gesture;
        public int is_network;
        public int is_removable;
        public int is_display;
        public int is_multi_screen;
        public int is_lock;
        public int rating;
        public int is_premium_game;
        public int is_need_login;
        public int is_need_update;
        public int installed_source_type;
        public int is_updated;
        public int is_ticker;
        public int is_multi_screen2;
        public int is_multi_tasking;
        public int is_usb_app;
        public int is_age_auth;
        public int app_age_limit;
        public int is_need_uninstall;
        public int is_icon_multilang_support;
        public int launch_type;
        public int is_transparent_support;
        public int is_partial_overlay_support;
        public int is_websdi_support;
        public int is_disk_cache;
        public int is_force_launch_support;
    }

    /// <summary>
    /// An app that a sync or an auto-update installs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AppSyncListData
    {
        /// <summary>
        /// Unlike AppInfoData, strings and ints are interleaved here, so the order below must match
        /// the native struct exactly.
        /// </summary>
        public string app_id;
        public string app_icon;
        public string panel_icon;
        public string firstscreen_icon;
        public string app_title;
        public string app_version;
        public string updated_date;
        public int app_size;
        public int app_featured;
        public int app_state;
        public string icon_colorpick;
        public string font_colorpick;
        public int display;
        public string firstscreen_icon_dir;
        public int is_hidden_install;
    }

    /// <summary>
    /// Native code keeps only the function pointers of the callbacks passed here, so each delegate
    /// must stay referenced until its last event has arrived.
    /// </summary>
    internal static class WASManagerAPI
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_app_notify_cb(string appId, CallBackType type, int progress, int result, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_app_list_cb(IntPtr userData, int result, IntPtr appsinfo, uint count);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_app_id_notify_cb(string storeId, was_apps_status_e status, string eTag, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void was_builtin_app_service_reset_cb(CallBackType type, int progress, IntPtr userData);

        internal enum was_app_id_type_e
        {
            /// <summary>
            /// Tells was_app_id_s whether its id holds an app id or a run title.
            /// </summary>
            WAS_APP_ID = 0,
            WAS_APP_RUNTITLE = 1
        }

        /// <summary>
        /// The numbers of AppManager.NeedMemoryType, which is cast to it.
        /// </summary>
        internal enum was_apps_operation_type_e : uint
        {
            WAS_APPS_OPERATION_APP_SYNC = 0u,
            WAS_APPS_OPERATION_APP_AUTO_UPDATE = 1u,
            WAS_APPS_OPERATION_APP_MANUAL_UPDATE = 2u,
            WAS_APPS_OPERATION_GAME_AUTO_UPDATE = 3u,
            WAS_APPS_OPERATION_GAME_MANUAL_UPDATE = 4u
        }

        /// <summary>
        /// The numbers of AppManager.AutoUpdateStatus, which it is cast to.
        /// </summary>
        internal enum was_auto_update_status_e
        {
            WAS_AUTO_UPDATE_INIT = 0,
            WAS_AUTO_UPDATE_START = 1,
            WAS_AUTO_UPDATE_COMPLETE = 2,
            WAS_AUTO_UPDATE_FAIL_OTHER = 3,
            WAS_AUTO_UPDATE_FAIL_MEMORY_FULL = 4
        }

        /// <summary>
        /// The numbers of AppManager.AppStatus, which it is cast to.
        /// </summary>
        internal enum was_apps_status_e : uint
        {
            WAS_APPS_STATUS_INSTALLED = 0u,
            WAS_APPS_STATUS_NOT_INSTALLED = 1u,
            WAS_APPS_STATUS_NOT_CONFIRMED = 2u,
            WAS_APPS_STATUS_NOT_SUPPORT = 3u
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct was_app_id_s
        {
            /// <summary>
            /// Read according to type, either as an app id or as a run title.
            /// </summary>
            public string id;
            public was_app_id_type_e type;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct was_installing_app_s
        {
            /// <summary>
            /// One record of the run that WASGetInstallingApps returns.
            /// </summary>
            public string app_id;
            public string app_title;
            public int is_hidden_install;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct was_device_need_memory_s
        {
            /// <summary>
            /// Both fields are strings, need_memory included.
            /// </summary>
            public string device_path;
            public string need_memory;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct was_debug_info_s
        {
            /// <summary>
            /// Every field is a string, filled through WASGetDebugInfo's out parameter.
            /// </summary>
            public string apps_db_status;
            public string networks_status;
            public string hubsite_status;
            public string sync_status;
            public string server_type;
            public string duid;
            public string country;
            public string model_id;
            public string mac_addr;
            public string firmware_version;
            public string sef_version;
            public string wp_baseline;
            public string local_time;
            public string product_type;
            public string category_type;
            public string chip_info;
            public string lineup_model;
            public string local_set;
            public string wrt_db;
            public string webapp_launchfail;
        }

        [DllImport(Libraries.WAS, EntryPoint = "was_app_sync")]
        internal static extern int WASAppSync(was_app_list_cb listCallback, was_app_notify_cb notifyCallback, IntPtr userData);

        /// <summary>
        /// pkgPath names a package on the TV (a USB install); empty, the app comes from the store.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_install_webapp")]
        internal static extern int WASInstallWebApp(was_app_id_s id, string pkgPath, string installPath, was_app_notify_cb callback, IntPtr userData);

        /// <summary>
        /// Cancel, uninstall, force uninstall and update all have one shape: the id struct, a
        /// notify callback for the outcome events, and userData.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_cancel_install_webapp")]
        internal static extern int WASCancelInstallWebApp(was_app_id_s id, was_app_notify_cb callback, IntPtr userData);

        [DllImport(Libraries.WAS, EntryPoint = "was_uninstall_webapp")]
        internal static extern int WASUninstallWebApp(was_app_id_s id, was_app_notify_cb callback, IntPtr userData);

        [DllImport(Libraries.WAS, EntryPoint = "was_force_uninstall_webapp")]
        internal static extern int WASForceUninstallWebApp(was_app_id_s id, was_app_notify_cb callback, IntPtr userData);

        [DllImport(Libraries.WAS, EntryPoint = "was_update_webapp")]
        internal static extern int WASUpdateWebApp(was_app_id_s id, was_app_notify_cb callback, IntPtr userData);

        /// <summary>
        /// storeIds is marshalled as an array of native strings, and count tells native code how
        /// many to read. For example, three ids go with count 3.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_multi_uninstall_webapp")]
        internal static extern int WASMultiUninstallWebApp(string[] storeIds, int count, was_app_notify_cb callback, IntPtr userData);

        [DllImport(Libraries.WAS, EntryPoint = "was_cancel_multi_uninstall_webapp")]
        internal static extern int WASCancelMultiUninstallWebApp(was_app_notify_cb callback, IntPtr userData);

        /// <summary>
        /// WASUnmonitorWebAppInstallStatus, called with the same id struct, ends this monitoring.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_monitor_webapp_install_status")]
        internal static extern int WASMonitorWebAppInstallStatus(was_app_id_s id, was_app_notify_cb callback, IntPtr userData);

        [DllImport(Libraries.WAS, EntryPoint = "was_unmonitor_webapp_install_status")]
        internal static extern int WASUnmonitorWebAppInstallStatus(was_app_id_s id);

        /// <summary>
        /// appList points to count was_installing_app_s records, back to back.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_get_installing_apps")]
        internal static extern int WASGetInstallingApps(out IntPtr appList, out int count);

        /// <summary>
        /// info receives one record, and size receives a separate int. The operation type selects
        /// the operation whose memory need is asked for.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_get_device_need_memory_for_operation")]
        internal static extern int WASGetDeviceNeedMemoryForOperation(was_apps_operation_type_e type, out was_device_need_memory_s info, out int size);

        [DllImport(Libraries.WAS, EntryPoint = "was_get_app_auto_update_status")]
        internal static extern int WASGetAppAutoUpdateStatus(out was_auto_update_status_e status);

        /// <summary>
        /// Same pair of callbacks as WASAppSync, used to follow the auto update.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_monitor_app_auto_update")]
        internal static extern int WASMonitorAppAutoUpdate(was_app_list_cb listCallback, was_app_notify_cb notifyCallback, IntPtr userData);

        /// <summary>
        /// Takes no callback itself; WASMonitorAppAutoUpdate is the entry point that takes
        /// callbacks for the update.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_app_auto_update")]
        internal static extern int WASAppAutoUpdate();

        /// <summary>
        /// For an out string, the marshaller copies the returned native string and then frees that
        /// buffer, so native code must hand over memory allocated for the caller.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_sct_guide_message_string")]
        internal static extern int WASSCTGuideMessageString(out string message);

        /// <summary>
        /// Two outputs come back together: the text, copied as with the guide message, and an int
        /// result.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_sct_diagnose_string")]
        internal static extern int WASSCTDiagnoseString(out string message, out int result);

        [DllImport(Libraries.WAS, EntryPoint = "was_get_debug_info")]
        internal static extern int WASGetDebugInfo(out was_debug_info_s info);

        /// <summary>
        /// The answer arrives through the callback rather than the return. The eTag passed here
        /// comes back as the callback's eTag argument.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_request_appid_by_runtitle")]
        internal static extern int WASRequestappidByRuntitle(string runTitle, string eTag, was_app_id_notify_cb callback, IntPtr userData);

        /// <summary>
        /// The reset's progress arrives through the callback as the 500-range events.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_builtin_app_service_reset")]
        internal static extern int WASBuiltinAppServiceReset(was_builtin_app_service_reset_cb callback, IntPtr userData);

        /// <summary>
        /// Takes an app control handle instead of an id struct. The SafeHandle keeps the native
        /// handle from being released during the call.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_install_app")]
        internal static extern int WASInstallApp(SafeAppControlHandle request, was_app_notify_cb callback, IntPtr userData);

        [DllImport(Libraries.WAS, EntryPoint = "was_skip_update_popup")]
        internal static extern int WASSkipUpdatePopup(string id);
    }

    /// <summary>
    /// Synchronous DB queries that return the int status at once and their results through out
    /// parameters or the return value.
    /// </summary>
    internal static class WASDBAPI
    {
        internal enum was_tv_sync_status_e
        {
            WAS_TV_SYNC_NOTSYNC = 0,
            WAS_TV_SYNC_DOING = 1,
            WAS_TV_SYNC_DONE = 2
        }

        /// <summary>
        /// The numbers of APPViewMode, which is cast to it.
        /// </summary>
        internal enum was_app_viewmode_e
        {
            WAS_APP_VIEWMODE_MAIN = 0,
            WAS_APP_VIEWMODE_FIRST = 1,
            WAS_APP_VIEWMODE_ALL_VIEW = 2,
            WAS_APP_VIEWMODE_HIDDEN = 3,
            WAS_APP_VIEWMODE_CUSTOM = 4,
            WAS_APP_VIEWMODE_CUSTOM2 = 5,
            WAS_APP_VIEWMODE_GROUP = 6,
            WAS_APP_VIEWMODE_APPS = 7,
            WAS_APP_VIEWMODE_HOMETHEME = 8,
            WAS_APP_VIEWMODE_ALL = 255
        }

        /// <summary>
        /// 0xFFFF in a field matches every value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct was_app_filter_s
        {
            /// <summary>
            /// A field left at 0xFFFF matches every value. For example, app_featured 1 with the
            /// other two at 0xFFFF filters by app_featured only.
            /// </summary>
            public int app_featured;
            public int is_premium_game;
            public int app_type;
        }

        [DllImport(Libraries.WAS, EntryPoint = "was_db_get_tv_sync_status")]
        internal static extern int WASGetTVSyncStatus(out was_tv_sync_status_e status);

        [DllImport(Libraries.WAS, EntryPoint = "was_db_get_app_rating")]
        internal static extern int WASGetAppRating(string storeId, out int rating);

        [DllImport(Libraries.WAS, EntryPoint = "was_db_set_app_rating")]
        internal static extern int WASSetAppRating(string storeId, int rating);

        /// <summary>
        /// The store id comes back as an out string, copied and freed by the marshaller as
        /// described above.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_db_get_emanual_id")]
        internal static extern int WASGetEmanualID(out string storeId);

        /// <summary>
        /// appList points to count AppInfoData records, back to back; indexes 0 and 0 ask for all.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_db_get_app_list")]
        internal static extern int WASGetAppList(was_app_filter_s filter, was_app_viewmode_e viewMode, int startIndex, int endIndex, out IntPtr appList, out int count);

        /// <summary>
        /// id is a store id or an app id.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_db_get_app_info")]
        internal static extern int WASGetAppInfo(string id, out AppInfoData info);

        /// <summary>
        /// Answers from the DB in the call itself, unlike WASRequestappidByRuntitle, which answers
        /// through a callback.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_db_get_appid_by_runtitle")]
        internal static extern int WASGetAppidByRuntitle(string runTitle, out string storeId);

        /// <summary>
        /// isLock is passed as an int flag.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_db_set_app_lock")]
        internal static extern int WASSetAppLock(string storeId, int isLock);

        /// <summary>
        /// This check and the three below return their answer in the int itself, with no out
        /// parameter.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_db_is_isp_app")]
        internal static extern int WASIsISPApp(string storeId);

        [DllImport(Libraries.WAS, EntryPoint = "was_db_is_hybrid_app")]
        internal static extern int WASIsHybridApp(string storeId);

        [DllImport(Libraries.WAS, EntryPoint = "was_db_checking_is_installing")]
        internal static extern int WASCheckingIsInstalling(string storeId);

        [DllImport(Libraries.WAS, EntryPoint = "was_db_check_update_popup")]
        internal static extern int WASCheckUpdatePopup(string id);
    }

    /// <summary>
    /// Launching takes an app control handle and reports through a notify callback. Terminating and
    /// reading the status take an id and answer in the call.
    /// </summary>
    internal static class WASLauncherAPI
    {
        [DllImport(Libraries.WAS, EntryPoint = "was_launch_app_ex")]
        internal static extern int WASLaunchAppExten(SafeAppControlHandle request, WASManagerAPI.was_app_notify_cb callback, IntPtr userData);

        [DllImport(Libraries.WAS, EntryPoint = "was_terminate_app")]
        internal static extern int WASTerminateApp(string id);

        [DllImport(Libraries.WAS, EntryPoint = "was_terminate_app_with_preload")]
        internal static extern int WASTerminateAppWithPreload(string id);

        [DllImport(Libraries.WAS, EntryPoint = "was_terminate_app_by_runtitle")]
        internal static extern int WASTerminateAppByRuntitle(string runTitle);

        /// <summary>
        /// The status is written straight into AppLaunch.AppRunningStatus, so that enum's numbers
        /// must match the native ones.
        /// </summary>
        [DllImport(Libraries.WAS, EntryPoint = "was_get_app_status")]
        internal static extern int WASGetAppStatus(string id, out AppLaunch.AppRunningStatus status);

        [DllImport(Libraries.WAS, EntryPoint = "was_get_current_showing_app")]
        internal static extern int WASGetCurrentShowingApp(out string storeId);
    }

    /// <summary>
    /// Both calls return text through an out string, which the marshaller copies and frees.
    /// </summary>
    internal static class WASUtil
    {
        [DllImport(Libraries.WAS, EntryPoint = "was_get_used_memory")]
        internal static extern int WASGetUsedMemory(out string usedMemory);

        [DllImport(Libraries.WAS, EntryPoint = "was_get_network_speed")]
        internal static extern int WASGetNetWorkSpeed(out string netWorkSpeed);
    }
}
