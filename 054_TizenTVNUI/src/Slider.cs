using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.Control;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Slider is a component to perform an action by user-operated.
    /// </summary>
    public partial class Slider : Control
    {
        /// <summary>
        /// Children of trackRootView are positioned relative to it, so the track, thumb, tooltip
        /// and sub texts all move together when the indicator size changes.
        /// </summary>
        private View trackRootView = null;
        private ImageView bgTrack = null;
        private ImageView slidedTrack = null;
        private ImageView loadingTrack = null;
        private View lowIndicatorRootView = null;
        private ImageView lowIndicatorImageView = null;
        private TextLabel lowIndicatorTextView = null;
        private View highIndicatorRootView = null;
        private ImageView highIndicatorImageView = null;
        private TextLabel highIndicatorTextView = null;
        private Tooltip tooltip = null;
        private FrameAnimation thumbAni = null;
        private ImageView thumbImage = null;
        private TextLabel textTopLeft = null;
        private TextLabel textTopRight = null;
        private TextLabel textBottomLeft = null;
        private TextLabel textBottomRight = null;
        /// <summary>
        /// A null override means the value comes from sliderAttrs. The same nullable pattern is
        /// used for tooltipPos, spaceBetweenTrackAndIndicator and the sizes and colors below.
        /// </summary>
        private IndicatorTypes? indicatorType = null;
        private TooltipPosition? tooltipPos = null;
        private string tooltipText = null;
        private float? spaceBetweenTrackAndIndicator = null;
        private bool stateTooltipEnabled = true;
        private bool stateTooltipTextCustomizedEnabled = false;
        /// <summary>
        /// curValue, minValue and maxValue start as null, and UpdateValue does nothing until all
        /// three are set. Reading CurrentValue, MinValue or MaxValue before it is assigned throws,
        /// because the getter casts the null nullable to int.
        /// </summary>
        private int? curValue = null;
        /// <summary>
        /// If this stays null, UpdateValue treats it as 0. The loading track is then drawn only
        /// when 0 lies inside the min/max range.
        /// </summary>
        private int? loadingValue = null;
        private int? minValue = null;
        private int? maxValue = null;
        private Size2D indicatorSize = null;
        private Size2D subTextSize = null;
        private Size2D thumbSize = null;
        private Color bgTrackColor = null;
        private Color slidedTrackColor = null;
        private Color loadingTrackColor = null;
        private string lowIndicatorText = null;
        private string highIndicatorText = null;
        private string strTopLeft = null;
        private string strTopRight = null;
        private string strBottomLeft = null;
        private string strBottomRight = null;
        private Attributes sliderAttrs = null;
        private string[] focusInImageArray = null;
        private string[] focusOutImageArray = null;
        /// <summary>
        /// This is kept in step with the parent's direction. UpdateValue reads it only to mirror
        /// the tooltip X offset on a vertical slider.
        /// </summary>
        private UIDirection uiDirection = UIDirection.LTR;
        private string backgroundTrackImageURL = null;
        private string slidedTrackImageURL = null;
        private string loadingTrackImageURL = null;
        private string thumbImageURL = null;
        private string lowIndicatorImageURL = null;
        private string highIndicatorImageURL = null;

        /// <summary>
        /// Creates a Slider with the given attributes.
        /// </summary>
        /// <param name="attrs">The attributes of the slider.</param>
        public Slider(Attributes attrs = null)
            : base(attrs, "Slider")
        {
            TNLog.D("Create with attributes");
            // sliderAttrs is always null at this point, so a fresh empty Attributes is created.
            // The style or attributes passed to the base reach the slider later through OnUpdate.
            if (sliderAttrs == null)
            {
                sliderAttrs = new Attributes();
            }
            // Initialize creates the child views that every Update* helper later touches, so it
            // must run before any property setter is used.
            Initialize();
        }

        /// <summary>
        /// Creates a Slider with the given style.
        /// </summary>
        /// <param name="style">The style name of the slider.</param>
        public Slider(string style)
            : base(style, "Slider")
        {
            TNLog.D("Create with sytle, style = " + style);
            if (sliderAttrs == null)
            {
                sliderAttrs = new Attributes();
            }
            Initialize();
        }

        /// <summary>
        /// The direction of the track.
        /// </summary>
        public DirectionType Direction
        {
            get
            {
                // This casts the nullable directly and throws if Direction was never supplied.
                // Layout code uses CurrentDirection instead, which defaults to Horizontal.
                return (DirectionType)sliderAttrs.Direction;
            }
        }

        /// <summary>
        /// The indicator type.
        /// </summary>
        public IndicatorTypes IndicatorType
        {
            get
            {
                if (indicatorType != null)
                {
                    return (IndicatorTypes)indicatorType;
                }
                else
                {
                    // This throws when neither an override nor an attribute value exists.
                    // CurrentIndicatorType falls back to Arrow instead.
                    return (IndicatorTypes)sliderAttrs.IndicatorType;
                }
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                indicatorType = value;
                // Both ends are refreshed because the arrow and sign image sets differ. Custom
                // low/high URLs still win over the type defaults.
                UpdateIndicatorImageURL(true, true);
            }
        }

        /// <summary>
        /// Whether the tooltip is shown.
        /// </summary>
        public bool StateTooltipEnabled
        {
            get
            {
                return stateTooltipEnabled;
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                stateTooltipEnabled = value;
                if (tooltip != null)
                {
                    if (stateTooltipEnabled)
                    {
                        tooltip.RaiseToTop();
                        // Show is called here even when the slider is unfocused, which differs
                        // from ApplyTooltip, where enabling shows the tooltip only while focused.
                        tooltip.Show(0, false);
                    }
                    else
                    {
                        tooltip.Hide(true);
                    }
                }
            }
        }

        /// <summary>
        /// The position of the tooltip.
        /// </summary>
        public TooltipPosition TooltipPos
        {
            get
            {
                if (tooltipPos != null)
                {
                    return (TooltipPosition)tooltipPos;
                }
                else
                {
                    // This throws if neither an override nor an attribute exists.
                    // CurrentTooltipPosition defaults to Top instead.
                    return (TooltipPosition)sliderAttrs.TooltipPos;
                }
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                tooltipPos = value;
                // The arrow orientation and the offset along the thumb both depend on the
                // position, so both refresh steps are needed.
                UpdateTooltipPosition();
                UpdateValue();
            }
        }

        /// <summary>
        /// Whether the tooltip shows the customized text instead of the current value.
        /// </summary>
        public bool StateTooltipTextCustomizedEnabled
        {
            get
            {
                return stateTooltipTextCustomizedEnabled;
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                stateTooltipTextCustomizedEnabled = value;
                if (stateTooltipTextCustomizedEnabled)
                {
                    // tooltip is assumed non-null here. It is created in Initialize and becomes
                    // null only after Dispose.
                    tooltip.IsNaturalWidth = true;
                }
                else
                {
                    tooltip.IsNaturalWidth = false;
                }
                // UpdateValue rewrites the tooltip text, choosing between the current value and
                // the custom text.
                UpdateValue();
            }
        }

        /// <summary>
        /// The customized text of the tooltip.
        /// </summary>
        public string TooltipText
        {
            get
            {
                return tooltipText;
            }
            set
            {
                // Concatenating a null string with "+" gives the prefix alone, so logging a null
                // value does not throw.
                TNLog.D("value = " + value);
                tooltipText = value;
                // A null text leaves the tooltip unchanged here. UpdateValue shows an empty string
                // when customized text is enabled and no text is set.
                if (tooltip != null && tooltipText != null)
                {
                    tooltip.Text = tooltipText;
                }
                UpdateValue();
            }
        }

        /// <summary>
        /// The space between track and indicator.
        /// </summary>
        public float Space
        {
            get
            {
                if (spaceBetweenTrackAndIndicator != null)
                {
                    return (float)spaceBetweenTrackAndIndicator;
                }
                else
                {
                    // This throws if neither an override nor an attribute exists.
                    // CurrentSpaceBetweenTrackAndIndicator falls back to 0.
                    return (float)sliderAttrs.SpaceBetweenTrackAndIndicator;
                }
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                spaceBetweenTrackAndIndicator = value;
                // The track width shrinks by twice the space, so the track layout is recomputed
                // before the value positions.
                UpdateTrackComponentObject();
                UpdateValue();
            }
        }

        /// <summary>
        /// The current value.
        /// </summary>
        public int CurrentValue
        {
            get
            {
                // This throws if the value was never set, since curValue starts as null.
                return (int)curValue;
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                curValue = value;
                // Out-of-range values are stored, but UpdateValue logs an error and leaves the
                // visuals unchanged.
                UpdateValue();
            }
        }

        /// <summary>
        /// The loading value.
        /// </summary>
        public int LoadingValue
        {
            get
            {
                // This throws if LoadingValue was never set. UpdateValue itself treats a null
                // loading value as 0.
                return (int)loadingValue;
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                loadingValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// The minimum value.
        /// </summary>
        public int MinValue
        {
            get
            {
                return (int)minValue;
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                minValue = value;
                // If min >= max after this assignment, UpdateValue logs an error and skips the
                // redraw. Set max before min when raising the range, so the pair is never inverted
                // in between.
                UpdateValue();
            }
        }

        /// <summary>
        /// The maximum value.
        /// </summary>
        public int MaxValue
        {
            get
            {
                return (int)maxValue;
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                maxValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// The size of the indicator.
        /// </summary>
        public Size IndicatorSize
        {
            get
            {
                if (indicatorSize != null)
                {
                    return new Size(indicatorSize.Width, indicatorSize.Height, 0);
                }
                else
                {
                    return sliderAttrs.IndicatorSize;
                }
            }
            set
            {
                TNLog.D("width = " + value.Width.ToString() + ", height = " + value.Height.ToString());
                // Fractional sizes are truncated to whole pixels. For example, 40.9 x 30.2 is
                // stored as 40 x 30.
                indicatorSize = new Size2D((int)value.Width, (int)value.Height);
                // The indicator width is subtracted twice from the slider width to size the track,
                // so the track must be relaid before the value position.
                UpdateTrackComponentObject();
                UpdateIndicatorRootViewSize();
                UpdateValue();
            }
        }

        /// <summary>
        /// The size of the sub texts.
        /// </summary>
        public Size SubTextSize
        {
            get
            {
                // This throws until SubTextSize has been set once, because subTextSize starts as
                // null.
                return new Size(subTextSize.Width, subTextSize.Height, 0);
            }
            set
            {
                TNLog.D("width = " + value.Width.ToString() + ", height = " + value.Height.ToString());
                subTextSize = new Size2D((int)value.Width, (int)value.Height);
                // Each corner label returns early if it has not been created, so setting the size
                // before the texts is harmless.
                UpdateTopLeftTextSizePosition();
                UpdateTopRightTextSizePos();
                UpdateBottomLeftTextSizePos();
                UpdateBottomRightTextSizePos();
            }
        }

        /// <summary>
        /// The size of the thumb.
        /// </summary>
        public Size ThumbSize
        {
            get
            {
                if (thumbSize != null)
                {
                    return new Size(thumbSize.Width, thumbSize.Height, 0);
                }
                else
                {
                    return sliderAttrs.ThumbSize;
                }
            }
            set
            {
                TNLog.D("width = " + value.Width.ToString() + ", height = " + value.Height.ToString());
                thumbSize = new Size2D((int)value.Width, (int)value.Height);
                // The thumb is centred on the slided offset using half its width, so the value
                // position is recomputed after a resize.
                UpdateThumbSize();
                UpdateValue();
            }
        }

        /// <summary>
        /// The color of the background track.
        /// </summary>
        public Color BackgroundTrackColor
        {
            get
            {
                if (bgTrackColor != null)
                {
                    return bgTrackColor;
                }
                else
                {
                    return sliderAttrs.BgTrackColor;
                }
            }
            set
            {
                float r = value.R;
                float g = value.G;
                float b = value.B;
                float a = value.A;
                TNLog.D("r = " + r.ToString() + ", g = " + g.ToString() + ", b = " + b.ToString() + ", a = " + a.ToString());
                // A copy is stored so that later changes to the caller's Color object do not
                // affect the slider.
                bgTrackColor = new Color(r, g, b, a);
                UpdateBgTrackColor();
            }
        }

        /// <summary>
        /// The color of the slided track.
        /// </summary>
        public Color SlidedTrackColor
        {
            get
            {
                if (slidedTrackColor != null)
                {
                    return slidedTrackColor;
                }
                else
                {
                    return sliderAttrs.SlidedTrackColor;
                }
            }
            set
            {
                float r = value.R;
                float g = value.G;
                float b = value.B;
                float a = value.A;
                TNLog.D("r = " + r.ToString() + ", g = " + g.ToString() + ", b = " + b.ToString() + ", a = " + a.ToString());
                slidedTrackColor = new Color(r, g, b, a);
                UpdateSlidedTrackColor();
            }
        }

        /// <summary>
        /// The color of the loading track.
        /// </summary>
        public Color LoadingTrackColor
        {
            get
            {
                if (loadingTrackColor != null)
                {
                    return loadingTrackColor;
                }
                else
                {
                    return sliderAttrs.LoadingTrackColor;
                }
            }
            set
            {
                float r = value.R;
                float g = value.G;
                float b = value.B;
                float a = value.A;
                TNLog.D("r = " + r.ToString() + ", g = " + g.ToString() + ", b = " + b.ToString() + ", a = " + a.ToString());
                loadingTrackColor = new Color(r, g, b, a);
                UpdateLoadingTrackColor();
            }
        }

        /// <summary>
        /// The text of the low indicator.
        /// </summary>
        public string LowIndicatorText
        {
            get
            {
                return lowIndicatorText;
            }
            set
            {
                // Unlike the other setters, value is passed as a second argument rather than
                // concatenated into the message.
                TNLog.D("value = ", value);
                lowIndicatorText = value;
                // Text is applied only when the indicator style is Text. Otherwise it is stored
                // and used once that style is active.
                UpdateIndicatorTextContent();
            }
        }

        /// <summary>
        /// The text of the high indicator.
        /// </summary>
        public string HighIndicatorText
        {
            get
            {
                return highIndicatorText;
            }
            set
            {
                TNLog.D("value = ", value);
                highIndicatorText = value;
                UpdateIndicatorTextContent();
            }
        }

        /// <summary>
        /// The sub text in the top left.
        /// </summary>
        public string TopLeftSubText
        {
            get
            {
                return strTopLeft;
            }
            set
            {
                TNLog.D("value = ", value);
                strTopLeft = value;
                // The corner label is created lazily on the first non-null text. A null value
                // leaves any existing label as it is.
                ApplyTopLeftSubText();
            }
        }

        /// <summary>
        /// The sub text in the top right.
        /// </summary>
        public string TopRightSubText
        {
            get
            {
                return strTopRight;
            }
            set
            {
                TNLog.D("value = ", value);
                strTopRight = value;
                ApplyTopRightSubText();
            }
        }

        /// <summary>
        /// The sub text in the bottom left.
        /// </summary>
        public string BottomLeftSubText
        {
            get
            {
                return strBottomLeft;
            }
            set
            {
                TNLog.D("value = ", value);
                strBottomLeft = value;
                ApplyBottomLeftSubText();
            }
        }

        /// <summary>
        /// The sub text in the bottom right.
        /// </summary>
        public string BottomRightSubText
        {
            get
            {
                return strBottomRight;
            }
            set
            {
                TNLog.D("value = ", value);
                strBottomRight = value;
                ApplyBottomRightSubText();
            }
        }

        /// <summary>
        /// The text of the low indicator.
        /// </summary>
        public string BottomIndicatorText
        {
            // This is an alias of LowIndicatorText and shares the same backing field.
            get
            {
                return lowIndicatorText;
            }
            set
            {
                TNLog.D("value = ", value);
                lowIndicatorText = value;
                UpdateIndicatorTextContent();
            }
        }

        /// <summary>
        /// The text of the high indicator.
        /// </summary>
        public string UpperIndicatorText
        {
            // This is an alias of HighIndicatorText and shares the same backing field.
            get
            {
                return highIndicatorText;
            }
            set
            {
                TNLog.D("value = ", value);
                highIndicatorText = value;
                UpdateIndicatorTextContent();
            }
        }

        /// <summary>
        /// Whether the loading track is enabled.
        /// </summary>
        public bool StateLoadingTrackEnable
        {
            // Nothing in the shown code reads this flag. Drawing of the loading track depends only
            // on LoadingValue being within range.
            get;
            set;
        }

        /// <summary>
        /// The space between track and indicator.
        /// </summary>
        public int Spacing
        {
            get
            {
                if (spaceBetweenTrackAndIndicator != null)
                {
                    // This truncates the stored float. For example, a Space of 12.7 reads back
                    // through Spacing as 12.
                    return (int)spaceBetweenTrackAndIndicator;
                }
                else
                {
                    return (int)sliderAttrs.SpaceBetweenTrackAndIndicator;
                }
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                spaceBetweenTrackAndIndicator = value;
                UpdateTrackComponentObject();
                UpdateValue();
            }
        }

        /// <summary>
        /// Whether the tooltip is shown.
        /// </summary>
        public bool StateTooltipEnable
        {
            // This is an alias of StateTooltipEnabled and shares the same state.
            get
            {
                return stateTooltipEnabled;
            }
            set
            {
                TNLog.D("value = " + value.ToString());
                stateTooltipEnabled = value;
                if (tooltip != null)
                {
                    if (stateTooltipEnabled)
                    {
                        tooltip.RaiseToTop();
                        tooltip.Show(0, false);
                    }
                    else
                    {
                        tooltip.Hide(true);
                    }
                }
            }
        }

        /// <summary>
        /// The image list of the thumb when slider HasFocus.
        /// </summary>
        public string[] FocusInImageArray
        {
            get
            {
                // A clone is returned, so callers cannot change the stored frames. The
                // FocusOutImageArray getter returns the stored array itself.
                return (string[])focusInImageArray?.Clone();
            }
            set
            {
                if (value != null)
                {
                    int length = value.Length;
                    TNLog.I("length = " + length.ToString());
                    // The input is copied element by element, so later changes to the caller's
                    // array do not affect the thumb frames.
                    focusInImageArray = new string[length];
                    for (int i = 0; i < length; i++)
                    {
                        focusInImageArray[i] = value[i];
                    }
                }
                else
                {
                    focusInImageArray = null;
                }
                // The custom arrays are used only with the Slider_WhiteH_Expand style. For other
                // styles the thumb keeps the attribute image lists.
                UpdateThumbImage();
            }
        }

        /// <summary>
        /// The image list of the thumb when slider LostFocus.
        /// </summary>
        public string[] FocusOutImageArray
        {
            get
            {
                return focusOutImageArray;
            }
            set
            {
                if (value != null)
                {
                    int length = value.Length;
                    TNLog.I("length = " + length.ToString());
                    focusOutImageArray = new string[length];
                    for (int i = 0; i < length; i++)
                    {
                        focusOutImageArray[i] = value[i];
                    }
                }
                else
                {
                    focusOutImageArray = null;
                }
                UpdateThumbImage();
            }
        }

        /// <summary>
        /// The image resource URL of the thumb.
        /// </summary>
        public string ThumbImageURL
        {
            get
            {
                return thumbImageURL;
            }
            set
            {
                thumbImageURL = value;
                // A non-null thumb URL takes priority over the frame arrays for the expand style
                // and also stops the focus animations there.
                UpdateThumbImage();
            }
        }

        /// <summary>
        /// The image resource URL of the background track.
        /// </summary>
        public string BackgroundTrackImageURL
        {
            get
            {
                return backgroundTrackImageURL;
            }
            set
            {
                backgroundTrackImageURL = value;
                // This is applied only with the Slider_WhiteH_Expand style. In other styles the
                // URL is stored but not shown.
                UpdateBgTrackImageURL();
            }
        }

        /// <summary>
        /// The image resource URL of the slided track.
        /// </summary>
        public string SlidedTrackImageURL
        {
            get
            {
                return slidedTrackImageURL;
            }
            set
            {
                slidedTrackImageURL = value;
                UpdateSlidedTrackImageURL();
            }
        }

        /// <summary>
        /// The image resource URL of the loading track.
        /// </summary>
        public string LoadingTrackImageURL
        {
            get
            {
                return loadingTrackImageURL;
            }
            set
            {
                loadingTrackImageURL = value;
                UpdateLoadingTrackImageURL();
            }
        }

        /// <summary>
        /// The image resource URL of the low indicator.
        /// </summary>
        public string LowIndicatorImageURL
        {
            get
            {
                return lowIndicatorImageURL;
            }
            set
            {
                lowIndicatorImageURL = value;
                // Only the low end is refreshed, so the high image keeps whatever it currently
                // shows.
                UpdateIndicatorImageURL(true, false);
            }
        }

        /// <summary>
        /// The image resource URL of the high indicator.
        /// </summary>
        public string HighIndicatorImageURL
        {
            get
            {
                return highIndicatorImageURL;
            }
            set
            {
                highIndicatorImageURL = value;
                UpdateIndicatorImageURL(false, true);
            }
        }

        /// <summary>
        /// Attribute for pan gesture event trigger.
        /// </summary>
        public class PanGestureEventArgs : EventArgs
        {
            /// <summary>
            /// The current calculated value after pan gesture.
            /// </summary>
            public int currentValue;
        }

        /// <summary>
        /// Provides the attributes for the Slider.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// Represents the direction of the track of the slider.
            /// The track direction of slider is horizontal by default.
            /// </summary>
            public DirectionType? Direction = null;
            /// <summary>
            /// An attribute to represent the size of indicator which is contains the indicator iamge and indicator text when slider HasFocus.
            /// </summary>
            public Size IndicatorSize = null;
            /// <summary>
            /// An attribute to represent the indicator type.
            /// </summary>
            /// <remarks>
            /// The Arrow is used when the indicator type is left arrow/right arrow for slider in horizontal or up arrow/down arrow for slider in vertical.
            /// The Sign is used when the indicator type is plus('+')/minus('-') sign.
            /// It is needed to provide the indicator image for lower and upper.
            /// </remarks>
            public IndicatorTypes? IndicatorType = null;

            /// <summary>
            /// An attribute to represent the size of thumb component.
            /// </summary>
            public Size ThumbSize = null;

            /// <summary>
            /// An attribute to represent the tooltip position.
            /// </summary>
            public TooltipPosition? TooltipPos = null;

            /// <summary>
            /// Represents the thickness or height when slider direction is horizontal or width when slider direction is vertical.
            /// </summary>
            public float? TrackThick = null;

            /// <summary>
            /// Represents the gap between track and indicator.
            /// This value means the gap between the end point of indicator and start point of track on horizontal slider.(The cap is not considerered.)
            /// If the value of space is lower than zero, the indicator can be overlapped with the end and start point of track.
            /// </summary>
            public float? SpaceBetweenTrackAndIndicator = null;
            /// <summary>
            /// The image resource URL for the left arrow on slider in horizontal or up arrow on slider in vertical.
            /// </summary>
            public string IndicatorLowArrowImageURL = null;
            /// <summary>
            /// The image resource URL for the right arrow on slider in horizontal or down arrow on slider in vertical.
            /// </summary>
            public string IndicatorHighArrowImageURL = null;
            /// <summary>
            /// The image resource URL for the minus('-') sign.
            /// </summary>
            public string IndicatorLowSignImageURL = null;
            /// <summary>
            /// The image resource URL for the plus('+') sign.
            /// </summary>
            public string IndicatorHighSignImageURL = null;
            /// <summary>
            /// A text attribute to represent the indicator text.
            /// </summary>
            public TextAttributes IndicatorTextAttrs = null;
            /// <summary>
            /// Background track's color.
            /// </summary>
            public Color BgTrackColor = null;
            /// <summary>
            /// Slided track's color.
            /// </summary>
            public Color SlidedTrackColor = null;
            /// <summary>
            /// Loading track's color.
            /// </summary>
            public Color LoadingTrackColor = null;
            /// <summary>
            /// The image path list attribute when slider HasFocus.
            /// </summary>
            public string[] FocusInImagePathList = null;
            /// <summary>
            /// The image path list attribute when slider LostFocus.
            /// </summary>
            public string[] FocusOutImagePathList = null;
            #region Non public attributes
            /// <summary>
            /// The internal fields below are set by styles. Callers outside the assembly cannot set
            /// them directly.
            /// </summary>
            internal string textStyle = null;
            internal bool? enlargeState = null;
            internal bool? highContrastState = null;
            internal string tooltipStyle = null;
            internal int? animationFPS = null;
            internal bool? animationLooping = null;
            internal float? spaceBetweenThumbAndTooltip = null;
            internal float? spaceBetweenTrackAndSubText = null;
            internal IndicatorStyle? indicatorStyle = null;
            internal StyleType? style = null;
            #endregion Non public attributes
            /// <summary>
            /// Creates an Attributes object with default values.
            /// </summary>
            public Attributes()
                : base()
            {

            }

            /// <summary>
            /// A constructor to copy the attributes object.
            /// </summary>
            /// <param name="attrs">Copy the attributes object.</param>
            public Attributes(Slider.Attributes attrs)
                : base(attrs)
            {
                // A null source leaves every field at its default, after the base copy has run.
                if (attrs == null)
                {
                    return;
                }
                if (attrs.Direction != null)
                    this.Direction = attrs.Direction;
                if (attrs.IndicatorSize != null)
                    this.IndicatorSize = attrs.IndicatorSize;
                if (attrs.IndicatorType != null)
                    this.IndicatorType = attrs.IndicatorType;
                if (attrs.ThumbSize != null)
                    this.ThumbSize = attrs.ThumbSize;
                if (attrs.TooltipPos != null)
                    this.TooltipPos = attrs.TooltipPos;
                if (attrs.TrackThick != null)
                    this.TrackThick = attrs.TrackThick;
                if (attrs.SpaceBetweenTrackAndIndicator != null)
                    this.SpaceBetweenTrackAndIndicator = attrs.SpaceBetweenTrackAndIndicator;
                if (attrs.IndicatorLowArrowImageURL != null)
                    this.IndicatorLowArrowImageURL = attrs.IndicatorLowArrowImageURL;
                if (attrs.IndicatorHighArrowImageURL != null)
                    this.IndicatorHighArrowImageURL = attrs.IndicatorHighArrowImageURL;
                if (attrs.IndicatorLowSignImageURL != null)
                    this.IndicatorLowSignImageURL = attrs.IndicatorLowSignImageURL;
                if (attrs.IndicatorHighSignImageURL != null)
                    this.IndicatorHighSignImageURL = attrs.IndicatorHighSignImageURL;
                // The text attributes and path lists are cloned, while Size and Color are shared
                // by reference with the source.
                if (attrs.IndicatorTextAttrs != null)
                    this.IndicatorTextAttrs = attrs.IndicatorTextAttrs.Clone() as TextAttributes;
                if (attrs.BgTrackColor != null)
                    this.BgTrackColor = attrs.BgTrackColor;
                if (attrs.SlidedTrackColor != null)
                    this.SlidedTrackColor = attrs.SlidedTrackColor;
                if (attrs.LoadingTrackColor != null)
                    this.LoadingTrackColor = attrs.LoadingTrackColor;
                if (attrs.FocusInImagePathList != null)
                    this.FocusInImagePathList = (string[])attrs.FocusInImagePathList.Clone();
                if (attrs.FocusOutImagePathList != null)
                    this.FocusOutImagePathList = (string[])attrs.FocusOutImagePathList.Clone();
                if (attrs.textStyle != null)
                    this.textStyle = attrs.textStyle;
                if (attrs.enlargeState != null)
                    this.enlargeState = attrs.enlargeState;
                if (attrs.highContrastState != null)
                    this.highContrastState = attrs.highContrastState;
                if (attrs.tooltipStyle != null)
                    this.tooltipStyle = attrs.tooltipStyle;
                if (attrs.animationFPS != null)
                    this.animationFPS = attrs.animationFPS;
                if (attrs.animationLooping != null)
                    this.animationLooping = attrs.animationLooping;
                if (attrs.spaceBetweenThumbAndTooltip != null)
                    this.spaceBetweenThumbAndTooltip = attrs.spaceBetweenThumbAndTooltip;
                if (attrs.spaceBetweenTrackAndSubText != null)
                    this.spaceBetweenTrackAndSubText = attrs.spaceBetweenTrackAndSubText;
                if (attrs.indicatorStyle != null)
                    this.indicatorStyle = attrs.indicatorStyle;
                if (attrs.style != null)
                    this.style = attrs.style;
            }

            /// <summary>
            /// Clone Slider attributes.
            /// </summary>
            /// <returns> Cloned Slider attributes.</returns>
            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>
        /// The direction of the track.
        /// </summary>
        public enum DirectionType
        {
            /// <summary>
            /// Horizontal track.
            /// </summary>
            Horizontal = 0,
            /// <summary>
            /// Vertical track.
            /// </summary>
            Vertical = 1,
        }

        /// <summary>
        /// Null means no explicit style was given, and it is treated as Image by
        /// UpdateIndicatorComponents.
        /// </summary>
        internal enum IndicatorStyle
        {
            Null = 0,
            Image = 1,
            Text = 2,
        }

        /// <summary>
        /// The type of the indicator.
        /// </summary>
        public enum IndicatorTypes
        {
            /// <summary>
            /// Arrow indicator.
            /// </summary>
            Arrow = 0,
            /// <summary>
            /// Plus/minus sign indicator.
            /// </summary>
            Sign = 1,
        }

        internal enum StyleType
        {
            None = 0,
            Slider_WhiteH = 1,
            SliderPlayback_White = 2,
            Slider_WhiteFull = 3,
            Slider_WhiteV = 4,
            Slider_WhiteH_Expand = 5,
        }

        /// <summary>
        /// The position of the tooltip.
        /// </summary>
        public enum TooltipPosition
        {
            /// <summary>
            /// Above the thumb.
            /// </summary>
            Top = 0,
            /// <summary>
            /// Below the thumb.
            /// </summary>
            Bottom = 1,
            /// <summary>
            /// Left of the thumb.
            /// </summary>
            Left = 2,
            /// <summary>
            /// Right of the thumb.
            /// </summary>
            Right = 3,
        }
    }
}
