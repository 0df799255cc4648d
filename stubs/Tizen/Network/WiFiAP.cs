// Stand-in for Tizen.Network.WiFi's connected access point: this machine's wireless interface when it
// is up, with the signal level the kernel reports for it (/proc/net/wireless).
using System;
using System.IO;
using System.Net.NetworkInformation;
using Tizen.Network.Connection;

namespace Tizen.Network.WiFi
{
    public enum WiFiConnectionState
    {
        Failure = -1,
        Disconnected = 0,
        Association = 1,
        Configuration = 2,
        Connected = 3,
    }

    public enum WiFiRssiLevel
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
    }

    public class WiFiNetwork
    {
        internal WiFiNetwork(int rssi)
        {
            Rssi = rssi;
        }

        /// <summary>The signal strength in dBm.</summary>
        public int Rssi { get; }

        public WiFiRssiLevel RssiLevel =>
            Rssi >= -55 ? WiFiRssiLevel.Level4 : Rssi >= -65 ? WiFiRssiLevel.Level3 :
            Rssi >= -75 ? WiFiRssiLevel.Level2 : Rssi >= -85 ? WiFiRssiLevel.Level1 : WiFiRssiLevel.Level0;
    }

    public class WiFiAP
    {
        internal WiFiAP(WiFiNetwork network)
        {
            NetworkInformation = network;
        }

        public WiFiNetwork NetworkInformation { get; }
    }

    public static partial class WiFiManager
    {
        private static NetworkInterface Wireless()
        {
            NetworkInterface active = ConnectionManager.ActiveInterface();
            return active?.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? active : null;
        }

        /// <summary>
        /// Only Connected or Disconnected here; Tizen's Wi-Fi service also reports Association,
        /// Configuration and Failure.
        /// </summary>
        public static WiFiConnectionState ConnectionState => Wireless() != null ? WiFiConnectionState.Connected : WiFiConnectionState.Disconnected;

        /// <summary>The access point the device is connected to, or null.</summary>
        public static WiFiAP GetConnectedAP()
        {
            NetworkInterface wireless = Wireless();
            if (wireless == null)
                return null;
            // /proc/net/wireless: "wlan0: 0000   70.  -40.  -256 ...", the level in dBm third.
            int rssi = -100;
            // With no such file, or no line for the interface, this stub answers -100 dBm, which
            // RssiLevel gives as Level0.
            if (File.Exists("/proc/net/wireless"))
            {
                foreach (string line in File.ReadAllLines("/proc/net/wireless"))
                {
                    string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 3 && parts[0].TrimEnd(':') == wireless.Name && double.TryParse(parts[3].TrimEnd('.'), out double level))
                        rssi = (int)level;
                }
            }
            return new WiFiAP(new WiFiNetwork(rssi));
        }
    }
}
