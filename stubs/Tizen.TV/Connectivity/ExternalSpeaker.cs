// Stand-in for Tizen.TV.Connectivity.ExternalSpeaker, the bridge to a connected soundbar (SSC): its sound
// modes. The soundbar's state is <TvRoot>/device/soundbar/settings: "modes", the modes it offers
// (numbers apart by spaces), and "mode", the one it plays; setting a mode it offers raises
// SoundmodeChanged.
using System;
using System.Linq;

namespace Tizen.TV.Connectivity.ExternalSpeaker
{
    /// <summary>The soundbar's sound modes, numbered as the soundbar numbers them; callers pass their numbers.</summary>
    public enum SoundmodeType
    {
    }

    public class SoundmodeEventArgs : EventArgs
    {
        internal SoundmodeEventArgs(SoundmodeType mode)
        {
            Mode = mode;
        }

        public SoundmodeType Mode { get; }
    }

    public static class SSCBridgeAPI
    {
        private static readonly DeviceState state = new DeviceState("soundbar");

        public static event EventHandler<SoundmodeEventArgs> SoundmodeChanged;

        public static int[] GetModeList() =>
            (state.Get("modes") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();

        public static SoundmodeType GetMode() => (SoundmodeType)state.GetInt("mode", 0);

        /// <summary>0, or -1 when the soundbar does not offer the mode.</summary>
        public static int SetMode(SoundmodeType mode)
        {
            if (!GetModeList().Contains((int)mode))
                return -1;
            if (state.Set("mode", ((int)mode).ToString()))
                SoundmodeChanged?.Invoke(null, new SoundmodeEventArgs(mode));
            return 0;
        }
    }
}
