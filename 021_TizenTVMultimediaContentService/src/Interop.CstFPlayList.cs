/*
 * Binds playlist file operations. A playlist file parameter is checked with Exist, created with
 * Create, or opened with Open into a PlaylistHandler, which Close, Remove, Rename, AddItem,
 * DeleteItem, GetCount, GetItem and Flush then take.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static partial class Interop
    {
        internal static class CSFPlayList
        {
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_exist_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Exist(PlaylistFileParamHandle file);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_create_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Create(PlaylistFileParamHandle file);

            /// <summary>
            /// Open writes the handler through the ref argument, and that handler is only valid
            /// after a successful code.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_open_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Open(PlaylistFileParamHandle file, ref PlaylistHandler pHandle);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_close_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Close(PlaylistHandler nHandle);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_remove_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Remove(PlaylistHandler nHandle);

            /// <summary>
            /// The new name is a marshaled string copy that exists only for the call.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_rename_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Rename(PlaylistHandler nHandle, string szNewName);

            [DllImport("libcsf-content-agent.so", CallingConvention = CallingConvention.Cdecl, EntryPoint = "csf_playlist_add_v2")]
            public static extern ErrorCode AddItem(PlaylistHandler nHandle, PlaylistItemParamHandle item);

            /// <summary>
            /// Items are addressed by a 32-bit index; GetCount writes the count into the caller's
            /// int.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_delete_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode DeleteItem(PlaylistHandler nHandle, int nItemIndex);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_get_count_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetCount(PlaylistHandler nHandle, ref int szCount);

            /// <summary>
            /// The item handle goes in by value, so the library cannot replace it. The caller
            /// supplies one created beforehand with CSFType.CreatePlaylistItemParam.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_get_item_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetItem(PlaylistHandler nHandle, int nItemIndex, PlaylistItemParamHandle item);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_playlist_flush_v2", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Flush(PlaylistHandler nHandle);
        }

    }
}
