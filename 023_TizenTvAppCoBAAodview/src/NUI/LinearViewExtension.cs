/*
 * Extension methods on LinearView: one sets focus on an item and retries when the first attempt
 * does not stick, and one tests whether an item lies inside the visible scroll area.
 */
using System.Reflection;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    static class LinearViewExtension
    {
        // When LV is not on screen, loaded items are not yet appended to scrollArea, so SetFocusTo with animation fails as the item is not found.
        // As a hack, if setting focus fails, stop the appear animation and set focus again without animation
        public static void ForceSetFocusTo(this LinearView linearView, int groupIndex, int itemIndex, bool animate)
        {
            int currentGroup, currentItem;
            linearView.GetFocusItemIndex(out currentGroup, out currentItem);

            bool useAnimate = animate;

            FSLogger.Debug($"LinearView has focus? ({linearView.HasFocus()}), set focus ({groupIndex}, {itemIndex}), current focus ({currentGroup}, {currentItem}), animate={animate} useAnimate={useAnimate}");
            linearView.SetFocusTo(groupIndex, itemIndex, useAnimate);

            int newGroup, newItem;
            linearView.GetFocusItemIndex(out newGroup, out newItem);

            // Focus is read back to check that the call took effect. On a mismatch, the appear
            // animation is stopped and focus is set again without animation, even when animate was
            // true.
            if (newGroup != groupIndex || newItem != itemIndex)
            {
                FSLogger.Debug("Didn't set focus, seems like AppearAni problem. Retrying...");
                linearView.StopAppearAni();
                linearView.SetFocusTo(groupIndex, itemIndex, false);
            }
        }

        /// <summary>
        /// Works in coordinates relative to the LinearView: the item's x minus the scroll area's x
        /// gives its offset within the area. Without needEntirely, any overlap counts. With
        /// needEntirely, the item must fit inside the area after FocusRangeWidth is excluded on
        /// both sides. Example: area width 1000, FocusRangeWidth 100, item at offset 150 with width
        /// 200 gives a right edge of 350. Since 150 &gt;= 100 and 350 &lt; 900, the result is true.
        /// </summary>
        public static bool IsOnScreen(this LinearView linearView, int groupIndex, int itemIndex, bool needEntirely = false, float focusedWidth = 0f)
        {
            FSLogger.Debug($"Start groupIndex: {groupIndex}, itemIndex: {itemIndex}");

            // An item with no loaded view counts as off screen.
            View item = linearView.GetLoadedItemView(groupIndex, itemIndex) as View;
            if (item == null)
            {
                FSLogger.Debug("item == null");
                return false;
            }

            // Get item width and position here
            View scrollArea = typeof(LinearView).GetTypeInfo().GetField("scrollArea", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(linearView) as View;
            // scrollArea is read by reflection from a non-public LinearView field. If NUI renames
            // that field the value is null, and that is only logged here.
            if (scrollArea == null) FSLogger.Exception(new global::System.Exception("ScrollArea should be not null, please check for changes in NUI"));

            // Use below logic for finding if an item is on screen
            var itemPos = item.GetRelativePosition(linearView);
            var scrollAreaPos = scrollArea.GetRelativePosition(linearView);
            bool result = false;

            if (itemPos != null && scrollAreaPos != null)
            {
                int relativeX = itemPos.X - scrollAreaPos.X;
                float itemXPos2 = relativeX + item.SizeWidth;

                if (!needEntirely)
                {
                    result = relativeX < scrollArea.SizeWidth && itemXPos2 >= 0;
                }
                else
                {
                    // Without focus, the right edge comes from focusedWidth rather than the item's
                    // current width. With the default of 0, the right edge equals the left edge.
                    if (!linearView.HasFocus())
                    {
                        itemXPos2 = relativeX + focusedWidth;
                    }
                    result = relativeX >= linearView.FocusRangeWidth && itemXPos2 < scrollArea.SizeWidth - linearView.FocusRangeWidth;
                }
            }

            // The Position objects returned by GetRelativePosition are disposed once their
            // coordinates have been read.
            itemPos.Dispose();
            itemPos = null;
            scrollAreaPos.Dispose();
            scrollAreaPos = null;

            FSLogger.Debug($"ret:  {result}");
            return result;
        }
    }
}
