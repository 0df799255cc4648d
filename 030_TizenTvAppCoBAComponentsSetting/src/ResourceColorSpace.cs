/*
 * Provides the color space setting's strings and JSON preview. Text returns the label for the
 * settings entry. Data builds a ResourcePreview with a fixed title, the dim flag, and an icon and
 * subtitle picked from Auto, Native or Custom, then serializes it with Json.NET.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceColorSpace
    {
        /// <summary>
        /// One member, so Text has a single valid input.
        /// </summary>
        public enum TextType
        {
            ColorSpaceSetting = 0,
        };

        /// <summary>
        /// Implicit values: Auto = 0, Native = 1, Custom = 2. Auto comes first here, unlike the
        /// picture clarity enum, so the same integer means different modes in the two classes.
        /// </summary>
        public enum UIType
        {
            Auto = 0,
            Native,
            Custom
        };

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.ColorSpaceSetting:
                    return ResourceSettingHelper.Text("TV_SID_PICTURE_COLOR_SPACE_SETTINGS");
                default:
                    FSLogger.Debug($"Wrong type !!! : {type}");
                    return "";
            }
        }

        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();

            preview.title = ResourceSettingHelper.Text("SID_COLOR_SPACE");
            // The dim flag is copied unchanged and applies to every valid mode.
            preview.extension.dim = flagDim;

            switch (type)
            {
                case UIType.Auto:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/76_color space_auto.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/76_color space_auto.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_AUTO_MALEID");
                    break;

                case UIType.Native:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/78_color space_native.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/78_color space_native.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_NATIVE");
                    break;

                case UIType.Custom:
                    // The Custom subtitle reuses the same resource key as the picture clarity
                    // Custom preview.
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/77_color space_custome.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/77_color space_custome.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_CUSTOM");
                    break;

                // Only an out-of-range integer cast reaches this branch. It yields an empty string
                // instead of JSON.
                default:
                    FSLogger.Debug($"Wrong type !!! : {type}");
                    return "";
            }

            return JsonConvert.SerializeObject(preview);
        }
    }
}
