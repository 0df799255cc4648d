/*
 * Binds a native virtual key device. Create returns a handle for the named device, Send passes a
 * key code and an action through that handle, and Destroy releases it, so Create comes first and
 * Destroy last.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class VirtualKey
    {
        [DllImport(Libraries.VirtualKey, EntryPoint = "virtual_key_create")]
        internal static extern IntPtr Create(string deviceName);

        [DllImport(Libraries.VirtualKey, EntryPoint = "virtual_key_send")]
        internal static extern int Send(IntPtr device, uint keyCode, int action);

        [DllImport(Libraries.VirtualKey, EntryPoint = "virtual_key_destroy")]
        internal static extern void Destroy(IntPtr device);
    }
}
