/*
 * Polls every 100 ms until a file exists or the timeout in milliseconds has passed, and returns
 * whether the file was found. Example: a timeout of 200 checks at 0, 100 and 200 ms, then returns
 * false. A timeout of 0 checks once without sleeping.
 */
using System;
using System.IO;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    internal static class ServiceReadyChecker
    {
        private static readonly int SERVICE_READY_CHECK_DELAY = 100;

        public static bool WaitServiceReady(String serviceReadyPath, long timeout = 0)
        {
            long timeWait = 0;

            bool wait = false;
            bool exist = false;

            do
            {
                wait = timeWait < timeout;

                try
                {
                    exist = File.Exists(serviceReadyPath);
                }
                catch (Exception e)
                {
                    // An error while checking is treated as the file being absent.
                    FSLogger.Info("Exception: " + e.Message);
                    exist = false;
                }

                if (exist)
                {
                    break;
                }

                if (wait)
                {
                    Thread.Sleep(SERVICE_READY_CHECK_DELAY);
                    timeWait += SERVICE_READY_CHECK_DELAY;
                    // Uses <= here but < at the top of the loop, so the pass that reaches the
                    // timeout exactly still runs one final check.
                    wait = (timeWait <= timeout);
                }
            } while (wait);

            FSLogger.Debug(String.Format("wait for [{0}] : [{1}|{2}]", serviceReadyPath, exist, timeWait));
            return exist;
        }
    }
}
