/*
 * Builds the main header that the CHeader presets derive from. The root "1" is a vertical column.
 * Inside it sits a 16-unit-high main header frame "1-1", which holds a background "1-1-1" with a
 * two-line divider along its bottom and a centring row that carries the icon, the title and a
 * function area. ElementName maps readable names to the dashed keys. Derived constructors run
 * after this one, so they can find these elements and change them, as CHeader02 does with the
 * root.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// HeaderPreset class is presetbase of CHeader_xx.
    /// </summary>

    public class HeaderPreset : PresetBase
    {
        /// <summary>
        /// Constructor of HeaderPreset
        /// </summary>

        public HeaderPreset()
        {

            {   // rootLayout related component's properties are customized
                ElementName["RootLayout"] = "1";
                Layout rootLayout = CreateLayout("1", LayoutTypes.FlexV);
                {
                    // Default root size is 8x16 units; CHeader02 changes it to 8x27 to fit its sub
                    // header.
                    rootLayout.UnitSize = new UnitSize(8, 16);
                    rootLayout.LayoutParam.ItemGap = 0;
                    rootLayout.LayoutParam.Padding.Bottom = 1;
                    // The centre pivot and centre parent origin position the header by its centre
                    // within whatever it is added to.
                    rootLayout.PivotPoint = PivotPoint.Center;
                    rootLayout.ParentOrigin = ParentOrigin.Center;
                    rootLayout.PositionUsesPivotPoint = true;
                }

                {  // 1 Main Header section

                    // 1-1 Main Header Layout
                    ElementName["MainHeaderLayout"] = "1-1";
                    Layout mainHeaderLayout = CreateLayout("1-1", LayoutTypes.Frame);
                    {   // COmponent Properties
                        mainHeaderLayout.UnitSize = new UnitSize(1, 16);
                        // MatchParent overrides the width unit, so only the height of 16 units
                        // takes effect.
                        mainHeaderLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    }

                    ElementName["MainHeaderBg"] = "1-1-1";
                    Component mainHeaderBg = CreateComponentArea("1-1-1");
                    {
                        // The background carries both divider lines as descendants, so the
                        // dividers follow the background's bounds.
                        mainHeaderBg.ThemeBackgroundColorChip = "CC_BG7100";

                        {  // 1-1-1-1 divider bottom
                            ElementName["DividerBottom"] = "1-1-1-1";
                            Component dividerBottom = CreateComponentArea("1-1-1-1");
                            {
                                dividerBottom.WidthResizePolicy = ResizePolicyType.FillToParent;
                                dividerBottom.Size2D.Height = 2;
                                // Anchored bottom-left and filling the background's width, this
                                // line runs along the bottom edge.
                                dividerBottom.ParentOrigin = ParentOrigin.BottomLeft;
                                dividerBottom.PivotPoint = ParentOrigin.BottomLeft;
                                dividerBottom.PositionUsesPivotPoint = true;
                                dividerBottom.ThemeBackgroundColorChip = "CC_BG230";

                                {  // 1-1-1-1-1 divider top
                                    ElementName["DividerTop"] = "1-1-1-1-1";
                                    Component dividerTop = CreateComponentArea("1-1-1-1-1");
                                    {
                                        // The top line is a child of the bottom line and uses the
                                        // lighter chip, CC_BG120, against CC_BG230 for the bottom
                                        // line.
                                        dividerTop.ThemeBackgroundColorChip = "CC_BG120";
                                        dividerTop.WidthResizePolicy = ResizePolicyType.FillToParent;
                                        dividerTop.Size2D.Height = 2;
                                        dividerTop.ParentOrigin = ParentOrigin.TopLeft;
                                        // With its pivot at BottomLeft placed on the bottom line's
                                        // TopLeft, the top line sits directly above the bottom
                                        // line, and the two form a double stripe.
                                        dividerTop.PivotPoint = ParentOrigin.BottomLeft;
                                        dividerTop.PositionUsesPivotPoint = true;
                                    }
                                }
                            }
                        }

                    }

                    Layout mainHeaderChouppingLayout = CreateLayout("1-1-2", LayoutTypes.FlexH);
                    {
                        // Centres the main header row; it has no ElementName, so it is reachable
                        // only by key "1-1-2".
                        mainHeaderChouppingLayout.LayoutParam.Align = Aligns.Center;
                    }
                    {  // 1-1-2-1 MainHeader (fixed area including icon and text field)
                        // 1-1-2-1 Main Header
                        ElementName["MainHeader"] = "1-1-2-1";
                        Layout mainHeader = CreateLayout("1-1-2-1", LayoutTypes.FlexH);
                        {
                            mainHeader.LayoutParam.Rearrange = RearrangeRules.Off;
                            mainHeader.UnitSize = new UnitSize(1, 16);
                            mainHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                            // Items are 4 units apart and start from the left, vertically centred.
                            mainHeader.LayoutParam.ItemGap = 4;
                            mainHeader.LayoutParam.Align = Aligns.CenterLeft;
                        }

                        ElementName["Icon"] = "1-1-2-1-1";
                        ImageBox icon = CreateImageBox("1-1-2-1-1");
                        {
                            icon.ScaleType = ImageBox.ScaleTypes.Fit;
                            icon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                            icon.UnitSize = new UnitSize(11, 11);
                            // The icon starts hidden, so the title begins at the row's left until
                            // a caller shows an icon.
                            icon.Hide();
                        }

                        ElementName["MainText"] = "1-1-2-1-2";
                        // The title uses size T56 with weight 700.
                        TextBox mainText = CreateTextBoxCC("1-1-2-1-2", "C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T56, HorizontalAlignment.Begin);
                        {
                            {
                                mainText.TextWeight = "QuavilorOneUI_700";
                                mainText.UnitSize = new UnitSize(1, 11);
                                mainText.MinimumUnitSize = new UnitSize(1, 11);
                                mainText.MaximumUnitSize = new UnitSize(240, 135);
                                // Shared width lets the title fill what the icon and function area
                                // leave, and LineBreak makes an over-long title wrap instead of
                                // being cut.
                                mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                                mainText.OverflowOption = TextBox.Overflow.LineBreak;
                            }
                        }

                        ElementName["AdditionalArea"] = "1-1-2-1-3";
                        Layout mainHeaderFunctionArea = CreateLayout("1-1-2-1-3", LayoutTypes.FlexH);
                        {
                            mainHeaderFunctionArea.UnitSize = new UnitSize(30, 13);
                            // Wrap width makes the area follow its contents, despite the 30-unit
                            // default width above.
                            mainHeaderFunctionArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
                            mainHeaderFunctionArea.LayoutParam.ItemGap = 3;
                        }
                        // Applies the function area's layout settings right after they are set.
                        mainHeaderFunctionArea.UpdateLayout();
                    }
                }


            }


        }
    }
}
