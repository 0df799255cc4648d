using Tizen.Applications;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    /// <summary>
    /// Prototype of Proxy IPC's listener. It is used to communicate between Stub and Proxy
    /// </summary>
    public sealed class IPCListener : CallbackBase
    {
        /// <summary>
        /// Callback for response message
        /// </summary>
        /// <param name="e">Custom Event Args</param>
        public delegate void Callback(Bundle e);

        /// <summary>
        /// Event received from callback delegate
        /// </summary>
        public event Callback Received;

        /// <summary>
        /// Constructor of IPCListener
        /// </summary>
        public IPCListener(bool once = false) : base ((int)DelegateId.Listener, once)
        {
        }

        /// <summary>
        /// Method called by port when IPCListener receives new message.
        /// </summary>
        /// <param name="bundle">Bundle that contains listener parameter</param>
        internal override void OnReceivedEvent(Bundle bundle)
        {
            // Exceptions from subscribers are logged and swallowed so they do not propagate into
            // the port's receive path. With no subscriber the bundle is dropped.
            try
            {
                if (Received != null)
                {
                    Received(bundle);
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }
        }
    }
}
