/*
 * Shows one live TV input (RF tuner, TV Plus, or an external input such as HDMI, AV or component)
 * as a launcher component, with the input chosen by parsing the instance ID into a
 * LiveTVParameter. SetID parses that parameter and calls DetectBindService, which works out the
 * bound function and channel services and the preview DB key, and tracks the matching content
 * listener. Service list, signal, MBR, config, disclaimer, TV key and preview DB events all lead
 * to OnReloadLayers, which restarts a single 500 ms timer. OnTimer then redetects the binding and
 * reloads child layers, elements and the item. OnExit removes the handlers and preview entries
 * that the constructor and SetID set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Application.Window;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompLiveTV : Component, IContentStatusListener, ITimer, IConfigStrListener, ITVKeyStatusListener, IServiceListChangedListener, IDisclaimerChangedListener
                                            , ITvsSignalListener, IMbrStateChangedListener
    {
        /// <summary>
        /// Class identifier passed to the base constructor and to
        /// ExceptionCase.CheckSelectedAction.
        /// </summary>
        public const string CLASS_ID = "s/livetv";
        public LiveTVParameter Param { get { return this.param; } }
        /// <summary>
        /// Bound services and the preview DB key are rewritten on each DetectBindService call. They
        /// start as Unknown/null until the first SetID runs.
        /// </summary>
        public FuncService FuncService { get; private set; } = FuncService.Unknown;
        public ChannelService ChannelService { get; private set; } = ChannelService.Unknown;
        public string TVKeyOperatorName { get; private set; } = null;
        public string TVKeyOperatorLogo { get; private set; } = null;
        public string TVKeyOperatorSourceLogo { get; private set; } = null;
        public string PreviewDBAppID { get; private set; } = null;
        /// <summary>
        /// Delay in milliseconds for the reload timer. It is shared by every reload trigger, so
        /// events that arrive close together fold into one reload.
        /// </summary>
        private static readonly uint TimerDelay = 500;
        /// <summary>
        /// Created lazily by the first OnReloadLayers and reused after that. OnExit sets it to
        /// null.
        /// </summary>
        private CSTimer timer = null;
        private LiveTVParameter param = null;
        private PreviewManager previewManagerInstance = null;
        /// <summary>
        /// The delegate instance is kept so that UnsetEventHandlers can unregister the same object
        /// it registered.
        /// </summary>
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        public CompLiveTV(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompLiveTV v2.0 Constructor " + CLASS_ID + "/" + instanceId);
            previewManagerInstance = new PreviewManager();
            // SetID runs before the element is built, so this.param has already been parsed by the
            // time CompLiveTVElement receives it.
            SetID(InstanceID);
            Elements = new Element[] { new CompLiveTVElement(this, this.param) };
            CurrentElement = Elements[0];

            this.m_control = new ComponentControl(this, new CompCacheLiveTV(this));

            this.PriorityLoad = true;

            // Source list events are registered right away. The other handlers are passed to
            // FSEventManager.Send instead of being called inline, so they are set up through the
            // event manager.
            this.delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(this.delegateSourceListChangedEvent, false);
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                SetEventHandlers();
            }, null);
        }

        ~CompLiveTV()
        {
            FSLogger.Debug("CompLiveTV Destructor " + ID);
        }

        /// <summary>
        /// Cleans up in reverse of setup: event handlers first, then the preview DB listener and
        /// entry for the bound key, then the fixed "tvplus" entry when the source is TV Plus.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            this.UnsetEventHandlers();
            if (PreviewDBAppID != null)
            {
                this.previewManagerInstance?.UnregisterContentStatusListener(this, PreviewDBAppID);
                this.previewManagerInstance?.Remove(PreviewDBAppID, true, true);
            }
            if(this.param.Source == ParamSource.TVPlus)
            {
                this.previewManagerInstance?.UnregisterContentStatusListener(this, "tvplus");
                this.previewManagerInstance?.Remove("tvplus", true, true);
            }
            this.timer = null;
            this.previewManagerInstance = null;
        }

        /// <summary>
        /// The base ID is set first because ParseInstanceID reads InstanceID. On the first call
        /// param is still null, so no TV Plus listener is unregistered.
        /// </summary>
        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            if (param != null && this.param.Source == ParamSource.TVPlus)
            {
                this.previewManagerInstance?.UnregisterContentStatusListener(this, "tvplus");
            }
            // Replaces param with a freshly parsed one. Any listener tied to the old source has to
            // be removed above, before this line.
            this.ParseInstanceID();
            // to update content changed by event
            if (this.param.Source == ParamSource.TVPlus)
            {
                this.previewManagerInstance?.RegisterContentStatusListener(this, "tvplus");
                // Asks for a preview DB update for "tvplus" through the event manager, so the
                // content refresh does not happen inside SetID itself.
                FSEventManager.Send<FSEventManager.Object>(RequestPreviewDBUpdate, new FSEventManager.Object("tvplus"));
            }
            this.DetectBindService();
        }

        /// <summary>
        /// Registers for every event that can change what is shown. Source-specific keys depend on
        /// param.Source, which must already be parsed.
        /// </summary>
        private void SetEventHandlers()
        {
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.ResolutionChanged, this);
            Singleton<MbrManager>.GetInstance().RegisterEventHandler(this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.SELECTED_MVPD_ID, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.REGIONAL_MVPD_ID, this);

			string selectedMvpdId;
            // The REGIONAL_MVPD_ID value is compared with the preview DB key found at SetID. If
            // they differ, the layers could be out of date, so a reload is requested.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.REGIONAL_MVPD_ID, out selectedMvpdId);
            if (selectedMvpdId != PreviewDBAppID)
            {
                FSLogger.Error("selectedMVPD:[" + selectedMvpdId + "], PreviewDBAppID:[" + PreviewDBAppID + "]");
                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
            }

            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            // Only RF listens for TV key status. Only TV Plus listens for the two TV Plus config
            // keys.
            if (this.param.Source == ParamSource.RF)
            {
                Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);
            }
            else if (this.param.Source == ParamSource.TVPlus)
            {
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TVPLUS_READY, this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TVPLUS_CHANNEL_CHANGER_SHOW, this);
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSLogger.Debug("CompLiveTV Run Start");
        }

        /// <summary>
        /// Mirrors SetEventHandlers and also removes the source list delegate registered in the
        /// constructor. It uses param.Source for the same branch, so param must not change between
        /// registering and unregistering.
        /// </summary>
        private void UnsetEventHandlers()
        {
            SourceManager.GetInstance().UnregisterEventHandler(this.delegateSourceListChangedEvent);
            this.delegateSourceListChangedEvent = null;
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.ResolutionChanged, this);
            Singleton<MbrManager>.GetInstance().UnregisterEventHandler(this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.SELECTED_MVPD_ID, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.REGIONAL_MVPD_ID, this);

            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            if (this.param.Source == ParamSource.RF)
            {
                Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);
            }
            else if (this.param.Source == ParamSource.TVPlus)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.TVPLUS_READY, this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.TVPLUS_CHANNEL_CHANGER_SHOW, this);
            }
        }

        /// <summary>
        /// Builds a new parameter object each time, so no field from a previous instance ID carries
        /// over.
        /// </summary>
        private void ParseInstanceID()
        {
            this.param = new LiveTVParameter();
            LiveTVParameter.ResolveSourceValue(this.InstanceID, ref this.param);
            this.DumpLiveTVParameter();
        }

        private void DumpLiveTVParameter()
        {
            FSLogger.Debug("[LiveTV Parameter: " + this.ID + "]");
            FSLogger.Debug(string.Format("    - Source ({0}), HdmiPort ({1}/{2})", this.param.Source, this.param.HdmiPort, this.param.MbrIndex));
        }

        /// <summary>
        /// Finds the services bound to this source and the preview DB key. When the key changes,
        /// content listening moves from the old key to the new one. For example, going from "a" to
        /// "b" unregisters "a", registers "b" and requests an update for "b".
        /// </summary>
        private void DetectBindService()
        {
            FSLogger.Debug(string.Format("<<<< Detecting Binded Service to {0}.{1} >>>>", this.param.Source, this.param.HdmiPort));
            string prePreviewDBAppId = this.PreviewDBAppID;
            LiveTVLayer.GetBindedService(this.param, out FuncService outFunctionServiceType, out ChannelService outChannelServiceType, out string outPreviewDBAppID);
            this.FuncService = outFunctionServiceType;
            this.ChannelService = outChannelServiceType;
            this.PreviewDBAppID = outPreviewDBAppID;

            // Operator name and logos are filled only when the function service is TvKey and the
            // manager returns operator info. Otherwise only the name is cleared.
            if (this.FuncService == FuncService.TvKey && Singleton<TVKeyManager>.GetInstance().GetTVKeyOperatorInfo(out string dispName, out string dispLogo, out string dispSourceLogo))
            {
                FSLogger.Info(string.Format("<<<< {0}.{1} >>>> TVKey operator is enabled. [selected_mvpd] {2} ", this.param.Source, this.param.HdmiPort, this.PreviewDBAppID));
                this.TVKeyOperatorName = dispName;
                this.TVKeyOperatorLogo = dispLogo;
                this.TVKeyOperatorSourceLogo = dispSourceLogo;
            }
            else
            {
                this.TVKeyOperatorName = null;
            }
            FSLogger.Info(string.Format("<<<< '{0}': [Function] {1}, [Channel] {2}, [PDBKey] '{3}' >>>>", this.ID, this.FuncService, this.ChannelService, this.PreviewDBAppID));

            // A null or empty key on either side is skipped, so the first detection only registers
            // and losing the binding only unregisters.
            if (prePreviewDBAppId != this.PreviewDBAppID)

            {
                if (!string.IsNullOrEmpty(prePreviewDBAppId))
                {
                    this.previewManagerInstance?.UnregisterContentStatusListener(this, prePreviewDBAppId);
                }
                if (!string.IsNullOrEmpty(this.PreviewDBAppID))
                {
                    this.previewManagerInstance?.RegisterContentStatusListener(this, this.PreviewDBAppID);
                    FSEventManager.Send<FSEventManager.Object>(RequestPreviewDBUpdate, new FSEventManager.Object(this.PreviewDBAppID));
                }
            }
        }
        
        /// <summary>
        /// Runs from the event manager with the preview DB key in userdata. A missing object or a
        /// non-string payload is ignored.
        /// </summary>
        private void RequestPreviewDBUpdate(FSEventManager.Object obj)
        {
            var previewDBAppId = obj?.userdata as string;
            if (previewDBAppId != null)
            {
                this.previewManagerInstance?.Update(previewDBAppId);
            }
        }

        /// <summary>
        /// TV Plus tunes to the last TV Plus channel and records the originator. Other sources may
        /// first try an EPG launch before changing source. Both paths then pause the BPI and send a
        /// KPI event, unless they return early.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // Selection stops here when ExceptionCase rejects the action for this source.
            if (!ExceptionCase.CheckSelectedAction(CLASS_ID, this.param))
            {
                return;
            }

            if (param.Source == ParamSource.TVPlus)
            {
                SLiveUtil.TuneToLastTVPlus();
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.LAST_ORIGINATOR_ID, "eden-launcher");
            }
            else
            {
                SourceManager.GetInstance().GetCurrentSourceIDForLauncher(out string currentSourceID, out _);
                var targetSourceID = LiveTVUtil.GetSourceIDForSourceManager(this.param.Source, this.param.HdmiPort, this.param.MbrIndex);
                string svcID = null;
                // A service ID is looked up only when switching to another source. When the source
                // is already current, svcID stays null for the EPG launch check.
                if (currentSourceID != targetSourceID)
                {
                    svcID = Singleton<TVServiceManager>.GetInstance().GetLatestServiceID(Param.Source == ParamSource.RF);
                    FSLogger.Info("current and target source is different. Add svcid " + svcID);
                }
                FSLogger.Error("CurrentSourceID:" + currentSourceID + ", targetSourceID:" + targetSourceID + ", latest ServiceID for EPG: " + svcID);

                // If the EPG launch handles the selection, the method returns without changing
                // source, pausing the BPI or sending the KPI event.
                if (ExceptionCase.LaunchViaEPG(this.param.Source, "launch_livetv", svcID))
                {
                    return;
                }

                LaunchHelper.ChangeSource(param.Source, this.param.HdmiPort, this.param.MbrIndex, false, null);
            }

            BPIFactory.GetInstance().Pause();
            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// Asks for focus with priority 2 when the launcher's current source ID contains this
        /// instance ID, for example an instance ID that appears inside the current source ID
        /// string. Otherwise the base class decides.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            SourceManager.GetInstance().GetCurrentSourceIDForLauncher(out string currentSourceID, out string systemSourceType);
            FSLogger.Debug("GetCurrentSourceID:" + currentSourceID + ", SystemSourceType:" + systemSourceType);
            if (currentSourceID != null && currentSourceID.Contains(this.InstanceID) == true)
            {
                priority = 2;
                return true;
            }
            return base.WantToFocus(ref priority);
        }
        
        /// <summary>
        /// Preview DB callback. A reload is scheduled only for this component's own key, or for
        /// "tvplus" when the source is TV Plus.
        /// </summary>
        public void OnUpdate(string id)
        {
            FSLogger.Debug("PreviewDB has been updated : PdbID " + id + ", InstanceID: " + this.InstanceID);
            if (id == this.PreviewDBAppID)
            {
                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
            }
            else if(param.Source == ParamSource.TVPlus && id == "tvplus")
            {
                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
            }
        }

        public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        {
            FSLogger.Debug(string.Format("[{0}] ServiceCount: {1}", this.InstanceID, eventArgs.TotalServiceData));
            // A service list change that reports zero services does not schedule a reload.
            if(eventArgs.TotalServiceData != 0)
            {
                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
            }
        }

        public void OnTvsSignalReceived(SignalType type)
        {
            FSLogger.Info(string.Format("[TVS Signal Received] {0}", type));
            if (type == SignalType.ResolutionChanged)
            {
                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
            }
        }
        public void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        {
            FSLogger.Debug(string.Format("[{0}] {1} {2} {3}", InstanceID, eventArgs.EventType, eventArgs.Source, eventArgs.OldSource));
            // Only ADD and DELETE MBR events reload the layers. Other event types are only logged.
            if (eventArgs.EventType == MbrStateEvent.DELETE
               || eventArgs.EventType == MbrStateEvent.ADD)
            {
                FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
            }
        }

        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Debug(string.Format("[{0}][Event Received] {1}", this.InstanceID, sender));
            // Only AV, component and HDMI sources react, and they update elements and the item
            // directly instead of going through the reload timer.
            if (param.Source == ParamSource.AV || param.Source == ParamSource.COMP || param.Source == ParamSource.HDMI)
            {
                this.UpdateElements();
                this.UpdateItem();
            }
        }
        /// <summary>
        /// Both MVPD keys always schedule a reload. The two TV Plus keys do so only when the
        /// changed value equals the fixed string below.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("OnChange : " + changedValue);
            switch (key)
            {
                case FSConfigAdapter.StrKey.SELECTED_MVPD_ID:
                case FSConfigAdapter.StrKey.REGIONAL_MVPD_ID:
                    FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
                    break;
                case FSConfigAdapter.StrKey.TVPLUS_READY:
                case FSConfigAdapter.StrKey.TVPLUS_CHANNEL_CHANGER_SHOW:
                    if ("3201608010239".Equals(changedValue))
                    {
                        FSLogger.Info(string.Format("Reload layers by {0} / {1}", key, changedValue));
                        FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.Debug("Disclaimer Changed. register to reload children.");
            FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
        }

        public void OnTVKeyStatusChanged(bool isEnabled)
        {
            FSLogger.Debug(string.Format("OnTVKeyStatusChanged {0}", isEnabled));
            FSEventManager.Send<FSEventManager.Object>(OnReloadLayers);
        }

        /// <summary>
        /// Debounces reload requests. The first call creates the timer and sets this component as
        /// its handler. Later calls stop it and start it again, so a burst of events such as three
        /// within 100 ms leads to one OnTimer about 500 ms after the last event.
        /// </summary>
        private void OnReloadLayers(FSEventManager.Object obj)
        {
            try
            {
                if (this.timer == null)
                {
                    this.timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TimerDelay);
                    this.timer.SetHandler(this);
                }
                else
                {
                    this.timer.Stop(true);
                }
                this.timer.Start();
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't create timer " + e.Message);
            }
        }

        /// <summary>
        /// KPI content type, info and voice name all come from the parsed source, HDMI port and MBR
        /// index.
        /// </summary>
        public override string ContentType()
        {
            return LiveTVKPI.ContentType(this.param.Source);
        }

        public override string ContentInfo()
        {
            return LiveTVKPI.ContentInfo(this.param.Source, this.param.HdmiPort, this.param.MbrIndex);
        }

        public override string VoiceName()
        {
            return LiveTVUtil.GetVoiceName(this.param.Source, this.param.HdmiPort, this.param.MbrIndex);
        }

        /// <summary>
        /// Factory that creates the component for a parent and instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLiveTV(parent, instanceId);
        }

        /// <summary>
        /// Reload sequence in dependency order. Binding detection comes first because child layers
        /// and elements depend on the updated services and key. Each step's timing is checked by
        /// CheckTime.
        /// </summary>
        public bool OnTimer()
        {
            using (CheckTime checkTime = new CheckTime("Reload child layers:" + this.ID))
            {
                this.DetectBindService();
                checkTime.Check();
                this.ReloadChild();
                checkTime.Check();
                this.UpdateElements();
                checkTime.Check();
                this.UpdateItem();
                checkTime.Check();
            }
            // Returns false on every call.
            return false;
        }
    }

}
