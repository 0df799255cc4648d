/*
 * Declares native calls for app installation checks, app status listening, last caller lookup,
 * window geometry and app group ordering. AppManagerExtensionListenAppStatus returns an ID that
 * AppManagerExtensionStopListeningAppStatus later takes. The callback delegate must stay
 * referenced in managed code between those two calls.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class AppManagerExtension
    {
        public delegate void AppStateChangedCallback(int pid, int state, IntPtr userData);

        [DllImport(Libraries.AulExtension, EntryPoint = "aul_extension_application_is_installed")]
        internal static extern int AulExtensionApplicationIsInstalled(string applicationId, out bool isUpdating);

        [DllImport(Libraries.AulExtension, EntryPoint = "appmanager_extension_listen_app_status")]
        internal static extern int AppManagerExtensionListenAppStatus(AppStateChangedCallback callback, IntPtr userData);

        [DllImport(Libraries.AulExtension, EntryPoint = "appmanager_extension_stop_listening_app_status")]
        internal static extern void AppManagerExtensionStopListeningAppStatus(int sid);

        [DllImport(Libraries.Aul, EntryPoint = "aul_app_get_last_caller_pid")]
        internal static extern int AulAppGetLastCallerPid(int pid);

        /// <summary>
        /// x, y, w and h are written by native code, and the wrapper reads them only after a
        /// non-negative return.
        /// </summary>
        [DllImport(Libraries.AulExtension, EntryPoint = "appmanager_extension_get_geometry")]
        internal static extern int AppManagerExtensionGetGeometry(string applicationId,
            out int x, out int y, out int w, out int h);

        [DllImport(Libraries.AulExtension, EntryPoint = "aul_extension_app_group_relocate_below_base_appid")]
        internal static extern int RelocateBelow(string baseApplicationId, string belowApplicationId);
    }
}
