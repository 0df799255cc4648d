/*
 * Provides extension helpers for NUI text labels and a two-label view that swaps its text
 * presentation on focus. The extensions set label width, turn marquee-style auto-scrolling on or
 * off, add an outline, and map a style string to a font family, pixel size and text color. The
 * style lookups all use the part of the string after its last underscore. ToggleTextLabel holds an
 * unfocused and a focused label that share text and style. Callers must call OnFocused and
 * OnUnfocused to swap which label shows, and only the focused label ever scrolls.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.ViewPlugin
{
    public static class TextLabelExtension
    {
        /// <summary>
        /// Base scroll speed in pixels per second; StartAutoScroll scales it up by the gap so one
        /// loop takes about the same time as the text alone would.
        /// </summary>
        private static readonly float INITIAL_SPEED = 50.0F;
        /// <summary>
        /// Blank space in pixels between the end of the text and its repeat while scrolling; it is
        /// also added to the width in the speed formula.
        /// </summary>
        private static readonly float SCROLL_GAP = 50.0F;
        // Common Method
        public static void UpdateWidthWithLimit(this TextLabel self, float limit)
        {
            // NaturalSize2D is integer based, so the label gets the full text width unless that
            // width exceeds the limit. For example, natural 300 with limit 250 gives 250, while
            // natural 180 stays 180.
            int width = self.NaturalSize2D.Width;
            self.SizeWidth = width > limit ? limit : width;
        }

        public static void StartAutoScroll(this TextLabel self)
        {
            if(SystemProperty.Instance.Enlarge || SystemProperty.Instance.HighContrast)
            { //Do not allow AutoScroll feature when the user sets font Enlarge or HighContrast.
                return;
            }
            // Scrolling starts only when the text overflows the assigned width and is not already
            // running. That guard also stops the Relayout handler from being attached twice.
            if (self.SizeWidth < self.NaturalSize2D.Width && self.EnableAutoScroll == false)
            {
                float width = self.NaturalSize2D.Width;
                // For a text width of 200, (200 + 50) / 200 * 50 = 62.5, and the int cast
                // truncates it to 62. A wider text gives a speed closer to 50. A zero natural
                // width can't reach here, since SizeWidth would have to be negative.
                float speed = (width + SCROLL_GAP) / width * INITIAL_SPEED;

                // A loop count of zero makes the text scroll repeatedly rather than a fixed number
                // of times, with a one second pause before each loop.
                self.AutoScrollLoopCount = 0;
                self.AutoScrollLoopDelay = 1.0F;
                self.AutoScrollSpeed = (int)speed;
                self.AutoScrollGap = SCROLL_GAP;
                self.EnableAutoScroll = true;
                // Each relayout reruns StartAutoScroll through ScrollCheckCallback, so a later
                // size or text change that makes the text fit stops the scroll in the branch
                // below.
                self.Relayout += ScrollCheckCallback;
            }
            else if (self.SizeWidth >= self.NaturalSize2D.Width && self.EnableAutoScroll == true)
            {
                self.AutoScrollStopMode = AutoScrollStopMode.Immediate;
                self.EnableAutoScroll = false;
                self.Relayout -= ScrollCheckCallback;
            }
        }

        public static void StopAutoScroll(this TextLabel self)
        {
            // Immediate stop mode ends the scroll at once instead of letting the current loop
            // finish. This is also called from OnUnfocused, even when scrolling never started.
            self.AutoScrollStopMode = AutoScrollStopMode.Immediate;
            self.EnableAutoScroll = false;
            self.Relayout -= ScrollCheckCallback;
        }

        /// <summary>
        /// This is the Relayout handler attached while a label scrolls. It lets the scroll state
        /// follow size changes without the caller calling StartAutoScroll again.
        /// </summary>
        private static void ScrollCheckCallback(object sender, EventArgs args)
        {
            TextLabel label = sender as TextLabel;
            if (label == null)
            {
                FSLogger.Error("sender is not textLabel");
                return;
            }
            // The call can take either branch of StartAutoScroll. It does nothing when neither
            // condition holds, and it returns early when Enlarge or HighContrast has been switched
            // on since.
            label.StartAutoScroll();
        }

        public static void ApplyOutstroke(this TextLabel self)
        {
            // The map is disposed when the using block ends, after it has been assigned to
            // Outline.
            using(PropertyMap outline = new PropertyMap())
            {
                outline.Add("color", new PropertyValue(Utility.Hex2Color(0x223036, 0.25f)));
                outline.Add("width", new PropertyValue(1));
                self.Outline = outline;
            }
        }

        /// <summary>
        /// The three lookups below throw for an unknown sub-type, and an exception thrown partway
        /// leaves the label with only some of its properties changed. The widget flag reaches only
        /// the color lookup.
        /// </summary>
        public static void BindStyle(this TextLabel self, string type, bool widget = false)
        {
            self.FontFamily = GetFontFamily(type);
            self.PixelSize = GetPixelSize(type);
            self.TextColor = GetTextColor(type, widget);
        }

        public static string GetFontFamily(string type)
        {
            // Everything after the last underscore selects the case, so "LABEL_TITLE1" gives
            // "TITLE1". A string with no underscore gives LastIndexOf -1, so the whole string is
            // used, and a null type throws NullReferenceException.
            string subType = type.Substring(type.LastIndexOf('_') + 1);
            switch (subType)
            {
                case "EMPTYSEARCH":
                    return "QuavilorOneUI_300";
                case "TITLE1":
                case "BODY1":
                case "CALLOUT2":
                case "CAPTION":
                    return "QuavilorOneUI_400";
                case "TITLE2":
                case "BODY3":
                case "CALLOUT1":
                    return "QuavilorOneUI_600";
                default:
                    throw new Exception($"There is no such TextFont whose type is {type}");
            }
        }

        public static Color GetTextColor(string type, bool widget = false)
        {
            string subType = type.Substring(type.LastIndexOf('_') + 1);
            // Alpha is resolved before the white check, so an unknown sub-type throws even when
            // the text would be white.
            float alpha = GetTextColorAlpha(subType);

            // && binds tighter than ||, so the text is white when the type contains "WHITE", when
            // high contrast is on, or when IsTheWall is set and the label is not a widget. In that
            // last case only, widget = true falls through to the normal colors.
            if (type.Contains("WHITE") || SystemProperty.Instance.HighContrast || FSSystemProperty.IsTheWall && !widget)
            {
                return Utility.Hex2Color(0xffffff, alpha);
            }
            else
            {
                switch (subType)
                {
                    case "EMPTYSEARCH":
                    case "TITLE2":
                    case "CALLOUT1":
                    case "BODY3":
                    case "CALLOUT2":
                    case "CAPTION":
                        // In theme mode these sub-types take the theme color as a whole, so the
                        // alpha from GetTextColorAlpha is not applied to them. BODY1 and TITLE1
                        // keep their fixed colors regardless.
                        return VPGUIDef.IS_THEME_MODE ? VPGUIDef.THEME_COLOR : Utility.Hex2Color(0x262626, alpha);
                    case "BODY1":
                        return Utility.Hex2Color(0x262626, alpha);
                    case "TITLE1":
                        return Utility.Hex2Color(0x000000, alpha);
                    default:
                        throw new Exception($"There is no such TextFont whose type is {type}");
                }
            }

        }

        public static float GetPixelSize(string type)
        {
            // Uses the same sub-type extraction as GetFontFamily, so a string accepted by one of
            // the lookups is accepted by the others.
            string subType = type.Substring(type.LastIndexOf('_') + 1);
            switch (subType)
            {
                case "TITLE1": return VPGUIDef.FontSize(52);
                case "TITLE2":  // SOP_ARO 5.5" Title 2
                case "BODY1":   // SOP_ARO 5.0" List Title.
                    return VPGUIDef.FontSize(30);
                case "BODY3":   // SOP_ARO 4.3" List Title
                    return VPGUIDef.FontSize(24);
                case "CALLOUT1": return VPGUIDef.FontSize(26);
                case "CALLOUT2": return VPGUIDef.FontSize(22);
                case "CAPTION":
                    return VPGUIDef.FontSize(20);
                case "EMPTYSEARCH":
                    return VPGUIDef.FontSize(35);
                default:
                    throw new Exception($"There is no such TextFont whose type is {type}");
            }
        }

        private static float GetTextColorAlpha(string subType)
        {
            // CAPTION is handled before the switch and never reaches its default. For example,
            // "LIST_CAPTION" yields 0.8 alpha, BODY3 and CALLOUT2 yield 0.9, and the other known
            // types are fully opaque.
            if(subType.Equals("CAPTION"))
            {
                return 0.8f;
            }
            switch (subType)
            {
                case "EMPTYSEARCH":
                case "TITLE1":
                case "BODY1":
                case "TITLE2":
                case "CALLOUT1":
                    return 1.0f;
                case "BODY3":
                case "CALLOUT2":
                    return 0.9f;
                default:
                    throw new Exception($"There is no such TextFont whose type is {subType}");
            }
        }

        internal static void OnTextRelayout(object sender, EventArgs args)
        {
        }

        internal static string FixRTLText(string text)
        {
            // Prefixes U+200F, the Unicode right-to-left mark, so a string that starts with
            // neutral or left-to-right characters is still laid out right to left.
            return "\u200F" + text;
        }

        internal static string FixLTRText(string text)
        {
            // Prefixes U+200E, the Unicode left-to-right mark, the mirror of FixRTLText for
            // left-to-right text inside right-to-left content.
            return "\u200E" + text;
        }
    }

    /// <summary>
    /// ToggleText includes two TextLabel, focusedLabel and unfocusedLabel, to toggle text by focus status.
    /// When focused, we set focusLabel's size and scrolling state for focus UX.
    /// When unfocused, we set unfocusLabel's size for normal text UX.
    /// </summary>
    internal class ToggleTextLabel : View
    {
        /// <summary>
        /// Stays visible while unfocused and fills the parent on both axes, so the parent's size
        /// decides its layout.
        /// </summary>
        private TextLabel unfocusedLabel = new TextLabel();
        /// <summary>
        /// Shown only while focused. It is the only label that scales and auto-scrolls.
        /// </summary>
        private TextLabel focusedLabel = new TextLabel();
        /// <summary>
        /// This flag and the two below record whether OnTextRelayout is attached. Their setters
        /// return early when the value doesn't change, so repeated sets don't add or remove the
        /// handler again.
        /// </summary>
        private bool autoAlignment = false;
        private bool autoAlignmentHorizontalForFocuslabel = false;
        private bool autoAlignmentHorizontalForUnfocuslabel = false;
        private Vector3 scaleRatio = new Vector3(1f, 1f, 1f);

        public ToggleTextLabel()
        {
            unfocusedLabel.PositionUsesPivotPoint = true;
            unfocusedLabel.PivotPoint = PivotPoint.Center;
            unfocusedLabel.ParentOrigin = ParentOrigin.Center;
            unfocusedLabel.WidthResizePolicy = ResizePolicyType.FillToParent;
            unfocusedLabel.HeightResizePolicy = ResizePolicyType.FillToParent;
            Add(unfocusedLabel);

            focusedLabel.PositionUsesPivotPoint = true;
            focusedLabel.PivotPoint = PivotPoint.Center;
            focusedLabel.ParentOrigin = ParentOrigin.Center;
            // A factor of 1 with SizeRelativeToParent matches the parent width, and UseNaturalSize
            // lets the height follow the text. ScaleRatio later shrinks this factor to make up for
            // the scale.
            focusedLabel.SizeModeFactor = new Vector3(1f, 1f, 1f);
            focusedLabel.WidthResizePolicy = ResizePolicyType.SizeRelativeToParent;
            focusedLabel.HeightResizePolicy = ResizePolicyType.UseNaturalSize;
            Add(focusedLabel);
            // Starts hidden, so the view looks unfocused until OnFocused is called.
            focusedLabel.Hide();
        }

        public ToggleTextLabel(string text):this()
        {
            this.unfocusedLabel.Text = text;
            this.focusedLabel.Text = text;
        }

        public string Text
        {
            get
            {
                // Both labels always get the same text, so reading from the unfocused label alone
                // is enough.
                return unfocusedLabel.Text;
            }

            set
            {
                unfocusedLabel.Text = value;
                focusedLabel.Text = value;
            }
        }

        public float UnfocusedPixelSize
        {
            get
            {
                return unfocusedLabel.PixelSize;
            }

            set
            {
                unfocusedLabel.PixelSize = value;
            }
        }

        public float FocusedPixelSize
        {
            get
            {
                return focusedLabel.PixelSize;
            }

            set
            {
                focusedLabel.PixelSize = value;
            }
        }

        public Vector3 ScaleRatio
        {
            get
            {
                return scaleRatio;
            }
            set
            {
                this.scaleRatio = value;
                focusedLabel.Scale = this.scaleRatio;
                // The inverse factor cancels the scale. With X = 1.25 the relative width becomes
                // 0.8 of the parent, and after scaling by 1.25 it shows at the full parent width.
                // A zero component makes the factor infinite under float division.
                focusedLabel.SizeModeFactor = new Vector3(1f / this.scaleRatio.X, 1f / this.scaleRatio.Y, 1f / this.scaleRatio.Z);
                //keep focused label size.
                if (this.focusedLabel.WidthResizePolicy == ResizePolicyType.UseAssignedSize)
                {
                    // An assigned width doesn't use SizeModeFactor, so the width itself is divided
                    // by X instead. The division is applied to whatever width is current on every
                    // set.
                    this.focusedLabel.SizeWidth = this.focusedLabel.SizeWidth / this.scaleRatio.X;
                }

            }
        }

        public bool MultiLine
        {
            get
            {
                return unfocusedLabel.MultiLine;
            }

            set
            {
                unfocusedLabel.MultiLine = value;
                focusedLabel.MultiLine = value;
            }
        }

        /// <summary>
        /// The method needs to be called where component is focused.
        /// </summary>
        public void OnFocused()
        {
            unfocusedLabel.Hide();
            focusedLabel.Show();
            // The label is shown before StartAutoScroll checks its size, so the check sees the
            // focused label's current width.
            focusedLabel.StartAutoScroll();
        }

        /// <summary>
        /// The method needs to be called where component is unfocused.
        /// </summary>
        public void OnUnfocused()
        {
            unfocusedLabel.Show();
            focusedLabel.Hide();
            // Stopping immediately resets the marquee, so the next focus starts from the beginning
            // of the text.
            focusedLabel.StopAutoScroll();
        }

        /// <summary>
        /// The method needs to be called where we start to scroll focused text's scroll when focused.
        /// </summary>
        public void StartAutoScroll()
        {
            focusedLabel.StartAutoScroll();
        }

        /// <summary>
        /// The method needs to be called where we stop to scroll focused text's scroll when focused.
        /// </summary>
        public void StopAutoScroll()
        {
            focusedLabel.StopAutoScroll();
        }

        public float FocusSizeWidth
        {
            get
            {
                return focusedLabel.SizeWidth;
            }

            set
            {
                focusedLabel.WidthResizePolicy = ResizePolicyType.UseAssignedSize;
                // The focused label is scaled by ScaleRatio.X, so dividing here makes the visible
                // width equal the requested value. For example, 330 at scale 1.1 becomes 300
                // before scaling.
                focusedLabel.SizeWidth = value / ScaleRatio.X;
            }
        }

        public float UnfocusSizeWidth
        {
            get
            {
                return unfocusedLabel.SizeWidth;
            }

            set
            {
                unfocusedLabel.WidthResizePolicy = ResizePolicyType.UseAssignedSize;
                // No scale applies to the unfocused label, so the value is used as given.
                unfocusedLabel.SizeWidth = value;
            }
        }

        public new ResizePolicyType WidthResizePolicy
        {
            get
            {
                // The setter stores FitToChildren on the container when natural size is requested,
                // so the getter reads the child policy to report UseNaturalSize back.
                if (unfocusedLabel.WidthResizePolicy == ResizePolicyType.UseNaturalSize)
                {
                    return ResizePolicyType.UseNaturalSize;
                }
                // other case
                return base.WidthResizePolicy;
            }

            set
            {
                if (value == ResizePolicyType.UseNaturalSize ||
                    value == ResizePolicyType.FitToChildren)
                {
                    // The container fits its children while both labels size to their text, so the
                    // view takes the natural width of the text.
                    base.WidthResizePolicy = ResizePolicyType.FitToChildren;
                    unfocusedLabel.WidthResizePolicy = ResizePolicyType.UseNaturalSize;
                    focusedLabel.WidthResizePolicy = ResizePolicyType.UseNaturalSize;
                }
                else
                {
                    base.WidthResizePolicy = value;
                    // The container takes the given policy, and the labels go back to the
                    // constructor's layout: the unfocused label fills it, and the focused label
                    // sizes relative to it through the ScaleRatio factor.
                    unfocusedLabel.WidthResizePolicy = ResizePolicyType.FillToParent;
                    focusedLabel.WidthResizePolicy = ResizePolicyType.SizeRelativeToParent;
                }
            }
        }

        public new ResizePolicyType HeightResizePolicy
        {
            get
            {
                if (unfocusedLabel.HeightResizePolicy == ResizePolicyType.UseNaturalSize)
                {
                    return ResizePolicyType.UseNaturalSize;
                }
                // other case
                return base.HeightResizePolicy;
            }

            set
            {
                // Mirrors WidthResizePolicy: natural size or FitToChildren makes the container fit
                // its children and both labels use their natural height, while any other value
                // goes back to the constructor's parent-relative layout.
                if (value == ResizePolicyType.UseNaturalSize ||
                    value == ResizePolicyType.FitToChildren)
                {
                    base.HeightResizePolicy = ResizePolicyType.FitToChildren;
                    unfocusedLabel.HeightResizePolicy = ResizePolicyType.UseNaturalSize;
                    focusedLabel.HeightResizePolicy = ResizePolicyType.UseNaturalSize;
                }
                else
                {
                    base.HeightResizePolicy = value;
                    unfocusedLabel.HeightResizePolicy = ResizePolicyType.FillToParent;
                    focusedLabel.HeightResizePolicy = ResizePolicyType.SizeRelativeToParent;
                }
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get
            {
                return unfocusedLabel.VerticalAlignment;
            }
            set
            {
                unfocusedLabel.VerticalAlignment = value;
                focusedLabel.VerticalAlignment = value;
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return unfocusedLabel.HorizontalAlignment;
            }
            set
            {
                unfocusedLabel.HorizontalAlignment = value;
                focusedLabel.HorizontalAlignment = value;
            }
        }

        public bool AutoAlignment
        {
            get
            {
                return autoAlignment;
            }
            set
            {
                if (value == autoAlignment)
                    return;

                if (value)
                {
                    // This flag and the two per-label flags below attach the same handler
                    // independently, so they are separate subscriptions on the same label events.
                    unfocusedLabel.Relayout += TextLabelExtension.OnTextRelayout;
                    focusedLabel.Relayout += TextLabelExtension.OnTextRelayout;
                }
                else
                {
                    unfocusedLabel.Relayout -= TextLabelExtension.OnTextRelayout;
                    focusedLabel.Relayout -= TextLabelExtension.OnTextRelayout;
                }
                autoAlignment = value;
            }
        }

        public bool AutoAlignmentHorizontalForFocuslabel
        {
            get
            {
                return autoAlignmentHorizontalForFocuslabel;
            }
            set
            {
                if (value == autoAlignmentHorizontalForFocuslabel)
                    return;

                if (value)
                {
                    focusedLabel.Relayout += TextLabelExtension.OnTextRelayout;
                }
                else
                {
                    focusedLabel.Relayout -= TextLabelExtension.OnTextRelayout;
                }
                autoAlignmentHorizontalForFocuslabel = value;
            }
        }

        public bool AutoAlignmentHorizontalForUnfocuslabel
        {
            get
            {
                return autoAlignmentHorizontalForUnfocuslabel;
            }
            set
            {
                if (value == autoAlignmentHorizontalForUnfocuslabel)
                    return;

                if (value)
                {
                    unfocusedLabel.Relayout += TextLabelExtension.OnTextRelayout;
                }
                else
                {
                    unfocusedLabel.Relayout -= TextLabelExtension.OnTextRelayout;
                }
                autoAlignmentHorizontalForUnfocuslabel = value;
            }
        }

        public void BindStyle(string style)
        {
            // Both labels get the same style with the widget flag false. An unknown style can
            // throw after the unfocused label has already been partly styled.
            unfocusedLabel.BindStyle(style);
            focusedLabel.BindStyle(style);
        }

        public Color TextColor {
            get { return unfocusedLabel.TextColor; }
            set
            {
                unfocusedLabel.TextColor = value;
                focusedLabel.TextColor = value;
            }
        }

        public string FontFamily
        {
            get { return unfocusedLabel.FontFamily; }
            set
            {
                unfocusedLabel.FontFamily = value;
                focusedLabel.FontFamily = value;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Child labels are released only on explicit disposal, after their relayout handler
            // has been detached. The base class is disposed in every case.
            if (type == DisposeTypes.Explicit)
            {
                unfocusedLabel.Relayout -= TextLabelExtension.OnTextRelayout;
                focusedLabel.Relayout -= TextLabelExtension.OnTextRelayout;
                EraseUtil.DisposeAndErase(ref unfocusedLabel);
                EraseUtil.DisposeAndErase(ref focusedLabel);
            }
            base.Dispose(type);
        }
    }
}
