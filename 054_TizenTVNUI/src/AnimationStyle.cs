/*
 * Maps animation curve choices to the objects NUI needs to run them. TVMotionCuveTable picks a
 * default AnimationCurve for each TV motion type. NUIAlphaFunction turns a curve into an
 * AlphaFunction, either the built-in Linear or a pair of control points from Constants.
 * PhysicsAlphaFunction turns a curve into a PhysicsAnimation built-in. GetAnimationCurve turns a
 * style name into a curve, whose value can then key either table. The tables are static and shared
 * by every caller. AppearP and AppearS share the same control points, and BounceS and BounceL
 * reuse the Basic ones. PhysicsAlphaFunction has no Airy or EaseInOUt key, so an indexer lookup of
 * those throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    ///<summary>
    /// @brief AnimationStyle class for style animation.[for internal use]
    /// @Status: Beta
    ///<summary>
    internal class AnimationStyle
    {
        /// <summary>
        /// Dictionary of TV motion and animation curve.
        /// </summary>
        public static Dictionary<TVMotionType, AnimationCurve> TVMotionCuveTable = new Dictionary<TVMotionType, AnimationCurve>
        {
            {TVMotionType.FocusIn,      AnimationCurve.Elastic   },
            {TVMotionType.FocusOut,     AnimationCurve.Out       },
            {TVMotionType.SelectIn,     AnimationCurve.Out       },
            {TVMotionType.SelectOut,    AnimationCurve.Elastic   },
            {TVMotionType.DimIn,        AnimationCurve.Basic     },
            {TVMotionType.DimOut,       AnimationCurve.Basic     },
            {TVMotionType.PressFeedback,AnimationCurve.Basic     },
            {TVMotionType.Appear,       AnimationCurve.Basic     },
            {TVMotionType.Disappear,    AnimationCurve.Basic     },
            {TVMotionType.Show,         AnimationCurve.Basic     },
            {TVMotionType.Hide,         AnimationCurve.Basic     },
            {TVMotionType.Scroll,       AnimationCurve.Basic     },
        };

        /// <summary>
        /// Dictionary of NUI alpha function.
        /// </summary>
        public static Dictionary<AnimationCurve?, AlphaFunction> NUIAlphaFunction = new Dictionary<AnimationCurve?, AlphaFunction>
        {
            {AnimationCurve.Basic,      new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2)},
            {AnimationCurve.Elastic,    new AlphaFunction(Constants.CURVE_ELASTIC_V1, Constants.CURVE_ELASTIC_V2) },
            {AnimationCurve.Out,        new AlphaFunction(Constants.CURVE_OUT_V1, Constants.CURVE_OUT_V2) },
            {AnimationCurve.Linear,     new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear) },
            {AnimationCurve.BreathIn,   new AlphaFunction(Constants.CURVE_BREATH_IN_V1, Constants.CURVE_BREATH_IN_V2)},
            {AnimationCurve.BreathOut,  new AlphaFunction(Constants.CURVE_BREATH_OUT_V1, Constants.CURVE_BREATH_OUT_V2) },
            {AnimationCurve.Airy,       new AlphaFunction(Constants.CURVE_AIRY_V1, Constants.CURVE_AIRY_V2) },
            {AnimationCurve.SinInOut,   new AlphaFunction(Constants.CURVE_SININOUT_V1, Constants.CURVE_SININOUT_V2) },
            {AnimationCurve.AppearP,    new AlphaFunction(Constants.CURVE_APPEARS_V1, Constants.CURVE_APPEARS_V2) },
            {AnimationCurve.AppearS,    new AlphaFunction(Constants.CURVE_APPEARS_V1, Constants.CURVE_APPEARS_V2) },
            {AnimationCurve.BounceS,    new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2) },
            {AnimationCurve.BounceL,    new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2) },
            {AnimationCurve.EaseInOUt,  new AlphaFunction(Constants.CURVE_EASEINOUT_V1, Constants.CURVE_EASEINOUT_V2) },
        };

        /// <summary>
        /// Dictionary of NUI physics function.
        /// </summary>
        public static Dictionary<AnimationCurve?, PhysicsAnimation.BuiltinFunctions> PhysicsAlphaFunction = new Dictionary<AnimationCurve?, PhysicsAnimation.BuiltinFunctions>
        {
            {AnimationCurve.Basic,    PhysicsAnimation.BuiltinFunctions.Basic          },
            {AnimationCurve.Elastic,  PhysicsAnimation.BuiltinFunctions.GenericOpacity },
            {AnimationCurve.Out,      PhysicsAnimation.BuiltinFunctions.Linear }, // Out curve with multiple ACCMove will cause stutter here.
			{AnimationCurve.Linear,   PhysicsAnimation.BuiltinFunctions.Linear         },
            {AnimationCurve.BreathIn, PhysicsAnimation.BuiltinFunctions.GenericScale},
            {AnimationCurve.BreathOut,PhysicsAnimation.BuiltinFunctions.GenericScaleX},
            {AnimationCurve.SinInOut, PhysicsAnimation.BuiltinFunctions.SinInOut},
            {AnimationCurve.AppearP,  PhysicsAnimation.BuiltinFunctions.Appear },
            {AnimationCurve.AppearS,  PhysicsAnimation.BuiltinFunctions.AppearSlow },
            {AnimationCurve.BounceS,  PhysicsAnimation.BuiltinFunctions.BounceSmall},
            {AnimationCurve.BounceL,  PhysicsAnimation.BuiltinFunctions.BounceLarge},
        };

        /// <summary>
        /// Get AnimationCurve from curve style name (string).
        /// </summary>
        /// <param name="style">The curve style name.</param>
        /// <returns>AnimationCurve represented by the style. Linear if no proper style found.</returns>
        public static AnimationCurve GetAnimationCurve(string style)
        {
            // Matching is exact and case-sensitive on seven names. Anything else falls to the
            // default, including null, other AnimationCurve names such as "AppearP", a lower-case
            // "elastic", and the string "Linear" itself. So GetAnimationCurve("Out") gives Out,
            // which NUIAlphaFunction maps to the CURVE_OUT control points, while
            // GetAnimationCurve("BounceS") gives Linear.
            switch (style)
            {
                // Each value returned here is a key in NUIAlphaFunction. Airy is the one result
                // that PhysicsAlphaFunction cannot resolve.
                case "Elastic":
                    return AnimationCurve.Elastic;
                case "Out":
                    return AnimationCurve.Out;
                case "Basic":
                    return AnimationCurve.Basic;
                case "BreathIn":
                    return AnimationCurve.BreathIn;
                case "BreathOut":
                    return AnimationCurve.BreathOut;
                case "Airy":
                    return AnimationCurve.Airy;
                case "SinInOut":
                    return AnimationCurve.SinInOut;
                // The fallback never throws: an unknown name yields Linear, which has an entry in
                // both NUIAlphaFunction and PhysicsAlphaFunction.
                default:
                    return AnimationCurve.Linear;
            }
        }
    }
}
