/*
 * Displays a scrollable, focusable list or grid of items. A Bridge supplies the item data, a
 * pluggable ScrollableLayoutManager places the items, and item views are reused through a Recycler
 * and RecycledViewPool that ChildHelper and ItemManager coordinate. Arrow keys arrive in OnKey,
 * which either moves focus, plays a bounce-back or reminder motion, or, in edit mode, reorders the
 * focused item. The resulting focus changes come back through OnChildFocusGained and
 * OnChildFocusLost, which update item state, group titles and the scroll bar, and raise ListEvent
 * notifications. Bridge data changes flow through OnItemEvent into ItemManager and the layout, and
 * SetLayoutManager and SetBridge must run before layout, scrolling or editing do anything.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component.ScrollableBaseInternal;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// List container that owns the recycling helpers and the focus, edit and long-press state. It
    /// exposes indices as (group, item) pairs, and many entry points return early while the layout
    /// manager or bridge is still unset.
    /// </summary>
    internal class ScrollableBase : Tizen.TV.FLUX.Component.Component, IFocusManageable
    {
        /// <summary>
        /// Payload raised by DispatchItemClicked to ItemClickEvent subscribers, carrying the
        /// clicked item's indices and its view.
        /// </summary>
        public class ItemClickEventArgs : EventArgs
        {
            public int GroupIndex;
            public int ItemIndex;
            public Component ItemView;
        }

        /// <summary>
        /// Kinds of notification delivered through ListEvent; the meaning of ListEventArgs.param
        /// depends on the kind.
        /// </summary>
        public enum ListEventType
        {
            FocusChange,
            FocusMoveOut,
            FocusMoveIn,
            ItemMoved,
            ItemDeleted,
            ItemInserted,
        };

        /// <summary>
        /// Raisers replace both arrays. FocusChange param is old group, old item, new group, new
        /// item (-1 when absent), and data is the old and new views. FocusMoveOut param is group,
        /// item, key direction, 0. FocusMoveIn param is group, item, -1, -1. ItemMoved param is
        /// group, from, group, to.
        /// </summary>
        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }
            public int[] param = new int[4];
            public object[] data = new object[2];
        }

        /// <summary>
        /// When true, DispatchItemClicked also plays the press-feedback animation on the clicked
        /// item view.
        /// </summary>
        public bool PressFeedbackEnabled { get; set; } = false;
        /// <summary>
        /// Chooses the search MoveFocus uses: the global AutoFocusAlgorithm when true, otherwise
        /// the layout's FindNextFocusableItem.
        /// </summary>
        public bool AutoFocusEnabled { get; set; } = false;
        /// <summary>
        /// The constructor sets this to true, so the false initializer only lasts until
        /// construction finishes; it gates entering long-press mode in MoveFocus and
        /// OnChildFocusGained.
        /// </summary>
        public bool LongPressMotionEnabled { get; set; } = false;

        /// <summary>
        /// In edit mode, arrow keys move the focused item only when this is true, and
        /// EditModeExit(false) rolls a move back only when this is true.
        /// </summary>
        public bool AutoEditModeEnabled { get; set; } = false;

        /// <summary>
        /// Read when focus truly leaves the list: the departing item is then marked Selected.
        /// OnChildFocusGained resets it to false on every gain, so it has to be set again before
        /// each exit.
        /// </summary>
        public bool StateSelectEnabled { get; set; } = false;

        /// <summary>
        /// Copied to the bridge only inside SetBridge, so it must be set before the bridge is
        /// attached.
        /// </summary>
        internal bool GroupDividerEnabled { get; set; } = true;

        /// <summary>
        /// Same as the group divider flag: it reaches the bridge only when SetBridge runs.
        /// </summary>
        internal bool ItemDividerEnabled { get; set; } = false;

        /// <summary>
        /// Factory for the left and right moving arrows. It must be non-null before edit mode is
        /// switched or SetEditableRange is called, because those create the ArrowManager from it.
        /// </summary>
        internal ListPresetBase Preset { get; set; } = null;

        internal bool ScrollBarEnabled { get; set; } = true;
        /// <summary>
        /// Enables the check in VerifyFocusMoveOutOfList that suppresses bounce-back when focus
        /// could leave the list to another view.
        /// </summary>
        internal bool BounceBackWithFocusMovementEnabled { get; set; } = false;

        /// <summary>
        /// Times the arrow-key path in OnKey and MoveFocus.
        /// </summary>
        private readonly PerformanceTracker performanceKeyTracker = new PerformanceTracker();
        /// <summary>
        /// Times the focus callbacks OnChildFocusGained and OnChildFocusLost.
        /// </summary>
        private readonly PerformanceTracker performanceFocusTracker = new PerformanceTracker();
        /// <summary>
        /// Layout settings and focus indices in pixels, shared with the layout manager through
        /// GetScrollableInfo.
        /// </summary>
        private ScrollableInfo info = new ScrollableInfo();
        private Bridge bridge;
        private ItemManager itemManager;
        private ScrollableLayoutManager layout;
        private Recycler recycler;
        private RecycledViewPool recyclerPool;
        private ChildHelper childHelper;
        /// <summary>
        /// Backing delegate for ItemClickEvent.
        /// </summary>
        private EventHandler<ItemClickEventArgs> clickEventHandlers;
        /// <summary>
        /// Backing delegate for ListEvent; it is checked for null before each raise.
        /// </summary>
        private EventHandler<ListEventArgs> listEventHandlers;
        private ScrollBarManager scrollBarManager = new ScrollBarManager();
        /// <summary>
        /// True while the focused item is being reordered; arrow keys then move the item instead of
        /// focus.
        /// </summary>
        private bool editModeEnabled = false;
        private RemindAnimaion remindAnimaion = new RemindAnimaion();
        private GroupTitleAnimation groupTitleAnimation = new GroupTitleAnimation();
        /// <summary>
        /// Records whether focus is about to leave the list and by which key direction (-1 for
        /// none); OnChildFocusLost acts on it.
        /// </summary>
        private FocusInfo focusInfo = new FocusInfo();
        /// <summary>
        /// Created lazily from Preset by EditModeEnabled or SetEditableRange. It holds the editable
        /// range (editGroupIndex, editItemIndex1..2) and the move in progress (editFromItemIndex to
        /// editToItemIndex).
        /// </summary>
        private ArrowManager arrowManager = null;
        /// <summary>
        /// Last item that lost focus. RestoreFocus returns to it, and the next focus gain clears
        /// its Selected state.
        /// </summary>
        private ScrollableItem storedFocusItem = null;

        /// <summary>
        /// The pool is created and handed to the recycler before ItemManager, which needs the child
        /// helper, recycler and pool together. The subscription to the RepeatKeyManager singleton
        /// must be undone in Dispose.
        /// </summary>
        public ScrollableBase()
        {
            recyclerPool = new RecycledViewPool(this);
            recycler = new Recycler(this);
            recycler.SetRecycledViewPool(recyclerPool);
            childHelper = new ChildHelper(this);
            itemManager = new ItemManager(childHelper, recycler, recyclerPool);

            VisibilityChanged += OnVisibilityChanged;
            RepeatKeyManager.Instance.RepeatKeyEvent += OnRepeatKeyEvent;
            EnablePropagateState = false;
            LongPressMotionEnabled = true;
        }

        /// <summary>
        /// A null bridge is ignored. The divider flags are copied at this moment, so later changes
        /// to them do not reach the bridge.
        /// </summary>
        public void SetBridge(Bridge bridge)
        {
            if (bridge == null)
            {
                return;
            }
            this.bridge = bridge;
            this.bridge.ItemEvent += OnItemEvent;
            this.bridge.ItemDividerEnabled = ItemDividerEnabled;
            this.bridge.GroupDividerEnabled = GroupDividerEnabled;
        }

        public Bridge GetBridge()
        {
            return bridge;
        }

        /// <summary>
        /// Scrolls to the item and records it as the pending focus index, then focuses the
        /// resulting view; see the private ScrollTo.
        /// </summary>
        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            ScrollTo(groupIndex, itemIndex, true, true);
        }

        /// <summary>
        /// Focus follows the scroll only while the list or its focused item holds focus, and no
        /// pending focus index is recorded.
        /// </summary>
        public void ScrollTo(int groupIndex, int itemIndex)
        {
            ScrollTo(groupIndex, itemIndex, IsFocused, false);
        }

        /// <summary>
        /// Forward: a partly visible last item is brought fully in at the start side. Otherwise the
        /// next item in its group is shown, or else the first item of the next group. Example:
        /// items 3..7 visible with 7 cut off gives item 7 at the start; with 7 whole in a 10-item
        /// group it gives item 8. Backward mirrors this toward the end side, and false means
        /// nothing lies further that way.
        /// </summary>
        public bool PageMove(bool next)
        {
            if (layout == null)
            {
                return false;
            }

            if (next)
            {
                ScrollableItem last = layout.FindLastVisibleItem();
                ScrollableItem lastComplete = layout.FindLastCompleteVisibleItem();

                if (lastComplete != last)
                {
                    ShowItemOnSide(last.GroupIndex, last.ItemIndex, true);
                    return true;
                }

                if (last.ItemIndex < bridge.GetItemCount(last.GroupIndex) - 1)
                {
                    ShowItemOnSide(last.GroupIndex, last.ItemIndex + 1, true);
                    return true;
                }

                if (last.GroupIndex < bridge.GetGroupCount() - 1)
                {
                    ShowItemOnSide(last.GroupIndex + 1, 0, true);
                    return true;
                }
            }
            else
            {
                ScrollableItem first = layout.FindFirstVisibleItem();
                ScrollableItem firstComplete = layout.FindFirstCompleteVisibleItem();

                if (firstComplete != first)
                {
                    ShowItemOnSide(firstComplete.GroupIndex, firstComplete.ItemIndex, false);
                    return true;
                }

                if (first.ItemIndex > 0)
                {
                    ShowItemOnSide(firstComplete.GroupIndex, firstComplete.ItemIndex - 1, false);
                    return true;
                }

                if (first.GroupIndex > 0)
                {
                    ShowItemOnSide(firstComplete.GroupIndex - 1, (bridge.GetItemCount(firstComplete.GroupIndex - 1) - 1), false);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reports -1,-1 unless the tracked focused item's view currently holds real focus, so
        /// stale tracking is not reported.
        /// </summary>
        public void GetFocusItemIndex(ref int groupIndex, ref int itemIndex)
        {
            Tizen.Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] itemManager.FocusedItem:{itemManager.FocusedItem?.ItemView?.Name} IsFocused: {itemManager.FocusedItem?.ItemView?.HasFocus()} {itemManager.FocusedItem?.GroupIndex},{itemManager.FocusedItem?.ItemIndex}");
            if (itemManager.FocusedItem != null && itemManager.FocusedItem.ItemView != null && itemManager.FocusedItem.ItemView.HasFocus())
            {
                groupIndex = itemManager.FocusedItem.GroupIndex;
                itemIndex = itemManager.FocusedItem.ItemIndex;
            }
            else
            {
                groupIndex = -1;
                itemIndex = -1;
            }
        }

        /// <summary>
        /// Passes the scroll orientation and the list width, truncated to int, to ItemManager,
        /// which computes the offset.
        /// </summary>
        public int GetItemOffset(int groupIndex, int itemIndex)
        {
            return itemManager.GetItemOffset(groupIndex, itemIndex, layout.CanScrollHorizontally(), (int)SizeWidth);
        }

        /// <summary>
        /// The refs are left unchanged when the child belongs to no item of this list, so callers
        /// should preset them.
        /// </summary>
        public void GetChildIndex(Component child, ref int groupIndex, ref int itemIndex)
        {
            ScrollableItem item = childHelper.FindContainingItem(child);
            if (item != null)
            {
                groupIndex = item.GroupIndex;
                itemIndex = item.ItemIndex;
            }
        }

        /// <summary>
        /// Returns (0,0) when the item view is not loaded. Otherwise the child's position relative
        /// to the list is added to the list's screen position: list at (100,50) and child at
        /// (20,300) gives (120,350).
        /// </summary>
        public Vector2 GetItemScreenPosition(int groupIndex, int itemIndex)
        {
            Vector2 position = new Vector2(0.0f, 0.0f);
            Component child = GetLoadedItemView(groupIndex, itemIndex);
            if (child != null)
            {
                position.X = ScreenPosition.X + child.PositionX;
                position.Y = ScreenPosition.Y + child.PositionY;
            }
            return position;
        }

        /// <summary>
        /// info.Size2D is refreshed before the early return, so the layout always sees the current
        /// size even when nothing is laid out (no bridge, no layout or a zero dimension).
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            info.Size2D = this.Size2D;

            if (bridge == null || layout == null || SizeWidth.Equals(0.0f) || SizeHeight.Equals(0.0f))
            {
                return;
            }

            // Reset old positions.
            groupTitleAnimation.Stop();
            // Old positions are cleared before OnLayoutChildren lays the children out again, and
            // scrapped views are recycled only after the pass has had its chance to reuse them.
            itemManager.ClearOldPositions();

            layout.OnLayoutChildren(recycler);
            childHelper.RemoveAndRecycleScraps(recycler);
            UpdateScrollShadow();
        }

        /// <summary>
        /// Returns true when the key is consumed. In order, it tries a next focus target, then a
        /// scroll toward more content, then a bounce-back, and returns false only when focus should
        /// leave the list.
        /// </summary>
        private bool MoveFocus(View.FocusDirection direction)
        {
            View currentFocused = FocusManager.Instance.GetCurrentFocusView();
            if (currentFocused == null)
            {
                return false;
            }

            ScrollableItem nextFocusItem = null;
            performanceKeyTracker.Record(" MoveFocus : initialized");
            if (AutoFocusEnabled)
            {
                // The algorithm searches globally, so the target may lie inside an item view or
                // outside the list entirely.
                View nextFocused = AutoFocusAlgorithm.Instance.FindNextFocusableView(this, currentFocused, direction);
                Tizen.Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] ----------->>> CurrentFocused:{currentFocused.ID} {currentFocused.Name}  nextFocused:{nextFocused?.ID} {nextFocused?.Name}, direction{direction}");
                //find using AutoFocusAlgorithm. eg) when move focus from tab to grid.
                nextFocusItem = childHelper.FindContainingItem(nextFocused as Component);
                // The target is a descendant inside an item view, not the item view itself, so the
                // list records that item, scrolls it on screen and focuses the descendant. A
                // target that is the item view itself is handled by the generic path below.
                if (nextFocusItem != null && nextFocused != nextFocusItem.ItemView)
                {
                    itemManager.FocusedItem = nextFocusItem;
                    layout.RequestChildOnScreen(this, nextFocusItem, recycler);
                    Tizen.Log.Debug("PerformanceTracker", "SetCurrentFocusView-Start");
                    FocusManager.Instance.SetCurrentFocusView(nextFocused);
                    Tizen.Log.Debug("PerformanceTracker", "SetCurrentFocusView-End");
                    performanceKeyTracker.Record(" MoveFocus : SetCurrentFocusView");
                    return true;
                }
                performanceKeyTracker.Record(" MoveFocus : FindNextFocusableView by Autofocus ");
            }
            else
            {
                nextFocusItem = layout.FindNextFocusableItem(itemManager.FocusedItem, direction);
                performanceKeyTracker.Record(" MoveFocus : FindNextFocusableView by Manualfocus ");
            }

            Tizen.Log.Fatal("TV.FLUX.Component", $"----------->>> AutoFocusEnabled: {AutoFocusEnabled} nextFocusItem:{nextFocusItem?.ItemView?.ID} {nextFocusItem?.ItemView?.Name}");
            if (nextFocusItem != null)
            {
                Tizen.Log.Debug("PerformanceTracker", "SetCurrentFocusView-Start");
                FocusManager.Instance.SetCurrentFocusView(nextFocusItem.ItemView);
                Tizen.Log.Debug("PerformanceTracker", "SetCurrentFocusView-End");
                performanceKeyTracker.Record(" MoveFocus : SetCurrentFocusView");
                return true;
            }

            // No focusable item was found, so the reminder timer restarts and the layout is asked
            // for the item beyond the edge, which may load and scroll new content.
            StartReminderMotion();
            ScrollableItem item = layout.OnFocusSearchFailed(currentFocused as Component, direction, recycler);
            Tizen.Log.Fatal("TV.FLUX.Component", $"----------->>> item:{item?.ItemView?.ID} {item?.ItemView?.Name} BounceBackEnabled: {BounceBackEnabled}");
            // scrolled is false both when no item was returned and when the layout could not bring
            // the item on screen.
            bool scrolled = (item != null) ? layout.RequestChildOnScreen(this, item, recycler) : false;

            // If couldn't scroll, then bounce back.
            if (!scrolled)
            {
                // Don't play bounce-back-motion in long-pressed case.
                bool changedLayout = false;
                // The first failing move while a key is held enters long-press mode. If the
                // focused item's rect is wider than its view, a full relayout runs, and that
                // relayout replaces the bounce-back motion below.
                if (LongPressMotionEnabled && RepeatKeyManager.Instance.LongPressed && !info.LongPressMode)
                {
                    info.LongPressMode = true;
                    Component component = itemManager.FocusedItem?.ItemView as Component;
                    if (component != null)
                    {
                        if (itemManager.FocusedItem.Rect.Width > component.SizeWidth)
                        {
                            UpdateLayout();
                            changedLayout = true;
                        }
                    }
                    LongPressStart();
                }

                // For bounce back motion.
                if (BounceBackEnabled && ScrollableUtil.IsScrollable(layout, direction) && !VerifyFocusMoveOutOfList(currentFocused, direction))
                {
                    if (!changedLayout)
                    {
                        layout.PlayBounceBackMotion(direction);
                    }
                    performanceKeyTracker.Record(" MoveFocus : PlayBounceBackMotion");
                    return true;
                }

                // For the focus change to next view.
                focusInfo.UpdateFocusInfo(true, (int)direction);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Flags every attached item view or folder as long-pressed, so each component can switch
        /// to its long-press look.
        /// </summary>
        private void LongPressStart()
        {
            int childCount = childHelper.GetChildCount();
            for (int i = 0; i < childCount; ++i)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child != null && child.IsViewOrFolder)
                {
                    Component component = child.ItemView as Component;
                    if (component != null)
                    {
                        component.LongPressed = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the long-press flag on each attached view or folder, then replays the title
        /// motion-in for the focused item that long-press mode had suppressed.
        /// </summary>
        private void LongPressEnd()
        {
            int childCount = childHelper.GetChildCount();
            for (int i = 0; i < childCount; ++i)
            {
                ScrollableItem child = childHelper.GetChildAt(i);
                if (child != null && child.IsViewOrFolder)
                {
                    Component component = child.ItemView as Component;
                    if (component != null)
                    {
                        component.LongPressed = false;
                    }
                }
            }

            UpdateGroupTitle(null, itemManager.FocusedItem);
        }
        /// <summary>
        /// Returns true only when the option is on and the global next focusable view exists but is
        /// not itself an item view of this list, which means focus can go there instead of
        /// bouncing.
        /// </summary>
        private bool VerifyFocusMoveOutOfList(View currentfocused, View.FocusDirection direction)
        {
            if (!BounceBackWithFocusMovementEnabled)
                return false;

            View nextFocused = AutoFocusAlgorithm.Instance.GetNextFocusableView(currentfocused, null, direction);
            ScrollableItem nextFocusItem = childHelper.FindContainingItem(nextFocused as Component);
            Tizen.Log.Debug("TV.FLUX.Component", $"current :{currentfocused}:{currentfocused.Name}, nextFocused:{nextFocused}{nextFocused?.Name}, nextFocusItem.ItemView:{nextFocusItem?.ItemView}{nextFocusItem?.ItemView?.Name}");

            if ((nextFocused != null) && (nextFocused != nextFocusItem?.ItemView))
            {
                Tizen.Log.Debug("TV.FLUX.Component", $"current :{currentfocused}:{currentfocused.Name}, nextFocused:{nextFocused}{nextFocused?.Name}");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only key-down events for the four arrow names are handled; every other key returns false
        /// so it propagates.
        /// </summary>
        public override bool OnKey(Key key)
        {
            if (layout == null)
            {
                return false;
            }

            if (key.State == Key.StateType.Down)
            {
                switch (key.KeyPressedName)
                {
                    case "Left":
                    case "Right":
                    case "Up":
                    case "Down":
                        performanceKeyTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL);
                        focusInfo.Reset();
                        View.FocusDirection dir = ScrollableUtil.GetFocusDirection(key.KeyPressedName);
                        // The layout does not resolve this direction (for example, vertical keys
                        // on a horizontal list), so the key is left for others and focus is
                        // flagged to leave.
                        if (!ScrollableUtil.ShouldResolve(layout, dir))
                        {
                            focusInfo.UpdateFocusInfo(true, (int)dir);
                            performanceKeyTracker.Stop("Key Event : UpdateFocusInfo");
                            return false;
                        }

                        // Edit mode consumes every arrow the layout resolves, even when no move
                        // happens, so focus never leaves during editing.
                        if (editModeEnabled)
                        {
                            // Do nothing, when manual mode.
                            if (!AutoEditModeEnabled)
                            {
                                performanceKeyTracker.Stop("Key Event : Edit-mode : Manual");
                                return false;
                            }

                            if (ScrollableUtil.IsScrollable(layout, dir) && itemManager.FocusedItem != null)
                            {
                                // Move item.
                                int diff = ScrollableUtil.GetDiffByKeyName(key.KeyPressedName);
                                // Example: focused item 3 with a +1 key targets index 4. The move
                                // happens only inside the non-empty range
                                // editItemIndex1..editItemIndex2, so with range 0..5 a target of 6
                                // is ignored.
                                int itemIndex = itemManager.FocusedItem.ItemIndex + diff;
                                if (arrowManager.editItemIndex1 != arrowManager.editItemIndex2 && (itemIndex >= arrowManager.editItemIndex1) && (itemIndex <= arrowManager.editItemIndex2))
                                {
                                    UpdateMovingArrow(itemIndex);
                                    ListEventArgs args = new ListEventArgs();
                                    args.EventType = ListEventType.ItemMoved;
                                    // The event arguments are built before MoveItem so they carry
                                    // the item's index before the move.
                                    args.param = new int[] { itemManager.FocusedItem.GroupIndex, itemManager.FocusedItem.ItemIndex, itemManager.FocusedItem.GroupIndex, itemIndex };
                                    args.data = new object[] { itemManager.FocusedItem.ItemView, null };

                                    layout.MoveItem(itemManager.FocusedItem.GroupIndex, itemManager.FocusedItem.ItemIndex, itemIndex, recycler);
                                    // Only the destination accumulates; editFromItemIndex keeps
                                    // the start index, so exit can submit the whole drag as a
                                    // single bridge move.
                                    arrowManager.editToItemIndex += diff;
                                    if (listEventHandlers != null)
                                    {
                                        listEventHandlers(this, args);
                                    }
                                }
                            }

                            // Don't change focus in edit mode.
                            performanceKeyTracker.Stop("Key Event : Edit-mode : MoveItem");
                            return true;
                        }

                        bool dummy = MoveFocus(dir);
                        performanceKeyTracker.Stop("Key Event : MoveFocus");
                        return dummy;
                }
            }

            return false;
        }

        /// <summary>
        /// Raised by DispatchItemClicked after the click has been resolved to an item.
        /// </summary>
        public event EventHandler<ItemClickEventArgs> ItemClickEvent
        {
            add
            {
                clickEventHandlers += value;
            }
            remove
            {
                clickEventHandlers -= value;
            }
        }

        /// <summary>
        /// Raised for focus changes, focus move-in and move-out, and edit-mode moves, and also by
        /// NotifyListEvent.
        /// </summary>
        public event EventHandler<ListEventArgs> ListEvent
        {
            add
            {
                listEventHandlers += value;
            }
            remove
            {
                listEventHandlers -= value;
            }
        }

        /// <summary>
        /// Write-only. Each side is converted from units to pixels and truncated to ushort before
        /// being stored in info for the layout.
        /// </summary>
        public Extents Padding
        {
            set
            {
                info.Padding.Start = (ushort)DisplayMetrics.Instance.UnitToPixel((int)value.Start);
                info.Padding.End = (ushort)DisplayMetrics.Instance.UnitToPixel((int)value.End);
                info.Padding.Top = (ushort)DisplayMetrics.Instance.UnitToPixel((int)value.Top);
                info.Padding.Bottom = (ushort)DisplayMetrics.Instance.UnitToPixel((int)value.Bottom);
            }
        }

        /// <summary>
        /// Write-only, with the same unit-to-pixel conversion and ushort truncation as Padding.
        /// </summary>
        public Extents Margin
        {
            set
            {
                info.Margin.Start = (ushort)DisplayMetrics.Instance.UnitToPixel((int)value.Start);
                info.Margin.End = (ushort)DisplayMetrics.Instance.UnitToPixel((int)value.End);
                info.Margin.Top = (ushort)DisplayMetrics.Instance.UnitToPixel((int)value.Top);
                info.Margin.Bottom = (ushort)DisplayMetrics.Instance.UnitToPixel((int)value.Bottom);
            }
        }

        /// <summary>
        /// Stored in pixels; the getter converts back, so reading may not return exactly the value
        /// written.
        /// </summary>
        public int ColumnGap
        {
            get => DisplayMetrics.Instance.PixelToUnit(info.ColumnGap);
            set => info.ColumnGap = DisplayMetrics.Instance.UnitToPixel(value);
        }

        /// <summary>
        /// Pixel-stored like ColumnGap.
        /// </summary>
        public int RowGap
        {
            get => DisplayMetrics.Instance.PixelToUnit(info.RowGap);
            set => info.RowGap = DisplayMetrics.Instance.UnitToPixel(value);
        }

        /// <summary>
        /// Pixel-stored like ColumnGap.
        /// </summary>
        public int GroupGap
        {
            get => DisplayMetrics.Instance.PixelToUnit(info.GroupGap);
            set => info.GroupGap = DisplayMetrics.Instance.UnitToPixel(value);
        }

        /// <summary>
        /// Pixel-stored like ColumnGap.
        /// </summary>
        public int ItemDividerGap
        {
            get => DisplayMetrics.Instance.PixelToUnit(info.ItemDividerGap);
            set => info.ItemDividerGap = DisplayMetrics.Instance.UnitToPixel(value);
        }

        /// <summary>
        /// Pixel-stored like ColumnGap.
        /// </summary>
        public int TitleGap
        {
            get => DisplayMetrics.Instance.PixelToUnit(info.TitleGap);
            set => info.TitleGap = DisplayMetrics.Instance.UnitToPixel(value);
        }

        /// <summary>
        /// Pixel-stored like ColumnGap.
        /// </summary>
        public int EditItemGap
        {
            get => DisplayMetrics.Instance.PixelToUnit(info.EditItemGap);
            set => info.EditItemGap = DisplayMetrics.Instance.UnitToPixel(value);
        }

        /// <summary>
        /// Enables the push-back ("book-rack") focus motion, which sends focus handling through
        /// layout.MoveFocus instead of RequestChildOnScreen.
        /// </summary>
        public bool PushedBackEnabled
        {
            get => info.PushedBackEnabled;
            set => info.PushedBackEnabled = value;
        }

        /// <summary>
        /// Read by MoveFocus to decide whether to play a bounce when focus cannot move further.
        /// </summary>
        public bool BounceBackEnabled
        {
            get => info.BounceBackEnabled;
            set => info.BounceBackEnabled = value;
        }

        /// <summary>
        /// Delegates to the reminder animation, which the focus and edit code restarts or stops.
        /// </summary>
        public bool RemindEnabled
        {
            get => remindAnimaion.RemindEnabled;
            set => remindAnimaion.RemindEnabled = value;
        }

        /// <summary>
        /// The Int32.MaxValue default marks the start of editing: the arrows are first positioned
        /// on the focused item, and its own index becomes the destination. It does nothing when
        /// there is no focused item view.
        /// </summary>
        private void UpdateMovingArrow(int destItemIndex = Int32.MaxValue)
        {
            ScrollableItem item = itemManager.FocusedItem;
            if (item != null && item.ItemView != null)
            {
                if (destItemIndex == Int32.MaxValue)
                {
                    // Editing start.
                    destItemIndex = item.ItemIndex;
                    arrowManager.UpdatePosition(item);
                }
                arrowManager.UpdateMovingArrows(item, destItemIndex, bridge.GetItemCount(item.GroupIndex), layout.IsLayoutRTL());
            }
        }

        /// <summary>
        /// The setter throws when no layout manager is set. The flag is stored before the
        /// single-item check, so it stays changed even when that check returns without setting up
        /// arrows.
        /// </summary>
        public bool EditModeEnabled
        {
            get => editModeEnabled;
            set
            {
                if (editModeEnabled == value)
                {
                    return;
                }

                if (layout == null)
                {
                    throw new InvalidOperationException("layout is null.");
                }
                editModeEnabled = value;

                if(arrowManager == null)
                {
                    arrowManager = new ArrowManager(Preset.CreateMovingArrowLeft(), Preset.CreateMovingArrowRight());
                }
                
                if (itemManager.FocusedItem == null || (bridge.GetItemCount(itemManager.FocusedItem.GroupIndex) <= 1))
                {
                    Tizen.Log.Fatal("TV.FLUX.Component", "If the focused group has only 1 item, then don't support moving.");
                    return;
                }

                if (editModeEnabled)
                {
                    // Enter edit mode.
                    remindAnimaion.Stop();
                    // Arrows are set up only while the list holds focus; otherwise
                    // OnChildFocusGained sets them up when an item later gets focus.
                    if (IsFocused)
                    {
                        // When the editing range has not been set
                        if (arrowManager.editGroupIndex == -1)
                        {
                            // Without an explicit SetEditableRange, the whole focused group
                            // becomes editable: indices 0 to count-1.
                            arrowManager.SetEditableRange(itemManager.FocusedItem.GroupIndex, 0, (bridge.GetItemCount(itemManager.FocusedItem.GroupIndex) - 1));
                        }
                        arrowManager.editFromItemIndex = itemManager.FocusedItem.ItemIndex;
                        arrowManager.editToItemIndex = itemManager.FocusedItem.ItemIndex;
                        UpdateMovingArrow(Int32.MaxValue);
                        layout.MoveFocus(null, itemManager.FocusedItem, recycler);
                    }
                }
                else
                {
                    // Exit edit mode.
                    MovingExit(arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editToItemIndex, true);
                }
            }
        }

        /// <summary>
        /// With submit, the bridge applies the new order. Otherwise the layout moves the item back:
        /// from 2, to 5 and no submit gives MoveItem(group, 5, 2). With no net move, focus motion
        /// is just reapplied. MoveExit always runs last to leave the moving state.
        /// </summary>
        private void MovingExit(int groupIndex, int fromIndex, int toIndex, bool submit)
        {
            StartReminderMotion();
            arrowManager.Reset(itemManager.FocusedItem);

            if (fromIndex != toIndex)
            {
                if (submit)
                {
                    // Apply the new order.
                    bridge.OnItemMoved(groupIndex, fromIndex, toIndex);
                    layout.MoveFocus(null, itemManager.FocusedItem, recycler);
                }
                else
                {
                    // Move the item back to its original position.
                    layout.MoveItem(groupIndex, toIndex, fromIndex, recycler);
                }
            }
            else
            {
                layout.MoveFocus(null, itemManager.FocusedItem, recycler);
            }

            layout.MoveExit(recycler);
        }

        public string SubtitleMotionType
        {
            get => info.SubtitleMotionType;
            set => info.SubtitleMotionType = value;
        }

        /// <summary>
        /// The disposed guard makes repeated calls harmless. Only explicit disposal releases the
        /// helpers and global subscriptions, and base.Dispose runs last because the helpers still
        /// reference this view.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            Tizen.Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}]~~~~~~~~~~~~~~");
            if (disposed)
            {
                return;
            }

            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                VisibilityChanged -= OnVisibilityChanged;
                RepeatKeyManager.Instance.RepeatKeyEvent -= OnRepeatKeyEvent;
                // Also unsubscribed here because it stays attached while an item holds focus.
                FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;

                arrowManager?.Dispose();
                arrowManager = null;

                scrollBarManager?.Dispose();
                scrollBarManager = null;

                remindAnimaion?.Dispose();
                remindAnimaion = null;

                groupTitleAnimation?.Dispose();
                groupTitleAnimation = null;

                layout?.Dispose();
                layout = null;

                recyclerPool?.Clear();
                recyclerPool = null;

                recycler?.Clear();
                recycler = null;

                info = null;

                itemManager.Dispose();
                itemManager = null;

                focusInfo = null;

                childHelper?.Destroy();
                childHelper = null;

                if (bridge != null)
                {
                    bridge.ItemEvent -= OnItemEvent;
                    bridge = null;
                }
                storedFocusItem = null;
                Preset = null;
            }
            base.Dispose(type);  //parent Dispose should be lastcalled
        }

        /// <summary>
        /// Starts the sibling search from the first child, so at least one child must exist.
        /// </summary>
        public View GetNextFocusableFluxView(View originView, Tizen.NUI.BaseComponents.View.FocusDirection direction)
        {
            return AutoFocusAlgorithm.Instance.FindFocusableSiblingsFluxView(Children[0], direction, originView);
        }
        //for use in flux ListView class
        internal void SetLayoutManager(ScrollableLayoutManager layoutManager)
        {
            if (layoutManager == null)
            {
                return;
            }
            layout = layoutManager;
            layout.SetRecyclerView(this);
        }
        internal ScrollableLayoutManager GetLayoutManager()
        {
            return layout;
        }
        /// <summary>
        /// Returns null without a bridge or with a negative group; otherwise ItemManager looks up
        /// the view with the group's current item count.
        /// </summary>
        internal Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            if (bridge == null || groupIndex < 0 || groupIndex > bridge.GetGroupCount())
            {
                return null;
            }
            return itemManager.GetLoadedItemView(groupIndex, itemIndex, bridge.GetItemCount(groupIndex));
        }
        internal Recycler GetRecycler()
        {
            return recycler;
        }
        internal ChildHelper GetChildHelper()
        {
            return childHelper;
        }
        internal ScrollableInfo GetScrollableInfo()
        {
            return info;
        }

        /// <summary>
        /// Called when an item view loses focus. Item state is always reset, but events and cleanup
        /// run only when focusInfo says focus is really leaving the list, not just moving between
        /// items.
        /// </summary>
        internal void OnChildFocusLost(ScrollableItem child)
        {
            Tizen.Log.Debug("PerformanceTracker", "OnChildFocusLost-Start");
            performanceFocusTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL);
            if (child == null)
            {
                performanceFocusTracker.Stop("     SetCurrentFocusView : OnChildFocusLost - Done");
                Tizen.Log.Debug("PerformanceTracker", "OnChildFocusLost-End");
                return;
            }

            // Paired with the subscription made on each focus gain, so only one handler stays
            // attached.
            FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;
            child.CurrentState = StateUtility.Normal;
            if (child.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
            {
                // Only real item views track a focused index; titles and folders leave it alone.
                info.SetFocusedIndex(-1, -1);
            }
            storedFocusItem = child;
            Tizen.Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] child:[{child.ItemView?.ID}]{child.ItemView?.Name} FocusPendingLost:{focusInfo.FocusPendingLost} StateSelectEnabled:{StateSelectEnabled}");

            // Deactivate remind-motion.
            remindAnimaion.Stop();

            // For simultaneous click while motion
            if (focusInfo.FocusPendingLost)
            {
                // Signal(emit) : List focus change
                ListEventArgs args = new ListEventArgs();
                args.EventType = ListEventType.FocusChange;
                args.param = new int[] { child.GroupIndex, child.ItemIndex, -1, -1 };
                args.data = new object[] { child.ItemView, null };
                if (listEventHandlers != null)
                {
                    listEventHandlers(this, args);
                }

                // Signal(emit) : List focus move out
                if (focusInfo.KeyDirection != -1)
                {
                    args = new ListEventArgs();
                    args.EventType = ListEventType.FocusMoveOut;
                    args.param = new int[] { child.GroupIndex, child.ItemIndex, focusInfo.KeyDirection, 0 };
                    if (listEventHandlers != null)
                    {
                        listEventHandlers(this, args);
                    }
                }

                focusInfo.Reset();

                if (info.LongPressMode)
                {
                    info.LongPressMode = false;
                    LongPressEnd();
                }

                // Process edit mode.
                if (editModeEnabled)
                {
                    editModeEnabled = false;
                    if (arrowManager.editToItemIndex != arrowManager.editFromItemIndex)
                    {
                        bridge.OnItemMoved(arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editToItemIndex);
                    }

                    arrowManager.Reset(child);
                }
                UpdateGroupTitle(itemManager.FocusedItem, null);
                itemManager.FocusedItem = null;
                // StateSelectEnabled marks the departing item as selected. Otherwise, with
                // push-back, the layout returns the item to its resting position.
                if (StateSelectEnabled)
                {
                    Component component = child.ItemView as Component;
                    if (component != null)
                    {
                        component.Selected = true;  // Configures item to the select-pressed color.
                    }
                    child.CurrentState = StateUtility.Selected;
                }
                else if (PushedBackEnabled)
                {
                    layout.MoveFocus(child, null, recycler);
                }
            }
            performanceFocusTracker.Stop("     SetCurrentFocusView : OnChildFocusLost - Done");
            Tizen.Log.Debug("PerformanceTracker", "OnChildFocusLost-End");
        }

        /// <summary>
        /// Called when an item view gains focus. It updates tracking and state, scrolls or plays
        /// the focus motion, refreshes titles and the scroll bar, emits ListEvent and restarts the
        /// reminder timer, in that order.
        /// </summary>
        internal void OnChildFocusGained(ScrollableItem child)
        {
            Tizen.Log.Debug("PerformanceTracker", "OnChildFocusGained-Start");
            performanceFocusTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL);
            if (child == null)
            {
                performanceFocusTracker.Stop("     SetCurrentFocusView : OnChildFocusGained - Done");
                Tizen.Log.Debug("PerformanceTracker", "OnChildFocusGained-End");
                return;
            }

            // Add handler to detect instant focus change
            FocusManager.Instance.FocusChanged += OnInstanceFocusChanged;
            focusInfo.Reset();

            // Selection is one-shot: any new focus inside the list clears the flag and un-selects
            // the item that was last left selected.
            StateSelectEnabled = false;
            Component component = storedFocusItem?.ItemView as Component;
            if (component != null && component.Selected == true)
            {
                component.Selected = false;
                storedFocusItem.CurrentState = StateUtility.Normal;
            }

            ScrollableItem oldFocusItem = itemManager.FocusedItem;
            itemManager.FocusedItem = child;
            if (child.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
            {
                info.SetFocusedIndex(child.GroupIndex, child.ItemIndex);
            }

            // Enters long-press mode when a held key is a direction this layout resolves, so
            // held-key scrolling starts with the long-press look.
            if (LongPressMotionEnabled && !info.LongPressMode && RepeatKeyManager.Instance.LongPressed && ScrollableUtil.ShouldResolve(layout, ScrollableUtil.GetFocusDirection(RepeatKeyManager.Instance.KeyPressedName)))
            {
                info.LongPressMode = true;
                LongPressStart();
            }

            // Update title.
            UpdateGroupTitle(oldFocusItem, itemManager.FocusedItem);
            performanceFocusTracker.Record("    SetCurrentFocusView : OnChildFocusGained - UpdateGroupTitle");

            Tizen.Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] child:[{child?.ItemView?.ID}]{child?.ItemView?.Name} CurrentState:{child?.CurrentState} PushedBackEnabled:{PushedBackEnabled}");
            // Skipped when the item is already in the Focused state, so a repeated gain does not
            // replay the focus motion or scroll.
            if (child.CurrentState != StateUtility.Focused)
            {
                child.CurrentState = StateUtility.Focused;
                if (editModeEnabled)
                {
                    // Edit mode switched on while no item of the list had the focus (a menu held
                    // it): the move starts from the item that gets the focus.
                    if (arrowManager != null && arrowManager.editFromItemIndex == -1 && child.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
                    {
                        if (arrowManager.editGroupIndex == -1)
                        {
                            arrowManager.SetEditableRange(child.GroupIndex, 0, bridge.GetItemCount(child.GroupIndex) - 1);
                        }
                        arrowManager.editFromItemIndex = child.ItemIndex;
                        arrowManager.editToItemIndex = child.ItemIndex;
                    }
                    UpdateMovingArrow(Int32.MaxValue);
                }
                performanceFocusTracker.Record("    SetCurrentFocusView : OnChildFocusGained - UpdateMovingArrow");

                // Push-back lists and group folders use the layout's focus motion, which also
                // positions the item. Other items only scroll into view, and a scroll stops the
                // group-title animation.
                if (PushedBackEnabled || child.ItemType == ScrollableItem.Type.TYPE_GROUP_FOLDER)
                {
                    // Bring child to front.
                    layout.MoveFocus(oldFocusItem, itemManager.FocusedItem, recycler);
                    performanceFocusTracker.Record("    SetCurrentFocusView : OnChildFocusGained - layout.MoveFocus");
                    UpdateScrollShadow();
                }
                else
                {
                    // Need to check scroll.
                    if (layout.RequestChildOnScreen(this, child, recycler))
                    {
                        groupTitleAnimation.Stop();
                    }
                    performanceFocusTracker.Record("    SetCurrentFocusView : OnChildFocusGained - layout.RequestChildOnScreen");
                }
            }

            // Update layer.
            itemManager.FocusedItem?.ItemView?.RaiseToTop();

            // Update scrollbar.
            UpdateScrollBar();
            performanceFocusTracker.Record("    SetCurrentFocusView : OnChildFocusGained - layout.UpdateScrollBar");

            // Signal to app.
            if (itemManager.FocusedItem != null)
            {
                // Signal(emit) : List focus change.
                ListEventArgs args = new ListEventArgs();
                args.EventType = ListEventType.FocusChange;
                args.param = new int[] { (oldFocusItem != null) ? oldFocusItem.GroupIndex : -1, (oldFocusItem != null) ? oldFocusItem.ItemIndex : -1, itemManager.FocusedItem.GroupIndex, itemManager.FocusedItem.ItemIndex };
                args.data = new object[] { oldFocusItem?.ItemView, itemManager.FocusedItem.ItemView };
                if (listEventHandlers != null)
                {
                    listEventHandlers(this, args);
                }

                // Signal(emit) : List focus move in
                if (oldFocusItem == null && info.FocusGroupIndex != -1 && info.FocusItemIndex != -1)
                {
                    args = new ListEventArgs();
                    args.EventType = ListEventType.FocusMoveIn;
                    args.param = new int[] { itemManager.FocusedItem.GroupIndex, itemManager.FocusedItem.ItemIndex, -1, -1 };
                    args.data = new object[] { itemManager.FocusedItem.ItemView, null };
                    if (listEventHandlers != null)
                    {
                        listEventHandlers(this, args);
                    }
                }
            }
            performanceFocusTracker.Record("    SetCurrentFocusView : OnChildFocusGained - layout.UserEvent(ListEvent)");

            // Activate remind-motion.
            StartReminderMotion();
            performanceFocusTracker.Stop("     SetCurrentFocusView : OnChildFocusGained - Done");
            Tizen.Log.Debug("PerformanceTracker", "OnChildFocusGained-End");
        }

        /// <summary>
        /// The bridge may supply a dedicated reminder view for the focused item; otherwise the item
        /// view itself gets the reminder animation.
        /// </summary>
        private void StartReminderMotion()
        {
            if (itemManager.FocusedItem == null)
            {
                return;
            }
            Component reminderView = bridge.GetReminderView(itemManager.FocusedItem.GroupIndex, itemManager.FocusedItem.ItemIndex, itemManager.FocusedItem.ItemView as Component);
            if (reminderView == null)
            {
                reminderView = itemManager.FocusedItem.ItemView as Component;
            }
            remindAnimaion.StartRemindTimer(reminderView);
        }

        /// <summary>
        /// Flags focus as leaving the list with no key direction, so the next focus loss is handled
        /// fully but emits no FocusMoveOut.
        /// </summary>
        internal void SelectFocusItem()
        {
            focusInfo.UpdateFocusInfo(true, -1);
        }

        /// <summary>
        /// Does nothing when no children are attached. Otherwise it refocuses the last item that
        /// lost focus, or item (0,0) when there is none.
        /// </summary>
        internal void RestoreFocus()
        {
            if (childHelper.GetChildCount() == 0)
            {
                return;
            }

            if (storedFocusItem != null)
            {
                SetFocusTo(storedFocusItem.GroupIndex, storedFocusItem.ItemIndex);
            }
            else
            {
                SetFocusTo(0, 0);
            }
        }

        /// <summary>
        /// Sets the range that arrow-key moves may use; the ArrowManager is created from Preset if
        /// needed.
        /// </summary>
        internal void SetEditableRange(int groupIndex, int itemIndex1, int itemIndex2)
        {
            if (arrowManager == null)
            {
                arrowManager = new ArrowManager(Preset.CreateMovingArrowLeft(), Preset.CreateMovingArrowRight());
            }
            arrowManager.SetEditableRange(groupIndex, itemIndex1, itemIndex2);
        }

        /// <summary>
        /// Submit commits the move. A cancel rolls it back only in auto edit mode; in manual mode a
        /// cancel just clears the flag and leaves arrows and layout as they are.
        /// </summary>
        internal void EditModeExit(bool submit)
        {
            if (!editModeEnabled)
            {
                return;
            }

            editModeEnabled = false;

            if (submit)
            {
                // Exit with selecting.
                MovingExit(arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editToItemIndex, true);
            }
            else if (AutoEditModeEnabled)
            {
                // Exit with backing.
                MovingExit(arrowManager.editGroupIndex, arrowManager.editFromItemIndex, arrowManager.editToItemIndex, false);
            }
        }

        /// <summary>
        /// Stored in the scroll bar manager, which shows or hides it in UpdateScrollShadow.
        /// </summary>
        internal void AttachShadow1(ScrollShadow scrollShadow)
        {
            scrollBarManager.ScrollShadow1 = scrollShadow;
        }

        /// <summary>
        /// Stored in the scroll bar manager, which shows or hides it in UpdateScrollShadow.
        /// </summary>
        internal void AttachShadow2(ScrollShadow scrollShadow)
        {
            scrollBarManager.ScrollShadow2 = scrollShadow;
        }

        /// <summary>
        /// Stored in the scroll bar manager, which drives it in UpdateScrollBar.
        /// </summary>
        internal void AttachScrollBar(ScrollBar scrollBar)
        {
            scrollBarManager.ScrollBar = scrollBar;
        }

        /// <summary>
        /// Hides the bar when it is disabled or the content does not scroll. Otherwise the bar's
        /// position comes from the focused item's offset within the total scroll range.
        /// </summary>
        internal void UpdateScrollBar()
        {
            if (layout == null)
            {
                return;
            }

            if (!ScrollBarEnabled || !layout.ComputeScrollable())
            {
                scrollBarManager.Hide();
                return;
            }

            float range = layout.ComputeScrollRange();
            float offset = layout.ComputeScrollOffset(itemManager.FocusedItem);
            scrollBarManager.UpdateScrollBar(range, offset, layout.CanScrollHorizontally());
        }

        /// <summary>
        /// Passes the orientation and whether the first or last page is showing, so the manager can
        /// show a shadow only on edges that have more content.
        /// </summary>
        internal void UpdateScrollShadow()
        {
            if (layout != null)
            {
                scrollBarManager.UpdateScrollShadow(layout.CanScrollHorizontally(), layout.IsFirstPage(), layout.IsLastPage());
            }
        }

        /// <summary>
        /// Reassigning Disabled to its own value reapplies the state to a reused view; the bridge
        /// is then told the view is attached.
        /// </summary>
        internal void DispatchChildAttached(Component itemView)
        {
            if (bridge != null && itemView != null)
            {
                // Dali new metadali does not work to update enabled whenever view is created over again suceesfully.
                // So neend to re-configure to change state.
                itemView.Disabled = itemView.Disabled;
                bridge.OnViewAttachedToWindow(itemView);
            }
        }

        /// <summary>
        /// Mirrors DispatchChildAttached for views leaving the window.
        /// </summary>
        internal void DispatchChildDetached(Component itemView)
        {
            if (bridge != null && itemView != null)
            {
                bridge.OnViewDetachedFromWindow(itemView);
            }
        }

        /// <summary>
        /// The order matters: the focus handler and focus tracking are dropped before the view is
        /// unparented, so a focus loss during teardown finds no stale item.
        /// </summary>
        internal void DispatchChildDestroyed(ScrollableItem item)
        {
            Tizen.Log.Info("TV.FLUX.Component", $"[{ID}] destroy {item?.ItemView?.ID}, type: {item?.ItemType}.");
            if (bridge != null && item?.ItemView != null)
            {
                if (item.ItemView.HasFocus())
                {
                    FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;
                }

                // #1 Dali/UI/View hides itemView after this.
                // Can't change this sequence because it is used to destroy item-view in RecyclerViewAdapter.OnDestroyItemView.
                // So some exception cases may happen due to focus-lost, opacity 0 and so on.
                if (item == itemManager?.FocusedItem)
                {
                    itemManager.FocusedItem = null;
                }
                item.ItemView.Unparent();

                // #2 Can't Dispose itemview, due to #1. So delete only.
                if (item.ItemType == ScrollableItem.Type.TYPE_ITEM_VIEW)
                {
                    // Send event.
                    // View will be destroyed.
                    bridge.OnDestroyItemView(item.ItemView as Component);
                }
                else
                {
                    item.ItemView.Dispose();
                }

                item.Destroy();  // destroy all animations (disconnect with the D-LAYER)
            }
        }

        /// <summary>
        /// Handlers run before the press feedback plays.
        /// </summary>
        internal void DispatchItemClicked(ScrollableItem item)
        {
            ItemClickEventArgs args = new ItemClickEventArgs
            {
                GroupIndex = item.GroupIndex,
                ItemIndex = item.ItemIndex,
                ItemView = item.ItemView as Component,
            };

            if (clickEventHandlers != null)
            {
                clickEventHandlers(this, args);
            }

            if (PressFeedbackEnabled && (item.ItemView as Component) != null)
            {
                (item.ItemView as Component).PlayPressFeedbackAnimation();
            }
        }

        /// <summary>
        /// Lets helpers raise ListEvent through this list.
        /// </summary>
        internal void NotifyListEvent(ListEventArgs args)
        {
            if (listEventHandlers != null)
            {
                listEventHandlers(this, args);
            }
        }

        internal void StopRemindAni()
        {
            remindAnimaion.Stop();
        }

        /// <summary>
        /// Hides the base property: the list counts as focused when either it or its tracked
        /// focused item view holds focus.
        /// </summary>
        internal bool IsFocused
        {
            get
            {
                return (base.IsFocused || (itemManager.FocusedItem != null && itemManager.FocusedItem.ItemView != null && itemManager.FocusedItem.ItemView.HasFocus()));
            }
        }

        internal bool ScrollShadowEnabled
        {
            get => scrollBarManager.ScrollShadowEnabled;
            set => scrollBarManager.ScrollShadowEnabled = value;
        }

        /// <summary>
        /// Reads false and ignores writes once the recycler is gone after disposal.
        /// </summary>
        internal bool TextEnlargeEnabled
        {
            get => (recycler != null) ? recycler.TextEnlargeEnabled : false;
            set
            {
                if (recycler != null)
                {
                    recycler.TextEnlargeEnabled = value;
                }
            }
        }

        /// <summary>
        /// Long-press start is not handled here, because MoveFocus and OnChildFocusGained enter
        /// long-press mode. On release, normal look is restored, and a focused push-back list
        /// replays the focus motion.
        /// </summary>
        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs e)
        {
            if (e.EventType == RepeatKeyManager.EventType.LongPressStart)
            {
            }
            else if (e.EventType == RepeatKeyManager.EventType.LongPressEnd)
            {
                if (info.LongPressMode)
                {
                    info.LongPressMode = false;
                    LongPressEnd();

                    // For book-rack move-back
                    if (IsActivated() && PushedBackEnabled)
                    {
                        layout.MoveFocus(null, itemManager.FocusedItem, recycler);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the focused view is a direct child of this list.
        /// </summary>
        private bool IsActivated()
        {
            View focused = FocusManager.Instance.GetCurrentFocusView();
            return (focused?.GetParent() == this);
        }

        /// <summary>
        /// Relays bridge data events. param holds (group, item, count and more) per type. Reset
        /// reloads group 0 from item 0 at the layout's invalid offset, and ResetTo uses the given
        /// group, item and offset; both use the item count of group 0, or -1 without a bridge.
        /// </summary>
        private void OnItemEvent(object sender, Bridge.ItemEventArgs e)
        {
            switch (e.EventType)
            {
                case Bridge.ItemEventTypes.Insert:
                    itemManager.OnItemRangeInserted(this, layout, e.param[0], e.param[1], e.param[2], Convert.ToBoolean(e.param[3]));
                    break;

                case Bridge.ItemEventTypes.Remove:
                    itemManager.OnItemRangeRemoved(this, layout, info, e.param[0], e.param[1], e.param[2]);
                    UpdateScrollShadow();
                    break;

                case Bridge.ItemEventTypes.Move:
                    OnItemMoved(e.param[0], e.param[1], e.param[2]);
                    break;

                case Bridge.ItemEventTypes.Change:
                    itemManager.OnItemRangeChanged(e.param[0], e.param[1], e.param[2]);
                    UpdateLayout();
                    break;

                case Bridge.ItemEventTypes.Reset:
                    int itemCount = bridge?.GetItemCount(0) ?? -1;
                    itemManager.OnItemReset(layout, 0, 0, itemCount, LinearLayoutManagerinternal.INVALID_OFFSET, Convert.ToBoolean(e.param[0]));
                    break;

                case Bridge.ItemEventTypes.ResetTo:
                    int itemCount2 = bridge?.GetItemCount(0) ?? -1;
                    itemManager.OnItemReset(layout, e.param[0], e.param[1], itemCount2, e.param[2], false);
                    break;
            }
        }

        /// <summary>
        /// In edit mode the move is animated and the arrows and scroll bar follow; a zero-length
        /// move is ignored. Outside edit mode the indices are swapped into a non-submitting
        /// MovingExit, so itemFrom 1, itemTo 4 becomes MoveItem(group, 1, 4) followed by MoveExit.
        /// </summary>
        private void OnItemMoved(int groupStart, int itemFrom, int itemTo)
        {
            Tizen.Log.Fatal("TV.FLUX.Component", $"groupStart:{groupStart} itemFrom:{itemFrom} itemTo:{itemTo}");
            if (editModeEnabled)
            {
                // For moving state in editing mode.
                if (Math.Abs(itemTo - itemFrom) == 0)
                {
                    return;
                }
                UpdateMovingArrow(itemTo);
                UpdateScrollBar();
                layout.MoveItem(groupStart, itemFrom, itemTo, recycler);
            }
            else
            {
                // For simultaneous motion of move and remove.
                MovingExit(groupStart, itemTo, itemFrom, false);
            }
        }

        // Updates for detecting instant focus change.
        private void OnInstanceFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            if (e.CurrentView == null || e.NextView == null)
            {
                return;
            }

            if (e.CurrentView.GetParent() == null || e.NextView.GetParent() == null)
            {
                return;
            }

            if (e.CurrentView.GetParent() == this && e.NextView.GetParent() != this)
            {
                if (!focusInfo.FocusPendingLost)
                {
                    focusInfo.UpdateFocusInfo(true, -1);
                }
            }
        }

        /// <summary>
        /// When the list is hidden, a Selected focused item is returned to normal state and
        /// un-selected.
        /// </summary>
        private void OnVisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            Tizen.Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] Visibility: {e.Visibility}");
            if (e.Visibility == false)
            {
                // Deselect focused item, when the viewable-list becomes invisible. e.g. when losts page focus.
                if (itemManager != null && itemManager.FocusedItem != null && (itemManager.FocusedItem.ItemView as Component)?.Selected == true)
                {
                    itemManager.FocusedItem.CurrentState = StateUtility.Normal;
                    (itemManager.FocusedItem.ItemView as Component).Selected = false;
                }
            }
        }

        /// <summary>
        /// Acts only for the "Hide" and "Push" motion types, and not for Push on vertically
        /// scrolling push-back lists. Only the first item of a group animates its group title: out
        /// for the old item, in for the new one. Empty titles are skipped, and Play runs even when
        /// nothing was configured.
        /// </summary>
        private void UpdateGroupTitle(ScrollableItem preFocusItem, ScrollableItem newFocusItem)
        {
            if (SubtitleMotionType != "Hide" && SubtitleMotionType != "Push")
            {
                return;
            }

            if ((layout?.CanScrollVertically() == true) && PushedBackEnabled && SubtitleMotionType == "Push")
            {
                // In case of PUSH, the title appears above the previews item.
                return;
            }

            bool configured = false;
            if (preFocusItem != null && preFocusItem.ItemIndex == 0)
            {
                ScrollableItem titleItem = itemManager.GetItem(preFocusItem.GroupIndex, ScrollableItem.NO_POSITION, ScrollableItem.Type.TYPE_GROUP_TITLE);
                if ((titleItem?.ItemView as TextBox) != null && !string.IsNullOrEmpty((titleItem.ItemView as TextBox).Text))
                {
                    // Configure Prev-Focused title as motion out
                    if (SubtitleMotionType == "Push")
                    {
                        titleItem.Padding.Top = 0;  // Exceptionally ignore padding.
                    }
                    groupTitleAnimation.ConfigureAnimation(titleItem.ItemView, SubtitleMotionType, false, titleItem.Rect.Y + titleItem.Padding.Top, true);
                    configured = true;
                }
            }

            // No motion-in during long-press mode; LongPressEnd replays it afterwards.
            if (newFocusItem != null && newFocusItem.ItemView != null && newFocusItem.ItemIndex == 0 && info?.LongPressMode == false)
            {
                // Configure New-Focused title as motion in
                ScrollableItem titleItem = itemManager.GetItem(newFocusItem.GroupIndex, ScrollableItem.NO_POSITION, ScrollableItem.Type.TYPE_GROUP_TITLE);
                if ((titleItem?.ItemView as TextBox) != null && !string.IsNullOrEmpty((titleItem.ItemView as TextBox).Text))
                {
                    if (SubtitleMotionType == "Push")
                    {
                        // Need to compensate padding for the push-back.
                        float itemHeight = newFocusItem.ItemView.SizeHeight;
                        // Offsets the title by half the growth of the pushed-back item. Example:
                        // height 200 with scale factor 1.2 gives -(200*0.2)/2 = -20.
                        titleItem.Padding.Top = (int)(-(itemHeight * (layout.PushBackScaleFactor - 1)) / 2);
                    }
                    // The last argument is true only when no motion-out was configured above, so
                    // the in and out motions share one animation setup.
                    groupTitleAnimation.ConfigureAnimation(titleItem.ItemView, SubtitleMotionType, true, titleItem.Rect.Y + titleItem.Padding.Top, !configured);
                    configured = true;
                }
            }

            groupTitleAnimation.Play(configured);
        }

        /// <summary>
        /// The offset places the item on the start side (0) or the end side (the list's width or
        /// height along the scroll axis).
        /// </summary>
        private void ShowItemOnSide(int groupIndex, int itemIndex, bool startSide)
        {
            if (layout == null)
            {
                return;
            }

            // Don't change index while scrolling, if it is not product to user, because it may break focus-index ordering.
            // In that case, the index should be delivered to viewable-list just after the scroll.
            bool useFocus = IsFocused;
            int offset = 0;
            if (layout.CanScrollHorizontally())
            {
                if (!startSide)
                {
                    offset = (int)SizeWidth;
                }
            }
            else
            {
                if (!startSide)
                {
                    offset = (int)SizeHeight;
                }
            }

            if (useFocus)
            {
                info.SetPendingFocusIndex(groupIndex, itemIndex);
            }

            // Cancel stopping scroll-motion by focus move, if it is already in motion.
            layout.ScrollToPositionWithOffset(groupIndex, itemIndex, offset);
            // The scroll jumps to the target and all running motions stop, so focus can be set on
            // the final positions.
            layout.StopMotion("All");

            // Move focus, if needed.
            if (useFocus)
            {
                // Focus moves to the complete item on the same side the page was aligned to.
                ScrollableItem item = startSide ? layout.FindFirstCompleteVisibleItem() : layout.FindLastCompleteVisibleItem();
                if (item != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(item.ItemView);
                }
            }
        }

        /// <summary>
        /// A loaded item is scrolled into view and focused only when focusSet is true. An unloaded
        /// item may sit in a collapsed group folder: the folder is focused if requested, without
        /// scrolling. Otherwise the layout jumps to the position and the newly loaded view is
        /// focused when requested.
        /// </summary>
        private void ScrollTo(int groupIndex, int itemIndex, bool focused, bool focusSet)
        {
            if (layout == null)
            {
                return;
            }
            Tizen.Log.Fatal("TV.FLUX.Component", $"[{ID}][{Name}] groupIndex: {groupIndex} itemIndex: {itemIndex}");

            View itemView = null;
            ScrollableItem item = itemManager.GetItem(groupIndex, itemIndex, ScrollableItem.Type.TYPE_ITEM_VIEW);
            if (focusSet)
            {
                // The pending focus index is recorded before scrolling so the layout can honour it
                // while it lays out the target.
                info.SetPendingFocusIndex(groupIndex, itemIndex);
            }

            if (item == null)
            {
                // Try to scroll to folder.
                ScrollableItem folder = itemManager.GetItem(groupIndex, -1, ScrollableItem.Type.TYPE_GROUP_FOLDER);
                if (folder != null)
                {
                    itemView = focused ? folder.ItemView : null;
                }
                else
                {
                    layout.ScrollToPosition(groupIndex, itemIndex);
                    itemView = focused ? GetLoadedItemView(groupIndex, itemIndex) : null;
                }
            }
            else
            {
                // Scroll to item.
                layout.RequestChildOnScreen(this, item, recycler);
                itemView = focusSet ? item.ItemView : null;
            }

            if (itemView != null)
            {
                FocusManager.Instance.SetCurrentFocusView(itemView);
            }
        }
    }
}
