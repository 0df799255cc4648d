using System;
using System.Collections.Generic;
using static Interop;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// SyncState : WAS_TV_SYNC_NOTSYNC, WAS_TV_SYNC_DOING, WAS_TV_SYNC_DONE
    /// </summary> 
    public enum WASDBSyncState
    {
        /// <summary>
        /// Not Sync
        /// </summary> 
        WAS_TV_SYNC_NOTSYNC,

        /// <summary>
        /// Doing
        /// </summary> 
        WAS_TV_SYNC_DOING,

        /// <summary>
        /// Done
        /// </summary> 
        WAS_TV_SYNC_DONE,

        /// <summary>
        /// Unknown
        /// </summary> 
        SETUP_UNKNOWN,

        /// <summary>The name the home screen uses for a finished sync.</summary>
        Success = WAS_TV_SYNC_DONE,
    }

    /// <summary>
    /// Lock type LOCKED or UNLOCKED or NOT_SUPPORT
    /// </summary> 
    public enum AppLock
    {
        /// <summary>
        /// Locked
        /// </summary> 
        LOCKED = 0,

        /// <summary>
        /// Unlocked
        /// </summary> 
        UNLOCKED,

        /// <summary>
        /// Not support
        /// </summary> 
        NOT_SUPPORT = 255,
    }

    /// <summary>
    /// downloadable application viewmode for app list 
    /// </summary> 
    public enum APPViewMode
    {
        /// <summary>
        ///  MAIN_VIEW
        /// </summary> 
        MAIN_VIEW = 0,

        /// <summary>
        ///  FIRST_VIEW
        /// </summary> 
        FIRST_VIEW = 1,

        /// <summary>
        ///  ALL_VIEW
        /// </summary> 
        ALL_VIEW = 2,

        /// <summary>
        ///  HIDDEN_VIEW
        /// </summary> 
        HIDDEN_VIEW = 3,

        /// <summary>
        ///  CUSTOM
        /// </summary> 
        CUSTOM = 4,

        /// <summary>
        ///  CUSTOM 2
        /// </summary> 
        CUSTOM2 = 5,

        /// <summary>
        ///  GROUP
        /// </summary> 
        GROUP = 6,

        /// <summary>
        ///  APPS
        /// </summary> 
        APPS = 7,

        /// <summary>
        ///  HOMETHEME
        /// </summary> 
        HOMETHEME = 8,

        /// <summary>
        ///  ALL
        /// </summary> 
        ALL = 255,

        /// <summary>
        ///  UPDATED: the installed apps as the home screen lists them after an update
        /// </summary>
        UPDATED = 9,
    }

    /// <summary>
    /// app feature
    /// </summary> 
    public enum APPFeature
    {
        /// <summary>
        ///  FEATURED_NORMAL
        /// </summary> 
        FEATURED_NORMAL = 0,

        /// <summary>
        ///  FEATURED_UPDATEABLE
        /// </summary> 
        FEATURED_UPDATEABLE = 10,

        /// <summary>
        ///  FEATURED_ALL
        /// </summary> 
        FEATURED_ALL = 255,

        /// <summary>The name the home screen uses for all features.</summary>
        ALL = FEATURED_ALL,
    };

    /// <summary>
    /// AppDB Class.
    /// </summary>
    public class AppDB
    {
        private const string Tag = "DownloadableApplications";
        private bool AllowUse = false;

        /// <summary>
        /// Constructor for AppDB. 
        /// </summary>
        public AppDB()
        {
            // The privilege is checked once per instance, so a grant or revoke after construction
            // is not seen by this object.
            AllowUse = PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform");
        }

        /// <summary>
        /// GetDBSyncStatus.
        /// Obtain whether or not the data in WASDB is synchronized. ( WAS_TV_SYNC_NOTSYNC / WAS_TV_SYNC_DOING / WAS_TV_SYNC_DONE )
        /// </summary>
        public void GetDBSyncStatus(out WASDBSyncState SyncState)
        {
            // Every public method repeats this guard first, so no native call is made without the
            // privilege.
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            Log.Info(Tag, string.Format("Have privilege"));
            int res;
            WASDBAPI.was_tv_sync_status_e tempSyncState;
            res = WASDBAPI.WASGetTVSyncStatus(out tempSyncState);
            if (res != 0)
            {
                // The out value is assigned before throwing because C# requires out parameters to
                // be set on every path that returns normally; the exception still reaches the
                // caller.
                SyncState = WASDBSyncState.SETUP_UNKNOWN;
                Log.Info(Tag, string.Format("No sync state in WASDB, res {0}", res));
                throw new DownLoadableAppException("No sync state in WASDB, ret is " + res);
            }
            // Direct cast from the native enum: the first three WASDBSyncState members must keep
            // the same numbers as the native sync states. SETUP_UNKNOWN is only set here on
            // failure.
            SyncState = (WASDBSyncState)tempSyncState;
            Log.Info(Tag, string.Format("SyncState = {0} ", SyncState));
        }

        /// <summary>
        /// GetAppRating.
        /// Obtain the rate of the downloadable application specified using the Store ID. (If this value is 0, it means "All" or "Reserved", and its allowable area is from 1 to 5.)
        /// </summary>
        public void GetAppRating(string storeid, out int apprating)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            int res;

            res = WASDBAPI.WASGetAppRating(storeid, out apprating);
            if (res != 0)
            {
                // -1 marks a failed read, outside the 0 to 5 rating range, though the exception
                // means callers normally never see it.
                apprating = -1;
                Log.Info(Tag, string.Format("{0} is not in WASDB, res {1}", storeid, res));
                throw new DownLoadableAppException(storeid + " this app is not in WASDB, ret is " + res);
            }
            Log.Info(Tag, string.Format("StoreId = {0} AppRating = {1} ", storeid, apprating));
        }

        /// <summary>
        /// SetAppRating.
        /// Set the rating of the downloadable application specified using the Store ID. (If this value is 0, it means "All" or "Reserved", and its allowable area is from 1 to 5.)
        /// </summary>
        public void SetAppRating(string storeid, int appRating)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            int res;

            res = WASDBAPI.WASSetAppRating(storeid, appRating);
            if (res != 0)
            {
                Log.Error(Tag, string.Format("{0} set app rating fail, res {1}", storeid, res));
                throw new DownLoadableAppException(storeid + " set app rating fail, ret is " + res);
            }
            Log.Info(Tag, string.Format("StoreId = {0} AppRating = {1} ", storeid, appRating));
        }

        /// <summary>
        /// GetEmanualId.
        /// Obtain the Store ID of the E-manual as a downloadable application.
        /// </summary>
        public void GetEmanualId(out string storeid)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            int res;

            res = WASDBAPI.WASGetEmanualID(out storeid);
            if (res != 0)
            {
                // Empty string is assigned before the throw so the out parameter is always set.
                storeid = string.Empty;
                Log.Error(Tag, string.Format("Emanual is not installed in WASDB, res {0}", res));
                throw new DownLoadableAppException("Emanual is not installed in WASDB, ret is " + res);
            }
            Log.Info(Tag, string.Format("GetEmanualId: {0}", storeid));
        }

        /// <summary>
        /// Transform AppInfoData array to c# list.
        /// </summary>
        private List<DownloadableApp> MarshalAppInfoStructArrayToList(IntPtr app_list, int listCount)
        {
            List<DownloadableApp> AppList = new List<DownloadableApp>();
            // Size is taken from the managed layout of AppInfoData, which must match the native
            // element size or every element after the first is read from the wrong offset.
            int structSize = Marshal.SizeOf<AppInfoData>();
            Log.Info(Tag, string.Format("size {0} listCount {1}", structSize, listCount));
            for (int i = 0; i < listCount; i++)
            {
                // A null list pointer with a nonzero count stops the walk and returns whatever was
                // read so far, which is an empty list when the pointer is null from the start.
                if (IntPtr.Zero != app_list)
                {
                    AppInfoData structData = Marshal.PtrToStructure<AppInfoData>(app_list);
                    AppList.Add(new DownloadableApp(structData));
                    // Advances by one native struct size per element, so the native list must be a
                    // contiguous array of AppInfoData. For example, with a 400-byte struct the
                    // third element is read at base + 800.
                    app_list = (IntPtr)(app_list.ToInt64() + structSize);
                }
                else
                {
                    Log.Error(Tag, "app_list is NULL,db list count " + listCount);
                    break;
                }
            }
            return AppList;
        }

        /// <summary>
        /// Obtain downloadable app list.
        ///// <param name="Feature">The Downloadable application Featured value rendered for the downloadable application list to be obtained</param>
        ///// <param name="ViewMode">The Downloadable application mode rendered for the downloadable application list to be obtained</param>
        ///// return List of DownloadableApp
        /// </summary>
        public List<DownloadableApp> GetAppList(APPFeature Feature = APPFeature.FEATURED_ALL, APPViewMode ViewMode = APPViewMode.CUSTOM)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            int GetCount = 0;
            int i = 0;
            int res = 0;
            WASDBAPI.was_app_filter_s AppFilter = new WASDBAPI.was_app_filter_s();
            AppFilter.app_featured = (int)Feature;
            // 0xFFFF in these filter fields is passed for premium-game and app-type alike, so only
            // the featured value and view mode come from the caller.
            AppFilter.is_premium_game =   0xFFFF;
            AppFilter.app_type =  0xFFFF;  //    was_app_type_s
            // Both indexes stay 0 and are passed through unchanged; no caller value reaches them.
            int start_index = 0; // temp no
            int end_index = 0;  //temp no
            // The public enum is cast straight to the native enum, so the numeric values of
            // APPViewMode must stay equal to the native view modes.
            WASDBAPI.was_app_viewmode_e ViewMode0 = (WASDBAPI.was_app_viewmode_e)ViewMode;
            IntPtr app_list = IntPtr.Zero;

            //Obtains all downloadable applications stored in the WASDB using the filter specified by the user.
            res = WASDBAPI.WASGetAppList(AppFilter, ViewMode0, start_index, end_index, out app_list, out GetCount);
            if (res != 0)
            {
                Log.Error(Tag, string.Format("NO app is installed in WASDB, res {0}", res));
                throw new DownLoadableAppException("NO app is installed in WASDB, ret is " + res);
            }
            List<DownloadableApp> DownloadableAppList1 = MarshalAppInfoStructArrayToList(app_list, GetCount);
            Log.Info(Tag, DownloadableAppList1.Count.ToString());
            for (i = 0; i < DownloadableAppList1.Count; i++)
            {
                Log.Info(Tag, string.Format("StoreId={0}, AppId={1}, Title={2}, Version={3}, IsLocked={4}, InstalledPath={5}\r\nIconPath={6}, AppsPanelIconPath={7}, InstallDate={8}, PackageName={9}, WidgetCategory={10}, Runtitle={11}, Type={12}, IconColorPick={13},\r\nTitleFontColorPick={14},FirstscreenIconPath={15}, Gamepad={16}, FirstscreenIconDir={17}, Size={18}, UseCount={19}, AppIndex={20}, Featured={21},\r\nAppType={22},InstallState={23}, IsHidden={24}", DownloadableAppList1[i].StoreId, DownloadableAppList1[i].AppId, DownloadableAppList1[i].Title, DownloadableAppList1[i].Version, DownloadableAppList1[i].IsLocked, DownloadableAppList1[i].InstalledPath, DownloadableAppList1[i].IconPath, DownloadableAppList1[i].AppsPanelIconPath, DownloadableAppList1[i].InstallDate, DownloadableAppList1[i].PackageName, DownloadableAppList1[i].WidgetCategory, DownloadableAppList1[i].Runtitle, DownloadableAppList1[i].Type, DownloadableAppList1[i].IconColorPick, DownloadableAppList1[i].TitleFontColorPick, DownloadableAppList1[i].FirstscreenIconPath, DownloadableAppList1[i].Gamepad, DownloadableAppList1[i].FirstscreenIconDir, DownloadableAppList1[i].Size, DownloadableAppList1[i].UseCount, DownloadableAppList1[i].AppIndex, DownloadableAppList1[i].Featured, DownloadableAppList1[i].AppType, DownloadableAppList1[i].InstallState, DownloadableAppList1[i].IsHidden));
                Log.Info(Tag, string.Format("StoreId={0},IsSupportVoice={1}, IsSupportGesture={2}, IsNetwork={3}, IsRemovable={4}, IsDisplay={5},\r\nIsMultiScreen={6},Rating={7}, IsPremiumGame={8}, IsNeedLogin={9}, IsNeedUpdate={10}, InstalledSourceType={11}, IsUpdated={12}, IsTicker={13},\r\nIsMultiScreen2={14},IsMultiTasking={15}, IsUSBApp={16}, IsAgeAuth={17}, AgeLimit={18}, IsNeedUninstall={19}, AmbientScreenSupport={20},\r\nIsIconMultilangSupport={21}, AmbientIconPath={22}, LaunchType={23}, HbbTV={24}, NativeID={25}, WaitingScreenType={26}, LaunchUserData={27},\r\nIsTransparentSupport={28}, IsPartialOverlaySupport={29}, IsWebsdiSupport={30}, IsDiskCache={31}, IsForceLaunchSupport={32},ContentID = {33}", DownloadableAppList1[i].StoreId, DownloadableAppList1[i].IsSupportVoice, DownloadableAppList1[i].IsSupportGesture, DownloadableAppList1[i].IsNetwork, DownloadableAppList1[i].IsRemovable, DownloadableAppList1[i].IsDisplay, DownloadableAppList1[i].IsMultiScreen, DownloadableAppList1[i].Rating, DownloadableAppList1[i].IsPremiumGame, DownloadableAppList1[i].IsNeedLogin, DownloadableAppList1[i].IsNeedUpdate, DownloadableAppList1[i].InstalledSourceType, DownloadableAppList1[i].IsUpdated, DownloadableAppList1[i].IsTicker, DownloadableAppList1[i].IsMultiScreen2, DownloadableAppList1[i].IsMultiTasking, DownloadableAppList1[i].IsUSBApp, DownloadableAppList1[i].IsAgeAuth, DownloadableAppList1[i].AgeLimit, DownloadableAppList1[i].IsNeedUninstall, DownloadableAppList1[i].AmbientScreenSupport, DownloadableAppList1[i].IsIconMultilangSupport, DownloadableAppList1[i].AmbientIconPath, DownloadableAppList1[i].LaunchType, DownloadableAppList1[i].HbbTV, DownloadableAppList1[i].NativeID, DownloadableAppList1[i].WaitingScreenType, DownloadableAppList1[i].LaunchUserData, DownloadableAppList1[i].IsTransparentSupport, DownloadableAppList1[i].IsPartialOverlaySupport, DownloadableAppList1[i].IsWebsdiSupport, DownloadableAppList1[i].IsDiskCache, DownloadableAppList1[i].IsForceLaunchSupport, DownloadableAppList1[i].ContentID));
            }
            return DownloadableAppList1;
        }

        /// <summary>
        /// GetAppId.
        /// Obtain the app ID of the downloadable application with the specified Store ID.
        /// </summary>
        public string GetAppId(string storeid)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            // Throws through GetDownloadableApp when the id is not found, so a null app is never
            // dereferenced here.
            DownloadableApp GetApp = GetDownloadableApp(storeid);

            Log.Info(Tag, string.Format("storeId {0} AppId {1}", storeid, GetApp.AppId));
            return GetApp.AppId;
        }

        /// <summary>   
        /// GetDownloadableApp.
        /// Obtain the downloadable application with the app ID or Store ID.
        /// </summary>
        public DownloadableApp GetDownloadableApp(string id)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            int res;
            AppInfoData ApplicationInfo;
            // The id may be either an app ID or a Store ID; the native call decides which one
            // matches.
            res = WASDBAPI.WASGetAppInfo(id, out ApplicationInfo);
            if (res != 0)
            {
                Log.Info(Tag, string.Format("{0} dose not exist in WASDB, res {1}", id, res));
                throw new DownLoadableAppException(id + " this app dose not exist in WASDB, ret is " + res);
            }
            return new DownloadableApp(ApplicationInfo);
        }

        /// <summary>
        /// GetStoreIdByRuntitle.
        /// Obtain the Store ID of the downloadable application with the runtitle specified.
        /// </summary>
        public void GetStoreIdByRuntitle(string runtitle,out string storeid)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            int res;
            Log.Info(Tag, "GetStoreIdByRuntitle in");
            res = WASDBAPI.WASGetAppidByRuntitle(runtitle, out storeid);
            if (res != 0)
            {
                // The out id is set to empty before the throw, as C# requires for out parameters.
                storeid = string.Empty;
                Log.Info(Tag, string.Format("runtitle: {0} dose not exist in WASDB res {1}", runtitle, res));
                throw new DownLoadableAppException(runtitle + " this app dose not exist in WASDB, ret is " + res);
            }
            Log.Info(Tag, string.Format("runtitle: {0} storeid {1}", runtitle, storeid));
        }

        /// <summary>
        /// SetAppLock.
        /// Set the lock status of the downloadable application specified using the store ID.
        /// The value for setting the lock status of the downloadable application is LOCKED or UNLOCKED.
        /// </summary>
        public void SetAppLock(string storeid, AppLock isLock)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            int res;
            Log.Info(Tag, string.Format("SetAppLock in {0} setlock {1}", storeid, isLock));

            // The enum is passed as its number, so LOCKED is 0, UNLOCKED 1, and NOT_SUPPORT 255 if
            // passed in.
            res = WASDBAPI.WASSetAppLock(storeid, (int)isLock);
            if (res != 0)
            {
                Log.Error(Tag, string.Format("{0} set app lock fail , res {1}", storeid, res));
                throw new DownLoadableAppException(storeid + " set app lock fail, ret is " + res);
            }
            Log.Info(Tag, string.Format("SetAppLock out {0} setlock {1}", storeid, isLock));
        }

        /// <summary>
        /// Check whether the user certification method that provides the downloadable application specified using the Store ID is ISP(Internet Service Provider)
        /// </summary>
        public bool CheckAppIsISP(string storeid)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            bool res1 = true;
            int res;
            Log.Info(Tag, string.Format("CheckAppIsISP in storeid {0} ", storeid));
            res = WASDBAPI.WASIsISPApp(storeid);
            // Any nonzero native result, error or plain "no", is reported as false; these checks
            // never throw for an unknown id.
            if (res != 0)
            {
                Log.Info(Tag, string.Format("{0} is not isp app, res {1}", storeid, res));
                res1 = false;
            }
            Log.Info(Tag, string.Format("CheckAppIsISP out storeid {0} is {1} ", storeid, res1));
            return res1;
        }

        /// <summary>
        /// Check whether the downloadable application specified using the Store ID is a hybrid application?
        /// </summary>
        public bool CheckAppIsHybrid(string storeid)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            bool ret1 = true;
            int res;
            Log.Info(Tag, string.Format("CheckAppIsHybrid in storeid {0} ", storeid));
            // Same mapping as the ISP check: only a zero result means true.
            res = WASDBAPI.WASIsHybridApp(storeid);
            if (res != 0)
            {
                Log.Info(Tag, string.Format("{0} is not hybrid app, res {1}", storeid, res));
                ret1 = false;
            }
            Log.Info(Tag, string.Format("CheckAppIsHybrid out storeid {0} is {1} ", storeid, ret1));
            return ret1;
        }

        /// <summary>
        /// Check whether the downloadable application specified using the Store ID is in the process of being installed?
        /// </summary>
        public bool CheckAppIsInstalling(string storeid)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            bool ret1 = true;
            int res;
            Log.Info(Tag, string.Format("CheckAppIsInstalling in storeid {0} ", storeid));
            // Only a zero result means the app is currently installing.
            res = WASDBAPI.WASCheckingIsInstalling(storeid);
            if (res != 0)
            {
                Log.Info(Tag, string.Format("{0} is not installing app, res {1}", storeid, res));
                ret1 = false;
            }
            Log.Info(Tag, string.Format("CheckAppIsInstalling out storeid {0} is {1} ", storeid, ret1));
            return ret1;
        }

        /// <summary>
        /// Check whether the downloadable application specified using the Store ID has been updated
        /// </summary>
        public bool CheckUpdatePopup(string id)
        {
            if (!AllowUse)
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            bool ret1 = true;
            int res;

            // Zero means true; any other result, including a failed lookup, is returned as false
            // rather than thrown.
            res = WASDBAPI.WASCheckUpdatePopup(id);
            if (res != 0)
            {
                Log.Info(Tag, string.Format("Id = {0} call check update popup, res = {1}", id, res));
                ret1 = false;
            }
            Log.Info(Tag, string.Format("CheckUpdatePopup storeid {0} is {1} ", id, ret1));
            return ret1;
        }
    }
}
