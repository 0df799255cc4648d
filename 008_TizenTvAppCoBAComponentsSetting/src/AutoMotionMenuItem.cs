/*
 * Menu entry for the auto motion settings. Selecting it reports the selection and then, when
 * enabled, launches the setting app on its picture-clarity-mode page; otherwise it lets
 * AutoMotionCommon show the disabled message.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AutoMotionMenuItem : CompSettingMenuBase
    {
        private Element parent = null;

        public AutoMotionMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "AutoMotionSetting";
            Enable = enable;
        }

        override public void Update()
        {
            Title = ResourceAutoMotion.Text(ResourceAutoMotion.TextType.AutoMotionSetting);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_PICTURE_AUTO_MOTION_PLUS_SETTINGS";
        }

        /// override MenuItem default action
        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);

            if (Enable)
            {
                CompSettingCommon.LaunchSettingApp("picture-clarity-mode", CompSettingCommon.RelocateType.None);
            }
            else
            {
                // The boolean result is ignored here; the call is made only for the message it
                // shows when the option is blocked.
                AutoMotionCommon.ShowDisableInfomation();
            }
        }
    }
}
