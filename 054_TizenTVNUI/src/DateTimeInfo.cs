/*
 * Shows a single date/time string in a centred NUI TextLabel and sizes the control to that label's
 * natural size. The text comes from the clock or from a stored value, depending on Style, and its
 * layout depends on Type; TimeUtil does the formatting. Text styling comes from two layers: the
 * Attributes handed in through OnUpdate, and per-property overrides set through TextAttrs.
 * ApplyAttributes merges the two layers, with overrides winning field by field. UpdateDateTime
 * then sets the text and resizes, so it must run after styling for the measured size to match the
 * font.
 */
using Tizen.TV.Application.Utility;

namespace Tizen.TV.NUI
{
    public class DateTimeInfo : Control
    {

        /// <summary>
        /// Style data for this control; only TextAttrs is added on top of the base attributes.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            public TextAttributes TextAttrs = null;

            public Attributes() : base()
            {
            }

            /// <summary>
            /// Copy constructor used by Clone. A null source leaves TextAttrs null. A non-null
            /// source's TextAttrs goes through Clone() and the as cast, so TextAttrs ends null if
            /// that clone is not a TextAttributes.
            /// </summary>
            public Attributes(Attributes attrs) : base(attrs)
            {
                TNLog.Info("Constructor with attrs");
                if (attrs == null)
                {
                    return;
                }

                if (attrs.TextAttrs != null)
                {
                    if (TextAttrs == null)
                    {
                        TextAttrs = new TextAttributes();
                    }
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }
            }

            public override Control.Attributes Clone()
            {
                TNLog.Info("Clone Attributes");
                return new Attributes(this);
            }
        }
        /// <summary>
        /// Chooses where UpdateDateTime gets its time: the clock as-is (Current), the clock
        /// converted to UTC, the clock converted to local time, or, for Customed, the value stored
        /// through the DateTime property.
        /// </summary>
        public enum DataStyle
        {
            Current,
            Utc,
            Local,
            Customed
        }
        // Static methods

        private static DateTimeInfo CreateInstance()
        {
            TNLog.Info("static CreateInstance");
            return new DateTimeInfo();
        }

        /// <summary>
        /// The explicit numbers matter: UpdateDateTime casts every value except MonthDayHourMinAMPM
        /// straight to TimeUtil.TimeStringFormatType. Each number must therefore match a TimeUtil
        /// format with the intended layout. For example, HourMinAMPM passes format value 2.
        /// </summary>
        public enum FormatType
        {
            YearMonthDay = 0,
            MonthDayWeekday = 1,
            HourMinAMPM = 2,
            YearMonthDayHourMinAPPM = 3,
            MonthDayWeekdayHourMinAMPM = 4,
            MonthDay = 5,
            MonthDayHourMinAMPM = 6
        }

        // Members

        private Attributes attributes = null;
        /// <summary>
        /// The only child view. Initialize creates it, UpdateDateTime fills it, and Dispose removes
        /// it on explicit disposal.
        /// </summary>
        private Tizen.NUI.BaseComponents.TextLabel text = null;

        /// <summary>
        /// Shown only when Style is Customed. Until the DateTime setter runs it is
        /// default(DateTime), i.e. 0001-01-01 00:00:00.
        /// </summary>
        private global::System.DateTime customedDateTime = default(global::System.DateTime);
        private DataStyle dataStyle = DataStyle.Current;
        private FormatType dataType = FormatType.YearMonthDay;
        /// <summary>
        /// Per-property overrides set through the TextAttrs property. Any non-null field here beats
        /// the same field in attributes.TextAttrs.
        /// </summary>
        private TextAttributes textAttrs = null;

        // Constructors
        public DateTimeInfo(string style) : base(style, "DateTimeInfo")
        {
            TNLog.Info("Constructor, style = " + style);

            // Keeps an Attributes object that UpdateAttributes may already have created, and
            // ensures ApplyAttributes never reads a null attributes after Initialize.
            if (attributes == null)
            {
                attributes = new Attributes();
            }

            // Only creates the label; no text is set until a setter or OnUpdate calls
            // UpdateDateTime.
            Initialize();
        }

        public DateTimeInfo(Attributes attrs = null) : base(attrs, "DateTimeInfo")
        {
            TNLog.Info("Constructor with attrs");

            if (attributes == null)
            {
                attributes = new Attributes();
            }

            Initialize();
        }

        // Properties

