/*
 * Contract for one profile's audio and video settings. Each method returns an int status and
 * passes its results through ref parameters or through objects the caller supplies for it to fill.
 * Muting comes in two forms, with and without a MuteMode, and onoff is an int flag.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>Audio track, resolution and mute of one profile.</summary>
    public interface IAVControl : IDisposable
    {
        int GetCurrentAudioInfo(ref LanguageCode langCode, ref int index);

        int GetPreferredAudio(ref uint index, AudioInformation audio);

        int GetResolution(ref Resolution resolution, ResolutionInformation resolutionInformation);

        int MuteVideo(int onoff);

        int MuteAudio(int onoff);

        int MuteVideo(int onoff, MuteMode muteMode);

        int MuteAudio(int onoff, MuteMode muteMode);

        int SetCurrentAudioByIndex(int index);
    }
}
