/*
 * Builds an icon-and-text button: plate "1-1", then a horizontal flex row "1-2" holding an icon
 * "1-2-1" and a label "1-2-2". The dashed keys follow this nesting. The icon starts hidden, so by
 * default the button looks like CButtonBasicText01 until a caller shows the icon.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CButtonBasicText_02 preset class.
    /// </summary>
    public class CButtonBasicText02 : ButtonBasicPreset
    {
        /// <summary>
        /// Constructor of CButtonBasicText_02.
        /// </summary>
        public CButtonBasicText02()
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

            Layout ButtonBasicIconText = CreateLayout("1-2", LayoutTypes.FlexH) as Layout;
            if (ButtonBasicIconText != null)
            {
                // With the icon shown, the row's content is 3 + 5 + 2 + label width + 3 units
                // wide: the padding, the icon, the item gap, the label and the padding again.
                // Aligns.Center centres this group inside the button.
                Padding padding = new Padding() { Left = 3, Right = 3, Top = 1, Bottom = 1 };
                ButtonBasicIconText.LayoutParam.Padding = padding;
                ButtonBasicIconText.LayoutParam.ItemGap = 2;
                ButtonBasicIconText.LayoutParam.Align = Aligns.Center;
                ButtonBasicIconText.LayoutParam.Rearrange = RearrangeRules.Off;
            }
            AddToElementTree("1-2", ButtonBasicIconText, "Layout");

            ImageBox Icon = CreateImageBox("1-2-1");
            if (Icon != null)
            {
                Icon.UnitSize = new UnitSize(5, 5);
                // Hidden by default, so a plain text button shows only the label.
                Icon.Hide();
                // Dims the icon to Constant.OPACITY_DIM in the disabled state, matching how the
                // dropdown button treats its icon.
                StateUtility.UpdateDisabledOpacityValue(Icon, Constant.OPACITY_DIM);
            }
            AddToElementTree("1-2-1", Icon, "Icon");

            TextBox Label = CreateTextBoxCP("1-2-2", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Center) as TextBox;
            if (Label != null)
            {
                Label.OverflowOption = TextBox.Overflow.AutoSize;
                // Unlike CButtonBasicText01, the label does not match its parent's width, which
                // leaves room for the icon beside it in the flex row.
                Label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                Label.UnitSizeHeight = 6;
                Label.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
                Label.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");
            }
            AddToElementTree("1-2-2", Label, "Label");

        }

    }
}
