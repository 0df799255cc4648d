/*
 * Side-button popup preset built on the root, background and padded column from PopupPresetBase.
 * Initialize adds a title "1-2-1", a multi-line message "1-2-2" and a horizontal row "1-2-3". That
 * row splits into a custom area "1-2-3-1" and a button column "1-2-3-2". Buttons are children
 * "1-2-3-2-n" of the column, keyed "Buttonn" in ElementName, and are added or removed by index
 * through the CreateButton and DestroyButton overloads. Widths add up across the row: custom 69,
 * gap 6 and column 34 make the 109 that the title and message also use.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PPopupBasicRight01 Preset
    /// </summary>
    public class PPopupBasicRight01 : PopupPresetBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PPopupBasicRight01()
        {
            this.Initialize();
        } // end PPopupBasicRight01()

        /// <summary>
        /// Builds the button with this class's own factory; its width follows the column and its
        /// size ranges from 34×8 to 39×9. The dictionary overload below gives a 34×9 button through
        /// PPopupCommonUtility instead.
        /// </summary>
        public override void CreateButton(int index)
        {
            string buttonName = "1-2-3-2-" + index.ToString();
            ElementName["Button" + index.ToString()] = buttonName;

            ButtonBasicText button = CreateButtonBasicText(buttonName);
            button.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            button.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            button.MaximumUnitSize = new UnitSize(39, 9);
            button.MinimumUnitSize = new UnitSize(34, 8);
        } // end CreateButton()

        internal override void CreateButton(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            ButtonBasicText button = PPopupCommonUtility.CreatePopupBasicRightButtonByIndex(elements, ElementName, index);
        } // end CreateButton()

        internal override void DestroyButton(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            string buttonIndexName = "Button" + index.ToString();

            // As in the bottom preset, the ElementName key is the guard, and the matching
            // "1-2-3-2-{index}" entry must then exist in elements, otherwise the indexer throws.
            // An entry that is not a button is removed without Dispose.
            if (ElementName.ContainsKey(buttonIndexName))
            {
                ElementName.Remove(buttonIndexName);

                string buttonName = "1-2-3-2-" + index.ToString();
                ButtonBasicText button = elements[buttonName] as ButtonBasicText;
                if (button != null)
                {
                    button.Dispose();
                }
                elements.Remove(buttonName);
            }
        } // end DestroyButton()

        /// <summary>
        /// Creates a C_ButtonBasicText_02 button and turns off text enlargement on its label when
        /// that label is a TextBox. It then stores the button in elements under the given name so
        /// CreateButton callers and DestroyButton can find it; a repeated name replaces the stored
        /// entry.
        /// </summary>
        internal ButtonBasicText CreateButtonBasicText(string name)
        {
            ButtonBasicText button = new ButtonBasicText(Constant.C_ButtonBasicText_02)
            {
                Name = name
            };

            TextBox label = button.GetElement(Constant.Label) as TextBox;
            if (label != null)
            {
                label.IsTextEnlarge = false;
            }

            elements[name] = button;
            return button;
        }

        // **************************************************
        // Private Methods
        // **************************************************

        private void Initialize()
        {
            Layout backgorundImage = elements["1"] as Layout;

            if (backgorundImage != null)
            {
                // The unit height and minimum height are both 94, so the background can only grow,
                // up to 101.
                backgorundImage.UnitSize = new UnitSize(121, 94);
                backgorundImage.MinimumUnitSize = new UnitSize(121, 94);
                backgorundImage.MaximumUnitSize = new UnitSize(121, 101);
            }

            /* Title */
            ElementName[Constant.Title] = "1-2-1";
            TextBox textBoxTitleParent = CreateTextBoxCC("1-2-1", Constant.C_TextBoxSingleLine_01, Constant.CC_Basic1100, Constant.T36, HorizontalAlignment.Center);
            if (textBoxTitleParent)
            {
                textBoxTitleParent.TextWeight = "QuavilorOneUI_700";
                textBoxTitleParent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                textBoxTitleParent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                textBoxTitleParent.IsTextEnlarge = false;
                textBoxTitleParent.OverflowOption = 5;
                textBoxTitleParent.UnitSize = new UnitSize(109, 9);
                textBoxTitleParent.UnitPadding = new Extents(0, 0, 0, 2);
            }

            /* Message */
            ElementName[Constant.Message] = "1-2-2";
            TextBox textBoxMessageParent = CreateTextBoxCC("1-2-2", Constant.C_TextBoxMultiLine_01, Constant.CC_Basic180, Constant.T28, HorizontalAlignment.Begin);
            if (textBoxMessageParent)
            {
                textBoxMessageParent.TextWeight = "QuavilorOneUI_500";
                textBoxMessageParent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                textBoxMessageParent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                textBoxMessageParent.OverflowOption = 3;
                textBoxMessageParent.UnitSize = new UnitSize(109, 18);
                textBoxMessageParent.MinimumUnitSize = new UnitSize(109, 18);
                // The message height may range from 18 to 36 units. Its width stays at 109, which
                // is the 121-unit background minus the 6-unit left and right padding that
                // PopupPresetBase sets on column "1-2".
                textBoxMessageParent.MaximumUnitSize = new UnitSize(109, 36);
                textBoxMessageParent.IsTextEnlarge = false;
            }

            ElementName["L_FlexH"] = "1-2-3";
            Layout flexH = CreateLayout("1-2-3", LayoutTypes.FlexH);
            if (flexH)
            {
                flexH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                flexH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
                // The 6-unit gap separates the custom area from the button column: 69 + 6 + 34 =
                // 109, the full row width.
                flexH.LayoutParam.ItemGap = 6;
                flexH.LayoutParam.Align = Aligns.Center;
                flexH.LayoutParam.Rearrange = RearrangeRules.Off;
                flexH.UnitSize = new UnitSize(109, 49);
            }

            //Custom
            ElementName[Constant.Custom] = "1-2-3-1";
            Layout layout1 = CreateLayout("1-2-3-1", LayoutTypes.FlexV);
            if (layout1)
            {
                layout1.ThemeBackgroundColorChip = Constant.CC_BG210;
                layout1.UnitSize = new UnitSize(69, 49);
            }

            /* Bottom(Button) */
            ElementName["FlexV2"] = "1-2-3-2";
            Layout flexButton = CreateLayout("1-2-3-2", LayoutTypes.FlexV);
            if (flexButton)
            {
                flexButton.LayoutParam.ItemGap = 1;
                flexButton.LayoutParam.Align = Aligns.CenterLeft;
                flexButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                flexButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                // The fixed 34-unit width matches the 34-unit buttons from PPopupCommonUtility,
                // and the height of 49 equals the custom area's height.
                flexButton.UnitSize = new UnitSize(34, 49);
            }
        } // end Initialize()
    } // end class PPopupBasicRight01
} // end namespace
