/*
 * Coordinates app synchronization and app installs from a single instance. SyncStart restarts a
 * timer. When the timer fires, OnTimer waits for BOOTING_SERVICE_STATE to be 1, either at once or
 * through the int config listener, and then AppSyncStart creates an AppManager whose sync
 * callbacks feed the partial class's handlers. Listeners register per store id in appSyncDic,
 * which those handlers update and which is locked whenever it is touched. A string config listener
 * forwards install-complete notices to the matching entry, and AppInstallByStoredId starts
 * background installs gated by the recorded install state.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class AppSyncManager : Singleton<AppSyncManager>, IConfigStrListener, ITimer, IConfigIntListener
    {
        /// <summary>
        /// Delay given to the timer built in the constructor; because SyncStart restarts that
        /// timer, sync begins only after this delay.
        /// </summary>
        private static readonly uint TIMER_DELAY = 5000;

        /// <summary>
        /// Prefix of the numbered progress images; ProgressImg appends a two-digit number or 100,
        /// then .png.
        /// </summary>
        private static readonly string LOADING_UI_COMMON_RES_PATH
            = "/usr/share/resources/image/component/c_progresscircle/circle_progress_black_s/circle_progress_blacks_";

        private CSTimer                  timer      = null;
        /// <summary>
        /// Entries per store id together with their listeners; every read or write happens under a
        /// lock on this dictionary.
        /// </summary>
        private Dictionary<string, AppSyncData> appSyncDic = new Dictionary<string, AppSyncData>();
        /// <summary>
        /// Cleared when a sync starts and on every sync result; set only by a Success result.
        /// </summary>
        private bool                     appSyncState = false;

        /// <summary>
        /// Replaced by each AppSyncStart call.
        /// </summary>
        private AppManager                                 appManager     = null;
        /// <summary>
        /// Last install event per store id, written by SetAppInstallState and read by
        /// IsAvailableToInstallByStoredId.
        /// </summary>
        private Dictionary<string, AppManager.CallBackEventType> appInstallState = new Dictionary<string, AppManager.CallBackEventType>();

        /// <summary>
        /// Registers for install-complete config changes and builds the delay timer with this
        /// instance as its handler; the timer is not started here.
        /// </summary>
        private AppSyncManager()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.LOADING_UI_INSTALL_COMPLETE, this);

            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
        }

        /// <summary>
        /// Undoes the config registration made in the constructor.
        /// </summary>
        ~AppSyncManager()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LOADING_UI_INSTALL_COMPLETE, this);
        }

        /// <summary>
        /// Reads the sync status from the static AppDB. Only WASDBSyncState.Success gives true, and
        /// any exception is logged and reported as false.
        /// </summary>
        public static bool CheckAppsSyncState()
        {
            try
            {
                WASDBSyncState syncState;
                appDB.GetDBSyncStatus(out syncState);
                FSLogger.Debug($"syncState:{syncState}");
                if (syncState == WASDBSyncState.Success)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
                return false;
            }
        }

        /// <summary>
        /// Forwards an install-complete notice to the listeners of storeId; store ids without an
        /// entry are ignored.
        /// </summary>
        internal void OnAppInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            FSLogger.Debug("OnAppInstallChange : " + storeId);
            lock (appSyncDic)
            {
                if (appSyncDic.ContainsKey(storeId))
                {
                    appSyncDic[storeId].InvokeInstallcomplete();
                }
            }
        }

        internal bool GetAppSyncState()
        {
            FSLogger.Debug($"appSyncState:{appSyncState}");
            return appSyncState;
        }

        /// <summary>
        /// Posts a callback to FSEventManager that stops and then starts the timer, so each call
        /// pushes the timer's firing back by the full delay.
        /// </summary>
        internal void SyncStart()
        {
            FSLogger.Debug("SyncStart");
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(vo =>
            {
                timer.Stop(true);
                timer.Start();
            }));
        }

        /// <summary>
        /// Moves the start check onto FSParallelThread. The BOOTING_SERVICE_STATE listener is
        /// registered before the value is read, so a change to 1 between the two is still caught by
        /// IConfigIntListener.OnChange. When the value is already 1, the listener is removed and
        /// sync starts here.
        /// </summary>
        public bool OnTimer()
        {
            FSParallelThread.Task(o =>
            {
                using (new CheckTime("AppSyncManager:Start AppSync"))
                {
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.BOOTING_SERVICE_STATE, this);

                    int syncState = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BOOTING_SERVICE_STATE, out syncState);
                    FSLogger.Error($"SyncState {syncState}");
                    if (syncState == 1)
                    {
                        FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.BOOTING_SERVICE_STATE, this);
                        AppSyncStart();
                    }
                }

                return null;
            }, null, false, 5000);

            return false;
        }

        /// <summary>
        /// Starts a fresh sync. The state is cleared, a new AppManager is created and both
        /// callbacks are attached before AppSync runs, so results raised during that call reach the
        /// handlers. Failures are only logged.
        /// </summary>
        private void AppSyncStart()
        {
            using (new CheckTime("AppSyncManager:Start AppSync"))
            {
                try
                {
                    appSyncState = false;
                    appManager = new AppManager();
                    appManager.SyncResultNotify += CbSyncResult;
                    appManager.SyncListNotify += CbSyncList;
                    appManager.AppSync(IntPtr.Zero);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Maps progress to an image path. Below 100 the number is padded to two digits, e.g. 7
        /// gives ..._07.png and 42 gives ..._42.png; 100 or more gives ..._100.png. A negative
        /// value is logged as an error but still formatted.
        /// </summary>
        internal void ProgressImg(int progress, out string progressImg)
        {
            FSLogger.Debug($"progress: {progress}");

            if (progress < 0)
            {
                FSLogger.Error($"Wrong progress value: {progress}");
            }

            progressImg = "";
            if (progress < 100)
            {
                progressImg = LOADING_UI_COMMON_RES_PATH + progress.ToString("D2") + ".png";
            }
            else
            {
                progressImg = LOADING_UI_COMMON_RES_PATH + "100.png";
            }

            FSLogger.Debug("progressImg:" + progressImg);
        }

        /// <summary>
        /// If storeId is new, creates an undimmed entry with progress 0 and an empty image. The
        /// listener is then added as a weak reference, so registering does not keep the listener
        /// alive.
        /// </summary>
        internal void RegisterAppSyncListener(string storeId, IAppSync listener)
        {
            FSLogger.Debug("");

            //dictionary lock
            lock (appSyncDic)
            {
                if (!appSyncDic.ContainsKey(storeId))
                {
                    FSLogger.Debug($"storeId:{storeId} / listener:{listener}");
                    appSyncDic.Add(storeId, new AppSyncData(false, 0, "", appSyncDic));
                }

                appSyncDic[storeId].listListener.Add(new WeakReference<IAppSync>(listener));
            }
        }

        /// <summary>
        /// Removes this listener and any weak references whose targets are gone. When none remain,
        /// the entry for storeId is dropped, and a later sync event creates a fresh one.
        /// </summary>
        internal void UnregisterAppSyncListener(string storeId, IAppSync listener)
        {
            FSLogger.Debug("");

            //dictionary lock
            lock (appSyncDic)
            {
                if (!appSyncDic.ContainsKey(storeId))
                {
                    return;
                }

                FSLogger.Debug($"InstanceID:{storeId} / listener:{listener}");
                appSyncDic[storeId].listListener.RemoveAll(item => item.Get() == listener);
                appSyncDic[storeId].listListener.RemoveAll(item => item.Get() == null);
                if (appSyncDic[storeId].listListener.Count == 0)
                {
                    appSyncDic.Remove(storeId);
                }
            }
        }

        /// <summary>
        /// The install runs on a thread-pool task, so CheckTime measures only the scheduling. Start
        /// is recorded before Install is called, which makes IsAvailableToInstallByStoredId refuse
        /// further requests for that store id until a final event arrives.
        /// </summary>
        internal void AppInstallByStoredId(string storedId)
        {
            using (new CheckTime("AppSyncManager:AppInstall"))
            {
                FSLogger.Debug("AppInstall");
                global::System.Threading.Tasks.Task.Run(() =>
                {
                    if (IsAvailableToInstallByStoredId(storedId))
                    {
                        SetAppInstallState(storedId, AppManager.CallBackEventType.Start);
                        FSLogger.Debug("AppInstall! storedId:" + storedId);
                        AppManager.InstallEventHandler ein = new AppManager.InstallEventHandler(InstallNotify);
                        InstallControl          installControl  = new InstallControl(storedId);
                        FSLogger.Debug("=> installControl.Id:" + installControl.Id);
                        AppManager              appInstaller    = new AppManager();
                        appInstaller.Install(installControl, ein);
                    }
                });
            }
        }

        /// <summary>
        /// Only LOADING_UI_INSTALL_COMPLETE is handled, and its changed value is taken as the store
        /// id.
        /// </summary>
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.LOADING_UI_INSTALL_COMPLETE: // install complete
                    OnAppInstallChange(key, changedValue);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// When the booting state becomes 1, the listener is removed so that sync starts only once
        /// from here, and AppSyncStart then runs on FSParallelThread.
        /// </summary>
        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.BOOTING_SERVICE_STATE:
                    if (changedValue == 1)
                    {
                        FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.BOOTING_SERVICE_STATE, this);

                        FSParallelThread.Task(o =>
                        {
                            AppSyncStart();
                            return null;
                        }, null, false, 5000);
                    }

                    break;
                default:
                    break;
            }
        }
    }
}
