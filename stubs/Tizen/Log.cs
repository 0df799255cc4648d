// Stand-in for Tizen.Log and Tizen.InternalLog (dlog): each line goes to standard error as "L/TAG: text".
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Tizen
{
    public static class Log
    {
        /// <summary>
        /// The caller's file, member and line arguments never reach this method. Tizen.Log puts
        /// them into each dlog line ahead of the message.
        /// </summary>
        internal static void Write(char level, string tag, string message)
        {
            Console.Error.WriteLine(level + "/" + tag + ": " + message);
        }

        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('V', tag, message);
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('D', tag, message);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('I', tag, message);
        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('W', tag, message);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('E', tag, message);
        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Write('F', tag, message);
    }

    public static class InternalLog
    {
        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('V', tag, message);
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('D', tag, message);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('I', tag, message);
        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('W', tag, message);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('E', tag, message);
        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Log.Write('F', tag, message);
    }
}
