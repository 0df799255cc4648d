/*
 * Horizontal grid preset that builds every element up front: a FlexV root with 3 units of side
 * padding, MainRoot, a clipping ClipRoot, the List, left and right scroll shadows and a horizontal
 * scroll bar. It leaves the base-class TileElementProperty fields null and does not override
 * SetOrientation. The list's flags enable group dividers and scroll shadows but not item dividers
 * or the scroll bar, and group dividers come from the CreateGroupDivider override.
 */
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using ColorChips = Tizen.TV.UIFW.UIConfig.ResourceUtility.ColorChips;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The PGridH01 is inherited from Tizen.TV.FLUX.ListPresetBase
    /// And provides components to a visual display for uniform grid horzontally.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class PGridH01 : ListPresetBase
    {
        /// <summary>
        /// Constructor of PGridH01.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public PGridH01()
        {
            Initialize();
        }

        private void Initialize()
        {
            // RootLayout
            Layout layout1 = new Layout(LayoutTypes.FlexV)
            {
                Name = ElementName.RootLayout,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            // ItemGap 3 is the space between MainRoot and the scroll bar, the root's two children.
            layout1.LayoutParam.Align = Aligns.TopLeft;
            layout1.LayoutParam.ItemGap = 3;
            layout1.LayoutParam.Padding.Left = 3;
            layout1.LayoutParam.Padding.Right = 3;

            this.ElementName[layout1.Name] = "1";
            this.elements["1"] = layout1;

            // MainRoot
            ComponentBase main_root = new ComponentBase()
            {
                Name = "MainRoot",
            };
            // MainRoot fills the width and uses Shared height within the root, which also holds
            // the scroll bar.
            main_root.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            main_root.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;

            this.ElementName[main_root.Name] = "1-1";
            this.elements["1-1"] = main_root;

            // ClipRoot
            ComponentBase clip_root = new ComponentBase()
            {
                Name = "ClipRoot",
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            this.ElementName[clip_root.Name] = "1-1-1";
            this.elements["1-1-1"] = clip_root;

            // List
            ScrollableBase list = new ScrollableBase()
            {
                Name = "List",
                TitleGap = 1,

                GroupGap = 11,
                ColumnGap = 1,
                RowGap = 5,
                Margin = new Extents((ushort)layout1.LayoutParam.Padding.Left, (ushort)layout1.LayoutParam.Padding.Right, (ushort)layout1.LayoutParam.Padding.Top, (ushort)layout1.LayoutParam.Padding.Bottom),

                ItemDividerEnabled = false,
                GroupDividerEnabled = true,
                ScrollShadowEnabled = true,
                ScrollBarEnabled = false,
                PushedBackEnabled = true,
                BounceBackEnabled = true,
                RemindEnabled = true,
                SubtitleMotionType = "None",
            };
            // Only the layout-parameter policies are set on the list; ClipRoot above uses the NUI
            // FillToParent properties instead.
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;

            this.ElementName[list.Name] = "1-1-1-1";
            this.elements["1-1-1-1"] = list;

            // ScrollShadow01
            ScrollShadow shadowLeft = new ScrollShadow("Left")
            {
                Name = "ScrollShadowLeft",
                UnitSizeWidth = 2,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                PositionUsesPivotPoint = true,
            };
            shadowLeft.Hide();

            this.ElementName[shadowLeft.Name] = "1-1-1-2";
            this.elements["1-1-1-2"] = shadowLeft;

            // ScrollShadow02
            ScrollShadow shadowRight = new ScrollShadow("Right")
            {
                Name = "ScrollShadowRight",
                UnitSizeWidth = 2,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                ParentOrigin = ParentOrigin.TopRight,
                PivotPoint = PivotPoint.TopRight,
                PositionUsesPivotPoint = true,
            };
            shadowRight.Hide();

            this.ElementName[shadowRight.Name] = "1-1-1-3";
            this.elements["1-1-1-3"] = shadowRight;

            // ScrollBar
            ScrollBar scrollbar = new ScrollBar(Components.ScrollBarH_01)
            {
                Name = "ScrollBar",
                UnitSizeHeight = 1,
            };
            scrollbar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            // Transparent from the start; the list's ScrollBarEnabled is false as well.
            scrollbar.Opacity = 0;

            this.ElementName[scrollbar.Name] = "1-2";
            this.elements["1-2"] = scrollbar;            
        }

        /// <summary>
        /// A DividerV with Reserved width and full height, used because GroupDividerEnabled is true
        /// on the list.
        /// </summary>
        internal override Divider CreateGroupDivider(int groupIndex)
        {
            Divider divider = new Divider(Components.DividerV)
            {
                Name = "Divider",
            };
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            return divider;
        }
   }
}
