/*
 * Builds a vertically scrolling list preset: a horizontal root row with a main area and a 1-unit
 * scroll bar to its right. Under the main area come a clipping container, the list and top and
 * bottom scroll shadows, keyed "1-1-1" to "1-1-1-3". Unlike the grid preset, it enables item
 * dividers and the scroll bar and disables group dividers. It overrides both divider factories,
 * each returning a full-width horizontal divider.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIGadget.Auto;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @ingroup TV_UIGADGET
    /// @brief class of PListV01
    /// @since_tizen 7.0
    /// @}
    public class PListV01 : ListPresetBase
    {
        /// @ingroup TV_UIGADGET
        /// @{
        /// @brief Constructor of PListV01
        /// @since_tizen 7.0
        /// @}
        public PListV01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            // The root row fills its parent, packs from the top-left with a 2-unit gap and does
            // not rearrange.
            Layout RootLayout = new Layout(LayoutTypes.FlexH)
            {
                Name = "RootLayout",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            RootLayout.LayoutParam.Align = Aligns.TopLeft;
            RootLayout.LayoutParam.ItemGap = 2;
            // 3-unit padding on the left, top and bottom but not the right. The list margin reads
            // these values, so it becomes Extents(3, right, 3, 3), with right as the layout
            // already had it.
            RootLayout.LayoutParam.Padding.Left = 3;
            RootLayout.LayoutParam.Padding.Top = 3;
            RootLayout.LayoutParam.Padding.Bottom = 3;
            ElementName[RootLayout.Name] = "1";
            elements["1"] = RootLayout;

            // Shared width and parent-matching height for the area left of the scroll bar.
            ComponentBase MainRoot = new ComponentBase() { Name = "MainRoot" };
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName[MainRoot.Name] = "1-1";
            elements["1-1"] = MainRoot;

            // Fills its parent and clips the list and shadows to its own bounds.
            ComponentBase ClipRoot = new ComponentBase()
            {
                Name = "ClipRoot",
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            ElementName[ClipRoot.Name] = "1-1-1";
            elements["1-1-1"] = ClipRoot;

            // RowGap 0 and ItemDividerGap 1; the 1-unit gap equals the item divider height from
            // CreateItemDivider. GroupGap 9 separates groups. RemindEnabled is false here but true
            // in the grid and horizontal list.
            ScrollableBase List = new ScrollableBase()
            {
                Name = "List",
                TitleGap = 1,
                GroupGap = 9,
                RowGap = 0,
                ItemDividerGap = 1,
                Margin = new Tizen.NUI.Extents((ushort)RootLayout.LayoutParam.Padding.Left, (ushort)RootLayout.LayoutParam.Padding.Right, (ushort)RootLayout.LayoutParam.Padding.Top, (ushort)RootLayout.LayoutParam.Padding.Bottom),
                ItemDividerEnabled = true,
                GroupDividerEnabled = false,
                ScrollShadowEnabled = true,
                ScrollBarEnabled = true,
                PushedBackEnabled = false,
                BounceBackEnabled = true,
                RemindEnabled = false,
                SubtitleMotionType = "None",
            };
            List.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            List.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName[List.Name] = "1-1-1-1";
            elements["1-1-1-1"] = List;

            // Full-width, 2-unit-tall top shadow pinned to the top-left, hidden at start.
            ScrollShadow ScrollShadowTop = new ScrollShadow("Top")
            {
                Name = "ScrollShadowTop",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                UnitSizeHeight = 2,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft,
                PositionUsesPivotPoint = true,
            };
            ScrollShadowTop.Hide();
            ElementName[ScrollShadowTop.Name] = "1-1-1-2";
            elements["1-1-1-2"] = ScrollShadowTop;

            // Bottom counterpart, pinned to the bottom-left with a matching pivot.
            ScrollShadow ScrollShadowBottom = new ScrollShadow("Bottom")
            {
                Name = "ScrollShadowBottom",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                UnitSizeHeight = 2,
                ParentOrigin = Tizen.NUI.ParentOrigin.BottomLeft,
                PivotPoint = Tizen.NUI.PivotPoint.BottomLeft,
                PositionUsesPivotPoint = true,
            };
            ScrollShadowBottom.Hide();
            ElementName[ScrollShadowBottom.Name] = "1-1-1-3";
            elements["1-1-1-3"] = ScrollShadowBottom;

            // 1 unit wide with Fixed width and parent height. It starts at Opacity 0 even though
            // ScrollBarEnabled is true on the list, so it is not visible until its opacity is
            // raised.
            ScrollBar ScrollBar = new ScrollBar("C_ScrollBarV_01")
            {
                Name = "ScrollBar",
                UnitSizeWidth = 1,
            };
            ScrollBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            ScrollBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ScrollBar.Opacity = 0f;
            ElementName[ScrollBar.Name] = "1-2";
            elements["1-2"] = ScrollBar;

        }


        /// @cond default
        /**
         * @{
         */
        internal override Divider CreateGroupDivider(int groupIndex)
        {
            // Full width and Reserved height, the same divider the grid preset draws between
            // groups.
            Divider divider = new Divider("I_DividerH_Center") { Name = "Divider" };
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

            return divider;
        }

        internal override Divider CreateItemDivider(int groupIndex)
        {
            // 1 unit tall with a Fixed height, matching ItemDividerGap 1 on the list.
            Divider divider = new Divider("I_DividerH_Center") { Name = "Divider", UnitSizeHeight = 1 };
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            return divider;
        }

        /**
         * @}
         */
        /// @endcond
    }
}
