/*
 * Represents one input source as a component, holding the SourceInfo looked up from SourceManager
 * and changing to that source when selected. Visibility follows the source's connection state,
 * unless multi-screen layer support is on and the multi-view top-app list names this source type.
 * The four-argument constructor stores SourceInfo, sets up multi-view config listening and
 * subscribes to SourceManager's source-list events, and OnExit undoes both. Source-list events go
 * through HandleSourceListChangedEvent, which may rename the instance, refresh SourceInfo and
 * menus, or queue a reload. Menu code calls CheckMenuEnabler and the Delegate* methods, whose
 * virtual hooks subclasses override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Tizen.Tv.App.CoBA.Components.Source.ResourceSource;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceBase : Component, IMenuEnabler, IMenuDelegator, IAdditionalConfigStrListener
    {
        /// <summary>
        /// Guards addedToHomeSourceID, which is static and shared by every source instance, so it
        /// holds only the latest add-to-home outcome from any of them.
        /// </summary>
        private static object lockForAddToHome = new object();
        private static string addedToHomeSourceID = null;
        /// <summary>
        /// Config key watched only when IsSupportMSLayer is true; its string value is handed to
        /// OnChange.
        /// </summary>
        private static readonly string MULTIVIEW_TOPAPPLIST = "memory/multiscreen/topapplist";

        /// <summary>
        /// Stays null until UpdateSourceInfo gets a non-null value; the three-argument constructor
        /// leaves it null.
        /// </summary>
        public SourceInfo SourceInfo { get; private set; } = null;

        /// <summary>
        /// Kept so OnExit can unregister the same delegate instance that the constructor
        /// registered.
        /// </summary>
        protected SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        /// <summary>
        /// Created in the four-argument constructor and cleared in OnExit; AddToHome and
        /// IsDuplicatedChild check it for null, so after exit they return false.
        /// </summary>
        protected AppListManager alm = null;

        /// <summary>
        /// Chooses whether OnSelected changes the source before base.OnSelected (true) or after it
        /// (false).
        /// </summary>
        protected bool SourceChangeFirstMode { get; set; } = true;

        /// <summary>
        /// Set once in InitializeMSLayer; gates every register, unregister and OnChange step for
        /// the multi-view config key.
        /// </summary>
        protected bool IsSupportMSLayer { get; set; } = false;

        public CompSourceBase(Component parent, string classId, string instanceId, SourceInfo sourceInfo) : base(parent, classId, instanceId)
        {
            alm = new AppListManager();

            // UpdateSourceInfo runs before InitializeMSLayer, so its UpdateMSLayer call does
            // nothing yet because IsSupportMSLayer is still false; InitializeMSLayer then sets the
            // flag and registers.
            UpdateSourceInfo(sourceInfo);

            InitializeMSLayer();

            // The duplication check here only logs; it does not stop construction or change state.
            if (IsDuplicated() && IsOriginalComponent() == false)
            {
                FSLogger.Info("Duplicated : [" + ID + "]");
            }

            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);

        }

        /// <summary>
        /// This constructor creates no alm, sets no SourceInfo and registers no handlers; OnExit
        /// copes because the delegate is null and IsSupportMSLayer stays false.
        /// </summary>
        public CompSourceBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }

        /// <summary>
        /// The current element's OnExit runs before base.OnExit, and cleanup of listeners follows
        /// both.
        /// </summary>
        public override void OnExit()
        {
            // Element.OnExit
            (CurrentElement as CompSourceElementBase)?.OnExit();

            base.OnExit();

            FSLogger.Info("[" + ID + "]");

            FinalizeMSLayer();

            // The null check covers instances from the three-argument constructor, and clearing
            // the field keeps a second OnExit from unregistering again.
            if (delegateSourceListChangedEvent != null)
            {
                SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
                delegateSourceListChangedEvent = null;
            }

            alm = null;
        }

        /// <summary>
        /// Returns null when SourceManager has no SourceInfo for instanceId; otherwise sourceType
        /// needs a public constructor taking (Component, string, SourceInfo) in that order, and the
        /// as cast yields null for a type not deriving from Component.
        /// </summary>
        public static Component CreateSourceInstance(Type sourceType, Component parent, string instanceId)
        {
            // get sourceInfo 
            SourceManager.GetInstance().GetSourceInfo(instanceId, out SourceInfo sourceInfo);

            if (sourceInfo == null)
            {
                FSLogger.Error("Unavailable Instance ID : [" + instanceId + "]");
                return null;
            }

            return Activator.CreateInstance(sourceType, parent, instanceId, sourceInfo) as Component;
        }

        /// <summary>
        /// An element in the Selected state claims focus with priority 10; any other state, or no
        /// CompSourceElementBase element, defers to the base rule.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            var element = CurrentElement as CompSourceElementBase;
            if (element != null)
            {
                if (element.currentSourceState == CurrentSourceState.Selected)
                {
                    priority = 10;
                    return true;
                }
            }

            return base.WantToFocus(ref priority);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Info("[" + ID + "] OnSelected!!!");

            // When Valsalin.ShowPopup() returns true, selection ends here: no pause, no source
            // change, no base handling and no KPI report.
            if (Valsalin.ShowPopup())
            {
                return;
            }

            // Only IDs absent from Globals.defaultSourceList pause the BPIFactory instance before
            // the source change.
            if (Globals.defaultSourceList.Any(id => id == ID) == false)
            {
                BPIFactory.GetInstance().Pause();
            }

            if (SourceChangeFirstMode)
            {
                FSLogger.Debug($"SourceChangeFirstMode:{SourceChangeFirstMode}");
                DoSourceChange();
            }

            base.OnSelected(element);

            if (!SourceChangeFirstMode)
            {
                FSLogger.Debug($"SourceChangeFirstMode:{SourceChangeFirstMode}");
                DoSourceChange();
            }

            KPIManager.SendSelect(this);
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);

            UpdateMenu();
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
        }

        public override string ContentInfo()
        {
            // An original component reports the fixed text "SOURCE"; other components report the
            // element title or, without an element, the source type name.
            if (IsOriginalComponent())
                return "SOURCE";

            var element = CurrentElement as CompSourceElementBase;
            return element != null ? element.title : SourceInfo.SourceType.ToString();
        }

        public override string ContentType()
        {
            return "source";
        }

        public override string AcceleratorSectionInfo()
        {
            // Uses the grandparent's title when it is a CompSource, falling back to "Sources".
            var layer = Parent.Parent as CompSource;
            return layer != null ? layer.Title() : "Sources";
        }

        public override string AcceleratorInfo()
        {
            var element = CurrentElement as CompSourceElementBase;
            return element != null ? element.title : SourceInfo.SourceType.ToString();
        }

        public override string AcceleratorType()
        {
            return "source";
        }

        public override string VoiceName()
        {
            var element = CurrentElement as CompSourceElementBase;
            // Unlike AcceleratorInfo, this uses the element's rawTitle.
            return element != null ? element.rawTitle : SourceInfo.SourceType.ToString();
        }

        /*****************************************************************************
         * Implementation of IMenuEnabler
         ****************************************************************************/
        public virtual bool CheckMenuEnabler(MenuEnablerType type)
        {
            switch (type)
            {
                case MenuEnablerType.MbrAbility:
                    return HasMbrAbility();
                case MenuEnablerType.NotDuplicated:
                    return IsDuplicated() == false;
                case MenuEnablerType.Editable:
                    // While multi-view is on, editing is disabled whatever IsEditable returns;
                    // unknown enabler types are always disabled.
                    if (CompSourceCommon.IsMultiViewOn) return false;
                    return IsEditable();
                case MenuEnablerType.OriginalComponent:
                    return IsOriginalComponent();
                case MenuEnablerType.Receiver:
                    return IsReceiver();
                case MenuEnablerType.Usb:
                    return IsUsb();
                case MenuEnablerType.SetUpTVAvailable:
                    return IsSetUpTVAvailable();
                default:
                    return false;
            }
        }

        /*****************************************************************************
         * Virtual Method for IMenuEnabler::Enabler or IMenuDelegator
         ****************************************************************************/
        public virtual bool HasMbrAbility()
        {
            return false;
        }

        /// <summary>
        /// An original component counts as duplicated when the app list already holds its own ID or
        /// the LiveTV-class ID built from the same InstanceID; a non-original component always
        /// counts as duplicated, so NotDuplicated is enabled only for originals not yet in the
        /// list.
        /// </summary>
        public virtual bool IsDuplicated()
        {
            if (IsOriginalComponent())
            {
                string liveTVId = Component.ComponentID(Globals.LIVETV_CLASSID, InstanceID);
                return IsDuplicatedChild(ID) || IsDuplicatedChild(liveTVId);
            }
            else
            {
                return true;
            }
        }

        public virtual bool IsEditable()
        {
            return false;
        }

        public virtual bool IsOriginalComponent()
        {
            // Original means the parent's class ID equals the source layer class ID.
            return Parent.ClassID == Globals.CLASS_ID_SOURCE_LAYER;
        }

        public virtual bool IsReceiver()
        {
            return false;
        }

        public virtual bool IsUsb()
        {
            return false;
        }

        public virtual bool IsSetUpTVAvailable()
        {
            return false;
        }

        /// <summary>
        /// Only original components add to home; for types in liveTVSupportSourceTypes that
        /// SourceManager reports as a LiveTV cable box, the LiveTV-class ID for this InstanceID is
        /// added instead of this component's ID.
        /// </summary>
        public virtual void DelegateAddToHome()
        {
            FSLogger.Info("[" + ID + "] DelegateAddToHome() called!!!");

            if (IsOriginalComponent())
            {
                string targetComponentID = ID;
                if (Globals.liveTVSupportSourceTypes.Any(type => type == SourceInfo.SourceType))
                {
                    if (SourceManager.GetInstance().IsLiveTVCableBox(SourceInfo))
                    {
                        targetComponentID = Component.ComponentID(Globals.LIVETV_CLASSID, InstanceID);
                    }
                }
                AddToHome(targetComponentID);
            }
        }

        protected bool AddToHome(string componentID)
        {
            // Cleared first so a failed, thrown or skipped request leaves null instead of the
            // previous success.
            AddedToHomeSourceID = null;

            if (alm == null)
            {
                FSLogger.Error("[" + componentID + "] ==> alm is null!!!");
                return false;
            }

            try
            {
                // Returns true and records componentID only when AddComponent returns true;
                // exceptions are logged and turned into false.
                if (alm.AddComponent(componentID, true))
                {
                    FSLogger.Info("[" + componentID + "] ==> AddToHome requested");
                    AddedToHomeSourceID = componentID;
                    return true;
                }
                else
                {
                    FSLogger.Info("[" + componentID + "] ==> AddToHome Failed");
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("[{0}] ==> Exception: {1}", componentID, e));
                return false;
            }
        }

        /// <summary>
        /// Static, so all source components read and write one shared value, under
        /// lockForAddToHome.
        /// </summary>
        public static string AddedToHomeSourceID
        {
            get
            {
                lock (lockForAddToHome)
                {
                    return addedToHomeSourceID;
                }
            }

            set
            {
                lock (lockForAddToHome)
                {
                    addedToHomeSourceID = value;
                }
            }
        }

        public virtual void DelegateGetDetailInformation(out UsbDetailInfo viewInfo)
        {
            // The base version always throws NotImplementedException carrying this component's ID.
            throw new NotImplementedException("[" + ID + "]");
        }

        public virtual void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload)
        {
            CompSourceCommon.GetPayloadForEditMenu(InstanceID, out payload);
        }


        public virtual void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload)
        {
            // Without SourceInfo the payload is null after logging; otherwise the payload is
            // always the single entry type=PROVIDER_SETUP.
            if (SourceInfo == null)
            {
                FSLogger.Exception(new InvalidOperationException("[" + ID + "] SourceInfo is NULL!"));
                payload = null;
                return;
            }

            // The current source type is written to config as its integer value before the brand
            // name is looked up.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.INPUT_SOURCELIST_SETUP_CURRENT_SOURCE_TYPE,
                                                        Convert.ToInt32(SourceInfo.SourceType));

            /* Get STB provider name from STB service.
             * The 1st brandName is the top of the list of the name.
             * If the 1st name is null, use 2nd name. */
            SourceManager.GetInstance().GetBrandNameForSTB(SourceInfo.SourceType, out List<string> brandName);
            if (brandName?[0] != null)
            {
                FSLogger.Info("[" + ID + "] Set 1st BrandName : " + brandName[0]);
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.INPUT_SOURCELIST_SETUP_STB_NAME, brandName[0]);
            }
            else if (brandName?[1] != null)
            {
                FSLogger.Info("[" + ID + "] Set 2nd BrandName : " + brandName[1]);
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.INPUT_SOURCELIST_SETUP_STB_NAME, brandName[1]);
            }

            payload = new Dictionary<string, string>
            {
                { "type", "PROVIDER_SETUP" }
            };
        }

        /*****************************************************************************
         * Implementation of Common UI
         ****************************************************************************/

        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            HandleSourceListChangedEvent(sender, e);
        }

        /// <summary>
        /// Each flag is computed from the event before anything changes: upDate when this instance
        /// is in modifiedList, mbrChanged when it is a key of mbrChangedList, mbrDlna when a
        /// DLNA-prefixed ID is newly added. liveTVInstanceId starts as this instance and is the key
        /// used into sourceInfoList.
        /// </summary>
        public virtual void HandleSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            string liveTVInstanceId = InstanceID;
            bool upDate = e.modifiedList.Contains(InstanceID);
            bool mbrChanged = e.mbrChangedList.Keys.Contains(InstanceID);
            bool needReload = false;
            bool mbrDlna = (e.addedList.Contains(InstanceID) && InstanceID.StartsWith("DLNA"));
            // Compares the current SourceInfo's power state with the event's entry, so it must run
            // before any UpdateSourceInfo below replaces SourceInfo.
            bool hdmiNoIdentation = CompSourceCommon.IsNoHdmiIdent &&
                                    e.modifiedList.Contains(InstanceID) &&
                                    SourceInfo.PowerState != e.sourceInfoList[liveTVInstanceId].PowerState;

            // Example: mbrChangedList maps "A" to "B" for instance "A"; upDate becomes true and
            // liveTVInstanceId "B", so later lookups use "B".
            if (mbrChanged)
            {
                upDate = true;
                liveTVInstanceId = e.mbrChangedList[InstanceID];
                FSLogger.Info("[" + ID + "] Mbr Changed Source - Old:[" + InstanceID + "] -> New:[" + liveTVInstanceId + "]");

                /*If the component is general source(=STB,ATV,etc.), update it its own.
                * Otherwise, rename the LiveTV Component ID.
                */
                if (IsOriginalComponent())
                {
                    // oldID is read before InstanceID is reassigned, so the cache entry for the
                    // old ID is replaced by one keyed with ID as it reads after the change.
                    string oldID = ID;
                    InstanceID = liveTVInstanceId;

                    SourceData.GetInstance().ReplaceSourceCacheItem(oldID, new KeyValuePair<string, string>(ID, ID));

                }
                else
                {
                    // using alm to rename id
                    AppListManager appListMgr = new AppListManager();
                    // A non-original component is renamed in the app list to the ID generated for
                    // the new instance, and a reload is requested because its own ID no longer
                    // matches.
                    appListMgr.RenameComponent(ID, CompSourceCommon.GenerateComponentID(SourceInfo.SourceType, liveTVInstanceId));

                    needReload = true;
                }
            }

            if (upDate)
            {
                FSLogger.Info("[" + ID + "] Modified Source : " + liveTVInstanceId);

                UpdateCurrentSourceMonitor(liveTVInstanceId);

                // For these types SourceInfo is fetched again from SourceManager by InstanceID,
                // and a missing entry hides the component; other types take the event's entry
                // keyed by liveTVInstanceId.
                switch (SourceInfo.SourceType)
                {
                    case SourceType.ANTENARECABLE:
                    case SourceType.TV:
                    case SourceType.External:
                    case SourceType.HDMI1:
                    case SourceType.HDMI2:
                    case SourceType.HDMI3:
                        {
                            SourceManager.GetInstance().GetSourceInfo(InstanceID, out SourceInfo sourceInfo);
                            if (sourceInfo != null)
                            {
                                UpdateSourceInfo(sourceInfo, true);
                            }
                            else
                            {
                                FSLogger.Error("[" + ID + "] Cannot find [" + InstanceID + "] from SourceManager!!! ---> make it invisible!!!");
                                Visible = false;
                            }
                        }
                        break;
                    default:
                        UpdateSourceInfo(e.sourceInfoList[liveTVInstanceId], true);
                        break;
                }

                // UpdateItem is just for updating Visible value
                UpdateItem();

                // A loaded non-original component reloads when the presence of its SetupTV child
                // disagrees with its category: the child exists but the source is not a cable box,
                // or the child is missing but the source is a cable box.
                if (m_control != null && IsOriginalComponent() == false && (((Child(Component.ComponentID(Globals.SETUP_LAYER_CLASS_ID, "SetupTV")) != null) && SourceInfo.SourceCategory != SourceCategory.CABLE_BOX)
                      || ((Child(Component.ComponentID(Globals.SETUP_LAYER_CLASS_ID, "SetupTV")) == null) && SourceInfo.SourceCategory == SourceCategory.CABLE_BOX)))
                {
                    needReload = true;
                }
            }

            if (mbrDlna)
            {
                FSLogger.Error("update DLNA : " + InstanceID);

                UpdateSourceInfo(e.sourceInfoList[liveTVInstanceId], true);
                UpdateItem();
            }

            if (hdmiNoIdentation)
            {
                FSLogger.Error("update Power State : " + InstanceID);

                UpdateSourceInfo(e.sourceInfoList[liveTVInstanceId], true);
                UpdateMenu();
            }

            if (needReload)
            {
                FSLogger.Info("[" + ID + "] >>>>> Reload", "HandleSourceListChangedEvent");
                // The reload is queued through FSEventManager at high priority, so OnReload runs
                // after this handler returns.
                FSEventManager.Send<FSEventManager.Object>(OnReload, new FSEventManager.Object(), FSEventManager.Priority.HIGH);
            }
        }

        protected void OnReload(FSEventManager.Object context)
        {
            FSLogger.Info("[" + ID + "]");
            // Load(0) runs only when m_control is set.
            m_control?.Load(0);
        }

        public virtual void UpdateSourceInfo(SourceInfo sourceInfo, bool updateElement = false)
        {
            // A null sourceInfo is ignored, leaving SourceInfo, Visible and the element untouched.
            if (sourceInfo != null)
            {
                SourceInfo = sourceInfo;

                // update visible value : if it happens, parents have to be refreshed.
                Visible = SourceInfo.ConnectionState;    // ConnectionState is valid Source: Not All SourceType

                // With multi-screen support on, each call re-registers the config listener and
                // queues a fresh read of the top-app list, so multi-view hiding is applied again
                // after Visible was reset from ConnectionState.
                UpdateMSLayer();

                // Element menu and content refresh happen only when requested, as the event
                // handler does after a change.
                if (updateElement == true)
                {
                    var element = CurrentElement as CompSourceElementBase;
                    if (element != null)
                    {
                        element.UpdateMenu();
                        element.Update();
                    }
                }
            }
        }

        public virtual void DoSourceChange()
        {
            if (SourceInfo == null)
            {
                // Throws rather than changing source when no SourceInfo was ever set.
                throw new Exception("[" + ID + "] Invalid Source Info");
            }

            // The multi-screen support flag is passed along with this instance ID.
            CompSourceCommon.ChangeSource(InstanceID, null, IsSupportMSLayer);
        }

        protected virtual bool IsGameConsole()
        {
            return false;
        }

        /// <summary>
        /// Checks run in a fixed precedence: MBR cable box for non-originals, then UltraHD, then
        /// MbrActivityMode, then game console. Example: a UHD source in BD mode returns
        /// AppLayerForUHDBD, because the UltraHD test comes first.
        /// </summary>
        protected Globals.SourceLocation GetLayerType()
        {
            if (SourceManager.GetInstance().IsMbrSupported() && IsOriginalComponent() == false && SourceInfo.SourceCategory == SourceCategory.CABLE_BOX)
            {
                // if mbr is supported, need to seperate Setup TV from STB,ATV,DTV,UHD
                return Globals.SourceLocation.AppLayerForSetupTV;
            }
            else if ((SourceInfo.Conditions & SourceCondition.UltraHD) == SourceCondition.UltraHD)
            {
                return Globals.SourceLocation.AppLayerForUHDBD;
            }
            else
            {
                switch (SourceInfo.MbrActivityMode)
                {
                    case SourceMbrActivityMode.BD:
                    case SourceMbrActivityMode.BDHTS:
                        return Globals.SourceLocation.AppLayerForBD;
                    case SourceMbrActivityMode.HTSOut:
                    case SourceMbrActivityMode.HTSIn:
                        return Globals.SourceLocation.AppLayerForHTS;
                    case SourceMbrActivityMode.STB:
                    case SourceMbrActivityMode.STBHTS:
                        return Globals.SourceLocation.AppLayerForSTB;
                    default:
                        if (IsGameConsole())
                        {
                            return Globals.SourceLocation.AppLayerForGameConsole;
                        }

                        return Globals.SourceLocation.Unknown;
                }
            }
        }

        protected bool IsDuplicatedChild(string childID)
        {
            // True only when alm exists and already contains childID.
            if ((alm != null && alm.CheckComponent(childID)))
            {
                return true;
            }

            return false;
        }

        public void UpdateMenu()
        {
            var element = CurrentElement as CompSourceElementBase;
            if (element != null)
            {
                // UpdateItem runs only when the element reports that its menu changed.
                if (element.UpdateMenu())
                {
                    UpdateItem();
                }
            }
        }

        protected void UpdateCurrentSourceMonitor(string sourceID)
        {
            var element = CurrentElement as CompSourceElementBase;
            if (element != null)
            {
                element.UpdateCurrentSourceMonitorSourceID(sourceID);
            }
        }

        private void InitializeMSLayer()
        {
            // The feature is looked up by the parent's InstanceID, so all sources under one parent
            // share the setting.
            IsSupportMSLayer = CompSourceCommon.HasSupportFeature(Parent.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
            UpdateMSLayer();
        }

        private void FinalizeMSLayer()
        {
            // Unregisters only when the flag is on, matching the condition under which
            // UpdateMSLayer registered.
            if (IsSupportMSLayer)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(MULTIVIEW_TOPAPPLIST, this);
            }
        }

        private void UpdateMSLayer()
        {
            if (IsSupportMSLayer)
            {
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(MULTIVIEW_TOPAPPLIST, this);
                // The config read and OnChange run later as a queued high-priority event, not
                // inside the caller.
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    string topAppList;
                    FSConfigAdapter.GetInstance().GetConfigStr(MULTIVIEW_TOPAPPLIST, out topAppList);
                    OnChange(MULTIVIEW_TOPAPPLIST, topAppList);
                }, new FSEventManager.Object(), FSEventManager.Priority.HIGH);
            }
        }

        /// <summary>
        /// Called by the config listener when the watched key changes and by the event queued in
        /// UpdateMSLayer; it does nothing unless multi-screen support is on.
        /// </summary>
        public void OnChange(string key, string changedValue)
        {
            if (IsSupportMSLayer)
            {
                if (SourceInfo == null)
                {
                    FSLogger.Error("[MVP] [" + ID + "] SourceInfo is NULL!!!");
                    return;
                }
                
                // A missing config string is treated as empty, which matches no source type and so
                // leaves visibility to the connection state.
                if(changedValue == null)
                {
                    changedValue = string.Empty;
                }
                FSLogger.Info("[MVP] [" + InstanceID + "] --- " + changedValue);

                bool prevVisible = false;
                // The multi-view top-app list is matched by substring against the source type
                // name, so this tile hides while its source type appears anywhere in that list and
                // otherwise follows the connection state.
                if (changedValue.Contains(SourceInfo.SourceType.ToString()))
                {
                    // In this branch prevVisible holds the old value, so UpdateItem runs only if
                    // the tile was visible before being hidden.
                    prevVisible = Visible;
                    Visible = false;
                }
                else
                {
                    // Here prevVisible means the visibility is about to change, not the old value:
                    // it is true only when the old value differs from the connection state, so
                    // UpdateItem below runs only on an actual change.
                    prevVisible = Visible != SourceInfo.ConnectionState;
                    Visible = SourceInfo.ConnectionState;
                }
                
                FSLogger.Error(string.Format("[MVP] [{0}] Visible Changed({1}) -> {2}", InstanceID, prevVisible, Visible));

                if(prevVisible)
                {
                    UpdateItem();
                }
            }
        }
    }
}
