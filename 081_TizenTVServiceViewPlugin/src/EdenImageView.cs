using System;
using System.IO;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin
{
    using Tizen.NUI.BaseComponents;

    /// <summary>
    /// Updated EdenView with internal support for setting valid URLs
    /// </summary>
    public class EdenImageView : ImageView
    {
        private string imageUrl;

        /// <summary>
        /// Constructs a Eden Image View with a given URL.
        /// If a fix is needed, it is done so before initializing the image, thus preventing undue amount of logging
        /// </summary>
        /// <param name="url">URL of the image</param>
        public EdenImageView(string url)
        {
            // Normalizing first means the base view only ever sees a resolved path, an empty
            // string, or the fallback image.
            string imgUrl = FixUrl(url);

            // Need to use base. methods to avoid recursion
            base.SetImage(imgUrl);
            imageUrl = imgUrl;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public EdenImageView()
        {
        }

        internal void SetImage(string url)
        {
            string fixedUrl = FixUrl(url);
            // Comparing against the normalized value skips reloading and logging when the same
            // image is set again.
            if (imageUrl != fixedUrl)
            {
                base.SetImage(fixedUrl);
                imageUrl = fixedUrl;
                FSLogger.Debug($"set - {imageUrl}");
            }
        }

        /// <summary>
        /// Accessor for URL of the image
        /// Any valid URL passed for setting never returns the original URL back
        /// Use <see cref="SetImage(string)"/> instead
        /// </summary>
        public string ResourceUrl
        {
            get
            {
                return imageUrl;
            }

            set
            {
                FSLogger.Error("Do not use this property!");
                SetImage(value);
                // This overwrites the normalized path with the raw value, so after this setter the
                // getter returns what the caller passed, not what was loaded.
                imageUrl = value;
            }
        }

        /// <summary>
        /// Relative paths are resolved against the resource directory and absolute ones are used as
        /// is. Empty input or anything containing ".json" yields an empty string, and a missing
        /// file yields the bad.png fallback.
        /// </summary>
        internal static string FixUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                FSLogger.Error("Trying to set invalid URL!");

                return string.Empty;
            }
            else if (url.Contains(".json"))
            {
                FSLogger.Error("Trying to set invalid URL(Json)");

                return string.Empty;
            }
            else
            {
                string resourceDirPath = ResourceManager.GetInstance().GetResourcePath();
                // Only a leading "/" marks a path as absolute; anything else is appended directly
                // to the resource directory path.
                string filePath = url.StartsWith("/", StringComparison.InvariantCulture) ? url : resourceDirPath + url;

                if (File.Exists(filePath))
                {
                    return filePath;
                }
                else
                {
                    return resourceDirPath + "Resource/images/bad.png";
                }
            }
        }
    }
}
