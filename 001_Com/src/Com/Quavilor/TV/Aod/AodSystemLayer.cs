/*
 * Defines the AOD system layer and its item list; the layer's control gets a cache whose only item
 * is "s/autobluetooth".
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Com.Quavilor.TV.Aod
{
    public class CompAodAppLayerSystemLayerCache : ComponentCache
    {
        public CompAodAppLayerSystemLayerCache() { }
        public override bool GetItems(out string[] items)
        {
            items = new string[] {
                "s/autobluetooth"
              };
            return true;
        }
    }
    public class AodSystemLayer : ComponentSystemLayerBase
    {
        /// <summary>
        /// CLASS_ID here is the one inherited from ComponentSystemLayerBase, the same ID that
        /// AodCompFirstScreenCache lists first.
        /// </summary>
        public AodSystemLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompAodAppLayerSystemLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new AodSystemLayer(parent, instanceId);
        }
    }
}
