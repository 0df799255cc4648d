using System;
using System.Collections.Generic;
using System.ComponentModel;
using FluxView = Tizen.TV.FLUX.Component.Component;
using NUILog = Tizen.Log;
using NUIColor = Tizen.NUI.Color;
using NUIExtents = Tizen.NUI.Extents;
using NUIPropertyMap = Tizen.NUI.PropertyMap;
using NUIPropertyValue = Tizen.NUI.PropertyValue;
using NUISize2D = Tizen.NUI.Size2D;
using NUIVector2 = Tizen.NUI.Vector2;
using NUIView = Tizen.NUI.BaseComponents.View;
using TextLabel = Tizen.NUI.BaseComponents.TextLabel;
using HorizontalAlignment = Tizen.NUI.HorizontalAlignment;
using VerticalAlignment = Tizen.NUI.VerticalAlignment;
using VerticalLineAlignment = Tizen.NUI.VerticalLineAlignment;
using LineWrapMode = Tizen.NUI.LineWrapMode;
using DisposeTypes = Tizen.NUI.DisposeTypes;
using TVConfig = Tizen.TV.UIFW.UIConfig.UIConfig;
using ThemeHelper = Tizen.TV.UIFW.UIConfig.ThemeHelper;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A Textbox component is used to represent text like notifications, descriptions, UI elements, etc.
    /// The application can define WidthSize, Width, and Text. <br />
    /// This should be used to avoid the overlapping and the trimming issue. <br />
    ///
    /// <code>
    /// [C#]
    /// TextBox textbox = new TextBox() { Text = "description" };
    /// textbox.WidthSize = 5;
    /// </code> <br />
    /// </summary>
    public partial class TextBox : Component
    {
        /// <summary> brief = For OverFlowOption, if Text is overflow, text will be adjusted by the TextLabel component itself.</summary>
        /// <since_tizen> 4 </since_tizen>
        public const int OverFlowOption1 = 1;

        /// <summary> brief = For OverFlowOption, The font size of the text can be reduced so that the current textbox height can be maintained. </summary>
        /// <since_tizen> 4 </since_tizen>
        public const int OverFlowOption2 = 2;

        /// <summary> brief = For OverFlowOption, if TextBox has overflow, it changes row in TextBox </summary>
        /// <since_tizen> 4 </since_tizen>
        public const int OverFlowOption3 = 3;

        /// <summary> brief = When focused state, this Textbox scrolls. </summary>
        /// <since_tizen> 4 </since_tizen>
        public const int OverFlowOption4 = 4;

        /// <summary> brief = Textbox will scroll automatically, but It stops scrolling, when focus is lost and when textbox's focus is gained, It start scrolling again </summary>
        /// <since_tizen> 4 </since_tizen>
        public const int OverFlowOption5 = 5;

        /// <summary>
        /// Specifies whether or not autoHorizontalAlignment will be applied programmatically
        /// </summary>
        public bool AutoHorizontalAlignmentEnabled { get; set; } = false;

        private TextLabel textLabel = null;
        private int userPointSize = Constant.T32;
        private int overflowOption = OverFlowOption1;
        private bool userSetflag = false;
        private int userDefaultHeight = 0;
        private int userDefaultWidth = 0;
        private string themeTextColorPreset = "CP_Info1100";
        private string themeTextColorChip = null;
        private NUIExtents unitPadding = new NUIExtents(0, 0, 0, 0);
        private bool isMap = false;
        private bool isTextEnlarge = true;
        private readonly Dictionary<string, object> propertyDic = new Dictionary<string, object>();
        private bool underlineEnabled = false;
        private float underlineThickness = 1f;
        private bool isTextAlwaysAlignRight = false;
        private bool isTextAlwaysAlignLeft = false;
        private bool isOutstrokeOn = false;
        private string themeOutstrokeColorPreset = "CP_Stroke210";
        private string themeOutstrokeColorChip = null;
        private NUIColor outstrokeColor = NUIColor.Transparent;
        private float outstrokeWidth = Constant.OutStrokeWidth;
        private static PerformanceTracker performanceTracker = null;

        /// <summary>
        /// Creates a TextBox with the given preset.
        /// </summary>
        /// <param name="preset">preset name</param>
        /// <since_tizen> 4 </since_tizen>
        public TextBox(string preset = "C_TextBoxSingleLine_01")
            : base(PerformanceTracker.Start(performanceTracker = new PerformanceTracker(), preset, PerformanceTracker.TRACING_LEVEL.ALWAYS), null)
        {
            PerformanceTracker.Stop(performanceTracker, this);
            performanceTracker = null;
            // Zero minimum and maximum sizes mean no clamping in the wrap size calculation.
            MinimumUnitSize = new UnitSize(0, 0);
            MaximumUnitSize = new UnitSize(0, 0);
            InitTextLabelProperty();
        }

        /// <summary>
        /// HorizontalAlign of textLabel.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// TextBox textBox = new TextBox();
        /// textBox.HorizontalAlign = NUI.HorizontalAlignment.Begin;
        /// </code>
        /// </example>
        public HorizontalAlignment HorizontalAlign
        {
            // Before any text is set this reads the parked value; InitTextLabelProperty seeds this
            // key, so the cast has something to read.
            get
            {
                if (GetTextLabel() == null)
                {
                    return (HorizontalAlignment)propertyDic[TextBoxConstants.HORIZONTALALIGNMENT];
                }
                else
                {
                    return GetTextLabel().HorizontalAlignment;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.HORIZONTALALIGNMENT, value);
            }
        }

        /// <summary>
        /// VerticalAlign of textLabel.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// TextBox textBox = new TextBox();
        /// textBox.VerticalAlign = NUI.VerticalAlignment.Center;
        /// </code>
        /// </example>
        public VerticalAlignment VerticalAlign
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return (VerticalAlignment)propertyDic[TextBoxConstants.VERTICALALIGNMENT];
                }
                else
                {
                    return GetTextLabel().VerticalAlignment;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.VERTICALALIGNMENT, value);
            }
        }

        /// <summary>
        /// Set TextColor of textLabel.
        /// </summary>
        /// <remarks>
        /// Textcolor of textLabel changes.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// NUIColor textColor = textBox.TextColor;
        /// textBox.TextColor = new NUIColor(0, 0, 0, 255);
        /// </code>
        /// </example>
        public NUIColor TextColor
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return NUIColor.Black;
                }
                else
                {
                    return GetTextLabel().TextColor;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.TEXTCOLOR, value);
            }
        }

        /// <summary>
        /// Sets ShadowColor of textLabel.
        /// </summary>
        /// <remarks>
        /// ShadowColor of textLabel changes.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// NUIColor shadowColor = textBox.ShadowColor;
        /// textBox.ShadowColor = new NUIColor(0, 0, 0, 100);
        /// </code>
        /// </example>
        public NUIColor ShadowColor
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return NUIColor.Black;
                }
                else
                {
                    return (NUIColor)GetTextLabel().ShadowColor;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.SHADOWCOLOR, value);
            }
        }

        /// <summary>
        /// Sets ShadowOffset of textLabel.
        /// </summary>
        /// <remarks>
        /// ShadowOffset of textLabel changes.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// NUIVector2 shadowOffset = Textbox.ShadowOffset;
        /// Textbox.ShadowOffset = new NUIVector2(0, 10);
        /// </code>
        /// </example>
        public NUIVector2 ShadowOffset
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return new NUIVector2(0, 0);
                }
                else
                {
                    return GetTextLabel().ShadowOffset;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.SHADOWOFFSET, value);
            }
        }

        /// <summary>
        /// Sets OutStrokeColor of textLabel.
        /// </summary>
        /// <remarks>
        /// OutStrokeColor of textLabel changes.
        /// </remarks>
        /// <since_tizen> 6 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.OutStrokeColor = new NUIColor(0, 0, 0, 100);
        /// </code>
        /// </example>
        [Obsolete("OutStrokeColor is deprecated, please use ThemeOutStrokeColorPreset or ThemeOutStrokeColorChip instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public NUIColor OutStrokeColor { get; set; }

        /// <summary>
        /// Sets outStrokeWidth of textLabel as float value.
        /// </summary>
        /// <remarks>
        /// outStrokeWidth of textLabel changes.
        /// </remarks>
        /// <since_tizen> 6 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.OutStrokeWidth = 1;
        /// </code>
        /// </example>
        public float OutStrokeWidth
        {
            get => outstrokeWidth;
            // Any outline setter turns the outline on; nothing shown here turns it off again.
            set
            {
                outstrokeWidth = value;
                isOutstrokeOn = true;
                UpdateOutstrokeColorChip();
            }
        }

        /// <summary>
        /// Sets outStrokeColorPreset as string value.
        /// </summary>
        /// <remarks>
        /// outStrokeColorPreset of textLabel changes.
        /// </remarks>
        /// <since_tizen> 6 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.OutStrokeColorPreset = "CP_Color";
        /// </code>
        /// </example>
        public string ThemeOutStrokeColorPreset
        {
            get => themeOutstrokeColorPreset;
            set
            {
                themeOutstrokeColorPreset = value;
                isOutstrokeOn = true;
                UpdateOutstrokeColorChip();
            }
        }

        /// <summary>
        /// Sets outStrokeColorChip as string value.
        /// </summary>
        /// <remarks>
        /// outStrokeColorChip of textLabel changes.
        /// </remarks>
        /// <since_tizen> 6 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.OutStrokeColorChip = "CI_Color";
        /// </code>
        /// </example>
        public string ThemeOutStrokeColorChip
        {
            get => themeOutstrokeColorChip;
            set
            {
                themeOutstrokeColorChip = value;
                isOutstrokeOn = true;
                UpdateOutstrokeColorChip();
            }
        }

        /// <summary>
        /// Control the delay in loop auto scroll.
        /// </summary>
        /// <remarks>
        /// AutoScrollLoopDelay of textLabel changes.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.AutoScrollLoopDelay = 2;
        /// </code>
        /// </example>
        public float AutoScrollLoopDelay
        {
            get
            {
                // The key is seeded by InitTextLabelProperty, so reading before any text is set
                // returns 1.0f unless it was overwritten.
                if (GetTextLabel() == null)
                {
                    return (float)propertyDic[TextBoxConstants.AUTOSCROLLLOOPDELAY];
                }
                else
                {
                    return GetTextLabel().AutoScrollLoopDelay;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.AUTOSCROLLLOOPDELAY, value);
            }
        }

        /// <summary>
        /// Lines count of textLabel.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// int lineNum = textBox.LineCount;
        /// </code>
        /// </example>
        public int LineCount
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return 0;
                }
                else
                {
                    return GetTextLabel().LineCount;
                }
            }
        }

        /// <summary>
        /// Sets OverFlowOption of Textbox.
        /// </summary>
        /// <remarks>
        /// OverFlowOption changes.
        /// OverFlowOption1 =  1
        /// OverFlowOption3 =  3
        /// OverFlowOption4 =  4
        /// OverFlowOption5 =  5
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.OverflowOption = 1;
        /// </code>
        /// </example>
        public int OverflowOption
        {
            get
            {
                return overflowOption;
            }

            set
            {
                overflowOption = value;
                SetOverflowOption(overflowOption);
            }
        }

        /// <summary>
        /// Sets the terminal delay before starting the next loop.
        /// </summary>
        /// <remarks> AutoScrollLoopCount of textLabel changes. </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.AutoScrollLoopCount = 2;
        /// </code>
        /// </example>
        public int AutoScrollLoopCount
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return 0;
                }
                else
                {
                    return GetTextLabel().AutoScrollLoopCount;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.AUTOSCROLLLOOPCOUNT, value);
            }
        }

        /// <summary>
        /// Set whether the text should scroll automatically.<br />
        /// </summary>
        /// <remarks>
        /// If a text is longer than the control width and overflowOption is set to emit,
        /// it can be indicated to auto-scroll.The speed at which the text plays
        /// can be controlled by enableAutoScroll style.
        /// Terminal delay value can be controlled by autoScrollLoopDelay style,
        /// Set the number of autoScroll loops can be controlled by the autoScrollLoopCount style.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.EnableAutoScroll = true;
        /// </code>
        /// </example>
        public bool EnableAutoScroll
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return false;
                }
                else
                {
                    return GetTextLabel().EnableAutoScroll;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.ENABLEAUTOSCROLL, value);
            }
        }

        /// <summary>
        /// Sets the textLabel markup method is enabled.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.EnableMarkup = true;
        /// </code>
        /// </example>
        public bool EnableMarkup
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return false;
                }
                else
                {
                    return GetTextLabel().EnableMarkup;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.ENABLEMARKUP, value);
            }
        }

        /// <summary>
        /// Sets Whether a multi-line textLabel is enabled.
        /// </summary>
        /// <remarks> MuliLine of textLabel changes. </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.MultiLine = true;
        /// </code>
        /// </example>
        public bool MultiLine
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return false;
                }
                else
                {
                    return GetTextLabel().MultiLine;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.MULTILINE, value);
            }
        }

        /// <summary>
        /// Sets TranslatableText of textLabel.
        /// </summary>
        /// <remarks>
        /// Set TranslatableText of textLabel.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// string requestKey = textBox.TranslatableText;
        /// textBox.TranslatableText = "IDS_TV_BODY_LATEST_MOVIES";
        /// </code>
        /// </example>
        public string TranslatableText
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return null;
                }
                else
                {
                    return GetTextLabel().TranslatableText;
                }
            }

            // The label must exist before the text is written; otherwise the text would only be
            // parked in propertyDic and no overflow handling or colour mapping could run against a
            // real label.
            set
            {
                // Make new textLabel before Setting Text
                CreateTextLabel();
                SetPropertyTextLabel(TextBoxConstants.TRANSLATABLETEXT, value);

                // overflow option setting
                SetOverflowOption(overflowOption);

                if (themeTextColorChip != null)
                {
                    SetTextColorChip(themeTextColorChip);
                }
            }
        }

        /// <summary>
        /// Sets Text of textLabel.
        /// </summary>
        /// <remarks> Set Text of textLabel.</remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// string requestKey = textBox.Text;
        /// textBox.Text = "description";
        /// </code>
        /// </example>
        public string Text
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return null;
                }
                else
                {
                    return GetTextLabel().Text;
                }
            }

            // Order matters here: create the label, set the text, re-apply the overflow option
            // (which measures the new text), reapply an explicit colour chip, and finally force
            // the fixed alignment, which depends on the text direction detected from the new text.
            set
            {
                // Make new textLabel before Setting Text
                CreateTextLabel();
                SetPropertyTextLabel(TextBoxConstants.TEXT, value);

                // overflow option setting
                SetOverflowOption(overflowOption);

                if (themeTextColorChip != null)
                {
                    SetTextColorChip(themeTextColorChip);
                }

                SetTextlabelHorizontalAlignment();
            }
        }

        /// <summary>
        /// Set PointSize (text size) of textLabel.
        /// </summary>
        /// <remarks> Set PointSize of textLabel.</remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.PointSize = 30;
        /// </code>
        /// </example>
        public int PointSize
        {
            get
            {
                return userPointSize;
            }

            set
            {
                userPointSize = value;
                // The stored userPointSize stays unscaled; the label receives the value scaled by
                // ScaleFactor and possibly enlarged. For example, 32 with a factor of 1.0 under
                // Enlarge becomes 32 × 1.20 = 38.
                SetPropertyTextLabel(TextBoxConstants.POINTSIZE, GetEnlargeSize((int)(userPointSize * TVConfig.ScaleFactor)));

                // Text fitting uses PointSize as its maximum, so a size change must rebuild the
                // fit range.
                if (overflowOption == OverFlowOption2)
                {
                    Fittext();
                }

                MinLineSize();
            }
        }

        /// <summary>
        /// Sets ColorTheme of textLabel.
        /// </summary>
        /// <remarks>
        /// ColorTheme of textLabel changes.
        /// </remarks>
        /// <since_tizen> 5 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.ColorTheme = CommonThemePresets.BasicDark.ToString();
        /// </code>
        /// </example>
        [Obsolete("Deprecated Deprecated since Tizen6.0 UX doesn't allow to set ColorTheme in textbox.Therefore, if you set this, this will be not applied.But this method works before only 6.0(API 8.8.0)\\ningroup Tizen.TV.FLUX.Component\\nbrief Sets set ColorTheme in textbox\\nsince_tizen 6.0\\nversion 1.1.8\\nprivlevel platform\\nprivilege")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ColorTheme { get; set; }

        /// <summary>
        /// TextWeight of textLabel.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// TextBox textBox = new TextBox();
        /// textBox.TextWeight = "Bold";
        /// </code>
        /// </example>
        public string TextWeight
        {
            // Before any text is set this returns the parked font family, which
            // InitTextLabelProperty seeds as the default.
            get
            {
                if (GetTextLabel() == null)
                {
                    return (string)propertyDic[TextBoxConstants.FONTFAMILY];
                }
                else
                {
                    return GetTextLabel().FontFamily;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.FONTFAMILY, value);
            }
        }

        /// <summary>
        /// Set ColorTheme of textLabel by Resource.
        /// </summary>
        /// <remarks>
        /// ColorTheme of textLabel changes.
        /// </remarks>
        /// <since_tizen> 5 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.ThemeTextColorPreset = "CP_Color";
        /// </code>
        /// </example>
        public string ThemeTextColorPreset
        {
            get
            {
                return themeTextColorPreset;
            }

            set
            {
                themeTextColorPreset = value;
                ApplyStateColor(State.PresetState);
            }
        }

        /// <summary>
        /// Sets ColorTheme of textLabel by ColorChip.
        /// </summary>
        /// <remarks>
        /// ColorTheme of textLabel changes.
        /// </remarks>
        /// <since_tizen> 5 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.ThemeTextColorChip = "CI_Color";
        /// </code>
        /// </example>
        public string ThemeTextColorChip
        {
            get
            {
                return themeTextColorChip;
            }

            set
            {
                themeTextColorChip = value;
                NUILog.Fatal("TV.FLUX.Component", "themeTextColorChip :" + themeTextColorChip);
                // Setting null removes the explicit mapping and falls back to the preset colour
                // for the current state.
                if (themeTextColorChip == null)
                {
                    // Unmap when set to null
                    if (isMap)
                    {
                        ThemeHelper.Instance.UnMapColorChip(GetTextLabel(), TextBoxConstants.TEXTCOLOR);
                        isMap = false;
                    }

                    ApplyStateColor(State.PresetState);
                }
                else
                {
                    SetTextColorChip(themeTextColorChip);
                }
            }
        }

        /// <summary>
        /// LineGap of textLabel.
        /// </summary>
        /// <remarks>
        /// LineGap of textLabel changes.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.LineGap = 5;
        /// </code>
        /// </example>
        public int LineGap
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return 0;
                }
                else
                {
                    return (int)GetTextLabel().LineSpacing;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.LINESPACING, value);
                // Line spacing changes the wrapped height, so option 3 recomputes the size, but
                // only once text exists.
                if (overflowOption == OverFlowOption3 && textLabel?.Text != null)
                {
                    UpdateSizeForWrap();
                }
            }
        }

        /// <summary>
        /// Sets the Gap between the end of initial text string and the beginning of the next loop
        /// </summary>
        /// <remarks>
        /// AutoScrollGap of textLabel changes.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.AutoScrollGap = 20;
        /// </code>
        /// </example>
        public float AutoScrollGap
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return 0;
                }
                else
                {
                    return GetTextLabel().AutoScrollGap;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.AUTOSCROLLGAP, value);
            }
        }

        /// <summary>
        /// Sets the speed at which text scrolls.
        /// </summary>
        /// <remarks>
        /// AutoScrollSpeed of textLabel changes.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.AutoScrollSpeed = 1;
        /// </code>
        /// </example>
        public int AutoScrollSpeed
        {
            get
            {
                // The parked value is already scaled by ScaleFactor, so before the label exists
                // the getter returns the scaled speed, not the value the caller passed in.
                if (GetTextLabel() == null)
                {
                    return (int)propertyDic[TextBoxConstants.AUTOSCROLLSPEED];
                }
                else
                {
                    return GetTextLabel().AutoScrollSpeed;
                }
            }

            set
            {
                // The speed is scaled by TVConfig.ScaleFactor and truncated to int. For example, a
                // value of 80 with a factor of 1.5 is stored as 120.
                SetPropertyTextLabel(TextBoxConstants.AUTOSCROLLSPEED, (int)(value * TVConfig.ScaleFactor));
            }
        }

        /// <summary>
        /// Sets Padding of textLabel
        /// </summary>
        /// <remarks>
        /// Padding of textLable changes.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// textBox.UnitPadding = new NUIExtents(10, 10, 10, 10);
        /// </code>
        /// </example>
        public NUIExtents UnitPadding
        {
            get
            {
                return unitPadding;
            }

            set
            {
                unitPadding = value;
                SetPropertyTextLabel(
                    TextBoxConstants.PADDING,
                    new NUIExtents(
                        (ushort)DisplayMetrics.Instance.UnitToPixel((int)unitPadding.Start),
                        (ushort)DisplayMetrics.Instance.UnitToPixel((int)unitPadding.End),
                        (ushort)DisplayMetrics.Instance.UnitToPixel((int)unitPadding.Top),
                        (ushort)DisplayMetrics.Instance.UnitToPixel((int)unitPadding.Bottom)));
            }
        }

        /// <summary>
        /// Sets underline enable most foreground, textlabel line style must be UNDERLINE.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.UnderlineEnabled = true;
        /// </code>
        /// </example>
        public bool UnderlineEnabled
        {
            get
            {
                return underlineEnabled;
            }

            set
            {
                underlineEnabled = value;
                ApplyUnderline();
            }
        }

        /// <summary>
        /// Underline Thickness.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// Textbox.UnderlineThickness = 10;
        /// </code>
        /// </example>
        public int UnderlineThickness
        {
            get
            {
                return (int)underlineThickness;
            }

            set
            {
                underlineThickness = value;
                ApplyUnderline();
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Theme mapping and the size handler are released only on explicit dispose.
            if (type == DisposeTypes.Explicit)
            {
                // Do Dispose managed objects and other resources.
                if (isMap)
                {
                    ThemeHelper.Instance.UnMapColorChip(textLabel, TextBoxConstants.TEXTCOLOR);
                }

                SizeChanged -= TextBoxSizeChanged;
                DestroyUtility.DestroyView(ref textLabel);
            }

            // Call Dispose of Base class.
            base.Dispose(type);
        }

        /// <summary>
        /// Calls the OnFocusLost event of TextBox.key.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public override void OnFocusLost()
        {
            LostFocus();
        }

        /// <summary>
        /// Calls the OnFocusGained event of TextBox.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public override void OnFocusGained()
        {
            GainFocus();
        }

        /// <summary>
        /// Calls the OnKey event of TextBox.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <returns>return Key event handling result. If true, this can handle key event.</returns>
        public override bool OnKey(NUI.Key key)
        {
            return false;
        }

        /// <summary>
        /// <para> This function is used to update layout by window's DPI changed.  </para>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            SetOverflowOption(overflowOption);
        }

        /// <summary>
        /// Sets ChangeStateColor
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>
        /// http://tizen.org/privilege/tv.inputdevice
        /// </privilege>
        /// <example>
        /// <code>
        /// [C#]
        /// TextBox textbox = new TextBox(); \n
        /// textbox.ChangeStateColor()
        /// </code>
        /// </example>
        [Obsolete("Deprecated Deprecated since Tizen6.0  User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)\\ningroup Tizen.TV.FLUX.Component\\nbrief ChangeStateColor\\nsince_tizen 6.0\\nversion 1.1.25\\nprivlevel platform\\nprivilege")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ChangeStateColor()
        {
            return;
        }

        /// <summary>
        /// Called when accessibility enlarge font state changes, May be overridden by derived classes.<br />
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <since_tizen> 4 </since_tizen>
        protected override void OnEnlargeChanged(object sender, EventArgs e)
        {
            // Re-assigning the same size re-runs GetEnlargeSize under the new accessibility state.
            PointSize = userPointSize;
            SetOverflowOption(overflowOption);
        }

        /// <summary>
        /// To get text box height
        /// </summary>
        internal float TextBoxHeight
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return 0;
                }

                // This multiplies the natural height by the line count.
                return GetTextLabel().NaturalSize.Height * GetTextLabel().LineCount;
            }
        }

        /// <summary>
        /// To get text box width
        /// </summary>
        internal float TextBoxWidth
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return 0;
                }

                // The natural pixel width is converted to units through PPU.
                return GetTextLabel().NaturalSize.Width / DisplayMetrics.Instance.PPU;
            }
        }

        /// <summary>
        /// Specifies whether or not textbox should enlarge.
        /// </summary>
        internal bool IsTextEnlarge
        {
            get
            {
                return isTextEnlarge;
            }

            // Re-assigning PointSize re-runs the enlarge calculation with the new flag.
            set
            {
                isTextEnlarge = value;

                // Pointsize to reflect changed isTextEnlarge value
                PointSize = userPointSize;
            }
        }

        /// <summary>
        /// Enables or disables matching of the text direction based on the system language
        /// </summary>
        internal bool MatchSystemLanguageDirection
        {
            get
            {
                if (GetTextLabel() == null)
                {
                    return (bool)propertyDic[TextBoxConstants.MATCHSYSTEMLANGUAGEDIRECTION];
                }
                else
                {
                    return GetTextLabel().MatchSystemLanguageDirection;
                }
            }

            set
            {
                SetPropertyTextLabel(TextBoxConstants.MATCHSYSTEMLANGUAGEDIRECTION, value);
            }
        }

        /// <summary>
        /// Set the OutStrokeColor of the textLabel.<br />
        /// Called only in update to view
        /// </summary>
        internal NUIColor OutStorkeColorInternal
        {
            get => outstrokeColor;
            set
            {
                outstrokeColor = value;
                UpdateOutStroke();
            }
        }

        /// <summary>
        /// Changes the Color of textLabel.<br />
        /// If color is not set in any style model, color is set with state color model.
        /// </summary>
        /// <param name="currentState">current state</param>
        /// <sice_tizen> 4 </sice_tizen>
        internal override void ApplyStateColor(string currentState)
        {
            // The preset colour is applied only when no explicit chip is set, so an explicit
            // ThemeTextColorChip always wins over state colours.
            if (themeTextColorPreset != null && themeTextColorChip == null)
            {
                ColorPreset preset = ColorPresetManager.GetColorPreset(themeTextColorPreset);
                string currentColorChip = preset.ColorPresetSet[currentState];
                if (textLabel != null)
                {
                    SetTextColorChip(currentColorChip);
                }
            }

            if (isOutstrokeOn)
            {
                UpdateOutstrokeColorChip();
            }

            base.ApplyStateColor(currentState);
        }

        /// <summary>
        /// Component initialization process, In most cases, State Binding should be performed and base.InitializeComponent() must be added.<br />
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            if (preset is TextBoxPreset)
            {
                // to emit for focus
                State.AddStateAction(StateUtility.StateAll, FocusChangedAction);
            }
        }

        /// <summary>
        /// Focus transitions are detected from state name substrings; a change between two focused
        /// states, or between two unfocused states, triggers nothing.
        /// </summary>
        internal void FocusChangedAction(string from, string to)
        {
            bool preIncluding = from.Contains(StateUtility.Focused);
            bool currentIncluding = to.Contains(StateUtility.Focused);

            if (!preIncluding && currentIncluding)
            {
                GainFocus();
            }
            else if (preIncluding && !currentIncluding)
            {
                LostFocus();
            }
        }

        internal int GetHeightForWidth()
        {
            if (GetTextLabel() == null)
            {
                return 0;
            }
            else
            {
                return (int)GetTextLabel().GetHeightForWidth(textLabel.Size2D.Width);
            }
        }

        internal void SetTextAlwaysAlignLeft()
        {
            isTextAlwaysAlignLeft = true;
            if (textLabel != null)
            {
                textLabel.MatchSystemLanguageDirection = false;
                if (textLabel.TextDirection == NUI.TextDirection.LTR)
                {
                    textLabel.HorizontalAlignment = HorizontalAlignment.Begin;
                }
                else
                {
                    textLabel.HorizontalAlignment = HorizontalAlignment.End;
                }
            }
        }

        internal void SetTextAlwaysAlignRight()
        {
            isTextAlwaysAlignRight = true;
            if (textLabel != null)
            {
                textLabel.MatchSystemLanguageDirection = false;
                if (textLabel.TextDirection == NUI.TextDirection.LTR)
                {
                    textLabel.HorizontalAlignment = HorizontalAlignment.End;
                }
                else
                {
                    textLabel.HorizontalAlignment = HorizontalAlignment.Begin;
                }
            }
        }

        private void ApplyUnderline()
        {
            SetPropertyTextLabel(
                TextBoxConstants.UNDERLINE,
                new NUIPropertyMap().Add("enable", new NUIPropertyValue(underlineEnabled)).Add("height", new NUIPropertyValue(underlineThickness)));
        }

        /// <summary>
        /// A null result is logged as an error, so getters called before any text is set also
        /// produce this log.
        /// </summary>
        private TextLabel GetTextLabel()
        {
            if (textLabel == null)
            {
                NUILog.Error("TV.FLUX.Component", "You don't enter text");
                return null;
            }

            return textLabel;
        }

        /// <summary>
        /// Until the TextLabel exists, every property write is parked in propertyDic by its
        /// TextLabel property name; afterwards it is applied at once through reflection. A key that
        /// names no public TextLabel property makes GetProperty return null and the SetValue call
        /// throw, so every TextBoxConstants value must match a TextLabel property name exactly.
        /// </summary>
        private void SetPropertyTextLabel(string property, object value)
        {
            if (textLabel == null)
            {
                propertyDic[property] = value;
            }
            else
            {
                textLabel.GetType().GetProperty(property).SetValue(textLabel, value);
            }
        }

        /// <summary>
        /// The label is created lazily, on the first Text or TranslatableText assignment, and only
        /// once. The order matters: PointSize and the colour preset are pushed first, then the
        /// label is added, then the parked propertyDic values are replayed. Replayed values
        /// therefore override anything set earlier in this method.
        /// </summary>
        private void CreateTextLabel()
        {
            if (textLabel != null)
            {
                return;
            }

            textLabel = new TextLabel()
            {
                LineWrapMode = LineWrapMode.Word,
                WidthResizePolicy = NUI.ResizePolicyType.FillToParent,
                HeightResizePolicy = NUI.ResizePolicyType.FillToParent,
                Size2D = new NUISize2D(Size2D.Width, Size2D.Height),
            };

            // set point size
            PointSize = userPointSize;
            propertyDic.Remove(TextBoxConstants.POINTSIZE);

            // Add view size event
            SizeChanged += TextBoxSizeChanged;

            ThemeTextColorPreset = themeTextColorPreset;

            Add(textLabel);
            if (propertyDic.Count != 0)
            {
                // make TextLabel by using propertyDic
                foreach (var itemProperty in propertyDic)
                {
                    // The POINTSIZE entry was removed above, since the PointSize setter already
                    // applied it. InitTextLabelProperty seeded the font family, alignment and
                    // scroll defaults, so those defaults reach the new label here.
                    textLabel.GetType().GetProperty(itemProperty.Key).SetValue(textLabel, itemProperty.Value);
                }
            }

            // After the replay the dictionary is emptied, so getters that read propertyDic while
            // textLabel is null only ever see values from before the label existed.
            propertyDic.Clear();
        }

        private void SetTextlabelHorizontalAlignment()
        {
            if (textLabel == null)
            {
                return;
            }

            if (isTextAlwaysAlignLeft)
            {
                textLabel.MatchSystemLanguageDirection = false;
                if (textLabel.TextDirection == NUI.TextDirection.LTR)
                {
                    textLabel.HorizontalAlignment = HorizontalAlignment.Begin;
                }
                else
                {
                    textLabel.HorizontalAlignment = HorizontalAlignment.End;
                }
            }
            else if (isTextAlwaysAlignRight)
            {
                textLabel.MatchSystemLanguageDirection = false;
                if (textLabel.TextDirection == NUI.TextDirection.LTR)
                {
                    textLabel.HorizontalAlignment = HorizontalAlignment.End;
                }
                else
                {
                    textLabel.HorizontalAlignment = HorizontalAlignment.Begin;
                }
            }
        }

        private void TextBoxSizeChanged(object sender, FluxView.SizeChangedEventArgs e)
        {
            // The label is kept the same pixel size as the box before the overflow option is
            // re-measured.
            GetTextLabel().Size2D = new NUISize2D(Size2D.Width, Size2D.Height);
            SetOverflowOption(overflowOption);
        }

        /// <summary>
        /// The smallest size the fit may shrink to depends on the base size: above T52 it may go 8
        /// smaller, T48 may not shrink, and above T28 it may go 4 smaller. Any other size keeps min
        /// equal to max, so no shrinking happens.
        /// </summary>
        private void Fittext()
        {
            var minPointSize = PointSize;

            if (PointSize > Constant.T52)
            {
                minPointSize = PointSize - 8;
            }
            else if (PointSize == Constant.T48)
            {
                minPointSize = PointSize;
            }
            else if (PointSize > Constant.T28)
            {
                minPointSize = PointSize - 4;
            }

            // ScaleFactor is truncated to int before multiplying here, unlike the PointSize
            // setter. With a factor of 1.5, minSize and maxSize are therefore multiplied by 1.
            SetPropertyTextLabel(
                TextBoxConstants.TEXTFIT,
                new NUIPropertyMap().Add("enable", new NUIPropertyValue(1)).Add("minSize", new NUIPropertyValue(minPointSize * (int)TVConfig.ScaleFactor)).Add("maxSize", new NUIPropertyValue(PointSize * (int)TVConfig.ScaleFactor)).Add("stepSize", new NUIPropertyValue(4 * (int)TVConfig.ScaleFactor)));
        }

        /// <summary>
        /// The minimum line height is set only for sizes from T16 to T72 inclusive; outside that
        /// range any earlier value is left in place.
        /// </summary>
        private void MinLineSize()
        {
            int minLineSize = 0;
            if (Constant.T72 >= PointSize && PointSize >= Constant.T16)
            {
                // The unit height from the table is converted to pixels through PPU. For example,
                // 7 units with a PPU of 10 gives 70 pixels.
                minLineSize = GetMinUnitHeight() * DisplayMetrics.Instance.PPU;
                SetPropertyTextLabel(TextBoxConstants.MINLINESIZE, minLineSize);
            }
        }

        /// <summary>
        /// This is a step table from point size to minimum line height in units. Each branch covers
        /// sizes strictly above the listed constant, except the exact match for T16. Anything
        /// smaller returns 0.
        /// </summary>
        private int GetMinUnitHeight()
        {
            if (PointSize > Constant.T68)
            {
                return 13;
            }
            else if (PointSize > Constant.T64)
            {
                return 12;
            }
            else if (PointSize > Constant.T56)
            {
                return 11;
            }
            else if (PointSize > Constant.T52)
            {
                return 10;
            }
            else if (PointSize > Constant.T44)
            {
                return 9;
            }
            else if (PointSize > Constant.T40)
            {
                return 8;
            }
            else if (PointSize > Constant.T28)
            {
                return 7;
            }
            else if (PointSize > Constant.T24)
            {
                return 6;
            }
            else if (PointSize > Constant.T20)
            {
                return 5;
            }
            else if (PointSize > Constant.T16)
            {
                return 4;
            }
            else if (PointSize == Constant.T16)
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Overflow option 3 grows the box to fit the text. Single-line presets grow in width,
        /// multi-line presets grow in height, and the choice is made by a substring of the preset
        /// name. Other presets are left unchanged.
        /// </summary>
        private void UpdateSizeForWrap()
        {
            if (presetName.Contains("SingleLine"))
            {
                float? texSize = GetTextLabel()?.NaturalSize.Width;
                // The natural width in pixels is converted to units and rounded up, so a partial
                // unit still reserves a whole unit.
                int tempWidth = (int)Math.Ceiling((float)texSize / DisplayMetrics.Instance.PPU);

                // The first measured size is remembered as the user default and never re-read, so
                // the box never shrinks below the size it had on the first wrap.
                if (!userSetflag)
                {
                    userDefaultWidth = UnitSizeWidth;
                    userSetflag = true;
                }

                CalculateWidth(tempWidth, userDefaultWidth);

                if (UnitSizeHeight == 0)
                {
                    texSize = GetTextLabel()?.NaturalSize.Height;
                    // Here the pixel height is truncated to int and then divided as an integer, so
                    // it rounds down, unlike the width, which rounds up.
                    UnitSizeHeight = (int)texSize / DisplayMetrics.Instance.PPU;
                }

                // update preset
                LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            }
            else if (presetName.Contains("MultiLine"))
            {
                float? texSize = GetTextLabel()?.GetHeightForWidth(Size2D.Width);
                int tempHeight = (int)Math.Ceiling((float)texSize / DisplayMetrics.Instance.PPU);

                if (!userSetflag)
                {
                    userDefaultHeight = UnitSizeHeight;
                    userSetflag = true;
                }

                CalculateHeight(tempHeight, userDefaultHeight);

                // update preset
                LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            }
        }

        /// <summary>
        /// The clamp order is: below a non-zero minimum, use the user default or else the minimum;
        /// below the user default, use the default; above a non-zero maximum, cap at the maximum;
        /// otherwise use the measured width. A zero minimum or maximum means no limit.
        /// </summary>
        private void CalculateWidth(int tempWidth, int userDefaultWidth)
        {
            NUILog.Fatal("TV.FLUX.Component", $"tempWidth :{tempWidth}, UnitSizeWidth :{UnitSizeWidth}, MaximumW :{MaximumUnitSize.Width}, MinimumW:{MinimumUnitSize.Width}, userDefaultSize:{userDefaultWidth}");
            if (MinimumUnitSize.Width != 0 && tempWidth < MinimumUnitSize.Width)
            {
                UnitSizeWidth = userDefaultWidth != 0 ? userDefaultWidth : MinimumUnitSize.Width;
            }
            else
            {
                CalculateUnitWidth(userDefaultWidth, tempWidth);
            }
        }

        /// <summary>
        /// This branch applies only when a width is already set. With UnitSizeWidth at 0 the
        /// measured width is used, subject to the maximum.
        /// </summary>
        private void CalculateUnitWidth(int userDefaultWidth, int tempWidth)
        {
            if (UnitSizeWidth != 0 && tempWidth < userDefaultWidth)
            {
                UnitSizeWidth = userDefaultWidth;
            }
            else
            {
                CalculateMaxWidth(tempWidth);
            }
        }

        private void CalculateMaxWidth(int tempWidth)
        {
            if (MaximumUnitSize.Width != 0 && tempWidth > MaximumUnitSize.Width)
            {
                UnitSizeWidth = MaximumUnitSize.Width;
            }
            else
            {
                UnitSizeWidth = tempWidth;
            }
        }

        /// <summary>
        /// This is the same clamp chain as the width, applied to height.
        /// </summary>
        private void CalculateHeight(int tempHeight, int userDefaultHeight)
        {
            NUILog.Debug("TV.FLUX.Component", $"tempHeight :{tempHeight}, UnitSizeHeight :{UnitSizeHeight}, MaximumH :{MaximumUnitSize.Height}, MinimumH:{MinimumUnitSize.Height}, userDefaultHeight:{userDefaultHeight}");
            if (MinimumUnitSize.Height != 0 && tempHeight < MinimumUnitSize.Height)
            {
                UnitSizeHeight = userDefaultHeight != 0 ? userDefaultHeight : MinimumUnitSize.Height;
            }
            else
            {
                CalculateUnitHeight(userDefaultHeight, tempHeight);
            }
        }

        private void CalculateUnitHeight(int userDefaultHeight, int tempHeight)
        {
            if (UnitSizeHeight != 0 && tempHeight < userDefaultHeight)
            {
                UnitSizeHeight = userDefaultHeight;
            }
            else
            {
                CalculateMaxHeight(tempHeight);
            }
        }

        private void CalculateMaxHeight(int tempHeight)
        {
            if (MaximumUnitSize.Height != 0 && tempHeight > MaximumUnitSize.Height)
            {
                UnitSizeHeight = MaximumUnitSize.Height;
            }
            else
            {
                UnitSizeHeight = tempHeight;
            }
        }

        /// <summary>
        /// An explicit outline chip takes priority; otherwise the preset's chip for the current
        /// state is used. If neither resolves to a chip, nothing is mapped.
        /// </summary>
        private void UpdateOutstrokeColorChip()
        {
            string color = themeOutstrokeColorChip;
            if (color == null)
            {
                if (themeOutstrokeColorPreset != null)
                {
                    ColorPreset preset = ColorPresetManager.GetColorPreset(themeOutstrokeColorPreset);
                    if (preset != null)
                    {
                        color = preset.ColorPresetSet[State.PresetState];
                    }
                }
            }

            NUILog.Debug("TV.FLUX.Component", "UpdateOutstrokeColorChip is called " + color + " , " + themeOutstrokeColorPreset);

            if (color != null)
            {
                // The theme mapping writes OutStorkeColorInternal, whose setter then pushes the
                // outline property. The property name must therefore stay in step with nameof
                // here.
                ThemeHelper.Instance.MapColorChip(this, nameof(OutStorkeColorInternal), color);
            }
        }

        private void UpdateOutStroke()
        {
            if (isOutstrokeOn)
            {
                SetPropertyTextLabel(
                    TextBoxConstants.OUTLINE,
                    new NUIPropertyMap().Add("color", new NUIPropertyValue(outstrokeColor)).Add("width", new NUIPropertyValue(outstrokeWidth)));
            }
        }

        /// <summary>
        /// This is re-run after every text, size, DPI or enlarge change, because each option's
        /// result depends on the measured text size.
        /// </summary>
        private void SetOverflowOption(int overflowOption)
        {
            switch (overflowOption)
            {
                // ASE option, EllipsizeEndly
                case OverFlowOption1:
                    // Option 1 ellipsises the text and halts any running scroll left over from
                    // options 4 or 5.
                    SetPropertyTextLabel(TextBoxConstants.ELLIPSIS, true);
                    StopText();
                    break;

                // adjust the font size to fit in a fixed text area
                case OverFlowOption2:
                    if (PointSize != 0)
                    {
                        Fittext();
                    }

                    break;

                // add height for multi line and 2nd line, In the case of a single line, the width appears added.
                case OverFlowOption3:
                {
                    var text = GetTextLabel()?.Text;
                    if (text != null)
                    {
                        UpdateSizeForWrap();
                    }
                }

                    break;

                // Move the text to change focus in a fixed size
                case OverFlowOption4:
                    NUILog.Debug("TV.FLUX.Component", $"Natural Width : {GetTextLabel()?.NaturalSize2D.Width}");

                    // The current focus state is re-evaluated immediately, so switching to option
                    // 4 while focused starts scrolling without waiting for a new focus event.
                    if (State.CurrentState.Contains(StateUtility.Focused))
                    {
                        GainFocus();
                    }
                    else
                    {
                        LostFocus();
                    }

                    break;

                case OverFlowOption5:
                    // A zero width would make every text look overflowing, so scrolling starts
                    // only when the box has a width and the text is wider than it.
                    if (Size2D.Width != 0 && GetTextLabel()?.NaturalSize2D.Width > Size2D.Width)
                    {
                        ScrollText();
                    }
                    else
                    {
                        StopText();
                    }

                    break;

                default:
                    NUILog.Error("TV.FLUX.Component", $"Wrong option number, {overflowOption} isn't in UX Option");
                    break;
            }

            // This runs after every option, and it only centres a single-line result of a
            // multi-line label.
            AdjustHorizontalAlignment();
        }

        private void AdjustHorizontalAlignment()
        {
            if (AutoHorizontalAlignmentEnabled)
            {
                var component = GetTextLabel();
                if (component != null)
                {
                    if (component.MultiLine)
                    {
                        if (component.LineCount == 1)
                        {
                            component.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                        else
                        {
                            component.HorizontalAlignment = HorizontalAlignment.Begin;
                        }
                    }
                }
            }
        }

        private void GainFocus()
        {
            if (OverflowOption == OverFlowOption4)
            {
                if (GetTextLabel()?.NaturalSize2D.Width > Size2D.Width)
                {
                    ScrollText();
                }
                else
                {
                    StopText();
                }
            }
        }

        private void LostFocus()
        {
            if (OverflowOption == OverFlowOption4)
            {
                StopText();
            }
        }

        private void ScrollText()
        {
            // Scrolling is suppressed while Enlarge or HighContrast accessibility is on. A loop
            // count of 0 keeps the text looping.
            SetPropertyTextLabel(TextBoxConstants.ENABLEAUTOSCROLL, GetAutoScrollValue());
            SetPropertyTextLabel(TextBoxConstants.AUTOSCROLLLOOPCOUNT, 0);
        }

        private void StopText()
        {
            // The stop mode is set before disabling scrolling so that the text halts at once
            // instead of finishing its loop.
            SetPropertyTextLabel(TextBoxConstants.AUTOSCROLLSTOPMODE, NUI.AutoScrollStopMode.Immediate);
            SetPropertyTextLabel(TextBoxConstants.ENABLEAUTOSCROLL, false);
        }

        /// <summary>
        /// The first call maps the chip to the label's text colour. Later calls only change the
        /// mapped chip, so the mapping is never duplicated.
        /// </summary>
        private void SetTextColorChip(string currentColorChip)
        {
            if (GetTextLabel() != null && isMap == false)
            {
                ThemeHelper.Instance.MapColorChip(GetTextLabel(), TextBoxConstants.TEXTCOLOR, currentColorChip);
                isMap = true;
            }
            else
            {
                ThemeHelper.Instance.ChangeColorchip(GetTextLabel(), TextBoxConstants.TEXTCOLOR, currentColorChip);
            }
        }

        private bool GetAutoScrollValue()
        {
            return AccessibilityManager.Instance.Enlarge || AccessibilityManager.Instance.HighContrast ? false : true;
        }

        /// <summary>
        /// Enlargement applies only when isTextEnlarge is set, the accessibility Enlarge flag is
        /// on, and the unscaled size is at most T36. T20 gets ×1.18, T36 gets ×1.16, and other
        /// sizes get ×1.20. The result is truncated to int.
        /// </summary>
        private int GetEnlargeSize(int size)
        {
            float enlargedSize = size;
            if (isTextEnlarge)
            {
                if (AccessibilityManager.Instance.Enlarge && userPointSize <= Constant.T36)
                {
                    if (userPointSize == Constant.T20)
                    {
                        enlargedSize = size * 1.18f;
                    }
                    else if (userPointSize == Constant.T36)
                    {
                        enlargedSize = size * 1.16f;
                    }
                    else
                    {
                        enlargedSize = size * 1.20f;
                    }
                }
            }

            return (int)enlargedSize;
        }

        private void InitTextLabelProperty()
        {
            // Set default values
            propertyDic[TextBoxConstants.FONTFAMILY] = "QuavilorOneUI_500";
            propertyDic[TextBoxConstants.MATCHSYSTEMLANGUAGEDIRECTION] = true;
            propertyDic[TextBoxConstants.POINTSIZE] = Constant.T32 * TVConfig.ScaleFactor;
            propertyDic[TextBoxConstants.AUTOSCROLLLOOPDELAY] = 1.0f;
            propertyDic[TextBoxConstants.AUTOSCROLLSPEED] = (int)(80.0f * TVConfig.ScaleFactor);
            propertyDic[TextBoxConstants.HORIZONTALALIGNMENT] = HorizontalAlignment.Begin;
            propertyDic[TextBoxConstants.VERTICALALIGNMENT] = VerticalAlignment.Center;
            propertyDic[TextBoxConstants.VERTICALLINEALIGNMENT] = VerticalLineAlignment.Center;
        }
    }
}
