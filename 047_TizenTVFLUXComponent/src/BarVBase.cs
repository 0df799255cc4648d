using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarV_Base preset.
    /// </summary>
    public class BarVBase : BarPresetBase
    {
        /// <summary>
        /// BarV_Base Constructor
        /// </summary>
        public BarVBase() : base()
        {
            // The base constructor runs before the subclass constructor, so barType is already set
            // when CreateBarV is called.
            barType = BarTypes.Vertical;
        }

        /// <summary>
        /// Create barV component.
        /// </summary>
        /// <param name="barClassType"> barV component type such as BarVBackground</param>
        /// <returns> View</returns>
        public View CreateBarV(Type barClassType)
        {
            // A type that is not a View gives null from the "as" cast; barView then keeps its
            // earlier value, which may be null.
            View newBarView = Activator.CreateInstance(barClassType) as View;

            if (newBarView != null)
            {
                barView = newBarView;

                // component default size
                barView.SizeWidth = BarThickRatio * DisplayMetrics.Instance.PPU;
                barView.HeightResizePolicy = ResizePolicyType.FillToParent;
                // Anchoring at top-centre centres the bar horizontally in its parent, and the bar
                // grows downward.
                barView.ParentOrigin = ParentOrigin.TopCenter;
                barView.PivotPoint = PivotPoint.TopCenter;
                barView.PositionUsesPivotPoint = true;
            }
            return barView;
        }
    }
}
