/*
 * Decides whether a subtitle selection must be blocked by asking the enable checker for the
 * subtitle menu flag. Only when that query succeeds and the menu is disabled does it show the
 * disable message and return true.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SubtitleCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool subtitleMenuEnable;

            // A failed query is logged and returns false, which lets the selection go ahead.
            if(CompSettingEnableChecker.GetInstance().FlagMenuEnable(CompSettingEnableChecker.SUBTITLE_MENU_ID, out subtitleMenuEnable) == false)
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if(subtitleMenuEnable == true)
            {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }
}
