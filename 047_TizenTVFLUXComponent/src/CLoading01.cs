/*
 * Builds a loading preset by constructing each element directly instead of through the Create
 * helpers. Each element's Name is mapped to a dashed key in ElementName, and the element is stored
 * in elements under that key. Root "1" is a top-centred vertical column with no gap. It holds a
 * 10x10-unit looping indicator "1-1", a single-line main text "1-2" and a multi-line sub text
 * "1-3". Both texts start hidden, so by default only the indicator is visible.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CLoading_01 preset class.
    /// </summary>
    public class CLoading01 : PresetBase
    {
        /// <summary>
        /// Constructor of CLoading_01.
        /// </summary>
        public CLoading01()
        {
            Initialize();
        }

        private void Initialize()
        {
            {   // create component(s) and its element structure for Loading_01
                {
                    // The top-centred, zero-gap column stacks the indicator and texts directly
                    // under one another from the top.
                    Layout newLayout = new Layout(LayoutTypes.FlexV) { Name = "RootLayout" };
                    {
                        newLayout.LayoutParam.Align = Aligns.TopCenter;
                        newLayout.LayoutParam.ItemGap = 0;
                    }

                    // ElementName is keyed by the view's Name, so renaming the view above changes
                    // the lookup name.
                    ElementName[newLayout.Name] = "1";
                    elements["1"] = newLayout;
                }
                {
                    // LoopCount -1 keeps the animation repeating. Its frames come from a JSON file
                    // in the common resources rather than from a folder of images.
                    FrameImageBox newFrameImageBox = new FrameImageBox()
                    {
                        Name = "Indicator",
                        LoopCount = -1,
                        UnitSize = new UnitSize(10, 10),
                        JsonFilePath = ResourceUtility.GetCommonResourcePath("i_img_loading/i_img_loading.json")
                    };
                    {
                        newFrameImageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                        newFrameImageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                    }

                    ElementName[newFrameImageBox.Name] = "1-1";
                    elements["1-1"] = newFrameImageBox;
                }
                {
                    TextBox newTextBoxCP = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Name = "MainText",
                        HorizontalAlign = HorizontalAlignment.Center,
                        VerticalAlign = VerticalAlignment.Center,
                        UnitSizeWidth = 20, UnitSizeHeight = 6,
                        PointSize = Constant.T28,
                        ThemeTextColorChip = "CC_Basic1100",
                        TextWeight = "QuavilorOneUI_700"
                    };

                    ElementName[newTextBoxCP.Name] = "1-2";
                    elements["1-2"] = newTextBoxCP;
                    // These writes go through the dictionary entry, which refers to the same
                    // object as newTextBoxCP.
                    elements["1-2"].LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                    elements["1-2"].LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

                    // Hidden by default; a caller must show it for the main text to appear.
                    newTextBoxCP.Hide();
                }
                {
                    // Top alignment and a height of 12 units, twice the main text's 6, give a
                    // longer message room to wrap downward.
                    TextBox newTextBoxCP = new TextBox("C_TextBoxMultiLine_01")
                    {
                        Name = "SubText",
                        HorizontalAlign = HorizontalAlignment.Center,
                        VerticalAlign = VerticalAlignment.Top,
                        UnitSizeWidth = 20,
                        UnitSizeHeight = 12,
                        PointSize = Constant.T28,
                        ThemeTextColorChip = "CC_Basic180",
                        TextWeight = "QuavilorOneUI_500"
                    };

                    ElementName[newTextBoxCP.Name] = "1-3";
                    elements["1-3"] = newTextBoxCP;
                    elements["1-3"].LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                    elements["1-3"].LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

                    // Hidden by default, like the main text.
                    newTextBoxCP.Hide();   // hide default.
                }

            }
        }
    }
}
