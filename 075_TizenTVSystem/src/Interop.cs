/*
 * Declares the managed entry points into the TV platform's native C libraries through P/Invoke,
 * with one nested static class per library and the library file names gathered in Libraries so
 * each DllImport names a shared constant. Callers pass enums, opaque handles, strings and
 * delegates from the Tizen.TV.System namespaces, and the marshaler hands them to native code by
 * position. Each signature's parameter order, value widths and calling convention must therefore
 * match the native function exactly. Native results come back as status codes, out parameters or
 * raw pointers. Three helpers near the end copy raw pointers into managed structs or arrays, and
 * Libc.Free and CommonBridge.free_native_data take pointers for release. Callbacks are registered
 * either as typed delegates, which the marshaler wraps in a native function pointer, or as raw
 * IntPtr function pointers that the caller prepares itself.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds no state: its members are library name constants, static extern declarations, delegate and
/// struct types, and stateless helpers that copy data out of native memory.
/// </summary>
internal static class Interop
{
    /// <summary>
    /// Library names used by the DllImport attributes below. Entries written as absolute paths with
    /// a version suffix load exactly that file, while bare names such as libvconf.so.0 or libc.so.6
    /// are resolved through the platform's normal library search. Changing a constant rebinds every
    /// declaration that refers to it, so the new library must export every symbol those
    /// declarations name.
    /// </summary>
    internal static class Libraries
    {
        public const string SystemInfo = "/usr/lib/libcapi-system-info.so.0";
        public const string Capture = "/usr/lib/libdisplay-capture-api.so.0.0";
        public const string libavoc = "/usr/lib/libavoc.so";
        public const string libavoc_ubd = "libavoc-ubd.so";
        public const string Feedback = "/usr/lib/libfeedback.so.0";
        public const string Deviced = "/usr/lib/libdeviced.so.1";
        public const string RuntimeInfo = "/usr/lib/libcapi-system-runtime-info.so.0";
        public const string SystemSettings = "/usr/lib/libcapi-system-system-settings.so.0";
        public const string UsbDevice = "/usr/lib/libcapi-system-usbdevice.so";
        public const string CommonBridge = "libdotnet-native-bridge.so";
        public const string Vconf = "libvconf.so.0";
        public const string SysEvent = "libcapi-sys-event.so";
        public const string DisplayRotator = "libcapi-system-display-rotator.so.0";
        public const string Sensor = "libcapi-system-sensor.so.0";
        public const string Libc = "libc.so.6";
        public const string RscManager = "libtv-resource-manager.so.1";
        public const string KeyLockControl = "libkey-lock-control.so";
        public const string RscCenter = "libresource-center-api.so.0";
        public const string Lwipc = "liblwipc.so";
        public const string ScreenManager = "libscreen-manager.so";
    }

    /// <summary>
    /// EntryPoint maps the managed name WaitEvent to the native symbol, so the managed name can be
    /// changed freely but the EntryPoint string cannot.
    /// </summary>
    internal static class Lwipc
    {
        /// <summary>
        /// Waits up to timeoutMs for the event at path to be signalled: 0 once it is, 258 when the
        /// time runs out, a negative error otherwise.
        /// </summary>
        [DllImport(Libraries.Lwipc, EntryPoint = "lwipc_wait_event", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int WaitEvent(string path, uint timeoutMs);
    }

    /// <summary>
    /// Ambient and lifestyle screen bindings. The enum arguments are passed as their underlying
    /// integer values, so their numeric members must line up with the native constants. Each call
    /// returns a raw int status that is handed back unconverted.
    /// </summary>
    internal static class ScreenManager
    {
        /// <summary>
        /// Signature that native code calls when the mobile detection state changes: state arrives
        /// as a plain int, and userData carries back the pointer given at subscription. The Cdecl
        /// attribute makes the thunk the marshaler builds for this delegate use the C calling
        /// convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void MobileDetectionCb(int state, IntPtr userData);

        [DllImport(Libraries.ScreenManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int screen_manager_set_ambient_screen_state(
            Tizen.TV.System.Screen.ScreenManagerAmbientScreenState state, Tizen.TV.System.Screen.ScreenManagerLifestyleAppType appType);

        /// <summary>
        /// The out enum holds a usable value only when the returned status reports success, so
        /// check the int result before reading state.
        /// </summary>
        [DllImport(Libraries.ScreenManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int screen_manager_get_ambient_screen_state(out Tizen.TV.System.Screen.ScreenManagerAmbientScreenState state);

        /// <summary>
        /// on comes before appType here, while the ambient picture setter below puts appType first;
        /// P/Invoke passes arguments by position, so each order must match its own native
        /// prototype.
        /// </summary>
        [DllImport(Libraries.ScreenManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int screen_manager_set_auto_brightness_setting_value(
            bool on, Tizen.TV.System.Screen.ScreenManagerLifestyleAppType appType);

        /// <summary>
        /// value is a plain int whose meaning depends on the chosen setting; no range is checked on
        /// the managed side.
        /// </summary>
        [DllImport(Libraries.ScreenManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int screen_manager_set_ambient_picture_setting_value(
            Tizen.TV.System.Screen.ScreenManagerLifestyleAppType appType, Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting setting, int value);

        [DllImport(Libraries.ScreenManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int screen_manager_set_auto_power_control(bool on);

        /// <summary>
        /// result is a bool passed under default P/Invoke marshaling, a 4-byte integer that is 1
        /// for true and 0 for false.
        /// </summary>
        [DllImport(Libraries.ScreenManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int screen_manager_set_ambient_notification_result(bool result);

        /// <summary>
        /// The delegate must stay referenced while it is subscribed, and the same instance be given
        /// to the unsubscribe call.
        /// </summary>
        [DllImport(Libraries.ScreenManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int screen_manager_subscribe_mobile_detection_state_changed(MobileDetectionCb cb, IntPtr userData);

        /// <summary>
        /// Only the delegate identifies the subscription here. Each delegate instance gets its own
        /// marshaled function pointer, so a new instance wrapping the same method would present a
        /// different pointer than the one subscribed.
        /// </summary>
        [DllImport(Libraries.ScreenManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int screen_manager_unsubscribe_mobile_detection_state_changed(MobileDetectionCb cb);
    }

    /// <summary>
    /// Takes and returns nothing, so the only way to observe its effect is on the native side.
    /// </summary>
    internal static class SystemInfoDebug
    {
        [DllImport(Libraries.SystemInfo)]
        internal static extern void system_info_debug();
    }

    /// <summary>
    /// These declarations set no CallingConvention, so they use the default, Winapi, which on Linux
    /// resolves to the same C convention the Cdecl-marked bindings use. Each returns an Int32
    /// status and delivers the requested value through its out parameter, which holds a usable
    /// value only when the status reports success.
    /// </summary>
    internal static class SystemInfo
    {
        /// <summary>
        /// String keys use the default ANSI character set, which on Linux marshals them as
        /// null-terminated UTF-8; a null key is passed as a null pointer. The out Boolean is read
        /// back as a 4-byte integer under default bool marshaling.
        /// </summary>
        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_platform_bool(
            String Key, out Boolean value);

        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_platform_int(
            String Key, out Int32 value);

        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_platform_double(
            String Key, out Double value);

        /// <summary>
        /// For an out String the marshaler copies the native char* into a new managed string and
        /// then frees the native buffer with the CoTaskMem allocator, which on Unix is the C free.
        /// The native side must therefore return heap memory that it does not free itself, and the
        /// caller never sees the raw pointer.
        /// </summary>
        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_platform_string(
            String Key, out String value);

        /// <summary>
        /// The custom_* group takes the same key and out-value shapes as the platform_* group
        /// above; only the native function being called differs.
        /// </summary>
        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_custom_bool(
            String Key, out Boolean value);

        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_custom_int(
            String Key, out Int32 value);

        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_custom_double(
            String Key, out Double value);

        /// <summary>
        /// Although declared public, this is reachable only where Interop.SystemInfo is, because
        /// accessibility is capped by the internal containing classes. in_Key and the out string
        /// are marshaled exactly like the Key and value of the other string getter.
        /// </summary>
        [DllImport(Libraries.SystemInfo)]
        public static extern Int32 system_info_get_custom_string(
            String in_Key, out String value);

        /// <summary>
        /// Keys here are SystemInfoKeye enum values passed as their underlying integers rather than
        /// as strings, so adding or reordering enum members changes which native key each member
        /// reads.
        /// </summary>
        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_value_int(
            Tizen.TV.System.Config.SystemInfoKeye Key, out Int32 value);

        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_value_bool(
            Tizen.TV.System.Config.SystemInfoKeye Key, out Boolean value);

        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_value_double(
            Tizen.TV.System.Config.SystemInfoKeye Key, out Double value);

        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_value_string(
            Tizen.TV.System.Config.SystemInfoKeye Key, out String value);

        /// <summary>
        /// The out struct is copied back field by field according to its own declared layout, so
        /// that layout must match the native type the function fills in.
        /// </summary>
        [DllImport(Libraries.SystemInfo)]
        internal static extern Int32 system_info_get_value_int_array(
            Tizen.TV.System.Config.SystemInfoKeye Key,
            out Tizen.TV.System.Config.system_info_value_array value);
    }

    /// <summary>
    /// Picture, sound and game setting bindings. Return types are mixed: some functions return
    /// avoc_error_e, others a raw int that the caller has to interpret. Two save-type enums appear,
    /// LibavocOriginEnum.avoc_save_type_e and, from the dynamic contrast bindings on,
    /// LibavocEnum.AvocSaveTypee; both are passed as integers, so they work only where their
    /// numeric values agree with the native constants.
    /// </summary>
    internal static class Avocd
    {
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_set_welcome_mode(
            Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_setting_on_off_e on_off);

        /// <summary>
        /// desktop_id selects the target and save_type is passed through unchanged. mode is written
        /// by native code, so check the int result before using it.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_picture_mode(int desktop_id,
                    out Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee mode,
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// The setter takes the same LibavocEnum picture mode type that the getter returns, so a
        /// value read back can be passed in again directly.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_picture_mode(int desktop_id,
                    Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee mode,
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Unlike the picture mode pair, save_type comes before the out mode here. Arguments are
        /// passed by position, so this order must stay as the native prototype declares it.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_game_mode(int desktop_id,
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type,
                    out Tizen.TV.System.Avoc.LibavocEnum.AvocGameModee mode);

        /// <summary>
        /// The setter takes LibavocOriginEnum.avoc_game_mode_e while the getter above returns
        /// LibavocEnum.AvocGameModee, so a value read back must be converted before it is passed in
        /// again.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_game_mode(int desktop_id,
                Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type,
                Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_game_mode_e mode);

        /// <summary>
        /// Setters in this group take the LibavocOriginEnum on/off type, whereas the matching
        /// getters report through LibavocEnum.AvocSettingOnOffe, so a round trip crosses two enum
        /// types.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_set_game_boost(
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_setting_on_off_e on_off,
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// This getter takes no save_type, while avoc_get_game_surround_sound below does, so the
        /// two getters differ in shape even though they report the same kind of value.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_get_game_boost(
            out Tizen.TV.System.Avoc.LibavocEnum.AvocSettingOnOffe on_off);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_set_game_surround_sound(
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_setting_on_off_e on_off,
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_get_game_surround_sound(
                    out Tizen.TV.System.Avoc.LibavocEnum.AvocSettingOnOffe on_off,
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// The sound mode setter takes LibavocOriginEnum.avoc_audio_sound_mode_e and the getter
        /// returns LibavocEnum.AvocAudioSoundModee, so again two enum types meet in one setting.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_sound_mode(
                Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_audio_sound_mode_e mode,
                Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_sound_mode(
                    out Tizen.TV.System.Avoc.LibavocEnum.AvocAudioSoundModee mode,
                    Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_set_senior_mode(
            Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_setting_on_off_e on_off);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_get_senior_mode(
            out Tizen.TV.System.Avoc.LibavocEnum.AvocSettingOnOffe on_off);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_get_hdr_status(
            out Tizen.TV.System.Avoc.LibavocEnum.AvocSettingOnOffe on_off);

        /// <summary>
        /// Both registration variants take the signal name as a UTF-8 string, an AvocCallback
        /// delegate and an opaque data pointer, and both return a 64-bit long. The delegate becomes
        /// a native function pointer that stays valid only while the managed delegate is reachable,
        /// so the caller must keep a reference to it for as long as the registration lasts.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern long avoc_register_callback_id(
            String signalName, Tizen.TV.System.Avoc.Avocd.AvocCallback callback, IntPtr data);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern long avoc_register_callback(
            String signalName, Tizen.TV.System.Avoc.Avocd.AvocCallback callback, IntPtr data);

        /// <summary>
        /// Two declarations named avoc_unregister_callback_id exist. Both bind to the same native
        /// symbol and differ only in the argument type, long here and IntPtr further down, and in
        /// whether a result is read back.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void avoc_unregister_callback_id(long id);

        /// <summary>
        /// The avoc_check_* functions report only through their return value; none of them has an
        /// out parameter. Some return avoc_error_e and others a raw int.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_check_senior_mode();

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_check_picture_mode(int desktop_id);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_check_picture_mode_by_mode(
                    int desktop_id, Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee mode);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_game_mode(int desktop_id);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_game_boost();

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_game_surround_sound();

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_check_sound_mode();

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_check_sound_mode_by_mode(
            Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_audio_sound_mode_e mode);

        /// <summary>
        /// This overload passes a pointer-sized argument and reads the result as
        /// LibavocEnum.AvocErrore, while the overload above passes a long and discards any result.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocEnum.AvocErrore avoc_unregister_callback_id(
            IntPtr data);

        /// <summary>
        /// The out struct is filled in by native code and copied back according to
        /// AvocColorSensorInfos' own layout.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_sensor_info(
            out Tizen.TV.System.Avoc.LibavocEnum.AvocColorSensorInfos colorSensor);

        /// <summary>
        /// condition and val are plain ints with no enum type, so their meaning rests entirely on
        /// the values the caller passes.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_art_mode_condition(int condition, int val);

        /// <summary>
        /// info selects what is read and val receives it; val holds a usable value only when the
        /// int result reports success.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_sensor_data(
            int info, out int val);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_color_tone(int desktop_id);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_color_tone_mode(
            int desktop_id, Tizen.TV.System.Avoc.LibavocEnum.AvocColorToneModee mode);

        /// <summary>
        /// The color tone setter and getter share LibavocEnum.AvocColorToneModee, so a value read
        /// back can be passed in again directly.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_tone_mode(int desktop_id,
            Tizen.TV.System.Avoc.LibavocEnum.AvocColorToneModee mode,
            Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_tone_mode(
            int desktop_id, out Tizen.TV.System.Avoc.LibavocEnum.AvocColorToneModee mode,
            Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_auto_motion_plus(int desktop_id);

        /// <summary>
        /// The auto motion setter and getter share one enum type and place save_type last, the same
        /// way the picture mode pair does.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_auto_motion_plus(int desktop_id,
            Tizen.TV.System.Avoc.LibavocEnum.AvocAutoMotionPluse motion,
            Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_auto_motion_plus(int desktop_id,
            out Tizen.TV.System.Avoc.LibavocEnum.AvocAutoMotionPluse motion,
            Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// The audio format bindings take no desktop_id or save_type; the check call asks about one
        /// format, and the getter and setter use the same enum.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_audio_format(
            Tizen.TV.System.Avoc.LibavocEnum.AvocAudioFormate audio_format);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_audio_format(
            out Tizen.TV.System.Avoc.LibavocEnum.AvocAudioFormate audio_format);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_audio_format(
            Tizen.TV.System.Avoc.LibavocEnum.AvocAudioFormate audio_format);

        /// <summary>
        /// On and off are plain ints here rather than the on/off enum used by the senior and game
        /// settings, and the getter below returns the same plain int through its out parameter.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_set_ai_illumination(
            int onOff, Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_get_ai_illumination(
            out int onOff);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_check_ai_illumination();

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_set_ai_audio_scene_based(
            int onOff, Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_save_type_e save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_get_ai_audio_scene_based(
            out int onOff);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_check_ai_audio_scene_based();

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_get_hdr_type(
            out Tizen.TV.System.Avoc.LibavocEnum.AvocHDRTypee hdrType);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_dynamic_contrast(int desktop_id);

        /// <summary>
        /// From here on the setters and getters use LibavocEnum.AvocSaveTypee instead of the
        /// LibavocOriginEnum save type used above.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_dynamic_contrast(
            int desktop_id,
            Tizen.TV.System.Avoc.LibavocEnum.AvocDynamicContrastTypee value,
            Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_dynamic_contrast(
            int desktop_id,
            out Tizen.TV.System.Avoc.LibavocEnum.AvocDynamicContrastTypee value,
            Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_color_space(int desktop_id);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_space(
            int desktop_id,
            Tizen.TV.System.Avoc.LibavocEnum.AvocColorSpaceTypee space,
            Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_space(
            int desktop_id,
            out Tizen.TV.System.Avoc.LibavocEnum.AvocColorSpaceTypee space,
            Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_auto_volume(
            Tizen.TV.System.Avoc.LibavocEnum.AvocAutoVolumeTypee mode,
            Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_auto_volume(
            out Tizen.TV.System.Avoc.LibavocEnum.AvocAutoVolumeTypee mode,
            Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee save_type);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_fmm_signal_status(
            out int status);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_mlv_pre_focus_init(int vsinfo);

        /// <summary>
        /// The setter takes the mix type and an int on/off value, and the getter returns both
        /// through two out parameters written by native code.
        /// </summary>
        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_set_audio_dedicated_mixing(
            Tizen.TV.System.Avoc.LibavocEnum.AvocDedicatedMixTypee type,
            int onoff);

        [DllImport(Libraries.libavoc, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Avoc.LibavocOriginEnum.avoc_error_e avoc_get_audio_dedicated_mixing(
            out Tizen.TV.System.Avoc.LibavocEnum.AvocDedicatedMixTypee type,
            out int onoff);
    }

    /// <summary>
    /// No CallingConvention is set, so the platform default applies, as it does for SystemInfo. The
    /// function returns nothing, so a failed release cannot be detected from managed code.
    /// </summary>
    internal static class CommonBridge
    {
        [DllImport(Libraries.CommonBridge)]
        internal static extern void free_native_data(IntPtr data);
    }

    /// <summary>
    /// This call is bound from Libraries.UsbDevice rather than from a separate storage library; its
    /// int result is the native status.
    /// </summary>
    internal static class InternalStorage
    {
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int internal_storage_clean_up_unnecessary_files();
    }

    /// <summary>
    /// USB and mass storage bindings built around an opaque usb_device pointer. The getters take
    /// that pointer and return ints, enums, or char* results as IntPtr. Callbacks are passed as raw
    /// function pointers together with a user_data pointer, so the caller must create those
    /// pointers and keep whatever backs them alive while they are registered.
    /// </summary>
    internal static class UsbDevice
    {
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void free_usb_device_h(IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_init();

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_device_fini();

        /// <summary>
        /// Two registration styles exist: usb_set_connected_cb, whose matching unset call takes no
        /// argument, and usb_register_connected_cb, whose matching unregister call names the
        /// callback pointer to remove.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_set_connected_cb(
            IntPtr callback, IntPtr user_data);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_unset_connected_cb();

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_register_connected_cb(
            IntPtr callback, IntPtr user_data);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_unregister_connected_cb(
            IntPtr callback);

        /// <summary>
        /// foreach_cb is a raw function pointer that native code calls; user_data is passed through
        /// to it untouched.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_foreach(
            IntPtr foreach_cb, IntPtr user_data);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.FsTypeE usb_mass_storage_get_filesystem_type(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.DiskTypeE usb_mass_storage_get_disk_type(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.UsbMassStorageStateE usb_mass_storage_state(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_unmount(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_mount(
            IntPtr usb_device);

        /// <summary>
        /// mount_cb and user_data are raw pointers that must stay valid until native code is
        /// finished with them. The int result comes back when this call returns, separately from
        /// any later call of mount_cb.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_mount_async(
            IntPtr usb_device, IntPtr mount_cb, IntPtr user_data);

        /// <summary>
        /// fstype is passed as the FsTypeE integer value; format_cb and user_data follow the same
        /// raw pointer rules as the async mount.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_format_async(
            IntPtr usb_device, Tizen.TV.System.Manager.FsTypeE fstype,
            IntPtr format_cb, IntPtr user_data);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_mass_storage_check_filesystem(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.UsbClassE usb_device_get_class(
            IntPtr usb_device);

        /// <summary>
        /// These integer getters return the value itself, with no separate status code, so the
        /// caller cannot tell a failure from a real value of the same number.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_get_sub_class(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_get_protocol(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_get_vendor_id(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_get_product_id(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_get_bus(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_get_address(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_get_number(
            IntPtr usb_device);

        /// <summary>
        /// The string getters return char* as IntPtr, so the marshaler neither converts nor frees
        /// them. The caller reads the text with a Marshal.PtrToString* call and must check for a
        /// zero pointer first.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_manufacturer(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_product(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_devname(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_devpath(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_mountpath(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_serial(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_partlabel(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_model(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_device_id(
            IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_get_connected_device_number(
            Tizen.TV.System.Manager.UsbClassE type);

        /// <summary>
        /// list is passed by value as a raw pointer, so the marshaler copies nothing back; the
        /// caller supplies any storage the native side fills in. usb_device_free_device_list takes
        /// a list pointer of the same kind.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int usb_device_get_device_list(
            Tizen.TV.System.Manager.UsbClassE type, IntPtr list);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_device_free_device_list(
            IntPtr list);

        /// <summary>
        /// The list cursor calls take the list and a device pointer and return an Int32 status.
        /// Because device is a raw IntPtr, the marshaler neither allocates storage for it nor
        /// copies a result back; the caller provides both.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_list_get_next(IntPtr list, IntPtr device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_list_get_prev(IntPtr list, IntPtr device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_list_get_first(IntPtr list, IntPtr device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_list_get_last(IntPtr list, IntPtr device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_list_get_count(IntPtr list);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_device_get_port(IntPtr usb_device);

        /// <summary>
        /// The result is a raw pointer that the marshaler does not interpret or free.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr usb_device_get_ports_all(IntPtr usb_device);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_disable();

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_ports_get_status();

        /// <summary>
        /// This registration pair takes a raw callback pointer like usb_register_connected_cb, and
        /// the unregister call identifies the registration by that same pointer.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_ports_status_register_connected_cb(
            IntPtr callback, IntPtr user_data);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void usb_ports_status_unregister_connected_cb(
            IntPtr callback);

        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 usb_enable();

        /// <summary>
        /// signal_id is also a raw pointer, so if the native side reports anything through it, the
        /// caller must pass valid storage.
        /// </summary>
        [DllImport(Libraries.UsbDevice, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 storage_subscribe_fstype_changed(
            IntPtr callback, IntPtr user_data, IntPtr signal_id);
    }
    /// <summary>
    /// Key-value configuration bindings keyed by strings, which are marshaled as UTF-8 on Linux.
    /// Every setter and getter returns an Int32 status, and every getter delivers its value through
    /// an out parameter except vconf_get_str, which returns the string pointer itself.
    /// </summary>
    internal static class Vconf
    {
        /// <summary>
        /// The VconfCallBack delegate becomes a native function pointer that is valid only while
        /// the delegate is reachable. vconf_ignore_key_changed takes the key and the callback, so
        /// the caller passes the same key and the same delegate instance it registered.
        /// </summary>
        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_notify_key_changed(
            string key, Tizen.TV.System.Vconf.VconfCallBack callback, IntPtr userData);

        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_ignore_key_changed(
            string key, Tizen.TV.System.Vconf.VconfCallBack callback);

        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_set_int(
                    String key, Int32 intval);

        /// <summary>
        /// boolval is passed as a 4-byte integer, 1 for true and 0 for false, under default bool
        /// marshaling; the bool getter reads it back at the same width.
        /// </summary>
        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_set_bool(
                    String key, Boolean boolval);

        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_set_dbl(
                    String key, Double dblval);

        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_set_str(
                    String key, String strval);

        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_get_int(
                    String key, out Int32 intval);

        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_get_bool(
                    String key, out Boolean boolval);

        [DllImport(Libraries.Vconf)]
        internal static extern Int32 vconf_get_dbl(
                    String key, out Double dblval);

        /// <summary>
        /// CharSet.Ansi applies to the key argument, which is marshaled as UTF-8 on Linux. The
        /// result is an IntPtr, so no managed string is built and the marshaler does not free the
        /// buffer; the caller must check for zero, convert it, and decide whether to release it.
        /// </summary>
        [DllImport(Libraries.Vconf, CharSet = CharSet.Ansi)]
        internal static extern IntPtr vconf_get_str(
                    String key);
    }

    /// <summary>
    /// EntryPoint maps the managed names to the native sys_event_* symbols. busType is a plain int
    /// and timeout an unsigned 32-bit value, both passed through unchanged.
    /// </summary>
    internal static class SysEvent
    {
        [DllImport(Libraries.SysEvent, EntryPoint = "sys_event_wait_for_dbus_ready", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 WaitForDbusReady(int busType, UInt32 timeout);

        [DllImport(Libraries.SysEvent, EntryPoint = "sys_event_is_dbus_ready", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int32 IsDbusReady(int busType);
    }

    /// <summary>
    /// Setters and getters keyed by the SystemSettingsKey enum, passed as its integer value. The
    /// changed callback is registered as a raw function pointer with user data, and the unset call
    /// takes only the key, so a registration is identified by key alone.
    /// </summary>
    internal static class SystemSettings
    {
        [DllImport(Libraries.SystemSettings, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_set_value_int(Tizen.TV.System.Information.SystemSettingsKey key, int value);

        [DllImport(Libraries.SystemSettings, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_get_value_int(Tizen.TV.System.Information.SystemSettingsKey key, out int value);

        [DllImport(Libraries.SystemSettings, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_set_value_bool(Tizen.TV.System.Information.SystemSettingsKey key, bool value);

        [DllImport(Libraries.SystemSettings, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_get_value_bool(Tizen.TV.System.Information.SystemSettingsKey key, out bool value);

        [DllImport(Libraries.SystemSettings, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_set_value_string(Tizen.TV.System.Information.SystemSettingsKey key, string value);

        /// <summary>
        /// The out string follows the marshaling rule described for SystemInfo: the native buffer
        /// is copied into a managed string and then freed by the marshaler.
        /// </summary>
        [DllImport(Libraries.SystemSettings, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_get_value_string(Tizen.TV.System.Information.SystemSettingsKey key, out string value);

        [DllImport(Libraries.SystemSettings, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_set_changed_cb(Tizen.TV.System.Information.SystemSettingsKey key, IntPtr callback, IntPtr userData);

        [DllImport(Libraries.SystemSettings, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int system_settings_unset_changed_cb(Tizen.TV.System.Information.SystemSettingsKey key);
    }

    /// <summary>
    /// Runtime queries keyed by RuntimeInfoKeyE. The changed callback uses the same raw-pointer,
    /// key-only registration scheme as SystemSettings.
    /// </summary>
    internal static class RuntimeInfo
    {
        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_value_int(Tizen.TV.System.Information.RuntimeInfoKeyE key, out int value);

        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_value_bool(Tizen.TV.System.Information.RuntimeInfoKeyE key, out bool value);

        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_value_double(Tizen.TV.System.Information.RuntimeInfoKeyE key, out double value);

        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_value_string(Tizen.TV.System.Information.RuntimeInfoKeyE key, out string value);

        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_set_changed_cb(Tizen.TV.System.Information.RuntimeInfoKeyE key, IntPtr callback, IntPtr user_data);

        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_unset_changed_cb(Tizen.TV.System.Information.RuntimeInfoKeyE key);

        /// <summary>
        /// info is a raw pointer, so the caller allocates memory large enough for the native result
        /// and reads it after the call.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_system_memory_info(IntPtr info);

        /// <summary>
        /// pid is an int array passed as a pointer to its first element, with its length given
        /// separately in size. size must not exceed pid.Length, because the native side receives
        /// only the pointer and the count. The result comes back as a raw pointer that the
        /// marshaler does not free.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_process_memory_info(int[] pid, int size, out IntPtr info);

        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_cpu_usage(IntPtr usage);

        /// <summary>
        /// This call uses the same pid array and size rules as the process memory query, with the
        /// usage result returned as a raw pointer.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_process_cpu_usage(int[] pid, int size, out IntPtr usage);

        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_processor_count(out int num_core);

        /// <summary>
        /// core_idx selects the processor, and cpu_freq is valid only when the int status reports
        /// success; the max-frequency query below follows the same shape.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_processor_current_frequency(int core_idx, out int cpu_freq);

        [DllImport(Libraries.RuntimeInfo, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_processor_max_frequency(int core_idx, out int cpu_freq);
    }

    /// <summary>
    /// Property queries on a sensor handle. Each returns an int status and writes a single value
    /// through its out parameter. EntryPoint maps each short managed name to its native sensor_*
    /// symbol.
    /// </summary>
    internal static class Sensor
    {
        /// <summary>
        /// The out string name is copied into a managed string and the native buffer freed by the
        /// marshaler, as with the other out string bindings.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_name", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetName(IntPtr sensorhandle, out string name);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_vendor", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetVendor(IntPtr sensorHandle, out string vendor);

        /// <summary>
        /// This static GetType takes two arguments, so it does not clash with the inherited
        /// parameterless object.GetType, and every call must supply both arguments.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetType(IntPtr sensorHandle, out Tizen.TV.System.Sensor.SensorType type);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_min_range", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetMinRange(IntPtr sensorHandle, out float minRange);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_max_range", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetMaxRange(IntPtr sensorHandle, out float maxRange);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_resolution", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetResolution(IntPtr sensorHandle, out float resolution);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_min_interval", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetMinInterval(IntPtr sensorHandle, out int minInterval);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_fifo_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetFifoCount(IntPtr sensorHandle, out int fifoCount);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_max_batch_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetMaxBatchCount(IntPtr sensorHandle, out int maxBatchCount);
    }

    /// <summary>
    /// Listener bindings. CreateListener turns a sensor handle into a listener handle, and every
    /// other call here takes that listener handle, ending with DestroyListener.
    /// </summary>
    internal static class SensorListener
    {
        /// <summary>
        /// eventData is a raw pointer to the native event; IntPtrToSensorEventStruct below copies
        /// such a pointer into a SensorEventStruct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SensorEventCallback(IntPtr sensorHandle, IntPtr eventData, IntPtr data);

        /// <summary>
        /// timestamp is an unsigned 64-bit value and accuracy an enum passed by its integer value;
        /// data returns the pointer given when the callback was set.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SensorAccuracyCallback(IntPtr sensorHandle, ulong timestamp, Tizen.TV.System.Sensor.SensorDataAccuracy accuracy, IntPtr data);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_create_listener", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CreateListener(IntPtr sensorHandle, out IntPtr listenerHandle);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_destroy_listener", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DestroyListener(IntPtr listenerHandle);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_start", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int StartListener(IntPtr listenerHandle);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_stop", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int StopListener(IntPtr listenerHandle);

        /// <summary>
        /// The delegate is converted to a native function pointer that stays valid only while the
        /// delegate is reachable, so keep it referenced until UnsetEventCallback has run.
        /// intervalMs is unsigned, so a negative value cannot be passed.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_event_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetEventCallback(IntPtr listenerHandle, uint intervalMs, SensorEventCallback callback, IntPtr data);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_unset_event_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnsetEventCallback(IntPtr listernerHandle);

        /// <summary>
        /// The accuracy callback obeys the same lifetime rule as the event callback and is cleared
        /// with UnsetAccuracyCallback.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_accuracy_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetAccuracyCallback(IntPtr listenerHandle, SensorAccuracyCallback callback, IntPtr data);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_unset_accuracy_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnsetAccuracyCallback(IntPtr listernerHandle);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_interval", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetInterval(IntPtr listenerHandle, uint intervalMs);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_max_batch_latency", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetMaxBatchLatency(IntPtr listenerHandle, uint maxBatchLatency);

        /// <summary>
        /// sensorAttribute is passed as its enum integer value; the getter returns the current
        /// setting through status.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_attribute_int", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetAttribute(IntPtr listenerHandle, Tizen.TV.System.Sensor.SensorAttribute sensorAttribute, int option);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_get_attribute_int", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetAttribute(IntPtr listenerHandle, Tizen.TV.System.Sensor.SensorAttribute sensorAttribute, out int status);
    }

    /// <summary>
    /// GetSensorList returns a list pointer together with its count, which is exactly the pair
    /// IntPtrToIntPtrArray takes to copy that many handles into a managed array.
    /// </summary>
    internal static class SensorManager
    {
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_is_supported", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SensorIsSupported(Tizen.TV.System.Sensor.SensorType type, out bool supported);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_default_sensor", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetDefaultSensor(Tizen.TV.System.Sensor.SensorType type, out IntPtr sensor);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_sensor_list", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetSensorList(Tizen.TV.System.Sensor.SensorType type, out IntPtr list, out int sensor_count);
    }

    /// <summary>
    /// Managed mirror of a sensor event, copied out of native memory with Marshal.PtrToStructure.
    /// Sequential layout keeps the declared field order, and the marshaler pads each field to its
    /// natural alignment, so timestamp starts on an 8-byte boundary.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SensorEventStruct
    {
        internal Tizen.TV.System.Sensor.SensorDataAccuracy accuracy;
        internal ulong timestamp;
        /// <summary>
        /// values always receives exactly 16 floats, whatever value_count holds, so any use of
        /// value_count as a loop bound has to be capped at 16.
        /// </summary>
        internal int value_count;
        /* In the sensor_event_s, values should be float *values.
         but this structure is converted from sensor_event_* at non-native case,
         value pointer has not valid value.*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal float[] values;
    }

    /// <summary>
    /// Feedback bindings: an initialize and a deinitialize call, play calls keyed by
    /// FeedbackPattern and optionally by FeedbackType, and a stop call, all returning an int
    /// status.
    /// </summary>
    internal static class Feedback
    {
        [DllImport(Libraries.Feedback, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int feedback_initialize();

        [DllImport(Libraries.Feedback, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int feedback_deinitialize();

        [DllImport(Libraries.Feedback, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int feedback_play(Tizen.TV.System.Manager.FeedbackPattern pattern);

        [DllImport(Libraries.Feedback, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int feedback_play_type(Tizen.TV.System.Manager.FeedbackType type, Tizen.TV.System.Manager.FeedbackPattern pattern);

        [DllImport(Libraries.Feedback, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int feedback_stop();

        /// <summary>
        /// status is a raw pointer, so the caller supplies storage for the answer and reads it
        /// after the call; the marshaler copies nothing back.
        /// </summary>
        [DllImport(Libraries.Feedback, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int feedback_is_supported_pattern(Tizen.TV.System.Manager.FeedbackType type, Tizen.TV.System.Manager.FeedbackPattern pattern, IntPtr status);
    }

    /// <summary>
    /// Display rotation bindings whose managed names EntryPoint maps to native display_rotator_*
    /// symbols.
    /// </summary>
    internal static class DisplayRotator
    {
        /// <summary>
        /// The bool this callback returns travels back to native code as a 4-byte integer under
        /// default marshaling.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool DisplayRotatorEventCallback(IntPtr eventData, IntPtr data);

        /// <summary>
        /// The bool result is read as a 4-byte value under default marshaling, unlike
        /// Deviced.check_wakeup_state, which asks for a one-byte I1 result.
        /// </summary>
        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_is_supported", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool IsSupported();

        /// <summary>
        /// status points to memory the caller allocates, at least Marshal.SizeOf of
        /// DisplayRotatorStatusStruct bytes; IntPtrToEventStruct can then read the filled-in struct
        /// from that pointer.
        /// </summary>
        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_get_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetStatus(IntPtr status);

        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_set_orientation", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetOrientation(int orientation);

        /// <summary>
        /// The callback is a typed delegate, and the remove call identifies it by that delegate, so
        /// the same instance must be kept referenced and passed back when it is removed.
        /// </summary>
        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_add_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int RegisterCallback(DisplayRotatorEventCallback callback, IntPtr data);

        [DllImport(Libraries.DisplayRotator, EntryPoint = "display_rotator_remove_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int UnRegisterCallback(DisplayRotatorEventCallback callback);
    }

    /// <summary>
    /// Sequential struct of two enums and a float angle, matched field by field when it is read
    /// from native memory. The Description attribute only attaches text metadata to the type and
    /// has no effect on marshaling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [System.ComponentModel.Description("@So : /usr/lib/libcapi-system-display-rotator.so.0" +
    "@Function : get_size_of_display_rotator_status_t")]
    internal struct DisplayRotatorStatusStruct
    {
        internal Tizen.TV.System.DisplayRotator.DisplayRotatorStatus status;
        internal Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation orientation;
        internal float angle;
    }

    /// <summary>
    /// Copies a DisplayRotatorStatusStruct out of native memory: PtrToStructure returns the struct
    /// boxed as object, and the cast unboxes it. The pointer must be non-zero, because a zero
    /// pointer makes PtrToStructure return null and the unboxing cast then throws
    /// NullReferenceException. The native memory is read but never freed here.
    /// </summary>
    internal static DisplayRotatorStatusStruct IntPtrToEventStruct(IntPtr unmanagedVariable)
    {
        DisplayRotatorStatusStruct returnValue;
        returnValue = (DisplayRotatorStatusStruct)Marshal.PtrToStructure(
            unmanagedVariable, typeof(DisplayRotatorStatusStruct));

        return returnValue;
    }

    /// <summary>
    /// Copies size pointer-sized values starting at unmanagedArray into a new managed array; for
    /// example, size 3 reads 3 × 8 = 24 bytes in a 64-bit process. A size of 0 gives an empty
    /// array, a negative size throws OverflowException when the array is allocated, and a zero
    /// source with a positive size makes Marshal.Copy throw. Only the handle values are copied, not
    /// what they point to.
    /// </summary>
    internal static IntPtr[] IntPtrToIntPtrArray(IntPtr unmanagedArray, int size)
    {
        IntPtr[] returnValue = new IntPtr[size];
        Marshal.Copy(unmanagedArray, returnValue, 0, size);

        return returnValue;
    }

    /// <summary>
    /// Follows the same unboxing pattern and non-zero pointer requirement as IntPtrToEventStruct.
    /// Each call allocates a fresh 16-element float array for values.
    /// </summary>
    internal static SensorEventStruct IntPtrToSensorEventStruct(IntPtr unmanagedVariable)
    {
        SensorEventStruct returnValue;
        returnValue = (SensorEventStruct)Marshal.PtrToStructure(
            unmanagedVariable, typeof(SensorEventStruct));

        return returnValue;
    }

    /// <summary>
    /// Power state bindings. Some subscriptions take raw IntPtr callbacks and others the typed
    /// PowerOffCb, PowerStateChangedCb or WakeUpCb delegates. For the typed ones, the unsubscribe
    /// call takes the delegate, so the same instance must stay referenced between subscribe and
    /// unsubscribe to keep its function pointer valid.
    /// </summary>
    internal static class Deviced
    {
        /* Power */
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool check_wakeup_state(
            Tizen.TV.System.Manager.PowerWakeupState state,
            Tizen.TV.System.Manager.PowerWakeupReason reason);

        /// <summary>
        /// Shared by the post_poweroff, poweroff_event and standby_event subscriptions. Each call
        /// receives an info pointer and the data pointer given at subscription, and returns an int
        /// to native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PowerOffCb(IntPtr info, IntPtr data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PowerStateChangedCb(IntPtr info, IntPtr data);
        /// <summary>
        /// Used by the early, pre, plain and post wakeup subscriptions; option arrives as a plain
        /// int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int WakeUpCb(int option, IntPtr data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_request_poweroff(int reason);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_request_reboot(int reason);

        /// <summary>
        /// This subscription takes a raw callback pointer, unlike the typed post_poweroff variant
        /// below, so the caller prepares the pointer and keeps its backing alive.
        /// </summary>
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_poweroff(IntPtr cb, IntPtr data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_poweroff(IntPtr cb);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_post_poweroff(PowerOffCb cb, IntPtr data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_post_poweroff(PowerOffCb cb);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_standby(IntPtr cb, IntPtr data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_standby(IntPtr cb);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_early_wakeup(WakeUpCb cb, IntPtr data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_early_wakeup(WakeUpCb cb);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_pre_wakeup(WakeUpCb cb, IntPtr data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_pre_wakeup(WakeUpCb cb);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_wakeup(WakeUpCb cb, IntPtr data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_wakeup(WakeUpCb cb);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_post_wakeup(WakeUpCb cb, IntPtr data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_post_wakeup(WakeUpCb cb);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_state_changed_event(
            PowerStateChangedCb cb, IntPtr user_data);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_state_changed_event(
            PowerStateChangedCb cb);

        /// <summary>
        /// force is a plain int rather than a bool, so whatever integer the caller passes reaches
        /// native code unchanged.
        /// </summary>
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_set_state(
            Tizen.TV.System.Manager.PowerState state, int force);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.PowerState device_power_get_state();

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.AmbientMode device_power_get_ambient_mode();

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.AmbientModeType device_power_get_ambient_mode_type();

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_get_ambient_type();

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_set_wakeup_reason(Tizen.TV.System.Manager.PowerWakeupReason reason);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.PowerWakeupReason device_power_get_wakeup_reason();

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_is_master_power_on();

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_get_wakeup_count();

        /// <summary>
        /// timeoutms is an int millisecond count. The lock and unlock calls and the lock count
        /// query all take the same PowerState value.
        /// </summary>
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_lock_state(Tizen.TV.System.Manager.PowerState powerState, int timeoutms);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unlock_state(Tizen.TV.System.Manager.PowerState powerState);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_get_lock_count(Tizen.TV.System.Manager.PowerState powerState);

        /// <summary>
        /// A second group of power requests and subscriptions without the device_ prefix, taking an
        /// int option or raw callback pointers.
        /// </summary>
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_request_poweroff(int option);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_request_restart(int option);

        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_subscribe_poweroff(IntPtr cb, IntPtr data);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_unsubscribe_poweroff(IntPtr cb);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_subscribe_standby(IntPtr cb, IntPtr data);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int power_unsubscribe_standby(IntPtr cb);

        /// <summary>
        /// onoff is a plain int, so the caller chooses its encoding.
        /// </summary>
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_set_screen_state(int onoff);

        /// <summary>
        /// The pre-state-changed pair takes the PowerStateChangedCb delegate and follows the same
        /// keep-alive and same-instance rules as the state-changed pair.
        /// </summary>
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_pre_state_changed_event(PowerStateChangedCb cb, IntPtr data);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_pre_state_changed_event(PowerStateChangedCb cb);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_poweroff_event(PowerOffCb cb, IntPtr data);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_poweroff_event(PowerOffCb cb);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_subscribe_standby_event(PowerOffCb cb, IntPtr data);
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int device_power_unsubscribe_standby_event(PowerOffCb cb);

        /// <summary>
        /// The boot mode is returned directly as an enum for the given wakeup reason, with no
        /// separate status code.
        /// </summary>
        [DllImport(Libraries.Deviced, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.Manager.PowerBootMode device_power_get_boot_mode(Tizen.TV.System.Manager.PowerWakeupReason reason);
    }

    /// <summary>
    /// No CallingConvention is set, so the platform default applies. appID and appInfo are strings
    /// marshaled as UTF-8 on Linux, and the two request calls share one signature.
    /// </summary>
    internal static class Capture
    {
        [DllImport(Libraries.Capture)]
        public static extern int dc_request_capture(Tizen.TV.System.Capture.AppType appType, Tizen.TV.System.Capture.CaptureMode captureMode, int width, int height, string appID, string appInfo);

        [DllImport(Libraries.Capture)]
        public static extern int dc_request_capture_sync(Tizen.TV.System.Capture.AppType appType, Tizen.TV.System.Capture.CaptureMode captureMode, int width, int height, string appID, string appInfo);

        /// <summary>
        /// requestedCaptureData is a raw pointer to a request block that the caller lays out and
        /// keeps valid for the duration of the call.
        /// </summary>
        [DllImport(Libraries.Capture)]
        public static extern int dc_request_capture_to_file_sync(IntPtr requestedCaptureData);
    }

    /// <summary>
    /// Zone and audio focus bindings. The zone list, the next-zone cursor, the zone id and app id
    /// queries, and the list release all pass raw pointers, so the caller owns any storage they
    /// write through.
    /// </summary>
    internal static class RscCenter
    {
        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_resource_policy(Tizen.TV.System.RscManCenter.rc_rsc_policy_e policy);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_audio_focus(int zone_id);

        /// <summary>
        /// zone_id holds a usable value only when the int status reports success.
        /// </summary>
        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_get_audio_focus(out int zone_id);

        /// <summary>
        /// zone_list is passed by value as a raw pointer, so the marshaler copies nothing back; the
        /// caller supplies the storage the native side fills in.
        /// </summary>
        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_get_zone_list(IntPtr zone_list);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_get_next_zone(IntPtr zone_list, IntPtr zone);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_get_zone_id(IntPtr zone, out int zone_id);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_free_zone_list(IntPtr zone_list);

        /// <summary>
        /// The app id comes back as a raw char* pointer that the marshaler neither converts nor
        /// frees.
        /// </summary>
        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rc_zone_get_app_id(IntPtr zone);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_app_zone_info(string app_id, int zone_id);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_set_pre_assigned_app_zone_info(string app_id, int zone_id);

        /// <summary>
        /// Both callback registrations here take raw function pointers with user data, and their
        /// unregister calls identify them by the same pointer.
        /// </summary>
        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_register_audio_focus_changed_callback(IntPtr callback, IntPtr user_data);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_unregister_audio_focus_changed_callback(IntPtr callback);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_switch_best_quality_zone(int cur_zone_id, int next_zone_id);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_register_best_quality_zone_switched_callback(IntPtr callback, IntPtr user_data);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_unregister_best_quality_zone_switched_callback(IntPtr callback);

        [DllImport(Libraries.RscCenter, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rc_restore_best_quality_zone();
    }

    /// <summary>
    /// Resource conflict and resource state bindings. Conflict details are read one field at a time
    /// from the rsc pointer handed to the conflict callback, and resource lists are walked with
    /// first and next calls on the list pointer.
    /// </summary>
    internal static class RscManager
    {
        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_subscribe_resource_conflict_event(IntPtr callback, IntPtr user_data);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_unsubscribe_resource_conflict_event(IntPtr callback);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_category_id(IntPtr rsc);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_device_id(IntPtr rsc);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_consumer_id(IntPtr rsc);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_multiview_zone_id_consumer(IntPtr rsc);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_conflict_get_multiview_zone_id_requester(IntPtr rsc);

        /// <summary>
        /// The result is an IntPtr, so CharSet does not produce a managed string here; the caller
        /// converts the pointer and must check it for zero first.
        /// </summary>
        [DllImport(Libraries.RscManager, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rm_conflict_get_app_id(IntPtr rsc);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_get_resource_state(int rsc_id, out Tizen.TV.System.RscMgr.RmResourceState state);

        /// <summary>
        /// The StateChangeCb delegate must stay referenced while it is subscribed, and
        /// unsubscribing needs the same category and the same delegate instance.
        /// </summary>
        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_subscribe_resource_state_change(Tizen.TV.System.RscMgr.RmRscCategory category, Tizen.TV.System.RscMgr.RscManager.StateChangeCb callback, IntPtr user_data);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_unsubscribe_resource_state_change(Tizen.TV.System.RscMgr.RmRscCategory category, Tizen.TV.System.RscMgr.RscManager.StateChangeCb callback);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_rsc_state_get_category(IntPtr state);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_rsc_state_get_device_id(IntPtr state);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_rsc_state_get_state(IntPtr state);

        /// <summary>
        /// The list pointer returned here is what rm_resource_list_get_first,
        /// rm_resource_list_get_next and rm_free_resource_list take.
        /// </summary>
        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_get_resource_list(
            Tizen.TV.System.RscMgr.RmRscCategory category, out IntPtr list);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void rm_free_resource_list(IntPtr list);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rm_resource_list_get_next(IntPtr list);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr rm_resource_list_get_first(IntPtr list);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rm_resource_get_id(IntPtr resource);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.RscMgr.RmResolution rm_resource_get_max_resolution(
            IntPtr resource);

        /// <summary>
        /// The bool result is read as a 4-byte value under default marshaling.
        /// </summary>
        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool rm_resource_support_overlay(IntPtr resource);

        [DllImport(Libraries.RscManager, CallingConvention = CallingConvention.Cdecl)]
        internal static extern Tizen.TV.System.RscMgr.RmSamplingFormat rm_resource_get_max_sampling_format(
            IntPtr resource);
    }

    /// <summary>
    /// onoff is passed as a string rather than a bool. The getter's out string is copied into a
    /// managed string and its native buffer freed by the marshaler.
    /// </summary>
    internal static class KeyLockControl
    {
        [DllImport(Libraries.KeyLockControl, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int KeyLock_setControl(
            Tizen.TV.System.KeyLockControlMan.KeyLockType_k type, string onoff);

        [DllImport(Libraries.KeyLockControl, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int KeyLock_getControl(
            Tizen.TV.System.KeyLockControlMan.KeyLockType_k type, out string onoff);
    }

    /// <summary>
    /// Binds the C library free under the managed name Free. Only memory from the C allocator may
    /// be passed, each pointer at most once, and never a buffer that the marshaler already released
    /// for an out string parameter.
    /// </summary>
    internal static class Libc
    {
        [DllImport(Libraries.Libc, EntryPoint = "free", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Free(IntPtr ptr);
    }
}
