/*
 * Holds the clock package's paths, JSON keys, ids and limits as static values, and BASE_PATH asks
 * the package manager once for the install path and caches it. The read-only fields are set in
 * declaration order on first use of the class, so a field built from another one must come after
 * it.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.System;



namespace Tizen.Tv.App.CoBA.Components.Clock
{
    public static class Globals
    {
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // A null result is not cached, so the lookup repeats on the next read.
                if (basePath == null)
                {
                    basePath = FSPackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        public static readonly string PACKAGE_ID                   = "com.quavilor.tv.coba.clock";
        /// <summary>
        /// Evaluated during type initialization and calls BASE_PATH, so PACKAGE_ID and basePath
        /// must stay declared above it; otherwise the lookup would get a null package id.
        /// </summary>
        public static readonly string SHARED_LIB_PATH              = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL           = "ResourceClock.dll";
        public static readonly string TEXT_RESOURCE_DLL            = "TextResourceClock.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL      = "TextResourceClock.resources.dll";

        //pdi element
        public static readonly string CATEGORY_ID_CLOCK            = "3201901017676";  //clock
        public static readonly string PLACEMENT_SUBITEM_ID         = "item_id";
        public static readonly string PLACEMENT_SUBITEM_DETAIL     = "item_detail";
        public static readonly string PLACEMENT_SUBITEM_URL        = "item_url";
        public static readonly string PLACEMENT_SUBITEM_MOBILE2    = "mobile2";
        public static readonly string COMMAND_UPDATE_CONTENT_APP   = "update_content_app";
        public static readonly string COMMAND_UPDATE_CONTENT_INFO  = "update_content_info";
        public static readonly string COMMAND_TYPE_CONTENTINFO     = "content_info";
        public static readonly string COMMAND_TYPE_PREVIEWIMAGE    = "preview_image";
        /// <summary>
        /// Upper bound on how many ids DataManager keeps in the clock show queue.
        /// </summary>
        public static readonly int    MAX_LAYERLIST                = 10;

        //now preinstall
        public static readonly string TZ_SYS_SHARE                 = PlatformConfig.GetEnv("TZ_SYS_SHARE");
        /// <summary>
        /// TZ_SYS_SHARE must stay declared above; if GetEnv gives null, concatenation treats it as
        /// empty.
        /// </summary>
        public static readonly string WAS_PREINSTALL_PATH          = TZ_SYS_SHARE + "/webappservice/preinstall/0/";
        public static readonly string WAS_PREINSTALL_PATH_SECOND   = TZ_SYS_SHARE + "/webappservice/preinstall/1/";
        public static readonly string FILE_PATH_DATA               = "/home/owner/apps_rw/com.quavilor.tv.aod/data/clock/";
        public static readonly string FILE_PATH_DATAJSON           = "/home/owner/apps_rw/com.quavilor.tv.aod/data/clock/json/";
        /// <summary>
        /// FILE_PATH_DATAJSON must be declared before these lines for the same initialization-order
        /// reason.
        /// </summary>
        public static readonly string FILE_CLOCK_INSTALLED_LIST    = FILE_PATH_DATAJSON + "seroclockinstalledlist.json";
        public static readonly string FILE_CLOCK_SHOW_LIST         = FILE_PATH_DATAJSON + "seroclockshowlist.json";
        public static readonly string FILE_CURRENT_FACTORY_COUNT   = FILE_PATH_DATA + "seroclockfactorycount";
        public static readonly string FILE_CURRENT_SERVICE_COUNT   = FILE_PATH_DATA + "seroclockservicecount";
        public static readonly string VCONF_KEY_FACTORY_RESET_COUNT = "db/factory/factory_reset_count";
        public static readonly string VCONF_KEY_SERVICE_RESET_COUNT = "db/factory/service_reset_count";
        public static readonly string DEFAULT_CLOCK_ID             = "3201904018125";

        //LCC file
        public static readonly string FILE_PATH_LCC_DATAJSON      = "/home/owner/apps_rw/com.quavilor.tv.aod/data/lcc.json"; // in AoD Package
    }
}
