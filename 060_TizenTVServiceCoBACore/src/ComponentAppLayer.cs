/*
 * Manages the launcher's app layer: the ordered list of app tiles, their view nodes, voice
 * commands and the AppLayerCache that mirrors them. Add, insert, remove, rename and move requests
 * update m_control.listComponent, then layerApp, then the view through BPIFactory. A timer armed
 * in the constructor later starts a background check that syncs tiles tagged with the SS1 content
 * ID against MakeYourSmarthub data and hooks USB insertion. The USB path installs or removes a
 * demo package and tile. Callbacks that touch tiles are routed back through FSEventManager.Send
 * instead of running on the worker threads.
 */
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;
using Tizen.Applications;
using Tizen.TV.System.Manager;
using System.Linq;
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ComponentAppLayer : ComponentAppLayerBase, IConfigStrListener, MakeYourSmarthub.ISmartHubListener, ITimer, IDisclaimerChangedListener
    {
        /// <summary>
        /// Delay handed to the library timer built in the constructor; when it fires, OnTimer runs
        /// the SS1 check and attaches the USB listener.
        /// </summary>
        private static readonly uint TIMER_DELAY = 15000;
        /// <summary>
        /// Component ID of the demo tile, used to test for, insert and remove it in the USB demo
        /// flow.
        /// </summary>
        internal static readonly string COMP_DEMO = "d/demo";

        /// <summary>
        /// Cache shared with m_control (wrapped in a CompAppLayerCache); every tile change below is
        /// also reported here so the cache follows listComponent.
        /// </summary>
        AppLayerCache layerApp = null;
        CSTimer timer = null;
        /// <summary>
        /// Install-progress handler kept so it is attached only once in CbCheckDemo and can be
        /// detached in OnExit.
        /// </summary>
        EventHandler<PackageManagerEventArgs> eventHandler = null;
        Semaphore semCheckSS1 = new Semaphore(0, 50);
        /// <summary>
        /// Source of the MakeYourSmarthub data; this layer is passed as its listener, so results
        /// come back through OnComplete.
        /// </summary>
        MakeYourSmarthub mysh = new MakeYourSmarthub();

        /// <summary>
        /// layerApp must exist before the control is built, because the control wraps it. The timer
        /// is started here with this object as its handler.
        /// </summary>
        public ComponentAppLayer(global::Tizen.TV.Service.CoBA.Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            this.layerApp = new AppLayerCache(this);
            this.m_control = new CompAppLayerControl(this, new CompAppLayerCache(this.layerApp));
            this.timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            this.timer.SetHandler(this);
            this.timer.Start();
            return;
        }

        /// <summary>
        /// Factory entry that builds a new app layer for the given parent and instance ID.
        /// </summary>
        public static global::Tizen.TV.Service.CoBA.Core.Component Alloc(global::Tizen.TV.Service.CoBA.Core.Component parent, string instanceId)
        {
            return new ComponentAppLayer(parent, instanceId);
        }

        /// <summary>
        /// Undoes the hooks added in Run, CbCheckDemo and OnTimer. Removing a freshly built
        /// delegate works because C# delegate equality compares target and method.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MYSH, this);
            if (this.eventHandler != null)
            {
                PackageManager.InstallProgressChanged -= this.eventHandler;
                this.eventHandler = null;
            }
            UsbDevice.UsbConnected -= new EventHandler<UsbDeviceActionEventArgs>(this.CheckDemoFromUSB);
        }

        /// <summary>
        /// Registers for MYSH config changes and disclaimer events, then starts app sync, after the
        /// base run.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MYSH, this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            Singleton<AppSyncManager>.GetInstance().SyncStart();
        }

        /// <summary>
        /// PositionIndex is read before base.OnMove so previousPosIndex holds the tile's pre-move
        /// position; that old index is what the KPI event reports. AppListManager is told about the
        /// same from/to pair so the stored order follows.
        /// </summary>
        public override void OnMove(int from, int to)
        {
            FSLogger.Debug("OnMove from:" + from + " , to:" + to);
            AppListManager alm = new AppListManager();

            int previousPosIndex = 0;
            string previousParentId = "";
            int zIndex = 0;
            Component child = this.m_control.listComponent[from];
            child.SetStatus(Status.Normal);
            child.PositionIndex(ref previousPosIndex, ref previousParentId, ref zIndex);
            base.OnMove(from, to);
            alm.MoveComponent(from, to);
            KPIManager.SendMoveLauncher(child, previousPosIndex);
        }

        public override void OnRemove(Entity entity)
        {
        }

        /// <summary>
        /// Counts every tile, including live TV and SS1 tiles, which CheckMax leaves out of its
        /// limit.
        /// </summary>
        public override int LauncherTileCount()
        {
            return this.m_control.listComponent.Count;
        }

        /// <summary>
        /// Returns true and shows a "too many items" popup when the layer is full; returns false
        /// when the new tile may be added.
        /// </summary>
        private bool CheckMax(string id)
        {
            PreviewManager mgr = new PreviewManager();
            int sizeOfCollect;
            // A web-app ID whose preview data carries the SS1 content ID bypasses the limit, as
            // does any ID containing the live TV class.
            if (id.Contains(CompWebApp.CLASS_ID))
            {
                string classID;
                string instanceID;
                Component.SeperateComponentID(id, out classID, out instanceID);

                string contentId = "";
                mgr.Get(instanceID, "contentId", ref contentId);

                // QUAVILOR_SERVICE1 && addComponent => Allow
                if (contentId == "QUAVILOR_SERVICE1")
                {
                    FSLogger.Debug(id + " is ss1. Force Add");
                    return false;
                }
            }
            // If id is livetv then skip
            else if (id.Contains("s/livetv"))
            {
                return false;
            }

            // Counts limit-bearing tiles: a web app counts unless it has the SS1 content ID, live
            // TV never counts, and every other class counts. Example: two plain web apps, one SS1
            // web app, one live TV tile and two others give 2 + 2 = 4.
            sizeOfCollect = 0;
            foreach (var m_comp in m_control.listComponent)
            {
                if (m_comp.ClassID == CompWebApp.CLASS_ID)
                {
                    string contentId = "";
                    mgr.Get(m_comp.InstanceID, "contentId", ref contentId);
                    if (contentId != "QUAVILOR_SERVICE1")
                    {
                        sizeOfCollect++;
                    }
                }
                // If id is livetv then skip
                else if (m_comp.ClassID == "s/livetv")
                {
                    continue;
                }
                else
                {
                    sizeOfCollect++;
                }
            }

            // The popup fires once the count reaches AppListManager.MAX_TILE, so a full layer
            // rejects the new tile even when it is not yet over.
            if (!(sizeOfCollect < AppListManager.MAX_TILE))
            {
                List<MessageBox.Button> v = new List<MessageBox.Button>() {
                    new MessageBox.Button(ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnOk), OnOkButtonSelected)
                };
                MessageBox mb = new MessageBox(ResourceBaseComponent.MessageBoxTitle(ResourceBaseComponent.MessageType.TooManyItems),
                        ResourceBaseComponent.MessageBoxContent(ResourceBaseComponent.MessageType.TooManyItems), v, 0, DimType.Window);
                mb.Show();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Button callback of the limit popup; it only reports a KPI event.
        /// </summary>
        private void OnOkButtonSelected()
        {
            KPIManager.SendMaxPopup();
        }

        /// <summary>
        /// Appends a new tile at the end of the list. Returns false when the limit is reached, the
        /// ComponentManager has no such component, or any step throws (the exception is logged).
        /// </summary>
        public override bool AddComponent(string id, bool move, object userdata)
        {
            if (CheckMax(id))
            {
                return false;
            }
            try
            {
                FSLogger.Debug("AddComponent ID:" + id);
                Component parent = Singleton<ComponentManager>.GetInstance().Instance(id, this);
                if (parent == null)
                {
                    FSLogger.Error("ComponentMangaer doesn't component such as " + id);
                    return false;
                }

                // A moving tile is marked as awaiting the user before it runs, and it is not
                // refreshed here; the view move request below takes its place.
                if (move)
                {
                    parent.SetStatus(Component.Status.WaitingForUserResponse);
                }

                if (userdata != null)
                {
                    parent.SetUserData(userdata);
                }

                parent.Run(0);

                this.m_control.listComponent.Add(parent);

                this.layerApp.AddComponent(id);
                CompAppLayerControl.AttachMenu(parent);

                if (move)
                {
                    // The move is flagged as hot-plug only when userdata is a string equal to
                    // Globals.HOTPLUG_POSTFIX.
                    bool isAddByHotPlug = Globals.HOTPLUG_POSTFIX == userdata as string;
                    BPIFactory.GetInstance().RequestMove(parent.Node, isAddByHotPlug);
                }
                else
                {
                    parent.UpdateElements();
                    parent.UpdateItem();
                }
                // Each added tile gets a voice command for selecting it; RemoveComponent and
                // OnMakeYourSmartHub unregister these.
                Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(parent.VoiceName(), VCAction.CompSelect, parent, true);
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts a new tile after the tile named by previous, or after the SS1 block, and returns
        /// it; returns null on the limit check or on any exception.
        /// </summary>
        public override Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            if (CheckMax(id))
            {
                return null;
            }
            Component parent = null;
            try
            {
                FSLogger.Debug("InsertComponent // PreviousID:" + previous + ", ID:" + id);

                // An empty or null previous leaves previousIndex at 0, so with no SS1 tiles the
                // new tile lands at index 1, after the first tile.
                int previousIndex = 0;
                if (!String.IsNullOrEmpty(previous))
                {
                    previousIndex = this.m_control.listComponent.FindIndex(_comp => _comp.ID == previous);
                    FSLogger.Debug(String.Format("previousIndex:{0}", previousIndex));
                    if (previousIndex == -1)
                    {
                        throw new Exception("previousIndex should not -1");
                    }
                }

                // This counts QUAVILOR_SERVICE1 tiles; it is not an index. It is compared with
                // previousIndex below on the assumption that those tiles sit together at the head
                // of the list.
                int lastQuavilorService1Index = 0;
                string lastQuavilorService1ID = "";
                bool exist = false;
                PreviewManager mgr = new PreviewManager();
                foreach (var comp in this.m_control.listComponent)
                {
                    string contentId = "";
                    mgr.Get(comp.InstanceID, "contentId", ref contentId);

                    FSLogger.Debug(" ID:" + comp.ID + " / instanceID:" + comp.InstanceID + " / contentId:" + contentId);
                    // When preview data has no content ID, the store app's own ContentID is used,
                    // so SS1 tiles without preview data are still counted.
                    if (String.IsNullOrEmpty(contentId))
                    {
                        DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(comp.InstanceID);
                        if (app != null)
                        {
                            contentId = app.ContentID;
                        }
                        else
                        {
                            FSLogger.Error("downloadableApp info is null. " + comp.InstanceID);
                        }
                    }

                    if (contentId == "QUAVILOR_SERVICE1")
                    {
                        lastQuavilorService1Index++;
                        lastQuavilorService1ID = comp.ID;

                        // QUAVILOR_SERVICE is already into it.
                        exist = true;
                    }
                }

                int insertIndex = 0;

                FSLogger.Debug(String.Format("previousIndex:{0}, lastQuavilorService1Index:{1}", previousIndex, lastQuavilorService1Index));
                // Example: list [SS1a, SS1b, X, Y] with previous null gives previousIndex 0 and a
                // counter of 2, so the tile goes to index 2 and previous becomes SS1b. With
                // previous "Y" (index 3), 2 is not above 3, so insertIndex is 4.
                if (exist && lastQuavilorService1Index > previousIndex)
                {
                    // Update Insert Index to (QuavilorService1's Index + 1)
                    insertIndex = lastQuavilorService1Index;
                    previous = lastQuavilorService1ID;
                }
                else
                {
                    insertIndex = previousIndex + 1;

                    int totalCount = this.m_control.listComponent.Count;
                    // Clamps to the list end; for an empty list, insertIndex 1 becomes 0.
                    if (totalCount < insertIndex)
                    {
                        FSLogger.Debug(string.Format("Insert Index [{0}] is greater than total count [{1}]", insertIndex, totalCount));
                        insertIndex = totalCount;
                    }
                }

                FSLogger.Debug(string.Format("Coordinated Insert Index:{0}, Previous ID:{1}", insertIndex, previous));

                // Run receives the tile that the new one follows. previous may have been replaced
                // by the last SS1 tile above.
                Component focus = Child(previous);
                parent = Singleton<ComponentManager>.GetInstance().Instance(id, this);
                if (parent == null)
                {
                    throw new Exception(id + " component is not exist in ComponentManager");
                }

                if (userdata != null)
                {
                    parent.SetUserData(userdata);
                }
                parent.Run(focus);
                this.m_control.listComponent.Insert(insertIndex, parent);

                // The cache is given the adjusted previous ID so its order matches the list
                // insert.
                this.layerApp.InsertComponent(previous, id);
                CompAppLayerControl.AttachMenu(parent);

                if (move)
                {
                    BPIFactory.GetInstance().RequestMove(parent.Node);
                }
                else
                {
                    parent.UpdateElements();
                    parent.UpdateItem();
                }

                Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(parent.VoiceName(), VCAction.CompSelect, parent, true);
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
                return null;
            }
            return parent;
        }

        /// <summary>
        /// Unregisters the voice command, drops the ID from the cache, detaches the child from its
        /// parent and removes its node, timed by CheckTime. If no child matches, the voice and node
        /// calls get null while the cache call still runs.
        /// </summary>
        public override void RemoveComponent(string id)
        {
            using (new CheckTime("RemoveComponent id: " + id))
            {
                var child = Child(id);

                Singleton<VoiceManager>.GetInstance().UnregisterVoiceCommand(child?.VoiceName(), VCAction.CompSelect, child, true);

                this.layerApp.RemoveComponent(id);
                child?.Parent.RemoveChild(child);
                BPIFactory.GetInstance().RemoveItem(child?.Node);
            }
        }

        /// <summary>
        /// Only the instance part of newname reaches SetID, while the cache gets both full IDs.
        /// When oldname is not found, every current ID is logged and nothing changes.
        /// </summary>
        public override void RenameComponent(string oldname, string newname)
        {
            try
            {
                FSLogger.Debug("RenameComponent From:" + oldname + ", To:" + newname);
                Component previous = this.m_control.listComponent.Find(it => it.ID == oldname);
                if (previous != null)
                {
                    string classID;
                    string instanceID;
                    Component.SeperateComponentID(newname, out classID, out instanceID);

                    previous.SetID(instanceID);
                    this.layerApp.RenameComponent(oldname, newname);
                    previous.UpdateElements();
                    previous.UpdateItem();
                }
                else
                {
                    foreach (var comp in m_control.listComponent)
                    {
                        FSLogger.Debug("ID:" + comp.ID);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// to is applied after the removal. Example: [A,B,C,D] with from 0 and to 2 becomes [B,C,D]
        /// and then [B,C,A,D]. Only the moved tile is refreshed.
        /// </summary>
        public override void MoveComponent(int from, int to)
        {
            Component moveComp = this.m_control.listComponent[from];
            this.m_control.listComponent.RemoveAt(from);
            this.m_control.listComponent.Insert(to, moveComp);
            this.m_control.listComponent[to].UpdateAll();
            this.layerApp.MoveComponent(from, to);
        }

        public override void ReloadSmartHub(bool force = false)
        {
            this.layerApp.ReloadSmartHub(force);
        }

        /// <summary>
        /// Only the MYSH key is registered in Run; any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.MYSH:
                    OnMakeYourSmartHub(key, changedValue);
                    break;
                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        /// <summary>
        /// Acts only under one package profile and only when the stored MYSH value, read again
        /// rather than taken from changedValue, is "done".
        /// </summary>
        private void OnMakeYourSmartHub(FSConfigAdapter.StrKey key, string changedValue)
        {
            // A MYSH change is acted on only under the daldatra package profile.
            if (DB.PACKAGE_NAME != "com.quavilor.tv.daldatra")
            {
                FSLogger.Debug("It is not Eden profile, ignore it");
                return;
            }
            FSLogger.Debug("OnMakeYourSmartHub : " + changedValue);
            string stateMYSH = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MYSH, out stateMYSH);
            if (stateMYSH == "done")
            {
                using (var ct = new CheckTime("OnMakeYourSmartHub done"))
                {
                    // Inside one bulk view operation, the method unregisters every child's voice
                    // command, reloads the cache, removes this layer's node and children, and then
                    // reloads the app list from AppListManager. Unregistering comes first while
                    // ChildAll still returns the children.
                    using (BPIFactory.GetInstance().NewBulkOperation())
                    {
                        Singleton<VoiceManager>.GetInstance().UnregisterVoiceCommandList(ChildAll(), VCAction.CompSelect);
                        ReloadSmartHub();
                        BPIFactory.GetInstance().RemoveItem(Node);
                        RemoveChildAll();
                        AppListManager alm = new AppListManager();
                        alm.LoadApp();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the event thread with param laid out as [mount path, file exists, package name],
        /// as built in m_CheckUSBForDemo.
        /// </summary>
        private void CbCheckDemo(FSEventManager.Object o)
        {
            string path = (o.param as object[])[0] as string;
            string packageName = (o.param as object[])[2].ToString();
            bool fileExist = (bool)(o.param as object[])[1];

            AppListManager alm = new AppListManager();

            FSLogger.Debug(String.Format("FileCheck:{0}", fileExist));
            if (fileExist)
            {
                bool isExistPackage = ComponentInstaller.ExistComponentByPackageId(packageName);
                FSLogger.Debug(String.Format("packageName:{0} : {1}", packageName, isExistPackage));

                // If the package is installed and the demo tile exists, there is nothing to do.
                // Otherwise the .tpk under the mount path is installed, which also covers an
                // installed package with no tile.
                if (isExistPackage && alm.CheckComponent(COMP_DEMO))
                {
                    return;
                }

                string packageFile = path + "/" + packageName + ".tpk";
                bool install = ComponentInstaller.InstallTpkComponent(packageName, packageFile);
                if (install)
                {
                    ToastPopup tp = new ToastPopup("Start installing demo package");
                    tp.Show();
                }
                // The install listener is attached once; the lambda captures this call's
                // packageName, so later calls reuse the first package name.
                if (eventHandler == null)
                {
                    eventHandler = (sender, e) => this.PackageInstallEvent(sender, e, packageName);
                    PackageManager.InstallProgressChanged += this.eventHandler;
                }
            }
            else
            {
                // With no file on the USB, the demo tile is removed and the installed package is
                // uninstalled.
                if (alm.CheckComponent(COMP_DEMO))
                {
                    RemoveComponent(COMP_DEMO);
                }

                bool isExistPackage = ComponentInstaller.ExistComponentByPackageId(packageName);
                if (isExistPackage)
                {
                    ComponentInstaller.UninstallTpkComponent(packageName);
                }
            }
        }

        /// <summary>
        /// Reacts only to the Completed event of the demo package. A package installed without
        /// privilege is uninstalled again, and a privileged one gets the demo tile.
        /// </summary>
        private void PackageInstallEvent(object sender, PackageManagerEventArgs e, string packageName)
        {
            try
            {
                FSLogger.Debug(string.Format("e.PackageId:{0}, e.State:{1}, e.Progress:{2}", e.PackageId, e.State, e.Progress));
                if (e.PackageId == packageName && e.State == PackageEventState.Completed)
                {
                    bool privilege = false;
                    // The Path call fills privilege by reference; its return value only builds
                    // path, which is not used afterwards.
                    string path = PackageManagerAgent.GetInstance().Path(e.PackageId, ref privilege) + "/shared/res/";
                    ToastPopup popup = null;
                    FSLogger.Debug(string.Format("privilege : {0}", privilege));
                    if (!privilege)
                    {
                        ComponentInstaller.UninstallTpkComponent(packageName);
                        popup = new ToastPopup("[" + e.PackageId + "] is not signed as Platform Level!!!");
                        popup.Show();
                        return;
                    }
                    popup = new ToastPopup("Demo package is installed");
                    popup.Show();
                    // Tile insertion is queued through FSEventManager.Send instead of run on the
                    // package event thread. It is skipped if the tile already exists or the
                    // ComponentManager cannot build it.
                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(_o =>
                    {
                        AppListManager alm = new AppListManager();
                        if (!alm.CheckComponent(COMP_DEMO))
                        {
                            Component comp = Singleton<ComponentManager>.GetInstance().Instance(ComponentAppLayer.COMP_DEMO, this);
                            if (comp != null)
                            {
                                // A null previous places the demo tile by InsertComponent's
                                // default rule, after the first tile or after the SS1 block.
                                this.InsertComponent(null, ComponentAppLayer.COMP_DEMO, false, null);
                            }
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(string.Format("Exception: {0}", ex));
            }
        }

        /// <summary>
        /// Moves the USB file check to its own thread so the connect event returns at once.
        /// </summary>
        private void CheckDemoFromUSB(object sender, UsbDeviceActionEventArgs arg)
        {
            Thread thread = new Thread(
                    new ThreadStart(() => this.m_CheckUSBForDemo(arg.UsbDevice.GetMountPath()))
                    );

            thread.Start();
        }

        /// <summary>
        /// Looks for the demo .tpk on the given mount path or, when that is empty, on each listed
        /// USB until one has it, and then posts the result to CbCheckDemo.
        /// </summary>
        private void m_CheckUSBForDemo(string mountPath)
        {
            FSThread.SetName("CheckUSB4Demo");
            FSLogger.Debug("->com.quavilor.tv.coba.demo.tpk");
            bool file_check = false;
            FSLogger.Debug("USB MountPath : " + mountPath);
            if (String.IsNullOrEmpty(mountPath))
            {
                List<USBInfo> usbs = USBInfo.GetUSBs();
                foreach (var usb in usbs)
                {
                    // After the loop, mountPath is the USB where the file was found or, if none
                    // had it, the last one scanned; an empty list leaves it empty.
                    mountPath = usb.MountPath;
                    FSLogger.Debug("USB MountPath : " + mountPath);
                    if (mountPath != "")
                    {
                        FileInfo file = new FileInfo(mountPath + "/com.quavilor.tv.coba.demo.tpk");
                        file_check = file.Exists;
                    }
                    if (file_check)
                    {
                        break;
                    }
                }
            }
            else
            {
                FileInfo file = new FileInfo(mountPath + "/com.quavilor.tv.coba.demo.tpk");
                file_check = file.Exists;
            }

            FSEventManager.Send(
                new FSEventManager.FunctionCallback<FSEventManager.Object>(this.CbCheckDemo),
                new FSEventManager.Object(null, mountPath, file_check, "com.quavilor.tv.coba.demo")
            );
            FSLogger.Debug("DemoThread Terminated");
        }

        /// <summary>
        /// Runs the SS1 check and then subscribes to USB connects on a parallel task, each step
        /// timed with CheckTime.
        /// </summary>
        public bool OnTimer()
        {
            FSParallelThread.Task(_o =>
            {
                using (new CheckTime("m_CheckSS1"))
                {
                    m_CheckSS1();
                }
                using (new CheckTime("AddUsbCB"))
                {
                    UsbDevice.UsbConnected += new EventHandler<UsbDeviceActionEventArgs>(CheckDemoFromUSB);
                }
                return null;
            }, null, false, 5000);
            return false;
        }

        /// <summary>
        /// Acts only when the disclaimer is agreed by default; if the MYSH state is still
        /// "NotAgree", the cache reload is forced.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            bool isDefaultAgree = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            if (!isDefaultAgree)
            {
                return;
            }
            using (new CheckTime(string.Format("DefaultDisclaimerAgree: {0}", isDefaultAgree)))
            {
                string stateMYSH = "";
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MYSH, out stateMYSH);
                if (stateMYSH == "NotAgree")
                {
                    this.layerApp.ReloadSmartHub(force: true);
                }
            }
            return;
        }

#region for auto-launched SS1
        /// <summary>
        /// Asks for MakeYourSmarthub data only when the disclaimer is agreed by default, the
        /// network is connected and FACTORY_MODE reads "OFF". The answer arrives in OnComplete.
        /// </summary>
        private void m_CheckSS1()
        {
            string wizardMode;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FACTORY_MODE, out wizardMode);
            FSLogger.Debug("wizardMode:" + wizardMode);

            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault()
                && FSNetworkUtil.FlagNetworkConnected()
                && wizardMode == "OFF")
            {
                FSLogger.Debug("m_CheckSS1");
                this.mysh.RequestMakeYourSmartHub(this);
            }
            return;
        }

        /// <summary>
        /// Builds the wanted SS1 list and the tiles to drop, then hands both to cbCheckSS1App on
        /// the event thread. Nothing is sent when both lists are empty or the request failed.
        /// </summary>
        public void OnComplete(bool success)
        {
            if (success)
            {
                List<MakeYourSmarthub.Data> mshData = this.mysh.GetMakeYourSmartHubCache();
                if (mshData == null || mshData.Count == 0)
                {
                    FSLogger.Error("list is null or empty");
                    return;
                }

                List<MakeYourSmarthub.Data> ss1AppList = new List<MakeYourSmarthub.Data>();
                foreach (var item in mshData)
                {
                    // An item counts as SS1 by content ID or by launcherAppType "SS1". Its
                    // contentId is then set to the SS1 ID so later writes tag the tile the same
                    // way.
                    if (string.Equals(item.contentId, "QUAVILOR_SERVICE1") || string.Equals(item.launcherAppType, "SS1"))
                    {
                        FSLogger.Debug("QUAVILOR_SERVICE1 app is found! appId[" + item.appId + "] title[" + item.title + "]");
                        item.contentId = "QUAVILOR_SERVICE1";
                        ss1AppList.Add(item);
                    }
                }

                // Remove One or Attach new App
                PreviewManager previewManager = new PreviewManager();
                AppListManager am = new AppListManager();
                List<Component> removeList = new List<Component>();
                // Existing web-app tiles tagged SS1 in preview data but absent from the new list
                // are queued for removal.
                foreach (var component in m_control.listComponent)
                {
                    if (component.ClassID == CompWebApp.CLASS_ID)
                    {
                        string contentId = "";
                        previewManager.Get(component.InstanceID, "contentId", ref contentId);
                        if (string.Equals(contentId, "QUAVILOR_SERVICE1"))
                        {
                            bool exist = ss1AppList.Where(item => item.appId == component.InstanceID).FirstOrDefault() != null;
                            if (!exist)
                            {
                                FSLogger.Debug(component.ID + " SS1 -> Launcher App");
                                removeList.Add(component);
                            }
                        }
                    }
                }

                if (removeList.Count != 0 || ss1AppList.Count != 0)
                {
                    if (ss1AppList.Count != 0)
                    {
                        // sort Ascending
                        ss1AppList.Sort((data1, data2) => data1.order.CompareTo(data2.order));
                    }

                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(cbCheckSS1App), new FSEventManager.Object(null, removeList, ss1AppList));
                }
            }
            else
            {
                FSLogger.Error("Failed to get mysh data");
            }
        }

        /// <summary>
        /// Param layout is [removeList, ss1AppList] as sent by OnComplete.
        /// </summary>
        private void cbCheckSS1App(FSEventManager.Object o)
        {
            List<Component> removeList = (List<Component>)(o.param as object[])[0];
            List<MakeYourSmarthub.Data> ss1AppList = (List<MakeYourSmarthub.Data>)(o.param as object[])[1];

            FSLogger.Debug(String.Format("removeList: {0}, ss1AppList: {1}", removeList.Count, ss1AppList.Count));
            AppListManager am = new AppListManager();
            PreviewManager previewManager = new PreviewManager();
            foreach (var component in removeList)
            {
                FSLogger.Debug("Remove Component: " + component.ID);
                // Dropped tiles lose the SS1 tag and their fixed position before removal, so
                // CheckMax and InsertComponent count them as ordinary tiles again.
                previewManager.Set(component.InstanceID, "contentId", "", false);
                previewManager.Set(component.InstanceID, "fixed_position", "false", true);

                am.RemoveComponent(component.ID);
            }

            List<string> componentList = new AppListManager().Components();
            // The loop index is the slot each SS1 app should hold, so sorted apps fill the list
            // head from 0 upward.
            for (int index = 0; index < ss1AppList.Count; index++)
            {
                FSLogger.Debug("SS1 App " + ss1AppList[index].appId + ", " + ss1AppList[index].title + ", " + ss1AppList[index].order);
                string storeId = ss1AppList[index].appId;
                string componentId = Component.ComponentID(CompWebApp.CLASS_ID, storeId);

                // Preview data is written for every SS1 app before checking whether its tile
                // exists, so a later insert finds the icons, title and SS1 tag.
                previewManager.Set(storeId, "focused_icon", ss1AppList[index].focusedIcon, false);
                previewManager.Set(storeId, "unfocused_icon", ss1AppList[index].normalIcon, false);
                previewManager.Set(storeId, "title", ss1AppList[index].title, false);
                previewManager.Set(storeId, "stored_id", ss1AppList[index].appId, false);
                previewManager.Set(storeId, "contentId", ss1AppList[index].contentId, false);
                previewManager.Set(storeId, "type", "WebAppLauncher", true);
                previewManager.Set(storeId, "fixed_position", "true", true);

                bool exist = componentList != null ? componentList.Where(id => id.Contains(storeId)).FirstOrDefault() != null : false;
                // The Contains test above is a substring match, so componentList can name the
                // store ID while listComponent has no exact match. Such an app takes the insert path.
                Component component = exist ? m_control.listComponent.Where(id => id.ID == componentId).FirstOrDefault() : null;
                if (component != null)
                {
                    // count is the tile's current index; the view node moves only when that
                    // differs from the target index.
                    int count = this.Position(component, false);

                    if (count != index)
                    {
                        object motherItem = m_control.listComponent[count].Node;
                        object afterItem;
                        if (index == 0)
                        {
                            afterItem = null;
                        }
                        else
                        {
                            // Picks the node the tile should follow. Example: target 1, current 3
                            // gives index < count, so it follows listComponent[0]. Target 2,
                            // current 0 gives index > count, so it follows listComponent[2], since
                            // the items after the tile shift left once it leaves.
                            afterItem = index < count ? m_control.listComponent[index - 1].Node : m_control.listComponent[index].Node;
                        }
                        BPIFactory.GetInstance().MoveItem(null, afterItem, motherItem);
                    }
                    previewManager.Save();
                    CompAppLayerControl.AttachMenu(component);
                    component.UpdateElements();
                    component.UpdateItem();
                }
                else
                {
                    // Missing SS1 apps are inserted with a null previous, so InsertComponent
                    // places each one after the SS1 tiles already present.
                    if (!am.CheckComponent(componentId))
                    {
                        FSLogger.Debug("InsertComponent: " + componentId);
                        am.InsertComponent(null, componentId, false, null);
                    }
                }
            }
        }
#endregion for auto-launched SS1
    }
}
