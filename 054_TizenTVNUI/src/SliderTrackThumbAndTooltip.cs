/*
 * Lays out the slider's tracks, thumb, indicator boxes and tooltip from two sources: per-slider
 * overrides set through properties, and sliderAttrs, which UpdateAttributes fills by merging every
 * non-null incoming field. Initialize builds the view tree once. On each OnUpdate, ApplyComponents
 * positions and styles every part, leaving track lengths and the thumb and tooltip positions to
 * UpdateValue. The Current* helpers resolve each setting as override, then attribute, then a
 * default of zero, Horizontal or Top. Horizontal layouts anchor at the centre-left and grow
 * rightward; vertical ones anchor at the bottom centre and grow upward with negative y.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.Control;

namespace Tizen.TV.NUI
{
    public partial class Slider
    {
        /// <summary>
        /// Merges an incoming Attributes into sliderAttrs field by field. A null field never clears
        /// an existing value, so an update changes only what it sets. Sizes, colours and image
        /// lists are copied into new objects. IndicatorTextAttrs is merged per field, so an update
        /// carrying only a point size keeps the earlier font and colour.
        /// </summary>
        private void UpdateAttributes(Attributes attrs)
        {
            TNLog.D("update Attributes");
            if (attrs == null)
            {
                return;
            }
            if (attrs.Direction != null)
                sliderAttrs.Direction = attrs.Direction;
            if (attrs.IndicatorSize != null)
            {
                float width = attrs.IndicatorSize.Width;
                float height = attrs.IndicatorSize.Height;
                sliderAttrs.IndicatorSize = new Size(width, height, 0);
            }
            if (attrs.IndicatorType != null)
                sliderAttrs.IndicatorType = attrs.IndicatorType;
            if (attrs.ThumbSize != null)
            {
                float width = attrs.ThumbSize.Width;
                float height = attrs.ThumbSize.Height;
                sliderAttrs.ThumbSize = new Size(width, height, 0);
            }
            if (attrs.TooltipPos != null)
                sliderAttrs.TooltipPos = attrs.TooltipPos;
            if (attrs.TrackThick != null)
                sliderAttrs.TrackThick = attrs.TrackThick;
            if (attrs.SpaceBetweenTrackAndIndicator != null)
                sliderAttrs.SpaceBetweenTrackAndIndicator = attrs.SpaceBetweenTrackAndIndicator;
            if (attrs.IndicatorLowArrowImageURL != null)
                sliderAttrs.IndicatorLowArrowImageURL = attrs.IndicatorLowArrowImageURL;
            if (attrs.IndicatorHighArrowImageURL != null)
                sliderAttrs.IndicatorHighArrowImageURL = attrs.IndicatorHighArrowImageURL;
            if (attrs.IndicatorLowSignImageURL != null)
                sliderAttrs.IndicatorLowSignImageURL = attrs.IndicatorLowSignImageURL;
            if (attrs.IndicatorHighSignImageURL != null)
                sliderAttrs.IndicatorHighSignImageURL = attrs.IndicatorHighSignImageURL;
            if (attrs.IndicatorTextAttrs != null)
            {
                TNLog.D("update IndicatorTextAttrs");
                if (sliderAttrs.IndicatorTextAttrs == null)
                    sliderAttrs.IndicatorTextAttrs = new TextAttributes();
                if (attrs.IndicatorTextAttrs.FontFamily != null)
                    sliderAttrs.IndicatorTextAttrs.FontFamily = attrs.IndicatorTextAttrs.FontFamily;
                if (attrs.IndicatorTextAttrs.PointSize != null)
                    sliderAttrs.IndicatorTextAttrs.PointSize = attrs.IndicatorTextAttrs.PointSize;
                if (attrs.IndicatorTextAttrs.TextColor != null)
                    sliderAttrs.IndicatorTextAttrs.TextColor = attrs.IndicatorTextAttrs.TextColor;
                if (attrs.IndicatorTextAttrs.HorizontalAlignment != null)
                    sliderAttrs.IndicatorTextAttrs.HorizontalAlignment = attrs.IndicatorTextAttrs.HorizontalAlignment;
                if (attrs.IndicatorTextAttrs.VerticalAlignment != null)
                    sliderAttrs.IndicatorTextAttrs.VerticalAlignment = attrs.IndicatorTextAttrs.VerticalAlignment;
            }
            if (attrs.BgTrackColor != null)
            {
                float r = attrs.BgTrackColor.R;
                float g = attrs.BgTrackColor.G;
                float b = attrs.BgTrackColor.B;
                float a = attrs.BgTrackColor.A;
                sliderAttrs.BgTrackColor = new Color(r, g, b, a);
            }
            if (attrs.SlidedTrackColor != null)
            {
                float r = attrs.SlidedTrackColor.R;
                float g = attrs.SlidedTrackColor.G;
                float b = attrs.SlidedTrackColor.B;
                float a = attrs.SlidedTrackColor.A;
                sliderAttrs.SlidedTrackColor = new Color(r, g, b, a);
            }
            if (attrs.LoadingTrackColor != null)
            {
                float r = attrs.LoadingTrackColor.R;
                float g = attrs.LoadingTrackColor.G;
                float b = attrs.LoadingTrackColor.B;
                float a = attrs.LoadingTrackColor.A;
                sliderAttrs.LoadingTrackColor = new Color(r, g, b, a);
            }
            if (attrs.FocusInImagePathList != null)
            {
                sliderAttrs.FocusInImagePathList = (string[])attrs.FocusInImagePathList.Clone();
            }
            if (attrs.FocusOutImagePathList != null)
            {
                sliderAttrs.FocusOutImagePathList = (string[])attrs.FocusOutImagePathList.Clone();
            }
            if (attrs.textStyle != null)
                sliderAttrs.textStyle = attrs.textStyle;
            if (attrs.enlargeState != null)
                sliderAttrs.enlargeState = attrs.enlargeState;
            if (attrs.highContrastState != null)
                sliderAttrs.highContrastState = attrs.highContrastState;
            if (attrs.tooltipStyle != null)
                sliderAttrs.tooltipStyle = attrs.tooltipStyle;
            if (attrs.animationFPS != null)
                sliderAttrs.animationFPS = attrs.animationFPS;
            if (attrs.animationLooping != null)
                sliderAttrs.animationLooping = attrs.animationLooping;
            if (attrs.spaceBetweenThumbAndTooltip != null)
                sliderAttrs.spaceBetweenThumbAndTooltip = attrs.spaceBetweenThumbAndTooltip;
            if (attrs.spaceBetweenTrackAndSubText != null)
                sliderAttrs.spaceBetweenTrackAndSubText = attrs.spaceBetweenTrackAndSubText;
            if (attrs.indicatorStyle != null)
                sliderAttrs.indicatorStyle = attrs.indicatorStyle;
            if (attrs.style != null)
                sliderAttrs.style = attrs.style;
        }

        /// <summary>
        /// Builds the view tree once, from the constructors. Tracks, thumb, tooltip and sub-text
        /// labels are children of trackRootView, so their positions are relative to it; the
        /// indicator roots are children of the slider itself. Nothing is sized or styled here; that
        /// waits for ApplyComponents.
        /// </summary>
        private void Initialize()
        {
            TNLog.D("initial components");
            trackRootView = new View();
            this.Add(trackRootView);

            bgTrack = new ImageView();
            trackRootView.Add(bgTrack);
            // Only bgTrack gets the touch handler, and ChangeValueByTouch treats the touch
            // position as local to it.
            bgTrack.TouchEvent += OnTouchEvent;

            loadingTrack = new ImageView();
            trackRootView.Add(loadingTrack);

            slidedTrack = new ImageView();
            trackRootView.Add(slidedTrack);

            // InitializePanGestureDetector at the end of this method attaches to the thumb, so the
            // thumb must be created before that call.
            thumbImage = new ImageView();
            trackRootView.Add(thumbImage);

            lowIndicatorRootView = new View();
            this.Add(lowIndicatorRootView);

            highIndicatorRootView = new View();
            this.Add(highIndicatorRootView);

            tooltip = new Tooltip();
            trackRootView.Add(tooltip);

            // The frame animation is not attached to any view until a focus animation plays.
            thumbAni = new FrameAnimation();

            // Making the slider focusable lets FocusGained and FocusLost fire, which drive the
            // tooltip and the thumb animations.
            Focusable = true;

            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;

            UIDirectionChangedEvent += OnUIDirectionChangedEvent;
            // Seeds uiDirection from the system setting; later changes arrive through
            // OnUIDirectionChangedEvent.
            uiDirection = SystemProperty.Instance.UIDirection;

            InitializePanGestureDetector();
        }

        /// <summary>
        /// Raises and shows the tooltip only when StateTooltipEnabled is true. The focus-in thumb
        /// animation plays either way.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            TNLog.D("focus in");
            if (tooltip != null && stateTooltipEnabled)
            {
                tooltip.RaiseToTop();
                tooltip.Show(0, false);
            }
            PlayFocusGainedAnimation();
        }

        /// <summary>
        /// Hides the tooltip only when it is enabled. The focus-out thumb animation plays either
        /// way.
        /// </summary>
        private void OnFocusLost(object sender, EventArgs e)
        {
            TNLog.D("focus out");
            if (tooltip != null && stateTooltipEnabled)
            {
                tooltip.Hide(true);
            }
            PlayFocusLostAnimation();
        }

        /// <summary>
        /// Each step reads the resolved settings; the pan direction is added last, once the thumb
        /// is set up. Track lengths and thumb and tooltip positions are left to the UpdateValue
        /// call that OnUpdate makes afterwards.
        /// </summary>
        private void ApplyComponents()
        {
            TNLog.D("apply components");
            ApplyTrackComponents();
            ApplyIndicatorComponents();
            ApplyAnimation();
            ApplyThumbImage();
            ApplyTooltip();
            ApplySubText();
            ApplyPanGestureDetectorDirection();
        }

        /// <summary>
        /// Lays out the track views, then applies colours and image URLs. Each colour and URL step
        /// leaves a view unchanged when it has no value to apply.
        /// </summary>
        private void ApplyTrackComponents()
        {
            TNLog.D("apply track components");

            UpdateTrackComponentObject();

            UpdateBgTrackColor();
            UpdateLoadingTrackColor();
            UpdateSlidedTrackColor();

            UpdateBgTrackImageURL();
            UpdateSlidedTrackImageURL();
            UpdateLoadingTrackImageURL();
        }

        /// <summary>
        /// Splits the slider's size between two indicator boxes and the track root, then places the
        /// tracks inside it with SpaceBetweenTrackAndIndicator kept clear at both ends. Horizontal:
        /// an 80-high slider 1000 wide, 60-wide indicators and space 20 give an 880-wide track root
        /// at x 60 and an 840-long background track at x 20. Vertical: height 600 with 60-high
        /// indicators gives a 480-high root raised 60 and a 440-long background track. Loading and
        /// slided tracks get only anchors and start positions here; UpdateValue sets their lengths.
        /// </summary>
        private void UpdateTrackComponentObject()
        {
            Size2D indicatorSize = CurrentIndicatorSize();
            float spaceBetweenTrackAndIndicator = CurrentSpaceBetweenTrackAndIndicator();
            float curTrackThick = CurrentTrackThick();
            DirectionType curDirection = CurrentDirection();
            TNLog.D("direction = " + curDirection.ToString() + ", indicatorWidth = " + indicatorSize.Width
                    + ", indicatorHeight = " + indicatorSize.Height
                    + ", spaceBetweenTrackAndIndicator = " + spaceBetweenTrackAndIndicator + ", curTrackThick = " + curTrackThick);
            if (curDirection == DirectionType.Horizontal)
            {
                trackRootView.PositionUsesPivotPoint = true;
                trackRootView.PivotPoint = PivotPoint.CenterLeft;
                trackRootView.ParentOrigin = ParentOrigin.CenterLeft;
                int curTrackRootViewWidth = Size2D.Width - indicatorSize.Width * 2;
                trackRootView.Size2D = new Size2D(curTrackRootViewWidth, Size2D.Height);
                trackRootView.Position = new Position(indicatorSize.Width, 0, 0);

                // The doubled space is truncated to int before subtraction, so a space of 20.6
                // removes 41 pixels.
                int curBgTrackWidth = curTrackRootViewWidth - (int)(spaceBetweenTrackAndIndicator * 2);

                bgTrack.PositionUsesPivotPoint = true;
                bgTrack.PivotPoint = PivotPoint.CenterLeft;
                bgTrack.ParentOrigin = ParentOrigin.CenterLeft;
                bgTrack.Size2D = new Size2D(curBgTrackWidth, (int)curTrackThick);
                bgTrack.Position = new Position(spaceBetweenTrackAndIndicator, 0, 0);

                loadingTrack.PositionUsesPivotPoint = true;
                loadingTrack.PivotPoint = PivotPoint.CenterLeft;
                loadingTrack.ParentOrigin = ParentOrigin.CenterLeft;
                loadingTrack.Position = new Position(spaceBetweenTrackAndIndicator, 0, 0);

                slidedTrack.PositionUsesPivotPoint = true;
                slidedTrack.PivotPoint = PivotPoint.CenterLeft;
                slidedTrack.ParentOrigin = ParentOrigin.CenterLeft;
                slidedTrack.Position = new Position(spaceBetweenTrackAndIndicator, 0, 0);
            }
            else if (curDirection == DirectionType.Vertical)
            {
                trackRootView.PositionUsesPivotPoint = true;
                trackRootView.PivotPoint = PivotPoint.BottomCenter;
                trackRootView.ParentOrigin = ParentOrigin.BottomCenter;
                int curTrackRootViewHeight = Size2D.Height - indicatorSize.Height * 2;
                trackRootView.Size2D = new Size2D(Size2D.Width, curTrackRootViewHeight);
                trackRootView.Position = new Position(0, -indicatorSize.Height, 0);

                int curBgTrackHeight = curTrackRootViewHeight - (int)(spaceBetweenTrackAndIndicator * 2);

                bgTrack.PositionUsesPivotPoint = true;
                bgTrack.PivotPoint = PivotPoint.BottomCenter;
                bgTrack.ParentOrigin = ParentOrigin.BottomCenter;
                bgTrack.Size2D = new Size2D((int)curTrackThick, curBgTrackHeight);
                bgTrack.Position = new Position(0, -spaceBetweenTrackAndIndicator, 0);

                loadingTrack.PositionUsesPivotPoint = true;
                loadingTrack.PivotPoint = PivotPoint.BottomCenter;
                loadingTrack.ParentOrigin = ParentOrigin.BottomCenter;
                loadingTrack.Position = new Position(0, -spaceBetweenTrackAndIndicator, 0);

                slidedTrack.PositionUsesPivotPoint = true;
                slidedTrack.PivotPoint = PivotPoint.BottomCenter;
                slidedTrack.ParentOrigin = ParentOrigin.BottomCenter;
                slidedTrack.Position = new Position(0, -spaceBetweenTrackAndIndicator, 0);
            }
        }

        /// <summary>
        /// Uses the BackgroundTrackColor override if set, else sliderAttrs.BgTrackColor, copying
        /// the components into a new Color. With neither set, the track keeps its current colour.
        /// </summary>
        private void UpdateBgTrackColor()
        {
            if (bgTrack == null)
            {
                return;
            }
            if (bgTrackColor != null)
            {
                float r = bgTrackColor.R;
                float g = bgTrackColor.G;
                float b = bgTrackColor.B;
                float a = bgTrackColor.A;
                bgTrack.BackgroundColor = new Color(r, g, b, a);
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.BgTrackColor != null)
                    {
                        float r = sliderAttrs.BgTrackColor.R;
                        float g = sliderAttrs.BgTrackColor.G;
                        float b = sliderAttrs.BgTrackColor.B;
                        float a = sliderAttrs.BgTrackColor.A;
                        bgTrack.BackgroundColor = new Color(r, g, b, a);
                    }
                }
            }
        }

        /// <summary>
        /// Same override-then-attribute rule, applied to the loading track.
        /// </summary>
        private void UpdateLoadingTrackColor()
        {
            if (loadingTrack == null)
            {
                return;
            }
            if (loadingTrackColor != null)
            {
                float r = loadingTrackColor.R;
                float g = loadingTrackColor.G;
                float b = loadingTrackColor.B;
                float a = loadingTrackColor.A;
                loadingTrack.BackgroundColor = new Color(r, g, b, a);
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.LoadingTrackColor != null)
                    {
                        float r = sliderAttrs.LoadingTrackColor.R;
                        float g = sliderAttrs.LoadingTrackColor.G;
                        float b = sliderAttrs.LoadingTrackColor.B;
                        float a = sliderAttrs.LoadingTrackColor.A;
                        loadingTrack.BackgroundColor = new Color(r, g, b, a);
                    }
                }
            }
        }

        /// <summary>
        /// Same override-then-attribute rule, applied to the slided track.
        /// </summary>
        private void UpdateSlidedTrackColor()
        {
            if (slidedTrack == null)
            {
                return;
            }
            if (slidedTrackColor != null)
            {
                float r = slidedTrackColor.R;
                float g = slidedTrackColor.G;
                float b = slidedTrackColor.B;
                float a = slidedTrackColor.A;
                slidedTrack.BackgroundColor = new Color(r, g, b, a);
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.SlidedTrackColor != null)
                    {
                        float r = sliderAttrs.SlidedTrackColor.R;
                        float g = sliderAttrs.SlidedTrackColor.G;
                        float b = sliderAttrs.SlidedTrackColor.B;
                        float a = sliderAttrs.SlidedTrackColor.A;
                        slidedTrack.BackgroundColor = new Color(r, g, b, a);
                    }
                }
            }
        }

        /// <summary>
        /// Track image URLs are applied only under the Slider_WhiteH_Expand style; for other styles
        /// the property stores the URL without using it. A null URL leaves the current image.
        /// </summary>
        private void UpdateBgTrackImageURL()
        {
            if (bgTrack == null || sliderAttrs == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (backgroundTrackImageURL != null)
                {
                    bgTrack.ResourceUrl = backgroundTrackImageURL;
                }
            }
        }

        /// <summary>
        /// Same style rule as the background track image.
        /// </summary>
        private void UpdateSlidedTrackImageURL()
        {
            if (slidedTrack == null || sliderAttrs == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (slidedTrackImageURL != null)
                {
                    slidedTrack.ResourceUrl = slidedTrackImageURL;
                }
            }
        }

        /// <summary>
        /// Same style rule as the background track image.
        /// </summary>
        private void UpdateLoadingTrackImageURL()
        {
            if (loadingTrack == null || sliderAttrs == null)
            {
                return;
            }
            if (sliderAttrs.style != null && sliderAttrs.style == StyleType.Slider_WhiteH_Expand)
            {
                if (loadingTrackImageURL != null)
                {
                    loadingTrack.ResourceUrl = loadingTrackImageURL;
                }
            }
        }

        /// <summary>
        /// Places the indicator boxes at the two ends of the slider. Horizontal: with width 1000
        /// and 60-wide boxes, low sits at x 0 and high at x 940, both centred vertically. Vertical:
        /// both hang from the bottom centre, low at the bottom and high lifted by 600 − 60 = 540 to
        /// the top.
        /// </summary>
        private void UpdateIndicatorRootViewSize()
        {
            Size2D indicatorSize = CurrentIndicatorSize();
            DirectionType curDirection = CurrentDirection();
            TNLog.D("direction = " + curDirection.ToString() + ", indicatorWidth = " + indicatorSize.Width
                    + ", indicatorHeight = " + indicatorSize.Height);
            if (curDirection == DirectionType.Horizontal)
            {
                lowIndicatorRootView.PositionUsesPivotPoint = true;
                lowIndicatorRootView.PivotPoint = PivotPoint.CenterLeft;
                lowIndicatorRootView.ParentOrigin = ParentOrigin.CenterLeft;
                lowIndicatorRootView.Size2D = new Size2D(indicatorSize.Width, indicatorSize.Height);
                lowIndicatorRootView.Position = new Position(0, 0, 0);

                highIndicatorRootView.PositionUsesPivotPoint = true;
                highIndicatorRootView.PivotPoint = PivotPoint.CenterLeft;
                highIndicatorRootView.ParentOrigin = ParentOrigin.CenterLeft;
                highIndicatorRootView.Size2D = new Size2D(indicatorSize.Width, indicatorSize.Height);
                highIndicatorRootView.Position = new Position(Size2D.Width - indicatorSize.Width, 0, 0);
            }
            else
            {
                lowIndicatorRootView.PositionUsesPivotPoint = true;
                lowIndicatorRootView.PivotPoint = PivotPoint.BottomCenter;
                lowIndicatorRootView.ParentOrigin = ParentOrigin.BottomCenter;
                lowIndicatorRootView.Size2D = new Size2D(indicatorSize.Width, indicatorSize.Height);
                lowIndicatorRootView.Position = new Position(0, 0, 0);

                highIndicatorRootView.PositionUsesPivotPoint = true;
                highIndicatorRootView.PivotPoint = PivotPoint.BottomCenter;
                highIndicatorRootView.ParentOrigin = ParentOrigin.BottomCenter;
                highIndicatorRootView.Size2D = new Size2D(indicatorSize.Width, indicatorSize.Height);
                highIndicatorRootView.Position = new Position(0, -(Size2D.Height - indicatorSize.Height), 0);
            }
        }

        /// <summary>
        /// The running thumb animation is cancelled before its FPS and looping change. Unset
        /// attributes leave the animation's previous values.
        /// </summary>
        private void ApplyAnimation()
        {
            TNLog.D("apply animation");
            thumbAni.Stop(Animation.EndActions.Cancel);
            UpdateAnimationAttrs();
        }

        private void UpdateAnimationAttrs()
        {
            if (sliderAttrs == null)
            {
                return;
            }
            if (sliderAttrs.animationFPS != null)
            {
                thumbAni.FPS = (int)sliderAttrs.animationFPS;
            }
            if (sliderAttrs.animationLooping != null)
            {
                thumbAni.Looping = (bool)sliderAttrs.animationLooping;
            }
        }

        /// <summary>
        /// Anchors, sizes and then picks the thumb image; the image choice depends on focus through
        /// UpdateThumbImage.
        /// </summary>
        private void ApplyThumbImage()
        {
            TNLog.D("apply thumb");

            UpdateThumbAnchorAttrs();
            UpdateThumbSize();
            UpdateThumbImage();
        }

        /// <summary>
        /// The thumb shares the track's anchor, centre-left horizontally or bottom-centre
        /// vertically, so the offsets UpdateValue computes along the track apply to it directly.
        /// </summary>
        private void UpdateThumbAnchorAttrs()
        {
            DirectionType curDirection = CurrentDirection();
            if (curDirection == DirectionType.Horizontal)
            {
                thumbImage.PositionUsesPivotPoint = true;
                thumbImage.PivotPoint = PivotPoint.CenterLeft;
                thumbImage.ParentOrigin = ParentOrigin.CenterLeft;
            }
            else
            {
                thumbImage.PositionUsesPivotPoint = true;
                thumbImage.PivotPoint = PivotPoint.BottomCenter;
                thumbImage.ParentOrigin = ParentOrigin.BottomCenter;
            }
        }

        private void UpdateThumbSize()
        {
            if (thumbImage == null)
            {
                return;
            }
            Size2D curThumbSize = CurrentThumbSize();
            thumbImage.Size2D = new Size2D(curThumbSize.Width, curThumbSize.Height);
        }

        /// <summary>
        /// Resolves the thumb size: the ThumbSize override, then sliderAttrs.ThumbSize truncated to
        /// int, then 0 by 0.
        /// </summary>
        private Size2D CurrentThumbSize()
        {
            Size2D curSize = new Size2D(0, 0);
            if (thumbSize != null)
            {
                curSize = thumbSize;
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.ThumbSize != null)
                    {
                        curSize.Width = (int)sliderAttrs.ThumbSize.Width;
                        curSize.Height = (int)sliderAttrs.ThumbSize.Height;
                    }
                }
            }
            return curSize;
        }

        /// <summary>
        /// Shows the still image for the current focus state without animating. The setters for the
        /// image lists and thumb URL call this, so changes show at once.
        /// </summary>
        private void UpdateThumbImage()
        {
            if (IsFocused)
            {
                // Focus gained
                UpdateFocusGainedImage();
            }
            else
            {
                // Focus lost
                UpdateFocusLostImage();
            }
        }

        /// <summary>
        /// Restyles the tooltip from the tooltip style name and the enlarge and high-contrast
        /// flags. It then centre-pivots the tooltip at the track root's centre-left or
        /// bottom-centre point, the same origin the thumb uses. It is shown only when enabled and
        /// the slider is focused, otherwise hidden, and its arrow side is set last.
        /// </summary>
        private void ApplyTooltip()
        {
            TNLog.D("apply tooltip");
            if (tooltip == null || sliderAttrs == null)
            {
                return;
            }
            string style = string.Empty;
            if (sliderAttrs.tooltipStyle != null)
            {
                style = sliderAttrs.tooltipStyle;
            }
            bool enlargeState = false;
            if (sliderAttrs.enlargeState != null)
            {
                enlargeState = (bool)sliderAttrs.enlargeState;
            }
            bool highContrastState = false;
            if (sliderAttrs.highContrastState != null)
            {
                highContrastState = (bool)sliderAttrs.highContrastState;
            }
            Tooltip.Attributes attrTooltip = StyleSet.GetAttribute(style, null, enlargeState,
                                                        EnlargeType.All, highContrastState) as Tooltip.Attributes;
            tooltip.Update(attrTooltip);

            DirectionType curDirection = CurrentDirection();
            if (curDirection == DirectionType.Horizontal)
            {
                tooltip.PositionUsesPivotPoint = true;
                tooltip.PivotPoint = PivotPoint.Center;
                tooltip.ParentOrigin = ParentOrigin.CenterLeft;
            }
            else
            {
                tooltip.PositionUsesPivotPoint = true;
                tooltip.PivotPoint = PivotPoint.Center;
                tooltip.ParentOrigin = ParentOrigin.BottomCenter;
            }
            if (stateTooltipEnabled)
            {
                if (IsFocused)
                {
                    tooltip.RaiseToTop();
                    tooltip.Show(0, false);
                }
                else
                {
                    tooltip.Hide(false, false);
                }
            }
            else
            {
                tooltip.Hide(false, false);
            }
            UpdateTooltipPosition();
        }

        /// <summary>
        /// Sets only which side of the tooltip carries its arrow; UpdateValue computes the
        /// tooltip's offset from the thumb. Horizontal sliders honour Top and Bottom and treat Left
        /// and Right like Top. Vertical sliders honour Left and Right and treat Top and Bottom like
        /// Right, with the arrow on the left.
        /// </summary>
        private void UpdateTooltipPosition()
        {
            DirectionType curDirection = CurrentDirection();
            TooltipPosition curTooltipPosition = CurrentTooltipPosition();
            if (curDirection == DirectionType.Horizontal)
            {
                if (curTooltipPosition == TooltipPosition.Top)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter;
                }
                else if (curTooltipPosition == TooltipPosition.Bottom)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.TopCenter;
                }
                else
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter;
                }
            }
            else
            {
                if (curTooltipPosition == TooltipPosition.Left)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.RightCenter;
                }
                else if (curTooltipPosition == TooltipPosition.Right)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.LeftCenter;
                }
                else
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.LeftCenter;
                }
            }
        }

        /// <summary>
        /// Resolves the TooltipPos override, then sliderAttrs.TooltipPos, then Top.
        /// </summary>
        private TooltipPosition CurrentTooltipPosition()
        {
            TooltipPosition curTooltipVal = TooltipPosition.Top;
            if (tooltipPos != null)
            {
                curTooltipVal = (TooltipPosition)tooltipPos;
            }
            else
            {
                if (sliderAttrs.TooltipPos != null)
                {
                    curTooltipVal = (TooltipPosition)sliderAttrs.TooltipPos;
                }
            }
            return curTooltipVal;
        }

        /// <summary>
        /// Resolves the indicator size override, then sliderAttrs.IndicatorSize truncated to int,
        /// then 0 by 0. At 0 by 0 the track root spans the whole slider.
        /// </summary>
        private Size2D CurrentIndicatorSize()
        {
            Size2D curSize = new Size2D(0, 0);
            if (indicatorSize != null)
            {
                curSize.Width = indicatorSize.Width;
                curSize.Height = indicatorSize.Height;
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.IndicatorSize != null)
                    {
                        curSize.Width = (int)sliderAttrs.IndicatorSize.Width;
                        curSize.Height = (int)sliderAttrs.IndicatorSize.Height;
                    }
                }
            }
            return curSize;
        }

        /// <summary>
        /// Resolves the override set through Space or Spacing, then the attribute, then 0.
        /// </summary>
        private float CurrentSpaceBetweenTrackAndIndicator()
        {
            float curSpace = 0;
            if (spaceBetweenTrackAndIndicator != null)
            {
                curSpace = (float)spaceBetweenTrackAndIndicator;
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
                    {
                        curSpace = (float)sliderAttrs.SpaceBetweenTrackAndIndicator;
                    }
                }
            }
            return curSpace;
        }

        /// <summary>
        /// Reads the attribute only, default 0; it sets the tooltip's gap from the thumb in
        /// UpdateValue.
        /// </summary>
        private float CurrentSpaceBetweenThumbAndTooltip()
        {
            float curSpace = 0;
            if (sliderAttrs != null)
            {
                if (sliderAttrs.spaceBetweenThumbAndTooltip != null)
                {
                    curSpace = (float)sliderAttrs.spaceBetweenThumbAndTooltip;
                }
            }
            return curSpace;
        }

        /// <summary>
        /// Reads the attribute only. When unset it is 0, so the track views get no thickness.
        /// </summary>
        private float CurrentTrackThick()
        {
            float curThick = 0;
            if (sliderAttrs != null)
            {
                if (sliderAttrs.TrackThick != null)
                {
                    curThick = (float)sliderAttrs.TrackThick;
                }
            }
            return curThick;
        }

        /// <summary>
        /// Reads the attribute only, Horizontal when unset; the public Direction property has no
        /// setter.
        /// </summary>
        private DirectionType CurrentDirection()
        {
            DirectionType curDirection = DirectionType.Horizontal;
            if (sliderAttrs != null)
            {
                if (sliderAttrs.Direction != null)
                {
                    curDirection = (DirectionType)sliderAttrs.Direction;
                }
            }
            return curDirection;
        }
    }
}
