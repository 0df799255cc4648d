/*
 * Builds a text subtitle event from native data. The base constructor first marshals the attribute
 * array into _attributes. This constructor then reads the subtitle text as an ANSI string and
 * copies each font attribute it recognizes into a SubtitleFont. Attribute types not listed in the
 * switch are passed over here; the base constructor handles external index, timestamp and raw
 * text.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Provides subtitle data of type extention.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class TextSubtitleUpdatedEventArgs : SubtitleExtentionUpdatedEventArgs
    {
        /// <summary>
        /// Holds the styling read from the attributes. Any style whose attribute is absent keeps
        /// its default, which is 0, or null for FontFamily.
        /// </summary>
        internal class SubtitleFont
        {
            public string FontFamily { get; internal set; }
            public int Size { get; internal set; }
            public int Weight { get; internal set; }
            public int Style { get; internal set; }
            public int Color { get; internal set; }
            public int BackgroundColor { get; internal set; }
            public float Opacity { get; internal set; }
            public float BackgroundOpacity { get; internal set; }
            public int TextOutlineColor { get; internal set; }
            public int TextOutlineThickness { get; internal set; }
            public int TextOutlineBlurRadius { get; internal set; }
            public int VerticalAlign { get; internal set; }
            public int HorizontalAlign { get; internal set; }
        }

        internal TextSubtitleUpdatedEventArgs(ulong duration, IntPtr sub, uint attributeCount, IntPtr attributes) :
            base(duration, attributeCount, attributes)
        {
            Log.Info(LogTag, "Text");
            Font = new SubtitleFont();

            // sub is read as a null-terminated ANSI string.
            Subtitle = Marshal.PtrToStringAnsi(sub);

            // The loop walks the same attributeCount entries the base filled in. If a type appears
            // twice, the later value overwrites the earlier one.
            for (uint i = 0; i < attributeCount; ++i)
            {
                // Each type reads its own member of the native union: FontFamily reads _str; Size,
                // Opacity and BackgroundOpacity read _float; all the other styles read _int.
                switch (_attributes[i].Type)
                {
                    case PlayerSubtitleAttributeType.FONT_FAMILY:
                        Font.FontFamily = Marshal.PtrToStringAnsi(_attributes[i].UnionData._str);
                        break;
                    // The size arrives as a float and the cast truncates it, so 24.7 becomes 24.
                    case PlayerSubtitleAttributeType.FONT_SIZE:
                        Font.Size = (int)_attributes[i].UnionData._float;
                        break;
                    case PlayerSubtitleAttributeType.FONT_WEIGHT:
                        Font.Weight = _attributes[i].UnionData._int;
                        break;
                    case PlayerSubtitleAttributeType.FONT_STYLE:
                        Font.Style = _attributes[i].UnionData._int;
                        break;
                    case PlayerSubtitleAttributeType.FONT_COLOR:
                        Font.Color = _attributes[i].UnionData._int;
                        break;
                    case PlayerSubtitleAttributeType.FONT_BG_COLOR:
                        Font.BackgroundColor = _attributes[i].UnionData._int;
                        break;
                    case PlayerSubtitleAttributeType.FONT_OPACITY:
                        // Opacity values are kept as floats without conversion.
                        Font.Opacity = _attributes[i].UnionData._float;
                        break;
                    case PlayerSubtitleAttributeType.FONT_BG_OPACITY:
                        Font.BackgroundOpacity = _attributes[i].UnionData._float;
                        break;
                    // The outline color, thickness and blur radius come from the three FONT_TO
                    // attributes.
                    case PlayerSubtitleAttributeType.FONT_TOC:
                        Font.TextOutlineColor = _attributes[i].UnionData._int;
                        break;
                    case PlayerSubtitleAttributeType.FONT_TOT:
                        Font.TextOutlineThickness = _attributes[i].UnionData._int;
                        break;
                    case PlayerSubtitleAttributeType.FONT_TOBR:
                        Font.TextOutlineBlurRadius = _attributes[i].UnionData._int;
                        break;
                    // Alignment values are stored as the raw integers from the native attributes.
                    case PlayerSubtitleAttributeType.FONT_V_ALIGN:
                        Font.VerticalAlign = _attributes[i].UnionData._int;
                        break;
                    case PlayerSubtitleAttributeType.FONT_H_ALIGN:
                        Font.HorizontalAlign = _attributes[i].UnionData._int;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the actual subtitle.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string Subtitle { get; }

        /// <summary>
        /// Gets the font of the subtitle.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        internal SubtitleFont Font { get; }
    }
}
