/*
 * Creates a secure RFCOMM socket for a UUID through the native Bluetooth layer, failing early when
 * the adapter is off. A native error code is logged and passed to
 * BluetoothErrorFactory.ThrowBluetoothException.
 */
using static Interop.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Defines for socket variables
    /// </summary>
    /// <privilege >http://tizen.org/privilege/bluetooth</privilege>

    public class BluetoothProductSocket
    {
        /// <summary>
        /// Create RFCOMM secure socket.
        /// </summary>
        /// <feature>http://tizen.org/feature/network.bluetooth</feature>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public static void BtSocketCreateSecureRfcomm(string uuid, out int socket_fd)
        {
            // Checks the adapter state first, so no native call is made while Bluetooth is off.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // On success the native call fills socket_fd directly; list holds the status code.
                int list = Interop.Bluetooth.BtSocketCreateSecureRfcomm(uuid, out socket_fd);
                if (list != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to " + nameof(BtSocketCreateSecureRfcomm) + ", Error - " + (BluetoothError)list);
                    BluetoothErrorFactory.ThrowBluetoothException(list);
                }
            }
            else
            {
                // Reports NotEnabled without calling native code.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
                // C# requires socket_fd to be set on this path; -1 is what the caller gets if the
                // factory call returns.
                socket_fd = -1;
            }
        }

    }
}
