/*
 * Runs image tiles whose text tile lies over the image. Text and sub-image setters forward to the
 * single- or double-line TextTile the preset built, and values are cached in fields for the
 * getters. On each new non-empty size, layout stretches the text tile to the tile's full width,
 * lays it out again, and then runs the shared ImageTileBase layout.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Represents the overlay type of list item type based on image data.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class ImageTileOverlay : ImageTileBase
    {
        private string mainText;
        private string subText1;
        private string subImageResourceURL;

        // Constructor
        public ImageTileOverlay(string preset = "C_ImageTileOverlay_01") : base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), preset, PerformanceTracker.TRACING_LEVEL.SERIAL_MAJOR_COMPONENT))
        {
            // The static tracker is started in the base-constructor argument, stopped once setup
            // is done, then cleared.
            Initialize();

            PerformanceTracker.Stop(performanceTracker, this);
            performanceTracker = null;
        }

        // Override
        /// <since_tizen> 4 </since_tizen>
        public override void UpdateLayout()
        {
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            // Skips relayout when the size matches the one the base recorded last time.
            if (Size2D.Width == preWidth && Size2D.Height == preHeight)
            {
                return;
            }

            ComponentBase mainInfo = GetElement("TextTile");

            TextTileBase textTileBase = mainInfo as TextTileBase;

            if (textTileBase != null)
            {
                // Uses the full tile width with no padding subtracted, unlike the basic and bottom
                // tiles.
                textTileBase.Size2D.Width = Size2D.Width;
                textTileBase.UpdateLayout();
            }

            base.UpdateLayout();
        }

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

        // Properties
        public string MainText
        {
            get
            {
                return mainText;
            }

            set
            {
                mainText = value;

                ComponentBase mainInfo = GetElement("TextTile");

                // Tries the single-line variant first, then the double-line one; any other text
                // tile receives nothing.
                TextTileSingleLine textTileSingle = mainInfo as TextTileSingleLine;
                if (textTileSingle != null)
                {
                    textTileSingle.MainText = mainText;
                }
                else
                {
                    TextTileDoubleLine textTileDouble = mainInfo as TextTileDoubleLine;
                    if (textTileDouble != null)
                    {
                        textTileDouble.MainText = mainText;
                    }
                }
            }
        }

        public string SubText1
        {
            get
            {
                return subText1;
            }
            set
            {
                subText1 = value;

                ComponentBase mainInfo = GetElement("TextTile");

                // Same order as MainText: single-line first, then double-line.
                TextTileSingleLine textTileSingle = mainInfo as TextTileSingleLine;
                if (textTileSingle != null)
                {
                    textTileSingle.SubText1 = subText1;
                }
                else
                {
                    TextTileDoubleLine textTileDouble = mainInfo as TextTileDoubleLine;
                    if (textTileDouble != null)
                    {
                        textTileDouble.SubText1 = subText1;
                    }
                }
            }
        }

        public string SubImageResourceURL
        {
            get
            {
                return subImageResourceURL;
            }
            set
            {
                subImageResourceURL = value;

                ComponentBase mainInfo = GetElement("TextTile");

                // Only a single-line text tile receives the sub image.
                TextTileSingleLine textTileSingle = mainInfo as TextTileSingleLine;
                if (textTileSingle != null)
                {
                    textTileSingle.MainImageResourceURL = subImageResourceURL;
                }
            }
        }

        // Private members
        private void Initialize()
        {
        }

        /// <summary>
        /// Static and set back to null after each constructor.
        /// </summary>
        private static PerformanceTracker performanceTracker = null;
    }
}
