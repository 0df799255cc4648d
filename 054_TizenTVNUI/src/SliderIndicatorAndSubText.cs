/*
 * Builds and styles the two end indicators and the four corner sub-text labels. Indicators live
 * inside lowIndicatorRootView and highIndicatorRootView, which ApplyIndicatorComponents sizes
 * before creating fill-parent children in them. The internal indicatorStyle attribute picks text
 * labels for Text and image views otherwise, and content comes from per-slider overrides first and
 * sliderAttrs second. Each sub-text label is created on trackRootView the first time its string is
 * non-null. It takes alignment from IndicatorTextAttrs, and font, size and colour from a named
 * text style or from IndicatorTextAttrs. Corner labels are anchored at the track root's vertical
 * centre and offset by spaceBetweenTrackAndSubText and SpaceBetweenTrackAndIndicator.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.Control;

namespace Tizen.TV.NUI
{
    public partial class Slider
    {
        /// <summary>
        /// Sizing runs first, so the indicator views created next, which fill their parent, take
        /// the current size as soon as they are added.
        /// </summary>
        private void ApplyIndicatorComponents()
        {
            TNLog.D("apply indicator components");

            UpdateIndicatorRootViewSize();
            UpdateIndicatorComponents();
        }

        /// <summary>
        /// Resolves the indicator type in order: the IndicatorType property value if one was set,
        /// then sliderAttrs.IndicatorType, then Arrow.
        /// </summary>
        private IndicatorTypes CurrentIndicatorType()
        {
            IndicatorTypes curType = IndicatorTypes.Arrow;
            if (indicatorType != null)
            {
                curType = (IndicatorTypes)indicatorType;
            }
            else
            {
                if (sliderAttrs != null)
                {
                    if (sliderAttrs.IndicatorType != null)
                    {
                        curType = (IndicatorTypes)sliderAttrs.IndicatorType;
                    }
                }
            }
            return curType;
        }

        /// <summary>
        /// Reads only the internal indicatorStyle attribute, returning Null when it is unset; no
        /// per-slider override exists for it.
        /// </summary>
        private IndicatorStyle CurrentIndicatorStyle()
        {
            IndicatorStyle curStyle = IndicatorStyle.Null;
            if (sliderAttrs != null)
            {
                if (sliderAttrs.indicatorStyle != null)
                {
                    curStyle = (IndicatorStyle)sliderAttrs.indicatorStyle;
                }
            }
            return curStyle;
        }

        /// <summary>
        /// Text style creates text labels and fills them; any other style, including Null, creates
        /// image views. Views are created once and reused, and views of the other kind are not
        /// removed. Under Null the image views stay empty, because UpdateIndicatorImageURL acts
        /// only for Image.
        /// </summary>
        private void UpdateIndicatorComponents()
        {
            IndicatorStyle curStyle = CurrentIndicatorStyle();
            if (curStyle == IndicatorStyle.Text)
            {
                CreateIndicatorTextView();
                UpdateIndicatorTextAttrs();
                UpdateIndicatorTextContent();
            }
            else
            {
                CreateIndicatorImageView();
                UpdateIndicatorImageURL();
            }
        }

        /// <summary>
        /// Sets indicator images, with the two flags choosing which side to touch. A custom URL
        /// from LowIndicatorImageURL or HighIndicatorImageURL wins; a side without one falls back
        /// to the arrow or sign URL for the current type. For example, with type Sign and only
        /// lowIndicatorImageURL set, the low view gets the custom URL and the high view gets
        /// IndicatorHighSignImageURL. The URL setters turn one flag off so the other side keeps its
        /// image. If the views don't exist yet or the style is not Image, this returns and the
        /// stored URLs apply on a later OnUpdate.
        /// </summary>
        private void UpdateIndicatorImageURL(bool needUpdateLowIndicatorImageURL = true, bool needUpdateHighIndicatorImageURL = true)
        {
            if (lowIndicatorImageView == null || highIndicatorImageView == null || sliderAttrs == null)
            {
                return;
            }
            IndicatorStyle curStyle = CurrentIndicatorStyle();
            if (curStyle != IndicatorStyle.Image)
            {
                return;
            }
            // update customized attribute
            bool updateLowIndicatorImage = false;
            // The custom URL is applied only for a requested side, and the flag records that so
            // the default below cannot overwrite it in the same call.
            if (lowIndicatorImageURL != null && needUpdateLowIndicatorImageURL)
            {
                TNLog.I("lowIndicatorImageURL = " + lowIndicatorImageURL);
                lowIndicatorImageView.ResourceUrl = lowIndicatorImageURL;
                updateLowIndicatorImage = true;
            }
            bool updateHighIndicatorImage = false;
            if (highIndicatorImageURL != null && needUpdateHighIndicatorImageURL)
            {
                TNLog.I("highIndicatorImageURL = " + highIndicatorImageURL);
                highIndicatorImageView.ResourceUrl = highIndicatorImageURL;
                updateHighIndicatorImage = true;
            }

            // update default attribute
            IndicatorTypes curType = CurrentIndicatorType();
            // A default URL is used only when that side was requested and received no custom URL
            // in this call. A null default leaves that side's current image.
            if (curType == IndicatorTypes.Arrow)
            {
                if (sliderAttrs.IndicatorLowArrowImageURL != null && (false == updateLowIndicatorImage) && needUpdateLowIndicatorImageURL)
                {
                    lowIndicatorImageView.ResourceUrl = sliderAttrs.IndicatorLowArrowImageURL;
                }
                if (sliderAttrs.IndicatorHighArrowImageURL != null && (false == updateHighIndicatorImage) && needUpdateHighIndicatorImageURL)
                {
                    highIndicatorImageView.ResourceUrl = sliderAttrs.IndicatorHighArrowImageURL;
                }
            }
            else if (curType == IndicatorTypes.Sign)
            {
                if (sliderAttrs.IndicatorLowSignImageURL != null && (false == updateLowIndicatorImage) && needUpdateLowIndicatorImageURL)
                {
                    lowIndicatorImageView.ResourceUrl = sliderAttrs.IndicatorLowSignImageURL;
                }
                if (sliderAttrs.IndicatorHighSignImageURL != null && (false == updateHighIndicatorImage) && needUpdateHighIndicatorImageURL)
                {
                    highIndicatorImageView.ResourceUrl = sliderAttrs.IndicatorHighSignImageURL;
                }
            }
        }

        /// <summary>
        /// Copies the stored strings into the labels when the style is Text and the labels exist. A
        /// null string leaves the label's previous text, so setting null does not clear it.
        /// </summary>
        private void UpdateIndicatorTextContent()
        {
            IndicatorStyle curStyle = CurrentIndicatorStyle();
            if (curStyle != IndicatorStyle.Text)
            {
                return;
            }
            if (lowIndicatorTextView != null && lowIndicatorText != null)
            {
                lowIndicatorTextView.Text = lowIndicatorText;
            }
            if (highIndicatorTextView != null && highIndicatorText != null)
            {
                highIndicatorTextView.Text = highIndicatorText;
            }
        }

        /// <summary>
        /// Styles both indicator labels, and applies nothing when IndicatorTextAttrs is null, even
        /// if a textStyle is set. Alignment always comes from IndicatorTextAttrs. Font family,
        /// point size and colour come from the named text style when textStyle is set, and from
        /// IndicatorTextAttrs otherwise. A null field leaves the label's current value.
        /// </summary>
        private void UpdateIndicatorTextAttrs()
        {
            if (sliderAttrs == null || lowIndicatorTextView == null || highIndicatorTextView == null)
            {
                return;
            }
            TNLog.D("update indicator text attributes");
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                lowIndicatorTextView.HorizontalAlignment = (Tizen.NUI.HorizontalAlignment)sliderAttrs.IndicatorTextAttrs.HorizontalAlignment;
                highIndicatorTextView.HorizontalAlignment = (Tizen.NUI.HorizontalAlignment)sliderAttrs.IndicatorTextAttrs.HorizontalAlignment;
            }
            else
            {
                // Without an explicit alignment the two labels get mirrored defaults: End for the
                // low label and Begin for the high one.
                lowIndicatorTextView.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.End;
                highIndicatorTextView.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                lowIndicatorTextView.VerticalAlignment = (Tizen.NUI.VerticalAlignment)sliderAttrs.IndicatorTextAttrs.VerticalAlignment;
                highIndicatorTextView.VerticalAlignment = (Tizen.NUI.VerticalAlignment)sliderAttrs.IndicatorTextAttrs.VerticalAlignment;
            }
            // textStyle switches only font, size and colour to the named style lookup; alignment
            // above has already been taken from IndicatorTextAttrs in both cases.
            if (sliderAttrs.textStyle != null)
            {
                UpdateIndicatorTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    lowIndicatorTextView.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                    highIndicatorTextView.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    lowIndicatorTextView.PointSize = (float)sliderAttrs.IndicatorTextAttrs.PointSize;
                    highIndicatorTextView.PointSize = (float)sliderAttrs.IndicatorTextAttrs.PointSize;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    lowIndicatorTextView.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                    highIndicatorTextView.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Looks up font family, size and colour for the named textStyle in its Normal state. The
        /// enlarge and high-contrast flags are passed along and default to false when unset. Only
        /// fields the lookup returns as non-null are applied.
        /// </summary>
        private void UpdateIndicatorTextAttrsWithStyle()
        {
            if (sliderAttrs == null || lowIndicatorTextView == null || highIndicatorTextView == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                return;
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
            string style = sliderAttrs.textStyle;
            TNLog.D("update indicator text attributes with style, style = " + style + ", enlargeState = " + enlargeState + ", highContrastState = " + highContrastState);
            TextAttributes attrText = new TextAttributes();
            attrText = FontStyle.GetAttribute(style, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);

            if (attrText.FontFamily != null)
            {
                lowIndicatorTextView.FontFamily = attrText.FontFamily;
                highIndicatorTextView.FontFamily = attrText.FontFamily;
            }
            if (attrText.PointSize != null)
            {
                lowIndicatorTextView.PointSize = (float)attrText.PointSize;
                highIndicatorTextView.PointSize = (float)attrText.PointSize;
            }
            if (attrText.TextColor != null)
            {
                float r = attrText.TextColor.R;
                float g = attrText.TextColor.G;
                float b = attrText.TextColor.B;
                float a = attrText.TextColor.A;
                lowIndicatorTextView.TextColor = new Color(r, g, b, a);
                highIndicatorTextView.TextColor = attrText.TextColor;
            }
        }

        /// <summary>
        /// Creates each image view once, filling its root view. The root views are created in
        /// Initialize, so this must not run before it.
        /// </summary>
        private void CreateIndicatorImageView()
        {
            if (lowIndicatorImageView == null)
            {
                lowIndicatorImageView = new ImageView
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                lowIndicatorRootView.Add(lowIndicatorImageView);
            }
            if (highIndicatorImageView == null)
            {
                highIndicatorImageView = new ImageView
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                highIndicatorRootView.Add(highIndicatorImageView);
            }
        }

        /// <summary>
        /// Text counterpart of CreateIndicatorImageView, with the same create-once rule and
        /// fill-parent sizing.
        /// </summary>
        private void CreateIndicatorTextView()
        {
            if (lowIndicatorTextView == null)
            {
                lowIndicatorTextView = new TextLabel
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                lowIndicatorRootView.Add(lowIndicatorTextView);
            }
            if (highIndicatorTextView == null)
            {
                highIndicatorTextView = new TextLabel
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                highIndicatorRootView.Add(highIndicatorTextView);
            }
        }

        /// <summary>
        /// Applies all four corners. A corner whose string is still null is skipped and gets no
        /// label.
        /// </summary>
        private void ApplySubText()
        {
            TNLog.D("apply subText");
            ApplyTopLeftSubText();
            ApplyTopRightSubText();
            ApplyBottomLeftSubText();
            ApplyBottomRightSubText();
        }

        /// <summary>
        /// Creates the top-left label on first use, then refreshes its text, style, size and
        /// position. The label is anchored by its bottom-left corner to the centre-left point of
        /// trackRootView, so it sits above the track's centre line. A null strTopLeft returns at
        /// once, leaving any existing label and its text unchanged.
        /// </summary>
        private void ApplyTopLeftSubText()
        {
            TNLog.D("apply subText in TopLeft");
            if (strTopLeft == null)
            {
                return;
            }
            if (textTopLeft == null)
            {
                textTopLeft = new TextLabel();
                trackRootView.Add(textTopLeft);
                textTopLeft.PositionUsesPivotPoint = true;
                textTopLeft.PivotPoint = PivotPoint.BottomLeft;
                textTopLeft.ParentOrigin = ParentOrigin.CenterLeft;
            }
            // Text is reassigned on every call, so a new string replaces the old one on the
            // existing label.
            textTopLeft.Text = strTopLeft;
            UpdateTopLeftTextAttrs();
            UpdateTopLeftTextSizePosition();
        }

        /// <summary>
        /// Same rules as UpdateIndicatorTextAttrs, applied to one label, with Begin as the default
        /// horizontal alignment. It also returns without styling when IndicatorTextAttrs is null.
        /// </summary>
        private void UpdateTopLeftTextAttrs()
        {
            if (sliderAttrs == null || textTopLeft == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                textTopLeft.HorizontalAlignment = (Tizen.NUI.HorizontalAlignment)sliderAttrs.IndicatorTextAttrs.HorizontalAlignment;
            }
            else
            {
                textTopLeft.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                textTopLeft.VerticalAlignment = (Tizen.NUI.VerticalAlignment)sliderAttrs.IndicatorTextAttrs.VerticalAlignment;
            }
            if (sliderAttrs.textStyle != null)
            {
                UpdateTopLeftTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    textTopLeft.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    textTopLeft.PointSize = (float)sliderAttrs.IndicatorTextAttrs.PointSize;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    textTopLeft.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Named-style lookup for the top-left label, following the same rules as
        /// UpdateIndicatorTextAttrsWithStyle.
        /// </summary>
        private void UpdateTopLeftTextAttrsWithStyle()
        {
            if (sliderAttrs == null || textTopLeft == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                return;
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
            string style = sliderAttrs.textStyle;
            TextAttributes attrText = new TextAttributes();
            attrText = FontStyle.GetAttribute(style, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);

            if (attrText.FontFamily != null)
            {
                textTopLeft.FontFamily = attrText.FontFamily;
            }
            if (attrText.PointSize != null)
            {
                textTopLeft.PointSize = (float)attrText.PointSize;
            }
            if (attrText.TextColor != null)
            {
                textTopLeft.TextColor = attrText.TextColor;
            }
        }

        /// <summary>
        /// Sizes the label from SubTextSize if set, otherwise from sliderAttrs.IndicatorSize; the
        /// IndicatorSize property override is not consulted, and with neither set the size is left
        /// as is. The inset uses sliderAttrs.SpaceBetweenTrackAndIndicator, not the Space or
        /// Spacing override. With spaceBetweenTrackAndSubText 8 and a space of 20, the position is
        /// (20, -8). That puts the label's bottom-left corner 8 above the centre line, level with
        /// where bgTrack starts when no override is set.
        /// </summary>
        private void UpdateTopLeftTextSizePosition()
        {
            if (textTopLeft == null || sliderAttrs == null)
            {
                return;
            }

            if (subTextSize != null)
            {
                float width = subTextSize.Width;
                float height = subTextSize.Height;
                textTopLeft.Size2D = new Size2D((int)width, (int)height);
            }
            else
            {
                if (sliderAttrs.IndicatorSize != null)
                {
                    float width = sliderAttrs.IndicatorSize.Width;
                    float height = sliderAttrs.IndicatorSize.Height;
                    textTopLeft.Size2D = new Size2D((int)width, (int)height);
                }
            }

            float verGap = 0;
            if (sliderAttrs.spaceBetweenTrackAndSubText != null)
            {
                verGap = (float)sliderAttrs.spaceBetweenTrackAndSubText;
            }

            float spaceTrackAndIndicator = 0;
            if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
            {
                spaceTrackAndIndicator = (float)sliderAttrs.SpaceBetweenTrackAndIndicator;
            }

            textTopLeft.Position = new Position(spaceTrackAndIndicator, -verGap, 0);
        }

        /// <summary>
        /// Top-right counterpart, anchored by its bottom-right corner to the track root's
        /// centre-right point.
        /// </summary>
        private void ApplyTopRightSubText()
        {
            TNLog.D("apply subText in TopRight");
            if (strTopRight == null)
            {
                return;
            }
            if (textTopRight == null)
            {
                textTopRight = new TextLabel();
                trackRootView.Add(textTopRight);
                textTopRight.PositionUsesPivotPoint = true;
                textTopRight.PivotPoint = PivotPoint.BottomRight;
                textTopRight.ParentOrigin = ParentOrigin.CenterRight;
            }
            textTopRight.Text = strTopRight;
            UpdateTopRightTextAttrs();
            UpdateTopRightTextSizePos();
        }

        /// <summary>
        /// Same styling rules as the top-left label, with End as the default horizontal alignment.
        /// </summary>
        private void UpdateTopRightTextAttrs()
        {
            if (sliderAttrs == null || textTopRight == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                textTopRight.HorizontalAlignment = (Tizen.NUI.HorizontalAlignment)sliderAttrs.IndicatorTextAttrs.HorizontalAlignment;
            }
            else
            {
                textTopRight.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.End;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                textTopRight.VerticalAlignment = (Tizen.NUI.VerticalAlignment)sliderAttrs.IndicatorTextAttrs.VerticalAlignment;
            }
            if (sliderAttrs.textStyle != null)
            {
                UpdateTopRightTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    textTopRight.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    textTopRight.PointSize = (float)sliderAttrs.IndicatorTextAttrs.PointSize;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    textTopRight.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Named-style lookup for the top-right label.
        /// </summary>
        private void UpdateTopRightTextAttrsWithStyle()
        {
            if (sliderAttrs == null || textTopRight == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                return;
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
            string style = sliderAttrs.textStyle;
            TextAttributes attrText = new TextAttributes();
            attrText = FontStyle.GetAttribute(style, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);

            if (attrText.FontFamily != null)
            {
                textTopRight.FontFamily = attrText.FontFamily;
            }
            if (attrText.PointSize != null)
            {
                textTopRight.PointSize = (float)attrText.PointSize;
            }
            if (attrText.TextColor != null)
            {
                textTopRight.TextColor = attrText.TextColor;
            }
        }

        /// <summary>
        /// Sizing matches the top-left label, but the x offset is negated because the anchor is the
        /// right edge. With space 20 and gap 8 the label sits at (-20, -8). In an 880-wide track
        /// root that ends the label at x 860, the far end of bgTrack.
        /// </summary>
        private void UpdateTopRightTextSizePos()
        {
            if (textTopRight == null || sliderAttrs == null)
            {
                return;
            }

            if (subTextSize != null)
            {
                float width = subTextSize.Width;
                float height = subTextSize.Height;
                textTopRight.Size2D = new Size2D((int)width, (int)height);
            }
            else
            {
                if (sliderAttrs.IndicatorSize != null)
                {
                    float width = sliderAttrs.IndicatorSize.Width;
                    float height = sliderAttrs.IndicatorSize.Height;
                    textTopRight.Size2D = new Size2D((int)width, (int)height);
                }
            }

            float verGap = 0;
            if (sliderAttrs.spaceBetweenTrackAndSubText != null)
            {
                verGap = (float)sliderAttrs.spaceBetweenTrackAndSubText;
            }

            float spaceTrackAndIndicator = 0;
            if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
            {
                spaceTrackAndIndicator = (float)sliderAttrs.SpaceBetweenTrackAndIndicator;
            }

            textTopRight.Position = new Position(-spaceTrackAndIndicator, -verGap, 0);
        }

        /// <summary>
        /// Bottom-left counterpart, anchored by its top-left corner to the centre-left point, so it
        /// hangs below the track's centre line.
        /// </summary>
        private void ApplyBottomLeftSubText()
        {
            TNLog.D("apply subText in BottomLeft");
            if (strBottomLeft == null)
            {
                return;
            }
            if (textBottomLeft == null)
            {
                textBottomLeft = new TextLabel();
                trackRootView.Add(textBottomLeft);
                textBottomLeft.PositionUsesPivotPoint = true;
                textBottomLeft.PivotPoint = PivotPoint.TopLeft;
                textBottomLeft.ParentOrigin = ParentOrigin.CenterLeft;
            }
            textBottomLeft.Text = strBottomLeft;
            UpdateBottomLeftTextAttrs();
            UpdateBottomLeftTextSizePos();
        }

        /// <summary>
        /// Begin is the default horizontal alignment here, as for the top-left label.
        /// </summary>
        private void UpdateBottomLeftTextAttrs()
        {
            if (sliderAttrs == null || textBottomLeft == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                textBottomLeft.HorizontalAlignment = (Tizen.NUI.HorizontalAlignment)sliderAttrs.IndicatorTextAttrs.HorizontalAlignment;
            }
            else
            {
                textBottomLeft.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                textBottomLeft.VerticalAlignment = (Tizen.NUI.VerticalAlignment)sliderAttrs.IndicatorTextAttrs.VerticalAlignment;
            }
            if (sliderAttrs.textStyle != null)
            {
                UpdateBottomLeftTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    textBottomLeft.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    textBottomLeft.PointSize = (float)sliderAttrs.IndicatorTextAttrs.PointSize;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    textBottomLeft.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Named-style lookup for the bottom-left label.
        /// </summary>
        private void UpdateBottomLeftTextAttrsWithStyle()
        {
            if (sliderAttrs == null || textBottomLeft == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                return;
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
            string style = sliderAttrs.textStyle;
            TextAttributes attrText = new TextAttributes();
            attrText = FontStyle.GetAttribute(style, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);

            if (attrText.FontFamily != null)
            {
                textBottomLeft.FontFamily = attrText.FontFamily;
            }
            if (attrText.PointSize != null)
            {
                textBottomLeft.PointSize = (float)attrText.PointSize;
            }
            if (attrText.TextColor != null)
            {
                textBottomLeft.TextColor = attrText.TextColor;
            }
        }

        /// <summary>
        /// Here the vertical gap is positive, moving the label down from the centre line: gap 8 and
        /// space 20 give (20, 8).
        /// </summary>
        private void UpdateBottomLeftTextSizePos()
        {
            if (textBottomLeft == null || sliderAttrs == null)
            {
                return;
            }

            if (subTextSize != null)
            {
                float width = subTextSize.Width;
                float height = subTextSize.Height;
                textBottomLeft.Size2D = new Size2D((int)width, (int)height);
            }
            else
            {
                if (sliderAttrs.IndicatorSize != null)
                {
                    float width = sliderAttrs.IndicatorSize.Width;
                    float height = sliderAttrs.IndicatorSize.Height;
                    textBottomLeft.Size2D = new Size2D((int)width, (int)height);
                }
            }

            float verGap = 0;
            if (sliderAttrs.spaceBetweenTrackAndSubText != null)
            {
                verGap = (float)sliderAttrs.spaceBetweenTrackAndSubText;
            }

            float spaceTrackAndIndicator = 0;
            if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
            {
                spaceTrackAndIndicator = (float)sliderAttrs.SpaceBetweenTrackAndIndicator;
            }

            textBottomLeft.Position = new Position(spaceTrackAndIndicator, verGap, 0);
        }

        /// <summary>
        /// Bottom-right counterpart, anchored by its top-right corner to the track root's
        /// centre-right point.
        /// </summary>
        private void ApplyBottomRightSubText()
        {
            TNLog.D("apply subText in BottomRight");
            if (strBottomRight == null)
            {
                return;
            }
            if (textBottomRight == null)
            {
                textBottomRight = new TextLabel();
                trackRootView.Add(textBottomRight);
                textBottomRight.PositionUsesPivotPoint = true;
                textBottomRight.PivotPoint = PivotPoint.TopRight;
                textBottomRight.ParentOrigin = ParentOrigin.CenterRight;
            }
            textBottomRight.Text = strBottomRight;
            UpdateBottomRightTextAttrs();
            UpdateBottomRightTextSizePos();
        }

        /// <summary>
        /// End is the default horizontal alignment, matching the top-right label.
        /// </summary>
        private void UpdateBottomRightTextAttrs()
        {
            if (sliderAttrs == null || textBottomRight == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs == null)
            {
                return;
            }
            if (sliderAttrs.IndicatorTextAttrs.HorizontalAlignment != null)
            {
                textBottomRight.HorizontalAlignment = (Tizen.NUI.HorizontalAlignment)sliderAttrs.IndicatorTextAttrs.HorizontalAlignment;
            }
            else
            {
                textBottomRight.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.End;
            }
            if (sliderAttrs.IndicatorTextAttrs.VerticalAlignment != null)
            {
                textBottomRight.VerticalAlignment = (Tizen.NUI.VerticalAlignment)sliderAttrs.IndicatorTextAttrs.VerticalAlignment;
            }
            if (sliderAttrs.textStyle != null)
            {
                UpdateBottomRightTextAttrsWithStyle();
            }
            else
            {
                if (sliderAttrs.IndicatorTextAttrs.FontFamily != null)
                {
                    textBottomRight.FontFamily = sliderAttrs.IndicatorTextAttrs.FontFamily;
                }
                if (sliderAttrs.IndicatorTextAttrs.PointSize != null)
                {
                    textBottomRight.PointSize = (float)sliderAttrs.IndicatorTextAttrs.PointSize;
                }
                if (sliderAttrs.IndicatorTextAttrs.TextColor != null)
                {
                    textBottomRight.TextColor = sliderAttrs.IndicatorTextAttrs.TextColor;
                }
            }
        }

        /// <summary>
        /// Named-style lookup for the bottom-right label.
        /// </summary>
        private void UpdateBottomRightTextAttrsWithStyle()
        {
            if (sliderAttrs == null || textBottomRight == null)
            {
                return;
            }
            if (sliderAttrs.textStyle == null)
            {
                return;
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
            string style = sliderAttrs.textStyle;
            TextAttributes attrText = new TextAttributes();
            attrText = FontStyle.GetAttribute(style, "Normal", enlargeState, EnlargeType.TextOnly, highContrastState);

            if (attrText.FontFamily != null)
            {
                textBottomRight.FontFamily = attrText.FontFamily;
            }
            if (attrText.PointSize != null)
            {
                textBottomRight.PointSize = (float)attrText.PointSize;
            }
            if (attrText.TextColor != null)
            {
                textBottomRight.TextColor = attrText.TextColor;
            }
        }

        /// <summary>
        /// Both offsets move the label inward from the right anchor and down from the centre line:
        /// gap 8 and space 20 give (-20, 8).
        /// </summary>
        private void UpdateBottomRightTextSizePos()
        {
            if (textBottomRight == null || sliderAttrs == null)
            {
                return;
            }

            if (subTextSize != null)
            {
                float width = subTextSize.Width;
                float height = subTextSize.Height;
                textBottomRight.Size2D = new Size2D((int)width, (int)height);
            }
            else
            {
                if (sliderAttrs.IndicatorSize != null)
                {
                    float width = sliderAttrs.IndicatorSize.Width;
                    float height = sliderAttrs.IndicatorSize.Height;
                    textBottomRight.Size2D = new Size2D((int)width, (int)height);
                }
            }

            float verGap = 0;
            if (sliderAttrs.spaceBetweenTrackAndSubText != null)
            {
                verGap = (float)sliderAttrs.spaceBetweenTrackAndSubText;
            }

            float spaceTrackAndIndicator = 0;
            if (sliderAttrs.SpaceBetweenTrackAndIndicator != null)
            {
                spaceTrackAndIndicator = (float)sliderAttrs.SpaceBetweenTrackAndIndicator;
            }

            textBottomRight.Position = new Position(-spaceTrackAndIndicator, verGap, 0);
        }
    }
}
