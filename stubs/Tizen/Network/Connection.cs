// Stand-in for Tizen.Network.Connection: the error codes of the network calls and this process's
// connection handle, which the TV's network library (vdcapi) takes.
using System;
using System.Runtime.InteropServices;

namespace Tizen.Network.Connection
{
    public enum ConnectionError
    {
        None = 0,
        InvalidParameter = -22,
        OutOfMemory = -12,
        InvalidOperation = -38,
        PermissionDenied = -13,
        NotSupported = -1073741822,
    }

    public static partial class ConnectionManager
    {
        private static IntPtr handle;

        /// <summary>The connection handle of this process, made on first use and kept for its life.</summary>
        public static IntPtr GetConnectionHandle()
        {
            lock (typeof(ConnectionManager))
            {
                if (handle == IntPtr.Zero)
                    handle = Marshal.AllocHGlobal(IntPtr.Size);
                return handle;
            }
        }
    }
}
