/*
 * Binds the C library free, which the string wrappers use to release native char buffers after
 * copying them.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static partial class Interop
    {
        internal static class Libc
        {
            [DllImport("libc.so.6", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int Free(IntPtr ptr);
        }
    }
}
