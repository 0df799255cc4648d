/*
 * Contract whose methods return an int status and give their answers through ref parameters. The
 * hybrid subtitle track is set by index and read back as an index plus a language.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>Captions and subtitles of one profile.</summary>
    public interface IDataControl : IDisposable
    {
        int GetCaptionDataMode(ref CaptionDataMode mode);

        int SetCurrentHybridSBT(uint index);

        int GetCurrentHybridSBT(ref LanguageCode language, ref uint index);
    }
}
