/*
 * Builds a list preset whose root, main area, clip area and list are created without size
 * policies. Its two scroll shadows and scroll bar are declared only as TileElementProperty entries
 * that name their parent. Those three entries get keys in ElementName but no view in elements.
 * Their keys extend the parent's key: ScrollShadow1 under ClipRoot "1-1-1" becomes "1-1-1-2", and
 * ScrollBar under RootLayout "1" becomes "1-2". Both divider factories return dividers sized to
 * the list's gaps.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIGadget.Auto;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @cond internal
    /// @}
    internal class PListAuto01 : ListPresetBase
    {
        /// @cond internal
        /// @{
        public PListAuto01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Default-constructed layout with rearranging off and top-left alignment. No padding
            // is set, so the list margin copies whatever padding the layout starts with.
            Layout RootLayout = new Layout()
            {
                Name = "RootLayout",
            };
            RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            RootLayout.LayoutParam.Align = Aligns.TopLeft;
            ElementName[RootLayout.Name] = "1";
            elements["1"] = RootLayout;

            ComponentBase MainRoot = new ComponentBase() { Name = "MainRoot" };
            ElementName[MainRoot.Name] = "1-1";
            elements["1-1"] = MainRoot;

            ComponentBase ClipRoot = new ComponentBase()
            {
                Name = "ClipRoot",
                ClippingMode = ClippingModeType.ClipToBoundingBox,
            };
            ElementName[ClipRoot.Name] = "1-1-1";
            elements["1-1-1"] = ClipRoot;

            // GroupGap 11 and ItemDividerGap 2 match the divider factories below: group dividers
            // are 11 units, item dividers 2.
            ScrollableBase List = new ScrollableBase()
            {
                Name = "List",
                TitleGap = 1,
                GroupGap = 11,
                ColumnGap = 1,
                RowGap = 1,
                ItemDividerGap = 2,
                Margin = new Tizen.NUI.Extents((ushort)RootLayout.LayoutParam.Padding.Left, (ushort)RootLayout.LayoutParam.Padding.Right, (ushort)RootLayout.LayoutParam.Padding.Top, (ushort)RootLayout.LayoutParam.Padding.Bottom),
            };
            ElementName[List.Name] = "1-1-1-1";
            elements["1-1-1-1"] = List;

            // Assigned to inherited members, giving only the element name and parent; no view is
            // created for it here.
            ScrollShadow1Property = new TileElementProperty()
            {
                ElementName = "ScrollShadow1",
                ParentElementName = "ClipRoot",
            };

            ElementName[ScrollShadow1Property.ElementName] = "1-1-1-2";

            ScrollShadow2Property = new TileElementProperty()
            {
                ElementName = "ScrollShadow2",
                ParentElementName = "ClipRoot",
            };

            ElementName[ScrollShadow2Property.ElementName] = "1-1-1-3";

            // Unlike the shadows, its parent is the root, so its key is "1-2" rather than a path
            // under ClipRoot.
            ScrollBarProperty = new TileElementProperty()
            {
                ElementName = "ScrollBar",
                ParentElementName = "RootLayout",
            };

            ElementName[ScrollBarProperty.ElementName] = "1-2";

        }

        internal override Divider CreateGroupDivider(int groupIndex)
        {
            // 11x1 units, matching GroupGap 11, with parent-matching layout policies in both
            // directions.
            Divider divider = new Divider("DividerAuto")
            {
                Name = "Divider",
                UnitSizeWidth = 11,
                UnitSizeHeight = 1,
            };
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            return divider;
        }

        internal override Divider CreateItemDivider(int groupIndex)
        {
            // 2x2 units, matching ItemDividerGap 2, also matching the parent in both directions.
            Divider divider = new Divider("DividerAuto")
            {
                Name = "Divider",
                UnitSizeWidth = 2,
                UnitSizeHeight = 2,
            };
            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            return divider;
        }

        /// @cond internal
        /// @}
        /// @endcond
    }
}
