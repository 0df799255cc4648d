/*
 * Places and moves the items of a ScrollableBase for concrete layout subclasses. SetRecyclerView
 * attaches it, taking the scrollable's child helper and layout info; helpers read sizes, padding
 * and gaps from that info and counts and item sizes from the scrollable's bridge, falling back to
 * zero or small defaults while detached. RequestChildOnScreen turns a needed offset into a
 * ScrollHorizontallyBy or ScrollVerticallyBy call, and the OffsetChildren methods move items
 * either at once or through one shared scroll animation. Children that leave the screen are marked
 * for recycling and removed when no scroll animation is playing, or when it finishes or is
 * stopped.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.System;
using Tizen.TV.Flux;
using Tizen.TV.Flux.Core;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A ScrollableLayoutManager is responsible for measuring and positioning item views within a
    /// <see cref="ScrollableBase"/>. This class should be treated as an abstract class, and concrete implementations
    /// should be used, such as <see cref="LinearLayoutManagerinternal"/>.
    /// </summary>
    internal abstract class ScrollableLayoutManager
    {
        /// <summary>MOTION_ALL</summary>
        internal static readonly string MOTION_ALL = "All";

        /// <summary>FixedFocusScrollEnabled</summary>
        public bool FixedFocusScrollEnabled
        {
            // When true, GetChildOnScreenScrollAmount centers the target item instead of scrolling
            // the minimum distance.
            get;
            set;
        } = false;

        /// <summary>PushBackScaleFactor</summary>
        public float PushBackScaleFactor
        {
            get;
            set;
        } = 1.2f;

        /// <summary>SelectedScaleFactor</summary>
        public float SelectedScaleFactor
        {
            get;
            set;
        } = 1.1f;

        /// <summary>CacheSize</summary>
        internal int CacheSize
        {
            // Number of leading columns that RecycleChildren keeps, counted from the index it
            // starts walking at.
            get;
            set;
        } = 1;

        /// <summary>KeepUnfoldedAtSelectState</summary>
        internal bool KeepUnfoldedAtSelectState
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Layout settings of the attached scrollable (size, padding, margins, gaps, long-press
        /// mode); null before SetRecyclerView and after Dispose, which is why the size and gap
        /// properties fall back to defaults.
        /// </summary>
        protected ScrollableInfo info;

        /// <summary>
        /// Children marked PendingRecycle by RecycleChildren and not yet removed; emptied by
        /// RecycleChildrenInt, and stripped of stale marks when a recycle pass starts during a
        /// scroll.
        /// </summary>
        private List<ScrollableItem> pendingRecycleViews = new List<ScrollableItem>();

        private ScrollableBase scrollableBase;
        private ChildHelper childHelper;
        /// <summary>
        /// One animation player shared by both OffsetChildren methods and created on first animated
        /// use; its Finished handler flushes the pending recycles, and IsScrolling is true only
        /// while it plays.
        /// </summary>
        private FluxAnimationPlayer scrollAni;

        /// <summary>OnLayoutChildren</summary>
        public abstract void OnLayoutChildren(Recycler recycler);

        /// <summary>OnLayoutCompleted</summary>
        public virtual void OnLayoutCompleted() { }

        /// <summary>CanScrollHorizontally</summary>
        public virtual bool CanScrollHorizontally()
        {
            // The defaults report no scrolling on either axis; RequestChildOnScreen checks these
            // to choose which ScrollBy method to call.
            return false;
        }

        /// <summary>CanScrollVertically</summary>
        public virtual bool CanScrollVertically()
        {
            return false;
        }

        /// <summary>ScrollHorizontallyBy</summary>
        public virtual float ScrollHorizontallyBy(float dy, Recycler recycler)
        {
            return 0f;
        }

        /// <summary>ScrollVerticallyBy</summary>
        public virtual float ScrollVerticallyBy(float dy, Recycler recycler)
        {
            return 0f;
        }

        /// <summary>ComputeScrollable</summary>
        public virtual bool ComputeScrollable()
        {
            return false;
        }

        /// <summary>ComputeScrollOffset</summary>
        public virtual float ComputeScrollOffset(ScrollableItem focusedItem)
        {
            return 0f;
        }

        /// <summary>ComputeScrollRange</summary>
        public virtual float ComputeScrollRange()
        {
           return 0f;
        }

        /// <summary>ScrollToPosition</summary>
        public virtual void ScrollToPosition(int groupIndex, int itemIndex) { }

        /// <summary>ScrollToPositionWithOffset</summary>
        public virtual void ScrollToPositionWithOffset(int groupIndex, int itemIndex, int offset) { }

        /// <summary>IsFirstPage</summary>
        public virtual bool IsFirstPage() { return false; }

        /// <summary>IsLastPage</summary>
        public virtual bool IsLastPage() { return false; }

        /// <summary>
        /// Get the number of columns
        /// </summary>
        public virtual int SpanCount
        {
            // A SpanCount of 1 makes every item its own column in RecycleChildren and puts only
            // ItemIndex 0 in a group's first row for GetChildOnScreenScrollAmount.
            get { return 1; }
        }

        /// <summary>Dispose</summary>
        public virtual void Dispose()
        {
            // A playing scroll is cancelled and its pending recycles flushed here, before
            // scrollableBase is cleared, because OnScrollAnimationFinished does no work once the
            // scrollable is gone; the handler is detached first so only this explicit call does
            // the flush.
            if (scrollAni != null)
            {
                scrollAni.Finished -= OnScrollAnimationFinished;
                if (scrollAni.State == FluxAnimationPlayer.States.Playing)
                {
                    scrollAni.Stop(FluxAnimationPlayer.EndActions.Cancel);
                    OnScrollAnimationFinished(null, null);
                }
                DestroyUtility.DestroyFluxAnimationPlayer(ref scrollAni);
            }
            // Once cleared, calls that use the child helper directly, such as AddView, need
            // SetRecyclerView again.
            scrollableBase = null;
            childHelper = null;
            info = null;
            pendingRecycleViews.Clear();
            pendingRecycleViews = null;
        }

        /// <summary>
        /// Returns the adapter position of the first visible view. This position does not include
        /// adapter changes that were dispatched after the last layout pass.
        /// </summary>
        public virtual ScrollableItem FindFirstVisibleItem() { return null; }

        /// <summary>
        /// Returns the adapter position of the first fully visible view. This position does not include
        /// adapter changes that were dispatched after the last layout pass.
        /// </summary>
        public virtual ScrollableItem FindFirstCompleteVisibleItem() { return null; }

        /// <summary>
        /// Returns the adapter position of the last visible view. This position does not include
        /// adapter changes that were dispatched after the last layout pass.
        /// </summary>
        public virtual ScrollableItem FindLastVisibleItem() { return null; }

        /// <summary>
        /// Returns the adapter position of the last fully visible view. This position does not include
        /// adapter changes that were dispatched after the last layout pass.
        /// </summary>
        public virtual ScrollableItem FindLastCompleteVisibleItem() { return null; }

        /// <summary>
        /// Find the next item that requests looping
        /// </summary>
        /// <param name="current">Current focused item</param>
        /// <param name="direction">Focus direction</param>
        /// <returns>Next focusable item</returns>
        internal virtual ScrollableItem FindNextFocusableItem(ScrollableItem current, View.FocusDirection direction)
        {
            return null;
        }

        /// <summary>
        /// Check if the layout direction is RTL
        /// </summary>
        public bool IsLayoutRTL()
        {
            return FeatureManager.CurrentUIDirection == UIDirection.RTL;
        }

        /// <summary>
        /// Get Group Title height.
        /// </summary>
        /// <param name="groupIndex">Group index</param>
        public int GetGroupTitleHeight(int groupIndex)
        {
            // Without an attached scrollable, preset or bridge there is no group title, so its
            // height counts as zero.
            if (scrollableBase == null || scrollableBase.Preset == null || scrollableBase.GetBridge() == null)
                return 0;

            // Precedence: an int "UnitSizeHeight" from the bridge is returned converted with
            // UnitToPixel. Next comes non-empty "Text" in the dictionary, then a non-empty title
            // from GetTitleText. Either of the last two gives the preset GroupTitleHeight in
            // pixels.
            var typeDic = new Dictionary<string, object>();
            scrollableBase.GetBridge().GetTitleTextProperty(groupIndex, typeDic);

            int height;
            if (typeDic.TryGetValue("UnitSizeHeight", out object value) && value is int)
            {
                height = DisplayMetrics.Instance.UnitToPixel((int)value);
                return height;
            }

            // Check already set group title
            if (typeDic.TryGetValue("Text", out object text) && !string.IsNullOrEmpty(text as string))
                return DisplayMetrics.Instance.UnitToPixel(scrollableBase.Preset.GroupTitleHeight);

            // Check group title from Bridge
            string key = scrollableBase.GetBridge().GetTitleText(groupIndex);
            if (!string.IsNullOrEmpty(key))
                return DisplayMetrics.Instance.UnitToPixel(scrollableBase.Preset.GroupTitleHeight);

            return 0;
        }

        /// <summary>
        /// RequestChildOnScreen.
        /// </summary>
        public virtual bool RequestChildOnScreen(ScrollableBase parent, ScrollableItem child, Recycler recycler)
        {
            // The returned offset is what must be added to item positions to bring the child into
            // view; a negative X moves content to the left.
            Vector2 scrollAmount = GetChildOnScreenScrollAmount(child);
            float scrollAmountHorizontal = scrollAmount[0];
            float scrollAmountVertical = scrollAmount[1];

            if (scrollAmountHorizontal != 0.0f || scrollAmountVertical != 0.0f)
            {
                // Only one axis scrolls per request, horizontal first; an amount on an axis that
                // cannot scroll is dropped, yet the method still returns true and refreshes the
                // scroll bar and shadow, which needs an attached scrollable.
                if (scrollAmountHorizontal != 0.0f && CanScrollHorizontally())
                {
                    ScrollHorizontallyBy(scrollAmountHorizontal, recycler);
                }
                else if (scrollAmountVertical != 0.0f && CanScrollVertically())
                {
                    ScrollVerticallyBy(scrollAmountVertical, recycler);
                }

                scrollableBase.UpdateScrollBar();
                scrollableBase.UpdateScrollShadow();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the number of columns
        /// </summary>
        public virtual int GetColumnCount(int groupIndex)
        {
            return 0;
        }

        /// <summary>
        /// Returns the number of children that are currently added to this LayoutManager's RecyclerView.
        /// </summary>
        public int GetChildCount()
        {
            return childHelper != null ? childHelper.GetChildCount() : 0;
        }

        /// <summary>
        /// Returns the view at index.
        /// </summary>
        public ScrollableItem GetChildAt(int index)
        {
            return childHelper != null ? childHelper.GetChildAt(index) : null;
        }

        /// <summary>
        /// Gets whether the group is foldable.
        /// </summary>
        public bool IsGroupFoldable(int groupIndex)
        {
            // False when detached or when the scrollable has no bridge.
            return scrollableBase?.GetBridge()?.IsGroupFoldable(groupIndex) ?? false;
        }

        /// <summary>OffsetChildrenHorizontal</summary>
        public void OffsetChildrenHorizontal(float dx, bool immediate)
        {
            // Shifts every child's Rect by dx and moves its view to Rect.X plus left padding,
            // either at once or by one animation for all children; a zero shift returns early and
            // leaves any running animation playing.
            if (childHelper == null)
                return;

            if (dx.Equals(0))
            {
                return;
            }

            int count = childHelper.GetChildCount();
            // Positions are sampled before the running animation is stopped and written back per
            // child below, so a new animated scroll starts from where each view was on screen
            // rather than wherever stopping left it.
            var previousPos = new List<float>();
            for (int i = 0; i < count; i++)
            {
                ScrollableItem view = childHelper.GetChildAt(i);
                previousPos.Add(view.ItemView.PositionX);
            }

            if (scrollAni == null)
            {
                scrollAni = new FluxAnimationPlayer(MotionTypes.Scroll_01);
                scrollAni.Finished += OnScrollAnimationFinished;
            }
            else if (scrollAni.State == FluxAnimationPlayer.States.Playing)
            {
                scrollAni.Stop(FluxAnimationPlayer.EndActions.Cancel);
            }
            // Clearing drops the cancelled tracks so the player carries only this scroll's
            // targets.
            scrollAni.Clear();

            var duration = 0;
            if (immediate)
            {
                // The player was still stopped and cleared above, so an earlier animated scroll
                // cannot overwrite these immediate positions afterward.
                for (int i = count - 1; i >= 0; i--)
                {
                    var childView = childHelper.GetChildAt(i);
                    childView.Rect.X += dx;
                    childView.ItemView.PositionX = childView.Rect.X + childView.Padding.Left;
                }
            }
            else
            {
                AlphaFunction animationCurve = null;
                var scrollAniDuration = 0;
                for (int i = count - 1; i >= 0; i--)
                {
                    var childView = childHelper.GetChildAt(i);
                    childView.ItemView.PositionX = previousPos[i];

                    childView.Rect.X += dx;
                    float newPos = childView.Rect.X + childView.Padding.Left;

                    // The timing is computed from the first child handled (the last index) and
                    // reused for all, since every child moves the same dx. Here duration holds the
                    // raw value returned and scrollAniDuration the clamped value the animation
                    // uses; it is computed again only while the raw value is still zero.
                    if (duration == 0)
                    {
                        duration = UpdateScrollAnimationProperty(previousPos[i], newPos, out animationCurve, out scrollAniDuration);
                    }
                    scrollAni.AnimateTo(childView.ItemView, "PositionX", newPos, 0, scrollAniDuration, animationCurve);
                }
                scrollAni.Play();
                previousPos.Clear();
            }
        }

        /// <summary>OffsetChildrenVertical</summary>
        public void OffsetChildrenVertical(float dy, bool immediate)
        {
            // Same steps as OffsetChildrenHorizontal on the Y axis, using top padding.
            if (childHelper == null)
                return;

            if (dy.Equals(0))
            {
                return;
            }

            int count = childHelper.GetChildCount();
            var previousPos = new List<float>();
            for (int i = 0; i < count; i++)
            {
                ScrollableItem view = childHelper.GetChildAt(i);
                previousPos.Add(view.ItemView.PositionY);
            }

            if (scrollAni == null)
            {
                scrollAni = new FluxAnimationPlayer(MotionTypes.Scroll_01);
                scrollAni.Finished += OnScrollAnimationFinished;
            }
            else if (scrollAni.State == FluxAnimationPlayer.States.Playing)
            {
                scrollAni.Stop(FluxAnimationPlayer.EndActions.Cancel);
            }
            scrollAni.Clear();

            if (immediate)
            {
                for (int i = count - 1; i >= 0; i--)
                {
                    var childView = childHelper.GetChildAt(i);
                    childView.Rect.Y += dy;
                    childView.ItemView.PositionY = childView.Rect.Y + childView.Padding.Top;
                }
            }
            else
            {
                AlphaFunction animationCurve = null;
                var duration = 0;
                var scrollAniDuration = 0;
                for (int i = count - 1; i >= 0; i--)
                {
                    var childView = childHelper.GetChildAt(i);
                    childView.ItemView.PositionY = previousPos[i];

                    childView.Rect.Y += dy;
                    float newPos = childView.Rect.Y + childView.Padding.Top;

                    // The names swap roles here: scrollAniDuration holds the raw value returned,
                    // and duration the clamped value that the animation uses.
                    if (scrollAniDuration == 0)
                    {
                        scrollAniDuration = UpdateScrollAnimationProperty(previousPos[i], newPos, out animationCurve, out duration);
                    }
                    scrollAni.AnimateTo(childView.ItemView, "PositionY", newPos, 0, duration, animationCurve);
                }
                scrollAni.Play();
            }

            previousPos.Clear();
        }

        /// <summary>RequestRelayout</summary>
        public void RequestRelayout()
        {
            // Nothing happens while detached.
            scrollableBase?.UpdateLayout();
        }

        /// <summary>
        /// Get the number of groups.
        /// </summary>
        public int GetGroupCount()
        {
            // Counts come from the bridge; 0 when detached or when there is no bridge.
            Bridge bridge = scrollableBase != null ? scrollableBase.GetBridge(): null;
            return bridge != null ? bridge.GetGroupCount() : 0;
        }

        /// <summary>
        /// Get the number of items.
        /// </summary>
        public int GetItemCount(int groupIndex)
        {
            Bridge bridge = scrollableBase != null ? scrollableBase.GetBridge() : null;
            return bridge != null ? bridge.GetItemCount(groupIndex) : 0;
        }

        /// <summary>
        /// Returns the item size of unit.
        /// </summary>
        /// <returns>The Size2D of Item.</returns>
        public Size2D GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // Bridge sizes are in units and are converted to pixels; null when detached or when
            // the bridge gives no size for that item and state.
            Bridge bridge = scrollableBase?.GetBridge();
            UnitSize size = bridge != null ? bridge.GetItemSize(groupIndex, itemIndex, state) : null;
            if (size != null)
            {
                return new Size2D(
                    DisplayMetrics.Instance.UnitToPixel(size.Width),
                    DisplayMetrics.Instance.UnitToPixel(size.Height));
            }
            return null;
        }

        /// <summary>
        /// Returns the focused item.
        /// </summary>
        public ScrollableItem GetFocusedItem()
        {
            int groupIndex = -1;
            int itemIndex = -1;
            // The scrollable reports the focus indices, and the containing child is then looked up
            // from the view the focus manager currently holds; focus on something that is not a
            // Component gives null. Needs an attached scrollable.
            scrollableBase.GetFocusItemIndex(ref groupIndex, ref itemIndex);

            if (itemIndex != -1 && itemIndex != -1 )
            {
                var focused = FocusManager.Instance.GetCurrentFocusView() as Component;
                if (focused != null)
                    return childHelper.FindContainingItem(focused);
            }

            return null;
        }

        /// <summary>
        /// Add a view to the currently attached LayoutManager.
        /// </summary>
        /// <param name="item">Item of adding to the view</param>
        public void AddView(ScrollableItem item)
        {
            AddView(item, -1);
        }

        /// <summary>
        /// Add a view to the currently attached LayoutManager.
        /// </summary>
        /// <param name="item">Item of adding to the view</param>
        /// <param name="index">Index of adding to the view</param>
        public void AddView(ScrollableItem item, int index)
        {
            childHelper.AddView(item, index);
        }

        /// <summary>
        /// ScrapAttachedViews.
        /// </summary>
        public void ScrapAttachedViews(Recycler recycler)
        {
            if (childHelper == null)
                return;

            childHelper.ScrapViews(recycler);
        }

        /// <summary>
        /// Remove a view item from the currently attached RecyclerView if needed.
        /// This method does not actually destroy UI view. It just detaches it from RecyclerView.
        /// </summary>
        /// <param name="item">Item to destroy view</param>
        public void DestroyView(ScrollableItem item)
        {
            if (item == null)
                return;

            item.PendingRemove = false;

            childHelper.RemoveAndDestroyView(item);
        }

        /// <summary>RemoveAndRecycleScraps</summary>
        internal void RemoveAndRecycleScraps()
        {
            childHelper?.RemoveAndRecycleScraps(scrollableBase?.GetRecycler());
        }

        /// <summary>
        /// RemoveAndRecycleView.
        /// </summary>
        public void RemoveAndRecycleView(ScrollableItem item, Recycler recycler)
        {
            if (item == null)
                return;

            // A null recycler falls back to the attached scrollable's recycler; unlike
            // RecycleChildren, removal here is immediate even while a scroll animation plays.
            if (recycler == null)
                recycler = scrollableBase.GetRecycler();

            childHelper.RemoveView(item);
            recycler.RecycleView(item);
        }

        /// <summary>
        /// RecycleChildren.
        /// </summary>
        /// <param name="startIndex">The given start index of children to remove and recycle.</param>
        /// <param name="endIndex">The given end(exclude) index of children to remove and recycle.</param>
        public void RecycleChildren(Recycler recycler, int startIndex, int endIndex)
        {
            // Walks from startIndex toward endIndex, exclusive, in either direction. Items near
            // startIndex are kept as a cache.
            // During a scroll every child is judged again, so marks left by the interrupted scroll
            // are dropped first; a child that this scroll brings back must not be flushed.
            if (IsScrolling())
            {
                foreach (ScrollableItem pending in pendingRecycleViews)
                    pending.PendingRecycle = false;
                pendingRecycleViews.Clear();
            }

            // An empty range marks nothing, though during a scroll the earlier marks have already
            // been dropped above.
            if (startIndex == endIndex)
                return;

            int count = 0;
            var groupIndex = -1;
            var colIndex = -1;
            var step = endIndex > startIndex ? 1 : -1;

            for (int i = startIndex; i != endIndex; i += step)
            {
                var child = childHelper.GetChildAt(i);
                // Column of the item within its group: with SpanCount 3, ItemIndex 7 is column 2.
                var col = child.ItemIndex / SpanCount;
                // An item is kept while fewer than CacheSize columns have been counted, or when it
                // shares the group and column of the last counted one. With CacheSize 1 and
                // SpanCount 2, walking items 4, 5, 6 of group 0: item 4 opens column 2 and makes
                // count 1, item 5 is in column 2 and is kept, item 6 is in column 3 and is marked.
                if (count < CacheSize || (groupIndex == child.GroupIndex && colIndex == col))
                {
                    // If first valid item is more then CacheSize(default 1), keep all item of the first valid column.
                    if (child.IsViewOrFolder && (groupIndex != child.GroupIndex || colIndex != col))
                    {
                        // Only view or folder items open a counted column; other items inside the
                        // cache range are kept without counting.
                        count++;
                        groupIndex = child.GroupIndex;
                        colIndex = col;
                    }
                }
                else if (!child.PendingRecycle)
                {
                    // An item that is already marked is not added to the pending list a second
                    // time.
                    child.PendingRecycle = true;
                    pendingRecycleViews.Add(child);
                }
            }
            // Marked items are flushed at once here unless a scroll animation is playing, in which
            // case they are flushed when it finishes or is stopped.
            if (!IsScrolling())
                RecycleChildrenInt(recycler);
        }

        /// <summary>SizeWidth</summary>
        public float SizeWidth
        {
            get
            {
                // Size and padding values come from info, with Start and End extents read as left
                // and right; all are 0 while detached.
                return info?.Size2D.Width ?? 0f;
            }
        }

        /// <summary>SizeHeight</summary>
        public float SizeHeight
        {
            get
            {
                return info?.Size2D.Height ?? 0f;
            }
        }

        /// <summary>PaddingLeft</summary>
        public int PaddingLeft
        {
            get
            {
                return info?.Padding.Start ?? 0;
            }
        }

        /// <summary>PaddingTop</summary>
        public int PaddingTop
        {
            get
            {
                return info?.Padding.Top ?? 0;
            }
        }

        /// <summary>PaddingRight</summary>
        public int PaddingRight
        {
            get
            {
                return info?.Padding.End ?? 0;
            }
        }

        /// <summary>PaddingBottom</summary>
        public int PaddingBottom
        {
            get
            {
                return info?.Padding.Bottom ?? 0;
            }
        }

        /// <summary>MarginLeft</summary>
        public int MarginLeft
        {
            get
            {
                return info?.Margin.Start ?? 0;
            }
        }

        /// <summary>MarginTop</summary>
        public int MarginTop
        {
            get
            {
                return info?.Margin.Top ?? 0;
            }
        }

        /// <summary>MarginRight</summary>
        public int MarginRight
        {
            get
            {
                return info?.Margin.End ?? 0;
            }
        }

        /// <summary>MarginBottom</summary>
        public int MarginBottom
        {
            get
            {
                return info?.Margin.Bottom ?? 0;
            }
        }

        /// <summary>RowGap</summary>
        public int RowGap
        {
            get
            {
                // Gap properties fall back to 1 while detached, and EditItemGap to 10.
                return info?.RowGap ?? 1;
            }
        }

        /// <summary>ColGap</summary>
        public int ColGap
        {
            get
            {
                return info?.ColumnGap ?? 1;
            }
        }

        /// <summary>GroupGap</summary>
        public int GroupGap
        {
            get
            {
                return info?.GroupGap ?? 1;
            }
        }

        /// <summary>ItemDividerGap</summary>
        public int ItemDividerGap
        {
            get
            {
                return info?.ItemDividerGap ?? 1;
            }
        }

        /// <summary>TitleGap</summary>
        public int TitleGap
        {
            get
            {
                return info?.TitleGap ?? 1;
            }
        }

        /// <summary>EditItemGap</summary>
        public int EditItemGap
        {
            get
            {
                return info?.EditItemGap ?? 10;
            }
        }

        /// <summary>PushedBackEnabled</summary>
        public bool PushedBackEnabled
        {
            get
            {
                // Pushed-back scaling is off while long-press mode is active, and off while
                // detached.
                return info != null? info.PushedBackEnabled && info.LongPressMode == false : false;
            }
        }

        /// <summary>SubtitleMotionType</summary>
        internal string SubtitleMotionType
        {
            get
            {
                return info?.SubtitleMotionType;
            }
        }

        internal virtual ScrollableItem OnFocusSearchFailed(Component focused, View.FocusDirection direction, Recycler recycler)
        {
            return null;
        }

        /// <summary>
        /// Play BounceBack Animation
        /// </summary>
        internal virtual void PlayBounceBackMotion(View.FocusDirection direction) { }

        /// <summary>InsertItem</summary>
        internal virtual bool InsertItem(int groupIndex, int itemIndex, Recycler recycler) { return false; }

        /// <summary>DeleteItem</summary>
        internal virtual bool DeleteItem(ScrollableItem deleteItem, Recycler recycler) { return false; }

        /// <summary>MoveItem</summary>
        internal virtual void MoveItem(int groupIndex, int fromIndex, int toIndex, Recycler recycler) { }

        /// <summary>MoveExit</summary>
        internal virtual void MoveExit(Recycler recycler) { }

        /// <summary>MoveFocus</summary>
        internal virtual void MoveFocus(ScrollableItem prevFocusItem, ScrollableItem focusedItem, Recycler recycler) { }

        /// <summary>GetColumnEnd</summary>
        protected virtual float GetColumnEnd(ScrollableItem item)
        {
            return 0f;
        }

        /// <summary>GetColumnMaxEnd</summary>
        protected virtual float GetColumnMaxEnd(ScrollableItem item)
        {
            return 0f;
        }

        /// <summary>GetColumnStart</summary>
        protected virtual float GetColumnStart(ScrollableItem item)
        {
            return 0f;
        }

        /// <summary>GetColumnMinStart</summary>
        protected virtual float GetColumnMinStart(ScrollableItem item)
        {
            return 0f;
        }

        internal virtual void StopMotion(string motion)
        {
             // Only MOTION_ALL is acted on: a playing scroll is reset to its final state and the
             // pending recycles are flushed at once; any other motion name does nothing here.
             if (motion == MOTION_ALL)
             {
                 if (scrollAni != null)
                 {
                     if (scrollAni?.State == FluxAnimationPlayer.States.Playing)
                     {
                         scrollAni.Reset(FluxAnimationPlayer.EndActions.StopFinal);
                         OnScrollAnimationFinished(null, null);
                     }
                 }
            }
        }

        internal void NotifyListEvent(ScrollableBase.ListEventArgs args)
        {
            scrollableBase?.NotifyListEvent(args);
        }

        internal void SetRecyclerView(ScrollableBase scrollableBase)
        {
            // Must run before layout work, since it supplies the scrollable, child helper and info
            // that most other members read.
            this.scrollableBase = scrollableBase;
            childHelper = scrollableBase.GetChildHelper();
            info = scrollableBase.GetScrollableInfo();
        }

        protected bool IsScrolling()
        {
            return scrollAni != null && scrollAni.State == FluxAnimationPlayer.States.Playing;
        }

        protected Vector2 GetChildOnScreenScrollAmount(ScrollableItem child)
        {
            if (child == null)
                return Vector2.Zero;

            Vector2 offset = new Vector2(0.0f, 0.0f);

            // Default mode: the smallest move that fits the child inside the padded area. With
            // left 0 and right 100, a child spanning 80 to 130 gives dRight 30 and dx min(80, 30)
            // = 30, so offset X is -30; a child spanning -20 to 30 gives dLeft -20 and offset X
            // 20.
            if (!FixedFocusScrollEnabled)
            {
                int left = PaddingLeft;
                int top = PaddingTop;
                int right = (int)(SizeWidth) - PaddingRight;
                int bottom = (int)(SizeHeight) - PaddingBottom;

                int titleHeight = 0;
                // In a vertical layout, items in a group's first row (ItemIndex below SpanCount)
                // also bring the group title above them into view, adding title height plus
                // TitleGap.
                if (child.ItemIndex / SpanCount == 0 && CanScrollVertically())
                {
                    int h = GetGroupTitleHeight(child.GroupIndex);
                    titleHeight = h != 0 ? h + TitleGap : 0;
                }

                var childLeft = (int)child.Rect.Left();
                var childTop = (int)child.Rect.Top() - titleHeight;
                var childRight = (int)child.Rect.Right();
                var childBottom = (int)child.Rect.Bottom();

                var dLeft = global::System.Math.Min(0, childLeft - left);
                var dTop = global::System.Math.Min(0, childTop - top);
                var dRight = global::System.Math.Max(0, childRight - right);
                var dBottom = global::System.Math.Max(0, childBottom - bottom);

                // A child wider than the area stops once its start reaches the left edge, since dx
                // never exceeds childLeft minus left: with left 0 and right 100, a child at 20 to
                // 180 gives dRight 80 but dx 20.
                var dx = dLeft != 0 ? dLeft : global::System.Math.Min(childLeft - left, dRight);
                var dy = dTop != 0 ? dTop : global::System.Math.Min(childTop - top, dBottom);

                float newOffsetX = (float)-dx;
                float newOffsetY = (float)-dy;

                offset.X = newOffsetX;
                offset.Y = newOffsetY;
            }
            else
            {
                // scroll to center
                if (CanScrollHorizontally())
                {
                    // childCenter is half the width left after both paddings, and halfChild the
                    // middle of the child's Rect: width 1000 with padding 50 on each side gives
                    // 450, and a child at 600 to 800 has middle 700, so offset X is -250.
                    int childCenter = ((int)(SizeWidth) - PaddingLeft - PaddingRight)/2;
                    int halfChild = (int)(child.Rect.Right() + child.Rect.Left()) / 2;

                    var dx = (float)(childCenter - halfChild);
                    offset.X = (float)(dx);

                    if (!IsLayoutRTL())
                    {
                        // Centering is then clamped. The last item view, found scanning back from
                        // the end, limits the move: if its column end would land before the right
                        // padding edge, the offset is cut so that end sits exactly on it.
                        var lastChild = FindFirstItemView(GetChildCount() - 1, -1);
                        if (lastChild != null && GetColumnMaxEnd(lastChild) + offset.X < SizeWidth - PaddingRight)
                        {
                            offset.X = SizeWidth - PaddingRight - GetColumnMaxEnd(lastChild);
                        }

                        // Then the first item view: if its start would move past the left padding,
                        // the offset is set so it starts at the left padding; this check runs
                        // second, so it wins when both apply.
                        var firstChild = FindFirstItemView(0, GetChildCount());
                        if (firstChild != null && GetColumnMinStart(firstChild) + offset.X > PaddingLeft)
                        {
                            offset.X = PaddingLeft - firstChild.Rect.Left();
                        }
                    }
                    else
                    {
                        // In RTL the roles swap: the last item is held at the left padding and the
                        // first at the right padding edge.
                        var lastChild = FindFirstItemView(GetChildCount() - 1, -1);
                        if (lastChild != null && GetColumnMinStart(lastChild) + offset.X > PaddingLeft)
                        {
                            offset.X = PaddingLeft - GetColumnMinStart(lastChild);
                        }

                        var firstChild = FindFirstItemView(0, GetChildCount());
                        if (firstChild != null && GetColumnMaxEnd(firstChild) + offset.X < SizeWidth - PaddingRight)
                        {
                            offset.X = SizeWidth - PaddingRight - GetColumnMaxEnd(firstChild);
                        }
                    }
                }
                else
                {
                    // Vertical centering uses the same steps, with column start and end measured
                    // along Y and no RTL case.
                    int childCenter = ((int)(SizeHeight) - PaddingTop - PaddingBottom)/ 2;
                    int halfChild = (int)(child.Rect.Bottom() + child.Rect.Top()) / 2;

                    var dy = (float)(childCenter - halfChild);
                    offset.Y = (float)(dy);

                    var lastChild = FindFirstItemView(GetChildCount() - 1, -1);
                    if (lastChild != null && GetColumnMaxEnd(lastChild) + offset.Y < SizeHeight - PaddingBottom)
                    {
                        offset.Y = SizeHeight - PaddingBottom - GetColumnMaxEnd(lastChild);
                    }

                    var firstChild = FindFirstItemView(0, GetChildCount());
                    if (firstChild != null && GetColumnMinStart(firstChild) + offset.Y > PaddingTop)
                    {
                        offset.Y = PaddingTop - GetColumnMinStart(firstChild);
                    }
                }
            }

            return offset;
        }

        protected ScrollableItem FindFirstItemView(int start, int end)
        {
            // Scans from start toward end, excluding end, in either direction and returns the
            // first view or folder item; start equal to end, as with no children, gives null.
            var direction = end > start ? 1 : -1;
            for (int i = start; i != end; i += direction)
            {
                var item = GetChildAt(i);
                if (item != null && item.IsViewOrFolder)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the raw duration and gives the curve and a clamped duration through out
        /// parameters. Otherwise than in long press, the pixel distance is converted to units and
        /// divided by SCROLL_SPEED for the raw value; the out duration is capped at
        /// DURATION_BASIC_01 and then raised to at least SCROLL_MIN_REPEAT_DURATION, so the lower
        /// bound wins if they conflict.
        /// </summary>
        private int UpdateScrollAnimationProperty(float previusPos, float newPos, out AlphaFunction animationCurve, out int duration)
        {
            int scrollAniDuration;
            bool longPress = info != null ? info.LongPressMode : false;
            if (longPress)
            {
                // Long press uses a linear curve and SCROLL_MAX_REPEAT_DURATION for both the raw
                // and out durations.
                animationCurve = CurveValues.Linear;
                duration = Constant.SCROLL_MAX_REPEAT_DURATION;
                scrollAniDuration = Constant.SCROLL_MAX_REPEAT_DURATION;
                Log.Error("TV.FLUX.Component", $"longpress : duration : {duration}, animationCurve : {animationCurve}");
            }
            else
            {
                animationCurve = CurveValues.BasicCurve;
                var distance = (int)(newPos - previusPos);
                var unitDistance = DisplayMetrics.Instance.PixelToUnit(global::System.Math.Abs(distance));
                scrollAniDuration = (int)(unitDistance / Constant.SCROLL_SPEED);
                duration = global::System.Math.Min(scrollAniDuration, Constant.DURATION_BASIC_01);
                duration = global::System.Math.Max(duration, Constant.SCROLL_MIN_REPEAT_DURATION);
                Log.Error("TV.FLUX.Component", $"prePos : {previusPos} newPos : {newPos}, speed : {Constant.SCROLL_SPEED}, distance : {distance}, unitDistance : {unitDistance}, scrollAniDuration : {scrollAniDuration}, duration : {duration}");
            }
            return scrollAniDuration;
        }

        private void OnScrollAnimationFinished(object sender, EventArgs e)
        {
            // Nothing is flushed when the scrollable or its recycler is gone.
            if (scrollableBase == null || scrollableBase.GetRecycler() == null)
                return;

            RecycleChildrenInt(scrollableBase.GetRecycler());
        }

        private void RecycleChildrenInt(Recycler recycler)
        {
            // The list is copied before the loop so the work runs over a fixed set; each item
            // loses its mark, leaves the child helper and goes to the recycler.
            ScrollableItem[] items = pendingRecycleViews.ToArray();

            Log.Info("TV.FLUX.Component", $"pendingRecycleViews.Count:{pendingRecycleViews.Count}...");
            foreach (ScrollableItem item in items)
            {
                item.PendingRecycle = false;
                childHelper.RemoveView(item);
                recycler.RecycleView(item);
            }
            pendingRecycleViews.Clear();
        }
    }
}
