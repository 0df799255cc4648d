/*
 * ChildHelper keeps the ordered list of items attached to its owning ScrollableBase, plus a table
 * from view ID to item for items where IsViewOrFolder is true. For those items it also subscribes
 * focus and key handlers. AddView either unscraps a reused item or adds its view to the owner and
 * reports the attach. The removal paths report to the owner and drop the item from the list:
 * RemoveView detaches, RemoveAndDestroyView destroys and unsubscribes, and the recycle variants
 * hand items to a Recycler. ScrapViews moves every child into the recycler's scrap list, and
 * RemoveAndRecycleScraps or RemoveAndDestroyScraps later drain that list. The handlers look up the
 * sender's ID in the table and forward to the owner. Destroy nulls all fields, so any later call
 * would hit a null reference.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class ChildHelper
    {
        private const string LogTag = "TV.FLUX.Component";
        private ScrollableBase scrollableBase;
        private readonly PerformanceTracker performanceTracker = new PerformanceTracker();
        /// <summary>
        /// List order is the child index used by GetChildAt and by AddView's index argument;
        /// itemViewTable holds only IsViewOrFolder items, keyed by ItemView.ID.
        /// </summary>
        private List<ScrollableItem> childList = new List<ScrollableItem>();
        private Dictionary<uint, ScrollableItem> itemViewTable = new Dictionary<uint, ScrollableItem>();
        public ChildHelper(ScrollableBase owner)
        {
            scrollableBase = owner;
        }

        public void Clear()
        {
            // Handlers are removed only for IsViewOrFolder items, matching where AddView
            // subscribed, and only items with a non-null view are reported as destroyed.
            itemViewTable.Clear();
            foreach (var item in childList)
            {
                if (item.ItemView != null)
                {
                    if (item.IsViewOrFolder)
                    {
                        item.ItemView.FocusLost -= OnTileFocusLost;
                        item.ItemView.FocusGained -= OnTileFocusGained;
                        item.ItemView.KeyEvent -= OnTileKeyEvent;
                    }
                    scrollableBase.DispatchChildDestroyed(item);
                }
            }
            childList.Clear();
        }

        public void Destroy()
        {
            // Clear runs first so handlers are detached and the owner is notified while the
            // references still exist.
            Clear();
            childList = null;
            itemViewTable = null;
            scrollableBase = null;
        }

        public void ScrapViews(Recycler recycler)
        {
            // The recycler is emptied first so its scraps are exactly the current children; the
            // views stay in the owner, so a later AddView unscraps them instead of adding them
            // again.
            recycler.Clear();
            foreach(var item in childList)
            {
                recycler.ScrapView(item);
            }
            childList.Clear();
        }

        internal void RemoveAndRecycleScraps(Recycler recycler)
        {
            // After ScrapViews the list is already empty, so RemoveView's list removal returns
            // false, but each scrap is still reported as detached before it is recycled.
            int scrapCount = recycler.GetScrapCount();
            for(int i=0;i<scrapCount;i++)
            {
                var scrap = recycler.GetScrapViewAt(i);
                RemoveView(scrap);
                recycler.RecycleView(scrap);
            }
            recycler.Clear();
        }

        internal void RemoveAndDestroyScraps(Recycler recycler)
        {
            int scrapCount = recycler.GetScrapCount();
            for(int i=0;i<scrapCount;i++)
            {
                var scrap = recycler.GetScrapViewAt(i);
                RemoveAndDestroyView(scrap);
            }
            recycler.Clear();
        }

        public void AddView(ScrollableItem item, int index)
        {
            // A null item or view is logged and ignored, leaving the list unchanged.
            if (item == null || item.ItemView == null)
            {
                Tizen.Log.Fatal(LogTag, $"item:[{item}], item.ItemView:[{item?.ItemView}]");
                return;
            }
            // item is scrapped item, just pull it out, if not, create an item view for this item.
            if (item.IsScrap())
            {
                item.Unscrap();
            }
            else
            {
                performanceTracker.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_SCROLL);
                scrollableBase.Add(item.ItemView); // AddView in LinearLayout
                performanceTracker.Stop("              AddView - scrollableBase.Add");

                scrollableBase.DispatchChildAttached(item.ItemView as Component);
            }

            // -1 means append; with 3 children the index becomes 3. Any other index outside
            // 0..Count makes List.Insert throw.
            if (index == -1)
            {
                index = childList.Count;
            }

            childList.Insert(index, item);

            if (item.IsViewOrFolder)
            {
                // The ID check stops double subscription when a view comes back, for example an
                // unscrapped item whose table entry survived ScrapViews.
                if (!itemViewTable.ContainsKey(item.ItemView.ID))
                {
                    itemViewTable.Add(item.ItemView.ID, item);
                    item.ItemView.FocusLost += OnTileFocusLost;
                    item.ItemView.FocusGained += OnTileFocusGained;
                    item.ItemView.KeyEvent += OnTileKeyEvent;
                }
            }
        }

        public bool RemoveAndDestroyView(ScrollableItem item)
        {
            if (item == null || item.ItemView == null)
            {
                Tizen.Log.Fatal(LogTag, $"item:[{item}], item.ItemView:[{item?.ItemView}]");
                return false;
            }

            Tizen.Log.Fatal(LogTag, $"view:[{item.ItemView.ID}]{item.ItemView.Name}");

            if (itemViewTable.ContainsKey(item.ItemView.ID))
            {
                itemViewTable.Remove(item.ItemView.ID);
            }

            // Unsubscribing is done for every item; in C# removing a handler that was never added
            // does nothing.
            item.ItemView.FocusLost -= OnTileFocusLost;
            item.ItemView.FocusGained -= OnTileFocusGained;
            item.ItemView.KeyEvent -= OnTileKeyEvent;

            scrollableBase.DispatchChildDestroyed(item);

            // Returns whether the item was actually in the child list.
            return childList.Remove(item);
        }

        public bool RemoveView(ScrollableItem item)
        {
            if (item == null || item.ItemView == null)
            {
                Tizen.Log.Fatal(LogTag, $"item:[{item}], item.ItemView:[{item?.ItemView}]");
                return false;
            }
            // Only detaches: the table entry and handlers stay, so re-adding the same view skips
            // resubscribing.
            scrollableBase.DispatchChildDetached(item.ItemView as Component);

            return childList.Remove(item);
        }

        internal void RemoveAndRecycleItems(Recycler recycler)
        {
            // With no recycler the children are left untouched.
            if (recycler == null)
                return;

            foreach (var item in childList)
            {
                scrollableBase.DispatchChildDetached(item.ItemView as Component);
                recycler.RecycleView(item);
            }

            childList.Clear();
        }

        public int GetChildCount()
        {
            return childList.Count;
        }

        public ScrollableItem GetChildAt(int index)
        {
            // An out-of-range index returns null rather than throwing.
            if (index < 0 || index >= childList.Count)
            {
                return null;
            }
            return childList[index];
        }

        public Component FindContainingItemView(Component view)
        {
            if (view == null)
            {
                return null;
            }

            // Climbs parents until the next parent is the owner, e.g. a label inside a tile inside
            // the list yields the tile; a view outside the list ends at a null parent and returns
            // null.
            FluxView v = view;
            FluxView parent = v.GetParent() as FluxView;

            while (parent != null && parent != scrollableBase)
            {
                v = parent;
                parent = v.GetParent() as FluxView;
            }
            return parent == scrollableBase ? v as Component : null;
        }

        public ScrollableItem FindContainingItem(Component view)
        {
            Component itemView = FindContainingItemView(view);
            // Only IsViewOrFolder items can be found, since only they are in the table.
            if (itemView != null && itemViewTable.ContainsKey(itemView.ID))
            {
                return itemViewTable[itemView.ID];
            }
            return null;
        }

        private void OnTileFocusLost(object sender, global::System.EventArgs e)
        {
            Tizen.Log.Debug("PerformanceTracker", "OnTileFocusLost-Start !!");
            Component itemView = sender as Component;
            if (itemView != null)
            {
                // Senders not in the table, such as views already destroyed or cleared, are
                // ignored.
                if (itemViewTable.ContainsKey(itemView.ID))
                {
                    scrollableBase.OnChildFocusLost(itemViewTable[itemView.ID]);
                }
            }
            Tizen.Log.Debug("PerformanceTracker", "OnTileFocusLost-End  !!");
        }

        private void OnTileFocusGained(object sender, global::System.EventArgs e)
        {
            Tizen.Log.Debug("PerformanceTracker", "OnTileFocusGained-Start  !!");
            Component itemView = sender as Component;
            if (itemView != null)
            {
                if (itemViewTable.ContainsKey(itemView.ID))
                {
                    scrollableBase.OnChildFocusGained(itemViewTable[itemView.ID]);
                }
            }
            Tizen.Log.Debug("PerformanceTracker", "OnTileFocusGained-End  !!");
        }

        private bool OnTileKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                // Only the key-down of Return counts: it plays the select sound, then selects the
                // focused item, then reports a click for the sender's item if known.
                if (e.Key.KeyPressedName == "Return")
                {
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                    scrollableBase.SelectFocusItem();
                    Component itemView = sender as Component;
                    if (itemView != null && itemViewTable.ContainsKey(itemView.ID))
                    {
                        scrollableBase.DispatchItemClicked(itemViewTable[itemView.ID]);
                    }
                }
            }
            // Always returns false, so the key event is never marked as consumed.
            return false;
        }


    }
}
