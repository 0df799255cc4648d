using System;
using Tizen.Multimedia;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Manage stream control for multimedia player.
    /// </summary>
    public class PlayerStreamControl
    {
        /// <summary>
        /// Allow stream change to alternative resource transparently when updating stream.
        /// </summary>
        public class Stream
        {
            private Player player;
            private StreamType _streamType;

            internal Stream(Player owner, StreamType type)
            {
                _streamType = type;
                player = owner;
            }
            /// <summary>
            /// Allow using alternative resource of current stream
            /// </summary>
            /// <remarks>By default, stream change is not allowed in PLAYER_STREAM_TYPE_AUDIO and PLAYER_STREAM_TYPE_VIDEO
            /// (PlayerStreamControl.StreamType.Audio and PlayerStreamControl.StreamType.Video)
            /// because operation is failed when stream change can't be processed with preserving the codec.<br/>
            /// But if this function had been called, it is allowed to update stream with software codec, possibly.
            /// </remarks>
            /// <exception cref="InvalidOperationException">player is not created yet.</exception>
            /// <exception cref="PlayerException">Internal error.</exception>
            public void UseAlternativeResource()
            {
                // Both settings are accepted only in the Idle state, before prepare.
                player.ValidatePlayerState(PlayerState.Idle);
                if (_streamType == StreamType.Audio) {
                    // Audio switches to a software decoder; any other stream type asks for
                    // alternative resource mode 2. The native result is not checked.
                    Interop.NativePlayer.SetIniParam(player.Handle, "audio decoder type = sw");
                } else {
                    Interop.NativePlayer.SetIniParam(player.Handle, "use alternative resource = 2");
                }
            }

            /// <summary>
            /// Plays without this stream (set before prepare).
            /// </summary>
            public void Deactivate()
            {
                player.ValidatePlayerState(PlayerState.Idle);
                Interop.NativePlayer.SetIniParam(player.Handle, (_streamType == StreamType.Audio ? "audio" : "video") + " stream deactivated = 1");
            }

            /// <summary>
            /// Allow to mix the audio of current stream with the audio of its alternative resource.
            /// </summary>
            /// <exception cref="InvalidOperationException">mix is set on Video</exception>
            /// <remarks>
            /// By default, mix is not allowed when update audio streams with alternative resource.
            /// So no sound can be heard for a while when the codec is changed.<br/>
            /// If this function had been called, stream is updated with mixing audio from new resource into existing audio stream.
            /// </remarks>
            public bool Mix
            {
                set {
                    player.ValidatePlayerState(PlayerState.Idle);
                    // Only audio streams can be mixed; video throws even when the player is Idle.
                    if (_streamType != StreamType.Audio) {
                        throw new InvalidOperationException("This is supported only for audio");
                    }
                    Interop.NativePlayer.SetAudioMixing(player.Handle, value);
                }
            }
        }

        /// <summary>
        /// Gets the Audio Stream.
        /// </summary>

        public Stream Audio
        {
            get;
        }

        /// <summary>
        /// Gets the Video Stream.
        /// </summary>
        public Stream Video
        {
            get;
        }

        internal PlayerStreamControl(Player owner)
        {
            // There is exactly one Stream object per type, and each holds the owning player.
            Audio = new Stream(owner, StreamType.Audio);
            Video = new Stream(owner, StreamType.Video);
        }
    }
}
