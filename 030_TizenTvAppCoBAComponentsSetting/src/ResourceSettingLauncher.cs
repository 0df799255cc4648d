/*
 * Produces the voice id and the serialized launcher entry for Settings. Data fills a
 * ResourceCommon of type "System" with the localized title. It picks PNG icons on Tizen Lite and
 * SVG icons otherwise, then returns the result as JSON.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSettingLauncher
    {
        /// <summary>
        /// Returns the raw string id, not translated text.
        /// </summary>
        public static string VoiceName()
        {
            return "COM_TV_SID_SETTINGS";
        }

        private static readonly string FOCUSED_ICON_PNG = "eden_i_icon_settings_f.png";
        private static readonly string UNFOCUSED_ICON_PNG = "eden_i_icon_settings.png";
        private static readonly string FOCUSED_ICON_SVG = "eden_i_icon_settings_n.svg";
        private static readonly string UNFOCUSED_ICON_SVG = "eden_i_icon_settings_n.svg";

        public static string Data(int highContrast)
        {
            var data = new ResourceCommon();

            data.type = "System";
            data.title = ResourceSettingHelper.Text("COM_TV_SID_SETTINGS");
            // Both SVG constants name the same file, so on non-Lite builds the focused and
            // unfocused icons are identical.
            if (FSSystemProperty.IsTizenLite)
            {
                data.focused_icon = ResourceSettingHelper.GetResourcePath(FOCUSED_ICON_PNG);
                data.unfocused_icon = ResourceSettingHelper.GetResourcePath(UNFOCUSED_ICON_PNG);
            }
            else
            {
                data.focused_icon = ResourceSettingHelper.GetResourcePath(FOCUSED_ICON_SVG);
                data.unfocused_icon = ResourceSettingHelper.GetResourcePath(UNFOCUSED_ICON_SVG);
            }
            return JsonConvert.SerializeObject(data);
        }
    }
}
