/*
 * Runs the source layer of the home screen, whose children are the input sources. The constructor
 * reads the support features, builds the single layer element and the app list manager, and
 * creates the key handler unless the multiscreen layer is supported. Run must come next: it
 * subscribes to source list changes, a service command and focus events, then does the first child
 * load. Later list changes remove deleted sources from home and reload. App move callbacks may
 * insert the TV Plus entry, report an add-to-home KPI and refresh a source menu, while OnExit
 * undoes the Run registrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.TV.Service.CoBA.Core.Mask;
using BPI = Tizen.TV.Service.CoBA.BPI;
using Manager = Tizen.TV.Service.CoBA.Core.Manager;
namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Acts as a component, an app change listener, a service command handler and a component focus
    /// listener all at once.
    /// </summary>
    public class CompSourceLayer : Component, IChangeApp, IHandleService, IComponentListener
    {
        /// <summary>
        /// Ids that start with this class id are reported to the KPI as they stand in
        /// SendAddToHomeKPI.
        /// </summary>
        public static readonly string CLASS_ID = "s/source.layer";
        /// <summary>
        /// Static, so it is shared by every instance: the service list cache is initialized at most
        /// once per process, and only when the TV Plus tile is supported.
        /// </summary>
        private static bool initialized = false;
        /// <summary>
        /// Created in the constructor and cleared in OnExit; most users guard against null, but
        /// AppLayerComponent and LauncherComponent dereference it directly.
        /// </summary>
        AppListManager alm = null;
        /// <summary>
        /// Stays null when the multiscreen layer is supported, so every use goes through a null
        /// check or the null-conditional operator.
        /// </summary>
        public SourceKeyEventHandler keyEventHandler = null;
        /// <summary>
        /// True from the constructor until OnExit; UpdateChildItems and OnMoveApp return early once
        /// it is false.
        /// </summary>
        bool activated = false;
        /// <summary>
        /// The same mask is used to subscribe in Run and to unsubscribe in OnExit.
        /// </summary>
        readonly uint mask = EventType.Focused | EventType.Unfocused;
        /// <summary>
        /// Kept so that the exact delegate registered in Run can be unregistered in OnExit.
        /// </summary>
        SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        // Flag for handling visibility of source menu
        private static readonly string SERVICE_CMD_MENU = "change_source_menu_visibility";
        /// <summary>
        /// OnCommand compares command values to these two strings without regard to case.
        /// </summary>
        private static readonly string SERVICE_CMD_MENU_ON = "On";
        private static readonly string SERVICE_CMD_MENU_OFF = "Off";
        /// <summary>
        /// Help text registered with the command; it lists the menu item keys and the two accepted
        /// values.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "Key:[AddToHome|AnynetPlus|Edit|SetUpTV|UniversalRemote|ViewInformation]" +
                                                             ", Value:[" + SERVICE_CMD_MENU_ON + "|" + SERVICE_CMD_MENU_OFF + "]";
        /// <summary>
        /// Handle returned by RegisterCommand and passed back to UnregisterCommand; it is still
        /// null if Run was never called, and OnExit then skips unregistering.
        /// </summary>
        object serviceCommand = null;

        /// <summary>
        /// The defaults of these three flags hold only until UpdateSupportFeature overwrites them
        /// in the constructor.
        /// </summary>
        private bool IsSupportAppTile { get; set; } = true;
        private bool IsSupportTVPlusTile { get; set; } = false;
        private bool IsSupportMSLayer { get; set; } = false;

        /**
         * @fn          UpdateSupportFeature()
         * @brief       update support feature
         */
        private void UpdateSupportFeature()
        {
            //Get present setting values on booting

            IsSupportAppTile = !CompSourceCommon.HasSupportFeature(InstanceID, Globals.SUPPORT_FEATURE_NOAPP);
            // App tiles are enabled unless the no-app feature is present (note the negation
            // above), whereas TV Plus and multiscreen layer support are read directly.
            IsSupportTVPlusTile = CompSourceCommon.HasSupportFeature(InstanceID, Globals.SUPPORT_FEATURE_TVPLUS);
            IsSupportMSLayer = CompSourceCommon.HasSupportFeature(InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
        }

        /// <summary>
        /// The order matters: the feature flags must be read first, because the key handler and the
        /// cache initialization below depend on them.
        /// </summary>
        public CompSourceLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompSourceLayer:Constructor"))
            {
                UpdateSupportFeature();

                //MakeSingleComponentLayer
                Elements = new BPI.Element[] { new CompSourceLayerElement(this) };
                // The layer has exactly one element, and that element also becomes the current
                // element.
                CurrentElement = Elements[0];
                // The child control is created lazily by the first UpdateChildItems call.
                m_control = null;
                alm = new AppListManager(this);

                if (!IsSupportMSLayer)
                {
                    // Passes GetSortedVisibleChildList as a callback, so the handler can ask for
                    // the visible child ids at any later time.
                    keyEventHandler = new SourceKeyEventHandler(this, GetSortedVisibleChildList, IsSupportTVPlusTile);
                }
                activated = true;
                PriorityLoad = true;

                // Runs only for the first instance that supports the TV Plus tile; the static flag
                // blocks any repeat.
                if (IsSupportTVPlusTile && !initialized)
                {
                    initialized = true;
                    using (new CheckTime("Call TVServiceManager.InitializeServiceListCache!!!"))
                    {
                        Singleton<TVServiceManager>.GetInstance().InitializeServiceListCache();
                    }
                }
            }
        }

        /// <summary>
        /// The finalizer only logs; all cleanup happens in OnExit.
        /// </summary>
        ~CompSourceLayer()
        {
            FSLogger.Debug("Finalize");
        }

        /// <summary>
        /// Reverses Run. Clearing activated first makes any late source list event or app move
        /// callback return without doing anything.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            FSLogger.Info("OnExit");
            activated = false;

            // Guards the case where OnExit runs without an earlier Run.
            if (serviceCommand != null)
            {
                Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
            }
            Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, mask);
            SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
            delegateSourceListChangedEvent = null;

            // After these fields are nulled, null-guarded calls such as RemoveFromHome and
            // SetAutoSourceChange become no-ops or return false.
            keyEventHandler = null;
            alm = null;

            m_control = null;
            CurrentElement = null;
            Elements = null;
        }

        /**
        * @fn          Alloc(parent, instanceId)
        * @brief       called from ComponentLoader for creating an component instance
        */
        public static Component Alloc(Component parent, string instanceId)
        {
            // Factory entry point; it just constructs the layer with the given parent and instance
            // id.
            return new CompSourceLayer(parent, instanceId);
        }

        /// <summary>
        /// Bound to the delegate created in Run; it forwards the change arguments to
        /// UpdateChildItems.
        /// </summary>
        void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Info("CompSourceLayer - SourceListChanged");
            UpdateChildItems(e);
        }

        /**
        * @fn          UpdateChildItems
        * @brief       Update child items
        */
        void UpdateChildItems(SourceListChangedEventArgs args)
        {
            // Drops events that arrive after OnExit.
            if (!activated)
            {
                FSLogger.Error("CompSourceLayer is not activated!!!");
                return;
            }

            // Args is null on the initial load from Run, and in that case the shared changed list
            // is left untouched.
            if (args != null)
            {
                FSLogger.Info(string.Format("Modified : {0}  Removed : {1}  Added : {2}  MbrChanged : {3}", args.modifiedList.Count, args.removedList.Count, args.addedList.Count, args.mbrChangedList.Count));
                SourceData.GetInstance().MbrChangedList = args.mbrChangedList;
            }

            // Created on the first call only, so later calls reuse the same control and cache.
            if (m_control == null)
            {
                m_control = new ComponentControl(this, new CompSourceLayerCache(this));
            }

            // Removed ids are looked up in the child list before Load is called on it.
            ProcessRemovedList(args);

            m_control.Load();
        }

        /**
        * @fn          ProcessRemovedList
        * @brief       handling modified SVC_DB_TABLE_CHANNEL_LIST
        */
        void ProcessRemovedList(SourceListChangedEventArgs args)
        {

            // Nothing to remove on the initial load.
            if (args == null)
            {
                return;
            }

            foreach (var id in args.removedList)
            {
                // Matches on InstanceID, not on the full ID. For example, a removed id "X" finds
                // the child whose instance id is "X", and then both that child's ID and the LiveTV
                // id built from the LiveTV class id and "X" are taken off home.
                var removedRoot = m_control?.listComponent?.Find(item => item.InstanceID.Equals(id));
                if (removedRoot == null)
                {
                    FSLogger.Info("removed item is not exitst : " + id);
                    continue;
                }
                else
                {
                    FSLogger.Info("removed item : " + removedRoot.ID);
                    RemoveFromHome(removedRoot.ID);
                    string tvID = Component.ComponentID(Globals.LIVETV_CLASSID, removedRoot.InstanceID);
                    FSLogger.Info("removed item [LiveTV] : " + tvID);
                    RemoveFromHome(tvID);
                    // Also clears any auto source change armed for the removed child.
                    keyEventHandler?.ResetAutoSourceChange(removedRoot.ID);
                }
            }
        }

        public void RemoveFromHome(string childID)
        {
            // A no-op after OnExit.
            alm?.RemoveComponent(childID);
        }

        public bool IsDuplicatedChild(string childID)
        {
            // False after OnExit, and also when the app list manager reports no such id.
            return alm != null && alm.CheckComponent(childID);
        }

        /// <summary>
        /// Appends, without clearing, the IDs of the visible children in child list order; the
        /// caller owns the list.
        /// </summary>
        public void GetSortedVisibleChildList(ref List<string> sortedChildList)
        {
            foreach (var child in m_control?.listComponent)
            {
                if (child.IsVisible())
                {
                    sortedChildList.Add(child.ID);
                    FSLogger.Info("   sorted child list : " + child.ID);
                }
            }
        }

        /// <summary>
        /// Returns false when no key handler exists (multiscreen layer supported, or after OnExit).
        /// </summary>
        public bool SetAutoSourceChange(string ID)
        {
            return keyEventHandler != null && keyEventHandler.SetAutoSourceChange(ID);
        }

        public void ResetAutoSourceChange(string ID)
        {
            keyEventHandler?.ResetAutoSourceChange(ID);
        }

        /**
        * @fn           OnAddApp
        * @brief        Called when app is added to apps layer
        */
        public void OnAddApp(string id)
        {
            FSLogger.Debug("OnAddApp called!!!");
            // Refreshes the menu of the source that matches the added app id, if any.
            UpdateSourceMenu(id);
        }

        /**
        * @fn           OnRemoveApp
        * @brief        Called when app is removed from apps layer
        */
        public void OnRemoveApp(string id)
        {
            FSLogger.Info("OnRemoveApp called!!!");
            UpdateSourceMenu(id);
        }

        public override void Run(int syncCount = 0)
        {
            // The base Run comes first, then the registrations that OnExit later reverses, and
            // finally the initial load with null args.
            base.Run(syncCount);

            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent, false);
            // Its return value is kept so that OnExit can unregister the command.
            serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(SERVICE_CMD_MENU, SERVICE_CMD_DOXYGEN, this);
            Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, mask);

            // The first load: it creates the child control and loads children, with no removal
            // work to do.
            UpdateChildItems(null);
        }

        /**
        * @fn           OnMoveApp
        * @brief        Called when app is moved from apps layer
        */
        public void OnMoveApp(string id)
        {
            if (!activated)
            {
                FSLogger.Error("CompSourceLayer is not activated!!!");
                return;
            }

            FSLogger.Info("OnMoveApp - ID:[" + id + "]");

            // Acts only on the id that was just added to home; that id is cleared below, so each
            // add is handled by one move callback.
            if (CompSourceBase.AddedToHomeSourceID != null &&
                id.StartsWith(CompSourceBase.AddedToHomeSourceID))
            {
                // Like CompSourceApp, ISource(CompSource) already call this function before this logic.
                if (id == Globals.LIVETV_TV_ID)
                {
                    // For the LiveTV TV entry, TV Plus is inserted only when no visible TV Plus
                    // tile child exists; a visible TV Plus child sets this to false.
                    bool visible = true;
                    if (IsSupportTVPlusTile)
                    {
                        string tvplusComponentID = Component.ComponentID(Globals.CLASS_ID_TV, Globals.TV_TVPLUS);
                        var tvplusComponent = m_control.listComponent.Find(item => item.ID == tvplusComponentID);
                        if (tvplusComponent != null)
                        {
                            visible = !tvplusComponent.Visible;
                        }
                    }

                    if (visible)
                    {
                        try
                        {
                            // An exception thrown here is caught below and only logged, so a
                            // missing TV child just skips the insertion.
                            var tvComponent = m_control.listComponent.Find(item => item.ClassID == Globals.CLASS_ID_TV);
                            if (tvComponent == null)
                            {
                                throw new Exception("TV is not created yet!!! Cannot find TV Source on CompSourceLayer");
                            }

                            var tvType = CompSourceCommon.GetTVTypeFromComponent(tvComponent);
                            // Inserts only when the TV child's real type is TV Plus and the TV
                            // Plus id is not already in the app list.
                            if (CompSourceCommon.RealTVType(tvType) == Globals.TVType.TVPlus &&
                                !IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID))
                            {
                                var list = alm.Components();
                                if (list != null)
                                {
                                    // Example: list [A, tv, B] with id tv gives index 0, so
                                    // beforeID is A. When id is first (index -1) or absent
                                    // (IndexOf -1, index -2), beforeID is null.
                                    int index = list.IndexOf(id) - 1;
                                    string beforeID = index >= 0 ? list[index] : null;
                                    alm.InsertComponent(beforeID, Globals.LIVETV_TVPLUS_ID);
                                    SetTVPlusOnOff();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Info(string.Format("Exception: {0}", e));
                        }
                    }
                }
                else if (id == Globals.LIVETV_TVPLUS_ID)
                {
                    // Adding the TV Plus entry itself only triggers the on/off check.
                    SetTVPlusOnOff();
                }

                SendAddToHomeKPI(id);
                // The KPI is sent before the marker is cleared, and the menu is updated last.
                CompSourceBase.AddedToHomeSourceID = null;

                UpdateSourceMenu(id);
            }
        }

        /**
         * @fn          UpdateSourceMenu
         * @brief       Update source menu
         */
        void UpdateSourceMenu(string id)
        {
            // Maps the external id to a source component id; nothing happens when there is no
            // mapping.
            string sourceID = CompSourceCommon.CompSourceIDFromExtID(id);
            if (sourceID != null)
            {
                FSLogger.Info("Update Source Menu : [" + id + "|" + sourceID + "]");
                // The cast yields null for children that are not CompSourceBase, and such children
                // are skipped.
                var src = m_control?.listComponent.Find(item => item.ID.Equals(sourceID)) as CompSourceBase;

                if (src != null)
                {
                    src.UpdateMenu();
                }
            }
        }

        void SetTVPlusOnOff()
        {
            int tvOnOffFlag;
            // The on/off flag comes from config, and the virtual service count comes from the TV
            // service manager.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONF_KEY_TV_ON_OFF_FLAG, out tvOnOffFlag);
            int vstCount = 0;
            Singleton<TVServiceManager>.GetInstance().GetVirtualServiceCount(ref vstCount);
            FSLogger.Info(String.Format("virtual service count [vconf: {0}] [DB: {1}]", tvOnOffFlag, vstCount));

            // No need to inform menu to TSR since no notmal source is not available.
            // Otherwise adding TVPlus match to TSR is not appear until adding normal match to TSR.
            if (tvOnOffFlag == 0 && vstCount > 0)
            {
                var tvplusAPI = HybridcastAPIFactory.GetTVPlusAPI();
                if (tvplusAPI == null)
                {
                    FSLogger.Error("HybridcastAPIFactory.GetTVPlusAPI() returned NULL");
                }
                else if (false == tvplusAPI.SetTVPlusOnOff(true))
                {
                    FSLogger.Error("Failed to SetTVPlusOnOff");
                }
            }
        }

        void SendAddToHomeKPI(string id)
        {
            string componentID = null;
            // Tests the prefixes in this order and stops at the first match; an id that matches
            // nothing leaves componentID null, and that case is logged below.
            if (id.StartsWith(Globals.LIVETV_TV_ID) || id.StartsWith(Globals.LIVETV_TVPLUS_ID))
            {
                componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.TV);
            }
            else if (id.StartsWith(CompSourceRvu.LIVETV_RVU_ID))
            {
                componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.RVU);
            }
            else if (id.StartsWith(Globals.LIVETV_CLASSID))
            {
                string instanceID = CompSourceCommon.InstanceID(id);

                // Within the LiveTV class the source type is found by substring on the enum name,
                // taking the first match in this order, and the id's instance id is kept.
                if (id.Contains(Manager.SourceType.HDMI1.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.HDMI1, instanceID);
                }
                else if (id.Contains(Manager.SourceType.HDMI2.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.HDMI2, instanceID);
                }
                else if (id.Contains(Manager.SourceType.HDMI3.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.HDMI3, instanceID);
                }
                else if (id.Contains(Manager.SourceType.HDMI4.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.HDMI4, instanceID);
                }
                else if (id.Contains(Manager.SourceType.HDMI5.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.HDMI5, instanceID);
                }
                else if (id.Contains(Manager.SourceType.HDMI6.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.HDMI6, instanceID);
                }
                else if (id.Contains(Manager.SourceType.AV1.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.AV1, instanceID);
                }
                else if (id.Contains(Manager.SourceType.AV2.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.AV2, instanceID);
                }
                else if (id.Contains(Manager.SourceType.AV3.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.AV3, instanceID);
                }
                else if (id.Contains(Manager.SourceType.COMP1.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.COMP1, instanceID);
                }
                else if (id.Contains(Manager.SourceType.COMP2.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.COMP2, instanceID);
                }
                else if (id.Contains(Manager.SourceType.COMP3.ToString()))
                {
                    componentID = CompSourceCommon.GenerateComponentID(Manager.SourceType.COMP3, instanceID);
                }
            }
            else if (id.StartsWith(CLASS_ID))
            {
                // Ids of this class are already component ids.
                componentID = id;
            }

            if (String.IsNullOrEmpty(componentID))
            {
                FSLogger.Error("Cannot get valid originalComponentID from [" + id + "]");
            }
            else
            {
                FSLogger.Info("Original Component ID: " + componentID);

                Component sourceComponent = SourceComponent(componentID);
                Component appLayerComponent = AppLayerComponent();
                Component launcherComponent = LauncherComponent(id);

                // A throwaway manager with no owner, used only to count visible system children.
                int systemCount = (new AppListManager(null)).VisibleChildCount(AppListManager.Type.System);
                // Example: 3 visible system children and a launcher position of 2 within the app
                // layer give a reported position of 3 + 2 + 1 = 6.
                int launcherPosition = systemCount + appLayerComponent.Position(launcherComponent /*Launcher*/, true) + 1;
                FSLogger.Info(String.Format("   System Count:{0}   Launcher Position:{1}", systemCount, launcherPosition));

                // The found source component is sent to the KPI manager together with the position
                // computed above.
                KPIManager.SendAddToHome(sourceComponent, launcherPosition);
            }
        }

        Component SourceComponent(string componentID)
        {
            // Looks the id up among this layer's own children; the result may be null, which the
            // log handles with ?.
            var item = Child(componentID);
            FSLogger.Info("  Found!!! Source Component : " + item?.ID);

            return item;
        }

        Component AppLayerComponent()
        {
            var componentsFound = new List<Component>();
            // Collects components matching the app layer id and keeps the one whose ID equals it
            // exactly.
            alm.GetComponents("s/app.layer", ref componentsFound);
            var item = componentsFound.Where(comp => comp.ID == "s/app.layer").FirstOrDefault();
            FSLogger.Info("  Found!!! App Layer Component : " + item.ID);

            return item;
        }

        Component LauncherComponent(string componentID)
        {
            var componentsIDs = alm.Components();
            // Takes the first id in the app list that starts with the given id, then picks the
            // match whose parent has the app layer class.
            string searchID = componentsIDs.Where(id => id.StartsWith(componentID)).FirstOrDefault();
            var componentsFound = new List<Component>();
            alm.GetComponents(searchID, ref componentsFound);
            foreach (Component componentFound in componentsFound)
            {
                FSLogger.Info("  Launcher Source Candidates : " + componentFound.ID);
            }

            var item = componentsFound.Where(comp => comp.Parent.ClassID == "s/app.layer").FirstOrDefault();
            FSLogger.Info("  Found!!! Launcher Source Component : " + item.ID);

            return item;
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            // The command name is compared without regard to case.
            if (String.Compare(command, SERVICE_CMD_MENU, true) != 0)
            {
                FSLogger.Error("Invalid Command:[" + command + "]");
                return;
            }

            if (values == null || values.Count == 0)
            {
                FSLogger.Error("Wrong KVP!!!");
                return;
            }

            // Starts from the current flag, so keys not named in this command keep their state.
            var flag = SourceMenuCreator.VisibleOffFlag;

            foreach (var kv in values)
            {
                try
                {
                    // "Off" sets the parsed menu item bit and "On" clears it; for example,
                    // Edit=Off adds the Edit bit to the flag. Other values are ignored.
                    if (String.Compare(kv.Value, SERVICE_CMD_MENU_OFF, true) == 0)
                    {
                        flag |= (SourceMenuCreator.MenuItemType)Enum.Parse(typeof(SourceMenuCreator.MenuItemType), kv.Key, true);
                        FSLogger.Info(String.Format("OFF Menu Flag: {0}", flag));
                    }
                    else if (String.Compare(kv.Value, SERVICE_CMD_MENU_ON, true) == 0)
                    {
                        flag &= ~(SourceMenuCreator.MenuItemType)Enum.Parse(typeof(SourceMenuCreator.MenuItemType), kv.Key, true);
                        FSLogger.Info(String.Format("ON Menu Flag: {0}", flag));
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception: " + e.Message);
                }
            }

            // The flag is written back once, after all keys are processed.
            SourceMenuCreator.VisibleOffFlag = flag;
        }

        public bool OnCompPreCondition(CompEventType eventType, Object obj)
        {
            // Always returns false.
            return false;
        }

        public void OnCompPostCondition(CompEventType eventType, Object obj)
        {
            // Reacts only to elements whose component is a direct child of the source layer: focus
            // arms auto source change for that child and unfocus resets it.
            var comp = (obj as BPI.Element)?.Parent as Component;
            if (comp != null && comp.Parent.ID.Equals(Globals.CLASS_ID_SOURCE_LAYER))
            {
                switch (eventType)
                {
                    case CompEventType.Focused:
                        {
                            FSLogger.Info("OnFocused : " + comp.ID);
                            SetAutoSourceChange(comp.ID);
                        }
                        break;
                    case CompEventType.Unfocused:
                        {
                            FSLogger.Info("OnUnfocused : " + comp.ID);
                            ResetAutoSourceChange(comp.ID);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Notifications are ignored.
        /// </summary>
        public void OnCompNotify(CompNotifyType notiType, Object obj)
        {

        }
    }
}
