using Tizen.Internals.Errors;
using Tizen.TV.System.Manager;

namespace Tizen.TV.System.Manager
{

    /// <summary>
    /// Defines all power states
    /// </summary>
    public enum PowerState
    {
        /// <summary>
        /// Normal Power State
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Picture Off State
        /// </summary>
        PictureOff = 1,
        /// <summary>
        /// Standby State
        /// </summary>
        Standby = 2,
        /// <summary>
        /// Off State
        /// </summary>
        Off = 3,
        /// <summary>
        /// Suspend To Ram State
        /// </summary>
        SuspendStandby = 4,
        /// <summary> No state known yet </summary>
        PMINFO_POWER_STATE_NONE = -1,
        /// <summary> Other names of Normal </summary>
        NORMAL = Normal,
        Active = Normal,
        PMINFO_POWER_STATE_NORMAL = Normal,
        /// <summary> Other names of PictureOff </summary>
        LOW = PictureOff,
        Screenoff = PictureOff,
        S1 = PictureOff,
        /// <summary> Other names of Standby </summary>
        Sleep = Standby,
        PMINFO_POWER_STATE_STANDBY = Standby
    }

    /// <summary>
    /// Defines PowerStateChangedInfo structure for  <see cref="PowerStateChangedEventArgs"/>
    /// </summary>
    public struct PowerStateChangedInfo
    {
        /// <summary> state value of next Power </summary>
        public int nextState;

        /// <summary> Off type value of current Power </summary>
        public int offType;

        /// <summary> state value of previous Power </summary>
        public int prevState;

        /// <summary> state value of current Power </summary>
        public int curState;

        /// <summary> Ambient mode value of previous Power </summary>
        public int prevAmbientMode;

        /// <summary> Ambient mode value of current Power </summary>
        public int curAmbientMode;
    }


