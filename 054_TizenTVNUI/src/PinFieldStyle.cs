/*
 * Builds PinField attributes for a one-line or a two-line layout of PIN boxes. Every call first
 * fills what both layouts share: a contain view at the origin, a pin height of 64, three
 * background images (normal, focus and selected) whose files depend on the high-contrast flag, and
 * two asterisk images. The style switch then adds the label text attributes and the pin positions,
 * four for one line and eight for two. Any other style name returns null and discards the shared
 * setup. newSize feeds only the debug log.
 */
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// PinFieldStyle sets the attributes(which were used to configure Pin Field) according to designical guide. And the attribute will recalculate to adapt the actual size.
    /// </summary>
    internal class PinFieldStyle : Style
    {
        /// <summary>
        /// Backing field for Instance; null until Instance is first read.
        /// </summary>
        private static PinFieldStyle instance = null;

        /// <summary>
        /// Length of PinBgImageAttrs; index 0 is normal, 1 is focus and 2 is selected, matching the
        /// assignments below.
        /// </summary>
        private const int pinBgStateCount = 3; // normal, focus, selected

        /// <summary>
        /// Length of PinAsteriskImageAttrs; index 1 is the focus image and every other index is the
        /// normal one.
        /// </summary>
        private const int pinAsteriskStateCount = 2; // normal, focus

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain the object.
        /// </summary>
        private PinFieldStyle()
        {
        }

        /// <summary>
        /// Static property of instance for singleton.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static PinFieldStyle Instance
        {
            get
            {
                // Created on first access; every later read returns the same object.
                if (instance == null)
                {
                    instance = new PinFieldStyle();
                }
                return instance;
            }
        }

        /// <summary>
        ///  Gets attribute of style that used to Pin Field.
        /// </summary>
        /// <param name="style">The name of style.</param>
        /// <param name="newSize">The width of view.(Not use.)</param>
        /// <param name="enlargeState">The state of enlarge.</param>
        /// <param name="enlargeType">The type of enlarge.</param>
        /// <param name="highContrastState">The state of highContrast</param>
        /// <since_tizen> 4 </since_tizen>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            PinField.Attributes pinfieldAttributesStyle = new PinField.Attributes();
            // width and height are read only for the log line, and the layout below uses fixed
            // numbers. Reading them still requires newSize to be non-null.
            float width = newSize.Width;
            float height = newSize.Height;
            TNLog.D("style = " + style + ", width = " + width + ", height = " + height);

            // contain view
            pinfieldAttributesStyle.containViewAttrs = new ViewAttributes()
            {
                Position = new Position(0, 0),
            };

            // pin
            pinfieldAttributesStyle.pinHeight = 64;
            pinfieldAttributesStyle.PinBgImageAttrs = new ImageAttributes[pinBgStateCount];
            // All background states share the 64 by 64 size; only the resource differs from state
            // to state.
            for (int i = 0; i < pinBgStateCount; i++)
            {
                pinfieldAttributesStyle.PinBgImageAttrs[i] = new ImageAttributes();
                pinfieldAttributesStyle.PinBgImageAttrs[i].Size = new Size(64, 64, 0);
            }
            // Both branches set all three indexes, so no state is left without a resource.
            if (!highContrastState)
            {
                pinfieldAttributesStyle.PinBgImageAttrs[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_normal.9.png");
                pinfieldAttributesStyle.PinBgImageAttrs[1].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_focus.9.png");
                pinfieldAttributesStyle.PinBgImageAttrs[2].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_selected.9.png");
            }
            else
            {
                pinfieldAttributesStyle.PinBgImageAttrs[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_normal.9.png");
                pinfieldAttributesStyle.PinBgImageAttrs[1].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_focus.9.png");
                pinfieldAttributesStyle.PinBgImageAttrs[2].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_selected.9.png");
            }

            // asterisk
            pinfieldAttributesStyle.PinAsteriskImageAttrs = new ImageAttributes[pinAsteriskStateCount];
            for (int i = 0; i < pinAsteriskStateCount; i++)
            {
                pinfieldAttributesStyle.PinAsteriskImageAttrs[i] = new ImageAttributes();
                // The focused asterisk is 20 by 20 and the normal one is 18 by 18. These files
                // stay the same whatever highContrastState is.
                if (i == 1)
                {
                    pinfieldAttributesStyle.PinAsteriskImageAttrs[i].Size = new Size(20, 20, 0);
                    pinfieldAttributesStyle.PinAsteriskImageAttrs[i].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_pin/c_pin_white_asterisk_focus.png");
                }
                else
                {
                    pinfieldAttributesStyle.PinAsteriskImageAttrs[i].Size = new Size(18, 18, 0);
                    pinfieldAttributesStyle.PinAsteriskImageAttrs[i].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_pin/c_pin_white_asterisk_normal.png");
                }
            }

            pinfieldAttributesStyle.textStyle = "R_BLACKTEXT_BODY1"; // default
            // Both flags are copied into the result, so the PinField can read them together with
            // the layout values.
            pinfieldAttributesStyle.enlargeState = enlargeState;
            pinfieldAttributesStyle.highContrastState = highContrastState;

            // different attrs by different style
            switch (style)
            {
                case "C_PINFIELD1Line_White":
                    pinfieldAttributesStyle.Pin1LineTextAttrs = new TextAttributes()
                    {
                        Size = new Size(842, 0),
                        Position = new Position(0, 30),
                    };

                    // The x offsets -108, -36, 36 and 108 are 72 apart and symmetric around zero.
                    // With 64-wide pins, that leaves 8 between neighbouring boxes.
                    pinfieldAttributesStyle.PinPosition = new Position[4];
                    pinfieldAttributesStyle.PinPosition[0] = new Position(-108, 20);
                    pinfieldAttributesStyle.PinPosition[1] = new Position(-36, 20);
                    pinfieldAttributesStyle.PinPosition[2] = new Position(36, 20);
                    pinfieldAttributesStyle.PinPosition[3] = new Position(108, 20);
                    break;

                case "C_PINFIELD2Line_White":
                    // Only the two-line style sets pinAreaHeight.
                    pinfieldAttributesStyle.pinAreaHeight = 120;

                    pinfieldAttributesStyle.Pin1LineTextAttrs = new TextAttributes()
                    {
                        Size = new Size(842, 0),
                        Position = new Position(0, 30),
                    };
                    pinfieldAttributesStyle.Pin2LineTextAttrs = new TextAttributes()
                    {
                        Size = new Size(842, 0),
                    };

                    // Eight positions, but indexes 4 to 7 repeat the x and y of indexes 0 to 3
                    // exactly, so this array holds no vertical offset between the two rows.
                    pinfieldAttributesStyle.PinPosition = new Position[8];
                    pinfieldAttributesStyle.PinPosition[0] = new Position(-108, 20);
                    pinfieldAttributesStyle.PinPosition[1] = new Position(-36, 20);
                    pinfieldAttributesStyle.PinPosition[2] = new Position(36, 20);
                    pinfieldAttributesStyle.PinPosition[3] = new Position(108, 20);
                    pinfieldAttributesStyle.PinPosition[4] = new Position(-108, 20);
                    pinfieldAttributesStyle.PinPosition[5] = new Position(-36, 20);
                    pinfieldAttributesStyle.PinPosition[6] = new Position(36, 20);
                    pinfieldAttributesStyle.PinPosition[7] = new Position(108, 20);
                    break;

                // Any other style name, null included, ends here.
                default:
                    return null;
            }

            return pinfieldAttributesStyle;
        }
    }
}
