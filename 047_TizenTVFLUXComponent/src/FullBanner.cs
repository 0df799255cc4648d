/*
 * Builds a full-width banner that also shows a Header on a separate window layer, and a banner
 * view whose item width can fall back to the UI area. At construction, FullBanner adds its own
 * Layer to the window and puts a 240 by 17 unit RootLayout on it. That layout holds a Header
 * filling it, and it is laid out after the base banner on each UpdateLayout. Explicit disposal
 * destroys the header, the layout and the layer.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Banner Component
    /// </summary>
    public class FullBanner : BannerBase
    {
        private RootLayout headerRootLayout;
        private Header header = new Header("C_Header_01");
        private Layer headerLayer = new Layer();

        /// <summary>
        /// Constructorr
        /// </summary>
        public FullBanner(string preset = "P_FullBanner_01"):base(preset)
        {
            Initialize();
        }

        /// <summary>
        /// Arrange all elements in the banner
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            // The header layout lives outside the banner's own view tree, so it is refreshed
            // explicitly after the base layout.
            headerRootLayout.UpdateLayout();
        }

        /// <summary>
        /// full banner dispose
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // The header objects are released only on explicit disposal; the base class is
            // disposed in both cases.
            if (type == DisposeTypes.Explicit)
            {
                DestroyUtility.DestroyView(ref header);
                DestroyUtility.DestroyView(ref headerRootLayout);
                DestroyUtility.DestroyLayer(ref headerLayer);
            }
            base.Dispose(type);
        }

        private void Initialize()
        {
            // The layer is added to the window before the RootLayout is built on it, so the header
            // sits on its own layer rather than inside the banner.
            Window.Instance.AddLayer(headerLayer);

            headerRootLayout = new RootLayout(headerLayer);
            headerRootLayout.UnitSize = new UnitSize(240, 17);

            header.UnitSize = new UnitSize(1, 1);

            header.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            header.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            headerRootLayout.Add(header);
            header.Text = "Header";  
        }
    }

    /// <summary>
    /// Banner View Component
    /// </summary>
    internal class FullBannerView : BannerBaseView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FullBannerView() : base()
        {
            Initialize();
        }

        /// <summary>
        /// Arrange all elements in the banner
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }       

        /// <summary>
        /// Item's real width
        /// </summary>
        /// <param name="ItemWidth">itme width</param>
        /// <returns>return real width</returns>
        protected override int ItemRealWidth(uint ItemWidth)
        {
            Tizen.Log.Info("Banner", "Full ItemRealWidth");
            int width = 0;
            // A nonzero width is taken as units and converted to pixels. A width of 0 falls back
            // to the full UI area width in units, converted the same way and logged together with
            // the area's height.
            if (ItemWidth != 0)
            {
                width = DisplayMetrics.Instance.UnitToPixel((int)ItemWidth);
            }
            else
            {
                int w = PolicyManager.Instance.UIAreaUnitSize.Width;
                int h = PolicyManager.Instance.UIAreaUnitSize.Height;
                width = DisplayMetrics.Instance.UnitToPixel(w);

                Tizen.Log.Info("Banner", "uiarea =[ " + w.ToString() + " x " + h.ToString() + " ] ");
            }

            return width;
        }

        private void Initialize()
        {
        }
    }
}
