/*
 * Shows the popups that explain why the sound mode menus cannot be used. ShowDisableInfomation
 * decides whether a popup is needed from the game-mode flag, the enable flags of the two sound
 * mode menus and the current speaker route. It returns true when it has shown a popup, so callers
 * can stop there. The public ShowErrorInfomation builds a one-button message box whose title and
 * body depend on the message type, with ContentsText supplying the body. The private overload
 * builds the game sound mode message.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Multimedia;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundModeCommon
    {
        public enum MessageType
        {
            SpearkerUnavailable = 0,    //SPEAKER 전원이 OFF 될수 없다
            FunctionUnavailable = 1,    //해당 기능을 사용할 수 없습니다
            SoundModeUnavailable = 2    //표준 모드에서만 설정할 수 있습니다
        }

        public static bool ShowDisableInfomation(bool flagGameSoundMode = false)
        {
            // The game-mode case skips every other check: the private overload always shows its
            // popup and returns true.
            if (flagGameSoundMode)
            {
                return ShowErrorInfomation();
            }

            //Get Enable flag 
            bool flagEnableTVEqu, flagEnableExtEqu;

            // Both flags come from the same checker. If the first query fails, the second is not
            // made. Any failed query ends at the error log below with false, so no popup is shown.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.SOUND_MODE_MENU_ID, out flagEnableTVEqu) && Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, out flagEnableExtEqu))
            {
                // As long as either the TV or the external sound mode menu is enabled, nothing is
                // blocked and false is returned without a popup.
                if (flagEnableTVEqu || flagEnableExtEqu)
                {
                    return false;
                }
                // Not Available condition by Speaker On/Off status
                SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.MAX;
                Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
                FSLogger.Debug("speakerSelection: " + speakerSelection.ToString());
                if (speakerSelection != SoundTvOutputRoute.INTERNAL_SPEAKERS)
                {
                    ShowErrorInfomation(MessageType.SpearkerUnavailable);
                    return true;
                }
                else
                {
                    //Disable menu no reason
                    ShowErrorInfomation(MessageType.FunctionUnavailable);
                    return true;
                }
            }
            FSLogger.Error("CompSettingEnableChecker.FlagMenuEnable return false");
            return false;
        }

        public static void ShowErrorInfomation(MessageType type)
        {
            List<MessageBox.Button> buttons = new List<MessageBox.Button> {
                                                                            new MessageBox.Button(ResourceSoundMode.Text(ResourceSoundMode.TextType.Ok), null)
                                                                          };
            string title;
            // Only SoundModeUnavailable gets the setup title; the speaker and function messages
            // share the plain sound mode title.
            switch (type)
            {
                case MessageType.SoundModeUnavailable:
                    title = ResourceSoundMode.Text(ResourceSoundMode.TextType.SetupSoundMode);
                    break;
                default:
                    title = ResourceSoundMode.Text(ResourceSoundMode.TextType.SoundMode);
                    break;
            }
            MessageBox messageBox = new MessageBox(title, ContentsText(type), buttons, 0, DimType.Entire);
            messageBox.Show();
        }

        private static bool ShowErrorInfomation()
        {
            //For Game Sound Mode
            string strContents = ResourcePictureMode.Text(ResourcePictureMode.TextType.ChangeMode);
            // The ChangeMode text is used as a format string, filled with the sound mode, game and
            // TV names in that order.
            strContents = string.Format(strContents, ResourceSoundMode.Text(ResourceSoundMode.TextType.SoundMode), ResourcePictureMode.Text(ResourcePictureMode.TextType.Game), ResourcePictureMode.Text(ResourcePictureMode.TextType.Tv));

            List<MessageBox.Button> buttons = new List<MessageBox.Button> {
                                                                            new MessageBox.Button(ResourceSoundMode.Text(ResourceSoundMode.TextType.Ok), null)
                                                                          };
            string title = ResourceSoundMode.Text(ResourceSoundMode.TextType.SoundMode);

            MessageBox messageBox = new MessageBox(title, strContents, buttons, 0, DimType.Entire);
            messageBox.Show();
            // Always true, which is what ShowDisableInfomation returns in game mode.
            return true;
        }

        private static string ContentsText(MessageType type)
        {
            switch (type)
            {
                case MessageType.SoundModeUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.EqualizerUnavailable);
                case MessageType.SpearkerUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.SpeakerUnavailable);
                case MessageType.FunctionUnavailable:
                    return ResourceSoundMode.Text(ResourceSoundMode.TextType.FunctionUnavailable);
            }

            // Reached only for a value outside the three enum members, giving an empty message
            // body.
            return "";
        }
    }
}
