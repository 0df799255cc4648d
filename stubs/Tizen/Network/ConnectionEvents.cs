// Stand-in for the change events of Tizen.Network.Connection and Tizen.Network.WiFi: raised when this
// machine's network addresses change (the IP and proxy address, the Wi-Fi connection, device and signal
// events) or its network comes or goes (the Ethernet cable).
using System;
using System.Net.NetworkInformation;

namespace Tizen.Network.Connection
{
    public static partial class ConnectionManager
    {
        public static event EventHandler EthernetCableStateChanged
        {
            add => NetworkEvents.Availability += value;
            remove => NetworkEvents.Availability -= value;
        }

        public static event EventHandler IPAddressChanged
        {
            add => NetworkEvents.Address += value;
            remove => NetworkEvents.Address -= value;
        }

        public static event EventHandler ProxyAddressChanged
        {
            add => NetworkEvents.Address += value;
            remove => NetworkEvents.Address -= value;
        }
    }

    internal static class NetworkEvents
    {
        private static EventHandler address;
        private static EventHandler availability;

        internal static event EventHandler Address
        {
            add
            {
                lock (typeof(NetworkEvents))
                {
                    if (address == null)
                        NetworkChange.NetworkAddressChanged += OnAddressChanged;
                    address += value;
                }
            }
            remove
            {
                lock (typeof(NetworkEvents))
                {
                    address -= value;
                    if (address == null)
                        NetworkChange.NetworkAddressChanged -= OnAddressChanged;
                }
            }
        }

        internal static event EventHandler Availability
        {
            add
            {
                lock (typeof(NetworkEvents))
                {
                    if (availability == null)
                        NetworkChange.NetworkAvailabilityChanged += OnAvailabilityChanged;
                    availability += value;
                }
            }
            remove
            {
                lock (typeof(NetworkEvents))
                {
                    availability -= value;
                    if (availability == null)
                        NetworkChange.NetworkAvailabilityChanged -= OnAvailabilityChanged;
                }
            }
        }

        /// <summary>
        /// Handlers here always get EventArgs.Empty. Tizen's events are EventHandler&lt;T&gt;,
        /// whose arguments carry the new address, state or signal level. Wi-Fi RSSI and connection
        /// handlers fire only when an address changes.
        /// </summary>
        private static void OnAddressChanged(object sender, EventArgs e) => address?.Invoke(null, EventArgs.Empty);

        private static void OnAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e) => availability?.Invoke(null, EventArgs.Empty);
    }
}

namespace Tizen.Network.WiFi
{
    public static partial class WiFiManager
    {
        public static event EventHandler ConnectionStateChanged
        {
            add => Connection.NetworkEvents.Address += value;
            remove => Connection.NetworkEvents.Address -= value;
        }

        public static event EventHandler DeviceStateChanged
        {
            add => Connection.NetworkEvents.Availability += value;
            remove => Connection.NetworkEvents.Availability -= value;
        }

        public static event EventHandler RssiLevelChanged
        {
            add => Connection.NetworkEvents.Address += value;
            remove => Connection.NetworkEvents.Address -= value;
        }
    }
}
