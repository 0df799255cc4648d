/*
 * Builds Tooltip attributes: a nine-patch bubble background, white title text limited to 852, and
 * four arrow images listed as bottom, top, left and right. The bubble takes its size from newSize,
 * with defaults of 100 by 116 and a minimum width of 50. The text width is then taken from the
 * bubble width for each of four styles. The two icon styles narrow the text and shift it right to
 * make room for a zero-sized icon at x 28, and an unknown style gives null.
 */
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
	/// <summary>
	/// [Draft] The Style class prvides the tooltip default style.
	/// </summary>
	internal class TooltipStyle : Style
	{
		/// <summary>
		/// The five image paths are resolved once, when the single instance is built.
		/// </summary>
		private readonly string BackgroundImageResourceURL = ResourceUtility.GetCommonResourcePath("component/c_tooltip/c_tooltip_white_bubble_bg_9patch.png");
		private readonly string ArrowBottomImageResourceURL = ResourceUtility.GetCommonResourcePath("component/c_tooltip/c_tooltip_white_bubble_arrow_bottom.png");
		private readonly string ArrowTopImageResourceURL = ResourceUtility.GetCommonResourcePath("component/c_tooltip/c_tooltip_white_bubble_arrow_top.png");
		private readonly string ArrowLeftImageResourceURL = ResourceUtility.GetCommonResourcePath("component/c_tooltip/c_tooltip_white_bubble_arrow_left.png");
		private readonly string ArrowRightImageResourceURL = ResourceUtility.GetCommonResourcePath("component/c_tooltip/c_tooltip_white_bubble_arrow_right.png");

		private static TooltipStyle instance = null;
	
		/// <summary>
		/// [Draft] Retrieve the TooltipStyle instance.
		/// </summary>
		public static TooltipStyle Instance
		{
			get 
			{
				if (instance == null) 
				{
					instance = new TooltipStyle();
				}
				return instance;
			}
		}

		private TooltipStyle(){}
		
		internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
		{
			Tooltip.Attributes attribute = new Tooltip.Attributes();

			attribute.BackgroundAttrs = new ImageAttributes()
			{
				Border = new Rectangle(22, 22, 32, 32),
				ResourceURL = BackgroundImageResourceURL
			};

			attribute.TextMaxLength = 852;
			attribute.TextAttrs = FontStyle.GetAttribute("R_WHITETEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);

			attribute.ArrowAttrs = new Tooltip.Attributes.ArrowAttributes
			{
				ResourceUrl = new string[]{
					ArrowBottomImageResourceURL,
					ArrowTopImageResourceURL,
					ArrowLeftImageResourceURL,
					ArrowRightImageResourceURL
				},

				XOffset = 22,
				YOffset = 7,
				Size = new Size(42, 30, 0.0f)
			};

			// A null or zero dimension takes a default. After that the width is raised to at least
			// 50: a width of 30 becomes 50, so the plain styles get a text width of 50-50 = 0.
			float textActorWidth = (newSize != null && newSize.Width != 0) ? newSize.Width : 100;
			float height = (newSize != null && newSize.Height != 0) ? newSize.Height : 116;
			if(textActorWidth < 50)
				textActorWidth = 50;

			attribute.BackgroundAttrs.Size = new Size(textActorWidth, height, 0.0f);
			// The text height stays at 48 whatever bubble height is chosen.
			float textActorHeight = 48;

			switch (style)
			{
				case "C_Tooltip_White":
					// The text is 50 narrower than the bubble: with ToggleButton's 82 it gets 32.
					attribute.TextAttrs.Size = new Size(attribute.BackgroundAttrs.Size.Width - 50, textActorHeight, 0.0f);
					break;
				case "C_Tooltip_WhiteIcon":
					// The icon styles take 59 off the width and move the text to x 34, past the
					// icon placed at x 28.
					attribute.TextAttrs.Size = new Size(attribute.BackgroundAttrs.Size.Width - 59, textActorHeight, 0.0f);
					attribute.TextAttrs.Position = new Position(34, 0, 0);

					attribute.IconAttrs = new ImageAttributes()
					{
						Size = new Size(0, 0, 0.0f),
						Position = new Tizen.NUI.Position(28, 0, 0)
					};
					break;
				case "C_Tooltip_WhiteMultiLine":
					attribute.TextAttrs.Size = new Size(attribute.BackgroundAttrs.Size.Width - 50, textActorHeight, 0.0f);
					break;
				case "C_Tooltip_WhiteMultiLineIcon":
					attribute.IconAttrs = new ImageAttributes()
					{
						Size = new Size(0, 0, 0.0f),
						Position = new Tizen.NUI.Position(28, 0, 0)
					};

					attribute.TextAttrs.Size = new Size(attribute.BackgroundAttrs.Size.Width - 59, textActorHeight, 0.0f);
					attribute.TextAttrs.Position = new Position(34, 0, 0);
					break;
				default:
					return null;
			}
			return attribute;
		}
	}
}
