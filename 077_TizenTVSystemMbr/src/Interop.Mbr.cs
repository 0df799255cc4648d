/*
 * Declares the entry points of libmbr.so: the current activity index, activity lookups by source,
 * key, IR and channel forwarding, power sync, activity removal and event callback registration.
 * The activity queries return IntPtr rather than string, so the runtime neither copies nor frees
 * the text; reading it is left to the wrapper.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Mbr;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        public const string Mbr = "libmbr.so";
    }

    /// <summary>
    /// The universal remote (MBR) service's client library. The CS_* queries hand back the activities
    /// as malloc'ed JSON text that the caller frees.
    /// </summary>
    internal static partial class Mbr
    {
        [DllImport(Libraries.Mbr)]
        internal static extern MbrActivityIndex mbr_get_activity_index();

        [DllImport(Libraries.Mbr)]
        internal static extern void mbr_set_activity_index(MbrActivityIndex index);

        [DllImport(Libraries.Mbr)]
        internal static extern IntPtr CS_mbr_get_activity_info();

        [DllImport(Libraries.Mbr)]
        internal static extern IntPtr CS_mbr_get_current_activity_info();

        [DllImport(Libraries.Mbr)]
        internal static extern IntPtr CS_mbr_get_activity_info_by_source(int sourceType);

        [DllImport(Libraries.Mbr)]
        internal static extern IntPtr CS_mbr_get_activity_info_by_source_for_stb(int sourceType);

        [DllImport(Libraries.Mbr)]
        internal static extern IntPtr CS_mbr_get_activity_info_for_last_stb();

        [DllImport(Libraries.Mbr)]
        internal static extern IntPtr CS_mbr_get_all_activity_info_by_source(int sourceType);

        /// <summary>
        /// bool returns use the default marshalling, a 4-byte BOOL where any non-zero value is
        /// true, so the native side must return an int-sized value.
        /// </summary>
        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_is_supported();

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_send_channel_number(int major, int minor);

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_send_channel_number_with_source_type(int major, int minor, int sourceType);

        /// <summary>
        /// bool arguments such as fromIR go out as 4-byte ints, 1 for true and 0 for false.
        /// </summary>
        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_send_key_index(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool fromIR);

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_send_key_index_to_activity(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool fromIR, MbrActivityIndex index);

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_is_supported_keycode(int keyCode);

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_is_supported_keycode_by_source(int keyCode, int sourceType);

        /// <summary>
        /// The callback delegate must stay referenced by the caller until it is unregistered, since
        /// native code keeps calling it.
        /// </summary>
        [DllImport(Libraries.Mbr)]
        internal static extern bool CS_mbr_register_event_callback(MBREventCallBack callback, IntPtr userData, ReceiveType receiveType);

        /// <summary>
        /// Takes the callback and user data again. A new delegate instance for the same method
        /// marshals to a different function pointer than the one registered.
        /// </summary>
        [DllImport(Libraries.Mbr)]
        internal static extern bool CS_mbr_unregister_event_callback(MBREventCallBack callback, IntPtr userData);

        [DllImport(Libraries.Mbr)]
        internal static extern void mbr_powersync(int sourceType);

        [DllImport(Libraries.Mbr)]
        internal static extern void CS_mbr_unit_test_init(MbrDeviceType deviceType, int sourceType);

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_is_input_source_valid(int sourceType);

        /// <summary>
        /// keyName is passed as a null-terminated UTF-8 copy that lasts only for the call.
        /// </summary>
        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_send_ir(string keyName, bool fromIR);

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_send_power_ir(bool opticalHTS);

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_mode();

        [DllImport(Libraries.Mbr)]
        internal static extern bool mbr_handled(string keyName);

        [DllImport(Libraries.Mbr)]
        internal static extern void mbr_remove_activity(MbrActivityIndex index);

        [DllImport(Libraries.Mbr)]
        internal static extern void mbr_remove_activity_all_by_source(int sourceType);

        [DllImport(Libraries.Mbr)]
        internal static extern void mbr_remove_all_activity();
    }
}
