/*
 * Holds the native library path used for Cynara client interop.
 */
namespace Tizen.TV.Security.Interop
{
    internal static class Library
    {
        internal const string CynaraClient = "/usr/lib/libcynara-client.so.0";
    }
}
