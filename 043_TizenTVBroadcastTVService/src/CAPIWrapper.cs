namespace Tizen.TV.Broadcast.TVService
{
    /// <summary>The native library of the message buffers the IPC calls carry.</summary>
    internal static class CAPIWrapper
    {
        internal const string libTVServiceAPI = Library.Library.TVSlibTVSLiteFile;
    }
}
