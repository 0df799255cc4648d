/*
 * Shows a wrap-around horizontal banner strip filled from a BannerBridge, with the focused item
 * centred and enlarged. At most MAX_ITEM_BUFFER views are bound around the focused data index;
 * InitializeItemPosition builds that buffer and SetItemPosition centres it. A focus move runs the
 * previous item's scale-down and the strip's shift on one animation, while AddMoveAnimator rebinds
 * views leaving one edge to the next data index at the other. When the move finishes, the new item
 * is scaled up and a held key repeats the move. Data reloads can run as fade-out, rebuild and
 * fade-in.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class GalleryBannerView : Component
    {
        /// <summary>
        /// Upper bound on BannerItem views created; with more data items than this, views are
        /// reused by rebinding them to other indices as the strip moves.
        /// </summary>
        private const int MAX_ITEM_BUFFER = 20;
        /// <summary>
        /// Duration of the animation that carries both the previous item's scale-down and the
        /// strip's horizontal shift.
        /// </summary>
        private const int MOVE_DURATION = 833;
        /// <summary>
        /// Duration of the previous item's scale back to normal, queued on the same move animation.
        /// </summary>
        private const int FOCUSOUT_DURATION = 500;

        /// <summary>
        /// Horizontal gap between neighbouring items in unit coordinates, used by SetItemPosition
        /// and when recycled items are placed beside a neighbour.
        /// </summary>
        internal int bannerViewitemGap = 5;

        private BannerBridge bannerViewbridge = null;
        /// <summary>
        /// Holds items in left-to-right screen order, not data order: with 5 items and focus on 0
        /// it reads 3,4,0,1,2.
        /// </summary>
        private LinkedList<BannerItem> bannerViewitemList = new LinkedList<BannerItem>();
        private ComponentBase pagiNationArea = null;

        /// <summary>
        /// Set from MoveFocus until the move animation finishes; while set, IsFocusedAnimatorReady
        /// queues no scale-up, so no item grows mid-move.
        /// </summary>
        private bool moveFocusState = false;
        /// <summary>
        /// Direction of the current move: "Left", "Right" or "SETINDEX". MoveAnimatorFinished
        /// replays it while a key is still held.
        /// </summary>
        private string moveOrder = null;
        private BannerItem previousFocusedBannerItem = null;
        /// <summary>
        /// Set by key-driven moves and by moves refused during animation. Cleared by ReleasedKey,
        /// FocusAnimatorFinished and SETINDEX moves. While set, the scale-up is skipped and a
        /// finished move repeats.
        /// </summary>
        private bool inputKey = false;
        /// <summary>
        /// Makes the next SetItemPosition record the leftmost item's x as firstItemPositionX; set
        /// again after every rebuild.
        /// </summary>
        private bool setFirstItemPosition = true;
        /// <summary>
        /// -1 means no pending request; a value of 0 or more is applied by the next
        /// SetBannerItemPosition through MoveFocus("SETINDEX").
        /// </summary>
        private int requestFocusedIndex = -1;
        private int focusedIndex = 0;
        private int previousFocusedIndex = 0;
        /// <summary>
        /// Data count captured at the last rebuild, compared with the bridge's live count to detect
        /// changed data.
        /// </summary>
        private int totalItemCount = 0;
        /// <summary>
        /// Left and right recycle limits for AddMoveAnimator: an item moving past one of them is
        /// rebound and moved to the opposite end.
        /// </summary>
        private int firstItemPositionX = 0;
        private int lastItemPositionX = 0;
        /// <summary>
        /// Whether the view itself has focus; the scale-up and the FocusGained notice in
        /// PlayFocusedAnimation depend on it.
        /// </summary>
        private bool bannerViewFocused = false;

        //Animation
        private Vector3 focusedItemScaleFactor = null;
        /// <summary>
        /// A single animation holds every item's shift and the scale-down, so its Finished event
        /// marks the end of the whole move.
        /// </summary>
        private FluxAnimation unFocusWithMoveAnimator = new FluxAnimation(MOVE_DURATION);
        /// <summary>
        /// Holds the newly focused item's scale-up; IsFocusedAnimatorReady empties and refills it
        /// before each play.
        /// </summary>
        private FluxAnimationPlayer focusAnimator = new FluxAnimationPlayer(MotionTypes.FocusIn_01);
        private FluxAnimationPlayer itemFadeOutAnimation = new FluxAnimationPlayer(MotionTypes.FadeOut_01);
        private FluxAnimationPlayer itemFadeInAnimation = new FluxAnimationPlayer(MotionTypes.FadeIn_01);

        public GalleryBannerView()
        {
            // Without a bridge no finish handlers are subscribed, the scale vector stays null and
            // UpdateLayout returns at once.
            Initialize(null);
        }

        public GalleryBannerView(BannerBridge bridge)
        {
            Initialize(bridge);
        }

        public bool FocusedState { get; set; } = false;
        public bool NeedUpdate { get; set; } = false;
        public bool IsReloadAnimationRequired { get; set; } = false;
        /// <summary>
        /// Reading gives the current focus; writing only records a request, which takes effect when
        /// SetBannerItemPosition next runs.
        /// </summary>
        public int FocusedIndex
        {
            get => this.focusedIndex;
            set => this.requestFocusedIndex = value;
        }

        public float FocusedItemScaleFactor
        {
            // focusedItemScaleFactor exists only when a bridge was passed to the constructor.
            get => this.focusedItemScaleFactor.X;
            set
            {
                // X and Y get the same value; Z keeps the value set in Initialize.
                this.focusedItemScaleFactor.X = value;
                this.focusedItemScaleFactor.Y = value;
            }
        }

        /// <summary>
        /// Behaves exactly like FocusedIndex: the setter only records a pending request.
        /// </summary>
        public int FocusedItemIndex
        {
            get => this.focusedIndex;
            set => this.requestFocusedIndex = value;
        }

        public int ItemCount
        {
            get
            {
                // While a reload is pending the cached count may be stale, so the bridge is asked
                // directly.
                if(IsReloadAnimationRequired)
                {
                    return this.bannerViewbridge.GetItemCount();
                }
                else
                {
                    return this.totalItemCount;
                }
            }
        }

        public int ItemGap
        {
            get
            {
                return this.bannerViewitemGap;
            }
            set
            {
                this.bannerViewitemGap = value;
            }
        }

        /// <summary>
        /// Scans the buffer and returns null when that data index is not bound to a view, which is
        /// normal with more than MAX_ITEM_BUFFER items.
        /// </summary>
        public BannerItem GetBannerItem(int index)
        {
            BannerItem item = null;

            foreach(BannerItem bannerItem in this.bannerViewitemList)
            {
                if(bannerItem.ItemIndex == index)
                {
                    item = bannerItem;
                }
            }

            return item;
        }
        public override void UpdateLayout()
        {
            // Nothing can be placed without a bridge or a positive size.
            if(bannerViewbridge == null || Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            // Skips work when the buffer already matches the current non-zero item count and there
            // is no pending request or forced update.
            if(totalItemCount != 0 &&
                bannerViewbridge.GetItemCount() != 0 &&
              totalItemCount == bannerViewbridge.GetItemCount() &&
              requestFocusedIndex < 0 &&
              NeedUpdate == false)
            {
                return;
            }

            SetBannerItemPosition();

            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                // Starts the scale-up only for a focused item not yet marked enlarged, so it is
                // not replayed on every layout pass.
                if(bannerItem.ItemIndex == focusedIndex && !bannerItem.focusedState)
                {
                    if(IsFocusedAnimatorReady(focusedIndex, bannerViewFocused))
                    {
                        focusAnimator?.Play();
                    }
                }
            }
        }

        public void SetBannerItemPosition()
        {
            if(itemFadeOutAnimation == null)
            {
                return;
            }

            // The buffer is stale when it is empty, the data count changed, it holds other than
            // min(count, 20) views, or an update is forced.
            if(totalItemCount == 0 ||
               totalItemCount != bannerViewbridge.GetItemCount() ||
               Math.Min(totalItemCount, MAX_ITEM_BUFFER) != bannerViewitemList.Count ||
               NeedUpdate == true)
            {
                // With reload animation the rebuild is deferred to ItemFadeOutAnimationFinished,
                // and NeedUpdate stays set until the fade-in ends.
                if(IsReloadAnimationRequired)
                {
                    AddFadeAnimation(itemFadeOutAnimation, false);
                    itemFadeOutAnimation.Play();
                }
                else
                {
                    InitializeItemPosition();
                    NeedUpdate = false;
                }
            }

            // A pending request moves focus there with animation; otherwise the strip is
            // re-centred on the current focus at once.
            if(requestFocusedIndex > -1)
            {
                MoveFocus("SETINDEX");
            }
            else
            {
                SetItemPosition(focusedIndex);
            }
        }

        private void ItemFadeOutAnimationFinished(object sender, EventArgs e)
        {
            if(itemFadeInAnimation == null)
            {
                return;
            }

            // The rebuild runs while items are faded out; the new views, created at opacity 0 by
            // CreateItem, then fade in.
            InitializeItemPosition();
            SetItemPosition(focusedIndex);
            AddFadeAnimation(itemFadeInAnimation, true);
            itemFadeInAnimation.Play();
        }

        private void ItemFadeInAnimationFinished(object sender, EventArgs e)
        {
            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                if(bannerItem.ItemIndex == focusedIndex && !bannerItem.focusedState)
                {
                    if(IsFocusedAnimatorReady(focusedIndex, bannerViewFocused))
                    {
                        focusAnimator?.Play();
                    }
                }
            }
            // Both flags are cleared only here, so ItemCount keeps asking the bridge until the
            // fade-in ends.
            NeedUpdate = IsReloadAnimationRequired = false;
        }

        /// <summary>
        /// Stops and empties the player, then queues every buffered item so only current views take
        /// part. For fade-out each item is first set to opacity 1; for fade-in opacity is left as
        /// CreateItem set it.
        /// </summary>
        private void AddFadeAnimation(FluxAnimationPlayer animator, bool opacity)
        {
            if(animator.State == FluxAnimationPlayer.States.Playing)
            {
                animator.Stop(FluxAnimationPlayer.EndActions.StopFinal);
            }
            animator.Clear();

            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                if(!opacity)
                {
                    bannerItem.Opacity = opacity ? 0 : 1;
                }
                animator.AnimateTo(bannerItem);
            }
        }

        /// <summary>
        /// Works in two passes. The first lays items out from x=0 with ItemGap between them and
        /// finds the shift that centres the item with data index index. The second applies that
        /// shift and records the strip's edges. Example: view width 1000, item widths 200, gap 20:
        /// the third item starts at 440, so the shift is 500 - 540 = -40.
        /// </summary>
        private void SetItemPosition(int index)
        {
            int currentLastPositionX = 0;
            int moveOffSetPoint = 0;

            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                // The first item starts at 0; each later one starts ItemGap after the previous
                // right edge.
                if(currentLastPositionX == 0)
                {
                    bannerItem.UnitPosition.X = currentLastPositionX;
                }
                else
                {
                    bannerItem.UnitPosition.X = currentLastPositionX + ItemGap;
                }

                currentLastPositionX = bannerItem.UnitPosition.X + bannerItem.UnitSizeWidth;

                if(bannerItem.ItemIndex == index )
                {
                    moveOffSetPoint = UnitSizeWidth / 2 - (bannerItem.UnitPosition.X + bannerItem.UnitSizeWidth / 2);
                }

                bannerItem.UpdateLayout();
            }

            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                bannerItem.UnitPosition.X = bannerItem.UnitPosition.X + moveOffSetPoint;
                // Overwritten on every step, so it ends as the right edge of the last item.
                lastItemPositionX = bannerItem.UnitPosition.X + bannerItem.UnitSizeWidth;

                if(setFirstItemPosition)
                {
                    firstItemPositionX = bannerItem.UnitPosition.X;
                    setFirstItemPosition = false;
                }
            }

            // With exactly two items the left limit is mirrored from the right edge.
            if(bannerViewitemList.Count == 2)
            {
                firstItemPositionX = lastItemPositionX * -1;
            }
        }

        public bool IsPlaying()
        {
            bool result = false;

            // Only the move and focus animations count; running fades do not block a focus move.
            result = result || (unFocusWithMoveAnimator != null && unFocusWithMoveAnimator.State == FluxAnimation.States.Playing);
            result = result || (focusAnimator?.State == FluxAnimationPlayer.States.Playing);

            return result;
        }

        /// <summary>
        /// Called on key release. It clears inputKey so a finishing move does not repeat, then
        /// scales up the focused item if it is not already enlarged, treating the view as focused.
        /// The order argument is not read.
        /// </summary>
        public void ReleasedKey(string order)
        {
            BannerItem focusedItem = null;

            inputKey = false;

            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                if(bannerItem.ItemIndex == FocusedItemIndex)
                {
                    focusedItem = bannerItem;
                }
            }

            if(focusedItem != null && !focusedItem.focusedState)
            {
                if(IsFocusedAnimatorReady(FocusedItemIndex, true))
                {
                    PlayFocusedAnimation();
                }
            }
        }

        public void MoveFocus(string order)
        {
            // While an animation plays, or with at most one item, no move starts and the key is
            // only remembered. If a move is running, its finish repeats the stored moveOrder.
            if(IsPlaying() || totalItemCount <= 1)
            {
                inputKey = true;
                return;
            }

            inputKey = true;
            moveFocusState = true;

            previousFocusedIndex = focusedIndex;

            // Left and Right wrap: Left from 0 goes to totalItemCount - 1, and Right from the last
            // index goes to 0.
            if(order == "Left")
            {
                focusedIndex--;

                if(focusedIndex < 0)
                {
                    focusedIndex = totalItemCount - 1;
                }
            }
            else if(order == "Right")
            {
                focusedIndex++;

                if(focusedIndex >= totalItemCount)
                {
                    focusedIndex = 0;
                }
            }
            else if(order == "SETINDEX")
            {
                // SETINDEX jumps to the requested index and consumes the request; no wrapping is
                // applied, so the request must lie within 0..totalItemCount-1.
                focusedIndex = requestFocusedIndex;
                requestFocusedIndex = -1;
                inputKey = false;
            }
            moveOrder = order;

            BannerItem item = null;
            // item stays null if the new index is not buffered, and is passed to the bridge as it
            // is.
            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                if(bannerItem.ItemIndex == focusedIndex)
                {
                    item = bannerItem;
                }
            }
            bannerViewbridge.FocusGainedBannerItem(focusedIndex, item);

            // Queues the previous item's scale-down on the move animation; PlayUnFocusedAnimation
            // then adds the shift and plays both together.
            IsUnfocusedAnimatorReady(previousFocusedIndex, bannerViewFocused);
            PlayUnFocusedAnimation();
        }

        /// <summary>
        /// Plays whatever IsFocusedAnimatorReady queued; the bridge is notified only while the view
        /// has focus.
        /// </summary>
        public void PlayFocusedAnimation()
        {
            if (bannerViewFocused)
            {
                BannerItem item = null;
                foreach(BannerItem bannerItem in bannerViewitemList)
                {
                    if(bannerItem.ItemIndex == focusedIndex)
                    {
                        item = bannerItem;
                    }
                }
                bannerViewbridge.FocusGainedBannerItem(focusedIndex, item);
            }

            focusAnimator?.Play();
        }

        /// <summary>
        /// Always stops and empties the focus player and records focused. A scale-up is queued, and
        /// the item marked enlarged, only when the view is focused, no move is running and no key
        /// is held. The return value tells whether anything was queued.
        /// </summary>
        public bool IsFocusedAnimatorReady(int index, bool focused)
        {
            bool focusedState = false;

            if(focusAnimator == null)
            {
                return focusedState;
            }

            if (focusAnimator.State == FluxAnimationPlayer.States.Playing)
            {
                focusAnimator.Stop(FluxAnimationPlayer.EndActions.StopFinal);
            }

            focusAnimator.Clear();
            bannerViewFocused = focused;

            if(focused && !moveFocusState)
            {
                foreach(BannerItem bannerItem in bannerViewitemList)
                {
                    if(bannerItem.ItemIndex == index && !inputKey)
                    {
                        focusAnimator.AnimateTo(bannerItem, "Scale", focusedItemScaleFactor);
                        focusedState = bannerItem.focusedState = true;
                    }
                }
            }

            return focusedState;
        }

        /// <summary>
        /// Outside a move the direction is dropped, so AddMoveAnimator queues no shift and only the
        /// scale-down plays.
        /// </summary>
        public void PlayUnFocusedAnimation()
        {
            if(!moveFocusState)
            {
                this.moveOrder = null;
            }
            SetMoveOrderWithAnimator(this, null);
        }

        /// <summary>
        /// When the view has focus, queues the enlarged item at index to scale back to normal and
        /// keeps it for the FocusLost callback. Then it stores focused as the view's focus state.
        /// </summary>
        public bool IsUnfocusedAnimatorReady(int index, bool focused)
        {
            bool unfocusedState = false;

            if(bannerViewFocused)
            {
                foreach(BannerItem bannerItem in bannerViewitemList)
                {
                    if(bannerItem.ItemIndex == index && bannerItem.focusedState)
                    {
                        this.unFocusWithMoveAnimator.AnimateTo(bannerItem, "Scale", MotionSpec.NomalScaleValue,
                            0, FOCUSOUT_DURATION, CurveValues.BasicCurve);
                        previousFocusedBannerItem = bannerItem;
                        bannerItem.focusedState = false;
                        unfocusedState = true;
                    }
                }
            }
            bannerViewFocused = focused;

            return unfocusedState;
        }

        /// <summary>
        /// Explicit disposal destroys every buffered view, unsubscribes and destroys all four
        /// animations and drops the bridge. The item list becomes null, so methods that walk it
        /// cannot run afterwards.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if(disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                foreach (BannerItem item in bannerViewitemList)
                {
                    Utility.Dispose(this, item);
                }

                bannerViewitemList.Clear();
                bannerViewitemList = null;

                if (focusAnimator != null)
                {
                    focusAnimator.Finished -= FocusAnimatorFinished;

                    DestroyUtility.DestroyAnimationPlayer(focusAnimator);
                }

                if (unFocusWithMoveAnimator != null)
                {
                    unFocusWithMoveAnimator.Finished -= MoveAnimatorFinished;

                    DestroyUtility.DestroyAnimation(ref unFocusWithMoveAnimator);
                }

                if (itemFadeInAnimation != null)
                {
                    itemFadeInAnimation.Finished -= ItemFadeInAnimationFinished;

                    DestroyUtility.DestroyAnimationPlayer(itemFadeInAnimation);
                }

                if (itemFadeOutAnimation != null)
                {
                    itemFadeOutAnimation.Finished -= ItemFadeOutAnimationFinished;

                    DestroyUtility.DestroyAnimationPlayer(itemFadeOutAnimation);
                }

                bannerViewbridge = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Subscribes the handlers that chain the animations: the end of a move triggers the
        /// scale-up, and the end of fade-out triggers rebuild and fade-in.
        /// </summary>
        private void Initialize(BannerBridge bridge)
        {
            bannerViewbridge = bridge;
            if (bannerViewbridge == null)
            {
                return;
            }
            focusedItemScaleFactor = new Vector3(Constant.SCALE_FOCUS_IN, Constant.SCALE_FOCUS_IN, Constant.SCALE_ORIGINAL);

            if(unFocusWithMoveAnimator != null)
            {
                unFocusWithMoveAnimator.Finished += MoveAnimatorFinished;
            }

            if(focusAnimator != null)
            {
                focusAnimator.Finished += FocusAnimatorFinished;
            }

            if(itemFadeOutAnimation != null)
            {
                itemFadeOutAnimation.Finished += ItemFadeOutAnimationFinished;
            }

            if(itemFadeInAnimation != null)
            {
                itemFadeInAnimation.Finished += ItemFadeInAnimationFinished;
            }
        }

        private void FocusAnimatorFinished(object sender, EventArgs e)
        {
            // A completed scale-up ends any held-key state.
            inputKey = false;
        }

        /// <summary>
        /// Order matters: moveFocusState is cleared first so IsFocusedAnimatorReady may queue the
        /// scale-up, then a still-held key starts the next move in the same direction.
        /// </summary>
        private void MoveAnimatorFinished(object sender, EventArgs e)
        {
            moveFocusState = false;

            IsFocusedAnimatorReady(focusedIndex, bannerViewFocused);
            PlayFocusedAnimation();

            if (inputKey)
            {
                MoveFocus(moveOrder);
            }

            unFocusWithMoveAnimator?.Clear();
        }

        /// <summary>
        /// Tells the bridge the previous item lost focus, then computes the shift that centres the
        /// new item; offset stays 0 if focus did not change or the item is not buffered. For
        /// SETINDEX the sign picks the direction. Example: view width 1000, item at 700 with width
        /// 200 gives 500 - 800 = -300, so "Right".
        /// </summary>
        private void SetMoveOrderWithAnimator(object sender, EventArgs e)
        {
            int offset = 0;

            bannerViewbridge?.FocusLostBannerItem(this.previousFocusedIndex, this.previousFocusedBannerItem);

            if(previousFocusedIndex != focusedIndex)
            {
                foreach(BannerItem bannerItem in bannerViewitemList)
                {
                    if(bannerItem != null && bannerItem.ItemIndex == focusedIndex)
                    {
                        offset = UnitSizeWidth / 2 - (bannerItem.UnitPositionX + bannerItem.UnitSizeWidth / 2);

                        if(moveOrder == "SETINDEX")
                        {
                            if(offset > 0)
                            {
                                this.moveOrder = "Left";
                            }
                            else if(offset < 0)
                            {
                                this.moveOrder = "Right";
                            }
                        }
                    }
                }
            }

            AddMoveAnimator(offset, moveOrder);

            this.unFocusWithMoveAnimator?.Play();
        }

        /// <summary>
        /// Binds data index lastItemCount + index into a new view. The split lets
        /// InitializeItemPosition pass a base and a positive or negative step, as in CreateItem(5,
        /// -1) for index 4.
        /// </summary>
        private BannerItem CreateItem(int lastItemCount, int index)
        {
            BannerItem item = new BannerItem()
            {
                UnitPosition = new UnitPosition(0, 0),
                UnitSize = new UnitSize(0, 0)
            };

            bannerViewbridge.BindBannerItem(lastItemCount + index, item);

            item.UpdateLayout();
            item.ItemIndex = lastItemCount + index;

            // Views created for a reload start invisible so the fade-in can reveal them.
            if (IsReloadAnimationRequired)
            {
                item.Opacity = 0;
            }
            Add(item);

            return item;
        }

        /// <summary>
        /// Builds the buffer outward from the focused index, alternating one item to the right
        /// (appended) and one to the left (prepended), wrapping at both ends. With 5 items and
        /// focus 0 it creates 0, 1, 4, 2, 3, and the list reads 3,4,0,1,2.
        /// </summary>
        private void InitializeItemPosition()
        {
            int createCount = bannerViewbridge.GetItemCount() > MAX_ITEM_BUFFER ? MAX_ITEM_BUFFER : bannerViewbridge.GetItemCount();
            int dataindexrear = 0;
            int dataindex = 1;
            int afterItemCount = 0;
            int beforeItemCount = -1;
            bool isBranchnext = true;

            // Existing views are unbound and destroyed only when the data count changed or an
            // update is forced.
            if (bannerViewbridge.GetItemCount() != totalItemCount || NeedUpdate)
            {
                BannerItem item;
                foreach (BannerItem bannerItem in bannerViewitemList)
                {
                    item = bannerItem;
                    bannerViewbridge.UnbindBannerItem(item.ItemIndex, item);
                    DestroyUtility.DestroyView(ref item);
                }
                bannerViewitemList.Clear();
            }

            // A focus past the end of the new data falls back to 0; with no data the loop below
            // creates nothing.
            if (focusedIndex > bannerViewbridge.GetItemCount() - 1)
            {
                focusedIndex = 0;
            }

            for (int i = focusedIndex; i < createCount + focusedIndex; i++)
            {
                if (i == focusedIndex)
                {
                    BannerItem item = CreateItem(0, i);
                    bannerViewitemList.AddLast(item);
                    afterItemCount = dataindexrear = focusedIndex;
                }
                else
                {
                    if (isBranchnext)
                    {
                        // Right side wraps: past the last index both base and step reset to 0, so
                        // the next item is data index 0.
                        if (dataindexrear + dataindex > bannerViewbridge.GetItemCount() - 1)
                        {
                            dataindexrear = 0;
                            dataindex = 0;
                        }
                        BannerItem item = CreateItem(dataindexrear, dataindex);
                        bannerViewitemList.AddLast(item);
                        dataindex++;
                    }
                    else
                    {
                        // Left side wraps: once focusedIndex plus the negative step drops below 0,
                        // base becomes the count and step -1, giving the last data index.
                        if(afterItemCount + beforeItemCount < 0)
                        {
                            afterItemCount = bannerViewbridge.GetItemCount();
                            beforeItemCount = -1;
                        }
                        BannerItem item = CreateItem(afterItemCount, beforeItemCount);
                        bannerViewitemList.AddFirst(item);
                        beforeItemCount--;
                    }
                    isBranchnext = !isBranchnext;
                }
            }

            // Makes SetItemPosition take the new leftmost x as the left recycle limit.
            setFirstItemPosition = true;
            this.totalItemCount = bannerViewbridge.GetItemCount();
        }

        /// <summary>
        /// Queues every item's shift by offset on the move animation and recycles items that would
        /// cross a limit. "Left" moves the strip right (positive offset), and items past
        /// lastItemPositionX minus half their width wrap to the front. "Right" moves it left, and
        /// items before firstItemPositionX wrap to the end.
        /// </summary>
        private void AddMoveAnimator(int offset, string direction)
        {
            if(direction == null)
            {
                return;
            }

            LinkedList<BannerItem> removeList = new LinkedList<BannerItem>();
            bool animstate = false;

            LinkedListNode<BannerItem> iter = bannerViewitemList.First;
            BannerItem item = iter.Value;

            // The left limit only grows, up to the current first item's x.
            if(item.UnitPositionX > firstItemPositionX)
            {
                firstItemPositionX = item.UnitPositionX;
            }

            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                int positionX = bannerItem.UnitPositionX + offset;

                if(direction == "Left")
                {
                    if (positionX > lastItemPositionX - (bannerItem.UnitSizeWidth / 2))
                    {
                        removeList.AddLast(bannerItem);
                    }
                    else
                    {
                        // Only items overlapping the view, with an 11-unit margin, are animated;
                        // the rest move at once and get moveState false.
                        if(bannerItem.UnitPositionX + bannerItem.UnitSizeWidth + offset >= -11 &&
                           bannerItem.UnitPositionX <= UnitSizeWidth + bannerItem.UnitSizeWidth + offset + 11)
                        {
                            unFocusWithMoveAnimator?.AnimateBy(bannerItem, "UnitPositionX", offset, CurveValues.BasicCurve);
                            bannerItem.moveState = true;
                        }
                        else
                        {
                            bannerItem.UnitPositionX = bannerItem.UnitPositionX + offset;
                            bannerItem.moveState = false;
                        }
                    }
                }
                else if(direction == "Right")
                {
                    if (positionX < firstItemPositionX)
                    {
                        removeList.AddLast(bannerItem);
                    }
                    else
                    {
                        if(bannerItem.UnitPositionX + bannerItem.UnitSizeWidth >= -11 && 
                           bannerItem.UnitPositionX <= UnitSizeWidth + bannerItem.UnitSizeWidth - offset + 11)
                        {
                            unFocusWithMoveAnimator?.AnimateBy(bannerItem, "UnitPositionX", offset, CurveValues.BasicCurve);
                            bannerItem.moveState = true;
                        }
                        else
                        {
                            bannerItem.UnitPositionX = bannerItem.UnitPositionX + offset;
                            bannerItem.moveState = false;
                        }
                    }
                }
            }

            int sumPositionX = 0;

            // Each recycled view is unbound and rebound to the data index next to the current end,
            // so data order stays continuous across the wrap.
            foreach(BannerItem bannerItem in removeList)
            {
                bannerViewitemList.Remove(bannerItem);
                bannerViewbridge.UnbindBannerItem(bannerItem.ItemIndex, bannerItem);
                bannerItem.UpdateLayout();
                
                LinkedListNode<BannerItem> lastItem = bannerViewitemList.Last;
                BannerItem lastBannerItem = lastItem.Value;
                LinkedListNode<BannerItem> firstItem = bannerViewitemList.First;
                BannerItem firstBannerItem = firstItem.Value;
                int index = 0;

                if(direction == "Left")
                {
                    index = firstBannerItem.ItemIndex - 1;
                    if (index < 0)
                    {
                        index = totalItemCount - 1;
                    }

                    bannerViewbridge.BindBannerItem(index, bannerItem);
                    bannerItem.UpdateLayout();
                    bannerItem.ItemIndex = index;
                    bannerViewitemList.AddFirst(bannerItem);

                    int itempositionX = 0;
                    if(sumPositionX == 0)
                    {
                        int indexX = 0;
                        if((index + 1 > totalItemCount - 1))
                        {
                            indexX = 0;
                        }
                        else
                        {
                            indexX = index + 1;
                        }

                        // Position of the item that was first. If it was moved at once (moveState
                        // false), the offset is subtracted below so placement uses its position
                        // before the move.
                        sumPositionX = GetItemPositionX(indexX, ref animstate);
                    }

                    if(!animstate)
                    {
                        sumPositionX -= offset;
                    }

                    // Placed one gap left of that neighbour, then animated by offset if its right
                    // edge will be on screen, or moved at once otherwise.
                    bannerItem.UnitPositionX = sumPositionX - bannerItem.UnitSizeWidth - ItemGap;

                    if(bannerItem.UnitPositionX + bannerItem.UnitSizeWidth + offset > 0)
                    {
                        unFocusWithMoveAnimator?.AnimateBy(bannerItem, "UnitPositionX", offset, CurveValues.BasicCurve);
                        bannerItem.moveState = true;
                        animstate = true;
                    }
                    else
                    {
                        bannerItem.UnitPositionX = bannerItem.UnitPositionX + offset;
                    }
                    // The next recycled view in this loop is placed to the left of this one.
                    sumPositionX = bannerItem.UnitPositionX;
                }
                else if (direction == "Right")
                {
                    // Rebinds to the index after the current last item, wrapping to 0.
                    index = lastBannerItem.ItemIndex + 1;
                    if(index >= totalItemCount)
                    {
                        index = 0;
                    }

                    bannerViewbridge.BindBannerItem(index, bannerItem);
                    bannerItem.UpdateLayout();
                    bannerItem.ItemIndex = index;
                    bannerViewitemList.AddLast(bannerItem);
                    // Right edge of the previous last item, found by data index; as on the Left
                    // side, the offset is subtracted if that item was moved at once.
                    sumPositionX = GetItemPositionXAddSizeWidth(lastBannerItem.ItemIndex, ref animstate);

                    if(!animstate)
                    {
                        sumPositionX -= offset;
                    }

                    // Placed one gap to its right, then animated by offset if it will still start
                    // inside the view width, or moved at once otherwise.
                    bannerItem.UnitPositionX = sumPositionX + ItemGap;
                    if(bannerItem.UnitPositionX + offset < UnitSizeWidth)
                    {
                        unFocusWithMoveAnimator?.AnimateBy(bannerItem, "UnitPositionX", offset, CurveValues.BasicCurve);
                        animstate = true;
                    }
                    else
                    {
                        bannerItem.UnitPositionX = bannerItem.UnitPositionX + offset;
                        animstate = false;
                    }
                }
            }
        }

        /// <summary>
        /// Right edge of the buffered item with that data index, copying its moveState into
        /// animstate. Returns 0 and leaves animstate unchanged when the index is not buffered.
        /// </summary>
        private int GetItemPositionXAddSizeWidth(int index, ref bool animstate)
        {
            int positionX = 0;

            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                if(bannerItem.ItemIndex == index)
                {
                    animstate = bannerItem.moveState;
                    positionX = bannerItem.UnitPosition.X + bannerItem.UnitSizeWidth;
                }
            }

            return positionX;
        }

        /// <summary>
        /// Left x of the buffered item with that data index, with the same animstate and not-found
        /// behaviour as GetItemPositionXAddSizeWidth.
        /// </summary>
        private int GetItemPositionX(int index, ref bool animstate)
        {
            int positionX = 0;

            foreach(BannerItem bannerItem in bannerViewitemList)
            {
                if(bannerItem.ItemIndex == index)
                {
                    animstate = bannerItem.moveState;
                    positionX = bannerItem.UnitPosition.X;
                }
            }

            return positionX;
        }
    }
}
