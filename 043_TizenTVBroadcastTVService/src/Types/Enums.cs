namespace Tizen.TV.Broadcast.TVService.Types
{
    // The values below are the ones the TV service daemon uses on the wire; where a caller knows a
    // value under more than one name, the other names stand for the same value.

    /// <summary>The viewing profile (screen, sound or channel control) a controller works for.</summary>
    public enum Profile
    {
        Main = 0,
        MAIN = Main,
        Primary = Main,
        CHANNEL_CTRL = 1,
        Air = 2,
        SoundSharing = 3,
    }

    /// <summary>
    /// An input source. The numbers are the ones the home screen's source manager uses for its own
    /// SourceType, which casts one into the other.
    /// </summary>
    public enum Source
    {
        Undefined = -1,
        Invalid = Undefined,
        NONE = Undefined,
        TV = 0,
        HDMI = 12,
        HDMI1 = 13,
        HDMI_1 = HDMI1,
        HDMI2 = 14,
        HDMI3 = 15,
        HDMI4 = 16,
        HDMI5 = 38,
        HDMI6 = 39,
        HdmiUsb = 41,
        HdmiUsb2 = 42,
        HdmiUsb3 = 43,
        HdmiUsb4 = 44,
    }

    /// <summary>The state of the current source.</summary>
    public enum SourceState
    {
        None = 0,
    }

    /// <summary>The status of a source, as CheckSourceStatus reports it.</summary>
    public enum SourceStatus
    {
    }

    /// <summary>Which of the picture-by-picture focuses is meant.</summary>
    public enum FocusType
    {
    }

    /// <summary>How a mute is applied.</summary>
    public enum MuteMode
    {
    }

    /// <summary>The resolution of the current video.</summary>
    public enum Resolution
    {
        NoSignal = 0,
    }

    /// <summary>The broadcaster (operator) of a TV mode.</summary>
    public enum BroadCaster
    {
        Unknown = 0,
    }

    /// <summary>The antenna input a TV mode tunes from; None is a cable box without an antenna input.</summary>
    public enum AntennaMode
    {
        None = 0,
        Air = 1,
        AntennaAir = Air,
        ANTENNA_TYPE_AIR = Air,
        Cable = 2,
        ANTENNA_TYPE_CABLE = Cable,
        Satellite = 3,
        ANTENNA_TYPE_SAT = Satellite,
    }

    /// <summary>The broadcast standard or satellite operator of a TV mode.</summary>
    public enum ServiceMode
    {
        UNKNOWN = -1,
        ATSC = 0,
        DTV,
        Tv,
        AllTv,
        OnScreen,
        ASVC,
        SERVICE_MODE_ALT_BOX_FR,
        SERVICE_MODE_AMOS,
        SERVICE_MODE_ARGENTINA,
        SERVICE_MODE_ARIB_DVBS,
        SERVICE_MODE_ASTRA,
        SERVICE_MODE_CANALDIGITAAL,
        SERVICE_MODE_CDIGITALMODE,
        SERVICE_MODE_CNS,
        SERVICE_MODE_CNS_QUAVILORTV,
        SERVICE_MODE_CYFROWY_POLSAT,
        SERVICE_MODE_DIGITURK,
        SERVICE_MODE_DIGI_TV,
        SERVICE_MODE_DIRECTV,
        SERVICE_MODE_DISH,
        SERVICE_MODE_DSMART,
        SERVICE_MODE_DVBS,
        SERVICE_MODE_DVBS2,
        SERVICE_MODE_DVBSS,
        SERVICE_MODE_EUTELSAT,
        SERVICE_MODE_EXTERNALQUAVILOR,
        SERVICE_MODE_FOCUS_SAT,
        SERVICE_MODE_FRANSAT,
        SERVICE_MODE_FREESAT,
        SERVICE_MODE_HD_PLUS,
        SERVICE_MODE_HISPASAT,
        SERVICE_MODE_HOTBIRD,
        SERVICE_MODE_MATV,
        SERVICE_MODE_MEXICO,
        SERVICE_MODE_MOVISTAR,
        SERVICE_MODE_NC_PLUS,
        SERVICE_MODE_NILESAT,
        SERVICE_MODE_NTVPLUS,
        SERVICE_MODE_OI_OLAN,
        SERVICE_MODE_ONECABLE,
        SERVICE_MODE_ORANGE,
        SERVICE_MODE_RCT,
        SERVICE_MODE_SKYITALIA,
        SERVICE_MODE_SKYLINK,
        SERVICE_MODE_SKY_DEUTSCHLAND,
        SERVICE_MODE_SKY_MEXICO,
        SERVICE_MODE_SKY_UK,
        SERVICE_MODE_TELEKOM,
        SERVICE_MODE_TELELIBERTY_DIRECTV,
        SERVICE_MODE_TNTSAT,
        SERVICE_MODE_TRICOLOR,
        SERVICE_MODE_TT,
        SERVICE_MODE_TURKEY,
        SERVICE_MODE_TV_VLAANDEREN,
        SERVICE_MODE_UPC_DIRECT,
    }

    /// <summary>
    /// The type of a service. In a criteria the type is column 1: 1 and 3 are analog air and cable, 2
    /// the digital TV services of the tuner (air or cable, as their antenna says; the first screen counts
    /// them as its RF source), 4 clear QAM cable, 7 satellite and 9 the internet (TV Plus) services.
    /// </summary>
    public enum ChannelType
    {
        INVALID = -1,
        NtscAir = 1,
        Air = NtscAir,
        DvbAir = 2,
        AtscTv = DvbAir,
        ChannelTypeDigitalAir = DvbAir,
        NtscCable = 3,
        Cable0 = NtscCable,
        DvbCable = 4,
        CableClearQamTv = DvbCable,
        ChannelTypeDigitalCable = DvbCable,
        NtscSat = 5,
        AtscRadio = 6,
        ChannelTypeDigitalSatellite = 7,
        DvbC2Tv = 8,
        IpChannel = 9,
        TVPlus = IpChannel,
        CHANNEL_TYPE_TVPLUS = IpChannel,
        DvbT2Tv = IpChannel,
        ManualTVPlus = IpChannel,
        DvbTTv = 11,
        Tuner = DvbAir,
        Data = 13,
        NUM_OF_TYPES = 14,
    }

    /// <summary>Which list of services a navigation call reads.</summary>
    public enum ServiceListType
    {
        Displayable = 0,
    }

    /// <summary>
    /// The picture size (aspect) of the video. The setting screen's own numbering (16:9 = 0,
    /// custom = 2, 4:3 = 3) is cast into it.
    /// </summary>
    public enum PictureSizeType
    {
        P16x9 = 0,
        PICTURE_SIZE_NUM_CONTENTS = 4,
    }

    /// <summary>The kind of caption data the current service carries.</summary>
    public enum CaptionDataMode
    {
        Invalid = -1,
    }

    /// <summary>The coding of an audio track.</summary>
    public enum AudioEncodeType
    {
        Mpeg,
        Ac3,
        Ac3Plus,
        Ac3pMaa,
        PcmS16Le,
        Ac3P51,
        AacP51,
        Dts,
        DtsLbr,
        DtsHdHr,
        DtsHdMa,
        DtsMonoM6,
        DtsP51,
        DtsExDtsEs,
        DtsHdMaT2,
        DtsM8,
        DtsXP2,
        Flac,
        Aac,
        AacP,
        AacMainLevel,
        AacLcLevel,
        Dra,
        Ac4,
        MpegH,
        Opus,
        Vorbis,
        Unsupported,
    }

    /// <summary>The result of the video, current source and reference-count calls: 1 is success, as
    /// the callers of GetCurrentSourceInfo read it.</summary>
    public enum ErrorCode
    {
        None = 1,
        SYSTEM_ERROR = -1,
    }

    /// <summary>The result of the audio and data calls.</summary>
    public static class TVSRpcResult
    {
        public const int TVS_SUCCESS = 0;
        public const int TVS_API_ERROR = -1;
    }

    /// <summary>
    /// A signal of the TV service. The numbers are the signal (message) ids the daemon sends;
    /// a subscriber is told of the ones it subscribed.
    /// </summary>
    public enum SignalType
    {
        SDDynamicUpdate = 18,
        SDDThemeUpdate = 21,
        BroadcastServiceDisableSignal = 59,
        SDDSupportedServicesUpdate = 65,
        PFDatabaseUpdate = 66,
        BroadcastSatBlindScanEvent = 74,
        EmergenceyAlertUpdate = 82,
        LocalAlertUpdate = 108,
        BroadcastSatBlindScanMaxMinEvent = 157,
        SiDynamicUpdate = 185,
        ChSearchSyncDBCompleted = 2819,
        ChListUpdate = 2820,
        SIGNAL_SOURCE_INFO_UPDATED = 3001,
        SIGNAL_LAUNCH_AV = 3002,
        SIG_TV_MODE_CHANGED = 3003,
        SIG_MAP_SEL_SERVICE_END = 3004,
        SIG_SI_NO_AUDIO_START = 3005,
        PICTURE_SIZE_CHANGED = 3006,
        ResolutionChanged = 3007,
        PictureStandardSet = 3008,
        USER_SETTING_CHANGED = 3009,
        CACHED_PROGRAM_CHANGED = 3010,
        PROGRAM_TIME_INFO_CHANGED = 3011,
        SBTListUpdated = 3012,
        NotifyAvailableWindowChangedAll = 3013,
        AVOC_AVAILABILITY = 3014,
        EmptyServiceNotificationDismissRequest = 3015,
    }
}
