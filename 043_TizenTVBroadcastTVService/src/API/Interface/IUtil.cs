using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>Dual view and the master audio among the playing profiles.</summary>
    public interface IUtil : IDisposable
    {
        int SetDualTvAvOff(bool onOff);

        int SelectMasterAudio(Profile profileId, int screenId);

        int GetMasterAudio(ref Profile profileId, ref int screenId);
    }
}
