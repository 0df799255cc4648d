/*
 * Binds the thumbnail library's init, asynchronous request, cancel and finalize entry points;
 * requests are described by ThumbRequest structs.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static partial class Interop
    {
        internal static class MediaThumbnail
        {
            public const int MaxNameLength = 255;
            public const int MaxPathLength = 4096;
            public const int MaxPresetLength = 4096;
            public const int MaxFrame = 5;

            [DllImport("libcsf-thumbnail.so", EntryPoint = "thumbnail_init", CallingConvention = CallingConvention.Cdecl)]
            public static extern int Init();

            /// <summary>
            /// The struct is passed by value. Because it holds a string and a delegate, the
            /// marshaler builds a native copy for the call, and the path copy exists only during
            /// it.
            /// </summary>
            [DllImport("libcsf-thumbnail.so", EntryPoint = "thumbnail_request_async", CallingConvention = CallingConvention.Cdecl)]
            public static extern int RequestAsync(Interop.ThumbRequest thumb_request);

            [DllImport("libcsf-thumbnail.so", EntryPoint = "thumbnail_request_async_check_jpeg_progressive", CallingConvention = CallingConvention.Cdecl)]
            public static extern int RequestAsyncCheckJpeg(Interop.ThumbRequest thumb_request);

            /// <summary>
            /// Bound to the same thumbnail_request_async entry point as RequestAsync, so both send
            /// the request to the same native function.
            /// </summary>
            [DllImport("libcsf-thumbnail.so", EntryPoint = "thumbnail_request_async", CallingConvention = CallingConvention.Cdecl)]
            public static extern int RequestHttpBufferAsync(Interop.ThumbRequest thumb_request);

            [DllImport("libcsf-thumbnail.so", EntryPoint = "thumbnail_request_cancel", CallingConvention = CallingConvention.Cdecl)]
            public static extern int CancelRequest(Interop.ThumbRequest thumb_request);

            [DllImport("libcsf-thumbnail.so", EntryPoint = "thumbnail_request_cancel_all", CallingConvention = CallingConvention.Cdecl)]
            public static extern int CancelAllRequest();

            [DllImport("libcsf-thumbnail.so", EntryPoint = "thumbnail_finalize", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Finalize();
        }
    }
}
