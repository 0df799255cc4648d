/*
 * Connects a system-layer component to its SystemLayerCache. CompSystemLayerCache exposes the
 * cache's components as the item list for a ComponentControl, SystemLayerElement produces the
 * layer's UI JSON, and ComponentSystemLayer creates and wires both and resets the cache on
 * ReloadSmartHub.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CompSystemLayerCache : ComponentCache
    {
        SystemLayerCache layerSystem = null;
        public CompSystemLayerCache(SystemLayerCache cache)
        {
            layerSystem = cache;
        }
        public override bool GetItems(out string[] items)
        {
            // Copies the cache's current components into a new array and always reports success.
            items = this.layerSystem.Components().ToArray();
            return true;
        }
    }
    class SystemLayerElement : Element
    {
        public SystemLayerElement(Entity parent, string json = null) : base(parent, json) { }

        public override void Update()
        {
            var ui = new Newtonsoft.Json.Linq.JObject();
            // Builds a Layer object whose composition is a hamburger object with an unfocused_icon
            // path, and stores its string form in UIJson.
            ui.Add("type", "Layer");

            var hamburger = new Newtonsoft.Json.Linq.JObject();
            hamburger.Add("type", "hamburger");
            // The icon file is a PNG on Tizen Lite and an SVG otherwise.
            hamburger.Add("unfocused_icon", ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "eden_lt_icon_ham." + (FSSystemProperty.IsTizenLite ? "png" : "svg")));

            ui.Add("composition", hamburger);
            UIJson = ui.ToString();
            FSLogger.Debug("UIJson: [" + UIJson + "]");
        }
    }

    internal class ComponentSystemLayer : ComponentSystemLayerBase
    {
        SystemLayerCache layerSystem = null;

        public ComponentSystemLayer(Component parent, string instanceId) : base(parent, ComponentSystemLayerBase.CLASS_ID, instanceId)
        {
            // The same SystemLayerCache instance backs both the control's item list and the reset
            // done by ReloadSmartHub.
            this.layerSystem = new SystemLayerCache(this);
            this.m_control = new ComponentControl(this, new CompSystemLayerCache(layerSystem));
            Elements = new Element[] { new SystemLayerElement(this) };
            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new ComponentSystemLayer(parent, instanceId);
        }
        public override void ReloadSmartHub(bool force = false)
        {
            layerSystem.Reset(true);
        }
    }

}
