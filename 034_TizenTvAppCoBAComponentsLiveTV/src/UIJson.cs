/*
 * Builds JSON strings that describe UI cards for Live TV (a default channel card, function
 * shortcut cards and source launcher tiles) and maps enum values or names to localized text
 * through ResourceHelper. Each Generate method turns a plain data object into a UIJson whose type
 * string and extension object depend on the card kind. It then fills titles and icon paths chosen
 * by switch statements and returns ToJson, which serializes with Newtonsoft.Json and logs the
 * result. The Text lookups return an empty string for values without a case, while GetFunctionText
 * returns the literal "Unknown". ResourceLiveTV caches its package path in a static field that is
 * filled the first time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// this class contains generic data used for creating ui.json.
    /// </summary>
    /// <typeparam name="ExtensionType">extension class type for unique data. </typeparam>
    public class UIJson<ExtensionType> where ExtensionType : new()
    {
        /// <summary>
        /// ToJson writes every public field, including extension, under its own name, so renaming a
        /// field renames its JSON key. Fields left null are still written as null, because
        /// SerializeObject is called with default settings.
        /// </summary>
        public string title = null;
        public string subtitle = null;

        /// <summary>
        /// Generators set this to an icon path, and several of them copy it into unfocused_icon so
        /// both focus states show the same image.
        /// </summary>
        public string focused_icon = null;
        public string unfocused_icon = null;

        /// <summary>
        /// None of the Generate methods assign the background icons, so they serialize as null
        /// unless a caller sets them.
        /// </summary>
        public string focused_bg_icon = null;
        public string unfocused_bg_icon = null;

        public string type = null;
        /// <summary>
        /// None of the Generate methods set it, so it is emitted as false unless a caller changes
        /// it.
        /// </summary>
        public bool item_separator = false;

        /// <summary>
        /// The constructor replaces this with a fresh ExtensionType, which the new() constraint
        /// allows. Generators can therefore write extension members right after construction
        /// without a null check.
        /// </summary>
        public ExtensionType extension = default(ExtensionType);
        public UIJson(string uiJsonType = null)
        {
            // The type string is the card kind written into the JSON, for example
            // "LiveTVDefaultChPreview" or "SourceLauncherPreview". It stays null when no argument
            // is given.
            this.type = uiJsonType;
            extension = new ExtensionType();
        }

        public string ToJson()
        {
            // Serializes the runtime objects, so an extension whose runtime type is more specific
            // than its declared type contributes its own public members to the output.
            string jsonStr = JsonConvert.SerializeObject(this);

            // The full JSON is logged at debug level on every call before it is returned.
            FSLogger.Debug(jsonStr);

            return jsonStr;
        }
    }

    /// <summary>
    /// Card variant without extension data. The base constructor creates an object for extension,
    /// and this constructor then sets extension to null, so it serializes as null. Later code can
    /// still assign an object, as SetLauncherIconMovable does for the TVKEY source.
    /// </summary>
    public class UIJsonNoExtension : UIJson<object>
    {
        public UIJsonNoExtension(string uiJsonType = null) : base(null)
        {
            this.type = uiJsonType;
            // Because the generic argument is object, extension can later hold any object, and the
            // serializer writes whatever public members that object has.
            extension = null;
        }
    }

    /// <summary>
    /// extension data for building defaultch card ui.json.
    /// </summary>
    public class ExtDefaultCh
    {
        /// <summary>
        /// GenerateDefaultCh fills this in: an empty string when the channel has a logo, otherwise
        /// the major channel number as text.
        /// </summary>
        public string channel_name = null;
        /// <summary>
        /// GenerateDefaultCh does not change this, so every default channel card carries the same
        /// width value.
        /// </summary>
        public int width = 163;
    }

    /// <summary>
    /// this class contains generic data for building default channel card.
    /// </summary>
    public class UIDataDefaultCh
    {
        public int ChMajor = 0; /* Major number of default channel */
        public int ChMinor = 0; /* Minor number of default channel */
        public string ChName = null; /* Name of default channel to show in the card */
        public string ChLogoPath = null; /* Channel logo path if channel has logo */
        /// <summary>
        /// Passed with ChMajor and ChMinor to ChannelInfo.ChannelNumberString, whose result becomes
        /// the card title or subtitle. The UNKNOWN and INVALID defaults are passed through as they
        /// are when the caller leaves them unset.
        /// </summary>
        public Tizen.TV.Broadcast.TVService.Types.ServiceMode ServiceMode = Tizen.TV.Broadcast.TVService.Types.ServiceMode.UNKNOWN;
        public Tizen.TV.Broadcast.TVService.Types.ChannelType ChannelType = Tizen.TV.Broadcast.TVService.Types.ChannelType.INVALID;
    }

    /// <summary>
    /// ResourceDefaultCh class provides api for creating ui.json of default channel card.
    /// </summary>
    public static class ResourceDefaultCh
    {
        /// <summary>
        /// enum contains default channel card related text type.
        /// </summary>
        public enum TextType
        {
            /// <summary>
            /// Each value maps to one resource key in Text. An integer outside these five values,
            /// cast to TextType, reaches the default branch.
            /// </summary>
            RemoveItemInList,
            Delete,
            Cancel,
            Remove,
            WantToRemoveChannel
        }

        /// <summary>
        /// provide text to uscase
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string Text(TextType type)
        {
            // A value without a case yields an empty string rather than an exception, so callers
            // get a blank label instead of a failure.
            switch (type)
            {
                case TextType.RemoveItemInList:
                    return ResourceHelper.Text("IDWS_MOIP_SKYPE_REMOVE_KR_LIST");  // Remove from list
                case TextType.Delete:
                    return ResourceHelper.Text("SID_DELETE");                       // delete
                case TextType.Cancel:
                    return ResourceHelper.Text("UID_CANCEL");                       // cancel
                case TextType.Remove:
                    return ResourceHelper.Text("UID_REMOVE");                       // remove
                case TextType.WantToRemoveChannel:
                    return ResourceHelper.Text("TV_SID_MIX_SURE_WANT_TO_REMOVE_CHANNEL");   // Are you sure you want to remove the channel?
                default:
                    return "";
            }
        }

        /// <summary>
        /// provide json object to usecase ,requested channel,based on whether the channel has logo or not 
        /// </summary>
        /// <param name="defaultChData"></param>
        /// <returns></returns>
        public static string GenerateDefaultCh(UIDataDefaultCh defaultChData)
        {
            // A null input returns null instead of JSON, so callers must handle a missing card.
            if (defaultChData == null)
            {
                return null;
            }

            // The UIJson constructor creates the extension, so width starts at the ExtDefaultCh
            // default; channel_name is set below in both branches.
            var uiJson = new UIJson<ExtDefaultCh>("LiveTVDefaultChPreview");
            // The number text comes from the shared ChannelInfo singleton and is used whichever
            // branch follows, either as the only title or as the subtitle under the name.
            string chNumberText = Singleton<ChannelInfo>.GetInstance().ChannelNumberString(defaultChData.ServiceMode, defaultChData.ChannelType,
                                                                                            defaultChData.ChMajor, defaultChData.ChMinor);
            FSLogger.Debug("chNumberText: " + chNumberText);
            // Only null and the empty string count as no name; a name of spaces is still shown.
            // ChName null gives title = number text and subtitle null, while ChName "News" gives
            // title "News" and subtitle = number text.
            if (defaultChData.ChName == null || defaultChData.ChName.Equals(""))
            {
                uiJson.title = chNumberText;
            }
            else
            {
                uiJson.title = defaultChData.ChName;
                uiJson.subtitle = chNumberText;
            }

            // Only null means no logo; an empty path is still put into both icons. Without a logo
            // both icons stay null and the card relies on channel_name instead.
            if (defaultChData.ChLogoPath != null)
            {
                uiJson.focused_icon = defaultChData.ChLogoPath;
                uiJson.unfocused_icon = defaultChData.ChLogoPath;
                uiJson.extension.channel_name = "";
            }
            else
            {
                // ChMinor is left out here, so major 11 with minor 1 and major 11 with minor 2
                // both get channel_name "11".
                uiJson.extension.channel_name = defaultChData.ChMajor.ToString() ;
            }

            return uiJson.ToJson();
        }
    }

    /// <summary>
    /// extension data for Function card ui.json.
    /// </summary>
    public class ExtFunction
    {
        /// <summary>
        /// Written into every function card. GenerateFunction sets icon_fit to true only for the
        /// data service list function.
        /// </summary>
        public int width = 163;
        public bool icon_fit = false;
    }

    /// <summary>
    /// Input to GenerateFunction. title is copied unchanged into the card, func_name selects the
    /// icon and must not be null, and enabled is read only by the on-demand store case.
    /// </summary>
    public class UIDataFunction
    {

        public string title = null;
        public string func_name = null;
        public bool enabled = true;
    }
    /// <summary>
    /// Names are compared after ToUpperInvariant, so every constant must stay upper case or its
    /// case can never match. The same constants key both the icon switch in GenerateFunction and
    /// the text switch in GetFunctionText.
    /// </summary>
    public static class ResourceFunction
    {
        public const string FUNCTION_EPG = "EPG";
        public const string FUNCTION_CHLIST = "CHANNELLIST";
        public const string FUNCTION_SCHED_MANAGER = "SCHEDMANAGER";
        public const string FUNCTION_RECORDING = "RECORDING";
        public const string FUNCTION_HOME = "HOME";
        public const string FUNCTION_MY_TVPLUS = "MYTVPLUS";
        public const string FUNCTION_DATA_SERVICE_LIST = "DATASERVICELIST";
        public const string FUNCTION_TVPLUS_STORE = "TVPLUSSTORE";

        /* LiveTV products use below functions. Function names are from RC manual. */
        public const string FUNCTION_POWER = "POWER";
        public const string FUNCTION_STOP = "STOP";
        public const string FUNCTION_RECORD = "RECORD";
        public const string FUNCTION_INFO = "INFO";
        public const string FUNCTION_PREVIOUS_CHANNEL = "PREVIOUSCHANNEL";
        public const string FUNCTION_TELETEXT = "TELETEXT";
        public const string FUNCTION_OPTION = "OPTION";
        public const string FUNCTION_RELATEDMENU = "RELATEDMENU";
        public const string FUNCTION_ANTENNA_TYPE = "ANTENNATYPE";

        /// <summary>
        /// Returns null for a null input. Otherwise the title comes from funcData as given, not
        /// from GetFunctionText, so a caller that wants the localized name must look it up and put
        /// it in title first.
        /// </summary>
        public static string GenerateFunction(UIDataFunction funcData)
        {
            if (funcData == null)
            {
                return null;
            }

            var uiJson = new UIJson<ExtFunction>("SourceLauncherPreview");
            uiJson.title = funcData.title;

            // Matching ignores case, so "epg" reaches FUNCTION_EPG. An unlisted name falls to the
            // default branch and still yields a card with its title but no icons. A null func_name
            // throws when ToUpperInvariant is called.
            switch (funcData.func_name.ToUpperInvariant())
            {
                case FUNCTION_EPG:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_guide.svg", "LIVE_TV/");
                    break;
                case FUNCTION_CHLIST:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_channellist.svg", "LIVE_TV/");
                    break;
                case FUNCTION_SCHED_MANAGER:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_schedulemanager.svg", "LIVE_TV/");
                    break;
                case FUNCTION_RECORDING:
                    // Only this case uses a separate unfocused file. The data service list and
                    // record cases copy the focused path, and the remaining cases leave
                    // unfocused_icon null in the JSON.
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_recordings_f.svg", "LIVE_TV/");
                    uiJson.unfocused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_recordings_n.svg", "LIVE_TV/");
                    break;
                case FUNCTION_HOME:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_home.svg", "LIVE_TV/");
                    break;
                case FUNCTION_MY_TVPLUS:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("w_my_tvplus-2k.svg", "LIVE_TV/TVplus/");
                    break;
                case FUNCTION_DATA_SERVICE_LIST:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("dtvplay_icon.svg", "LIVE_TV/");
                    uiJson.unfocused_icon = uiJson.focused_icon;
                    // This is the one place icon_fit is set, so every other function card carries
                    // false.
                    uiJson.extension.icon_fit = true;
                    break;
                case FUNCTION_TVPLUS_STORE:
                    if(funcData.enabled)
                    {
                        uiJson.focused_icon = ResourceHelper.GetResourcePath("w_on-demand-2k.svg", "LIVE_TV/TVplus/");
                    }
                    else
                    {
                        uiJson.focused_icon = ResourceHelper.GetResourcePath("w_on-demand-2k.svg", "LIVE_TV/TVplus/");
                    }
                    break;

                /* LiveTV products use below functions */
                case FUNCTION_POWER:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_power.svg", "LIVE_TV/");
                    break;
                case FUNCTION_STOP:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_stop.svg", "LIVE_TV/");
                    break;
                case FUNCTION_RECORD:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_record.svg", "LIVE_TV/");
                    uiJson.unfocused_icon = uiJson.focused_icon;
                    break;
                case FUNCTION_INFO:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_info.svg", "LIVE_TV/");
                    break;
                case FUNCTION_PREVIOUS_CHANNEL:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_previousch.svg", "LIVE_TV/");
                    break;
                case FUNCTION_TELETEXT:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_teletext.svg", "LIVE_TV/");
                    break;
                case FUNCTION_OPTION:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_option.svg", "LIVE_TV/");
                    break;
                case FUNCTION_RELATEDMENU:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_relatedmenu.svg", "LIVE_TV/");
                    break;

                case FUNCTION_ANTENNA_TYPE:
                    uiJson.focused_icon = ResourceHelper.GetResourcePath("livetv_i_icon_antennatype.svg", "LIVE_TV/");
                    break;

                default:
                    break;
            }

            return uiJson.ToJson();
        }
        public static string GetFunctionText(string funcName)
        {
            // Uses the same case-insensitive matching as GenerateFunction. A null name throws, and
            // an unlisted name returns the literal "Unknown", which is not a localized string.
            switch (funcName.ToUpperInvariant())
            {
                case FUNCTION_EPG:
                    return ResourceHelper.Text("SID_GUIDE_KR_PYUNSUNGPYO");             // EPG(Program Schedule)
                case FUNCTION_CHLIST:
                    return ResourceHelper.Text("COM_SID_CHANNEL_LIST");                 // Channel List
                case FUNCTION_SCHED_MANAGER:
                    return ResourceHelper.Text("TV_SID_EDEN_SCHEDULE_MANAGER");         // Schedule manager
                case FUNCTION_RECORDING:
                    return ResourceHelper.Text("TV_SID_RECORDINGS");                    // Recordings
                case FUNCTION_HOME:
                    return ResourceHelper.Text("COM_TV_SID_HOME");                      // HOME
                case FUNCTION_MY_TVPLUS:
                    return ResourceHelper.Text("TV_SID_TVPLUS_MYPAGE"); // My TV+
                case FUNCTION_DATA_SERVICE_LIST:
                    return ResourceHelper.Text("TV_DATA_SERVICE_LIST"); // Data service list
                case FUNCTION_TVPLUS_STORE:
                    return ResourceHelper.Text("COM_SID_ON_DEMAND");                    // On demand

                /* LiveTV products use below functions */
                case FUNCTION_POWER:
                    return ResourceHelper.Text("COM_SID_VG_CABLE_BOX_POWER");           // Power
                case FUNCTION_STOP:
                    return ResourceHelper.Text("SID_STOP");                             // Stop
                case FUNCTION_RECORD:
                    return ResourceHelper.Text("COM_SID_RECORD_KR_REC");                // Record
                case FUNCTION_INFO:
                    return ResourceHelper.Text("COM_SID_INFO_CASE");                    // Info
                case FUNCTION_PREVIOUS_CHANNEL:
                    return ResourceHelper.Text("COM_SID_PREVIOUS");                     // Previous
                case FUNCTION_TELETEXT:
                    return ResourceHelper.Text("COM_SID_VG_TELETEXT");                  // Teletext
                case FUNCTION_OPTION:
                    return ResourceHelper.Text("COM_SID_OPTIONS");                      // Options
                case FUNCTION_RELATEDMENU:
                    return ResourceHelper.Text("UID_STB_KR_CONNECTED_MENU");            // Related menu
                case FUNCTION_ANTENNA_TYPE:
                    return ResourceHelper.Text("TV_SID_ANTENNA_TYPE");                  // Antenna type

                default:
                    return "Unknown";
            }
        }

    }
    /// <summary>
    /// this class contains generic data for launcher ui.json.
    /// </summary>
    public class UIDataLauncher
    {
        /// <summary>
        /// Chooses both the card type, through GetUIJsonType, and whether SetLauncherIconMovable or
        /// SetLauncherIconNormal adjusts the icons.
        /// </summary>
        public bool is_moveable = false;
        public string title = null;
        public string subtitle = null;
        /// <summary>
        /// Must not be null, because both icon setters call ToUpperInvariant on it; it is matched
        /// case-insensitively.
        /// </summary>
        public string source = null;

        /// <summary>
        /// Copied into both focused and unfocused icons before any source-specific override.
        /// </summary>
        public string focused_icon = null;

        /// <summary>
        /// Read only for the AV, COMP, HDMI and RVU sources of non-movable launchers, and compared
        /// case-sensitively, unlike source.
        /// </summary>
        public string source_category = null;
    }
    /// <summary>
    /// Extension object attached only for the TVKEY source of a movable launcher. When attached,
    /// all five properties are serialized, so those left unset carry false, 0 or null.
    /// </summary>
    class SourceExtension
    {
        /* USED BY AV, COMP, RVU, HDMI : Icon downscale */
        public bool icon_downscale { get; set; }

        /* USED BY TVKEY : Current source */
        public bool current_source { get; set; }
        public int power_state { get; set; }
        public string check_icon { get; set; }
        public string power_off_icon { get; set; }
    }

    public static class ResourceLiveTV
    {
        /// <summary>
        /// Package identifier passed to PackageManagerAgent to find this app's installed path.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.livetv";
        /// <summary>
        /// Cache for BASE_PATH; null means the path is not yet resolved.
        /// </summary>
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // Once resolved, the path is reused. If Path returns null, the field stays null
                // and the next read asks the package manager again.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }
        /// <summary>
        /// Static initializers run in textual order, so PACKAGE_ID and basePath are already set
        /// when this line reads BASE_PATH; moving this field above PACKAGE_ID would look up a null
        /// ID. The path is therefore resolved while the class initializes, and a base path P gives
        /// P + "/shared/res/".
        /// </summary>
        public static readonly string RESOURCE_BASE_PATH = BASE_PATH + "/shared/res/";

        /// <summary>
        /// Only reads BASE_PATH and logs it. That read forces static initialization, so calling
        /// this early resolves the package path and RESOURCE_BASE_PATH before other code needs
        /// them.
        /// </summary>
        public static void Prepare()
        {
            FSLogger.Debug("ResourceLiveTV : " + BASE_PATH);

        }
        /// <summary>
        /// Several values share one resource key; for example, COM_SID_OK and Ok both resolve to
        /// "COM_SID_OK". The grouping of values has no effect on lookup.
        /// </summary>
        public enum TextType
        {
            Air,
            Cable,
            Satellite,
            Terrestrial,
            TV_SID_OOBE_NOT_SUPPORTED,
            TV_SID_FEATURE_VAILE_SMART_REMOTE_TRY_AGAIN,
            COM_SID_OK,
            COM_SID_NOT_AVAILABLE,
            COM_SID_NO_CONNECTED_DEVICE,
            COM_SID_WATCH_RECORDED_TV_SHOWS_TV_TRY_AGAIN,
            TV_SID_EDEN_FUNCTION_NOT_AVAIL_VALSALIN_VOD,
            TV_SID_EDEN_LIVE_TV,
            TV_SID_QUAVILOR_TV_PLUS,
            TV_SID_INCORRECT_REMOTE_CONTROL,
            TV_SID_EDEN_MIX_FUNCTION_NOT_AVAIL_USE,
            TV_SID_QUAVILOR_SMART_REMOTE,

            SID_FREESAT,
            SID_CANAL_DIGITAL_SAT,
            SID_TIVU,
            TV_SID_NON_CANALDIGITAAL,
            TV_SID_NON_TV_VLAANDEREN,
            TV_SID_NON_TELESAT,

            SID_ASTRA_HD_PLUS,
            TV_SID_DIGITAL_PLUS,
            TV_SID_DSMART,
            TV_SID_DIGITURK,
            TV_SID_FRANSAT,
            COM_TV_SID_FREEVIEW_SAT,
            TV_SID_NC_PLUS_AND_MIX,
            TV_SID_NNK,
            TV_SID_DNT_SKYLINK,
            TV_SID_AIRTEL,
            TV_SID_DNT_HD_AUSTRIA,
            TV_SID_DNT_OTAU_TV,
            TV_SID_DNT_AUSTRIASAT,
            TV_SID_CYFROWY_POLSAT,
            TV_SID_NTV_PLUS,
            TV_SID_TELEKARTA,
            TV_SID_TRICOLOR_TV,
            TV_SID_NON_SUN_DIRECT,
            TV_SID_NON_RCS_RDS,
            TV_SID_NON_SATELLITE_MTS_TV,
            TV_SID_NON_DISHTV,
            TV_SID_NON_KERALAVISION_DIGITALTV,
            TV_SID_NON_GTPL,
            TV_SID_AUTO_TUNING_NON_SIMPLITV,
            TV_SID_ALMA_SAT,
            TV_SID_TKGS,
            TV_SID_COUNTRY_CAJUL_FOCUS_SAT,
            TV_SID_COUNTRY_CAJUL_UPC_DIRECT,
            TV_SID_CAAPR_DIGI_SLOVAKIA,
            TV_SID_CAAPR_SLOVAK_TELEKOM,
            TV_SID_CAAPR_T_MOBILE_CZECH_REP,
            TV_SID_CAAPR_TELLY_CZ,
            TV_SID_A1_BULGARIA,

            Information,
            Ok,
            UpdateingTryAgain,

            CATE_BUTTON_CABOX,
            DIRECTV,
            DISH_NETWORK,
            TOPFIELD,
            CANALSAT,
            OI_OLAN,
            TV_TONGA,
            TELELIBERTY_DIRECTV,
            ONECABLE,
            MATV,
            ALT_BOX_FR,
            SERVICE_MODE_MEXICO,
            SERVICE_MODE_ARGENTINA,
            TURKSAT,
            CNS,
            CNS_QUAVILORTV,
            SKYITALIA,
            TNTSAT,
            MOVISTAR,
            SKY_DEUTSCHLAND,
            ORANGE,
            SKY_UK,
            SKY_MEXICO,
            TEXT_INFO_INSTALL_STORE_APP,
        }

        /// <summary>
        /// provide text to usecase
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string Text(TextType type)
        {
            // Each case passes a fixed resource key to ResourceHelper.Text. A value without a
            // case, such as an integer cast to TextType, returns an empty string.
            switch (type)
            {
                case TextType.Air:
                    return ResourceHelper.Text("SID_AIR"); // Air.
                case TextType.Cable:
                    return ResourceHelper.Text("SID_CABLE"); // Cable
                case TextType.Satellite:
                    return ResourceHelper.Text("SID_SATELLITE"); // Satellite
                case TextType.Terrestrial:
                    return ResourceHelper.Text("TV_SID_TERRESTRIAL"); // Terrestrial
                case TextType.TV_SID_OOBE_NOT_SUPPORTED:
                    return ResourceHelper.Text("TV_SID_OOBE_NOT_SUPPORTED"); // Not supported display
                case TextType.TV_SID_FEATURE_VAILE_SMART_REMOTE_TRY_AGAIN:
                    return ResourceHelper.Text("TV_SID_FEATURE_VAILE_SMART_REMOTE_TRY_AGAIN"); // This feature is not available on Quavilor Smart Remote. Try again.
                case TextType.COM_SID_OK:
                    return ResourceHelper.Text("COM_SID_OK"); // OK
                case TextType.COM_SID_NOT_AVAILABLE:
                    return ResourceHelper.Text("COM_SID_NOT_AVAILABLE"); // Not available
                case TextType.COM_SID_NO_CONNECTED_DEVICE:
                    return ResourceHelper.Text("COM_SID_NO_CONNECTED_DEVICE"); // There is no connected device
                case TextType.COM_SID_WATCH_RECORDED_TV_SHOWS_TV_TRY_AGAIN:
                    return ResourceHelper.Text("COM_SID_WATCH_RECORDED_TV_SHOWS_TV_TRY_AGAIN"); // This feature is not available now. Check if there is any connected device.
                case TextType.TV_SID_EDEN_FUNCTION_NOT_AVAIL_VALSALIN_VOD:
                    return ResourceHelper.Text("TV_SID_EDEN_FUNCTION_NOT_AVAIL_VALSALIN_VOD"); // This feature is not available now. Try again later.
                case TextType.TV_SID_EDEN_LIVE_TV:
                    return ResourceHelper.Text("TV_SID_EDEN_LIVE_TV"); // Live TV
                case TextType.TV_SID_QUAVILOR_TV_PLUS:
                    return ResourceHelper.Text("TV_SID_QUAVILOR_TV_PLUS"); // Quavilor TV Plus
                case TextType.TV_SID_INCORRECT_REMOTE_CONTROL:
                    return ResourceHelper.Text("TV_SID_INCORRECT_REMOTE_CONTROL"); // You are using an incorrect remote control. Quavilor Smart Remote is recommended.
                case TextType.TV_SID_EDEN_MIX_FUNCTION_NOT_AVAIL_USE:
                    return ResourceHelper.Text("TV_SID_EDEN_MIX_FUNCTION_NOT_AVAIL_USE"); // This feature is not available on Quavilor Smart Remote. Use a TV remote control.
                case TextType.TV_SID_QUAVILOR_SMART_REMOTE:
                    return ResourceHelper.Text("TV_SID_QUAVILOR_SMART_REMOTE"); // Quavilor Smart Remote

                case TextType.SID_FREESAT:
                    return ResourceHelper.Text("SID_FREESAT"); // Freesat
                case TextType.SID_CANAL_DIGITAL_SAT:
                    return ResourceHelper.Text("SID_CANAL_DIGITAL_SAT"); // CanalDigitaal/TV Vlaanderen/Telesat
                case TextType.SID_TIVU:
                    return ResourceHelper.Text("SID_TIVU"); // TIVU
                case TextType.TV_SID_NON_CANALDIGITAAL:
                    return ResourceHelper.Text("TV_SID_NON_CANALDIGITAAL"); // CanalDigitaal
                case TextType.TV_SID_NON_TV_VLAANDEREN:
                    return ResourceHelper.Text("TV_SID_NON_TV_VLAANDEREN"); // TV Vlaanderen
                case TextType.TV_SID_NON_TELESAT:
                    return ResourceHelper.Text("TV_SID_NON_TELESAT"); // Telesat
                case TextType.SID_ASTRA_HD_PLUS:
                    return ResourceHelper.Text("SID_ASTRA_HD_PLUS"); // ASTRA HD+
                case TextType.TV_SID_DIGITAL_PLUS:
                    return ResourceHelper.Text("TV_SID_DIGITAL_PLUS"); // D-Smart/Digital +
                case TextType.TV_SID_DSMART:
                    return ResourceHelper.Text("TV_SID_DSMART"); // D-Smart
                case TextType.TV_SID_DIGITURK:
                    return ResourceHelper.Text("TV_SID_DIGITURK"); // Digiturk
                case TextType.TV_SID_FRANSAT:
                    return ResourceHelper.Text("TV_SID_FRANSAT"); // Fransat
                case TextType.COM_TV_SID_FREEVIEW_SAT:
                    return ResourceHelper.Text("COM_TV_SID_FREEVIEW_SAT"); // Freesat
                case TextType.TV_SID_NC_PLUS_AND_MIX:
                    return ResourceHelper.Text("TV_SID_NC_PLUS_AND_MIX"); // nc+ and MIX
                case TextType.TV_SID_NNK:
                    return ResourceHelper.Text("TV_SID_NNK"); // nc+
                case TextType.TV_SID_DNT_SKYLINK:
                    return ResourceHelper.Text("TV_SID_DNT_SKYLINK"); // Skylink Czech Republic
                case TextType.TV_SID_AIRTEL:
                    return ResourceHelper.Text("TV_SID_AIRTEL"); // Airtel Digital TV
                case TextType.TV_SID_DNT_HD_AUSTRIA:
                    return ResourceHelper.Text("TV_SID_DNT_HD_AUSTRIA"); // HD Austria
                case TextType.TV_SID_DNT_OTAU_TV:
                    return ResourceHelper.Text("TV_SID_DNT_OTAU_TV"); // OTAU-TV
                case TextType.TV_SID_DNT_AUSTRIASAT:
                    return ResourceHelper.Text("TV_SID_DNT_AUSTRIASAT"); // HD Austria
                case TextType.TV_SID_CYFROWY_POLSAT:
                    return ResourceHelper.Text("TV_SID_CYFROWY_POLSAT"); // Cyfrowy Polsat
                case TextType.TV_SID_NTV_PLUS:
                    return ResourceHelper.Text("TV_SID_NTV_PLUS"); // NTV Plus
                case TextType.TV_SID_TELEKARTA:
                    return ResourceHelper.Text("TV_SID_TELEKARTA"); // Telekarta
                case TextType.TV_SID_TRICOLOR_TV:
                    return ResourceHelper.Text("TV_SID_TRICOLOR_TV"); // Tricolor TV
                case TextType.TV_SID_NON_SUN_DIRECT:
                    return ResourceHelper.Text("TV_SID_NON_SUN_DIRECT"); // Sun Direct
                case TextType.TV_SID_NON_RCS_RDS:
                    return ResourceHelper.Text("TV_SID_NON_RCS_RDS"); // RCS RDS
                case TextType.TV_SID_NON_SATELLITE_MTS_TV:
                    return ResourceHelper.Text("TV_SID_NON_SATELLITE_MTS_TV"); // Sat MTS TV
                case TextType.TV_SID_NON_DISHTV:
                    return ResourceHelper.Text("TV_SID_NON_DISHTV"); // Dish TV
                case TextType.TV_SID_NON_KERALAVISION_DIGITALTV:
                    return ResourceHelper.Text("TV_SID_NON_KERALAVISION_DIGITALTV"); // Kerala Vision Digital TV
                case TextType.TV_SID_NON_GTPL:
                    return ResourceHelper.Text("TV_SID_NON_GTPL"); // GTPL
                case TextType.TV_SID_AUTO_TUNING_NON_SIMPLITV:
                    return ResourceHelper.Text("TV_SID_AUTO_TUNING_NON_SIMPLITV"); // simpliTV
                case TextType.TV_SID_ALMA_SAT:
                    return ResourceHelper.Text("TV_SID_ALMA_SAT"); // Smart feed
                case TextType.TV_SID_TKGS:
                    return ResourceHelper.Text("TV_SID_TKGS"); // TKGS
                case TextType.TV_SID_COUNTRY_CAJUL_FOCUS_SAT:
                    return ResourceHelper.Text("TV_SID_COUNTRY_CAJUL_FOCUS_SAT"); // Focus SAT
                case TextType.TV_SID_COUNTRY_CAJUL_UPC_DIRECT:
                    return ResourceHelper.Text("TV_SID_COUNTRY_CAJUL_UPC_DIRECT"); // UPC Direct
                case TextType.TV_SID_CAAPR_DIGI_SLOVAKIA:
                    return ResourceHelper.Text("TV_SID_CAAPR_DIGI_SLOVAKIA"); // DIGI - SK
                case TextType.TV_SID_CAAPR_SLOVAK_TELEKOM:
                    return ResourceHelper.Text("TV_SID_CAAPR_SLOVAK_TELEKOM"); // Slovak Telekom
                case TextType.TV_SID_CAAPR_T_MOBILE_CZECH_REP:
                    return ResourceHelper.Text("TV_SID_CAAPR_T_MOBILE_CZECH_REP"); // T-Mobile - Czech Republic
                case TextType.TV_SID_CAAPR_TELLY_CZ:
                    return ResourceHelper.Text("TV_SID_CAAPR_TELLY_CZ"); // Telly - CZ
                case TextType.TV_SID_A1_BULGARIA:
                    return ResourceHelper.Text("TV_SID_A1_BULGARIA"); // A1
                // Uses the same key as the COM_SID_OK case, so both enum values give identical
                // text.
                case TextType.Ok:
                    return ResourceHelper.Text("COM_SID_OK"); // Ok
                case TextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION"); // Information
                case TextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                case TextType.CATE_BUTTON_CABOX:
                    return ResourceHelper.Text("TV_SID_CABLE_BOX"); // Cable Box
                case TextType.DIRECTV:
                    return ResourceHelper.Text("TV_SID_DIRECTV"); // DIRECTV
                case TextType.DISH_NETWORK:
                    return ResourceHelper.Text("TV_SID_DISH_NETWORK"); // DISH Network
                case TextType.TOPFIELD:
                    return ResourceHelper.Text("TV_SID_TOPFIELD"); // Topfield
                case TextType.CANALSAT:
                    return ResourceHelper.Text("TV_SID_CANALSAT"); // CanalSat
                case TextType.OI_OLAN:
                    return ResourceHelper.Text("TV_SID_OI_OLAN"); // Oi
                case TextType.TV_TONGA:
                    return ResourceHelper.Text("TV_SID_TV_TONGA"); // TV Tonga
                case TextType.TELELIBERTY_DIRECTV:
                    return ResourceHelper.Text("TV_SID_TELELIBERTY_DIRECTV"); // Teleliberty DIRECTV
                case TextType.ONECABLE:
                    return ResourceHelper.Text("TV_SID_ONECABLE"); // OneCable
                case TextType.MATV:
                    return ResourceHelper.Text("TV_SID_MATV"); // MATV
                case TextType.ALT_BOX_FR:
                    return ResourceHelper.Text("TV_SID_ALT_BOX_FR"); // Alt Box
                case TextType.SERVICE_MODE_MEXICO:
                    return ResourceHelper.Text("TV_SID_SERVICE_MODE_MEXICO"); // Mexico
                case TextType.SERVICE_MODE_ARGENTINA:
                    return ResourceHelper.Text("TV_SID_SERVICE_MODE_ARGENTINA"); // Argentina
                case TextType.TURKSAT:
                    return ResourceHelper.Text("TV_SID_TURKSAT"); // Turksat
                case TextType.CNS:
                    return ResourceHelper.Text("TV_SID_CNS"); // CNS
                case TextType.CNS_QUAVILORTV:
                    return ResourceHelper.Text("TV_SID_CNS_QUAVILORTV"); // CNS Quavilor TV
                case TextType.SKYITALIA:
                    return ResourceHelper.Text("TV_SID_SKYITALIA"); // Sky Italia
                case TextType.TNTSAT:
                    return ResourceHelper.Text("TV_SID_TNTSAT"); // TNTSAT
                case TextType.MOVISTAR:
                    return ResourceHelper.Text("TV_SID_MOVISTAR"); // Movistar
                case TextType.SKY_DEUTSCHLAND:
                    return ResourceHelper.Text("TV_SID_SKY_DEUTSCHLAND"); // Sky Deutschland
                case TextType.ORANGE:
                    return ResourceHelper.Text("TV_SID_ORANGE"); // Orange
                case TextType.SKY_UK:
                    return ResourceHelper.Text("TV_SID_SKY_UK"); // Sky UK
                case TextType.SKY_MEXICO:
                    return ResourceHelper.Text("TV_SID_SKY_MEXICO"); // Sky Mexico
                case TextType.TEXT_INFO_INSTALL_STORE_APP:
                    return ResourceHelper.Text("TV_SID_INSTALL_STORE_APP"); // Install the app from the store first.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns null for a null input. Otherwise it fills title, subtitle and both icons from
        /// launcherData, lets one of the two setters override type, icons or extension by source,
        /// and serializes the result.
        /// </summary>
        public static string GenerateLauncherIcon(UIDataLauncher launcherData)
        {
            if (launcherData == null)
            {
                return null;
            }

            // The initial type is "SourceLauncherMovable" or "Content"; SetLauncherIconNormal may
            // replace "Content" with "IconTitleLauncher".
            var uiJson = new UIJsonNoExtension(GetUIJsonType(launcherData.is_moveable));
            uiJson.title = launcherData.title;
            uiJson.subtitle = launcherData.subtitle;
            uiJson.focused_icon = launcherData.focused_icon;
            // Both icons start from the same supplied path, and the setters replace one or both
            // for particular sources.
            uiJson.unfocused_icon = launcherData.focused_icon;

            if (launcherData.is_moveable == true)
            {
                SetLauncherIconMovable(launcherData.source, ref uiJson);
            }
            else
            {
                SetLauncherIconNormal(launcherData.source, launcherData.source_category, ref uiJson);
            }

            return uiJson.ToJson();
        }

        /// <summary>
        /// Maps the movable flag to the card type string and can be called on its own.
        /// </summary>
        public static string GetUIJsonType(bool movable)
        {
            if (movable == true)
            {
                return "SourceLauncherMovable";
            }
            else
            {
                return "Content";
            }
        }

        /// <summary>
        /// Adjusts a non-movable launcher. TVKEY and any unlisted source leave the card as
        /// GenerateLauncherIcon built it. A null source throws in ToUpperInvariant.
        /// </summary>
        public static void SetLauncherIconNormal(string source, string source_category, ref UIJsonNoExtension uiJsonObj)
        {
            switch (source.ToUpperInvariant())
            {
                case "TVKEY":
                    /* Keep old json */
                    break;
                // RF always gets the live TV icon and type "IconTitleLauncher", replacing any icon
                // the caller supplied.
                case "RF":
                    uiJsonObj.type = "IconTitleLauncher";
                    uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("eden_i_icon_livetv.svg", "EDEN_HOME/");
                    uiJsonObj.unfocused_icon = uiJsonObj.focused_icon;

                    break;
                // The TV plus source gets separate focused and unfocused PNG files but keeps type
                // "Content".
                case "TVPLUS":
                    uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("eden_i_icon_tvplus_f.png", "LIVE_TV/TVplus/");
                    uiJsonObj.unfocused_icon = ResourceHelper.GetResourcePath("eden_i_icon_tvplus_n.png", "LIVE_TV/TVplus/");
                    break;
                case "AV":
                case "COMP":
                case "HDMI":
                case "RVU":
                    // A caller-supplied icon wins: only a null or empty focused_icon leads to the
                    // category icon, and then unfocused_icon keeps the null or empty value copied
                    // from the input. For example, source "hdmi" with category "PC" and no icon
                    // gives type "IconTitleLauncher" with the PC icon as focused_icon.
                    if (uiJsonObj.focused_icon == null || uiJsonObj.focused_icon?.Length == 0)
                    {
                        // only normal source cases fall in upper if condition. Convert to special extarnal device icon if needed.
                        uiJsonObj.type = "IconTitleLauncher";
                        switch (source_category)
                        {
                            case "CABLE_BOX":
                                uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("eden_i_icon_stbip.svg", "EDEN_HOME/");
                                break;
                            case "GAME_CONSOLE":
                                uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("eden_i_icon_gamepad.svg", "EDEN_HOME/");
                                break;
                            case "PC":
                                uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("eden_i_icon_pc.svg", "EDEN_HOME/");
                                break;
                            case "DISC_PLAYER":
                                uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("eden_i_icon_bluray.svg", "EDEN_HOME/");
                                break;
                            case "HOME_THEATER":
                                uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("eden_i_icon_hometheater.svg", "EDEN_HOME/");
                                break;
                            // An unknown or null category gets the same set-top box icon as
                            // "CABLE_BOX"; categories must match exactly.
                            default:
                                uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("eden_i_icon_stbip.svg", "EDEN_HOME/");
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adjusts a movable launcher, whose type stays "SourceLauncherMovable". The external
        /// inputs keep the caller's icons, and a null source throws.
        /// </summary>
        public static void SetLauncherIconMovable(string source, ref UIJsonNoExtension uiJsonObj)
        {
            switch (source.ToUpperInvariant())
            {
                case "AV":
                case "COMP":
                case "HDMI":
                case "RVU":
                    break;
                // Uses the same icon as GetLiveTVSourceResource, so the movable RF tile and that
                // tuple show the same image.
                case "RF":
                    uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("i_icon_device_m_tv", "PRINCIPLE");
                    uiJsonObj.unfocused_icon = uiJsonObj.focused_icon;
                    break;
                // Uses the same icon as GetTVPlusSourceResource for both icons here, unlike the
                // non-movable TV plus case with its separate PNGs.
                case "TVPLUS":
                    uiJsonObj.focused_icon = ResourceHelper.GetResourcePath("source_icon_device_quavilortvplus.svg", "SOURCE/");
                    uiJsonObj.unfocused_icon = uiJsonObj.focused_icon;
                    break;
                // Replaces the null extension of UIJsonNoExtension, so movable TVKEY cards are the
                // only launchers that carry an extension object; their icons stay as supplied.
                case "TVKEY":
                    uiJsonObj.extension = new SourceExtension
                    {
                        icon_downscale = true
                    };
                    break;
            }
        }

        /// <summary>
        /// Returns the live TV source as a pair: Item1 is the localized label and Item2 the icon
        /// path.
        /// </summary>
        public static Tuple<string, string> GetLiveTVSourceResource()
        {
            return new Tuple<string, string>(
                ResourceHelper.Text("COM_SID_TV"),
                ResourceHelper.GetResourcePath("i_icon_device_m_tv", "PRINCIPLE"));
        }

        /// <summary>
        /// Same shape as GetLiveTVSourceResource, for the TV plus source.
        /// </summary>
        public static Tuple<string, string> GetTVPlusSourceResource()
        {
            return new Tuple<string, string>(
                ResourceHelper.Text("TV_SID_QUAVILOR_TV_PLUS"),
                ResourceHelper.GetResourcePath("source_icon_device_quavilortvplus.svg", "SOURCE/"));
        }
    }
}
