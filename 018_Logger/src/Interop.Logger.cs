/*
 * Declares cdecl P/Invoke entry points into the native logger library: a synchronous call
 * returning an int status, an asynchronous call that reports through a NativeCallback with caller
 * data, and a call that unregisters such a callback.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Logger;

internal static class Interop
{
    internal static class Libraries
    {
        /// <summary>
        /// An absolute path, so the loader opens exactly this file rather than searching library
        /// directories.
        /// </summary>
        public const string Logger = "/usr/lib/libCLogger.so";
    }

    internal static class Logger
    {
        [DllImport(Interop.Libraries.Logger, EntryPoint = "AddEventLogSync", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddEventLogSync(string serviceName, string eventName, string category, string description);

        /// <summary>
        /// The delegate is marshaled to a native function pointer, and userData is handed back to
        /// it unchanged.
        /// </summary>
        [DllImport(Interop.Libraries.Logger, EntryPoint = "AddEventLogAsync", CallingConvention = CallingConvention.Cdecl)]
        public static extern void AddEventLogAsync(string serviceName, string eventName, string category, string description, NativeCallback userCallback, IntPtr userData);

        [DllImport(Interop.Libraries.Logger, EntryPoint = "UnregisterClientCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnregisterClientCallback(NativeCallback userCallback);
    }
}
