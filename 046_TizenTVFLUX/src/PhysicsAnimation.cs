using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// An animation whose properties follow one of the TV's motion curves (BuiltinFunctions) instead of
    /// an alpha function. Nothing is drawn here, so the curve shapes no frame: the animation sets its end
    /// values when played, as Animation does.
    /// </summary>
    public class PhysicsAnimation : Animation
    {
        public enum BuiltinFunctions
        {
            Default,
            Linear,
            EaseIn,
            EaseOut,
            EaseInOut,
            EaseInOutQuad,
            EaseInBa,
            EaseOutBa,
            EaseInOutBa,
            EaseInOutO,
            EaseOutBack,
            EaseOutElastic,
            EaseInOut_BackOut,
            // The cubic Bezier curves (the view plug-ins' animations, 081).
            BezierCurve,
            BezierCurveEaseInOut,
            BezierCurveEaseIn,
            BezierCurveEaseOut,
        }

        public PhysicsAnimation() : base()
        {
        }

        public PhysicsAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }

        public void AnimateTo(object target, string property, object destinationValue, BuiltinFunctions function)
        {
            AnimateTo(target, property, destinationValue);
        }

        public void AnimateTo(object target, string property, object destinationValue, int startTime, int endTime, BuiltinFunctions function)
        {
            AnimateTo(target, property, destinationValue, startTime, endTime);
        }

        /// <summary>The curve the animation takes where a call names none.</summary>
        public new BuiltinFunctions DefaultAlphaFunction { get; set; } = BuiltinFunctions.Default;

        /// <summary>No curve given (null): the default one.</summary>
        public void AnimateTo(object target, string property, object destinationValue, int startTime, int endTime, BuiltinFunctions? function)
        {
            AnimateTo(target, property, destinationValue, startTime, endTime, function ?? DefaultAlphaFunction);
        }

        public void AnimateBy(object target, string property, object relativeValue, BuiltinFunctions function)
        {
            AnimateBy(target, property, relativeValue);
        }
    }
}
