using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using Tizen;
using Tizen.Multimedia;
using NativePlayer = Interop.NativePlayer;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// AdaptiveStreamInfo class to retrieve and provide an interface to manage audio, video and subtitle streams' information.
    /// </summary>
	/// <remarks>
	/// This class is supported only for DASH, HLS and SmoothStreaming cases.
	/// </remarks>
	/// <since_tizen> 4 </since_tizen>
    public class AdaptiveStreamInfo
    {
        private const string LogTag = "Tizen.Multimedia.Player";

        private Player player;

        /// <summary>
        /// Creating this object checks the source first. Without a URI source, or with one that is
        /// not adaptive streaming, it throws InvalidOperationException.
        /// </summary>
        internal AdaptiveStreamInfo(Player owner)
        {
            player = owner;
            // The null check comes first so that isAdaptiveStream is never called on a null
            // UriType.
            if (player.UriType == null)
            {
                throw new InvalidOperationException("Source does not set or is not MediaUriSource");
            }

            if (!player.UriType.isAdaptiveStream())
            {
                throw new InvalidOperationException("MediaUriSource is not adaptive streaming");
            }
        }

        /// <summary>
        /// Sets the resume time of the current media.
        /// Sets a specified playback time to the media. The player will preserve this setting for the next playback,
        /// in order to use it for the first playback. This callback function doesn't need to be called at every media.
        /// This can be used for both local content & adaptive contents, to resolve seek delays during first playback.
        /// If user sets resume time for the newly opened media, the player will store this value and use it at
        /// media's first time playback. If resume time is not set, the player will play media from the beginning.
        /// </summary>
		/// <param name="time">Playback time to be set in microseconds (us).</param>
		/// <since_tizen> 4 </since_tizen>
        public void SetResumeTime(uint time)
        {
            // The player state is checked against Idle before anything goes to the native player.
            player.ValidatePlayerState(PlayerState.Idle);

            Tizen.Log.Info(LogTag, "Sets native AdaptiveStreamingInfo");
            // The IntPtr carries the bits of the uint time. In a 32-bit process it is built from
            // an int with the same bit pattern, so no time value overflows the constructor.
            IntPtr value = IntPtr.Size == 4 ? new IntPtr(unchecked((int)time)) : new IntPtr((long)time);
            // The value is passed by reference. PlayerAdaptiveInfo.ResumeTime tells the native
            // side how to read it.
            PlayerErrorCode ret = NativePlayer.SetAdaptiveStreamingInfo(
                player.Handle,
                ref value,
                PlayerAdaptiveInfo.ResumeTime);
            PlayerErrorCodeExtensions.ThrowIfFailed(ret, $"Failed to set resume time");
        }
    }

    /// <summary>
    /// AudioStreamInfo class containing audio information.
    /// </summary>
	/// <since_tizen> 4 </since_tizen>
	/// <remarks>
	/// This class is supported only for DASH, HLS and SmoothStreaming cases.
	/// </remarks>
    public class AudioStreamInfo
    {
		/// <since_tizen> 4 </since_tizen>
        internal int CodecType;
		/// <since_tizen> 4 </since_tizen>
        internal int AdaptationsetId;
		/// <since_tizen> 4 </since_tizen>
        internal int AlternateIndex;
        internal int TrackId { get; }
		/// <since_tizen> 4 </since_tizen>
        public string Codec { get; }
		/// <since_tizen> 4 </since_tizen>
        public string Language { get; }
		/// <since_tizen> 4 </since_tizen>
        public int SampleRate { get; }
		/// <since_tizen> 4 </since_tizen>
        public int BitRate { get; }
		/// <since_tizen> 4 </since_tizen>
        public int Channel { get; }

		/// <since_tizen> 4 </since_tizen>
        internal AudioStreamInfo(NativePlayer.AdaptiveAudioInfo info)
        {
            // The fields are copied once from the native struct and are not refreshed afterwards.
            TrackId = info.TrackId;
            Codec = info.FourCC;
            CodecType = info.CodecType;
            Language = info.Language;
            SampleRate = info.SampleRate;
            BitRate = info.BitRate;
            Channel = info.Channel;
            // AdaptationsetId and AlternateIndex are kept for DASH audio selection in
            // AudioAdaptiveTrackInfo.Selected.
            AdaptationsetId = info.AdaptationsetId;
            AlternateIndex = info.Index;
        }
    }

    /// <summary>
	/// VideoStreamInfo class containing video information.
    /// </summary>
	/// <since_tizen> 4 </since_tizen>
	/// <remarks>
	/// This class is supported only for DASH, HLS and SmoothStreaming cases.
	/// </remarks>
    public class VideoStreamInfo
    {
		/// <since_tizen> 4 </since_tizen>
        internal int TrackId { get; }
		/// <since_tizen> 4 </since_tizen>
        public string Codec { get; }
		/// <since_tizen> 4 </since_tizen>
        public int BitRate { get; }
		/// <since_tizen> 4 </since_tizen>
        public Size Size { get; }

		/// <since_tizen> 4 </since_tizen>
        internal VideoStreamInfo(NativePlayer.AdaptiveVideoInfo info)
        {
            TrackId = info.TrackId;
            Codec = info.FourCC;
            // Casting narrows the native bitrate, width and height to int for the public
            // properties.
            BitRate = (int)info.BitRate;
            Size = new Size((int)info.Width, (int)info.Height);
        }
    }

    /// <summary>
	/// SubtitleStreamInfo class containing subtitle information.
    /// </summary>
	/// <since_tizen> 4 </since_tizen>
	/// <remarks>
	/// This class is supported only for DASH, HLS and SmoothStreaming cases.
	/// </remarks>
    public class SubtitleStreamInfo
    {
		/// <since_tizen> 4 </since_tizen>
        internal int TrackId { get; }
		/// <since_tizen> 4 </since_tizen>
        public string Codec { get; }
		/// <since_tizen> 4 </since_tizen>
        public string Language { get; }

		/// <since_tizen> 4 </since_tizen>
        internal SubtitleStreamInfo(NativePlayer.AdaptiveSubtitleInfo info)
        {
            TrackId = info.TrackId;
            Codec = info.FourCC;
            Language = info.Language;
        }
    }

    /// <summary>
    /// AdaptiveTrackInfo class to provide an interface to manage audio, video and subtitle
    /// available bitrates and selected bitrates.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public abstract class AdaptiveTrackInfo
    {
		/// <since_tizen> 4 </since_tizen>
        internal Player player;
		/// <since_tizen> 4 </since_tizen>
        private StreamType type;
		/// <since_tizen> 4 </since_tizen>
        internal int trackCount;
        internal const string LogTag = "Tizen.Multimedia.Player";

		/// <since_tizen> 4 </since_tizen>
        internal AdaptiveTrackInfo(Player owner, StreamType streamType)
        {
            player = owner;
            type = streamType;
            var ret = NativePlayer.GetTrackCount(player.Handle, type, out trackCount);

            if (ret != PlayerErrorCode.None)
            {
                // A failed count query throws NotSupportedException rather than the exception
                // mapped from the player error code.
                throw new NotSupportedException("Fails to get track count");
            }

            Log.Info(LogTag, $"Track count : {trackCount}");
        }

		/// <since_tizen> 4 </since_tizen>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when an argument is out of range.</exception>
        public int Selected
        {
            get
            {
                return GetSelected();
            }

            set
            {
                // The range is checked before the native call, so a bad index fails with
                // ArgumentOutOfRangeException and never reaches SelectTrack.
                RangeCheck(value);
                Select(value);
            }
        }

		/// <since_tizen> 4 </since_tizen>
        internal void RangeCheck(int select)
        {
            // Valid values run from 0 to trackCount - 1. For example, 3 tracks allow 0, 1 and 2.
            // With 0 tracks, every value is rejected.
            if (select >= trackCount || select < 0)
            {
                throw new ArgumentOutOfRangeException(
                   $"Invalid selection. The value should be {0} ~ {trackCount - 1}");
            }
        }

		/// <since_tizen> 4 </since_tizen>
        internal void Select(int track)
        {
            var ret = NativePlayer.SelectTrack(player.Handle, type, track);

            PlayerErrorCodeExtensions.ThrowIfFailed(
                ret,
                "Failed to select track");
        }

        internal int GetSelected()
        {
            int track;
            // This returns the native current track index, not a position in a DASH adaptation
            // set.
            var ret = NativePlayer.GetCurrentTrack(player.Handle, type, out track);

            PlayerErrorCodeExtensions.ThrowIfFailed(
                ret,
                "Failed to get current track");

            return track;
        }
    }

    /// <summary>
    /// AudioAdaptiveTrackInfo to retrieve audios' information.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
	/// <remarks>
	/// This class is supported only for DASH, HLS and SmoothStreaming cases.
	/// </remarks>
    public class AudioAdaptiveTrackInfo : AdaptiveTrackInfo
    {
		/// <since_tizen> 4 </since_tizen>
        internal AudioAdaptiveTrackInfo(Player owner) : base(owner, StreamType.Audio)
        {
            try
            {
                // The base constructor has already set trackCount. The array is sized to it before
                // the native call fills it in place.
                var info = new NativePlayer.AdaptiveAudioInfo[trackCount];
                var ret = NativePlayer.GetAdaptiveAudioInfo(player.Handle, info);
                PlayerErrorCodeExtensions.ThrowIfFailed(
                    ret,
                    "Failed to get AdaptiveAudioInfo");

                // Tracks[i] matches native track index i. This is the index that RangeCheck
                // validates and Select sends.
                Tracks = new AudioStreamInfo[trackCount];
                for (int i = 0; i < trackCount; i++)
                {
                    Log.Info(LogTag, $"Index {i}");
                    Log.Info(LogTag, $"ID : {info[i].TrackId}, Bitrate : {info[i].BitRate}, "
                            + $"SampleRate : {info[i].SampleRate}");
                    Log.Info(LogTag, $"AdaptationsetId : {info[i].AdaptationsetId}, "
                            + $"Index : {info[i].Index}, Channel : {info[i].Channel}");
                    Log.Info(LogTag, $"FourCC : {info[i].FourCC}, "
                            + $"CodecType : {info[i].CodecType}, Language : {info[i].Language}");

                    Tracks[i] = new AudioStreamInfo(info[i]);
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and rethrown, so construction either produces a full
                // Tracks array or throws.
                Log.Error(LogTag, "Exception : " + e);
                throw e;
            }
        }

		/// <since_tizen> 4 </since_tizen>
        public AudioStreamInfo[] Tracks { get; internal set; }

		/// <since_tizen> 4 </since_tizen>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when an argument is out of range.</exception>
        public new int Selected
        {
            get
            {
                return GetSelected();
            }
            // This setter hides the base Selected. A call through an AdaptiveTrackInfo reference
            // uses the base setter, which always selects by flat index, even for DASH.
            set
            {
                // RangeCheck also guarantees that Tracks[value] exists before the DASH branch
                // indexes it.
                RangeCheck(value);

                // DASH audio is selected by the pair of adaptation set id and alternate index from
                // the Tracks entry, not by the flat track index.
                if (player.UriType.isDashStreaming())
                {
                    // Use select by adaptationsetId, index API for DASH streaming
                    int adaptationsetId = Tracks[value].AdaptationsetId;
                    int index = Tracks[value].AlternateIndex;

                    Log.Info(LogTag,
                        $"Dash Aduio Adaptation ID {adaptationsetId}, Alternate Index {index}");

                    var ret = NativePlayer.SelectTrack(player.Handle, StreamType.Audio,
                                                        adaptationsetId, index);

                    PlayerErrorCodeExtensions.ThrowIfFailed(
                        ret,
                        "Failed to select track");
                }
                else
                {
                    // other streaming format (HLS, Smooth Streaming)
                    Select(value);
                }
            }
        }
    }

    /// <summary>
    /// VideoAdaptiveTrackInfo to retrieve videos' information.
    /// </summary>
	/// <since_tizen> 4 </since_tizen>
	/// <remarks>
	/// This class is supported only for DASH, HLS and SmoothStreaming cases.
	/// </remarks>
    public class VideoAdaptiveTrackInfo : AdaptiveTrackInfo
    {
		/// <since_tizen> 4 </since_tizen>
        internal VideoAdaptiveTrackInfo(Player owner) : base(owner, StreamType.Video)
        {
            try
            {
                // The array is sized to trackCount from the base constructor before the native
                // call fills it.
                var info = new NativePlayer.AdaptiveVideoInfo[trackCount];
                var ret = NativePlayer.GetAdaptiveVideoInfo(player.Handle, info);
                PlayerErrorCodeExtensions.ThrowIfFailed(
                    ret,
                    "Failed to get AdaptiveVideoInfo");

                Tracks = new VideoStreamInfo[trackCount];
                for (int i = 0; i < trackCount; i++)
                {
                    Log.Info(LogTag, $"Index {i}");
                    Log.Info(LogTag, $"ID : {info[i].TrackId}, Bitrate : {info[i].BitRate}, "
                            + $"Width : {info[i].Width}, Height : {info[i].Height}, "
                            + $"FourCC : {info[i].FourCC}");

                    Tracks[i] = new VideoStreamInfo(info[i]);
                }
            }
            catch (Exception e)
            {
                Log.Error(LogTag, "Exception : " + e);
                throw e;
            }
        }

		/// <since_tizen> 4 </since_tizen>
        public VideoStreamInfo[] Tracks { get; internal set; }
    }

    /// <summary>
    /// SubtitleAdaptiveTrackInfo to retrieve subtitles' information.
    /// </summary>
	/// <since_tizen> 4 </since_tizen>
	/// <remarks>
	/// This class is supported only for DASH, HLS and SmoothStreaming cases.
	/// </remarks>
    public class SubtitleAdaptiveTrackInfo : AdaptiveTrackInfo
    {
		/// <since_tizen> 4 </since_tizen>
        internal SubtitleAdaptiveTrackInfo(Player owner) : base(owner, StreamType.Text)
        {
            try
            {
                var info = new NativePlayer.AdaptiveSubtitleInfo[trackCount];
                // The subtitle query also passes the element count, as uint. trackCount is never
                // negative once the base constructor succeeds.
                var ret = NativePlayer.GetAdaptiveSubtitleInfo(player.Handle, info, (uint)trackCount);
                PlayerErrorCodeExtensions.ThrowIfFailed(
                    ret,
                    "Failed to get AdaptiveSubtitleInfo");

                Tracks = new SubtitleStreamInfo[trackCount];
                for (int i = 0; i < trackCount; i++)
                {
                    Log.Info(LogTag, $"Index {i}");
                    Log.Info(LogTag, $"ID : {info[i].TrackId}, FourCC : {info[i].FourCC}, "
                            + $"Language : " + info[i].Language);

                    Tracks[i] = new SubtitleStreamInfo(info[i]);
                }
            }
            catch (Exception e)
            {
                Log.Error(LogTag, "Exception : " + e);
                throw e;
            }
        }

		/// <since_tizen> 4 </since_tizen>
        public SubtitleStreamInfo[] Tracks { get; internal set; }
    }
}
