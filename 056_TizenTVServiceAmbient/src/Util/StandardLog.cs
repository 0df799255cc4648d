/*
 * Wraps the platform log calls in delegates that fill in the caller's file, member and line
 * through caller-info attributes. StandardLog holds the level delegates and tag names. SerialLog
 * replaces E so that it writes through InternalLog.Error, and TestCaseLog adds a unit-test
 * channel. HWLog emits trace values and elapsed-time markers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Ambient.Util
{
    class StandardLog
    {
        /// <summary>
        /// Callers pass only the message and, optionally, a tag; the compiler supplies file, member
        /// and line at each call site. The message is cast to string, so any other object throws
        /// InvalidCastException.
        /// </summary>
        public delegate void TemplateLog(object errText, string tag = "template-app",
        [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);

        public const string AMBIENT_LOG_GUI = "template-gui";
        public const string AMBIENT_LOG_DATA = "template-data";
        public const string AMBIENT_LOG_UNIT_TEST = "template-ut";
        public static TemplateLog I = (str, tag, file, func, line) => Log.Info(tag, (string)str, file, func, line);
        public static TemplateLog W = (str, tag, file, func, line) => Log.Warn(tag, (string)str, file, func, line);
        public static TemplateLog D = (str, tag, file, func, line) => Log.Warn(tag, (string)str, file, func, line);
        public static TemplateLog E = (str, tag, file, func, line) => Log.Warn(tag, (string)str, file, func, line);
      
    }

    class TestCaseLog : StandardLog
    {
        public TestCaseLog() : base()
        {
        }
        /// <summary>
        /// Ignores the tag argument and always logs under the unit-test tag.
        /// </summary>
        public static StandardLog.TemplateLog UT = (str, tag, file, func, line) => InternalLog.Info(AMBIENT_LOG_UNIT_TEST, (string)str, file, func, line);
    }

    class SerialLog : StandardLog
    {
        public SerialLog() : base()
        {

        }
        /// <summary>
        /// Hides the inherited E, so SerialLog.E writes an error-level InternalLog entry while
        /// StandardLog.E keeps the base behavior.
        /// </summary>
        public new static TemplateLog E = (str, tag, file, func, line) => InternalLog.Error(tag, (string)str, file, func, line);
    }

    class HWLog : StandardLog
    {
        private const int PR_TASK_PERF_USER_TRACE = 666;
        private const string HW_LOG_TAG = "[template-app]";

        [DllImport("/usr/lib/libglib-2.0.so.0")]
        private static extern int prctl(int opt, string input, int size);

        private const int defaultSerialLogTagSize = 13;
        private long startTime;

        public delegate void SerialLogHWClock(string msg);

        public static SerialLogHWClock H = (msg) => Tizen.Tracer.TraceValue(0, HW_LOG_TAG + msg);

        private static HWLog logTime = new HWLog();
        public static HWLog LogTime { get { return logTime; } }
        public HWLog()
        {
        }

        public void SetStartHWTime()
        {
            // Ticks are 100 ns units, so dividing by 10,000 gives milliseconds: one second is
            // 10,000,000 ticks, or 1000.
            startTime = DateTime.Now.Ticks / 1000 / 10;
        }

        public void PrintHWTime(string msg)
        {
            // The traced value is the milliseconds since the last SetStartHWTime on this instance.
            // Without that call, startTime is 0 and the raw count is printed.
            long endTime = DateTime.Now.Ticks / 1000 / 10;
            Tizen.Tracer.TraceValue(0, HW_LOG_TAG + "[Time : " + (endTime - startTime) + " ] " + msg);
        }

    }
}
