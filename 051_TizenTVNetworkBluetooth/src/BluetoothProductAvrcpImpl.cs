/*
 * Bridges native Bluetooth AVRCP notifications (volume, track, play position, play status, key
 * events, mute state, remote features and media info) into .NET events on one shared instance.
 * Each notification has three parts: a delegate field that holds the native callback, a private
 * event field that holds the subscribers, and an event whose add and remove accessors register the
 * native callback when the first handler arrives and unset it when the last one leaves. When the
 * native side fires, the stored delegate raises the matching private event with a null sender.
 * Errors from setting most callbacks are only logged, but the two volume registrations throw.
 */
using System;
using Tizen.Network.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Lazily connects each native AVRCP callback to its subscribers, so a native callback stays
    /// set only while its event has at least one handler. Only one instance exists, because the
    /// constructor is private and Instance returns a static field.
    /// </summary>
    internal class BluetoothProductAvrcpImpl : IDisposable
    {
        /// <summary>
        /// Holds the delegate handed to the native volume-changed registration. Keeping it in a
        /// field keeps it reachable, so the garbage collector cannot reclaim it while native code
        /// may still call it.
        /// </summary>
        private Interop.Bluetooth.BtAvrcpVolumeChangedCallback _BtAvrcpVolumeChangedCallback;
        /// <summary>
        /// Subscriber list for the volume-changed event; null means nobody is subscribed, and the
        /// add and remove accessors use that to decide when to touch the native callback.
        /// </summary>
        private event EventHandler<BtAvrcpSetVolumeChangedCbEventArgs> _BtAvrcpSetVolumeChangedCbRequest = null;
        private Interop.Bluetooth.BtAvrcpCtTrackChangedCb _BtAvrcpCtTrackChangedCb;
        private event EventHandler<BtAvrcpCtTrackChangedEventArgs> _BtAvrcpCtTrackChangedEventArgs = null;
        private Interop.Bluetooth.BtAvrcpCtPlayPosChangedCb _BtAvrcpCtPlayPosChangedCb;
        private event EventHandler<BtAvrcpCtPlayPosChangedEventArgs> _BtAvrcpCtPlayPosChangedEventArgs = null;
        private Interop.Bluetooth.BtAvrcpCtPlayStatusChangedCb _BtAvrcpCtPlayStatusChangedCb;
        private event EventHandler<BtAvrcpCtPlayStatusChangedEventArgs> _BtAvrcpCtPlayStatusChangedEventArgs = null;
        /// <summary>
        /// Delegate for key events, bound to the named method below instead of a lambda; it is
        /// stored here for the same lifetime reason as the other callback fields.
        /// </summary>
        private Interop.Bluetooth.BtAvrcpKeyEventReceivedCallback _BtAvrcpKeyEventReceivedCallback;
        /// <summary>
        /// Native entry point for key events. The key event struct arrives by reference, and it is
        /// wrapped in event args before the handlers are raised.
        /// </summary>
        private void cb_bt_avrcp_key_event_received(ref BtAvrcpKeyEvent key_event, IntPtr user_data)
        {
            // The null check covers a native call that lands after the last handler was removed;
            // without it, invoking the null event would throw.
            if (_BtAvrcpKeyEventReceivedEventArgs != null) {
                Log.Info("BTCSAPI", $"RegisterBtAvrcpKeyEventReceivedEvent");
                // The sender is null here and in every other raise in this class, so handlers must
                // not depend on the sender argument.
                _BtAvrcpKeyEventReceivedEventArgs(null, new BtAvrcpKeyEventReceivedEventArgs(key_event));
            }
        }
        /// <summary>
        /// Declared after the method that reads it; C# resolves members regardless of order, so
        /// this placement has no effect.
        /// </summary>
        private event EventHandler<BtAvrcpKeyEventReceivedEventArgs> _BtAvrcpKeyEventReceivedEventArgs = null;
        private Interop.Bluetooth.BtAvrcpMuteStatusChangedCallback _BtAvrcpMuteStatusChangedCallback;
        private event EventHandler<BtAvrcpMuteStatusChangedEventArgs> _BtAvrcpMuteStatusChangedEventArgs = null;
        private Interop.Bluetooth.BtAvrcpRemoteFeaturesCallback _BtAvrcpRemoteFeaturesCallback;
        private event EventHandler<BtAvrcpRemoteFeaturesEventArgs> _BtAvrcpRemoteFeaturesEventArgs = null;
        private Interop.Bluetooth.BtAvrcpCtGetMediaInfoCallback _BtAvrcpCtGetMediaInfoCallback;
        private event EventHandler<BtAvrcpCtGetMediaInfoEventArgs> _BtAvrcpCtGetMediaInfoEventArgs = null;
        private Interop.Bluetooth.BtAvrcpCtVolumeChangedCallback _BtAvrcpCtVolumeChangedCallback;
        private event EventHandler<BtAvrcpCtVolumeChangedEventArgs> _BtAvrcpCtVolumeChangedEventArgs = null;

        /// <summary>
        /// Indicate Bluetooth Get Media Info Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpCtGetMediaInfoEventArgs> BtAvrcpCtGetMediaInfoEvent
        {
            // The null check must come before the += so the native callback is set only on the
            // first subscription. For example, adding handlers A then B registers once, on A.
            add
            {
                // A registration error here is only logged. The handler is still added, and later
                // adds do not try again because the list is no longer null.
                if (_BtAvrcpCtGetMediaInfoEventArgs == null)
                {
                    RegisterBtAvrcpCtGetMediaInfoEvent();
                }
                _BtAvrcpCtGetMediaInfoEventArgs += value;
            }
            // Removal mirrors add: the handler is taken out first, and only then is the list
            // checked for emptiness.
            remove
            {
                _BtAvrcpCtGetMediaInfoEventArgs -= value;
                // Runs the unset when the last handler is gone. For example, removing A then B
                // unsets on B. Removing a handler while the list is already null also reaches this
                // branch and calls the unset.
                if (_BtAvrcpCtGetMediaInfoEventArgs == null)
                {
                    UnRegisterBtAvrcpCtGetMediaInfoEvent();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Get Media Info Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void RegisterBtAvrcpCtGetMediaInfoEvent()
        {
            // Builds a fresh lambda on each registration and overwrites the field; the lambda
            // reads the event field through this instance because no context pointer is passed.
            _BtAvrcpCtGetMediaInfoCallback = (media_info, user_data) =>
            {
                if (_BtAvrcpCtGetMediaInfoEventArgs != null) 
                {
                    Log.Info("BTCSAPI", $"RegisterBtAvrcpCtGetMediaInfoEvent");
                    _BtAvrcpCtGetMediaInfoEventArgs(null, new BtAvrcpCtGetMediaInfoEventArgs(media_info));
                }
            };
            // IntPtr.Zero is passed as user data, since the callback reaches its state through the
            // captured instance rather than through a native pointer.
            int ret = Interop.Bluetooth.BtAvrcpCtSetGetMediaInfoCallback(_BtAvrcpCtGetMediaInfoCallback, IntPtr.Zero);
            // A non-zero return is logged with the error cast to BluetoothError, and the method
            // returns normally.
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to RegisterBtAvrcpRemoteFeaturesEvent callback, Error - " + (BluetoothError)ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Get Media Info Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void UnRegisterBtAvrcpCtGetMediaInfoEvent()
        {
            // Takes no delegate, so the native side drops whatever media-info callback it holds;
            // the managed delegate field is left as it is.
            int ret = Interop.Bluetooth.BtAvrcpCtUnsetGetMediaInfoCallback();
            if (ret != (int)BluetoothError.None) {
                Log.Error("BTCSAPI", "Failed to UnRegisterBtAvrcpCtGetMediaInfoEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Indicate Bluetooth Remote Features Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpRemoteFeaturesEventArgs> BtAvrcpRemoteFeaturesEvent
        {
            // Same first-in and last-out pattern as the media-info event, applied to the
            // remote-features notification.
            add
            {
                if (_BtAvrcpRemoteFeaturesEventArgs == null)
                {
                    RegisterBtAvrcpRemoteFeaturesEvent();
                }
                _BtAvrcpRemoteFeaturesEventArgs += value;
            }
            remove
            {
                _BtAvrcpRemoteFeaturesEventArgs -= value;
                if (_BtAvrcpRemoteFeaturesEventArgs == null)
                {
                    UnRegisterBtAvrcpRemoteFeaturesEvent();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Remote Features Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void RegisterBtAvrcpRemoteFeaturesEvent()
        {
            // Forwards the remote features value unchanged into the event args.
            _BtAvrcpRemoteFeaturesCallback = (avrcp_remote_features, user_data) =>
            {
                if (_BtAvrcpRemoteFeaturesEventArgs != null) 
                {
                    Log.Info("BTCSAPI", $"RegisterBtAvrcpRemoteFeaturesEvent");
                    _BtAvrcpRemoteFeaturesEventArgs(null, new BtAvrcpRemoteFeaturesEventArgs(avrcp_remote_features));
                }
            };
            // On failure this is logged only, so a caller that adds a handler gets no sign that
            // registration failed.
            int ret = Interop.Bluetooth.BtAvrcpSetRemoteFeaturesCallback(_BtAvrcpRemoteFeaturesCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to RegisterBtAvrcpRemoteFeaturesEvent callback, Error - " + (BluetoothError)ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Remote Features Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void UnRegisterBtAvrcpRemoteFeaturesEvent()
        {
            // Unsets the native remote-features callback; a failure is logged only.
            int ret = Interop.Bluetooth.BtAvrcpUnsetRemoteFeaturesCallback();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to BtAvrcpUnsetRemoteFeaturesCallback callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Indicate Bluetooth Avrcp Mute Status Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpMuteStatusChangedEventArgs> BtAvrcpMuteStatusChangedEvent
        {
            // Registers the mute-state callback on the first handler and unsets it after the last
            // handler is removed.
            add
            {
                if (_BtAvrcpMuteStatusChangedEventArgs == null)
                {
                    RegisterBtAvrcpMuteStatusChangedEvent();
                }
                _BtAvrcpMuteStatusChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpMuteStatusChangedEventArgs -= value;
                if (_BtAvrcpMuteStatusChangedEventArgs == null)
                {
                    UnRegisterBtAvrcpMuteStatusChangedEvent();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Avrcp Mute Status Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void RegisterBtAvrcpMuteStatusChangedEvent()
        {
            // Wraps the native mute status in event args and raises the private event, if it has
            // subscribers.
            _BtAvrcpMuteStatusChangedCallback = (mute_status, user_data) =>
            {
                if (_BtAvrcpMuteStatusChangedEventArgs != null) {
                    Log.Info("BTCSAPI", $"RegisterBtAvrcpMuteStatusChangedEvent");
                    _BtAvrcpMuteStatusChangedEventArgs(null, new BtAvrcpMuteStatusChangedEventArgs(mute_status));
                }
            };
            // The native function is named for mute state, while this class names the event mute
            // status; both refer to the same callback.
            int ret = Interop.Bluetooth.BtAvrcpSetMuteStateChangedCallback(_BtAvrcpMuteStatusChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to RegisterBtAvrcpMuteStatusChangedEvent callback, Error - " + (BluetoothError)ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Avrcp Mute Status Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void UnRegisterBtAvrcpMuteStatusChangedEvent()
        {
            // A failed unset is logged, and the event itself still ends up with no handlers.
            int ret = Interop.Bluetooth.BtAvrcpUnsetMuteStateChangedCallback();
            if (ret != (int)BluetoothError.None) {
                Log.Error("BTCSAPI", "Failed to UnRegisterBtAvrcpMuteStatusChangedEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Indicate Bluetooth Avrcp Key Event Received Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpKeyEventReceivedEventArgs> BtAvrcpKeyEventReceivedEvent
        {
            // Key events follow the same pattern, but the delegate comes from the named method
            // rather than from a lambda.
            add
            {
                if (_BtAvrcpKeyEventReceivedEventArgs == null)
                {
                    RegisterBtAvrcpKeyEventReceivedEvent();
                }
                _BtAvrcpKeyEventReceivedEventArgs += value;
            }
            remove
            {
                _BtAvrcpKeyEventReceivedEventArgs -= value;
                if (_BtAvrcpKeyEventReceivedEventArgs == null)
                {
                    UnRegisterBtAvrcpKeyEventReceivedEvent();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Avrcp Key Event Received Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void RegisterBtAvrcpKeyEventReceivedEvent()
        {

            // A method group conversion creates a new delegate instance, and storing it in the
            // field keeps it alive while native code holds it.
            _BtAvrcpKeyEventReceivedCallback = cb_bt_avrcp_key_event_received;
            // Passes the stored field rather than a temporary delegate, so the delegate given to
            // native code is the one that stays reachable.
            int ret = Interop.Bluetooth.BtAvrcpSetKeyEventReceivedCallback(_BtAvrcpKeyEventReceivedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set bt avrcp set track changed callback, Error - " + (BluetoothError)ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Avrcp Key Event Received Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void UnRegisterBtAvrcpKeyEventReceivedEvent()
        {
            // Unsets the native key-event callback; a failure is only logged.
            int ret = Interop.Bluetooth.BtAvrcpUnsetKeyEventReceivedCallback();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset bt avrcp unset track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Indicate Bluetooth Avrcp Track Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpCtTrackChangedEventArgs> BtAvrcpCtTrackChangedEvent
        {
            add
            {
                if (_BtAvrcpCtTrackChangedEventArgs == null)
                {
                    // The register method names differ from the event name (Set versus Ct), but
                    // they belong to this same event.
                    RegisterBtAvrcpSetTrackChangedEvent();
                }
                _BtAvrcpCtTrackChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtTrackChangedEventArgs -= value;
                if (_BtAvrcpCtTrackChangedEventArgs == null)
                {
                    UnRegisterBtAvrcpSetTrackChangedEvent();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Avrcp Track Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void RegisterBtAvrcpSetTrackChangedEvent()
        {
            // The track callback delivers two values, the track state and the track id, and both
            // are copied into a single event-args object.
            _BtAvrcpCtTrackChangedCb = (track_state, track_id, user_data) =>
            {
                if (_BtAvrcpCtTrackChangedEventArgs != null) {
                    Log.Info("BTCSAPI", $"Setting bt avrcp set track changed callback");
                    var args = new BtAvrcpCtTrackChangedEventArgs(track_state, track_id);
                    _BtAvrcpCtTrackChangedEventArgs(null, args);
                }
            };
            // Hands the track-changed delegate to native code with no user data.
            int ret = Interop.Bluetooth.BtAvrcpCtSetTrackChangedCb(_BtAvrcpCtTrackChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set bt avrcp set track changed callback, Error - " + (BluetoothError)ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Avrcp Track Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void UnRegisterBtAvrcpSetTrackChangedEvent()
        {
            // Clears the native track-changed callback; a failure is only logged.
            int ret = Interop.Bluetooth.BtAvrcpCtUnsetTrackChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset bt avrcp unset track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Indicate Bluetooth Avrcp Play Position Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpCtPlayPosChangedEventArgs> BtAvrcpCtPlayPosChangedEvent
        {
            add
            {
                if (_BtAvrcpCtPlayPosChangedEventArgs == null)
                {
                    // Play position uses the same pattern, with a single position value passed
                    // through to the args.
                    RegisterBtAvrcpSetPlayPosChangedEvent();
                }
                _BtAvrcpCtPlayPosChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtPlayPosChangedEventArgs -= value;
                if (_BtAvrcpCtPlayPosChangedEventArgs == null)
                {
                    UnRegisterBtAvrcpSetPlayPosChangedEvent();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Avrcp Play Position Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void RegisterBtAvrcpSetPlayPosChangedEvent()
        {
            // The play position is forwarded unchanged, so any units or ranges are whatever the
            // native layer reports.
            _BtAvrcpCtPlayPosChangedCb = (player_pos, user_data) =>
            {
                if (_BtAvrcpCtPlayPosChangedEventArgs != null) {
                    Log.Info("BTCSAPI", $"Setting bt avrcp set play position changed callback");
                    var args = new BtAvrcpCtPlayPosChangedEventArgs(player_pos);
                    _BtAvrcpCtPlayPosChangedEventArgs(null, args);
                }
            };
            // Registers the play position callback and logs on failure without throwing.
            int ret = Interop.Bluetooth.BtAvrcpCtSetPlayPosChangedCb(_BtAvrcpCtPlayPosChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set bt avrcp set play position changed callback, Error - " + (BluetoothError)ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Avrcp Play Position Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void UnRegisterBtAvrcpSetPlayPosChangedEvent()
        {
            // Unsets the native play-position callback; a failure is only logged.
            int ret = Interop.Bluetooth.BtAvrcpCtUnsetPlayPosChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset bt avrcp unset play position changed callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Indicate Bluetooth Avrcp Play Status Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpCtPlayStatusChangedEventArgs> BtAvrcpCtPlayStatusChangedEvent
        {
            add
            {
                if (_BtAvrcpCtPlayStatusChangedEventArgs == null)
                {
                    // Play status follows the same add and remove pattern as the other
                    // notifications.
                    RegisterBtAvrcpSetPlayStatusChangedEvent();
                }
                _BtAvrcpCtPlayStatusChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtPlayStatusChangedEventArgs -= value;
                if (_BtAvrcpCtPlayStatusChangedEventArgs == null)
                {
                    UnRegisterBtAvrcpSetPlayStatusChangedEvent();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Avrcp Play Status Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void RegisterBtAvrcpSetPlayStatusChangedEvent()
        {
            // Forwards the native player status value into BtAvrcpCtPlayStatusChangedEventArgs.
            _BtAvrcpCtPlayStatusChangedCb = (player_status, user_data) =>
            {
                if (_BtAvrcpCtPlayStatusChangedEventArgs != null) {
                    Log.Info("BTCSAPI", $"Setting bt avrcp set play status changed callback");
                    var sargs = new BtAvrcpCtPlayStatusChangedEventArgs(player_status);
                    _BtAvrcpCtPlayStatusChangedEventArgs(null, sargs);
                }
            };
            // Registers the play-status delegate with no user data, and logs any error.
            int ret = Interop.Bluetooth.BtAvrcpCtSetPlayStatusChangedCb(_BtAvrcpCtPlayStatusChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set bt avrcp set play status changed callback, Error - " + (BluetoothError)ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Avrcp Play Status Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal void UnRegisterBtAvrcpSetPlayStatusChangedEvent()
        {
            // Removes the native play-status callback; a failure is only logged.
            int ret = Interop.Bluetooth.BtAvrcpCtUnsetPlayStatusChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset bt avrcp unset play status changed callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Indicate Bluetooth Avrcp Set Volume Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpSetVolumeChangedCbEventArgs> BtAvrcpSetVolumeChangedCbEvent
        {
            add
            {
                // Here the register method can throw. The exception leaves the accessor before the
                // +=, so the handler is not added, the list stays null and the next add tries
                // again.
                if (_BtAvrcpSetVolumeChangedCbRequest == null)
                {
                    RegisterBtAvrcpSetVolumeChangedCb();
                }
                _BtAvrcpSetVolumeChangedCbRequest += value;
            }
            remove
            {
                _BtAvrcpSetVolumeChangedCbRequest -= value;
                if (_BtAvrcpSetVolumeChangedCbRequest == null)
                {
                    UnregisterBtAvrcpSetVolumeChangedCb();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Avrcp Set Volume Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        public void RegisterBtAvrcpSetVolumeChangedCb()
        {
            // Unlike the other lambdas, this one and the controller volume lambda raise their
            // events without logging each call.
            _BtAvrcpVolumeChangedCallback = (volume, user_data) =>
            {
                if (_BtAvrcpSetVolumeChangedCbRequest != null)
                {
                    _BtAvrcpSetVolumeChangedCbRequest(null, new BtAvrcpSetVolumeChangedCbEventArgs(volume));
                }
            };
            // Returns the native result as System.Int32, which is the same type as the int used
            // elsewhere.
            System.Int32 ret = Interop.Bluetooth.BtAvrcpSetVolumeChangedCb(_BtAvrcpVolumeChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtAvrcpSetVolumeChangedCb, Error - " + (BluetoothError)ret);
                // Logs the error first, then converts the code to an exception through
                // BluetoothErrorFactory, which stops a failed subscription from being recorded.
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Avrcp Set Volume Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        public static void UnregisterBtAvrcpSetVolumeChangedCb()
        {
            // Unsets the native volume callback; unlike registration, a failure here is only
            // logged.
            int ret = Interop.Bluetooth.BtAvrcpUnsetVolumeChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtAvrcpSetVolumeChangedCb, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Indicate Bluetooth Avrcp Ct Volume Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        internal event EventHandler<BtAvrcpCtVolumeChangedEventArgs> BtAvrcpCtVolumeChangedEvent
        {
            add
            {
                if (_BtAvrcpCtVolumeChangedEventArgs == null)
                {
                    // Same throw-on-failure behaviour as the other volume event, so a failed first
                    // add leaves no handler recorded.
                    RegisterBtAvrcpCtVolumeChangedCb();
                }
                _BtAvrcpCtVolumeChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtVolumeChangedEventArgs -= value;
                if (_BtAvrcpCtVolumeChangedEventArgs == null)
                {
                    UnregisterBtAvrcpCtVolumeChangedCb();
                }
            }
        }
        /// <summary>
        /// Register Bluetooth Avrcp Ct Volume Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        public void RegisterBtAvrcpCtVolumeChangedCb()
        {
            // Wraps the controller-side volume value in BtAvrcpCtVolumeChangedEventArgs.
            _BtAvrcpCtVolumeChangedCallback = (volume, user_data) =>
            {
                if (_BtAvrcpCtVolumeChangedEventArgs != null)
                {
                    _BtAvrcpCtVolumeChangedEventArgs(null, new BtAvrcpCtVolumeChangedEventArgs(volume));
                }
            };
            // Registers the controller volume delegate; on error the method logs and then throws
            // through BluetoothErrorFactory.
            System.Int32 ret = Interop.Bluetooth.BtAvrcpCtSetVolumeChangedCb(_BtAvrcpCtVolumeChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtAvrcpCtVolumeChangedCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        /// <summary>
        /// Un Register Bluetooth Avrcp Ct Volume Changed Event
        /// </summary>
        /// <since_tizen> 5.5 </since_tizen>
        public static void UnregisterBtAvrcpCtVolumeChangedCb()
        {
            // Clears the native controller-volume callback.
            int ret = Interop.Bluetooth.BtAvrcpCtUnsetVolumeChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtAvrcpCtVolumeChangedCb, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Created once when the type is initialized; every event subscription goes through this
        /// one object, so all subscribers share one set of native callbacks.
        /// </summary>
        private static readonly BluetoothProductAvrcpImpl _instance = new BluetoothProductAvrcpImpl();

        /// <summary>
        /// The only way to reach the class, since the constructor is private.
        /// </summary>
        internal static BluetoothProductAvrcpImpl Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Creates a BluetoothProductAvrcpImpl instance.
        /// </summary>
        private BluetoothProductAvrcpImpl()
        {
        }

        /// <summary>
        /// Guards against running the dispose logic more than once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The finalizer passes false, so only the shared, non-managed path would run during
        /// garbage collection.
        /// </summary>
        ~BluetoothProductAvrcpImpl() {
            Dispose(false);
        }

        /// <summary>
        /// Dispose whole instance. After calling dispose, all of instances are removed.
        /// </summary>
        public void Dispose()
        {
            // Explicit disposal passes true and then suppresses the finalizer, so cleanup runs
            // once through this path.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose a network bluetooth instance.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // A second Dispose call returns at once, because the flag was set on the first call.
            if (disposed) return;

            // The managed-cleanup branch is empty, so disposing releases nothing and does not
            // unset any native callback.
            if (disposing)
            {
            }

            // Only the flag changes, and the events and native registrations stay as they were.
            disposed = true;
        }
    }
}
