/*
 * Maps one set of main-axis terms (start, end, size, padding, margin, gap, offset) onto either the
 * X or the Y axis of a ScrollableLayoutManager, so layout code can be written once for both scroll
 * directions. CreateOrientationHelper picks HorizontalHelper or VerticalHelper from an integer
 * orientation. Every query then reads the manager's current size, padding, margins and gaps
 * directly rather than caching them. The only state kept is the usable length recorded by
 * OnLayoutComplete, which GetTotalSpaceChange compares against to detect a resize between layouts,
 * so OnLayoutComplete must run after each layout pass for that comparison to mean anything.
 */
using System;
namespace Tizen.TV.FLUX.Component
{
    /**
     * Helper class for useful operations on ItemScrollableManager.  Layout strategies, etc
     * use this to avoid knowing which orientation they are working with.
     */
    internal abstract class OrientationHelper
    {
        /// <summary>
        /// Orientation codes accepted by CreateOrientationHelper; any other integer is rejected
        /// there.
        /// </summary>
        public static readonly int HORIZONTAL = 0;
        public static readonly int VERTICAL = 1;
        /// <summary>
        /// The manager whose dimensions every override reads; set once by the constructor and used
        /// by both subclasses.
        /// </summary>
        protected ScrollableLayoutManager mLayoutManager;

        public OrientationHelper(ScrollableLayoutManager layoutManager)
        {
            mLayoutManager = layoutManager;
        }
        /**
         * Notify the helper that the LayoutManager has completed a measure/layout
         */
        public void OnLayoutComplete()
        {
            // Records the padded main-axis length, truncated to int, which GetTotalSpaceChange
            // later measures against.
            lastTotalSpace = (int)GetTotalSpace();
        }

        /**
         * When the window size is changed, this method will return the distance change.
         * It can be used to re-layout the current item.
         * When the length is not "0", the size of current window is changed.
         */
        private int lastTotalSpace = 0;
        /// <summary>
        /// Until OnLayoutComplete has run, or while the recorded space is 0, this reports no
        /// change. Example: after a layout with width 1920 and left and right padding of 60, the
        /// snapshot is 1800; if the width then becomes 1280, the result is 1160 - 1800 = -640. The
        /// snapshot is not refreshed here, so repeated calls give the same delta until the next
        /// OnLayoutComplete.
        /// </summary>
        public int GetTotalSpaceChange()
        {
            return lastTotalSpace == 0 ? 0 : (int)GetTotalSpace() - lastTotalSpace;
        }

        /**
         * Returns an OrientationHelper for the provided orientation.
         * @param orientation HORIZONTAL or VERTICAL
         * @return OrientationHelper instance that serves the provided orientation
         */
        public static OrientationHelper CreateOrientationHelper(
                ScrollableLayoutManager layoutManager, int orientation)
        {
            // Only the two constants are recognised: 1 yields a VerticalHelper, and 2 reaches the
            // throw below.
            if (orientation == HORIZONTAL)
            {
                return CreateHorizontalHelper(layoutManager);
            }
            else if (orientation == VERTICAL)
            {
                return CreateVerticalHelper(layoutManager);
            }
            throw new ArgumentException("invalid orientation");
        }

        /**
         * Creates an OrientationHelper for HORIZONTAL layout.
         *
         * @param layoutManager LayoutManager to attach to
         * @return A new OrientationHelper
         */
        public static OrientationHelper CreateHorizontalHelper(
                ScrollableLayoutManager layoutManager)
        {
            return new HorizontalHelper(layoutManager);
        }
        /**
         * Creates an OrientationHelper for VERTICAL layout.
         *
         * @param layoutManager LayoutManager to attach to
         * @return A new OrientationHelper
         */
        public static OrientationHelper CreateVerticalHelper(
                ScrollableLayoutManager layoutManager)
        {
            return new VerticalHelper(layoutManager);
        }

        /// <summary>
        /// Axis-neutral queries: "measurement" is the item's size along the scroll axis and "in
        /// other" is its size across it; start and end come from the item's rect, and the overrides
        /// return 0 for a null item.
        /// </summary>
        public abstract float GetItemStart(ScrollableItem item);
        public abstract float GetItemEnd(ScrollableItem item);
        public abstract float GetItemMeasurement(ScrollableItem item);
        public abstract float GetItemMeasurementInOther(ScrollableItem item);
        public abstract float GetStartAfterPadding();
        public abstract float GetEndAfterPadding();
        public abstract float GetEnd();
        /// <summary>
        /// Shifts all of the manager's children along the scroll axis; immediate is passed straight
        /// to the manager's per-axis offset call.
        /// </summary>
        public abstract void OffsetChildren(float amount, bool immediate);
        /// <summary>
        /// Usable length along the scroll axis, which is the full size minus both paddings, whereas
        /// GetEnd returns the full size.
        /// </summary>
        public abstract float GetTotalSpace();
        public abstract void OffsetChildRect(ScrollableItem item, float offset);
        public abstract float GetEndPadding();
        public abstract float GetStartMargin();
        public abstract float GetEndMargin();
        public abstract float GetItemSpacing();
    }

