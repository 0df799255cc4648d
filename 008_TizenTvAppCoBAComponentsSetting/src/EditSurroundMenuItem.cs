/*
 * Menu entry for editing surround. The title comes from the sound-output text resources. Selecting
 * it records the choice against the owning element and then launches the network speaker app
 * through SoundOutputCommon.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class EditSurroundMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Owning element, used as the parent when the selection is recorded.
        /// </summary>
        private Element parent;

        public EditSurroundMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "EditSurround";
        }

        public override void Update()
        {
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.EditSurround);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EDIT_SURROUDN";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            SoundOutputCommon.LaunchNetworkSpeaker();
        }
    }
}
