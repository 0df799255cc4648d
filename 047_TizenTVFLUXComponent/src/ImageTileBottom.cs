/*
 * Runs image tiles with a text area below the image. Text and sub-image setters forward to
 * whichever single, double or triple line TextTile the preset built. A setter whose variant is
 * absent only stores its value. Layout attaches a separator line to the text tile and splits the
 * padded width between the additional info areas. It also lays out nested Pagination and
 * ImageTileBasic elements again. When main info is shown only on focus or has a transparent
 * background, the tile's background moves to the main image. In that mode the focus plate and the
 * high-contrast border exclude the text area.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Represents the dominant type of list item type based on image data.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class ImageTileBottom : ImageTileBase
    {
        /// <summary>
        /// Cached so each getter returns the last value set, even when no matching text tile
        /// exists.
        /// </summary>
        private string mainText;
        private string subText1;
        private string subText2;
        private string subText1_1;
        private string subText1_2;
        private string subText2_1;

        private string subImageResourceURL;
        /// <summary>
        /// Backing value of StatePaginatioEnabled; false hides AdditionalInfo3.
        /// </summary>
        private bool isPaginationEnabled;
        /// <summary>
        /// Set to true by EnableTransparentBackgroundForMainInfo; nothing in this class sets it
        /// back to false.
        /// </summary>
        private bool mainInfoTransparentBGEnabled = false;
        /// <summary>
        /// Separator of height 1, created in Initialize and themed with the CC_Basic220 colour
        /// chip.
        /// </summary>
        private FluxView lineView = null;
        /// <summary>
        /// Replaced by the preset's EnableBottomLine in InitializeComponent.
        /// </summary>
        private bool enableLine = true;

        // Constructor
        public ImageTileBottom(string preset = "C_ImageTileBottom_01") : base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), preset, PerformanceTracker.TRACING_LEVEL.SERIAL_MAJOR_COMPONENT))
        {
            // The static tracker wraps construction, as in ImageTileBasic.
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

            Log.Info("TV.FLUX.Component", "Size2D, Width = " + Size2D.Width + ", height = " + Size2D.Height);

            // Update inner position of main info to align bottom of MainInfo and Additional Info
            ComponentBase mainInfo = GetElement("TextTile");
            TextTileBase textTile = mainInfo as TextTileBase;
            if (textTile != null)
            {
                // The separator is attached before the text tile lays itself out again.
                if (enableLine)
                {
                    textTile.Add(lineView);
                }
                textTile.UpdateLayout();
            }

            int paddingStart = DisplayMetrics.Instance.UnitToPixel((int)padding.Start);
            int paddingEnd = DisplayMetrics.Instance.UnitToPixel((int)padding.End);
            // If the tile is 400 px wide and the padding converts to 20 px per side, the width is
            // 360.
            int width = Size2D.Width - paddingStart - paddingEnd;

            string estimatedImage = null;
            elementName.TryGetValue("AdditionalInfo2", out estimatedImage);

            string estimatedImageName = null;
            elementName.TryGetValue("AdditionalInfo3", out estimatedImageName);

            string estimatedTextName = null;
            elementName.TryGetValue("AdditionalInfo4", out estimatedTextName);

            // With both areas present, each gets half through integer division; a width of 361
            // gives 180 each.
            if (estimatedImageName != null && estimatedTextName != null)
            {
                UpdateElementWidth(estimatedImageName, width / 2);
                UpdateElementWidth(estimatedTextName, width / 2);
            }
            else if (estimatedImageName != null && estimatedTextName == null)
            {
                // set imgae's width with overall width (w/o info)
                ComponentBase imageElement = GetElement("AdditionalInfo3");
                // The image element is looked up by its role name here and takes the full width; a
                // Pagination is then laid out again for that width.
                if (imageElement != null)
                {
                    imageElement.Size2D.Width = width;
                }

                Pagination pagination = imageElement as Pagination;
                if (pagination != null)
                {
                    pagination.UpdateLayout();
                }
            }
            // A nested ImageTileBasic in AdditionalInfo2 is laid out again; its own size check
            // decides whether anything changes.
            if (estimatedImage != null)
            {
                ComponentBase estimatedImageElement = GetElement("AdditionalInfo2");
                ImageTileBasic imageTile = estimatedImageElement as ImageTileBasic;
                if (imageTile != null)
                {
                    imageTile.UpdateLayout();
                }
            }
            base.UpdateLayout();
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

                // Only double- and triple-line text tiles take a sub image; a single-line tile
                // ignores the value.
                TextTileDoubleLine textTileDouble = mainInfo as TextTileDoubleLine;
                if (textTileDouble != null)
                {
                    textTileDouble.MainImageResourceURL = subImageResourceURL;
                }
                else
                {
                    TextTileTripleLine textTileTriple = mainInfo as TextTileTripleLine;
                    if (textTileTriple != null)
                    {
                        textTileTriple.MainImageResourceURL = subImageResourceURL;
                    }
                }
            }
        }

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

                // The variants are tried in order single, double, then triple line, and the first
                // match receives the text.
                TextTileSingleLine textTileSingle = mainInfo as TextTileSingleLine;
                if (textTileSingle != null)
                {
                    textTileSingle.MainText = value;
                }
                else
                {
                    TextTileDoubleLine textTileDouble = mainInfo as TextTileDoubleLine;
                    if (textTileDouble != null)
                    {
                        textTileDouble.MainText = value;
                    }
                    else
                    {
                        TextTileTripleLine textTileTriple = mainInfo as TextTileTripleLine;
                        if (textTileTriple != null)
                        {
                            textTileTriple.MainText = value;
                        }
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

                // Only a double-line text tile has this field; other variants just keep the cached
                // value.
                TextTileDoubleLine textTileDouble = mainInfo as TextTileDoubleLine;
                if (textTileDouble != null)
                {
                    textTileDouble.SubText1 = subText1;
                }
            }
        }

        public string SubText2
        {
            get
            {
                return subText2;
            }
            set
            {
                subText2 = value;


                ComponentBase mainInfo = GetElement("TextTile");

                // Double-line only, like SubText1.
                TextTileDoubleLine textTileDouble = mainInfo as TextTileDoubleLine;
                if (textTileDouble != null)
                {
                    textTileDouble.SubText2 = subText2;
                }
            }
        }

        public string SubText1_1
        {
            get
            {
                return subText1_1;
            }
            set
            {
                subText1_1 = value;

                ComponentBase mainInfo = GetElement("TextTile");

                // The SubText1_1, SubText1_2 and SubText2_1 values go only to a triple-line text
                // tile.
                TextTileTripleLine textTileTriple = mainInfo as TextTileTripleLine;
                if (textTileTriple != null)
                {
                    textTileTriple.SubText1_1 = subText1_1;
                }
            }
        }

        public string SubText1_2
        {
            get
            {
                return subText1_2;
            }
            set
            {
                subText1_2 = value;

                ComponentBase mainInfo = GetElement("TextTile");

                TextTileTripleLine textTileTriple = mainInfo as TextTileTripleLine;
                if (textTileTriple != null)
                {
                    textTileTriple.SubText1_2 = subText1_2;
                }
            }
        }

        public string SubText2_1
        {
            get
            {
                return subText2_1;
            }
            set
            {
                subText2_1 = value;

                ComponentBase mainInfo = GetElement("TextTile");

                TextTileTripleLine textTileTriple = mainInfo as TextTileTripleLine;
                if (textTileTriple != null)
                {
                    textTileTriple.SubText2_1 = subText2_1;
                }
            }
        }

        /// <since_tizen> 3 </since_tizen>
        public bool StatePaginatioEnabled
        {
            get
            {
                return isPaginationEnabled;
            }
            set
            {
                isPaginationEnabled = value;

                // Shows or hides AdditionalInfo3 immediately; nothing happens when that element is
                // missing.
                UpdatePaginationEnabled();
            }
        }

        /// <since_tizen> 4 </since_tizen>
        public void EnableTransparentBackgroundForMainInfo(string mainTextColorPreset = "CP_Info1100A", string subTextColorPreset = "CP_Info180A")
        {
            // The flag must be set before UpdateMainInfoAreaStyle, which reads it; the text tile
            // then switches to the given colour presets.
            mainInfoTransparentBGEnabled = true;
            UpdateMainInfoAreaStyle();

            TextTileBase textTileBase = GetElement("TextTile") as TextTileBase;
            if (textTileBase != null)
            {
                textTileBase.ChangeTextColorPreset(mainTextColorPreset, subTextColorPreset);
                Log.Info("TV.FLUX.Component", "EnableTransparentBackgroundForMainInfo");
            }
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
                // The colour chip mapping is removed before the separator view is destroyed.
                ThemeHelper.Instance.UnMapColorChip(lineView, "BackgroundColor");
                DestroyUtility.DestroyView(ref lineView);
            }

            base.Dispose(type);
        }

        // Internal members
        internal override void InitializeComponent(PresetBase preset)
        {
            base.InitializeComponent(preset);

            CImageTileBottomBase presetBottomBase = preset as CImageTileBottomBase;

            if (presetBottomBase != null)
            {
                enableLine = presetBottomBase.EnableBottomLine;
            }
        }

        internal override void UpdateMainInfoAreaStyle()
        {
            // Transparent-background presets keep their background as it is.
            if (HasTransparentBG())
                return;

            ImageBox imageBox = GetElement("MainImage") as ImageBox;
            if (imageBox != null)
            {
                if (visibleMainInfoOnFocusedStateOnly || mainInfoTransparentBGEnabled == true)
                {
                    // When either condition holds, the tile's background preset is handed to the
                    // image box and the tile itself switches to
                    // CP_Internal_ImageTileTransparentBG.
                    imageBox.ThemeBackgroundColorPreset = this.ThemeBackgroundColorPreset;   // move background from this to image box
                    this.ThemeBackgroundColorPreset = "CP_Internal_ImageTileTransparentBG";

                    Log.Info("TV.FLUX.Component", "MoveBackgroundToImageBox for BG");
                }
            }
        }

        internal override void UpdateRectUIPlateSize()
        {
            if (rectUIplate == null)
                return;

            // Takes the width and height units separately instead of copying UnitSize as the base
            // does.
            rectUIplate.UnitSize = new UnitSize(UnitSizeWidth, UnitSizeHeight);

            if (mainInfoTransparentBGEnabled && Focused) // show UIPlate behind only Text Info when Transparent Bg
            {
                TextTileBase textTileBase = GetElement("TextTile") as TextTileBase;
                if (textTileBase != null)
                {
                    // With a transparent main info and focus, the plate excludes the text tile:
                    // 300 units minus 80 gives 220, and a result of zero or less keeps the full
                    // height.
                    int height = rectUIplate.UnitSize.Height - textTileBase.UnitSize.Height;
                    rectUIplate.UnitSize.Height = (height > 0) ? height : rectUIplate.UnitSize.Height;
                }
            }
        }

        internal override void UpdateInnerLineSize()
        {
            if (innerLine == null)
                return;

            innerLine.Size2D = Size2D;

            // With focus-only main info on an unfocused tile, the border drops the text height:
            // 400 - 100 = 300 px, and a non-positive result falls back to the full height.
            if (visibleMainInfoOnFocusedStateOnly && !Focused)
            {
                TextTileBase mainInfo = GetElement("TextTile") as TextTileBase;
                if (mainInfo != null)
                {
                    int height = Size2D.Height - mainInfo.Size2D.Height;
                    innerLine.Size2D.Height = (height > 0) ? height : Size2D.Height;
                }
            }
        }

        // Private members
        private void Initialize()
        {
            // Properties initialize
            isPaginationEnabled = false;

            // Fills the parent's width with a height of 1, so it spans the whole text tile it is
            // added to.
            lineView = new FluxView
            {
                SizeHeight = 1,
                WidthResizePolicy = ResizePolicyType.FillToParent,
            };

            ThemeHelper.Instance.MapColorChip(lineView, "BackgroundColor", "CC_Basic220");
        }

        private void UpdatePaginationEnabled()
        {
            ComponentBase element = GetElement("AdditionalInfo3");

            // AdditionalInfo3 is the same element that UpdateLayout treats as a possible
            // Pagination.
            if (isPaginationEnabled)
            {
                element?.Show();
            }
            else
            {
                element?.Hide();
            }
        }

        private static PerformanceTracker performanceTracker = null;
    }
}
