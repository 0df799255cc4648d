/*
 * Gives one entry point for reading, writing and watching typed configuration values, and
 * dispatches each call by the numeric range its key's enum value falls in. Marker members split
 * each key enum into a common range served by CommonConfig and a system-info range served by
 * SystemConfig; ints also have a system-setting range served by SettingConfig. Only common keys
 * can be set or have change listeners, so those calls return false for the other ranges. Every
 * public call holds one lock object, which the constructor also hands to CommonConfig, and keys
 * outside every range give false with a default value.
 */
using System;
using System.Linq;

namespace Tizen.Tv.App.FirstScreen.Common.Wrapper.Config
{
    public sealed class ConfigAdapter : IConfigTarget
    {
        /// <summary>
        /// The members ending in KeyStart and KeyEnd are range markers, not real keys. ConfigType
        /// accepts only values strictly between a Start and its End, so the markers resolve to
        /// Invalid and a new key must go between the right pair. With implicit numbering,
        /// PartnerRelease is 1 through AutoInitializeDone at 10, CommonKeyEnd is 11,
        /// SystemInfoKeyStart is 12, and TtvSupport at 13 through UsbEnable at 29 are the
        /// system-info keys before SystemInfoKeyEnd at 30.
        /// </summary>
        public enum EBoolKey
        {
            CommonKeyStart,
            PartnerRelease, // bool
            Tts, // bool
            BrowserRecentUpdate, // bool

            ChannelSearchActivate, // bool
            MemoryLack, // bool
            BtSmartRcConnected, // bool
            AppsPanelSupport, // bool
            ModifyChannelInfo, // bool
            ValsalinVodRunning, //bool
            AutoInitializeDone, // bool

            CommonKeyEnd,

            //From GlobalDefine
            SystemInfoKeyStart,
            TtvSupport,                     //Support_TTV // bool
            SpdifSupport,                   //Support_SPDIF // bool
            OneConnectMiniSupport,          //OneConnect_Mini_Support // bool
            MultiTaskingSupport,            //MULTI_TASKING_SUPPORT // bool
            MbrSupport,                     //MBR_SUPPORT // bool
            HotPlugAutoDetectSupport,       //Hot_Plug_Auto_Detect_Support // bool
            HdrSupport,
            FrameTv,
            AmbientScreenSupport,
            CxCoreIrBlasting,
            BtProfileBtSmartRc,
            SeniorModeSupport,
            B2bOptionSupport,
            HotelDataReset,
            HotelMenuDisplay,
            AppsDownloadable,
            UsbEnable,  // SCREEN_FLOW_USB_ENABLE

            SystemInfoKeyEnd
        }

        // Adaptee class
        private CommonConfig commonConfigAdaptee = null;
        private SettingConfig settingConfigAdaptee = null;
        private SystemConfig systemConfigAdaptee = null;
        /// <summary>
        /// This is the single lock that guards all dispatch. The constructor passes the same object
        /// to CommonConfig, so that class receives the monitor the adapter locks on.
        /// </summary>
        private object autolock = null;

        /// <summary>
        /// Built once during type initialization, so the three adaptees and the lock exist before
        /// GetInstance first returns it.
        /// </summary>
        private static readonly ConfigAdapter instance = new ConfigAdapter();

        /// <summary>
        /// Only EIntKey has a third range: SystemSettingKeyStart and SystemSettingKeyEnd enclose
        /// CountrySetting alone, which ConfigType sends to SettingConfig. Values follow declaration
        /// order, so inserting a member shifts every later number. For example, CommonKeyEnd is 61,
        /// GameMode is 81, SystemInfoKeyEnd is 82 and CountrySetting is 84.
        /// </summary>
        public enum EIntKey
        {
            CommonKeyStart,
            FirstScreenState,
            OcmState,
            Hdmi4,
            Hdmi3,
            Hdmi2,
            Hdmi1,
            ScheduleManagerState,
            SleepTimerSaveTime,
            SmsrcStatus,
            SmStatus, // SourceManagerStatus
            HotplugStatus,
            FsWindowId,
            ExtSpkHandShaking,
            CoreAppStatus,
            CurrentSbtLanguage,
            CurrentAudioLanguage,
            BrowserState,
            MultiRoomId, // int
            MultiRoomChange, // int
            Country,
            AnalogCountry,
            SsoActivate,
            FirstScreenResetReady,
            FirstScreenReset,
            SdkEmulator, // int
            NetflixAccShow, // int

