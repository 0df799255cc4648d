/*
 * Provides application manager helpers for TV: install checks, last caller lookup, window
 * geometry, app group reordering, and an event for application state changes. The static
 * constructor requires the platform privilege before any member runs. The event keeps a private
 * handler list under thisLock. The first subscriber starts native status listening and stores the
 * returned ID in appCallbackSid. Removing the last subscriber stops listening with that ID and
 * resets it to -1.
 */
using System;

namespace Tizen.TV.Application
{
    public class AppStateChangeEventArgs : EventArgs
    {
        public int Pid { get; internal set; }

        public int State { get; internal set; }
    }

    public class AppManagerExtension
    {
        private static object thisLock = new object();
        /// <summary>
        /// -1 marks that no native listener is active.
        /// </summary>
        private static int appCallbackSid = -1;
        private static Interop.AppManagerExtension.AppStateChangedCallback appStateChangedCallback;

        static AppManagerExtension()
        {
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.PLATFORM_PRIVILEGE);
        }

        /// <summary>
        /// A negative native result also returns false, so false means either not installed or a
        /// failed lookup.
        /// </summary>
        public static bool IsApplicationInstalled(string applicationId)
        {
            bool isInstalled = false;
            int ret = Interop.AppManagerExtension.AulExtensionApplicationIsInstalled(applicationId, out isInstalled);

            if (ret < 0)
            {
                return false;
            }
            return isInstalled;
        }

        /// <summary>
        /// Passes the native result straight through with no error mapping.
        /// </summary>
        public static int GetLastCallerPid(int processId)
        {
            return Interop.AppManagerExtension.AulAppGetLastCallerPid(processId);
        }

        private static event EventHandler<AppStateChangeEventArgs> appStateChangedHandlers;

        public static event EventHandler<AppStateChangeEventArgs> appStateChanged
        {
            add
            {
                lock (thisLock)
                {
                    // Checked before adding, so native listening starts only on the transition
                    // from no handlers to one.
                    if (appStateChangedHandlers == null)
                    {
                        ListenAppStatus();
                    }
                    appStateChangedHandlers += value;
                }
            }
            remove
            {
                lock (thisLock)
                {
                    appStateChangedHandlers -= value;
                    if (appStateChangedHandlers == null)
                    {
                        StopListeningAppStatus();
                    }
                }
            }
        }

        private static void ListenAppStatus()
        {
            // A new delegate is created for each listening session and stored in the static field
            // so it stays reachable while native code holds it.
            appStateChangedCallback = delegate (int pid, int state, IntPtr userData)
            {
                AppStateChangeEventArgs args = new AppStateChangeEventArgs()
                {
                    Pid = pid,
                    State = state
                };
                // Handlers run under thisLock, so a concurrent subscribe or unsubscribe waits
                // until they finish.
                lock (thisLock)
                {
                    appStateChangedHandlers?.Invoke(null, args);
                }
            };
            appCallbackSid = Interop.AppManagerExtension.AppManagerExtensionListenAppStatus(appStateChangedCallback, IntPtr.Zero);
        }
        private static void StopListeningAppStatus()
        {
            appStateChangedCallback = null;
            Interop.AppManagerExtension.AppManagerExtensionStopListeningAppStatus(appCallbackSid);
            appCallbackSid = -1;
        }

        /// <summary>
        /// Null or empty IDs throw ArgumentNullException, and a negative native result throws
        /// InvalidOperationException. Otherwise the four out values are returned as a tuple.
        /// </summary>
        public static (int x, int y, int w, int h) GetGeometry(string applicationId)
        {
            if (string.IsNullOrEmpty(applicationId))
            {
                throw new ArgumentNullException(nameof(applicationId));
            }
            var ret = Interop.AppManagerExtension.AppManagerExtensionGetGeometry(
                applicationId, out int x, out int y, out int w, out int h);
            if (ret < 0)
            {
                throw new InvalidOperationException("failed to get geometry of " + applicationId);
            }
            return (x, y, w, h);
        }

        /// <summary>
        /// Both IDs are checked, base first, and on failure the native error code goes into the
        /// exception message.
        /// </summary>
        public static void RelocateBelow(string baseApplicationId, string belowApplicationId)
        {
            if (string.IsNullOrEmpty(baseApplicationId))
            {
                throw new ArgumentNullException(nameof(baseApplicationId));
            }
            if (string.IsNullOrEmpty(belowApplicationId))
            {
                throw new ArgumentNullException(nameof(belowApplicationId));
            }
            var ret = Interop.AppManagerExtension.RelocateBelow(baseApplicationId, belowApplicationId);
            if (ret < 0)
            {
                throw new InvalidOperationException($"[err {ret}] failed to relocate {belowApplicationId} below {baseApplicationId}");
            }
        }
    }
}
