/*
 * Builds a text-only button: a rounded-rectangle plate "1-1" and a single-line centred label
 * "1-2". Both are added to the element tree after the base constructor has created root "1". The
 * size is 39x9 units, bounded by 19x8 and 59x9.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CButtonBasicText_01 preset class.
    /// </summary>
    public class CButtonBasicText01 : ButtonBasicPreset
    {

        /// <summary>
        /// Constructor of CButtonBasicText_01.
        /// </summary>
        public CButtonBasicText01()
        {

            Initialize();
        }

        private void Initialize()
        {
            // Component properties
            this.UnitSize = new UnitSize(39, 9);
            MinimumUnitSize = new UnitSize(19, 8);
            MaximumUnitSize = new UnitSize(59, 9);

            UIPlate Background = CreateUIPlate("1-1", "RoundRect") as UIPlate;
            Background.ThemeBackgroundPlaneColorPreset = "CP_Plane230";
            AddToElementTree("1-1", Background, "Background");

            TextBox Label = CreateTextBoxCP("1-2", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Center) as TextBox;
            {
                // The label spans the full button width, and its text is centred by the
                // HorizontalAlignment.Center passed above.
                Label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                Label.UnitSizeHeight = 6;
                Label.OverflowOption = TextBox.Overflow.AutoSize;
                // 3 units of padding left and right and 1 unit top and bottom keep the text off
                // the plate's rounded edges.
                Label.UnitPadding = new Extents(3, 3, 1, 1);
                // Weight 600 in the Basic state and 700 when Focused, so focusing the button bolds
                // the label; other states keep whatever the style defines.
                Label.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
                Label.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");
            }
            AddToElementTree("1-2", Label, "Label");
        }

    }
}
