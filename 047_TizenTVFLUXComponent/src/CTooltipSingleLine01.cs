/*
 * Builds a single-line tooltip with only a centered label element "1-2" and no image, on the root
 * layout that TooltipPreset's constructor creates.
 */
using Tizen.TV.FLUX;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class CTooltipSingleLine01 : TooltipPreset
    {
        public CTooltipSingleLine01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            Tizen.Log.Info("TV.FLUX.Component","######   C_TooltipSingleLine_01....");

            /* Setting of Label */
            ElementName["label"] = "1-2";
            TextBox label = this.CreateTextBoxCC("1-2", "C_TextBoxSingleLine_01", "CC_Basic190", Constant.T28, Tizen.NUI.HorizontalAlignment.Center);
            if (null != label)
            {
                label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
                label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
                label.UnitSize = new UnitSize(13, 6);
                label.TextWeight = "QuavilorOneUI_600";
            }

            // Assigns a new MaxTooltip object instead of changing the existing one. MinTooltip
            // stays at 16x10, so the height bounds become 10 and 11.
            MaxTooltip = new UnitSize(110, 11);
        }
    }
}
