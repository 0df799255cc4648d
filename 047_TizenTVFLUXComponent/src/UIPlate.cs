/*
 * Draws a plate as stacked vector views: two offset shadow layers, a background with an optional
 * stroke, and an optional inner-shadow band, all sized from the component's own size. Colors
 * arrive either directly through the Color properties or through ThemeHelper, which is keyed by
 * this view and a property name. ThemeHelper is fed chip names by the Theme* setters or, for the
 * background plane, by a color preset indexed by the current state. Every change to geometry or
 * color ends in UpdateShape or RedrawShape, which rebuild the shapes from the shared fields. High
 * contrast hides the shadows and can force a thicker stroke, while focused states suppress the
 * stroke.
 */
using System;
using System.ComponentModel;

using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;
using Log = Tizen.Log;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A plate.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public partial class UIPlate : Component
    {
        #region Public constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public UIPlate() : base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), "I_UIPlate", PerformanceTracker.TRACING_LEVEL.SERIAL_MINOR_COMPONENT), (string)null)
        {
            // The tracker started in the base-constructor call is kept in a static field only for
            // the span of construction; it is stopped once Initialize has built the child views,
            // then cleared.
            Initialize();
            PerformanceTracker.Stop(performanceTracker, this);
            performanceTracker = null;
        }
        #endregion Public constructors

        /// <summary>
        /// Destructor.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns here and skips the unmapping and view destruction
            // below.
            if (disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                // The size handler is detached before the views are destroyed, so a later resize
                // no longer redraws them.
                SizeChanged -= UIPlateSizeChanged;

                // Each chip is unmapped under the same condition that caused it to be mapped. The
                // background plane is mapped when either a preset or a chip was set, and the inner
                // shadow is mapped when it was enabled.
                if ((themeBackgroundPlaneColorPreset != null) || (themeBackgroundPlaneColorChip != null))
                {
                    ThemeHelper.Instance.UnMapColorChip(this, "BackgroundPlaneColor");
                }
                if (themeBackgroundStrokeColorChip != null)
                {
                    ThemeHelper.Instance.UnMapColorChip(this, "BackgroundStrokeColor");
                }
                if (ThemeShadow1PlaneColorChip != null)
                {
                    ThemeHelper.Instance.UnMapColorChip(this, "Shadow1PlaneColor");
                }
                if (ThemeShadow2PlaneColorChip != null)
                {
                    ThemeHelper.Instance.UnMapColorChip(this, "Shadow2PlaneColor");
                }
                if (enableInnerShadow)
                {
                    ThemeHelper.Instance.UnMapColorChip(this, "InnerShadowColor");
                }

                DestroyUtility.DestroyView(ref bgView);
                DestroyUtility.DestroyView(ref shadow1View);
                DestroyUtility.DestroyView(ref shadow2View);
                DestroyUtility.DestroyView(ref innerShadowView);

                // These hold the last stroke and fill built by UpdateShape; dropping them releases
                // those objects together with the views.
                stroke = null;
                plane = null;
            }

            base.Dispose(type);
        }
        #region Public properties
        /// <summary>
        /// The background plane color.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Tizen.NUI.Color BackgroundPlaneColor
        {
            get
            {
                return backgroundPlaneColor;
            }
            set
            {
                backgroundPlaneColor = value;
                // The background layer has no offset and uses the plain component size, truncated
                // to int. UpdateShape ignores the call while the color is null or the size is
                // zero.
                UpdateShape(bgView, backgroundPlaneColor, backgroundStrokeColor,
                    (int)SizeWidth,
                    (int)SizeHeight);
            }
        }
        /// <summary>
        /// The theme background plane color preset.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ThemeBackgroundPlaneColorPreset
        {
            get
            {
                return themeBackgroundPlaneColorPreset;
            }
            set
            {
                // A null preset is ignored, so a preset already stored cannot be cleared through
                // this setter.
                if (value == null)
                {
                    return;
                }

                themeBackgroundPlaneColorPreset = value;

                // The preset maps state names to chip names; the chip for the current state is the
                // one applied now, and ApplyStateColor re-selects it on later state changes.
                ColorPreset cp = ColorPresetManager.GetColorPreset(themeBackgroundPlaneColorPreset);
                string themeBackgroundPlaneColorState = cp.ColorPresetSet[State.CurrentState];
                Log.Fatal("TV.FLUX.Component", "themeBackgroundPlaneColorPreset :" +
                    themeBackgroundPlaneColorPreset + ", CurrentState:" + State.CurrentState +", CurrentColorChip :" +
                    themeBackgroundPlaneColorState);

                // An explicit plane chip takes priority over the preset. In that case the mapping
                // is redirected to that chip rather than to the preset's state chip.
                if (themeBackgroundPlaneColorChip != null)
                {
                    ThemeHelper.Instance.ChangeColorchip(this, "BackgroundPlaneColor", themeBackgroundPlaneColorChip);
                }
                else
                {
                    ThemeHelper.Instance.MapColorChip(this, "BackgroundPlaneColor", themeBackgroundPlaneColorState);
                }
            }
        }
        /// <summary>
        /// The theme background plane color chip.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ThemeBackgroundPlaneColorChip
        {
            get
            {
                return themeBackgroundPlaneColorChip;
            }
            set
            {
                // As with the preset, null is ignored.
                if (value == null)
                {
                    return;
                }

                themeBackgroundPlaneColorChip = value;
                Log.Fatal("TV.FLUX.Component", "themeBackgroundPlaneColorChip :" + themeBackgroundPlaneColorChip);
                // If a preset was set, the property is already mapped, so only the chip is
                // swapped. Initialize sets a preset first, so chips set afterwards take this
                // ChangeColorchip path.
                if (themeBackgroundPlaneColorPreset == null)
                {
                    ThemeHelper.Instance.MapColorChip(this, "BackgroundPlaneColor", themeBackgroundPlaneColorChip);
                }
                else
                {
                    ThemeHelper.Instance.ChangeColorchip(this, "BackgroundPlaneColor", themeBackgroundPlaneColorChip);
                }
            }
        }
        /// <summary>
        /// The theme background stroke color chip.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ThemeBackgroundStrokeColorChip
        {
            get
            {
                return themeBackgroundStrokeColorChip;
            }
            set
            {
                // Unlike the background plane setters, null is passed on to MapColorChip
                // unchecked, and the property is mapped again on each assignment.
                themeBackgroundStrokeColorChip = value;
                Log.Fatal("TV.FLUX.Component", "themeBackgroundPlaneColorChip :" + themeBackgroundStrokeColorChip);
                ThemeHelper.Instance.MapColorChip(this, "BackgroundStrokeColor", themeBackgroundStrokeColorChip);
            }
        }

        /// <summary>
        /// Changes state color for UIPlate
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        [Obsolete("Deprecated Deprecated since Tizen6.0  User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)\\ningroup Tizen.TV.FLUX.Component\\nbrief ChangeStateColor\\nsince_tizen 6.0\\nversion 1.1.25\\nprivlevel platform\\nprivilege")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ChangeStateColor()
        {
        }

        /// <summary>
        /// The background stroke color.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Tizen.NUI.Color BackgroundStrokeColor
        {
            get
            {
                return backgroundStrokeColor;
            }
            set
            {
                backgroundStrokeColor = value;
                // Assigning null stores it but does not redraw, so the previous stroke stays drawn
                // until the next redraw.
                if (backgroundStrokeColor != null)
                {
                    UpdateShape(bgView, backgroundPlaneColor, backgroundStrokeColor,
                        (int)SizeWidth,
                        (int)SizeHeight);
                }
            }
        }
        /// <summary>
        /// The background stroke color visible.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool BackgroundStrokeColorVisible
        {
            get
            {
                return backgroundStrokeColorVisible;
            }
            set
            {
                backgroundStrokeColorVisible = value;
                // The stroke is requested when either the high-contrast flag or this flag is set.
                // DrawStroke may still suppress it in a focused state.
                DrawStroke(highContrastStrokeVisible || backgroundStrokeColorVisible);
            }
        }
        /// <summary>
        /// Shadow1PlaneColor.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Tizen.NUI.Color Shadow1PlaneColor
        {
            get
            {
                return shadow1PlaneColor;
            }
            set
            {
                shadow1PlaneColor = value;
                // The shadow is enlarged and shifted by the SHADOW1 offsets. For a 200x100 Rect
                // plate with the default offsets it becomes 203x100 at (0,5).
                UpdateShape(shadow1View, shadow1PlaneColor, shadow1StrokeColor,
                    (int)SizeWidth + SHADOW1OFFSETW,
                    (int)SizeHeight + SHADOW1OFFSETH,
                    SHADOW1OFFSETX, SHADOW1OFFSETY);
            }
        }
        /// <summary>
        /// Shadow2PlaneColor.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Tizen.NUI.Color Shadow2PlaneColor
        {
            get
            {
                return shadow2PlaneColor;
            }
            set
            {
                shadow2PlaneColor = value;
                // With the default offsets, a 200x100 Rect plate gets a second shadow of 206x105
                // at (0,5).
                UpdateShape(shadow2View, shadow2PlaneColor, shadow2StrokeColor,
                    (int)SizeWidth + SHADOW2OFFSETW,
                    (int)SizeHeight + SHADOW2OFFSETH,
                    SHADOW2OFFSETX, SHADOW2OFFSETY);
            }
        }
        /// <summary>
        /// The theme shadow plane color chipe.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ThemeShadow1PlaneColorChip
        {
            get
            {
                return themeshadow1PlaneColorChip;
            }
            set
            {
                themeshadow1PlaneColorChip = value;
                Log.Fatal("TV.FLUX.Component", "themeshadow1PlaneColorChip:" + themeshadow1PlaneColorChip);
                // Mapping is chosen while no color has reached the field yet; once
                // shadow1PlaneColor is non-null, only the chip is changed.
                if (shadow1PlaneColor == null)
                {
                    ThemeHelper.Instance.MapColorChip(this, "Shadow1PlaneColor", themeshadow1PlaneColorChip);
                }
                else
                {
                    ThemeHelper.Instance.ChangeColorchip(this, "Shadow1PlaneColor", themeshadow1PlaneColorChip);
                }
            }
        }
        /// <summary>
        /// The theme shadow plane color chipe.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ThemeShadow2PlaneColorChip
        {
            get
            {
                return themeshadow2PlaneColorChip;
            }
            set
            {
                themeshadow2PlaneColorChip = value;
                Log.Fatal("TV.FLUX.Component", "themeshadow2PlaneColorChip:" + themeshadow2PlaneColorChip);
                // The same rule as the first shadow: map while shadow2PlaneColor is null,
                // otherwise change the chip.
                if (shadow2PlaneColor == null)
                {
                    ThemeHelper.Instance.MapColorChip(this, "Shadow2PlaneColor", themeshadow2PlaneColorChip);
                }
                else
                {
                    ThemeHelper.Instance.ChangeColorchip(this, "Shadow2PlaneColor", themeshadow2PlaneColorChip);
                }
            }
        }
        /// <summary>
        /// The shadow1 visible.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool Shadow1Visible
        {
            get
            {
                return shadow1Visible;
            }
            set
            {
                shadow1Visible = value;
                // High contrast hides the shadow whatever the flag says. The shape is refreshed
                // afterwards, and UpdateShape skips a view that is not visible.
                shadow1View.SetVisible(!AccessibilityManager.Instance.HighContrast && shadow1Visible);
                UpdateShape(shadow1View, shadow1PlaneColor, shadow1StrokeColor,
                    (int)SizeWidth + SHADOW1OFFSETW,
                    (int)SizeHeight + SHADOW1OFFSETH,
                    SHADOW1OFFSETX, SHADOW1OFFSETY);
            }
        }
        /// <summary>
        /// The shadow2 visible.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool Shadow2Visible
        {
            get
            {
                return shadow2Visible;
            }
            set
            {
                shadow2Visible = value;
                // Same rule as the first shadow: hidden under high contrast, then redrawn if
                // visible.
                shadow2View.SetVisible(!AccessibilityManager.Instance.HighContrast && shadow2Visible);
                UpdateShape(shadow2View, shadow2PlaneColor, shadow2StrokeColor,
                    (int)SizeWidth + SHADOW2OFFSETW,
                    (int)SizeHeight + SHADOW2OFFSETH,
                    SHADOW2OFFSETX, SHADOW2OFFSETY);
            }
        }
        /// <summary>
        /// The type of plate you want using.
        /// UIPlate.Rect.
        /// UIPlate.RoundRect.
        /// UIPlate.Round.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string PlateType
        {
            get
            {
                return plateType;
            }
            set
            {
                plateType = value;
                // Only "Round" rewrites the shadow offsets. For a 200x100 round plate the shadows
                // become 203x103 at (0,3) and 207x107 at (0,4). Other values leave whatever
                // offsets are current.
                if (plateType == "Round")
                {
                    SHADOW1OFFSETW = 3;
                    SHADOW1OFFSETH = 3;
                    SHADOW1OFFSETX = 0;
                    SHADOW1OFFSETY = 3;
                    SHADOW2OFFSETW = 7;
                    SHADOW2OFFSETH = 7;
                    SHADOW2OFFSETX = 0;
                    SHADOW2OFFSETY = 4;
                }
                // All layers are rebuilt so that GetShape picks the shape class matching the new
                // type.
                RedrawShape();
            }
        }
        /// <summary>
        /// The inner shadow color.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Tizen.NUI.Color InnerShadowColor
        {
            get
            {
                return innerShadowColor;
            }
            set
            {
                innerShadowColor = value;
                // The new color is applied only if the inner shadow was enabled and its view
                // exists.
                UpdateInnerShadow();
            }
        }
        #endregion Public properties

        #region Protected methods and property
        /// <summary>
        /// High contrast event handler.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            // Shadow visibility and stroke are re-evaluated before the base handler runs.
            HandleHighContrast();

            base.OnHighContrastChanged(sender, e);
        }
        /// <summary>
        /// Update the current component
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        protected override void OnUpdate()
        {
        }
        #endregion Protected methods and property

        #region Internal methods and property
        internal bool HighContrastStrokeEnabled
        {
            get
            {
                return highContrastStrokeEnabled;
            }
            set
            {
                // When false, HandleHighContrast takes the stroke-off path even while high
                // contrast is on.
                highContrastStrokeEnabled = value;
                HandleHighContrast();
            }
        }
        internal int StrokeWidth
        {
            get
            {
                return strokeWidth;
            }
            set
            {
                // No redraw happens here; the width is read when UpdateShape next builds a stroke.
                strokeWidth = value;
            }
        }
        internal bool EnableInnerShadow
        {
            get
            {
                return enableInnerShadow;
            }
            set
            {
                // Setting true creates the view and maps its color once. Setting false keeps an
                // existing view, though UpdateInnerShadow then stops reshaping it.
                enableInnerShadow = value;
                CreateInnerShadow();
            }
        }
        internal bool InnerShadowVisible
        {
            get
            {
                return innerShadowVisible;
            }
            set
            {
                innerShadowVisible = value;
                // This does nothing if the inner shadow view has not been created yet.
                innerShadowView?.SetVisible(innerShadowVisible);
            }
        }
        internal bool HighContrastStrokeVisible
        {
            get
            {
                return highContrastStrokeVisible;
            }
            set
            {
                highContrastStrokeVisible = value;
                DrawStroke(highContrastStrokeVisible || backgroundStrokeColorVisible);
            }
        }
        internal override void ApplyStateColor(string currentState)
        {
            // The state chip is re-selected only when the background uses a preset and no explicit
            // chip overrides it.
            if ((themeBackgroundPlaneColorPreset != null) && (themeBackgroundPlaneColorChip == null))
            {
                ColorPreset cp = ColorPresetManager.GetColorPreset(themeBackgroundPlaneColorPreset);
                // The current state must be a key of the preset's set; the chip found is swapped
                // in through ChangeColorchip.
                string themeBackgroundPlaneColorState = cp.ColorPresetSet[currentState];
                Log.Fatal("TV.FLUX.Component", "themeBackgroundPlaneColor :" + themeBackgroundPlaneColorPreset + ",State.CurrentState:" + currentState +
                    ", currentColorChip:" + themeBackgroundPlaneColorState);
                ThemeHelper.Instance.ChangeColorchip(this, "BackgroundPlaneColor", themeBackgroundPlaneColorState);
            }
            base.ApplyStateColor(currentState);
        }
        #endregion Internal methods and property

        #region Private Constructors
        private void Initialize()
        {
            // The child views are added in this order so the background is the last child; later
            // children are drawn over earlier ones by default.
            shadow2View.SetVisible(shadow2Visible);
            shadow1View.SetVisible(shadow1Visible);

            Add(shadow2View);
            Add(shadow1View);
            Add(bgView);

            // plateType is set on the field, not the property, so no redraw and no Round offsets
            // are applied here. The Theme* setters then map the default colors.
            SizeChanged += UIPlateSizeChanged;
            plateType = "Rect";
            ThemeBackgroundPlaneColorPreset = "CP_Plane220";
            ThemeBackgroundStrokeColorChip = "CC_Point11100";
            ThemeShadow1PlaneColorChip = "CC_Basic230";
            ThemeShadow2PlaneColorChip = "CC_Basic220";
            enableInnerShadow = false;
            innerShadowVisible = false;

            // This runs last, so shadow visibility and stroke reflect the accessibility setting at
            // creation, using the default highContrastStrokeEnabled of true.
            HandleHighContrast();
        }
        #endregion Private Constructors

        #region Private methods and property
        private void RedrawShape()
        {
            // Each layer gets its own size and offset; the inner shadow is rebuilt after the three
            // vector layers.
            UpdateShape(bgView, backgroundPlaneColor, backgroundStrokeColor,
                (int)SizeWidth,
                (int)SizeHeight);
            UpdateShape(shadow1View, shadow1PlaneColor, shadow1StrokeColor,
                (int)SizeWidth + SHADOW1OFFSETW,
                (int)SizeHeight + SHADOW1OFFSETH,
                SHADOW1OFFSETX, SHADOW1OFFSETY);
            UpdateShape(shadow2View, shadow2PlaneColor, shadow2StrokeColor,
                (int)SizeWidth + SHADOW2OFFSETW,
                (int)SizeHeight + SHADOW2OFFSETH,
                SHADOW2OFFSETX, SHADOW2OFFSETY);
            UpdateInnerShadow();
        }
        private void UIPlateSizeChanged(object sender, FluxView.SizeChangedEventArgs e)
        {
            // The redraw is skipped only when the size is positive and equal to preSize; otherwise
            // every layer is rebuilt at the new size.
            if (Size2D != null && Size2D.Width > 0 && Size2D.Height > 0 &&
                preSize.Width == Size2D.Width && preSize.Height == Size2D.Height)
            {
                return;
            }
            RedrawShape();
        }
        private void HandleHighContrast()
        {
            // Reassigning the current flags reruns the setters, which apply the high-contrast
            // hiding rule and redraw.
            Shadow1Visible = shadow1Visible;
            Shadow2Visible = shadow2Visible;

            if (AccessibilityManager.Instance.HighContrast && highContrastStrokeEnabled)
            {
                HighcontrastOnStroke();
            }
            else
            {
                HighcontrastOffStroke();
            }
        }
        private Shape GetShape(Fill planeColor, Stroke strokeColor)
        {
            Shape shape = null;
            // The corner radius is UIConfig.UIRadius scaled by the display's PPU. A result of 0
            // makes "RoundRect" fall back to a plain rectangle.
            int defaultRadius = UIConfig.UIRadius * DisplayMetrics.Instance.PPU;

            switch (plateType)
            {
                case "Rect":
                    shape = new RectShape(strokeColor, planeColor);
                    break;
                case "RoundRect":
                    if (defaultRadius == 0)
                    {
                        shape = new RectShape(strokeColor, planeColor);
                    }
                    else
                    {
                        shape = new RoundRectShape(defaultRadius, defaultRadius, strokeColor, planeColor);
                    }
                    break;
                case "Round":
                    shape = new EllipseShape(strokeColor, planeColor);
                    break;
                // An unrecognized plate type leaves shape as null.
                default:
                    break;
            }

            return shape;
        }
        private void UpdateShape(VectorPrimitiveView view, Color planeColor, Color strokeColor,
            int width, int height,
            int posX = 0, int posY = 0)
        {
            if (view == null)
            {
                return;
            }

            // Hidden views are not reshaped, so a layer made visible later needs another update to
            // get its shape.
            if (!view.Visibility)
            {
                return;
            }

            // A null plane color or a zero width or height leaves the view untouched, since width
            // and height are truncated from the float size.
            if (planeColor != null && width != 0 && height != 0)
            {
                view.Size2D = new Size2D(width, height);
                view.Position2D = new Position2D(posX, posY);

                stroke = null;
                // The stroke is built only if a stroke color exists and DrawStroke enabled it. The
                // shadow stroke colors start as null, so shadows get no stroke unless those fields
                // change.
                if (strokeColor != null && strokeEnabled)
                {
                    stroke = new Stroke(new SolidColor(strokeColor), (uint)strokeWidth, Stroke.Cap.ROUND, Stroke.Join.MITER, null);
                }
                plane = new Fill(new SolidColor(planeColor), Fill.PathFillType.EvenOdd);

                view.SetShape(GetShape(plane, stroke));
            }

        }
        private void CreateInnerShadow()
        {
            if (enableInnerShadow && innerShadowView == null)
            {
                // The view is created lazily and only once; later calls find it non-null and do
                // nothing.
                innerShadowView = new VectorPrimitiveView();
                Add(innerShadowView);
                ThemeHelper.Instance.MapColorChip(this, "InnerShadowColor", "CC_Basic210");
            }
        }
        private void UpdateInnerShadow()
        {
            if (enableInnerShadow && innerShadowView != null)
            {
                // The view spans the plate's full size; the band itself is defined by the path
                // below.
                innerShadowView.Size2D = new Size2D((int)SizeWidth, (int)SizeHeight);

                // Points sit one radius in from the top corners, then again innerShadowOffset (3)
                // lower. The angles are in degrees times innerShadowDegrees, which gives radians.
                // With width 200 and radius 12 the points are (188,12), (12,12), (12,15) and
                // (188,15).
                int defaultRadius = UIConfig.UIRadius * DisplayMetrics.Instance.PPU;
                CustomShape shape = new CustomShape(null, new Fill(new SolidColor(innerShadowColor), Fill.PathFillType.EvenOdd));
                shape.FillStyle = new Fill(new SolidColor(innerShadowColor), Fill.PathFillType.EvenOdd);
                shape.ArcTo(new Vector2((int)SizeWidth - defaultRadius, defaultRadius), defaultRadius, defaultRadius, 0 * innerShadowDegrees, -90 * innerShadowDegrees, 0);
                shape.ArcTo(new Vector2(defaultRadius, defaultRadius), defaultRadius, defaultRadius, 270 * innerShadowDegrees, 180 * innerShadowDegrees, 0);
                shape.ArcTo(new Vector2(defaultRadius, innerShadowOffset + defaultRadius), defaultRadius, defaultRadius, 180 * innerShadowDegrees, 270 * innerShadowDegrees, 1);
                shape.ArcTo(new Vector2((int)SizeWidth - defaultRadius, innerShadowOffset + defaultRadius), defaultRadius, defaultRadius, -90 * innerShadowDegrees, 0 * innerShadowDegrees, 1);
                shape.Close();
                innerShadowView.SetShape(shape);
            }
        }
        private void HighcontrastOnStroke()
        {
            // A 4-unit stroke is used under high contrast and a 1-unit stroke otherwise. The
            // visible flag is stored for three states so state changes keep it.
            StrokeWidth = 4;
            UpdateStateProperty(StateUtility.Normal, "HighContrastStrokeVisible", true);
            UpdateStateProperty(StateUtility.Disabled, "HighContrastStrokeVisible", true);
            UpdateStateProperty(StateUtility.Selected, "HighContrastStrokeVisible", true);

            DrawStroke(true);
        }
        private void HighcontrastOffStroke()
        {
            StrokeWidth = 1;
            UpdateStateProperty(StateUtility.Normal, "HighContrastStrokeVisible", false);
            UpdateStateProperty(StateUtility.Disabled, "HighContrastStrokeVisible", false);
            UpdateStateProperty(StateUtility.Selected, "HighContrastStrokeVisible", false);

            // With high contrast off, the stroke depends only on BackgroundStrokeColorVisible.
            DrawStroke(backgroundStrokeColorVisible);
        }
        private void DrawStroke(bool strokeEnable)
        {
            strokeEnabled = false;
            // Any state whose name contains "Focused" disables the stroke whatever is requested;
            // the whole plate is then redrawn with the result.
            if (!State.CurrentState.Contains("Focused"))
            {
                strokeEnabled = strokeEnable;
            }
            RedrawShape();
        }

        #endregion Private methods and property

        #region Private variables
        /// <summary>
        /// This is static and shared by all instances, but it is set only for the span of a single
        /// constructor.
        /// </summary>
        private static PerformanceTracker performanceTracker = null;
        private int strokeWidth = 1;
        private Stroke stroke = null;
        private Fill plane = null;
        /// <summary>
        /// Shadow offsets are in pixels: W and H enlarge the layer, X and Y position it. These are
        /// the Rect defaults, rewritten only by PlateType "Round".
        /// </summary>
        private int SHADOW1OFFSETW = 3;
        private int SHADOW1OFFSETH = 0;
        private int SHADOW1OFFSETX = 0;
        private int SHADOW1OFFSETY = 5;

        private int SHADOW2OFFSETW = 6;
        private int SHADOW2OFFSETH = 5;
        private int SHADOW2OFFSETX = 0;
        private int SHADOW2OFFSETY = 5;

        private string plateType = null;
        private VectorPrimitiveView bgView = new VectorPrimitiveView();
        private VectorPrimitiveView shadow1View = new VectorPrimitiveView();
        private VectorPrimitiveView shadow2View = new VectorPrimitiveView();
        private bool shadow1Visible = false;
        private bool shadow2Visible = false;
        private bool backgroundStrokeColorVisible = false;

        private Color backgroundPlaneColor = null;
        private Color backgroundStrokeColor = null;
        private Color shadow1PlaneColor = null;
        private Color shadow2PlaneColor = null;
        private readonly Color shadow1StrokeColor = null;
        private readonly Color shadow2StrokeColor = null;

        private VectorPrimitiveView innerShadowView;
        private bool enableInnerShadow;
        private bool innerShadowVisible;
        /// <summary>
        /// This is the factor that turns the degree values in UpdateInnerShadow into radians.
        /// </summary>
        private readonly float innerShadowDegrees = (float)Math.PI / 180;
        private readonly int innerShadowOffset = 3;

        private string themeBackgroundPlaneColorChip = null;
        private string themeBackgroundPlaneColorPreset = null;
        private string themeBackgroundStrokeColorChip = null;
        private string themeshadow1PlaneColorChip = null;
        private string themeshadow2PlaneColorChip = null;
        private Color innerShadowColor = null;
        /// <summary>
        /// UIPlateSizeChanged compares the current size with this value to decide whether to skip a
        /// redraw.
        /// </summary>
        private Size2D preSize = new Size2D(0, 0);

        private bool highContrastStrokeEnabled = true;
        /// <summary>
        /// This is set only by DrawStroke and read by UpdateShape when it decides whether to build
        /// a stroke.
        /// </summary>
        private bool strokeEnabled = false;
        private bool highContrastStrokeVisible = false;
        #endregion
    }
}
