/*
 * Provides one shared BannerStyle that turns a style name plus enlarge and high-contrast flags
 * into Banner.Attributes, and recognises only "C_Banner".
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.TV.NUI
{
    /// <summary>
    /// BannerStyle contain attributes specitic to creating component style
    /// </summary>
    /// @brief BannerStyle is the base class of Banner.
    /// @Status: Beta
    internal class BannerStyle : Style
    {
        private static BannerStyle instance = null;

        /// <summary>
        /// Created on first read and returned on every later read; the private constructor leaves
        /// this as the only way to get one.
        /// </summary>
        public static BannerStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BannerStyle();
                }
                return instance;
            }
        }

        //Banner style attributes
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            Banner.Attributes attributes = new Banner.Attributes();

            // Any style other than "C_Banner" returns null at once, before the scale factors and
            // text attributes below are set, so callers must handle a null result.
            switch (style)
            {
                case "C_Banner":
                    attributes.NormalItemSpacing = 80;
                    attributes.FocusItemSpacing = 110;
                    // High contrast swaps the grey strokes for white ones and thickens the focus
                    // stroke from 1 to 4; the normal stroke stays 1 in both modes.
                    if (highContrastState)
                    {
                        attributes.NormalMaskStrokeColor = Utility.Hex2Color(0xFFFFFF, 1);
                        attributes.NormalMaskStrokeWidth = 1;
                        attributes.FocusMaskStrokeColor =  Utility.Hex2Color(0xFFFFFF, 1);
                        attributes.FocusMaskStrokeWidth = 4;
                    }
                    else
                    {
                        attributes.NormalMaskStrokeColor = Utility.Hex2Color(0x828282, 0.4f);
                        attributes.NormalMaskStrokeWidth = 1;
                        attributes.FocusMaskStrokeColor = Utility.Hex2Color(0x828282, 1);
                        attributes.FocusMaskStrokeWidth = 1;
                    }
                    break;
                default:
                    return null;
            }

            // Shared settings: a focused item is drawn at 1.2 times its normal scale, and the text
            // style comes from FontStyle with the same enlarge and contrast flags.
            attributes.FocusItemScaleFactor = 1.2f;
            attributes.NormalItemScaleFactor = 1f;
            attributes.TextAttrs = FontStyle.GetAttribute("R_BLACKTEXT_CALLOUT1", "Normal", enlargeState, enlargeType, highContrastState);

            return attributes;
        }

        private BannerStyle()
        {
        }
    }
}
