using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.ContentSharing.Resolver
{
    /// @cond

    /// <summary>
    /// Arguments for Request event callback.
    /// @endcond
    /// @since_tv_5.0
    /// 
    /// </summary>
    [Serializable]
    public sealed class RequestDoneEventArgs
    {
        /// <summary>
        /// @cond
        /// The request ID.
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public string RequestID { get; set; }
        /// <summary>
        /// @cond
        /// True if the request is successfully requested.
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public bool Result { get; set; }
        /// <summary>
        /// @cond
        /// The name of request.
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public RequestType EventType { get; set; }
        /// <summary>
        /// @cond
        /// The key list that is queried.
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public List<string> ContentInfoKeyList { get; set; }
        /// <summary>
        /// @cond
        /// The data of the key that is requested.
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public Dictionary<string, List<string>> ContentInfoList { get; set; }
        /// <summary>
        /// @cond
        /// The response info of the request.
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public ResponseInfo ResponseInfo { get; set; }
        /// <summary>
        /// @cond
        /// For the request that operates multiple provider at the same time (e.g. Query, Refresh)
        /// Represents the order of the provider among the list of provider operated
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public int SubRequestID { get; set; } = 0;
        /// <summary>
        /// @cond
        /// For the request that operates multiple provider at the same time (e.g. Query, Refresh)
        /// Represents the size of the list of provider operated
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public int TotalSubRequests { get; set; } = 0;

        /// @cond
        /// DO NOT USE
        /// @endcond
        [NonSerialized]
        public object InternalParam = null;
    }
}
