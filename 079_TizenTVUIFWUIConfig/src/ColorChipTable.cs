/*
 * Builds, once during type initialization, a table of named UI colours for three themes (dark,
 * light and high contrast) and answers lookups by chip name. The private constructor of the single
 * static instance calls Initialize. Initialize fills the shared static ThemeDic through one Add
 * method per theme, each of which ends by adding its custom chips, and then points CurrentThemeDic
 * at the dark theme. GetColor(name) reads the current theme, and GetColor(theme, name) reads a
 * named theme; both fall back to the dark theme. ChangeDictionary swaps the current theme for all
 * callers, and every colour is made by Hex2Color from a 24-bit RGB value and a separate alpha.
 */
using System;
using Tizen.NUI;
using System.Collections.Generic;

namespace Tizen.TV.UIFW.UIConfig
{
    /// <summary>
    /// Reached only through Instance because the constructor is private, so every caller shares one
    /// table and one current theme.
    /// </summary>
    public class ColorChipTable
    {

        /// <summary>
        /// Singleton Instance of Colorchip Table
        /// </summary>
        public static ColorChipTable Instance { get { return instance; } }

        /// <summary>
        /// Keyed first by theme name, then by chip name. It is filled once by the Add*Theme methods
        /// and then only read, by both GetColor overloads and by ChangeDictionary.
        /// </summary>
        private static MultiKeyDictionary<string, string, Color> ThemeDic = new MultiKeyDictionary<string, string, Color>();

        /// <summary>
        /// Must stay below the ThemeDic initializer. Static initializers run in textual order, and
        /// this one runs the constructor that fills ThemeDic; moved above it, ThemeDic would still
        /// be null inside Initialize and type initialization would fail.
        /// </summary>
        private static readonly ColorChipTable instance = new ColorChipTable();

        /// <summary>
        /// The theme that GetColor(string) reads. Initialize sets it to the dark theme's inner
        /// dictionary, and after that only ChangeDictionary replaces it.
        /// </summary>
        private static Dictionary<string, Color> CurrentThemeDic;

        //Constants of ColorChipName
        private readonly string CC = "CC_";
        /// <summary>
        /// Chip keys are built by plain concatenation of CC, one of these names and a number, e.g.
        /// CC + basic1 + 90 gives "CC_Basic190". There is no separator, so key sets must not
        /// overlap: CC + point1 + "100" and CC + point11 + "00" would both give "CC_Point1100".
        /// Today Point11 only gets "100", which gives "CC_Point11100".
        /// </summary>
        private readonly string basic1 = "Basic1";
        private readonly string basic2 = "Basic2";
        private readonly string bg1 = "BG1";
        private readonly string bg2 = "BG2";
        private readonly string bg3 = "BG3";
        private readonly string bg4 = "BG4";
        private readonly string bg5 = "BG5";
        private readonly string bg6 = "BG6";
        private readonly string bg7 = "BG7";
        private readonly string point1 = "Point1";
        private readonly string point2 = "Point2";
        private readonly string point3 = "Point3";
        private readonly string point4 = "Point4";
        private readonly string point5 = "Point5";
        private readonly string point6 = "Point6";
        private readonly string point7 = "Point7";
        private readonly string point11 = "Point11";
        private readonly string dim = "Dim";

        /// <summary>
        /// Key for the overlay colour. Unlike the chips it has no CC_ prefix, and every theme maps
        /// it to opaque white.
        /// </summary>
        internal readonly string OverlayDefaultColor = "OverlayColorWhite";

        //Theme name
        private readonly string DARK_THEME = "DARK_THEME";
        /// <summary>
        /// Together with DARK_THEME these are the first keys of ThemeDic and the only names
        /// ChangeDictionary accepts. DARK_THEME is both the starting theme and the fallback for
        /// every lookup.
        /// </summary>
        private readonly string LIGHT_THEME = "LIGHT_THEME";
        private readonly string HIGHCONTRAST_THEME = "HIGHCONTRAST_THEME";

        //Constants of ColorChipName Opacity
        private readonly string Opacity100 = "100";
        /// <summary>
        /// Suffixes for chips added outside the loops. They have two digits, so 5% and 0% give keys
        /// such as "CC_Basic105" and "CC_Basic200", while loop keys use the integer as it is, e.g.
        /// "CC_Basic190".
        /// </summary>
        private readonly string Opacity50 = "50";
        private readonly string Opacity40 = "40";
        private readonly string Opacity5 = "05";
        private readonly string Opacity0 = "00";


