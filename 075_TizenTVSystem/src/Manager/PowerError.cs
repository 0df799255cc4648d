namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Defines the error codes which are returned from the Power methods.
    /// </summary>
    public enum PowerError
    {
        /// <summary>
        /// No error
        /// </summary>
        None = Tizen.Internals.Errors.ErrorCode.None,
        /// <summary>
        /// I/O error
        /// </summary>
        IOError = -5,
        /// <summary>
        /// No such file exists
        /// </summary>
        NoSuchFile = -6,
        /// <summary>
        /// Invalid Parameter
        /// </summary>
        InvalidParameter = Tizen.Internals.Errors.ErrorCode.InvalidParameter,
        /// <summary>
        /// Operation already in progress
        /// </summary>
        AlreadyInProgress = -114,
        /// <summary>
        /// The resource is temporarily unavailable
        /// </summary>
        WouldBlock = -11,
        /// <summary>
        /// Lock failed
        /// </summary>
        LockFailed = -0x40000000,
        /// <summary>
        /// Unlock Failed
        /// </summary>
        UnlockFailed = -0x40000000,
        /// <summary>
        /// Operation failed
        /// </summary>
        OperationFailed = -1,
        /// <summary>
        /// Unknonwn error
        /// </summary>
        Unknown = -0x40000000
    }
}
