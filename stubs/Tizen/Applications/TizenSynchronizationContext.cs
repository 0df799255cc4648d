// Stand-in for Tizen.Applications.TizenSynchronizationContext: the synchronization context of the main
// loop. Work posted to it runs on the app host's main loop (AppHost.Post).
using System.Threading;

namespace Tizen.Applications
{
    public class TizenSynchronizationContext : SynchronizationContext
    {
        /// <summary>Makes the main loop's context the calling thread's current one.</summary>
        public static void Initialize()
        {
            SetSynchronizationContext(new TizenSynchronizationContext());
        }

        public override void Post(SendOrPostCallback d, object state) => AppHost.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (AppHost.IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                AppHost.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}
