using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class DRMManagerAPI
    {
        /// <summary>
        /// DRM Manager API status.
        /// </summary>
        internal enum DRMStatus
        {
            /// <summary>
            /// No error.
            /// </summary>
            None = 0,

            /// <summary>
            /// Not an actual consumption.
            /// </summary>
            NotConsume = 1,

            /// <summary>
            /// Unknown MIME type.
            /// </summary>
            UnknownMimeType = 2,

            /// <summary>
            /// No license.
            /// </summary>
            NoLicense = 3,

            /// <summary>
            /// Out of memory.
            /// </summary>
            OutOfMemory = 4
        }
    }
}

internal static partial class Interop
{
    internal static partial class DRMManagerAPI
    {
        /// <summary>
        /// Sync message callback.
        /// </summary>
        internal delegate int SyncMessageCallback(
            [MarshalAs(UnmanagedType.LPStr)] string message, int length, IntPtr userData);

        /// <summary>
        /// Async message callback.
        /// </summary>
        internal delegate int AsyncMessageCallback(
            int type, int msg, int length, [MarshalAs(UnmanagedType.LPStr)] string message, IntPtr userData);

        /// <summary>
        /// DRM Manager set data parameter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SetDataParam
        {
            /// <summary>
            /// A string to set.
            /// </summary>
            public IntPtr param1;

            /// <summary>
            /// A subset of the string that is to be set.
            /// </summary>
            public IntPtr param2;
        }

        /// <summary>
        /// The path is required to decrypt data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct DecryptData
        {
            /// <summary>
            /// Path to use for decryption
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Interop.MaxPathLength)]
            public string Path;
        }

        /// <summary>
        /// Same native entry as the string overload below, for values that must reach native code
        /// as a raw pointer, such as a marshalled SetDataParam block.
        /// </summary>
        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_set_data")]
        internal static extern Tizen.TV.Multimedia.DMGRRet SetData(IntPtr id, string name, IntPtr value);

        /// <summary>
        /// Same native entry as the pointer overload above, but the runtime marshals the string
        /// value itself.
        /// </summary>
        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_set_data")]
        internal static extern Tizen.TV.Multimedia.DMGRRet SetData(IntPtr id, string name, string value);

        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_get_data")]
        internal static extern Tizen.TV.Multimedia.DMGRRet GetData(IntPtr id, string name, out IntPtr value);

        /// <summary>
        /// Ansi marshalling means the URI reaches native code as a single-byte, null-terminated
        /// string.
        /// </summary>
        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_open_direct", CharSet = CharSet.Ansi)]
        internal static extern int OpenDirect(IntPtr id, int type, [MarshalAs(UnmanagedType.LPStr)] string uri);

        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_close_data")]
        internal static extern int CloseData(IntPtr id);

        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_finalize", CharSet = CharSet.Ansi)]
        internal static extern int Finalize(IntPtr id);

        [DllImport(Libraries.DRMManagerAPI, EntryPoint = "drm_manager_get_format_from_library")]
        internal static extern int GetFormatFromLibrary(IntPtr id, IntPtr fd, IntPtr format);
    }
}