        public DataStyle Style
        {
            get
            {
                return dataStyle;
            }

            // Every setter here redraws at once, so the Current style shows a snapshot taken at
            // that moment. The text changes only when a setter or OnUpdate runs again.
            set
            {
                dataStyle = value;
                TNLog.Info("dataStyle = " + dataStyle.ToString());
                UpdateDateTime();
            }
        }

        public FormatType Type
        {
            get
            {
                return dataType;
            }

            set
            {
                dataType = value;
                TNLog.Info("dataType = " + dataType.ToString());
                UpdateDateTime();
            }
        }

        public global::System.DateTime DateTime
        {
            get
            {
                return customedDateTime;
            }

            set
            {
                customedDateTime = value;
                TNLog.Info("dateTime = " + customedDateTime.ToString());
                UpdateDateTime();
            }
        }

        public TextAttributes TextAttrs
        {
            // Returns the override object if one was ever set, otherwise the base attributes'
            // TextAttrs, which may be null.
            get
            {
                if (textAttrs != null)
                {
                    return textAttrs;
                }
                else
                {
                    return attributes.TextAttrs;
                }
            }

            set
            {
                TNLog.Info("set TextAttributes");
                // Null is ignored rather than clearing overrides. A non-null value is merged field
                // by field, so fields left null in value keep their earlier override.
                if (value == null)
                {
                    TNLog.Info("value is null, return");
                }
                else
                {
                    UpdateTextAttributes(value);
                }
            }
        }

        // internal methods

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Only on explicit disposal is the label detached and disposed. On the other dispose
            // path it is left for the base class to handle.
            if ((type == Tizen.NUI.DisposeTypes.Explicit) && (text != null))
            {
                this.Remove(text);
                text.Dispose();
                text = null;
            }

