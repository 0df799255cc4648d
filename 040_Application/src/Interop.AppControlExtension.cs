/*
 * Declares native calls for virtual geometry: setting and clearing it for an application,
 * registering one result callback that receives request and reply handles, and registering
 * per-type callbacks for requested geometry changes. Both delegate types use Cdecl so native code
 * can call them directly. Managed callers keep the delegate instances in static fields for as long
 * as they are registered.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Applications;

internal static partial class Interop
{
    internal static partial class AppControlExtension
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void VirtualGeometryRequestedCallback(
               int cbType, string controllerApplicationId, int x, int y, int w, int h, IntPtr userData);
        /// <summary>
        /// request and reply arrive as raw native handles, and the wrapper clones each one before
        /// wrapping it in an AppControl.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ReplyCallback(IntPtr request, IntPtr reply, int result, IntPtr userData);

        /// <summary>
        /// Fills clone with a new handle copied from handle, and SafeHandle marshaling gives the
        /// result ownership of releasing it.
        /// </summary>
        [DllImport(Libraries.AppControl, EntryPoint = "app_control_clone")]
        internal static extern void CloneAppControl(out SafeAppControlHandle clone, IntPtr handle);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_control_extension_set_virtual_geometry")]
        internal static extern int SetVirtualGeometry(string applicationId, int x, int y, int w, int h);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_control_extension_unset_virtual_geometry")]
        internal static extern int UnsetVirtualGeometry(string applicationId);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_control_extension_register_virtual_geometry_result_callback")]
        internal static extern int RegisterVirtualGeometryResultCb(ReplyCallback cb, IntPtr userData);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_control_extension_deregister_virtual_geometry_result_callback")]
        internal static extern void DeregisterVirtualGeometryResultCb();

        [DllImport(Libraries.AulExtension, EntryPoint = "app_control_extension_register_virtual_geometry_requested_callback")]
        internal static extern int RegisterVirtualGeometryRequestedCb(
            int cbType, VirtualGeometryRequestedCallback cb, IntPtr userData);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_control_extension_deregister_virtual_geometry_requested_callback")]
        internal static extern int DeregisterVirtualGeometryRequestedCb(
            int cbType, VirtualGeometryRequestedCallback cb);
    }
}
