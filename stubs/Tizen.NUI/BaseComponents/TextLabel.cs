// Stand-in for Tizen.NUI.BaseComponents.TextLabel: keeps its text and text properties; draws nothing.
namespace Tizen.NUI.BaseComponents
{
    public class TextLabel : View
    {
        public TextLabel() { }
        public TextLabel(string text) { Text = text; }

        public string Text { get; set; } = "";
        public string TranslatableText { get; set; }
        public Color TextColor { get; set; } = new Color(0, 0, 0, 1);
        public float PointSize { get; set; }
        public float PixelSize { get; set; }
        public string FontFamily { get; set; }
        public PropertyMap FontStyle { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Begin;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Top;
        public bool MultiLine { get; set; }
        public bool EnableMarkup { get; set; }
        public bool Ellipsis { get; set; } = true;
        public bool EnableAutoScroll { get; set; }
        public int AutoScrollSpeed { get; set; }
        public int AutoScrollLoopCount { get; set; }
        public float AutoScrollGap { get; set; }
        public float AutoScrollLoopDelay { get; set; }
        public AutoScrollStopMode AutoScrollStopMode { get; set; }
        public bool MatchSystemLanguageDirection { get; set; }
        public float LineSpacing { get; set; }
        public LineWrapMode LineWrapMode { get; set; }
        public VerticalLineAlignment VerticalLineAlignment { get; set; }
        /// <summary>The least height of a line, in pixels.</summary>
        public float MinLineSize { get; set; }
        /// <summary>The text's underline, outline and size fitting, as property maps (enable, height, width, color, minSize ...).</summary>
        public PropertyMap Underline { get; set; }
        public PropertyMap Outline { get; set; }
        public PropertyMap TextFit { get; set; }

        /// <summary>The direction of the text: right to left when it starts with a right-to-left letter.</summary>
        public TextDirection TextDirection
        {
            get
            {
                foreach (char c in Text ?? "")
                {
                    if (char.IsLetter(c))
                        return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFEFC') ? TextDirection.RTL : TextDirection.LTR;
                }
                return TextDirection.LTR;
            }
        }
        public Color ShadowColor { get; set; }
        public Vector2 ShadowOffset { get; set; }
        public int LineCount => string.IsNullOrEmpty(Text) ? 0 : Text.Split('\n').Length;

        /// <summary>
        /// There are no fonts here: the natural size is the text's extent at a fixed advance of 0.6 em a
        /// character and 1.2 em a line (one point taken as one pixel).
        /// </summary>
        /// <summary>The height of the text wrapped at the width (by the same measure as NaturalSize).</summary>
        public override float GetHeightForWidth(float width)
        {
            var natural = NaturalSize;
            if (natural.Width <= 0 || width <= 0)
                return natural.Height;
            float lines = MultiLine ? (float)global::System.Math.Ceiling(natural.Width / width) : 1;
            float em = PixelSize > 0 ? PixelSize : PointSize;
            return global::System.Math.Max(natural.Height, lines * em * 1.2f);
        }

        public override Size NaturalSize
        {
            get
            {
                float em = PixelSize > 0 ? PixelSize : PointSize;
                string[] lines = string.IsNullOrEmpty(Text) ? new string[0] : Text.Split('\n');
                int longest = 0;
                foreach (var l in lines)
                    longest = global::System.Math.Max(longest, l.Length);
                return new Size(longest * em * 0.6f, lines.Length * em * 1.2f, 0);
            }
        }
    }
}
