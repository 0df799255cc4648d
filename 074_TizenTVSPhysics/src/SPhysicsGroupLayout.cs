using System.ComponentModel;

namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// Structure for the sphysics group layout.
    /// </summary>
    [Description("@So : /lib/libSPMotion.so@Function : get_size_of_SPhysicsGroupLayout")]
    public struct SPhysicsGroupLayout
    {
        /// <summary>
        /// Either the layout is vertical or horizontal.
        /// </summary>
        public bool IsVertical;
        /// <summary>
        /// Offset between the left position and the origin position.
        /// </summary>
        public int Offset;
        /// <summary>
        /// Offset between the left position and the focused position.
        /// </summary>
        public int FocusedOffset;
        /// <summary>
        /// Offset between the left position and the moving position.
        /// </summary>
        public int EditMoveOffset;
        /// <summary>
        /// Width or Height when this layouts group has only one group.
        /// </summary>
        public int Number;
        /// <summary>
        /// Property which is used rendering while tiles are appeared on the scene.
        /// </summary>
        public SPhysicsProperty TileProperty;
        /// <summary>
        /// Property which is used rendering while list is appeared on the scene.
        /// </summary>
        public SPhysicsProperty ListProperty;
        /// <summary>
        /// Layout's type.
        /// </summary>
        public SPhysicsLayoutType LayoutType;
    }

}
