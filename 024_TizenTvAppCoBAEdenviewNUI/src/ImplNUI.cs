/*
 * Adapts the BPI calls of the app framework to a NUI screen built from an FSEdenModel and a
 * ViewController. The constructor records the main thread ID, makes sure a synchronization context
 * exists, creates the NUIApp and registers the model as a singleton. A typical run goes Alloc,
 * RegisterApp, then RunApplication, which waits for the window manager before starting the NUI
 * loop. Create then builds the ViewController, and Start wires GUI, app and key events into
 * InvokeBPIEvent, which fans each event out to weakly held listeners. Item, focus and popup calls
 * are forwarded to the model or the GUI, most of them after CheckMainThread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Loader;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Framework.Lwipc;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class ImplNUI : BPIBase
    {
        private readonly SynchronizationContext uiSynchronizationContext;
        private NUIApp nuiApp;

        /// <summary>
        /// The listener is held through a WeakReference, so registering does not keep it alive.
        /// Duplicates are not checked, so registering the same listener twice makes InvokeBPIEvent
        /// call it twice per event.
        /// </summary>
        public void RegisterEvent(OnBPIListener listener)
        {
            lock (listEvent) {
                listEvent.Add(new WeakReference<OnBPIListener>(listener));
            }
        }

        /// <summary>
        /// Removes every entry that matches the listener, and also every entry for which Ext.Get
        /// yields null, so stale entries are pruned only here.
        /// </summary>
        public void UnregisterEvent(OnBPIListener listener)
        {
            lock (listEvent) {
                listEvent.RemoveAll((WeakReference<OnBPIListener> item) => Ext.Get<OnBPIListener>(item) == listener || Ext.Get<OnBPIListener>(item) == null);
            }
        }

        private ViewController gui = null;
        private FSModelBase model = null;

        /// <summary>
        /// Set once in the constructor. CheckMainThread compares the calling thread against it.
        /// </summary>
        private int mainThreadID = 0;

        private readonly TileViewFactory tileViewFactory = new TileViewFactory();
        /// <summary>
        /// This list is also the lock object for RegisterEvent, UnregisterEvent and the snapshot
        /// taken in InvokeBPIEvent.
        /// </summary>
        private List<WeakReference<OnBPIListener>> listEvent = new List<WeakReference<OnBPIListener>>();

        /// <summary>
        /// Created lazily on the first GetLibrary call.
        /// </summary>
        private LibraryImpl library = null;

        public ImplNUI()
        {
            using (new CheckTime("CT:ImplNUI()", ".ctor")) {
                mainThreadID = Thread.CurrentThread.ManagedThreadId;
                FSLogger.Debug($"MainThread ID: {mainThreadID}", ".ctor");
                // TizenSynchronizationContext.Initialize installs a context on the current thread,
                // so SynchronizationContext.Current is non-null on the next line.
                if (SynchronizationContext.Current == null) {
                    TizenSynchronizationContext.Initialize();
                }
                uiSynchronizationContext = SynchronizationContext.Current;

                nuiApp = new NUIApp();

                // A new FSEdenModel is registered, and the field takes whatever the singleton
                // registry then resolves for FSModelBase.
                Singleton.Register<FSModelBase>(new FSEdenModel());
                model = Singleton.Resolve<FSModelBase>();
                // Tile invalidations from the model go straight to the shared tileViewFactory,
                // which Start later hands to the GUI.
                if (model is FSEdenModel edenModel) {
                    edenModel.TileInvalidated += tileViewFactory.TileInvalidated;
                }
            }
        }

        public int MainThreadID()
        {
            return mainThreadID;
        }

        private void WaitForWmReady()
        {
            // If the marker file already exists, no wait is needed.
            if (NUIApp.FileExist("/run/.wm_ready")) {
                // do nothing because wm_ready exist now
            } else {
                WaitForWmReadyInternal();
            }
        }
        private void WaitForWmReadyInternal()
        {
            // Each WaitEvent call is given the 10000u timeout. Any nonzero result logs and
            // retries, so this blocks until WaitEvent returns 0.
            while (Lwipc.WaitEvent("/run/.wm_ready", 10000u) != 0) {
                FSLogger.Debug("Waiting for wm_ready...");
            }
        }

        public void Create()
        {
            FSLogger.Debug("ImplNUI.Create");
            // The ViewController is built over the model from the constructor. Start and Destroy
            // use gui without a null check, so Create must run before either of them.
            Singleton.Register(new ViewController(model));
            gui = Singleton.Resolve<ViewController>();
        }

        public void Destroy()
        {
            FSLogger.Debug("ImplNUI.Destroy");
            using var _ = new CheckTime("CT:ImplNUI Destroy");
            gui.Stop();
        }

        private void InvokeBPIEvent(BPIEvent e)
        {
            using var _ = new CheckDeadlock($"InvokeBPIEvent:{e}");
            // Live targets are copied into a local list under the lock, and the listeners are
            // called outside it. A listener that registers or unregisters during its callback
            // therefore neither blocks on the lock nor changes the list being enumerated.
            List<OnBPIListener> bpiListeners = new List<OnBPIListener>();
            lock (listEvent) {
                foreach (WeakReference<OnBPIListener> item in listEvent) {
                    item.TryGetTarget(out OnBPIListener o);
                    if (o != null) {
                        bpiListeners.Add(o);
                    }
                }
            }
            // Used only for the "(n/total)" part of the log. For example, with three live
            // listeners the second one logs "(2/3)".
            int count = 0;
            foreach (OnBPIListener listener in bpiListeners) {
                count++;
                using var __ = new CheckTime($"InvokeBPIEvent:{e}");
                FSLogger.Error($" :{listener.GetType().Name} ({count}/{bpiListeners.Count})");
                listener.OnBPIEvent(e);
            }
        }

        public void Start()
        {
            FSLogger.CheckTime("GUI Start - START");

            gui.SetTileViewFactory(tileViewFactory);
            // ShowFinished and popup visibility changes are passed to nuiApp.TriggerBpiEvent
            // rather than to the listeners directly. Visible true maps to ACTION_POPUP_SHOW and
            // false maps to ACTION_POPUP_HIDE.
            gui.ShowFinished += () => nuiApp.TriggerBpiEvent(BPIEvent.ACTION_SHOW_FINISHED);
            gui.PopupVisibilityChanged += visible =>
                nuiApp.TriggerBpiEvent(visible ? BPIEvent.ACTION_POPUP_SHOW : BPIEvent.ACTION_POPUP_HIDE);

            FSLogger.CheckTime("GUI Start - 1");
            // Events raised through nuiApp.BpiEvent reach the listeners only after this
            // subscription is added.
            nuiApp.BpiEvent += new BPIEventDelegate(InvokeBPIEvent);
            (model as FSEdenModel)?.EnableUiUpdate();

            FSLogger.CheckTime("GUI Start - 2");
            // Starts application
            gui.Start();

            FSLogger.CheckTime("GUI Start - 3");
            // The key handler is attached only after gui.Start, so key presses are not mapped
            // before the GUI has started.
            Window.Instance.KeyEvent += CbWindowKeyPress;

            FSLogger.CheckTime("GUI Start - END");
        }

        private void CbWindowKeyPress(object source, Window.KeyEventArgs e)
        {
            // Only key-down is handled, so each press produces at most one event.
            if (e.Key.State != Key.StateType.Down) {
                return;
            }
            FSLogger.Debug("KeyEvent : " + e.Key.KeyPressedName);
            using var _ = new CheckTime("CT:KeyEvent " + e.Key.KeyPressedName);
            BPIEvent bpiEvent = BPIEvent.ACTION_KEY_NONE;
            // Keys outside these five return early, so the initial ACTION_KEY_NONE is never
            // delivered.
            switch (e.Key.KeyPressedName) {
                case "XF86Back":
                    bpiEvent = BPIEvent.ACTION_KEY_BACK;
                    break;
                case "XF86Exit":
                    bpiEvent = BPIEvent.ACTION_KEY_EXIT;
                    // The config string is parsed as JSON and its "mode" field is compared with
                    // "on". For example, {"mode":"on"} gives ResetOpaqueState(true), while a
                    // missing or empty config, "off" or no mode field gives false. Invalid JSON
                    // makes JObject.Parse throw inside this handler.
                    if (FSConfigAdapter.GetInstance().GetConfigStr(StrKey.EDENVIEW_START_TRIGGER_EVENT, out string conf)
                        && !string.IsNullOrEmpty(conf)
                        && (JObject.Parse(conf)["mode"]?.ToString() == "on")) {
                        gui?.ResetOpaqueState(true);
                    } else {
                        gui?.ResetOpaqueState(false);
                    }
                    break;
                case "XF86Home":
                    bpiEvent = BPIEvent.ACTION_KEY_HOME;
                    break;
                case "XF86Display":
                    bpiEvent = BPIEvent.ACTION_KEY_ASIST_VOICE;
                    break;
                case "XF86Source":
                    bpiEvent = BPIEvent.SOURCE_BUTTON_PRESSED;
                    break;
                default:
                    return;
            }
            InvokeBPIEvent(bpiEvent);
        }

        public void Stop()
        {
            (model as FSEdenModel)?.DisableUiUpdate();
            gui?.Stop();
        }

        /// <summary>
        /// A call from another thread is only logged as an exception. The caller is not stopped and
        /// the operation still runs.
        /// </summary>
        private void CheckMainThread()
        {
            int current = Thread.CurrentThread.ManagedThreadId;
            if (mainThreadID != current) {
                FSLogger.Exception(new Exception($"ImplNUI has been called by ThreadID[{current}]  (Main:[{mainThreadID}])"));
            }
        }
        public void Pause()
        {
            CheckMainThread();

            // Pause only starts the hide on the app. It does not change the GUI.
            nuiApp.StartHide();
        }

        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            CheckMainThread();
            nuiApp.SetWindowVisible(visible, keepVisible);
        }

        public object AddItem(object parent, Entity entity)
        {
            CheckMainThread();

            // A parent that is not a Tile reaches the model as null and is logged as "null".
            FSLogger.Debug("ImplNUI.AddItem entity=" + entity?.ID + " to parent=" + ((parent as Tile)?.ID ?? "null"));
            return model.AddItem(parent as Tile, entity);
        }

        public object InsertItem(object parent, object previous, Entity entity)
        {
            CheckMainThread();

            FSLogger.Debug("ImplNUI.InsertItem entity=" + entity?.ID + " to parent=" + ((parent as Tile)?.ID ?? "null"));
            return model.InsertItem(parent as Tile, previous as Tile, entity);
        }

        public bool UpdateItem(object curr, Entity entity)
        {
            CheckMainThread();

            FSLogger.Debug("ImplNUI.UpdateItem curr=" + (curr as Tile)?.ID + " entity=" + entity?.ID);
            return model.UpdateItem(curr as Tile, entity);
        }

        public bool RemoveItem(object curr)
        {
            CheckMainThread();

            FSLogger.Debug("ImplNUI.RemoveItem ID=" + (curr as Tile)?.ID);
            return model.RemoveItem(curr as Tile);
        }

        public bool MoveItem(object parent, object previous, object curr)
        {
            CheckMainThread();

            FSLogger.Debug("ImplNUI.MoveItem curr=" + (curr as Tile)?.ID);
            return model.MoveItem(parent as Tile, previous as Tile, curr as Tile);
        }

        /// <summary>
        /// The thread check comes before the bulk-operation check. A move requested while a bulk
        /// operation is active throws, and any other call returns true even when gui is null.
        /// </summary>
        public bool RequestMove(object obj, bool timeout = false)
        {
            FSLogger.Debug($"ImplNUI.RequestMove obj={(obj as Tile)?.ID} Timeout:{timeout}");

            CheckMainThread();

            if (BulkOperationTracker.IsActive()) {
                throw new Exception("Don't support RequestMove during bulk operation");
            }
            gui?.RequestMove(obj as Tile, timeout);

            return true;
        }

        public bool SetFocus(object curr)
        {
            FSLogger.Debug("ImplNUI.SetFocus ID=" + (curr as Tile)?.ID + " " + (gui == null ? "null" : "not null"));
            CheckMainThread();
            // Returns true whether or not a GUI exists to take the focus.
            gui?.SetFocus(curr as Tile);

            return true;
        }

        public bool IsOnScreen(object curr)
        {
            // Skips the thread check. Returns false before Create, or for an object that is not a
            // Tile.
            return gui?.IsOnScreen(curr as Tile) ?? false;
        }

        public bool IsVisible(object curr)
        {
            return (curr as Tile)?.IsVisible() ?? false;
        }

        public bool ShowMenu()
        {
            CheckMainThread();
            return gui?.ShowFocusedItemMenu() ?? false;
        }

        public Entity FocusedEntity()
        {
            CheckMainThread();
            var tile = gui?.FocusedTile();
            FSLogger.Debug("ImplNUI.FocusedEntity " + (tile?.ID ?? "NULL"));

            // The focused tile is mapped back to its Entity by the model. The result is null when
            // there is no GUI or no focused tile.
            return tile != null ? model.MapEntity(tile) : null;
        }

        public void SetGetURLHandler(GetPathHandler handler)
        {
            FSLogger.Debug("ImplNUI.SetGetURLHandler");
            CheckMainThread();
            (model as FSEdenModel)?.SetGetURLHandler(handler);
        }

        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            FSLogger.Debug("ImplNUI.SetCheckShowStatusHandler");
            CheckMainThread();
            nuiApp?.SetCheckShowStatusHandler(handler);
        }

        public void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
            FSLogger.Debug("");
            (model as FSEdenModel)?.SetUseDoneHandler(handler);
        }

        public void SetResourceRootDir(string dir)
        {
            CheckMainThread();
            // This is a static assignment, so it affects everything that reads GUIDef.RES_PREFIX
            // afterwards.
            GUIDef.RES_PREFIX = dir;
        }

        public static ImplNUI Alloc()
        {
            FSLogger.Debug("ImplNUI.Alloc");
            // The resource load only starts here and is not awaited, so the new instance can exist
            // before those assemblies are loaded.
            LoadResources();
            return new ImplNUI();
        }

        public void NotifyDownloadDone(string url)
        {
            FSLogger.Debug("ImplNUI.NotifyDownloadDone " + url);
            CheckMainThread();
            // Forwards the completed URL to the model.
            model.NotifyDownloadDone(url);
        }

        public void RegisterApp(BPIMain app)
        {
            nuiApp.RegisterApp(app);
        }

        public void RunApplication(string[] args)
        {
            // Blocks until wm_ready is seen, then hands control to the NUI run loop.
            WaitForWmReady();
            FSLogger.CheckTime("wm_ready");
            nuiApp.Run(args);
        }

        public void ShowMessageBox(MessageBox msgBox)
        {
            FSLogger.Debug("ImplNUI.ShowMessageBox");
            CheckMainThread();
            gui?.ShowMessageBox(msgBox);
        }

        /// <summary>
        /// Unpacks userdata as the ViewController and the first element of param as the ToastPopup.
        /// Because gui is captured when Send is called, a send made before Create carries null, and
        /// the g?. call skips it.
        /// </summary>
        private static void CbShowToastPopup(FSEventManager.Object obj)
        {
            ViewController g = (ViewController)obj.userdata;
            ToastPopup t = (ToastPopup)((object[])obj.param)[0];
            g?.ShowToastPopup(t);
        }
        public void ShowToastPopup(ToastPopup toastPopup)
        {
            FSLogger.Debug("ImplNUI.ShowToastPopup");
            CheckMainThread();
            // The popup is queued through FSEventManager with HIGH priority instead of being shown
            // directly on the GUI.
            FSEventManager.Send(CbShowToastPopup, new FSEventManager.Object(gui, new object[] { toastPopup }),
                FSEventManager.Priority.HIGH);
        }

        private static void CbShowToastDebugPopup(FSEventManager.Object obj)
        {
            ViewController g = (ViewController)obj.userdata;
            ToastPopup t = (ToastPopup)((object[])obj.param)[0];
            g?.ShowToastDebugPopup(t);
        }
        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            FSLogger.Debug("ImplNUI.ShowToastDebugPopup");
            CheckMainThread();
            // Debug toasts appear only in develop mode. Otherwise the message is only written to
            // the error log.
            if (FSSystemProperty.IsDevelopMode) {
                FSEventManager.Send(CbShowToastDebugPopup, new FSEventManager.Object(gui, new object[] { toastPopup }),
                FSEventManager.Priority.HIGH);
            } else {
                FSLogger.Debug("It is not develope mode. Do not show error pop up");
                FSLogger.Error("Error msg: " + toastPopup.Message());
            }
        }

        public RemoteType RemoteType()
        {
            return RemoteUtil.LastInputRemoteType;
        }

        public LibraryBase GetLibrary()
        {
            // The lazy creation takes no lock.
            if (library == null) {
                library = new LibraryImpl();
            }
            return library;
        }

        public DirectoryInfo DirInfo()
        {
            return nuiApp.DirectoryInfo;
        }

        public ApplicationInfo AppInfo()
        {
            return nuiApp.ApplicationInfo;
        }

        public bool IsMenuVisible()
        {
            return gui?.IsMenuVisible() ?? false;
        }

        public bool IsMessageBoxVisible()
        {
            return gui?.IsMessageBoxVisible() ?? false;
        }

        public bool IsMovingMode()
        {
            return gui?.IsMovingMode() ?? false;
        }

        /// <summary>
        /// The same factory instance was given to the GUI in Start, so registrations made before or
        /// after Start reach it.
        /// </summary>
        public bool RegisterViewFactory(object viewFactory)
        {
            FSLogger.Debug($"ImplNUI.RegisterViewType viewFactory = {viewFactory}");
            CheckMainThread();
            return tileViewFactory.RegisterViewFactory(viewFactory);
        }

        public bool UnregisterViewFactory(object viewFactory)
        {
            FSLogger.Debug($"ImplNUI.UnregisterViewType viewFactory = {viewFactory}");
            CheckMainThread();
            return tileViewFactory.UnregisterViewFactory(viewFactory);
        }

        public IDisposable NewBulkOperation()
        {
            CheckMainThread();
            // The tracker is given this instance. While BulkOperationTracker.IsActive reports
            // true, RequestMove throws.
            return new BulkOperationTracker(this);
        }

        internal void SetUiUpdateEnabled(bool enabled)
        {
            FSLogger.Debug($"ImplNUI.SetUiUpdateEnabled {enabled}");
            // The ViewController comes from the singleton registry rather than the gui field, and
            // returns null before Create. The model is switched before the view in both
            // directions.
            if (enabled) {
                (model as FSEdenModel)?.EnableUiUpdate();
                Singleton.Resolve<ViewController>()?.EnableUiUpdate();
            } else {
                (model as FSEdenModel)?.DisableUiUpdate();
                Singleton.Resolve<ViewController>()?.DisableUiUpdate();
            }
            FSLogger.Debug($"ImplNUI.SetUiUpdateEnabled done {enabled}");
        }

        private static void LoadResources()
        {
            // Runs on the thread pool. Any exception is only logged, and if the first assembly
            // fails to load, the second is not attempted.
            Task.Run(() =>
            {
                try {
                    FSLogger.Debug("LoadResources");
                    string loadPath = Globals.SHARED_LIB_PATH;
                    FSLogger.Debug("Load dll path : " + loadPath + " / " + Globals.RESOURCE_LOGIC_DLL);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(loadPath + Globals.RESOURCE_LOGIC_DLL);

                    FSLogger.Debug("Load dll path : " + loadPath + " / " + Globals.TEXT_RESOURCE_DLL);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(loadPath + Globals.TEXT_RESOURCE_DLL);
                    FSLogger.Debug("resource load done");
                } catch (Exception e) {
                    FSLogger.Error("Exception: " + e.Message);
                }
            });
        }

        public void Show(VisibleType type)
        {
            FSLogger.Debug($"Show VisibleType {type}");
            // RASTER only raises the window. ANIMATION shows the root view and starts the show
            // animation. RASTER_ANIMATION raises the window and shows the root view without
            // StartShow. Both animated cases clear keepHideState, and any other value throws.
            switch (type) {
                case VisibleType.RASTER:
                    Window.Instance.Raise();
                    break;
                case VisibleType.ANIMATION:
                    gui?.ShowRootView();
                    nuiApp.StartShow();
                    nuiApp.keepHideState = false;
                    break;
                case VisibleType.RASTER_ANIMATION:
                    Window.Instance.Raise();
                    gui?.ShowRootView();
                    nuiApp.keepHideState = false;
                    break;
                default:
                    throw new Exception("Unknown VisibleType : " + type.ToString());
            }
        }

        public void Hide(VisibleType type)
        {
            FSLogger.Debug($"Hide VisibleType {type}");
            // RASTER only lowers the window. Both animated cases also hide the root view, set
            // keepHideState, and close the message box and both toast popup views, so none of
            // these stay on screen after the hide.
            switch (type) {
                case VisibleType.RASTER:
                    Window.Instance.Lower();
                    break;
                case VisibleType.ANIMATION:
                    nuiApp.StartHide();
                    gui?.HideRootView();
                    nuiApp.keepHideState = true;

                    MessageBoxView.Instance.Hide();
                    ToastImagePopupView.Instance.Hide();
                    ToastInputTextPopupView.Instance.Hide();
                    break;
                case VisibleType.RASTER_ANIMATION:
                    Window.Instance.Lower();
                    gui?.HideRootView();
                    nuiApp.keepHideState = true;

                    MessageBoxView.Instance.Hide();
                    ToastImagePopupView.Instance.Hide();
                    ToastInputTextPopupView.Instance.Hide();

                    break;
                default:
                    throw new Exception("Unknown VisibleType : " + type.ToString());
            }
        }
        public int WindowID()
        {
            return nuiApp.WindowID();
        }

        public void RegisterWidget(ExternalWidget widget)
        {
            FSLogger.Debug("");
            gui?.RegisterWidget(widget);
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            FSLogger.Debug("");
            gui?.UnregisterWidget(widget);
        }

        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.SHOW_TRANSIENT, bool keepVisible = false)
        {
            // Auto-hide stays off only when showing with keepVisible. For example, (true,
            // keepVisible true) gives false, while (false, keepVisible true) and (true,
            // keepVisible false) give true.
            var autoHide = !(visible && keepVisible);
            nuiApp.SetAutoHide(autoHide);
            gui?.ChangeVisible(visible, ani, type);
        }
    }
}
