/*
 * Declares the native screen controller calls. Initialize registers one status callback with its
 * user data, GetStatus reads the current status of one window kind through an out int, and
 * Finalize ends the connection. Each returns an int status.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class ScreenController
    {
        /// <summary>Called with the kind of window (0 dim, 1 PIG) and its new status (0 invisible, 1 visible).</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void StatusChangedCallback(int kind, int status, IntPtr data);

        /// <summary>
        /// Native code keeps only the function pointer, so the managed delegate must stay
        /// referenced for as long as it is registered, or the garbage collector may reclaim it.
        /// </summary>
        [DllImport(Libraries.ScreenController, EntryPoint = "screen_controller_initialize")]
        internal static extern int Initialize(StatusChangedCallback callback, IntPtr data);

        [DllImport(Libraries.ScreenController, EntryPoint = "screen_controller_finalize")]
        internal static extern int Finalize();

        [DllImport(Libraries.ScreenController, EntryPoint = "screen_controller_get_status")]
        internal static extern int GetStatus(int kind, out int status);
    }
}
