/*
 * Static logging helpers that pass a message under one fixed tag to InternalLog, with the compiler
 * filling in the caller's file path, member name and line number.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.Seal
{
    public static class SealLogger
    {
        static string TAG = "sealayer#";

        /// <summary>
        /// D writes at Info level, while E and Log both write at Error level.
        /// </summary>
        public static void D(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Info(TAG, text, file, member, line);
        }

         public static void E(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }

        public static void Log(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }
    }
}
