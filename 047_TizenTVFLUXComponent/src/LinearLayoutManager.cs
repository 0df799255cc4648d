/*
 * Lays out scrollable items, organised in groups, in a single row or column, and handles
 * scrolling, focus moves and animated insert, delete and move of items. OnLayoutChildren picks an
 * anchor and fills the children from it through the base LayoutChildren and CorrectChildren. The
 * anchor is, in order of preference, a pending scroll target, the focused child, the first fully
 * visible child, or the padding edge. OnLayoutCompleted then clears the pending scroll state.
 * InsertItem, DeleteItem and MoveItem each stop running motions, record every child's on-screen
 * rect in a dictionary, lay out again and animate the children whose position changed. State kept
 * across calls includes shouldReverseLayout (true only for horizontal RTL), the pending scroll
 * fields, and the inserting, deleting and pending items that the animation Finished handlers use
 * up.
 */
using System.Collections.Generic;
using NView = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The orientation given to the constructor is compared with HORIZONTAL and VERTICAL
    /// throughout, so exactly one axis scrolls, and only the horizontal axis can be laid out in
    /// reverse.
    /// </summary>
    internal class LinearLayoutManager : LinearLayoutManagerinternal
    {
        public LinearLayoutManager(int orientation) : base(orientation)
        {

        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool CanScrollHorizontally()
        {
            return orientation == HORIZONTAL;
        }

        public override bool CanScrollVertically()
        {
            return orientation == VERTICAL;
        }

        /// <summary>
        /// Rebuilds all children around an anchor. The order of the steps matters: motions stop
        /// first, the reverse flag is resolved before the anchor is chosen, and the previous
        /// reverse flag is overwritten only after the anchor has used it.
        /// </summary>
        public override void OnLayoutChildren(Recycler recycler)
        {
            // Running insert, delete and folding animations finish here and run their finish
            // handlers, so pending deletions and focus are settled before positions are
            // recomputed.
            StopMotion(ScrollableLayoutManager.MOTION_ALL);
            // Must run before LayoutFromEnd is set, because the anchor side follows
            // shouldReverseLayout.
            ResolveShouldLayoutReverse();
            anchorInfo.Reset();
            anchorInfo.LayoutFromEnd = shouldReverseLayout;
            UpdateAnchorInfoForLayout(recycler, anchorInfo);
            Tizen.Log.Fatal("TV.FLUX.Component", $"AnchorInfo {anchorInfo.GroupIndex},{anchorInfo.ItemIndex} {(ScrollableItem.Type)anchorInfo.ItemType} mCoordinate: {anchorInfo.Coordinate} LayoutFromEnd:{anchorInfo.LayoutFromEnd}");
            // UpdateAnchorFromChildren reads prevReverseLayout to read the old child coordinates
            // correctly, so it is updated only after the anchor is computed; the next layout then
            // sees this pass's direction.
            prevReverseLayout = shouldReverseLayout;
            // InsertItem and MoveItem set this to false and move the views through animations
            // instead; a full layout places the views directly.
            layoutState.ApplyPosition = true;
            float anchorPosX = 0;
            float anchorPosY = 0;
            // LayoutChildren writes anchorPosX and anchorPosY through ref, and CorrectChildren
            // receives those values.
            LayoutChildren(recycler, ref anchorPosX, ref anchorPosY);

            CorrectChildren(recycler, anchorPosX, anchorPosY, true);

            // Clears the pending scroll target, so a ScrollToPosition request affects only one
            // layout pass.
            OnLayoutCompleted();
        }

        /// <summary>
        /// A scroll along the cross axis returns 0 and moves nothing; otherwise the result of
        /// ScrollBy is returned unchanged.
        /// </summary>
        public override float ScrollHorizontallyBy(float dx, Recycler recycler)
        {
            if (orientation == VERTICAL)
                return 0;

            return ScrollBy(dx, recycler);
        }

        /// <summary>
        /// Same rule as ScrollHorizontallyBy, for the vertical axis.
        /// </summary>
        public override float ScrollVerticallyBy(float dy, Recycler recycler)
        {
            if (orientation == HORIZONTAL)
                return 0;

            return ScrollBy(dy, recycler);
        }

        /// <summary>
        /// The "First" finders scan forward from child 0 and the "Last" finders scan backward to
        /// -1, exclusive. With no children the start equals the end, so the scan is empty and null
        /// is returned.
        /// </summary>
        public override ScrollableItem FindFirstVisibleItem()
        {
            return FindOneVisibleItem(0, GetChildCount(), false);
        }

        public override ScrollableItem FindFirstCompleteVisibleItem()
        {
            return FindOneVisibleItem(0, GetChildCount(), true);
        }

        public override ScrollableItem FindLastVisibleItem()
        {
            return FindOneVisibleItem(GetChildCount() - 1, -1, false);
        }

        public override ScrollableItem FindLastCompleteVisibleItem()
        {
            return FindOneVisibleItem(GetChildCount() - 1, -1, true);
        }

        public override void ScrollToPosition(int groupIndex, int itemIndex)
        {
            // INVALID_OFFSET makes UpdateAnchorFromPendingData place the target at the padding
            // edge instead of at an explicit offset.
            ScrollToPositionWithOffset(groupIndex, itemIndex, INVALID_OFFSET);
        }

        /// <summary>
        /// Nothing moves immediately: the target is stored and read by UpdateAnchorFromPendingData
        /// during the relayout that RequestRelayout triggers.
        /// </summary>
        public override void ScrollToPositionWithOffset(int groupIndex, int itemIndex, int offset)
        {
            pendingScrollGroupIndex = groupIndex;
            pendingScrollItemIndex = itemIndex;
            pendingScrollPositionOffset = offset;
            RequestRelayout();
        }

        /// <summary>
        /// Called at the end of OnLayoutChildren; resetting the pending fields to NO_POSITION and
        /// INVALID_OFFSET makes UpdateAnchorFromPendingData return false on later layouts.
        /// </summary>
        public override void OnLayoutCompleted()
        {
            orientationHelper.OnLayoutComplete();
            pendingScrollGroupIndex = NO_POSITION;
            pendingScrollItemIndex = NO_POSITION;
            pendingScrollPositionOffset = INVALID_OFFSET;
            anchorInfo.Reset();
        }

        /// <summary>
        /// Every item of a group sits on the single line, so the column count is the group's item
        /// count.
        /// </summary>
        public override int GetColumnCount(int groupIndex)
        {
            return GetItemCount(groupIndex);
        }

        /// <summary>
        /// Returns false when there are no children or when one screen shows both the first and the
        /// last page. For example, three items that fit inside the padding make both page checks
        /// true.
        /// </summary>
        public override bool ComputeScrollable()
        {
            if (GetChildCount() == 0)
            {
                return false;
            }

            if (IsFirstPage() && IsLastPage())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The offset is counted in items, not pixels: the item counts of all earlier groups plus
        /// the item's index. For groups of 5 and 3 items, group 1 item 2 gives 5 + 2 = 7. With no
        /// focused item and no fully visible item, the result is 0.
        /// </summary>
        public override float ComputeScrollOffset(ScrollableItem focusedItem)
        {
            ScrollableItem item = focusedItem;
            int offset = 0;
            if (focusedItem == null)
            {
                item = FindFirstCompleteVisibleItem();
            }
            else
            {
                item = focusedItem;
            }

            if (item == null)
                return offset;

            // Groups before the item's group add their full item counts.
            for (int i = 0; i < item.GroupIndex; i++)
            {
                offset += GetItemCount(i);
            }
            offset += item.ItemIndex;

            return offset;
        }

        /// <summary>
        /// Total item count minus one, so the offset of the very last item equals the range. Groups
        /// of 5 and 3 give 7, matching ComputeScrollOffset for group 1 item 2. No items give -1.
        /// </summary>
        public override float ComputeScrollRange()
        {
            int itemCount = 0;
            for (int g = 0; g < GetGroupCount(); g++)
            {
                itemCount += GetItemCount(g);
            }
            return itemCount - 1;
        }

        /// <summary>
        /// True when child 0 belongs to group 0 and its leading edge has not scrolled past the
        /// leading padding: its start in normal layout, its end in reverse layout. The int casts
        /// drop fractional pixels before comparing. With no children the child is null and the
        /// result is true.
        /// </summary>
        public override bool IsFirstPage()
        {
            ScrollableItem childItem = GetChildAt(0);

            if (childItem == null)
                return true;

            if (childItem.GroupIndex == 0)
            {
                if (!shouldReverseLayout)
                {
                    if ((int)orientationHelper.GetItemStart(childItem) >= (int)orientationHelper.GetStartAfterPadding())
                    {
                        return true;
                    }
                }
                else
                {
                    if ((int)orientationHelper.GetItemEnd(childItem) <= (int)orientationHelper.GetEndAfterPadding())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The last child must be the final item of the final group. Its trailing edge must then
        /// lie within the trailing padding, or, in reverse layout, its start must not lie before
        /// the start padding. With no children the result is true.
        /// </summary>
        public override bool IsLastPage()
        {
            ScrollableItem childItem = GetChildAt(GetChildCount() - 1);

            if (childItem == null)
                return true;

            if (childItem.GroupIndex == (GetGroupCount() - 1) && childItem.ItemIndex == (GetItemCount(childItem.GroupIndex) - 1))
            {
                if (!shouldReverseLayout)
                {
                    // A trailing divider is accepted against a wider bound, the view end plus the
                    // end margin, instead of the end after padding.
                    if (childItem.ItemType == ScrollableItem.Type.TYPE_ITEM_DIVIDER && (int)orientationHelper.GetItemEnd(childItem) <= (int)(orientationHelper.GetEnd() + orientationHelper.GetEndMargin()))
                    {
                        return true;
                    }
                    if ((int)orientationHelper.GetItemEnd(childItem) <= (int)orientationHelper.GetEndAfterPadding())
                    {
                        return true;
                    }
                }
                else
                {
                    if ((int)orientationHelper.GetItemStart(childItem) >= (int)orientationHelper.GetStartAfterPadding())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the children from startIndex toward endIndex, exclusive, in either direction. It
        /// first looks for the child whose LayoutGroupIndex and LayoutItemIndex match the given
        /// focus, then returns the first focusable view or folder after it. Other item types are
        /// skipped. The result is null if the focus is not among the children or nothing focusable
        /// follows it.
        /// </summary>
        private ScrollableItem NextFocusableItem(int focusGroupIndex, int focusItemIndex, int startIndex, int endIndex)
        {
            bool findNext = false;
            int incr = endIndex > startIndex ? 1 : -1;
            for (int i = startIndex; i != endIndex; i += incr)
            {
                ScrollableItem item = GetChildAt(i);
                if (item == null || !item.IsViewOrFolder)
                {
                    continue;
                }
                if (findNext)
                {
                    if (item.ItemView.Focusable)
                    {
                        return item;
                    }
                }
                else
                {
                    if (item.LayoutGroupIndex == focusGroupIndex && item.LayoutItemIndex == focusItemIndex)
                    {
                        findNext = true;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Left and Up move toward lower child indices in normal layout. In reverse layout the
        /// child order runs the other way on screen, so the walk direction flips. Both axes'
        /// directions are accepted whatever the orientation; any other direction returns null.
        /// </summary>
        internal override ScrollableItem FindNextFocusableItem(ScrollableItem current, NView.FocusDirection direction)
        {
            if (current == null)
            {
                return null;
            }
            else if (direction == NView.FocusDirection.Left || direction == NView.FocusDirection.Up)
            {
                if (!shouldReverseLayout)
                {
                    return NextFocusableItem(current.GroupIndex, current.ItemIndex, GetChildCount() - 1, -1);
                }
                else
                {
                    return NextFocusableItem(current.GroupIndex, current.ItemIndex, 0, GetChildCount());
                }
            }
            else if (direction == NView.FocusDirection.Right || direction == NView.FocusDirection.Down)
            {
                if (!shouldReverseLayout)
                {
                    return NextFocusableItem(current.GroupIndex, current.ItemIndex, 0, GetChildCount());
                }
                else
                {
                    return NextFocusableItem(current.GroupIndex, current.ItemIndex, GetChildCount() - 1, -1);
                }
            }
            return null;
        }

        /// <summary>
        /// Moves an item inside its group to a new index. It finds the moved child, records the
        /// on-screen positions, renumbers the children between the two places and refills the same
        /// visible range without placing the views. It then either animates the changed X positions
        /// or scrolls to keep the moved item on screen.
        /// </summary>
        internal override void MoveItem(int groupIndex, int fromIndex, int toIndex, Recycler recycler)
        {
            StopMotion(ScrollableLayoutManager.MOTION_ALL);
            if (swapItemAni == null)
                swapItemAni = new FluxAnimationPlayer(MotionTypes.Basic_01);

            ScrollableItem fromItem = null;
            int fromPos = -1;
            int toPos = -1;
            int incr = toIndex > fromIndex ? 1 : -1;
            // Scans forward for a move toward higher indices and backward otherwise, so the source
            // is met before the destination, and the scan stops at the destination. If the
            // destination is not laid out, toPos stays -1.
            for (int i = toIndex > fromIndex ? 0 : GetChildCount() - 1; i != (toIndex > fromIndex ? GetChildCount() : -1); i += incr)
            {
                ScrollableItem child = GetChildAt(i);
                if (child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW)
                    continue;
                if (child.LayoutGroupIndex == groupIndex)
                {
                    if (child.LayoutItemIndex == fromIndex)
                    {
                        fromPos = i;
                        fromItem = GetChildAt(i);
                    }
                    else if (child.LayoutItemIndex == toIndex)
                    {
                        toPos = i;
                        break;
                    }
                }
            }

            // The move is dropped when the source is not laid out; only StopMotion and the
            // animation creation have taken effect.
            if (fromItem == null)
            {
                Tizen.Log.Fatal("TV.FLUX.Component", $"Can't find fromIndex({fromIndex})'s Item");
                return;
            }

            // Records the visible position of each view, which is the rect origin plus padding, so
            // later positions can be compared with it.
            Dictionary<NView, Rect> childrenInfo = new Dictionary<NView, Rect>();
            int childCount = GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);
                childrenInfo[child.ItemView] = new Rect(child.Rect.X + child.Padding.Left, child.Rect.Y + child.Padding.Top, child.Rect.Width, child.Rect.Height);
            }


            // Sets up layoutState to refill forward from the first child's indices and leading
            // edge, with no extra or available space, so the same logical range is rebuilt.
            ScrollableItem startChild = GetChildAt(0);
            layoutState.Extra = 0;
            layoutState.Available = 0;
            layoutState.ScrollingOffset = 0;
            layoutState.LayoutDirection = shouldReverseLayout ? LayoutState.LAYOUT_START : LayoutState.LAYOUT_END;
            layoutState.ItemDirection = LayoutState.ITEM_DIRECTION_TAIL;
            layoutState.CurrentGroupIndex = startChild.GroupIndex;
            layoutState.CurrentItemIndex = startChild.ItemIndex;
            layoutState.CurrentItemType = (int)startChild.ItemType;
            layoutState.Offset = shouldReverseLayout ? orientationHelper.GetItemEnd(startChild) : orientationHelper.GetItemStart(startChild);


            // The last child's indices are read before renumbering, so FillWithEndItem stops at
            // the same logical end.
            ScrollableItem endChild = GetChildAt(childCount - 1);
            int endGroupIndex = endChild.GroupIndex;
            int endItemIndex = endChild.ItemIndex;
            int endItemType = (int)endChild.ItemType;

            // With the destination off screen, the shift runs to the last or first child in the
            // move direction.
            if (toPos == -1)
                toPos = toIndex > fromIndex ? childCount - 1 : 0;
            // The moved item jumps by the full distance, and every view of the group between the
            // two places moves one step back. For a move from 2 to 5, incr is 1: the item becomes
            // 5, and the children at 5, 4 and 3 become 4, 3 and 2.
            fromItem.OffsetPosition(toIndex - fromIndex, true);
            for (int i = toPos; i != fromPos; i -= incr)
            {
                ScrollableItem child = GetChildAt(i);
                if (child == null || child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW || child.LayoutGroupIndex != groupIndex)
                    continue;
                child.OffsetPosition(-incr, true);
            }

            info.SetFocusedIndex(groupIndex, toIndex);
            // Fill computes the rects only; the views keep their old positions until the animation
            // or the scroll moves them.
            layoutState.ApplyPosition = false;
            ScrapAttachedViews(recycler);
            // The views are scrapped first, so the refill rebuilds every child from the renumbered
            // data up to the recorded end item.
            FillWithEndItem(recycler, layoutState, endGroupIndex, endItemIndex, endItemType);

            // Uses layoutState.Offset as it stands after the fill.
            float startOffset = layoutState.Offset;
            if (shouldReverseLayout)
            {
                CalculateOffesetChildRectRtL(startOffset);
            }
            else
            {
                CalculateOffesetChildRectLtR(startOffset);
            }

            // Draws the moved view above the items it passes during the animation.
            fromItem?.ItemView.RaiseToTop();

            ScrollableItem focusItem = fromItem;
            Tizen.NUI.Vector2 dxdy = GetChildOnScreenScrollAmount(focusItem);
            // When no scroll is needed to keep the moved item on screen, each child whose X
            // changed is animated to its new X. Otherwise ScrollBy with the horizontal amount
            // moves the content.
            if (dxdy.X.Equals(0))
            {
                swapItemAni.Clear();
                for (int i = 0; i < childCount; i++)
                {
                    ScrollableItem child = GetChildAt(i);
                    if (childrenInfo[child.ItemView].X.Equals(child.Rect.X + child.Padding.Left))
                        continue;
                    swapItemAni.AnimateTo(child.ItemView, "PositionX", child.Rect.X + child.Padding.Left);
                }
                swapItemAni.Play();
            }
            else
            {
                ScrollBy(dxdy.X, recycler, false);
            }
            childrenInfo.Clear();
        }

        /// <summary>
        /// Trims children at both ends through the base recycle calls, each given 0.
        /// </summary>
        internal override void MoveExit(Recycler recycler)
        {
            RecycleViewsFromStart(recycler, 0);
            RecycleViewsFromEnd(recycler, 0);
        }

        /// <summary>
        /// Treats the window as running from minus the start margin to the end plus the end margin.
        /// A fully visible child has both edges inside the window or exactly on its bounds. A
        /// partly visible child has at least one edge strictly inside. Only views and folders
        /// count, and the first match in scan order wins.
        /// </summary>
        private ScrollableItem FindOneVisibleItem(int startIndex, int endIndex, bool completelyVisible)
        {
            float start = -orientationHelper.GetStartMargin();
            float end = orientationHelper.GetEnd() + orientationHelper.GetEndMargin();
            int diff = endIndex > startIndex ? 1 : -1;
            for (int i = startIndex; i != endIndex; i += diff)
            {
                ScrollableItem child = GetChildAt(i);
                if (!child.IsViewOrFolder) continue;
                if (completelyVisible)
                {
                    // Equals is added to the strict comparisons so an edge lying exactly on a
                    // bound still counts as inside.
                    if ((orientationHelper.GetItemStart(child) > start || orientationHelper.GetItemStart(child).Equals(start))
                        && (orientationHelper.GetItemEnd(child) < end || orientationHelper.GetItemEnd(child).Equals(end)))
                    {
                        return child;
                    }
                }
                else
                {
                    if ((orientationHelper.GetItemStart(child) > start && orientationHelper.GetItemStart(child) < end)
                        || (orientationHelper.GetItemEnd(child) > start && orientationHelper.GetItemEnd(child) < end))
                    {
                        return child;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs when normal focus search finds no target. It fills one screen of space in the
        /// requested direction and returns the child at that edge if part of it still lies beyond
        /// the padding. It returns null when there are no children, when the direction is off the
        /// axis, while a bounce-back plays, or when the edge child already fits.
        /// </summary>
        internal override ScrollableItem OnFocusSearchFailed(Component focused, NView.FocusDirection direction, Recycler recycler)
        {
            if (GetChildCount() == 0)
            {
                return null;
            }

            int layoutDir = ConvertFocusDirectionToLayoutDirection(direction);

            if (layoutDir == LayoutState.INVALID_LAYOUT)
            {
                return null;
            }

            // Checked before StopMotion, because StopMotion would reset the bounce-back and allow
            // focus to move during it.
            if (bounceBackAni != null && bounceBackAni.State == FluxAnimationPlayer.States.Playing)
                return null;

            StopMotion(ScrollableLayoutManager.MOTION_ALL);

            float totalSpace = orientationHelper.GetTotalSpace();

            UpdateLayoutState(layoutDir, totalSpace, false);
            // As in DeleteItem and LayoutPendingDeleteItem, the scrolling offset is set to
            // SCROLLING_OFFSET_NaN before each Fill.
            layoutState.ScrollingOffset = LayoutState.SCROLLING_OFFSET_NaN;
            Fill(recycler, layoutState, true);
            ScrollableItem nextFocus;
            if (layoutDir == LayoutState.LAYOUT_START)
            {
                nextFocus = GetChildClosestToStart();

                if (nextFocus == null)
                    return null;

                // A leading child already inside the padding means nothing more lies in that
                // direction.
                if ((int)orientationHelper.GetItemStart(nextFocus) >= (int)orientationHelper.GetStartAfterPadding())
                    return null;
            }
            else
            {
                nextFocus = GetChildClosestToEnd();

                if (nextFocus == null)
                    return null;
                // Same divider bound as IsLastPage: a trailing divider within the view end plus
                // the end margin stops the search.
                if (nextFocus.ItemType == ScrollableItem.Type.TYPE_ITEM_DIVIDER && (int)orientationHelper.GetItemEnd(nextFocus) <= (int)(orientationHelper.GetEnd() + orientationHelper.GetEndMargin()))
                    return null;
                if ((int)orientationHelper.GetItemEnd(nextFocus) <= (int)orientationHelper.GetEndAfterPadding())
                    return null;
            }
            return nextFocus;
        }

        /// <summary>
        /// Sends ItemInserted with the group index, the item index, 1 and -1, using -1 for both
        /// indices when no item was found. StopMotion also calls this directly with null arguments,
        /// so an interrupted insert still sends its event.
        /// </summary>
        void OnInsertItemAniFinished(object sender, global::System.EventArgs e)
        {
            ScrollableBase.ListEventArgs listEvent = new ScrollableBase.ListEventArgs()
            {
                EventType = ScrollableBase.ListEventType.ItemInserted,
                param = new int[] { insertingItem != null ? insertingItem.GroupIndex : -1, insertingItem != null ? insertingItem.ItemIndex : -1, 1, -1 }
            };
            NotifyListEvent(listEvent);
            insertingItem = null;
        }

        /// <summary>
        /// Builds the ItemDeleted event before clearing deletingItem, so the event keeps the
        /// deleted indices. It destroys the views waiting for removal, applies the focus chosen by
        /// MoveFocusAfterDelete, and sends the event last.
        /// </summary>
        void OnDeleteItemAniFinished(object sender, global::System.EventArgs e)
        {
            ScrollableBase.ListEventArgs listEvent = new ScrollableBase.ListEventArgs()
            {
                EventType = ScrollableBase.ListEventType.ItemDeleted,
                param = new int[] { deletingItem != null ? deletingItem.GroupIndex : -1, deletingItem != null ? deletingItem.ItemIndex : -1, 1, -1 }
            };
            deletingItem = null;
            for (int i = 0; i < pendingDeleteItems.Count; i++)
            {
                DestroyView(pendingDeleteItems[i]);
            }
            // Emptying the list here matters because DeleteItem adds new deletions to it and
            // measures the freed space from it.
            pendingDeleteItems.Clear();

            if (pendingFocusItem != null)
            {
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(pendingFocusItem.ItemView);
                pendingFocusItem = null;
            }

            deleteItemAni.Clear();
            NotifyListEvent(listEvent);
        }

        /// <summary>
        /// MOTION_ALL passes through every branch and then reaches base.StopMotion. A single named
        /// motion returns after its own branch, so the base receives only MOTION_ALL or motions not
        /// handled here.
        /// </summary>
        internal override void StopMotion(string motion)
        {
            bool all = false;
            if (motion == ScrollableLayoutManager.MOTION_ALL)
            {
                all = true;
            }
            if (all || motion == MOTION_INSERT)
            {
                // After Reset, the finish handler is called directly, so the insert event and
                // cleanup happen before the caller lays out again.
                if (insertItemAni?.State == FluxAnimationPlayer.States.Playing)
                {
                    insertItemAni.Reset(FluxAnimationPlayer.EndActions.StopFinal);
                    OnInsertItemAniFinished(null, null);
                }
                if (!all)
                    return;
            }
            if (all || motion == MOTION_DELETE)
            {
                // Same as the insert branch: destroys pending deletions, moves focus and sends the
                // delete event at once.
                if (deleteItemAni?.State == FluxAnimationPlayer.States.Playing)
                {
                    deleteItemAni.Reset(FluxAnimationPlayer.EndActions.StopFinal);
                    OnDeleteItemAniFinished(null, null);
                }
                if (!all)
                    return;
            }
            if (all || motion == MOTION_BOUNCEBACK)
            {
                // Bounce-back, push-back and swap animations have no finish handler, so a reset is
                // enough.
                bounceBackAni?.Reset(FluxAnimationPlayer.EndActions.StopFinal);
                if (!all)
                    return;
            }
            if (all || motion == MOTION_FOCUSMOVE)
            {
                pushBackAni?.Reset(FluxAnimationPlayer.EndActions.StopFinal);
                if (groupFoldingAni?.State == FluxAnimationPlayer.States.Playing)
                {
                    groupFoldingAni.Reset(FluxAnimationPlayer.EndActions.StopFinal);
                    OnGroupFoldingAniFinished(null, null);
                }
                if (!all)
                    return;
            }
            if (all || motion == MOTION_SWAPITEM)
            {
                swapItemAni?.Reset(FluxAnimationPlayer.EndActions.StopFinal);
                if (!all)
                    return;
            }
            base.StopMotion(motion);
        }

        /// <summary>
        /// Inserts one item with an animation. It renumbers the laid-out children of the group,
        /// records their positions, lays out again anchored on the first visible child and focuses
        /// the new item. The content shifts if the new item is off screen, then the children slide
        /// and the new item fades in. Always returns true.
        /// </summary>
        internal override bool InsertItem(int groupIndex, int itemIndex, Recycler recycler)
        {
            StopMotion(ScrollableLayoutManager.MOTION_ALL);

            // The animation is created once, so the Finished handler is subscribed only once.
            if (insertItemAni == null)
            {
                insertItemAni = new FluxAnimationPlayer(MotionTypes.Basic_01);
                insertItemAni.Finished += OnInsertItemAniFinished;
            }

            Dictionary<NView, Rect> childrenInfo = new Dictionary<NView, Rect>();
            int childCount = GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);
                if (child != null)
                {
                    if (child.GroupIndex == groupIndex)
                    {
                        // Children at or after the insert point move up one index, so the relayout
                        // leaves a slot for the new item. Each position is recorded after
                        // renumbering and keyed by view.
                        if (child.ItemIndex >= itemIndex)
                        {
                            child.OffsetPosition(1, true);
                        }
                    }
                    childrenInfo[child.ItemView] = new Rect(child.Rect.X + child.Padding.Left, child.Rect.Y + child.Padding.Top, child.Rect.Width, child.Rect.Height);
                }
            }

            // Anchoring on the first visible child's indices and leading edge keeps the viewport
            // steady; with no visible child the anchor stays reset.
            anchorInfo.Reset();
            ScrollableItem visibleItem = FindFirstVisibleItem();

            if (visibleItem != null)
            {
                anchorInfo.GroupIndex = visibleItem.LayoutGroupIndex;
                anchorInfo.ItemIndex = visibleItem.LayoutItemIndex;
                anchorInfo.ItemType = (int)visibleItem.ItemType;
                if (shouldReverseLayout)
                {
                    anchorInfo.Coordinate = orientationHelper.GetItemEnd(visibleItem);
                }
                else
                {
                    anchorInfo.Coordinate = orientationHelper.GetItemStart(visibleItem);
                }
            }
            layoutState.ApplyPosition = false;
            float anchorPosX = 0;
            float anchorPosY = 0;
            LayoutChildren(recycler, ref anchorPosX, ref anchorPosY);

            childCount = GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem item = GetChildAt(i);
                // The new child is found by its layout indices after the relayout and gets focus
                // both in its state and in the NUI FocusManager.
                if (item.LayoutGroupIndex == groupIndex && item.LayoutItemIndex == itemIndex && item.IsViewOrFolder)
                {
                    insertingItem = item;
                    item.CurrentState = StateUtility.Focused;
                    Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(item.ItemView);
                }
            }

            // The axis component of the amount needed to bring the new item on screen shifts all
            // rects before the animation targets are set.
            Tizen.NUI.Vector2 dxdy = GetChildOnScreenScrollAmount(insertingItem);
            float offset = orientation == HORIZONTAL ? dxdy.X : dxdy.Y;
            if (!offset.Equals(0))
            {
                OffsetChildrenRect(offset);
            }
            insertItemAni.Clear();
            ConfigureInsertAnimation(recycler, childCount, childrenInfo);
            insertItemAni.Play();
            childrenInfo.Clear();
            return true;
        }

        /// <summary>
        /// The inserted view starts transparent at its final position and fades in over 300. Every
        /// child whose axis position differs from its recorded one, or that has no record because
        /// it was just created, slides to its new position.
        /// </summary>
        private void ConfigureInsertAnimation(Recycler recycler, int childCount, Dictionary<NView, Rect> childInfo)
        {
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);
                if (child == insertingItem)
                {
                    child.ItemView.Opacity = 0;
                    child.ItemView.Position = new Tizen.NUI.Position(child.Rect.X + child.Padding.Left, child.Rect.Y + child.Padding.Top, 0);
                    insertItemAni.AnimateTo(child.ItemView, MotionTypes.FadeIn_01, 300);
                }

                if (orientation == HORIZONTAL)
                {
                    if (childInfo.ContainsKey(child.ItemView))
                    {
                        if (childInfo[child.ItemView].X.Equals(child.Rect.X + child.Padding.Left))
                            continue;
                    }
                    insertItemAni.AnimateTo(child.ItemView, "PositionX", child.Rect.X + child.Padding.Left);
                }
                else
                {
                    if (childInfo.ContainsKey(child.ItemView))
                    {
                        if (childInfo[child.ItemView].Y.Equals(child.Rect.Y + child.Padding.Top))
                            continue;
                    }
                    insertItemAni.AnimateTo(child.ItemView, "PositionY", child.Rect.Y + child.Padding.Top);
                }
            }
        }

        /// <summary>
        /// Deletes an item with an animation. FindDeleteItemIndex marks the child and any trailing
        /// divider and renumbers the later children. The layout fills the freed space at the
        /// trailing end and records positions. The rects are then closed up, with a new focus
        /// chosen if the deleted item had it. A null item returns true at once. Always returns
        /// true.
        /// </summary>
        internal override bool DeleteItem(ScrollableItem deleteItem, Recycler recycler)
        {
            if (deleteItem == null)
            {
                return true;
            }
            StopMotion(ScrollableLayoutManager.MOTION_ALL);

            if (deleteItemAni == null)
            {
                deleteItemAni = new FluxAnimationPlayer(MotionTypes.Basic_01);
                deleteItemAni.Finished += OnDeleteItemAniFinished;
            }

            deletingItem = deleteItem;
            int childCount;
            int deleteChildIndex = FindDeleteItemIndex(deleteItem);

            float freeSpace = 0;

            // The freed space is the size plus spacing of each removed child. A 200-wide item with
            // 20 spacing frees 220.
            for (int i = 0; i < pendingDeleteItems.Count; i++)
            {
                freeSpace += orientationHelper.GetItemMeasurement(pendingDeleteItems[i]) + orientationHelper.GetItemSpacing();
            }

            int layoutDirection = !shouldReverseLayout ? LayoutState.LAYOUT_END : LayoutState.LAYOUT_START;
            // Fills children into the freed space at the trailing end, so items come into view to
            // take the deleted one's place.
            UpdateLayoutState(layoutDirection, freeSpace, false);
            layoutState.ScrollingOffset = LayoutState.SCROLLING_OFFSET_NaN;
            Tizen.Log.Fatal("TV.FLUX.Component", $"CurrentItemIndex :{layoutState.CurrentGroupIndex} {layoutState.CurrentItemIndex}");
            layoutState.ApplyPosition = true;
            Fill(recycler, layoutState, true);

            childCount = GetChildCount();
            Dictionary<NView, Rect> childrenInfo = new Dictionary<NView, Rect>();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);
                childrenInfo[child.ItemView] = new Rect(child.Rect.X + child.Padding.Left, child.Rect.Y + child.Padding.Top, child.Rect.Width, child.Rect.Height);
            }
            // A focused deleted item needs a new focus, and the rects are rebuilt without the
            // removed children. Otherwise the children behind the removed block simply move back
            // by the freed space, -220 in normal layout and +220 in reverse for the example above.
            if (deleteItem.ItemView.HasFocus())
            {
                MoveFocusAfterDelete(childCount, deleteChildIndex);
                LayoutNoDeleteItem(childCount);
            }
            else
            {
                // Assumes the removed children form one run starting at deleteChildIndex.
                for (int i = deleteChildIndex + pendingDeleteItems.Count; i < childCount; i++)
                {
                    ScrollableItem child = GetChildAt(i);
                    orientationHelper.OffsetChildRect(child, shouldReverseLayout ? freeSpace : -freeSpace);
                }
            }
            deleteItemAni.Clear();
            ConfigureDeleteAnimation(recycler, childCount, childrenInfo);
            deleteItemAni.Play();
            return true;
        }

        /// <summary>
        /// Removed views shrink and fade out. The other children slide to their new positions after
        /// the delay, with duration equal to the delay plus DURATION_BASIC_01. With one child or
        /// none, only the removal motions are added.
        /// </summary>
        private void ConfigureDeleteAnimation(Recycler recycler, int childCount, Dictionary<NView, Rect> childInfo)
        {
            int delay = 150; //for reduce collapsed margin on Disappear animation(0.2f scale)
            int duration = delay + Constant.DURATION_BASIC_01;
            for (int i = 0; i < pendingDeleteItems.Count; i++)
            {
                deleteItemAni.AnimateTo(pendingDeleteItems[i].ItemView, MotionTypes.Disappear_01);
                deleteItemAni.AnimateTo(pendingDeleteItems[i].ItemView, MotionTypes.FadeOut_01);
            }
            if (childCount <= 1)
                return;

            // May fill and shift children to close a gap at the trailing end, and returns the new
            // child count.
            childCount = LayoutPendingDeleteItem(recycler, childCount);

            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);
                if (orientation == HORIZONTAL)
                {
                    if (childInfo.ContainsKey(child.ItemView))
                    {
                        if (childInfo[child.ItemView].X.Equals(child.Rect.X + child.Padding.Left))
                            continue;
                    }
                    deleteItemAni.AnimateTo(child.ItemView, "PositionX", child.Rect.X + child.Padding.Left, delay, duration);
                }
                else
                {
                    if (childInfo.ContainsKey(child.ItemView))
                    {
                        if (childInfo[child.ItemView].Y.Equals(child.Rect.Y + child.Padding.Top))
                            continue;
                    }
                    deleteItemAni.AnimateTo(child.ItemView, "PositionY", child.Rect.Y + child.Padding.Top, delay, duration);
                }
            }
        }

        /// <summary>
        /// Closes a gap left after a deletion near the end of the content. In normal layout, when
        /// the last remaining child ends before the end padding, it fills that gap at the start and
        /// shifts every child toward the end by it. It then pulls everything back if child 0 now
        /// starts after the start padding. Reverse layout mirrors this. For example, end padding
        /// 1000 and last end 900 give a 100 shift; if child 0 then starts at 30 with start padding
        /// 0, all children move back by 30.
        /// </summary>
        private int LayoutPendingDeleteItem(Recycler recycler, int childCount)
        {
            ScrollableItem child = GetChildAt(childCount - 1);

            // A trailing removed block is skipped, so the gap is measured from the last child that
            // stays.
            if (pendingDeleteItems.Contains(child))
            {
                child = GetChildAt(childCount - 1 - pendingDeleteItems.Count);
            }

            if (!shouldReverseLayout)
            {
                float gap = orientationHelper.GetEndAfterPadding() - orientationHelper.GetItemEnd(child);
                if (gap > 0)
                {
                    UpdateLayoutState(LayoutState.LAYOUT_START, gap, false);
                    layoutState.ScrollingOffset = LayoutState.SCROLLING_OFFSET_NaN;
                    Tizen.Log.Fatal("TV.FLUX.Component", $"CurrentItemIndex :{layoutState.CurrentGroupIndex} {layoutState.CurrentItemIndex}");
                    Fill(recycler, layoutState, true);

                    childCount = GetChildCount();
                    for (int i = 0; i < childCount; i++)
                    {
                        ScrollableItem c = GetChildAt(i);
                        orientationHelper.OffsetChildRect(c, gap);
                    }
                    gap = orientationHelper.GetStartAfterPadding() - orientationHelper.GetItemStart(GetChildAt(0));
                    if (gap < 0)
                    {
                        for (int i = 0; i < childCount; i++)
                        {
                            ScrollableItem c = GetChildAt(i);
                            orientationHelper.OffsetChildRect(c, gap);
                        }
                    }
                }
            }
            else
            {
                float gap = orientationHelper.GetStartAfterPadding() - orientationHelper.GetItemStart(child);
                if (gap < 0)
                {
                    UpdateLayoutState(LayoutState.LAYOUT_END, -gap, false);
                    layoutState.ScrollingOffset = LayoutState.SCROLLING_OFFSET_NaN;
                    Tizen.Log.Fatal("TV.FLUX.Component", $"CurrentItemIndex :{layoutState.CurrentGroupIndex} {layoutState.CurrentItemIndex}");
                    Fill(recycler, layoutState, true);

                    childCount = GetChildCount();
                    for (int i = 0; i < childCount; i++)
                    {
                        ScrollableItem c = GetChildAt(i);
                        orientationHelper.OffsetChildRect(c, gap);
                    }
                    // In reverse layout child 0 is the trailing item, so its end is compared with
                    // the end padding.
                    gap = orientationHelper.GetEndAfterPadding() - orientationHelper.GetItemEnd(GetChildAt(0));
                    if (gap > 0)
                    {
                        for (int i = 0; i < childCount; i++)
                        {
                            ScrollableItem c = GetChildAt(i);
                            orientationHelper.OffsetChildRect(c, gap);
                        }
                    }
                }
            }
            return childCount;
        }

        /// <summary>
        /// Recomputes the rects from child 0's leading edge, skipping removed children and adding
        /// spacing between items. A focused item with push-back gets padding on both sides equal to
        /// half its extra scaled size. For width 200 and scale 1.1, each side gets 10 and the rect
        /// is 220 wide.
        /// </summary>
        private void LayoutNoDeleteItem(int childCount)
        {
            int dir = 1;
            if (shouldReverseLayout)
                dir = -1;
            float startPoint = !shouldReverseLayout ? orientationHelper.GetItemStart(GetChildAt(0)) : orientationHelper.GetItemEnd(GetChildAt(0));
            ScrollableItem prevItem = null;
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem item = GetChildAt(i);
                if (pendingDeleteItems.Contains(item))
                    continue;
                if (prevItem != null)
                {
                    // In horizontal layout a divider takes no width and the item after it adds no
                    // spacing, so both start at the same point.
                    if (orientation == VERTICAL || prevItem.ItemType != ScrollableItem.Type.TYPE_ITEM_DIVIDER)
                        startPoint += orientationHelper.GetItemSpacing() * dir;
                }

                (item.Padding.Left, item.Padding.Right, item.Padding.Top, item.Padding.Bottom) = (0, 0, 0, 0);

                float pushScale = 1f;
                if (orientation == HORIZONTAL)
                {
                    if (PushedBackEnabled && item.CurrentState == StateUtility.Focused)
                    {
                        pushScale = PushBackScaleFactor;
                        (item.Padding.Left, item.Padding.Right) = ((ushort)(item.ItemView.SizeWidth * (pushScale - 1) / 2), (ushort)(item.ItemView.SizeWidth * (pushScale - 1) / 2));
                    }
                    item.Rect.Width = item.ItemView.SizeWidth + item.Padding.Left + item.Padding.Right;
                    // In reverse layout startPoint is a right edge, so the rect extends leftward
                    // from it.
                    item.Rect.X = !shouldReverseLayout ? startPoint : startPoint - item.Rect.Width;

                    if (item.ItemType != ScrollableItem.Type.TYPE_ITEM_DIVIDER)
                    {
                        startPoint += item.Rect.Width * dir;
                    }
                }
                else
                {
                    if (PushedBackEnabled && item.CurrentState == StateUtility.Focused)
                    {
                        pushScale = PushBackScaleFactor;
                        (item.Padding.Top, item.Padding.Bottom) = ((ushort)(item.ItemView.SizeHeight * (pushScale - 1) / 2), (ushort)(item.ItemView.SizeHeight * (pushScale - 1) / 2));
                    }

                    item.Rect.Height = item.ItemView.SizeHeight + item.Padding.Top + item.Padding.Bottom;
                    // Vertical layout is never reversed (see ResolveShouldLayoutReverse), so this
                    // branch always advances forward.
                    item.Rect.Y = startPoint;
                    startPoint += item.Rect.Height;
                }
                prevItem = item;
            }
        }

        /// <summary>
        /// Picks the first focusable child after the removed block, or else the nearest focusable
        /// child before it. The choice is only marked Focused here; OnDeleteItemAniFinished applies
        /// it to the FocusManager. With no focusable child, pendingFocusItem becomes null.
        /// </summary>
        private void MoveFocusAfterDelete(int childCount, int deleteChildIndex)
        {
            ScrollableItem nextFocus = null;
            //Find next focusable item behind deleted items
            for (int i = deleteChildIndex + pendingDeleteItems.Count; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);
                if (nextFocus == null && child.ItemView.Focusable)
                {
                    nextFocus = child;
                    break;
                }
            }

            //If focusable item was not found, Find next focusable item front of deleted items
            if (nextFocus == null)
            {
                for (int i = deleteChildIndex - 1; i >= 0; i--)
                {
                    ScrollableItem child = GetChildAt(i);
                    if (child.ItemView.Focusable)
                    {
                        nextFocus = child;
                        break;
                    }
                }
            }
            Tizen.Log.Fatal("TV.FLUX.Component", "nextFocus :" + nextFocus?.ItemView.Name);
            pendingFocusItem = nextFocus;
            if (nextFocus != null)
                nextFocus.CurrentState = StateUtility.Focused;
        }

        /// <summary>
        /// Scans the children in order. In the deleted item's group it marks every child with the
        /// same ItemIndex for removal and moves children with a higher ItemIndex down one. The scan
        /// stops at the first child of a later group. Returns the index of the first marked child,
        /// or -1 if none matched.
        /// </summary>
        private int FindDeleteItemIndex(ScrollableItem deleteItem)
        {
            int deleteChildIndex = -1;
            int childCount = GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem item = GetChildAt(i);
                if (item.GroupIndex == deleteItem.GroupIndex)
                {
                    if (item.ItemIndex == deleteItem.ItemIndex)
                    {
                        // Only the first marked child sets the index, so the result is where the
                        // removed run begins.
                        deleteChildIndex = (deleteChildIndex == -1) ? i : deleteChildIndex;
                        item.PendingRemove = true;
                        pendingDeleteItems.Add(item);
                    }
                    else if (item.ItemIndex > deleteItem.ItemIndex)
                    {
                        item.OffsetPosition(-1, true);
                    }
                    else if (item.ItemIndex == deleteItem.ItemIndex - 1 && item.ItemType == ScrollableItem.Type.TYPE_ITEM_DIVIDER && deleteItem.ItemIndex == GetItemCount(deleteItem.GroupIndex))
                    { //last divider of group should be deleted.
                        deleteChildIndex = (deleteChildIndex == -1) ? i : deleteChildIndex;
                        item.PendingRemove = true;
                        pendingDeleteItems.Add(item);
                    }
                }
                if (item.GroupIndex > deleteItem.GroupIndex)
                    break;
            }
            return deleteChildIndex;
        }

        /// <summary>
        /// Falls back from the pending scroll target to the current children. When both fail, it
        /// uses group 0 with no item, placed at the padding edge on the side the layout starts
        /// from.
        /// </summary>
        private void UpdateAnchorInfoForLayout(Recycler recycler, AnchorInfo anchorInfo)
        {
            if (UpdateAnchorFromPendingData(anchorInfo))
            {
                return;
            }

            if (UpdateAnchorFromChildren(recycler, anchorInfo))
            {
                return;
            }
            anchorInfo.GroupIndex = 0;
            anchorInfo.ItemIndex = NO_POSITION;
            anchorInfo.ItemType = 0;
            anchorInfo.Coordinate = anchorInfo.LayoutFromEnd
                    ? orientationHelper.GetEndAfterPadding()
                    : orientationHelper.GetStartAfterPadding();
        }

        /// <summary>
        /// Needs both pending indices. An invalid pair clears all three pending fields and returns
        /// false. An explicit offset is measured from the start, or back from GetEnd() in reverse;
        /// with GetEnd() at 1920 and offset 100, the coordinate is 1820.
        /// </summary>
        private bool UpdateAnchorFromPendingData(AnchorInfo anchorInfo)
        {
            if (pendingScrollGroupIndex == NO_POSITION || pendingScrollItemIndex == NO_POSITION)
                return false;

            if (!IsValidItemIndex(pendingScrollGroupIndex, pendingScrollItemIndex))
            {
                pendingScrollGroupIndex = NO_POSITION;
                pendingScrollItemIndex = NO_POSITION;
                pendingScrollPositionOffset = INVALID_OFFSET;
                return false;
            }

            // Item index 0 anchors on the group itself with NO_POSITION and type 0; other items
            // get type 1.
            if (pendingScrollItemIndex == 0)
            {
                anchorInfo.GroupIndex = pendingScrollGroupIndex;
                anchorInfo.ItemIndex = NO_POSITION;
                anchorInfo.ItemType = 0;
            }
            else
            {
                anchorInfo.GroupIndex = pendingScrollGroupIndex;
                anchorInfo.ItemIndex = pendingScrollItemIndex;
                anchorInfo.ItemType = 1;
            }

            if (pendingScrollPositionOffset == INVALID_OFFSET)
            {
                anchorInfo.Coordinate = anchorInfo.LayoutFromEnd
                    ? orientationHelper.GetEndAfterPadding()
                    : orientationHelper.GetStartAfterPadding();
            }
            else
            {
                anchorInfo.Coordinate = anchorInfo.LayoutFromEnd
                    ? orientationHelper.GetEnd() - pendingScrollPositionOffset
                    : pendingScrollPositionOffset;
            }

            return true;
        }

        /// <summary>
        /// Prefers the child in the Focused state, then the first fully visible child. Its edge is
        /// read with prevReverseLayout, the direction its coordinates were built with. If the
        /// direction has flipped, the edge is mirrored across the total space: 300 in a 1920 space
        /// becomes 1620. Returns false with no children or no candidate.
        /// </summary>
        private bool UpdateAnchorFromChildren(Recycler recycler, AnchorInfo anchorInfo)
        {
            if (GetChildCount() == 0)
            {
                return false;
            }
            ScrollableItem focusedItem = GetFocusedItem();
            if (focusedItem != null && focusedItem.CurrentState == StateUtility.Focused)
            {
                anchorInfo.GroupIndex = focusedItem.LayoutGroupIndex;
                anchorInfo.ItemIndex = focusedItem.LayoutItemIndex;
                anchorInfo.ItemType = (int)focusedItem.ItemType;

                if (prevReverseLayout)
                {
                    anchorInfo.Coordinate = orientationHelper.GetItemEnd(focusedItem);
                }
                else
                {
                    anchorInfo.Coordinate = orientationHelper.GetItemStart(focusedItem);
                }

                if (anchorInfo.LayoutFromEnd != prevReverseLayout)
                    anchorInfo.Coordinate = orientationHelper.GetTotalSpace() - anchorInfo.Coordinate;

                // Adding the on-screen scroll amount makes the relayout bring the focused item
                // fully into view.
                Tizen.NUI.Vector2 dxdy = GetChildOnScreenScrollAmount(focusedItem);
                float offset = orientation == HORIZONTAL ? dxdy.X : dxdy.Y;
                anchorInfo.Coordinate += offset;
                return true;
            }
            else
            {
                ScrollableItem visibleItem = FindFirstCompleteVisibleItem();
                if (visibleItem != null)
                {
                    anchorInfo.GroupIndex = visibleItem.LayoutGroupIndex;
                    // A negative ItemIndex is anchored as item 0.
                    if (visibleItem.ItemIndex < 0)
                    {
                        anchorInfo.ItemIndex = 0;
                    }
                    else
                    {
                        anchorInfo.ItemIndex = visibleItem.LayoutItemIndex;
                    }
                    anchorInfo.ItemType = (int)visibleItem.ItemType;
                    if (prevReverseLayout)
                    {
                        // With push-back, the change in total space is stored separately in
                        // anchorInfo.offset instead of being added to the coordinate.
                        if (PushedBackEnabled)
                        {
                            anchorInfo.Coordinate = orientationHelper.GetItemEnd(visibleItem);
                            anchorInfo.offset = orientationHelper.GetTotalSpaceChange();
                        }
                        else
                        {
                            anchorInfo.Coordinate = orientationHelper.GetItemEnd(visibleItem) + orientationHelper.GetTotalSpaceChange();
                        }
                    }
                    else
                    {
                        anchorInfo.Coordinate = orientationHelper.GetItemStart(visibleItem);
                    }

                    if (anchorInfo.LayoutFromEnd != prevReverseLayout)
                        anchorInfo.Coordinate = orientationHelper.GetTotalSpace() - anchorInfo.Coordinate;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Focus directions along the scroll axis map to the start or end side; cross-axis and
        /// other directions give INVALID_LAYOUT.
        /// </summary>
        int ConvertFocusDirectionToLayoutDirection(NView.FocusDirection focusDirection)
        {
            switch (focusDirection)
            {
                case NView.FocusDirection.Up:
                    return orientation == VERTICAL ? LayoutState.LAYOUT_START : LayoutState.INVALID_LAYOUT;
                case NView.FocusDirection.Down:
                    return orientation == VERTICAL ? LayoutState.LAYOUT_END : LayoutState.INVALID_LAYOUT;
                case NView.FocusDirection.Left:
                    return orientation == HORIZONTAL ? LayoutState.LAYOUT_START : LayoutState.INVALID_LAYOUT;
                case NView.FocusDirection.Right:
                    return orientation == HORIZONTAL ? LayoutState.LAYOUT_END : LayoutState.INVALID_LAYOUT;
                default:
                    return LayoutState.INVALID_LAYOUT;
            }
        }

        /// <summary>
        /// Reverse layout is used only for a horizontal list in an RTL layout; every vertical list
        /// lays out forward.
        /// </summary>
        internal void ResolveShouldLayoutReverse()
        {
            if (orientation == HORIZONTAL && IsLayoutRTL())
            {
                shouldReverseLayout = true;
            }
            else
            {
                shouldReverseLayout = false;
            }
        }
    }
}
