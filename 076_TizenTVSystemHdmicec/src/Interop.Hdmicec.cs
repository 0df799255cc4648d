/*
 * Declares the entry points of libhdmicec.so: device counts, names and types by index, logical
 * address or HDMI port; the active source; the AV receiver's power, availability and multi-view
 * control; key forwarding; and signal subscription. Nearly every call returns an int status, and
 * results come back through out parameters. Wrappers call these directly, and the declarations
 * here only fix how arguments are marshalled.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// The one library name used by every DllImport below. It is resolved on the first call,
        /// not when the assembly loads, so a missing library surfaces as DllNotFoundException at
        /// first use.
        /// </summary>
        public const string Hdmicec = "libhdmicec.so";
    }

    /// <summary>
    /// The HDMI-CEC service's client library: the CEC devices on the TV's HDMI ports and the AV
    /// receiver (audio system) among them. Strings handed out by the library are malloc'ed and freed
    /// by the marshaller.
    /// </summary>
    internal static partial class Hdmicec
    {
        /// <summary>
        /// A delegate passed to cec_subscribe_signal must be kept referenced by the caller for as
        /// long as it is subscribed, or the garbage collector may collect it while native code can
        /// still call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void cec_signal_handler_cb(int signal_id, IntPtr data, IntPtr user_data);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_subscribe_signal(int signal_id, cec_signal_handler_cb callback, IntPtr user_data);

        /// <summary>
        /// Takes only the signal id, not the callback, so unsubscribing drops whatever handler is
        /// subscribed for that id.
        /// </summary>
        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_unsubscribe_signal(int signal_id);

        [DllImport(Libraries.Hdmicec)]
        internal static extern void cec_init_proxy();

        [DllImport(Libraries.Hdmicec)]
        internal static extern void cec_close_proxy();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_check_status(int status);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_send_key_to_hdmicec(int key);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_release_key_to_hdmicec(int key);

        /// <summary>
        /// Takes a raw pointer rather than a string, so the caller marshals the key name itself and
        /// owns and frees that memory.
        /// </summary>
        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_check_remocon_key(IntPtr key_name);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_device_count(int is_receiver_included, out int device_count);

        /// <summary>
        /// When the library leaves the native pointer null, the out string comes back null, not
        /// empty.
        /// </summary>
        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_device_name(int device_index, out string device_name);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_device_port_num(int device_index, out int device_port_num);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_active_device_name(out string active_device_name);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_device_name_by_logical_address(int logical_address, out string device_name);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_device_type(int device_index, out string device_type);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_is_tuner_device();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_is_active_source(int device_index);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_has_active_source();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_active_source();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_is_only_receiver_connected(int hdmi_port);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_is_receiver_available();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_toggle_receiver();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_receiver_on();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_receiver_off();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_start_device_searching();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_stop_device_searching();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_is_volume_control_enable();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_send_routing_change(int from_source, int to_source);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_is_enable();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_enable(int is_enable);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_determine();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_receiver_power_status();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_sound_mode(int mode);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_is_receiver_same_vender();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_receiver_power_onoff(int onoff);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_factory_test_start();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_has_tuner();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_tuner_device_port();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_send_receiver_option_data(int param1, int param2, int param3, int param4, int param5, int size);

        /// <summary>
        /// Three results come back together through out parameters; the int return is the only
        /// status.
        /// </summary>
        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_device_info_by_hdmi_port(int hdmi_port, out string device_name, out int logical_address, out int vendor_para);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_give_osd_name();

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_device_power_status_by_hdmi_port(int hdmi_port);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_device_stream_path_by_hdmi_port(int hdmi_port);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_get_receiver_info_data(out string model_name, out string icon_path);

        /// <summary>
        /// The string argument is passed as a null-terminated UTF-8 copy, the default Ansi
        /// marshalling on Linux, and is valid only for the call.
        /// </summary>
        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_receiver_on_in_multi_view(string vsId);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_set_receiver_off_in_multi_view(string vsId);

        [DllImport(Libraries.Hdmicec)]
        internal static extern int cec_check_receiver_availability_in_multiview(string vsId);
    }
}
