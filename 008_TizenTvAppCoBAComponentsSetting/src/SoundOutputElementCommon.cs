/*
 * Maps a sound output entry, described by SoundOutputElementData, to the UI type and subtitle text
 * used to display it. Fixed output types map directly. The external-speaker variants also read the
 * headphone line-out integer and the optical-support flag from FSConfigAdapter, and the
 * external-speaker subtitle prefers the optical source name from MbrManager. Entries whose type
 * has no direct mapping fall back to their device name and then to their model name. All methods
 * are static and keep no state between calls.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Network.BluetoothDevice;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundOutputElementCommon
    {
        /// <summary>
        /// Resolves the UI type in up to three stages: the soundOutputType enum, then the exact
        /// deviceName string, then the exact modelName string, with BtAudioSpeaker as the last
        /// fallback.
        /// </summary>
        public static ResourceSoundOutput.UIType GenerateUiType(SoundOutputElementCommon.SoundOutputElementData soundOutputElementData)
        {
            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutputElementCommon.SoundOutput.TvSpeaker:
                    return ResourceSoundOutput.UIType.Tv;
                case SoundOutputElementCommon.SoundOutput.TvDualReceiver:
                    return ResourceSoundOutput.UIType.TvDualReceiver;
                case SoundOutputElementCommon.SoundOutput.TvDualMultiRoom:
                    return ResourceSoundOutput.UIType.TvDualMultiRoom;
                case SoundOutputElementCommon.SoundOutput.ExternalSpeaker:
                case SoundOutputElementCommon.SoundOutput.TvDualExternal:
                    // ExternalSpeaker and TvDualExternal share this branch. The result depends on
                    // both config values and on which of the two types is being mapped.
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_INT_HP_LINE_OUT, out int hpLineConfig);
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_BOOL_SUPPORT_OPTICAL, out bool supportOptical);

                    // Only line-out value 2 together with optical support selects the audio-out
                    // variants. For example, line-out 1 with optical supported, or line-out 2
                    // without optical support, yields OnlyOptical for ExternalSpeaker and
                    // TvDualOnlyOptical for TvDualExternal.
                    if (hpLineConfig != 2 || !supportOptical)
                    {
                        return soundOutputElementData.soundOutputType == SoundOutputElementCommon.SoundOutput.ExternalSpeaker ? ResourceSoundOutput.UIType.OnlyOptical : ResourceSoundOutput.UIType.TvDualOnlyOptical;
                    }

                    return soundOutputElementData.soundOutputType == SoundOutputElementCommon.SoundOutput.ExternalSpeaker ? ResourceSoundOutput.UIType.AuidoOutOptical : ResourceSoundOutput.UIType.TvDualAudioOutOptical;
                case SoundOutputElementCommon.SoundOutput.WallCenterModeExternalSpeaker:
                    return ResourceSoundOutput.UIType.WallCenterModeOptical;
                case SoundOutputElementCommon.SoundOutput.WallCenterModeReceiver:
                    return ResourceSoundOutput.UIType.WallCenterModeReceiver;
                // Receiver, SoundShare, MultiroomLink and BluetoothHeadSet have no case above and
                // land here, as would any other value, so their UI type comes from the strings.
                default:
                    {
                        FSLogger.Debug("soundOutputElementData.deviceName: " + soundOutputElementData.deviceName);
                        // Device names are compared exactly and case-sensitively; a null
                        // deviceName matches no case and moves on to the model name.
                        switch (soundOutputElementData.deviceName)
                        {
                            case "BT Audio Devices":
                                return ResourceSoundOutput.UIType.BtAudioDevice;

                            case "BT Headphone":
                                return ResourceSoundOutput.UIType.Headphone;

                            case "BT SoundShare":
                                return ResourceSoundOutput.UIType.BtAudioSpeaker;

                            case "Receiver":
                                return ResourceSoundOutput.UIType.Receiver;

                            case "Ambient360":
                                return ResourceSoundOutput.UIType.Ambient360;

                            case "Multiroom":
                                return ResourceSoundOutput.UIType.Speaker;

                            case "Soundbar":
                                return ResourceSoundOutput.UIType.SoundBar;

                            default:
                                break;
                        }

                        FSLogger.Debug("soundOutputElementData.modelName: " + soundOutputElementData.modelName);
                        // Model codes are matched as whole strings, and several codes share a UI
                        // type; for example, SD, SA and S2 all give SoundBar.
                        switch (soundOutputElementData.modelName)
                        {
                            case "SD":
                            case "SA":
                                return ResourceSoundOutput.UIType.SoundBar;
                            case "MA":
                                return ResourceSoundOutput.UIType.Ambient360;
                            case "MR":
                                return ResourceSoundOutput.UIType.Receiver;
                            case "MD":
                            case "MM":
                                return ResourceSoundOutput.UIType.BtAudioSpeaker;
                            case "M2":
                            case "M3":
                            case "M4":
                            case "M5":
                                return ResourceSoundOutput.UIType.Speaker;
                            case "S2":
                                return ResourceSoundOutput.UIType.SoundBar;
                            case "BA":
                                return ResourceSoundOutput.UIType.BtAudioSpeaker;
                            case "VL":
                                return ResourceSoundOutput.UIType.VL;
                            // An unmatched model is logged as an error but still yields
                            // BtAudioSpeaker, so every input produces some UI type.
                            default:
                                FSLogger.Error("Cannot Set UI Type");
                                return ResourceSoundOutput.UIType.BtAudioSpeaker;
                        }
                    }
            }
        }

        /// <summary>
        /// Only TvSpeaker, ExternalSpeaker and WallCenterModeExternalSpeaker get a fixed subtitle.
        /// Every other type, including the TvDual values and WallCenterModeReceiver, falls through
        /// to the device name.
        /// </summary>
        public static string GenerateSubtile(SoundOutputElementCommon.SoundOutputElementData soundOutputElementData)
        {
            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutputElementCommon.SoundOutput.TvSpeaker:
                    return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.TvSpeaker);

                case SoundOutputElementCommon.SoundOutput.ExternalSpeaker:
                    return ExternalSpeakerTitle();

                case SoundOutputElementCommon.SoundOutput.WallCenterModeExternalSpeaker:
                    return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.CenterModeOptical);

                default:
                    break;
            }

            // The "BT Audio Devices" name is swapped for its resource text; any other device name,
            // including null, is returned unchanged.
            if (soundOutputElementData.deviceName == "BT Audio Devices")
            {
                return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.BtAudioDevices);
            }

            return soundOutputElementData.deviceName;
        }

        /// <summary>
        /// Builds the external speaker subtitle. It prefers a format built from the optical source
        /// name and otherwise picks a text type from the line-out and optical config values.
        /// </summary>
        private static string ExternalSpeakerTitle()
        {
            string opticalName = Singleton<MbrManager>.GetInstance().GetOpticalSourceName();
            ResourceSoundOutput.TextType textType = ResourceSoundOutput.TextType.Optical;
            if (!string.IsNullOrEmpty(opticalName))
            {
                FSLogger.Debug("opticalName: " + opticalName);
                // If the format resource is empty, the bare source name is returned instead of
                // being formatted with an empty pattern.
                if (string.IsNullOrEmpty(ResourceSoundOutput.Text(ResourceSoundOutput.TextType.OpticalMixWithDeviceName)))
                {
                    FSLogger.Error("OpticalMixWithDeviceName is null");
                    return opticalName;
                }

                // The resource text is a format string that takes the source name as its single
                // argument.
                return string.Format(ResourceSoundOutput.Text(ResourceSoundOutput.TextType.OpticalMixWithDeviceName), opticalName);
            }

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_INT_HP_LINE_OUT, out var hpLineConfig);
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_BOOL_SUPPORT_OPTICAL, out bool supportOptical);
            // Traced cases: optical supported with line-out 2 gives AudioOutOptical, and optical
            // supported with any other line-out keeps Optical. Optical unsupported with any other
            // line-out gives AudioOut, while optical unsupported with line-out 2 keeps Optical.
            bool supportOpticalTV = true;

            if (hpLineConfig == 2)
            {
                supportOpticalTV = false;
            }

            if (supportOptical)
            {
                if (!supportOpticalTV)
                {
                    textType = ResourceSoundOutput.TextType.AudioOutOptical;
                }
            }
            else
            {
                if (supportOpticalTV)
                {
                    textType = ResourceSoundOutput.TextType.AudioOut;
                }
            }

            FSLogger.Debug($"hpLineOut: {hpLineConfig}, supportOptical: {supportOptical}, textType: {textType}");
            return ResourceSoundOutput.Text(textType);
        }


        /// <summary>
        /// Input to both generator methods. Only soundOutputType, deviceName and modelName are read
        /// in this class, and multiRoomSelected, multiRoomId and flagSelect start as false, 0 and
        /// false.
        /// </summary>
        public class SoundOutputElementData
        {
            public SoundOutputElementCommon.SoundOutput soundOutputType;
            public string deviceName;
            public string modelName;
            public SpeakerInfo btInfo;
            public bool multiRoomSelected = false;
            public int multiRoomId = 0;
            public bool flagSelect = false;
        }

        public enum DualType
        {
            None,
            HDMI,
            Wifi,
            Optical
        }

        public enum SoundOutput
        {
            TvSpeaker,
            ExternalSpeaker,
            Receiver,
            SoundShare,
            MultiroomLink,
            BluetoothHeadSet,
            /// <summary>
            /// The explicit 8 leaves 6 and 7 unassigned, and the members after it continue as 9,
            /// 10, 11 and 12.
            /// </summary>
            TvDualReceiver = 8,
            TvDualExternal,
            TvDualMultiRoom,
            WallCenterModeExternalSpeaker,
            WallCenterModeReceiver
        }
    }
}
