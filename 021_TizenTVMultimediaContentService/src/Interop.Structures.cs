/*
 * Declares the structs exchanged with the thumbnail library. With the default sequential layout,
 * field order and types must match the native definitions.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static partial class Interop
    {
        internal struct ThumbAsfMtaInfo
        {
            public IntPtr Buffer;
            public int nSize;
            public int StartTime;
        }
        internal struct ThumbAsfMtaResponse
        {
            public IntPtr mta_array;
        }

        internal struct ThumbEmpUserData
        {
            public int nInputUserData;
            public int nExternUserData;
            public bool bUseCache;
        }

        internal struct ThumbRequest
        {
            /// <summary>
            /// Marshaled as a pointer to a null-terminated byte string that the marshaler allocates
            /// for the call.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string request_path;
            public int media_type;
            public int source_type;
            public int orientation;
            public int thumb_width;
            public int thumb_height;
            public int used_cache;
            /// <summary>
            /// A single byte, so the frame count ranges from 0 to 255.
            /// </summary>
            public byte video_frame_count;
            public ThumbFunc func;
            public IntPtr user_data;
        }

        internal struct ThumbRequestItem
        {
            public IntPtr thumb_request;
            public int thumb_state;
        }
    }
}
