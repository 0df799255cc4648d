/*
 * Supplies a positioned ScrollableItem for each slot the layout asks for: a group title, an item
 * divider, a group divider or gap, a group folder, or a regular item view. Each lookup tries three
 * sources in order: items scrapped during the current layout pass whose layout position and view
 * type match, then the shared RecycledViewPool, and finally new creation through the Bridge or the
 * ScrollableBase Preset. Data is bound from the Bridge when the view comes from the pool or is
 * new, and for a scrapped item view only when it is flagged NeedUpdate. ScrapView, UnscrapView and
 * RecycleView manage the scrap list and return items to the pool, which SetRecycledViewPool
 * supplies.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// @cond
    internal class Recycler
    {
        /// <summary>
        /// Source of the Bridge, Preset, GroupGap and scrollable info consulted on every lookup;
        /// when it is null, lookups that need the Bridge return null.
        /// </summary>
        private ScrollableBase scrollableBase;
        private RecycledViewPool recyclerPool;
        /// <summary>
        /// Times each item bind at the serial-scroll tracing level.
        /// </summary>
        private readonly PerformanceTracker performanceTracker = new PerformanceTracker();
        /// <summary>
        /// When false, every item returned by GetViewForPosition has text enlargement switched off
        /// on all nested TextBoxes.
        /// </summary>
        internal bool TextEnlargeEnabled { get; set; } = true;
        /// <summary>
        /// Copied onto each item component that is bound from the pool or newly created.
        /// </summary>
        internal bool AudioFeedbackEnabled { get; set; } = true;

        /// <summary>
        /// Items detached during the current layout pass that can be reattached at the same
        /// position without rebinding; ScrapView adds to it, and UnscrapView or Clear remove from
        /// it.
        /// </summary>
        private List<ScrollableItem> attachedScraps = new List<ScrollableItem>();

        public Recycler(ScrollableBase recyclerView)
        {
            scrollableBase = recyclerView;
        }

        public void SetViewCacheSize(int viewCount)
        {
        }

        /**
         * Obtain a view initialized by the adapter.
         *
         * @param groupIndex
         * @param itemIndex
         * @param itemType
         * @return
         */
        public ScrollableItem GetViewForPosition(int groupIndex, int itemIndex, int itemType)
        {
            // Dispatches on itemType: 0 is a title, 2 an item divider, 3 a group divider or gap,
            // and 4 a folder; any other value, 1 included, continues as a regular item view.
            if (itemType == 0)
            {
                return GetTitleForGroup(groupIndex);
            }
            else if (itemType == 2)
            {
                return GetDividerForItem(groupIndex, itemIndex);
            }
            else if (itemType == 3)
            {
                return GetDividerForGroup(groupIndex);
            }
            else if (itemType == 4)
            {
                return GetFolderForGroup(groupIndex);
            }

            Bridge bridge = scrollableBase?.GetBridge();
            if (bridge == null)
            {
                return null;
            }

            // check the boundary
            if (groupIndex < 0 || groupIndex >= bridge.GetGroupCount())
            {
                return null;
            }
            if (itemIndex < 0 || itemIndex >= bridge.GetItemCount(groupIndex))
            {
                return null;
            }
            if (attachedScraps == null)
                return null;

            // try to find from the attached scraps
            string viewType = bridge.GetItemViewType(groupIndex, itemIndex);
            ScrollableItem holder = null;
            for (int i = 0; i < attachedScraps.Count; i++)
            {
                ScrollableItem item = attachedScraps[i];
                if (item == null)
                    continue;
                // A scrap matches on its layout position and view type; if the type at that
                // position has changed, the scrap is skipped and a different view is obtained
                // below.
                if (item.LayoutGroupIndex == groupIndex &&
                        item.LayoutItemIndex == itemIndex &&
                        item.ItemViewType == viewType)
                {
                    holder = item;
                    // bind view if needed
                    if (holder.NeedUpdate)
                    {
                        performanceTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL);
                        // update data
                        bridge.OnBindItemView(holder.ItemView as Component, groupIndex, itemIndex);
                        performanceTracker.Stop("              Recycler::GetViewForPosition - TYPE_ITEM_VIEW - OnBindItemView");
                        holder.NeedUpdate = false;
                    }
                    break;
                }
            }

            // Views from the pool or newly created are always bound, since a pooled view still
            // holds data from its previous position.
            if (holder == null)
            {
                // try to find from recycled pool
                holder = recyclerPool?.GetRecycledView(viewType);
                if (holder == null)
                {
                    // bind view if there's no recycled view
                    holder = new ScrollableItem(bridge.OnCreateItemView(viewType));
                }

                performanceTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL);
                // update data
                bridge.OnBindItemView(holder.ItemView as Component, groupIndex, itemIndex);
                performanceTracker.Stop("              Recycler::GetViewForPosition - TYPE_ITEM_VIEW - OnBindItemView");

                Component itemViewComponent = holder?.ItemView as Component;
                if (itemViewComponent != null)
                {
                    // A view that already has a name, including one reused from the pool, keeps
                    // that name.
                    if (String.IsNullOrEmpty(itemViewComponent.Name))
                    {
                        // set unique name if it doesn't have
                        itemViewComponent.Name = $"ItemView{groupIndex}-{itemIndex}";
                    }
                    // fix layout size as specified
                    // match parent case should not be changed
                    if (itemViewComponent.UnitSizeWidth != 0 &&
                        itemViewComponent.LayoutParam.WidthResizePolicy != ResizePolicyTypes.MatchParent)
                        itemViewComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                    // Same rule for height: a nonzero UnitSizeHeight switches any policy other
                    // than MatchParent to Fixed, while 0 leaves the policy untouched.
                    if (itemViewComponent.UnitSizeHeight != 0 &&
                        itemViewComponent.LayoutParam.HeightResizePolicy != ResizePolicyTypes.MatchParent)
                        itemViewComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

                    ScrollableInfo scrollableInfo = scrollableBase?.GetScrollableInfo();
                    // LongPressed is only ever set here, never cleared; GetRecycledView resets it
                    // for pooled views.
                    if (scrollableInfo?.LongPressMode == true)
                    {
                        // use long-pressed as selected mode
                        itemViewComponent.LongPressed = true;
                    }
                    // Applied on every bind, so pooled views also pick up the current
                    // AudioFeedbackEnabled value.
                    itemViewComponent.AutoFocusRoundingOffEnabled = true;
                    itemViewComponent.AudioFeedbackEnabled = AudioFeedbackEnabled;
                }

                // update info
                holder.GroupIndex = groupIndex;
                // These are the data positions; the scrap matching above reads LayoutGroupIndex
                // and LayoutItemIndex instead.
                holder.ItemIndex = itemIndex;
                holder.ItemViewType = viewType;
                holder.ItemType = ScrollableItem.Type.TYPE_ITEM_VIEW;
            }

            // Applies to every returned item, scrapped ones included, for as long as enlargement
            // is disabled.
            if (!TextEnlargeEnabled)
                UpdateTextEnlargeSpec(holder?.ItemView);
            return holder;
        }

        /// <summary>
        /// Clears the item's ScrapContainer and old position; items flagged PendingRemove are reset
        /// but kept out of the pool, so they are never handed out again.
        /// </summary>
        public void RecycleView(ScrollableItem holder)
        {
            holder.ScrapContainer = null;
            holder.ClearOldPosition();
            if (!holder.PendingRemove)
                recyclerPool.PutRecycledView(holder);
        }

        /**
         * Returns the current number of scraps.
         *
         * @return The current number of scraps
         */
        public int GetScrapCount()
        {
            return attachedScraps.Count;
        }

        /**
         * Returns the scrap ScrollableItem at the given index.
         *
         * @param index The scrap ScrollableItem to return.
         * @return TScrollableItem that was stored as scrap at the given index.
         */
        public ScrollableItem GetScrapViewAt(int index)
        {
            // The index must lie between 0 and GetScrapCount() - 1, or the list indexer throws.
            return attachedScraps[index];
        }


        /**
         * Clear out the attached scraps.
         */
        public void Clear()
        {
            // Only empties the list: the items' ScrapContainer references are left as they are,
            // and nothing is sent to the pool.
            attachedScraps.Clear();
        }

        internal void ScrapView(ScrollableItem holder)
        {
            // No duplicate check is made, so scrapping the same item twice lists it twice, and
            // UnscrapView's Remove takes out only one entry.
            attachedScraps.Add(holder);
            holder.ScrapContainer = this;
        }

        internal void UnscrapView(ScrollableItem holder)
        {
            attachedScraps.Remove(holder);
            holder.ScrapContainer = null;
        }

        internal void SetRecycledViewPool(RecycledViewPool pool)
        {
            // Pool used by every fallback lookup and by RecycleView.
            recyclerPool = pool;
        }

        private ScrollableItem GetTitleForGroup(int groupIndex)
        {
            Bridge bridge = scrollableBase?.GetBridge();
            if (bridge == null)
            {
                return null;
            }

            // check the boundary
            if (groupIndex < 0 || groupIndex >= bridge.GetGroupCount())
            {
                return null;
            }

            // update group title
            Dictionary<string, object> titleProperties = new Dictionary<string, object>();
            bridge.GetTitleTextProperty(groupIndex, titleProperties);
            string groupTitle = null;
            object titleText;
            // The "Text" entry of the title properties wins; GetTitleText is asked only when that
            // entry is missing, is not a string or is empty, and a group with no title from either
            // source gets no title view.
            if (titleProperties.TryGetValue("Text", out titleText))
            {
                groupTitle = titleText as string;
            }
            if (String.IsNullOrEmpty(groupTitle))
            {
                // legacy support
                groupTitle = bridge.GetTitleText(groupIndex);
                if (String.IsNullOrEmpty(groupTitle))
                {
                    return null;
                }
            }

            if (attachedScraps == null)
                return null;

            // try to find from the attached scraps
            string viewType = ScrollableItem.Type.TYPE_GROUP_TITLE.ToString();
            ScrollableItem holder = null;
            for (int i = 0; i < attachedScraps.Count; i++)
            {
                // Titles match on group and type only, and a scrapped title is refreshed with the
                // current properties and text on every lookup, not only when NeedUpdate is set.
                if (attachedScraps[i].LayoutGroupIndex == groupIndex && attachedScraps[i].ItemViewType == viewType)
                {
                    holder = attachedScraps[i];
                    // update data
                    if (holder.ItemView is TextBox titleTextBox)
                    {
                        titleTextBox.SetProperty(titleProperties);
                        titleTextBox.Text = groupTitle;
                    }
                    break;
                }
            }

            if (holder == null)
            {
                // try to find from recycled pool
                holder = recyclerPool.GetRecycledView(viewType);
                if (holder == null)
                {
                    // bind view if there's no reusable view
                    var title = scrollableBase.Preset?.CreateGroupTitle(groupIndex);
                    // Without a Preset, or when the Preset creates nothing, the group gets no
                    // title view.
                    if (title == null)
                    {
                        return null;
                    }
                    holder = new ScrollableItem(title);
                }

                if (holder != null)
                {
                    holder.ItemView.Name = $"GroupTitle{groupIndex}";
                    // update data
                    if (holder.ItemView is TextBox titleTextBox)
                    {
                        titleTextBox.SetProperty(titleProperties);
                        titleTextBox.Text = groupTitle;
                    }
                    // update info
                    holder.GroupIndex = groupIndex;
                    // Titles, dividers and folders belong to a whole group, so they carry
                    // NO_POSITION as their item index.
                    holder.ItemIndex = ScrollableItem.NO_POSITION;
                    holder.ItemViewType = viewType;
                    holder.ItemType = ScrollableItem.Type.TYPE_GROUP_TITLE;
                }
            }

            return holder;

        }

        private ScrollableItem GetDividerForGroup(int groupIndex)
        {
            Bridge bridge = scrollableBase?.GetBridge();
            if (bridge == null)
            {
                return null;
            }

            // check the boundary
            if (groupIndex < 0 || groupIndex >= bridge.GetGroupCount() - 1)
            {
                return null;
            }
            // Only groups before the last can have one: with 3 groups, indices 0 and 1 qualify and
            // 2 returns null. A qualifying group still needs either a Bridge divider or a nonzero
            // GroupGap.
            if (bridge.IsNeedGroupDivider(groupIndex) == false
                && scrollableBase.GroupGap == 0)
            {
                return null;
            }

            // Gaps and real dividers use different view types, so the pool never hands a bare gap
            // Component to a slot that expects a Preset divider, or the reverse.
            string viewType = TYPE_GROUP_GAP;
            if (bridge.IsNeedGroupDivider(groupIndex))
            {
                viewType = ScrollableItem.Type.TYPE_GROUP_DIVIDER.ToString();
            }

            ScrollableItem holder;

            if (attachedScraps == null)
                return null;

            // try to find from the attached scraps
            holder = null;
            for (int i = 0; i < attachedScraps.Count; i++)
            {
                if (attachedScraps[i].LayoutGroupIndex == groupIndex && attachedScraps[i].ItemViewType == viewType)
                {
                    holder = attachedScraps[i];
                    break;
                }
            }

            if (holder == null)
            {
                // try to find from recycled pool
                holder = recyclerPool.GetRecycledView(viewType);
                if (holder == null)
                {
                    Component divider = null;
                    if (bridge.IsNeedGroupDivider(groupIndex))
                    {
                        // bind view if there's no recycled view
                        divider = scrollableBase.Preset?.CreateGroupDivider(groupIndex);
                        if (divider == null)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // create generic divider view for group-gap
                        divider = new Component();
                    }
                    holder = new ScrollableItem(divider);
                }

                // update data
                holder.ItemView.Name = $"GroupDivider{groupIndex}";
                // update info
                holder.GroupIndex = groupIndex;
                holder.ItemIndex = ScrollableItem.NO_POSITION;
                holder.ItemViewType = viewType;
                // Dividers and gaps are both marked TYPE_GROUP_DIVIDER; only ItemViewType tells
                // them apart.
                holder.ItemType = ScrollableItem.Type.TYPE_GROUP_DIVIDER;
            }

            return holder;
        }

        /// <summary>
        /// View-type key for plain group-gap spacers, kept distinct from the TYPE_GROUP_DIVIDER
        /// key.
        /// </summary>
        static readonly string TYPE_GROUP_GAP = "TYPE_GROUP_GAP";

        private ScrollableItem GetFolderForGroup(int groupIndex)
        {
            Bridge bridge = scrollableBase?.GetBridge();
            if (bridge == null)
            {
                return null;
            }

            // check the boundary
            if (groupIndex < 0 || groupIndex >= bridge.GetGroupCount())
            {
                return null;
            }
            // Folders exist only for groups that the Bridge reports as foldable.
            if (!bridge.IsGroupFoldable(groupIndex))
            {
                return null;
            }

            string viewType = ScrollableItem.Type.TYPE_GROUP_FOLDER.ToString();

            ScrollableItem holder;

            if (attachedScraps == null)
                return null;

            // try to find from the attached scraps
            holder = null;
            for (int i = 0; i < attachedScraps.Count; i++)
            {
                if (attachedScraps[i].LayoutGroupIndex == groupIndex && attachedScraps[i].ItemViewType == viewType)
                {
                    holder = attachedScraps[i];
                    break;
                }
            }

            // A scrapped folder is returned as it is, while pooled or new folders are bound for
            // this group with OnBindGroupFolder.
            if (holder == null)
            {
                // try to find from recycled pool
                holder = recyclerPool.GetRecycledView(viewType);
                if (holder == null)
                {
                    // bind view if there's no reusable view
                    holder = new ScrollableItem(bridge.OnCreateGroupFolder(groupIndex));
                }

                // update data
                bridge.OnBindGroupFolder(holder.ItemView as Component, groupIndex);
                // update info
                holder.GroupIndex = groupIndex;
                holder.ItemIndex = ScrollableItem.NO_POSITION;
                holder.ItemViewType = viewType;
                holder.ItemType = ScrollableItem.Type.TYPE_GROUP_FOLDER;
            }

            return holder;
        }

        private ScrollableItem GetDividerForItem(int groupIndex, int itemIndex)
        {
            Bridge bridge = scrollableBase != null ? scrollableBase.GetBridge() : null;
            if (bridge == null)
            {
                return null;
            }

            // check the boundary
            if (groupIndex < 0 || groupIndex >= bridge.GetGroupCount())
            {
                return null;
            }
            // Dividers go only between items: with 5 items, itemIndex 0 to 3 can get one, and 4
            // returns null.
            if (itemIndex < 0 || itemIndex >= (bridge.GetItemCount(groupIndex) - 1))
            {
                return null;
            }
            if (bridge.IsNeedItemDivider(groupIndex, itemIndex) == false)
            {
                return null;
            }

            if (attachedScraps == null)
                return null;

            string viewType = ScrollableItem.Type.TYPE_ITEM_DIVIDER.ToString();

            // try to find from the attached scraps
            ScrollableItem holder = null;
            for (int i = 0; i < attachedScraps.Count; i++)
            {
                // Item dividers match on both layout indices because each one sits after a
                // specific item.
                if (attachedScraps[i].LayoutGroupIndex == groupIndex &&
                        attachedScraps[i].LayoutItemIndex == itemIndex &&
                        attachedScraps[i].ItemViewType == viewType)
                {
                    holder = attachedScraps[i];
                    break;
                }
            }

            if (holder == null)
            {
                // try to find from generic pool
                holder = recyclerPool.GetRecycledView(viewType);
                if (holder == null)
                {
                    // bind view if there's no recycled view
                    var divider = scrollableBase.Preset?.CreateItemDivider(groupIndex);
                    // CreateItemDivider receives only the group index, so every new divider in a
                    // group is built the same way.
                    if (divider == null)
                    {
                        return null;
                    }
                    holder = new ScrollableItem(divider);
                }

                // update data
                holder.ItemView.Name = $"ItemDivider{groupIndex}-{itemIndex}";
                // update info
                holder.GroupIndex = groupIndex;
                holder.ItemIndex = itemIndex;
                holder.ItemViewType = viewType;
                holder.ItemType = ScrollableItem.Type.TYPE_ITEM_DIVIDER;
            }

            return holder;
        }

        /// <summary>
        /// Walks the view tree depth-first and turns off IsTextEnlarge on every TextBox; recursion
        /// continues only through children that are ComponentBase, since any other child is passed
        /// on as null and ends that branch.
        /// </summary>
        internal void UpdateTextEnlargeSpec(FluxView parent)
        {
            if (parent != null)
            {
                foreach (View child in parent.Children)
                {
                    if (child is TextBox textbox)
                    {
                        textbox.IsTextEnlarge = false;
                        // Logs each TextBox it changes, with its name, text and new flag value.
                        Tizen.Log.Info("TV.FLUX.Component", $"{textbox}:{textbox.Name},{textbox.Text}, text.IsTextEnlarge:{textbox.IsTextEnlarge}");
                    }
                    UpdateTextEnlargeSpec(child as ComponentBase);
                }
            }
        }
    }
    /// @endcond
}
