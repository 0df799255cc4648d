/*
 * Runs an HTTP job with retries and returns its text, with a null result turned into an empty
 * string. Cancellation is logged and rethrown at once. A TokenInvalidException clears the stored
 * service token through SATManager.Reset, so a later attempt can obtain a new one. Any other
 * exception is logged and the job is retried. Each attempt is timed under the comment plus "r" and
 * the attempt index.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
namespace Tizen.TV.Service.Ambient.Util
{
    internal static class CommonHttpJob
    {
        public async static Task<string> Do(CancellationToken ct, string comment, Func<Task<string>> act)
        {
            var tryCount = 0;
            while(true)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    using (new PerformanceTimer(comment + " r" + tryCount))
                    {
                        var result = await act();
                        if (result != null)
                        {
                            return result;
                        }
                        else
                        {
                            return "";
                        }
                    }
                }
                catch (OperationCanceledException cancelException)
                {
                    Log.Error(DEFINE.COMMON.LOG_TAG, "CANCELLED! : " + cancelException.Message);
                    throw;
                }
                catch (TokenInvalidException)
                {
                    Log.Error(DEFINE.COMMON.LOG_TAG, "need to regenerate token");
                    SATManager.Inst.Reset();
                }
                catch (Exception e)
                {
                    InternalLog.Error(DEFINE.COMMON.LOG_TAG, e.ToString());
                }
                // Reached only after a failed attempt. With RETRY_MAX of 3, attempts r0, r1 and r2
                // run, and the third failure throws instead of looping.
                tryCount++;
                if (tryCount >= DEFINE.COMMON.RETRY_MAX)
                {
                    InternalLog.Error(DEFINE.COMMON.LOG_TAG, " retry count exceeded ");
                    throw new Exception("retry count exceeded");
                }
                Log.Error(DEFINE.COMMON.LOG_TAG, "retry " + tryCount);
            }
        }
    }
}
