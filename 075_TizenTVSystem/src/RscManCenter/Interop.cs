/*
 * Declares the Cdecl callback signatures that native resource-center code calls when audio focus
 * moves to a zone or a best-quality zone switch completes.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.RscManCenter
{
    internal partial class Interop
    {
        internal partial class RscMgrCenter
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void RscAudioFocusChangedCb(int zone_id, IntPtr userData);

            /// <summary>
            /// Carries the previous and current zone ids plus an integer result code.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void RscBestQualityZoneSwitchedCb(int prev_zone_id, int cur_zone_id, int result,
                                                                  IntPtr userData);
        }
    }
}
