/*
 * Provides the game mode strings and tile preview. Text turns a TextType into a localized string
 * for labels and dialogs. Data builds a ResourcePreview for the current mode, chooses its icon and
 * subtitle, and serializes it to JSON. Both methods return an empty string after a debug log when
 * given a value outside their enums.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceGameMode
    {
        /// <summary>
        /// Off, On and Auto are 0, 1 and 2; a value cast from any other int falls to the default
        /// branch of Data.
        /// </summary>
        public enum UIType :int
        {
            Off = 0, 
            On = 1, 
            Auto = 2,
        }

        /// <summary>
        /// The members after GameMode take implicit consecutive values, so GameMode is 0 and
        /// EnergyRegulation is 10. Inserting a member in the middle shifts every later number.
        /// </summary>
        public enum TextType : int
        {
            GameMode = 0,
            NotAvailable,
            FunctionIsNotReady,
            GotoGameModeSetting,
            GotoInputDeviceManager, 
            Ok,
            Cancel,
            Information,
            On, 
            Auto,
            EnergyRegulation,
        }

        public static string Text(TextType type)
        {
            switch(type)
            {
                case TextType.GameMode: return ResourceSettingHelper.Text("COM_SID_GAME_MODE");
                case TextType.NotAvailable: return ResourceSettingHelper.Text("TV_SID_QUICK_SETTINGS_GAME_MODE_AVAIL_CURRRENT_SOUCE_EXTERNAL");
                case TextType.FunctionIsNotReady: return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.GotoGameModeSetting: return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_GO_TO_GAMEMODE_SETTINGS");
                case TextType.GotoInputDeviceManager: return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_GO_INPUT_DEVICE_MANAGER");
                case TextType.Ok: return ResourceSettingHelper.Text("COM_SID_OK");
                case TextType.Cancel: return ResourceSettingHelper.Text("COM_SID_CANCEL");
                case TextType.Information: return ResourceSettingHelper.Text("COM_SID_INFORMATION_KR_AENNAE");
                // The On label here uses a different key from the subtitle Data sets for
                // UIType.On, so changing one does not change the other. Auto shares COM_SID_AUTO
                // with Data.
                case TextType.On: return ResourceSettingHelper.Text("SID_ON_KR_VOICE");
                case TextType.Auto: return ResourceSettingHelper.Text("COM_SID_AUTO");
                case TextType.EnergyRegulation: return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_MIX_CAJUL_CHANGE_THIS_MAY_INCREASE_PWR_OK");
            };

            FSLogger.Debug("Wrong type !!! : " + type.ToString());
            return "";
        }

        /// <summary>
        /// boostOn defaults to false and is read only in the On case, where it swaps the icon; Off
        /// and Auto ignore it. flagDim goes straight into extension.dim.
        /// </summary>
        public static string Data(UIType type, bool flagDim, bool boostOn = false)
        {
            ResourcePreview resourcePreview = new ResourcePreview();
            resourcePreview.title = ResourceSettingHelper.Text("COM_SID_GAME_MODE");
            resourcePreview.extension.dim = flagDim;

            switch(type)
            {
                case UIType.Off:
                    {
                        // Off uses the same subtitle key for every menu language, with no language
                        // check.
                        resourcePreview.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
                        resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/57_gamemode_Off.json");
                        resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/57_gamemode_Off.json");
                    }
                    break;
                case UIType.On:
                    {
                        resourcePreview.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_ON_NEUTRALID");
                        // For example, Data(UIType.On, false, true) gives the On subtitle with the
                        // game boost icon, while Data(UIType.On, false) gives the same subtitle
                        // with the plain On icon.
                        if (boostOn)
                        {
                            resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/59_gamemode_game boost.json");
                            resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/59_gamemode_game boost.json");
                        }
                        else
                        {
                            resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/56_gamemode_On.json");
                            resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/56_gamemode_On.json");
                        }
                    }
                    break;
                case UIType.Auto:
                    {
                        resourcePreview.subtitle = ResourceSettingHelper.Text("COM_SID_AUTO");
                        resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/58_gamemode_Auto.json");
                        resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/58_gamemode_Auto.json");
                    }
                    break;
                default:
                    {
                        FSLogger.Debug("Wrong type !!! : " + type.ToString());
                        // An unknown type skips serialization entirely and returns "", not an
                        // empty JSON object.
                        return "";
                    }
            };
            return JsonConvert.SerializeObject(resourcePreview);
        }
    }
}
