/*
 * Checks whether the color space menu is disabled and, if it is, shows the disable message.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ColorSpaceCommon
    {
        /// <summary>
        /// Returns true only after showing the message; a failed check or an enabled menu returns
        /// false, so the caller goes on.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool flagMenuEnable;
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.COLOR_SPACE, out flagMenuEnable) == false)
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (flagMenuEnable == true)
            {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }
}