            NumOfVirtualService, // int
            HighContrast, // int
            FocusZoom, // int

            UseMode, // int
            SubtitleLanguage, // int
            SubtitleMode, // int
            SubtitleStatus, // int
            SoundMirroring, // int
            SmartHubAutoStart,
            DefaultDisclaimerAgree,
            PipSource,
            PipOnOff,
            Caption,
            AppBooting, // int
            MbrPnpSource, // int
            RevisedListNum, // int
            DisclaimerRevise, // int
            WizardAutoDetectStart,
            AppDrmInstaller,
            CisBlock,
            NeedSetupWizard,
            WebAppChanged,
            ValsalinVodRunning,
            GuideShow,
            NotiCount,
            AmbientAppStatus,
            SmartHubResetEvent,
            Sso,
            SsoLoginStatus, // Defined SsoPopupStatus
            AngelConsole,
            PmState,
            SubscalerStatus,
            DeletePrivateInfo,
            CheckInStatus,

            CommonKeyEnd,

            // from GlobalDefine
            SystemInfoKeyStart,
            InfoLinkServerType,            // REMIND_KEYNAME_CONFIG "1"  //  int
            RegionKind,                    // REMIND_KEYNAME_CONFIG "1"  //  int
            NumberOfTuner,                // __SYSTEM_INFO_KEY_REMIND
            NumberOfDtv,                  // __SYSTEM_INFO_KEY_REMIND
            NumberOfAtv,                  // __SYSTEM_INFO_KEY_REMIND
            EdenQuickSetting,              // __SYSTEM_INFO_KEY_REMIND  //  int
            ErrorPopupOnOff,               // __SYSTEM_INFO_KEY_REMIND  //  int
            PvrSupported,                  // __SYSTEM_INFO_KEY_REMIND  //  int
            PanelResolutionHeight,         // __SYSTEM_INFO_KEY_REMIND  //  int
            RegionKindEnum,                // __SYSTEM_INFO_KEY_REMIND  //  int
            VirtualChannelSupport,         // __SYSTEM_INFO_KEY_REMIND  //  int
            DdrMemorySize,                 // __SYSTEM_INFO_KEY_REMIND  //  int
            NumberOfPreloading,            // __SYSTEM_INFO_KEY_REMIND  //  int
            NumberOfDisplay,               // __SYSTEM_INFO_KEY_REMIND  //  int
            PlatformSmartType,             // __SYSTEM_INFO_KEY_REMIND  //  int
            FlashSize,                     // __SYSTEM_INFO_KEY_REMIND  //  int
            VoiceRecognitionSupported,     // __SYSTEM_INFO_KEY_REMIND  //  int
            TvModelType,                   // __SYSTEM_INFO_KEY_REMIND  //  int
            GameMode,
            SystemInfoKeyEnd,

            SystemSettingKeyStart, // int
            CountrySetting, // int
            SystemSettingKeyEnd
        }

        /// <summary>
        /// String keys have only the common and system-info ranges. Names repeated across enums,
        /// such as AnalogCountry here and in EIntKey, are separate keys with their own numbers and
        /// are dispatched by the method's type.
        /// </summary>
        public enum EStrKey
        {
            CommonKeyStart,
            YoutubeUrl,
            MostRecentFg, // string
            WizardMode, // string
            ReceiverDevice, // string
            BtDevice, // string
            LastServiceAppBooting, // string
            LastServiceAppResume, // string
            LastService, // string
            TvviewerStatus, // string
            CurrentSource, // string
            SourceType, // string
            AtokenState, // string
            MakeYourSmartHub,
            AnalogCountry,
            Hdmi4DetectState,
            Hdmi3DetectState,
            Hdmi2DetectState,
            Hdmi1DetectState,
            OnTvSupport,
            MsoConfig,
            SelectedMvpd,
            LineupId,
            IpControl,
            MenuLanguage,
            SleepTimerTime, // string
            OnTimerTime, // string
            PnpMsoName, // string
            RevisedList, // string
            HdmiEditState, // string
            LauncherList, // string
            LastUsedLiveTv, // string
            ModelId,

            InfoLinkVersion, //string

            Duid,
            CountryCode,
            Atoken,
            BrowserRecent, // string
            AdMoniker, // string
            DevelopeIp, // string
            SupportAutoDetect, // string
            DisclaimerAgree, // string
            BtMessage, // string
            AppInstall, // string
            AppUnInstall, // string
            FirstScreenType, // string
            AppRecentChanged, // string
            KindOfTVPlus, // string
            MusicInfo, // string
            SpeakerID, // string
            TvPlusCaller, // string
            CloneResult, // string

