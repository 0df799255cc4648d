using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// A scroll bar: a track with a thumb whose place shows CurrentValue between MinValue and MaxValue.
    /// </summary>
    public class ScrollBar : Control
    {
        public ScrollBar() : base()
        {
        }

        public ScrollBar(string style) : base(style)
        {
        }

        /// <summary>The size of the thumb.</summary>
        public Size ThumbSize { get; set; }

        public uint MinValue { get; set; }

        public uint MaxValue { get; set; } = 100;

        public uint CurrentValue { get; set; }
    }
}
