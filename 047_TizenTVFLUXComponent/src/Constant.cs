extern alias TVNUI;
// The system's UI settings that this library follows are 054's.
global using SystemProperty = TVNUI::Tizen.TV.NUI.SystemProperty;
global using UIDirection = TVNUI::Tizen.TV.NUI.UIDirection;
// The files that import Constant's members (using static) take those it shares with 054 from here.
global using static TVNUI::Tizen.TV.NUI.Constants;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The toolkit's fixed values: text sizes (T*, points), gaps (G*, units), motion times (DURATION_*,
    /// milliseconds), scales and opacities, motion curves (the two control points of each), and the
    /// names of common presets, colour chips and elements. The motion times, scales, opacities, curves
    /// and key repeat timing that 054's controls share are 054's Constants, which this class extends.
    /// </summary>
    public class Constant : TVNUI::Tizen.TV.NUI.Constants
    {
        // Text sizes, in points.
        public const int T16 = 16;
        public const int T20 = 20;
        public const int T24 = 24;
        public const int T28 = 28;
        public const int T32 = 32;
        public const int T36 = 36;
        public const int T40 = 40;
        public const int T44 = 44;
        public const int T48 = 48;
        public const int T52 = 52;
        public const int T56 = 56;
        public const int T64 = 64;
        public const int T68 = 68;
        public const int T72 = 72;

        // Gaps, in units.
        public const int G0 = 0;
        public const int G1 = 1;
        public const int G2 = 2;
        public const int G3 = 3;
        public const int G4 = 4;
        public const int G6 = 6;
        public const int G7 = 7;
        public const int G9 = 9;
        public const int G10 = 10;
        public const int G19 = 19;
        public const int G20 = 20;
        public const int G26 = 26;
        public const int G49 = 49;

        // Motion times, in milliseconds.
        public static readonly int DURATION_BASIC_01 = DURATION_20FRAME;
        public static readonly int DURATION_APPEAR_01 = DURATION_APPEAR_SCALE;
        public static readonly int DURATION_APPEAR_02 = DURATION_APPEAR_SCALE;
        public static readonly int DURATION_DISAPPEAR_01 = DURATION_DISAPPEAR;
        public static readonly int DURATION_DISAPPEAR_02 = DURATION_DISAPPEAR;
        public static readonly int DURATION_FADE_IN_02 = DURATION_20FRAME;
        public static readonly int DURATION_FADE_OUT_02 = DURATION_DISAPPEAR;

        // Scales and opacities.
        public static readonly float SCALE_APPEAR_01 = SCALE_APPEAR;
        public static readonly float SCALE_DISAPPEAR_01 = SCALE_APPEAR;
        public static readonly float SCALE_SELECT = SCALE_ORIGINAL;

        // Popups' scale on the screen (and under the magnifier).
        public static readonly float NORMAL_POPUP_SCALE_VALUE_LANDSCAPE = 1.0f;
        public static readonly float NORMAL_POPUP_SCALE_VALUE_PORTRAIT = 1.0f;
        public static readonly float ENLARGE_POPUP_SCALE_VALUE_LANDSCAPE = SCALE_ENLARGE;
        public static readonly float ENLARGE_POPUP_SCALE_VALUE_PORTRAIT = SCALE_ENLARGE;

        // Motion curves: the two control points of each.
        public static readonly Vector2 CURVE_APPEAR_V1 = CURVE_APPEARS_V1;
        public static readonly Vector2 CURVE_APPEAR_V2 = CURVE_APPEARS_V2;

        /// <summary>The outline width of outlined text, in pixels.</summary>
        public static readonly int OutStrokeWidth = 1;

        // Pickers: a spinner is G20 units wide, a delimiter G3, with G3 padding on each side.
        public const int SPINCONTROL_MAX_COUNT = 3;
        public static readonly int[] PickerWidth = { 26, 49, 72 };
        public static readonly int PickerHeight = G9 + 2 * G3;

        // The sliders' orientations.
        public const string HORIZONTAL = "Horizontal";
        public const string VERTICAL = "Vertical";

        // Common presets, colour chips and element names.
        public const string C_TextBoxSingleLine_01 = "C_TextBoxSingleLine_01";
        public const string C_TextBoxMultiLine_01 = "C_TextBoxMultiLine_01";
        public const string C_ButtonBasicText_02 = "C_ButtonBasicText_02";
        public const string CC_Basic1100 = "CC_Basic1100";
        public const string CC_Basic180 = "CC_Basic180";
        public const string CC_BG210 = "CC_BG210";
        public const string CC_BG6100 = "CC_BG6100";
        public const string RootLayout = "RootLayout";
        public const string FlexV = "FlexV";
        public const string Title = "Title";
        public const string Message = "Message";
        public const string Label = "Label";
        public const string Custom = "Custom";
        public const string BackgroundImage = "BackgroundImage";
        public const string EmptyString = "";
    }

    /// <summary>The names of common presets and elements.</summary>
    public static class Components
    {
        public const string TextBoxSingleLine_01 = "C_TextBoxSingleLine_01";
        public const string TextBoxMultiLine_01 = "C_TextBoxMultiLine_01";
        public const string ScrollBarH_01 = "C_ScrollBarH_01";
        public const string ScrollBarV_01 = "C_ScrollBarV_01";
        public const string DividerV = "I_DividerV_Center";
        public const string DividerAuto = "I_DividerAuto";
        public const string ProgressBar = "ProgressBar";
        public const string ProgressCircle = "ProgressCircle";
        public const string CurrentValue = "CurrentValue";
    }

    /// <summary>The names of the text weights (the font family of each weight).</summary>
    public static class Fonts
    {
        public const string QuavilorOneUI500 = "QuavilorOneUI_500";
        public const string QuavilorOneUI600 = "QuavilorOneUI_600";
    }
}
