/*
 * Holds shared animation timings, scale and opacity factors, position offsets and paired curve
 * points as public static fields, so tuning a value here changes it for every user. Durations are
 * ints, and REPEAT_KEY_INTERVAL scales one of them by 0.001, so the key-repeat floats sit on a
 * scale 1000 times coarser than the int fields. Several fields are defined from earlier ones, so
 * the order of declaration matters.
 */
using Tizen.NUI;

namespace Tizen.TV.NUI
{		
	public class Constants
	{
		/// <summary>
		/// A const is copied into the code of each caller when it is compiled, unlike the static
		/// readonly fields below, so changing it needs callers to be rebuilt.
		/// </summary>
		public const float EPSILON = 0.000001f;

		//For Duration
		public static readonly int DURATION_20FRAME = 334;

		public static readonly int DURATION_FOCUS_IN = 600;
		public static readonly int DURATION_FOCUS_OUT = 850;
		/// <summary>
		/// DIM_IN, DIM_OUT, HIDE and APPEAR_OPACITY all copy DURATION_20FRAME (334), so changing
		/// that one field changes all four. Static initializers run in the order they appear in the
		/// text, so DURATION_20FRAME must stay declared above them or they would read 0.
		/// </summary>
		public static readonly int DURATION_DIM_IN = DURATION_20FRAME;
		public static readonly int DURATION_DIM_OUT = DURATION_20FRAME;
		public static readonly int DURATION_SELECT_IN = 850;
		public static readonly int DURATION_SELECT_OUT = 1100;
		public static readonly int DURATION_PRESS = 167;
		public static readonly int DURATION_RELEASE = 417;
		public static readonly int DURATION_HIDE = DURATION_20FRAME;
		public static readonly int DURATION_APPEAR_SCALE = 700;
		public static readonly int DURATION_APPEAR_OPACITY = DURATION_20FRAME;
		public static readonly int DURATION_DISAPPEAR = 200;
		public static readonly int DURATION_SPINCONTROL_PRESS = 117;
		public static readonly int DURATION_SPINCONTROL_RELEASE = 217;
		public static readonly int DURATION_PARALLAX_MOTION = 850;

		//For Timeout
		public static readonly float SCROLL_SPEED = 1.6f; 	//1.6s to move one item
		public static readonly int SCROLL_MIN_REPEAT_DURATION = 50;
		public static readonly int SCROLL_MAX_REPEAT_DURATION = 70;
		/// <summary>
		/// This float delay and the interval below are on a scale 1000 times coarser than the int
		/// repeat durations above it.
		/// </summary>
		public static readonly float REPEAT_KEY_DELAY = 0.35f;
		/// <summary>
		/// Derived from the int repeat duration: 70 * 0.001f gives 0.07. It relies on
		/// SCROLL_MAX_REPEAT_DURATION being declared earlier in the text.
		/// </summary>
		public static readonly float REPEAT_KEY_INTERVAL = SCROLL_MAX_REPEAT_DURATION * 0.001f;

		//For focus
		public static readonly float SCALE_ORIGINAL = 1.0f;
		public static readonly float SCALE_APPEAR = 0.925f;
		public static readonly float SCALE_ENLARGE = 1.20f;
		public static readonly float SCALE_FOCUS_IN = 1.08f;
		public static readonly float SCALE_IMAGE_FOCUS_IN = 1.2f;
		/// <summary>
		/// Press and release scales reuse other fields: pressing gives 1.0 (SCALE_ORIGINAL) and
		/// release gives 1.08 (SCALE_FOCUS_IN). The image pair works the same way, with press 1.1
		/// and release 1.2.
		/// </summary>
		public static readonly float SCALE_PRESS = Constants.SCALE_ORIGINAL;
		public static readonly float SCALE_RELEASE = SCALE_FOCUS_IN;
		public static readonly float SCALE_IMAGE_PRESS = 1.1f;
		public static readonly float SCALE_IMAGE_RELEASE = SCALE_IMAGE_FOCUS_IN;
		public static readonly float SCALE_SHRINK = 0.5f;
		public static readonly float OPACITY_ORIGINAL = 1.0f;
		public static readonly float OPACITY_HIDE = 0.0f;
		public static readonly float OPACITY_DIM = 0.4f; 	//0.4, Dim opacity.
		public static readonly float SHADOW_MARGIN = 4.0f;

		public static readonly float ORIGIN_POSITIONX = 0.0f;
		public static readonly float ORIGIN_POSITIONY = 0.0f;
		public static readonly float SPINCONTROL_POSITIONY_OFFSET = 45.0f;

		//For animation
		//Curve for bouncing effect
		public static readonly Vector2 CURVE_ELASTIC_V1 = new Vector2(0.21f, 2.0f);
		/// <summary>
		/// Because readonly only fixes the reference, each Vector2 curve point is one object shared
		/// by every caller that reads it.
		/// </summary>
		public static readonly Vector2 CURVE_ELASTIC_V2 = new Vector2(0.54f, 1.0f);

		public static readonly Vector2 CURVE_OUT_V1 = new Vector2(0.19f, 1.0f);
		public static readonly Vector2 CURVE_OUT_V2 = new Vector2(0.22f, 1.0f);

		/// <summary>
		/// BASIC, BREATH_OUT, SININOUT and AIRY all use (0.3, 0.0) as their V1 point, so only their
		/// V2 points tell them apart.
		/// </summary>
		public static readonly Vector2 CURVE_BASIC_V1 = new Vector2(0.3f, 0.0f);
		public static readonly Vector2 CURVE_BASIC_V2 = new Vector2(0.15f, 1.0f);

		public static readonly Vector2 CURVE_APPEARS_V1 = new Vector2(0.37f, 1.32f);
		public static readonly Vector2 CURVE_APPEARS_V2 = new Vector2(0.06f, 1.01f);

		public static readonly Vector2 CURVE_BREATH_IN_V1 = new Vector2(0.5f, 0.0f);
		public static readonly Vector2 CURVE_BREATH_IN_V2 = new Vector2(0.7f, 1.0f);

		public static readonly Vector2 CURVE_BREATH_OUT_V1 = new Vector2(0.3f, 0.0f);
		public static readonly Vector2 CURVE_BREATH_OUT_V2 = new Vector2(0.4f, 1.0f);

		public static readonly Vector2 CURVE_SININOUT_V1 = new Vector2(0.3f, 0.0f);
		public static readonly Vector2 CURVE_SININOUT_V2 = new Vector2(0.3f, 1.0f);

		public static readonly Vector2 CURVE_AIRY_V1 = new Vector2(0.3f, 0.0f);
		public static readonly Vector2 CURVE_AIRY_V2 = new Vector2(0.7f, 1.0f);

		public static readonly Vector2 CURVE_EASEINOUT_V1 = new Vector2(0.5f, 0.1f);
		public static readonly Vector2 CURVE_EASEINOUT_V2 = new Vector2(0.3f, 1.0f);
	}
}
