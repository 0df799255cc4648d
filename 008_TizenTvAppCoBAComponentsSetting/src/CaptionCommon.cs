/*
 * Shows the shared disabled message and returns true when the caption menu is not enabled; returns
 * false when it is enabled or when the enable lookup fails.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ServiceElementData;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	public sealed class CaptionCommon
{
		public static bool ShowDisableInfomation()
		{
			bool checkEnable;

			if( !Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.CAPTION_MENU_ID, out checkEnable))
			{
				FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
				return false;
			}

			if(checkEnable)
			{
				return false;
			}
			CompSettingCommon.ShowDisableMessage();
			return true;
		}
	}
}
