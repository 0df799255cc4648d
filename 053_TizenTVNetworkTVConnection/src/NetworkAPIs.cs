using System;
using System.Reflection;
using Tizen.Network.Connection;

namespace Tizen.TV.Network.TVConnection
{
    /// <summary>
    /// This interface provides network configuration and monitoring api
    /// </summary>
    public static class NetworkAPIs
    {
        #region events
        /// <summary>
        /// Called when the client is registered with the network interface
        /// </summary>
        public static event EventHandler<ClientRegistrationStateChangedEventArgs> ClientRegistrationStateEventArgs
        {
            add
            {
                // Every public event forwards to the shared NetworkAPIsImpl instance, so handlers
                // live on that singleton and stay subscribed until removed.
                NetworkAPIsImpl.Instance.ClientRegistrationStateEventArgs += value;
            }

            remove
            {
                NetworkAPIsImpl.Instance.ClientRegistrationStateEventArgs -= value;
            }
        }

        /// <summary>
        /// Called when DNS  is lookup
        /// </summary>
        public static event EventHandler<DNSLookupStateChangedEventArgs> DNSLookupStateEventArgs
        {
            add
            {
                NetworkAPIsImpl.Instance.DNSLookupStateEventArgs += value;
            }

            remove
            {
                NetworkAPIsImpl.Instance.DNSLookupStateEventArgs -= value;
            }
        }

        /// <summary>
        /// Called when network is online
        /// </summary>
        public static event EventHandler<IsOnlineAsyncStateChangedEventArgs> IsOnlineAsyncStateEventArgs
        {
            add
            {
                NetworkAPIsImpl.Instance.IsOnlineAsyncStateEventArgs += value;
            }

            remove
            {
                NetworkAPIsImpl.Instance.IsOnlineAsyncStateEventArgs -= value;
            }
        }

        /// <summary>
        /// Called when network is online on IPV6
        /// </summary>
        public static event EventHandler<IsOnlineIPV6AsyncStateChangedEventArgs> IsOnlineIPV6AsyncStateEventArgs
        {
            add
            {
                NetworkAPIsImpl.Instance.IsOnlineIPV6AsyncStateEventArgs += value;
            }

            remove
            {
                NetworkAPIsImpl.Instance.IsOnlineIPV6AsyncStateEventArgs -= value;
            }
        }

        /// <summary>
        /// Called when TCP_SYN packet is sent
        /// </summary>
        public static event EventHandler<TcpSynStateChangedEventArgs> TcpSynStateEventArgs
        {
            add
            {
                NetworkAPIsImpl.Instance.TcpSynStateEventArgs += value;
            }

            remove
            {
                NetworkAPIsImpl.Instance.TcpSynStateEventArgs -= value;
            }
        }
        #endregion events
        /// <summary>
        /// This function changes the current DNS address, use this api after the connection is established.
        /// </summary>
        /// <param name="dNS">string containing the address of DNS server</param>
        /// <param name="addressFamily">address family of Interface</param>
        /// <exception cref="ArgumentNullException">Thrown when passed string is empty</exception>
        public static void NetworkChangeDNS(string dNS, int addressFamily)
        {
            // Write privilege is checked before the call is tracked or made, so a denied caller
            // gets MethodAccessException and the DNS is never touched.
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            // The local is unused after this line; the "Left" log depends on finalization, not on
            // scope.
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);

            int result = NetworkAPIsImpl.Instance.NetworkChangeDNS(dNS, addressFamily);
            if (result != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to change DNS, Error - " + (ConnectionError)result);
                TVConnectionErrorFactory.ThrowConnectionException(result);
            }
        }