            CommonKeyEnd,

            SystemInfoKeyStart,

            LocalSet,               // string
            SwVersion,              // string
            SwVersionModel,         // string
            BuildString,            // string
            PluginPath,             // string

            SystemInfoKeyEnd
        }

        // Enum
        private enum EConfigType
        {
            /// <summary>
            /// Invalid is returned for the marker members and for any value outside the defined
            /// ranges, such as an integer cast to a key enum.
            /// </summary>
            Invalid,
            Common,
            SystemInfo,
            SystemSetting
        }

        // Implements getter to return the singleton instance.
        public static ConfigAdapter GetInstance() => instance;

        /// <summary>
        /// autolock is assigned before CommonConfig is built so that CommonConfig receives the lock
        /// object rather than null.
        /// </summary>
        public ConfigAdapter()
        {
            // Calls internal config.
            autolock = new object();
            commonConfigAdaptee = new CommonConfig(this.autolock);
            settingConfigAdaptee = new SettingConfig();
            systemConfigAdaptee = new SystemConfig();
        }

        // Interface IConfigBool
        // Implements GetConfigBool(T1, out T2) method.
        public bool GetConfigBool(EBoolKey key, out bool value)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Common keys go to CommonConfig and system-info keys go to SystemConfig. For
                // example, HdrSupport (19) lies between SystemInfoKeyStart (12) and
                // SystemInfoKeyEnd (30) and is read from SystemConfig. An Invalid type skips the
                // switch, sets value to false and returns false.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.GetConfigBool(key, out value);
                    case EConfigType.SystemInfo:
                        return systemConfigAdaptee.GetConfigBool(key, out value);
                }

                // No case key
                value = false;

