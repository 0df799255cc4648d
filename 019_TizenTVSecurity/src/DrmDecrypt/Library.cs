/*
 * Holds the file path of the native DRM decrypt shared library.
 */
namespace Tizen.TV.Security.DrmDecrypt
{
    /// @cond DOXYGEN_SUPPRESS
    internal class Library
    {
        internal const string Name = "/usr/lib/libdrmdecrypt.so.0";
    }
    /// @endcond
}
