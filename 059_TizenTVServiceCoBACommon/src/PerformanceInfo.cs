/*
 * Registers with FSLogger as an exception-log source on construction and unregisters in its
 * finalizer. In develop mode its DebugInfo returns a text report of busy-loop counting speed plus
 * processor times for the process and each of its threads.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class PerformanceInfo : FSLogger.IExceptionLog
    {
        public PerformanceInfo()
        {
            FSLogger.RegisterException(this);
        }

        ~PerformanceInfo()
        {
            FSLogger.UnregisterException(this);
        }

        internal static long CountingSpeed()
        {
            long stime = FSLogger.CurrentTime();
            long cnt = 0;
            // Counts loop iterations until CurrentTime has advanced 10000 units; the report labels
            // this span as 10 ms, so the count is a rough measure of CPU speed.
            do { cnt++; } while ((FSLogger.CurrentTime() - stime) < 10000);

            return cnt;
        }

        public string DebugInfo(ref StreamWriter writer)
        {
            // Outside develop mode the report is empty and none of the timing loops run.
            if (!FSSystemProperty.IsDevelopMode)
            {
                return "";
            }

            Stopwatch m = Stopwatch.StartNew();
            string prcinfo = "";

            // Five samples in a row show how much the measured speed varies between runs.
            for (int i = 1; i <= 5; i++)
            {
                prcinfo += string.Format("PERF: count: {0} / 10 ms\n", CountingSpeed());
            }

            try
            {
                ProcessThreadCollection ptc = Process.GetCurrentProcess().Threads;
                prcinfo += string.Format("PID:{0}, TotalProcessorTime:{1}, UserProcessorTime:{2}", Process.GetCurrentProcess().Id, Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds, Process.GetCurrentProcess().UserProcessorTime.TotalMilliseconds);
                foreach (ProcessThread pt in ptc)
                {
                   // A thread whose times cannot be read is skipped, so one failure does not drop
                   // the rest of the thread list.
                   try
                   {
                       prcinfo += string.Format("TID:{0}, State:{1}, TotalProcessorTime:{2}, UserProcessorTime:{3}\n", pt.Id, pt.ThreadState, (pt.TotalProcessorTime.TotalMilliseconds), pt.UserProcessorTime.TotalMilliseconds);
                   }
                    catch (Exception) { }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE:" + e.Message);
            }

            return prcinfo;
        }
    }
}
