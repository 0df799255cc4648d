using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// These are bit flags, so several conditions combine; for example BrandLogo | Edited is 0x05.
    /// </summary>
    [Flags]
    public enum SourceCondition
    {
        None = 0x00,
        BrandLogo = 0x01,
        Mbr = 0x02,
        Edited = 0x04,
        UltraHD = 0x08,
        MbrChanged = 0x10,
        HDBT = 0x20,
        USBCAM_RECREATED = 0x40,
    }

    public enum SourceMbrActivityIndex
    {
        /// <summary>
        /// The negative values are markers; only First through Fifth index real activities.
        /// </summary>
        Invalid = -2,   // invalid value setting by user
        Current = -1,   // current activity setting by user
        First = 0,      // 1st activity while toggling(MBR from current to 1st and current to first)
        Second,         // 2nd activity while toggling(MBR from current to 2nd and current to second)
        Third,          // 3rd activity while toggling(MBR from current to 3rd and current to third)
        Fourth,         // 4th activity while toggling(MBR from current to Fourth and current to fourth)
        Fifth,          // 5th activity while toggling(MBR from current to Fifth and current to fifth)
        /// <summary>
        /// Max is 5, the number of real activity slots.
        /// </summary>
        Max,
        /// <summary>
        /// The index the source list gives a tuner (DVB) source: no activity of its own.
        /// </summary>
        Dvb_0 = Current,
    }

    public enum SourceMbrActivityMode
    {
        /// <summary>
        /// None is -1, so STB starts at 0 and Max equals the count of real modes, 8.
        /// </summary>
        None = -1,
        STB,
        BD,
        HTSOut,
        HTSIn,
        STBHTS,
        BDHTS,
        OTT,
        OTTHTS,
        Max
    }

    public enum SourcePowerState
    {
        Unknown = 0,            // Source Power State is "Unknown"
        On = 1,                 // Source Power State is "On"
        Off = 2                 // Source Power State is "Off"
    }

    public enum SourceServiceType
    {
        Unknown = -1,           // Unknown
        TvService = 0,          // Tv Service
        VcService = 1,          // VC Service
        Rvu = 2,                // RVU
        Dlna = 3,               // DLNA 
        Ptp = 4,                // PTP
        Usb = 5,                // USB
        Widi = 6,               // WIDI
        AppSource = 7,          // 3rd Party App source type. ex Netfilx, YouTube and so on
        /// <summary>
        /// Each value must keep its number, since the type is compared by numeric value.
        /// </summary>
        RemoteWorkspace = 8,    ///< Remote Workspace
        UsbCam = 9,             ///< USB CAM
    }

    public enum SourceSettingMethod
    {
        None = 0,               // 'None'. Default value
        Manual = 1,             // 'Manual'. User Selected the First time
        AutoDetection = 2,      // 'AutoDetection'
    }

    //Source type.
    public enum SourceType
    {
        /// <summary>
        /// The numbers are not contiguous; gaps such as 4 to 6 are unused and must not be filled by
        /// renumbering.
        /// </summary>
        Undefined = -1,  //Undefined source type
        NONE = Undefined,

        /// <summary>
        /// An MBR external input: an activity with video source -5 in mode 2.
        /// </summary>
        External = -5,

        TV = 0,          // Digital (ATSC/Clear QAM/External DTV)/Cable (NTSC)/Air TV(PTV)

        AV1 = 1,
        AV2 = 2,
        AV3 = 3,

        COMP1 = 7,
        COMP2 = 8,
        COMP3 = 9,

        HDMI1 = 13,
        HDMI2 = 14,
        HDMI3 = 15,
        HDMI4 = 16,
        /// <summary>
        /// HDMI5 and HDMI6 sit far after HDMI4, so a range check from HDMI1 to HDMI4 will not
        /// include them.
        /// </summary>
        HDMI5 = 38,
        HDMI6 = 39,
        HDMIPBP = 40,

        PLAYBACK = 29,	// Only For USA

        USB = 53,		// USB Mount Event. No Update action to Source List UI

        PTP = 55,		// PTP Mount Event. No Update action to Source List UI
        DLNA = 56,		// DLNA Mount Event. No Update action to Source List UI
        RVU = 57,		// RVU Mount Event. No Update action to Source List UI

        WIDI = 59,		// Wifi Display

        USBCAM = 67,    ///< USB CAM Mount Event

        /// <summary>
        /// This value lies far outside the others, so code that sizes tables by source value cannot
        /// index with it.
        /// </summary>
        Optical = 101,       // Optical (sound) input of an MBR home theater
        TVPLUS = 102,        // TV Plus, shown through the VC service
        ANTENARECABLE = 103, // Antenna or cable through a cable box

        REMOTEWORKSPACE = 100000, // Remote Workspace
    }

    public enum TVSourceType
    {
        NONE = 0,
        RF = 1,
        TVPlus = 2,
    }

    // Variable type as per Smart Hub Source Metadata
    public enum SourceCategory
    {
        Invalid = -1,
        None = 0,
        CABLE_BOX = 1,
        /// <summary>
        /// The values after CABLE_BOX count up from 1, so OTT is 6.
        /// </summary>
        GAME_CONSOLE,
        PC,
        DISC_PLAYER,
        HOME_THEATER,
        OTT,
        GameBar,         // the game bar's own input (the source component dims it as powered off)
    }

    // Variable type as per Bixby connected Index for Inputs
    public enum DeviceType
    {
        Undefined = 0,
        VCR = 1,
        DVD = 2,
        CableSTB = 3,
        SatiSTB = 4,
        PVRSTB = 5,
        AVRCV = 6,
        Game = 7,
        Cam = 8,
        PC = 9,
        DVI = 10,
        DVIPC = 11,
        DVIDevices = 12,
        TV = 13,
        IPTV = 14,
        BluRay = 15,
        HDDVD = 16,
        DigitalMediaAdapter = 17,
        MagicInfo = 18,
        DisplayPort = 19,
        OPS = 20,
        HDBT = 21,
        DT_SOURCEBRIDGEBOX = HDBT,  // an HDBaseT bridge box
        DiscPlayer = 22,
        /// <summary>
        /// The values from STB on start at 50, leaving a gap after DiscPlayer at 22.
        /// </summary>
        STB = 50,
        BDDVR = 51,
        HTS = 52,
        OTT = 53,
        Other = 54,
    }

    public enum CurrentSourceState
    {
        Unknown = -1,               // Current Source State is "Unknown"
        Unselected = 0,             // Current Source State is "Unselected"
        /// <summary>
        /// Selected is 1, following Unselected.
        /// </summary>
        Selected                    // Current Source State is "Selected"
    }

    // Library relocate source_receiver
    public enum ReceiverConnectionState
    {
        Unknown = -1,
        HTS1st = 0,
        Receiver = 1,
        HTS2nd = 2
    }
}
