/*
 * Contract for reading a service's tracks by index. The SizeOf methods give the count through ref,
 * and each Get method reads one entry into the object passed in. Every method returns an int
 * status.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The audio and subtitle tracks of a service.</summary>
    public interface IServiceDataAux : IDisposable
    {
        int SizeOfAudio(ulong serviceId, ref uint size);

        int GetAudio(ulong serviceId, uint index, AudioInformation audio);

        int SizeOfHybridSBT(ulong serviceId, ref uint size);

        int GetHybridSBT(ulong serviceId, uint index, ref LanguageCode language, HybridSBT hybridSbt);
    }
}
