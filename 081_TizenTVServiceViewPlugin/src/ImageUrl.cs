/*
 * Resolves image paths against the resource directory and substitutes a result for blank, JSON or
 * missing files. GetImageLocalPath wraps FixUrl and logs the path when it changes.
 */
using System;
using System.IO;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin
{
    using Tizen.NUI.BaseComponents;

    public static class ImageUrl
    {
        /// <summary>
        /// Returns the normalized path when it differs from oldurl, or always when compare is off.
        /// </summary>
        internal static string GetImageLocalPath(string oldurl, string url, bool compare = true)
        {
            string newurl = null;
            string imgUrl = FixUrl(url);
            // Both branches return a string equal to the fixed URL; compare only decides whether
            // an unchanged path is also logged.
            if (!compare || oldurl != imgUrl)
            {
                newurl = imgUrl;
                FSLogger.Debug($"set - {newurl}");
                return newurl;
            }
            else
                return oldurl;
        }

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
                // Paths starting with "/" are used as given; any other path is appended to the
                // resource path with no separator added, so "img/a.png" becomes resourceDir +
                // "img/a.png".
                string filePath = url.StartsWith("/", StringComparison.InvariantCulture) ? url : resourceDirPath + url;

                if (File.Exists(filePath))
                {
                    return filePath;
                }
                else
                {
                    // The fallback path is returned as is, without a File.Exists check.
                    return resourceDirPath + "Resource/images/bad.png";
                }
            }
        }
    }
}
