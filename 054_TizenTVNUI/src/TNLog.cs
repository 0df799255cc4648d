using System;
using System.Runtime.CompilerServices;
namespace Tizen.TV.NUI
{

#if TIZEN_LOG
    using tlog = Tizen.Log;
    class TizenLog : ITNLog
    {
        public void Print(LogLevel level, string logLevelString, string s, string memberName, string filePath, int lineNumber, int threadId, long time)
        {
            switch (level)
            {
                case LogLevel.Verbose:
                case LogLevel.Debug:
                case LogLevel.Information:
                case LogLevel.Warning:
                    tlog.Error("TV.NUI", GetFormattedLogString(logLevelString, s, memberName, filePath, lineNumber, threadId, time));
                    break;
#if TV_NUI_ERROR
                case LogLevel.Error:
                    tlog.Error("TV.NUI", GetFormattedLogString(logLevelString, s, memberName, filePath, lineNumber, threadId, time));
                    break;
#endif
#if TV_NUI_PERFORMANCE
                case LogLevel.Performance:
                    tlog.Error("TV.NUI", GetFormattedLogString(logLevelString, s, memberName, filePath, lineNumber, threadId, time));
                    break;
#endif
            }
        }

        string GetFormattedLogString(string logLevel, string s, string memberName, string filePath, int lineNumber, int threadId, long time)
        {
            return string.Format("[{0}][{1}][{2}][{3}({4})][{5}] {6}", logLevel, time, threadId, memberName, lineNumber, global::System.IO.Path.GetFileName(filePath), s);
        }
    }
#endif // TIZEN_LOG
    static class TNLog
    {
        static ITNLog logger = new TizenLog();

        public static void V(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            logger?.Print(LogLevel.Verbose, "V", s, memberName, filePath, lineNumber, global::System.Environment.CurrentManagedThreadId, global::System.DateTimeOffset.Now.ToUnixTimeSeconds());
        }

        public static void D(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            logger?.Print(LogLevel.Debug, "D", s, memberName, filePath, lineNumber, global::System.Environment.CurrentManagedThreadId, global::System.DateTimeOffset.Now.ToUnixTimeSeconds());
        }

        public static void I(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            logger?.Print(LogLevel.Information, "I", s, memberName, filePath, lineNumber, global::System.Environment.CurrentManagedThreadId, global::System.DateTimeOffset.Now.ToUnixTimeSeconds());
        }

        public static void W(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            logger?.Print(LogLevel.Warning, "W", s, memberName, filePath, lineNumber, global::System.Environment.CurrentManagedThreadId, global::System.DateTimeOffset.Now.ToUnixTimeSeconds());
        }

        /// <summary>The same as I (DateTimeInfo writes it so).</summary>
        public static void Info(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => I(s, memberName, filePath, lineNumber);

#if TV_NUI_ERROR
        /// <summary>The same as E (DateTimeInfo writes it so).</summary>
        public static void Error(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => E(s, memberName, filePath, lineNumber);

        public static void E(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            logger?.Print(LogLevel.Error, "E", s, memberName, filePath, lineNumber, global::System.Environment.CurrentManagedThreadId, global::System.DateTimeOffset.Now.ToUnixTimeSeconds());
        }
#endif

#if TV_NUI_PERFORMANCE
        public static void P(string s, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            logger?.Print(LogLevel.Performance, "P", s, memberName, filePath, lineNumber, global::System.Environment.CurrentManagedThreadId, global::System.DateTimeOffset.Now.ToUnixTimeSeconds());
        }
#endif
    }
}
