/*
 * Lays out one row made of a label, a colon and a value, each a text box, inside an 85 by 6 unit
 * area. The constructor builds the three boxes in order. It skips the label or the value when that
 * string is null or empty, and always creates the colon. BindStyle and the setters then apply one
 * style value to all three boxes, and Dispose releases them on explicit disposal.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    class LabelValueView : Layout
    {
        private TextBox label;
        private TextBox colon;
        private TextBox value;

        public LabelValueView(string strLabel, string strValue, bool isFixedAlignment)
        {
            // The child widths add up to this size: label 42 at x 0, colon 1 at x 42, value 42 at
            // x 43, so 42 + 1 + 42 = 85.
            UnitSize = new UnitSize(85, 6);

            CreateLabel(strLabel, isFixedAlignment);
            CreateColon(isFixedAlignment);
            CreateValue(strValue, isFixedAlignment);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Children are disposed only on explicit disposal, and each field is nulled so that a
            // repeated Dispose skips it.
            if (type == DisposeTypes.Explicit)
            {
                if (label != null)
                {
                    label.Dispose();
                    label = null;
                }

                if (colon != null)
                {
                    colon.Dispose();
                    colon = null;
                }

                if (value != null)
                {
                    value.Dispose();
                    value = null;
                }
            }

            base.Dispose(type);
        }

        private void CreateLabel(string text, bool isFixedAlignment)
        {
            // A null or empty label leaves the field null, and nothing is drawn on the left.
            if (text != null && text != string.Empty)
            {
                label = new TextBox("C_TextBoxSingleLine_01");
                label.BindStyle("R_WHITETEXT_BODY1");
                label.UnitSize = new UnitSize(42, 6);
                label.UnitPosition = new UnitPosition(0, 0);
                label.Text = text;
                label.HorizontalAlign = HorizontalAlignment.Begin;
                label.VerticalAlign = VerticalAlignment.Center;
                Add(label);
            }
        }

        private void CreateColon(bool isFixedAlignment)
        {
            colon = new TextBox("C_TextBoxSingleLine_01");
            colon.BindStyle("R_WHITETEXT_BODY1");
            colon.Text = ":";
            colon.UnitSize = new UnitSize(1, 6);
            colon.UnitPosition = new UnitPosition(42, 0);
            colon.HorizontalAlign = HorizontalAlignment.Begin;
            colon.VerticalAlign = VerticalAlignment.Center;
            Add(colon);
        }

        private void CreateValue(string text, bool isFixedAlignment)
        {
            // USBDetailInfoView passes an empty value for its space row, which leaves this field
            // null and the right side blank.
            if (text != null && text != string.Empty)
            {
                value = new TextBox("C_TextBoxSingleLine_01");
                value.BindStyle("R_WHITETEXT_BODY1");
                value.UnitSize = new UnitSize(42, 6);
                value.UnitPosition = new UnitPosition(43, 0);
                value.Text = text;
                // End alignment pushes the value text to the row's right edge, opposite the
                // begin-aligned label.
                value.HorizontalAlign = HorizontalAlignment.End;
                value.VerticalAlign = VerticalAlignment.Center;
                Add(value);
            }
        }

        /// <summary>
        /// True shows the colon and false hides it; the colon is always created, so this works for
        /// every row.
        /// </summary>
        public bool SetShowColon
        {
            set
            {
                if (value)
                    this.colon.Show();
                else
                    this.colon.Hide();
            }
        }

        /// <summary>
        /// Needs both label and value to have been created at construction, since it styles all
        /// three boxes through the TextBox extension.
        /// </summary>
        public void BindStyle(string style)
        {
            label.BindStyle(style);
            colon.BindStyle(style);
            value.BindStyle(style);
        }

        /// <summary>
        /// Like the other setters, this applies one value to all three boxes; this.value names the
        /// field rather than the setter's value keyword.
        /// </summary>
        public int PointSize
        {
            set
            {
                label.PointSize = value;
                colon.PointSize = value;
                this.value.PointSize = value;
            }
        }

        public string TextWeight
        {
            set
            {
                label.TextWeight = value;
                colon.TextWeight = value;
                this.value.TextWeight = value;
            }
        }

        public Color TextColor
        {
            set
            {
                label.TextColor = value;
                colon.TextColor = value;
                this.value.TextColor = value;
            }
        }
    };
}
