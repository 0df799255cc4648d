/*
 * Configures a horizontal, grouped list from an attributes object, moves focus between its items
 * on key presses, scrolls the item container so the newly focused item stays visible, and plays a
 * staggered bounce-back when focus cannot move past an edge. MoveFocus resolves the target item
 * and calls SetFocus. SetFocus asks IsNeedScroll for a destination position, animates itemGroup
 * there, then hands over to HandleFocusChange. Layout is built one group at a time from
 * itemBridge: each group is placed after the previous one's end, and each item after the previous
 * item plus spacing. Because positions come from earlier entries, groups and items must be added
 * in index order.
 */
using System;
using System.Linq;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public partial class LinearView
    {
        #region Private Methods.

        /// <summary>
        /// Copies configuration into fields only the first time a non-null attributes object
        /// arrives. A later call, or a call with null, leaves every field unchanged. Runtime flags
        /// such as the circular, bounce, select and move states are reset to fixed defaults here
        /// rather than read from attrs.
        /// </summary>
        private void ApplyAttributes(Attributes attrs)
        {
            // Once this.attrs is set, configuration is frozen, so a second attributes object is
            // silently ignored.
            if (this.attrs != null || attrs == null)
            {
                return;
            }

            this.attrs = attrs;

            groupSpace = attrs.GroupSpacing;
            itemSpace = attrs.ItemSpacing;
            fixAreaItemSpace = attrs.FixAreaItemSpace;
            itemTopPad = attrs.ItemTopPad;
            listLeftPadding = attrs.ListLeftPadding;
            listRightPadding = attrs.ListRightPadding;
            groupDividerURL = attrs.GroupDividerURL;
            highContrastGroupDividerURL = attrs.HighContrastGroupDividerURL;
            groupDividerSize = attrs.GroupDividerSize;
            groupDividerPosY = attrs.GroupDividerPosY;
            itemDividerURL = attrs.ItemDividerURL;
            highContrastItemDividerURL = attrs.HighContrastItemDividerURL;
            itemDividerSize = attrs.ItemDividerSize;
            itemDividerPosY = attrs.ItemDividerPosY;
            scrollAniDuration = attrs.ScrollAniDuration;
            itemAniDuration = attrs.ItemPosXAniDuration;
            bounceAniDelay = attrs.BounceBackAniDelay;
            bounceAniDuration = attrs.BounceBackAniDuration;
            floatingAniDuration = attrs.FloatingAniDuration;
            remindTimerInterval = attrs.RemindTimerInterval;
            remindBreathOutDuration = attrs.RemindBreathOutDuration;
            remindBreathInDuration = attrs.RemindBreathInDuration;
            remindIntervalDuration = attrs.RemindIntervalDuration;
            isLastItemdividerEnable = attrs.StateLastItemDividerEnable;
            leftArrowURL = attrs.LeftArrowURL;
            rightArrowURL = attrs.RightArrowURL;
            highContrastLeftArrowURL = attrs.HighContrastLeftArrowURL;
            highContrastRightArrowURL = attrs.HighContrastRightArrowURL;
            // The focus offset includes the item spacing, so itemSpace must already be assigned on
            // the line above.
            focusOffset = attrs.FocusOffset + itemSpace;
            scrollBarOpacityAniDuration = attrs.ScrollBarOpacityAniDuration;
            scrollBarTimerInterval = attrs.ScrollBarTimerInterval;
            jumpFocusAniDuration = attrs.JumpFocusAniDuration;
            cancelMovingAniDuration = attrs.CancelMovingAniDuration;

            PreloadFrontItemSize = attrs.PreloadFrontItemSize;
            PreloadBackItemSize = attrs.PreloadBackItemSize;
            BounceBackOffset = attrs.BounceBackOffset;
            MoveOffset = attrs.MoveOffset;
            FloatingOffset = attrs.FloatingOffset;
            hasFixArea = attrs.HasFixArea;
            isFlagShoveItemEnable = attrs.FlagShoveItemEnable;
            isFlagFocusInScrollBarEnable = attrs.FlagFocusInScrollBarEnable;
            isBreathAniEnable = attrs.BreathAniEnable;
            isBounceAniEnable = attrs.BounceAniEnable;
            isAnimationEnable = attrs.AnimationEnable;
            // The lines from here on mix values taken from attrs with state reset to startup
            // values: bounce not playing, no fake focus, appear animation not played, clipping on,
            // Normal state.
            isBouncePlaying = false;
            clipOffset = attrs.ClipOffset;
            hasFakeFocus = false;
            isFakeFocusEnable = attrs.FakeFocusEnable;
            isAppearAnimationPlayed = false;
            isClippingEnable = true;
            titleAnimationType = attrs.TitleAnimationType;
            StateLeftCircularEnable = false;
            StateRightCircularEnable = false;
            StateBounceBackEnable = false;
            CurrentState = States.Normal;
            StateSelectEnable = false;
            StateMoveEnable = false;
            StatePressFeedbackEnable = true;
            appearOffset = attrs.AppearOffset;

            // Elastic focus uses separate in and out durations and curves from Constants. Every
            // other type uses BASIC_DURATION with the same basic curve for both focus in and focus
            // out.
            if (attrs.FocusAnimationType == FocusAnimationType.Elastic)
            {
                focusInDuration = Constants.DURATION_FOCUS_IN;
                focusInAlphaFunction = new AlphaFunction(Constants.CURVE_ELASTIC_V1, Constants.CURVE_ELASTIC_V2);

                focusOutDuration = Constants.DURATION_FOCUS_OUT;
                focusOutAlphaFunction = new AlphaFunction(Constants.CURVE_OUT_V1, Constants.CURVE_OUT_V2);
            }
            else
            {
                focusInDuration = BASIC_DURATION;
                focusInAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);

                focusOutDuration = BASIC_DURATION;
                focusOutAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);
            }
        }

        /// <summary>
        /// Computes the target (group, item) for a key and moves focus there. It skips disabled
        /// items by recursing in the same direction, and bounces when the edge is reached. Up and
        /// Down do not move focus inside the list; they only report leaving it.
        /// </summary>
        private void MoveFocus(string keyName, int fromGroupIndex, int fromItemIndex)
        {
            TNLog.I($"[Name : {Name}] groupIndex = {fromGroupIndex} itemIndex = {fromItemIndex}, keyName = {keyName}.");

            int groupIndex = fromGroupIndex;
            int itemIndex = fromItemIndex;

            switch (keyName)
            {
                // Left tries the previous item in the same group, then the last item of the
                // previous group if that group has items. With left circular enabled it wraps to
                // the last group. If none applies, the indices stay unchanged and the edge branch
                // below handles it.
                case "Left":
                    if (fromItemIndex > 0)
                    {
                        groupIndex = fromGroupIndex;
                        itemIndex = fromItemIndex - 1;
                    }
                    else if (fromGroupIndex > 0 && GetItemCount(fromGroupIndex - 1) > 0)
                    {
                        groupIndex = fromGroupIndex - 1;
                        itemIndex = GetGroup(groupIndex).LastItemIndex;
                    }
                    else if (StateLeftCircularEnable)
                    {
                        groupIndex = groupList.Count - 1;
                        itemIndex = GetGroup(groupIndex).LastItemIndex;
                    }
                    break;
                // Right mirrors Left: next item in the group, then item 0 of the next non-empty
                // group, then a wrap to (0, 0) when right circular is enabled.
                case "Right":
                    var currentGroupLastindex = GetGroup(fromGroupIndex).LastItemIndex;
                    var lastGroupIndex = groupList.Count - 1;
                    if (fromItemIndex < currentGroupLastindex)
                    {
                        groupIndex = fromGroupIndex;
                        itemIndex = fromItemIndex + 1;
                    }
                    else if (fromGroupIndex < lastGroupIndex && GetItemCount(fromGroupIndex + 1) > 0)
                    {
                        groupIndex = fromGroupIndex + 1;
                        itemIndex = 0;
                    }
                    else if (StateRightCircularEnable)
                    {
                        groupIndex = 0;
                        itemIndex = 0;
                    }
                    break;
                case "Up":
                    // The fourth argument is 1 for Up and -1 for Down, so the listener can tell
                    // which way focus left the list.
                    SendListEvent(ListEventType.ListFocusOut, curFocusGroupIndex, curFocusItemIndex, 1, 0);
                    return;
                case "Down":
                    SendListEvent(ListEventType.ListFocusOut, curFocusGroupIndex, curFocusItemIndex, -1, 0);
                    return;
                default:
                    break;
            }

            // Two cases count as hitting an edge: no candidate was found, so the indices are
            // unchanged, or Left lands on (0, 0) while a header is enabled. The header item is not
            // a normal focus target from the left.
            if (itemIndex == fromItemIndex && groupIndex == fromGroupIndex ||
                keyName == "Left" && HeaderEnableState == true && groupIndex == 0 && itemIndex == 0)
            {
                //p0 is peculiar case. p0 is fixed group having one item on the left of p1.
                if (!StateBounceBackEnable)
                {
                    return;
                }

                // A left bounce is used whenever Left ends at (0, 0). Every other edge case
                // bounces to the right.
                if (groupIndex == 0 && itemIndex == 0 && keyName == "Left")
                { //Header case
                    PlayBounceBackAni(true);
                }
                else
                {
                    PlayBounceBackAni(false);
                }

                return;
            }

            // A disabled target is stepped over by continuing from it in the same direction. For
            // example, with items 0, 1 and 2 where item 1 is disabled, Right from 0 reaches 1,
            // recurses from 1 and lands on 2. HasEnabledItem stops the recursion from running when
            // no item can take focus.
            if (!itemBridge.IsItemEnabled(groupIndex, itemIndex))
            {
                if (HasEnabledItem())
                {
                    MoveFocus(keyName, groupIndex, itemIndex);
                }
                return;
            }

            // While reordering (Moving state), focus may only travel within the group it started
            // in.
            if (CurrentState == States.Moving && fromGroupIndex != groupIndex)
            {
                TNLog.I($"[Name : " + Name + "] Don't support move item in different group.");
                return;
            }

            // SetFocus receives the previously tagged focus as its origin, not fromGroupIndex.
            // After a recursive skip these differ, because the origin is still the item focus
            // actually came from.
            int prevTagFocusGroupIndex = tagFocusGroupIndex;
            int prevTagFocusItemIndex = tagFocusItemIndex;

            tagFocusGroupIndex = groupIndex;
            tagFocusItemIndex = itemIndex;

            SetFocus(prevTagFocusGroupIndex, prevTagFocusItemIndex, groupIndex, itemIndex);

        }

        /// <summary>
        /// Scans every item of every group and returns at the first enabled one. It returns false
        /// for an empty list.
        /// </summary>
        private bool HasEnabledItem()
        {
            foreach (var group in groupList)
            {
                foreach (var item in group.ItemList)
                {
                    if (itemBridge.IsItemEnabled(item.groupIndex, item.index))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Starts a scroll animation when the target is outside the visible range, then always
        /// calls HandleFocusChange, whether or not scrolling happened.
        /// </summary>
        private void SetFocus(int fromGroupIndex, int fromItemIndex, int toGroupIndex, int toItemIndex)
        {
            TNLog.I($"[Name : {Name}] Set focus groupIndex : {toGroupIndex} itemIndex : {toItemIndex}");

            bool bFocusLeft = IsFocusToLeft(fromGroupIndex, fromItemIndex, toGroupIndex, toItemIndex);

            {
                Position destGroupPos = null;
                // destGroupPos is always assigned by IsNeedScroll, even when it returns false, so
                // it is non-null inside this branch.
                if (IsNeedScroll(bFocusLeft, toGroupIndex, toItemIndex, out destGroupPos))
                {
                    bool rePlayNextScrollAni = false;
                    // A scroll still in progress is cancelled and restarted toward the new
                    // destination instead of being queued.
                    if (scrollAni.State == AnimationPlayer.States.Playing)
                    {
                        scrollAni.Stop(AnimationPlayer.EndActions.Cancel);
                        rePlayNextScrollAni = true;
                    }

                    scrollAni.Clear();
                    // Items around the destination are loaded before the animation starts, so they
                    // exist when they slide into view.
                    UpdateLoadedItems(destGroupPos, false);
                    // Repeated presses, or an interrupted scroll, use a short fixed linear
                    // animation of 105 so fast key repeat keeps up. A single fresh press uses the
                    // configured duration with the basic curve.
                    if ((pressCount > 1) || (rePlayNextScrollAni == true))
                    {
                        scrollAni.Duration = 105;
                        scrollAni.DefaultAnimationCurve = AnimationCurve.Linear;
                    }
                    else
                    {
                        scrollAni.Duration = scrollAniDuration;
                        scrollAni.DefaultAnimationCurve = AnimationCurve.Basic;
                    }
                    scrollAni.AnimateTo(itemGroup, "PositionX", GetViewPositionX(itemGroup, destGroupPos.X));
                    scrollAni.Play();
                }
            }
            HandleFocusChange(fromGroupIndex, fromItemIndex, toGroupIndex, toItemIndex);
        }

        /// <summary>
        /// Decides whether the item container must scroll to show the given item, and outputs the
        /// container's destination. The position starts as the current container position and is
        /// shifted by the computed distance. Scroll state is reported only when bNotifyScroll is
        /// set and scrolling is needed.
        /// </summary>
        private bool IsNeedScroll(bool bLeft, int groupIndex, int itemIndex, out Position destGroupPos, bool bNotifyScroll = true)
        {
            TNLog.I($"[Name : {Name}] bLeft : {bLeft} , groupIndex : {groupIndex} itemIndex : {itemIndex}");

            destGroupPos = new Position(itemGroupRect.X, itemGroupRect.Y, 0);

            // For an invalid index the caller receives the current container position and false.
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                return false;
            }

            // Items in the fixed area (group 0) never scroll the list to reveal themselves.
            // Focusing them only snaps the container back to 0 if it is currently offset.
            if (hasFixArea && groupIndex == 0)
            {
                if (Math.Abs(itemGroupRect.X) > EPSINON)
                {
                    destGroupPos.X = 0;
                    return true;
                }
                return false;
            }

            bool bNeedScroll = false;
            float scrollRange_distanceToItem = 0.0f;

            Group group = GetGroup(groupIndex);
            Item item = GetItem(groupIndex, itemIndex);

            // The item's right edge is widened by its move offset and, in Normal state, by its
            // enlarged width, so growth on focus is included when testing visibility.
            float positionMoveOffset = GetPositionMoveOffset(groupIndex, itemIndex);
            if (CurrentState == States.Normal)
            {
                positionMoveOffset += (float)GetEnlargeSize(groupIndex, itemIndex)?.Width;
            }

            var itemRight = 0.0f;
            var itemLeft = 0.0f;
            if (item != null)
            {

                // Converts the item's group-relative X into view coordinates by adding the
                // container's current X offset.
                itemLeft = item.rect.X + itemGroupRect.X;
                itemRight = itemLeft + item.rect.W + positionMoveOffset;

            }

            if (bLeft)
            {
                // The item starts left of the scroll range and the container is not at its start,
                // so scrolling right can reveal it.
                if (itemLeft < scrollRange.X && itemGroupRect.X < 0)
                {
                    // focus moves left which contained in scroll area and itemgroup isn't on first position
                    var preItem = GetPrevItem(groupIndex, itemIndex);
                    bNeedScroll = true;
                    if (preItem != null)
                    {
                        var halfPreItemWidth = preItem.rect.W / 2;
                        var itemPos = preItem.rect.X + preItem.rect.W + itemGroupRect.X;
                        // Shifts the container so the previous item's right edge lands at half
                        // that item's width, leaving half of it visible at the left. Example: a
                        // previous item of width 200 whose right edge is at -50 gives 100 - (-50)
                        // = 150.
                        scrollRange_distanceToItem = halfPreItemWidth - itemPos;
                    }
                    else
                    {
                        // With no previous item, the item is aligned to the list's start. Without
                        // a fixed area that is listLeftPadding. With one it is groupSpace / 2 when
                        // a group divider sits right of group 0, otherwise 0.
                        scrollRange_distanceToItem = hasFixArea ? (IsGroupDividerRight(0) ? (groupSpace / 2) - itemLeft : -itemLeft) : listLeftPadding - itemLeft;
                    }
                }
                else if (itemRight > (scrollRange.X + scrollRange.W) && (itemRight - itemGroupRect.X) > scrollArea.SizeWidth)
                {
                    // focus move contained in scroll area and scrollrange right edge is out of scroll area
                    var nextItem = GetNextItem(groupIndex, itemIndex);
                    bNeedScroll = true;
                    if (nextItem != null)
                    {
                        var itemPos = nextItem.rect.X + nextItem.rect.W / 2 + itemGroupRect.X + positionMoveOffset;
                        // Places the next item's centre on the right edge of the scroll area, so
                        // half of it is visible. Example: width 1920 and a next-item centre at
                        // 2000 gives -80, shifting the container left by 80.
                        scrollRange_distanceToItem = scrollArea.SizeWidth - itemPos;
                    }
                    else
                    {
                        var listRight = scrollArea.SizeWidth - listRightPadding;
                        // With no next item, the item's right edge is aligned to the viewport
                        // width minus listRightPadding.
                        scrollRange_distanceToItem = listRight - itemRight;
                    }
                }
            }
            else
            {
                // Same two tests as the left branch, in reverse order. When moving right, the
                // right edge is checked first, so an item overflowing both sides scrolls to show
                // its right side.
                if (itemRight > (scrollRange.X + scrollRange.W) && (itemRight - itemGroupRect.X) > scrollArea.SizeWidth)
                {
                    // focus moves right which contained in scroll area and scrollrange right edge is out of scroll area
                    var nextItem = GetNextItem(groupIndex, itemIndex);
                    bNeedScroll = true;
                    if (nextItem != null)
                    {
                        var itemPos = nextItem.rect.X + nextItem.rect.W / 2 + itemGroupRect.X + positionMoveOffset;
                        scrollRange_distanceToItem = scrollArea.SizeWidth - itemPos;
                    }
                    else
                    {
                        var listRight = scrollArea.SizeWidth - listRightPadding;
                        scrollRange_distanceToItem = listRight - itemRight;
                    }
                }
                else if (itemLeft < scrollRange.X && itemGroupRect.X < 0)
                {
                    //focus moves right which contained in scroll area and itemgroup isn't on first position
                    var preItem = GetPrevItem(groupIndex, itemIndex);
                    bNeedScroll = true;
                    if (preItem != null)
                    {
                        var halfPreItemWidth = preItem.rect.W / 2;
                        var itemPos = preItem.rect.X + preItem.rect.W + itemGroupRect.X;
                        scrollRange_distanceToItem = halfPreItemWidth - itemPos;
                    }
                    else
                    {
                        scrollRange_distanceToItem = hasFixArea ? (IsGroupDividerRight(0) ? (groupSpace / 2) - itemLeft : -itemLeft) : listLeftPadding - itemLeft;
                    }
                }
            }

            if (bNeedScroll)
            {
                destGroupPos.X += scrollRange_distanceToItem;
            }

            // Exceptive case 2)
            if ((hasFixArea && groupIndex == 0) || (HeaderEnableState && groupIndex == 1 && itemIndex == 0) & bLeft)
            {
                if (Math.Abs(itemGroupRect.X) > EPSINON)
                {
                    bNeedScroll = true;
                    destGroupPos.X = 0;
                }
            }

            TNLog.I($"bNotifyScroll {bNotifyScroll} bNeedScroll {bNeedScroll}");
            // Both flags are plain bools here, so & gives the same result as &&.
            if ( bNotifyScroll & bNeedScroll )
            {
                NotifyScrollState(destGroupPos.X);
            }

            TNLog.I($"[Name : {Name}] bNeedScroll : {bNeedScroll} , destGroupPos.X : {destGroupPos.X}");

            return bNeedScroll;
        }

        /// <summary>
        /// Plays a staggered bounce of the loaded views toward the edge the focus could not pass.
        /// Each element starts bounceAniDelay after the previous one and runs for
        /// bounceAniDuration. It first reports the edge to listeners and stops earlier bounce and
        /// item animations.
        /// </summary>
        private void PlayBounceBackAni(bool bLeft)
        {
            TNLog.I($"[Name : " + Name + "] bounce back");

            // Several conditions skip the bounce entirely: bounce is disabled or already running,
            // the list is reordering, animation is off, or a scroll is running.
            if (!isBounceAniEnable || isBouncePlaying)
            {
                return;
            }

            if (CurrentState == States.Moving || !isAnimationEnable)
            {
                return;
            }

            if (scrollAni.State == AnimationPlayer.States.Playing)
            {
                return;
            }

            isBouncePlaying = true;

            // The direction argument of the focus-out event is 2 for a left edge and 3 for a right
            // edge.
            var direction = bLeft ? 2 : 3;
            SendListEvent(ListEventType.ListFocusOut, curFocusGroupIndex, curFocusItemIndex, direction);

            StopBounceAni();

            StopAnimation(257, Tizen.NUI.Animation.EndActions.StopFinal);

            var bounceTargetLoadedItemSet = loadedItemSet.Count;
            if (bounceTargetLoadedItemSet < 1)
            {
                return;
            }

            // The total duration covers the last staggered element. Example: 5 loaded items,
            // duration 300 and delay 30 give 300 + 4 × 30 = 420.
            bounceAni.Duration = bounceAniDuration + (bounceTargetLoadedItemSet - 1) * bounceAniDelay;

            // bounceCount counts only loaded items and both loops stop once it reaches the loaded
            // count. It also sets each element's start offset.
            var bounceCount = 0;
            if (bLeft)
            {
                var posMoveOffset = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
                // The left bounce walks groups and items from first to last, pushing them right by
                // BounceBackOffset plus the focused item's move offset. The header group is
                // skipped.
                foreach (var group in groupList)
                {
                    if (bounceCount >= bounceTargetLoadedItemSet)
                    {
                        break;
                    }

                    if (HeaderEnableState && group.index == 0)
                    {
                        continue;
                    }

                    if (group.Title != null &&
                        itemBridge.IsGroupTitleNeedBounce(group.index))
                    {
                        // The title of group 0 ignores the move offset. In RTL layouts the title's
                        // destination X is negated.
                        float pos = (group.index == 0) ? 0f : posMoveOffset;
                        float destPos = IsRTL ? -(group.rect.X + pos + BounceBackOffset) : group.rect.X + pos + BounceBackOffset;
                        bounceAni.AnimateTo(group.Title, "PositionX", destPos, bounceAniDelay * bounceCount, bounceAniDelay * bounceCount + bounceAniDuration);
                    }

                    foreach (var item in group.ItemList)
                    {
                        if (!loadedItemSet.Contains(item))
                        {
                            continue;
                        }

                        if (item.itemView != null)
                        {
                            float destPos = 0f;
                            if (hasFixArea)
                            {
                                // Item 0 of group 0 bounces without the move offset when there is
                                // a fixed area, and with half of it otherwise. Every other item
                                // uses the full offset.
                                destPos = (group.index == 0 && item.index == 0) ? GetElementPositionX(item.itemView, item.rect.X + BounceBackOffset) : GetElementPositionX(item.itemView, item.rect.X + posMoveOffset + BounceBackOffset);
                            }
                            else
                            {
                                destPos = (group.index == 0 && item.index == 0) ? GetElementPositionX(item.itemView, item.rect.X + (posMoveOffset / 2f) + BounceBackOffset) : GetElementPositionX(item.itemView, item.rect.X + posMoveOffset + BounceBackOffset);
                            }
                            bounceAni.AnimateTo(item.itemView, "PositionX", destPos, bounceAniDelay * bounceCount, bounceAniDelay * bounceCount + bounceAniDuration);
                        }

                        if (item.divider != null &&
                            itemBridge.IsItemDividerNeedBounce(item.groupIndex, item.index))
                        {
                            var destPos = GetElementPositionX(item.divider, item.rect.X + (item.rect.W) + posMoveOffset + BounceBackOffset);
                            bounceAni.AnimateTo(item.divider, "PositionX", destPos, bounceAniDelay * bounceCount, bounceAniDelay * bounceCount + bounceAniDuration);
                        }
                        bounceCount++;

                        if (bounceCount >= bounceTargetLoadedItemSet)
                        {
                            break;
                        }
                    }

                    if (group.divider != null &&
                        itemBridge.IsGroupDividerNeedBounce(group.index))
                    {
                        // A group divider reuses the start time of the last item counted before
                        // it, clamped to 0 when none was counted, so it moves with that item.
                        var deltaDuration = bounceCount - 1;
                        if (deltaDuration < 0)
                        {
                            deltaDuration = 0;
                        }

                        var destPos = GetElementPositionX(group.divider, group.rect.X + group.rect.W + posMoveOffset + BounceBackOffset);
                        bounceAni.AnimateTo(group.divider, "PositionX", destPos, bounceAniDelay * deltaDuration, bounceAniDelay * deltaDuration + bounceAniDuration);
                    }
                }
            }
            else
            {
                // The right bounce walks groups and items from last to first and pulls them left
                // by BounceBackOffset. Elements nearest the right edge start first, and dividers
                // are handled before their group's items.
                var positionMoveOffset = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
                var reversegroupCount = GetGroupCount();
                for (int gi = reversegroupCount - 1; gi >= 0; gi--)
                {
                    if (bounceCount >= bounceTargetLoadedItemSet)
                    {
                        break;
                    }

                    var group = GetGroup(gi);
                    if (group == null)
                    {
                        continue;
                    }

                    if (group.divider != null &&
                        itemBridge.IsGroupDividerNeedBounce(group.index))
                    {
                        var destPos = GetElementPositionX(group.divider, group.rect.X + group.rect.W - BounceBackOffset);
                        bounceAni.AnimateTo(group.divider, "PositionX", destPos, bounceAniDelay * bounceCount, bounceAniDelay * bounceCount + bounceAniDuration);
                    }

                    var reverseitemCount = group.ItemCount;
                    for (int ii = reverseitemCount - 1; ii >= 0; ii--)
                    {
                        var item = group.GetItem(ii);
                        if (!loadedItemSet.Contains(item))
                        {
                            continue;
                        }

                        if (item.itemView != null)
                        {
                            // Only the currently focused item keeps half of its move offset while
                            // bouncing.
                            var destPos = (curFocusGroupIndex == gi && curFocusItemIndex == ii) ? GetElementPositionX(item.itemView, item.rect.X + (positionMoveOffset / 2f) - BounceBackOffset) : GetElementPositionX(item.itemView, item.rect.X - BounceBackOffset);
                            bounceAni.AnimateTo(item.itemView, "PositionX", destPos, bounceAniDelay * bounceCount, bounceAniDelay * bounceCount + bounceAniDuration);
                        }

                        if (item.divider != null &&
                            itemBridge.IsItemDividerNeedBounce(item.groupIndex, item.index))
                        {
                            var destPos = GetElementPositionX(item.divider, item.rect.X + (item.rect.W) - BounceBackOffset);
                            bounceAni.AnimateTo(item.divider, "PositionX", destPos, bounceAniDelay * bounceCount, bounceAniDelay * bounceCount + bounceAniDuration);
                        }
                        bounceCount++;

                        if (bounceCount >= bounceTargetLoadedItemSet)
                        {
                            break;
                        }

                    }
                    if (group.Title != null &&
                        itemBridge.IsGroupTitleNeedBounce(group.index))
                    {
                        // The title follows its group's items, starting with the last item
                        // counted, clamped at 0.
                        var deltaDuration = bounceCount - 1;
                        if (deltaDuration < 0)
                        {
                            deltaDuration = 0;
                        }

                        float destPos = IsRTL ? -(group.rect.X - BounceBackOffset) : group.rect.X - BounceBackOffset;
                        bounceAni.AnimateTo(group.Title, "PositionX", destPos, bounceAniDelay * deltaDuration, bounceAniDelay * deltaDuration + bounceAniDuration);
                    }
                }
            }
            bounceAni.Play();
            // The reminder timer is stopped whenever a bounce actually plays.
            StopRemindTimer();
        }

        /// <summary>
        /// Discards a running bounce animation; if the bounce animation is null or idle, nothing
        /// happens.
        /// </summary>
        private void StopBounceAni()
        {
            if(bounceAni != null)
            {
				if (bounceAni.State == AnimationPlayer.States.Playing)
				{
					bounceAni.Stop(AnimationPlayer.EndActions.Discard);
				}
			}
        }

        /// <summary>
        /// Creates the two reminder timers lazily and only when both animation and breath animation
        /// are enabled. Each timer is created at most once, so its handler is never subscribed
        /// twice. The first timer uses RemindLeadTime; milliSec applies only to the looping timer.
        /// </summary>
        private void InitRemindTimer(uint milliSec)
        {
            TNLog.I($"[Name : {Name}]isAnimationEnable : {isAnimationEnable}  isBreathAniEnable : {isBreathAniEnable}");
            if (remindTimer == null && isAnimationEnable && isBreathAniEnable) // NUI
            {
                remindTimer = new Timer(RemindLeadTime);
                remindTimer.Tick += OnReminderTimer;
            }
            if (loopRemindTimer == null && isAnimationEnable && isBreathAniEnable) // NUI
            {
                loopRemindTimer = new Timer(milliSec);
                loopRemindTimer.Tick += OnLoopReminderTimer;// NUI
            }
        }

        /// <summary>
        /// Builds groups 0 to count - 1 in order. This order is required because AddGroup positions
        /// each group after the previous group's end.
        /// </summary>
        private void RequestLayout()
        {
            for (int groupIndex = 0; groupIndex < itemBridge.GetGroupCount(); groupIndex++)
            {
                AddItemListGroup(groupIndex);
            }
        }

        /// <summary>
        /// Adds one group, fills it with items at their normal sizes from itemBridge, adds a
        /// divider, then attaches the group's title.
        /// </summary>
        private void AddItemListGroup(int groupIndex)
        {
            TNLog.I($"[Name : {Name}] groupIndex = {groupIndex}");

            if (itemBridge == null)
            {
                TNLog.E($"[Name : " + Name + "] itemBridge is null.");
                return;
            }

            int itemCount = itemBridge.GetItemCount(groupIndex);

            AddGroup(groupIndex);

            for (int index = 0; index < itemCount; ++index)
            {
                var normalSize = itemBridge.GetNormalSize(groupIndex, index);

                AddItemToLast(normalSize.Width, normalSize.Height, groupIndex);
            }

            // GetGroupCount counts groups already built. When this group is the newest one, the
            // divider goes on the previous group. Built in order 0, 1, 2, group 0 gets no divider,
            // adding 1 puts one on group 0, and adding 2 puts one on group 1, so the last group
            // never gets one. When a group is inserted before others, it gets its own divider.
            var groupCount = GetGroupCount();
            if (groupIndex == groupCount - 1)
            {
                if (groupIndex != 0)
                {
                    var group = GetGroup(groupIndex - 1);
                    AddGroupDivider(group);
                }
            }
            else
            {
                var group = GetGroup(groupIndex);
                AddGroupDivider(group);
            }
            AttachGroupTitle(groupIndex, itemBridge.GetGroupTitleView(groupIndex));
        }

        /// <summary>
        /// Creates an empty group with zero width and the view's full height at its starting X, and
        /// inserts it at groupIndex. Its width grows as items are added.
        /// </summary>
        private void AddGroup(int groupIndex)
        {
            TNLog.I($"[Name : {Name}] AddGroup groupCount = {groupIndex}");

            Group group = new Group() { index = groupIndex };

            float xpos = 0f; 
            
            // Group 0 starts at listLeftPadding. With a fixed area, group 1 starts independently
            // of group 0, at groupSpace / 2 or 0. Every other group starts groupSpace after the
            // previous group's EndPos, so that group must already exist.
            if (groupIndex == 0)
            {
                xpos = listLeftPadding;
            }
            else if(hasFixArea && groupIndex ==1)
            {
                xpos = IsGroupDividerRight(0) ? (groupSpace / 2) : 0;
            }
            else 
            {
                xpos = groupSpace + groupList.ElementAt(groupIndex - 1).EndPos;
            }

            group.rect.X = xpos;
            group.rect.Y = 0;
            group.rect.W = 0;
            group.rect.H = this.SizeHeight;

            groupList.Insert(groupIndex, group);
        }


        /// <summary>
        /// Appends an item after the group's last item, records its group and index, grows the
        /// group, and attaches handlers for its focus scale and position animations.
        /// </summary>
        private void AddItemToLast(float itemWidth, float itemHeight, int groupIndex = 0, bool isInitialAdd = true)
        {
            if (!IsGroupIndexValid(groupIndex))
            {
                return;
            }

            Group group = GetGroup(groupIndex);
            int currentCount = group.ItemCount;

            Item newItem = new Item();

            // Items in the fixed area use fixAreaItemSpace. All other items use itemSpace.
            int spacing = (hasFixArea && groupIndex == 0) ? fixAreaItemSpace : itemSpace;
            // oldWidth is the width this item adds to the group: its own width, plus spacing when
            // it is not the first. Example: width 300 and spacing 20 in a non-empty group give
            // 320.
            float oldWidth = currentCount == 0 ? itemWidth : itemWidth + spacing;

            if (group.ItemCount > 0)
            {
                var prevItem = group.LastItem;
                if (prevItem == null)
                {
                    TNLog.I($"[Name : " + Name + "] Last item is null. Can not add item.");
                    return;
                }

                newItem.rect.X = prevItem.rect.X + prevItem.rect.W + spacing;
            }
            else
            {
                // The first item of a group starts exactly at the group's X.
                newItem.rect.X = group.rect.X;
            }

            newItem.rect.Y = itemTopPad;
            newItem.rect.H = itemHeight;
            newItem.rect.W = itemWidth;
            newItem.groupIndex = groupIndex;
            // The new index equals the count before adding, which keeps item indices contiguous
            // from 0.
            newItem.index = currentCount;

            group.AddItem(newItem);

            AdjustGroupLayout(group, oldWidth);

            // The handlers capture newItem, so they report this item's current indices when the
            // animation ends. Scale-up finishes a pending jump to this item by clearing it and
            // then either entering move state or resetting the reminder timer. It always sends
            // ItemFocusInEnd.
            newItem.scaleUpHandler = (source, e) =>
            {
                TNLog.I($"[Name : " + Name + "] " + "newItemIndex : " + newItem.index.ToString() + " jumpToItem : " + jumpToItem?.ToString());

                if (newItem == jumpToItem)
                {
                    jumpToItem = null;
                    if (StateMoveEnable)
                    {
                        OnMoveStateChange();
                    }
                    else
                    {
                        ResetRemindTimer();
                    }
                }
                SendListEvent(ListEventType.ItemFocusInEnd, newItem.groupIndex, newItem.index);
            };

            // After focus leaves an item during a jump, the container is hidden, items are
            // reloaded at the container's recorded position, and the container is snapped there if
            // it drifted. It then fades back in: over jumpFocusAniDuration if it moved, otherwise
            // with a duration of 1.
            newItem.scaleDnHandler = (source, e) =>
            {
                TNLog.I($"[Name : " + Name + "] " + "newItemIndex : " + newItem.index.ToString() + " jumpToItem : " + jumpToItem?.ToString());

                if (jumpToItem != null)
                {
                    itemGroup.Opacity = 0f;
                    UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0), false);
                    if (Math.Abs(itemGroup.PositionX - itemGroupRect.X) > EPSINON)
                    {
                        itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                        jumpFocusAni.Duration = jumpFocusAniDuration;
                    }
                    else
                    {
                        jumpFocusAni.Duration = 1;
                    }
                    jumpFocusAni.AnimateTo(itemGroup, "Opacity", 1f);
                    jumpFocusAni.Play();
                }
                SendListEvent(ListEventType.ItemFocusOutEnd, newItem.groupIndex, newItem.index);
            };

            // Resets this item's position animation to the basic duration and curve.
            newItem.itemPosXHandler = (source, e) =>
            {
                if (newItem.itemPosXAni != null)
                {
                    newItem.itemPosXAni.Duration = BASIC_DURATION;
                    newItem.itemPosXAni.DefaultAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);
                }
            };
        }

        /// <summary>
        /// Moves the rects of all groups after groupIndex, and of their items, by offset. The views
        /// themselves are not touched here. Offsets below EPSINON are ignored.
        /// </summary>
        private void ShiftRightGroups(int groupIndex, float offset)
        {
            if (Math.Abs(offset) < EPSINON)
            {
                return;
            }

            // Changes in the fixed area do not shift later groups, matching AddGroup, which
            // positions group 1 without reference to group 0.
            if (hasFixArea && groupIndex == 0)
            {
                return;
            }

            for (int index = groupIndex + 1; index < groupList.Count; index++)
            {
                Group group = GetGroup(index);
                group.rect.X += offset;

                foreach (var item in group.ItemList)
                {
                    item.rect.X += offset;
                }
            }
        }

        #endregion Private Methods.

    }
}
