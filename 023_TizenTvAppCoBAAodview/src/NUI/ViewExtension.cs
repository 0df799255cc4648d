/*
 * Extension helpers for NUI View: GetRelativePosition adds up a view's offsets level by level up
 * to a given ancestor, and FocusToSelf gives the view focus through FocusManager.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    public static class ViewExtension
    {
        public static Position2D GetRelativePosition(this View self, View parent)
        {
            // Turns a ParentOrigin fraction into pixels of the parent's size; with no View parent
            // the result is 0.
            float CalculateOffset(float percent, View view, bool widthFlag)
            {
                var parentView = view.GetParent() as View;
                return (widthFlag ?
                    percent * parentView?.SizeWidth :
                    percent * parentView?.SizeHeight) ?? 0;
            }

            int absoluteX = 0;
            int absoluteY = 0;
            View currentView = self;
            // The given parent is not counted; if it is not an ancestor, the loop sums up to the
            // top of the tree.
            while (currentView != parent && currentView != null)
            {
                int offsetX = 0;
                int offsetY = 0;
                int pivotOffsetX = 0;
                int pivotOffsetY = 0;
                int positionOffsetX = 0;
                int positionOffsetY = 0;

                offsetX = (int)CalculateOffset(currentView.ParentOrigin.X, currentView, true);
                offsetY = (int)CalculateOffset(currentView.ParentOrigin.Y, currentView, false);
                pivotOffsetX = currentView.PositionUsesPivotPoint ? (int)(currentView.PivotPoint.X * currentView.SizeWidth) : 0;
                pivotOffsetY = currentView.PositionUsesPivotPoint ? (int)(currentView.PivotPoint.Y * currentView.SizeHeight) : 0;
                // Example: ParentOrigin.X 0.5 under a 400-wide parent gives 200, plus Position2D.X
                // 10, minus pivot 0.5 of a 100-wide view (50), adds 160.
                positionOffsetX = offsetX + currentView.Position2D.X - pivotOffsetX;
                positionOffsetY = offsetY + currentView.Position2D.Y - pivotOffsetY;

                absoluteX += positionOffsetX;
                absoluteY += positionOffsetY;

                currentView = currentView.GetParent() as View;
            }

            return new Position2D(absoluteX, absoluteY);
        }

        public static void FocusToSelf(this View self)
        {
            if (FocusManager.Instance.GetCurrentFocusView() != self)
            {
                FocusManager.Instance.SetCurrentFocusView(self);
            }
        }
    }
}
