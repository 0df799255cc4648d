/*
 * Base for list and grid presets that supplies factory methods for the parts a scrolling list
 * uses: a group title, left and right moving arrows, two scroll shadows and a scroll bar, each
 * shaped by an orientation value compared against LinearLayoutManagerinternal.HORIZONTAL. Both
 * divider factories return null here and are overridden by subclasses that want dividers.
 * SetOrientation re-lays the entries "1" and "1-1" of an elements map for either orientation. The
 * three TileElementProperty fields start null and are filled by subclasses that describe shadows
 * and the scroll bar by property instead of building them.
 */
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using ColorChips = Tizen.TV.UIFW.UIConfig.ResourceUtility.ColorChips;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The ListPreset based class
    /// That provides functionality to define component's position information.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class ListPresetBase : PresetBase
    {
        /// <summary>
        /// Stays null unless a subclass assigns it, as PGridAuto01 does for all three fields;
        /// PGridH01 leaves them null and builds those elements directly.
        /// </summary>
        internal TileElementProperty ScrollShadow1Property = null;
        internal TileElementProperty ScrollShadow2Property = null;
        internal TileElementProperty ScrollBarProperty = null;

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public ListPresetBase()
         {
         }

        /// <summary>
        /// Every call returns a new box with the same settings; its 6-unit height matches the 6
        /// returned by GroupTitleHeight.
        /// </summary>
        internal TextBox CreateGroupTitle(int groupIndex)
        {
            TextBox title = new TextBox(Components.TextBoxSingleLine_01)
            {
                Name = "GroupTitle",
                HorizontalAlign = HorizontalAlignment.Left,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T28,
                ThemeTextColorChip = ColorChips.Basic17,
                TextWeight = Fonts.QuavilorOneUI500,
                UnitSize = new UnitSize(20.0f, 6.0f)
            };

            return title;
        }

        /// <summary>
        /// Returns null unless overridden; PGridAuto01 and PGridH01 override the group divider, and
        /// neither overrides the item divider.
        /// </summary>
        internal virtual Divider CreateGroupDivider(int groupIndex)
        {
            return null;
        }
        internal virtual Divider CreateItemDivider(int groupIndex)
        {
            return null;
        }

        /// <summary>
        /// Both arrows use the i_icon_arrow_s frames; the right arrow is this same image turned 180
        /// degrees about the Z axis, so one asset serves both directions.
        /// </summary>
        internal FrameImageBox CreateMovingArrowLeft()
        {
            FrameImageBox movingArrow = new FrameImageBox()
            {
                Name = "MovingArrowLeft",
                UnitSize = new UnitSize(6.0f, 6.0f),
                BackgroundColor = Color.Transparent,
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
            };
            // The arrow starts on the last frame of its sequence rather than the first.
            movingArrow.CurrentFrameIndex = movingArrow.LastFrameIndex;

            return movingArrow;
        }

        internal FrameImageBox CreateMovingArrowRight()
        {
            FrameImageBox movingArrow = new FrameImageBox()
            {
                Name = "MovingArrowRight",
                UnitSize = new UnitSize(6.0f, 6.0f),
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
                Orientation = new Rotation(new Radian(new Degree(180.0f)), Vector3.ZAxis),
            };
            // Same starting frame as the left arrow, so the two match when first shown.
            movingArrow.CurrentFrameIndex = movingArrow.LastFrameIndex;

            return movingArrow;

        }

        /// <summary>
        /// 6 units, the same height CreateGroupTitle gives its box; overriding this alone does not
        /// change the box's size.
        /// </summary>
        internal virtual int GroupTitleHeight
        {
            get { return 6; }
        }

        /// <summary>
        /// Any orientation value other than HORIZONTAL, including an unexpected one, produces the
        /// vertical "Top" shadow.
        /// </summary>
        internal ScrollShadow CreateScrollShadow1(int orientation)
        {
            ScrollShadow shadow = null;
            if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
            {
                // Horizontal case: a 2-unit strip along the left edge that fills the parent's
                // height, pinned by its top-left corner.
                shadow = new ScrollShadow("Left")
                {
                    Name = "ScrollShadow1",
                    UnitSizeWidth = 2,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = PivotPoint.TopLeft,
                    PositionUsesPivotPoint = true,

                };
            }
            else
            {
                shadow = new ScrollShadow("Top")
                {
                    Name = "ScrollShadow1",
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    UnitSizeHeight = 2,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = PivotPoint.TopLeft,
                    PositionUsesPivotPoint = true,
                };
            }

            // Returned hidden; CreateScrollShadow2 returns its shadow hidden as well.
            shadow.Hide();
            return shadow;
        }

        /// <summary>
        /// Trailing-edge counterpart of CreateScrollShadow1: horizontal pins a 2-unit strip to the
        /// top-right, and any other value gives a 2-unit strip along the bottom, pinned
        /// bottom-left.
        /// </summary>
        internal ScrollShadow CreateScrollShadow2(int orientation)
        {
            ScrollShadow shadow = null;
            if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
            {
                shadow = new ScrollShadow("Right")
                {
                    Name = "ScrollShadow2",
                    UnitSizeWidth = 2,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    ParentOrigin = ParentOrigin.TopRight,
                    PivotPoint = PivotPoint.TopRight,
                    PositionUsesPivotPoint = true,
                };
            }
            else
            {
                shadow = new ScrollShadow("Bottom") 
                {
                    Name = "ScrollShadow2",
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    UnitSizeHeight = 2,
                    ParentOrigin = ParentOrigin.BottomLeft,
                    PivotPoint = PivotPoint.BottomLeft,
                    PositionUsesPivotPoint = true,
                };
            }

            shadow.Hide();
            return shadow;

        }

        /// <summary>
        /// Horizontal gives a bar 1 unit tall across the full width; any other value gives a bar 1
        /// unit wide down the full height.
        /// </summary>
        internal ScrollBar CreateScrollBar(int orientation)
        {
            ScrollBar scrollbar = null;
            if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
            {
                scrollbar = new ScrollBar(Components.ScrollBarH_01)
                {
                    Name = "ScrollBar",
                    UnitSizeHeight = 1,
                };
                scrollbar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                scrollbar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            }
            else
            {
                scrollbar = new ScrollBar(Components.ScrollBarV_01)
                {
                    Name = "ScrollBar",
                    UnitSizeWidth = 1,
                };
                scrollbar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                scrollbar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            }
            // Created fully transparent rather than hidden with Hide as the shadows are.
            scrollbar.Opacity = 0;

            return scrollbar;
        }

        /// <summary>
        /// Reads elements["1"] and elements["1-1"] with the indexer, so a missing key throws
        /// KeyNotFoundException; if "1" is not a Layout only its part is skipped and "1-1" is still
        /// updated.
        /// </summary>
        internal virtual void SetOrientation(int orientation, Dictionary<string, ComponentBase> elements)
        {
            if (orientation == LinearLayoutManagerinternal.HORIZONTAL)
            {
                if (elements["1"] is Layout rootLayout)
                {
                    // Horizontal: the root becomes FlexV with gap 3, 5 units of left and right
                    // padding and none on top or bottom.
                    rootLayout.LayoutParam.type = LayoutTypes.FlexV;
                    rootLayout.LayoutParam.ItemGap = 3;
                    rootLayout.LayoutParam.Padding.Left = 5;
                    rootLayout.LayoutParam.Padding.Right = 5;
                    rootLayout.LayoutParam.Padding.Top = 0;
                    rootLayout.LayoutParam.Padding.Bottom = 0;

                }

                // In the horizontal case the "1-1" entry fills the width and shares the height; in
                // the vertical case the two policies are swapped.
                var list = elements["1-1"];
                list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;

            }
            else
            {
                if (elements["1"] is Layout rootLayout)
                {
                    // Vertical: the root becomes FlexH with gap 2 and 3 units of padding on the
                    // left, top and bottom, none on the right.
                    rootLayout.LayoutParam.type = LayoutTypes.FlexH;
                    rootLayout.LayoutParam.ItemGap = 2;
                    rootLayout.LayoutParam.Padding.Left = 3;
                    rootLayout.LayoutParam.Padding.Right = 0;
                    rootLayout.LayoutParam.Padding.Top = 3;
                    rootLayout.LayoutParam.Padding.Bottom = 3;
                }

                var list = elements["1-1"];
                list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            }
        }
    }

}
