/*
 * Provides static lookup tables that turn a TV motion type into a curve, and a curve into either a
 * NUI AlphaFunction or a physics built-in function. A caller first maps a TVMotionTypes value
 * through TVMotionCurveTable, then uses the resulting AnimationCurves value as the key for one of
 * the two function tables. For example, FocusIn gives Elastic, which maps to an AlphaFunction
 * built from the elastic curve constants or to EaseOutElastic. The tables are static and built
 * once, so every user shares the same AlphaFunction objects.
 */
using System.Collections.Generic;
using Tizen.NUI;
using PhysicsAnimation = Tizen.TV.FLUX.PhysicsAnimation;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The table of AnimationCurves by TVMotionTypes, NUIAlphaFunction by AnimationCurves, and physicsAlphaFunction by AnimationCurves
    /// These tables will be used as default values in Comonent classes
    /// </summary>
    internal class AnimationStyle
    {
        public AnimationStyle()
        {
        }

        /// <summary>
        /// Each of the eighteen motion types listed here maps to one curve. Looking up a motion
        /// type that has no entry makes the indexer throw KeyNotFoundException, so lookups of any
        /// other value need TryGetValue.
        /// </summary>
        public static Dictionary<TVMotionTypes, AnimationCurves> TVMotionCurveTable = new Dictionary<TVMotionTypes, AnimationCurves>
        {
            { TVMotionTypes.FocusIn, AnimationCurves.Elastic },
            { TVMotionTypes.FocusOut, AnimationCurves.Out },
            { TVMotionTypes.SelectIn, AnimationCurves.Out },
            { TVMotionTypes.SelectOut, AnimationCurves.Elastic },
            { TVMotionTypes.DimIn, AnimationCurves.Basic },
            { TVMotionTypes.DimOut, AnimationCurves.Basic },
            { TVMotionTypes.FadeIn_02, AnimationCurves.Basic },
            { TVMotionTypes.FadeOut_02, AnimationCurves.Basic },
            { TVMotionTypes.PressFeedback, AnimationCurves.Basic },
            { TVMotionTypes.Appear, AnimationCurves.AppearS },
            { TVMotionTypes.Disappear, AnimationCurves.AppearS },
            { TVMotionTypes.Show, AnimationCurves.Basic },
            { TVMotionTypes.Hide, AnimationCurves.Basic },
            { TVMotionTypes.Scroll, AnimationCurves.Basic },
            { TVMotionTypes.Appear_01, AnimationCurves.Elastic },
            { TVMotionTypes.Disappear_01, AnimationCurves.Out },
            { TVMotionTypes.Appear_02, AnimationCurves.Appear },
            { TVMotionTypes.Disappear_02, AnimationCurves.Out },
        };

        /// <summary>
        /// Keys are nullable so that a nullable curve such as AnimationAttributes.CurveType can be
        /// passed straight in, but a null key still throws ArgumentNullException on lookup. AppearP
        /// and AppearS share the same constants, as do BounceS, BounceL and Basic, so each of those
        /// groups gives the same NUI easing.
        /// </summary>
        public static Dictionary<AnimationCurves?, AlphaFunction> NUIAlphaFunction = new Dictionary<AnimationCurves?, AlphaFunction>
        {
            { AnimationCurves.Basic, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2) },
            { AnimationCurves.Elastic, new AlphaFunction(Constant.CURVE_ELASTIC_V1, Constant.CURVE_ELASTIC_V2) },
            { AnimationCurves.Out, new AlphaFunction(Constant.CURVE_OUT_V1, Constant.CURVE_OUT_V2) },
            { AnimationCurves.Linear, new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear) },
            { AnimationCurves.BreathIn, new AlphaFunction(Constant.CURVE_BREATH_IN_V1, Constant.CURVE_BREATH_IN_V2) },
            { AnimationCurves.BreathOut, new AlphaFunction(Constant.CURVE_BREATH_OUT_V1, Constant.CURVE_BREATH_OUT_V2) },
            { AnimationCurves.Airy, new AlphaFunction(Constant.CURVE_AIRY_V1, Constant.CURVE_AIRY_V2) },
            { AnimationCurves.SinInOut, new AlphaFunction(Constant.CURVE_SININOUT_V1, Constant.CURVE_SININOUT_V2) },
            { AnimationCurves.AppearP, new AlphaFunction(Constant.CURVE_APPEARS_V1, Constant.CURVE_APPEARS_V2) },
            { AnimationCurves.AppearS, new AlphaFunction(Constant.CURVE_APPEARS_V1, Constant.CURVE_APPEARS_V2) },
            { AnimationCurves.BounceS, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2) },
            { AnimationCurves.BounceL, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2) },
            { AnimationCurves.EaseInOUt, new AlphaFunction(Constant.CURVE_EASEINOUT_V1, Constant.CURVE_EASEINOUT_V2) },
            { AnimationCurves.Appear, new AlphaFunction(Constant.CURVE_APPEAR_V1, Constant.CURVE_APPEAR_V2) },
        };

        /// <summary>
        /// This table has no entry for Airy, EaseInOUt or Appear, so those curves resolve only
        /// through NUIAlphaFunction. Here Out and Linear both map to the Linear function.
        /// </summary>
        public static Dictionary<AnimationCurves?, PhysicsAnimation.BuiltinFunctions> PhysicsAlphaFunction = new Dictionary<AnimationCurves?, PhysicsAnimation.BuiltinFunctions>
        {
            { AnimationCurves.Basic, PhysicsAnimation.BuiltinFunctions.EaseInOutBa },
            { AnimationCurves.Elastic, PhysicsAnimation.BuiltinFunctions.EaseOutElastic },
            { AnimationCurves.Out, PhysicsAnimation.BuiltinFunctions.Linear },
            { AnimationCurves.Linear, PhysicsAnimation.BuiltinFunctions.Linear },
            { AnimationCurves.BreathIn, PhysicsAnimation.BuiltinFunctions.EaseInBa },
            { AnimationCurves.BreathOut, PhysicsAnimation.BuiltinFunctions.EaseOutBa },
            { AnimationCurves.SinInOut, PhysicsAnimation.BuiltinFunctions.EaseInOutO },
            { AnimationCurves.AppearP, PhysicsAnimation.BuiltinFunctions.EaseInOut },
            { AnimationCurves.AppearS, PhysicsAnimation.BuiltinFunctions.EaseOut },
            { AnimationCurves.BounceS, PhysicsAnimation.BuiltinFunctions.EaseInOut_BackOut },
            { AnimationCurves.BounceL, PhysicsAnimation.BuiltinFunctions.EaseInOutQuad },
        };

    }
}
