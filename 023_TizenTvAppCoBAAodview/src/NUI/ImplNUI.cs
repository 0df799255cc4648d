/*
 * Connects the BPI interface to a NUI application that shows an AOD view. The constructor records
 * the constructing thread's id, makes sure a synchronization context exists, creates the NUIApp
 * and registers an FSEdenModel as the shared FSModelBase. Create then registers a ViewController
 * over that model, and Start forwards NUIApp's BPI events to weakly held listeners and hooks
 * window key presses. The item, focus and handler methods check the calling thread and hand their
 * work to the model or the ViewController, casting the opaque objects to Tile. Alloc starts
 * loading resource assemblies in the background before construction, and RunApplication blocks
 * until the window manager is ready before running the app.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.TV.System.Framework.Lwipc;
using Tizen.TV.System.DisplayRotator;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    public class ImplNUI : BPIBase
    {
        /// <summary>
        /// Static, so every instance shares one rotator; its Orientation is read again on each key
        /// press rather than cached.
        /// </summary>
        static DisplayRotator displayRotator = new DisplayRotator();

        /// <summary>
        /// The listener is held only by a weak reference, so registering does not keep it alive.
        /// The same listener registered twice gets two entries and is invoked twice per event.
        /// </summary>
        public void RegisterEvent(OnBPIListener listener)
        {
            lock (listEvent)
            {
                listEvent.Add(new WeakReference<OnBPIListener>(listener));
            }
        }

        /// <summary>
        /// Removes every entry for which Get returns this listener, and in the same pass drops
        /// entries that return null, which is the only place such entries are pruned.
        /// </summary>
        public void UnregisterEvent(OnBPIListener listener)
        {
            lock (listEvent)
            {
                listEvent.RemoveAll((item) => item.Get() == listener || item.Get() == null);
            }
        }
        /// <summary>
        /// The context that is current on the constructing thread, installed by the constructor if
        /// none existed.
        /// </summary>
        private readonly SynchronizationContext uiSynchronizationContext;
        private ViewController gui = null;
        private NUIApp nuiApp;
        private FSModelBase model = null;

        /// <summary>
        /// Managed id of the constructing thread; CheckMainThread compares each caller's id against
        /// it.
        /// </summary>
        private int mainThreadID = 0;
        /// <summary>
        /// Itself the lock object for every read and write of the list.
        /// </summary>
        private List<WeakReference<OnBPIListener>> listEvent = new List<WeakReference<OnBPIListener>>();
        /// <summary>
        /// Written only by SetWindowVisible; ShowToastPopup returns early while it is false.
        /// </summary>
        private bool windowVisible = false;

        /// <summary>
        /// Created lazily on the first GetLibrary call.
        /// </summary>
        private LibraryImpl library = null;

        public ImplNUI()
        {
            using (new CheckTime("CT:ImplNUI()"))
            {
                mainThreadID = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
                FSLogger.Debug($"MainThread ID: {mainThreadID}");

                // Initialize installs a Tizen context on this thread, so Current is not null when
                // it is read on the next line.
                if (SynchronizationContext.Current == null)
                {
                    TizenSynchronizationContext.Initialize();
                }
                uiSynchronizationContext = SynchronizationContext.Current;
                nuiApp = new NUIApp();

                // The model field holds whatever the Singleton returns for FSModelBase, and Create
                // later builds the ViewController from that same instance.
                Singleton.Register<FSModelBase>(new FSEdenModel());
                model = Singleton.Resolve<FSModelBase>();
            }
        }

        public int MainThreadID()
        {
            return mainThreadID;
        }

        /// <summary>
        /// If the marker file already exists, the window manager is ready and the blocking wait is
        /// skipped.
        /// </summary>
        private void WaitForWmReady()
        {
            if (NUIApp.FileExist("/run/.wm_ready"))
                return;

            WaitForWmReadyInternal();
        }

        /// <summary>
        /// Each WaitEvent call passes 10000 as its timeout. Any nonzero result is logged and the
        /// call is retried, so this returns only once WaitEvent returns 0, with no overall limit.
        /// </summary>
        private void WaitForWmReadyInternal()
        {
            int result = 0;
            while ( (result = Lwipc.WaitEvent("/run/.wm_ready", 10000)) != 0)
            {
                FSLogger.Debug("Waiting for wm_ready...");
            }
        }

        /// <summary>
        /// Until this runs gui is null, so the members that use gui with ?. do nothing, while
        /// Destroy and Start call it directly and need Create to have run first.
        /// </summary>
        public void Create()
        {
            FSLogger.Debug("ImplNUI.Create");
            Singleton.Register(new ViewController(model));
            gui = Singleton.Resolve<ViewController>();
        }

        public void Destroy()
        {
            FSLogger.Debug("ImplNUI.Destroy");
            using (new CheckTime($"CT:ImplNUI Destroy"))
            {
                gui.Stop();
            }
        }

        /// <summary>
        /// Copies the live listeners while holding the lock and invokes them after releasing it.
        /// This way a listener that registers or unregisters during its callback does not change
        /// the list while it is being enumerated.
        /// </summary>
        private void InvokeBPIEvent(BPIEvent e)
        {
            using (new CheckDeadlock($"InvokeBPIEvent:{e}"))
            {
                    List<OnBPIListener> list = new List<OnBPIListener>();
                    lock (listEvent)
                    {
                        foreach (var weak in listEvent)
                        {
                            // A collected target yields null and is skipped here, but its entry
                            // stays in listEvent.
                            weak.TryGetTarget(out OnBPIListener bPIListener);
                            if (bPIListener != null)
                            {
                                list.Add(bPIListener);
                            }

                        }
                    }
                    foreach (var l in list)
                    {

                        FSLogger.Error($" :{l.GetType().Name}");

                        l.OnBPIEvent(e);
                    }
            }
        }

        /// <summary>
        /// The model's UI updates are enabled before gui.Start, and the key handler is attached
        /// last, after the view has started.
        /// </summary>
        public void Start()
        {

            FSLogger.CheckTime("GUI Start - START");

            nuiApp.BpiEvent += InvokeBPIEvent;

            (model as FSEdenModel)?.EnableUiUpdate();

            FSLogger.CheckTime("GUI Start - 1");

            gui.Start();

            FSLogger.CheckTime("GUI Start - 2");

            Window.Instance.KeyEvent += CbWindowKeyPress;

            FSLogger.CheckTime("GUI Start - END");
        }

        /// <summary>
        /// Acts only on key-down events while the display is portrait, the AOD view is shown and it
        /// is not dimmed. Because ?. is compared with true and false, a missing ViewController
        /// counts as not shown and the press is ignored.
        /// </summary>
        private void CbWindowKeyPress(object source, Tizen.NUI.Window.KeyEventArgs e)
        {
            FSLogger.Debug($"e.Key.State: {e.Key.State}");
            if (e.Key.State != Key.StateType.Down) return;
            FSLogger.Debug($"KeyEvent: {e.Key.KeyPressedName}, Orientation: {displayRotator.Orientation}");
            // Key handling stops unless the display is in portrait (orientation 0). A rotated screen never
            // shows the notice.
            if (displayRotator.Orientation != DisplayRotatorOrientation.Portrait) return;

            FSLogger.Debug($"WindowFocused: {Singleton.Resolve<ViewController>()?.IsWindowFocused()}");
            FSLogger.Debug($"Aod Shown: {Singleton.Resolve<ViewController>()?.IsShown()}");
            FSLogger.Debug($"DimState: {Singleton.Resolve<ViewController>()?.IsDimState()}");
            if (Singleton.Resolve<ViewController>()?.IsShown()== true && Singleton.Resolve<ViewController>()?.IsDimState() == false)
            {
                FSLogger.Debug($"WindowFocused");

                // Only the keys listed below raise the not-supported toast; any other key falls
                // through the switch and does nothing.
                switch (e.Key.KeyPressedName)
                {
                    case "XF86ChannelList":
                    case "XF86ChannelGuide":
                    case "XF86More":
                    case "XF86Color":
                    case "XF86RaiseChannel":
                    case "XF86LowerChannel":
                    case "XF86PlayBack":
                    case "XF86SysMenu":
                    case "XF86PictureMode":
                        ShowSysPopupToast(ResourceAod.Text(ResourceAod.TextType.ModeNotSupported));
                        break;
                }
            }
        }

        /// <summary>
        /// Asks the alert-syspopup app to show message as a toast. If ExtraData is null, the
        /// request is sent without type and text. Launch failures are logged and never passed on to
        /// the caller.
        /// </summary>
        private void ShowSysPopupToast(string message)
        {
            try
            {
                var params1 = new AppControl()
                {
                    ApplicationId = "org.tizen.alert-syspopup",
                    Operation = "http://tizen.org/appcontrol/operation/default",
                };
                params1.ExtraData?.Add("type", "toast");
                params1.ExtraData?.Add("text", message);
                AppControl.SendLaunchRequest(params1);
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException ee)
            {
                FSLogger.Info($"Launch rejected will be launched by AppControl!: {ee.Message}");
            }
            catch (Tizen.Applications.Exceptions.PermissionDeniedException e)
            {
                FSLogger.Info($"AppControl permission denied: {e.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Disables the model's UI updates before stopping the view. When Create has not run, the
        /// view part is skipped.
        /// </summary>
        public void Stop()
        {
            (model as FSEdenModel)?.DisableUiUpdate();
            gui?.Stop();
        }

        /// <summary>
        /// A call from another thread is only logged as an exception, nothing is thrown, and the
        /// caller carries on.
        /// </summary>
        private void CheckMainThread()
        {
            int Id = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
            if (mainThreadID != Id)
            {
                FSLogger.Exception(new Exception($"ImplNUI has been called by ThreadID[{Id}]  (Main:[{mainThreadID}])"));
            }
        }

        public void Pause()
        {
            CheckMainThread();
            nuiApp.StartHide();
        }

        /// <summary>
        /// The value is stored before NUIApp applies it, so ShowToastPopup sees the latest request.
        /// </summary>
        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            CheckMainThread();
            windowVisible = visible;
            nuiApp.SetWindowVisible(visible, keepVisible);
        }

        /// <summary>
        /// parent is cast with as, so a non-Tile parent reaches the model as null. The return value
        /// is whatever the model returns for the new item.
        /// </summary>
        public object AddItem(object parent, Entity entity)
        {
            CheckMainThread();
            FSLogger.Debug($"ImplNUI.AddItem entity={entity?.ID} to parent={(parent as Tile)?.ID ?? "null"}");
            return model.AddItem(parent as Tile, entity);
        }

        public object InsertItem(object parent, object previous, Entity entity)
        {
            CheckMainThread();
            FSLogger.Debug($"ImplNUI.InsertItem entity={entity?.ID} to parent={(parent as Tile)?.ID ?? "null"}");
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

        /// <summary>
        /// Any exception from the model is logged and turned into a false return.
        /// </summary>
        public bool MoveItem(object parent, object previous, object curr)
        {
            CheckMainThread();
            FSLogger.Debug("ImplNUI.MoveItem curr=" + (curr as Tile)?.ID);
            try
            {
                return model.MoveItem(parent as Tile, previous as Tile, curr as Tile);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Only logs; it reports success for any object and timeout value.
        /// </summary>
        public bool RequestMove(object obj, bool timeout = false)
        {
            FSLogger.Debug($"ImplNUI.RequestMove obj={(obj as Tile)?.ID} Timeout:{timeout}");
            return true;
        }

        /// <summary>
        /// Returns true even when gui is null and no focus was set.
        /// </summary>
        public bool SetFocus(object curr)
        {
            FSLogger.Debug("ImplNUI.SetFocus ID=" + (curr as Tile)?.ID + " " + (gui == null ? "null" : "not null"));
            CheckMainThread();
            gui?.SetFocus(curr as Tile);

            return true;
        }

        /// <summary>
        /// False when gui is missing, or when curr is not a Tile and the ViewController reports
        /// false for null.
        /// </summary>
        public bool IsOnScreen(object curr)
        {
            return gui?.IsOnScreen(curr as Tile) ?? false;
        }

        public bool IsVisible(object curr)
        {
            return (curr as Tile)?.IsVisible() ?? false;
        }

        public bool ShowMenu()
        {
            return false;
        }

        /// <summary>
        /// Maps the focused tile back to its entity through the model; null when there is no gui or
        /// nothing has focus.
        /// </summary>
        public Entity FocusedEntity()
        {
            CheckMainThread();
            Tile tile = gui?.FocusedTile();
            FSLogger.Debug("ImplNUI.FocusedEntity " + (tile?.ID ?? "NULL"));
            return (tile != null) ? model.MapEntity(tile) : null;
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

        /// <summary>
        /// Only logs and checks the thread; dir is not stored.
        /// </summary>
        public void SetResourceRootDir(string dir)
        {
            FSLogger.Debug("ImplNUI.SetResourceRootDir: " + dir);
            CheckMainThread();
        }

        /// <summary>
        /// LoadResources starts a task that is not awaited, so the assemblies load in parallel with
        /// the constructor and can still be loading after Alloc returns.
        /// </summary>
        public static ImplNUI Alloc()
        {
            FSLogger.Debug("ImplNUI.Alloc");
            LoadResources();
            return new ImplNUI();
        }

        public void NotifyDownloadDone(string url)
        {
            FSLogger.Debug("ImplNUI.NotifyDownloadDone " + url);
            CheckMainThread();
            model.NotifyDownloadDone(url);
        }

        public void RegisterApp(BPIMain app)
        {
            nuiApp.RegisterApp(app);
        }

        /// <summary>
        /// Blocks in WaitForWmReady until the window manager is ready; only then is the NUI app
        /// run.
        /// </summary>
        public void RunApplication(string[] args)
        {
            WaitForWmReady();
            FSLogger.CheckTime("wm_ready");
            nuiApp.Run(args);
        }

        public void ShowMessageBox(MessageBox msgBox)
        {
            FSLogger.Debug("ImplNUI.ShowMessageBox");
        }

        /// <summary>
        /// Expects userdata to be a ViewController and param to be an object array whose first item
        /// is a ToastPopup; any other layout throws on the casts.
        /// </summary>
        private static void CbShowToastPopup(FSEventManager.Object obj)
        {
            ViewController gui = (ViewController)obj.userdata;
            var toastPopup = (ToastPopup)((object[])obj.param)[0];
            gui?.ShowToastPopup(toastPopup);
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            FSLogger.Debug($"ImplNUI.ShowToastPopup windowVisible: {windowVisible}, DevelopMode: {FSSystemProperty.IsDevelopMode}");
            if (!windowVisible)
                return;
            if (!FSSystemProperty.IsDevelopMode)
                return;
        }

        private static void CbShowToastDebugPopup(FSEventManager.Object obj)
        {
            ViewController gui = (ViewController)obj.userdata;
            var toastPopup = (ToastPopup)((object[])obj.param)[0];
            gui?.ShowToastDebugPopup(toastPopup);
        }

        /// <summary>
        /// In develop mode the popup is queued through FSEventManager, with gui as userdata and the
        /// popup wrapped in a one-item array to match the layout CbShowToastDebugPopup unpacks. gui
        /// is captured at send time, so before Create it is null and the callback shows nothing.
        /// Outside develop mode the message is only logged.
        /// </summary>
        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            FSLogger.Debug("ImplNUI.ShowToastDebugPopup");
            if (FSSystemProperty.IsDevelopMode)
            {
                FSEventManager.Send(CbShowToastDebugPopup, new FSEventManager.Object(gui, new object[] { toastPopup }), FSEventManager.Priority.Normal);
            }
            else
            {
                FSLogger.Debug("It is not develope mode. Do not show error pop up");
                FSLogger.Error($"Error msg: {toastPopup.Message()}");
            }
        }

        /// <summary>
        /// Reports the type of whichever remote RemoteUtil last recorded input from.
        /// </summary>
        public RemoteType RemoteType()
        {
            return RemoteUtil.LastInputRemoteType;
        }

        /// <summary>
        /// Created on the first call and reused afterwards; there is no lock, so the first calls
        /// must not race.
        /// </summary>
        public LibraryBase GetLibrary()
        {
            if (library == null)
            {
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
            return false;
        }

        public bool IsMessageBoxVisible()
        {
            return false;
        }

        public bool IsMovingMode()
        {
            return false;
        }

        public bool RegisterViewFactory(object viewFactory)
        {
            FSLogger.Debug("ImplNUI.RegisterViewType  is not supported at Aodview");
            return false;
        }

        public bool UnregisterViewFactory(object viewFactory)
        {
            FSLogger.Debug("ImplNUI.UnregisterViewType  is not supported at Aodview");
            return false;
        }

        public IDisposable NewBulkOperation()
        {
            FSLogger.Debug("ImplNUI.NewBulkOperation  is not supported at Aodview");
            return null;
        }

        /// <summary>
        /// Switches both the model and the ViewController. The controller is resolved from the
        /// Singleton on each call instead of read from gui.
        /// </summary>
        internal void SetUiUpdateEnabled(bool enabled)
        {
            FSLogger.Debug($"ImplNUI.SetUiUpdateEnabled {enabled}");

            if(enabled)
            {
                (model as FSEdenModel)?.EnableUiUpdate();
                Singleton.Resolve<ViewController>()?.EnableUiUpdate();
            }
            else
            {
                (model as FSEdenModel)?.DisableUiUpdate();
                Singleton.Resolve<ViewController>()?.DisableUiUpdate();
            }
            FSLogger.Debug($"ImplNUI.SetUiUpdateEnabled done {enabled}");
        }

        /// <summary>
        /// Fire-and-forget: the path and file name are joined by plain concatenation, so
        /// SHARED_LIB_PATH must end with a separator. A failure logs only the exception message and
        /// does not reach Alloc.
        /// </summary>
        private static void LoadResources()
        {
            global::System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    FSLogger.Debug("LoadResources");
                    string path = Globals.SHARED_LIB_PATH;
                    // DLL Preload
                    FSLogger.Debug("Load dll path : " + path + " / " + Globals.RESOURCE_LOGIC_DLL);
                    global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);
                    FSLogger.Debug("Load dll path : " + path + " / " + Globals.TEXT_RESOURCE_DLL);
                    global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);
                    FSLogger.Debug("resource load done");
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception: " + e.Message);
                }
            });
        }

        /// <summary>
        /// Window only raises the native window. Gui also shows the root view and clears NUIApp's
        /// keepHideState. An unknown type throws inside the try and is only logged, so the caller
        /// never sees it.
        /// </summary>
        public void Show(VisibleType type)
        {
            FSLogger.Debug($"Show VisibleType {type}");
            try
            {
                switch (type)
                {
                    case VisibleType.Window:
                        Window.Instance.Raise();
                        break;
                    case VisibleType.Gui:
                        Window.Instance.Raise();
                        gui?.ShowRootView();
                        nuiApp.keepHideState = false;
                        break;
                    default:
                        throw new Exception("Unknown VisibleType : " + type.ToString());
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Mirrors Show: Gui lowers the window, hides the root view and sets keepHideState. An
        /// unknown type is logged, not thrown.
        /// </summary>
        public void Hide(VisibleType type)
        {
            FSLogger.Debug($"Hide VisibleType {type}");
            try
            {
                switch (type)
                {
                    case VisibleType.Window:
                        Window.Instance.Lower();
                        break;
                    case VisibleType.Gui:
                        Window.Instance.Lower();
                        gui?.HideRootView();
                        nuiApp.keepHideState = true;
                        break;
                    default:
                        throw new Exception("Unknown VisibleType : " + type.ToString());
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The id comes from NUIApp, not from Window.Instance.
        /// </summary>
        public int WindowID()
        {
            return nuiApp.WindowID();
        }
        public void RegisterWidget(ExternalWidget widget)
        {
            FSLogger.Debug("ImplNUI.RegisterWidget is not supported at Aodview");
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            FSLogger.Debug("ImplNUI.UnregisterWidget is not supported at Aodview");
        }

        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.Fadein, bool keepVisible = false)
        {
        }
        public void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
        }
    }
}
