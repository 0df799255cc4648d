/*
 * Binds the native call that restarts the screensaver's timeout; it returns an int status.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Screensaver
    {
        [DllImport(Libraries.Screensaver, EntryPoint = "screensaver_reset_timeout")]
        internal static extern int ResetTimeout();
    }
}
