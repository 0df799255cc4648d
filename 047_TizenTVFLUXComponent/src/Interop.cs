/*
 * Declares native entry points, called with the C calling convention, that connect the app to an
 * external UI analyzer library. It also declares the callback types that the library calls back
 * through.
 */
using System.Runtime.InteropServices;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.FLUX.Component
{
    internal static class Interop
    {
        internal static class Library
        {
            public const string NUIAnalyzer = "libclouseau.so.0.2.0";
        }

        internal static class NUIAnalyzer
        {
            [DllImport(Interop.Library.NUIAnalyzer, EntryPoint = "clouseau_init", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern global::System.IntPtr Initialize();

            [DllImport(Interop.Library.NUIAnalyzer, EntryPoint = "clouseau_app_connect", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern global::System.IntPtr Connect(string name);

            /// <summary>
            /// Delegates passed to the register calls are invoked from native code. The caller must
            /// keep a managed reference to them, or the garbage collector may free them while
            /// native code still holds the pointer.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void NUIAnalyzerCallback();

            [DllImport(Interop.Library.NUIAnalyzer, EntryPoint = "analyzer_user_recive_event_register", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern void RegisterRequestCallback(NUIAnalyzerCallback func);

            /// <summary>
            /// Receives a rectangle as x, y, width and height.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void NUIAnalyzerHighlightCallback(int x, int y, int w, int h);

            [DllImport(Interop.Library.NUIAnalyzer, EntryPoint = "analyzer_user_highlight_register", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern void RegisterHighlighyCallback(NUIAnalyzerHighlightCallback func);
        }
    }
}
