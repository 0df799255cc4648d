using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The ListBase is a base class that can present items in a vertical or horizontal direction according to the configured preset.
    /// This class is derived from <see cref="Component"/> and <see cref="IFocusManageable"/>.
    /// The user can place a focus to the item during a focus navigation and change the focus of the item by the arrow key input.
    /// </summary>
    /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
    public class ListBase : Component, IFocusManageable
    {
        /// <summary>
        /// Internal use only. If there is no preset, the default preset corresponds to List. If there is no preset in List,  
        /// the default preset corresponds to Widget List Base Vertical.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        protected ListPresetBase listPreset;
        private ScrollableBase list;
        private EventHandler<ItemClickEventArgs> clickEventHandlers;
        private EventHandler<ListEventArgs> listEventHandlers;

        /// <summary>
        /// Constructor for creating a Widget List Base.
        /// </summary>
        /// <param name="preset">The value of preset name</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public ListBase(string preset) : base(preset, null)
        {
            // Runs after the base constructor has built the preset's elements, so the "List"
            // element can already be looked up here. If the preset has no "List" element of type
            // ScrollableBase, list stays null and every forwarding member below falls back to its
            // default.
            Initialize();
        }


        /// <summary>
        /// Sets the bridge of the list.
        /// </summary>
        /// <param name="bridge">The bridge object</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void SetBridge(Bridge bridge)
        {
            list?.SetBridge(bridge);
        }

        /// <summary>
        /// Gets the bridge of the list.
        /// </summary>
        /// <returns>The bridge object</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public Bridge GetBridge()
        {
            return list?.GetBridge();
        }

        /// <summary>
        /// Sets the focused item to the item that is located at the given position and then scrolls to the item.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            list?.SetFocusTo(groupIndex, itemIndex);
        }

        /// <summary>
        /// Scrolls to the item that is located at the given position.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void ScrollTo(int groupIndex, int itemIndex)
        {
            list?.ScrollTo(groupIndex, itemIndex);
        }
        
        /// <summary>
        /// Gets the group index and item index of the item that has the input focus.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            // The out values are preset to -1 so callers get "no item" when list is null or the
            // inner call leaves them unchanged; GetChildIndex below follows the same rule.
            groupIndex = -1;
            itemIndex = -1;

            list?.GetFocusItemIndex(ref groupIndex, ref itemIndex);
        }


        /// <summary>
        ///  Gets the offset of the item that is located at the given position.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <returns>The offset of the item that is located at the given position.</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public int GetItemOffset(int groupIndex, int itemIndex)
        {
            // Returns 0 when there is no list, which callers cannot tell apart from an item that
            // really sits at offset 0.
            return list != null ? list.GetItemOffset(groupIndex, itemIndex) : 0;
        }

        /// <summary>
        /// Gets the index of the item that has the given view.
        /// </summary>
        /// <param name="child">The view of the item to find</param>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void GetChildIndex(Component child, out int groupIndex, out int itemIndex)
        {
            groupIndex = -1;
            itemIndex = -1;

            list?.GetChildIndex(child, ref groupIndex, ref itemIndex);
        }

        /// <summary>
        /// Gets the item view at the given position.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <returns>The scrollable item view if one exists at the given position. Otherwise null</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            return list?.GetLoadedItemView(groupIndex, itemIndex);
        }

        /// <summary>
        /// Gets the screen x and y coordinates of the specified item based on the DisplayMetrics of TV Flux.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <returns>The screen position object of the specified item</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public UnitPosition GetItemScreenPosition(int groupIndex, int itemIndex)
        {
            if (list != null)
            {
                // The inner list reports pixels; each axis is truncated to int before being
                // converted to units, so fractional pixels are lost. The 2D variant below returns
                // the raw pixel vector instead.
                var val = list.GetItemScreenPosition(groupIndex, itemIndex);
                var piPos = new UnitPosition(0, 0)
                {
                    X = DisplayMetrics.Instance.PixelToUnit((int)val.X),
                    Y = DisplayMetrics.Instance.PixelToUnit((int)val.Y)
                };

                return piPos;
            }
            else
                return null;
        }

        /// <summary>
        /// Gets the screen x and y coordinates of the specified item.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <returns>The screen x and y coordinates of the specified item</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public Vector2 GetItemScreenPosition2D(int groupIndex, int itemIndex)
        {
            return list?.GetItemScreenPosition(groupIndex, itemIndex);
        }

        /// <summary>
        /// Checks whether the given item is the first in all the items.
        /// </summary>
        ///   <param name="groupIndex">The index of the group within the bridge</param>
        ///   <param name="itemIndex">The index of the item within the group</param>
        ///   <returns>true if the given item is the first one</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool IsFirst(int groupIndex, int itemIndex)
        {
            Bridge bridge = list != null ? list.GetBridge() : null;
            // Needs at least one group; with an empty bridge or no list this reports false for
            // every index, including (0, 0). The group's own item count is not checked, so (0, 0)
            // counts as first even if group 0 is empty.
            if (bridge != null && bridge.GetGroupCount() > 0)
                return (groupIndex == 0 && itemIndex == 0);
            else
                return false;
        }

        /// <summary>
        /// Checks whether the given item is the last one in all the items.
        /// </summary>
        ///   <param name="groupIndex">The index of the group within the bridge</param>
        ///   <param name="itemIndex">The index of the item within the group</param>
        ///   <returns>true if the given item is the last one</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool IsLast(int groupIndex, int itemIndex)
        {
            Bridge bridge = list != null ? list.GetBridge() : null;
            // Last means the final group and the final item of that group. For example, with 3
            // groups and 5 items in group 2, only (2, 4) matches. If the last group is empty its
            // count minus one is -1, so only an item index of -1 would match.
            if (bridge != null && bridge.GetGroupCount() > 0)
                return (groupIndex == bridge.GetGroupCount() - 1 &&
                        itemIndex == bridge.GetItemCount(groupIndex) - 1);
            else
                return false;
        }

        /// <summary>
        /// Scrolls to the previous page according to the method configured in the preset.
        /// </summary>
        /// <returns>Whether the scroll has been successful or not</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool MovePreviousPage()
        {
            return list != null ? list.PageMove(false) : false;
        }

        /// <summary>
        /// Scrolls to the next page according to the method configured in the preset.
        /// </summary>
        /// <returns>Whether the scroll has been successful or not</returns>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool MoveNextPage()
        {
            return list != null ? list.PageMove(true) : false;
        }

        /// <summary>
        /// Updates the position and size of the children continuously in order to update the layout.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public override void UpdateLayout()
        {
            // Layout is skipped until the component has a positive width and height, so none of
            // the child sizing below runs on a zero-sized control.
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
                return;

            // This logs every layout pass at Fatal level with the name and size.
            Tizen.Log.Fatal("TV.FLUX.Component", "--------------, name = " + Name + ", w = " + Size2D.Width + ", h = " + Size2D.Height);

            Layout rootLayout = GetElement("RootLayout") as Layout;
            if (rootLayout != null)
            {
                //Layout size is updated according to changes in preset orientation or overall UI rearrangement, etc.
                rootLayout.Size2D = Size2D;
                rootLayout.UpdateLayout();
            }

            ComponentBase mainRoot = GetElement("MainRoot");
            if (mainRoot != null)
            {
                ComponentBase clipRoot = GetElement("ClipRoot");
                if (clipRoot != null)
                {
                    // ClipRoot sits inside MainRoot, so it is shifted by MainRoot's negative
                    // offset to line up with this control's own origin and cover its full size.
                    // For example, if MainRoot is at (40, 20), ClipRoot goes to (-40, -20) and is
                    // as large as the control.
                    clipRoot.PositionX = -mainRoot.PositionX;
                    clipRoot.PositionY = -mainRoot.PositionY;
                    clipRoot.SizeWidth = SizeWidth;
                    clipRoot.SizeHeight = SizeHeight;
                }

                if (list != null)
                {
                    // The list takes MainRoot's position and size, which already reflect the root
                    // layout pass above; that is why this step comes after
                    // rootLayout.UpdateLayout.
                    list.PositionX = mainRoot.PositionX;
                    list.PositionY = mainRoot.PositionY;
                    list.Size2D = mainRoot.Size2D;
                    list.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets the group index, item index, and view of the first visible item in the display.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <param name="itemView">The item view that will be presented on the display</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void GetFirstVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            ScrollableLayoutManager lm = list?.GetLayoutManager();
            ScrollableItem item = lm?.FindFirstVisibleItem();

            // Each index falls back to -1 and the view to null when there is no list, no layout
            // manager or no visible item; the three Get...VisibleItem methods below do the same.
            groupIndex = item?.GroupIndex ?? -1;
            itemIndex = item?.ItemIndex ?? -1;
            itemView = item?.ItemView as Component;
        }

        /// <summary>
        /// Gets the group index, item index, and view of the first complete visible item in the display.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <param name="itemView">The item view that will be presented on the display</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void GetFirstCompleteVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            ScrollableLayoutManager lm = list?.GetLayoutManager();
            ScrollableItem item = lm?.FindFirstCompleteVisibleItem();

            groupIndex = item?.GroupIndex ?? -1;
            itemIndex = item?.ItemIndex ?? -1;
            itemView = item?.ItemView as Component;
        }

        /// <summary>
        /// Gets the group index and item index and view of the last visible item in the display.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <param name="itemView">The item view that will be presented on the display</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void GetLastVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            ScrollableLayoutManager lm = list?.GetLayoutManager();
            ScrollableItem item = lm?.FindLastVisibleItem();

            groupIndex = item?.GroupIndex ?? -1;
            itemIndex = item?.ItemIndex ?? -1;
            itemView = item?.ItemView as Component;
        }

        /// <summary>
        /// Gets the group index and item index and view of the last complete visible item in the display.
        /// </summary>
        /// <param name="groupIndex">The index of the group within the bridge</param>
        /// <param name="itemIndex">The index of the item within the group</param>
        /// <param name="itemView">The item view that will be presented on the display</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public void GetLastCompleteVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            ScrollableLayoutManager lm = list?.GetLayoutManager();
            ScrollableItem item = lm?.FindLastCompleteVisibleItem();

            groupIndex = item?.GroupIndex ?? -1;
            itemIndex = item?.ItemIndex ?? -1;
            itemView = item?.ItemView as Component;
        }

        /// <summary>
        /// Gets the focusable Tizen.Flux.View that is located adjacent to the supplied view along the requested direction.
        /// </summary>
        /// <param name="originView">The view from which to start the search</param>
        /// <param name="direction">The direction to search for a View</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public Tizen.NUI.BaseComponents.View GetNextFocusableFluxView(Tizen.NUI.BaseComponents.View originView,
            Tizen.NUI.BaseComponents.View.FocusDirection direction)
        {
            // The search starts from the first child, so this assumes at least one child exists;
            // with no children Children[0] throws.
            Tizen.NUI.BaseComponents.View view = AutoFocusAlgorithm.Instance.FindFocusableSiblingsFluxView(Children[0],
                direction, originView);
            return view;
        }

        /// <summary>
        /// When focus gained event, ListBase must find the view had kept it own focus recently.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public override void OnFocusGained()
        {
            base.OnFocusGained();

            // The base handler runs first, then the list moves focus back to the item it last had
            // focused.
            list?.RestoreFocus();
        }

        /// <summary>
        /// Disposes the object allocated from this class.
        /// </summary>
        /// <param name="type">Dispose type(Called by Dispose() or by Finalizer)</param>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a second dispose, so this cleanup runs at most once.
            if (disposed == true)
                return;

            if (type == DisposeTypes.Explicit)
            {
                // Only an explicit Dispose touches managed objects; the finalizer path goes
                // straight to the base class.
                listPreset = null;
                if ( list != null )
                {
                    // Handlers and the preset are detached before the list is destroyed so that it
                    // no longer refers back to this component.
                    list.Preset = null;
                    list.ItemClickEvent -= OnListItemClickEvent;
                    list.ListEvent -= OnListEvent;
                }

                // DestroyUtility.DestroyView takes list by ref, and list is not used after this
                // point in Dispose.
                DestroyUtility.DestroyView( ref list);
                DestroyTree();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Event object to pass argument when calling the registered event callback function.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public class ItemClickEventArgs
        {
            /// <summary>
            /// The index of the group
            /// </summary>
            /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
            public int GroupIndex;

            /// <summary>
            /// The index of the item
            /// </summary>
            /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
            public int ItemIndex;

            /// <summary>
            /// The view presented as the item in the display
            /// </summary>
            /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
            public Component ItemView;
        }

        /// <summary>
        /// Event to be called when an item of the list is clicked.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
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
        /// The type of the list event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public enum ListEventType : int
        {
            /// <summary>
            /// Event when the focus Changes in the list. parm[0]: how change, parm[1]: actual focus changed
            /// </summary>
            FocusChange = 0,

            /// <summary>
            /// Event when the focus Moves out of the list. param[0] : last group_index, param[1] : last item_index, param[2] : to group_index, param[3] : to item_index
            /// </summary>
            FocusMoveOut = 1,

            /// <summary>
            /// Event when the focus Moves in to the list. param[0] : last group_index, param[1] : last item_index, param[2] : to group_index, param[3] : to item_index
            /// </summary>
            FocusMoveIn = 2,

            /// <summary>
            /// Event when an item is moved in the list.
            /// </summary>
            ItemMoved = 3,

            /// <summary>
            /// Event when an item is deleted from the list.
            /// </summary>
            ItemDeleted = 4,

            /// <summary>
            /// Event when an item is inserted into the list.
            /// </summary>
            ItemInserted = 5,

            /// <summary>
            /// The focused item changed (FocusChange, as the tabs name it).
            /// </summary>
            CurrentItemChanged = FocusChange,

            // The home screen's names (024): an item got the focus, or the focus left the list.
            FOCUSED_ITEM_CHANGED_BY_KEY = FocusChange,
            ItemGotFocus = FocusChange,
            ItemFocused = FocusChange,
            Focused = FocusChange,
            Focus = FocusChange,
            EVENT_FOCUSED = FocusChange,
            ItemLostFocus = FocusMoveOut,
            ItemFocusLost = FocusMoveOut,
            Unfocused = FocusMoveOut,
            EVENT_UNFOCUSED = FocusMoveOut,

            // Events that no list here raises (touch, scroll notices, content changes).
            FOCUSED_ITEM_CHANGED_BY_TOUCH = 6,
            ListChanged = 7,
            ItemScrolled = 8,
            GroupScrolled = 9,
            ReadyToContinuousScroll = 10,
        }

        /// <summary>
        /// Event object to pass argument when calling the registered event callback function.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public class ListEventArgs : EventArgs
        {
            /// <summary>
            /// The event type
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public ListEventType EventType { get; set; }

            /// <summary>
            /// The parameter of the event
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public int[] param = new int[4];

            /// <summary>
            /// The data objects associated with the event
            /// </summary>
            /// <since_tizen> 9 </since_tizen>
            public object[] data = new object[2];
        }

        /// <summary>
        /// Event to be called when a list event occurs.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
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
        /// The padding value of the list view.
        /// Internal use of background area and clipping area update according to padding value
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public Extents Padding
        {
            get
            {
                var ext = new Extents();

                // Reading or writing Padding looks up "RootLayout" in elementName with an indexer,
                // so a preset without that element throws here instead of returning an empty
                // Extents. UpdateLayout uses GetElement for the same element.
                var root = elements[elementName["RootLayout"]] as Layout;
                if (root != null)
                {
                    // The layout padding is cast to ushort, so a negative or too-large value wraps
                    // instead of being clamped.
                    ext.Start = (ushort)root.LayoutParam.Padding.Left;
                    ext.End = (ushort)root.LayoutParam.Padding.Right;
                    ext.Top = (ushort)root.LayoutParam.Padding.Top;
                    ext.Bottom = (ushort)root.LayoutParam.Padding.Bottom;
                }
                return ext;

            }
            set
            {
                var root = elements[elementName["RootLayout"]] as Layout;

                if (root != null)
                {
                    root.LayoutParam.Padding.Left = value.Start;
                    root.LayoutParam.Padding.Right = value.End;
                    root.LayoutParam.Padding.Top = value.Top;
                    root.LayoutParam.Padding.Bottom = value.Bottom;

                    if (list != null)
                    {
                        // The list margin is set to the same values as the root padding so that
                        // the list sits inside the padded area.
                        list.Margin = new Extents(value.Start, value.End, value.Top, value.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether the list is scrolled automatically  according to the position of the specified item.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool AutoFocusEnabled
        {
            get
            {
                return list != null ? list.AutoFocusEnabled : false;
            }
            set
            {
                // Here the list is tested for null by its implicit bool conversion, unlike the
                // other setters, which compare with null; both skip the write when there is no
                // list.
                if (list)
                {
                    list.AutoFocusEnabled = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the long press motion is supported or not.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool LongPressMotionEnabled
        {
            get
            {
                return list != null ? list.LongPressMotionEnabled : false;
            }
            set
            {
                if (list)
                {
                    list.LongPressMotionEnabled = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the scroll bar is visible or not.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool ScrollBarEnable
        {
            get
            {
                return list != null ? list.ScrollBarEnabled : false;
            }
            set
            {
                if (list)
                {
                    list.ScrollBarEnabled = value;
                }
            }
        }

        /// <summary>
        /// Read and written through the layout manager rather than the list itself; it reads false
        /// and ignores writes when either the list or the layout manager is missing.
        /// </summary>
        internal bool FixedFocusScrollEnabled
        {
            get
            {
                if (list != null)
                {
                    ScrollableLayoutManager lm = list.GetLayoutManager();
                    if (lm != null)
                        return lm.FixedFocusScrollEnabled;
                }
                return false;
            }
            set
            {
                if (list != null)
                {
                    ScrollableLayoutManager lm = list.GetLayoutManager();
                    if (lm != null)
                        lm.FixedFocusScrollEnabled = value;
                }
            }
        }

        /// <summary>
        /// Whether the bounce effect for the phenomenon in which the focus is moved during the scrolling is supported or not.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool BounceBackWithFocusMovementEnabled
        {
            get
            {
                return list != null ? list.BounceBackWithFocusMovementEnabled : false;
            }
            set
            {
                if (list)
                {
                    list.BounceBackWithFocusMovementEnabled = value;
                }
            }
        }

        /// <summary>
        /// The distance between the list and the scroll bar.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public int ScrollbarGap
        {
            get
            {
                // The scroll-bar gap is stored as the root layout's ItemGap, so it is the spacing
                // between the root layout's children.
                var layout = elements[elementName["RootLayout"]] as Layout;
                if (layout != null)
                    return layout.LayoutParam.ItemGap;
                return 0;
            }
            set
            {
                var layout = elements[elementName["RootLayout"]] as Layout;
                if (layout != null)
                    layout.LayoutParam.ItemGap = value;
            }
        }

        /// <summary>
        /// The distance between the columns.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public int ColumnGap
        {
            get
            {
                return list != null ? list.ColumnGap : 0;
            }
            set
            {
                if (list != null)
                {
                    list.ColumnGap = value;
                }
            }
        }

        /// <summary>
        /// The distance between the rows.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public int RowGap
        {
            get
            {
                return list != null ? list.RowGap : 0;
            }
            set
            {
                if (list != null)
                {
                    list.RowGap = value;
                }
            }
        }

        /// <summary>
        /// The distance between the groups.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public int GroupGap
        {
            get
            {
                return list != null ? list.GroupGap : 0;
            }
            set
            {
                if (list != null)
                {
                    list.GroupGap = value;
                }
            }
        }

        /// <summary>
        /// The vertical distance between the item and the item divider.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public int ItemDividerGap
        {
            get
            {
                return list != null ? list.ItemDividerGap : 0;
            }
            set
            {
                if (list != null)
                {
                    list.ItemDividerGap = value;
                }
            }
        }

        /// <summary>
        /// The vertical distance between the group title(title area excluding description area)and the items.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public int TitleGap
        {
            get
            {
                return list != null ? list.TitleGap : 0;
            }
            set
            {
                if (list != null)
                {
                    list.TitleGap = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the item can be pushed back during focusdown and focusup transition.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool PushedBackEnabled
        {
            get
            {
                return list != null ? list.PushedBackEnabled : false;
            }
            set
            {
                if (list != null)
                {
                    list.PushedBackEnabled = value;
                }
            }
        }

        /// <summary>
        /// Indicates if the bouncing effect is supported when the list is scrolled to the top or bottom end
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool BounceBackEnabled
        {
            get
            {
                return list != null ? list.BounceBackEnabled : false;
            }
            set
            {
                if (list != null)
                {
                    list.BounceBackEnabled = value;
                }
            }
        }

        /// <summary>
        /// Indicates if the list make sound or vibration when the list is scrolled to the top or bottom end.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool RemindEnabled
        {
            get
            {
                return list != null ? list.RemindEnabled : false;
            }
            set
            {
                if (list != null)
                {
                    list.RemindEnabled = value;
                }
            }
        }

        /// <summary>
        /// Indicates the feedback when pressed an item in the list.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool PressFeedbackEnabled
        {
            get
            {
                return list != null ? list.PressFeedbackEnabled : false;
            }
            set
            {
                if (list != null)
                {
                    list.PressFeedbackEnabled = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the scroll shadow of the list is enabled or not.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public bool ScrollShadowEnabled
        {
            get
            {
                return list != null ? list.ScrollShadowEnabled : false;
            }
            set
            {
                if (list != null)
                {
                    list.ScrollShadowEnabled = value;
                }
            }
        }

        /// <summary>
        /// The cache size of the list's layout manager.
        /// </summary>
        /// <since_tizen> TV_FLUX_%VERSION% </since_tizen>
        public int CacheSize
        {
            get
            {
                ScrollableLayoutManager lm;
                if (list != null)
                {
                    lm = list.GetLayoutManager();
                    if (lm != null)
                        return lm.CacheSize;
                }
                // The getter falls back to 1, not 0, when there is no list or layout manager, and
                // writes are ignored in that case.
                return 1;
            }
            set
            {
                ScrollableLayoutManager lm;
                if (list != null)
                {
                    lm = list.GetLayoutManager();
                    if (lm != null)
                        lm.CacheSize = value;
                }
            }
        }

        /// <summary>
        /// Rebuilds the two scroll shadows and the scroll bar for the new orientation. For each,
        /// the old view is destroyed, a new one is created, stored in the same element slot, added
        /// under the parent element and attached to the list. The slot must be replaced before the
        /// next lookup so nothing reads the destroyed view.
        /// </summary>
        internal void UpdateOrientation(int orientation)
        {
            if (listPreset != null)
            {
                // The preset changes orientation on the existing elements first, before the shadow
                // and scroll-bar views are recreated.
                listPreset.SetOrientation(orientation, elements);
                TileElementProperty property;

                property = listPreset.ScrollShadow1Property;
                if (property != null)
                {
                    ComponentBase view = GetElement(property.ElementName);
                    DestroyUtility.DestroyView(ref view);
                    view = listPreset.CreateScrollShadow1(orientation);
                    elements[elementName[property.ElementName]] = view;
                    GetElement(property.ParentElementName)?.Add(view);
                    // This dereferences list without checking it, so it assumes a list exists
                    // whenever the preset declares these elements. The "as" cast hands over null
                    // if the created view is not of the expected type.
                    list.AttachShadow1(view as ScrollShadow);
                }

                property = listPreset.ScrollShadow2Property;
                if (property != null)
                {
                    ComponentBase view = GetElement(property.ElementName);
                    DestroyUtility.DestroyView(ref view);
                    view = listPreset.CreateScrollShadow2(orientation);
                    elements[elementName[property.ElementName]] = view;
                    GetElement(property.ParentElementName)?.Add(view);
                    list.AttachShadow2(view as ScrollShadow);
                }

                property = listPreset.ScrollBarProperty;
                if (property != null)
                {
                    ComponentBase view = GetElement(property.ElementName);
                    DestroyUtility.DestroyView(ref view);
                    view = listPreset.CreateScrollBar(orientation);
                    elements[elementName[property.ElementName]] = view;
                    GetElement(property.ParentElementName)?.Add(view);
                    list.AttachScrollBar(view as ScrollBar);
                }
            }
        }

        /// <summary>
        /// Lines the shadows up with the list on the cross axis. In horizontal orientation they
        /// take the list's Y position and height; otherwise they take its X position and width. The
        /// scrolling axis is left to the shadows themselves. Only list is checked for null;
        /// listPreset is read directly.
        /// </summary>
        internal void UpdateLayout(int orientation)
        {
            if (list == null)
                return;
            TileElementProperty property;

            property = listPreset.ScrollShadow1Property;
            if (property != null)
            {
                ScrollShadow view = GetElement(property.ElementName) as ScrollShadow;
                if (view != null)
                {
                    if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
                    {
                        view.PositionY = list.PositionY;
                        view.UnitSizeHeight = list.UnitSizeHeight;
                    }
                    else
                    {
                        view.PositionX = list.PositionX;
                        view.UnitSizeWidth = list.UnitSizeWidth;
                    }
                }
            }

            property = listPreset.ScrollShadow2Property;
            if (property != null)
            {
                ScrollShadow view = GetElement(property.ElementName) as ScrollShadow;
                if (view != null)
                {
                    if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
                    {
                        view.PositionY = list.PositionY;
                        view.UnitSizeHeight = list.UnitSizeHeight;
                    }
                    else
                    {
                        view.PositionX = list.PositionX;
                        view.UnitSizeWidth = list.UnitSizeWidth;
                    }
                }
            }
        }

        /// <summary>
        /// The preset is kept as ListPresetBase; a preset of any other type leaves listPreset null,
        /// and UpdateOrientation then does nothing.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            base.InitializeComponent(preset);
            listPreset = preset as ListPresetBase;
        }

        internal void ExpandClippingArea(ComponentBase mainRoot, ComponentBase clipRoot, ScrollableBase list, bool expandClippingWidthToUIArea, Extents clippingOffset)
        {
            if (expandClippingWidthToUIArea)
            {
                // This is the extra width on each side when the clip is widened from the control
                // to the whole UI area. For example, a 1920-pixel UI area and a 1600-pixel control
                // give (1920 - 1600) / 2 = 160 pixels per side.
                float widthOffset = (DisplayMetrics.Instance.UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width) - SizeWidth) / 2.0f;

                // ClipRoot is moved left by that margin and the list is moved right by the same
                // amount, so the list stays where it is on screen while the clip covers the full
                // UI width.
                clipRoot.PositionX = -widthOffset - mainRoot.PositionX;
                clipRoot.SizeWidth = DisplayMetrics.Instance.UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width);

                list.PositionX = widthOffset + mainRoot.PositionX;

                if (clippingOffset == null)
                {
                    //set default clipping area and list pos
                    clipRoot.PositionY = -mainRoot.PositionY;
                    clipRoot.SizeHeight = SizeHeight;

                    list.PositionY = mainRoot.PositionY;
                }
                else
                {
                    //If there is offset, it is applied.
                    clipRoot.PositionY = -clippingOffset.Top - mainRoot.PositionY;
                    // The clip grows by the top and bottom offsets, and the list is pushed down by
                    // the top offset so it keeps its place inside the taller clip.
                    clipRoot.SizeHeight = SizeHeight + clippingOffset.Top + clippingOffset.Bottom;

                    list.PositionY = clippingOffset.Top + mainRoot.PositionY;
                }
            }
            else
            {
                // Without widening and without an offset, nothing is changed here, and the clip
                // and list keep the values set by UpdateLayout.
                if (clippingOffset != null)
                {
                    //Set clipping area and list position with offset value
                    clipRoot.PositionX = -clippingOffset.Start - mainRoot.PositionX;
                    clipRoot.PositionY = -clippingOffset.Top - mainRoot.PositionY;
                    clipRoot.SizeWidth = SizeWidth + clippingOffset.Start + clippingOffset.End;
                    clipRoot.SizeHeight = SizeHeight + clippingOffset.Top + clippingOffset.Bottom;

                    list.PositionX = clippingOffset.Start + mainRoot.PositionX;
                    list.PositionY = clippingOffset.Top + mainRoot.PositionY;
                }
            }
        }

        internal bool TextEnlargeEnabled
        {
            get
            {
                return list != null ? list.TextEnlargeEnabled : false;
            }
            set
            {
                if (list != null)
                {
                    list.TextEnlargeEnabled = value;
                }
            }
        }

        private void Initialize()
        {
            // The pattern match covers both a missing element and one of another type; in either
            // case no handlers are attached and list stays null.
            if (GetElement("List") is ScrollableBase scrollView)
            {
                list = scrollView;

                //Pass preset so that the list is configured according to the specified list preset value.
                list.Preset = listPreset;

                // These subscriptions are removed in Dispose before the list is destroyed, so the
                // two must stay paired; adding a handler here without removing it there would
                // leave the list holding a reference back to this component.
                list.ItemClickEvent += OnListItemClickEvent;
                list.ListEvent += OnListEvent;
            }
        }

        /// <summary>
        /// Repackages the inner list's click arguments into this class's own type, so subscribers
        /// never see ScrollableBase types. ItemView is cast with "as", so a view that is not a
        /// Component arrives as null while the indices still come through.
        /// </summary>
        private void OnListItemClickEvent(object sender, ScrollableBase.ItemClickEventArgs e)
        {
            var arg = new ListBase.ItemClickEventArgs()
            {
                GroupIndex = e.GroupIndex,
                ItemIndex = e.ItemIndex,
                ItemView = e.ItemView as Component
            };
            clickEventHandlers?.Invoke(this, arg);
        }

        /// <summary>
        /// Forwards list events under this class's own enum. The cast is numeric, so the inner
        /// event type values must line up with ListEventType (0 to 5) for the meaning to carry
        /// over.
        /// </summary>
        private void OnListEvent(object sender, ScrollableBase.ListEventArgs e)
        {
            var arg = new ListBase.ListEventArgs()
            {
                EventType = (ListBase.ListEventType)e.EventType
            };

            // Copies exactly four params and two data slots to match the fixed array sizes in
            // ListEventArgs. The source arrays must have at least that many entries, or the
            // indexing throws.
            for (int i = 0; i < 4; i++)
            {
                arg.param[i] = e.param[i];
            }
            arg.data[0] = e.data[0];
            arg.data[1] = e.data[1];

            listEventHandlers?.Invoke(this, arg);
        }
    }
}
