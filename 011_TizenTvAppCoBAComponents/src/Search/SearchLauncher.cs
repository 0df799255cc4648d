/*
 * Opens a stored search entry. Entries of type "web" go to the web browser with their url. Every
 * other type, including a null entry, goes to the search application with the entry's keyword and
 * encoded bundle. Both paths return false when required data is missing and true once the launch
 * call has been made.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public sealed class SearchLauncher
    {
        private SearchData launchData = null;

        public SearchLauncher(SearchData data)
        {
            launchData = data;
        }

        ~SearchLauncher()
        {
            launchData = null;
        }

        public bool Launch()
        {
            FSLogger.Debug("Launch Type: " + launchData?.type);
            switch (launchData?.type)
            {
                case "web":
                    return LaunchWeb();
                default:
                    // A null launchData also lands here, where LaunchSearch logs it and returns
                    // false.
                    return LaunchSearch();
            }
        }

        private bool LaunchSearch()
        {
            if (launchData == null)
            {
                FSLogger.Error("launchData == null");
                return false;
            }

            var args = new Dictionary<string, string>();
            args.Add("caller_id", DB.PACKAGE_NAME);
            args.Add("keywords", launchData.keyword);
            args.Add("data", launchData.bundleEncode);
            args.Add("enter_point", "firstscreen_recent");
            args.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp("com.quavilor.tv.searchall", args, false);

            return true;
        }

        /// <summary>
        /// launchData is not null here, because Launch only routes a "web" type to this method.
        /// </summary>
        private bool LaunchWeb()
        {
            FSLogger.Debug("url: " + launchData.url);
            if (launchData.url == null)
            {
                FSLogger.Error("launchData.url == null");
                return false;
            }
            AppLauncher.LaunchWebBrowser(launchData.url);
            return true;
        }
    }
}
