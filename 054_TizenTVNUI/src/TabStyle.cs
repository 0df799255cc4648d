/*
 * Builds Tab attributes in two phases. The first phase is shared: a 358 by 80 header, a
 * transparent normal color and a faint selected color, three focus-highlight backgrounds and three
 * icon placements, with darker colors in high contrast. The second phase depends on the style and
 * fills three header text attributes from FontStyle. An unknown style returns null only after all
 * the shared work is done. The three slots of each array match the header states used in the text
 * loops: 0 Normal, 1 Focused, 2 Selected.
 */
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
	/// <summary>
	/// [Draft] The Style class prvides the tab default style.
	/// </summary>
	internal class TabStyle : Style
	{
		/// <summary>
		/// These header dimensions drive the header size, the padded background and text size, and
		/// the icon offset below.
		/// </summary>
		private static readonly int tabItemNormalWidth = 358;
		private static readonly int tabItemNormalHeight = 80;
		private static TabStyle instance = null;

		/// <summary>
		/// [Draft] Retrieve the TabStyle instance.
		/// </summary>
		public static TabStyle Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new TabStyle();
				}
				return instance;
			}
		}

		private TabStyle(){}

		internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
		{
			// Black with alpha 0 makes the normal header invisible. The selected header gets alpha
			// 0.15, and high contrast raises these values further down.
			Tab.Attributes attribute = new Tab.Attributes
											{
												HeaderSize = new Tizen.NUI.Size2D(tabItemNormalWidth, tabItemNormalHeight),
												HeaderColor = new Color(0.0f, 0.0f, 0.0f, 0.0f),
												HeaderSelectedColor = new Color(0.0f, 0.0f, 0.0f, 0.15f)
											};

			// Fills slots 0 to 2, so HeaderBackgroundAttrs must already hold at least three
			// entries.
			for (int i = 0; i < 3 ; i ++)
			{
				// The padded size is 358+14 by 80+20, which is 372 by 100, centered on the header,
				// so the highlight reaches 7 units past each side and 10 past the top and bottom.
				ImageAttributes headerbgAttribute = new ImageAttributes
														{
															Size = new Size(tabItemNormalWidth + 14, tabItemNormalHeight + 20, 0.0f),
															PositionUsesAnchorPoint = true,
															ParentOrigin = ParentOrigin.Center,
															AnchorPoint = PivotPoint.Center,
															ResourceURL = ResourceUtility.GetCommonResourcePath("/highlight/r_highlight_bg_focus.9.png"),
															WidthResizePolicy = ResizePolicyType.Fixed,
															HeightResizePolicy = ResizePolicyType.Fixed
														};
				attribute.HeaderBackgroundAttrs[i] = headerbgAttribute;
			}

			for (int i = 0; i < 3 ; i ++)
			{
				ImageAttributes headerIconAttribute = new ImageAttributes
														{
															AnchorPoint = PivotPoint.Center,
															ParentOrigin = ParentOrigin.TopLeft,
															Position = new Position(tabItemNormalWidth * 0.15f, tabItemNormalHeight * 0.25f, 0.0f)
														};
				attribute.HeaderIconAttrs[i] = headerIconAttribute;
			}

			// This runs after the defaults, so high contrast overrides them: the normal alpha goes
			// from 0 to 0.3 and the selected color becomes opaque black.
			if (highContrastState)
			{
				attribute.HeaderColor = new Color(0.0f, 0.0f, 0.0f, 0.3f);
				attribute.HeaderSelectedColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			}

			switch (style)
			{
				case "C_Tab_White":
					for (int i = 0; i < 3; i ++)
					{
						// Each text slot starts from the Normal attributes, and slots 1 and 2 are
						// then swapped for the Focused and Selected variants. FontStyle returns a
						// new object on each call, so the edits below touch only this slot.
						TextAttributes textAttribute = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);
						if (i == 1)
						{
							textAttribute = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Focused", enlargeState, enlargeType, highContrastState);
						}
						if (i == 2)
						{
							textAttribute = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Selected", enlargeState, enlargeType, highContrastState);
						}

						// The text gets the same 372 by 100 size and center anchoring as the
						// background, so it lines up with the highlight.
						textAttribute.Size = new Size(tabItemNormalWidth + 14, tabItemNormalHeight + 20, 0.0f);
						textAttribute.PositionUsesAnchorPoint = true;
						textAttribute.ParentOrigin = ParentOrigin.Center;
						textAttribute.AnchorPoint = PivotPoint.Center;
						textAttribute.WidthResizePolicy = ResizePolicyType.FillToParent;
						textAttribute.HeightResizePolicy = ResizePolicyType.FillToParent;
						textAttribute.HorizontalAlignment = HorizontalAlignment.Center;
						textAttribute.VerticalAlignment = VerticalAlignment.Center;

						attribute.HeaderTextAttrs[i] = textAttribute;
					}
					break;
				case "C_Tab_Black":
					for (int i = 0; i < 3; i ++)
					{
						// Slots 0 and 2 keep the white Normal text. Only slot 1, the focused one,
						// switches to the black preset.
						TextAttributes textAttribute = FontStyle.GetAttribute("R_WHITETEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);
						if (i == 1)
						{
							textAttribute = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Focused", enlargeState, enlargeType, highContrastState);
						}

						textAttribute.Size = new Size(tabItemNormalWidth + 14, tabItemNormalHeight + 20, 0.0f);
						textAttribute.PositionUsesAnchorPoint = true;
						textAttribute.ParentOrigin = ParentOrigin.Center;
						textAttribute.AnchorPoint = PivotPoint.Center;
						textAttribute.WidthResizePolicy = ResizePolicyType.FillToParent;
						textAttribute.HeightResizePolicy = ResizePolicyType.FillToParent;
						textAttribute.HorizontalAlignment = HorizontalAlignment.Center;
						textAttribute.VerticalAlignment = VerticalAlignment.Center;

						attribute.HeaderTextAttrs[i] = textAttribute;
					}
					break;
				default:
					return null;
			}
			return attribute;
		}
	}
}
