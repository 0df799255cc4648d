using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Bluetooth HID Event Handler
    /// </summary>
    public class BtHidSetMobileRcDataReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// The event data is captured once when the event is raised and exposed read-only.
        /// </summary>
        private BtHidMobileRcDataStruct _mobile_rc_data;
        internal BtHidSetMobileRcDataReceiveEventArgs(BtHidMobileRcDataStruct mobile_rc_data)
        {
            // Set only by the internal constructor, so subscribers cannot build or change these
            // arguments.
            _mobile_rc_data = mobile_rc_data;
        }
        /// <summary>
        /// The property name matches the native field name, not .NET casing, and callers bind to
        /// it.
        /// </summary>
        public BtHidMobileRcDataStruct mobile_rc_data
        {
            get
            {
                return _mobile_rc_data;
            }
        }
    }

    /// <summary>
    /// Bluetooth HID Event Handler
    /// </summary>
    public class BtHidNotifyBatteryStatusReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the battery report handed over when the event is raised.
        /// </summary>
        private BtHidBatteryStatusInfoStruct _battery_status;
        internal BtHidNotifyBatteryStatusReceivedEventArgs(BtHidBatteryStatusInfoStruct battery_status)
        {
            // Assigned once here and never changed afterwards.
            _battery_status = battery_status;
        }
        /// <summary>
        /// This getter is the only access; there is no setter.
        /// </summary>
        public BtHidBatteryStatusInfoStruct battery_status
        {
            get
            {
                return _battery_status;
            }
        }
    }

    /// <summary>
    /// Bluetooth HID Event Handler
    /// </summary>
    public class BtHidSmartRcFwUpdateStatusEventArgs : EventArgs
    {
        /// <summary>
        /// The raw native result code, kept as an int and not converted to BluetoothError.
        /// </summary>
        private int _result;
        /// <summary>
        /// Stored as a byte, so progress always lies in the range 0 to 255.
        /// </summary>
        private byte _progress;
        /// <summary>
        /// Both values are fixed at construction; handlers only read them.
        /// </summary>
        internal BtHidSmartRcFwUpdateStatusEventArgs(int result, byte progress)
        {
            _result = result;
            _progress = progress;
        }
        /// <summary>
        /// Handlers must compare this against native codes themselves.
        /// </summary>
        public int result
        {
            get
            {
                return _result;
            }
        }
        /// <summary>
        /// The byte widens to int here, so a stored 200 reads back as 200 and a negative value is
        /// never produced.
        /// </summary>
        public int progress
        {
            get
            {
                return _progress;
            }
        }
    }

    /// <summary>
    /// Bluetooth HID Event Handler
    /// </summary>
    public class BtHidMbrReturnReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the native return payload for the remote's command channel.
        /// </summary>
        private BtHidMbrReturnStruct _mbr_return;
        internal BtHidMbrReturnReceiveEventArgs(BtHidMbrReturnStruct mbr_return)
        {
            // Assigned once and read-only afterwards.
            _mbr_return = mbr_return;
        }
        public BtHidMbrReturnStruct mbr_return
        {
            get
            {
                return _mbr_return;
            }
        }
    }

    /// <summary>
    /// Bluetooth HID Event Handler
    /// </summary>
    public class BtHidSensorDataReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// One sensor sample per event raised.
        /// </summary>
        private SmartRcSensorDataStruct _sensor_data;
        internal BtHidSensorDataReceiveEventArgs(SmartRcSensorDataStruct sensor_data)
        {
            // Captured at construction and never changed.
            _sensor_data = sensor_data;
        }
        public SmartRcSensorDataStruct sensor_data
        {
            get
            {
                return _sensor_data;
            }
        }
    }

    /// <summary>
    /// Bluetooth HID Event Handler
    /// </summary>
    public class BtHidNotifySmartRcSendCmdStatusEventArgs : EventArgs
    {
        /// <summary>
        /// The send-command status is kept as the raw int code.
        /// </summary>
        private int _result;
        internal BtHidNotifySmartRcSendCmdStatusEventArgs(int result)
        {
            // Assigned once here.
            _result = result;
        }
        public int result
        {
            get
            {
                return _result;
            }
        }
    }

    /// <summary>
    /// Bluetooth HID Event Handler
    /// </summary>
    public class BtHidSmartRcTputModeEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the throughput-mode response data.
        /// </summary>
        private SmartRcThroughputDataStruct _tput_data;
        internal BtHidSmartRcTputModeEventArgs(SmartRcThroughputDataStruct tput_data)
        {
            // Assigned once and read-only afterwards.
            _tput_data = tput_data;
        }
        public SmartRcThroughputDataStruct tput_data
        {
            get
            {
                return _tput_data;
            }
        }
    }

    /// <summary>
    ///  Hid - This class is used to perform the various for the Hid Service used in Tizen TV
    /// </summary>
    public class BluetoothProductHid
    {
        //Event Handler for BtHidAudioDataReceiveCb
        /// <summary>
        /// Occurs when the Event Handler for BtHidAudioDataReceiveCb is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidAudioDataReceiveCbEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidAudioDataReceiveCbEventArgs> _BtHidAudioDataReceiveCbRequest
        {
            // Every subscription goes through the shared BluetoothProductHidImpl instance. All
            // static subscribers therefore share one underlying event list.
            add
            {
                BluetoothProductHidImpl.Instance.BtHidAudioDataReceiveCbEvent += value;
            }

            // Removal must pass the same delegate instance that was added, or the handler stays
            // subscribed.
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidAudioDataReceiveCbEvent -= value;
            }
        }

        //Event Handler for BtHidSmartRcConnectionCb
        /// <summary>
        /// Occurs when the Event Handler for BtHidSmartRcConnectionCb is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidSmartRcConnectionCbEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidSmartRcConnectionCbEventArgs> _BtHidSmartRcConnectionCbRequest
        {
            add
            {
                // Adding forwards to the implementation singleton; no event state is kept in this
                // class.
                BluetoothProductHidImpl.Instance.BtHidSmartRcConnectionCbEvent += value;
            }

            remove
            {
                // Removal is forwarded unchanged to the same instance.
                BluetoothProductHidImpl.Instance.BtHidSmartRcConnectionCbEvent -= value;
            }
        }

        //Event Handler for BtHidDeviceSpecificBondedDevInfoCb
        /// <summary>
        /// Occurs when the Event Handler for BtHidDeviceSpecificBondedDevInfoCb is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidDeviceSpecificBondedDevInfoCbEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidDeviceSpecificBondedDevInfoEventArgs> _BtHidDeviceSpecificBondedDevInfoCbRequest
        {
            add
            {
                // Forwarded to the singleton, like the other HID events.
                BluetoothProductHidImpl.Instance.BtHidDeviceSpecificBondedDevInfoCbEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidDeviceSpecificBondedDevInfoCbEvent -= value;
            }
        }

        //Event Handler for BtHidSetMobileRcDataReceiveEvent
        /// <summary>
        /// Occurs when the Event Handler for BtHidSetMobileRcDataReceiveEvent is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidSetMobileRcDataReceiveEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidSetMobileRcDataReceiveEventArgs> _BtHidSetMobileRcDataReceiveRequest
        {
            add
            {
                // Subscribers receive BtHidSetMobileRcDataReceiveEventArgs built by the
                // implementation class.
                BluetoothProductHidImpl.Instance.BtHidSetMobileRcDataReceiveEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSetMobileRcDataReceiveEvent -= value;
            }
        }

        //Event Handler for BtHidNotifyBatteryStatusReceived
        /// <summary>
        /// Occurs when the Event Handler for BtHidNotifyBatteryStatusReceived is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidNotifyBatteryStatusReceivedEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidNotifyBatteryStatusReceivedEventArgs> _BtHidNotifyBatteryStatusReceivedRequest
        {
            add
            {
                // Forwarded to the singleton. The handler receives
                // BtHidNotifyBatteryStatusReceivedEventArgs.
                BluetoothProductHidImpl.Instance.BtHidNotifyBatteryStatusReceivedEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidNotifyBatteryStatusReceivedEvent -= value;
            }
        }

        //Event Handler for BtHidSmartRcFwUpdateStatus
        /// <summary>
        /// Occurs when the Event Handler for BtHidSmartRcFwUpdateStatus is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidSmartRcFwUpdateStatusEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> _BtHidSmartRcFwUpdateStatusRequest
        {
            add
            {
                // Firmware progress arrives through this event. BtHidUpdateSmartRcFw itself only
                // reports whether the request started.
                BluetoothProductHidImpl.Instance.BtHidSmartRcFwUpdateStatusEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcFwUpdateStatusEvent -= value;
            }
        }

        //Event Handler for HID profile Mbr return callback
        /// <summary>
        /// Occurs when the Event Handler for HID profile Mbr return callback is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidMbrReturnReceiveEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidMbrReturnReceiveEventArgs> _BtHidMbrReturnReceiveRequest
        {
            add
            {
                // Replies to BtHidSendMbrCommand and BtHidSendMbrData are delivered here,
                // separately from the send call.
                BluetoothProductHidImpl.Instance.BtHidMbrReturnReceiveEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidMbrReturnReceiveEvent -= value;
            }
        }

        //Event Handler for BtHidSmartRcSensorData
        /// <summary>
        /// Occurs when the Event Handler for BtHidSmartRcSensorData is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidSensorDataReceiveEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidSensorDataReceiveEventArgs> _BtHidSensorDataReceiveRequest
        {
            add
            {
                // Forwarded to the singleton, which constructs the sensor event args.
                BluetoothProductHidImpl.Instance.BtHidSensorDataReceiveEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSensorDataReceiveEvent -= value;
            }
        }

        //Event Handler for BtHidNotifySmartRcSendCmdStatus
        /// <summary>
        /// Occurs when the Event Handler for BtHidNotifySmartRcSendCmdStatus is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidNotifySmartRcSendCmdStatusEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidNotifySmartRcSendCmdStatusEventArgs> _BtHidNotifySmartRcSendCmdStatusRequest
        {
            add
            {
                // Delivery status for sent commands comes back asynchronously through this event.
                BluetoothProductHidImpl.Instance.BtHidNotifySmartRcSendCmdStatusEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidNotifySmartRcSendCmdStatusEvent -= value;
            }
        }

        //Event Handler for BtHidSmartRcTputModeResponse
        /// <summary>
        /// Occurs when the Event Handler for BtHidSmartRcTputModeResponse is triggered.
        /// </summary>
        /// <remarks>Event for <see cref="Tizen.TV.Network.Bluetooth.BluetoothProductHidImpl.BtHidSmartRcTputModeEvent"/>.</remarks>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtHidSmartRcTputModeEventArgs> _BtHidSmartRcTputModeRequest
        {
            add
            {
                // Forwarded to the singleton.
                BluetoothProductHidImpl.Instance.BtHidSmartRcTputModeEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcTputModeEvent -= value;
            }
        }

        /// <summary>
        /// Method to send the remote control command.
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address.</param>
        /// <param name="data">The data to be sent</param>
        /// <param name="length">The length of sent data</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending Remote Control Command</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendRcCommand(string remote_address, byte[] data, short length)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // length is passed separately from data and is not checked against data.Length
                // here. It is a short, while the other send methods take a ushort.
                int ret = Interop.Bluetooth.BtHidSendRcCommand(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    // Logged before the throw so the native code is kept.
                    Log.Error("BTCSAPI", "Failed to BtHidSendRcCommand, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off nothing is sent and NotEnabled is raised.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to send device specific data.
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address.</param>
        /// <param name="device_type">Device Specific Type</param>
        /// <param name="device_cmd">Device Specific command</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending Device Specific data</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendDeviceCommand(string remote_address, char device_type, char device_cmd)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Both chars are passed straight to native code; their marshalled width is set by
                // the interop declaration.
                int ret = Interop.Bluetooth.BtHidSendDeviceCommand(remote_address, device_type, device_cmd);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendDeviceCommand, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off no command is sent.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to get the HID Profile Smart remote connection status.
        /// </summary>
        /// <param name="is_connected">True = Connection status of Smart remote</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while Getting Smart remote connection status</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidGetSmartRemoteConnStatus(ref bool is_connected)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // is_connected is written by native code through ref and is only meaningful when
                // no exception follows.
                int ret = Interop.Bluetooth.BtHidGetSmartRemoteConnStatus(ref is_connected);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidGetSmartRemoteConnStatus, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off is_connected keeps the caller's value.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to get the HID Profile Smart remote battery status.
        /// </summary>
        /// <param name="status">the battery status info</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while Getting Smart remote connection battery status</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidGetSmartRcBatteryStatus(ref int status)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // status is written through ref and is valid only on success.
                int ret = Interop.Bluetooth.BtHidGetSmartRcBatteryStatus(ref status);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidGetSmartRcBatteryStatus, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off status keeps the caller's value.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        ///Method to send the HID Profile set_connection_no_latency_request.
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address</param>
        /// <param name="no_latency">If true, minimal latency (~10ms) for the connection; if false, back to the default latency (~50ms)</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending HID Profile set_connection_no_latency_request.</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSetConnNoLatency(string remote_address, bool no_latency)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Per the documentation, true asks for roughly 10 ms latency and false restores
                // roughly 50 ms.
                int ret = Interop.Bluetooth.BtHidSetConnNoLatency(remote_address, no_latency);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSetConnNoLatency, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off the latency setting is not changed.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to Update Hid Remote control Firmware.
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address</param>
        /// <param name="path">Path to remote control Firmware binary file</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while Updating Hid Remote control Firmware</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidUpdateSmartRcFw(string remote_address, string path)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // path is handed to native code with no existence check here. Progress and outcome
                // are reported later through the firmware update status event.
                int ret = Interop.Bluetooth.BtHidUpdateSmartRcFw(remote_address, path);
                if (ret != (int)BluetoothError.None)
                {
                    // A failure here means the update request itself was refused.
                    Log.Error("BTCSAPI", "Failed to BtHidUpdateSmartRcFw, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to get HID Remote control Firmware Version.
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address</param>
        /// <param name="version">device specific firmware version</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while Getting HID Remote control Firmware Version</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidGetSmartRcFwVersion(string remote_address, ref int version)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // version is written through ref and is valid only when no exception follows.
                int ret = Interop.Bluetooth.BtHidGetSmartRcFwVersion(remote_address, ref version);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidGetSmartRcFwVersion, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to get the HID Profile Smart remote Device Type.
        /// </summary>
        /// <param name="device_type">Hid Device Type</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while Getting the HID Profile Smart remote Device Type</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtHidGetSmartRcDeviceType(out HidDeviceTypeEnum device_type)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The out parameter is assigned by the native call on this path.
                int ret = Interop.Bluetooth.BtHidGetSmartRcDeviceType(out device_type);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidGetSmartRcDeviceType, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // With the adapter off no native call runs, so device_type must be set explicitly.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
                // C# requires an out parameter to be assigned on every path, and the compiler
                // cannot know that the preceding call never returns. The invalid marker keeps this
                // path well-formed.
                device_type = HidDeviceTypeEnum.BT_HID_INVALID_DEVICE_TYPE;
            }
        }

        /// <summary>
        /// Stop asking assistant recognize voice from now
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while asking assistant recognize voice from now</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidRcStopSendingVoice(string remote_address)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Only the named remote is told to stop sending voice.
                int ret = Interop.Bluetooth.BtHidRcStopSendingVoice(remote_address);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidRcStopSendingVoice, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to send a Haptic Command
        /// </summary>
        /// <param name="data">Haptic command</param>
        /// <param name="force">Send haptic command with device</param>
        /// <param name="voltages">Desired haptic voltage</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending a Haptic Command</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendHapticCommand(byte data, bool force, int voltages)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // There is no remote address here, so the native side picks the target device.
                // voltages is passed unchecked.
                int ret = Interop.Bluetooth.BtHidSendHapticCommand(data, force, voltages);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendHapticCommand, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method send a haptic data.
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address</param>
        /// <param name="data">data to be sent</param>
        /// <param name="length">length of sent data</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending a haptic data</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendHapticData(string remote_address, byte[] data, ushort length)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // As with the other send methods, length is trusted and not compared with
                // data.Length.
                int ret = Interop.Bluetooth.BtHidSendHapticData(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendHapticData, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to send an mbr command
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address</param>
        /// <param name="data">Headless command</param>
        /// <param name="length">length of sent data</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending an mbr command</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendMbrCommand(string remote_address, byte[] data, ushort length)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The reply arrives through the mbr return event, not as a return value.
                int ret = Interop.Bluetooth.BtHidSendMbrCommand(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendMbrCommand, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to send a mbr data
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address</param>
        /// <param name="data">Mbr data</param>
        /// <param name="length">The length of sent data</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending a mbr data</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendMbrData(string remote_address, byte[] data, ushort length)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // length is passed as given. The reply, if any, arrives through the mbr return
                // event.
                int ret = Interop.Bluetooth.BtHidSendMbrData(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendMbrData, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to send a calibration mode
        /// </summary>
        /// <param name="enable">Enable Calibration Mode</param>
        /// <param name="mode">Calibration Mode to Set</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending a Calibration mode</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtHidSetCalibrationMode(bool enable, int mode)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // mode is a raw int with no range check on this side.
                int ret = Interop.Bluetooth.BtHidSetCalibrationMode(enable, mode);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSetCalibrationMode, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Method to send mobilerc string data
        /// </summary>
        /// <param name="remote_address">Hid RC Connected Device's remote BD address</param>
        /// <param name="data">Mobilerc string data</param>
        /// <param name="length">The length of sent data</param>
        /// <exception cref="Tizen.Network.Bluetooth.BluetoothException">Thrown when any error is occured while sending a mobilerc data</exception>
        /// <since_tizen> 7.0 </since_tizen>
        public static void BtHidSendMobileRcStringData(string remote_address, byte[] data, ushort length)
        {
            //Check if Bluetooth is enabled or not
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The string data travels as bytes, so length counts bytes, not characters.
                int ret = Interop.Bluetooth.BtHidSendMobileRcStringData(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendMobileRcStringData, Error - " + (BluetoothError)ret);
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
