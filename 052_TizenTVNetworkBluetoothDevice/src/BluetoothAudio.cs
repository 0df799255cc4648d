using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class provides APIs which can get connected bluetooth devices.
    /// You can get connected bluetooth devices (Speaker, Sound Bar) information and notify the changes of state of a bluetooth audio connection.
    /// </summary>
    /// <seealso cref="Tizen.Applications"/>
    /// <since_tizen> 5 </since_tizen>
    /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
    public class BluetoothAudio
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";
        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <seealso cref="Tizen.Applications"/>
        /// <exception cref="MethodAccessException">http://tizen.org/privilege/internal/default/platform</exception>
        /// <example>
        /// <code>
        /// static void Main()
        /// {
        ///     BluetoothAudio bluetoothAudio = new BluetoothAudio();
        /// }
        /// </code>
        /// </example>
        public BluetoothAudio()
        {
            // The privilege is checked once, when the object is built; members called later do not
            // check it again.
            if (!BluetoothDevicePrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }
        /// <summary>
        /// Event callback of bluetooth speaker info changed. Occurs when connected bluetooth speaker info changed (connect, disconnect etc..).
        /// </summary>
        /// <seealso cref="Tizen.Applications"/>
        /// <since_tizen> 5 </since_tizen>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        public event System.EventHandler<BtSpkInfoChangedEventArgs> BluetoothSpeakerInfoChangedEventHandler
        {
            // Each add creates a new BluetoothAudioImpl, but the handler list and native callback
            // are static, so every BluetoothAudio instance shares one subscription set.
            add
            {
                // The instance holds no state of its own; the static fields decide whether the
                // native callback is registered.
                BluetoothAudioImpl instance = new BluetoothAudioImpl();
                instance.RegisterBluetoothSpeakerInfoChanged(value);
            }
            remove
            {
                // Removing the last handler also unregisters the native callback, which can throw
                // InvalidOperationException from the remove accessor.
                BluetoothAudioImpl instance = new BluetoothAudioImpl();
                instance.UnRegisterBluetoothSpeakerInfoChanged(value);
            }
        }
        /// <summary>
        /// Get connected bluetooth speaker information.
        /// </summary>
        /// <seealso cref="Tizen.Applications"/>
        /// <returns><see cref="BluetoothSpeaker"/> returns BluetoothSpeaker List </returns>
        /// <exception cref="InvalidOperationException">Fail to alloc bluetooth audio list, Fail to get connected bluetooth speaker list</exception>
        /// <since_tizen> 5 </since_tizen>
        public List<BluetoothSpeaker> GetConnectedSpeakerInfo()
        {
            // The list is created here and filled in place by the impl, so on success an empty
            // list means no speaker is connected.
            List<BluetoothSpeaker> speakerList = new List<BluetoothSpeaker>();
            BluetoothAudioImpl instance = new BluetoothAudioImpl();

            try
            {
                instance.GetConnectedSpeakerInfo(ref speakerList);
            }
            catch (System.ArgumentNullException e)
            {
                Log.Error(LogTag, "Exception : " + e);
                throw new System.InvalidOperationException("Fail to alloc bluetooth audio list");
            }
            return speakerList;
        }
        /// <summary>
        /// Set connected bluetooth speaker information.
        /// </summary>
        /// <seealso cref="Tizen.Applications"/>
        /// <param name="vsId">String that indicates the ID assigned when connected to audio device</param>
        /// <param name="speakerInfo"><see cref="SpeakerInfo"/> </param>
        /// <exception cref="ArgumentNullException">vsId,speakerInfo</exception>
        /// <exception cref="InvalidOperationException">Failed to SetConnectedBtSpeakerInfo</exception>
        ///  /// <since_tizen> 5 </since_tizen>
        public void SetConnectedBtSpeakerInfo(string vsId, SpeakerInfo speakerInfo)
        {
            // speakerInfo is checked before vsId, so when both are null the exception names
            // speakerInfo.
            if (speakerInfo == null)
            {
                throw new System.ArgumentNullException("speakerinfo", "speakerInfo is null");
            }
            if (vsId == null)
            {
                throw new System.ArgumentNullException("vsId", "vsId is null");
            }
            // The values are serialized to JSON and sent to native code in one call; a non-zero
            // result becomes InvalidOperationException.
            BluetoothAudioImpl instance = new BluetoothAudioImpl();
            instance.SetConnectedBtSpeakerInfo(vsId, speakerInfo);
        }
        /// <summary>
        /// API with deprecated attribute.
        /// </summary>
        /// <remarks>
        /// Method1 is deprecated.
        /// </remarks>
        [Obsolete("Method1 is deprecated")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Foo()
        {
            // Only logs; it has no other effect.
            Log.Info(LogTag, "Foo API is deprecated");
        }
    }
}  // Namespace Tizen.TV.Network.BluetoothDevice
