using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// @ingroup CAPI_TV_SERVICE_COBA_COMMON_MODULE
    /// @defgroup CAPI_TV_SERVICE_COBA_COMMON_TOOLS_MODULE Debugging.
    /// @ingroup CAPI_TV_SERVICE_COBA_COMMON_MODULE
    /// @brief Provides APIs that manipulate logs, profiles, and contracts
    /// @{
    /// <summary>
    /// @class CheckDeadlock
    /// @brief Detect deadlock or not
    /// Make sure there is no stall state.
    /// You have to end CheckDeadlock, before more than 25sec
    /// </summary>
    public class CheckDeadlock : IDisposable
    {
        private string member;
        private string source;
        private int line;
        private FSThreadWatchdog.CallObject handle = null;
        private string checkName = "";

        /// <summary>
        /// @brief Default constructor of CheckDeadlock
        /// @param[in] name A checkpoint name for detecting deadlock. Default value is blank.
        /// <param name="name"></param>
        /// <param name="memberName">The method or attribute name of the caller.
        /// This value is populated by the compiler.</param>
        /// <param name="sourceFilePath">The full path of the source file that contains the caller.
        /// This is the compile-time file path.</param>
        /// <param name="sourceLineNumber">The line number in the source file at which the method is called.</param>
        public CheckDeadlock(string name, [CallerMemberName] string memberName = "",
                            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            checkName = name;
            // The watchdog keeps this handle until Dispose unregisters it, so an undisposed
            // instance keeps being counted down and reported.
            handle = FSThreadWatchdog.GetInstance().Register(name, Thread.CurrentThread, memberName, sourceFilePath, sourceLineNumber);
            member = memberName;
            source = sourceFilePath;
            line = sourceLineNumber;
            FSLogger.Puts(LogLevel.DBG, FSLogger.TAG + "-DD", "CheckDeadlock BEGIN: " + name + " : " + sourceFilePath + ":" + memberName + "(" + sourceLineNumber + ")", memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// @brief Set the deadlock check Time and callback function.
        /// <param name="handler">A callback to be called on deadlock is detected.</param>
        /// <param name="count">Every count watchdog periods, the watchdog callback is called.</param>
        /// <see cref="IWatchdogHandler"/>
        /// </summary>
        public static void SetWatchdogEvent(IWatchdogHandler handler, int count)
        {
            FSLogger.Debug("SetWatchdogEvent " + count);
            FSThreadWatchdog.GetInstance().SetWatchdogEvent(handler, count);
        }
        #region IDisposable Support
        public void Dispose()
        {
            // The END line reuses the caller info captured at construction, so it points at the
            // place the check began, not where Dispose ran.
            FSLogger.Puts(LogLevel.DBG, FSLogger.TAG + "-DD", "CheckDeadlock END  :" + checkName, member, source, line);
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region IDisposable Support
        private bool disposedValue = false; // 중복 호출을 검색하려면

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing, so the handle is unregistered at most once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Unregister watchdog
                    FSThreadWatchdog.GetInstance().Unregister(handle);
                }

                // Set even when called with disposing false, so a later Dispose(true) will not
                // unregister the handle.
                disposedValue = true;
            }
        }
        
        #endregion
    }
    /// <summary>
    /// @}
    /// </summary>
}
