/*
 * Element for a single function key that keeps the function name from its instance ID. On each
 * Update it loads preview UI JSON from the key "FUNC_" plus that name, for example "FUNC_Record",
 * logs it, and extracts the title using the name.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceFunctionElement : Element
    {
        private string functionKey;
        public string title;

        public CompSourceFunctionElement(Entity entity, string instanceID) : base(entity)
        {
            functionKey = instanceID;
        }

        public override void Update()
        {
            UIJson = ResourceSource.SourceLauncherPreview(ResourceKeyForFunction(functionKey));
            FSLogger.Debug(UIJson);
            title = CompSourceCommon.ExtractTitle(functionKey, UIJson, functionKey);
        }

        private string ResourceKeyForFunction(string functionType)
        {
            return "FUNC_" + functionType;
        }
    }
}