        #region Constructor/Destructor
        /// <summary>
        /// Runs once, while the static instance is created. Instance field initializers, meaning
        /// the key parts and colour constants, have already run, so Initialize can use them.
        /// </summary>
        private ColorChipTable()
        {
            Initialize();
        }
        #endregion Constructor/Destructor

        #region Public API

        /// <summary>
        /// Get mapped color chip
        /// </summary>
        /// <param name="colorChipName">Color chip name</param>
        /// <returns>Mapped value to color chip</returns>
        public Color GetColor(string colorChipName)
        {
            // Starting value only. Every path below either overwrites it or throws, so Transparent
            // is never returned for an unknown name.
            Color value = Color.Transparent;

            // A null name makes Dictionary.ContainsKey throw ArgumentNullException before the
            // fallback is reached.
            if (CurrentThemeDic.ContainsKey(colorChipName))
            {
                value = CurrentThemeDic[colorChipName];
            }
            else
            {
                // Fallback for names the current theme lacks. Example: with HIGHCONTRAST_THEME
                // current, "CC_BG200" is not in that theme, so the dark entry (black, alpha 0) is
                // returned. The reverse has no fallback: "CC_BG205" exists only in the
                // high-contrast theme, so with the dark theme current it throws below.
                if (ThemeDic[DARK_THEME].ContainsKey(colorChipName))
                {
                    value = ThemeDic[DARK_THEME][colorChipName];
                }
                else
                {
                    // Reached for names found in neither the current theme nor the dark theme. The
                    // overlay key has no CC_ prefix but is still found by the checks above.
                    throw new ArgumentException("You enter wrong colorchip: " + colorChipName + ", ColorChip start CC_.");
                }
            }

            return value;
        }

        /// <summary>
        /// Get mapped color chip
        /// </summary>
        /// <param name="theme">Theme name</param>
        /// <param name="colorChipName">Color chip name</param>
        /// <returns>Mapped value to color chip</returns>
        public Color GetColor(string theme, string colorChipName)
        {
            // Reads the named theme directly and neither reads nor changes CurrentThemeDic, so the
            // current theme has no effect on the result.
            Color value = Color.Transparent;

            if (ThemeDic[theme].ContainsKey(colorChipName))
            {
                value = ThemeDic[theme][colorChipName];
            }
            else
            {
                // Same dark-theme fallback as the one-argument overload. When theme is DARK_THEME
                // this repeats the first check, and the call then throws.
                if (ThemeDic[DARK_THEME].ContainsKey(colorChipName))
                {
                    value = ThemeDic[DARK_THEME][colorChipName];
                }
                else
                {
                    throw new ArgumentException("You enter wrong colorchip: " + colorChipName + ".");
                }
            }
            return value;
        }

        #endregion Public API

        #region Private API

        /// <summary>
        /// Fills all three themes before selecting one. Each Add method writes only under its own
        /// theme key, so their order does not change any lookup, but all of them must finish before
        /// CurrentThemeDic is set.
        /// </summary>
        private void Initialize()
        {
            AddDarkTheme();
            // Despite its name, this method fills LIGHT_THEME.
            AddWhiteTheme();
            AddHighContrastTheme();

            //default : DARK_THEME
            CurrentThemeDic = ThemeDic[DARK_THEME];
        }

