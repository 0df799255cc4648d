using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The operator-specific settings of a TV mode.</summary>
    public interface IServiceOperatorSpecControl : IDisposable
    {
        int GetBroadcaster(TvMode tvMode, ref BroadCaster broadcaster);
    }
}
