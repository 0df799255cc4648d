/*
 * Builds and drives the home-screen view tree (launcher, accelerator, content browser and popups)
 * and keeps one record of which area holds focus. Start creates a root layout with nested
 * background layouts, builds the three child views inside them and sets up the hide animations and
 * timers; Stop tears everything down in reverse. A show runs OnPreResume, OnMidResume and OnShow
 * in turn, while a hide runs OnHideBeforeAnimaiton, then an animation, a timer or a parallax
 * motion, then OnHideAfterAnimation. Every focus change goes through DoFocusTransition, which
 * stores the new FocusState and passes the old and new state to each view and to this controller.
 * The content browser switches between partial and full modes by animating the root layout's
 * vertical position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Window = Tizen.NUI.Window;
using ToastPopup = Tizen.TV.Service.CoBA.BPI.ToastPopup;
using Utility = Tizen.TV.FLUX.Component.Utility;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Implements IFocusActor so it receives focus transitions alongside the child views, and
    /// IConfigIntListener so high-contrast and enlarge setting changes arrive through OnChange.
    /// </summary>
    internal class ViewController : IFocusActor, IConfigIntListener
    {
        /// <summary>
        /// Direction of a launcher focus move; it is passed to the accelerator's Switch and
        /// LoadAccelerator so they can place the incoming page.
        /// </summary>
        public enum FocusMoveDirection
        {
            Left,
            Right,
            None
        }

        /// <summary>
        /// Reason passed to ParallaxMotionFinished: Appear completes a show, Disappear completes a
        /// hide, and Regacy has no handler here.
        /// </summary>
        public enum ParallaxMotionFinishedArgs
        {
            Regacy = 0,
            Appear,
            Disappear
        }

        /// <summary>
        /// Signature of the popup visibility callbacks; HandlePopupVisibleChange matches it and is
        /// attached to the message box and toast popup views in Start.
        /// </summary>
        public delegate void WidgetVisibleChangeHandler(bool bVisible, bool bAni = true,
            DimType dimType = DimType.DIMMED);

        /// <summary>
        /// Opacity given to the backgrounds once a hide has finished: 0 on lite builds, and 1
        /// otherwise, so on other builds the backgrounds keep full opacity while hidden.
        /// </summary>
        private static float HiddenBackgroundOpacity => GUIDef.TIZEN_LITE_FLAG ? 0.0f : 1.0f;

        /// <summary>
        /// Number of accelerator pages kept loaded around the focused launcher tile: 11 on the wall
        /// form factor and 3 in every other case. It feeds SidePreloadCount and GetPageCount.
        /// </summary>
        private static int AcceleratorPageCount
        {
            get
            {
                if (GUIDef.THE_WALL_FLAG)
                {
                    return 11;
                }
                else if (GUIDef.TIZEN_LITE_FLAG)
                {
                    return 3;
                }
                else
                {
                    return 3;
                }
            }
        }

        /// <summary>
        /// Layer count reported by GetContentLayerCount; both branches give 3.
        /// </summary>
        private static int ContentLayerCount
        {
            get
            {
                if (GUIDef.TIZEN_LITE_FLAG)
                {
                    return 3;
                }
                else
                {
                    return 3;
                }
            }
        }

        /// <summary>
        /// Preload count for each neighbour request, taken from the page count minus the centre
        /// page, halved: (11 - 1) / 2 = 5 on the wall and (3 - 1) / 2 = 1 otherwise. It is computed
        /// once, at construction.
        /// </summary>
        private int SidePreloadCount = (AcceleratorPageCount - 1) / 2;

        /// <summary>
        /// Resting Y of the root layout, which puts the menu and common backgrounds at the bottom
        /// of the window. For instance, if the window height were 1080 units, the common height 400
        /// and the menu height 80, the root would sit at 1080 - 400 - 80 = 600. The taller
        /// COMMON_HEIGHT is subtracted when the content browser is shown, and
        /// COMMON_NOCONTENT_HEIGHT when it is not.
        /// </summary>
        private int RootLayoutUnitPostionY
        {
            get
            {
                return GUIDef.WINDOW_UNIT_HEIGHT - (showContentView ? GUIDef.COMMON_HEIGHT : GUIDef.COMMON_NOCONTENT_HEIGHT) -
                    GUIDef.MENU_BACKGROUND_HEIGHT;
            }
        }

        /// <summary>
        /// Follows window focus (true on gain, false on loss). It is forced to true on app control
        /// and at pre-resume, and held false while OnChange rebuilds the views.
        /// </summary>
        internal bool TtsEnabled { get; private set; }

        /// <summary>
        /// Raised by LauncherAppearFinished when the appear parallax motion ends, before the
        /// afterShow callback runs.
        /// </summary>
        public event Action ShowFinished;
        /// <summary>
        /// Raised with true when focus enters the popup state and with false when it leaves it; see
        /// OnFocusTransition.
        /// </summary>
        internal event Action<bool> PopupVisibilityChanged;

        private RootLayout rootLayout = null;
        private Layout acceleratorBackground = null;
        private Layout launcherBackground = null;
        private Layout contentBackground = null;
        private Layout commonBackground = null;
        private Layout menuBackground = null;
        private Layout launcherNoPreviewBackground = null;
        internal TextLabel wallStateTitle = null;
        private View wallGuideLineView = null;
        internal View horizontalGuideLineMiddle = null;

        /// <summary>
        /// Last mode set through ContentStatusChange (None until the first change). The
        /// changeContentVisible callback runs right after it is updated, so the callback sees the
        /// new mode.
        /// </summary>
        internal ContentView.ContentStatus curContentStatus = ContentView.ContentStatus.None;

        private LauncherView launcherView = null;
        private AcceleratorView acceleratorView = null;
        private ContentView contentView = null;

        /// <summary>
        /// Current focus owner. Menu and popup states carry extra data such as the menu tile or the
        /// dim type. It starts as None and is replaced only by DoFocusTransition.
        /// </summary>
        private FocusState focusedViewType = new FocusState(FocusType.None);
        private bool shown = false;
        /// <summary>
        /// Set by SetColdBoot and cleared at the end of every hide. While true, the show path makes
        /// the launcher and accelerator appear without animation.
        /// </summary>
        private bool isColdBoot = false;
        /// <summary>
        /// True from OnMidResume on a cold boot until coldbootTimer fires, which is 500 ms after
        /// OnShow starts it.
        /// </summary>
        private bool isColdBooting = false;

        private FSModelBase model = null;

        private Animation acceleratorHideAnimation = null;
        private Animation launcherHideAnimation = null;
        private FluxAnimation contentsBrowserAnimation = null;
        /// <summary>
        /// Hide-completion callbacks for the animated and the parallax hide. Each is invoked once
        /// and then nulled, so a stored callback runs at most one time.
        /// </summary>
        private Action afterHide = null;
        private Action afterHideByMotion = null;
        /// <summary>
        /// Set by StartWithParallaxMotion and run when the appear motion finishes;
        /// changeContentVisible runs after every content status change.
        /// </summary>
        private Action afterShow = null;
        private Action changeContentVisible = null;

        /// <summary>
        /// hideTimer is a backstop for the fade-out, bitTimer delays clearing the window opaque
        /// state, contentBrowserHideTimer delays the partial-mode window state, and coldbootTimer
        /// ends the cold-booting window.
        /// </summary>
        private Timer hideTimer = null;
        private Timer bitTimer = null;
        private Timer contentBrowserHideTimer = null;
        private Timer coldbootTimer = null;

        private TileViewFactory tileViewFactory = null;

        /// <summary>
        /// True while the content browser owns focus in full mode. It is cleared on partial mode,
        /// hide and window focus loss, and FocusToContent reads it to avoid re-focusing.
        /// </summary>
        private bool isFocusInContentsBrowser = false;
        /// <summary>
        /// Pending focus and message box requested while the view was not shown. Only the latest of
        /// each is kept; they are applied by CheckDelayedFocus and CheckDelayedMessageBox.
        /// </summary>
        private Tile delayedFocus = null;
        private MessageBox delayedMessageBox = null;

        /// <summary>
        /// Whether the launcher, accelerator and content views animate in on this show. It is
        /// computed in OnPreResume and again in OnMidResume, where low memory also turns it off.
        /// </summary>
        private bool animateOnShow = false;

        /// <summary>
        /// Read once in Start from whether a flag file exists. When true, content mode changes
        /// leave the window opaque state and the show-status config untouched.
        /// </summary>
        private bool hasBitFlagFile = false;

        /// <summary>
        /// Whether the content browser area is part of the layout. It changes the root position and
        /// decides whether content opacity, relayout and mode changes apply.
        /// </summary>
        private bool showContentView = false;
        /// <summary>
        /// Set through SetLowMemory and consumed by the next OnMidResume, which disables show
        /// animation and then resets it.
        /// </summary>
        private bool lowMemory = false;
        /// <summary>
        /// One-shot flag: the next LauncherFocusChange that has neighbours to preload passes true
        /// to SetPreloadTimer and clears it.
        /// </summary>
        private bool resumeFlag = false;
        /// <summary>
        /// Tracks whether focus was restored after the window last regained focus, so FocusTo runs
        /// only on the first gain after a hide or a focus loss.
        /// </summary>
        private bool windowFocused = false;

        /// <summary>
        /// External widgets registered through RegisterWidget; each is told to hide whenever the
        /// view hides, popup focus ends or the controller stops.
        /// </summary>
        private List<ExternalWidget> listWidget = new List<ExternalWidget>();

        public ViewController(FSModelBase model)
        {
            this.model = model;
        }

        public bool IsColdBoot()
        {
            return isColdBoot;
        }

        /// <summary>
        /// Must run once before any show or focus call, because every other method relies on the
        /// views, backgrounds, animations and timers created here. The CheckTime block times each
        /// step.
        /// </summary>
        public void Start()
        {
            using (var ct = new CheckTime())
            {
                try
                {
                    // Subscribes first, but WindowFocusChanged does nothing beyond TtsEnabled
                    // until shown is set.
                    Window.Instance.FocusChanged += WindowFocusChanged;

                    // Default value.
                    showContentView = (this.model as FSEdenModel)?.CheckContentsBrowserRootVisibility() ?? false;
                    ct.Check();

                    // Order matters: the backgrounds must exist before the views are created
                    // inside them, and UpdateGUIDef loads the high-contrast and enlarge flags
                    // before any view reads them.
                    SetFocusStyle();
                    GUIDef.GetPaddingInfo(); ct.Check();
                    CreateBackground(); ct.Check();
                    UpdateGUIDef(); ct.Check();
                    CreateContentView();
                    CreateAcceleratorView(); ct.Check();
                    CreateLauncherView(); ct.Check();
                    MessageBoxView.Instance.VisibleChangeHandler += HandlePopupVisibleChange;
                    ToastImagePopupView.Instance.VisibleChangeHandler += HandlePopupVisibleChange;
                    ToastInputTextPopupView.Instance.VisibleChangeHandler += HandlePopupVisibleChange;
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.HIGHCONTRAST, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ENLARGE, this);
                    launcherView.Init();
                    // Checked once here; a flag file created or removed later has no effect until
                    // the next Start.
                    hasBitFlagFile = File.Exists("/home/owner/share/contentbrowserbit");
                    // Applies the background colour or image for the high-contrast flag loaded by
                    // UpdateGUIDef.
                    OnHighContrastChanged();
                }
                catch (Exception e)
                {
                    // An exception in the setup above is logged and not rethrown, and the
                    // animations and timers below are still created.
                    FSLogger.Exception(e);
                }
                ct.Check();

                // Fades the accelerator and content backgrounds during HideWithAnimation. It is
                // the same 256 ms length as the launcher fade, but only the launcher fade has a
                // Finished handler.
                acceleratorHideAnimation = new AnimationExtension(256)
                {
                    DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseInOut),
                };

                // Slides the root layout between partial and full content positions. Cancel as the
                // end action means an interrupted slide does not jump to its target.
                contentsBrowserAnimation = new FluxAnimation(300)
                {
                    DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.Bounce),
                    EndAction = Animation.EndActions.Cancel,
                };

                launcherHideAnimation = new AnimationExtension(256)
                {
                    DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseInOut),
                };
                // Completion of the launcher fade ends the animated hide; hideTimer covers the
                // case where Finished never arrives.
                launcherHideAnimation.Finished += HideAnimationFinished;
                ct.Check();

                // Fires 256 + 50 = 306 ms after start, just past the fade, and forces the hide to
                // finish.
                hideTimer = new Timer((uint)launcherHideAnimation.Duration + 50); /* Tuning timer little bit*/
                hideTimer.Tick += HideTimerTick;
                // Fires 300 - 200 = 100 ms after a partial-mode change, while the 300 ms slide is
                // still running.
                contentBrowserHideTimer = new Timer((uint)contentsBrowserAnimation.Duration - 200); /* Tuning timer little bit*/
                contentBrowserHideTimer.Tick += ContentBrowserHideTimerTick;
                coldbootTimer = new Timer(500); /* Tuning Timer value(50 -> 500) for colboot->warmboot->colboot case issue.*/
                // Returning false stops the timer after one tick, so the cold-booting window ends
                // 500 ms after OnShow.
                coldbootTimer.Tick += (object sender, Timer.TickEventArgs args) =>
                {
                    isColdBooting = false;
                    return false;
                };
            }
        }

        /// <summary>
        /// Handles the window gaining or losing focus. While the view is not shown, only TtsEnabled
        /// is updated.
        /// </summary>
        private void WindowFocusChanged(object sender, Window.FocusChangedEventArgs focusChangedEventArgs)
        {
            using (var ct = new CheckTime("CT:WindowFocusChanged"))
            {
                FSLogger.Info($"FocusGained = {focusChangedEventArgs.FocusGained}, shown = {shown}");
                TtsEnabled = focusChangedEventArgs.FocusGained;
                if (!shown)
                {
                    return;
                }

                if (focusChangedEventArgs.FocusGained)
                {
                    // The view is told first, and then focus is re-applied to the remembered area
                    // only on the first gain after a loss, so a repeated gain does not move the
                    // user's focus.
                    launcherView.OnWindowFocused();
                    // Reset focus only if coming from hide state
                    if (!windowFocused)
                    {
                        FocusTo(focusedViewType.Type);
                        windowFocused = true;
                    }
                }
                else
                {
                    // Menus and popups are temporary states. Popping them makes the stored focus
                    // the underlying area, which is then restored on the next gain.
                    if (focusedViewType.Type == FocusType.Popup
                        || focusedViewType.Type == FocusType.LauncherMenu
                        || focusedViewType.Type == FocusType.AcceleratorMenu)
                    {
                        PopFocus();
                    }

                    launcherView.OnWindowUnfocused();
                    acceleratorView.OnWindowUnfocused();
                    contentView?.OnWindowUnfocused();
                    isFocusInContentsBrowser = false;
                    ct.Check();
                    // Framework focus is cleared after the views have been told, and windowFocused
                    // is reset so the next gain restores focus.
                    FocusManager.Instance.ClearFocus();
                    windowFocused = false;
                }
            }
        }

        public bool IsShown()
        {
            return shown;
        }

        public bool IsColdBooting()
        {
            return isColdBooting;
        }

        /// <summary>
        /// Installs a transparent view as the global focus indicator, which hides the framework's
        /// default highlight.
        /// </summary>
        private void SetFocusStyle()
        {
            View view = new View();
            view.BackgroundColor = Color.Transparent;
            FocusManager.Instance.FocusIndicator = view;
        }

        /// <summary>
        /// Adds a 1215-unit wide, one-unit high grey line at (705, 637), in a container added to
        /// the root layout.
        /// </summary>
        private void CreateWallGuideLine()
        {
            wallGuideLineView = new View();
            horizontalGuideLineMiddle = new View();
            horizontalGuideLineMiddle.Position2D = new Position2D(705, 637);
            horizontalGuideLineMiddle.Size2D = new Size2D(1215, 1);
            horizontalGuideLineMiddle.BackgroundColor = new Color(0.44f, 0.44f, 0.44f, 1.0f);
            wallGuideLineView.Add(horizontalGuideLineMiddle);
            rootLayout.Add(wallGuideLineView);
        }

        /// <summary>
        /// Creates the wall-mode title once and then, on each call, resets its text and position
        /// for the current UI direction.
        /// </summary>
        public void CreateWallStateTitle()
        {
            if (wallStateTitle == null)
            {
                wallStateTitle = new TextLabel();
                wallStateTitle.Size2D = new Size2D(266, 25);
                wallStateTitle.TextColor = Color.White;
                wallStateTitle.FontFamily = "QuavilorOneUI_600";
                wallStateTitle.PointSize = GUIDef.FONT_SIZE_18;
                rootLayout.Add(wallStateTitle);
            }

            // In RTL the label is right-aligned to x = 1878 with its width capped at 266. A
            // natural width of 200 gives x = 1678, while a width of 300 is capped to 266 and gives
            // x = 1612.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                wallStateTitle.Text = TextLabelExtension.FixRTLText(GUIDef.WALL_MODE);
                int titleWidth = Math.Min(wallStateTitle.NaturalSize2D.Width, 266);
                wallStateTitle.Position2D = new Position2D(1878 - titleWidth, 320);
            }
            else
            {
                wallStateTitle.Text = TextLabelExtension.FixLTRText(GUIDef.WALL_MODE);
                wallStateTitle.Position2D = new Position2D(746, 320);
            }
        }

        /// <summary>
        /// Handles only the root layout's relayout; other views are logged and ignored.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            FluxView view = sender as FluxView;
            if (view != null)
            {
                int width = view.UnitSize.Width;
                int height = view.UnitSize.Height;
                string name = view.Name;
                FSLogger.Debug("name = " + name + ", width = " + width + ", height = " + height);
                if (name == "RootLayout")
                {
                    // The launcher background is pinned back to the top, the child views relayout
                    // (content only when shown), and the root is returned to its resting Y, which
                    // drops any full-content offset.
                    launcherBackground.UnitPositionY = 0;
                    launcherView?.OnRelayout(focusedViewType.Type);
                    acceleratorView?.OnRelayout();
                    if (showContentView)
                    {
                        contentView?.OnRelayout();
                    }
                    rootLayout.UnitPositionY = RootLayoutUnitPostionY;
                }
            }
        }

        /// <summary>
        /// Builds the tree: root, then menu background, then common background holding the
        /// accelerator background and the launcher background (which holds the no-preview
        /// background), then content background. The common, launcher, no-preview and content
        /// layers start transparent until OnPreResume.
        /// </summary>
        private void CreateBackground()
        {
            // The root is twice the window height and clips its children, so content placed below
            // the visible area stays hidden until the root is moved up.
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Collection)
            {
                Name = "RootLayout",
                UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT * 2), //for animation up&down
                ClippingMode = ClippingModeType.ClipChildren
            };
            rootLayout.LayoutParam.Margin.LeftMargin = default(int);
            rootLayout.LayoutParam.Margin.RightMargin = default(int);
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.Relayout += OnRelayout;

            menuBackground = new Layout(LayoutTypes.Grid)
            {
                Name = "acceleratorBackground",
                UnitSizeHeight = GUIDef.MENU_BACKGROUND_HEIGHT,
            };
            menuBackground.LayoutParam.ExpandWidthToUIArea = true;
            menuBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            menuBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Ratio;
            menuBackground.UpdateLayout();
            rootLayout.Add(menuBackground);

            commonBackground = new Layout(LayoutTypes.Collection)
            {
                Name = "commonBackground",
                UnitSizeHeight = GUIDef.COMMON_NOCONTENT_HEIGHT,
                Opacity = 0.0f
            };

            commonBackground.LayoutParam.ExpandWidthToUIArea = true;
            commonBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            commonBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Ratio;
            commonBackground.LayoutParam.ItemGap = 0;
            rootLayout.Add(commonBackground);

            // acceleratorBackground
            acceleratorBackground = new Layout(LayoutTypes.Collection)
            {
                Name = "acceleratorBackground",
                UnitSizeHeight = GUIDef.COMMON_HEIGHT,
                BackgroundImage = GUIDef.EDEN_COMMON_BG,
            };
            acceleratorBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            acceleratorBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Ratio;
            acceleratorBackground.LayoutParam.ItemGap = 0;
            acceleratorBackground.Show();
            acceleratorBackground.UpdateLayout();
            commonBackground.Add(acceleratorBackground);

            // launcherBackground
            launcherBackground = new Layout(LayoutTypes.Collection)
            {
                Name = "launcherBackground",
                UnitSizeHeight = GUIDef.LAUNCHER_HEIGHT_FOCUSED,
                Opacity = 0.0f,
                PivotPoint = PivotPoint.BottomCenter,
                ParentOrigin = ParentOrigin.BottomCenter,
                PositionUsesPivotPoint = true
            };
            launcherBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            launcherBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Ratio;
            launcherBackground.LayoutParam.ItemGap = 0;
            launcherBackground.UpdateLayout();
            commonBackground.Add(launcherBackground);

            launcherNoPreviewBackground = new Layout(LayoutTypes.Grid)
            {
                Name = "acceleratorNoPreviewBackground",
                UnitSizeHeight = GUIDef.COMMON_HEIGHT,
                BackgroundImage = GUIDef.EDEN_COMMON_BG,
                Opacity = 0.0f,
                PivotPoint = PivotPoint.TopCenter,
                ParentOrigin = ParentOrigin.TopCenter,
                PositionUsesPivotPoint= true
            };
            launcherNoPreviewBackground.Show();
            launcherNoPreviewBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            launcherNoPreviewBackground.UpdateLayout();
            launcherBackground.Add(launcherNoPreviewBackground);
            launcherBackground.UpdateLayout();

            // contentBackground
            contentBackground = new Layout(LayoutTypes.Collection)
            {
                Name = "contentBackground",
                UnitSizeHeight = GUIDef.WINDOW_UNIT_HEIGHT,
                BackgroundColor = Color.Transparent,
                Opacity = 0.0f
            };
            contentBackground.LayoutParam.ExpandWidthToUIArea = true;
            contentBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            contentBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            contentBackground.LayoutParam.ItemGap = 0;
            // The content background comes after the common background, so it sits below the
            // accelerator and launcher areas in the collection.
            rootLayout.Add(contentBackground);

            rootLayout.UpdateLayout();
            // The root is placed at its resting position once the whole tree has been laid out.
            rootLayout.UnitPositionY = RootLayoutUnitPostionY;
        }

        /// <summary>
        /// On the wall form factor the root position is not recomputed when content visibility
        /// changes.
        /// </summary>
        private void UpdateBackgroundPosition()
        {
            if (!GUIDef.THE_WALL_FLAG)
            {
                rootLayout.UnitPositionY = RootLayoutUnitPostionY;
            }
        }

        /// <summary>
        /// Creates the launcher view on the "Launcher" view model inside the launcher background
        /// and registers it as an observer of that model. A missing view model is logged as an
        /// exception.
        /// </summary>
        private void CreateLauncherView()
        {
            FSViewModelBase viewModel = (this.model as FSEdenModel)?.GetViewModel("Launcher");
            if (viewModel == null)
            {
                FSLogger.Exception(new Exception("LauncherVM is NULL"));
            }

            launcherView = new LauncherView(viewModel as LauncherViewModel);
            launcherView.CreateViews(launcherBackground);
            viewModel.AddObserver(launcherView);
        }

        /// <summary>
        /// Only the no-preview layer changes; the launcher background's own opacity is left alone.
        /// </summary>
        public void ShowLauncherBackground(bool visible)
        {
            if (visible)
            {
                launcherNoPreviewBackground.Opacity = 1.0f;
            }
            else
            {
                launcherNoPreviewBackground.Opacity = 0.0f;
            }
        }

        /// <summary>
        /// Same pattern as CreateLauncherView for the "Accelerator" model, with the view placed
        /// inside the accelerator background.
        /// </summary>
        private void CreateAcceleratorView()
        {
            FSViewModelBase viewModel = (this.model as FSEdenModel)?.GetViewModel("Accelerator");
            if (viewModel == null)
            {
                FSLogger.Exception(new Exception("AcceleratorVM is NULL"));
            }

            acceleratorView = new AcceleratorView(viewModel as AcceleratorViewModel);
            acceleratorView.CreateViews(acceleratorBackground);
            viewModel.AddObserver(acceleratorView);
        }

        /// <summary>
        /// Same pattern for the "Content" model, with the view placed inside the content
        /// background. It is created before the accelerator and launcher views in Start.
        /// </summary>
        private void CreateContentView()
        {
            FSViewModelBase viewModel = (this.model as FSEdenModel)?.GetViewModel("Content");
            if (viewModel == null)
            {
                FSLogger.Exception(new Exception("contentVM is NULL"));
            }

            contentView = new ContentView(viewModel as ContentViewModel);
            contentView.CreateViews(contentBackground);
            viewModel.AddObserver(contentView);
        }

        /// <summary>
        /// Releases in order: animations, timers, child views, popup singletons, config listeners,
        /// external widgets, window hook, then the layouts from inner to outer.
        /// </summary>
        public void Stop()
        {
            if (acceleratorHideAnimation != null)
            {
                acceleratorHideAnimation.Dispose();
                acceleratorHideAnimation = null;
            }
            if (contentsBrowserAnimation != null)
            {
                contentsBrowserAnimation.Dispose();
                contentsBrowserAnimation = null;
            }
            if (launcherHideAnimation != null)
            {
                // The Finished handler is detached before disposal so a teardown cannot trigger
                // AfterHideAnimation; the pending hide callbacks are dropped as well.
                launcherHideAnimation.Finished -= HideAnimationFinished;
                launcherHideAnimation.Dispose();
                launcherHideAnimation = null;
                afterHide = null;
            }
            if (afterHideByMotion != null)
            {
                afterHideByMotion = null;
            }
            if (afterShow != null)
            {
                afterShow = null;
            }
            if (hideTimer != null)
            {
                hideTimer.Tick -= HideTimerTick;
                hideTimer.Dispose();
                hideTimer = null;
            }
            if (bitTimer != null)
            {
                bitTimer.Tick -= BitTimerTick;
                bitTimer.Dispose();
                bitTimer = null;
            }
            if (contentBrowserHideTimer != null)
            {
                contentBrowserHideTimer.Tick -= ContentBrowserHideTimerTick;
                contentBrowserHideTimer.Dispose();
                contentBrowserHideTimer = null;
            }
            if (coldbootTimer != null)
            {
                coldbootTimer.Dispose();
                coldbootTimer = null;
            }

            // The child views are destroyed before the layouts that host them are disposed.
            launcherView.Destroy();
            acceleratorView.Destroy();
            contentView?.Destroy();

            // The popup singletons are disposed here, and the visibility handlers attached in
            // Start are detached first.
            MessageBoxView.Instance.VisibleChangeHandler -= HandlePopupVisibleChange;
            MessageBoxView.Instance.Dispose();
            ToastPopupView.Instance.Dispose();
            ToastImagePopupView.Instance.VisibleChangeHandler -= HandlePopupVisibleChange;
            ToastImagePopupView.Instance.Dispose();
            ToastDebugPopupView.Instance.Dispose();
            ToastInputTextPopupView.Instance.VisibleChangeHandler -= HandlePopupVisibleChange;
            ToastInputTextPopupView.Instance.Dispose();
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.HIGHCONTRAST, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ENLARGE, this);
            HideExternalWidget();

            // Unhooking window focus before removing the root stops focus events from reaching a
            // half-disposed tree.
            Window.Instance.FocusChanged -= WindowFocusChanged;
            Window.Instance.GetDefaultLayer().Remove(rootLayout);

            acceleratorBackground.Dispose();
            acceleratorBackground = null;

            launcherBackground.Dispose();
            launcherBackground = null;
            // The wall guide lines and title are released only under the same flags that gate the
            // wall title's show and hide.
            if (GUIDef.THE_WALL_FLAG && !GUIDef.STYLE_ONLY_PREVIEW)
            {
                wallGuideLineView?.Dispose();
                wallGuideLineView = null;
                horizontalGuideLineMiddle?.Dispose();
                horizontalGuideLineMiddle = null;
                wallStateTitle?.Dispose();
                wallStateTitle = null;
            }

            // Each layout field is passed by reference, so the helper can dispose it and clear the
            // field.
            EraseUtil.DisposeAndEraseLayout(ref acceleratorBackground);
            EraseUtil.DisposeAndEraseLayout(ref launcherBackground);
            EraseUtil.DisposeAndEraseLayout(ref contentBackground);
            EraseUtil.DisposeAndEraseLayout(ref commonBackground);
            EraseUtil.DisposeAndEraseLayout(ref menuBackground);
            EraseUtil.DisposeAndEraseLayout(ref launcherNoPreviewBackground);

            // The relayout handler is removed before the root is disposed, so OnRelayout cannot
            // run on freed children.
            rootLayout.Relayout -= OnRelayout;
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
        }

        /// <summary>
        /// An app control request turns spoken feedback on even if no window focus event has
        /// arrived.
        /// </summary>
        internal void OnAppControlReceived()
        {
            TtsEnabled = true;
        }

        /// <summary>
        /// First show phase: raises the background opacities hidden at creation or by the last
        /// hide, puts the accelerator back at its base position and gives the launcher a first view
        /// of animateOnShow.
        /// </summary>
        public void OnPreResume()
        {
            // Ready to show elements
            if (commonBackground != null)
            {
                commonBackground.Opacity = 1f;
            }

            if (acceleratorView != null)
            {
                acceleratorView.RestoreBasePosition(false);
            }

            if (launcherBackground != null)
            {
                launcherBackground.Opacity = 1f;
            }

            // The content layer becomes visible only when the content browser is part of the
            // layout.
            if (contentBackground != null && showContentView)
            {
                contentBackground.Opacity = 1f;
            }

            // Animation is skipped on cold boot, on lite builds, on the wall and when the
            // accelerator held focus. For example, a warm resume with launcher focus on a standard
            // build gives true.
            animateOnShow = !isColdBoot && !GUIDef.TIZEN_LITE_FLAG &&
                focusedViewType.Type != FocusType.Accelerator && !GUIDef.THE_WALL_FLAG;

            launcherView?.OnPreResume(animateOnShow);
            TtsEnabled = true;
        }

        // Check move focus and show launcher background
        public void OnMidResume()
        {
            // Reversible views are updated before the views are shown, so any colour or opacity
            // changes they request are in place first.
            using (new CheckTime("ViewController.OnPreShow, update reversable views"))
            {
                // Any view request backgound color or opactiy change during for in this update
                ReverseController.Instance.Update();
            }

            // To finish Move mode. This is not proper place for get out of fadeout effect in the movemode.
            acceleratorHideAnimation?.Clear();
            // Clearing the hide animations keeps a fade left from an earlier hide from running
            // against the new show.
            launcherHideAnimation?.Clear();
            contentsBrowserAnimation?.Clear();

            // On a cold boot the launcher appears at once, without animation, and the cold-booting
            // window opens until coldbootTimer stops it.
            if (isColdBoot)
            {
                // Show tiles immediately during the movement
                using (new CheckTime("ViewController.OnPreShow, show launcher at cold boot"))
                {
                    launcherView?.OnShow(false);
                }

                isColdBooting = true;
            }

            using (new CheckTime("ViewController.OnPreShow, set focus"))
            {
                if (BulkOperationTracker.IsActive())
                {
                    FSLogger.Exception(
                        new Exception("Can't start bulk operation before show and finish it after show"));
                }

                // shown is still false at this point on a normal resume, so a delayed focus is
                // applied without auto-switching.
                CheckDelayedFocus();
            }

            // Recomputed with the low-memory flag, so the launcher and the later OnShow skip
            // animation under memory pressure.
            animateOnShow = !isColdBoot && !GUIDef.TIZEN_LITE_FLAG &&
                focusedViewType.Type != FocusType.Accelerator && !lowMemory && !GUIDef.THE_WALL_FLAG;

            // Show the views during move
            if (!isColdBoot)
            {
                using (new CheckTime("ViewController.OnPreShow, show launcher"))
                {
                    launcherView?.OnShow(animateOnShow);
                }
            }

            acceleratorView.OnPreShow();
            contentView?.OnPreShow();
            contentView?.OnShow(false);

            // On lite builds, on cold boot or with accelerator focus, the accelerator is shown
            // here without animation and the view counts as shown, so OnShow skips its own show
            // block.
            if (GUIDef.TIZEN_LITE_FLAG || isColdBoot || focusedViewType.Type == FocusType.Accelerator)
            {
                acceleratorView.OnShow(false);
                shown = true;
                windowFocused = true;
            }

            // The low-memory flag covers only this one resume.
            lowMemory = false;
        }

        /// <summary>
        /// Final show phase. If OnMidResume already marked the view shown, only the delayed message
        /// box and the cold-boot timer are handled here.
        /// </summary>
        public void OnShow()
        {
            FSLogger.Debug("ViewController.OnShow");
            if (!shown)
            {
                if (BulkOperationTracker.IsActive())
                {
                    FSLogger.Exception(
                        new Exception("Can't start bulk operation before show and finish it after show"));
                }

                // Any pending focus is applied before the accelerator and content views animate
                // in, so they open on the right tile.
                CheckDelayedFocus();

                acceleratorView.OnShow(animateOnShow);

                contentView?.OnShow(animateOnShow);

                shown = true;
                windowFocused = true;
            }

            // A message box queued while hidden is shown only after shown is true.
            CheckDelayedMessageBox();

            // Starts the 500 ms window after which IsColdBooting returns false.
            coldbootTimer.Start();

            FSLogger.Debug("ViewController.OnShow done");
        }

        /// <summary>
        /// Applies and clears the queued focus. The current shown flag becomes wasShown, which
        /// decides whether the launcher may auto-switch.
        /// </summary>
        private void CheckDelayedFocus()
        {
            if (delayedFocus != null)
            {
                SetFocus(delayedFocus, shown);
                delayedFocus = null;
            }
        }

        private void CheckDelayedMessageBox()
        {
            if (delayedMessageBox != null)
            {
                MessageBoxView.Instance.Show(delayedMessageBox);
                delayedMessageBox = null;
            }
        }

        public void SetColdBoot(bool coldBoot)
        {
            isColdBoot = coldBoot;
        }

        /// <summary>
        /// Runs both hide phases at once: ends launcher move mode, returns the root to rest, then
        /// does the work before and after the animation.
        /// </summary>
        public void HideNoAnimation()
        {
            // Finish move if it is still open
            launcherView?.FinishMoveMode();

            rootLayout.UnitPositionY = RootLayoutUnitPostionY;
            OnHideBeforeAnimaiton();
            OnHideAfterAnimation();
        }

        /// <summary>
        /// Runs the pre-animation hide now and keeps the callback; the rest of the hide happens
        /// when ParallaxMotionFinished reports Disappear.
        /// </summary>
        public void HideWithParallaxMotion(Action afterHideByMotion)
        {
            FSLogger.Debug("HideWithParallaxMotion");

            launcherView?.FinishMoveMode();

            OnHideBeforeAnimaiton();

            this.afterHideByMotion = afterHideByMotion;

            if (GUIDef.THE_WALL_FLAG && !GUIDef.STYLE_ONLY_PREVIEW)
            {
                wallStateTitle?.Hide();
            }
        }

        /// <summary>
        /// Animated hide: fades the accelerator (and content, with the browser dropped to partial)
        /// and the launcher backgrounds. The launcher fade's Finished event or hideTimer, whichever
        /// comes first, completes the hide.
        /// </summary>
        public void HideWithAnimation(Action afterHide)
        {
            // Finish move if it is still open
            launcherView?.FinishMoveMode();

            OnHideBeforeAnimaiton();

            this.afterHide = afterHide;

            // Clear drops any targets left from an earlier run before the new ones are added.
            acceleratorHideAnimation.Clear();
            acceleratorHideAnimation.AnimateTo(acceleratorBackground, "Opacity", 0);
            if (showContentView)
            {
                acceleratorHideAnimation.AnimateTo(contentBackground, "Opacity", 0);
                ContentStatusChange(ContentView.ContentStatus.Partial);
            }
            acceleratorHideAnimation.Play();

            launcherHideAnimation.Clear();
            launcherHideAnimation.AnimateTo(launcherBackground, "Opacity", 0);
            launcherHideAnimation.Play();

            // Backstop in case the launcher fade never reports Finished.
            hideTimer.Start();
        }

        /// <summary>
        /// The fade completed normally, so the backstop timer is stopped before the hide is
        /// finished.
        /// </summary>
        private void HideAnimationFinished(object sender, EventArgs eventArgs)
        {
            FSLogger.Debug("Finishing HideAnimation from animation callback");
            hideTimer.Stop();

            AfterHideAnimation();
        }

        /// <summary>
        /// Only stores the callback; LauncherAppearFinished runs it when the appear motion ends.
        /// </summary>
        public void StartWithParallaxMotion(Action afterShow)
        {
            FSLogger.Debug("StartWithParallaxMotion");

            this.afterShow = afterShow;
        }

        internal void LauncherAppearFinished()
        {
            (ShowFinished)?.Invoke();

            afterShow?.Invoke();
            afterShow = null;

            if (GUIDef.THE_WALL_FLAG && !GUIDef.STYLE_ONLY_PREVIEW)
            {
                wallStateTitle?.Show();
            }
        }

        /// <summary>
        /// Runs 100 ms after a partial-mode change and then stops. Without the flag file it clears
        /// the window opaque state and records the "partial" show status.
        /// </summary>
        private bool ContentBrowserHideTimerTick(object source, Timer.TickEventArgs tickEventArgs)
        {
            FSLogger.Debug("Finishing ContentBrowserHideTimerTick from timer");
            if (!hasBitFlagFile)
            {
                Window.Instance.SetOpaqueState(false);
                SetEdenShowStatus("partial");
            }

            return false;
        }

        /// <summary>
        /// Backstop path: both fades are stopped at their final values and cleared, then the hide
        /// is finished. Returning false makes it one-shot.
        /// </summary>
        private bool HideTimerTick(object source, Timer.TickEventArgs tickEventArgs)
        {
            FSLogger.Debug("Finishing HideAnimation from timer");
            acceleratorHideAnimation.Stop(Animation.EndActions.StopFinal);
            acceleratorHideAnimation.Clear();
            launcherHideAnimation.Stop(Animation.EndActions.StopFinal);
            launcherHideAnimation.Clear();

            AfterHideAnimation();
            return false;
        }

        /// <summary>
        /// Stops the backstop and jumps both fades to their end values, but runs neither
        /// OnHideAfterAnimation nor the stored callback.
        /// </summary>
        public void CancelHideAnimation()
        {
            hideTimer.Stop();
            acceleratorHideAnimation?.Stop(Animation.EndActions.StopFinal);
            acceleratorHideAnimation?.Clear();
            launcherHideAnimation?.Stop(Animation.EndActions.StopFinal);
            launcherHideAnimation?.Clear();
        }

        /// <summary>
        /// Finishes a parallax hide and then runs and clears its callback, so it fires only once.
        /// </summary>
        private void AfterHideParallaxMotion()
        {
            FSLogger.Debug("AfterHideParallaxMotion");

            OnHideAfterAnimation();

            afterHideByMotion?.Invoke();
            afterHideByMotion = null;
        }

        /// <summary>
        /// Shared end of the animated hide from both the Finished event and the timer. The callback
        /// is nulled after use, so a second arrival does not invoke it again.
        /// </summary>
        private void AfterHideAnimation()
        {
            FSLogger.Debug("AfterHideAnimation");

            OnHideAfterAnimation();

            afterHide?.Invoke();
            afterHide = null;
        }

        /// <summary>
        /// Asks the view that owns the current focus type, with menu states mapping to their parent
        /// view. Popup and None give null.
        /// </summary>
        public Tile FocusedTile()
        {
            if (focusedViewType.Type == FocusType.Launcher || focusedViewType.Type == FocusType.LauncherMenu)
            {
                return launcherView?.GetFocusedTile();
            }
            else if (focusedViewType.Type == FocusType.Accelerator || focusedViewType.Type == FocusType.AcceleratorMenu)
            {
                return acceleratorView?.GetFocusedTile();
            }
            else if (focusedViewType.Type == FocusType.Content)
            {
                return contentView?.GetFocusedTile();
            }
            else return null;
        }

        /// <summary>
        /// While the view is not shown, the box is held and only the latest request survives;
        /// OnShow displays it.
        /// </summary>
        public void ShowMessageBox(MessageBox msgBox)
        {
            if (!shown)
            {
                delayedMessageBox = msgBox;
                FSLogger.Debug("View not shown. Delay message box");
            }
            else
            {
                MessageBoxView.Instance.Show(msgBox);
                FSLogger.Debug("Show message box directly");
            }
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            ToastPopupView.Instance.Show(toastPopup);
        }

        /// <summary>
        /// A toast without an image URL goes to the debug popup and one with an image to the image
        /// popup.
        /// </summary>
        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            // Default Toast Debug Popup
            if (toastPopup.ImageUrl() == null)
                ToastDebugPopupView.Instance.Show(toastPopup);
            // Image Toast Debug Popup
            else
                ToastImagePopupView.Instance.Show(toastPopup);
        }

        /// <summary>
        /// Routes a tile to the content browser, the launcher or the accelerator, in that order.
        /// wasShown lets the launcher auto-switch only when the view is already on screen.
        /// </summary>
        private void SetFocus(Tile focusTile, bool wasShown)
        {
            using (new CheckTime("ViewController.SetFocus, check moving mode"))
            {
                // During launcher move mode focus requests are refused outright, so the tile being
                // moved keeps focus.
                if (launcherView.IsMovingMode())
                {
                    FSLogger.Error("Don't change focus during moving mode");
                    return;
                }
            }

            using (new CheckTime("ViewController.SetFocus, try set focus to ContentsBrowser"))
            {
                if (showContentView)
                {
                    isFocusInContentsBrowser = contentView.TrySetFocus(focusTile, false);
                    if (isFocusInContentsBrowser)
                    {
                        // If the content browser takes the tile, the root moves up by the part of
                        // the content area hidden in partial mode and the window switches to the
                        // full state.
                        rootLayout.UnitPositionY = RootLayoutUnitPostionY - (GUIDef.WINDOW_UNIT_HEIGHT - GUIDef.PARTIAL_CONTENT_HEIGHT);
                        Window.Instance.SetOpaqueState(true);
                        SetEdenShowStatus("full");
                        return;
                    }
                }
            }

            bool autoSwitch = wasShown;
            bool focusLauncher = false;
            using (new CheckTime("ViewController.SetFocus, try set focus to launcher"))
            {
                // The launcher is tried before the accelerator; a tile it accepts gets launcher
                // focus.
                focusLauncher = launcherView.TrySetFocus(focusTile, autoSwitch);
            }
            using (new CheckTime("ViewController.SetFocus, focus to launcher"))
            {
                if (focusLauncher)
                {
                    FocusToLauncher();
                }
            }
            // Focus Accelerator
            Tile focusedTile = launcherView.GetFocusedTile();
            if (focusedTile == null)
            {
                FSLogger.Error("No Launcher Tile Selected");
                return;
            }

            launcherView.OnSelected(focusedTile);
            using (new CheckTime("ViewController.SetFocus, init accelerator"))
            {
                acceleratorView.Init(focusedTile, wasShown);
            }
            using (new CheckTime("ViewController.SetFocus, try set focus to accelerator"))
            {
                // Only when the launcher did not take the tile does the accelerator try it,
                // falling back to launcher focus when it has no match.
                if (focusLauncher == false)
                {
                    if (!acceleratorView.TrySetFocus(focusTile))
                    {
                        FSLogger.Error("Couldn't find focus in accelerator, go back to launcher");
                        FocusToLauncher();
                    }
                }
            }
        }

        /// <summary>
        /// Focus is queued while the view is hidden or a bulk operation is active. A later call
        /// replaces the queued tile, and the queue is flushed by OnMidResume, OnShow or
        /// EnableUiUpdate.
        /// </summary>
        public void SetFocus(Tile focusTile)
        {
            if (!shown || BulkOperationTracker.IsActive())
            {
                delayedFocus = focusTile;
                // focus will be set once OnShow() is called.
            }
            else
            {
                SetFocus(focusTile, shown);
            }
        }

        /// <summary>
        /// Keeps the accelerator in step with the launcher's selection. The switch is skipped in
        /// move mode or when the same parent tile is already shown, unless force is set.
        /// </summary>
        public void LauncherFocusChange(Tile selected, FocusMoveDirection direction, bool force = false)
        {
            if (launcherView.IsMovingMode())
            {
                FSLogger.Debug("Moving mode is active, don't change accelerator");
                return;
            }

            if (acceleratorView.GetFocusedParentTile() == selected && !force)
            {
                FSLogger.Debug("Same focused launcher tile " + selected?.ID + ", don't change accelerator");
                return;
            }

            using (new CheckTime("CT:Preload Neighbours"))
            {
                // Neighbouring launcher tiles are preloaded with SidePreloadCount (1 on standard
                // builds) before the switch. The one-shot resume flag changes only the preload
                // timer setting.
                List<Tile> tiles = launcherView.GetNeighbourTiles(selected, SidePreloadCount);
                if (tiles != null)
                {
                    if (resumeFlag)
                    {
                        acceleratorView.SetPreloadTimer(true);
                        resumeFlag = false;
                    }
                    else
                    {
                        acceleratorView.SetPreloadTimer(false);
                    }
                    acceleratorView.Preload(tiles);
                }

                // The switch runs even when no neighbours are returned.
                acceleratorView.Switch(selected, direction);
            }
        }

        /// <summary>
        /// The callback runs after every ContentStatusChange, once curContentStatus holds the new
        /// mode.
        /// </summary>
        internal void SetContentVisible(Action changeContentVisible)
        {
            this.changeContentVisible = changeContentVisible;
        }

        /// <summary>
        /// Writes the show-status config only when it can be read and differs from the new value.
        /// If the read fails, nothing is written.
        /// </summary>
        private void SetEdenShowStatus(string state)
        {
            if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.EDEN_SHOW_STATUS, out string current))
            {
                if (current != state)
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.EDEN_SHOW_STATUS, state);
                }
            }
        }

        /// <summary>
        /// Moves the content browser between modes. Full raises the root by the hidden content
        /// height and marks the window opaque; Partial slides it back and schedules the non-opaque
        /// state. Any other mode only records the status and runs the callback.
        /// </summary>
        private void ContentStatusChange(ContentView.ContentStatus mode)
        {
            switch (mode)
            {
                case ContentView.ContentStatus.Full:
                    // A pending partial-state timer is cancelled so it cannot clear the opaque
                    // state after the switch to full.
                    if (contentBrowserHideTimer?.IsRunning() == true)
                    {
                        contentBrowserHideTimer.Stop();
                    }

                    if (!hasBitFlagFile)
                    {
                        Window.Instance.SetOpaqueState(true);
                        SetEdenShowStatus("full");
                    }

                    // Stopping and clearing first lets a new slide start from the current position
                    // instead of queuing behind the old target.
                    contentsBrowserAnimation.Stop();
                    contentsBrowserAnimation.Clear();
                    contentsBrowserAnimation.AnimateTo(rootLayout, "UnitPositionY",
                        RootLayoutUnitPostionY - (GUIDef.WINDOW_UNIT_HEIGHT - GUIDef.PARTIAL_CONTENT_HEIGHT), 0, 300,
                        GUIDef.ALPHAFUNCTION_BASIC);
                    contentsBrowserAnimation.Play();
                    break;
                case ContentView.ContentStatus.Partial:
                    // The timer is restarted so the window state changes 100 ms into this slide,
                    // and the content list is reloaded from index 0.
                    if (contentBrowserHideTimer?.IsRunning() == true)
                    {
                        contentBrowserHideTimer.Stop();
                    }

                    contentBrowserHideTimer?.Start();
                    contentView.LoadContent(0);
                    isFocusInContentsBrowser = false;
                    contentsBrowserAnimation.Stop();
                    contentsBrowserAnimation.Clear();
                    contentsBrowserAnimation.AnimateTo(rootLayout, "UnitPositionY", RootLayoutUnitPostionY, 0, 300,
                        GUIDef.ALPHAFUNCTION_BASIC);
                    // The content background colour is reset to transparent and the slide back to
                    // rest begins.
                    contentBackground.BackgroundColor = Color.Transparent;
                    contentsBrowserAnimation.Play();
                    break;
            }

            curContentStatus = mode;
            changeContentVisible?.Invoke();
        }

        /// <summary>
        /// Returns the content browser to partial mode with its scroll reset, then asks the
        /// accelerator for focus. If the stored focus type is still not Accelerator afterwards,
        /// launcher focus is tried instead.
        /// </summary>
        public void FocusToAccelerator(bool withDefaultFocus = true)
        {
            if (showContentView)
            {
                contentView.ResetScrollView(false);
                ContentStatusChange(ContentView.ContentStatus.Partial);
            }

            FSLogger.Debug("ViewController.FocusToAccelerator");
            acceleratorView.TrySetFocus(withDefaultFocus);
            if (focusedViewType.Type != FocusType.Accelerator)
            {
                launcherView.TrySetFocus();
            }
        }

        /// <summary>
        /// Acts only when the content browser is shown and preparing its load. It enters full mode
        /// and, on the first entry, colours the background for contrast mode and focuses the
        /// content.
        /// </summary>
        public void FocusToContent(bool withDefaultFocus = true)
        {
            FSLogger.Debug("ViewController.FocusToContent");
            if (showContentView && contentView.IsPrepareLoading())
            {  //FullOn Mode
                ContentStatusChange(ContentView.ContentStatus.Full);
                if (!isFocusInContentsBrowser)
                {
                    contentBackground.BackgroundColor = GUIDef.HIGHCONTRAST_ON ? Utility.Hex2Color(0xFF000000, 1.0f) : Utility.Hex2Color(0xFF1B3B43, 1.0f);
                    contentView.TrySetFocus(true, true);
                    isFocusInContentsBrowser = true;
                }
            }
        }

        /// <summary>
        /// Places the root directly, without animation: raised by the hidden content height when
        /// withDhcategory is true and at rest otherwise. Nothing happens when the content browser
        /// is hidden.
        /// </summary>
        public void SetRootViewPosition(bool withDhcategory)
        {
            if (showContentView)
            {
                if (withDhcategory)
                {
                    rootLayout.UnitPositionY = RootLayoutUnitPostionY - (GUIDef.WINDOW_UNIT_HEIGHT - GUIDef.PARTIAL_CONTENT_HEIGHT);
                }
                else
                {
                    rootLayout.UnitPositionY = RootLayoutUnitPostionY;
                }
            }
        }

        public bool ShowContentsBrowser()
        {
            return showContentView;
        }

        /// <summary>
        /// Turning content on puts it in partial mode; it becomes visible now only if the view is
        /// shown, otherwise it stays transparent until the next show. Turning it off changes only
        /// the flag and the root position.
        /// </summary>
        public void UpdateContentsBrowser(bool visible)
        {
            showContentView = visible;
            if (showContentView)
            {
                ContentStatusChange(ContentView.ContentStatus.Partial);

                if (shown)
                {
                    contentBackground.Opacity = 1;
                    contentBackground.Show();
                    contentView.OnShow(true);
                }
                else
                {
                    contentBackground.Opacity = 0;
                }
            }
            UpdateBackgroundPosition();
        }

        /// <summary>
        /// The content browser drops to partial before launcher focus is requested. With the
        /// preview-only style, focus is not moved into the launcher.
        /// </summary>
        public void FocusToLauncher()
        {
            if (showContentView)
            {
                contentView.ResetScrollView(false);
                ContentStatusChange(ContentView.ContentStatus.Partial);
            }

            FSLogger.Debug("ViewController.FocusToLauncher");
            if (!GUIDef.STYLE_ONLY_PREVIEW)
            {
                launcherView.TrySetFocus();
            }
        }

        /// <summary>
        /// Maps a stored focus type back to the matching focus action. Menus, None and other types
        /// fall back to launcher focus.
        /// </summary>
        public void FocusTo(FocusType focusType)
        {
            using (new CheckTime("CT:FocusTo"))
            {
                FSLogger.Info($"FocusTo current type = {focusedViewType}, new type = {focusType} ");
                switch (focusType)
                {
                    case FocusType.Launcher:
                        FocusToLauncher();
                        break;
                    case FocusType.Accelerator:
                        // Passing false asks the accelerator and content to restore focus without
                        // choosing a default item.
                        FocusToAccelerator(false);
                        break;
                    case FocusType.Content:
                        FocusToContent(false);
                        break;
                    case FocusType.Popup:
                        FocusToVisiblePopup();
                        break;
                    default:
                        FSLogger.Error($"Error focusing to {focusType}, return to launcher");
                        FocusToLauncher();
                        break;
                }
            }
        }

        /// <summary>
        /// Focuses the message box if one is visible. With none visible, focus falls back to the
        /// launcher, unless the stored state is already Popup.
        /// </summary>
        private void FocusToVisiblePopup()
        {
            if (MessageBoxView.Instance.IsVisible())
            {
                MessageBoxView.Instance.FocusToSelf();
            }
            else if (focusedViewType.Type != FocusType.Popup)
            {
                FSLogger.Error("Tried to focus to popup, but no visible popup found");
                FocusToLauncher();
            }
        }

        /// <summary>
        /// Acts only when the window is opaque: it clears the state immediately or after 300 ms.
        /// The delay timer is created on first use and reused after that.
        /// </summary>
        public void ResetOpaqueState(bool usingTimer)
        {
            FSLogger.Debug($"Reset the Opaquestate {usingTimer}");
            if (Window.Instance.IsOpaqueState())
            {
                if (usingTimer)
                {
                    if (bitTimer == null)
                    {
                        bitTimer = new Timer(300);
                        bitTimer.Tick += BitTimerTick;
                    }
                    bitTimer.Start();
                }
                else
                {
                    Window.Instance.SetOpaqueState(false);
                }
            }
        }

        /// <summary>
        /// One-shot: returns false so the timer stops after clearing the opaque state.
        /// </summary>
        private bool BitTimerTick(object source, Timer.TickEventArgs tickEventArgs)
        {
            FSLogger.Debug("BitTimerTick");
            Window.Instance.SetOpaqueState(false);
            return false;
        }

        /// <summary>
        /// Single entry point for focus changes. It is skipped while a focus holder is active, or
        /// when the state is equal and not forced, and otherwise animates only while the view is
        /// shown.
        /// </summary>
        public void DoFocusTransition(FocusState newFocus, bool forceOnSame = false)
        {
            // Pause focus transitions during focus holder
            if (FocusHolder.IsActive())
            {
                FSLogger.Debug("Focus transition: ignore during focus holder");
                return;
            }

            // Already on same state
            if (forceOnSame == false && newFocus.Equals(focusedViewType))
            {
                FSLogger.Debug($"Focus transition: ignore, same focus type {newFocus}");
                return;
            }

            bool animate = shown;
            FSLogger.Debug($"Focus transition: [{focusedViewType}] -> [{newFocus}], animate = {animate}");

            // Handle focus change
            using (new CheckTime("DoFocusTransition"))
            {
                var oldFocus = focusedViewType;
                // The new state is stored before any view is notified, so queries made during the
                // callbacks see the new owner. Launcher, accelerator, content and then this
                // controller are notified in that order.
                focusedViewType = newFocus;
                launcherView?.OnFocusTransition(oldFocus, newFocus, animate);
                acceleratorView?.OnFocusTransition(oldFocus, newFocus, animate);
                contentView?.OnFocusTransition(oldFocus, newFocus, animate);
                OnFocusTransition(oldFocus, newFocus, animate);
            }
        }

        public void OnLauncherFocusGained(bool isMovingMode)
        {
            DoFocusTransition(new LauncherState(isMovingMode));
        }

        public void OnAcceleratorFocusGained()
        {
            DoFocusTransition(new FocusState(FocusType.Accelerator));
        }

        public void OnContentFocusGained()
        {
            DoFocusTransition(new FocusState(FocusType.Content));
        }

        public void OnLauncherMenuFocusGained(Tile menuTile)
        {
            // Menu states record the menu tile, and PopFocus leaves them through the state's
            // ReturnToState.
            DoFocusTransition(new MenuState(FocusType.LauncherMenu, menuTile));
        }

        public void OnAcceleratorMenuFocusGained(Tile menuTile)
        {
            DoFocusTransition(new MenuState(FocusType.AcceleratorMenu, menuTile));
        }

        /// <summary>
        /// The popup state remembers where focus goes when it closes: for example Accelerator for
        /// an accelerator menu and Launcher for content or None.
        /// </summary>
        public void OnPopupFocusGained(DimType dimType)
        {
            DoFocusTransition(new PopupState(GetReturnFocusType(focusedViewType), dimType));
        }

        /// <summary>
        /// Leaves a temporary state by focusing its ReturnToState. If the current state is not a
        /// TemporaryState, nothing happens.
        /// </summary>
        public void PopFocus()
        {
            if (focusedViewType is TemporaryState tempState)
            {
                FocusTo(tempState.ReturnToState);
            }
        }

        public void OnFocusedItemSelected()
        {
            acceleratorView?.OnFocusedItemSelected();
        }

        /// <summary>
        /// Returns true without doing anything if a menu is already open. Otherwise only launcher
        /// and accelerator focus can open one.
        /// </summary>
        public bool ShowFocusedItemMenu()
        {
            if (IsMenuVisible())
            {
                return true;
            }

            if (focusedViewType.Type == FocusType.Launcher)
            {
                return launcherView.ShowFocusedItemMenu();
            }
            else if (focusedViewType.Type == FocusType.Accelerator)
            {
                return acceleratorView.ShowFocusedItemMenu();
            }
            else return false;
        }

        /// <summary>
        /// Menus fold into their parent area, and every other type defaults to Launcher.
        /// </summary>
        private FocusType GetReturnFocusType(FocusState currentFocus)
        {
            switch (currentFocus.Type)
            {
                case FocusType.Launcher:
                case FocusType.LauncherMenu:
                    return FocusType.Launcher;
                case FocusType.Accelerator:
                case FocusType.AcceleratorMenu:
                    return FocusType.Accelerator;
            }
            return FocusType.Launcher;
        }

        /// <summary>
        /// Shared handler for all popup singletons and external widgets: showing pushes a popup
        /// state with the given dim type, and hiding pops back.
        /// </summary>
        public void HandlePopupVisibleChange(bool bVisible, bool bAni = true, DimType dimType = DimType.DIMMED)
        {
            FSLogger.Debug("ViewController.HandlePopupVisibleChange bVisible = " + bVisible);

            if (bVisible)
            {
                OnPopupFocusGained(dimType);
            }
            else
            {
                PopFocus();
            };
        }

        /// <summary>
        /// Dispatches the end of a parallax motion to the hide or show completion path. Regacy is
        /// only logged.
        /// </summary>
        internal void ParallaxMotionFinished(ParallaxMotionFinishedArgs finishedArgs)
        {
            FSLogger.Debug($"ParallaxMotionFinished Args=[{finishedArgs}]");

            if (ParallaxMotionFinishedArgs.Disappear == finishedArgs)
            {
                AfterHideParallaxMotion();
            }
            else if (ParallaxMotionFinishedArgs.Appear == finishedArgs)
            {
                LauncherAppearFinished();
            }
        }

        internal void MoveModeUpdated(LauncherView.MoveMode moveMode)
        {
            FSLogger.Debug($"ViewController.MoveModeUpdated {moveMode}");

            // When move mode ends, the accelerator is switched to the tile the launcher now
            // focuses, without a direction.
            if (moveMode == LauncherView.MoveMode.Finish ||
            moveMode == LauncherView.MoveMode.Cancel) // called from Update, during animation.
            {
                // Update accelerator
                acceleratorView.Switch(launcherView.GetFocusedTile(), FocusMoveDirection.None);
            }
            // The launcher state is re-entered, and it marks moving only for the Move mode.
            DoFocusTransition(new LauncherState(moveMode == LauncherView.MoveMode.Move));
        }

        public void RequestMove(Tile tile, bool useTimeout)
        {
            launcherView.RequestMove(tile, useTimeout);
        }

        /// <summary>
        /// Loads the two accessibility flags from config, with any nonzero value meaning on. A flag
        /// whose read fails keeps its previous value.
        /// </summary>
        private void UpdateGUIDef()
        {
            int change = 0;
            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HIGHCONTRAST, out change))
            {
                GUIDef.HIGHCONTRAST_ON = (change != 0);
                FSLogger.Debug($"GUIDef.HIGHCONTRAST_ON: {GUIDef.HIGHCONTRAST_ON}");
            }

            change = 0;
            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ENLARGE, out change))
            {
                GUIDef.ENLARGE_ON = (change != 0);
                FSLogger.Debug($"GUIDef.ENLARGE_ON: {GUIDef.ENLARGE_ON}");
            }
        }

        // This function is for high contrast mode
        private void OnHighContrastChanged()
        {
            // High contrast swaps the shared background image for a flat dark grey; the background
            // is cleared first so the image and colour do not combine.
            if (GUIDef.HIGHCONTRAST_ON)
            {
                launcherNoPreviewBackground.ClearBackground();
                launcherNoPreviewBackground.BackgroundColor = new Color(0.16078432f, 0.16078432f, 0.16078432f, 1f);
                acceleratorBackground.ClearBackground();
                acceleratorBackground.BackgroundColor = new Color(0.16078432f, 0.16078432f, 0.16078432f, 1f);
            }

            else
            {   
                launcherNoPreviewBackground.ClearBackground();
                acceleratorBackground.ClearBackground();
                launcherNoPreviewBackground.BackgroundImage = GUIDef.EDEN_COMMON_BG;
                acceleratorBackground.BackgroundImage = GUIDef.EDEN_COMMON_BG;
            }
        }

        /// <summary>
        /// Applies a live setting change. Temporary focus is popped, the views restyle with
        /// TtsEnabled held false, and then the same focus state is forced through DoFocusTransition
        /// so every view re-applies it. Any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.HIGHCONTRAST:
                    GUIDef.HIGHCONTRAST_ON = (changedValue != 0);

                    //reset edenview
                    bool ttsEnabled = TtsEnabled;
                    TtsEnabled = false;
                    PopFocus();
                    OnHighContrastChanged();
                    launcherView.OnHighContrastChanged();
                    acceleratorView.OnHighContrastChanged();
                    contentView.OnHighContrastChanged();
                    TtsEnabled = ttsEnabled;

                    DoFocusTransition(focusedViewType, true);
                    break;
                case FSConfigAdapter.IntKey.ENLARGE:
                    GUIDef.ENLARGE_ON = (changedValue != 0);

                    //reset edenview
                    bool ttsEnabled1 = TtsEnabled;
                    TtsEnabled = false;
                    PopFocus();
                    launcherView.OnEnlargeChanged();
                    acceleratorView.OnEnlargeChanged();
                    contentView.OnEnlargeChanged();
                    TtsEnabled = ttsEnabled1;

                    DoFocusTransition(focusedViewType, true);
                    break;
                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        /// <summary>
        /// Only the two menu focus types count as a visible menu; popups do not.
        /// </summary>
        internal bool IsMenuVisible()
        {
            return focusedViewType.Type == FocusType.AcceleratorMenu || focusedViewType.Type == FocusType.LauncherMenu;
        }

        internal bool IsMessageBoxVisible()
        {
            return MessageBoxView.Instance.IsVisible();
        }

        internal bool IsMovingMode()
        {
            return launcherView?.IsMovingMode() == true;
        }

        internal void ResetLastDownKeyOnLauncher()
        {
            launcherView?.ResetLastDownKey();
        }

        internal bool IsLastDownKeyOnLauncher()
        {
            return launcherView?.IsLastDownKey() == true;
        }

        /// <summary>
        /// Expects the switch-status config to be JSON with "state" and "reason" fields and returns
        /// true only for the reason "bydown". Malformed text or a missing field throws inside the
        /// try and yields false.
        /// </summary>
        internal bool CheckSwitchByDownKey()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.EDEN_SWITCH_STATUS, out string state);

            try
            {
                JObject json = JObject.Parse(state);
                string s_state = json["state"].ToString();
                string s_reason = json["reason"].ToString();
                FSLogger.Debug("state:" + s_state + " reason:" + s_reason);
                if (s_reason == "bydown")
                    return true;
            }
            catch (Exception)
            {
                FSLogger.Error("json parsing error! json value = " + state);
            }
            return false;
        }

        internal bool IsMotionPlaying()
        {
            return false; // we don't support motion in eden now
        }

        /// <summary>
        /// True only when the agree value is exactly 1; any other value, including 0, gives false.
        /// </summary>
        internal bool CheckWizardAgree()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EDENVIEW_AGREE, out int disclaimer);
            FSLogger.Debug($"Disclaimer agree : {disclaimer}");
            return (disclaimer == 1) ? true : false;
        }

        /// <summary>
        /// True if either the launcher or the accelerator reports the tile on screen; content tiles
        /// are not checked.
        /// </summary>
        internal bool IsOnScreen(Tile tile)
        {
            return launcherView?.IsOnScreen(tile) == true || acceleratorView?.IsOnScreen(tile) == true;
        }

        internal FocusState GetFocusViewType()
        {
            return focusedViewType;
        }

        internal void SetTileViewFactory(TileViewFactory tileViewFactory)
        {
            this.tileViewFactory = tileViewFactory;
        }

        internal TileViewFactory GetTileViewFactory()
        {
            return tileViewFactory;
        }

        /// <summary>
        /// First half of every hide. It runs only while the launcher background is visible: it
        /// clears the shown flags, hides the popups and widgets and tells each view to hide.
        /// </summary>
        private void OnHideBeforeAnimaiton()
        {
            if (launcherBackground.Visibility == true)
            {
                shown = false;
                windowFocused = false;
                MessageBoxView.Instance.Hide();
                ToastImagePopupView.Instance.Hide();
                ToastInputTextPopupView.Instance.Hide();
                HideExternalWidget(); // hide external widget regardless its visibility
                launcherView?.OnHide();
                acceleratorView?.OnHide();
                contentView?.OnHide();
                isFocusInContentsBrowser = false;
            }
        }

        /// <summary>
        /// Second half of every hide: sets the backgrounds to the hidden opacity, lets the visible
        /// views finish, drops focus to None, records the "none" status and clears the cold-boot
        /// flag for the next show.
        /// </summary>
        private void OnHideAfterAnimation()
        {
            launcherBackground.Opacity = HiddenBackgroundOpacity;
            contentBackground.Opacity = HiddenBackgroundOpacity;
            commonBackground.Opacity = HiddenBackgroundOpacity;

            if (commonBackground.Visibility == true)
            {
                acceleratorView.OnHideAfterAnimation();
            }

            if (rootLayout.Visibility == true && showContentView)
            {
                contentView.OnHideAfterAnimation();
            }

            if (launcherBackground.Visibility == true)
            {
                launcherView.OnHideAfterAnimation();
                // Leaving focus at None means the next FocusTo or SetFocus starts from a clean
                // state.
                DoFocusTransition(new FocusState(FocusType.None));
            }
            SetEdenShowStatus("none");
            FocusManager.Instance.ClearFocus();
            isColdBoot = false;
        }

        /// <summary>
        /// Flushes a queued focus once UI updates resume, but only while the view is shown.
        /// </summary>
        public void EnableUiUpdate()
        {
            if (shown)
            {
                // Update focus
                CheckDelayedFocus();
            }
        }

        public void DisableUiUpdate() { }

        // Called when focus actually changes
        public void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            // Hide popups after popup focus is lost
            if (oldFocus.Type == FocusType.Popup && newFocus.Type != FocusType.Popup)
            {
                MessageBoxView.Instance.Hide();
                ToastImagePopupView.Instance.Hide();
                ToastInputTextPopupView.Instance.Hide();
                HideExternalWidget(); // hide external widget regardless its visibility
                PopupVisibilityChanged?.Invoke(false);

                if (shown)
                {
                    commonBackground.Opacity = 1f;
                    launcherBackground.Opacity = 1f;
                    if (showContentView) contentBackground.Opacity = 1f;
                }
            }

            // Apply dim if popup just gained focus
            if (oldFocus.Type != FocusType.Popup && newFocus.Type == FocusType.Popup)
            {
                PopupVisibilityChanged?.Invoke(true);
                if (newFocus is PopupState popupState)
                {
                    switch (popupState.DimType)
                    {
                        case DimType.NONE:
                            commonBackground.Opacity = 0f;
                            launcherBackground.Opacity = 0f;
                            if (showContentView) contentBackground.Opacity = 0f;
                            break;
                        case DimType.TRANSPERENT:
                            commonBackground.Opacity = 1f;
                            launcherBackground.Opacity = 1f;
                            if (showContentView) contentBackground.Opacity = 1f;
                            break;
                        case DimType.DIMMED:
                            commonBackground.Opacity = 1f;
                            launcherBackground.Opacity = 1f;
                            if (showContentView) contentBackground.Opacity = 1f;
                            break;
                        default:
                            commonBackground.Opacity = 1f;
                            launcherBackground.Opacity = 1f;
                            if (showContentView) contentBackground.Opacity = 1f;
                            break;
                    }
                }
                else
                {
                    commonBackground.Opacity = 1f;
                    launcherBackground.Opacity = 1f;
                    if (showContentView) contentBackground.Opacity = 1f;
                }
            }
        }

        /// <summary>
        /// Stored until the next OnMidResume, which uses it to skip show animation and then clears
        /// it.
        /// </summary>
        internal void SetLowMemory(bool isLowMemory)
        {
            lowMemory = isLowMemory;
        }

        /// <summary>
        /// Consumed by the next LauncherFocusChange that has neighbours to preload.
        /// </summary>
        public void SetResumeFlag(bool flag)
        {
            resumeFlag = flag;
        }

        public int GetPageCount()
        {
            return AcceleratorPageCount;
        }

        public int GetContentLayerCount()
        {
            return ContentLayerCount;
        }

        public void ApplyRatioToView()
        {
            // Function deprecated, kept for maintain form factor.
        }

        public void ShowRootView()
        {
            rootLayout.Show();
        }

        /// <summary>
        /// A shown view is first hidden without animation so focus and popups are reset before the
        /// root itself is hidden.
        /// </summary>
        public void HideRootView()
        {
            if (shown)
            {
                HideNoAnimation();
            }
            rootLayout.Hide();
        }

        /// <summary>
        /// Loads the accelerator with no direction; the second argument is true when the controller
        /// resolved from the singleton reports it is not shown.
        /// </summary>
        public void LoadAccelerator()
        {
            acceleratorView.LoadAccelerator(FocusMoveDirection.None, !Singleton.Resolve<ViewController>().IsShown());
        }

        public void LoadContent()
        {
            contentView?.LoadContent(0);
        }

        public void SubscribeViewKeyEvent()
        {
            launcherView.SubscribeKeyEvent();
            acceleratorView.SubscribeKeyEvent();
            contentView?.SubscribeKeyEvent();
        }

        public void UnSubscribeViewKeyEvent()
        {
            launcherView.UnSubscribeKeyEvent();
            contentView?.UnSubscribeKeyEvent();
            acceleratorView.UnSubscribeKeyEvent();
        }

        /// <summary>
        /// Duplicate registration throws, so each widget appears in the list at most once.
        /// </summary>
        public void RegisterWidget(ExternalWidget widget)
        {
            if (listWidget.Contains(widget))
            {
                throw new Exception(string.Format("Widget({0}) is already registered in BPI", widget));
            }
            else
            {
                listWidget.Add(widget);
            }
        }

        /// <summary>
        /// Unregistering a widget that is not in the list throws.
        /// </summary>
        public void UnregisterWidget(ExternalWidget widget)
        {
            if (!listWidget.Contains(widget))
            {
                throw new Exception(string.Format("Widget({0}) isn't in BPI", widget));
            }
            else
            {
                listWidget.Remove(widget);
            }
        }

        /// <summary>
        /// Lets external widgets drive the same popup focus and dimming as the built-in popups.
        /// </summary>
        public void ChangeVisible(bool visible, bool ani, DimType type)
        {
            HandlePopupVisibleChange(visible, ani, type);
        }

        /// <summary>
        /// Iterates over a copy, so a widget's OnHide can register or unregister widgets without
        /// changing the list being enumerated.
        /// </summary>
        private void HideExternalWidget()
        {
            List<ExternalWidget> copy = new List<ExternalWidget>(listWidget);
            copy.ForEach(item => item.OnHide());
        }
    }
}
