using System;
using Tizen;

namespace Quavilor.Tizen.SmartThings.Client
{
    /// <summary>
    /// SignInStatus event arguments.
    /// </summary>
    public class SignInStatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// The library builds these arguments. IsSignedIn defaults to false unless the library sets
        /// it.
        /// </summary>
        internal SignInStatusEventArgs()
        {
        }

        /// <summary>
        /// Gets whether the device is signed in.
        /// </summary>
        public bool IsSignedIn { get; internal set; }
    }
}
