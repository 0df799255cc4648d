/*
 * Holds string constants that identify apps: app control operation URIs, package ids of system and
 * bundled apps, display titles and store ids. Every member is const, so each value is compiled
 * into the code that uses it, and changing one takes effect only when that code is rebuilt. The
 * classes hold no state and no methods.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Operation URIs. EPG and CHANNEL_LIST also appear in PackageName under the same names, but
    /// there they hold package ids, so the class name decides which value is meant.
    /// </summary>
    public class OperationName
    {
        public const string EPG = "http://quavilor.com/tv/appcontrol/operation/epg";
        public const string CHANNEL_LIST = "http://quavilor.com/tv/appcontrol/operation/channel-list";
    }

    /// <summary>
    /// Package ids, matched by their string value. Most are dotted names; TV_PLUS is a plain word.
    /// </summary>
    public class PackageName
    {
        public const string APP_STORE = "com.quavilor.tv.store";
        public const string ART = "org.tizen.art-app";
        public const string CHANNEL_LIST = "org.tizen.channel-list";
        public const string CONNECTION_GUIDE = "org.tizen.connection-guide-app";
        public const string EDIT_NAME = "org.tizen.Add_Channels";
        public const string EPG = "org.tizen.epg";
        public const string EXTERNAL_SPEAKER_EQUALIZER = "org.tizen.ug-load";
        /// <summary>
        /// The RES and RES_LITE ids extend this id with a suffix, so a prefix match on FIRST_SCREEN
        /// also matches them.
        /// </summary>
        public const string FIRST_SCREEN = "com.quavilor.tv.daldatra";
        public const string FIRST_SCREEN_RES = "com.quavilor.tv.daldatra.res.tizen30";
        public const string FIRST_SCREEN_RES_LITE = "com.quavilor.tv.daldatra.res.tizen-lite";
        public const string GALLERY = "com.quavilor.tv.gallery";
        public const string HDMI_CEC = "org.tizen.hdmicec";
        public const string MBR = "org.tizen.mbr-app";
        public const string MENU = "org.tizen.menu";
        public const string MY_CONTENTS = "com.quavilor.tv.mycontents";
        public const string AMBIENT_APP = "org.tizen.ambientapp";
        public const string MY_CONTENTS_VIDEO_PLAYER = "org.tizen.mycontent-video-player-tv";
        public const string NETFLIX = "org.tizen.netflix-app";
        public const string NETWORK_SETTING = "org.tizen.NetworkSetting-Tizen";
        public const string NETWORK_SPEAKER = "org.tizen.NetworkSpeaker";
        public const string NETWORK_STATUS = "org.tizen.quicksettings-helper";
        public const string NOTIFICATION_CENTER = "com.quavilor.tv.notification-app";
        /// <summary>
        /// Same value as SCHEDULE_MANAGER, so a comparison can't tell the two apart, and they can't
        /// both be case labels in one switch.
        /// </summary>
        public const string RECORDING_MANAGER = "org.tizen.schedule-manager";
        public const string RVU = "org.tizen.RVUCApp";
        public const string SCHEDULE_MANAGER = "org.tizen.schedule-manager";
        public const string SEARCH_ALL = "com.quavilor.tv.searchall";
        public const string SMARTHUB_CONNECTION_TEST = "org.tizen.smarthub-connection-test";
        public const string SPEAKER_LIST = "org.tizen.btaudiolist";
        public const string TV_PLUS = "TV_PLUS";
        public const string TV_VIEWER = "org.tizen.tv-viewer";
        public const string VIDEO_PLAYER = "org.tizen.video-player-tv";
        public const string VOICE = "org.tizen.voice-app";
        public const string WEB_BROWSER = "org.tizen.browser";
        public const string WIZARD = "org.tizen.wizard";
        public const string BIXBY = "com.quavilor.bixby-agent";
        public const string HOME_SETTING = "org.tizen.homesetting";
        public const string HBBTV = "org.tizen.hbbtv";
        /// <summary>
        /// As with FIRST_SCREEN, the two RES ids below extend this id, while THE_WALL does not
        /// start with it.
        /// </summary>
        public const string WALL_SCREEN = "com.quavilor.tv.wall";
        public const string WALL_SCREEN_RES = "com.quavilor.tv.wall.res.tizen30";
        public const string WALL_SCREEN_RES_LITE = "com.quavilor.tv.wall.res.tizen-lite";
        public const string THE_WALL = "com.quavilor.tv.thewall";
        public const string EDEN_QUICK_SETTING = "com.quavilor.tv.eden-quick-setting";
        public const string HOTEL_MAIN = "com.quavilor.ep.hotelfs";
        public const string BIXBY_VOCIE_CLIENT = "org.tizen.voice-client";
        public const string BIXBY_CLIENT_EMULATOR = "org.example.bixby_client_emulator";
        public const string HOME = "com.quavilor.tv.coba.home";
        public const string MULTISCREEN = "com.quavilor.tv.multiscreen";
    }

    /// <summary>
    /// 클래스 이름만으로 앱을 구분되지 않는 경우가 있고, 검색에 편하게 논리적으로 구분하기 위하여 패키지명으로 전환하여 사용하도록 한다.
    /// </summary>
    public class RunTitle
    {
        public const string NETFLIX = "Netflix";
        public const string YOUTUBE = "YouTube";
    }

    /// <summary>
    /// Store ids kept as strings of digits, so they compare as text, not as numbers. Member names
    /// match those in RunTitle.
    /// </summary>
    public class StoreID
    {
        public const string NETFLIX = "11101200001";
        public const string YOUTUBE = "111299001912";
    }
}
