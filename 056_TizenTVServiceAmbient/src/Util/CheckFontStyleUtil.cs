/*
 * Chooses a black or white font, either from a background image or from a color name. GetFontStyle
 * asks the platform color picker for the image's picked color and converts it to hue, saturation
 * and lightness with RGBToHSL. It picks black when lightness is above 60 percent. ConverFontStyle
 * maps the strings "Black" and "White" directly.
 */
using System;
using Tizen.NUI;

namespace Tizen.TV.Service.Ambient.Util
{
    class CheckFontStyleUtil
    {
        /// <summary>
        /// Hue is held in whole degrees, and saturation and lightness as fractions; Equals compares
        /// all three exactly.
        /// </summary>
        private struct HSL
        {
            int _h;
            float _s;
            float _l;
            public HSL(int h, float s, float l)
            {
                _h = h;
                _s = s;
                _l = l;
            }
            public int H { get { return _h; } set { _h = value; } }
            public float S { get { return _s; } set { _s = value; } }
            public float L { get { return _l; } set { _l = value; } }
            public bool Equals(HSL hsl)
            {
                return ((H == hsl.H) && (S == hsl.S) && (L == hsl.L));
            }
        }

        private static HSL RGBToHSL(Tizen.NUI.Color rgb)
        {
            HSL hsl = new HSL();
            float r = rgb.R;
            float g = rgb.G;
            float b = rgb.B;
            SerialLog.E("[" + r.ToString() + "," + g.ToString() + "," + b.ToString() + "]");
            float inmin = Math.Min(Math.Min(r, g), b);
            float inmax = Math.Max(Math.Max(r, g), b);
            // The channels are read as fractions between 0 and 1. For (0.8, 0.8, 0.8) the
            // difference is 0, L is 0.8, and the method returns early with H and S at 0.
            float inDif = inmax - inmin;

            // Calculate l value
            hsl.L = ((inmax + inmin) / 2);

            // If achromatic, Calculate H & S value
            if (inDif == 0)
            {
                hsl.H = 0;
                hsl.S = 0;
                return hsl;
            }

            // Step 4 : Calculate S value
            hsl.S = (hsl.L <= 0.5) ? (inDif / (inmax + inmin)) : (inDif / (2 - inmax - inmin));

            // Step 5 : Calculate H value
            float inH;
            // Hue comes from the sector of the largest channel plus an offset. For (1, 0.5, 0),
            // red is largest, inH is (0.5/6)/1 (about 0.083), and H becomes about 30 degrees.
            if (r == inmax)
            {
                inH = (((g - b) / 6) / inDif);
            }
            else if (g == inmax)
            {
                inH = (0.33333334f) + ((b - r) / 6) / inDif;
            }
            else
            {
                inH = (0.6666667f) + ((r - g) / 6) / inDif;
            }
            // Step 6 : Correct H value
            if (inH < 0) inH++;
            // Wraps inH into 0..1 before it is scaled to degrees and truncated to an int.
            if (inH > 1) inH--;
            hsl.H = (int)(inH * 360);

            return hsl;
        }

        internal static EFontStyle GetFontStyle(string bgimagePath)
        {
            // White is the fallback, so a missing file or a picker failure caught below yields
            // white.
            EFontStyle fontStyle = EFontStyle.E_WHITE_FONT;

            try
            {
                Tizen.NUI.Color result = Tizen.TV.NUI.ImageColorPicker.Instance.GetImageColorPick(bgimagePath);
                HSL hsl = RGBToHSL(result);
                

                SerialLog.E("L : " + hsl.L.ToString() + " S : " + hsl.S.ToString() + " H : " + hsl.H.ToString());
                // Lightness is scaled and truncated: 0.65 gives 65 and a black font, while 0.605
                // truncates to 60 and stays white. Only L decides; H and S are just logged.
                if ((int)(hsl.L * 100) > 60)
                {
                    fontStyle = EFontStyle.E_BLACK_FONT;
                }
            }
            catch (Exception e)
            {
                SerialLog.E("BG Image file Error : " + e.ToString());
            }

            SerialLog.E(" Font Style : " + fontStyle.ToString());
            return fontStyle;
        }

        internal static EFontStyle ConverFontStyle(string stringColor)
        {
            // The match is exact and case-sensitive; any other string, including null, keeps the
            // black default.
            EFontStyle fontStyle = EFontStyle.E_BLACK_FONT;
            if (stringColor == "Black")
            {
                fontStyle = EFontStyle.E_BLACK_FONT;
            }
            else if (stringColor == "White")
            {
                fontStyle = EFontStyle.E_WHITE_FONT;
            }
            return fontStyle;
        }
    }
}
