/*
 * Represents one game-mode choice (Off, On or Auto) in the setting list, with a single
 * GameModeSettingMenuItem as its menu, and builds its UI JSON from ResourceGameMode. The dim flag
 * is the inverse of the enable value passed in. For the On choice, the JSON also reflects whether
 * Avocd reports game boost as on. UpdateEnable changes only the menu and the dim flag; UIJson
 * shows them after the next Update call.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	internal sealed class GameModeElement : SettingAcceleratorElementBase
	{
		private ResourceGameMode.UIType uiType;

		/// <summary>
		/// True when the element is disabled; passed to ResourceGameMode.Data so the choice is
		/// drawn dimmed.
		/// </summary>
		private bool flagDim = false;

		public GameModeElement(Component parent, ResourceGameMode.UIType type, bool enable)
			: base(parent)
		{
			base.Menu = new List<MenuItem>();
			base.Menu.Add(new GameModeSettingMenuItem(this, enable));
			ChangeMenuVisibility();
			uiType = type;
			flagDim = !enable;
		}

		public override void Update()
		{
			UIJson = UIData();
		}

		public override void UpdateEnable(bool enable)
		{
			UpdateMenu(enable);
			flagDim = !enable;
		}

		private string UIData()
		{
			switch (uiType)
			{
				// Only On queries game boost; Off, Auto and any other type always pass false.
				case ResourceGameMode.UIType.On:
					return ResourceGameMode.Data(uiType, flagDim, FlagGameModeBoost());
				case ResourceGameMode.UIType.Off:
				case ResourceGameMode.UIType.Auto:
				default:
					return ResourceGameMode.Data(uiType, flagDim, false);
			}

		}

		/// <summary>
		/// True only when the Avocd read succeeds and reports ON; a failed read or an exception
		/// gives false.
		/// </summary>
		private bool FlagGameModeBoost()
		{
			using (new CheckDeadlock("FlagGameModeBoost", "FlagGameModeBoost", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/Element/GameModeElement.cs", 49))
			{
				try
				{
					AvocSettingOnOffe boostStatus;
					if (Avocd.AvocGetGameBoost(out boostStatus) == AvocErrore.ERROR_NONE)
					{
						FSLogger.Debug($"AvocGetGameBoost: {boostStatus}", "FlagGameModeBoost", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/Element/GameModeElement.cs", 55);
						if (boostStatus == AvocSettingOnOffe.AVOC_SETTING_ON)
						{
							return true;
						}
					}
					else
					{
						FSLogger.Error("AvocGetGameBoost is failed", "FlagGameModeBoost", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/Element/GameModeElement.cs", 63);
					}
				}
				catch (Exception e)
				{
					FSLogger.Exception(e, "FlagGameModeBoost", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/Element/GameModeElement.cs", 68, null);
				}
				return false;
			}
		}
	}
}
