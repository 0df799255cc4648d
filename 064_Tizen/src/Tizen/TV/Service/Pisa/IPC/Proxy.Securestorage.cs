/*
 * Reads one secret string for the IPC layer out of the platform secure storage. Initialize builds
 * the credentials from fixed module and uuid constants, and it must succeed before GetSecretKey
 * can return anything but an empty string. GetData then reads the named object with those
 * credentials and decodes its bytes as text.
 */
using Tizen.TV.Security.SecureStorage;
using System.Text;

namespace Tizen.TV.Service.Pisa.IPC
{
    //    secure storage handling function
    internal class PisaIPCProxySecureStorage
    { 
        private const uint PisaServiceSecureStorageModuleId = SSCredentials.SSDataPISA_SERVICE_NATIVE.PISA_SERVICE_NATIVE_moduleid;
        private const ulong PisaServiceSecureStorageUuid1 = SSCredentials.SSDataPISA_SERVICE_NATIVE.PISA_SERVICE_NATIVE_uuid1;
        private const ulong PisaServiceSecureStorageUuid2 = SSCredentials.SSDataPISA_SERVICE_NATIVE.PISA_SERVICE_NATIVE_uuid2;
        private const uint PisaServiceCredentialVersionMajor = 1;
        private const uint PisaServiceCredentialVersionMinor = 0;
        private const string PisaServiceObjectName = @"pisa_ipc_key";

        /// <summary>
        /// Set only by Initialize; GetData refuses to read while it is false.
        /// </summary>
        private bool IsInitialized;
        private Credentials PisaCreds;

        internal PisaIPCProxySecureStorage()
        {
            IsInitialized = false;
            PisaCreds = new Credentials();
        }

        /// <summary>
        /// Fills PisaCreds in place through the ref argument and records whether that succeeded.
        /// Calling it again re-initialises the credentials and can turn IsInitialized back to
        /// false.
        /// </summary>
        internal bool Initialize()
        {
            int ret = Tizen.TV.Security.SecureStorage.API.InitCredentials(ref PisaCreds, PisaServiceSecureStorageModuleId, PisaServiceSecureStorageUuid1, PisaServiceSecureStorageUuid2, PisaServiceCredentialVersionMajor, PisaServiceCredentialVersionMinor);
            if (ret != (int)ErrorType.None)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "Initialization for credential has failed.");
                IsInitialized = false;
            }
            else
            {					
                InternalLog.Info("PISA_DOT_NET_IPC", "Initialization done.");
                IsInitialized = true;
            }
            return IsInitialized;
        }
        /// <summary>
        /// Returns false with an empty value when not initialised or when the read fails. A
        /// successful read that yields no bytes returns true with an empty value, so an empty
        /// object and a missing one look the same in the string alone.
        /// </summary>
        private bool GetData(string objectName, out string value)
        {
            value = "";
			
            if (IsInitialized == false)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "Not initialized.\n");					
                return false;
            }

            byte [] Data = null;
            int ret = API.Read(ref Data, objectName, PisaCreds);
            if(ret != (int)ErrorType.None)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "ObjectName " + objectName + " is not installed. Need to (re)install");
                return false;
            }
            else
            {
                if(Data != null)
                {
                    // Encoding.Default is the process default (UTF-8 on .NET Core), so the stored
                    // bytes are read as text in that encoding.
                    value = System.Text.Encoding.Default.GetString(Data);
                    return true;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Returns the value even when GetData fails, so a failure shows up only as an empty string
        /// and an error log.
        /// </summary>
        internal string GetSecretKey() // key should exactly same as the Daemon's key.
        {
            string value;
            if (GetData(PisaServiceObjectName, out value))
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "GetData Success");
            }
            return value;
        }
    }
}
