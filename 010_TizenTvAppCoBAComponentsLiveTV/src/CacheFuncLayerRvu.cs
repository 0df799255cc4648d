/*
 * Gives an RVU function layer a fixed set of three children: Home, EPG and Recording. Each is a
 * component ID under the RVU function class with instance "<source>.<function>". It returns false
 * only when the component is not an RVU layer.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CacheFuncLayerRvu : ComponentCache
    {
        public CacheFuncLayerRvu(CompFuncLayerRvu component) : base(component) { }

        public override bool GetItems(out string[] items)
        {
            CompFuncLayerRvu data = m_component as CompFuncLayerRvu;
            if (data == null)
            {
                items = null;
                return false;
            }

            // Built from the source alone, with no device query, so a valid layer always gets
            // exactly these three items.
            items = new string[]
            {
                Component.ComponentID(LiveTVComponents.ID_LIVETV_FUNC_RVU, string.Format("{0}.{1}", data.Param.Source, ParamFunction.Home)),
                Component.ComponentID(LiveTVComponents.ID_LIVETV_FUNC_RVU, string.Format("{0}.{1}", data.Param.Source, ParamFunction.EPG)),
                Component.ComponentID(LiveTVComponents.ID_LIVETV_FUNC_RVU, string.Format("{0}.{1}", data.Param.Source, ParamFunction.Recording)),
            };

            FSLogger.Debug(string.Format("Children [{0}] [Count {1}]", m_component.InstanceID, items.Length));
            foreach (string child in items)
            {
                FSLogger.Debug("Child: " + child);
            }
            return true;
        }
    }
}
