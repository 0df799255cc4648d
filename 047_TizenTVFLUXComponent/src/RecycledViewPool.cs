/*
 * Keeps detached ScrollableItems in per-view-type queues so a scrollable can reuse views instead
 * of creating new ones. PutRecycledView parks an item in a hidden, neutral state and saves its
 * focusability on the item. GetRecycledView hands back the oldest item of the requested type, with
 * that focusability restored and its component flags reset to defaults. Clear asks the owning
 * ScrollableBase to destroy every pooled item, then empties the pool.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// @cond
    internal class RecycledViewPool
    {
        readonly private ScrollableBase owner;
        /// <summary>
        /// Keyed by ItemViewType; each list works first-in, first-out, with the oldest item at
        /// index 0.
        /// </summary>
        private Dictionary<string, List<ScrollableItem>> recycledViews = new Dictionary<string, List<ScrollableItem>>();

        public RecycledViewPool(ScrollableBase scrollableBase)
        {
            owner = scrollableBase;
        }

        public ScrollableItem GetRecycledView(string viewType)
        {
            if (!recycledViews.ContainsKey(viewType))
            {
                return null;
            }

            if (recycledViews[viewType].Count == 0)
            {
                return null;
            }

            ScrollableItem item = recycledViews[viewType][0];
            // The entry is removed before the null checks, so a null item, or one without a view,
            // drops out of the pool and null is returned.
            recycledViews[viewType].RemoveAt(0);

            if (item == null)
            {
                return null;
            }

            if (item.ItemView == null)
            {
                return null;
            }

            Tizen.Log.Info("TV.FLUX.Component", $"Get {viewType} type recycled view {item.ItemView.ID}.  recycled item:{item}  owner: {owner?.ID}");

            // clear status
            if (item.ItemView is Component itemComponent)
            {
                itemComponent.Checked = false;
                itemComponent.Disabled = false;
                itemComponent.Selected = false;
                itemComponent.LongPressed = false;
            }

            // NOTE. DO NOT USE Show/Hide since they seems to disable Focusable status
            item.ItemView.Opacity = 1f;

            // Restores the focusability saved by PutRecycledView, since parking the item forced it
            // to false.
            item.ItemView.Focusable = item.Focusable;

            return item;
        }

        public void PutRecycledView(ScrollableItem item)
        {
            string viewType = item.ItemViewType;

            if (!recycledViews.ContainsKey(viewType))
            {
                recycledViews[viewType] = new List<ScrollableItem>();
            }

            // save current state
            item.Focusable = item.ItemView.Focusable;
            if (item.ItemView is Component component)
            {
                component.StopPlayingMotion();
            }

            // NOTE. DO NOT USE Show/Hide since they seems to disable Focusable status
            item.ItemView.Opacity = 0f;
            // Forced off only after the previous value has been copied to item.Focusable above;
            // swapping the two steps would lose that value.
            item.ItemView.Focusable = false;
            // Pivot, scale and padding are reset so a reused item starts from defaults, whatever
            // animation or layout it had in its last position.
            item.ItemView.PivotPoint = PivotPoint.Center;
            item.ItemView.Scale = new NUI.Vector3(1f, 1f, 1f);
            item.Padding.Left = item.Padding.Right = item.Padding.Top = item.Padding.Bottom = 0;


            recycledViews[viewType].Add(item);
            Tizen.Log.Info("TV.FLUX.Component", $"Put {viewType} type recycled view {item.ItemView.ID}. owner: {owner?.ID}  PendingRemove:{item.PendingRemove}");
        }

        public void Clear()
        {
            foreach (string viewType in recycledViews.Keys)
            {
                // The count is read once before looping, so any items added during the loop are
                // not visited.
                for (int i = 0, count = recycledViews[viewType].Count; i < count; i++)
                {
                    var item = recycledViews[viewType][i];
                    if (item != null)
                    {
                        // call OnChildDestroy to delete children
                        owner?.DispatchChildDestroyed(item);
                    }
                }
                recycledViews[viewType].Clear();
            }
            recycledViews.Clear();
        }
    }
    /// @endcond
}
