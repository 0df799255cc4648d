// Stand-in for Tizen.Network.Connection's current connection: the type and state of this machine's
// active network interface (the first one that is up, loopback aside), and an event when it changes.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Tizen.Network.Connection
{
    public enum ConnectionType
    {
        Disconnected = 0,
        WiFi = 1,
        Wifi = WiFi,
        Cellular = 2,
        Ethernet = 3,
        Bluetooth = 4,
        NetProxy = 5,
    }

    public enum ConnectionState
    {
        Deactivated = 0,
        Disconnected = 1,
        Association = 2,
        Configuration = 3,
        Connected = 4,
    }

    public class ConnectionTypeEventArgs : EventArgs
    {
        internal ConnectionTypeEventArgs(ConnectionType type)
        {
            ConnectionType = type;
        }

        public ConnectionType ConnectionType { get; }
    }

    /// <summary>The connection the device uses now.</summary>
    public class ConnectionItem
    {
        internal ConnectionItem(ConnectionType type, ConnectionState state)
        {
            Type = type;
            State = state;
        }

        public ConnectionType Type { get; }
        public ConnectionState State { get; }
    }

    public static partial class ConnectionManager
    {
        private static EventHandler<ConnectionTypeEventArgs> typeChanged;
        private static ConnectionType lastType;

        /// <summary>The first interface that is up, loopback aside, or null.</summary>
        internal static NetworkInterface ActiveInterface() =>
            NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(i =>
                i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback);

        public static ConnectionItem CurrentConnection
        {
            get
            {
                NetworkInterface active = ActiveInterface();
                if (active == null)
                    return new ConnectionItem(ConnectionType.Disconnected, ConnectionState.Disconnected);
                // Any interface that is up and not Wi-Fi counts as Ethernet in this stub, so a
                // cellular or Bluetooth link reads as Ethernet, where Tizen reports the platform's
                // own connection type.
                ConnectionType type = active.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionType.WiFi : ConnectionType.Ethernet;
                return new ConnectionItem(type, ConnectionState.Connected);
            }
        }

        /// <summary>Raised when the type of the current connection changes.</summary>
        public static event EventHandler<ConnectionTypeEventArgs> ConnectionTypeChanged
        {
            add
            {
                lock (typeof(ConnectionManager))
                {
                    if (typeChanged == null)
                    {
                        lastType = CurrentConnection.Type;
                        // This stub checks the type only when an address changes, so a type change
                        // that moves no address raises nothing, unlike Tizen, which raises the
                        // event from the platform's connection-type callback.
                        NetworkChange.NetworkAddressChanged += OnAddressChanged;
                    }
                    typeChanged += value;
                }
            }
            remove
            {
                lock (typeof(ConnectionManager))
                {
                    typeChanged -= value;
                    if (typeChanged == null)
                        NetworkChange.NetworkAddressChanged -= OnAddressChanged;
                }
            }
        }

        private static void OnAddressChanged(object sender, EventArgs e)
        {
            ConnectionType type = CurrentConnection.Type;
            EventHandler<ConnectionTypeEventArgs> handlers;
            lock (typeof(ConnectionManager))
            {
                if (type == lastType)
                    return;
                lastType = type;
                handlers = typeChanged;
            }
            handlers?.Invoke(null, new ConnectionTypeEventArgs(type));
        }
    }
}
