/*
 * Builds a full-width banner preset. A banner view "1-1" fills the width, and a horizontal row
 * "1-2" lies below it. The row's middle area holds pagination and is flanked by two fixed-width
 * arrow areas. Because the row is 9 + 5 + middle + 5 + 9 units across, the middle area gets the
 * row width minus 28 units.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PFullBanner_01 preset
    /// </summary>
    public class PFullBanner01 : PBannerBase
    {
        /// <summary>
        /// Constructor of PFullBanner_01
        /// </summary>
        public PFullBanner01()
        {
            Initialize();
        }

        private void Initialize()
        {
            ElementName["BannerBaseView"] = "1-1";
            // The helper stores a new FullBannerView under "1-1"; it is then renamed here.
            FullBannerView BannerBaseView = CreateBannerBaseViewView("1-1");
            { // BannerView component properties.
                BannerBaseView.Name = " BannerBaseView ";
                BannerBaseView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                // Full width, with a Shared height so the banner takes the height the layout
                // leaves for it.
                BannerBaseView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            }

            ElementName["FullBannerLayout"] = "1-2";
            Layout FullBannerLayout = CreateLayout("1-2", LayoutTypes.FlexH);
            { // FullBannerLayout component properties.
                FullBannerLayout.Name = " FullBannerLayout ";
                // Top padding of 17 units pushes the arrows and pagination down within the row.
                // The 5-unit item gap separates each arrow area from the middle.
                FullBannerLayout.LayoutParam.Padding.Top = 17;
                FullBannerLayout.LayoutParam.Rearrange = RearrangeRules.Off;
                FullBannerLayout.LayoutParam.ItemGap = 5;
            }

            ElementName["EmptyArea"] = "1-2-1";
            Layout arrowLArea = CreateLayout("1-2-1", LayoutTypes.FlexV);
            { // Left arrow area properties.
                arrowLArea.Name = " arrowLArea ";
                arrowLArea.UnitSize = new UnitSize(9, 1); ;
                // Fixed 9-unit width; CenterRight alignment puts the left arrow against the middle
                // area.
                arrowLArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                arrowLArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                arrowLArea.LayoutParam.Align = Aligns.CenterRight;
            }

            ElementName["ArrowLeft"] = "1-2-1-1";
            FrameImageBox ArrowLeft = CreateFrameImageBox("1-2-1-1");
            { // Left arrow component properties.
                ArrowLeft.Name = " ArrowLeft ";
                ArrowLeft.UnitSize = new UnitSize(6, 6);
                ArrowLeft.FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_m");
                // Playing and then stopping at once with StopFinal leaves the arrow showing its
                // final frame.
                ArrowLeft.Play();
                ArrowLeft.Stop(FrameImageBox.EndActions.StopFinal);
            }

            ElementName["EmptyArea"] = "1-2-2";
            Layout EmptyArea = CreateLayout("1-2-2", LayoutTypes.FlexV);
            { // Empty area properties.
                EmptyArea.Name = " EmptyArea ";
                EmptyArea.UnitSize = new UnitSize(1, 1);
                // The only Shared child in the row, so it takes the width the two 9-unit arrow
                // areas and the two gaps do not use.
                EmptyArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                EmptyArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                EmptyArea.LayoutParam.Align = Aligns.BottomCenter;
                // BottomCenter alignment with 3 units of bottom padding places the pagination near
                // the bottom of the middle area.
                EmptyArea.LayoutParam.Padding.Bottom = 3;
            }

            ElementName["EmptyArea"] = "1-2-3";
            Layout arrowRArea = CreateLayout("1-2-3", LayoutTypes.FlexV);
            { // Right arrow area properties.
                arrowRArea.Name = " arrowRArea ";
                arrowRArea.UnitSize = new UnitSize(9, 1); ;
                arrowRArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                arrowRArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                arrowRArea.LayoutParam.Align = Aligns.CenterLeft;
            }

            ElementName["ArrowRight"] = "1-2-3-1";
            FrameImageBox arrowRight = CreateFrameImageBox("1-2-3-1");
            { // Right arrow component properties.
                arrowRight.Name = " arrowRight ";
                arrowRight.UnitSize = new UnitSize(6, 6);
                arrowRight.FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_m");
                // Uses the same frames as the left arrow, turned 180 degrees about Z so the two
                // arrows mirror each other.
                arrowRight.Orientation = new Rotation(new Radian(new Degree(180.0f)), PositionAxis.Z);
                arrowRight.Play();
                arrowRight.Stop(FrameImageBox.EndActions.StopFinal);
            }

            // Create Pagination component.
            ElementName["Pagination"] = "1-2-2-1";
            // Key "1-2-2-1" places the pagination inside the middle area "1-2-2".
            Pagination Pagination = CreatePagination("1-2-2-1");
            { // Pagination component properties.
                Pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                Pagination.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            }
        }

        /// <summary>
        /// Stores the new view in elements under the given key and sets its Name to that key; the
        /// caller may rename it afterwards.
        /// </summary>
        private FullBannerView CreateBannerBaseViewView(string name)
        {
            FullBannerView FullBannerView = new FullBannerView() { Name = name };

            elements[name] = FullBannerView;

            return FullBannerView;
        }
    }
}
