/*
 * Thin wrappers that write messages at four severities to the platform internal log.
 */
using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.NotificationApp
{
    internal class NotiLogger
    {
        /// <summary>
        /// Every message from these methods is written under this tag.
        /// </summary>
        public const string LOGTAG = "NOTIFICATION_UI_APP";
        /// <summary>
        /// The Caller attributes make C# fill in the calling file, member and line at each call
        /// site, so callers pass only the message; passing these arguments explicitly overrides
        /// them.
        /// </summary>
        public static void Debug(string log,
                   [CallerFilePath] string file = "",
                   [CallerMemberName] string func = "",
                   [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Debug(LOGTAG, log, file, func, line);
        }

        public static void Info(string log,
                   [CallerFilePath] string file = "",
                   [CallerMemberName] string func = "",
                   [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Info(LOGTAG, log, file, func, line);
        }

        public static void Warn(string log,
                   [CallerFilePath] string file = "",
                   [CallerMemberName] string func = "",
                   [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Warn(LOGTAG, log, file, func, line);
        }

        public static void Error(string log,
                   [CallerFilePath] string file = "",
                   [CallerMemberName] string func = "",
                   [CallerLineNumber] int line = 0)
        {
            Tizen.InternalLog.Error(LOGTAG, log, file, func, line);
        }
    }
}
