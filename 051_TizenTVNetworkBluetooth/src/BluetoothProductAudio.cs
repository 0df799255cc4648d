using System;
using System.ComponentModel;
using System.Linq;
using Tizen.TV.Security;

using Log=Tizen.Log;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothProductAudioImpl : IDisposable
    {
        /// <summary>
        /// Created once, when the type is initialized. The constructor reads the adapter state at
        /// that moment, and an exception there would surface as a TypeInitializationException.
        /// </summary>
        static readonly BluetoothProductAudioImpl _instance = new BluetoothProductAudioImpl();

        /// <summary>
        /// The delegate is kept in a field so it stays reachable while native code holds its
        /// function pointer; a delegate held only by a local could be garbage collected and the
        /// native call would then go to freed memory.
        /// </summary>
        private Interop.Bluetooth.A2DPSinkConnectionStateChangedCallback _A2DPConnStateChnagedCallback = null;
        private Interop.Bluetooth.A2DPSinkAudioStateChangedCallback _A2DPAudioStateChnagedCallback = null;
        private Interop.Bluetooth.AudioDataReceiveCallback _AudioDataReceiveCallback = null;

        private event EventHandler<A2DPSinkConnStateChangedEventArgs> _A2DPSinkConnState = null;
        private event EventHandler<A2DPSinkAudioStateChangedEventArgs> _A2DPSinkAudioState = null;
        private event EventHandler<AudioDataReceiveEventArgs> _AudioData = null;

        internal event EventHandler<AudioDataReceiveEventArgs> AudioData
        {
            add
            {
                // Only the first subscriber registers the native callback; later subscribers are
                // just added to the managed list.
                if (_AudioData == null)
                {
                    RegisterAudioDataReceiveCBEvent();
                }
                _AudioData += value;
            }
            remove
            {
                _AudioData -= value;
                // The native callback is unset only when the last handler is removed. The check
                // also passes when removing a handler from a list that is already empty.
                if (_AudioData == null)
                {
                    UnregisterAudioDataReceiveCBEvent();
                }
            }
        }
        private void RegisterAudioDataReceiveCBEvent()
        {
            _AudioDataReceiveCallback = (ref A2DPAudioDataStruct audioData, IntPtr user_data) =>
            {
                // Checks for handlers on every native call, because a call can arrive when no
                // handler is attached.
                if (_AudioData != null)
                {
                    // Copies the by-ref native struct into a local before building the event args,
                    // so the args hold their own value.
                    A2DPAudioDataStruct audio = audioData;
                    // The sender is always null, so handlers cannot tell instances apart by
                    // sender.
                    _AudioData(null, new AudioDataReceiveEventArgs(audio));
                }
            };

            // No user data is passed; the lambda reaches the handler list through its closure
            // instead.
            int err = (int)Interop.Bluetooth.SetAudioDataReceiveCallback(_AudioDataReceiveCallback, IntPtr.Zero);
            if (err != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set Audio Data Receive callback, Error - " + (BluetoothError)err);
                // The throw happens inside the add accessor before the handler is attached, so the
                // list stays empty and the next subscriber retries the native registration.
                BluetoothErrorFactory.ThrowBluetoothException(err);
            }
        }

        private void UnregisterAudioDataReceiveCBEvent()
        {
            int err = (int)Interop.Bluetooth.UnsetAudioDataReceiveCallback();
            if (err != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset Audio Data Receive callback, Error - " + (BluetoothError)err);
                // By now the handler has already been removed, so on failure the managed list is
                // empty while the native callback may still be set.
                BluetoothErrorFactory.ThrowBluetoothException(err);
            }
        }
        internal event EventHandler<A2DPSinkAudioStateChangedEventArgs> A2DPSinkAudioState
        {
            add
            {
                if (_A2DPSinkAudioState == null)
                {
                    RegisterA2DPAudioStateChangedEvent();
                }

                _A2DPSinkAudioState += value;
            }
            remove
            {
                _A2DPSinkAudioState -= value;
                if (_A2DPSinkAudioState == null)
                {
                    UnregisterA2DPAudioStateChangedEvent();
                }
            }
        }
        private void RegisterA2DPAudioStateChangedEvent()
        {

            // Each registration replaces the stored delegate, so only the most recently registered
            // one is kept alive by this field.
            _A2DPAudioStateChnagedCallback = (A2DPSinkAudioState audioState, IntPtr remoteAddress, ref A2DPSinkAudioInfoStruct audioInfo, IntPtr user_data) =>
            {
                if (_A2DPSinkAudioState != null)
                {
                    A2DPSinkAudioState state = audioState;
                    // Copying the IntPtr copies only the pointer, not the address data it points
                    // to.
                    IntPtr addr = remoteAddress;
                    A2DPSinkAudioInfoStruct info = audioInfo;
                    _A2DPSinkAudioState(null, new A2DPSinkAudioStateChangedEventArgs(state, addr, info));
                }
            };

            int err = (int)Interop.Bluetooth.SetA2DPSinkAudioStateChangedCallback(_A2DPAudioStateChnagedCallback, IntPtr.Zero);

            if (err != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set A2DP Sink Audio State changed callback, Error - " + (BluetoothError)err);
                BluetoothErrorFactory.ThrowBluetoothException(err);
            }
        }

        private void UnregisterA2DPAudioStateChangedEvent()
        {
            int err = (int)Interop.Bluetooth.UnsetA2DPSinkAudioStateChangedCallback();
            if (err != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset A2DP Sink Audio State changed callback, Error - " + (BluetoothError)err);
                BluetoothErrorFactory.ThrowBluetoothException(err);
            }
        }
        internal event EventHandler<A2DPSinkConnStateChangedEventArgs> A2DPSinkConnState
        {
            add
            {
                if (_A2DPSinkConnState == null)
                {
                    RegisterA2DPConnStateChangedEvent();
                }

                _A2DPSinkConnState += value;
            }
            remove
            {
                _A2DPSinkConnState -= value;
                if (_A2DPSinkConnState == null)
                {
                    UnregisterA2DPConnStateChangedEvent();
                }
            }
        }
        private void RegisterA2DPConnStateChangedEvent()
        {

            // Parameter types come from the delegate type, so this lambda's signature must stay in
            // step with the interop declaration.
            _A2DPConnStateChnagedCallback = (result, connected, remoteAddress, user_data) =>
            {
                if (_A2DPSinkConnState != null)
                {
                    int rslt = result;
                    bool conn = connected;
                    IntPtr addr = remoteAddress;
                    _A2DPSinkConnState(null, new A2DPSinkConnStateChangedEventArgs(rslt, conn, addr));
                }
            };

            // Same rule as the other registrations: any result other than None throws, and the
            // subscriber is not added.
            int err = (int)Interop.Bluetooth.SetA2DPSinkConnectionStateChangedCallback(_A2DPConnStateChnagedCallback, IntPtr.Zero);
            if (err != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set A2DP Sink Connection State changed callback, Error - " + (BluetoothError)err);
                BluetoothErrorFactory.ThrowBluetoothException(err);
            }
        }

        private void UnregisterA2DPConnStateChangedEvent()
        {
            int err = (int)Interop.Bluetooth.UnsetA2DPSinkConnectionStateChangedCallback();
            if (err != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset A2DP Sink Connection State changed callback, Error - " + (BluetoothError)err);
                BluetoothErrorFactory.ThrowBluetoothException(err);
            }
        }

		/// <summary>
		/// Returns the native result code unchecked. Unlike the AVRCP methods below, nothing is
		/// thrown on failure, so callers must compare the result with BluetoothError.None
		/// themselves.
		/// </summary>
		internal int BtAudioSelectRole(BTAudioRoleType eBTAudioRoleType)
		{
			return Interop.Bluetooth.BtAudioSelectRole(eBTAudioRoleType);
		}		

		internal int BtAudioSelectStream(BTAudioStreamType eBTAudioStreamType)
		{
        	return Interop.Bluetooth.BtAudioSelectStream(eBTAudioStreamType);
		}

		internal int BtAudioSrcProfileInit(string serviceName, string providerName)
		{
			return Interop.Bluetooth.BtAudioSrcProfileInit(serviceName, providerName);
		}

		/// <summary>
		/// Returns the native result unchecked, like the other role, stream and profile calls here.
		/// </summary>
		internal int BtAudioStartStreaming()
		{
			return Interop.Bluetooth.BtAudioStartStreaming();
		}

		internal int BtAudioStopStreaming()
		{
			return Interop.Bluetooth.BtAudioStopStreaming();
		}

		/// <summary>
		/// Reads the shared flag rather than asking the adapter. This class sets it only in the
		/// constructor and the finalizer, so it can differ from the adapter's current state.
		/// </summary>
		internal bool IsBluetoothEnabled
        {
			get
			{
                return Tizen.TV.Network.Bluetooth.Globals.IsInitialize;
			}
		}
		
		internal static BluetoothProductAudioImpl Instance
		{
			get
			{
				return _instance;
			}
		}

        private bool disposed = false;

		/// <summary>
		/// A private constructor means Instance is the only way to get an object.
		/// </summary>
		private BluetoothProductAudioImpl()
		{
			// Records whether Bluetooth was enabled when the singleton was created.
			Tizen.TV.Network.Bluetooth.Globals.IsInitialize = Tizen.Network.Bluetooth.BluetoothAdapter.IsBluetoothEnabled;
		}

        /// <summary>
        /// The static field keeps the instance reachable, so this runs only once that reference is
        /// gone.
        /// </summary>
        ~BluetoothProductAudioImpl()
		{
			Dispose(false);
            // Clears the shared flag after finalization, so IsBluetoothEnabled then reports false.
            Tizen.TV.Network.Bluetooth.Globals.IsInitialize = false;
		}

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Repeated calls return at once because of the disposed flag.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
            }
            disposed = true;
        }
    }

    /// <summary>
    /// Provides AVRCP origin API.
    /// </summary>
    public static class BluetoothProductAvrcp
    {
        /// <summary>
        /// This event occurs when absolute volume is changed.
        /// </summary>
        public static event EventHandler<BtAvrcpSetVolumeChangedCbEventArgs> _BtAvrcpSetVolumeChangedCbRequest
        {
            add
            {
                // Forwards to the shared impl instance, so every subscriber shares one handler
                // list, and that instance's subscription rules apply.
                BluetoothProductAvrcpImpl.Instance.BtAvrcpSetVolumeChangedCbEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpSetVolumeChangedCbEvent -= value;
            }
        }

        /// <summary>
        /// This event occurs when remote play status is changed.
        /// </summary>
        public static event EventHandler<BtAvrcpCtPlayStatusChangedEventArgs> BtAvrcpCtPlayStatusChanged
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtPlayStatusChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtPlayStatusChangedEvent -= value;
            }
        }

        /// <summary>
        /// This event occurs when music track is changed in the remote device.
        /// </summary>
        public static event EventHandler<BtAvrcpCtTrackChangedEventArgs> BtAvrcpCtTrackChanged
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtTrackChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtTrackChangedEvent -= value;
            }
        }

        /// <summary>
        /// This event occurs when playing position is changed in the remote device.
        /// </summary>
        public static event EventHandler<BtAvrcpCtPlayPosChangedEventArgs> BtAvrcpCtPlayPosChanged
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtPlayPosChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtPlayPosChangedEvent -= value;
            }
        }

        /// <summary>
        /// This event gets the media information of current song.
        /// </summary>
        public static event EventHandler<BtAvrcpCtGetMediaInfoEventArgs> BtAvrcpCtGetMediaInfo
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtGetMediaInfoEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtGetMediaInfoEvent -= value;
            }
        }

        /// <summary>
        /// This event occurs when receiving response of get remote features.
        /// </summary>
        public static event EventHandler<BtAvrcpRemoteFeaturesEventArgs> BtAvrcpRemoteFeatures
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpRemoteFeaturesEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpRemoteFeaturesEvent -= value;
            }
        }

        /// <summary>
        /// This event occurs when audio muted status in target device's called.
        /// </summary>
        public static event EventHandler<BtAvrcpMuteStatusChangedEventArgs> BtAvrcpMuteStatusChanged
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpMuteStatusChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpMuteStatusChangedEvent -= value;
            }
        }

        /// <summary>
        /// This event occurs when key event is received from remote devices.
        /// </summary>
        public static event EventHandler<BtAvrcpKeyEventReceivedEventArgs> BtAvrcpKeyEventReceived
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpKeyEventReceivedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpKeyEventReceivedEvent -= value;
            }
        }

        /// <summary>
        /// This event occurs when volume has changed in the remote device.
        /// </summary>
        public static event EventHandler<BtAvrcpCtVolumeChangedEventArgs> BtAvrcpCtVolumeChangedEvent
        {
            add
            {

                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtVolumeChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtVolumeChangedEvent -= value;
            }
        }

        /// <summary>
        /// Send AVRCP command
        /// </summary>
        /// <param name="cmd">Specifies the devices command.</param>
        /// <exception cref="System.ArgumentException">Thrown when the given error code exceeds the range.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Thrown when the application does not have the permission to use the API.</exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <since_tizen> 6 </since_tizen>
        public static void BtAvrcpTargetSendCmd(DeviceSendAvrcpCmd cmd)
        {
            // Checks that Bluetooth is enabled before calling native code. When it is not,
            // NotEnabled is thrown and the native call is never made.
            if(BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Any result other than None is logged and then turned into an exception.
                int err =(int) Interop.Bluetooth.BtAvrcpTargetSendCmd(cmd);
                if(err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpTargetSendCmd, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
				BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Sets the AVRCP target's provider and service name
        /// </summary>
        /// <param name="provider_name">The provider name</param>
        /// <param name="service_name">The service name</param>
        /// <exception cref="System.ArgumentException">Thrown when the given error code exceeds the range.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Thrown when the application does not have the permission to use the API.</exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <since_tizen> 6 </since_tizen>
        public static void BtAvrcpSetName(string provider_name, string service_name)
        {
            if(BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The names are passed straight to native code with no null or empty check here.
                int err =(int) Interop.Bluetooth.BtAvrcpSetName(provider_name, service_name);
                if(err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpSetName, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
				BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set remote device absolute volume
        /// </summary>
        /// <param name="volume">The volume of remote device</param>
        /// <exception cref="System.ArgumentException">Thrown when the given error code exceeds the range.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Thrown when the application does not have the permission to use the API.</exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <since_tizen> 6 </since_tizen>
        public static void BtAvrcpCtSetAbsVolume(int volume)
        {
            if(BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // There is no range check on the volume here; an out-of-range value reaches native
                // code, and any rejection comes back as its error code.
                int err =(int) Interop.Bluetooth.BtAvrcpCtSetAbsVolume(volume);
                if(err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpCtSetAbsVolume, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
				BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        [Obsolete("'BtAvrcpCtSetVolumeMute' is deprecated, since 6.6.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        /// <summary>
        /// Set remote device absolute volume and mute state
        /// </summary>
        /// <param name="volume">The volume of remote device</param>
        /// <param name="mute">The muted or unmuted state of remote device</param>
        /// <exception cref="System.ArgumentException">Thrown when the given error code exceeds the range.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Thrown when the application does not have the permission to use the API.</exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <since_tizen> 6 </since_tizen>
        public static void BtAvrcpCtSetVolumeMute(ushort volume, AvrcpMuteStatus mute)
        {
            if(BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Both the volume and the mute state go to native code in a single call.
                int err =(int) Interop.Bluetooth.BtAvrcpCtSetVolumeMute(volume, mute);
                if(err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpCtSetVolumeMute, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
				BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set remote device absolute volume to volume button on-screen
        /// </summary>
        /// <param name="volume">The volume of remote device</param>
        /// <exception cref="System.ArgumentException">Thrown when the given error code exceeds the range.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Thrown when the application does not have the permission to use the API.</exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <since_tizen> 6 </since_tizen>
        public static void BtAvrcpCtSetAbsVolumeForSS(ushort volume)
        {
            if(BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int err =(int) Interop.Bluetooth.BtAvrcpCtSetAbsVolumeForSS(volume);
                if(err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpCtSetAbsVolumeForSS, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
				BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set remote device absolute volume and mute state to volume button on-screen.
        /// This API is  used to update SS and remote device UI, but not one way OUT API
        /// Remote device calls AVRCP_SET_VOLUME_MUTE_CHANGED_CB when state is updated
        /// </summary>
        /// <param name="mute">The remote device muted or unmuted state by SS</param>
        /// <param name="volume">The volume of remote device</param>
        /// /// <exception cref="System.ArgumentException">Thrown when the given error code exceeds the range.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Thrown when the application does not have the permission to use the API.</exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <since_tizen> 6 </since_tizen>
        public static void BtAvrcpCtSetMuteForSS(AvrcpMuteStatus mute , ushort volume)
        {
            if(BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The argument order is mute then volume, the reverse of BtAvrcpCtSetVolumeMute.
                int err =(int) Interop.Bluetooth.BtAvrcpCtSetMuteForSS(mute, volume);
                if(err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpCtSetMuteForSS, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
				BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get Remote Device's AVRCP features
        /// </summary>
        /// <param name="remote_address">Remote device address</param>
        /// <param name="avrcp_remote_feature">Pointer of AVRCP remote features structure</param>
        /// <exception cref="System.ArgumentException">Thrown when the given error code exceeds the range.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Thrown when the application does not have the permission to use the API.</exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <since_tizen> 6 </since_tizen>
        public static void BtAvrcpGetRemoteFeatures(string remote_address, ref IntPtr avrcp_remote_feature)
        {
            if(BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Native code writes the features pointer into the ref argument. Release it with
                // BtAvrcpFreeAudioRemoteFeatures.
                int err =(int) Interop.Bluetooth.BtAvrcpGetRemoteFeatures(remote_address, ref avrcp_remote_feature);
                if(err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpGetRemoteFeatures, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
				BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Free AVRCP remote feature structure
        /// </summary>
        /// <param name="avrcp_remote_feature">Pointer of Audio remote feature structure</param>
        /// <exception cref="System.ArgumentException">Thrown when the given error code exceeds the range.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Thrown when the application does not have the permission to use the API.</exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <since_tizen> 6 </since_tizen>
        public static void BtAvrcpFreeAudioRemoteFeatures(IntPtr avrcp_remote_feature)
        {
            // If Bluetooth has been turned off by the time this is called, NotEnabled is thrown
            // and the free call never reaches native code.
            if(BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int err =(int) Interop.Bluetooth.BtAvrcpFreeAudioRemoteFeatures(avrcp_remote_feature);
                if(err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpFreeAudioRemoteFeatures, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
				BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
    }
}
