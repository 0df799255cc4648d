using System.ComponentModel;

namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// Structure for the sphysics group motion property.
    /// </summary>
    [Description("@So : /lib/libSPMotion.so@Function : get_size_of_SPhysicsGroupAttribute")]
    public struct SPhysicsGroupAttribute
    {
        /// <summary>
        /// Type for position.
        /// </summary>
        public SPhysicsAnimationType PosType;
        /// <summary>
        /// X position of end point.
        /// </summary>
        public float XTo;
        /// <summary>
        /// Y position of end point.
        /// </summary>
        public float YTo;
        /// <summary>
        /// Type for scale.
        /// </summary>
        public SPhysicsAnimationType ScaleType;
        /// <summary>
        /// Width of end point.
        /// </summary>
        public float WidthTo;
        /// <summary>
        /// Height of end point.
        /// </summary>
        public float HeightTo;
        /// <summary>
        /// Type for opacity.
        /// </summary>
        public SPhysicsAnimationType OpacityType;
        /// <summary>
        ///  Opacity of end point.
        /// </summary>
        public float OpacityTo;
        /// <summary>
        /// Delay time.
        /// </summary>
        public int DelayTime;
        /// <summary>
        /// Duration.
        /// </summary>
        public int Duration;
    }
}
