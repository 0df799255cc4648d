/*
 * Menu entry that turns off surround. Update sets the title from the sound-output text resources.
 * Selecting it records the choice against the owning element and then launches the network speaker
 * app. The launch parameters name the DisableSurround window.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class DisableSurroundMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public DisableSurroundMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "DisableSurround";
        }

        public override void Update()
        {
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DisableSurround);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_SID_DIABLE_SURROUND";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);

            // The single launch parameter is window=DisableSurround. The trailing false is passed
            // unchanged to AppLauncher.LaunchApp.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("window", "DisableSurround");
            AppLauncher.LaunchApp("org.tizen.NetworkSpeaker", param, false);
        }
    }
}
