/*
 * Declares the Cdecl callback signature that native resource-manager code uses to report a
 * resource conflict through a raw handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.RscMgr
{
    internal  partial class Interop
    {
        internal partial class ResourceManager
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void ConflictEventCb(IntPtr rm_conflict_resource_h, IntPtr userData);
        };
    }
}
