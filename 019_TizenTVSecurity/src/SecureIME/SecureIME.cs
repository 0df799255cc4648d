/*
 * Wraps the native secure input library. It creates a session from a public key and private data,
 * feeds key events, fetches the encrypted result, decrypts it with an RSA key pair and closes the
 * session. Every public method first calls SecureIMECheckPrivilege on the static privChecker
 * instance, whose constructor has already stored the Smack label and uid in static fields.
 * CynaraCheck caches an allowed answer, so after the first success later checks skip the native
 * privilege service. Buffers allocated on the native side are copied into managed arrays and then
 * released with CsapiSIMEfreemem.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

using Tizen.TV.Security.Privilege;
using Log = Tizen.Log;

namespace Tizen.TV.Security.SecureIME
{
    /// @cond DOXYGEN_SUPPRESS
    internal class Library
    {
        internal const string Name = "/usr/lib/libsecureime.so";
    }
    /// @endcond

    /// <include file="../Tizen.TV.Security.SecureIME/API.xml" path="Tizen.TV.Security/API/SecureIME" />
    public class API
    {
        /// <summary>
        /// Static fields set by each constructor run and shared by every instance, so another new
        /// API() overwrites them.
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
            // Reads the process's Smack label from procfs as the subject of the privilege check.
            smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
            if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
                throw new Exception("Cynara Initialization Fail");
        }
        /// <summary>
        /// privChecker is held by a static field, so that instance stays reachable while the type
        /// is in use.
        /// </summary>
        ~API()
        {
            Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
        }

        private void SecureIMECheckPrivilege()
        {
            int resultCheck = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
            // 2 equals Cynara.CYNARA_API_ACCESS_ALLOWED, and any other answer becomes a
            // MethodAccessException.
            if (resultCheck != 2)
                throw new MethodAccessException("Only allowed for platform level privileged app");
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int CsapiSIMEcreate([In] int iType, [In] int iMethod, [In] int uMinLen, [In] int uMaxLen, [In] byte[] publicKey,
                                       [In] int uNLen, [In] int uELen, [In] byte[] privateData, [In] int dataLen);

        /// <include file="../Tizen.TV.Security.SecureIME/API.xml" path="Tizen.TV.Security/API/CreateSIME/*" />
        public static int CreateSIME(int iType, int iMethod, int uMinLen, int uMaxLen, byte[] publicKey, byte[] ge, byte[] privateData)
        {
            int isResult = (int)ErrorType.None;
            privChecker.SecureIMECheckPrivilege();
            // Builds one buffer holding publicKey followed by ge, and the native side receives
            // both lengths to split it again. For a 256-byte publicKey and a 3-byte ge, the buffer
            // is 259 bytes: publicKey fills 0..255, ge fills 256..258, and the call gets uNLen 256
            // and uELen 3.
            byte[] pubKeyWithGE = new byte[publicKey.Length + ge.Length];
            int pubKeyLen = 0;
            // After this loop pubKeyLen equals publicKey.Length and serves as the write index for
            // the ge bytes.
            for (pubKeyLen = 0; pubKeyLen <= publicKey.Length - 1; pubKeyLen++)
                pubKeyWithGE[pubKeyLen] = publicKey[pubKeyLen];
            for (int i = 0; i <= ge.Length - 1; i++)
            {
                pubKeyWithGE[pubKeyLen] = ge[i];
                pubKeyLen++;
            }

            Log.Info("SIME", "pubKeyWithGE len = " + pubKeyWithGE.Length.ToString());
            // This line logs every byte of ge, whatever its length, before the native create call.
            Log.Info("SIME", "GE = " + BitConverter.ToString(ge));

            // A null publicKey or ge throws NullReferenceException when the buffer is sized, and a
            // null privateData throws when its Length is read here.
            isResult = CsapiSIMEcreate(iType, iMethod, uMinLen, uMaxLen, pubKeyWithGE, publicKey.Length, ge.Length, privateData, privateData.Length);
            return isResult;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int CsapiSIMEevent([In][MarshalAs(UnmanagedType.LPStr)] string keycode, out int rawInputLen, out int isCloseNeeded);

        /// <include file="../Tizen.TV.Security.SecureIME/API.xml" path="Tizen.TV.Security/API/ProcessKeyEvent/*" />
        public static int ProcessKeyEvent(string keyname, out int closeNeeded)
        {
            int isResult = (int)ErrorType.None;
            privChecker.SecureIMECheckPrivilege();
            int res_RawInputLen;
            int res_bCloseNeeded;

            // keyname is marshaled as an ANSI C string, and rawInputLen is only logged, not
            // returned to the caller.
            isResult = CsapiSIMEevent(keyname, out res_RawInputLen, out res_bCloseNeeded);
            closeNeeded = res_bCloseNeeded;
            Log.Info("SIME", "rawInputLen" + res_RawInputLen.ToString() + "closeNeeded" + closeNeeded.ToString());
            return isResult;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        unsafe extern static int CsapiSIMEgetdata(out byte* encryptedKey, out int encryptedKeyLen, out byte* encryptedData,
                                               out int encryptedDataLen, out int rawInputLen);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        unsafe extern static int CsapiSIMEfreemem([In] byte* buffer);

        /// <include file="../Tizen.TV.Security.SecureIME/API.xml" path="Tizen.TV.Security/API/GetData/*" />
        public static unsafe int GetData(out byte[] bufferOfEncryptedKey, out byte[] bufferOfEncryptedData, out int rawInputLen)
        {
            int isResult = (int)ErrorType.None;
            privChecker.SecureIMECheckPrivilege();
            byte* res_encryptedKey;
            int res_encryptedKeyLen;
            byte* res_encryptedData;
            int res_encryptedDataLen;
            int res_rawInputLen;

            // The native call hands back two buffers it allocated, their lengths and the raw input
            // length.
            isResult = CsapiSIMEgetdata(out res_encryptedKey, out res_encryptedKeyLen, out res_encryptedData,
                                         out res_encryptedDataLen, out res_rawInputLen);

            rawInputLen = res_rawInputLen;

            // Each buffer is copied into a managed array before CsapiSIMEfreemem releases it,
            // because freeing first would leave Marshal.Copy reading released memory.
            bufferOfEncryptedKey = new byte[res_encryptedKeyLen];
            IntPtr ptrEncKey = new IntPtr(res_encryptedKey);
            Marshal.Copy(ptrEncKey, bufferOfEncryptedKey, 0, res_encryptedKeyLen);
            CsapiSIMEfreemem(res_encryptedKey);

            bufferOfEncryptedData = new byte[res_encryptedDataLen];
            IntPtr ptrEncData = new IntPtr(res_encryptedData);
            Marshal.Copy(ptrEncData, bufferOfEncryptedData, 0, res_encryptedDataLen);
            CsapiSIMEfreemem(res_encryptedData);


            Log.Info("SIME", "encryptedKeyLen" + res_encryptedKeyLen.ToString() + "encryptedDataLen" + res_encryptedDataLen.ToString()
                                                        + "rawInputLen" + res_rawInputLen.ToString());

            // Formats each byte as two uppercase hex digits, so bytes 0x0A 0xFF become "0AFF".
            StringBuilder strEncryptedKey = new StringBuilder();
            for (int i = 0; i < bufferOfEncryptedKey.Length; i++)
                strEncryptedKey.Append(string.Format("{0:X2}", bufferOfEncryptedKey[i]));
            Log.Info("SIME", "ENCRYPTEDKEY = " + strEncryptedKey.ToString());

            StringBuilder strEncryptedData = new StringBuilder();
            for (int i = 0; i < bufferOfEncryptedData.Length; i++)
                strEncryptedData.Append(string.Format("{0:X2}", bufferOfEncryptedData[i]));
            Log.Info("SIME", "bufferOfEncryptedData = " + strEncryptedData.ToString());

            return isResult;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        unsafe extern static int CsapiSIMEdecryptWithRSAKeyPair([In] byte[] pubKey, [In] int pubKeyLen, [In] byte[] privKey,
                                                             [In] int privKeyLen, [In] int privDataLen, [In] byte[] encryptedKey,
                                                             [In] int encryptedKeyLen, [In] byte[] encryptedData, [In] int encryptedDataLen,
                                                             out byte* plainTxt, out int plainTxtLen);

        /// <include file="../Tizen.TV.Security.SecureIME/API.xml" path="Tizen.TV.Security/API/DecryptWithRSAKeyPair/*" />
        public static unsafe int DecryptWithRSAKeyPair(ref byte[] pubKey, ref byte[] privKey, int privDataLen,
                                                         ref byte[] encryptedKey, ref byte[] encryptedData, out byte[] plainTxt)
        {
            int isResult = (int)ErrorType.None;
            privChecker.SecureIMECheckPrivilege();
            byte* plain;
            int plainLen;
            // Lengths come from the arrays themselves, and the ref arrays are only read here, not
            // reassigned.
            isResult = CsapiSIMEdecryptWithRSAKeyPair(pubKey, pubKey.Length, privKey, privKey.Length, privDataLen,
                                                    encryptedKey, encryptedKey.Length, encryptedData, encryptedData.Length,
                                                    out plain, out plainLen);


            // The plaintext is copied into a managed array and then the native buffer is released.
            plainTxt = new byte[plainLen];
            IntPtr ptrDecBuf = new IntPtr(plain);
            Marshal.Copy(ptrDecBuf, plainTxt, 0, plainLen);
            CsapiSIMEfreemem(plain);

            return isResult;
        }

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        static extern int CsapiSIMEclose();

        /// <include file="../Tizen.TV.Security.SecureIME/API.xml" path="Tizen.TV.Security/API/DeleteSIME/*" />
        public static int DeleteSIME()
        {
            int isResult = (int)ErrorType.None;
            privChecker.SecureIMECheckPrivilege();
            isResult = CsapiSIMEclose();
            return isResult;
        }

        /// <summary>
        /// This initializer runs before privChecker is first read by a static method. A missing
        /// label file or a failed Cynara init therefore makes the type throw
        /// TypeInitializationException.
        /// </summary>
        private static API privChecker = new API();
    }
}
