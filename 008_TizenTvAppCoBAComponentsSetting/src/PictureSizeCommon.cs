/*
 * Checks whether the picture-size menu is enabled. Only when it is reported disabled does it show
 * the shared disable message and return true, so the caller can stop.
 */
using Tizen.TV.System.Framework;

//tizen
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class PictureSizeCommon
    {
        public static bool ShowDisableInfomation()
        {
            bool enable;
            // A failed lookup is logged and treated like enabled: it returns false, so the caller
            // carries on.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, out enable) == false)
            {
                FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (enable)
            {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();
            return true;
        }
    }
}
