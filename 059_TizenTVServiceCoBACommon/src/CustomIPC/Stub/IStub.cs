using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{

    /// <summary>
    /// FunctionDelegate which is used for communicating with IPC
    /// </summary>
    /// <returns>Bundle for result</returns>
    public delegate Applications.Bundle FunctionDelegate(Applications.Bundle bundle);

    /// <summary>
    /// GetServices exposes the stub's live list, which becomes null after disposal.
    /// </summary>
    internal interface IStub
    {
        void Listen(Type type);

        IEnumerable<ServiceBase> GetServices();
    }
}
