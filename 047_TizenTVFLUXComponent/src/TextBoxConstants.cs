namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// textbox properties
    /// </summary>
    internal static class TextBoxConstants
    {
        /// <summary>
        /// Horizontal alignment
        /// </summary>
        public static string HORIZONTALALIGNMENT = "HorizontalAlignment";

        /// <summary>
        /// Vertical alignment
        /// </summary>
        public static string VERTICALALIGNMENT = "VerticalAlignment";

        /// <summary>
        /// Default text color
        /// </summary>
        public static string TEXTCOLOR = "TextColor";

        /// <summary>
        /// Text shadow color
        /// </summary>
        public static string SHADOWCOLOR = "ShadowColor";

        /// <summary>
        /// Shadow offset
        /// </summary>
        public static string SHADOWOFFSET = "ShadowOffset";

        /// <summary>
        /// Auto-scroll delay between previous cycle
        /// </summary>
        public static string AUTOSCROLLLOOPDELAY = "AutoScrollLoopDelay";

        /// <summary>
        /// Auto-scroll loop count
        /// </summary>
        public static string AUTOSCROLLLOOPCOUNT = "AutoScrollLoopCount";

        /// <summary>
        /// Enable or disable the auto-scroll property
        /// </summary>
        public static string ENABLEAUTOSCROLL = "EnableAutoScroll";

        /// <summary>
        /// Enable or disable markup processing property
        /// </summary>
        public static string ENABLEMARKUP = "EnableMarkup";

        /// <summary>
        /// Enable or disable multi-line
        /// </summary>
        public static string MULTILINE = "MultiLine";

        /// <summary>
        /// Text of multilingual text ID
        /// </summary>
        public static string TRANSLATABLETEXT = "TranslatableText";

        /// <summary>
        /// Text
        /// </summary>
        public static string TEXT = "Text";

        /// <summary>
        /// Text point size
        /// </summary>
        public static string POINTSIZE = "PointSize";

        /// <summary>
        /// Text font family
        /// </summary>
        public static string FONTFAMILY = "FontFamily";

        /// <summary>
        /// Text line space
        /// </summary>
        public static string LINESPACING = "LineSpacing";

        /// <summary>
        /// Auto Scroll Gap
        /// </summary>
        public static string AUTOSCROLLGAP = "AutoScrollGap";

        /// <summary>
        /// Auto Scroll Speed
        /// </summary>
        public static string AUTOSCROLLSPEED = "AutoScrollSpeed";

        /// <summary>
        /// Text padding
        /// </summary>
        public static string PADDING = "Padding";

        /// <summary>
        /// Language direction
        /// </summary>
        public static string MATCHSYSTEMLANGUAGEDIRECTION = "MatchSystemLanguageDirection";

        /// <summary>
        /// Text fit
        /// </summary>
        public static string TEXTFIT = "TextFit";

        /// <summary>
        /// Text outline
        /// </summary>
        public static string OUTLINE = "Outline";

        /// <summary>
        /// Ellipsis
        /// </summary>
        public static string ELLIPSIS = "Ellipsis";

        /// <summary>
        /// Auto-scroll stop mode
        /// </summary>
        public static string AUTOSCROLLSTOPMODE = "AutoScrollStopMode";

        /// <summary>
        /// Underline
        /// </summary>
        public static string UNDERLINE = "Underline";

        /// <summary>
        /// Min line size
        /// </summary>
        public static string MINLINESIZE = "MinLineSize";

        /// <summary>
        /// Vertical line alignment
        /// </summary>
        public static string VERTICALLINEALIGNMENT = "VerticalLineAlignment";
    }
}
