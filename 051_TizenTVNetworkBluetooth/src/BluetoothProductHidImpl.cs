/*
 * Connects a fixed set of native Bluetooth HID notifications (audio data, smart remote connection,
 * bonded device info, mobile remote data, battery status, firmware update progress, return codes,
 * sensor data, command send status, throughput mode) to .NET events on one shared instance. Each
 * public event starts the native subscription when its first handler is added and ends it when its
 * last handler is removed. Each native callback is stored in a field and, when it fires, wraps its
 * payload in an event-args object and raises the matching private event. Every native call's
 * nonzero result is logged and passed to BluetoothErrorFactory.ThrowBluetoothException.
 */
using System;
using static Interop.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// All native registrations pass IntPtr.Zero as user data, so the callbacks rely on the single
    /// instance's fields rather than on a pointer back to a caller.
    /// </summary>
    internal class BluetoothProductHidImpl : IDisposable
    {
        /// <summary>
        /// Created eagerly when the type is first used, so every caller of Instance shares the same
        /// subscriber lists and the same stored native delegates.
        /// </summary>
        private static readonly BluetoothProductHidImpl _instance = new BluetoothProductHidImpl();

        /// <summary>
        /// Set once by Dispose(bool); later calls to Dispose then do nothing.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Private, so _instance is the only object of this type that can be created.
        /// </summary>
        private BluetoothProductHidImpl()
        {
        }

        /// <summary>
        /// Always returns the same object; there is no lazy creation and no lock.
        /// </summary>
        internal static BluetoothProductHidImpl Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Acts as a reference count over native registration. With two subscribers A and B, adding
        /// A registers natively and adding B only extends the list; removing A leaves B, and
        /// removing B leaves null, which triggers the native unset.
        /// </summary>
        internal event EventHandler<BtHidAudioDataReceiveCbEventArgs> BtHidAudioDataReceiveCbEvent
        {
            add
            {
                // A null backing event means no one is subscribed yet, so the native callback is
                // not set at this point.
                if (_BtHidAudioDataReceiveCbRequest == null)
                {
                    RegisterBtHidAudioDataReceiveCb();
                }
                // Adding comes after registration, so if registration throws, the handler is not
                // stored and the next add tries to register again.
                _BtHidAudioDataReceiveCbRequest += value;
            }
            remove
            {
                // The handler is removed before the null check; if the unset then throws, the
                // handler is already gone and the list is empty.
                _BtHidAudioDataReceiveCbRequest -= value;
                // Removing a handler that was never added leaves a non-null list unchanged, so it
                // does not unset the native callback.
                if (_BtHidAudioDataReceiveCbRequest == null)
                {
                    UnregisterBtHidAudioDataReceiveCb();
                }
            }
        }

        /// <summary>
        /// Holds the delegate handed to native code so it stays reachable from the singleton;
        /// otherwise the garbage collector could reclaim it while native code can still call it.
        /// </summary>
        private BtHidAudioDataReceiveCb _BtHidAudioDataReceiveCb;
        /// <summary>
        /// Private backing list of subscribers; the public accessors above are the only path that
        /// changes it from outside.
        /// </summary>
        private event EventHandler<BtHidAudioDataReceiveCbEventArgs> _BtHidAudioDataReceiveCbRequest;
        /// <summary>
        /// Invoked from native code; the struct arrives by reference and is handed to the
        /// event-args constructor, and subscribers see a null sender.
        /// </summary>
        private void OnAudioDataReceived(ref BtHidVoiceDataStruct callback, IntPtr UserData)
        {
            // A notification that arrives with no subscribers is dropped.
            if (_BtHidAudioDataReceiveCbRequest != null)
            {
                this._BtHidAudioDataReceiveCbRequest(null, new BtHidAudioDataReceiveCbEventArgs(callback));
            }
        }

        /// <summary>
        /// User sets a callback to be invoked when there is an audio data reception
        /// </summary>
        public void RegisterBtHidAudioDataReceiveCb()
        {
            // The delegate is stored in the field before the native call so the reference is held
            // during and after registration.
            _BtHidAudioDataReceiveCb = new BtHidAudioDataReceiveCb(OnAudioDataReceived);
            // Returns a native status code; only BluetoothError.None counts as success.
            int ret = BtHidSetAudioDataReceiveCb(_BtHidAudioDataReceiveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                // The log entry gives the failing method and the code cast to BluetoothError for a
                // readable name before the factory handles it.
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidAudioDataReceiveCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// User unsets the callback to be invoked when there is an audio data reception
        /// </summary>
        public static void UnregisterBtHidAudioDataReceiveCb()
        {
            // Static because it makes only the native unset call; it does not clear the stored
            // delegate field.
            int ret = BtHidUnsetAudioDataReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidAudioDataReceiveCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Same first-add/last-remove pattern, driving the smart remote connection callback.
        /// </summary>
        internal event EventHandler<BtHidSmartRcConnectionCbEventArgs> BtHidSmartRcConnectionCbEvent
        {
            add
            {
                if (_BtHidSmartRcConnectionCbRequest == null)
                {
                    RegisterBtHidSmartRcConnectionCb();
                }
                _BtHidSmartRcConnectionCbRequest += value;
            }
            remove
            {
                _BtHidSmartRcConnectionCbRequest -= value;
                if (_BtHidSmartRcConnectionCbRequest == null)
                {
                    UnregisterBtHidSmartRcConnectionCb();
                }
            }
        }

        private BtHidSmartRcConnectionCb _BtHidSmartRcConnectionCb;
        private event EventHandler<BtHidSmartRcConnectionCbEventArgs> _BtHidSmartRcConnectionCbRequest;
        /// <summary>
        /// Receives the connected flag and the device info by reference, and forwards both
        /// unchanged into one event-args object.
        /// </summary>
        private void OnSmartRcConnectionChanged(bool is_smart_rc_connected, ref BtDeviceInfo device_info, IntPtr user_data)
        {
            if (_BtHidSmartRcConnectionCbRequest != null)
            {
                this._BtHidSmartRcConnectionCbRequest(null, new BtHidSmartRcConnectionCbEventArgs(is_smart_rc_connected, device_info));
            }
        }

        /// <summary>
        /// User gets notified when there is a smartrc connection.
        /// </summary>
        public void RegisterBtHidSmartRcConnectionCb()
        {
            // A new delegate is created and stored on each call, and that new one is what gets
            // passed to native code.
            _BtHidSmartRcConnectionCb = new BtHidSmartRcConnectionCb(OnSmartRcConnectionChanged);
            // A failure here makes the event add throw before the handler is stored.
            int ret = BtHidSetSmartRcConnectionCb(_BtHidSmartRcConnectionCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidSmartRcConnectionCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// User stops being notified when there is a smartrc connection.
        /// </summary>
        public static void UnregisterBtHidSmartRcConnectionCb()
        {
            // Called from the remove accessor once the last connection handler is gone.
            int ret = BtHidUnsetSmartRcConnectionCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidSmartRcConnectionCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Same pattern for the bonded device information callback.
        /// </summary>
        internal event EventHandler<BtHidDeviceSpecificBondedDevInfoEventArgs> BtHidDeviceSpecificBondedDevInfoCbEvent
        {
            add
            {
                if (_BtHidDeviceSpecificBondedDevInfoCbRequest == null)
                {
                    RegisterBtHidDeviceSpecificBondedDevInfoCb();
                }
                _BtHidDeviceSpecificBondedDevInfoCbRequest += value;
            }
            remove
            {
                _BtHidDeviceSpecificBondedDevInfoCbRequest -= value;
                if (_BtHidDeviceSpecificBondedDevInfoCbRequest == null)
                {
                    UnregisterBtHidDeviceSpecificBondedDevInfoCb();
                }
            }
        }

        private BtHidSpecificBondedDevInfoCb _BtHidSpecificBondedDevInfoCb;
        private event EventHandler<BtHidDeviceSpecificBondedDevInfoEventArgs> _BtHidDeviceSpecificBondedDevInfoCbRequest;
        /// <summary>
        /// The remote address comes as a raw pointer and is passed into the event args as is;
        /// reading it is left to that type.
        /// </summary>
        private void OnSpecificBondedDevInfoReceived(IntPtr remote_address, ref HidDeviceInfoStruct hid_info, IntPtr user_data)
        {
            if (_BtHidDeviceSpecificBondedDevInfoCbRequest != null)
            {
                this._BtHidDeviceSpecificBondedDevInfoCbRequest(null, new BtHidDeviceSpecificBondedDevInfoEventArgs(remote_address, hid_info));
            }
        }

        /// <summary>
        /// Register callback function to get device specific bonded device information
        /// </summary>
        public void RegisterBtHidDeviceSpecificBondedDevInfoCb()
        {
            // Stored in its own field, separate from the delegates of the other notifications.
            _BtHidSpecificBondedDevInfoCb = new BtHidSpecificBondedDevInfoCb(OnSpecificBondedDevInfoReceived);
            int ret = BtHidSetHidSpecificBondedDevInfoCb(_BtHidSpecificBondedDevInfoCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidDeviceSpecificBondedDevInfoCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// UnRegister callback function to get device specific bonded device information
        /// </summary>
        public static void UnregisterBtHidDeviceSpecificBondedDevInfoCb()
        {
            // Unsets only this native callback and leaves the other registrations in place.
            int ret = BtHidUnsetHidSepcificBondedDevInfoCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(BtHidUnsetHidSepcificBondedDevInfoCb) +
                    ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Same pattern for mobile remote data; the event name keeps the "Set" prefix while the
        /// backing members use it too.
        /// </summary>
        internal event EventHandler<BtHidSetMobileRcDataReceiveEventArgs> BtHidSetMobileRcDataReceiveEvent
        {
            add
            {
                if (_BtHidSetMobileRcDataReceiveRequest == null)
                {
                    RegisterBtHidMobileRcDataReceiveCb();
                }
                _BtHidSetMobileRcDataReceiveRequest += value;
            }
            remove
            {
                _BtHidSetMobileRcDataReceiveRequest -= value;
                if (_BtHidSetMobileRcDataReceiveRequest == null)
                {
                    UnregisterBtHidMobileRcDataReceiveCb();
                }
            }
        }

        private BtHidMobileRcDataReceiveCb _BtHidMobileRcDataReceiveCb;
        private event EventHandler<BtHidSetMobileRcDataReceiveEventArgs> _BtHidSetMobileRcDataReceiveRequest;
        /// <summary>
        /// The payload struct, received by reference, is wrapped for subscribers with a null
        /// sender.
        /// </summary>
        private void OnMobileRcDataReceived(ref BtHidMobileRcDataStruct mobile_rc_data, IntPtr UserData)
        {
            if (_BtHidSetMobileRcDataReceiveRequest != null)
            {
                this._BtHidSetMobileRcDataReceiveRequest(null, new BtHidSetMobileRcDataReceiveEventArgs(mobile_rc_data));
            }
        }

        /// <summary>
        /// Register the callback function to set the mobile RC data receive.
        /// </summary>
        public void RegisterBtHidMobileRcDataReceiveCb()
        {
            // Stored before registering so the native side never holds a delegate that nothing
            // else references.
            _BtHidMobileRcDataReceiveCb = new BtHidMobileRcDataReceiveCb(OnMobileRcDataReceived);
            int ret = BtHidSetMobileRcDataReceiveCb(_BtHidMobileRcDataReceiveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidMobileRcDataReceiveCb) +
                    ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unregister the callback function to set the mobile RC data receive.
        /// </summary>
        public static void UnregisterBtHidMobileRcDataReceiveCb()
        {
            // A nonzero result is logged and then passed to the error factory, the same handling
            // used by every unset method here.
            int ret = BtHidUnsetMobileRcDataReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidMobileRcDataReceiveCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Same pattern for battery status; the add and remove accessors call the SetBatteryStatus
        /// register/unregister pair.
        /// </summary>
        internal event EventHandler<BtHidNotifyBatteryStatusReceivedEventArgs> BtHidNotifyBatteryStatusReceivedEvent
        {
            add
            {
                if (_BtHidNotifyBatteryStatusReceivedRequest == null)
                {
                    RegisterBtHidSetBatteryStatusReceiveCb();
                }
                _BtHidNotifyBatteryStatusReceivedRequest += value;
            }
            remove
            {
                _BtHidNotifyBatteryStatusReceivedRequest -= value;
                if (_BtHidNotifyBatteryStatusReceivedRequest == null)
                {
                    UnregisterBtHidSetBatteryStatusReceiveCb();
                }
            }
        }

        private BtHidNotifyBatteryStatusReceivedCb _BtHidNotifyBatteryStatusReceivedCb;
        private event EventHandler<BtHidNotifyBatteryStatusReceivedEventArgs> _BtHidNotifyBatteryStatusReceivedRequest;
        /// <summary>
        /// The battery status struct is forwarded to the event args constructor without any checks
        /// here.
        /// </summary>
        private void OnBatteryStatusReceived(ref BtHidBatteryStatusInfoStruct battery_status, IntPtr UserData)
        {
            if (_BtHidNotifyBatteryStatusReceivedRequest != null)
            {
                this._BtHidNotifyBatteryStatusReceivedRequest(null, new BtHidNotifyBatteryStatusReceivedEventArgs(battery_status));
            }
        }

        /// <summary>
        /// Register the callback function when receiving battery status .
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public void RegisterBtHidSetBatteryStatusReceiveCb()
        {
            // The register method builds the delegate from OnBatteryStatusReceived and sets it
            // natively in one call.
            _BtHidNotifyBatteryStatusReceivedCb = new BtHidNotifyBatteryStatusReceivedCb(OnBatteryStatusReceived);
            int ret = BtHidSetBatteryStatusReceiveCb(_BtHidNotifyBatteryStatusReceivedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidSetBatteryStatusReceiveCb) +
                    ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unregister the callback function when receiving battery status .
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public static void UnregisterBtHidSetBatteryStatusReceiveCb()
        {
            // Unsets the battery status callback; there is no check whether it was ever set.
            int ret = BtHidUnsetBatteryStatusReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidSetBatteryStatusReceiveCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }

        }

        // smart rc fw update
        internal event EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> BtHidSmartRcFwUpdateStatusEvent
        {
            add
            {
                // First handler for firmware update status triggers native registration, as with
                // the other events.
                if (_BtHidSmartRcFwUpdateStatusRequest == null)
                {
                    RegisterBtHidSmartRcFwUpdateStatusCb();
                }
                _BtHidSmartRcFwUpdateStatusRequest += value;
            }
            remove
            {
                _BtHidSmartRcFwUpdateStatusRequest -= value;
                if (_BtHidSmartRcFwUpdateStatusRequest == null)
                {
                    UnregisterBtHidSmartRcFwUpdateStatusCb();
                }
            }
        }

        /// <summary>
        /// Holds the lambda built in RegisterBtHidSmartRcFwUpdateStatusCb, so the native side's
        /// delegate stays referenced.
        /// </summary>
        private BtHidSmartRcFwUpdateStatusCb _BtHidSmartRcFwUpdateStatusCb;
        private event EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> _BtHidSmartRcFwUpdateStatusRequest;

        /// <summary>
        /// Register the callback function to get the smartrc Fimware status .
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public void RegisterBtHidSmartRcFwUpdateStatusCb()
        {
            // A lambda rather than a named method; it captures this and reads the subscriber list
            // each time it runs, so handlers added later are still reached.
            this._BtHidSmartRcFwUpdateStatusCb = (int result, byte progress, IntPtr user_data) =>
            {
                // No handlers means the result and progress values are discarded.
                if (this._BtHidSmartRcFwUpdateStatusRequest != null)
                {
                    this._BtHidSmartRcFwUpdateStatusRequest(null, new BtHidSmartRcFwUpdateStatusEventArgs(result, progress));
                }
            };

            // The lambda stored just above is the one passed to native code, with IntPtr.Zero as
            // user data.
            int ret = BtHidSetSmartRcFwUpdateStatusCb(this._BtHidSmartRcFwUpdateStatusCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidSmartRcFwUpdateStatusCb) +
                    ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unregister the callback function to get the smartrc firmware status
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public static void UnregisterBtHidSmartRcFwUpdateStatusCb()
        {
            // Unset result is checked the same way as the set result.
            int ret = BtHidUnsetSmartRcFwUpdateStatusCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidSmartRcFwUpdateStatusCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        // 'Mbrs response'
        internal event EventHandler<BtHidMbrReturnReceiveEventArgs> BtHidMbrReturnReceiveEvent
        {
            add
            {
                // The return-code event registers natively only when its subscriber list is empty.
                if (_BtHidMbrReturnReceiveRequest == null)
                {
                    RegisterBtHidMbrReturnReceiveCb();
                }
                _BtHidMbrReturnReceiveRequest += value;
            }
            remove
            {
                _BtHidMbrReturnReceiveRequest -= value;
                if (_BtHidMbrReturnReceiveRequest == null)
                {
                    UnregisterBtHidMbrReturnReceiveCb();
                }
            }
        }

        /// <summary>
        /// Keeps the return-code delegate alive for as long as native code may call it.
        /// </summary>
        private BtHidMbrReturnReceiveCb _BtHidMbrReturnReceiveCb;
        private event EventHandler<BtHidMbrReturnReceiveEventArgs> _BtHidMbrReturnReceiveRequest;
        /// <summary>
        /// The return struct received by reference is placed into the event args for every
        /// subscriber.
        /// </summary>
        private void OnMbrReturnReceived(ref BtHidMbrReturnStruct mbr_return, IntPtr user_data)
        {
            if (_BtHidMbrReturnReceiveRequest != null)
            {
                this._BtHidMbrReturnReceiveRequest(null, new BtHidMbrReturnReceiveEventArgs(mbr_return));
            }
        }

        /// <summary>
        /// Sets the MBR return receipt callback function for channel change
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public void RegisterBtHidMbrReturnReceiveCb()
        {
            // Created from OnMbrReturnReceived and stored before the native set call.
            this._BtHidMbrReturnReceiveCb = new BtHidMbrReturnReceiveCb(OnMbrReturnReceived);
            int ret = BtHidSetMbrReturnReceiveCb(this._BtHidMbrReturnReceiveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidMbrReturnReceiveCb) +
                    ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unsets the MBR return receipt callback function for channel change
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public static void UnregisterBtHidMbrReturnReceiveCb()
        {
            // Called when the last return-code handler is removed.
            int ret = BtHidUnsetMbrReturnReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidMbrReturnReceiveCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        // 'Sensor Data Receive'
        internal event EventHandler<BtHidSensorDataReceiveEventArgs> BtHidSensorDataReceiveEvent
        {
            add
            {
                // Sensor data registration happens on the first subscribe only.
                if (_BtHidSensorDataReceiveRequest == null)
                {
                    RegisterBtHidSensorDataReceiveCb();
                }
                _BtHidSensorDataReceiveRequest += value;
            }
            remove
            {
                _BtHidSensorDataReceiveRequest -= value;
                if (_BtHidSensorDataReceiveRequest == null)
                {
                    UnregisterBtHidSensorDataReceiveCb();
                }
            }
        }

        /// <summary>
        /// Field that keeps the sensor data delegate referenced.
        /// </summary>
        private BtHidSensorDataReceiveCb _BtHidSensorDataReceiveCb;
        private event EventHandler<BtHidSensorDataReceiveEventArgs> _BtHidSensorDataReceiveRequest;
        /// <summary>
        /// Forwards each sensor data struct to subscribers; with no handlers it returns without
        /// doing anything.
        /// </summary>
        private void OnSensorDataReceived(ref SmartRcSensorDataStruct sensor_data, IntPtr user_data)
        {
            if (_BtHidSensorDataReceiveRequest != null)
            {
                this._BtHidSensorDataReceiveRequest(null, new BtHidSensorDataReceiveEventArgs(sensor_data));
            }
        }

        /// <summary>
        /// Registers sensor data request callback function.
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public void RegisterBtHidSensorDataReceiveCb()
        {
            // Builds the delegate and stores it in the field, then hands that same delegate to the
            // native set call.
            this._BtHidSensorDataReceiveCb = new BtHidSensorDataReceiveCb(OnSensorDataReceived);
            int ret = BtHidSetSensorDataReceiveCb(this._BtHidSensorDataReceiveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidSensorDataReceiveCb) +
                    ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unregisters sensor data request callback function.
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public static void UnregisterBtHidSensorDataReceiveCb()
        {
            // Unsets the sensor callback; failure is logged and raised.
            int ret = BtHidUnsetSensorDataReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidSensorDataReceiveCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        // Register the callback function to notify the status of sending hid cmd
        internal event EventHandler<BtHidNotifySmartRcSendCmdStatusEventArgs> BtHidNotifySmartRcSendCmdStatusEvent
        {
            add
            {
                // Command status registration happens on the first subscribe.
                if (_BtHidNotifySmartRcSendCmdStatusRequest == null)
                {
                    RegisterBtHidNotifySmartRcSendCmdStatusCb();
                }
                _BtHidNotifySmartRcSendCmdStatusRequest += value;
            }
            remove
            {
                _BtHidNotifySmartRcSendCmdStatusRequest -= value;
                if (_BtHidNotifySmartRcSendCmdStatusRequest == null)
                {
                    UnregisterBtHidNotifySmartRcSendCmdStatusCb();
                }
            }
        }

        /// <summary>
        /// Holds the lambda created in RegisterBtHidNotifySmartRcSendCmdStatusCb.
        /// </summary>
        private BtHidNotifySmartRcSendCmdStatusCb _BtHidNotifySmartRcSendCmdStatusCb;
        private event EventHandler<BtHidNotifySmartRcSendCmdStatusEventArgs> _BtHidNotifySmartRcSendCmdStatusRequest;

        /// <summary>
        /// Registers the callback function to notify the status of sending hid cmd.
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public void RegisterBtHidNotifySmartRcSendCmdStatusCb()
        {
            // Like the firmware lambda, it captures this and carries only the integer result into
            // the event args.
            this._BtHidNotifySmartRcSendCmdStatusCb = (int result, IntPtr user_data) =>
            {
                if (this._BtHidNotifySmartRcSendCmdStatusRequest != null)
                {
                    this._BtHidNotifySmartRcSendCmdStatusRequest(null, new BtHidNotifySmartRcSendCmdStatusEventArgs(result));
                }
            };

            // Passes the stored lambda to native code with IntPtr.Zero user data.
            int ret = BtHidSetSmartRcSendCmdStatusCb(this._BtHidNotifySmartRcSendCmdStatusCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidNotifySmartRcSendCmdStatusCb) +
                    ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unregisters the callback function to notify the status of sending hid cmd.
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public static void UnregisterBtHidNotifySmartRcSendCmdStatusCb()
        {
            // Unsets the command status callback when the last handler leaves.
            int ret = BtHidUnsetSmartRcSendCmdStatusCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidNotifySmartRcSendCmdStatusCb) +
                    ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }


        internal event EventHandler<BtHidSmartRcTputModeEventArgs> BtHidSmartRcTputModeEvent
        {
            add
            {
                // Throughput mode registration happens on the first subscribe.
                if (_BtHidSmartRcTputModeRequest == null)
                {
                    RegisterBtHidSmartRcTputModeRequestCb();
                }
                _BtHidSmartRcTputModeRequest += value;
            }
            remove
            {
                _BtHidSmartRcTputModeRequest -= value;
                if (_BtHidSmartRcTputModeRequest == null)
                {
                    UnregisterBtHidSmartRcTputModeRequestCb();
                }
            }
        }

        /// <summary>
        /// Keeps the throughput delegate reachable from the singleton.
        /// </summary>
        private BtHidSmartRcTputModeCb _BtHidSmartRcTputModeCb;
        private event EventHandler<BtHidSmartRcTputModeEventArgs> _BtHidSmartRcTputModeRequest;
        /// <summary>
        /// The throughput data struct is forwarded to subscribers with a null sender.
        /// </summary>
        private void OnSmartRcTputModeReceived(ref SmartRcThroughputDataStruct tput_data, IntPtr user_data)
        {
            if (_BtHidSmartRcTputModeRequest != null)
            {
                this._BtHidSmartRcTputModeRequest(null, new BtHidSmartRcTputModeEventArgs(tput_data));
            }
        }

        /// <summary>
        /// Registers smart rc tput mode request callback function.
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public void RegisterBtHidSmartRcTputModeRequestCb()
        {
            // Builds and stores the delegate, then registers it with native code.
            this._BtHidSmartRcTputModeCb = new BtHidSmartRcTputModeCb(OnSmartRcTputModeReceived);
            int ret = BtHidSetSmartRcTputModeCb(this._BtHidSmartRcTputModeCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set " + nameof(RegisterBtHidSmartRcTputModeRequestCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unregisters smart rc tput mode request callback function.
        /// </summary>
        /// <privilege >http://tizen.org/privilege/bluetooth</privilege>
        public static void UnregisterBtHidSmartRcTputModeRequestCb()
        {
            // Unsets the throughput callback; a nonzero result is logged and raised.
            int ret = BtHidUnsetSmartRcTputModeCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset " + nameof(UnregisterBtHidSmartRcTputModeRequestCb) + ", Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }


        /// <summary>
        /// Runs only if Dispose() was not called, since Dispose() suppresses finalization.
        /// </summary>
        ~BluetoothProductHidImpl()
        {
            Dispose(false);
        }
        /// <summary>
        /// Marks the object disposed; it does not unset any native callback or clear subscriber
        /// lists.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run the finalizer after an explicit dispose.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Shared by Dispose() and the finalizer; the flag says which one called it.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Makes repeated calls harmless: a second Dispose or a later finalizer run does
            // nothing.
            if (disposed)
                return;

            if (disposing)
            {
            }

            // Set last, after any disposing work, so a second call returns early at the check.
            disposed = true;
        }
    }
}
