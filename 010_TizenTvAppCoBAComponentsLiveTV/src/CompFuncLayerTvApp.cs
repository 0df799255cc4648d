/*
 * Function layer for the TV-app case. SetID builds the control around CacheFuncLayerTvApp and
 * subscribes according to the source: RF listens for source-list changes, and TVPlus listens for
 * two installed-package config strings. OnExit removes both kinds of subscription. Run creates a
 * 500 ms timer. Each event posts OnReloadLayers through FSEventManager, which stops and restarts
 * that timer. OnTimer then reloads the children, elements and item together.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompFuncLayerTvApp : CompFuncLayerBase, IConfigStrListener, ITimer
    {
        public const string CLASS_ID = "s/livetv.func_layer.tv_app";

        /// <summary>
        /// Changed config values are compared with this string, and only an exact match causes a
        /// reload.
        /// </summary>
        private const string TVPLUS_PKG_NAME = "3201608010239";

        private static readonly uint TIMER_DELAY = 500;
        private CSTimer timer = null;
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        public CompFuncLayerTvApp(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompFuncLayerTvApp()
        {
            FSLogger.Debug("CompFuncLayerTvApp Destructor " + ID);
        }

        /// <summary>
        /// Both kinds of handler are unregistered whatever the source, so for non-RF sources the
        /// delegate passed here is still null.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PAN_USR_TVPLUS_INSTALLED_TPK_NAME, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PAN_USR_TVPLUS_INSTALLED_PKG_NAME, this);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            m_control = new ComponentControl(this, new CacheFuncLayerTvApp(this));

            switch (Param.Source)
            {
                case ParamSource.RF:
                    delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
                    SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);
                    break;

                case ParamSource.TVPlus:
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PAN_USR_TVPLUS_INSTALLED_TPK_NAME, this);
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PAN_USR_TVPLUS_INSTALLED_PKG_NAME, this);
                    break;

                default:
                    break;
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            FSLogger.Debug("Run Start");

            try
            {
                // The timer exists only after Run. Before Run, or if creation throws, timer stays
                // null and OnReloadLayers does nothing, so those events cause no reload.
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                timer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't create timer " + e.Message);
            }
        }

        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Debug(string.Format("[{0}][Event Received] {1}", InstanceID, sender));

            if (Param.Source == ParamSource.RF)
            {
                // reload layer
                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers, new FSEventManager.Object());
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.PAN_USR_TVPLUS_INSTALLED_TPK_NAME:
                case FSConfigAdapter.StrKey.PAN_USR_TVPLUS_INSTALLED_PKG_NAME:
                    // Either key reacts only when its new value equals TVPLUS_PKG_NAME. Other
                    // packages are ignored.
                    if (TVPLUS_PKG_NAME == changedValue)
                    {
                        FSLogger.Info(TVPLUS_PKG_NAME + " app is installed or uninstalled");
                        FSEventManager.Send<FSEventManager.Object>(OnReloadLayers, new FSEventManager.Object());
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Stopping and then starting the timer, rather than reloading at once, means repeated
        /// events restart it instead of each running a reload.
        /// </summary>
        private void OnReloadLayers(FSEventManager.Object obj)
        {
            if (timer != null)
            {
                timer.Stop(true);
                timer.Start();
            }
        }

        public bool OnTimer()
        {
            // CheckTime wraps the three reload steps under a label carrying this component's ID.
            using (new CheckTime("Reload child layers:" + ID))
            {
                ReloadChild();

                UpdateElements();

                UpdateItem();
            }

            return false;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFuncLayerTvApp(parent, instanceId);
        }
    }
}
