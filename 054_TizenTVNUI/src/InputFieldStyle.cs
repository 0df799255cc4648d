/*
 * Builds InputField attributes: five centred, fixed-size background images, one per slot of
 * BackgroundAttrsArry. Each slot gets a nine-patch file from either the white set or the
 * high-contrast set. The style name is checked only after the images are built. The two known
 * names get identical attributes, and any other name returns null. The single instance is created
 * on first access.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.NUI.InputField;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of InputField
    /// </summary>
    internal class InputFieldStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static InputFieldStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InputFieldStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for InputField
        /// </summary>
        /// <param name="style">InputField style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            Attributes attrs = new Attributes();
            // Writes slots 0 to 4, so the Attributes object must already hold BackgroundAttrsArry
            // with at least five entries. newSize must be non-null, because its Width and Height
            // are read.
            for (int i = 0; i < 5; i++)
            {
                ImageAttributes bg = new ImageAttributes();
                bg.ParentOrigin = ParentOrigin.Center;
                bg.AnchorPoint = AnchorPoint.Center;
                bg.WidthResizePolicy = ResizePolicyType.Fixed;
                bg.HeightResizePolicy = ResizePolicyType.Fixed;
                // Each slot gets its own new Size, so changing one slot's size leaves the others
                // as they are.
                bg.Size = new Size(newSize.Width, newSize.Height, 0);
                attrs.BackgroundAttrsArry[i] = bg;
            }
            // Slot 1, which receives the focus file, is 16 wider and 24 taller than the others,
            // e.g. 600x80 becomes 616x104.
            attrs.BackgroundAttrsArry[1].Size = new Size(newSize.Width + 16, newSize.Height + 24, 0);

            // highcontrast
            if (highContrastState == true)
            {
                // Slots map to files as follows: 0 normal, 1 focus, 2 normal, 3 disable, 4
                // selected. Slots 0 and 2 share the same file in both modes.
                attrs.BackgroundAttrsArry[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_normal.9.png");
                attrs.BackgroundAttrsArry[1].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_focus.9.png");
                attrs.BackgroundAttrsArry[4].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_selected.9.png");
                attrs.BackgroundAttrsArry[3].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_disable.9.png");
                attrs.BackgroundAttrsArry[2].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_highcontrast_bg_normal.9.png");

            }
            else
            {
                attrs.BackgroundAttrsArry[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_normal.9.png");
                attrs.BackgroundAttrsArry[1].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_focus.9.png");
                attrs.BackgroundAttrsArry[4].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_selected.9.png");
                attrs.BackgroundAttrsArry[3].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_disable.9.png");
                attrs.BackgroundAttrsArry[2].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_inputfield/c_inputfield_white_bg_normal.9.png");
            }

            // Both names fall through to the same break, so they produce identical attributes.
            switch (style)
            {
                case "C_InputField_White":
                case "C_InputField_WhiteMultiline":
                    break;
                default:
                    return null;
            }

            return attrs;
        }

        private InputFieldStyle() { }

        /// <summary>
        /// Backing field for Instance, filled on first access.
        /// </summary>
        private static InputFieldStyle instance = null;
    }
}
