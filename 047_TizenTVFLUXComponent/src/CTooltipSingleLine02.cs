/*
 * Builds a single-line tooltip with a begin-aligned label "1-2" and an image "1-1", both added
 * after TooltipPreset's constructor has made the root layout. The tooltip size bounds keep
 * TooltipPreset's defaults.
 */
using Tizen.TV.FLUX;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class CTooltipSingleLine02 : TooltipPreset
    {
        public CTooltipSingleLine02() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            Tizen.Log.Info("TV.FLUX.Component","######   C_TooltipSingleLine_02....");

            /* Setting of Label */
            ElementName["label"] = "1-2";
            TextBox label = this.CreateTextBoxCC("1-2", "C_TextBoxSingleLine_01", "CC_Basic190", Constant.T28, Tizen.NUI.HorizontalAlignment.Begin);
            if (null != label)
            {
                label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
                label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
                // The label is 6 units tall, the same as TooltipPreset's DefaultHeight.
                label.UnitSize = new UnitSize(13, 6);
                label.TextWeight = "QuavilorOneUI_600";
            }

            ElementName["Image"] = "1-1";
            /* Setting of Image */
            ImageBox imageComp = this.CreateImageBox("1-1");
            if (null != imageComp)
            {
                imageComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                imageComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                // The image gets bounds from 6x6 to 62x6, the same values as TooltipPreset's
                // MinImage and MaxImage defaults, and no UnitSize of its own here.
                imageComp.MinimumUnitSize = new UnitSize(6, 6);
                imageComp.MaximumUnitSize = new UnitSize(62, 6);
            }
        }
    }
}
