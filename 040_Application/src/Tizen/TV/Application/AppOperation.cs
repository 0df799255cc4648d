using System;

namespace Tizen.TV.Application
{
    /// <summary>
    /// The numeric values match the native status codes listed on GetStatus.
    /// </summary>
    public enum AppStateExtension
    {
        Undefined = 0,
        Launch = 1,
        Visible = 2,
        Backgroud = 3,
        Focus = 4
    }

    /// <summary>
    /// Operation names used with the AppOperation methods.
    /// </summary>
    public static class AppOperationName
    {
        /// <summary>
        /// Epg application
        /// </summary>
        public const string EPG = "http://quavilor.com/tv/appcontrol/operation/epg";
        /// <summary>
        /// Channel List
        /// </summary>
        public const string ChannelList = "http://quavilor.com/tv/appcontrol/operation/channel-list";
        /// <summary>
        /// MultiView App Operation
        /// </summary>
        public const string MultiView = "http://quavilor.com/tv/appcontrol/operation/multiview";
    }

    public static class AppOperation
    {
        /// <summary>
        /// Native codes 1 to 4 map to the matching states; any other value, including negative
        /// error codes, becomes Undefined.
        /// </summary>
        private static AppStateExtension convertAppStatusToAppStateExtension(int status)
        {
            switch (status)
            {
                case 1: { return AppStateExtension.Launch; }
                case 2: { return AppStateExtension.Visible; }
                case 3: { return AppStateExtension.Backgroud; }
                case 4: { return AppStateExtension.Focus; }
                default: { return AppStateExtension.Undefined; }
            }
        }

        /// <summary>
        /// The platform privilege is checked once per process, on first use of this class.
        /// </summary>
        static AppOperation()
        {
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.PLATFORM_PRIVILEGE);
        }

        /// <summary>
        /// Checks whether the given operation is running.
        /// Application designer can distinguish the logic between application control request and operation request by calling this function.
        /// </summary>
        /// <param name="operation">Name of operation</param>
        /// <returns>
        /// <c>true</c> if a given operation is running. Otherwise, returns <c>false</c>.
        /// </returns>
        public static bool IsRunning(string operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            // Only an exact 1 counts as running; error codes return false.
            if (Interop.AppOperation.IsRunning(operation) == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Get current status of operation.
        /// </summary>
        /// <param name="operation">Name of operation</param>
        /// <returns>Enumeration of running operation status. Undefined(0), Launch(1), Visible(2), Backgroud(3), Focus(4)</returns>
        public static AppStateExtension GetStatus(string operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            int status = Interop.AppOperation.GetStatus(operation);
            return convertAppStatusToAppStateExtension(status);
        }

        /// <summary>
        /// Get the pid of application which operation was run.
        /// Application designer can get the pid of running operation by this function.
        /// </summary>
        /// <param name="operation">Name of operation</param>
        /// <returns>The pid of running operation.</returns>
        public static int GetPid(string operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            // The native result is returned as is, so an error code can come back in place of a
            // pid.
            return Interop.AppOperation.GetPid(operation);
        }

        /// <summary>
        /// Set the current app accorinding to the given operation.
        /// </summary>
        /// <param name="operation">Name of operation</param>
        /// <param name="appID">appID to set</param>
        public static void SetCurrentApp(string operation, string appID)
        {
            // Changing the current app also needs the system settings privilege, checked on each
            // call.
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.SYSTEMSETTING_PRIVILEGE);
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            if (appID == null)
                throw new ArgumentNullException(nameof(appID));

            int ret = Interop.AppOperation.SetCurrentApp(operation, appID);
            if(ret != 0)
                throw new InvalidOperationException(string.Format("Failed to set current app. operation({0}), appID({1}), err({2})", operation, appID, ret));
        }

        /// <summary>
        /// Reset the current app of given operation.
        /// </summary>
        /// <param name="operation">Name of operation</param>
        public static void ResetCurrentApp(string operation)
        {
            PrivilegeUtil.CheckPrivilege(PrivilegeUtil.SYSTEMSETTING_PRIVILEGE);
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            int ret = Interop.AppOperation.ResetCurrentApp(operation);
            if(ret != 0)
                throw new InvalidOperationException($"Failed to reset current app. operation({operation}), err({ret})");
        }

        /// <summary>
        /// Get the current app set by operation.
        /// </summary>
        /// <param name="operation">Name of operation</param>
        /// <returns>the current app id.</returns>
        public static string GetCurrentApp(string operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            // The native return code is ignored, so on failure the result is whatever native code
            // set, possibly null.
            Interop.AppOperation.GetCurrentApp(operation, out string appID);
            return appID;
        }

        /// <summary>
        /// Get the default app of given operation
        /// </summary>
        /// <param name="operation">Name of operation</param>
        /// <returns>the default app id.</returns>
        public static string GetDefaultApp(string operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            // A nonzero native result throws, unlike GetCurrentApp.
            int ret = Interop.AppOperation.GetDefaultApp(operation, out string appID);
            if(ret != 0)
                throw new InvalidOperationException($"Failed to get default app. operation({operation}), err({ret})");

            return appID;
        }

        /// <summary>
        /// Checks whether the given operation is valid
        /// </summary>
        /// <param name="operation">Name of operation</param>
        /// <returns>
        /// <c>true</c> if a given operation is valid. Otherwise, returns <c>false</c>.
        /// </returns>
        public static bool IsValidOperation(string operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            // Only an exact 1 counts as valid.
            if (Interop.AppOperation.IsValidOperation(operation) == 1)
                return true;
            else
                return false;
        }
    }
}
