using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// @defgroup LiveTVCview
    /// LiveTVCview
    /// @ingroup LiveTVUI

    /// @defgroup LiveTVCviewModel
    /// LiveTVCviewModel
    /// @ingroup LiveTVCview

    /// @class CompChLayerContextAware
    ///
    /// @brief ContextAware Channel Layer For LivewTV
    ///
    /// Channel Layer For LivewTV
    /// @ingroup LiveTVCviewModel
    public class CompChLayerContextAware : CompChLayerBase, ITitleUpdate, IServiceListChangedListener, IMbrStateChangedListener, IDisclaimerChangedListener, ISLiveEventListener, IContextAwareEventListener
    {
        /// @brief ComponentID
        public const string CLASS_ID = "s/livetv.ch_layer.context_aware";

        /// @brief Owner component ClassID is livetv.ch_layer.context_aware
        /// @param parent Parent component
        /// @param instanceId ID instance of "s/livetv.ch_layer.context_aware", the format should be {ép/}s/livetv.ch_layer.context_aware[.{Channel Menu Type}]
        /// @return CompChLayerContextAware instance
        public CompChLayerContextAware(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
        }

        /// @brief Destructor of CompChLayerContextAware
        ~CompChLayerContextAware()
        {
            FSLogger.Debug("CompChLayerContextAware Destructor " + ID);
        }

        /// @copydoc Component::OnExit()
        public override void OnExit()
        {
            base.OnExit();
            // The handlers registered in SetID are released here. Otherwise the singleton managers
            // would keep this component alive and go on calling it after exit.
            Singleton<SLiveManager>.GetInstance().UnregisterEventHandler(this);
            Singleton<ContextAwareChManager>.GetInstance().UnregisterEventHandler(this, Param.SourceType);
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
            Singleton<MbrManager>.GetInstance().UnregisterEventHandler(this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);

        }

        /// @copydoc Entity::SetID()
        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            // The control and cache are created per instance ID, because the cache reads Param,
            // which ParseInstanceID fills from the ID.
            m_control = new CompControlChLayerContextAware(this, new CacheChLayerContextAware(this));
            Singleton<SLiveManager>.GetInstance().RegisterEventHandler(this);
            // Registration is keyed by this layer's SourceType. Param must already be parsed here,
            // and OnExit must unregister with the same SourceType.
            Singleton<ContextAwareChManager>.GetInstance().RegisterEventHandler(this, Param.SourceType);
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
            Singleton<MbrManager>.GetInstance().RegisterEventHandler(this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
        }

        /// @copydoc Entity::ParseInstanceID()
        protected override void ParseInstanceID()
        {
            Param = new LiveTVParameter();
            LiveTVParameter.ResolveSourceValue(InstanceID, ref Param);
            DumpLiveTVParameter();
        }


        /// @copydoc Entity::Run()
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSLogger.Debug("Run Start");

           
            try
            {
                // If the timer cannot be created, the error is only logged and Run completes, so
                // the layer still works without ReloadTimer.
                ReloadTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                ReloadTimer.SetHandler(this);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("Can't create timer " + e.Message);
            }
        }

        /// @fn void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        /// @brief Implementation of interface IServiceListChangedListener
        /// @param eventArgs Event parameter
        public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        {
            FSLogger.Debug(string.Format("[{0}] ServiceCount: {1}", InstanceID, eventArgs.TotalServiceData));
            // Events can arrive before SetID has created the control. In that case the event is
            // ignored.
            if (m_control == null)
            {
                FSLogger.Debug("m_control of " + ID + " is null");
            }
            else if (Param.Source == ParamSource.RF)
            {
                // Update channel order in default ch
                foreach (Component component in m_control.listComponent)
                {
                    // Default-channel children are refreshed first so their order reflects the new
                    // list before this layer and its siblings reload.
                    if (component is CompDefaultCh)
                    {
                        component.CurrentElement.Update();
                        component.UpdateItem();
                    }
                }
                CurrentElement.Update();
                UpdateItem();

                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers, new FSEventManager.Object());
            }
            else
            {
                FSLogger.Debug("Nothing to do.");
            }
        }

        /// @fn void OnContextAwareEvent(ContextAwareEventType eventType, SourceType source)
        /// @brief Implementation of interface IContextAwareEventListener
        /// @param eventType ContextAware EventType
        /// @param source SourceType
        public void OnContextAwareEvent(ContextAwareEventType eventType, SourceType source)
        {
            FSLogger.Debug(string.Format("[{0}][Event Received] {1}/{2}", InstanceID, eventType, source));

            // The manager delivers events for any source. Only events for this layer's own source
            // are handled.
            if (source != Param.SourceType)
            {
                return;
            }

            switch (Param.Source)
            {
                // RF and HDMI layers both reload, while other sources ignore the event.
                case ParamSource.RF:
                case ParamSource.HDMI:
                    FSEventManager.Send<FSEventManager.Object>(OnReloadLayers, new FSEventManager.Object());
                    break;
            }
        }

        /// @fn void OnSLiveEvent(SLiveEventArgs eventArgs)
        /// Handle SLive Event from SLiveManager
        /// @param eventArgs Event parameter
        ///@sa SLiveEventArgs
        ///@sa SLiveEventTriggerType
        public void OnSLiveEvent(SLiveEventArgs eventArgs)
        {
            FSLogger.Debug(string.Format("[{0}] EventName {1}", InstanceID, eventArgs.EventName));

            if (eventArgs.EventName == HybridcastEvent.EVENT_PRESENT_MSO_DATA_UPDATED)
            {
                // Unlike OnServiceListChanged, m_control is not checked here.
                foreach (Component component in m_control.listComponent)
                {
                    if (component is CompDefaultCh)
                    {
                        component.UpdateAll();
                    }
                }
                CurrentElement.Update();
                UpdateItem();

                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers, new FSEventManager.Object());
            }
        }

        /// @fn void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        /// @brief Implementation of interface IMbrStateChangedListener
        /// @param eventArgs Event parameter
        public void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        {
            FSLogger.Debug(string.Format("[{0}] {1} {2} {3}", InstanceID, eventArgs.EventType, eventArgs.Source, eventArgs.OldSource));

            // A change of MBR source changes which channels an RF or HDMI layer shows, so both
            // reload.
            if (Param.Source == ParamSource.HDMI || Param.Source == ParamSource.RF)
            {
                // Source of MBR has been updated
                CurrentElement.Update();
                UpdateItem();

                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers, new FSEventManager.Object());
            }
        }

        /// @fn void OnDisclaimerChanged(object arg)
        /// @brief Implementation of interface IDisclaimerChangedListener
        /// @param arg transfering arguments
        public void OnDisclaimerChanged(object arg)
        {
            // A consent change switches both the channel type used in GetItems and the title
            // chosen in UpdateTitleText.
            FSLogger.Debug("Update Layer Title Text: " + InstanceID);
            CurrentElement.Update();
            UpdateItem();
        }

        /// @fn void UpdateTitleText()
        ///ITitleUpdate Implementations
        ///update TitleText received event from TitleUpdate
        public void UpdateTitleText()
        {
            ChLayerElement chLayerEle = CurrentElement as ChLayerElement;
            if (chLayerEle == null)
            {
                return;
            }

            bool isEnabledLayer = false;
            // The title is shown only if at least one child came from the context-aware list. That
            // is detected by the type name embedded in the child's instance ID by the cache.
            List<Component> children = ChildAll();
            if (children != null)
            {
                foreach (Component component in children)
                {
                    // Component has instance id which is same with param type in instance id
                    if (component.InstanceID.Contains(ParamDefChType.MostWatched.ToString()) || component.InstanceID.Contains(ParamDefChType.Recent.ToString()))
                    {
                        isEnabledLayer = true;
                        break;
                    }
                }
            }

            if (!isEnabledLayer)
            {
                // A layer that holds only Default channels gets no title.
                chLayerEle.TitleText = null;
            }
            else if(Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeViewing())
            {
                chLayerEle.TitleText = ResourcePreviewLayer.Text(ResourcePreviewLayer.TextType.MostWatched);
            }
            else
            {
                chLayerEle.TitleText = ResourcePreviewLayer.Text(ResourcePreviewLayer.TextType.Recent);
            }

            FSLogger.Debug("Current Title Text: [" + ID + "] -> '" + chLayerEle.TitleText + "'");
        }

        /// @fn public static Component Alloc(Component parent, String instanceId)
        /// @brief Alloc Function
        /// @param parent Parent component
        /// @param instanceId ID instance of "s/livetv.ch_layer.context_aware", the format should be {ép/}s/livetv.ch_layer.context_aware[.{Channel Menu Type}]
        /// @return CompChLayerContextAware instance
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompChLayerContextAware(parent, instanceId);
        }

        /// @brief Delay Time
        private static readonly uint TIMER_DELAY = 500;
    }
    /// @class CompControlChLayerContextAware
    ///
    /// @ingroup LiveTVCviewModel
    internal class CompControlChLayerContextAware : ComponentControl
    {
        /// @brief Constructor of CompControlChLayerContextAware
        ///
        /// Constructor of CompControlChLayer
        /// @param comp owner component
        /// @param list CacheChLayerContextAware
        public CompControlChLayerContextAware(Component comp, ComponentCache list) : base(comp, list)
        {
            // The cast throws if comp is not a CompChLayerContextAware. SetID always passes the
            // owning layer.
            compChLayer = (CompChLayerContextAware)comp;
        }

        /// @fn public override void OnAddComponent(Component comp)
        /// @brief Add a component.
        /// @param comp Add component in Channel Layer
        /// Add a component.
        public override void OnAddComponent(Component comp)
        {
            base.OnAddComponent(comp);
            compChLayer.CurrentElement.Update();
            // Each added child can change whether a MostWatched or Recent child exists, so the
            // element and title are refreshed per addition.
            compChLayer.UpdateItem();
        }
        private CompChLayerContextAware compChLayer = null;
    }
}
