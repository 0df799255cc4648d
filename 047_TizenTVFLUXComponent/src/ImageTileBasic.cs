/*
 * Lays out the basic image tile. On each new non-empty size, it splits the padded content width
 * between the AdditionalInfo3 and AdditionalInfo4 elements, then runs the shared ImageTileBase
 * layout. Construction is wrapped in a performance trace.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Represents the basic type of list item type based on image data.
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    public class ImageTileBasic : ImageTileBase
    {
        // Constructor
        public ImageTileBasic(string preset = "C_ImageTileBasic_01") : base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), preset, PerformanceTracker.TRACING_LEVEL.SERIAL_MAJOR_COMPONENT))
        {
            // The static tracker is started in the base-constructor argument, stopped here once
            // setup is done, then cleared.
            Initialize();

            PerformanceTracker.Stop(performanceTracker, this);
            performanceTracker = null;
        }

        // Override
        /// <since_tizen> 3 </since_tizen>
        public override void UpdateLayout()
        {
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            // Returns when the size equals the last recorded one; the base records the new size
            // only at the end of this method.
            if (Size2D.Width == preWidth && Size2D.Height == preHeight)
            {
                return;
            }

            // If the tile is 400 px wide and Start and End each convert to 20 px, the content
            // width is 360.
            int paddingStart = DisplayMetrics.Instance.UnitToPixel((int)padding.Start);
            int paddingEnd = DisplayMetrics.Instance.UnitToPixel((int)padding.End);
            int width = Size2D.Width - paddingStart - paddingEnd;

            Log.Fatal("TV.FLUX.Component", "-------------- basic, name = " + Name + ", w = " + Size2D.Width + ", h = " + Size2D.Height + ", width = " + width);

            string estimatedImageName = null;
            // The role keys are mapped to element names, because UpdateElementWidth needs the
            // mapped name.
            elementName.TryGetValue("AdditionalInfo3", out estimatedImageName);

            string estimatedTextName = null;
            elementName.TryGetValue("AdditionalInfo4", out estimatedTextName);

            // With both elements present, each gets half: 360 gives 180 each.
            if (estimatedImageName != null && estimatedTextName != null)
            {
                UpdateElementWidth(estimatedImageName, width / 2);
                UpdateElementWidth(estimatedTextName, width / 2);
            }

            // The image alone takes the full 360; with only AdditionalInfo4 present, no width
            // changes.
            if (estimatedImageName != null && estimatedTextName == null)
            {
                UpdateElementWidth(estimatedImageName, width);
            }

            base.UpdateLayout();
        }

        // Virtual & override
        /// <since_tizen> 6 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
            }

            base.Dispose(type);
        }

        // Private members
        private void Initialize()
        {
        }

        /// <summary>
        /// Static and set back to null after each constructor, so it is only used during
        /// construction.
        /// </summary>
        private static PerformanceTracker performanceTracker = null;
    }
}
