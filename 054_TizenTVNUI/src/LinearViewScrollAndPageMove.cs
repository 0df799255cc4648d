/*
 * Moves focus and scrolls a horizontal strip of grouped items, and keeps the arrows, scroll bar
 * and high-contrast images in step with it. PageMove works out a new scroll offset from the items
 * loaded in the visible area. It then picks the item at the same visible slot in the new area and
 * hands it to MoveFocusTo. MoveFocusTo decides whether the item group must scroll, and then either
 * animates or jumps the group and the item offsets and scaling. It then claims real or fake focus.
 * All of these share the focus indices, itemGroupRect (whose X is the negated scroll offset) and
 * the animation players, so each step reads state that the previous one has just changed.
 */
using System;
using System.Diagnostics;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using static Tizen.NUI.VisualMap;

namespace Tizen.TV.NUI
{
    public partial class LinearView : Control
    {
        #region Private Method... Unless without their own

        /// <summary>
        /// Shows or hides the left and right arrows from the focused item's place in its group, and
        /// only while in the Moving state. Each flag from itemBridge starts as true, so both stay
        /// true when no bridge is attached. In RTL layout the roles swap: leftArrow follows
        /// bRightShow and rightArrow follows bLeftShow. In any other state both arrows are hidden.
        /// </summary>
        private void UpdateMovingIndicator()
        {
            if (CurrentState == States.Moving)
            {
                bool bLeftShow = true;
                bool bRightShow = true;
                itemBridge?.GetMovingArrowState(curFocusGroupIndex, curFocusItemIndex, out bLeftShow, out bRightShow);

                TNLog.I(string.Format($"[Name : {Name}] curFocusGroupIndex: {curFocusGroupIndex}  curFocusItemIndex : {curFocusItemIndex} bLeftShow : {bLeftShow} bRightShow : {bRightShow}"));
                Group focusGroup = GetGroup(curFocusGroupIndex);
                {
                    if (!IsRTL)
                    {
                        // First item in LTR: nothing lies to the left. The right arrow also needs
                        // the group to have more than one item, since a single item is both first
                        // and last.
                        if (curFocusItemIndex == 0)
                        {
                            if(leftArrow != null)
                            {
                                leftArrow.Hide();
                            }

                            if(rightArrow != null)
                            {
                                if (bRightShow && (focusGroup.LastItemIndex != curFocusItemIndex))
                                {
                                    rightArrow.Show();
                                }
                                else
                                {
                                    rightArrow.Hide();
                                }
                            }
                        }
                        else if (focusGroup.LastItemIndex == curFocusItemIndex) //last item
                        {
                            if(leftArrow != null)
                            {
                                if (bLeftShow)
                                {
                                    leftArrow.Show();
                                }
                                else
                                {
                                    leftArrow.Hide();
                                }
                            }

                            if(rightArrow != null)
                            {
                                rightArrow.Hide();
                            }
                        }
                        else //normal item
                        {
                            if (bLeftShow)
                            {
                                if(leftArrow != null)
                                {
                                    leftArrow.Show();
                                }
                            }
                            else
                            {
                                if(leftArrow != null)
                                {
                                    leftArrow.Hide();
                                }
                            }
                            if (bRightShow)
                            {
                                if(rightArrow != null)
                                {
                                    rightArrow.Show();
                                }
                            }
                            else
                            {
                                if(rightArrow != null)
                                {
                                    rightArrow.Hide();
                                }
                            }
                        }

                    }
                    else
                    {
                        // RTL mirror of the LTR branch. The arrow on the leading side (here
                        // rightArrow) is hidden at the first item, and leftArrow takes the
                        // trailing role.
                        if (curFocusItemIndex == 0)
                        {
                            if(leftArrow != null)
                            {
                                if (bRightShow && (focusGroup.LastItemIndex != curFocusItemIndex))
                                {
                                    leftArrow.Show();
                                }
                                else
                                {
                                    leftArrow.Hide();
                                }
                            }

                            if(rightArrow != null)
                            {
                                rightArrow.Hide();
                            }
                        }
                        else if (focusGroup.LastItemIndex == curFocusItemIndex) //last item
                        {
                            if(leftArrow != null)
                            {
                                leftArrow.Hide();
                            }

                            if(rightArrow != null)
                            {
                                if (bLeftShow)
                                {
                                    rightArrow.Show();
                                }
                                else
                                {
                                    rightArrow.Hide();
                                }
                            }
                        }
                        else //normal item
                        {
                            if (bRightShow)
                            {
                                if(leftArrow != null)
                                {
                                    leftArrow.Show();
                                }
                            }
                            else
                            {
                                if(leftArrow != null)
                                {
                                    leftArrow.Hide();
                                }
                            }

                            if (bLeftShow)
                            {
                                if(rightArrow != null)
                                {
                                    rightArrow.Show();
                                }
                            }
                            else
                            {
                                if(rightArrow != null)
                                {
                                    rightArrow.Hide();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if(leftArrow != null)
                {
                    leftArrow.Hide();
                }

                if(rightArrow != null)
                {
                    rightArrow.Hide();
                }
            }
        }

        /// <summary>
        /// Leaves the scroll bar hidden unless the content overflows the view. Content width here
        /// is itemGroupRect.W plus the enlarged width of the last item of the last group.
        /// </summary>
        private void InitScrollBar()
        {
            if (scrollBar != null)
            {
                scrollBar.Hide();
                float itemGroupWidth = 0;
                Group lastGroup = GetGroup(GetGroupCount()-1);
                if(lastGroup != null)
                {
                    float? lastItemWidth = GetEnlargeSize(lastGroup.index, lastGroup.LastItemIndex)?.Width;
                    itemGroupWidth = (float)lastItemWidth;
                }
                if (itemGroupRect.W + itemGroupWidth > SizeWidth)
                {
                    TNLog.I(string.Format($"[Name : " + Name + "] InitScrollBar"));

                    // Thumb width is the bar width scaled by bar width over content width. For
                    // example, a bar of 1000 over content of 4000 gives a thumb of 250.
                    scrollBar.ThumbSize = new Size(scrollBar.SizeWidth * scrollBar.SizeWidth / (itemGroupRect.W + itemGroupWidth), scrollBar.SizeHeight);
                    scrollBar.MinValue = 0;
                    scrollBar.MaxValue = (uint)scrollBar.SizeWidth;
                    scrollBar.CurrentValue = 0;
                    // The bar is added and shown at opacity 0, so it only becomes visible when
                    // ShowScrollBar fades it in.
                    scrollBar.Opacity = 0;

                    Add(scrollBar);

                    scrollBar.Show();
                }
            }
        }

        /// <summary>
        /// Places the thumb from the focused item's flat index across all groups. With 11 items and
        /// no header state, index 5 gives 5/10 = 0.5, and with MaxValue 1000 that gives
        /// CurrentValue 500. With HeaderEnableState the index and the span both shift by one: index
        /// 6 gives 5/9, about 0.556, or 555. With too few items the ratio stays 0.
        /// </summary>
        private void SetScrollBar()
        {
            if (scrollBar == null)
            {
                TNLog.I(string.Format($"[Name : " + Name + "] No scroll attached to linear view"));
                return;
            }

            float ratio = 0.0f;
            if (HeaderEnableState == true)
            {
                if (itemCount > 2)
                {
                    ratio = (float)(GetIndexOfItem(curFocusGroupIndex, curFocusItemIndex) - 1) / (itemCount - 2);
                }
            }
            else
            {
                if (itemCount > 1)
                {
                    ratio = (float)(GetIndexOfItem(curFocusGroupIndex, curFocusItemIndex) ) / (itemCount - 1);
                }
            }

            TNLog.I(string.Format($"[Name : {Name}] curFocusGroupIndex = {curFocusGroupIndex}  curFocusItemIndex : {curFocusItemIndex} itemCount: {itemCount} ratio = {ratio}"));

            // Clamps the ratio to 0..1, so an index of 0 with the header offset (ratio -1/n) pins
            // the thumb at the start.
            ratio = ratio < EPSINON ? 0 : ratio;
            ratio = ratio > 1 ? 1 : ratio;

            scrollBar.CurrentValue = (uint)((float)(scrollBar.MaxValue - scrollBar.MinValue) * ratio);
        }

        /// <summary>
        /// Creates the fade-out timer only if none is running, so repeated calls do not stack
        /// timers.
        /// </summary>
        private void StartScrollBarAlphaOutTimer()
        {
            if (scrollBarTimer == null)
            {
                scrollBarTimer = new Timer(scrollBarTimerInterval);
                scrollBarTimer.Tick += ScrollBarTimeOut;
                scrollBarTimer.Start();
            }
        }

        /// <summary>
        /// Disposes the timer and clears the field so that StartScrollBarAlphaOutTimer can make a
        /// fresh one.
        /// </summary>
        private void StopScrollBarAlphaOutTimer()
        {
            if (scrollBarTimer != null)
            {
                scrollBarTimer.Stop();
                scrollBarTimer.Dispose();
                scrollBarTimer = null;
            }
        }

        private bool ScrollBarTimeOut(object source, Timer.TickEventArgs e)
        {
            HideScrollBar(true);
            // Returning false stops the timer after this tick, so the bar fades once per show.
            return false;
        }

        /// <summary>
        /// Stopping the old timer before starting a new one restarts the countdown, so the bar
        /// stays visible for a full interval after every show.
        /// </summary>
        private void ShowScrollBar(bool bAni)
        {
            TNLog.I(string.Format($"[Name : " + Name + "] ShowScrollBar"));
            if (scrollBar != null)
            {
                StopScrollBarAlphaOutTimer();
                if (!bAni)
                {
                    scrollBar.Opacity = 1.0f;
                }
                else
                {
                    scrollBarOpacityAni.AnimateTo(scrollBar, "Opacity", 1.0f);
                    scrollBarOpacityAni.Play();
                }
                StartScrollBarAlphaOutTimer();
            }
        }

        private void HideScrollBar(bool bAni)
        {
            if (scrollBar != null)
            {
                if (!bAni)
                {
                    scrollBar.Opacity = 0.0f;
                }
                else
                {
                    scrollBarOpacityAni.AnimateTo(scrollBar, "Opacity", 0.0f);
                    scrollBarOpacityAni.Play();
                }
            }
        }

        /// <summary>
        /// Moves focus to the given group and item. IsNeedScroll decides from the move direction
        /// whether the item group must shift and, if so, to which X. itemGroupPosX lets a caller
        /// force a scroll offset. With bAni the change is animated, and a scroll while this view
        /// holds focus is deferred through jumpToItem.
        /// </summary>
        private void MoveFocusTo(int groupIndex, int itemIndex, bool bAni = true, float itemGroupPosX = 1.0f)
        {
            // Any deferred jump from an earlier call is dropped, and the remind animation and
            // timer are stopped before the layout changes.
            jumpToItem = null;

            StopRemindAni();
            StopRemindTimer();

            bool bScroll;
            Position itemGroupPos;
            bScroll = IsNeedScroll(IsFocusToLeft(curFocusGroupIndex, curFocusItemIndex, groupIndex, itemIndex),
                                groupIndex, itemIndex, out itemGroupPos);
            TNLog.I(string.Format($"[Name : {Name}] bScroll : {bScroll}"));

            if (bScroll)
            {
                itemGroupRect.X = itemGroupPos.X;
            }

            // Only an itemGroupPosX below EPSINON that differs from the current X overrides the
            // position from IsNeedScroll and forces a scroll. PageMove passes -visibleArea.X,
            // which is zero or negative.
            if (itemGroupPosX < EPSINON
                && Math.Abs(itemGroupPosX - itemGroupRect.X) > EPSINON)
            {
                itemGroupRect.X = itemGroupPosX;
                bScroll = true;
            }

            // Resets the shift animations of the focused item and all items after it to the basic
            // timing. The item that is losing focus then gets the focus-out timing, so it settles
            // back with its own curve.
            ResetRightItemDuration(curFocusGroupIndex, curFocusItemIndex);
            if (curFocusItem != null
                && curFocusItem.itemPosXAni != null)
            {
                curFocusItem.itemPosXAni.Duration = focusOutDuration;
                curFocusItem.itemPosXAni.DefaultAlphaFunction = focusOutAlphaFunction;
            }

            // Only a real change of target undoes the old focus. The items right of it return to
            // offset 0, the old item scales down, and then the indices move. Calling with the
            // current indices only refreshes the layout.
            if (groupIndex != curFocusGroupIndex || itemIndex != curFocusItemIndex)
            {
                MoveRightItems(curFocusGroupIndex, curFocusItemIndex, 0.0f, bAni);
                ScaleItem(curFocusGroupIndex, curFocusItemIndex, false, bAni, true);
                SetCurFocusIndex(groupIndex, itemIndex);
            }

            // isAnimationEnable is forced off in the non-animated branch while focus is handled
            // below, and it is restored from this copy at the end.
            Boolean backup = isAnimationEnable;

            if (bAni)
            {
                if (bScroll)
                {
                    Item item = GetItem(groupIndex, itemIndex);
                    if (item != null)
                    {
                        // While this view has focus, the scroll is not played here. The target is
                        // kept in jumpToItem for later handling.
                        if (HasFocused())
                        {
                            jumpToItem = GetItem(groupIndex, itemIndex);
                        }
                        else
                        {
                            // If the target's view is already created, items at the new offset are
                            // loaded first and the group slides there. Any running scroll is
                            // cancelled, so the slide always starts from the group's current X.
                            if (item.itemView != null)
                            {
                                TNLog.I(string.Format($"[Name : " + Name + "] played scrolled animation"));
                                UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0.0f));

                                if (scrollAni.State == AnimationPlayer.States.Playing)
                                {
                                    scrollAni.Stop(AnimationPlayer.EndActions.Cancel);
                                }

                                scrollAni.Clear();

                                scrollAni.Duration = scrollAniDuration;
                                scrollAni.DefaultAnimationCurve = AnimationCurve.Basic;
                                scrollAni.AnimateTo(itemGroup, "PositionX", GetViewPositionX(itemGroup, itemGroupRect.X));
                                scrollAni.Play();
                            }
                            else
                            {
                                // If the target's view is not created, the group is hidden, moved
                                // at once to the new offset, and faded back in. There is no slide
                                // across items that are not loaded.
                                itemGroup.Opacity = 0.0f;
                                UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0.0f));
                                itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);

                                jumpFocusAni.Duration = jumpFocusAniDuration;
                                if (jumpFocusAni.State == AnimationPlayer.States.Playing)
                                {

                                    jumpFocusAni.Stop(AnimationPlayer.EndActions.Cancel);
                                }

                                jumpFocusAni.Clear();
                                jumpFocusAni.AnimateTo(itemGroup, "Opacity", 1.0f);

                                jumpFocusAni.Play();
                            }
                        }
                    }
                }
                else
                {
                    // Without a scroll, only the items right of the new focus shift to make room,
                    // and the new item scales up in place.
                    MoveRightItems(groupIndex, itemIndex, GetPositionMoveOffset(groupIndex, itemIndex));
                    ScaleItem(groupIndex, itemIndex, true, true, false);
                    ResetRemindTimer();
                }
            }
            else
            {
                // The non-animated path also updates the scroll bar at once, since no fade or
                // slide will follow.
                if (bScroll)
                {
                    itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                    UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0.0f));
                    SetScrollBar();
                }

