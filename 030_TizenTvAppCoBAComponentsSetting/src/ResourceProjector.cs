/*
 * Supplies localized labels for the projector settings and a serialized preview tile for them.
 * Text resolves a fixed string id per TextType through ResourceSettingHelper.Text. Data fills only
 * the subtitle and icons of a ResourcePreview and serializes it to JSON.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceProjector
    {
        public enum TextType
        {
            Projector,
            ProjectorSettings,
            ScreenAdjustment,
            Focus,
        };


        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.Projector:
                    return ResourceSettingHelper.Text("COM_SID_SCREEN_FIT");
                case TextType.ProjectorSettings:
                    return ResourceSettingHelper.Text("PJT_SID_CAAPR_PJT_SETTINGS");
                case TextType.ScreenAdjustment:
                    return ResourceSettingHelper.Text("COM_SID_SCREEN_ADJUSTMENT");
                case TextType.Focus:
                    return ResourceSettingHelper.Text("PJT_SID_CAMAR_FOCUS");
                default:
                    // string.Concat writes the enum by its name, the same result as ToString in
                    // the other resource classes.
                    FSLogger.Debug(string.Concat("Wrong type !!! : ", type));
                    return "";
            }
        }

        /// <summary>
        /// No title is set, so the serialized title is whatever ResourcePreview holds by default;
        /// both icon states share one json file.
        /// </summary>
        public static string Data()
        {
            var data = new ResourcePreview();

            data.subtitle = ResourceSettingHelper.Text("COM_SID_SCREEN_FIT");
            data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/93_E-manual.json");
            data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/93_E-manual.json");

            return JsonConvert.SerializeObject(data);
        }
    }
}
