/*
 * Builds a horizontally scrolling list preset: a vertical root column with a main area on top and
 * a 1-unit horizontal scroll bar below it. Under the main area come a clipping container, the list
 * and left and right scroll shadows, keyed "1-1-1" to "1-1-1-3". The preset sets its own width to
 * the UI area's width before building views. Its divider factories return upright "DividerV"
 * dividers that separate content side by side.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIGadget.Auto;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @ingroup TV_UIGADGET
    /// @brief Class of PListH01
    /// @since_tizen 7.0
    /// @}
    public class PListH01 : ListPresetBase
    {
        /// @ingroup TV_UIGADGET
        /// @{
        /// @brief Constructor of PListH01
        /// @since_tizen 7.0
        /// @}
        public PListH01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            // A horizontal list spans the UI area unless it is given a width.
            UnitSize = new UnitSize(PolicyManager.Instance.UIAreaUnitSize.Width, 0);

            // The root column fills its parent, is top-left aligned and keeps a 3-unit gap between
            // the main area and the scroll bar. Unlike the other list presets, it leaves Rearrange
            // unset.
            Layout RootLayout = new Layout(LayoutTypes.FlexV)
            {
                Name = "RootLayout",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            RootLayout.LayoutParam.Align = Aligns.TopLeft;
            RootLayout.LayoutParam.ItemGap = 3;
            // 5-unit padding on the left and right only, set before the list so its margin becomes
            // Extents(5, 5, top, bottom), with top and bottom carrying the layout's existing
            // values.
            RootLayout.LayoutParam.Padding.Left = 5;
            RootLayout.LayoutParam.Padding.Right = 5;
            ElementName[RootLayout.Name] = "1";
            elements["1"] = RootLayout;

            // Parent width and Shared height, the reverse of the vertical presets, which share
            // width.
            ComponentBase MainRoot = new ComponentBase() { Name = "MainRoot" };
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            ElementName[MainRoot.Name] = "1-1";
            elements["1-1"] = MainRoot;

            // Fills its parent and clips to its bounding box, so items scrolled sideways are cut
            // at its edges.
            ComponentBase ClipRoot = new ComponentBase()
            {
                Name = "ClipRoot",
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            ElementName[ClipRoot.Name] = "1-1-1";
            elements["1-1-1"] = ClipRoot;

            // GroupGap 11 and ItemDividerGap 2 match the divider factories below. EditItemGap 10
            // appears only in this preset, and PushedBackEnabled is true here while PGridV01 and
            // PListV01 turn it off.
            ScrollableBase List = new ScrollableBase()
            {
                Name = "List",
                TitleGap = 1,
                GroupGap = 11,
                ColumnGap = 1,
                ItemDividerGap = 2,
                EditItemGap = 10,
                Margin = new Tizen.NUI.Extents((ushort)RootLayout.LayoutParam.Padding.Left, (ushort)RootLayout.LayoutParam.Padding.Right, (ushort)RootLayout.LayoutParam.Padding.Top, (ushort)RootLayout.LayoutParam.Padding.Bottom),
                ItemDividerEnabled = false,
                GroupDividerEnabled = true,
                ScrollShadowEnabled = true,
                ScrollBarEnabled = false,
                PushedBackEnabled = true,
                BounceBackEnabled = true,
                RemindEnabled = true,
                SubtitleMotionType = "None",
            };
            List.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            // Full width with Shared height, the same pair of policies as the main area.
            List.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            ElementName[List.Name] = "1-1-1-1";
            elements["1-1-1-1"] = List;

            // Left shadow, 2 units wide and full height, pinned to the top-left; it starts hidden.
            ScrollShadow ScrollShadowLeft = new ScrollShadow("Left")
            {
                Name = "ScrollShadowLeft",
                UnitSizeWidth = 2,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft,
                PositionUsesPivotPoint = true,
            };
            ScrollShadowLeft.Hide();
            ElementName[ScrollShadowLeft.Name] = "1-1-1-2";
            elements["1-1-1-2"] = ScrollShadowLeft;

            // Pinned to the top-right with a top-right pivot, so it sits on the right edge.
            ScrollShadow ScrollShadowRight = new ScrollShadow("Right")
            {
                Name = "ScrollShadowRight",
                UnitSizeWidth = 2,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopRight,
                PivotPoint = Tizen.NUI.PivotPoint.TopRight,
                PositionUsesPivotPoint = true,
            };
            ScrollShadowRight.Hide();
            ElementName[ScrollShadowRight.Name] = "1-1-1-3";
            elements["1-1-1-3"] = ScrollShadowRight;

            // Horizontal scroll bar, 1 unit tall and parent width, invisible at start through
            // Opacity 0. The list has ScrollBarEnabled false.
            ScrollBar ScrollBar = new ScrollBar("C_ScrollBarH_01")
            {
                Name = "ScrollBar",
                UnitSizeHeight = 1,
            };
            ScrollBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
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
            // Upright divider with Reserved width and full height, created new on each call.
            Divider divider = new Divider("DividerV") { Name = "Divider" };
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            return divider;
        }

        internal override Divider CreateItemDivider(int groupIndex)
        {
            // 2 units wide with a Fixed width policy, matching ItemDividerGap 2.
            // ItemDividerEnabled is false in this preset.
            Divider divider = new Divider("DividerV") { Name = "Divider", UnitSizeWidth = 2 };
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            return divider;
        }

        /**
         * @}
         */
        /// @endcond
    }
}
