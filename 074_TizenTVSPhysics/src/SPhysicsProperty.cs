using System.ComponentModel;

namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// Structure for sphysics property.
    /// </summary>
    [Description("@So : /lib/libSPMotion.so@Function : get_size_of_SPhysicsProperty")]
    public struct SPhysicsProperty
    {
        /// <summary>
        /// X of the point to position.
        /// </summary>
        public float X;
        /// <summary>
        /// Y of the point to position.
        /// </summary>
        public float Y;
        /// <summary>
        /// Width.
        /// </summary>
        public float Width;
        /// <summary>
        /// Height.
        /// </summary>
        public float Height;
        /// <summary>
        /// Opacity.
        /// </summary>
        public float Opacity;
    }
}
