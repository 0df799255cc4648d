/*
 * Builds a scrollable text area inside the root row that TextAreaBasicPreset creates: a frame
 * "1-1" holding a hidden plate, a padded row with the scrollable text and a column of top and
 * bottom scroll shadows, plus a vertical scroll bar "1-2" beside the frame. Each part is stored in
 * elements under a dash-separated key and given a role name in ElementName, so other code can find
 * it by role. The shadows and scroll bar start fully transparent.
 */
namespace Tizen.TV.FLUX.Component
{
    public class CTextArea02 : TextAreaBasicPreset
    {
        public CTextArea02()
        {
            Initialize();
        }
        private void Initialize()
        {
            // Layout "1" is made by the base constructor, which runs before this one; the as-cast
            // and null check skip the gap change if that entry is missing or is not a Layout.
            Layout layout1 = elements["1"] as Layout;
            if (layout1 != null)
            {
                layout1.LayoutParam.ItemGap = 0;
            }

            // The frame shares the row's width through the Shared policy and takes the row's full
            // height.
            Layout layout1_1 = CreateLayout("1-1", LayoutTypes.Frame);
            layout1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            layout1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            UIPlate uiPlate1_1_1 = CreateUIPlate("1-1-1", "Rect");
            // The plate starts hidden and is registered as "UIPlate" so it can be shown later.
            uiPlate1_1_1.Hide();
            ElementName["UIPlate"] = "1-1-1";

            Layout layout1_1_2 = CreateLayout("1-1-2", LayoutTypes.FlexH);
            // 2 units of padding on every side inset the scrollable text from the frame edges.
            layout1_1_2.LayoutParam.Padding.Top = 2;
            layout1_1_2.LayoutParam.Padding.Bottom = 2;
            layout1_1_2.LayoutParam.Padding.Left = 2;
            layout1_1_2.LayoutParam.Padding.Right = 2;

            ElementName["ScrollableText"] = "1-1-2-1";
            ScrollableText scrollableText1_1_2_1 = CreateScrollableText("1-1-2-1");
            scrollableText1_1_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            scrollableText1_1_2_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            // This column holds two halves with Shared height, one aligned to the top and one to
            // the bottom, so each shadow sits at its own edge.
            Layout layout1_1_3 = CreateLayout("1-1-3", LayoutTypes.FlexV);

            // upper area
            Layout layout1_1_3_1 = CreateLayout("1-1-3-1", LayoutTypes.FlexV);
            layout1_1_3_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout1_1_3_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout1_1_3_1.LayoutParam.Align = Aligns.TopCenter;

            ScrollShadow scrollShadow1_1_3_1_1 = CreateScrollShadow("1-1-3-1-1", "Top");
            scrollShadow1_1_3_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            scrollShadow1_1_3_1_1.UnitSizeHeight = 2;
            // Each shadow is 2 units tall and starts at opacity 0.
            scrollShadow1_1_3_1_1.Opacity = 0f;
            ElementName["TopShadow"] = "1-1-3-1-1";

            // lower area
            Layout layout1_1_3_2 = CreateLayout("1-1-3-2", LayoutTypes.FlexV);
            layout1_1_3_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout1_1_3_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout1_1_3_2.LayoutParam.Align = Aligns.BottomCenter;

            ScrollShadow scrollShadow1_1_3_2_1 = CreateScrollShadow("1-1-3-2-1", "Bottom");
            scrollShadow1_1_3_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            scrollShadow1_1_3_2_1.UnitSizeHeight = 2;
            scrollShadow1_1_3_2_1.Opacity = 0f;
            ElementName["BottomShadow"] = "1-1-3-2-1";

            //scrollbar
            ElementName["ScrollBar"] = "1-2";
            // The scroll bar is built directly rather than through a helper and stored under
            // "1-2". Its range is 0 to 100 and it starts at 0, transparent, one unit wide and at
            // full height.
            ScrollBar vScrollBar1_2 = new ScrollBar("C_ScrollBarV_01");
            vScrollBar1_2.MinValue = 0;
            vScrollBar1_2.MaxValue = 100;
            vScrollBar1_2.UnitSizeWidth = 1;
            vScrollBar1_2.CurrentValue = 0;
            vScrollBar1_2.Opacity = 0f;
            vScrollBar1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            elements["1-2"] = vScrollBar1_2;
        }

        /// <summary>
        /// Stores a new ScrollableText in elements under name, replacing any entry with that name,
        /// and returns it for further setup.
        /// </summary>
        ScrollableText CreateScrollableText(string name)
        {
            ScrollableText childComponent = new ScrollableText
            {
                Name = name
            };
            elements[name] = childComponent;

            return childComponent;
        }

        /// <summary>
        /// Works like CreateScrollableText; direction goes to the ScrollShadow constructor ("Top"
        /// or "Bottom" here).
        /// </summary>
        ScrollShadow CreateScrollShadow(string name, string direction)
        {
            ScrollShadow childComponent = new ScrollShadow(direction)
            {
                Name = name
            };
            elements[name] = childComponent;

            return childComponent;
        }
    } // class CTextArea02
} // namespace Tizen.TV.FLUX.Component
