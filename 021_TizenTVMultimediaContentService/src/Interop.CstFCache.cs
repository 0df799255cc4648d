/*
 * Binds the thumbnail flash cache library, whose calls report success as a bool rather than an
 * ErrorCode. A parameter object is created through a ref handle, given a file name, URL and x and
 * y sizes, passed with raw image and preset pointers to SaveFile, and destroyed. Init and DeInit
 * take no parameter handle. The two string getters copy native text into managed strings and free
 * the buffer with the C library free.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static partial class Interop
    {
        /// <summary>
        /// Wraps a native pointer in a pointer-sized struct so that the bindings can require this
        /// parameter type; its default value holds IntPtr.Zero.
        /// </summary>
        internal struct ThumbnailFlashCacheParamHandle
        {
            private IntPtr _nPtr;

            private ThumbnailFlashCacheParamHandle(IntPtr nPtr)
            {
                _nPtr = nPtr;
            }

            /// <summary>
            /// The conversions are implicit in both directions, so any IntPtr converts silently;
            /// the struct adds no validation of its own.
            /// </summary>
            public static implicit operator ThumbnailFlashCacheParamHandle(IntPtr value)
            {
                return new ThumbnailFlashCacheParamHandle(value);
            }

            public static implicit operator IntPtr(ThumbnailFlashCacheParamHandle param)
            {
                return param._nPtr;
            }
        }

        internal static class CSFThumbnailFlashcache
        {
            /// <summary>
            /// bool results are marshaled from a 4-byte integer, with nonzero meaning true.
            /// </summary>
            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_create_thumbnail_flash_cache_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool CreateParam(ref ThumbnailFlashCacheParamHandle pParam);

            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_destroy_thumbnail_flash_cache_param", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool DestroyParam(ThumbnailFlashCacheParamHandle pParam);

            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_set_thumbnail_flash_cache_filename", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool SetFileName(ThumbnailFlashCacheParamHandle pParam, string filename);

            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_set_thumbnail_flash_cache_url", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool SetURL(ThumbnailFlashCacheParamHandle pParam, string url);

            /// <summary>
            /// The X and Y sizes are set as 32-bit ints.
            /// </summary>
            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_set_thumbnail_flash_cache_xsize", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool SetXSize(ThumbnailFlashCacheParamHandle pParam, int xsize);

            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_set_thumbnail_flash_cache_ysize", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool SetYSize(ThumbnailFlashCacheParamHandle pParam, int ysize);

            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_get_thumbnail_flash_cache_filename", CallingConvention = CallingConvention.Cdecl)]
            private static extern bool GetFileName(ThumbnailFlashCacheParamHandle pParam, ref IntPtr filename);

            /// <summary>
            /// Same copy-then-free wrapper as the content-agent getters, but it returns the bool.
            /// filename is left unchanged when no buffer comes back.
            /// </summary>
            public static bool GetFileName(ThumbnailFlashCacheParamHandle pParam, ref string filename)
            {
                IntPtr pValue = IntPtr.Zero;

                bool ret = GetFileName(pParam, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    filename = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_get_thumbnail_flash_cache_url", CallingConvention = CallingConvention.Cdecl)]
            private static extern bool GetURL(ThumbnailFlashCacheParamHandle pParam, ref IntPtr url);

            /// <summary>
            /// URL getter with the same rule: copy up to the terminator, then free.
            /// </summary>
            public static bool GetURL(ThumbnailFlashCacheParamHandle pParam, ref string url)
            {
                IntPtr pValue = IntPtr.Zero;

                bool ret = GetURL(pParam, ref pValue);

                if (pValue != IntPtr.Zero)
                {
                    url = Marshal.PtrToStringAnsi(pValue);
                    Interop.Libc.Free(pValue);
                }

                return ret;
            }

            /// <summary>
            /// Sizes are read as 32-bit ints through the caller's variables.
            /// </summary>
            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_get_thumbnail_flash_cache_xsize", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool GetXSize(ThumbnailFlashCacheParamHandle pParam, ref int xsize);

            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_get_thumbnail_flash_cache_ysize", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool GetYSize(ThumbnailFlashCacheParamHandle pParam, ref int ysize);

            /// <summary>
            /// Init takes the cache path as a marshaled string copy; DeInit has no arguments.
            /// </summary>
            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_thumbnail_flash_cache_init", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool Init(string strCachePath);

            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_thumbnail_flash_cache_deinit", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool DeInit();

            /// <summary>
            /// The image and preset buffers are raw pointers passed unchanged; nothing here
            /// allocates or frees them.
            /// </summary>
            [DllImport("libcsf-thumbnail-flash-cache.so", EntryPoint = "csf_thumbnail_flash_cache_save_file", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool SaveFile(ThumbnailFlashCacheParamHandle pParam, IntPtr image, IntPtr presetBuffer);
        }
    }
}
