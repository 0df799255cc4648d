/*
 * Shows the accelerator row for the launcher tile that AcceleratorViewModel holds as current,
 * keeping one AcceleratorPageView per page view model inside a single base view attached to the
 * parent given to CreateViews. CreateViews must run before the other methods, since most of them
 * use baseView or the fade-out animation without checking them. LoadAccelerator is the central
 * path: Init, Switch and a finished model diff all set or reuse the parent tile and then reload.
 * It chooses between fade-in, swap or fade-out by comparing whether the previous and the new page
 * had any items.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Aodview.UIComponent;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class AcceleratorView : FSViewBase
    {
        /// <summary>
        /// Pooled tile views shared by every page view, capped at 20 in total and 5 per accelerator
        /// type; evicted views are disposed and reused ones are shown again.
        /// </summary>
        private Recycler<AcceleratorBridge.AcceleratorType, TileView> viewRecycler;
        /// <summary>
        /// One page view per page view model; AcceleratorViewModel reuses a fixed pool of page view
        /// models across parent tiles, so page views are reused along with them.
        /// </summary>
        private readonly Dictionary<AcceleratorPageViewModel, AcceleratorPageView> pageViews = new Dictionary<AcceleratorPageViewModel, AcceleratorPageView>();
        private View parentObj;
        private View baseView;
        private Animation baseViewSwapOutAni;
        private AcceleratorViewModel acceleratorVM;
        /// <summary>
        /// Page view for the current parent tile; null until the first LoadAccelerator that finds a
        /// current tile.
        /// </summary>
        private AcceleratorPageView currPageView;

        /// <summary>
        /// Result of IsVisible at the last NotifyVisibilityChange, so the page is told only when
        /// the value flips.
        /// </summary>
        bool lastVisible = false;

        private bool isResumed = false;
        /// <summary>
        /// True when the current page's data list has at least one item; it picks the branch in
        /// LoadAccelerator and gates forwarding of OnShow and OnHide.
        /// </summary>
        private bool UINotEmpty = false;
        private bool isHiddenByLauncher = false;

        public AcceleratorView(AcceleratorViewModel vm)
        {
            acceleratorVM = vm;
            viewRecycler = new Recycler<AcceleratorBridge.AcceleratorType, TileView>(
                maxTotal: 20,
                maxByKey: 5);
            viewRecycler.DestroyValue += (type, view) => view.DisposeItem();
            viewRecycler.ResetValue += (view) => view.Show();
        }

        internal override void CreateViews(object parent)
        {
            parentObj = parent as View;
            if (parentObj == null) { FSLogger.Error("parentObj is null"); return; }

            // The base view starts hidden and fully transparent; ShowBaseView raises opacity once
            // a page with items loads, and OnShow makes the view visible.
            baseView = new View
            {
                PositionUsesPivotPoint = true,
                PivotPoint = PivotPoint.Center,
                Size2D = new Size2D(GUIDef.WINDOW_WIDTH, GUIDef.WINDOW_HEIGHT),
                Position2D = new Position2D(1080, 1920),
            };
            baseView.Hide();
            parentObj.Add(baseView);

            baseView.Opacity = 0f;
            UINotEmpty = false;

            baseViewSwapOutAni = new AnimationExtension(400);
            baseViewSwapOutAni.DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_BASIC;
        }

        public void UpdateSizeOfViews()
        {
            // The previous Size2D is disposed before a new one is assigned; each cached page view
            // then resizes its own views.
            baseView.Size2D.Dispose();
            baseView.Size2D = new Size2D(GUIDef.WINDOW_WIDTH_ACCELERATOR, GUIDef.WINDOW_HEIGHT_ACCELERATOR);
            foreach (KeyValuePair<AcceleratorPageViewModel, AcceleratorPageView> entry in pageViews)
            {
                entry.Value.UpdateSizeOfViews();
            }
        }

        private void NotifyVisibilityChange()
        {
            // The old value is kept locally so the field can be updated first; for example, false
            // before OnShow and true after it with items loaded triggers one notification.
            var lastVisible = this.lastVisible;
            this.lastVisible = IsVisible();
            if (lastVisible != this.lastVisible)
            {
                currPageView?.NotifyVisibilityChange();
            }
        }

        internal void OnPreShow()
        {
            FSLogger.Debug("AcceleratorView.OnPreShow");
        }

        internal override void OnShow()
        {
            FSLogger.Debug("AcceleratorView.OnShow");

            baseView.Opacity = 1f;
            baseView.Show();
            if (UINotEmpty)
            {
                currPageView.OnShow();
            }

            // Set before NotifyVisibilityChange so IsVisible can turn true in this call.
            isResumed = true;
            NotifyVisibilityChange();
        }

        internal override void OnHide()
        {
            FSLogger.Debug("AcceleratorView.OnHide");

            StopAllAnimations();

            FSLogger.Debug("AcceleratorView OnHide Step 1");
            if (UINotEmpty)
            {
                FSLogger.Debug("AcceleratorView OnHide Step 2");
                currPageView.OnHide();
            }

            isResumed = false;

            FSLogger.Debug("AcceleratorView OnHide Step 3");
            NotifyVisibilityChange();
            FSLogger.Debug("AcceleratorView End");
        }

        internal void OnWindowFocused()
        {
            FSLogger.Debug("OnWindowFocused");
            currPageView?.OnWindowFocused();
        }

        internal void OnWindowUnfocused()
        {
            FSLogger.Debug("OnWindowUnfocused");
            currPageView?.OnWindowUnfocused();
        }

        internal void OnDimState()
        {
            FSLogger.Debug("OnDimState");
            currPageView?.OnDimState();
        }

        internal void OnHideAfterAnimation()
        {
            FSLogger.Debug("AcceleratorView.OnHideAfterAnimation");

            // Every cached page view gets this call, not just the current one, before the base
            // view is made transparent and hidden.
            foreach (KeyValuePair<AcceleratorPageViewModel, AcceleratorPageView> entry in pageViews)
            {
                entry.Value.OnHideAfterAnimation();
            }

            baseView.Opacity = 0f;
            baseView.Hide();
        }

        internal override Tile GetFocusedTile()
        {
            return currPageView.GetFocusedTile();
        }

        internal Tile GetFocusedParentTile()
        {
            return acceleratorVM.GetCurrentTile();
        }

        public void Destroy()
        {
            // The current page is dropped first; each page view model is then cleared and its view
            // destroyed. The base view is removed from parentObj and disposed, so CreateViews must
            // run before this view is used again.
            currPageView = null;
            foreach (KeyValuePair<AcceleratorPageViewModel, AcceleratorPageView> entry in pageViews)
            {
                entry.Key.Clear();
                entry.Value.Destroy();
            }
            pageViews.Clear();

            if (baseViewSwapOutAni != null)
            {
                baseViewSwapOutAni.Clear();
                baseViewSwapOutAni.Dispose();
            }

            parentObj.Remove(baseView);
            baseView.Dispose();
        }

        public override void OnNotify(FSViewModelEventArgs args)
        {
            FSLogger.Debug("Accelerator Get Notified: " + args.ToString());
            switch (args.Type)
            {
                case FSViewModelEventArgs.FSEventType.ViewModelDiffFinished:
                    // A finished diff reloads the current page, skipping swap animations while the
                    // ViewController is not shown; nothing is reloaded while isHiddenByLauncher is
                    // set.
                    if (!isHiddenByLauncher)
                        LoadAccelerator(ViewController.FocusMoveDirection.None, Singleton.Resolve<ViewController>().IsShown() == false);
                    break;
                case FSViewModelEventArgs.FSEventType.ViewModelFocusableChange:
                    // When focusability changed and the focus sits inside the current page, the
                    // focus goes back to the launcher.
                    if (currPageView?.HasFocus() == true)
                    {
                        Singleton.Resolve<ViewController>().FocusToLauncher();
                    }
                    else
                    {
                        FSLogger.Error("Current focus is not on Accelerator, no need to focus back to Launcher");
                    }
                    break;
            }
        }

        internal void Init(Tile selected, Tile focused, bool isShown)
        {
            // SetParentTile preloads the page for the tile; it is then loaded without swap
            // animation, and only afterwards can focus move to the given tile in the new page.
            using (new CheckTime("AcceleratorView.Init, set parent tile"))
                acceleratorVM.SetParentTile(selected);
            using (new CheckTime("AcceleratorView.Init, LoadAccelerator"))
                LoadAccelerator(ViewController.FocusMoveDirection.None, preventSwap: true);
            currPageView?.TrySetFocus(focused);
        }

        internal void Preload(List<Tile> tiles)
        {
            foreach (var tile in tiles)
            {
                // Each tile's page is preloaded in full, taking a pooled page view model and
                // possibly evicting the least recently used one.
                var viewModel = acceleratorVM.PreloadParentTile(tile, true);
            }
        }

        internal void LoadAccelerator(ViewController.FocusMoveDirection direction, bool preventSwap = false)
        {
            var lastShowingPageView = currPageView;

            var currentTile = acceleratorVM.GetCurrentTile();
            // Returns early until SetParentTile has received a non-null tile.
            if (currentTile == null)
            {
                FSLogger.Debug("ViewModel is not initialized.");
                return;
            }

            FSLogger.Info($"Switch to {currentTile.CurrentElement?.Title}/ id : {currentTile.ID} / driection: {direction}, preventSwap: {preventSwap}");

            var pageViewModel = acceleratorVM.FindPageViewModel(currentTile);
            using (new CheckTime("LoadAccelerator, new page view"))
            {
                // A page view is built once per page view model (attached to baseView with the
                // shared recycler, then reset) and cached for later loads.
                currPageView = pageViews.GetOrDefault(pageViewModel);
                if (currPageView == null)
                {
                    currPageView = new AcceleratorPageView(this, pageViewModel, currentTile);
                    currPageView.SetViewRecycler(viewRecycler);
                    currPageView.CreateViews(baseView);
                    currPageView.ResetViews(true);
                    pageViews.Add(pageViewModel, currPageView);
                }
            }
            // Press feedback is turned off only for the tile whose ID is s/setting.
            currPageView.SetPressFeedbackEnable(!currentTile.ID.Equals("s/setting"));

            bool preUINotEmpty = UINotEmpty;
            FSLogger.Debug($"preUINotEmpty {preUINotEmpty}");
            // A null page view model makes the comparison null, which counts as false.
            UINotEmpty = pageViewModel?.GetDataList().Count > 0;
            FSLogger.Debug($"UINotEmpty {UINotEmpty}");

            // Apply visibility change functions
            if (!preUINotEmpty && UINotEmpty)
            {
                // Empty to non-empty: the fade-out is cancelled, the base view made opaque, and
                // the page swapped in with no direction and no previous focus unless swaps are
                // prevented.
                FSLogger.Debug("!uiShown && shouldBeShown");
                ShowBaseView();

                if (!preventSwap)
                    currPageView.SwapIn(ViewController.FocusMoveDirection.None, null, false);
            }
            else if (preUINotEmpty && UINotEmpty)
            {
                FSLogger.Debug("uiShown && shouldBeShown");
                // With one page the single pooled page view model, and so the same page view,
                // serves every parent tile, so the swap cannot rely on the page view changing. The
                // new page gets the old page's focused tile; with swaps prevented it only
                // refreshes its previous preview from its own focused tile.
                if (Singleton.Resolve<ViewController>().GetPageCount() == 1 || lastShowingPageView != currPageView)
                {
                    if (!preventSwap)
                    {
                        lastShowingPageView.SwapOut(direction);
                        currPageView.SwapIn(direction, lastShowingPageView.GetFocusedTile(), false);
                    }
                    else
                    {
                        currPageView.UpdatePreviousPreview(currPageView.GetFocusedTile());
                    }
                }
                else
                {
                    FSLogger.Debug("Same page, don't animate");
                }
            }
            else if (preUINotEmpty && !UINotEmpty)
            {
                FSLogger.Debug("uiShown && !shouldBeShown");
                // Non-empty to empty: the base view fades out only when the ViewController is
                // shown, otherwise it turns transparent at once; the old page swaps out unless
                // swaps are prevented.
                HideBaseView(Singleton.Resolve<ViewController>().IsShown());
                if (!preventSwap)
                    lastShowingPageView.SwapOut(ViewController.FocusMoveDirection.None);
            }
            else
            {
                // Empty before and after: no view change, but visibility is still re-evaluated
                // below.
                FSLogger.Debug("Accelerator did not exist before and now");
            }

            NotifyVisibilityChange();
        }

        private void ShowBaseView()
        {
            FSLogger.Debug("ShowBaseView");
            // Clearing first stops a running fade-out from overriding the opacity set here.
            baseViewSwapOutAni.Clear();
            baseView.Opacity = 1f;
        }

        private void HideBaseView(bool withAni = true)
        {
            FSLogger.Debug("HideBaseView");
            baseViewSwapOutAni.Clear();

            if (withAni)
            {
                baseViewSwapOutAni.AnimateTo(baseView, "Opacity", 0);
                baseViewSwapOutAni.Play();
            }
            else
            {
                baseView.Opacity = 0f;
            }
        }

        internal bool IsOnScreen(Tile tile)
        {
            var result = this.IsVisible() && currPageView?.IsOnScreen(tile) == true;
            FSLogger.Debug($"AcceleratorView.IsOnScreen {tile?.ID} = {result}");
            return result;
        }

        internal bool IsVisible()
        {
            // All three are required: between OnShow and OnHide, not hidden by the launcher, and a
            // current page with items.
            return isResumed && !isHiddenByLauncher && UINotEmpty;
        }

        private void StopAllAnimations()
        {
            baseViewSwapOutAni.Clear();
        }

        private bool CurrentPageAcceleratorExist()
        {
            // Guards the forwarding methods below, which do nothing until a page view exists and
            // the loaded page has items.
            if (currPageView == null)
            {
                FSLogger.Debug("currPageView is null");
                return false;
            }
            if (UINotEmpty == false)
            {
                FSLogger.Debug("currPageView do not have accelerator yet");
                return false;
            }
            return true;
        }

        public void OnFocusedItemSelected()
        {
            if (!CurrentPageAcceleratorExist()) return;
            currPageView.OnFocusedItemSelected(false, FullViewAnimator.AnimationType.SamePreviewSelect);
        }

        internal void AcceleratorNavigation(string keyPressedName)
        {
            if (!CurrentPageAcceleratorExist()) return;
            currPageView.AcceleratorNavigation(keyPressedName);
        }

        internal void AcceleratorBounceNavigation(string direction)
        {
            if (!CurrentPageAcceleratorExist()) return;
            currPageView.AcceleratorBounceNavigation(direction);
        }

        internal void Switch(Dictionary<LauncherViewModel.NeighbourTile, Tile> neighbors, ViewController.FocusMoveDirection direction)
        {
            FSLogger.Debug("Select Tile = " + neighbors[LauncherViewModel.NeighbourTile.Select]?.ID);
            // Only the Select neighbour is used; the dictionary indexer throws if that key is
            // absent.
            acceleratorVM.SetParentTile(neighbors[LauncherViewModel.NeighbourTile.Select]);
            LoadAccelerator(direction, Singleton.Resolve<ViewController>().IsShown() == false);
        }

        internal void UpdateGUIForHighContrast()
        {
            FSLogger.Debug("UpdateGUIForHighContrast");
            currPageView?.UpdateGUIForHighContrast();
        }

        internal void UpdateGUIForLanguage()
        {
            FSLogger.Debug("currPageView GetFocusedTile is " + currPageView?.GetFocusedTile().ID);
            currPageView?.UpdateGUIForLanguage();
        }
    }
}
