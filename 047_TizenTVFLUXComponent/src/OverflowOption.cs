namespace Tizen.TV.FLUX.Component
{
    /// <summary>The callers' names for a text box's overflow options (TextBox.OverFlowOption1..5).</summary>
    public static class OverflowOption
    {
        /// <summary>The text is cut with an ellipsis by the label itself.</summary>
        public const int Ellipsis = TextBox.OverFlowOption1;
        /// <summary>The text goes on to more lines.</summary>
        public const int MultiLineAuto = TextBox.OverFlowOption3;
    }
}
