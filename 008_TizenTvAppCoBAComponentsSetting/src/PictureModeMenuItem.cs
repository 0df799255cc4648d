/*
 * Provides the single Picture Setup menu item that opens the picture setup settings app, or
 * explains why it cannot. The Enable state comes from the menu enable checker, with true as the
 * default when the check fails. Selecting the item logs a KPI event before either launching the
 * app or showing the not-available message through PictureModeCommon.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    public sealed class PictureModeMenuItem : CompSettingMenuBase
    {
        Element parent;

        public PictureModeMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "PictureModeSetting";
            // The enable argument is not used here; Enable comes only from the checker.
            UpdateEnable();
        }

        /// <summary>
        /// Returns true only when Enable changed, so callers can tell whether to refresh.
        /// </summary>
        public bool UpdateEnable()
        {
            bool previousEnable = Enable;
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PICTURE_EXPERT_SETTING, out bool flagEnable))
            {
                FSLogger.Debug($"PICTURE_EXPERT_SETTING Enable: {Enable}");
                Enable = flagEnable;
            }
            else
            {
                Enable = true;
            }
            FSLogger.Debug($"previousEnable: {previousEnable}, currentEnable: {Enable}");
            if (Enable == previousEnable)
                return false;
            return true;
        }

        public override void Update()
        {
            Title = ResourcePictureMode.Text(ResourcePictureMode.TextType.PictureSetup);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_PICTURE_SETUP";
        }

        /// <summary>
        /// A disabled item passes the not-available text directly, so ShowDisableInfomation skips
        /// its own mode-based reason lookup.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            if (Enable)
            {
                CompSettingCommon.LaunchSettingApp("eden-picture-setup", CompSettingCommon.RelocateType.Below);
            }
            else
            {
                var message = ResourcePictureMode.Text(ResourcePictureMode.TextType.FunctionNotAvailable);
                PictureModeCommon.ShowDisableInfomation(message);
            }
        }
    }
}
