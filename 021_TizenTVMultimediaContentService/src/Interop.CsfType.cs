/*
 * Declares P/Invoke bindings into the native content-agent library for building and reading
 * parameter objects: general query parameters, page style, share, share user data, playlist files
 * and playlist items. Each object is created by a Create call that writes a native handle into a
 * ref argument. It is filled with Set calls, read back with Get calls, and released with the
 * matching Destroy call. Numeric, boolean and enum getters bind directly with ref arguments. Each
 * string getter pairs a private extern that returns a native char pointer with a public overload
 * that copies the text into a managed string and frees the native buffer with the C library free.
 */
using System;
using System.Runtime.InteropServices;
using global::Tizen.TV.Security;
using ProcessorType = Tizen.TV.Multimedia.ContentService.ContentAgent.ProcessorType;
using StopType = Tizen.TV.Multimedia.ContentService.ContentAgent.StopType;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static partial class Interop
    {
        /// <summary>
        /// Every binding here uses the Cdecl convention and hands back the native ErrorCode
        /// unchanged. None of the methods turns a failing code into an exception, so each caller
        /// has to test the result itself.
        /// </summary>
        internal static class CSFType
        {
            /// <summary>
            /// The native call writes the new handle through the ref argument, so read it only
            /// after checking the returned code. Pair every successful create with
            /// DestroyGeneralParam, since nothing here releases the native object.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_create_general_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode CreateGeneralParam(ref GeneralParamHandle pParam);

            /// <summary>
            /// The handle goes in without ref, so the caller's variable still holds the old value
            /// after this returns. That value must not be passed to any other binding afterward.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_destroy_general_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DestroyGeneralParam(GeneralParamHandle param);

            /// <summary>
            /// Page-style parameter pair. The handle produced here is what CSFAgent.SetPageStyle
            /// consumes, and it is released separately with DestroyPageParam.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_create_page_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode CreatePageParam(ref PageParamHandle pParam);

            /// <summary>
            /// Takes the page handle by value and does not clear the caller's variable, so the same
            /// handle must not be destroyed twice.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_destroy_page_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DestroyPageParam(PageParamHandle param);

            /// <summary>
            /// Share parameter pair. The handle is one of the inputs to CSFAgent.BatchProcess,
            /// together with a share user data handle.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_create_share_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode CreateShareParam(ref ShareParamHandle pParam);

            /// <summary>
            /// Releases the share parameter; pass only a handle obtained from CreateShareParam.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_destroy_share_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DestroyShareParam(ShareParamHandle param);

            /// <summary>
            /// Target of SetShareUserDataCB and SetShareUserDataUdata, and the user data argument
            /// of CSFAgent.BatchProcess.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_create_share_user_data_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode CreateShareUserDataParam(ref ShareUserDataParamHandle pParam);

            /// <summary>
            /// Releases the share user data handle. The managed delegate given to
            /// SetShareUserDataCB lives on the managed side and is not released by this call.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_destroy_share_user_data_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DestroyShareUserDataParam(ShareUserDataParamHandle param);

            /// <summary>
            /// Playlist file parameter pair; the handle is the input to CSFPlayList.Exist, Create
            /// and Open.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_create_playlist_file_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode CreatePlaylistFileParam(ref PlaylistFileParamHandle pParam);

            /// <summary>
            /// Releases a handle obtained from CreatePlaylistFileParam.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_destroy_playlist_file_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DestroyPlaylistFileParam(PlaylistFileParamHandle param);

            /// <summary>
            /// Playlist item parameter pair; the handle is passed to CSFPlayList.AddItem and
            /// GetItem.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_create_playlist_item_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode CreatePlaylistItemParam(ref PlaylistItemParamHandle pParam);

            /// <summary>
            /// Releases a handle from CreatePlaylistItemParam, including one passed to
            /// CSFPlayList.GetItem.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_destroy_playlist_item_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DestroyPlaylistItemParam(PlaylistItemParamHandle param);

            /// <summary>
            /// String arguments are marshaled as null-terminated native copies that exist only for
            /// the length of the call, so the library must copy any text it wants to keep. A null
            /// string arrives as a null pointer.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_source", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralSource(GeneralParamHandle param, string szSource);

            /// <summary>
            /// The remaining general setters follow the same rule: each string is copied for the
            /// call, and the returned code reports whether the library accepted it.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_path", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralPath(GeneralParamHandle param, string szPath);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_folder_id", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralFolderId(GeneralParamHandle param, string szFolderId);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_content_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralContentType(GeneralParamHandle param, string szContentType);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_sort_category", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralSortCategory(GeneralParamHandle param, string szSortCategory);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_user_data", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralUserData(GeneralParamHandle param, string szUserData);

            /// <summary>
            /// Prepare data set here is read back through GetGeneralPrepareData.
            /// CSFAgent.PreparePlayData is a separate call on the agent handle.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_prepare_data", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralPrepareData(GeneralParamHandle param, string szPreparedata);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_mode_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralModeName(GeneralParamHandle param, string szModelName);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_key_word", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralKeyWord(GeneralParamHandle param, string szKeyword);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_playlist_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralPlaylistName(GeneralParamHandle param, string szPlayListName);

            /// <summary>
            /// Extension string setter; its value comes back through the copy-and-free wrapper
            /// GetGeneralExtension.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_extension", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralExtension(GeneralParamHandle param, string szExtension);

            /// <summary>
            /// Bus and device values travel as 32-bit signed integers, so values outside the int
            /// range cannot be expressed through this binding.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_bus_value", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralBusValue(GeneralParamHandle param, int nBusValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_device_value", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralDeviceValue(GeneralParamHandle param, int nDeviceValue);

            /// <summary>
            /// A C# bool is marshaled by default as a 4-byte integer, 1 for true and 0 for false,
            /// which the native side receives as an int-sized value.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_is_uhd_meta", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralIsUhdMeta(GeneralParamHandle param, bool bIsUHDMeta);

            /// <summary>
            /// The pointer is passed through unchanged. Nothing here allocates, pins or frees what
            /// it points to, so keeping the target alive is up to the caller.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_service_provider", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralServiceProvider(GeneralParamHandle param, IntPtr pServiceProvider);

            /// <summary>
            /// Raw binding that receives a native char pointer through the ref argument. It is
            /// private so that outside code reaches the string overload below, which takes
            /// ownership of the buffer.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_source", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralSource(GeneralParamHandle param, ref IntPtr szSource);

            /// <summary>
            /// Public overload with the same name. The call inside passes a ref IntPtr, which
            /// selects the private extern, so the wrapper does not recurse into itself.
            /// </summary>
            public static ErrorCode GetGeneralSource(GeneralParamHandle param, ref string szSource)
            {
                // Starting from zero lets the check below tell whether the library produced a
                // buffer. If the native call leaves the argument untouched, nothing is read or
                // freed.
                IntPtr pValue = IntPtr.Zero;

                // The code is stored and returned later without being tested, so a failure does
                // not stop the pointer from being inspected.
                ErrorCode ret = GetGeneralSource(param, ref pValue);

                // Only a non-zero pointer is copied. When it stays zero, szSource is never
                // assigned and the caller's variable keeps its previous content: a caller that
                // passed "old" still sees "old" afterward.
                if (pValue != IntPtr.Zero)
                {
                    // Reads bytes up to the first null terminator into a new managed string. This
                    // must happen before the free on the next line, because reading afterward
                    // would touch released memory.
                    szSource = Marshal.PtrToStringAnsi(pValue);
                    // The wrapper owns the returned buffer and releases it with the C library
                    // free, which only matches memory from malloc or a compatible allocator. Each
                    // call frees the single buffer it received, once.
                    Interop.Libc.Free(pValue);
                }

                // Worked case: the library writes a pointer to "abc" plus terminator and returns
                // its code, so szSource becomes "abc", the buffer is freed, and that code comes
                // back. If the library reports failure but still sets a pointer, the text is
                // copied anyway.
                return ret;
            }

            /// <summary>
            /// The path, folder id, content type, sort category, user data, prepare data, mode
            /// name, keyword, playlist name and extension getters that follow repeat the same
            /// private-extern plus copy-and-free pattern.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_path", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralPath(GeneralParamHandle param, ref IntPtr szPath);

            /// <summary>
            /// szPath is left as it was when no buffer comes back. Starting it as null lets the
            /// caller tell "no buffer" apart from an empty string.
            /// </summary>
            public static ErrorCode GetGeneralPath(GeneralParamHandle param, ref string szPath)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralPath(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szPath = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_folder_id", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralFolderId(GeneralParamHandle param, ref IntPtr szFolderId);

            /// <summary>
            /// Folder id getter on the general parameter; its result code and buffer ownership
            /// follow GetGeneralSource.
            /// </summary>
            public static ErrorCode GetGeneralFolderId(GeneralParamHandle param, ref string szFolderId)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralFolderId(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szFolderId = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_content_type", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralContentType(GeneralParamHandle param, ref IntPtr szContentType);

            /// <summary>
            /// Content type getter. As with the other wrappers, a non-zero pointer is copied even
            /// when the returned code signals an error.
            /// </summary>
            public static ErrorCode GetGeneralContentType(GeneralParamHandle param, ref string szContentType)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralContentType(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szContentType = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_sort_category", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralSortCategory(GeneralParamHandle param, ref IntPtr szSortCategory);

            /// <summary>
            /// Sort category getter; every non-zero buffer it receives is freed here, once per
            /// call.
            /// </summary>
            public static ErrorCode GetGeneralSortCategory(GeneralParamHandle param, ref string szSortCategory)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralSortCategory(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szSortCategory = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_user_data", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralUserData(GeneralParamHandle param, ref IntPtr szUserData);

            /// <summary>
            /// Counterpart of SetGeneralUserData, read back through the same copy-then-free steps.
            /// </summary>
            public static ErrorCode GetGeneralUserData(GeneralParamHandle param, ref string szUserData)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralUserData(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szUserData = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_prepare_data", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralPrepareData(GeneralParamHandle param, ref IntPtr szPreparedata);

            /// <summary>
            /// Counterpart of SetGeneralPrepareData. PtrToStringAnsi reads the text as a
            /// null-terminated byte string, with no length limit other than the terminator.
            /// </summary>
            public static ErrorCode GetGeneralPrepareData(GeneralParamHandle param, ref string szPreparedata)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralPrepareData(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szPreparedata = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_mode_name", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralModeName(GeneralParamHandle param, ref IntPtr szModelName);

            /// <summary>
            /// Counterpart of SetGeneralModeName; szModelName is only assigned when a buffer comes
            /// back.
            /// </summary>
            public static ErrorCode GetGeneralModeName(GeneralParamHandle param, ref string szModelName)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralModeName(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szModelName = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_key_word", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralKeyWord(GeneralParamHandle param, ref IntPtr szKeyword);

            /// <summary>
            /// Keyword getter; like the others, it does not trim or validate the copied text.
            /// </summary>
            public static ErrorCode GetGeneralKeyWord(GeneralParamHandle param, ref string szKeyword)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralKeyWord(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szKeyword = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_playlist_name", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralPlaylistName(GeneralParamHandle param, ref IntPtr szPlayListName);

            /// <summary>
            /// Playlist name getter with the same ownership rule: the managed string is independent
            /// of the native buffer, which no longer exists once this returns.
            /// </summary>
            public static ErrorCode GetGeneralPlaylistName(GeneralParamHandle param, ref string szPlayListName)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralPlaylistName(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szPlayListName = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_extension", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetGeneralExtension(GeneralParamHandle param, ref IntPtr szExtension);

            /// <summary>
            /// Extension getter, the last string field of the general parameter read this way.
            /// </summary>
            public static ErrorCode GetGeneralExtension(GeneralParamHandle param, ref string szExtension)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetGeneralExtension(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szExtension = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }
            /// <summary>
            /// The set and get for the partial flag sit after the string getters; both marshal bool
            /// as a 4-byte integer.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_general_is_partial", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetGeneralIsPartial(GeneralParamHandle param, bool bIsPartial);

            /// <summary>
            /// ref bool is in-out: the caller's current value is marshaled in and the native result
            /// is marshaled back. If the library writes nothing, the caller sees what it passed.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_is_partial", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetGeneralIsPartial(GeneralParamHandle param, ref bool pbIsPartial);

            /// <summary>
            /// ref int passes the address of the caller's variable directly, so a call that fails
            /// without writing leaves the variable at its prior value.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_bus_value", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetGeneralBusValue(GeneralParamHandle param, ref int pnBusValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_device_value", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetGeneralDeviceValue(GeneralParamHandle param, ref int pnDeviceValue);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_is_uhd_meta", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetGeneralIsUhdMeta(GeneralParamHandle param, ref bool pbIsUHDMeta);

            /// <summary>
            /// Unlike the string getters, the pointer written here is handed back raw: no copy is
            /// made and nothing is freed, matching the raw pointer taken by
            /// SetGeneralServiceProvider.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_general_service_provider", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetGeneralServiceProvider(GeneralParamHandle param, ref IntPtr ppServiceProvider);


            /// <summary>
            /// Page style fields are plain values. The mask travels as a 32-bit int, so its bits
            /// are whatever the caller composed.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_page_style_mask", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPageStyleMask(PageParamHandle param, int nMask);

            /// <summary>
            /// The PageOrder enum is passed as its underlying integer value, so the managed enum
            /// values must match the native ones.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_page_style_order", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPageStyleOrder(PageParamHandle param, Tizen.TV.Multimedia.ContentService.ContentAgent.PageOrder eOrder);

            /// <summary>
            /// Group index, row and column are 32-bit ints, and this binding applies no range check
            /// before passing them on.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_page_style_group_index", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPageStyleGroupIndex(PageParamHandle param, int nGroupIndex);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_page_style_row", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPageStyleRow(PageParamHandle param, int nRow);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_page_style_column", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPageStyleColumn(PageParamHandle param, int nColumn);

            /// <summary>
            /// The padding flag is a 4-byte marshaled bool like the other flags.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_page_style_padding", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPageStylePadding(PageParamHandle param, bool bNeedPadding);

            /// <summary>
            /// Page style getters write through the caller's variables by address. The ints are
            /// passed directly, while the enum and bool getters follow the in-out rule.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_page_style_mask", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPageStyleMask(PageParamHandle param, ref int pnMask);

            /// <summary>
            /// The enum comes back through a ref of the enum type, so a native value with no named
            /// member still arrives as that number.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_page_style_order", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPageStyleOrder(PageParamHandle param, ref Tizen.TV.Multimedia.ContentService.ContentAgent.PageOrder peOrder);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_page_style_group_index", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPageStyleGroupIndex(PageParamHandle param, ref int pnGroupIndex);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_page_style_row", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPageStyleRow(PageParamHandle param, ref int pnRow);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_page_style_column", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPageStyleColumn(PageParamHandle param, ref int pnColumn);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_page_style_padding", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPageStylePadding(PageParamHandle param, ref bool pbNeedPadding);

            /// <summary>
            /// Share parameter setters: the destination path is a marshaled string copy, while the
            /// source and destination device types are DevType values passed as integers.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_share_dest_dev_path", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetShareDestDevPath(ShareParamHandle param, string szDestDevPath);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_share_source_dev_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetShareSourceDevType(ShareParamHandle param, Tizen.TV.Multimedia.ContentService.ContentAgent.DevType nSourceDevType);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_share_dest_dev_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetShareDestDevType(ShareParamHandle param, Tizen.TV.Multimedia.ContentService.ContentAgent.DevType nDestDevType);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_share_dest_dev_path", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetShareDestDevPath(ShareParamHandle param, ref IntPtr szDestDevPath);

            /// <summary>
            /// Destination path getter for the share parameter, with the same copy-then-free
            /// handling as the general getters; szDestDevPath is untouched when no buffer is
            /// returned.
            /// </summary>
            public static ErrorCode GetShareDestDevPath(ShareParamHandle param, ref string szDestDevPath)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetShareDestDevPath(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szDestDevPath = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            /// <summary>
            /// Device type getters return DevType through an in-out ref, so if nothing is written
            /// the caller keeps the value it passed.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_share_source_dev_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetShareSourceDevType(ShareParamHandle param, ref Tizen.TV.Multimedia.ContentService.ContentAgent.DevType pnSourceDevType);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_share_dest_dev_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetShareDestDevType(ShareParamHandle param, ref Tizen.TV.Multimedia.ContentService.ContentAgent.DevType pnDestDevType);

            /// <summary>
            /// Stores a raw pointer in the share user data; it is passed unchanged and not managed
            /// here.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_share_user_data_udata", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetShareUserDataUdata(ShareUserDataParamHandle param, IntPtr pUserData);

            /// <summary>
            /// The delegate is marshaled to a native function pointer that is only valid while the
            /// delegate is alive. The caller must therefore keep a managed reference to it for as
            /// long as the library may call back.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_share_user_data_cb", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetShareUserDataCB(ShareUserDataParamHandle param, ShareNetCompleteCB cb);

            /// <summary>
            /// Playlist file fields: path and name are string copies, and the maximum item count is
            /// a 32-bit int.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_file_path", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistFilePath(PlaylistFileParamHandle param, string szPath);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_file_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistFileName(PlaylistFileParamHandle param, string szName);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_file_max_item_count", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistFileMaxItemCount(PlaylistFileParamHandle param, int nMaxItemCount);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_file_path", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistFilePath(PlaylistFileParamHandle param, ref IntPtr szPath);

            /// <summary>
            /// Playlist file path getter; szPath stays unchanged when the library returns no
            /// buffer, even if the code reports success.
            /// </summary>
            public static ErrorCode GetPlaylistFilePath(PlaylistFileParamHandle param, ref string szPath)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistFilePath(param ,ref pValue);
                
                if(pValue != IntPtr.Zero)
                {
                    szPath = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_file_name", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistFileName(PlaylistFileParamHandle param, ref IntPtr szName);

            /// <summary>
            /// Playlist file name getter with the same ownership handling.
            /// </summary>
            public static ErrorCode GetPlaylistFileName(PlaylistFileParamHandle param, ref string szName)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistFileName(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szName = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            /// <summary>
            /// Reads the maximum item count as a 32-bit int through the caller's variable.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_file_max_item_count", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistFileMaxItemCount(PlaylistFileParamHandle param, ref int pnMaxItemCount);

            /// <summary>
            /// Playlist item string setters; the marshaler copies each value for the call only.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_media_id", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemMediaId(PlaylistItemParamHandle param, string szMediaId);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_title", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemTitle(PlaylistItemParamHandle param, string szTitle);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_path", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemPath(PlaylistItemParamHandle param, string szFilePath);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_mime_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemMimeType(PlaylistItemParamHandle param, string szMimeType);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_artist", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemArtist(PlaylistItemParamHandle param, string szArtist);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_album", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemAlbum(PlaylistItemParamHandle param, string szAlbum);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_genre", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemGenre(PlaylistItemParamHandle param, string szGenre);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_year", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemYear(PlaylistItemParamHandle param, string szYear);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_thumbnail_path", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemThumbnailPath(PlaylistItemParamHandle param, string szThumbnailPath);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_location_tag", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemLocationTag(PlaylistItemParamHandle param, string szLocationTag);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_format", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemFormat(PlaylistItemParamHandle param, string szFormat);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemName(PlaylistItemParamHandle param, string szFileName);

            /// <summary>
            /// Duration and size are 64-bit unsigned values, while the add and modification times
            /// that follow are 32-bit signed ints.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_duration", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemDuration(PlaylistItemParamHandle param, ulong ullDuration);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_size", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemSize(PlaylistItemParamHandle param, ulong ullSize);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_addtime", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemAddtime(PlaylistItemParamHandle param, int addtime);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_modtime", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemModtime(PlaylistItemParamHandle param, int modtime);

            /// <summary>
            /// Play count, sample rate, bit resolution, bit rate and media type all travel as
            /// 32-bit signed ints.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_playcount", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemPlaycount(PlaylistItemParamHandle param, int nPlayCount);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_samplerate", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemSamplerate(PlaylistItemParamHandle param, int nSamplerate);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_bit_resolution", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemBitResolution(PlaylistItemParamHandle param, int nBitResolution);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_bit_rate", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemBitRate(PlaylistItemParamHandle param, int nBitrate);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_media_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemMediaType(PlaylistItemParamHandle param, int nMediaType);

            /// <summary>
            /// The DRM flag is a bool marshaled as a 4-byte integer.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_set_playlist_item_drm", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetPlaylistItemDrm(PlaylistItemParamHandle param, bool bIsDrm);

            /// <summary>
            /// The item getters below mirror the setters one for one, with each string read through
            /// a private extern and freed after copying.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_media_id", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemMediaId(PlaylistItemParamHandle param, ref IntPtr szMediaId);

            /// <summary>
            /// Media id getter; szMediaId keeps its previous value if no buffer comes back.
            /// </summary>
            public static ErrorCode GetPlaylistItemMediaId(PlaylistItemParamHandle param, ref string szMediaId)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemMediaId(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szMediaId = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_title", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemTitle(PlaylistItemParamHandle param, ref IntPtr szTitle);

            /// <summary>
            /// Title getter; it returns the code even when no buffer arrives, leaving szTitle as
            /// passed.
            /// </summary>
            public static ErrorCode GetPlaylistItemTitle(PlaylistItemParamHandle param, ref string szTitle)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemTitle(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szTitle = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_path", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemPath(PlaylistItemParamHandle param, ref IntPtr szFilePath);
            
            /// <summary>
            /// File path getter. The path and the file name are separate fields, read by
            /// GetPlaylistItemPath and GetPlaylistItemName.
            /// </summary>
            public static ErrorCode GetPlaylistItemPath(PlaylistItemParamHandle param, ref string szFilePath)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemPath(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szFilePath = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_mime_type", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemMimeType(PlaylistItemParamHandle param, ref IntPtr szMimeType);

            /// <summary>
            /// MIME type getter; the copied text is whatever bytes the library returns, up to its
            /// terminator.
            /// </summary>
            public static ErrorCode GetPlaylistItemMimeType(PlaylistItemParamHandle param, ref string szMimeType)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemMimeType(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szMimeType = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_artist", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemArtist(PlaylistItemParamHandle param, ref IntPtr szArtist);

            /// <summary>
            /// Artist getter; each non-zero buffer is freed right after its copy.
            /// </summary>
            public static ErrorCode GetPlaylistItemArtist(PlaylistItemParamHandle param, ref string szArtist)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemArtist(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szArtist = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_album", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemAlbum(PlaylistItemParamHandle param, ref IntPtr szAlbum);

            /// <summary>
            /// Album getter with the same copy-then-free steps.
            /// </summary>
            public static ErrorCode GetPlaylistItemAlbum(PlaylistItemParamHandle param, ref string szAlbum)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemAlbum(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szAlbum = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_genre", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemGenre(PlaylistItemParamHandle param, ref IntPtr szGenre);

            /// <summary>
            /// Genre getter; like the rest, it never assigns null to szGenre.
            /// </summary>
            public static ErrorCode GetPlaylistItemGenre(PlaylistItemParamHandle param, ref string szGenre)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemGenre(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szGenre = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_year", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemYear(PlaylistItemParamHandle param, ref IntPtr szYear);

            /// <summary>
            /// Year is read back as text, matching the string taken by SetPlaylistItemYear; no
            /// numeric parsing happens here.
            /// </summary>
            public static ErrorCode GetPlaylistItemYear(PlaylistItemParamHandle param, ref string szYear)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemYear(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szYear = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_thumbnail_path", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemThumbnailPath(PlaylistItemParamHandle param, ref IntPtr szThumbnailPath);

            /// <summary>
            /// Thumbnail path getter; the string is a managed copy and stays valid after the native
            /// buffer is freed.
            /// </summary>
            public static ErrorCode GetPlaylistItemThumbnailPath(PlaylistItemParamHandle param, ref string szThumbnailPath)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemThumbnailPath(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szThumbnailPath = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_location_tag", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemLocationTag(PlaylistItemParamHandle param, ref IntPtr szLocationTag);

            /// <summary>
            /// Location tag getter, with the same ownership rule.
            /// </summary>
            public static ErrorCode GetPlaylistItemLocationTag(PlaylistItemParamHandle param, ref string szLocationTag)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemLocationTag(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szLocationTag = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_format", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemFormat(PlaylistItemParamHandle param, ref IntPtr szFormat);

            /// <summary>
            /// Format getter, read as text.
            /// </summary>
            public static ErrorCode GetPlaylistItemFormat(PlaylistItemParamHandle param, ref string szFormat)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemFormat(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szFormat = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_name", CallingConvention = CallingConvention.Cdecl)]
            private static extern ErrorCode GetPlaylistItemName(PlaylistItemParamHandle param, ref IntPtr szFileName);

            /// <summary>
            /// Name getter, the last string field of the item. After it come the numeric getters,
            /// which need no freeing.
            /// </summary>
            public static ErrorCode GetPlaylistItemName(PlaylistItemParamHandle param, ref string szFileName)
            {
                IntPtr pValue = IntPtr.Zero;

                ErrorCode ret = GetPlaylistItemName(param, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    szFileName = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            /// <summary>
            /// ref ulong passes the caller's 64-bit variable by address, and it only changes if the
            /// library writes to it.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_duration", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemDuration(PlaylistItemParamHandle param, ref ulong pullDuration);

            /// <summary>
            /// Size is read into a 64-bit unsigned variable, the same width used by
            /// SetPlaylistItemSize.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_size", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemSize(PlaylistItemParamHandle param, ref ulong pullSize);

            /// <summary>
            /// Add and modification times are read as 32-bit signed ints, matching their setters.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_addtime", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemAddtime(PlaylistItemParamHandle param, ref int paddtime);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_modtime", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemModtime(PlaylistItemParamHandle param, ref int pmodtime);

            /// <summary>
            /// The remaining numeric item getters each write one 32-bit int through the caller's
            /// variable.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_playcount", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemPlaycount(PlaylistItemParamHandle param, ref int pnPlayCount);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_samplerate", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemSamplerate(PlaylistItemParamHandle param, ref int pnSamplerate);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_bit_resolution", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemBitResolution(PlaylistItemParamHandle param, ref int pnBitResolution);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_bit_rate", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemBitRate(PlaylistItemParamHandle param, ref int pnBitrate);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_media_type", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemMediaType(PlaylistItemParamHandle param, ref int pnMediaType);

            /// <summary>
            /// Reads the DRM flag through an in-out 4-byte bool.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_param_get_playlist_item_drm", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetPlaylistItemDrm(PlaylistItemParamHandle param, ref bool pbIsDrm);
        }

    }
}
