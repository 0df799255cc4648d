/*
 * Resolves an image reference to a local file path and assigns it to an ImageBox's ResourceUrl.
 * Both the constructor and SetImage route the url through FixUrl, which returns an empty string
 * for blank or .json urls and the resolved path when the file exists. Otherwise it throws when
 * there is no tile, or reports the tile's image error and falls back to GUIDef.IMG_BAD.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class EdenImageBox : ImageBox
    {
        public EdenImageBox(string url)
        {
            // Passing compare as false forces the assignment, and because the tile is null a
            // missing file throws here.
            this.SetImage(url, null, false);
        }

        public EdenImageBox()
        {

        }

        internal void SetImage(string url, Tile tile = null, bool compare = true)
        {
            string fixedUrl = FixUrl(url, tile);
            if (!compare || ResourceUrl != fixedUrl)
            {
                ResourceUrl = fixedUrl;
                FSLogger.Debug("set - " + ResourceUrl);
            }
        }


        internal static string FixUrl(string url, Tile tile)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                FSLogger.Error("Trying to set invalid URL!");
                return string.Empty;
            }
            if (url.Contains(".json"))
            {
                FSLogger.Error("Trying to set invalid URL(Json)");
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