                MoveRightItems(groupIndex, itemIndex, GetPositionMoveOffset(groupIndex, itemIndex), false);
                ScaleItem(groupIndex, itemIndex, true, false, false);
                ResetRemindTimer();

                isAnimationEnable = false;
            }

            // If the view already has focus, only the remembered tag indices are updated.
            // Otherwise focus is claimed, either as fake focus or through FocusManager, depending
            // on isFakeFocusEnable.
            if (HasFocused())
            {
                tagFocusGroupIndex = groupIndex;
                tagFocusItemIndex = itemIndex;
            }
            else
            {
                if (isFakeFocusEnable)
                {
                    StateFakeFocusEnable = true;
                }
                else
                {
                    FocusManager.Instance.SetCurrentFocusView(this);
                }
            }

            isAnimationEnable = backup;
        }

        #endregion

        #region Page move event
        /// <summary>
        /// Pages the strip one screen to the right or left. It is ignored during the appear, delete
        /// and to-home animations, outside the Focused state, and inside a fixed first group. When
        /// no page move is possible it sends PageToEnd. On success it sends PageMoveSuccess with +1
        /// or -1 for the direction.
        /// </summary>
        private void PageMove(Boolean bRight)
        {
            if (isAppearAnimationPlayed)
            {

                TNLog.I(string.Format($"[Name : " + Name + "] Ignore move focus when appearAnimation."));
            }
            else if (deleteAnimation.State == AnimationPlayer.States.Playing)
            {

                TNLog.I(string.Format($"[Name : " + Name + "] Ignore move focus when deleteAnimation."));
            }
            else if (toHomeAnimation.State == AnimationPlayer.States.Playing)
            {

                TNLog.I(string.Format($"[Name : " + Name + "] Ignore move focus when toHomeAnimation."));
            }
            else
            {
                TNLog.I(string.Format($"[Name : {Name}] bRight = {bRight}"));

                if (CurrentState != States.Focused)
                {
                    TNLog.I(string.Format($"[Name : {Name}] Currentstate : {CurrentState} Don't support Page move"));
                    return;
                }

                Debug.Assert(itemGroup != null);

                if (hasFixArea && curFocusGroupIndex == 0)
                {
                    TNLog.I(string.Format($"[Name : " + Name + "] Don't allow page move at fix area"));
                    return;
                }

                // visibleArea.X is the scroll offset into the content, which is the negated group
                // X. The range found from it is the span of items loaded in the current view.
                Rect visibleArea = new Rect(-itemGroupRect.X, itemGroupRect.Y, scrollArea.SizeWidth, scrollArea.SizeHeight);
                Range curItemRange = GetNextLoadedRange(visibleArea);
                Item tarItem = GetNextPageItem(bRight, curItemRange);
                if (tarItem == null)
                {
                    TNLog.E(string.Format($"[Name : " + Name + "] Get next page item failed."));
                    return;
                }

                // tarPosX is the target item's centre in view coordinates. Paging right makes that
                // centre the new left edge. Paging left makes it the new right edge.
                float tarPosX = itemGroupRect.X + tarItem.rect.X + (tarItem.rect.W / 2);
                if (bRight)
                {
                    visibleArea.X += tarPosX - 0.0f;
                    // If the new offset would leave less content than the view width minus the
                    // right padding, the offset is pinned so that the content ends at the padding.
                    // For example, W 3000, view 1920, padding 0 and offset 2000 leave 1000, so the
                    // offset becomes 1080.
                    if (-visibleArea.X + itemGroupRect.W < SizeWidth - listRightPadding)
                    {
                        visibleArea.X = itemGroupRect.W - (SizeWidth - listRightPadding);
                    }
                }
                else
                {
                    visibleArea.X -= (SizeWidth - tarPosX);
                    // Paging left never scrolls before the start: any offset below EPSINON becomes
                    // 0.
                    if (0.0f < EPSINON - visibleArea.X)
                    {
                        visibleArea.X = 0.0f;
                    }
                }

                // The content fits in the scroll area, or the new offset equals the current one
                // (their sum is about 0), so paging has reached an end.
                if (itemGroupRect.W <= scrollArea.SizeWidth
                    || Math.Abs(visibleArea.X + itemGroupRect.X) <= EPSINON)
                {
                    TNLog.I(string.Format($"[Name : {Name}] Don't need move : visibleArea.X = {visibleArea.X} itemGroupRect.X = {itemGroupRect.X} itemGroupRect.W : {itemGroupRect.W}"));
                    SendListEvent(ListEventType.PageToEnd, curFocusGroupIndex, curFocusItemIndex, bRight ? 1 : -1);
                    return;
                }

                // The focused item's slot in the current view is reused in the new view, so focus
                // keeps its on-screen position while the page moves.
                int curItemVisibleIndex = GetVisibleIndex(curItemRange, curFocusGroupIndex, curFocusItemIndex);

                {
                    int destGroupIndex;
                    int destItemIndex;
                    Range destItemRange = GetNextLoadedRange(visibleArea);
                    GetDestItemByVisibleIndex(destItemRange,
                        curItemVisibleIndex, out destGroupIndex, out destItemIndex);

                    TNLog.I(string.Format($"[Name : {Name}] destGroupIndex = {destGroupIndex} destItemIndex = {destItemIndex} rangeG = {destItemRange.endGroupIndex} rangeI = {destItemRange.endItemIndex}"));

                    // If the slot falls on the last loaded item of the new view, and that is not
                    // the last item of the whole list, focus steps back one item, crossing to the
                    // previous group's last item when needed.
                    if (destGroupIndex == destItemRange.endGroupIndex
                        && destItemIndex == destItemRange.endItemIndex
                        && (destGroupIndex != GetGroupCount() - 1 || destItemIndex != GetGroup(destGroupIndex).LastItemIndex))
                    {
                        if (destItemIndex > 0)
                        {
                            destItemIndex--;
                        }
                        else if (destGroupIndex > 0)
                        {
                            destGroupIndex--;
                            destItemIndex = GetGroup(destGroupIndex).LastItemIndex;
                        }
                    }

                    // If paging would leave focus where it is, it jumps to the very last item
                    // (right) or the very first item (left) instead.
                    if (destGroupIndex == curFocusGroupIndex
                        && destItemIndex == curFocusItemIndex)
                    {
                        //focus move to head & last
                        if (bRight)
                        {
                            destGroupIndex = GetGroupCount() - 1;
                            destItemIndex = GetGroup(destGroupIndex).LastItemIndex;
                        }
                        else
                        {
                            destGroupIndex = 0;
                            destItemIndex = 0;
                        }
                    }

                    MoveFocusTo(destGroupIndex, destItemIndex, isAnimationEnable, -visibleArea.X);
                    SendListEvent(ListEventType.PageMoveSuccess, curFocusGroupIndex, curFocusItemIndex, bRight ? 1 : -1);
                }
            }
        }

        /// <summary>
        /// Picks the item used to measure the page step. For a right move it is the item just
        /// before the range end; for a left move it is the item just after the range start. Either
        /// may cross a group boundary. If no neighbour exists in that direction, the range edge
        /// itself is used.
        /// </summary>
        private Item GetNextPageItem(Boolean bRight, Range range)
        {
            int tarGroupIndex;
            int tarItemIndex;

            if (bRight)
            {
                tarGroupIndex = range.endGroupIndex;
                tarItemIndex = range.endItemIndex;
                if (tarItemIndex > 0)
                {
                    tarItemIndex--;
                }
                else if (tarGroupIndex > 0)
                {
                    tarGroupIndex--;
                    tarItemIndex = GetItemCount(tarGroupIndex) - 1;
                }
            }
            else
            {
                tarGroupIndex = range.startGroupIndex;
                tarItemIndex = range.startItemIndex;
                if ((tarItemIndex != GetItemCount(tarGroupIndex) - 1))
                {
                    tarItemIndex++;
                }
                else if ((tarGroupIndex != GetGroupCount() - 1))
                {
                    tarGroupIndex++;
                    tarItemIndex = 0;
                }
            }

            return GetItem(tarGroupIndex, tarItemIndex);
        }

        /// <summary>
        /// Counts items in range order until it meets the given item, and returns that slot. Slot 0
        /// is reported as 1, so an item at the left edge maps to the second slot of the next view.
        /// An item outside the range gives -1.
        /// </summary>
        private int GetVisibleIndex(Range range, int groupIndex, int itemIndex)
        {
            int index = 0;
            for (int i = range.startGroupIndex; i <= range.endGroupIndex; i++)
            {
                int itemStartIndex = (i == range.startGroupIndex) ? range.startItemIndex : 0;
                int itemEndIndex = (i == range.endGroupIndex) ? range.endItemIndex : (GetGroup(i).ItemCount - 1);

                for (int j = itemStartIndex; j <= itemEndIndex; j++)
                {
                    if (i == groupIndex && j == itemIndex)
                    {
                        return index == 0 ? 1 : index;
                    }
                    index++;
                }
            }

            return -1;
        }

        /// <summary>
        /// Walks the range in the same order as GetVisibleIndex and returns the item at the given
        /// slot. If the slot is never reached, including -1 or a slot past the end, the outputs
        /// keep the range's end item.
        /// </summary>
        private void GetDestItemByVisibleIndex(Range range,
                                               int index,
                                               out int groupIndex,
                                               out int itemIndex)
        {
            groupIndex = range.endGroupIndex;
            itemIndex = range.endItemIndex;

            int visibleIndex = 0;
            bool bFind = false;
            for (int i = range.startGroupIndex; i <= range.endGroupIndex; i++)
            {
                int itemStartIndex = (i == range.startGroupIndex) ? range.startItemIndex : 0;
                int itemEndIndex = (i == range.endGroupIndex) ? range.endItemIndex : (GetGroup(i).ItemCount - 1);

                for (int j = itemStartIndex; j <= itemEndIndex; j++)
                {
                    if (visibleIndex == index)
                    {
                        groupIndex = i;
                        itemIndex = j;
                        bFind = true;
                        break;
                    }
                    visibleIndex++;
                }

                if (bFind) return;
            }
        }

        #endregion

        #region Tool function...
        /// <summary>
        /// Each overload stops, clears and disposes the animation and ignores null. The player and
        /// physics variants stop with Cancel.
        /// </summary>
        private void DisposeAnimation(Animation ani)
        {
            if (ani != null)
            {
                ani.Stop();
                ani.Clear();
                ani.Dispose();
            }
        }

        private void DisposeAnimation(AnimationPlayer ani)
        {
            if (ani != null)
            {
                ani.Stop(AnimationPlayer.EndActions.Cancel);
                ani.Clear();
                ani.Dispose();
            }
        }

        private void DisposeAnimation(PhysicsAnimation ani)
        {
            if (ani != null)
            {
                ani.Stop(PhysicsAnimation.EndActions.Cancel);
                ani.Clear();
                ani.Dispose();
            }
        }

        /// <summary>
        /// Returns the view to an empty state. Items are unloaded, focus and tag indices go back to
        /// 0, movement is disabled, and the group's rectangle and size are zeroed.
        /// </summary>
        private void ResetLinearView()
        {
            StopRemindTimer();
            UnloadAllItem();

            isMoveEnabled = false;
            tagFocusGroupIndex = 0;
            tagFocusItemIndex = 0;
            curFocusGroupIndex = 0;
            curFocusItemIndex = 0;
            itemGroupRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
            itemGroup.Size = new Size(0.0f, 0.0f, 0.0f);
            curFocusItem = null;
        }

        /// <summary>
        /// Walks from the given item to the end of its group and then through every later group.
        /// Loaded items that have a position animation get the basic duration and curve.
        /// </summary>
        private void ResetRightItemDuration(int groupIndex, int itemIndex)
        {
            for (int i = groupIndex; i < groupList.Count; i++)
            {
                Group group = GetGroup(i);
                int startIndex = (i == groupIndex) ? itemIndex : 0;
                for (int j = startIndex; j < group.ItemCount; j++)
                {
                    Item item = group.GetItem(j);
                    if (item.itemView != null
                        && item.itemPosXAni != null)
                    {
                        item.itemPosXAni.Duration = BASIC_DURATION;
                        item.itemPosXAni.DefaultAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);
                    }
                }
            }
        }

        #endregion

        #region Strong Property Change
        /// <summary>
        /// Read by UpdateMovingIndicator to mirror the arrow logic.
        /// </summary>
        private bool IsRTL { get; set; }
        /// <summary>
        /// The high-contrast state last applied to the images, compared with the system setting to
        /// detect a change.
        /// </summary>
        private bool IsHighContrast { get; set; }

        /// <summary>
        /// Lays the contents out again for the parent's direction, then refreshes the images only
        /// if the system high-contrast setting differs from the one last applied.
        /// </summary>
        private void OnUIDirectionChangedEvent(object sender, ControlBase.DirectionChangedEventArgs e)
        {
            TNLog.I(string.Format($"[Name : " + Name + "]"));
            LayoutContents(e.ParentUIDirection == UIDirection.RTL);
            TNLog.I(string.Format($"[Name : {Name} IsHighContrast : {IsHighContrast}  IsHighConstrastEnable : {SystemProperty.Instance.HighContrast}]"));
            if (IsHighContrast != SystemProperty.Instance.HighContrast)
            {
                HighContrastChanged();
            }
        }

        /// <summary>
        /// Applies the system high-contrast setting to the arrows, to every group divider and to
        /// the dividers of loaded items only. Arrows fall back to the normal URL when the
        /// high-contrast URL is empty, and dividers fall back when it is null.
        /// </summary>
        private void HighContrastChanged()
        {
            TNLog.I(string.Format($"[Name : {Name} IsHighConstrastEnable : {SystemProperty.Instance.HighContrast}]"));
            IsHighContrast = SystemProperty.Instance.HighContrast;
            if(leftArrow != null)
            {
                leftArrow.ResourceUrl = (IsHighContrast && highContrastLeftArrowURL != "") ? highContrastLeftArrowURL : leftArrowURL;
            }

            if(rightArrow != null)
            {
                rightArrow.ResourceUrl = (IsHighContrast && highContrastRightArrowURL != "") ? highContrastRightArrowURL : rightArrowURL;
            }

            foreach (Group group in groupList)
            {
                if (group != null && group.dividerContent != null)
                {
                    group.dividerContent.ResourceUrl = (IsHighContrast && highContrastGroupDividerURL != null) ? highContrastGroupDividerURL : groupDividerURL;
                }
            }

            foreach (Item item in loadedItemSet)
            {
                if (item != null && item.dividerContent != null)
                {
                    item.dividerContent.ResourceUrl = (IsHighContrast && highContrastItemDividerURL != null) ? highContrastItemDividerURL : itemDividerURL;
                }
            }
        }
        #endregion
    }
}
