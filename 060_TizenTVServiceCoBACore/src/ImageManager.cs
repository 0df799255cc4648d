/*
 * Collects image URLs for one package name and key. SetJson extracts image entries from a JSON
 * string through ImageParser and queues each entry for download through the download manager.
 * AddImage only records a URL and starts no download.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSDownloadManager;

namespace Tizen.TV.Service.CoBA.Core
{
    sealed public class ImageManager
    {
        private string packageName;
        private string key;
        private FSDownloadManager dm = new FSDownloadManager();
        private List<string> lists = new List<string>();

        public ImageManager(string packageName, string key)
        {
            FSLogger.Debug("  PackageName:" + packageName + ", key:" + key);
            this.packageName = packageName;
            this.key = key;
        }

        public void AddImage(string url)
        {
            lists.Add(url);
        }

        public void SetJson(string str)
        {
            string[] array = null;
            FSLogger.Debug("JSON: " + str);
            if (!ImageParser.GetImage(str, out array))
            {
                FSLogger.Debug("SetJson failed...");
                return;
            }
            string str_key = key;
            foreach (var item in array)
            {
                FSLogger.Debug("    ITEM: " + item);
                // Each item is downloaded under the package name and key given to the constructor.
                // If parsing fails, nothing is downloaded or recorded.
                dm.RequestDownloadImage(new FSUrl(packageName, str_key, item));
                lists.Add(item);
            }
        }
        ~ImageManager()
        {
            FSLogger.Debug("CompImageManager Destructor");
            lists.Clear();
            lists = null;
        }
    }
}
