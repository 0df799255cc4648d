/*
 * Menu entry under a PIP element: selecting it reports the choice together with its owning element
 * and opens the settings app at the "pip-shortcuts" page.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class PipMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// The owning element, passed to the KPI report when this item is selected.
        /// </summary>
        Element parent = null;
        public PipMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "PipSetting";
            Enable = true; // Default Value
        }

        public override void Update()
        {
            Title = ResourcePip.Text(ResourcePip.TextType.PipSetup);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_PIP_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            KPIManager.SendMenuSelect(this, parent);
            // "pip-shortcuts" is the same identifier that CompSettingPip.WantToMaintainLastFocus
            // passes to CheckMenuReturnType.
            CompSettingCommon.LaunchSettingApp("pip-shortcuts", CompSettingCommon.RelocateType.Below);
        }
    }
}
