/*
 * Provides the picture clarity setting's strings and JSON preview. Text returns the label for the
 * settings entry. Data builds a ResourcePreview with a fixed title, the caller's dim flag, and an
 * icon and subtitle picked from Off, Auto or Custom, then serializes it with Json.NET.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceAutoMotion
    {
        /// <summary>
        /// Has a single member, so Text has one valid input.
        /// </summary>
        public enum TextType
        {
            AutoMotionSetting = 0,
        };

        /// <summary>
        /// Implicit values: Off = 0, Auto = 1, Custom = 2.
        /// </summary>
        public enum UIType
        {
            Off = 0,
            Auto,
            Custom
        };

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.AutoMotionSetting:
                    // The settings-entry label uses a different resource key from the title used
                    // in Data.
                    return ResourceSettingHelper.Text("TV_SID_PICTURE_PICTURE_CLARITY_SETTINGS");
                default:
                    FSLogger.Debug($"Wrong type !!! : {type}");
                    return "";
            }
        }

        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();

            preview.title = ResourceSettingHelper.Text("TV_SID_PICTURE_PICTUER_CLARITY");
            preview.extension.dim = flagDim;

            switch (type)
            {
                case UIType.Off:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/68_auto motion plus_off.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/68_auto motion plus_off.json");
                    // The Off subtitle reuses the same resource key as the color tone Off preview.
                    preview.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF");
                    break;

                case UIType.Auto:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/67_auto motion plus_on(auto).json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/67_auto motion plus_on(auto).json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_AUTO");
                    break;

                case UIType.Custom:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/69_auto motion plus_custom.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/69_auto motion plus_custom.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_CUSTOM");
                    break;

                // Reached only for an integer cast outside 0 to 2. An empty string is returned and
                // nothing is serialized.
                default:
                    FSLogger.Debug($"Wrong type !!! : {type}");
                    return "";
            }

            return JsonConvert.SerializeObject(preview);
        }
    }
}
