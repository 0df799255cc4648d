/*
 * Builds the JSON preview entry for the store demo setting: its subtitle comes from key
 * TV_SID_OOBE_RETAIL_MODE, and the focused and unfocused icons use the same animation file.
 */
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceStoreDemo
    {
        public static string Data()
        {
            var data = new ResourcePreview();

            data.subtitle = ResourceSettingHelper.Text("TV_SID_OOBE_RETAIL_MODE");
            data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/61_store demo.json");
            data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/61_store demo.json");

            return JsonConvert.SerializeObject(data);
        }
    }
}
