using Tizen.TV.Service.Ambient.Util;
namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// Internal API for the log when releasing serial release.
    /// </summary>
    internal class SerialLog : StandardLog
    {
        /// <summary>
        /// <para>
        /// Output the E log for serial releases and testing packages.
        /// </para>
        /// </summary>
        public static new TemplateLog E = (object str, string tag, string file, string func, int line) => InternalLog.Error(tag, (string)str, file, func, line);
    }
}
