using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;

    /// <summary>
    /// Tab component.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class Tab : Component
    {
        /// <summary>
        /// This enumeration value is defined to know the type of event provided through event handler.<br />
        /// Currently, it defines two event types.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public enum EventTypes
        {
            /// <summary>
            /// Event type to indicate that the tab item selection has changed.
            /// </summary>
            TabItemSelectionChangedEvent,
            /// <summary>
            /// Event type to indicate that the tab item is clicked.
            /// </summary>
            TabItemClicked,
        }

        /// <summary>
        /// This event arguments class is defined to provide additional event parameters used inside event handler invoked by this component.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public class TabEventArgs : EventArgs
        {
            /// <summary>
            /// This enumeration value indicates the type of current event.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public EventTypes EventType;

            /// <summary>
            /// This indicates the clicked item view. This is used only when 'TabItemClicked' value of the EventType property is set.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public object clickItem;

            /// <summary>
            /// data[0] indicates the data which previously selected. data[1] indicates the data which currently selected.<br />
            /// Those values are used for only 'TabItemSelectionChangedEvent' event.<br />
            /// So it's available to access when the event type is 'TabItemSelectionChangedEvent', otherwise user will get null.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public object[] data = new object[2];

            /// <summary>
            /// index[0] indicates the previous index of the tab item and the index[1] indicates the current index of the tab item.<br />
            /// Those values are used for only 'TabItemSelectionChangedEvent' event.<br />
            /// So it's available to access when the event type is 'TabItemSelectionChangedEvent', otherwise user will get 0.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public int[] index = new int[2];
        }

        /// <summary>
        /// This TabItemData class is defined to wrap the actual tab item data defined by this component.<br />
        /// The TabItemData will be added as an actual tab item of the Tab component.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public class TabItemData
        {
            /// <summary>
            /// The main text which will be shown to user for each tab item.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public string MainTextString
            {
                get;
                set;
            } = "";

            /// <summary>
            /// The icon resource URL used for each tab items.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public string ResourceURL
            {
                get;
                set;
            } = "";

            /// <summary>
            /// The state information to indicate whether current tab item is disabled or not.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public bool Disabled
            {
                get;
                set;
            } = false;

            /// <summary>
            /// The state information to indicate whether current tab item is selected or not.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public bool Selected
            {
                get;
                set;
            } = false;

            /// <summary>
            /// The position information of the tab item. The given index value is used only when the tab item is newly added at runtime through AddTabItem() API.
            /// But after actual insertion, this index will be ignored and the assigned index of the TabItemData will be used when the index of tab item is used by query.
            /// This index value is internally updated when the actual tab item is added or inserted via AddTabItem() API. So normal user must not updates and uses this.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public int Index
            {
                get;
                set;
            } = -1;

            /// <summary>
            /// The actual preset name of the tab item component.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public string Preset
            {
                get;
                set;
            } = "C_TextTileSingleLine_01";

            /// <summary>
            /// The theme text color preset of the tab item.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public string ThemeTextColorPreset
            {
                get;
                set;
            } = "CP_Info1100";

            /// <summary>
            /// The point size number of the tab item.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public int PointSize
            {
                get;
                set;
            } = Constant.T28;

            /// <summary>
            /// The actual size of the tab item.<br />
            /// The actual size will be determined when it's added at Tab component.
            /// </summary>
            internal UnitSize UnitSize
            {
                get;
                set;
            } = new UnitSize(0, 0);

            /// <summary>
            /// The policy to indicate whether markup texts are enabled to both main text and sub text or not.<br />
            /// The default value of this property is set to false.
            /// </summary>
            internal bool TextMarkupEnabled
            {
                get;
                set;
            } = false;

            /// <summary>
            /// The copy constructor of the TabItemData.<br />
            /// This constructor is useful to use the exist tab item more than twice.
            /// </summary>
            /// <param name="tabItemData">The TabItemData object to wrap the actual tab item data to be duplicated.</param>
            /// <since_tizen> 6 </since_tizen>
            public TabItemData(TabItemData tabItemData)
            {
                MainTextString = tabItemData.MainTextString;
                ResourceURL = tabItemData.ResourceURL;
                Preset = tabItemData.Preset;
                UnitSize = tabItemData.UnitSize;
                PointSize = tabItemData.PointSize;
            }

            /// <summary>
            /// The constructor of the TabItemData which is used to create additional tab item at runtime through AddTabItem() API.<br />
            /// After calling this contructor, it's able to control the tab item's state which is provided by TabItemData class.
            /// </summary>
            /// <param name="text">The text string which will be shown to user.</param>
            /// <param name="iconURL">The icon resource URL string used as a background icon image source of the created tab item.</param>
            /// <param name="preset">Not in use.</param>
            /// <since_tizen> 6 </since_tizen>
            public TabItemData(string text = null, string iconURL = "", string preset = "C_TextTileSingleLine_01")
            {
                MainTextString = text;
                ResourceURL = iconURL;
                Preset = preset;
            }

            /// <summary>
            /// The resize policy of the tab item's width.
            /// </summary>
            internal ResizePolicyTypes WidthResizePolicy
            {
                get;
                set;
            }

            /// <summary>
            /// The resize policy of the tab item's height.
            /// </summary>
            internal ResizePolicyTypes HeightResizePolicy
            {
                get;
                set;
            }
        }

        /// <summary>
        /// This event is triggered when tab item selection changed or tab item clicked by user.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public event EventHandler<TabEventArgs> TabEvent
        {
            add
            {
                tabEventHandler += value;
            }
            remove
            {
                tabEventHandler -= value;
            }
        }

        /// <summary>
        /// The actual tab item size only used internally to determine the actual size of the tab item.<br />
        /// The default value is set to 0, 0.
        /// </summary>
        public UnitSize TabItemSize {
            get => tabitemSize;
            set => tabitemSize = value;
        }

        /// <summary>
        /// Indicates whether the long string text will be handled as markup text.<br />
        /// The texts will be changed if there are special start tags like &lt;b&gt;.<br />
        /// For more information about UTF-8 markup text, please refer http://library.gnome.org/devel/pango/stable/PangoMarkupFormat.html.<br />
        /// The default value of this property is set to false.<br />
        /// Note that once TextMarkupEnabled is set to true, even new added tab item is handled as markup text by enabling the text markup property.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool TextMarkupEnabled { get; set; } = false;

        /// <summary>
        /// Kept read-only and set to Disable; nothing in this class reads or changes it.
        /// </summary>
        private readonly BackgroundAreaPolicies backgroundAreaPolicy = BackgroundAreaPolicies.Disable;

        private Bridge bridge;

        /// <summary>
        /// Indicates whether a key navigation events (Up/Down/Left/Right) will be processed internally inside the Tab component.<br />
        /// The default value of this property is set to true.
        /// <example>
        /// For example, if NavigationKeyConsumeEnabled is true, the container view can get a chance to get focus by handling the navigation events like below example.
        /// <code>
        /// mContainerView.KeyEvent += (object source, View.KeyEventArgs e) =>
        /// {
        ///     if (e.Key.State == Key.StateType.Down)
        ///     {
        ///         bool retVal = false;
        ///         switch (e.Key.KeyPressedName)
        ///         {
        ///             case "Up":
        ///             case "Down":
        ///             case "Left":
        ///             case "Right":
        ///                 retVal = mTabView.SetFocusOutward(e.Key.KeyPressedName);
        ///                 break;
        ///             default:
        ///                 break;
        ///         }
        ///         return true;
        ///     }
        ///     return false;
        /// };
        /// </code>
        /// </example>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool NavigationKeyConsumeEnabled { get; set; } = true;

        /// <summary>
        /// Acquires the count of tab items currently added. The initial value is set to 0.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int TabItemCount
        {
            get => dataList.Count;
        }

        /// <summary>
        /// This returns whether FocusOutIndex keeping is enabled or not.<br />
        /// If the FocusOutIndex keeping is enabled, then the Tab component will keeps the last focused out TabItem internally even if the list loses focus.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool FocusOutIndexKeepingEnabled
        {
            get => focusOutIndexKeepingEnabled;
        }

        /// <summary>
        /// This constructor intializes the new Tab instance.
        /// In this constructor, the actual ListBridge creation step will be included to provide the actual tab items.
        /// </summary>
        /// <param name="preset">The base preset of the Tab component.</param>
        /// <since_tizen> 6 </since_tizen>
        public Tab(string preset = "P_TabH_01") : base(preset, null)
        {
            Initialize();
        }

        /// <summary>
        /// This API enables the FocusOutIndex keeping so the tab can maintain the raw index of the last focused out Tab item.<br />
        /// The size of last focused out Tab will be maintained until the focus moves in the Tab component or disabling the FocusOutIndex keeping.
        /// </summary>
        /// <param name="firstFocusInIndex">This specifies the index of Tab item to keep as a initial state if no Tab item has been focused out yet.</param>
        /// <since_tizen> 6 </since_tizen>
        public void EnableFocusOutIndexKeeping(int firstFocusInIndex = 0)
        {
            focusOutIndex = firstFocusInIndex;
            focusOutIndexKeepingEnabled = true;

            updateFocusable();
        }

        /// <summary>
        /// This API disables the FocusOutIndex keeping so the Tab component will be scaled based on the focused state.<br />
        /// The size of last focused out Tab will be deleted.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public void DisableFocusOutIndexKeeping()
        {
            if (focusOutIndexKeepingEnabled)
            {
                focusOutIndexKeepingEnabled = false;
                Focusable = false;
            }
        }

        /// <summary>
        /// This API will add the tab item to the actual list view.<br />
        /// If the index is not provided, the tab item will be added at the tail of tab area.
        /// </summary>
        /// <param name="tabItem">The tab item which is actually added.</param>
        /// <param name="index">The index number to which the new tab item will be added. If not provided, it will be added at the last index.</param>
        /// <since_tizen> 6 </since_tizen>
        public void AddTabItem(TabItemData tabItem, int index = -1)
        {
            // The preset passed in by the caller, or the one given to the TabItemData constructor,
            // is always replaced with the text tile preset taken from the Tab preset. Any preset
            // value set on the item before this call is therefore lost.
            tabItem.Preset = textTilePreset;

            // Only horizontal tab presets copy a fixed item width. Vertical tabs leave the item
            // width as it was and rely on the width resize policy.
            if (presetName.Contains("P_TabH"))
            {
                tabItem.UnitSize.Width = TabItemSize.Width;
            }

            tabItem.UnitSize.Height = TabItemSize.Height;
            tabItem.WidthResizePolicy = tabItemWidthResizePolicy;
            tabItem.HeightResizePolicy = tabItemHeightResizePolicy;
            tabItem.TextMarkupEnabled = TextMarkupEnabled;

            // An index outside 0..TabItemCount-1 appends the item instead of failing. This covers
            // -1, any negative value and an index equal to the count. For example, with 3 items an
            // index of 3 or 7 appends at position 3.
            if (IsValidIndex(index))
            {
                dataList.Insert(index, tabItem);
                // The list holds a single group, so the group index passed to the bridge is always
                // 0.
                bridge?.NotifyDataInserted(0, index, 1);
            }
            else
            {
                dataList.Add(tabItem);
                bridge?.NotifyDataAdded(0, 1);
            }

            // When focus-out index keeping is on, this refreshes Focusable so that the Tab can
            // take focus only while it holds at least one item.
            updateFocusable();
        }

        /// <summary>
        /// This API will remove the tab item from the actual list view.
        /// </summary>
        /// <param name="index">The position information of the tab item. If none exists at that position, this will be ignored.</param>
        /// <since_tizen> 6 </since_tizen>
        public void RemoveTabItemAt(int index)
        {
            // Indexes that are out of range are ignored without raising an error, so removing from
            // an empty Tab does nothing.
            if (!IsValidIndex(index))
            {
                return;
            }

            // focusOutIndex is left unchanged here and may end up pointing past the end.
            // getLastFocusOutIndex copes with that by falling back to another index.
            dataList.RemoveAt(index);
            bridge?.NotifyDataRemoved(0, index, 1);

            updateFocusable();
        }

        /// <summary>
        /// This API will give the focus to the tab item of the index provided.
        /// </summary>
        /// <param name="itemIndex">The index of the tab item to be focused.</param>
        /// <since_tizen> 6 </since_tizen>
        public void SetFocusTo(int itemIndex)
        {
            if (GetElement("List") is ListBase listBase)
            {
                listBase.SetFocusTo(0, itemIndex);
            }
        }

        /// <summary>
        /// This API will set the state(Disabled, Selected) of TabItem to a given state of the thumbnail tile list with the data item index.<br />
        /// Currently this API support Disabled and Selected as input parameter.
        /// </summary>
        /// <param name="itemIndex">The index of the tab item to be updated.</param>
        /// <param name="state">The state(Disabled, Checked, Selected) to be updated.</param>
        /// <param name="enabled">The value of the state which will be updated. If enabled, use true, else use false.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when the parameter value is out of range.
        /// </exception>
        /// <since_tizen> 6 </since_tizen>
        public void SetItemState(int itemIndex, string state, bool enabled)
        {
            // The state names are matched exactly, including case. Any other name, including
            // "Checked", is ignored. An out-of-range itemIndex throws ArgumentOutOfRangeException
            // from the list indexer.
            if (state == "Disabled")
            {
                dataList[itemIndex].Disabled = enabled;
                bridge.NotifyDataChanged(0, itemIndex, 1);
            }
            else if (state == "Selected")
            {
                dataList[itemIndex].Selected = enabled;
                bridge.NotifyDataChanged(0, itemIndex, 1);
            }
        }

        /// <summary>
        /// This API will acquire the current state value of the tab item of the given state.<br />
        /// Currently 'Selected' and 'Disabled' state value is supported.
        /// </summary>
        /// <param name="itemIndex">The index of the tab item.</param>
        /// <param name="state">The state of the tab item which will be acquired.</param>
        /// <returns>The state value of the actual tab item.</returns>
        /// <since_tizen> 6 </since_tizen>
        public bool GetItemState(int itemIndex, string state)
        {
            // An unknown state name returns false. An out-of-range itemIndex throws from the list
            // indexer.
            bool value = false;

            if (state == "Disabled")
            {
                value = dataList[itemIndex].Disabled;
            }
            else if (state == "Selected")
            {
                value = dataList[itemIndex].Selected;
            }

            return value;
        }

        /// <summary>
        /// This API updates the layout of the Tab component. The size and position of the subcomponents inside layout will be adjusted.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override void UpdateLayout()
        {
            // Layout is skipped until the view has a positive size, because the widths below would
            // otherwise be computed from zero.
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            if (GetElement("RootLayout") is Layout layout)
            {
                if (GetElement("List") is ListH list)
                {
                    layout.UnitSizeWidth = PolicyManager.Instance.UIAreaUnitSize.Width;
                    layout.UnitSizeHeight = UnitSizeHeight;
                    layout.ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter;
                    layout.PivotPoint = Tizen.NUI.PivotPoint.TopCenter;
                    layout.PositionUsesPivotPoint = true;

                    // Space is reserved for one item drawn at the focused scale, plus 1 unit. For
                    // example, 4 items of width 10 with a focus scale of 1.2 give 3*10 + 12 + 1 =
                    // 43. With no items the result is negative; that case falls into the
                    // non-scrolling branch.
                    list.UnitSize.Width = (TabItemCount - 1) * TabItemSize.Width + (int)(TabItemSize.Width * Constant.SCALE_FOCUS_IN) + 1;
                    // When the tabs are wider than the component, the list is clamped to the
                    // component width and scroll shadows are turned on to show that more content
                    // lies beyond the edge.
                    if (list.UnitSize.Width > UnitSize.Width)
                    {
                        list.ScrollShadowEnabled = true;
                        list.UnitSize.Width = UnitSize.Width;
                    }
                    else
                    {
                        list.ScrollShadowEnabled = false;
                    }

                    // The maximum width is held at the computed width so the list cannot grow past
                    // the area it was clamped to.
                    list.MaximumUnitSize.Width = list.UnitSize.Width;
                    list.UnitSizeHeight = TabItemSize.Height;

                    list.UpdateLayout();

                    Tizen.Log.Info("TV.FLUX.Component", $"list.UnitSize.Width: {list.UnitSize.Width}, list.MaximumUnitSize.width : {list.MaximumUnitSize.Width}");
                }
                else if (GetElement("List") is ListV listV)
                {
                    layout.UnitSize = UnitSize;
                    listV.UnitSizeHeight = UnitSizeHeight;
                    listV.UpdateLayout();
                }

                layout.UpdateLayout();

                Tizen.Log.Info("TV.FLUX.Component", $"TabItemCount : {TabItemCount}, TabItemSize.Width : {TabItemSize.Width}, UnitSize.Width: {UnitSize.Width}");
            }
        }

        /// <summary>
        /// This is invoked when the tab gains the focus state.<br />
        /// This is defined to support the FocusOutIndex keeping case.<br />
        /// Otherwise the tab component won't be scaled until the focus moves inside the tab component itself.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override void OnFocusGained()
        {
            // When keeping is on, focus arriving at the Tab itself is passed on to the remembered
            // item, so that item is the one that gets the focused scale. When keeping is off,
            // nothing happens here.
            if (focusOutIndexKeepingEnabled)
            {
                SetFocusTo(getLastFocusOutIndex());
            }
        }

        /// <summary>
        /// This is invoked when the tab loses the focus state.<br />
        /// This is defined to be compatible with the Component.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override void OnFocusLost()
        {
            base.OnFocusLost();
        }

        /// <summary>
        /// Dispose of resources.
        /// </summary>
        /// <param name="type">DisposeTypes. DisposeTypes.Dispose will don't destroy GUI resources.</param>
        /// <exception cref="InvalidOperationException">Thrown when the view is already destroyed.</exception>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // The list event handlers are detached only on explicit disposal, before the tree is
            // destroyed, so the list no longer calls back into a Tab that is being torn down.
            if (type == DisposeTypes.Explicit)
            {
                if (GetElement("List") is ListBase list)
                {
                    list.ListEvent -= OnTabListEvent;
                    list.ItemClickEvent -= OnItemClickEvent;
                    list.KeyEvent -= OnTabListKeyEvent;
                }

                DestroyTree();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// This API returns whether the given index is valid or not.
        /// </summary>
        /// <param name="index">The index value to be checked.</param>
        /// <returns>true if valid, false otherwise.</returns>
        /// <since_tizen> 6 </since_tizen>
        private bool IsValidIndex(int index)
        {
            if (index >= 0 && index < TabItemCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This API will emit the Tab's event actually.
        /// </summary>
        /// <param name="eventType">Tab event type.</param>
        /// <param name="e">EventArgs for data sharing.</param>
        /// <since_tizen> 6 </since_tizen>
        private void AddTabEvent(EventTypes eventType, TabEventArgs e)
        {
            // eventType is not used. Callers must set EventType on the args themselves. The
            // selection path leaves it at its default of TabItemSelectionChangedEvent.
            tabEventHandler?.Invoke(this, e);
        }

        internal override void InitializeComponent(PresetBase preset)
        {
            base.InitializeComponent(preset);

            if (preset is TabPresetBase newPreset)
            {
                textTilePreset = newPreset.TextTilePreset;
                tabitemSize = newPreset.TabItemSize;
                tabItemWidthResizePolicy = newPreset.WidthResizePolicy;
                tabItemHeightResizePolicy = newPreset.HeightResizePolicy;
            }
        }

        private void Initialize()
        {
            // The bridge wraps dataList by reference as its single group, so adding to or removing
            // from dataList is visible to the list right away. The Notify calls only tell the list
            // to refresh.
            bridge = new ListBridge(dataList);

            if (GetElement("List") is ListBase list)
            {
                list.SetBridge(bridge);
                list.ListEvent += OnTabListEvent;
                list.ItemClickEvent += OnItemClickEvent;
                list.KeyEvent += OnTabListKeyEvent;
            }

            // This is set after the bridge has been attached to the list.
            bridge.ItemDividerEnabled = false;
        }

        private void OnTabListEvent(object sender, ListBase.ListEventArgs e)
        {
            TabEventArgs tabEvent = new TabEventArgs();

            // Focus moving in and out is reported as a selection change too, so handlers also
            // receive focus-in and focus-out moves under TabItemSelectionChangedEvent.
            if (e.EventType == ListBase.ListEventType.CurrentItemChanged || e.EventType == ListBase.ListEventType.FocusMoveIn || e.EventType == ListBase.ListEventType.FocusMoveOut)
            {
                tabEvent.data[0] = e.data[0];
                tabEvent.data[1] = e.data[1];
                // param[1] holds the previous item index and param[3] the current one. param[0]
                // and param[2] are taken to be group indexes and are not used because there is
                // only one group.
                tabEvent.index[0] = e.param[1];
                tabEvent.index[1] = e.param[3];

                if (e.EventType == ListBase.ListEventType.FocusMoveOut)
                {
                    // The item that focus is leaving is remembered. OnFocusGained later returns
                    // focus to it when keeping is enabled.
                    focusOutIndex = e.param[1];
                }

                AddTabEvent(EventTypes.TabItemSelectionChangedEvent, tabEvent);
            }
        }

        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            Tizen.Log.Error("TV.FLUX.Component", $"-----, e.ItemIndex = {e.ItemIndex}");

            TabEventArgs tabEvent = new TabEventArgs()
            {
                EventType = EventTypes.TabItemClicked,
                clickItem = e.ItemView as TextTileSingleLine
            };

            AddTabEvent(EventTypes.TabItemClicked, tabEvent);
        }

        private bool OnTabListKeyEvent(object source, View.KeyEventArgs e)
        {
            // When consumption is off, every key goes up to the container, which can then call
            // SetFocusOutward itself.
            if (!NavigationKeyConsumeEnabled)
            {
                return false;
            }

            string startKeyString = "Left";
            string endKeyString = "Right";

            // In right-to-left layouts the "start" and "end" keys swap, so the key that is blocked
            // at each edge follows the reading direction.
            if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
            {
                startKeyString = "Right";
                endKeyString = "Left";
            }

            if (GetElement("List") is ListH listH)
            {
                listH.GetFocusedItemIndex(out int focusedGroupIndex, out int focusedItemIndex);
                Tizen.Log.Debug("TV.FLUX.Component", $"TabItemCount: {TabItemCount}, focusedItemIndex: {focusedItemIndex}");

                if (e.Key.KeyPressedName.Equals(endKeyString))
                {
                    // The key is consumed at the last item so focus cannot leave the Tab past its
                    // end. Keys that are not at an edge return false so the list can move focus
                    // normally.
                    if (focusedItemIndex == TabItemCount - 1)
                    {
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName.Equals(startKeyString))
                {
                    if (focusedItemIndex == 0)
                    {
                        return true;
                    }
                }
            }
            else if (GetElement("List") is ListV listV)
            {
                listV.GetFocusedItemIndex(out int focusedGroupIndex, out int focusedItemIndex);
                Tizen.Log.Debug("TV.FLUX.Component", $"TabItemCount: {TabItemCount}, focusedItemIndex: {focusedItemIndex}");

                if (e.Key.KeyPressedName.Equals("Up"))
                {
                    if (focusedItemIndex == 0)
                    {
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName.Equals("Down"))
                {
                    if (focusedItemIndex == TabItemCount - 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void updateFocusable()
        {
            // When keeping is off, Focusable is left as it is. DisableFocusOutIndexKeeping clears
            // it separately.
            if (focusOutIndexKeepingEnabled)
            {
                if (TabItemCount > 0)
                {
                    Focusable = true;
                }
                else
                {
                    Focusable = false;
                }
            }
        }

        /// <summary>
        /// The order of fallbacks is: the remembered index if it is still in range, then the first
        /// visible item, then 0. The method never returns -1, so SetFocusTo always receives a
        /// non-negative index, even when there are no items.
        /// </summary>
        private int getLastFocusOutIndex()
        {
            int index = -1;
            if (focusOutIndex >= 0 && focusOutIndex < TabItemCount)
            {
                index = focusOutIndex;
            }
            else
            {
                if (GetElement("List") is ListBase list)
                {
                    list.GetFirstVisibleItem(out _, out int firstindex, out _);
                    if (firstindex != -1)
                    {
                        index = firstindex;
                        Tizen.Log.Error("TV.FLUX.Component", "focusOutIndex is invalid, the first visible index will be returned");
                    }
                }
            }

            if (index == -1)
            {
                Tizen.Log.Error("TV.FLUX.Component", "no focused/visible item, 0 will be returned");
                index = 0;
            }

            return index;
        }

        private UnitSize tabitemSize;
        private ResizePolicyTypes tabItemWidthResizePolicy;
        private ResizePolicyTypes tabItemHeightResizePolicy;

        private string textTilePreset = null;
        private List<TabItemData> dataList = new List<TabItemData>();

        private EventHandler<TabEventArgs> tabEventHandler = null;

        private int focusOutIndex = -1;
        private bool focusOutIndexKeepingEnabled = false;

        /// <summary>
        /// This adapter exposes the item data to the list as groups of items. Tab always supplies
        /// exactly one group.
        /// </summary>
        private class ListBridge : Bridge
        {
            private List<List<TabItemData>> mDatas;

            public ListBridge(List<List<TabItemData>> datas)
            {
                mDatas = datas;
            }

            public ListBridge(List<TabItemData> datas)
            {
                // The caller's list is wrapped rather than copied, so changes the Tab makes to it
                // are seen here.
                mDatas = new List<List<TabItemData>> { datas };
            }

            public override Component OnCreateItemView(string viewType)
            {
                TextTileSingleLine item = new TextTileSingleLine(viewType, true);

                Log.Info("TV.FLUX.Component", "OnCreateItemView... viewType: " + viewType);

                // The divider is hidden when the tile is created and again on every focus change,
                // because focus state changes may make it visible again.
                HideDivider(item);

                TextBox subText1 = item.GetElement("SubText1") as TextBox;
                if (subText1 != null)
                {
                    subText1.Hide();
                }

                item.FocusGained += OnTileFocusGained;
                // These handlers are detached in OnDestroyItemView, which prevents the handlers
                // from being attached again when views are recycled and from keeping destroyed
                // tiles alive.
                item.FocusLost += OnTileFocusLost;

                return item;
            }

            public override string GetItemViewType(int groupIndex, int itemIndex)
            {
                // The view type is the item's preset, so tiles created for one preset are reused
                // only for items with the same preset.
                return mDatas[groupIndex][itemIndex].Preset;
            }

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                Log.Info("TV.FLUX.Component", $"OnBindItemView... groupIndex: {groupIndex}, itemIndex: {itemIndex}");

                TabItemData item = mDatas[groupIndex][itemIndex];
                if (itemView is TextTileSingleLine tile)
                {
                    tile.Name = "Item" + groupIndex.ToString() + "-" + itemIndex.ToString();
                    tile.Focusable = true;
                    tile.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                    tile.PivotPoint = Tizen.NUI.PivotPoint.Center;
                    tile.PositionUsesPivotPoint = false;

                    tile.UnitSize = item.UnitSize;
                    tile.LayoutParam.WidthResizePolicy = item.WidthResizePolicy;
                    tile.LayoutParam.HeightResizePolicy = item.HeightResizePolicy;

                    tile.Disabled = item.Disabled;
                    tile.Selected = item.Selected;

                    TextBox commonText = tile.GetElement("MainText") as TextBox;
                    if (commonText != null)
                    {
                        commonText.ThemeTextColorPreset = item.ThemeTextColorPreset;
                        commonText.PointSize = item.PointSize;
                    }

                    // Without an icon URL the image box is hidden. A null URL is not equal to ""
                    // and is therefore assigned as the image source.
                    if (item.ResourceURL != "")
                    {
                        tile.MainImageResourceURL = item.ResourceURL;
                    }
                    else
                    {
                        tile.ImageBoxVisibility = false;
                    }

                    tile.MainText = item.MainTextString;
                    tile.MainTextMarkupEnabled = item.TextMarkupEnabled;

                    // The Selected state is pinned to the original scale, so only focus, not
                    // selection, enlarges a tab. This fits the extra focus-scale width reserved in
                    // UpdateLayout.
                    tile.UpdateStateProperty(StateUtility.Selected, "Scale", new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL));
                    tile.UpdateLayout();
                }
            }

            public override void OnDestroyItemView(Component tile)
            {
                Tizen.Log.Info("TV.FLUX.Component", $"OnDestroyItemView... viewID: {tile?.ID}");

                if (tile != null)
                {
                    tile.FocusGained -= OnTileFocusGained;
                    tile.FocusLost -= OnTileFocusLost;
                    tile.Dispose();
                    tile = null;
                }
            }

            public override int GetGroupCount()
            {
                return mDatas.Count;
            }

            public override int GetItemCount(int groupIndex)
            {
                return mDatas[groupIndex].Count;
            }

            private void OnTileFocusLost(object sender, EventArgs e)
            {
                Component view = sender as Component;
                Log.Info("TV.FLUX.Component", $"OnTileFocusLost... view: {view}");
                if (view == null)
                {
                    return;
                }

                HideDivider(view);
            }

            private void OnTileFocusGained(object sender, EventArgs e)
            {
                Component view = sender as Component;
                Log.Info("TV.FLUX.Component", $"OnTileFocusGained... view: {view}");
                if (view == null)
                {
                    return;
                }

                HideDivider(view);

                // The focused tile is raised so that its enlarged, focused size is drawn over its
                // neighbours instead of being clipped under them.
                view.RaiseToTop();
            }

            private void HideDivider(Component view)
            {
                if (view is TextTileSingleLine tile)
                {
                    ComponentBase divider = tile.GetElement("Divider");
                    if (divider != null)
                    {
                        divider.Hide();
                    }
                }
            }
        }
    }
}
