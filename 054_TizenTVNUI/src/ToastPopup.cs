/*
 * Shows a short text message over a background image and hides it when a timer expires. Initialize
 * builds the two child views and subscribes to direction changes. OnUpdate, given a
 * ToastPopup.Attributes, settles the popup size, applies text and background, then either fits the
 * width to the text or clamps the size to MinSize2D and aligns the label. The size setters record
 * the requested size in originalSize and pass it on only while natural width is off, so
 * IsNaturalWidth can switch back to it later. Show starts the show animation and a one-shot timer
 * whose tick runs the hide animation, forwarding the auto-destroy flag.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    // ToastPopup
    /// <include file="../namespaces.xml" path="namespace/class[@name="ToastPopup"]/*" />
    public class ToastPopup : Control
    {
        /// <summary>
        /// Child views and the hide timer are created here and released in Dispose when disposal is
        /// explicit.
        /// </summary>
        private Tizen.NUI.BaseComponents.TextLabel textContent = null;
        private Tizen.NUI.BaseComponents.ImageView backgroundImage = null;
        private Timer timer = null;

        /// <summary>
        /// Holds the last attribute set passed to OnUpdate; the layout helpers read and change its
        /// Size in place.
        /// </summary>
        ToastPopup.Attributes toastPopupAttrs = null;

        /// <summary>
        /// Becomes true after the first full OnUpdate; until then the Text setter changes only the
        /// label.
        /// </summary>
        private bool isUpdated = false;
        private bool isAutoDestroy = false;

        // Handle UIDirection
        private UIDirection uiDirection = UIDirection.Locale;
        // Support "NaturalWidth" attribute
        private bool isNaturalWidth = false;
        /// <summary>
        /// Last size asked for through the Size, Size2D, SizeWidth or SizeHeight setters, kept so
        /// it can be restored when natural width is turned off.
        /// </summary>
        private Size originalSize = new Size(0, 0, 0);
        /// <summary>
        /// Public constructor without specifying member
        /// </summary>
        public ToastPopup()
        {
            // When a caller writes `new ToastPopup()`, C# overload resolution picks this
            // constructor over the one with an optional parameter.
            TNLog.I("Initalize ToastPopup by null! ");
            Initialize();
        }

        /// <summary>
        /// Public constructor without specifying member
        /// </summary>
        /// <param name="attrs">Accepts the ToastPopup Attributes object</param>
        public ToastPopup(Attributes attrs = null) : base(attrs)
        {
            // Builds the popup from an attribute set; a null argument is passed on to the base as
            // it is.
            TNLog.D("Initalize ToastPopup by Attributes! ");
            Initialize();
        }

        /// <summary>
        /// Public constructor without specifying member
        /// </summary>
        /// <param name="style">Accepts the ToastPopup style name

        public ToastPopup(string style) : base(style)
        {
            // Builds the popup from a named style handled by the base Control.
            TNLog.D("Initalize ToastPopup by style! ");
            Initialize();
        }
        /// <summary>
        /// Static factory returning an instance built by the parameterless constructor.
        /// </summary>
        static ToastPopup CreateInstance()
        {
            return new ToastPopup();
        }

        /// <summary>
        /// Content text property
        /// </summary>
        public string Text
        {
            get => textContent.Text;
            set
            {
                TNLog.I("Text string is called! ");
                // The label changes at once. The attribute copy is updated only after the first
                // OnUpdate, so a later attribute apply does not overwrite this text.
                textContent.Text = value;

                if(isUpdated)
                {
                    if (toastPopupAttrs?.TextAttrs != null)
                    {
                        // After the text changes, the width is refitted (natural width) or the
                        // label is re-measured for alignment, since either result depends on the
                        // text's natural width.
                        toastPopupAttrs.TextAttrs.Text = value;
                        // ToastPopup's size should be changed appropriatly after changing the toast Text 
                        if (isNaturalWidth)
                            NaturalWidth();
                        else
                            UpdateTextAlignment();
                    }
                }
            }
        }
        /// <summary>
        /// Size2D property
        /// </summary>
        public new Size2D Size2D
        {
            get => base.Size2D;
            set
            {
                // The requested size is always recorded. It reaches the base only when natural
                // width is off and the size is not 0x0, so a zero size never shrinks the popup.
                originalSize = new Size(value.Width, value.Height, 0f);
                if (!isNaturalWidth && !originalSize.EqualTo(new Size(0, 0, 0)))
                    base.Size2D = value;
            }
        }
        /// <summary>
        /// Size property
        /// </summary>
        public new Size Size
        {
            get => base.Size;
            set
            {
                // Same rule as Size2D: an all-zero Size is remembered but not applied.
                originalSize = value;
                if (!isNaturalWidth && !originalSize.EqualTo(new Size(0, 0, 0)))
                    base.Size = value;
            }
        }
        /// <summary>
        /// SizeWidth property
        /// </summary>
        public new float SizeWidth
        {
            get => base.SizeWidth;
            set
            {
                // Unlike Size and Size2D, the single-dimension setters have no zero check; only
                // natural width blocks them.
                originalSize.Width = value;
                if (!isNaturalWidth)
                    base.SizeWidth = value;
            }
        }
        /// <summary>
        /// SizeHeight property
        /// </summary>
        public new float SizeHeight
        {
            get => base.SizeHeight;
            set
            {
                originalSize.Height = value;
                if (!isNaturalWidth)
                    base.SizeHeight = value;
            }
        }
        // Support "NaturalWIdth" attribute
        /// <summary>
        /// IsNaturalWidth property
        /// </summary>
        public bool IsNaturalWidth
        {
            get => isNaturalWidth;
            set
            {
                // Turning natural width off restores originalSize directly on the base and then
                // realigns the label if a size is known. Turning it on refits the width to the
                // text instead.
                isNaturalWidth = value;
                if (!isNaturalWidth)
                {
                    base.Size = new Size(originalSize.Width, originalSize.Height, 0);
                }
                if (isNaturalWidth)
                {
                    NaturalWidth();
                }
                else if (toastPopupAttrs?.Size != null)
                {
                    UpdateTextAlignment();
                }
            }
        }

        /// <summary>
        /// 팝업을 노출 후 설정한 time이 지나면 팝업을 화면에서 사라지게 합니다. (자동 적용)
        /// </summary>
        public void Show(uint millisecond, bool autoDestroy = false)
        {
            // The timer starts right after the show animation begins, so the given duration counts
            // from the start of the show, not its end.
            isAutoDestroy = autoDestroy;
            ShowWithAnimation("Basic", 0, 700, 0.5f, 1.0f, "Elastic", 0, 700, 0.97f, 1.0f);
            CreateTimer(millisecond);
        }

        // Purge owned (deletable, disposable) objects
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated Dispose calls return here. Owned children and the timer are released only
            // for explicit disposal, before the base cleans up.
            if (disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
                if (backgroundImage != null)
                {
                    Remove(backgroundImage);
                    backgroundImage.Dispose();
                    backgroundImage = null;
                }
                if (textContent != null)
                {
                    Remove(textContent);
                    textContent.Dispose();
                    textContent = null;
                }

                // To quit UiDirection event which tied in on initalizing
                UIDirectionChangedEvent -= OnUIDirectionChangedEvent;

            }

            base.Dispose(type);
        }

        /// <summary>
        /// When component OnUpdate occurs, it is called first.
        /// </summary>
        /// <param name="attrs">Attribute set by user.</param>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I("OnUpdate is called! ");
            // Attribute sets of any other type become null here and end the update without any
            // change.
            toastPopupAttrs = attrs as Attributes;

            if (toastPopupAttrs == null)
            {
                TNLog.I("toastPopupAttrs is null! ");
                return;
            }

            // When size of toast Popup is not set as user's request, it will set as default size
            if (base.Size == null && toastPopupAttrs.Size == null)
            {
                // With neither an actual size nor an attribute size, nothing is applied; text and
                // background also wait for a later update.
                return;
            }
            else if (base.Size != null && toastPopupAttrs.Size == null)
            {
                // The popup's current size becomes the attribute size, so the clamp and alignment
                // below have something to work with.
                toastPopupAttrs.Size = new Size(base.Size.Width, base.Size.Height, 0);
            }
            // When size is set as a default value, initial value sets firstly by nui code
            // (Height = 82px, Width= 326f)
            // Following code distinguishes this case
            else if (base.Size != null && base.Size.Height != 0f && base.Size.Width != 0f)
            {
                // Support "NaturalWidth" attribute.
                if (!isNaturalWidth && !base.Size.EqualTo(originalSize) && !originalSize.EqualTo(new Size(0, 0, 0)))
                {
                    // This branch runs only when the attribute size is already set. A non-zero
                    // originalSize that differs from the actual size replaces the attribute size,
                    // so a size set through the setters wins over the attribute default.
                    toastPopupAttrs.Size = new Size(originalSize.Width, originalSize.Height, 0);
                }
            }
            // Copying the label's current text into TextAttrs first means applying TextAttrs keeps
            // the text set through the Text property.
            if (textContent.Text != null && toastPopupAttrs.TextAttrs != null)
            {
                toastPopupAttrs.TextAttrs.Text = textContent.Text;
            }

            UpdateText(toastPopupAttrs.TextAttrs);
            UpdateBackgroundImage(toastPopupAttrs.BackgroundAttrs);

            // support "NaturalWidth" attribute
            if (isNaturalWidth)
            {
                // Natural width sizes the popup from the text; otherwise the attribute size is
                // clamped to MinSize2D and the label is aligned inside it.
                NaturalWidth();
            }
            else
            {
                UpdateSize();
                UpdateTextAlignment();
            }

            // From now on the Text setter also updates toastPopupAttrs and re-lays out the popup.
            isUpdated = true;
        }

        private void Initialize()
        {
            // The background is added before the text, so the label comes later in child order and
            // sits above the image.
            CreateBackgroundImage();
            CreateTextContent();

            // To accept UiDirection from OS.
            UIDirectionChangedEvent += OnUIDirectionChangedEvent;
            // The starting direction is read from the system, and later changes come through the
            // event handler.
            uiDirection = SystemProperty.Instance.UIDirection;
        }

        private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs e)
        {
            // Repeated notifications with the same direction are ignored; a change is stored and
            // logged.
            if (uiDirection == e.ParentUIDirection)
            {
                return;
            }

            uiDirection = e.ParentUIDirection;
            TNLog.I("UIDirection callback, uiDirection = " + uiDirection.ToString());
        }

        private void CreateBackgroundImage()
        {
            // The background fills the popup on both axes and is centred, so it follows every size
            // change without being resized by hand.
            backgroundImage = new Tizen.NUI.BaseComponents.ImageView
            {
                Name = "MyBackgroundImageView",
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = true,
            };

            Add(backgroundImage);
        }

        private void CreateTextContent()
        {
            // The label is centred in the popup; its size is set later by UpdateTextAlignment or
            // NaturalWidth.
            textContent = new Tizen.NUI.BaseComponents.TextLabel
            {
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                MatchSystemLanguageDirection = true,
            };

            Add(textContent);
        }

        private void CreateTimer(uint millisecond = 3000)
        {
            // An existing timer is disposed first, so calling Show again restarts the countdown
            // rather than running two timers.
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            TNLog.I("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        private bool TimerTick(object source, EventArgs e)
        {
            TNLog.I("Time out callback, dispose ToastPopup itself! ");
            // The timer is stopped, unsubscribed and released before the hide animation starts, so
            // the tick runs once. Returning false also tells the timer not to repeat.
            timer.Stop();
            timer.Tick -= TimerTick;
            timer.Dispose();
            timer = null;

            HideWithAnimation("Basic", 0, 200, 1.0f, 0.5f, "Out", 0, 200, 1.0f, 0.95f, isAutoDestroy);

            return false;
        }

        private void UpdateBackgroundImage(ImageAttributes attr)
        {
            if (attr == null)
                return;

            // Only non-null border and URL values are applied; a null in the attributes leaves the
            // image as it is.
            if (attr.Border != null)
            {
                backgroundImage.Border = attr.Border;
            }

            if (attr.ResourceURL != null)
            {
                // The URL is reassigned only when it differs, so an update with the same URL
                // leaves the loaded resource untouched.
                if (attr.ResourceURL != backgroundImage.ResourceUrl)
                    backgroundImage.ResourceUrl = toastPopupAttrs.BackgroundAttrs.ResourceURL;
            }
        }

        private void UpdateText(TextAttributes attr)
        {
            if (attr == null)
                return;

            // Every text setting in the attribute set, including Text, goes to the label through
            // the shared Control helper.
            Control.ApplyAttributes(textContent, attr);
        }

        private void UpdateTextAlignment()
        {
            // Text width adjust
            float toastWidth = toastPopupAttrs.Size.Width - (toastPopupAttrs.LeftMargin + toastPopupAttrs.RightMargin);
            // The label gets the popup width minus both margins. With the default 44 and 44
            // margins and a 600 wide popup, the label is 512 wide.
            textContent.Size = new Size(toastWidth, toastPopupAttrs.Size.Height, 0);

            // Text wider than the label (natural width over 512 in that example) starts at the
            // beginning edge; shorter text is centred. Both cases stay vertically centred.
            if (textContent.NaturalSize.Width > toastWidth)
            {
                textContent.HorizontalAlignment = HorizontalAlignment.Begin;
                textContent.VerticalAlignment = VerticalAlignment.Center;
            }
            else
            {
                textContent.HorizontalAlignment = HorizontalAlignment.Center;
                textContent.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        private void UpdateSize()
        {
            TNLog.I("UpdateSize");
            // The attribute size is raised in place to at least MinSize2D. With the default
            // 326x130, a 200x100 size becomes 326x130, while 600x150 stays as it is.
            toastPopupAttrs.Size.Width = toastPopupAttrs.Size.Width < toastPopupAttrs.MinSize2D.Width ? toastPopupAttrs.MinSize2D.Width : toastPopupAttrs.Size.Width;
            toastPopupAttrs.Size.Height = toastPopupAttrs.Size.Height < toastPopupAttrs.MinSize2D.Height ? toastPopupAttrs.MinSize2D.Height : toastPopupAttrs.Size.Height;

            Size size = new Size(toastPopupAttrs.Size.Width, toastPopupAttrs.Size.Height, 0f);
            // The base size is written only when it differs, so an unchanged size does not trigger
            // another resize.
            if (!base.Size.EqualTo(size))
                base.Size = size;
        }

        // support NaturalWitdh attribute
        private void NaturalWidth()
        {
            if (toastPopupAttrs == null)
            {
                TNLog.I("toastPopupAttrs = null");
                // Without attributes there is no text layout to fit, so the popup is collapsed to
                // 0x0.
                base.Size2D = new Size2D(0, 0);
                return;
            }

            // The width is the text's natural width plus both margins. For example, 300 + 44 + 44
            // = 388. For 100 wide text the result is 188, and UpdateSize then raises it to the 326
            // minimum.
            float naturalToastWidth = textContent.NaturalSize.Width + toastPopupAttrs.LeftMargin + toastPopupAttrs.RightMargin;

            // An empty result or a width already equal to the computed value ends the call without
            // another layout pass.
            if (naturalToastWidth == 0 || toastPopupAttrs.Size.Width == naturalToastWidth)
                return;

            toastPopupAttrs.Size.Width = naturalToastWidth;
            UpdateSize();

            // Text width adjust
            textContent.Size = new Size(textContent.NaturalSize.Width, toastPopupAttrs.Size.Height, 0);
            textContent.HorizontalAlignment = HorizontalAlignment.Center;
            textContent.VerticalAlignment = VerticalAlignment.Center;
        }

        /// <summary>
        /// Attribute definition for extension
        /// </summary>
        public new class Attributes : Control.Attributes
        {
            /// <summary>
            /// Toast popup Size
            /// </summary>
            public Size Size = null;
            /// <summary>
            /// Image attributes
            /// </summary>
            public ImageAttributes BackgroundAttrs = null;
            /// <summary>
            /// text attributes
            /// </summary>
            public TextAttributes TextAttrs = null;
            /// <summary>
            /// Default side margins of 44 each, taken out of the popup width around the text.
            /// </summary>
            public float LeftMargin = 44f;
            public float RightMargin = 44f;
            /// <summary>
            /// Lower bound applied by UpdateSize to both width and height.
            /// </summary>
            public Size2D MinSize2D = new Size2D(326, 130);

            /// <summary>
            /// the construct without parameter.
            /// </summary>
            public Attributes() { }

            /// <summary>
            /// The constructor with a parameter.
            /// </summary>
            /// <param name="attrs">The animation attributes.</param>
            public Attributes(ToastPopup.Attributes attrs) : base(attrs)
            {
                // A null source leaves the defaults: no size, no nested attributes, margins of 44
                // and a 326x130 minimum.
                if (attrs == null)
                {
                    return;
                }
                //assign Size
                if (attrs.Size != null)
                {
                    // The size is rebuilt as a new Size from the source's width and height, with
                    // depth 0, so changing the copy's Size in place, as UpdateSize does, leaves
                    // the source unchanged.
                    Size = new Size(attrs.Size.Width, attrs.Size.Height, 0f);
                }


                if (attrs.BackgroundAttrs != null)
                {
                    // Background and text attributes take the nested Clone result. The `as` cast
                    // yields null if that result is not of the expected type.
                    BackgroundAttrs = attrs.BackgroundAttrs.Clone() as ImageAttributes;
                }

                if (attrs.TextAttrs != null)
                {
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }

                LeftMargin = attrs.LeftMargin;
                RightMargin = attrs.RightMargin;

                if (attrs.MinSize2D != null)
                {
                    // MinSize2D is rebuilt from width and height; a null in the source keeps the
                    // 326x130 default.
                    MinSize2D = new Size2D(attrs.MinSize2D.Width, attrs.MinSize2D.Height);
                }

            }

            public override Control.Attributes Clone()
            {
                // Copies through the copy constructor above and returns the result typed as the
                // base Control.Attributes.
                return new Attributes(this);
            }
        }
    }
}
