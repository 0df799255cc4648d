/*
 * Installs downloadable apps by store id and tells registered listeners how each install goes.
 * Every FSPackageInstaller instance forwards to a FSPackageInstallerST held in a static field,
 * created by the first constructor and dropped when finalizers bring the instance count back to
 * zero, so listeners and pending installs are shared by all live instances. Install records the
 * store id as pending and hands it to AppManager; its callbacks come back through InstallNotify,
 * which maps each event to an EventType, clears the pending id on success or failure, and calls
 * every listener.
 */
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class FSPackageInstaller
    {
        /// <summary>
        /// The later members reuse the values of the first four, so for example PROGRESS equals
        /// InProgress and comparisons by either name match.
        /// </summary>
        public enum EventType
        {
            Success,
            InProgress,
            Failed,
            Downloading,

            // The names listeners use for the same events.
            Completed = Success,
            INSTALL_COMPLETE = Success,
            Progress = InProgress,
            PROGRESS = InProgress,
            INSTALL_PROGRESS = InProgress,
            FAIL = Failed,
            START = Downloading,
        }

        public interface IListener
        {
            void OnInstallEvent(EventType e, int progress, string storeId);
        }

        /// <summary>
        /// Shared state and the count of live wrapper instances, both read and written under
        /// stLock.
        /// </summary>
        private static FSPackageInstallerST st = null;
        private static int stCnt = 0;
        private static readonly object stLock = new object();

        protected internal class FSPackageInstallerST
        {
            /// <summary>
            /// Each list here is also used as its own lock object.
            /// </summary>
            private List<IListener> listListener = new List<IListener>();
            private AppManager appManager = null;
            private AppDB appDB = null;
            /// <summary>
            /// Store ids with an install requested and no final callback yet; keeps a second
            /// request for the same id from starting another install.
            /// </summary>
            private List<string> progressList = new List<string>();

            public FSPackageInstallerST()
            {
                appManager = new AppManager();
                appDB = new AppDB();
            }

            ~FSPackageInstallerST()
            {
                appManager = null;
                appDB = null;
                listListener.Clear();
                progressList.Clear();
            }

            public void AddListener(IListener listener)
            {
                FSLogger.Debug("AddListener");
                lock (listListener)
                {
                    listListener.Add(listener);
                }
            }

            public void RemoveListener(IListener listener)
            {
                FSLogger.Debug("RemoveListener");
                lock (listListener)
                {
                    listListener.Remove(listener);
                }
            }

            /// <summary>
            /// True when the app database has an entry for the id; a lookup that throws, with
            /// DownLoadableAppException or any other exception, counts as not installed.
            /// </summary>
            public bool IsInstalled(string storeId)
            {
                try
                {
                    var appList = appDB.GetDownloadableApp(storeId);
                    FSLogger.Debug("AppId:" + appList?.AppId + ", storedId:" + storeId);
                    return (appList != null);
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.Debug("Exception:" + e.Message);
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Exception(e);
                }

                return false;
            }

            /// <summary>
            /// A request for an id already pending is logged and dropped without notifying
            /// listeners.
            /// </summary>
            public void Install(string storeId)
            {
                FSLogger.Debug("Install: " + storeId);

                lock (progressList)
                {
                    if (progressList.Contains(storeId))
                    {
                        FSLogger.Debug("Install Request for " + storeId + " in progress !!!");
                        // in progress.
                        return;
                    }
                    progressList.Add(storeId);
                }

                // The id stays in progressList until an install success, install failure or
                // download failure callback arrives; if none arrives, later requests for that id are
                // ignored.
                InstallControl installControl = new InstallControl(storeId);

                appManager.Install(installControl, InstallNotify);
            }

            /// <summary>
            /// Progress and start events leave the id pending; only success, install failure and
            /// download failure remove it. Any other callback type is logged and returns before
            /// listeners are called.
            /// </summary>
            private void InstallNotify(string storeId,
                AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, global::System.IntPtr userData)
            {
                FSLogger.Debug($"{storeId} / {type} / {progress} / {errorcode}");
                EventType eventType = EventType.Failed;
                switch (type)
                {
                    case AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                        eventType = EventType.Success;
                        lock (progressList)
                        {
                            progressList.Remove(storeId);
                        }
                        break;
                    case AppManager.CallBackEventType.WAS_EVENT_INSTALL_PROGRESS:
                        eventType = EventType.InProgress;
                        break;
                    case AppManager.CallBackEventType.WAS_EVENT_INSTALL_FALIED:
                    // A failed download is reported to listeners as Failed and also frees the id for
                    // a new request.
                    case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_FAILED:
                        eventType = EventType.Failed;
                        lock (progressList)
                        {
                            progressList.Remove(storeId);
                        }
                        break;
                    case AppManager.CallBackEventType.WAS_EVENT_INSTALL_START:
                        eventType = EventType.Downloading;
                        break;
                    default:
                        FSLogger.Debug($"Unhanded Event : {type}");
                        return;
                }

                // The listeners are called from a copy of the list, so one may be added or removed,
                // on another thread or in its own callback, while an install is reported.
                IListener[] listeners;
                lock (listListener)
                {
                    listeners = listListener.ToArray();
                }
                foreach (IListener listener in listeners)
                {
                    FSLogger.Error("listener:BEGIN:" + listener.GetType().Name);
                    listener.OnInstallEvent(eventType, progress, storeId);
                    FSLogger.Error("listener:END:" + listener.GetType().Name);
                }
            }

        }

        /// <summary>
        /// These wrappers use the shared instance that the constructor sets; st is created only
        /// there.
        /// </summary>
        public void AddListener(IListener listener)
        {
            st.AddListener(listener);
        }

        public void RemoveListener(IListener listener)
        {
            st.RemoveListener(listener);
        }

        public bool IsInstalled(string storeId)
        {
            FSLogger.Debug("IsInstalled : " + storeId);
            return st.IsInstalled(storeId);
        }

        public void Install(string storeId)
        {
            FSLogger.Debug("Install : " + storeId);
            st.Install(storeId);
        }


        /// <summary>
        /// Under stLock, the first instance creates the shared state and each instance adds one to
        /// the count; later instances reuse what exists.
        /// </summary>
        public FSPackageInstaller()
        {
            lock (stLock)
            {
                if( stCnt == 0 )
                {
                    st = new FSPackageInstallerST();
                }

                stCnt++;
            }
        }

        /// <summary>
        /// Runs when the garbage collector finalizes an instance, not at a fixed time; the last one
        /// to run clears st.
        /// </summary>
        ~FSPackageInstaller()
        {
            lock (stLock)
            {
                stCnt--;
                if( stCnt == 0 )
                {
                    st = null;
                }
            }
        }
    }

}
