using System;
using System.Reflection;
using Tizen.Network.Connection;

namespace Tizen.TV.Network.TVConnection
{
    /// <summary>
    /// Provides a mechanism to access wifi connection features
    /// </summary>
    public static class WifiAPIs
    {
        /// <summary>
        /// Occurs when State of the OnLine EventArgs has changed.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internet</privilege>
        public static event EventHandler<WifiIsOnlineAsyncStateChangedEventArgs> WifiIsOnlineAsyncStateEventArgs
        {
            // Every event here forwards add and remove straight to the shared implementation
            // instance, so handlers live on that singleton and stay subscribed until explicitly
            // removed.
            add { WifiAPIsImpl.Instance.WifiIsOnlineAsyncStateEventArgs += value; }
            remove { WifiAPIsImpl.Instance.WifiIsOnlineAsyncStateEventArgs -= value; }
        }

        /// <summary>
        /// Occurs when State of the OnLine EventArgs has changed.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internet</privilege>
        public static event EventHandler<WifiIsOnlineIPV6AsyncStateChangedEventArgs> WifiIsOnlineIPV6AsyncStateEventArgs
        {
            add { WifiAPIsImpl.Instance.WifiIsOnlineIPV6AsyncStateEventArgs += value; }
            remove { WifiAPIsImpl.Instance.WifiIsOnlineIPV6AsyncStateEventArgs -= value; }
        }

        /// <summary>
        /// Occurs when State of the Wifi Scan has changed.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/wifi.admin</privilege>
        public static event EventHandler<WifiScanFinishedStateChangedEventArgs> WifiScanFinishedStateEventArgs
        {
            // Scan-finished notifications come from the same singleton; subscribing does not start
            // a scan by itself.
            add { WifiAPIsImpl.Instance.WifiScanFinishedStateEventArgs += value; }
            remove { WifiAPIsImpl.Instance.WifiScanFinishedStateEventArgs -= value; }
        }

        /// <summary>
        /// Occurs when State of the WifiAPGateway has changed
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internet</privilege>
        public static event EventHandler<Tizen.TV.Network.TVConnection.WifiAPGatewayAsyncStateChangedEventArgs> WifiAPGatewayAsyncStateEventArgs
        {
            add { WifiAPIsImpl.Instance.WifiAPGatewayAsyncStateEventArgs += value; }
            remove { WifiAPIsImpl.Instance.WifiAPGatewayAsyncStateEventArgs -= value; }
        }

        /// <summary>
        /// Occurs when State of the WifiAPGateway6 has changed
        /// </summary>
        /// <privilege>http://tizen.org/privilege/internet</privilege>
        public static event EventHandler<WifiAPGateway6AsyncStateChangedEventArgs> WifiAPGateway6AsyncStateEventArgs
        {
            add { WifiAPIsImpl.Instance.WifiAPGateway6AsyncStateEventArgs += value; }
            remove { WifiAPIsImpl.Instance.WifiAPGateway6AsyncStateEventArgs -= value; }
        }

        /// <summary>
        /// Occurs when State of the Wifi Single Channel Scan Changed.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/wifi.admin</privilege>
        public static event EventHandler<Tizen.TV.Network.TVConnection.WifiSingleChannelScanStateChangedEventArgs> WifiSingleChannelScanStateEventArgs
        {
            add { WifiAPIsImpl.Instance.WifiSingleChannelScanStateEventArgs += value; }
            remove { WifiAPIsImpl.Instance.WifiSingleChannelScanStateEventArgs -= value; }
        }

