using Tizen.TV.System.Config;
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Maps enum keys to fixed feature-configuration names and reads them through system_info. It
    /// is read-only: there are no setters or listeners here, and every lookup reports a miss by
    /// returning false.
    /// </summary>
    internal sealed class FMSConfig
    {
        Dictionary<FSConfigAdapter.BoolKey, string> fmsBoolKey = null;
        Dictionary<FSConfigAdapter.IntKey, string> fmsIntKey = null;
        Dictionary<FSConfigAdapter.StrKey, string> fmsStrKey = null;
        Dictionary<FSConfigAdapter.IntKey, FSConfigAdapter.BoolKey> convertIntToBoolKey = null;

        /// <summary>
        /// The four maps are filled in the constructor and never changed afterwards. Each
        /// InitializeXxx method returns early if its map already exists, so a repeated call leaves
        /// the map as it is.
        /// </summary>
        public FMSConfig()
        {
            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
            // This runs last, and every BoolKey it targets must also have an entry in fmsBoolKey.
            // Otherwise the converted read in GetConfigInt fails with false.
            InitializeConvertIntToBoolKey();
        }

        public bool IsFMSKey(FSConfigAdapter.BoolKey key)
        {
            return fmsBoolKey.ContainsKey(key);
        }

        /// <summary>
        /// An IntKey also counts as a feature key when it is only in convertIntToBoolKey. This is
        /// how IntKey.VoiceRecognitionSupported (2018) and IntKey.PvrSupported (2009) are sent here
        /// instead of to the system-info source.
        /// </summary>
        public bool IsFMSKey(FSConfigAdapter.IntKey key)
        {
            return fmsIntKey.ContainsKey(key) || convertIntToBoolKey.ContainsKey(key);
        }

        public bool IsFMSKey(FSConfigAdapter.StrKey key)
        {
            return fmsStrKey.ContainsKey(key);
        }

        /// <summary>
        /// Returns false and sets value to false when the key has no name in fmsBoolKey. Otherwise
        /// value is whatever system_info reports for the mapped name.
        /// </summary>
        public bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value)
        {
            value = false;
            if (!fmsBoolKey.ContainsKey(key))
            {
                FSLogger.Debug(string.Format("Can't find the fmsBoolKey: {0}", key));
                return false;
            }
            value = system_info.GetCustomBoolean(fmsBoolKey[key]);
            FSLogger.Debug(string.Format("GetConfigBool key: {0} / value: {1}", fmsBoolKey[key], value));
            return true;
        }

        /// <summary>
        /// Returns false with value 0 on a miss. A key in convertIntToBoolKey is read as its mapped
        /// BoolKey and turned into 0 or 1. For example, IntKey.PvrSupported reads
        /// BoolKey.PvrSupported, and a true result gives 1.
        /// </summary>
        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            value = 0;
            //Workaround: convert BoolKey to IntKey
            if (convertIntToBoolKey.ContainsKey(key))
            {
                FSLogger.Debug(string.Format("Find the convertIntToBoolKey: {0}", key));
                bool convertBoolValue = false;
                // The conversion map is checked before fmsIntKey, so a key in both maps is always
                // read as a boolean.
                if (GetConfigBool(convertIntToBoolKey[key], out convertBoolValue))
                {
                    value = convertBoolValue ? 1 : 0;
                    // Indexing fmsBoolKey here cannot miss: GetConfigBool returned true only
                    // because that BoolKey is present in the map.
                    FSLogger.Debug(string.Format("GetConfigInt key: {0}({1}) / value: {2}", key, fmsBoolKey[convertIntToBoolKey[key]], value));
                    return true;
                }
                // A converted key whose BoolKey lookup fails stops here. It does not fall through
                // to fmsIntKey.
                return false;
            }

            if (!fmsIntKey.ContainsKey(key))
            {
                FSLogger.Debug(string.Format("Can't find the fmsIntKey: {0}", key));
                return false;
            }
            value = system_info.GetCustomInt(fmsIntKey[key]);
            FSLogger.Debug(string.Format("GetConfigInt key: {0} / value: {1}", fmsIntKey[key], value));
            return true;
        }

        /// <summary>
        /// Returns false and sets value to an empty string when the key has no mapping.
        /// </summary>
        public bool GetConfigStr(FSConfigAdapter.StrKey key, out string value)
        {
            value = "";
            if (!fmsStrKey.ContainsKey(key))
            {
                FSLogger.Debug(string.Format("Can't find the fmsStrKey: {0}", key));
                return false;
            }
            value = system_info.GetCustomString(fmsStrKey[key]);
            FSLogger.Debug("GetConfigStr key: " + fmsStrKey[key] + " / value: " + value);
            return true;
        }

        /// <summary>
        /// Each BoolKey added here is routed to this class by FSConfigAdapter, even when its value
        /// lies in the system-info range (2001 to 5000). Adding a key here moves its reads away
        /// from SystemConfig.
        /// </summary>
        private void InitializeBoolKey()
        {
            if (fmsBoolKey != null) return;
            fmsBoolKey = new Dictionary<FSConfigAdapter.BoolKey, string>();
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.VoiceRecognitionSupported, "com.quavilor/featureconf/voice.voice_recognition_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.PvrSupported, "com.quavilor/featureconf/pvr.pvr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AutoMotionPlusSupport, "com.quavilor/featureconf/product.motion_plus_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.ColorSpaceSupport, "com.quavilor/featureconf/color_space_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.MultiTaskingSupport, "com.quavilor/featureconf/multitasking_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.MbrSupport, "com.quavilor/featureconf/mbr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.OneConnectMiniSupport, "com.quavilor/featureconf/one_connect_mini_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.BtProfileBtSmartRc, "com.quavilor/featureconf/bt_profile_bt_smart_control");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.HotPlugAutoDetectSupport, "com.quavilor/featureconf/hot_plug_auto_detect_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.SpdifSupport, "com.quavilor/featureconf/spdif_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.CxCoreIrBlasting, "com.quavilor/featureconf/cx_core_ir_blasting");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.FrameTv, "com.quavilor/featureconf/frame_tv");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.HdrSupport, "com.quavilor/featureconf/hdr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AmbientScreenSupport, "com.quavilor/featureconf/ambient_screen_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.TheWallSupport, "com.quavilor/featureconf/the_wall_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.CxCoreIrOneRemote, "com.quavilor/featureconf/cx_core_ir_one_remote");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AnimationSupport, "com.quavilor/featureconf/uifw.support_animation");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.B2bOptionSupport, "com.quavilor/featureconf/product.b2b_option_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.IR_REMOTE_CONTROL, "com.quavilor/featureconf/ir_remote_control");
        }

        /// <summary>
        /// Holds IntKeys whose values come from a boolean feature setting. Each entry must point to
        /// a BoolKey that is present in fmsBoolKey.
        /// </summary>
        private void InitializeConvertIntToBoolKey()
        {
            if (convertIntToBoolKey != null) return;
            convertIntToBoolKey = new Dictionary<FSConfigAdapter.IntKey, FSConfigAdapter.BoolKey>();
            convertIntToBoolKey.Add(FSConfigAdapter.IntKey.VoiceRecognitionSupported, FSConfigAdapter.BoolKey.VoiceRecognitionSupported);
            convertIntToBoolKey.Add(FSConfigAdapter.IntKey.PvrSupported, FSConfigAdapter.BoolKey.PvrSupported);
        }

        /// <summary>
        /// TizenYear, EdenQuickSetting, PanelResolutionHeight and the other keys listed here lie in
        /// the IntKey system-info range. Listing them here sends their reads to this class instead
        /// of SystemConfig.
        /// </summary>
        private void InitializeIntKey()
        {
            if (fmsIntKey != null) return;
            fmsIntKey = new Dictionary<FSConfigAdapter.IntKey, string>();
            fmsIntKey.Add(FSConfigAdapter.IntKey.PanelResolutionHeight, "com.quavilor/featureconf/panel_resolution_height");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TizenYear, "com.quavilor/featureconf/product.tv_year");
            fmsIntKey.Add(FSConfigAdapter.IntKey.DdrMemorySize, "com.quavilor/featureconf/ddr_memory_size");
            fmsIntKey.Add(FSConfigAdapter.IntKey.NumberOfPreloading, "com.quavilor/featureconf/num_of_preloading");
            fmsIntKey.Add(FSConfigAdapter.IntKey.EdenQuickSetting, "com.quavilor/featureconf/eden_quick_setting");
            fmsIntKey.Add(FSConfigAdapter.IntKey.MrtHpLine, "com.quavilor/featureconf/product.mrt_hp_line");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TvModelType, "com.quavilor/featureconf/tv_model_type");
            fmsIntKey.Add(FSConfigAdapter.IntKey.PerfMode, "com.quavilor/featureconf/bootservice.perf_mode");
            fmsIntKey.Add(FSConfigAdapter.IntKey.FlashSize, "com.quavilor/featureconf/flash_size");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TheWallVersion, "com.quavilor/featureconf/the_wall_version");
            fmsIntKey.Add(FSConfigAdapter.IntKey.BroadcastStandard, "com.quavilor/featureconf/broadcast_standard");
        }

        /// <summary>
        /// Manufacturer and ThemeType sit in the StrKey system-info range and are moved here by
        /// this map. ChipSet (4002) already falls in the StrKey feature range.
        /// </summary>
        private void InitializeStrKey()
        {
            if (fmsStrKey != null) return;
            fmsStrKey = new Dictionary<FSConfigAdapter.StrKey, string>();
            fmsStrKey.Add(FSConfigAdapter.StrKey.Manufacturer, "com.quavilor/featureconf/product.manufacturer");
            fmsStrKey.Add(FSConfigAdapter.StrKey.ThemeType, "com.quavilor/featureconf/uifw.theme_type");
            fmsStrKey.Add(FSConfigAdapter.StrKey.ChipSet, "com.quavilor/featureconf/product.chipset");
        }
    }

    /// <summary>
    /// Sends each typed config request to one of four sources, chosen from the numeric range of the
    /// key. Only the common source supports writes and change listeners. For every other source,
    /// Set, Register and Unregister return false.
    /// </summary>
    public sealed class FSConfigAdapter : IConfigTarget
    {
        /// <summary>
        /// Created once when the type is initialised and returned by GetInstance.
        /// </summary>
        private static readonly FSConfigAdapter instance = new FSConfigAdapter();

        private CommonConfig commonConfigAdaptee = null;
        private SettingConfig settingConfigAdaptee = null;
        private SystemConfig systemConfigAdaptee = null;
        private FMSConfig fmsConfigAdaptee = null;

        /// <summary>
        /// The ranges are open intervals bounded by the *Start and *End markers. A marker value, or
        /// a value between two ranges, resolves to ConfigType.Invalid, so every operation on it
        /// returns false.
        /// </summary>
        public enum BoolKey
        {
            CommonKeyStart = 0,
            PartnerRelease = 1,                   /** If partner release key/cert is use. 0: false, 1:true */
            Tts = 2,                              /** TTS enable. 0:false, 1:true */
            BrowserRecentUpdate = 3,              /** Browser recent list updated state */
            ChannelSearchActivate = 4,            /** Channel Search activate 0:false , 1:true */
            MemoryLack = 5,                       /** Memory lack indicator, 0:false, 1:true */
            BtSmartRcConnected = 6,               /** bt smart remote is connected or not. 0:not connected */
            AppsPanelSupport = 7,                 /** Indication for Apps Panel support */
            ModifyChannelInfo = 8,                /** Indication for Modifying channel information. 0:ready, 1: modifying state*/
            ValsalinVodRunning = 9,                /** Indication for Valsalin running. It should be no restored when TV restarts, as device is not resuming after sleep*/
            AITechEnable = 10,                    /* Indicate AI Technology: Main Supported, DLP, NQv, Dynamic Crystal Color are enabled or disabled */
            ChannelLock = 11,                      /* Indication for Channel Lock */
            RatingLock = 12,                      /** Indication for Rating Lock : visible -1, input block -2 and no block 0 */
            AutoInitializeDone = 1001,            /** Apply CP default settings done */
            HotelFactoryMode = 1002,              /** If factory mode key is blocking or not. 0:not blocked, 1:blocked */
            KEY_AVAILABLE_PINCODE_RESTRICT = 13,        /** Vconf db/menu/system/available_pincode_restrict */
            PVR_DESTROYED = 14,                         /** Vconf memory/pvr/destroyed */
            SET_TLITE_SYS_INITIALTUNING_COMPLETED = 15, /** Vconf db/tlite/sys/initial_tuning_completed */
            CommonKeyEnd = 2000,                  /* Do NOT use - For key range block */

            /// <summary>
            /// System Key Info
            /// </summary>
            SystemInfoKeyStart = 2001,           /* Do NOT use - For key range block */
            SpdifSupport = 2003,                 /** Check if cp is S/PDIF */
            OneConnectMiniSupport = 2004,        /** One connect mini therefore using DP Monitor output is generating black screen therefore control DP M.Out by this. 0: in case not change DP Mout, 1: in case change DP to M.out. */
            MultiTaskingSupport = 2005,          /** multi-tasking support */
            MbrSupport = 2006,                   /** Max Brightness Setup */
            HotPlugAutoDetectSupport = 2007,
            HdrSupport = 2008,                   /** flag to HDR */
            FrameTv = 2009,
            AmbientScreenSupport = 2010,         /** flag to Ambient Screen support */
            CxCoreIrBlasting = 2011,             /** flag to Core IR Blasting support */
            BtProfileBtSmartRc = 2012,           /** bt profile class for bt smart remote control */
            TheWallSupport = 2014,               /** The Wall Support */
            AutoMotionPlusSupport = 2015,        /** Auto motion plus support */
            CxCoreIrOneRemote = 2016,            /** flag to Core IR One remote */
            ColorSpaceSupport = 2017,            /** flag for color space support */
            AnimationSupport = 2018,             /** Animation support */
            /// <summary>
            /// Values from 3001 to 4004 still fall inside the system-info range, which ends at
            /// 5000.
            /// </summary>
            B2bOptionSupport = 3001,             /** Enable factory setup of B2B Functionality */
            HotelDataReset = 3002,               /** B2B Factory Reset */
            HotelMenuDisplay = 3003,             /** Hide/Show Picture Apps **/
            AppsDownloadable = 3004,             /** Indicate whether need to block downloaded application if 0 */
            UsbEnable = 3005,                    /** Indicate to run USB Enable Operation  when first boot */
            HotelAmbientEditable = 3006,         /** Indicate to editable mode in theMenu Ambient for hospitality */
            HotelClockTimerType = 4001,          /** Hotel Date and Time Setting */
            HotelGenreTVOnOff = 4002,            /** Hotel Broadcast Genre Display **/
            HotelSecurityModeHdmiEnable = 4003,  /** Powerbutton/IR/Remote control/Ethernet/ UISource to Block Hospitality TV On/Off other than FKey or IR */
            HotelPictureMenuLock = 4004,        /** Disable access to Picture category in setting menu **/
            SystemInfoKeyEnd = 5000,             /* Do NOT use - For key range block */

            /// <summary>
            /// FMS Key Info
            /// </summary>
            FMSKeyStart = 5001,                     /* Do NOT use - For key range block */
            VoiceRecognitionSupported = 5002,       /** Support of Voice Recognition */
            PvrSupported = 5003,                    /** Support of recording a program */
            IR_REMOTE_CONTROL = 5004,                   /** Feature com.quavilor/featureconf/ir_remote_control */
            FMSKeyEnd = 8000,                       /* Do NOT use - For key range block */

            /// <summary>
            /// The names the callers use for the keys above: each is the same key, stored once.
            /// </summary>
            ATT_EUR_HEADER = PartnerRelease,
            IS_RUNNING_FOR_CP = PartnerRelease,
            BlockChannelLockStatus = ChannelLock,
            BlockProgramStatus = RatingLock,
            CONFIG_BOOL_SUPPORT_OPTICAL = SpdifSupport,
            CobaTTSOn = Tts,
            CobaTTsOn = Tts,
            TTS = Tts,
            TTS_ON = Tts,
            TtsOn = Tts,
            FS_KEY_SYSTEM_MBR_SUPPORT_MODE_BOOL = MbrSupport,
            IS_AMBIENT_TV_SUPPORT = AmbientScreenSupport,
            IS_FRAMETV = FrameTv,
            KEY_AUTO_MOTION_MODE_SUPPORT = AutoMotionPlusSupport,
            KEY_VALSALIN_ISRUNNING = ValsalinVodRunning,
            MPS_IR_BLASTERING_SUPPORT_SETTING = CxCoreIrBlasting,
            SUPPORT_IRBLASTING_CORE = CxCoreIrBlasting,
            MPS_IR_ONE_REMOTE_SUPPORT_SETTING = CxCoreIrOneRemote,
            SUPPORT_ONE_REMOTE_CONTROL = CxCoreIrOneRemote,
            SETTING_COLOR_SPACE_SUPPORT = ColorSpaceSupport,
            SUPPORT_HDMI_AUTO_DETECT = HotPlugAutoDetectSupport,
            TW_BLE_REMOTE_CONTROL = BtProfileBtSmartRc,
        }

        /// <summary>
        /// The IntKey bounds differ from BoolKey: system info ends at 4000, system settings hold
        /// only 4002, and values from 4003 to 5001 are invalid.
        /// </summary>
        public enum IntKey
        {
            CommonKeyStart = 0,
            FirstScreenState = 1,                                      /** First screen status */
            OcmState = 2,                                              /** One connect mini communication state */
            Hdmi4 = 3,                                                 /** Not Used. Instead, use Tizen ExternalInput service */
            Hdmi3 = 4,                                                 /** Not Used. Instead, use Tizen ExternalInput service */
            Hdmi2 = 5,                                                 /** Not Used. Instead, use Tizen ExternalInput service */
            Hdmi1 = 6,                                                 /** Not Used. Instead, use Tizen ExternalInput service */
            ScheduleManagerState = 7,                                  /** schedulemanger condition */
            SleepTimerSaveTime = 8,                                    /** sleep timer work */
            SmsrcStatus = 9,                                           /** Current Smart Share status. 1 : on, 0 : off */
            SmStatus = 10,                                             /** Smart Manager recovery info. normal, recover */
            HotplugStatus = 11,
            FsWindowId = 12,                                           /** Fullscreen window id */
            ExtSpkHandShaking = 13,                                    /** to control external spkaer */
            CoreAppStatus = 14,                                        /** Status of Core App, 1: Core App is booting, Other: Core App is not booting */
            CurrentSbtLanguage = 15,                                   /** Not support in Tizen product */
            CurrentAudioLanguage = 16,                                 /** Current audio language */
            BrowserState = 17,                                         /** Current Browser State. 1: app, 2: in-app service 3: broadcasting */
            MultiRoomId = 18,                                          /** One connect mini mac address */
            MultiRoomChange = 19,                                      /** This value returns the change information (state, volume, capsule mac address) of AudioService. (This value does not exist in database.)  1: state change, 2: volume change , 3: disconnect capsule. 4: client dos not response. */
            Country = 20,                                              /** Country region information according to as per firmware binary i.e. which firmware server you have to use OTN, OTA etc. EU=12 etc. */
            AnalogCountry = 21,                                        /** User selected as analog tuner country infomation to tune analog channel by manual or auto tune */
            SsoActivate = 22,                                          /* Indication for SSO activation. 0: SSO pop-up activation ready 1: SSO pop-up activated */
            FirstScreenResetReady = 23,                                /** First screen reset ready or not */
            FirstScreenReset = 24,                                     /** First screen reset status */
            SdkEmulator = 25,                                          /** This is SDK Check EMULATOR. 1 : EMULATOR, 0 : TV */
            NetflixAccShow = 26,                                       /** Indication for Netflix show */
            NumOfVirtualService = 27,                                  /** Indicating the number of currently available virtual service */
            HighContrast = 28,                                         /** High Contrast Mode 0:off, 1:on */
            FocusZoom = 29,                                            /** Focus Zoom Mode */
            UseMode = 30,                                              /** Use Mode */
            SubtitleLanguage = 31,                                     /* Store subtitle language */
            SubtitleMode = 32,                                         /* Store subtitle mode */
            SubtitleStatus = 33,                                       /* Subtitle status 0: Dismiss 1: Subtitle showed */
            SoundMirroring = 34,                                       /** Sound Mirroring 0: off, 1: on */
            SmartHubAutoStart = 35,                                    /** Smarthub autostart 0: off, 1: on  */
            DefaultDisclaimerAgree = 36,
            PipSource = 37,
            PipOnOff = 38,
            Caption = 39,
            AppBooting = 40,
            MbrPnpSource = 41,
            RevisedListNum = 42,                                       /** Revised List Number 1: The Present, 2: The Future, 3: The Best of 2018  */
            DisclaimerRevise = 43,                                     /** Disclaimer revised By China Gov 1: default, 2: failed in downloading 3: start downloading, 4:  recieved revised dsclaimer, 5: no TOS dn*/
            WizardAutoDetectStart = 44,
            AppDrmInstaller = 45,
            CisBlock = 46,                                             /** Ozone Commence Blocked or not */
            NeedSetupWizard = 47,                                      /** Current Need of Setup Wizard 1: first boot, 2: one connect mini init setup, 3: don't need */
            WebAppChanged = 48,
            ValsalinVodRunning = 49,                                      /** Indication for Valsalin running. It should be no restored when TV restarts, as device is not resuming after sleep*/
            GuideShow = 50,
            NotiCount = 51,                                            /** Notification Count */
            SmartHubResetEvent = 53,
            Sso = 54,
            SsoLoginStatus = 55,
            AngelConsole = 56,
            PmState = 57,                                              /** Picture Mode State */
            SubscalerStatus = 58,                                      /** Current Subsclaer status. 0: Off, 1: On */
            LastInputKeyCode = 59,                                     /** recently pressed input key code to check key progress */
            GameClassifierEnable = 60,                                 /** Game Classifier status, 1 : Game genre, 0 : not Game genre */
            MMCurrentPictureSize = 61,                                 /* Current Picture size */
            RatingLockDvb = 62,
            SupportAtmos = 63,
            IotThingStatus = 64,                                       /** iotThing Registration and subscription status. 1- iotThing register 2- iotThing subscribe*/
            RotationState = 65,                                        /** Tablet rotate state 0: not rotated 1: horizontally rotated 1: vertically rotated*/
            AodReset = 66,                                             /** Aod Option TV gets reset or not */
            VoiceControlNumber = 67,                                   /** VoiceControl Number */
            Hdmi5 = 68,                                                /** Not Used. Instead, use Tizen ExternalInput service */
            Hdmi6 = 69,                                                /** Not Used. Instead, use Tizen ExternalInput service */
            FirstBootAfterOTM = 70,                                    /** 1st-boot(no-logo) completed or not after OTM */
            AppSyncState = 71,                                         /** End-user app installation progress state */
            DeletePrivateInfo = 1001,                                  /** Indication for PrivateInfo deletion */
            CheckInStatus = 1002,                                      /** Indication for CheckIn procedure */
            AlarmMode = 1003,                                          /** Indication for AlarmMode Indication */
            OntimerManual = 1004,                                      /** Indication for make manual ontimer display */
            OntimerId = 1005,                                          /** Indication for getting ontimer displayed setting value */
            KEY_AGREED_DISCLAIMER = 72,                 /** Vconf db/homedatacontrol/disclaimer_agreed */
            DISCLAIMER_IS_REVISED = 73,                 /** Vconf db/homedatacontrol/disclaimer_is_revised */
            SETUP_STATE_DS = 74,                        /** Vconf db/setup/state_ds */
            AUDIO_CENTER_SPK = 75,                      /** Vconf db/menu/sound/center_speaker */
            AUDIO_OUT_MODE = 76,                        /** Vconf db/menu/sound/audio_out_mode */
            AVOC_PICTURE_APC_SET = 77,                  /** Vconf db/avoc/picture/apc_set */
            AmbProfile_Mode = 78,                       /** Vconf db/ambient/profile_mode */
            BOOTING_SERVICE_STATE = 79,                 /** Vconf memory/bootservice/state */
            BRIGHTNESS_CONTRAST = 80,                   /** Vconf db/menu/picture/brightness_contrast */
            CONFIG_INT_ALL_PARENTAL_CONTROL = 81,       /** Vconf db/setappl/parental_control */
            CONTAINER_SHOW = 82,                        /** Vconf memory/firstscreen/container_show */
            CONTENT_INFO = 83,                          /** Vconf memory/avoc/content_info */
            CURRENT_INPUT_SOURCE = 84,                  /** Vconf memory/tvs/current_input_source */
            DEBUGPOPUP_COLOR = 85,                      /** Vconf db/coba/debugpopup/color */
            EVENT_TV_SOUND_OUTPUT_MODE_CHANGED = 86,    /** Vconf memory/sound/output_mode_changed */
            MSG_TCON_RESET = 87,                        /** Vconf memory/tcon/reset */
            MultiRoomPushDirect = 88,                   /** Vconf memory/acm/multiroom-push-direct */
            HCAST_DXA_ENABLE = 89,                      /** Vconf db/hybridcast/dxa_enable */
            HDMI_CEC = 90,                              /** Vconf db/menu/system/hdmi_cec */
            IDLE_BOOT = 91,                             /** Vconf memory/boot/idle_boot */
            INPUT_SOURCELIST_SETUP_CURRENT_SOURCE_TYPE = 92, /** Vconf memory/sourcelist/setup_current_source_type */
            IS_3D_COLLOBATION_SUPPORTED = 93,           /** Vconf memory/sound/3d_collaboration_supported */
            IS_BT_SPEAKER_CONNECTING = 94,              /** Vconf memory/bluetooth/bt_speaker_connecting */
            IS_SUPPORT_GO_REMOVE_APP = 95,              /** Vconf db/eden/apps/support_remove_app */
            IS_TVTOMOBILE = 96,                         /** Vconf memory/multiscreen/tv_to_mobile */
            KC_EDENVIEW_VSCMDKEY_NUM = 97,              /** Vconf memory/edenview/vscmdkey_num */
            KEY_AUDIO_LANGUAGE_LIST_INT = 98,           /** Vconf memory/coreapp_service/audio_language_list */
            KEY_DTV_SOUNDMODE = 99,                     /** Vconf db/menu/sound/dtv_soundmode */
            KEY_SIGNAL_INFO_INT = 100,                  /** Vconf memory/tvs/signal_info */
            MENU_FOCUSED_INDEX = 101,                   /** Vconf memory/eden/menu_focused_index */
            MSO_NUM_OF_SERVICE = 102,                   /** Vconf db/mw/mso_number_of_services */
            OOBE_START_FLAG = 103,                      /** Vconf db/wizard/oobe_start_flag */
            OOBE_STATUS = 104,                          /** Vconf db/wizard/oobe_ending_status */
            OSU_TYPE_MIGRATION = 105,                   /** Vconf memory/osu/type_migration */
            ScreenMode = 106,                           /** Vconf db/menu/picture/pip/screen_mode */
            PRIVACY_RESET_COUNTER = 107,                /** Vconf db/smarthub/reset/privacy_counter */
            SETTING_CAPTION_STATUS = 108,               /** Vconf memory/caption/status */
            SI_STANDBY_HOTPLUG_T4 = 109,                /** Vconf memory/sysman/standby_hotplug_t4 */
            SMARTHUB_RESET_COUNT = 110,                 /** Vconf db/smarthub/reset/count */
            SOURCE_SETTING_FIRST_EXECUTION = 111,       /** Vconf db/eden/source/setting_first_execution */
            SYS_CURRENT_DTV_CAPABILITY = 112,           /** Vconf memory/tvs/current_dtv_capability */
            SYS_STANDALONE_MODE = 113,                  /** Vconf db/system/standalone_mode */
            SettingMenuLanguage = 114,                  /** Vconf db/menu/system/menu_language_index */
            TOAST_MESSAGE = 115,                        /** Vconf memory/sound/toast_message */
            USAGE_PICTURE_MODE_ECO_SETTING = 116,       /** Vconf db/menu/picture/eco_setting */
            USAGE_SCREEN_OFF = 117,                     /** Vconf memory/picture/screen_off */
            VCONF_KEY_TV_ON_OFF_FLAG = 118,             /** Vconf memory/sysman/tv_on_off_flag */
            WiredStatus = 119,                          /** Vconf memory/network/wired_status */
            CommonKeyEnd = 2000,                                       /* Do NOT use. For key range block */

            /// <summary>
            /// System Key Info
            /// </summary>
            SystemInfoKeyStart = 2001,                                  /* Do NOT use. For key range block */
            InfoLinkServerType = 2002,                                 /** InfoLink country type 0: TEST_AP_SERVER  1: LIVE_AP_SERVER 2:TEST_US_SERVER 3:LIVE_US_SERVER 4: LIVE_EU_SERVER */
            RegionKind = 2003,                                         /** 0 : United States, 1 : Netharland, 2 : Korea, 3: Brazil, 4 : UK, 5 : France, 6 : UAE, 7 : Thailand */
            NumberOfTuner = 2004,                                      /** Number of Tuner */
            NumberOfDtv = 2005,                                        /** Number of Dtv */
            NumberOfAtv = 2006,                                        /** Number of ATV */
            EdenQuickSetting = 2007,                                   /** Eden Setting Quick Menu */
            ErrorPopupOnOff = 2008,                                    /** Indication for error popup : 0 : popup off 1: popup on */
            /// <summary>
            /// This key is listed in the conversion map, so it is read from BoolKey.PvrSupported as
            /// 0 or 1 rather than from SystemConfig.
            /// </summary>
            PvrSupported = 2009,                                       /** BootService Pvr Support */
            PanelResolutionHeight = 2010,                              /** Get the value of panel resolution height from FMS */
            RegionKindEnum = 2011,                                     /** Region Kind Enum value (Ex) Western = 2)*/
            VirtualChannelSupport = 2012,                              /** Virtual Channel Support */
            DdrMemorySize = 2013,
            NumberOfPreloading = 2014,                                 /** The number of apps enabled for faster booting by pre-loading and power-off suspend. Up to 32 at the same time*/
            NumberOfDisplay = 2015,                                    /** RTD2991 VX1 Display Lane Number */
            PlatformSmartType = 2016,                                  /** Tizen Smart Platform Type */
            FlashSize = 2017,                                          /** The flash memory to be used */
            /// <summary>
            /// Read through the conversion map as 0 or 1, from BoolKey.VoiceRecognitionSupported.
            /// </summary>
            VoiceRecognitionSupported = 2018,
            TvModelType = 2019,
            GameMode = 2020,                                           /** Game mode value : 1 : Game mode 0: Not game mode */
            DtvType = 2021,                                            /** DVB-T (1), DVB-S (2), DVB-C (4) */
            TizenYear = 2022,                                          /** Ex) tizen year = T-REX 17(2017)*/
            MrtHpLine = 2023,
            PerfMode = 2024,                                           /** smart display temperature setting value */
            NumberOfHdmi = 2025,                                       /** Number of Hdmi port */
            SystemInfoKeyEnd = 4000,                                   /* Do NOT use. For key range block */

            /// <summary>
            /// System Setting Key Info
            /// </summary>
            SystemSettingKeyStart = 4001,                               /* Do NOT use. For key range block */
            CountrySetting = 4002,                                      /* This value returns a Country setting value, the content type of SourceList service.*/
            /// <summary>
            /// Because the range is open, this end marker leaves exactly one valid key, 4002.
            /// </summary>
            SystemSettingKeyEnd = 4003,                                 /* Do NOT use. For key range block */

            /// <summary>
            /// FMS Key Info
            /// </summary>
            FMSKeyStart = 5001,                                         /* Do NOT use. For key range block*/
            TheWallVersion = 5002,
            BroadcastStandard = 5003,                   /** Feature com.quavilor/featureconf/broadcast_standard */
            FMSKeyEnd = 7000,                                           /* Do NOT use. For key range block*/

            /// <summary>
            /// The names the callers use for the keys above: each is the same key, stored once.
            /// </summary>
            AOD_ACCOUNT_LOGIN = SsoLoginStatus,
            SSO_SIGN_IN = SsoLoginStatus,
            ATT_AGREE = KEY_AGREED_DISCLAIMER,
            EDENVIEW_AGREE = KEY_AGREED_DISCLAIMER,
            DISCLAIMER_AGREE = KEY_AGREED_DISCLAIMER,
            DISCLAIMER_ACCEPT_UI_DEFAULT = DefaultDisclaimerAgree,
            DISCLAIMER_REVISED_TYPE = DisclaimerRevise,
            CEC_EXT_SPEAKER_HANDSHAKING = ExtSpkHandShaking,
            EXT_SPEAKER_HANDSHAKING = ExtSpkHandShaking,
            CIS_BLOCK = CisBlock,
            COBA_INT_DTV_COUNTRY_CODE = CountrySetting,
            COUNTRY_SETTING = CountrySetting,
            KEY_COUNTRY_SETTING = CountrySetting,
            KEY_COUNTRY = Country,
            SETUP_COUNTRY = Country,
            MBR_COUNTRY_INT = Country,
            COBA_INT_PVR_SUPPORTED = PvrSupported,
            COBA_INT_SLIVE_CHANNEL_COUNT = NumOfVirtualService,
            VC_NUM_OF_VIRTUAL_SERVICE = NumOfVirtualService,
            VCONFKEY_SETAPPL_PARENTAL_CONTROL_INT = CONFIG_INT_ALL_PARENTAL_CONTROL,
            CONFIG_INT_HP_LINE_OUT = MrtHpLine,
            MrthpLine = MrtHpLine,
            CONFIG_INT_RETAIL_MODE = UseMode,
            STORE_MODE = UseMode,
            IS_COMMERCIAL_USEMODE = UseMode,
            USE_MODE = UseMode,
            CONFIG_KEY_TIZEN_VERSION = TizenYear,
            DALDATRA_GUI_SHOW = CONTAINER_SHOW,
            CobaEnlargeOn = FocusZoom,
            ENLARGE = FocusZoom,
            CobaHighContrastOn = HighContrast,
            HIGHCONTRAST = HighContrast,
            ConfigIntCoreAppStatus = CoreAppStatus,
            KEY_CORE_APP_STATUS_INT = CoreAppStatus,
            ConfigIntCurrentSbtLanguage = CurrentSbtLanguage,
            ConfigIntSettingSubtitleIndex = SubtitleLanguage,
            ConfigIntSettingSubtitleMode = SubtitleMode,
            ConfigIntSettingSubtitleOnOff = SubtitleStatus,
            DESKTOP_RESOLUTION_HEIGHT = PanelResolutionHeight,
            RESTORED_ICON_RESOLUTION = PanelResolutionHeight,
            VIDEO_RESOLUTION = PanelResolutionHeight,
            TM_RESOLUTION = PanelResolutionHeight,
            TumUhdResolution = PanelResolutionHeight,
            DEVICE_TYPE = TvModelType,
            DRM_INSTALLER = AppDrmInstaller,
            EPG_DTV_TYPE_CUR_INT = DtvType,
            EPG_IN_EPG = GuideShow,
            FAST_APP_BOOTING = AppBooting,
            USER_AUTOSTART_APP = SmartHubAutoStart,
            SmartHub_AutoStart = SmartHubAutoStart,
            FIRST_SCREEN_MODE = FirstScreenState,
            FIRST_SCREEN_STATE = FirstScreenState,
            FIRST_SCREEN_STATUS = FirstScreenState,
            FIRST_SCREEN_RESET = FirstScreenReset,
            MSG_FIRST_SCREEN_RESET_READY = FirstScreenResetReady,
            MSG_SMART_HUB_RESET_EVENT = SmartHubResetEvent,
            FSCONFIG_KEY_SPEAKER = MultiRoomChange,
            MultiRoomLinkSpeakerLoading = MultiRoomChange,
            FSCONFIG_PLATFORM_HDMI_NUMS = NumberOfHdmi,
            FS_KEY_SYSTEM_SENSEHDMI1_INT = Hdmi1,
            FS_KEY_SYSTEM_SENSEHDMI2_INT = Hdmi2,
            FS_KEY_SYSTEM_SENSEHDMI3_INT = Hdmi3,
            FS_KEY_SYSTEM_SENSEHDMI4_INT = Hdmi4,
            FS_KEY_SYSTEM_SENSEHDMI5_INT = Hdmi5,
            FS_KEY_SYSTEM_SENSEHDMI6_INT = Hdmi6,
            INT_TV_DDR_MEM_SIZE = DdrMemorySize,
            SysInfoDdrGrade = DdrMemorySize,
            IS_AUTO_DETECTION_WIZARD_SUPPORT = WizardAutoDetectStart,
            IS_EMULATION = SdkEmulator,
            IS_TV_TO_MOBILE = IS_TVTOMOBILE,
            VOICEKEY = KC_EDENVIEW_VSCMDKEY_NUM,
            KEY_AUDIO_LANGUAGE_INDEX_INT = CurrentAudioLanguage,
            KEY_NUM_OF_ATV = NumberOfAtv,
            KEY_NUM_OF_DTV = NumberOfDtv,
            PROPERTY_CHANNEL_NUMOFDTV_INT = NumberOfDtv,
            KEY_REGION_KIND = RegionKind,
            REGION_KIND = RegionKind,
            KEY_SLEEPTIMER_SAVETIME = SleepTimerSaveTime,
            KEY_VALSALIN_ISRUNNING = ValsalinVodRunning,
            NO_NEED_WIZARD = NeedSetupWizard,
            NeedSetupWizardCheck = NeedSetupWizard,
            PICTURE_SIZE = MMCurrentPictureSize,
            PLAYER_PICTURE_SIZE = MMCurrentPictureSize,
            PLAYER_PICTURE_SIZE_TYPE = MMCurrentPictureSize,
            PIP_MAX_NUMBER = NumberOfDisplay,
            PipMode = PipOnOff,
            PRELOADING_COUNT = NumberOfPreloading,
            QUICK_SETTING = EdenQuickSetting,
            ROTATION_STATE = RotationState,
            SA_SYSTEM_MIRROR_IOT_SERVER_STATE = IotThingStatus,
            SETTING_CAPTION_ON_OFF = Caption,
            System_App_Window_Id = FsWindowId,
        }

        /// <summary>
        /// StrKey has no system-setting range. Its feature range starts at 4001, straight after
        /// system info ends at 4000.
        /// </summary>
        public enum StrKey
        {
            CommonKeyStart = 0,
            YoutubeUrl = 1,                                 /** Youtube URL */
            MostRecentFg = 2,                               /** most recent 1st Fg app info. (format: "appID user") empty-string means unknown app */
            WizardMode = 3,                                 /** First Setup Mode. Normal : normal mode, other : demo mode */
            ReceiverDevice = 4,                             /** netcast-remote controller's device ID (eg. dial ID) */
            BtDevice = 5,                                   /** connected BT device MAC address and device name */
            LastServiceAppBooting = 6,                      /** Last Service App Booting Start Time */
            LastServiceAppResume = 7,                       /** Last Service App Resume Time */
            LastService = 8,                                /** Last Service Start Time */
            TvviewerStatus = 9,                             /** Current Tvviewer status. 0: Off, 5: Play, 7: Buffered */
            CurrentSource = 10,                             /** Current Source. */
            SourceType = 11,                                /** Current Source Type */
            AtokenState = 12,
            MakeYourSmartHub = 13,                          /** Enhanced hospitality */
            AnalogCountry = 14,                             /** User selected as analog tuner country infomation to tune analog channel by manual or auto tune */
            Hdmi4DetectState = 15,                          /** Not Used. Instead, use Tizen ExternalInput service */
            Hdmi3DetectState = 16,                          /** Not Used. Instead, use Tizen ExternalInput service */
            Hdmi2DetectState = 17,                          /** Not Used. Instead, use Tizen ExternalInput service */
            Hdmi1DetectState = 18,                          /** Not Used. Instead, use Tizen ExternalInput service */
            OnTvSupport = 19,
            MsoConfig = 20,                                 /** Pay-tv operator configuration */
            SelectedMvpd = 21,
            LineupId = 22,
            IpControl = 23,                                 /** controller connection's network interface and address */
            SmarthubVersion = 24,
            MenuLanguage = 25,
            SleepTimerTime = 26,
            OnTimerTime = 27,
            PnpMsoName = 28,                                /** PnP MSO Name */
            RevisedList = 29,                               /** Information of revised binaries */
            HdmiEditState = 30,
            LauncherList = 31,                              /** Currently VOD LauncherApp version information like WebApp, Native*/
            LastUsedLiveTv = 32,                            /** Last Used LiveTv app info. Default value for lock app recent issue */
            ModelId = 33,                                   /** Model Id **/
            InfoLinkVersion = 34,                           /** Infolink application version */
            Duid = 35,                                      /** Device Unique ID */
            CountryCode = 36,                               /** Device Country Code. */
            Atoken = 37,
            BrowserRecent = 38,                             /** BrowserRecent spt information-app user */
            AdMoniker = 39,                                 /** Alias of the service */
            DevelopeIp = 40,                                /** Change VoiceService URL with IP address, Url destination can be changed by WebIDE */
            SupportAutoDetect = 41,
            DisclaimerAgree = 42,                           /** Status of agreement for smart functions language - None */
            BtMessage = 43,
            AppInstall = 44,
            AppUnInstall = 45,
            FirstScreenType = 46,                           /** Initial screen type */
            AppRecentChanged = 47,                          /** App Launched Recently */
            KindOfTVPlus = 48,                              /** Ch+ TV Type */
            MusicInfo = 49,
            SpeakerID = 50,
            TvPlusCaller = 51,
            FirstScreenStatus = 52,
            WallScreenState = 54,
            WallScreenSwitchMode = 55,
            WallScreenDim = 56,
            TizenApiPath = 57,                              /** This value returns the absolute path of the Tizen API root folder on the filesystem. */
            MMPictureSizeList = 58,                         /* Picture size list to be supported */
            MMPictureSizeControl = 59,                      /* Picture size control value (Shift or Enter) */
            MMPlayerStatus = 60,                            /* MM player status, "playing", "paused", "notRunning" */
            EdenOnSelect = 61,                              /* The action name called by Eden Onselect */
            EdenOnFocus = 62,                               /* The action name called by Eden Onfocus */
            PortlandStatus = 63,                            /** Portland state * OnConnect-OnConnected* OnDisconnect-OnDisconnected* OnCleanUp-OnCleaned* OnCheckOut-OnCheckedOut */
            BrowserDeletedRecentInfo = 64,                  /** Browser deleted recent information - app user */
            IotSigninInfo = 65,                             /** iot login account ID and type */
            AutoConnectMobileList = 66,                     /** Mobile DN List */
            VoiceControlAction = 67,                        /** VoiceControl Action */
            AssistantAppID = 68,                            /** Assistant App ID */
            MultiScreenInfo = 69,                           /** Multiscreen use udn infomations */
            MultiScreenStateInfo = 70,                      /** Present status of multiscreen application contolled on TV/mobile */
            EdenShowStatus = 71,                            /** Show status of Home Launcher (eden) 0: Home Dismissed, 1: Home Launched */
            Hdmi5DetectState = 72,                          /** Not Used. Instead, use Tizen ExternalInput service */
            Hdmi6DetectState = 73,                          /** Not Used. Instead, use Tizen ExternalInput service */
            ServiceProviderInfo = 74,                       /** Service provider information */
            CloneResult = 1001,
            ACCELERATOR_APP = 75,                       /** Vconf db/eden/accelerator_app */
            AOD_CALLBACK_STATUS = 76,                   /** Vconf memory/aod/callback_status */
            BNR_SERVER_URL = 77,                        /** Vconf db/bnr/server_url */
            CHANNELTEMPLATE_MODE_CURRENT_CHANNEL = 78,  /** Vconf memory/channeltemplate/current_channel */
            LIVETV_MODE_CURRENT_CHANNEL = 79,           /** Vconf memory/livetv/current_channel */
            RECENTLY_LIVETV_MODE = 80,                  /** Vconf memory/livetv/recently_mode */
            CHANNEL_CH_UPDATE_INFO = 81,                /** Vconf memory/channel/ch_update_info */
            CLOCK_OPTION = 82,                          /** Vconf db/clock/option */
            MA_TM_MODELCODE = 83,                       /** Vconf db/comss/modelcode */
            COMMON_SETTING_CONFIG_FILE_PATH = 84,       /** Vconf db/coba/common_setting_config_file_path */
            CONFIG_KEY_EXT011_EXTERNALDIR = 85,         /** Vconf db/eden/ext011/external_dir */
            CONNECTED_STB_DEVICE_NAME = 86,             /** Vconf memory/mbr/connected_stb_device_name */
            CSCONFIG_NAME_AUTADAPTIVECAREINFO = 87,     /** Vconf db/mw/autoadaptive_care_info */
            CURRENT_FOCUSED_COMP = 88,                  /** Vconf memory/eden/current_focused_comp */
            DEBUGPOPUP_COLOR_KEY_NAME = 89,             /** Vconf db/coba/debugpopup/key_name */
            DEFAULT_BROWSER_COMPONENT_ID = 90,          /** Vconf db/eden/default_browser_component_id */
            DTV_PLAYING_CHANNEL = 91,                   /** Vconf memory/tv-viewer/playing_channel */
            EDENVIEW_START_TRIGGER_EVENT = 92,          /** Vconf db/edenview/start_trigger_event */
            EDEN_SWITCH_STATUS = 93,                    /** Vconf memory/eden/switch_status */
            FACTORY_MODE = 94,                          /** Vconf memory/factory/mode */
            FALLBACK_LANGUAGE = 95,                     /** Vconf db/menu_widget/fallback_language */
            FS_KEY_BRAND_STB_COMMAND_STR = 96,          /** Vconf db/mbr/brand_stb_command */
            FS_KEY_BRAND_STB2_COMMAND_STR = 97,         /** Vconf db/mbr/brand_stb2_command */
            FS_QA_HIDE_BOTTOM_SHADOW_ANIMATION = 98,    /** Vconf db/eden/qa/hide_bottom_shadow_animation */
            HCAST_DXA_SERVER_URL = 99,                  /** Vconf db/hybridcast/dxa_server_url */
            HDMI_ENHANCED_FORMAT = 100,                 /** Vconf db/menu/external/hdmi_enhanced_format */
            SETTING_ALL_MENU_SOURCE_HDMI = 101,         /** Vconf memory/menu/source_hdmi */
            INPUT_SOURCELIST_SETUP_STB_NAME = 102,      /** Vconf memory/sourcelist/setup_stb_name */
            LAST_ORIGINATOR_ID = 103,                   /** Vconf memory/tvs/last_originator_id */
            LAUNCHED_APP = 104,                         /** Vconf memory/eden/launched_app */
            LAUNCHER_UI = 105,                          /** Vconf db/eden/launcher_ui */
            LOADING_UI_INSTALL_COMPLETE = 106,          /** Vconf memory/was/loading_ui_install_complete */
            LastViewType = 107,                         /** Vconf memory/edenview/last_view_type */
            ME_STATUS = 108,                            /** Vconf memory/me/status */
            MULTIVIEW_INFO = 109,                       /** Vconf memory/multiview/info */
            NSP_NOTI_ITEM_QUEUE = 110,                  /** Vconf memory/nsp/noti_item_queue */
            OUID = 111,                                 /** Vconf db/comss/ouid */
            PAN_USR_TVPLUS_INSTALLED_PKG_NAME = 112,    /** Vconf memory/tvplus/installed_pkg_name */
            PAN_USR_TVPLUS_INSTALLED_TPK_NAME = 113,    /** Vconf memory/tvplus/installed_tpk_name */
            WIZARD_COMPLETE_MODE = 114,                 /** Vconf memory/wizard/wizard_complete_mode */
            PREINSTALLED_APPS_LIST = 115,               /** Vconf db/eden/preinstalled_apps_list */
            REGIONAL_MVPD_ID = 116,                     /** Vconf db/mvpd_list/regional_mvpd_id */
            REMOTE_TYPE = 117,                          /** Vconf memory/bluetooth/remote_type */
            REMOTE_VERSION = 118,                       /** Vconf memory/bluetooth/remote_version */
            SETTING_OUTPUT_AVAIL_VOLUME_OPERATION = 119, /** Vconf memory/sound/output_avail_volume_operation */
            SOURCE_CHANGED_BY = 120,                    /** Vconf memory/tvs/source_changed_by */
            SOURCE_SETTING_MODE = 121,                  /** Vconf memory/eden/source/setting_mode */
            STARTUP_MSO_INFO = 122,                     /** Vconf db/mw/startup_mso_info */
            STR_ADDED_WEBAPP_ID = 123,                  /** Vconf memory/was/added_webapp_id */
            STR_APP_LIST_CHANGE = 124,                  /** Vconf memory/was/app_list_change */
            SYS_VISIBLE_CUSTOMIZED_BRANDNAME_FOR_TV_SLASH_STB = 125, /** Vconf memory/sourcelist/customized_brandname */
            TIMESHIFT_PATH = 126,                       /** Vconf db/pvr/timeshift_path */
            TVPLUS_CHANNEL_CHANGER_SHOW = 127,          /** Vconf memory/tvplus/channel_changer_show */
            TVPLUS_INSTALLED_KEYWORD = 128,             /** Vconf memory/tvplus/installed_keyword */
            TVPLUS_UNINSTALLED_KEYWORD = 129,           /** Vconf memory/tvplus/uninstalled_keyword */
            TVPLUS_LIVE_LAST_EXPOSED_EDEN_APP_TYPE = 130, /** Vconf db/tvplus/live_last_exposed_eden_app_type */
            TVPLUS_READY = 131,                         /** Vconf memory/tvplus/ready */
            VCONFKEY_AMBIENTD_CONFIG = 132,             /** Vconf db/ambientd/config */
            XML_STATUS = 133,                           /** Vconf memory/firstscreen/xml_status */
            CommonKeyEnd = 2000,                            /* Do NOT use. For key range block*/

            /// <summary>
            /// System Key Info
            /// </summary>
            SystemInfoKeyStart = 2001,                           /* For key range block*/
            LocalSet = 2002,                                     /** Country code string, e.g. "KR", "US", "GB" .. */
            SwVersion = 2003,                                    /** Software version in TV. */
            SwVersionModel = 2004,                               /** Software version with model name. */
            BuildString = 2005,                                  /** Build String (hex) */
            TizenVersion = 2006,                                 /** WebApis version */
            Manufacturer = 2007,                                 /** Manufacturer */
            ThemeType = 2008,                                    /** UI Theme Type, "blue", "dark-metal" */
            SystemInfoKeyEnd = 4000,                             /* Do NOT use. For key range block*/

            /// <summary>
            /// FMS Key Info
            /// </summary>
            FMSKeyStart = 4001,                                      /* Do NOT use. For key range block */
            ChipSet = 4002,                                          /** ChipSet model name e.g) 8897_HEVC, etc */
            FMSKeyEnd = 6000,                                        /* Do NOT use. For key range block */

            /// <summary>
            /// The names the callers use for the keys above: each is the same key, stored once.
            /// </summary>
            AodState = PortlandStatus,
            AodCurrentStatus = PortlandStatus,
            AODStatus = PortlandStatus,
            VCONFKEY_AOD = PortlandStatus,
            AodLatestStatus = PortlandStatus,
            AOD_CONTENT_LAST_PREVIEW_FOCUS = PortlandStatus,
            DICTIONARY = PortlandStatus,
            APP_INSTALL_CHANGED = AppInstall,
            INSTALLED_APP = AppInstall,
            VALUE_WAS_APP_INSTALL = AppInstall,
            UNINSTALLED_APP = AppUnInstall,
            VALUE_WAS_APP_UNINSTALL = AppUnInstall,
            APP_RECENT = AppRecentChanged,
            VALUE_WAS_APP_RECENT = AppRecentChanged,
            ATOKEN = Atoken,
            ATT_COUNTRY = CountryCode,
            COBA_STR_COUNTRY_CODE = CountryCode,
            COUNTRYCODE = CountryCode,
            COUNTRY_CODE = CountryCode,
            CONFIG_KEY_SALES_COUNTRY_CODE = CountryCode,
            MA_TM_COUNTRYCODE = CountryCode,
            NETWORK_COUNTRY_CODE = CountryCode,
            START_COUNTRY_CODE = CountryCode,
            BtMsgType = BtMessage,
            COBA_SEL_MVPD = SelectedMvpd,
            SELECTED_MVPD_ID = SelectedMvpd,
            TUNER_CONFIG_SELECTED_MVPD = SelectedMvpd,
            TVPLUS_SELECTED_MVPD = SelectedMvpd,
            COMBINED_MODEL_ID_STR = ModelId,
            CONFIG_KEY_MODEL_ID = ModelId,
            MODELID = ModelId,
            MODEL_ID = ModelId,
            ModelID = ModelId,
            SYS_MODELNAME = ModelId,
            MODEL_CODE = MA_TM_MODELCODE,
            CONFIG_KEY_TVPLUS_LAUNCH_PATH = TvPlusCaller,
            CSCONFIG_NAME_MSOCONFIGINFO = MsoConfig,
            CURRENT_SOURCE = CurrentSource,
            CURRENT_SOURCE_INFO = CurrentSource,
            ConnectedBtDevice = BtDevice,
            DISCLAIMER_AGREE = DisclaimerAgree,
            EDEN_SHOW_STATE = EdenShowStatus,
            EDEN_SHOW_STATUS = EdenShowStatus,
            EXTERNAL_SPEAKER_NAME = ReceiverDevice,
            ReceiverName = ReceiverDevice,
            FS_CONFIG_MENU_LANGUAGE = MenuLanguage,
            MENU_LANGUAGE = MenuLanguage,
            KEY_SYSTEM_INFOMATION_CURRENT_LANGUAGE = MenuLanguage,
            SYSTEM_LANGUAGE = MenuLanguage,
            SYSTEM_LANGUAGE_LOCALE = MenuLanguage,
            SYSTEM_TEXT_SUPPORT_LANGUAGE = MenuLanguage,
            ThisDeviceLanguage = MenuLanguage,
            FS_KEY_SYSTEM_SENSEHDMI1_STATE_STR = Hdmi1DetectState,
            FS_KEY_SYSTEM_SENSEHDMI2_STATE_STR = Hdmi2DetectState,
            FS_KEY_SYSTEM_SENSEHDMI3_STATE_STR = Hdmi3DetectState,
            FS_KEY_SYSTEM_SENSEHDMI4_STATE_STR = Hdmi4DetectState,
            FS_KEY_SYSTEM_SENSEHDMI5_STATE_STR = Hdmi5DetectState,
            FS_KEY_SYSTEM_SENSEHDMI6_STATE_STR = Hdmi6DetectState,
            IS_AUTO_SOURCE_DETECT = SupportAutoDetect,
            KC_EDENVIEW_VSCMDKEY_ACTION = VoiceControlAction,
            VOICEKEY = VoiceControlAction,
            KEY_LAUNCHER_LIST = LauncherList,
            KEY_MAKE_YOUR_SMARTHUB = MakeYourSmartHub,
            MYSH = MakeYourSmartHub,
            KEY_SCREENSHARING_INFO = MultiScreenInfo,
            MULTISCREEN_STATUS = MultiScreenStateInfo,
            KEY_SLEEPTIMER_REMAIN_TIME = SleepTimerTime,
            LAST_SERVICE = LastService,
            LAST_SERVICE_APP = LastServiceAppBooting,
            LAST_SERVICE_APP_RESUME = LastServiceAppResume,
            MANUFACTURER = Manufacturer,
            MOST_RECENT_FG_APP_INFO = MostRecentFg,
            PLAYER_PICTURE_SIZE_GET = MMPictureSizeControl,
            PLAYER_SIZE_CONTROLL = MMPictureSizeControl,
            PLAYER_SIZE_CONTROLL_LIST = MMPictureSizeList,
            PNPMODE = WizardMode,
            PNP_MODE = WizardMode,
            WIZARD_MODE = WizardMode,
            VALUE_WAS_WAMP_WIZARD_MODE = WizardMode,
            PROPERTY_TVPLUS_MODEL_STR = KindOfTVPlus,
            SA_COBA_MIRROR_IOT_SIGNIN_INFO = IotSigninInfo,
            SERVICE_PROVIDER_INFO = ServiceProviderInfo,
            SFGW_IP_MBR_CONTROL = IpControl,
            STBG_AUTH = AtokenState,
            TV_SERVICE_TVVIEWER_PLAY_STATUS = TvviewerStatus,
            VOICE_ASSIST_DEFAULT_APPID = AssistantAppID,
            WALL_SCREEN_STATE = WallScreenState,
            Wall_State = WallScreenState,
            YoutubePreviewPrefix = YoutubeUrl,
        }
        /// <summary>
        /// Invalid is the result for any key outside every range, and callers treat it as a failed
        /// operation.
        /// </summary>
        private enum ConfigType
        {
            Invalid = 0,
            Common = 1,
            SystemInfo = 2,
            SystemSetting = 3,
            FMS = 4
        }

        /// <summary>
        /// Values of IntKey.FirstScreenState (FIRST_SCREEN_STATUS).
        /// </summary>
        public enum State
        {
            NOT_READY = 0,
            NOT_FINISHED = 1,
        }

        /// <summary>
        /// Values of IntKey.CisBlock (CIS_BLOCK).
        /// </summary>
        public enum CIS
        {
            BLOCK = 1,
        }

        /// <summary>
        /// Values of IntKey.AppDrmInstaller (DRM_INSTALLER).
        /// </summary>
        public enum DRM
        {
            ENABLE = 1,
        }

        /// <summary>
        /// Values of IntKey.CountrySetting (COBA_INT_DTV_COUNTRY_CODE): the model's country setting.
        /// </summary>
        public enum DigitalCountryCode
        {
            BRA = (int)SystemInfoCountryE.BRAZIL,
        }

        public static FSConfigAdapter GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// CommonConfig receives this adapter as an argument. The feature-config object is built
        /// last, but GetConfigType reads it on every call, so it must exist before any lookup.
        /// </summary>
        public FSConfigAdapter()
        {
            commonConfigAdaptee = new CommonConfig(this);
            settingConfigAdaptee = new SettingConfig();
            systemConfigAdaptee = new SystemConfig();
            fmsConfigAdaptee = new FMSConfig();
        }

        /// <summary>
        /// On failure value is false. BoolKeys have no system-setting source, so they can never
        /// resolve to that type.
        /// </summary>
        public bool GetConfigBool(BoolKey key, out bool value)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.GetConfigBool(key, out value);
                case ConfigType.SystemInfo:
                    return systemConfigAdaptee.GetConfigBool(key, out value);
                case ConfigType.FMS:
                    return fmsConfigAdaptee.GetConfigBool(key, out value);
                // Both Invalid keys and any type that has no reader for bools end here.
                default:
                    value = false;
                    return false;

            }
        }

        /// <summary>
        /// Writes reach only the common source. Feature and system-info keys are read-only through
        /// this adapter and return false.
        /// </summary>
        public bool SetConfigBool(BoolKey key, bool value)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.SetConfigBool(key, value);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Listeners can be attached only to common keys. For other ranges the call returns false
        /// and nothing is registered.
        /// </summary>
        public bool RegisterConfigBoolChanged(BoolKey key, IConfigBoolListener handler)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.RegisterConfigBoolChanged(key, handler);
                default:
                    return false;
            }
        }

        public bool UnregisterConfigBoolChanged(BoolKey key, IConfigBoolListener handler)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.UnregisterConfigBoolChanged(key, handler);
                default:
                    return false;
            }
        }

        /// <summary>
        /// This is the only getter with a system-setting branch, which is used by
        /// IntKey.CountrySetting. On failure value is 0.
        /// </summary>
        public bool GetConfigInt(IntKey key, out int value)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.GetConfigInt(key, out value);
                case ConfigType.SystemInfo:
                    return systemConfigAdaptee.GetConfigInt(key, out value);
                case ConfigType.SystemSetting:
                    return settingConfigAdaptee.GetConfigInt(key, out value);
                case ConfigType.FMS:
                    return fmsConfigAdaptee.GetConfigInt(key, out value);
                default:
                    value = 0;
                    return false;
            }
        }

        /// <summary>
        /// Only common IntKeys can be written. System-info, system-setting and feature keys return
        /// false.
        /// </summary>
        public bool SetConfigInt(IntKey key, int value)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {

                case ConfigType.Common:
                    return commonConfigAdaptee.SetConfigInt(key, value);
                default:
                    return false;

            }
        }

        public bool RegisterConfigIntChanged(IntKey key, IConfigIntListener handler)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.RegisterConfigIntChanged(key, handler);
                default:
                    return false;
            }
        }

        public bool UnregisterConfigIntChanged(IntKey key, IConfigIntListener handler)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.UnregisterConfigIntChanged(key, handler);
                default:
                    return false;
            }
        }

        /// <summary>
        /// On failure value is an empty string.
        /// </summary>
        public bool GetConfigStr(StrKey key, out string value)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.GetConfigStr(key, out value);
                case ConfigType.SystemInfo:
                    return systemConfigAdaptee.GetConfigStr(key, out value);
                case ConfigType.FMS:
                    return fmsConfigAdaptee.GetConfigStr(key, out value);
                default:
                    value = "";
                    return false;
            }
        }

        public bool SetConfigStr(StrKey key, string value)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.SetConfigStr(key, value);
                default:
                    return false;
            }
        }

        public bool RegisterConfigStrChanged(StrKey key, IConfigStrListener handler)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.RegisterConfigStrChanged(key, handler);
                default:
                    return false;
            }
        }


        public bool UnregisterConfigStrChanged(StrKey key, IConfigStrListener handler)
        {
            ConfigType configType = GetConfigType(key);
            switch (configType)
            {
                case ConfigType.Common:
                    return commonConfigAdaptee.UnregisterConfigStrChanged(key, handler);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Keys in the system-info range are first checked against the feature map, so one range
        /// can be served by two sources. For example, SpdifSupport (2003) goes to the feature
        /// source, while HotelDataReset (3002) goes to SystemConfig.
        /// </summary>
        private ConfigType GetConfigType(BoolKey key)
        {
            if (((int)key) > (int)BoolKey.CommonKeyStart && ((int)key) < (int)BoolKey.CommonKeyEnd)
            {
                return ConfigType.Common;
            }
            else if (((int)key) > (int)BoolKey.SystemInfoKeyStart && ((int)key) < (int)BoolKey.SystemInfoKeyEnd)
            {
                // The braces after this if work as an else: the return inside it means control
                // reaches the system-info return only when the key is not in the feature map.
                if (fmsConfigAdaptee.IsFMSKey(key))
                {
                    return ConfigType.FMS;
                }
                {
                    return ConfigType.SystemInfo;
                }
            }
            else if (((int)key) > (int)BoolKey.FMSKeyStart && ((int)key) < (int)BoolKey.FMSKeyEnd)
            {
                return ConfigType.FMS;
            }

            return ConfigType.Invalid;
        }

        /// <summary>
        /// Example routing: TizenYear (2022) and PvrSupported (2009) go to the feature source,
        /// NumberOfTuner (2004) goes to system info, CountrySetting (4002) goes to system settings,
        /// and TheWallVersion (5002) goes to the feature source by range.
        /// </summary>
        private ConfigType GetConfigType(IntKey key)
        {
            if (((int)key) > (int)IntKey.CommonKeyStart && ((int)key) < (int)IntKey.CommonKeyEnd)
            {
                return ConfigType.Common;
            }
            else if (((int)key) > (int)IntKey.SystemInfoKeyStart && ((int)key) < (int)IntKey.SystemInfoKeyEnd)
            {
                // This is also true for keys listed only in the int-to-bool conversion map.
                if (fmsConfigAdaptee.IsFMSKey(key))
                {
                    return ConfigType.FMS;
                }
                {
                    return ConfigType.SystemInfo;
                }
            }
            else if (((int)key) > (int)IntKey.SystemSettingKeyStart && ((int)key) < (int)IntKey.SystemSettingKeyEnd)
            {
                return ConfigType.SystemSetting;
            }
            else if (((int)key) > (int)IntKey.FMSKeyStart && ((int)key) < (int)IntKey.FMSKeyEnd)
            {
                return ConfigType.FMS;
            }
            return ConfigType.Invalid;
        }

        /// <summary>
        /// Example routing: Manufacturer (2007) goes to the feature source through its map entry,
        /// SwVersion (2003) goes to system info, and ChipSet (4002) goes to the feature source by
        /// range.
        /// </summary>
        private ConfigType GetConfigType(StrKey key)
        {
            if (((int)key) > (int)StrKey.CommonKeyStart && ((int)key) < (int)StrKey.CommonKeyEnd)
            {
                return ConfigType.Common;
            }
            else if (((int)key) > (int)StrKey.SystemInfoKeyStart && ((int)key) < (int)StrKey.SystemInfoKeyEnd)
            {
                if (fmsConfigAdaptee.IsFMSKey(key))
                {
                    return ConfigType.FMS;
                }
                {
                    return ConfigType.SystemInfo;
                }
            }
            else if (((int)key) > (int)StrKey.FMSKeyStart && ((int)key) < (int)StrKey.FMSKeyEnd)
            {
                return ConfigType.FMS;
            }
            return ConfigType.Invalid;
        }

        #region Backward compatibility

        /// <summary>
        /// The string-keyed members always go to the common source and skip range routing. They are
        /// the only members here that take a lock, and that lock is on this adapter instance.
        /// </summary>
        public bool GetConfigBool(string key, out bool value)
        {
            lock (this)
            {
                return commonConfigAdaptee.GetConfigBool(key, out value);
            }
        }
        public bool SetConfigBool(string key, bool value)
        {
            lock (this)
            {
                return commonConfigAdaptee.SetConfigBool(key, value);
            }
        }

        public bool RegisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler)
        {
            lock (this)
            {
                return commonConfigAdaptee.RegisterConfigBoolChanged(key, handler);
            }
        }

        public bool UnregisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler)
        {
            lock (this)
            {
                return commonConfigAdaptee.UnregisterConfigBoolChanged(key, handler);
            }
        }

        public bool GetConfigInt(string key, out int value)
        {
            lock (this)
            {
                return commonConfigAdaptee.GetConfigInt(key, out value);
            }
        }

        public bool SetConfigInt(string key, int value)
        {
            lock (this)
            {
                return commonConfigAdaptee.SetConfigInt(key, value);
            }
        }
        public bool RegisterConfigIntChanged(string key, IAdditionalConfigIntListener handler)
        {
            lock (this)
            {
                return commonConfigAdaptee.RegisterConfigIntChanged(key, handler);
            }
        }

        public bool UnregisterConfigIntChanged(string key, IAdditionalConfigIntListener handler)
        {
            lock (this)
            {
                return commonConfigAdaptee.UnregisterConfigIntChanged(key, handler);
            }
        }

        public bool GetConfigStr(string key, out string value)
        {
            lock (this)
            {
                return commonConfigAdaptee.GetConfigStr(key, out value);
            }
        }

        public bool SetConfigStr(string key, string value)
        {
            lock (this)
            {
                return commonConfigAdaptee.SetConfigStr(key, value);
            }

        }

        public bool RegisterConfigStrChanged(string key, IAdditionalConfigStrListener handler)
        {
            lock (this)
            {
                return commonConfigAdaptee.RegisterConfigStrChanged(key, handler);
            }
        }
        public bool UnregisterConfigStrChanged(string key, IAdditionalConfigStrListener handler)
        {
            lock (this)
            {
                return commonConfigAdaptee.UnregisterConfigStrChanged(key, handler);
            }
        }
        #endregion

    }
}