    /// <summary>
    /// Horizontal mapping: the main axis is width and X, using left and right padding and margins,
    /// with ColGap as the spacing between items.
    /// </summary>
    internal class HorizontalHelper : OrientationHelper
    {
        public HorizontalHelper(ScrollableLayoutManager layoutManager) : base(layoutManager)
        {

        }
        public override float GetEndAfterPadding()
        {
            // End of the content area; for example, width 1920 with right padding 40 gives 1880.
            return mLayoutManager.SizeWidth - mLayoutManager.PaddingRight;
        }

        public override float GetEnd()
        {
            return mLayoutManager.SizeWidth;
        }

        public override void OffsetChildren(float amount, bool immediate)
        {
            mLayoutManager.OffsetChildrenHorizontal(amount, immediate);
        }

        public override float GetStartAfterPadding()
        {
            return mLayoutManager.PaddingLeft;
        }

        public override float GetItemMeasurement(ScrollableItem item)
        {
            // A null item is measured as 0, so callers can pass a missing neighbour without
            // checking first; the other item getters follow the same rule.
            if (item == null)
                return 0;
            else
                return item.Rect.Width;
        }

        public override float GetItemMeasurementInOther(ScrollableItem item)
        {
            if (item == null)
                return 0;
            else
                return item.Rect.Height;
        }
        public override float GetItemEnd(ScrollableItem item)
        {
            if (item == null)
                return 0;
            else
                return item.Rect.Right();
        }

        public override float GetItemStart(ScrollableItem item)
        {
            if (item == null)
                return 0;
            else
                return item.Rect.Left();
        }

        /// <summary>
        /// Example: width 1920 with left padding 60 and right padding 40 gives 1820.
        /// </summary>
        public override float GetTotalSpace()
        {
            return mLayoutManager.SizeWidth - mLayoutManager.PaddingLeft -
                    mLayoutManager.PaddingRight;
        }

        public override void OffsetChildRect(ScrollableItem item, float offset)
        {
            // Moves only this one item's rect along X, unlike OffsetChildren, which goes through
            // the manager; there is no null check here.
            item.Rect.X += offset;
        }

        public override float GetEndPadding()
        {
            return mLayoutManager.PaddingRight;
        }

        public override float GetStartMargin()
        {
            return mLayoutManager.MarginLeft;
        }

        public override float GetEndMargin()
        {
            return mLayoutManager.MarginRight;
        }

        public override float GetItemSpacing()
        {
            // Horizontal spacing between neighbouring items comes from the column gap.
            return mLayoutManager.ColGap;
        }
    }
    /// <summary>
    /// Vertical mapping: the main axis is height and Y, using top and bottom padding and margins,
    /// with RowGap as the spacing between items.
    /// </summary>
    internal class VerticalHelper : OrientationHelper
    {
        public VerticalHelper(ScrollableLayoutManager layoutManager) : base(layoutManager)
        {

        }
        public override float GetEndAfterPadding()
        {
            return mLayoutManager.SizeHeight - mLayoutManager.PaddingBottom;
        }
        public override float GetEnd()
        {
            return mLayoutManager.SizeHeight;
        }

        public override void OffsetChildren(float amount, bool immediate)
        {
            mLayoutManager.OffsetChildrenVertical(amount, immediate);
        }

        public override float GetStartAfterPadding()
        {
            return mLayoutManager.PaddingTop;
        }

        public override float GetItemMeasurement(ScrollableItem item)
        {
            if (item == null)
                return 0;
            else
                return item.Rect.Height;
        }

        public override float GetItemMeasurementInOther(ScrollableItem item)
        {
            if (item == null)
                return 0;
            else
                return item.Rect.Width;
        }

        public override float GetItemEnd(ScrollableItem item)
        {
            if (item == null)
                return 0;
            else
                return item.Rect.Bottom();
        }

        public override float GetItemStart(ScrollableItem item)
        {
            if (item == null)
                return 0;
            else
                return item.Rect.Top();
        }

        public override float GetTotalSpace()
        {
            // Example: height 1080 with top and bottom padding of 20 gives 1040.
            return mLayoutManager.SizeHeight - mLayoutManager.PaddingTop -
                    mLayoutManager.PaddingBottom;
        }

        public override void OffsetChildRect(ScrollableItem item, float offset)
        {
            // Same as the horizontal case but on Y, and likewise without a null check.
            item.Rect.Y += offset;
        }

        public override float GetEndPadding()
        {
            return mLayoutManager.PaddingBottom;
        }

        public override float GetStartMargin()
        {
            return mLayoutManager.MarginTop;
        }

        public override float GetEndMargin()
        {
            return mLayoutManager.MarginBottom;
        }

        public override float GetItemSpacing()
        {
            // Vertical spacing comes from the row gap, mirroring ColGap in the horizontal helper.
            return mLayoutManager.RowGap;
        }
    }
}
