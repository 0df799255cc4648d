/*
 * Declares the Cdecl callback signatures that native storage code uses to report filesystem-type
 * and mount-path changes for a device.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Manager;

namespace Tizen.TV.System.Manager
{
    internal partial class Interop
    {
        internal partial class Storage
        {
            /// <summary>
            /// Keep any registered instance referenced so the garbage collector cannot reclaim it.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void StorageFstypeChangedCb(IntPtr devicePath, int fsType, IntPtr userData);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void StorageMountPathChangedCb(IntPtr devicePath, IntPtr mountPath, IntPtr userData);
        }
    };


}
