/*
 * Builds a gallery banner preset: a vertical layout "1-1" for banner content above pagination
 * "1-2". Both stretch to full width.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PGalleryBanner_01 preset
    /// </summary>
    public class PGalleryBanner01 : PBannerBase
    {
        /// <summary>
        /// Constructor of PGalleryBanner_01
        /// </summary>
        public PGalleryBanner01()
        {
            Initialize();
        }

        private void Initialize()
        {
            ElementName["BannerView"] = "1-1";
            Layout BannerView = CreateLayout("1-1", LayoutTypes.FlexV);
            { // BannerView component properties.
                BannerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                // Shared height gives the banner the height the pagination does not need, while
                // the pagination keeps a Reserved height.
                BannerView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            }

            // Create Pagination component.
            ElementName["Pagination"] = "1-2";
            Pagination Pagination = CreatePagination("1-2");
            { // Pagination component properties.
                Pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                Pagination.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            }
        }
    }
}
