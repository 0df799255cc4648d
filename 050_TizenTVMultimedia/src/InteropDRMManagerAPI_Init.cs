/*
 * Declares the native entry that creates a DRM manager session and returns its handle through the
 * ref argument.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DRMManagerAPI
    {
        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_init")]
        internal static extern int DrmManagerInit(IntPtr appId, ref IntPtr id);
    }
}
