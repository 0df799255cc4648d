/*
 * Singleton that turns native 3D sync callbacks into managed events for the public static events
 * of BluetoothProductSync3d, which forward each add and remove here through Instance. For each of
 * the two events, the first subscriber installs a native callback and removing the last one
 * uninstalls it. The native callback rereads the private handler list each time it fires and
 * raises it with a null sender. Registration errors are logged and rethrown as Bluetooth
 * exceptions from inside the add or remove accessor.
 */
using System;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothProductSync3dImpl : IDisposable
    {
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays reachable for the lifetime
        /// of the singleton; a local delegate could be collected while native code still calls it.
        /// </summary>
        private Interop.Bluetooth.BtSync3dAssociationNotifiedCb _BtSync3dAssociationNotifiedCb;
        private Interop.Bluetooth.BtSync3dEventCb _BtSync3dEventCb;
        /// <summary>
        /// Backing multicast delegate; null means no managed subscribers, which is what decides
        /// whether the native callback must be installed or removed.
        /// </summary>
        private event EventHandler<BtSync3dAssociationNotifiedCbEventArgs> _BtSync3dAssociationNotifiedCbRequest;
        internal event EventHandler<BtSync3dAssociationNotifiedCbEventArgs> BtSync3dAssociationNotifiedCbEvent
        {
            add
            {
                // Only the change from zero to one subscriber installs the native callback; if
                // registration throws, control never reaches the next add, so the handler is not
                // kept.
                if (_BtSync3dAssociationNotifiedCbRequest == null)
                {
                    // We should install Association notified cb.
                    RegisterBtSync3dAssociationNotifiedCb();
                }

                _BtSync3dAssociationNotifiedCbRequest += value;
            }
            remove
            {
                _BtSync3dAssociationNotifiedCbRequest -= value;

                // Null after removal means the last handler is gone, so the native callback is
                // unset.
                if (_BtSync3dAssociationNotifiedCbRequest == null)
                {
                    // We should uninstall association notified cb.
                    UnregisterBtSync3dAssociationNotifiedCb();
                }
            }
        }

        public void RegisterBtSync3dAssociationNotifiedCb()
        {
            // The handler list is read when each callback fires, so handlers added after
            // registration are also invoked; the native pointer is passed to the event args
            // unchanged.
            _BtSync3dAssociationNotifiedCb = (IntPtr callback, IntPtr UserData) => {
                if (_BtSync3dAssociationNotifiedCbRequest != null)
                {
                    _BtSync3dAssociationNotifiedCbRequest(null, new BtSync3dAssociationNotifiedCbEventArgs(callback));
                }
            };
            // User data is IntPtr.Zero because the lambda already captures this instance.
            int ret = Interop.Bluetooth.BtSync3dSetAssociationNotifiedCb(_BtSync3dAssociationNotifiedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtSync3dAssociationNotifiedCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        public  void UnregisterBtSync3dAssociationNotifiedCb()
        {
            int ret = Interop.Bluetooth.BtSync3dUnsetAssociationNotifiedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtSync3dAssociationNotifiedCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        private event EventHandler<BtSync3dEventCbEventArgs> _BtSync3dEventCbRequest;
        internal event EventHandler<BtSync3dEventCbEventArgs> BtSync3dEventCbEvent
        {
            add
            {
                // Same zero-to-one rule as the association event: only the first subscriber
                // installs the native event callback.
                if (_BtSync3dEventCbRequest == null)
                {
                    // We should install Set Event Received Cb.
                    RegisterBtSync3dEvent();
                }

                _BtSync3dEventCbRequest += value;
            }
            remove
            {
                _BtSync3dEventCbRequest -= value;

                if (_BtSync3dEventCbRequest == null)
                {
                    // We should uninstall set event received Cb.
                    UnregisterBtSync3dEvent();
                }
            }
        }

        public void RegisterBtSync3dEvent()
        {
            // The frame period pointer and event type from native code go into the event args as
            // they are.
            _BtSync3dEventCb = (IntPtr frame_period_info, Sync3dEventType event_type, IntPtr UserData) => {
                if (_BtSync3dEventCbRequest != null)
                {
                    _BtSync3dEventCbRequest(null, new BtSync3dEventCbEventArgs(frame_period_info, event_type));
                }
            };
            int ret = Interop.Bluetooth.BtSync3dSetEventReceivedCb(_BtSync3dEventCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtSync3dEvent, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        public  void UnregisterBtSync3dEvent()
        {
            int ret = Interop.Bluetooth.BtSync3dUnsetEventReceivedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtSync3dEvent, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Created once on first use of the type; the private constructor means Instance is the
        /// only object, so the handler lists are shared by all callers.
        /// </summary>
        private static readonly BluetoothProductSync3dImpl _instance = new BluetoothProductSync3dImpl();
        internal static BluetoothProductSync3dImpl Instance
        {
            get
            {
                return _instance;
            }
        }

        private bool disposed = false;

        private BluetoothProductSync3dImpl()
        {
        }

        ~BluetoothProductSync3dImpl()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only marks the object disposed; no native callbacks are unset here.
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
}
