/*
 * OnUpdate is the entry point for styling. The first call clones the incoming attributes into
 * tooltipAttrs and derives margin as background width minus text width. Later calls merge only the
 * text color and point size. Each call copies the values set through the public properties into
 * tooltipAttrs, then applies them to the child views created by Initialize (background, text,
 * arrow, and the icon, which is created lazily). It sizes everything either from the text's
 * natural width or from a fixed width, places the arrow, and sets isUpdated so the property
 * setters lay out directly from then on. CreateTimer arms a one-shot hide, and direction changes
 * mirror the text, icon and arrow positions.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    public partial class Tooltip : Control
    {
        /// <summary>
        /// Until this has run once, the public setters only store their values in fields, and those
        /// values are copied into tooltipAttrs here.
        /// </summary>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I("OnUpdate is called! ");

            if (attrs == null) return;
            if (tooltipAttrs == null)
            {
                // Working on a clone means the layout code can rewrite sizes in tooltipAttrs
                // without touching the caller's object. If the clone is not a Tooltip.Attributes,
                // the cast gives null and the update stops.
                tooltipAttrs = attrs.Clone() as Attributes;
                if (tooltipAttrs == null) return;
                this.attrs = tooltipAttrs;
                if (tooltipAttrs.BackgroundAttrs != null && tooltipAttrs.BackgroundAttrs.Size != null
                    && tooltipAttrs.TextAttrs != null && tooltipAttrs.TextAttrs.Size != null)
                {
                    // Example: a background 1000 wide and text 902 wide give margin 98. This
                    // horizontal space around the text is kept when the width is recomputed, both
                    // below and in NaturalWidth.
                    margin = tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.TextAttrs.Size.Width;
                }
            }
            else
            {
                // On later calls only the text color and point size are taken from the new
                // attributes. Every other field of the new attributes is ignored.
                if (attrs as Attributes != null && (attrs as Attributes).TextAttrs != null)
                {
                    if ((attrs as Attributes).TextAttrs.TextColor != null && !(attrs as Attributes).TextAttrs.TextColor.Equals(tooltipAttrs.TextAttrs.TextColor))
                    {
                        tooltipAttrs.TextAttrs.TextColor = (attrs as Attributes).TextAttrs.TextColor;
                    }
                    if ((attrs as Attributes).TextAttrs.PointSize != tooltipAttrs.TextAttrs.PointSize)
                    {
                        tooltipAttrs.TextAttrs.PointSize = (attrs as Attributes).TextAttrs.PointSize;
                    }
                }
            }
            // With neither a control size nor a background size there is nothing to lay out, so
            // the update stops before any child view is touched.
            if (base.Size == null && (tooltipAttrs.BackgroundAttrs == null || tooltipAttrs.BackgroundAttrs.Size == null)) return;
            // An explicit size set through Size, Size2D, SizeWidth or SizeHeight (held in
            // originalSize) replaces the style's background size. This applies only when the
            // control already has a non-zero size and natural width is off.
            if ((base.Size != null && base.Size.Height != 0 && base.Size.Width != 0))
            {
                if (!isNaturalWidth && !originalSize.EqualTo(new Size(0, 0, 0)))
                {
                    if (tooltipAttrs.BackgroundAttrs != null)
                    {
                        tooltipAttrs.BackgroundAttrs.Size = new Size(originalSize.Width, originalSize.Height, 0);
                    }
                }
            }
            TNLog.I("margin: " + margin);

            if (tooltipAttrs.TextAttrs != null && tooltipAttrs.TextAttrs.Size != null)
            {
                // The text box width follows the control width. Example: control width 1000 with
                // margin 98 gives a text width of 902.
                tooltipAttrs.TextAttrs.Size.Width = base.SizeWidth - margin;
            }
            // The string set through Text is carried into the attributes, so the attributes
            // applied by UpdateText hold the current string.
            if (textContent.Text != null && textContent.Text != "" && tooltipAttrs.TextAttrs != null)
            {
                tooltipAttrs.TextAttrs.Text = textContent.Text;
            }

            // An arrow position set through the property overrides the style's position.
            // UpdateArrowImage later reads it back from the attributes.
            if (arrowPosition != null && tooltipAttrs.ArrowAttrs != null)
            {
                tooltipAttrs.ArrowAttrs.ArrowPosition = arrowPosition;
            }
            if (tooltipAttrs.IconAttrs != null)
            {
                // The icon view exists only when the style has icon attributes. Other code treats
                // a null iconImage as meaning no icon.
                CreateIconImage();
            }
            // Icon size and URL set through the properties override the style values before the
            // icon is updated below.
            if (iconSize != null && tooltipAttrs.IconAttrs != null)
            {
                tooltipAttrs.IconAttrs.Size = iconSize;
            }
            if (iconResourceUrl != null && tooltipAttrs.IconAttrs != null)
            {
                tooltipAttrs.IconAttrs.ResourceURL = iconResourceUrl;
            }
            // The order matters. Text is applied first, so NaturalSize reflects the current string
            // and point size when sizing runs. The arrow is placed last, because it reads the
            // background size that NaturalWidth or UpdateTextAlignment just computed.
            UpdateText(tooltipAttrs.TextAttrs);
            UpdateBackgroundImage(tooltipAttrs.BackgroundAttrs);
            UpdateIconImage(tooltipAttrs.IconAttrs);
            if (isNaturalWidth)
            {
                NaturalWidth();
            }
            else
            {
                UpdateTextAlignment();
                UpdateSize();
            }
            UpdateArrowImage(tooltipAttrs.ArrowAttrs);

            // From here on the Text, ArrowPosition and Icon setters update the layout immediately.
            isUpdated = true;
        }

        /// <summary>
        /// uiDirection must be read before CreateArrowImage, because the arrow's anchor corner is
        /// chosen from it.
        /// </summary>
        private void Initialize()
        {
            UIDirectionChangedEvent += OnUIDirectionChangedEvent;

            uiDirection = SystemProperty.Instance.UIDirection;
            CreateBackgroundImage();
            CreateTextContent();
            CreateArrowImage();
        }

        /**
         * @brief The callback function which UIDirection is changed.
         * @param sender A source of event.
         * @param e A parameter for DirectionChangedEventArgs.
         */
        private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs e)
        {
            // Relayout mirrors positions by negating X. Handling the same direction twice would
            // flip things back, so repeated notifications are ignored.
            if (uiDirection == e.ParentUIDirection) return;
            uiDirection = e.ParentUIDirection;

            TNLog.I("UIDirection callback, uiDirection = " + uiDirection);
            RelayoutTextContent();
            RelayoutIconImage();
            RelayoutArrowImage();
        }

        private void CreateBackgroundImage()
        {
            TNLog.D("CreateBackgroundImage! ");
            // The background is resized to the control through FillToParent, and UpdateSize also
            // sets its size explicitly.
            backgroundImage = new ImageView
            {
                Name = "MyBackgroundImageView",
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.Center,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = false
            };
            Add(backgroundImage);
        }

        private void CreateTextContent()
        {
            TNLog.D("CreateTextContent! ");
            // Text wraps instead of being cut with an ellipsis. Its height comes from
            // GetHeightForWidth in AdjustTextHeight.
            textContent = new TextLabel
            {
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                Ellipsis = false,
                MultiLine = true,
                MatchSystemLanguageDirection = true
            };
            Add(textContent);
        }

        private void CreateArrowImage()
        {
            TNLog.D("CreateArrowImage! ");
            // The arrow is anchored at the top-left corner in LTR and the top-right corner in RTL.
            // This is why UpdateArrowPosition negates X for top and bottom arrows in RTL.
            arrowImage = new ImageView
            {
                Name = "MyArrowImageView",
                PivotPoint = uiDirection == UIDirection.LTR ? PivotPoint.TopLeft : PivotPoint.TopRight,
                ParentOrigin = uiDirection == UIDirection.LTR ? ParentOrigin.TopLeft : ParentOrigin.TopRight,
                PositionUsesPivotPoint = true
            };
            Add(arrowImage);
        }

        private void CreateIconImage()
        {
            // Each OnUpdate calls this, so the icon is created once and reused afterwards.
            if (iconImage != null)
            {
                TNLog.D("IconImage is already created! ");
            }
            else
            {
                TNLog.D("CreateIconImage! ");
                iconImage = new ImageView
                {
                    ParentOrigin = uiDirection == UIDirection.LTR ? ParentOrigin.CenterLeft : ParentOrigin.CenterRight,
                    PivotPoint = uiDirection == UIDirection.LTR ? PivotPoint.CenterLeft : PivotPoint.CenterRight,
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                    PositionUsesPivotPoint = true
                };
                // On the path from OnUpdate, tooltipAttrs is already set, so the new view receives
                // its icon attributes before it is added.
                if (tooltipAttrs != null)
                {
                    UpdateIconImage(tooltipAttrs.IconAttrs);
                }
                Add(iconImage);
            }
        }

        /// <summary>
        /// Any running timer is stopped, unhooked and disposed first, so only one pending auto-hide
        /// exists at a time. Show passes its own duration, so the default is used only by callers
        /// that omit it.
        /// </summary>
        private void CreateTimer(uint millisecond = 10000)
        {
            if (timer != null)
            {
                TNLog.D("timer is not null! ");
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
            TNLog.D("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }
        /**
         * @brief The callback function which Timer is setted.
         */
        private bool TimerTick(object source, EventArgs e)
        {
            TNLog.I("Time out callback, Tooltip is hidden! ");

            // The timer is torn down inside its own tick, so a later Hide or Dispose finds timer
            // null and skips it. Returning false tells the timer not to fire again.
            timer.Stop();
            timer.Tick -= TimerTick;
            timer.Dispose();
            timer = null;
            /**< fadeOut */
            HideWithAnimation("Basic", 0, 250, 1f, 0f, "Out", 0, 850, 1f, 0.99f, isAutoDestroy);
            return false;
        }

        private void UpdateBackgroundImage(ImageAttributes attr)
        {
            // A style without background attributes leaves the background view unchanged.
            if (attr == null) return;
            if (attr.Border != null)
            {
                backgroundImage.Border = attr.Border;
            }
            // The URL is assigned only when it differs from the one already on the view.
            if (attr.ResourceURL != null && attr.ResourceURL != backgroundImage.ResourceUrl)
            {
                backgroundImage.ResourceUrl = tooltipAttrs.BackgroundAttrs.ResourceURL;
            }
        }

        private void UpdateIconImage(ImageAttributes attr)
        {
            // The icon is skipped when the style has no icon attributes, because then
            // CreateIconImage was never called.
            if (attr == null || iconImage == null) return;
            if (attr.ResourceURL != null && attr.ResourceURL != iconImage.ResourceUrl)
            {
                iconImage.ResourceUrl = tooltipAttrs.IconAttrs.ResourceURL;
            }
            if (attr.Size != null && !iconImage.Size.EqualTo(attr.Size))
            {
                iconImage.Size = tooltipAttrs.IconAttrs.Size;
            }
            // The icon's X comes from the attributes and is negated in RTL, where the icon is
            // anchored center-right. Example: X 30 becomes 30 in LTR and -30 in RTL.
            if (iconImage.Position != null && !iconImage.Position.X.Equals(attr.Position.X))
            {
                iconImage.Position = uiDirection == UIDirection.LTR ?
                    new Position(tooltipAttrs.IconAttrs.Position.X, 0, 0) :
                    new Position(-tooltipAttrs.IconAttrs.Position.X, 0, 0);
            }
            // Keeps the icon drawn above the background and the other children.
            iconImage.RaiseToTop();
        }

        private void UpdateText(TextAttributes attr)
        {
            if (attr == null) return;
            TNLog.D("UpdateText! ");
            // ApplyAttributes pushes the text attributes onto the label. This is why OnUpdate
            // fills in Text first.
            ApplyAttributes(textContent, attr);
        }

        private void UpdateArrowImage(Attributes.ArrowAttributes attr)
        {
            if (attr == null) return;
            TNLog.D("UpdateArrowImage! ");
            // The arrow size is reassigned only when it differs. UpdateArrowPosition may then swap
            // width and height for side arrows.
            if (attr.Size != null && !arrowImage.Size.EqualTo(attr.Size))
            {
                arrowImage.Size = tooltipAttrs.ArrowAttrs.Size;
            }
            // OnUpdate has already copied any property-set position into the attributes. This
            // adopts that value, or the style's own value, as arrowPosition.
            if (attr.ArrowPosition != null)
            {
                arrowPosition = tooltipAttrs.ArrowAttrs.ArrowPosition;
                UpdateArrowPosition();
            }
            UpdateArrowImageResourceURL();
            arrowImage.RaiseToTop();
        }

        private void UpdateArrowPosition()
        {
            // When arrowRealPosition is set, the arrow's position and size are left as they are.
            if (arrowRealPosition != null)
            {
                TNLog.D("arrowRealPosition is not null, GUI style is invalid.");
            }
            else if (tooltipAttrs == null || tooltipAttrs.BackgroundAttrs == null || tooltipAttrs.BackgroundAttrs.Size == null)
            {
                TNLog.D("tooltipAttrs, tooltipAttrs.BackgroundAttrs or tooltipAttrs.BackgroundAttrs.Size is null.");
            }
            else if (tooltipAttrs.ArrowAttrs == null || tooltipAttrs.ArrowAttrs.Size == null)
            {
                TNLog.D("tooltipAttrs.ArrowAttrs or tooltipAttrs.ArrowAttrs.Size is null.");
            }
            else
            {
                TNLog.D("UpdateArrowPosition: " + arrowPosition + ".");

                // Side arrows use the configured size rotated. Example: a 40 by 20 arrow becomes
                // 20 by 40.
                if (arrowPosition == ArrowImagePosition.LeftCenter ||
                    arrowPosition == ArrowImagePosition.RightCenter)
                {
                    arrowImage.Size = new Size(tooltipAttrs.ArrowAttrs.Size.Height, tooltipAttrs.ArrowAttrs.Size.Width, 0);
                }
                else
                {
                    arrowImage.Size = new Size(tooltipAttrs.ArrowAttrs.Size.Width, tooltipAttrs.ArrowAttrs.Size.Height, 0);
                }

                // Example, BottomCenter: a background 1000 by 116, an arrow 40 by 20 and YOffset
                // 10 give X (1000-40)/2 = 480 and Y 116-20+10 = 106. For top positions Y is
                // -YOffset, which moves the arrow above the top edge.
                float posX = 0, posY = 0;
                switch (arrowPosition)
                {
                    case ArrowImagePosition.TopLeft:
                        {
                            posX = tooltipAttrs.ArrowAttrs.XOffset;
                            posY = -tooltipAttrs.ArrowAttrs.YOffset;
                            break;
                        }
                    case ArrowImagePosition.TopCenter:
                        {
                            posX = (tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.ArrowAttrs.Size.Width) / 2;
                            posY = -tooltipAttrs.ArrowAttrs.YOffset;
                            break;
                        }
                    case ArrowImagePosition.TopRight:
                        {
                            // Example: with XOffset 20, a 40-wide arrow on a 1000-wide background
                            // starts at 1000-40-20 = 940.
                            posX = tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.ArrowAttrs.Size.Width - tooltipAttrs.ArrowAttrs.XOffset;
                            posY = -tooltipAttrs.ArrowAttrs.YOffset;
                            break;
                        }
                    case ArrowImagePosition.BottomLeft:
                        {
                            posX = tooltipAttrs.ArrowAttrs.XOffset;
                            posY = tooltipAttrs.BackgroundAttrs.Size.Height - tooltipAttrs.ArrowAttrs.Size.Height + tooltipAttrs.ArrowAttrs.YOffset;
                            break;
                        }
                    case ArrowImagePosition.BottomCenter:
                        {
                            posX = (tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.ArrowAttrs.Size.Width) / 2;
                            posY = tooltipAttrs.BackgroundAttrs.Size.Height - tooltipAttrs.ArrowAttrs.Size.Height + tooltipAttrs.ArrowAttrs.YOffset;
                            break;
                        }
                    case ArrowImagePosition.BottomRight:
                        {
                            posX = tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.ArrowAttrs.Size.Width - tooltipAttrs.ArrowAttrs.XOffset;
                            posY = tooltipAttrs.BackgroundAttrs.Size.Height - tooltipAttrs.ArrowAttrs.Size.Height + tooltipAttrs.ArrowAttrs.YOffset;
                            break;
                        }
                    case ArrowImagePosition.LeftCenter:
                        {
                            if (uiDirection == UIDirection.LTR)
                            {
                                // The side arrow's X uses the swapped width and a fixed 5.
                                // Example: width 20 and YOffset 3 give -20+3+5 = -12, so 12 of its
                                // 20 pixels stick out past the left edge. In RTL, LeftCenter is
                                // drawn on the right edge instead.
                                posX = -arrowImage.Size.Width + tooltipAttrs.ArrowAttrs.YOffset + 5;
                            }
                            else
                            {
                                posX = tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.ArrowAttrs.YOffset - 5;
                            }
                            // Side arrows are centered vertically with the swapped height.
                            // Example: (116-40)/2 = 38.
                            posY = (tooltipAttrs.BackgroundAttrs.Size.Height - arrowImage.Size.Height) / 2;
                            break;
                        }
                    case ArrowImagePosition.RightCenter:
                        {
                            if (uiDirection == UIDirection.LTR)
                            {
                                posX = tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.ArrowAttrs.YOffset - 5;
                            }
                            else
                            {
                                posX = -arrowImage.Size.Width + tooltipAttrs.ArrowAttrs.YOffset + 5;
                            }
                            posY = (tooltipAttrs.BackgroundAttrs.Size.Height - arrowImage.Size.Height) / 2;
                            break;
                        }
                    default:
                        break;
                }

                // Side arrows are forced to top-left anchoring, because their X was already
                // computed for the current direction. Top and bottom arrows keep the anchor corner
                // set for the direction, so their X is negated in RTL.
                if (arrowPosition == ArrowImagePosition.LeftCenter ||
                    arrowPosition == ArrowImagePosition.RightCenter)
                {
                    arrowImage.PivotPoint = PivotPoint.TopLeft;
                    arrowImage.ParentOrigin = ParentOrigin.TopLeft;

                    arrowImage.Position = new Position(posX, posY, 0);
                }
                else
                {
                    arrowImage.Position = uiDirection == UIDirection.LTR ? new Position(posX, posY, 0) : new Position(-posX, posY, 0);
                }
            }
        }

        private void UpdateArrowImageResourceURL()
        {
            if (tooltipAttrs == null || tooltipAttrs.ArrowAttrs == null)
            {
                TNLog.D("tooltipAttrs or tooltipAttrs.ArrowAttrs is null.");
            }
            else
            {
                TNLog.D("UpdateArrowImageResourceURL.");
                // Slot 2 always goes with an arrow on the left edge and slot 3 with one on the
                // right edge. In RTL, LeftCenter is drawn on the right, so the slots swap. A null
                // slot keeps the image already shown.
                switch (arrowPosition)
                {
                    case ArrowImagePosition.TopCenter:
                    case ArrowImagePosition.TopLeft:
                    case ArrowImagePosition.TopRight:
                        {
                            if (tooltipAttrs.ArrowAttrs.ResourceUrl[1] != null)
                            {
                                arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[1];
                            }
                            break;
                        }
                    case ArrowImagePosition.BottomCenter:
                    case ArrowImagePosition.BottomLeft:
                    case ArrowImagePosition.BottomRight:
                        {
                            if (tooltipAttrs.ArrowAttrs.ResourceUrl[0] != null)
                            {
                                arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[0];
                            }
                            break;
                        }
                    case ArrowImagePosition.LeftCenter:
                        {
                            if (uiDirection == UIDirection.LTR && tooltipAttrs.ArrowAttrs.ResourceUrl[2] != null)
                            {
                                arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[2];
                            }
                            else if (uiDirection == UIDirection.RTL && tooltipAttrs.ArrowAttrs.ResourceUrl[3] != null)
                            {
                                arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[3];
                            }
                            break;
                        }
                    case ArrowImagePosition.RightCenter:
                        {
                            if (uiDirection == UIDirection.LTR && tooltipAttrs.ArrowAttrs.ResourceUrl[3] != null)
                            {
                                arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[3];
                            }
                            else if (uiDirection == UIDirection.RTL && tooltipAttrs.ArrowAttrs.ResourceUrl[2] != null)
                            {
                                arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[2];
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }


        /**
         * @brief This method update the PointSize and Direction with Maximum TextLength and Contents like Alignment.
         * @summary Update Point Size and Direction.
         */
        private void UpdateTextAlignment()
        {
            // The text attributes must carry a Size. Without one, alignment and the height
            // recalculation are skipped.
            if (tooltipAttrs?.TextAttrs?.Size == null) return;
            float textWidth = 0;
            // NaturalSize width is the unwrapped width of the current string. It decides whether
            // the text fits.
            float textStringWidth = textContent.NaturalSize.Width;

            tooltipAttrs.TextAttrs.Size.Height = textContent.NaturalSize.Height;

            // The background height starts at the explicit height if one was given, otherwise at
            // MinHeight. AdjustTextHeight may then raise it.
            if (originalSize.Height != 0)
            {
                tooltipAttrs.BackgroundAttrs.Size.Height = originalSize.Height;
            }
            else
            {
                tooltipAttrs.BackgroundAttrs.Size.Height = tooltipAttrs.MinHeight;
            }

            if (iconImage == null)
            {
                textWidth = tooltipAttrs.TextAttrs.Size.Width;
                // Example: with a text width of 902, a string 1200 wide is start-aligned and
                // wraps. A string 500 wide is centered.
                if (textStringWidth.CompareTo(textWidth) > 0) /**< If text is longer than textWidth, the text is set to Left Middle Position. */
                {
                    textContent.HorizontalAlignment = HorizontalAlignment.Begin;
                    textContent.VerticalAlignment = VerticalAlignment.Center;
                }
                else /**< If text is shorter than textWidth, the text is set to Center Middle Position. */
                {
                    textContent.HorizontalAlignment = HorizontalAlignment.Center;
                    textContent.VerticalAlignment = VerticalAlignment.Center;
                }
                textContent.ParentOrigin = ParentOrigin.Center;
                textContent.PivotPoint = PivotPoint.Center;
            }
            else /**< Existing iconImage requres to Re-calculate the textWidth and textPosition */
            {
                // The icon takes space from the text. Example: text width 902 and icon width 60
                // leave 842. The text X is TextAttrs.Position.X + 60, negated in RTL where the
                // text is anchored center-right.
                textWidth = tooltipAttrs.TextAttrs.Size.Width - iconImage.Size.Width;
                float textPositionWithIcon = tooltipAttrs.TextAttrs.Position.X + iconImage.Size.Width;
                textContent.HorizontalAlignment = HorizontalAlignment.Begin;
                textContent.VerticalAlignment = VerticalAlignment.Center;
                textContent.ParentOrigin = uiDirection == UIDirection.LTR ? ParentOrigin.CenterLeft : ParentOrigin.CenterRight;
                textContent.PivotPoint = uiDirection == UIDirection.LTR ? PivotPoint.CenterLeft : PivotPoint.CenterRight;
                textContent.Position = uiDirection == UIDirection.LTR ? new Position(textPositionWithIcon, 0, 0) : new Position(-textPositionWithIcon, 0, 0);
            }

            // textHeight is a field. AdjustTextHeight refreshes it for a non-zero width, and the
            // label is resized only when its size actually changes.
            AdjustTextHeight(textWidth, textStringWidth);
            Size size = new Size(textWidth, textHeight, 0);
            if (!textContent.Size.EqualTo(size))
            {
                textContent.Size = size;
            }
        }

        private void AdjustTextHeight(float textWidth, float textStringWidth)
        {
            // With zero width, textHeight and the background height keep their previous values.
            if (textWidth == 0)
            {
                return;
            }
            /**< The height of text is created with the heightForOriginalWidth. */
            textHeight = textContent.GetHeightForWidth(textWidth);
            /**< The default height of Tooltips is created with the minHeight + heightForCalculatedWidth - naturalHeight. */
            float calculatedBackgroundHeight = tooltipAttrs.MinHeight + textHeight - textContent.NaturalSize2D.Height;
            /**< Because the bottomHeight is always smaller than or equals to topHeight, userHeight is bigger than bottomHeight. */
            if (calculatedBackgroundHeight > tooltipAttrs.BackgroundAttrs.Size.Height)
            {
                // Example: MinHeight 116, natural height 40 and wrapped height 80 give 156, which
                // replaces 116. An explicit height of 200 stays, because the height is only ever
                // raised.
                tooltipAttrs.BackgroundAttrs.Size.Height = calculatedBackgroundHeight;
            }
        }

        /**
        * @brief This method update the size of the background image with the text attribute.
        * @summary Update background image size.
        */
        private void UpdateSize()
        {
            // Copies the background size computed in tooltipAttrs onto both the background view
            // and the control. The control is resized only when its size differs.
            if (tooltipAttrs?.BackgroundAttrs?.Size == null) return;
            Size size = new Size(tooltipAttrs.BackgroundAttrs.Size.Width, tooltipAttrs.BackgroundAttrs.Size.Height, 0);
            backgroundImage.Size = size;
            if (!base.Size.EqualTo(size))
            {
                base.Size = size;
            }
        }

        /**
         * @brief This method update the PointSize and Direction of the text with Dynamic Width.
         * @summary Update Point Size and Direction.
         */
        private void NaturalWidth()
        {
            TNLog.I("NaturalWidth");

            // Before the first OnUpdate there are no attributes, so the control collapses to 0 by
            // 0. This happens when IsNaturalWidth is set before styling.
            if (tooltipAttrs == null)
            {
                TNLog.I("tooltipAttrs = null");
                base.Size2D = new Size2D(0, 0);
                return;
            }
            // Same height rule as UpdateTextAlignment: the explicit height, else MinHeight.
            if (originalSize.Height != 0)
            {
                tooltipAttrs.BackgroundAttrs.Size.Height = originalSize.Height;
            }
            else
            {
                tooltipAttrs.BackgroundAttrs.Size.Height = tooltipAttrs.MinHeight;
            }
            /**< Dynamically increase the width of the background and update the direction of the textContent to fit width attribute. */
            if (textContent.Text != null && tooltipAttrs?.TextAttrs?.Size != null)
            {
                // Example: TextMaxLength 902 and margin 98. A 1200-wide string is capped at 902,
                // wraps, and gives a background 1000 wide, or 1060 with a 60-wide icon. A 400-wide
                // string gives a background 498 wide, or 558 with the icon.
                float textWidth = textContent.NaturalSize.Width;
                textHeight = textContent.NaturalSize2D.Height;
                if (textWidth.CompareTo(tooltipAttrs.TextMaxLength) > 0)
                {
                    AdjustTextHeight(tooltipAttrs.TextMaxLength, textWidth);
                    Size size = new Size(tooltipAttrs.TextMaxLength, textHeight, 0);
                    if (!textContent.Size.EqualTo(size))
                    {
                        textContent.Size = size;
                    }
                    tooltipAttrs.BackgroundAttrs.Size.Width = margin + tooltipAttrs.TextMaxLength;
                    if (tooltipAttrs.IconAttrs?.Size != null)
                    {
                        tooltipAttrs.BackgroundAttrs.Size.Width = margin + tooltipAttrs.TextMaxLength + tooltipAttrs.IconAttrs.Size.Width;
                    }
                }
                else
                {
                    // This replaces the text size in the attributes with the natural size. The
                    // next OnUpdate resets the width to the control width minus margin.
                    tooltipAttrs.TextAttrs.Size = new Size(textWidth, textHeight, 0);
                    if (!(textContent.Size.Width).Equals(tooltipAttrs.TextAttrs.Size.Width))
                    {
                        textContent.Size = new Size(tooltipAttrs.TextAttrs.Size.Width, textHeight, 0);
                    }
                    /**< Update the background size with the specific text size */
                    tooltipAttrs.BackgroundAttrs.Size.Width = margin + textWidth;
                    if (tooltipAttrs.IconAttrs?.Size != null)
                    {
                        tooltipAttrs.BackgroundAttrs.Size.Width = margin + textWidth + tooltipAttrs.IconAttrs.Size.Width;
                    }
                }
                // The control is resized before the text is anchored. The icon branch positions
                // the text exactly as UpdateTextAlignment does.
                UpdateSize();
                if (iconImage == null)
                {
                    /**< Update the TextAlignment to Center-Center */
                    textContent.HorizontalAlignment = HorizontalAlignment.Center;
                    textContent.VerticalAlignment = VerticalAlignment.Center;
                    textContent.ParentOrigin = ParentOrigin.Center;
                    textContent.PivotPoint = PivotPoint.Center;
                }
                else
                {
                    /**< Re-calculate textContent position and direction with iconImage */
                    float textPositionWithIcon = tooltipAttrs.TextAttrs.Position.X + iconImage.Size.Width;
                    textContent.HorizontalAlignment = HorizontalAlignment.Begin;
                    textContent.VerticalAlignment = VerticalAlignment.Center;
                    textContent.ParentOrigin = uiDirection == UIDirection.LTR ? ParentOrigin.CenterLeft : ParentOrigin.CenterRight;
                    textContent.PivotPoint = uiDirection == UIDirection.LTR ? PivotPoint.CenterLeft : PivotPoint.CenterRight;
                    textContent.Position = uiDirection == UIDirection.LTR ? new Position(textPositionWithIcon, 0, 0) : new Position(-textPositionWithIcon, 0, 0);
                }
            }
        }

        /**
         * @brief This method is called when uiDirection is changed.
         */
        private void RelayoutTextContent()
        {
            // Only start-aligned text beside an icon needs mirroring. Centered text is anchored at
            // the control's center, which direction does not change.
            if (textContent != null && textContent.HorizontalAlignment == HorizontalAlignment.Begin)
            {
                if (iconImage != null)
                {
                    // Start-aligned text is anchored to the start edge of the new direction, and
                    // End-aligned text to the left regardless of the new direction.
                    textContent.ParentOrigin = uiDirection == UIDirection.LTR ? ParentOrigin.CenterLeft : ParentOrigin.CenterRight;
                    textContent.PivotPoint = uiDirection == UIDirection.LTR ? PivotPoint.CenterLeft : PivotPoint.CenterRight;
                    if (textContent.Position != null)
                    {
                        // The anchor moves to the other side, so X is negated to keep the same
                        // distance from it. Example: 90 becomes -90.
                        textContent.Position = new Position(-textContent.Position.X, textContent.Position.Y, 0);
                    }
                }
            }
            else if (textContent != null && textContent.HorizontalAlignment == HorizontalAlignment.End)
            {
                if (iconImage != null)
                {
                    textContent.ParentOrigin = ParentOrigin.CenterLeft;
                    textContent.PivotPoint = PivotPoint.CenterLeft;
                    if (textContent.Position != null)
                    {
                        textContent.Position = new Position(-textContent.Position.X, textContent.Position.Y, 0);
                    }
                }
            }
        }

        /**
         * @brief This method is called when uiDirection is changed.
         */
        private void RelayoutIconImage()
        {
            if (iconImage != null && iconImage.Position != null)
            {
                // The icon is mirrored the same way: X is negated and the anchor moves to the
                // start edge of the new direction.
                iconImage.Position = new Position(-iconImage.Position.X, iconImage.Position.Y, 0);
                iconImage.ParentOrigin = uiDirection == UIDirection.LTR ? ParentOrigin.CenterLeft : ParentOrigin.CenterRight;
                iconImage.PivotPoint = uiDirection == UIDirection.LTR ? PivotPoint.CenterLeft : PivotPoint.CenterRight;
            }
        }

        /**
         * @brief This method is called when uiDirection is changed.
         */
        private void RelayoutArrowImage()
        {
            if (arrowImage == null) return;
            float posX = 0f, posY = 0f;
            switch (arrowPosition)
            {
                // Side arrows are recomputed from the attributes with the formulas in
                // UpdateArrowPosition. Their image slots swap as in UpdateArrowImageResourceURL.
                // Missing attributes leave X or Y at 0.
                case ArrowImagePosition.LeftCenter:
                    arrowImage.ParentOrigin = ParentOrigin.TopLeft;
                    arrowImage.PivotPoint = PivotPoint.TopLeft;
                    if (uiDirection == UIDirection.LTR && tooltipAttrs?.ArrowAttrs?.ResourceUrl[2] != null)
                    {
                        arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[2];
                    }
                    else if (uiDirection == UIDirection.RTL && tooltipAttrs?.ArrowAttrs?.ResourceUrl[3] != null)
                    {
                        arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[3];
                    }
                    if (uiDirection == UIDirection.LTR && tooltipAttrs?.ArrowAttrs != null)
                    {
                        // This uses the arrow's current size, which UpdateArrowPosition already
                        // swapped for side arrows.
                        posX = -arrowImage.Size.Width + tooltipAttrs.ArrowAttrs.YOffset + 5;
                    }
                    else if (uiDirection == UIDirection.RTL && tooltipAttrs?.BackgroundAttrs?.Size != null && tooltipAttrs?.ArrowAttrs != null)
                    {
                        posX = tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.ArrowAttrs.YOffset - 5;
                    }
                    if (tooltipAttrs?.BackgroundAttrs?.Size != null)
                    {
                        posY = (tooltipAttrs.BackgroundAttrs.Size.Height - arrowImage.Size.Height) / 2;
                    }
                    break;
                case ArrowImagePosition.RightCenter:
                    arrowImage.ParentOrigin = ParentOrigin.TopLeft;
                    arrowImage.PivotPoint = PivotPoint.TopLeft;
                    if (uiDirection == UIDirection.LTR && tooltipAttrs?.ArrowAttrs?.ResourceUrl[3] != null)
                    {
                        arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[3];
                    }
                    else if (uiDirection == UIDirection.RTL && tooltipAttrs?.ArrowAttrs?.ResourceUrl[2] != null)
                    {
                        arrowImage.ResourceUrl = tooltipAttrs.ArrowAttrs.ResourceUrl[2];
                    }
                    if (uiDirection == UIDirection.LTR && tooltipAttrs?.BackgroundAttrs?.Size != null && tooltipAttrs?.ArrowAttrs != null)
                    {
                        posX = tooltipAttrs.BackgroundAttrs.Size.Width - tooltipAttrs.ArrowAttrs.YOffset - 5;
                    }
                    else if (uiDirection == UIDirection.RTL && tooltipAttrs?.ArrowAttrs != null)
                    {
                        posX = -arrowImage.Size.Width + tooltipAttrs.ArrowAttrs.YOffset + 5;
                    }
                    if (tooltipAttrs?.BackgroundAttrs?.Size != null)
                    {
                        posY = (tooltipAttrs.BackgroundAttrs.Size.Height - arrowImage.Size.Height) / 2;
                    }
                    break;
                default:
                    // Top and bottom arrows move to the new direction's top corner and have X
                    // mirrored. Example: 480 becomes -480, and Y is kept. With no position, both X
                    // and Y are 0.
                    arrowImage.ParentOrigin = uiDirection == UIDirection.LTR ? ParentOrigin.TopLeft : ParentOrigin.TopRight;
                    arrowImage.PivotPoint = uiDirection == UIDirection.LTR ? PivotPoint.TopLeft : PivotPoint.TopRight;
                    if (arrowImage.Position != null)
                    {
                        posX = -arrowImage.Position.X;
                        posY = arrowImage.Position.Y;
                    }
                    break;
            }
            // Every branch ends here with one assignment of the computed position.
            arrowImage.Position = new Position(posX, posY, 0);
        }
    }
}
