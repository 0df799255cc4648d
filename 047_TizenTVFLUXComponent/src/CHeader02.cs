/*
 * Extends the HeaderPreset main header with a sub header band. The base constructor has already
 * built root "1" and main header "1-1", so this constructor first adjusts the root and then adds
 * frame "1-2" below them. The root grows from 16 to 27 units high and loses its bottom padding.
 * The new band holds a background, a centring row, a sub text and a function area, each reachable
 * by name through ElementName.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CHeader_02 preset class.
    /// </summary>
    public class CHeader02 : HeaderPreset
    {
        /// <summary>
        /// Constructor of CHeader_02.
        /// </summary>
        public CHeader02()
        {


            {   // Main Header related component's properties are customized
                {   // Component Properties
                    // Looks the root up by its key. The resize is applied only when that entry is
                    // a Layout.
                    if (elements["1"] is Layout rootLayout)
                    {
                        rootLayout.UnitSize = new UnitSize(8, 27);
                        // Replaces the 1-unit bottom padding set by HeaderPreset, so the sub
                        // header reaches the root's bottom edge.
                        rootLayout.LayoutParam.Padding.Bottom = 0;
                    }
                }
            }



            {  // 2 Sub Header section
                // 2-1 Sub Header Layout
                ElementName["SubHeaderLayout"] = "1-2";
                // The sub header band stretches to the root's width and takes a height of 10
                // units; the root column places it after main header "1-1".
                Layout subHeaderLayout = CreateLayout("1-2", LayoutTypes.Frame);
                {   // COmponent Properties
                    subHeaderLayout.UnitSize = new UnitSize(1, 10);
                    subHeaderLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    subHeaderLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                }


                ElementName["SubHeaderBg"] = "1-2-1";
                Component subHeaderBg = CreateComponentArea("1-2-1");
                {
                    // Colors the whole band with the CC_BG210 chip, unlike the main header's
                    // CC_BG7100.
                    subHeaderBg.ThemeBackgroundColorChip = "CC_BG210";

                }

                // This centring row has no ElementName entry, so it is reachable only by its key
                // "1-2-2".
                Layout subHeaderChouppingLayout = CreateLayout("1-2-2", LayoutTypes.FlexH);
                {
                    subHeaderChouppingLayout.LayoutParam.Align = Aligns.Center;
                }

                // 2-2-2-1 Sub Header
                ElementName["SubHeader"] = "1-2-2-1";
                Layout subHeader = CreateLayout("1-2-2-1", LayoutTypes.FlexH);
                {
                    subHeader.LayoutParam.Rearrange = RearrangeRules.Off;
                    // Items are placed 4 units apart and centred; Rearrange Off is set as in the
                    // main header row.
                    subHeader.LayoutParam.ItemGap = 4;
                    subHeader.LayoutParam.Align = Aligns.Center;
                    subHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                    subHeader.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
                }
                ElementName["SubText"] = "1-2-2-1-1";
                TextBox subText = CreateTextBoxCC("1-2-2-1-1", "C_TextBoxSingleLine_01", "CC_Basic180", Constant.T28, HorizontalAlignment.Begin);
                {
                    {
                        // Weight 600 at size T28 makes the sub text lighter and smaller than the
                        // main title, which uses weight 700 at T56.
                        subText.TextWeight = "QuavilorOneUI_600";
                        subText.UnitSize = new UnitSize(1, 6);
                        subText.MinimumUnitSize = new UnitSize(1, 6);
                        subText.MaximumUnitSize = new UnitSize(240, 135);
                        // Shared width lets the sub text fill the row space that the function area
                        // leaves.
                        subText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                    }
                }

                ElementName["FunctionArea"] = "1-2-2-1-2";
                Layout subHeaderFunctionArea = CreateLayout("1-2-2-1-2", LayoutTypes.FlexH);
                {
                    {
                        subHeaderFunctionArea.UnitSize = new UnitSize(2, 9);
                        // Wrap width makes the area follow whatever it holds, with a 3-unit gap
                        // between items.
                        subHeaderFunctionArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
                        subHeaderFunctionArea.LayoutParam.ItemGap = 3;
                    }
                }
                // Applies the function area's layout settings right after they are set, as
                // HeaderPreset does for its own function area.
                subHeaderFunctionArea.UpdateLayout();
            }
        }
    }
}
