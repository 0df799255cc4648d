/*
 * Returns the serialized preview for the all-settings tile. It uses one icon for both focus states
 * and leaves title and dim at their defaults.
 */
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceMore
    {
        public static string Data()
        {
            ResourcePreview resourcePreview = new ResourcePreview();
            resourcePreview.subtitle = ResourceSettingHelper.Text("TV_SID_QUICK_ALL_SETTINGS");
            resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/92_Settings.json");
            resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/92_Settings.json");
            return JsonConvert.SerializeObject(resourcePreview);
        }
    }
}
