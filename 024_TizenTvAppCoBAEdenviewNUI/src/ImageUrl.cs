/*
 * Resolves image urls to local file paths without touching any view, so callers store the returned
 * path themselves. GetImageLocalPath runs FixUrl and returns the new path only when it differs
 * from oldurl or when compare is false. FixUrl maps blank or .json urls to an empty string and
 * keeps paths to existing files. On a missing file it throws when there is no tile, or raises the
 * tile's image error and returns GUIDef.IMG_BAD.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;
using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public static class ImageUrl
    {
        /// <summary>
        /// Returns the resolved path when it differs from oldurl, or always when compare is off.
        /// Otherwise oldurl comes back.
        /// </summary>
        internal static string GetImageLocalPath(string oldurl, string url, Tile tile, bool compare = true)
        {
            string result = null;
            string fixedUrl = FixUrl(url, tile);
            if (!compare || oldurl != fixedUrl)
            {
                result = fixedUrl;
                FSLogger.Debug("set - " + result);
                return result;
            }

            return oldurl;
        }


        internal static string FixUrl(string url, Tile tile)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                FSLogger.Info("Trying to set invalid URL!");
                return string.Empty;
            }
            // Any occurrence of ".json" in the url rejects it, not only a trailing extension.
            if (url.Contains(".json"))
            {
                FSLogger.Debug("Trying to set invalid URL(Json)");
                return string.Empty;
            }
            string fixedUrl = url.StartsWith("/", global::System.StringComparison.InvariantCulture) ? url : GUIDef.RES_PREFIX + url;
            if (global::System.IO.File.Exists(fixedUrl))
                return fixedUrl;
            FSLogger.Error("Error loading url " + fixedUrl);

            // This is just a bad case
            if(tile == null)
            {
                throw new global::System.Exception("Should not delete local image resource in any cases!");
            }
            FSEventManager.Send<Tile>(tile.InvokeImageError);
            return GUIDef.IMG_BAD;
        }
    }
}
