/*
 * Function layer component for a data service. Alloc is the factory entry. SetID calls the base to
 * set the ID, then creates the control with a CacheFuncLayerDataService cache that lists its
 * children.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompFuncLayerDataService : CompFuncLayerBase
    {
        public const string CLASS_ID = LiveTVComponents.ID_LIVETV_FUNC_LAYER_DATA_SERVICE;
        public CompFuncLayerDataService(Component parent, string instanceId)
            : base(parent, LiveTVComponents.ID_LIVETV_FUNC_LAYER_DATA_SERVICE, instanceId) { }
        ~CompFuncLayerDataService()
        {
            FSLogger.Debug("CompFuncLayerDataService Destructor " + ID);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            // Created after base.SetID, so the control is bound to this component once its ID is
            // set.
            m_control = new ComponentControl(this, new CacheFuncLayerDataService(this));
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFuncLayerDataService(parent, instanceId);
        }
    }
}
