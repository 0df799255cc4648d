/*
 * Builds PinPopup attributes from the popup size passed in newSize. The contain view gets the
 * height left after a fixed 136 title band and a 160 button band, and sits just below the title
 * band; the text widths are also derived from the width. Pin backgrounds, asterisks and the
 * pin-area height follow the pin-field pattern, except that the focused background is 80 by 80. An
 * animation block gives each state change a duration and a scale. The style switch picks four or
 * eight pin positions, and unknown names return null.
 */
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Pin PopupStyle sets the attributes(which were used to configure Pin Popup) according to designical guide. And the attribute will recalculate to adapt the actual size.
    /// </summary>
    internal class PinPopupStyle : Style
    {
        /// <summary>
        /// Backing field for Instance; null until Instance is first read.
        /// </summary>
        private static PinPopupStyle instance = null;

        private const int pinBgStateCount = 3; // normal, focus, selected

        /// <summary>
        /// This value is both the top offset of the contain view and part of its height
        /// calculation. Together with popupButtonAreaHeight, 296 is taken from the popup height.
        /// </summary>
        private readonly float popupTitleAreaHeight = 136; // height of content area with title(60)
        private readonly float popupButtonAreaHeight = 160; // height of content area with button(72)

        /// <summary>
        /// Index 1 of PinAsteriskImageAttrs is focus, index 0 is normal.
        /// </summary>
        private const int pinAsteriskStateCount = 2; // normal, focus

        /// <summary>
        /// The constructor is private, so Instance is the only source of the object.
        /// </summary>
        private PinPopupStyle()
        {
        }

        /// <summary>
        /// Static property of instance for singleton.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static PinPopupStyle Instance
        {
            get
            {
                // Created on first access and reused by every later call.
                if (instance == null)
                {
                    instance = new PinPopupStyle();
                }
                return instance;
            }
        }

        /// <summary>
        ///  Gets attribute of style that used to Pin Popup.
        /// </summary>
        /// <param name="style">The name of style.</param>
        /// <param name="newSize">The width of view.(Not use.)</param>
        /// <param name="enlargeState">The state of enlarge.</param>
        /// <param name="enlargeType">The type of enlarge.</param>
        /// <param name="highContrastState">The state of highContrast</param>
        /// <since_tizen> 4 </since_tizen>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            PinPopup.Attributes pinpopupAttributesStyle = new PinPopup.Attributes();
            // newSize must not be null, because its Width and Height are read without a check;
            // PopupStyle, by contrast, substitutes a default size.
            float width = newSize.Width;
            float height = newSize.Height;
            TNLog.D("style = " + style + ", width = " + width + ", height = " + height);

            // Example: for a 968 by 704 popup this gives 704 - 136 - 160 = 408. A height below 296
            // gives a negative value, which is passed on unchanged.
            float containViewHeight = height - popupTitleAreaHeight - popupButtonAreaHeight;

            // contain view
            pinpopupAttributesStyle.containViewAttrs = new ViewAttributes()
            {
                Size = new Size(width, containViewHeight, 0),
                Position = new Position(0, popupTitleAreaHeight),
            };

            // pin
            pinpopupAttributesStyle.pinHeight = 64;
            pinpopupAttributesStyle.PinBgImageAttrs = new ImageAttributes[pinBgStateCount];
            for (int i = 0; i < pinBgStateCount; i++)
            {
                pinpopupAttributesStyle.PinBgImageAttrs[i] = new ImageAttributes();
                // The focused background is 80 by 80, which is 16 larger than the 64 by 64 normal
                // and selected backgrounds.
                if (i == 1)
                {
                    pinpopupAttributesStyle.PinBgImageAttrs[i].Size = new Size(80, 80, 0);
                }
                else
                {
                    pinpopupAttributesStyle.PinBgImageAttrs[i].Size = new Size(64, 64, 0);
                }
            }
            // In either branch, all three indexes receive a resource.
            if (!highContrastState)
            {
                pinpopupAttributesStyle.PinBgImageAttrs[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_normal.9.png");
                pinpopupAttributesStyle.PinBgImageAttrs[1].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_focus.9.png");
                pinpopupAttributesStyle.PinBgImageAttrs[2].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_selected.9.png");
            }
            else
            {
                pinpopupAttributesStyle.PinBgImageAttrs[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_normal.9.png");
                pinpopupAttributesStyle.PinBgImageAttrs[1].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_focus.9.png");
                pinpopupAttributesStyle.PinBgImageAttrs[2].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_selected.9.png");
            }

            // asterisk
            pinpopupAttributesStyle.PinAsteriskImageAttrs = new ImageAttributes[pinAsteriskStateCount];
            // The asterisk files are the same whether or not high contrast is on.
            for (int i = 0; i < pinAsteriskStateCount; i++)
            {
                pinpopupAttributesStyle.PinAsteriskImageAttrs[i] = new ImageAttributes();
                if (i == 1)
                {
                    pinpopupAttributesStyle.PinAsteriskImageAttrs[i].Size = new Size(20, 20, 0);
                    pinpopupAttributesStyle.PinAsteriskImageAttrs[i].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_pin/c_pin_white_asterisk_focus.png");
                }
                else
                {
                    pinpopupAttributesStyle.PinAsteriskImageAttrs[i].Size = new Size(18, 18, 0);
                    pinpopupAttributesStyle.PinAsteriskImageAttrs[i].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_pin/c_pin_white_asterisk_normal.png");
                }
            }

            // animation
            pinpopupAttributesStyle.AnimationAttrs = new PinPopup.AnimationAttributes()
            {
                NormalAniDuration = (uint)Constants.DURATION_20FRAME,
                NormalAniScaleRatio = 1,
                FocusedAniDuration = (uint)Constants.DURATION_20FRAME,
                FocusedAniScaleRatio = 1.05f,
                SelectedAniDuration = (uint)Constants.DURATION_20FRAME,
                SelectedAniScaleRatio = 1.1f,
                ShowAsteriskAniDuration = (uint)Constants.DURATION_20FRAME,
                ShowAsteriskAniScaleRatio = 1f,
                HideAsteriskAniDuration = (uint)Constants.DURATION_20FRAME,
                HideAsteriskAniScaleRatio = 0f,
            };

            pinpopupAttributesStyle.textStyle = "R_BLACKTEXT_BODY1"; // default
            pinpopupAttributesStyle.enlargeState = enlargeState;
            pinpopupAttributesStyle.highContrastState = highContrastState;
            // The contents text is 180 narrower than the popup, so a 968-wide popup gives 788. The
            // height of 0 is passed as given.
            pinpopupAttributesStyle.ContentsTextAttrs = new TextAttributes()
            {
                Size = new Size(width - 180, 0),
            };

            // different attrs by different style
            switch (style)
            {
                case "C_PIN1Line_White":
                    // The body text spans the width minus 48 on each side, which is 872 for a
                    // 968-wide popup.
                    pinpopupAttributesStyle.BodyTextAttrs = new TextAttributes()
                    {
                        Size = new Size(width - 2 * 48, 0),
                        Position = new Position(0, 0),
                    };

                    // The offsets -108, -36, 36 and 108 are 72 apart and centred on zero, leaving
                    // 8 between 64-wide pins. Here y is 28, compared with 20 in the pin field.
                    pinpopupAttributesStyle.PinPosition = new Position[4];
                    pinpopupAttributesStyle.PinPosition[0] = new Position(-108, 28);
                    pinpopupAttributesStyle.PinPosition[1] = new Position(-36, 28);
                    pinpopupAttributesStyle.PinPosition[2] = new Position(36, 28);
                    pinpopupAttributesStyle.PinPosition[3] = new Position(108, 28);
                    break;

                case "C_PIN2Line_White":
                    // Only the two-line style sets pinAreaHeight.
                    pinpopupAttributesStyle.pinAreaHeight = 120;

                    // In the two-line style, each line gets a text attribute of the same width,
                    // and BodyTextAttrs is not set.
                    pinpopupAttributesStyle.Pin1LineTextAttrs = new TextAttributes()
                    {
                        Size = new Size(width - 2 * 48, 0),
                    };
                    pinpopupAttributesStyle.Pin2LineTextAttrs = new TextAttributes()
                    {
                        Size = new Size(width - 2 * 48, 0),
                    };

                    // Indexes 4 to 7 repeat the coordinates of indexes 0 to 3.
                    pinpopupAttributesStyle.PinPosition = new Position[8];
                    pinpopupAttributesStyle.PinPosition[0] = new Position(-108, 28);
                    pinpopupAttributesStyle.PinPosition[1] = new Position(-36, 28);
                    pinpopupAttributesStyle.PinPosition[2] = new Position(36, 28);
                    pinpopupAttributesStyle.PinPosition[3] = new Position(108, 28);
                    pinpopupAttributesStyle.PinPosition[4] = new Position(-108, 28);
                    pinpopupAttributesStyle.PinPosition[5] = new Position(-36, 28);
                    pinpopupAttributesStyle.PinPosition[6] = new Position(36, 28);
                    pinpopupAttributesStyle.PinPosition[7] = new Position(108, 28);
                    break;

                default:
                    // Other style names, null included, return null after all the shared setup
                    // above has run.
                    return null;
            }

            return pinpopupAttributesStyle;
        }
    }
}
