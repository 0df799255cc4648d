/*
 * Layout constants for a portrait 1080×1920 window split into four vertical sections, together
 * with the geometry for digits, the divider and the meridiem, colors and a timer interval. Several
 * values are derived from others so they stay consistent, such as section and divider heights
 * taken from the window height.
 */
using Tizen.NUI;

namespace Tizen.TV.Service.VIV
{
/// <summary>
/// Define
/// </summary>
    internal class Define
    {
        public static readonly uint TIMER_INTERVAL = 1000;

        public static readonly int WINDOW_W = 1080;
        public static readonly int WINDOW_H = 1920;
        public static readonly Color BG_COLOR = Color.Transparent;

        public static readonly int SECTION_MAX = 4;
        /// <summary>
        /// 4 sections × 270 = 1080, the full window width.
        /// </summary>
        public static readonly int SECTION_W = 270;
        public static readonly int SECTION_H = WINDOW_H;
        /// <summary>
        /// Indices 0–3 into per-section arrays such as NUM_X, which has four entries.
        /// </summary>
        public static readonly int SECTION_FIRST = 0;
        public static readonly int SECTION_SECOND = 1;
        public static readonly int SECTION_THIRD = 2;
        public static readonly int SECTION_LAST = 3;

        public static readonly int NUM_W = 452;
        public static readonly int NUM_H = 582;
        public static readonly int NUM_X_ANIM_DISTANCE = 277;
        public static readonly int[] NUM_X = new int[] { 250, 516, 755, 1037 };
        /// <summary>
        /// Ten y values, stepping down by 113 or 114 from 1470 to 451.
        /// </summary>
        public static readonly int[] NUM_Y = new int[] { 1470, 1357, 1243, 1129, 1016, 903, 790, 677, 564, 451 };

        public static readonly int DIVIDER_W = 2;
        public static readonly int DIVIDER_H = WINDOW_H;
        /// <summary>
        /// DIVIDER_X + DIVIDER_W = 270, so the divider's right edge meets the end of the first
        /// section.
        /// </summary>
        public static readonly int DIVIDER_X = 268;
        public static readonly Color DIVIDER_COLOR = Tizen.TV.NUI.Utility.Hex2Color(0x454A50, 1.0f);

        public static readonly int MERIDIEM_W = 180;
        public static readonly int MERIDIEM_H = 83;
        public static readonly int MERIDIEM_Y = 1778;
        public static readonly int MERIDIEM_SHOW_X = 0;
        /// <summary>
        /// Equal to the meridiem width, so the hidden position is shifted a full 180 from the shown
        /// x of 0.
        /// </summary>
        public static readonly int MERIDIEM_HIDE_X = MERIDIEM_W;

    }
}
