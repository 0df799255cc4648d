// Stand-in for Tizen.Multimedia.Player: the player's state machine (Idle, Ready, Playing, Paused)
// and its source; nothing is decoded or shown (a streamed source is fully buffered once prepared). Each player has a native handle that the TV's player
// library (libcapi-media-player.so.0, stubs/native) takes for its extensions.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Tizen.Multimedia
{
    public enum PlayerState
    {
        Idle = 1,
        Ready,
        Playing,
        Paused,
    }

    /// <summary>The error codes of the player library, the TV's own among them.</summary>
    public enum PlayerErrorCode
    {
        None = 0,
        NoSuchFile = -2,
        OutOfMemory = -12,
        PermissionDenied = -13,
        InvalidArgument = -22,
        InvalidOperation = -38,
        InvalidState = ErrorClass | 0x04,
        NotSupportFormat = ErrorClass | 0x02,
        DrmInfo = ErrorClass | 0x0f,
        NotSupportedAudioCodecEx = ErrorClass | 0x41,
        NotSupportedVideoCodecEx = ErrorClass | 0x42,
        ErrorClass = -0x01940000,
    }

    public class PlayerErrorOccurredEventArgs : EventArgs
    {
        public PlayerErrorOccurredEventArgs(PlayerErrorCode error) { Error = error; }
        public PlayerErrorCode Error { get; }
    }

    /// <summary>A player's media properties; none is known without decoding.</summary>
    public class StreamInfo
    {
        /// <summary>The duration in milliseconds (0: unknown).</summary>
        public int GetDuration() => 0;
    }

    /// <summary>The buffering before the start and before resuming, in milliseconds.</summary>
    public struct PlayerBufferingTime
    {
        public PlayerBufferingTime(int preparationTime, int resumeTime)
        {
            PreparationTime = preparationTime;
            ResumeTime = resumeTime;
        }

        public int PreparationTime { get; set; }
        public int ResumeTime { get; set; }
    }

    /// <summary>Why the playing was interrupted (another program took the player's resources).</summary>
    public class PlaybackInterruptedEventArgs : EventArgs
    {
        public PlaybackInterruptedEventArgs(int reason) { Reason = reason; }
        public int Reason { get; }
    }

    /// <summary>A window that a player can show its video in (the UI toolkit's window implements it).</summary>
    public interface IWindowProvider
    {
    }

    /// <summary>The display of a player's video: a window.</summary>
    public class Display
    {
        public Display(IWindowProvider window)
        {
            Window = window ?? throw new ArgumentNullException(nameof(window));
        }

        public IWindowProvider Window { get; }
    }

    public abstract class MediaSource
    {
    }

    public sealed class MediaUriSource : MediaSource
    {
        public MediaUriSource(string uri)
        {
            Uri = uri ?? throw new ArgumentNullException(nameof(uri));
        }

        public string Uri { get; }
    }

    public enum CodecKind
    {
        Audio,
        Video,
    }

    public class CodecNotSupportedException : InvalidOperationException
    {
        public CodecNotSupportedException(CodecKind codecKind) : base(codecKind + " codec is not supported.")
        {
            CodecKind = codecKind;
        }

        public CodecKind CodecKind { get; }
    }

    public class FileFormatException : InvalidOperationException
    {
        public FileFormatException(string message) : base(message)
        {
        }
    }

    /// <summary>How far a streamed source is buffered, in percent.</summary>
    public class BufferingProgressChangedEventArgs : EventArgs
    {
        public BufferingProgressChangedEventArgs(int percent) { Percent = percent; }
        public int Percent { get; }
    }

    public class Player : IDisposable
    {
        private readonly object stateLock = new object();
        private PlayerState state = PlayerState.Idle;
        private MediaSource source;
        private string subtitlePath;

        public Player()
        {
            Handle = Marshal.AllocHGlobal(IntPtr.Size);
        }

        /// <summary>Where the video is shown (a window).</summary>
        public Display Display { get; set; }
        /// <summary>Whether the playing starts again at the end.</summary>
        public bool IsLooping { get; set; }
        public bool Muted { get; set; }
        /// <summary>Raised while a streamed source buffers: nothing is fetched here, so a streamed source
        /// is buffered in full (100) once it is prepared.</summary>
        public event EventHandler<BufferingProgressChangedEventArgs> BufferingProgressChanged;

        private float volume = 1;

        /// <summary>The playing's volume, from 0 to 1.</summary>
        public float Volume
        {
            get => volume;
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Valid range is 0 to 1.0");
                volume = value;
            }
        }

        /// <summary>Raised when the playing fails after it was prepared.</summary>
        public event EventHandler<PlayerErrorOccurredEventArgs> ErrorOccurred;
        /// <summary>Raised at the end of the media (none is decoded here, so none ends).</summary>
        public event EventHandler<EventArgs> PlaybackCompleted;

        /// <summary>The media's properties: nothing is decoded, so none is known.</summary>
        public StreamInfo StreamInfo { get; } = new StreamInfo();

        /// <summary>The position in the media, in milliseconds (nothing plays: the start).</summary>
        public int GetPlayPosition() => 0;

        /// <summary>How much the player buffers before it starts and before it resumes.</summary>
        public PlayerBufferingTime BufferingTime { get; set; }

        /// <summary>Raised when another program takes the player's resources (none does here).</summary>
        public event EventHandler<PlaybackInterruptedEventArgs> PlaybackInterrupted;

        /// <summary>The native player handle.</summary>
        public IntPtr Handle { get; private set; }

        public PlayerState State
        {
            get
            {
                lock (stateLock)
                    return state;
            }
        }

        /// <summary>Called when PrepareAsync starts, before the player prepares.</summary>
        protected virtual void OnPreparing()
        {
        }

        private void ValidateState(params PlayerState[] states)
        {
            if (Handle == IntPtr.Zero)
                throw new ObjectDisposedException(nameof(Player));
            if (Array.IndexOf(states, state) < 0)
                throw new InvalidOperationException("The player is not in a valid state. Current State : " + state +
                    ", Valid State : " + string.Join(", ", states) + ".");
        }

        /// <summary>A local file source must exist; a URL is taken as it is.</summary>
        public void SetSource(MediaSource source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            lock (stateLock)
            {
                ValidateState(PlayerState.Idle);
                if (source is MediaUriSource uri && !uri.Uri.Contains("://") && !File.Exists(uri.Uri))
                    throw new FileNotFoundException("The media uri doesn't exist on file system.", uri.Uri);
                this.source = source;
            }
        }

        public void SetSubtitle(string path)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            if (path.Length > 0 && !File.Exists(path))
                throw new FileNotFoundException("The specified file does not exist.", path);
            lock (stateLock)
            {
                ValidateState(PlayerState.Idle, PlayerState.Ready, PlayerState.Playing, PlayerState.Paused);
                subtitlePath = path.Length > 0 ? path : null;
            }
        }

        /// <summary>Prepares the player for its source: OnPreparing, then Ready when the task completes.</summary>
        public virtual Task PrepareAsync()
        {
            lock (stateLock)
            {
                ValidateState(PlayerState.Idle);
                if (source == null)
                    throw new InvalidOperationException("No source is set.");
            }
            OnPreparing();
            return Task.Run(() =>
            {
                MediaSource prepared;
                lock (stateLock)
                {
                    ValidateState(PlayerState.Idle);
                    state = PlayerState.Ready;
                    prepared = source;
                }
                if (prepared is MediaUriSource uri && uri.Uri.Contains("://") && !uri.Uri.StartsWith("file:"))
                    BufferingProgressChanged?.Invoke(this, new BufferingProgressChangedEventArgs(100));
            });
        }

        public virtual void Start()
        {
            lock (stateLock)
            {
                ValidateState(PlayerState.Ready, PlayerState.Paused, PlayerState.Playing);
                state = PlayerState.Playing;
            }
        }

        public virtual void Pause()
        {
            lock (stateLock)
            {
                ValidateState(PlayerState.Playing, PlayerState.Paused);
                state = PlayerState.Paused;
            }
        }

        public virtual void Stop()
        {
            lock (stateLock)
            {
                ValidateState(PlayerState.Playing, PlayerState.Paused);
                state = PlayerState.Ready;
            }
        }

        public virtual void Unprepare()
        {
            lock (stateLock)
            {
                if (state == PlayerState.Idle)
                    return;
                state = PlayerState.Idle;
            }
        }

        /// <summary>The exception for a player error code, or null when the code names no common error.</summary>
        protected static Exception GetException(int errorCode, string message)
        {
            string msg = (message ?? "Operation failed") + " : " + (PlayerErrorCode)errorCode + ".";
            switch ((PlayerErrorCode)errorCode)
            {
                case PlayerErrorCode.None:
                    return null;
                case PlayerErrorCode.InvalidArgument:
                    return new ArgumentException(msg);
                case PlayerErrorCode.OutOfMemory:
                    return new OutOfMemoryException(msg);
                case PlayerErrorCode.NoSuchFile:
                    return new FileNotFoundException(msg);
                case PlayerErrorCode.PermissionDenied:
                    return new UnauthorizedAccessException(msg);
                case PlayerErrorCode.InvalidOperation:
                case PlayerErrorCode.InvalidState:
                    return new InvalidOperationException(msg);
                default:
                    return null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (stateLock)
            {
                if (Handle == IntPtr.Zero)
                    return;
                state = PlayerState.Idle;
                source = null;
                Marshal.FreeHGlobal(Handle);
                Handle = IntPtr.Zero;
            }
        }

        ~Player()
        {
            Dispose(false);
        }
    }
}
