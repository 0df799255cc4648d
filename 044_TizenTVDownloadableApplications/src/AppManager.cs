/*
 * Wraps the native web app service calls (WASManagerAPI) that sync, install, cancel, uninstall,
 * update, monitor and query downloadable TV apps, and turns their integer return codes into logs,
 * exceptions or booleans. Every public method first checks AllowUse, a privilege flag set once in
 * the constructor, and throws DownLoadableAppException when it is false. Per-request operations
 * register the caller's delegate and user data with the shared Bridge singleton under a static
 * lock, then hand the native side the bridge's own handler plus the returned index cast to IntPtr
 * as native user data. Sync and auto-update results instead come through four bridge events that
 * the constructor forwards to this instance's events. A nonzero native return makes most methods
 * throw; RequestStoreidByRuntitle and SkipUpdatePopup return false, and AppSync reports the
 * failure through the sync result handler.
 */
using static Interop;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Application.Utility;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// AppManager
    /// </summary>
    public class AppManager
    {
        /// <summary>
        /// Static, so registrations from every AppManager instance serialize on this one lock. It
        /// guards only the bridge registration calls, never the native requests that follow them.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// Log tag used by every Log call in this class.
        /// </summary>
        private const string Tag = "DownloadableApplications";
        /// <summary>
        /// Set from Bridge.Instance, so all AppManager instances share one bridge, its native
        /// handlers and its events.
        /// </summary>
        private Bridge bridge;
        private AppDB appDB;
        /// <summary>
        /// Privilege result cached at construction; every public method tests this field instead of
        /// asking again, so a privilege change after construction is not seen here. DebugInfo's
        /// constructor performs its own separate check.
        /// </summary>
        private bool AllowUse = false;

        /// <summary>
        /// This class uses to pass sync result event arguments.
        /// </summary>
        public class SyncResultEventArgs : EventArgs
        {
            /// <summary>
            /// store id
            /// </summary>
            public string StoreId;
            /// <summary>
            /// progress
            /// </summary>
            public int Progress;
            /// <summary>
            /// Sync Result
            /// </summary>
            public SyncResult Result;
            /// <summary>
            /// Error Code
            /// </summary>
            public ErrorCodeEnum ErrorCode;
            /// <summary>
            /// User data
            /// </summary>
            public IntPtr UserData;
        }

        /// <summary>
        /// This class used to pass Mgr list event args
        /// </summary>
        public class MgrListEventArgs : EventArgs
        {
            /// <summary>
            /// User data
            /// </summary>
            public IntPtr UserData;
            /// <summary>
            /// AppList
            /// </summary>
            public List<MgrAppInfo> AppsList;
            /// <summary>
            /// List count
            /// </summary>
            public uint Count;
        }

        /// <summary>
        /// This class uses to pass auto-update result event arguments.
        /// </summary>
        public class AutoUpdateResultEventArgs : EventArgs
        {
            /// <summary>
            /// store id
            /// </summary>
            public string StoreId;
            /// <summary>
            /// progress
            /// </summary>
            public int Progress;
            /// <summary>
            /// AutoUpdate Result
            /// </summary>
            public AutoUpdateResult Result;
            /// <summary>
            /// Error Code
            /// </summary>
            public ErrorCodeEnum ErrorCode;
            /// <summary>
            /// User data
            /// </summary>
            public IntPtr UserData;
        }

        /// <summary>
        /// EventHandler of application sync operation
        /// </summary>
        public delegate void SyncEventHandler(object sender, SyncResultEventArgs EventArgs);
        /// <summary>
        /// EventHandler on sync operation installation details
        /// </summary>
        public delegate void SyncListEventHandler(object sender, MgrListEventArgs EventArgs);

        /// <summary>
        /// EventHandler on auto-update operation
        /// </summary>
        public delegate void AutoUpdateEventHandler(object sender, AutoUpdateResultEventArgs EventArgs);

        /// <summary>
        /// EventHandler on auto-update operation installation details
        /// </summary>
        public delegate void AutoUpdateListEventHandler(object sender, MgrListEventArgs EventArgs);

        /// <summary>
        /// Constructor
        /// </summary>
        public AppManager()
        {
            bridge = Bridge.Instance;
            appDB = new AppDB();
            // Evaluated before the bridge handlers are attached, but the handlers below are
            // attached even when this is false, so an unprivileged instance still forwards bridge
            // events to its subscribers.
            AllowUse =
                PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform");
            // Each AppManager adds its own four forwarding handlers to the shared bridge and never
            // removes them, so one bridge event reaches the subscribers of every instance built so
            // far.
            bridge.SyncResultNotify +=
                (object obj, SyncResultEventArgs eventArgs) =>
                {
                    Log.Info(Tag, $"Result = {eventArgs.Result}");
                    // The sender passed on is the bridge's obj, not this AppManager. The
                    // null-conditional Invoke reads the event field when the bridge fires, so
                    // handlers added after construction still receive events, and with no
                    // subscribers nothing happens.
                    SyncResultNotify?.Invoke(obj, eventArgs);
                };
            bridge.SyncListNotify +=
                (object obj, MgrListEventArgs eventArgs) =>
                {
                    // Only the count is logged; the list object goes to subscribers as the bridge
                    // delivered it.
                    Log.Info(Tag, $"SyncListNotify Count {eventArgs.Count}");
                    SyncListNotify?.Invoke(obj, eventArgs);
                };
            bridge.AutoUpdateResultNotify +=
                (object obj, AutoUpdateResultEventArgs eventArgs) =>
                {
                    // Auto-update results are forwarded the same way as sync results, with the
                    // bridge's sender and arguments unchanged.
                    Log.Info(Tag, $"Result = {eventArgs.Result}");
                    AutoUpdateResultNotify?.Invoke(obj, eventArgs);
                };
            bridge.AutoUpdateListNotify +=
                (object obj, MgrListEventArgs eventArgs) =>
                {
                    Log.Info(Tag, $"AutoUpdateListNotify Count {eventArgs.Count}");
                    AutoUpdateListNotify?.Invoke(obj, eventArgs);
                };
        }

        /// <summary>
        /// Notified with the result of the sync operation
        /// </summary>
        public event SyncEventHandler SyncResultNotify;

        /// <summary>
        /// Notified with the installation list of the sync operation
        /// </summary>
        public event SyncListEventHandler SyncListNotify;

        /// <summary>
        /// Notified with the result of the auto-update operation
        /// </summary>
        public event AutoUpdateEventHandler AutoUpdateResultNotify;

        /// <summary>
        /// Notified with the installation list of the auto-update operation
        /// </summary>
        public event AutoUpdateListEventHandler AutoUpdateListNotify;

        /// <summary>
        /// <para>Sync applications</para>
        /// <para>The app must need platform level privilege</para>
        /// </summary>
        /// <param name="usedata">data to be passed to the callback function</param>
        public void AppSync(IntPtr usedata)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, "Start to AppSync");
            // The bridge's list and result handlers are passed with usedata as is; unlike the
            // install-style methods, no callback is registered with the bridge and no index is
            // used.
            int res = WASManagerAPI.WASAppSync(bridge.synclisthandler, bridge.syncResulthandler, usedata);
            if (res != 0)
            {
                Log.Error(Tag, $"Call appSync fail, res {res}");
                // On a nonzero return the bridge's sync result handler is called directly with an
                // empty store id, WAS_EVENT_APP_SYNC_FAILED, progress 0 and 400, the value of
                // ErrorCodeEnum.ErrSyncReturnFalse. The failure thus goes through the same handler
                // the native side is given, and AppSync throws only for a missing privilege.
                bridge.syncResulthandler("", CallBackType.WAS_EVENT_APP_SYNC_FAILED, 0, 400, usedata);
            }
            else
            {
                Log.Info(Tag, "Call appSync successfully");
            }
        }

        /// <summary>
        /// Register a callback function for the multi install process
        /// </summary>
        /// <param name="installControl">InstallControl</param>
        /// <param name="InstallEventNotify">InstallEventHandler</param>
        public void Install(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            int res = 0;
            // Stays 0 if the registration below throws ArgumentException, and that 0 is then what
            // the native request carries as its user data.
            UInt32 index = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");

            // Native request id built from installControl: Id is copied as is and type selects how
            // the native side looks the app up.
            var requestId = default(WASManagerAPI.was_app_id_s);

            requestId.id = installControl.Id;
            // Only TypeId maps to WAS_APP_ID; any other TypeEnum value is sent as
            // WAS_APP_RUNTITLE. The same mapping is repeated in every method that takes an
            // InstallControl.
            if (installControl.type == InstallControl.TypeEnum.TypeId)
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }
            // Only the registration is under the lock; the native call runs outside it, so
            // requests from several threads can be in flight together.
            lock (_locker)
            {
                try
                {
                    // The caller's UserData is stored with the delegate inside the bridge and is
                    // not given to native code; the native side receives only the index returned
                    // here.
                    index = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                        Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    // An ArgumentException, reported as the same callback already being
                    // registered, is logged and swallowed so the install request is still sent.
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // The bridge's shared installhandler is the native callback for every install-style
            // request; the index cast to IntPtr is what lets one handler serve many registrations.
            res = WASManagerAPI.WASInstallWebApp(
                requestId,
                installControl.PkgPath,
                installControl.InstallPath,
                bridge.installhandler,
                (IntPtr)index);
            // Any nonzero result throws after logging; zero only means the request was accepted,
            // with download and install progress reported later through the registered callback.
            if (res != 0)
            {
                Log.Error(Tag, $"id = {requestId.id}, PkgPath {installControl.PkgPath}, InstallPath {installControl.InstallPath} call install api fail, res {res}");
                // The exception text carries id, install path, package path and the native code so
                // the caller can tell which request failed.
                throw new DownLoadableAppException("send install " + requestId.id + " request to webappservice module fail, install path = "
                                                   + installControl.InstallPath + ", pkg path = " + installControl.PkgPath + ", res = "
                                                   + res.ToString());
            }
            else
            {
                Log.Info(Tag, $"id = {requestId.id}, PkgPath {installControl.PkgPath}, InstallPath {installControl.InstallPath}, call install api OK");
            }
        }

        /// <summary>
        /// Cancel the downloading application
        /// </summary>
        /// <param name="installControl">InstallControl</param>
        /// <param name="InstallEventNotify">InstallEventHandler</param>
        public void CancelDownload(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            int res = 0;
            UInt32 index = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");

            var requestId = default(WASManagerAPI.was_app_id_s);

            requestId.id = installControl.Id;
            if (installControl.type == InstallControl.TypeEnum.TypeId)
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }
            lock (_locker)
            {
                try
                {
                    // Registered under TypeInstallUninstall exactly like Install, so cancel events
                    // take the same registration kind as the install they cancel.
                    index = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                        Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // Only the id is sent; PkgPath and InstallPath in installControl are not read for a
            // cancel.
            res = WASManagerAPI.WASCancelInstallWebApp(
                requestId,
                bridge.installhandler,
                (IntPtr)index);
            if (res != 0)
            {
                // A failed cancel throws, so the caller can't assume the download stopped unless
                // this returns normally.
                Log.Error(Tag, $"id = {requestId.id} call cancel download api fail, res = {res}");
                throw new DownLoadableAppException("Send cancel download " + requestId.id + " request to webappservice module fail, res = "
                                                   + res.ToString());
            }
            else
            {
                Log.Info(Tag, $"id = {requestId.id} call cancel download api ok");
            }
        }
        /// <summary>
        /// Register a callback function for the uninstalling application
        /// </summary>
        /// <param name="installControl">InstallControl</param>
        /// <param name="InstallEventNotify">InstallEventHandler</param>
        public void Uninstall(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            int res = 0;
            UInt32 index = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            var requestId = default(WASManagerAPI.was_app_id_s);

            requestId.id = installControl.Id;
            if (installControl.type == InstallControl.TypeEnum.TypeId)
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }
            lock (_locker)
            {
                try
                {
                    index = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                        Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // IsForced picks WASForceUninstallWebApp over WASUninstallWebApp; both take the same
            // id, handler and index and fail the same way.
            if (installControl.IsForced)
            {
                res = WASManagerAPI.WASForceUninstallWebApp(
                    requestId,
                    bridge.installhandler,
                    (IntPtr)index);
                if (res != 0)
                {
                    Log.Error(Tag, $"id = {requestId.id} call force uninstall api fail, res = {res}");
                    throw new DownLoadableAppException("Send force uninstall " + requestId.id + " request to webappservice module fail, res = "
                                                        + res.ToString());
                }
                else
                {
                    Log.Info(Tag, $"id = {requestId.id} call force uninstall api ok");
                }
            }
            else
            {
                // Normal path when IsForced is false; the callback was registered before this
                // branch, so it is registered in both cases.
                res = WASManagerAPI.WASUninstallWebApp(
                    requestId,
                    bridge.installhandler,
                    (IntPtr)index);
                if (res != 0)
                {
                    Log.Error(Tag, $"id = {requestId.id} call uninstall api fail, res = {res}");
                    throw new DownLoadableAppException("Send uninstall" + requestId.id + " request to webappservice module fail, res = "
                                                        + res.ToString());
                }
                else
                {
                    Log.Info(Tag, $"id = {requestId.id} call uninstall api ok");
                }
            }
        }
        /// <summary>
        /// Register a callback function for the updating application
        /// </summary>
        /// <param name="installControl">InstallControl</param>
        /// <param name="InstallEventNotify">InstallEventHandler</param>
        public void Update(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            int res = 0;
            UInt32 index = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            var requestId = default(WASManagerAPI.was_app_id_s);

            requestId.id = installControl.Id;
            if (installControl.type == InstallControl.TypeEnum.TypeId)
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }
            lock (_locker)
            {
                try
                {
                    index = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData,
                        Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // Only the id is sent; package and install paths are not read for an update.
            res = WASManagerAPI.WASUpdateWebApp(
                requestId,
                bridge.installhandler,
                (IntPtr)index);
            if (res != 0)
            {
                Log.Error(Tag, $"id = {requestId.id} call update api fail, res = {res}");
                throw new DownLoadableAppException("Send update " + requestId.id + " request to webappservice module fail, res = "
                                                        + res.ToString());
            }
            else
            {
                Log.Info(Tag, $"id = {requestId.id} call update api ok");
            }
        }
        /// <summary>
        /// Register a callback function for the batch uninstall process
        /// <param name="storeIds">store id array</param>
        /// <param name="count">total num</param>
        /// <param name="InstallEventNotify">callback function</param>
        /// <param name="UserData">data to be passed to the callback function</param>
        /// </summary>
        public void MultiUninstall(string[] storeIds, int count, InstallEventHandler InstallEventNotify, IntPtr UserData)
        {
            int res = 0;
            UInt32 index = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            lock (_locker)
            {
                try
                {
                    // Registered as TypeMultiInstallUninstall rather than TypeInstallUninstall,
                    // the same kind CancelMultiUninstall uses.
                    index = bridge.StoreInstallCallBack(InstallEventNotify, UserData, Bridge.TypeInstall.TypeMultiInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // storeIds and count are passed to the native side unchanged; count is not derived
            // from storeIds.Length, so the caller keeps them in step, for example three ids with
            // count 3.
            res = WASManagerAPI.WASMultiUninstallWebApp(
                storeIds,
                count,
                bridge.installhandler,
                (IntPtr)index);
            if (res != 0)
            {
                Log.Error(Tag, $"Call multi uninstall api fail, storeids = {storeIds}, res = {res}");
                throw new DownLoadableAppException("Send multi uninstall " + storeIds + " request to webappservice module fail, res = "
                                                        + res.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call multi uninstall api ok");
            }
        }

        /// <summary>
        /// cancel multi uninstall
        /// </summary>
        /// <param name="InstallEventNotify">event handler to be notified events</param>
        /// <param name="UserData">data to be passed to the callback function</param>
        public void CancelMultiUninstall(InstallEventHandler InstallEventNotify, IntPtr UserData)
        {
            int res = 0;
            UInt32 index = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            lock (_locker)
            {
                try
                {
                    // A cancel still registers a fresh callback and gets its own index; no store
                    // ids are sent with it.
                    index = bridge.StoreInstallCallBack(InstallEventNotify, UserData, Bridge.TypeInstall.TypeMultiInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // Only the handler and index are passed, so cancel events come back through
            // installhandler like the uninstall events themselves.
            res = WASManagerAPI.WASCancelMultiUninstallWebApp(
                bridge.installhandler,
                (IntPtr)index);
            if (res != 0)
            {
                Log.Error(Tag, $"Call cancel multi uninstall api fail, res {res}");
                throw new DownLoadableAppException("Send cancel multi uninstall request to webappservice module fail, res = "
                                                        + res.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call cancel multi uninstall api ok");
            }
        }

        /// <summary>
        /// Monitor the installation|uninstallation process
        /// </summary>
        /// <param name="installControl">InstallControl</param>
        /// <param name="InstallEventNotify">InstallEventHandler</param>
        public void MonitorInstall(InstallControl installControl, InstallEventHandler InstallEventNotify)
        {
            int res = 0;
            UInt32 index = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            var requestId = default(WASManagerAPI.was_app_id_s);

            requestId.id = installControl.Id;
            if (installControl.type == InstallControl.TypeEnum.TypeId)
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }
            lock (_locker)
            {
                try
                {
                    // Registered as TypeMonitor, a third registration kind besides the two install
                    // kinds used above.
                    index = bridge.StoreInstallCallBack(InstallEventNotify, installControl.UserData, Bridge.TypeInstall.TypeMonitor);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // Asks the native side to report status for an existing install or uninstall; nothing
            // is started here.
            res = WASManagerAPI.WASMonitorWebAppInstallStatus(
                requestId,
                bridge.installhandler,
                (IntPtr)index);
            if (res != 0)
            {
                Log.Error(Tag, $"id {requestId.id} call monitor install api fail, res {res}");
                throw new DownLoadableAppException("Send monitor install " + requestId.id + " request to webappservice module fail, res = "
                                                        + res.ToString());
            }
            else
            {
                Log.Info(Tag, $"id {requestId.id} call monitor install api ok");
            }
        }
        /// <summary>
        /// Unmonitor the install|uninstall process
        /// </summary>
        /// <param name="installControl">InstallControl</param>
        public void CancelMonitorInstall(InstallControl installControl)
        {
            int res = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            var requestId = default(WASManagerAPI.was_app_id_s);

            requestId.id = installControl.Id;
            if (installControl.type == InstallControl.TypeEnum.TypeId)
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_ID;
            }
            else
            {
                requestId.type = WASManagerAPI.was_app_id_type_e.WAS_APP_RUNTITLE;
            }
            // Sends only the id: no callback is registered and nothing is removed from the bridge
            // here.
            res = WASManagerAPI.WASUnmonitorWebAppInstallStatus(
                requestId);
            if (res != 0)
            {
                Log.Error(Tag, $"id {requestId.id} call cancel monitor install api fail, res {res}");
                throw new DownLoadableAppException("Send cancel monitor install " + requestId.id + " request to webappservice module fail, res = "
                                                        + res.ToString());
            }
            else
            {
                Log.Info(Tag, $"id {requestId.id} call cancel monitor install api ok");
            }
        }
        /// <summary>
        /// Get installing apps list
        /// </summary>
        /// <return>list of installing apps</return>
        public List<InstallingApp> GetInstallingApps()
        {
            // Created before the privilege check, so a denied call throws and this list is
            // discarded.
            List<InstallingApp> appList = new List<InstallingApp>();
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            int count = 0;
            IntPtr idList = default(IntPtr);
            // Byte stride between consecutive native entries, taken from the managed layout of
            // was_installing_app_s.
            int size = Marshal.SizeOf<WASManagerAPI.was_installing_app_s>();
            int res = 0;

            // Yields a pointer to a contiguous native array of installing-app structs and the
            // number of entries in it.
            res = WASManagerAPI.WASGetInstallingApps(out idList, out count);
            if (res != 0)
            {
                count = 0;
                Log.Error(Tag, $"Call get installing api fail, res {res}");
                throw new DownLoadableAppException("Send get installing app request to webappservice module fail, res = " + res.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call get installing api ok, struct size {size}, installing app count {count}");
            }
            // Walks count entries, moving the pointer size bytes each time; with a 24-byte struct
            // the third entry is read at offset 48.
            for (int index = 0; index < count; index++)
            {
                // Advancing a non-null pointer never yields zero, so only a null list from the
                // native call reaches the else branch; the loop then stops on its first pass and
                // an empty list is returned despite a positive count.
                if (IntPtr.Zero != idList)
                {
                    var tinfo = Marshal.PtrToStructure<WASManagerAPI.was_installing_app_s>(idList);
                    InstallingApp app = new InstallingApp();
                    app.Id = tinfo.app_id;
                    app.Title = tinfo.app_title;
                    app.IsHiddenInstall = Convert.ToBoolean(tinfo.is_hidden_install);
                    appList.Add(app);
                    // ToInt64 keeps the address arithmetic in 64 bits so the offset does not
                    // overflow on 64-bit addresses.
                    idList = new IntPtr(idList.ToInt64() + size);
                }
                else
                {
                    Log.Error(Tag, "installing applist is NULL, count " + count.ToString());
                    break;
                }
            }
            // count and appList.Count differ only when the null-list branch stopped the loop.
            Log.Info(Tag, $"Call get installing api out, out count from was module {count}, installing apps list count {appList.Count}");
            return appList;
        }

        /// <summary>
        /// NeedMemory type
        /// </summary>
        public enum NeedMemoryType : uint
        {
            AppSync = 0u,
            AppAutoUpdate = 1u,
            AppManualUpdate = 2u,
            GameAutoUpdate = 3u,
            GameManualUpdate = 4u
        }

        /// <summary>
        /// <para>Get how much memory the operation need</para>
        /// <para>The app must need platform level privilege</para>
        /// <para>Are privilege is "http://developer.quavilor.com/privilege/was.platform"</para>
        /// </summary>
        /// <param name="type">operation type</param>
        /// <param name="size">size </param>
        public void GetDeviceNeedMemoryForOperation(NeedMemoryType type, out int size)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");

            // Cast by number, not by name: GameAutoUpdate (3) becomes whichever native member has
            // the value 3, so the two enums must keep matching numbers.
            WASManagerAPI.was_apps_operation_type_e value = (WASManagerAPI.was_apps_operation_type_e)type;

            WASManagerAPI.was_device_need_memory_s tinfo;
            int apps_size = 0;

            tinfo.device_path = string.Empty;
            tinfo.need_memory = string.Empty;

            Log.Info(Tag, $"GetDeviceNeedMemoryForOperation in");
            // apps_size holds the native status code, not a size. The caller receives only size;
            // device_path and need_memory in tinfo are not passed on.
            apps_size = WASManagerAPI.WASGetDeviceNeedMemoryForOperation(value, out tinfo, out size);
            if (apps_size != 0)
            {
                // The exception includes the native operation type so a failure can be traced to
                // the requested NeedMemoryType.
                Log.Error(Tag, $"Call get device need memory api fail, type {value}, res {apps_size}");
                throw new DownLoadableAppException("Send get device need memory request to webappservice module fail, type = " + value.ToString() +
                                                   " res = " + apps_size.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call get device need memory api ok");
            }
            Log.Info(Tag, $"NeedMemory {size}");
        }

        /// <summary>
        /// Auto update status
        /// </summary>
        public enum AutoUpdateStatus
        {
            Init = 0,
            Start = 1,
            Complete = 2,
            Fail_Other = 3,
            Fail_Memory_Full = 4
        }

        /// <summary>
        /// <para>Get Auto update Status</para>
        /// <para>The app must need platform level privilege</para>
        /// <para>Are privilege is "http://developer.quavilor.com/privilege/was.platform"</para>
        /// </summary>
        /// <param name="Status">Fail_Other | Fail_Memory_Full | Complete</param>
        public void GetAppAutoUpdateStatus(out AutoUpdateStatus Status)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, $"GetAppAutoUpdateStatus in");
            WASManagerAPI.was_auto_update_status_e value;
            int apps_size = 0;
            // apps_size again holds the native status code.
            apps_size = WASManagerAPI.WASGetAppAutoUpdateStatus(out value);
            if (apps_size != 0)
            {
                Log.Error(Tag, $"Call get update status  api fail, res = {apps_size}");
                throw new DownLoadableAppException("Send get update status request to webappservice module fail, res = " + apps_size.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call get update status api ok");
            }
            // Cast by number: a native value of 4 reads as Fail_Memory_Full. Status is assigned
            // only after success; on failure the method throws, which C# allows for an out
            // parameter left unassigned.
            Status = (AutoUpdateStatus)value;
            Log.Info(Tag, $"Update status {Status}");
        }

        /// <summary>
        /// <para>App auto-update status</para>
        /// <para>The app must need platform level privilege</para>
        /// <para>Are privilege is "http://developer.quavilor.com/privilege/was.platform"</para>
        /// </summary>
        /// <param name="usedata">global data</param>
        public void MonitorAppAutoUpdate(IntPtr usedata)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, $"MonitorAppAutoUpdate in");
            int state = 0;
            // Like AppSync, passes the bridge's list and result handlers with usedata directly and
            // registers nothing with the bridge.
            state = WASManagerAPI.WASMonitorAppAutoUpdate(
		           bridge.autoupdate_listhandler, bridge.autoupdate_resulthandler, usedata);
            if (state != 0)
            {
                Log.Error(Tag, $"Call monitor auto update api fail, res = {state}");
                throw new DownLoadableAppException("Send monitor auto update rquest to Webappservice module fail, res = "
                                                        + state.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call monitor auto update api ok");
            }
        }
        /// <summary>
        /// <para>App auto-update</para>
        /// <para>The app must need platform level privilege</para>
        /// <para>Are privilege is "http://developer.quavilor.com/privilege/was.platform"</para>
        /// </summary>
        public void AppAutoUpdate()
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, $"AppAutoUpdate in");
            int state = 0;
            // Passes no handler; the only auto-update handlers this class gives the native side
            // are the ones MonitorAppAutoUpdate passes.
            state = WASManagerAPI.WASAppAutoUpdate();
            if (state != 0)
            {
                Log.Error(Tag, $"Call auto update api fail, res = {state}");
                throw new DownLoadableAppException("Send auto update rquest to Webappservice module fail, res = "
                                                        + state.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call auto update api ok");
            }
        }

        /// <summary>
        /// <para>Get SCT Guide Message</para>
        /// <para>The app must need platform level privilege</para>
        /// <para>Are privilege is "http://developer.quavilor.com/privilege/was.platform"</para>
        /// </summary>
        /// <param name="message">Guide message</param>
        public void GetSCTGuideMessage(out string message)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, $"GetSCTGuideMessage in");
            int state = 0;
            // message is filled by the native call and logged on success; on failure the exception
            // is thrown instead.
            state = WASManagerAPI.WASSCTGuideMessageString(out message);
            if (state != 0)
            {
                Log.Error(Tag, $"Call get sct guide message api fail, res {state} ");
                throw new DownLoadableAppException("Send sct guide message rquest to Webappservice module fail, res = "
                                                       + state.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call get sct guide message api ok message {message}");
            }
        }

        /// <summary>
        /// <para>Get SCT Diagnose Message</para>
        /// <para>The app must need platform level privilege</para>
        /// <para>Are privilege is "http://developer.quavilor.com/privilege/was.platform"</para>
        /// </summary>
        /// <param name="result">result value for msmessage</param>
        /// <param name="message">Diagnose message</param>
        public void GetSCTDiagnoseMessage(out string message,out int result)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, $"GetSCTDiagnoseMessage in");
            int state = 0;
            // Both out values come from the native call; result is logged with message but not
            // interpreted here.
            state = WASManagerAPI.WASSCTDiagnoseString(out message, out result);
            if (state != 0)
            {
                Log.Error(Tag, $"Call get sct diagnose message api fail, res = {state} ");
                throw new DownLoadableAppException("Send sct diagnose message rquest to Webappservice module fail, res = "
                                                       + state.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call get sct diagnose message api ok message {message} result {result}");
            }
        }

        /// <summary>
        /// <para>Get debug info</para>
        /// <para>The app must need platform level privilege</para>
        /// <para>Are privilege is "http://developer.quavilor.com/privilege/was.platform"</para>
        /// </summary>
        public DebugInfo GetDebugInfo()
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, $"WASGetDebugInfo_0 in");
            WASManagerAPI.was_debug_info_s tinfo;
            int state = 0;
            // Fills the native debug struct in one call; a nonzero status throws before any
            // DebugInfo is built.
            state = WASManagerAPI.WASGetDebugInfo(out tinfo);
            if (state != 0)
            {
                Log.Error(Tag, $"Call get debug info api fail, res {state}");
                throw new DownLoadableAppException("Send debug info rquest to Webappservice module fail, res = "
                                                       + state.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call get debug info api ok ");
            }
            // Copies the struct field by field into a DebugInfo, whose constructor checks the
            // privilege once more.
            return new DebugInfo(tinfo);
        }
        /// <summary>
        /// Debug info
        /// </summary>
        public class DebugInfo
        {
            /// <summary>
            /// Apps db status
            /// </summary>
            public string AppsDBStatus { get; internal set; }
            /// <summary>
            /// Network status
            /// </summary>
            public string NetworkStatus { get; internal set; }
            /// <summary>
            /// Hubsite status
            /// </summary>
            public string HubsiteStatus { get; internal set; }
            /// <summary>
            /// Sync status
            /// </summary>
            public string SyncStatus { get; internal set; }
            /// <summary>
            /// Server type
            /// </summary>
            public string ServerType { get; internal set; }
            /// <summary>
            /// Duid
            /// </summary>
            public string Duid { get; internal set; }
            /// <summary>
            /// Country
            /// </summary>
            public string Country { get; internal set; }
            /// <summary>
            /// Model id
            /// </summary>
            public string ModelId { get; internal set; }
            /// <summary>
            /// Mac
            /// </summary>
            public string Mac { get; internal set; }
            /// <summary>
            /// FirmwareVer
            /// </summary>
            public string FirmwareVer { get; internal set; }
            /// <summary>
            /// Sef Version
            /// </summary>
            public string SefVer { get; internal set; }
            /// <summary>
            /// WPBaseline
            /// </summary>
            public string WPBaseline { get; internal set; }
            /// <summary>
            /// Local TIme
            /// </summary>
            public string LocalTime { get; internal set; }
            /// <summary>
            /// Product Type
            /// </summary>
            public string ProductType { get; internal set; }
            /// <summary>
            /// Category Type
            /// </summary>
            public string CategoryType { get; internal set; }
            /// <summary>
            /// Chip Info
            /// </summary>
            public string ChipInfo { get; internal set; }
            /// <summary>
            /// Lineup
            /// </summary>
            public string Lineup { get; internal set; }
            /// <summary>
            /// Lacal Set
            /// </summary>
            public string LocalSet { get; internal set; }
            /// <summary>
            /// Wrt Db
            /// </summary>
            public string WebRunTimeDataBase { get; internal set; }
            /// <summary>
            /// Web App Launchfail
            /// </summary>
            public string WebAppLaunchFail { get; internal set; }

            /// <summary>
            /// Internal, so DebugInfo objects are only built from a native struct inside this
            /// assembly.
            /// </summary>
            internal DebugInfo(WASManagerAPI.was_debug_info_s tinfo)
            {
                // Checks the privilege with PrivilegeUtil on every construction, independent of
                // any AppManager's cached AllowUse, and throws before copying a field.
                if (!PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform"))
                    throw new DownLoadableAppException("Only allowed for platform level privileged app");
                // Property names differ from struct fields in places: networks_status feeds
                // NetworkStatus, mac_addr feeds Mac, lineup_model feeds Lineup and wrt_db feeds
                // WebRunTimeDataBase.
                AppsDBStatus = tinfo.apps_db_status;
                NetworkStatus = tinfo.networks_status;
                HubsiteStatus = tinfo.hubsite_status;
                SyncStatus = tinfo.sync_status;
                ServerType = tinfo.server_type;
                Duid = tinfo.duid;
                Country = tinfo.country;
                ModelId = tinfo.model_id;
                Mac = tinfo.mac_addr;
                FirmwareVer = tinfo.firmware_version;
                SefVer = tinfo.sef_version;
                WPBaseline = tinfo.wp_baseline;
                LocalTime = tinfo.local_time;
                ProductType = tinfo.product_type;
                CategoryType = tinfo.category_type;
                ChipInfo = tinfo.chip_info;
                Lineup = tinfo.lineup_model;
                LocalSet = tinfo.local_set;
                WebRunTimeDataBase = tinfo.wrt_db;
                WebAppLaunchFail = tinfo.webapp_launchfail;
            }
        }
        /// <summary>
        /// <para>Request store id by runtiltle</para>
        /// </summary>
        /// <param name="runTitle">package name of that application</param>
        /// <param name="eTag">Etag password</param>
        /// <param name="storeIdEventNotify">user callback function</param>
        /// <param name="userData">the parameter user want to pass to the callback function</param>
        public bool RequestStoreidByRuntitle(string runTitle, string eTag, RequestStoreidHandler storeIdEventNotify, IntPtr userData)
        {
            int res = 0;
            UInt32 index = 0;

            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            lock (_locker)
            {
                try
                {
                    // Uses its own registration method, StoreRequestStoreidCallBack, since this
                    // handler has the RequestStoreidHandler signature rather than
                    // InstallEventHandler.
                    index = bridge.StoreRequestStoreidCallBack(storeIdEventNotify, userData);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // The bridge's requeststoreidhandler is the native callback here, with the index as
            // user data, as with the install methods.
            res = WASManagerAPI.WASRequestappidByRuntitle(
                runTitle,
                eTag,
                bridge.requeststoreidhandler,
                (IntPtr)index);
            // Reports failure by returning false rather than throwing; only a missing privilege
            // throws in this method.
            if (res != 0)
            {
                Log.Error(Tag, $"runTitle = {runTitle}, eTag {eTag}, call request storeid by runtitle api fail, res {res}");
                return false;
            }
            else
            {
                Log.Info(Tag, $"runTitle = {runTitle}, eTag {eTag} call install api OK");
            }
            return true;
        }

        /// <summary>
        /// Callback event type
        /// </summary>
        public enum CallBackEventType : uint
        {
            /// <summary>
            /// Install Application start
            /// </summary>
            WAS_EVENT_INSTALL_START = 100u,
            /// <summary>
            /// Downloading application, progress between 0-100
            /// </summary>
            WAS_EVENT_DOWNLOAD_PROGRESS = 101u,
            /// <summary>
            /// Download application successfully
            /// </summary>
            WAS_EVENT_DOWNLOAD_SUCCESS = 102u,
            /// <summary>
            /// Download application unsucessfully
            /// </summary>
            WAS_EVENT_DOWNLOAD_FAILED = 103u,
            /// <summary>
            /// Download operation cancel
            /// </summary>
            WAS_EVENT_DOWNLOAD_CANCELED = 104u,
            /// <summary>
            /// Installing application, progress between 0-100
            /// </summary>
            WAS_EVENT_INSTALL_PROGRESS = 109u,
            /// <summary>
            /// Install application successfully
            /// </summary>
            WAS_EVENT_INSTALL_SUCCESS = 110u,
            /// <summary>
            /// Install application unsucessfully
            /// </summary>
            WAS_EVENT_INSTALL_FALIED = 111u,
            /// <summary>
            /// Uninstall application start
            /// </summary>
            WAS_EVENT_UNINSTALL_START = 120u,
            /// <summary>
            /// Uninstall application progress
            /// </summary>
            WAS_EVENT_UNINSTALL_PROGRESS = 121u,
            /// <summary>
            /// Uninstall application successfully
            /// </summary>
            WAS_EVENT_UNINSTALL_SUCCESS = 122u,
            /// <summary>
            /// Uninstall application unsucessfully
            /// </summary>
            WAS_EVENT_UNINSTALL_FAILED = 123u,
            /// <summary>
            /// cancel downloading application
            /// </summary>
            WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS = 130u,
            // The names the home screen's app sync uses for the same events.
            Start = WAS_EVENT_INSTALL_START,
            /// <summary>
            /// These names alias the numbered members, e.g. DownloadProgress equals
            /// WAS_EVENT_DOWNLOAD_PROGRESS (101). Enum.ToString on 101 may give either name, and a
            /// switch cannot list both names as separate cases, since they are the same constant.
            /// </summary>
            DownloadProgress = WAS_EVENT_DOWNLOAD_PROGRESS,
            DownloadSucceed = WAS_EVENT_DOWNLOAD_SUCCESS,
            DownloadFailed = WAS_EVENT_DOWNLOAD_FAILED,
            DownloadCanceled = WAS_EVENT_DOWNLOAD_CANCELED,
            InstallProgress = WAS_EVENT_INSTALL_PROGRESS,
            InstallSucceed = WAS_EVENT_INSTALL_SUCCESS,
            /// <summary>
            /// Members after the aliases keep their explicit values, so
            /// WAS_EVENT_DOWNLOAD_CANCELED_FAILED stays 131; a member added here without a value
            /// would instead take InstallFailed + 1, which is 112.
            /// </summary>
            InstallFailed = WAS_EVENT_INSTALL_FALIED,
            /// <summary>
            /// cancel downloading application
            /// </summary>
            WAS_EVENT_DOWNLOAD_CANCELED_FAILED = 131u,
            /// <summary>
            /// Uninstall multi application start
            /// </summary>
            WAS_EVENT_MULTI_UNINSTALL_START = 140u,
            /// <summary>
            /// Uninstall multi application progress
            /// </summary>
            WAS_EVENT_MULTI_UNINSTALL_PROGRESS = 141u,
            /// <summary>
            /// Cancel multi uninstall message of a application
            /// uninstall fail or success
            /// </summary>
            WAS_EVENT_MULTI_UNINSTALL_CANCELED = 142u,
            /// <summary>
            /// Multioperate complete
            /// </summary>
            WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 143u,
            /// <summary>
            /// Cancel multi operation complete for the 1st request then the rest will return fail
            /// Only support multi uninstall now
            /// </summary>
            WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE = 144u,
            /// <summary>
            /// Start builtin application service reset
            /// </summary>
            WAS_EVENT_BUILTIN_APP_SERVICE_RESET_START = 500u,
            /// <summary>
            /// Running status of builtin application service reset
            /// progress of uninstall builtin application
            /// </summary>
            WAS_EVENT_BUILTIN_APP_SERVICE_RESET_PROGRESS = 501u,
            /// <summary>
            /// End of builtin application service reset
            /// </summary>
            WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END = 502u,

        }

        /// <summary>
        /// InstallEventHandler
        /// </summary>
        public delegate void InstallEventHandler(
            string storeId,
            CallBackEventType type,
            int progress,
            ErrorCodeEnum errorcode,
            IntPtr userData);
        /// <summary>
        /// BuiltinAppServiceResetHandler
        /// </summary>
        public delegate void BuiltinAppServiceResetHandler(
            CallBackEventType type,
            int progress,
            IntPtr userData);

        /// <summary>
        /// App Status
        /// </summary>
        public enum AppStatus : uint
        {
            /// <summary>
            /// Numbered 0 to 4 from AppInstalled, and received by RequestStoreidHandler as
            /// appStatus.
            /// </summary>
            AppInstalled = 0u,
            AppNotInstalled = 1u,
            AppNotConfimred = 2u,
            AppNotSupport = 3u,
            /// <summary>The store is not ready to answer yet: the request is to be sent again.</summary>
            Ready = 4u,
        }

        /// <summary>
        /// RequestStoreidHandler
        /// </summary>
        public delegate void RequestStoreidHandler(
            string storeId,
	    AppStatus appStatus,
	    string eTag,
            IntPtr userData);

        /// <summary>
        /// <para>Builtin app Service reset</para>
        /// <para>Reset all builtin app service</para>
        /// <para>The app must need platform level privilege</para>
        /// <para>Are privilege is "http://developer.quavilor.com/privilege/was.platform"</para>
        /// </summary>
        /// <param name="BuiltinResetEventNotify">user callback function</param>
        /// <param name="userData">user data</param>

        public void BuiltinAppServiceReset(BuiltinAppServiceResetHandler BuiltinResetEventNotify, IntPtr userData)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, $"BuiltinAppServiceReset");
            UInt32 index = 0;
            lock (_locker)
            {
                try
                {
                    // Registered through its own bridge method, since
                    // BuiltinAppServiceResetHandler carries no store id or error code.
                    index = bridge.StoreBuiltinServiceResetCallBack(BuiltinResetEventNotify, userData);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // The bridge's builtinAppServiceResethandler is the native callback and the index is
            // its user data, as with the install methods.
            int state = WASManagerAPI.WASBuiltinAppServiceReset(
                bridge.builtinAppServiceResethandler,
                (IntPtr)index);
            Log.Info(Tag, state.ToString());
            if (state != 0)
            {
                Log.Error(Tag, $"Call builtin app service reset api fail, res {state}");
                throw new DownLoadableAppException("Send builtin app service reset to Webappservice module fail, res = "
                                                        + state.ToString());
            }
            else
            {
                Log.Info(Tag, $"Call builtin app service reset api ok ");
            }
        }
        /// <summary>
        /// <para>Register a callback function for the install or multi install process</para>
        /// </summary>
        /// <param name="installRequest">AppControl</param>
        /// <param name="InstallEventNotify">user callback function</param>
        /// <param name="userData">user data</param>
        public void InstallApp(AppControl installRequest, InstallEventHandler InstallEventNotify, IntPtr userData)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            Log.Info(Tag, $"InstallApp");
            UInt32 index = 0;

            lock (_locker)
            {
                try
                {
                    // userData is stored in the bridge with the delegate; the native call receives
                    // only the index.
                    index = bridge.StoreInstallCallBack(InstallEventNotify, userData,
                        Bridge.TypeInstall.TypeInstallUninstall);
                }
                catch (ArgumentException)
                {
                    Log.Info(Tag, $"callback was already registered with same callback");
                }
            }
            // The AppControl's native handle is the whole request; ApplicationId is read only for
            // the log and exception text.
            int state = WASManagerAPI.WASInstallApp(
                installRequest.SafeAppControlHandle,
                bridge.installhandler,
                (IntPtr)index);
            Log.Info(Tag, state.ToString());
            // Nonzero throws, like Install; zero means only that the request was accepted.
            if (state != 0)
            {
                Log.Error(Tag, $"StoreId = {installRequest.ApplicationId} call install app fail, res = {state}");
                throw new DownLoadableAppException("Send install " + installRequest.ApplicationId + " request to webappservice module fail, res = "
                                                   + state.ToString());
            }
            else
            {
                Log.Info(Tag, $"StoreId = {installRequest.ApplicationId} call install ok");
            }
        }

        /// <summary>
        /// <para>Skip application update popup</para>
        /// </summary>
        /// <param name="id">application id</param>
        public bool SkipUpdatePopup(string id)
        {
            if (!AllowUse) throw new DownLoadableAppException(
                       "Only allowed for platform level privileged app");
            bool res = true;
            // The id is passed straight to the native call with no privilege-independent checks
            // beyond the one above.
            int state = WASManagerAPI.WASSkipUpdatePopup(id);
            if (state != 0)
            {
                // Returns false on a nonzero code instead of throwing, so callers must test the
                // result.
                res = false;
                Log.Error(Tag, $"Id = {id} set skip update popup fail, res = {state}");
            }
            else
            {
                Log.Info(Tag, $"Id = {id} set skip update popup ok");
            }
            return res;
        }

        /// <summary>
        /// Sync result
        /// </summary>
        public enum SyncResult
        {
            /// <summary>
            /// Numbered 0 to 15 in order, with 16 and 17 added below; an int cast to this enum is
            /// not checked, so 18 would be an unnamed value whose ToString is "18".
            /// </summary>
            SyncSuccess = 0,
            SyncInstallStart = 1,
            SyncDownloadProgress = 2,
            SyncDownloadSuccess = 3,
            SyncDownloadFail = 4,
            SyncDownloadCancel = 5,
            SyncInstallProgress = 6,
            SyncInstallSuccess = 7,
            SyncInstallFail = 8,
            SyncUnInstallStart = 9,
            SyncUnInstallProgress = 10,
            SyncUnInstallSuccess = 11,
            SyncUnInstallFail = 12,
            SyncUninstallComplete = 13,
            SyncInstallComplete = 14,
            SyncFail = 15
            ,
            // The names the home screen's app sync uses: the same results, and two it knows that
            // the sync here never reports.
            Success = SyncSuccess,
            /// <summary>
            /// Progress equals SyncDownloadProgress (2) only, so a test against Progress misses
            /// SyncInstallProgress (6) and SyncUnInstallProgress (10).
            /// </summary>
            Progress = SyncDownloadProgress,
            UnexpectedError = SyncFail,
            SyncDBError = 16,
            DBSyncDifference = 17,
        }

        /// <summary>
        /// Auto update result
        /// </summary>
        public enum AutoUpdateResult
        {
            /// <summary>
            /// Numbered apart from SyncResult: DownloadProgress is 1 here but SyncDownloadProgress
            /// is 2 there, so a value cast from one enum to the other changes meaning.
            /// </summary>
            InstallStart = 0,
            DownloadProgress = 1,
            DownloadSuccess = 2,
            DownloadFailed = 3,
            DownloadCanceled = 4,
            InstallProgress = 5,
            InstallSuccess = 6,
            InstallFailed = 7,
            InstallCompleted = 8,
            Success = 9,
            Fail = 10
        }
        /// <summary>
        /// Error code
        /// </summary>
        public enum ErrorCodeEnum : uint
        {
            /// <summary>
            /// Codes are grouped by hundreds with gaps; an unlisted code such as 115 converts to an
            /// unnamed value whose ToString is 115.
            /// </summary>
            ErrNone = 0u,
            ErrMount = 10u,
            ErrUMount = 11u,
            ErrCopy = 12u,
            ErrMove = 13u,
            ErrRemove = 14u,
            ErrInputParameter = 15u,
            ErrFileNotExist = 16u,
            ErrDirNotExist = 17u,
            ErrCreateDir = 18u,
            ErrCreateFile = 19u,
            ErrIO = 20u,
            ErrOpenAPIRequestAppDLDInfo = 52u,
            ErrOpenAPIReqestAppIDByRuntitle = 53u,
            ErrOpenAPIAckIconUrlEmpty = 55u,
            ErrOpenAPIAckAppUrlEmpty = 56u,
            ErrOpenAPIAckLicenseEmpty = 57u,
            ErrOpenAPIAckChecksumEmpty = 58u,
            ErrOpenAPIAckCountryNotSupport = 59u,
            ErrOPenAPIAckFormat = 60u,
            ErrOPenAPIIconFormat = 61u,
            ErrDownloadPanelIcon = 100u,
            ErrDownloadFirstscreenIcon = 101u,
            ErrDownloadApp = 102u,
            ErrDownloadCanceled = 103u,
            ErrAppPkgTypeNotSupport = 110u,
            ErrAppNotSupportUsbInstall = 111u,
            ErrInvalidUsbDir = 112u,
            ErrInvalidChecksum = 113u,
            ErrAppIsInstalling = 114u,
            ErrDiskSpaceNotEnough = 116u,
            ErrAppVersionNotChanged = 117u,
            ErrInstallAppFailedByPkgmgr = 118u,
            ErrInvalidAppPackage = 119u,
            ErrSaveAppInfo = 120u,
            ErrAppNotRemovable = 131u,
            ErrAppIsNotInstalled = 132u,
            ErrAppSyncNetworkError = 200u,
            ErrAppSyncSmarthubReset = 201u,
            ErrAppSyncCreateThreadError = 202u,
            ErrAppSyncAtokenError = 203u,
            ErrAppSyncRequestMultiInfoError = 204u,
            ErrAppSyncGetDBStatusError = 205u,
            ErrAppSyncEnvrionmentNotReady = 206u,
            ErrAppSyncAllAppFailedInstall = 207u,
            ErrRMRestoreNetworkError = 210u,
            ErrRMRestoreInstallFailed = 211u,
            ErrRMRestoreAlreadyDoing = 212u,
            ErrRMRestoreOthers = 213u,
            ErrRMRestoreSyncEnvironmentIsNotReady = 214u,
            ErrAppDRMGenerateLicenseRequest = 300u,
            ErrAppDRMInstallLicenseFile = 301u,
            ErrActiveWebApp = 314u,
            ErrDeactiveWebApp = 315u,
            ErrPkgmgrNewClient = 330u,
            ErrPkgmgrRequestInstallInTV = 331u,
            ErrPkgmgrRequestInstallInUSB = 332u,
            ErrPkgmgrRequestUninstall = 333u,
            /// <summary>
            /// AppSync passes this value, 400, with WAS_EVENT_APP_SYNC_FAILED when the native sync
            /// call itself returns nonzero.
            /// </summary>
            ErrSyncReturnFalse = 400u
        }
    }
}
