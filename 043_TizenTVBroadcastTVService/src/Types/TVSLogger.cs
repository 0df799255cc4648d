namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The log of the TV service API: one dlog line (tag ITVS) a call, led by the member it
    /// comes from.
    /// </summary>
    internal static class TVSLogger
    {
        internal static void Debug(string message, string member) => global::Interop.Dlog.Debug(member + ": " + message);

        internal static void Info(string message, string member) => global::Interop.Dlog.Info(member + ": " + message);

        internal static void Warning(string message, string member) => global::Interop.Dlog.Warning(member + ": " + message);

        internal static void Error(string message, string member) => global::Interop.Dlog.Error(member + ": " + message);
    }
}
