/*
 * Shows a notice when PIP is unavailable. It asks CompSettingEnableChecker for the PIP menu flag
 * and shows a message box with a single OK button only when the check succeeds and reports PIP
 * disabled.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	public sealed class PipCommon
	{
		public static bool ShowDisableInfomation()
		{
			bool isEnable;
			var checker = Singleton<CompSettingEnableChecker>.GetInstance();
			bool result = checker.FlagMenuEnable(CompSettingEnableChecker.PIP_MENU_ID, out isEnable);
			// A failed check counts as no message shown, so the caller gets false, the same as
			// when PIP is enabled.
			if (!result)
			{
				FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
				return false;
			}
			if (isEnable)
			{
				return false;
			}

			// The OK button is given a null handler.
			List<Button> buttons = new List<Button>() { new Button(ResourcePip.Text(ResourcePip.TextType.Ok), null) };
			string title = ResourcePip.Text(ResourcePip.TextType.Pip);
			string message = ResourcePip.Text(ResourcePip.TextType.PipIsNotAvaliable);

			var pipDisableMsgBox = new MessageBox(title, message, buttons, 0, DimType.Transparent);
			pipDisableMsgBox.Show();
			// True means the message box was shown.
			return true;
		}
	}
}
