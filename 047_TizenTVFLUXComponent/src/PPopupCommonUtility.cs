/*
 * Static builders shared by the popup presets. Each takes a preset's elements and ElementName
 * dictionaries, creates components directly with new, and writes both the name-to-component entry
 * and the logical-key-to-name entry itself. PopupBasicBottomInitialize lays out the text and the
 * button row of the bottom-button popups. The three button builders make buttons for the bottom
 * row "1-2-4" or for the side column "1-2-3-2", in basic or large sizes.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    internal static class PPopupCommonUtility
    {
        public static void PopupBasicBottomInitialize(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName)
        {
            // Expects root "1" to exist already, as the PopupPresetBase constructor creates it;
            // the indexer throws otherwise, and an entry that is not a Layout is skipped.
            Layout backgorundImage = elements["1"] as Layout;

            if (backgorundImage != null)
            {
                backgorundImage.UnitSize = new UnitSize(121, 88);
                // PPopupBasicBottom01.Initialize runs right after this and replaces these width
                // bounds of 0 and 240 with a fixed 121.
                backgorundImage.MinimumUnitSize = new UnitSize(0, 55);
                backgorundImage.MaximumUnitSize = new UnitSize(240, 101);
            }

            /* Title */
            ElementName[Constant.Title] = "1-2-1";
            // The title is built with new rather than a preset helper, so the elements entry
            // written below is what registers it under "1-2-1".
            TextBox textBoxTitleParent = new TextBox(Constant.C_TextBoxSingleLine_01)
            {
                Name = "1-2-1",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                ThemeTextColorChip = Constant.CC_Basic1100,
                PointSize = Constant.T36,
                TextWeight = "QuavilorOneUI_600",
                IsTextEnlarge = false,
                OverflowOption = 5,
                UnitSize = new UnitSize(109, 9),
                UnitPadding = new Extents(0, 0, 0, 2)
            };
            // The 109 width comes from the 121-unit background minus the 6-unit left and right
            // padding that PopupPresetBase puts on column "1-2".
            textBoxTitleParent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            textBoxTitleParent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            elements["1-2-1"] = textBoxTitleParent;

            ElementName[Constant.Message] = "1-2-2";
            TextBox textBoxMessageParent = new TextBox(Constant.C_TextBoxMultiLine_01)
            {
                Name = "1-2-2",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
                ThemeTextColorChip = Constant.CC_Basic180,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                UnitSize = new UnitSize(109, 18),
                MinimumUnitSize = new UnitSize(0, 18),
                MaximumUnitSize = new UnitSize(240, 66),
                IsTextEnlarge = false,
                OverflowOption = 3,
                AutoHorizontalAlignmentEnabled = true
            };
            textBoxMessageParent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            textBoxMessageParent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            elements["1-2-2"] = textBoxMessageParent;

            ElementName["L_Linear"] = "1-2-4";
            Layout linear = new Layout(LayoutTypes.Linear)
            {
                Name = "1-2-4",
            };
            if (linear)
            {
                // One unit of top padding sits above the buttons, which align to the bottom center
                // of a row fixed at 10 units high.
                Padding linearPadding = new Padding()
                {
                    Left = 0,
                    Right = 0,
                    Top = 1,
                    Bottom = 0,
                };
                linear.LayoutParam.Padding = linearPadding;
                linear.LayoutParam.ItemGap = 1;
                linear.LayoutParam.Align = Aligns.BottomCenter;
                linear.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                linear.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                linear.UnitSize = new UnitSize(109, 10);
            }
            elements["1-2-4"] = linear;
        }

        public static ButtonBasicText CreatePopupBasicBottomButtonByIndex(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            // The logical key and the element name share the index, so index 0 maps "Button0" to
            // "1-2-4-0". A repeated index overwrites both entries, and the earlier button is not
            // disposed here.
            string buttonName = "1-2-4-" + index.ToString();
            ElementName["Button" + index.ToString()] = buttonName;
            ButtonBasicText button = new ButtonBasicText(Constant.C_ButtonBasicText_02)
            {
                Name = buttonName
            };
            // Button width ranges from 19 to 45 units and height from 8 to 9. With the 1-unit gap,
            // two full 45-unit buttons take 91 units of the 109-unit row, while three would need
            // 137.
            button.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            button.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            button.UnitSize = new UnitSize(45, 9);
            button.MaximumUnitSize = new UnitSize(45, 9);
            button.MinimumUnitSize = new UnitSize(19, 8);
            elements[buttonName] = button;
            return button;
        } // end CreatePopupBasicBottomButtonByIndex()

        public static ButtonBasicText CreatePopupBasicRightButtonByIndex(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            // The side column uses the same naming rule: index 1 maps "Button1" to "1-2-3-2-1".
            string buttonName = "1-2-3-2-" + index.ToString();
            ElementName["Button" + index.ToString()] = buttonName;
            ButtonBasicText button = new ButtonBasicText(Constant.C_ButtonBasicText_02)
            {
                Name = buttonName
            };

            TextBox label = button.GetElement(Constant.Label) as TextBox;
            if (label != null)
            {
                label.IsTextEnlarge = false;
            }

            // The 34-unit width equals the fixed width of column "1-2-3-2" in PPopupBasicRight01.
            button.UnitSize = new UnitSize(34, 9);
            button.MaximumUnitSize = new UnitSize(34, 9);
            button.MinimumUnitSize = new UnitSize(34, 8);
            elements[buttonName] = button;
            return button;
        } // end CreatePopupBasicRightButtonByIndex()

        public static ButtonBasicText CreatePopupLargeRightButtonByIndex(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            string buttonName = "1-2-3-2-" + index.ToString();
            ElementName["Button" + index.ToString()] = buttonName;
            ButtonBasicText button = new ButtonBasicText(Constant.C_ButtonBasicText_02)
            {
                Name = buttonName
            };

            TextBox label = button.GetElement(Constant.Label) as TextBox;
            if (label != null)
            {
                label.IsTextEnlarge = false;
            }

            // Large variant: at most 39 units wide, matching the widened column in
            // PPopupLargeRight01, and never narrower than 34.
            button.UnitSize = new UnitSize(39, 9);
            button.MinimumUnitSize = new UnitSize(34, 9);
            button.MaximumUnitSize = new UnitSize(39, 9);
            elements[buttonName] = button;
            return button;
        } // end CreatePopupLargeRightButtonByIndex()
    } // end class PPopupCommonUtility
} // end namespace
