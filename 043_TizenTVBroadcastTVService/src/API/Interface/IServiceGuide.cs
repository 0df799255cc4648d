/*
 * Contract with one query: it fills the given ProgramData for a service id and returns an int
 * status.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>The programme guide.</summary>
    public interface IServiceGuide : IDisposable
    {
        int GetPresentProgram(ulong serviceId, ProgramData program);
    }
}
