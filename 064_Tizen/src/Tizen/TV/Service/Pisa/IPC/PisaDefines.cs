namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>The events of the connection, each with one user callback and one internal callback.</summary>
    public enum PisaIPCProxyCallbackTypes
    {
        PisaIpcProxyCallbackOnOpen,
        PisaIpcProxyCallbackOnClose,
        PisaIpcProxyCallbackOnMessage,
        PisaIpcProxyCallbackOnError,
        PisaIpcProxyCallbackMax,
    }

    /// <summary>Called with the event's text (or a request's reply) and the data given at registration.</summary>
    public delegate void PisaIPCProxyCallback(string str, object data);

    /// <summary>Called with each bundle that the service sends and the data given at registration.</summary>
    public delegate void PisaIPCProxyBundleCallback(PisaIPCBundle bundle, object data);

    internal delegate void PisaIPCProxyInternalCallback(string str, object data);

    /// <summary>The defines of the Pisa IPC (RequestAsyncData imports them).</summary>
    internal static class PisaDefines
    {
    }

    /// <summary>The log of the Pisa IPC, under its tag, handed on to the platform's log.</summary>
    internal static class InternalLog
    {
        internal const string LOG_TAG = "PISA_DOT_NET_IPC";

        internal static void Debug(string tag, string message) => Tizen.Log.Debug(tag, message);
        internal static void Info(string tag, string message) => Tizen.Log.Info(tag, message);
        internal static void Error(string tag, string message) => Tizen.Log.Error(tag, message);
    }
}
