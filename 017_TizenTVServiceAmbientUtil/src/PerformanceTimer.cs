/*
 * Times a block from construction to Dispose and logs the elapsed seconds with its comment. The
 * finalizer logs a warning and reports the time if Dispose was never called.
 */
using System;

namespace Tizen.TV.Service.Ambient.Util
{
    class PerformanceTimer : IDisposable
    {
        public PerformanceTimer(string comment)
        {
            this.comment = comment;
            start = GetTick();
        }

        ~PerformanceTimer()
        {
            if (!disposed)
            {
                Log.Error(DEFINE.COMMON.LOG_TAG, "WRONG USAGE! PLEASE DISPOSE THIS : " + comment);
                Dispose();
            }
        }

        public void Dispose()
        {
            var duration = GetTick() - start;
            // Ticks are 100 ns, so dividing by 10,000,000 gives seconds: 25,000,000 ticks log as
            // 2.5s.
            Log.Error(DEFINE.COMMON.LOG_TAG, "E " + duration/1000f/1000f/10f + "s (" + comment + ")");
            disposed = true;
        }

        private long GetTick()
        {
            return DateTime.Now.Ticks;
        }

        private string comment;

        private long start;
        private bool disposed = false;
    }
}
