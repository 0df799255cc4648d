/*
 * Partial LinearView code that cancels item move mode, exposes loaded item views and group
 * dividers, dispatches appear and disappear motions by AppearAnimation type, handles
 * remote-control keys, reports the on-screen range, tears down its resources and reacts to focus
 * gain. These methods share the focus indices (curFocusGroupIndex/curFocusItemIndex and the tag
 * pair), the itemGroupRect scroll offset mirrored into itemGroup.PositionX, and a set of animation
 * players that are filled with AnimateTo targets before Play. CancelMoveMode and OnFocusGained
 * both rebuild item layout first, then decide on a scroll through IsNeedScroll, then shift
 * neighbouring items around the focused one. Dispose unhooks every handler before disposing the
 * object it was attached to.
 */
using Tizen.NUI;
using Tizen.NUI.Accessibility;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.UIComponents;

using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Tizen.TV.NUI
{
    public partial class LinearView : Control
    {
        /// <inheritdoc/>
        /// <extends cref="Control"/>
        /// <summary>Use this method to manually cancel move item mode when a item is moving.</summary>

        public void CancelMoveMode()
        {
            // Only acts while move mode is on; otherwise it logs and returns, so a repeated call
            // changes nothing.
            if (!isMoveEnabled)
            {
                TNLog.I($"[Name : {this.Name}" + $" Don't need cancel move mode When item is not moving.");
                return;
            }

            // Leaving move mode first removes the moving indicator and stops the floating
            // animation before the item slots are reshuffled.
            isMoveEnabled = false;
            RemoveMovingIndicator();
            StopFloatingAni();

            // Only the Moving state is dropped back to Focused; any other state is left as it is.
            if (CurrentState == LinearView.States.Moving)
            {
                CurrentState = LinearView.States.Focused;
            }

            // Direction is computed between the moved item's current slot and originalItemIndex in
            // the same group, and chooses which of the two reorder branches below runs.
            bool bIsFocusToLeft = IsFocusToLeft(curFocusGroupIndex, curFocusItemIndex, curFocusGroupIndex, originalItemIndex);
            LinearView.Group group = GetGroup(curFocusGroupIndex);
            ResetRightItemDuration(0, 0);

            Position scrollPosition;
            if (bIsFocusToLeft)
            {
                // move current focus item to position last than original item
                Item item = GetItem(curFocusGroupIndex, curFocusItemIndex);
                // The moved item's view and width are taken out of its current slot so that slot
                // can be overwritten by a neighbour; if the item is null the view stays null and
                // the width 0.
                View itemView = null;
                float itemWidth = 0.0f;

                if (item != null)
                {
                    itemView = item.itemView;
                    itemWidth = item.rect.W;
                    item.itemView = null;
                    item.IsScaled = false;
                }

                // Runs only when curFocusItemIndex is above originalItemIndex and walks down to
                // originalItemIndex + 1. Example: current 5, original 2 gives i = 5, 4, 3; slot 5
                // takes slot 4's view, slot 4 takes slot 3's, slot 3 takes slot 2's, and slot 2
                // then receives the moved view below.
                for (int i = curFocusItemIndex; i > originalItemIndex; i--)
                {
                    Item curItem = group.GetItem(i);
                    Item prevItem = group.GetItem(i - 1);
                    curItem.itemView = prevItem.itemView;
                    // X shifts left by the incoming width minus the moved item's width. Example:
                    // incoming 300, moved 200 moves X left by 100; equal widths leave X unchanged,
                    // so only the views move between slots.
                    curItem.rect.X -= (prevItem.rect.W - itemWidth);
                    curItem.rect.W = prevItem.rect.W;

                    // Keeps the accessibility index of the view in step with the slot index it now
                    // occupies.
                    Control prevItemView = curItem.itemView as Control;
                    if (prevItemView != null)
                    {
                        prevItemView.VoiceIndex.IndexOfYAxis = curItem.index;
                    }

                    // When the incoming slot had no loaded view, this slot now has none either, so
                    // it is dropped from loadedItemSet.
                    if (!prevItem.itemView)
                    {
                        loadedItemSet.Remove(curItem);
                    }
                    // Swapping the bridge data at each step keeps data order matching view order,
                    // so the moved data ends up at originalItemIndex as well.
                    itemBridge.SwapGroupData(curFocusGroupIndex, i, i - 1);
                }

                // update Original item
                Item originalItem = group.GetItem(originalItemIndex);
                // The original slot receives the moved view and width and is marked scaled, since
                // it holds the focused item again.
                originalItem.itemView = itemView;
                originalItem.IsScaled = true;
                originalItem.rect.W = itemWidth;

                Control originalItemView = originalItem.itemView as Control;
                if (originalItemView != null)
                {
                    originalItemView.VoiceIndex.IndexOfYAxis = originalItem.index;
                }

                // Only when a shift happened does slot originalItemIndex + 1 hold a repositioned
                // neighbour; the item is placed so its right edge sits itemSpace before it.
                // Example: neighbour X 500, width 200, itemSpace 20 gives X 280.
                if (originalItemIndex != curFocusItemIndex)
                {
                    Item originaFocusItem = group.GetItem(originalItemIndex + 1);
                    originalItem.rect.X = (originaFocusItem.rect.X - itemWidth - itemSpace);
                }

                // Focus goes back to the original index and the tag index is kept equal to it.
                SetCurFocusIndex(curFocusGroupIndex, originalItemIndex);
                tagFocusItemIndex = originalItemIndex;
            }
            else
            {
                // move current focus item to position bigger than original item
                Item item = GetItem(curFocusGroupIndex, curFocusItemIndex);
                // Same extraction as the other branch: the moved view and width are lifted out,
                // with null view and width 0 when there is no item.
                View itemView = null;
                float itemWidth = 0.0f;
                if (item != null)
                {
                    itemView = item.itemView;
                    itemWidth = item.rect.W;
                    item.itemView = null;
                    item.IsScaled = false;
                }

                // Runs only when curFocusItemIndex is below originalItemIndex; each slot takes the
                // view and width of the slot to its right, and the moved item ends at
                // originalItemIndex.
                for (int i = curFocusItemIndex; i < originalItemIndex; i++)
                {
                    Item curItem = group.GetItem(i);
                    Item nextItem = group.GetItem(i + 1);
                    curItem.itemView = nextItem.itemView;
                    curItem.rect.W = nextItem.rect.W;
                    // Position is derived from the right neighbour's current X minus the moved
                    // item's width and itemSpace. Example: neighbour X 600, moved width 200,
                    // itemSpace 20 gives 380.
                    curItem.rect.X = (nextItem.rect.X - itemWidth - itemSpace);

                    Control prevItemView = curItem.itemView as Control;
                    if (prevItemView != null)
                    {
                        prevItemView.VoiceIndex.IndexOfYAxis = curItem.index;
                    }

                    // A slot whose incoming view is missing is removed from loadedItemSet, as in
                    // the other branch.
                    if (!nextItem.itemView)
                    {
                        loadedItemSet.Remove(curItem);
                    }
                    // Bridge data is swapped forward one step at a time, matching the view shift.
                    itemBridge.SwapGroupData(curFocusGroupIndex, i, i + 1);
                }

                // update Original item
                Item originalItem = group.GetItem(originalItemIndex);
                originalItem.itemView = itemView;
                originalItem.IsScaled = true;
                originalItem.rect.W = itemWidth;

                Control originalItemView = originalItem.itemView as Control;
                if (originalItemView != null)
                {
                    originalItemView.VoiceIndex.IndexOfYAxis = originalItem.index;
                }

                // The index > 0 check guards the read of slot originalItemIndex - 1; the item is
                // placed itemSpace after that slot's right edge. Example: previous X 380, width
                // 250, itemSpace 20 gives 650.
                if (originalItemIndex > 0 && originalItemIndex != curFocusItemIndex)
                {
                    Item originaFocusItem = group.GetItem(originalItemIndex - 1);
                    originalItem.rect.X = (originaFocusItem.rect.X + originaFocusItem.rect.W + itemSpace);
                }

                // Focus and tag index return to the original slot.
                SetCurFocusIndex(curFocusGroupIndex, originalItemIndex);
                tagFocusItemIndex = originalItemIndex;

                // move items left to current focus item
                for (int i = 0; i < curFocusItemIndex; i++)
                {
                    // The bound is read after SetCurFocusIndex, so it uses whatever index that
                    // call leaves in curFocusItemIndex; each of those items is reset with offset
                    // 0.
                    group.ItemList[i].ResetItemPosition(0, isAnimationEnable, IsRTL);
                }
            }

            // Checks whether the restored focus index needs a scroll; when it does, items for the
            // target position are loaded first so views exist before the group slides there.
            if (IsNeedScroll(bIsFocusToLeft, curFocusGroupIndex, originalItemIndex, out scrollPosition, true))
            {
                UpdateLoadedItems(scrollPosition);

                if (cancelMovingAni != null)
                {
                    // The group's PositionX is queued on cancelMovingAni toward the scroll target;
                    // nothing moves until Play below.
                    cancelMovingAni.AnimateTo(itemGroup, "PositionX", GetViewPositionX(itemGroup, scrollPosition.X));
                }
            }
            else
            {
                if (cancelMovingAni != null)
                {
                    // Without a scroll the group is animated back to the stored itemGroupRect.X.
                    cancelMovingAni.AnimateTo(itemGroup, "PositionX", GetViewPositionX(itemGroup, itemGroupRect.X));
                }
            }

            // Items right of the restored focus are shifted by that item's focus offset so the
            // focused item has room at its original position.
            MoveRightItems(curFocusGroupIndex, originalItemIndex, GetPositionMoveOffset(curFocusGroupIndex, originalItemIndex), isAnimationEnable);
            if (cancelMovingAni != null)
            {
                // Plays all targets queued above together; when cancelMovingAni is null no
                // animation plays.
                cancelMovingAni.Play();
            }
        }

        /// <inheritdoc/>
        /// <extends cref="Control"/>
        /// <summary>Use this method to get a item's view.</summary>
        public object GetLoadedItemView(int groupIndex, int itemIndex)
        {
            // Invalid indices throw ArgumentException; a valid index whose item is missing or not
            // loaded returns null.
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                throw new global::System.ArgumentException("Group index or item index is invalid");
            }

            Item item = GetItem(groupIndex, itemIndex);
            // The view is returned as object, and is null for an item whose view is not loaded.
            return (item != null) ? item.itemView : null;
        }

        /// <inheritdoc/>
        /// <extends cref="Control"/>
        /// <summary>Use this method to get a group's divider's view.</summary>
        public View GetGroupDivider(int groupIndex)
        {
            // An invalid group index throws ArgumentException; a valid group may still return a
            // null divider.
            if (!IsGroupIndexValid(groupIndex))
            {
                throw new global::System.ArgumentException("Group index is invalid");
            }

            LinearView.Group group = GetGroup(groupIndex);
            return group.divider;
        }

        /// <inheritdoc/>
        /// <extends cref="Control"/>
        /// <summary>Use this method to check whether list is play appear motion when enable appear animation</summary>
        public bool IsAppearMotionPlaying()
        {
            bool isPlaying = false;
            // Each appear type is checked through its own mechanism rather than one shared
            // animation state.
            switch (AppearAnimation)
            {
                case LinearView.AppearAnimationType.Parallax:
                    isPlaying = IsParallaxMotionPlaying(LinearView.ParallaxMotionType.Appear);
                    break;
                case LinearView.AppearAnimationType.BasicAndZoom:
                case LinearView.AppearAnimationType.Ambient:
                    // For these two types the result is the isAppearAnimationPlayed flag, which
                    // PlayAppearAni sets to true when it starts, not a live query of the
                    // animation.
                    isPlaying = isAppearAnimationPlayed;
                    break;
                default:
                    isPlaying = IsShowAnimationPlaying();
                    break;
            }
            return isPlaying;
        }

        /// <inheritdoc/>
        /// <extends cref="Control"/>
        /// <summary>Use this method to check whether list is play disappear motion when enable appear animation</summary>
        public bool IsDisappearMotionPlaying()
        {
            bool isPlaying = false;
            switch (AppearAnimation)
            {
                case LinearView.AppearAnimationType.Parallax:
                    isPlaying = IsParallaxMotionPlaying(LinearView.ParallaxMotionType.Disappear);
                    break;
                case LinearView.AppearAnimationType.BasicAndZoom:
                case LinearView.AppearAnimationType.Ambient:
                    // BasicAndZoom and Ambient have no disappear motion in PlayDisappearMotion, so
                    // these types report false.
                    break;
                default:
                    isPlaying = IsHideAnimationPlaying();
                    break;
            }
            return isPlaying;
        }

        /// <inheritdoc/>
        /// <extends cref="Control"/>
        /// <summary>Use this method to play appear animation</summary>
        public void PlayAppearMotion(float offset = 0.0f)
        {
            // offset is only passed on for Parallax; the other types ignore it.
            switch (AppearAnimation)
            {
                case LinearView.AppearAnimationType.Parallax:
                    PlayParallaxMotion(LinearView.ParallaxMotionType.Appear, offset);
                    break;
                case LinearView.AppearAnimationType.BasicAndZoom:
                case LinearView.AppearAnimationType.Ambient:
                    PlayAppearAni();
                    break;
                default:
                    ShowWithAnimation("Basic", 0, 700, 0.5f, 1.0f, "Elastic", 0, 700, 0.98f, 1.0f);
                    break;
            }
        }

        /// <inheritdoc/>
        /// <extends cref="Control"/>
        /// <summary>Use this method to play disappear animation</summary>
        public void PlayDisappearMotion(float offset = 0.0f)
        {
            switch (AppearAnimation)
            {
                case LinearView.AppearAnimationType.Parallax:
                    PlayParallaxMotion(LinearView.ParallaxMotionType.Disappear, offset);
                    break;
                case LinearView.AppearAnimationType.BasicAndZoom:
                case LinearView.AppearAnimationType.Ambient:
                    // No disappear motion is played for BasicAndZoom or Ambient.
                    break;
                default:
                    HideWithAnimation("Basic", 0, 200, 1.0f, 0.0f, "Out", 0, 200, 1.0f, 0.99f);
                    break;
            }
        }

        /// <summary>Play appear animation.</summary>
        public virtual void PlayAppearAni()
        {
            TNLog.I($"[Name : {this.Name}" +
                $"] appear animation start {isAppearAnimationPlayed}.");

            // Returns early while animations are disabled or isAppearAnimationPlayed is already
            // true, so a second call does nothing as long as the flag stays set.
            if (!isAnimationEnable || isAppearAnimationPlayed)
            {
                return;
            }

            if (AppearAnimation == LinearView.AppearAnimationType.Ambient)
            {
                // The visible range comes from a viewport rectangle built from the negated group
                // offset and the scroll area size, the same rectangle GetOnScreenRange uses.
                LinearView.Range range = GetNextLoadedRange(new Rect(-itemGroupRect.X, -itemGroupRect.Y, scrollArea.SizeWidth, scrollArea.SizeHeight), true);
                for (int i = range.startGroupIndex; i <= range.endGroupIndex; i++)
                {
                    // The first visible group starts at range.startItemIndex and the last stops at
                    // range.endItemIndex; groups in between are walked from 0 to GetItemCount(i).
                    int startIndex = (i == range.startGroupIndex) ? range.startItemIndex : 0;
                    int toIndex = (i == range.endGroupIndex) ? range.endItemIndex : GetItemCount(i);
                    for (int j = startIndex; j <= toIndex; j++)
                    {
                        Item item = GetItem(i, j);
                        if (item != null && item.itemView != null)
                        {
                            item.itemView.Opacity = 0.0f;

                            // Items left of the view's horizontal centre start displaced one way
                            // and items right of it the other, and each slides back to rect.X, so
                            // the row spreads outward. Example with appearOffset 100 in LTR: a
                            // left-half item starts at +100, a right-half item at -100; RTL flips
                            // both signs.
                            if (item.rect.X + itemGroupRect.X < SizeWidth / 2.0f)
                            {
                                item.itemView.PositionX += (IsRTL ? -appearOffset : appearOffset);
                                ambientAppearAnimation.AnimateTo(item.itemView, "PositionX", GetElementPositionX(item.itemView, item.rect.X));
                            }
                            else
                            {
                                item.itemView.PositionX -= (IsRTL ? -appearOffset : appearOffset);
                                ambientAppearAnimation.AnimateTo(item.itemView, "PositionX", GetElementPositionX(item.itemView, item.rect.X));
                            }

                            // Every visible item also fades from 0 to 1 on the same animation.
                            ambientAppearAnimation.AnimateTo(item.itemView, "Opacity", 1.0f);
                        }
                    }
                }

                // The flag is set before Play, so IsAppearMotionPlaying reports true as soon as
                // the motion starts.
                isAppearAnimationPlayed = true;
                ambientAppearAnimation.Play();
            }
            else if (AppearAnimation == LinearView.AppearAnimationType.BasicAndZoom && HasFocused())
            {
                LinearView.Range range = GetNextLoadedRange(new Rect(-itemGroupRect.X, -itemGroupRect.Y, scrollArea.SizeWidth, scrollArea.SizeHeight), true);
                // Offset of the focused item, added to the targets of items right of it so they
                // land where MoveRightItems would place them.
                float focusItemOffset = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
                int indexKey = 0;
                // First pass walks backwards from the focused item to item 0 of group 0; indexKey
                // counts animated non-focused items, so the start time APPEAR_LEAD + APPEAR_DELAY
                // * indexKey grows with distance. Example: the third item left of focus (indexKey
                // 2) starts at APPEAR_LEAD + 2 * APPEAR_DELAY.
                for (int i = curFocusGroupIndex; i >= 0; i--)
                {
                    int endItemIndex = (i == curFocusGroupIndex) ? curFocusItemIndex : GetItemCount(i);
                    for (int j = endItemIndex; j >= 0; j--)
                    {
                        Item item = GetItem(i, j);
                        if (item != null && item.itemView != null)
                        {
                            // Any running per-item animations are stopped before the item is
                            // collapsed to zero scale and zero opacity, so they do not fight the
                            // appear motion.
                            item.StopAllAni();
                            item.itemView.Scale = new Vector3(0.0f, 0.0f, 1.0f);
                            item.itemView.Opacity = 0.0f;

                            // Only non-focused items slide in from appearOffset; the focused item
                            // stays in place.
                            if (curFocusGroupIndex != i || curFocusItemIndex != j)
                            {
                                item.itemView.PositionX += (IsRTL ? -appearOffset : appearOffset);
                                appearAnimation.AnimateTo(item.itemView, "PositionX", GetElementPositionX(item.itemView, item.rect.X), APPEAR_LEAD + APPEAR_DELAY * indexKey, APPEAR_LEAD + APPEAR_DELAY * indexKey + APPEAR_POSITION_DURATION, AnimationCurve.AppearP);
                                appearAnimation.AnimateTo(item.itemView, "Opacity", 1.0f, APPEAR_LEAD + indexKey * APPEAR_DELAY, APPEAR_LEAD + indexKey * APPEAR_DELAY + APPEAR_OPACITY_DURATION, AnimationCurve.Basic);
                                appearAnimation.AnimateTo(item.itemView, "Scale", new Vector3(1.0f, 1.0f, 1.0f), APPEAR_LEAD + indexKey * APPEAR_DELAY, APPEAR_LEAD + indexKey * APPEAR_DELAY + APPEAR_SCALE_DURATION, AnimationCurve.AppearS);
                                ++indexKey;
                            }
                            else
                            {
                                // The focused item starts at time 0 with no lead and scales up to
                                // its focus scale rather than to 1.
                                appearAnimation.AnimateTo(item.itemView, "Scale", GetFocusScale(i, j), 0, APPEAR_SCALE_DURATION, AnimationCurve.AppearS);
                                appearAnimation.AnimateTo(item.itemView, "Opacity", 1.0f, 0, APPEAR_OPACITY_DURATION, AnimationCurve.Basic);
                            }
                        }
                    }

                    // The divider of the preceding group fades in with the current indexKey, after
                    // the items of group i in the stagger order.
                    if (i > 0)
                    {
                        LinearView.Group group = GetGroup(i - 1);
                        if (group?.divider != null)
                        {
                            group.divider.Opacity = 0.0f;
                            appearAnimation.AnimateTo(group.divider, "Opacity", 1.0f, APPEAR_LEAD + indexKey * APPEAR_DELAY, APPEAR_LEAD + indexKey * APPEAR_DELAY + APPEAR_OPACITY_DURATION, AnimationCurve.Basic);
                        }
                    }
                }

                // indexKey restarts at 0 so the right side staggers from the same APPEAR_LEAD as
                // the left side and both sides start together.
                indexKey = 0;
                for (int i = curFocusGroupIndex; i < GetGroupCount(); i++)
                {
                    int beginItemIndex = (i == curFocusGroupIndex) ? (curFocusItemIndex + 1) : 0;
                    for (int j = beginItemIndex; j < GetItemCount(i); j++)
                    {
                        Item item = GetItem(i, j);
                        if (item != null && item.itemView != null)
                        {
                            // Only items past range.endItemIndex in range.endGroupIndex are
                            // skipped; this check does not apply to groups after
                            // range.endGroupIndex.
                            if (i == range.endGroupIndex && j > range.endItemIndex)
                            {
                                continue;
                            }

                            item.StopAllAni();
                            item.itemView.Opacity = 0.0f;
                            // Right-side items start displaced in the opposite direction from
                            // left-side items.
                            item.itemView.PositionX -= (IsRTL ? -appearOffset : appearOffset);
                            item.itemView.Scale = new Vector3(0.0f, 0.0f, 1.0f);
                            // Target X combines the item's layout X with the focus offset,
                            // converted to the view's position space.
                            float ts = GetElementPositionX(item.itemView, item.rect.X + focusItemOffset);
                            appearAnimation.AnimateTo(item.itemView, "Opacity", 1.0f, APPEAR_LEAD + indexKey * APPEAR_DELAY, APPEAR_LEAD + indexKey * APPEAR_DELAY + APPEAR_OPACITY_DURATION, AnimationCurve.Basic);
                            appearAnimation.AnimateTo(item.itemView, "PositionX", ts, APPEAR_LEAD + APPEAR_DELAY * indexKey, APPEAR_LEAD + APPEAR_DELAY * indexKey + APPEAR_POSITION_DURATION, AnimationCurve.AppearP);
                            appearAnimation.AnimateTo(item.itemView, "Scale", new Vector3(1.0f, 1.0f, 1.0f), APPEAR_LEAD + indexKey * APPEAR_DELAY, APPEAR_LEAD + indexKey * APPEAR_DELAY + APPEAR_SCALE_DURATION, AnimationCurve.AppearS);

                            ++indexKey;
                        }
                    }
                }

                // Flag set before Play, as in the Ambient branch.
                isAppearAnimationPlayed = true;
                appearAnimation.Play();
            }
        }

        /// <summary>Stop appear animation.</summary>
        public virtual void StopAppearAni()
        {
            // Each of the three appear players is stopped only when it reports Playing; a null or
            // idle player is left alone.
            if (appearAnimation != null && appearAnimation.State == AnimationPlayer.States.Playing)
            {
                appearAnimation.Stop(AnimationPlayer.EndActions.StopFinal);
            }

            if (ambientAppearAnimation != null && ambientAppearAnimation.State == AnimationPlayer.States.Playing)
            {
                ambientAppearAnimation.Stop(AnimationPlayer.EndActions.StopFinal);
            }

            if (parallaxAnimation != null && parallaxAnimation.State == AnimationPlayer.States.Playing)
            {
                parallaxAnimation.Stop(AnimationPlayer.EndActions.StopFinal);
            }
        }

        /// <summary>Initialize key status</summary>
        public void ShowFirst()
        {
            // Refuses to reset while the list has focus and only logs; SetFocusTo is the path
            // named for that case.
            if (HasFocused())
            {
                TNLog.I($"[Name : {this.Name}]" +
                    $" Don't support ResetLinearView when it has focus, please use SetFocusTo");
                return;
            }

            // The stored offset is reset first because the next two lines read it for the view
            // position and the loaded range.
            itemGroupRect.X = 0;
            itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
            UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0));
            // Current and tag focus both point to the first item, without animation.
            curFocusGroupIndex = 0;
            curFocusItemIndex = 0;
            tagFocusGroupIndex = 0;
            tagFocusItemIndex = 0;
        }

        /// <summary>Select current item.</summary>
        public void Select()
        {
            // Press feedback plays first, then ItemSelected is sent with the current focus
            // indices.
            PlayPressFeedbackAni();
            SendListEvent(LinearView.ListEventType.ItemSelected, curFocusGroupIndex, curFocusItemIndex, 0, 0);
        }

        /// <summary>Handles key event sent from IME or LongPress</summary>
        /// <since_tizen> 9 </since_tizen>
        /// <param name="key">The Key event</param>
        /// <returns>True if the event was processed by this view, or false if not.</returns>

        public override bool OnKey(Key key)
        {
            // Key release clears the bounce flag and the press counter.
            if (key.State == Key.StateType.Up)
            {
                isBouncePlaying = false;
                pressCount = 0;
            }
            else
            {
                // The select sound plays only in Focused state, while the switch below calls
                // Select for Return in any state.
                if (key.KeyPressedName == "Return" && CurrentState == LinearView.States.Focused)
                {
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                }

                switch (key.KeyPressedName)
                {
                    case "XF86ListHome":
                        {
                            MoveToFirst();
                            break;
                        }
                    case "XF86ListEnd":
                        {
                            MoveToLast();
                            break;
                        }
                    case "XF86UpPage":
                        {
                            // UpPage moves back a page and DownPage moves forward.
                            PageMove(false);
                            break;
                        }
                    case "XF86DownPage":
                        {
                            PageMove(true);
                            break;
                        }

                    case "Return":
                        {
                            Select();
                            break;
                        }

                    default:
                        break;
                }

                // With Ctrl held, key codes 10 to 18 map to 1 to 9 and focus jumps to that item.
                // Example: KeyCode 12 gives 3, GetNthItemIndex(3), then SetFocusTo on the returned
                // indices.
                if (key.IsCtrlModifier())
                {
                    if (key.KeyCode >= 10 && key.KeyCode <= 18)
                    {
                        int title = key.KeyCode - 9;
                        GetNthItemIndex(title, out int groupIndex, out int itemIndex);

                        SetFocusTo(groupIndex, itemIndex, true);
                    }
                }
            }

            // Returns false even after handling a key, so the event is never reported as consumed
            // here.
            return false;
        }

        /// <inheritdoc/>
        /// <extends cref="Control"/>
        /// <summary>Use this method to get visible items range</summary>
        public void GetOnScreenRange(out int startGroupIndex, out int startItemIndex, out int endGroupIndex, out int endItemIndex)
        {
            // Same viewport rectangle as PlayAppearAni, so the reported range matches the items
            // that motion animates.
            LinearView.Range range = GetNextLoadedRange(new Rect(-itemGroupRect.X, -itemGroupRect.Y, scrollArea.SizeWidth, scrollArea.SizeHeight), true);

            startGroupIndex = range.startGroupIndex;
            startItemIndex = range.startItemIndex;
            endGroupIndex = range.endGroupIndex;
            endItemIndex = range.endItemIndex;
        }

        /// <summary>
        /// Called after SetStyle has finished.
        /// </summary>
        /// <param name="attrs">Updated the optional values of the attributes from the caller who called the UpdateStyle</param>
        /// <since_tizen> 9 </since_tizen>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            // Apply the value to each member according to the contents of the attribute.
            ApplyAttributes(attrs as LinearView.Attributes);
        }

        /// <summary>
        /// Dispose implemenation
        /// </summary>
        /// <param name="type"></param>
        /// <since_tizen> 9 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // Returns when the base disposed flag is set; the explicit cleanup below is also
            // guarded by isDisposed.
            if (disposed)
            {
                return;
            }

            // Handlers, timers, animations and child views are released only on explicit disposal;
            // implicit disposal goes straight to base.Dispose.
            if (type == DisposeTypes.Explicit)
            {
                TNLog.I($"[Name : {this.Name}" +
                    $"] Initiative dispose.");

                if (isDisposed)
                {
                    return;
                }
                // The flag is set before cleanup, so a repeated explicit call returns at the check
                // above, and that return also skips base.Dispose.
                isDisposed = true;

                FocusGained -= OnFocusGained;

                FocusLost -= OnFocusLost;

                UIDirectionChangedEvent -= OnUIDirectionChangedEvent;

                Relayout -= OnListRelayout;

                // The detector is detached from itemGroup before disposal so no further pan
                // callbacks arrive.
                panGestureDetector.Detected -= OnPanGestureDetected;
                panGestureDetector.Detach(itemGroup);
                panGestureDetector.Dispose();

                itemTapDetector.Detected -= OnItemTapGestureDetected;
                itemTapDetector.Dispose();

                // Each timer has its Tick handler removed, is stopped, disposed and nulled, so
                // later null checks skip it.
                if (loopRemindTimer != null)
                {
                    loopRemindTimer.Tick -= OnLoopReminderTimer;
                    loopRemindTimer.Stop();
                    loopRemindTimer.Dispose();
                    loopRemindTimer = null;
                }

                if (remindTimer != null)
                {
                    remindTimer.Tick -= OnReminderTimer;
                    remindTimer.Stop();
                    remindTimer.Dispose();
                    remindTimer = null;
                }

                // scrollBarTimer has no Tick handler removed here; it is only stopped and
                // disposed.
                if (scrollBarTimer != null)
                {
                    scrollBarTimer.Stop();
                    scrollBarTimer.Dispose();
                    scrollBarTimer = null;
                }

                // Each animation loses its Finished handler before DisposeAnimation, so disposal
                // cannot trigger the callback; the field is then nulled.
                if (itemAni != null)
                {
                    itemAni.Finished -= OnItemAniFinished;
                    DisposeAnimation(itemAni);
                    itemAni = null;
                }

                if (remindAni != null)
                {
                    remindAni.Finished -= OnRemindAniFinished;
                    DisposeAnimation(remindAni);
                    remindAni = null;
                }

                if (bounceAni != null)
                {
                    bounceAni.Finished -= OnBounceAniFinished;
                    DisposeAnimation(bounceAni);
                    bounceAni = null;
                }

                if (leadFloatingAni != null)
                {
                    leadFloatingAni.Finished -= OnLeadFloatingAniFinished;
                    DisposeAnimation(leadFloatingAni);
                    leadFloatingAni = null;
                }

                if (floatingAni != null)
                {
                    floatingAni.Finished -= OnFloatingAniFinished;
                    DisposeAnimation(floatingAni);
                    floatingAni = null;
                }

                if (scrollBarOpacityAni != null)
                {
                    scrollBarOpacityAni.Finished -= OnScrollBarOpacityAniFinished;
                    DisposeAnimation(scrollBarOpacityAni);
                    scrollBarOpacityAni = null;
                }

                if (jumpFocusAni != null)
                {
                    jumpFocusAni.Finished -= OnJumpFocusAniFinished;
                    DisposeAnimation(jumpFocusAni);
                    jumpFocusAni = null;
                }

                if (appearAnimation != null)
                {
                    appearAnimation.Finished -= OnAppearAnimationFinished;
                    DisposeAnimation(appearAnimation);
                    appearAnimation = null;
                }

                if (parallaxAnimation != null)
                {
                    parallaxAnimation.Finished -= OnParallaxAnimationFinished;
                    DisposeAnimation(parallaxAnimation);
                    parallaxAnimation = null;
                }

                if (deleteAnimation != null)
                {
                    deleteAnimation.Finished -= OnDeleteAnimationFinished;
                    DisposeAnimation(deleteAnimation);
                    deleteAnimation = null;
                }

                // addItemAnimation, pressFeedbackAni and indicatorAni have no Finished handler
                // removed here and are only disposed.
                if (addItemAnimation != null)
                {
                    DisposeAnimation(addItemAnimation);
                    addItemAnimation = null;
                }

                if (toHomeAnimation != null)
                {
                    toHomeAnimation.Finished -= OnToHomeAnimationFinished;
                    DisposeAnimation(toHomeAnimation);
                    toHomeAnimation = null;
                }

                // Shares OnAppearAnimationFinished with appearAnimation, so the handler is removed
                // from both players.
                if (ambientAppearAnimation != null)
                {
                    ambientAppearAnimation.Finished -= OnAppearAnimationFinished;
                    DisposeAnimation(ambientAppearAnimation);
                    ambientAppearAnimation = null;
                }

                if (pressFeedbackAni != null)
                {
                    DisposeAnimation(pressFeedbackAni);
                    pressFeedbackAni = null;
                }

                if (indicatorAni != null)
                {
                    DisposeAnimation(indicatorAni);
                    indicatorAni = null;
                }

                if (cancelMovingAni != null)
                {
                    cancelMovingAni.Finished -= OnCancelMovingAniFinished;
                    DisposeAnimation(cancelMovingAni);
                    cancelMovingAni = null;
                }

                if (scrollAni != null)
                {
                    scrollAni.Finished -= OnScrollAniFinished;
                    DisposeAnimation(scrollAni);
                    scrollAni = null;
                }

                // Only the data-change subscription is removed; the bridge itself is not disposed
                // here.
                if (itemBridge != null)
                {
                    itemBridge.DataChangeEvent -= OnDataChange;
                }

                // Items are unloaded before the queued animations are disposed and the queue is
                // emptied.
                UnloadAllItem();

                foreach (Animation ani in animationQueue)
                {
                    ani.Dispose();
                }
                animationQueue.Clear();

                // The scroll bar is removed from this view and its reference cleared.
                if (scrollBar != null)
                {
                    Remove(scrollBar);
                    scrollBar = null;
                }
            }

            //You must call base.Dispose(type) just before return
            base.Dispose(type);
        }

        /// <summary>Callback of the FocusGained event.</summary>

        protected virtual void OnFocusGained(object sourceObj, EventArgs args)
        {
            TNLog.I($"[Name : {this.Name}] ++++++++++++++++On focus in+++++++++++++++++");
            // Without a bridge or a valid focus index the list drops to Normal and clears the
            // pending select animation flag.
            if (itemBridge == null || !IsItemIndexValid(curFocusGroupIndex, curFocusItemIndex))
            {
                TNLog.I($"[Name : {this.Name}] No data bind to this list.");
                CurrentState = LinearView.States.Normal;
                StateSelectEnable = false;
                return;
            }

            // Already Focused or Moving means focus-in work has run; returning avoids a second
            // scroll and scale.
            if (CurrentState == LinearView.States.Focused || CurrentState == LinearView.States.Moving)
            {
                TNLog.I($"[Name : {this.Name}] Already focused in.");
                return;
            }

            Item focusItem = GetItem(curFocusGroupIndex, curFocusItemIndex);
            if (focusItem == null)
            {
                TNLog.I($"[Name : {this.Name}] Focus item is null, do nothing.");
                return;
            }

            if (curFocusGroupIndex == -1)
            {
                curFocusGroupIndex = 0;
                curFocusItemIndex = 0;
            }

            CurrentState = LinearView.States.Focused;
            // Direction from the previous focus to the current one decides how IsNeedScroll aligns
            // the item.
            bool bIsFocusToLeft = IsFocusToLeft(oldFocusGroupIndex, oldFocusItemIndex, curFocusGroupIndex, curFocusItemIndex);

            // A last item is never treated as leftward movement, so IsNeedScroll gets the other
            // direction for it.
            if (bIsFocusToLeft && IsLast(curFocusGroupIndex, curFocusItemIndex))
            {
                bIsFocusToLeft = false;
            }

            // The scroll jumps without animation: offset, view position and loaded items are
            // updated at once.
            if (IsNeedScroll(bIsFocusToLeft, curFocusGroupIndex, curFocusItemIndex, out Position position, true))
            {
                itemGroupRect.X = position.X;
                itemGroup.PositionX = GetViewPositionX(itemGroup, position.X);
                UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0));
            }

            // With move state enabled, layout is handed to OnMoveStateChange instead of the normal
            // neighbour shift.
            if (StateMoveEnable)
            {
                OnMoveStateChange();
            }
            else
            {
                // The focus-in duration and curve are applied to the focused item's position
                // animation, except for group 0 when hasFixArea is set.
                if (focusItem != null && focusItem.itemPosXAni != null && (!hasFixArea || curFocusGroupIndex != 0))
                {
                    focusItem.itemPosXAni.Duration = focusInDuration;
                    focusItem.itemPosXAni.DefaultAlphaFunction = focusInAlphaFunction;
                }

                // Right-side items are pushed by the focused item's offset, while left-side items
                // are reset with offset 0.
                float positionOffset = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
                MoveRightItems(curFocusGroupIndex, curFocusItemIndex, positionOffset, isAnimationEnable);
                MoveLeftItems(curFocusGroupIndex, curFocusItemIndex, 0, isAnimationEnable);
            }

            // The focused item is scaled up, then both current and tag focus indices are recorded.
            ScaleItem(curFocusGroupIndex, curFocusItemIndex, true, isAnimationEnable);
            SetCurFocusIndex(curFocusGroupIndex, curFocusItemIndex);
            tagFocusGroupIndex = curFocusGroupIndex;
            tagFocusItemIndex = curFocusItemIndex;

            ResetRemindTimer();
            UpdateMovingIndicator();

            // A pending select animation plays once on focus gain and the flag is cleared.
            if (StateSelectEnable)
            {
                PlaySelectAni(false);
                StateSelectEnable = false;
            }

            // The scroll bar is shown on focus only when isFlagFocusInScrollBarEnable is set.
            if (isFlagFocusInScrollBarEnable)
            {
                ShowScrollBar(true);
            }

            // Press count restarts at 0 on each focus gain.
            pressCount = 0;
        }
    }
}
