/*
 * Defines an element whose Update always sets its UI JSON to an empty string.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Com.Quavilor.TV.Aod
{
    public class AppLayerElement : Element
    {
        /// <summary>
        /// Passes parent and the optional json, null by default, unchanged to the Element
        /// constructor.
        /// </summary>
        public AppLayerElement(Entity parent, string json = null) : base(parent, json) { }

        public override void Update()
        {
            UIJson = "";
        }
    }
}
