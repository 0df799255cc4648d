using System;
using System.Runtime.CompilerServices;
namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// Internal API for the standard Log.
    /// </summary>
    internal class StandardLog
    {
        /// <summary>
        /// Delegate for the standard Log.
        /// Logs messages to all logger types.
        /// </summary>
        /// <remarks>
        /// The compiler will fill in file path, method name, and line number.
        /// </remarks>
        /// <param name="errText">Text to print</param>
        /// <param name="tag">Tag to print</param>
        /// <param name="file">File path, compiler fills in.</param>
        /// <param name="func">Method name, compiler fills in.</param>
        /// <param name="line">Line number, compiler fills in.</param>
        public delegate void TemplateLog(object errText, string tag = "template-app",
             [CallerFilePath] string file = "",
             [CallerMemberName] string func = "",
             [CallerLineNumber] int line = 0);

        /// <summary>
        /// Tag to identify GUI logs.
        /// </summary>
        public const string AMBIENT_LOG_GUI = "template-gui";

        /// <summary>
        /// Tag to identify data logs.
        /// </summary>
        public const string AMBIENT_LOG_DATA = "template-data";

        /// <summary>
        /// Tag to identify unit test logs
        /// </summary>
        public const string AMBIENT_LOG_UNIT_TEST = "template-ut";

        /// <summary>
        /// Method to easily switch formatting.
        /// </summary>
        public static TemplateLog I = (object str, string tag, string file, string func, int line) => Log.Info(tag, (string)str, file, func, line);

        /// <summary>
        /// Method to easily switch formatting.
        /// </summary>
        public static TemplateLog W = (object str, string tag, string file, string func, int line) => Log.Warn(tag, (string)str, file, func, line);

        /// <summary>
        /// Method to easily switch formatting.
        /// </summary>
        public static TemplateLog D = (object str, string tag, string file, string func, int line) => Log.Warn(tag, (string)str, file, func, line);

        /// <summary>
        /// Method to easily switch formatting.
        /// </summary>
        public static TemplateLog E = (object str, string tag, string file, string func, int line) => Log.Warn(tag, (string)str, file, func, line);
    }
}
