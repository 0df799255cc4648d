/*
 * Turns notifications from the native app manager interface into managed events and per-request
 * callbacks. One lazily created instance holds delegates that forward native install, sync,
 * auto-update, launch and reset notifications to handler methods. Each handler maps the native
 * event type to a managed result value and raises the matching event. List notifications walk a
 * native array of structs and give subscribers a managed list. Per-request handlers sit in a
 * static dictionary under an integer key that travels through the native userData pointer. The
 * static notify methods look that key up, call the stored handler, and drop the entry on the
 * events the code treats as final.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using static Interop;
using static Interop.WASManagerAPI;
using static Tizen.TV.DownloadableApplications.AppManager;

using Tizen.TV.Application.Utility;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    internal class Bridge
    {
        /// <summary>
        /// Log tag passed to every Log call in this class.
        /// </summary>
        private const string Tag = "DownloadableApplications";
        /// <summary>
        /// Signature of the private Terminated event; AppNotifyCallBack raises it with a null
        /// sender.
        /// </summary>
        private delegate void NotifyCallBackEventHandler(object sender, NotifyCallBackEventArgs e);
        /// <summary>
        /// Kind of install registration; InstallNotifyCallBack reads it to decide which event types
        /// end a registration and remove its dictionary entry.
        /// </summary>
        internal enum TypeInstall
        {
            TypeInstallUninstall = 0,
            TypeMultiInstallUninstall = 1,
            /// <summary>
            /// Monitor registrations match neither removal branch in InstallNotifyCallBack, so
            /// their entries stay in the dictionary after every event.
            /// </summary>
            TypeMonitor = 2
        }

        /// <summary>
        /// app notify information
        /// </summary>
        internal class StorCallBackInfo
        {
            /// <summary>
            /// Each Store method below fills exactly one of the three handler properties, and the
            /// notify method that reads an entry calls only its own handler.
            /// </summary>
            public InstallEventHandler InstallHandler { get; set;}
            public RequestStoreidHandler StoreidHandler { get; set;}
            public BuiltinAppServiceResetHandler BuiltinResetHandler { get; set;}
            public TypeInstall Einstall { get; set;}
            /// <summary>
            /// The caller's own context pointer, handed back to the handler; it is separate from
            /// the dictionary key that arrives in the native userData.
            /// </summary>
            public IntPtr UserData { get; set;}
            public StorCallBackInfo()
            {
                // Entries made by StoreRequestStoreidCallBack and StoreBuiltinServiceResetCallBack
                // keep this default; only InstallNotifyCallBack reads it.
                Einstall = TypeInstall.TypeInstallUninstall;
                UserData = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Raw copy of one native notification; SyncNotifyCallBack builds it only for logging, and
        /// AppNotifyCallBack passes it unchanged to Terminated.
        /// </summary>
        internal class NotifyCallBackEventArgs: EventArgs
        {
            public string storeId;
            public CallBackType type;
            public int progress;
            public int result;
            public IntPtr userData;
        }

        /// <summary>
        /// Singleton
        /// </summary>
        private static object _lock = new object();
        private static Bridge _instance = null;
        public static Bridge Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from creating two
                // instances.
                if(_instance == null)
                {
                    lock(_lock)
                    {
                        if(_instance == null)
                        {
                            _instance = new Bridge();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The native-notify delegates are built once in the constructor and held in instance
        /// fields, so each delegate object stays reachable for as long as the singleton lives.
        /// </summary>
        internal was_app_notify_cb syncResulthandler;
        /// <summary>
        /// SyncResultNotify gets one event per recognised sync notification; SyncListNotify gets
        /// the marshalled app list.
        /// </summary>
        public event SyncEventHandler SyncResultNotify;
        public event SyncListEventHandler SyncListNotify;
        internal WASManagerAPI.was_app_list_cb synclisthandler;

        internal was_app_notify_cb launchandler;
        /// <summary>
        /// Static, unlike the other events, because LaunchNotifyCallBack is static and has no
        /// instance to raise it from.
        /// </summary>
        public static event AppLaunch.LaunchStatusChangedEventHandler LaunchStatusChanged;

        /// <summary>
        /// Auto-update counterparts of the sync fields, feeding AutoUpdateListNotifyCallBack and
        /// AutoUpdateNotifyCallBack; AppNotifyCallBack also raises AutoUpdateResultNotify.
        /// </summary>
        internal WASManagerAPI.was_app_list_cb autoupdate_listhandler;
        internal was_app_notify_cb autoupdate_resulthandler;
        public event AutoUpdateEventHandler AutoUpdateResultNotify;
        public event AutoUpdateListEventHandler AutoUpdateListNotify;

        /// <summary>
        /// These three point at static methods that route each notification by dictionary key
        /// rather than through an event.
        /// </summary>
        internal was_app_notify_cb installhandler;
        internal WASManagerAPI.was_app_id_notify_cb requeststoreidhandler;
        internal WASManagerAPI.was_builtin_app_service_reset_cb builtinAppServiceResethandler;

        /// <summary>
        /// Raised only by AppNotifyCallBack, for both terminate and terminate-failed notifications.
        /// </summary>
        private event NotifyCallBackEventHandler Terminated;
        private Bridge()
        {
            // Handlers for instance methods are lambdas that capture this; the static handlers
            // further down are bound directly as method groups.
            syncResulthandler = (string appId, CallBackType type, int progress, int result, IntPtr userDat) =>
            {
                SyncNotifyCallBack(appId, type, progress, result, userDat);
            };

            synclisthandler = (IntPtr userData, int result, IntPtr appsinfo, uint count) =>
            {
                ListNotifyCallBack(userData, result, appsinfo, count);
            };
            launchandler = LaunchNotifyCallBack;

            autoupdate_listhandler = (IntPtr userData, int result, IntPtr appsinfo, uint count) =>
            {
                AutoUpdateListNotifyCallBack(userData, result, appsinfo, count);
            };

            autoupdate_resulthandler = (string appId, CallBackType type, int progress, int result, IntPtr userDat) =>
            {
                AutoUpdateNotifyCallBack(appId, type, progress, result, userDat);
            };

            installhandler = InstallNotifyCallBack;

            requeststoreidhandler = RequestStoreidNotifyCallBack;

            builtinAppServiceResethandler = (CallBackType type, int progress, IntPtr userDat) =>
            {
                BuiltinAppServiceResetNotifyCallBack(type, progress, userDat);
            };
        }

        /// <summary>
        /// Builds one LaunchStatusChangedEventArgs with the id, user data and the result cast to a
        /// launch error code. It then sets State from the event type and raises
        /// LaunchStatusChanged. Types other than the six listed are logged and dropped without an
        /// event.
        /// </summary>
        internal static void LaunchNotifyCallBack(string appId, CallBackType type, int progress, int result, IntPtr userData)
        {
            AppLaunch.LaunchStatusChangedEventArgs eArgs = new AppLaunch.LaunchStatusChangedEventArgs();
            eArgs.StoreId = appId;
            eArgs.UserData = userData;
            eArgs.Errorcode = (AppLaunch.LaunchedErrCode)result;

            Log.Info(Tag, string.Format("LaunchNotifyCallBack in appId {0} type {1} result {2}", appId, type, result));

            switch (type)
            {
                case CallBackType.WAS_EVENT_LAUNCH_START:
                    eArgs.State = AppLaunch.LanchedState.LaunchStart;
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_LAUNCH_START");
                    LaunchStatusChanged?.Invoke(eArgs);
                    break;

                case CallBackType.WAS_EVENT_LAUNCHED:
                    eArgs.State = AppLaunch.LanchedState.Launched;
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_LAUNCHED");
                    LaunchStatusChanged?.Invoke(eArgs);
                    break;

                case CallBackType.WAS_EVENT_SHOWED:
                    eArgs.State = AppLaunch.LanchedState.Showed;
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_SHOWED");
                    LaunchStatusChanged?.Invoke(eArgs);
                    break;

                case CallBackType.WAS_EVENT_LAUNCH_FAILED:
                    eArgs.State = AppLaunch.LanchedState.Fail;
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_LAUNCH_FAILED");
                    LaunchStatusChanged?.Invoke(eArgs);
                    break;

                case CallBackType.WAS_EVENT_RESUME:
                    eArgs.State = AppLaunch.LanchedState.Resume;
                    Log.Info(Tag, "WAS_EVENT_RESUME");
                    LaunchStatusChanged?.Invoke(eArgs);
                    break;

                case CallBackType.WAS_EVENT_RESUME_FAILED:
                    eArgs.State = AppLaunch.LanchedState.ResumeFail;
                    Log.Info(Tag, "WAS_EVENT_RESUME_FAILED");
                    LaunchStatusChanged?.Invoke(eArgs);
                    break;
            }
            return;
        }

        /// <summary>
        /// Maps one sync notification to a SyncResult and raises SyncResultNotify. The event args
        /// start with an empty StoreId, zero Progress and ErrNone, and each case overrides only
        /// what applies. Per-app events set StoreId, start and progress events set Progress, and
        /// failure, cancel and download-success events take ErrorCode from result.
        /// </summary>
        internal void SyncNotifyCallBack(string appId, CallBackType type, int progress, int result, IntPtr userData)
        {
            // This raw copy is only written to the log below; no event receives it.
            NotifyCallBackEventArgs e = new NotifyCallBackEventArgs();
            e.storeId = appId;
            e.type = type;
            e.progress = progress;
            e.result = result;
            e.userData = userData;
            Log.Info(Tag, string.Format("SyncNotifyCallBack in type {0}", type));
            Log.Info(Tag, string.Format("storeId={0}, progress={1}, result={2}, type={3}", e.storeId, e.progress.ToString(), e.result.ToString(), e.type.ToString()));
            // Example: a download-progress event for app A at 40 gives StoreId A, Progress 40 and
            // ErrNone. An install-success event for A gives StoreId A with Progress left at 0.
            SyncResultEventArgs eArgs = new SyncResultEventArgs();
            eArgs.StoreId = string.Empty;
            eArgs.Progress = 0;
            eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
            eArgs.UserData = userData;
            switch (type)
            {
                case CallBackType.WAS_EVENT_INSTALL_START:
                    eArgs.Result = SyncResult.SyncInstallStart;
                    eArgs.StoreId = appId;
                    eArgs.Progress = progress;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_PROGRESS:
                    eArgs.Result = SyncResult.SyncDownloadProgress;
                    eArgs.StoreId = appId;
                    eArgs.Progress = progress;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_SUCCESS:
                    eArgs.Result = SyncResult.SyncDownloadSuccess;
                    eArgs.StoreId = appId;
                    // Download success copies result into ErrorCode, while install and uninstall
                    // success force ErrNone.
                    eArgs.ErrorCode = (ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_FAILED:
                    eArgs.Result = SyncResult.SyncDownloadFail;
                    eArgs.StoreId = appId;
                    eArgs.ErrorCode = (ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_CANCELED:
                    eArgs.Result = SyncResult.SyncDownloadCancel;
                    eArgs.StoreId = appId;
                    eArgs.ErrorCode = (ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_INSTALL_PROGRESS:
                    eArgs.Result = SyncResult.SyncInstallProgress;
                    eArgs.StoreId = appId;
                    eArgs.Progress = progress;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_INSTALL_SUCCESS:
                    eArgs.Result = SyncResult.SyncInstallSuccess;
                    eArgs.StoreId = appId;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_INSTALL_FALIED:
                    eArgs.Result = SyncResult.SyncInstallFail;
                    eArgs.StoreId = appId;
                    eArgs.ErrorCode = (ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_UNINSTALL_START:
                    eArgs.Result = SyncResult.SyncUnInstallStart;
                    eArgs.StoreId = appId;
                    eArgs.Progress = progress;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_UNINSTALL_PROGRESS:
                    eArgs.Result = SyncResult.SyncUnInstallProgress;
                    eArgs.StoreId = appId;
                    eArgs.Progress = progress;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_UNINSTALL_SUCCESS:
                    eArgs.Result = SyncResult.SyncUnInstallSuccess;
                    eArgs.StoreId = appId;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_UNINSTALL_FAILED:
                    eArgs.Result = SyncResult.SyncUnInstallFail;
                    eArgs.StoreId = appId;
                    eArgs.ErrorCode = (ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                // The whole-sync results set no store id, so subscribers see string.Empty and
                // Progress 0.
                case CallBackType.WAS_EVENT_APP_SYNC_COMPLETED:
                    eArgs.Result = SyncResult.SyncSuccess;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_APP_SYNC_UNINSTALL_COMPLETED:
                    eArgs.Result = SyncResult.SyncUninstallComplete;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_APP_SYNC_INSTALL_COMPLETED:
                    eArgs.Result = SyncResult.SyncInstallComplete;
                    eArgs.ErrorCode = ErrorCodeEnum.ErrNone;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                case CallBackType.WAS_EVENT_APP_SYNC_FAILED:
                    eArgs.Result = SyncResult.SyncFail;
                    eArgs.ErrorCode = (ErrorCodeEnum)result;
                    SyncResultNotify?.Invoke(this, eArgs);
                    break;
                // Plugin events are recognised but raise nothing; any other unlisted type also
                // falls through without an event.
                case CallBackType.WAS_EVENT_INSTALL_PLUGIN:
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_PLUGIN_FAILED:
                    break;
                case CallBackType.WAS_EVENT_INSTALL_PLUGIN_SUCCESS:
                    break;
                case CallBackType.WAS_EVENT_INSTALL_PLUGIN_FAILED:
                    break;
            }
        }

        /// <summary>
        /// Handles notifications outside the sync flow. Restore events are only logged, and
        /// auto-update completion raises AutoUpdateResultNotify with a null sender. Both terminate
        /// outcomes raise Terminated with the same raw args, so a subscriber tells them apart by
        /// e.type.
        /// </summary>
        internal void AppNotifyCallBack(string appId, CallBackType type, int progress, int result, IntPtr userData)
        {
            NotifyCallBackEventArgs e = new NotifyCallBackEventArgs();
            e.storeId = appId;
            e.type = type;
            e.progress = progress;
            e.result = result;
            e.userData = userData;
            Log.Info(Tag, string.Format("AppNotifyCallBack type {0}", type));
            Log.Info(Tag, string.Format("storeId1={0}, progress={1}, result={2}, type={3}", e.storeId, e.progress.ToString(), e.result.ToString(), e.type.ToString()));
            switch (type)
            {
                case CallBackType.WAS_EVENT_RM_RESTORE_SUCCESS:
                    break;
                case CallBackType.WAS_EVENT_RM_RESTORE_FAILED:
                    break;
                case CallBackType.WAS_EVENT_APP_AUTO_UPDATE_COMPLETE:
                    // Only Result and UserData are set here; StoreId, Progress and ErrorCode keep
                    // their defaults.
                    AutoUpdateResultEventArgs eArgs = new AutoUpdateResultEventArgs();
                    eArgs.Result = AutoUpdateResult.Success;
                    eArgs.UserData = userData;
                    AutoUpdateResultNotify?.Invoke(null, eArgs);
                    break;
                case CallBackType.WAS_EVENT_TERMINATE:
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_TERMINATE");
                    Terminated?.Invoke(null, e);
                    break;
                case CallBackType.WAS_EVENT_TERMINATE_FAILED:
                    Log.Info(Tag, "Interop.CallBackType.WAS_EVENT_TERMINATE_FAILED");
                    Terminated?.Invoke(null, e);
                    break;
            }
        }

        /// <summary>
        /// Unlike SyncNotifyCallBack, this copies StoreId and Progress for every type before the
        /// switch, so success and completion events also carry whatever progress the native side
        /// passed. ErrorCode comes from result only for download success, download failure, cancel
        /// and install failure.
        /// </summary>
        internal void AutoUpdateNotifyCallBack(string appId, CallBackType type, int progress, int result, IntPtr userData)
        {
            Log.Info(Tag, string.Format("AutoUpdateNotifyCallBack in type {0}", type));
            Log.Info(Tag, string.Format("appId={0}, progress={1}, result={2}, type={3}", appId, progress.ToString(), result.ToString(), type.ToString()));
            AutoUpdateResultEventArgs e = new AutoUpdateResultEventArgs();
            e.UserData = userData;
            e.StoreId = appId;
            e.Progress = progress;
            switch (type)
            {
                case CallBackType.WAS_EVENT_INSTALL_START:
                    e.Result = AutoUpdateResult.InstallStart;
                    e.ErrorCode = ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_PROGRESS:
                    e.Result = AutoUpdateResult.DownloadProgress;
                    e.ErrorCode = ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_SUCCESS:
                    e.Result = AutoUpdateResult.DownloadSuccess;
                    e.ErrorCode = (ErrorCodeEnum)result;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_FAILED:
                    e.Result = AutoUpdateResult.DownloadFailed;
                    e.ErrorCode = (ErrorCodeEnum)result;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_CANCELED:
                    e.Result = AutoUpdateResult.DownloadCanceled;
                    e.ErrorCode = (ErrorCodeEnum)result;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case CallBackType.WAS_EVENT_INSTALL_PROGRESS:
                    e.Result = AutoUpdateResult.InstallProgress;
                    e.ErrorCode = ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case CallBackType.WAS_EVENT_INSTALL_SUCCESS:
                    e.Result = AutoUpdateResult.InstallSuccess;
                    e.ErrorCode = ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case CallBackType.WAS_EVENT_INSTALL_FALIED:
                    e.Result = AutoUpdateResult.InstallFailed;
                    e.ErrorCode = (ErrorCodeEnum)result;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                case CallBackType.WAS_EVENT_APP_SYNC_INSTALL_COMPLETED:
                    e.Result = AutoUpdateResult.InstallCompleted;
                    e.ErrorCode = ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                // AppNotifyCallBack maps this same type to Success too, but with a null sender and
                // without StoreId or Progress.
                case CallBackType.WAS_EVENT_APP_AUTO_UPDATE_COMPLETE:
                    e.Result = AutoUpdateResult.Success;
                    e.ErrorCode = ErrorCodeEnum.ErrNone;
                    AutoUpdateResultNotify?.Invoke(this, e);
                    break;
                // Plugin events and any unlisted types raise no event.
                case CallBackType.WAS_EVENT_INSTALL_PLUGIN:
                    break;
                case CallBackType.WAS_EVENT_DOWNLOAD_PLUGIN_FAILED:
                    break;
                case CallBackType.WAS_EVENT_INSTALL_PLUGIN_SUCCESS:
                    break;
                case CallBackType.WAS_EVENT_INSTALL_PLUGIN_FAILED:
                    break;
            }
        }

        /// <summary>
        /// Copies listCount native AppSyncListData structs, laid out back to back from app_list,
        /// into MgrAppInfo objects in order. A zero listCount yields an empty list, and so does a
        /// null app_list, because the loop stops on its first pass.
        /// </summary>
        internal List<MgrAppInfo> MarshalSyncStructArrayToList(IntPtr app_list, uint listCount)
        {
            List<MgrAppInfo> appList = new List<MgrAppInfo>();

            // Marshal.SizeOf gives the unmanaged size of the struct, which is the stride between
            // entries.
            int structSize = Marshal.SizeOf<AppSyncListData>();
            Log.Info(Tag, string.Format("MarshalSyncStructArrayToList structSize {0}, listCount {1}, app_list {2}", structSize, listCount, app_list));
            for (int i = 0; i < listCount; i++)
            {
                if (IntPtr.Zero != app_list)
                {
                    // PtrToStructure copies the entry out of native memory into a managed
                    // AppSyncListData value before it is wrapped.
                    AppSyncListData objWithStructNat = Marshal.PtrToStructure<AppSyncListData>(app_list);
                    appList.Add(new MgrAppInfo(objWithStructNat));
                    // The cursor moves one struct size at a time through a contiguous native
                    // array. For example, with a 100-byte struct and a base of 1000, the entries
                    // are read at 1000, 1100 and 1200.
                    app_list = new IntPtr(app_list.ToInt64() + structSize);
                    Log.Error(Tag, "app_list" + app_list.ToString() + "list count " + listCount.ToString());
                }
                else
                {
                    Log.Error(Tag, "app_list is NULL,sync list count " + listCount.ToString());
                    break;
                }
            }
            Log.Info(Tag, string.Format("MarshalSyncStructArrayToList out"));

            return appList;
        }

        /// <summary>
        /// Turns a native app-list notification into MgrListEventArgs for SyncListNotify after
        /// logging each entry's fields. result is only logged and is not passed to subscribers.
        /// Count is taken from the marshalled list, so a null appsinfo with count 5 reports Count 0
        /// beside an empty list.
        /// </summary>
        internal void ListNotifyCallBack(IntPtr userData, int result, IntPtr appsinfo, uint count)
        {
            List<MgrAppInfo> appList = MarshalSyncStructArrayToList(appsinfo, count);
            int i = 0;
            Log.Error(Tag, "ListNotifyCallBack count " + count.ToString() + ", result" + result.ToString() + ", appsinfo " + appsinfo.ToString() + ", userData  " + userData.ToString() + ", count out" + appList.Count.ToString());
            for (i = 0; i < appList.Count; i++)
            {
                Log.Info(Tag, string.Format("StoreId={0}, State={1}, Title={2}, AppIcon={3}, AppPanelIcon={4},FirstScreenIcon={5},Version={6}, UpdateDate={7}, Size={8}, Featured={9}, IconClorPick={10}, FontClorPick={11}, IsDisplay={12}, FirstScreenIconDir={13}, HiddenInstall={14}",
                    appList[i].StoreId, appList[i].State, appList[i].Title, appList[i].AppIcon, appList[i].AppPanelIcon, appList[i].FirstScreenIcon, appList[i].Version, appList[i].UpdateDate, appList[i].Size, appList[i].Featured, appList[i].IconClorPick, appList[i].FontClorPick, appList[i].IsDisplay, appList[i].FirstScreenIconDir, appList[i].IsHiddenInstall));
            }

            MgrListEventArgs e = new MgrListEventArgs();
            e.UserData = userData;
            e.AppsList = appList;
            e.Count = (uint)appList.Count;

            SyncListNotify?.Invoke(this, e);
            Log.Info(Tag, string.Format("ListNotifyCallBack out"));

            return;
        }

        /// <summary>
        /// Uses the same marshalling as ListNotifyCallBack and raises AutoUpdateListNotify. Count
        /// here is the native count as given, so a null appsinfo with count 5 shows subscribers
        /// Count 5 beside an empty AppsList.
        /// </summary>
        internal void AutoUpdateListNotifyCallBack(IntPtr userData, int result, IntPtr appsinfo, uint count)
        {
            List<MgrAppInfo> appList = MarshalSyncStructArrayToList(appsinfo, count);
            int i = 0;

            Log.Info(Tag, string.Format("AutoUpdateListNotifyCallBack count {0}", count));
            for (i = 0; i < appList.Count; i++)
            {
                Log.Info(Tag, string.Format("StoreId={0}, State={1}, Title={2}, AppIcon={3}, AppPanelIcon={4}, FirstScreenIcon={5} Version={6},UpdateDate={7}, Size={8}, Featured={9}, IconClorPick={10}, FontClorPick={11}, IsDisplay={12}, FirstScreenIconDir={13}, HiddenInstall={14}",
                    appList[i].StoreId, appList[i].State, appList[i].Title, appList[i].AppIcon, appList[i].AppPanelIcon, appList[i].FirstScreenIcon, appList[i].Version, appList[i].UpdateDate, appList[i].Size, appList[i].Featured, appList[i].IconClorPick, appList[i].FontClorPick, appList[i].IsDisplay, appList[i].FirstScreenIconDir, appList[i].IsHiddenInstall));
            }

            MgrListEventArgs e = new MgrListEventArgs();
            e.UserData = userData;
            e.AppsList = appList;
            e.Count = count;

            AutoUpdateListNotify?.Invoke(this, e);
            Log.Info(Tag, string.Format("AutoUpdateListNotifyCallBack out"));

            return;
        }

        /// <summary>
        /// Largest key handed out, equal to int.MaxValue. The notify methods decode keys through an
        /// int cast of userData, and staying in this range keeps every key non-negative as an int.
        /// </summary>
        private const uint uCallBackMaxIndex = 2147483647;
        /// <summary>
        /// Next key to hand out; all registrations share this one counter through the static field.
        /// </summary>
        private static uint uIndex = 0;

        /// <summary>
        /// Key-to-registration map shared by all users of Bridge; GetCallBackIndex adds entries and
        /// the notify methods remove them on final events.
        /// </summary>
        private static Dictionary<uint, StorCallBackInfo> registerCallbacks = new Dictionary<uint, StorCallBackInfo>();

        /// <summary>
        /// Stores storeInfo under the current counter, returns that key and advances the counter.
        /// Example: with uIndex 7 the entry goes to key 7, uIndex becomes 8, and 8 - 1 = 7 is
        /// returned. At 2147483647 the entry is stored, the counter resets to 0 and 2147483647 is
        /// returned, so keys start again from 0. The indexer replaces any entry still held under a
        /// reused key.
        /// </summary>
        internal uint GetCallBackIndex(StorCallBackInfo storeInfo)
        {
            registerCallbacks[uIndex] = storeInfo;
            Log.Info(Tag, string.Format("StoreCallBack {0}, hashcode {1}", uIndex, uIndex.GetHashCode()));
            if (uIndex >= uCallBackMaxIndex)
            {
                uint UIndextemp = uIndex;
                uIndex = 0;
                return UIndextemp;
            }

            uIndex++;

            return (uIndex - 1);
        }

        /// <summary>
        /// Registers an install handler and returns its key; eType decides when
        /// InstallNotifyCallBack drops the entry. userData is kept for the handler, while the
        /// returned key is what InstallNotifyCallBack expects to find in its own userData.
        /// </summary>
        internal uint StoreInstallCallBack(InstallEventHandler eventNotify, IntPtr userData, TypeInstall eType)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.Einstall = eType;
            storeInfo.UserData = userData;
            storeInfo.InstallHandler = eventNotify;

            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Registers a one-shot store-id handler; RequestStoreidNotifyCallBack removes it after the
        /// first call.
        /// </summary>
        internal uint StoreRequestStoreidCallBack(RequestStoreidHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.StoreidHandler = eventNotify;

            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Registers a built-in service reset handler that stays registered until the reset-end
        /// event arrives.
        /// </summary>
        internal uint StoreBuiltinServiceResetCallBack(BuiltinAppServiceResetHandler eventNotify, IntPtr userData)
        {
            StorCallBackInfo storeInfo = new StorCallBackInfo();
            storeInfo.UserData = userData;
            storeInfo.BuiltinResetHandler = eventNotify;

            return GetCallBackIndex(storeInfo);
        }

        /// <summary>
        /// Recovers the key from userData and calls the registered install handler with the native
        /// values cast to the AppManager enums and the caller's stored userData. It then decides
        /// whether the registration is finished. The handler runs before any removal, so the entry
        /// is still present while it runs.
        /// </summary>
        internal static void InstallNotifyCallBack(string appId, CallBackType type, int progress, int result, IntPtr userData)
        {
            // Example: a userData holding 12 becomes key 12; the int cast matches the int range
            // that GetCallBackIndex keeps keys within.
            uint index = (uint)((int)userData);

            Log.Info(Tag, string.Format("InstallNotifyCallBack in {0}  type {1}, progress {2}, result {3}, Index {4}, callback count {5}", appId, type,
                progress, result, index, registerCallbacks.Count));

            if(registerCallbacks.ContainsKey(index))
            {
                registerCallbacks[index].InstallHandler(appId, (AppManager.CallBackEventType)type,
                    progress, (AppManager.ErrorCodeEnum)result, registerCallbacks[index].UserData);

                // A single install or uninstall registration ends on any of these outcome events;
                // start and progress events keep the entry.
                if (registerCallbacks[index].Einstall == TypeInstall.TypeInstallUninstall)
                {
                    switch ((AppManager.CallBackEventType)type)
                    {
                        case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_FAILED:
                        case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED:
                        case AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                        case AppManager.CallBackEventType.WAS_EVENT_INSTALL_FALIED:
                        case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS:
                        case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_FAILED:
                        case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS:
                        case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED_FAILED:
                            registerCallbacks.Remove(index);
                            break;
                    }
                }
                else if (TypeInstall.TypeMultiInstallUninstall == registerCallbacks[index].Einstall)
                {
                    switch ((AppManager.CallBackEventType)type)
                    {
                        case AppManager.CallBackEventType.WAS_EVENT_MULTI_UNINSTALL_COMPLETE:
                        case AppManager.CallBackEventType.WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE:
                            registerCallbacks.Remove(index);
                            break;
                    }
                }
            }
            else
            {
                // The key was already removed or never stored, so the notification is only logged
                // and dropped.
                Log.Error(Tag, string.Format("no Index key {0}", index));
            }
        }

        /// <summary>
        /// Looks up the key from userData and calls the store-id handler with status cast to
        /// AppStatus. It then removes the entry unconditionally, so a second notification with the
        /// same key is only logged.
        /// </summary>
        internal static void RequestStoreidNotifyCallBack(string storeId, was_apps_status_e status, string eTag, IntPtr userData)
        {
            uint index = (uint)((int)userData);

            Log.Info(Tag, string.Format("RequestStoreidNotifyCallBack in storeId {0}, status {1}, eTag {2}, Index {3}, callback count {4}", storeId,
                status, eTag, index, registerCallbacks.Count));

            if (registerCallbacks.ContainsKey(index))
            {
                registerCallbacks[index].StoreidHandler(storeId, (AppManager.AppStatus)status,
                    eTag, registerCallbacks[index].UserData);

                registerCallbacks.Remove(index);
            }
            else
            {
                Log.Error(Tag, string.Format("no Index key {0}", index));
            }
        }

        /// <summary>
        /// Calls the reset handler for every notification under the key, progress included, and
        /// removes the registration only on the reset-end event.
        /// </summary>
        internal static void BuiltinAppServiceResetNotifyCallBack(CallBackType type, int progress, IntPtr userData)
        {
            uint index = (uint)((int)userData);

            Log.Info(Tag, string.Format("BuiltinAppServiceResetNotifyCallBack in type {0}, progress {1}, Index {2}, callback count {3}", type,
                progress, index, registerCallbacks.Count));

            if (registerCallbacks.ContainsKey(index))
            {
                registerCallbacks[index].BuiltinResetHandler((AppManager.CallBackEventType)type,
                    progress, registerCallbacks[index].UserData);
                switch ((AppManager.CallBackEventType)type)
                {
                    case AppManager.CallBackEventType.WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END:
                        Log.Info(Tag, string.Format("BuiltinAppServiceResetNotifyCallBack remove Index {0}", index));
                        registerCallbacks.Remove(index);
                        break;
                }
            }
            else
            {
                Log.Error(Tag, string.Format("no Index key {0}", index));
            }
        }
    }
}
