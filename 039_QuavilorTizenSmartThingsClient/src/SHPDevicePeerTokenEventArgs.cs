using System;
using Tizen;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// SHPDevicePeerToken event arguments.
    /// </summary>
    public class SHPDevicePeerTokenEventArgs : System.EventArgs
    {
        /// <summary>
        /// The library builds these arguments. IsSetup is a plain flag that defaults to false when
        /// the library leaves it unassigned.
        /// </summary>
        internal SHPDevicePeerTokenEventArgs()
        {
        }

        /// <summary>
        /// Gets the device ID.
        /// </summary>
        public string DeviceId { get; internal set; }

        /// <summary>
        /// Gets the SHP device token.
        /// </summary>
        public string SHPDeviceToken { get; internal set; }

        /// <summary>
        /// Determines whether the device is setup.
        /// </summary>
        public bool IsSetup { get; internal set; }
    }
}
