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
    /// A preset of step indicator with an image indicating the current step.
    /// </summary>
    public class CStepIndicator01 : StepIndicatorPresetBase
    {
        /// <summary>
        /// Constructor
        /// @since_tizen 6.5
        /// </summary>
        public CStepIndicator01() : base()
        {
        }
        /// <summary>
        /// Called from the base constructor before this constructor body runs, so it must not
        /// depend on fields set in this class.
        /// </summary>
        public override void CreateComponentAreaChild()
        {
            ElementName["ComponentArea"] = "1-3-1";
            var phase = new StepIndicatorComponentArea01() { Name = "1-3-1", UnitSize = new UnitSize(14, 13) };
            this.elements[phase.Name] = phase;
            // Fills the width of its "1-3" container.
            this.elements[phase.Name].LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
        }

    }
}
