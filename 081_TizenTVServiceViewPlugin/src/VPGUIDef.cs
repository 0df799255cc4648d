/*
 * Static shared definitions for the view plugins: named easing curves, theme text settings, a
 * font-size helper and resource paths. Each AlphaFunction is a cubic Bezier curve built from two
 * control points. The path properties are expression-bodied, so they are recomputed on each read
 * and reflect the system properties at that moment.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    public class VPGUIDef
    {
        /// <summary>
        /// Control points with y above 1, as here, make the curve overshoot its end value before
        /// settling, whereas BASIC and BREATH_IN keep y between 0 and 1.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC_PRINCIPLE = new AlphaFunction(new Vector2(0.21f, 2f), new Vector2(0.54f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.6f), new Vector2(0f, 1.15f));
        public static readonly AlphaFunction ALPHAFUNCTION_IN_OUT = new AlphaFunction(new Vector2(0.21f, 1.61f), new Vector2(0.55f, 1.17f));
        public static readonly AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.5f, 0f), new Vector2(0.7f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_OUT = new AlphaFunction(new Vector2(0.19f, 1.0f), new Vector2(0.22f, 1.0f));

        /// <summary>
        /// The FLUX curves differ from the similarly named ones above; for example, FLUX_BASIC ends
        /// at (0.15, 1) where BASIC ends at (0, 1).
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_OUT = new AlphaFunction(new Vector2(0.15f, 1.0f), new Vector2(0.35f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_APPEAR_02 = new AlphaFunction(new Vector2(0.320f, 1.35f), new Vector2(0.3f, 1.0f));
        /// <summary>Whether the texts take the theme's colour (THEME_COLOR) instead of their own.</summary>
        public static bool IS_THEME_MODE { get; set; } = false;
        public static Color THEME_COLOR { get; set; } = null;

        /// <summary>A font size, a fifth larger while the TV's enlarge setting is on (truncated).</summary>
        public static int FontSize(int size) => (int)(size * (Tizen.TV.NUI.SystemProperty.Instance.Enlarge ? 1.2f : 1.0f));

        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_ELASTIC = new AlphaFunction(new Vector2(0.21f, 1.5f), new Vector2(0.54f, 1.0f));

        public static string CONTENT_TILE_LOCK => ResourceUtility.GetCommonResourcePath("i_icon_thumbnailinfo_lock", ResourceUtility.ResourceSizes.R_1080x1080);
        /// <summary>
        /// Picks a .png file on Tizen Lite systems and .svg otherwise; num goes straight into the
        /// file name, so 3 resolves eden_i_icon_badge_3 with that extension.
        /// </summary>
        public static string BADGE_NUM(int num) => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", $"eden_i_icon_badge_{num}" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));

        public static string ROUND_STROKE => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "eden_i_img_uiplate_round_stroke_hc.png");
        public static string APP_MASKING_FOCUSED => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "multiview_appicon_masking_eden_preview_f.png");
        public static string APP_MASKING_UNFOCUSED => ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "multiview_appicon_masking_eden_preview_n.png");
        /// <summary>
        /// The .9.png files are nine-patch images, which stretch their middle while keeping the
        /// edges fixed, so a single image fits tiles of any size.
        /// </summary>
        public static string FOCUSED_INNERLINE => ResourceUtility.GetCommonResourcePath("i_img_c_imagetile_innerline_f.9.png", ResourceUtility.ResourceSizes.R_1080x1080);
        public static string UNFOCUSED_INNERLINE => ResourceUtility.GetCommonResourcePath("i_img_c_imagetile_innerline_n.9.png", ResourceUtility.ResourceSizes.R_1080x1080);
    }
}
