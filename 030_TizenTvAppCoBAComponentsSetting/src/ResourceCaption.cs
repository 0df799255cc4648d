/*
 * Provides the caption setting's strings and JSON preview. Text returns the label for its one
 * option. Data builds a ResourcePreview titled with the caption text, copies the dim flag, and
 * sets an Off or On subtitle with a matching icon before serializing it with Json.NET.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceCaption
    {
        public enum TextType
        {
            CaptionOption = 0,
        };

        /// <summary>
        /// Off = 0 and On = 1. Any other integer cast to this enum takes the default branch in
        /// Data.
        /// </summary>
        public enum UIType
        {
            Off = 0,
            On
        };

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.CaptionOption:
                    // The caption option label comes from the accessibility shortcuts resource
                    // key, not from a caption-specific key.
                    return ResourceSettingHelper.Text("UID_ACCESSIBILITY_SHORTCUTS");
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();

            preview.title = ResourceSettingHelper.Text("SID_CAPTION");

            // Dim is set before the switch, so it appears in the JSON for both valid states.
            preview.extension.dim = flagDim;
            switch (type)
            {
                case UIType.Off:
                    preview.subtitle = ResourceSettingHelper.Text("SID_OFF_KR_VOICE");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/49_caption_Off.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/49_caption_Off.json");
                    break;
                case UIType.On:
                    preview.subtitle = ResourceSettingHelper.Text("SID_ON_KR_VOICE");
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/48_caption_On.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/48_caption_On.json");
                    break;
                // Logs the unexpected value and returns an empty string, so callers must handle a
                // non-JSON result.
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }

            return JsonConvert.SerializeObject(preview);
        }

    }
}
