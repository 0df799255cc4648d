using System;
using System.IO;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Common
{
    /// <summary>
    /// Polls for a marker file. Each poll waits a fixed delay, so the real wait is rounded up to
    /// whole multiples of that delay.
    /// </summary>
    internal static class ServiceReadyChecker
    {
        private static readonly int SERVICE_READY_CHECK_DELAY = 100; // 0.1 seconds
        /// <summary>
        /// Wait until the service is ready by monitoring the given ready file
        /// </summary>
        /// <param name="serviceReadyPath">path of the file whose existence marks the service as ready.</param>
        /// <param name="timeout">wait timeout in milliseconds. if timeout value is 0 or under, check only once.</param>
        /// <returns>return true if ready. otherwise, return false.</returns>
        public static bool WaitServiceReady(string serviceReadyPath, long timeout = 0)
        {
            long waited = 0;
            bool loop = false;
            bool isReady = false;

            do
            {
                // A zero or negative timeout makes this false on the first pass, so the file is
                // checked exactly once with no sleep.
                loop = waited < timeout;
                try
                {
                    isReady = File.Exists(serviceReadyPath);
                }
                catch (Exception e)
                {
                    // A failed existence check counts as not ready, and polling goes on.
                    FSLogger.Info("Exception: " + e.Message);
                    isReady = false;
                }

                if (isReady) break;

                if (loop == true)
                {
                    Thread.Sleep(SERVICE_READY_CHECK_DELAY);
                    // With timeout 200, checks run at waited 0, 100 and 200, then the loop stops.
                    waited += SERVICE_READY_CHECK_DELAY;
                    loop = waited <= timeout;
                }
            } while (loop == true);

            FSLogger.Debug(string.Format("wait for [{0}] : [{1}|{2}]", serviceReadyPath, isReady, waited));
            return isReady;
        }
    }
}
