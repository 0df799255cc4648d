/*
 * Decides which input sources and live TV entries should appear on the home launcher, and asks for
 * them to be added or removed as sources, channels and setup state change. The constructor
 * registers this handler for service-list changes, several config keys and the "removed_by_user"
 * command. It also replays a virtual service count change that happened while it was not
 * listening. Config callbacks hand their value to a private handler, mostly through
 * FSEventManager.Send, and the value is read back from param[0]. Source changes are acted on only
 * within a recent MBR setup window. They are compared against the snapshot in previousSourceList,
 * and the chosen sources go to eventHandler.OnAddToHome. OnReset builds a default launcher order,
 * with live TV entries in front and other HDMI sources at the rear.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using T = Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA.Core
{
    partial class AddToHomeHandler : IReset, T.IConfigBoolListener, T.IConfigIntListener, T.IConfigStrListener, IServiceListChangedListener, IChangeApp, IHandleService
    {
        /// <summary>
        /// Sent to OnAddToHome together with the chosen source list. NotifySourceListChangedEvent
        /// uses ManualSetup for the added-or-modified path and Hotplug for the snapshot-diff path.
        /// </summary>
        public enum AddToHomeFrom
        {
            Setup,
            Hotplug,
            ManualSetup,
            User,
        }

        /// <summary>
        /// GetAddToHomeSourceList gives Instant to sources whose category is CABLE_BOX. It gives
        /// Movable to every other category that is not HOME_THEATER, Invalid or None. The
        /// manual-setup path only ever produces Instant.
        /// </summary>
        public enum AddToHomeMode
        {
            Instant,
            Movable,
        }

        /// <summary>
        /// Receives the add and remove requests. It is taken from the constructor and never
        /// replaced.
        /// </summary>
        private IAddToHome eventHandler;
        /// <summary>
        /// Filtered source list from the previous NotifySourceListChangedEvent. It is replaced on
        /// every call, including with null, and is null before the first call. IsFullyChanged
        /// compares against it, and so does the hotplug diff, where null makes every current source
        /// count as new.
        /// </summary>
        private Dictionary<string, SourceInfo> previousSourceList;
        /// <summary>
        /// Launcher component list used to check, insert, remove and reload components. The
        /// finalizer sets it to null.
        /// </summary>
        private AppListManager alm = null;

        public static readonly string LIVETV_CLASSID = "s/livetv";
        /// <summary>
        /// Component ID of the RF live TV entry. It is the one most of this class adds, removes and
        /// tracks in RemovedByUserCache.
        /// </summary>
        public static readonly string LIVETV_TV_ID = Component.ComponentID(LIVETV_CLASSID, "RF");
        public static readonly string LIVETV_TVPLUS_ID = Component.ComponentID(LIVETV_CLASSID, "TVPLUS");
        public static readonly string LIVETV_RVU_ID = Component.ComponentID(LIVETV_CLASSID, "RVU");

        private static readonly string SERVICE_CMD_REMOVED_BY_USER = "removed_by_user";
        /// <summary>
        /// Description passed to RegisterCommand with the command name. OnCommand acts only on
        /// values that equal LIVETV_TV_ID, compared without regard to case.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "key: ComponentID, value:[" + LIVETV_TV_ID + "]";
        /// <summary>
        /// Handle returned by RegisterCommand. The finalizer passes it to UnregisterCommand only
        /// when registration returned something.
        /// </summary>
        private object serviceCommand = null;

        public AddToHomeHandler(IAddToHome eventHandler)
        {
            T.FSLogger.Debug("Create AddToHomeHandler");
            this.eventHandler = eventHandler;
            // Reads the current setup mode first, so that lastMbrSetupTime and inSetupProcess are
            // set before any source or MSO change reaches NotifySourceListChangedEvent.
            InitializeSetup();

            TVServiceManager manager = T.Singleton<TVServiceManager>.GetInstance();
            manager.RegisterServiceListChangedHandler(this);

            alm = new AppListManager(this);

            /// config event register
            T.FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(T.FSConfigAdapter.BoolKey.PVR_DESTROYED, this);
            // Registers for later changes before comparing the stored count, so a change made
            // after the comparison still arrives through OnChange.
            T.FSConfigAdapter.GetInstance().RegisterConfigIntChanged(T.FSConfigAdapter.IntKey.MSO_NUM_OF_SERVICE, this);
            int prev;
            // The config holds the current number of virtual services, and VirtualServiceCache
            // holds the last count acted on. Despite its name, prev carries the config value, and
            // it is sent as the new count. For example, config 3 and cache 0 makes
            // OnVirtualServiceEvent insert TVPlus and update the cache to 3. When the config read
            // fails, no event is sent.
            if (T.FSConfigAdapter.GetInstance().GetConfigInt(T.FSConfigAdapter.IntKey.MSO_NUM_OF_SERVICE, out prev))
            {
                int now = T.Singleton<VirtualServiceCache>.GetInstance().GetLastCount();
                if (now != prev)
                {
                    T.FSEventManager.Send(OnVirtualServiceEvent, new T.FSEventManager.Object(this, new object[] { prev }));
                }
            }
            T.FSConfigAdapter.GetInstance().RegisterConfigStrChanged(T.FSConfigAdapter.StrKey.STARTUP_MSO_INFO, this);

            // Lets OnCommand be called with "removed_by_user", so the user's removal of the RF
            // tile can be recorded.
            serviceCommand = T.Singleton<ServiceManager>.GetInstance()
                .RegisterCommand(SERVICE_CMD_REMOVED_BY_USER, SERVICE_CMD_DOXYGEN, this);
        }

        /// <summary>
        /// Undoes the constructor's registrations: the service-list listener, the three config keys
        /// it registered and the command.
        /// </summary>
        ~AddToHomeHandler()
        {
            TVServiceManager manager = T.Singleton<TVServiceManager>.GetInstance();
            manager.UnregisterServiceListChangedHandler(this);

            alm = null;
            /// config event unregister
            T.FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(T.FSConfigAdapter.BoolKey.PVR_DESTROYED, this);
            T.FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(T.FSConfigAdapter.IntKey.MSO_NUM_OF_SERVICE, this);
            T.FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(T.FSConfigAdapter.StrKey.STARTUP_MSO_INFO, this);

            if (serviceCommand != null)
            {
                T.Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
            }
        }

        /// <summary>
        /// Takes the current HDMI/AV/COMP list and decides whether to request AddToHome. With no
        /// such sources it only stores the null snapshot, so the next non-empty list is diffed as
        /// all new. Outside a valid MBR setup window nothing is sent, but the snapshot is still
        /// replaced. Inside the window the manual-setup path is tried first, and the hotplug diff
        /// is used only when that path finds nothing.
        /// </summary>
        public void NotifySourceListChangedEvent()
        {
            Dictionary<string, SourceInfo> currentSourceList;
            GetCurrentSourceList(out currentSourceList);

            if (currentSourceList == null || currentSourceList.Count() < 1)
            {
                T.FSLogger.Info("No SOURCE to Handle AddToHome!!!", "NotifySourceListChangedEvent");
                previousSourceList = currentSourceList;
                return;
            }

            if (HasMbrSetupHistory())
            {
                Dictionary<string, AddToHomeMode> addToHomeSourceList;
                if (GetAddToHomeSourceListViaManualSetup(currentSourceList, out addToHomeSourceList))
                {
                    NotifyAddToHome(addToHomeSourceList, AddToHomeFrom.ManualSetup);
                }
                else
                {
                    Dictionary<string, AddToHomeMode> _addToHomeSourceList;
                    GetAddToHomeSourceList(previousSourceList, currentSourceList, out _addToHomeSourceList);
                    if (_addToHomeSourceList != null)
                    {
                        // Keeps only sources whose SettingMethod is AutoDetection. If none remain,
                        // the empty dictionary reaches NotifyAddToHome, which logs it and sends
                        // nothing.
                        NotifyAddToHome(_addToHomeSourceList.Where(kvp => currentSourceList[kvp.Key].SettingMethod == SourceSettingMethod.AutoDetection)
                            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value), AddToHomeFrom.Hotplug);
                    }
                }
            }
            previousSourceList = currentSourceList;
        }

        /// <summary>
        /// Sends the sources and their origin to eventHandler.OnAddToHome through
        /// FSEventManager.Send, as an object array [sourceList, from]. A null or empty list is
        /// logged and dropped.
        /// </summary>
        public void NotifyAddToHome(Dictionary<string, AddToHomeMode> sourceList, AddToHomeFrom from)
        {
            T.FSLogger.Info("NotifyAddToHome");
            if (sourceList == null || sourceList.Count() == 0)
            {
                T.FSLogger.Error("Empty SourceList for AddToHome");
                return;
            }

            ///  Do not need to wait the ACTION. Send add to home event FAST !!!!
            T.FSEventManager.Send(eventHandler.OnAddToHome, new T.FSEventManager.Object(this, new object[] { sourceList, from }));
        }

        /// For Manual Setup
        private bool GetAddToHomeSourceListViaManualSetup(Dictionary<string, SourceInfo> sourceList, out Dictionary<string, AddToHomeMode> addToHomeSourceList)
        {
            // Returns true with Instant entries for the added or modified sources that have a
            // DetectedName, are live TV cable boxes and pass IsFullyChanged. In every other case
            // it returns false with a null dictionary, never an empty one.
            T.FSLogger.Info("GetAddToHomeSourceListViaManualSetup");
            List<string> sourceIDList;
            GetAddedAndModifiedSourceIDList(sourceList, out sourceIDList);

            if (sourceIDList.Count() == 0)
            {
                addToHomeSourceList = null;
                return false;
            }

            addToHomeSourceList = new Dictionary<string, AddToHomeMode>();
            foreach (string id in sourceIDList)
            {
                // Sources with a null or empty DetectedName are skipped without a log line.
                if (!string.IsNullOrEmpty(sourceList[id].DetectedName))
                {
                    // An ID can appear in both the added and the modified list. The ContainsKey
                    // check makes the second occurrence fall to the else branch, where it is
                    // logged as not addable.
                    if (SourceManager.GetInstance().IsLiveTVCableBox(sourceList[id])
                        && IsFullyChanged(id, sourceList[id])
                        && !addToHomeSourceList.ContainsKey(id))
                    {
                        addToHomeSourceList.Add(id, AddToHomeMode.Instant);
                    }
                    else
                    {
                        T.FSLogger.Error(string.Format("Cannot AddToHome - CUR:[{0}]", sourceList[id].SourceType));
                    }
                }
            }

            if (addToHomeSourceList.Count() == 0)
            {
                addToHomeSourceList = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// A source with no entry in the previous snapshot, or with no snapshot at all, counts as
        /// fully changed. Otherwise every one of the five conditions must hold. These are: a new
        /// DetectedName, a new EditName and a new SettingMethod that is now Manual, plus a new
        /// SourceCategory. For example, if only DetectedName changed, the result falls back to
        /// whether any value in the MBR changed list equals this source ID.
        /// </summary>
        private bool IsFullyChanged(string sourceID, SourceInfo current)
        {
            bool isChanged = true;

            SourceInfo _source;
            if (previousSourceList != null && previousSourceList.TryGetValue(sourceID, out _source))
            {
                isChanged = (_source.DetectedName != current.DetectedName)
                    && (_source.EditName != current.EditName)
                    && (_source.SettingMethod != current.SettingMethod)
                    && (current.SettingMethod == SourceSettingMethod.Manual)
                    && (_source.SourceCategory != current.SourceCategory);
                if (!isChanged)
                {
                    T.FSLogger.Debug("Is not fully changed, but exists in MbrChangedList!");
                    Dictionary<string, string> mbrChangedList;
                    SourceManager.GetInstance().GetMbrChangedList(out mbrChangedList);

                    isChanged = mbrChangedList.Any(kvp => kvp.Value == sourceID);
                }
            }
            T.FSLogger.Error(string.Format("[{0}] is fully changed ---> {1}", sourceID, isChanged));

            return isChanged;
        }

        /// <summary>
        /// Combines the class ID for the source type with the source ID. Any exception is logged
        /// and turned into a null return, so callers get null instead of a throw.
        /// </summary>
        public static string GenerateComponentID(SourceType sourceType, string sourceID)
        {
            try
            {
                return Component.ComponentID(SourceIDConverter.SourceClassID(sourceType), sourceID);
            }
            catch (Exception e)
            {
                T.FSLogger.Error(string.Format("Exception: {0}", e));
                return null;
            }
        }


        /// <summary>
        /// Returns the added IDs first, then the modified IDs, both kept only when they start with
        /// HDMI, AV or COMP. IDs missing from sourceList are logged and dropped. Duplicates are not
        /// removed. sourceList must not be null, because ContainsKey is called on it.
        /// </summary>
        public static void GetAddedAndModifiedSourceIDList(Dictionary<string, SourceInfo> sourceList, out List<string> sourceIDList)
        {
            sourceIDList = new List<string>();
            List<string> addedList;
            SourceManager.GetInstance().GetAddedList(out addedList);

            // Filters on the ID string here, whereas GetCurrentSourceList filters on the
            // SourceType name.
            foreach (var id in addedList.Where(id => id.StartsWith("HDMI") || id.StartsWith("AV") || id.StartsWith("COMP")))
            {
                if (sourceList.ContainsKey(id))
                {
                    sourceIDList.Add(id);
                    T.FSLogger.Error("Added - Candidates : [" + id + "]");
                    SourceManager.PrintSourceInfo(sourceList[id]);
                }
                else
                {
                    T.FSLogger.Error("Non-exist [" + id + "]");
                }
            }

            List<string> modifiedList;
            SourceManager.GetInstance().GetModifiedList(out modifiedList);

            foreach (var id in modifiedList.Where(id => id.StartsWith("HDMI") || id.StartsWith("AV") || id.StartsWith("COMP")))
            {
                if (sourceList.ContainsKey(id))
                {
                    sourceIDList.Add(id);
                    T.FSLogger.Error("Modified - Candidates : [" + id + "]");
                    SourceManager.PrintSourceInfo(sourceList[id]);
                }
                else
                {
                    T.FSLogger.Error("Non-exist [" + id + "]");
                }
            }
        }

        /// <summary>
        /// Keeps only the sources whose SourceType name starts with HDMI, AV or COMP. It returns
        /// null rather than an empty dictionary, so every caller must check for null.
        /// </summary>
        public static void GetCurrentSourceList(out Dictionary<string, SourceInfo> sourceList)
        {
            sourceList = new Dictionary<string, SourceInfo>();
            Dictionary<string, SourceInfo> currentSourceList;
            SourceManager.GetInstance().GetCurrentSourceInfoList(out currentSourceList);
            List<string> sources = currentSourceList.Keys.ToList();
            foreach (string id in sources)
            {
                if (currentSourceList[id].SourceType.ToString().StartsWith("HDMI")
                    || currentSourceList[id].SourceType.ToString().StartsWith("AV")
                    || currentSourceList[id].SourceType.ToString().StartsWith("COMP"))
                {
                    sourceList.Add(id, currentSourceList[id]);
                    SourceManager.PrintSourceInfo(currentSourceList[id]);
                }
            }
            if (sourceList.Count() == 0)
            {
                sourceList = null;
            }
        }

        /// <summary>
        /// Picks the HDMI sources in postSourceList that are new or changed compared with
        /// preSourceList. A null preSourceList makes every source new. A source qualifies when it
        /// is new with a non-empty DetectedName, or when its DetectedName changed to a non-empty
        /// value. It also qualifies when its DetectedName is "PC" and its SettingMethod changed.
        /// For example, an HDMI source absent before, with DetectedName "X" and category CABLE_BOX,
        /// becomes Instant. The result is null when nothing qualifies or when postSourceList is
        /// null.
        /// </summary>
        public static void GetAddToHomeSourceList(Dictionary<string, SourceInfo> preSourceList, Dictionary<string, SourceInfo> postSourceList, out Dictionary<string, AddToHomeMode> addToHomeSourceList)
        {
            if (postSourceList == null)
            {
                T.FSLogger.Error("postSourceList is null!!!");
                addToHomeSourceList = null;
                return;
            }
            else
            {
                T.FSLogger.Error("GetAddToHomeSourceList");
            }

            var tv = postSourceList;
            addToHomeSourceList = new Dictionary<string, AddToHomeMode>();
            foreach (var it in tv)
            {
                bool isHDMI = it.Value.SourceType.ToString().StartsWith("HDMI");
                // Because hasNewDevice is true whenever preSourceList is null or lacks the key,
                // the && short-circuits below only index preSourceList when the key exists.
                bool hasNewDevice = preSourceList == null || !preSourceList.ContainsKey(it.Key);
                bool hasNewDetectedName = (it.Value.DetectedName != null) && it.Value.DetectedName.Length > 0;
                bool newDevice = hasNewDevice && hasNewDetectedName;
                if (newDevice)
                {
                    T.FSLogger.Error("hasNewDetectedName : [" + it.Value.DetectedName + "]");
                }
                bool changedDevice = (!hasNewDevice) && hasNewDetectedName
                    && (it.Value.DetectedName != preSourceList[it.Key].DetectedName);
                if (changedDevice)
                {
                    T.FSLogger.Error("hasModifiedDetectedName : [" + preSourceList[it.Key].DetectedName + "] -> [" + it.Value.DetectedName + "]");
                }
                bool settingMethodChangedDevice = (!hasNewDevice) && hasNewDetectedName
                    && (it.Value.DetectedName == "PC")
                    && (it.Value.SettingMethod != preSourceList[it.Key].SettingMethod);
                if (settingMethodChangedDevice)
                {
                    T.FSLogger.Error(string.Format("hasSettingMethodChangedDevice : [{0}] - [{1}] -> [{2}]", it.Value.DetectedName, preSourceList[it.Key].SettingMethod, it.Value.SettingMethod));
                }
                // AV and COMP sources can meet the conditions above but are never added here; only
                // HDMI passes.
                if (isHDMI && (newDevice || changedDevice || settingMethodChangedDevice))
                {
                    SourceCategory category = SourceManager.GetInstance().SourceCategory(it.Value);
                    switch (category)
                    {
                        case SourceCategory.CABLE_BOX:
                            addToHomeSourceList.Add(it.Key, AddToHomeMode.Instant);
                            T.FSLogger.Error("Hotplug - Instant Mode : " + it.Key);
                            SourceManager.PrintSourceInfo(it.Value);
                            break;
                        case SourceCategory.HOME_THEATER:
                        // HOME_THEATER, Invalid and None categories are logged and left out of the
                        // result.
                        case SourceCategory.Invalid:
                        case SourceCategory.None:
                            T.FSLogger.Error("Hotplug - NONE : " + it.Key);
                            SourceManager.PrintSourceInfo(it.Value);
                            break;
                        default:
                            addToHomeSourceList.Add(it.Key, AddToHomeMode.Movable);
                            T.FSLogger.Error("Hotplug - Movable Mode : " + it.Key);
                            SourceManager.PrintSourceInfo(it.Value);
                            break;
                    }
                }
            }
            if (addToHomeSourceList.Count() == 0)
            {
                addToHomeSourceList = null;
            }
        }

        /************User Event************/
        public void OnServiceListChanged(ServiceListChangedEventArgs e)
        {
            // With RF channels present and RF not marked as removed by the user, inserts RF at a
            // position chosen from the current launcher order. TVPlus first and the provider's
            // source second puts RF after that source. TVPlus first otherwise puts RF after
            // TVPlus. When TVPlus is not first, the provider's source in first place puts RF after
            // it; otherwise previous stays null. With no RF channels, the decision passes to
            // CheckToRemoveLiveTV.
            T.FSLogger.Info("AddToHomeHandler - OnServiceListChangedEvent");
            int rfChannelCount = T.Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
            if (0 < rfChannelCount)
            {
                T.FSLogger.Debug($"RF Channel Count is {rfChannelCount}");
                if (!T.Singleton<RemovedByUserCache>.GetInstance().CheckRemovedByUser(LIVETV_TV_ID))
                {
                    T.FSLogger.Debug("Add LiveTV (" + LIVETV_TV_ID + ")");
                    List<string> components = alm.Components();

                    /// get tvplus and meta mso index
                    int indexTVPlus = components.FindIndex(comp => comp == LIVETV_TVPLUS_ID);
                    int indexMeta = -1;
                    SourceType msoSource;
                    SourceManager.GetInstance().GetProviderSourceType(out msoSource);
                    T.FSLogger.Debug($"msoSource[{msoSource}]");
                    string metaComp = null;
                    // A provider source type of default or Undefined leaves indexMeta at -1 and
                    // metaComp null, so only the TVPlus position counts.
                    if (msoSource != default(SourceType) && msoSource != SourceType.Undefined)
                    {
                        // Matches the first component whose ID contains the provider's SourceType
                        // name as a substring. FindIndex gives -1 and Find gives null when nothing
                        // matches.
                        indexMeta = components.FindIndex(comp => comp.Contains(msoSource.ToString()));
                        metaComp = components.Find(comp => comp.Contains(msoSource.ToString()));
                    }
                    T.FSLogger.Debug($"indexTVPlus[{indexTVPlus}], indexMeta[{indexMeta}], metaComp[{metaComp}]");
                    string previous = null;
                    /// if virtual list and meta list are descending, insert rf component after virtual list
                    if (indexTVPlus == 0)
                    {
                        if (indexMeta == 1)
                        {
                            previous = metaComp;
                        }
                        else
                        {
                            previous = LIVETV_TVPLUS_ID;
                        }
                    }
                    else /// if meta list is only existed or meta list is earlier than virtual list
                    {
                        if (indexMeta == 0)
                        {
                            previous = metaComp;
                        }
                    }

                    T.FSLogger.Debug("previous[" + previous + "]");
                    // Passes move as false. If RF is already on the launcher,
                    // InsertCompToAppListManager reloads it instead of inserting it again.
                    InsertCompToAppListManager(previous, LIVETV_TV_ID, false, null);
                }
            }
            else /// rfChannelCount == 0 && No need to check IsChannelSearchRunning()
            {
                CheckToRemoveLiveTV();
            }
        }


        //////      Config Change Event     //////////
        public void OnChange(T.FSConfigAdapter.BoolKey key, bool changedValue)
        {
            // Only a true PVR_DESTROYED is acted on. It clears the removed-by-user flag for RF, so
            // later channel or source events may add RF again. False and other keys only log.
            T.FSLogger.Info($"Config Changed : key[{key.ToString()}] value[{changedValue}]");
            switch (key)
            {
                case T.FSConfigAdapter.BoolKey.PVR_DESTROYED:
                    if (changedValue)
                    {
                        T.Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, false);
                    }
                    break;
            }
        }

        public void OnChange(T.FSConfigAdapter.IntKey key, int changedValue)
        {
            // Both handled keys are passed on through FSEventManager.Send with the new int value
            // as param[0]. Other keys only log.
            T.FSLogger.Info($"Config Changed : key[{key.ToString()}] value[{changedValue}]");
            switch (key)
            {
                case T.FSConfigAdapter.IntKey.SI_STANDBY_HOTPLUG_T4:
                    T.FSEventManager.Send(OnHotplugEvent, new T.FSEventManager.Object(this, new object[] { changedValue }));
                    break;
                case T.FSConfigAdapter.IntKey.MSO_NUM_OF_SERVICE:
                    T.FSEventManager.Send(OnVirtualServiceEvent, new T.FSEventManager.Object(this, new object[] { changedValue }));
                    break;
            }
        }

        public void OnChange(T.FSConfigAdapter.StrKey key, string changedValue)
        {
            // SOURCE_SETTING_MODE calls OnSetupEvent directly, inside this callback, while
            // STARTUP_MSO_INFO is passed on through FSEventManager.Send.
            T.FSLogger.Info("Config Changed : key[" + key.ToString() + "] value[" + changedValue + "]");
            switch (key)
            {
                case T.FSConfigAdapter.StrKey.SOURCE_SETTING_MODE:
                    OnSetupEvent(new T.FSEventManager.Object(this, new object[] { changedValue }));
                    break;
                case T.FSConfigAdapter.StrKey.STARTUP_MSO_INFO:
                    T.FSEventManager.Send(OnMsoConfigEvent, new T.FSEventManager.Object(this, new object[] { changedValue }));
                    break;
            }
        }

        /************Evnent Method************/
        public void OnReset(List<string> list)
        {
            // Changes the caller's list in place. The front list is put before the existing
            // entries and the rear list after them, without removing duplicates. For example, [A,
            // B] with front [TVPLUS, RF] and rear [H] becomes [TVPLUS, RF, A, B, H].
            T.FSLogger.Info("OnReset Called");
            foreach (string id in list)
            {
                T.FSLogger.Debug("  [B] ID:[" + id + "]");
            }
            List<string> frontSourceList;
            List<string> rearSourceList;
            MakeAddToHomeList(out frontSourceList, out rearSourceList);

            list.InsertRange(0, frontSourceList);
            list.AddRange(rearSourceList);

            foreach (string id in list)
            {
                T.FSLogger.Debug("  [A] ID:[" + id + "]");
            }
        }

        private void OnMsoConfigEvent(T.FSEventManager.Object context)
        {
            // The new MSO value is only logged. The handler then reruns the whole source-list
            // check.
            string newValue = (string)((object[])context.param)[0];
            T.FSLogger.Info("OnMsoConfigEvent for MAIN Thread [MsoConfig:" + newValue + "]");
            NotifySourceListChangedEvent();
        }

        private void OnVirtualServiceEvent(T.FSEventManager.Object context)
        {
            // Acts only when the count crosses zero against the cached count. Going from non-zero
            // to 0 asks eventHandler to remove TVPlus if it is present. Going from 0 to non-zero
            // inserts TVPlus with no previous component. For example, a change from 2 to 5 changes
            // neither tile.
            int now = (int)((object[])context.param)[0];
            int previousCountFromCache = T.Singleton<VirtualServiceCache>.GetInstance().GetLastCount();
            T.FSLogger.Info($"OnVirtualServiceEvent for MAIN Thread [NumOfVirtualService:{now}, previouseCountFromCache:{previousCountFromCache}]");

            if (now == 0)
            {
                if (previousCountFromCache != 0)
                {
                    T.FSLogger.Debug("Virtual Service Count is 0 ===> remove TVPlus!");
                    if (alm.CheckComponent(LIVETV_TVPLUS_ID))
                    {
                        eventHandler.OnRemoveFromHome(new T.FSEventManager.Object(this, new object[] { LIVETV_TVPLUS_ID }));
                    }
                }
            }
            else
            {
                if (previousCountFromCache == 0)
                {
                    if (!alm.CheckComponent(LIVETV_TVPLUS_ID))
                    {
                        T.FSLogger.Debug(string.Format("Virtual Service Count is {0} ===> Add TVPlus ({1})", now, LIVETV_TVPLUS_ID));
                        InsertCompToAppListManager(null, LIVETV_TVPLUS_ID, false, null);
                    }
                }
            }
            // The cache is updated after the comparison, because the comparison needs the old
            // count.
            T.Singleton<VirtualServiceCache>.GetInstance().UpdateCache(now);

            // Runs after the TVPlus change, since CheckToRemoveLiveTV decides about RF from
            // whether TVPlus is on the launcher.
            CheckToRemoveLiveTV();
        }

        public void OnAddApp(string id)
        {
            T.FSLogger.Error("OnAddApp called!");
            if (id == null)
            {
                return;
            }
            T.FSLogger.Error("id: " + id);
            // Adding the RF component, matched without regard to case, clears its removed-by-user
            // flag. Other IDs change nothing.
            if (string.Compare(id, LIVETV_TV_ID, true) == 0)
            {
                T.FSLogger.Error("Set " + LIVETV_TV_ID + " false");
                T.Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, false);
            }
        }

        public void OnRemoveApp(string id)
        {
        }

        public void OnMoveApp(string id)
        {
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            // Only the "removed_by_user" command is handled, matched without regard to case. The
            // keys of values are ignored, and only values that equal LIVETV_TV_ID count.
            if (string.Compare(command, SERVICE_CMD_REMOVED_BY_USER, true) != 0)
            {
                T.FSLogger.Error("Invalid Command:[" + command + "]");
                return;
            }

            if (values == null || values.Count == 0)
            {
                T.FSLogger.Error("Wrong KVP!!!");
                return;
            }

            foreach (KeyValuePair<string, string> kvp in values)
            {
                if (string.Compare(kvp.Value, LIVETV_TV_ID, true) == 0)
                {
                    List<Component> rfComp = new List<Component>();
                    alm.GetComponents(LIVETV_TV_ID, ref rfComp);
                    // If RF is not on the launcher, the method returns at once, and any remaining
                    // values are not examined.
                    if (rfComp == null || rfComp.Count == 0)
                    {
                        return;
                    }
                    foreach (Component comp in rfComp)
                    {
                        T.FSLogger.Error("rfComp ID " + comp.ID);
                        // Sets the same flag to true once for each RF component found, so several
                        // components give the same result as one.
                        T.Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, true);
                    }
                }
            }
        }

        /************Extended Method************/
        void InsertCompToAppListManager(string previous, string id, bool move = true, object userdata = null)
        {
            // Does nothing once the visible app count reaches AppListManager.MAX_TILE. Below that
            // limit, a missing component is inserted after previous, and a failed insert is only
            // logged. A component that is already present is not inserted again. Instead, the
            // components found under LIVETV_TV_ID get ReloadChild.
            T.FSLogger.Debug("InsertCompToAppListManager " + id);
            int appComponents = alm.VisibleChildCount(AppListManager.Type.App);
            if (appComponents < AppListManager.MAX_TILE)
            {
                if (!alm.CheckComponent(id))
                {
                    if (alm.InsertComponent(previous, id, move, userdata) == null)
                    {
                        T.FSLogger.Error("Cannot add " + id + " to Lacunter");
                    }
                }
                else
                {
                    List<Component> rfComp = new List<Component>();
                    alm.GetComponents(LIVETV_TV_ID, ref rfComp);
                    if (rfComp == null || rfComp.Count == 0)
                    {
                        return;
                    }
                    foreach (Component comp in rfComp)
                    {
                        comp.ReloadChild();
                    }
                }
            }
            else
            {
                T.FSLogger.Error($"Launcher is full : {appComponents}");
            }
        }

        void RemoveCompFromAppListManager(string id)
        {
            // Removes the component only if it is present, so calling this for an absent ID is a
            // no-op.
            T.FSLogger.Debug("RemoveCompFromAppListManager " + id);
            if (alm.CheckComponent(id))
            {
                alm.RemoveComponent(id);
            }
        }

        public void CheckToRemoveLiveTV()
        {
            // Without a tuner, RF is neither added nor removed here.
            if (T.FSSystemProperty.NumberOfTuner == 0)
            {
                T.FSLogger.Debug("The number of tuner is 0, No need to add LiveTV Component");
                return;
            }
            int rfChannelCount = T.Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
            bool isChannelSearchRunning = T.Singleton<TVServiceManager>.GetInstance().IsChannelSearchRunning();

            T.FSLogger.Error($"rfChannelCount: {rfChannelCount}, isChannelSearchRunning: {isChannelSearchRunning}");
            // Acts only with zero RF channels and no channel search running. With channels or a
            // running search, the launcher is left as it is.
            if (rfChannelCount == 0 && !isChannelSearchRunning)
            {
                bool isTVSCacheThreadRunning = T.Singleton<TVServiceManager>.GetInstance().IsTVSCacheThreadRunning();
                T.FSLogger.Error($"isTVSCacheThreadRunning: {isTVSCacheThreadRunning}");
                // While the TVS cache thread runs, the channel count may not be final. The
                // decision is left to OnServiceListChanged, which calls back here once the count
                // is zero.
                if (isTVSCacheThreadRunning)
                {
                    T.FSLogger.Error("TVSCache Thread is running. Wait for OnServiceListChanged Event.");
                    return;
                }
                else
                {
                    List<string> components = new AppListManager(null).Components();

                    bool tvplusExist = components != null ?
                        components.Where(id => id == LIVETV_TVPLUS_ID).FirstOrDefault() != null : false;
                    bool stbExist = components != null ?
                        components.Where(id => id.StartsWith(LIVETV_CLASSID) && id.Contains("HDMI")).FirstOrDefault() != null : false;

                    // RF acts as a fallback tile. It is removed when TVPlus, or a live TV
                    // component whose ID contains HDMI, is on the launcher. It is inserted when
                    // neither is there, unless the user removed it. For example, with TVPlus on
                    // the launcher and no channels, RF is removed.
                    if (tvplusExist || stbExist)
                    {
                        T.FSLogger.Info($"TVPLUS:[{tvplusExist}] STB:[{stbExist}] -> remove LIVETV");
                        RemoveCompFromAppListManager(LIVETV_TV_ID);
                    }
                    else
                    {
                        if (!T.Singleton<RemovedByUserCache>.GetInstance().CheckRemovedByUser(LIVETV_TV_ID))
                        {
                            InsertCompToAppListManager(null, LIVETV_TV_ID, false, null);
                            T.FSLogger.Info("No TVPLUS & STB on Launcher -> insert LIVETV");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Current hotplug state object. OnHotplugEvent resets it, advances it or replaces it
        /// according to the hotplug config value.
        /// </summary>
        public HotplugState HotplugState { get; set; }
        /// <summary>
        /// Snapshot of the filtered source list taken when the hotplug value returns to 0. It may
        /// be null when no HDMI/AV/COMP source exists.
        /// </summary>
        public Dictionary<string, SourceInfo> InitSourceListFromHotplug { get; private set; }

        private void InitializeHotplug()
        {
            // Starts in InitialState, then listens for the hotplug config, whose changes reach
            // OnHotplugEvent.
            HotplugState = new InitialState(this);

            T.FSConfigAdapter.GetInstance().RegisterConfigIntChanged(T.FSConfigAdapter.IntKey.SI_STANDBY_HOTPLUG_T4, this);
        }

        private void OnHotplugEvent(T.FSEventManager.Object context)
        {
            T.FSLogger.Error("OnHotplugEvent for MAIN Thread");
            // The values follow the case labels: 0 resets the state and takes a new source
            // snapshot, and 1 resets it and lets the state handle the value. With 2, a
            // DetectedState is first wrapped in a DetectingState and a source list update is
            // requested. Any other value, 3 included, only resets.
            int newValue = (int)((object[])context.param)[0];

            switch (newValue)
            {
                case 0: // INITIAL
                    T.FSLogger.Error("  Hotplug - Initial --> Update InitSourceListFromHotplug");
                    HotplugState.Reset();

                    Dictionary<string, SourceInfo> _currentSourceList;
                    GetCurrentSourceList(out _currentSourceList);
                    InitSourceListFromHotplug = _currentSourceList;

                    break;
                case 1: // DETECTING
                    T.FSLogger.Error("  Hotplug - Detecting");
                    HotplugState.Reset();
                    HotplugState.HandleVconf();

                    break;
                case 2: // DETECTING_SUCCESS
                    T.FSLogger.Error("  Hotplug - DetectingSuccess");
                    if (HotplugState is DetectedState)
                    {
                        HotplugState = new DetectingState(HotplugState);
                        SourceManager.GetInstance().TryToUpdateSourceList();
                    }
                    HotplugState.HandleVconf();

                    break;
                case 3: // DETECTING_FAIL
                default:
                    T.FSLogger.Error("  Hotplug - DetectingFailure or NONE");
                    HotplugState.Reset();
                    break;
            }
        }


        //////////////////////////      MBR SETUP Related        /////////////////////////
        private static readonly long EXPIRED_IN = 60000; // 1 min
        /// <summary>
        /// Unix time in milliseconds of the last MBR-type setup mode seen. The value -1 means none
        /// was seen, and HasMbrSetupHistory then always returns false.
        /// </summary>
        private long lastMbrSetupTime = -1;
        private bool inSetupProcess = false;

        private void UpdateMbrSetupTime()
        {
            // Stamped whenever the setup mode is HOTPLUG_SETUP, UNIVERSAL_REMOTE_SETUP or
            // PROVIDER_RECOMMEND_SETUP, at start or on a change.
            lastMbrSetupTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private void InitializeSetup()
        {
            CheckInSetupProcessMode();
            // Registered after reading the current mode, so later mode changes reach OnSetupEvent
            // through OnChange.
            T.FSConfigAdapter.GetInstance().RegisterConfigStrChanged(T.FSConfigAdapter.StrKey.SOURCE_SETTING_MODE, this);

        }
        private bool CheckInSetupProcessMode()
        {
            string setup;
            T.FSConfigAdapter.GetInstance().GetConfigStr(T.FSConfigAdapter.StrKey.SOURCE_SETTING_MODE, out setup);
            // PNP_SETUP and INITIAL_SETUP set inSetupProcess. The three MBR modes only stamp the
            // setup time and leave inSetupProcess as it was. Any other value, null included, takes
            // inSetupProcess from SOURCE_SETTING_FIRST_EXECUTION being 1.
            switch (setup)
            {
                case "PNP_SETUP":
                case "INITIAL_SETUP":
                    inSetupProcess = true;
                    break;
                case "HOTPLUG_SETUP":
                case "UNIVERSAL_REMOTE_SETUP":
                case "PROVIDER_RECOMMEND_SETUP":
                    UpdateMbrSetupTime();
                    break;
                default:
                    int inSetupProcessConfig;
                    T.FSConfigAdapter.GetInstance().GetConfigInt(T.FSConfigAdapter.IntKey.SOURCE_SETTING_FIRST_EXECUTION, out inSetupProcessConfig);
                    inSetupProcess = inSetupProcessConfig == 1;
                    break;
            }
            return inSetupProcess;
        }

        private bool HasMbrSetupHistory()
        {
            // Gives true within 60000 ms of the last stamp, or at any age while the current mode
            // is still one of the three MBR modes. For example, a stamp 45000 ms ago gives true. A
            // stamp 90000 ms ago gives true only if the mode is still, say, HOTPLUG_SETUP. With no
            // stamp at all, the mode is never read.
            if (lastMbrSetupTime < 0)
            {
                T.FSLogger.Error("No history of MBR Setup!");
                return false;
            }

            long passTimeFromLastAction = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - lastMbrSetupTime;
            if (passTimeFromLastAction < EXPIRED_IN)
            {
                T.FSLogger.Error($"MBR Setup before {passTimeFromLastAction}");
                return true;
            }
            string sourceSettingMode;
            T.FSConfigAdapter.GetInstance().GetConfigStr(T.FSConfigAdapter.StrKey.SOURCE_SETTING_MODE, out sourceSettingMode);
            switch (sourceSettingMode)
            {
                case "HOTPLUG_SETUP":
                case "UNIVERSAL_REMOTE_SETUP":
                case "PROVIDER_RECOMMEND_SETUP":
                    T.FSLogger.Error("Doing " + sourceSettingMode);
                    return true;
            }

            T.FSLogger.Info($"No valid MBR Setup History: [{lastMbrSetupTime}|{passTimeFromLastAction}|{sourceSettingMode}]");
            return false;
        }

        private void OnSetupEvent(T.FSEventManager.Object context)
        {
            T.FSLogger.Debug("OnSetupEvent for MAIN Thread");
            string changedValue = (string)((object[])context.param)[0];
            T.FSLogger.Info("OnSetupEvent: [" + changedValue + "]");

            // Only the three MBR modes refresh the stamp. Leaving those modes does not clear it,
            // so the 60000 ms window still runs out on its own.
            switch (changedValue)
            {
                case "HOTPLUG_SETUP":
                case "UNIVERSAL_REMOTE_SETUP":
                case "PROVIDER_RECOMMEND_SETUP":
                    UpdateMbrSetupTime(); // set proper type of time
                    break;
            }
        }

        private void MakeAddToHomeList(out List<string> frontSourceList, out List<string> rearSourceList)
        {
            using (new T.CheckTime("MakeAddToHomeList"))
            {
                // Builds the default launcher order. Cable-box sources go in front, with the
                // provider's own source at the head. RF is added when there is a tuner and RF
                // channels, at the head when the provider type is TV. TVPlus goes at the head when
                // the virtual service count is non-zero. For example, RF as provider with TVPlus
                // and a cable box gives [TVPLUS, RF, box]. The rear holds the remaining HDMI
                // sources that are not cable boxes.
                frontSourceList = new List<string>();
                rearSourceList = new List<string>();
                try
                {
                    SourceType msoSource;
                    SourceManager.GetInstance().GetProviderSourceType(out msoSource);


                    Dictionary<string, SourceInfo> currentSourceList;
                    GetCurrentSourceList(out currentSourceList);

                    if (currentSourceList != null)
                    {
                        foreach (var vSource in currentSourceList)
                        {
                            if (SourceManager.GetInstance().IsLiveTVCableBox(vSource.Value))
                            {
                                string sourceID = SourceManager.GetInstance().GenerateSourceID(vSource.Value);
                                if (msoSource == vSource.Value.SourceType)
                                {
                                    T.FSLogger.Info("Add [" + sourceID + "] at the head. (MetaSTB)");
                                    frontSourceList.Insert(0, Component.ComponentID(LIVETV_CLASSID, sourceID));
                                }
                                else
                                {
                                    T.FSLogger.Info("Add [" + sourceID + "] at the front");
                                    frontSourceList.Add(Component.ComponentID(LIVETV_CLASSID, sourceID));
                                }
                            }
                        }
                    }

                    if (T.FSSystemProperty.NumberOfTuner != 0)
                    {
                        if (T.Singleton<TVServiceManager>.GetInstance().GetRFChannelCount() != 0)
                        {
                            if (msoSource == SourceType.TV)
                            {
                                T.FSLogger.Info("Add RF at the head (Meta RF)");
                                frontSourceList.Insert(0, LIVETV_TV_ID);
                            }
                            else
                            {
                                frontSourceList.Add(LIVETV_TV_ID);
                            }
                        }
                    }
                    int isVirtualSvcCountFE;
                    T.FSConfigAdapter.GetInstance().GetConfigInt(T.FSConfigAdapter.IntKey.MSO_NUM_OF_SERVICE, out isVirtualSvcCountFE);
                    if (isVirtualSvcCountFE != 0)
                    {
                        T.FSLogger.Info("Add TVPlus at the head");
                        frontSourceList.Insert(0, LIVETV_TVPLUS_ID);
                    }
                    if (T.FSSystemProperty.NumberOfTuner != 0)
                    {
                        // With a tuner but no live TV entry at all, RF is still added, even with
                        // zero channels, so that there is an entry to start TV setup from.
                        if (frontSourceList.Count == 0)
                        {
                            T.FSLogger.Info("[No LiveTV Component] Add " + LIVETV_TV_ID + " to show Setup TV.");
                            frontSourceList.Add(LIVETV_TV_ID);
                        }
                    }

                    if (currentSourceList != null)
                    {
                        // RVU is detected by any current source ID that contains the RVU type
                        // name, and is appended after the other front entries.
                        var isRVU = currentSourceList.Keys.Where(item => item.Contains(SourceType.RVU.ToString())).FirstOrDefault();
                        if (isRVU != null)
                        {
                            frontSourceList.Add(LIVETV_RVU_ID);
                        }

                        Dictionary<string, AddToHomeMode> addToHomeSourceList;
                        /// get addtohome list
                        foreach (var it in frontSourceList)
                        {
                            T.FSLogger.Info("  1Front ID:[" + it + "]");
                        }
                        // A null previous list makes every qualifying HDMI source count as new, so
                        // this yields every HDMI source that has a DetectedName and a usable
                        // category.
                        GetAddToHomeSourceList(null, currentSourceList, out addToHomeSourceList);
                        if (addToHomeSourceList != null)
                        {
                            List<string> existingComponent = new List<string>();
                            foreach (var item in addToHomeSourceList)
                            {
                                // Matches by substring: a source is skipped when its ID appears
                                // anywhere inside a front component ID.
                                var front = frontSourceList.Where(frontId => frontId.Contains(item.Key)).FirstOrDefault();
                                if (front != null)
                                {
                                    T.FSLogger.Info("   [" + front + "] is exist on front... SKIP!");
                                    continue;
                                }
                                SourceInfo _source;
                                SourceManager.GetInstance().GetSourceInfo(item.Key, out _source);
                                string comp = GenerateComponentID(_source.SourceType, item.Key);
                                existingComponent.Add(comp);
                                T.FSLogger.Info($"  suppress prefix - [{comp}]");
                            }

                            /// get exception
                            var diff = existingComponent?.Except(frontSourceList).ToList();
                            foreach (var delta in diff)
                            {
                                string sourceClassId, sourceID;
                                Component.SeperateComponentID(delta, out sourceClassId, out sourceID);
                                T.FSLogger.Info($"-----[{sourceID}]");
                                SourceInfo _source;
                                SourceManager.GetInstance().GetSourceInfo(sourceID, out _source);
                                SourceCategory category = SourceManager.GetInstance().SourceCategory(_source);
                                // Sources whose category is CABLE_BOX are kept out of the rear
                                // list.
                                if (category == SourceCategory.CABLE_BOX)
                                {
                                    T.FSLogger.Info("SKIP adding [" + delta + "] to launcher");
                                    SourceManager.PrintSourceInfo(_source);
                                    continue;
                                }
                                rearSourceList.Add(delta);
                            }
                        }
                    }

                    foreach (var it in frontSourceList)
                    {
                        T.FSLogger.Info("  2Front ID:[" + it + "]");
                    }
                    foreach (var it in rearSourceList)
                    {
                        T.FSLogger.Info("  Rear ID:[" + it + "]");
                    }
                }
                catch (Exception e)
                {
                    // Any exception is logged and swallowed. The lists keep whatever was added
                    // before the failure, and OnReset still merges them.
                    T.FSLogger.Error(string.Format("Exception: {0}", e));
                }
            }
        }
    }
}
