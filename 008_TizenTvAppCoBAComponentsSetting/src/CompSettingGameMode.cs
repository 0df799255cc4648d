/*
 * Presents the TV game mode as a setting with Off and On choices, plus Auto when GameModeCommon
 * reports auto support, and keeps the highlighted choice in step with the mode read from Avocd.
 * Selecting the setting cycles the mode and writes it back to Avocd, sometimes only after an
 * energy-regulation confirmation box. Run subscribes to BPI, Avocd, signal and enable-checker
 * notifications, and OnExit removes them. Most of these notifications lead to rebuilding Elements,
 * re-picking CurrentElement and refreshing the enable state. Elements must be rebuilt before the
 * current element is picked, because the index comes from the GameMode enum order.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	public sealed class CompSettingGameMode : CompSettingAcceleratorBase, OnBPIListener, IEnableListener, ITvsSignalListener
	{
		public static readonly string CLASS_ID = "s/setting.layer.gamemode";

		/// <summary>
		/// Declared order matters: SetCurrentElement uses the numeric value (Off 0, On 1, Auto 2)
		/// as the index into Elements, and GenerateElements builds the array in that same order.
		/// </summary>
		private enum GameMode
		{
			Off,
			On,
			Auto
		}

		/// <summary>
		/// Cached result of the last auto-support check. It decides both the element count and
		/// whether On cycles to Auto or to Off.
		/// </summary>
		private bool autoModeEnable = false;

		/// <summary>
		/// Index of the element last made current. OnBPIEvent compares fresh readings against it to
		/// skip rebuilds when nothing changed.
		/// </summary>
		private int currentIndex = 0;

		public CompSettingGameMode(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			// Elements must exist before SetCurrentElement indexes into them.
			GenerateElements();
			SetCurrentElement();
		}

		/// <summary>
		/// Reads the live mode and makes the matching element current. Any exception is logged and
		/// swallowed, leaving CurrentElement as it was.
		/// </summary>
		private void SetCurrentElement()
		{
			try
			{
				CompSettingGameMode.GameMode gameMode = CurrentGameMode();
				currentIndex = Convert.ToInt32(gameMode);
				FSLogger.Debug(string.Format("autoModeEnable: {0}, gameMode: {1}, index: {2}", autoModeEnable, gameMode, currentIndex), "SetCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 38);
				// Example: Avocd reports Auto (index 2) while auto support is off, so Elements has
				// length 2; the test 2 <= 2 holds and the choice falls back to Off.
				if (Elements.Length <= currentIndex)
				{
					FSLogger.Debug("Avoc return game mode as AUTO, but element do not include Auto, just set Off", "SetCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 42);
					currentIndex = 0;
				}
				CurrentElement = Elements[currentIndex];
			}
			catch (Exception e)
			{
				FSLogger.Exception(e, "SetCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 50, null);
			}
		}

		/// <summary>
		/// Only GUI_SHOW_FINISHED is handled. The fresh reading is compared before any fallback, so
		/// when Auto is reported and there is no Auto element, index 2 never equals the stored 0
		/// and every show rebuilds.
		/// </summary>
		public void OnBPIEvent(BPIEvent e)
		{
			if (e == BPIEvent.GUI_SHOW_FINISHED)
			{
				FSLogger.Debug("GUI ShowFinished", "OnBPIEvent", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 58);
				CompSettingGameMode.GameMode gameMode = CurrentGameMode();
				int index = Convert.ToInt32(gameMode);
				FSLogger.Debug(string.Format("index: {0}, currentIndex: {1}", index, currentIndex), "OnBPIEvent", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 61);
				if (index != currentIndex)
				{
					GenerateElements();
					SetCurrentElement();
					UpdateEnable();
				}
			}
		}

		/// <summary>
		/// Builds a new element array on each call, so the auto-support flag is re-read and every
		/// element gets the current settingEnable value.
		/// </summary>
		private void GenerateElements()
		{
			autoModeEnable = GameModeCommon.FlagSupportAutoMode();
			FSLogger.Error(string.Format("autoModeEnable: {0}", autoModeEnable), "GenerateElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 74);
			if (autoModeEnable)
			{
				Elements = new Element[3]
				{
					new GameModeElement(this, ResourceGameMode.UIType.Off, settingEnable),
					new GameModeElement(this, ResourceGameMode.UIType.On, settingEnable),
					new GameModeElement(this, ResourceGameMode.UIType.Auto, settingEnable)
				};
			}
			else
			{
				Elements = new Element[2]
				{
					new GameModeElement(this, ResourceGameMode.UIType.Off, settingEnable),
					new GameModeElement(this, ResourceGameMode.UIType.On, settingEnable)
				};
			}
		}

		~CompSettingGameMode()
		{
		}

		/// <summary>
		/// Handlers are attached only while the component runs; OnExit detaches the same set.
		/// </summary>
		public override void Run(int syncCount = 0)
		{
			base.Run(syncCount);
			RegisterUpdateHandler();
		}

		public override void OnExit()
		{
			base.OnExit();
			UnregisterUpdateHandler();
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompSettingGameMode(parent, instanceId);
		}

		/// <summary>
		/// Keeps the last focus when the menu return type is either of the two named ones.
		/// </summary>
		public override bool WantToMaintainLastFocus()
		{
			if (CheckMenuReturnType("accessibility-shortcuts"))
			{
				return true;
			}
			return CheckMenuReturnType("device-manager");
		}

		public override string VoiceSelectCommandSid()
		{
			return "COM_SID_GAME_MODE";
		}

		/// <summary>
		/// When GameModeCommon.ShowDisableInfomation returns true, handling stops after the base
		/// call: the mode is not changed, the item is not updated and no KPI event is sent.
		/// </summary>
		public override void OnSelected(Element element)
		{
			base.OnSelected(element);
			if (GameModeCommon.ShowDisableInfomation())
			{
				return;
			}
			ToggleGameMode();
			// ToggleGameMode may leave the mode unchanged when it shows the energy-regulation box
			// instead. For that reason the element is re-read from Avocd rather than taken from
			// the toggle result.
			SetCurrentElement();
			UpdateItem();
			KPIManager.SendSelect(this);
		}

		public override string AcceleratorInfo()
		{
			// Yields the enum name with a prefix, for example GA_On when Avocd reports on, and
			// GA_Off when the read fails.
			return "GA_" + CurrentGameMode().ToString();
		}

		/// <summary>
		/// Subscribes to every source that can change the mode or its availability. It then
		/// refreshes the enable state once, so the state is current before any notification
		/// arrives.
		/// </summary>
		private void RegisterUpdateHandler()
		{
			BPIFactory.GetInstance().RegisterEvent(this);
			Avocd.PictureModeChanged += OnAvocPictureModeChanged;
			Avocd.PictureSettingPeriod += OnAvocPictureSettingChanged;
			Avocd.GameItemChanged += OnAvocGameModeChanged;
			Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.AVOC_AVAILABILITY, this);
			Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.GAME_MODE, this);
			Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.GAME_MODE_AUTO, this);
			Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.GAME_MODE_SETTING, this);
			UpdateEnable();
		}

		private void OnAvocGameModeChanged(object sender, AvocGameItemChangedEventArgs e)
		{
			FSLogger.Debug("OnAvocGameModeChanged", "OnAvocGameModeChanged", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 162);
			UpdateCurrentElement();
		}

		private void OnAvocPictureSettingChanged(object sender, AvocPictureSettingPeriodEventArgs e)
		{
			FSLogger.Debug("OnAvocPictureSettingChanged", "OnAvocPictureSettingChanged", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 168);
			UpdateCurrentElement();
		}

		/// <summary>
		/// Counterpart of RegisterUpdateHandler; each subscription added there is removed here.
		/// </summary>
		private void UnregisterUpdateHandler()
		{
			BPIFactory.GetInstance().UnregisterEvent(this);
			Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
			Avocd.PictureSettingPeriod -= OnAvocPictureSettingChanged;
			Avocd.GameItemChanged -= OnAvocGameModeChanged;
			Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.AVOC_AVAILABILITY, this);
			Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.GAME_MODE, this);
			Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.GAME_MODE_AUTO, this);
			Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.GAME_MODE_SETTING, this);
		}

		public void OnTvsSignalReceived(SignalType signal)
		{
			FSLogger.Debug(string.Format("OnTvsSignalReceived signal: {0}", signal), "OnTvsSignalReceived", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 186);
			// Only AVOC_AVAILABILITY leads to a refresh; other signals are logged and ignored.
			if (signal != SignalType.AVOC_AVAILABILITY)
			{
				return;
			}
			UpdateCurrentElement();
		}

		private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
		{
			FSLogger.Debug("CompSettingGameMode OnAvocPictureModeChanged", "OnAvocPictureModeChanged", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 197);
			UpdateCurrentElement();
		}

		/// <summary>
		/// Shared refresh for the Avocd and signal notifications. It is skipped entirely in
		/// standby; otherwise it rebuilds the elements, picks the current one and recomputes the
		/// enable state, in that order.
		/// </summary>
		private void UpdateCurrentElement()
		{
			if (IsStandByMode())
			{
				FSLogger.Debug("CompSettingGameMode Skip update stand by powerstate", "UpdateCurrentElement", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 205);
				return;
			}
			GenerateElements();
			SetCurrentElement();
			UpdateEnable();
		}

		/// <summary>
		/// Maps the Avocd reading for the current save type to GameMode: ON becomes On and AUTO
		/// becomes Auto. Any other value, a non-success error code or an exception all give Off.
		/// </summary>
		private CompSettingGameMode.GameMode CurrentGameMode()
		{
			using (new CheckDeadlock("CurrentGameMode", "CurrentGameMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 216))
			{
				try
				{
					AvocGameModee Mode = AvocGameModee.AVOC_GAMEMODE_OFF;
					if (Avocd.AvocGetGameMode(AvocSaveTypee.AVOC_SAVE_TYPE_CURRENT, out Mode) == AvocErrore.ERROR_NONE)
					{
						FSLogger.Debug("AvocGetGameMode: " + Mode.ToString(), "CurrentGameMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 223);
						if (Mode == AvocGameModee.AVOC_GAMEMODE_ON)
						{
							return CompSettingGameMode.GameMode.On;
						}
						if (Mode == AvocGameModee.AVOC_GAMEMODE_AUTO)
						{
							return CompSettingGameMode.GameMode.Auto;
						}
					}
					else
					{
						FSLogger.Error("AvocGetGameMode is failed", "CurrentGameMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 235);
					}
					return CompSettingGameMode.GameMode.Off;
				}
				catch (Exception e)
				{
					FSLogger.Exception(e, "CurrentGameMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 242, null);
					return CompSettingGameMode.GameMode.Off;
				}
			}
		}

		/// <summary>
		/// The cycle is Off to On, On to Auto when auto is supported (otherwise Off), and Auto to
		/// Off. Returns the requested mode, or the unchanged mode when a confirmation box was shown
		/// instead.
		/// </summary>
		private CompSettingGameMode.GameMode ToggleGameMode()
		{
			CompSettingGameMode.GameMode gameMode = CurrentGameMode();
			if (gameMode == CompSettingGameMode.GameMode.Off)
			{
				// With energy regulation flagged, turning the mode on waits for the user. The box
				// is shown and nothing is written here; OnOkButtonSelected or
				// OnCancelButtonSelected completes the change.
				if (GameModeCommon.FlagEnergyRegulation)
				{
					ShowEnergyRegulationMessageBox(ResourceGameMode.Text(ResourceGameMode.TextType.On));
					return gameMode;
				}
				gameMode = CompSettingGameMode.GameMode.On;
			}
			else if (gameMode == CompSettingGameMode.GameMode.Auto)
			{
				gameMode = CompSettingGameMode.GameMode.Off;
			}
			else if (autoModeEnable)
			{
				if (GameModeCommon.FlagEnergyRegulation)
				{
					ShowEnergyRegulationMessageBox(ResourceGameMode.Text(ResourceGameMode.TextType.Auto));
					return gameMode;
				}
				gameMode = CompSettingGameMode.GameMode.Auto;
			}
			else
			{
				gameMode = CompSettingGameMode.GameMode.Off;
			}
			SetAvocMode(gameMode);
			return gameMode;
		}

		/// <summary>
		/// Asks the checker to recompute each of the three game-mode keys before their cached flags
		/// are read.
		/// </summary>
		public override void UpdateEnable()
		{
			FSLogger.Debug("UpdateEnable", "UpdateEnable", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 294);
			Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.GAME_MODE);
			Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.GAME_MODE_AUTO);
			Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.GAME_MODE_SETTING);
			UpdateEnableStatus();
		}

		/// <summary>
		/// Called by the enable checker for the three registered keys. It only re-reads the cached
		/// flags and does not ask the checker to recompute them.
		/// </summary>
		public void OnChange(string key, bool changedValue)
		{
			FSLogger.Debug(string.Format("key: {0}, changedValue: {1}", key, changedValue), "OnChange", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 303);
			UpdateEnableStatus();
		}

		private void UpdateEnableStatus()
		{
			Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.GAME_MODE, out bool enable);
			Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.GAME_MODE_AUTO, out bool gameAutoEnable);
			Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.GAME_MODE_SETTING, out bool gameSettingEnable);
			// The setting counts as enabled if any one of the three keys is enabled.
			bool flagEnable = enable || gameAutoEnable || gameSettingEnable;
			FSLogger.Debug(string.Format("flagEnable: {0}, gameEnable: {1}, gameAutoEnable: {2}, gameSettingEnable: {3}", flagEnable, enable, gameAutoEnable, gameSettingEnable), "UpdateEnableStatus", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 313);
			SetEnableStatus(flagEnable);
		}

		/// <summary>
		/// option is the target-mode text placed into the energy-regulation message.
		/// </summary>
		private void ShowEnergyRegulationMessageBox(string option)
		{
			List<Button> options = new List<Button>
			{
				new Button(ResourceGameMode.Text(ResourceGameMode.TextType.Ok), OnOkButtonSelected),
				new Button(ResourceGameMode.Text(ResourceGameMode.TextType.Cancel), OnCancelButtonSelected)
			};
			string title = ResourceGameMode.Text(ResourceGameMode.TextType.Information);
			string message = string.Format(ResourceGameMode.Text(ResourceGameMode.TextType.EnergyRegulation), option);
			MessageBox messageBox = new MessageBox(title, message, options, 0, DimType.ORIGIN_COLOR);
			messageBox.Show();
		}

		/// <summary>
		/// Re-reads the mode at the moment of confirmation and advances it: Off to On, and On to
		/// Auto when auto is supported. Any other reading is written back unchanged. Unlike
		/// OnSelected, this does not refresh CurrentElement itself.
		/// </summary>
		private void OnOkButtonSelected()
		{
			CompSettingGameMode.GameMode gameMode = CurrentGameMode();
			if (gameMode == CompSettingGameMode.GameMode.Off)
			{
				gameMode = CompSettingGameMode.GameMode.On;
			}
			else if (gameMode == CompSettingGameMode.GameMode.On && autoModeEnable)
			{
				gameMode = CompSettingGameMode.GameMode.Auto;
			}
			SetAvocMode(gameMode);
		}

		/// <summary>
		/// Declining sets the mode to Off unless it is already Off, so cancelling the On-to-Auto
		/// prompt ends at Off rather than staying On.
		/// </summary>
		private void OnCancelButtonSelected()
		{
			CompSettingGameMode.GameMode gameMode = CurrentGameMode();
			if (gameMode != CompSettingGameMode.GameMode.Off)
			{
				gameMode = CompSettingGameMode.GameMode.Off;
				SetAvocMode(gameMode);
			}
		}

		/// <summary>
		/// Writes the mode as the current save type. A non-success code or an exception is logged
		/// and not reported to the caller.
		/// </summary>
		private static void SetAvocMode(CompSettingGameMode.GameMode gameMode)
		{
			FSLogger.Debug("Set gamemode: " + gameMode.ToString(), "SetAvocMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 361);
			using (new CheckDeadlock("ToggleGameMode AvocSetGameMode", "SetAvocMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 363))
			{
				try
				{
					if (Avocd.AvocSetGameMode(AvocSaveTypee.AVOC_SAVE_TYPE_CURRENT, gameMode) != AvocErrore.ERROR_NONE)
					{
						FSLogger.Error("AvocSetGameMode is failed", "SetAvocMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 369);
					}
				}
				catch (Exception e)
				{
					FSLogger.Exception(e, "SetAvocMode", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.setting-0.0.1/CompSetting/CompSetting/GameMode/CompSettingGameMode.cs", 374, null);
				}
			}
		}
	}
}
