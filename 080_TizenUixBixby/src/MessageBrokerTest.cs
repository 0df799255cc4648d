/*
 * Broker that only logs each outgoing message and reports success; nothing is sent and there is
 * nothing to release.
 */
namespace Tizen.Uix.Bixby
{
    internal class MessageBrokerTest : IMessageBroker
    {
        public bool Send(string message)
        {
            Log.Info(Configuration.LogTag, "[ES->EM] " + message);

            // test code => do nothing !
            return true;
        }

        public void Dispose() { }
    }
}
