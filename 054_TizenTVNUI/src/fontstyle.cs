/*
 * Maps a text style name and a state to new TextAttributes. It takes the font family and state
 * color chip from ColorPresetManager, picks a point size for the style, and adds the same
 * auto-scroll settings for every known style. The BLACK and WHITE versions of each style share
 * sizes, so they differ only by their preset. An unknown name returns null, which the style
 * builders dereference directly.
 */
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    internal class FontStyle
	{
		/// <summary>
		/// This function returns an TextAttributes instance according a certain style, state, and enlarge state.
		/// </summary>
		/// <param name="style">Style string name.</param>
		/// <param name="state">The state of style.</param>
		/// <param name="enlargeState">A boolean value to determine whether the style is depends on the enlarge.</param>
		/// <param name="enlargeType">A properties to description enlarge is for texts or images.</param>
		/// <returns>A TextAttributes instance. It can be used to create TextBaord.</returns>
		public static TextAttributes GetAttribute(string style, string state = "Normal", bool enlargeState = false, EnlargeType enlargeType = EnlargeType.TextOnly, bool highContrastState = false)
		{	
			TextAttributes attr = new TextAttributes();

			// The preset and state lookups run before the switch, so they also run for names the
			// switch then rejects.
			ColorPreset preset = ColorPresetManager.GetColorPreset(style);

			attr.FontFamily = preset.FontFamily;
			attr.ColorChip = preset.ColorPresetSet[state];

			switch(style)
			{
				// DISPLAY, HEADLINE1, HEADLINE2 and TITLE1 have fixed sizes that enlarge does not
				// change.
				case "R_BLACKTEXT_DISPLAY":
					attr.PointSize = 74;
					break;
				case "R_BLACKTEXT_HEADLINE1":
					attr.PointSize = 52;
					break;
				case "R_BLACKTEXT_HEADLINE2":
					attr.PointSize = 46;
					break;
				case "R_BLACKTEXT_TITLE1":
					attr.PointSize = 52;
					break;
				case "R_BLACKTEXT_TITLE2":
					// Enlarged sizes apply only when enlargeState is true and enlargeType is
					// TextOnly. For TITLE2 that gives 36 instead of 30. Every enlarged size here
					// is about 1.2 times its normal size, for example 29 against 24 and 24 against
					// 20.
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 36;
					else
						attr.PointSize = 30;
					break;
				case "R_BLACKTEXT_BODY1":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 36;
					else
						attr.PointSize = 30;
					break;
				case "R_BLACKTEXT_BODY2":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 29;
					else
						attr.PointSize = 24;
					break;
				case "R_BLACKTEXT_BODY3":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 29;
					else
						attr.PointSize = 24;
					break;
				case "R_BLACKTEXT_CALLOUT1":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 32;
					else
						attr.PointSize = 26;
					break;
				case "R_BLACKTEXT_CALLOUT2":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 27;
					else
						attr.PointSize = 22;
					break;
				case "R_BLACKTEXT_CAPTION":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 24;
					else
						attr.PointSize = 20;
					break;
				case "R_WHITETEXT_DISPLAY":
					attr.PointSize = 74;
					break;
				case "R_WHITETEXT_HEADLINE1":
					attr.PointSize = 52;
					break;
				case "R_WHITETEXT_HEADLINE2":
					attr.PointSize = 46;
					break;
				case "R_WHITETEXT_TITLE1":
					attr.PointSize = 52;
					break;
				case "R_WHITETEXT_TITLE2":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 36;
					else
						attr.PointSize = 30;
					break;
				case "R_WHITETEXT_BODY1":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 36;
					else
						attr.PointSize = 30;
					break;
				case "R_WHITETEXT_BODY2":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 29;
					else
						attr.PointSize = 24;
					break;
				case "R_WHITETEXT_BODY3":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 29;
					else
						attr.PointSize = 24;
					break;
				case "R_WHITETEXT_CALLOUT1":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 32;
					else
						attr.PointSize = 26;
					break;
				case "R_WHITETEXT_CALLOUT2":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 27;
					else
						attr.PointSize = 22;
					break;
				case "R_WHITETEXT_CAPTION":
					if (enlargeState && enlargeType == EnlargeType.TextOnly)
						attr.PointSize = 24;
					else
						attr.PointSize = 20;
					break;
				default:
					return null;
			}

			// These auto-scroll settings are reached only for known styles, and each caller gets
			// them on its own new object.
			attr.EnableAutoScroll = true;
			attr.AutoScrollSpeed = 50;
			attr.AutoScrollLoopDelay = 1;
			attr.AutoScrollStopMode = AutoScrollStopMode.Immediate;
			attr.AutoScrollGap = 50;
			attr.AutoScrollLoopCount = 0;

			return attr;
		}
	}
}
