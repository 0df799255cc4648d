using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Class that implements 3d sync functions.
    /// </summary>
    public class BluetoothProductSync3d
    {
        /// <summary>
        /// Initialize the 3D sync service.
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dInit()
        {
            // Each call checks the adapter state first, so a disabled adapter is reported as
            // NotEnabled and the native 3D sync service is never reached.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The native layer returns a BluetoothError code. Only None counts as success, and
                // any other value is turned into an exception below.
                int ret = Interop.Bluetooth.BtSync3dInit();
                if (ret != (int)BluetoothError.None)
                {
                    // The code is logged before the exception is raised, so the failure shows up
                    // in the platform log even if the caller catches and ignores the exception.
                    Log.Error("BTCSAPI", "Failed to BtSync3dInit, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With Bluetooth off, the native service is not touched at all. The caller has to
                // enable the adapter and then call again.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Deinitialize the 3D sync service
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dDeinit()
        {
            // Teardown follows the same rule as init. If Bluetooth is switched off before deinit,
            // this throws NotEnabled instead of calling the native side.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Whether deinit without an earlier init is accepted depends only on the native
                // result code. Nothing is tracked in managed code.
                int ret = Interop.Bluetooth.BtSync3dDeinit();
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dDeinit, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Sync3d Broadcast on/off
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dBroadcastOnOff(bool on_off)
        {
            // The adapter check runs before every native call, so switching the broadcast while
            // Bluetooth is off always throws.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The flag is passed through unchanged. Whether repeating the current on or off
                // state counts as an error is decided by the native result.
                int ret = Interop.Bluetooth.BtSync3dBroadcastOnOff(on_off);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dBroadcastOnOff, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        ///<summary>
        /// Provides the event handler API to get the IP information of the finished 3D TV 
        /// allocated to the DTV by proximity pairing
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static event EventHandler<BtSync3dAssociationNotifiedCbEventArgs> _BtSync3dAssociationNotifiedCbEvent
        {
            // Adding a handler forwards to the shared singleton, so every handler added through
            // this static event sits on one native registration.
            add
            {
                // Adding the first handler registers the native callback and can throw if that
                // fails. Unlike the methods here, no adapter-state check is done before it.
                BluetoothProductSync3dImpl.Instance.BtSync3dAssociationNotifiedCbEvent += value;
            }
            remove
            {
                // Removing the last handler unsets the native callback, and that unset can also
                // throw.
                BluetoothProductSync3dImpl.Instance.BtSync3dAssociationNotifiedCbEvent -= value;
            }
        }

        ///<summary>
        ///Provides the event handler API to get the event type, which is analyzed from 3D sync packet.
        ///</summary>
        ///<exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        ///<exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        ///<exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        ///<feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        ///<feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        ///<feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static event EventHandler<BtSync3dEventCbEventArgs> _BtSync3dEventCbEvent
        {
            // Handlers go to the single shared instance; the first one added triggers the native
            // registration.
            add
            {
                // No adapter-state check is made here. A failed native registration surfaces as an
                // exception from the add itself.
                BluetoothProductSync3dImpl.Instance.BtSync3dEventCbEvent += value;
            }
            remove
            {
                // Once the last handler is removed, the native event callback is unset and sync
                // events stop reaching managed code.
                BluetoothProductSync3dImpl.Instance.BtSync3dEventCbEvent -= value;
            }
        }

        /// <summary>
        /// Sets the duty cycle of 3d sync beacon (1~95 %).
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dSetDutyForBroadcast(short duty)
        {
            // The adapter state is checked first; when it is off, the duty value is never sent.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // No range check is done here. Any short, including zero or a negative value, goes
                // straight to the native call, and only its error code can reject a value outside
                // 1 to 95.
                int ret = Interop.Bluetooth.BtSync3dSetDutyForBroadcast(duty);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dSetDutyForBroadcast, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Sets the delay velue to estabilish a connetion. (0~100)
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dSetDelayForBroadcast(short delay)
        {
            // As with every setter here, a disabled adapter throws before the value is used.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Any short, including a negative one, is forwarded unchanged. The 0 to 100 range
                // is not checked in managed code.
                int ret = Interop.Bluetooth.BtSync3dSetDelayForBroadcast(delay);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dSetDelayForBroadcast, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set the 3D sync emitter device working as the server device (DTV).
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dSetDtvMode(Sync3dDtvMode mode, string master_bd_address)
        {
            // The mode and address are only used once the adapter is confirmed enabled.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Both arguments are forwarded as given. The address string is not parsed, trimmed
                // or checked for format here, so a malformed address can only be rejected by the
                // native call.
                int ret = Interop.Bluetooth.BtSync3dSetDtvMode(mode, master_bd_address);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dSetDtvMode, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Turns on/off the 3D sync pairing mode.
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dSetPairingMode(bool on_off)
        {
            // The adapter state is checked first; when it is off, pairing mode is left unchanged
            // and NotEnabled is raised.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The flag goes straight to the native call. Turning pairing on or off twice in a
                // row is judged by the native result, not tracked here.
                int ret = Interop.Bluetooth.BtSync3dSetPairingMode(on_off);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dSetPairingMode, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Sets the view type which is transfered with the association notified response packet.
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dSetViewType(Sync3dViewType view_type)
        {
            // The adapter state is checked first; when it is off, the view type is not forwarded.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The enum value is forwarded without checking that it is a defined member. A cast
                // integer outside the enum still reaches the native call.
                int ret = Interop.Bluetooth.BtSync3dSetViewType(view_type);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dSetViewType, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Turns on/off the dual audio mode.
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dSetDualAudioMode(bool on_off)
        {
            // The adapter state is checked first; when it is off, the dual audio state is not
            // changed.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The flag is passed through unchanged. No managed state records whether dual
                // audio is currently on.
                int ret = Interop.Bluetooth.BtSync3dSetDualAudioMode(on_off);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dSetDualAudioMode, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Gets the 3D sync period.
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dGetSyncPeriod(ref IntPtr sync_period)
        {
            // This getter also requires the adapter to be on. With it off, the caller's pointer is
            // left untouched and an exception is raised.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The IntPtr is passed by reference so the native call can write the period into
                // it. It is neither read beforehand nor converted afterwards in managed code.
                int ret = Interop.Bluetooth.BtSync3dGetSyncPeriod(ref sync_period);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dGetSyncPeriod, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        ///<summary>
        /// Sets the value to estabilish proximity pairing.
        /// </summary>
        /// <exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        /// <exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        /// <exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        /// <feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        /// <feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        /// <feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dSetRssiForProximityPairing(short rssi)
        {
            // The adapter state is checked first; when it is off, the threshold is not forwarded.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The signal-strength value is forwarded as is, with no bound or sign check. Any
                // range limit is applied only through the native result code.
                int ret = Interop.Bluetooth.BtSync3dSetRssiForProximityPairing(rssi);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dSetRssiForProximityPairing, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        ///<summary>
        /// Turns on or off the vsync message event sender.
        ///</summary>
        ///<returns>void</returns>
        ///<exception cref="NotSupportedException">if Bluetooth adapter is not supported</exception>
        ///<exception cref="InvalidOperationException">if Bluetooth adapter is off, try with another function after turning on the Bluetooth</exception>
        ///<exception cref="UnauthorizedAccessException">if does not have the privileges</exception>
        ///<feature>http://tizen.org/feature/network.bluetooth.le.peripheral</feature>
        ///<feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK2.7</feature>
        ///<feature>http://tizen.org/feature/product.TV.32UXKL.QUADCORE.ARTIK533.SDK3.0</feature>
        ///<feature>http://tizen.org/feature/product.TV.43UXKL.QUADCORE.ARTIK850.SDK2.7</feature>
        public static void BtSync3dSetVsyncDetect(bool on_off)
        {
            // The adapter state is checked first; when it is off, vsync detection is not switched.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The flag is passed through unchanged. Turning detection on or off is reported
                // back only through the native error code.
                int ret = Interop.Bluetooth.BtSync3dSetVsyncDetect(on_off);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtSync3dSetVsyncDetect, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
    }
}
