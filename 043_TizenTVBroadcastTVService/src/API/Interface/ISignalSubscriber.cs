using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>Subscribes signals of the TV service; a subscribed signal is handed to the callback object.</summary>
    public interface ISignalSubscriber
    {
        int Subscribe(SignalType type, object pUserData, Profile profileid, UInt16 screenid);

        int Subscribe(SignalType type);
    }
}
