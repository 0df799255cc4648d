/*
 * Writes log records as text lines to a file opened once in the constructor, with buffered output
 * flushed every few records. When the historylog flag file exists, the log goes to the first
 * unused /var/tmp/<name>.<n>.txt instead of the given path. Print serializes writers by locking
 * the StreamWriter, and if the lock is not free within 500 ms the record is skipped.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class FileLogger : FSLogger.ILogger
    {
        private StreamWriter logwriter = null;
        private int flushcount = 0;

        public FileLogger(string file)
        {
            string filename = file;
            string path = file;
            // For example, for a file ending in app.log the candidates are /var/tmp/app.log.0.txt,
            // then app.log.1.txt and so on, until one does not exist.
            if (File.Exists("/home/owner/share/historylog"))
            {
                string[] tmpStr = file.Split('/');
                if (tmpStr.Count() > 0)
                {
                    filename = tmpStr[tmpStr.Count() - 1];
                }
                int i = 0;
                while (true)
                {
                    path = "/var/tmp/" + filename + "." + i + ".txt";
                    if (!File.Exists(path))
                    {
                        break;
                    }
                    i++;
                }
            }

            // Makes up to 10 open attempts. After an I/O or permission failure, the next try uses
            // the original file argument with the attempt index appended, such as file0 and then
            // file1. If all attempts fail, logwriter stays null and Print does nothing.
            for (int j = 0; j < 10; j++)
            {
                try
                {
                    logwriter = new StreamWriter(File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read));
                    logwriter.AutoFlush = false;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    logwriter = null;
                    path = file + j;
                    continue;
                }
                break;
            }
        }

        public void Print(LogLevel level, string tag, string s, string memberName, string sourceFilePath, int sourceLineNumber, int threadId, long time)
        {
            if (logwriter == null)
            {
                return;
            }

            try
            {
                TimeSpan maxWaitTime = TimeSpan.FromMilliseconds(500);
                // A record whose lock cannot be taken within 500 ms is dropped instead of blocking
                // the caller.
                if (Monitor.TryEnter(logwriter, maxWaitTime))
                {
                    try
                    {
                        string valueStr = sourceFilePath.Split('\\', '/').Last();
                        StringBuilder sb = new StringBuilder(FSLogger.MAX_STR_BUFFER);
                        sb.AppendFormat("NS{0, 10}, T{1, 3} {2,-30}: {3,-20} ({4,5}) {5} {6}", time.ToString(), threadId.ToString(), valueStr, memberName, sourceLineNumber.ToString(), level.ToString(), s);
                        flushcount++;
                        logwriter.WriteLine(sb.ToString());
                        // flushcount is incremented before this check, so the buffer is flushed
                        // after every 11th line.
                        if (flushcount > 10)
                        {
                            logwriter.Flush();
                            flushcount = 0;
                        }
                    }
                    finally
                    {
                        Monitor.Exit(logwriter);
                    }
                }
            }
            catch (Exception e)
            {
                // Write errors are reported through FSLogger and are not passed to the caller.
                FSLogger.Debug("Can't write : " + e.Message);
            }
        }
    }
}