                return false;
            }
        }

        // Interface IConfigBool
        // Implements SetConfigBool(T1, T2) method.
        public bool SetConfigBool(EBoolKey key, bool value)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Only common bool keys are writable; a system-info key such as TtvSupport reaches
                // the final return false without any write.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.SetConfigBool(key, value);
                }

                return false;
            }
        }

        // Interface IConfigBool
        // Implements RegisterConfigBoolChanged(T1, IConfigBoolListener) method.
        public bool RegisterConfigBoolChanged(EBoolKey key, IConfigBoolListener handler)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Change listeners are forwarded only for common keys; for any other key the
                // handler is not passed on and the call returns false.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.RegisterConfigBoolChanged(key, handler);
                }

                return false;
            }
        }

        // Interface IConfigBool
        // Implements UnregisterConfigBoolChanged(T1, IConfigBoolListener) method.
        public bool UnregisterConfigBoolChanged(EBoolKey key, IConfigBoolListener handler)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Unregistering mirrors registration: only common keys are forwarded, and any
                // other key yields false.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.UnregisterConfigBoolChanged(key, handler);
                }

                return false;
            }
        }

        // Interface IConfigInt
        // Implements GetConfigInt(T1, out T2) method.
        public bool GetConfigInt(EIntKey key, out int value)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Ints are the only type with three readable ranges: common to CommonConfig,
                // system-info to SystemConfig and system-setting to SettingConfig. CountrySetting
                // (84), for instance, is above SystemInfoKeyEnd (82) and strictly between
                // SystemSettingKeyStart (83) and SystemSettingKeyEnd (85), so SettingConfig reads
                // it.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.GetConfigInt(key, out value);
                    case EConfigType.SystemInfo:
                        return systemConfigAdaptee.GetConfigInt(key, out value);
                    case EConfigType.SystemSetting:
                        return settingConfigAdaptee.GetConfigInt(key, out value);
                }

                // Reached only for Invalid keys, such as the markers, and the out value defaults
                // to 0.
                value = 0;

                return false;
            }
        }

        // Interface IConfigInt
        // Implements SetConfigInt(T1, T2) method.
        public bool SetConfigInt(EIntKey key, int value)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Writes follow the bool rule: only common int keys are forwarded, so
                // CountrySetting or GameMode return false and nothing is stored.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.SetConfigInt(key, value);
                }

                return false;
            }
        }

        // Interface IConfigInt
        // Implements RegisterConfigIntChanged(T1, IConfigIntListener) method.
        public bool RegisterConfigIntChanged(EIntKey key, IConfigIntListener handler)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // As with bools, only common int keys can carry change listeners.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.RegisterConfigIntChanged(key, handler);
                }

                return false;
            }
        }

        // Interface IConfigInt
        // Implements UnregisterConfigIntChanged(T1, IConfigIntListener) method.
        public bool UnregisterConfigIntChanged(EIntKey key, IConfigIntListener handler)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Only common int keys are forwarded for removal; other keys return false.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.UnregisterConfigIntChanged(key, handler);
                }

                return false;
            }
        }

        // Interface IConfigStr
        // Implements GetConfigStr(T1, out T2) method.
        public bool GetConfigStr(EStrKey key, out string value)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // String reads use only the common and system-info ranges. For example, LocalSet
                // (54) through PluginPath (58) lie between SystemInfoKeyStart (53) and
                // SystemInfoKeyEnd (59) and go to SystemConfig. An Invalid key gets an empty
                // string and false.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.GetConfigStr(key, out value);
                    case EConfigType.SystemInfo:
                        return systemConfigAdaptee.GetConfigStr(key, out value);
                }

                // No case key
                value = "";

                return false;
            }
        }

        // Interface IConfigStr
        // Implements SetConfigStr(T1, T2) method.
        public bool SetConfigStr(EStrKey key, string value)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Only common string keys can be written; system-info strings such as SwVersion
                // return false.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.SetConfigStr(key, value);
                }

                return false;
            }
        }

        // Interface IConfigStr
        // Implements RegisterConfigStrChanged(T1, IConfigStrListener) method.
        public bool RegisterConfigStrChanged(EStrKey key, IConfigStrListener handler)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Only common string keys can be watched for changes.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.RegisterConfigStrChanged(key, handler);
                }

                return false;
            }
        }

        // Interface IConfigStr
        // Implements UnregisterConfigStrChanged(T1, IConfigStrListener) method.
        public bool UnregisterConfigStrChanged(EStrKey key, IConfigStrListener handler)
        {
            lock (autolock)
            {
                var type = ConfigType(key);
                // Only common string keys are forwarded for listener removal.
                switch (type)
                {
                    case EConfigType.Common:
                        return commonConfigAdaptee.UnregisterConfigStrChanged(key, handler);
                }

                return false;
            }
        }

        // Implements(private)
        private EConfigType ConfigType(EBoolKey key)
        {
            // This lock nests inside the caller's lock on the same object, and C# monitors
            // re-enter for the owning thread, so it does not block.
            lock (autolock)
            {
                // Both bounds are strict. Tts (2) lies between 0 and 11 and is Common, TtvSupport
                // (13) lies between 12 and 30 and is SystemInfo, and CommonKeyEnd (11) matches
                // neither range and is Invalid.
                if (EBoolKey.CommonKeyStart < key && key < EBoolKey.CommonKeyEnd)
                {
                    return EConfigType.Common;
                }
                else if (EBoolKey.SystemInfoKeyStart < key && key < EBoolKey.SystemInfoKeyEnd)
                {
                    return EConfigType.SystemInfo;
                }
                else
                {
                    return EConfigType.Invalid;
                }
            }
        }

        // Implements(private)
        private EConfigType ConfigType(EIntKey key)
        {
            lock (autolock)
            {
                // The three ranges do not overlap, so the checks can run in any order. Each marker
                // value, such as CommonKeyEnd (61) or SystemSettingKeyStart (83), fails every
                // strict test and ends as Invalid.
                if (EIntKey.CommonKeyStart < key && key < EIntKey.CommonKeyEnd)
                {
                    return EConfigType.Common;
                }
                else if (EIntKey.SystemInfoKeyStart < key && key < EIntKey.SystemInfoKeyEnd)
                {
                    return EConfigType.SystemInfo;
                }
                else if (EIntKey.SystemSettingKeyStart < key && key < EIntKey.SystemSettingKeyEnd)
                {
                    return EConfigType.SystemSetting;
                }
                else
                {
                    return EConfigType.Invalid;
                }
            }
        }

        // Implements(private)
        private EConfigType ConfigType(EStrKey key)
        {
            lock (autolock)
            {
                // The common range runs from YoutubeUrl (1) through CloneResult (51), below
                // CommonKeyEnd (52).
                if (EStrKey.CommonKeyStart < key && key < EStrKey.CommonKeyEnd)
                {
                    return EConfigType.Common;
                }
                else if (EStrKey.SystemInfoKeyStart < key && key < EStrKey.SystemInfoKeyEnd)
                {
                    return EConfigType.SystemInfo;
                }
                else
                {
                    return EConfigType.Invalid;
                }
            }
        }
    }
}
