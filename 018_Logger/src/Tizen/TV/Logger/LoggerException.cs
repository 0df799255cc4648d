using System;

namespace Tizen.TV.Logger
{
    /// <summary>
    /// Logger error code
    /// </summary>
    public enum LoggerError
    {
         /// <summary>
        /// Successful
        /// </summary>
        None = 1,
        /// <summary>
        /// Failed because of native called error
        /// </summary>
        NativeCallFailed = 0,
        /// <summary>
        /// Failed because of invalid parameter
        /// </summary>
        InvalidArgument = -1,
        /// <summary>
        /// Failed because there is no URL registered
        /// </summary>
        ServerURLIsEmpty = -2,
        /// <summary>
        /// Failed because service name was different
        /// </summary>
        ServiceNameMismathed = -3,
        /// <summary>
        ///  Failed because of wrong event log level
        /// </summary>
        InvalidEventLogLevel = -4,
        /// <summary>
        /// Failed because client have no privilege
        /// </summary>
        PrivilegeCheckFailed = -5,
        /// <summary>
        /// ServiceName is empty
        /// </summary>
        ServiceNameIsEmpty = -98,
        /// <summary>
        /// EventName  is empty
        /// </summary>
        EventNameIsEmpty = -99,
        /// <summary>
        /// Failed because privacy policy was not agreed
        /// </summary>
        TermsNotAgreed = -100,
        /// <summary>
        /// Failed because of get relative timestamp
        /// </summary>
        GetRelativeTimeFailed = -101,
        /// <summary>
        /// Failed because of failed to make sync GDBUS connection
        /// </summary>
        GdbusSyncCallFailed = -102,
        /// <summary>
        /// Failed because of thread
        /// </summary>
        CreateHandleThreadFailed = -103,
        /// <summary>
        /// Failed because service name was not existed
        /// </summary>
        ServiceNotExisted = -104,
        /// <summary>
        /// Failed because event name was not existed
        /// </summary>
        EventNotExisted = -105,
        /// <summary>
        /// Failed because of event fired too fast
        /// </summary>
        AddEventTooFast = -106,
        /// <summary>
        /// Failed with all other reason
        /// </summary>
        Others = -107
    }

    /// <summary>
    /// Thrown by the synchronous and unregister calls. ErrorCode is a LoggerError, where success is
    /// None = 1, not 0. A value of 0 means the native call failed, and negative values are specific
    /// failures.
    /// </summary>
    public class LoggerException : System.Exception
    {
        public LoggerError ErrorCode { get;}
        /// <summary>
        /// The message is only the text for logs. Callers should branch on errorCode, which may
        /// hold any value the native library returns, cast unchecked.
        /// </summary>
        public LoggerException(string message, LoggerError errorCode) : base(message)
        {
            this.ErrorCode = errorCode;
        }
    }
}
