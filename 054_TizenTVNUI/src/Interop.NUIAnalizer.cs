/*
 * Declares P/Invoke bindings into one native analyzer shared library: initialize it, connect under
 * an application name, and register two callbacks, one with no arguments and one receiving a
 * rectangle as x, y, width and height. Every entry point and both delegate types use the Cdecl
 * calling convention.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    internal static class Interop
    {
        internal static class Library
        {
            /// <summary>
            /// Exact versioned file name that the runtime loads for every import below.
            /// </summary>
            public const string NUIAnalyzer = "libclouseau.so.0.2.0";
        }

        internal static class NUIAnalyzer
        {
            /// <summary>
            /// Marshalled to a native function pointer, so callers must keep the delegate
            /// referenced for as long as native code may invoke it.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void NUIAnalyzerCallback();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void NUIAnalyzerHighlightCallback(int x, int y, int w, int h);

            [DllImport(Interop.Library.NUIAnalyzer, CallingConvention = CallingConvention.Cdecl, EntryPoint = "clouseau_init")]
            public static extern IntPtr Initialize();

            /// <summary>
            /// The name travels with the default DllImport string marshalling, since no CharSet is
            /// given.
            /// </summary>
            [DllImport(Interop.Library.NUIAnalyzer, CallingConvention = CallingConvention.Cdecl, EntryPoint = "clouseau_app_connect")]
            public static extern IntPtr Connect(string name);

            [DllImport(Interop.Library.NUIAnalyzer, CallingConvention = CallingConvention.Cdecl, EntryPoint = "analyzer_user_recive_event_register")]
            public static extern void RegisterRequestCallback(NUIAnalyzerCallback func);

            [DllImport(Interop.Library.NUIAnalyzer, CallingConvention = CallingConvention.Cdecl, EntryPoint = "analyzer_user_highlight_register")]
            public static extern void RegisterHighlighyCallback(NUIAnalyzerHighlightCallback func);
        }
    }
}
