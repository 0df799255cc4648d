/*
 * Runs one background thread that watches registered calls for stalls and measures how responsive
 * the event queue is. Register adds a CallObject to a shared locked list and Unregister removes
 * it. About once a second, m_Main copies that list and counts down each object's tick budget. When
 * a budget runs out it either grants one extension, if the thread logged recently, or reports a
 * TimeoutException through FSLogger.Exception. Every watchPeriod loops it also posts a heartbeat
 * through FSEventManager, and the shared counter of unprocessed heartbeats drives backlog logging,
 * the optional IWatchdogHandler and CPU sampling.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class FSThreadWatchdog
    {
        /// <summary>
        /// Created once with the type, and its constructor starts the monitoring thread.
        /// </summary>
        private static readonly FSThreadWatchdog watchdog = new FSThreadWatchdog();
        private static readonly object autolock = new object();
        /// <summary>
        /// Holds the calls currently registered and is guarded by locking the list itself. The
        /// watchdog loop reads it only through a copy taken under that lock.
        /// </summary>
        public static List<CallObject> listCallObject = new List<CallObject>();
        private static int GAP_SLOW_TIME = 3000000;//30sec
        /// <summary>
        /// Another call object is blamed for a timeout only if its remaining tick count is at or
        /// below this value.
        /// </summary>
        private static int IN_EXCEPTION_TIME = 2;//20sec
        /// <summary>
        /// Process CPU time in milliseconds at the previous MonitorCPU sample, used to compute the
        /// difference for each window.
        /// </summary>
        private static double prev = 0.0;
        /// <summary>
        /// Counts heartbeats posted but not yet processed. The loop increments it and CbMainThread
        /// decrements it, both under autolock, so a growing value means posted events are not being
        /// handled.
        /// </summary>
        private static int count = 0;

        public class CallObject
        {
            /// <summary>
            /// Remaining watchdog ticks before this call is checked; the loop decrements it once
            /// per iteration.
            /// </summary>
            public int time = inittime;
            /// <summary>
            /// Registration time from FSLogger.CurrentTime. It decides which call is reported when
            /// another call is also close to expiry.
            /// </summary>
            public long tick;
            /// <summary>
            /// Set to 1 after the first extension, so a call gets the slow-thread grace period only
            /// once.
            /// </summary>
            public int slow = 0;
            public string memberName;
            public string sourceFilePath;
            public int sourceLineNumber;
            public List<string> listLog = new List<string>();
            public string caller;
            public string name;
            public Thread th;

            public CallObject(string name, Thread th, string memberName, string sourceFilePath, int sourceLineNumber)
            {
                caller = memberName + "/" + sourceFilePath + "/(" + sourceLineNumber + ")";
                this.name = name;
                this.th = th;
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;
                tick = FSLogger.CurrentTime();
            }

        }
        const int inittime = 25;
        int escape = 0;

        IWatchdogHandler handler = null;
        /// <summary>
        /// The value -1 keeps the handler disabled until SetWatchdogEvent supplies a positive
        /// count.
        /// </summary>
        int watchdogCount = -1;

        FSThreadWatchdog()
        {
            try
            {
                Thread t = new Thread(delegate (object unused)
                {
                    m_Main();
                });
                t.Start();

                // Seeds the CPU baseline so that the first MonitorCPU window measures from
                // construction.
                prev = Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;
            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE : " + e.Message);
            }
        }

        ~FSThreadWatchdog()
        {
            Finish();
        }
        uint perfCount = 0;
        /// <summary>
        /// Finish releases it to cut the one-second wait short; otherwise the loop wakes on the
        /// WaitOne timeout.
        /// </summary>
        Semaphore sem = new Semaphore(0, 50);
        /// <summary>
        /// Heartbeat, handler and CPU checks run once every watchPeriod loop iterations.
        /// </summary>
        UInt64 watchPeriod = 5;
        public void Finish()
        {
            FSLogger.Debug("STEP");
            escape = 1;
            sem.Release();
        }

        public static FSThreadWatchdog GetInstance()
        {
            return watchdog;
        }

        public void SetWatchdogEvent(IWatchdogHandler handler, int count)
        {
            this.handler = handler;
            this.watchdogCount = count;
        }

        void CbMainThread(FSEventManager.Object obj)
        {
            lock (autolock)
            {
                // More than one outstanding heartbeat means earlier ones were delayed, so the
                // backlog is logged.
                if (count > 1)
                {
                    FSLogger.Info(string.Format("PP[Out({0})] {1}", watchPeriod, count));
                }
                count--;
            }
        }

        void MonitorCPU(int ms)
        {
            if (FSSystemProperty.IsDevelopMode == false)
            {
                return;
            }

            try
            {
                // Compares the CPU milliseconds used since the last sample with half the window.
                // With ms = 5000, a diff of 3000 logs per-thread usage and 2000 returns early;
                // prev is updated either way.
                double current_time = Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds;
                double diff = current_time - prev;
                prev = current_time;
                // Use about 50%
                if (diff < (ms / 2))
                {
                    return;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("MESSAGE : " + e.Message);
                return;
            }

            // Per-thread CPU times are gathered inside a CheckTime, so the cost of the listing is
            // logged too. A thread that throws while being read is skipped.
            using (new CheckTime("CPU Usage Info"))
            {
                string res = "";
                try
                {
                    ProcessThreadCollection tc = Process.GetCurrentProcess().Threads;
                    res = string.Format("PERF[{0}]: [TOTAL {1}:{2}] ", ++perfCount, Process.GetCurrentProcess().Id, Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds);
                    foreach (ProcessThread p in tc)
                    {
                        try
                        {
                            res += string.Format("[{0}:{1}] ", p.Id, p.TotalProcessorTime.TotalMilliseconds);;
                        }
                        catch (Exception) { }
                    }
                    FSLogger.Error(res);
                }
                catch (Exception e)
                {
                    FSLogger.Error("MESSAGE : " + e.Message);
                }
            }
        }

        void CheckWatchdogHandler()
        {
            if (count > 0)
            {
                FSLogger.Debug(string.Format("CheckWatchdogHandler {0} / {1} / {2}", count, watchdogCount, (handler != null)));
            }
            if (FSSystemProperty.IsDevelopMode == true)
            {
                // In develop mode the handler fires each time the backlog reaches a multiple of
                // watchdogCount; with a count of 3, it fires at backlog 3, 6 and 9.
                if (watchdogCount > 0 && handler != null)
                {
                    if (count > 0 && (count % watchdogCount) == 0)
                    {
                        handler.OnDeadlock();
                    }
                }
            }
        }

        void CheckCountingSpeed(int num)
        {
            string res = "";
            for (int j = 0; j < num; j++)
            {
                res += string.Format("{0} ", PerformanceInfo.CountingSpeed());
            }
            FSLogger.Info(string.Format("PERF: count[{0}]: {1}", num, res));
        }

        void m_Main()
        {
            FSThread.SetName("WatchDog");
            List<CallObject> cur_listCallObject = new List<CallObject>();
            int initime = 0;
            UInt64 loopCount = 0;
            // Ticks added to a slow call's budget: 15 normally, 30 on Tizen Lite, and 50 on Tizen
            // Lite in develop mode.
            int incr = 15;

            if (FSSystemProperty.IsTizenLite)
            {
                incr += 15;
                if (FSSystemProperty.IsDevelopMode)
                {
                    incr += 20;
                }
            }

            // Processes with an id below 2000 delay the heartbeat by 120 iterations, but the
            // call-object checks below still run during that delay.
            if (Process.GetCurrentProcess().Id < 2000)
            {
                initime = 120;
            }
            FSLogger.Debug(string.Format("FSWatchdog starts after {0} sec", initime));
            while (escape == 0)
            {
                // Copying under the lock lets Register and Unregister proceed while the checks
                // below work on the copy.
                lock (listCallObject)
                {
                    foreach (CallObject co in listCallObject)
                    {
                        cur_listCallObject.Add(co);
                    }
                }

                if (initime > 0)
                {
                    --initime;
                }
                else
                {
                    if (loopCount % watchPeriod == 0)
                    {
                        // A backlog above 2 heartbeats also logs a counting-speed sample.
                        if (count > 2)
                        {
                            CheckCountingSpeed(1);
                        }

                        lock (autolock)
                        {
                            FSLogger.Info(String.Format("PP[IN({0})] {1}", watchPeriod, count));
                            CheckWatchdogHandler();
                            ++count;
                            MonitorCPU((int)watchPeriod * 1000);
                        }

                        // The heartbeat is counted before it is posted, and CbMainThread undoes
                        // the increment when the event is processed.
                        FSEventManager.Send(CbMainThread, new FSEventManager.Object(this), FSEventManager.Priority.High);
                    }
                }

                List<CallObject> cur_copyListCallObject = new List<CallObject>(cur_listCallObject);
                foreach (CallObject co in cur_listCallObject)
                {
                    co.time--;
                    // Checks fire when time reaches 0 and then every 10 ticks after that, at -10,
                    // -20 and so on. For example, after 25 ticks a thread that logged recently
                    // gets 15 more; 15 ticks later it is reported, and then again every 10 ticks
                    // while it stays registered.
                    if (co.time <= 0 && co.time % 10 == 0)
                    {
                        int tid = co.th.ManagedThreadId;

                        // A thread that logged within GAP_SLOW_TIME is treated as slow rather than
                        // stuck, but only once per call.
                        if ((FSLogger.CurrentTime() - FSLogger.LastTime(tid) < GAP_SLOW_TIME) && (co.slow == 0))
                        {
                            //SLOW
                            co.slow = 1;
                            co.time += incr;
                        }
                        else
                        {
                            CallObject exceptionCallObject = co;
                            // The report names the first other call, in list order, that is within
                            // IN_EXCEPTION_TIME ticks of expiry and was registered after co. If
                            // there is none, co itself is reported.
                            foreach (CallObject t in cur_copyListCallObject)
                            {
                                if (co == t)
                                {
                                    //Skip it.
                                }
                                else if (t.time <= IN_EXCEPTION_TIME && exceptionCallObject.tick < t.tick)
                                {
                                    exceptionCallObject = t;
                                    break;
                                }
                            }
                            //DEADLOCK
                            Exception exception = new global::System.TimeoutException(string.Format("??? {0} : {1} /SS T:{2} /SE\n", exceptionCallObject.caller, exceptionCallObject.name, exceptionCallObject.th.ManagedThreadId));
                            FSLogger.Exception(exception, exceptionCallObject.memberName, exceptionCallObject.sourceFilePath, exceptionCallObject.sourceLineNumber, exceptionCallObject);
                        }
                    }
                }
                cur_listCallObject.Clear();
                // Waits up to one second, or less if Finish releases the semaphore, so one
                // iteration is at most about one tick of a second.
                sem.WaitOne(1000);
                ++loopCount;
            }

            FSLogger.Debug("Finish Watchdog thread");
        }

        internal CallObject Register(string name, Thread th, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            CallObject ret = new CallObject(name, th, memberName, sourceFilePath, sourceLineNumber);
            lock (listCallObject)
            {
                listCallObject.Add(ret);
            }

            return ret;
        }

        internal void Unregister(CallObject handle)
        {
            lock (listCallObject)
            {
                // Removing a handle that is not in the list leaves the list unchanged.
                listCallObject.Remove(handle);
            }
        }
    }
}
