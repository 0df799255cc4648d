/*
 * Shared contracts for the app: log levels, a logger that receives the caller's member, file,
 * line, thread id and time, a deadlock callback, exception debug text, a job delegate, and change
 * callbacks for Vdb string and integer keys.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.FirstScreen.Common
{
    public enum LogLevel
    {
        DBG,
        ERR,
        WRN,
        INF,
        CKT,
        EXCEPTION
    }

    public interface ILogger
    {
        void Print(LogLevel level, string s, string memberName, string sourceFilePath, int sourceLineNumber, int threadId, long time);
    }

    public interface IWatchdogHandler
    {
        void OnDeadlock();
    }

    public interface IExceptionLog
    {
        string DebugInfo();
    }

    public delegate void DelegateJob(object obj);

    public interface IChangeValue
    {
        void OnChangeValue(Vdb.StringKey key, string value);
        void OnChangeValue(Vdb.IntegerKey key, int value);
    }
}
