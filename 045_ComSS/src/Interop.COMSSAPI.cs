/*
 * Declares platform-invoke bindings to six C functions in one native shared library. Each binding
 * uses the Cdecl convention and returns an int status. Inputs are passed as strings, and results
 * come back through out string parameters. The bindings share no managed state and need no
 * particular call order.
 */
using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Libraries
    {
        /// <summary>
        /// An absolute path makes the loader open this exact file rather than search library
        /// directories. Every DllImport below refers to it through this constant.
        /// </summary>
        public const string ComssApi = "/usr/lib/libcomss-api.so";
    }

    internal static class COMSSAPI
    {
        #region Interop - ComssSetGPMCountryCode

        /// <summary>
        /// No CharSet is given, so strings use default ANSI marshaling, which is UTF-8 on Unix-like
        /// systems.
        /// </summary>
        [DllImport(Libraries.ComssApi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "comss_set_gpm_countrycode")]
        internal static extern int ComssSetGPMCountryCode(string countryCode);

        #endregion

        #region Interop - ComssGetCountryList

        /// <summary>
        /// The int status is returned unchecked here, so callers must interpret it.
        /// </summary>
        [DllImport(Libraries.ComssApi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "comss_get_countrylist")]
        internal static extern int ComssGetCountryList(out string countryList);

        #endregion

        #region Interop - ComssGetTermError

        [DllImport(Libraries.ComssApi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "comss_get_term_error")]
        internal static extern int ComssGetTermError(out string errorNum);

        #endregion

        #region Interop - ComssGetGPMUrl

        [DllImport(Libraries.ComssApi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "comss_get_gpmurl")]
        internal static extern int ComssGetGPMUrl(string serviceKey, out string urlValue);

        #endregion

        #region Interop - ComssGetTargetGroupTagAll

        [DllImport(Libraries.ComssApi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "comss_get_target_group_tag_all")]
        internal static extern int ComssGetTargetGroupTagAll(out string targetGroupTag);

        #endregion

        #region Interop - ComssGetTargetGroupTagbyService

        /// <summary>
        /// This binding takes a service key in and returns its tag through the out string.
        /// </summary>
        [DllImport(Libraries.ComssApi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "comss_get_target_group_tag_by_service")]
        internal static extern int ComssGetTargetGroupTagbyService(string serviceKey, out string tagValue);

        #endregion
    }
};
