/*
 * Connects the library to the native IPC channel. The constructor initializes the channel and
 * registers OnReceiveCommand for incoming commands, Send pushes outgoing text, and Dispose
 * deinitializes the channel once. Incoming commands go to CommandHandler.Execute, whose result is
 * returned to native code as 1 or 0.
 */
using System;
using System.Runtime.CompilerServices;


namespace Tizen.Uix.Bixby
{
    internal class MessageBrokerBixbyAgent : IMessageBroker
    {
        private bool isDisposed;
        /// <summary>
        /// Holding the delegate in a field keeps it referenced while this broker lives, so the
        /// garbage collector does not reclaim the delegate that native code calls back into.
        /// </summary>
        private Interop.Bixby.IncomingCommandCallback incommingCommandCallback;

        internal MessageBrokerBixbyAgent()
        {
            try
            {
                Log.Info(Configuration.LogTag, "Bixby IPC Initialize...");
                if (false == Interop.Bixby.BixbyIpcInitialize())
                {
                    throw new NotSupportedException("Failed to initialize IPC Connection");
                }

                incommingCommandCallback = new Interop.Bixby.IncomingCommandCallback(OnReceiveCommand);
                Interop.Bixby.BixbyIpcSetIncomingCommandCallback(this.incommingCommandCallback, IntPtr.Zero);

                isDisposed = false;
            }
            catch
            {
                // Any failure in the block, including the initialization failure thrown above,
                // surfaces as this NotSupportedException, and the earlier message is not kept.
                throw new NotSupportedException("Failed to bind to native bixby-ipc libarry ! : ");
            }
        }

        /// <summary>
        /// Deinitializes at collection when Dispose was not called; the isDisposed flag stops a
        /// second deinitialize.
        /// </summary>
        ~MessageBrokerBixbyAgent() { this.Dispose(); }

        public void Dispose()
        {
            if (false == isDisposed)
            {
                Log.Info(Configuration.LogTag, "Bixby IPC Deinitialize...");
                Interop.Bixby.BixbyIpcDeinitialize();

                isDisposed = true;
            }
        }

        /// <summary>
        /// Synchronized locks on the instance, so concurrent Send calls go out one at a time.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public bool Send(String message)
        {
            Log.Info(Configuration.LogTag, "[ES->EM] " + message);
            return Interop.Bixby.BixbyIpcSendOutgoingCommand(message);
        }

        internal static int OnReceiveCommand(string version, string command, string requestId, string content, IntPtr userData)
        {
            Log.Info(Configuration.LogTag, "[EM->ES] " + command);
            return CommandHandler.Execute(version, command, requestId, content) ? 1 : 0;
        }
    }
}
