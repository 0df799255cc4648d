/*
 * Builds the clock launcher's UI JSON: Update loads the launcher resource text and adds an
 * extension object that marks it as a composition item.
 */
using System.Dynamic;

using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
    using Tizen.TV.Service.CoBA.BPI;

    internal sealed class ClockLauncherElement : Element
    {
        public ClockLauncherElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = ResourceClock.Data(ResourceClock.UIType.Launcher);
            JObject uiData = JObject.Parse(UIJson);
            JObject extension = new JObject();
            extension["composition_item"] = true;
            // JObject.Add throws if the resource JSON already has an "extension" key.
            uiData.Add("extension", extension);
            UIJson = uiData.ToString();
        }


    }
}
