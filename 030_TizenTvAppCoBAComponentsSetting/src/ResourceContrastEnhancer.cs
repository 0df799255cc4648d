/*
 * Builds the quick-setting preview for the contrast enhancer tile: Data picks an icon animation
 * and subtitle for the requested level, fills a new ResourcePreview, and returns it serialized as
 * a JSON string. An unknown level produces an empty string instead of JSON, so callers must be
 * ready for "".
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceContrastEnhancer
    {
        /// <summary>
        /// The integer values are explicit, so an int cast from 0, 1 or 2 selects the matching case
        /// in Data, and any other cast value reaches the default branch.
        /// </summary>
        public enum UIType : int
        {
            Off = 0,
            Low = 1,
            High = 2
        };

        /// <summary>
        /// flagDim is copied into extension.dim unchanged whatever the level. Each call creates a
        /// fresh ResourcePreview, so no state carries over between calls.
        /// </summary>
        public static string Data(UIType type, bool flagDim)
        {
            ResourcePreview resourcePreview = new ResourcePreview();
            resourcePreview.title = ResourceSettingHelper.Text("TV_SID_CONTRAST_ENHANCER");
            resourcePreview.extension.dim = flagDim;
            switch(type)
            {
                case UIType.Off:
                {
                    resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/79_contrast enhancer_off.json");
                    resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/79_contrast enhancer_off.json");
                    // The menu language is read only for the Off level. When it equals exactly
                    // "sk_SK.utf8", the Off subtitle comes from a different string key; every
                    // other language uses the general off key.
                    string resultLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
                    if(resultLanguage == "sk_SK.utf8")
                    {
                        resourcePreview.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
                    }
                    else
                    {
                        resourcePreview.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF");
                    }
                    break;
                }
                case UIType.Low:
                {
                    resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/80_contrast enhancer_low.json");
                    resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/80_contrast enhancer_low.json");
                    resourcePreview.subtitle = ResourceSettingHelper.Text("SID_LOW");
                    break;
                }
                case UIType.High:
                {
                    resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/81_contrast enhancer_high.json");
                    resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/81_contrast enhancer_high.json");
                    resourcePreview.subtitle = ResourceSettingHelper.Text("SID_HIGH");
                    break;
                }
                default:
                {
                    FSLogger.Debug(string.Format("Wrong type !!! : {0}", type));
                    return "";
                }
            }
            return JsonConvert.SerializeObject(resourcePreview);
        }
    }
}
