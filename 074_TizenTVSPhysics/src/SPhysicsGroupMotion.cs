namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// Enumeration for the sphysics group motion.
    /// </summary>
    public enum SPhysicsGroupMotion
    {
        /// <summary>
        /// Moving.
        /// </summary>
        Move = 0,
        /// <summary>
        ///  Appearing.
        /// </summary>
        Appear = 1,
        /// <summary>
        /// Disappearing.
        /// </summary>
        Disappear = 2,
        /// <summary>
        /// Focusing in.
        /// </summary>
        FocusIn = 3,
        /// <summary>
        /// Focusing out.
        /// </summary>
        FocusOut = 4,
        /// <summary>
        /// Selecting.
        /// </summary>
        Selected = 5,
        /// <summary>
        /// Bouncing back.
        /// </summary>
        Bounceback = 6,
        /// <summary>
        /// Removing.
        /// </summary>
        Remove = 7,
        /// <summary>
        /// Adding.
        /// </summary>
        Add = 8,
        /// <summary>
        /// Reminding.
        /// </summary>
        ItemRemind = 9,
        /// <summary>
        /// Pressing effect.
        /// </summary>
        PressFeedback = 10
    }
}
