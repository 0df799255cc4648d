/*
 * Menu entry that opens the speaker list. Its title is reloaded from the sound-output text
 * resources on each Update. Selecting it records the choice against the owning element and then
 * launches the list.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class BluetoothDeviceMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Owning element. It is passed to KPIManager so that the selection is recorded under it.
        /// </summary>
        private Element parent;

        public BluetoothDeviceMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "SpeakerList";
        }

        public override void Update()
        {
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.BtDeviceList);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_SPEAKER_LIST";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            SoundOutputCommon.LaunchSpeakerList();
        }
    }
}
