/*
 * Forwards log records to the platform log through InternalLog, making one call per message line.
 * Level filtering is decided once at construction, from a flag file and the develop-mode property.
 */
using System;
using System.IO;
using System.Linq;


namespace Tizen.TV.Service.CoBA.Common
{
    internal class DlogLogger : FSLogger.ILogger
    {
        string tag;
        bool logLimit = false;
        /// <summary>
        /// These are the only levels still printed when filtering applies.
        /// </summary>
        LogLevel[] limitedLogLevel = new LogLevel[] { LogLevel.ERR, LogLevel.CKT, LogLevel.EXCEPTION };
        private bool devMode = true;
        public DlogLogger(string tag)
        {
            this.tag = tag;
            if(File.Exists("/home/owner/share/dloglimit"))
            {
                logLimit = true;
            }
            devMode = FSSystemProperty.IsDevelopMode;

        }

        public void Print(LogLevel level, string tag, string message, string memberName, string sourceFilePath, int sourceLineNumber, int threadId, long time)
        {
            // Filtering applies when the dloglimit file existed at construction or the device is
            // not in develop mode. In that case any level outside limitedLogLevel is dropped.
            if (logLimit || !devMode)
            {
                if (limitedLogLevel.Contains(level) == false)
                {
                    return;
                }
            }

            // The thread and level prefix goes only on the first line, and splitting on newline
            // sends each line as its own entry. The tag argument is used here, not the field set
            // by the constructor.
            string tmp = string.Format("T{0, 3} {1} {2}", threadId, level.ToString(), message);
            string[] listMsg = tmp.Split('\n');
            foreach (string msg in listMsg)
            {
                PrintLine(level, tag, msg, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        private void PrintLine(LogLevel level, string tag, string message, string member, string file, int line)
        {
            // CKT and EXCEPTION are written at error priority, and any level not listed falls back
            // to debug.
            switch(level)
            {
                case LogLevel.DBG:
                    InternalLog.Debug(tag, message, file, member, line);
                    break;
                case LogLevel.ERR:
                    InternalLog.Error(tag, message, file, member, line);
                    break;
                case LogLevel.WRN:
                    InternalLog.Warn(tag, message, file, member, line);
                    break;
                case LogLevel.INF:
                    InternalLog.Info(tag, message, file, member, line);
                    break;
                case LogLevel.CKT:
                    InternalLog.Error(tag, message, file, member, line);
                    break;
                case LogLevel.EXCEPTION:
                    InternalLog.Error(tag, message, file, member, line);
                    break;
                default:
                    InternalLog.Debug(tag, message, file, member, line);
                    break;
            }
        }
    }
}
