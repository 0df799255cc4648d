/*
 * Update rebuilds the element's UI description as a fixed JSON object (title, type, hide priority)
 * and stores its text in UIJson.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Com.Quavilor.TV.Aod
{
    public class AodFirstScreenElement : Element
    {
        public AodFirstScreenElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }
        
        public override void Update()
        {
            Newtonsoft.Json.Linq.JObject uiJson = new Newtonsoft.Json.Linq.JObject();
            uiJson.Add("title", "Aod");
            uiJson.Add("type", "Config");
            uiJson.Add("hide_priority", "window");
            // JObject.ToString produces indented JSON, not compact output.
            UIJson = uiJson.ToString();
        }
    }
}
