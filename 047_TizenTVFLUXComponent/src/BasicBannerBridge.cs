/*
 * Feeds a banner view from an ordered list of components. When the view binds a slot at an index,
 * the slot is sized from ItemSize times the display scale factor and the component at that index
 * is added to it; unbinding removes it again. AddItem skips nulls and duplicates, so indices
 * follow insertion order, and the focus callbacks do nothing.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    internal class BasicBannerBridge : BannerBridge
    {
        private List<ComponentBase> itemList;
        private Tizen.NUI.Size2D itemSize = new Tizen.NUI.Size2D();

        public BasicBannerBridge():
        base()
        {
            itemList = new List<ComponentBase>();
            itemList.Clear();
        }

        public Tizen.NUI.Size2D ItemSize
        {
            get => itemSize;
            set => itemSize = value;
        }

        public override void BindBannerItem(int index, BannerItem BannerItem)
        {
            // Example: ItemSize 400x300 with a scale factor of 1.5 gives a 600x450 slot; the int
            // casts drop any fraction.
            BannerItem.Size2D = new Tizen.NUI.Size2D((int)(this.ItemSize.Width * DisplayMetrics.Instance.ScaleFactor),
                (int)(this.ItemSize.Height * DisplayMetrics.Instance.ScaleFactor));
            BannerItem.Add(itemList[index]);
            BannerItem.Name = " [ " + index.ToString() + " ]";
        }

        public override int GetItemCount()
        {
            return itemList.Count;
        }

        public override void UnbindBannerItem(int index, BannerItem BannerItem)
        {
            BannerItem.Remove(itemList[index]);
        }

        public void AddItem(ComponentBase item)
        {
            if(item != null && this.itemList.Contains(item) == false)
            {
                itemList.Add(item);
            }
        }

        public void RemoveItem(ComponentBase item)
        {
            itemList.Remove(item);
            // Unparent runs whether or not Remove found the item, so the item must be non-null.
            item.Unparent();
        }

        public void Clear()
        {
            // Clears only the list; components already added to banner items stay attached to
            // them.
            itemList.Clear();
        }

        public override void FocusGainedBannerItem(int index, BannerItem bannerItem)
        {
        }

        public override void FocusLostBannerItem(int index, BannerItem bannerItem)
        {
        }
    }
}
