/*
 * Launcher element whose UI JSON comes from ResourceSettingLauncher for the current QUICK_SETTING
 * value, with a top-level "extension" object that sets composition_item to true.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    sealed class SettingLauncherElement : Element
    {
        public SettingLauncherElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            int settingType;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.QUICK_SETTING, out settingType);

            UIJson = ResourceSettingLauncher.Data(settingType);
            // The resource text must be a JSON object with no top-level "extension" property:
            // JObject.Parse throws on anything else, and JObject.Add throws when the name already
            // exists.
            JObject json = JObject.Parse(UIJson);
            JObject extension = new JObject();
            extension.Add("composition_item", true);

            json.Add("extension", extension);
            UIJson = json.ToString();
        }
    }
}
