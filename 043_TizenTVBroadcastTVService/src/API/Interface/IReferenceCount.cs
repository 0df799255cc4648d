using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>How many users hold the TV service of one profile.</summary>
    public interface IReferenceCount : IDisposable
    {
        int GetReferenceCount(ref int value);
    }
}
