/*
 * Log sink contract; each Print gets level, message, caller location, thread and time.
 */
namespace Tizen.TV.NUI
{
    internal interface ITNLog
    {
        void Print(LogLevel level, string logLevelString, string s, string memberName, string filePath, int lineNumber, int threadId, long time);
    }
}
