using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    // Tooltip
    public partial class Tooltip : Control
    {
        /// <summary>
        /// Working copy of the style attributes, created on the first OnUpdate; until then every
        /// property setter only stores its value locally.
        /// </summary>
        private Attributes tooltipAttrs = null;
        private TextLabel textContent = null;
        private ImageView backgroundImage = null;
        private ImageView arrowImage = null;
        private ImageView iconImage = null;
        private Timer timer = null;
        /// <summary>
        /// Nullable so that a null position leaves the arrow position from the style attributes
        /// untouched in OnUpdate.
        /// </summary>
        private ArrowImagePosition? arrowPosition = ArrowImagePosition.BottomCenter; /**< Indicates how to display the arrow */
        /// <summary>
        /// Set only at the end of OnUpdate; property setters apply their value to the layout
        /// immediately only once this is true, otherwise OnUpdate picks the stored value up later.
        /// </summary>
        private bool isUpdated = false; /**< The 'isUpdated' parameter is true if information is updated by 'Updated()'. */
        /// <summary>
        /// Never assigned in the shown code, so it stays null and UpdateArrowPosition always
        /// computes the position itself.
        /// </summary>
        private Position arrowRealPosition = null; /**< The 'arrowRealPosition' parameter is arrow real position if GUI styles are already in use for Arrow. */
        private bool isNaturalWidth = false; /**< The 'isNaturalWidth' parameter indicates if ToolTips expands its width by NaturalSize. */
        private bool isAutoDestroy = false; /**< The 'isAutoDestroy' parameter indicates if ToolTips delete the component after animation done. */
        /// <summary>
        /// The size the user asked for, kept apart from base.Size because natural-width mode and
        /// the text height adjustment overwrite the actual size; an all-zero value means "no user
        /// size".
        /// </summary>
        private Size originalSize = new Size(0, 0, 0);
        private string iconResourceUrl = null;
        private Size iconSize = null;
        /// <summary>
        /// Horizontal padding between background and text, fixed once from the first style as
        /// background width minus text width, e.g. 1000 - 902 = 98.
        /// </summary>
        private float margin = 0;
        private UIDirection uiDirection = UIDirection.LTR; /**< The 'uiDirection' parameter is the UI Direction, Left To Right by default. */
        private float textHeight = 0;

        public Tooltip() : base()
        {
            TNLog.I("Initialize Tooltip by null! ");
            Initialize();
        }

        /**
         * @brief Creates and initializes a new instance of the ToolTip class.
         */
        public Tooltip(Attributes attrs = null) : base(attrs, null)
        {
            TNLog.D("Initialize Tooltip by Attributes! ");
            Initialize();
        }

        /**
         * @brief Creates and initializes a new instance of the ToolTip class.
         */
        public Tooltip(string style) : base(style, null)
        {
            TNLog.D("Initialize Tooltip by style! ");

            this.style = style;
            Initialize();
        }

        /// <summary>
        /// Factory used for creating a Tooltip with no arguments.
        /// </summary>
        private static Tooltip CreateInstance()
        {
            return new Tooltip();
        }

        static Tooltip()
        {
        }

        public string Text
        {
            get
            {
                return textContent.Text;
            }
            set
            {
                TNLog.D("Text string is called! ");

                textContent.Text = value;
                if (isUpdated && tooltipAttrs?.TextAttrs != null)
                {
                    tooltipAttrs.TextAttrs.Text = value;
                    if (isNaturalWidth)
                    {
                        NaturalWidth();
                    }
                    else
                    {
                        UpdateTextAlignment();
                        UpdateSize();
                    }
                }
            }
        }

        public ArrowImagePosition? ArrowPosition
        {
            get
            {
                return arrowPosition;
            }
            set
            {
                TNLog.D("ArrowPosition is called! ");

                arrowPosition = value;
                if (isUpdated && tooltipAttrs?.ArrowAttrs != null)
                {
                    tooltipAttrs.ArrowAttrs.ArrowPosition = arrowPosition;
                    UpdateArrowImageResourceURL();
                    UpdateArrowPosition();
                }
            }
        }

        public string IconResourceURL
        {
            get
            {
                return iconResourceUrl;
            }
            set
            {
                TNLog.D("IconResourceURL is called! ");

                iconResourceUrl = value;
                if (isUpdated && tooltipAttrs?.IconAttrs != null)
                {
                    tooltipAttrs.IconAttrs.ResourceURL = value;
                    UpdateIconImage(tooltipAttrs.IconAttrs);
                }
            }
        }

        public Size IconSize
        {
            get
            {
                return iconSize;
            }
            set
            {
                TNLog.D("IconSize is called! ");

                iconSize = value;
                if (isUpdated && tooltipAttrs?.IconAttrs != null)
                {
                    tooltipAttrs.IconAttrs.Size = value;
                    UpdateIconImage(tooltipAttrs.IconAttrs);
                    if (isNaturalWidth)
                    {
                        NaturalWidth();
                    }
                    else
                    {
                        UpdateTextAlignment();
                    }
                }
            }
        }

        /// <summary>
        /// Hides View.Size so a user size is remembered in originalSize and is not applied while
        /// natural width is on; a zero size is only recorded, leaving the current size in place.
        /// </summary>
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                originalSize = value;
                if (!isNaturalWidth && !originalSize.EqualTo(new Size(0, 0, 0)))
                {
                    base.Size = value;
                }
            }
        }

        public new Size2D Size2D
        {
            get
            {
                return base.Size2D;
            }
            set
            {
                Size2D temp = value;
                // Depth is dropped; only width and height feed the zero check and later layout.
                originalSize = new Size(temp.Width, temp.Height, 0);
                if (!isNaturalWidth && !originalSize.EqualTo(new Size(0, 0, 0)))
                {
                    base.Size2D = value;
                }
            }
        }

        public new float SizeWidth
        {
            get
            {
                return base.SizeWidth;
            }
            set
            {
                TNLog.E("SizeWidth is called! isNaturalWidth is " + isNaturalWidth);
                // Unlike Size and Size2D, a zero width or height is applied here too, as long as
                // natural width is off.
                originalSize.Width = value;
                if (!isNaturalWidth)
                {
                    base.SizeWidth = value;
                }
            }
        }

        public new float SizeHeight
        {
            get
            {
                return base.SizeHeight;
            }
            set
            {
                TNLog.E("SizeHeight is called! isNaturalWidth is " + isNaturalWidth);
                originalSize.Height = value;
                if (!isNaturalWidth)
                {
                    base.SizeHeight = value;
                }
            }
        }

        /**
         * @brief The isNaturalWidth is an attribute that indicates whether to expand the width of the background Image by TextNaturalSize.
         */
        public bool IsNaturalWidth
        {
            get
            {
                return isNaturalWidth;
            }
            set
            {
                TNLog.D("isNaturalWidth is called! ");

                isNaturalWidth = value;
                if (isNaturalWidth)
                {
                    NaturalWidth();
                }
                else
                {
                    UpdateTextAlignment();
                    // Leaving natural-width mode restores the user size; if none was set this
                    // makes the tooltip 0 x 0 until the next update.
                    base.Size = new Size(originalSize.Width, originalSize.Height, 0);
                    backgroundImage.Size = base.Size;
                }
            }
        }

        /**
         * @brief Shows the Tooltip with partial animation.
         * This method shows Tooltip with partial animation which means content partial animation.
         * @since_tizen 3.0
         * @param[in] millisecond The tooltip hide after this duration
         * @param[in] autoDestroy Indicate whether ToolTips delete the component after animation done or not.
         * @param[in] scaleStartTime The startTime for adjusting tempo of Tooltip's animation for information-accessibility. This should be >= 0ms and < 350ms. Default value : 0
         */
        public void Show(uint millisecond = 0, bool autoDestroy = false, int scaleStartTime = 0)
        {
            isAutoDestroy = autoDestroy;
            // Fixed timings for the show animation; scaleStartTime only delays the scale part so
            // it should stay below the 700 ms opacity duration.
            ShowWithAnimation("Basic", 0, 700, 1f, 1f, "Elastic", scaleStartTime, 600, 0.83f, 1f);

            // Zero means no auto-hide; any other value replaces a running timer.
            if (millisecond != 0)
            {
                CreateTimer(millisecond);
            }
        }

        /**
         * @brief Hide the Tooltip.
         * This method hides Tooltip and ToolTip's hiding can be selected between with animation or without animation.
         * @since_tizen 3.0
         * @param[in] animation Indicates whether tooltip is hidden with animation or without animation
         * @param[in] autoDestroy Indicates whether ToolTips delete the component after animation done or not
         */
        public void Hide(bool animation = true, bool? autoDestroy = null)
        {
            TNLog.D("Hide! " + animation);
            // Without animation the timer is left running and autoDestroy is ignored, so a pending
            // auto-hide can still fire later.
            if (animation == false)
            {
                base.Hide();
            }
            else
            {
                // The timer is dropped first so a timeout cannot start a second hide animation on
                // top of this one.
                if (timer != null)
                {
                    timer.Stop();
                    timer.Tick -= TimerTick;
                    timer.Dispose();
                    timer = null;
                }
                // A null argument keeps the autoDestroy choice made in Show.
                if (autoDestroy != null)
                {
                    isAutoDestroy = (bool)autoDestroy;
                }
                TNLog.D("Visibility is " + Visibility + ", isAutoDestroy is " + isAutoDestroy);
                // Hiding an invisible tooltip is a no-op, so repeated Hide calls do not restart
                // the fade.
                if (Visibility == true)
                {
                    HideWithAnimation("Basic", 0, 250, 1f, 0f, "Out", 0, 850, 1f, 0.99f, isAutoDestroy);
                }
            }
        }
        /**
         * @brief Called when dispose by user
         * @param[in] type DisposeTypes
         * @since_tizen 4.0
         */
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Child views and the timer are only released on explicit disposal; a finalizer path
            // must not touch managed members.
            if (type == DisposeTypes.Explicit)
            {
                //Dispose managed objects.
                // Release your own managed resources here.
                if (timer != null)
                {
                    timer.Stop();
                    timer.Tick -= TimerTick;
                    timer.Dispose();
                    timer = null;
                }
                if (backgroundImage != null)
                {
                    Remove(backgroundImage);
                    backgroundImage.Dispose();
                    backgroundImage = null;
                }
                if (arrowImage != null)
                {
                    Remove(arrowImage);
                    arrowImage.Dispose();
                    arrowImage = null;
                }
                if (iconImage != null)
                {
                    Remove(iconImage);
                    iconImage.Dispose();
                    iconImage = null;
                }
                if (textContent != null)
                {
                    Remove(textContent);
                    textContent.Dispose();
                    textContent = null;
                }
                // Unsubscribes so a direction change cannot reach a disposed tooltip whose child
                // views are null.
                UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
            }
            //Release your own unmanaged resources here.
            // You should not access any managed member here except static instance.
            // because the execution order of Finalizes is non-deterministic.

            base.Dispose(type);
        }
    }
}
