using System;
using Tizen;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// Remote Representation event arguments.
    /// </summary>
    public class RemoteRepresentationEventArgs : System.EventArgs
    {
        /// <summary>
        /// The library builds these arguments. The representation, URI, data type, error code and
        /// callback name are the raw strings supplied with the event.
        /// </summary>
        internal RemoteRepresentationEventArgs()
        {
        }

        /// <summary>
        /// Resource status.
        /// </summary>
        /// <remarks>
        /// Please see the SmartThings SDK documentation for details related to this property.
        /// </remarks>
        public string ResourceRepresentation { get; internal set; }

        /// <summary>
        /// Specifies the URI.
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
