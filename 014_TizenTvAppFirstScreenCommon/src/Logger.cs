/*
 * Static logging front end that forwards each call to FSLogger, with caller member, file and line
 * filled in by the compiler at the call site. Listeners of this namespace's ILogger type are
 * wrapped in an adapter before registration with FSLogger. The wrappers are kept in a list so that
 * the same wrapper can be found again for removal. SetLogTag passes DB.PACKAGE_NAME, so it should
 * follow DB.Initialize. A stopwatch started with the class gives a microsecond clock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common;

using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.FirstScreen.Common
{
    public class Logger
    {
        /// <summary>
        /// Adapts this namespace's ILogger to FSLogger's listener interface. Print drops the tag
        /// and casts the level by numeric value, so both LogLevel enums must keep matching values.
        /// </summary>
        private class ConvertLogger : Tizen.TV.Service.CoBA.Common.FSLogger.ILogger
        {
            public ILogger parent;
            public ConvertLogger(ILogger logger)
            {
                parent = logger;
            }

            public void Print(Tizen.TV.Service.CoBA.Common.LogLevel level, string tag, string s, string memberName, string sourceFilePath, int sourceLineNumber, int threadId,
                 long time)
            {
                parent.Print((LogLevel)level, s, memberName, sourceFilePath, sourceLineNumber, threadId, time);
            }
        }

        /// <summary>
        /// Starts when the class is first used, so CurrentTime counts from then.
        /// </summary>
        private static Stopwatch watch = Stopwatch.StartNew();

        public static readonly string SSM_PATH = "/home/owner/share/def/";
        private static readonly int MAX_EXCEPTION = 20;
        private static string applicationId = "";
        private static List<IExceptionLog> listException = new List<IExceptionLog>();
        private static List<ConvertLogger> listLogger = new List<ConvertLogger>();

        public static void SetLogTag(string tag)
        {
            // Stays null unless the marker file exists; in that case, the log file is named after
            // the tag.
            string logFilePath = null;
            var file = new FileInfo("/home/owner/share/filelog");
            if (file.Exists)
            {
                logFilePath = "/run/user/5001/" + tag + ".txt";
            }
            FSLogger.Initialize(DB.PACKAGE_NAME, tag, logFilePath, "");
        }
        public static void SetLogFile(string path)
        {
            // The path argument is ignored; the call only emits a debug line.
            FSLogger.Debug("This function is not supported on Tizen 5.0");
        }

        /// <summary>
        /// 2015.06.02
        /// App의 package name를 설정한다.
        /// </summary>
        /// <param name="id">package name</param>
        public static void SetPackageName(string id)
        {
            applicationId = id;
        }

        public static long LastTime(int threadId)
        {
            return FSLogger.LastTime(threadId);
        }

        public static long CurrentTime()
        {
            // Microseconds since the stopwatch started: nanoseconds per tick times ticks, divided
            // by 1000. Example: at 10,000,000 ticks per second, 1e9 / 1e7 gives 100 ns per tick,
            // so 10,000,000 elapsed ticks give 100 × 10,000,000 / 1000 = 1,000,000, one second.
            return (Int64)(1000 * 1000 * 1000) / Stopwatch.Frequency * watch.ElapsedTicks / 1000;
        }

        /// <summary>
        /// 2015.06.02 add
        /// </summary>
        /// <param name="exp"></param>
        public static void RegisterException(IExceptionLog exp)
        {
            // Duplicates are allowed; UnregisterException removes one occurrence per call.
            listException.Add(exp);
        }
        /// <summary>
        /// 2015.06.02 add
        /// </summary>
        /// <param name="exp"></param>
        public static void UnregisterException(IExceptionLog exp)
        {
            listException.Remove(exp);
        }

        public static void RegisterLogger(ILogger logger)
        {
            // Each call makes a new wrapper, so registering the same logger twice yields two
            // wrappers and two registrations.
            ConvertLogger cvt = new ConvertLogger(logger);
            listLogger.Add(cvt);
            FSLogger.RegisterLogger(cvt);
        }
        /// <summary>
        /// 2015.06.03 add method
        /// </summary>
        public static void UnregisterLogger(ILogger logger)
        {
            // Matches by reference to the wrapped logger and takes the first match; if the logger
            // was never registered, cvt is null, and both calls below receive that null.
            ConvertLogger cvt = listLogger.Find(match => match.parent == logger);
            FSLogger.UnregisterLogger(cvt);
            listLogger.Remove(cvt);
        }

        /// <summary>
        /// The caller attributes are filled at compile time from the calling site, so callers pass
        /// only the message; the same holds for every method below.
        /// </summary>
        public static void Debug(string s,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Debug(s, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Error(string s,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Error(s, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// Overload that hands FSLogger the exception object itself rather than a message string.
        /// </summary>
        public static void Error(Exception e,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Error(e, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Warning(string s,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Warning(s, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Info(string s,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Info(s, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void CheckTime(string s,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.CheckTime(s, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>
        /// DALDATRAResourceManager and DB route their swallowed exceptions through here.
        /// </summary>
        public static void Exception(Exception e,
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Exception(e, memberName, sourceFilePath, sourceLineNumber, null);
        }

        /// <summary>
        /// Returns FSLogger's result for the condition, so callers can branch on it.
        /// </summary>
        public static bool Assert(bool condition, string description = "",
                                [CallerMemberName] string memberName = "",
                                [CallerFilePath] string sourceFilePath = "",
                                [CallerLineNumber] int sourceLineNumber = 0)
        {
            return FSLogger.Assert(condition, description, memberName, sourceFilePath, sourceLineNumber);
        }
    }
}
