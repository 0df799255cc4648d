using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The state of the TV service process.</summary>
    public interface IServiceUtility
    {
        void IsTvsTerminated(ref bool isTerminated);
    }
}