            base.Dispose(type);
        }

        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.Info("receive OnUpdate callback");
            // Attributes of any other Control.Attributes type fail the cast and the callback does
            // nothing.
            Attributes dateTimeInfoAttrs = attrs as Attributes;

            if (dateTimeInfoAttrs != null)
            {
                // Order matters. The merge must land before the styles are applied, and the styles
                // before UpdateDateTime measures the label's natural size; otherwise the control
                // would keep the size of the old font.
                UpdateAttributes(dateTimeInfoAttrs);
                ApplyAttributes();
                UpdateDateTime();
            }
        }

        // private methods

        private void Initialize()
        {
            TNLog.Info("create components");
            // Natural-size policies let UpdateDateTime read the text's own extent. The centre
            // pivot and origin keep the label centred inside the control as it resizes.
            text = new Tizen.NUI.BaseComponents.TextLabel()
            {
                WidthResizePolicy = Tizen.NUI.ResizePolicyType.UseNaturalSize,
                HeightResizePolicy = Tizen.NUI.ResizePolicyType.UseNaturalSize,

                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                MatchSystemLanguageDirection = true
            };
            this.Add(text);
        }

        /// <summary>
        /// Merges rather than replaces. Only non-null fields of the incoming TextAttrs overwrite
        /// the stored ones. For example, an update carrying just PointSize 28 keeps the previous
        /// font family and colours.
        /// </summary>
        private void UpdateAttributes(Attributes attrs)
        {
            if (attrs == null)
            {
                return;
            }

            TNLog.Info("Update attributes");

            // Creates the holder if this runs before the constructor body has set attributes.
            if (attributes == null)
            {
                attributes = new Attributes();
            }

            if (attrs.TextAttrs != null)
            {
                if (attributes.TextAttrs == null)
                {
                    attributes.TextAttrs = new TextAttributes();
                }

                if (attrs.TextAttrs.FontFamily != null)
                {
                    attributes.TextAttrs.FontFamily = attrs.TextAttrs.FontFamily;
                }
                if (attrs.TextAttrs.PointSize != null)
                {
                    attributes.TextAttrs.PointSize = attrs.TextAttrs.PointSize;
                }
                if (attrs.TextAttrs.TextColor != null)
                {
                    attributes.TextAttrs.TextColor = attrs.TextAttrs.TextColor;
                }
                if (attrs.TextAttrs.BackgroundColor != null)
                {
                    attributes.TextAttrs.BackgroundColor = attrs.TextAttrs.BackgroundColor;
                }
            }
        }

        private void ApplyAttributes()
        {
            // Does nothing until Initialize has created the label.
            if (text == null)
            {
                return;
            }

            TNLog.Info("Apply Text attributes");
            // These flags record which properties the override layer already set, so the fallback
            // pass below does not overwrite them.
            bool isFontFamilyUpdate = false;
            bool isPointSizeUpdate = false;
            bool isTextColorUpdate = false;
            bool isBgColorUpdate = false;

            if (textAttrs != null)
            {
                if (textAttrs.FontFamily != null)
                {
                    isFontFamilyUpdate = true;
                    string fontFamily = textAttrs.FontFamily;
                    TNLog.Info("textAttrs.FontFamily = " + fontFamily);
                    text.FontFamily = fontFamily;
                }

                if (textAttrs.PointSize != null)
                {
                    isPointSizeUpdate = true;
                    float pointSize = (float)textAttrs.PointSize;
                    TNLog.Info("textAttrs.PointSize = " + pointSize.ToString());
                    text.PointSize = pointSize;
                }

                if (textAttrs.TextColor != null)
                {
                    isTextColorUpdate = true;
                    float r = textAttrs.TextColor.R, g = textAttrs.TextColor.G, b = textAttrs.TextColor.B, a = textAttrs.TextColor.A;
                    TNLog.Info("textAttrs.TextColor, r = " + r.ToString() + ", g = " + g.ToString() + ", b = " + b.ToString() + ", a = " + a.ToString());
                    text.TextColor = new Tizen.NUI.Color(r, g, b, a);
                }

                if (textAttrs.BackgroundColor != null)
                {
                    isBgColorUpdate = true;
                    float r = textAttrs.BackgroundColor.R, g = textAttrs.BackgroundColor.G, b = textAttrs.BackgroundColor.B, a = textAttrs.BackgroundColor.A;
                    TNLog.Info("textAttrs.BackgroundColor, r = " + r.ToString() + ", g = " + g.ToString() + ", b = " + b.ToString() + ", a = " + a.ToString());
                    text.BackgroundColor = new Tizen.NUI.Color(r, g, b, a);
                }
            }

            // Fallback pass. For example, if textAttrs holds only PointSize 30 and
            // attributes.TextAttrs holds FontFamily plus PointSize 20, the label gets size 30 and
            // the fallback family.
            if (attributes.TextAttrs != null)
            {
                if (isFontFamilyUpdate == false)
                {
                    if (attributes.TextAttrs.FontFamily != null)
                    {
                        string fontFamily = attributes.TextAttrs.FontFamily;
                        TNLog.Info("attributes.TextAttrs.FontFamily = " + fontFamily);
                        text.FontFamily = fontFamily;
                    }
                }

                if (isPointSizeUpdate == false)
                {
                    if (attributes.TextAttrs.PointSize != null)
                    {
                        float pointSize = (float)attributes.TextAttrs.PointSize;
                        TNLog.Info("PointSize = " + pointSize.ToString());
                        text.PointSize = pointSize;
                    }
                }

                if (isTextColorUpdate == false)
                {
                    if (attributes.TextAttrs.TextColor != null)
                    {
                        float r = attributes.TextAttrs.TextColor.R, g = attributes.TextAttrs.TextColor.G, b = attributes.TextAttrs.TextColor.B, a = attributes.TextAttrs.TextColor.A;
                        TNLog.Info("TextColor, r = " + r.ToString() + ", g = " + g.ToString() + ", b = " + b.ToString() + ", a = " + a.ToString());
                        text.TextColor = new Tizen.NUI.Color(r, g, b, a);
                    }
                }

                if (isBgColorUpdate == false)
                {
                    if (attributes.TextAttrs.BackgroundColor != null)
                    {
                        float r = attributes.TextAttrs.BackgroundColor.R, g = attributes.TextAttrs.BackgroundColor.G, b = attributes.TextAttrs.BackgroundColor.B, a = attributes.TextAttrs.BackgroundColor.A;
                        TNLog.Info("BackgroundColor, r = " + r.ToString() + ", g = " + g.ToString() + ", b = " + b.ToString() + ", a = " + a.ToString());
                        text.BackgroundColor = new Tizen.NUI.Color(r, g, b, a);
                    }
                }
            }

        }

        private void UpdateDateTime()
        {
            // Guards against calls arriving before Initialize has created the label.
            if (text == null)
            {
                return;
            }

            TNLog.Info("Update DateTime");
            // If TimeUtil throws in any clock branch, the exception is only logged. The value
            // stays default(DateTime), and that date is what gets formatted and shown.
            global::System.DateTime showCurrentDateTime = default(global::System.DateTime);

            if (dataStyle == DataStyle.Current)
            {
                try
                {
                    showCurrentDateTime = TimeUtil.CurrentTime;
                }
                catch (global::System.Exception e)
                {
                    TNLog.Error("Exception message: " + e.Message);
                }
            }
            else if (dataStyle == DataStyle.Utc)
            {
                try
                {
                    showCurrentDateTime = TimeUtil.CurrentTime;
                    // Reads the current time first, then converts it; the UTC and Local branches
                    // differ only in the conversion call.
                    showCurrentDateTime = TimeUtil.ConvertToUtcTime(showCurrentDateTime);
                }
                catch (global::System.Exception e)
                {
                    TNLog.Error("Exception message: " + e.Message);
                }
            }
            else if (dataStyle == DataStyle.Local)
            {
                try
                {
                    showCurrentDateTime = TimeUtil.CurrentTime;
                    showCurrentDateTime = TimeUtil.ConvertToLocalTime(showCurrentDateTime);
                }
                catch (global::System.Exception e)
                {
                    TNLog.Error("Exception message: " + e.Message);
                }
            }
            else
            {
                // Customed and any value outside the three clock styles fall through to the stored
                // value.
                showCurrentDateTime = customedDateTime;
            }

            string dateTimeString = string.Empty;
            // This type has no single TimeUtil format. It is built from the MonthDayWeek and
            // HourMinuteShort formats joined with ", ".
            if (dataType == FormatType.MonthDayHourMinAMPM)
            {
                string monthDayString = TimeUtil.ConvertToDateTimeString(showCurrentDateTime, TimeUtil.TimeStringFormatType.MonthDayWeek, true);
                string timeString = TimeUtil.ConvertToDateTimeString(showCurrentDateTime, TimeUtil.TimeStringFormatType.HourMinuteShort, true);
                dateTimeString = monthDayString + ", " + timeString;
            }
            else
            {
                // Relies on the numeric match between FormatType and TimeStringFormatType
                // described on the enum.
                dateTimeString = TimeUtil.ConvertToDateTimeString(showCurrentDateTime, (TimeUtil.TimeStringFormatType)dataType, true);
            }
            TNLog.Info("dataType = " + dataType.ToString() + ", dateTimeString = " + dateTimeString);
            text.Text = dateTimeString;

            // Read after setting Text so the size reflects the new string and the font already
            // applied.
            int width = text.NaturalSize2D.Width;
            int height = text.NaturalSize2D.Height;
            TNLog.Info("width = " + width.ToString() + ", height = " + height.ToString());

            Tizen.NUI.Size2D size = new Tizen.NUI.Size2D(width, height);
            // Assigns Size2D only when the measured size differs, so refreshes with the same width
            // and height leave the control's size untouched.
            if (Size2D.EqualTo(size) == false)
            {
                TNLog.Info("reSize");
                Size2D = size;
            }
        }

        /// <summary>
        /// Path for the TextAttrs setter. It stores non-null fields into the override object, then
        /// restyles the label and redraws so the size follows the new style. If the label does not
        /// exist yet it returns before storing anything, so the overrides are lost.
        /// </summary>
        private void UpdateTextAttributes(TextAttributes attrs)
        {
            if (text == null)
            {
                return;
            }

            if (textAttrs == null)
            {
                textAttrs = new TextAttributes();
            }

            if (attrs.FontFamily != null)
            {
                string fontFamily = attrs.FontFamily;
                TNLog.Info("fontFamily = " + fontFamily);
                textAttrs.FontFamily = fontFamily;
            }
            if (attrs.PointSize != null)
            {
                float pointSize = (float)attrs.PointSize;
                TNLog.Info("pointSize = " + pointSize.ToString());
                textAttrs.PointSize = pointSize;
            }
            if (attrs.TextColor != null)
            {
                TNLog.Info("textColor, r = " + attrs.TextColor.R.ToString() + ", g = " + attrs.TextColor.G.ToString() + ", b = " + attrs.TextColor.B.ToString() + ", a = " + attrs.TextColor.A.ToString());
                textAttrs.TextColor = attrs.TextColor;
            }
            if (attrs.BackgroundColor != null)
            {
                TNLog.Info("backgroundColor, r = " + attrs.BackgroundColor.R.ToString() + ", g = " + attrs.BackgroundColor.G.ToString() + ", b = " + attrs.BackgroundColor.B.ToString() + ", a = " + attrs.BackgroundColor.A.ToString());
                textAttrs.BackgroundColor = attrs.BackgroundColor;
            }

            // Must precede UpdateDateTime so the natural size is measured with the new font and
            // size.
            ApplyAttributes();

            UpdateDateTime();
        }
    }
}
