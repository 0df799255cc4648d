using System;
using System.IO;

namespace Tizen.TV.Service.ServiceElementData
{
    namespace Privilege
    {
        /// <summary>
        /// Wraps one Cynara session that checks whether this process holds the platform privilege.
        /// One instance is shared by every query in ServiceElementData.
        /// </summary>
        internal class PrivilegeUtil
        {
            private string smackLabel;
            private string uid;
            private string clientSession = "";
            private string privilege;

            internal PrivilegeUtil()
            {
                // A nonzero result means Cynara could not start. The constructor then throws, and
                // because it runs from a static field initializer, every later use of
                // ServiceElementData fails.
                if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
                {
                    Log.Info("CoreAppServiceAPI", "Cynara Initialization Fail");
                    throw new Exception("Cynara Initialization Fail");
                }
                // The process's own SMACK label is read once here. Each check then asks about the
                // calling app itself, not about some other client.
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                uid = Tizen.TV.Security.Privilege.Cynara.GetUid();
                privilege = "http://tizen.org/privilege/internal/default/platform";
            }

            /// <summary>
            /// Cynara is released only when the finalizer runs, so the session stays open for as
            /// long as the instance is reachable.
            /// </summary>
            ~PrivilegeUtil()
            {
                Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
            }

            /// <summary>
            /// Returns normally only on ALLOW. Any other result throws MethodAccessException
            /// carrying the privilege name.
            /// </summary>
            internal void PrivilegeChecker()
            {
                try
                {
                    // An empty client session string is passed on every check.
                    if (Tizen.TV.Security.Privilege.Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) == Tizen.TV.Security.Privilege.Cynara.CynaraResult.ALLOW)
                    {
                        //CynaraCheck successed
                        Log.Info("CoreAppServiceAPI", "CynaraCheck success");
                    }
                    else
                    {
                        throw new MethodAccessException(privilege);
                    }
                }
                catch (ObjectDisposedException e)
                {
                    // ObjectDisposedException from the check is reported the same way as an
                    // initialization failure, with the original exception kept as the inner one.
                    throw new Exception("Cynara Initialization Fail", e);
                }
            }
        }
    }

    /// <summary>
    /// Values must match AudioEncoding in ServiceEncodingType, because native results are cast
    /// across by number. -1 is the no-encoding case.
    /// </summary>
    public enum AudioEncodingType
    {
        ENCODING_NONE = -1,
        MPEG = 0,
        AC3,
        AAV,
        HEAAV,
    }

    /// <summary>
    /// Must stay numerically in step with ServiceEncodingType.SubtitleMode for the cast in
    /// GetSubtitleModeType.
    /// </summary>
    public enum SubtitleMode
    {
        Normal = 0,
        HardOfHearing,
        Max,
    }

    public static class ServiceElementData
    {
        /// <summary>
        /// Created when the class first initializes. If construction throws, ServiceElementData
        /// becomes unusable for the rest of the process.
        /// </summary>
        private static Privilege.PrivilegeUtil privTest = new Privilege.PrivilegeUtil();

        /// <summary>
        /// Get subtitle language of current program.
        /// </summary>
        /// <returns> The number of subtitle language of current program if success, negative number (int) otherwise. </returns>
        public static int GetSizeOfSubtitleLanguageList()
        {
            try
            {
                // The privilege check must come before the native call so that a denied app never
                // reaches the library.
                privTest.PrivilegeChecker();
                int ret = Interop.CoreAppServiceAPI.get_size_of_subtitle_list();
                Log.Info("CoreAppServiceAPI", "get_size_of_subtitle_list: " + ret);
                return ret;
            }
            catch (MethodAccessException e)
            {
                // A denied privilege reaches the caller as a plain Exception, with the
                // MethodAccessException as its inner exception. Other exceptions pass through
                // unwrapped.
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Get audio language of current program.
        /// </summary>
        /// <returns> The number of audio language of current program if success, negative number (int) otherwise. </returns>
        public static int GetSizeOfAudioLanguageList()
        {
            try
            {
                privTest.PrivilegeChecker();
                int ret = Interop.CoreAppServiceAPI.get_size_of_audio_list();
                Log.Info("CoreAppServiceAPI", "get_size_of_audio_list: " + ret);
                return ret;
            }
            catch (MethodAccessException e)
            {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Get language code of a particular subtitle list
        /// </summary>
        /// <param name="index">index of the subtitle list </param>
        /// <returns> The language code of subtitle language if success, negative number (int) otherwise.</returns>
        public static int GetSubtitleLanguageCode(int index)
        {
            try
            {
                privTest.PrivilegeChecker();
                int ret = Interop.CoreAppServiceAPI.get_subtitle_language_code_for_index(index);
                Log.Info("CoreAppServiceAPI", "get_subtitle_language_code_for_index index=" + index + "ret=" + ret);
                return ret;
            }
            catch (MethodAccessException e)
            {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Get language code of a specific audio list
        /// </summary>
        /// <param name="index">index of the audio list </param>
        /// <returns> The language code of audio language if success, negative number (int) otherwise. </returns>
        public static int GetAudioLanguageCode(int index)
        {
            try
            {
                privTest.PrivilegeChecker();
                int ret = Interop.CoreAppServiceAPI.get_audio_language_code_for_index(index);
                Log.Info("CoreAppServiceAPI", "get_audio_language_code_for_index index=" + index + "ret=" + ret);
                return ret;
            }
            catch (MethodAccessException e)
            {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Get audio encoding type of current program for particular index.
        /// </summary>
        /// <param name="index">index of the audio  list.</param>
        /// <returns> The encoding type (Enum) of audio if success, negative encoding type of audio otherwise. </returns>
        public static AudioEncodingType GetAudioEncodingType(int index)
        {
            try
            {
                privTest.PrivilegeChecker();
                // The native enum is cast by its numeric value, so a failure code that no member
                // names still comes back as an AudioEncodingType value.
                AudioEncodingType encodingType = (AudioEncodingType)Interop.CoreAppServiceAPI.get_audio_encoding_for_index(index);
                Log.Info("CoreAppServiceAPI", "get_audio_encoding_for_index index=" + index + "ret=" + encodingType);
                return encodingType;
            }
            catch (MethodAccessException e)
            {
                throw new Exception("Access Denied", e);
            }
        }

        /// <summary>
        /// Get subtitle mode type of current program for particular index.
        /// </summary>
        /// <param name="index">index of the subtitle list.</param>
        /// <returns> The subtitle mode type (Enum) of subtitle if success, -1 otherwise. </returns>
        public static SubtitleMode GetSubtitleModeType(int index)
        {

            try
            {
                privTest.PrivilegeChecker();
                // The native value is cast by number. A -1 failure result comes back as an unnamed
                // SubtitleMode value, not as a named member.
                SubtitleMode subtitleMode = (SubtitleMode)Interop.CoreAppServiceAPI.get_subtitle_mode_for_index(index);
                Log.Info("CoreAppServiceAPI", "get_subtitle_mode_for_index index=" + index + "ret=" + subtitleMode);
                return subtitleMode;
            }
            catch (MethodAccessException e)
            {
                throw new Exception("Access Denied", e);
            }
        }
    }
}

namespace ServiceEncodingType
{
    /// <summary>
    /// Mirrors the native return type of get_audio_encoding_for_index. The numbers must match the
    /// public AudioEncodingType exactly.
    /// </summary>
    internal enum AudioEncoding
    {
        ENCODING_NONE = -1,
        MPEG = 0,
        AC3,
        AAV,
        HEAAV,
    };

    /// <summary>
    /// Mirrors the native return type of get_subtitle_mode_for_index. Keep it aligned with the
    /// public SubtitleMode.
    /// </summary>
    internal enum SubtitleMode
    {
        Normal = 0,
        HardOfHearing,
        Max,
    }
}
