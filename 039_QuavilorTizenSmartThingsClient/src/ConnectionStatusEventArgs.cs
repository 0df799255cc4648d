using System;
namespace Quavilor.Tizen.SmartThings.Client
{
    /* Connection Event */
    public class ConnectionStatusEventArgs : System.EventArgs
    {
        /// <summary>
        /// Built only by this library when the server connection status changes.
        /// </summary>
        internal ConnectionStatusEventArgs() { }
        /* Server Connection Status, see ConnectionStatus */
        public ConnectionStatus Status { get; internal set; }
    }
}
