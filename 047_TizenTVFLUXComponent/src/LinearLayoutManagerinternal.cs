/*
 * Lays out the children of a scrollable list along one axis and animates focus moves, group
 * folding and unfolding, and edge bounces. Fill walks the group, item and divider sequence through
 * NextIndex and hands each position to a per-type layout method, which places a ScrollableItem's
 * Rect at layoutState.Offset and reports the space it consumed. ScrollBy sets layoutState from the
 * child nearest the scroll direction, fills new items, recycles children that leave the viewport,
 * and then shifts what remains. LayoutChildren and CorrectChildren rebuild the children around
 * anchorInfo and pin them to the padding edges. The fields layoutState, anchorInfo and
 * shouldReverseLayout are shared by all of these, so each caller sets them before filling.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.BaseComponents.View;
using Log = Tizen.Log;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// LinearLayoutManager is a inner class for ScrollableView.
    /// </summary>
    internal class LinearLayoutManagerinternal : ScrollableLayoutManager
    {
        /// <summary>
        /// Copied from OrientationHelper so that comparisons with the orientation field use the
        /// same values the helper was built with.
        /// </summary>
        internal static readonly int HORIZONTAL = OrientationHelper.HORIZONTAL;
        internal static readonly int VERTICAL = OrientationHelper.VERTICAL;

        /// <summary>
        /// Marks an item index that points at no item; NextIndex gives it to group titles and group
        /// dividers, and the pending-scroll fields start with it.
        /// </summary>
        internal static readonly int NO_POSITION = ScrollableItem.NO_POSITION;
        /// <summary>
        /// Int32.MinValue is used as the "no offset requested" value for
        /// pendingScrollPositionOffset.
        /// </summary>
        internal static readonly int INVALID_OFFSET = Int32.MinValue;

        /// <summary>
        /// Motion names that can be passed to StopMotion. PlayBounceBackMotion stops the delete,
        /// focus-move and swap motions by these names before it bounces.
        /// </summary>
        internal static readonly String MOTION_INSERT = "Insert";
        internal static readonly String MOTION_DELETE = "Delete";
        internal static readonly String MOTION_FOCUSMOVE = "FocusMove";
        internal static readonly String MOTION_BOUNCEBACK = "BounceBack";
        internal static readonly String MOTION_SWAPITEM = "SwapItem";

        internal static readonly float MAX_SCROLL_FACTOR = 1f / 3f;

        /// <summary>
        /// Compared against HORIZONTAL and VERTICAL throughout the class. It must stay in step with
        /// orientationHelper, which is why SetOrientation rebuilds the helper whenever this value
        /// changes.
        /// </summary>
        protected int orientation;
        /// <summary>
        /// Maps start, end, spacing and measurement onto the current axis, so the layout code can
        /// be written once for both orientations.
        /// </summary>
        internal OrientationHelper orientationHelper;
        /// <summary>
        /// The shared fill cursor: current group, item and type, Offset, Available space, Extra,
        /// cache budget and directions. It is set by UpdateLayoutState or
        /// UpdateLayoutStateToFillStart/End and then used up by Fill.
        /// </summary>
        internal LayoutState layoutState;

        /// <summary>
        /// Animation players are created only when first needed and are released in Dispose. Each
        /// one is cleared before it is reused.
        /// </summary>
        internal FluxAnimationPlayer bounceBackAni;
        internal FluxAnimationPlayer insertItemAni;
        internal FluxAnimationPlayer deleteItemAni;
        internal FluxAnimationPlayer swapItemAni;
        /// <summary>
        /// Slides children to their recomputed positions after a focus move that needs no scroll
        /// (see ConfigureFocusMoveAnimation).
        /// </summary>
        protected internal FluxAnimationPlayer pushBackAni;
        /// <summary>
        /// Plays the fold and unfold motions. Its Finished handler recycles the scraps that were
        /// kept visible while it ran.
        /// </summary>
        internal FluxAnimationPlayer groupFoldingAni;

        /// <summary>
        /// Holds an item's view position before and after a fold or unfold relayout. A null entry
        /// means the position is not known, and Step 6 of GroupFolderCaseFocusMoveHandler uses that
        /// to choose between animating the item, placing it directly, or skipping it.
        /// </summary>
        internal class ItemInfo
        {
            public Vector2 PrevPosition;
            public Vector2 PostPosition;
            public ItemInfo()
            {
                // Both positions start null, so a position counts as known only once a handler has
                // set it.
                PrevPosition = null;
                PostPosition = null;
            }
        }

        internal PerformanceTracker performanceMoveFocusTracker = new PerformanceTracker(); // For Performance Logging
        internal PerformanceTracker performanceFillTracker = new PerformanceTracker(); // For Performance Logging
        /// <summary>
        /// The item and coordinate that LayoutChildren fills outward from. UpdateAnchor sets it,
        /// and offset collects the gap corrections made by CorrectChildren.
        /// </summary>
        internal AnchorInfo anchorInfo = new AnchorInfo();
        /// <summary>
        /// A single result object reused by Fill and FillWithEndItem. LayoutItem resets it before
        /// each item, so no value carries over from one item to the next.
        /// </summary>
        internal readonly LayoutChunkResult layoutChunkResultInst = new LayoutChunkResult();

        /// <summary>
        /// When true, the child at index 0 is on the end side. Loops then run in reverse, and edges
        /// are measured from item ends instead of starts.
        /// </summary>
        internal bool shouldReverseLayout = false;
        internal bool prevReverseLayout = false;

        /// <summary>
        /// The pending-scroll target starts out as "none" (NO_POSITION and INVALID_OFFSET).
        /// </summary>
        internal int pendingScrollGroupIndex = NO_POSITION;
        internal int pendingScrollItemIndex = NO_POSITION;
        internal int pendingScrollPositionOffset = INVALID_OFFSET;

        /// <summary>
        /// Items involved in insert and delete motions. Dispose clears them.
        /// </summary>
        internal ScrollableItem insertingItem = null;
        internal List<ScrollableItem> pendingDeleteItems = new List<ScrollableItem>();
        internal ScrollableItem deletingItem = null;
        internal ScrollableItem pendingFocusItem = null;

        /// <summary>
        /// The helper is built for the given orientation, and the fill cursor starts at the start
        /// edge inside the padding.
        /// </summary>
        public LinearLayoutManagerinternal(int orientation)
        {
            this.orientation = orientation;
            orientationHelper = OrientationHelper.CreateOrientationHelper(this, orientation);
            layoutState = new LayoutState();
            layoutState.Offset = orientationHelper.GetStartAfterPadding();
        }

        /// <summary>
        /// Rebuilds the helper only when the orientation actually changes. layoutState and the
        /// current children are left as they are.
        /// </summary>
        internal void SetOrientation(int orientation)
        {
            if (orientation != this.orientation)
            {
                this.orientation = orientation;
                orientationHelper = OrientationHelper.CreateOrientationHelper(this, orientation);
            }
        }

        internal int GetOrientation()
        {
            return orientation;
        }

        /// <summary>
        /// Releases every animation player and drops the item references held for pending insert,
        /// delete and focus motions.
        /// </summary>
        public override void Dispose()
        {
            DestroyUtility.DestroyFluxAnimationPlayer(ref bounceBackAni);
            DestroyUtility.DestroyFluxAnimationPlayer(ref insertItemAni);
            pendingFocusItem = null;
            DestroyUtility.DestroyFluxAnimationPlayer(ref deleteItemAni);
            pendingDeleteItems?.Clear();
            pendingDeleteItems = null;
            insertingItem = null;
            deletingItem = null;
            DestroyUtility.DestroyFluxAnimationPlayer(ref swapItemAni);
            DestroyUtility.DestroyFluxAnimationPlayer(ref pushBackAni);
            // Detaches OnGroupFoldingAniFinished before the player is destroyed, so the handler is
            // not left attached to it.
            if (groupFoldingAni != null)
            {
                groupFoldingAni.Finished -= OnGroupFoldingAniFinished;
            }
            DestroyUtility.DestroyFluxAnimationPlayer(ref groupFoldingAni);
            base.Dispose();
        }

        /// <summary>
        /// Does nothing here: this class lays out its children through LayoutChildren, Fill and
        /// ScrollBy instead.
        /// </summary>
        public override void OnLayoutChildren(Recycler recycler)
        {
        }

        /// <summary>
        /// A linear layout has a single column, so the column end and the column max end are both
        /// just the item's own end; the same holds for the start pair below.
        /// </summary>
        protected override float GetColumnEnd(ScrollableItem item)
        {
            return orientationHelper.GetItemEnd(item);
        }

        protected override float GetColumnMaxEnd(ScrollableItem item)
        {
            return orientationHelper.GetItemEnd(item);
        }

        protected override float GetColumnStart(ScrollableItem item)
        {
            return orientationHelper.GetItemStart(item);
        }

        protected override float GetColumnMinStart(ScrollableItem item)
        {
            return orientationHelper.GetItemStart(item);
        }


        /// <summary>
        /// A group index is valid from 0 up to, but not including, GetGroupCount().
        /// </summary>
        protected bool IsValidGroupIndex(int groupIndex)
        {
            return groupIndex >= 0 && groupIndex < GetGroupCount();
        }


        /// <summary>
        /// An item index is valid only inside a valid group, from 0 up to that group's item count
        /// minus one.
        /// </summary>
        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            return IsValidGroupIndex(groupIndex) && itemIndex >= 0 && itemIndex < GetItemCount(groupIndex);
        }


        /// <summary>
        /// Returns the gap to add after the item just placed. The layout methods call it after Next
        /// has advanced layoutState, so the "current" fields already describe the following item.
        /// Example: in tail direction, Next moves from a group title to item 0, and the gap becomes
        /// TitleGap.
        /// </summary>
        protected int GetItemGap(LayoutState layoutState)
        {
            int itemGap = 0;
            // In tail direction, the step from a title to item 0 of its group gets TitleGap; every
            // other step gets the helper's item spacing, truncated to int.
            if (layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL)
            {
                if (layoutState.CurrentItemIndex == 0 && layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    itemGap = TitleGap;
                }
                else
                {
                    itemGap = (int)orientationHelper.GetItemSpacing();
                }
            }
            else
            {
                // In head direction, the next item is a group title only when stepping back past
                // item 0. Vertically that gap is TitleGap; horizontally titles overlap their
                // items, so ordinary spacing is used.
                if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_TITLE
                    && orientation == VERTICAL)
                {
                    itemGap = TitleGap;
                }
                else
                {
                    itemGap = (int)orientationHelper.GetItemSpacing();
                }
            }

            return itemGap;
        }

        /// <summary>
        /// Nudges the children at the edge the user pushed against and springs them back. The first
        /// child animated is the one on the pushed edge, and later children start a little later
        /// each time (see ConfigureBounceBack).
        /// </summary>
        internal override void PlayBounceBackMotion(FocusDirection direction)
        {
            Log.Fatal("TV.FLUX.Component", string.Format("direction:{0}", direction));
            // No bounce while IsScrolling reports true, and none while an earlier bounce is still
            // playing.
            if (IsScrolling())
            {
                return;
            }

            StopMotion(MOTION_DELETE);
            StopMotion(MOTION_FOCUSMOVE);
            StopMotion(MOTION_SWAPITEM);


            if (bounceBackAni == null)
            {
                bounceBackAni = new FluxAnimationPlayer();
            }
            else
            {
                if (bounceBackAni.State == FluxAnimationPlayer.States.Playing)
                {
                    return;
                }
            }
            // The player is reused, so animations from the last bounce are removed before new ones
            // are added.
            bounceBackAni.Clear();

            // Left or Up starts from the child on the start side and moves children toward
            // positive coordinates. Right or Down starts from the end side and moves them toward
            // negative ones. Any other direction adds no animations, and the player still plays
            // with nothing in it.
            if (direction == FocusDirection.Left || direction == FocusDirection.Up)
            {
                if (shouldReverseLayout)
                {
                    ConfigureBounceBack(GetChildCount() - 1, -1, 0, 1, 1);
                }
                else
                {
                    ConfigureBounceBack(0, GetChildCount(), 0, 1, 1);
                }
            }
            else if (direction == FocusDirection.Right || direction == FocusDirection.Down)
            {
                if (shouldReverseLayout)
                {
                    ConfigureBounceBack(0, GetChildCount(), 0, 1, -1);
                }
                else
                {
                    ConfigureBounceBack(GetChildCount() - 1, -1, 0, 1, -1);
                }
            }

            bounceBackAni.Play();
        }
        /// <summary>
        /// Runs after CalculateChilrenRect, where offset is the end of the last child. If the
        /// content stops short of the end padding, every rect shifts forward by the gap. If that
        /// leaves empty space at the start, the rects shift back. Example: end padding edge 1000,
        /// content from -300 to 900: shift +100, the first child starts at -200, the second check
        /// finds gap 200 &gt; 0, so no shift back.
        /// </summary>
        internal void CalculateOffesetChildRectLtR(float offset)
        {
            float gap = orientationHelper.GetEndAfterPadding() - offset;
            Log.Fatal("TV.FLUX.Component", string.Format("gap:{0} GetEndAfterPadding:{1} offset:{2}",
                gap, orientationHelper.GetEndAfterPadding(), offset));
            if (gap > 0)
            {
                OffsetChildrenRect(gap);
                // Child 0 is the start-side child in this non-reversed case. A negative gap means
                // it now starts after the start padding, so the rects are shifted back by that
                // amount.
                gap = orientationHelper.GetStartAfterPadding() - orientationHelper.GetItemStart(GetChildAt(0));
                if (gap < 0)
                {
                    OffsetChildrenRect(gap);
                }
            }
        }

        /// <summary>
        /// The reversed counterpart. Here offset is where the leftmost child begins. If it begins
        /// after the start padding, the rects move toward the start. Then child 0, which is the
        /// end-side child in reverse layout, is pulled back if its end no longer reaches the end
        /// padding.
        /// </summary>
        internal void CalculateOffesetChildRectRtL(float offset)
        {
            float gap = orientationHelper.GetStartAfterPadding() - offset;
            Log.Fatal("TV.FLUX.Component", string.Format("gap:{0} GetStartAfterPadding:{1} offset:{2}",
               gap, orientationHelper.GetStartAfterPadding(), offset));
            if (gap < 0)
            {
                OffsetChildrenRect(gap);
                gap = orientationHelper.GetEndAfterPadding() - orientationHelper.GetItemEnd(GetChildAt(0));
                if (gap > 0)
                {
                    OffsetChildrenRect(gap);
                }
            }
        }

        /// <summary>
        /// Moves each child's rect along the axis through the helper. ScrollBy uses this instead of
        /// OffsetChildren when bApplyOffset is false.
        /// </summary>
        internal void OffsetChildrenRect(float gap)
        {
            int childCount = GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);
                orientationHelper.OffsetChildRect(child, gap);
            }
        }

        /// <summary>
        /// Handles a focus change. First it works out whether the group being left must fold and
        /// whether the newly focused folder must unfold. Only when neither is needed does it take
        /// the simple push-back path.
        /// </summary>
        internal override void MoveFocus(ScrollableItem prevFocusItem, ScrollableItem focusedItem, Recycler recycler)
        {

            performanceMoveFocusTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL);

            // MOTION_ALL is passed so that no earlier motion keeps moving children while their
            // rects are recomputed.
            StopMotion(MOTION_ALL);

            int focusDir = 0;

            // Step 1. Get needFoldGroupIndex and needUnfoldGroupIndex
            int needFoldGroupIndex = -1;
            // When focusedItem is null, the lifted comparison int != null is true, so leaving a
            // foldable group for no item still folds it.
            if (prevFocusItem != null
                && prevFocusItem.LayoutGroupIndex != focusedItem?.LayoutGroupIndex
                && IsGroupFoldable(prevFocusItem.LayoutGroupIndex))
            {
                needFoldGroupIndex = prevFocusItem.LayoutGroupIndex;
            }

            int needUnfoldGroupIndex = -1;
            // The check info?.LongPressMode == false fails when info is null, so no group unfolds
            // in that case, nor in long-press mode.
            if (focusedItem != null && focusedItem.ItemType == ScrollableItem.Type.TYPE_GROUP_FOLDER && info?.LongPressMode == false)
            {
                needUnfoldGroupIndex = focusedItem.LayoutGroupIndex;
                // The direction is forward when the folder's group comes after the previous focus.
                // With no previous focus, -1 is used, so the direction is also forward. Example:
                // previous focus in group 2, folder of group 3, so focusDir is 1.
                focusDir = focusedItem.LayoutGroupIndex > (prevFocusItem?.LayoutGroupIndex ?? -1) ? 1 : -1;
                // Focus is meant to land on the unfolded group's edge that faces where it came
                // from: item 0 when moving forward, the last item when moving backward.
                info.SetPendingFocusIndex(focusedItem.LayoutGroupIndex, focusDir == 1 ? 0 : GetItemCount(focusedItem.LayoutGroupIndex) - 1);
            }

            if (needFoldGroupIndex == -1 && needUnfoldGroupIndex == -1)
            {
                FocusMoveHandler(prevFocusItem, focusedItem, recycler);
            }
            else
            {
                GroupFolderCaseFocusMoveHandler(prevFocusItem, focusedItem, recycler, needFoldGroupIndex, needUnfoldGroupIndex, focusDir);
            }
            performanceMoveFocusTracker.Record("      Layout.MoveFocus - Done");
        }


        /// <summary>
        /// Snapshots each child's current view position, recomputes all rects for the new focus and
        /// selection states, pins the result to the padding edges, and then either animates or
        /// scrolls. It reads GetChildAt(0), so it expects at least one child.
        /// </summary>
        private void FocusMoveHandler(ScrollableItem prevFocusItem, ScrollableItem focusedItem, Recycler recycler)
        {
            if (pushBackAni == null)
            {
                pushBackAni = new FluxAnimationPlayer(MotionTypes.Basic_01);
            }

            // The snapshot is keyed by ItemView. ConfigureFocusMoveAnimation looks up each current
            // child's view in it, so the set of children must not change in between.
            Dictionary<View, Rect> childInfo = new Dictionary<View, Rect>();
            int childCount = GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem child = GetChildAt(i);
                // Rect plus the left and top padding is where the view itself sits inside its
                // padded rect. That is the position compared against later.
                childInfo[child.ItemView] = new Rect(child.Rect.X + child.Padding.Left, child.Rect.Y + child.Padding.Top, child.Rect.Width, child.Rect.Height);
            }

            // Recomputation starts from the current edge child, the start in normal layout and the
            // end in reverse, so the content keeps its place until the edge correction runs.
            float startOffset = shouldReverseLayout ? orientationHelper.GetItemEnd(GetChildAt(0)) : orientationHelper.GetItemStart(GetChildAt(0));
            CalculateChilrenRect(ref startOffset);
            if (shouldReverseLayout)
            {
                CalculateOffesetChildRectRtL(startOffset);
            }
            else
            {
                CalculateOffesetChildRectLtR(startOffset);
            }

            ConfigureFocusMoveAnimation(prevFocusItem, focusedItem, recycler, childInfo, childCount);
            childInfo.Clear();
        }

        /// <summary>
        /// Runs a focus move that folds or unfolds a group. itemsInfo collects every item's
        /// position before and after the relayout, including scraps that are leaving.
        /// groupFoldingAni gathers the opacity and position animations and plays them all at once
        /// at the end. The steps must run in order: positions recorded in Step 1 become the
        /// starting points for Step 6.
        /// </summary>
        private void GroupFolderCaseFocusMoveHandler(ScrollableItem prevFocusItem, ScrollableItem focusedItem, Recycler recycler, int needFoldGroupIndex, int needUnfoldGroupIndex, int focusDir)
        {
            if (groupFoldingAni == null)
            {
                groupFoldingAni = new FluxAnimationPlayer(MotionTypes.Basic_01);
                groupFoldingAni.Finished += OnGroupFoldingAniFinished;
            }
            // Clears the animations left from the previous fold.
            groupFoldingAni.Clear();

            float unfoldGroupInitPos = 0;
            float foldGroupDestPos = 0;
            List<ScrollableItem> needFoldItems = new List<ScrollableItem>();
            Dictionary<ScrollableItem, ItemInfo> itemsInfo = new Dictionary<ScrollableItem, ItemInfo>();

            int childCount = GetChildCount();
            // The first and last item views and the visible edges are captured before relayout.
            // They are later used to predict where items that newly appear should slide in from.
            ScrollableItem firstItemView = FindFirstItemView(0, childCount);
            ScrollableItem lastItemView = FindFirstItemView(childCount - 1, -1);
            float firstVisibleItemStart = orientationHelper.GetItemStart(GetChildClosestToStart());
            float lastVisibleItemEnd = orientationHelper.GetItemEnd(GetChildClosestToEnd());

            // Step 1. For removing fold group items later, create fold-in animatios first.
            //         And prepare unfolding group items' animations and final positions
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem itemView = GetChildAt(i);

                // GetItemInfo returns the same record for an item every time, so the positions set
                // in different steps end up in one entry.
                ItemInfo itemInfo = GetItemInfo(itemView, ref itemsInfo);
                itemInfo.PrevPosition = new Vector2(itemView.Rect.X + itemView.Padding.Left, itemView.Rect.Y + itemView.Padding.Top);

                // Items of the folding group are kept so they can be faded out once their folder
                // appears. foldGroupDestPos records the main-axis position of the group's item 0
                // when focus moves forward, or of its last item when focus moves backward.
                if (itemView.GroupIndex == needFoldGroupIndex && itemView.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    needFoldItems.Add(itemView);
                    if (focusDir == 1 && itemView.ItemIndex == 0)
                    {
                        foldGroupDestPos = orientation == HORIZONTAL
                            ? (itemView.Rect.X + itemView.Padding.Left)
                            : (itemView.Rect.Y + itemView.Padding.Top);
                    }
                    else if (focusDir == -1 && itemView.ItemIndex == GetItemCount(itemView.GroupIndex) - 1)
                    {
                        foldGroupDestPos = orientation == HORIZONTAL
                            ? (itemView.Rect.X + itemView.Padding.Left)
                            : (itemView.Rect.Y + itemView.Padding.Top);
                    }
                }
                else if (itemView.GroupIndex == needUnfoldGroupIndex && itemView.ItemType == ScrollableItem.Type.TYPE_GROUP_FOLDER)
                {
                    // The folder of the unfolding group fades out between times 0 and 166. Its
                    // main-axis position becomes the point from which the group's items appear.
                    groupFoldingAni.AnimateTo(itemView.ItemView, "Opacity", 0, 0, 166);
                    unfoldGroupInitPos = orientation == HORIZONTAL
                        ? (itemView.Rect.X + itemView.Padding.Left)
                        : (itemView.Rect.Y + itemView.Padding.Top);
                }
            }

            // Step 2. Pumping by layoutChildren
            UpdateAnchor(needFoldGroupIndex, needUnfoldGroupIndex);

            // Resets the correction total, so CorrectChildren starts summing from zero.
            anchorInfo.offset = 0;
            // Passed to every LayoutView call in this relayout. The views are later moved by
            // groupFoldingAni starting from the positions recorded in Step 1.
            layoutState.ApplyPosition = false;
            float startOffset = 0;
            float endOffset = 0;
            LayoutChildren(recycler, ref startOffset, ref endOffset);
            // bApplyOffset is false, so the gap fixes move rects only. The final ScrollBy inside
            // CorrectChildren uses its default arguments, though.
            CorrectChildren(recycler, startOffset, endOffset, false);
            // Children dropped by the relayout are now scraps. Each gets a target position at the
            // new content edge so it can slide out before the Finished handler recycles it.
            LayoutForPredictiveAnimations(recycler, startOffset, endOffset, ref itemsInfo);

            // Step 3. Make correct focus move for spot-on focused item
            ResolveFoldUnfoldMotion(needFoldGroupIndex, needUnfoldGroupIndex, needFoldItems, unfoldGroupInitPos, foldGroupDestPos, ref itemsInfo, ref focusedItem);

            // Step 4. Scroll to child on screen again if child is still offscreen after layoutChildren
            ScrollableItem awaitingScrollToFocused = focusedItem != null ? focusedItem : prevFocusItem;
            // Only the component along the layout axis matters. If it is non-zero, ScrollBy
            // recycles children and moves rects only, leaving view positions to the animation.
            Vector2 offset = GetChildOnScreenScrollAmount(awaitingScrollToFocused);
            float distance = orientation == HORIZONTAL ? offset.X : offset.Y;
            if (!distance.Equals(0))
            {
                ScrollBy(distance, recycler, true, false);
            }

            // Step 5. Building prevLayout and currLayout for each item
            // Step 5.1. Find out normal layout and predict-back layout for all items
            childCount = GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem itemView = GetChildAt(i);
                ItemInfo itemInfo = GetItemInfo(itemView, ref itemsInfo);
                itemInfo.PostPosition = new Vector2(itemView.Rect.X + itemView.Padding.Left, itemView.Rect.Y + itemView.Padding.Top);
                // A child with no earlier position has just come into view. Its start is predicted
                // from the old edges when it lies outside them.
                if (itemInfo.PrevPosition == null)
                {
                    itemInfo.PrevPosition = GetPreferValue(itemView, firstItemView, lastItemView, firstVisibleItemStart, lastVisibleItemEnd);

                    if (itemInfo.PrevPosition != null)
                    {
                        // The view jumps to the predicted start, so the Position animation in Step
                        // 6 slides it in from the edge.
                        itemView.ItemView.Position2D = itemInfo.PrevPosition;
                    }
                    else
                    {
                        // A new child inside the old edges that belongs to the unfolding group
                        // starts at the folder's position, transparent, and fades in.
                        if (itemView.GroupIndex == needUnfoldGroupIndex && itemView.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
                        {
                            ResolveUnfoldItem(itemView, unfoldGroupInitPos);
                            itemInfo.PrevPosition = new Vector2(itemView.ItemView.PositionX, itemView.ItemView.PositionY);
                        }
                    }
                }
            }

            // Step 6. Doing playLayoutChildAnimation
            {
                // Items with both positions animate only if they moved, over times 0 to 500. Items
                // with only a post position are placed directly. Items with no post position, such
                // as scraps with no prediction, are left alone.
                foreach (ScrollableItem itemView in itemsInfo.Keys)
                {
                    ItemInfo itemInfo = itemsInfo[itemView];
                    if (itemInfo.PostPosition != null)
                    {
                        if (itemInfo.PrevPosition != null)
                        {
                            if (!itemInfo.PostPosition.X.Equals(itemInfo.PrevPosition.X) || !itemInfo.PostPosition.Y.Equals(itemInfo.PrevPosition.Y))
                            {
                                groupFoldingAni.AnimateTo(itemView.ItemView, "Position", new Vector3(itemInfo.PostPosition.X, itemInfo.PostPosition.Y, 0), 0, 500);
                            }
                        }
                        else
                        {
                            itemView.ItemView.Position2D = itemInfo.PostPosition;
                        }
                    }
                }
            }
            // Plays every collected animation together. The Finished handler then recycles the
            // scraps.
            groupFoldingAni.Play();
            itemsInfo.Clear();
        }

        /// <summary>
        /// Returns the record for keyItem, creating and storing an empty one if it is missing, so
        /// each item has exactly one ItemInfo in the dictionary.
        /// </summary>
        private ItemInfo GetItemInfo(ScrollableItem keyItem, ref Dictionary<ScrollableItem, ItemInfo> itemsInfo)
        {
            ItemInfo value;
            if (itemsInfo.TryGetValue(keyItem, out value))
            {
                return value;
            }
            value = new ItemInfo();
            itemsInfo[keyItem] = value;
            return value;
        }

        /// <summary>
        /// Chooses the item the relayout will be built around, based on the first visible item, and
        /// keeps that item's leading edge (its end in reverse layout) fixed. If no item is visible,
        /// anchorInfo is left unchanged.
        /// </summary>
        private void UpdateAnchor(int needFoldGroupIndex, int needUnfoldGroupIndex)
        {
            ScrollableItem firstVisibileItem = FindFirstVisibleItem();
            if (firstVisibileItem != null)
            {
                // The anchor's group is about to fold and its items will disappear, so the group's
                // folder (item index -1) becomes the anchor.
                if (firstVisibileItem.GroupIndex == needFoldGroupIndex)
                {
                    anchorInfo.GroupIndex = firstVisibileItem.LayoutGroupIndex;
                    anchorInfo.ItemIndex = -1;
                    anchorInfo.ItemType = (int)ScrollableItem.Type.TYPE_GROUP_FOLDER;
                }
                else if (firstVisibileItem.GroupIndex == needUnfoldGroupIndex)
                {
                    anchorInfo.GroupIndex = firstVisibileItem.LayoutGroupIndex;
                    anchorInfo.ItemIndex = 0;
                    anchorInfo.ItemType = (int)ScrollableItem.Type.TYPE_ITEM_VIEW;
                }
                else
                {
                    anchorInfo.GroupIndex = firstVisibileItem.LayoutGroupIndex;
                    anchorInfo.ItemIndex = firstVisibileItem.LayoutItemIndex;
                    anchorInfo.ItemType = (int)firstVisibileItem.ItemType;
                }
                if (shouldReverseLayout)
                {
                    anchorInfo.Coordinate = orientationHelper.GetItemEnd(firstVisibileItem);
                }
                else
                {
                    anchorInfo.Coordinate = orientationHelper.GetItemStart(firstVisibileItem);
                }
            }
        }

        /// <summary>
        /// Gives each scrap a post position at the new content edges, using startOffset and
        /// endOffset from LayoutChildren. If either item-view search finds nothing, no scrap gets a
        /// post position and the scraps are not animated.
        /// </summary>
        private void LayoutForPredictiveAnimations(Recycler recycler, float startOffset, float endOffset, ref Dictionary<ScrollableItem, ItemInfo> itemsInfo)
        {
            var firstIndex = GetChildCount() - 1;
            ScrollableItem firstItemView = FindFirstItemView(0, firstIndex);
            if (firstItemView == null)
            {
                return;
            }
            ScrollableItem lastItemView = FindFirstItemView(firstIndex - 1, -1);
            if (lastItemView == null)
            {
                return;
            }

            // Scraps are the children that were detached by ScrapAttachedViews and not reused by
            // the relayout.
            int scrapCount = recycler.GetScrapCount();
            for (int i = 0; i < scrapCount; i++)
            {
                ScrollableItem scrap = recycler.GetScrapViewAt(i);
                ItemInfo scrapInfo = GetItemInfo(scrap, ref itemsInfo);
                scrapInfo.PostPosition = GetPreferValue(scrap, firstItemView, lastItemView, startOffset, endOffset);
            }
        }

        /// <summary>
        /// Maps an item outside the reference range onto an edge along the axis and keeps its
        /// cross-axis position. Items at or after lastView go to the end edge (the start edge in
        /// reverse layout). Items at or before firstView go to the start edge (the end edge in
        /// reverse). Items in between get null. lastView must not be null; firstView may be.
        /// </summary>
        private Vector2 GetPreferValue(ScrollableItem item, ScrollableItem firstView, ScrollableItem lastView, float startOffset, float endOffset)
        {
            // Ordering is by group first, then by item index. An item equal to lastView goes to
            // the end branch even if it is also firstView. Example: horizontal, not reversed, item
            // in group 5, lastView in group 4, endOffset 1800, giving (1800, Rect.Y +
            // Padding.Top).
            if (item.GroupIndex > lastView.GroupIndex || (item.GroupIndex == lastView.GroupIndex && item.ItemIndex >= lastView.ItemIndex))
            {
                if (!shouldReverseLayout)
                {
                    return new Vector2(
                        orientation == HORIZONTAL ? endOffset : (item.Rect.X + item.Padding.Left),
                        orientation == HORIZONTAL ? (item.Rect.Y + item.Padding.Top) : endOffset);
                }
                else
                {
                    return new Vector2(
                        orientation == HORIZONTAL ? startOffset : (item.Rect.X + item.Padding.Left),
                        orientation == HORIZONTAL ? (item.Rect.Y + item.Padding.Top) : startOffset);
                }
            }
            else if (firstView != null && (item.GroupIndex < firstView.GroupIndex || (item.GroupIndex == firstView.GroupIndex && item.ItemIndex <= firstView.ItemIndex)))
            {
                if (!shouldReverseLayout)
                {
                    return new Vector2(
                        orientation == HORIZONTAL ? startOffset : (item.Rect.X + item.Padding.Left),
                        orientation == HORIZONTAL ? (item.Rect.Y + item.Padding.Top) : startOffset);
                }
                else
                {
                    return new Vector2(
                        orientation == HORIZONTAL ? endOffset : (item.Rect.X + item.Padding.Left),
                        orientation == HORIZONTAL ? (item.Rect.Y + item.Padding.Top) : endOffset);
                }
            }
            return null;
        }

        /// <summary>
        /// Sets up the fold and unfold motions on the relaid-out children. It also hands back,
        /// through focusedItem, the unfolded item that should take focus.
        /// </summary>
        private void ResolveFoldUnfoldMotion(int needFoldGroupIndex, int needUnfoldGroupIndex, List<ScrollableItem> needFoldItems, float unfoldGroupInitPos, float foldGroupDestPos, ref Dictionary<ScrollableItem, ItemInfo> itemsInfo, ref ScrollableItem focusedItem)
        {
            int childCount = GetChildCount();
            for (int i = 0; i < childCount; i++)
            {
                ScrollableItem itemView = GetChildAt(i);

                // The folder of the folded group now exists. Each folded item fades out between
                // times 0 and 166 and heads for the folder's rect origin (without padding), so the
                // items collapse into it.
                if (itemView.GroupIndex == needFoldGroupIndex && itemView.ItemType == ScrollableItem.Type.TYPE_GROUP_FOLDER)
                {
                    foreach (ScrollableItem foldItem in needFoldItems)
                    {
                        groupFoldingAni.AnimateTo(foldItem.ItemView, "Opacity", 0, 0, 166);

                        ItemInfo foldItemInfo = GetItemInfo(foldItem, ref itemsInfo);
                        foldItemInfo.PostPosition = new Vector2(itemView.Rect.X, itemView.Rect.Y);
                    }

                    // The folder starts fully transparent and fades in between times 83 and 249,
                    // after the folded items have begun to fade.
                    itemView.ItemView.Opacity = 0;
                    groupFoldingAni.AnimateTo(itemView.ItemView, "Opacity", 1, 83, 249, null);
                    ItemInfo groupFolderItemInfo = GetItemInfo(itemView, ref itemsInfo);
                    groupFolderItemInfo.PostPosition = new Vector2(itemView.Rect.X, itemView.Rect.Y);
                }
                else if (itemView.GroupIndex == needUnfoldGroupIndex && itemView.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    // Each unfolded item starts at the old folder's position, transparent. That
                    // start position is stored as PrevPosition so Step 6 animates it to its new
                    // place.
                    ResolveUnfoldItem(itemView, unfoldGroupInitPos);
                    ItemInfo unfoldItemInfo = GetItemInfo(itemView, ref itemsInfo);
                    unfoldItemInfo.PrevPosition = new Vector2(itemView.ItemView.PositionX, itemView.ItemView.PositionY);

                    // The item whose index matches info.FocusItemIndex gets the Focused state,
                    // becomes the item the caller scrolls to in Step 4, and receives real focus
                    // from FocusManager.
                    if (itemView.ItemIndex == info.FocusItemIndex)
                    {
                        itemView.CurrentState = "Focused";
                        focusedItem = itemView;
                        FocusManager.Instance.SetCurrentFocusView(itemView.ItemView);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the view at the folder's main-axis position, keeps the cross-axis position from its
        /// rect, and fades it from 0 to 1 between times 0 and 166.
        /// </summary>
        private void ResolveUnfoldItem(ScrollableItem item, float unfoldGroupInitPos)
        {
            if (orientation == HORIZONTAL)
            {
                item.ItemView.PositionX = unfoldGroupInitPos;
                item.ItemView.PositionY = item.Rect.Y + item.Padding.Top;
            }
            else
            {
                item.ItemView.PositionX = item.Rect.X + item.Padding.Left;
                item.ItemView.PositionY = unfoldGroupInitPos;
            }
            item.ItemView.Opacity = 0;
            groupFoldingAni.AnimateTo(item.ItemView, "Opacity", 1, 0, 166);
        }

        /// <summary>
        /// Recycles scraps only after the fold motion ends, so views leaving the layout stay
        /// visible while they fade and slide.
        /// </summary>
        internal void OnGroupFoldingAniFinished(object sender, EventArgs e)
        {
            RemoveAndRecycleScraps();
        }

        /// <summary>
        /// Compares the snapshot with the recomputed rects. If the target item is already on
        /// screen, each moved child slides to its new main-axis position. Otherwise the scroll call
        /// performs the move. The children must still be the ones in childInfo, because the
        /// dictionary indexer throws for a view that is missing.
        /// </summary>
        internal void ConfigureFocusMoveAnimation(ScrollableItem prevFocusItem, ScrollableItem focusedItem, Recycler recycler, Dictionary<View, Rect> childInfo, int childCount)
        {
            ScrollableItem awaitingScrollToFocused = focusedItem != null ? focusedItem : prevFocusItem;
            Vector2 offset = GetChildOnScreenScrollAmount(awaitingScrollToFocused);

            if (orientation == HORIZONTAL)
            {
                if (offset.X.Equals(0))
                {
                    pushBackAni.Clear();
                    for (int i = 0; i < childCount; i++)
                    {
                        ScrollableItem child = GetChildAt(i);
                        // Only children whose position changed get an animation. Unchanged
                        // children are not touched.
                        if (!childInfo[child.ItemView].X.Equals(child.Rect.X + child.Padding.Left))
                        {
                            pushBackAni.AnimateTo(child.ItemView, "PositionX", child.Rect.X + child.Padding.Left);
                        }
                    }
                    pushBackAni.Play();
                    performanceMoveFocusTracker.Record("        Layout.MoveFocus - focusMoveAni.Play");
                }
                else
                {
                    performanceMoveFocusTracker.Record("      Layout.MoveFocus - Initialize");
                    ScrollHorizontallyBy(offset.X, recycler);
                    performanceMoveFocusTracker.Record("      Layout.MoveFocus - ScrollHorizontallyBy");
                }
            }
            else
            {
                if (offset.Y.Equals(0))
                {
                    pushBackAni.Clear();
                    for (int i = 0; i < childCount; i++)
                    {
                        ScrollableItem child = GetChildAt(i);
                        if (!childInfo[child.ItemView].Y.Equals(child.Rect.Y + child.Padding.Top))
                        {
                            pushBackAni.AnimateTo(child.ItemView, "PositionY", child.Rect.Y + child.Padding.Top);
                        }
                    }
                    pushBackAni.Play();
                    performanceMoveFocusTracker.Record("        Layout.MoveFocus - focusMoveAni.Play");
                }
                else
                {
                    performanceMoveFocusTracker.Record("      Layout.MoveFocus - Initialize");
                    ScrollVerticallyBy(offset.Y, recycler);
                    performanceMoveFocusTracker.Record("      Layout.MoveFocus - ScrollVerticallyBy");
                }
            }
        }

        /// <summary>
        /// Recomputes each child's padding and rect in child order, moving offset along the axis.
        /// Scaled items get padding equal to half their growth on each side, plus EditItemGap -
        /// ColGap on a side that shows an arrow. Example: width 200, factor 1.1, no arrows: padding
        /// (ushort)10 per side, rect width 220; a 10.5 result would truncate to 10.
        /// </summary>
        private void CalculateChilrenRect(ref float offset)
        {
            // dir is +1 in normal layout and -1 in reverse, so offset moves toward the end or
            // toward the start.
            var dir = !shouldReverseLayout ? 1 : -1;

            {
                ScrollableItem prev = null;
                int childCount = GetChildCount();
                for (int i = 0; i < childCount; i++)
                {
                    // Spacing goes between consecutive children. Horizontally a group title does
                    // not advance offset, so no spacing follows it: the title overlaps the item
                    // after it.
                    if (prev != null && (orientation == VERTICAL || prev.ItemType != ScrollableItem.Type.TYPE_GROUP_TITLE))
                    {
                        offset += orientationHelper.GetItemSpacing() * dir;
                    }

                    ScrollableItem item = GetChildAt(i);

                    // Padding is cleared first, so an item that went back to Normal loses the
                    // space it had while scaled.
                    item.Padding.Top = item.Padding.Bottom = item.Padding.Left = item.Padding.Right = 0;
                    float scaleFactor = 1f;
                    // Any state other than Normal uses PushBackScaleFactor. A Normal item whose
                    // Component is in the Selected state uses SelectedScaleFactor. Padding is
                    // added only when PushedBackEnabled is set and the factor differs from 1.
                    if (item.CurrentState != StateUtility.Normal)
                    {
                        scaleFactor = PushBackScaleFactor;
                    }
                    else
                    {
                        Component component = item.ItemView as Component;
                        if (component?.State?.CurrentState == StateUtility.Selected)
                        {
                            scaleFactor = SelectedScaleFactor;
                        }
                    }
                    if (PushedBackEnabled && !scaleFactor.Equals(1))
                    {
                        if (orientation == HORIZONTAL)
                        {
                            item.Padding.Left = item.ArrowLeftEnabled
                                ? (ushort)(item.ItemView.SizeWidth * (scaleFactor - 1) / 2 + EditItemGap - ColGap)
                                : (ushort)(item.ItemView.SizeWidth * (scaleFactor - 1) / 2);
                            item.Padding.Right = item.ArrowRightEnabled
                                ? (ushort)(item.ItemView.SizeWidth * (scaleFactor - 1) / 2 + EditItemGap - ColGap)
                                : (ushort)(item.ItemView.SizeWidth * (scaleFactor - 1) / 2);
                        }
                        else
                        {
                            item.Padding.Top = (ushort)(item.ItemView.SizeHeight * (scaleFactor - 1) / 2);
                            item.Padding.Bottom = (ushort)(item.ItemView.SizeHeight * (scaleFactor - 1) / 2);
                        }
                    }

                    item.Rect.Width = item.ItemView.SizeWidth + item.Padding.Left + item.Padding.Right;

                    item.Rect.Height = item.ItemView.SizeHeight + item.Padding.Top + item.Padding.Bottom;

                    // Horizontally, a reverse layout places the rect to the left of offset, and
                    // titles take no room. Vertically, Y is offset and offset grows by the height
                    // whatever the direction.
                    if (orientation == HORIZONTAL)
                    {
                        item.Rect.X = shouldReverseLayout ? offset - item.Rect.Width : offset;
                        if (item.ItemType != ScrollableItem.Type.TYPE_GROUP_TITLE)
                        {
                            offset += (item.Rect.Width * dir);
                        }
                    }
                    else
                    {
                        item.Rect.Y = offset;
                        offset += item.Rect.Height;
                    }

                    prev = item;
                }
            }

        }

        /// <summary>
        /// Called by LayoutChildren only when the anchor is an existing item view. It does nothing
        /// here, and derived classes can override it to prepare the anchor.
        /// </summary>
        internal virtual void EnsureAnchorReady(Recycler recycler, AnchorInfo anchorInfo, int itemDirection)
        {

        }

        /// <summary>
        /// Prepares a fill toward the start, beginning at offset with the given item. Available is
        /// the visible room between offset and the start padding. Example: offset 400,
        /// start-after-padding 60, gives Available 340. Extra lets the fill run past the visible
        /// edge by the start padding plus margin.
        /// </summary>
        private void UpdateLayoutStateToFillStart(int groupIndex, int itemIndex, int itemType, float offset)
        {
            layoutState.Available = offset - orientationHelper.GetStartAfterPadding();
            layoutState.CurrentGroupIndex = groupIndex;
            layoutState.CurrentItemIndex = itemIndex;
            layoutState.CurrentItemType = itemType;
            // Going toward the start means walking item indexes backward in normal layout and
            // forward in reverse layout.
            layoutState.ItemDirection = shouldReverseLayout ? LayoutState.ITEM_DIRECTION_TAIL : LayoutState.ITEM_DIRECTION_HEAD;
            layoutState.LayoutDirection = LayoutState.LAYOUT_START;
            layoutState.Offset = offset;
            // Set to SCROLLING_OFFSET_NaN because this fill does not come from a scroll.
            layoutState.ScrollingOffset = LayoutState.SCROLLING_OFFSET_NaN;
            layoutState.Extra = orientationHelper.GetStartAfterPadding() + orientationHelper.GetStartMargin();
            layoutState.CacheSize = CacheSize;
        }

        /// <summary>
        /// The end-side counterpart: Available is the room from offset to the end padding edge, and
        /// Extra is the end padding plus margin.
        /// </summary>
        private void UpdateLayoutStateToFillEnd(int groupIndex, int itemIndex, int itemType, float offset)
        {
            layoutState.Available = orientationHelper.GetEndAfterPadding() - offset;
            layoutState.ItemDirection = shouldReverseLayout ? LayoutState.ITEM_DIRECTION_HEAD : LayoutState.ITEM_DIRECTION_TAIL;
            layoutState.CurrentGroupIndex = groupIndex;
            layoutState.CurrentItemIndex = itemIndex;
            layoutState.CurrentItemType = itemType;
            layoutState.LayoutDirection = LayoutState.LAYOUT_END;
            layoutState.Offset = offset;
            layoutState.ScrollingOffset = LayoutState.SCROLLING_OFFSET_NaN;
            layoutState.Extra = orientationHelper.GetEndPadding() + orientationHelper.GetEndMargin();
            layoutState.CacheSize = CacheSize;
        }

        /// <summary>
        /// If the content starts after the start padding by at least one whole pixel (the int cast
        /// drops fractions, so a gap of 0.7 is ignored), it scrolls the content toward the start by
        /// that gap. Example: start 160, padding edge 60, gap 100. ScrollBy(-100) returns -100 when
        /// there is enough content, so scrolled is 100, startOffset becomes 60, and 100 is
        /// returned.
        /// </summary>
        internal float FixLayoutStartGap(float startOffset, Recycler recycler, bool canOffsetChildren, bool bApplyOffset)
        {
            float gap = startOffset - orientationHelper.GetStartAfterPadding();
            float scrolled = 0;
            if ((int)gap > 0)
            {
                scrolled = -ScrollBy(-gap, recycler, true, bApplyOffset);
            }
            else
            {
                return 0;
            }

            // Any part of the gap that the scroll could not cover is left here. If allowed, the
            // children are shifted directly by that amount. This second check does not truncate.
            startOffset -= scrolled;
            if (canOffsetChildren)
            {
                gap = startOffset - orientationHelper.GetStartAfterPadding();
                if (gap > 0)
                {
                    orientationHelper.OffsetChildren(-gap, true);
                    return scrolled - gap;
                }
            }
            return scrolled;
        }

        /// <summary>
        /// The end-side counterpart. A positive gap means the content ends short of the end
        /// padding, and ScrollBy(gap) fills toward the start to move it forward. Example: edge
        /// 1000, endOffset 900, gap 100. A full scroll returns 100, scrolled is -100, endOffset
        /// becomes 1000, and -100 is returned.
        /// </summary>
        internal float FixLayoutEndGap(float endOffset, Recycler recycler, bool canOffsetChildren, bool bApplyOffset)
        {
            float gap = orientationHelper.GetEndAfterPadding() - endOffset;
            float scrolled = 0;
            if ((int)gap > 0)
            {
                scrolled = -ScrollBy(gap, recycler, true, bApplyOffset);
            }
            else
            {
                return 0;
            }

            // Any gap still left of at least one whole pixel shifts the children directly when
            // canOffsetChildren is true.
            endOffset -= scrolled;
            if (canOffsetChildren)
            {
                gap = orientationHelper.GetEndAfterPadding() - endOffset;
                if ((int)gap > 0)
                {
                    orientationHelper.OffsetChildren(gap, true);
                    return gap + scrolled;
                }
            }
            return scrolled;
        }


        /// <summary>
        /// Counts the item views already laid out past the visible edge plus offset on one side,
        /// walking inward from that side's outermost child and stopping at the first item view that
        /// does not lie past the limit. Titles and dividers are skipped and not counted.
        /// UpdateLayoutState subtracts the count, so Fill creates only the rest of the cache.
        /// Example: CacheSize 4, one item past the limit, so the budget is 3.
        /// </summary>
        private int GetCachedSize(float offset, bool atEnd)
        {
            int cacheCount = 0;

            float cacheLimit = atEnd
                ? (orientationHelper.GetEnd() + orientationHelper.GetEndMargin() + offset)
                : (-(orientationHelper.GetStartMargin()) - offset);

            // With atEnd and normal layout, the walk starts at the last child. Reverse layout
            // flips the sides.
            int fromIndex = (shouldReverseLayout == atEnd) ? 0 : (GetChildCount() - 1);
            int toIndex = (shouldReverseLayout == atEnd) ? GetChildCount() : -1;
            int diff = (toIndex > fromIndex) ? 1 : -1;

            for (int i = fromIndex; i != toIndex; i += diff)
            {
                ScrollableItem itemView = GetChildAt(i);
                if (itemView.ItemType != ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    continue;
                }

                if (atEnd && orientationHelper.GetItemStart(itemView) < cacheLimit)
                {
                    break;
                }
                else if (!atEnd && orientationHelper.GetItemEnd(itemView) > cacheLimit)
                {
                    break;
                }

                cacheCount++;
            }

            return cacheCount;
        }


        /// <summary>
        /// In reverse layout, the last child is the one nearest the start.
        /// </summary>
        internal ScrollableItem GetChildClosestToStart()
        {
            return GetChildAt(shouldReverseLayout ? GetChildCount() - 1 : 0);
        }

        internal ScrollableItem GetChildClosestToEnd()
        {
            return GetChildAt(shouldReverseLayout ? 0 : GetChildCount() - 1);
        }

        /// <summary>
        /// Prepares layoutState to continue filling past the child nearest the fill direction.
        /// Offset starts at that child's edge plus the gap to the next item. Available is
        /// requiredSpace, minus the part of the edge child that already sticks out past the padding
        /// when canUseExistingSpace is true. Example: 300 toward the end, last child ends at 1100,
        /// edge at 1000, so scrollingOffset is 100 and Available is 200.
        /// </summary>
        internal void UpdateLayoutState(int layoutDirection, float requiredSpace, bool canUseExistingSpace)
        {
            // Extra is rebuilt from zero and then becomes just the padding for this direction.
            layoutState.Extra = 0f;
            layoutState.LayoutDirection = layoutDirection;

            float scrollingOffset;
            ScrollableItem refItem = null;
            if (layoutDirection == LayoutState.LAYOUT_END)
            {
                layoutState.Extra += orientationHelper.GetEndPadding();

                // get the first child in the direction we are going
                refItem = GetChildClosestToEnd();
                // With no children, it returns after setting only Extra and LayoutDirection.
                if (refItem == null)
                {
                    return;
                }
                layoutState.ItemDirection = shouldReverseLayout ? LayoutState.ITEM_DIRECTION_HEAD : LayoutState.ITEM_DIRECTION_TAIL;
                layoutState.CurrentGroupIndex = refItem.LayoutGroupIndex;
                layoutState.CurrentItemIndex = refItem.LayoutItemIndex;
                layoutState.CurrentItemType = (int)refItem.ItemType;
                layoutState.Offset = GetColumnEnd(refItem);

                scrollingOffset = GetColumnMaxEnd(refItem) - orientationHelper.GetEndAfterPadding();
            }
            else
            {
                layoutState.Extra += orientationHelper.GetStartAfterPadding();

                refItem = GetChildClosestToStart();
                if (refItem == null)
                {
                    return;
                }
                layoutState.ItemDirection = shouldReverseLayout ? LayoutState.ITEM_DIRECTION_TAIL : LayoutState.ITEM_DIRECTION_HEAD;
                layoutState.CurrentGroupIndex = refItem.LayoutGroupIndex;
                layoutState.CurrentItemIndex = refItem.LayoutItemIndex;
                layoutState.CurrentItemType = (int)refItem.ItemType;
                layoutState.Offset = GetColumnStart(refItem);

                scrollingOffset = -GetColumnMinStart(refItem) + orientationHelper.GetStartAfterPadding();
            }

            // Steps from the edge child to the next index, so Fill begins with the first item not
            // yet laid out. If there is none, the index is left out of range and Fill's HasMore
            // check stops at once.
            NextIndex();
            // Multiplied by layoutDirection so the gap is added toward the direction being filled.
            layoutState.Offset += GetItemGap(layoutState) * layoutDirection;
            layoutState.Available = requiredSpace;

            if (canUseExistingSpace)
            {
                layoutState.Available -= scrollingOffset;
            }
            layoutState.ScrollingOffset = scrollingOffset;
            layoutState.CacheSize = CacheSize - GetCachedSize(requiredSpace, layoutDirection == LayoutState.LAYOUT_END);
        }

        /// <summary>
        /// Scrolls content by dy and returns how far it actually moved, which is limited by the
        /// content available. A negative dy fills toward the end and a positive one toward the
        /// start. It returns 0 when there are no children or dy is 0, and also when even the edge
        /// child cannot reach the padding.
        /// </summary>
        internal float ScrollBy(float dy, Recycler recycler, bool bRecycle = true, bool bApplyOffset = true)
        {
            if (GetChildCount() == 0 || dy == 0)
            {
                return 0;
            }

            // Items laid out while scrolling are positioned right away. The flag stays true for
            // any later LayoutView call until a caller resets it.
            layoutState.ApplyPosition = true;
            int layoutDirection = dy < 0 ? LayoutState.LAYOUT_END : LayoutState.LAYOUT_START;
            float absDy = Math.Abs(dy);
            UpdateLayoutState(layoutDirection, absDy, true);
            int freeScroll = GetItemGap(layoutState);
            // consumed starts as the distance the edge child already extends past the padding. The
            // item gap and the newly filled space are added only if Fill placed anything.
            float consumed = layoutState.ScrollingOffset;
            float available = Fill(recycler, layoutState, false);
            if (!available.Equals(0))
            {
                consumed += freeScroll + available;
            }

            if (consumed < 0)
            {
                return 0;
            }

            // If more was asked than is available, the move is capped at consumed, with its sign
            // set from the direction. Otherwise exactly dy is applied. Example: dy -300, overhang
            // 100, gap 20, filled 120, so the scroll is capped at 240.
            float scrolled = absDy > consumed ? (-layoutDirection * consumed) : dy;

            // Recycling uses the scroll amount before children move: the limits are computed from
            // where children will end up.
            if (bRecycle == true)
            {
                RecycleByLayoutState(recycler, scrolled);
            }

            // Either moves views and rects together, or only rects when the caller will position
            // the views itself.
            if (bApplyOffset == true)
            {
                orientationHelper.OffsetChildren(scrolled, false);
            }
            else
            {
                OffsetChildrenRect(scrolled);
            }

            return scrolled;
        }

        /// <summary>
        /// Detaches all children into scraps and rebuilds them from anchorInfo in two passes: first
        /// away from the anchor toward one end (the anchor included), then from the item after the
        /// anchor toward the other end. startOffset and endOffset return the content bounds that
        /// CorrectChildren needs.
        /// </summary>
        internal void LayoutChildren(Recycler recycler, ref float startOffset, ref float endOffset)
        {
            int itemDirection;
            if (anchorInfo.LayoutFromEnd)
            {
                itemDirection = shouldReverseLayout ? LayoutState.ITEM_DIRECTION_TAIL : LayoutState.ITEM_DIRECTION_HEAD;
            }
            else
            {
                itemDirection = shouldReverseLayout ? LayoutState.ITEM_DIRECTION_HEAD : LayoutState.ITEM_DIRECTION_TAIL;
            }

            // EnsureAnchorReady runs only for an anchor that is an item view with an index inside
            // its group.
            if (anchorInfo.ItemIndex >= 0 && anchorInfo.ItemIndex < GetItemCount(anchorInfo.GroupIndex)
                && anchorInfo.ItemType == (int)ScrollableItem.Type.TYPE_ITEM_VIEW)
            {
                EnsureAnchorReady(recycler, anchorInfo, itemDirection);
            }


            ScrapAttachedViews(recycler);

            if (anchorInfo.LayoutFromEnd)
            {
                UpdateLayoutStateToFillStart(anchorInfo.GroupIndex, anchorInfo.ItemIndex, anchorInfo.ItemType, anchorInfo.Coordinate);
                Fill(recycler, layoutState, false);


                // The start bound is the smaller of where the fill stopped and the start of the
                // child nearest the start.
                startOffset = layoutState.Offset;
                ScrollableItem minItem = GetChildClosestToStart();
                float min = GetColumnMinStart(minItem);
                if (min < startOffset)
                {
                    startOffset = min;
                }

                UpdateLayoutStateToFillEnd(anchorInfo.GroupIndex, anchorInfo.ItemIndex, anchorInfo.ItemType, anchorInfo.Coordinate);

                // NextIndex moves past the anchor so it is not laid out twice. If there is nothing
                // beyond it, the second pass is skipped and endOffset stays at the anchor
                // coordinate.
                if (NextIndex())
                {
                    layoutState.Offset += GetItemGap(layoutState);
                    Fill(recycler, layoutState, false);
                }

                endOffset = layoutState.Offset;
            }
            else
            {
                UpdateLayoutStateToFillEnd(anchorInfo.GroupIndex, anchorInfo.ItemIndex, anchorInfo.ItemType, anchorInfo.Coordinate);
                Fill(recycler, layoutState, false);

                endOffset = layoutState.Offset;
                ScrollableItem maxItem = GetChildClosestToEnd();
                float max = GetColumnMaxEnd(maxItem);
                if (max > endOffset)
                {
                    endOffset = max;
                }

                UpdateLayoutStateToFillStart(anchorInfo.GroupIndex, anchorInfo.ItemIndex, anchorInfo.ItemType, anchorInfo.Coordinate);

                // The mirror of the LayoutFromEnd case: the gap is subtracted because this pass
                // runs toward the start.
                if (NextIndex())
                {
                    layoutState.Offset -= GetItemGap(layoutState);
                    Fill(recycler, layoutState, false);
                }

                startOffset = layoutState.Offset;
            }
        }

        /// <summary>
        /// Pins the rebuilt content to the padding. It fixes the leading side first (start in
        /// normal layout, end in reverse), shifts the other bound by that correction, then fixes
        /// the trailing side without direct child shifts. The corrections are summed into
        /// anchorInfo.offset, truncated to int.
        /// </summary>
        internal void CorrectChildren(Recycler recycler, float startOffset, float endOffset, bool bApplyOffset)
        {
            if (GetChildCount() > 0)
            {
                if (shouldReverseLayout)
                {

                    float addedDt = FixLayoutEndGap(endOffset, recycler, true, bApplyOffset);
                    startOffset += addedDt;
                    anchorInfo.offset += (int)addedDt;
                    addedDt = FixLayoutStartGap(startOffset, recycler, false, bApplyOffset);
                    anchorInfo.offset += (int)addedDt;
                }
                else
                {
                    var addedDt = FixLayoutStartGap(startOffset, recycler, true, bApplyOffset);
                    endOffset += addedDt;
                    anchorInfo.offset += (int)addedDt;
                    addedDt = FixLayoutEndGap(endOffset, recycler, false, bApplyOffset);
                    anchorInfo.offset += (int)addedDt;
                }
                // A non-zero total is applied with ScrollBy's default arguments, so this step
                // recycles children and moves both views and rects.
                if (anchorInfo.offset != 0)
                {
                    ScrollBy(anchorInfo.offset, recycler);
                }
            }
        }

        /// <summary>
        /// Lays out one item view at layoutState.Offset and reports its size plus the gap to the
        /// next item. When the recycler returns null, Finished is set and LayoutItem does not
        /// advance the offset. Next has already moved the index on, though.
        /// </summary>
        internal virtual void LayoutChunk(Recycler recycler, LayoutState layoutState, LayoutChunkResult result)
        {
            ScrollableItem view = Next(recycler);
            if (view == null)
            {
                result.Finished = true;
                return;
            }


            // Tail direction appends the view. Head direction inserts it at index 0, so child
            // order follows layout order.
            if (layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL)
            {
                AddView(view);
            }
            else
            {
                AddView(view, 0);
            }

            view.Padding.Top = view.Padding.Bottom = view.Padding.Left = view.Padding.Right = 0;

            // Vertically, the item spans the inner width. A pushed-back item gets top and bottom
            // padding of half its height growth. In LAYOUT_END direction it starts at Offset; in
            // LAYOUT_START direction it ends there.
            if (orientation == VERTICAL)
            {
                view.Rect.Width = SizeWidth - PaddingLeft - PaddingRight;
                {
                    float scaleFactor = 1f;
                    if (PushedBackEnabled && view.CurrentState != StateUtility.Normal)
                    {
                        scaleFactor = PushBackScaleFactor;
                        view.Padding.Top = view.Padding.Bottom = (ushort)(view.ItemView.SizeHeight * (scaleFactor - 1) / 2);
                    }
                }
                view.Rect.Height = view.ItemView.SizeHeight + view.Padding.Top + view.Padding.Bottom;

                view.Rect.X = PaddingLeft;
                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    view.Rect.Y = layoutState.Offset;
                }
                else
                {
                    view.Rect.Y = layoutState.Offset - view.Rect.Height;
                }
                view.LayoutView(layoutState.ApplyPosition);

                // LayoutView may change the view's height, so the rect height is set again from
                // the view size plus padding.
                if (view.Rect.Height != (view.ItemView.SizeHeight + view.Padding.Top + view.Padding.Bottom))
                {
                    view.Rect.Height = view.ItemView.SizeHeight + view.Padding.Top + view.Padding.Bottom;
                }
            }
            else
            {
                // Horizontally, items sit below their group's title. Example: SizeHeight 500,
                // PaddingTop 20, title 40, TitleGap 10, PaddingBottom 20, gives Y 70 and height
                // 410. Without a title, Y is PaddingTop.
                int groupTitleHeight = GetGroupTitleHeight(view.LayoutGroupIndex);
                float groupTitleOffsetTop = PaddingTop + (groupTitleHeight != 0 ? groupTitleHeight + TitleGap : 0);
                {
                    float scaleFactor = 1f;
                    if (PushedBackEnabled)
                    {
                        // Horizontally, only the item at the focus group and index gets push-back
                        // padding. Otherwise an item whose Component is Selected gets
                        // SelectedScaleFactor padding on both sides.
                        if (view.LayoutGroupIndex == info.FocusGroupIndex
                            && view.LayoutItemIndex == info.FocusItemIndex)
                        {
                            scaleFactor = PushBackScaleFactor;

                            if (view.ArrowLeftEnabled)
                            {
                                view.Padding.Left = (ushort)(view.ItemView.SizeWidth * (scaleFactor - 1) / 2 + EditItemGap - ColGap);
                            }
                            else
                            {
                                view.Padding.Left = (ushort)(view.ItemView.SizeWidth * (scaleFactor - 1) / 2);
                            }
                            if (view.ArrowRightEnabled)
                            {
                                view.Padding.Right = (ushort)(view.ItemView.SizeWidth * (scaleFactor - 1) / 2 + EditItemGap - ColGap);
                            }
                            else
                            {
                                view.Padding.Right = (ushort)(view.ItemView.SizeWidth * (scaleFactor - 1) / 2);
                            }
                        }
                        else
                        {
                            Component component = view.ItemView as Component;
                            if (component?.State?.CurrentState == StateUtility.Selected)
                            {
                                scaleFactor = SelectedScaleFactor;

                                view.Padding.Left = view.Padding.Right = (ushort)(view.ItemView.SizeWidth * (scaleFactor - 1) / 2);
                            }
                        }
                    }
                }
                view.Rect.Width = view.ItemView.SizeWidth + view.Padding.Left + view.Padding.Right;
                view.Rect.Height = SizeHeight - groupTitleOffsetTop - PaddingBottom;

                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    view.Rect.X = layoutState.Offset;
                }
                else
                {
                    view.Rect.X = layoutState.Offset - view.Rect.Width;
                }
                view.Rect.Y = groupTitleOffsetTop;
                view.LayoutView(layoutState.ApplyPosition);
            }

            // Consumed is the item's measurement along the axis plus the gap that GetItemGap finds
            // for the following item.
            result.Consumed = orientationHelper.GetItemMeasurement(view) + GetItemGap(layoutState);
            result.Focusable = view.ItemView.Focusable;
        }

        /// <summary>
        /// Sizes and places each group title to match its group's first item. It walks children
        /// from last to first, remembering the most recent item 0 view or folder, and updates a
        /// title when it reaches one from the same group. Vertical titles get only the top padding
        /// change.
        /// </summary>
        private void UpdateGroupTitleWidth()
        {
            ScrollableItem currentGroupItemView = null;
            int childCount = GetChildCount();
            for (int i = childCount - 1; i >= 0; i--)
            {
                ScrollableItem item = GetChildAt(i);
                if (item.ItemType == ScrollableItem.Type.TYPE_GROUP_TITLE)
                {
                    if (currentGroupItemView != null && item.GroupIndex == currentGroupItemView.GroupIndex)
                    {
                        // When the group's first item is focused, SubtitleMotionType is "Push" and
                        // long-press mode is off, the title gets negative top padding equal to
                        // half that item's push-back growth in height.
                        if (currentGroupItemView.CurrentState.Contains(StateUtility.Focused)
                            && SubtitleMotionType == "Push" && info?.LongPressMode == false)
                        {
                            item.Padding.Top = (int)(-currentGroupItemView.ItemView.SizeHeight * (PushBackScaleFactor - 1) / 2);
                        }
                        else
                        {
                            item.Padding.Top = 0;
                        }

                        if (orientation == HORIZONTAL)
                        {
                            // The last group's title gets the full UI area width. A folder's title
                            // matches the folder's width. Otherwise the width is (item width +
                            // spacing) × column count, capped at the UI area. Example: 300 + 20
                            // with 3 columns gives 960.
                            if (item.GroupIndex == GetGroupCount() - 1)
                            {
                                item.Rect.Width = DisplayMetrics.Instance.UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width);
                            }
                            else
                            {
                                if (currentGroupItemView.ItemType == ScrollableItem.Type.TYPE_GROUP_FOLDER)
                                {
                                    item.Rect.Width = currentGroupItemView.ItemView.SizeWidth;
                                }
                                else
                                {
                                    item.Rect.Width = Math.Min((currentGroupItemView.ItemView.SizeWidth + orientationHelper.GetItemSpacing()) * GetColumnCount(item.GroupIndex),
                                        DisplayMetrics.Instance.UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width));
                                }
                            }

                            // In reverse layout, the title's right edge lines up with the first
                            // item's right edge. Otherwise its left edge lines up with the item's
                            // X.
                            if (shouldReverseLayout)
                            {
                                item.Rect.X = currentGroupItemView.Rect.Right() - item.Rect.Width;
                            }
                            else
                            {
                                item.Rect.X = currentGroupItemView.Rect.X;
                            }
                            item.LayoutView(layoutState.ApplyPosition);
                        }
                    }
                }
                else if (item.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW
                    && item.ItemIndex == 0)
                {
                    currentGroupItemView = item;
                }
                else if (item.ItemType == ScrollableItem.Type.TYPE_GROUP_FOLDER)
                {
                    currentGroupItemView = item;
                }
            }
        }

        /// <summary>
        /// Layout item which is from Recycler or Factory Builder.
        /// </summary>
        private void LayoutItem(Recycler recycler, bool caching, ref LayoutChunkResult layoutChunkResult, ref int remainingCache)
        {
            // Dispatches the current position to the layout method for its type. While caching,
            // only item views and folders use up the cache budget. After a layout that did not
            // finish, Offset moves by Consumed in the layout direction. This happens even when
            // IgnoreConsumed is set, which only affects Fill's accounting of Available.
            layoutChunkResult.ResetInternal();

            if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_TITLE)
            {
                LayoutGroupTitle(recycler, layoutState, layoutChunkResult);
                performanceFillTracker.Record("        Fill - TYPE_GROUP_TITLE");
            }
            else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_DIVIDER)
            {
                LayoutGroupDivider(recycler, layoutState, layoutChunkResult);
                performanceFillTracker.Record("        Fill - TYPE_GROUP_DIVIDER");
            }
            else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_ITEM_DIVIDER)
            {
                LayoutItemDivider(recycler, layoutState, layoutChunkResult);
                performanceFillTracker.Record("        Fill - TYPE_ITEM_DIVIDER");
            }
            else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_FOLDER)
            {
                LayoutGroupFolder(recycler, layoutState, layoutChunkResult);
                if (caching) remainingCache--;
                performanceFillTracker.Record("        Fill - TYPE_GROUP_FOLDER");
            }
            else
            {
                LayoutChunk(recycler, layoutState, layoutChunkResult);
                if (caching) remainingCache--;
                performanceFillTracker.Record("        Fill - TYPE_ITEM");
            }

            if (layoutChunkResult.Finished)
            {
                return;
            }

            layoutState.Offset += (layoutChunkResult.Consumed) * layoutState.LayoutDirection;
        }

        /// <summary>
        /// Lays out items from the current position while room or cache budget remains and HasMore
        /// holds. It returns how much of Available was used. Example: Available 200, Extra 60,
        /// items of 150: the local space goes 260 → 110 → -40, layoutState.Available ends at -100,
        /// and 300 is returned.
        /// </summary>
        internal float Fill(Recycler recycler, LayoutState layoutState, bool stopOnFocusable)
        {
            performanceFillTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL); // For Performance Logging

            float start = layoutState.Available;

            // Extra counts toward the loop condition only. It never appears in the returned
            // amount.
            float available = layoutState.Available + layoutState.Extra;

            int remainingCache = layoutState.CacheSize;

            LayoutChunkResult layoutChunkResult = layoutChunkResultInst;

            while ((available > 0 || remainingCache > 0) && HasMore())
            {
                // Once the room is used up, items are laid out as cache: they advance Offset and
                // use up the cache budget, but are not charged against Available.
                bool isCaching = available < 0 || (available).Equals(0);
                LayoutItem(recycler, isCaching, ref layoutChunkResult, ref remainingCache);

                if (isCaching)
                {
                    continue;
                }

                if (!layoutChunkResult.IgnoreConsumed)
                {
                    layoutState.Available -= layoutChunkResult.Consumed;
                    available -= layoutChunkResult.Consumed;
                }

                // With stopOnFocusable set, filling stops after the first focusable item placed
                // within the room. Cached items never stop it.
                if (stopOnFocusable && layoutChunkResult.Focusable)
                {
                    break;
                }
            }

            // Titles are sized last, after every item of their group that fits has been laid out.
            UpdateGroupTitleWidth();
            return start - layoutState.Available;
        }

        /// <summary>
        /// Lays out items one after another, with no limit on space, until it has placed the item
        /// that matches the end group, index and type. The match is checked before layout, so that
        /// item is included. It also stops when HasMore fails.
        /// </summary>
        internal void FillWithEndItem(Recycler recycler, LayoutState layoutState, int endGroupIndex, int endItemIndex, int endItemType)
        {
            bool loop = true;
            int noCached = 0;
            LayoutChunkResult layoutChunkResult = layoutChunkResultInst;
            while (loop && HasMore())
            {
                if (layoutState.CurrentGroupIndex == endGroupIndex
                    && layoutState.CurrentItemIndex == endItemIndex
                    && layoutState.CurrentItemType == endItemType)
                {
                    loop = false;
                }

                LayoutItem(recycler, false, ref layoutChunkResult, ref noCached);
            }

            UpdateGroupTitleWidth();
        }

        /// <summary>
        /// Fetches the view for the current position and then advances the index. When the layout
        /// methods run, layoutState already describes the next item.
        /// </summary>
        internal ScrollableItem Next(Recycler recycler)
        {
            ScrollableItem scrollableItem = recycler.GetViewForPosition(layoutState.CurrentGroupIndex, layoutState.CurrentItemIndex, layoutState.CurrentItemType);
            NextIndex();
            return scrollableItem;
        }

        /// <summary>
        /// Move the next index. if item group is foldable, current item type will be changed TYPE_GROUP_FOLDER.
        /// </summary>
        /// <returns> true if more items are, false if item is end </returns>
        internal bool NextIndex()
        {
            // Within a group, tail order is: title, then either the folder or item 0, item divider
            // 0, item 1, item divider 1, and so on, with a divider after the last item as well,
            // then the group divider, then the next group's title. A folder leads straight to the
            // group divider. Head order runs the same sequence backward. The method returns false,
            // leaving the group index out of range, when it passes either end or starts from an
            // invalid group.
            if (!IsValidGroupIndex(layoutState.CurrentGroupIndex))
            {
                return false;
            }

            // The group kept unfolded is the focused group. If there is none, it is the selected
            // group, but only when KeepUnfoldedAtSelectState is set. Every other foldable group is
            // laid out as a folder.
            int keepUnfoldedGroupIndex = (info.FocusGroupIndex != -1) ? info.FocusGroupIndex :
                KeepUnfoldedAtSelectState ? info.SelectGroupIndex : -1;

            if (layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL)
            {
                if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_TITLE)
                {
                    if (layoutState.CurrentGroupIndex != keepUnfoldedGroupIndex && IsGroupFoldable(layoutState.CurrentGroupIndex))
                    {
                        layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_GROUP_FOLDER;
                    }
                    else
                    {
                        layoutState.CurrentItemIndex = 0;
                        layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_ITEM_VIEW;
                    }
                }
                else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_ITEM_DIVIDER)
                {
                    // Example for a group of two items: item divider 1 is the last one, so the
                    // next position is the group divider with NO_POSITION.
                    if (layoutState.CurrentItemIndex == GetItemCount(layoutState.CurrentGroupIndex) - 1)
                    {
                        layoutState.CurrentItemIndex = NO_POSITION;
                        layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_GROUP_DIVIDER;
                    }
                    else
                    {
                        layoutState.CurrentItemIndex += 1;
                        layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_ITEM_VIEW;
                    }
                }
                else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_DIVIDER)
                {
                    layoutState.CurrentGroupIndex += 1;
                    layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_GROUP_TITLE;

                    if (layoutState.CurrentGroupIndex >= GetGroupCount())
                    {
                        return false;
                    }
                }
                else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_FOLDER)
                {
                    layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_GROUP_DIVIDER;
                }
                else
                {
                    layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_ITEM_DIVIDER;
                }
            }
            else
            {
                if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_DIVIDER)
                {
                    if (layoutState.CurrentGroupIndex != keepUnfoldedGroupIndex && IsGroupFoldable(layoutState.CurrentGroupIndex))
                    {
                        layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_GROUP_FOLDER;
                    }
                    else
                    {
                        // Walking backward into an unfolded group starts at the divider after its
                        // last item.
                        layoutState.CurrentItemIndex = GetItemCount(layoutState.CurrentGroupIndex) - 1;
                        layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_ITEM_DIVIDER;
                    }
                }
                else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_FOLDER)
                {
                    layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_GROUP_TITLE;
                }
                else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_ITEM_DIVIDER)
                {
                    layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_ITEM_VIEW;
                }
                else if (layoutState.CurrentItemType == (int)ScrollableItem.Type.TYPE_GROUP_TITLE)
                {
                    layoutState.CurrentGroupIndex -= 1;
                    layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_GROUP_DIVIDER;

                    if (layoutState.CurrentGroupIndex < 0)
                    {
                        return false;
                    }
                }
                else
                {
                    // Item 0 leads back to the group title. Any later item leads to the divider
                    // that comes before it.
                    if (layoutState.CurrentItemIndex == 0)
                    {
                        layoutState.CurrentItemIndex = NO_POSITION;
                        layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_GROUP_TITLE;
                    }
                    else
                    {
                        layoutState.CurrentItemIndex -= 1;
                        layoutState.CurrentItemType = (int)ScrollableItem.Type.TYPE_ITEM_DIVIDER;
                    }
                }
            }

            return true;
        }

        private bool HasMore()
        {
            // A position can be laid out only while its group index is valid and its item index is
            // below that group's item count.
            return IsValidGroupIndex(layoutState.CurrentGroupIndex) && layoutState.CurrentItemIndex < GetItemCount(layoutState.CurrentGroupIndex);
        }

        /// <summary>
        /// Lays out a group title. Vertically, it takes the inner width and the group's title
        /// height and uses up that height plus the gap. Horizontally, it sits at the top padding
        /// overlapping the following item, and is marked IgnoreConsumed; UpdateGroupTitleWidth
        /// later sets its width and X.
        /// </summary>
        private void LayoutGroupTitle(Recycler recycler, LayoutState layoutState, LayoutChunkResult result)
        {
            ScrollableItem groupTitleView = Next(recycler);
            if (groupTitleView == null)
            {
                // A missing title view is marked IgnoreConsumed so Fill does not take space for
                // it.
                result.IgnoreConsumed = true;
                return;
            }

            /* Add the group title view */
            if (layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL)
            {
                AddView(groupTitleView);
            }
            else
            {
                AddView(groupTitleView, 0);
            }

            groupTitleView.Rect.Width = SizeWidth - PaddingLeft - PaddingRight;
            groupTitleView.Rect.Height = GetGroupTitleHeight(groupTitleView.LayoutGroupIndex);
            if (orientation == VERTICAL)
            {
                groupTitleView.Rect.X = PaddingLeft;
                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    groupTitleView.Rect.Y = layoutState.Offset;
                }
                else
                {
                    groupTitleView.Rect.Y = layoutState.Offset - groupTitleView.Rect.Height;
                }

                groupTitleView.LayoutView(layoutState.ApplyPosition);

                result.Consumed = orientationHelper.GetItemMeasurement(groupTitleView) + GetItemGap(layoutState);
            }
            else
            {
                // The horizontal side is chosen by shouldReverseLayout rather than by the layout
                // direction, unlike the other item types.
                if (!shouldReverseLayout)
                {
                    groupTitleView.Rect.X = layoutState.Offset;
                }
                else
                {
                    groupTitleView.Rect.X = layoutState.Offset - groupTitleView.Rect.Width;
                }
                groupTitleView.Rect.Y = PaddingTop;
                groupTitleView.LayoutView(layoutState.ApplyPosition);
                result.IgnoreConsumed = true;
            }
        }

        /// <summary>
        /// Lays out an item divider that is ItemDividerGap thick along the axis. It spans the inner
        /// width vertically; horizontally it fills the height below the title area. A null view
        /// returns without setting Consumed.
        /// </summary>
        private void LayoutItemDivider(Recycler recycler, LayoutState layoutState, LayoutChunkResult result)
        {
            ScrollableItem itemDividerView = Next(recycler);
            if (itemDividerView == null)
            {
                return;
            }

            /* Add the item divider view */
            if (layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL)
            {
                AddView(itemDividerView);
            }
            else
            {
                AddView(itemDividerView, 0);
            }

            itemDividerView.Padding.Top = itemDividerView.Padding.Bottom
                = itemDividerView.Padding.Left = itemDividerView.Padding.Right = 0;

            if (orientation == VERTICAL)
            {
                itemDividerView.Rect.Width = SizeWidth - PaddingLeft - PaddingRight;

                itemDividerView.Rect.Height = ItemDividerGap;
                itemDividerView.Rect.X = PaddingLeft;
                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    itemDividerView.Rect.Y = layoutState.Offset;
                }
                else
                {
                    itemDividerView.Rect.Y = layoutState.Offset - itemDividerView.Rect.Height;
                }

                itemDividerView.LayoutView(layoutState.ApplyPosition);
            }
            else
            {
                int groupTitleHeight = GetGroupTitleHeight(itemDividerView.LayoutGroupIndex);
                float groupTitleOffsetTop = PaddingTop + (groupTitleHeight != 0 ? groupTitleHeight + TitleGap : 0);

                itemDividerView.Rect.Width = ItemDividerGap;
                itemDividerView.Rect.Height = SizeHeight - groupTitleOffsetTop - PaddingBottom;

                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    itemDividerView.Rect.X = layoutState.Offset;
                }
                else
                {
                    itemDividerView.Rect.X = layoutState.Offset - itemDividerView.Rect.Width;
                }
                itemDividerView.Rect.Y = groupTitleOffsetTop;

                itemDividerView.LayoutView(layoutState.ApplyPosition);
            }

            result.Consumed = orientationHelper.GetItemMeasurement(itemDividerView) + GetItemGap(layoutState);
        }

        /// <summary>
        /// Lays out a group divider that is GroupGap thick along the axis. Horizontally it spans
        /// the full inner height from PaddingTop and is not pushed below the title.
        /// </summary>
        private void LayoutGroupDivider(Recycler recycler, LayoutState layoutState, LayoutChunkResult result)
        {
            ScrollableItem groupDividerView = Next(recycler);
            if (groupDividerView == null)
            {
                return;
            }

            /* Add the group divider view */
            if (layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL)
            {
                AddView(groupDividerView);
            }
            else
            {
                AddView(groupDividerView, 0);
            }

            groupDividerView.Padding.Top = groupDividerView.Padding.Bottom
                = groupDividerView.Padding.Left = groupDividerView.Padding.Right = 0;

            if (orientation == VERTICAL)
            {
                groupDividerView.Rect.Width = SizeWidth - PaddingLeft - PaddingRight;

                groupDividerView.Rect.Height = GroupGap;
                groupDividerView.Rect.X = PaddingLeft;
                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    groupDividerView.Rect.Y = layoutState.Offset;
                }
                else
                {
                    groupDividerView.Rect.Y = layoutState.Offset - groupDividerView.Rect.Height;
                }

                groupDividerView.LayoutView(layoutState.ApplyPosition);
            }
            else
            {
                groupDividerView.Rect.Width = GroupGap;
                groupDividerView.Rect.Height = SizeHeight - PaddingTop - PaddingBottom;

                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    groupDividerView.Rect.X = layoutState.Offset;
                }
                else
                {
                    groupDividerView.Rect.X = layoutState.Offset - groupDividerView.Rect.Width;
                }
                groupDividerView.Rect.Y = PaddingTop;

                groupDividerView.LayoutView(layoutState.ApplyPosition);
            }

            result.Consumed = orientationHelper.GetItemMeasurement(groupDividerView) + GetItemGap(layoutState);
        }

        /// <summary>
        /// Lays out a group folder sized from its view. Vertically it spans the inner width;
        /// horizontally it uses the view's width and the height below the group's title, in the
        /// same way as item views.
        /// </summary>
        private void LayoutGroupFolder(Recycler recycler, LayoutState layoutState, LayoutChunkResult result)
        {
            ScrollableItem groupFolderView = Next(recycler);
            if (groupFolderView == null)
            {
                return;
            }

            /* Add the group folder view */
            if (layoutState.ItemDirection == LayoutState.ITEM_DIRECTION_TAIL)
            {
                AddView(groupFolderView);
            }
            else
            {
                AddView(groupFolderView, 0);
            }

            groupFolderView.Padding.Top = groupFolderView.Padding.Bottom
                = groupFolderView.Padding.Left = groupFolderView.Padding.Right = 0;

            if (orientation == VERTICAL)
            {
                groupFolderView.Rect.Width = SizeWidth - PaddingLeft - PaddingRight;
                groupFolderView.Rect.Height = groupFolderView.ItemView.SizeHeight + groupFolderView.Padding.Top + groupFolderView.Padding.Bottom;

                groupFolderView.Rect.X = PaddingLeft;
                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    groupFolderView.Rect.Y = layoutState.Offset;
                }
                else
                {
                    groupFolderView.Rect.Y = layoutState.Offset - groupFolderView.Rect.Height;
                }

                groupFolderView.LayoutView(layoutState.ApplyPosition);
            }
            else
            {
                int groupTitleHeight = GetGroupTitleHeight(groupFolderView.LayoutGroupIndex);
                float groupTitleOffsetTop = PaddingTop + (groupTitleHeight != 0 ? groupTitleHeight + TitleGap : 0);

                groupFolderView.Rect.Width = groupFolderView.ItemView.SizeWidth + groupFolderView.Padding.Left + groupFolderView.Padding.Right;
                groupFolderView.Rect.Height = SizeHeight - groupTitleOffsetTop - PaddingBottom;

                if (layoutState.LayoutDirection == LayoutState.LAYOUT_END)
                {
                    groupFolderView.Rect.X = layoutState.Offset;
                }
                else
                {
                    groupFolderView.Rect.X = layoutState.Offset - groupFolderView.Rect.Width;
                }
                groupFolderView.Rect.Y = groupTitleOffsetTop;

                groupFolderView.LayoutView(layoutState.ApplyPosition);
            }

            result.Consumed = orientationHelper.GetItemMeasurement(groupFolderView) + GetItemGap(layoutState);
        }

        /// <summary>
        /// Scrolling toward the start brings new content in at the start, so children are recycled
        /// from the end. Scrolling toward the end recycles from the start.
        /// </summary>
        internal void RecycleByLayoutState(Recycler recycler, float dt)
        {
            if (layoutState.LayoutDirection == LayoutState.LAYOUT_START)
            {
                RecycleViewsFromEnd(recycler, dt);
            }
            else
            {
                RecycleViewsFromStart(recycler, dt);
            }
        }

        /// <summary>
        /// Recycles children at the start that will be fully past the start margin once dt is
        /// applied. It walks from the start side to the first view or folder whose end is still
        /// beyond the limit, then recycles every child before it, titles and dividers included.
        /// Example: start margin 0 and dt -200 give a limit of 200, so children ending at or before
        /// 200 are removed.
        /// </summary>
        internal void RecycleViewsFromStart(Recycler recycler, float dt)
        {
            float limit = -orientationHelper.GetStartMargin() - dt;

            int startIndex = !shouldReverseLayout ? 0 : GetChildCount() - 1;
            int endIndex = !shouldReverseLayout ? GetChildCount() : -1;
            int diff = endIndex > startIndex ? 1 : -1;
            for (int i = startIndex; i != endIndex; i += diff)
            {
                ScrollableItem child = GetChildAt(i);
                // Titles and dividers never decide where the cut falls. They are recycled together
                // with the views around them.
                if (!child.IsViewOrFolder)
                {
                    continue;
                }

                if (orientationHelper.GetItemEnd(child) > limit)
                {
                    RecycleChildren(recycler, i - diff, startIndex - diff);
                    return;
                }
            }
        }

        /// <summary>
        /// The end-side counterpart. The limit is the end plus the end margin minus dt, and
        /// children starting at or beyond it are recycled, walking inward from the end side.
        /// </summary>
        internal void RecycleViewsFromEnd(Recycler recycler, float dt)
        {
            float limit = orientationHelper.GetEnd() + orientationHelper.GetEndMargin() - dt;

            int startIndex = !shouldReverseLayout ? GetChildCount() - 1 : 0;
            int endIndex = !shouldReverseLayout ? -1 : GetChildCount();
            int diff = endIndex > startIndex ? 1 : -1;
            for (int i = startIndex; i != endIndex; i += diff)
            {
                ScrollableItem child = GetChildAt(i);
                if (!child.IsViewOrFolder)
                {
                    continue;
                }

                if (orientationHelper.GetItemStart(child) < limit)
                {
                    RecycleChildren(recycler, i - diff, startIndex - diff);
                    return;
                }
            }
        }

        /// <summary>
        /// Adds a bounce for each view or folder in the given column, in iteration order. Each one
        /// moves 3 display units along the axis in bounceDirection between times t1 and t1+200,
        /// then returns to its current position over the next 500. Each later child starts 33
        /// later, up to 165. Example: third child: 66 → 266 → 766; sixth and later: 165 → 365 →
        /// 865.
        /// </summary>
        internal void ConfigureBounceBack(int startIndex, int endIndex, int bounceColumn, int columnCount, int bounceDirection)
        {
            int delta = 0;

            int diff = endIndex > startIndex ? 1 : -1;
            for (int i = startIndex; i != endIndex; i += diff)
            {
                ScrollableItem child = GetChildAt(i);
                // Children without an ItemView are skipped and do not add to the delay.
                if (child?.ItemView == null)
                {
                    continue;
                }

                // Only children whose ItemIndex modulo columnCount equals bounceColumn bounce.
                // With the single column used here, every view and folder bounces.
                if (!child.IsViewOrFolder || !(child.ItemIndex % columnCount == bounceColumn))
                {
                    continue;
                }

                float position = orientation == HORIZONTAL ? child.ItemView.PositionX : child.ItemView.PositionY;

                int t1 = 33 * delta;
                int t2 = t1 + 200;
                String direction = orientation == HORIZONTAL ? "PositionX" : "PositionY";

                bounceBackAni.AnimateTo(child.ItemView, direction,
                position + (DisplayMetrics.Instance.UnitToPixel(3) * bounceDirection), t1, t2, CurveValues.BasicCurve);

                t1 = t2;
                t2 = t1 + 500;
                bounceBackAni.AnimateTo(child.ItemView, direction,
                position, t1, t2, CurveValues.BasicCurve);

                if (child.IsViewOrFolder)
                {
                    if (delta < 5)
                    {
                        delta++;
                    }
                }
            }
        }
    }
}
