/*
 * Shared animation constants: the name of a position property, easing curves and millisecond
 * timings. Each easing curve is an AlphaFunction built from two control points. Timings are
 * grouped into nested classes, one per animation sequence, and each class derives its total from
 * its interval and duration fields.
 */
using Tizen.NUI;

namespace Tizen.TV.Service.VIV
{
/// <summary>
/// AnimDefine
/// </summary>
    internal class AnimDefine
    {
        public static readonly string PosX = "PositionX";

        // etc
        public static readonly AlphaFunction SIN_IN_OUT_70 = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.3f, 1f));
        public static readonly AlphaFunction AIRY = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.7f, 1f));
        /// <summary>
        /// The first control point has a y value of 2, above the 0–1 range of the other curves, so
        /// progress overshoots before it settles.
        /// </summary>
        public static readonly AlphaFunction ELASTIC = new AlphaFunction(new Vector2(0.21f, 2f), new Vector2(0.14f, 1f));
        public static readonly AlphaFunction BASIC = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f));
        public static readonly AlphaFunction CURVE = new AlphaFunction(new Vector2(0.33f, 0f), new Vector2(0.67f, 1f));
        /// <summary>
        /// Both control points lie on the diagonal, so progress grows in a straight line.
        /// </summary>
        public static readonly AlphaFunction LINEAR = new AlphaFunction(new Vector2(0f, 0f), new Vector2(1f, 1f));

        // 1080 dp
        // Fabric Cover In Out.PNG
        public static readonly AlphaFunction FABRIC_COVER_IN_OUT = new AlphaFunction(new Vector2(0.33f, 0f), new Vector2(0.5f, 1f));

        internal class AppearAnim
        {
            public static readonly int APPEAR_DURATION = 583; // 583ms
            public static readonly int APPEAR_INTERVAL = 266; // 266ms
            /// <summary>
            /// 266 × 3 + 583 = 1381 ms, which is three interval steps followed by one full appear
            /// duration.
            /// </summary>
            public static readonly int TOTAL_DURATION = APPEAR_INTERVAL * 3 + APPEAR_DURATION;
        }

        internal class NumberChangeAnim
        {
            public static readonly int DISAPPEAR_DURATION = 666;  // 666ms
            public static readonly int DISAPPEAR_INTERVAL = 266; // 266ms
            public static readonly int APPEAR_DURATION = 583;   // 583ms
            public static readonly int APPEAR_INTERVAL = 783;  //  783ms
            public static readonly int MERIDIUM_DURATION = 666;  // 666ms
            public static readonly int MERIDIUM_INTERVAL = 800; // 800ms
            /// <summary>
            /// 266 × 3 + 783 + 583 = 2164 ms. The meridium duration and interval are not part of
            /// this total.
            /// </summary>
            public static readonly int TOTAL_DURATION = DISAPPEAR_INTERVAL * 3 + APPEAR_INTERVAL + APPEAR_DURATION;
        }
    }
}
