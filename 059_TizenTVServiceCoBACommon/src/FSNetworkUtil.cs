/*
 * Reports the device's network link as one FSNetworkUtil.Status value. FSNetwork, a singleton,
 * caches the current connection's type and state, refreshing them from
 * ConnectionManager.CurrentConnection at creation and on each ConnectionTypeChanged event; if
 * subscribing to that event fails, every State or Type call re-reads the connection and tries to
 * subscribe again. FSNetworkUtil reads that cache while CACHE_NETWORK is 1, otherwise queries
 * ConnectionManager directly, then picks a status from the connection type and the caller's
 * flagOnline, and for Wi-Fi also from the connected access point's signal level.
 */
using Tizen.Network.Connection;
using Tizen.Network.WiFi;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSNetwork : Singleton<FSNetwork>
    {
        /// <summary>
        /// Cached values start as deactivated and disconnected and stay so if the first read of the
        /// current connection throws.
        /// </summary>
        ConnectionState state = ConnectionState.Deactivated;
        ConnectionType type = ConnectionType.Disconnected;
        bool networkEventRegistered = false;

        /// <summary>
        /// Subscribes first, then reads the current connection; a failed subscription is only
        /// logged, leaving networkEventRegistered false so later State and Type calls fall back to
        /// polling.
        /// </summary>
        private FSNetwork()
        {
            if (RegisterNetworkEvent())
            {
                networkEventRegistered = true;
            }
            else
            {
                FSLogger.Error("Failed to register ConnectionTypeChanged");
            }
            GetConnetionStatus();
        }

        /// <summary>
        /// Runs at finalization and removes the static event handler only if it was attached.
        /// </summary>
        ~FSNetwork()
        {
            if(networkEventRegistered)
            {
                UnregisterNetworkEvent();
            }
        }

        /// <summary>
        /// Returns true when the handler was attached; an exception is logged and reported as false
        /// rather than thrown.
        /// </summary>
        private bool RegisterNetworkEvent()
        {
            bool flag = false;
            try
            {
                ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;
                flag = true;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
            return flag;
        }

        private bool UnregisterNetworkEvent()
        {
            bool flag = false;
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
                flag = true;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
            return flag;
        }

        /// <summary>
        /// Without an event subscription this refreshes the cache before answering, costing a query
        /// per call; with one it returns the last value set by the event handler or the
        /// constructor.
        /// </summary>
        public ConnectionState State()
        {
            if (!networkEventRegistered)
            {
                GetConnetionStatus();
            }
            FSLogger.Debug($"State:{state}");
            return state;
        }

        public ConnectionType Type()
        {
            if (!networkEventRegistered)
            {
                GetConnetionStatus();
            }
            FSLogger.Debug($"Type:{type}");
            return type;
        }
 
        /// <summary>
        /// Reads CurrentConnection again rather than using the event arguments, so type and state
        /// are updated together.
        /// </summary>
        public void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            var cItem = ConnectionManager.CurrentConnection;
            type = cItem.Type;
            state = cItem.State;
            FSLogger.Error($"OnConnectionTypeChanged State:{state}, type:{type}");
        }

        /// <summary>
        /// An exception is logged, not thrown; once the connection has been read, this also retries
        /// the event subscription if there is none.
        /// </summary>
        private void GetConnetionStatus()
        {
            try
            {
                var cItem = ConnectionManager.CurrentConnection;
                state = cItem.State;
                type = cItem.Type;
                FSLogger.Error($"FSNetwork State:{state}, type:{type}");
                if(!networkEventRegistered)
                {
                    networkEventRegistered = RegisterNetworkEvent();
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
 
    public sealed class FSNetworkUtil
    {
        /// <summary>
        /// Set to 1, so status calls use the FSNetwork cache; any other value would make them query
        /// ConnectionManager on each call.
        /// </summary>
        internal static readonly int CACHE_NETWORK = 1;

        /// <summary>
        /// Wi-Fi statuses grade strength from very weak to very strong in two ranges, 5 to 9 with
        /// access and 11 to 15 without.
        /// </summary>
        public enum Status
        {
            Checking                 = 0,
            WireConnected            = 1,
            WireConnectedNoAccess    = 2,
            CellularConnected        = 3,
            Disconnected             = 4,
            WifiVeryWeakConnected    = 5,
            WifiWeakConnected        = 6,
            WifiMediumConnected      = 7,
            WifiStrongConnected      = 8,
            WifiVeryStrongConnected  = 9,
            WifiNoSignal             = 10,
            WifiVeryWeakNoAccess     = 11,
            WifiWeakNoAccess         = 12,
            WifiMediumNoAccess       = 13,
            WifiStrongNoAccess       = 14,
            WifiVeryStrongNoAccess   = 15,
        }

        /// <summary>
        /// flagOnline comes from the caller and only chooses between the connected and no-access
        /// variants. If reading the connection throws, connectionType stays Disconnected and the
        /// result is Status.Disconnected; a type outside the four handled ones yields Checking.
        /// Example: Ethernet, Connected, flagOnline true gives WireConnected; Ethernet in any other
        /// state gives Disconnected.
        /// </summary>
        public static Status CurrentNetworkStatus(bool flagOnline)
        {
            ConnectionType connectionType = ConnectionType.Disconnected;
            ConnectionState connectionState = ConnectionState.Disconnected;
            try
            {
                if (CACHE_NETWORK == 1)
                {
                    connectionType = FSNetwork.GetInstance().Type();
                    connectionState = FSNetwork.GetInstance().State();
                }
                else
                {
                    try
                    {
                        var cItem = ConnectionManager.CurrentConnection;
                        connectionType = cItem.Type;
                        connectionState = cItem.State;
                    }
                    catch (global::System.Exception e1)
                    {
                        FSLogger.Error(e1);
                    }
                }
                FSLogger.Debug($"CnrrentNetworkStatus flagOnline:{flagOnline}, connectionType: {connectionType}, connectionState: {connectionState}");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            switch (connectionType)
            {
                case (ConnectionType.Ethernet):
                    return EthernetStatus(connectionState, flagOnline);
                case (ConnectionType.Cellular):
                    return CellularStatus(connectionState, flagOnline);
                case (ConnectionType.Wifi):
                    return WiFiStatus(flagOnline);
                case (ConnectionType.Disconnected):
                    return Status.Disconnected; 
                default:
                    return Status.Checking;
            }
        }

        /// <summary>
        /// True only for state Connected; with the cache the type is not checked, and without it
        /// any query failure returns false.
        /// </summary>
        public static bool FlagNetworkConnected()
        {
            if (CACHE_NETWORK == 1)
            {
                return (FSNetwork.GetInstance().State() == ConnectionState.Connected) ? true : false;
            }
            else
            {
                try
                {
                    FSLogger.Debug($"FlagNetworkConnected");
                    var cItem = ConnectionManager.CurrentConnection;
                    FSLogger.Debug($"connectionState: State:{cItem.State}, Type:{cItem.Type}");
                    if (cItem.State == ConnectionState.Connected)
                        return true;
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Exception(e);
                }
                return false;
            }
        }

        /// <summary>
        /// Any state other than Connected is reported as Disconnected whatever flagOnline says.
        /// </summary>
        private static Status EthernetStatus(ConnectionState connectionState, bool flagOnline)
        {
            if ((connectionState == ConnectionState.Connected))
            {
                if (flagOnline)
                    return Status.WireConnected;
                else
                    return Status.WireConnectedNoAccess;
            }

            return Status.Disconnected;
        }

        private static Status CellularStatus(ConnectionState connectionState, bool flagOnline)
        {
            if ((connectionState == ConnectionState.Connected))
            {
                if (flagOnline)
                    return Status.CellularConnected;
                else
                    return Status.WireConnectedNoAccess;
            }

            return Status.Disconnected;
        }

        /// <summary>
        /// Reads Wi-Fi state directly from WiFiManager rather than from the FSNetwork cache. A null
        /// access point, a Disconnected Wi-Fi state and any exception all give WifiNoSignal; every
        /// other Wi-Fi state is graded by signal level exactly like Connected.
        /// </summary>
        private static Status WiFiStatus(bool flagOnline)
        {
            try
            {
                    WiFiAP connectedAP = WiFiManager.GetConnectedAP();
                    if (connectedAP == null)
                    {
                        FSLogger.Debug("GetConnectedAP can be null, means Disconnected");
                        return Status.WifiNoSignal;
                    }

                    FSLogger.Debug("ConnectionState: " + WiFiManager.ConnectionState.ToString() +
                                       " /level: " + connectedAP.NetworkInformation.Rssi.ToString());

                    switch (WiFiManager.ConnectionState)
                    {
                        case WiFiConnectionState.Disconnected:
                            return Status.WifiNoSignal;
                        case WiFiConnectionState.Connected:
                            return WiFiLevel(connectedAP.NetworkInformation.RssiLevel, flagOnline);
                        default:
                            return WiFiLevel(connectedAP.NetworkInformation.RssiLevel, flagOnline);
                    }
            }
            catch (global::System.InvalidOperationException e)
            {
                FSLogger.Debug("InvalidOperationException means no signal: " + e.Message);
                return Status.WifiNoSignal;
            }
            catch (global::System.NotSupportedException e)
            {
                FSLogger.Debug("System Not Supported: " + e.Message);
                return Status.WifiNoSignal;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
                return Status.WifiNoSignal;
            }
        }

        /// <summary>
        /// Maps the five RSSI levels to a strength, then flagOnline to the connected or no-access
        /// variant. Example: Level2 with flagOnline false gives WifiMediumNoAccess, value 13. An
        /// unknown level throws, which WiFiStatus catches and turns into WifiNoSignal.
        /// </summary>
        private static Status WiFiLevel(WiFiRssiLevel rssiLevel, bool flagOnline)
        {
            FSLogger.Debug($"WiFiRssiLevel: {rssiLevel} ,/FlagOnline: {flagOnline}");

            switch (rssiLevel)
            {
                case WiFiRssiLevel.Level0:
                    if (flagOnline)
                        return Status.WifiVeryWeakConnected;
                    else
                        return Status.WifiVeryWeakNoAccess;
                case WiFiRssiLevel.Level1:
                    if (flagOnline)
                        return Status.WifiWeakConnected;
                    else
                        return Status.WifiWeakNoAccess;
                case WiFiRssiLevel.Level2:
                    if (flagOnline)
                        return Status.WifiMediumConnected;
                    else
                        return Status.WifiMediumNoAccess;
                case WiFiRssiLevel.Level3:
                    if (flagOnline)
                        return Status.WifiStrongConnected;
                    else
                        return Status.WifiStrongNoAccess;
                case WiFiRssiLevel.Level4:
                    if (flagOnline)
                        return Status.WifiVeryStrongConnected;
                    else
                        return Status.WifiVeryStrongNoAccess;
                default:
                    throw new global::System.Exception(string.Format("Invalid  RssiLevel: {0}", rssiLevel));
            }
        }
    }
}
