/*
 * Binds the content agent's list, navigation, selection, item-field, batch processing,
 * device-check, bookmark, storage-id and folder-thumbnail entry points. RequestList takes a filled
 * general parameter and a completion callback and returns an AgentHandle through its ref argument;
 * most other calls take that handle, including Disconnect. BatchProcess combines a share
 * parameter, the agent and share user data into a ShareHandle, which StopBatchProcess and
 * StopBatchProcessWithType take. String results go through wrappers that copy the native text and
 * free it with the C library free.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static partial class Interop
    {
        /// <summary>
        /// All calls return the library's ErrorCode untouched. The string wrappers return it even
        /// when they also copied text.
        /// </summary>
        internal static class CSFAgent
        {
            /// <summary>
            /// Starts a list request from a prepared general parameter and writes the new agent
            /// handle through the ref argument. The ListCompleteCB delegate becomes a native
            /// function pointer, so the caller must keep it referenced while the request can still
            /// complete. pUserData is passed through unchanged.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_request_list_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode RequestList(GeneralParamHandle general, ListCompleteCB cb, IntPtr pUserData, ref AgentHandle pAgent);

            /// <summary>
            /// Navigation is an enum passed as its integer value; GetNavigation reads it back
            /// through an in-out ref.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_navigation_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetNavigation(AgentHandle agent, Tizen.TV.Multimedia.ContentService.ContentAgent.Navigation eNavigation);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_navigation_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetNavigation(AgentHandle agent, ref Tizen.TV.Multimedia.ContentService.ContentAgent.Navigation peNavigation);

            /// <summary>
            /// Page indexes here and in GetSelectedState, ToggleSelect and GetItem are 32-bit ints
            /// with no range check on this side.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_move_to_index_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode MoveToIndex(AgentHandle agent, int nPageIndex);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_count_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemCount(AgentHandle agent, ref int pnCount);

            /// <summary>
            /// Counts items of one MediaType, written into the caller's int.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_count_by_type_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemCountByType(AgentHandle agent, Tizen.TV.Multimedia.ContentService.ContentAgent.MediaType eMediaType, ref int pnCount);

            /// <summary>
            /// Field getters name the field with a marshaled string, and the value type depends on
            /// the entry point: time and int read 32-bit ints, lint reads a 64-bit unsigned value,
            /// and double reads a double.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_value_time_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemValueTime(AgentHandle agent, string szField, ref int pValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_value_lint_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemValueLInt(AgentHandle agent, string szField, ref ulong pValue);

            /// <summary>
            /// Public raw variant. Calling it directly hands back a native char pointer whose copy
            /// and free are then up to the caller; GetItemValueString does both.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_value_char_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemValueChar(AgentHandle agent, string szField, ref IntPtr pValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_value_int_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemValueInt(AgentHandle agent, string szField, ref int pValue);

            /// <summary>
            /// bool results travel as a 4-byte integer through an in-out ref.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_value_bool_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemValueBool(AgentHandle agent, string szField, ref bool pValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_value_double_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemValueDouble(AgentHandle agent, string szField, ref double pValue);

            /// <summary>
            /// Setters mirror the getters: time and int values go as 32-bit ints, and char values
            /// go as a marshaled string copy that is valid only for the call.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_item_value_time_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetItemValueTime(AgentHandle agent, string szField, int pValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_item_value_int_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetItemValueInt(AgentHandle agent, string szField, int pValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_item_value_char_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetItemValueChar(AgentHandle agent, string szField, string pValue);

            /// <summary>
            /// Looks up a page index by media id and writes it to the caller's int.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_page_index_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPageIndex(AgentHandle agent, string szMediaId, ref int pnPageIndex);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_deselect_all_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DeselectAll(AgentHandle agent);

            /// <summary>
            /// Disconnect takes the agent handle without ref, so the caller's copy is not cleared
            /// by it.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_disconnect_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Disconnect(AgentHandle agent);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_selected_state_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetSelectedState(AgentHandle agent, int nPageIndex, ref bool pSelected);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_selection_count_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetSelectionCount(AgentHandle agent, ref int pnCount);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_toggle_select_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode ToggleSelect(AgentHandle agent, int nPageIndex);

            /// <summary>
            /// Applies a page parameter built with the CSFType page-style setters to this agent.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_page_style_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPageStyle(AgentHandle agent, PageParamHandle page);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_group_count_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetGroupCount(AgentHandle agent, ref int pnCount);

            /// <summary>
            /// Combines a processor type, a share parameter, the agent and a share user data
            /// handle, and writes a ShareHandle through the ref argument for the stop calls.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_batch_process_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode BatchProcess(Tizen.TV.Multimedia.ContentService.ContentAgent.ProcessorType eShareType, ShareParamHandle share, AgentHandle agent, ShareUserDataParamHandle userdata, ref ShareHandle pHandler);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_stop_batch_process_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode StopBatchProcess(ShareHandle share);

            /// <summary>
            /// Stop variant bound to the v3 entry point, adding a StopType argument passed as its
            /// integer value.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_stop_batch_process_v3", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode StopBatchProcessWithType(ShareHandle share, Tizen.TV.Multimedia.ContentService.ContentAgent.StopType eType);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_prepare_play_data_v2", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode PreparePlayData(AgentHandle agent, ref IntPtr szPrepareData);

            /// <summary>
            /// Copies the prepare data string and frees the native buffer, leaving szPrepareData
            /// unchanged when no buffer is returned; the result code is returned either way.
            /// </summary>
            public static ErrorCode PreparePlayData(AgentHandle agent, ref string szPrepareData)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = PreparePlayData(agent, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szPrepareData = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            /// <summary>
            /// Device checks use their own handle. The delegate must stay referenced while checking
            /// may report back, and StopCheckDevice takes the handle written here.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_check_device_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode CheckDevice(string szPath, DeviceCheckCB cb, IntPtr pUserData, ref DeviceCheckHandle pDeviceHandle);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_stop_checking_device_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode StopCheckDevice(DeviceCheckHandle handle);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_v2", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetItem(AgentHandle agent, int nPageIndex, ref IntPtr pValue);

            /// <summary>
            /// Item getter by page index. The local pValueToGetItem receives the pointer, which is
            /// copied into pValue and freed, or left alone when zero.
            /// </summary>
            public static ErrorCode GetItem(AgentHandle agent, int nPageIndex, ref string pValue)
            {
                IntPtr pValueToGetItem = IntPtr.Zero;

                ErrorCode ret = GetItem(agent, nPageIndex, ref pValueToGetItem);

                if (pValueToGetItem != IntPtr.Zero)
                {
                    pValue = Marshal.PtrToStringAnsi(pValueToGetItem);
                    Interop.Libc.Free(pValueToGetItem);
                }

                return ret;
            }

            /// <summary>
            /// Has no private extern of its own: it calls the public GetItemValueChar and applies
            /// the same copy-then-free steps, so each returned field string is released once per
            /// call.
            /// </summary>
            public static ErrorCode GetItemValueString(AgentHandle agent, string szField, ref string pValue)
            {
                IntPtr pValueToGetString = IntPtr.Zero;

                ErrorCode ret = GetItemValueChar(agent, szField, ref pValueToGetString);

                if (pValueToGetString != IntPtr.Zero)
                {
                    pValue = Marshal.PtrToStringAnsi(pValueToGetString);
                    Interop.Libc.Free(pValueToGetString);
                }

                return ret;
            }

            /// <summary>
            /// Group selection calls take a 32-bit group index; GetGroupCount gives the count.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_select_group_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SelectGroup(AgentHandle agent, int nGroupIndex);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_deselect_group_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DeselectGroup(AgentHandle agent, int nGroupIndex);

            /// <summary>
            /// The bookmark result arrives through the callback, so its delegate must stay alive
            /// until the library has called it.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_book_mark_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetBookMark(AgentHandle agent, GetDlnaBookmarkCB callback, IntPtr pUserData);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_storage_id_v2", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetStorageID(string pMountPath, ref IntPtr ppStorageId);

            /// <summary>
            /// Works from a mount path rather than an agent handle. The storage id string is copied
            /// and the native buffer freed when one is returned.
            /// </summary>
            public static ErrorCode GetStorageID(string pMountPath, ref string ppStorageId)
            {
                IntPtr pStorageIdToSet = IntPtr.Zero;

                ErrorCode ret = GetStorageID(pMountPath, ref pStorageIdToSet);

                if (pStorageIdToSet != IntPtr.Zero)
                {
                    ppStorageId = Marshal.PtrToStringAnsi(pStorageIdToSet);
                    Interop.Libc.Free(pStorageIdToSet);
                }

                return ret;
            }

            /// <summary>
            /// Requests thumbnail paths for a folder; the handle written here is what the cancel
            /// call below takes.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_request_folder_thumbnail_path_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode RequestFolderThumbnailPathV2(
                string pFolderPath, string pContentType, string pExtension, int nRequestNum,
                FolderThumbCB cb, IntPtr pUserData, ref FolderThumbHandle pHandle);

            /// <summary>
            /// Cancels using the same folder, content type, extension and request number arguments,
            /// plus the handle from the request.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_cancel_request_folder_thumbnail_path_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode CancelRequestFolderThumbnailPathV2(
                string pFolderPath, string pContentType, string pExtension, int nRequestNum,
                FolderThumbHandle pHandle);

            /// <summary>
            /// These two address an item by a media id string instead of an agent handle.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_item_value_int_mcf", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItemValueIntMcf(string szMediaId, string szField, ref int pValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_item_value_int_mcf", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetItemValueIntMcf(string szMediaId, string szField, int pValue);
        }

    }
}
