/*
 * Shows a single-column list of selectable text tiles, each with an optional image, and can size
 * its own height to fit a set number of rows. ListOption passes data to a private ListBridge,
 * which owns the item list and tells the ListV element about each change through its notify calls.
 * ListV then asks the bridge to create, bind and destroy tiles. Every add or reset stamps the
 * current ItemHeight and TextMarkupEnabled onto each item. When MaxWrapItemNum is set, each add,
 * remove or reset recomputes the height through UpdateLayout.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Wraps the preset's "ListV" element. Item data lives in listBridge, and only the tiles
    /// currently loaded exist as views, so each change to an item goes to both the data and any
    /// loaded tile.
    /// </summary>
    public class ListOption : Component
    {
        /// <summary>
        /// Copied into each item when it is added or reset. Changing it later does not affect items
        /// that are already held.
        /// </summary>
        public bool TextMarkupEnabled { get; set; } = false;

        /// <summary>
        /// When above zero, the component's height is fitted to at most this many rows after each
        /// add, remove or reset. At zero or below, the height is left alone.
        /// </summary>
        public int MaxWrapItemNum { get; set; } = 0;

        /// <summary>
        /// The preset's list element, found in Initialize. It stays null if the preset has no
        /// "ListV", and most setters and event accessors then do nothing.
        /// </summary>
        private ListV listV = null;
        /// <summary>
        /// Created in InitializeComponent only when the preset is a PListOption01. It stays null
        /// otherwise, and the data methods then return early.
        /// </summary>
        private ListBridge listBridge = null;

        /// <summary>
        /// -1 means no item has been selected through SelectItemIndex yet.
        /// </summary>
        private int selectItemIndex = -1;


        /// <summary>
        /// Initialize runs after the base constructor, and it needs listBridge to be assigned
        /// already so that SetBridge receives a real bridge.
        /// </summary>
        public ListOption(string preset = "P_ListOption_01") : base(preset, null)
        {
            Initialize();
        }

        /// <inheritdoc/>
        public override void OnFocusGained()
        {
        }

        /// <inheritdoc/>
        public override void OnFocusLost()
        {
        }

        /// <inheritdoc/>
        public override bool OnKey(Tizen.NUI.Key key)
        {
            return false;
        }

        /// <summary>
        /// Sets the item's height and markup flag from this component's current values before
        /// handing it to the bridge, so each tile is bound with them.
        /// </summary>
        public void AddData(ItemData data)
        {
            if (data == null || listBridge == null)
            {
                return;
            }

            data.ItemHeight = ItemHeight;
            data.TextMarkupEnabled = TextMarkupEnabled;
            listBridge.AddData(data);

            // Only refits the height when wrapping is on. Otherwise the component keeps its
            // current size.
            if (MaxWrapItemNum > 0)
            {
                UpdateLayout();
            }
        }

        /// <summary>
        /// The items are copied into the bridge's list with AddRange, so adding to or removing from
        /// the caller's list afterwards has no effect. The item objects themselves are shared.
        /// </summary>
        public void AddData(List<ItemData> datas)
        {
            if (datas == null || listBridge == null)
            {
                return;
            }

            foreach(ItemData data in datas)
            {
                data.ItemHeight = ItemHeight;
                data.TextMarkupEnabled = TextMarkupEnabled;
            }

            listBridge.AddData(datas);

            if (MaxWrapItemNum > 0)
            {
                UpdateLayout();
            }
        }

        /// <summary>
        /// The bridge ignores a range that starts below zero or runs past the end. For example,
        /// with 5 items, RemoveData(3, 3) does nothing.
        /// </summary>
        public void RemoveData(int fromIndex, int removeNum = 1)
        {
            if (listBridge == null)
            {
                return;
            }

            listBridge.RemoveData(fromIndex, removeNum);

            if (MaxWrapItemNum > 0)
            {
                UpdateLayout();
            }
        }

        /// <summary>
        /// Only the text, image URL and image size are taken from data. Height, theme colours,
        /// selection and disabled state stay as they were on the stored item.
        /// </summary>
        public void UpdateData(int index, ItemData data)
        {
            if (data == null || listBridge == null)
            {
                return;
            }

            listBridge.UpdateData(index, data);
        }

        /// <summary>
        /// The bridge keeps the caller's list itself, not a copy, so later changes to that list
        /// reach the bridge without any notification.
        /// </summary>
        public void ResetData(List<ItemData> datas)
        {
            if (datas == null || listBridge == null)
            {
                return;
            }

            foreach (ItemData data in datas)
            {
                data.ItemHeight = ItemHeight;
                data.TextMarkupEnabled = TextMarkupEnabled;
            }

            listBridge.ResetData(datas);

            if (MaxWrapItemNum > 0)
            {
                UpdateLayout();
            }
        }

        /// <summary>
        /// Indices outside 0 to NumOfItem - 1 are ignored. NumOfItem is 0 when there is no bridge,
        /// so every call then returns early.
        /// </summary>
        public void DisableItem(int index, bool disable = true)
        {
            if (index < 0 || index >= NumOfItem)
            {
                return;
            }

            // Stored on the data so that the tile keeps this state if it is rebound after
            // scrolling.
            ItemData data = listBridge?.GetData(index);
            if (data != null)
            {
                data.Disabled = disable;
            }

            // Only a tile that is currently loaded in group 0 is returned. Tiles that are not
            // loaded pick the flag up in OnBindItemView.
            Component item = listV.GetLoadedItemView(0, index);
            if (item != null)
            {
                item.Disabled = disable;
            }
        }

        /// <summary>
        /// Group 0 is the only group the bridge reports.
        /// </summary>
        public void SetFocusTo(int itemIndex)
        {
            listV?.SetFocusTo(0, itemIndex);
        }

        /// <summary>
        /// Forwards to the bridge's divider flag, which IsNeedItemDivider returns for every item.
        /// UpdateLayout also reads it to add the divider gap to each row.
        /// </summary>
        public bool ItemDividerEnabled
        {
            set
            {
                listBridge.ItemDividerEnabled = value;
            }

            get
            {
                return listBridge.ItemDividerEnabled;
            }
        }

/************************** override functions *************************/

        /// <inheritdoc/>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns here without doing anything.
            if (disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
                // The element tree is torn down before the bridge is cleared. Clear nulls the
                // preset, so any tiles destroyed after that point are disposed directly instead of
                // going back to the preset.
                DestroyTree();

                listV = null;
                listBridge?.Clear();
                listBridge = null;
            }

            // Dispose base.
            base.Dispose(type);
        }

        /// <inheritdoc/>
        public override void UpdateLayout()
        {
            // Nothing is laid out until the component has a positive size. Wrapping therefore
            // needs a nonzero starting size before it can set the height.
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            Log.Fatal(LogTag, "--------------, name = " + Name + ", w = " + Size2D.Width + ", h = " + Size2D.Height);

            Layout root = GetElement("RootLayout") as Layout;
            if (root != null)
            {
                Size2D size = Size2D;

                Layout dummy = GetElement("Dummy") as Layout;
                if (dummy != null)
                {
                    // When wrapping applies, the height is replaced by the height of wrapItemNum
                    // rows. Otherwise the current size is passed through unchanged.
                    if (MaxWrapItemNum > 0 && listV != null && listBridge != null)
                    {
                        // The row count is the smaller of the item count and MaxWrapItemNum. For
                        // example, 7 items with a maximum of 5 gives 5 rows, and 3 items gives 3.
                        int wrapItemNum = listBridge.GetItemCount() < MaxWrapItemNum ? listBridge.GetItemCount() : MaxWrapItemNum;
                        // Extra room for a focused item drawn larger while pushed back. It is
                        // (SCALE_FOCUS_IN - 1) × ItemHeight, rounded to the nearest unit by adding
                        // 0.5 before truncating.
                        int pushOffset = PushedBackEnabled ? (int)((Constant.SCALE_FOCUS_IN - 1.0f) * ItemHeight + 0.5f) : 0;
                        // With dividers on, each row grows by the list's divider gap plus one more
                        // RowGap.
                        int dividerGap = ItemDividerEnabled ? listV.ItemDividerGap + RowGap : 0;

                        // Worked example with all paddings 0, ItemHeight 10, RowGap 1, dividers
                        // off and no push: (10 + 1 + 0) × 5 - 1 = 54 units. The trailing RowGap is
                        // removed. With no items, only the paddings minus one RowGap plus
                        // pushOffset remain.
                        int unitHeight = dummy.LayoutParam.Padding.Top + dummy.LayoutParam.Padding.Bottom 
                                        + listV.Padding.Top + listV.Padding.Bottom 
                                        + (ItemHeight + RowGap + dividerGap) * wrapItemNum - RowGap + pushOffset;

                        Log.Fatal(LogTag, string.Format("ListOption Padding:{0},{1} ", dummy.LayoutParam.Padding.Top, dummy.LayoutParam.Padding.Bottom) +
                                            string.Format("listV Padding:{0},{1} ItemHeight:{2} ItemDividerGap:{3} RowGap:{4} pushOffset:{5} ", 
                                                    listV.Padding.Top, listV.Padding.Bottom, ItemHeight, listV.ItemDividerGap, RowGap, pushOffset) + 
                                            string.Format("wrapItemNum:{0} unitHeight:{1}", wrapItemNum, unitHeight));

                        // unitHeight is in layout units and is converted to pixels before it is
                        // applied to both the component and the root layout.
                        size.Height = DisplayMetrics.Instance.UnitToPixel(unitHeight);

                        SizeHeight = size.Height;
                    }

                    root.Size2D = size;
                    root.UpdateLayout();

                    dummy.UpdateLayout();
                }
            }
        }


        /// <summary>
        /// Reads and writes the ListV element's padding. Without a list, setting does nothing and
        /// reading returns a new Extents.
        /// </summary>
        public Tizen.NUI.Extents Padding
        {
            set
            {
                if (listV != null)
                {
                    listV.Padding = value;
                }
            }

            get
            {
                Tizen.NUI.Extents padding = new Tizen.NUI.Extents();
                if (listV != null)
                {
                    padding = listV.Padding;
                }
                return padding;
            }
        }

        /// <summary>
        /// Without a list, setting does nothing and reading returns 0.
        /// </summary>
        public int RowGap
        {
            set
            {
                if (listV != null)
                {
                    listV.RowGap = value;
                }
            }

            get
            {
                return listV != null ? listV.RowGap : 0;
            }
        }

        /// <summary>
        /// Counts the items the bridge holds, which may include items whose tiles are not loaded.
        /// </summary>
        public int NumOfItem
        {
            get
            {
                return listBridge != null ? listBridge.GetItemCount() : 0;
            }
        }

        /// <summary>
        /// Moves the single selection. The old item's data and loaded tile are cleared, and the new
        /// item's data and loaded tile are marked. The tile's ComponentArea element acts as the
        /// selection mark.
        /// </summary>
        public int SelectItemIndex
        {
            set
            {
                Log.Fatal(LogTag, $"value: {value}");

                // An out-of-range value is ignored and the previous selection stays.
                if (value < 0 ||  value >= NumOfItem)
                {
                    return;
                }

                // Skipped on the first selection, when there is nothing to clear.
                if (selectItemIndex != -1)
                {
                    ItemData data = listBridge.GetData(selectItemIndex);
                    if (data != null)
                    {
                        data.Selected = false;
                    }

                    // Only a loaded tile can be updated here. A tile that is not loaded shows its
                    // state from data.Selected when it is next bound.
                    TextTileSingleLine textTile = listV.GetLoadedItemView(0, selectItemIndex) as TextTileSingleLine;
                    Log.Fatal(LogTag, $"textTile: {textTile}");
                    if (textTile != null)
                    {
                        textTile.Checked = false;
                        textTile.GetElement("ComponentArea")?.Hide();
                        textTile.UpdateLayout();
                    }
                }

                // Setting the index that is already selected clears it and then marks it again, so
                // it ends up selected.
                selectItemIndex = value;

                {
                    ItemData data = listBridge.GetData(selectItemIndex);
                    if (data != null)
                    {
                        data.Selected = true;
                    }

                    // Shows the mark on the newly selected tile if it is loaded. Otherwise the
                    // next bind shows it.
                    TextTileSingleLine textTile = listV.GetLoadedItemView(0, selectItemIndex) as TextTileSingleLine;
                    if (textTile != null)
                    {
                        textTile.GetElement("ComponentArea")?.Show();
                        textTile.UpdateLayout();
                    }
                }
            }

            get
            {
                return selectItemIndex;
            }
        }

        /// <summary>
        /// Read when items are added or reset, and by UpdateLayout. Items already held keep the
        /// height they were stamped with.
        /// </summary>
        public int ItemHeight { set; get; }

        public bool PushedBackEnabled
        {
            set
            {
                if (listV != null)
                {
                    listV.PushedBackEnabled = value;
                }
            }

            get
            {
                return listV != null ? listV.PushedBackEnabled : false;
            }
        }

        /// <summary>
        /// Handlers go straight to the ListV element. A handler added while there is no list is
        /// dropped and is never raised.
        /// </summary>
        public event global::System.EventHandler<ListBase.ItemClickEventArgs> ItemClickEvent
        {
            add
            {
                if (listV != null)
                {
                    listV.ItemClickEvent += value;
                }
            }
            remove
            {
                if (listV != null)
                {
                    listV.ItemClickEvent -= value;
                }
            }
        }

        public event global::System.EventHandler<ListBase.ListEventArgs> ListEvent
        {
            add
            {
                if (listV != null)
                {
                    listV.ListEvent += value;
                }
            }
            remove
            {
                if (listV != null)
                {
                    listV.ListEvent -= value;
                }
            }
        }


        /// <inheritdoc/>
        internal override void InitializeComponent(PresetBase preset)
        {
            PListOption01 presetListOption01 = preset as PListOption01;
            if (presetListOption01 != null)
            {
                listBridge = new ListBridge(presetListOption01, new List<ItemData>());
            }
        }


        /// <summary>
        /// Binds the preset's ListV element to the bridge. If the element is missing, listV stays
        /// null.
        /// </summary>
        private void Initialize()
        {
            ListV listV = GetElement("ListV") as ListV;
            if (listV != null)
            {
                this.listV = listV;
                this.listV.SetBridge(listBridge);
            }
        }


        /// <summary>
        /// Data for one tile. The public members are set by the caller. The internal flags and
        /// height are set by ListOption and read when the tile is bound.
        /// </summary>
        public class ItemData
        {
            public string ThemeOverlayColorPreset { get; set; }

            public string ThemeOverlayColorChip { get; set; }

            public string MainImageURL { get; set; }

            public UnitSize MainImageSize { get; set; }

            public string MainText { get; set; }

            /// <summary>
            /// Set through SelectItemIndex. It decides whether the ComponentArea mark is shown when
            /// the tile is bound.
            /// </summary>
            internal bool Selected { get; set; } = false;

            internal bool Disabled { get; set; } = false;

            internal bool TextMarkupEnabled { get; set; } = false;

            /// <summary>
            /// Stamped from ListOption.ItemHeight at add or reset time, and applied as the tile's
            /// unit height when bound.
            /// </summary>
            internal int ItemHeight { get; set;}

            public ItemData()
            { }
        }

        /// <summary>
        /// Adapter between the item list and ListV. It reports one group, creates tiles from the
        /// preset, and fills them from listDatas when they are bound.
        /// </summary>
        private class ListBridge : Bridge
        {
            public ListBridge(PListOption01 preset, List<ItemData> datas)
            {
                this.preset = preset;
                this.listDatas = datas;
            }

            /// <summary>
            /// Lets go of the preset and the items. Any later data call on this bridge would find
            /// listDatas null.
            /// </summary>
            public void Clear()
            {
                preset = null;
                listDatas.Clear();
                listDatas = null;
            }

            public void AddData(ItemData data)
            {
                listDatas.Add(data);
                // Reports one added item to group 0.
                NotifyDataAdded(0, 1);
            }

            public void AddData(List<ItemData> datas)
            {
                listDatas.AddRange(datas);
                // Reports the whole batch, as many items as datas holds, as added to group 0.
                NotifyDataAdded(0, datas.Count);
            }

            public void RemoveData(int fromIndex, int removeNum)
            {
                // The whole range must lie inside the list, or the call is ignored.
                if (fromIndex < 0 || (fromIndex + removeNum) > GetItemCount())
                {
                    return;
                }

                listDatas.RemoveRange(fromIndex, removeNum);
                NotifyDataRemoved(0, fromIndex, removeNum);
            }

            /// <summary>
            /// Updates the stored item in place and reports a change to one item at index in group
            /// 0.
            /// </summary>
            public void UpdateData(int index, ItemData data)
            {
                if (index < 0 || index >= GetItemCount())
                {
                    return;
                }

                listDatas[index].MainText = data.MainText;
                listDatas[index].MainImageURL = data.MainImageURL;
                listDatas[index].MainImageSize = data.MainImageSize;

                NotifyDataChanged(0, index, 1);
            }

            /// <summary>
            /// The old list is emptied before it is dropped, then the caller's list becomes the
            /// backing list and the view is told to reload everything.
            /// </summary>
            public void ResetData(List<ItemData> datas)
            {
                listDatas.Clear();
                listDatas = datas;

                NotifyDataReset();
            }

            /// <summary>
            /// Returns null for any out-of-range index instead of throwing.
            /// </summary>
            public ItemData GetData(int itemIndex)
            {
                if (itemIndex < 0 || itemIndex >= listDatas.Count)
                {
                    return null;
                }

                return listDatas[itemIndex];
            }

/**************************** override functions ****************************/

            public override Component OnCreateItemView(string viewType)
            {
                // Every tile comes from the preset whatever the view type. After Clear this
                // returns null.
                return preset?.CreateListItem();
            }

            /// <summary>
            /// Fills a tile from its data each time the list loads or reuses it. Any state set
            /// straight on a tile is replaced here by what the data holds.
            /// </summary>
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                TextTileSingleLine textTile = itemView as TextTileSingleLine;
                if (textTile != null)
                {
                    // itemIndex is used directly against the single list, since there is only
                    // group 0.
                    ItemData data = listDatas[itemIndex];
                    if(data == null)
                    {
                        return;
                    }

                    // For example, item 3 in group 0 is named "Item0-3".
                    textTile.Name = "Item" + groupIndex.ToString() + "-" + itemIndex.ToString();
                    textTile.Focusable = true;

                    // Width follows the parent and height is fixed to the item's stamped unit
                    // height.
                    textTile.UnitSizeHeight = data.ItemHeight;
                    textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    textTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

                    textTile.MainText = data.MainText;
                    textTile.MainImageResourceURL = data.MainImageURL;
                    textTile.MainTextMarkupEnabled = data.TextMarkupEnabled;

                    // An empty or null URL hides the image element, so the text-only tiles have no
                    // blank image area.
                    if (string.IsNullOrEmpty(data.MainImageURL))
                    {
                        textTile.GetElement("MainImage")?.Hide();
                    }
                    else
                    {
                        ComponentBase element = textTile.GetElement("MainImage");
                        // A preset overlay colour takes priority over a chip colour, and only one
                        // is applied. If neither is set, the image keeps whatever overlay it
                        // already had.
                        if (data.ThemeOverlayColorPreset != null)
                        {
                            ImageBox imageBox = element as ImageBox;
                            if (imageBox != null)
                            {
                                imageBox.ThemeOverlayColorPreset = data.ThemeOverlayColorPreset;
                            }
                        }
                        else if (data.ThemeOverlayColorChip != null)
                        {
                            ImageBox imageBox = element as ImageBox;
                            if (imageBox != null)
                            {
                                imageBox.ThemeOverlayColorChip = data.ThemeOverlayColorChip;
                            }
                        }
                        element?.Show();
                    }

                    // Shown for the selected item and hidden for all others, so a reused tile
                    // cannot keep a stale mark.
                    Component elementComponentarea = textTile.GetElement("ComponentArea") as Component;
                    if (elementComponentarea != null)
                    {
                        if (data.Selected)
                        {
                            elementComponentarea.Show();
                        }
                        else
                        {
                            elementComponentarea.Hide();
                        }
                    }

                    // Applied last, after the text, image and selection have been bound.
                    textTile.Disabled = data.Disabled;
                }
            }

            /// <summary>
            /// Tiles go back to the preset while it is held. After Clear they are disposed
            /// directly.
            /// </summary>
            public override void OnDestroyItemView(Component tile)
            {
                if (preset != null)
                {
                    preset.DestroyListItem(tile);
                }
                else
                {
                    tile?.Dispose();
                }
            }

            /// <summary>
            /// The list is flat, so there is always one group.
            /// </summary>
            public override int GetGroupCount()
            {
                return 1;
            }

            public override int GetItemCount(int groupIndex = 0)
            {
                return listDatas.Count;
            }

            /// <summary>
            /// The same answer for every item, so dividers are either on for all items or off for
            /// all.
            /// </summary>
            public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
            {
                return this.ItemDividerEnabled;
            }

            private PListOption01 preset;
            private List<ItemData> listDatas;
        }
    }
}
