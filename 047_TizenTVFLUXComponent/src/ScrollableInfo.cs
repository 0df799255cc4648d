/*
 * Holds the spacing settings and focus state of a scrollable list made of groups of items. Focus
 * is kept as two index pairs: a pending pair, set ahead of time by SetPendingFocusIndex, and a
 * committed pair, set by SetFocusedIndex. The FocusGroupIndex and FocusItemIndex getters return
 * the pending value whenever it is not -1, and otherwise the committed value. Committing a new
 * focus also clears the pending pair, and -1 in any slot means no index.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    internal class ScrollableInfo
    {
        public Vector2 Size2D { get; set; } = Vector2.Zero;
        public Extents Padding { get; } = new Extents();
        public Extents Margin { get; } = new Extents();
        public int ColumnGap = 0;
        public int RowGap = 0;
        public int GroupGap = 0;
        public int ItemDividerGap = 0;
        public int TitleGap = 0;
        public int EditItemGap = 0;
        public bool PushedBackEnabled = false;
        public bool BounceBackEnabled = false;
        internal bool LongPressMode = false;
        internal int SelectGroupIndex = -1;
        internal int SelectItemIndex = -1;
        public string SubtitleMotionType;

        /// <summary>
        /// Group and item are resolved separately, so the result can mix the two pairs: with
        /// pending (2, -1) and focused (1, 3), the getters return group 2 and item 3.
        /// </summary>
        public int FocusGroupIndex => pendingFocusGroupIndex != -1 ? pendingFocusGroupIndex : focusedGroupIndex;
        public int FocusItemIndex => pendingFocusItemIndex != -1 ? pendingFocusItemIndex : focusedItemIndex;

        internal void SetPendingFocusIndex(int groupIndex, int itemIndex)
        {
            pendingFocusGroupIndex = groupIndex;
            pendingFocusItemIndex = itemIndex;
        }

        internal void SetFocusedIndex(int groupIndex, int itemIndex)
        {
            focusedGroupIndex = groupIndex;
            focusedItemIndex = itemIndex;
            // Resetting the pending pair makes both getters fall back to the committed indices
            // until a new pending focus is set.
            pendingFocusGroupIndex = -1;
            pendingFocusItemIndex = -1;
        }

        private int pendingFocusGroupIndex = -1;
        private int pendingFocusItemIndex = -1;
        private int focusedGroupIndex = -1;
        private int focusedItemIndex = -1;
    }
}
