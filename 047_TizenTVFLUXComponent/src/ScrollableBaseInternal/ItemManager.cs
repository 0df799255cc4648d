/*
 * Keeps a scrolling list's loaded items in step with changes to its data. Insert, remove, change
 * and reset notifications arrive with a group index, a starting item index and a count. The
 * manager shifts or marks the loaded children through the shared child helper, clears their old
 * positions and asks the layout manager to lay out again. It then returns leftover scraps to the
 * recycler or destroys them. Single-item inserts and removes are first offered to the layout's
 * animated path. The focused item is tracked so that a removal that takes away focus can pass it
 * to a neighbour.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.ScrollableBaseInternal
{
    internal class ItemManager : IDisposable
    {
        private readonly Recycler recycler;
        private readonly RecycledViewPool recyclerPool;
        private readonly ChildHelper childHelper;

        private ScrollableItem focusedItem = null;

        /// <summary>
        /// The child helper, recycler and pool are used by this class but not disposed by it.
        /// </summary>
        internal ItemManager(ChildHelper childHelper, Recycler recycler, RecycledViewPool recyclerPool)
        {
            this.childHelper = childHelper;
            this.recycler = recycler;
            this.recyclerPool = recyclerPool;
        }

        /// <summary>
        /// Only drops the focused-item reference.
        /// </summary>
        public void Dispose()
        {
            focusedItem = null;
        }

        internal bool EditModeEnabled { get; set; } = false;

        /// <summary>
        /// Set from outside. It gates the animated insert and decides whether focus must move on
        /// remove or be restored on reset.
        /// </summary>
        internal ScrollableItem FocusedItem { get => focusedItem; set => focusedItem = value; }

        /// <summary>
        /// Returns false only for a count below one. Every other path returns true, including when
        /// the layout's animated insert takes over.
        /// </summary>
        internal bool OnItemRangeInserted(ScrollableBase list, ScrollableLayoutManager layout, int groupStart, int itemStart, int itemCount, bool motionEnabled)
        {
            Log.Info("TV.FLUX.Component", $"[{list?.ID}] groupStart:{groupStart} itemStart:{itemStart} itemCount:{itemCount} motionEnabled: {motionEnabled}");

            if (itemCount < 1)
                return false;

            // stop all motion for removing flicker
            layout.StopMotion("All");

            // The animated insert is tried only for one item, while the focused item's view holds
            // focus and the flux animation feature is on. If the layout declines, the plain
            // relayout below runs.
            if (motionEnabled && itemCount == 1 && focusedItem?.ItemView?.HasFocus() == true && FeatureManager.IsSupportFluxAnimation)
            {
                if (layout.InsertItem(groupStart, itemStart, recycler))
                    return true;
            }

            // Loaded children of the same group at or after itemStart are offset by itemCount, and
            // old positions are cleared, before the layout runs. Example: inserting 2 at index 3
            // offsets the children at 3, 4 and 5 by 2, while those at 0 to 2 stay.
            OffsetPositionForInsert(groupStart, itemStart, itemCount);
            ClearOldPositions();

            layout.OnLayoutChildren(recycler);

            // Children the layout no longer placed are recycled for reuse.
            childHelper.RemoveAndRecycleScraps(recycler);

            // The inserted event is raised only when motion is enabled. Its last param slot is -1.
            if (motionEnabled)
            {
                ScrollableBase.ListEventArgs args = new ScrollableBase.ListEventArgs()
                {
                    EventType = ScrollableBase.ListEventType.ItemInserted,
                    param = new int[] { groupStart, itemStart, itemCount, -1 }
                };
                list?.NotifyListEvent(args);
            }

            return true;
        }

        /// <summary>
        /// Returns false for a count below one and when the first removed item is not loaded;
        /// otherwise it returns true.
        /// </summary>
        internal bool OnItemRangeRemoved(ScrollableBase list, ScrollableLayoutManager layout, ScrollableInfo info, int groupStart, int itemStart, int itemCount)
        {
            Log.Info("TV.FLUX.Component", $"[{list?.ID}] groupStart:{groupStart} itemStart:{itemStart} itemCount:{itemCount}");

            if (itemCount < 1)
                return false;

            // stop all motion for removing flicker
            layout.StopMotion(ScrollableLayoutManager.MOTION_ALL);

            // Finds the loaded item view at the first removed index and its position in the child
            // list. That position anchors the search for a new focus.
            ScrollableItem item = null;
            int position = -1;
            int childCount = childHelper.GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child != null)
                {
                    if (child.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
                    {
                        if (child.GroupIndex == groupStart && child.ItemIndex == itemStart)
                        {
                            item = child;
                            position = i;
                            break;
                        }
                    }
                }
            }

            // When that item is not loaded, only the indices are offset, with applyToPreLayout
            // true, and no layout, focus change or event follows.
            if (item == null)
            {
                // Can not remove an animating item.
                OffsetPositionForRemove(groupStart, itemStart, itemCount, true);
                return false;
            }

            // Try Animation for Delete Only one Item
            if (itemCount == 1 && FeatureManager.IsSupportFluxAnimation && layout.DeleteItem(item, recycler))
            {
                return true;
            }

            // A replacement focus is sought only when the focused view holds focus and its index
            // lies in the removed range of the same group. Example: itemStart 3 and count 2 give
            // the range 3 to 4.
            bool focused = focusedItem?.ItemView != null && focusedItem.ItemView.HasFocus();
            ScrollableItem nextFocus = null;
            if (focused && groupStart == focusedItem.GroupIndex)
            {
                if(focusedItem.ItemIndex >= itemStart && focusedItem.ItemIndex < itemStart + itemCount)
                {
                    nextFocus = FindFocusItemAfterRemove(groupStart, itemStart, itemCount, position, childCount, nextFocus);
                }
            }

            OffsetPositionForRemove(groupStart, itemStart, itemCount, false);

            // The pending focus index is set after the offset above, so it takes nextFocus's
            // indices as they stand then.
            if (nextFocus != null)
            {
                // focused item change will be done after removing of items
                info?.SetPendingFocusIndex(nextFocus.GroupIndex, nextFocus.ItemIndex);
            }

            // There may be gaps for removed items, process them
            ClearOldPositions();

            // do layout
            layout.OnLayoutChildren(recycler);

            // remove removed item and recycle others
            childHelper.RemoveAndDestroyScraps(recycler);

            // Focus moves only after the layout and scrap removal, once the new item's view is in
            // place.
            if (nextFocus != null)
            {
                FocusManager.Instance.SetCurrentFocusView((View)nextFocus.ItemView);
            }
            else if (focused)
            {
                Log.Error("TV.FLUX.Component", "Focused item is deleted, but find next focus item failed!!!");
            }

            // Unlike insert, the deleted event is raised whether or not motion is enabled.
            ScrollableBase.ListEventArgs args = new ScrollableBase.ListEventArgs()
            {
                EventType = ScrollableBase.ListEventType.ItemDeleted,
                param = new int[] { groupStart, itemStart, itemCount, -1 }
            };
            list?.NotifyListEvent(args);

            return true;
        }

        /// <summary>
        /// Clears focusedItem, then scans the child list forward from the first child after the
        /// removed block. It takes a focusable child in a later group or at or past the end of the
        /// removed range. Failing that, it scans backward from just before the block and takes any
        /// focusable child. Example: removing 2 items found at child position 4 among 10 checks
        /// children 6 to 9, then 3 down to 0. The chosen child is put in the focused state.
        /// </summary>
        private ScrollableItem FindFocusItemAfterRemove(int groupStart, int itemStart, int itemCount, int deleteItemIndex, int childCount, ScrollableItem nextFocus)
        {
            // remove focusedItem for performance
            focusedItem = null;

            // find next focus item
            for (int i = deleteItemIndex + itemCount; i < childCount; i++)
            {
                ScrollableItem child = childHelper.GetChildAt(i);

                if (nextFocus == null && child.ItemView.Focusable && (child.GroupIndex > groupStart || !(child.ItemIndex < itemStart + itemCount)))
                {
                    nextFocus = child;
                    break;
                }
            }

            if (nextFocus == null)
            {
                // find next focus item previously
                for (int i = deleteItemIndex - 1; i >= 0; i--)
                {
                    ScrollableItem child = childHelper.GetChildAt(i);
                    if (child.ItemView.Focusable)
                    {
                        nextFocus = child;
                        break;
                    }
                }
            }

            if (nextFocus != null)
            {
                nextFocus.CurrentState = StateUtility.Focused;
            }

            return nextFocus;
        }

        /// <summary>
        /// Only flags loaded children of the group whose index lies in [itemStart, itemStart +
        /// itemCount) with NeedUpdate; no layout runs here. Example: itemStart 2 and count 3 flag
        /// indices 2, 3 and 4. Returns false for a count below one.
        /// </summary>
        internal bool OnItemRangeChanged(int groupStart, int itemStart, int itemCount)
        {
            Log.Fatal("TV.FLUX.Component", $"groupStart:{groupStart} itemStart:{itemStart} itemCount:{itemCount}");

            // check parameter
            if (itemCount < 1)
                return false;

            // update item
            int childCount = childHelper.GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                // update only when same groupIndex && same range
                if (child.GroupIndex == groupStart && child.ItemIndex >= itemStart && child.ItemIndex < itemStart + itemCount)
                {
                    child.NeedUpdate = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the list around a given position. It stops motion and clears focus if the
        /// focused view held it. It then either recycles all loaded items or empties the recycler,
        /// child helper and pool, before scrolling to groupIndex and itemIndex with offset. Focus
        /// is restored afterward only if it was held, on the view now loaded at that position, with
        /// dividerIndex standing as the divider slot for that lookup. Returns false only for a null
        /// layout.
        /// </summary>
        internal bool OnItemReset(ScrollableLayoutManager layout, int groupIndex, int itemIndex, int dividerIndex, int offset, bool bRecycle)
        {
            Log.Fatal("TV.FLUX.Component", $"groupIndex:{groupIndex} itemIndex:{itemIndex} offset:{offset} bRecycle:{bRecycle}");

            // check parameter
            if (layout == null)
                return false;

            // do all stop motion
            layout.StopMotion("All");

            bool hasFocus = false;
            if (focusedItem?.ItemView?.HasFocus() == true)
            {
                hasFocus = true;
                FocusManager.Instance.ClearFocus();
            }
            // Dropped in both branches, since the old item may be recycled or cleared below.
            focusedItem = null;

            // recycle previous item
            if (bRecycle)
            {
                childHelper?.RemoveAndRecycleItems(recycler);
            }
            else
            {
                recycler?.Clear();
                childHelper?.Clear();
                recyclerPool?.Clear();
            }

            // move to position -> layout
            layout.ScrollToPositionWithOffset(groupIndex, itemIndex, offset);
            Log.Fatal("TV.FLUX.Component", $"hasFocus:{hasFocus}");
            if (hasFocus)
            {
                // set current focused item
                Component view = GetLoadedItemView(groupIndex, itemIndex, dividerIndex);
                Log.Fatal("TV.FLUX.Component", $"view:[{view?.ID}]{view?.Name}");
                if (view != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(view);
                }
            }

            return true;
        }

        /// <summary>
        /// An itemIndex of -1 selects the group title, and an itemIndex equal to itemCount selects
        /// the group divider, the slot past the last item. Example: with itemCount 5, index 5 is
        /// the divider and 0 to 4 are items. Returns null when nothing is loaded there or the view
        /// is not a Component.
        /// </summary>
        internal Component GetLoadedItemView(int groupIndex, int itemIndex, int itemCount)
        {
            ScrollableItem item = null;
            if (itemIndex == -1)
            {
                item = GetItem(groupIndex, ScrollableItem.NO_POSITION, ScrollableItem.Type.TYPE_GROUP_TITLE);
            }
            else if (itemIndex == itemCount)
            {
                item = GetItem(groupIndex, ScrollableItem.NO_POSITION, ScrollableItem.Type.TYPE_GROUP_DIVIDER);
            }
            else
            {
                item = GetItem(groupIndex, itemIndex, ScrollableItem.Type.TYPE_ITEM_VIEW);
            }

            if (item != null)
                return item.ItemView as Component;
            return null;
        }

        /// <summary>
        /// Linear search over the loaded children that skips those pending removal. Returns the
        /// first match, or null.
        /// </summary>
        internal ScrollableItem GetItem(int groupIndex, int itemIndex, ScrollableItem.Type itemType)
        {
            int count = childHelper.GetChildCount();
            for (int i = 0; i < count; i++)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child != null)
                {
                    if (!child.PendingRemove
                        && child.GroupIndex == groupIndex
                        && child.ItemIndex == itemIndex
                        && child.ItemType == itemType)
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the loaded item's start edge along the scroll axis, or 0 when it is not loaded.
        /// In a right-to-left horizontal layout it measures from the right: width 1920, X 100 and
        /// Width 300 give 1520.
        /// </summary>
        internal int GetItemOffset(int groupIndex, int itemIndex, bool horizontal, int width)
        {
            int offset = 0;
            ScrollableItem item = GetItem(groupIndex, itemIndex, ScrollableItem.Type.TYPE_ITEM_VIEW);
            if (item == null)
                return offset;

            if (horizontal)
            {
                if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                {
                    offset = (int)(width - item.Rect.X - item.Rect.Width);
                }
                else
                {
                    offset = (int)item.Rect.X;
                }
            }
            else
            {
                offset = (int)item.Rect.Y;
            }
            return offset;
        }

        /// <summary>
        /// Called before each relayout in this class, after the indices are offset.
        /// </summary>
        internal void ClearOldPositions()
        {
            int count = childHelper.GetChildCount();
            for (int i = 0; i < count; i++)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                child.ClearOldPosition();
            }
        }

        private void OffsetPositionForInsert(int groupStart, int itemStart, int itemCount)
        {
            int childCount = childHelper.GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child != null && child.GroupIndex == groupStart && !(child.ItemIndex < itemStart))
                {
                    child.OffsetPosition(itemCount, false);
                }
            }
        }

        /// <summary>
        /// Works within groupStart only, and itemEnd is exclusive. Children at or past itemEnd are
        /// offset back by itemCount, and those inside the range are marked removed with itemStart -
        /// 1 and the same offset; earlier children are untouched. Example: itemStart 3 and count 2
        /// give itemEnd 5, so indices 5 and 6 are offset by -2 while 3 and 4 are marked removed.
        /// </summary>
        private void OffsetPositionForRemove(int groupStart, int itemStart, int itemCount, bool applyToPreLayout)
        {
            int itemEnd = itemStart + itemCount;
            int childCount = childHelper.GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child != null && child.GroupIndex == groupStart)
                {
                    if (!(child.ItemIndex < itemEnd))
                    {
                        // need to be moved
                        child.OffsetPosition(-itemCount, applyToPreLayout);
                    }
                    else if (!(child.ItemIndex < itemStart))
                    {
                        // to be removed
                        child.MarkRemovedAndOffsetPosition(itemStart - 1, -itemCount, applyToPreLayout);
                    }
                }
            }
        }
    }
}
