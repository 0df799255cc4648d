using System;
using Tizen;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// Remote Attributes event arguments.
    /// </summary>
    public class RemoteAttributesEventArgs : System.EventArgs
    {
        /// <summary>
        /// The library builds these arguments. All values are passed through as strings without
        /// parsing, so callers must interpret the formats themselves.
        /// </summary>
        internal RemoteAttributesEventArgs()
        {
        }

        /// <summary>
        /// Gets the Array of Json strings pulled in device discovery.
        /// </summary>
        /// <remarks>
        /// This value contains information about the attributes of the virtual device and the remote devices.
        /// Please see the SmartThings SDK documentation for details related to this property.
        /// </remarks>
        public string Attributes { get; internal set; }

        /// <summary>
        /// Gets the end point URI name for retrieve.
        /// </summary>
        /// <remarks>
        /// Please see the SmartThings SDK documentation for details related to this property.
        /// </remarks>
        public string ResourceUri { get; internal set; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <remarks>
        /// Please see the SmartThings SDK documentation for details related to this property.
        /// </remarks>
        public string ResourceDataType { get; internal set; }

        /// <summary>
        /// Gets the OCF error code.
        /// </summary>
        /// <remarks>
        /// Please see the SmartThings SDK documentation for details related to this property.
        /// </remarks>
        public string OCFErrorCode { get; internal set; }

        /// <summary>
        /// Gets the PluginCallback name. 
        /// </summary>
        /// <remarks>
        /// Please see the SmartThings SDK documentation for details related to this property.
        /// </remarks>
        public string PluginCallbackName { get; internal set; }
    }
}
