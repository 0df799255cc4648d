using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarH_Base preset.
    /// </summary>
    public class BarHBase : BarPresetBase
    {
        /// <summary>
        /// BarH_Base Constructor
        /// </summary>
        public BarHBase() : base()
        {
            // The base constructor runs before the subclass constructor, so barType is already set
            // when CreateBarH is called.
            barType = BarTypes.Horizontal;
        }

        /// <summary>
        /// Create barH component.
        /// </summary>
        /// <param name="barClassType"> barH component type such as BarHBackground</param>
        /// <returns> View</returns>
        public View CreateBarH(Type barClassType)
        {
            // A type that is not a View gives null from the "as" cast; barView then keeps its
            // earlier value, which may be null.
            View newBarView = Activator.CreateInstance(barClassType) as View;

            if (newBarView != null)
            {
                barView = newBarView;

                // component default size
                barView.SizeHeight = BarThickRatio * DisplayMetrics.Instance.PPU;
                barView.WidthResizePolicy = ResizePolicyType.FillToParent;
                // Anchoring at centre-left centres the bar vertically in its parent, and the bar
                // grows to the right.
                barView.ParentOrigin = ParentOrigin.CenterLeft;
                barView.PivotPoint = PivotPoint.CenterLeft;
                barView.PositionUsesPivotPoint = true;
            }
            return barView;
        }
    }
}
