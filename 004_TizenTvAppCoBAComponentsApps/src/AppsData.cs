/*
 * Holds one accelerator app entry: store and package IDs, title, launcher data, the icon URLs from
 * the server, the local icon paths resolved for it, and visibility, layer and install-source
 * values.
 */
namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class AppsData
    {
        public string packageName2;

        public string storeId;

        public string appType;

        public string icon_r;
        
        public string icon;
        
        public string launcherApp;
        
        public string launcherAppType;
        
        public string order;
        
        public string title;

        public string titleLang;
        
        public string url;

        public string normalIconUrl;
        public string focusedIconUrl;
        public string acceleratorIconUrl;

        public string normalIcon;
        public string focusedIcon;
        public string acceleratorIcon;

        public bool visible;

        public AppsLayerType appsLayerType;

        public int installedSourceType;

        /**
         * clone the object
         */
        new public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so reference-typed fields are shared with the
            // original.
            return MemberwiseClone();
        }
    }
}
