/*
 * Wraps an ImageView so images are set only through a resolved local path, which is cached in
 * imageUrl. The constructor and the internal SetImage resolve the url with FixUrl. Blank or .json
 * urls give an empty string and existing files are returned as is. A missing file throws when
 * there is no tile; otherwise the tile's image error is sent and GUIDef.IMG_BAD is used.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class EdenImageView : ImageView
    {
        /// <summary>
        /// Holds the last resolved path handed to the base ImageView, and SetImage compares against
        /// it to skip reloading the same image.
        /// </summary>
        private string imageUrl;
        public EdenImageView(string url)
        {
            string fixedUrl = FixUrl(url, null);
            base.SetImage(fixedUrl);
            imageUrl = fixedUrl;
            FSLogger.Debug("set - " + imageUrl);
        }

        public EdenImageView()
        {

        }

        internal void SetImage(string url, Tile tile)
        {
            string fixedUrl = FixUrl(url, tile);
            if (imageUrl != fixedUrl)
            {
                base.SetImage(fixedUrl);
                imageUrl = fixedUrl;
                FSLogger.Debug("set - " + imageUrl);
            }
        }

        public new void SetImage(string url)
        {
            throw new global::System.Exception("This call should be removed");
        }

        public string ResourceUrl
        {
            get { return imageUrl; }
            set
            {
                FSLogger.Error("Do not use this property!");
                SetImage(value, null);
                imageUrl = value;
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
            // A leading slash marks an absolute path, so anything else, e.g. "icons/a.png",
            // becomes GUIDef.RES_PREFIX + "icons/a.png".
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
