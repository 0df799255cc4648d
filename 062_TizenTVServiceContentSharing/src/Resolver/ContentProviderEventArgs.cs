using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.ContentSharing.Resolver
{
    /// @cond

    /// <summary>
    /// Arguments for ContentProviderChanged callback
    /// @endcond
    /// @since_tv_5.0
    /// 
    /// 
    /// </summary>
    [Serializable]
    public sealed class ContentProviderEventArgs
    {
        /// <summary>
        /// @cond
        /// Content provider id.
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// @cond
        /// ContentProvider event type
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public ContentProviderEventType EventType { get; set; }
        /// <summary>
        /// @cond
        /// ContentProvider event params
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public Dictionary<string, string> Params { get; set; }
        /// <summary>
        /// @cond
        /// ContentProvider error info
        /// @endcond
        /// @since_tv_5.0
        /// 
        /// </summary>
        public ResponseInfo ErrorInfo { get; set; }
    }
}
