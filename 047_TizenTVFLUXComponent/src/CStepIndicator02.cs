using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Color = Tizen.NUI.Color;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// @addtogroup CSAPI_TV_FLUX_COMPONENT_MODULE
    /// @{
    /// <summary>
    /// A preset of step indicator with a dot indicating the current step.
    /// </summary>
    public class CStepIndicator02 : StepIndicatorPresetBase
    {
        /// <summary>
        ///  Constructor
        /// @since_tizen 6.5
        /// </summary>
        public CStepIndicator02() : base()
        {
        }
        /// <summary>
        /// Called from the base constructor before this constructor body runs.
        /// </summary>
        public override void CreateComponentAreaChild()
        {
            this.ElementName["ComponentArea"] = "1-3-1";
            // Pagination dots of 3 by 3 units inside the same 14 by 13 area used by
            // CStepIndicator01.
            var phase = new Pagination("C_Pagination_01") { Name = "1-3-1", UnitSize = new UnitSize(14, 13), DotSize = new UnitSize(3, 3) };
            this.elements[phase.Name] = phase;
            // Fills the width of its "1-3" container.
            this.elements[phase.Name].LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
        }

    }
}
