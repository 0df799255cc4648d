/*
 * Installs SDP packages from a file path or a byte buffer through native libsdp calls. The static
 * constructor runs once, on first use of API, and checks the platform privilege by passing the
 * process's Smack label from /proc/self/attr/current and its uid to Cynara.CynaraCheck. If that
 * answer is not allowed, the constructor throws, and every use of API then fails with
 * TypeInitializationException. Once the check passes, both install methods hand their input to the
 * native library and return its result code unchanged.
 */
namespace Tizen.TV.Security.SDP
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using Tizen.TV.Security.Privilege;
    using Log = Tizen.Log;

    /// @cond DOXYGEN_SUPPRESS
    #region Dll Import
    internal class Library
    {
        internal const string Name = "libsdp.so.0";
    }
    #endregion
    /// @endcond

    /// <include file="../Tizen.TV.Security.SDP/API.xml" path="Tizen.TV.Security/API/SDP" />
    public class API
    {
        private const string LogTag = "Tizen.TV.Security.SDP";
        private static uint sdpEncDisabled;
        private static uint sdpEncUsePredefinedKey;

        static API()
        {
            sdpEncDisabled = 0;
            // Option values for the native calls: the file path uses sdpEncUsePredefinedKey and
            // the buffer path uses sdpEncDisabled, each with a null key pointer.
            sdpEncUsePredefinedKey = 2;

            string privilegeName = "http://tizen.org/privilege/internal/default/platform";
            string clientSession = "";
            string smackLabel;
            string uid;
            int resultCheck;

            if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
                throw new Exception("Cynara Initialization Fail");

            try
            {
                smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                resultCheck = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
                Log.Info(LogTag, "CynaraCheck return value:" + resultCheck.ToString());
                // 2 is the value of Cynara.CYNARA_API_ACCESS_ALLOWED, and any other result stops
                // type initialization.
                if (resultCheck != 2)
                {
                    Log.Error(LogTag, "CynaraCheck denied (return value:" + resultCheck.ToString() + " /smackLabel:" + smackLabel + " /privilege name:" + privilegeName + ")");
                    throw new MethodAccessException("Only allowed for platform level privileged app");
                }
            }
            finally
            {
                // Runs whether the check passed or threw.
                Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
            }
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int sdp_install_from_file([In] string packagePath, [In] uint options, [In] IntPtr key);

        /// <include file="../Tizen.TV.Security.SDP/API.xml" path="Tizen.TV.Security/API/InstallFromFile/*" />
        public static int InstallFromFile(string PackagePath)
        {
            Log.Info(LogTag, "Entering InstallFromFile()");
            int ret = 1;

            try
            {
                // PackagePath is marshaled as a native string.
                ret = sdp_install_from_file(PackagePath, sdpEncUsePredefinedKey, IntPtr.Zero);
            }
            finally
            {
            }

            Log.Info(LogTag, "Leaving InstallFromFile()");
            return ret;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int sdp_install_from_buffer([In] byte[] buffer, [In] uint bufferSize, [In] uint options, [In] IntPtr key);

        /// <include file="../Tizen.TV.Security.SDP/API.xml" path="Tizen.TV.Security/API/InstallFromBuffer/*" />
        public static int InstallFromBuffer(byte[] DataBuffer)
        {
            Log.Info(LogTag, "Entering InstallFromBuffer()");
            int ret = 1;

            // A null DataBuffer throws NullReferenceException here, before any native call, and an
            // empty array gives a size of 0.
            uint BufSize = (uint)DataBuffer.Length;

            try
            {
                ret = sdp_install_from_buffer(DataBuffer, BufSize, sdpEncDisabled, IntPtr.Zero);
            }
            finally
            {
            }

            Log.Info(LogTag, "Leaving InstallFromBuffer()");
            return ret;
        }

    }
}
