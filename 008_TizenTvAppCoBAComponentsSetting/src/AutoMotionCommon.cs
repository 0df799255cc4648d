/*
 * Returns true and shows the shared disabled message when the enable checker reports the auto
 * motion menu as disabled or when the AVOC_PICTURE_APC_SET config is not 0. Returns false with no
 * message when the menu is enabled and the config reads 0, or when the enable lookup fails.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AutoMotionCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool checkEnable;

            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.AUTO_MOTION, out checkEnable))
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            int clarityMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AVOC_PICTURE_APC_SET, out clarityMode);
            if (checkEnable && clarityMode == 0)
            {
                return false;
            }
            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }
}
