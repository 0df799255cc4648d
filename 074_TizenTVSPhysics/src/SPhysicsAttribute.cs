using System.ComponentModel;

namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// Structure for the sphysics animation attribute
    /// </summary>
    [Description("@So : /lib/libSPMotion.so@Function : get_size_of_SPhysicsAttribute")]
    public struct SPhysicsAttribute
    {
        /// <summary>
        /// Initial X position of animation
        /// </summary>
        public float FromX;
        /// <summary>
        /// Initial Y position of animation
        /// </summary>
        public float FromY;
        /// <summary>
        /// End X position of animation
        /// </summary>
        public float ToX;
        /// <summary>
        /// End Y position of animation
        /// </summary>
        public float ToY;
        /// <summary>
        /// specific type for the sphysics animation type
        /// </summary>
        public SPhysicsAnimationType AnimationType;
        /// <summary>
        /// Duration of the animation
        /// </summary>
        public float Duration;
        /// <summary>
        /// Animation frequency if the type is cos
        /// </summary>
        public float Frequency;
        /// <summary>
        /// Animation damping if the type is spring
        /// </summary>
        public float Damping;
        /// <summary>
        /// Animation force if the type is spring or decay
        /// </summary>
        public float Force;
        /// <summary>
        /// Animation sleepthreshold if the type is spring or decay
        /// </summary>
        public float SleepThreshold;
        /// <summary>
        /// animation delaytime
        /// </summary>
        public float DelayTime;
        /// <summary>
        /// Animation adjusting ratio
        /// </summary>
        public float AdjustingRatio;
        /// <summary>
        /// Animation point of the bezier if the type is bezier
        /// </summary>
        public float ControlPointX1;
        /// <summary>
        /// Animation point of the bezier if the type is bezier
        /// </summary>
        public float ControlPointY1;
        /// <summary>
        /// Animation point of the bezier if the type is bezier
        /// </summary>
        public float ControlPointX2;
        /// <summary>
        /// Animation point of the bezier if the type is bezier
        /// </summary>
        public float ControlPointY2;
    }
}
