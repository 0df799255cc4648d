/*
 * Keeps the banner's item views laid out in one horizontal row, moves focus between them with a
 * scrolling animation, and runs the timers and scale animations that mark the focused item. Every
 * layout position lives in each BannerItem's rect, in left-to-right coordinates relative to the
 * item group. SetPosX, LoadItem and the direction handler mirror those coordinates only when
 * writing them to views in right-to-left mode. SetFocus and ResetItemsPosX share itemGroupRect,
 * focusedItemIndex and toFocusItemIndex. Most layout methods do nothing until attrs is set by
 * OnUpdate, and OnDataChange keeps itemList in step with the bridge's add, insert and remove
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class BannerView : Control
    {
        // Item
        private void LoadItem(BannerItem item)
        {
            // Load new item view.
            TNLog.D($"[{Name}] item.index: {item.index}");
            // A view is requested from the bridge only when the item has none, so repeated calls
            // only update its position and size.
            if (item.itemView == null)
            {
                // Get item view.
                item.itemView = bridge.GetItemView(item.index);
                // Only Control views carry a VoiceIndex, and its X index is set to the item's list
                // position.
                if (item.itemView is Control)
                {
                    (item.itemView as Control).VoiceIndex.TargetControl = this;
                    (item.itemView as Control).VoiceIndex.IndexOfXAxis = item.index;
                }
                else
                {
                    TNLog.I($"[Name : " + this.Name + "] Item view is not Control class");
                }
                // Add to item group.
                itemGroup.Add(item.itemView);
                // In right-to-left mode the item is anchored to the group's right edge, which
                // matches the mirrored X written below.
                if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    item.itemView.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                }
                else
                {
                    item.itemView.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                }
                // The pivot is centered so the focus and remind scale animations grow and shrink
                // the item around its middle. Position still refers to the top corner, because
                // PositionUsesPivotPoint is false.
                item.itemView.PivotPoint = Tizen.NUI.PivotPoint.Center;
                item.itemView.PositionUsesPivotPoint = false;
            }

            // Set position, size
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                // Mirrored X: with rect.X 100 and width 476 the view sits at -576 from the right
                // edge, so its right edge is 100 pixels in from it.
                item.itemView.Position = new Tizen.NUI.Position(-item.rect.Width - item.rect.X, item.rect.Y, 0.0f);
            }
            else
            {
                item.itemView.Position = new Tizen.NUI.Position(item.rect.X, item.rect.Y, 0.0f);
            }
            // The size always comes from rect, which holds the bridge's normal size, so any
            // scaling is applied separately through Scale.
            item.itemView.Size = new Tizen.NUI.Size(item.rect.Width, item.rect.Height, 0.0f);
        }

        private void UnloadItem(BannerItem item)
        {
            // Unload an item view
            TNLog.D($"[{Name}] item.index: {item.index}");
            // An item that was never loaded or was already unloaded has nothing to give back.
            if (item.itemView == null)
            {
                return;
            }

            // Remove from item group.
            if (itemGroup != null)
            {
                itemGroup.Remove(item.itemView);
            }
            // The view is handed back to the bridge, and the reference is cleared so a later
            // LoadItem asks the bridge for a fresh view.
            bridge.UnloadItem(item.index, item.itemView);
            item.itemView = null;
        }

        // Focus
        private void ChangeFocus(int itemIndex)
        {
            // Focus visuals need the BannerView-specific attributes. Without them neither the
            // visuals nor the FocusChange event happen, and focusedItemIndex stays unchanged.
            Attributes attrs = this.attrs as Attributes;
            if (attrs == null)
            {
                return;
            }

            // Do change focus.
            if (IsFocused)
            {
                // Visual changes happen only while the banner holds focus, but the event below and
                // the index update run either way.
                if (IsValidItemIndex(focusedItemIndex) && focusedItemIndex != itemIndex)
                {
                    // Scale down previous focus-in item.
                    BannerItem prevItem = itemList[focusedItemIndex];
                    if (prevItem.itemView != null)
                    {
                        // Unlike Select, this goes through ScaleItem, so a null
                        // FocusOutScaleAnimationAttrs leaves the previous item at its current
                        // scale.
                        prevItem.ScaleItem(new Vector3(1.0f, 1.0f, 1.0f),
                            attrs.FocusOutScaleAnimationAttrs);
                        bridge.FocusChange(focusedItemIndex, prevItem.itemView, false);
                    }
                }
                if (IsValidItemIndex(itemIndex))
                {
                    BannerItem newItem = itemList[itemIndex];
                    if (newItem.itemView != null)
                    {
                        // The navigation sound plays only when a loaded view actually receives
                        // focus.
                        AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
                        newItem.ScaleItem(new Vector3(attrs.FocusInScaleFactor, attrs.FocusInScaleFactor, 1.0f),
                            attrs.FocusInScaleAnimationAttrs);
                        // Reset remind timer
                        ResetRemindTimer();
                        // Each focus gain restarts the remind timer, so the breathing reminder
                        // starts only after the user has stayed on one item for
                        // RemindTimerInterval.
                        bridge.FocusChange(itemIndex, newItem.itemView, true);
                        // Raising the view keeps the enlarged item drawn over its neighbors, which
                        // it may overlap once scaled.
                        newItem.itemView.RaiseToTop();
                    }
                }
            }

            // The event fires before focusedItemIndex is updated, so a handler that reads
            // FocusItemIndex still sees the previous index, which is also in param[0].
            TNLog.D($"[{Name}] Notify focus changed. from:{focusedItemIndex} to: {itemIndex}");
            BannerEventArgs args = new BannerEventArgs()
            {
                EventType = BannerEventType.FocusChange
            };
            args.param[0] = focusedItemIndex;
            args.param[1] = itemIndex;
            bannerEventHandlers?.Invoke(this, args);
            // Updating the index last keeps param[0] and focusedItemIndex consistent during the
            // event.
            focusedItemIndex = itemIndex;
        }

        /// <summary>
        /// A direction means a one-step scroll animation toward a neighbor. Without a direction the
        /// row is re-laid instantly around itemIndex.
        /// </summary>
        private void SetFocus(int itemIndex, Direction? direction = null, bool flagResetTimer = true)
        {
            TNLog.D($"[{Name}] Set focus from {focusedItemIndex} to {itemIndex}, direction: {direction} flagResetTimer: {flagResetTimer}");
            Attributes attrs = this.attrs as Attributes;
            if (attrs == null)
            {
                // Before attributes arrive the index is only stored. Load later applies it when
                // the banner is focused.
                focusedItemIndex = itemIndex;
                return;
            }

            if (!IsValidItemIndex(itemIndex))
            {
                return;
            }

            // Do start auto scroll timer for preventing autoscroll stop because of too short period of itemGroupScrollAni and moving focus by pressing key.
            if (flagAutoScroll && flagResetTimer)
            {
                TNLog.D("Start/Reset scrollTimer.. ");
                if (scrollTimer != null)
                {
                    // Start restarts the countdown, so autoscroll waits a full interval after a
                    // manual move instead of firing right after it.
                    scrollTimer.Start();
                }
            }

            // MoveFocus steps from toFocusItemIndex. Repeated presses during a running scroll
            // therefore advance from the pending target and not from the still-shown focus.
            toFocusItemIndex = itemIndex;
            if (direction != null)
            {
                // Loop case for moving right: if the item after the target is currently placed
                // left of the focused item, the row is wrapping. The items are re-laid around the
                // current focus, keeping its X, so the new neighbor sits to the right before the
                // group scrolls.
                if (Direction.Right == direction)
                {
                    // Check whether it's going to be looped with itemGroupScrollAni or not.
                    bool needReset = (flagLoop && itemList[((itemIndex + 1) % itemList.Count)].rect.X < itemList[focusedItemIndex].rect.X);
                    if (needReset)
                    {
                        // Reset next of focusIndex if it's looping to the right.
                        ResetItemsPosX(focusedItemIndex, direction, false);
                    }
                    // The group shifts left by the target's width plus spacing. With width 476 and
                    // spacing 2 it moves 478 pixels.
                    itemGroupRect.X -= itemList[itemIndex].rect.Width + spacing;
                }
                else
                {
                    // Check whether it's going to be looped with itemGroupScrollAni or not.
                    bool needReset = (flagLoop && itemList[((itemIndex - 1 + itemList.Count) % itemList.Count)].rect.X > itemList[focusedItemIndex].rect.X);
                    // Mirror of the right-hand check: the item before the target has been placed
                    // to the right of the focus, so the row is re-laid toward the left.
                    if (needReset)
                    {
                        // Reset previous of focusIndex if it's looping to the left.
                        ResetItemsPosX(focusedItemIndex, direction, false);
                    }
                    // The group shifts right by the same amount, so itemGroupRect.X holds the
                    // destination and not the group's current on-screen position.
                    itemGroupRect.X += itemList[itemIndex].rect.Width + spacing;
                }

                TNLog.D($"** itemGroupDest itemGroupRect.X: {itemGroupRect.X} itemGroup.PositionX: {itemGroup.PositionX}");
                // Tracks whether a scroll was interrupted, so the new one can catch up quickly.
                bool bPlaying = false;
                // Stop previous scroll animation
                if (itemGroupScrollAni.State == AnimationPlayer.States.Playing)
                {
                    bPlaying = true;
                    // Cancel leaves the group where it is mid-scroll, and the new animation
                    // continues from there toward the updated itemGroupRect.X.
                    itemGroupScrollAni.Stop(AnimationPlayer.EndActions.Cancel);
                }
                // Clear all animation
                itemGroupScrollAni.Clear();
                TNLog.D($"============================== bPlaying: {bPlaying}");
                if (bPlaying)
                {
                    // An interrupted scroll, as with a held key, finishes in a short linear 105 ms
                    // step. Otherwise a 500 ms eased scroll is used.
                    itemGroupScrollAni.Duration = 105;
                    itemGroupScrollAni.DefaultAnimationCurve = AnimationCurve.Linear;
                }
                 else
                {
                    itemGroupScrollAni.Duration = 500;
                    itemGroupScrollAni.DefaultAnimationCurve = AnimationCurve.Basic;
                }
                if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    // itemGroupRect.X is kept in left-to-right terms, so it is negated for a group
                    // anchored on the right.
                    itemGroupScrollAni.AnimateTo(itemGroup, "PositionX", -itemGroupRect.X);
                }
                else
                {
                    itemGroupScrollAni.AnimateTo(itemGroup, "PositionX", itemGroupRect.X);
                }
                itemGroupScrollAni.Play();
                // Focus visuals and the event start together with the scroll and do not wait for
                // it to finish.
                ChangeFocus(itemIndex);
            }
            else
            {
                // Stop animtaion
                if (itemGroupScrollAni.State == AnimationPlayer.States.Playing)
                {
                    // Jumping to the end of a running scroll first keeps the group position
                    // consistent with itemGroupRect before everything is reset.
                    StopScrollAni();
                }
                // Reset all item position
                ResetItemsPosX(itemIndex);
                // This path runs ResetItemsPosX with its group reset, so the group returns to the
                // left margin and itemIndex is centered.
                ChangeFocus(itemIndex);
            }
        }

        private void StopScrollAni()
        {
            if(itemGroupScrollAni == null)
            {
                return;
            }
            // With nothing playing, the group is already where it was last placed.
            if (itemGroupScrollAni.State != AnimationPlayer.States.Playing)
            {
                return;
            }
            // Stop and set to the last position.
            itemGroupScrollAni.Stop(AnimationPlayer.EndActions.StopFinal);
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                // The final position is written explicitly, mirrored for right-to-left, so the
                // group ends exactly at itemGroupRect.X.
                itemGroup.PositionX = -itemGroupRect.X;
            }
            else
            {
                itemGroup.PositionX = itemGroupRect.X;
            }
        }

        /// <summary>
        /// Writes a left-to-right X to a view. Views that are not loaded are skipped, and their
        /// rect still holds the value.
        /// </summary>
        private void SetPosX(View view, float x)
        {
            if(view == null)
            {
                return;
            }
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                // In right-to-left mode, x measures from the group's right edge to the view's
                // right edge.
                view.PositionX = -view.SizeWidth - x;
            }
            else
            {
                view.PositionX = x;
            }
        }

        /// <summary>
        /// Recomputes every item's rect.X outward from focusIndex. resetItemGroup moves the group
        /// back to the margin and centers the focused item. Without it the focused item keeps its
        /// current X, and only the others move relative to it.
        /// </summary>
        private void ResetItemsPosX(int focusIndex, Direction? hintDir = null, bool resetItemGroup = true)
        {
            if (!IsValidItemIndex(focusIndex))
            {
                return;
            }
            // Without attributes the margin and spacing are not final yet, so layout is postponed
            // until OnUpdate.
            if (attrs == null)
            {
                return;
            }
            TNLog.D($"[{Name}] resetItemGroup: {resetItemGroup} focusIndex: {focusIndex} itemGroup.PositionX: {itemGroup.PositionX} itemGroupRect.X: {itemGroupRect.X} flagLoop: {flagLoop}");
            BannerItem focusItem = itemList[focusIndex];

            if (resetItemGroup)
            {
                itemGroupRect.X = margin[0];
                // The group jumps here with no animation. The callers either stop the scroll first
                // or run when it has finished.
                itemGroup.PositionX = itemGroupRect.X;

                // Centered within the control's width: SizeWidth 1920 and width 476 give X 722.
                focusItem.rect.X = (SizeWidth - focusItem.rect.Width) / 2.0f;
                SetPosX(focusItem.itemView, focusItem.rect.X);
            }
            TNLog.D($"item {focusIndex} x position : {focusItem.rect.X}");

            int num = itemList.Count;
            float leftRemainSpace = focusItem.rect.X;
            float rightRemainSpace = focusItem.rect.X;
            BannerItem otherItem_1 = focusItem;
            BannerItem otherItem_2 = focusItem;

            // Without loop, items keep list order: lower indexes go to the left of the focus,
            // higher indexes to the right, and the row simply ends at both sides.
            if (!flagLoop)
            {
                // Clockwise arrange
                for (int i = focusIndex-1; i >= 0; --i)
                {
                    // Each step left subtracts spacing plus the width of the item placed just
                    // before it. With equal widths 476, spacing 2 and focus at 722, the left
                    // neighbor lands at 244.
                    leftRemainSpace -= spacing + otherItem_1.rect.Width;
                    otherItem_1 = itemList[i];
                    otherItem_1.rect.X = leftRemainSpace;
                    TNLog.D($"item {i} x position : {otherItem_1.rect.X}");
                    SetPosX(otherItem_1.itemView, otherItem_1.rect.X);
                }
                // Counterclockwise arrange
                for (int i = focusIndex + 1; i < num; ++i)
                {
                    // Each step right adds the width of the item just placed plus spacing, so the
                    // right neighbor of the item at 722 lands at 1200.
                    rightRemainSpace += otherItem_2.rect.Width + spacing;
                    otherItem_2 = itemList[i];
                    otherItem_2.rect.X = rightRemainSpace;
                    TNLog.D($"item {i} x position : {otherItem_2.rect.X}");
                    SetPosX(otherItem_2.itemView, otherItem_2.rect.X);
                }
            }
            else
            {
                // Clockwise arrange
                int maxIterateCount = (num - 1) / 2;
                // In loop mode the items wrap around the focus, (num - 1) / 2 on each side. Five
                // items give two per side, with index 0 focused: 3 and 4 on the left, 1 and 2 on
                // the right.
                for (int i = 1; i <= maxIterateCount; ++i)
                {
                    leftRemainSpace -= spacing + otherItem_1.rect.Width;
                    // Adding num before the modulo keeps the index non-negative when wrapping
                    // below zero.
                    int leftItemIndex = (focusIndex - i + num) % num;
                    otherItem_1 = itemList[leftItemIndex];
                    otherItem_1.rect.X = leftRemainSpace;
                    TNLog.D($"item {leftItemIndex} x position : {otherItem_1.rect.X}");
                    SetPosX(otherItem_1.itemView, otherItem_1.rect.X);

                    // Counterclockwise arrange
                    rightRemainSpace += otherItem_2.rect.Width + spacing;
                    int rightItemIndex = (focusIndex + i) % num;
                    otherItem_2 = itemList[rightItemIndex];
                    otherItem_2.rect.X = rightRemainSpace;
                    TNLog.D($"item {rightItemIndex} x position : {otherItem_2.rect.X}");
                    SetPosX(otherItem_2.itemView, otherItem_2.rect.X);
                }

                // With an even count one item is left over, the one opposite the focus. Four items
                // focused at 1 place 0 left and 2 right, and 3 remains.
                if (num > 0 && num % 2 == 0)
                {
                    // Last item(@index == num/2) is following previous focused item direction
                    int topItemIndex = (focusIndex + num / 2) % num;
                    focusItem = itemList[topItemIndex];
                    bool left_to_right = true;
                    // A direction hint puts the leftover item on the side being scrolled toward,
                    // so it is ready as the next neighbor. Without a hint it goes left when its
                    // index is lower than the focus index.
                    if (hintDir != null)
                    {
                        if (Direction.Left == hintDir)
                        {
                            left_to_right = false;
                        } 
                    }
                    else
                    {
                        if (topItemIndex < focusIndex)
                        {
                            left_to_right = false;
                        }
                    }
                    if (left_to_right)
                    {
                        rightRemainSpace += otherItem_2.rect.Width + spacing;
                        focusItem.rect.X = rightRemainSpace;
                    }
                    else
                    {
                        // Placed one more step beyond the outermost left item, so with four items
                        // the leftover sits two slots left of the focus.
                        leftRemainSpace -= spacing + otherItem_1.rect.Width;
                        focusItem.rect.X = leftRemainSpace;
                    }
                    TNLog.D($"item {topItemIndex} x position : {focusItem.rect.X}");
                    SetPosX(focusItem.itemView, focusItem.rect.X);
                }
            }
        }

        /// <summary>
        /// Finished handler of the scroll animation, registered in Initialize.
        /// </summary>
        private void OnFocusMoveAniFinished(object source, EventArgs e)
        {
            TNLog.D($"------------- {toFocusItemIndex} ------------------");
            if (flagLoop)
            {
                // In loop mode the row is rebuilt after each scroll. The group returns to the
                // margin and the target is recentered, so itemGroupRect.X does not keep growing as
                // the focus wraps round and round.
                ResetItemsPosX(toFocusItemIndex);
            }
        }

        private bool OnScrollTimerTick(object source, EventArgs e)
        {
            TNLog.D($"[{Name}] ------------- {focusedItemIndex} ------------------");
            // Returning true keeps the timer running. At the last item with loop off it returns
            // false and autoscroll stops.
            if (IsValidItemIndex(focusedItemIndex + 1) || flagLoop)
            {
                if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    // MoveFocus swaps Left and Right in right-to-left mode, so passing Left here
                    // still advances to the next index.
                    MoveFocus(Direction.Left);
                }
                else
                {
                    MoveFocus(Direction.Right);
                }
                return true;
            }
            return false;
        }

        private void OnUIDirectionChagned(object sender, DirectionChangedEventArgs e)
        {
            TNLog.D($"[{Name}] e.ParentUIDirection: {e.ParentUIDirection} e.OwnUIDirection: {e.OwnUIDirection}");
            // Without attributes nothing has been laid out yet. The first layout reads the current
            // direction anyway.
            if (attrs == null)
            {
                return;
            }

            // Note: Lose some performance
            if (e.ParentUIDirection == UIDirection.RTL)
            {
                itemGroup.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                itemGroup.PivotPoint = Tizen.NUI.PivotPoint.TopRight;
                // Rects are unchanged, and only the mirroring applied to the views is switched.
                itemGroup.PositionX = -itemGroupRect.X;
                foreach (BannerItem item in itemList)
                {
                    item.itemView.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                    // Same mirrored formula as LoadItem and SetPosX: -width - x from the right
                    // edge.
                    item.itemView.Position = new Tizen.NUI.Position(-item.rect.Width - item.rect.X, item.rect.Y, 0.0f);
                }
            }
            else if (e.ParentUIDirection == UIDirection.LTR)
            {
                itemGroup.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                itemGroup.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                itemGroup.PositionX = itemGroupRect.X;
                foreach (BannerItem item in itemList)
                {
                    item.itemView.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                    item.itemView.Position = new Tizen.NUI.Position(item.rect.X, item.rect.Y, 0.0f);
                }
            }
        }

        private void AddItem(bool resetPos = true)
        {
            // Any running scroll is finished first, so the group position matches itemGroupRect
            // before the layout changes.
            StopScrollAni();
            // New items are always appended, so the index equals the count before adding.
            int itemIndex = itemList.Count;
            TNLog.D($"[{Name}] ...itemList.Count: {itemList.Count}");

            BannerItem item = new BannerItem() { index = itemList.Count };
            itemList.Add(item);

            item.rect.Y = 0.0f;
            Size itemNormalSize = bridge.GetNormalSize(item.index);
            item.rect.Width = itemNormalSize.Width;
            item.rect.Height = itemNormalSize.Height;

            // Load
            Attributes attrs = this.attrs as Attributes;
            if (attrs != null)
            {
                LoadItem(item);
                // AddAll passes false, so a batch of additions runs the layout only once.
                if (resetPos)
                {
                    ResetItemsPosX(focusedItemIndex);
                }
            }
        }

        private void AddAll(int count)
        {
            TNLog.D($"[{Name}] count: {count} focusedItemIndex: {focusedItemIndex}");
            // Only the number of entries in the event data is used. Each view is requested from
            // the bridge by index during LoadItem.
            for (int i = 0; i < count; ++i)
            {
                AddItem(false);
            }
            ResetItemsPosX(focusedItemIndex);
        }

        private void DeleteItem(int fromItemIndex, int deleteItemNum)
        {
            TNLog.D($"[{Name}] fromItemIndex: {fromItemIndex} deleteItemNum: {deleteItemNum} itemList.Count: {itemList.Count}");
            // A range running past the end or starting below zero is ignored entirely. A count of
            // zero passes, unloads nothing and only re-lays the row.
            if(fromItemIndex < 0 || ((fromItemIndex+deleteItemNum) > itemList.Count))
            {
                return;
            }
            StopScrollAni();
            int toItemIndex = fromItemIndex + deleteItemNum - 1;
            for (int i = fromItemIndex; i <= toItemIndex; i++)
            {
                BannerItem item = itemList[i];
                // Views are returned to the bridge before the entries leave the list.
                UnloadItem(item);
            }
            itemList.RemoveRange(fromItemIndex, deleteItemNum);
            // Later items are renumbered, because index is what the bridge and LoadItem use to
            // look up data.
            for (int i = fromItemIndex; i < itemList.Count; i++)
            {
                itemList[i].index = i;
            }
            // Focus after the removed range shifts down. With six items, focus 4, and two removed
            // from index 1, focus becomes 2.
            if(focusedItemIndex > toItemIndex)
            {
                focusedItemIndex -= deleteItemNum;
            }
            else if(focusedItemIndex >= itemList.Count)
            {
                // Focus inside the removed range keeps its number unless the list became too
                // short, in which case it moves to the new last item.
                focusedItemIndex = (itemList.Count - 1);
            }
            if (focusedItemIndex < 0)
            {
                // An empty list gives -1 above, so it is clamped to 0, which IsValidItemIndex
                // still rejects while the list is empty.
                focusedItemIndex = 0;
            }
            ResetItemsPosX(focusedItemIndex);
        }

        /// <summary>
        /// Inserts a new item at the defined position.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        private void InsertItem(int index)
        {
            TNLog.D($"[{Name}] index:{index} / {itemList.Count}");
            StopScrollAni();
            BannerItem item = new BannerItem();
            item.index = index;
            itemList.Insert(index, item);
            // Items after the insert point shift up by one, and their indexes are renumbered to
            // match.
            for (int i = index + 1; i < itemList.Count; i++)
            {
                itemList[i].index = i;
            }
            Attributes attrs = this.attrs as Attributes;
            if (attrs != null)
            {
                // Size and view are set up only once attributes exist. Before that, the entry
                // keeps an empty rect.
                item.rect.Y = 0.0f;
                Size itemNormalSize = bridge.GetNormalSize(item.index);
                item.rect.Width = itemNormalSize.Width;
                item.rect.Height = itemNormalSize.Height;

                // Load item and reset item position.
                LoadItem(item);
                ResetItemsPosX(focusedItemIndex);
            }
        }

        // Remind timer, for notifying user changing focus
        private void ResetRemindTimer()
        {
            TNLog.D($"[{Name}] Reset remind timer !");
            Attributes attrs = this.attrs as Attributes;
            // A RemindTimerInterval of 0 turns reminders off completely.
            if (attrs == null || attrs.RemindTimerInterval == 0)
            {
                return;
            }
            if (loopRemindTimer != null)
            {
                // A focus change cancels any repeating reminder, and the sequence starts again
                // with the one-shot timer.
                loopRemindTimer.Stop();
            }
            if (remindTimer == null)
            {
                remindTimer = new Tizen.NUI.Timer(attrs.RemindTimerInterval);
                remindTimer.Tick += OnReminderTimer;
            }
            // Starting an already running timer restarts its countdown.
            remindTimer.Start();
        }

        private bool OnReminderTimer(object obj, Timer.TickEventArgs e)
        {
            TNLog.D($"[{Name}] Remind timer time out !");
            if (IsFocused)
            {
                if (IsValidItemIndex(focusedItemIndex))
                {
                    PlayRemindAni(itemList.ElementAt(focusedItemIndex));
                }
            }
            // False makes this a one-shot timer. Repeats come from loopRemindTimer, which starts
            // after the animation finishes.
            return false;
        }

        private bool OnLoopReminderTimer(object obj, Timer.TickEventArgs e)
        {
            if (IsFocused)
            {
                if(IsValidItemIndex(focusedItemIndex))
                {
                    PlayRemindAni(itemList.ElementAt(focusedItemIndex));
                }
            }
            // True keeps the loop timer firing every LoopRemindTimerInterval until focus moves or
            // is lost.
            return true;
        }

        private void OnRemindAniFinished(object source, EventArgs e)
        {
            // Clear all tasks of animation player so it can be used for next animation play.
            remindAni.Clear();
            // Start loop timer for informing user that the current focused banner item is the option.
            if (IsFocused)
            {
                // The loop timer is created once, with the interval from the attributes at that
                // time.
                if (loopRemindTimer == null)
                {
                    Attributes attrs = this.attrs as Attributes;
                    if (attrs != null)
                    {
                        loopRemindTimer = new Tizen.NUI.Timer(attrs.LoopRemindTimerInterval);
                        loopRemindTimer.Tick += OnLoopReminderTimer;
                    }
                }
                if (loopRemindTimer != null)
                {
                    loopRemindTimer.Start();
                }
            }
        }

        private void PlayRemindAni(BannerItem item)
        {
            if(item == null || item.itemView == null)
            {
                TNLog.W($"[{Name}] Item or item view is null");
                return;
            }
            // A single player is reused and its Finished handler is attached once, when it is
            // created.
            if (remindAni == null)
            {
                remindAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                remindAni.Finished += OnRemindAniFinished;
            }
            // Clear all tasks of animation player so it can be used for next animation play.
            remindAni.Clear();
            Attributes attrs = this.attrs as Attributes;
            if (attrs != null)
            {
                Vector3 scaleNormal = new Vector3(attrs.FocusInScaleFactor, attrs.FocusInScaleFactor, 1f);
                Vector3 scaleMin = new Vector3(attrs.FocusInScaleFactor * 0.95f, attrs.FocusInScaleFactor * 0.95f, 1f);
                // With the default durations the timeline is: shrink to 95% over 0–500 ms, return
                // over 500–1168, pause 83 ms, shrink over 1251–1751, return over 1751–2419.
                int elapsedTime = 0;
                // Breath-in to small size
                remindAni.AnimateTo(item.itemView, "Scale", scaleMin,
                    elapsedTime,
                    elapsedTime + attrs.RemindBreathInDuration);
                elapsedTime += attrs.RemindBreathInDuration;
                // Breath-out to normal size
                remindAni.AnimateTo(item.itemView, "Scale", scaleNormal,
                    elapsedTime,
                    elapsedTime + attrs.RemindBreathOutDuration);
                // The pause is added only between the two breaths, so RemindIntervalDuration is
                // the gap between them.
                elapsedTime += attrs.RemindBreathOutDuration + attrs.RemindIntervalDuration;
                // Again, breath-in
                remindAni.AnimateTo(item.itemView, "Scale", scaleMin,
                    elapsedTime,
                    elapsedTime + attrs.RemindBreathInDuration);
                elapsedTime += attrs.RemindBreathInDuration;
                // Again, breath-out
                remindAni.AnimateTo(item.itemView, "Scale", scaleNormal,
                    elapsedTime,
                    elapsedTime + attrs.RemindBreathOutDuration);
                remindAni.Play();
            }
        }

        // Data
        private void OnDataChange(object o, BannerBridge.DataChangeEventArgs e)
        {
            // Load events change no items and are ignored here.
            switch (e.ChangeType)
            {
                case BannerBridge.DataChangeEventType.Add:
                    AddItem();
                    break;
                case BannerBridge.DataChangeEventType.AddAll:
                    // AddAll only proceeds when the data is a List<object>. Other payloads add
                    // nothing.
                    List<object> templist = e.data as List<object>;
                    if (templist != null)
                    {
                        AddAll(templist.Count);
                    }
                    break;
                case BannerBridge.DataChangeEventType.Insert:
                    // For Insert, param[0] is the position. For Remove, param[0] is the first
                    // index and param[1] the count.
                    InsertItem(e.param[0]);
                    break;
                case BannerBridge.DataChangeEventType.Remove:
                    DeleteItem(e.param[0], e.param[1]);
                    break;
                case BannerBridge.DataChangeEventType.Load:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// One entry per bridge item: its list index, its view while loaded, its layout rect, and
        /// its own scale animation.
        /// </summary>
        private class BannerItem
        {
            public int index;
            /// <summary>
            /// The item's view.
            /// </summary>
            public View itemView;
            /// <summary>
            /// X is a left-to-right offset within the item group, and width and height come from
            /// the bridge's normal size.
            /// </summary>
            public Rect rect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
            private AnimationPlayer scaleAni = null;

            public void Dispose()
            {
                if (scaleAni != null)
                {
                    scaleAni.Stop(AnimationPlayer.EndActions.Cancel);
                    scaleAni.Dispose();
                    scaleAni = null;
                }
            }

            public void ScaleItem(Vector3 scaleFactor, AnimationAttributes aniAttrs)
            {
                // A null animation definition means no scaling at all, so the item keeps its
                // current scale.
                if (itemView == null || scaleFactor == null || aniAttrs == null)
                {
                    return;
                }
                if (scaleAni == null)
                {
                    scaleAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                }
                // StopFinal completes the previous scale before a new one begins, so it starts
                // from a settled value.
                if (scaleAni.State == AnimationPlayer.States.Playing)
                {
                    // Stop current animation and set for to the end position.
                    scaleAni.Stop(AnimationPlayer.EndActions.StopFinal);
                }
                scaleAni.Clear();
                int startTime = aniAttrs.StartTime.HasValue ? aniAttrs.StartTime.Value : 0;
                // Without an end time, the end is the start plus Duration. A 200 ms duration with
                // no start time runs from 0 to 200.
                int stopTime = aniAttrs.EndTime.HasValue ? aniAttrs.EndTime.Value : (startTime + aniAttrs.Duration);
                if (aniAttrs.CurveType.HasValue)
                {
                    // Without a curve type, the player keeps whatever curve it used last.
                    scaleAni.DefaultAnimationCurve = aniAttrs.CurveType.Value;
                }
                scaleAni.AnimateTo(itemView, "Scale", scaleFactor, startTime, stopTime);
                scaleAni.Play();
            }

            /// <summary>
            /// Select uses the default Cancel, which leaves the scale mid-way and lets it set its
            /// own scale right afterwards.
            /// </summary>
            public void StopScaleAni(AnimationPlayer.EndActions action = AnimationPlayer.EndActions.Cancel)
            {
                if ((scaleAni != null) && (scaleAni.State == AnimationPlayer.States.Playing))
                {
                    scaleAni.Stop(action);
                }
            }
        }
    }
}
