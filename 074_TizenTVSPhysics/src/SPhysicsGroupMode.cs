namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// enumeration of sphysics group mode.
    /// </summary>
    public enum SPhysicsGroupMode
    {
        /// <summary>
        /// Mode for navigation.
        /// </summary>
        Navigation = 0,
        /// <summary>
        /// Mode for editing.
        /// </summary>
        Edit = 1
    }
}
