/*
 * Turns a native status int into an exception whose message names the code. For example, -22 gives
 * ArgumentException("SmartThings client error: InvalidParameter"). A value that the enum doesn't
 * define prints as its number, so -5 gives InvalidOperationException("SmartThings client error:
 * -5").
 */
using System;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// The SmartThings client library's result codes, and the exception that each stands for.
    /// </summary>
    internal static class SmartThingsClientError
    {
        internal enum SmartThingsClientErrorCode
        {
            None = 0,
            OutOfMemory = -12,
            PrivilegeRequired = -13,
            InvalidParameter = -22,
            AlreadyProgress = -114,
            OperationFailed = -0x02F50001,
            ServiceNotAvailable = -0x02F50002,
            HandleTimeout = -0x02F50003,
            NullPointer = -0x02F50004,
            Offline = -0x02F50005,
            InvalidOCFDeviceID = -0x02F50006,
            SmartThingsCloudServiceError = -0x02F50007,
        }

        // The codes as the cache of devices, groups and scenes names them.
        internal const SmartThingsClientErrorCode None = SmartThingsClientErrorCode.None;
        internal const SmartThingsClientErrorCode InvalidParameter = SmartThingsClientErrorCode.InvalidParameter;
        internal const SmartThingsClientErrorCode ServiceNotAvailable = SmartThingsClientErrorCode.ServiceNotAvailable;
        internal const SmartThingsClientErrorCode HandleTimeout = SmartThingsClientErrorCode.HandleTimeout;
        internal const SmartThingsClientErrorCode NullPointer = SmartThingsClientErrorCode.NullPointer;

        internal static Exception GetException(int error)
        {
            string message = "SmartThings client error: " + (SmartThingsClientErrorCode)error;
            // InvalidOCFDeviceID shares ArgumentException with InvalidParameter. None (0) and
            // every unlisted code land in default, so passing a success code still yields an
            // InvalidOperationException; only failure codes should be passed.
            switch ((SmartThingsClientErrorCode)error)
            {
                case SmartThingsClientErrorCode.InvalidParameter:
                case SmartThingsClientErrorCode.InvalidOCFDeviceID:
                    return new ArgumentException(message);
                case SmartThingsClientErrorCode.OutOfMemory:
                    return new OutOfMemoryException(message);
                case SmartThingsClientErrorCode.PrivilegeRequired:
                    return new UnauthorizedAccessException(message);
                case SmartThingsClientErrorCode.HandleTimeout:
                    return new TimeoutException(message);
                default:
                    return new InvalidOperationException(message);
            }
        }

        internal static Exception GetException(SmartThingsClientErrorCode error)
        {
            // Uses the same switch as the int overload, so both give the same exception for a
            // given code.
            return GetException((int)error);
        }

        /// <summary>An exception caught on the way is passed on as it is.</summary>
        internal static Exception GetException(Exception e)
        {
            // A null argument comes back as null.
            return e;
        }
    }
}
