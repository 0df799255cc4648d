/*
 * Builds native library paths from a shared directory prefix and the .so suffix, e.g.
 * /usr/lib/libtvs-api.so.
 */
namespace Tizen.TV.Broadcast.TVService.Library
{
    class Library
    {
        private const string prefix = "/usr/lib/";
        private const string postfix = ".so";

        public const string TVSlibTVSFile = prefix + "libtvs-api" + postfix;
        public const string TVSlibTVSLiteFile = prefix + "libtvs-api-lite" + postfix;

    }
}
