/*
 * Builds ToggleButton attributes: a white tooltip sized from the button width, and five background
 * slots. Slot 1 becomes a larger focus highlight, and in high contrast slot 0 uses a different
 * image. A null newSize defaults to 82 by 84. The style name is checked last, so for an unknown
 * style all the work is thrown away and null is returned.
 */
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
	/// <summary>
	/// [Draft] The Style class prvides the ToggleButton default style.
	/// </summary>
	internal class ToggleButtonStyle : Style
	{
		private static ToggleButtonStyle instance = null;
	
		public static ToggleButtonStyle Instance
		{
			get 
			{
				if (instance == null) 
				{
					instance = new ToggleButtonStyle();
				}
				return instance;
			}
		}

		private ToggleButtonStyle(){}

		internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
		{
			// Only null is replaced here. Unlike ToastPopupStyle, a zero width or height is passed
			// on as it is.
			if(newSize == null)
			{
				newSize = new Size(82, 84, 0.0f);
			}
			ToggleButton.Attributes attribute = new ToggleButton.Attributes()
			{
				TooltipGapToButton = 4
			};

			TooltipStyle s = TooltipStyle.Instance;
			// The tooltip takes the button width and a fixed height of 116. If the call returns
			// null or a different type, the 'as' cast gives null and the fallback below supplies
			// empty attributes.
			attribute.TooltipAttrs = s.GetAttr("C_Tooltip_White", new Size(newSize.Width, 116, 0.0f), enlargeState, enlargeType, highContrastState) as Tooltip.Attributes;
			if(attribute.TooltipAttrs == null)
			{
				attribute.TooltipAttrs = new Tooltip.Attributes();
			}

			// Each of the five slots starts as the white normal nine-patch, 8 wider and 10 taller
			// than the button: 82 by 84 becomes 90 by 94.
			for(int i = 0; i < 5; i ++ ){
				ImageAttributes imageAttribute = new ImageAttributes
														{
															ParentOrigin = ParentOrigin.Center,
															AnchorPoint = PivotPoint.Center,
															ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttonbasic/c_basic_button_white_bg_normal.9.png"),
															Size = new Size(newSize.Width + 8, newSize.Height + 10, 0.0f)
														};

				attribute.BackgroundAttrsArry[i] = imageAttribute;
			};

			// Slot 1 changes to the focus highlight and grows by 28 and 40: 82 by 84 becomes 110
			// by 124.
			attribute.BackgroundAttrsArry[1].ResourceURL = ResourceUtility.GetCommonResourcePath("highlight/r_highlight_bg_focus.9.png");
			attribute.BackgroundAttrsArry[1].Size = new Size(newSize.Width + 28, newSize.Height + 40, 0.0f);

			// High contrast replaces the image of slot 0 only. The other slots keep the images set
			// above.
			if(highContrastState)
			{
				attribute.BackgroundAttrsArry[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttonbasic/c_basic_button_highcontrast_bg_normal.9.png");
			}

			switch (style)
			{
				case "C_ButtonToggle_White":
					break;
				default:
					return null;
			}
			return attribute;
		}
	}
}
