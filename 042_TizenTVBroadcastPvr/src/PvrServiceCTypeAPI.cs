/*
 * Declares the native PVR entry points one to one, with no logic of its own. Callers receive
 * answers through ref parameters and check the int return. Most calls take an int handle from one
 * of the svc_pvr_get_handle variants, which svc_pvr_release_handle takes back. Storage calls take
 * a device handle from svc_pvr_get_device_list, and per-channel queries take a ulong service id.
 * Yes or no answers come back as a uint rather than a bool. The nested Internal class holds the
 * callback registrations, which take raw function pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using static Tizen.TV.Broadcast.Pvr.Types;

namespace Tizen.TV.Broadcast.Pvr
{
    /// <summary>
    /// The PVR service's C API: storage devices, recording, timeshift and playback of recordings.
    /// Each call returns 0 on success, otherwise a negative error value.
    /// </summary>
    internal static class PvrServiceCTypeAPI
    {
        /// <summary>
        /// Resolved by file name at the first call into any of these methods. If the library cannot
        /// be loaded, that call throws DllNotFoundException.
        /// </summary>
        internal const string Library = "libpvr-service.so";

        /// <summary>
        /// These declarations name no calling convention or CharSet, so the platform defaults apply
        /// to every call and string in this class.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_service_init();

        [DllImport(Library)]
        internal static extern int svc_pvr_service_destroy();

        /// <summary>
        /// The yes or no answer lands in result, while the int return reports only whether the
        /// query itself ran.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_is_need_performance_test(ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_start_performance_test(int devHandle);

        /// <summary>
        /// The PsResult is written in place for the device whose test
        /// svc_pvr_start_performance_test began.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_get_performance_test_result(int devHandle, ref PsResult result);

        [DllImport(Library)]
        internal static extern int svc_pvr_set_default_rec_device(int devHandle);

        [DllImport(Library)]
        internal static extern int svc_pvr_get_default_rec_device(ref int devHandle);

        /// <summary>
        /// The caller allocates deviceHandleList with size slots, and [Out] copies the written
        /// handles back. For example, size 8 with numOfItem 2 means only the first two entries hold
        /// handles.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_get_device_list([Out] int[] deviceHandleList, int size, ref int numOfItem);

        [DllImport(Library)]
        internal static extern int svc_pvr_get_device_info(int devHandle, ref PsDeviceInfo devInfo);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_available(ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_get_handle(ref int handle);

        /// <summary>
        /// [In, Out] passes the array's contents in both directions. size is its length, and count
        /// receives how many handles were filled.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_get_handle_for_record([In, Out] int[] handleList, int size, ref int count);

        [DllImport(Library)]
        internal static extern int svc_pvr_get_handle_for_playback(ref int handle);

        [DllImport(Library)]
        internal static extern int svc_pvr_release_handle(int handle);

        [DllImport(Library)]
        internal static extern int svc_pvr_play_pause(int handle);

        [DllImport(Library)]
        internal static extern int svc_pvr_step_frame(int handle);

        [DllImport(Library)]
        internal static extern int svc_pvr_play_resume(int handle);

        [DllImport(Library)]
        internal static extern int svc_pvr_play_forward(int handle, PsPlayForwardType forwardType);

        [DllImport(Library)]
        internal static extern int svc_pvr_play_rewind(int handle, PsPlayRewindType rewindType);

        [DllImport(Library)]
        internal static extern int svc_pvr_play_skip(int handle, PsPlaySkipType skipType, int skipPos, int rate);

        [DllImport(Library)]
        internal static extern int svc_pvr_play_start(int handle, string uri, int startPos);

        [DllImport(Library)]
        internal static extern int svc_pvr_play_stop(int handle);

        /// <summary>
        /// recordType is the same PsRecordType that svc_pvr_precheck_recording_available takes, so
        /// a caller can check a service and record type before starting.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_record_start(int handle, ulong serviceId, PsRecordType recordType);

        [DllImport(Library)]
        internal static extern int svc_pvr_record_stop(int handle);

        [DllImport(Library)]
        internal static extern int svc_pvr_switch_to_record(int handle, PsSwitchType switchType);

        [DllImport(Library)]
        internal static extern int svc_pvr_stop_pvr(int handle);

        /// <summary>
        /// One call gives three outputs: the state in result, and time and duration as longs for
        /// the same handle.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_get_progress(int handle, ref PsResult result, ref long time, ref long duration);

        [DllImport(Library)]
        internal static extern int svc_pvr_set_recording_duration(int handle, int duration);

        [DllImport(Library)]
        internal static extern int svc_pvr_get_recording_duration(int handle, ref int duration);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_ch_change_available_on_recording(ulong serviceId, ref uint result);

        /// <summary>
        /// No buffer size is passed, so the StringBuilder must be created with enough capacity
        /// before the call, because native code writes straight into its buffer.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_get_recording_uri(int handle, StringBuilder uri);

        /// <summary>
        /// The parameter named isTimeshift carries a PsRecordType, not a bool.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_precheck_recording_available(ulong serviceId, PsRecordType isTimeshift, ref PsResult result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_timeshifting(ulong serviceId, ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_recording(ulong serviceId, ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_timer_recording(ulong serviceId, ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_recording_now(ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_playing_multimedia(ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_get_max_recordable_time(ref int time);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_timeshifting_now(ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_source_change_available_on_recording(int sourceType, ref uint result);

        /// <summary>
        /// Same pattern as the handle list: the caller's array of size slots is filled, and count
        /// receives the number of service ids written.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_get_recording_service_id_list([In, Out] ulong[] serviceIdList, int size, ref int count);

        /// <summary>
        /// The file is named by path, and the PvrFileInfo struct is filled in place through ref.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_get_pvr_file_info(string filePath, ref PvrFileInfo pvrInfo);

        /// <summary>
        /// The outcome of the delete comes in result, separately from the int return of the call.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_delete_record_file(string filePath, ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_file_recorded_local(string filePath, ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_recording_file(string filePath, ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_support_pvr(ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_get_system_record_num(ref int count);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_this_whole_file_exceeded_retention_limit(string fileName, ref uint result);

        [DllImport(Library)]
        internal static extern int svc_pvr_is_thumbnail_valid(string fileName, int position, ref uint result);

        /// <summary>
        /// Two outputs come back together: the thumbnail type and a uint result.
        /// </summary>
        [DllImport(Library)]
        internal static extern int svc_pvr_get_ci_thumb_type(string fileName, ref PsPvrThumbType thumbType, ref uint result);

        /// <summary>
        /// The callback registrations take function pointers that the caller keeps alive.
        /// </summary>
        internal static class Internal
        {
            /// <summary>
            /// func is a raw pointer, such as one from Marshal.GetFunctionPointerForDelegate.
            /// userData is an opaque pointer handed to native code with it.
            /// </summary>
            [DllImport(Library)]
            internal static extern int svc_pvr_register_signal_cb(IntPtr func, IntPtr userData);

            /// <summary>
            /// Unregistering takes only the function pointer that was registered, with no userData.
            /// </summary>
            [DllImport(Library)]
            internal static extern int svc_pvr_unregister_signal_cb(IntPtr func);

            [DllImport(Library)]
            internal static extern int svc_pvr_register_result_pvr_cb(IntPtr func, IntPtr userData);

            /// <summary>
            /// As with the signal callback, only the registered function pointer is passed back.
            /// </summary>
            [DllImport(Library)]
            internal static extern int svc_pvr_unregister_result_pvr_cb(IntPtr func);
        }
    }
}
