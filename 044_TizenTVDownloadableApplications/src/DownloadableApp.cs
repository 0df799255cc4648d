using System;
using System.ComponentModel;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using static Interop.WASUtil;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// The class DownloadableApp is intended to provide element of apps.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class DownloadableApp
    {
        /// <summary>
        /// Parameterless constructor for internal use. It never fills a property, so every field
        /// keeps its default until internal code sets it.
        /// </summary>
        internal DownloadableApp()
        {
            // The privilege check runs before anything else, so a caller without the platform
            // privilege never gets an instance. The privilege string must match exactly what the
            // platform grants.
            if (PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform") == false)
            {
                // Refusal is reported only by this exception. There is no partially built object
                // or status code to inspect.
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// Builds an entry that knows only its store ID. Every other property keeps its default:
        /// null for strings, zero for numbers, false for flags.
        /// </summary>
        internal DownloadableApp(string storeId)
        {
            StoreId = storeId;
        }

        /// <summary>
        /// Copies one native app-info record into managed properties. The copy is field by field,
        /// so a new field in the record stays invisible here until it is assigned below.
        /// </summary>
        internal DownloadableApp(Interop.AppInfoData data)
        {
            // The store ID comes from app_id, while AppId takes app_tizen_id. The two identifiers
            // are kept apart on purpose and must not be swapped.
            StoreId = data.app_id;
            AppId = data.app_tizen_id;
            Version = data.app_version;
            Title = data.app_title;
            Runtitle = data.app_runtitle;
            PackageName = data.app_package_name;
            InstalledPath = data.app_installed_path;
            IconPath = data.app_icon_path;
            AppsPanelIconPath = data.app_panel_icon_path;
            InstallDate = data.install_date;
            PackageName = data.app_package_name;
            WidgetCategory = data.app_widget_category;
            // Type stays the raw string from the record. AppType below is the typed enum view of a
            // separate numeric field.
            Type = data.type;
            IconColorPick = data.icon_colorpick;
            TitleFontColorPick = data.title_font_colorpick;
            FirstscreenIconPath = data.app_firstscreen_icon_path;
            Gamepad = data.gamepad;
            FirstscreenIconDir = data.firstscreen_icon_dir;
            AmbientScreenSupport = data.ambient_screen_support;
            AmbientIconPath = data.ambient_icon_path;
            HbbTV = data.hbbtv;
            NativeID = data.native_id;
            WaitingScreenType = data.waiting_screen_type;
            LaunchUserData = data.launch_user_data;
            Size = data.app_size;
            UseCount = data.use_count;
            AppIndex = data.app_index;
            // The cast does not validate. A value outside AppsFeature, such as 0, is kept as an
            // unnamed enum value instead of failing.
            Featured = (AppsFeature)data.app_featured;
            // AppsType values are 1, 2, 4 and 65535. The record can therefore carry a value with
            // no named member, for example 3, and the cast keeps it as is.
            AppType = (AppsType)data.app_type;
            // InstallState stays a plain int. This class defines no meaning for its values.
            InstallState = data.installState;
            // Convert.ToBoolean turns any non-zero integer into true and zero into false. A record
            // value of 2 therefore reads as true, not as an error.
            IsHidden = Convert.ToBoolean(data.is_hidden);
            IsSupportVoice = Convert.ToBoolean(data.is_support_voice);
            IsSupportGesture = Convert.ToBoolean(data.is_support_gesture);
            IsNetwork = Convert.ToBoolean(data.is_network);
            IsRemovable = Convert.ToBoolean(data.is_removable);
            IsDisplay = Convert.ToBoolean(data.is_display);
            IsMultiScreen = Convert.ToBoolean(data.is_multi_screen);
            IsLocked = Convert.ToBoolean(data.is_lock);
            Rating = data.rating;
            // Here the raw value maps through AppsPremiumGame, where 1 means false and 2 means
            // true, not through Convert.ToBoolean. A raw 0 becomes an unnamed enum value, not
            // false.
            IsPremiumGame = (AppsPremiumGame)data.is_premium_game;
            IsNeedLogin = Convert.ToBoolean(data.is_need_login);
            IsNeedUpdate = Convert.ToBoolean(data.is_need_update);
            InstalledSourceType = data.installed_source_type;
            IsUpdated = Convert.ToBoolean(data.is_updated);
            IsTicker = Convert.ToBoolean(data.is_ticker);
            IsMultiScreen2 = Convert.ToBoolean(data.is_multi_screen2);
            IsMultiTasking = Convert.ToBoolean(data.is_multi_tasking);
            IsUSBApp = Convert.ToBoolean(data.is_usb_app);
            IsAgeAuth = Convert.ToBoolean(data.is_age_auth);
            AgeLimit = data.app_age_limit;
            IsNeedUninstall = Convert.ToBoolean(data.is_need_uninstall);
            IsIconMultilangSupport = Convert.ToBoolean(data.is_icon_multilang_support);
            LaunchType = data.launch_type;
            // IsTransparentSupport and IsDiskCache (below) are exposed as int, not bool. Their raw
            // values pass through unchanged, so more than two states survive.
            IsTransparentSupport = data.is_transparent_support;
            IsPartialOverlaySupport = Convert.ToBoolean(data.is_partial_overlay_support);
            IsWebsdiSupport = Convert.ToBoolean(data.is_websdi_support);
            IsDiskCache = data.is_disk_cache;
            IsForceLaunchSupport = Convert.ToBoolean(data.is_force_launch_support);
        }

        /// <summary>
        /// App featured
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public enum AppsFeature
        {
            /// <summary>
            /// For My App
            /// </summary>
            /// <since_tizen> 10 </since_tizen>
            APP_INFO_FEATURED_MYAPP = 1,
            /// <summary>
            /// For Recommonded
            /// </summary>
            /// <since_tizen> 10 </since_tizen>
            APP_INFO_FEATURED_RECOMMONDED = 2,
        }

        /// <summary>
        /// Premium game.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public enum AppsPremiumGame
        {
            /// <summary>
            /// False
            /// </summary>
            /// <since_tizen> 10 </since_tizen>
            APP_INFO_PREMIUM_GAME_FALSE = 1,
            /// <summary>
            /// True
            /// </summary>
            /// <since_tizen> 10 </since_tizen>
            APP_INFO_PREMIUM_GAME_TRUE = 2,
        }

        /// <summary>
        /// Apps types
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public enum AppsType
        {
            /// <summary>
            /// Legacy C# App
            /// </summary>
            /// <since_tizen> 10 </since_tizen>
            APPS_TYPE_TIZEN_CSHARP_APP = 1,
            /// <summary>
            /// Web App
            /// </summary>
            /// <since_tizen> 10 </since_tizen>
            APPS_TYPE_TIZEN_WEB_APP = 2,
            /// <summary>
            /// Native App
            /// </summary>
            /// <since_tizen> 10 </since_tizen>
            APPS_TYPE_TIZEN_NATIVE_APP = 4,
            /// <summary>
            /// TIZEN ALL
            /// </summary>
            /// <since_tizen> 10 </since_tizen>
            APPS_TYPE_TIZEN_ALL = 65535,

            // How the home screen preloads an app of this type; 0, no type, avoids preloading.
            AvoidPreloding = 0,
            FavoriteApp = 8,
            AllPage = 16,
            SelectedLaunch = 32,
            FreeWidget = 64,
        }

        /// <summary>
        /// Log tag shared by the classes in this file, so their log lines can be filtered together.
        /// </summary>
        private const string Tag = "DownloadableApplications";
        /// <summary>
        /// The ID of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string AppId { get; internal set; }

        /// <summary>
        /// The downloadable app ID.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string StoreId { get; internal set; }

        /// <summary>
        /// The version of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string Version { get; internal set; }

        /// <summary>
        /// The title of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string Title { get; internal set; }

        /// <summary>
        /// Whether the app is locked or not
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public bool IsLocked { get; internal set; }

        /// <summary>
        /// The path in the directory where the app installed.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string InstalledPath { get; set; }

        /// <summary>
        /// Icon path of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string IconPath { get; set; }

        /// <summary>
        /// Apps panel icon path  of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string AppsPanelIconPath { get; set; }

        /// <summary>
        /// Installed Date of app
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string InstallDate { get; set; }

        /// <summary>
        /// package name
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string PackageName { get; set; }

        /// <summary>
        /// widget-category
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string WidgetCategory { get; set; }

        /// <summary>
        /// runtitle
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string Runtitle { get; set; }

        /// <summary>
        /// type
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string Type { get; set; }

        /// <summary>
        /// icon_colorpick
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string IconColorPick { get; set; }

        /// <summary>
        /// title_font_colorpick
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string TitleFontColorPick { get; set; }

        /// <summary>
        /// FirstscreenIconPath
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string FirstscreenIconPath { get; set; }

        /// <summary>
        /// gamepad
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string Gamepad { get; set; }

        /// <summary>
        /// firstscreen_icon_dir
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string FirstscreenIconDir { get; set; }

        /// <summary>
        /// Ambient screen support
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string AmbientScreenSupport { get; set; }

        /// <summary>
        /// Ambient icon path
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string AmbientIconPath { get; set; }

        /// <summary>
        /// OperatorID
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string HbbTV { get; set; }

        /// <summary>
        /// Native Id
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string NativeID { get; set; }

        /// <summary>
        /// Waiting Screen Type
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string WaitingScreenType { get; set; }

        /// <summary>
        /// LaunchUserData
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string LaunchUserData { get; set; }

        /// <summary>
        /// ContentID of app
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("ContentID is deprecated, plz don't use it.")]
        public string ContentID { get; set; }

        /// <summary>
        /// Size of app
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public uint Size { get; set; }

        /// <summary>
        /// count of app to launch
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public uint UseCount { get; set; }

        /// <summary>
        /// AppIndext
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int AppIndex { get; set; }

        /// <summary>
        /// App featured : AppsFeature
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public AppsFeature Featured { get; set; }

        /// <summary>
        /// AppType : AppsType
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public AppsType AppType { get; set; }

        /// <summary>
        /// InstallState
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int InstallState { get; set; }

        /// <summary>
        /// is_hidden
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsHidden { get; set; }

        /// <summary>
        /// is_support_voice
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsSupportVoice { get; set; }

        /// <summary>
        /// is_support_gesture
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsSupportGesture { get; set; }

        /// <summary>
        /// is_network
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsNetwork { get; set; }

        /// <summary>
        /// is_removable
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsRemovable { get; set; }

        /// <summary>
        /// is_display
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsDisplay { get; set; }

        /// <summary>
        /// is_multi_screen
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsMultiScreen { get; set; }

        /// <summary>
        /// rating
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int Rating { get; set; }

        /// <summary>
        /// is_premium_game : AppsPremiumGame
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public AppsPremiumGame IsPremiumGame { get; set; }

        /// <summary>
        /// is_need_login
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsNeedLogin { get; set; }

        /// <summary>
        /// is_need_update
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsNeedUpdate { get; set; }


        /// <summary>
        /// installed_source_type
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int InstalledSourceType { get; set; }

        /// <summary>
        /// is_updated
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsUpdated { get; set; }

        /// <summary>
        /// is_ticker
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsTicker { get; set; }

        /// <summary>
        /// is_multi_screen2
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsMultiScreen2 { get; set; }

        /// <summary>
        /// is_multi_tasking
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsMultiTasking { get; set; }

        /// <summary>
        /// is_usb_app
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsUSBApp { get; set; }

        /// <summary>
        /// is_age_auth
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsAgeAuth { get; set; }

        /// <summary>
        /// age_limit
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int AgeLimit { get; set; }

        /// <summary>
        /// is_need_uninstall
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsNeedUninstall { get; set; }

        /// <summary>
        /// is_icon_multilang_support
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsIconMultilangSupport { get; set; }

        /// <summary>
        /// launch_type
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int LaunchType { get; set; }

        /// <summary>
        /// is_transparent_support
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int IsTransparentSupport { get; set; }

        /// <summary>
        /// is_partial_overlay_support
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsPartialOverlaySupport { get; set; }

        /// <summary>
        /// is_websdi_support
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsWebsdiSupport { get; set; }

        /// <summary>
        /// is_disk_cache
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int IsDiskCache { get; set; }

        /// <summary>
        /// is_force_launch_support
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool IsForceLaunchSupport { get; set; }
    }


    /// <summary>
    /// The InstallingApp class is intended to provide app information.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class InstallingApp
    {
        /// <summary>
        /// Only internal code can create an InstallingApp. It goes through the same platform
        /// privilege gate, which throws before any property is set.
        /// </summary>
        internal InstallingApp()
        {
            // The check comes first, so an unprivileged caller gets an exception and never an
            // object.
            if (PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform") == false)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// The ID of the app.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string Id { get; internal set; }

        /// <summary>
        /// The runtitle of the app.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Runtitle is deprecated, please use Title instead.")]
        public string Runtitle { get; internal set; }

        /// <summary>
        /// The title of the app.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string Title { get; internal set; }

        /// <summary>
        /// Whether the app is hidden app or not.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool IsHiddenInstall { get; internal set; }
    }


    /// <summary>
    /// The MgrAppInfo class is intended to provide app info information.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class MgrAppInfo
    {
        /// <summary>
        /// Log tag used by the sync-list constructor's debug trace.
        /// </summary>
        private const string Tag = "DownloadableApplications";

        /// <summary>
        /// Parameterless constructor behind the privilege gate. A successful call yields an object
        /// whose properties are all still default.
        /// </summary>
        internal MgrAppInfo()
        {
            if (PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform") == false)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// Copies one native sync-list record. This path does not run the privilege check itself.
        /// </summary>
        internal MgrAppInfo(Interop.AppSyncListData data)
        {
            // Debug trace marking entry into the sync-list copy. It helps match managed objects
            // with native records when diagnosing.
            Log.Debug(Tag, "MgrAppInfo in");
            StoreId = data.app_id;
            AppIcon = data.app_icon;
            AppPanelIcon = data.panel_icon;
            FirstScreenIcon = data.firstscreen_icon;
            Title = data.app_title;
            Version = data.app_version;
            UpdateDate = data.updated_date;
            Size = data.app_size;
            // Featured, State and IsDisplay keep their raw integers here. Unlike DownloadableApp,
            // which converts to AppsFeature and bool, this class does no conversion.
            Featured = data.app_featured;
            State = data.app_state;
            IconClorPick = data.icon_colorpick;
            FontClorPick = data.font_colorpick;
            IsDisplay = data.display;
            FirstScreenIconDir = data.firstscreen_icon_dir;
            // Any non-zero is_hidden_install value becomes true, and only zero becomes false.
            IsHiddenInstall = Convert.ToBoolean(data.is_hidden_install);
        }

        /// <summary>
        /// The downloadable app ID.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string StoreId { get; internal set; }

        /// <summary>
        /// Icon path of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string AppIcon { get; internal set; }

        /// <summary>
        /// Apps panel Icon path of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string AppPanelIcon { get; internal set; }

        /// <summary>
        ///  first_screen_icon pathne of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string FirstScreenIcon { get; internal set; }

        /// <summary>
        /// The title of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string Title { get; internal set; }

        /// <summary>
        /// The version of the app.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string Version { get; internal set; }

        /// <summary>
        /// UpdateDate of app
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string UpdateDate { get; set; }

        /// <summary>
        /// App Size
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public int Size { get; set; }

        /// <summary>
        /// Featured
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public int Featured { get; set; }

        /// <summary>
        /// app install state
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public int State { get; set; }

        /// <summary>
        /// iconClorPick
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string IconClorPick { get; internal set; }

        /// <summary>
        /// fontClorPick
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string FontClorPick { get; internal set; }

        /// <summary>
        /// app display flag
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public int IsDisplay { get; set; }

        /// <summary>
        /// first_screen_icon_dir
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public string FirstScreenIconDir { get; internal set; }

        /// <summary>
        /// The downloadable hidden app ID
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public bool IsHiddenInstall { get; internal set; }
    }


    /// <summary>
    /// The WASUtil class provide WAS utility funtion
    /// e.g. get used memory, get network speed
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class WASUtil
    {
        /// <summary>
        /// Log tag for the success and failure messages of the WAS queries.
        /// </summary>
        private const string Tag = "DownloadableApplications";

        /// <summary>
        /// used memory param
        /// </summary>
        /// <param name="usedMemory">get param</param>
        /// <since_tizen> 4 </since_tizen>
        public void GetUsedMemory(out string usedMemory)
        {
            // Each query checks the privilege itself before calling native code, so a WASUtil
            // instance alone grants no access.
            bool ret = PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform");
            if (ret == false)
            {
                // Thrown before the native call, so no native request is made without the
                // privilege.
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            // The native call fills usedMemory directly. A return value of zero is the only
            // success code, and any other code counts as failure.
            int rst = WASGetUsedMemory(out usedMemory);
            if (rst != 0)
            {
                // The error is logged before throwing, so the failure is recorded even when a
                // caller catches the exception.
                Log.Error(Tag, string.Format("Call get usedMemeoy api fail "));
                // The native return code is not included in the exception. Callers see only that
                // the request failed.
                throw new DownLoadableAppException("Send get used memory to Webappservice module fail");
            }

            Log.Info(Tag, string.Format("Call get usedMemeoy api ok "));
            // The value is logged as the string that came back. This method does no parsing or
            // unit conversion.
            Log.Info(Tag, string.Format("UsedMemeoy {0}", usedMemory));
        }

        /// <summary>
        /// network speed param
        /// </summary>
        /// <param name="netWorkSpeed">get param</param>
        /// <since_tizen> 4 </since_tizen>
        public void GetNetWorkSpeed(out string netWorkSpeed)
        {
            // Same privilege gate as GetUsedMemory. It runs on every call and is not cached.
            bool ret = PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform");
            if (ret == false)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }

            // The native call writes netWorkSpeed directly. Zero means success and any non-zero
            // result is treated as failure.
            int rst = WASGetNetWorkSpeed(out netWorkSpeed);
            if (rst != 0)
            {
                Log.Error(Tag, string.Format("Call get network speed api fail "));
                // This exception is the only failure signal. The native result code is not passed
                // on.
                throw new DownLoadableAppException("Send get network speed rquest to Webappservice module fail");
            }

            Log.Info(Tag, string.Format("Call get network speed api ok "));
            // The speed stays an uninterpreted string, so callers must parse it themselves.
            Log.Info(Tag, string.Format("NetWorkSpeed {0}", netWorkSpeed));
        }
    }
}
