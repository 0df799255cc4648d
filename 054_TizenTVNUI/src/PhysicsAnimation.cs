using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// An animation whose timing follows one of the TV's motion curves (BuiltinFunctions) instead of
    /// an alpha function.
    /// </summary>
    public class PhysicsAnimation : Animation
    {
        public enum BuiltinFunctions
        {
            Basic,
            Linear,
            GenericOpacity,
            GenericScale,
            GenericScaleX,
            SinInOut,
            Appear,
            AppearSlow,
            BounceSmall,
            BounceLarge,
        }

        public PhysicsAnimation() : base()
        {
        }

        public PhysicsAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }

        /// <summary>The curve of the properties animated without one of their own.</summary>
        public BuiltinFunctions DefaultFunction { get; set; } = BuiltinFunctions.Basic;
    }
}
