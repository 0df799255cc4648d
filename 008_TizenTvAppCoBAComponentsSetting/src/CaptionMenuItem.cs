/*
 * Defines the single menu entry of a caption element: its title comes from the caption option
 * text, and selecting it opens the accessibility shortcuts settings.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CaptionMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public CaptionMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "CaptionSetting";
            Enable = true;
        }

        public override void Update()
        {
            Title = ResourceCaption.Text(ResourceCaption.TextType.CaptionOption);
        }

        public override string VoiceMenuCommandSid()
        {
            return "UID_ACCESSIBILITY_SHORTCUTS";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // Reports the selection with this item and its owning element, then opens the
            // accessibility-shortcuts page of the setting app, placed below.
            KPIManager.SendMenuSelect(this, parent);
            CompSettingCommon.LaunchSettingApp("accessibility-shortcuts", CompSettingCommon.RelocateType.Below);
        }
    }
}
