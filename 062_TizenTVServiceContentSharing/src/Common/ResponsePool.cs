/*
 * Keeps response details keyed by request ID for a short time so they can be picked up once. Add
 * stores a copy stamped with the current UTC milliseconds, GetResponseInfo returns an entry and
 * removes it, and a thread started by the constructor sweeps out stale entries. All three use the
 * dictionary under lock(this).
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Common {
    internal class ResponsePool : Singleton<ResponsePool> {
        private static readonly int MONITORING_PERIOD = 10000;
        /// <summary>
        /// Sweeps run every 10000 ms and drop entries older than 10000 ms, so an entry lives about
        /// 10 to 20 seconds: one added 0.5 s before a sweep is 0.5 s old there and survives, then
        /// is removed at the next sweep at about 10.5 s old.
        /// </summary>
        private static readonly long MAX_LIFETIME = 10000L;

        private class InternalResponseInfo {
            public long Timestamp { get; protected set; } = 0L;
            public ResponseInfo Info { get; protected set; } = null;
            public InternalResponseInfo(ResponseInfo info)
            {
                Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                // Copies the four fields into a new object, so later changes to the caller's
                // ResponseInfo do not alter the stored one.
                Info = new ResponseInfo {
                    RequestID = info.RequestID,
                    ErrorType = info.ErrorType,
                    ErrorCode = info.ErrorCode,
                    ErrorMessage = info.ErrorMessage
                };
            }
        }
        private Dictionary<string, InternalResponseInfo> requestList = null;

        private bool working = false;
        private ResponsePool()
        {
            requestList = new Dictionary<string, InternalResponseInfo>();
            working = true;
            new Thread(MonitorExpiredResponseInfo).Start();
        }

        ~ResponsePool()
        {
        }

        public bool Add(string requestID, ResponseInfo responseInfo)
        {
            lock (this) {
                // A duplicate ID keeps the first entry and returns false.
                if (requestList.ContainsKey(requestID)) {
                    FSLogger.Error("[CoSS] Already exist ResponseInfo: [" + requestID + "]");
                }
                else {
                    requestList.Add(requestID, new InternalResponseInfo(responseInfo));
                    return true;
                }
            }
            return false;
        }

        public bool GetResponseInfo(string requestID, out ResponseInfo responseInfo)
        {
            lock (this)
            {
                if (requestList.TryGetValue(requestID, out InternalResponseInfo info))
                {
                    responseInfo = info.Info;
                    // Removal makes each response readable once; a second call for the same ID
                    // logs and returns false with null.
                    requestList.Remove(requestID);
                    return true;
                }

                FSLogger.Error("[CoSS] Cannot Find ResponseInfo: [" + requestID + "]");
                responseInfo = null;
            }

            return false;
        }

        private void MonitorExpiredResponseInfo()
        {
            FSLogger.Info("[CoSS]");
            while (working) {
                Thread.Sleep(MONITORING_PERIOD);

                long currentTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                List<string> removableRequest = new List<string>();

                 // Collect removable request
                lock (this) {
                    foreach (var info in requestList) {
                        long diff = currentTimestamp - info.Value.Timestamp;
                        FSLogger.Info($"[CoSS] [{info.Key}]: CT:[{currentTimestamp}] - TS:[{info.Value.Timestamp}] = Diff:[{diff}]");
                        if (diff > MAX_LIFETIME) {
                            FSLogger.Info("[CoSS]  ==> Expired:[" + info.Key + "]");
                            removableRequest.Add(info.Key);
                        }
                    }

                    // Keys are gathered first and removed in this second loop because removing
                    // from a Dictionary while enumerating it throws InvalidOperationException.
                    foreach (var requestID in removableRequest) {
                        FSLogger.Info("[CoSS] Remove RequestInfo: [" + requestID + "]");

                        requestList.Remove(requestID);
                    }
                }
            }
            FSLogger.Info("[CoSS] End of MonitorExpiredResponseInfo");
        }
    }
}
