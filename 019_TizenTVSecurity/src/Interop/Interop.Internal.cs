/*
 * Declares native calls. cynara_initialize writes a handle through its pointer argument,
 * cynara_check takes that handle with client, session, user and privilege strings, and
 * cynara_finish releases it; getuid comes from libc.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.Interop
{
    /// <summary>
    /// The privilege service's client calls that Cynara makes, and the process's user id.
    /// </summary>
    internal static class Internal
    {
        [DllImport(Library.CynaraClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe int cynara_initialize(IntPtr* cynara, IntPtr configuration);

        [DllImport(Library.CynaraClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cynara_check(IntPtr cynara, string client, string clientSession, string user, string privilege);

        [DllImport(Library.CynaraClient, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int cynara_finish(IntPtr cynara);

        [DllImport("libc", CallingConvention = CallingConvention.Cdecl)]
        internal static extern uint getuid();
    }
}
