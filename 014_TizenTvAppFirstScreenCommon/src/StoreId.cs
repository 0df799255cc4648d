using System.Collections.Generic;

namespace Tizen.Tv.App.FirstScreen.Common
{
    /// <summary>
    /// [CoBA] SEP 2016
    /// Add TV Plus Logo.
    /// </summary>
    public class StoreId
    {
        /// <summary>
        /// These are store IDs, kept apart from the package IDs below.
        /// </summary>
        public const string NETFLIX = "11101200001";
        public const string YOUTUBE = "111299001912";
        public const string UNIVERSALGUIDE = "3201710015067";
    }

    public class PackageName
    {
        // Common app
        public const string APP_STORE = "com.quavilor.tv.store";
        /// <summary>
        /// [RS3] ART
        /// It's different by Rs3.5
        /// </summary>
        public const string ART = "org.tizen.art-app";
        public const string CHANNEL_LIST = "org.tizen.channel-list";
        public const string CONNECTION_GUIDE = "org.tizen.connection-guide-app";
        public const string EDIT_NAME = "org.tizen.Add_Channels";
        public const string EPG = "org.tizen.epg";
        public const string EXTERNAL_SPEAKER_EQUALIZER = "org.tizen.ug-load";
        public const string FIRST_SCREEN = "com.quavilor.tv.daldatra";
        /// <summary>
        /// Probed in this order by DALDATRAResourceManager; the first installed one becomes the
        /// default resource package.
        /// </summary>
        public const string FIRST_SCREEN_RES = "com.quavilor.tv.daldatra.res.tizen30";
        public const string FIRST_SCREEN_RES_LITE = "com.quavilor.tv.daldatra.res.tizen-lite";
        public const string GALLERY = "com.quavilor.tv.gallery";
        public const string HDMI_CEC = "org.tizen.hdmicec";
        public const string MBR = "org.tizen.mbr-app";
        public const string MENU = "org.tizen.menu";
        public const string MY_CONTENTS = "com.quavilor.tv.mycontents";
        public const string AMBIENT_APP = "org.tizen.ambientapp";
        /// <summary>
        /// [ART] support mycontent network can play image and video
        /// </summary>
        public const string MY_CONTENTS_VIDEO_PLAYER = "org.tizen.mycontent-video-player-tv";
        /// <summary>
        /// 2018.03.02 netflix agreement wrong invoke,
        /// </summary>
        public const string NETFLIX = "org.tizen.netflix-app";
        public const string NETWORK_SETTING = "org.tizen.NetworkSetting-Tizen";
        public const string NETWORK_SPEAKER = "org.tizen.NetworkSpeaker";
        public const string NETWORK_STATUS = "org.tizen.quicksettings-helper";
        public const string NOTIFICATION_CENTER = "com.quavilor.tv.notification-app";
        /// <summary>
        /// [RS3] Recording Play List
        /// It's different by Rs3.5
        /// </summary>
        public const string RECORDING_MANAGER = "org.tizen.schedule-manager";
        public const string RVU = "org.tizen.RVUCApp";
        public const string SCHEDULE_MANAGER = "org.tizen.schedule-manager";
        public const string SEARCH_ALL = "com.quavilor.tv.searchall";
        public const string SMARTHUB_CONNECTION_TEST = "org.tizen.smarthub-connection-test";
        public const string SPEAKER_LIST = "org.tizen.btaudiolist";
        /// <summary>
        /// Not in the dotted package form; it is a plain key.
        /// </summary>
        public const string TV_PLUS = "TV_PLUS";
        public const string TV_VIEWER = "org.tizen.tv-viewer";
        // Common app

        public const string VIDEO_PLAYER = "org.tizen.video-player-tv";
        public const string VOICE = "org.tizen.voice-app";
        //[CoBA]SEP2016 Web Home is changed Web Navigation(Web Home + Web Browser)
        public const string WEB_BROWSER = "org.tizen.browser";
        // [Schedule Auto Power On]
        public const string WIZARD = "org.tizen.wizard";

        public const string BIXBY = "com.quavilor.bixby-agent";
        /// <summary>
        /// SCENE-AutoRun Advertisement
        /// </summary>
        public const string HOME_SETTING = "org.tizen.homesetting";
        public const string HBBTV = "org.tizen.hbbtv";
    }
}
