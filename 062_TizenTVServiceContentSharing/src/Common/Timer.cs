/*
 * Runs repeating timers on one background thread started by the constructor. Timers are kept by
 * key in a dictionary guarded by autolock. AddTimer and RemoveTimer release a semaphore so the
 * thread wakes and recomputes its wait. Each pass collects the timers whose deadline has passed,
 * moves each deadline forward by one period, and calls their handlers after leaving the lock.
 */
using System.Collections.Generic;
using System.Threading;
using MU = Tizen.TV.Service.ContentSharing.Common;
using Log = Tizen.TV.Service.CoBA.Common.FSLogger;


namespace Tizen.TV.Service.ContentSharing.Common
{
    using B = CoBA.Common;

    internal class Timer
    {
        public Timer()
        {
            Thread thread = new Thread(o => m_Main());
            thread.IsBackground = true;
            thread.Start();
        }

        private Dictionary<string, Item> dictionary = new Dictionary<string, Item>();
        /// <summary>
        /// One monotonic clock started once for all timers; CurrentTime converts its ticks to
        /// microseconds.
        /// </summary>
        private static System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        public readonly object autolock = new object();
        private bool escape = false;
        /// <summary>
        /// Counts wake-up requests from AddTimer and RemoveTimer, so the worker thread need not
        /// wait out its full timeout.
        /// </summary>
        private Semaphore semWakeup = new Semaphore(0, 50);
        public class Item
        {
            public long starttime;
            /// <summary>
            /// Period in milliseconds; deadlines are kept in microseconds, hence the factor of
            /// 1000.
            /// </summary>
            public long ms;
            public OnHandler handler;
            public Item(long ms, OnHandler handler)
            {
                this.starttime = Timer.CurrentTime();
                this.ms = ms;
                this.handler = handler;
            }

            public long End()
            {
                return this.starttime + this.ms * 1000;
            }

            public long RemainedTime()
            {
                return this.starttime + this.ms * 1000 - Timer.CurrentTime();
            }

            public void SetNextTime()
            {
                // Advancing from the previous deadline rather than from now keeps a steady period;
                // if several periods were missed, RemainedTime stays negative and the timer fires
                // again on the next pass.
                this.starttime += this.ms * 1000;
            }
        }
        private static long CurrentTime()
        {
            // Nanoseconds per tick times ticks, divided by 1000, gives microseconds. Example: at
            // 10,000,000 ticks per second each tick is 100 ns, so 25,000 ticks give 2,500,000 ns,
            // which is 2,500 µs.
            return 1_000_000_000 / System.Diagnostics.Stopwatch.Frequency * watch.ElapsedTicks / 1000;
        }
        private void RecalculateTimer()
        {
        }
        private void m_Main()
        {
            int timeout_ms = 1000;
            while (!escape)
            {
                semWakeup.WaitOne(timeout_ms);

                if (escape)
                {
                    return;
                }

                RecalculateTimer();

                List<Item> invokefuncs = new List<Item>();
                lock (autolock)
                {
                    // The wait is capped at one second, or at the shortest remaining time if
                    // that is smaller. A timer that fires now counts with its next deadline.
                    long resolution = 1000 * 1000;
                    foreach (KeyValuePair<string, Item> kv in dictionary)
                    {
                        long remained_us = kv.Value.RemainedTime();
                        if (remained_us < 0)
                        {
                            invokefuncs.Add(kv.Value);
                            kv.Value.SetNextTime();
                            resolution = global::System.Math.Min(resolution,
                                global::System.Math.Max(0, kv.Value.RemainedTime()));
                        }
                        else
                        {
                            if (remained_us < resolution)
                            {
                                resolution = remained_us;
                            }
                        }
                    }
                    // resolution is in microseconds. Example: 250,000 µs left gives a 250 ms wait,
                    // and a timer still overdue after one step gives a wait of 0.
                    timeout_ms = (int)(resolution / 1000);
                }

                // Handlers run outside the lock, so a handler may call AddTimer or RemoveTimer
                // without deadlocking.
                foreach (Item item in invokefuncs)
                {
                    item.handler.OnTimer();
                }
            }
        }

        public interface OnHandler
        {
            void OnTimer();
        }

        public void AddTimer(string key, long ms, OnHandler handler)
        {
            Log.Info($"[CoSS] AddTimer {key} {ms}");
            lock (autolock)
            {
                if (!dictionary.ContainsKey(key))
                {
                    dictionary.Add(key, new Item(ms, handler));
                }
                else
                {
                    // Keys are unique; adding an existing key throws instead of replacing the
                    // timer.
                    throw new System.InvalidOperationException("[CoSS] " + key + " is already existed in Timer");
                }
            }
            semWakeup.Release();
        }

        public void RemoveTimer(string key)
        {
            lock (autolock)
            {
                // Removing an unknown key changes nothing but still wakes the thread.
                if (dictionary.ContainsKey(key))
                {
                    Item item = dictionary[key];
                    item = null;
                    dictionary.Remove(key);
                }
            }
            semWakeup.Release();
        }
    }
}
