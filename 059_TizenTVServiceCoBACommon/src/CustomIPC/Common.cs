/*
 * MethodId is read from a parcel's first int by both Proxy and Stub to choose how to handle the
 * parcel. DelegateId tags listeners.
 */
using Tizen.Applications;
using Tizen.Applications.RPCPort;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    internal enum DelegateId
    {
        Listener = 1,
    }
    internal enum MethodId
    {
        Result = 0,
        Callback = 1,
        RegisterListener = 2,
        UnregisterListener = 3,
        SendSync = 4,
        SendAsync = 5,

        Send = 6,
    }
}
