using System;
using System.Runtime.InteropServices;

/// <summary>
/// Native entry points. GetPreviewMetadata returns a native buffer that must be passed to
/// FinalizeNativeJson once copied. String arguments are marshalled as ANSI, and bool results use
/// the default 4-byte marshaling.
/// </summary>
internal static class Interop
{
    /// <summary>
    /// The library is loaded on the first call into it. If it is absent, that call throws
    /// DllNotFoundException.
    /// </summary>
    internal static class Libraries
    {
        /// <summary>
        /// Library Name (SO library name)
        /// </summary>
        public const string ContentDBAPI = "libcontent-db-api.so.0";
    }

    /// <summary>
    /// Content DBAPI interop class.
    /// </summary>
    internal static class ContentDBAPI
    {
        /// <summary>
        /// Get the preview metadata
        /// </summary>
        /// <param name="packageName"> package name</param>
        /// <returns>pointer for metadata</returns>
        /// <since_tizen> 9 </since_tizen>
        [DllImport(Libraries.ContentDBAPI, EntryPoint = "get_preview_metadata", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetPreviewMetadata(string packageName);

        /// <summary>
        /// free the memory.
        /// </summary>
        /// <param name="jsonPtr">metadata pointer</param>
        /// <returns>error code</returns>
        /// <since_tizen> 9 </since_tizen>
        [DllImport(Libraries.ContentDBAPI, EntryPoint = "finalize_json_bytes")]
        internal static extern bool FinalizeNativeJson(IntPtr jsonPtr);

        /// <summary>
        /// Set the preview metadata
        /// </summary>
        /// <param name="jsonStr"> metadata</param>
        /// <param name="packageName"> package name</param>
        /// <returns>result of setting preview metadata.true for success, false for fail</returns>
        /// <since_tizen> 9 </since_tizen>
        [DllImport(Libraries.ContentDBAPI, EntryPoint = "set_preview_metadata", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal static extern bool SetPreviewMetadata(string jsonStr, string packageName);
    }
}
