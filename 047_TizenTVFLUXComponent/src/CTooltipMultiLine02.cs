/*
 * Builds a multi-line tooltip with the same label and size bounds as CTooltipMultiLine01. It does
 * not set the image's own minimum and maximum, and it sets the padding explicitly. Root layout "1"
 * already exists from TooltipPreset's constructor when this Initialize adds label "1-2" and image
 * "1-1".
 */
using Tizen.TV.FLUX;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class CTooltipMultiLine02 : TooltipPreset
    {
        public CTooltipMultiLine02() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
			Tizen.Log.Info("TV.FLUX.Component","######   C_TooltipMultiLine_02....");

            /* Setting of Label */
            ElementName["label"] = "1-2";
            TextBox label = this.CreateTextBoxCC("1-2", "C_TextBoxMultiLine_01", "CC_Basic190", Constant.T28, Tizen.NUI.HorizontalAlignment.Begin);
            if (null != label)
            {
                label.UnitSize = new UnitSize(13, 12);
                label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
                label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
                label.MultiLine = true;
                label.TextWeight = "QuavilorOneUI_600";
            }


            ElementName["Image"] = "1-1";
            /* Setting of Image */
            ImageBox imageComp = this.CreateImageBox("1-1");
            if (null != imageComp)
            {
                imageComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                imageComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                imageComp.UnitSize = new UnitSize(12, 12);
            }
			
			/* Setting of min/max properties for aspect ratio */
			MinTooltip.Width = 16;
			// As in CTooltipMultiLine01, only two things differ from TooltipPreset's defaults:
			// MaxTooltip.Height goes from 60 to 75, and MaxImage goes from 62x6 to 12x12.
			MinTooltip.Height = 10;
			MaxTooltip.Width = 110;
			MaxTooltip.Height = 75;

			MinImage.Width = 6;
			MinImage.Height = 6;
			MaxImage.Width = 12;
			MaxImage.Height = 12;

            // Two units of padding on each of the four sides.
            this.Padding = new Extents(2, 2, 2, 2);
        }
    }
}