    /// <summary>
    /// Power wakeup reasons of host device
    /// </summary>
    public enum PowerWakeupReason
    {
        /// <summary> Master wake up </summary>
        Master = 0,
        /// <summary> Remote controller wake up </summary>
        RemoteController,
        /// <summary> On timer wake up </summary>
        OnTimer,
        /// <summary> On factory mode </summary>
        FactoryMode,
        /// <summary> On password reset wake up </summary>
        PasswordReset,
        /// <summary> On upgrade wake up </summary>
        OnUpgrade,
        /// <summary> numeric key 0 wake up </summary>
        Key0,
        /// <summary> numeric key 1 wake up </summary>
        Key1,
        /// <summary> numeric key 2 wake up </summary>
        Key2,
        /// <summary> numeric key 3 wake up </summary>
        Key3,
        /// <summary> numeric key 4 wake up </summary>
        Key4,
        /// <summary> numeric key 5 wake up </summary>
        Key5,
        /// <summary> numeric key 6 wake up </summary>
        Key6,
        /// <summary> numeric key 7 wake up </summary>
        Key7,
        /// <summary> numeric key 8 wake up </summary>
        Key8,
        /// <summary> numeric key 9 wake up </summary>
        Keu9,
        /// <summary> key source tv wake up </summary>
        KeySourceTV,
        /// <summary> key source pc wake up </summary>
        KeySourcePC,
        /// <summary> record timer wake up </summary>
        RecordTimer = 20,
        /// <summary> hotel channel list update wake up </summary>
        HotelChannelListUpdate,
        /// <summary> DPMS power off wake up </summary>
        DPMSPowerOff,
        /// <summary> gemstar download wake up </summary>
        GemstarDownload,
        /// <summary> DPMS power next source on wake up </summary>
        DPMSPowerNextSourceOn = 25,
        /// <summary> adjust time wake up </summary>
        AdjustTime,
        /// <summary> CommonDataDownload wake up </summary>
        CommonDataDownload = 28,
        /// <summary> mdc source wake up </summary>
        MDCSource,
        /// <summary> standby timer wake up </summary>
        StandbyTimer,
        /// <summary> panel power key wake up </summary>
        PanelPowerKey = 32,
        /// <summary> BackgroundEPG wake up </summary>
        BackgroundEPG,
        /// <summary> power wake up to fav mode </summary>
        PowerWakeupFactoryViewMode,
        /// <summary> reboot for remote access </summary>
        RebootForRemoteAccess,
        /// <summary> SmartGuideDownload wake up </summary>
        SmartGuideDownload,
        /// <summary> oneconnect device but the relevant external server is not connected </summary>
        OneConnectNotConnected,
        /// <summary> companion standby wake up </summary>
        CompanionStandby,
        /// <summary> pre power on wake up </summary>
        PrePowerOn,
        /// <summary> morning brief wake up </summary>
        MorningBrief,
        /// <summary> mobile power on bt </summary>
        MobilePowerOnBT,
        /// <summary> wake up reserved </summary>
        WakeUpReserved,
        /// <summary> youtube wake up </summary>
        Youtube,
        /// <summary> web casting mode wake up </summary>
        WebCasting,
        /// <summary> Wowlan RF KeepAlive pulse #4 </summary>
        WowlanPulse4,
        /// <summary> Wowlan RF KeepAlive pulse #5 </summary>
        WowlanPulse5,
        /// <summary> Wowlan RF KeepAlive pulse #6 </summary>
        WowlanPulse6,
        /// <summary> Wowlan RF KeepAlive pulse #7 </summary>
        WowlanPulse7,
        /// <summary> Wowlan RF KeepAlive pulse #8 </summary>
        WowlanPulse8,
        /// <summary> reboot in standby mode wake up </summary>
        StandbyReboot,
        /// <summary> detection of motion (user) wake up </summary>
        MotionSensor,
        /// <summary> master standby boot wake up </summary>
        MasterStandbyBoot,
        /// <summary> IOT keep alive wake up </summary>
        IOTKeepAlive,
        /// <summary> Zigbee wake up </summary>
        Zigbee,
        /// <summary> EPhyAP </summary>
        EPhyAnypacket,
        /// <summary> EPhyMP </summary>
        EPhyMagicPacket,
        /// <summary> LFD Network Standby </summary>
        LFDNetworkStandby,
        /// <summary> LFD DST Update </summary>
        LFDDSTUpdate,
        /// <summary> LFD set on timer </summary>
        LFDSetOnTimer,
        /// <summary> power on source setting for signage </summary>
        LFDPowerOnSource,
        /// <summary> Signage LLDP Mode </summary>
        LFDLLDPMode,
        /// <summary> EWBSMode </summary>
        EWBSMode,
        /// <summary> The HDCP-capable HDMI port wakeup from the standby mode for the hotel mode. </summary>
        InputSourceHDMI,
        /// <summary> hotel standby timer wake up </summary>
        HotelStandbyTimer,
        /// <summary> hotel wol wake up </summary>
        HotelWOL,
        /// <summary> virtual standby mode wake up </summary>
        HotelVirtualStandby,
        /// <summary> motion detect wake up </summary>
        MotionDetect,
        /// <summary> The remote control wake up </summary>
        SmartController,
        /// <summary> AV Key Play Wakeup </summary>
        AVKeyPlay,
        /// <summary> AV Key Open Wakeup </summary>
        AVKeyOpen,
        /// <summary> AV Key Cold Start Wakeup </summary>
        AVKeyColdStart,
        /// <summary> Enter InActive Mode </summary>
        InactiveMode,
        /// <summary> EWMode Wakeup </summary>
        EWMode,
        /// <summary> periodic keep alive timer wake up </summary>
        PeriodicKeepAliveTimer,
        /// <summary> LFD Set WOL </summary>
        LFDSetWOL,
        /// <summary> temperature plus key wake up </summary>
        KeyTemperatureUp,
        /// <summary> temperature minus key wake up </summary>
        KeyTemperatureDown,
        /// <summary> room control key wake up </summary>
        KeyRoomControl,
        /// <summary> room light on key wake up </summary>
        KeyLightOn,
        /// <summary> room light off key wake up </summary>
        KeyLightOff,
        /// <summary> do not disturb key wake up </summary>
        KeyDoNotDisturb,
        /// <summary> make up room key wake up </summary>
        KeyMakeUpRoom,
        /// <summary> netflix key wake up </summary>
        KeyNetflix,
        /// <summary> proximity wake up </summary>
        ProximitySensor,
        /// <summary> HALL-SW wake up </summary>
        HallSWSensor,
        /// <summary> pen see key wake up </summary>
        KeyPenSeeButton,
        /// <summary> brightness key wake up </summary>
        BrightnessSensor,
        /// <summary> flash reset wake up </summary>
        FlashReset,
        /// <summary> BT ambient key wake up </summary>
        KeyBTAmbient,
        /// <summary> BTBLEScan wake up </summary>
        BTBLEScan,
        /// <summary> HDMI-CEC </summary>
        HdmiCec,
        /// <summary> CI+ on timer </summary>
        CIOnTimer,
        /// <summary> Voice wake up </summary>
        Voice,
        /// <summary> BT Screen On </summary>
        BTScreenon,
        /// <summary> BT Screen Off </summary>
        BTScreenoff,
        /// <summary> WIFI Screen On </summary>
        WIFIScreenon,
        /// <summary> WIFI Screen Off </summary>
        WIFIScreenoff,
        /// <summary> SERDES error </summary>
        SerdesError,
        /// <summary> always-fresh wake up </summary>
        AlwaysFresh,
        /// <summary> Ambient Ready wake up </summary>
        AmbientReady,
        /// <summary> Voice LPM mode wake up </summary>
        VoiceLpm,
        /// <summary> DPMS background power off wake up </summary>
        DPMSBackgroundPowerOff,
        /// <summary> IOT Power On </summary>
        IOTPowerOn,
        /// <summary> OS Upgrade mode wake up </summary>
        OSUpgrade,
        /// <summary> TAP (Tag &amp; AV Play) wake up </summary>
        TAPView,
        /// <summary> Outdoor Mode </summary>
        OutdoorMode,
        /// <summary> Always-on Voice wake up </summary>
        AlwaysOnVoice,
        /// <summary> DPMS power up one time wakeup </summary>
        Dpms,
        /// <summary>
        /// TAPViewScreenon and AirPlay carry no explicit values, so each takes the previous member
        /// plus one, counting from Dpms. Inserting or removing any implicit member above this point
        /// shifts every later number, including the weekly restart and protocol reasons. Those
        /// numbers must stay equal to the native wakeup codes, so new members belong only at the
        /// end or with an explicit value. Several runs in this enum restart from an explicit value
        /// (RecordTimer = 20, DPMSPowerNextSourceOn = 25, CommonDataDownload = 28, PanelPowerKey =
        /// 32), which leaves gaps such as 18, 19, 24, 27 and 31 with no member. A native code that
        /// falls in a gap still casts to this enum, but it matches no named member.
        /// </summary>
        TAPViewScreenon,
        /// <summary>
        /// AirPlay has no summary, and its value is one more than TAPViewScreenon. A native value
        /// that is not defined here still casts to this enum without error, so callers should not
        /// assume every value has a name.
        /// </summary>
        AirPlay,
        /// <summary> weekly restart wakeup </summary>
        WeeklyRestart,
        /// <summary> wekly restart wakeup bg </summary>
        WeeklyRestartBg,

        /// <summary> protocol:MDC wake up from power saving mode </summary>
        ProtocolMdc,
        /// <summary> protocol:SNMP wake up from power saving mode </summary>
        ProtocolSnmp,
        /// <summary> protocol:Crestron wake up from power saving mode </summary>
        ProtocolCrestron,
        /// <summary> protocol:Ikusi wake up from power saving mode </summary>
        ProtocolIkusi,
        /// <summary> protocol:Server wake up from power saving mode </summary>
        ProtocolServer,
        /// <summary> LCD wake up </summary>
        Lcd,
        /// <summary> Other names of Voice, RemoteController and PanelPowerKey </summary>
        VOICE = Voice,
        RcuKey = RemoteController,
        PowerKey = PanelPowerKey
    }

    /// <summary>
    /// The sub wakeup state of host device.
    /// </summary>
    public enum PowerWakeupState
    {
        /// <summary> Normal wake up </summary>
        Normal,
        /// <summary> Wake up from internal state : PictureOff </summary>
        PictureOFF,
        /// <summary> Wake up from internal state : BackgroundStandby </summary>
        BackgroundStandby
    };
}
