/*
 * Central GUI settings for the Aodview screens: fixed window sizes, image paths under
 * Globals.SHARED_LIB_PATH with high-contrast variants in an hc/ subfolder, shared animation curves
 * and font sizes. The three settable flags are global mutable state that other members read on
 * every access. HIGHCONTRAST_ON decides what GUIPath.Convert returns, and ENLARGE_ON scales every
 * FONT_SIZE_ property. Path and font properties are expression-bodied, so a flag or path change
 * shows up on the next read without any refresh call.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    public class GUIDef
    {
        internal static readonly float EPSINON = 0.00001F;
        /// <summary>
        /// Read by GUIPath.Convert on each call; when false, Convert passes every path through
        /// unchanged.
        /// </summary>
        public static bool HIGHCONTRAST_ON { get; set; } = false;
        public static bool ADDITEM_SKIP_ON { get; set; } = false;
        /// <summary>
        /// Drives FONT_ENLARGE_RATIO, and through it every FONT_SIZE_ value.
        /// </summary>
        public static bool ENLARGE_ON { get; set; } = false;
        public static int WINDOW_WIDTH => 1080;
        public static int WINDOW_HEIGHT => 1920;
        public static int WINDOW_WIDTH_LAUNCHER => 1080;
        public static int WINDOW_HEIGHT_LAUNCHER => 1559;
        public static int WINDOW_WIDTH_ACCELERATOR => 705;
        public static int WINDOW_HEIGHT_ACCELERATOR => 1236;

        /// <summary>
        /// Each path is rebuilt by plain concatenation on every read; no separator is inserted, so
        /// SHARED_LIB_PATH must already end with one for these to resolve.
        /// </summary>
        public static string ROOT_BG_IMAGE => Globals.SHARED_LIB_PATH + "portland_aod_bg.jpg";
        public static string FULLVIEW_BG_IMAGE => Globals.SHARED_LIB_PATH + "portland_common_bg.png";
        public static string PREVIEW_BG_IMAGE => Globals.SHARED_LIB_PATH + "portland_browser_cover.png";
        public static string CATEGORY_BG_IMAGE => Globals.SHARED_LIB_PATH + "portland_browser_category_bg.png";
        public static string CATEGORY_DOT_FOCUS => Globals.SHARED_LIB_PATH + "portland_browser_category_focused.png";
        public static string CATEGORY_DOT_NORMAL => Globals.SHARED_LIB_PATH + "portland_browser_category_normal.png";
        /// <summary>
        /// NUI builds this AlphaFunction as a cubic Bezier easing curve from the two control
        /// points; being static readonly, one instance is shared by every animation that uses it.
        /// </summary>
        public static readonly AlphaFunction PORTLAND_BASIC = new AlphaFunction(new Vector2(0.33f, 0.00f), new Vector2(0.25f, 1.0f));
        public static string LEFT_INDICATOR => Globals.SHARED_LIB_PATH + "portland_browser_indicator_left.png";
        public static string RIGHT_INDICATOR => Globals.SHARED_LIB_PATH + "portland_browser_indicator_right.png";
        public static string UP_INDICATOR => Globals.SHARED_LIB_PATH + "portland_browser_indicator_up.png";
        public static string DOWN_INDICATOR => Globals.SHARED_LIB_PATH + "portland_browser_indicator_down.png";
        public static string FOCUS_UP_INDICATOR => Globals.SHARED_LIB_PATH + "portland_browser_indicator_up_lighting.png";
        public static string FOCUS_DOWN_INDICATOR => Globals.SHARED_LIB_PATH + "portland_browser_indicator_down-lighting.png";
        public static string IMG_BAD => Globals.SHARED_LIB_PATH + "bad.png";
        public static string AOD_MENU_BUTTON => Globals.SHARED_LIB_PATH + "portland_aod_menu_button.png";

        /// <summary>
        /// High-contrast counterparts used only by GUIPath.Convert. FULLVIEW_BG_IMAGE, IMG_BAD and
        /// AOD_MENU_BUTTON have none, so Convert returns them unchanged. CATEGORY_BG_IMAGE_HC is a
        /// .jpg while its normal version is a .png.
        /// </summary>
        public static string ROOT_BG_IMAGE_HC => Globals.SHARED_LIB_PATH + "hc/portland_aod_bg_hc.jpg";
        public static string PREVIEW_BG_IMAGE_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_cover_hc.png";
        public static string CATEGORY_BG_IMAGE_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_category_bg_hc.jpg";
        public static string CATEGORY_DOT_FOCUS_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_category_focused_hc.png";
        public static string CATEGORY_DOT_NORMAL_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_category_normal_hc.png";
        public static string LEFT_INDICATOR_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_indicator_left_hc.png";
        public static string RIGHT_INDICATOR_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_indicator_right_hc.png";
        public static string UP_INDICATOR_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_indicator_up_hc.png";
        public static string DOWN_INDICATOR_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_indicator_down_hc.png";
        public static string FOCUS_UP_INDICATOR_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_indicator_up_lighting_hc.png";
        public static string FOCUS_DOWN_INDICATOR_HC => Globals.SHARED_LIB_PATH + "hc/portland_browser_indicator_down-lighting_hc.png";

        public static readonly AlphaFunction FABLIC_COVER_IN_OUT = new AlphaFunction(new Vector2(0.33f, 0.00f), new Vector2(0.50f, 1.0f));

        public const bool PREVIEW_DISABLE = false;
        /// <summary>
        /// A plain mutable static field, not const or readonly, so any code can change it at run
        /// time.
        /// </summary>
        public static int PREVIEW_ITEM_CACHE_SIZE = 3;

        // alpha functions
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.25f, 1.0f));
        /// <summary>
        /// A control point with y above 1.0 makes the curve pass beyond the end value before
        /// settling back.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC_PRINCIPLE = new AlphaFunction(new Vector2(0.21f, 2.00f), new Vector2(0.54f, 1.00f));
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC_PRINCIPLE = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        /// <summary>
        /// The second control point's y of 1.15 gives a small overshoot near the end.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.60f), new Vector2(0.0f, 1.15f));

        public static readonly AlphaFunction ALPHAFUNCTION_IN_OUT = new AlphaFunction(new Vector2(0.210f, 1.610f), new Vector2(0.550f, 1.170f));
        public static readonly AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.50f, 0.00f), new Vector2(0.70f, 1.00f));
        public static readonly AlphaFunction ALPHAFUNCTION_OUT = new AlphaFunction(new Vector2(0.19f, 1.00f), new Vector2(0.22f, 1.0f));

        /// <summary>
        /// readonly fixes only the reference; both vectors are shared instances.
        /// </summary>
        public static readonly Vector3 SCALE_0 = new Vector3(0.0f, 0.0f, 0.0f);
        public static readonly Vector3 SCALE_100 = new Vector3(1.0f, 1.0f, 1.0f);

        /// <summary>
        /// With ENLARGE_ON true every font size below is multiplied by 1.2, otherwise by 1.0.
        /// </summary>
        public static float FONT_ENLARGE_RATIO => ENLARGE_ON ? 1.2f : 1.0f;
        /// <summary>
        /// The int cast truncates toward zero. For example, FONT_SIZE_22 enlarged is 22 × 1.2 =
        /// 26.4, giving 26, and FONT_SIZE_31 gives 37.2, which becomes 37.
        /// </summary>
        public static int FONT_SIZE_20 => (int)(20 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_22 => (int)(22 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_24 => (int)(24 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_26 => (int)(26 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_27 => (int)(27 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_30 => (int)(30 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_31 => (int)(31 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_32 => (int)(32 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_34 => (int)(34 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_35 => (int)(35 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_36 => (int)(36 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_40 => (int)(40 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_46 => (int)(46 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_52 => (int)(52 * FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_74 => (int)(74 * FONT_ENLARGE_RATIO);
    }

    public class GUIPath
    {
        /// <summary>
        /// Maps a normal image path to its high-contrast variant when GUIDef.HIGHCONTRAST_ON is
        /// set, by string equality against each known path. Any path with no match, including null,
        /// comes back as given.
        /// </summary>
        public static string Convert(string origin)
        {
            string imagePath = "";
            if (GUIDef.HIGHCONTRAST_ON)
            {
                // Checked top to bottom, so the first equal path wins. Each GUIDef property is
                // rebuilt here, so the matching uses the current SHARED_LIB_PATH.
                imagePath = (origin == GUIDef.ROOT_BG_IMAGE) ? GUIDef.ROOT_BG_IMAGE_HC : (origin == GUIDef.PREVIEW_BG_IMAGE) ?
                    GUIDef.PREVIEW_BG_IMAGE_HC : (origin == GUIDef.CATEGORY_BG_IMAGE) ? GUIDef.CATEGORY_BG_IMAGE_HC :
                    (origin == GUIDef.CATEGORY_DOT_FOCUS) ? GUIDef.CATEGORY_DOT_FOCUS_HC : (origin == GUIDef.CATEGORY_DOT_NORMAL) ?
                    GUIDef.CATEGORY_DOT_NORMAL_HC : (origin == GUIDef.LEFT_INDICATOR) ? GUIDef.LEFT_INDICATOR_HC :
                    (origin == GUIDef.RIGHT_INDICATOR) ? GUIDef.RIGHT_INDICATOR_HC : (origin == GUIDef.UP_INDICATOR) ?
                    GUIDef.UP_INDICATOR_HC : (origin == GUIDef.DOWN_INDICATOR) ? GUIDef.DOWN_INDICATOR_HC :
                    (origin == GUIDef.FOCUS_UP_INDICATOR) ? GUIDef.FOCUS_UP_INDICATOR_HC : (origin == GUIDef.FOCUS_DOWN_INDICATOR) ?
                    GUIDef.FOCUS_DOWN_INDICATOR_HC : origin;
            }
            else
            {
                imagePath = origin;
            }

            // Logs on every call, including calls that return the input unchanged.
            FSLogger.Debug("imagePath " + imagePath);
            return imagePath;
        }
    }
}
