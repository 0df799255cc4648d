/*
 * Function layer component for HTTP-controlled devices. SetID creates the control with a
 * CacheFuncLayerHttp cache and registers with the MBR manager, but only for an HDMI source. MBR
 * state changes then reload the children, so the cache re-reads the supported keys. OnExit
 * unregisters, so a layer that registered stops receiving events.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompFuncLayerHttp : CompFuncLayerBase, IMbrStateChangedListener
    {
        public const string CLASS_ID = "s/livetv.func_layer.http";

        public CompFuncLayerHttp(Component parent, string instanceId) : base(parent, LiveTVComponents.ID_LIVETV_FUNC_LAYER_HTTP, instanceId) {}
        ~CompFuncLayerHttp()
        {
            FSLogger.Debug("CompFuncLayerHttp Destructor " + ID);
        }

        public override void OnExit()
        {
            base.OnExit();
            // Called for every source, though only HDMI layers registered in SetID.
            Singleton<MbrManager>.GetInstance().UnregisterEventHandler(this);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            m_control = new ComponentControl(this, new CacheFuncLayerHttp(this));

            switch (Param.Source)
            {
                case ParamSource.HDMI:
                    Singleton<MbrManager>.GetInstance().RegisterEventHandler(this);
                    break;
                default:
                    break;
            }
        }

        public void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        {
            FSLogger.Debug(string.Format("[{0}] {1} {2} {3}", InstanceID, eventArgs.EventType, eventArgs.Source, eventArgs.OldSource));
            // Same HDMI test as in SetID, so layers that are not HDMI never reload here.
            if (Param.Source == ParamSource.HDMI)
            {
                /* Only HDMI supports MBR Commands */
                ReloadChild();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFuncLayerHttp(parent, instanceId);
        }
    }
}