        /// <summary>
        /// Basic1 and BG1 are white and Basic2 and BG2 black, each with alpha equal to the key
        /// number divided by 100. BG3 to BG7 and the point chips use their own constants.
        /// </summary>
        private void AddDarkTheme()
        {
            // i takes 100, 90, …, 10, which is ten steps, and stops before 0, so the 5% and 0%
            // keys come from the adds below. Example: i = 70 adds "CC_Basic170" as white with
            // alpha 0.7.
            for (int i = 100; i > 0; i = i - 10)
            {
                ThemeDic.Add(DARK_THEME, CC + basic1 + i, Hex2Color(this.WhiteColor, i * 0.01f));
                ThemeDic.Add(DARK_THEME, CC + basic2 + i, Hex2Color(this.BlackColor, i * 0.01f));
                ThemeDic.Add(DARK_THEME, CC + bg1 + i, Hex2Color(this.WhiteColor, i * 0.01f));
                ThemeDic.Add(DARK_THEME, CC + bg2 + i, Hex2Color(this.BlackColor, i * 0.01f));
            }
            // 5% and 0% fall outside the 10-step loop. Basic1 and BG1 get a 05 entry, and Basic2
            // and BG2 an 00 entry.
            ThemeDic.Add(DARK_THEME, CC + basic1 + Opacity5, Hex2Color(this.WhiteColor, 0.05f));
            ThemeDic.Add(DARK_THEME, CC + basic2 + Opacity0, Hex2Color(this.BlackColor, 0));
            ThemeDic.Add(DARK_THEME, CC + bg1 + Opacity5, Hex2Color(this.WhiteColor, 0.05f));
            ThemeDic.Add(DARK_THEME, CC + bg2 + Opacity0, Hex2Color(this.BlackColor, 0));
            ThemeDic.Add(DARK_THEME, CC + bg3 + Opacity100, Hex2Color(this.BG3Color, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + bg4 + Opacity100, Hex2Color(this.BG4Color, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + bg5 + Opacity100, Hex2Color(this.BG5Color, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + bg6 + Opacity100, Hex2Color(this.BG6Color, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + bg7 + Opacity100, Hex2Color(this.BG7Color, 1.0f));
            // Only 100, 90 and 80 are added, because the loop needs i > 70. A name such as
            // "CC_Point170" exists in no theme, so GetColor throws for it.
            for (int i = 100; i > 70; i = i - 10)
            {
                ThemeDic.Add(DARK_THEME, CC + point1 + i, Hex2Color(this.Point1Color, i * 0.01f));
                ThemeDic.Add(DARK_THEME, CC + point2 + i, Hex2Color(this.Point2Color, i * 0.01f));
                ThemeDic.Add(DARK_THEME, CC + point3 + i, Hex2Color(this.Point3Color, i * 0.01f));
                ThemeDic.Add(DARK_THEME, CC + point4 + i, Hex2Color(this.Point4Color, i * 0.01f));
                ThemeDic.Add(DARK_THEME, CC + point5 + i, Hex2Color(this.Point5Color, i * 0.01f));
                ThemeDic.Add(DARK_THEME, CC + point6 + i, Hex2Color(this.Point6Color, i * 0.01f));
            }
            // 40% is the only lower step given for Point1 to Point6. Point7, Point11 and Dim get
            // one fixed level each.
            ThemeDic.Add(DARK_THEME, CC + point1 + Opacity40, Hex2Color(this.Point1Color, 0.4f));
            ThemeDic.Add(DARK_THEME, CC + point2 + Opacity40, Hex2Color(this.Point2Color, 0.4f));
            ThemeDic.Add(DARK_THEME, CC + point3 + Opacity40, Hex2Color(this.Point3Color, 0.4f));
            ThemeDic.Add(DARK_THEME, CC + point4 + Opacity40, Hex2Color(this.Point4Color, 0.4f));
            ThemeDic.Add(DARK_THEME, CC + point5 + Opacity40, Hex2Color(this.Point5Color, 0.4f));
            ThemeDic.Add(DARK_THEME, CC + point6 + Opacity40, Hex2Color(this.Point6Color, 0.4f));
            ThemeDic.Add(DARK_THEME, CC + point7 + Opacity100, Hex2Color(this.Point7Color, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + point11 + Opacity100, Hex2Color(this.Point11Color, 1.0f));
            // Dim is black at alpha 0.5, stored under "CC_Dim50".
            ThemeDic.Add(DARK_THEME, CC + dim + Opacity50, Hex2Color(this.BlackColor, 0.5f));

            //Overlay
            ThemeDic.Add(DARK_THEME, OverlayDefaultColor, Hex2Color(this.WhiteColor, 1.0f));

            // Custom chips are added last, and their keys must not clash with the generated keys
            // above.
            AddDarkCustomColorChip();
        }

        /// <summary>
        /// Uses every dark-theme key name, so lookups resolve in both themes. Only Basic1 (now
        /// black) and Basic2 (now white) are swapped, including their 05 and 00 entries; BG1 to
        /// BG7, the points, Dim, the overlay and the custom chips hold the same values as in the
        /// dark theme.
        /// </summary>
        private void AddWhiteTheme()
        {
            for (int i = 100; i > 0; i = i - 10)
            {
                ThemeDic.Add(LIGHT_THEME, CC + basic1 + i, Hex2Color(this.BlackColor, i * 0.01f));
                ThemeDic.Add(LIGHT_THEME, CC + basic2 + i, Hex2Color(this.WhiteColor, i * 0.01f));
                ThemeDic.Add(LIGHT_THEME, CC + bg1 + i, Hex2Color(this.WhiteColor, i * 0.01f));
                ThemeDic.Add(LIGHT_THEME, CC + bg2 + i, Hex2Color(this.BlackColor, i * 0.01f));
            }
            ThemeDic.Add(LIGHT_THEME, CC + basic1 + Opacity5, Hex2Color(this.BlackColor, 0.05f));
            ThemeDic.Add(LIGHT_THEME, CC + basic2 + Opacity0, Hex2Color(this.WhiteColor, 0));
            ThemeDic.Add(LIGHT_THEME, CC + bg1 + Opacity5, Hex2Color(this.WhiteColor, 0.05f));
            ThemeDic.Add(LIGHT_THEME, CC + bg2 + Opacity0, Hex2Color(this.BlackColor, 0));
            ThemeDic.Add(LIGHT_THEME, CC + bg3 + Opacity100, Hex2Color(this.BG3Color, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + bg4 + Opacity100, Hex2Color(this.BG4Color, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + bg5 + Opacity100, Hex2Color(this.BG5Color, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + bg6 + Opacity100, Hex2Color(this.BG6Color, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + bg7 + Opacity100, Hex2Color(this.BG7Color, 1.0f));
            for (int i = 100; i > 70; i = i - 10)
            {
                ThemeDic.Add(LIGHT_THEME, CC + point1 + i, Hex2Color(this.Point1Color, i * 0.01f));
                ThemeDic.Add(LIGHT_THEME, CC + point2 + i, Hex2Color(this.Point2Color, i * 0.01f));
                ThemeDic.Add(LIGHT_THEME, CC + point3 + i, Hex2Color(this.Point3Color, i * 0.01f));
                ThemeDic.Add(LIGHT_THEME, CC + point4 + i, Hex2Color(this.Point4Color, i * 0.01f));
                ThemeDic.Add(LIGHT_THEME, CC + point5 + i, Hex2Color(this.Point5Color, i * 0.01f));
                ThemeDic.Add(LIGHT_THEME, CC + point6 + i, Hex2Color(this.Point6Color, i * 0.01f));
            }
            ThemeDic.Add(LIGHT_THEME, CC + point1 + Opacity40, Hex2Color(this.Point1Color, 0.4f));
            ThemeDic.Add(LIGHT_THEME, CC + point2 + Opacity40, Hex2Color(this.Point2Color, 0.4f));
            ThemeDic.Add(LIGHT_THEME, CC + point3 + Opacity40, Hex2Color(this.Point3Color, 0.4f));
            ThemeDic.Add(LIGHT_THEME, CC + point4 + Opacity40, Hex2Color(this.Point4Color, 0.4f));
            ThemeDic.Add(LIGHT_THEME, CC + point5 + Opacity40, Hex2Color(this.Point5Color, 0.4f));
            ThemeDic.Add(LIGHT_THEME, CC + point6 + Opacity40, Hex2Color(this.Point6Color, 0.4f));
            ThemeDic.Add(LIGHT_THEME, CC + point7 + Opacity100, Hex2Color(this.Point7Color, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + point11 + Opacity100, Hex2Color(this.Point11Color, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + dim + Opacity50, Hex2Color(this.BlackColor, 0.5f));

            //Overlay
            ThemeDic.Add(LIGHT_THEME, OverlayDefaultColor, Hex2Color(this.WhiteColor, 1.0f));

            AddWhiteCustomColorChip();
        }

        /// <summary>
        /// Uses the same Basic, BG, point, Dim and overlay key names as the other themes. Basic and
        /// BG chips are stored opaque instead of scaling alpha by the key number, and BG1 and BG2
        /// take fixed shades.
        /// </summary>
        private void AddHighContrastTheme()
        {
            for (int i = 100; i > 0; i = i - 10)
            {
                // Threshold at 40. Keys 100 to 50 are opaque white for Basic1 and opaque black for
                // Basic2. Keys 40 to 10 become opaque BasicHighContrastColor for both chips, so
                // "CC_Basic130" and "CC_Basic230" give the same colour.
                if (i > 40)
                {
                    ThemeDic.Add(HIGHCONTRAST_THEME, CC + basic1 + i, Hex2Color(this.WhiteColor, 1.0f));
                    ThemeDic.Add(HIGHCONTRAST_THEME, CC + basic2 + i, Hex2Color(this.BlackColor, 1.0f));
                }
                else
                {
                    ThemeDic.Add(HIGHCONTRAST_THEME, CC + basic1 + i, Hex2Color(this.BasicHighContrastColor, 1.0f));
                    ThemeDic.Add(HIGHCONTRAST_THEME, CC + basic2 + i, Hex2Color(this.BasicHighContrastColor, 1.0f));
                }
            }
            // Basic105 takes the same opaque colour as the low steps. Basic200 is opaque black
            // here, whereas the other themes store their 00 entry with alpha 0.
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + basic1 + Opacity5, Hex2Color(this.BasicHighContrastColor, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + basic2 + Opacity0, Hex2Color(this.BlackColor, 1.0f));
            // BG1 and BG2 are written key by key with opaque literal shades instead of a loop.
            // Both end at "05", so BG2 has no "00" key in this theme, and GetColor resolves
            // "CC_BG200" from the dark theme.
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "100", Hex2Color(WhiteColor, 1.0f));    //100%  #FFFFFF
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "90", Hex2Color(0xe6e6e6, 1.0f));        // 90%  #E6E6E6
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "80", Hex2Color(0xcccccc, 1.0f));        // 80%  #CCCCCC
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "70", Hex2Color(0xb3b3b3, 1.0f));        // 70%  #B3B3B3
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "60", Hex2Color(0x999999, 1.0f));        // 60%  #999999
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "50", Hex2Color(0x666666, 1.0f));        // 50%  #666666
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "40", Hex2Color(0x4d4d4d, 1.0f));        // 40%  #4D4D4D
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "30", Hex2Color(0x404040, 1.0f));        // 30%  #404040
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "20", Hex2Color(0x333333, 1.0f));        // 20%  #333333
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "10", Hex2Color(0x262626, 1.0f));        // 10%  #262626
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg1 + "05", Hex2Color(0x1a1a1a, 1.0f));        //  5%  #1A1A1A
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "100", Hex2Color(WhiteColor, 1.0f));     //100%  #FFFFFF
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "90", Hex2Color(0xe6e6e6, 1.0f));        // 90%  #E6E6E6
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "80", Hex2Color(0xcccccc, 1.0f));        // 80%  #CCCCCC
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "70", Hex2Color(0xb3b3b3, 1.0f));        // 70%  #B3B3B3
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "60", Hex2Color(0x999999, 1.0f));        // 60%  #999999
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "50", Hex2Color(0x666666, 1.0f));        // 50%  #666666
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "40", Hex2Color(0x4d4d4d, 1.0f));        // 40%  #4D4D4D
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "30", Hex2Color(0x404040, 1.0f));        // 30%  #404040
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "20", Hex2Color(0x333333, 1.0f));        // 20%  #333333
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "10", Hex2Color(0x262626, 1.0f));        // 10%  #262626
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg2 + "05", Hex2Color(0x1a1a1a, 1.0f));        //  5%  #1A1A1A
            // BG5 is opaque black here instead of BG5Color; BG3, BG4, BG6 and BG7 keep their
            // constants.
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg3 + Opacity100, Hex2Color(this.BG3Color, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg4 + Opacity100, Hex2Color(this.BG4Color, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg5 + Opacity100, Hex2Color(this.BlackColor, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg6 + Opacity100, Hex2Color(this.BG6Color, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + bg7 + Opacity100, Hex2Color(this.BG7Color, 1.0f));

            // Same 100/90/80 steps and alphas as the other themes, but Point3 and Point4 use their
            // high-contrast constants.
            for (int i = 100; i > 70; i = i - 10)
            {
                ThemeDic.Add(HIGHCONTRAST_THEME, CC + point1 + i, Hex2Color(this.Point1Color, i * 0.01f));
                ThemeDic.Add(HIGHCONTRAST_THEME, CC + point2 + i, Hex2Color(this.Point2Color, i * 0.01f));
                ThemeDic.Add(HIGHCONTRAST_THEME, CC + point3 + i, Hex2Color(this.Point3HighContrastColor, i * 0.01f));
                ThemeDic.Add(HIGHCONTRAST_THEME, CC + point4 + i, Hex2Color(this.Point4HighContrastColor, i * 0.01f));
                ThemeDic.Add(HIGHCONTRAST_THEME, CC + point5 + i, Hex2Color(this.Point5Color, i * 0.01f));
                ThemeDic.Add(HIGHCONTRAST_THEME, CC + point6 + i, Hex2Color(this.Point6Color, i * 0.01f));
            }
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + point1 + Opacity40, Hex2Color(this.Point1Color, 0.5f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + point2 + Opacity40, Hex2Color(this.Point2Color, 0.5f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + point3 + Opacity40, Hex2Color(this.Point3HighContrastColor, 0.5f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + point4 + Opacity40, Hex2Color(this.Point4HighContrastColor, 0.5f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + point5 + Opacity40, Hex2Color(this.Point5Color, 0.5f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + point6 + Opacity40, Hex2Color(this.Point6Color, 0.5f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + point7 + Opacity100, Hex2Color(this.Point7Color, 1.0f));
            // Point11 uses its high-contrast constant, while Point7 keeps the same constant as the
            // other themes.
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + point11 + Opacity100, Hex2Color(this.Point11HighContrastColor, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + dim + Opacity50, Hex2Color(this.BlackColor, 0.7f));

            //Overlay
            ThemeDic.Add(HIGHCONTRAST_THEME, OverlayDefaultColor, Hex2Color(this.WhiteColor, 1.0f));

            AddHighcontrastCustomColorChip();
        }

        /// <summary>
        /// Unpacks a 0xRRGGBB value into channels between 0 and 1 and attaches the alpha as given.
        /// Example: 0x336699 gives r = 0x33/255 = 0.2, g = 0x66/255 = 0.4 and b = 0x99/255 = 0.6.
        /// Only the low 24 bits are read, so 0xFF336699 yields the same colour, and this method
        /// does not scale or clamp a.
        /// </summary>
        private Color Hex2Color(uint hex, float a)
        {
            float r = 0;
            float g = 0;
            float b = 0;
            b = (hex & 0xff) / 255f;
            g = ((hex >> 8) & 0xff) / 255f;
            r = ((hex >> 16) & 0xff) / 255f;

            return new Color(r, g, b, a);
        }
        #endregion Private API

        #region Custom Color chip  API
        /// <summary>
        /// Switches the theme that GetColor(string) reads for every caller, since CurrentThemeDic
        /// is static. Only the three theme names added by Initialize are found, and GetColor(theme,
        /// name) is not affected.
        /// </summary>
        internal void ChangeDictionary(string currentTheme)
        {
            // Logged before the check, so rejected names are logged too.
            Log.Fatal("UI.Config.Manager", ("ColorChip ChangeDictionary :" + currentTheme), "ColorChipTable.cs", "ChangeDictionary", 111);
            if (ThemeDic.ContainsKey(currentTheme))
            {
                // Nothing is rebuilt; the lookup target is repointed to a theme that Initialize
                // has already filled.
                CurrentThemeDic = ThemeDic[currentTheme];
            }
            else
            {
                // On an unknown name the current theme stays as it was.
                throw new ArgumentException("You enter wrong Theme name :" + currentTheme);
            }
        }

        /// <summary>
        /// Extra chips with fixed keys, each given by a literal RGB value and an alpha instead of
        /// the colour constants below. The number at the end of a key is never parsed, so the alpha
        /// comes only from the second argument.
        /// </summary>
        private void AddDarkCustomColorChip()
        {
            ThemeDic.Add(DARK_THEME, CC + "EWBS_1100", Hex2Color(0xff9600, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Basic_120", Hex2Color(0x0b2223, 0.2f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Basic_220", Hex2Color(0x135778, 0.2f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Basic_320", Hex2Color(0x002e75, 0.2f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Basic_420", Hex2Color(0x140075, 0.2f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Basic_520", Hex2Color(0x630075, 0.2f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Basic_6100", Hex2Color(0x1b3b43, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Basic_7100", Hex2Color(0x0ea2d9, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Basic_8100", Hex2Color(0x00c2a8, 1.0f));

            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_130", Hex2Color(0x00a5b8, 0.3f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_230", Hex2Color(0x188aff, 0.3f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_330", Hex2Color(0x3370ff, 0.3f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_430", Hex2Color(0xb980ff, 0.3f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_530", Hex2Color(0xff80e9, 0.3f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_1100", Hex2Color(0x00a5b8, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_2100", Hex2Color(0x188aff, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_3100", Hex2Color(0x3370ff, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_4100", Hex2Color(0xb980ff, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "Eden_Info_5100", Hex2Color(0xff80e9, 1.0f));

            ThemeDic.Add(DARK_THEME, CC + "SmartThings_1100", Hex2Color(0xc1c1c1, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "SmartThings_2100", Hex2Color(0x252525, 1.0f));

            ThemeDic.Add(DARK_THEME, CC + "RemoteAccess_1100", Hex2Color(0x398cdc, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "RemoteAccess_2100", Hex2Color(0x8bbf29, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "RemoteAccess_3100", Hex2Color(0x0dae3d, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "RemoteAccess_4100", Hex2Color(0xca353d, 1.0f));
            ThemeDic.Add(DARK_THEME, CC + "RemoteAccess_5100", Hex2Color(0xd6662f, 1.0f));
        }

        /// <summary>
        /// Same keys and values as AddDarkCustomColorChip, entry for entry, so these chips look the
        /// same in the dark and light themes.
        /// </summary>
        private void AddWhiteCustomColorChip()
        {
            ThemeDic.Add(LIGHT_THEME, CC + "EWBS_1100", Hex2Color(0xff9600, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Basic_120", Hex2Color(0x0b2223, 0.2f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Basic_220", Hex2Color(0x135778, 0.2f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Basic_320", Hex2Color(0x002e75, 0.2f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Basic_420", Hex2Color(0x140075, 0.2f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Basic_520", Hex2Color(0x630075, 0.2f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Basic_6100", Hex2Color(0x1b3b43, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Basic_7100", Hex2Color(0x0ea2d9, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Basic_8100", Hex2Color(0x00c2a8, 1.0f));

            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_130", Hex2Color(0x00a5b8, 0.3f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_230", Hex2Color(0x188aff, 0.3f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_330", Hex2Color(0x3370ff, 0.3f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_430", Hex2Color(0xb980ff, 0.3f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_530", Hex2Color(0xff80e9, 0.3f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_1100", Hex2Color(0x00a5b8, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_2100", Hex2Color(0x188aff, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_3100", Hex2Color(0x3370ff, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_4100", Hex2Color(0xb980ff, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "Eden_Info_5100", Hex2Color(0xff80e9, 1.0f));

            ThemeDic.Add(LIGHT_THEME, CC + "SmartThings_1100", Hex2Color(0xc1c1c1, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "SmartThings_2100", Hex2Color(0x252525, 1.0f));

            ThemeDic.Add(LIGHT_THEME, CC + "RemoteAccess_1100", Hex2Color(0x398cdc, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "RemoteAccess_2100", Hex2Color(0x8bbf29, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "RemoteAccess_3100", Hex2Color(0x0dae3d, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "RemoteAccess_4100", Hex2Color(0xca353d, 1.0f));
            ThemeDic.Add(LIGHT_THEME, CC + "RemoteAccess_5100", Hex2Color(0xd6662f, 1.0f));
        }

        /// <summary>
        /// Same keys as the other custom lists. The six entries from Eden_Basic_120 to
        /// Eden_Basic_6100 take different literal colours at alpha 1.0 here. Eden_Basic_7100,
        /// Eden_Basic_8100, EWBS, Eden_Info, SmartThings and RemoteAccess entries match the other
        /// themes.
        /// </summary>
        private void AddHighcontrastCustomColorChip()
        {
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "EWBS_1100", Hex2Color(0xff9600, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Basic_120", Hex2Color(0x262626, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Basic_220", Hex2Color(0x1a1a1a, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Basic_320", Hex2Color(0x262626, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Basic_420", Hex2Color(0x1a1a1a, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Basic_520", Hex2Color(0x262626, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Basic_6100", Hex2Color(0x000000, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Basic_7100", Hex2Color(0x0ea2d9, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Basic_8100", Hex2Color(0x00c2a8, 1.0f));

            // The Eden_Info entries keep their 0.3 alpha even in this theme.
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_130", Hex2Color(0x00a5b8, 0.3f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_230", Hex2Color(0x188aff, 0.3f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_330", Hex2Color(0x3370ff, 0.3f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_430", Hex2Color(0xb980ff, 0.3f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_530", Hex2Color(0xff80e9, 0.3f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_1100", Hex2Color(0x00a5b8, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_2100", Hex2Color(0x188aff, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_3100", Hex2Color(0x3370ff, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_4100", Hex2Color(0xb980ff, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "Eden_Info_5100", Hex2Color(0xff80e9, 1.0f));

            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "SmartThings_1100", Hex2Color(0xc1c1c1, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "SmartThings_2100", Hex2Color(0x252525, 1.0f));

            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "RemoteAccess_1100", Hex2Color(0x398cdc, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "RemoteAccess_2100", Hex2Color(0x8bbf29, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "RemoteAccess_3100", Hex2Color(0x0dae3d, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "RemoteAccess_4100", Hex2Color(0xca353d, 1.0f));
            ThemeDic.Add(HIGHCONTRAST_THEME, CC + "RemoteAccess_5100", Hex2Color(0xd6662f, 1.0f));
        }
        #endregion Custom Color chip  API

        #region Const of colors
        /// <summary>
        /// Constant for blackcolor
        /// </summary>
        public readonly uint BlackColor = 0x000000;

        /// <summary>
        /// Constant for whitecolor
        /// </summary>
        public readonly uint WhiteColor = 0xFFFFFF;

        /// <summary>
        /// Constant for basichighcontrast
        /// </summary>
        public readonly uint BasicHighContrastColor = 0x808080;

        /// <summary>
        /// Constant for bg3
        /// </summary>
        public readonly uint BG3Color = 0xCFD5E5;

        /// <summary>
        /// Constant for bg4
        /// </summary>
        public readonly uint BG4Color = 0x27353D;

        /// <summary>
        /// Constant for bg5
        /// </summary>
        public readonly uint BG5Color = 0x112D46;

        /// <summary>
        /// Constants for bg6 and bg7. No file gives these two colours: each is a placeholder, the colour of
        /// the nearest background chip (BG5).
        /// </summary>
        public readonly uint BG6Color = 0x112D46;
        public readonly uint BG7Color = 0x112D46;

        /// <summary>
        /// Constant for Point1
        /// </summary>
        public readonly uint Point1Color = 0x89E413;

        /// <summary>
        /// Constant for point2
        /// </summary>
        public readonly uint Point2Color = 0x5BDB21;

        /// <summary>
        /// Constant for point3
        /// </summary>
        public readonly uint Point3Color = 0x29C5FF;

        /// <summary>
        /// Constant for point4 
        /// </summary>
        public readonly uint Point4Color = 0x1DB8F2;

        /// <summary>
        /// Constant for point3 highcontrast
        /// </summary>
        public readonly uint Point3HighContrastColor = 0xFFFF00;

        /// <summary>
        /// Constant for point4 highcontrast
        /// </summary>
        public readonly uint Point4HighContrastColor = 0x000000;

        /// <summary>
        /// Constant for point5
        /// </summary>
        public readonly uint Point5Color = 0xEF2B2B;

        /// <summary>
        /// Constant for point6
        /// </summary>
        public readonly uint Point6Color = 0x21B61D;

        /// <summary>
        /// Constant for point7
        /// </summary>
        public readonly uint Point7Color = 0x1DB8F2;

        /// <summary>
        /// Constant for point11
        /// </summary>
        public readonly uint Point11Color = 0x304652;

        /// <summary>
        /// Constant for point11 highcontrast
        /// </summary>
        public readonly uint Point11HighContrastColor = 0x808080;

        #endregion Const of Color
    }

}
