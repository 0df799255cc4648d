/*
 * Menu entry for setting up surround. The title comes from the sound-output text resources.
 * Selecting it records the choice against the owning element and then launches the network speaker
 * app, the same target used by the edit-surround entry.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SetupSurroundMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Owning element, used as the parent when the selection is recorded.
        /// </summary>
        private Element parent;

        public SetupSurroundMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "SetupSurround";
        }

        public override void Update()
        {
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SetupSurround);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_SURROUND_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            SoundOutputCommon.LaunchNetworkSpeaker();
        }
    }
}
