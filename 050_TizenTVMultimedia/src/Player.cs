using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Tizen.Multimedia;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// The Player class provides the functions to play media content.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class Player : Tizen.Multimedia.Player
    {
        /// <summary>
        /// Shared by every class in this library so all of its log lines carry the same tag as the
        /// base player's.
        /// </summary>
        internal const string LogTag = "Tizen.Multimedia.Player";

        /// <summary>
        /// Only set when SetSource receives a MediaUriSource; stays null for every other source
        /// type.
        /// </summary>
        internal PlayerUriType UriType;

        private DualMono _dualMono = null;
        private VR360 _vr360 = null;
        private AdaptiveStreamInfo _adaptiveStreamInfo = null;

        /// <summary>
        /// The stream control of the player.
        /// </summary>
        public PlayerStreamControl StreamControl;

        private object thisLock = new object();
        /// <summary>
        /// Cached outcome of the platform privilege check, passed by ref so DoAction can record the
        /// result after the first call.
        /// </summary>
        private ResultOfPrivilegeCheck lastResultOfPfmPrivCheck = ResultOfPrivilegeCheck.NotDecidedYet;
        private const string privilegeForPfm = "http://tizen.org/privilege/internal/default/platform";
        private int _isSeeking = 0;
        /// <summary>
        /// Set by SetPlayPositionAsync so the seek callback stays reachable while native code
        /// holds it.
        /// </summary>
        private Interop.NativePlayer.SeekCompletedCallback _setPlayPositionCallback = null;

        /// <summary>
        /// Creates a Player class to play media content. 
        /// </summary>
        public Player() : base()
        {
            // Must run in the constructor so DisplaySettings is never null; the property has no
            // setter.
            DisplaySettings = PlayerDisplaySettings.Create(this);
            StreamControl = new PlayerStreamControl(this);
        }

        internal static Exception GetPublicException(int errorCode, string message) => Tizen.Multimedia.Player.GetException(errorCode, message);

        /// <summary>
        /// Check player state. Internal usage.
        /// </summary>
        /// <param name="desiredStates"></param>
        internal void ValidatePlayerState(params PlayerState[] desiredStates)
        {
            PlayerState curState = State;
            // An empty desiredStates array matches nothing, so the call always throws.
            if (!curState.IsAnyOf(desiredStates))
            {
                throw new InvalidOperationException("The player is not in a valid state. " +
                        string.Format(@"Current State : {0}, Valid State : {1}.",
                                    curState, string.Join(", ", desiredStates)));
            }
        }

        /// <summary>
        /// Callback function to update the status of the player to preparing.
        /// </summary>
        protected override void OnPreparing()
        {
            base.OnPreparing();
            // Runs on every prepare, so the native TV callbacks are reinstalled each time the
            // player is prepared.
            RegisterTvCallbacks();
        }


        /// <summary>
        /// Sets the media source to play.
        /// </summary>
        /// <param name="source">The MediaSource.</param>
        /// <exception cref="FileNotFoundException">The media uri doesn't exist on file system.</exception>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <exception cref="FileFormatException">The format of the media file is not supported.</exception>
        /// <exception cref="CodecNotSupportedException">The codec of the media file is not supported</exception>
        /// <exception cref="ArgumentException">If the uri value exceeds URI_MAX_LEN.</exception>
        /// <exception cref="NullReferenceException">If the uri value is null.</exception>
        /// <exception cref="OutOfMemoryException">Can not allocate memory in the function.</exception>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mediastorage</privilege>
        /// <privilege>http://tizen.org/privilege/externalstorage</privilege>
        /// <privilege>http://tizen.org/privilege/externalstorage.appdata</privilege>
        /// <privilege>http://tizen.org/privilege/dockinfo</privilege>
        /// <privilege>http://tizen.org/privilege/healthinfo</privilege>
        /// <privilege>http://tizen.org/privilege/network.get</privilege>
        /// <privilege>http://tizen.org/privilege/content.write</privilege>
        /// <privilege>http://tizen.org/privilege/content.read</privilege>
        public void SetSource(MediaSource source)
        {
            // Only URI sources get a PlayerUriType; a buffer or other source leaves the previous
            // UriType in place.
            MediaUriSource uriSource = source as MediaUriSource;
            if (uriSource != null)
            {
                // Must come before base.SetSource so the type is recorded even if the base call
                // throws.
                UriType = new PlayerUriType(uriSource.Uri);
            }

            base.SetSource(source);
        }

        /// <summary>
        /// If the contents is frame by frame video, Player can seek a frame and play it.
        /// Before call SetDisplay(), this function is not worked.
        /// </summary>
        /// <remarks>
        /// The player will remain to be paused after StepPlay().
        /// This function should be used in paused state only.
        /// </remarks>
        /// <exception cref="InvalidOperationException">Player is not in Paused state.</exception>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <exception cref="InvalidOperationException">Player is not in a valid state.</exception>
        public void StepPlay()
        {
            // The privilege check comes first, so a caller without the privilege fails before the
            // state check is reached.
            lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
            ValidatePlayerState(PlayerState.Paused);

            PlayerErrorCode err = Interop.NativePlayer.StepPlay(Handle);
            err.ThrowIfFailed("Failed to step play");
        }

        /// <summary>
        /// Gets the playback rate.
        /// </summary>
        /// <returns>The playback rate.</returns>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public double GetPlaybackRate()
        {
            lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
            PlayerErrorCode err = Interop.NativePlayer.GetPlayBackRate(Handle, out double value);
            err.ThrowIfFailed("Failed to get playback rate");
            return value;
        }

        private void SetPlayPosition(long milliseconds, bool accurate, Interop.NativePlayer.SeekCompletedCallback cb)
        {
            // The callback is handed to native code without being stored in a field, so it lives
            // only as long as the caller keeps a reference.
            PlayerErrorCode errorCode = Interop.NativePlayer.SetPlayPositionEx(Handle, milliseconds, accurate, cb, IntPtr.Zero);

            // InvalidArgument is turned into ArgumentOutOfRangeException here, so ThrowIfFailed
            // never sees that code.
            if (errorCode == PlayerErrorCode.InvalidArgument)
            {
                throw new ArgumentOutOfRangeException(nameof(milliseconds), milliseconds,
                    "The position is not valid.");
            }
            if (errorCode != PlayerErrorCode.None)
            {
                Log.Error(LogTag, "Failed to set play position, " + errorCode);
            }

            errorCode.ThrowIfFailed("Failed to set play position");
        }

        /// <summary>
        /// Sets the position to start playing.
        /// Unit is millisecond.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="accurate">Control whether play speed is slow or not. ("True" has slow play speed.)</param>
        /// <returns>Value of result.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The position is a invalid value</exception>
        /// <exception cref="PlayerException">Unknown error</exception>
        /// <exception cref="InvalidOperationException">Player is not in Playing, Paused or Ready state.</exception>
        /// <remarks>
        /// If the function returns PLAYER_ERROR_SEEK_FAILED,
        /// the following EOS event can be ignored.
        /// </remarks>
        public async Task SetPlayPositionAsync(long position, bool accurate)
        {
            // Completes when native code reports that the seek is done; TrySetResult ignores any
            // second call.
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            void CallbackForSetPosition(IntPtr nativeHandle)
            {
                Log.Info(LogTag, "Native callback is called");
                taskCompletionSource.TrySetResult(true);
            }
            // If SetPlayPosition throws, the task faults at once and the callback is never
            // awaited.
            _setPlayPositionCallback = CallbackForSetPosition;
            SetPlayPosition(position, accurate, _setPlayPositionCallback);
            // The field keeps the callback delegate alive during the await.
            await taskCompletionSource.Task;
        }

        /// <summary>
        /// Gets or sets the preload mode of the player.
        /// </summary>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public PlayerPreloadMode PreloadMode
        {
            set
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                ValidatePlayerState(PlayerState.Idle);
                PlayerErrorCode err = Interop.NativePlayer.SetPreloadMode(Handle, value);
                err.ThrowIfFailed("Failed to set preloadmode");
            }
        }


        /// <summary>
        /// Preloads the media for Ultra High definition video.
        /// If successful in preloading, you can get a quicker response when you start to play the video
        /// with SetSource() and Start() or StartAsync().
        /// </summary>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <returns>The Task.</returns>
        /// <remarks>
        /// <para>
        /// A PLAYER_ERROR_UNSUPPORTED_FORMAT error may be reported if a 4K content is not properly set during preload.
        /// </para>
        /// <para>Not supported on emulator.</para>
        /// </remarks>
        public Task PreloadAsync()
        {
            // The state is checked on the caller's thread, so an invalid state throws at once
            // instead of faulting the task.
            ValidatePlayerState(PlayerState.Idle);
            var completionSource = new TaskCompletionSource<bool>();
            // The blocking native preload runs on a pool thread; failures reach the caller only as
            // a faulted task, not as a direct throw.
            Task.Run(() =>
            {
                try
                {
                    PlayerErrorCode err = Interop.NativePlayer.Preload(Handle);
                    err.ThrowIfFailed("Failed to preload.");
                    Log.Info(LogTag, "Preload done.");
                    completionSource.SetResult(true);
                }
                catch (Exception ex)
                {
                    Log.Error(LogTag, "Preload is failure. ex.Message : " + ex.Message);
                    Log.Error(LogTag, "ex.StackTrace : " + ex.StackTrace);
                    completionSource.TrySetException(ex);
                }
            }
            );
            return completionSource.Task;
        }

        /// <summary>
        /// Gets the DualMono feature manager.
        /// </summary>
        /// <value> The DualMono. </value>
        /// <returns>The DualMono instance.</returns>
        /// <exception cref="OutOfMemoryException"> Out of memory.</exception>
        /// <exception cref="InvalidOperationException"> State is not valid.</exception>
        /// <exception cref="PlayerException"> A system error has occurred.</exception>
        /// <exception cref="NotSupportedException"> Not supported.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public DualMono DualMono
        {
            get
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                // Lazy creation under a lock so concurrent getters share one DualMono instance.
                lock (thisLock)
                {
                    if (_dualMono == null)
                    {
                        _dualMono = new DualMono(this);
                    }
                }

                return _dualMono;
            }
        }


        /// <summary>
        /// Gets the Player's display settings.
        /// </summary>
        public PlayerDisplaySettings DisplaySettings
        {
            get;
        }

        /// <summary>
        /// Gets the VR360 feature manager.
        /// </summary>
        /// <value> The VR360. </value>
        /// <returns>The VR360 manager instance.</returns>
        /// <exception cref="OutOfMemoryException"> Out of memory.</exception>
        /// <exception cref="InvalidOperationException"> State is not valid.</exception>
        /// <exception cref="PlayerException"> A system error has occurred.</exception>
        /// <exception cref="NotSupportedException"> Not supported.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public VR360 VR360
        {
            get
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                lock (thisLock)
                {
                    if (_vr360 == null)
                    {
                        _vr360 = new VR360(this);
                    }
                }

                return _vr360;
            }
        }

        /// <summary>
        /// Sets the DTCP-IP application ID.
        /// </summary>
        /// <param name="applicationId">The application ID. It shoud be less than 130 bytes</param>
        /// <exception cref="PlayerException"> Internal error.</exception>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public void SetApplicationId(string applicationId)
        {
            lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
            ValidatePlayerState(PlayerState.Idle);
            PlayerErrorCode err = Interop.NativePlayer.SetAppID(Handle, applicationId);
            err.ThrowIfFailed("Failed to set Application ID");
        }

        /// <summary>
        /// Gets the AdaptiveStreamInfo. 
        /// </summary>
        /// <returns>The AdaptiveStreamInfo instance.</returns>
        /// <exception cref="OutOfMemoryException"> Out of memory.</exception>
        /// <exception cref="InvalidOperationException">Player is not in a valid state.</exception>
        /// <exception cref="PlayerException">A system error has occurred.</exception>
        /// <exception cref="NotSupportedException">Not supported.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public AdaptiveStreamInfo AdaptiveStreamInfo
        {
            get
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                lock (thisLock)
                {
                    if (_adaptiveStreamInfo == null)
                    {
                        _adaptiveStreamInfo = new AdaptiveStreamInfo(this);
                    }
                }

                return _adaptiveStreamInfo;
            }
        }

        /// <summary>
        /// Sets the start bitrate level for DASH, HLS and SmoothStreaming.
        /// Not supported on Emulator
        /// </summary>
        /// <param name="level">The start bitrate level</param>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <exception cref="ArgumentException">audiobandwidth or videobandwidth can't be set in url_custom</exception>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <remarks>
        /// If the function returns PLAYER_ERROR_INVALID_ARGUMENT,
        /// level value can't be applied or audiobandwidth or videobandwidth can't be set in url_custom
        /// </remarks>
        public void SetStartBitrate(BitrateLevel level)
        {
            Log.Info(LogTag, $"{level}");
            ValidatePlayerState(PlayerState.Idle);
            // The level is sent as a "|STARTBITRATE=" suffix in the custom URL; for example,
            // Middle sends "|STARTBITRATE=AVERAGE". A level missing from the map throws
            // KeyNotFoundException.
            PlayerErrorCode err = Interop.NativePlayer.SetAdaptiveStreamingInfo(Handle, "|STARTBITRATE=" + StartBitrateLevelToString[level], PlayerAdaptiveInfo.UrlCustom);
            err.ThrowIfFailed("Failed to set resume time");
        }

        /// <summary>
        /// Sets the start bitrate level for DASH, HLS and SmoothStreaming.
        /// </summary>
        /// <param name="bitrate">The start bitrate level</param>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <exception cref="ArgumentException">audiobandwidth or videobandwidth can't be set in url_custom</exception>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <remarks>
        /// If the function returns PLAYER_ERROR_INVALID_ARGUMENT,
        /// level value can't be applied or audiobandwidth or videobandwidth can't be set in url_custom
        /// </remarks>
        public void SetStartBitrate(uint bitrate)
        {
            Log.Info(LogTag, $"{bitrate}");
            ValidatePlayerState(PlayerState.Idle);
            // The numeric form sends the value as is; for example, 5000000 becomes
            // "|STARTBITRATE=5000000".
            PlayerErrorCode err = Interop.NativePlayer.SetAdaptiveStreamingInfo(Handle, "|STARTBITRATE=" + bitrate.ToString(), PlayerAdaptiveInfo.UrlCustom);
            err.ThrowIfFailed("Failed to set resume time");
        }

        /// <summary>
        /// Sets the fixed max level for resolution.
        /// </summary>
        /// <param name="maxWidth"> The maximum width.</param>
        /// <param name="maxHeight"> The maximum height.</param>
        /// <exception cref="ArgumentException">If the values of maxWidth and maxHeight are negative.</exception>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <remarks>
        /// If you set value 0 at maxWidth and maxHeight,then it will be ignored.
        /// </remarks>
        public void SetFixedMaxResolution(int maxWidth, int maxHeight)
        {
            ValidatePlayerState(PlayerState.Idle);
            PlayerErrorCode err = Interop.NativePlayer.SetFixedMaxResolution(Handle, maxWidth, maxHeight);
            err.ThrowIfFailed($"Failed to set fixed max resolution({maxWidth}, {maxHeight})");
        }

        /// <summary>
        /// This is a dummy method on emulator.
        /// </summary>
        /// <exception cref="PlatformNotSupportedException">Platform not supported</exception>
        /// <remarks>
        /// There is no DRM function on emulator, this dummy method is created to avoid build error on emulator.
        /// This method is not included in the doxygen tag file.
        /// </remarks>
        public void SetDrm(DRMManager dmgr)
        {
            throw new PlatformNotSupportedException("DRM is not supported on emulator, please refer to the API reference");
        }

        #region TV_Feature

        /// <summary>
        /// These delegates are kept in fields so the garbage collector does not reclaim them while
        /// native code still holds them.
        /// </summary>
        private Interop.NativePlayer.OtherEventCallback _otherEventCallback;
        private Interop.NativePlayer.AudioSpectrumCallback _spectrumAnalysisCallback;

        private Interop.NativePlayer.SubtitleUpdatedCallbackEx _subtitleUpdatedCallback;


        /// <summary>
        /// Layout must match the native message struct: a pointer to the text, then its length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MessageParam
        {
            private unsafe char* data;
            private int length;

            public override unsafe string ToString()
            {
                // Reads exactly length bytes as ANSI, so the text does not need a null terminator.
                return Marshal.PtrToStringAnsi((IntPtr)data, length);
            }
        }

        private void RegisterTvCallbacks()
        {
            Log.Info(LogTag, "RegisterTvCallbacks");
            // The subtitle callback is registered first; if it throws, the other-event callback is
            // not set.
            RegisterSubtitleExtentionUpdatedCallback();
            RegisterOtherEventCallback();
        }

        /// <summary>
        /// Occurs bitrate is changed in an adaptive source.
        /// </summary>
        /// <remarks>
        /// This event may not occur immediately because it occurs when it actually changes.
        /// </remarks>
        /// <since_tizen> 6 </since_tizen>
        public event EventHandler<SourceBitrateChangedEventArgs> SourceBitrateChanged;

        private void RegisterOtherEventCallback()
        {
            _otherEventCallback = (type, message, _) =>
            {
                var eventType = (PlayerMessageType)type;
                switch(eventType)
                {
                    case PlayerMessageType.BitrateChanged:
                        try
                        {
                            MessageParam param = Marshal.PtrToStructure<MessageParam>(message);
                            string param_str = param.ToString();
                            // Takes the digits after the last ':'. For example, "bitrate:4000000"
                            // gives 4000000, and text with no ':' is parsed whole. A parse failure
                            // is caught below.
                            uint bitrate = UInt32.Parse(param_str.Substring(param_str.LastIndexOf(':') + 1));
                            Log.Info(LogTag, "new bitrate: " + bitrate);
                            SourceBitrateChanged?.Invoke(this, new SourceBitrateChangedEventArgs(bitrate));
                        }
                        catch (Exception e)
                        {
                            // Exceptions are logged rather than rethrown, so none of them escape
                            // into the native callback.
                            Log.Error(LogTag, e.ToString());
                        }
                        break;
                    default:
                        Log.Warn(LogTag, $"Unknown event type: {eventType}");
                        break;
                }
            };

            PlayerErrorCode err = Interop.NativePlayer.SetOtherEventCB(Handle, _otherEventCallback, IntPtr.Zero);
            err.ThrowIfFailed("Failed to set OtherEvent callback");
        }

        /// <summary>
        /// The values are cast from native integers, so their order must stay as it is:
        /// BitrateChanged is 5.
        /// </summary>
        private enum PlayerMessageType
        {
            None,
            ResolutionChanged,
            AdEnd,
            AdStart,
            RenderDone,
            BitrateChanged,
        };

        private event EventHandler<AudioSpectrumEventArgs> _audioSpectrum;

        /// <summary>
        /// Read again each time the first AudioSpectrum handler is added; changing it later has no
        /// effect on a callback already registered.
        /// </summary>
        private uint _audioSpectrumBandSize = 32;
        private ulong _audioSpectrumIntervalMsec = 200;

        /// <summary>
        /// Gets and sets the size of audio spectrum that player generates.
        /// If not set, this value is 32.
        /// </summary>
        /// <value> The size of audio spectrum that player generates for fft.</value>
        /// <exception cref="ArgumentOutOfRangeException">bandSize is 0</exception>
        /// <remarks>Only using by tv feature</remarks>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <since_tizen> 6 </since_tizen>
        public uint AudioSpectrumBandSize
        {
            get
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                return _audioSpectrumBandSize;
            }
            set
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                if (value == 0)
                    throw new ArgumentOutOfRangeException($"{nameof(AudioSpectrumBandSize)} property can't be 0.");
                _audioSpectrumBandSize = value;
            }
        }

        /// <summary>
        /// Gets and sets the interval millisecond of audio spectrum that player analyze.
        /// If not set, this value is 200.
        /// </summary>
        /// <value> The interval milliseconds of audio spectrum.</value>
        /// <exception cref="ArgumentOutOfRangeException">intervalMsec is 0</exception>
        /// <remarks>Only using by tv feature</remarks>
        /// <exception cref="InvalidOperationException">Player is not in Idle state.</exception>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <since_tizen> 6 </since_tizen>
        public ulong AudioSpectrumIntervalMsec
        { 
            get
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                return _audioSpectrumIntervalMsec;
            }
            set
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                if (value == 0)
                    throw new ArgumentOutOfRangeException($"{nameof(AudioSpectrumIntervalMsec)} property can't be 0.");
                _audioSpectrumIntervalMsec = value;
            }
        }

        /// <summary>
        /// Occurs when the audio spectrum data are analyzed.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <since_tizen> 6 </since_tizen>
        public event EventHandler<AudioSpectrumEventArgs> AudioSpectrum
        {
            add
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                ValidatePlayerState(PlayerState.Idle);
                // The native callback is registered only for the first subscriber; later ones just
                // join the delegate list.
                if (_audioSpectrum == null)
                {
                    Log.Info(LogTag, "Register spectrum analysis callback.");

                    // Reads AudioSpectrumBandSize each time an event is raised, so the event
                    // arguments use the current band size.
                    _spectrumAnalysisCallback = (position, duration, startFrequency, frequencyStep, magnitudes, userData) =>
                        _audioSpectrum?.Invoke(this, new AudioSpectrumEventArgs(position, duration, startFrequency,
                                                                                AudioSpectrumBandSize, frequencyStep,
                                                                                magnitudes, userData)
                                              );

                    PlayerErrorCode err = Interop.NativePlayer.SetAudioSpectrumCB(Handle,
                                                                       AudioSpectrumBandSize,
                                                                       AudioSpectrumIntervalMsec,
                                                                       _spectrumAnalysisCallback,
                                                                       IntPtr.Zero);
                    err.ThrowIfFailed("Fails to set spectrum callback");
                }
                // Added only after native registration succeeds; if it fails, the handler is not
                // kept.
                _audioSpectrum += value;
            }

            remove
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                ValidatePlayerState(PlayerState.Idle);
                _audioSpectrum -= value;
                // Unregisters natively once the last handler is gone; a handler that was never
                // added is removed without effect.
                if (_audioSpectrum == null)
                {
                    Log.Info(LogTag, "Unregister spectrum analysis callback.");
                    PlayerErrorCode err = Interop.NativePlayer.UnetAudioSpectrumCB(this.Handle);
                    err.ThrowIfFailed("Fails to unset spectrum callback");
                }
            }
        }

        /// <summary>
        /// Occurs when an updated subtitle is available.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public event EventHandler<SubtitleExtentionUpdatedEventArgs> SubtitleUpdated;

        private void RegisterSubtitleExtentionUpdatedCallback()
        {

            _subtitleUpdatedCallback = (duration, sub, type, attriCount, attri, _) =>
            {
                Log.Info(LogTag, "duration : " + duration + " type :" + type + ", Attribute Count : " + attriCount);

                // Every non-text type is reported as an image subtitle.
                if (type == PlayerSubtitleContentsType.Text)
                {
                    SubtitleUpdated?.Invoke(this, new TextSubtitleUpdatedEventArgs(duration, sub, attriCount, attri));
                }
                else
                {
                    SubtitleUpdated?.Invoke(this, new ImageSubtitleUpdatedEventArgs(duration, sub, attriCount, attri));
                }
            };

            // The standard subtitle callback is unset first so subtitles are delivered only
            // through the extended callback.
            PlayerErrorCode err0 = Interop.NativePlayer.UnsetSubtitleUpdatedCb(Handle);
            err0.ThrowIfFailed("Failed to unset public subtitle callback");

            PlayerErrorCode err = Interop.NativePlayer.SetSubtitleUpdatedCbEx(Handle, _subtitleUpdatedCallback, IntPtr.Zero);
            err.ThrowIfFailed("Failed to set subtitle ex callback");
        }

        /// <summary>
        /// Sets Subtitle Encoding
        /// </summary>
        /// <param name="encoding">The encoding MIME-type of external subtitle.</param>
        /// <exception cref="PlayerException">Internal Error.</exception>
        /// <remarks>
        /// Specific encoding type (for example UTF-8, UTF-16) of subtitle file can be set to this parameter,
        /// and if it's not set or is set to auto, the encoding type will be detected automatically.
        /// </remarks>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <since_tizen> 6 </since_tizen>
        public PlayerSubtitleEncodingType SubtiltleEncoding
        {
            set
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                PlayerErrorCode err = Interop.NativePlayer.SetSubtitleEncoding(Handle, value);
                err.ThrowIfFailed("Failt to set Subtitle Encoding");
            }
        }

        /// <summary>
        /// Sets seonsubtitle path
        /// </summary>
        /// <param name="path">
        /// ACCESSIBLE path of the external subtitle file.
        /// Symlinks also can be used.
        /// </param>
        /// <param name="fileType">Subtitle file type.</param>
        /// <exception cref="ArgumentException">If the path is null or empty.</exception>
        /// <exception cref="FileNotFoundException">If specified path is non-existed.</exception>
        /// <exception cref="PlayerException">Internal Error.</exception>
        /// <remarks>
        /// The path should be accessible and subtitle file should be non-empty.
        /// If not specified, will not work.
        /// Multi-type subtitle are supported (see PlayerSubtitleFileType).
        /// Just as if the Path is set to an empty string or not set, the function will disable external subtitle.
        /// This should be called before Prepare/PrepareAsync functions.If the type parameter is set to PlayerSubtitleFileType.DEFAULT,
        /// the external subtitle file type will be automatically detected according to the subtitle file extension.
        /// </remarks>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <since_tizen> 6 </since_tizen>
        public void SetSubtitle(string path, PlayerSubtitleFileType fileType)
        {
            lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
            // The base call sets the path; the file-type info is sent afterwards under the
            // "exsub_mode" key.
            base.SetSubtitle(path);
            var info = new Interop.NativePlayer.ExtSubInfo(fileType);
            PlayerErrorCode err = Interop.NativePlayer.SetExtSubtitleInfo(Handle, "exsub_mode", ref info);
            err.ThrowIfFailed("Failed to set ExtSubtitleInfo");
        }

        /// <summary>
        /// Sets external subtitle index.
        /// </summary>
        /// <param name="index">The index of external subtitle. -1 implies no subtitle.</param>
        /// <exception cref="PlayerException">Internal Error.</exception>
        /// <remarks>
        /// This can't be called for no index or wrong index of Subtitle.
        /// We can set subtitle when we meet the requirements of url and file extension.
        /// 
        /// The requirements of url are as follows:
        /// Url must be HTTP streaming or DASH or HLS (example : for http(, https), "http://wwww.tizen.org/subtitle.vtt", for DASH, "http://example.com/file.mpd").
        /// 
        /// The requirements of file extentsion are as follows:
        /// External subtitle file extension(dfxp, ttml, tt, tt2, stpp, xml, vtt) must be included in MPEG-2 TS container.
        /// External subtitle file extension(vtt or webvtt) must be included in ISOBMFF container(mp4/isom, m4v/mpg4, 3gp, 3g2).
        /// 
        /// You can run SetSubtitle only in Idle state.
        /// </remarks>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <since_tizen> 6 </since_tizen>
        public int ExternalSubtitleIndex
        {
            set
            {
                lastResultOfPfmPrivCheck.DoAction(ref lastResultOfPfmPrivCheck, privilegeForPfm);
                // The value is passed unchecked; -1 selects no subtitle.
                var info = new Interop.NativePlayer.ExtSubInfo(value);
                PlayerErrorCode err = Interop.NativePlayer.SetExtSubtitleInfo(Handle, "exsub_index", ref info);
                err.ThrowIfFailed("Failed to set ExtSubtitleInfo");
            }
        }
        #endregion // TV Feature


        /// <summary>
        /// Maps each public level to the keyword used in the custom URL; Middle maps to "AVERAGE".
        /// </summary>
        static Dictionary<BitrateLevel, string> StartBitrateLevelToString = new Dictionary<BitrateLevel, string>()
        {
            {BitrateLevel.Highest,  "HIGHEST"},
            {BitrateLevel.Middle, "AVERAGE"},
            {BitrateLevel.Lowest, "LOWEST"}
        };
    }
}
