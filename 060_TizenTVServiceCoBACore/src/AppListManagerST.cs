/*
 * Keeps the component tree: the first screen, its system layer and its app layer. Add, insert,
 * remove and move changes to the app layer are passed to registered IChangeApp listeners. Every
 * change is republished through NotifyComponent, which writes the app list to a config string
 * (JSON from Tizen 5.0) and starts a cloud backup. Config, Vdb and disclaimer notifications,
 * registered by the constructor on a background task, can trigger a reset that deletes web apps
 * and may restore a live TV tile. The layer fields stay null until LoadApp sets them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class AppListManagerST : FSLogger.IExceptionLog, IConfigIntListener
        , IChangeValue, IDisclaimerChangedListener
    {
        /// <summary>
        /// Key in the AppControlData JSON whose value names a component to focus, read by
        /// SetFocusOnComponentViaAppControlData.
        /// </summary>
        static readonly string COBA_REQUEST_FOCUS_ON = "__COBA_REQUEST_FOCUS_ON__";

        /// <summary>
        /// Root of the tree, obtained in the constructor. GetComponents always searches from here.
        /// </summary>
        internal Component componentFirstScreen = null;
        internal ComponentSystemLayerBase componentSystemLayer = null;  ///< CoBA System layer Component
        internal ComponentAppLayerBase componentAppLayer = null;        ///< CoBA Application layer Component
        /// <summary>
        /// Component ID preferred by DetermineFocus on every load once SetInitialFocusID has stored
        /// it.
        /// </summary>
        string initialFocusID = null;

        /// ClientMessagePort for callback notification function
        internal FSMessagePort messagePort = null;
        /// Listener Object Hadler Lock
        readonly object listHandlerLock = new object();
        /// Listener Object Handler list
        internal List<ObjChangeApp> listHandler = new List<ObjChangeApp>();

        /// <summary>
        /// When ComponentManager cannot supply the first screen, the constructor logs the error and
        /// throws a generic exception telling the caller to allocate instances first. Listener
        /// registration runs on a background task, so it may finish after the constructor returns.
        /// </summary>
        public AppListManagerST()
        {
            using (var timeCheck = new CheckTime("AppListManagerST:Constructor"))
            {
                try
                {
                    componentFirstScreen = Singleton<ComponentManager>.GetInstance().Instance(ComponentFirstScreen.CLASS_ID);
                    FSLogger.Debug("ComponentFirstScreen:" + ((componentFirstScreen == null) ? "null" : "not null"));
                }
                catch (Exception e)
                {
                    FSLogger.Debug("ComponentManager::AllocInstance function shall be invoked.");
                    FSLogger.Exception(e);
                    throw new global::System.Exception("Should invoke ComponentManager::AllocInstance");
                }
                timeCheck.Check();

                FSLogger.RegisterException(this);

                var threadPool = Singleton<ComponentThreadPool>.GetInstance();

                FSParallelThread.Task(o => {
                    Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);

                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                                FSConfigAdapter.IntKey.MSG_TCON_RESET, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                                FSConfigAdapter.IntKey.MSG_FIRST_SCREEN_RESET_READY,
                                this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                                FSConfigAdapter.IntKey.MSG_SMART_HUB_RESET_EVENT,
                                this);

                    Singleton<Vdb>.GetInstance().RegisterListener(
                                Vdb.IntegerKey.TriggerSmartHubReset, this);
                    return null;
                }, null, false);
            }
        }
        /// <summary>
        /// Unregisters the three config listeners, the Vdb listener, the exception log and the
        /// disclaimer handler that the constructor registered.
        /// </summary>
        ~AppListManagerST()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
                        FSConfigAdapter.IntKey.MSG_TCON_RESET, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
                        FSConfigAdapter.IntKey.MSG_FIRST_SCREEN_RESET_READY, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
                        FSConfigAdapter.IntKey.MSG_SMART_HUB_RESET_EVENT, this);

            FSLogger.UnregisterException(this);

            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            Singleton<Vdb>.GetInstance().UnregisterListener(
                        Vdb.IntegerKey.TriggerSmartHubReset, this);
        }

        /// <!-- Class Function -->
        /// <summary>Set initial focus component ID what you want.</summary>
        /// <param name="CompID">Component ID string.</param>
        public void SetInitialFocusID(string CompID)
        {
            initialFocusID = CompID;
        }

        /// <summary>
        /// Publishes the app-layer list to STR_APP_LIST_CHANGE, and only on the Eden profile. Below
        /// Tizen 5.0 the value is a pipe-separated string. From 5.0 the string is replaced by JSON
        /// with system_layer and app_layer sections. Any exception is logged and swallowed, so
        /// callers such as AddComponent never see it.
        /// </summary>
        protected void NotifyComponent()
        {
            try
            {
                if(!FSSystemProperty.IsEdenProfile)
                {
                    FSLogger.Debug("It is not Eden profile, ignore it");
                    return;
                }
                using (var timeCheck = new CheckTime("NotifyComponent"))
                {
                    bool isOldSmartHub = true;
                    if( FSSystemProperty.TizenVersion >= 5.0f)
                    {
                        //2021.07.04 - set SmartHub to Use new Eden
                        isOldSmartHub = false;
                    }

                    // Entries are "id;preload" pairs joined by "|". The fixed policy app always
                    // comes first, with preloading true.
                    string result = "com.quavilor.tv.store;true";    // Add Policy default app - com.quavilor.tv.store
                        
                    int count = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PRELOADING_COUNT, out count);
                    FSLogger.Debug("PreloadingCount: " + count);
                    result += string.Format("|PreloadingCount;{0}|MAX;{1}|BEGIN;", count, AppListManager.MAX_TILE);
                    JArray jsonApps = null;

                    if(isOldSmartHub == false)
                    {
                        jsonApps = new JArray();
                    }

                    int appCount = 0;// app count except layertv
                    List<Component> children = new List<Component>();
                    List<string> appList = Components();
                    var pm = new PreviewManager();
                    if(appList != null)
                    {
                        foreach (string id in appList)
                        {
                            string classID;
                            string instance;
                            Component.SeperateComponentID(id, out classID, out instance);

                            timeCheck.Check();
                            children.Clear();
                            // Only the first match, searched two levels deep, stands for each ID.
                            // An ID with no match adds nothing to either format.
                            AppListManager.GetInstance().GetComponents(id, ref children, 1, 2);

                            Component target = null;
                            target = children.FirstOrDefault();

                            if (target != null)
                            {
                                var instanceID = target.InstanceID;
                                FSLogger.Debug("  launcher/list : instanceID:" + target.InstanceID + ", storedId:"+ instanceID);
                                bool isPreloading = false;
                                if(!string.IsNullOrEmpty(instanceID))
                                {
                                    var preloading = target.WantToPreload();
                                    // count is the preloading budget for Selected apps. Example
                                    // with count 1 and apps X Selected, Y Selected, Z Always: the
                                    // string gains "|X;true|Y;false|Z;true" and count ends at 0.
                                    // Always never uses up the budget.
                                    switch (preloading)
                                    {
                                        case Component.Preloading.Always:
                                            result = result + "|" + instanceID + ";true";
                                            isPreloading = true;
                                            break;
                                        case Component.Preloading.Selected:
                                            if (count > 0)
                                            {
                                                result = result + "|" + instanceID + ";true";
                                                --count;
                                                isPreloading = true;
                                            }
                                            else
                                            {
                                                result = result + "|" + instanceID + ";false";
                                            }
                                            break;
                                        case Component.Preloading.No:
                                        default:
                                            result = result + "|" + instanceID + ";false";
                                            break;
                                    }
                                    FSLogger.Debug(string.Format("   {0} -> {1}", target.InstanceID, preloading));
                                }
                                else
                                {
                                    // Without an InstanceID, the component ID becomes the entry ID
                                    // and preloading is false. That ID is also used for the
                                    // contentId lookup below.
                                    result = result + "|" + target.ID + ";false";
                                    instanceID = target.ID;
                                }
                                FSLogger.Debug("   Result:" + result);

                                var value = "";
                                pm.Get(instanceID, "contentId", ref value);

                                // The count excludes the QUAVILOR_SERVICE1 content tile and any ID
                                // containing "s/livetv". The list entries themselves still include
                                // these tiles.
                                if (!string.Equals(value, "QUAVILOR_SERVICE1") && 
                                    ! target.ID.Contains("s/livetv")
                                    )
                                {
                                    //skip LiveTVPlus & Store Demo
                                    ++appCount;
                                }

                                if(isOldSmartHub == false)
                                {
                                    try
                                    {
                                        var element = new JObject
                                        {
                                            {"id", instanceID},
                                            {"preloading", isPreloading },
                                            {"component_id", target.ID}
                                        };

                                        jsonApps.Add(element);
                                    }
                                    catch(Exception e)
                                    {
                                        FSLogger.Error(string.Format("Exception: {0}", e));
                                    }
                                }
                            }
                        }
                    }
                    // appCount, not the number of entries, closes the string after END.
                    result += string.Format("|END;{0}", appCount);
                    //result in-app-layer - count

                    if(isOldSmartHub == false)
                    {
                        // The JSON replaces the string entirely. If building it fails, result
                        // becomes the exception message, which is still written to the config key.
                        JObject jsonResult = new JObject();
                        try
                        {
                            jsonResult.Add("version", "1.0.0");

                            var systemLayers = new JArray();
                            var policyApp = new JObject
                            {
                                {"id", "com.quavilor.tv.store"},
                                {"preloading", true },
                                {"component_id", "s/apps"}
                            };
                            systemLayers.Add(policyApp);
                            jsonResult.Add("system_layer", new JObject
                            {
                                {"list", systemLayers}
                            });

                            jsonResult.Add("app_layer", new JObject
                            {
                                {"max_tile", AppListManager.MAX_TILE },
                                {"list", jsonApps },
                                {"count", appCount }
                            });

                            FSLogger.Debug("JSON => [" + jsonResult.ToString() + "]");

                            result = JsonConvert.SerializeObject(jsonResult);
                        }
                        catch(Exception e)
                        {
                            FSLogger.Error(string.Format("Exception: {0}", e));
                            result = e.Message;
                        }
                    }

                    // The config write happens before the cloud backup, which runs on its own
                    // background task.
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.STR_APP_LIST_CHANGE, result);

                    CloudBackup(appList);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        /// Background Csc Backup
        private void CloudBackup(List<string> appList)
        {
            // Rebuilds the cloud app list from scratch: Init, then web apps by instance name and
            // the browser by its class name, then Backup. Components of other classes are skipped.
            FSParallelThread.Task(o => {
                Singleton<CloudAppList>.GetInstance().Init();

                foreach (string item in appList)
                {
                    string className;
                    string insName;
                    Component.SeperateComponentID(item, out className, out insName);

                    if (className == CompWebApp.CLASS_ID)
                    {
                        Singleton<CloudAppList>.GetInstance().AddApp(insName);
                    }
                    else if(className == "org.tizen.browser")
                    {
                        Singleton<CloudAppList>.GetInstance().AddApp(className);
                    }
                }

                Singleton<CloudAppList>.GetInstance().Backup();

                return null;
            }, null, false);
        }

        /// <summary>
        /// Each of the three registered keys goes to a handler that only logs. Any other key
        /// throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.MSG_TCON_RESET:
                    // Handle MSG TCON Reset as MSG SMART HUB RESET
                    OnFirstScreenReset(key, changedValue);
                    break;
                case FSConfigAdapter.IntKey.MSG_FIRST_SCREEN_RESET_READY:
                    OnFirstScreenResetReady(key, changedValue);
                    break;
                case FSConfigAdapter.IntKey.MSG_SMART_HUB_RESET_EVENT:
                    //reset event can be an sec signal
                    //only notification for now
                    OnSmartHubResetEvent(key, changedValue);
                    break;
                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        public void OnChangeValue(string key, object value)
        {
        }

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        /// <summary>
        /// Only TriggerSmartHubReset is handled, and only the value 1 starts m_Reset. Other keys
        /// and values are ignored.
        /// </summary>
        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
            switch (key) {
                case Vdb.IntegerKey.TriggerSmartHubReset:
                    OnTriggerSmartHubReset(key, value);
                    break;
            }
        }

        private void OnTriggerSmartHubReset(Vdb.IntegerKey key, int value)
        {
            switch (value) {
                case 1:
                {
                    using (new CheckTime("OnTriggerSmartHubReset value: " + value)) {
                        m_Reset();
                    }
                }
                break;
            }
        }

        public void Finish()
        {
            FSLogger.Debug("Finish");
            FSLogger.Debug("Finish");
        }
        /// <summary>
        /// Does nothing during an OS upgrade. Otherwise it removes every d/webapp,
        /// org.tizen.browser and s/livetv@TVPLUS entry from the app layer. IDs are collected first
        /// so that removal does not run while ChildAll's result is being enumerated.
        /// </summary>
        void m_Reset()
        {
            if (Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade())
            {
                FSLogger.Debug("OSU, return");
                return;
            }
            using (new CheckTime("m_Reset"))
            {
                if (componentAppLayer != null)
                {
                    FSLogger.Debug("Delete all webapps.");
                    var removeList = new List<string>();
                    foreach (var it in this.componentAppLayer.ChildAll())
                    {
                        // Reset additional application as well (s/livetv@TVPLUS).
                        if (it.ClassID == "d/webapp" ||
                            it.ClassID == "org.tizen.browser" ||
                            it.ID == "s/livetv@TVPLUS")
                        {
                            removeList.Add(it.ID);
                        }
                    }
                    foreach(var id in removeList)
                    {
                        FSLogger.Debug("RemoveComponent [" + id + "]");
                        this.componentAppLayer.RemoveComponent(id);
                        // Removing the browser also empties STR_ADDED_WEBAPP_ID.
                        if (id == "org.tizen.browser")
                        {
                            FSLogger.Debug("Change for empty value");
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.STR_ADDED_WEBAPP_ID, "");
                        }
                    }

                    // When no s/livetv* tile remains and the device has tuners, s/livetv@RF is
                    // inserted with a null previous ID. InsertComponent then notifies listeners
                    // and republishes the list.
                    if (this.componentAppLayer.ChildAll().Find(x => x.ClassID.StartsWith("s/livetv"))
                      == null && FSSystemProperty.NumberOfTuner != 0)
                    {
                        const string RF_LIVETV = "s/livetv@RF";
                        FSLogger.Debug("[No LiveTV Component] Add " + RF_LIVETV + " to show Setup TV.");
                        InsertComponent(null, RF_LIVETV, false, null);
                    }

                }
            }
        }
        private void OnFirstScreenReset(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("OnFirstScreenReset {0}", changedValue));
        }
        private void OnFirstScreenResetReady(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("OnFirstScreenResetReady");
        }
        private void OnSmartHubResetEvent(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("OnSmartHubResetEvent");
        }

        /// <summary>Called by Disclaimer when changed</summary>
        public void OnDisclaimerChanged(object arg)
        {
            // A reset runs only when the disclaimer is not agreed by default; the agreed state
            // changes nothing.
            var check = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            using (new CheckTime("DefaultDisclaimerAgree: " + check))
            {
                if (!check)
                {
                    m_Reset();
                }
            }
        }

        public static void Clear()
        {
            AppLayerCache.Clear();
        }

        /// <!-- AppListManagerST Function -->
        /// <summary>Add default component list.</summary>
        /// <param name="id">ID of component to add.</param>
        /// <param name="move">Whether moving position or non-move.</param>
        /// <param name="userdata">User-defined data.</param>
        /// <returns>true if success, false otherwise.</returns> 
        public bool AddComponent(string id, bool move, object userdata = null)
        {
            // A duplicate ID throws before the layer or any listener is touched.
            if (componentAppLayer.GetComponents(id) == true)
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }

            var succeeded = componentAppLayer.AddComponent(id, move, userdata);
            if (succeeded == true)
            {
                // Listeners are copied under the lock, skipping handles flagged for deletion and
                // referents already collected, and are then called outside the lock. A listener
                // can therefore call RemoveAppChangeListener from OnAddApp, and the second prune
                // drops that handle.
                List<IChangeApp> delegateList = new List<IChangeApp>();

                lock (listHandlerLock)
                {
                    listHandler.RemoveAll(it => it == null ? false : it.delete);

                    foreach (ObjChangeApp it in listHandler)
                    {
                        IChangeApp target;
                        it.handler.TryGetTarget(out target);

                        if (target != null)
                        {
                            delegateList.Add(target);
                        }
                    }
                }
                foreach (IChangeApp it in delegateList)
                {
                    it.OnAddApp(id);
                }

                lock (listHandlerLock)
                {
                    listHandler.RemoveAll(it => it == null ? false : it.delete);
                }
            }

            // NotifyComponent and the ChangeAppLayer flag run whatever the layer's AddComponent
            // returned.
            NotifyComponent();

            if (move == true)
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
            }

            return succeeded;
        }
        /// <summary>Add default component list.</summary>
        /// <param name="previous">Component ID to insert.</param>
        /// <param name="id">ID of component to add.</param>
        /// <param name="move">Whether moving position or non-move.</param>
        /// <param name="userdata">User-defined data.</param>
        /// <returns>Inserted component.</returns> 
        public Component InsertComponent(string previous, string id, bool move,
            object userdata)
        {
            // Returns null without notifying when there is no app layer yet. Otherwise it follows
            // the same duplicate check, listener pass with OnAddApp, notification and flag steps
            // as AddComponent.
            if (componentAppLayer == null)
            {
                return null;
            }

            if (componentAppLayer.GetComponents(id) == true)
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }

            var insertComponent = componentAppLayer.InsertComponent(previous, id, move, userdata);
            if (insertComponent != null)
            {
                List<IChangeApp> delegateList = new List<IChangeApp>();

                lock (listHandlerLock)
                {
                    listHandler.RemoveAll(it => it == null ? false : it.delete);

                    foreach (ObjChangeApp it in listHandler)
                    {
                        IChangeApp target;
                        it.handler.TryGetTarget(out target);

                        if (target != null)
                        {
                            delegateList.Add(target);
                        }
                    }
                }
                foreach (IChangeApp it in delegateList)
                {
                    it.OnAddApp(id);
                }

                lock (listHandlerLock)
                {
                    listHandler.RemoveAll(it => it == null ? false : it.delete);
                }
            }

            NotifyComponent();

            if (move == true)
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
            }

            return insertComponent;
        }
        /// <summary>Remove default component list.</summary>
        /// <param name="id">ID of component to remove.</param>
        public void RemoveComponent(string id)
        {
            FSLogger.Debug("RemoveComponent:" + id);
            // Listeners get OnRemoveApp and the list is republished whatever the layer did.
            // ChangeAppLayer is not set here.
            componentAppLayer.RemoveComponent(id);

            List<IChangeApp> delegateList = new List<IChangeApp>();

            lock (listHandlerLock)
            {
                listHandler.RemoveAll(it => it == null ? false : it.delete);

                foreach (ObjChangeApp it in listHandler)
                {
                    IChangeApp target;
                    it.handler.TryGetTarget(out target);

                    if (target != null)
                    {
                        delegateList.Add(target);
                    }
                }
            }
            foreach (IChangeApp it in delegateList)
            {
                it.OnRemoveApp(id);
            }

            lock (listHandlerLock)
            {
                listHandler.RemoveAll(it => it == null ? false : it.delete);
            }
            NotifyComponent();
        }
       
        /// <summary>Rename default component list.</summary>
        /// <param name="oldname">Former component ID to rename.</param>
        /// <param name="newname">Renamed component ID string.</param>
        public void RenameComponent(string oldname, string newname)
        {
            // Renames in the layer and republishes. IChangeApp listeners are not called.
            componentAppLayer.RenameComponent(oldname, newname);
            NotifyComponent();
        }

        /// <summary>Move default component list</summary>
        /// <param name="from">index of the moving component before move</param>
        /// <param name="to">index of the moving component after move</param>
        public void MoveComponent(int from, int to)
        {
            var list = componentAppLayer.ChildAll();

            if (list == null)
            {
                throw new Exception("componentAppLayer.Components() should not be null in MoveComponent");
            }

            // The moved ID is read before the move. Example: list [A,B,C] with from 1 gives
            // listeners B. If from is out of range, targetId stays null and listeners get
            // OnMoveApp(null).
            string targetId = null;
            if (from < list.Count)
            {
                targetId = list[from].ID;
            }
            FSLogger.Debug(string.Format("MoveComponent from:{0}, to:{1}, id:{2}", from, to, targetId));
            componentAppLayer.MoveComponent(from, to);

            List<IChangeApp> delegateList = new List<IChangeApp>();

            lock (listHandlerLock)
            {
                listHandler.RemoveAll(it => it == null ? false : it.delete);

                foreach (ObjChangeApp it in listHandler)
                {
                    IChangeApp target;
                    it.handler.TryGetTarget(out target);

                    if (target != null)
                    {
                        delegateList.Add(target);
                    }
                }
            }
            foreach (IChangeApp it in delegateList)
            {
                it.OnMoveApp(targetId);
            }

            lock (listHandlerLock)
            {
                listHandler.RemoveAll(it => it == null ? false : it.delete);
            }

            NotifyComponent();

            // ChangeAppLayer is set on every move. AddComponent and InsertComponent set it only
            // when move is true.
            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.ChangeAppLayer, 1);
        }

        /// <summary>
        /// Returns app-layer child IDs in layer order, or an empty list before LoadApp sets the
        /// layer.
        /// </summary>
        public List<string> Components()
        {
            var appList = new List<string>();

            if (componentAppLayer != null)
            {
                foreach (var child in componentAppLayer.ChildAll())
                {
                    appList.Add(child.ID);
                }
            }

            return appList;
        }

        public void GetLauncherComponenetCount(ref int count)
        {
            count = componentAppLayer.LauncherTileCount();
        }

        /// <summary>
        /// Get launcher and Receivers's list.
        /// </summary>
        /// <param name="id">launcher's ID</param>
        /// <param name="list">
        /// It's output value.  component_list to be acquired.
        /// This value is cleared as empty when you call this function.
        ///</param>
        /// <param name="max">Maximum number of launcher to be acquired</param>
        /// <param name="depth">Search Depth.
        /// If depth is 0, it only searches that ID.</param>
        /// <returns>
        /// return true. when it can be found the ID
        /// return false. when it can't be found the ID
        ///</returns>
        public bool GetComponents(string id, ref List<Component> list,
            int max = 9999, int depth = 9999)
        {
            using (new CheckTime("GetComponents:" + id))
            {
                // The caller's list is cleared first, so results never pile up across calls.
                list.Clear();

                bool components = componentFirstScreen.GetComponents(id, list, max, depth);

                FSLogger.Debug("Count: " + list.Count);
                return components;
            }
        }

        /// <summary>Check if the component of the specific ID is in smarthub.</summary>
        /// <param name="id">id for the component</param>
        /// <returns>true if it exists in smarthub. false if it does not exists in smarthub.</returns>
        public bool CheckComponent(string id)
        {
            FSLogger.Debug("CheckComponent : " + id);
            if (componentAppLayer == null)
            {
                return false;
            }
            else
            {
                // Only direct children of the app layer count, so a system-layer component returns
                // false.
                Component comp = componentAppLayer.Child(id);
                var check = (comp == null ? false : true);

                FSLogger.Debug("CheckComponent : " + id + " ret:"
                               + (check ? "true" : "false"));
                return check;
            }
        }

        /// <summary>Add listener for app list changes</summary>
        /// <param name="listener">Listener to be notified</param>
        /// <returns>Handle of the registered listener</returns>
        public ObjChangeApp AddAppChangeListener(IChangeApp listener)
        {
            FSLogger.Debug("AddAppChangeListener");
            // Only a weak reference is kept, so registering does not keep the listener alive. A
            // collected listener is skipped at notification time, but its handle stays in
            // listHandler until it is flagged for deletion.
            ObjChangeApp obj = new ObjChangeApp(new WeakReference<IChangeApp>(listener));
            lock (listHandlerLock)
            {
                listHandler.Add(obj);
            }
            return obj;
        }

        public void RemoveAppChangeListener(ObjChangeApp obj)
        {
            FSLogger.Debug("RemoveAppChangeList");
            // Only flags the handle. The entry is pruned at the start of the next add, insert,
            // remove or move pass, before the snapshot, so it is not notified in that pass.
            obj.delete = true;
        }

        public void AddResetListener(IReset listener)
        {
            HandlerManager.GetInstance().AddResetListener(listener);
        }

        public void RemoveResetListener(IReset listener)
        {
            HandlerManager.GetInstance().RemoveResetListener(listener);
        }

        /// <summary>
        /// Queued from LoadApp. Registers voice commands for the system-layer children with false
        /// and the app-layer children with true, then republishes the list.
        /// </summary>
        private void UpdateNoti(FSEventManager.Object obj)
        {
            var voiceManager = Singleton<VoiceManager>.GetInstance();
            voiceManager.RegisterVoiceCommandList(componentSystemLayer?.ChildAll(),
                VCAction.CompSelect, false);
            voiceManager.RegisterVoiceCommandList(componentAppLayer?.ChildAll(),
                VCAction.CompSelect, true);

            NotifyComponent();
        }

        /// <summary>Preloading for specific preview id</summary>
        /// <param name="id">ID of target preview to preload</param>
        public void Preloading(string id)
        {
            Singleton<ComponentThreadPool>.GetInstance().PriorityUp(id);
        }

        /// <summary>
        /// Event callback for UpdateAll. The queued object's userdata is the component to update;
        /// any other userdata is ignored.
        /// </summary>
        static void CbUpdate(FSEventManager.Object obj)
        {
            using (new CheckTime("CbUpdate"))
            {
                Component comp = obj.userdata as Component;
                if (comp != null)
                {
                    FSLogger.Debug("ID:" + comp.ID);
                    comp.UpdateAll();
                }
            }
        }
        /// <summary>
        /// Updates the first screen and each of its layers synchronously. It then queues one
        /// CbUpdate event per layer child, so each child's UpdateAll runs later in the event loop
        /// rather than on this call.
        /// </summary>
        public void UpdateAll()
        {
            using (new CheckTime("UpdateAll"))
            {
                componentFirstScreen.UpdateElements();
                componentFirstScreen.UpdateItem();

                List<Component> systemLayersList = componentFirstScreen.ChildAll();
                List<Component> listLauncher = new List<Component>();

                foreach (Component l in systemLayersList)
                {
                    l.UpdateElements();
                    l.UpdateItem();

                    List<Component> lc = l.ChildAll();
                    foreach (Component p in lc)
                    {
                        listLauncher.Add(p);
                    }
                }

                // update preview item in normal thread
                foreach (Component p in listLauncher)
                {
                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(CbUpdate),
                        new FSEventManager.Object(p),
                        FSEventManager.Priority.Priority_1,
                        "UpdateAll");
                }
            }
        }

        /// <summary>Update eden APP &amp; games list.</summary>
        public void UpdateEdenList()
        {
            using (new CheckTime("UpdateEdenList"))
            {
                NotifyComponent();
            }
        }

        public int VisibleChildCount(AppListManager.Type type)
        {
            // A missing layer counts as 0, and an unknown type returns 0.
            var appLayerCount = componentAppLayer?.VisibleChildCount() ?? 0;
            var systemLayerCount = componentSystemLayer?.VisibleChildCount() ?? 0;

            FSLogger.Debug(string.Format("VisibleChildCount: [SystemLayer:{0}|AppLayer:{1}]",
                systemLayerCount, appLayerCount));

            switch (type)
            {
                case AppListManager.Type.All:
                    return appLayerCount + systemLayerCount;
                case AppListManager.Type.App:
                    return appLayerCount;
                case AppListManager.Type.System:
                    return systemLayerCount;
                default:
                    return 0;
            }
        }

        /// <!-- AppListManagerST for debug -->
        /// <summary>Make component information for debog.</summary>
        /// <param name="depth">Centralized position of layers.</param>
        /// <param name="cs">Target Component</param>
        /// <returns>Component information.</returns>
        public string MakeComponentInfo(int depth, Component cs)
        {
            string ret = "";
            ret += cs.DebugInfo(depth);
            return ret;
        }
        /// <summary>Update debug infomation.</summary>
        /// <param name="writer">Target stream</param>
        /// <returns>Fixed debug infomation.</returns>
        public string DebugInfo(ref StreamWriter writer)
        {
            // Lists each system-layer and app-layer child ID, each followed by its DebugInfo at
            // depth 1, between BEGIN and END markers.
            string ret = "";
            ret += "# BEGIN----------\n";
            ret += "# SystemLayer\n";
            foreach (Component c in componentSystemLayer.ChildAll())
            {
                ret += c.ID + "\n";
                ret += this.MakeComponentInfo(1, c);
            }

            ret += "# AppLayer\n";
            foreach (Component c in componentAppLayer.ChildAll())
            {
                ret += c.ID + "\n";
                ret += this.MakeComponentInfo(1, c);
            }
            ret += "# END  ----------\n";

            return ret;
        }
        
        /// <summary>
        /// Handle returned by AddAppChangeListener. It holds the listener weakly, and delete marks
        /// it to be pruned from listHandler.
        /// </summary>
        public class ObjChangeApp
        {
            /// GC protect, for delegate list in List
            public WeakReference<IChangeApp> handler;
            /// Flag of whether element should delete
            public bool delete = false;

            public ObjChangeApp(WeakReference<IChangeApp> handler)
            {
                this.handler = handler;
            }
        }
        class Comp
        {
            public string id;
            public Comp(string id)
            {
                this.id = id;
            }
        }
        /// <summary>
        /// Asks the component for focus at construction time. ret records WantToFocus's answer and
        /// priority holds whatever that call wrote. A null component leaves ret false and priority
        /// 0.
        /// </summary>
        class CheckPriority
        {
            public Component component = null;
            public int priority = 0;
            public bool ret = false;

            public CheckPriority(Component comp)
            {
                this.component = comp;

                if (comp == null)
                {
                    return;
                }

                FSLogger.Debug("Before Wait : " + component.ID);

                m_CheckFocus();
            }

            void m_CheckFocus()
            {
                FSLogger.Debug(" COMP:" + component.ID);

                if (component.WantToFocus(ref this.priority))
                {
                    this.ret = true;
                    FSLogger.Debug(
                        string.Format("Priority:{0} <- {1} ", this.priority, component.ID));
                }
            }
        }
    }
}
