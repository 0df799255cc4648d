using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// @addtogroup CAPI_TV_SERVICE_COBA_COMMON_TOOLS_MODULE
    /// @{
    /// </summary>
    /// <summary>
    /// @class CheckTime
    /// @brief Check the time taken to measure
    /// </summary>
    public class CheckTime : IDisposable
    {
        Stopwatch watch;
        string memberName;
        string sourceFilePath;
        int sourceLineNumber;
        string checkName = "";
        FSThreadWatchdog.CallObject handle = null;
        long prevtime = 0;
        private static Dictionary<string, long> total = new Dictionary<string, long>();

        /// <summary>
        /// @brief Default constructor of CheckTime
        /// @param[in] name A checkpoint name. Default value is blank.
        /// Measures the taken time from it is created until it is disposed.
        /// <param name="name">A checkpoint name. Default value is blank.</param>
        /// <param name="memberName">The method or attribute name of the caller.
        /// This value is populated by the compiler.</param>
        /// <param name="sourceFilePath">The full path of the source file that contains the caller.
        /// This is the compile-time file path.</param>
        /// <param name="sourceLineNumber">The line number in the source file at which the method is called.</param>
        public CheckTime(string name = "", [CallerMemberName] string memberName = "",
                            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            watch = global::System.Diagnostics.Stopwatch.StartNew();
            FSLogger.Debug("CheckTime BEGIN: " + name, memberName, sourceFilePath, sourceLineNumber);
            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            checkName = name;
        }

        /// <summary>
        /// @brief Default constructor of CheckTime
        /// @param[in] hwclock Using a hardware clock timer if hwclock is 1, Default checkpoint is using logsystem clock.
        /// @param[in] name A checkpoint name. Default value is blank.
        /// Measures the taken time from it is created until it is disposed.
        /// <param name="hwclock">Using a hardware clock timer if hwclock is 1, Default checkpoint is using logsystem clock.</param>
        /// <param name="name">A checkpoint name. Default value is blank.</param>
        /// <param name="memberName">The method or attribute name of the caller.
        /// This value is populated by the compiler.</param>
        /// <param name="sourceFilePath">The full path of the source file that contains the caller.
        /// This is the compile-time file path.</param>
        /// <param name="sourceLineNumber">The line number in the source file at which the method is called.</param>
        public CheckTime(int hwclock, string name, [CallerMemberName] string memberName = "",
                            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            watch = global::System.Diagnostics.Stopwatch.StartNew();
            if(hwclock == 1)
            {
                FSLogger.CheckTime(name);
            }
            FSLogger.Debug("CheckTime BEGIN: " + name, memberName, sourceFilePath, sourceLineNumber);
            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            checkName = name;
        }

        /// <summary>
        /// @brief Default constructor of CheckTime
        /// @param[in] name A checkpoint name. Default value is blank.
        /// @param[in] checkdeadlock A flag to detect deadlock. Checking will start if checkdeadlock is true.
        /// Measures the taken time from it is created until it is disposed.
        /// <param name="name">A checkpoint name. Default value is blank.</param>
        /// <param name="checkdeadlock">A flag to detect deadlock. Checking will start if checkdeadlock is true.</param>
        /// <param name="memberName">The method or attribute name of the caller.
        /// This value is populated by the compiler.</param>
        /// <param name="sourceFilePath">The full path of the source file that contains the caller.
        /// This is the compile-time file path.</param>
        /// <param name="sourceLineNumber">The line number in the source file at which the method is called.</param>
        public CheckTime(string name, bool checkdeadlock, [CallerMemberName] string memberName = "",
                            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            watch = global::System.Diagnostics.Stopwatch.StartNew();
            FSLogger.Debug("CheckTime BEGIN: " + name, memberName, sourceFilePath, sourceLineNumber);
            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            checkName = name;
            if (checkdeadlock)
            {
                handle = FSThreadWatchdog.GetInstance().Register(name, Thread.CurrentThread, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        /// <summary>
        /// @brief Representing checkpoint called between the instance is created and the instance is disposed.
        /// You can use this method for checking the checkpoint belonged which source code location.
        /// <param name="sourceLineNumber">The line number in the source file at which the method is called.
        /// This value is populated by the compiler.</param>
        /// </summary>
        public void Check([CallerLineNumber] int sourceLineNumber = 0)
        {
            Check(null, sourceLineNumber);
        }
        /// <summary>
        /// @brief Representing checkpoint called between the instance is created and the instance is disposed.
        /// You can use this method for checking the checkpoint belonged which source code location.
        /// <param name="message">A String to print the checkpoint message.</param>
        /// <param name="sourceLineNumber">The line number in the source file at which the method is called.
        /// This value is populated by the compiler.</param>
        /// </summary>
        public void Check(string message, [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Elapsed time in microseconds: with a 10,000,000 Hz frequency, 1e9 / 1e7 = 100 ns per
            // tick, so 25,000 ticks give 100 * 25,000 / 1000 = 2,500. Integer division truncates,
            // so a frequency above 1e9 would give 0.
            long nElpaseTime = 1000000000 / Stopwatch.Frequency * watch.ElapsedTicks / 1000;

            string strtmp = "";
            if (!string.IsNullOrEmpty(message))
            {
                strtmp = "-- MSG: " + message;
            }

            // The first number is the time since construction, the second is the time since the
            // previous Check (or since construction on the first call).
            FSLogger.Debug("CheckTime CHECK: " + checkName + " TIME:" + nElpaseTime + " / " + (nElpaseTime - prevtime) + " " + strtmp, memberName, sourceFilePath, sourceLineNumber);
            prevtime = nElpaseTime;
        }

        /// <summary>
        /// @brief Complete the checkpoint
        /// You have to call Dispose() or use "using" statement called.
        /// If not, the memory may be leaked.
        /// </summary>
        public void Dispose()
        {
            long nElpaseTime = 1000000000 / Stopwatch.Frequency * watch.ElapsedTicks / 1000;
            // Totals are keyed by caller file path plus line number, so all instances created at
            // one call site share one running total, whatever their names.
            string key = sourceFilePath + sourceLineNumber.ToString();
            long total_num = 0;
            // Only the constructor taking checkdeadlock true sets a handle; the others never
            // register with the watchdog.
            if (handle != null)
            {
                FSThreadWatchdog.GetInstance().Unregister(handle);
            }

            // The dictionary is static and shared by all threads, so every read and update goes
            // through this lock.
            lock (total)
            {
                if (total.ContainsKey(key) == false)
                {
                    total.Add(key, nElpaseTime);
                }
                else
                {
                    total[key] += nElpaseTime;
                }

                total_num = total[key];
            }

            // 10,000,000 microseconds is 10 seconds; longer runs are logged as errors.
            if (nElpaseTime > 10000000)
            {
                FSLogger.Error(string.Format("CheckTime END  : {0} TIME:{1} / {2}", checkName, nElpaseTime, total_num), memberName, sourceFilePath, sourceLineNumber);
            }
            else
            {
                FSLogger.Debug(string.Format("CheckTime END  : {0} TIME:{1} / {2}", checkName, nElpaseTime, total_num), memberName, sourceFilePath, sourceLineNumber);
            }
            GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// @}
    /// </summary>
}
