/*
 * Drives a horizontal ListH for the content layer, using ContentLayerListBridge as its adapter and
 * a FluxListVisibilityTracker for tile show and hide. View model callbacks for inserted, removed
 * and updated groups and items are forwarded to the bridge. A diff-finished notification turns off
 * create animation and fades in the views bound during the diff. List events keep the last focused
 * group and item indices, which SwapIn, ResetViews, GetListPosition and TrySetFocus use to restore
 * the position. Destroy unhooks events and disposes the tracker, then the list, then the bridge.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ContentLayerListView : ContentLayerBaseView
    {
        /// <summary>
        /// Most methods below use these without null checks, so they must be set before the view
        /// handles layout, list, model or focus calls.
        /// </summary>
        protected ContentLayerListBridge bridge = null;
        protected FluxListVisibilityTracker listVisibilityTracker = null;
        protected ListH contentList = null;

        /// <summary>
        /// Set true on a valid Focused event and on ReadyToContinuousScroll, false on Unfocused and
        /// in SwapOut; HasFocus returns it.
        /// </summary>
        private bool hasFocus = false;

        public ContentLayerListView(ContentView contentView, ContentLayerViewModel vm) : base(contentView, vm)
        {
        }

        /// <summary>
        /// The tracker is updated only when the base reports a change, and it gets the inherited
        /// isVisible state rather than the visible argument.
        /// </summary>
        internal override bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            if (base.NotifyVisibilityChange(tile, visible))
            {
                listVisibilityTracker.SetListVisibility(isVisible);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handler for the tracker's ItemVisibilityChanged, removed in Destroy; it maps visibility
        /// to Show or Hide on the tile, and a null tile is only logged.
        /// </summary>
        protected void TileVisibilityChanged(Tile tile, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.Debug("Content Tile.Show: " + tile?.ID + " (" + tile?.CurrentElement?.Title + ")");
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.Debug("Content Tile.Hide: " + tile?.ID + " (" + tile?.CurrentElement?.Title + ")");
                tile?.InvokeHide();
            }
        }

        protected virtual void GroupTitleAnimation(bool checkPosition)
        {
        }

        internal override void OnRelayout()
        {
            base.OnRelayout();
            contentList.UpdateLayout();
        }

        /// <summary>
        /// The payload is read before the switch for every event type: element 1 of e.data is the
        /// focused component, and e.param holds from-group, from-item, to-group and to-item in that
        /// order.
        /// </summary>
        protected void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.Debug($"{tag}.OnLinearEvent EventType = {e.EventType}");
            Component.Component firstFocusedItem = ((object[])e.data)[1] as Component.Component;
            int fromGroupIdx = e.param[0];
            int fromItemIndex = e.param[1];
            int toGroupIndex = e.param[2];
            int toItemIndex = e.param[3];
            switch (e.EventType)
            {
                case ListBase.ListEventType.Focused:
                    FSLogger.Debug($"from: {fromGroupIdx}, {fromItemIndex} -> to: {toGroupIndex}, {toItemIndex}");
                    // A real focus gain needs valid target indices and a component; it sends
                    // FocusGainedContent, remembers the target and raises the parent layout.
                    if (toGroupIndex != -1 && toItemIndex != -1
                        && firstFocusedItem != null)
                    {
                        Singleton.Resolve<ViewEventHandler>().SendViewEvent(ViewEvent.FocusGainedContent, null);
                        this.hasFocus = true;
                        this.lastFocusGroupIndex = toGroupIndex;
                        this.lastFocusItemIndex = toItemIndex;
                        this.parentLayout.RaiseToTop();
                        this.GroupTitleAnimation(true);
                    }
                    // Remind is turned off while a VideoContentPreview tile has focus and back on
                    // for any other type, and the flag is written only when it changes.
                    if (firstFocusedItem != null)
                    {
                        TileView view = firstFocusedItem as TileView;
                        if (view?.TileType.ToString() == "VideoContentPreview")
                        {
                            if (contentList.RemindEnabled)
                            {
                                contentList.RemindEnabled = false;
                            }
                        }
                        else
                        {
                            if (!contentList.RemindEnabled)
                            {
                                contentList.RemindEnabled = true;
                            }
                        }
                    }
                    break;
                case ListBase.ListEventType.Unfocused:
                    this.GroupTitleAnimation(false);
                    // Lets the next focus in group 0 get the first-focus treatment again.
                    this.ResetFirstFocusOnGroup();
                    this.hasFocus = false;
                    break;
                case ListBase.ListEventType.ReadyToContinuousScroll:
                    this.hasFocus = true;
                    break;
                default:
                    break;
            }
        }

        private void ResetFirstFocusOnGroup()
        {
            this.bridge.FirstFocus = true;
        }

        /// <summary>
        /// Scrolls back to (0,0) only when the remembered position differs, so a list already at
        /// the start is not scrolled; the first-focus flag is reset either way.
        /// </summary>
        internal override void ResetContentLayerList()
        {
            base.ResetContentLayerList();

            if (lastFocusGroupIndex != 0 || lastFocusItemIndex != 0)
            {
                lastFocusGroupIndex = 0;
                lastFocusItemIndex = 0;
                FSLogger.Debug("ScrollTo");
                contentList?.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            }

            ResetFirstFocusOnGroup();
        }

        protected void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.Debug($"OnItemClickEvent Group = {e.GroupIndex}, item = {e.ItemIndex}");
            ItemClick(e.GroupIndex, e.ItemIndex);
        }

        /// <summary>
        /// Bridge focus handlers treat -1 in either index as a component the list could not place.
        /// </summary>
        internal void GetFocusedComponetIndex(Component.Component component, out int groupIndex, out int itemIndex)
        {
            this.contentList.GetChildIndex(component, out int retGroupIndex, out int retItemIndex);
            groupIndex = retGroupIndex;
            itemIndex = retItemIndex;
        }

        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            return this.vm.GetTileViewModel(groupIndex, itemIndex);
        }

        /// <summary>
        /// List events are removed before the list is disposed and erased, and the tracker is
        /// hidden without its timer before the handler is removed and it is disposed.
        /// </summary>
        internal override void Destroy()
        {
            base.Destroy();
            vm.RemoveObserver(this);
            if (listVisibilityTracker != null)
            {
                listVisibilityTracker.SetListVisibilityWithoutTimer(false);
                listVisibilityTracker.ItemVisibilityChanged -= TileVisibilityChanged;
                listVisibilityTracker.Dispose();
                listVisibilityTracker = null;
            }
            contentList.ListEvent -= OnListEvent;
            contentList.ItemClickEvent -= OnItemClickEvent;
            EraseUtil.DisposeAndEraseComponent<ListH>(ref contentList);

            if (bridge != null)
            {
                bridge.Clear();
                bridge.Dispose();
                bridge = null;
            }
        }

        public override void OnNotify(FSViewModelEventArgs args)
        {
            FSLogger.Debug(tag + ".OnNotify " + args.ToString());
            base.OnNotify(args);
            switch (args.Type)
            {
                // AnimateCreate is turned off first so views bound later appear at once, then the
                // views queued during the diff fade in.
                case FSEventArgs.FSEventType.ViewModelDiffFinished:
                    bridge.AnimateCreate = false;
                    bridge.DiffFinished();
                    break;
            }
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            FSLogger.Debug(tag + ".ResetViews data=" + TileUtils.Describe(vm.GetDataList()));
            base.ResetViews(needDefaultFocus, defaultFocus);
            IReadOnlyList<IReadOnlyList<TileViewModel>> data = this.vm.GetDataList();
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            // At (0,0) the bridge does a plain reset; otherwise it resets anchored at the
            // remembered item and lastFocusOffset, which GetListPosition refreshes.
            if (lastFocusGroupIndex == 0 && lastFocusItemIndex == 0)
            {
                bridge.Reset(data, groupList);
            }
            else
            {
                bridge.Reset(lastFocusGroupIndex, lastFocusItemIndex, lastFocusOffset, data, groupList);
            }
            FSLogger.Debug($"{tag}.ResetViews done lastFocusGroupIndex {lastFocusGroupIndex} lastFocusItemIndex {lastFocusItemIndex}");
        }

        internal override void SwapOut()
        {
            using (new CheckTime("ContentLayerView SwapOut"))
            {
                base.SwapOut();
                this.hasFocus = false;
                // Clears the focus flag and detaches the background while the view is swapped out.
                this.contentLayerBg.Unparent();
            }
        }

        internal override void SwapIn()
        {
            using (new CheckTime("ContentLayerView SwapIn"))
            {
                base.SwapIn();
                // Returns the list to the remembered item after base SwapIn.
                contentList.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            }
        }

        public override ListViewModel.Position GetListPosition()
        {
            // Refreshes lastFocusOffset from the live list, so the returned Position and a later
            // anchored ResetViews use the same offset.
            lastFocusOffset = contentList.GetItemOffset(lastFocusGroupIndex, lastFocusItemIndex);
            return new ListViewModel.Position(lastFocusGroupIndex, lastFocusItemIndex, lastFocusOffset);
        }

        /// <summary>
        /// Clicks on views that are not loaded are ignored; the view model's OnItemClick runs only
        /// when the tile view's OnSelected returns true, otherwise the tile handles the selection
        /// itself.
        /// </summary>
        private void ItemClick(int groupIndex, int itemIndex)
        {
            TileView tileView = contentList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            TileViewModel tileViewModel = GetTileViewModel(groupIndex, itemIndex);
            if (tileView == null)
            {
                FSLogger.Debug("Tile view is null, maybe out of screen!");
                return;
            }

            if (tileView.OnSelected(tileViewModel))
            {
                FSLogger.Debug($"Invoke OnSelected event here {groupIndex} {itemIndex}");
                vm.OnItemClick(groupIndex, itemIndex);
            }
            else
            {
                FSLogger.Debug($"Invoke OnSelected event in tileview");
            }
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            bridge.InsertItem(groupIndex, itemIndex, tile);
        }

        protected override void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
            bridge.InsertGroup(groupIndex, tile);
        }

        protected override void OnRemoveGroup(int groupIndex)
        {
            bridge.RemoveGroup(groupIndex);
        }

        protected override void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            bridge.UpdateGroup(groupIndex, tile);
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug($"{tag}.Update item groupIndex={groupIndex} itemIndex={itemIndex}");
            bridge.Update(groupIndex, itemIndex, tile, true);
            FSLogger.Debug($"Update item done");
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            bridge.Remove(groupIndex, itemIndex, true);
        }

        /// <summary>
        /// Returns false for an empty model and true if the list already has a focused item.
        /// Otherwise it may pick the item nearest preFocusPositionX, scrolls to the remembered
        /// item, and falls back to (0,0) when that item is not loaded or default focus is
        /// requested. It fails if (0,0) is not loaded either. It then sets focus and confirms that
        /// the list reports the same indices.
        /// </summary>
        internal override bool TrySetFocus(bool withDefaultFocus, int preFocusPositionX = -1)
        {
            if (vm.GetTotalCount() <= 0)
            {
                return false;
            }

            contentList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            if (groupIndex != -1 && itemIndex != -1)
            {
                return true;
            }

            if (preFocusPositionX != -1)
            {
                GetfocusedItemIndex(preFocusPositionX);
            }

            contentList.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            if (contentList.GetLoadedItemView(lastFocusGroupIndex, lastFocusItemIndex) == null || withDefaultFocus)
            {
                lastFocusGroupIndex = 0;
                lastFocusItemIndex = 0;
                contentList?.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
                if (contentList.GetLoadedItemView(lastFocusGroupIndex, lastFocusItemIndex) == null)
                {
                    return false;
                }
            }
            FSLogger.Debug($"TrySetFocus(bool withDefaultFocus) Group : {lastFocusGroupIndex} Index : {lastFocusItemIndex} withDefaultFocus : {withDefaultFocus}");

            this.contentList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
            contentList.GetFocusedItemIndex(out groupIndex, out itemIndex);

            if (lastFocusGroupIndex != groupIndex || lastFocusItemIndex !=  itemIndex)
            {
                FSLogger.Info($"can't SetFocus. lastPosition : ({lastFocusGroupIndex},{lastFocusItemIndex}), getPosition : ({groupIndex},{itemIndex})");
                return false;
            }
            return true;
        }

        /// <summary>
        /// With nothing focused, item (0,0) is used. A left edge outside 0..WINDOW_WIDTH yields 0;
        /// otherwise the result is the centre, for example X 300 with width 200 gives 400, or just
        /// X when the view is not loaded.
        /// </summary>
        internal override int GetFocusedItemPositionX()
        {
            int groupIndex = -1;
            int itemIndex = -1;
            contentList.GetFocusedItemIndex(out groupIndex, out itemIndex);
            if (groupIndex < 0 || itemIndex < 0)
            {
                groupIndex = 0;
                itemIndex = 0;
            }
            UnitPosition position = contentList.GetItemScreenPosition(groupIndex, itemIndex);
            FSLogger.Debug("position " + position.X + " x " + position.Y);

            if (position.X < 0 || position.X > GUIDef.WINDOW_WIDTH)
            {
                return 0;
            }

            Component.Component currentItem = contentList.GetLoadedItemView(groupIndex, itemIndex);
            if (currentItem != null)
            {
                return position.X + currentItem.UnitSizeWidth / 2;
            }
            return position.X;
        }

        /// <summary>
        /// Scans visible items from the first to the last across groups, taking middle groups whole
        /// from the bridge's item count, and keeps the one whose centre is closest to
        /// preFocusPositionX. It returns at the first item that does not improve, which assumes
        /// distances fall then rise along the row. For centres 100, 400 and 700 with a target of
        /// 450, the distances are 350, 50 and 250, so it stops at 700 and keeps 400.
        /// </summary>
        private void GetfocusedItemIndex(int preFocusPositionX)
        {
            contentList.GetFirstVisibleItem(out int firstGroupIndex, out int firstItemIndex, out Component.Component firstCmp);
            contentList.GetLastVisibleItem(out int lastGroupIndex, out int lastItemIndex, out Component.Component lastCmp);
            if (firstGroupIndex == -1 || firstItemIndex == -1 || lastGroupIndex == -1 || lastItemIndex == -1)
            {
                // With no visible range the position falls back to (0,0).
                FSLogger.Error($"fG:{firstGroupIndex},fI:{firstItemIndex},lG:{lastGroupIndex},lI:{lastItemIndex}");
                lastFocusGroupIndex = 0;
                lastFocusItemIndex = 0;
                return;
            }

            // Starting at the window width means an item must be closer than one screen width; if
            // the first item is not, the loop returns at once and the remembered indices stay
            // unchanged.
            int LeastFocusDiff = GUIDef.WINDOW_WIDTH;
            for (int groupIndex = firstGroupIndex; groupIndex <= lastGroupIndex; groupIndex++)
            {
                int firstVisibleItem = (groupIndex == firstGroupIndex) ? firstItemIndex : 0;
                int lastVisibleItem = (groupIndex == lastGroupIndex) ? lastItemIndex : (bridge.GetItemCount(groupIndex) - 1);
                for (int itemIndex = firstVisibleItem; itemIndex <= lastVisibleItem; itemIndex++)
                {
                    UnitPosition position = contentList.GetItemScreenPosition(groupIndex, itemIndex);
                    int ItemCenter = 0;
                    Component.Component currentItem = contentList.GetLoadedItemView(groupIndex, itemIndex);
                    if (currentItem != null)
                    {
                        ItemCenter = currentItem.UnitSizeWidth / 2;
                    }

                    int tempDiff = (int)global::System.Math.Abs(position.X + ItemCenter - preFocusPositionX);

                    if (LeastFocusDiff > tempDiff)
                    {
                        LeastFocusDiff = tempDiff;
                        lastFocusGroupIndex = groupIndex;
                        lastFocusItemIndex = itemIndex;
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        internal override bool HasFocus()
        {
            return hasFocus;
        }

        protected override Component.Component BaseComponent()
        {
            return contentList;
        }

        /// <summary>
        /// Passes the list's focused indices straight to the model and yields null when no model is
        /// found or the model has no tile.
        /// </summary>
        internal override Tile GetFocusedTile()
        {
            this.contentList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            return this.vm.GetTileViewModel(groupIndex, itemIndex)?.Tile;
        }
    }
}
