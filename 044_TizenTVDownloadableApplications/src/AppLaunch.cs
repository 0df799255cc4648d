using static global::Interop;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using System;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// The class will manage the downloadable application launch.
    /// </summary>
    public class AppLaunch
    {
        public delegate void LaunchStatusChangedEventHandler(LaunchStatusChangedEventArgs EventArgs);

        public enum LanchedState
        {
            /// <summary>
            /// Members are numbered in order from zero, so Fail is 5; reordering them changes the
            /// numbers passed in State.
            /// </summary>
            LaunchStart = 0,
            Launched,
            Showed,
            Resume,
            ResumeFail,
            Fail
        };

        /// <summary>
        /// Error code defines about downloadable application launch service.
        /// </summary>
        public enum LaunchedErrCode
        {
            /// <summary>
            /// Time out
            /// </summary>
            TiemOut = 401,
            /// <summary>
            /// Smarthub is upgrading
            /// </summary>
            SmarthubUpdating,
            /// <summary>
            /// Network issue
            /// </summary>
            NetWork,
            /// <summary>
            /// Other error
            /// </summary>
            Others,
            /// <summary>
            /// MLS
            /// </summary>
            MLS,
            /// <summary>
            /// App updating
            /// </summary>
            Updating,
            /// <summary>
            /// Not support
            /// </summary>
            NOTSupport,
            /// <summary>
            /// Need uninstall
            /// </summary>
            NeedUninstall

        };

        /// <summary>
        /// The event arguments of launch status changed.
        /// </summary>
        public class LaunchStatusChangedEventArgs
        {
            public string StoreId;
            public LanchedState State;

            /// <summary>
            /// Holds the failure reason that goes with State when a launch fails.
            /// </summary>
            public LaunchedErrCode Errorcode;
            /// <summary>
            /// Carries the userData pointer given to SendLaunchRequest; it is not dereferenced in
            /// the code shown here, so its lifetime is the caller's to manage.
            /// </summary>
            public IntPtr UserData;

        }

        /// <summary>
        /// Status of application.
        /// </summary>
        public enum AppRunningStatus : uint
        {
            /// <summary>
            /// Application is stopped.
            /// </summary>
            STOPPED = 0,
            /// <summary>
            /// Application is running.
            /// </summary>
            RUNNING = 1
        };

        private Bridge bridge;

        /// <summary>
        /// The event will notify the launch status changed!
        /// </summary>
        public static event LaunchStatusChangedEventHandler LaunchStatusChanged;

        /// <summary>
        /// Every Bridge status goes to one static event, so all subscribers see launches started by
        /// any instance; StoreId and UserData are the only means of telling requests apart.
        /// </summary>
        private static void LaunchEventNotify(LaunchStatusChangedEventArgs eventArgs)
        {
            Log.Info(Tag, "StoreId = " + eventArgs.StoreId + " Result = " + eventArgs.State);
            // With no subscriber the status is only logged and then dropped.
            LaunchStatusChanged?.Invoke(eventArgs);
        }

        private bool AllowUse = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public AppLaunch()
        {
            bridge = Bridge.Instance;
            Log.Info(Tag, "AppLaunch in");
            // The privilege check runs once, here; every public method then throws
            // DownLoadableAppException while AllowUse is false, so a privilege granted after
            // construction is not seen by this instance.
            AllowUse = PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform");
            // The static handler is removed before it is added, so the static Bridge event holds
            // it once however many AppLaunch objects are constructed.
            Bridge.LaunchStatusChanged -= new LaunchStatusChangedEventHandler(LaunchEventNotify);
            Bridge.LaunchStatusChanged += new LaunchStatusChangedEventHandler(LaunchEventNotify);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AppLaunch()
        {
            Log.Info(Tag, "~AppLaunch in");
        }

        private const string Tag = "DownloadableApplications";

        /// <summary>
        /// Sends a request to launch an app.
        /// </summary>
        /// <param name="">launchRequest The information of app to be launched.</param>
        /// <exception cref="DownLoadableAppException">Thrown when failed to send launch request.</exception>
        /// <privilege>http://tizen.org/privilege/appmanager.launch</privilege>
        public void SendLaunchRequest(AppControl launchRequest)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // A null launchRequest throws NullReferenceException here, before any native call is
            // made.
            Log.Info(Tag, launchRequest.ApplicationId);
            // IntPtr.Zero means LaunchStatusChangedEventArgs.UserData is zero for launches sent
            // through this overload.
            SendLaunchRequest(launchRequest,  IntPtr.Zero);
        }

        /// <summary>
        /// Sends a request to launch an app.
        /// </summary>
        /// <param name="">launchRequest The information of app to be launched.</param>
        /// <param name="">userdata user data to be passed to the callback function</param>
        /// <exception cref="DownLoadableAppException">Thrown when failed to send launch request.</exception>
        /// <privilege>http://tizen.org/privilege/appmanager.launch</privilege>
        public void  SendLaunchRequest(AppControl launchRequest, IntPtr userData)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            Log.Info(Tag, "LaunchWebApp");
            // The launch outcome arrives later through bridge.launchandler and then
            // LaunchStatusChanged; a zero result here only means the request was accepted, not
            // that the app has started.
            int result = WASLauncherAPI.WASLaunchAppExten(launchRequest.SafeAppControlHandle, bridge.launchandler, userData);
            Log.Info(Tag, result.ToString());
            // Any nonzero result is turned into an exception, and the native code itself is kept
            // only in the message text.
            if (0 != result)
            {
                Log.Error(Tag, "StoreId = " + launchRequest.ApplicationId + " call launch fail, res = " + result);
                throw new DownLoadableAppException("Send launch " + launchRequest.ApplicationId + " request to webappservice module fail, res = " + result.ToString());
            }
            Log.Info(Tag, "StoreId = " + launchRequest.ApplicationId + " call launch ok");
        }

        /// <summary>
        /// Sends a request to termate an app.
        /// </summary>
        /// <param name="">id The information of app acted by express emp.</param>
        /// <exception cref="DownLoadableAppException">Thrown when failed to send terminate request.</exception>
        /// <privilege>http://tizen.org/privilege/appmanager.kill</privilege>
        public void TerminateApp(string id)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            int result = WASLauncherAPI.WASTerminateApp(id);
            if (0 != result)
            {
                // Every nonzero result is reported as "not launched", whatever the actual cause.
                Log.Error(Tag, "Id = " + id + " is not launched,so can not terminate, res = " + result);
                throw new DownLoadableAppException(id + " app is not launched,so can not terminate, res = " + result.ToString());
            }
            Log.Info(Tag, "Id = " + id + " call teminated ok");
        }

        /// <summary>
        /// Sends a request to termate an preload app.
        /// </summary>
        /// <param name="">id The information of preload app acted by express emp.</param>
        /// <exception cref="DownLoadableAppException">Thrown when failed to send terminate request.</exception>
        /// <privilege>http://tizen.org/privilege/appmanager.kill</privilege>
        public void TerminateAppWithPreload(string id)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // Takes the same kind of id as TerminateApp but goes through a separate native call
            // meant for preloaded apps.
            int result = WASLauncherAPI.WASTerminateAppWithPreload(id);
            if (0 != result)
            {
                Log.Error(Tag, "Id = " + id + " is not preload,so can not terminate with preload, res = " + result);
                throw new DownLoadableAppException(id + " app is not preload,so can not terminate, res = " + result.ToString());
            }
            Log.Info(Tag, "Id = " + id + " call teminated with preload ok");
        }

        /// <summary>
        /// Sends a request to termate an app.
        /// </summary>
        /// <param name="">runtitle The running title of application.</param>
        /// <exception cref="DownLoadableAppException">Thrown when failed to send terminate request.</exception>
        /// <privilege>http://tizen.org/privilege/appmanager.kill</privilege>
        public void TerminateAppByRuntitle(string runtitle)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // This ends the app whose running title matches, not the one whose store id matches.
            int result = WASLauncherAPI.WASTerminateAppByRuntitle(runtitle);
            if (0 != result)
            {
                Log.Error(Tag, "runTitle = " + runtitle + " is not launched,so can not terminate with preload, res = " + result);
                throw new DownLoadableAppException(runtitle + " app is not launched,so can not terminate, res = " + result.ToString());
            }
            Log.Info(Tag, "runTitle = " + runtitle + " call teminated with preload ok");
        }

        /// <summary>
        /// To get the status of app whether running or stopped.
        /// </summary>
        /// <param name="">id The app's storeId to get status.</param>
        /// <param name="">status The running status of application.</param>
        /// <exception cref="DownLoadableAppException">Thrown when failed to get app's status.</exception>
        /// <privilege>http://tizen.org/privilege/appmanager.kill</privilege>
        public void GetAppStatus(string id, out AppRunningStatus status)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // status is assigned by the native call even when it fails, but in that case it is
            // only meaningful if result is zero.
            int result = WASLauncherAPI.WASGetAppStatus(id, out status);
            if (0 != result)
            {
                // Every nonzero result is reported as "not installed", whatever the actual cause.
                Log.Error(Tag, "id = " + id + " app is not installed, res = " + result);
                throw new DownLoadableAppException(id + " app is not installed, res = " + result.ToString());
            }
            Log.Info(Tag, "id = " + id + " status " + status);
        }

        /// <summary>
        /// To get the status of app whether running or stopped.
        /// </summary>
        /// <param name="">storeid The app's storeId to get status.</param>
        /// <exception cref="DownLoadableAppException">Thrown when failed to get current showing app.</exception>
        /// <privilege>http://tizen.org/privilege/appmanager.kill</privilege>
        public void GetCurrentShowingApp(out string storeid)
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
            // On failure storeid holds whatever the native call left in it, and that value is put
            // into the log and the exception message.
            int result = WASLauncherAPI.WASGetCurrentShowingApp(out storeid);
            if (0 != result)
            {
                Log.Error(Tag, "send request " + storeid + " to webappservice module fail, res " + result);
                throw new DownLoadableAppException("send request " + storeid + " to webappservice module fail, res = " + result.ToString());
            }
            Log.Info(Tag, "storeid = " + storeid + " is running");
        }
    }
}
