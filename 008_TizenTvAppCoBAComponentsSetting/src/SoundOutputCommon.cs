/*
 * Static helpers for a sound output settings screen. They read the TV's current speaker route and
 * map it to the screen's SoundOutput enum, switch the route, and fill SoundOutputElementData
 * records for receiver, Bluetooth, multiroom and external speaker entries from config strings or
 * speaker list info. Two capability flags, Bluetooth and center speaker, are read once and cached
 * in static nullable fields. ShowPushDirectPopup stores a multiroom id in a static field that the
 * popup's auto-setting callback reads later, so the callback acts on whichever id was stored last.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.Network.BluetoothDevice;
using System;
using Tizen.TV.Connectivity.ExternalSpeaker;
using Tizen.Network.Bluetooth;
using Tizen.TV.Network.Speaker;
using static Tizen.TV.Service.Settings.Sound;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundOutputCommon
    {
        /// <summary>
        /// Null means not yet determined. Once it holds true or false, the adapter is not queried
        /// again for the life of the process.
        /// </summary>
        private static bool? flagSupportBt = null;
        /// <summary>
        /// Written by ShowPushDirectPopup and read by OnAutoSettingButtonSelected when the user
        /// presses the auto-setting button. A second popup shown before the first is answered
        /// overwrites it.
        /// </summary>
        private static int directPopupId;
        /// <summary>
        /// Both offsets are added to the multiroom id before it is stored under
        /// MultiRoomPushDirect. For example, id 3 is stored as 3 + 10000 + 1000 = 11003.
        /// </summary>
        private static readonly int MULTI_ROOM_PUSH_DIRECT_MAGIC_NUMBER = 10000;
        private static readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;

        /// <summary>
        /// Queries the Bluetooth adapter state on the first successful call and returns the cached
        /// value after that. The cache is filled only by a normal read or by NotSupportedException,
        /// so other failures return false and leave the next call to retry.
        /// </summary>
        public static bool FlagSupportBt()
        {
            if (flagSupportBt == null)
            {
                // The using block disposes the CheckDeadlock object when the query ends, including
                // on the early returns from the catch blocks.
                using (var deadlockCheck = new CheckDeadlock("FlagSupportBt"))
                {
                    try
                    {
                        flagSupportBt = BluetoothAdapter.IsBluetoothEnabled;
                        FSLogger.Error($"IsBluetoothEnabled: {flagSupportBt}");
                    }
                    catch (InvalidOperationException e)
                    {
                        FSLogger.Debug($"InvalidOperationException: {e}");
                        // Not cached, so a later call queries the adapter again.
                        return false;
                    }
                    catch (NotSupportedException e)
                    {
                        FSLogger.Error($"NotSupportedException: {e}");
                        // Cached as false, so an unsupported adapter is not queried again.
                        flagSupportBt = false;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                        return false;
                    }
                }
            }
            FSLogger.Debug($"flagSupportBt: {flagSupportBt}");
            // The field is non-null here because it was either set earlier or set by the try block
            // or the NotSupportedException handler. Both paths that leave it null return before
            // this line.
            return (bool)flagSupportBt;
        }

        public static void LaunchSpeakerList()
        {
            var data = new Dictionary<string, string>() { { "__K_RELOCATE_BELOW", DB.PACKAGE_NAME } };
            AppLauncher.LaunchApp("org.tizen.btaudiolist", data, false);
        }

        public static void LaunchNetworkSpeaker()
        {
            var data = new Dictionary<string, string>() { { "window", "eden" } };
            AppLauncher.LaunchApp("org.tizen.NetworkSpeaker", data, false);
        }

        /// <summary>
        /// Returns true only when the caller app id is the speaker list app and the app control
        /// data is null, empty or "{}". Any other payload from that app counts as a different kind
        /// of launch.
        /// </summary>
        public static bool CheckReturnFromSpeakerList()
        {
            var callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);
            if (callerAppId != "org.tizen.btaudiolist")
            {
                return false;
            }

            var appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.Debug("AppControlData: " + appControlData);
            if (appControlData != null && appControlData != "" && appControlData != "{}")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For HDMI, the receiver is switched on over CEC before the route changes. For Wired, the
        /// master mute is cleared after the route changes. Every other route only sets the speaker
        /// selection.
        /// </summary>
        internal static void ChangeSpeaker(SoundTvOutputRoute speakerSelection)
        {
            var prvSoundOutput = SoundOutput();
            FSLogger.Info($"speakerSelection: {speakerSelection}");
            if (speakerSelection == SoundTvOutputRoute.Hdmi)
            {
                HdmiCec.CecSetReceiverOn();
                Audio.SoundManagerSetSpeakerSelection(speakerSelection);
            }
            else
            {
                Audio.SoundManagerSetSpeakerSelection(speakerSelection);
                if (speakerSelection == SoundTvOutputRoute.Wired)
                {
                    FSLogger.Debug("SoundManagerSetMasterMute as false");
                    Audio.SoundManagerSetMasterMute(false);
                }
            }
        }

        /// <summary>
        /// Same mapping as SoundOutput, but for the view given by vsID. If the getter leaves the
        /// value unchanged, DonotChange is what gets cast.
        /// </summary>
        public static SoundOutputElementCommon.SoundOutput MultiSoundOutput(int vsID)
        {
            FSLogger.Debug($"vsID: {vsID}");
            var speakerSelection = SoundTvOutputRoute.DonotChange;
            Audio.SoundManagerGetMultiviewSpeakerSelection(ref speakerSelection, vsID);
            FSLogger.Debug($"speakerSelection: {speakerSelection}");
            // WifiSpeakerGroup is reported to the screen as BluetoothHeadphones.
            if (speakerSelection == SoundTvOutputRoute.WifiSpeakerGroup)
            {
                speakerSelection = SoundTvOutputRoute.BluetoothHeadphones;
            }
            // This cast depends on SoundOutputElementCommon.SoundOutput using the same numeric
            // values as SoundTvOutputRoute.
            var soundOutput = (SoundOutputElementCommon.SoundOutput)speakerSelection;
            FSLogger.Debug($"soundOutput: {soundOutput}");
            return soundOutput;
        }

        public static SoundOutputElementCommon.SoundOutput SoundOutput()
        {
            var speakerSelection = SoundTvOutputRoute.DonotChange;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.Debug($"speakerSelection: {speakerSelection}");
            if (speakerSelection == SoundTvOutputRoute.WifiSpeakerGroup)
            {
                speakerSelection = SoundTvOutputRoute.BluetoothHeadphones;
            }
            var soundOutput = (SoundOutputElementCommon.SoundOutput)speakerSelection;
            FSLogger.Debug("soundOutput: " + soundOutput);
            return soundOutput;
        }

        /// <summary>
        /// Parses the ReceiverName config string as newline-separated entries, with empty lines
        /// dropped. The first entry is a numeric connection type. It returns false when there are
        /// no entries or the type is Systemap. Otherwise it marks the entry as Receiver and returns
        /// true.
        /// </summary>
        internal static bool GetReceiverData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            string recevierInfomation;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ReceiverName, out recevierInfomation);
            FSLogger.Debug("recevierInfomation: " + recevierInfomation);

            var deviceInformation = recevierInfomation.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            FSLogger.Debug("deviceInformation's Length: " + deviceInformation.Length);
            if (deviceInformation.Length == 0)
            {
                return false;
            }

            // A non-numeric first entry makes int.Parse throw, and this method does not catch it.
            if (int.Parse(deviceInformation[0]) == (int)ReceiverConnectionType.Systemap)
            {
                FSLogger.Debug("Connection Type is 1, Do not Add Receiver");
                return false;
            }

            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.Receiver;
            // With three entries the model is entry 2. With four, entry 2 is skipped and the model
            // is entry 3. For example, type, "AVR", "X", "M1" gives device "AVR" and model "M1".
            // Any other count sets the name to "Receiver" and leaves modelName as the caller
            // passed it.
            switch (deviceInformation.Length)
            {
                case 3:
                    soundOutputData.deviceName = deviceInformation[1];
                    soundOutputData.modelName = deviceInformation[2];
                    break;
                case 4:
                    soundOutputData.deviceName = deviceInformation[1];
                    soundOutputData.modelName = deviceInformation[3];
                    break;
                default:
                    FSLogger.Error("Wrong length!!!");
                    soundOutputData.deviceName = "Receiver";
                    break;
            }
            FSLogger.Debug("deviceName: " + soundOutputData.deviceName);
            FSLogger.Debug("modelName: " + soundOutputData.modelName);
            return true;
        }

        /// <summary>
        /// Parses the ConnectedBtDevice config string the same way, but needs at least two entries.
        /// The first entry is a major device class: Audio_Video becomes BluetoothHeadSet and any
        /// other class becomes SoundShare. Exactly two entries reach the default branch and get the
        /// generic name, with modelName left untouched.
        /// </summary>
        internal static bool GetBtDeviceData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            string connectedDevice;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ConnectedBtDevice, out connectedDevice);
            var deviceInformation = connectedDevice.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            FSLogger.Debug("deviceInformation's Length: " + deviceInformation.Length);
            if (deviceInformation.Length <= 1)
            {
                return false;
            }

            if (int.Parse(deviceInformation[0]) == (int)BtDevice.MajorDeviceClass.Audio_Video)
            {
                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.BluetoothHeadSet;
            }
            else
            {
                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.SoundShare;
            }
            FSLogger.Debug($"deviceInformation[0]: {deviceInformation[0]} /type: {soundOutputData.soundOutputType}");

            switch (deviceInformation.Length)
            {
                case 3:
                    soundOutputData.deviceName = deviceInformation[1];
                    soundOutputData.modelName = deviceInformation[2];
                    break;
                case 4:
                    soundOutputData.deviceName = deviceInformation[1];
                    soundOutputData.modelName = deviceInformation[3];
                    break;
                default:
                    FSLogger.Error("Wrong length!!!");
                    soundOutputData.deviceName = "BT Audio Devices";
                    break;
            }

            return true;
        }

        /// <summary>
        /// The id is stored before the popup is shown, so the callback sees it. Only the
        /// auto-setting button has a handler; Cancel passes null and does nothing here.
        /// </summary>
        internal static void ShowPushDirectPopup(int multiRoomId)
        {
            directPopupId = multiRoomId;
            FSLogger.Debug($"ShowPushDirectPopup directPopupId: {directPopupId}");

            var okText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.AutoSetting);
            var cancelText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Cancel);
            var buttons = new List<MessageBox.Button>
            {
                new MessageBox.Button(okText, OnAutoSettingButtonSelected),
                new MessageBox.Button(cancelText, null)
            };
            var title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.AudioOut);
            var body = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.PushDirectMessage);
            var msgBox = new MessageBox(title, body, buttons, (int)MessageBox.Type.Normal, DimType.FullScreen);
            msgBox.Show();
        }

        internal static void GetMultiRoomSpeakerData(AcmApi.NetSpkListInfo speakerInfo,
            ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.MultiroomLink;
            soundOutputData.deviceName = speakerInfo.m_strListName;
            soundOutputData.modelName = speakerInfo.m_strSpeakerType;
            // Only m_nSelected equal to 2 marks the speaker as selected. Every other value gives
            // false.
            soundOutputData.multiRoomSelected = speakerInfo.m_nSelected == 2;
            soundOutputData.multiRoomId = speakerInfo.m_nID;

            FSLogger.Debug("deviceName: " + soundOutputData.deviceName);
            FSLogger.Debug("modelName: " + soundOutputData.modelName);
            FSLogger.Debug($"multiRoomSelected: {speakerInfo.m_nSelected}");
            FSLogger.Debug($"multiRoomId: {soundOutputData.multiRoomId}");
        }

        /// <summary>
        /// Writes the stored popup id, plus both offsets, to MultiRoomPushDirect. The current sound
        /// output is read only for the log.
        /// </summary>
        private static void OnAutoSettingButtonSelected()
        {
            FSLogger.Debug($"OnAutoSettingButtonSelected directPopupId: {directPopupId}");
            var currentSoundOutput = SoundOutput();
            FSLogger.Debug($"currentSoundOutput: {currentSoundOutput}");

            FSConfigAdapter.GetInstance().SetConfigInt(
                FSConfigAdapter.IntKey.MultiRoomPushDirect,
                directPopupId + MULTI_ROOM_PUSH_DIRECT_MAGIC_NUMBER + MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER
            );
        }

        internal static bool ExternalSpeakerAvailable()
        {
            // A model with the HP line only and no S/PDIF does not offer the external speaker.
            // If the system info cannot be read, the external speaker is offered.
            int mrtHpLine;
            if (!FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MrthpLine, out mrtHpLine))
            {
                FSLogger.Error("Fail to get Systeminfo of MrtHpLine");
                return true;
            }

            bool spdifSupport;
            if (!FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SpdifSupport, out spdifSupport))
            {
                FSLogger.Error("Fail to get Systeminfo of SpdifSupport");
                return true;
            }

            FSLogger.Debug($"MrtHpLine: {mrtHpLine}, SpdifSupport: {spdifSupport}");
            // Only the combination of an HP-only line and no S/PDIF hides the external speaker.
            // Every other pair, and any read failure above, offers it.
            if ((int)SoundMrtHpLine.HpOnly == mrtHpLine && !spdifSupport)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills an ExternalSpeaker entry with empty names when ExternalSpeakerAvailable allows it,
        /// and returns false otherwise.
        /// </summary>
        internal static bool GetExternalSpeakerData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            if (!ExternalSpeakerAvailable())
            {
                FSLogger.Debug("ExternalSpeaker does not available");
                return false;
            }

            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.ExternalSpeaker;
            soundOutputData.deviceName = "";
            soundOutputData.modelName = "";
            return true;
        }

        /// <summary>
        /// Unlike GetExternalSpeakerData, this does no availability check and returns true on every
        /// call.
        /// </summary>
        internal static bool GetCenterModeExternalSpeakerData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.WallCenterModeExternalSpeaker;
            soundOutputData.deviceName = "";
            soundOutputData.modelName = "";
            return true;
        }

        /// <summary>
        /// Same caching pattern as flagSupportBt. It stays null when the system info read throws,
        /// so the next property access tries again.
        /// </summary>
        private static bool? isCenterSpeaker = null;

        /// <summary>
        /// Returns the cached center speaker capability and reads the custom system info key only
        /// while the cache is empty. Any exception is logged and reported as false without being
        /// cached.
        /// </summary>
        public static bool FlagCenterSpeaker
        {
            get
            {
                try
                {
                    if (isCenterSpeaker == null)
                    {
                        isCenterSpeaker = system_info.GetCustomBoolean("com.quavilor/featureconf/sound.center_speaker_support");
                        FSLogger.Debug($"isCenterSpeaker? : {isCenterSpeaker}");
                    }
                    return (bool)isCenterSpeaker;
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return false;
            }
        }
    }
}
#pragma warning restore 1591
