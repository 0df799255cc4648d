/*
 * Keeps per-type pools of hidden item views and a shared pool of dividers so they can be reused,
 * and turns the bridge's data-change events into edits of the loaded groups and items.
 * AddRecycleView and GetRecycleView work on the lists that SetViewTypeCount allocates, so the type
 * count must be set before any view is pooled. OnDataChange reads the meaning of e.param from the
 * change type and sends each event to an add, insert, delete, reload, reset or resize routine.
 * Those routines move the rect.X of every later item and group by the width that was gained or
 * lost, keep curFocus*, tagFocus*, original* and deleteNext* indices pointing at the same logical
 * items, and finish with AdjustElementsPosition to place the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.UIComponents;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class LinearView
    {
        /// <summary>
        /// Set the view type count.
        /// </summary>
        /// <param name="typeCount">view type count</param>
        private void SetViewTypeCount(int typeCount)
        {
            TNLog.I(string.Format($"[Name : {Name}] typeCount = {typeCount}"));
            // A count below 1 is only logged, so viewTypeCount and the existing pools stay as they
            // were.
            if (typeCount < 1)
            {
                TNLog.I(string.Format($"[Name : " + Name + $"] SetViewTypeCount type count less than 1."));
            }
            else
            {
                // A new array of empty lists replaces the old one, one list per type index from 0
                // to typeCount - 1; views pooled in the previous array are not moved into it.
                viewTypeCount = typeCount;
                recycledViews = new List<View>[viewTypeCount];
                for (int i = 0; i < viewTypeCount; i++)
                {
                    recycledViews[i] = new List<View>();
                }
            }
        }

        /// <summary>
        /// Pools a view under the type the bridge reports for the given position, so it must be
        /// called while groupIndex and itemIndex still name that item in the bridge data. A missing
        /// bridge or a type at or past viewTypeCount leaves the view unpooled; a null view is
        /// checked only after the type.
        /// </summary>
        private void AddRecycleView(int groupIndex, int itemIndex, View view)
        {
            TNLog.I(string.Format($"[Name : " + Name + $"] delete item and add it to recycle bin"));
            if (itemBridge == null)
            {
                TNLog.E(string.Format($"[Name : " + Name + $"] itemBridge is null."));
                return;
            }
            int viewType = itemBridge.GetItemType(groupIndex, itemIndex);
            if (viewType >= viewTypeCount)
            {
                TNLog.I(string.Format($"[Name : " + Name + $"] AddRecycleView viewType larger than viewTypeCount"));
                return;
            }
            if (view != null)
            {
                // The bridge is told before and after the hide, so its handler sees the view both
                // still visible and already hidden.
                itemBridge.ItemVisibleChange(groupIndex, itemIndex, view, LinearBridge.ItemVisibleChangeType.BeforeHide);
                view.Hide();
                itemBridge.ItemVisibleChange(groupIndex, itemIndex, view, LinearBridge.ItemVisibleChangeType.AfterHide);
                // The scale goes back to 1 so a view left enlarged, for example by focus, comes
                // out of the pool at normal size.
                view.Scale = new Vector3(1.0f, 1.0f, 1.0f);
                recycledViews[viewType].Add(view);
            }
        }

        /// <summary>
        /// Returns the most recently pooled view of the position's type, shown and announced to the
        /// bridge, or null when the bridge is missing, the type is out of range or that pool is
        /// empty.
        /// </summary>
        private View GetRecycleView(int groupIndex, int itemIndex)
        {
            if (itemBridge == null)
            {
                TNLog.E(string.Format($"[Name : " + Name + $"] itemBridge is null"));
                return null;
            }
            int viewType = itemBridge.GetItemType(groupIndex, itemIndex);
            if (viewType >= viewTypeCount)
            {
                TNLog.I(string.Format($"[Name : " + Name + $"] AddRecycleView viewType larger than viewTypeCount"));
                return null;
            }
            View itemView = null;
            int stackSize = recycledViews[viewType].Count;
            if (stackSize != 0)
            {
                // Taking the last element makes each pool last-in, first-out; for example, pooling
                // A then B means B comes back first.
                itemView = recycledViews[viewType][stackSize - 1];
                recycledViews[viewType].Remove(itemView);
            }
            if (itemView != null)
            {
                // The show notifications mirror the hide notifications in AddRecycleView for the
                // view's new position.
                itemBridge.ItemVisibleChange(groupIndex, itemIndex, itemView, LinearBridge.ItemVisibleChangeType.BeforeShow);
                itemView.Show();
                itemBridge.ItemVisibleChange(groupIndex, itemIndex, itemView, LinearBridge.ItemVisibleChangeType.AfterShow);
            }
            return itemView;
        }

        /// <summary>
        /// Empties every pool: each pooled view goes back to the bridge with its type index through
        /// UnloadRecycledView, while pooled dividers are disposed directly here and never pass
        /// through the bridge.
        /// </summary>
        private void ClearRecycleBin()
        {
            for (int i = 0; i < viewTypeCount; i++)
            {
                for (int j = 0; j < recycledViews[i].Count; j++)
                {
                    UnloadRecycledView(i, recycledViews[i][j]);
                }
                // The list is cleared only after the loop, so indexing by j stays valid while
                // views are unloaded.
                recycledViews[i].Clear();
            }
            foreach (var divider in recycledDividers)
            {
                if (divider != null)
                {
                    divider.Dispose();
                }
            }
            recycledDividers.Clear();
        }

        /// <summary>
        /// Hands a pooled view back to the bridge by type index; itemBridge is not checked for null
        /// here, unlike in the pool methods.
        /// </summary>
        private void UnloadRecycledView(int viewType, View view)
        {
            itemBridge.UnloadItemByViewType(viewType, view);
        }

        /// <summary>
        /// Recycled divider for any adapter in this linearView instance.
        /// </summary>
        /// <param name="divider">item divider</param>
        private void AddRecycleDivider(View divider)
        {
            // Null dividers are ignored, and a divider is hidden and pooled only when the pool
            // list exists.
            if (divider == null)
            {
                return;
            }

            if(recycledDividers != null)
            {
                divider.Hide();
                recycledDividers.Add(divider);
            }
        }

        /// <summary>
        /// Pops the last pooled divider (last in, first out) and shows it before returning it; null
        /// when the pool is missing or empty.
        /// </summary>
        private View GetRecycleDivider()
        {
            View divider = null;
            if (recycledDividers != null && recycledDividers.Count != 0)
            {
                divider = recycledDividers.ElementAt(recycledDividers.Count - 1);
                divider.Show();
                recycledDividers.Remove(divider);
            }
            return divider;
        }

        private void ToggleLastItemDivider(bool isShow)
        {
            // LastOrDefault returns null for an empty groupList, so an empty list ends here with a
            // log.
            Group lastGroup = groupList.LastOrDefault();
            if (lastGroup == null || groupList.Count <= 0)
            {
                TNLog.I(string.Format($"[Name : " + Name + $"] Error! Last group is null."));
                return;
            }

            Item lastItem = lastGroup.LastItem;
            if (lastItem == null || lastGroup.ItemCount <= 0)
            {
                TNLog.I(string.Format($"[Name : " + Name + $"] Error! Last item is null."));
                return;
            }

            // Showing adds a divider to the last item only when it has none; hiding removes the
            // existing one. Either call is a no-op when the divider is already in the requested
            // state.
            if (isShow)
            {
                if (lastItem.divider != null)
                {
                    TNLog.I(string.Format($"[Name : " + Name + $" There is already divider in item."));
                    return;
                }
                else
                {
                    AddItemDivider(lastItem);
                }
            }
            else
            {
                if (lastItem.divider == null)
                {
                    TNLog.I(string.Format($"[Name : " + Name + $"] There is no divider in item."));
                    return;
                }
                else
                {
                    // The divider is only detached from itemGroup and the item's reference
                    // dropped; it is not put into recycledDividers.
                    itemGroup.Remove(lastItem.divider);
                    lastItem.divider = null;
                }
            }
        }

        /// <summary>
        /// Null-safe on both the group and its last item; the hiding itself is done by the item's
        /// HideDivider.
        /// </summary>
        private void HideLastItemDivider(Group targetGroup)
        {
            if (targetGroup?.LastItem != null)
            {
                targetGroup.LastItem.HideDivider();
            }
        }

        /// <summary>
        /// Runs after the view is laid out again. It rebuilds scrollRange inset by FocusRangeWidth
        /// on each side, for example width 1920 and FocusRangeWidth 100 give X 100 and width 1720,
        /// and gives every group rect and group divider the view's height.
        /// </summary>
        private void OnListRelayout(object source, EventArgs e)
        {
            TNLog.I(string.Format($"[Name : " + Name + $"] View OnRelayout EVENT callback...."));

            scrollRange = new Rect(FocusRangeWidth, 0, Size.Width - FocusRangeWidth * 2f, Size.Height);

            foreach (Group group in groupList)
            {
                group.rect.H = Size.Height;

                // The condition uses the view handle's boolean conversion, so a divider without a
                // live handle is skipped.
                if (group.divider)
                {
                    group.divider.Size = new Size(group.divider.Size.Width, Size.Height, 0f);
                }
            }
            TNLog.I(string.Format($"[Name : {Name}] width = {Size.Width} height = {Size.Height}"));
            // The reload runs only when the bridge reports at least one group, and focus is
            // re-entered only while the view holds key focus.
            if (itemBridge != null && itemBridge.GetGroupCount() != 0)
            {
                // Reset the items position to fit the orientation changes.
                InitLoad();

                // Reload the item animation.
                if (HasFocus())
                {
                    OnFocusGained(this, null);
                }
            }
        }

        /// <summary>
        /// Dispatches one bridge change event. The log reads e.param[0] through e.param[3], so
        /// every event must carry at least four parameters. Any running delete animation is stopped
        /// first, so the layout changes below do not compete with it.
        /// </summary>
        private void OnDataChange(object o, LinearBridge.DataChangeEventArgs e)
        {
            TNLog.I(string.Format($"[Name : {Name}] OnDataChange - {e.ChangeType.ToString()} " +
                $"para[0] : {e.param[0]} para[1] : {e.param[1]} para[2] : {e.param[2]} para[3] : {e.param[3]}"));
            StopDeleteAni();
            switch (e.ChangeType)
            {
                // Handle the act on single one item in list
                case LinearBridge.DataChangeEventType.Add:
                    AddItem(e.param[0]);
                    break;

                // For Remove, param[1] == -1 means a whole group at param[0], with param[3] == 1
                // meaning animated; otherwise param[0] is the group, param[1] the first item,
                // param[2] the item count and param[3] the animation flag.
                case LinearBridge.DataChangeEventType.Remove:
                    // group delete
                    if (e.param[1] == -1)
                    {
                        DeleteGroup(e.param[0], e.param[3] == 1 ? true : false);
                    }
                    else
                    {
                        // item delete
                        DeleteItem(e.param[0], e.param[1], e.param[2], e.param[3]);
                    }
                    break;

                case LinearBridge.DataChangeEventType.Insert:
                    // param[0] group index
                    // param[2] 0-item,1-group
                    if (e.param[2] == 0)
                    {
                        // item insert: param[1] insert item index
                        InsertItem(e.param[0], e.param[1]);
                    }
                    else
                    {
                        // group insert: param[1] with animation
                        InsertGroup(e.param[0], e.param[1] == 1 ? true : false);
                    }
                    break;

                case LinearBridge.DataChangeEventType.Clear:
                    // for group remove, clear all list items
                    ResetLinearView();
                    break;

                // Handle the act on whole list
                case LinearBridge.DataChangeEventType.Load:
                    // With no items in the bridge there is nothing to load, so the event is
                    // ignored.
                    if (itemBridge.GetTotalCount() == 0)
                    {
                        break;
                    }

                    Load();

                    // param[3] is bAnimation
                    bool bAni = (e.param[3] == 0 ? false : true);
                    AdjustElementsPosition(bAni);

                    // In listview scene, the list view change focus rang while list items change.
                    // We will not change the left visible item focus here, because we can get longer than the range items. 
                    if (e.param[1] != -1)
                    {
                        // Update all the rest items after the updated item.
                        Group group = GetGroup(e.param[0]);
                        for (int i = e.param[1]; i < itemBridge.GetItemCount(e.param[0]); i++)
                        {
                            if (i < group.ItemCount)
                            {
                                var it = group.GetItem(i);
                                if (it != null && it.itemView != null)
                                {
                                    itemBridge.UpdateItem(e.param[0], i, it.itemView);
                                }
                            }
                        }
                    }

                    // Only the Focused state is cleared to Normal and focus handling run again for
                    // the reloaded items; other states are left as they are.
                    if (CurrentState == States.Focused)
                    {
                        CurrentState = States.Normal;
                        OnFocusGained(this, null);
                    }
                    break;

                // Reset asks for a new layout, reads the type count again, which replaces the
                // pools with empty lists, and reloads everything; the Moving state is also left
                // here, unlike in Load.
                case LinearBridge.DataChangeEventType.Reset:
                    RequestLayout();
                    SetViewTypeCount(itemBridge.GetItemTypeCount());
                    InitLoad();

                    if (CurrentState == States.Focused || CurrentState == States.Moving)
                    {
                        CurrentState = States.Normal;
                        OnFocusGained(this, null);
                    }
                    break;

                // Handle the act on fixed list
                case LinearBridge.DataChangeEventType.Update:
                    // Update reads the group from param[0], the item from param[1] and the mode
                    // from param[2]; modes other than 0, 1 and 2 do nothing.
                    int updateGroupIndex = e.param[0];
                    int updateItemIndex = e.param[1];
                    switch (e.param[2])
                    {
                        case 0: // all sizes invalidate to normal
                            UpdateItem(updateGroupIndex, updateItemIndex);
                            break;
                        case 1: // one invalidate to up size
                            // Mode 1 only unloads the item, with the same flags as the
                            // non-animated unload in DeleteItem.
                            UnloadItem(GetItem(updateGroupIndex, updateItemIndex), true, false);
                            break;
                        case 2: // one invalidate to up size
                            // Mode 2 resizes one item to the bridge's normal width. deltaWidth is
                            // old width minus new width; for example, 400 to 300 gives 100, and
                            // every later item in the group, every later group with its items, the
                            // group width and the itemGroup width all move or shrink by 100. When
                            // the item is not found, deltaWidth is minus the new width, so
                            // everything after it moves right by that width.
                            Item firstItem = GetItem(updateGroupIndex, updateItemIndex);
                            Size newSize = itemBridge.GetNormalSize(updateGroupIndex, updateItemIndex);
                            float deltaWidth = -newSize.Width;
                            if (firstItem != null)
                            {
                                deltaWidth = firstItem.rect.W - newSize.Width;

                                // Adjust first item size. 
                                firstItem.rect.W = newSize.Width;
                            }
                            // Update all the rest items after the updated item.
                            Group updateGroup = GetGroup(updateGroupIndex);
                            for (int itemIndex = updateItemIndex + 1; itemIndex < updateGroup.ItemCount; itemIndex++)
                            {
                                var item = updateGroup.GetItem(itemIndex);
                                item.rect.X -= deltaWidth;
                            }
                            updateGroup.rect.W -= deltaWidth;

                            // Update all the rest items after the updated group.
                            for (int groupIndex = updateGroupIndex + 1; groupIndex < groupList.Count; groupIndex++)
                            {
                                var sGroup = GetGroup(groupIndex);
                                sGroup.rect.X -= deltaWidth;
                                foreach (var item in sGroup.ItemList)
                                {
                                    item.rect.X -= deltaWidth;
                                }
                            }

                            // Adjust group size.
                            itemGroupRect.W -= deltaWidth;
                            itemGroup.SizeWidth -= deltaWidth;

                            // Invalidate first item and replace with a normal size item.
                            LoadItem(firstItem);

                            // In right-to-left layout the container's on-screen X is computed
                            // again from itemGroupRect.X, which just changed through the width
                            // adjustment.
                            if (IsRTL)
                            {
                                itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                            }
                            // Adjust all the item's position.
                            AdjustElementsPosition(false);
                            break;
                        default:
                            break;
                    }
                    break;

                // param[1] == 1 appends the item and starts moving mode; any other value is a
                // plain append.
                case LinearBridge.DataChangeEventType.AddToHome:
                    if (e.param[1] == 1)
                    {
                        AddToHome(e.param[0]);
                    }
                    else
                    {
                        AddItem(e.param[0]);
                    }
                    break;

                case LinearBridge.DataChangeEventType.InsertToHome:
                    // param[2] == 1 inserts and starts moving mode; otherwise the item at param[1]
                    // is inserted with animation.
                    if (e.param[2] == 1)
                    {
                        InsertToHome(e.param[0], e.param[1]);
                    }
                    else
                    {
                        InsertItem(e.param[0], e.param[1], true);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Appends at most one item per call. When the bridge holds more items than are loaded, the
        /// item at index loadedItemCount is created at the end with its normal size; for example,
        /// bridge count 5 and 4 loaded items add index 4. The item that was last before gets its
        /// divider shown, then the items are loaded and moved into place with animation.
        /// </summary>
        private void AddItem(int groupIndex = 0)
        {
            int itemCount = itemBridge.GetItemCount(groupIndex);
            int loadedItemCount = GetItemCount(groupIndex);
            if (itemCount > loadedItemCount)
            {
                // Appearing item, its rect : left = totalWidth + itemSpacing, top = topMargin, width = itemWidth, height = defaultItemHeight
                Size itemSize = itemBridge.GetNormalSize(groupIndex, loadedItemCount);
                AddItemToLast(itemSize.Width, itemSize.Height, groupIndex, false);
            }

            // Add divider to item.
            if (loadedItemCount > 0)
            {
                // loadedItemCount was read before the append, so loadedItemCount - 1 is the item
                // that used to be last.
                Item lastItem = GetGroup(groupIndex)?.GetItem(loadedItemCount - 1);
                if (null != lastItem?.itemView)
                {
                    lastItem.ShowDivider();
                }
            }

            Load();

            // Adjust elements position.
            AdjustElementsPosition(true);
            // In the fix-area group 0, the container scrolls to the position that IsNeedScroll
            // returns for the focused item, and its view X is set from the new rect X.
            if (hasFixArea && groupIndex == 0)
            {
                if (IsNeedScroll(false, curFocusGroupIndex, curFocusItemIndex, out Position targetPos, true))
                {
                    itemGroupRect.X = targetPos.X;
                    itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                }
            }
        }

        /// <summary>
        /// Removes deleteItemNum items starting at deleteItemIndex, closes the gap and keeps focus
        /// steady. Items whose index is past the loaded range are rejected with a log.
        /// </summary>
        private void DeleteItem(int groupIndex, int deleteItemIndex, int deleteItemNum, int withAni)
        {
            TNLog.I(string.Format($"[Name : {Name}] groupIndex = {groupIndex} fromItemIndex = {deleteItemIndex} deleteItemNum = {deleteItemNum}"));
            if (!IsItemIndexValid(groupIndex, deleteItemIndex))
            {
                return;
            }

            Group group = GetGroup(groupIndex);
            Item item = null;

            int afterDeleteItemIndex = deleteItemIndex + deleteItemNum;
            // For example, 5 items with start 3 and count 3 give 6 > 5, and nothing is deleted.
            if (afterDeleteItemIndex > group.ItemCount)
            {
                TNLog.I(string.Format($"[Name : " + Name + $"] Error!!! Delete Index is Bigger than item count in list."));
                return;
            }

            // prevX remembers where the focused item is before the delete, so the container can
            // later move by the same amount and the focused item keeps its screen position.
            float prevX = 0.0f;
            Item previousFocusItem = GetItem(curFocusGroupIndex, curFocusItemIndex);
            if (previousFocusItem != null)
            {
                prevX = previousFocusItem.rect.X;
            }

            // Used to notify adapter shrink delete ani,so it can do custom operations.
            bool delWithAni = false;
            float deltaWidth = 0;
            // The fix-area group 0 uses its own spacing, so the gap closed per item matches the
            // spacing that group was laid out with.
            int deleteSpace = (hasFixArea && groupIndex == 0) ? fixAreaItemSpace : itemSpace;
            for (int i = deleteItemIndex; i < afterDeleteItemIndex; ++i)
            {
                TNLog.I(string.Format($"[Name : {Name}] DeleteItem delete item = {i}"));
                // Each deleted item adds its normal width plus spacing; for example, two items of
                // width 300 with spacing 20 give a deltaWidth of 640. The width is read for index
                // i, but the item removed is always the one at deleteItemIndex because the list
                // closes up after each removal.
                deltaWidth += (itemBridge.GetNormalSize(groupIndex, i).Width + (float)deleteSpace);

                item = group.GetItem(deleteItemIndex);
                // Delete the items that been loaded.
                if (loadedItemSet.Contains(item))
                {
                    // If delete item for home thumbnails whit anim, consideration as shrink move inside, not recycled the item view.
                    if (withAni == 1 && deleteItemNum == 1 && !IsLast(groupIndex, deleteItemIndex))
                    {
                        UnloadItem(item, true, true);
                        delWithAni = true;

                        // If we delete the focused item, let next items move forward.
                        if (GetGroup(groupIndex).LastItemIndex >= deleteItemIndex)
                        {
                            deleteNextGroupIndex = groupIndex;
                            deleteNextItemIndex = deleteItemIndex;
                        }
                        else
                        {
                            if (groupIndex != groupList.Count - 1)
                            {
                                deleteNextGroupIndex++;
                                deleteNextItemIndex = 0;
                            }
                            else
                            {
                                // No next item.
                                deleteNextGroupIndex = -1;
                                deleteNextItemIndex = -1;
                            }
                        }
                    }
                    else
                    {
                        // Every other loaded item is unloaded without animation; items that were
                        // never loaded are only removed from the group.
                        UnloadItem(item, true, false);
                    }
                }

                // Delete the item.
                group.RemoveItem(item);

                // deleteItemIndex stays the same through the loop, so an original focus at or
                // after the deleted range drops by one per item; for example, 5 with two items
                // deleted from 3 becomes 3.
                if (groupIndex == originalGroupIndex && deleteItemIndex <= originalItemIndex)
                {
                    originalItemIndex--;
                }
            }
            // Hides the divider of the item that is now last in the group.
            HideLastItemDivider(group);

            // Adjust rect.
            for (int i = deleteItemIndex; i < group.ItemCount; i++)
            {
                // Each item after the gap drops its index by the deleted count, moves left by
                // deltaWidth and, for a Control view, has its voice Y index lowered by the same
                // count.
                item = group.GetItem(i);
                item.index -= deleteItemNum;
                item.rect.X -= deltaWidth;

                if (item.itemView != null && item.itemView is Control)
                {
                    ((Control)item.itemView).VoiceIndex.IndexOfYAxis -= deleteItemNum;
                }
            }

            // Adjust cur focus item index.
            if (curFocusGroupIndex == groupIndex)
            {
                // A focus inside the deleted range moves to the item now at deleteItemIndex, else
                // to the first item of the next group, else to the item before the gap, else to
                // the last item of the previous group when this group is empty. A focus after the
                // range only drops by the deleted count.
                if (curFocusItemIndex >= deleteItemIndex && curFocusItemIndex < afterDeleteItemIndex)
                {
                    if (GetGroup(groupIndex).LastItemIndex >= deleteItemIndex)
                    {
                        curFocusItemIndex = deleteItemIndex;
                    }
                    else
                    {
                        if (groupIndex != groupList.Count - 1)
                        {
                            curFocusGroupIndex++;
                            curFocusItemIndex = 0;
                        }
                        else
                        {
                            if (GetGroup(groupIndex).ItemCount > 0)
                            {
                                curFocusItemIndex = deleteItemIndex - 1;
                            }
                            else
                            {
                                if (groupIndex != 0)
                                {
                                    curFocusGroupIndex--;
                                    curFocusItemIndex = GetGroup(curFocusGroupIndex).LastItemIndex;
                                }
                            }
                        }
                    }
                }
                else if (curFocusItemIndex >= afterDeleteItemIndex)
                {
                    curFocusItemIndex -= deleteItemNum;
                }
            }
            // The tag focus is synced with the adjusted current focus.
            tagFocusGroupIndex = curFocusGroupIndex;
            tagFocusItemIndex = curFocusItemIndex;

            // Adjust group rect.
            group.rect.W -= deltaWidth;

            // Every group to the right moves left by the width that was removed from this group.
            ShiftRightGroups(groupIndex, -deltaWidth);

            float endX = 0.0f;
            Item endItem = GetItem(curFocusGroupIndex, curFocusItemIndex);
            if (endItem != null)
            {
                endX = endItem.rect.X;
            }
            // For example, prevX 1000 and endX 700 give an offset of -300, so itemGroupRect.X
            // grows by 300 and the focused item appears not to move. Differences below EPSINON are
            // ignored.
            float offset = endX - prevX;
            if (Math.Abs(offset) >= EPSINON)
            {
                itemGroupRect.X = itemGroupRect.X - offset;
            }

            if (delWithAni)
            {
                // Trigger delete animation.
                PlayDeleteAnimation();
            }
        }

        /// <summary>
        ///   Insert an item
        /// </summary>
        /// <param name="groupIndex">The group index</param>
        /// <param name="itemIndex">The item index to be inserted </param>
        /// <param name="bAni">Whether exsit animator or not</param>
        private void InsertItem(int groupIndex, int itemIndex, bool bAni = false)
        {
            // Inserting at exactly the loaded count is an append, so it goes to AddItem and skips
            // the index check below.
            TNLog.I(string.Format($"[Name : {Name}] groupIndex = {groupIndex} itemIndex = {itemIndex}"));

            // Appending one item at listview end like add.
            if (itemIndex == GetItemCount(groupIndex))
            {
                AddItem(groupIndex);
                return;
            }

            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                return;
            }

            // The focus index before the insert is kept to detect whether CommonInsert moved the
            // focus.
            int preItemIndex = curFocusItemIndex;
            // The inserted item's width is read before the insert so it can be used for the scroll
            // correction below.
            Size insertedItemSize = itemBridge.GetNormalSize(groupIndex, itemIndex);
            CommonInsert(groupIndex, itemIndex);
            Load();

            // Focus counts as shifted when the insert is in an earlier group or the focused item
            // index changed; in that case items move without animation.
            bool focusShifted = (groupIndex < curFocusGroupIndex) || (preItemIndex != curFocusItemIndex);

            // Adjust elements position.
            if (focusShifted)
            {
                AdjustElementsPosition(false);
            }
            else
            {
                AdjustElementsPosition(bAni);
            }

            if (hasFixArea && groupIndex == 0)
            {
                if (IsNeedScroll(false, curFocusGroupIndex, curFocusItemIndex, out Position targetPos, true))
                {
                    itemGroupRect.X = targetPos.X;
                    itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                }
            }
            else
            {
                // When focus shifted and the content reaches past the scroll area, the container
                // moves left by the inserted width plus itemSpace; for example, width 300 and
                // spacing 20 move it 320 to the left.
                if (focusShifted && itemGroupRect.X + itemGroupRect.W > scrollArea.SizeWidth)
                {
                    itemGroupRect.X = itemGroupRect.X - insertedItemSize.Width - itemSpace;
                    itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                }
            }

            // Adjust original focus item.
            if (groupIndex == originalGroupIndex && itemIndex <= originalItemIndex)
            {
                // An insert at or before the original focus item pushes that item one index
                // further.
                originalItemIndex++;
            }
        }

        /// <summary>
        /// Insert an Group
        /// </summary>
        /// <param name="groupIndex">The group inserted</param>
        /// <param name="bWithAni">Insert with animation</param>
        private void InsertGroup(int groupIndex, bool bWithAni)
        {
            TNLog.I(string.Format($"[Name : {Name}] {groupIndex} {bWithAni}"));
            // The count is read before the insert, so after AddItemListGroup the groups run from 0
            // to count.
            int count = GetGroupCount();

            // Group is inserted at end
            if (groupIndex >= count)
            {
                // A group added at the end causes a full reload, and no opening animation is
                // played even when bWithAni is set.
                AddItemListGroup(count);

                // Add at the end of list, need reload the item.
                InitLoad();
                return;
            }

            // Group is inserted at the middle of list.
            AddItemListGroup(groupIndex);

            // Move all groups after insertGroup.
            float deltax = groupSpace;
            // Every group after the new one gets its index renumbered, along with its items' group
            // indices, and moves right by groupSpace.
            for (int i = groupIndex + 1; i < count + 1; ++i)
            {
                Group sGroup = GetGroup(i);
                sGroup.index = i;
                sGroup.rect.X = sGroup.rect.X + deltax;
                for (int j = 0; j <= sGroup.LastItemIndex; ++j)
                {
                    Item item = sGroup.GetItem(j);
                    item.groupIndex = i;
                    item.rect.X = item.rect.X + deltax;
                }
            }
            SetItemGroupSize();
            AdjustItemGroupPosition();
            Group insertGroup = GetGroup(groupIndex);

            // While focused, an insert at or before the focus group scrolls the container left by
            // the new group's width plus groupSpace when content extends past the scroll area, and
            // shifts the focus and original group indices by one.
            if (HasFocused())
            {
                if (groupIndex <= curFocusGroupIndex && itemGroupRect.X + itemGroupRect.W > scrollArea.SizeWidth)
                {
                    itemGroupRect.X = itemGroupRect.X - insertGroup.rect.W - groupSpace;
                    itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                }

                if (groupIndex <= curFocusGroupIndex)
                {
                    curFocusGroupIndex = curFocusGroupIndex + 1;
                    originalGroupIndex = originalGroupIndex + 1;
                }
            }

            // Update all items for adjust item's index.
            UpdateLoadedItems(null, false, false);

            // Add group opening animation.
            if (bWithAni)
            {
                // A single AnimationPlayer is created on first use and reused; a running one is
                // stopped at its final values and cleared before new animations are added. Each
                // item view of the new group starts at scale 0 and opacity 0, and its dividers,
                // group divider and title start at opacity 0, before all are animated to full
                // value.
                if (addItemAnimation == null)
                {
                    addItemAnimation = new AnimationPlayer(600, AnimatorType.PhysicsAnimator);
                }

                if (addItemAnimation.State == AnimationPlayer.States.Playing)
                {
                    addItemAnimation.Stop(AnimationPlayer.EndActions.StopFinal);
                }

                addItemAnimation.Clear();

                foreach (var item in insertGroup.itemList)
                {
                    if (item.itemView != null)
                    {
                        // Item scale up.
                        item.itemView.Scale = new Vector3(0.0f, 0.0f, 1.0f);
                        addItemAnimation.AnimateTo(item.itemView, "Scale", new Vector3(1.0f, 1.0f, 1.0f), 
                            153, 600, AnimationCurve.AppearS);

                        // Item appear.
                        item.itemView.Opacity = 0.0f;
                        addItemAnimation.AnimateTo(item.itemView, "Opacity", 1, 153, 300, AnimationCurve.Basic);
                    }
                    if (item.divider != null)
                    {
                        // Divider appear.
                        item.divider.Opacity = 0.0f;
                        addItemAnimation.AnimateTo(item.divider, "Opacity", 1, 153, 300, AnimationCurve.Basic);
                    }
                }

                // Group divider appear.
                if (insertGroup.divider != null)
                {
                    insertGroup.divider.Opacity = 0.0f;
                    addItemAnimation.AnimateTo(insertGroup.divider, "Opacity", 1, 153, 300, AnimationCurve.Basic);
                }

                // Group title appear.
                if (insertGroup.title != null)
                {
                    insertGroup.title.Opacity = 0.0f;
                    addItemAnimation.AnimateTo(insertGroup.title, "Opacity", 1, 153, 300, AnimationCurve.Basic);
                }

                addItemAnimation.Play();
            }

            // Adjust element position.
            AdjustElementsPosition(bWithAni);
        }

        /// <summary>
        ///   Delete group
        /// </summary>
        /// <param name="groupIndex">group index to be deleted</param>
        /// <param name="bWithAni">Whether exsit animator or not</param>
        private void DeleteGroup(int groupIndex, bool bWithAni)
        {
            // Removes a whole group: later groups move left by its width plus groupSpace and their
            // indices drop by one, its items are unloaded, its divider and title are detached, and
            // the group is disposed and dropped from groupList. The count is read before removal.
            int count = GetGroupCount();

            // Adjust elements position
            Group deleteGroup = GetGroup(groupIndex);
            ShiftRightGroups(groupIndex, -deleteGroup.rect.W - groupSpace);

            // Adjust group index
            for (int i = groupIndex + 1; i < count; ++i)
            {
                Group group = GetGroup(i);
                group.index--;
                foreach (var item in group.itemList)
                {
                    item.groupIndex = group.index;
                }
            }

            foreach (var item in deleteGroup.itemList)
            {
                UnloadItem(item, true, false);
            }

            // Remove group divider.
            if (deleteGroup.divider != null)
            {
                // Only later groups were renumbered, so deleteGroup.index still tells whether this
                // was group 0, whose divider and title belong to the view itself in fix-area mode
                // rather than to itemGroup.
                if (hasFixArea && deleteGroup.index == 0)
                {
                    this.Remove(deleteGroup.divider);
                }
                else
                {
                    itemGroup.Remove(deleteGroup.divider);
                }
            }

            // Remove gruop title.
            if (deleteGroup.Title != null)
            {
                if (hasFixArea && deleteGroup.index == 0)
                {
                    this.Remove(deleteGroup.title);
                }
                else
                {
                    itemGroup.Remove(deleteGroup.title);
                }
            }

            deleteGroup.Dispose();
            groupList.Remove(deleteGroup);

            // adjust focus index if needed
            if (curFocusGroupIndex == groupIndex)
            {
                // Deleting the focused group moves focus and original focus to the first item of
                // group 0; for a later focused group, the group indices drop by one and an item
                // index past the group's loaded count falls back to 0.
                curFocusGroupIndex = 0;
                curFocusItemIndex = 0;
                originalGroupIndex = 0;
                originalItemIndex = 0;
            }
            else if (curFocusGroupIndex > groupIndex)
            {
                curFocusGroupIndex--;
                originalGroupIndex--;

                // When the focus item is in the group, which item index bigger than their item count, go to first item after remove group.
                if (GetItemCount(curFocusGroupIndex) <= curFocusItemIndex)
                {
                    curFocusItemIndex = 0;
                }
            }
        }

        /// <summary>
        /// Add item to linearView to start moving mode.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        private void AddToHome(int groupIndex)
        {
            TNLog.I(string.Format($"[Name : " + Name + $"] Add item to linearView and start moving mode."));
            // Appends like AddItem and then starts moving mode for the new item. An invalid group
            // index or a view already in the Moving state is rejected before anything changes, and
            // a running bounce animation is stopped first.
            if (!IsGroupIndexValid(groupIndex))
            {
                TNLog.E(string.Format($"[Name : " + Name + $"] Invalid group index."));
                return;
            }

            if (CurrentState == States.Moving)
            {
                TNLog.E(string.Format($"[Name : {Name}] Don't support Insert to home operation in state {CurrentState}"));
                return;
            }

            StopBounceAni();

            // For example, bridge count 6 with 5 loaded items appends index 5, the same index
            // later passed to EnableToHomeMoving.
            int itemCount = itemBridge.GetItemCount(groupIndex);
            int loadedItemCount = GetItemCount(groupIndex);
            if (itemCount > loadedItemCount)
            {
                // Appending item, the rect : left = totalWidth + itemSpacing, top = topMargin, width = itemWidth, height = itemHeight(item height set to groups height)
                Size itemSize = itemBridge.GetNormalSize(groupIndex, loadedItemCount);
                AddItemToLast(itemSize.Width, itemSize.Height, groupIndex, false);
            }

            // Add divider to item.
            if (loadedItemCount > 0)
            {
                Item lastItem = GetGroup(groupIndex)?.GetItem(loadedItemCount - 1);
                if (null != lastItem?.itemView)
                {
                    lastItem.ShowDivider();
                }
            }

            // Before menu moving mode, disable the focus & select effect.
            if (CurrentState == States.Select || CurrentState == States.Focused)
            {
                // In the Select or Focused state, the select state is disabled and the focused
                // item is scaled back before moving starts, so the focus effect does not stay on
                // during moving.
                StateSelectEnable = false;
                ScaleItem(curFocusGroupIndex, curFocusItemIndex, false, true, false);
            }

            // The container size and position are computed again so they include the appended item
            // before moving mode starts.
            SetItemGroupSize();
            AdjustItemGroupPosition();

            // Active insert moving for inserted item at home.
            EnableToHomeMoving(groupIndex, loadedItemCount);
        }
    }
}
