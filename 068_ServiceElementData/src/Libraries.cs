using System;
using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Libraries
    {
        /// <summary>
        /// An absolute path, so the library is loaded from this exact location and not through any
        /// search path.
        /// </summary>
        public const string CapiCoreAppAPI = "/usr/lib/libcoreapp-api.so";
    }

    /// <summary>
    /// Direct bindings to the native library. None of these calls checks privileges itself, so
    /// callers must run PrivilegeChecker first.
    /// </summary>
    internal static class CoreAppServiceAPI
    {
        /// <summary>
        /// Get size of subtitle list of current program.
        /// </summary>
        /// <returns> The number of subtitle language of current program if success, negative number (int) otherwise. </returns>
        [DllImport(Libraries.CapiCoreAppAPI, EntryPoint = "get_size_of_subtitle_list")]
        internal static extern int get_size_of_subtitle_list();

        /// <summary>
        /// Get size of audio list of current program.
        /// </summary>
        /// <returns> The number of audio language of current program if success, negative number (int) otherwise. </returns>
        [DllImport(Libraries.CapiCoreAppAPI, EntryPoint = "get_size_of_audio_list")]
        internal static extern int get_size_of_audio_list();

        /// <summary>
        /// Get language code of a particular subtitle list
        /// </summary>
        /// <param name="index">index of the subtitle list </param>
        /// <returns> The language code of subtitle language if success, negative number (int) otherwise.</returns>
        [DllImport(Libraries.CapiCoreAppAPI, EntryPoint = "get_subtitle_language_code_for_index")]
        internal static extern int get_subtitle_language_code_for_index(int index);

        /// <summary>
        /// Get language code of a specific audio list
        /// </summary>
        /// <param name="index">index of the audio list </param>
        /// <returns> The language code of audio language if success, negative number (int) otherwise. </returns>
        [DllImport(Libraries.CapiCoreAppAPI, EntryPoint = "get_audio_language_code_for_index")]
        internal static extern int get_audio_language_code_for_index(int index);

        /// <summary>
        /// Get audio encoding type of current program for particular index.
        /// </summary>
        /// <param name="index">index of the audio  list.</param>
        /// <returns> The encoding type (Enum) of audio if success, negative encoding type of audio otherwise. </returns>
        [DllImport(Libraries.CapiCoreAppAPI, EntryPoint = "get_audio_encoding_for_index", CallingConvention = CallingConvention.Cdecl)]
        internal static extern ServiceEncodingType.AudioEncoding get_audio_encoding_for_index(int index);

        /// <summary>
        /// Get subtitle mode type of current program for particular index.
        /// </summary>
        /// <param name="index">index of the subtitle list.</param>
        /// <returns> The subtitle mode type (Enum) of subtitle if success, -1 otherwise. </returns>
        [DllImport(Libraries.CapiCoreAppAPI, EntryPoint = "get_subtitle_mode_for_index", CallingConvention = CallingConvention.Cdecl)]
        internal static extern ServiceEncodingType.SubtitleMode get_subtitle_mode_for_index(int index);
    }

}
