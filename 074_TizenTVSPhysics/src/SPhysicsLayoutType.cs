namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// Enumeration of the sphysics layout type.
    /// </summary>
    public enum SPhysicsLayoutType
    {
        /// <summary>
        /// List layout with one row.
        /// </summary>
        RegularList = 0,
        /// <summary>
        /// List layout with differences an line's width.
        /// </summary>
        IrregularList = 1,
        /// <summary>
        /// List layout with editing mode.
        /// </summary>
        EditableList = 2,
        /// <summary>
        /// Grid layout with several rows.
        /// </summary>
        RegularGrid = 3,
        /// <summary>
        /// Content-panle layout for new EDeN Launcher.
        /// </summary>
        EdenLauncherCP = 4,
        /// <summary>
        /// System-panel layout for new EDeN Launcher.
        /// </summary>
        EdenLauncherSystem = 5
    }
}
