using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Event arguments to be passed when the API BtSync3dSetAssociationNotifiedCb occurs.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class BtSync3dAssociationNotifiedCbEventArgs : EventArgs
    {
        /// <summary>
        /// This is the raw native pointer from the callback. It is stored and returned as is, and
        /// what it points to is not copied or marshalled.
        /// </summary>
        private IntPtr _associated_notified_info;
        internal BtSync3dAssociationNotifiedCbEventArgs(IntPtr associated_notified_info)
        {
            _associated_notified_info = associated_notified_info;
        }

        /// <summary>
        /// IpAddress information to be passed.
        /// </summary>
        /// <since_tizen>
        /// 4
        /// </since_tizen>
        public IntPtr associated_notified_info
        {
            get
            {
                return _associated_notified_info;
            }
        }
    }

    /// <summary>
    /// Event arguments to be passed when the API BtSync3dSetEventReceivedCb occurs.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class BtSync3dEventCbEventArgs : EventArgs
    {
        /// <summary>
        /// Like the association pointer, this is passed through untouched, so interpreting the
        /// frame period data is left to the subscriber.
        /// </summary>
        private IntPtr _frame_period_info;
        /// <summary>
        /// The event type arrives from the native callback already typed, and it is not checked
        /// against the enum's defined members.
        /// </summary>
        private Sync3dEventType _event_type;
        internal BtSync3dEventCbEventArgs(IntPtr frame_period_info, Sync3dEventType event_type)
        {
            _frame_period_info = frame_period_info;
            _event_type = event_type;
        }

        /// <summary>
        /// Frame period information that identifies each frame.
        /// </summary>
        /// <since_tizen>
        /// 4
        /// </since_tizen>
        public IntPtr frame_period_info
        {
            get
            {
                return _frame_period_info;
            }
        }

        /// <summary>
        /// Type of 3d sync event.
        /// </summary>
        /// <since_tizen>
        /// 4
        /// </since_tizen>
        public Sync3dEventType event_type
        {
            get
            {
                return _event_type;
            }
        }
    }
}
