/*
 * Maps a progress-bar style name and the high-contrast flag to a newly built
 * ProgressBar.Attributes. The result holds colors and, for the two buffering styles, an animation
 * and a loading image. A name that is not one of the eight known styles yields null. Settings
 * shared by every style are written first, and the switch then overlays only the per-style values.
 * The class is reached through a single instance that is created lazily.
 */
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    internal class ProgressBarStyle : Style
    {
        /// <summary>
        /// Each call returns a new attributes object, so a caller can change it without affecting
        /// later results. Only style and highContrastState change the outcome here. Example:
        /// "C_ProgressBar_Black" with highContrastState false gives Style.Black. Its progress color
        /// has alpha 1.0, and its buffer color has the same RGB at alpha 0.3. It also carries the
        /// shared horizontal direction, track color and disabled opacity.
        /// </summary>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            ProgressBar.Attributes attribute = new ProgressBar.Attributes();
            attribute.Direction = ProgressBar.DirectionType.Horizontal;

            TNLog.I("style = " + style + ", highContrastState = " + highContrastState.ToString() + ", enlargeEnabled = " + enlargeState.ToString());

            // Track color and disabled opacity are set once before the switch, and no case
            // overrides them, so every style gets the same values.
            attribute.TrackColor = new Color(0.6431372559f, 0.7019607830f, 0.7490196079f, 0.6f);
            attribute.DisabledOpacity = 0.2f;

            switch (style)
            {
                case "C_ProgressBar_White":
                    attribute.style = ProgressBar.Style.White;
                    // In high contrast, progress and buffer both switch to one shared RGB value,
                    // and the buffer keeps alpha 0.3 as in the normal palette.
                    if (!highContrastState)
                    {
                        attribute.ProgressColor = new Color(0.1803921585f, 0.6901960969f, 0.7843137383f, 1.0f);
                        attribute.BufferColor = new Color(0f, 0.5960784554f, 0.7058823705f, 0.3f);
                    }
                    else
                    {
                        attribute.ProgressColor = new Color(0.9725490212f, 0.9882352948f, 0.007843137719f, 1.0f);
                        attribute.BufferColor = new Color(0.9725490212f, 0.9882352948f, 0.007843137719f, 0.3f);
                    }
                    break;
                case "C_ProgressBar_WhiteBuffering":
                    attribute.style = ProgressBar.Style.WhiteBuffering;
                    // Buffering styles also carry a two-part animation: the first part lasts 167
                    // and the second 16400, in the units ProgressBar expects. The animation has a
                    // horizontal offset of 1127.4 and an opacity range from 0 to 1.
                    attribute.AnimationAttrs = new ProgressBar.AnimationAttributes
                    {
                        Part1Duration = 167,
                        Part2Duration = 16400,//should be (1000 * (17)) - 167, but use 16400 to sync with design's data
                        OffsetX = 1127.4f,
                        OpacityMin = 0.0f,
                        OpacityMax = 1.0f
                    };

                    if (!highContrastState)
                    {
                        attribute.ProgressColor = new Color(0.1803921585f, 0.6901960969f, 0.7843137383f, 1.0f);
                        attribute.BufferColor = new Color(0f, 0.5960784554f, 0.7058823705f, 0.3f);
                        // The loading image path is resolved under the common resource folder, and
                        // the high-contrast branch swaps in a separate image.
                        attribute.LoadingImageURL = ResourceUtility.GetCommonResourcePath("component/c_progressbar/c_progressbar_white_buffering.png");
                    }
                    else
                    {
                        attribute.ProgressColor = new Color(0.9725490212f, 0.9882352948f, 0.007843137719f, 1.0f);
                        attribute.BufferColor = new Color(0.9725490212f, 0.9882352948f, 0.007843137719f, 0.3f);
                        attribute.LoadingImageURL = ResourceUtility.GetCommonResourcePath("component/c_progressbar/c_progressbar_highcontrast_buffering.png");
                    }
                    break;

                case "C_ProgressBar_WhiteRecording":
                    // Recording and time-shift styles set only ProgressColor. They have no buffer
                    // color and no high-contrast variant, so highContrastState has no effect on
                    // them.
                    attribute.style = ProgressBar.Style.WhiteRecording;
                    attribute.ProgressColor = new Color(0.9450980425f, 0.2392156869f, 0.2392156869f, 1.0f);
                    break;
                case "C_ProgressBar_WhiteTimeShift":
                    attribute.style = ProgressBar.Style.WhiteTimeShift;
                    attribute.ProgressColor = new Color(0.3058823645f, 0.772549033f, 0.2588235438f, 1.0f);
                    break;
                case "C_ProgressBar_Black":
                    attribute.style = ProgressBar.Style.Black;
                    if (!highContrastState)
                    {
                        attribute.ProgressColor = new Color(1f, 1f, 1f, 1.0f);
                        attribute.BufferColor = new Color(1f, 1f, 1f, 0.3f);
                    }
                    else
                    {
                        attribute.ProgressColor = new Color(0.9725490212f, 0.9882352948f, 0.007843137719f, 1.0f);
                        attribute.BufferColor = new Color(0.9725490212f, 0.9882352948f, 0.007843137719f, 0.3f);
                    }
                    break;
                case "C_ProgressBar_BlackBuffering":
                    attribute.style = ProgressBar.Style.BlackBuffering;

                    attribute.AnimationAttrs = new ProgressBar.AnimationAttributes
                    {
                        Part1Duration = 167,
                        Part2Duration = 16400,//should be (1000 * (17)) - 167, but use 16400 to sync with design's data
                        OffsetX = 1127.4f,
                        OpacityMin = 0.0f,
                        OpacityMax = 1.0f
                    };

                    if (!highContrastState)
                    {
                        attribute.ProgressColor = new Color(1f, 1f, 1f, 1.0f);
                        attribute.BufferColor = new Color(1f, 1f, 1f, 0.3f);
                        // In normal mode the black buffering style loads the same loading image as
                        // the white buffering style; only its colors differ.
                        attribute.LoadingImageURL = ResourceUtility.GetCommonResourcePath("component/c_progressbar/c_progressbar_white_buffering.png");
                    }
                    else
                    {
                        attribute.ProgressColor = new Color(0.9725490212f, 0.9882352948f, 0.007843137719f, 1.0f);
                        attribute.BufferColor = new Color(0.9725490212f, 0.9882352948f, 0.007843137719f, 0.3f);
                        attribute.LoadingImageURL = ResourceUtility.GetCommonResourcePath("component/c_progressbar/c_progressbar_highcontrast_buffering.png");
                    }
                    break;
                case "C_ProgressBar_BlackRecording":
                    attribute.style = ProgressBar.Style.BlackRecording;
                    attribute.ProgressColor = new Color(0.9450980425f, 0.2392156869f, 0.2392156869f, 1.0f);
                    break;
                case "C_ProgressBar_BlackTimeShift":
                    attribute.style = ProgressBar.Style.BlackTimeShift;
                    attribute.ProgressColor = new Color(0.3058823645f, 0.772549033f, 0.2588235438f, 1.0f);
                    break;

                default:
                    // Any unrecognized name returns null rather than a fallback style, and so does
                    // null, which a string switch sends to default. Callers must check the result.
                    return null;
            }

            return attribute;
        }

        /// <summary>
        /// The instance is created on the first read and returned on every later read. The private
        /// constructor keeps other code from making more instances.
        /// </summary>
        public static ProgressBarStyle Instance
        {
            get
            {
                if (ProgressBarStyle.instance == null)
                {
                    ProgressBarStyle.instance = new ProgressBarStyle();
                }
                return ProgressBarStyle.instance;
            }
        }

        private static ProgressBarStyle instance = null;
        private ProgressBarStyle() { }
    }
}
