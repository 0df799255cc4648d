using System;
using Tizen;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// Notification event arguments.
    /// </summary>
    public class NotificationEventArgs : System.EventArgs
    {
        /// <summary>
        /// Only this library creates these arguments. Apps receive them through events and cannot
        /// change them, because every setter is internal.
        /// </summary>
        internal NotificationEventArgs()
        {
        }

        /// <summary>
		/// Id of device for the notification.
        /// </summary>
        public string DeviceId { get; internal set; }

        /// <summary>
        /// Represents URI for SmartThings Cloud Notification.
        /// </summary>
        /// <remarks>
        /// Please see the SmartThings SDK documentation for details related to this property.
        /// </remarks>
        public string ResourceUri { get; internal set; }

        /// <summary>
        /// Definition of JSON string for each application defined.
        /// </summary>
        /// <remarks>
        /// Please see the SmartThings SDK documentation for details related to this property.
        /// </remarks>
        public string ResourceRep { get; internal set; }
    }
}
