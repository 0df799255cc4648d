/*
 * Declares the managed entry points for the TV player extensions in the native player library,
 * along with the callback delegates and structures they exchange. Each import binds a C# method to
 * the native symbol named in its EntryPoint, so the EntryPoint string must match the library and
 * the C# name need not. Native code calls a registered callback with the userData pointer it was
 * given at registration. The structures mirror native layouts field for field so they can be
 * copied across the boundary. Strings cross as null-terminated C strings, and bool values cross by
 * default as 4-byte integers.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Multimedia;
using Tizen.TV.Multimedia;

/// <summary>
/// The TV's extensions of the player library: they take the handle of a Tizen.Multimedia.Player
/// (Player.Handle) and return a PlayerErrorCode.
/// </summary>
internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// The file name includes its ABI suffix. The loader resolves it the first time any import
        /// that uses it is called, so a wrong name surfaces as DllNotFoundException only at that
        /// first call.
        /// </summary>
        public const string Player = "libcapi-media-player.so.0";
        public const string DRMManagerAPI = "libdrm-manager.so.0";
    }

    /// <summary>The longest path a native structure holds (PATH_MAX).</summary>
    internal const int MaxPathLength = 4096;

    internal static partial class NativePlayer
    {
        /// <summary>
        /// All delegates here use Cdecl to match the native callback signature. A delegate instance
        /// handed to a Set...CB import must stay referenced from managed code for as long as native
        /// code may call it; otherwise the garbage collector can free it while native code still
        /// holds its pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SeekCompletedCallback(IntPtr userData);

        /// <summary>
        /// The event arrives as a plain int and message as a raw pointer. Nothing here converts
        /// either one, so the handler decides how to read message.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void OtherEventCallback(int type, IntPtr message, IntPtr userData);

        /// <summary>
        /// magnitudes arrives as a raw pointer with no count beside it, so the handler reads it
        /// itself. position and duration are unsigned 64-bit values.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void AudioSpectrumCallback(ulong position, ulong duration, double startFrequency,
            double frequencyStep, IntPtr magnitudes, IntPtr userData);

        /// <summary>
        /// The subtitle text and the attributes arrive unmarshaled, with attributeCount alongside.
        /// The handler therefore walks the attributes pointer itself.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SubtitleUpdatedCallbackEx(ulong duration, IntPtr subtitle, PlayerSubtitleContentsType type,
            uint attributeCount, IntPtr attributes, IntPtr userData);

        /// <summary>
        /// isDualMono crosses as a 4-byte integer, so any nonzero value reads as true.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void AudioIsDualmonoCallback(bool isDualMono, IntPtr userData);

        /// <summary>The setting of an external subtitle: its file type ("exsub_mode") or its index ("exsub_index").</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct ExtSubInfo
        {
            /// <summary>
            /// Both constructors fill this one int, so the struct has the same 4-byte layout
            /// whichever setting it carries.
            /// </summary>
            internal int Value;

            internal ExtSubInfo(PlayerSubtitleFileType fileType)
            {
                // The enum's numeric value is what gets sent, so renumbering
                // PlayerSubtitleFileType changes what the native side receives.
                Value = (int)fileType;
            }

            internal ExtSubInfo(int index)
            {
                Value = index;
            }
        }

        /// <summary>
        /// This is a C union: all three fields start at offset 0 and overlap. Writing one
        /// overwrites the others, and the struct is as large as its widest member, IntPtr. Nothing
        /// in the struct records which member is live.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct SubtitleAttributeData
        {
            [FieldOffset(0)]
            internal IntPtr _str;
            /// <summary>
            /// Reading _float after native code stored an int or a pointer reinterprets the same
            /// bits rather than converting the value.
            /// </summary>
            [FieldOffset(0)]
            internal float _float;
            [FieldOffset(0)]
            internal int _int;
        }

        /// <summary>One attribute of an updated subtitle.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SubtitleAttribute
        {
            /// <summary>
            /// The layout is sequential, so field order and types must match the native structure
            /// exactly; the marshaler copies by position. Adding, removing or reordering a field
            /// shifts every later one.
            /// </summary>
            internal PlayerSubtitleAttributeType Type;
            internal uint StartPosition;
            internal uint StopPosition;
            /// <summary>
            /// Marshaled as a pointer to a null-terminated C string; copying the struct into
            /// managed code copies the text into a managed string.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            internal string StartTime;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string EndTime;
            internal uint ExternalSubtitleIndex;
            /// <summary>
            /// Holds the attribute's value, but which of the overlapping members to read is not
            /// stored here.
            /// </summary>
            internal SubtitleAttributeData UnionData;
        }

        /// <summary>
        /// Filled through GetAdaptiveAudioInfo. As with SubtitleAttribute, the fields must follow
        /// the native order exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct AdaptiveAudioInfo
        {
            internal int TrackId;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string FourCC;
            internal int CodecType;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string Language;
            internal int SampleRate;
            internal int BitRate;
            internal int Channel;
            internal int AdaptationsetId;
            internal int Index;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct AdaptiveVideoInfo
        {
            internal int TrackId;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string FourCC;
            /// <summary>
            /// BitRate, Width and Height are unsigned here, unlike the int fields of
            /// AdaptiveAudioInfo.
            /// </summary>
            internal uint BitRate;
            internal uint Width;
            internal uint Height;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct AdaptiveSubtitleInfo
        {
            internal int TrackId;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string FourCC;
            [MarshalAs(UnmanagedType.LPStr)]
            internal string Language;
        }

        /// <summary>
        /// Every import here returns the native result as a PlayerErrorCode value rather than
        /// throwing. Callers must check the result themselves.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_step_play")]
        internal static extern PlayerErrorCode StepPlay(IntPtr player);

        [DllImport(Libraries.Player, EntryPoint = "player_get_playback_rate")]
        internal static extern PlayerErrorCode GetPlayBackRate(IntPtr player, out double rate);

        /// <summary>
        /// milliseconds is 64-bit, and accurate crosses as a 4-byte integer. callback receives
        /// userData back, and the delegate must stay referenced until it has run.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_set_play_position_ex")]
        internal static extern PlayerErrorCode SetPlayPositionEx(IntPtr player, long milliseconds, bool accurate,
            SeekCompletedCallback callback, IntPtr userData);

        [DllImport(Libraries.Player, EntryPoint = "player_set_preload_mode")]
        internal static extern PlayerErrorCode SetPreloadMode(IntPtr player, PlayerPreloadMode mode);

        [DllImport(Libraries.Player, EntryPoint = "player_preload")]
        internal static extern PlayerErrorCode Preload(IntPtr player);

        [DllImport(Libraries.Player, EntryPoint = "player_set_app_id")]
        internal static extern PlayerErrorCode SetAppID(IntPtr player, string applicationId);

        /// <summary>
        /// Two overloads share this native symbol; this one sends value as a C string.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_set_adaptive_streaming_info")]
        internal static extern PlayerErrorCode SetAdaptiveStreamingInfo(IntPtr player, string value, PlayerAdaptiveInfo info);

        /// <summary>
        /// This overload passes the address of a pointer-sized variable instead. Whatever native
        /// code stores through that address is visible in value after the call.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_set_adaptive_streaming_info")]
        internal static extern PlayerErrorCode SetAdaptiveStreamingInfo(IntPtr player, ref IntPtr value, PlayerAdaptiveInfo info);

        [DllImport(Libraries.Player, EntryPoint = "player_set_fixed_max_resolution")]
        internal static extern PlayerErrorCode SetFixedMaxResolution(IntPtr player, int maxWidth, int maxHeight);

        [DllImport(Libraries.Player, EntryPoint = "player_set_other_event_cb")]
        internal static extern PlayerErrorCode SetOtherEventCB(IntPtr player, OtherEventCallback callback, IntPtr userData);

        /// <summary>
        /// bandSize is 32-bit and intervalMsec 64-bit, both unsigned. The delegate must stay
        /// referenced at least until UnetAudioSpectrumCB is called.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_set_audio_spectrum_cb")]
        internal static extern PlayerErrorCode SetAudioSpectrumCB(IntPtr player, uint bandSize, ulong intervalMsec,
            AudioSpectrumCallback callback, IntPtr userData);

        [DllImport(Libraries.Player, EntryPoint = "player_unset_audio_spectrum_cb")]
        internal static extern PlayerErrorCode UnetAudioSpectrumCB(IntPtr player);

        [DllImport(Libraries.Player, EntryPoint = "player_unset_subtitle_updated_cb")]
        internal static extern PlayerErrorCode UnsetSubtitleUpdatedCb(IntPtr player);

        [DllImport(Libraries.Player, EntryPoint = "player_set_subtitle_updated_cb_ex")]
        internal static extern PlayerErrorCode SetSubtitleUpdatedCbEx(IntPtr player, SubtitleUpdatedCallbackEx callback, IntPtr userData);

        [DllImport(Libraries.Player, EntryPoint = "player_set_subtitle_encoding")]
        internal static extern PlayerErrorCode SetSubtitleEncoding(IntPtr player, PlayerSubtitleEncodingType encoding);

        /// <summary>
        /// info is passed by reference, so native code receives a pointer to the single int in
        /// ExtSubInfo rather than the value itself.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_set_ext_subtitle_info")]
        internal static extern PlayerErrorCode SetExtSubtitleInfo(IntPtr player, string key, ref ExtSubInfo info);

        [DllImport(Libraries.Player, EntryPoint = "player_set_ini_param")]
        internal static extern PlayerErrorCode SetIniParam(IntPtr player, string param);

        [DllImport(Libraries.Player, EntryPoint = "player_set_audio_mixing")]
        internal static extern PlayerErrorCode SetAudioMixing(IntPtr player, bool mix);

        [DllImport(Libraries.Player, EntryPoint = "player_set_audio_is_dualmono_cb")]
        internal static extern PlayerErrorCode SetAudioIsDualmonoCB(IntPtr player, AudioIsDualmonoCallback callback, IntPtr userData);

        [DllImport(Libraries.Player, EntryPoint = "player_get_track_count")]
        internal static extern PlayerErrorCode GetTrackCount(IntPtr player, StreamType type, out int count);

        [DllImport(Libraries.Player, EntryPoint = "player_select_track")]
        internal static extern PlayerErrorCode SelectTrack(IntPtr player, StreamType type, int index);

        /// <summary>
        /// This overload binds a different symbol. It picks a track by adaptationsetId and
        /// alternateIndex instead of one index.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_select_track_ex")]
        internal static extern PlayerErrorCode SelectTrack(IntPtr player, StreamType type, int adaptationsetId, int alternateIndex);

        [DllImport(Libraries.Player, EntryPoint = "player_get_current_track")]
        internal static extern PlayerErrorCode GetCurrentTrack(IntPtr player, StreamType type, out int index);

        /// <summary>
        /// [In, Out] copies the array's structs to native memory before the call and back
        /// afterwards, converting the string fields in both directions. The caller allocates the
        /// array, and its length is not passed with it.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_get_adaptive_audio_info")]
        internal static extern PlayerErrorCode GetAdaptiveAudioInfo(IntPtr player, [In, Out] AdaptiveAudioInfo[] info);

        [DllImport(Libraries.Player, EntryPoint = "player_get_adaptive_video_info")]
        internal static extern PlayerErrorCode GetAdaptiveVideoInfo(IntPtr player, [In, Out] AdaptiveVideoInfo[] info);

        /// <summary>
        /// Unlike the audio and video variants, this one passes the element count, as an unsigned
        /// value.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_get_adaptive_subtitle_info")]
        internal static extern PlayerErrorCode GetAdaptiveSubtitleInfo(IntPtr player, [In, Out] AdaptiveSubtitleInfo[] info, uint count);
    }

    internal static partial class NativeDisplay
    {
        /// <summary>
        /// rotatable comes back as a 4-byte integer converted to bool.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_is_display_rotatable")]
        internal static extern PlayerErrorCode IsRotatable(IntPtr player, out bool rotatable);

        [DllImport(Libraries.Player, EntryPoint = "player_set_display_uhd_fit")]
        internal static extern PlayerErrorCode SetUhdFit(IntPtr player, bool fit);

        /// <summary>
        /// Uses the same library and player handle as NativePlayer; visible and fit also cross as
        /// 4-byte integers.
        /// </summary>
        [DllImport(Libraries.Player, EntryPoint = "player_display_video_at_paused_state")]
        internal static extern PlayerErrorCode DisplayVideoAtPaused(IntPtr player, bool visible);
    }
}
