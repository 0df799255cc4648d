namespace Tizen.TV.System.Sensor
{
    /// <summary>
    /// Defines the error codes which are returned by the Sensor methods.
    /// </summary>
    internal enum SensorError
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
        /// Invalid parameter
        /// </summary>
        InvalidParameter = Tizen.Internals.Errors.ErrorCode.InvalidParameter,

        /// <summary>
        /// Not supported
        /// </summary>
        NotSupported = Tizen.Internals.Errors.ErrorCode.NotSupported,

        /// <summary>
        /// Permission denied
        /// </summary>
        PermissionDenied = Tizen.Internals.Errors.ErrorCode.PermissionDenied,

        /// <summary>
        /// Failed to allocate sufficient memory
        /// </summary>
        OutOfMemory = Tizen.Internals.Errors.ErrorCode.OutOfMemory,

        /// <summary>
        /// Need calibration for zero value
        /// </summary>
        NotNeedCalibration = -0x02440000 | 0x03,

        /// <summary>
        /// The sensor daemon responds that some operational error comes up
        /// </summary>
        OperationFailed = -0x02440000 | 0x06
    }
}
