/*
 * Defines a fixed table of string identifiers for home-screen screens and their UI layers,
 * covering areas such as apps, live TV, search, settings, notifications and input sources. Most
 * values have the form of a one-letter prefix and slash ("s/" or "d/") followed by a base name.
 * Each further ".segment" names a layer nested under the ID before it, so "s/source" has
 * "s/source.layer", which in turn has siblings such as "s/source.layer.hdmi" and
 * "s/source.layer.usb". The browser entries use a reverse-domain package name in place of a
 * prefixed name, with the same dotted layer suffixes. The class holds only constants and keeps no
 * state.
 */
using System;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Every member is a public const, so the compiler copies each string literal into every piece
    /// of code that references it. After a value changes, every assembly using that constant must
    /// be rebuilt, or it keeps the old text. The constants are told apart only by their values. A
    /// new layer ID therefore keeps its parent's prefix and dotted path, as "s/livetv" leads to
    /// "s/livetv.ch_layer" and "s/livetv.func_layer". SOURCE_EXTERNAL_REMOTEWORKSPACE follows this
    /// rule too: its value sits under "s/source.layer." like the other source layers, even though
    /// its name differs.
    /// </summary>
    public class ClassID
    {
        /**
        * Tizen original ID for the 1st screen.
        */
        public const String FIRSTSCREEN = "s/firstscreen";

        /**
        * Tizen original ID for the app.layer.
        */
        public const String APP_LAYER = "s/app.layer";

        /**
        * Tizen original ID for the system.layer
        */
        public const String SYSTEM_LAYER = "s/system.layer";

        /**
        * Tizen original ID for the terra.layer.
        */
        public const String TERRA_LAYER = "s/terra.layer";

        /**
        * Tizen original ID for the nativeapp.
        */
        public const String NATIVEAPP = "s/nativeapp";

        /**
        * Tizen original ID for the setup.layer.
        */
        public const String SETUP_LAYER = "s/setup.layer";

        /**
        * Tizen original ID for the setup.layer.preview.
        */
        public const String SETUP_PREVIEW = "s/setup.layer.preview";

        /**
        * Tizen original ID for the webapp.
        */
        public const String WEBAPP = "d/webapp";

        /**
        * Tizen original ID for the webapp.layer.
        */
        public const String WEBAPP_LAYER = "d/webapp.layer";

        /**
        * Tizen original ID for the ads.
        */
        public const String ADS = "s/ads";

        /**
        * Tizen original ID for the ads.layer.
        */
        public const String ADS_LAYER = "s/ads.layer";

        /**
        * Tizen original ID for the apps.
        */
        public const String APPS = "s/apps";

        /**
        * Tizen original ID for the apps.recent_layer.
        */
        public const String APPS_RECENT_LAYER = "s/apps.recent_layer";

        /**
        * Tizen original ID for the apps.recommend_layer.
        */
        public const String APPS_RECOMMEND_LAYER = "s/apps.recommend_layer";

        /**
        * Tizen original ID for the demo.
        */
        public const String DEMO = "d/demo";

        /**
        * Tizen original ID for the demo.layer.
        */
        public const String DEMO_LAYER = "d/demo.layer";

        /**
        * Tizen original ID for the INTERNET.
        */
        public const String INTERNET = "org.tizen.browser";

        /**
        * Tizen original ID for the INTERNET.recent_layer.
        */
        public const String INTERNET_RECENT_LAYER = "org.tizen.browser.recent_layer";

        /**
        * Tizen original ID for the INTERNET.recommend_layer.
        */
        public const String INTERNET_RECOMMEND_LAYER = "org.tizen.browser.recommend_layer";

        /**
        * Tizen original ID for the livetv.
        */
        public const String LIVETV = "s/livetv";

        /**
        * Tizen original ID for the livetv.ch_layer.
        */
        public const String LIVETV_CH_LAYER = "s/livetv.ch_layer";

        /**
        * Tizen original ID for the livetv.func_layer.
        */
        public const String LIVETV_FUNC_LAYER = "s/livetv.func_layer";

        /**
        * Tizen original ID for the notification.
        */
        public const String NOTIFICATION = "s/notification";

        /**
        * Tizen original ID for the search.
        */
        public const String SEARCH = "s/search";

        /**
        * Tizen original ID for the search.layer.
        */
        public const String SEARCH_LAYER = "s/search.layer";

        /**
        * Tizen original ID for the setting.
        */
        public const String SETTING = "s/setting";

        /**
        * Tizen original ID for the setting.layer.
        */
        public const String SETTING_LAYER = "s/setting.layer";

        /**
        * Tizen original ID for the source.
        */
        public const String SOURCE = "s/source";

        /**
        * Tizen original ID for the source.layer.
        */
        public const String SOURCE_LAYER = "s/source.layer";

        /**
        * Tizen original ID for the source.layer.av.
        */
        public const String SOURCE_LAYER_AV = "s/source.layer.av";

        /**
        * Tizen original ID for the source.layer.comp.
        */
        public const String SOURCE_LAYER_COMP = "s/source.layer.comp";

        /**
        * Tizen original ID for the source.layer.dlna.
        */
        public const String SOURCE_LAYER_DLNA = "s/source.layer.dlna";

        /**
        * Tizen original ID for the source.layer.hdmi.
        */
        public const String SOURCE_LAYER_HDMI = "s/source.layer.hdmi";

        /**
        * Tizen original ID for the source.layer.ptp.
        */
        public const String SOURCE_LAYER_PTP = "s/source.layer.ptp";

        /**
        * Tizen original ID for the source.layer.rvu.
        */
        public const String SOURCE_LAYER_RVU = "s/source.layer.rvu";

        /**
        * Tizen original ID for the source.layer.tv.
        */
        public const String SOURCE_LAYER_TV = "s/source.layer.tv";

        /**
        * Tizen original ID for the source.layer.usb.
        */
        public const String SOURCE_LAYER_USB = "s/source.layer.usb";

        /**
        * Tizen original ID for the source.layer.connectionguide.
        */
        public const String SOURCE_LAYER_CONNECTIONGUIDE = "s/source.layer.connectionguide";

        /**
        * Tizen original ID for the source.layer.universalremote.
        */
        public const String SOURCE_LAYER_UNIVERSALREMOTE = "s/source.layer.universalremote";

        /**
        * Tizen original ID for the source.func_layer.
        */
        public const String SOURCE_FUNC_LAYER = "s/source.func_layer";

        /**
        * Tizen original ID for the source.layer.remoteworkspace.
        */
        public const String SOURCE_EXTERNAL_REMOTEWORKSPACE = "s/source.layer.remoteworkspace";

    }
}
