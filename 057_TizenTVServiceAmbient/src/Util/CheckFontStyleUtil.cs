/*
 * Holds two small colour helpers for font styling. One maps the strings "Black" and "White" to an
 * EFontStyle value. The other converts a NUI Color to hue, saturation and lightness through a
 * nested HSL struct with value equality.
 */
using Tizen.NUI;
using System;
using static Tizen.TV.Service.Ambient.Util.CheckFontStyleUtil;
namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// CheckFontStyleUtil Utility.
    /// </summary>
    internal class CheckFontStyleUtil
    {
        /// <summary>
        /// the structure for HSL.
        /// </summary>
        private struct HSL
        {
            /// <summary>
            /// the hue value.
            /// </summary>
            private int _h;
            /// <summary>
            /// the saturation value.
            /// </summary>
            private float _s;
            /// <summary>
            /// the lightness value.
            /// </summary>
            private float _l;

            /// <summary>
            /// HSL structure constructor.
            /// </summary>
            public HSL(int h, float s, float l)
            {
                _h = h;
                _s = s;
                _l = l;
            }

            /// <summary>
            /// Hue : the hue of hsl.
            /// </summary>
            public int H
            {
                get
                {
                    return _h;
                }
                set
                {
                    _h = value;
                }
            }

            /// <summary>
            /// Saturation : the Saturation of hsl.
            /// </summary>
            public float S
            {
                get
                {
                    return _s;
                }
                set
                {
                    _s = value;
                }
            }

            /// <summary>
            /// Lightness : the lightness of hsl.
            /// </summary>
            public float L
            {
                get
                {
                    return _l;
                }
                set
                {
                    _l = value;
                }
            }

            /// <summary>
            /// Equals : the check value of hsl from ContentApp.
            /// </summary>
            public bool Equals(HSL hsl)
            {
                // Ensure that hue, saturation and lightness are exactly the same.
                if ((this.H == hsl.H) && (this.S == hsl.S) && (this.L == hsl.L))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Expects R, G and B as floats in 0 to 1. Lightness is the mean of max and min. Saturation
        /// uses delta/(max+min) up to L 0.5 and delta/(2-max-min) above. Hue is a fraction of a
        /// turn from the sector of the largest channel, scaled to 0 to 359 degrees. For example,
        /// (0.2,0.4,0.6) gives L 0.4, S 0.5 and hue 0.583, so H is about 210.
        /// </summary>
        private static HSL RGBToHSL(Color rgb)
        {
            HSL hsl = new HSL();
            float r = rgb.R;
            float g = rgb.G;
            float b = rgb.B;
            SerialLog.E("[" + r + "," + g + "," + b + "]");

            float min = Math.Min(Math.Min(r, g), b);
            float max = Math.Max(Math.Max(r, g), b);
            float delta = max - min;

            hsl.L = (max + min) / 2;

            // Grey has no hue, and dividing by a zero delta would fail, so H and S are both set to
            // 0.
            if (delta == 0)
            {
                hsl.H = 0;
                hsl.S = 0.0f;
            }
            else
            {
                hsl.S = (hsl.L <= 0.5) ? (delta / (max + min)) : (delta / (2 - max - min));

                float hue;

                if (r == max) {
                    hue = ((g - b) / 6) / delta;
                } else if (g == max) {
                    hue = (1.0f / 3) + ((b - r) / 6) / delta;
                } else {
                    hue = (2.0f / 3) + ((r - g) / 6) / delta;
                }

                // The red sector can produce a negative fraction; for example, (1,0,0.5) gives
                // -0.083, which becomes 0.917, or about 330 degrees.
                if (hue < 0)
                    hue += 1;
                if (hue > 1)
                    hue -= 1;

                // The cast truncates toward zero, so a fraction just under a whole degree drops to
                // the lower degree.
                hsl.H = (int)(hue * 360);
            }
            return hsl;
        }
        /// <summary>
        /// The match is exact and case-sensitive; any other text, including null, yields
        /// E_BLACK_FONT.
        /// </summary>
        internal static EFontStyle ConverFontStyle(string stringColor)
        {
            EFontStyle eFontStyle = EFontStyle.E_BLACK_FONT;
            if (stringColor == "Black")
            {
                eFontStyle = EFontStyle.E_BLACK_FONT;
            }
            else if(stringColor == "White")
            {
                eFontStyle = EFontStyle.E_WHITE_FONT;
            }

            return eFontStyle;
        }
    }
}
