/*
 * Keeps a bounded list of recently terminated applications and, in develop mode, reports it
 * through DebugInfo together with the contents of selected /proc files. The constructor registers
 * with FSLogger and starts a background thread. That thread waits on a semaphore, collects TEMP_
 * files from FSLogger.SSM_PATH, subscribes to ApplicationManager.ApplicationTerminated, and
 * finally deletes the collected files. Finish releases the semaphore to cut those waits short and
 * removes both registrations.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class SystemInfo : FSLogger.IExceptionLog
    {
        private const int MAX_TERMINATEAPP = 50;

        private List<string> listTerminatedApp = new List<string>();
        /// <summary>
        /// It starts with no permits, so each WaitOne in m_Main lasts until its timeout unless
        /// Finish releases it.
        /// </summary>
        private Semaphore sem = new Semaphore(0, MAX_TERMINATEAPP);
        private List<string> listDelFiles = new List<string>();

        public SystemInfo()
        {
            FSLogger.RegisterException(this);

            Thread th = new Thread(new ParameterizedThreadStart(unused => m_Main()));
            th.Start();
        }

        ~SystemInfo()
        {
            Finish();
        }

        public void Finish()
        {
            // Three releases match the three waits in m_Main, so the worker thread runs its
            // remaining steps without further delay.
            sem.Release();
            sem.Release();
            sem.Release();

            ApplicationManager.ApplicationTerminated -= TerminateHandler;
            FSLogger.UnregisterException(this);
        }

        private void TerminateHandler(object sender, ApplicationTerminatedEventArgs arg)
        {
            string msg = string.Format("Terminate:{0}:AppId:{1}, pid:{2}, {3}",
                FSLogger.CurrentTime(),
                arg.ApplicationRunningContext.ApplicationId,
                arg.ApplicationRunningContext.ProcessId,
                arg.ApplicationRunningContext.State);

            listTerminatedApp.Add(msg);

            // Dropping the oldest entry once the count passes 50 keeps at most 50 messages, in
            // arrival order.
            if (listTerminatedApp.Count > MAX_TERMINATEAPP)
            {
                listTerminatedApp.RemoveAt(0);
            }
        }

        public string DebugInfo(ref StreamWriter writer)
        {
            if (!FSSystemProperty.IsDevelopMode)
            {
                return "";
            }

            string logContents = "";
            foreach (string terminateArg in listTerminatedApp)
            {
                logContents += terminateArg + "\n";
            }

            string[] files = Directory.GetFiles("/proc/", "*");

            foreach (string file_name in files)
            {
                // vd_meminfo contains "meminfo" and would otherwise pass the filter below.
                if (file_name.Contains("vd_meminfo"))
                {
                    continue;
                }

                // Only names containing one of these substrings are read; each file is appended
                // under a bracketed header showing its full path.
                if (!file_name.Contains("uptime") &&
                   !file_name.Contains("cpuinfo") &&
                   !file_name.Contains("meminfo") &&
                   !file_name.Contains("mem_usage") &&
                   !file_name.Contains("coredump_in_progress"))
                {
                    continue;
                }

                try
                {
                    using (StreamReader sr = new StreamReader(file_name))
                    {
                        string conts = sr.ReadToEnd();
                        logContents = logContents + "[" + file_name + "]\n" + conts;
                    }
                }
                catch (Exception)
                {
                    // An unreadable file is left out of the report rather than ending it.
                    continue;
                }
            }
            return logContents;
        }

        /* Private methods */
        private void m_Main()
        {
            FSThread.SetName("SystemInfo");
            // Waits up to 10 seconds before scanning; a permit from Finish ends the wait at once.
            sem.WaitOne(10000);
            try
            {
                /*Remove the temporary files */
                string[] files = Directory.GetFiles(FSLogger.SSM_PATH, "TEMP_*");

                foreach (string file_name in files)
                {
                    FileInfo fileInfo = new FileInfo(file_name);
                    if (fileInfo.Exists)
                    {
                        listDelFiles.Add(file_name);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE:" + e.Message);
            }

            // Subscription comes up to 20 more seconds later, so terminations before that point
            // are not recorded.
            sem.WaitOne(20000);
            ApplicationManager.ApplicationTerminated += TerminateHandler;

            // Files from the first scan are deleted only after up to another minute, and only if
            // they still exist then.
            sem.WaitOne(60000);
            try
            {
                foreach (string file_name in listDelFiles)
                {
                    FileInfo fileInfo = new FileInfo(file_name);

                    if (fileInfo.Exists)
                    {
                        FSLogger.Debug("Remove file : " + file_name);
                        fileInfo.Delete();
                    }
                }

            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE:" + e.Message);
            }
        }

    }
}
