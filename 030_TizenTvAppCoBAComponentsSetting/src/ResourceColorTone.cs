/*
 * Builds the JSON preview for the color tone setting. Data fills a ResourcePreview with a fixed
 * title, the caller's dim flag, and an icon and subtitle picked from five tones, then serializes
 * it with Json.NET. There is no Text method for this setting.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceColorTone
    {
        /// <summary>
        /// Implicit values run from Off = 0 to Warm2 = 4.
        /// </summary>
        public enum UIType
        {
            Off = 0,
            Cool,
            Standard,
            Warm1,
            Warm2
        };

        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();

            preview.title = ResourceSettingHelper.Text("SID_COLOR_TONE_KR_KR");
            // Dim is set before the switch, so every valid tone carries it in the JSON.
            preview.extension.dim = flagDim;

            switch (type)
            {
                case UIType.Off:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/94_color tone_off.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/94_color tone_off.json");
                    // The Off subtitle reuses the same resource key as the picture clarity Off
                    // preview.
                    preview.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF");
                    break;

                case UIType.Cool:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/62_color tone_cool.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/62_color tone_cool.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_COOL");
                    break;

                case UIType.Standard:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/63_color tone_standard.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/63_color tone_standard.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_STANDARD_MALEID");
                    break;

                // Warm1 and Warm2 share the same icon file and differ only in their subtitle key.
                case UIType.Warm1:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/64_color tone_warm.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/64_color tone_warm.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_WARM1");
                    break;

                case UIType.Warm2:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/64_color tone_warm.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/64_color tone_warm.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_WARM2");
                    break;

                // Reached for any integer cast outside 0 to 4. It logs the value and returns an
                // empty string.
                default:
                    FSLogger.Debug($"Wrong type !!! : {type}");
                    return "";
            }

            return JsonConvert.SerializeObject(preview);
        }
    }
}
