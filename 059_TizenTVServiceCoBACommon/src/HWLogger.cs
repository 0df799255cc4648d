/*
 * Logger sink that passes only CKT-level messages to Tracer.TraceValue as "tag/message", ignoring
 * every other level and the caller and timing details.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    internal class HWLogger : FSLogger.ILogger
    {
        public HWLogger()
        {
        }

        public void Print(LogLevel level, string tag, string message, string memberName, string sourceFilePath, int sourceLineNumber, int threadId, long time)
        {
            if (level == LogLevel.CKT)
            {
                Tracer.TraceValue(0, tag + "/" + message);
            }
        }
    }
}
