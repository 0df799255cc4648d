using Tizen.TV.Service.Ambient.Util;
namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>
    /// Internal API for the Log of Unit test package.
    /// </summary>
    internal class TestCaseLog : StandardLog
    {
        /// <summary>
        /// Method to easily switch formatting.
        /// </summary>
        public static TemplateLog UT = (object str, string tag, string file, string func, int line) => InternalLog.Info(AMBIENT_LOG_UNIT_TEST, (string)str, file, func, line);
    }
}
