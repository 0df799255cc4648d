/*
 * Maps the platform's current connection to one EStatus value. CurrentNetworkStatus reads the
 * connection type and state, then hands off to a helper for each type. The caller's flagOnline,
 * not the platform, decides between the Connected and NoAccess variants. Wi-Fi goes through
 * WiFiManager and turns the access point's RSSI level into a strength band. Failures to query the
 * platform are logged and mapped to Disconnected or WifiNoSignal rather than thrown.
 */
using Tizen.Network.Connection;
using Tizen.Network.WiFi;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    public sealed class NetworkUtil
    {
        /// <summary>
        /// Checking is returned only for connection types the switch does not handle. No path in
        /// this class returns WifiVeryWeakConnected or WifiVeryWeakNoAccess.
        /// </summary>
        public enum EStatus
        {
            Checking,
            WireConnected,
            WireConnectedNoAccess,
            CellularConnected,

            Disconnected,

            WifiVeryWeakConnected,
            WifiWeakConnected,
            WifiMediumConnected,
            WifiStrongConnected,
            WifiVeryStrongConnected,

            WifiNoSignal,
            WifiVeryWeakNoAccess,
            WifiWeakNoAccess,
            WifiMediumNoAccess,
            WifiStrongNoAccess,
            WifiVeryStrongNoAccess,
        }

        /// <summary>
        /// Example: Ethernet in state Connected with flagOnline false gives WireConnectedNoAccess.
        /// Ethernet in any other state gives Disconnected, whatever flagOnline is.
        /// </summary>
        public static EStatus CurrentNetworkStatus(bool flagOnline)
        {
            Logger.Debug(string.Format("CurrentNetworkStatus {0}", flagOnline));

            ConnectionType connectionType = ConnectionType.Disconnected;
            ConnectionState connectionState = ConnectionState.Disconnected;

            // If the connection cannot be read, the exception is logged and the Disconnected
            // defaults stand, so the result is EStatus.Disconnected.
            try
            {
                var connection = ConnectionManager.CurrentConnection;
                connectionType = connection.Type;
                connectionState = connection.State;

                Logger.Debug(string.Format("connectionType: {0}, connectionState: {1}", connectionType, connectionState));
            }
            catch (global::System.Exception ex)
            {
                Logger.Exception(ex);
            }

            Logger.Debug(string.Format("connectionType: {0}, connectionState: {1}", connectionType, connectionState));

            switch (connectionType)
            {
                case ConnectionType.Ethernet:
                    return EthernetStatus(connectionState, flagOnline);
                case ConnectionType.Cellular:
                    return CellularStatus(connectionState, flagOnline);
                case ConnectionType.WiFi:
                    return WiFiStatus(flagOnline);
                case ConnectionType.Disconnected:
                    return EStatus.Disconnected;
                default:
                    return EStatus.Checking;
            }
        }

        /// <summary>
        /// True only when the current connection's state is Connected. It ignores the connection
        /// type and any online check, and a failed query returns false.
        /// </summary>
        public static bool FlagNetworkConnected()
        {
            Logger.Debug("FlagNetworkConnected");

            try
            {
                var connection = ConnectionManager.CurrentConnection;
                Logger.Debug(string.Format("connectionState: {0}", connection.State));

                if (connection.State == ConnectionState.Connected)
                {
                    return true;
                }
            }
            catch (global::System.Exception ex)
            {
                Logger.Exception(ex);
            }
            return false;
        }

        private static EStatus EthernetStatus(ConnectionState connectionState, bool flagOnline)
        {
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                {
                    return EStatus.WireConnected;
                }
                else
                {
                    return EStatus.WireConnectedNoAccess;
                }
            }

            return EStatus.Disconnected;
        }

        /// <summary>
        /// A connected cellular link without access returns WireConnectedNoAccess, since EStatus
        /// has no cellular no-access member.
        /// </summary>
        private static EStatus CellularStatus(ConnectionState connectionState, bool flagOnline)
        {
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                {
                    return EStatus.CellularConnected;
                }
                else
                {
                    return EStatus.WireConnectedNoAccess;
                }
            }

            return EStatus.Disconnected;
        }

        /// <summary>
        /// Ignores the state read in CurrentNetworkStatus and asks WiFiManager directly. No
        /// connected access point, or a Disconnected Wi-Fi state, gives WifiNoSignal; every other
        /// state is mapped from the RSSI level.
        /// </summary>
        private static EStatus WiFiStatus(bool flagOnline)
        {
            try
            {
                var Ap = WiFiManager.GetConnectedAP();

                if (Ap == null)
                {
                    Logger.Debug("GetConnectedAP can be null, means Disconnected");
                    return EStatus.WifiNoSignal;
                }

                // The raw RSSI is read only for this log line; the mapping below uses the coarser
                // RssiLevel.
                Logger.Debug("ConnectionState: " + WiFiManager.ConnectionState.ToString() + " /level: " + Ap.NetworkInformation.Rssi.ToString());

                switch (WiFiManager.ConnectionState)
                {
                    case WiFiConnectionState.Disconnected:
                        return EStatus.WifiNoSignal;
                    case WiFiConnectionState.Connected:
                        return WiFiLevel(Ap.NetworkInformation.RssiLevel, flagOnline);
                    default:
                        return WiFiLevel(Ap.NetworkInformation.RssiLevel, flagOnline);
                }
            }
            catch (global::System.InvalidOperationException e)
            {
                // InvalidOperationException and NotSupportedException are logged at debug level,
                // other exceptions as exceptions, and all of them return WifiNoSignal.
                Logger.Debug("InvalidOperationException means no signal: " + e.Message);
                return EStatus.WifiNoSignal;
            }
            catch (global::System.NotSupportedException e)
            {
                Logger.Debug("System Not Supported: " + e.Message);
                return EStatus.WifiNoSignal;
            }
            catch (global::System.Exception e)
            {
                Logger.Exception(e);
                return EStatus.WifiNoSignal;             }
        }

        /// <summary>
        /// Maps five RSSI levels to four bands: Level0 weak, Level1 medium, Level2 strong, and
        /// Level3 and Level4 both very strong. Each band becomes Connected or NoAccess according to
        /// flagOnline.
        /// </summary>
        private static EStatus WiFiLevel(WiFiRssiLevel rssiLevel, bool flagOnline)
        {
            Logger.Debug(string.Format("WiFiRssiLevel: {0} ,/FlagOnline: {1}", rssiLevel, flagOnline));

            switch (rssiLevel)
            {
                case WiFiRssiLevel.Level0:
                    if (flagOnline)
                    {
                        return EStatus.WifiWeakConnected;
                    }
                    else
                    {
                        return EStatus.WifiWeakNoAccess;
                    }
                case WiFiRssiLevel.Level1:
                    if (flagOnline)
                    {
                        return EStatus.WifiMediumConnected;
                    }
                    else
                    {
                        return EStatus.WifiMediumNoAccess;
                    }
                case WiFiRssiLevel.Level2:
                    if (flagOnline)
                    {
                        return EStatus.WifiStrongConnected;
                    }
                    else
                    {
                        return EStatus.WifiStrongNoAccess;
                    }
                case WiFiRssiLevel.Level3:
                case WiFiRssiLevel.Level4:
                    if (flagOnline)
                    {
                        return EStatus.WifiVeryStrongConnected;
                    }
                    else
                    {
                        return EStatus.WifiVeryStrongNoAccess;
                    }
                default:
                    // An unknown level throws here, and WiFiStatus catches it and returns
                    // WifiNoSignal.
                    throw new global::System.Exception(string.Format("Invalid  RssiLevel: {0}", rssiLevel));
            }
        }
    }
}
