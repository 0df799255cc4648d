/*
 * Builds the JSON for a "Layer" entry that shows an item separator and takes its title from key
 * COM_BDP_SID_SOUND_MODE_TEXT, serialized from a ResourceCommon.
 */
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSettingSoundOutputLayer
    {
        public static string Data()
        {
            var data = new ResourceCommon();
            data.type = "Layer";
            data.item_separator = true;
            data.title = ResourceSettingHelper.Text("COM_BDP_SID_SOUND_MODE_TEXT");
            return JsonConvert.SerializeObject(data);
        }
    }
}
