// Stand-in for Tizen.TV.Multimedia.Audio, the TV's sound manager: the speaker that the sound goes to
// (a SoundTvOutputRoute number), per view in multiview, and the master mute. The state is
// <TvRoot>/device/audio/settings ("speaker_selection", "speaker_selection.<view id>", "master_mute");
// a change of the speaker raises speakerChanged.
using System;

namespace Tizen.TV.Multimedia
{
    /// <summary>The speaker that the TV's sound goes to, numbered as the quick settings' sound outputs.</summary>
    public enum SoundTvOutputRoute
    {
        DonotChange = -1,
        Tv = 0,
        TV_SPK_OUT = Tv,
        INTERNAL_SPEAKERS = Tv,
        Wired = 1,
        Hdmi = 2,
        BtDevice = 3,
        MultiroomLink = 4,
        BluetoothHeadphones = 5,
        WifiSpeakerGroup = 6,
        WallCenterModeTvSpeakers = 11,
        WallCenterModeMtA = 12,
        MAX,
    }

    public class SpeakerSelectionChangeEvent : EventArgs
    {
        internal SpeakerSelectionChangeEvent(SoundTvOutputRoute route)
        {
            Route = route;
        }

        public SoundTvOutputRoute Route { get; }
    }

    public static class Audio
    {
        private static readonly DeviceState state = new DeviceState("audio");

        public static event EventHandler<SpeakerSelectionChangeEvent> speakerChanged;

        public static void SoundManagerGetSpeakerSelection(ref SoundTvOutputRoute route)
        {
            route = (SoundTvOutputRoute)state.GetInt("speaker_selection", (int)route);
        }

        public static void SoundManagerSetSpeakerSelection(SoundTvOutputRoute route)
        {
            if (state.Set("speaker_selection", ((int)route).ToString()))
                speakerChanged?.Invoke(null, new SpeakerSelectionChangeEvent(route));
        }

        public static void SoundManagerGetMultiviewSpeakerSelection(ref SoundTvOutputRoute route, int vsId)
        {
            route = (SoundTvOutputRoute)state.GetInt("speaker_selection." + vsId, (int)route);
        }

        public static void SoundManagerSetMasterMute(bool mute)
        {
            state.Set("master_mute", mute ? "1" : "0");
        }
    }
}
