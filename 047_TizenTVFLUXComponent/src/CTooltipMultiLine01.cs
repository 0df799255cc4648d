/*
 * Builds a multi-line tooltip preset. TooltipPreset's constructor first makes the fixed-size root
 * layout "1". Initialize then adds a wrapping multi-line label as element "1-2" and a
 * reserved-size image as "1-1", and narrows the size bounds inherited from TooltipPreset. The
 * label and the image are set up only when their Create calls return non-null.
 */
using Tizen.TV.FLUX;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class CTooltipMultiLine01 : TooltipPreset
    {
        public CTooltipMultiLine01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            Tizen.Log.Info("TV.FLUX.Component","######   C_TooltipMultiLine_01....");

            /* Setting of Label */
            ElementName["label"] = "1-2";
            TextBox label = this.CreateTextBoxCC("1-2", "C_TextBoxMultiLine_01", "CC_Basic190", Constant.T28, Tizen.NUI.HorizontalAlignment.Begin);
            if (null != label)
            {
                label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
                label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
                label.MultiLine = true;
                label.UnitSize = new UnitSize(13, 12);
                label.TextWeight = "QuavilorOneUI_600";
            }


            ElementName["Image"] = "1-1";
            /* Setting of Image */
            ImageBox imageComp = this.CreateImageBox("1-1");
            if (null != imageComp)
            {
                imageComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                imageComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                imageComp.MinimumUnitSize = new UnitSize(6, 6);
                imageComp.MaximumUnitSize = new UnitSize(12, 12);
                imageComp.UnitSize = new UnitSize(12, 12);
            }

            /* Setting of min/max properties for aspect ratio */
            MinTooltip.Width = 16;
            // These lines change the UnitSize objects that TooltipPreset already created, so most
            // values stay at their defaults. Only MaxTooltip.Height moves, from 60 to 75, and
            // MaxImage moves from 62x6 to 12x12.
            MinTooltip.Height = 10;
            MaxTooltip.Width = 110;
            MaxTooltip.Height = 75;

            MinImage.Width = 6;
            MinImage.Height = 6;
            MaxImage.Width = 12;
            MaxImage.Height = 12;
        }
    }
}
