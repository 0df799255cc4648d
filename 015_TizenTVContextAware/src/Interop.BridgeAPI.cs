/*
 * Declares the P/Invoke surface of the context-aware native library. It covers service start and
 * stop, source and model selection, channel list queries and removal, and a channel-change
 * callback. It also covers the generic Read, Write, Request, Subscribe and Unsubscribe calls,
 * which are keyed by a subject id and take JSON input. The three delegate types are the Cdecl
 * callback signatures the library calls into, and each carries the userData pointer given at
 * registration.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.ContextAware;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// The library name that every DllImport below resolves against.
        /// </summary>
        public const string ContextAware = "libcontextaware.so";
    }

    /// <summary>The context-aware service's bridge library.</summary>
    internal static class BridgeAPI
    {
        /// <summary>
        /// A delegate passed to the library must stay referenced on the managed side for as long as
        /// it is registered, or the garbage collector may free it while native code still holds the
        /// pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ChannelChangedCallback(ContextAwareEventType eventType, string eventData, int eventSize, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void RequestCallback(string subject, string eventData, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SubscribeCallback(string subject, string eventData, IntPtr userData);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_InitService")]
        internal static extern bool CS_InitService();

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_FiniService")]
        internal static extern bool CS_FiniService();

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_SetSourceAndModel")]
        internal static extern bool CS_SetSourceAndModel(ContextAwareSrcType srcType, ContextAwareModelType modelType);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_GetSourceAndModel")]
        internal static extern bool CS_GetSourceAndModel(ref ContextAwareSrcType srcType, ref ContextAwareModelType modelType);

        /// <summary>
        /// elementSize is passed by reference for the library to fill alongside the returned
        /// string.
        /// </summary>
        [DllImport(Libraries.ContextAware, EntryPoint = "CS_GetChannelList")]
        internal static extern string CS_GetChannelList(ref int elementSize);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_GetCurrentChannelInfo")]
        internal static extern string CS_GetCurrentChannelInfo();

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_RemoveChannelFromList")]
        internal static extern void CS_RemoveChannelFromList(int major, int minor, ContextAwareSrcExtType srcExtType);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_RemoveChannelFromListWithServiceID")]
        internal static extern void CS_RemoveChannelFromListWithServiceID(int major, int minor, string serviceID, ContextAwareSrcExtType srcExtType);

        /// <summary>
        /// userData is handed back unchanged as the last argument of each ChannelChangedCallback.
        /// </summary>
        [DllImport(Libraries.ContextAware, EntryPoint = "CS_RegisterChannelCallback")]
        internal static extern bool CS_RegisterChannelCallback(ChannelChangedCallback callback, IntPtr userData);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_UnRegisterChannelCallback")]
        internal static extern bool CS_UnRegisterChannelCallback();

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_SetFirstscreenAction")]
        internal static extern void CS_SetFirstscreenAction(string componentId, string jsonData);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_ContextAware_Read")]
        internal static extern string CS_ContextAware_Read(string subjectId, string inputJson);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_ContextAware_Write")]
        internal static extern void CS_ContextAware_Write(string subjectId, string inputJson);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_ContextAware_Request")]
        internal static extern bool CS_ContextAware_Request(string subjectId, string inputJson, RequestCallback callback, IntPtr userData);

        [DllImport(Libraries.ContextAware, EntryPoint = "CS_ContextAware_Subscribe")]
        internal static extern bool CS_ContextAware_Subscribe(string subjectId, SubscribeCallback callback, IntPtr userData);

        /// <summary>
        /// Its parameters mirror CS_ContextAware_Subscribe.
        /// </summary>
        [DllImport(Libraries.ContextAware, EntryPoint = "CS_ContextAware_Unsubscribe")]
        internal static extern bool CS_ContextAware_Unsubscribe(string subjectId, SubscribeCallback callback, IntPtr userData);
    }
}
