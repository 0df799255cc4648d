/*
 * Stores, reads and deletes named data blobs through the native secure storage client under a
 * Credentials structure. Callers first fill that structure with InitCredentials and may update it
 * with SetSecurityParam. Each public static method runs SecureStorageCheckPrivilege on the static
 * privChecker first. It then copies the Credentials value into a freshly allocated unmanaged
 * block, passes that pointer to the native call and frees the block in a finally clause.
 * InitCredentials and SetSecurityParam copy the block back into the caller's ref argument only on
 * success. Write, Read and Delete always use an empty base path and no options.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Tizen.TV.Security.Privilege;
using Log = Tizen.Log;

namespace Tizen.TV.Security.SecureStorage
{
    /// @cond DOXYGEN_SUPPRESS
    internal class Library
    {
        internal const string Name = "securestorage-client";
    }
    /// @endcond

    /// <include file="../Tizen.TV.Security.SecureStorage/API.xml" path="Tizen.TV.Security/API/SecureStorage" />
    public class API
    {
        private const string LogTag = "Tizen.TV.Security.SecureStorage";
        /// <summary>
        /// Static fields shared by every instance and set by each constructor run. privChecker's
        /// construction fills them before any static method checks.
        /// </summary>
        private static string privilegeName;
        private static string smackLabel;
        private static string uid;
        private static string clientSession;

        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <since_tizen> TV 4 </since_tizen>
        public API()
        {
            privilegeName = "http://tizen.org/privilege/internal/default/platform";
            smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
            // A nonzero result throws, and for the instance in privChecker that makes the type
            // fail to initialize.
            if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
                throw new Exception("Cynara Initialization Fail");
        }
        ~API()
        {
            Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
        }

        /// <summary>
        /// Checks whether app which calls this API has platform level license
        /// </summary>
        public void SecureStorageCheckPrivilege()
        {
            int resultCheck = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
            Log.Info(LogTag, "CynaraCheck return value:" + resultCheck.ToString());
            // 2 is Cynara.CYNARA_API_ACCESS_ALLOWED.
            if (resultCheck != 2)
            {
                Log.Error(LogTag, "CynaraCheck denied (return value:" + resultCheck.ToString() + " /smackLabel:" + smackLabel + " /privilege name:" + privilegeName + ")");
                throw new MethodAccessException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// creds points to an unmanaged block supplied by the caller, which the native side fills.
        /// </summary>
        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int ss_init_credential([Out] IntPtr creds, [In] uint module_id,
                                       [In] ulong a, [In] ulong b, [In] uint major_ver, [In] uint minor_ver);

        /// <include file="../Tizen.TV.Security.SecureStorage/API.xml" path="Tizen.TV.Security/API/InitCredentials/*" />
        public static int InitCredentials(ref Credentials cred, uint module_id, ulong a, ulong b, uint major_ver, uint minor_ver)
        {
            privChecker.SecureStorageCheckPrivilege();
            int ret = 1;

            Log.Info(LogTag, "Entering InitCredentials()");
            // Marshal.SizeOf gives the unmanaged size of the Credentials layout, which may differ
            // from its managed size.
            IntPtr GetOut = Marshal.AllocHGlobal(Marshal.SizeOf(cred));

            try
            {
                // fDeleteOld is false because the block is fresh and holds no earlier structure
                // whose references would need freeing.
                Marshal.StructureToPtr(cred, GetOut, false);  // copy the managed structure to unmanaged memory
                ret = ss_init_credential(GetOut, module_id, a, b, major_ver, minor_ver);
                // On failure cred keeps the value the caller passed.
                if(ret == (int)ErrorType.None) //success
                    cred = (Credentials)Marshal.PtrToStructure(GetOut, typeof(Credentials)); //A copy, not the same reference as the input.
            }
            finally
            {
                Marshal.FreeHGlobal(GetOut); //free the unmanaged memory
            }
            Log.Info(LogTag, "Leaving InitCredentials()");
            return ret;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int ss_write([In] byte[] data, [In] uint dataSize, [In] uint offset, [In] string basePath,
                                  [In] string dataName, [In] IntPtr creds, [In] uint options);

        /// <include file="../Tizen.TV.Security.SecureStorage/API.xml" path="Tizen.TV.Security/API/Write/*" />
        public static int Write(byte[] BytesToWrite, string DataName, Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "Entering Write()");
            int ret = 1;
            // A null BytesToWrite throws NullReferenceException here, and the length is passed as
            // an unsigned size.
            uint DataSize = (uint)BytesToWrite.Length;
            string BaseDir = "";

            IntPtr GetOut = Marshal.AllocHGlobal(Marshal.SizeOf(Creds));
            try
            {
                Marshal.StructureToPtr(Creds, GetOut, false);  // copy the managed structure to unmanaged memory
                // Writes the whole array at offset zero with an empty base path and no options.
                ret = ss_write(BytesToWrite, DataSize, (uint)OffsetType.Zero, BaseDir, DataName, GetOut, (uint)OptionType.None);
            }
            finally
            {
                Marshal.FreeHGlobal(GetOut); //free the unmanaged memory
            }

            Log.Info(LogTag, "Leaving Write()");
            return ret;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        unsafe extern static int ss_read([In, Out] byte** p_Result, [In, Out] uint* p_DataSize,
            [In] uint offset, [In] string basePath, [In] string dataName, [In] IntPtr creds,[In] uint options);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        unsafe extern static int ss_free_buffer([In, Out] byte* buffer);

        /// <include file="../Tizen.TV.Security.SecureStorage/API.xml" path="Tizen.TV.Security/API/Read/*" />
        public static unsafe int Read(ref byte[] BufferForRead, string DataName, Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "Entering Read()");
            int ret = 1;
            uint DataSize = 0;
            string BaseDir = "";

            IntPtr GetOut = Marshal.AllocHGlobal(Marshal.SizeOf(Creds));
            try
            {
                Marshal.StructureToPtr(Creds, GetOut, false);  //copy the managed structure to unmanaged memory
                byte* p_Result;
                // The native side allocates the result and reports its address and size through
                // the two pointers passed by address.
                ret = ss_read(&p_Result, &DataSize, 0, BaseDir, DataName, GetOut, (uint)OptionType.None);

                // On failure BufferForRead keeps whatever array the caller passed, so callers must
                // check ret before using it.
                if (ret == (int)ErrorType.None)
                {
                    // DataSize is cast from uint to int, so a 16-byte result gives a 16-element
                    // array that Marshal.Copy fills before the native buffer is freed.
                    BufferForRead = new byte[(int)DataSize];
                    IntPtr ptrResult = new IntPtr(p_Result);
                    Marshal.Copy(ptrResult, BufferForRead, 0, (int)DataSize);
                    ss_free_buffer(p_Result); //free the buffer returned by the native side
                }
            }
            finally
            {
                Marshal.FreeHGlobal(GetOut); //free the unmanaged memory
            }

            Log.Info(LogTag, "Leaving Read()");
            return ret;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int ss_delete([In] string basePath, [In] string dataName, [In] IntPtr creds, [In] uint options);

        /// <include file="../Tizen.TV.Security.SecureStorage/API.xml" path="Tizen.TV.Security/API/Delete/*" />
        public static int Delete(string DataName, Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "Entering Delete()");
            int ret = 1;
            string BaseDir = "";

            IntPtr GetOut = Marshal.AllocHGlobal(Marshal.SizeOf(Creds));
            try
            {
                Marshal.StructureToPtr(Creds, GetOut, false);  // copy the managed structure to unmanaged memory
                // Deletes by name with the same empty base path that Write and Read use.
                ret = ss_delete(BaseDir, DataName, GetOut, (uint)OptionType.None);
            }
            finally
            {
                Marshal.FreeHGlobal(GetOut); //free the unmanaged memory
            }

            Log.Info(LogTag, "Leaving Delete()");
            return ret;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int ss_set_security_param([In] string certfile, [In] string signfile, [In][Out] IntPtr cred);

        /// <include file="../Tizen.TV.Security.SecureStorage/API.xml" path="Tizen.TV.Security/API/SetSecurityParam/*" />
        public static int SetSecurityParam(string CertPath, string SignPath, ref Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "Entering SetSecurityParam()");
            int ret = 1;

            IntPtr GetOut = Marshal.AllocHGlobal(Marshal.SizeOf(Creds));
            try
            {
                Marshal.StructureToPtr(Creds, GetOut, false);  // copy the managed structure to unmanaged memory
                // The block is marshaled in and out, so its contents after a successful call are
                // what gets copied back into Creds.
                ret = ss_set_security_param(CertPath, SignPath, GetOut);
                if (ret == (int)ErrorType.None) //success
                    Creds = (Credentials)Marshal.PtrToStructure(GetOut, typeof(Credentials)); //A copy, not the same reference as the input.
                else
                    Log.Error(LogTag, "Failed to check cert");
            }
            finally
            {
                Marshal.FreeHGlobal(GetOut); //free the unmanaged memory
            }
            Log.Info(LogTag, "Leaving SetSecurityParam()");
            return ret;
        }

        /// <summary>
        /// This initializer runs before privChecker is first read. A failed constructor therefore
        /// makes every method throw TypeInitializationException.
        /// </summary>
        private static API privChecker = new API();
    }
}
