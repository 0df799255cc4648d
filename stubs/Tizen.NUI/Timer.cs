// Stand-in for Tizen.NUI.Timer: ticks on the main loop (AppHost timers) every Interval milliseconds, in
// real time, until a Tick handler answers false or Stop is called.
using System;
using Tizen.Applications;

namespace Tizen.NUI
{
    public class Timer : BaseHandle
    {
        private int timerId;
        private bool running;

        public Timer(uint milliSeconds)
        {
            Interval = milliSeconds;
        }

        public class TickEventArgs : EventArgs
        {
        }

        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        public uint Interval { get; set; }

        public void Start()
        {
            Stop();
            running = true;
            Arm();
        }

        public void Stop()
        {
            if (!running)
                return;
            running = false;
            AppHost.CancelTimer(timerId);
        }

        public bool IsRunning() => running;

        public void SetInterval(uint milliSeconds)
        {
            Interval = milliSeconds;
            if (running)
                Start();
        }

        private void Arm()
        {
            timerId = AppHost.AddTimer((int)Interval, () =>
            {
                if (!running || disposed)
                    return;
                bool again = true;
                // Every handler runs here, and the timer re-arms only if all of them answer true;
                // NUI's Timer invokes the event as one delegate, so with several handlers only the
                // last one's answer counts there.
                var handlers = Tick;
                if (handlers != null)
                    foreach (EventHandlerWithReturnType<object, TickEventArgs, bool> h in handlers.GetInvocationList())
                        again &= h(this, new TickEventArgs());
                if (again && running)
                    Arm();
                else
                    running = false;
            });
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
                return;
            Stop();
            base.Dispose(type);
        }
    }
}
