/*
 * Extension helpers for NUI views. Two overloads find a view's offset from a chosen ancestor by
 * walking up the parent chain and adding up each level's layout offset: one works on plain Views
 * in pixel sizes, the other on FluxViews in unit sizes. A third helper moves key focus to a view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public static class ViewExtension
    {
        static public Position2D GetRelativePosition(this View self, View parent)
        {
            int x = 0, y = 0;
            // The walk stops at the given parent or at the top of the tree. If parent is not an
            // ancestor, the sum is the offset from the root.
            for (View v = self; v != parent && v != null; v = v.GetParent() as View)
            {
                // Worked example: ParentOrigin.X 0.5 with a parent 200 wide gives vx 100. Position
                // X 10 with pivot X 0.5 on a view 40 wide gives original_x 20, so final_x is 90. A
                // view with no parent contributes no origin term.
                int vx = (int)(v.ParentOrigin.X * (v.GetParent() as View)?.SizeWidth ?? 0f),
                    vy = (int)(v.ParentOrigin.Y * (v.GetParent() as View)?.SizeHeight ?? 0f),
                    original_x = v.PositionUsesPivotPoint ? (int)(v.PivotPoint.X * v.SizeWidth) : 0,
                    original_y = v.PositionUsesPivotPoint ? (int)(v.PivotPoint.Y * v.SizeHeight) : 0,
                    final_x = vx + v.Position2D.X - original_x,
                    final_y = vy + v.Position2D.Y - original_y;

                x += final_x;
                y += final_y;
            }
            return new Position2D(x, y);
        }
        /// <summary>
        /// Same walk as the View overload, but it reads unit sizes and unit positions and stops at
        /// the first parent that is not a FluxView.
        /// </summary>
        static public UnitPosition GetRelativePosition(this FluxView self, FluxView parent)
        {
            int x = 0, y = 0;
            for (FluxView v = self; v != parent && v != null; v = v.GetParent() as FluxView)
            {
                int vx = (int)(v.ParentOrigin.X * (int?)(v.GetParent() as FluxView)?.UnitSizeWidth ?? 0f),
                    vy = (int)(v.ParentOrigin.Y * (int?)(v.GetParent() as FluxView)?.UnitSizeHeight ?? 0f),
                    original_x = v.PositionUsesPivotPoint ? (int)(v.PivotPoint.X * v.UnitSizeWidth) : 0,
                    original_y = v.PositionUsesPivotPoint ? (int)(v.PivotPoint.Y * v.UnitSizeHeight) : 0,
                    final_x = vx + v.UnitPositionX - original_x,
                    final_y = vy + v.UnitPositionY - original_y;

                x += final_x;
                y += final_y;
            }
            return new UnitPosition(x, y);
        }

        static public void FocusToSelf(this View self)
        {
            // Focus is set only when the view does not already hold it, so focusing an already
            // focused view does nothing.
            if (FocusManager.Instance.GetCurrentFocusView() != self)
            {
                FocusManager.Instance.SetCurrentFocusView(self);
            }
        }
    }
}
