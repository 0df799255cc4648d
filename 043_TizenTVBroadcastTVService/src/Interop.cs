/*
 * Binds the native dlog_print function and wraps it in one method per log level, all logging under
 * the same tag.
 */
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        public const string dloglib = "/usr/lib/libdlog.so.0.0.0";
    }

    internal static class Dlog
    {
        private const string tag = "ITVS";

        [DllImport(Libraries.dloglib, EntryPoint = "dlog_print")]
        private static extern int dlog_print(int prio, string tag, string fmt, string[] args);

        /// <summary>
        /// Each value is passed unchanged as the prio argument of dlog_print.
        /// </summary>
        private enum LogLevel
        {
            Verbose = 2,
            Debug = 3,
            Info = 4,
            Warning = 5,
            Error = 6,
            Fatal = 7
        };

        /// <summary>
        /// The message is passed as the printf-style format with no arguments, so each % is doubled
        /// to print literally rather than as a conversion.
        /// </summary>
        public static void Debug(string debuglog)
        {
            dlog_print((int)(LogLevel.Debug), tag, debuglog.Replace("%", "%%"), null);
        }
        public static void Info(string debuglog)
        {
            dlog_print((int)(LogLevel.Info), tag, debuglog.Replace("%", "%%"), null);
        }
        public static void Warning(string debuglog)
        {
            dlog_print((int)(LogLevel.Warning), tag, debuglog.Replace("%", "%%"), null);
        }
        public static void Error(string debuglog)
        {
            dlog_print((int)(LogLevel.Error), tag, debuglog.Replace("%", "%%"), null);
        }
        public static void Fatal(string debuglog)
        {
            dlog_print((int)(LogLevel.Fatal), tag, debuglog.Replace("%", "%%"), null);
        }
    }
}
