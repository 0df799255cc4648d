using System.Runtime.InteropServices;
using System;
using Tizen.TV.Service.Ambient.Util;
namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// HW Log.
    /// </summary>
    internal class HWLog : StandardLog
    {
        /// <summary>
        /// PR_TASK_PERF_USER_TRACE O C Value for Traces
        /// </summary>
        private const int PR_TASK_PERF_USER_TRACE = 666;
        /// <summary>
        /// HW_LOG_TAG TAG Identification for HWLOG
        /// </summary>
        private const string HW_LOG_TAG = "[template-app]";
        /// <summary>
        /// the default size of item tags
        /// </summary>
        private const int defaultSerialLogTagSize = 13;
        /// <summary>
        /// Start Tick for HW TIME
        /// </summary>
        private long startTime;
        /// <summary>
        /// <para>
        /// Delegate for output log which used eTracer in serial release binary.
        /// </para>
        /// </summary>
        public delegate void SerialLogHWClock(string msg);
        /// <summary>
        /// Log variable of time.
        /// @since_tizen 3.0
        /// </summary>
        private static HWLog logTime = new HWLog();

        /// <summary>
        /// Log variable of time.
        /// </summary>
        public static HWLog LogTime
        {
            // A single shared instance, so every caller that sets the start time overwrites the
            // same startTime.
            get
            {
                return logTime;
            }
        }

        [DllImport("/usr/lib/libglib-2.0.so.0", EntryPoint = "prctl")]
        private static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)] string input, int size);

        /// <summary>
        /// Traces &amp; Debugs in serial hw build
        /// </summary>
        public static SerialLogHWClock H = (string msg) => Tracer.TraceValue(0, HW_LOG_TAG + msg);

        /// <summary>
        /// Get the start point of time.
        /// </summary>
        public void SetStartHWTime()
        {
            // Ticks are 100 ns, so dividing by 10 000 gives milliseconds.
            this.startTime = DateTime.Now.Ticks / 1000 / 10;
        }

        /// <summary>
        /// Trace log from startTime with msg
        /// </summary>
        /// <param name="msg">Constant message</param>
        public void PrintHWTime(string msg)
        {
            long endTime = DateTime.Now.Ticks / 1000 / 10;
            // The elapsed value is in ms and is measured from the last SetStartHWTime; without
            // that call startTime is 0, so the value is the full tick count divided down.
            Tracer.TraceValue(0, HWLog.HW_LOG_TAG + "[Time : " + (endTime - this.startTime) + " ] " + msg);
        }
    }
}
