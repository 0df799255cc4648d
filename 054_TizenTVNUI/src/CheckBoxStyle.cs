/*
 * Supplies one shared CheckBoxStyle that builds CheckBox.Attributes from a style name and the
 * enlarge and high-contrast flags. Every call first sets the 38x38 box and four static images:
 * checked, unchecked and their disabled forms. It also builds two 20-frame image sequences for the
 * check and uncheck animations. Each image and frame is swapped for high-contrast art when that
 * flag is on. The plain white style adds nothing more, while the text styles add backgrounds,
 * padding, spacing and four per-state text attributes, and the multiline style also places and
 * wraps the text. Unknown names return null after the common work.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    ///<summary>
    /// @brief GetAttr of CheckBoxStyle class for ComponentStyle.
    /// @Status: Beta
    ///
    /// <para>
    /// CheckBoxStyle contain attributes specitic to creating component style.
    /// If you create a new class Component, need to create a new class ComponentStyle and Inherit Style class.
    /// ComponentStyle need to at some GetAttr, this property can set in the form of a container boject store the Style's attributes.
    /// In ExampleComponent class, attributes obtained by ExampleComponentStyle class.
    ///
    /// Usually:
    /// ComponentStyleName : Same with the component, if component don't have style, will use default style.<br />
    /// TextAttr :Class string, FontStyle used to store attributes for a specific text font.<br />
    /// ImageAttr : Class ImageAttributes, used to store attributes for a specific text image.<br />
    ///<para/>
    ///<summary>
    internal class CheckBoxStyle : Style
    {
        private static CheckBoxStyle instance = null;
        /// <summary>
        /// Font style key used for all four text states of the text styles.
        /// </summary>
        private static readonly string checkBoxTextStyle = "R_BLACKTEXT_TITLE2";
        /// <summary>
        /// The frame counts set the length of CheckInImageArray and CheckOutImageArray and the
        /// number of numbered image files they reference.
        /// </summary>
        private static readonly int checkInFrameCount  = 20;
        private static readonly int checkOutFrameCount = 20;
        /// <summary>
        /// Gap between the box and the text; it is also part of the multiline text x position.
        /// </summary>
        private static readonly int spacing = 12;

        /// <summary>
        /// Created on first read and reused afterwards; the private constructor blocks other
        /// instances.
        /// </summary>
        public static CheckBoxStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CheckBoxStyle();
                }
                return instance;
            }
        }

        // Common checkbox attributes
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            CheckBox.Attributes attributes = new CheckBox.Attributes();

            // One Size object is shared by BoxSize and all four static image entries, and its
            // width also feeds the multiline text position.
            var checkImageSize = new Size(38, 38, 0); // W38 H38

            // Normal State Attribute
            attributes.BoxSize = checkImageSize;

            // Check-IN State Attribute
            attributes.CheckImageAttributes = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_checkbox/c_checkbox_white_check.png"),
                Size = checkImageSize
            };
            // Each image entry is first built with the white art; under high contrast only its
            // ResourceURL is replaced, and the size stays 38x38.
            if (highContrastState)
            {
                attributes.CheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_checkbox/c_checkbox_highcontrast_check.png");
            }

            // Check-OUT State Attribute
            attributes.UnCheckImageAttributes = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_checkbox/c_checkbox_white_uncheck.png"),
                Size = checkImageSize
            };
            if (highContrastState)
            {
                attributes.UnCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_checkbox/c_checkbox_highcontrast_uncheck.png");
            }

            // Disabled Check-IN State Attribute
            attributes.DisabledCheckImageAttributes = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_checkbox/c_checkbox_white_disabled_check.png"),
                Size = checkImageSize
            };
            if (highContrastState)
            {
                attributes.DisabledCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_checkbox/c_checkbox_highcontrast_disabled_check.png");
            }

            // Disabled Check-OUT State Attribute
            attributes.DisabledUnCheckImageAttributes = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_checkbox/c_checkbox_white_disabled_uncheck.png"),
                Size = checkImageSize
            };
            if (highContrastState)
            {
                attributes.DisabledUnCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_checkbox/c_checkbox_highcontrast_disabled_uncheck.png");
            }

            // Load Check-IN Frames
            attributes.CheckInImageArray = new string[checkInFrameCount];
            for (int i = 0; i < checkInFrameCount; i++)
            {
                // Frame names are zero-padded to two digits, so the frames run from _00 to _19.
                // The white path is always computed and then overwritten under high contrast,
                // where both the folder and the file prefix differ.
                attributes.CheckInImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_checkbox/check/c_checkbox_white_check_" + String.Format("{0:D2}", i) + ".png");
                if (highContrastState)
                {
                    attributes.CheckInImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_checkbox/highcontrast_check/i_icon_checkbox_checked_" + String.Format("{0:D2}", i) + ".png");
                }
            }

            // Load Check-Out Frames
            attributes.CheckOutImageArray = new string[checkOutFrameCount];
            for (int i = 0; i < checkOutFrameCount; i++)
            {
                attributes.CheckOutImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_checkbox/uncheck/c_checkbox_white_uncheck_" + String.Format("{0:D2}", i) + ".png");
                if (highContrastState)
                {
                    attributes.CheckOutImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_checkbox/highcontrast_uncheck/i_icon_checkbox_unchecked_" + String.Format("{0:D2}", i) + ".png");
                }
            }

            // Any name not listed returns null, even though the images and frame arrays above have
            // already been built.
            switch (style)
            {
                // The plain white box keeps only the common images; no backgrounds, text or
                // padding are set.
                case "C_Checkbox_White":
                    TNLog.I("Set C_Checkbox_White");
                    break;
                case "C_Checkbox_WhiteText":
                case "C_Checkbox_WhiteTextMultiline":
                    TNLog.I("Set " + style);
                    //Background attributes

                    attributes.BackgroundImageAttributes = new ImageAttributes[4];
                    // The four slots follow state: 0 normal, 1 focused, 2 disabled and 3 disabled
                    // focused, matching the text array below. Slots 0 and 2 use the transparent
                    // image and get no split sizes, so their BackgroundImageSpritSize entries stay
                    // null. Slots 1 and 3 use the focus nine-patch with the split values 7, 7, 12,
                    // 12.
                    attributes.BackgroundImageSpritSize = new float[4][];

                    // Normal
                    attributes.BackgroundImageAttributes[0] = new ImageAttributes() { ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_textitem/c_textitem_normal_transparentbg.png") };
                    // Disabled
                    attributes.BackgroundImageAttributes[2] = new ImageAttributes() { ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_textitem/c_textitem_normal_transparentbg.png") };

                    // Focus
                    attributes.BackgroundImageAttributes[1] = new ImageAttributes() { ResourceURL = ResourceUtility.GetCommonResourcePath("highlight/r_highlight_bg_focus.9.png") };
                    attributes.BackgroundImageSpritSize[1] = new float[]{ 7, 7,
                                                                          12, 12 };
                    // Disabled Focus

                    attributes.BackgroundImageAttributes[3] = new ImageAttributes() { ResourceURL = ResourceUtility.GetCommonResourcePath("highlight/r_highlight_bg_focus.9.png") };
                    attributes.BackgroundImageSpritSize[3] = new float[]{ 7, 7,
                                                                          12, 12 };

                    //Edges attributes
                    attributes.Padding[0] = 12;
                    // Padding starts as 12 and 20 in the first two slots, with the last two at
                    // zero; the multiline style later sets the last two to 10. Padding[0] also
                    // feeds the multiline text x position.
                    attributes.Padding[1] = 20;
                    attributes.Padding[2] = 0;
                    attributes.Padding[3] = 0;

                    attributes.Spacing = spacing;

                    //Text attributes
                    attributes.TextAttributes = new TextAttributes[4]  ;
                    // The text states follow the background slots; slot 2 uses the "Disable" font
                    // state.
                    attributes.TextAttributes[0] = FontStyle.GetAttribute(checkBoxTextStyle, "Normal", enlargeState, enlargeType, highContrastState);
                    attributes.TextAttributes[1] = FontStyle.GetAttribute(checkBoxTextStyle, "Focused", enlargeState, enlargeType, highContrastState);
                    attributes.TextAttributes[2] = FontStyle.GetAttribute(checkBoxTextStyle, "Disable", enlargeState, enlargeType, highContrastState);
                    attributes.TextAttributes[3] = FontStyle.GetAttribute(checkBoxTextStyle, "DisableFocused", enlargeState, enlargeType, highContrastState);
                    //All Text attribute.

                    for (int i = 0; i < 4; i++)
                    {
                        attributes.TextAttributes[i].EnableAutoScroll =  false;
                        // Auto-scroll is switched on only when neither enlargement nor high
                        // contrast is active; either flag leaves long text without scrolling.
                        if (!enlargeState && !highContrastState)
                        {
                            attributes.TextAttributes[i].EnableAutoScroll = true;
                        }
                    }

                    if (style.Equals("C_Checkbox_WhiteTextMultiline"))
                    {
                        // The text starts to the right of the box: 12 padding plus 38 box width
                        // plus 12 spacing gives x = 62, at y = 10.
                        float textposX = attributes.Padding[0] + checkImageSize.Width + spacing;
                        float textposY = 10;
                        Position textpos = new Position(textposX, textposY, 0);

                        attributes.EnableMultilineTextState = true;

                        for (int i = 0; i < 4; i++)
                        {
                            // All four text entries get the same Position object, so changing it
                            // through one entry moves the text in every state.
                            attributes.TextAttributes[i].Position = textpos;
                            attributes.TextAttributes[i].MultiLine = true;
                            attributes.TextAttributes[i].HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
                            attributes.TextAttributes[i].VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;

                            // Multiline text is left-aligned and uses point size 20, or 24 when
                            // text-only enlargement is on, replacing the size chosen by FontStyle.
                            attributes.TextAttributes[i].PointSize = 20;
                            if (enlargeType == EnlargeType.TextOnly && enlargeState)
                            {
                                attributes.TextAttributes[i].PointSize = 24;
                            }

                        }

                        // The multiline style sets the last two padding slots to 10; the
                        // single-line text style leaves them at 0.
                        attributes.Padding[2] = 10;
                        attributes.Padding[3] = 10;
                    }
                    break;
                default:
                    return null;
            }
            return attributes;
        }

        private CheckBoxStyle()
        {

        }
    }
}
