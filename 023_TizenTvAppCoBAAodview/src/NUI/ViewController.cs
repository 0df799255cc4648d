/*
 * Builds and drives the app's NUI screen: a centred root view holding two transparent full-window
 * layers, with an accelerator view in one and a launcher view in the other, and routes lifecycle,
 * focus, key-grab and system-setting events to those two views. Start creates the layers and
 * views, and the later calls (resume, show, hide, stop) use them. The flags shown, isColdBoot,
 * isColdBooting, windowFocused and isDimState are shared across these calls and steer them. A
 * focus request made before the screen is shown is parked in delayedFocus and applied once it is.
 * The class also reacts to high-contrast vconf changes, menu-language changes and a dim-state
 * service command.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Diagnostics;

using Tizen;
using Tizen.TV.System;
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using ToastPopup = Tizen.TV.Service.CoBA.BPI.ToastPopup;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Aodview.UIComponent;
using Logger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class ViewController : IConfigStrListener, IHandleService, IViewController
    {

        /// <summary>
        /// Direction passed to the launcher's neighbour lookup and to the accelerator's switch;
        /// LoadAccelerator passes None when no move is involved.
        /// </summary>
        public enum FocusMoveDirection
        {
            Left = 0,
            Right = 1,
            None = 2,
            Up = 3,
            Down = 4
        }

        /// <summary>
        /// Opacity that OnHideAfterAnimation writes to both background layers; at 1.0 it equals the
        /// value OnPreResume restores.
        /// </summary>
        private static float HiddenBackgroundOpacity => 1.0f;

        /// <summary>
        /// Set true by OnAppControlReceived and OnPreResume, and otherwise follows window focus
        /// gain or loss in WindowFocusChanged.
        /// </summary>
        internal bool TtsEnabled { get; private set; } = false;

        /// <summary>
        /// Last id recorded by CheckSameFocusedId; HideNoAnimation resets it to null, so the first
        /// id seen after a hide is never reported as a repeat.
        /// </summary>
        public string PreviousFocusId { get; set; } = null;
        /// <summary>
        /// init view component.
        /// </summary>

        public ViewController(FSModelBase model)
        {
            // Kept for CreateLauncherView and CreateAcceleratorView, which look up view models by
            // name only when the model is an FSEdenModel; any other model type yields a null view
            // model there.
            this.model = model;

            // Register vconf observer
            Vconf.NotifyKeyChanged(Globals.VCONF_ACCESSIBILITY_HIGHCONTRAST, OnVconfAccessibilityHighcontrast, IntPtr.Zero);

            // OnChange receives the MENU_LANGUAGE updates; the finalizer removes this listener
            // again.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MENU_LANGUAGE, this);

            // The returned handle is kept so the finalizer can unregister it; matching commands
            // arrive in OnCommand.
            commandDimState = Singleton<ServiceManager>.GetInstance().RegisterCommand(APP_EVENT_DIMSTATE, APP_EVENT_DIMSTATE_DOXYGEN, this);
        }

        /// <summary>
        /// Undoes the command and config-listener registrations made in the constructor; as a
        /// finalizer it runs only when the garbage collector collects the object.
        /// </summary>
        ~ViewController()
        {
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandDimState);

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MENU_LANGUAGE, this);
        }

        /// <summary>
        /// Returns true only when currentId is non-empty and equals the stored id, leaving the
        /// stored id unchanged; otherwise stores currentId. Example: stored "A", current "A" gives
        /// true; then current "B" gives previousId "A", stores "B" and returns false. A null or
        /// empty currentId never matches and replaces the stored id.
        /// </summary>
        public bool CheckSameFocusedId(string currentId, out string previousId)
        {
            Logger.Debug("previousFocusId: " + PreviousFocusId + ", currentId: " + currentId);

            previousId = PreviousFocusId;

            if (!string.IsNullOrEmpty(currentId) && currentId == PreviousFocusId)
            {
                return true;
            }

            PreviousFocusId = currentId;
            return false;
        }

        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            // The same ToastPopupView singleton is disposed in Stop.
            ToastPopupView.Instance.Show(toastPopup);
        }

        public bool IsColdBoot()
        {
            // True from SetColdBoot(true) until OnHideAfterAnimation clears it, so only the first
            // show after a cold boot takes the cold-boot branches in OnMidResume.
            return isColdBoot;
        }


        /// <summary>
        /// Shows the window and subscribes to its focus changes, then builds the UI in order. The
        /// background layers come first because both views attach to them, and the GUIDef flags are
        /// refreshed before the views are created.
        /// </summary>
        public void Start()
        {
            using (var _ = new CheckTime("Start"))
            {
                Window.Instance.Show();
                Window.Instance.FocusChanged += WindowFocusChanged;

                _.Check();

                _.Check();

                // Must precede CreateAcceleratorView and CreateLauncherView, which add their
                // content to background_accelerator and background_launcher.
                CreateBackground();

                _.Check();

                UpdateGUIDef();

                _.Check();

                CreateAcceleratorView();

                _.Check();

                // The launcher is built after the accelerator and gets this controller, so it can
                // call back into it.
                CreateLauncherView();

                _.Check();

                // Init runs only after CreateViews has filled the launcher layer.
                launcherView.Init();

                _.Check();

                _.Check();

                // Timer in milliseconds, created but not started here; OnShow starts it. The tick
                // clears isColdBooting, which OnMidResume sets on a cold boot, and returning false
                // stops the timer after one tick.
                coldbootTimer = new Tizen.NUI.Timer(500);
                coldbootTimer.Tick += (object sender, Tizen.NUI.Timer.TickEventArgs args) =>
                {
                    isColdBooting = false;
                    return false;
                };
            }
        }

        /// <summary>
        /// window focus changed.
        /// </summary>
        private void WindowFocusChanged(object sender, Window.FocusChangedEventArgs focusChangedEventArgs)
        {
            // Gaining focus moves focus to the launcher, tells the accelerator, enables key
            // delivery and re-grabs the keys. Losing focus clears NUI focus and tells the
            // accelerator; keys stay grabbed until a hide or a dim command releases them.
            Logger.Info(string.Format("FocusGained = {0}, shown = {1}", focusChangedEventArgs.FocusGained, shown));

            TtsEnabled = focusChangedEventArgs.FocusGained;

            if (focusChangedEventArgs.FocusGained)
            {
                FocusToLauncher();
                windowFocused = true;

                acceleratorView?.OnWindowFocused();
                TVWindow.ReceiveKeyEvent(Window.Instance);
                // RegisterKey ungrabs everything before grabbing, so repeated focus gains do not
                // pile up grabs.
                RegisterKey();
            }
            else
            {
                FocusManager.Instance.ClearFocus();
                windowFocused = false;

                acceleratorView?.OnWindowUnfocused();
            }
        }

        #region ICommandListener

        /// <summary>
        /// Only the dim-state command registered in the constructor is handled; any other command
        /// is logged as unknown. For it, values must hold a "dim" entry, because the dictionary
        /// indexer throws when the key is absent.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            Logger.Info("Command : " + command);

            if (string.Compare(command, APP_EVENT_DIMSTATE) == 0)
            {
                Logger.Info(values["dim"] ?? "");

                // "visible" sets the dim flag, notifies the accelerator and releases the key
                // grabs. "invisible" only clears the flag; keys come back on the next window focus
                // gain. Any other value changes nothing.
                if (values["dim"] == "visible")
                {
                    Logger.Info("receive dim visible");
                    isDimState = true;
                    acceleratorView?.OnDimState();

                    //Unregister key when dim value is visible
                    //The key event is xported cube-framework to globalside. 
                    UnRegisterKey();
                }
                else if (values["dim"] == "invisible")
                {
                    Logger.Info("receive dim invisible");
                    isDimState = false;
                }
            }
            else
            {
                Logger.Error("Unknown Command:" + command);
            }
        }

        #endregion

        public bool IsShown()
        {
            return shown;
        }

        public bool IsWindowFocused()
        {
            return windowFocused;
        }

        public bool IsColdBooting()
        {
            // True from a cold-boot OnMidResume until the cold-boot timer fires after OnShow
            // starts it.
            return isColdBooting;
        }

        public bool IsDimState()
        {
            return isDimState;
        }

        /// <summary>
        /// Builds the view tree: a root centred in the window's default layer with the background
        /// image, then two transparent full-window layers. The launcher layer is added after the
        /// accelerator layer, so it sits above it.
        /// </summary>
        private void CreateBackground()
        {
            root = new View();
            root.Size2D = new Size2D(1080, 1920);
            root.Position2D = new Position2D(0, 0);
            root.PivotPoint = Position.PivotPointCenter;
            root.PositionUsesPivotPoint = true;
            // UpdateForHighContrast reassigns this same expression when the high-contrast setting
            // changes.
            root.BackgroundImage = GUIPath.Convert(GUIDef.ROOT_BG_IMAGE);
            root.ParentOrigin = Position.ParentOriginCenter;
            Window.Instance.GetDefaultLayer().Add(root);

            background_accelerator = new View();
            background_accelerator.PositionUsesPivotPoint = true;
            background_accelerator.PivotPoint = PivotPoint.Center;
            background_accelerator.Size2D = new Size2D(GUIDef.WINDOW_WIDTH, GUIDef.WINDOW_HEIGHT);
            background_accelerator.Position2D = new Position2D(0, 0);
            background_accelerator.BackgroundColor = Color.Transparent;
            background_accelerator.Opacity = 1f;
            root.Add(background_accelerator);

            background_launcher = new View();
            background_launcher.PositionUsesPivotPoint = true;
            background_launcher.PivotPoint = PivotPoint.Center;
            background_launcher.Size2D = new Size2D(GUIDef.WINDOW_WIDTH, GUIDef.WINDOW_HEIGHT);
            background_launcher.Position2D = new Position2D(0, 0);
            background_launcher.BackgroundColor = Color.Transparent;
            background_launcher.Opacity = 1f;
            root.Add(background_launcher);
        }

        /// <summary>
        /// Looks up the "Launcher" view model by name, builds the launcher into its layer and
        /// registers the view as an observer so it receives model updates. A missing view model is
        /// reported through Logger.Exception, and execution then continues.
        /// </summary>
        private void CreateLauncherView()
        {
            FSViewModelBase viewModel = (model as FSEdenModel)?.GetViewModel("Launcher");
            if (viewModel == null)
            {
                Logger.Exception(new Exception("LauncherVM is NULL"));
            }

            launcherView = new LauncherView(viewModel as LauncherViewModel, this);
            launcherView.CreateViews(background_launcher);

            viewModel.AddObserver(launcherView);
        }

        /// <summary>
        /// Same steps as CreateLauncherView for the "Accelerator" view model; this view's
        /// constructor does not receive the controller.
        /// </summary>
        private void CreateAcceleratorView()
        {
            FSViewModelBase viewModel = (model as FSEdenModel)?.GetViewModel("Accelerator");
            if (viewModel == null)
            {
                Logger.Exception(new Exception("AcceleratorVM is NULL"));
            }

            acceleratorView = new AcceleratorView(viewModel as AcceleratorViewModel);
            acceleratorView.CreateViews(background_accelerator);

            viewModel.AddObserver(acceleratorView);
        }

        /// <summary>
        /// Disposes and nulls both timers, so a later language change in OnChange builds a fresh
        /// refresh timer. The views are destroyed before their host layers are disposed, and root
        /// is detached from the default layer before being disposed. Relies on Start having created
        /// the views and layers.
        /// </summary>
        public void Stop()
        {
            if (coldbootTimer != null)
            {
                coldbootTimer.Dispose();
                coldbootTimer = null;
            }
            if (refreshTimer != null)
            {
                refreshTimer.Dispose();
                refreshTimer = null;
            }

            launcherView.Destroy();
            acceleratorView.Destroy();
            ToastPopupView.Instance.Dispose();
            Window.Instance.FocusChanged -= WindowFocusChanged;
            Window.Instance.GetDefaultLayer().Remove(root);
            background_accelerator.Dispose();
            background_accelerator = null;
            background_launcher.Dispose();
            background_launcher = null;
            root.Dispose();
            root = null;
        }

        internal void OnAppControlReceived()
        {
            TtsEnabled = true;
        }

        /// <summary>
        /// The null checks let this run before Start has built the layers.
        /// </summary>
        public void OnPreResume()
        {
            if (background_accelerator != null)
            {
                background_accelerator.Opacity = 1f;
            }
            if (background_launcher != null)
            {
                background_launcher.Opacity = 1f;
            }

            launcherView?.OnPreResume();

            TtsEnabled = true;
        }

        /// <summary>
        /// On a cold boot the launcher is shown before any parked focus is applied, and the screen
        /// is marked shown with the accelerator shown at once. On a warm resume focus is applied
        /// first and the launcher shown after, and shown stays false until OnShow finishes the job.
        /// Example: isColdBoot false means CheckDelayedFocus runs, then OnShow on the launcher,
        /// then OnPreShow on the accelerator, with no shown change.
        /// </summary>
        public void OnMidResume()
        {
            if (isColdBoot)
            {
                using (new CheckTime("ViewController.OnPreShow, show launcher at cold boot"))
                {
                    launcherView?.OnShow();
                }
                isColdBooting = true;
            }

            using (new CheckTime("ViewController.OnPreShow, set focus"))
            {
                CheckDelayedFocus();
            }

            if (!isColdBoot)
            {
                using (new CheckTime("ViewController.OnPreShow, show launcher"))
                {
                    launcherView?.OnShow();
                }
            }

            acceleratorView.OnPreShow();

            if (isColdBoot)
            {
                shown = true;
                acceleratorView.OnShow();
            }
        }

        /// <summary>
        /// Completes a warm resume: when not yet shown, it applies parked focus, marks shown and
        /// shows the accelerator. It then starts the cold-boot timer, which exists only between
        /// Start and Stop.
        /// </summary>
        public void OnShow()
        {
            Logger.Debug("ViewController.OnShow");

            if (!shown)
            {
                CheckDelayedFocus();
                shown = true;
                acceleratorView.OnShow();
            }

            coldbootTimer?.Start();

            Logger.Debug("ViewController.OnShow done");
        }

        /// <summary>
        /// Applies and clears the parked tile; does nothing when none is waiting.
        /// </summary>
        private void CheckDelayedFocus()
        {
            if (delayedFocus != null)
            {
                SetFocus(delayedFocus, shown);
                delayedFocus = null;
            }
        }

        public void SetColdBoot(bool coldBoot)
        {
            isColdBoot = coldBoot;
        }

        public void ResumeFocus()
        {
            Logger.Info("call for OnWindowFocused");

            acceleratorView?.OnWindowFocused();
        }

        /// <summary>
        /// Releases the keys, forgets the previous focus id, and runs both hide phases back to back
        /// with no animation between them, then hides the FullViewButton singleton.
        /// </summary>
        public void HideNoAnimation()
        {
            UnRegisterKey();

            Logger.Debug("HideNoAnimation");

            PreviousFocusId = null;
            OnHideBeforeAnimaiton();

            Logger.Debug("HideNoAnimation Step 1");

            OnHideAfterAnimation();

            Logger.Debug("HideNoAnimation Step 2");

            Singleton<FullViewButton>.GetInstance().Hide();

            Logger.Debug("HideNoAnimation End");
        }

        public Tile FocusedTile()
        {
            // Null when the launcher view has not been created yet.
            return launcherView?.GetFocusedTile();
        }

        public List<Tile> GetLauncherTiles()
        {
            return launcherView?.GetLauncherTiles();
        }

        public bool GetGroupPosition(Tile tile, out int currentGroup, out int totalGroup)
        {
            return launcherView.GetGroupPosition(tile, out currentGroup, out totalGroup);
        }

        /// <summary>
        /// Asks the launcher to focus the tile, then reads back which tile actually holds focus.
        /// With no focused tile it logs and returns without touching the accelerator. Otherwise the
        /// accelerator is initialised with both the focused and the requested tile before focus
        /// moves to the launcher.
        /// </summary>
        private void SetFocus(Tile focusTile, bool wasShown)
        {
            launcherView.TrySetFocus(focusTile);

            Tile focusedTile = launcherView.GetFocusedTile();
            if (focusedTile == null)
            {
                Logger.Error("No Launcher Tile Selected");
                return;
            }

            using (new CheckTime("ViewController.SetFocus, init accelerator"))
            {
                acceleratorView.Init(focusedTile, focusTile, true);
            }

            FocusToLauncher();
        }

        /// <summary>
        /// A null tile is only logged. Before the screen is shown the tile is parked in
        /// delayedFocus, where a later request replaces an earlier one; CheckDelayedFocus applies
        /// it from OnMidResume, OnShow or EnableUiUpdate.
        /// </summary>
        public void SetFocus(Tile focusTile)
        {
            Logger.Debug(string.Format("SetFocus shown: {0}", shown));

            if (focusTile == null)
            {
                Logger.Exception(new Exception("focusTile is NULL"));
            }
            else
            {
                if (!shown)
                {
                    delayedFocus = focusTile;
                    return;
                }

                SetFocus(focusTile, true);
            }
        }

        /// <summary>
        /// All neighbour tiles from the map are preloaded first, then the accelerator switches
        /// using the whole map and the move direction.
        /// </summary>
        public void LauncherFocusChange(Tile selected, FocusMoveDirection direction)
        {
            using (new CheckTime("CT:Preload Neighbours"))
            {
                var neighbourTiles = launcherView.GetNeighbourTiles(selected, direction);

                var preloadTiles = new List<Tile>(neighbourTiles.Values);
                acceleratorView.Preload(preloadTiles);
                acceleratorView.Switch(neighbourTiles, direction);
            }
        }

        public void FocusToLauncher()
        {
            Logger.Debug("ViewController.FocusToLauncher");

            launcherView.TrySetFocus();
        }

        public void OnFocusedItemSelected()
        {
            Logger.Debug("OnFocusedItemSelected");

            acceleratorView?.OnFocusedItemSelected();
        }

        /// <summary>
        /// Each flag is updated only when its vconf read returns 0, and any non-zero value turns it
        /// on; a failed read leaves the earlier flag value in place.
        /// </summary>
        private void UpdateGUIDef()
        {
            int highContrast = -1;
            if (Vconf.GetInt(Globals.VCONF_ACCESSIBILITY_HIGHCONTRAST, out highContrast) == 0)
            {
                GUIDef.HIGHCONTRAST_ON = (highContrast != 0);
                Logger.Debug(string.Format("GUIDef.HIGHCONTRAST_ON: {0}", GUIDef.HIGHCONTRAST_ON));
            }

            int enlarge = -1;
            if (Vconf.GetInt(Globals.VCONF_ACCESSIBILITY_FOCUSZOOM, out enlarge) == 0)
            {
                GUIDef.ENLARGE_ON = (enlarge != 0);
                Logger.Debug(string.Format("GUIDef.ENLARGE_ON: {0}", GUIDef.ENLARGE_ON));
            }
        }

        internal bool IsOnScreen(Tile tile)
        {
            // A missing view counts as false, so the result is true only if an existing view
            // reports the tile on screen.
            return (launcherView?.IsOnScreen(tile) ?? false) ||
                   (acceleratorView?.IsOnScreen(tile) ?? false);
        }

        /// <summary>
        /// Acts only while the launcher layer is visible. It clears shown and hides both views; if
        /// the layer is already not visible, shown keeps its value.
        /// </summary>
        private void OnHideBeforeAnimaiton()
        {
            Logger.Debug("OnHideBeforeAnimaiton Start");

            if (background_launcher.Visibility == true)
            {
                shown = false;

                Logger.Debug("OnHideBeforeAnimaiton Step 1");

                launcherView?.OnHide();

                Logger.Debug("OnHideBeforeAnimaiton Step 2");

                acceleratorView?.OnHide();

                Logger.Debug("OnHideBeforeAnimaiton End");
            }
        }

        /// <summary>
        /// Each view's after-animation step runs only when its own layer is visible. NUI focus is
        /// then cleared, and isColdBoot is reset so the next resume takes the warm path in
        /// OnMidResume.
        /// </summary>
        private void OnHideAfterAnimation()
        {
            Logger.Debug("OnHideAfterAnimation Start");

            background_accelerator.Opacity = HiddenBackgroundOpacity;
            background_launcher.Opacity = HiddenBackgroundOpacity;

            if (background_accelerator.Visibility == true)
            {
                Logger.Debug("OnHideAfterAnimation Step 1");

                acceleratorView.OnHideAfterAnimation();
            }

            if (background_launcher.Visibility == true)
            {
                Logger.Debug("OnHideAfterAnimation Step 2");

                launcherView.OnHideAfterAnimation();
            }

            Logger.Debug("OnHideAfterAnimation Step 3");
            FocusManager.Instance.ClearFocus();

            isColdBoot = false;

            Logger.Debug("OnHideAfterAnimation End");
        }

        public void EnableUiUpdate()
        {
            // Parked focus is flushed only once the screen is shown.
            if (shown)
            {
                CheckDelayedFocus();
            }
        }

        public void DisableUiUpdate()
        {
            // code empty.
        }

        public void SetResumeFlag(bool flag)
        {
            resumeFlag = flag;

            // A false flag notifies the accelerator the same way a dim-visible command does.
            if (!resumeFlag)
            {
                acceleratorView?.OnDimState();
            }
        }

        public bool GetResumeFlag()
        {
            return resumeFlag;
        }

        public int GetPageCount()
        {
            // Fixed count that OnChange uses as the minimum tile count for refocusing and, minus
            // one, as the index it focuses in right-to-left layout.
            return 5;
        }

        public void ShowRootView()
        {
            root.Show();
        }

        /// <summary>
        /// Runs the full hide first only while shown, then hides root. ShowRootView only shows root
        /// and does not re-show the views.
        /// </summary>
        public void HideRootView()
        {
            if (shown)
            {
                HideNoAnimation();
            }

            root.Hide();
        }

        public void LoadAccelerator()
        {
            // The second argument is true when the instance returned by Singleton.Resolve reports
            // not shown; it reads that instance, not this object's field.
            acceleratorView.LoadAccelerator(FocusMoveDirection.None, !Singleton.Resolve<ViewController>().IsShown());
        }

        public void SubscribeViewKeyEvent()
        {
            launcherView.SubscribeKeyEvent();
        }

        public void UnSubscribeViewKeyEvent()
        {
            launcherView.UnSubscribeKeyEvent();
        }

        public void AcceleratorNavigation(string keyPressedName)
        {
            Logger.Debug("keyPressedName:" + keyPressedName);

            acceleratorView.AcceleratorNavigation(keyPressedName);
        }

        public void AcceleratorBounceNavigation(string direction)
        {
            Logger.Debug("direction:" + direction);

            acceleratorView.AcceleratorBounceNavigation(direction);
        }

        private void OnVconfAccessibilityHighcontrast(IntPtr node, IntPtr userData)
        {
            // The native node pointer is marshalled into a VconfKeyNode so its int value can be
            // read, then the flag and the affected visuals are refreshed.
            VconfKeyNode pNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            int curValue = Vconf.KeynodeGetInt(ref pNode);
            Logger.Info(string.Format("value:{0}", curValue));

            GUIDef.HIGHCONTRAST_ON = (curValue != 0);
            Logger.Debug(string.Format("GUIDef.HIGHCONTRAST_ON: {0}", GUIDef.HIGHCONTRAST_ON));

            UpdateForHighContrast();
        }

        private void UpdateForHighContrast()
        {
            Logger.Debug("UpdateForHighContrast");

            // Relies on the boolean conversion NUI defines for views; the background image is
            // reassigned only when root converts to true, while the accelerator update below runs
            // regardless.
            if (root)
            {
                root.BackgroundImage = GUIPath.Convert(GUIDef.ROOT_BG_IMAGE);
                Logger.Debug("BackgroundImage updated");
            }

            acceleratorView.UpdateGUIForHighContrast();
        }

        #region IConfigStrListener

        /// <summary>
        /// On a menu-language change a single 10000 ms timer is created once and reused, and each
        /// change starts it. When it fires, it refocuses the first page and has the accelerator
        /// refresh its language strings, then returns false so it does not repeat.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.MENU_LANGUAGE:
                    Logger.Info("[MenuLanguage] current focused is " + FocusedTile().ID);

                    if (refreshTimer == null)
                    {
                        refreshTimer = new Tizen.NUI.Timer(10000);
                        refreshTimer.Tick += (object sender, Tizen.NUI.Timer.TickEventArgs args) =>
                        {
                            Logger.Info("[MenuLanguage] current focused is " + FocusedTile().ID);

                            List<Tile> tilelist = Singleton.Resolve<ViewController>().GetLauncherTiles();
                            if (tilelist != null)
                            {
                                // With at least GetPageCount() tiles, right-to-left layout focuses
                                // the fifth tile and left-to-right the first. Example: 7 tiles in
                                // RTL gives tilelist[4]. With fewer tiles no refocus happens, but
                                // the language update below still runs.
                                if (tilelist.Count >= GetPageCount())
                                {
                                    if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                                    {
                                        SetFocus(tilelist[GetPageCount() - 1], true);
                                    }
                                    else
                                    {
                                        SetFocus(tilelist[0], true);
                                    }
                                }
                            }

                            acceleratorView.UpdateGUIForLanguage();
                            Logger.Info("[MenuLanguage] UpdateGUIForLanguage");

                            return false;
                        };
                    }
                    refreshTimer?.Start();
                    Logger.Debug("[MenuLanguage] refreshTimer start"); ;

                    break;
            }
        }

        #endregion

        /// <summary>
        /// Command name and its description string, both passed to RegisterCommand in the
        /// constructor.
        /// </summary>
        private static readonly string APP_EVENT_DIMSTATE = "app_event_dimstate";
        private static readonly string APP_EVENT_DIMSTATE_DOXYGEN = "key: type, value: data";

        /// <summary>
        /// Clears all top-position grabs, then grabs the navigation, select, back, channel, menu
        /// and playback keys in top-position mode. The whole block runs inside a CheckDeadlock
        /// scope.
        /// </summary>
        private void RegisterKey()
        {
            using (new CheckDeadlock("RegisterKey"))
            {
                TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.TOP_POSITION_GRAB);

                TVWindow.GrabKey(Window.Instance, "Up", TVKeyGrabModes.TOP_POSITION_GRAB);             //KEY_UP         
                TVWindow.GrabKey(Window.Instance, "Down", TVKeyGrabModes.TOP_POSITION_GRAB);           //KEY_DOWN       
                TVWindow.GrabKey(Window.Instance, "Left", TVKeyGrabModes.TOP_POSITION_GRAB);           //KEY_LEFT       
                TVWindow.GrabKey(Window.Instance, "Right", TVKeyGrabModes.TOP_POSITION_GRAB);          //KEY_RIGHT      
                TVWindow.GrabKey(Window.Instance, "Return", TVKeyGrabModes.TOP_POSITION_GRAB);         //KEY_EXEC       
                TVWindow.GrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.TOP_POSITION_GRAB);       //KEY_BACK
                TVWindow.GrabKey(Window.Instance, "XF86ChannelList", TVKeyGrabModes.TOP_POSITION_GRAB);//KEY_CHANNEL_LIST
                TVWindow.GrabKey(Window.Instance, "XF86ChannelGuide", TVKeyGrabModes.TOP_POSITION_GRAB);//KEY_INFO
                TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.TOP_POSITION_GRAB);       //KEY_MORE
                TVWindow.GrabKey(Window.Instance, "XF86Color", TVKeyGrabModes.TOP_POSITION_GRAB);       //KEY_COLOR
                TVWindow.GrabKey(Window.Instance, "XF86RaiseChannel", TVKeyGrabModes.TOP_POSITION_GRAB);//KEY_CH_UP   
                TVWindow.GrabKey(Window.Instance, "XF86LowerChannel", TVKeyGrabModes.TOP_POSITION_GRAB);//KEY_CH_DOWN 
                TVWindow.GrabKey(Window.Instance, "XF86PlayBack", TVKeyGrabModes.TOP_POSITION_GRAB);   //KEY_PLAYBACK
                TVWindow.GrabKey(Window.Instance, "XF86SysMenu", TVKeyGrabModes.TOP_POSITION_GRAB);    //KEY_SETMENU
                TVWindow.GrabKey(Window.Instance, "XF86PictureMode", TVKeyGrabModes.TOP_POSITION_GRAB);//KEY_PICTURE_MODE

                //Power key and Source key should not be grab
                //Power key is managed global.
                //Source key is hardcoded and following by legacy not to respond its key.

                Logger.Info("Grabkey done");
            }
        }

        /// <summary>
        /// Called on hide and on dim-visible; the grabs return when the window next gains focus.
        /// </summary>
        private void UnRegisterKey()
        {
            using (new CheckDeadlock("NUIApp.OnPause: UnRegisterKey"))
            {
                TVWindow.UnGrabAllKey(Window.Instance, TVKeyGrabModes.TOP_POSITION_GRAB);
                Logger.Info("UnGrabkey done");
            }
        }
        private object commandDimState = null;

        private View root = null;

        private View background_accelerator = null;
        private View background_launcher = null;

        private LauncherView launcherView = null;
        private AcceleratorView acceleratorView = null;

        /// <summary>
        /// Set by a cold-boot OnMidResume or by OnShow; cleared in OnHideBeforeAnimaiton. It
        /// decides whether focus requests are applied now or parked.
        /// </summary>
        private bool shown = false;
        private bool windowFocused = false;

        private bool isColdBoot = false;
        private bool isColdBooting = false;

        private bool isDimState = false;
        private FSModelBase model = null;

        private Tizen.NUI.Timer coldbootTimer = null;

        /// <summary>
        /// Tile waiting to be focused until the screen is shown; null when nothing is pending.
        /// </summary>
        private Tile delayedFocus = null;
        private Tizen.NUI.Timer refreshTimer = null;

        /// <summary>
        /// Stored by SetResumeFlag and returned by GetResumeFlag.
        /// </summary>
        private bool resumeFlag = false;
    }
}
