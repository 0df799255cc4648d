/*
 * Builds the JSON preview for the digital output audio format setting. Data fills a new
 * ResourcePreview with a fixed title, the caller's dim flag, and an icon and subtitle picked by
 * the requested mode, then serializes it with Json.NET.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceAudioFormat
    {
        /// <summary>
        /// Members take the implicit values 0, 1 and 2, so an integer 2 cast to UIType selects the
        /// pass-through preview.
        /// </summary>
        public enum UIType
        {
            Pcm = 0,
            Auto,
            PassThrough
        };

        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();

            preview.title = ResourceSettingHelper.Text("TV_SID_SOUND_DIGITAL_OUTPUT_AUDIO_FORMAT");
            // The dim flag is set before the switch, so it reaches the JSON for every valid mode.
            preview.extension.dim = flagDim;

            switch (type)
            {
                case UIType.Pcm:
                    // Focused and unfocused icons use the same resource file in each mode.
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/65_digital output_pcm.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/65_digital output_pcm.json");
                    preview.subtitle = ResourceSettingHelper.Text("SID_PCM");
                    break;
                case UIType.Auto:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/124_digital output_auto.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/124_digital output_auto.json");
                    preview.subtitle = ResourceSettingHelper.Text("COM_SID_AUTO");
                    break;
                case UIType.PassThrough:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/125_digital output_pass-through.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/125_digital output_pass-through.json");
                    preview.subtitle = ResourceSettingHelper.Text("TV_SID_SOUND_PASS_THROUGH");
                    break;
                // Reached only for an integer cast outside 0 to 2. The caller then gets an empty
                // string instead of JSON.
                default:
                    FSLogger.Debug($"Wrong type !!! : {type}");
                    return "";
            }

            return JsonConvert.SerializeObject(preview);
        }
    }
}
