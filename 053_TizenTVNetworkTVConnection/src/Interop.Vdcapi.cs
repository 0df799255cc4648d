/*
 * Declares the client library's exports for online checks, DNS changes, HTTP checks, NTP, wake
 * settings and Wi-Fi control. The imports have no EntryPoint, so each C# method name is the symbol
 * looked up in the library; renaming a method breaks its binding at the first call. Asynchronous
 * checks come as pairs: a Set... call registers a Cdecl delegate with userData, the result later
 * arrives through that delegate, and the matching Unset... call removes it. Values returned
 * through ref and out parameters are written by native code into the caller's variables.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Network.WiFi;
using Tizen.TV.Network.TVConnection;

/// <summary>
/// The TV network daemon's client library (vdcapi): online checks, DNS, NTP, Wi-Fi module and the
/// other network utilities that NetworkAPIs and WifiAPIs reach. Each call returns a
/// ConnectionError code.
/// </summary>
internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// The loader looks up this exact file name, which has no ABI suffix.
        /// </summary>
        public const string Vdcapi = "libvdcapi.so";
    }

    internal static partial class Vdcapi
    {
        /// <summary>
        /// Native code calls these delegates. Each instance must stay referenced from managed code
        /// until its Unset... call; otherwise the garbage collector may free it while native code
        /// still holds its pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ClientRegistrationStateChangedCallback(int result, IntPtr eventData, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DNSLookupStateChangedCallback(int error, int result, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void IsOnlineAsyncStateChangedCallback(int result, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void IsOnlineIPV6AsyncStateChangedCallback(int result, IntPtr userData);
        /// <summary>
        /// Here the native userData is marshaled as TcpSynUserData rather than arriving as an
        /// IntPtr.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void TcpSynStateChangedCallback(int result, TcpSynUserData userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WifiIsOnlineAsyncStateChangedCallback(int result, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WifiIsOnlineIPV6AsyncStateChangedCallback(int result, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WifiScanFinishedStateChangedCallback(int error, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WifiAPGatewayAsyncStateChangedCallback(int error, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WifiAPGateway6AsyncStateChangedCallback(int error, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WifiSingleChannelScanStateChangedCallback(int error, int userData);

        /// <summary>
        /// The Set and Unset pairs take the connection handle as a plain IntPtr. The caller keeps
        /// that handle alive, and it must stay valid while a callback is registered.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetClientRegistrationStateChangedCallback(IntPtr connection, ClientRegistrationStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetClientRegistrationStateChangedCallback(IntPtr connection);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetDNSLookupStateChangedCallback(IntPtr connection, DNSLookupStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetDNSLookupStateChangedCallback(IntPtr connection);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetIsOnlineAsyncStateChangedCallback(IntPtr connection, IsOnlineAsyncStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetIsOnlineAsyncStateChangedCallback(IntPtr connection);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetIsOnlineIPV6AsyncStateChangedCallback(IntPtr connection, IsOnlineIPV6AsyncStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetIsOnlineIPV6AsyncStateChangedCallback(IntPtr connection);
        /// <summary>
        /// Besides the callback, this Set call carries the request itself. target is sent as a C
        /// string, and timeout and port as plain ints.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetTcpSynStateChangedCallback(IntPtr connection, string target, int timeout, int port, TcpSynStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetTcpSynStateChangedCallback(IntPtr connection);

        /// <summary>
        /// addressFamily is a raw int, not an enum, so the caller passes the native constant
        /// directly.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int NetworkChangeDNS(IntPtr connection, int addressFamily, string dns);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int RestoreDNSServer(IntPtr connection);
        /// <summary>
        /// result is passed by reference: its current value goes in and native code may overwrite
        /// it. The return code and result are separate values.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int CheckHTTP(IntPtr connection, string url, string keyword, string requestHeader, ref int result);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetArpIntervalForCheckGateway(IntPtr connection, int arpInterval);
        /// <summary>
        /// Declared ref rather than out, so the caller must assign arpInterval before the call;
        /// native code replaces it with the stored interval.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int GetArpIntervalForCheckGateway(IntPtr connection, ref int arpInterval);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetVendorName(IntPtr connection, string vendor);
        /// <summary>
        /// For the out string, the marshaler converts the char* the library returns into a managed
        /// string and takes ownership of the native buffer. fromCache crosses as a 4-byte integer.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int GetVendorName(IntPtr connection, out string vendor, bool fromCache);

        /// <summary>
        /// This call and the Util calls below take no connection handle. Their bool arguments go as
        /// 4-byte integers.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetVDPrint(bool flag);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UtilSetSTSMode(bool mode);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UtilSetWakeOnMobileMode(bool mode);
        /// <summary>
        /// mode is written through the reference as an int, not a bool.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UtilGetWakeOnMobileMode(ref int mode);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UtilSetNTPTimeServer(string address);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UtilSetUseNTP(bool use);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UtilRunEUWirelessRegulationTestMode(string options);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UtilResetNetworkSettingInfo();
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UtilSetWowFilterSourceIP(string ip);
        /// <summary>
        /// SaveNetworkInfo and RestoreNetworkInfo take no arguments, so only their return codes
        /// report anything.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SaveNetworkInfo();
        [DllImport(Libraries.Vdcapi)]
        internal static extern int RestoreNetworkInfo();

        /// <summary>
        /// The Wi-Fi variants of the online checks follow the same Set/Unset pairing on a
        /// connection handle.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetWifiIsOnlineAsyncStateChangedCallback(IntPtr connection, WifiIsOnlineAsyncStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetWifiIsOnlineAsyncStateChangedCallback(IntPtr connection);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetWifiIsOnlineIPV6AsyncStateChangedCallback(IntPtr connection, WifiIsOnlineIPV6AsyncStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetWifiIsOnlineIPV6AsyncStateChangedCallback(IntPtr connection);
        /// <summary>
        /// This Set call takes no connection handle, only the callback and userData.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetWifiScanFinishedStateChangedCallback(WifiScanFinishedStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetWifiScanFinishedStateChangedCallback(IntPtr connection);
        /// <summary>
        /// SafeWiFiManagerHandle is marshaled as its underlying handle value. The runtime holds a
        /// reference on it for the length of the call, so it cannot be released while the call
        /// runs.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetWifiAPGatewayAsyncStateChangedCallback(SafeWiFiManagerHandle wifi, WifiAPGatewayAsyncStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetWifiAPGatewayAsyncStateChangedCallback(IntPtr connection);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetWifiAPGateway6AsyncStateChangedCallback(SafeWiFiManagerHandle wifi, WifiAPGateway6AsyncStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetWifiAPGateway6AsyncStateChangedCallback(IntPtr connection);
        /// <summary>
        /// The channel is given at registration, together with the callback.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int SetWifiSingleChannelScanStateChangedCallback(int channel, WifiSingleChannelScanStateChangedCallback callback, IntPtr userData);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int UnsetWifiSingleChannelScanStateChangedCallback(IntPtr connection);

        /// <summary>
        /// WifiSetModuleHigh and WifiSetModuleLow take no arguments; WifiIsModuleHigh reports the
        /// state through isHigh as an int.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiSetModuleHigh();
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiSetModuleLow();
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiIsModuleHigh(ref int isHigh);
        /// <summary>
        /// protocol comes back as an owned managed copy, as with GetVendorName.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiAPGetProtocol(SafeWiFiManagerHandle wifi, out string protocol);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiAPGetBandwidth(SafeWiFiManagerHandle wifi, ref int bandwidth);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiCheckTDLSP2PHandoverFeature(ref int featureSupported);
        /// <summary>
        /// passphrase comes back the same way, so the caller holds it as a managed string.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiGetAPPassphrase(out string passphrase);
        /// <summary>
        /// bssid is sent as a null-terminated C string.
        /// </summary>
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiSetBSSID(string bssid);
        [DllImport(Libraries.Vdcapi)]
        internal static extern int WifiFlushBss();
    }
}
