/*
 * Wraps the avoc native calls for picture, sound, game, HDR and related settings. Calls that take
 * a screen always get the main one. Most methods only cast between the public and native enums and
 * return the native result code. Some setters take any Enum and pass its number, so another
 * enumeration with matching numbers can be used. Change notifications go through one Signal per
 * avoc signal name: the first handler added registers a native callback, and the last one removed
 * unregisters it. Each native call then becomes an event carrying the new value.
 */
using System;
using Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.TV.System.Avoc.LibavocOriginEnum;

namespace Tizen.TV.System.Avoc
{
    /// <summary>
    /// The TV's picture and sound settings (avoc): picture, sound and game mode, the game and HDR
    /// state, and events when a setting changes. The settings apply to the main screen.
    /// </summary>
    public static class Avocd
    {
        /// <summary>Called by avoc with the changed setting's new value and the user data given at registration.</summary>
        [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void AvocCallback(int option, IntPtr userData);

        /// <summary>
        /// Passed as the first argument to the calls that take a screen; the sound, HDR, game boost
        /// and AI audio calls take none.
        /// </summary>
        private const int MainDesktop = 0;

        public static int AvocGetPictureMode(out AvocPictureModee mode, AvocSaveTypee saveType)
        {
            return global::Interop.Avocd.avoc_get_picture_mode(MainDesktop, out mode, (avoc_save_type_e)saveType);
        }

        /// <summary>Sets the picture mode whose number the value of a picture mode enumeration holds.</summary>
        public static int AvocSetPictureMode(Enum mode, AvocSaveTypee saveType)
        {
            // Convert.ToInt32 takes the enum's underlying number, so a member numbered 3 in any
            // enum selects picture mode 3. A null mode gives 0, and a value too large for int
            // throws OverflowException.
            return global::Interop.Avocd.avoc_set_picture_mode(MainDesktop, (AvocPictureModee)Convert.ToInt32(mode), (avoc_save_type_e)saveType);
        }

        /// <summary>Whether the picture mode can be chosen on this TV (AvocExitNoSupport if not).</summary>
        public static AvocErrore AvocCheckPictureModeByMode(AvocPictureModee mode)
        {
            return (AvocErrore)global::Interop.Avocd.avoc_check_picture_mode_by_mode(MainDesktop, mode);
        }

        public static AvocErrore AvocGetSoundMode(out AvocAudioSoundModee mode, AvocSaveTypee saveType)
        {
            return (AvocErrore)global::Interop.Avocd.avoc_get_sound_mode(out mode, (avoc_save_type_e)saveType);
        }

        public static AvocErrore AvocSetSoundMode(AvocAudioSoundModee mode, AvocSaveTypee saveType)
        {
            return (AvocErrore)global::Interop.Avocd.avoc_set_sound_mode((avoc_audio_sound_mode_e)mode, (avoc_save_type_e)saveType);
        }

        /// <summary>Whether the sound mode (the value of a sound mode enumeration) can be chosen on this TV.</summary>
        public static AvocErrore AvocCheckSoundModeByMode(Enum mode)
        {
            // Same number conversion as AvocSetPictureMode: the enum's number becomes the native
            // sound mode, and null gives 0.
            return (AvocErrore)global::Interop.Avocd.avoc_check_sound_mode_by_mode((avoc_audio_sound_mode_e)Convert.ToInt32(mode));
        }

        public static AvocErrore AvocGetGameMode(AvocSaveTypee saveType, out AvocGameModee mode)
        {
            return (AvocErrore)global::Interop.Avocd.avoc_get_game_mode(MainDesktop, (avoc_save_type_e)saveType, out mode);
        }

        /// <summary>Sets the game mode whose number the value of a game mode enumeration holds.</summary>
        public static AvocErrore AvocSetGameMode(AvocSaveTypee saveType, Enum mode)
        {
            // The enum's number becomes the native game mode, as in the other Enum setters.
            return (AvocErrore)global::Interop.Avocd.avoc_set_game_mode(MainDesktop, (avoc_save_type_e)saveType, (avoc_game_mode_e)Convert.ToInt32(mode));
        }

        public static AvocErrore AvocGetGameBoost(out AvocSettingOnOffe onOff)
        {
            return (AvocErrore)global::Interop.Avocd.avoc_get_game_boost(out onOff);
        }

        public static AvocErrore AvocGetHdrType(out AvocHDRTypee hdrType)
        {
            return (AvocErrore)global::Interop.Avocd.avoc_get_hdr_type(out hdrType);
        }

        public static AvocErrore AvocGetHdrStatus(out AvocSettingOnOffe onOff)
        {
            return (AvocErrore)global::Interop.Avocd.avoc_get_hdr_status(out onOff);
        }

        public static AvocErrore AvocGetAiAudioSceneBased(out int onOff)
        {
            return (AvocErrore)global::Interop.Avocd.avoc_get_ai_audio_scene_based(out onOff);
        }

        public static int AvocSetAutoMotionPlus(int motion, AvocSaveTypee saveType)
        {
            return global::Interop.Avocd.avoc_set_auto_motion_plus(MainDesktop, (AvocAutoMotionPluse)motion, (avoc_save_type_e)saveType);
        }

        public static AvocErrTypee AvocSetColorSpace(int space, AvocSaveTypee saveType)
        {
            // saveType goes without a cast here and in AvocGetColorSpace, because the native
            // colour space calls take AvocSaveTypee itself.
            return (AvocErrTypee)global::Interop.Avocd.avoc_set_color_space(MainDesktop, (AvocColorSpaceTypee)space, saveType);
        }

        /// <summary>The auto motion plus setting's number (0 when avoc answers nothing).</summary>
        public static int AvocGetAutoMotionPlus(out int motion, AvocSaveTypee saveType)
        {
            // The native value is read into the enum and then cast to int, so the caller gets the
            // raw number even when it has no named member.
            int ret = global::Interop.Avocd.avoc_get_auto_motion_plus(MainDesktop, out AvocAutoMotionPluse value, (avoc_save_type_e)saveType);
            motion = (int)value;
            return ret;
        }

        /// <summary>The colour space setting's number (0 when avoc answers nothing).</summary>
        public static AvocErrTypee AvocGetColorSpace(out int space, AvocSaveTypee saveType)
        {
            var ret = (AvocErrTypee)global::Interop.Avocd.avoc_get_color_space(MainDesktop, out AvocColorSpaceTypee value, saveType);
            space = (int)value;
            return ret;
        }

        /// <summary>
        /// Created once per process, each with its avoc signal name. Each keeps its own handler
        /// list and its own native registration.
        /// </summary>
        private static readonly Signal<AvocPictureModeChangedEventArgs> pictureMode = new Signal<AvocPictureModeChangedEventArgs>("picture_mode");
        private static readonly Signal<AvocSoundModeChangedEventArgs> soundMode = new Signal<AvocSoundModeChangedEventArgs>("sound_mode");
        private static readonly Signal<AvocGameItemChangedEventArgs> gameItem = new Signal<AvocGameItemChangedEventArgs>("game_mode");
        private static readonly Signal<AvocPictureSettingPeriodEventArgs> pictureSettingPeriod = new Signal<AvocPictureSettingPeriodEventArgs>("picture_setting_period");
        private static readonly Signal<AvocAiAudioSceneBasedEventArgs> aiAudioSceneBased = new Signal<AvocAiAudioSceneBasedEventArgs>("ai_audio_scene_based");
        private static readonly Signal<AvocAiTechIlluminationStatusEventArgs> aiTechIllumination = new Signal<AvocAiTechIlluminationStatusEventArgs>("ai_illumination");
        private static readonly Signal<AvocHdrModeChangedEventArgs> hdrMode = new Signal<AvocHdrModeChangedEventArgs>("hdr_status");
        private static readonly Signal<AvocFmmSignalStatusEventArgs> fmmSignal = new Signal<AvocFmmSignalStatusEventArgs>("fmm_signal_status");

        /// <summary>
        /// The accessors go straight to the signal, so adding or removing a handler can call into
        /// avoc.
        /// </summary>
        public static event EventHandler<AvocPictureModeChangedEventArgs> PictureModeChanged { add => pictureMode.Add(value); remove => pictureMode.Remove(value); }
        public static event EventHandler<AvocSoundModeChangedEventArgs> SoundModeChanged { add => soundMode.Add(value); remove => soundMode.Remove(value); }
        public static event EventHandler<AvocGameItemChangedEventArgs> GameItemChanged { add => gameItem.Add(value); remove => gameItem.Remove(value); }
        public static event EventHandler<AvocPictureSettingPeriodEventArgs> PictureSettingPeriod { add => pictureSettingPeriod.Add(value); remove => pictureSettingPeriod.Remove(value); }
        public static event EventHandler<AvocAiAudioSceneBasedEventArgs> AiAudioSceneBased { add => aiAudioSceneBased.Add(value); remove => aiAudioSceneBased.Remove(value); }
        public static event EventHandler<AvocAiTechIlluminationStatusEventArgs> AiTechIlluminationStatus { add => aiTechIllumination.Add(value); remove => aiTechIllumination.Remove(value); }
        public static event EventHandler<AvocHdrModeChangedEventArgs> HdrModeChanged { add => hdrMode.Add(value); remove => hdrMode.Remove(value); }
        public static event EventHandler<AvocFmmSignalStatusEventArgs> FmmSignalStatus { add => fmmSignal.Add(value); remove => fmmSignal.Remove(value); }

        /// <summary>
        /// One avoc signal and its handlers: registered with avoc while it has a handler, and each
        /// signal raised as an event with the setting's new value.
        /// </summary>
        private sealed class Signal<T> where T : AvocEventArgs, new()
        {
            private readonly string name;
            /// <summary>
            /// Kept in a field for as long as the Signal lives, which is the whole process, so the
            /// garbage collector can't collect the delegate while avoc still holds a pointer to it.
            /// </summary>
            private readonly AvocCallback callback;
            private EventHandler<T> handlers;
            private long id;

            internal Signal(string name)
            {
                this.name = name;
                callback = OnSignal;
            }

            internal void Add(EventHandler<T> handler)
            {
                // Locks on the signal itself, so concurrent Add and Remove calls can't register
                // twice or leave a registration behind.
                lock (this)
                {
                    if (handlers == null)
                    {
                        // The returned id is kept for unregistering. User data is always zero,
                        // because the callback already reaches this Signal through the delegate's
                        // target.
                        id = global::Interop.Avocd.avoc_register_callback_id(name, callback, IntPtr.Zero);
                    }
                    handlers += handler;
                }
            }

            internal void Remove(EventHandler<T> handler)
            {
                lock (this)
                {
                    handlers -= handler;
                    // Unregisters once the last handler is gone. id is reset to 0 afterwards, so a
                    // further Remove with no registration does nothing natively.
                    if (handlers == null && id != 0)
                    {
                        global::Interop.Avocd.avoc_unregister_callback_id(id);
                        id = 0;
                    }
                }
            }

            private void OnSignal(int option, IntPtr userData)
            {
                // Runs on the thread avoc calls back on, outside the lock. The handler list is
                // read once, and that copy is invoked. The sender is null because the events are
                // static.
                handlers?.Invoke(null, new T { Option = option });
            }
        }
    }

    /// <summary>A changed avoc setting: its new value.</summary>
    public class AvocEventArgs : EventArgs
    {
        /// <summary>
        /// The setter is internal, so only a Signal fills in the value, from the callback's option.
        /// </summary>
        public int Option { get; internal set; }
    }

    /// <summary>
    /// Each subclass only gives its event a distinct type; the value itself is always in Option.
    /// </summary>
    public class AvocPictureModeChangedEventArgs : AvocEventArgs
    {
    }

    public class AvocSoundModeChangedEventArgs : AvocEventArgs
    {
    }

    public class AvocGameItemChangedEventArgs : AvocEventArgs
    {
    }

    public class AvocPictureSettingPeriodEventArgs : AvocEventArgs
    {
    }

    public class AvocAiAudioSceneBasedEventArgs : AvocEventArgs
    {
    }

    public class AvocAiTechIlluminationStatusEventArgs : AvocEventArgs
    {
    }

    public class AvocHdrModeChangedEventArgs : AvocEventArgs
    {
    }

    public class AvocFmmSignalStatusEventArgs : AvocEventArgs
    {
    }
}
