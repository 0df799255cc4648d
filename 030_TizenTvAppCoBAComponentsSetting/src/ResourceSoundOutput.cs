/*
 * Produces the strings and JSON preview items shown for sound-output devices. Text maps a TextType
 * to a looked-up or formatted string. SpeakerListData and Data fill a ResourcePreview and
 * serialize it with Json.NET; Data takes its subtitle, flags and device kind from an InputData.
 * For the dual TV-plus-device kinds, Data passes the same ResourcePreview by ref to
 * SetDualOpticalSubtitle and SetDualIcon, which overwrite its subtitle and icons. The only shared
 * state is the cached isSymphonyLite value, filled on the first successful read of the
 * IsSymphonyLite property and reused afterward.
 */
using System;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSoundOutput
    {
        /// <summary>
        /// Directory prefix for the loading icon; Data appends "loading_whites_" to it and adds
        /// nothing further.
        /// </summary>
        private static readonly string LOADING_UI_RES_PATH = "/usr/share/resources/image/component/c_loading/loading_whites/";
        /// <summary>
        /// Cache for IsSymphonyLite. Null means it has not been read yet, or the last read threw.
        /// Once set, nothing in this class clears it.
        /// </summary>
        private static bool? isSymphonyLite = default;

        /// <summary>
        /// Keys for the fixed strings Text returns; several members combine two lookups into one
        /// string.
        /// </summary>
        public enum TextType
        {
            BtDeviceList,
            DisableSurround,
            Disconnect,
            DisconnectContents,
            EditSurround,
            SetupSurround,
            TvSpeaker,
            BtAudioDevices,
            Optical,
            OpticalMixWithDeviceName,
            AudioOut,
            AudioOutOptical,
            GuideToTurnoffSoundMirroring,
            Ok,
            Cancel,
            DisconnectCompelete,
            Failed,
            AutoSetting,
            SetupGuide,
            PushDirectMessage,
            CenterModeOptical,
            CenterModeReceiver,
        }

        /// <summary>
        /// Returns the string for one TextType. Most members are a single
        /// ResourceSettingHelper.Text lookup. BtDeviceList and CenterModeOptical insert a second
        /// lookup into the first through string.Format, SetupSurround inserts a fixed character,
        /// and TvSpeaker and PushDirectMessage go through ResourceMessage.CombineProductText
        /// instead. The formatted cases need the looked-up text to use no placeholder beyond {0},
        /// or string.Format throws a FormatException.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.BtDeviceList:
                    // Traced: the {0} in the text for TV_SID_SPEAKER_MIX_SPEAKER_LIST is replaced
                    // by the text for COM_SID_BLUETOOTH_KR_BLUE. If that text has no {0}, the
                    // Bluetooth text is simply dropped.
                    return string.Format(ResourceSettingHelper.Text("TV_SID_SPEAKER_MIX_SPEAKER_LIST"), ResourceSettingHelper.Text("COM_SID_BLUETOOTH_KR_BLUE"));
                case TextType.DisableSurround:
                    return ResourceSettingHelper.Text("COM_SID_DIABLE_SURROUND");
                case TextType.Disconnect:
                    return ResourceSettingHelper.Text("COM_TV_SID_DISCONNECT");
                case TextType.DisconnectContents:
                    return ResourceSettingHelper.Text("COM_TV_SID_MIX_WANT_DISCONNECT");
                case TextType.EditSurround:
                    return ResourceSettingHelper.Text("TV_SID_EDIT_SURROUDN");
                case TextType.SetupSurround:
                    // The format argument is a single fixed character, placed wherever the
                    // looked-up text has {0}.
                    return string.Format(ResourceSettingHelper.Text("TV_SID_SPEAKER_SURROND_SUTUP"), "\uF00A");
                case TextType.TvSpeaker:
                    return ResourceMessage.CombineProductText("PJT_SID_TV_SPEAKER");
                case TextType.BtAudioDevices:
                    return ResourceSettingHelper.Text("COM_TV_SID_BLUETOOTH_AUDIO_DEVICES_KR_LIST");
                case TextType.Optical:
                    return ResourceSettingHelper.Text("TV_SID_OPTICAL");
                case TextType.OpticalMixWithDeviceName:
                    return ResourceSettingHelper.Text("TV_SID_SOUND_MIX_OPTICAL");
                case TextType.AudioOut:
                    return ResourceSettingHelper.Text("TV_SID_AUDIO_OUT");
                case TextType.AudioOutOptical:
                    return ResourceSettingHelper.Text("TV_SID_AUDIO_OUT_OPTICAL");
                case TextType.GuideToTurnoffSoundMirroring:
                    return ResourceSettingHelper.Text("TV_SID_BULETOOTH_AUDIO_DEVICE_TURN_OFF_SOUND_MIRRORING");
                case TextType.Ok:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                case TextType.Cancel:
                    return ResourceSettingHelper.Text("COM_SID_CANCEL");
                case TextType.DisconnectCompelete:
                    return ResourceSettingHelper.Text("TV_SID_MIX_IS_DISCONNECTED");
                case TextType.Failed:
                    return ResourceSettingHelper.Text("COM_IDWS_MOIP_SKYPE_FAILED");
                case TextType.AutoSetting:
                    return ResourceSettingHelper.Text("SID_AUTO_SETTING");
                case TextType.SetupGuide:
                    return ResourceSettingHelper.Text("COM_SID_SETUP_GUIDE");
                case TextType.PushDirectMessage:
                    return ResourceMessage.CombineProductText("PJT_SID_SOUND_WIRELESS_BANDWIDTH_MSG");
                case TextType.CenterModeOptical:
                    return string.Format(ResourceSettingHelper.Text("TV_SID_MLED_MIX_CAOCT_DEVICE_OPTICAL"), ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"));
                case TextType.CenterModeReceiver:
                    return ResourceSettingHelper.Text("COM_SID_AV_RECEIVER");
                // All 22 members have a case, so only a value cast from outside the enum lands
                // here, and it yields an empty string.
                default:
                    Tizen.TV.Service.CoBA.Common.FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }


        /// <summary>
        /// Caller-filled input for Data. Defaults are no loading icon, title shown and not marked
        /// as current. subtitle starts null, and uiType starts at its first member, Tv, if not set.
        /// </summary>
        public sealed class InputData
        {
            public string subtitle { get; set; }
            public bool flagLoading { get; set; } = false;
            public bool useTitle { get; set; } = true;
            public bool currentSelect { get; set; } = false;
            public UIType uiType { get; set; }
        }

        /// <summary>
        /// Device kinds Data can draw. The four TvDual members and WallCenterModeReceiver also
        /// rewrite the subtitle; the rest only choose icons.
        /// </summary>
        public enum UIType
        {
            Tv,
            BtAudioDevice,
            BtAudioSpeaker,
            OnlyOptical,
            AuidoOutOptical,
            Headphone,
            Receiver,
            Ambient360,
            Radient360,
            Surround,
            SoundBar,
            SurrondSoundBar,
            Speaker,
            VL,
            TvDualReceiver,
            TvDualOnlyOptical,
            TvDualAudioOutOptical,
            TvDualMultiRoom,
            WallCenterModeOptical,
            WallCenterModeReceiver,
        }

        /// <summary>
        /// Builds the entry for the Bluetooth speaker list: no title, the BtDeviceList text as
        /// subtitle, and the same icon pair Data uses for BtAudioSpeaker. Its three animation
        /// settings match those Data sets.
        /// </summary>
        public static string SpeakerListData()
        {
            var data = new ResourcePreview();
            data.extension.animation_support = false;
            data.extension.focused_icon_animation_count = 1;
            data.extension.focused_icon_animation_end_index = 0;

            data.subtitle = Text(TextType.BtDeviceList);
            data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_bluetoothspeaker");
            data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_bluetoothspeaker");

            return JsonConvert.SerializeObject(data);
        }


        /// <summary>
        /// Builds one sound-output entry from inputData, which must not be null, since its
        /// properties are read without a check. The steps run in a fixed order: animation settings,
        /// title and subtitle, loading and check icons, then the per-kind switch. That switch may
        /// read and replace the subtitle set earlier.
        /// </summary>
        public static string Data(InputData inputData)
        {
            var data = new ResourcePreview();
            data.extension.animation_support = false;
            data.extension.focused_icon_animation_count = 1;
            data.extension.focused_icon_animation_end_index = 0;

            // Both branches copy the subtitle; only the title depends on useTitle. With useTitle
            // false, the title is left as ResourcePreview initializes it.
            if (inputData.useTitle == true)
            {
                data.title = ResourceSettingHelper.Text("COM_BDP_SID_SOUND_MODE_TEXT");
                data.subtitle = inputData.subtitle;
            }
            else
            {
                data.subtitle = inputData.subtitle;
            }

            data.extension.flag_loading = inputData.flagLoading;
            data.extension.current_source = inputData.currentSelect;

            // The loading icon is set only when flagLoading is true; otherwise loading_icon keeps
            // whatever ResourcePreview gives it.
            if (data.extension.flag_loading == true)
            {

                data.extension.loading_icon = LOADING_UI_RES_PATH + "loading_whites_";
            }

            // Likewise, the check icon is attached only to the entry marked as the current
            // selection.
            if (data.extension.current_source == true)
            {

                data.extension.check_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_thumbnailinfo_check");
            }
            switch (inputData.uiType)
            {
                case UIType.Tv:
                    // On a projector the TV entry uses the projector icon pair; on any other
                    // device it uses the TV pair.
                    if (Tizen.TV.Service.CoBA.Common.FSSystemProperty.IsProjector == true)
                    {
                        data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_projectortv");
                        data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_projectortv");
                    }
                    else
                    {
                        data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_tv");
                        data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_tv");
                    }
                    break;
                case UIType.BtAudioDevice:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_bluetooth");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_bluetooth");
                    break;
                case UIType.BtAudioSpeaker:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_bluetoothspeaker");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_bluetoothspeaker");
                    break;
                case UIType.OnlyOptical:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_opticalaudio1");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_opticalaudio1");
                    break;
                // The focused and unfocused icons here come from different names, opticalaudio and
                // audioout, unlike the pairs in most other cases.
                case UIType.AuidoOutOptical:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_opticalaudio");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_audioout");
                    break;
                case UIType.Headphone:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_headphone");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_headphone");
                    break;
                case UIType.Receiver:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_receiver");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_receiver");
                    break;
                case UIType.Ambient360:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_ambient360");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_ambient360");
                    break;
                case UIType.Radient360:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_radient360");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_radient360");
                    break;
                case UIType.Surround:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_surround");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_surround");
                    break;
                case UIType.SoundBar:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_soundbar");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_soundbar");
                    break;
                case UIType.SurrondSoundBar:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_soundbar+surround");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_soundbar+surround");
                    break;
                case UIType.Speaker:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_speaker");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_speaker");
                    break;
                case UIType.VL:
                    data.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_vlspeaker");
                    data.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_vlspeaker");
                    break;
                // The subtitle set above from inputData.subtitle is wrapped into a combined
                // string. Example: with subtitle "X" and WallVersion 0, the result is the text for
                // TV_SID_SOUND_MIX_TV_PLUS_SOUNDBAR with {0} replaced by "X". With WallVersion
                // above 0, the PJT key is used instead, with the TV_SID_MLED_CAOCT_NON_MICRO_LED
                // text as {0} and "X" as {1}.
                case UIType.TvDualReceiver:
                case UIType.TvDualMultiRoom:
                    if (ResourceMessage.WallVersion > 0)
                    {
                        data.subtitle = string.Format(ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"), ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"), data.subtitle);
                    }
                    else
                    {
                        data.subtitle = string.Format(ResourceSettingHelper.Text("TV_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"), data.subtitle);
                    }
                    SetDualIcon(ref data);
                    break;
                // Here inputData.subtitle is discarded: SetDualOpticalSubtitle builds the subtitle
                // from the stored speaker name, or from the key passed in when no name is stored.
                case UIType.TvDualOnlyOptical:
                    SetDualOpticalSubtitle(ref data, "TV_SID_OPTICAL");
                    SetDualIcon(ref data);
                    break;
                case UIType.TvDualAudioOutOptical:
                    SetDualOpticalSubtitle(ref data, "TV_SID_AUDIO_OUT_OPTICAL");
                    SetDualIcon(ref data);
                    break;
                // Center-mode optical keeps the caller's subtitle and takes the center-speaker SVG
                // icons from GetResourcePath rather than GetPrincipleFluxPath.
                case UIType.WallCenterModeOptical:
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("quickset_soundoutput_centerspeaker_f.svg");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("quickset_soundoutput_centerspeaker_n.svg");
                    break;
                case UIType.WallCenterModeReceiver:
                    // Unlike the TvDual cases, this always uses the two-argument PJT format,
                    // whatever WallVersion is.
                    data.subtitle = string.Format(ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"), ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"), data.subtitle);
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("quickset_soundoutput_centerspeaker_f.svg");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("quickset_soundoutput_centerspeaker_n.svg");
                    break;
                // All 20 members have a case; only an out-of-range value reaches this point, and
                // it gets an empty string rather than JSON.
                default:
                    Tizen.TV.Service.CoBA.Common.FSLogger.Debug("Wrong type !!! : " + inputData.uiType.ToString());
                    return "";
            }
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// Replaces uiData.subtitle with a combined string. The name stored under the vconf key
        /// ext_bt_spk_name is used when present; when it is null or empty, the text for
        /// defaultString is used instead. A WallVersion above 0 selects the two-argument PJT format
        /// with the non-micro-LED text first; otherwise the one-argument TV format is used.
        /// Example: with an empty name, WallVersion 0 and TV_SID_OPTICAL, the result is the TV
        /// format with {0} set to the optical text.
        /// </summary>
        private static void SetDualOpticalSubtitle(ref ResourcePreview uiData, string defaultString)
        {
            // The key is read fresh on every call with nothing cached, so a new value under it
            // shows up on the next call.
            var speakerName = Vconf.GetString("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name");
            Tizen.TV.Service.CoBA.Common.FSLogger.Debug("speakerName: " + speakerName);
            if (string.IsNullOrEmpty(speakerName))
            {
                if (ResourceMessage.WallVersion > 0)
                {
                    uiData.subtitle = string.Format(ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"), ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"), ResourceSettingHelper.Text(defaultString));
                }
                else
                {
                    uiData.subtitle = string.Format(ResourceSettingHelper.Text("TV_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"), ResourceSettingHelper.Text(defaultString));
                }
            }
            else
            {
                if (ResourceMessage.WallVersion > 0)
                {
                    uiData.subtitle = string.Format(ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"), ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"), speakerName);
                }
                else
                {
                    uiData.subtitle = string.Format(ResourceSettingHelper.Text("TV_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"), speakerName);
                }
            }
        }

        /// <summary>
        /// Sets both icons for the dual entries. The only choice is between the _uhd variants, used
        /// when IsSymphonyLite is true, and the plain ones. The unfocused icons use convergence_s
        /// names, unlike the convergence_l names of the single-device cases.
        /// </summary>
        private static void SetDualIcon(ref ResourcePreview uiData)
        {
            // Reading IsSymphonyLite here for the log fills the cache, so the test on the next
            // line reuses it. If that read threw, the next line tries the system lookup again.
            Tizen.TV.Service.CoBA.Common.FSLogger.Debug(string.Format("IsSymphonyLite: {0}", IsSymphonyLite));
            if (IsSymphonyLite == true)
            {
                uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_tv+soundbar_uhd");
                uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_tv+soundbar_uhd");
            }
            else
            {
                uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_tv+soundbar");
                uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_tv+soundbar");
            }
        }

        /// <summary>
        /// Reads SYMPHONY_SUPPORT once and caches whether it equals 2; any other value caches
        /// false.
        /// </summary>
        static private bool IsSymphonyLite
        {
            get
            {
                try
                {
                    // The system value is read only while the cache is empty.
                    if (!isSymphonyLite.HasValue)
                    {
                        int symphonySupport = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.SYMPHONY_SUPPORT);
                        // Logged only when the value is actually read, not on cached accesses.
                        Tizen.TV.Service.CoBA.Common.FSLogger.Error(string.Format("symphonySupport?: {0}", symphonySupport));
                        if (symphonySupport == 2)
                        {
                            isSymphonyLite = true;
                        }
                        else
                        {
                            isSymphonyLite = false;
                        }
                    }

                    // The cast cannot fail here: either the branch above has just assigned a
                    // value, or one was cached earlier.
                    return (bool)isSymphonyLite;
                }
                catch (Exception exception)
                {
                    Tizen.TV.Service.CoBA.Common.FSLogger.Exception(exception);
                }

                return false;
            }
        }
    }
}
