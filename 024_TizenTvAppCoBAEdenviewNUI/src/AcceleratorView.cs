/*
 * Manages the accelerator area for the currently selected parent tile. It keeps one
 * AcceleratorPageView per AcceleratorPageViewModel, creating each lazily in LoadAccelerator,
 * caching it in pageViews and swapping between cached views when Switch or a view-model diff
 * changes the parent tile. Visibility is derived from four flags (resumed, hidden by launcher,
 * non-empty, hidden by content), and NotifyVisibilityChange passes only actual transitions to the
 * current page view. Focus transitions from the view controller drive base-view hiding, dimming,
 * the launcher-menu slide animations and a popup disabler overlay. CreateViews must run before the
 * other members because it creates bgLayout and the animations they use without null checks, and
 * Destroy releases timers, the static handler, page views and animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Hosts the accelerator page views inside the parent layout handed to CreateViews and reacts
    /// to focus changes through IFocusActor.OnFocusTransition.
    /// </summary>
    class AcceleratorView : FSViewBase, IFocusActor {
        private AcceleratorViewModel acceleratorVM = null;
        private Layout bgAccelerator = null;
        private Layout bgLayout = null;
        private AcceleratorMenu menu = null;
        private Action menuHideCallback = null;
        Animation baseViewSwapOutAni = null;
        FluxAnimation onLauncherMenuShowAni = null;
        FluxAnimation onLauncherMenuHideAni = null;
        AcceleratorPageView currPageView = null; // Current page view
        /// <summary>
        /// Cache of page views keyed by their view model; entries are added only in LoadAccelerator
        /// and removed only by Destroy, so revisiting a parent tile reuses its existing view.
        /// </summary>
        Dictionary<AcceleratorPageViewModel, AcceleratorPageView> pageViews = new Dictionary<AcceleratorPageViewModel, AcceleratorPageView>();
        /// <summary>
        /// Starts with the 200 ms no-resume interval; SetPreloadTimer switches it to 2020 ms for
        /// the resume case before the next Start.
        /// </summary>
        Timer preloadTimer = new Timer(NoResumePreloadTime);
        private static readonly uint ResumePreloadTime = 2020;
        private static readonly uint NoResumePreloadTime = 200;
        /// <summary>
        /// Fires after 1 ms and, because its Tick returns false, only once per Start; OnShow stops
        /// it early if the show arrives first.
        /// </summary>
        Timer preShowTimer = new Timer(1);
        /// <summary>
        /// Set by Preload and consumed and cleared by the preload timer tick, so a later Preload
        /// before the tick replaces the pending list.
        /// </summary>
        List<Tile> scheduledPreloadTiles = null;
        // visible state
        private bool lastVisible = false;
        private bool isResumed = false;
        /// <summary>
        /// True while the current page's data list has items; set in LoadAccelerator and reset in
        /// CreateViews and OnHideAfterAnimation, which makes the next load treat the page as newly
        /// shown.
        /// </summary>
        private bool UINotEmpty = false;
        private bool isHiddenByLauncher = false;
        private bool isHiddenByContent = false;
        /// <summary>
        /// Mirrors bgLayout.Opacity; always written through the IsBackgroundOpacityZero property so
        /// the flag and the opacity stay in step.
        /// </summary>
        private bool isBackgroundOpacityZero = true;
        // pop up disabler
        View disablerView = null;

        public AcceleratorView (AcceleratorViewModel vm) {
            acceleratorVM = vm;
            // Returning false makes the tick one-shot; the list is cleared after preloading so a
            // stray tick does nothing.
            preloadTimer.Tick += (obj, args) => {
                if (scheduledPreloadTiles != null) {
                    PreloadScheduledTiles ();
                    scheduledPreloadTiles = null;
                }
                return false;
            };
            // Makes the background opaque once the pre-show delay has passed.
            preShowTimer.Tick += (obj, args) => {
                IsBackgroundOpacityZero = false;
                return false;
            };
            // Subscribes to a static event, so the event keeps this instance referenced until
            // Destroy removes the handler.
            AcceleratorTileWrapper.SelectHandler += SpecialTileViewSelectHandler;
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        internal void OnRelayout() {
            // Resets the background layout's vertical position before every cached page view lays
            // itself out again.
            bgLayout.UnitPositionY = 0;
            foreach (var pageView in pageViews) {
                pageView.Value.OnRelayout ();
            }
        }

        /// <summary>
        /// Requires the parent to be a Layout; otherwise it logs and returns without building
        /// anything.
        /// </summary>
        internal override void CreateViews (object parent) {
            bgAccelerator = parent as Layout;
            if (bgAccelerator == null) {
                FSLogger.Error ("parentObj is null");
                return;
            }
            // Create background layout
            bgLayout = new Layout (LayoutTypes.Fixed)
            {
                UnitSize = new UnitSize(GUIDef.ACCELERATOR_WIDTH, GUIDef.ACCELERATOR_HEIGHT),
                UnitPosition = new UnitPosition(0, 0),
            };
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Free;
            bgLayout.LayoutParam.ItemGap = 0;
            // The property setter also writes bgLayout.Opacity, so this must follow the creation
            // of bgLayout; the background stays transparent until pre-show or show makes it
            // opaque.
            IsBackgroundOpacityZero = true;  // Start by zero, set to 1 when preshow, visible when show

            // Create views
            bgAccelerator.Add (bgLayout);
            // The layout is updated and then hidden; OnShow later calls Show on it.
            bgLayout.UpdateLayout ();
            bgLayout.Hide ();
            OnHighContrastChanged ();
            OnEnlargeChanged ();
            UINotEmpty = false;
            // The swap-out animation and both launcher-menu animations are created here;
            // ShowBaseView, HideBaseView and StopAllAnimations clear them directly, so those calls
            // depend on CreateViews having run.
            baseViewSwapOutAni = new AnimationExtension (400);
            baseViewSwapOutAni.DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_BASIC;
            onLauncherMenuShowAni = new FluxAnimation (750);
            // StopFinal is set on both launcher-menu animations, the show one at 750 and the hide
            // one at 500.
            onLauncherMenuShowAni.EndAction = Animation.EndActions.StopFinal;
            onLauncherMenuHideAni = new FluxAnimation (500);
            onLauncherMenuHideAni.EndAction = Animation.EndActions.StopFinal;
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        public void UpdateSizeOfViews () {
            // Disposes the old Size2D before assigning a new one built from the current GUIDef
            // width and height, then lets each page view resize.
            bgLayout.Size2D.Dispose();
            bgLayout.Size2D = new Size2D(GUIDef.ACCELERATOR_WIDTH, GUIDef.ACCELERATOR_HEIGHT);
            foreach (var pageView in pageViews) {
                pageView.Value.UpdateSizeOfViews ();
            }
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        public void OnEnlargeChanged () {
            foreach (var pageView in pageViews) {
                pageView.Value.OnEnlargeChanged ();
            }
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        public void OnHighContrastChanged () {
            foreach (var pageView in pageViews) {
                pageView.Value.OnHighContrastChanged ();
            }
        }

        /* Used only in family Accelerator AcceleratorView, not in SpecialTileView pageView */
        private void NotifyVisibilityChange () {
            // Forwards only real changes: for example, OnShow with an empty page leaves IsVisible
            // false, so last and lastVisible are both false and the page view is not notified.
            var last = lastVisible;
            lastVisible = IsVisible ();
            if (last != lastVisible) {
                currPageView?.NotifyVisibilityChange (); // Only for Accelerator
            }
        }

        /***********************************
         * UI related
         **********************************/
        /* Used only in family Accelerator AcceleratorView, not in SpecialTileView pageView */
        internal void OnPreShow()
        {
            FSLogger.Debug("AcceleratorView.OnPreShow");
            // The background becomes opaque on the timer tick, or immediately in OnShow if the
            // show comes before the tick.
            preShowTimer.Start ();
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        internal override void OnShow (bool withAni) {
            FSLogger.Debug ($"AcceleratorView.OnShow, withAni = {withAni}");

            bgLayout.Show ();
            // If pre-show was started but has not fired yet, the timer is cancelled and the
            // background made opaque at once so it is not left transparent.
            if (preShowTimer.IsRunning ()) {
                preShowTimer.Stop ();
                IsBackgroundOpacityZero = false;
            }
            // Every cached page view updates its video area, not only the current one.
            foreach (var pageView in pageViews) {
                pageView.Value.UpdateVideoArea (true);// Only for Accelerator, should not effect SpecialTile
            }
            // The page-level show is skipped when the page has no data or the view controller is
            // in moving mode.
            if (UINotEmpty && !Singleton.Resolve<ViewController>().IsMovingMode ()) {
                currPageView.OnShow (withAni);  // To trigger AcceleratorTileWrapper's OnShow called both SpecialTileView and AcceleratorView via NotifyVisibilityChange
            }
            // Set before the notification so IsVisible can become true in the
            // NotifyVisibilityChange call below.
            isResumed = true;

            // Trigger VisibilityChanged event of Accelerator or SpecialTileView
            NotifyVisibilityChange (); // Only for Accelerator, should not effect SpecialTile
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        internal override void OnHide () {
            FSLogger.Debug ("AcceleratorView.OnHide");

            // Stop specific timers
            preShowTimer.Stop();
            // A pending preload is dropped here; the timer is started again only by a later
            // Preload call.
            preloadTimer.Stop();

            // Logics
            StopAllAnimations();
            if (UINotEmpty) {
                // Only the current page is hidden and its video area cleared, and only if it had
                // content.
                currPageView.OnHide ();
                currPageView.UpdateVideoArea (false);  // Only for Accelerator, should not effect SpecialTile
            }
            isResumed = false;

            // Trigger VisibilityChanged event of Accelerator or SpecialTileView
            NotifyVisibilityChange (); // Only for Accelerator, should not effect SpecialTile
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        internal void OnWindowUnfocused () { // May not used
        }

        /* Used only in family Accelerator AcceleratorView, not in SpecialTileView pageView */
        internal void OnHideAfterAnimation () {
            FSLogger.Debug ("AcceleratorView.OnHideAfterAnimation");
            // Makes the background transparent again and clears UINotEmpty, so the next
            // LoadAccelerator takes the not-shown-to-shown branch and calls ShowBaseView and
            // SwapIn.
            IsBackgroundOpacityZero = true;
            foreach (var pageView in pageViews) {
                pageView.Value.OnHideAfterAnimation ();     // Only for Accelerator, should not effect SpecialTile
            }
            UINotEmpty = false;

            // With the wall flag set and not in style-only preview, the controller's wall title is
            // hidden if it exists.
            if (GUIDef.THE_WALL_FLAG && !GUIDef.STYLE_ONLY_PREVIEW) {
                Singleton.Resolve<ViewController>().wallStateTitle?.Hide();
            }
            // bgLayout itself is hidden only when the wall flag is off; with the flag on it stays
            // shown and, in style-only preview, a config string is written instead.
            if (!GUIDef.THE_WALL_FLAG) {
                bgLayout.Hide();
            }
            else {
                if (GUIDef.STYLE_ONLY_PREVIEW) {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.FS_QA_HIDE_BOTTOM_SHADOW_ANIMATION, "HideBottomShadowAnimation");
                }
            }
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        internal override Tile GetFocusedTile() {
            // Delegates to the current page view, which is assigned by the first LoadAccelerator
            // that finds a current tile.
            return currPageView.GetFocusedTile ();
        }

        internal Tile GetFocusedParentTile() {
            // Returns the parent tile held by the view model, not a tile inside the page.
            return acceleratorVM.GetCurrentTile ();
        }

        /***********************************
         * Destroyers
         **********************************/
        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        public void Destroy () {
            // Timers are stopped and disposed first so no tick can run against the objects
            // released below.
            preShowTimer.Stop();
            preShowTimer.Dispose();
            preShowTimer = null;
            preloadTimer.Stop();
            preloadTimer.Dispose();
            preloadTimer = null;

            // Removes the static handler added in the constructor.
            AcceleratorTileWrapper.SelectHandler -= SpecialTileViewSelectHandler;

            menu?.Dispose();
            menu = null;
            currPageView = null;
            foreach (var pageView in pageViews) {
                // For each cached entry the view model is cleared, the CreateMenu callback
                // detached and the view destroyed, before the dictionary is emptied.
                pageView.Key.Clear(); // VM's function, should not effect SpecialTile
                pageView.Value.CreateMenu = null;
                pageView.Value.Destroy ();
            }
            pageViews.Clear();

            // Destroy animations
            if (baseViewSwapOutAni != null) {
                baseViewSwapOutAni.Clear();
                baseViewSwapOutAni.Dispose();
            }
            if (onLauncherMenuShowAni != null) {
                onLauncherMenuShowAni.Clear();
                onLauncherMenuShowAni.Dispose();
            }
            if (onLauncherMenuHideAni != null) {
                onLauncherMenuHideAni.Clear();
                onLauncherMenuHideAni.Dispose();
            }
            // The background layout is removed from its parent before being disposed.
            bgAccelerator.Remove (bgLayout);
            bgLayout.Dispose ();
        }

        /***********************************
         * Events
         **********************************/
        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        public override void OnNotify (FSViewModelEventArgs args) {
            FSLogger.Debug ("Accelerator Get Notified: " + args.ToString());
            switch (args.Type) {
                case FSEventArgs.FSEventType.ViewModelDiffFinished:
                {
                    // A finished diff reloads the accelerator unless the launcher is hiding it;
                    // preventSwap is true when the controller is not shown, so no swap animation
                    // plays.
                    if (!isHiddenByLauncher) {
                        LoadAccelerator (ViewController.FocusMoveDirection.None, !Singleton.Resolve<ViewController> ().IsShown ());
                    }
                    break;
                }
                case FSEventArgs.FSEventType.ViewModelFocusableChange:
                {
                    // When focusable state changes while the current page holds focus, focus moves
                    // back to the launcher; with no current page the null-conditional yields false
                    // and only an error is logged.
                    if (currPageView?.HasFocus() ?? false) {
                        Singleton.Resolve<ViewController>().FocusToLauncher();
                    }
                    else {
                        FSLogger.Error ("Current focus is not on Accelerator, no need to focus back to Launcher");
                    }
                    break;
                }
            default:
                break;
            }
        }

        private void LauncherMoveModeStarted () {
            FSLogger.Debug ("LauncherMoveModeStarted");
            // Base view is hidden and the launcher flag set before visibility is recomputed, so
            // IsVisible turns false.
            HideBaseView (false);
            isHiddenByLauncher = true;
            NotifyVisibilityChange ();
        }

        private void FocusedToLauncherMenu () {
            FSLogger.Debug ("AcceleratorView.FocusedToLauncherMenu");
            // Both launcher-menu animations are cleared first so a running hide animation cannot
            // fight this show.
            onLauncherMenuHideAni.Clear ();
            onLauncherMenuShowAni.Clear ();
            // Slides bgAccelerator's UnitPositionY to GUIDef.COMMON_HEIGHT and fades its opacity
            // to 0 with the timings given, while the launcher background is shown.
            onLauncherMenuShowAni.AnimateTo (bgAccelerator, "UnitPositionY", GUIDef.COMMON_HEIGHT, 167, 750, GUIDef.ALPHAFUNCTION_BASIC);
            onLauncherMenuShowAni.AnimateTo (bgAccelerator, "Opacity", 0, 167, 300, GUIDef.ALPHAFUNCTION_BASIC);
            onLauncherMenuShowAni.Play ();
            isHiddenByLauncher = true;
            // Background
            Singleton.Resolve<ViewController>().ShowLauncherBackground (true);
            NotifyVisibilityChange ();
        }

        /// <summary>
        /// Undoes FocusedToLauncherMenu or move mode: with animation it fades and slides back only
        /// if the page has content, otherwise it snaps position and opacity; isHiddenByLauncher is
        /// cleared in every branch.
        /// </summary>
        public void RestoreBasePosition (bool bAni = true) {
            onLauncherMenuHideAni.Clear ();
            onLauncherMenuShowAni.Clear ();
            FSLogger.Debug ($"UINotEmpty {UINotEmpty}");
            if (bAni) {
                if (UINotEmpty) {
                    FSLogger.Debug($"UINotEmpty {UINotEmpty}");
                    Singleton.Resolve<ViewController>().ShowLauncherBackground (false);
                    // Animte accelerator background and move up 100
                    onLauncherMenuHideAni.AnimateTo (bgAccelerator, "Opacity", 1, 167, 500, GUIDef.ALPHAFUNCTION_BASIC);
                    onLauncherMenuHideAni.AnimateTo (bgAccelerator, "UnitPositionY", 0, 167, 500, GUIDef.ALPHAFUNCTION_BASIC);
                    onLauncherMenuHideAni.Play ();
                } else {
                    FSLogger.Debug($"UINotEmpty {UINotEmpty}");
                    Singleton.Resolve<ViewController>().ShowLauncherBackground (true);
                    // An empty accelerator is left transparent with the launcher background shown,
                    // but its position is still reset so a later show starts at the base position.
                    bgAccelerator.Opacity = 0;
                    bgAccelerator.UnitPositionY = 0;
                }
            } else {
                // Without animation the position snaps to 0 and ShowBaseView or HideBaseView sets
                // opacity and clears any pending animations.
                bgAccelerator.UnitPositionY = 0;
                if (UINotEmpty) {
                    FSLogger.Debug($"UINotEmpty {UINotEmpty}");
                    // Only if accelerator is not empty show it, or the background transparent
                    ShowBaseView ();
                } else {
                    FSLogger.Debug($"UINotEmpty {UINotEmpty}");
                    HideBaseView ();
                }
            }
            isHiddenByLauncher = false;

            // Trigger VisibilityChanged event of Accelerator or SpecialTileView
            NotifyVisibilityChange ();
        } // Only for Accelerator

        /***********************************
         * Members to be invoked by ViewController
         **********************************/
        internal void Init (Tile selected, bool isShown) {
            // The parent tile must be set first because LoadAccelerator reads it back through
            // GetCurrentTile.
            using (var _ = new CheckTime ("AcceleratorView.Init, set parent tile"))
                acceleratorVM.SetParentTile (selected);
            using (var _1 = new CheckTime ("AcceleratorView.Init, LoadAccelerator"))
                LoadAccelerator (ViewController.FocusMoveDirection.None, !isShown);
        }

        /// <summary>
        /// Returns false without trying when there is no current page or the page is not focusable;
        /// otherwise the page's own result is returned.
        /// </summary>
        internal bool TrySetFocus (Tile focusTile) {
            FSLogger.Debug ("TrySetFocus(Tile focusTile)");
            if (currPageView == null) {
                FSLogger.Debug("Currrnt page view is null!");
                return false;
            }
            if (!currPageView.IsPageFocusable ()) {
                FSLogger.Debug ("Current page view is not focusable");
                return false;
            }
            return currPageView.TrySetFocus (focusTile);
        }

        /// <summary>
        /// Same guards as the Tile overload, but without a result.
        /// </summary>
        internal void TrySetFocus (bool withDefaultFocus) {
            FSLogger.Debug ("TrySetFocus(bool withDefaultFocus)");
            if (currPageView == null) {
                FSLogger.Debug ("Current page view is null");
                return;
            }
            if (!currPageView.IsPageFocusable ()) {
                FSLogger.Debug ("Current page view is not focusable");
                return;
            }
            currPageView.TrySetFocus(withDefaultFocus);
        }

        private void PreloadScheduledTiles () {
            foreach (var tile in scheduledPreloadTiles) {
                // Each scheduled tile is preloaded as a parent tile, always with false as the
                // second argument.
                acceleratorVM.PreloadParentTile (tile, false);
            }
        }

        /// <summary>
        /// Stores the tiles and starts the preload timer, so preloading happens after 200 ms or
        /// 2020 ms depending on SetPreloadTimer.
        /// </summary>
        internal void Preload (List<Tile> tiles) {
            scheduledPreloadTiles = tiles;
            preloadTimer.Start ();
        }

        internal void Switch (Tile selected, ViewController.FocusMoveDirection direction = ViewController.FocusMoveDirection.None) {
            // A null tile is logged as an exception and the current accelerator is left as it was.
            if (selected == null) {
                FSLogger.Exception (new Exception ("Can't switch accelerator to null parent"));
                return;
            }
            FSLogger.Debug ("Select Tile = " + selected.ID);
            acceleratorVM.SetParentTile (selected);
            LoadAccelerator(direction, !Singleton.Resolve<ViewController>().IsShown());
        }

        /// <summary>
        /// Makes the page view for the view model's current tile current, creating it if needed,
        /// then picks one of four show/hide paths from whether content was shown before and is
        /// shown now; preventSwap suppresses the swap animations.
        /// </summary>
        internal void LoadAccelerator(ViewController.FocusMoveDirection direction, bool preventSwap = false) {
            FSLogger.Debug($"LoadAccelerator delayShowPageView = {preventSwap}");
            // Kept so the previous page can be swapped out after currPageView is replaced.
            AcceleratorPageView lastPageView = currPageView; // Save old page view

            // Get current parent tile
            Tile currentTile = acceleratorVM.GetCurrentTile();
            // Without a current tile currPageView stays unchanged and no visibility notification
            // is sent.
            if (currentTile == null) {
                FSLogger.Debug("ViewModel is not initialized.");
                return;
            }
            FSLogger.Debug ("Switch to " + currentTile.CurrentElement?.Title + " id = "+ currentTile.ID);

            // Get/Create current page view from current parent tile
            AcceleratorPageViewModel currentViewModel = acceleratorVM.FindPageViewModel (currentTile);
            using (var _ = new CheckTime ("LoadAccelerator, new page view")) {
                currPageView = pageViews.GetOrDefault(currentViewModel);
                // A new page view is built into bgLayout, given the CreateMenu callback and reset
                // with default focus before it is cached, so cached views are already initialised.
                if (currPageView == null) { // If not existed, create a new AcceleratorPageView corresponding to current viewModel
                    currPageView = new AcceleratorPageView (this, currentViewModel);
                    currPageView.CreateViews (bgLayout);
                    currPageView.CreateMenu = CreateMenu;
                    currPageView.ResetViews(needDefaultFocus: true);
                    pageViews.Add(currentViewModel, currPageView);
                }
            }
            // Press feedback is turned off only for the tile whose ID equals "s/setting".
            currPageView.SetPressFeedbackEnable(!currentTile.ID.Equals("s/setting"));

            // Show accelerator
            bool uiShown = UINotEmpty;
            // Example: previous data count 0 and new count 3 gives uiShown false and UINotEmpty
            // true, so the first branch shows the base view and swaps the page in with no
            // direction.
            UINotEmpty = (currentViewModel.GetDataList().Count > 0);
            if (!uiShown && UINotEmpty) {
                FSLogger.Debug ("!uiShown && shouldBeShown");
                ShowBaseView ();
                if (!preventSwap)
                    currPageView.SwapIn (ViewController.FocusMoveDirection.None, AcceleratorPageView.ShowAnimationMode.Normal);
            } else if (uiShown && UINotEmpty) {
                FSLogger.Debug ("uiShown && shouldBeShown");
                // When both old and new are non-empty, the swap runs if the page changed or the
                // controller reports exactly one page; the same page with several pages gets no
                // animation.
                if (Singleton.Resolve<ViewController> ().GetPageCount () == 1 || lastPageView != currPageView) {
                    if (!preventSwap) {
                        lastPageView.SwapOut (direction, AcceleratorPageView.ShowAnimationMode.Normal);
                        currPageView.SwapIn (direction, AcceleratorPageView.ShowAnimationMode.Normal);
                    }
                } else {
                    FSLogger.Debug ("Same page, don't animate");
                }
            } else if (uiShown && !UINotEmpty) {
                FSLogger.Debug ("uiShown && !shouldBeShown");
                // Content disappeared: the base view is hidden, and unless swapping is prevented
                // the old page's video area is cleared before it swaps out.
                HideBaseView (Singleton.Resolve<ViewController>().IsShown());
                if (!preventSwap) {
                    lastPageView.UpdateVideoArea (false); // nothing to show!
                    lastPageView.SwapOut (ViewController.FocusMoveDirection.None, AcceleratorPageView.ShowAnimationMode.Normal);
                }
            } else {
                FSLogger.Debug ("Accelerator did not exist before and now");
            }

            // Trigger VisibilityChanged event of Accelerator or SpecialTileView
            NotifyVisibilityChange ();
        }

        /// <summary>
        /// Makes the accelerator opaque, hides the launcher background and clears all three
        /// animations so none of them overrides the opacity just set.
        /// </summary>
        private void ShowBaseView () {
            FSLogger.Debug ("ShowBaseView");
            bgAccelerator.Opacity = 1;
            Singleton.Resolve<ViewController>().ShowLauncherBackground (false);
            baseViewSwapOutAni.Clear ();
            onLauncherMenuHideAni.Clear ();
            onLauncherMenuShowAni.Clear ();
        }

        /// <summary>
        /// Opposite of ShowBaseView: transparent accelerator, launcher background shown and all
        /// three animations cleared.
        /// </summary>
        private void HideBaseView (bool withAni = true) {
            bgAccelerator.Opacity = 0;
            Singleton.Resolve<ViewController>().ShowLauncherBackground (true);
            FSLogger.Debug ("HideBaseView");
            baseViewSwapOutAni.Clear ();
            onLauncherMenuHideAni.Clear ();
            onLauncherMenuShowAni.Clear ();
        }

        internal bool ShowFocusedItemMenu () {
            return currPageView?.ShowFocusedItemMenu () ?? false;
        }

        /// <summary>
        /// Shape of the CreateMenu callback that page views invoke to open a tile's menu.
        /// </summary>
        internal delegate void CreateMenuDelegate (TileViewModel tile, UnitPosition position,
            Tuple <int, int> width, Action hideAction = null);

        internal delegate void DestroyMenuDelegate (AcceleratorPageView sender);

        /* Override both in family Accelerator AcceleratorView and SpecialTileView */
        internal void CreateMenu (TileViewModel tile, UnitPosition position, Tuple<int,int> width, Action hideCallback) {
            FSLogger.Debug ("AcceleratorView CreateMenu, Enter!");
            var menuData = tile?.CurrentElement?.MenuData;
            // Returns silently for a null tile, a null element or empty menu data.
            if (menuData == null || menuData.Count <= 0) { return; }
            bool isShowDimming = false;
            if (tile?.CurrentElement?.UiExtension != null) {
                // Dimming is shown only when the element's UI extension converts to a wrapper
                // extension whose dim field is true.
                var ext = tile.CurrentElement.UiExtension.ToObject<AcceleratorTileWrapper.AcceleratorTileWrapperExtension>();
                isShowDimming = ext?.dim == true;
            }
            if (menu != null) {
                menu.Dispose ();
                menu = null;
            }
            menu = new AcceleratorMenu (menuData, bgLayout);
            // Returning from the menu pops the controller's focus stack.
            menu.MenuReturned = () => Singleton.Resolve<ViewController>().PopFocus();
            // The hide callback is kept until the menu reports destruction through
            // MenuOnDestroyed.
            menuHideCallback = hideCallback;
            menu.Destroyed = MenuOnDestroyed;
            menu.SetPosition (position);
            menu.ShowMenu (isShowDimming);
            menu.TrySetFocus ();
            // tile is non-null here because the menu-data check above returned for a null tile.
            Singleton.Resolve<ViewController>().OnAcceleratorMenuFocusGained (tile.Tile);
            FSLogger.Debug ("AcceleratorView CreateMenu succeeded!");
        }

        private void MenuOnDestroyed () {
            // The callback is invoked and then cleared, so each stored callback runs at most once.
            menuHideCallback?.Invoke ();
            menuHideCallback = null;
        }

        /* Override both in family Accelerator AcceleratorView and SpecialTileView, not used */
        public void OnMessageBoxVisibleChange (bool bVisible) {
            // When a message box closes, focus handling is handed back to the current page.
            if (!bVisible) {
                currPageView.OnFocused (true);
            }
        }

        /// <summary>
        /// The overlay is created once, black at 0.2 alpha filling bgLayout, then raised to top on
        /// every call so it stays above page views added later.
        /// </summary>
        internal void ShowDisabler () {
            if (disablerView == null) {
                disablerView = new View ();
                disablerView.BackgroundColor = new Color (0, 0, 0, 0.2f);
                disablerView.WidthResizePolicy = ResizePolicyType.FillToParent;
                disablerView.HeightResizePolicy = ResizePolicyType.FillToParent;
                bgLayout.Add (disablerView);
            }
            disablerView.RaiseToTop ();
            disablerView.Show ();
        }

        /// <summary>
        /// The overlay is removed and disposed, not just hidden, so the next ShowDisabler builds a
        /// new one.
        /// </summary>
        internal void HideDisabler () {
            if (disablerView != null) {
                bgLayout.Remove (disablerView);
                disablerView.Dispose ();
                disablerView = null;
            }
        }

        internal void Dim (bool bDim, Tile focusedTile = null) {
            currPageView?.Dim (bDim, focusedTile);
        }

        internal bool IsOnScreen (Tile tile) {
            // True only if the accelerator is visible and the current page reports the tile on
            // screen; no current page yields false.
            bool res = IsVisible () && currPageView?.IsOnScreen (tile) == true;
            FSLogger.Debug ($"AcceleratorView.IsOnScreen {tile?.ID} = {res}");
            return res;
        }

        internal bool IsVisible () {
            // Visible only when shown and resumed, not hidden by launcher or content, and the
            // current page has data.
            return isResumed && !isHiddenByLauncher && UINotEmpty && !isHiddenByContent; // also for SpecialTileView
        }

        bool IsBackgroundOpacityZero {
            get { return isBackgroundOpacityZero; }
            set {
                isBackgroundOpacityZero = value;
                // true sets bgLayout opacity to 0, false sets it to 1.
                bgLayout.Opacity = value ? 0 : 1;
            }
        }

        private void StopAllAnimations () {
            baseViewSwapOutAni.Clear ();
            onLauncherMenuShowAni?.Clear ();
            onLauncherMenuHideAni?.Clear ();
        }

        private void SpecialTileViewSelectHandler(bool isAfterSelect) {
            // Forwards the static wrapper select event to whichever page view is current.
            currPageView.SpecialTileViewSelectHandler(isAfterSelect);
        }

        private void FocusedToAcceleratorMenu (Tile focusedTile) {
            FSLogger.Debug ("AcceleratorView.FocusedToAcceleratorMenu");
            // Dims the current page, passing the tile the menu belongs to.
            Dim(true, focusedTile);
        }

        private void FocusedFromAcceleratorMenu () {
            FSLogger.Debug ("AcceleratorView.FocusedFromAcceleratorMenu");
            Dim(false);
        }

        private void FocusedToAccelerator () {
            FSLogger.Debug ("AcceleratorView.FocusedToAccelerator");
        }

        private void FocusedToPopup (DimType dimType) {
            FSLogger.Debug ("AcceleratorView.FocusedToPopup");
            // Only the BlockEvent dim type shows the disabler overlay.
            if (dimType == DimType.BlockEvent) {
                ShowDisabler ();
            }
        }

        private void FocusedFromLauncherMenu (bool ani) {
            FSLogger.Debug ("AcceleratorView.FocusedFromLauncherMenu");

            RestoreBasePosition (ani);
        }

        private void FocusedFromPopup (bool ani) {
            FSLogger.Debug ("AcceleratorView.FocusedFromPopup");
            // Restores the base position before removing the disabler overlay.
            RestoreBasePosition (ani);
            HideDisabler ();
        }

        public void OnFocusTransition (FocusState oldFocus, FocusState newFocus, bool animate) {
            // The open menu, if any, sees every transition before the accelerator handles it.
            menu?.OnFocusTransition(oldFocus, newFocus, animate);
            // Launcher menu to popup only hides the base view; none of the exit or entry handlers
            // below run.
            if (oldFocus.Type == FocusType.LauncherMenu && newFocus.Type == FocusType.Popup) {
                HideBaseView ();
            } else {
                // Entering launcher move mode takes priority; leaving it restores the base
                // position with animation.
                if (newFocus.Type == FocusType.Launcher && newFocus is LauncherState && (newFocus as LauncherState).IsMoveMode) {
                    LauncherMoveModeStarted ();
                } else if (oldFocus.Type == FocusType.Launcher && oldFocus is LauncherState && (oldFocus as LauncherState).IsMoveMode) {
                    RestoreBasePosition ();
                } else if (oldFocus.Type == FocusType.Content) {
                    isHiddenByContent = false;
                    NotifyVisibilityChange ();
                } else {
                    // Otherwise exit handlers for the old focus run first, then one entry handler
                    // for the new focus type.
                    if (oldFocus.Type == FocusType.Popup) {
                        FocusedFromPopup (animate);
                    }
                    if (oldFocus.Type == FocusType.LauncherMenu) {
                        FocusedFromLauncherMenu (animate);
                    }
                    if (oldFocus.Type == FocusType.AcceleratorMenu) {
                        FocusedFromAcceleratorMenu ();
                    }
                    if (newFocus.Type == FocusType.Content) {
                        isHiddenByContent = true;
                        NotifyVisibilityChange ();
                    } else if (newFocus.Type == FocusType.Popup) {
                        // A popup state without a DimType is treated as BlockEvent, so the
                        // disabler is shown.
                        FocusedToPopup ((newFocus as PopupState)?.DimType ?? DimType.BlockEvent);
                    } else if (newFocus.Type == FocusType.LauncherMenu) {
                        FocusedToLauncherMenu ();
                    } else if (newFocus.Type == FocusType.Accelerator) {
                        FocusedToAccelerator ();
                    } else if (newFocus.Type == FocusType.AcceleratorMenu) {
                        FocusedToAcceleratorMenu ((newFocus as MenuState)?.Tile);
                    }
                }
            }
        }

        public void OnFocusedItemSelected () {
            currPageView?.OnFocusedItemSelected ();
        }

        /// <summary>
        /// Only sets the interval; it takes effect when Preload next starts the timer.
        /// </summary>
        public void SetPreloadTimer (bool resumeFlag) {
            if (resumeFlag) {
                preloadTimer.Interval = ResumePreloadTime;
            }
            else {
                preloadTimer.Interval = NoResumePreloadTime;
            }
        }

        /// <summary>
        /// Forwards subscription to every cached page view, not only the current one.
        /// </summary>
        internal void SubscribeKeyEvent()
        {
            FSLogger.Debug("AcceleratorView SubscribeKeyEvent");
            foreach (var pageView in pageViews) {
                pageView.Value.SubscribeKeyEvent();
            }
        }
        /// <summary>
        /// Forwards unsubscription to every cached page view.
        /// </summary>
        internal void UnSubscribeKeyEvent()
        {
            FSLogger.Debug("AcceleratorView UnSubscribeKeyEvent");
            foreach (var pageView in pageViews) {
                pageView.Value.UnSubscribeKeyEvent();
            }
        }
    }
}
