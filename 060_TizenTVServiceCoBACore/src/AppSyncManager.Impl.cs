/*
 * Turns app-sync and install callbacks from AppManager into state kept per store id. Sync results
 * and sync lists update entries of the shared appSyncDic through m_UpdateAppSync. That method
 * creates or refreshes an AppSyncData under a lock on the dictionary and returns it, so the caller
 * can notify its listeners. Install events are recorded in appInstallState by InstallNotify, and
 * IsAvailableToInstallByStoredId reads that record to decide whether another install may start for
 * the same store id.
 */
using System;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class AppSyncManager
    {
            /// <summary>
            /// Shared by every instance, because the static CheckAppsSyncState reads the database
            /// sync status through it.
            /// </summary>
            private static AppDB             appDB = new AppDB();

            /// <summary>
            /// Handles each sync result event. appSyncState is cleared first and set again only for
            /// Success, so after Progress, either error or DBSyncDifference, GetAppSyncState
            /// reports false.
            /// </summary>
            private void CbSyncResult(object sender, AppManager.SyncResultEventArgs eventArgs)
            {
                FSLogger.Debug($"Result:{eventArgs.Result}");

                appSyncState = false;

                switch (eventArgs.Result)
                {
                    // Progress keeps the entry dimmed and moves its progress image forward, e.g. a
                    // Progress of 7 selects the ..._07.png image.
                    case AppManager.SyncResult.Progress:
                        FSLogger.Debug($"Progress:{eventArgs.Progress}, StoreId:{eventArgs.StoreId}, Result:{eventArgs.Result}");
                        // Only For Booting Loading UI.
                        m_UpdateAppSync(eventArgs.StoreId, true, eventArgs.Progress).InvokeListener();
                        break;
                    // Both error results undim the entry; SyncDBError also resets progress to 0,
                    // so its image becomes the _00 frame.
                    case AppManager.SyncResult.UnexpectedError:
                        FSLogger.Error($"Progress:{eventArgs.Progress}, StoreId:{eventArgs.StoreId}, Result:{eventArgs.Result}");
                        // Only For Booting Loading UI.
                        m_UpdateAppSync(eventArgs.StoreId, false, eventArgs.Progress).InvokeListener();
                        break;
                    case AppManager.SyncResult.SyncDBError:
                        FSLogger.Error($"StoreId:{eventArgs.StoreId}, Result:{eventArgs.Result}");
                        // Only For Booting Loading UI.
                        m_UpdateAppSync(eventArgs.StoreId, false, 0).InvokeListener();
                        break;
                    // Success undims the entry and fires the install-complete notification instead
                    // of the plain listener call.
                    case AppManager.SyncResult.Success:
                        appSyncState = true;
                        m_UpdateAppSync(eventArgs.StoreId, false, eventArgs.Progress).InvokeInstallcomplete();
                        break;
                    // DBSyncDifference changes no entry and leaves appSyncState false.
                    case AppManager.SyncResult.DBSyncDifference:  break;
                   
                }
            }

            /// <summary>
            /// Marks every app in the sync list as dimmed with the default progress 0 and notifies
            /// each entry's listeners. Entries are created for store ids that no one has registered
            /// yet.
            /// </summary>
            private void CbSyncList(object sender, AppManager.MgrListEventArgs eventArgs)
            {
                foreach (MgrAppInfo appInfo in eventArgs.AppsList)
                {
                    FSLogger.Debug("StoreId" + appInfo.StoreId + " / Title:" + appInfo.Title);
                    m_UpdateAppSync(appInfo.StoreId, true).InvokeListener();
                }
            }

            /// <summary>
            /// Creates or updates the entry for storeId and returns it. The lock covers only the
            /// dictionary work, so the returned entry's listeners are invoked by the caller after
            /// the lock is released. dim and progress are overwritten on every call, and the image
            /// path is recomputed from progress through ProgressImg each time.
            /// </summary>
            private AppSyncData m_UpdateAppSync(string storeId, bool dim = false, int progress = 0)
            {
                FSLogger.Debug($"storeId:{storeId} / progress:{progress}");

                //dictionary lock
                lock (appSyncDic)
                {
                    if (!appSyncDic.ContainsKey(storeId))
                    {
                        FSLogger.Debug("ContainsKey false");
                        string img = "";
                        ProgressImg(progress, out img);

                        appSyncDic.Add(storeId, new AppSyncData(
                            dim, progress, img, appSyncDic));
                    }
                    else
                    {
                        FSLogger.Debug("ContainsKey true");
                        appSyncDic[storeId].dim = dim;
                        appSyncDic[storeId].progress = progress;
                        // ProgressImg writes straight into the existing entry's progress_img field
                        // through its out parameter.
                        ProgressImg(progress, out appSyncDic[storeId].progress_img);
                    }

                    return appSyncDic[storeId];
                }
            }

            /// <summary>
            /// Returns false when the app already exists. A store id with no recorded install state
            /// may install. One with a recorded state may install again only when its last event is
            /// one that IsFailStatus accepts.
            /// </summary>
            private bool IsAvailableToInstallByStoredId(string storedId)
            {
                if (FSWebApp.CheckExistApp(storedId))
                {
                    // already existed app
                    return false;
                }

                if (appInstallState.ContainsKey(storedId))
                {
                    FSLogger.Debug($"appInstallState[storedId]:{appInstallState[storedId]}");
                    return IsFailStatus(appInstallState[storedId]);
                }

                return true;
            }

            /// <summary>
            /// True for DownloadFailed, DownloadCanceled, InstallSucceed and InstallFailed, the
            /// events after which IsAvailableToInstallByStoredId allows a new install. Any other
            /// event, such as Start or a progress event, returns false and blocks it.
            /// </summary>
            private bool IsFailStatus(AppManager.CallBackEventType callBackEventType)
            {
                switch (callBackEventType)
                {
                    case AppManager.CallBackEventType.DownloadFailed:
                    case AppManager.CallBackEventType.DownloadCanceled:
                    case AppManager.CallBackEventType.InstallSucceed:
                    case AppManager.CallBackEventType.InstallFailed:
                        return true;
                    default:
                        break;
                }

                return false;
            }

            /// <summary>
            /// Inserts or overwrites, so only the latest event per store id is kept.
            /// </summary>
            private void SetAppInstallState(string storedID, AppManager.CallBackEventType eventType)
            {
                if (appInstallState.ContainsKey(storedID))
                {
                    appInstallState[storedID] = eventType;
                }
                else
                {
                    appInstallState.Add(storedID, eventType);
                }
            }

            /// <summary>
            /// Install callback handed to AppManager.Install. The event is recorded before the
            /// switch, so availability checks see it whichever case matches; the switch itself only
            /// logs.
            /// </summary>
            private void InstallNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
            {
                string strTag = "Install";

                SetAppInstallState(storeId, type);
                switch (type)
                {
                    case AppManager.CallBackEventType.Start:
                        FSLogger.Debug(string.Format("Case [{0}]: {1} install start", strTag, storeId));
                        break;
                    case AppManager.CallBackEventType.DownloadProgress:
                        FSLogger.Debug(string.Format("Case [{0}]: {1} download progress = {2}", strTag, storeId, progress));
                        break;
                    case AppManager.CallBackEventType.DownloadSucceed:
                        FSLogger.Debug(string.Format("Case [{0}]: {1} download success", strTag, storeId));
                        break;
                    case AppManager.CallBackEventType.DownloadFailed:
                        FSLogger.Debug(string.Format("Case [{0}]: {1} download failed, errorcode {2}", strTag, storeId, errorcode));
                        break;
                    case AppManager.CallBackEventType.DownloadCanceled:
                        FSLogger.Debug(string.Format("Case [{0}]: {1} download canceled", strTag, storeId));
                        break;
                    case AppManager.CallBackEventType.InstallProgress:
                        FSLogger.Debug(string.Format("Case [{0}]: {1} install progress = {2}", strTag, storeId, progress));
                        break;
                    case AppManager.CallBackEventType.InstallSucceed:
                        FSLogger.Debug(string.Format("Case [{0}]: {1} install success", strTag, storeId));
                        break;
                    case AppManager.CallBackEventType.InstallFailed:
                        FSLogger.Debug(string.Format("Case [{0}]: {1} install failed, errorcode {2}", strTag, storeId, errorcode));
                        break;
                    default:
                        break;
                }
            }
    }
}
