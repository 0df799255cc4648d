/*
 * Builds a horizontally scrolling content row: an inner LinearView list, optional left and right
 * side buttons, a title label attached to the list's first group, and a scroll bar that hides
 * itself. Data lives in two bridges. _bridge holds every item, while _selfBridge feeds the list;
 * when the items' total width passes 3840, _selfBridge holds only the leading _showItemCount
 * items, and bNewAllocate marks it as a separate trimmed copy. Keys arrive at HandlKey, which
 * forwards them to the list while it has focus, then moves focus between list and buttons through
 * _curFocus and slides the list with MoveListTo. Every data change, direct or through view-model
 * binding, rebuilds the display copy, scroll bar and side buttons so they stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.System;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// The row is the view that takes NUI focus and key events. Which part of it looks focused
    /// (left button, list or right button) is tracked in _curFocus rather than by NUI focus, and
    /// the inner list only sees keys that HandlKey passes on.
    /// </summary>
    public class SAFContentRow : View
    {
        /// <summary>
        /// Optional title settings for UpdateTitle. A null reference field, or a pointSize of zero
        /// or less, leaves that setting unchanged, so a caller can change one attribute and keep
        /// the rest.
        /// </summary>
        public class TitleAttr
        {
            //title text
            public String title;
            //title color
            public Tizen.NUI.Color color;
            //title pointSize
            public int pointSize;
            //title size2D
            public Tizen.NUI.Size2D size2D;

            /// <summary>
            /// Starts every field in its leave-unchanged state, so passing a fresh instance to
            /// UpdateTitle changes nothing except re-evaluating the outline.
            /// </summary>
            public TitleAttr()
            {
                title = null;
                color = null;
                pointSize = 0;
                size2D = null;
            }
        }

        /// <summary>
        /// Keys stored in bindData. Min and Max bracket the real entries, and updateProperty
        /// returns at once when its lookup yields either of them. DATA_LIST, value 0, is the only
        /// entry that leads to a data reload.
        /// </summary>
        public enum BindPropertyType
        {
             Min=-1,
             DATA_LIST,
             Max,
        }

        //row item focus change event delegate
        public delegate void ItemFocusChange(SAFContentRow source, ItemFocusChangeType type, int index);

        //row item focus change event
        public enum ItemFocusChangeType
        {
            /// <summary>
            /// Each value is raised from ListEvent for the matching LinearView event, with the list
            /// item index as the third argument.
            /// </summary>
            ItemFocusInStart,
            ItemFocusInEnd,
            ItemFocusOutStart,
            ItemFocusOutEnd
        };

        //all focus change event delegate
        public delegate void FocusChanged(SAFContentRow source, FocusChangeType type, int index);

        //all focus change event
        public enum FocusChangeType
        {
            /// <summary>
            /// The four Item values are raised from ListEvent alongside ItemFocusChangeType. The
            /// sixteen button values come only from OnLeftButtonFocusChange and
            /// OnRightButtonFocusChange, and those always pass index 0.
            /// </summary>
            ItemFocusInStart,
            ItemFocusInEnd,
            ItemFocusOutStart,
            ItemFocusOutEnd,
            LeftShowAllFocusInStart,
            LeftShowAllFocusInEnd,
            LeftShowAllFocusOutStart,
            LeftShowAllFocusOutEnd,
            LeftClearAllFocusInStart,
            LeftClearAllFocusInEnd,
            LeftClearAllFocusOutStart,
            LeftClearAllFocusOutEnd,
            RightShowAllFocusInStart,
            RightShowAllFocusInEnd,
            RightShowAllFocusOutStart,
            RightShowAllFocusOutEnd,
            RightClearAllFocusInStart,
            RightClearAllFocusInEnd,
            RightClearAllFocusOutStart,
            RightClearAllFocusOutEnd
        };

        //item pressed event delegate
        public delegate void ItemPressed(SAFContentRow source, FocusType type, ModelBase model = null, int focusIndex = 0, View.KeyEventArgs e = null);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="data">List of data in this row.</param>
        /// <param name="bridge">LinearBridge.</param>
        /// <param name="itemHeight">Focused item height.</param>
        /// <param name="hasClearAll">True means has ClearAll feature.</param>
        /// <param name="imageHeight">Image height.</param>
        /// <param name="title">Title text.</param>
        /// <param name="linearAttr">LinearView Attributes.</param>
        public SAFContentRow(List<Object> data, LinearBridge bridge, int itemHeight, bool hasClearAll = false, int imageHeight=285, String title = "", LinearView.Attributes linearAttr = null)
        {
            SAFLogger.Log("Construct SAFContentRow");
            // The outline map is built once and reused: SetTitleOutLine assigns this same map
            // whenever the title text is opaque white.
            _titleOutlineMap = new PropertyMap();
            _titleOutlineMap.Add("color", new PropertyValue(new Tizen.NUI.Color(0.13f, 0.19f, 0.21f, 0.25f)));
            _titleOutlineMap.Add("width", new PropertyValue(1));
            // The tick handler is wired before anything can call SetFocusTo, which may start this
            // timer to retry focusing 300 ms later.
            _delaySetFocusTimer.Tick += OnDelaySetFocus;
            // Default button labels. SetShowAllText and SetClearAllText replace them, and they
            // fall back to these same strings on null or empty input.
            _showAllText = "Show All";
            _clearAllText = "Clear All";

            // The sizes are stored before Create runs, because Create sizes the list from
            // _itemHeight and CreateSideButton centres the buttons on _imageHeight.
            _itemHeight = itemHeight;
            _imageHeight = imageHeight;
            _bridge = bridge;
            // Reads the high-contrast and enlarge settings now, so that CreateSideButton and
            // AttachTitle, both reached later in this constructor, choose colors and sizes that
            // match them.
            InitAccessibility();

            // A caller-supplied attribute object is used by reference, not copied. The forced
            // settings below therefore also change the caller's instance.
            if (linearAttr != null)
            {
                SAFLogger.Log("User set it's own linearAttr");
                _linearAttr = linearAttr;
            }
            else
            {
                SAFLogger.Log("User didn't set linearAttr, use default.");
                _linearAttr = new LinearView.Attributes();
                _linearAttr.ItemSpacing = 2;
                _linearAttr.GroupSpacing = 0;
                _linearAttr.ItemTopPad = 0;
                _linearAttr.PreloadFrontItemSize = 3;
                _linearAttr.PreloadBackItemSize = 3;
                // ClipOffset is 30 percent of the item height, truncated and then halved. Example:
                // itemHeight 400 gives 400 * 0.30000000000000004 = 120.00000000000001, cast to
                // 120, halved to 60.
                _linearAttr.ClipOffset = (int)(_itemHeight * 0.30000000000000004) / 2;
            }

            // These settings are forced whatever the source of the attributes. They override
            // caller values, including the ItemTopPad of 0 set just above.
            _linearAttr.ListLeftPadding = 0;
            _linearAttr.ListRightPadding = 0;
            _linearAttr.TitleAnimationType = LinearView.TitleAnimationType.ALWAYS;
            _linearAttr.ItemTopPad = 44;
            _linearAttr.FakeFocusEnable = true;
            // Must run after _linearAttr is set, because the width sum adds ItemSpacing for each
            // item. It also sets _showItemCount, which the branch below uses to decide whether
            // only a prefix of the data is copied.
            _hasShowAll = NeedsShowAll();

            if (_bridge != null)
            {
                // Example: with 10 items and _showItemCount 6, the display bridge gets data[0] to
                // data[5], and bNewAllocate marks it as a separate trimmed copy. The prefix comes
                // from the data argument, so data must hold at least _showItemCount entries in the
                // bridge's order.
                if (_showItemCount < _bridge.GetItemCount(0))
                {
                    bNewAllocate = true;
                    List<Object> list = new List<object>();
                    for (int i = 0; i < _showItemCount; ++i)
                    {
                        list.Add(data[i]);
                    }
                    _selfBridge = new SelfBridge(_bridge, list);
                }
                else
                    _selfBridge = new SelfBridge(_bridge, data);
            }

            // _itemCount caches the number of displayed items. Key handling compares focus indexes
            // with _itemCount - 1 to find the last item, so every path that changes the display
            // bridge refreshes this value.
            _itemCount = _selfBridge.GetItemCount(0);

            SAFLogger.Log("_itemCount = " + _itemCount);

            // Must be set before Create, because CreateSideButton chooses the button style from
            // both _hasShowAll and _hasClearAll.
            _hasClearAll = hasClearAll;

            // The row itself takes focus and keys. The inner list receives keys only when HandlKey
            // forwards them.
            Focusable = true;
            KeyEvent += HandlKey;
            FocusGained += RowFocusGained;
            FocusLost += OnFocusLost;

            // The static counter gives each row a distinct name; the list and the left button
            // build their own names from it.
            Name = "Tizen.TV.Service.SAF.SAFContentRow" + _instanceCount;
            ++_instanceCount;

            // The list slide and the horizontal title move share the same cubic-bezier easing,
            // while _titlePositionYAni keeps its default easing.
            _listMoveAni.DefaultAlphaFunction = new AlphaFunction(new Vector2(0.30f, 0.0f), new Vector2(0.15f, 1.0f));
            _titlePositionXAni.DefaultAlphaFunction = new AlphaFunction(new Vector2(0.30f, 0.0f), new Vector2(0.15f, 1.0f));

            // Only the easing of _bounceAni is fixed here. DoLeftBounce and DoRightBounce clear it
            // and refill its steps each time they run.
            _bounceAni = new Animation();
            _bounceAni.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.Bounce);
            
            // Create builds the list and side buttons from _selfBridge, so it must follow the
            // bridge setup above. AttachTitle must follow Create, because it attaches the label to
            // _list.
            Create();
            if(title != null && title != "")
                AttachTitle(title);
            else
                SAFLogger.Log("title = " + title);

            // _scrollBarShowTimer hides the bar one second after ShowScrollBar starts it.
            // _scrollBarDelayShowTimer shows the bar 300 ms after focus enters the row or lands on
            // an end item.
            _scrollBarShowTimer.Tick += OnHideScrollBar;
            _scrollBarDelayShowTimer.Tick += OnScrollBarDelayShow;

            // Creates the bar only when NeedScrollBar finds that the full content width plus 81
            // exceeds 1920.
            CreateScrollBar();
        }

        /// <summary>
        /// Insert item data into content row.
        /// </summary>
        /// <param name="itemIndex">
        /// Index of where item should be inserted.
        /// </param>
        /// <param name="itemData">
        /// ItemData to be inserted.
        /// </param>
        /// <param name="groupIndex">
        /// Group of where item should be inserted, default value is 0. 
        /// </param>
        public void InsertItemData(int itemIndex, object itemData, int groupIndex = 0)
        {
            SAFLogger.Log("insert ItemData~ insert index =" + itemIndex + ", and before insert selfBridge itemCount="+ _selfBridge.GetItemCount(0));
            // The full bridge is written here only when the display bridge is a separate trimmed
            // copy. When bNewAllocate is false, only _selfBridge.Insert runs.
            if (bNewAllocate)
            {
                _bridge.Insert(itemIndex, itemData, groupIndex, true);
            }
            _selfBridge.Insert(itemIndex, itemData, groupIndex, true);
            // NeedsShowAll is re-run after the insert, which also refreshes _showItemCount, the
            // limit that TrimDisplayList cuts to.
            _hasShowAll = NeedsShowAll();
            int count = _selfBridge.GetItemCount(0);
            SAFLogger.Log("after insert, item count =" + count);
            // If the row was showing every item until now, TrimDisplayList switches it to a
            // separate copy of the first _showItemCount items. Example: 6 items that fit exactly,
            // plus one more that pushes the total past 3840, leaves the first 6 displayed.
            if (_hasShowAll)
            {
                SAFLogger.Log("Show Item count =" + _showItemCount);
                // When the display list is already a separate copy, only the single item at index
                // _showItemCount is removed. This keeps the display list at its limit only when one
                // item was added past it.
                TrimDisplayList();
                SAFLogger.Log("after remove, itemCount =" + _selfBridge.GetItemCount(0));
            }
            // Count, scroll bar and buttons are refreshed in this order. CreateScrollBar sizes the
            // thumb from the list and _showItemCount, and the button style depends on the updated
            // _hasShowAll.
            _itemCount = _selfBridge.GetItemCount(0);
            CreateScrollBar();
            // The old buttons are removed and disposed before CreateSideButton runs, because it
            // overwrites both fields without checking them. The new buttons pick up the current
            // texts, contrast and enlarge state.
            if (_leftButton != null)
            {
                Remove(_leftButton);
                _leftButton.Dispose();
                _leftButton = null;
            }
            if (_rightButton != null)
            {
                Remove(_rightButton);
                _rightButton.Dispose();
                _rightButton = null;
            }
            CreateSideButton();
        }
        
        /// <summary>
        /// Add item data into content row.
        /// </summary>
        /// <param name="itemData">
        /// ItemData to be added.
        /// </param>
        /// <param name="groupIndex">
        /// Group index, default is 0.
        /// </param>
        public void AddItemData(object itemData, int groupIndex = 0)
        {
            // Follows the same sequence as InsertItemData, but appends at the end. When the
            // display copy is already at its limit, the trim removes the item just appended at
            // index _showItemCount, so the new item ends up only in the full bridge.
            SAFLogger.Log("Add item Data");
            if (bNewAllocate)
            {
                _bridge.Add(itemData, groupIndex, true);
            }
            _selfBridge.Add(itemData, groupIndex, true);
            _hasShowAll = NeedsShowAll();
            int count = _selfBridge.GetItemCount(0);
            SAFLogger.Log("after insert, item count =" + count);
            if (_hasShowAll)
            {
                SAFLogger.Log("Show Item count =" + _showItemCount);
                TrimDisplayList();
                SAFLogger.Log("after remove, itemCount =" + _selfBridge.GetItemCount(0));
            }
            _itemCount = _selfBridge.GetItemCount(0);
            CreateScrollBar();
            if (_leftButton != null)
            {
                Remove(_leftButton);
                _leftButton.Dispose();
                _leftButton = null;
            }
            if (_rightButton != null)
            {
                Remove(_rightButton);
                _rightButton.Dispose();
                _rightButton = null;
            }
            CreateSideButton();
        }
        
        /// <summary>
        /// Update item data in content row.
        /// </summary>
        /// <param name="groupIndex">Group index.</param>
        /// <param name="itemIndex">Item index.</param>
        /// <param name="itemData">Item data.</param>
        /// <returns>
        /// Object.
        /// </returns>
        public object UpdateItemData(int groupIndex, int itemIndex, object itemData)
        {
            SAFLogger.Log("Update Item Data~, itemIndex = " + itemIndex);
            // Both bridges are updated with the same indexes. The indexes match because the
            // display bridge holds a prefix of the full data. The result is read back from the
            // list's bridge; note that GetData takes the item index first. The result is null when
            // the list has no bridge.
            _bridge.Update(groupIndex, itemIndex, itemData, true);
            _selfBridge.Update(groupIndex, itemIndex, itemData, true);
            return _list.GetBridge()?.GetData(itemIndex, groupIndex);
        }
        
        /// <summary>
        /// Remove item data in content row.
        /// </summary>
        /// <param name="groupIndex">Group index.</param>
        /// <param name="itemIndex">Item index.</param>
        /// <returns>
        /// Object.
        /// </returns>
        public object RemoveItemData(int groupIndex, int itemIndex)
        {
            SAFLogger.Log("itemIndex = " + itemIndex);
            // Every path returns null, so callers cannot get the removed item from this method.
            if (_selfBridge == null)
            {
                SAFLogger.Log("_selfBridge is null");
                return null;
            }
            SAFLogger.Log("_selfBridge.GetItemCount() = " + _selfBridge.GetItemCount(0));
            // An index outside the displayed range skips removal entirely; only _itemCount is
            // refreshed.
            if (itemIndex >= 0 && itemIndex < _selfBridge.GetItemCount(0))
            {
                SAFLogger.Log("RemoveItemData start");
                if (bNewAllocate)
                {
                    _bridge.Remove(itemIndex, 0, false, true);
                }
                _selfBridge.Remove(itemIndex, 0, false, true);
                // The backfill keeps the display list a prefix of the full data. Example: full 10,
                // display 6. Removing index 2 from both leaves 9 and 5. Since 5 < 9, the full item
                // now at index 5, originally item 6, is appended, and the display count is back at
                // 6.
                if (_selfBridge.GetItemCount(0) < _bridge.GetItemCount(0))
                {
                    SAFLogger.Log("Append next item to current list");
                    object modelBase = _bridge.GetData(_selfBridge.GetItemCount(0), groupIndex);
                    _selfBridge.Add(modelBase, groupIndex, true);
                    // The side buttons are rebuilt only on this backfill path.
                    if (_leftButton != null)
                    {
                        Remove(_leftButton);
                        _leftButton.Dispose();
                        _leftButton = null;
                    }
                    if (_rightButton != null)
                    {
                        Remove(_rightButton);
                        _rightButton.Dispose();
                        _rightButton = null;
                    }
                    CreateSideButton();
                    SAFLogger.Log("Append next item to current list end");
                }
            }
            _itemCount = _selfBridge.GetItemCount(0);
            SAFLogger.Log("RemoveItemData end.");
            return null;
        }

        /// <summary>
        /// Keeps the display list at _showItemCount items. The first time it is needed, the display
        /// bridge becomes its own copy: the first _showItemCount entries of the full bridge
        /// (indexes 0 to 5 for a limit of 6) are loaded through Reset. bNewAllocate is then set, so
        /// later edits write both bridges.
        /// </summary>
        private void TrimDisplayList()
        {
            if (bNewAllocate)
            {
                _selfBridge.Remove(_showItemCount, 0, false, true);
                return;
            }
            bNewAllocate = true;
            List<Object> list = new List<object>();
            for (int i = 0; i < _showItemCount; ++i)
            {
                list.Add(_bridge.GetData(i, 0));
            }
            _selfBridge.Reset(list, true);
        }

        /// <summary>
        /// Cached display-list length. The key handlers use it to recognise the last item.
        /// </summary>
        private int _itemCount = 0;
        private int _itemHeight = 0;
        private Animation _listMoveAni = new Animation();
        private Animation _titlePositionYAni = new Animation();
        private Animation _titlePositionXAni = new Animation();
        private BindData bindData = new BindData();
        private TextLabel _listTitle = new TextLabel();
        /// <summary>
        /// How many leading items are displayed. NeedsShowAll sets it either to the full count or
        /// to the index of the first item that pushes the running width past 3840. The scroll bar
        /// thumb and value are both scaled by it.
        /// </summary>
        private int _showItemCount = 0;
        private ScrollBar _scrollBar = null;
        /// <summary>
        /// Interval in milliseconds: how long the bar stays visible after ShowScrollBar before it
        /// fades out.
        /// </summary>
        private Timer _scrollBarShowTimer = new Timer(1000);
        private Timer _scrollBarDelayShowTimer = new Timer(300);

        /// <summary>
        /// Returning false stops the timer after one tick. SetFocusTo may start it again if every
        /// loaded item still reports screen X 0.
        /// </summary>
        private bool OnDelaySetFocus(object source, Timer.TickEventArgs e)
        {
            SetFocusTo(_delaySetFocusIndex);
            return false;
        }

        private bool OnScrollBarDelayShow(object source, Timer.TickEventArgs e)
        {
            // The delay timer is stopped first, because ShowScrollBar does nothing while that
            // timer is running.
            if (_scrollBarDelayShowTimer)
            {
                _scrollBarDelayShowTimer.Stop();
            }
            ShowScrollBar();
            return false;
        }

        /// <summary>
        /// Whether holding focus.
        /// </summary>
        /// <returns>
        /// True in the case of holding focus.
        /// </returns>
        public bool HoldingFocus()
        {
            // True while _curFocus names the list or either button. OnFocusLost and the Back key
            // reset it to NoFocus.
            return _curFocus != FocusPos.NoFocus;
        }

        /// <summary>
        /// Sums each item's normal width plus ItemSpacing over the full bridge, setting
        /// _showItemCount as a side effect. Example: 600-wide items with spacing 2 give 602, 1204,
        /// up to 3612 at index 5 and 4214 at index 6; that passes 3840, so _showItemCount becomes 6
        /// and true is returned. If everything fits, the count is the full total and false is
        /// returned. A null bridge or no items leaves _showItemCount unchanged.
        /// </summary>
        private bool NeedsShowAll()
        {
            if(_bridge != null)
            {
                int count = _bridge.GetItemCount(0);
                if (count <= 0)
                {
                    SAFLogger.Log("itemCount is <= 0");
                    return false;
                }
                int totalLength = 0;
                for (int i = 0; i < count; ++i)
                {
                    var size = _bridge.GetNormalSize(0, i);
                    totalLength += (int)size.Width + _linearAttr.ItemSpacing;
                    if (totalLength > 3840) //split by 3840....
                    {
                        SAFLogger.Log("list count more than 2 screens, only " + i + " items will show");
                        _showItemCount = i;
                        return true;
                    }
                }
                _showItemCount = count;
            }
            else
            {
                SAFLogger.Log("_bridge is null");
            }
            return false;
        }

        private void SetTitleOutLine()
        {
            if (_listTitle != null)
            {
                // All four channels must equal 1.0 exactly. A nearly white or slightly transparent
                // color is given an empty map instead of the shared outline.
                if (_listTitle.TextColor.R == 1.0f && _listTitle.TextColor.G == 1.0f && _listTitle.TextColor.B == 1.0f && _listTitle.TextColor.A == 1.0f)
                {
                    _listTitle.Outline = _titleOutlineMap;
                }
                else
                {
                    _listTitle.Outline = new PropertyMap();
                }
            }
        }

        /// <summary>
        /// Color precedence: an explicit color wins and is kept in _userColor for the contrast
        /// handlers. Otherwise the custom color from SetTitleColor for the current contrast state
        /// is used, and failing that the built-in default. The label is attached to group 0 only
        /// when the list already has items; in an empty row it is configured but left unattached
        /// until updateProperty attaches it.
        /// </summary>
        protected void AttachTitle(String title, Tizen.NUI.Color color = null)
        {
            SAFLogger.Log("AttachTitle " + title + " add enlarge");
            _listTitle.Text = title;
            if (_enlarge)
            {
                _listTitle.Size2D = new Tizen.NUI.Size2D(1839, SAFContentRowOSD.TITLE_HEIGHT_ENLARGE);
                _listTitle.PointSize = 36;
            }
            else
            {
                _listTitle.Size2D = new Tizen.NUI.Size2D(1839, SAFContentRowOSD.TITLE_HEIGHT);
                _listTitle.PointSize = 30;
            }
            if (color != null)
            {
                _userColor = color;
                _listTitle.TextColor = color;
            }
            else
            {
                if (_highContrast)
                {
                    if (_highContrastOnColor != null)
                    {
                        _listTitle.TextColor = _highContrastOnColor;
                    }
                    else
                    {
                        _listTitle.TextColor = SAFContentRowOSD.R_WHITETEXT_TITLE2_COLOR;
                    }
                }
                else
                {
                    if (_highContrastOffColor != null)
                    {
                        _listTitle.TextColor = _highContrastOffColor;
                    }
                    else
                    {
                        _listTitle.TextColor = SAFContentRowOSD.R_BLACKTEXT_TITLE2_COLOR;
                    }
                }
            }
            SetTitleOutLine();
            _listTitle.FontFamily = "QuavilorOneUI_600";
            _listTitle.HorizontalAlignment = HorizontalAlignment.Begin;
            _listTitle.VerticalAlignment = VerticalAlignment.Center;
            if(_list != null && _list.GetItemCount(0) > 0)
            {
                _list.AttachGroupTitle(0, _listTitle);
                SAFLogger.Log("attach title to list.");
            }
            else
            {
                SAFLogger.Log("_list is null or not contain item, not add to list.");
            }
        }

        /// <summary>
        /// Update title info.
        /// </summary>
        /// <param name="attr">Title param.</param>
        public void UpdateTitle(TitleAttr attr)
        {
            // Unlike AttachTitle, this neither reattaches the label nor looks at the contrast
            // state. Only the supplied fields change, and the outline is re-evaluated in case the
            // color moved to or from pure white.
            if (attr == null)
            {
                SAFLogger.Log("attr is null");
                return;
            }
            if (attr.title != null)
            {
                _listTitle.Text = attr.title;
            }
            if (attr.pointSize > 0)
            {
                _listTitle.PointSize = attr.pointSize;
            }
            if (attr.color != null)
            {
                _userColor = attr.color;
                _listTitle.TextColor = attr.color;
            }
            if (attr.size2D != null)
            {
                _listTitle.Size2D = attr.size2D;
            }
            SetTitleOutLine();
        }

        /// <summary>
        /// Scroll bar I/F.
        /// </summary>
        /// <param name="scrollBar">Scroll bar instance.</param>
        [Obsolete("Please DO NOT use! SAFContentRow will create ScrollBar by itself, this interface will be removed next version.")]
        public void AttachScrollBar(ScrollBar scrollBar)
        {
        }

        /// <summary>
        /// Get layer of SAFContentRow [_list]
        /// </summary>
        /// <returns>
        /// _list
        /// </returns>
        public LinearView GetList()
        {
            // Returns the inner list itself. Calls made on it directly do not update _curFocus,
            // the side buttons or the cached counts.
            return _list;
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            // The handler ignores focus-lost events whose sender is not this row.
            if ((sender as SAFContentRow) != this)
            {
                return;
            }
            SAFLogger.Log("SAFContentRow lost focus.");
            // PrepareFocusOut reads _curFocus to decide where to park the list and buttons, so it
            // must run before _curFocus is cleared at the end.
            PrepareFocusOut();
            _scrollBarShowTimer.Stop();
            _scrollBarDelayShowTimer.Stop();
            if (_scrollBar)
            {
                SAFLogger.Log("hide scrollbar directlly");
                _scrollBar.HideWithAnimation("Basic", 0, 500, 1, 0, "Out");
            }
            _curFocus = FocusPos.NoFocus;
        }

        /// <summary>
        /// Slides the list's PositionX to an absolute target over 667 ms. A running slide is
        /// stopped and the animation cleared first, so each call starts one fresh step from the
        /// current position. doFocusIn also turns fake focus on and marks the list as focused.
        /// </summary>
        private void MoveListTo(int position, bool doFocusIn = false)
        {
            SAFLogger.Log(string.Format("position = {0} doFocusIn = {1}", position,doFocusIn));
            if (doFocusIn)
            {
                _list.StateFakeFocusEnable = true;
                _curFocus = FocusPos.List;
            }
            if(_listMoveAni.State == Animation.States.Playing)
            {
                _listMoveAni.Stop();
            }
            _listMoveAni.Clear();
            _listMoveAni.AnimateTo(_list, "PositionX", position, 0, 667);
            _listMoveAni.Play();
        }

        /// <summary>
        /// Bind property from VM to this widgets.
        /// </summary>
        /// <param name="_propertyType">
        /// The bind property src type in this widgets. 
        /// </param>
        /// <param name="viewModelBase">
        /// View model base.
        /// </param>
        /// <param name="propertyName">
        /// vm property name to bind. 
        /// </param>
        public void BindProperty(BindPropertyType _propertyType, ViewModelBase viewModelBase, String propertyName)
        {
            // The old view model's handler is detached before the field is replaced, so the old
            // model stops feeding this row. The current value is pulled once through
            // updateProperty before subscribing, so the row fills even if no change event ever
            // follows.
            SAFLogger.Log("[SAFContentRow.cs] srcPropertyName = " + _propertyType + ",VM = " + viewModelBase + ", binding VMPropertyName = " + propertyName);
            bindData.AddBindData((int)_propertyType, propertyName);
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= onVMPropertyChanged;
            }
            viewModel = viewModelBase;
            updateProperty(propertyName);
            viewModel.PropertyChanged += onVMPropertyChanged;
        }

        /// <summary>
        /// UnBind target property in VM.
        /// </summary>
        /// <param name="_propertyType">
        /// The bind property src type in this widgets.
        /// </param>
        public void UnBindProperty(BindPropertyType _propertyType)
        {
            // Only the mapping is removed. The view-model subscription stays, and
            // onVMPropertyChanged filters incoming names through bindData.
            SAFLogger.Log("_propertyType = " + _propertyType);
            bindData.DelBindData((int)_propertyType);
        }

        private String[] parsePropertyName(String propertyName)
        {
            // Split always returns at least one element for a non-null string, so propertyNames[0]
            // in onVMPropertyChanged is always present.
            String[] propertySplit = new String[5];
            propertySplit = propertyName.Split(':');
            return propertySplit;
        }

        private void updateProperty(String propertyName)
        {
            // The reflection path requires a public property on the view model whose type is
            // exactly List<object>. Any other element type, or a derived list type, fails the
            // exact type comparison and the method returns.
            BindPropertyType _propertyName = (BindPropertyType)bindData.GetBindSrcProperty(propertyName);
            SAFLogger.Log("[SAFLinearView.cs] binding, _propertyName =" + _propertyName + ", propertyName =" + propertyName);

            if (_propertyName.Equals(BindPropertyType.Max) || (_propertyName.Equals(BindPropertyType.Min)))
            {
                return;
            }

            Type myType = viewModel.GetType();
            PropertyInfo propertyInfo = myType.GetRuntimeProperty(propertyName);
            if (propertyInfo == null)
            {
                SAFLogger.Log("propertyInfo is null, " + propertyName + " isnot find in the vm. Plz check in app side");
                return;
            }
            SAFLogger.Log("[SAFContentRow.cs] binding, propertyInfo.BindPropertyType = " + propertyInfo.PropertyType.ToString());
            SAFLogger.Log("[SAFContentRow.cs] binding, typeof(List<object>) = " + typeof(List<Object>));

            if(!_propertyName.Equals(BindPropertyType.DATA_LIST)) {
                SAFLogger.Log("propertyType is not BindPropertyType.DATA_LIST");
                return;
            } else if (!propertyInfo.PropertyType.Equals(typeof(List<Object>)) ) {
                SAFLogger.Log("data is not List<object>");
                return;
            }

            List<Object> objects = (List<Object>)propertyInfo.GetValue(viewModel, null);
            // A null or empty list returns early, so a binding update never empties a row that
            // already has data.
            if (objects == null || objects.Count == 0)
            {
                SAFLogger.Log("objects is null or count is 0.");
                return;
            }

            // The bridges are reset with a new list object rather than the view model's own list.
            List<object> tempData = new List<object>();
            foreach (object obj in objects)
            {
                tempData.Add(obj);
            }

            _bridge?.Reset(tempData, true);
            // _showItemCount is recomputed from the new full data before the display copy is cut
            // below.
            _hasShowAll = NeedsShowAll();

            // If a title is already attached, a new label is built that copies its color, text,
            // size, point size and outline. The old label's outline is emptied. The new label is
            // attached after the display reset and stored as _listTitle.
            var oldTitle = _list.GetGroupTitle(0);
            var newtitle = _listTitle;
            if (oldTitle != null)
            {
                newtitle = new Tizen.NUI.BaseComponents.TextLabel();
                var old = oldTitle as Tizen.NUI.BaseComponents.TextLabel;
                if (old != null)
                {
                    newtitle.TextColor = new Tizen.NUI.Color(old.TextColor.R, old.TextColor.G, old.TextColor.B, old.TextColor.A);
                    newtitle.Outline = old.Outline;
                    old.Outline = new PropertyMap();
                    newtitle.Text = old.Text;
                    newtitle.Size2D = new Tizen.NUI.Size2D(old.Size2D.Width, old.Size2D.Height);
                    newtitle.PointSize = old.PointSize;
                    newtitle.FontFamily = "QuavilorOneUI_600";
                    newtitle.HorizontalAlignment = HorizontalAlignment.Begin;
                    newtitle.VerticalAlignment = VerticalAlignment.Center;
                }
                else
                {
                    SAFLogger.Log("old title is null!!");
                }
            }

            // Example: 10 new items with _showItemCount 6 put items 0 to 5 in the list's bridge
            // and set bNewAllocate to true; 4 items that all fit go in whole with bNewAllocate
            // false. When _bridge is null, the lifted comparison is false and the whole-list
            // branch runs.
            if (_showItemCount < _bridge?.GetItemCount(0))
            {
                List<Object> displayDatas = new List<object>();
                for (int i = 0; i < _showItemCount; ++i)
                {
                    displayDatas.Add(tempData[i]);
                }
                bNewAllocate = true;
                _list.GetBridge()?.Reset(displayDatas, true);
            }
            else
            {
                bNewAllocate = false;
                _list.GetBridge()?.Reset(tempData, true);
            }
            if (_list.GetItemCount(0) > 0)
            {
                _list.AttachGroupTitle(0, newtitle);
            }
            _listTitle = newtitle;
            CreateScrollBar();
            // Refreshes the cached display count after the reset, so the key handlers see the new
            // last index.
            _itemCount = _selfBridge.GetItemCount(0);
            SAFLogger.Log("_itemCount = " + _itemCount);
            if (_curFocus == FocusPos.LeftButton)
            {
                SAFLogger.Log("Now move title X position.");
            }

            // Focus on a button moves to item 0 before the buttons are disposed and rebuilt below.
            // If the list was focused on item 0, focus is cleared through SAFFocusMgr and set to
            // item 0 again; other list positions keep their index.
            if (_curFocus == FocusPos.LeftButton || _curFocus == FocusPos.RightButton)
            {
                SAFLogger.Log("focus is on button");
                SAFLogger.Log("Begin to set focus to 0");
                SetFocusTo(0);
                SAFLogger.Log("End   to set focus to 0");
                _curFocus = FocusPos.List;
            }
            else if (_curFocus == FocusPos.List)
            {
                SAFLogger.Log("focus is on list");
                int groupIndex, itemIndex;
                _list.GetFocusItemIndex(out groupIndex, out itemIndex);
                if (itemIndex == 0)
                {
                    SAFLogger.Log("focus is on list item 0");
                    SAFFocusMgr.GetInstance().ClearFocus();
                    SetFocusTo(0);
                }
            }
            else
            {
                SAFLogger.Log("No focus on this list.");
            }
            if (_leftButton != null)
            {
                Remove(_leftButton);
                _leftButton.Dispose();
                _leftButton = null;
            }
            if (_rightButton != null)
            {
                Remove(_rightButton);
                _rightButton.Dispose();
                _rightButton = null;
            }
            CreateSideButton();
        }

        /// <summary>
        /// Call back when vm update property [_VM.OnPropertyChanged("dataListInner");].
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A name whose part before the first ':' is dataListInner is ignored. Every other
            // bound name, including one with a ':' suffix, is passed whole to updateProperty, so
            // the reflection lookup uses the full name.
            String srcPropertyName = e.PropertyName;
            SAFLogger.Log("[SAFContentRow.cs] e.PropertyName = " + srcPropertyName);
            if (!bindData.IsBindProperty(srcPropertyName))
            {
                SAFLogger.Log("[SAFContentRow.cs] e.PropertyName:" + srcPropertyName + " is not bind into this instance");
                return;
            }
            String[] propertyNames = parsePropertyName(srcPropertyName);
            if (propertyNames[0].Equals("dataListInner"))
            {//vm changed
                return;
            }
            //widget want to update!
            updateProperty(e.PropertyName);
        }

        /// <summary>
        /// True when _selfBridge holds its own trimmed list; the edit methods then write the full
        /// bridge as well. False when the display bridge was built over the entire data; edits then
        /// call only _selfBridge.
        /// </summary>
        private bool bNewAllocate = false;
        
        private void ListFocusInAfterMove(int position)
        {
            MoveListTo(position, true);
        }

        /// <summary>
        /// Hands visual focus from the list to a button. The list's fake focus is turned off while
        /// the row itself keeps NUI focus.
        /// </summary>
        private void SetFocusToThis(FocusPos type)
        {
            SAFLogger.Log("Set focus to this.");
            _curFocus = type;
            _list.StateFakeFocusEnable = false;
        }

        /// <summary>
        /// Left moves focus from the list's first item onto the left button, between items inside
        /// the list, and from the right button back into the list. Before focus leaves the list for
        /// a button, both scroll bar timers are stopped and the bar is hidden.
        /// </summary>
        private void HandleLeftKey()
        {
            SAFLogger.Log("Left key.");
            switch (_curFocus)
            {
                case FocusPos.LeftButton:
                    SAFLogger.Log("FocusPos.LeftButton");
                    if(!_leftButton.MoveFocus("Left"))
                    {
                        DoLeftBounce();
                    }
                    break;

                case FocusPos.List:
                    SAFLogger.Log("FocusPos.List");
                    int curIndex = GetFocusItemIndex();
                    SAFLogger.Log(" index = " + curIndex);
                    if (curIndex == 0)
                    {
                        // The slide distance depends on the button layout. With exactly one of
                        // show-all or clear-all the list goes to X 257; with both it goes to 439.
                        // With neither there is no left button, so the list plays its own
                        // bounce-back instead.
                        if ((_hasShowAll && !_hasClearAll) || (!_hasShowAll && _hasClearAll))
                        {
                            _scrollBarDelayShowTimer?.Stop();
                            _scrollBarShowTimer?.Stop();
                            _scrollBar?.Hide();
                            SetFocusToThis(FocusPos.LeftButton);
                            MoveListTo(257, false);
                            if (_leftButton != null)
                            {
                                _leftButton.FocusIn();
                            }
                        }
                        else if (_hasShowAll && _hasClearAll)
                        {
                            _scrollBarDelayShowTimer?.Stop();
                            _scrollBarShowTimer?.Stop();
                            _scrollBar?.Hide();
                            SetFocusToThis(FocusPos.LeftButton);
                            MoveListTo(439, false);
                            if (_leftButton != null)
                            {
                                _leftButton.FocusIn();
                            }
                        }
                        else
                        {
                            SAFLogger.Log("List do left bounce back animation.");
                            _list.StateBounceBackEnable = true;
                            _list.MoveFocus("Left");
                        }
                    }
                    else if (curIndex == 1)
                    {
                        // Focus is about to land on item 0. The bar value is updated only if item
                        // 0 is partly off screen.
                        if (ItemOutsideScreen(0))
                        {
                            UpdateScrollBarValue();
                        }
                        _list.MoveFocus("Left");
                    }
                    else if (curIndex == _itemCount - 1)
                    {
                        // Leaving the last item: when a show-all button exists, it is told that
                        // focus is going away, and the list slides to -81.
                        if (ItemOutsideScreen(curIndex - 1))
                        {
                            UpdateScrollBarValue();
                        }
                        if (_hasShowAll)
                        {
                            if (_rightButton != null)
                            {
                                _rightButton.FocusGetAway();
                            }

                            MoveListTo(-81, false);
                        }
                        _list.MoveFocus("Left");
                    }
                    else
                    {
                        if (ItemOutsideScreen(curIndex - 1))
                        {
                            SAFLogger.Log(string.Format("item {0} is outside of screen", curIndex - 1));
                            UpdateScrollBarValue();
                        }
                        // A negative PositionX means the list was slid left for the right button.
                        // If the target item is off screen, the list returns to 0 and the right
                        // button is hidden.
                        if (_list.PositionX < 0)
                        {
                            SAFLogger.Log("check if need to move list.");
                            if (ItemOutsideScreen(curIndex - 1))
                            {
                                SAFLogger.Log("need to move list to 0");
                                if(_hasShowAll || _hasClearAll)
                                {
                                    if (_rightButton != null)
                                    {
                                        _rightButton.Opacity = 0;
                                    }
                                }
                                MoveListTo(0, false);
                            }
                        }
                        SAFLogger.Log("_list move focus left.");
                        _list.MoveFocus("Left");
                    }
                    break;
                case FocusPos.RightButton:
                    SAFLogger.Log("FocusPos.RightButton");
                    // MoveFocus returns false when the button has nowhere further left to go
                    // inside itself. Focus then returns to the list, which slides to -81.
                    if (!_rightButton.MoveFocus("Left"))
                    {
                        _rightButton.FocusOut();
                        ListFocusInAfterMove(-81);
                    }
                    else
                    {
                        SAFLogger.Log("RightButton move left.");
                    }
                    break;
                default:
                    SAFLogger.Log("No focus in this list.");
                    break;
            }
        }

        /// <summary>
        /// Mirror of HandleLeftKey. At the last item the list slides to -257 with show-all only, or
        /// -439 with both buttons, each corrected by GetCurrection. With clear-all alone there is
        /// no right button, so the list bounces back instead.
        /// </summary>
        private void HandleRightKey()
        {
            switch (_curFocus)
            {
                case FocusPos.LeftButton:
                    if (!_leftButton.MoveFocus("Right"))
                    {
                        _leftButton.FocusOut();
                        ListFocusInAfterMove(81);
                    }
                    else
                    {
                        SAFLogger.Log("LeftButton move right.");
                    }
                    break;

                case FocusPos.List:
                    int group, item;
                    _list.GetFocusItemIndex(out group, out item);
                    SAFLogger.Log("group = " + group + " index = " + item);
                    if (item == _itemCount - 1)
                    {
                        SAFLogger.Log("Last item of the list.");
                        if (_hasShowAll && !_hasClearAll)
                        {
                            _scrollBarDelayShowTimer.Stop();
                            _scrollBarShowTimer.Stop();
                            _scrollBar.Hide();
                            SetFocusToThis(FocusPos.RightButton);
                            // Example: if the last item is 700 wide when focused and 600 normally,
                            // GetCurrection returns 100 and the list slides to -157.
                            MoveListTo(-257 + GetCurrection(), false);
                            if (_rightButton != null)
                            {
                                _rightButton.FocusIn();
                            }
                        }
                        else if (_hasShowAll && _hasClearAll)
                        {
                            _scrollBarDelayShowTimer.Stop();
                            _scrollBarShowTimer.Stop();
                            _scrollBar.Hide();
                            SetFocusToThis(FocusPos.RightButton);
                            MoveListTo(-439 + GetCurrection(), false);
                            if (_rightButton != null)
                            {
                                _rightButton.FocusIn();
                            }
                        }
                        else
                        {
                            _list.StateBounceBackEnable = true;
                            _list.MoveFocus("Right");
                        }
                    }
                    else if (item == _itemCount - 2 && _hasShowAll)
                    {
                        // At the second-to-last item with show-all, no slide happens here;
                        // ListEvent slides the list to -81 once the last item gains focus.
                        if (ItemOutsideScreen(item + 1))
                        {
                            UpdateScrollBarValue();
                        }
                        _list.MoveFocus("Right");
                    }
                    else
                    {
                        if (ItemOutsideScreen(item + 1))
                        {
                            UpdateScrollBarValue();
                        }
                        if (item == 0)
                        {
                            // Leaving item 0 moves the list from its button-side position to 81
                            // and tells the left button that focus is going away.
                            MoveListTo(81, false);
                            if (_hasShowAll || _hasClearAll)
                            {
                                if (_leftButton != null)
                                {
                                    _leftButton.FocusGetAway();
                                }
                            }
                        }
                        // A positive PositionX means the list is slid right for the left button.
                        // An off-screen next item returns the list to 0 and hides the left button.
                        if (_list.PositionX > 0)
                        {
                            SAFLogger.Log("check if need to move list.");
                            if (ItemOutsideScreen(item + 1))
                            {
                                SAFLogger.Log("need to move list to 0");
                                if (_hasClearAll || _hasShowAll)
                                {
                                    if (_leftButton != null)
                                    {
                                        _leftButton.Opacity = 0;
                                    }
                                }
                                MoveListTo(0, false);
                            }
                        }
                        _list.MoveFocus("Right");
                    }
                    break;
                case FocusPos.RightButton:
                    // At the right edge of the right button, a bounce plays instead of a move.
                    if (!_rightButton.MoveFocus("Right"))
                    {
                        DoRightBounce();
                    }
                    else
                    {
                        SAFLogger.Log("RightButton move left.");
                    }
                    break;
                default:
                    SAFLogger.Log("_curFocus is incurrect " + _curFocus);
                    break;
            }
        }

        /// <summary>
        /// Handle up key.
        /// </summary>
        /// <returns>
        /// True in case of handled.
        /// </returns>
        public bool HandleUpKey()
        {
            SAFLogger.Log("");
            // The neighbour comes from SAFFocusMgr's rules. Returning false tells HandlKey that
            // the key was not consumed.
            if (SAFFocusMgr.GetInstance().GetNextItemRule(this, View.FocusDirection.Up) != null)
            {
                SAFLogger.Log("");
                FocusToNextView(SAFFocusMgr.GetInstance().GetNextItemRule(this, View.FocusDirection.Up));
                return true;
            }
            else
            {
                SAFLogger.Log("Up don't have view, not change focus.");
                return false;
            }
        }

        /// <summary>
        /// Handle down key.
        /// </summary>
        /// <returns>
        /// True in case of handled.
        /// </returns>
        public bool HandleDownKey()
        {
            SAFLogger.Log("");
            // Same flow as HandleUpKey, but it fetches the rule once and reuses the result.
            View nextView = SAFFocusMgr.GetInstance().GetNextItemRule(this, View.FocusDirection.Down);
            if (nextView != null)
            {
                SAFLogger.Log("Next view exist.");
                FocusToNextView(nextView);
                return true;
            }
            else
            {
                SAFLogger.Log("Down don't have view, not change focus.");
                return false;
            }
        }

        private int GetCurrection()
        {
            // Extra width the last displayed item gains when focused, read from the full bridge at
            // index _itemCount - 1 and truncated to int. Example: focused 700, normal 600 gives
            // 100, which the right-side slide targets add.
            float currection = _bridge.GetFocusedSize(0, _itemCount - 1).Width - _bridge.GetNormalSize(0, _itemCount - 1).Width;
            return (int)currection;
        }

        /// <summary>
        /// Parks the list as focus leaves. From item 0 the list goes to 81. With show-all and a
        /// visible right button it goes to -81 plus the correction; when both conditions hold, that
        /// second call wins, because MoveListTo restarts the animation. From a button, the button's
        /// away and out effects run and the list rests at 81 (left) or -81 plus the correction
        /// (right).
        /// </summary>
        private void PrepareFocusOut()
        {
            if (_curFocus == FocusPos.List)
            {
                SAFLogger.Log("Focusing on list.");
                int group, item;
                _list.GetFocusItemIndex(out group, out item);
                if (item == 0)
                {
                    MoveListTo(81, false);
                    if (_hasShowAll || _hasClearAll)
                    {
                        if (_leftButton != null)
                        {
                            _leftButton.FocusGetAway();
                        }
                    }
                }
                if (_hasShowAll)
                {
                    if (_rightButton != null && _rightButton.Opacity == 1.0f)
                    {
                        MoveListTo(-81 + GetCurrection(), false);
                        _rightButton.FocusGetAway();
                    }
                }
                _list.StateFakeFocusEnable = false;
            }
            else if (_curFocus == FocusPos.LeftButton)
            {
                _leftButton.FocusGetAway();
                _leftButton.FocusOut();
                MoveListTo(81, false);
            }
            else if (_curFocus == FocusPos.RightButton)
            {
                _rightButton.FocusGetAway();
                _rightButton.FocusOut();
                MoveListTo(-81 + GetCurrection(), false);
            }
        }

        private void FocusToNextView(View nextView)
        {
            // The type comparison is exact, so derived rows are not matched. A matching row is
            // first told the screen X of this row's focused centre, so it can focus the item below
            // or above; only then is focus handed over.
            if(nextView.GetType() == this.GetType())
            {
                SAFLogger.Log("Next view is SAFContentRow.");
                (nextView as SAFContentRow)?.SetFocusByScreenX(GetFocusItemMiddlePos());
            }
            SAFFocusMgr.GetInstance().SetFocus(nextView);
        }

        /// <summary>
        /// The group index is discarded; the row only ever uses group 0.
        /// </summary>
        private int GetFocusItemIndex()
        {
            int groupIndex, itemIndex;
            _list.GetFocusItemIndex(out groupIndex, out itemIndex);
            return itemIndex;
        }

        private void RowFocusGained(object sender, EventArgs e)
        {
            // Entering the row always resumes in the list at its current focus index.
            if ((sender as SAFContentRow) != this)
            {
                return;
            }
            SAFLogger.Log("RowFocusGained, set focus to list.");
            if (OnFocusGained != null)
            {
                OnFocusGained(this);
            }
            int itemIndex = GetFocusItemIndex();
            // If the right button was visible and focus is not on the last item, the list slides
            // back to -81. The scroll bar appears once the 300 ms delay timer fires.
            if (_hasShowAll)
            {
                if (_rightButton != null && _rightButton.Opacity == 1.0f)
                {
                    if (itemIndex != _itemCount - 1)
                    {
                        MoveListTo(-81, false);
                    }
                }
            }
            _scrollBarDelayShowTimer.Start();
            _list.StateFakeFocusEnable = true;
            _curFocus = FocusPos.List;
        }

        /// <summary>
        /// Signature of OnFocusGained, which RowFocusGained raises before moving focus into the
        /// list.
        /// </summary>
        public delegate void FocusIn(SAFContentRow source);

        //Focus  for row component, currently we only have row and side button in row.
        private enum FocusPos
        {
            /// <summary>
            /// NoFocus is the first member, so a new row's _curFocus starts here. OnFocusLost and
            /// Back also return it here.
            /// </summary>
            NoFocus,
            LeftButton,
            List,
            RightButton
        };
        
        /// <summary>
        /// Delay in ms before the first item bounces: 200 with both buttons, 100 with one, and -1
        /// with none. The bounce methods skip the item animation when the value is negative.
        /// </summary>
        private int GetListBounceDelay()
        {
            if (_hasClearAll && _hasShowAll)
            {
                return _bounceDuration;
            }
            else if (_hasShowAll || _hasClearAll)
            {
                return 100;
            }
            else
            {
                SAFLogger.Log("No item here, why you call bounce ?");
                return -1;
            }
        }

        private void DoLeftBounce()
        {
            // _bounceCount allows one bounce per key press. HandlKey resets it on key release, so
            // holding Left does not restart the animation.
            if (_bounceCount > 0)
            {
                return;
            }
            ++_bounceCount;
            _leftButton.DoBounceAni();
            int delay = GetListBounceDelay();
            if(delay < 0)
            {
                return;
            }
            int position = 0;
            int itemCount = 0;

            SAFLogger.Log("Total item count is : " + _itemCount);
            // Counts items from the start until the first one whose screen X exceeds 1920.
            // Unloaded items read as 0 and are counted.
            for (; itemCount < _itemCount; ++itemCount)
            {
                position = (int)GetItemScreenPositionX(itemCount);
                if (position > 1920)
                {
                    SAFLogger.Log("itemPos.X = " + position);
                    break;
                }
            }
            _bounceAni.Stop(Animation.EndActions.Discard);
            _bounceAni.Clear();
            SAFLogger.Log("Total " + itemCount + " items do left bounce animation");
            for (int i = 0; i < itemCount; ++i)
            {
                View item = _list.GetLoadedItemView(0, i) as View;
                if (item == null)
                {
                    SAFLogger.Log("item is null index = " + i);
                    continue;
                }
                // Staggered start: with both buttons, item i begins at 200 + 50 * i ms and eases
                // 10 pixels right over 200 ms. Item 2 therefore runs from 300 to 500 ms.
                int curDelay = i * _bounceDelay + delay;
                _bounceAni.AnimateTo(item, "PositionX", item.PositionX + _bounceMovePix, curDelay, _bounceDuration + curDelay);
            }
            _bounceAni.Play();
        }

        /// <summary>
        /// Walks from the last item down to index 1, counting. The first item found at a negative
        /// screen X is included and ends the walk. Example: with 8 items and item 5 at negative X,
        /// items 7, 6 and 5 are counted, so those three move 10 pixels left. If no item is
        /// negative, index 0 is never counted.
        /// </summary>
        private void DoRightBounce()
        {
            if (_bounceCount > 0)
            {
                return;
            }
            ++_bounceCount;
            _rightButton.DoBounceAni();
            int delay = GetListBounceDelay();
            if (delay < 0)
            {
                return;
            }
            int position = 0;
            int itemCount = 0;
            SAFLogger.Log("total item count = " + _itemCount);
            for (int i = _itemCount - 1; i > 0; --i, ++itemCount)
            {
                position = (int)GetItemScreenPositionX(i);
                if (position < 0)
                {
                    itemCount++;
                    SAFLogger.Log("itemPos.X = " + position);
                    break;
                }
            }
            _bounceAni.Stop(Animation.EndActions.Discard);
            _bounceAni.Clear();
            SAFLogger.Log("Total " + itemCount + " items do right bounce animation");
            for (int i = 0; i < itemCount; ++i)
            {
                View item = _list.GetLoadedItemView(0, _itemCount - 1 - i) as View;
                if (item == null)
                {
                    SAFLogger.Log("item is null index = " + i);
                    continue;
                }
                int curDelay = i * _bounceDelay + delay;
                _bounceAni.AnimateTo(item, "PositionX", item.PositionX - _bounceMovePix, curDelay, _bounceDuration + curDelay);
            }
            _bounceAni.Play();
        }

        private bool HandlKey(object source, View.KeyEventArgs e)
        {
            // Every key event, press or release, reaches the list while it has focus, before the
            // row handles the press itself.
            SAFLogger.Log(e.Key.State.ToString() + " " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Up)
            {
                // A key release re-arms the bounce guard used by DoLeftBounce and DoRightBounce.
                _bounceCount = 0;
            }
            if (_curFocus == FocusPos.List)
            {
                SAFLogger.Log("current focus is on list, send the key to LinearView.");
                _list.OnKey(e.Key);
            }

            if (e.Key.State == Key.StateType.Down)
            {
                SAFLogger.Log(string.Format("keyEventHandler : {0} KeyCode: {1}", e.Key.KeyPressedName, e.Key.KeyCode));
                switch (e.Key.KeyPressedName)
                {
                    // Voice control repeats the right or left handling step times, with the action
                    // and step read from Vconf. An unknown action does nothing, but the key still
                    // counts as handled.
                    case "XF86VoiceControl":
                        string action = Vconf.GetString("memory/voice-app/voice_control_action");
                        int step = 0;
                        Vconf.GetInt("memory/voice-app/voice_control_number", out step);
                        SAFLogger.Log("action=" + action + " step=" + step);
                        switch (action)
                        {
                            case "MOVE_RIGHT_BY_N":
                                for (int i = 0; i < step; ++i)
                                {
                                    HandleRightKey();
                                }
                                break;
                            case "MOVE_LEFT_BY_N":
                                for (int i = 0; i < step; ++i)
                                {
                                    HandleLeftKey();
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case "Return":
                        SAFLogger.Log("Enter key pressed");
                        // A button press reports that button's current focus type and no model. A
                        // list press reports FocusType.Content with the full bridge's data at the
                        // focused index; this matches because the displayed items are a prefix of
                        // the full data.
                        if (OnItemPressed != null)
                        {
                            if (_curFocus == FocusPos.LeftButton)
                            {
                                SAFLogger.Log("");
                                var buttonType = _leftButton.GetCurrentFocus();
                                OnItemPressed(this, buttonType, null, 0, e);
                            }
                            else if (_curFocus == FocusPos.RightButton)
                            {
                                SAFLogger.Log("");
                                var buttonType = _rightButton.GetCurrentFocus();
                                OnItemPressed(this, buttonType, null, 0, e);
                            }
                            else if (_curFocus == FocusPos.List)
                            {
                                SAFLogger.Log("");
                                int group, index;
                                _list.GetFocusItemIndex(out group, out index);
                                var modelBase = _bridge.GetData(index, group);
                                OnItemPressed(this, FocusType.Content, modelBase as ModelBase, index, e);
                            }
                            else
                            {
                                SAFLogger.Log("There is no focus.");
                            }
                        }
                        else
                        {
                            SAFLogger.Log("OnItemPressed is null");
                        }
                        break;

                    case "XF86Back":
                        SAFLogger.Log("SAFContentRow got back key, set to no focus.");
                        // Back parks the list, clears _curFocus and returns false, leaving the key
                        // unconsumed for handlers further up.
                        PrepareFocusOut();
                        _curFocus = FocusPos.NoFocus;
                        return false;

                    case "Left":
                        SAFLogger.Log("Left key.");
                        HandleLeftKey();
                        break;

                    case "Right":
                        SAFLogger.Log("Right key.");
                        HandleRightKey();
                        break;

                    case "Up":
                        SAFLogger.Log("Up key");
                        return HandleUpKey();

                    case "Down":
                        SAFLogger.Log("Down key");
                        return HandleDownKey();

                    default:
                        return false;
                }
                // Return, Left, Right and voice keys are consumed. Up and Down return whether a
                // neighbour took focus, and key releases return false.
                return true;
            }
            return false;
        }

        private void OnLeftButtonFocusChange(SideButton.SideButtonFocusType type)
        {
            // Translates the left button's eight focus notifications into the Left values of
            // FocusChangeType, always with index 0. Nothing is raised while no listener is set.
            if(OnFocusChanged == null)
            {
                SAFLogger.Log("In OnLeftButtonFocusChange, OnFocusChanged is null");
                return;
            }
            switch (type)
            {
                case SideButton.SideButtonFocusType.ShowAllFocusInBegin:
                    SAFLogger.Log("LeftShowAllFocusInStart");
                    OnFocusChanged(this, FocusChangeType.LeftShowAllFocusInStart, 0);
                    break;
                case SideButton.SideButtonFocusType.ShowAllFocusInEnd:
                    SAFLogger.Log("LeftShowAllFocusInEnd");
                    OnFocusChanged(this, FocusChangeType.LeftShowAllFocusInEnd, 0);
                    break;
                case SideButton.SideButtonFocusType.ShowAllFocusOutBegin:
                    SAFLogger.Log("LeftShowAllFocusOutStart");
                    OnFocusChanged(this, FocusChangeType.LeftShowAllFocusOutStart, 0);
                    break;
                case SideButton.SideButtonFocusType.ShowAllFocusOutEnd:
                    SAFLogger.Log("LeftShowAllFocusOutEnd");
                    OnFocusChanged(this, FocusChangeType.LeftShowAllFocusOutEnd, 0);
                    break;
                case SideButton.SideButtonFocusType.ClearAllFocusInBegin:
                    SAFLogger.Log("LeftClearAllFocusInStart");
                    OnFocusChanged(this, FocusChangeType.LeftClearAllFocusInStart, 0);
                    break;
                case SideButton.SideButtonFocusType.ClearAllFocusInEnd:
                    SAFLogger.Log("LeftClearAllFocusInEnd");
                    OnFocusChanged(this, FocusChangeType.LeftClearAllFocusInEnd, 0);
                    break;
                case SideButton.SideButtonFocusType.ClearAllFocusOutBegin:
                    SAFLogger.Log("LeftClearAllFocusOutStart");
                    OnFocusChanged(this, FocusChangeType.LeftClearAllFocusOutStart, 0);
                    break;
                case SideButton.SideButtonFocusType.ClearAllFocusOutEnd:
                    SAFLogger.Log("LeftClearAllFocusOutEnd");
                    OnFocusChanged(this, FocusChangeType.LeftClearAllFocusOutEnd, 0);
                    break;
            }
        }

        private void OnRightButtonFocusChange(SideButton.SideButtonFocusType type)
        {
            // Same mapping as OnLeftButtonFocusChange, but into the Right values.
            if (OnFocusChanged == null)
            {
                SAFLogger.Log("In OnRightButtonFocusChange, OnFocusChanged is null");
                return;
            }
            switch (type)
            {
                case SideButton.SideButtonFocusType.ShowAllFocusInBegin:
                    SAFLogger.Log("RightShowAllFocusInStart");
                    OnFocusChanged(this, FocusChangeType.RightShowAllFocusInStart, 0);
                    break;
                case SideButton.SideButtonFocusType.ShowAllFocusInEnd:
                    SAFLogger.Log("RightShowAllFocusInEnd");
                    OnFocusChanged(this, FocusChangeType.RightShowAllFocusInEnd, 0);
                    break;
                case SideButton.SideButtonFocusType.ShowAllFocusOutBegin:
                    SAFLogger.Log("RightShowAllFocusOutStart");
                    OnFocusChanged(this, FocusChangeType.RightShowAllFocusOutStart, 0);
                    break;
                case SideButton.SideButtonFocusType.ShowAllFocusOutEnd:
                    SAFLogger.Log("RightShowAllFocusOutEnd");
                    OnFocusChanged(this, FocusChangeType.RightShowAllFocusOutEnd, 0);
                    break;
                case SideButton.SideButtonFocusType.ClearAllFocusInBegin:
                    SAFLogger.Log("RightClearAllFocusInStart");
                    OnFocusChanged(this, FocusChangeType.RightClearAllFocusInStart, 0);
                    break;
                case SideButton.SideButtonFocusType.ClearAllFocusInEnd:
                    SAFLogger.Log("RightClearAllFocusInEnd");
                    OnFocusChanged(this, FocusChangeType.RightClearAllFocusInEnd, 0);
                    break;
                case SideButton.SideButtonFocusType.ClearAllFocusOutBegin:
                    SAFLogger.Log("RightClearAllFocusOutStart");
                    OnFocusChanged(this, FocusChangeType.RightClearAllFocusOutStart, 0);
                    break;
                case SideButton.SideButtonFocusType.ClearAllFocusOutEnd:
                    SAFLogger.Log("RightClearAllFocusOutEnd");
                    OnFocusChanged(this, FocusChangeType.RightClearAllFocusOutEnd, 0);
                    break;
            }
        }
        
        private void CreateSideButton()
        {
            // Button style follows the two flags. Both gives LeftBoth and RightBoth; show-all only
            // gives LeftShowAll and RightShowAll; clear-all only gives a left clear-all button and
            // no right one; neither creates no buttons. Callers dispose the earlier buttons first,
            // because these fields are overwritten.
            if (_hasShowAll && _hasClearAll) //CASE1:HAS Clear All and Show All
            {
                SAFLogger.Log("Has ClearAll and ShowAll");
                _leftButton = new SideButton(ButtonStyle.LeftBoth, _highContrast, _enlarge, _showAllText, _clearAllText, _ttsShowAll, _ttsClearAll);
                _rightButton = new SideButton(ButtonStyle.RightBoth, _highContrast, _enlarge, _showAllText, _clearAllText, _ttsShowAll, _ttsClearAll);
            }
            else if (_hasShowAll && !_hasClearAll)
            {
                SAFLogger.Log("Only has ShowAll");
                _leftButton = new SideButton(ButtonStyle.LeftShowAll, _highContrast, _enlarge, _showAllText, _clearAllText, _ttsShowAll, _ttsClearAll);
                _rightButton = new SideButton(ButtonStyle.RightShowAll, _highContrast, _enlarge, _showAllText, _clearAllText, _ttsShowAll, _ttsClearAll);
            }
            else if (!_hasShowAll && _hasClearAll)
            {
                SAFLogger.Log("Only has ClearAll");
                _leftButton = new SideButton(ButtonStyle.LeftClearAll, _highContrast, _enlarge, _showAllText, _clearAllText, _ttsShowAll, _ttsClearAll);
            }
            if (_hasShowAll && _rightButton != null)
            {
                // Vertical placement from the image height. With the default of 285: 142.5 - 60 -
                // 22.5 = 60.
                var middle = _imageHeight / 2f;
                _rightButton.OnFocusChange += OnRightButtonFocusChange;
                _rightButton.Position2D = new Position2D(1839, (int)(middle - 60.0f - 22.5f));
                Add(_rightButton);
            }
            if ((_leftButton != null) && (_hasClearAll || _hasShowAll)) //ShowAll button must exist
            {
                _leftButton.OnFocusChange += OnLeftButtonFocusChange;
                var middle = _imageHeight / 2f;
                _leftButton.Position2D = new Position2D(0, (int)(middle - 60.0f - 22.5f));
                _leftButton.Name = Name + ".LeftButton";
                Add(_leftButton);
            }
            SAFLogger.Log(string.Format("_list.PositionX = {0}", _list.PositionX));
            // Visibility follows the list's current slide. Right of 0 shows only the left button,
            // left of 0 shows only the right one, and at exactly 0 both stay hidden.
            if (_list.PositionX > 0)
            {
                if (_leftButton != null)
                {
                    _leftButton.Opacity = 1;
                }
                if (_rightButton != null)
                {
                    _rightButton.Opacity = 0;
                }
            }
            else if (_list.PositionX < 0)
            {
                if (_leftButton != null)
                {
                    _leftButton.Opacity = 0;
                }
                if (_rightButton != null)
                {
                    _rightButton.Opacity = 1;
                }
            }
            else
            {
                if (_leftButton != null)
                {
                    _leftButton.Opacity = 0;
                }
                if (_rightButton != null)
                {
                    _rightButton.Opacity = 0;
                }
            }
            // The buttons go below their siblings, while Create raised the list to the top.
            if (_leftButton != null)
            {
                _leftButton.LowerToBottom();
            }
            if (_rightButton != null)
            {
                _rightButton.LowerToBottom();
            }
        }

        private void Create()
        {
            SAFLogger.Log("Create SAFContentRow");
            // The list starts at (81, -44) with width 1920 and height _itemHeight. Its list events
            // and its own focus gains are routed back to this row.
            _list = new LinearView(_linearAttr, _selfBridge);
            _list.Position2D = new Position2D(81, -44);
            _list.Size2D = new Size2D(1920, _itemHeight);
            _list.Focusable = true;
            _list.Name = Name + ".List";
            _list.LinearViewEvent += ListEvent;
            _list.FocusGained += OnListRealFocusGained;
            _list.FocusRangeWidth = 81;
            SAFLogger.Log("LinearView.Name = " + _list.Name);
            _list.RaiseToTop();
            Add(_list);
            SAFLogger.Log("Now SetBridge");
            _list.SetBridge(_selfBridge);
            _list.BackgroundColor = new Tizen.NUI.Color(0.5f, 0.5f, 0.5f, 0.01f);
            _list.StateClipEnable = false;
            // CreateSideButton runs last, because it reads _list.PositionX to set the initial
            // button visibility.
            CreateSideButton();
        }

        private void OnListRealFocusGained(object sender, EventArgs e)
        {
            SAFLogger.Log("_list got real focus.");
            // If NUI focus lands on the inner list, it is moved to the row, so keys keep going
            // through HandlKey.
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(this);
        }

        private void ListEvent(object sender, LinearView.ListEventArgs e)
        {
            SAFLogger.Log(" [EventType] : " + e.EventType);
            // e.param[1] carries the item index. When focus enters item 0, the left button is
            // brought close and shown, and the list slides to 81. On the last item of a show-all
            // row, the right button is shown and the list slides to -81; without show-all, the
            // list returns to 0 if the first item is unloaded or starts left of X 81.
            switch (e.EventType)
            {
                case LinearView.ListEventType.ITEM_FOCUS_IN_START:
                    SAFLogger.Log("ItemFocusInStart index = " + e.param[1]);
                    if (_list == null)
                    {
                        SAFLogger.Log("_list is null.");
                        break;
                    }
                    int itemCount = _list.GetItemCount(0);
                    SAFLogger.Log(string.Format("itemCount is {0}", itemCount));
                    if (e.param[1] == 0)
                    {
                        if (_hasShowAll || _hasClearAll)
                        {
                            SAFLogger.Log("has showall or clearall");
                            if (_leftButton != null)
                            {
                                _leftButton.FocusGetClose();
                                _leftButton.Opacity = 1;
                            }
                            else
                            {
                                SAFLogger.Log("_leftButton is null");
                            }
                            if (_rightButton != null)
                            {
                                _rightButton.Opacity = 0;
                            }
                            else
                            {
                                SAFLogger.Log("_rightButton is null");
                            }
                        }
                        MoveListTo(81, false);
                        SAFLogger.Log(string.Format("move title and list to {0}", 81));
                    }
                    else if (e.param[1] == itemCount - 1)
                    {
                        if (_hasShowAll)
                        {
                            SAFLogger.Log("showall exist.");
                            if (_rightButton != null)
                            {
                                _rightButton.FocusGetClose();
                                _rightButton.Opacity = 1;
                            }
                            else
                            {
                                SAFLogger.Log("_rightButton is null");
                            }
                            if (_leftButton != null)
                            {
                                _leftButton.Opacity = 0;
                            }
                            else
                            {
                                SAFLogger.Log("_leftButton is null");
                            }
                            MoveListTo(-81, false);
                            SAFLogger.Log(string.Format("move list to {0}, move title to {1}", -81, 81));
                        }
                        else
                        {
                            SAFLogger.Log("showall not exist.");
                            var firstItem = _list.GetLoadedItemView(0, 0) as View;
                            SAFLogger.Log(string.Format("firstItem = {0}", firstItem));
                            if(firstItem == null || firstItem.ScreenPosition.X < 81)
                            {
                                MoveListTo(0);
                                SAFLogger.Log("move list to 0");
                            }
                        }
                    }
                    else
                    {
                        SAFLogger.Log(string.Format("move title to {0}", 81));
                    }
                    SAFLogger.Log("check if delegate exist.");
                    if (OnItemFocusChange != null)
                    {
                        OnItemFocusChange(this, ItemFocusChangeType.ItemFocusInStart, e.param[1]);
                        SAFLogger.Log("OnItemFocusChange.Invoke");
                    }
                    if (OnFocusChanged != null)
                    {
                        OnFocusChanged(this, FocusChangeType.ItemFocusInStart, e.param[1]);
                        SAFLogger.Log("OnFocusChanged.Invoke");
                    }
                    SAFLogger.Log("show scroll bar.");
                    // The bar is delayed at both ends, where the list also slides; inner items
                    // show it at once. ShowScrollBar still waits if the delay timer is already
                    // running.
                    if (e.param[1] == 0 || e.param[1] == itemCount-1)
                    {
                        _scrollBarDelayShowTimer.Start();
                    }
                    else
                    {
                        ShowScrollBar();
                    }
                    if (_scrollBar)
                    {
                        int groupIndex1, itemIndex1;
                        _list.GetFocusItemIndex(out groupIndex1, out itemIndex1);
                        bool needUpdateValue = false;
                        // At the first item or the last displayed item, the value is snapped to
                        // MinValue or MaxValue if it is not already there.
                        if (itemIndex1 == 0)
                        {
                            if (_scrollBar.CurrentValue != _scrollBar.MinValue)
                            {
                                needUpdateValue = true;
                            }
                        }
                        else if (itemIndex1 == _showItemCount - 1)
                        {
                            if (_scrollBar.CurrentValue != _scrollBar.MaxValue)
                            {
                                needUpdateValue = true;
                            }
                        }
                        if (needUpdateValue)
                        {
                            UpdateScrollBarValue();
                        }
                    }
                    SAFLogger.Log("item focusInBegin finish");
                    break;

                case LinearView.ListEventType.ITEM_FOCUS_IN_END:
                    SAFLogger.Log("ItemFocusInEnd index = " + e.param[1]);
                    if (OnItemFocusChange != null)
                    {
                        OnItemFocusChange(this, ItemFocusChangeType.ItemFocusInEnd, e.param[1]);
                    }
                    if (OnFocusChanged != null)
                    {
                        OnFocusChanged(this, FocusChangeType.ItemFocusInEnd, e.param[1]);
                        SAFLogger.Log("OnFocusChanged.Invoke");
                    }
                    break;

                case LinearView.ListEventType.ITEM_FOCUS_OUT_START:
                    SAFLogger.Log("ItemFocusOutStart index = " + e.param[1]);
                    if (OnItemFocusChange != null)
                    {
                        OnItemFocusChange(this, ItemFocusChangeType.ItemFocusOutStart, e.param[1]);
                    }
                    if (OnFocusChanged != null)
                    {
                        OnFocusChanged(this, FocusChangeType.ItemFocusOutStart, e.param[1]);
                        SAFLogger.Log("OnFocusChanged.Invoke");
                    }
                    break;

                case LinearView.ListEventType.ITEM_FOCUS_OUT_END:
                    SAFLogger.Log("ItemFocusOutEnd index = " + e.param[1]);
                    if (OnItemFocusChange != null)
                    {
                        OnItemFocusChange(this, ItemFocusChangeType.ItemFocusOutEnd, e.param[1]);
                    }
                    if (OnFocusChanged != null)
                    {
                        OnFocusChanged(this, FocusChangeType.ItemFocusOutEnd, e.param[1]);
                        SAFLogger.Log("OnFocusChanged.Invoke");
                    }
                    break;
            }
        }

        private bool NeedScrollBar()
        {
            // Adds up normal widths plus spacing over the full bridge, then the focus growth of
            // the widest item, then 81, and compares the total with 1920. Example: three 600-wide
            // items with spacing 2 total 1806; a focused width of 700 adds 100 to reach 1906; plus
            // 81 is 1987, over 1920, so a bar is needed. Two such items give 1385, so no bar.
            int count = _bridge.GetItemCount(0);
            if (count <= 0)
            {
                SAFLogger.Log("itemCount is <= 0, no need to add scroll bar.");
                return false;
            }
            int totalLength = 0;
            int widthOfItemFocused = -1;
            int indexOfWidestItem = -1;
            for (int i = 0; i < count; ++i)
            {
                var size = _bridge.GetNormalSize(0, i);
                totalLength += (int)size.Width + _linearAttr.ItemSpacing;
                if ((int)size.Width > widthOfItemFocused)
                {
                    widthOfItemFocused = (int)size.Width;
                    indexOfWidestItem = i;
                }
            }
            if ((widthOfItemFocused == -1) || (indexOfWidestItem == -1))
            {
                return false;
            }
            totalLength += (int)(_bridge.GetFocusedSize(0, indexOfWidestItem).Width - _bridge.GetNormalSize(0, indexOfWidestItem).Width);
            if (totalLength + 81 > 1920)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void CreateScrollBar()
        {
            SAFLogger.Log("CreateScrollBar");
            // The bar is created on first need with range 0 to 100 at X 81; later calls only
            // resize the thumb. When a bar is no longer needed, the hide timer is stopped and the
            // bar is removed and disposed.
            if (NeedScrollBar())
            {
                SAFLogger.Log("Need scrollbar");
                if(!_scrollBar)
                {
                    _scrollBar = new ScrollBar("C_ScrollBar_WhiteH");
                    _scrollBar.MinValue = 0;
                    _scrollBar.MaxValue = 100;
                    _scrollBar.Duration = 300;
                    _scrollBar.Size2D = new Size2D(SAFContentRowOSD.SCROLL_BAR_WIDTH, SAFContentRowOSD.SCROLL_BAR_HEIGHT);
                    float focusedHeight = _bridge.GetFocusedSize(0, 0).Height;
                    float normalHeight = _bridge.GetNormalSize(0, 0).Height;
                    // The bar sits one pixel below half the focus growth. Example: focused height
                    // 320 and normal 285 give 17.5 + 285 + 1 = 303.5, truncated to 303.
                    float positionY = (focusedHeight - normalHeight) / 2 + normalHeight + 1;
                    _scrollBar.Position = new Position(81.0f, (int)positionY, 0);
                    int thumbWidth = GetScrollBarThumbWidth();
                    _scrollBar.ThumbSize = new Tizen.NUI.Size(thumbWidth, 3, 0);
                    _scrollBar.CurrentValue = 0;
                    Add(_scrollBar);
                    _scrollBar.LowerToBottom();
                    _scrollBar.Hide();
                }
                else
                {
                    int thumbWidth = GetScrollBarThumbWidth();
                    _scrollBar.ThumbSize = new Tizen.NUI.Size(thumbWidth, 3, 0);
                }
                SAFLogger.Log("show scrollbar");
            }
            else
            {
                SAFLogger.Log("do not need scrollbar");
                if (_scrollBar)
                {
                    SAFLogger.Log("destroy current scrollbar.");
                    if (_scrollBarShowTimer != null && _scrollBarShowTimer.IsRunning())
                    {
                        _scrollBarShowTimer.Stop();
                    }
                    _scrollBar.Hide();
                    Remove(_scrollBar);
                    _scrollBar.Dispose();
                    _scrollBar = null;
                }
            }
        }

        /// <summary>
        /// Thumb width is the bar width times the share of displayed items that fit on screen. The
        /// sum starts at 81; item 0 adds its focused width and later items their normal width, and
        /// an item fits while the sum stays at or below 1920. Example: 781 after item 0, plus
        /// spacing 2, then 1383 after item 1, then 1985 stops; with _showItemCount 6 the width is
        /// SCROLL_BAR_WIDTH * 2 / 6 in integer arithmetic.
        /// </summary>
        private int GetScrollBarThumbWidth()
        {
            if(_list != null && _bridge != null)
            {
                SAFLogger.Log("list item count = " + _list.GetItemCount(0) + " _showItemCount = " + _showItemCount);
                int itemsOnScreen = 0;
                int sum = 81;
                for (int i = 0; i < _list.GetItemCount(0); ++i)
                {
                    if (i == 0)
                    {
                        sum += (int)_bridge.GetFocusedSize(0, i).Width;
                    }
                    else
                    {
                        sum += (int)_bridge.GetNormalSize(0, i).Width;
                    }
                    if (sum <= 1920)
                    {
                        ++itemsOnScreen;
                    }
                    else
                    {
                        break;
                    }
                    sum += _linearAttr.ItemSpacing;
                }
                if(itemsOnScreen > _showItemCount)
                {
                    itemsOnScreen = _showItemCount;
                }
                SAFLogger.Log("itemsOnScreen = " + itemsOnScreen);
                return SAFContentRowOSD.SCROLL_BAR_WIDTH * itemsOnScreen / _showItemCount;
            }
            else
            {
                SAFLogger.Log("_list is null.");
                return 100;
            }
        }

        private bool OnHideScrollBar(object source, Timer.TickEventArgs e)
        {
            // The timer stops itself here, so the bar fades once per ShowScrollBar even though the
            // handler returns true.
            _scrollBarShowTimer.Stop();
            if (_scrollBar)
            {
                _scrollBar.HideWithAnimation("Basic", 0, 500, 1, 0, "Out");
            }
            return true;
        }

        private void ShowScrollBar()
        {
            // Skipped while the delay timer runs; OnScrollBarDelayShow stops that timer and then
            // calls back in. Each show restarts the one-second hide timer.
            if (!_scrollBarDelayShowTimer.IsRunning())
            {
                if (_scrollBar)
                {
                    SAFLogger.Log("_scrollBarDelayShowTimer not running.");
                    _scrollBar.ShowWithAnimation("Basic", 0, 500, 0, 1, "Elastic");
                    _scrollBarShowTimer.Start();
                }
            }
            else
            {
                SAFLogger.Log("_scrollBarDelayShowTimer is running.");
            }
        }

        private void UpdateScrollBarValue()
        {
            // The value is the focused index as a percentage of the last displayed index. Example:
            // index 3 with _showItemCount 6 gives 100 * 3 / 5 = 60. With one or no displayed
            // items, the value is left unchanged.
            if(_scrollBar != null && _list != null && _showItemCount > 1)
            {
                int group, index;
                _list.GetFocusItemIndex(out group, out index);
                uint barValue = (uint)(100 * index / (_showItemCount-1));
                SAFLogger.Log(string.Format("barValue = {0}, index = {1}, _showItemCount = {2}", barValue, index, _showItemCount));
                _scrollBar.SetCurrentValue(barValue, true);
            }
        }

        private bool ItemOutsideScreen(int index)
        {
            SAFLogger.Log("Now checking if " + index + "'s item outside screen");
            // Returns true when the loaded item's screen X is negative or its right edge, using
            // the normal width, passes 1920. Unloaded items and bad indexes count as on screen.
            if(_list == null || index < 0 || index >= _list.GetItemCount(0))
            {
                SAFLogger.Log("input param not currect");
                return false;
            }
            Position2D itemPosition = null;
            View loadedItem = _list.GetLoadedItemView(0, index) as View;
            if (loadedItem!= null)
            {
                itemPosition = (Position2D)loadedItem.ScreenPosition;
            }

            var itemSize = _bridge.GetNormalSize(0, index);
            if (itemPosition != null && itemSize != null)
            {
                SAFLogger.Log("item position.X = " + itemPosition.X);
                SAFLogger.Log("item Width = " + itemSize.Width);
                return (itemPosition.X < 0) || (itemPosition.X + itemSize.Width > 1920);
            }
            else
            {
                return false;
            }
        }

        private float GetItemScreenPositionX(int index)
        {
            // Returns 0 for unloaded items and bad indexes, which the bounce counters then treat
            // as on screen.
            if (_list == null || index < 0 || index >= _list.GetItemCount(0))
            {
                SAFLogger.Log("input is not currect.");
                return 0.0f;
            }
            View loadedItem = _list.GetLoadedItemView(0, index) as View;
            if (loadedItem != null)
            {
                return loadedItem.ScreenPosition.X;
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// Set title color to high-contrast on state.
        /// Typical usage:(Called by app side. Such as menu.)
        /// in Accessibility.cs:
        /// void OnAeigisAccessibilityHighContrastOn()
        /// {
        ///     if(currentInstanceOfSafContentRow != null)
        ///     {
        ///         currentInstanceOfSafContentRow.SetHighContrastOn();
        ///     }
        ///     ............
        /// }
        /// </summary>
        public void SetHighContrastOn()
        {
            // Precedence differs from AttachTitle: a custom high-contrast color beats a caller-set
            // color, and the default applies only if neither exists. _highContrast itself is not
            // changed here; OnHighContrastChanged sets it.
            if (_listTitle != null)
            {
                if (_highContrastOnColor != null)
                {
                    _listTitle.TextColor = _highContrastOnColor;
                }
                else if(_userColor != null)
                {
                    _listTitle.TextColor = _userColor;
                }
                else
                {
                    _listTitle.TextColor = SAFContentRowOSD.R_WHITETEXT_TITLE2_COLOR;
                }
                SetTitleOutLine();
            }
            if (_leftButton != null)
            {
                _leftButton.SetHighContrastOn();
            }
            if (_rightButton != null)
            {
                _rightButton.SetHighContrastOn();
            }
        }
        
        /// <summary>
        /// Set title color to high-contrast off state.
        /// Typical usage:(Called by app side. Such as menu.)
        /// in Accessibility.cs:
        /// void OnAeigisAccessibilityHighContrastOff()
        /// {
        ///     if(currentInstanceOfSafContentRow != null)
        ///     {
        ///         currentInstanceOfSafContentRow.SetHighContrastOff();
        ///     }
        ///     ............
        /// }
        /// </summary>
        public void SetHighContrastOff()
        {
            // Mirror of SetHighContrastOn, using the custom off color, then the caller's color,
            // then the dark default.
            if (_listTitle != null)
            {
                if (_highContrastOffColor != null)
                {
                    _listTitle.TextColor = _highContrastOffColor;
                }
                else if(_userColor != null)
                {
                    _listTitle.TextColor = _userColor;
                }
                else
                {
                    _listTitle.TextColor = SAFContentRowOSD.R_BLACKTEXT_TITLE2_COLOR;
                }
                SetTitleOutLine();
            }
            if (_leftButton != null)
            {
                _leftButton.SetHighContrastOff();
            }
            if (_rightButton != null)
            {
                _rightButton.SetHighContrastOff();
            }
        }

        /// <summary>
        /// Set font enlarge to bigger state.
        /// Typical usage:(Called by app side. Such as menu.)
        /// in Accessibility.cs:
        /// void OnAeigisAccessibilityEnlargeOn()
        /// {
        ///     if(currentInstanceOfSafContentRow != null)
        ///     {
        ///         currentInstanceOfSafContentRow.SetEnlargeOn();
        ///     }
        ///     ............
        /// }
        /// </summary>
        public void SetEnlargeOn()
        {
            // Updates the title and the current buttons only. _enlarge, which AttachTitle and
            // CreateSideButton read, is set by OnEnlargeChanged, so calling this directly does not
            // affect buttons created later.
            if (_listTitle != null)
            {
                _listTitle.PointSize = 36;
                _listTitle.Size2D = new Size2D(1839, SAFContentRowOSD.TITLE_HEIGHT_ENLARGE);
            }
            if (_leftButton != null)
            {
                _leftButton.SetEnlargeOn();
            }
            if (_rightButton != null)
            {
                _rightButton.SetEnlargeOn();
            }
        }
        
        /// <summary>
        /// Set font enlarge to smaller state.
        /// Typical usage:(Called by app side. Such as menu.)
        /// in Accessibility.cs:
        /// void OnAeigisAccessibilityEnlargeOff()
        /// {
        ///     if(currentInstanceOfSafContentRow != null)
        ///     {
        ///         currentInstanceOfSafContentRow.SetEnlargeOff();
        ///     }
        ///     ............
        /// }
        /// </summary>
        public void SetEnlargeOff()
        {
            // Mirror of SetEnlargeOn, restoring point size 30 and the normal title height on the
            // title and current buttons.
            if (_listTitle != null)
            {
                _listTitle.PointSize = 30;
                _listTitle.Size2D = new Size2D(1839, SAFContentRowOSD.TITLE_HEIGHT);
            }
            if (_leftButton != null)
            {
                _leftButton.SetEnlargeOff();
            }
            if (_rightButton != null)
            {
                _rightButton.SetEnlargeOff();
            }
        }

        private LinearView _list;
        private SideButton _leftButton;
        private SideButton _rightButton;
        /// <summary>
        /// _bridge holds every item; _selfBridge holds what the list shows, either the same data or
        /// a leading copy.
        /// </summary>
        private LinearBridge _bridge;
        private SelfBridge _selfBridge;
        private bool _hasClearAll;
        /// <summary>
        /// _hasClearAll is fixed by the constructor, while _hasShowAll is recomputed after every
        /// data change.
        /// </summary>
        private bool _hasShowAll;
        private bool _highContrast = false;
        private bool _enlarge = false;
        private FocusPos _curFocus;
        /// <summary>
        /// Keys watched by InitAccessibility and read through GetVconfBool.
        /// </summary>
        private readonly string VConfHighContrast = "db/menu/system/accessibility/highcontrast";
        private readonly string VConfEnlarge = "db/menu/system/accessibility/focuszoom";
        private Animation _bounceAni;
        private int _imageHeight;
        private String _showAllText = "";
        private String _clearAllText = "";
        private String _ttsShowAll = "";
        private String _ttsClearAll;
        /// <summary>
        /// Non-zero after a bounce until the next key release.
        /// </summary>
        private int _bounceCount = 0;
        private ViewModelBase viewModel;
        private LinearView.Attributes _linearAttr;
        private Color _userColor = null;
        private Color _highContrastOnColor = null;
        private Color _highContrastOffColor = null;
        /// <summary>
        /// Shared by every row and used only to build unique names.
        /// </summary>
        private static int _instanceCount = 0;

        /// <summary>
        /// Bounce timing in ms: 50 between items and 200 per item, with a 10-pixel move.
        /// </summary>
        private const int _bounceDelay = 50;
        private const int _bounceMovePix = 10;
        private const int _bounceDuration = 200;

        /// <summary>
        /// Retry interval for SetFocusTo while items report no screen position.
        /// </summary>
        private Timer _delaySetFocusTimer = new Timer(300);
        private int _delaySetFocusIndex = 0;

        private PropertyMap _titleOutlineMap = null;
        /// <summary>
        /// Event from SAFContentRow, provide item data if need.
        /// This event exits if user pressed ok.
        /// </summary>
        public ItemPressed OnItemPressed;

        /// <summary>
        /// Event from SAFContentRow, raised when the row gains focus.
        /// </summary>
        public FocusIn OnFocusGained;

        /// <summary>
        /// Event from SAFContentRow item focus change, you can use this event to enable Seal SDK's HandleOnExitType.
        /// this event have 4 type:
        /// ItemFocusInStart	-	Current item's focus in animation has started.
        /// ItemFocusInEnd		-	Current item's focus in animation has finished.
        /// ItemFocusOutStart	-	Current item's focus out animation has started.
        /// ItemFocusOutEnd		-	Current item's focus out animation has finished.
        /// </summary>
        public ItemFocusChange OnItemFocusChange;

        /// <summary>
        /// Event from SAFContentRow all focus change, you can use this event to  Seal SDK's HandleOnExitType and SAF Ooobe.
        /// this event have 20 type:
        /// ItemFocusInStart				-	Current item's focus in animation has started.
        /// ItemFocusInEnd					-	Current item's focus in animation has finished.
        /// ItemFocusOutStart				-	Current item's focus out animation has started.
        /// ItemFocusOutEnd					-	Current item's focus out animation has finished.
        /// LeftShowAllFocusInStart			-	Left button's ShowAll focus in animation has started.
        /// LeftShowAllFocusInEnd			-	Left button's ShowAll focus in animation has finished.
        /// LeftShowAllFocusOutStart		-	Left button's ShowAll focus out animation has started.
        /// LeftShowAllFocusOutEnd			-	Left button's ShowAll focus out animation has finished.
        /// LeftClearAllFocusInStart		-	Left button's ClearAll focus in animation has started.
        /// LeftClearAllFocusInEnd			-	Left button's ClearAll focus in animation has finished.
        /// LeftClearAllFocusOutStart		-	Left button's ClearAll focus out animation has started.
        /// LeftClearAllFocusOutEnd			-	Left button's ClearAll focus out animation has finished.
        /// RightShowAllFocusInStart		-	Right button's ShowAll focus in animation has started.
        /// RightShowAllFocusInEnd			-	Right button's ShowAll focus in animation has finished.
        /// RightShowAllFocusOutStart		-	Right button's ShowAll focus out animation has started.
        /// RightShowAllFocusOutEnd			-	Right button's ShowAll focus out animation has finished.
        /// RightClearAllFocusInStart		-	Right button's ClearAll focus in animation has started.
        /// RightClearAllFocusInEnd			-	Right button's ClearAll focus in animation has finished.
        /// RightClearAllFocusOutStart		-	Right button's ClearAll focus out animation has started.
        /// RightClearAllFocusOutEnd		-	Right button's ClearAll focus out animation has finished.
        /// </summary>
        public FocusChanged OnFocusChanged;

        /// <summary>
        /// Handle HighContrastChange Event.
        /// </summary>
        private Vconf.VconfCallBack HighContrastChangeCB;

        /// <summary>
        /// Handle EnlargeChange Event.
        /// </summary>
        private Vconf.VconfCallBack EnlargeChangeCB;

        /// <summary>
        /// Init hgihcontrast and enlarge.
        /// </summary>
        private void InitAccessibility()
        {
            // Cached flags that AttachTitle and CreateSideButton read.
            _highContrast = GetVconfBool(VConfHighContrast);
            _enlarge = GetVconfBool(VConfEnlarge);

            // The delegates are kept in fields so that the same instances can be passed to
            // IgnoreKeyChanged in Dispose.
            HighContrastChangeCB = OnHighContrastChanged;
            EnlargeChangeCB = OnEnlargeChanged;

            SAFLogger.Log("InitAccessibility");
            Vconf.NotifyKeyChanged(VConfHighContrast, HighContrastChangeCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(VConfEnlarge, EnlargeChangeCB, IntPtr.Zero);
        }
        
        private bool GetVconfBool(string key)
        {
            // Any non-zero stored integer reads as true.
            int ret = 0, enableState;
            ret = Vconf.GetInt(key, out enableState);
            return enableState != 0;
        }
        
        /// <summary>
        /// Handle HighContrast On/Off event.
        /// </summary>
        private void OnHighContrastChanged(IntPtr node, IntPtr userData)
        {
            // The cached flag is refreshed first, so buttons built later match; then the title and
            // current buttons are recoloured.
            _highContrast = GetVconfBool(VConfHighContrast);
            if (_highContrast)
            {
                SetHighContrastOn();
            }
            else
            {
                SetHighContrastOff();
            }
        }
        /// <summary>
        /// Handle Enlarge On/Off event.
        /// </summary>
        private void OnEnlargeChanged(IntPtr node, IntPtr userData)
        {
            // The cached flag is refreshed first, so later AttachTitle and CreateSideButton calls
            // use the new size.
            _enlarge = GetVconfBool(VConfEnlarge);
            if (_enlarge)
            {
                SetEnlargeOn();
            }
            else
            {
                SetEnlargeOff();
            }
        }

        /// <summary>
        /// Set showAll text.
        /// </summary>
        /// <param name="showAll">Show all text.</param>
        /// <param name="ttsText">Tts text.</param>
        public void SetShowAllText(String showAll, String ttsText = "")
        {
            SAFLogger.Log("ttsText = " + ttsText);
            // Null or empty text falls back to Show All, while the speech text is stored exactly
            // as given. The stored values also reach any buttons that CreateSideButton builds
            // later.
            _ttsShowAll = ttsText;
            if (showAll != null && showAll != "")
            {
                _showAllText = showAll;
            }
            else
            {
                _showAllText = "Show All";
            }
            if(_leftButton != null)
            {
                _leftButton.SetShowAllText(_showAllText, _ttsShowAll);
            }
            if(_rightButton != null)
            {
                _rightButton.SetShowAllText(_showAllText, _ttsShowAll);
            }
        }

        /// <summary>
        /// Set clearAll text.
        /// </summary>
        /// <param name="clearAll">Clear all text.</param>
        /// <param name="ttsText">Tts text.</param>
        public void SetClearAllText(String clearAll, String ttsText = "")
        {
            SAFLogger.Log("ttsText = " + ttsText);
            // Same rules as SetShowAllText, with Clear All as the fallback.
            _ttsClearAll = ttsText;
            if (clearAll != null && clearAll != "")
            {
                _clearAllText = clearAll;
            }
            else
            {
                _clearAllText = "Clear All";
            }
            if (_leftButton != null)
            {
                _leftButton.SetClearAllText(_clearAllText, _ttsClearAll);
            }
            if (_rightButton != null)
            {
                _rightButton.SetClearAllText(_clearAllText, _ttsClearAll);
            }
        }


        /// <summary>
        /// Get the current Grid View middle.
        /// Typical usage:(Called by app side. Such as Watch!!)
        ///     ...........
        ///     var addMiddle = SAFContentRow.GetFocusItemMiddlePos();
        ///     nextSafContentRow.SetFocusByScreenX(addMiddle);
        ///     ............
        /// </summary>
        /// <returns>The middle.</returns>
        public float GetFocusItemMiddlePos()
        {
            // List case: screen X of the focused item plus half its focused width from the full
            // bridge. Example: an item at X 681 with focused width 700 gives 1031. An unloaded
            // item counts as X 0, and with no focus the result is 0.
            if (_curFocus == FocusPos.LeftButton)
            {
                SAFLogger.Log("left button is holding focus.");
                return _leftButton.GetFocusItemMiddlePos();
            }
            else if (_curFocus == FocusPos.List)
            {
                SAFLogger.Log("list button is holding focus.");
                if (_list != null)
                {
                    int groupIndex;
                    int itemIndex;
                    _list.GetFocusItemIndex(out groupIndex, out itemIndex);
                    var item = _list.GetLoadedItemView(groupIndex, itemIndex) as View;
                    float position = 0.0f;
                    if (item != null)
                    {
                        position = item.ScreenPosition.X;
                    }
                    float width = 0.0f;
                    if (_bridge != null)
                    {
                        var size2D = _bridge.GetFocusedSize(groupIndex, itemIndex);
                        if (size2D != null)
                        {
                            width = size2D.Width;
                        }
                    }
                    return position + width / 2;
                }
            }
            else if (_curFocus == FocusPos.RightButton)
            {
                SAFLogger.Log("right button is holding focus.");
                return _rightButton.GetFocusItemMiddlePos();
            }
            else
            {
                SAFLogger.Log("nothing is holding focus.");
            }
            return 0.0f;
        }

        /// <summary>
        /// Given the screen X position to set focus.
        /// Typical usage:(Called by app side. Such as Watch!!)
        ///     .......
        ///     nextSafContentRow.SetFocusByScreenX(addMiddle);
        ///     .......
        /// </summary>
        /// <param name="screenX">The screen X position.</param>
        public void SetFocusByScreenX(float screenX)
        {
            SAFLogger.Log("SetFocusByScreenX");
            // Clamps screenX to 0 through 1920, then picks the first loaded item whose right edge,
            // by normal width, reaches screenX. The last item is chosen whenever the loop reaches
            // it. Example: items at X 81 and 683, 600 wide, with screenX 900: item 0 ends at 681
            // and item 1 at 1283, so index 1 is chosen.
            screenX = screenX < 0 ? 0 : screenX;
            screenX = screenX > 1920 ? 1920 : screenX;
            int focusIndex, itemCount;
            if (_list == null)
            {
                SAFLogger.Log("_list is null.");
                return;
            }
            if (_bridge == null)
            {
                SAFLogger.Log("_bridge is null.");
                return;
            }
            focusIndex = 0;
            itemCount = _list.GetItemCount(0);
            for (int i = 0; i < itemCount; ++i)
            {
                if(i == itemCount - 1)
                {
                    focusIndex = i;
                    break;
                }
                var item = _list.GetLoadedItemView(0, i) as View;
                if (item == null)
                {
                    SAFLogger.Log("_list.GetLoadedItemView(0, " + i + ") is null");
                    continue;
                }
                var normalSize2D = _bridge.GetNormalSize(0, i);
                if (normalSize2D == null)
                {
                    SAFLogger.Log("_bridge.GetNormalSize(0, " + i + ") is null");
                    continue;
                }
                if (item.ScreenPosition.X + normalSize2D.Width >= screenX)
                {
                    focusIndex = i;
                    break;
                }
            }
            // Applies to inner items while the list is slid. With positive X, an item whose
            // focused right edge passes 1920 by less than half its normal width, or that is
            // unloaded, makes the list step back to 0 with both buttons hidden. If it passes by
            // more, the previous item is focused instead. Negative X mirrors this at the left
            // edge, moving to the next item.
            if (_list.PositionX != 0 && focusIndex != 0 && focusIndex != itemCount - 1)
            {
                var item = _list.GetLoadedItemView(0, focusIndex) as View;
                var focusedSize2D = _bridge.GetFocusedSize(0, focusIndex);
                var normalSize2D = _bridge.GetNormalSize(0, focusIndex);
                bool needStepBack = false;
                if (_list.PositionX > 0)
                {
                    if(item == null)
                    {
                        needStepBack = true;
                    }
                    else if (item.ScreenPosition.X + focusedSize2D.Width > 1920)
                    {
                        if(item.ScreenPosition.X + focusedSize2D.Width - 1920 < normalSize2D.Width / 2)
                        {
                            needStepBack = true;
                        }
                        else
                        {
                            focusIndex = focusIndex - 1;
                        }
                    }
                }
                else if(_list.PositionX < 0)
                {
                    if (item == null)
                    {
                        needStepBack = true;
                    }
                    else if (item.ScreenPosition.X < 0)
                    {
                        if (-1 * item.ScreenPosition.X < normalSize2D.Width / 2)
                        {
                            needStepBack = true;
                        }
                        else
                        {
                            focusIndex = focusIndex + 1;
                        }
                    }
                }
                if (needStepBack)
                {
                    MoveListTo(0);
                    if (_leftButton != null)
                    {
                        _leftButton.Opacity = 0;
                    }
                    if (_rightButton != null)
                    {
                        _rightButton.Opacity = 0;
                    }
                }
            }
            // The bar appears 300 ms after this call. _curFocus is not changed here.
            _scrollBarDelayShowTimer.Start();
            _list.SetFocusTo(0, focusIndex, true);
        }

        /// <summary>
        /// Get item index that focused..
        /// </summary>
        /// <returns>
        /// Integer.
        /// </returns>
        public int GetFocusIndex()
        {
            // Returns -1 when there is no list.
            if (_list != null)
            {
                int groupIndex;
                int itemIndex;
                _list.GetFocusItemIndex(out groupIndex, out itemIndex);
                return itemIndex;
            }
            else
            {
                SAFLogger.Log("_list is null");
                return -1;
            }
        }

        /// <summary>
        /// Return total item count in this SAFContentRow.
        /// </summary>
        /// <returns>
        /// Integer.
        /// </returns>
        public int GetTotalItemCount()
        {
            // Counts displayed items, which can be fewer than the full bridge holds when the row
            // is trimmed.
            if(_list != null)
            {
                return _list.GetItemCount(0);
            }
            return 0;
        }

        /// <summary>
        /// Return title text.
        /// </summary>
        /// <returns>
        /// String.
        /// </returns>
        public String GetTitleText()
        {
            if(_listTitle != null)
            {
                SAFLogger.Log("_listTitle.Text = " + _listTitle.Text);
                return _listTitle.Text;
            }
            else
            {
                SAFLogger.Log("_listTitle is null");
                return "";
            }
        }

        /// <summary>
        /// Get LinearBridge
        /// </summary>
        /// <returns>
        /// LinearBridge.
        /// </returns>
        public LinearBridge GetAllDataBridge()
        {
            // Exposes the full-data bridge itself; edits made through it bypass the trimming and
            // button rebuild done by the edit methods.
            return _bridge;
        }

        /// <summary>
        /// Get SelfBridge
        /// </summary>
        /// <returns>
        /// SelfBridge.
        /// </returns>
        public LinearBridge GetDisplayDataBridge()
        {
            // Returns the display bridge, typed as its LinearBridge base.
            return _selfBridge;
        }

        /// <summary>
        /// Dispose the SAFContentRow.
        /// </summary>
        public void Dispose()
        {
            SAFLogger.Log("Dispose");
            // The Vconf callbacks are detached first, so no settings callback runs against the
            // disposed title and buttons. Colors stored from SetTitleColor, AttachTitle and
            // UpdateTitle are held by reference and are disposed here too.
            Vconf.IgnoreKeyChanged(VConfHighContrast, HighContrastChangeCB);
            Vconf.IgnoreKeyChanged(VConfEnlarge, EnlargeChangeCB);
            SAFContentRowUtil.DisposeAndEraseAni(ref _bounceAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _listMoveAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _titlePositionYAni);
            SAFContentRowUtil.DisposeAndEraseAni(ref _titlePositionXAni);
            _leftButton?.Dispose();
            _rightButton?.Dispose();
            _list?.Dispose();
            _listTitle?.Dispose();
            _scrollBar?.Dispose();
            _scrollBarShowTimer?.Stop();
            _scrollBarShowTimer?.Dispose();
            _scrollBarDelayShowTimer?.Stop();
            _scrollBarDelayShowTimer?.Dispose();
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= onVMPropertyChanged;
            }
            _userColor?.Dispose();
            _highContrastOnColor?.Dispose();
            _highContrastOffColor?.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Set title color.
        /// Typicall usage:(Called by app side. Such as menu.)
        /// in Accessibility.cs:
        /// void System_Initializing(object sender, EventArgs e)
        /// {
        ///     ...........
        ///     safContentRow._highContrastOnColor = new Color(title1FocusColor.R, title1FocusColor.G, title1FocusColor.B, title1FocusColor.A);
        ///     safContentRow._highContrastOffColor = new Color(title1Color.R, title1Color.G, title1Color.B, title1Color.A);
        ///     ...........
        /// }
        /// </summary>
        /// <param name="highContrastOnColor">Color in highcontrast on.</param>
        /// <param name="highContrastOffColor">Color in highcontrast off.</param>
        public void SetTitleColor(Color highContrastOnColor, Color highContrastOffColor)
        {
            // Both colors are required; if either is null, nothing changes. The objects are stored
            // by reference and disposed along with the row. The one matching the current contrast
            // state is applied at once, ignoring _userColor.
            if (highContrastOnColor == null || highContrastOffColor == null)
            {
                SAFLogger.Log("highContrastOnColor = " + highContrastOnColor + " highContrastOffColor = " + highContrastOffColor);
                return;
            }
            _highContrastOnColor = highContrastOnColor;
            _highContrastOffColor = highContrastOffColor;
            if (_listTitle != null)
            {
                if (_highContrast)
                {
                    if (_highContrastOnColor != null)
                    {
                        _listTitle.TextColor = _highContrastOnColor;
                    }
                }
                else
                {
                    if (_highContrastOffColor != null)
                    {
                        _listTitle.TextColor = _highContrastOffColor;
                    }
                }
                SetTitleOutLine();
            }
        }

        private void HideSideButton()
        {
            // Hides both buttons without disposing them.
            if (_leftButton)
            {
                _leftButton.Opacity = 0;
            }
            if (_rightButton)
            {
                _rightButton.Opacity = 0;
            }
        }
        private void FullFillList(View item)
        {
            // The item is used only for logging; the list returns to 0 and both buttons are
            // hidden.
            if (item != null)
            {
                SAFLogger.Log(string.Format("item.ScreenPosition.X = {0}", item.ScreenPosition.X));
            }
            MoveListTo(0);
            HideSideButton();
        }
        private void DoSetFocusTo(int index)
        {
            // If the row already has NUI focus, a focused button is told to focus out first,
            // because focus is about to move into the list.
            if(Tizen.NUI.FocusManager.Instance.GetCurrentFocusView() == this)
            {
                switch (_curFocus)
                {
                    case FocusPos.LeftButton:
                        SAFLogger.Log("Focus on LeftButton, now focus out.");
                        _leftButton?.FocusOut();
                        break;
                    case FocusPos.List:
                        break;
                    case FocusPos.RightButton:
                        SAFLogger.Log("Focus on RightButton, now focus out.");
                        _rightButton?.FocusOut();
                        break;
                    default:
                        break;
                }
            }

            int itemCount = _list.GetItemCount(0);
            SAFLogger.Log(string.Format("itemCount is {0}", itemCount));

            // The index is clamped into the displayed range. Example: with 6 items, 9 becomes 5
            // and -3 becomes 0.
            if (index < 0)
            {
                index = 0;
            }
            if (index >= itemCount)
            {
                index = itemCount - 1;
            }
            _list.SetFocusTo(0, index, false);

            // First and last items keep the list's current slide. For inner items, the list
            // returns to 0 through FullFillList when the first item starts left of TITLE_WIDTH +
            // TITLE_ITEM_SPACING (with clear-all, otherwise 0) or the last item's right edge
            // passes 1920 - TITLE_WIDTH. Otherwise it stays slid and the matching button is shown.
            bool noNeedFullFill = (index == 0) || (index == _list.GetItemCount(0) - 1);

            if (!noNeedFullFill)
            {
                SAFLogger.Log(string.Format("_list.PositionX = {0}", _list.PositionX));
                if (_list.PositionX > 0)
                {
                    var firstItem = _list.GetLoadedItemView(0, 0) as View;
                    if (firstItem == null || firstItem.ScreenPosition.X < (_hasClearAll ? (SAFContentRowOSD.TITLE_WIDTH + SAFContentRowOSD.TITLE_ITEM_SPACING) : 0))
                    {
                        FullFillList(firstItem);
                    }
                    else
                    {
                        SAFLogger.Log("Don't need to move list to 0");
                        if (firstItem != null)
                        {
                            SAFLogger.Log(string.Format("item.ScreenPosition.X = {0}", firstItem.ScreenPosition.X));
                        }
                        if (_hasShowAll || _hasClearAll)
                        {
                            if (_leftButton != null)
                            {
                                _leftButton.Opacity = 1;
                            }
                        }
                        if (_rightButton != null)
                        {
                            _rightButton.Opacity = 0;
                        }
                    }
                }
                else if (_list.PositionX < 0)
                {
                    var lastItem = _list.GetLoadedItemView(0, _list.GetItemCount(0) - 1) as View;
                    var itemSize = _selfBridge.GetNormalSize(0, _list.GetItemCount(0) - 1);
                    if (lastItem == null || ((itemSize != null) && ((lastItem.ScreenPosition.X + itemSize.Width) > 1920 - SAFContentRowOSD.TITLE_WIDTH)))
                    {
                        FullFillList(lastItem);
                    }
                    else
                    {
                        SAFLogger.Log("Don't need to move list to 0");
                        if (_hasShowAll)
                        {
                            if (_rightButton != null)
                            {
                                _rightButton.Opacity = 1;
                            }
                        }
                        if (_leftButton != null)
                        {
                            _leftButton.Opacity = 0;
                        }
                    }
                }
                else
                {
                    SAFLogger.Log("Only hide side button.");
                    HideSideButton();
                }
            }

            // Marks the list as focused and takes NUI focus if it was elsewhere, so the next key
            // goes to HandlKey.
            _curFocus = FocusPos.List;
            
            if (Tizen.NUI.FocusManager.Instance.GetCurrentFocusView() != this)
            {
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(this);
            }
        }

        /// <summary>
        /// Set focuse to index.
        /// </summary>
        /// <param name="index">Index.</param>
        public void SetFocusTo(int index)
        {
            SAFLogger.Log(string.Format("SetFocusTo {0}", index));
            if (_list == null)
            {
                SAFLogger.Log("_list is null");
                return;
            }
            if (_selfBridge == null)
            {
                SAFLogger.Log("_selfBridge is null");
                return;
            }
            // If every loaded item reports screen X 0, or none is loaded, the request is deferred.
            // The index is stored, the 300 ms timer is restarted so only the latest index is kept,
            // and OnDelaySetFocus retries here, possibly deferring again. Once any item has a
            // non-zero X, DoSetFocusTo runs at once.
            bool needDelay = true;
            for (int i = 0; i < _list.GetItemCount(0); ++i)
            {
                View view = _list.GetLoadedItemView(0, i) as View;
                if (view != null)
                {
                    if(view.ScreenPosition.X != 0)
                    {
                        needDelay = false;
                        break;
                    }
                    SAFLogger.Log(string.Format("{0}'s ScreenPosition.X = {1}", i, view.ScreenPosition.X));
                }
            }
            if(needDelay)
            {
                SAFLogger.Log("need to delay set focus.");
                _delaySetFocusTimer.Stop();
                _delaySetFocusIndex = index;
                _delaySetFocusTimer.Start();
                return;
            }
            DoSetFocusTo(index);
            return;
        }
    }
}
