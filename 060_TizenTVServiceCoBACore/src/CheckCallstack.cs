/*
 * Hooks into FSLogger as a logger and exception sink and into CheckDeadlock as a watchdog handler,
 * registering in the constructor and unregistering the logger hooks in the finalizer. DebugInfo
 * returns a text dump of managed thread stacks: it asks a native plugin for the managed thread IDs
 * and appends FSDebug.Callstack for each. Print turns Error-level log lines into debug toast
 * popups, only in develop mode.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CheckCallstack : FSLogger.ILogger, FSLogger.IExceptionLog,
                                    IWatchdogHandler
    {
        [DllImport("/usr/lib/libdotnet_plugin.so", CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void lldb_sos_dump_manage_threads(
            string fileName);

        [DllImport("/usr/lib/libdotnet_plugin.so", CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void lldb_sos_dump_manage_threads_by_tid(
            string dumpFileName, int[] ids, int count);

        [DllImport("/usr/lib/libdotnet_plugin.so", CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void lldb_sos_get_managed_thread_list(
            int[] outDatas, int maxCount);

        public CheckCallstack()
        {
            FSLogger.RegisterLogger(this);
            FSLogger.RegisterException(this);
            CheckDeadlock.SetWatchdogEvent(this, 4);
        }

        ~CheckCallstack()
        {
            FSLogger.UnregisterException(this);
            FSLogger.UnregisterLogger(this);
        }

        private string Callstack()
        {
            string retStackTrace = "stack BEGIN\n";
            try {
                // The zero-initialized buffer takes up to 100 IDs; slots the plugin leaves at 0
                // are skipped below.
                int[] threads = new int[100];
                lldb_sos_get_managed_thread_list(threads, 100);

                long procTimeStamp = FSLogger.CurrentTime();
                // The first non-zero ID is passed to FSDebug.Callstack as the main thread, and
                // every later one as not.
                bool isMainThread = true;

                foreach (int th in threads) {
                    // Once the FSLogger.CurrentTime difference since the start exceeds 10000000,
                    // the remaining threads are dropped and Timeout is written.
                    if ((FSLogger.CurrentTime() - procTimeStamp)
                        > 10000000L) {
                        retStackTrace += "\nTimeout\n";
                        break;
                    }

                    if (th == 0) {
                        continue;
                    }

                    FSLogger.Debug(string.Format("ID: {0}", th));

                    retStackTrace += FSDebug.Callstack(th, isMainThread);
                    isMainThread = false;
                }
            } catch (Exception e) {
                FSLogger.Error("MESSAGE:" + e.Message);
            }

            retStackTrace += "\nstack END\n";
            return retStackTrace;
        }

        /// <summary>
        /// Implements FSLogger.ILogger
        /// </summary>
        public string DebugInfo(ref StreamWriter writer)
        {
            return Callstack();
        }

        public void OnDeadlock()
        {
            using (new CheckTime("OnDeadlock")) {
                if (FSSystemProperty.IsDevelopMode) {
                }
            }
        }

        public void Print(LogLevel level, string tag, string message,
                          string member, string file, int line,
                          int threadId, long time)
        {
            // Both checks must pass: only Error level, and only in develop mode.
            if (level != LogLevel.Error) {
                return;
            }

            if (!FSSystemProperty.IsDevelopMode) {
                return;
            }

            // Time and thread ID are right-aligned in 10-character fields, followed by level,
            // message and FSLogger.StackTrace.
            string msg = string.Format("NS{0, 10}, T{1, 10} {2} {3} {4}",
                                       time,
                                       threadId,
                                       level.ToString(),
                                       message,
                                       FSLogger.StackTrace);

            // msg is handed to FSEventManager.Send as data, and the lambda wraps it in a
            // ToastPopup for BPI.
            FSEventManager.Send(
                (data) =>
                BPIFactory.GetInstance().ShowToastDebugPopup(
                    new ToastPopup(data)), msg);
        }
    }
}
