/*
 * Path prefixes passed to ResourceHelper.GetResourcePath; PRINCIPLE_PATH selects the common
 * resource location instead of a folder prefix.
 */
namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class ResourcePath
    {
        public const string PRINCIPLE_PATH = "PRINCIPLE";
        public const string EDEN_HOME_PATH = "EDEN_HOME/";
        public const string LIVE_TV_PATH = "LIVE_TV/";
        public const string TVPLUS_PATH = LIVE_TV_PATH + "TVplus/";
        public const string SOURCE_PATH = "SOURCE/";
    }
}
