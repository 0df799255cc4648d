namespace Tizen.TV.SPhysics
{
    /// <summary>
    /// Enumerations for the sphysics error code.
    /// </summary>
    public enum SPhysicsErrorCode
    {
        /// <summary>
        /// No error
        /// </summary>
        NoError = 0,
        /// <summary>
        /// InvalidArgument
        /// </summary>
        InvalidArgument = 1
    }
}
