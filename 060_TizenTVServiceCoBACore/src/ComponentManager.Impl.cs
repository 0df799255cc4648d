/*
 * Builds and serves a registry of UI component factories, then keeps it and the live components in
 * line with installed packages. PreStart queries the installed applications that carry the
 * external-component metadata flag and then releases semFilter. Start's loading thread registers
 * the built-in factories and creates the version cache, then releases sem so Sync can return. It
 * then waits on semFilter, queues each package that is not blacklisted, orders the queue by saved
 * request history and the configured loading order, and loads each package's DLLs by reflection,
 * either in turn or on pool threads. While complete is false or compLoadingCount is above zero,
 * Instance polls the cache and can move the package it needs to the front of the queue. After
 * loading, the cache is reconciled with the registry, and unless Finish is called within ten
 * seconds, package install, update and uninstall events reload or unload components and swap the
 * live instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Reached through Singleton&lt;ComponentManager&gt;.GetInstance(), which m_AllocInstance and
    /// ReplaceComponent also call; the private constructor leaves creation to that accessor.
    /// </summary>
    public sealed class ComponentManager : Singleton<ComponentManager>
    {
        /// <summary>
        /// The installed-application query filters on this key, and both package event handlers
        /// require its metadata value to be "true", compared case-insensitively.
        /// </summary>
        private static readonly string EXTERNAL_COMPONENT_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-external-component";
        private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Package ids left out of the load queue. The reference is stored as given, and the
        /// loading thread reads it once, while it builds the queue.
        /// </summary>
        private List<string> listBlacklist;
        /// <summary>
        /// Package ids that ArrangeOrder moves to the front after the saved history, so they are
        /// loaded ahead of everything else.
        /// </summary>
        private List<string> listLoadingOrder;

        /// <summary>
        /// Kept in fields so that Stop detaches the same delegate instances that the loading thread
        /// attached.
        /// </summary>
        private EventHandler<Tizen.Applications.PackageManagerEventArgs> packageEventHandler = null;
        private EventHandler<Tizen.Applications.PackageManagerEventArgs> packageUninstallEventHandler = null;

        /// <summary>
        /// Starts with no permits. The loading thread releases one as soon as compCache exists, and
        /// Sync waits for it.
        /// </summary>
        private Semaphore sem = new Semaphore(0, 5);
        /// <summary>
        /// Released by m_GetInstalledApplication once listApp is filled; the loading thread waits
        /// on it before it reads listApp.
        /// </summary>
        private Semaphore semFilter = new Semaphore(0, 5);
        /// <summary>
        /// Lets Finish end the loading thread's ten-second wait early; escape then stops the
        /// package event handlers from being attached.
        /// </summary>
        private Semaphore semDelay = new Semaphore(0, 1);
        private bool escape = false;
        /// <summary>
        /// Package ids whose DLLs are already loaded, guarded by locking this list.
        /// LoadExtComponent skips any id found here, and the install and uninstall handlers remove
        /// ids so that a package can be loaded again.
        /// </summary>
        private List<string> loadPackageID = new List<string>();

        private ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
        /// <summary>
        /// Set by m_GetInstalledApplication; it stays null until semFilter is released.
        /// </summary>
        private IEnumerable<ApplicationInfo> listApp = null;
        /// <summary>
        /// The queue of packages still to load. It is locked because the loading thread takes from
        /// its head while Instance may reorder it at the same time.
        /// </summary>
        private List<string> listPackage = new List<string>();

        /// <summary>
        /// Maps component ids to their agents. The built-in factories are added first, then every
        /// external package's factories; lookups lock cvm.hashs.
        /// </summary>
        private ComponentVersionManager cvm = new ComponentVersionManager();
        private ComponentManagerCache compCache = null;
        /// <summary>
        /// Set once the load pass is over. Together with compLoadingCount it tells Instance whether
        /// it still has to wait.
        /// </summary>
        private bool complete = false;
        /// <summary>
        /// Packages not yet finished loading. It starts at the queue length and is decremented
        /// after each LoadExtComponent call, so it reaches zero only when every queued package is
        /// done.
        /// </summary>
        private int compLoadingCount = 0;
        /// <summary>
        /// Agents in the order their package was first requested through Module. dicPackageId holds
        /// one entry per package id, and both are guarded by locking listRequest.
        /// </summary>
        private List<ComponentAgent> listRequest = new List<ComponentAgent>();
        private Dictionary<string, ComponentAgent> dicPackageId = new Dictionary<string, ComponentAgent>();
        /// <summary>
        /// True while a SaveHistory is scheduled, so that a run of new requests triggers only one
        /// write.
        /// </summary>
        private bool dirty = false;
        /// <summary>
        /// Package order read back from the history file by LoadHistory.
        /// </summary>
        private List<string> listOrder = new List<string>();

        private ComponentManager()
        {
        }

        /// <summary>
        /// Detaches the package event handlers when the object is finalized.
        /// </summary>
        ~ComponentManager()
        {
            FSLogger.Debug("Destructor");
            Stop();
        }

        /// <summary>
        /// Takes the same lock that the loading thread holds for its whole pass, so a call made
        /// during loading blocks until loading ends. The result is whatever cvm.Add returns.
        /// </summary>
        public bool AddComponent(string id, DelegateFork callback, int version = 1)
        {
            lock (this)
            {
                return cvm.Add(id, new ComponentAgent(callback, version));
            }
        }

        /// <summary>
        /// How a program's own component is created. Either way it is registered as AddComponent's default
        /// version, above the built-in components (version 0) that it takes the place of.
        /// </summary>
        public enum CREATE_TYPE
        {
            SINGLETON = 1,
            INDEPENDENT = 1,
        }

        /// <summary>
        /// Both CREATE_TYPE members are 1, so either choice registers at the same version as the
        /// other overload's default.
        /// </summary>
        public bool AddComponent(string id, DelegateFork callback, CREATE_TYPE createType)
        {
            return AddComponent(id, callback, (int)createType);
        }

        /// <summary>
        /// Tests for an exact key in the registry, so it sees the built-ins and only those external
        /// components already loaded.
        /// </summary>
        public bool AvailableClassID(string id)
        {
            lock (this)
            {
                return cvm.hashs.ContainsKey(id);
            }
        }

        /// <summary>
        /// Replaces the stored reference under lock(this). A call made while the loading thread
        /// holds that lock waits until the queue has already been built, so it has no effect on
        /// that pass.
        /// </summary>
        public void SetBlackList(List<string> listPackage)
        {
            FSLogger.Debug($"SetBlackList: {listPackage.Count}");
            lock (this)
            {
                FSLogger.Debug();
                listBlacklist = listPackage;
            }
        }

        /// <summary>
        /// Same locking as SetBlackList; the list is read only by ArrangeOrder during the load
        /// pass.
        /// </summary>
        public void SetLoadingOrder(List<string> listPackage)
        {
            FSLogger.Debug($"SetLoadingOrder :{listPackage.Count}");
            lock (this)
            {
                listLoadingOrder = listPackage;
            }
        }

        /// <summary>
        /// If this runs within the ten-second wait after loading, the loading thread wakes at once
        /// and skips attaching the package event handlers.
        /// </summary>
        internal void Finish()
        {
            escape = true;
            semDelay.Release();
        }

        /// <summary>
        /// Must run before or alongside Start, because the loading thread blocks on semFilter until
        /// this thread releases it.
        /// </summary>
        internal void PreStart()
        {
            new Thread((unused) =>
            {
                // Get Installed Application
                m_GetInstalledApplication();
            }).Start();
        }

        /// <summary>
        /// Defers the load until FSLazyThread runs the job, and then runs it on a thread of its
        /// own.
        /// </summary>
        internal void Start()
        {
            FSLazyThread.RegisterJob((o) =>
            {
                using (new CheckTime("ComponentManager Start"))
                    new Thread((unused) =>
                    {
                        m_LoadDllComponents();
                    }).Start();
            });
        }

        private void m_GetInstalledApplication()
        {
            FSThread.SetName("GetInstallApp");
            // The filter is locked while the metadata condition is added and the query runs.
            lock (filter)
            {
                FSLogger.Debug();
                filter.Filter.Add(EXTERNAL_COMPONENT_METADATA_KEY, "true");
                FSLogger.Debug();

                // Blocks this dedicated thread until the asynchronous query returns its result.
                listApp = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
                FSLogger.Debug();
            }

            semFilter.Release();
            FSLogger.Debug();
        }

        private void UpdateCache()
        {
            // An empty cache takes the registry as it is. A non-empty cache is checked against the
            // registry's versions and overwritten when they differ, and the error asks for the
            // application to be restarted.
            lock (compCache)
            {
                if (compCache.IsEmpty())
                {
                    compCache.Set(cvm);
                }
                else
                {
                    bool check = compCache.CheckVersion(cvm);
                    if (!check)
                    {
                        compCache.Set(cvm);
                        FSLogger.Error("Component version mismatch !!! Please restart the application using CoBA");
                    }
                }
            }
        }

        private void m_LoadDllComponents()
        {
            FSThread.SetName("ComponentMgr");
            FSLogger.Debug("m_LoadDllComponents Start");

            // lock(this) is held for the whole load, so AddComponent, SetBlackList,
            // SetLoadingOrder and RemoveComponent all wait until it ends.
            lock (this)
            {
                // Allocate Static Instance
                m_AllocInstance();
                FSLogger.Debug();

                // load the coba component cache
                compCache = new ComponentManagerCache();
                FSLogger.Debug();
                lock (compCache)
                {
                    FSLogger.Debug();
                    // Released before compCache.Load, so Sync can return while the cache is still
                    // loading; the lock on compCache is held until Load finishes.
                    sem.Release();
                    FSLogger.Debug();
                    compCache.Load();
                    FSLogger.Debug();
                }

                // external components
                try
                {
                    using (var ct = new CheckTime("Loading External Components"))
                    {
                        // Waits for PreStart's query, so listApp is set before the loop reads it.
                        semFilter.WaitOne();

                        ct.Check();

                        PackageManagerAgent.GetInstance();

                        foreach (var app in listApp)
                        {
                            // A blacklisted package is only logged; it never enters listPackage
                            // and so is never loaded on this pass.
                            if (listBlacklist != null &&
                                listBlacklist.Contains(app.PackageId))
                            {
                                FSLogger.Debug("Blacklist:" + app.PackageId);
                                continue;
                            }
                            listPackage.Add(app.PackageId);
                        }

                        // The history is read first and the configured order applied after it, so
                        // the configured order ends up at the very front.
                        LoadHistory();
                        ArrangeOrder();
                        // Load Components in parallel
                        object compCountLock = new object();
                        // Set before any task starts, so Instance keeps waiting until every queued
                        // package has been handled.
                        compLoadingCount = listPackage.Count();
                        FSLogger.Error($"Loading {compLoadingCount} CoBA Components");

                        while (true)
                        {
                            string id = "";
                            // The head is taken under the queue lock, because Instance may reorder
                            // the queue between iterations; the loop ends when the queue is empty.
                            lock (listPackage)
                            {
                                if (listPackage.Count == 0)
                                    break;
                                id = listPackage[0];
                                listPackage.RemoveAt(0);
                            }
                            // On Tizen Lite each package loads on this thread, so the counter
                            // needs no lock. Otherwise each load goes to FSParallelThread, and the
                            // decrement is guarded by compCountLock.
                            if (FSSystemProperty.IsTizenLite)
                            {
                                LoadExtComponent(id);
                                compLoadingCount--;
                            }
                            else
                            {
                                FSParallelThread.Task((o) =>
                                {
                                    LoadExtComponent(id);
                                    lock (compCountLock)
                                    {
                                        compLoadingCount--;
                                        FSLogger.Debug($"compLoadingCount : {compLoadingCount}");
                                    }
                                    return null;
                                }, null, false, 5000 /*timeout*/);
                            }

                        }
                        ct.Check();
                    }
                    // Pool tasks may still be loading packages; the cache is set only after all have finished.
                    while (Volatile.Read(ref compLoadingCount) > 0)
                        Thread.Sleep(10);
                    UpdateCache();
                    FSLogger.Debug("------- END");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }  // end of lock(this)
            // Instance stops waiting only when this is true and compLoadingCount is zero.
            complete = true;
            // Waits up to ten seconds, or less if Finish releases semDelay first.
            semDelay.WaitOne(10000);

            if (!escape)
            {
                using (var ct = new CheckTime("PackageEventHandler"))
                {
                    // The same handler serves both install and update progress; uninstall has its
                    // own.
                    packageEventHandler = new global::System.EventHandler<Tizen.Applications.PackageManagerEventArgs>(sm_CbProgessChanged);
                    packageUninstallEventHandler = new global::System.EventHandler<Tizen.Applications.PackageManagerEventArgs>(sm_CbUninstallProgessChanged);

                    Tizen.Applications.PackageManager.InstallProgressChanged += packageEventHandler;
                    ct.Check();
                    Tizen.Applications.PackageManager.UpdateProgressChanged += packageEventHandler;
                    Tizen.Applications.PackageManager.UninstallProgressChanged += packageUninstallEventHandler;
                }
            }

            // Runs only if that service is ready, passing the two names keyed "0" and "1".
            if (ServiceManager.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
                ServiceManager.GetInstance().InvokeService("no_delete_on_smarthub_reset", new Dictionary<string, string>() { { "0", "cobaorder.1" }, { "1", "cobaorder.2" } }, null);

            FSLogger.Debug("m_LoadDllComponents Finished");
        }

        /// <summary>
        /// Blocks the caller until the loading thread has created compCache and released the one
        /// permit it gives.
        /// </summary>
        internal void Sync()
        {
            using (new CheckTime("Sync"))
                sem.WaitOne();
        }

        internal void Stop()
        {
            Tizen.Applications.PackageManager.InstallProgressChanged -= packageEventHandler;
            Tizen.Applications.PackageManager.UpdateProgressChanged -= packageEventHandler;
            Tizen.Applications.PackageManager.UninstallProgressChanged -= packageUninstallEventHandler;

            packageEventHandler = null;
            packageUninstallEventHandler = null;
        }

        /// <summary>
        /// Registers eight built-in factories. The three layer entries use a base class's CLASS_ID
        /// with a derived class's Alloc. The return value is always true, and m_LoadDllComponents
        /// ignores it.
        /// </summary>
        private bool m_AllocInstance()
        {
            using (new CheckTime("m_AllocInstance"))
            {
                // first screen
                Singleton<ComponentManager>.GetInstance().cvm.Add(ComponentFirstScreen.CLASS_ID, new ComponentAgent(ComponentFirstScreen.Alloc));

                // system layer
                Singleton<ComponentManager>.GetInstance().cvm.Add(ComponentSystemLayerBase.CLASS_ID, new ComponentAgent(ComponentSystemLayer.Alloc));

                // app layer
                Singleton<ComponentManager>.GetInstance().cvm.Add(ComponentAppLayerBase.CLASS_ID, new ComponentAgent(ComponentAppLayer.Alloc));

                // web app
                Singleton<ComponentManager>.GetInstance().cvm.Add(CompWebApp.CLASS_ID, new ComponentAgent(CompWebApp.Alloc));

                Singleton<ComponentManager>.GetInstance().cvm.Add(CompWebAppLayer.CLASS_ID, new ComponentAgent(CompWebAppLayer.Alloc));

                Singleton<ComponentManager>.GetInstance().cvm.Add(CompWebAppTile.CLASS_ID, new ComponentAgent(CompWebAppTile.Alloc));

                // setup layer
                Singleton<ComponentManager>.GetInstance().cvm.Add("s/setup.layer", new ComponentAgent(CompSetupLayer.Alloc));

                // setup preview layer
                Singleton<ComponentManager>.GetInstance().cvm.Add("s/setup.layer.preview", new ComponentAgent(CompSetupPreview.Alloc));

            }
            return true;
        }

        /// <summary>
        /// Empties the whole registry under lock(this).
        /// </summary>
        private void ReleaseInstance()
        {
            FSLogger.Debug("ReleaseInstance");
            lock (this)
            {
                Singleton<ComponentManager>.GetInstance().cvm.Clear();
            }
        }

        /// <summary>
        /// Scans every file that ComponentFileManager lists for this package and path, merges each
        /// one's factories into cvm, and, when refresh is set, rebuilds the live components that
        /// use them. A file is skipped and logged if it has no factory type or no GetComponents
        /// method.
        /// </summary>
        protected internal void LoadDllComponents(string packageId, string path, bool refresh)
        {
            using (var ct = new CheckTime("path:" + path))
            {
                List<string> files = Singleton<ComponentFileManager>.GetInstance().Files(packageId, path);
                foreach (var file in files)
                {
                    // Load Assembly
                    global::System.Reflection.Assembly assembly = null;
                    try
                    {
                        // Loading by full assembly name comes first; if it throws for any reason,
                        // the file is loaded directly by path.
                        AssemblyName an = AssemblyName.GetAssemblyName(file);
                        assembly = global::System.Reflection.Assembly.Load(an.FullName);
                    }
                    catch (global::System.Exception e)
                    {
                        FSLogger.Error("Assembly.Load failed : " + e.Message);
                        FSLogger.Debug("Assembly.LoadFile: " + file);
                        // An exception from this fallback is not caught here, so it ends the whole
                        // package load inside LoadExtComponent's catch.
                        assembly = global::System.Reflection.Assembly.LoadFile(file);
                    }
                    if (assembly == null)
                    {
                        FSLogger.Error("ERR LoadFile : " + file);
                        continue;
                    }
                    ct.Check();

                    // Get the Type of the Component
                    Type type = assembly.GetType("Tizen.Tv.App.CoBA.Components.Factory");
                    if (type == null)
                    {
                        FSLogger.Error("ERR GetType : " + file);
                        continue;
                    }
                    ct.Check();

                    // Create an Instance
                    object cobaFactory = Activator.CreateInstance(type);
                    MethodInfo mi = cobaFactory.GetType().GetTypeInfo().GetMethod("GetComponents");
                    if (mi == null)
                    {
                        FSLogger.Error("ERR GetMethod : " + file);
                        continue;
                    }
                    ct.Check();

                    // bind the Alloc Functions
                    ComponentVersionManager localCvm = new ComponentVersionManager();
                    try
                    {
                        // If GetComponents throws, the exception is logged, and whatever it added
                        // to localCvm before failing is still merged.
                        mi.Invoke(cobaFactory, new object[] { localCvm });
                    }
                    catch (global::System.Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                    ct.Check();

                    FSLogger.Debug($"localCvm.hashs count : {localCvm.hashs.Count}");
                    // Each agent is stamped with its package id and path before it joins cvm;
                    // UnloadComponent and Module rely on packageId to tell external components
                    // from built-ins.
                    foreach (var comp in localCvm.hashs)
                    {
                        comp.Value.packageId = packageId;
                        comp.Value.path = path;
                        cvm.Add(comp.Key, comp.Value);
                    }
                    // A refresh comes from a package install or update, and it swaps in new
                    // instances for every live component whose id this file registered.
                    if (refresh == true)
                    {
                        foreach (var comp in localCvm.hashs)
                        {
                            ReplaceComponent(comp.Key);
                        }
                    }
                }
                // In develop mode, every registered id is logged as one comma-joined line built
                // under the cvm.hashs lock.
                if (FSSystemProperty.IsDevelopMode)
                {
                    FSLogger.Debug("------- BEGIN : Loaded Dll Components : " + cvm.hashs.Count.ToString());
                    string names = " - ID:";
                    lock (cvm.hashs)
                    {
                        foreach (var comp in cvm.hashs)
                        {
                            names += comp.Key + ", ";
                        }
                    }
                    FSLogger.Debug(names);
                }
            }
        }



        /// <summary>
        /// Loads a package at most once until its id is removed from loadPackageID. Any failure is
        /// logged and left unrecorded, so a later call can try again.
        /// </summary>
        protected internal void LoadExtComponent(string packageId, bool refresh = false)
        {
            using (var ct = new CheckTime($"LoadExtComponent ({Thread.CurrentThread.ManagedThreadId})- {packageId}"))
            {
                try
                {
                    bool loaded = false;
                    lock (loadPackageID)
                    {
                        loaded = loadPackageID.Contains(packageId);
                    }

                    if (!loaded)
                    {
                        bool isSigned = false;

                        // PackageManagerAgent returns the package's path and reports through
                        // isSigned; the DLLs are read from that path's shared resource folder.
                        string path = PackageManagerAgent.GetInstance().Path(packageId, ref isSigned) + "/shared/res/";
                        // An unsigned package throws here, before any of its files is read.
                        if (isSigned == false)
                        {
                            throw new Exception("[" + packageId + "] is not signed as Platform Level!!!");
                        }
                        ct.Check();

                        LoadDllComponents(packageId, path, refresh);

                        // The package is marked as loaded only after LoadDllComponents returns
                        // without throwing.
                        lock (loadPackageID)
                        {
                            loadPackageID.Add(packageId);
                        }
                    }
                    else
                    {
                        FSLogger.Info($"{packageId} already loaded");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e}");
                }
            }
        }

        /// <summary>
        /// Forgets that the package was loaded, removes its ids from the registry, then rebuilds
        /// every live component that used one of them.
        /// </summary>
        private void UnloadComponent(string packageId)
        {
            FSLogger.Debug("UnloadComponent of " + packageId);

            lock (loadPackageID)
            {
                if (loadPackageID.Contains(packageId))
                {
                    loadPackageID.Remove(packageId);
                }
            }

            // Matching keys are collected first, under the cvm.hashs lock, and removed afterwards,
            // because cvm.Remove could not run while the dictionary is being enumerated.
            List<string> listRemoved = new List<string>();
            lock (cvm.hashs)
            {
                foreach (var comp in cvm.hashs)
                {
                    if (comp.Value.packageId == packageId)
                    {
                        FSLogger.Debug("Remove " + comp.Key);
                        listRemoved.Add(comp.Key);
                    }
                }
            }
            foreach (var id in listRemoved)
            {
                FSLogger.Debug("Remove " + id + " from cvm");
                // After the removal, Instance no longer finds this id once loading is over, so
                // ReplaceComponent falls back to a CompDummy built from the split id.
                cvm.Remove(id);

                List<Component> list = new List<Component>();
                AppListManager.GetInstance().GetComponents(id, ref list);
                FSLogger.Debug($"{id} found {list.Count} in alm");
                foreach (var comp in list)
                {
                    ReplaceComponent(comp.ID);
                    FSLogger.Debug(comp.Parent.ID + " reload child");
                    comp.Parent.ReloadChild();
                    comp.Parent.UpdateAll();
                }
            }
        }

        /// <summary>
        /// Rebuilds each live instance of the id that AppListManager reports, inside its own
        /// parent's component list.
        /// </summary>
        private void ReplaceComponent(string id)
        {
            using (new CheckTime("ReplaceComponent : " + id))
            {
                List<Component> list = new List<Component>();
                AppListManager.GetInstance().GetComponents(id, ref list);
                foreach (var comp in list)
                {
                    FSLogger.Debug("replace " + comp.ID);
                    Component parent = comp.Parent;

                    // This is the old component's position in the parent's list; the new one is
                    // inserted there.
                    int index = parent.m_control.listComponent.FindIndex(_comp => _comp.ID == comp.ID);

                    FSLogger.Debug($"replace index {index}");

                    Component prev = null;
                    if (index > -1)
                    {
                        prev = parent.m_control.listComponent[index];
                        FSLogger.Debug("previous componet : " + prev.ID);
                    }


                    Component newComp = Singleton<ComponentManager>.GetInstance().Instance(id, parent);
                    if (newComp == null)
                    {
                        Component.SeperateComponentID(id, out string groupId, out string instanceId);
                        newComp = new CompDummy(parent, groupId, instanceId);
                    }
                    // The new component runs with the old one as its argument before the old one
                    // is taken out of the parent.
                    newComp.Run(prev);

                    // The new component is inserted in front of the old one, then RemoveChild
                    // takes the old one out, so the new one ends up at the old position.
                    parent.m_control.listComponent.Insert(index, newComp);
                    parent.RemoveChild(comp);

                    // Replacing this one layer also clears the terra layer held by
                    // ContentListManager.
                    if (comp.ID == "s/terra.layer")
                    {
                        Singleton<ContentListManager>.GetInstance().ClearTerraLayer();
                    }

                    parent.ReloadChild();
                    parent.UpdateAll();
                }
            }
        }

        /// <summary>
        /// Looks up an agent. The first time an external package is requested, it is appended to
        /// listRequest, and one low-priority SaveHistory is scheduled if none is already pending.
        /// </summary>
        internal ComponentAgent Module(string classId, string instanceId = null)
        {
            ComponentAgent ret = cvm.DataComponentAgent(classId, instanceId);
            using (new CheckTime("Module"))
            {
                // Built-in agents have no packageId and are never recorded in the request history.
                if (ret != null && String.IsNullOrEmpty(ret.packageId) == false)
                {
                    lock (listRequest)
                    {
                        if (dicPackageId.ContainsKey(ret.packageId) == false)
                        {
                            listRequest.Add(ret);
                            dicPackageId.Add(ret.packageId, ret);

                            if (dirty == false)
                            {
                                dirty = true;
                                FSEventManager.Send<FSEventManager.Object>((o) =>
                                {
                                    SaveHistory();
                                }, null, FSEventManager.Priority.LOW);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Clears dirty before queuing the write, so a request that arrives during the write
        /// schedules another save. The file holds a "1" version line, then one package id per line
        /// in first-request order.
        /// </summary>
        void SaveHistory()
        {
            FSLogger.Debug("SaveHistory");
            dirty = false;

            FSLazyThread.RegisterJob((o) =>
            {
                try
                {
                    using (FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + "cobaorder"))
                    {
                        sw.WriteLine("1");
                        lock (listRequest)
                        {
                            foreach (ComponentAgent ca in listRequest)
                            {
                                sw.WriteLine(ca.packageId);
                                FSLogger.Debug("   --> " + ca.packageId);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            });
        }

        /// <summary>
        /// Reads the history into listOrder only when the first line is "1". A missing or
        /// unreadable file is logged, and listOrder keeps whatever it already held.
        /// </summary>
        void LoadHistory()
        {
            FSLogger.Debug("LoadHistory");
            try
            {
                using (FSStreamReader sr = new FSStreamReader(DB.PATH_DATA + "cobaorder"))
                {
                    string version = sr.ReadLine();
                    FSLogger.Debug("Version: " + version);
                    switch (version)
                    {
                        case "1":
                            while (!sr.EndOfStream())
                            {
                                string packageId = sr.ReadLine();
                                FSLogger.Debug("        ---> " + packageId);
                                listOrder.Add(packageId);
                            }
                            break;
                        default:
                            FSLogger.Debug("Unknown version : " + version);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Goes through each order list from its last entry to its first, moving each id that is
        /// queued to the front. For example, with the queue [A,B,C,D] and listOrder [C,A], A is
        /// moved first, giving [A,B,C,D], then C, giving [C,A,B,D], so the listed ids lead in their
        /// listed order. Ids that are not queued are ignored.
        /// </summary>
        void ArrangeOrder()
        {
            using (new CheckTime("ArrangeOrder"))
            {
                if (listOrder != null)
                {
                    List<string> listTemp = new List<string>(listOrder);
                    while (listTemp.Count > 0)
                    {
                        int index = listTemp.Count - 1;
                        string id = listTemp[index];
                        string found = listPackage.Find(match => match == id);
                        if (string.IsNullOrEmpty(found) == false)
                        {
                            listPackage.Remove(found);
                            listPackage.Insert(0, found);
                        }
                        listTemp.RemoveAt(index);
                    }
                }
                // Applied second, so with listLoadingOrder [D] the example above becomes
                // [D,C,A,B], and the configured order always leads the history.
                if (listLoadingOrder != null)
                {
                    List<string> listTemp = new List<string>(listLoadingOrder);
                    while (listTemp.Count > 0)
                    {
                        int index = listTemp.Count - 1;
                        string id = listTemp[index];
                        string found = listPackage.Find(match => match == id);
                        if (string.IsNullOrEmpty(found) == false)
                        {
                            listPackage.Remove(found);
                            listPackage.Insert(0, found);
                        }
                        listTemp.RemoveAt(index);
                    }
                }
            }
        }
        /// <summary>
        /// Tries the agent for the class and instance pair first, then the class alone. The lookup
        /// runs under cvm.hashs, but the factory is invoked after the lock is released.
        /// </summary>
        internal Component _Instance(string classId, string instanceId, Component parent)
        {
            DelegateFork fkInvoker = null;
            lock (cvm.hashs)
            {
                ComponentAgent ci = Module(classId, instanceId);
                fkInvoker = ci?.function;
                if (fkInvoker == null)
                {
                    ci = Module(classId, null);
                    fkInvoker = ci?.function;
                    if (fkInvoker == null)
                    {
                        FSLogger.Debug("Can't find the key Component class ");
                        return null;
                    }
                }

            }

            return fkInvoker.Invoke(parent, instanceId);
        }

        /// <summary>
        /// Splits the id into class and instance parts. While loading is still going on, it polls
        /// every 10 ms; after loading, it returns a component only if the class id is registered.
        /// Any exception is logged, and the result is null.
        /// </summary>
        internal Component Instance(string id, Component parent = null)
        {
            using (new CheckTime("Instance:" + id))
            {
                Component.SeperateComponentID(id, out string classId, out string instanceId);
                try
                {
                    // A matching cache version for a registered id returns at once. An id the
                    // cache knows but the registry lacks, or holds at another version, pulls its
                    // package forward and waits. An id in neither returns null at once. A
                    // registered id that is missing from the cache just keeps waiting.
                    while ((complete == false) || (compLoadingCount > 0))
                    {
                        ComponentManagerCache.Object cobaObj = compCache.Data(id);
                        string searchId = id;

                        // When the full id is not in the cache, the class id is used both for the
                        // cache lookup and for the registry check.
                        if (cobaObj == null)
                        {
                            // try classId 
                            cobaObj = compCache.Data(classId);
                            searchId = classId;
                        }
                        bool versionMismatch = false;
                        lock (cvm.hashs)
                        {
                            if (cvm.hashs.ContainsKey(searchId))
                            {
                                if (cobaObj != null)
                                {
                                    if (cobaObj.version == cvm.hashs[searchId].version)
                                    {
                                        FSLogger.Debug("Check TRUE");
                                        return _Instance(classId, instanceId, parent);
                                    }
                                    else
                                    {
                                        FSLogger.Debug($"Version Mismatch : {cobaObj.version} vs. {cvm.hashs[searchId].version}");
                                        // version mismatch
                                        versionMismatch = true;
                                    }
                                }
                                else
                                {
                                    FSLogger.Debug("CoBA Object is null : " + id);
                                }

                            }
                            else
                            {
                                FSLogger.Debug("CHECK");
                                versionMismatch = true;
                            }
                            if (versionMismatch == true && cobaObj != null)
                            {
                                FSLogger.Debug("CHECK");
                                lock (listPackage)
                                {
                                    // A position above zero means the package is still queued and
                                    // not at the head, so it becomes the next package the loading
                                    // thread takes.
                                    if (listPackage.FindIndex(p => p == cobaObj.packageId) > 0)
                                    {
                                        FSLogger.Debug("CHECK");
                                        listPackage.Remove(cobaObj.packageId);
                                        listPackage.Insert(0, cobaObj.packageId);
                                    }
                                }
                            }
                            else if (versionMismatch == true && cobaObj == null)
                            {
                                FSLogger.Debug("  " + id + " is not in Cache.");
                                return null;
                            }
                        }
                        Thread.Sleep(10);
                    }

                    // Past this point, loading is over and the registry is final, so the class id
                    // alone decides whether a component is built.
                    lock (cvm.hashs)
                    {
                        if (!cvm.hashs.ContainsKey(classId))
                        {
                            FSLogger.Debug("Can't find the key Component class:" + id + ", CNT:" + cvm.hashs.Count.ToString());
                            foreach (KeyValuePair<string, ComponentAgent> comp in cvm.hashs)
                            {
                                FSLogger.Debug("     => " + comp.Key);
                            }
                            return null;
                        }
                    }

                    return _Instance(classId, instanceId, parent);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }
        }

        /// <summary>
        /// Takes lock(this), so it waits while the loading thread holds that lock.
        /// </summary>
        internal void RemoveComponent(string id)
        {
            lock (this)
            {
                cvm.Remove(id);
            }
        }

        /// <summary>
        /// Handles install and update progress. Only a completed TPK package with the metadata flag
        /// set to "true" is reloaded: its stored files and agent entry are dropped, it is unmarked
        /// as loaded, it is loaded again with refresh so live components are replaced, and then the
        /// cache is reconciled.
        /// </summary>
        private void sm_CbProgessChanged(object sender, Tizen.Applications.PackageManagerEventArgs e)
        {
            try
            {
                if(e.PackageType != PackageType.Tpk)
                {
                    FSLogger.Debug($"Non-TPK package : [{e.PackageType}|{e.PackageId}|{e.Progress}]");
                    return;
                }
                else if (e.State == PackageEventState.Completed)
                {
                    // The package's application with the component metadata is checked (else its
                    // first one), so an application id other than the package id is found too.
                    ApplicationInfo appInfo = PackageManagerAgent.Application(e.PackageId, EXTERNAL_COMPONENT_METADATA_KEY);
                    if(appInfo == null)
                    {
                        FSLogger.Error("appInfo is null pkgID: [" + e.PackageId + "]");
                        return;
                    }
                    else if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                    {
                        FSLogger.Debug("Invalid install path : [" + appInfo.ExecutablePath + "]") ;
                        return;
                    }

                    string metadataValue = "";
                    appInfo?.Metadata.TryGetValue(EXTERNAL_COMPONENT_METADATA_KEY, out metadataValue);
                    // A missing metadata value leaves metadataValue null, so the comparison fails
                    // and nothing is reloaded.
                    if(metadataValue?.ToLowerInvariant() == "true")
                    {
                        FSLogger.Debug("A New External Component has been installed : " + e.PackageId);
                        Singleton<ComponentFileManager>.GetInstance().Delete(e.PackageId);
                        PackageManagerAgent.GetInstance().Remove(e.PackageId);
                        lock (loadPackageID)
                        {
                            loadPackageID.Remove(e.PackageId);
                        }
                        LoadExtComponent(e.PackageId, true);
                        UpdateCache();
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error($"Exception: {ex}");
                return;
            }
        }

        /// <summary>
        /// Acts only on TPK packages in the Started state that pass the same application, path and
        /// metadata checks as the install handler; for those, UnloadComponent removes the package's
        /// components.
        /// </summary>
        private void sm_CbUninstallProgessChanged(object sender, Tizen.Applications.PackageManagerEventArgs e)
        {
            try
            {
                if (e.PackageType != PackageType.Tpk)
                {
                    return;
                }

                FSLogger.Debug($"Uninstall package : [{e.PackageType}|{e.PackageId}|{e.Progress}|{e.State}]");

                if (e.State == PackageEventState.Started)
                {
                    FSLogger.Debug(e.PackageId + " uninstall started");
                    ApplicationInfo appInfo = PackageManagerAgent.Application(e.PackageId, EXTERNAL_COMPONENT_METADATA_KEY);

                    if (appInfo == null)
                    {
                        FSLogger.Error("appInfo is null pkgID: [" + e.PackageId + "]");
                        return;
                    }
                    else if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                    {
                        FSLogger.Debug("Invalid install path : [" + appInfo.ExecutablePath + "]");
                        return;
                    }

                    string metadataValue = "";
                    appInfo?.Metadata.TryGetValue(EXTERNAL_COMPONENT_METADATA_KEY, out metadataValue);
                    if (metadataValue?.ToLowerInvariant() == "true")
                    {
                        FSLogger.Debug("External Component has been uninstalled : " + e.PackageId);
                        UnloadComponent(e.PackageId);
                    }
                }

            }
            catch (Exception ex)
            {
                FSLogger.Error($"Exception: {ex}");
                return;
            }
        }
    }
}
