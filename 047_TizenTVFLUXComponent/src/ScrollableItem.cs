/*
 * Wraps one FluxView as an entry of a scrollable list, holding its kind, its group and item
 * indices, its layout rectangle and its padding. LayoutView moves and sizes the view to fit Rect
 * minus Padding. OffsetPosition shifts ItemIndex and records the first index seen before any
 * shift, so LayoutItemIndex can report the pre-layout index until ClearOldPosition resets it. An
 * item counts as scrap while ScrapContainer is non-null, and Unscrap returns it through that
 * container.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class ScrollableItem
    {
        internal enum Type
        {
            TYPE_GROUP_TITLE = 0,
            TYPE_ITEM_VIEW,
            TYPE_ITEM_DIVIDER,
            TYPE_GROUP_DIVIDER,
            TYPE_GROUP_FOLDER,
        }

        internal string CurrentState { get; set; } = StateUtility.Normal;
        internal bool NeedUpdate { get; set; } = false;
        internal bool PendingRecycle { get; set; } = false;
        internal bool PendingRemove { get; set; } = false;
        internal bool ArrowLeftEnabled { get; set; } = false;
        internal bool ArrowRightEnabled { get; set; } = false;

        internal static readonly int NO_POSITION = -1;

        internal class ItemPadding
        {
            public int Left { get; set; } = 0;
            public int Right { get; set; } = 0;
            public int Top { get; set; } = 0;
            public int Bottom { get; set; } = 0;
        }

        public ScrollableItem(FluxView itemView)
        {
            ItemView = itemView;
            Rect = new Rect();
            Padding = new ItemPadding();
        }

        /// <summary>
        /// After this call ItemView and Padding are null, so LayoutView must not run on the item
        /// again.
        /// </summary>
        public void Destroy()
        {
            ItemView = null;
            Padding = null;
        }

        public FluxView ItemView { get; private set; }
        public string ItemViewType { get; set; }
        public int GroupIndex { get; set; }
        public int ItemIndex { get; set; }
        internal Type ItemType { get; set; }
        internal bool IsViewOrFolder => ItemType == Type.TYPE_ITEM_VIEW || ItemType == Type.TYPE_GROUP_FOLDER;
        internal int LayoutGroupIndex => GroupIndex;
        /// <summary>
        /// Returns the index recorded before offsets were applied, when one exists. For example,
        /// ItemIndex 5 shifted by -2 without applyToPreLayout gives ItemIndex 3 but LayoutItemIndex
        /// 5.
        /// </summary>
        internal int LayoutItemIndex => (mPreLayoutPosition == NO_POSITION) ? ItemIndex : mPreLayoutPosition;
        internal Rect Rect { get; private set; }
        internal ItemPadding Padding { get; private set; }
        internal bool Focusable = false;
        internal Recycler ScrapContainer { get; set; }

        internal bool IsScrap()
        {
            return ScrapContainer != null;
        }

        internal void Unscrap()
        {
            // Requires IsScrap() to be true, because ScrapContainer is dereferenced without a null
            // check.
            ScrapContainer.UnscrapView(this);
        }

        internal void LayoutView(bool applyPosition)
        {
            // The view's origin is the Rect origin moved in by the left and top padding. For
            // example, Rect.X 100 with Left 10 gives PositionX 110.
            if (applyPosition)
            {
                ItemView.PositionX = Rect.X + Padding.Left;
                ItemView.PositionY = Rect.Y + Padding.Top;
            }

            // Adjust UnitSize for TextBox
            if (ItemView is TextBox textBox)
            {
                // A TextBox is sized in units instead of pixels: the pixel width left after
                // horizontal padding is converted before its layout is updated.
                textBox.UnitSizeWidth = DisplayMetrics.Instance.PixelToUnit((int)(Rect.Width - Padding.Left - Padding.Right));
                textBox.UpdateLayout();
            }
            else if (ItemView is Component component)
            {
                // Only axes whose resize policy is not Fixed take the padded Rect size, so a Fixed
                // axis keeps the component's own size.
                if (component.LayoutParam.WidthResizePolicy != ResizePolicyTypes.Fixed)
                {
                    component.SizeWidth = Rect.Width - Padding.Left - Padding.Right;
                }

                if (component.LayoutParam.HeightResizePolicy != ResizePolicyTypes.Fixed)
                {
                    component.SizeHeight = Rect.Height - Padding.Top - Padding.Bottom;
                }

                component.UpdateLayout();
            }
        }

        /// <summary>
        /// Passes the offset and flag straight to OffsetPosition.
        /// </summary>
        internal void MarkRemovedAndOffsetPosition(int mNewPosition, int offset, bool applyToPreLayout)
        {
            OffsetPosition(offset, applyToPreLayout);
        }

        /// <summary>
        /// The first call records the current ItemIndex into both the old and the pre-layout slots,
        /// and later calls keep those values. For example, ItemIndex 5 with offset -2 and
        /// applyToPreLayout true gives old 5, pre-layout 3 and ItemIndex 3. With the flag false,
        /// pre-layout stays 5.
        /// </summary>
        internal void OffsetPosition(int offset, bool applyToPreLayout)
        {
            if (mOldPosition == NO_POSITION)
            {
                mOldPosition = ItemIndex;
            }
            if (mPreLayoutPosition == NO_POSITION)
            {
                mPreLayoutPosition = ItemIndex;
            }
            if (applyToPreLayout)
            {
                mPreLayoutPosition += offset;
            }
            ItemIndex += offset;
        }

        /// <summary>
        /// After this, LayoutItemIndex follows ItemIndex again and the next offset records a fresh
        /// starting index.
        /// </summary>
        internal void ClearOldPosition()
        {
            mOldPosition = NO_POSITION;
            mPreLayoutPosition = NO_POSITION;
        }

        /// <summary>
        /// Records only the old index and leaves the pre-layout slot untouched, so LayoutItemIndex
        /// is unaffected.
        /// </summary>
        internal void SaveOldPosition()
        {
            if (mOldPosition == NO_POSITION)
            {
                mOldPosition = ItemIndex;
            }
        }

        private int mPreLayoutPosition = NO_POSITION;
        private int mOldPosition = NO_POSITION;
    }
}
