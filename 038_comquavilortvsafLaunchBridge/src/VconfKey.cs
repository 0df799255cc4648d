/*
 * Collects fixed key path strings for settings lookups elsewhere, grouped by prefix such as
 * db/comss for device identity and tokens, db/menu for menu and accessibility options, and
 * db/mvpd_list for lineup data.
 */
namespace com.quavilor.tv.safLaunchBridge
{
    public static class VconfKey
    {
        public static readonly string DB_COMSS_MODELID = "db/comss/modelid";
        public static readonly string DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public static readonly string DB_COMSS_DUID = "db/comss/duid";
        public static readonly string DB_MENU_WIDGET_LANGUAGE = "db/menu_widget/language";
        /// <summary>
        /// Unlike the other keys, this path begins with rtc/ rather than db/.
        /// </summary>
        public static readonly string DB_HOST_URL = "rtc/db/comss/gpmurl/eden";
        public static readonly string DB_LINEUP_ID = "db/mvpd_list/LineupID";
        public static readonly string DB_PSID = "db/adagent/psid";
        public static readonly string DB_COMSS_ATOKEN = "db/comss/atoken";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";

        /// <summary>
        /// The keys from here on cover lineup control, middleware configuration and channel and
        /// program rating locks.
        /// </summary>
        public static readonly string DB_MVPD_LIST_IS_IPCONTROL = "db/mvpd_list/is_ipcontrol";
        public static readonly string DB_MW_MSO_CONFIG = "db/mw/mso_config";
        public static readonly string DB_MENU_BROADCASTING_CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB = "db/menu/broadcasting/program-rating-lock-dvb";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK = "db/menu/broadcasting/program-rating-lock";
    }
}
