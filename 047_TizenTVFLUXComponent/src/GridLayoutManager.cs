using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// It is a concrete LayoutManager that provides GridView like layout.
    /// </summary>
    internal class GridLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// Calculate Grid Column Start Number of All Groups.
        /// </summary>
        private List<int> columnsStart;

        /// <summary>
        /// The span count.
        /// </summary>
        private int spanCount = INVIALID_SPAN_COUNT;

        /// <summary>
        /// The pending ItemViews that will be added to the RecyclerView.
        /// </summary>
        private List<ScrollableItem> pendingLayoutViews = new List<ScrollableItem>();

        /// <summary>
        /// The auto fit policy.
        /// </summary>
        private readonly bool autoFit = false;

        /// <summary>
        /// A span count of -1 selects auto-fit: spanCount stays invalid here and is recomputed from
        /// the item size on each layout pass by GetSpanCount. Any other value is kept as a fixed
        /// count per line.
        /// </summary>
        public GridLayoutManager(int spanCount, int orientation) : base(orientation)
        {
            if (spanCount == -1)
            {
                autoFit = true;
            }
            else
            {
                this.spanCount = spanCount;
            }
        }

        /// <summary>
        /// [ScrollableLayoutManager Override Method]
        /// It is to calculate the offset value depending on the layout manager.
        /// This is only called in the RecyclerView.ONE_TO_ONE for Scroll Percent Position.
        /// </summary>
        /// <returns>The scroll offset value in pixel.</returns>
        public override float ComputeScrollOffset(ScrollableItem focusedItem)
        {
            if (spanCount <= 0)
            {
                return 0;
            }

            ScrollableItem mFocusedItem = null;
            int scrollOffset = 0;

            if (focusedItem == null)
            {
                mFocusedItem = FindFirstCompleteVisibleItem();
            }
            else
            {
                mFocusedItem = focusedItem;
            }

            if (mFocusedItem == null)
            {
                return (float)scrollOffset;
            }

            for (int itemindex = 0; itemindex < mFocusedItem.GroupIndex; itemindex++)
            {
                // Each earlier group adds its line count, ceiling(count / span). Example: 7 items
                // with span 3 give (7 + 2) / 3 = 3 lines. The offset is therefore counted in
                // lines, not pixels.
                scrollOffset += (GetItemCount(itemindex) + spanCount - 1) / spanCount;
            }

            scrollOffset += mFocusedItem.ItemIndex / spanCount;

            return (float)scrollOffset;
        }

        /// <summary>
        /// [ScrollableLayoutManager Override Method]
        /// It is to calculate the scrollRange value depending on the layout manager.
        /// This is only called in the RecyclerView.ONE_TO_ONE for Scroll Percent Position.
        /// </summary>
        /// <returns>The range of scroll in pixel.</returns>
        public override float ComputeScrollRange()
        {
            if (spanCount <= 0)
            {
                return 0;
            }

            int range = 0;

            for (int i = 0; i < GetGroupCount(); i++)
            {
                range += (GetItemCount(i) + spanCount - 1) / spanCount;
            }

            // Total lines minus one, so the last line corresponds to the full range. Example:
            // groups of 7 and 4 with span 3 give 3 + 2 - 1 = 4.
            return range - 1;
        }

        public override int GetColumnCount(int groupIndex)
        {
            if (spanCount > 0)
            {
                // Ceiling division gives the number of lines the group occupies. It returns 0
                // while the span count is not valid.
                return (GetItemCount(groupIndex) + spanCount - 1) / spanCount;
            }
            return 0;
        }

        /// <summary>
        /// It is to calculate the end position of item(ScrollableItem) in the column.
        /// [column] : it is horizontal (orientation == LinearLayoutManager.HORIZONTAL),
        ///            it is vertical   (orientation == LinearLayoutManager.VERTICAL)
        /// </summary>
        /// <param name="item">the item is the one you want to know the end position.</param>
        /// <returns>The end position of new item(ScrollableItem) in the column.</returns>
        protected override float GetColumnEnd(ScrollableItem item)
        {
            if (item == null)
            {
                return 0;
            }

            if (spanCount == INVIALID_SPAN_COUNT)
            {
                return 0;
            }

            float end = orientationHelper.GetItemEnd(item);

            // When push-back is on, the end is measured without the enlargement padding, so the
            // enlarged focused cell does not shift the line end. In reverse layout the start is
            // adjusted instead.
            if (PushedBackEnabled && !shouldReverseLayout)
            {
                end -= (item.Padding.Left + item.Padding.Right);
            }

            return end;
        }

        protected override float GetColumnMaxEnd(ScrollableItem item)
        {
            if (item == null)
            {
                return 0;
            }

            if (spanCount == INVIALID_SPAN_COUNT)
            {
                return 0;
            }

            float end = orientationHelper.GetItemEnd(item);

            int count = GetChildCount();

            for (int i = 0; i < count; i++)
            {
                ScrollableItem child = GetChildAt(i);

                if (child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    continue;
                }
                // Only item cells in the same group and the same line as the given item are
                // compared. The result is the farthest end reached by that line.
                if (child.GroupIndex != item.GroupIndex || (child.ItemIndex / spanCount) != (item.ItemIndex / spanCount))
                {
                    continue;
                }

                float childEnd = orientationHelper.GetItemEnd(child);

                if (childEnd > end)
                {
                    end = childEnd;
                }
            }

            return end;
        }

        /// <summary>
        /// It is to calculate the start position of item(ScrollableItem) in the column.
        /// [column] : it is horizontal (orientation == LinearLayoutManager.HORIZONTAL),
        ///            it is vertical   (orientation == LinearLayoutManager.VERTICAL)
        /// </summary>
        /// <param name="item">the item is the one you want to know the start position.</param>
        /// <returns>The start position of new item(ScrollableItem) in the column.</returns>
        protected override float GetColumnStart(ScrollableItem item)
        {
            if (item == null)
            {
                return 0;
            }

            if (spanCount == INVIALID_SPAN_COUNT)
            {
                return 0;
            }

            float start = orientationHelper.GetItemStart(item);

            if (PushedBackEnabled && shouldReverseLayout)
            {
                start += (item.Padding.Left + item.Padding.Right);
            }

            return start;
        }

        protected override float GetColumnMinStart(ScrollableItem item)
        {
            if (item == null)
            {
                return 0;
            }

            if (spanCount == INVIALID_SPAN_COUNT)
            {
                return 0;
            }

            float start = orientationHelper.GetItemStart(item);

            int count = GetChildCount();

            for (int i = 0; i < count; i++)
            {
                ScrollableItem child = GetChildAt(i);

                if (child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    continue;
                }
                if (child.GroupIndex != item.GroupIndex || (child.ItemIndex / spanCount) != (item.ItemIndex / spanCount))
                {
                    continue;
                }

                float childStart = orientationHelper.GetItemStart(child);

                if (childStart < start)
                {
                    start = childStart;
                }
            }

            return start;
        }

        /// <summary>
        /// It is to ensure that the AnchorInfo before LayoutChunk().
        /// If not Ready, re-AnchorInfo and reset other variables.
        /// </summary>
        /// <param name="recycler">the Recycler that can be used to obtain ItemViews.</param>
        /// <param name="anchorInfo">the infomation that is use to get the anchor view.</param>
        /// <param name="itemDirection">Layout the item in the appropriate direction.</param>
        internal override void EnsureAnchorReady(Recycler recycler, AnchorInfo anchorInfo, int itemDirection)
        {
            // The span count is refreshed from the anchor item before it is aligned. In auto-fit
            // mode it depends on that item's size, so different groups can get different counts.
            spanCount = GetSpanCount(anchorInfo.GroupIndex, anchorInfo.ItemIndex);

            if (spanCount <= 0)
            {
                return;
            }

            bool isItemDirectionTail = itemDirection == LayoutState.ITEM_DIRECTION_TAIL;
            int spanIndex = anchorInfo.ItemIndex % spanCount;

            // Laying out towards the tail starts each chunk at the first cell of a line. Example
            // with span 3: anchor 7 steps back to 6, and anchor 5 steps back to 3.
            if (isItemDirectionTail)
            {
                while (spanIndex > 0 && anchorInfo.ItemIndex > 0)
                {
                    anchorInfo.ItemIndex--;
                    spanIndex = anchorInfo.ItemIndex % spanCount;
                }
            }
            else
            {
                // Laying out towards the head moves the anchor forward to the last cell of its
                // line, without passing the group's last index. Example with span 3 and 8 items:
                // anchor 6 moves to 7, where the group ends.
                int groupSize = GetItemCount(anchorInfo.GroupIndex) - 1;
                int newItemIndex = anchorInfo.ItemIndex;
                int newSpanIndex = spanIndex;

                // The loop stops as soon as the span index wraps to 0, which marks the start of
                // the next line.
                while (newItemIndex < groupSize)
                {
                    int tmpSpanIndex = (newItemIndex + 1) % spanCount;
                    if (tmpSpanIndex > newSpanIndex)
                    {
                        newItemIndex++;
                        newSpanIndex = tmpSpanIndex;
                    }
                    else
                    {
                        break;
                    }
                }

                anchorInfo.ItemIndex = newItemIndex;
            }
        }

        /// <summary>
        /// Obtain all views that should be laid out linearly.
        /// This method handles this considering all other active GridLayouts.
        /// This is responsible for moving all Views, recycling Views if needed and keeping
        /// views between these two LayoutManager's visible range.
        /// </summary>
        /// <param name="recycler">the Recycler that can be used to obtain ItemViews.</param>
        /// <param name="layoutState">the current State of the layout manager that is needed to layout. </param>
        /// <param name="result">the result of Layouting.</param>
        internal override void LayoutChunk(Recycler recycler, LayoutState layoutState, LayoutChunkResult result)
        {
            bool isItemDirectionTail = layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL;

            pendingLayoutViews.Clear();

            float maxSize = 0;

            // The span count is taken again at the start of every chunk, because groups laid out
            // one after another may need different auto-fit counts.
            spanCount = GetSpanCount(layoutState.CurrentGroupIndex, layoutState.CurrentItemIndex);

            if (spanCount == INVIALID_SPAN_COUNT)
            {
                return;
            }

            int spanIndex = 0;
            while (spanIndex < spanCount)
            {
                int localItemType = layoutState.CurrentItemType;

                ScrollableItem item = Next(recycler);

                // A null item is skipped without advancing spanIndex, so the line can still be
                // filled. When the current item type was 1, the chunk ends and is reported as
                // finished.
                if (item == null)
                {
                    if (localItemType == 1)
                    {
                        result.Finished = true;
                        return;
                    }
                    continue;
                }

                // Towards the head, views are inserted at child position 0 so that the child order
                // keeps following the item order.
                if (isItemDirectionTail)
                {
                    AddView(item);
                }
                else
                {
                    AddView(item, 0);
                }
                pendingLayoutViews.Add(item);

                float measureSize;
                Size2D itemSize = GetItemSize(item.GroupIndex, item.ItemIndex, StateUtility.Normal);

                /*
                 * To maintain consistency of HORIZONTAL, VEritCAL and Indicator.
                 * The calculation of the size of all Items is done in LayoutChunk.
                 * So also need to calculate the size of all Items according to the orientation.
                 */
                if (itemSize != null)
                {
                    measureSize = (orientation == LinearLayoutManagerinternal.VERTICAL)
                                    ? itemSize.Height : itemSize.Width;
                }
                else
                {
                    measureSize = (orientation == LinearLayoutManagerinternal.VERTICAL)
                                    ? item.ItemView.SizeHeight : item.ItemView.SizeWidth;
                }

                if (measureSize > maxSize)
                {
                    maxSize = measureSize;
                }

                if (((View)item.ItemView).Focusable)
                {
                    result.Focusable = true;
                }

                // Stop when item is reached the end of group or the end of row
                if (layoutState.CurrentGroupIndex != item.GroupIndex ||
                    (layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL && item.ItemIndex == (GetItemCount(item.GroupIndex) - 1)) ||
                    ((layoutState.CurrentItemIndex + spanCount) / spanCount) != ((item.ItemIndex + spanCount) / spanCount))
                {
                    break;
                }

                spanIndex++;
            }

            ScrollableItem focusedItem = GetFocusedItem();

            // The chunk advances by its tallest (or widest) cell plus the gap. Every cell in the
            // line is then stretched to maxSize, so lines stay aligned.
            result.Consumed = maxSize + GetItemGap(layoutState);

            /* Layout pendingLayoutViews into row by column */
            for (int i = 0; i < pendingLayoutViews.Count; i++)
            {
                ScrollableItem element = pendingLayoutViews[i];

                if (orientation == LinearLayoutManagerinternal.VERTICAL)
                {
                    // Each cell is laid out only after the whole line has been collected, because
                    // its cross size depends on maxSize over all items in the line.
                    LayoutItemInRow(element, maxSize, focusedItem?.LayoutGroupIndex ?? -1, focusedItem?.LayoutItemIndex ?? -1);
                }
                else
                {
                    LayoutItemInColumn(element, maxSize, focusedItem?.LayoutGroupIndex ?? -1, focusedItem?.LayoutItemIndex ?? -1);
                }
            }

            pendingLayoutViews.Clear();
        }

        private bool IsCandidate(int focusedSpanIndex, int focusedColumnIndex, int newSpanIndex, int newColumnIndex, View.FocusDirection direction)
        {
            bool layoutRTL = IsLayoutRTL();

            // When the view scrolls in this direction, moving means changing line. Otherwise it
            // means changing position within the line. Left and right are mirrored under RTL.
            if (ScrollableUtil.IsScrollable(this, direction))
            {
                if (direction == View.FocusDirection.Up)
                {
                    return newColumnIndex < focusedColumnIndex;
                }
                else if (direction == View.FocusDirection.Down)
                {
                    return newColumnIndex > focusedColumnIndex;
                }
                else if (direction == View.FocusDirection.Left)
                {
                    return layoutRTL ? (newColumnIndex > focusedColumnIndex) : (newColumnIndex < focusedColumnIndex);
                }
                else if (direction == View.FocusDirection.Right)
                {
                    return layoutRTL ? (newColumnIndex < focusedColumnIndex) : (newColumnIndex > focusedColumnIndex);
                }
            }
            else
            {
                if (direction == View.FocusDirection.Up)
                {
                    return newSpanIndex < focusedSpanIndex;
                }
                else if (direction == View.FocusDirection.Down)
                {
                    return newSpanIndex > focusedSpanIndex;
                }
                else if (direction == View.FocusDirection.Left)
                {
                    return layoutRTL ? (newSpanIndex > focusedSpanIndex) : (newSpanIndex < focusedSpanIndex);
                }
                else if (direction == View.FocusDirection.Right)
                {
                    return layoutRTL ? (newSpanIndex < focusedSpanIndex) : (newSpanIndex > focusedSpanIndex);
                }
            }

            return false;
        }

        private bool IsBetterCandidate(ScrollableItem focusedItem, ScrollableItem newItem, ScrollableItem candidateItem, View.FocusDirection direction)
        {
            // columnsStart is built only for the duration of FindNextFocusableItem, so this method
            // depends on being called from there. Items whose group index falls outside it are
            // never chosen.
            if (!(focusedItem.GroupIndex >= 0 && focusedItem.GroupIndex < columnsStart.Count && newItem.GroupIndex >= 0 && newItem.GroupIndex < columnsStart.Count))
            {
                return false;
            }

            int focusedSpanIndex = focusedItem.ItemIndex % spanCount;
            // The global line index is the group's first line plus the line within the group. This
            // lets focus compare cells across groups.
            int focusedColumnIndex = columnsStart[focusedItem.GroupIndex] + focusedItem.ItemIndex / spanCount;

            int newSpanIndex = newItem.ItemIndex % spanCount;
            int newColumnIndex = columnsStart[newItem.GroupIndex] + newItem.ItemIndex / spanCount;

            if (!IsCandidate(focusedSpanIndex, focusedColumnIndex, newSpanIndex, newColumnIndex, direction))
            {
                return false;
            }

            if (candidateItem == null)
            {
                return true;
            }

            if (!(candidateItem.GroupIndex >= 0 && candidateItem.GroupIndex < columnsStart.Count))
            {
                return false;
            }

            int candidateSpanIndex = candidateItem.ItemIndex % spanCount;
            int candidateColumnIndex = columnsStart[candidateItem.GroupIndex] + candidateItem.ItemIndex / spanCount;

            // 1. Find the closest column-index than candidate, first.
            int newColumnDistanceToFocus = Math.Abs(newColumnIndex - focusedColumnIndex);
            int candidateColumnDistanceToFocus = Math.Abs(candidateColumnIndex - focusedColumnIndex);
            if (newColumnDistanceToFocus < candidateColumnDistanceToFocus)
            {
                return true;
            }
            else if (newColumnDistanceToFocus == candidateColumnDistanceToFocus)
            {
                // 2. if distance of both col-indexes are same, return closest index.
                return Math.Abs(newSpanIndex - focusedSpanIndex) < Math.Abs(candidateSpanIndex - focusedSpanIndex);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// To find the focusable item using the focus direction, the focused item, and span count.
        /// </summary>
        /// <param name="current">the item that currently has focus.</param>
        /// <param name="direction">the focus direction.</param>
        /// <returns>the focusable item in the focus direction, if not exist, returns null.</returns>
        internal override ScrollableItem FindNextFocusableItem(ScrollableItem current, View.FocusDirection direction)
        {
            if (current == null)
            {
                return null;
            }

            if (spanCount <= 0)
            {
                return null;
            }

            bool layoutRTL = IsLayoutRTL();

            // Moving off the outer edge of a line, across the lines, returns null without
            // searching, so focus does not wrap into a neighbouring line.
            int focusedSpanIndex = current.ItemIndex % spanCount;
            if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
            {
                if (direction == View.FocusDirection.Up && focusedSpanIndex == 0)
                {
                    return null;
                }
                if (direction == View.FocusDirection.Down && focusedSpanIndex == (spanCount - 1))
                {
                    return null;
                }

            }
            else
            {
                if (direction == View.FocusDirection.Left && focusedSpanIndex == (layoutRTL ? (spanCount - 1) : 0))
                {
                    return null;
                }
                if (direction == View.FocusDirection.Right && focusedSpanIndex == (layoutRTL ? 0 : (spanCount - 1)))
                {
                    return null;
                }
            }

            int groupCount = GetGroupCount();

            // Line start per group, accumulated from ceiling(items / span). Example with span 3
            // and groups of 7 and 4 items: starts are 0 and 3.
            this.columnsStart = new List<int>()
            {
                // column start value of first group
                0
            };

            for (int i = 1; i < groupCount; i++)
            {
                // calculating column start value of current group.
                this.columnsStart.Add(columnsStart[i - 1] + GetColumnCount(i - 1));
            }

            ScrollableItem next = null;

            int childCount = GetChildCount();

            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);

                if (child == null || child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    // reject indicator or empty.
                    continue;
                }
                else if (!((View)child.ItemView).Focusable)
                {
                    continue;
                }
                else if (IsBetterCandidate(current, child, next, direction))
                {
                    next = child;
                }
            }

            // The table is dropped again after the search, so IsBetterCandidate can only run
            // inside this method.
            columnsStart.Clear();
            columnsStart = null;

            return next;
        }

        /// <summary>
        /// It is to adjust the position of all items(ScrollableItem) and to move focus.
        /// </summary>
        /// <param name="prevFocusItem">the item that previously has focus, before key up/down event.</param>
        /// <param name="focusedItem">the item that currently has focus.</param>
        /// <param name="recycler">the Recycler that can be in the future.</param>
        internal override void MoveFocus(ScrollableItem prevFocusItem, ScrollableItem focusedItem, Recycler recycler)
        {
            performanceMoveFocusTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL);

            StopMotion(ScrollableLayoutManager.MOTION_ALL);

            if (pushBackAni == null)
            {
                pushBackAni = new FluxAnimationPlayer(MotionTypes.Basic_01);
            }

            Dictionary<View, Rect> oldRects = new Dictionary<View, Rect>();

            int childCount = GetChildCount();

            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);

                // Save Previous item position of ItemView
                oldRects[child.ItemView] = new Rect(child.Rect.X + child.Padding.Left, child.Rect.Y + child.Padding.Top, child.Rect.Width, child.Rect.Height);

                if (shouldReverseLayout)
                {
                    // In reverse layout the padding had been subtracted from X, so it is added
                    // back before the padding is cleared.
                    child.Rect.X += (child.Padding.Left + child.Padding.Right);
                }

                // All push-back padding and sizes are reset before the new focus is applied.
                // Otherwise enlargements from the previous focus would build up.
                child.Padding.Left = child.Padding.Right = child.Padding.Top = child.Padding.Bottom = 0;
                // Reset the size.
                child.Rect.Width = child.ItemView.SizeWidth;
                child.Rect.Height = child.ItemView.SizeHeight;
            }

            // To adjust the position of all items according to this focused item.
            if (focusedItem != null && PushedBackEnabled)
            {
                CalculateChildrenRect(focusedItem.GroupIndex, focusedItem.ItemIndex);
            }

            // Recalculate the rect of ItemView for the sliding motion later.
            if (!shouldReverseLayout)
            {
                // The last child marks the end of the laid-out line. Its max end (or min start in
                // reverse) is the reference the sliding offset is computed from.
                ScrollableItem lastItem = GetChildAt(childCount - 1);
                CalculateOffesetChildRectLtR(GetColumnMaxEnd(lastItem));
            }
            else
            {
                ScrollableItem lastItem = GetChildAt(childCount - 1);
                CalculateOffesetChildRectRtL(GetColumnMinStart(lastItem));
            }

            ConfigureFocusMoveAnimation(prevFocusItem, focusedItem, recycler, oldRects, childCount);

            oldRects.Clear();

            performanceMoveFocusTracker.Record("      Layout.MoveFocus - Done");
        }

        /// <summary>
        /// It is to play the signal to indicate that the last item have reached.
        /// </summary>
        /// <param name="direction">the focus direction, the focus is trying to move.
        /// : In case of positive direction(Right/Down), the rear of item viewholder will be moved.
        /// : In case of negative direction(Left/Up),    the front of item viewholder will be moved.</param>
        internal override void PlayBounceBackMotion(View.FocusDirection direction)
        {
            Log.Fatal("TV.FLUX.Component", $"direction:{direction}");

            if (IsScrolling())
            {
                Log.Warn("TV.FLUX.Component", "Scrolling...BounceBack return.");
                return;
            }

            ScrollableItem focusedItem = GetFocusedItem();

            if (focusedItem == null)
            {
                Log.Warn("TV.FLUX.Component", "FocusedItem is null...BounceBack return.");
                return;
            }

            // Delete, focus-move and swap motions are stopped before bouncing. If a bounce is
            // already playing, the call returns without restarting it.
            StopMotion(MOTION_DELETE);
            StopMotion(MOTION_FOCUSMOVE);
            StopMotion(MOTION_SWAPITEM);

            if (bounceBackAni == null)
            {
                bounceBackAni = new FluxAnimationPlayer(MotionTypes.Undefined);
            }
            else if (bounceBackAni.State == FluxAnimationPlayer.States.Playing)
            {
                return;
            }

            bounceBackAni.Clear();

            if (direction == View.FocusDirection.Left || direction == View.FocusDirection.Up)
            {
                // Negative directions bounce from the front of the child list, positive ones from
                // the rear. Reverse layout swaps which end is the front. The last argument sets
                // the bounce sign.
                if (shouldReverseLayout)
                {
                    ConfigureBounceBack(GetChildCount() - 1, -1, focusedItem.ItemIndex % spanCount, spanCount, 1);
                }
                else
                {
                    ConfigureBounceBack(0, GetChildCount(), focusedItem.ItemIndex % spanCount, spanCount, 1);
                }
            }
            else if (direction == View.FocusDirection.Right || direction == View.FocusDirection.Down)
            {
                if (shouldReverseLayout)
                {
                    ConfigureBounceBack(0, GetChildCount(), focusedItem.ItemIndex % spanCount, spanCount, -1);
                }
                else
                {
                    ConfigureBounceBack(GetChildCount() - 1, -1, focusedItem.ItemIndex % spanCount, spanCount, -1);
                }
            }
            bounceBackAni.Play();
        }

        internal override bool InsertItem(int groupIndex, int itemIndex, Recycler recycler)
        {
            return false;
        }

        internal override bool DeleteItem(ScrollableItem deleteItem, Recycler recycler)
        {
            return false;
        }

        /// <summary>
        /// This method is to layout all items in the same row of new item(ScrollableItem).
        /// </summary>
        /// <param name="item">the item is for layout.</param>
        /// <param name="rowHeight">the height of all new items.</param>
        /// <param name="focusGroupIndex">the logical group index of the focused item.</param>
        /// <param name="focusItemIndex">the logical item index of the focused item.</param>
        private void LayoutItemInRow(ScrollableItem item, float rowHeight, int focusGroupIndex, int focusItemIndex)
        {
            item.Padding.Left = item.Padding.Right = item.Padding.Top = item.Padding.Bottom = 0;
            // The available width is split evenly between cells after removing padding and gaps.
            // Example: width 1920, padding 60 each side, gap 20, span 4 gives (1800 - 60) / 4 =
            // 435.
            item.Rect.Width = (SizeWidth - PaddingLeft - PaddingRight - (ColGap * (spanCount - 1))) / spanCount;
            item.Rect.Height = rowHeight;

            int spanIndex = item.ItemIndex % spanCount;

            // The Start postion of new item in the Column.
            if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
            {
                item.Rect.Y = layoutState.Offset;
            }
            else
            {
                // Towards the head, the offset is the bottom edge of the new line, so the cell is
                // placed one row height above it.
                item.Rect.Y = layoutState.Offset - rowHeight;
            }

            // The end position of new item in the Row.
            if (IsLayoutRTL())
            {
                // Under RTL, span 0 sits at the right edge and later spans move left by cell width
                // plus gap.
                item.Rect.X = SizeWidth - PaddingRight - ((item.Rect.Width + ColGap) * spanIndex) - item.Rect.Width;
            }
            else
            {
                item.Rect.X = PaddingLeft + ((item.Rect.Width + ColGap) * spanIndex);
            }

            // Adjust size according to focus index and span index.
            if (PushedBackEnabled && item.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
            {
                // Push-back only affects cells at the same span position as the focused item in
                // its group. The focused cell grows on both sides, and cells after it are pushed
                // by the full growth. Example: row 100 with scale 1.2 gives padding 10 + 10 on the
                // focused cell and 20 on each later cell.
                if (item.GroupIndex == focusGroupIndex && (item.ItemIndex % spanCount) == (focusItemIndex % spanCount))
                {
                    if (item.ItemIndex == focusItemIndex)
                    {
                        item.Padding.Top = item.Padding.Bottom = (ushort)(rowHeight * (PushBackScaleFactor - 1) / 2);
                        item.Rect.Height += (item.Padding.Top + item.Padding.Bottom);
                    }
                    else if (item.ItemIndex > focusItemIndex)
                    {
                        if (!shouldReverseLayout)
                        {
                            item.Padding.Top = (ushort)(rowHeight * (PushBackScaleFactor - 1));
                        }
                        else
                        {
                            item.Padding.Bottom = (ushort)(rowHeight * (PushBackScaleFactor - 1));
                        }
                        item.Rect.Height += (item.Padding.Top + item.Padding.Bottom);
                    }
                }
            }

            Component mappedItemView = item.ItemView as Component;

            if (mappedItemView != null)
            {
                // In auto-fit mode the cross size fills the parent. Otherwise the computed fixed
                // size is used.
                mappedItemView.LayoutParam.WidthResizePolicy = autoFit ? ResizePolicyTypes.FillToParent :
                    ResizePolicyTypes.Fixed;
                mappedItemView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            }

            item.LayoutView(layoutState.ApplyPosition);
        }

        /// <summary>
        /// This method is to layout all items in the same column of new item(ScrollableItem).
        /// </summary>
        /// <param name="item">the item is for layout.</param>
        /// <param name="columnWidth">the width of all new items.</param>
        /// <param name="focusGroupIndex">the logical group index of the focused item.</param>
        /// <param name="focusItemIndex">the logical item index of the focused item.</param>
        private void LayoutItemInColumn(ScrollableItem item, float columnWidth, int focusGroupIndex, int focusItemIndex)
        {
            item.Padding.Left = item.Padding.Right = item.Padding.Top = item.Padding.Bottom = 0;
            int titleHeight = GetGroupTitleHeight(item.LayoutGroupIndex);
            // The group title, plus its gap, is reserved above the cells. When there is no title,
            // nothing is reserved.
            float localPaddingTop = PaddingTop + ((titleHeight != 0) ? (titleHeight + TitleGap) : 0);

            item.Rect.Width = columnWidth;
            // Each cell's height is the remaining height minus gaps, divided evenly by the span
            // count, in the same way as the width in vertical layout.
            item.Rect.Height = (SizeHeight - localPaddingTop - PaddingBottom - (RowGap * (spanCount - 1))) / spanCount;

            int spanIndex = item.ItemIndex % spanCount;

            // The Start postion of new item in the Row.
            if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
            {
                item.Rect.X = layoutState.Offset;
            }
            else
            {
                item.Rect.X = layoutState.Offset - columnWidth;
            }
            item.Rect.Y = localPaddingTop + ((item.Rect.Height + RowGap) * spanIndex);

            // Adjust size according to focus index and span index.
            if (PushedBackEnabled && item.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
            {
                if (item.GroupIndex == focusGroupIndex && (item.ItemIndex % spanCount) == (focusItemIndex % spanCount))
                {
                    if (item.ItemIndex == focusItemIndex)
                    {
                        item.Padding.Left = item.Padding.Right = (ushort)(columnWidth * (PushBackScaleFactor - 1) / 2);
                        item.Rect.Width += (item.Padding.Left + item.Padding.Right);
                    }
                    else if (item.ItemIndex > focusItemIndex)
                    {
                        if (!shouldReverseLayout)
                        {
                            item.Padding.Left = (ushort)(columnWidth * (PushBackScaleFactor - 1));
                        }
                        else
                        {
                            item.Padding.Right = (ushort)(columnWidth * (PushBackScaleFactor - 1));
                        }
                        item.Rect.Width += (item.Padding.Left + item.Padding.Right);
                    }
                    // In reverse layout the cell grows towards lower X, so X is reduced by the
                    // added padding.
                    if (shouldReverseLayout)
                    {
                        item.Rect.X -= (item.Padding.Left + item.Padding.Right);
                    }
                }
            }

            Component mappedItemView = item.ItemView as Component;

            if (mappedItemView != null)
            {
                mappedItemView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                mappedItemView.LayoutParam.HeightResizePolicy = autoFit ? ResizePolicyTypes.FillToParent :
                ResizePolicyTypes.Fixed;
            }

            item.LayoutView(layoutState.ApplyPosition);
        }

        /// <summary>
        /// This method is used to change the size and padding of ScrollableItem.
        /// </summary>
        /// <param name="focusGroupIndex">the logical group index of the focused item.</param>
        /// <param name="focusItemIndex">the logical item index of the focused item.</param>
        private void CalculateChildrenRect(int focusGroupIndex, int focusItemIndex)
        {
            int childCount = GetChildCount();

            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);

                if ((child.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW) ||
                    (child.GroupIndex != focusGroupIndex) ||
                    ((child.ItemIndex % spanCount) != (focusItemIndex % spanCount)))
                {
                    continue;
                }

                // Sizes are rebuilt from the view's own size, not the current Rect, so applying
                // this again gives the same result.
                if (child.ItemIndex == focusItemIndex)
                {

                    if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
                    {
                        child.Padding.Left = child.Padding.Right = (ushort)(child.ItemView.SizeWidth * (PushBackScaleFactor - 1) / 2);
                        child.Rect.Width = child.ItemView.SizeWidth + child.Padding.Left + child.Padding.Right;
                    }
                    else
                    {
                        child.Padding.Top = child.Padding.Bottom = (ushort)(child.ItemView.SizeHeight * (PushBackScaleFactor - 1) / 2);
                        child.Rect.Height = child.ItemView.SizeHeight + child.Padding.Top + child.Padding.Bottom;
                    }
                }
                else if (child.ItemIndex > focusItemIndex)
                {
                    if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
                    {
                        if (!shouldReverseLayout)
                        {
                            child.Padding.Left = (ushort)(child.ItemView.SizeWidth * (PushBackScaleFactor - 1));
                        }
                        else
                        {
                            child.Padding.Right = (ushort)(child.ItemView.SizeWidth * (PushBackScaleFactor - 1));
                        }
                        child.Rect.Width = child.ItemView.SizeWidth + child.Padding.Left + child.Padding.Right;
                    }
                    else
                    {
                        // Vertical push-back always pads the top of later cells, whatever the
                        // reverse setting.
                        child.Padding.Top = (ushort)(child.ItemView.SizeHeight * (PushBackScaleFactor - 1));
                        child.Rect.Height = child.ItemView.SizeHeight + child.Padding.Top + child.Padding.Bottom;
                    }
                }

                if (shouldReverseLayout)
                {
                    child.Rect.X -= (child.Padding.Left + child.Padding.Right);
                }
            }
        }

        /// <summary>
        /// Calculate the span count of Layout Manager. If auto fit policy, calculate and return the max available span count.
        /// Else, return the previous span count.
        /// </summary>
        /// <param name="baseGroupIndex">the group index of the base item for caculate max available span count.</param>
        /// <param name="baseItemIndex"> the item index of the base item for caculate max available span count.</param>
        /// <returns>The span count of layout.</returns>
        private int GetSpanCount(int baseGroupIndex, int baseItemIndex)
        {
            int spanCount = this.spanCount;

            if (this.autoFit)
            {
                Size2D itemSize = GetItemSize(baseGroupIndex, baseItemIndex, StateUtility.Normal);

                if (itemSize != null)
                {
                    if (orientation == LinearLayoutManagerinternal.VERTICAL)
                    {
                        // Gap is added to both sides so that n cells need n gaps minus one.
                        // Example: width 1920, gap 20, item 300 gives 1940 / 320, truncated to 6.
                        // If no size is known, the previous count is kept.
                        spanCount = (int)((SizeWidth + ColGap) / (itemSize.Width + ColGap));
                    }
                    else
                    {
                        spanCount = (int)((SizeHeight + RowGap) / (itemSize.Height + RowGap));
                    }

                    // An item larger than the view still gets a line of its own.
                    spanCount = Math.Max(spanCount, 1);
                }
            }

            return spanCount;
        }

        /// <summary>
        /// This can be -1 until a layout pass computes the count in auto-fit mode.
        /// </summary>
        public override int SpanCount => this.spanCount;

        private static readonly int INVIALID_SPAN_COUNT = -1;
    }
}
