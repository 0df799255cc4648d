/*
 * Binds the DRM manager's session functions. A session is created for a DRM type and an
 * application and released with ReleaseDRMSession, and the manager itself is released with
 * ReleaseDRMManager.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Multimedia;

internal static partial class Interop
{
    internal static partial class DRMManagerAPI
    {
        /// <summary>A session of the given DRM for the application; IntPtr.Zero when it cannot be made.</summary>
        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_create_session")]
        internal static extern IntPtr CreateDRMSession(DRMType type, string appId);

        /// <summary>
        /// Takes the pointer that CreateDRMSession returned; the DMGRRet value reports the outcome.
        /// </summary>
        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_release_session")]
        internal static extern DMGRRet ReleaseDRMSession(IntPtr session);

        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_release")]
        internal static extern DMGRRet ReleaseDRMManager();

        /// <summary>
        /// The bool result crosses as a 4-byte integer. drmHandle is written back through out, and
        /// psshData and param are raw pointers, with length given separately.
        /// </summary>
        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_wait_for_getrights_complete")]
        internal static extern bool WaitForGetrightsCompleteCallback(out int drmHandle, uint length, IntPtr psshData, IntPtr param);
    }
}
