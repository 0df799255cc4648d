using System;
using Tizen.Network.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    ///  Provides the methods to handle bluetooth adapter for a specific product.
    /// </summary>
    /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
    public static class BluetoothProductAdapter

    {
        /// <summary>
        /// Runs once, before the first use of any member. If either privilege is missing, the type
        /// initializer throws. Every later access then fails with TypeInitializationException
        /// wrapping the MethodAccessException, so the check is never retried in this process.
        /// </summary>
        static BluetoothProductAdapter()
        {
            // The platform privilege is checked first, so when both are missing the exception
            // names this one.
            if (!BluetoothPrivilege.IsAllowed(Interop.BluetoothProduct.CynaraPrivilegeAppRegistry))
            {
                throw new MethodAccessException(Interop.BluetoothProduct.CynaraPrivilegeAppRegistry);
            }

            if (!BluetoothPrivilege.IsAllowed(Interop.BluetoothProduct.CynaraPrivilegeHost))
            {
                throw new MethodAccessException(Interop.BluetoothProduct.CynaraPrivilegeHost);
            }
        }


        /// <summary>
        /// Check whether the Bluetooth service is enabled.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        /// <returns> False if the Bluetooth service is disabled, else true if the Bluetooth service is enabled.</returns>
        public static bool IsBluetoothEnabled
        {
            // Each read of this property writes an info log line. Because every method below calls
            // it as its guard, each call logs once per invocation.
            get
            {
                bool status = BluetoothProductAdapterImpl.Instance.IsBluetoothEnabled;
                Log.Info(Globals.LogTag, "BT enabled : " + status);
                return status;
            }
        }

        /// <summary>
        /// Occurs when the device information of remote headless device has retrieved.
        /// <remarks>
        /// The AdapterHeadlessDeviceInfoEventArgs includes detailed information of the discovered device(s).
        /// </remarks>
        /// </summary>
        public static event EventHandler<AdapterHeadlessDeviceInfoEventArgs> HeadlessDeviceInfo
        {
            // Handlers are stored on the shared implementation instance, so subscriptions persist
            // across callers until removed.
            add
            {
                BluetoothProductAdapterImpl.Instance.HeadlessDeviceInfo += value;
            }

            remove
            {
                BluetoothProductAdapterImpl.Instance.HeadlessDeviceInfo -= value;
            }
        }

        ///<summary>
        ///Occurs when the event of Bluetooth discovery state has received.
        //  remarks>
        //  The AdaptorExtendedDiscoveryStateEventArgs includes detailed information of the discovery(s).
        // remarks>
        /// </summary>
        public static event EventHandler<AdaptorExtendedDiscoveryStateEventArgs> ExtendedDiscoveryState
        {
            // Reading IsBluetoothEnabled here is done only for its side effects of logging and
            // touching the implementation instance. The result is discarded, so subscribing is not
            // refused when Bluetooth is off.
            add
            {
                Log.Info("BTCSAPI", "START");
                bool status = IsBluetoothEnabled;
                BluetoothProductAdapterImpl.Instance.ExtendedDiscoveryState += value;
                Log.Info("BTCSAPI", "END");
            }

            remove
            {
                Log.Info("BTCSAPI", "START REMOVE");
                BluetoothProductAdapterImpl.Instance.ExtendedDiscoveryState -= value;
                Log.Info("BTCSAPI", "END REMOVE");
            }
        }

        ///<summary>
        ///Notify the consent request for SSP pairing from the remote device with numeric comparison and Just works methods.Will not be called for SSP passkey entry pairing.
        /// </summary>
        public static event EventHandler<SSPConsentRequestArgs> SSPConsentRequest
        {

            // Raised for numeric comparison and Just Works pairing. Answer each request with
            // BtAdaptorSSPConsentReply.
            add
            {
                BluetoothProductAdapterImpl.Instance.SSPConsentRequest += value;
            }
            remove
            {
                BluetoothProductAdapterImpl.Instance.SSPConsentRequest -= value;
            }
        }

        ///<summary>
        ///Notify the firmware update of Bluetooth(BT) chip has finished.
        /// </summary>
        public static event EventHandler<BtChipFWUpdateStatusArgs> BtChipFWUpdateStatus
        {
            add
            {
                BluetoothProductAdapterImpl.Instance.BtChipFWUpdateStatus += value;
            }

            remove
            {
                BluetoothProductAdapterImpl.Instance.BtChipFWUpdateStatus -= value;
            }
        }

        ///<summary>
        ///Notify the maximum number of devices connected.
        /// </summary>
        public static event EventHandler<BtMaxDeviceConnectedArgs> BtMaxDeviceConnected
        {
            add
            {
                BluetoothProductAdapterImpl.Instance.BtMaxDeviceConnected += value;
            }
            remove
            {
                BluetoothProductAdapterImpl.Instance.BtMaxDeviceConnected -= value;
            }
        }

        /// <summary>
        /// Power OFF the bluetooth adapter.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BTAdapterPowerOff()
        {
            // Every operation below follows the same pattern. If the adapter is off, it throws
            // NotEnabled without calling the implementation. Otherwise, any non-zero native result
            // is logged and converted to an exception by BluetoothErrorFactory.
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BTAdapterPowerOff();
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Power OFF adapter, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                // Powering off an adapter that is already off is reported as an error, not treated
                // as a no-op.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Starts bluetooth adapter discovery with device class.
        /// </summary>
        /// <param name="major">Specify the Major device class used to filter the type of devices that are looked for.</param>
        /// <param name="minor">Specify the Minor device class used to filter the type of devices that are looked for.</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterStartDiscoveryWithDeviceClass(BluetoothMajorDeviceClassType major, BluetoothMinorDeviceClassType minor)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterStartDiscoveryWithDeviceClass(major, minor);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to start bt Adaptor Discovery for Device Class, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Starts bluetooth adapter discovery with user defined duration.
        /// </summary>
        /// <param name="duration">Specify the duration value used to find the nearby bluetooth devices.</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterStartDiscoveryWithDuration(int duration)
        {
            if (IsBluetoothEnabled)
            {
                // The duration is passed through unchecked. Range validation, including zero or
                // negative values, is left to the native layer.
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterStartDiscoveryWithDuration(duration);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Start bt adaptor Discovery with given duration, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Start the asynchronous Bluetooth Adapter discovery procedure.
        /// The Operation is asynchronous and its results are reported by the event BLUETOOTH_EVENT_REMOTE_DEVICE_DISCOVERY_STARTED.
        /// method, namely BLUETOOTH_EVENT_REMOTE_DEVICE_DISCOVERY_FINISHED. Until that event is received, the application cannot
        /// call any Bluetooth API (except for BT_ADAPTER_SET_NAME and BT_ADAPTER_SET_VISIBILITY).
        /// Only the application that has registered the service is able to receive
        /// the event BLUETOOTH_EVENT_REMOTE_DEVICE_DISCOVERY_FINISHED on behalf of the adapter.
        /// This method returns the result of this operation via its output parameters.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterStartDeviceDiscoveryFor3dtv()
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterStartDeviceDiscoveryFor3dtv();
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Start bt adaptor Discovery for 3d TV, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }

            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Toggle bluetooth headless feature in bluetooth daemon.
        /// </summary>
        /// <param name="enable">Specify whether to Enable or Disable the headless mode in bluetooth.</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void AdapterSetHeadlessMode(bool enable)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.AdapterSetHeadlessMode(enable);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Set bt adaptor Headless Mode, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Change the bluetooth Adapter to standby power mode.
        /// </summary>
        /// <param name="standby">Specify whether to enable or disable the standby power mode</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BTAdapterSleepBluetooth(bool standby)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BTAdapterSleepBluetooth(standby);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Set standby for bt adaptor, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set the vendor id and product id for the TDL to run in headless mode.
        /// </summary>
        /// <param name="vid">Vendor ID</param>
        /// <param name="pid">Product ID</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void AdapterSetDeviceId(ushort vid, ushort pid)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.AdapterSetDeviceId(vid, pid);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Set bt adaptor Device ID, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Start the asynchronous Bluetooth Adapter discovery procedure for a remote device
        /// using a specific Remote Address.
        /// </summary>
        /// <param name="remoteAddress">Specify the Remote device address</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterStartDeviceDiscoveryWithAddress(string remoteAddress)
        {
            if (IsBluetoothEnabled)
            {
                // The address string is passed as given. Null or malformed addresses are rejected
                // only by the native call's error code.
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterStartDeviceDiscoveryWithAddress(remoteAddress);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Start Adaptor Device Discovery With Remote Address, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Register headless device.
        /// </summary>
        /// <param name="remoteAddress">Specify the Remote device to be registered as Headless Device</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void AdapterRegisterHeadlessDevice(string remoteAddress)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.AdapterRegisterHeadlessDevice(remoteAddress);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Function To Register Headless Device, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// UnRegister headless device.
        /// </summary>
        /// <param name="remoteAddress">Specify the Remote device to be unregistered as Headless Device</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void AdapterUnRegisterHeadlessDevice(string remoteAddress)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.AdapterUnRegisterHeadlessDevice(remoteAddress);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to UnRegister Headless Device, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set bluetooth advertising Data.
        /// </summary>
        /// <param name="data">Advertisement data buffer</param>
        /// <param name="len">Length of the advertisement data buffer</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void AdapterSetHeadlessAdvertiseingData(byte[] data, int len)
        {
            if (IsBluetoothEnabled)
            {
                // The length is passed separately from the array and is not compared with
                // data.Length here. Callers must keep len within the buffer size.
                var error = BluetoothProductAdapterImpl.Instance.AdapterSetHeadlessAdvertiseingData(data, len);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Set Headless Advertising Data, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set local IO capability for specifying simple pairing method.
        /// </summary>
        /// <param name="value">Specify the IO capability value</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterSetSocalIOCapability(BTAdapterIOCapability value)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterSetSocalIOCapability(value);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to set local IO Capabilities, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Enable or disable BLE background connection. This API is deprecated and Please use the API bt_gatt_connect_with_mode or bt_gatt_le_connection_set_mode instead.
        /// </summary>
        /// <param name="enable">Specify whether to Enable or Disable BLE Background connection</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterBLESetBackgroundConn(bool enable)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterBLESetBackgroundConn(enable);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Enable or Disable ble background connection, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Is Required to update chip firmware.
        /// </summary>
        /// <param name="isRequired">Specify the out parameter whether the chip needs to be updated or not</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterIsRequiredUpdateFirmware(out bool isRequired)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterIsRequiredUpdateFirmware(out isRequired);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to check chip update, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                // The out parameter must be assigned on every path before the throw, so the
                // disabled case sets it to false. A caller that catches the exception therefore
                // sees false.
                isRequired = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Update chip firmware.
        /// </summary>
        /// <param name="chip_type">Specify the power settings for perticular chip with the corresponding Chip type</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterUpdateFirmware(int chip_type)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterUpdateFirmware(chip_type);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to update chip firmware, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set bluetooth Application Ready.
        /// </summary>
        /// <param name="ready">Specify whether the Bluetooth Application is Ready or not</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterSetAPPReady(bool ready)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterSetAPPReady(ready);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Function To Set BT app ready, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get the BT chip version.
        /// </summary>
        /// <param name="version">Specify the BT Chip Version</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterGetChipVersion(ref int version)
        {
            if (IsBluetoothEnabled)
            {
                // The value passed by ref is overwritten only by the implementation. When
                // Bluetooth is off, the caller's original value is left untouched.
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterGetChipVersion(ref version);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Get BT chip version, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// To set AFH channel classification to block bluetooth channels for using wifi channel.
        /// </summary>
        /// <param name="first_disabled_channel">Specify the First channel to set bad</param>
        /// <param name="last_disabled_channel">Specify the Last channel to set bad</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtBlockBtChannelsForUsingWifi(byte first_disabled_channel, byte last_disabled_channel)
        {
            if (IsBluetoothEnabled)
            {
                // The first and last channels are passed in that order with no check that first <=
                // last.
                var error = BluetoothProductAdapterImpl.Instance.BtBlockBtChannelsForUsingWifi(first_disabled_channel, last_disabled_channel);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to set AFH channel classification to block bluetooth channels for using wifi channel., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Change the SmartRC tx power tp higher tx power mode for increasing the data-transfer speed.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterStartSmartrcTputMode()
        {
            if (IsBluetoothEnabled)
            {
                // Unlike the other operations, this one calls the native interop directly instead
                // of going through BluetoothProductAdapterImpl.
                var error = Interop.Bluetooth.BtAdapterStartSmartrcTputMode();
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Start the SmartRC throughput mode, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// To set whether LPM MBR mode enable or disable at run time.
        /// </summary>
        /// <param name="enabled">Specify whether LPM MBR volume is Enabled or Disabled</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterSetLpmMbrMode(bool enabled)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterSetLpmMbrMode(enabled);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to set whether LPM MBR mode enable or disable at run time., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// To Get LPM MBR mode status at run time.
        /// </summary>
        /// <param name="bSuccess">Specify whether the Function is succesfully completed or not</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterGetLpmMbrMode(out bool bSuccess)
        {
            if (IsBluetoothEnabled)
            {
                // bSuccess carries the value returned by the native getter. When Bluetooth is off,
                // it is forced to false before the throw.
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterGetLpmMbrMode(out bSuccess);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to get LPM MBR mode status at run time, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                bSuccess = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Before cancel need to stop bluetooth
        /// </summary>
        [Obsolete("'BtAdapterCancelFirmwareUpdate' is deprecated, since 6.6.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static void BtAdapterCancelFirmwareUpdate()
        {
            if (IsBluetoothEnabled)
            {
                // The adapter must be enabled to reach the native cancel call. Otherwise
                // NotEnabled is thrown.
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterCancelFirmwareUpdate();
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Cancel BT firmware update., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Check whether there are connection constraints.
        /// </summary>
        /// <param name="is_constraints">Specify whether these are any Constraints</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtIsConnectionConstraints(out bool is_constraints)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtIsConnectionConstraints(out is_constraints);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Check Connection Constraints, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                is_constraints = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Check whether the BT hid power on is supported.
        /// </summary>
        /// <param name="is_support">Specify whether BT hid power on is Supported</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtIsSupportHidPowerOn(out bool is_support)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtIsSupportHidPowerOn(out is_support);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to check BtIsSupportHidPowerOn., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                is_support = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set vendor specific tx power data based on power class.
        /// </summary>
        public static void BtSetTXPower(bt_adapter_tx_pwr_class tx_power_class)
        {
            if (IsBluetoothEnabled)
            {
                // The power class enum value is forwarded without range checking.
                var error = BluetoothProductAdapterImpl.Instance.BtSetTXPower(tx_power_class);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Set Vendor Specific Tx Power Data based, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Confirms whether consent request to be acknowledged or not for SSP pairing.
        /// </summary>
        /// <param name="reply">Specify whether the Consent Request for SSP pairing has to be acknowledged</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdaptorSSPConsentReply(bool reply)
        {
            if (IsBluetoothEnabled)
            {
                // Pass true to accept the pending SSP consent request and false to reject it.
                var error = BluetoothProductAdapterImpl.Instance.BtAdaptorSSPConsentReply(reply);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to provide consent for on-going SSP with remote device, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// To set duration of discoverable mode.
        /// </summary>
        public static void BtAdapterSetDuration(int duration)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterSetDuration(duration);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Set duration of discovery., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Checks if Quavilor Audio dock device is connected.
        /// </summary>
        /// <param name="connected">Specify whether the Quavilor Audio Dock device is connected or not</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtAdapterIsQuavilorAudioDockConnected(out bool connected)
        {
            if (IsBluetoothEnabled)
            {
                var error = BluetoothProductAdapterImpl.Instance.BtAdapterIsQuavilorAudioDockConnected(out connected);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Checks if Quavilor Audio dock device is connected., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                connected = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Gets the specific device information of a bonded device.
        /// </summary>
        /// <param name="remote_address">Specify the Bonded Device Address</param>
        /// <param name="device_info">Specify the BD device struct</param>
        /// <exception cref="NotSupportedException">Thrown when the method invocation is failed because of the use of unsupported API (Bluetooth adapter API is not supported or the feature of Bluetooth is not set).</exception>
        public static void BtGetSpecificBondedDeviceInfo(string remote_address, ref IntPtr device_info)
        {
            if (IsBluetoothEnabled)
            {
                // The native call fills device_info with a pointer to a native structure. The
                // pointer is left unchanged when Bluetooth is off or the call fails before writing
                // it.
                var error = BluetoothProductAdapterImpl.Instance.BtGetSpecificBondedDeviceInfo(remote_address, ref device_info);
                if (error != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to Gets the specific device information of a bonded device., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
    }
}
