/*
 * Shows one accelerator page as a vertical LinearView of tiles. It keeps the shared preview,
 * background, indicator, title, category, full-view and TTS singletons in step with the focused
 * tile. View-model events arrive in OnNotify, which passes inserts, updates, removals and diffs to
 * an AcceleratorBridge that feeds the list, and rebuilds the list on reset while trying to keep
 * focus on the same tile. CreateViews must run with a View parent before the other members, since
 * it builds the bridge, the list, an extra parent view and a visibility tracker; Destroy releases
 * them. SwapIn and SwapOut set the page's own visible flag, and key navigation, TrySetFocus and
 * SwapIn all go through ShowUpdatedIcon, which refreshes the singletons and picks a full-view
 * animation and TTS mode.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Aodview.UIComponent;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class AcceleratorPageView : FSViewBase
    {
        /// <summary>
        /// List height in pixels, used both when the list is created and in UpdateSizeOfViews; the
        /// width comes from GUIDef.WINDOW_WIDTH_ACCELERATOR in both places.
        /// </summary>
        private static readonly int PageHeight = 320;

        /// <summary>
        /// Log prefix built from the view model's serial, also used to name the LinearView, so
        /// several pages can be told apart in the logs.
        /// </summary>
        private readonly string tag;

        private AcceleratorView acceleratorView;
        private Tile parentTile;                       // Previous AcceleratorTile.

        /// <summary>
        /// visible is this page's own flag, set by SwapIn and cleared by SwapOut;
        /// lastPageOnScreenVisible caches the last combined IsVisible result so
        /// NotifyVisibilityChange acts only on transitions.
        /// </summary>
        private bool visible = false;
        private bool lastPageOnScreenVisible = false;

        private View parentView;                       // real parent view for super small page.
        private View extParentView;                    // external parent view for super small page to avoid clipping,
        
        private LinearView linearView;                 // core view for showing item for super small page.
        private AcceleratorBridge bridge;              // LinearView bridge,
        /// <summary>
        /// Reports per-tile visibility changes of linearView to TileVisibilityChanged; it learns
        /// whether the whole list is visible through SetListVisibility.
        /// </summary>
        private ListVisibilityTracker listVisibilityTracker;

        private AnimationExtension linearViewAnimation;// show/hide animation control.

        private AcceleratorPageViewModel vm;

        /// <summary>
        /// Only SwapOut takes this mode, and a cold boot forces it to None.
        /// </summary>
        public enum ShowAnimationMode { Normal, Delay, None };

        /// <summary>
        /// Started only by SwapIn when the view model still has unloaded items; see the Tick
        /// handler set in the constructor.
        /// </summary>
        private Timer onShowTimer = new Timer(15);     // NUI timer,

        /// <summary>
        /// Registers with the view model so its events reach OnNotify; no views are built here,
        /// that happens in CreateViews.
        /// </summary>
        public AcceleratorPageView(AcceleratorView acceleratorView, AcceleratorPageViewModel vm, Tile parentTile)
        {
            tag = $"AcceleratorPageView[{vm.Serial}]";
            this.acceleratorView = acceleratorView;
            this.vm = vm;
            this.vm.AddObserver(this);

            this.parentTile = parentTile;

            // Each tick re-enables create animation in the bridge. Returning true keeps the NUI
            // timer repeating, so it ticks every 15 ms until vm.AcceleratorShown() returns true.
            // The handler reads bridge, so the timer must not start before CreateViews has built
            // it.
            onShowTimer.Tick += (source, args) =>
            {
                bridge.AnimateCreate = true;
                if (vm.AcceleratorShown())
                    return false;
                return true;
            };
        }

        /// <summary>
        /// Must be set before CreateViews, which hands it to the new bridge; setting it later only
        /// updates this field, not the existing bridge.
        /// </summary>
        private Recycler<AcceleratorBridge.AcceleratorType, TileView> viewRecycler;
        public void SetViewRecycler(Recycler<AcceleratorBridge.AcceleratorType, TileView> recycler)
        {
            this.viewRecycler = recycler;
        }

        private void CreateLinearView()
        {
            // Layout and timing settings for the list; the front and back preload sizes both use
            // the preview cache size from GUIDef.
            LinearView.Attributes attrs = new LinearView.Attributes()
            {
                ListLeftPadding = 0,
                ListRightPadding = 0,
                ItemTopPad = 70,
                PreloadFrontItemSize = GUIDef.PREVIEW_ITEM_CACHE_SIZE,
                PreloadBackItemSize = GUIDef.PREVIEW_ITEM_CACHE_SIZE,
                RemindTimerInterval = 5150,
                ScrollAniDuration = 160,
                ClipOffset = 200,
            };

            linearView = new LinearView(attrs);
            linearView.Name = tag + ".List";
            linearView.PositionUsesPivotPoint = true;
            linearView.PivotPoint = PivotPoint.TopLeft;
            linearView.Position = new Position(0, 0, 0);
            linearView.StateClipEnable = false;
            linearView.Size2D = new Size2D(GUIDef.WINDOW_WIDTH_ACCELERATOR, PageHeight);
            linearView.Focusable = true;

            linearView.FocusRangeWidth = 40.0f;
            linearView.StateBounceBackEnable = true;
            // The list starts fully transparent, and OnHideAfterAnimation returns it to that state
            // after a hide.
            linearView.Opacity = 0;
            // The bridge must already exist here, which is why CreateViews creates it before
            // calling this method.
            linearView.SetBridge(this.bridge);

            parentView.Add(linearView);

            // Sized to the full window and attached to parentView next to the list rather than
            // inside it; ShowUpdatedIcon passes it to Preview.Update and raises it to the top on
            // directionless refreshes.
            extParentView = new View();
            extParentView.PositionUsesPivotPoint = true;
            extParentView.PivotPoint = PivotPoint.Center;
            extParentView.Size2D = new Size2D(GUIDef.WINDOW_WIDTH, GUIDef.WINDOW_HEIGHT);
            extParentView.Position2D = new Position2D(540, 960);
            parentView.Add(extParentView);

            // Created after the list is set up, and subscribed so each tile's visibility change
            // reaches TileVisibilityChanged.
            listVisibilityTracker = new ListVisibilityTracker(linearView);
            listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
        }

        /// <summary>
        /// Replaces the list size with the current accelerator width and the fixed page height,
        /// disposing the previous Size2D object first.
        /// </summary>
        public void UpdateSizeOfViews()
        {
            linearView.Size2D.Dispose();
            linearView.Size2D = new Size2D(GUIDef.WINDOW_WIDTH_ACCELERATOR, PageHeight);
        }

        /// <summary>
        /// Reverses CreateLinearView: the handler is detached before the tracker is disposed, and
        /// the list is removed from parentView before it is disposed; each field is set to null
        /// afterward.
        /// </summary>
        private void DestroyLinearView()
        {
            EraseUtil.DisposeAndErase(ref extParentView);

            listVisibilityTracker.ItemVisibilityChanged -= TileVisibilityChanged;
            listVisibilityTracker.Dispose();
            listVisibilityTracker = null;

            parentView.Remove(linearView);
            this.linearView.Dispose();

            this.linearView = null;
        }

        ////////////////////////////////////////////////////////
        // Overriding functions.
        ////////////////////////////////////////////////////////

        internal override void CreateViews(object parentObj)
        {
            FSLogger.Debug(tag + ".CreateViews");

            // Any argument that is not a View gives null here, and the error branch then leaves
            // bridge, linearView and the animation unset, while nearly every other member uses
            // them.
            this.parentView = parentObj as View;
            if (this.parentView == null)
                FSLogger.Error("parent view is null");
            else {
                linearViewAnimation = new AnimationExtension(1000);
                linearViewAnimation.DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_BASIC;

                // The bridge starts with empty data and group lists; it is filled later by
                // bridge.Reset in ResetViews or by insert and update events.
                bridge = new AcceleratorBridge(this, new List<IReadOnlyList<TileViewModel>>(), new List<TileViewModel>());
                bridge.SetViewRecycler(viewRecycler);
                CreateLinearView();
            }
        }

        /// <summary>
        /// Releases the animation, the list with its tracker and extra parent, the bridge and then
        /// the timer, setting each field to null. DestroyLinearView is called without a check, so
        /// CreateViews must have succeeded first.
        /// </summary>
        public void Destroy()
        {
            FSLogger.Debug("");

            if(linearViewAnimation != null)
            {
                linearViewAnimation.Clear();
                linearViewAnimation.Dispose();
                linearViewAnimation = null;
            }

            DestroyLinearView();

            if (this.bridge != null)
            {
                this.bridge.Dispose();
                this.bridge = null;
            }

            if (this.onShowTimer != null)
            {
                this.onShowTimer.Stop();
                this.onShowTimer.Dispose();
                this.onShowTimer = null;
            }
        }

        /// <summary>
        /// Tracker callback: a tile that becomes visible gets InvokeShow and one that leaves view
        /// gets InvokeHide; a null tile is only logged.
        /// </summary>
        private void TileVisibilityChanged(Tile tile, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.Debug($"{tag} Tile.Show: {tile?.ID} ({tile?.CurrentElement?.Title})");
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.Debug($"{tag} Tile.Hide: {tile?.ID} ({tile?.CurrentElement?.Title})");
                tile?.InvokeHide();
            }
        }

        ////////////////////////////////////////////////////////
        // Public internal functions.
        ////////////////////////////////////////////////////////

        
        internal void AcceleratorNavigation(string keyPressedName)
        {
            // Moves focus one item within the current group. The key name "Up" moves back, and any
            // other name moves forward. Only a move that actually happens refreshes the
            // focus-dependent UI.
            FSLogger.Debug("keyPressedName: " + keyPressedName);

            linearView.GetFocusItemIndex(out int groupIndex, out int itemIndex);
            FSLogger.Debug($"before groupIndex: {groupIndex}, itemIndex: {itemIndex}");

            int breakItemIndex = itemIndex;
            if (keyPressedName == "Up")
            {
                // On the first item, Up does not move focus: it stops the background animator,
                // bounces the preview upward and returns without a UI refresh.
                if (itemIndex == 0)
                {
                    Singleton<BackgroundAnimator>.GetInstance().Stop(true);
                    Singleton<Preview>.GetInstance().Bounce(ViewController.FocusMoveDirection.Up);
                    return;
                }
                else
                {
                    itemIndex--;
                    linearView.SetCurFocusIndex(groupIndex, itemIndex);
                }

                ShowUpdatedIcon(ViewController.FocusMoveDirection.Up);
            }
            else
            {
                // Example: with 5 items and focus on item 4, Down bounces instead; with focus on
                // item 2, focus moves to item 3 and the UI refreshes with direction Down.
                int itemCount = linearView.GetItemCount(groupIndex);
                if (itemIndex == itemCount - 1)
                {
                    Singleton<BackgroundAnimator>.GetInstance().Stop(true);
                    Singleton<Preview>.GetInstance().Bounce(ViewController.FocusMoveDirection.Down);
                    return;
                }
                else
                {
                    itemIndex++;
                    linearView.SetCurFocusIndex(groupIndex, itemIndex);
                }
                ShowUpdatedIcon(ViewController.FocusMoveDirection.Down);
            }

            // Focus is read again only for the log, to show where SetCurFocusIndex placed it.
            linearView.GetFocusItemIndex(out groupIndex, out itemIndex);
            FSLogger.Debug($"after groupIndex: {groupIndex}, itemIndex: {itemIndex}");
        }

        /// <summary>
        /// If the list is in the Expanded state, focuses the list itself and turns off selection
        /// inside a FocusHolder scope; other states are left unchanged. ResetViews and SwapOut both
        /// call it.
        /// </summary>
        private void CheckLinearViewState()
        {
            FSLogger.Debug($"Reset {tag}'s focus status after hide menu, StateSelectEnable = {linearView.StateSelectEnable}, current state = {linearView.CurrentState}");
            if (linearView.CurrentState == LinearView.States.Expanded)
            {
                using (new FocusHolder())
                {
                    linearView.FocusToSelf();
                    linearView.StateSelectEnable = false;
                }
            }
        }

        internal void SetPressFeedbackEnable(bool enable)
        {
            linearView.StatePressFeedbackEnable = enable;
        }

        /// <summary>
        /// Sends view-model events to the matching handler; event types not listed are ignored.
        /// </summary>
        public override void OnNotify(FSViewModelEventArgs args)
        {
            FSLogger.Debug(tag + ".OnNotify " + args.ToString());

            switch (args.Type)
            {
                case FSEventArgs.FSEventType.ViewModelUpdateItem:
                    OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);

                    linearView.GetFocusItemIndex(out _, out _);

                    break;
                case FSEventArgs.FSEventType.ViewModelRemoveItem:
                    OnRemoveItem(args.GroupIndex, args.ItemIndex);
                    break;

                case FSEventArgs.FSEventType.ViewModelInsertItem:
                    OnInsertTile(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;

                case FSEventArgs.FSEventType.ViewModelDiffFinished:
                    // After a diff, create animation is switched off and the bridge and tracker
                    // are told the data changed. Indicators are refreshed for the focused tile
                    // unless the background animator is still playing or the focused group has no
                    // items.
                    bridge.AnimateCreate = false;
                    bridge.DiffFinished();
                    listVisibilityTracker.NotifyDataChanged();

                    linearView.GetFocusItemIndex(out int groupIndex, out int itemIndex);
                    int itemCount = linearView.GetItemCount(groupIndex);
                    FSLogger.Info($"groupIndex: {groupIndex}, itemIndex: {itemIndex}");
                    FSLogger.Info($"itemCount: {itemCount}, BackgroundAnimator IsPlaying: {Singleton<BackgroundAnimator>.GetInstance().IsPlaying()}");

                    if (!Singleton<BackgroundAnimator>.GetInstance().IsPlaying() && itemCount > 0)
                    {
                        Tile focusedTile = GetFocusedTile();

                        Singleton<Indicator>.GetInstance().UpdateIndicators(parentView, focusedTile, linearView, ViewController.FocusMoveDirection.None);
                    }
                    break;

                case FSEventArgs.FSEventType.ViewModelReset:
                    ResetViewsWithFocusControl(); // When display new tiles after model diff.
                    break;
                case FSEventArgs.FSEventType.ViewModelUpdateToShowItem:
                    // args.Tile must be non-null here, since its Tile is read for the log before
                    // TrySetFocus.
                    FSLogger.Info("ViewModelUpdateToShowItem tile: " + args.Tile.Tile.ID);
                    TrySetFocus(args.Tile.Tile);
                    break;
            }
        }

        /// <summary>
        /// Points the full-view animator's current preview at the given tile under this page's
        /// parent view.
        /// </summary>
        internal void UpdatePreviousPreview(Tile tile)
        {
            Singleton<FullViewAnimator>.GetInstance().UpdateCurrentPreview(parentView, tile);
        }

        ////////////////////////////////////////////////////////
        // Private functions.
        ////////////////////////////////////////////////////////

        public void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            // Rebuilds the bridge from the view model's full data and group lists. When default
            // focus is wanted and a tile is given, it then moves focus to that tile's position.
            FSLogger.Debug(tag + ".ResetViews data=" + TileUtils.Describe(vm.GetDataList()));
            
            CheckLinearViewState();

            IReadOnlyList<IReadOnlyList<TileViewModel>> dataList = vm.GetDataList();
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            // When needDefaultFocus is false, a FocusBlocker for the accelerator is held during
            // the reset. When it is true the using gets null, which C# allows by skipping
            // disposal, so no blocker is active.
            using (needDefaultFocus ? null : new FocusBlocker(FocusBlocker.BlockType.Accelerator))
                bridge.Reset(dataList, groupList);

            // A position is looked up only when default focus is wanted and a tile was given; if
            // the tile is not in the view model, the position is null and focus stays where the
            // reset left it.
            ListViewModel.Position defaultPosition = (needDefaultFocus && defaultFocus?.Tile != null) ? vm.GetPosition(defaultFocus.Tile) : null;
            if (defaultPosition != null)
                linearView.SetCurFocusIndex(defaultPosition.Group, defaultPosition.Item);

            FSLogger.Debug(tag + ".ResetViews done");

        }

        /// <summary>
        /// An empty bridge gets a plain reset with default focus. If the focused tile is gone from
        /// the view model while the list has focus, focus is cleared under a blocker, the list is
        /// reset without default focus, and focus moves to the next focusable position or to the
        /// launcher. Otherwise the reset keeps focus on the tile's new position, but only while the
        /// ViewController is shown.
        /// </summary>
        private void ResetViewsWithFocusControl()
        {
            FSLogger.Debug($"${tag}.ResetViewsWithFocusControl");

            if (bridge.GetTotalCount() == 0)
            {
                // in order to set focus, recycle, prepare for new tiles.
                ResetViews(needDefaultFocus: true);
            }
            else
            {
                linearView.GetFocusItemIndex(out int groupIndex, out int itemIndex);
                // The tile is read from the bridge, which still holds the pre-reset data, so the
                // previously focused tile can be searched for in the updated model.
                Tile focusedTile = bridge.GetDataItem(groupIndex, itemIndex)?.Tile;

                ListViewModel.Position newFocusedPosition = vm.FindChildPosition(focusedTile);
                if (newFocusedPosition == null && linearView.HasFocus())
                {
                    using (new FocusBlocker(FocusBlocker.BlockType.Accelerator))
                        FocusManager.Instance.ClearFocus();

                    ResetViews(needDefaultFocus: false);

                    // move focus to next item..
                    ListViewModel.Position nextItem = vm.GetNextFocusablePosition(focusedTile);
                    if (nextItem == null)
                    {
                        FSLogger.Error("No focusable item in current Accelerator page!");
                        Singleton.Resolve<ViewController>().FocusToLauncher();
                    }
                    else
                        linearView.SetFocusTo(nextItem.Group, nextItem.Item, true);
                }
                else
                {
                    // Example: the focused tile moved from item 2 to item 4 and the controller is
                    // shown, so focus is set to item 4 after the reset; if the controller is not
                    // shown, null is passed and ResetViews sets no position.
                    TileViewModel focusedTileViewModel =
                        Singleton.Resolve<ViewController>().IsShown() && newFocusedPosition != null
                        ? vm.GetTileViewModel(newFocusedPosition.Group, newFocusedPosition.Item)
                        : null;
                    ResetViews(true, focusedTileViewModel);
                }
            }
        }

        /// <summary>
        /// Stops the preview animator and lets the background bounce for the focused tile in the
        /// given direction; list focus does not move.
        /// </summary>
        internal void AcceleratorBounceNavigation(string direction)
        {
            FSLogger.Debug("direction: " + direction);
            Singleton<PreviewAnmator>.GetInstance().Stop(true);

            Tile focusedTile = GetFocusedTile();

            Singleton<Background>.GetInstance().Bounce(focusedTile, direction);
        }

        private void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            bridge.InsertItem(groupIndex, itemIndex, tile);
        }

        private void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug($"{tag}.Update item groupIndex={groupIndex} itemIndex={itemIndex}");

            // In some cases, the new tile has different size with previous one.
            // The GridBridge only refresh tile but NOT resize it.
            // So we need to add another empty default VM to remove and the new one.

            Size2D oldSize = (linearView.GetLoadedItemView(groupIndex, itemIndex) as View)?.Size2D;
            // newSize is a new object used only for the comparison and is disposed below. oldSize
            // is null when the item has no loaded view, and that case takes the plain update path.
            Size2D newSize = bridge.GetNormalTileSize(tile);
            if (oldSize != null && oldSize.NotEqualTo(newSize))
            {
                FSLogger.Debug("Tile size differ, need to replace");
                
                EmptyTileViewModel empty = new EmptyTileViewModel();
                bridge.Update(groupIndex, itemIndex, empty);
                bridge.Update(groupIndex, itemIndex, tile);
            }
            else
            {
                bridge.Update(groupIndex, itemIndex, tile);
            }
            newSize.Dispose();
            newSize = null;

            FSLogger.Debug("Update item done");
        }

        private void OnRemoveItem(int groupIndex, int itemIndex)
        {
            // Since removing item will clear off all existing animators,
            // we need to move focus first.

            if (linearView.HasFocus())
            {
                // Example: with focus on item 3, removing item 1 or item 3 first moves focus to
                // item 2; removing item 5 leaves focus alone; with focus on item 0, focus never
                // moves. Only item indices are compared here, not group indices.
                linearView.GetFocusItemIndex(out int fc_groupIndex, out int fc_itemIndex);
                if (itemIndex <= fc_itemIndex && fc_itemIndex > 0)
                {
                    // FocusedItem has been removed so we need to move focus to a valid item.
                    linearView.SetFocusTo(fc_groupIndex, fc_itemIndex - 1, true);
                }
            }

            // this will remove scene and item.
            bridge.Remove(itemIndex, groupIndex, true, true);
        }

        internal override void OnShow()
        {
            FSLogger.Info(tag + ".OnShow, SwapIn show force");
            // Forcing the swap-in lets the UI refresh run even while the screen is rotating.
            SwapIn(force: true); // show page with referring to last focus.
        }

        internal override void OnHide()
        {
            FSLogger.Debug(tag + ".OnHide");
            // Hides with no direction and no animation mode.
            SwapOut(ViewController.FocusMoveDirection.None, ShowAnimationMode.None);
        }

        /// <summary>
        /// Clears pending list animations and makes the list transparent again, as it was at
        /// creation.
        /// </summary>
        internal void OnHideAfterAnimation()
        {
            FSLogger.Debug(tag + ".OnHideAfterAnimation");
            linearViewAnimation.Clear();
            linearView.Opacity = 0;
        }

        internal void NotifyVisibilityChange()
        {
            // Compares the combined visibility with the cached value and updates the tracker and
            // bridge only on a change. Example: cached false, SwapIn with the accelerator visible
            // gives true and the tracker is told; a second SwapIn finds no change and does
            // nothing.
            bool lastVisibility = lastPageOnScreenVisible;
            lastPageOnScreenVisible = IsVisible();
            if (lastVisibility == lastPageOnScreenVisible)
                return;

            listVisibilityTracker.SetListVisibility(lastPageOnScreenVisible);
            bridge.OnAcceleratorPageVisibilityChanged();
        }

        ////////////////////////////////////////////////////////
        // SwapIn/Out, Visibility control.
        ////////////////////////////////////////////////////////

        public void SwapIn(ViewController.FocusMoveDirection direction = ViewController.FocusMoveDirection.None, Tile previousTile = null, bool force = false)
        {
            // Refreshes the focus-dependent UI first and then marks the page visible. With
            // unloaded items, the timer ticks until the model reports the accelerator as shown,
            // re-enabling create animation on each tick.
            FSLogger.Info($"{tag}.SwapIn, direction = {direction}, previousTile = {previousTile?.ID}, force = {force}");
            ShowUpdatedIcon(direction, previousTile, force: force);

            // non-created item use spring layout, so we need to disable sping before finish first swap in.
            bridge.AnimateCreate = false;

            if (vm.HasUnloadItems)
            {
                onShowTimer.Start(); // prepare for create all pages for page flipping
            }

            visible = true;
            NotifyVisibilityChange();

            FSLogger.CheckTime("show accelerator");
        }

        public void SwapOut(ViewController.FocusMoveDirection direction = ViewController.FocusMoveDirection.None, ShowAnimationMode animationMode = ShowAnimationMode.Normal)
        {
            // Stops the show timer, tells the view model the accelerator is hidden and clears the
            // visible flag. FirstFocus is set before the visibility change is passed on and before
            // the Expanded check runs.
            FSLogger.Debug($"{tag}.SwapOut, animate mode = {animationMode}, direction = {direction}");
            onShowTimer.Stop();

            //when coldbooting, tila is hidden. skip animation
            if (Singleton.Resolve<ViewController>().IsColdBooting())
            {
                animationMode = ShowAnimationMode.None;
            }

            vm.AcceleratorHidden();
            visible = false;

            // when reset Accelerator,
            // LinearView will focus to first item in OnFocusChanged
            // but if the launcher is not shown currently,
            // we should not show focus effect on launcher.

            bridge.FirstFocus = true;
            NotifyVisibilityChange();

            CheckLinearViewState();
        }

        internal override Tile GetFocusedTile()
        {
            // Returns null when the view model has no entry at the list's focus index.
            linearView.GetFocusItemIndex(out int groupIndex, out int itemIndex);

            return vm.GetTileViewModel(groupIndex, itemIndex)?.Tile;
        }

        public void TrySetFocus(Tile focusedTile)
        {
            FSLogger.Info("AcceleratorPageView.TrySetFocus(Tile focusedTile)");
            // A null tile or a tile not in the view model is logged and ignored, with no focus
            // change and no UI refresh.
            if (focusedTile == null)
            {
                FSLogger.Error("focusedTile == null");
                return;
            }

            ListViewModel.Position position = vm.GetPosition(focusedTile);
            if (position == null)
            {
                FSLogger.Error("position == null");
                return;
            }
            FSLogger.Info("Group: " + position.Group + " /Item: " + position.Item);

            linearView.SetCurFocusIndex(position.Group, position.Item);

            // The refresh runs with direction None, so ShowUpdatedIcon may show the full view
            // again.
            ShowUpdatedIcon(direction: ViewController.FocusMoveDirection.None);
        }

        internal bool IsOnScreen(Tile tile)
        {
            // True only when the page is visible, the tile is in the view model and the list
            // reports that position as on screen.
            ListViewModel.Position position = vm.GetPosition(tile);
            bool visibleAndOnScreen = IsVisible() && position != null && linearView.IsOnScreen(position.Group, position.Item);
            FSLogger.Debug($"AcceleratorView.IsOnScreen {tile?.ID} = {visibleAndOnScreen}");
            return visibleAndOnScreen;
        }

        internal void OnFocusedItemSelected(bool forceUpdate = false, FullViewAnimator.AnimationType aniType = FullViewAnimator.AnimationType.SamePreviewSelect)
        {
            // Shows the full view for the focused tile unless it is already shown; forceUpdate
            // skips that check so the given animation type plays again.
            linearView.GetFocusItemIndex(out var groupIndex, out var itemIndex);
            FSLogger.Debug($"OnFocusedItemSelected groupIndex: {groupIndex}, itemIndex: {itemIndex}, forceUpdate: {forceUpdate}");

            if (forceUpdate || !Singleton<FullViewAnimator>.GetInstance().ShowState)
            {
                Tile focusedTile = GetFocusedTile();
                Singleton<FullViewAnimator>.GetInstance().Show(parentView, focusedTile, aniType);
            }
        }

        internal bool IsVisible()
        {
            // Both the owning AcceleratorView and this page must be visible; the result is logged
            // on every call.
            bool isVisible = acceleratorView.IsVisible() && visible;
            FSLogger.Debug($"{tag}.IsVisible = {isVisible}");
            return isVisible;
        }

        internal bool HasFocus()
        {
            return linearView.HasFocus();
        }

        internal int GetListWidth()
        {
            // The float width is truncated to an int.
            return (int)linearView.SizeWidth;
        }

        ////////////////////////////////////////////////////////
        // TTS, AIR VOICE
        ////////////////////////////////////////////////////////
        
        private void ShowUpdatedIcon(ViewController.FocusMoveDirection direction, Tile previousTile = null, bool force = false)
        {
            // Does nothing while the ViewController is not shown. During rotation, when the
            // orientation is neither Portrait nor Landscape, it runs only if force is set, which
            // OnShow passes.
            if (!Singleton.Resolve<ViewController>().IsShown())
            {
                FSLogger.Info("IsShown is false do nothing");
                return;
            }
            else if (Singleton<RotateManager>.GetInstance().CurrentOrientation() != RotateManager.State.Portrait &&
                     Singleton<RotateManager>.GetInstance().CurrentOrientation() != RotateManager.State.Landscape)
            {
                FSLogger.Info($"Not Portrait, Landscape cases (rotating) case and force option:{force}");
                if (!force)
                {
                    FSLogger.Info($"Not force option, so do nothing");
                    return;
                }
            }

            Tile focusedTile = GetFocusedTile();

            bool sameId;
            string previousId;
            // sameId compares the focused tile's UIJson with the controller's last focused id.
            // previousId is the out value used below, where null selects the first-show animation.
            sameId = Singleton.Resolve<ViewController>().CheckSameFocusedId(focusedTile?.CurrentElement?.UIJson, out previousId);
            FSLogger.Debug($"sameId: {sameId}, previousId: {previousId}");
            if (!sameId)
            {
                // For a new focus target, a FOCUS precondition check is sent with the parent ids
                // of the launcher tile and the focused tile; either id may be null.
                string launcherID = parentTile?.CurrentElement?.MetaElement?.Parent?.ID;
                string previewID = focusedTile?.CurrentElement?.MetaElement?.Parent?.ID;
                FSLogger.Debug("current launcher ID: " + launcherID);
                FSLogger.Debug("current preview ID: " + previewID);

                JObject jobject = new JObject();
                jobject.Add("launcher", launcherID);
                jobject.Add("preview", previewID);

                Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.FOCUS, jobject);
            }
            else
            {
                // With the same id, no direction and the full view already showing, there is
                // nothing to refresh, so the method returns early.
                if (direction == ViewController.FocusMoveDirection.None)
                {
                    if (Singleton<FullViewAnimator>.GetInstance().ShowState)
                    {
                        FSLogger.Debug("Already show ignore sameID");
                        return;
                    }
                }
            }

            // Update Preview to be focused
            Singleton<Preview>.GetInstance().Update(direction, vm, linearView, extParentView);

            // Vertical moves stop the background animator, horizontal moves stop the preview
            // animator, and a directionless refresh raises the extra parent view.
            switch (direction)
            {
                case ViewController.FocusMoveDirection.Up:
                case ViewController.FocusMoveDirection.Down:
                    Singleton<BackgroundAnimator>.GetInstance().Stop(true);
                    break;
                case ViewController.FocusMoveDirection.Left:
                case ViewController.FocusMoveDirection.Right:
                    Singleton<PreviewAnmator>.GetInstance().Stop(true);
                    break;
                case ViewController.FocusMoveDirection.None:
                    extParentView.RaiseToTop();
                    break;
            }

            // parentView is raised and shown before the singletons below update into it.
            parentView.RaiseToTop();
            parentView.Show();

            // Update background
            Singleton<PreviewDim>.GetInstance().UpdateDim(parentView, focusedTile?.CurrentElement, direction);
            Singleton<Background>.GetInstance().UpdateBackground(parentView, focusedTile, previousTile, direction);
            Singleton<Indicator>.GetInstance().UpdateIndicators(parentView, focusedTile, linearView, direction);
            Singleton<Titles>.GetInstance().Update(parentView, focusedTile?.CurrentElement, direction);
            Singleton<Category>.GetInstance().Update(parentView, focusedTile, linearView, direction);
            // Only directionless refreshes choose a full-view animation, always forced. Example:
            // previousId null gives FirstShow; the same id gives SamePreviewSelect; a different id
            // with the full view already up gives ChangeFullContent; otherwise OtherPreviewSelect.
            if (direction == ViewController.FocusMoveDirection.None)
            {
                if (previousId == null)
                {
                    OnFocusedItemSelected(true, FullViewAnimator.AnimationType.FirstShow);
                }
                else
                {
                    if (sameId)
                    {
                        OnFocusedItemSelected(true, FullViewAnimator.AnimationType.SamePreviewSelect);
                    }
                    else
                    {
                        if(Singleton<FullViewAnimator>.GetInstance().ShowState)
                        {
                            OnFocusedItemSelected(true, FullViewAnimator.AnimationType.ChangeFullContent);
                        }
                        else
                        {
                            OnFocusedItemSelected(true, FullViewAnimator.AnimationType.OtherPreviewSelect);
                        }
                    }
                }
            }

            PlayTts(focusedTile, direction, previousId);
        }

        /// <summary>
        /// A directionless refresh speaks only when previousId is null or empty, using FirstPlay.
        /// Up and Down use PreviewChange, Left and Right use CategoryChange, and the launcher tile
        /// is passed every time.
        /// </summary>
        private void PlayTts(Tile focusedTile, ViewController.FocusMoveDirection direction, string previousId)
        {
            switch (direction)
            {
                case ViewController.FocusMoveDirection.None:
                    if (string.IsNullOrEmpty(previousId))
                    {
                        TtsPlayer.Play(focusedTile, TtsPlayer.Mode.FirstPlay, parentTile);
                    }
                    break;
                case ViewController.FocusMoveDirection.Up:
                case ViewController.FocusMoveDirection.Down:
                    TtsPlayer.Play(focusedTile, TtsPlayer.Mode.PreviewChange, parentTile);
                    break;
                case ViewController.FocusMoveDirection.Left:
                case ViewController.FocusMoveDirection.Right:
                    TtsPlayer.Play(focusedTile, TtsPlayer.Mode.CategoryChange, parentTile);
                    break;
            }
        }

        internal void OnWindowFocused()
        {
            // Brings back the full view and its button only when the window has focus and the
            // full-view animator's state says shown.
            FSLogger.Info($"OnWindowFocused, full view state:{Singleton<FullViewAnimator>.GetInstance().ShowState}");
            FSLogger.Info($"OnWindowFocused, IsWindowFocused:{Singleton.Resolve<ViewController>().IsWindowFocused()}");
            if (Singleton.Resolve<ViewController>().IsWindowFocused() &&
                Singleton<FullViewAnimator>.GetInstance().ShowState)
            {
                FSLogger.Info("FullViewAnimator ShowCurrentView");
                Singleton<FullViewAnimator>.GetInstance().ShowCurrentView();

                FSLogger.Info("FullViewButton show");
                Singleton<FullViewButton>.GetInstance().Show(parentView);
            }
        }

        internal void OnWindowUnfocused()
        {
            // Hides both the full-view button and the current full view.
            FSLogger.Debug("OnWindowUnfocused !!!!");
            Singleton<FullViewButton>.GetInstance().Hide();

            FSLogger.Info("send unfocus to viv");
            Singleton<FullViewAnimator>.GetInstance().HideCurrentView();
        }

        internal void OnDimState()
        {
            // Unlike OnWindowUnfocused, leaves the full-view button alone and only hides the
            // current view.
            FSLogger.Debug("OnDimState !!!!");

            FSLogger.Info("send unfocus to viv");
            Singleton<FullViewAnimator>.GetInstance().HideCurrentView();
        }

        internal void UpdateGUIForHighContrast()
        {
            FSLogger.Debug("UpdateGUIForHighContrast !!!!");
            // Background and indicators update without arguments; the category update needs the
            // focused tile.
            Singleton<Background>.GetInstance().UpdateForHighContrast();
            Singleton<Indicator>.GetInstance().UpdateForHighContrast();
            Tile focusedTile = GetFocusedTile();
            Singleton<Category>.GetInstance().UpdateForHighContrast(focusedTile);
            Singleton<FullViewAnimator>.GetInstance().UpdateForHighContrast();
        }

        internal void UpdateGUIForLanguage()
        {
            FSLogger.Debug("UpdateGUIForLanguage !!!!");
            // The model is re-rooted on the launcher tile first, so the focused tile is read from
            // the updated data. Category text, focus and a forced SamePreviewSelect full view
            // follow, and TrySetFocus already refreshes the focus-dependent UI before
            // OnFocusedItemSelected runs.
            vm?.SetRoot(parentTile);
            FSLogger.Debug("SetRoot !!!!");
            Tile focusedTile = GetFocusedTile();
            FSLogger.Debug("focusedTile is " + focusedTile?.ID + ", " + focusedTile?.InstanceID);
            Singleton<Category>.GetInstance().UpdateGUIForLanguage(parentView, focusedTile);
            FSLogger.Debug("UpdateGUIForLanguage for Category");
            TrySetFocus(focusedTile);
            FSLogger.Debug("TrySetFocus done");
            OnFocusedItemSelected(true, FullViewAnimator.AnimationType.SamePreviewSelect);
            FSLogger.Debug("OnFocusedItemSelected");
        }

    }
}
