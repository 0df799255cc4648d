/*
 * Declares native queries and updates keyed by an operation name string: its running state,
 * status, process ID, and the current and default application set for it. The wrapper treats 1
 * from IsRunning and IsValidOperation as true. It treats 0 from SetCurrentApp, ResetCurrentApp and
 * GetDefaultApp as success.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class AppOperation
    {
        [DllImport(Libraries.AppOperation, EntryPoint = "app_operation_get_status")]
        internal static extern int GetStatus(string operation);

        [DllImport(Libraries.AppOperation, EntryPoint = "app_operation_get_pid")]
        internal static extern int GetPid(string operation);

        [DllImport(Libraries.AppOperation, EntryPoint = "app_operation_is_running")]
        internal static extern int IsRunning(string operation);

        [DllImport(Libraries.AppOperation, EntryPoint = "app_operation_set_current_app")]
        internal static extern int SetCurrentApp(string operation, string appID);

        [DllImport(Libraries.AppOperation, EntryPoint = "app_operation_reset_current_app")]
        internal static extern int ResetCurrentApp(string operation);

        /// <summary>
        /// The wrapper ignores this return value and hands back whatever appID holds.
        /// </summary>
        [DllImport(Libraries.AppOperation, EntryPoint = "app_operation_get_current_app")]
        internal static extern int GetCurrentApp(string operation, out string appID);

        [DllImport(Libraries.AppOperation, EntryPoint = "app_operation_get_default_app")]
        internal static extern int GetDefaultApp(string operation, out string appID);

        [DllImport(Libraries.AppOperation, EntryPoint = "app_operation_is_valid_operation")]
        internal static extern int IsValidOperation(string operation);
    }
}
