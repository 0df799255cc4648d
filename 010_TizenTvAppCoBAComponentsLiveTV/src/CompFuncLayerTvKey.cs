/*
 * TV-key function layer whose children come from CacheFuncLayerTvKey. It listens to TVKeyManager
 * from construction and to SourceManager from SetID, and OnExit removes both. It reloads its
 * children directly, with no timer, when a TV key becomes enabled or the source list changes.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompFuncLayerTvKey : CompFuncLayerBase, ITVKeyStatusListener
    {
        public const string CLASS_ID = "s/livetv.func_layer.tv_key";
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        public CompFuncLayerTvKey(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Registration happens in the constructor, so TV-key events reach this instance even
            // before SetID has created m_control.
            Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);
        }

        ~CompFuncLayerTvKey()
        {
            FSLogger.Debug("CompFuncLayerTvKey Destructor " + ID);
        }

        public override void OnExit()
        {
            base.OnExit();

            Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);
            SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            m_control = new ComponentControl(this, new CacheFuncLayerTvKey(this));

            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);
        }

        public void OnTVKeyStatusChanged(bool isEnabled)
        {
            // A key becoming disabled triggers nothing here.
            if (isEnabled)
            {
                FSLogger.Debug("Reload Child");
                ReloadChild();
            }
        }

        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Debug(string.Format("[{0}][Event Received] {1}", InstanceID, sender));

            // reload layer
            ReloadChild();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFuncLayerTvKey(parent, instanceId);
        }
    }
}
