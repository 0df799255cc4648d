// Stand-in for Tizen.Network.WiFi: this process's Wi-Fi manager handle, which the TV's network
// library (vdcapi) takes.
using System;
using System.Runtime.InteropServices;

namespace Tizen.Network.WiFi
{
    public sealed class SafeWiFiManagerHandle : SafeHandle
    {
        internal SafeWiFiManagerHandle(IntPtr handle) : base(IntPtr.Zero, true)
        {
            SetHandle(handle);
        }

        public override bool IsInvalid => handle == IntPtr.Zero;

        protected override bool ReleaseHandle()
        {
            Marshal.FreeHGlobal(handle);
            return true;
        }
    }

    public static partial class WiFiManager
    {
        private static SafeWiFiManagerHandle handle;

        /// <summary>The Wi-Fi manager handle of this process, made on first use and kept for its life.</summary>
        public static SafeWiFiManagerHandle GetWiFiHandle()
        {
            lock (typeof(WiFiManager))
                return handle ??= new SafeWiFiManagerHandle(Marshal.AllocHGlobal(IntPtr.Size));
        }
    }
}