        /// <summary>
        /// Activate Wi-Fi module high-performance mode.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/wifi</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static void WifiSetModuleHigh()
        {
            // The checker is constructed only for its side effect; its constructor is expected to
            // throw before any Wi-Fi call is made when the privilege is missing, so it must stay
            // the first statement. isModify is true here because this call changes module state.
            new PriviledgeChecker(isModify: true);
            // The tracker is held in a local for the whole method body, so it spans the native
            // call and any exception thrown from it; the method name is read by reflection so
            // renaming the method keeps the trace label accurate.
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            var error = WifiAPIsImpl.Instance.WifiSetModuleHigh();
            // The implementation returns a raw int status; only ConnectionError.None counts as
            // success, and any other value is logged and then mapped to one of the documented
            // exceptions.
            if(error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set wifi module high, Error - " + (ConnectionError)error);
                // The log line comes before the throw so the numeric error, cast to its
                // ConnectionError name, is recorded even if the caller swallows the exception.
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
        }

        /// <summary>
        /// Activate Wi-Fi module low-performance mode.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/wifi</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static void WifiSetModuleLow()
        {
            // Same ordering as the high-performance switch: privilege check first, then tracking,
            // then the native call.
            new PriviledgeChecker(isModify: true);
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            var error = WifiAPIsImpl.Instance.WifiSetModuleLow();
            if (error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to set wifi module low, Error - " + (ConnectionError)error);
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
        }

        /// <summary>
        /// Get the current wifi is high or low value
        /// </summary>
        /// <param name="isHigh">Return the value of wifi is high value or wifi is low value.</param>
        /// <privilege>http://tizen.org/privilege/wifi</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static void WifiIsModuleHigh(ref int isHigh)
        {
            // isModify is false because this only reads state; the privilege level requested
            // differs from the setters.
            new PriviledgeChecker(isModify: false);
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            // isHigh is passed by ref, so on failure the caller's variable keeps whatever the
            // implementation left in it, and the exception thrown afterwards is the only reliable
            // signal.
            var error = WifiAPIsImpl.Instance.WifiIsModuleHigh(ref isHigh);
            if (error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get is wifi module high, Error - " + (ConnectionError)error);
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
            else
            {
                // This success path is logged at error level, so the module status appears in
                // error logs on every successful call.
                Log.Error("Tizen.TV.Network.TVConnection", "Wifi Module Status found to be "+ isHigh);
            }
        }

        /// <summary>
        /// Get wifi Protocol.
        /// </summary>
        /// <returns>It returns wifi Protocol.</returns>
        /// <privilege>http://tizen.org/privilege/wifi</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static String WifiAPGetProtocol()
        {
            new PriviledgeChecker(isModify: false);
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            // Initialised to an empty string so a value exists before the out call; the out
            // parameter is assigned by the implementation regardless.
            string wifiProtocol = "";
            var error = WifiAPIsImpl.Instance.WifiAPGetProtocol(out wifiProtocol);
            if (error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get wifi ap protocol, Error - " + (ConnectionError)error);
                // If the error mapping throws, the protocol string is never returned; callers only
                // see a value on success.
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
            return wifiProtocol;
        }

        /// <summary>
        /// Get wifi Bandwidth.
        /// </summary>
        /// <param name="bandwidth">It returns the wifi Bandwidth.</param>
        /// <privilege>http://tizen.org/privilege/wifi</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static void WifiAPGetBandwidth(ref int bandwidth)
        {
            new PriviledgeChecker(isModify: false);
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            // bandwidth is filled in place through ref; the unit and meaning of the number come
            // from the implementation, not from this facade.
            var error = WifiAPIsImpl.Instance.WifiAPGetBandwidth(ref bandwidth);
            if (error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to get wifi ap bandwidth, Error - " + (ConnectionError)error);
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
        }

        /// <summary>
        /// Check if TDLS P2P handover feature supported or not
        /// </summary>
        /// <param name="featureSupported">It returns whether the feature is supported or not</param>
        /// <privilege>http://tizen.org/privilege/wifi</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static void WifiCheckTDLSP2PHandoverFeature(ref int featureSupported)
        {
            new PriviledgeChecker(isModify: false);
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            // featureSupported is an int rather than a bool, so callers must interpret the value
            // themselves.
            var error = WifiAPIsImpl.Instance.WifiCheckTDLSP2PHandoverFeature(ref featureSupported);
            if (error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to WifiCheckTDLSP2PHandoverFeatur, Error - " + (ConnectionError)error);
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
        }

        /// <summary>
        /// Get the wifi ap passphrase.
        /// </summary>
        /// <returns>It returns the wifi ap passphrase.</returns>
        /// <privilege>http://tizen.org/privilege/network.get</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static String WifiGetAPPassphrase()
        {
            // The documented privilege is network.get, but the check used is the same read-level
            // check as the other getters.
            new PriviledgeChecker(isModify: false);
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            string wifiAPPassphrase = "";
            // The passphrase is returned to the caller as a plain string and is not written to the
            // log on success; only the error code is logged on failure.
            var error = WifiAPIsImpl.Instance.WifiGetAPPassphrase(out wifiAPPassphrase);
            if (error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to GetAPPassphrase, Error - " + (ConnectionError)error);
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
            return wifiAPPassphrase;
        }

        /// <summary>
        /// Set the wifi BSSID.
        /// </summary>
        /// <param name="bssid">BSSID of a remote access point</param>
        /// <privilege>http://tizen.org/privilege/wifi</privilege>
        /// <privilege>http://tizen.org/privilege/network.get</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static void WifiSetBSSID(String bssid)
        {
            // isModify is true because this sets a target access point; the bssid string is passed
            // through unchanged, so format checking and null handling are left to the
            // implementation.
            new PriviledgeChecker(isModify: true);
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            var error = WifiAPIsImpl.Instance.WifiSetBSSID(bssid);
            if (error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to WifiSetBSSID, Error - " + (ConnectionError)error);
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
        }

        /// <summary>
        /// Flush wifi internal BSS results.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/wifi.admin</privilege>
        /// <exception cref="UnauthorizedAccessException">The application has no privilege to use this API</exception>
        /// <exception cref="NotSupportedException">The feature is not supported</exception>
        /// <exception cref="InvalidOperationException">The operation failed due to error in the device</exception>
        /// <exception cref="ArgumentException">Invalid Parameters</exception>
        public static void WifiFlushBss()
        {
            // Flushing discards the collected BSS results, so this is treated as a modifying call
            // for the privilege check.
            new PriviledgeChecker(isModify: true);
            CallTracker callTracker = new CallTracker(MethodInfo.GetCurrentMethod().Name);
            var error = WifiAPIsImpl.Instance.WifiFlushBss();
            if (error != (int)ConnectionError.None)
            {
                Log.Error("Tizen.TV.Network.TVConnection", "Failed to flush wifi Bss, Error - " + (ConnectionError)error);
                TVConnectionErrorFactory.ThrowConnectionException(error);
            }
        }
    }
}
