/*
 * Client-side contract that Proxy implements: connect, register or unregister callback listeners,
 * and call a named function, either waiting for a reply Bundle or not.
 */
using Tizen.Applications;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    internal interface IProxy
    {
        void Connect();

        void RegisterListener(IPCListener listener);

        void UnregisterListener(IPCListener listener);

        Bundle SendSync(string functionID, Bundle param);

        void SendAsync(string functionID, Bundle param);
    }
}
