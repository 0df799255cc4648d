/*
 * Grid preset that builds only the root, MainRoot, a clipping ClipRoot and the scrolling List; the
 * two scroll shadows and the scroll bar get only an id and a TileElementProperty naming their
 * parent, stored in the base-class fields. SetOrientation runs the base relayout and then sets the
 * list's group gap to 11 when horizontal and 1 otherwise. Every group divider is an identical
 * DividerAuto 11 by 1 units that fills its slot.
 */
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using ColorChips = Tizen.TV.UIFW.UIConfig.ResourceUtility.ColorChips;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The PGridAuto01 is derived from the ListPresetBase
    /// That provides functionality to define component's position information.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    internal class PGridAuto01 : ListPresetBase
    {
        /// <summary>
        /// Constructor of PGridAuto01.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public PGridAuto01()
        {
            Initialize();
        }

        private void Initialize()
        {
            // The root is created with no layout type argument, unlike the other presets; its type
            // is set when SetOrientation runs.
            Layout layout1 = new Layout()
            {
                Name = ElementName.RootLayout,
            };
            layout1.LayoutParam.Rearrange = RearrangeRules.Off;
            layout1.LayoutParam.Align = Aligns.TopLeft;
            this.ElementName[layout1.Name] = "1";
            this.elements["1"] = layout1;

            ComponentBase main_root = new ComponentBase()
            {
                Name = "MainRoot",
            };
            // "1-1" is MainRoot here, so the resize policies that the base SetOrientation writes
            // to "1-1" land on MainRoot, not on the List.
            this.ElementName[main_root.Name] = "1-1";
            this.elements["1-1"] = main_root;

            ComponentBase clip_root = new ComponentBase()
            {
                Name = "ClipRoot",
                ClippingMode = ClippingModeType.ClipToBoundingBox,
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
            };
            this.ElementName[list.Name] = "1-1-1-1";
            this.elements["1-1-1-1"] = list;

            // ScrollShadow01
            ScrollShadow1Property = new TileElementProperty()
            {
                ElementName = "ScrollShadow1",
                ParentElementName = "ClipRoot",
            };
            this.ElementName[ScrollShadow1Property.ElementName] = "1-1-1-2";

            // ScrollShadow02
            ScrollShadow2Property = new TileElementProperty()
            {
                ElementName = "ScrollShadow2",
                ParentElementName = "ClipRoot",
            };
            this.ElementName[ScrollShadow2Property.ElementName] = "1-1-1-3";

            // ScrollBar
            ScrollBarProperty = new TileElementProperty()
            {
                ElementName = "ScrollBar",
                ParentElementName = "RootLayout",
            };
            this.ElementName[ScrollBarProperty.ElementName] = "1-2";
        }

        internal override void SetOrientation(int orientation, Dictionary<string, ComponentBase> elements)
        {
            // The base call runs first, so the root and MainRoot are re-laid before the list's gap
            // is changed.
            base.SetOrientation(orientation, elements);

            if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
            {
                // The type test skips the gap silently if "1-1-1-1" is not a ScrollableBase, while
                // a missing key still throws from the indexer.
                if (elements["1-1-1-1"] is ScrollableBase list)
                {
                    list.GroupGap = 11;
                }
            }
            else
            {
                if (elements["1-1-1-1"] is ScrollableBase list)
                {
                    list.GroupGap = 1;
                }
            }

        }

        /// <summary>
        /// Every group gets the same divider regardless of groupIndex, and both resize policies are
        /// MatchParent.
        /// </summary>
        internal override Divider CreateGroupDivider(int groupIndex)
        {
            Divider divider = new Divider(Components.DividerAuto)
            {
                Name = "Divider",
                UnitSizeWidth = 11,
                UnitSizeHeight = 1,
            };

            divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            return divider;
        }
    }

}
