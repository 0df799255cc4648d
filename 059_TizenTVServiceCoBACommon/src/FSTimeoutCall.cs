using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// @ingroup CAPI_TV_SERVICE_COBA_COMMON_MODULE
    /// @defgroup CAPI_TV_SERVICE_COBA_COMMON_SYSTEM_MODULE System.
    /// @ingroup CAPI_TV_SERVICE_COBA_COMMON_MODULE
    /// @brief Provides APIs that show the system properties and metadata.
    /// @{
    /// </summary>
    /// <summary>
    /// @class FSTimeoutCall
    /// @brief A class to call function with timeout
    /// </summary>
    public class FSTimeoutCall
    {
        /// <summary>
        /// @delegate FunctionCall
        /// @brief Representing a function with a parameter
        /// <param name="obj">the object parameter</param>
        /// </summary>
        public delegate void FunctionCall<in T>(T obj);
        /// <summary>
        /// @brief A function to call another function with a specific time.
        /// <param name="func">A function to be called with parameter defined be FunctionCall in FSTimeoutCall class</param>
        /// <param name="obj">An object parameter to pass it to given function</param>
        /// <param name="timeout">timeout for msec</param>
        /// <param name="force">Even if tizen lite, execute the timeout call sync. default is async call.</param>
        /// <param name="memberName">The method or attribute name of the caller.
        /// This value is populated by the compiler.</param>
        /// <param name="sourceFilePath">The full path of the source file that contains the caller.
        /// This is the compile-time file path.</param>
        /// <param name="sourceLineNumber">The line number in the source file at which the method is called.</param>
        /// <returns>Ture if time out does not expired, false otherwise</returns>
        public static bool Run<T>(FunctionCall<T> func, T obj, int timeout, bool force,  [CallerMemberName] string memberName = "",
                                        [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // When not forced on Tizen Lite, the call runs on the caller's thread with no time
            // limit and always returns true; only the watchdog registration reports a stall.
            if (!force && FSSystemProperty.IsTizenLite)
            {
                using (new CheckTime($"FSTimeoutCall::FunctionCall::Caller:{memberName}({sourceLineNumber})/{sourceFilePath}",
                    true, memberName, sourceFilePath, sourceLineNumber))
                {
                    func(obj);
                }
                return true;
            }
            else
            {
                Exception exception = null;
                bool timeoutRun = true;
                // The worker thread shares exception with this method; it is read only after Join,
                // so a failure after a timeout is not rethrown.
                Thread t = new Thread(() =>
                {
                    FSThread.SetName("FSTC."+memberName);
                    try
                    {
                        using (new CheckTime($"FSTimeoutCall::FunctionCall::Caller:{memberName}({sourceLineNumber})/{sourceFilePath}",
                            false, memberName, sourceFilePath, sourceLineNumber))
                        {
                            func(obj);
                        }
                    }
                    catch (ThreadInterruptedException)
                    {
                        // interrupted
                        FSLogger.Error("Interrupted by Timeout");
                    }
                    catch (Exception e)
                    {
                        // rethrow exception happended in other thread
                        exception = e;
                    }
                });

                t.Start();
                // Join returns false once timeout milliseconds pass; Interrupt only takes effect
                // when the worker blocks, sleeps or waits, so a busy worker keeps running after
                // this returns false.
                if (t.Join(timeout) == false)
                {
                    // Timed Out
                    FSLogger.Error($"timeout {timeout} expired");
                    // Stop the thread
                    t.Interrupt();
                    timeoutRun = false;
                }

                if (exception != null)
                {
                    // Rethrowing here replaces the exception's original stack trace with this
                    // frame.
                    throw exception;
                }

                return timeoutRun;
            }
        }

        /// <summary>
        /// @brief A function to call another function with a specific time.
        /// <param name="func">A function to be called with parameter defined be FunctionCall in FSTimeoutCall class</param>
        /// <param name="obj">An object parameter to pass it to given function</param>
        /// <param name="timeout">timeout about msec</param>
        /// <param name="memberName">The method or attribute name of the caller.
        /// This value is populated by the compiler.</param>
        /// <param name="sourceFilePath">The full path of the source file that contains the caller.
        /// This is the compile-time file path.</param>
        /// <param name="sourceLineNumber">The line number in the source file at which the method is called.</param>
        /// <returns>Ture if time out does not expired, false otherwise</returns>
        public static bool Run<T>(FunctionCall<T> func, T obj, int timeout, [CallerMemberName] string memberName = "",
                                        [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Defaults force to false, so on Tizen Lite this overload runs synchronously.
            return Run<T>(func, obj, timeout, false, memberName, sourceFilePath, sourceLineNumber);
        }
    }
    /// <summary>
    /// @}
    /// </summary>
}
