namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    using Tizen.TV.ContextAware;
    using Tizen.TV.Service.CoBA.Core.Manager;

    /// <summary>
    /// Shared numeric limits for LiveTV items and requests.
    /// </summary>
    public static class Property
    {
        /// <summary>
        /// Number of default channel items for LiveTV
        /// </summary>
        public const int MAX_DEFAULT_CH_ITEMS = 13;

        /// <summary>
        /// Http request timeout value
        /// </summary>
        public const int HTTP_REQUEST_TIMEOUT_MS = 10000;

        /// <summary>
        /// Special major/minor value for play single live channel (minor=65534)
        /// </summary>
        public const int ONE_PART_CHANNEL_MINOR = 65534;
    }

    /// <summary>
    /// These values are string resource IDs, not display text.
    /// </summary>
    public static class PreviewSectionTitle
    {
        public const string TVPlusTitle = "COM_TV_SID_RECOMMENDED";
        public const string OnNowTitle = "COM_TV_SID_ON_NOW";
    }

    /// <summary>
    /// Both base URLs point to a local service on port 4000; a key name such as Menu, Guide or DVR
    /// is appended to the base URL.
    /// </summary>
    public static class HttpSTBConfig
    {
        public const string BASE_URL_DISH = "http://localhost:4000/api/v1/dish/remotekeycommand/";
        public const string BASE_URL_DIRECTV = "http://localhost:4000/api/v1/directv/remotekeycommand/";

        public const string HOME = "Menu";
        public const string EPG = "Guide";
        public const string RECORDING = "DVR";
    }

    /// <summary>
    /// LiveTV CompComponent ID
    /// </summary>
    public static class CompID
    {
        /// <summary>
        /// Class IDs of the layer components, in the form prefix/name.
        /// </summary>
        public const string SETUP_LAYER_CLASS_ID = "s/setup.layer";
        public const string WEBAPP_LAYER_CLASS_ID = "d/webapp.layer";
    }

    /// <summary>
    /// Class IDs of the LiveTV layers and functions that the set-top box cards use.
    /// </summary>
    public static class LiveTVComponents
    {
        public const string ID_LIVETV_FUNC_LAYER_DATA_SERVICE = "s/livetv.func_layer.data_service";
        public const string ID_LIVETV_FUNC_LAYER_MBR = "s/livetv.func_layer.mbr";
        public const string ID_LIVETV_FUNC_LAYER_HTTP = "s/livetv.func_layer.http";
        public const string ID_LIVETV_FUNC_LAYER_RVU = "s/livetv.func_layer.rvu";
        public const string ID_LIVETV_FUNC_MBR = "s/livetv.func.mbr";
        public const string ID_LIVETV_FUNC_HTTP = "s/livetv.func.http";
        public const string ID_LIVETV_FUNC_RVU = "s/livetv.func.rvu";
    }

    /// <summary>
    /// LiveTV Control type by current selected input source
    /// </summary>
    public static class IPControlType
    {
        /// <summary>
        /// "0" means no provider is selected; the other values name the control path used for the
        /// current input.
        /// </summary>
        public const string NO_PROVIDER = "0";
        public const string RF_CONTROL = "RF";
        public const string MBR_CONTROL = "MBR";
        public const string IP_CONTROL = "IP";
    }

    /// <summary>
    /// PreviewDB Key
    /// </summary>
    public static class PDBKey
    {
        /// <summary>
        /// PreviewDB entity key prefix for entity LiveTV channel
        /// </summary>
        public const string PREVIEW_DB_KEY_PREFIX = "livetv_";
        /// <summary>
        /// PreviewDB entity key prefix for entity LiveTV channel of STB source
        /// </summary>
        public const string PREVIEW_DB_KEY_STB_PREFIX = "livetv_mbr_";
        /// <summary>
        /// PreviewDB entity key for entity LiveTV channel of RF
        /// </summary>
        public const string PREVIEW_DB_KEY_RF = "livetv_antenna";
        /// <summary>
        /// PreviewDB entity key for entity LiveTV channel of OP
        /// </summary>
        public const string PREVIEW_DB_KEY_TVKEY = "livetv_tvkey";
        /// <summary>
        /// PreviewDB entity key for entity LiveTV channel of Directv
        /// </summary>
        public const string PREVIEW_DB_KEY_MVPD_DIRECTV = "livetv_directv";
        /// <summary>
        /// PreviewDB entity key for entity LiveTV channel of Dish
        /// </summary>
        public const string PREVIEW_DB_KEY_MVPD_DISH = "livetv_dish";
        /// <summary>
        /// PreviewDB entity key for entity LiveTV channel of Twc
        /// </summary>
        public const string PREVIEW_DB_KEY_MVPD_TWC = "livetv_twc";
        /// <summary>
        /// PreviewDB entity key for entity LiveTV channel of RVU
        /// </summary>
        public const string PREVIEW_DB_KEY_RVU = "livetv_rvu";
        /// <summary>
        /// PreviewDB 'tvplus' key 
        /// </summary>
        public const string PREVIEW_DB_KEY_TVPLUS = "tvplus";
    }

    /// <summary>
    /// Web App ID
    /// </summary>
    public static class WebAppID
    {
        public const string STOREID_FANDANGO = "0000000000000";
    }

    /// <summary>
    /// LiveTV parameter - Tunning continuously.
    /// </summary>
    public enum ParamDefChType
    {
        /// <summary>
        /// Search channels with service type priority; DMO, other TV, all radio.
        /// </summary>
        Default,
        /// <summary>
        /// Search only most watched channels.
        /// </summary>
        MostWatched,
        /// <summary>
        /// Search only recent channels.
        /// </summary>
        Recent,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 99,
    }

    /// <summary>
    /// Control type of LiveTV
    /// </summary>
    public enum FuncService
    {
        /// <summary>
        /// TvApp Service
        /// </summary>
        TvApp,
        /// <summary>
        /// Mbr Service
        /// </summary>
        Mbr,
        /// <summary>
        /// Http Service
        /// </summary>
        Http,
        /// <summary>
        /// Rvu Service
        /// </summary>
        Rvu,
        /// <summary>
        /// BT Remote Service
        /// </summary>
        TvKey,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 99,
    }

    /// <summary>
    /// Channel source of LiveTV
    /// </summary>
    public enum ChannelService
    {
        /// <summary>
        /// LiveTV Channel from Pdb
        /// </summary>
        PdbLiveTV,
        /// <summary>
        /// LiveTV Channel from context aware
        /// </summary>
        ContextAware,
        /// <summary>
        /// TVPlus Channel from Pdb
        /// </summary>
        PdbTVPlus,
        /// <summary>
        /// TVPlus Channel from web app and Pdb
        /// </summary>
        WebAppAndPdbTVPlus,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 99,
    }

    /// <summary>
    /// Control type of LiveTV
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Tunner control
        /// </summary>
        TunnerRequest,
        /// <summary>
        /// MBR control
        /// </summary>
        MbrRequest,
        /// <summary>
        /// Http control
        /// </summary>
        HttpRequest,
        /// <summary>
        /// Rvu control
        /// </summary>
        RvuRequest,
        /// <summary>
        /// BT Remote control
        /// </summary>
        TvKeyRequest,
        /// <summary>
        /// Multiview control
        /// </summary>
        MultiviewRequest,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 99,
    }

    /// <summary>
    /// Source Name
    /// </summary>
    public enum ParamSource
    {
        /// <summary>
        /// RF
        /// </summary>
        RF,
        /// <summary>
        /// TvPlus
        /// </summary>
        TVPlus,
        /// <summary>
        /// Hdmi
        /// </summary>
        HDMI,
        /// <summary>
        /// Rvu
        /// </summary>
        RVU,
        /// <summary>
        /// AV
        /// </summary>
        AV,
        /// <summary>
        /// COMP
        /// </summary>
        COMP,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 99,
    }

    /// <summary>
    /// SLiveChannel
    /// </summary>
    public enum SLiveChannel
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid = -1,
    }

    /// <summary>
    ///  LiveTV function to call and show functional UI.
    /// </summary>
    public enum ParamFunction
    {
        /// <summary>
        /// EPG
        /// </summary>
        EPG,
        /// <summary>
        /// ChannelList
        /// </summary>
        ChannelList,
        /// <summary>
        /// ScheduleMenu
        /// </summary>
        SchedManager,
        /// <summary>
        /// Recording List
        /// </summary>
        Recording,
        /// <summary>
        /// STB Home list
        /// </summary>
        Home,
        /// <summary>
        /// TVPlus ForYou UI
        /// </summary>
        MyTVPlus,
        /// <summary>
        /// DataService
        /// </summary>
        DataServiceList,
        /// <summary>
        /// TVPlusStore
        /// </summary>
        TVPlusStore,
        /// <summary>
        /// Set Power state
        /// </summary>
        Power,
        /// <summary>
        /// Stop
        /// </summary>
        Stop,
        /// <summary>
        /// Record
        /// </summary>
        Record,
        /// <summary>
        /// Info
        /// </summary>
        Info,
        /// <summary>
        /// PreviousChannel
        /// </summary>
        PreviousChannel,
        /// <summary>
        /// Teletext
        /// </summary>
        Teletext,
        /// <summary>
        /// Option
        /// </summary>
        Option,
        /// <summary>
        /// AntennaType
        /// </summary>
        AntennaType,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 99,
    }
}
