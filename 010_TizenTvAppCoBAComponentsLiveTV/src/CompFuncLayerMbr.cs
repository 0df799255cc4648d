/*
 * Function layer component for MBR-controlled devices. SetID creates the control with a
 * CacheFuncLayerMbr cache and registers with the MBR manager for AV, COMP and HDMI sources. On an
 * MBR state change only an HDMI layer reloads its children, so AV and COMP layers keep their cards
 * even though they are registered. OnExit unregisters the handler.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompFuncLayerMbr : CompFuncLayerBase, IMbrStateChangedListener
    {
        public const string CLASS_ID = LiveTVComponents.ID_LIVETV_FUNC_LAYER_MBR;

        public CompFuncLayerMbr(Component parent, string instanceId) : base(parent, LiveTVComponents.ID_LIVETV_FUNC_LAYER_MBR, instanceId) {}
        ~CompFuncLayerMbr()
        {
            FSLogger.Debug("CompFuncLayerMbr Destructor " + ID);
        }

        public override void OnExit()
        {
            base.OnExit();
            Singleton<MbrManager>.GetInstance().UnregisterEventHandler(this);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            m_control = new ComponentControl(this, new CacheFuncLayerMbr(this));

            // These are the sources for which CacheFuncLayerMbr can fetch a key map; other sources
            // get no events.
            switch (Param.Source)
            {
                case ParamSource.AV:
                case ParamSource.COMP:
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

            // The event's source is only logged; the reload depends on this layer's own source.
            if (Param.Source == ParamSource.HDMI)
            {
                /* Reload MBR Preview Layer */
                ReloadChild();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFuncLayerMbr(parent, instanceId);
        }
    }
}
