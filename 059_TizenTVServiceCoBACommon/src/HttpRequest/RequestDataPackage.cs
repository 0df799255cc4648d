using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// REST request parameters
    /// </summary>
    public class RequestDataPackage
    {
        /// <summary>
        /// API endpoint (Required)
        /// </summary>
        public string API { get; set; } = null;
        /// <summary>
        /// Request URL parameter (key, value)
        /// </summary>
        public SortedDictionary<string, string> Parameter { get; set; } = null;
        /// <summary>
        /// Request header information (key, value)
        /// </summary>
        public SortedDictionary<string, string> Header { get; set; } = null;
        /// <summary>
        /// Request body data<para/>
        /// Content Type is automatically set based on data/security
        /// </summary>
        public string Body { get; set; } = null;
        /// <summary>
        /// Timeout to request API(default:10,000ms)
        /// </summary>
        public int TimeOut = 10000;

        /// <summary>
        /// Internal fields, empty and false by default, set only inside this assembly.
        /// </summary>
        internal string clientID = "";
        internal bool tncRequired = false;
    }
}
