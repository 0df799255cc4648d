using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class GameModeSettingMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Detail page ID, built by appending a suffix to the GAME_MODE_SETTING menu ID.
        /// </summary>
        public static readonly string GAME_MODE_SETTING_DETAIL_PAGE =
            CompSettingEnableChecker.GAME_MODE_SETTING + "-game-mode-auto";
        private Element parent;

        public GameModeSettingMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "GameModeSetting";
            Enable = enable;
        }

        public override void Update()
        {
            Title = ResourceGameMode.Text(ResourceGameMode.TextType.GameMode);
        }

        public override string VoiceMenuCommandSid()
        {
            return $"TV_SID_QUICKSETTINGS_GO_TO_GAMEMODE_SETTINGS";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);

            // Stops here when a message was shown. A false result means one of the three menus
            // reported enabled.
            if (GameModeCommon.ShowDisableInfomation())
            {
                return;
            }

            // DimType.PERSIST_DIM is selected, because the MessageBox must be opend on child component.
            // (When opening "Game Mode" settings menu, If you press the back key after opening the dialog
            //  "Set Picture mode to Standard Mode or..." , The "Game Mode Settings" component of the
            //  setting app is destroyed. So the MessageBox must be opend on child component.)
            if (Singleton<CompSettingEnableChecker>.GetInstance()
                .FlagMenuEnable(CompSettingEnableChecker.GAME_MODE_SETTING, out bool gameModeSetting) && gameModeSetting)
            {
                // When several menus are enabled, the setting detail page wins over auto, and auto
                // wins over plain game mode.
                CompSettingCommon.LaunchSettingApp(GAME_MODE_SETTING_DETAIL_PAGE);
                return;
            }
            else if (Singleton<CompSettingEnableChecker>.GetInstance()
                .FlagMenuEnable(CompSettingEnableChecker.GAME_MODE_AUTO, out bool gameModeAuto) && gameModeAuto)
            {
                CompSettingCommon.LaunchSettingApp(CompSettingEnableChecker.GAME_MODE_AUTO);
                return;
            }
            else
            {
                // Fallback when neither the setting nor the auto menu reports enabled, including
                // when those flag queries fail.
                CompSettingCommon.LaunchSettingApp(CompSettingEnableChecker.GAME_MODE);
                return;
            }
        }
    }
}
