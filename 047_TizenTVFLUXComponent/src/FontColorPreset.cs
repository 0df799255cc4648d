/*
 * Holds per-state font colors and outline colors, keyed by state names from StateUtility, plus a
 * stroke width. FontColor wraps a string-to-Color dictionary whose getter returns null for any
 * state that was never set. FontColorPreset bundles two of these with the width, and the FC
 * classes fill them in their constructors. Clone gives the copy its own dictionaries, and
 * FontColorPresetManager hands presets out through it.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class FCWhite03 : FontColorPreset
    {
        /// <summary>
        /// Sets text colors for all twelve states, the six plain ones and their checked forms, and
        /// the checked states repeat the plain values. Outline colors are set only for Normal,
        /// Selected and their checked forms, so the outline getter returns null for the disabled
        /// and focused states.
        /// </summary>
        public FCWhite03()
        {
            //75% White, 8% Black Stroke
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xe0e0e0, 0.75f);
            FontOutStrokeSet[StateUtility.Normal] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xe0e0e0, 0.75f);
            FontOutStrokeSet[StateUtility.Selected] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xe0e0e0, 0.4f);
            // Focused states switch from the light 0xe0e0e0 to the darker 0x333333 at full alpha,
            // dropping to 0.4 when the element is also disabled.
            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x333333, 1f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x333333, 1f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x333333, 0.4f);
            //75% White, 8% Black Stroke
            FontColorSet[StateUtility.NormalChecked] = Utility.Hex2Color(0xe0e0e0, 0.75f);
            FontOutStrokeSet[StateUtility.NormalChecked] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.SelectedChecked] = Utility.Hex2Color(0xe0e0e0, 0.75f);
            FontOutStrokeSet[StateUtility.SelectedChecked] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.DisabledChecked] = Utility.Hex2Color(0xe0e0e0, 0.4f);
            FontColorSet[StateUtility.NormalFocusedChecked] = Utility.Hex2Color(0x333333, 1f);
            FontColorSet[StateUtility.SelectedFocusedChecked] = Utility.Hex2Color(0x333333, 1f);
            FontColorSet[StateUtility.DisabledFocusedChecked] = Utility.Hex2Color(0x333333, 0.4f);

            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }

    public class FCWhite04 : FontColorPreset
    {
        /// <summary>
        /// Covers only the six plain states. The checked states are never set, so reading them
        /// returns null. Focused text turns black, with alpha 0.9 for Normal, 0.8 for Selected and
        /// 0.4 for Disabled.
        /// </summary>
        public FCWhite04()
        {
            //60% White, 14% Black Stroke
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xffffff, 0.6f);
            FontOutStrokeSet[StateUtility.Normal] = Utility.Hex2Color(0x000000, 0.14f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xffffff, 0.6f);
            FontOutStrokeSet[StateUtility.Selected] = Utility.Hex2Color(0x000000, 0.14f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xffffff, 0.2f);
            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x000000, 0.9f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x000000, 0.8f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x000000, 0.4f);

            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }

    public class FCWhite05 : FontColorPreset
    {
        public FCWhite05()
        {
            //50% White, 8% Black Stroke
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xffffff, 0.5f);
            FontOutStrokeSet[StateUtility.Normal] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xffffff, 0.5f);
            FontOutStrokeSet[StateUtility.Selected] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xffffff, 0.2f);
            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x000000, 0.9f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x000000, 0.7f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x000000, 0.4f);

            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }

    public class FCWhite06 : FontColorPreset
    {
        /// <summary>
        /// These are the lowest alphas of the white set: 0.3 for text, 0.15 for disabled and 0.2
        /// for DisabledFocused.
        /// </summary>
        public FCWhite06()
        {
            //30% White, 8% Black Stroke
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xffffff, 0.3f);
            FontOutStrokeSet[StateUtility.Normal] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xffffff, 0.3f);
            FontOutStrokeSet[StateUtility.Selected] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xffffff, 0.15f);
            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x000000, 0.7f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x000000, 0.7f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x000000, 0.2f);

            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }

    public class FCWhitePoint01 : FontColorPreset
    {
        /// <summary>
        /// The point presets set text colors only, with no outline colors, yet they still set
        /// OutStrokeWidth. Focused states swap to a second hue rather than to black. Only the
        /// disabled alphas differ: 0.2 when not focused and 0.4 when focused.
        /// </summary>
        public FCWhitePoint01()
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0x9aff17, 0.8f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0x9aff17, 0.8f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0x9aff17, 0.2f);
            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x5bdb21, 0.8f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x5bdb21, 0.8f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x5bdb21, 0.4f);

            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }

    public class FCWhitePoint02 : FontColorPreset
    {
        public FCWhitePoint02()
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0x29c5ff, 0.8f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0x29c5ff, 0.8f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0x29c5ff, 0.2f);
            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x1db8f2, 0.8f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x1db8f2, 0.8f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x1db8f2, 0.4f);

            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }

    public class FCWhitePoint03 : FontColorPreset
    {
        public FCWhitePoint03()
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xff4d4d, 0.8f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xff4d4d, 0.8f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xff4d4d, 0.2f);
            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0xe13b3b, 0.8f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0xe13b3b, 0.8f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0xe13b3b, 0.4f);

            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }

    public class FontColorPreset
    {
        public FontColor FontColorSet = new FontColor();
        public FontColor FontOutStrokeSet = new FontColor();
        /// <summary>
        /// Stays zero unless a subclass sets it. Every FC preset shown sets it to
        /// Constant.OutStrokeWidth.
        /// </summary>
        public int OutStrokeWidth = 0;
        public FontColorPreset()
        {
        }

        /// <summary>
        /// The copy is a plain FontColorPreset, not the subclass it came from. It gets new
        /// FontColor instances, so setting a state on the copy leaves the source untouched. The
        /// width is an int and is copied by value.
        /// </summary>
        public FontColorPreset Clone()
        {
            FontColorPreset fontColorPreset =  new FontColorPreset
            {
                FontColorSet = this.FontColorSet.Clone(),
                FontOutStrokeSet = this.FontOutStrokeSet.Clone(),
                OutStrokeWidth = this.OutStrokeWidth
            };
            return fontColorPreset;
        }
    }

    public class FontColor
    {
        /// <summary>
        /// Keys are state names, and a state with no entry reads as null through the indexer.
        /// </summary>
        private Dictionary<string, Tizen.NUI.Color> ColorSet = new Dictionary<string, Tizen.NUI.Color>();

        /// <summary>
        /// Setting a state replaces any earlier color for it. A null state key makes the dictionary
        /// throw ArgumentNullException on either get or set.
        /// </summary>
        public Tizen.NUI.Color this[string state]
        {
            get
            {
                if (ColorSet.TryGetValue(state, out Tizen.NUI.Color color))
                {
                    return color;
                }
                else
                {
                    return null;
                }
            }
            set => ColorSet[state] = value;
        }

        /// <summary>
        /// Fills a new dictionary through the indexer. The Color objects are assigned as they are,
        /// not rebuilt, so the copy and the source hold the same Color values.
        /// </summary>
        public FontColor Clone()
        {
            FontColor copy_fontColor = new FontColor();
            foreach (var fontColorPair in this.ColorSet)
            {
                copy_fontColor[fontColorPair.Key] = fontColorPair.Value;
            }
            return copy_fontColor;
        }
    }
}