        /// <summary>
        /// This function restores the DNS in default mode to restore the DNS already set, to user defined DNS
        /// </summary>
        public static void RestoreDNSServer()
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);

            // Unlike the other calls, a failure here is only logged and never thrown, so a caller
            // can't tell that the restore failed.
            int result = NetworkAPIsImpl.Instance.RestoreDNSServer();
            if (result != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to restore DNS Server, Error - " + (ConnectionError)result);
            }
        }

        /// <summary>
        /// To check more detail connection state to HTTP web server, or to check whether a HTTP web server supports intranet or not
        /// </summary>
        /// <param name="url">string containing HTTP url to check</param>
        /// <param name="keyword">string containing a keyword to check, it can be null</param>
        /// <param name="requestHeader">string containing The string is a user-defined  hyper text transfer protocol (HTTP) request header. The string can be null</param>
        /// <param name="result">result The result of the execution for the specified URL</param>
        /// <exception cref="ArgumentNullException">Thrown when passed string is empty</exception>
        public static void CheckHTTP(string url, string keyword, string requestHeader, ref int result)
        {
            // Read privilege only; result comes back through the ref argument, and ret is the
            // status of the call itself.
            PriviledgeChecker _instance = new PriviledgeChecker(false);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            // A nonzero ret throws, so result is only meaningful when the method returns normally.
            int ret = NetworkAPIsImpl.Instance.CheckHTTP(url, keyword, requestHeader, ref result);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to Check HTTP, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// This function sets the ARP interval to check to gateway.
        /// </summary>
        /// <param name="arpInterval">The ARP (address resolution protocol) interval to check gateway (seconds) between 1-30</param>
        public static void SetArpIntervalForCheckGateway(int arpInterval)
        {
            // The 1 to 30 second range in the summary isn't checked here; out-of-range values are
            // left to the implementation's return code.
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.SetArpIntervalForCheckGateway(arpInterval);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to Set Arp Interval for check gateway, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// This function gets the ARP interval to check to gateway.
        /// </summary>
        /// <param name="arpInterval">The ARP (address resolution protocol) interval to check gateway (seconds)</param>
        public static void GetArpIntervalForCheckGateway(ref int arpInterval)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(false);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.GetArpIntervalForCheckGateway(ref arpInterval);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get Arp Interval for check gateway, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
            else
            {
                // The success path also logs at error level.
                Log.Error("Tizen.TV.Network.TVConnection", "Success to get Arp Interval for check gateway,  Value = " + arpInterval);
            }
        }

        /// <summary>
        /// This method is to set vendor name.
        /// </summary>
        /// <param name="vendor">Name of Vendor</param>
        /// <exception cref="System.ArgumentNullException">Thrown when Call is Invalid</exception>
        public static void SetVendorName(string vendor)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.SetVendorName(vendor);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set vendor name, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
            else
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Success to set vendor name");
            }
        }


        /// <summary>
        /// This method is to read vendor name.
        /// </summary>
        /// <returns>Name of Vendor</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when Call is Invalid</exception>
        public static string GetVendorName()
        {
            PriviledgeChecker _instance = new PriviledgeChecker(false);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            // Starts as an empty string, but the out parameter lets the implementation overwrite
            // it, so an empty return isn't guaranteed even on failure.
            string vendor = "";
            int ret = NetworkAPIsImpl.Instance.GetVendorName(out vendor);
            if (ret != (int)ConnectionError.None)
            {
                // The message says "set" even though this is the read path.
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set vendor name, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
            else
            {
                // On success the vendor name is written to the log.
                Log.Error("Tizen.TV.Network.TVConnection", "Success to get vendor name,: " + vendor);
            }

            return vendor;
        }

        /// <summary>
        /// This method is to set porting vd print
        /// </summary>
        /// <param name="flag">Bool to set vd_print</param>
        /// <exception cref="System.ArgumentNullException">Thrown when Call is Invalid</exception>
        public static void SetVDPrint(bool flag)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.SetVDPrint(flag);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set vd print, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To set STS mode
        /// </summary>
        /// <param name="mode">True for enable STS and false for disable STS</param>
        public static void UtilSetSTSMode(bool mode)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.UtilSetSTSMode(mode);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set STS Mode, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To set WakeOnMobile mode
        /// </summary>
        /// <param name="mode">Boolean Flag, True for enable WOM and false for diable WOM</param>
        public static void UtilSetWakeOnMobileMode(bool mode)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.UtilSetWakeOnMobileMode(mode);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set Wake On Mobile Mode, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To set NTP time server
        /// </summary>
        /// <param name="address">NTP time server</param>
        public static void UtilSetNTPTimeServer(string address)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.UtilSetNTPTimeServer(address);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set NTP Time Server, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To set use NTP
        /// </summary>
        /// <param name="use">True for enable NTP and false for disable NTP</param>
        public static void UtilSetUseNTP(bool use)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.UtilSetUseNTP(use);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set Use NTP, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To get WOM mode
        /// </summary>
        /// <param name="mode">WOM mode</param>
        public static void UtilGetWakeOnMobileMode(ref int mode)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(false);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            // On a nonzero return the exception is thrown, so the caller's mode is only reliable
            // after a normal return.
            int ret = NetworkAPIsImpl.Instance.UtilGetWakeOnMobileMode(ref mode);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get WakeUp On Mobile Mode, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To set EU Wireless Regulation Test Mode
        /// </summary>
        /// <param name="options">Options</param>
        public static void UtilRunEUWirelessRegulationTestMode(string options)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.UtilRunEUWirelessRegulationTestMode(options);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to run EU Wireless Regulation Test Mode, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To Reset Network Setting Info
        /// </summary>
        public static void UtilResetNetworkSettingInfo()
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.UtilResetNetworkSettingInfo();
            if (ret != (int)ConnectionError.None)
            {
                // This message and the one in UtilSetWowFilterSourceIP reuse the EU regulation
                // text, so log lines for these calls don't name the operation that failed.
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to run EU Wireless Regulation Test Mode, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To Set WOW Filter Source IP
        /// </summary>
        /// <param name="ip">Source IP</param>
        public static void UtilSetWowFilterSourceIP(string ip)
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.UtilSetWowFilterSourceIP(ip);
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to run EU Wireless Regulation Test Mode, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To save Network Info
        /// </summary>
        public static void SaveNetworkInfo()
        {
            // Save and restore both need write privilege; each throws on any nonzero status, so a
            // restore with nothing saved surfaces as an exception if the implementation reports
            // it.
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.SaveNetworkInfo();
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to SaveNetworkInfo, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }

        /// <summary>
        /// To restore Network Info
        /// </summary>
        public static void RestoreNetworkInfo()
        {
            PriviledgeChecker _instance = new PriviledgeChecker(true);
            CallTracker _cTracker = new CallTracker(MethodBase.GetCurrentMethod().Name);
            int ret = NetworkAPIsImpl.Instance.RestoreNetworkInfo();
            if (ret != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to RestoreNetworkInfo, Error - " + (ConnectionError)ret);
                TVConnectionErrorFactory.ThrowConnectionException(ret);
            }
        }
    }
}
