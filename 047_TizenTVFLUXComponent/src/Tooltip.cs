/*
 * Builds a TV tooltip: a rounded box that holds a text label and, optionally, an image, with a
 * small arrow on one of eight sides, drawn as a vector body over two translucent shadow copies.
 * The constructors store the preset name, text and image data. Initialize then looks up the
 * preset's "RootLayout", "Image" and "label" elements and sizes the box once. After that, property
 * setters, OnUpdate and PostUpdateLayout drive one pipeline: UpdateRootView measures the text and
 * sizes the root layout, UpdateImage and UpdateText place the children inside it, and
 * CreateTooltip rebuilds the three canvases and moves the image and label into the body canvas.
 * The steps share state through hlayout, label, image, arrowPosition and the image sizes, which
 * are clamped in place as the steps run. The order matters: the placement and drawing steps read
 * the size the measuring step wrote.
 */
using System;
using Tizen.NUI.BaseComponents;
using System.ComponentModel;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Tooltip component can be used to show tips for users.
    /// </summary>
    public partial class Tooltip : Component
    {
        /// <summary>
        /// Specifies the arrow image position of the tooltip component.
        /// <para> If set to "0", arrow image moves to Top Center.</para>
        ///<para> If set to "1", arrow image moves to Top Left.</para>
        ///<para> If set to "2", arrow image moves to Top Right. </para>
        ///<para> If set to "3", arrow image moves to Bottom Center. </para>
        ///<para> If set to "4", arrow image moves to Bottom Left. </para>
        ///<para> If set to "5", arrow image moves to Bottom Right. </para>
        ///<para> If set to "6", arrow image moves to Left Center. </para>
        ///<para> If set to "7", arrow image moves to Right Center. </para>
        /// </summary>
        public enum ArrowImagePosition : int
        {
            /// <summary>
            /// The members take the implicit values 0 to 7 in declaration order, which matches the
            /// numbers in the summary above.
            /// </summary>
            TopCenter,
            TopLeft,
            TopRight,
            BottomCenter,
            BottomLeft,
            BottomRight,
            LeftCenter,
            RightCenter,
            /// <summary>
            /// LeftBottom and RightBottom are aliases with the same values as BottomLeft (4) and
            /// BottomRight (5), so every switch and comparison treats them exactly like those
            /// members.
            /// </summary>
            LeftBottom = BottomLeft,
            RightBottom = BottomRight,
        }

        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        [Obsolete("Tooltip(string preset) is deprecated, please use below two which require to set at least text with preset instead.")]
        public Tooltip() : base()
        {
            // With no preset argument, the tooltipPreset field keeps its default
            // "C_TooltipSingleLine_01", so Initialize never looks up an image for this instance.
            this.UnitSizeWidth = 16;
            Initialize();
        }

        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        [Obsolete("Tooltip(string preset) is deprecated, please use below two which require to set at least text with preset instead.")]
        public Tooltip(string preset) : base(preset)
        {
            Tizen.Log.Info("TV.FLUX.Component", "needs to be modified. concept has been changed");
            // tooltipPreset has to be stored before Initialize, which tests it for "SingleLine_01"
            // to decide whether to look up the image element.
            tooltipPreset = preset;

            this.UnitSizeWidth = 16;
            Initialize();
        }

        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        public Tooltip(string preset, string text = "") : base(preset)
        {
            tooltipPreset = preset;
            // The text is stored before Initialize, which copies textContent into the label
            // element.
            textContent = text;

            this.UnitSizeWidth = 16;
            Initialize();
        }

        /// <summary>
        /// The width argument becomes UnitSizeWidth, and Initialize subtracts padding, image width
        /// and gap from it to get the first label width.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Deprecated since request is changed, in case of multiline, if the width is given by user, it works like maximum width from (API 8.8.0)\\ningroup Tizen.TV.FLUX.Component\\nbrief remove width parameter, and instead of it, add property to set maximum width\\nsince_tizen 6.0\\nversion 1.1.16\\nprivlevel platform\\nprivilege")]
        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        public Tooltip(string preset, string text = "", ImageBox img = null, int width = 16) : base(preset)
        {
            tooltipPreset = preset;

            // For example, width 16 with start and end padding of 1 each, an image 3 units wide
            // and an item gap of 2 gives Initialize a label width of 16 - 3 - 1 - 1 - 2 = 9.
            this.UnitSizeWidth = width;
            textContent = text;
            if (img != null)
            {
                // Only the image's URL and unit size are copied; the ImageBox passed in is never
                // added, and Initialize applies these values to the preset's own "Image" element.
                imageResourceUrl = img.ResourceUrl;
                imageBoxWidth = img.UnitSizeWidth;
                imageBoxHeight = img.UnitSizeHeight;
                Tizen.Log.Debug("TV.FLUX.Component", "---- img width : " + imageBoxWidth + " height: " + imageBoxHeight + " url : " + imageResourceUrl);
            }

            Initialize();
        }

        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        public Tooltip(string preset, string text = "", ImageBox img = null) : base(preset)
        {
            tooltipPreset = preset;
            textContent = text;

            if (img != null)
            {
                // Same copy as the width-taking constructor: the preset's image element receives
                // these values in Initialize.
                imageResourceUrl = img.ResourceUrl;
                imageBoxWidth = img.UnitSizeWidth;
                imageBoxHeight = img.UnitSizeHeight;
                Tizen.Log.Debug("TV.FLUX.Component", "---- img width : " + imageBoxWidth + " height: " + imageBoxHeight + " url : " + imageResourceUrl);
            }

            Initialize();
        }

        /// @cond private
        private class ArrowConstant
        {
            /// <summary>
            /// padding is used directly in pixel coordinates as the distance from a box edge to a
            /// corner arrow; size is the arrow depth in units, converted with UnitToPixel when
            /// drawing; degrees turns degrees into radians, so 90 * degrees is π/2.
            /// </summary>
            public const int padding = 24;
            public const int size = 1;
            public const float degrees = (float)(global::System.Math.PI / 180.0);
        }

        /// <summary>
        /// Root layout element whose UnitSize is kept equal to the component's size and which holds
        /// the canvases.
        /// </summary>
        private Layout hlayout;
        /// <summary>
        /// Bounds copied from the preset by InitializeComponent; the root view width and height and
        /// the image size are clamped against them.
        /// </summary>
        private int minTooltipWidth, minTooltipHeight, maxTooltipWidth, maxTooltipHeight;
        private int minImageWidth, minImageHeight, maxImageWidth, maxImageHeight;
        private int multiLineMaxWidth;
        /// <summary>
        /// Set by PostUpdateLayout so that the next OnUpdate consumes the flag and skips a rebuild.
        /// </summary>
        private bool updateLayoutIsCalled = false;
        /// <summary>
        /// Color chip name that CreateTooltip looks up in ColorChipTable for the body fill.
        /// </summary>
        private string backgroundColorChip = "CC_Point7100";
        /// <summary>
        /// The exact preset name picks the branch in UpdateText, and its "MultiLine" or
        /// "SingleLine_01" substrings control width capping and image lookup.
        /// </summary>
        private string tooltipPreset = "C_TooltipSingleLine_01";

        /// <summary>
        /// Position and size offset passed for the shadow layers; at 0 it leaves those arguments
        /// unchanged.
        /// </summary>
        private const int GAP = 0;
        /// <summary>
        /// Index 0 is the body shape and indexes 1 and 2 are the shadows; CreateTooltip adds them
        /// to hlayout in the order 2, 1, 0, so the body is added last.
        /// </summary>
        private VectorPrimitiveView[] canvas = new VectorPrimitiveView[3];
        private CustomShape cs = null, shadow1 = null, shadow2 = null;
        /// <summary>
        /// Corner radius in pixels, computed once from 2 units when the instance is created.
        /// </summary>
        private readonly int radius = DisplayMetrics.Instance.UnitToPixel(2);

        #region Component

        /// <summary>
        /// Inner padding in units, copied field by field from the preset.
        /// </summary>
        private Tizen.NUI.Extents padding = new Tizen.NUI.Extents(0, 0, 0, 0);
        /// <summary>
        /// Gap in units between the image and the label; Initialize sets it to 0 when there is no
        /// image URL, so no space is reserved for it.
        /// </summary>
        private int itemGap = 2;
        /// <summary>
        /// Nullable value. A null arrow counts as a top or bottom arrow in the height calculation,
        /// GetArrowSize returns 0 for it, and DrawTooltip matches no case, so only Close is applied
        /// to the path.
        /// </summary>
        private ArrowImagePosition? arrowPosition = ArrowImagePosition.BottomCenter;

        private ImageBox image = null;
        /// <summary>
        /// Image data is held separately from the image element because GetRootViewWidth,
        /// GetRootViewHeight and UpdateImage clamp imageBoxWidth and imageBoxHeight in place.
        /// </summary>
        private string imageResourceUrl = null;
        private int imageBoxHeight = 0;
        private int imageBoxWidth = 0;

        private TextBox label = null;
        /// <summary>
        /// Preset default height, used as the label height by the two single-line presets in
        /// UpdateText.
        /// </summary>
        private int labelHeight = 0;
        private string textContent = null;

        /// <summary>
        /// The last size for which OnUpdate ran the full update.
        /// </summary>
        private Tizen.NUI.Size2D preSize = new Tizen.NUI.Size2D(0, 0);

        #endregion Component
        /// @endcond
        ///<summary>
        /// Overriding Tizen.NUI.BaseComponents.View.Dispose method.
        /// The tooltip component derived from the View class.(View <- Component <- Tooltip).
        /// </summary>
        ///
        /// <param name="type">Dispose type.</param>
        ///
        /// <since_tizen> 4 </since_tizen>
        ///
        /// <remarks>
        /// This API's preset level is platform.
        /// </remarks>
        ///
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // Repeated disposal returns here without doing anything.
            if (disposed)
            {
                return;
            }

            // On explicit disposal the element references are dropped and the canvases this class
            // created are destroyed. The image and label were added to canvas[0] by CreateTooltip.
            if(type == Tizen.NUI.DisposeTypes.Explicit)
            {
                image = null;
                label = null;
                hlayout = null;

                DestroyUtility.DestroyViewArray<VectorPrimitiveView>(ref canvas);
            }

            base.Dispose(type);
        }

        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        public ArrowImagePosition? ArrowPosition
        {
            get
            {
                return arrowPosition;
            }
            set
            {
                // A new arrow side changes the reserved space, the child positions and the
                // outline, so all four update steps run.
                arrowPosition = value;
                UpdateComponent();
            }
        }
        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        public string ImageResourceUrl
        {
            get
            {
                return imageResourceUrl;
            }
            set
            {
                // The value is stored even when null, but it reaches the image only if an image
                // element exists. That element is null when there was no URL at construction or
                // the preset matched "SingleLine_01", so a URL set later has no visible effect
                // then.
                imageResourceUrl = value;

                if (image != null && imageResourceUrl != null)
                {
                    image.ResourceUrl = imageResourceUrl;
                }
            }
        }

        /// <summary>
        /// Gets or sets the hint text to be shown in the tooltip.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <remarks>
        /// This API's preset level is base.
        /// </remarks>
        ///
        public string Label
        {
            get
            {
                return textContent;
            }
            set
            {
                // Unlike PointSize and TextColorChip, this setter uses label without a null check,
                // so it needs the preset to provide a "label" element.
                textContent = value;
                label.Text = textContent;
                Tizen.Log.Debug("TV.FLUX.Component", " set textContent : " + textContent);

                // Re-measures so the box fits the new text, then re-places the label; the outline
                // is redrawn only by a later CreateTooltip call.
                UpdateRootView();
                UpdateText();
            }
        }

        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        public int PointSize
        {
            // The getter uses label without a null check, while the setter below ignores the value
            // when there is no label.
            get => label.PointSize;
            set
            {
                if (label != null)
                {
                    label.PointSize = value;
                    Tizen.Log.Debug("TV.FLUX.Component", " label.PointSize : " + label.PointSize);
                    // Runs before UpdateRootView, which measures label.TextBoxWidth to size the
                    // box.
                    label.UpdateLayout();
                    UpdateRootView();
                    UpdateText();

                    // The box size may have changed, so the outline and shadows are drawn again.
                    CreateTooltip();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text color chip grammar for the tooltip.
        /// </summary>
        /// <since_tizen> 14 </since_tizen>
        /// <remarks>
        /// This API's preset level is base.
        /// </remarks>
        ///
        public string TextColorChip
        {
            // Returns null when the preset has no label element.
            get => label?.ThemeTextColorChip;
            set
            {
                // With no label element the value is dropped and nothing is stored.
                if (label != null)
                {
                    label.ThemeTextColorChip = value;
                    Tizen.Log.Debug("TV.FLUX.Component", " textColorChip : " + label.ThemeTextColorChip);
                }
            }
        }

        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        public string BackgroundColorChip
        {
            get
            {
                return backgroundColorChip;
            }
            set
            {
                backgroundColorChip = value;
                Tizen.Log.Debug("TV.FLUX.Component", " backgroundColorChip : " + backgroundColorChip);
                // Only the drawing depends on this value, so the shapes are rebuilt and the layout
                // is not recomputed.
                CreateTooltip();
            }
        }

        /// <summary>
        /// Gets or sets the max width of multiline tooltip.
        /// </summary>
        /// <since_tizen> 14 </since_tizen>
        /// <remarks>
        /// This API's preset level is base.
        /// </remarks>
        ///
        public int MultiLineMaxWidth
        {
            get
            {
                return multiLineMaxWidth;
            }
            set
            {
                // GetRootViewWidth uses this value only for presets containing
                // "C_TooltipMultiLine" and only when it lies between minTooltipWidth and
                // maxTooltipWidth. For example, with bounds 10 and 50, a value of 30 caps the
                // width at 30, while 60 leaves the cap at 50.
                multiLineMaxWidth = value;
                UpdateComponent();
            }
        }

        /// <summary>
        /// Copies preset metrics into fields; a preset of another type leaves every field at its
        /// current value. Padding is copied member by member into the existing Extents object.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            TooltipPreset tooltipPreset = preset as TooltipPreset;
            if (tooltipPreset != null)
            {
                itemGap = tooltipPreset.ItemGap;
                padding.Start = tooltipPreset.Padding.Start;
                padding.End = tooltipPreset.Padding.End;
                padding.Top = tooltipPreset.Padding.Top;
                padding.Bottom = tooltipPreset.Padding.Bottom;

                minTooltipWidth = tooltipPreset.MinTooltip.Width;
                minTooltipHeight = tooltipPreset.MinTooltip.Height;
                maxTooltipWidth = tooltipPreset.MaxTooltip.Width;
                maxTooltipHeight = tooltipPreset.MaxTooltip.Height;
                minImageWidth = tooltipPreset.MinImage.Width;
                minImageHeight = tooltipPreset.MinImage.Height;
                maxImageWidth = tooltipPreset.MaxImage.Width;
                maxImageHeight = tooltipPreset.MaxImage.Height;
                labelHeight = tooltipPreset.DefaultHeight;
            }
        }
        ///
        /// \internal
        /// \privilege http://tizen.org/privilege/tv.system
        ///
        internal override void PostUpdateLayout()
        {
            // Draws the shapes for the finished layout and sets the flag that makes the next
            // OnUpdate skip its own rebuild.
            Tizen.Log.Debug("TV.FLUX.Component", "updateLayoutIsCalled: " + updateLayoutIsCalled);
            CreateTooltip();
            updateLayoutIsCalled = true;
        }

        private void Initialize()
        {
            // Looks up the preset's elements, applies the image data and the first label size, and
            // sizes the root view. No canvas exists until CreateTooltip runs from a setter,
            // PostUpdateLayout or OnUpdate.
            hlayout = GetElement("RootLayout") as Layout;

            // Presets whose name contains "SingleLine_01" never get an image element, even when an
            // image URL was given.
            if (!tooltipPreset.Contains("SingleLine_01"))
            {
                image = GetElement("Image") as ImageBox;

            }
            if (imageResourceUrl != null)
            {
                if (image != null)
                {
                    image.UnitSizeWidth = imageBoxWidth;
                    image.UnitSizeHeight = imageBoxHeight;
                    image.ResourceUrl = imageResourceUrl;

                    Tizen.Log.Debug("TV.FLUX.Component", "~~ image w : " + image.UnitSizeWidth + "---- h " + image.UnitSizeHeight + " gap : " + itemGap);
                }
            }
            else
            {
                // Without a URL the image element is hidden and dropped and the gap is zeroed, so
                // the width formulas reserve no space for either.
                itemGap = 0;
                image?.Hide();
                image = null;
            }

            label = GetElement("label") as TextBox;
            if (label != null)
            {
                // Available label width is the component width minus the image width, both
                // paddings and the gap, all in units.
                label.UnitSizeWidth = UnitSizeWidth - imageBoxWidth - padding.Start - padding.End - itemGap;
                // Placeholder height; GetRootViewHeight later overwrites it with the height
                // derived from the preset bounds.
                label.UnitSizeHeight = 6;
                label.OverflowOption = TextBox.OverflowTypes.Clipping;
                label.Text = textContent;
                Tizen.Log.Info("TV.FLUX.Component", "this.UnitSizeWidth : " + UnitSizeWidth + " label.UnitSizeWidth: " + label.UnitSizeWidth);
            }

            if (hlayout != null)
            {
                // The root layout is bounded by the preset's minimum and maximum tooltip size.
                hlayout.MinimumUnitSize = new UnitSize(minTooltipWidth, minTooltipHeight);
                hlayout.MaximumUnitSize = new UnitSize(maxTooltipWidth, maxTooltipHeight);
            }

            // Measures the initial text so the component starts at its content size.
            UpdateRootView();
        }

        /// <summary>
        /// Implementation of OnUpdate as part of IAcceptPropertyChange Interface.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <remarks>
        /// This API's preset level is platform.
        /// </remarks>
        ///
        protected override void OnUpdate()
        {
            // Full update only when the size really changed. A pending PostUpdateLayout flag is
            // consumed instead. A positive size equal to preSize returns early. Any other size,
            // including zero width or height, is recorded and triggers UpdateComponent.
            Tizen.Log.Debug("TV.FLUX.Component", "updateLayoutIsCalled: " + updateLayoutIsCalled);

            if (updateLayoutIsCalled)
            {
                updateLayoutIsCalled = false;
            }
            else
            {
                if (this.Size2D != null)
                {
                    if(this.Size2D.Width > 0 && this.Size2D.Height > 0 &&
                        preSize.Width == this.Size2D.Width && preSize.Height == this.Size2D.Height)
                        return;
                }

                preSize = this.Size2D;
                UpdateComponent();
            }
        }

        /// <summary>
        /// The root size is set first because UpdateImage and UpdateText read hlayout.UnitSize, and
        /// CreateTooltip runs last because it draws from hlayout.Size2D and adds the placed image
        /// and label.
        /// </summary>
        private void UpdateComponent()
        {
            UpdateRootView();
            UpdateImage();
            UpdateText();
            CreateTooltip();
        }

        /// <summary>
        /// A virtual function called when the enlarge factor in the accessibility manager has been changed.
        /// </summary>
        /// <param name="sender">The AccessibilityManager instance.</param>
        /// <param name="e">An empty event arguments</param>
        /// <since_tizen> 11 </since_tizen>
        /// <remarks>
        /// This API's preset level is base.
        /// </remarks>
        ///
        protected override void OnEnlargeChanged(global::System.Object sender, EventArgs e)
        {
            // Scales the unit size by 1.2 with integer truncation and does not start a layout
            // update itself. Truncation means a round trip can lose a unit: width 16 becomes 19,
            // and 19 / 1.2 = 15.83 comes back as 15.
            if (AccessibilityManager.Instance.Enlarge)
            {
                UnitSizeWidth = (int)(UnitSizeWidth * (float)(1.2f));
                UnitSizeHeight = (int)(UnitSizeHeight * (float)(1.2f));
            }
            else
            {
                UnitSizeWidth = (int)(UnitSizeWidth / (float)(1.2f));
                UnitSizeHeight = (int)(UnitSizeHeight / (float)(1.2f));
            }

            Tizen.Log.Debug("TV.FLUX.Component", "OnEnlargeChanged  : this Width: " + UnitSizeWidth
                  + " Height: " + UnitSizeHeight);
        }

        /// <summary>
        /// Top arrows sit above the content, so the content starts one arrow depth lower. For
        /// example, with padding.Top 1 a top arrow gives y = 2 and any other arrow gives y = 1.
        /// </summary>
        private int GetTextPositionY()
        {
            int tempY = 0;

            if (ArrowPosition == ArrowImagePosition.TopLeft ||
                ArrowPosition == ArrowImagePosition.TopCenter ||
                ArrowPosition == ArrowImagePosition.TopRight)
            {
                // Arrow depth plus top padding, in units.
                tempY = ArrowConstant.size + padding.Top;

            }
            else
            {
                tempY = padding.Top;
            }

            Tizen.Log.Debug("TV.FLUX.Component", "GetTextPositionY :" + tempY);

            return tempY;
        }

        /// <summary>
        /// Works out the label's available width and its position from the root layout, the image
        /// and the arrow, then sizes the label according to which of the four presets is in use.
        /// </summary>
        private void UpdateText()
        {
            int tempWidth = 0;
            int positionX = 0;
            int positionY = 0;

            positionY = GetTextPositionY();

            if (image != null)
            {
                // Example: root width 47, image 3, gap 2, paddings 1 and 1, and no side arrow
                // gives 47 - 3 - 2 - 1 - 1 - 0 = 40 units for text.
                tempWidth = hlayout.UnitSize.Width - image.UnitSize.Width - itemGap - padding.Start - padding.End - GetArrowSize();
                // The label starts right after the image plus the gap, so a left-arrow shift
                // already applied to the image carries over to the label.
                positionX = image.UnitPositionX + image.UnitSize.Width + itemGap;
            }
            else
            {
                tempWidth = hlayout.UnitSize.Width - padding.Start - padding.End - GetArrowSize();
                positionX = padding.Start;

                // A left arrow sits where text would start, so the label moves right by the arrow
                // depth; a right arrow needs no shift because tempWidth already excludes it.
                if (ArrowPosition == ArrowImagePosition.LeftCenter)
                {
                    positionX += GetArrowSize();
                }
            }

            // Matched by exact name. A preset not in this list leaves the label's size and
            // position as they were.
            switch(tooltipPreset)
            {
                case "C_TooltipSingleLine_01":

                if (label != null)
                {
                    // The first single-line preset centers its text, and the second keeps the
                    // label's own alignment. Both use the preset height.
                    label.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;

                    label.UnitSize = new UnitSize(tempWidth, labelHeight);
                    label.UnitPosition = new UnitPosition(positionX, positionY);
                }
                break;
                case "C_TooltipSingleLine_02":

                if (label != null)
                {
                    label.UnitSize = new UnitSize(tempWidth, labelHeight);
                    label.UnitPosition = new UnitPosition(positionX, positionY);
                }
                break;

                case "C_TooltipMultiLine_01":
                if (label != null)
                {
                    // Multi-line presets center a single line and start-align wrapped text, then
                    // cap the label at the tooltip's maximum height minus padding and any side
                    // arrow.
                    SetTextHorizontalAlign();

                    label.MaximumUnitSize.Height = maxTooltipHeight - padding.Top - padding.Bottom - GetArrowSize();
                    label.MaximumUnitSize.Width = tempWidth;
                    label.UnitSizeWidth = tempWidth;
                    label.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
                    label.UnitPosition = new UnitPosition(positionX, positionY);
                }
                break;
                case "C_TooltipMultiLine_02":

                if (label != null)
                {
                    // Same sizing as the first multi-line preset; only the order of assignments
                    // differs.
                    SetTextHorizontalAlign();

                    label.MaximumUnitSize.Height = maxTooltipHeight - padding.Top - padding.Bottom - GetArrowSize();
                    label.UnitSizeWidth = tempWidth;
                    label.MaximumUnitSize.Width = tempWidth;

                    label.UnitPosition = new UnitPosition(positionX, positionY);
                    label.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
                }
                break;
            }
        }

        /// <summary>
        /// Picks the taller of the image and the current label height, adds padding and the depth
        /// of a top or bottom arrow, clamps the total to the tooltip bounds, and writes the inner
        /// height back to the label. Example: label 6, no image, top and bottom padding 1 each,
        /// BottomCenter arrow gives 6 + 2 + 1 = 9, and the label is set to 9 - 2 - (1 - 0) = 6. For
        /// LeftCenter the total is 8 and the label is 8 - 2 - (1 - 1) = 6.
        /// </summary>
        private int GetRootViewHeight()
        {
            int tempHeight = UnitSize.Height;

            if (imageResourceUrl != null)
            {
                // The image height is kept within the preset image bounds only when a URL exists;
                // the clamped value stays in the field.
                if (imageBoxHeight > maxImageHeight)
                {
                    imageBoxHeight = maxImageHeight;
                }
                else if (imageBoxHeight < minImageHeight)
                {
                    imageBoxHeight = minImageHeight;
                }
            }

            // Reads the label height left by the previous pass (6 from Initialize on the first
            // one), so each result feeds into the next call.
            if (imageBoxHeight > label.UnitSizeHeight)
            {
                tempHeight = imageBoxHeight;
            }
            else
            {
                tempHeight = label.UnitSizeHeight;
            }

            tempHeight += padding.Top + padding.Bottom;

            if (ArrowPosition != ArrowImagePosition.LeftCenter &&
            ArrowPosition != ArrowImagePosition.RightCenter)
            {
                tempHeight += ArrowConstant.size;
            }

            // When the total hits the maximum, the label's maximum height is also limited to the
            // space left after padding and arrow depth.
            if (tempHeight > maxTooltipHeight)
            {
                tempHeight = maxTooltipHeight;
                label.MaximumUnitSize.Height = tempHeight - padding.Top - padding.Bottom - ArrowConstant.size;
                Tizen.Log.Debug("TV.FLUX.Component", "label.MaximumUnitSize.Height: " + label.MaximumUnitSize.Height);
            }
            else if (tempHeight < minTooltipHeight)
            {
                tempHeight = minTooltipHeight;
            }

            // The arrow size is subtracted here only for top and bottom arrows, which added it
            // to the height above.
            label.UnitSizeHeight = tempHeight - padding.Top - padding.Bottom - (ArrowConstant.size - GetArrowSize());

            Tizen.Log.Debug("TV.FLUX.Component", "label Height : " + label.UnitSizeHeight + " this.UnitSize.Height : " + UnitSize.Height + "hlayout : " + hlayout.UnitSizeHeight);

            return tempHeight;
        }

        /// <summary>
        /// Measures the text's natural width, adds padding, the image, the gap and any side arrow,
        /// and clamps the result to the tooltip bounds. When the cap applies, the label's width and
        /// maximum width are cut to the space left.
        /// </summary>
        private int GetRootViewWidth()
        {
            var tempWidth = UnitSize.Width;

            // Rounds the measured text width up, so 41.2 becomes 42 and the text is not cut by
            // truncation.
            int maxLabelWidth = (int)Math.Ceiling(label.TextBoxWidth);
            int tempMaxWidth = maxTooltipWidth;

            if (tooltipPreset.Contains("C_TooltipMultiLine"))
            {
                // The user width limit replaces the preset maximum only when it lies between the
                // preset minimum and maximum.
                if ((multiLineMaxWidth >= minTooltipWidth) && (multiLineMaxWidth <= maxTooltipWidth))
                {
                    tempMaxWidth = multiLineMaxWidth;
                }
            }

            // Width is clamped only when an image element exists, while GetRootViewHeight clamps
            // the height whenever a URL exists.
            if (image != null)
            {
                if (imageBoxWidth > maxImageWidth)
                {
                    imageBoxWidth = maxImageWidth;
                }
                else if (imageBoxWidth < minImageWidth)
                {
                    imageBoxWidth = minImageWidth;
                }
            }

            // Example: text 40, paddings 1 and 1, image 3, gap 2 and no side arrow gives 47.
            label.UnitSizeWidth = tempWidth = maxLabelWidth + padding.Start + padding.End + imageBoxWidth + itemGap + GetArrowSize();

            if (tempWidth < minTooltipWidth)
            {
                tempWidth = minTooltipWidth;
            }
            else if (tempWidth > tempMaxWidth)
            {
                // Example with a cap of 45: the label gets 45 - 1 - 1 - 3 - 2 - 0 = 38, so the
                // text has to wrap or clip inside the narrower box.
                tempWidth = tempMaxWidth;
                label.MaximumUnitSize.Width = label.UnitSizeWidth = tempMaxWidth - padding.Start - padding.End - imageBoxWidth - itemGap - GetArrowSize();
                Tizen.Log.Debug("TV.FLUX.Component", string.Format("label.MaximumUnitSize.Width :{0}", label.MaximumUnitSize.Width));
            }

            Tizen.Log.Debug("TV.FLUX.Component", string.Format("label.UnitSizeWidth:{0}, tempWidth:{1}, tempMaxWidth:{2}, itemGap:{3}, imageBoxWidth: {4}", label.UnitSizeWidth, tempWidth, tempMaxWidth, itemGap, imageBoxWidth));

            return tempWidth;
        }

        private void UpdateRootView()
        {
            // C# evaluates arguments left to right, so width is measured before height, and both
            // values are applied to the component and the root layout together.
            this.UnitSize = hlayout.UnitSize = new UnitSize(GetRootViewWidth(), GetRootViewHeight());
        }

        /// <summary>
        /// Places the image at the start of the content area, shifted past a left arrow and below a
        /// top arrow, and shrinks its stored size to the space left.
        /// </summary>
        private void UpdateImage()
        {
            if (image == null)
            {
                return;
            }

            int tempX = padding.Start;
            int tempY = 0;
            // For top and bottom arrows the available height and width both lose the arrow depth;
            // for side arrows neither does. A left arrow moves the image right by that depth
            // instead.
            int tempArrowSize = ArrowConstant.size;

            if ((ArrowPosition == ArrowImagePosition.LeftCenter))
            {
                tempX += tempArrowSize;
                tempArrowSize = 0;
            }
            else if ((ArrowPosition == ArrowImagePosition.RightCenter))
            {
                tempArrowSize = 0;
            }

            int tempHeight = hlayout.UnitSize.Height - padding.Top - padding.Bottom - tempArrowSize;
            int tempWidth = hlayout.UnitSize.Width - padding.Start - padding.End - tempArrowSize;

            Tizen.Log.Debug("TV.FLUX.Component", string.Format("imageBoxHeight : {0}, tempHeight : {1}, multiLineMaxWidth : {2}", imageBoxHeight, tempHeight, multiLineMaxWidth));

            // Shrinking is written back to the fields, so an image made smaller for a small box
            // stays smaller on later passes until the setters change it.
            if (imageBoxHeight > tempHeight)
            {
                imageBoxHeight = tempHeight;
            }

            if (imageBoxWidth > tempWidth)
            {
                imageBoxWidth = tempWidth;
            }

            // Same top-arrow offset rule as GetTextPositionY, so the image and the text line up
            // vertically.
            if (ArrowPosition == ArrowImagePosition.TopLeft ||
                ArrowPosition == ArrowImagePosition.TopCenter ||
                ArrowPosition == ArrowImagePosition.TopRight)
            {
                tempY = tempArrowSize + padding.Top;
            }
            else
            {
                tempY = padding.Top;
            }

            image.UnitPosition = new UnitPosition(tempX, tempY);
            image.UnitSize = new UnitSize(imageBoxWidth, imageBoxHeight);
        }

        /// <summary>
        /// Rebuilds the drawing from scratch: old canvases are destroyed, then new shapes are made
        /// for the body fill and for the two shadows in black at 30% and 20% alpha.
        /// </summary>
        private void CreateTooltip()
        {
            for (int i = 0; i < canvas.Length; i++)
            {
                if (canvas[i] != null)
                {
                    DestroyUtility.DestroyView<VectorPrimitiveView>(ref canvas[i]);
                }
            }

            cs = new CustomShape(null, new Fill(
                new SolidColor(ColorChipTable.Instance.GetColor(backgroundColorChip)), Fill.PathFillType.Winding));

            shadow1 = new CustomShape(null, new Fill(
                new SolidColor(new Tizen.NUI.Color(0, 0, 0, 0.3f)), Fill.PathFillType.Winding));
            shadow2 = new CustomShape(null, new Fill(
                new SolidColor(new Tizen.NUI.Color(0, 0, 0, 0.2f)), Fill.PathFillType.Winding));

            // Canvas views are drawn and attached only while canvas[0] is null.
            if (canvas[0] == null)
            {
                Tizen.Log.Debug("TV.FLUX.Component", "CreateTooltip (canvas[0] == null)");

                // The body uses no offset. The first shadow sits 5 px lower and is 3 px wider. The
                // second shadow also sits 5 px lower and is 6 px wider and 5 px taller.
                DrawTooltip(0, 0, 0, 0, 0, cs);
                DrawTooltip(1, GAP, 5, 3, GAP, shadow1);
                DrawTooltip(2, GAP, 5, 6, 5, shadow2);

                // Shadows are added first and the body last.
                hlayout.Add(canvas[2]);
                hlayout.Add(canvas[1]);
                hlayout.Add(canvas[0]);
            }

            // The image and label are moved into the body canvas so they are placed inside the
            // drawn shape. The image is added only while a URL is set.
            if (image != null && imageResourceUrl != null)
            {
                canvas[0]?.Add(image);
            }

            if (label != null)
            {
                canvas[0]?.Add(label);
            }
        }

        /// <summary>
        /// Creates canvas[index] from the root layout's pixel size plus the offsets and traces the
        /// outline into the given shape. The path starts at the top-right corner, runs to the
        /// top-left, down the left side, across the bottom, and Close joins it back, with the
        /// arrow's three points inserted on its edge.
        /// </summary>
        private void DrawTooltip(int index, int xPos, int yPos, int xOffset, int yOffset, CustomShape cs)
        {
            Tizen.Log.Debug("TV.FLUX.Component", "UnitSize width: " + hlayout.UnitSize.Width + " Height : " + hlayout.UnitSize.Height);

            int width = hlayout.Size2D.Width + xOffset;
            // The outline height is the root height less the arrow constant, plus yOffset, so the
            // taller shadow extends below the body.
            int height = hlayout.Size2D.Height - ArrowConstant.size + yOffset;

            // Arrow depth in pixels. The arrow base is also this wide, with its points half this
            // value either side of the tip.
            int arrowSize = DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size);
            canvas[index] = new VectorPrimitiveView
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft,
                PositionUsesPivotPoint = true,
                Position2D = new Tizen.NUI.Position2D(xPos, yPos),
                Size2D = new Tizen.NUI.Size2D(width, height)
            };

            // Corner arc centers sit one radius inside each edge.
            float rightX = width - radius;
            float leftX = radius;
            float topY = radius;
            float bottomY = height - radius;

            // Matching is by the enum value, so the alias members take the BottomLeft and
            // BottomRight branches.
            switch (arrowPosition)
            {
                case ArrowImagePosition.TopLeft:
                {
                    // Top arrows move the top corners down by the arrow depth so the tip can reach
                    // y = 0.
                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, (topY + arrowSize)),
                    radius,
                    radius,
                    0,
                    -90 * ArrowConstant.degrees);

                    // The arrow is placed from the left edge and moved by half of xOffset so the
                    // wider shadows keep their arrow under the body's. For example, with arrowSize
                    // 20 and xOffset 0 the base runs from x = 44 to x = 24 and the tip is at x =
                    // 34.
                    cs.LineTo(new Tizen.NUI.Vector2(ArrowConstant.padding + arrowSize + xOffset / 2, arrowSize));
                    cs.LineTo(new Tizen.NUI.Vector2(ArrowConstant.padding + arrowSize / 2 + xOffset / 2, 0));
                    cs.LineTo(new Tizen.NUI.Vector2(ArrowConstant.padding + xOffset / 2, arrowSize));

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, (topY + arrowSize)),
                    radius,
                    radius,
                    270 * ArrowConstant.degrees,
                    180 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, bottomY),
                    radius,
                    radius,
                    180 * ArrowConstant.degrees,
                    90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, bottomY),
                    radius,
                    radius,
                    90 * ArrowConstant.degrees,
                    0 * ArrowConstant.degrees);
                    break;
                }

                case ArrowImagePosition.TopCenter:
                {
                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, (topY + arrowSize)),
                    radius,
                    radius,
                    0,
                    -90 * ArrowConstant.degrees);

                    // The arrow is centered at half the width, with a base as wide as its depth.
                    cs.LineTo(new Tizen.NUI.Vector2(width / 2 + DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size) / 2,
                                        arrowSize));

                    cs.LineTo(new Tizen.NUI.Vector2(width / 2, 0));

                    cs.LineTo(new Tizen.NUI.Vector2(width / 2 - DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size) / 2,
                                        arrowSize));

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, (topY + arrowSize)),
                    radius,
                    radius,
                    270 * ArrowConstant.degrees,
                    180 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, bottomY),
                    radius,
                    radius,
                    180 * ArrowConstant.degrees,
                    90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, bottomY),
                    radius,
                    radius,
                    90 * ArrowConstant.degrees,
                    0 * ArrowConstant.degrees);
                    break;
                }

                case ArrowImagePosition.TopRight:
                {
                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, (topY + arrowSize)),
                    radius,
                    radius,
                    0,
                    -90 * ArrowConstant.degrees);

                    // Measured from the right edge, so this arrow's position does not depend on
                    // xOffset.
                    cs.LineTo(new Tizen.NUI.Vector2(width - ArrowConstant.padding, arrowSize));

                    cs.LineTo(new Tizen.NUI.Vector2(width - ArrowConstant.padding - arrowSize / 2, 0));

                    cs.LineTo(new Tizen.NUI.Vector2(width - ArrowConstant.padding - arrowSize, arrowSize));

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, (topY + arrowSize)),
                    radius,
                    radius,
                    270 * ArrowConstant.degrees,
                    180 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, bottomY),
                    radius,
                    radius,
                    180 * ArrowConstant.degrees,
                    90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, bottomY),
                    radius,
                    radius,
                    90 * ArrowConstant.degrees,
                    0 * ArrowConstant.degrees);
                    break;
                }

                case ArrowImagePosition.BottomLeft:
                {
                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, topY),
                    radius,
                    radius,
                    0,
                    -90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, topY),
                    radius,
                    radius,
                    270 * ArrowConstant.degrees,
                    180 * ArrowConstant.degrees);

                    // Bottom arrows raise the bottom corners by the arrow depth so the tip can
                    // reach y = height.
                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, bottomY - arrowSize),
                    radius,
                    radius,
                    180 * ArrowConstant.degrees,
                    90 * ArrowConstant.degrees);

                    // Same left placement as TopLeft, including the half-xOffset shift, mirrored
                    // to the bottom edge.
                    cs.LineTo(new Tizen.NUI.Vector2(ArrowConstant.padding + xOffset / 2, height - arrowSize));

                    cs.LineTo(new Tizen.NUI.Vector2(ArrowConstant.padding + arrowSize / 2 + xOffset / 2, height));

                    cs.LineTo(new Tizen.NUI.Vector2(ArrowConstant.padding + arrowSize + xOffset / 2, height - arrowSize));

                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, bottomY - arrowSize),
                    radius,
                    radius,
                    90 * ArrowConstant.degrees,
                    0 * ArrowConstant.degrees);
                    break;
                }

                case ArrowImagePosition.BottomCenter:
                {
                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, topY),
                    radius,
                    radius,
                    0,
                    -90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, topY),
                    radius,
                    radius,
                    270 * ArrowConstant.degrees,
                    180 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, bottomY - arrowSize),
                    radius,
                    radius,
                    180 * ArrowConstant.degrees,
                    90 * ArrowConstant.degrees);

                    // Bottom arrow centered at half the width.
                    cs.LineTo(new Tizen.NUI.Vector2(width / 2 - DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size) / 2,
                                         height - arrowSize));

                    cs.LineTo(new Tizen.NUI.Vector2(width / 2, height));

                    cs.LineTo(new Tizen.NUI.Vector2(width / 2 + DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size) / 2,
                                         height - arrowSize));

                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, bottomY - arrowSize),
                    radius,
                    radius,
                    90 * ArrowConstant.degrees,
                    0 * ArrowConstant.degrees);
                    break;
                }

                case ArrowImagePosition.BottomRight:
                {
                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, topY),
                    radius,
                    radius,
                    0,
                    -90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, topY),
                    radius,
                    radius,
                    270 * ArrowConstant.degrees,
                    180 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, bottomY - arrowSize),
                    radius,
                    radius,
                    180 * ArrowConstant.degrees,
                    90 * ArrowConstant.degrees);

                    // Measured from the right edge as in TopRight.
                    cs.LineTo(new Tizen.NUI.Vector2(width - ArrowConstant.padding, height - arrowSize));

                    cs.LineTo(new Tizen.NUI.Vector2(width - ArrowConstant.padding - arrowSize / 2, height));

                    cs.LineTo(new Tizen.NUI.Vector2(width - ArrowConstant.padding - arrowSize, height - arrowSize));

                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, bottomY - arrowSize),
                    radius,
                    radius,
                    90 * ArrowConstant.degrees,
                    0 * ArrowConstant.degrees);
                    break;
                }

                case ArrowImagePosition.LeftCenter:
                {
                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, topY),
                    radius,
                    radius,
                    0,
                    -90 * ArrowConstant.degrees);

                    // A left arrow moves the left corners right by the arrow depth, and the tip
                    // sits at x = 0, vertically centered and moved by half of yOffset.
                    cs.ArcTo(new Tizen.NUI.Vector2(leftX + arrowSize, topY),
                    radius,
                    radius,
                    270 * ArrowConstant.degrees,
                    180 * ArrowConstant.degrees);

                    cs.LineTo(new Tizen.NUI.Vector2(arrowSize, height / 2 - DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size) / 2 + yOffset / 2));

                    cs.LineTo(new Tizen.NUI.Vector2(0, height / 2 + yOffset / 2));

                    cs.LineTo(new Tizen.NUI.Vector2(arrowSize, height / 2 + DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size) / 2 + yOffset / 2));

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX + arrowSize, bottomY),
                    radius,
                    radius,
                    180 * ArrowConstant.degrees,
                    90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(rightX, bottomY),
                    radius,
                    radius,
                    90 * ArrowConstant.degrees,
                    0 * ArrowConstant.degrees);
                    break;
                }

                case ArrowImagePosition.RightCenter:
                {
                    // A right arrow moves the right corners left by the arrow depth; the arrow
                    // points come after the last arc and meet the start of the path at Close.
                    cs.ArcTo(new Tizen.NUI.Vector2(rightX - arrowSize, topY),
                    radius,
                    radius,
                    0,
                    -90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, topY),
                    radius,
                    radius,
                    270 * ArrowConstant.degrees,
                    180 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(leftX, bottomY),
                    radius,
                    radius,
                    180 * ArrowConstant.degrees,
                    90 * ArrowConstant.degrees);

                    cs.ArcTo(new Tizen.NUI.Vector2(rightX - arrowSize, bottomY),
                    radius,
                    radius,
                    90 * ArrowConstant.degrees,
                    0 * ArrowConstant.degrees);

                    // The tip is at the right edge at half the height; these points ignore
                    // yOffset.
                    cs.LineTo(new Tizen.NUI.Vector2(width - arrowSize, height / 2 + DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size) / 2));
                    cs.LineTo(new Tizen.NUI.Vector2(width, height / 2));
                    cs.LineTo(new Tizen.NUI.Vector2(width - arrowSize, height / 2 - DisplayMetrics.Instance.UnitToPixel(ArrowConstant.size) / 2));
                    break;
                }
            }
            // Close ends the path, and SetShape hands the finished outline to the canvas.
            cs.Close();
            canvas[index].SetShape(cs);
        }

        /// <summary>
        /// Only side arrows take horizontal space, so only they return the depth. Top and bottom
        /// arrows are added to the height in GetRootViewHeight.
        /// </summary>
        private int GetArrowSize()
        {
            if ((ArrowPosition == ArrowImagePosition.LeftCenter) ||
                (ArrowPosition == ArrowImagePosition.RightCenter))
            {
                return ArrowConstant.size;
            }

            return 0;
        }

        private void SetTextHorizontalAlign()
        {
            // Uses the label's current line count, so the result follows the text as it is
            // currently laid out.
            if (label.LineCount == 1)
            {
                label.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            }
            else
            {
                label.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            }
        }
    }
}
