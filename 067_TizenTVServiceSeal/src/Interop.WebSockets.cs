/*
 * Declares the native entry points of a websocket client in the library named below. They load the
 * library, connect for an app id with init, message, error and close callbacks, send a text
 * message, close the client, and query the connection state, each returning a bool.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        public const string WebSockets = "libseal-app-fwk.so";
    }

    internal static partial class WebSockets
    {
        [DllImport(Libraries.WebSockets, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool LoadWebsocketSO();

        [DllImport(Libraries.WebSockets, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool StartConnect(string strAppId, WebCommandCallback InitCallback, WebCommandCallback MessageCallback, WebCommandCallback ErrorCallback, WebCommandCallback CloseCallback);

        [DllImport(Libraries.WebSockets, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool SendMessage(string strMessage);

        [DllImport(Libraries.WebSockets, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool CloseClient();

        [DllImport(Libraries.WebSockets, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool GetWebsocketConnectStatus();

        /// <summary>
        /// Callback signature for native results. Delegates passed to StartConnect must stay
        /// referenced in managed code while native code can still call them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WebCommandCallback(string strResult);
    }
}
