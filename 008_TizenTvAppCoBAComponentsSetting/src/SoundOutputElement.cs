/*
 * Sound-output setting element. Update rebuilds its menu and then its UI JSON from the data passed
 * in at construction. The menu depends on the output type, the Bluetooth support flag, the
 * multiroom-link check and the speaker model name. The UI data adds the UI type and subtitle, plus
 * a loading flag that is read from config for multiroom links only.
 */
using System.Collections.Generic;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SoundOutputElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// Config value that marks a multiroom-link speaker as still loading.
        /// </summary>
        private static readonly int MULTI_ROOM_SPEAKER_LOADING = 2;

        private SoundOutputElementCommon.SoundOutputElementData soundOutputElementData;

        public SoundOutputElement(Tizen.TV.Service.CoBA.Core.Component parent, SoundOutputElementCommon.SoundOutputElementData data) : base(parent)
        {
            this.soundOutputElementData = data;
        }

        public override void Update()
        {
            // The menu is rebuilt before the UI JSON on every Update, so both reflect the current
            // data.
            GenerateMenu();
            UIJson = UIData(soundOutputElementData);
        }

        private void GenerateMenu()
        {
            bool btSupport = SoundOutputCommon.FlagSupportBt();
            Menu = new List<MenuItem>();
            // SoundShare and BluetoothHeadSet always get Disconnect plus the speaker list.
            // MultiroomLink gets its own menu only when AcmApi allows it; otherwise it falls back
            // to the default menu.
            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutputElementCommon.SoundOutput.SoundShare:
                case SoundOutputElementCommon.SoundOutput.BluetoothHeadSet:
                    Menu.Add(new DisconnectMenuItem(this, soundOutputElementData.deviceName));
                    Menu.Add(new BluetoothDeviceMenuItem(this));
                    break;

                case SoundOutputElementCommon.SoundOutput.MultiroomLink:
                    if(AcmApi.CanEnterMultiroomLinkSettings())
                    {
                        GenerateMultiRoomLinkMenu(btSupport);
                    }
                    else
                    {
                        GenerateDefaultMenu(btSupport);
                    }
                    break;

                default:
                    GenerateDefaultMenu(btSupport);
                    break;
            }

            // This runs after Menu is final, which includes the case where GenerateDefaultMenu set
            // Menu to null.
            ChangeMenuVisibility();
        }

        private void GenerateDefaultMenu(bool btSupport)
        {
            if(btSupport)
            {
                Menu.Add(new BluetoothDeviceMenuItem(this));
            }
            else
            {
                // The empty list is replaced with null, so without Bluetooth support this element
                // has no menu at all rather than an empty one.
                Menu = null;
            }
        }

        private void GenerateMultiRoomLinkMenu(bool btSupport)
        {
            FSLogger.Debug("soundOutputElementData.modelName: " + soundOutputElementData.modelName);
            // Speaker list comes first when Bluetooth is supported. For example, model "M3" with
            // Bluetooth gives [speaker list, DisableSurround, EditSurround]. An unlisted or null
            // model gives [speaker list, SetupSurround].
            if(btSupport)
            {
                Menu.Add(new BluetoothDeviceMenuItem(this));
            }

            switch (soundOutputElementData.modelName)
            {
                case "M2":
                case "M3":
                case "M4":
                case "M5":
                case "S2":
                    Menu.Add(new DisableSurroundMenuItem(this));
                    Menu.Add(new EditSurroundMenuItem(this));
                    return;

                default:
                    Menu.Add(new SetupSurroundMenuItem(this));
                    return;
            }
        }

        private string UIData(SoundOutputElementCommon.SoundOutputElementData soundOutputElementData)
        {
            FSLogger.Debug(string.Format("soundOutputType: {0}", soundOutputElementData.soundOutputType));
            FSLogger.Debug("deviceName: " + (soundOutputElementData.deviceName ?? "null"));
            FSLogger.Debug("modelName: " + (soundOutputElementData.modelName ?? "null"));

            ResourceSoundOutput.InputData inputData = new ResourceSoundOutput.InputData();
            inputData.uiType = SoundOutputElementCommon.GenerateUiType(soundOutputElementData);
            inputData.subtitle = SoundOutputElementCommon.GenerateSubtile(soundOutputElementData);
            // flagLoading is set only for MultiroomLink and stays at its default for every other
            // type. For example, a config value of 2 gives true, while 0 or 1 gives false.
            if(soundOutputElementData.soundOutputType == SoundOutputElementCommon.SoundOutput.MultiroomLink)
            {
                int loadingValue = 0;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MultiRoomLinkSpeakerLoading, out loadingValue);
                inputData.flagLoading = (loadingValue == MULTI_ROOM_SPEAKER_LOADING);
            }

            FSLogger.Debug(string.Format("uiType: {0}", inputData.uiType));
            FSLogger.Debug("subtitle: " + (inputData.subtitle ?? "null"));
            FSLogger.Debug(string.Format("flagLoading: {0}", inputData.flagLoading));

            return ResourceSoundOutput.Data(inputData);
        }
    }
}
