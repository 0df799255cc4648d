using System;
using Tizen.Multimedia;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Represents the dual mono feature.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class DualMono
    {
        const string LogTag = "Tizen.Multimedia.Player";
        Player _player;
        /// <summary>
        /// Channel type of dual mono feature.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public enum ChannelType
        {
            /// <summary>
            /// Left Audio Channel.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Left = 0,

            /// <summary>
            /// Right Audio Channel.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Right,

            /// <summary>
            /// Audio Channels are both Left/Right.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Stereo
        };

        /// <summary>
        /// Held in a field so the registered native callback keeps a live delegate for the lifetime
        /// of this object.
        /// </summary>
        Interop.NativePlayer.AudioIsDualmonoCallback _audioIsDualMonoCallback;
        /// <summary>
        /// Occurs when dual mono is detected in the media being played.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<DualMonoEventArgs> Detected;
        bool _isDualMono = false;

        internal DualMono(Player owner)
        {
            // Can be created only while the player is Idle; any other state throws before the
            // callback is registered.
            owner.ValidatePlayerState(PlayerState.Idle);

            _player = owner;

            _audioIsDualMonoCallback = (isDualMono, _) =>
            {
                Log.Info(LogTag, nameof(_audioIsDualMonoCallback));
                // The last reported value is cached before subscribers are notified.
                _isDualMono = isDualMono;

                Detected?.Invoke(this, new DualMonoEventArgs(isDualMono));
            };

            // Registration failure throws from the constructor, so no half-set-up instance is
            // returned.
            Interop.NativePlayer.SetAudioIsDualmonoCB(_player.Handle, _audioIsDualMonoCallback, 0).
                ThrowIfFailed("Failed to set DualMonoDetected callback");
        }
    }
}
