/*
 * Declares the native lookup from a run title to an application ID, where a negative return means
 * failure.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class AppInfoExtension
    {
        [DllImport(Libraries.AulExtension, EntryPoint = "appinfo_extension_get_appid_by_runtitle")]
        internal static extern int AppInfoExtensionGetAppidByRunTitle(string runTitle, out string applicationId);
    }
}
