/*
 * Function layer component for RVU. Alloc creates it, and SetID attaches a control whose
 * CacheFuncLayerRvu cache yields the fixed Home, EPG and Recording children. It registers no event
 * handler.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompFuncLayerRvu : CompFuncLayerBase
    {
        public const string CLASS_ID = LiveTVComponents.ID_LIVETV_FUNC_LAYER_RVU;
        public CompFuncLayerRvu(Component parent, string instanceId)
            : base(parent, LiveTVComponents.ID_LIVETV_FUNC_LAYER_RVU, instanceId) { }
        ~CompFuncLayerRvu()
        {
            FSLogger.Debug("CompFuncLayerRvu Destructor " + ID);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            m_control = new ComponentControl(this, new CacheFuncLayerRvu(this));
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFuncLayerRvu(parent, instanceId);
        }
    }
}
