/*
 * Builds a vertically scrolling grid preset: a horizontal root row holding a main area and a thin
 * scroll bar. Under the main area come a clipping container, the scrollable list and top and
 * bottom scroll shadows. Their keys form dash-separated paths, for example "1-1-1-2" for a shadow
 * listed under ClipRoot's "1-1-1". Each view is registered by Name to key and by key to view.
 * CreateGroupDivider supplies the horizontal divider between groups; it is the only divider this
 * preset overrides, in line with its list settings that enable group dividers and disable item
 * dividers.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIGadget.Auto;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @ingroup TV_UIGADGET
    /// @brief class of PGridV01
    /// @since_tizen 7.0
    /// @}
    public class PGridV01 : ListPresetBase
    {
        /// @ingroup TV_UIGADGET
        /// @{
        /// @brief Constructor of PGridV01
        /// @since_tizen 7.0
        /// @}
        public PGridV01() : base()
        {
            // All views are created during construction.
            Initialize();
        }

        private void Initialize()
        {
            // The root row fills its parent, packs from the top-left with a 2-unit gap between the
            // main area and the scroll bar, and does not rearrange.
            Layout RootLayout = new Layout(LayoutTypes.FlexH)
            {
                Name = "RootLayout",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            RootLayout.LayoutParam.Align = Aligns.TopLeft;
            RootLayout.LayoutParam.ItemGap = 2;
            // Padding of 3 units on the left and bottom only. It is set before the list is built,
            // because the list reads these values into its margin.
            RootLayout.LayoutParam.Padding.Left = 3;
            RootLayout.LayoutParam.Padding.Bottom = 3;
            ElementName[RootLayout.Name] = "1";
            elements["1"] = RootLayout;

            // Main area with Shared width and parent-matching height, beside the 1-unit-wide
            // scroll bar.
            ComponentBase MainRoot = new ComponentBase() { Name = "MainRoot" };
            MainRoot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            MainRoot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName[MainRoot.Name] = "1-1";
            elements["1-1"] = MainRoot;

            // Fills its parent and clips its children to its bounding box, so scrolled content and
            // shadows do not draw past it.
            ComponentBase ClipRoot = new ComponentBase()
            {
                Name = "ClipRoot",
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            ElementName[ClipRoot.Name] = "1-1-1";
            elements["1-1-1"] = ClipRoot;

            // Grid spacing: 1-unit title, group and column gaps and 5-unit row gaps. The margin
            // copies the root padding (Left 3, Bottom 3, with Right and Top carrying whatever the
            // layout already held), each cast to ushort for Extents.
            ScrollableBase List = new ScrollableBase()
            {
                Name = "List",
                TitleGap = 1,
                GroupGap = 1,
                ColumnGap = 1,
                RowGap = 5,
                Margin = new Tizen.NUI.Extents((ushort)RootLayout.LayoutParam.Padding.Left, (ushort)RootLayout.LayoutParam.Padding.Right, (ushort)RootLayout.LayoutParam.Padding.Top, (ushort)RootLayout.LayoutParam.Padding.Bottom),
                ItemDividerEnabled = false,
                GroupDividerEnabled = true,
                ScrollShadowEnabled = true,
                ScrollBarEnabled = false,
                PushedBackEnabled = false,
                BounceBackEnabled = true,
                RemindEnabled = true,
                SubtitleMotionType = "None",
            };
            List.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            List.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName[List.Name] = "1-1-1-1";
            elements["1-1-1-1"] = List;

            // Top shadow spans the full width, is 2 units tall and is pinned to the top-left. It
            // starts hidden although ScrollShadowEnabled is true on the list.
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

            // Vertical scroll bar, 1 unit wide and parent height, fully transparent at start
            // through Opacity 0. The list's ScrollBarEnabled is false.
            ScrollBar ScrollBar = new ScrollBar("C_ScrollBarV_01")
            {
                Name = "ScrollBar",
                UnitSizeWidth = 1,
            };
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
            // Builds a new divider on each call: full width and Reserved height, the same style
            // PListV01 uses between groups.
            Divider divider = new Divider("I_DividerH_Center") { Name = "Divider" };
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

            return divider;
        }

        /**
         * @}
         */
        /// @endcond
    }
}
