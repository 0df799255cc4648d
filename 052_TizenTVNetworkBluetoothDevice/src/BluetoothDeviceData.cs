using System;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// The bluetooth speaker types.
    /// </summary>
    /// <seealso cref="Tizen.Applications"/>
    public enum SpeakerType
    {
        /// <summary>
        /// Disconnected state.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Disconnected = 0,

        /// <summary>
        /// New type: Bluetooth output audio device.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        BluetoothSpeaker = 1,

        /// <summary>
        /// New type: Quavilor soundbar that includes the SoundMode category.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        QuavilorSoundBarWithSoundMode = 2,

        /// <summary>
        /// New type: Quavilor soundbar that does not include the SoundMode category.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        QuavilorSoundBarWithoutSoundMode = 3,

    }

    /// <summary>
    /// Information of a bluetooth speaker.
    /// </summary>
    /// <seealso cref="Tizen.Applications"/>
    public class SpeakerInfo
    {
        /// <summary>
        /// Address of device.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string Address { get; internal set; }

        /// <summary>
        /// Name of device.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string Name { get; internal set; }

        /// <summary>
        /// Icon type of device.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string IconType { get; internal set; }

        /// <summary>
        /// Speaker type of device.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public SpeakerType SpeakerType { get; internal set; }
    }
    /// <summary>
    /// Information of a bluetooth speaker.
    /// </summary>
    /// <seealso cref="Tizen.Applications"/>
    public class BluetoothSpeaker
    {
        /// <summary>
        /// The amplifier assign the device ID when audio control bluetooth connection.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public string VsId { get; set; }

        /// <summary>
        /// A speaker info that indacates the current bluetooth connection structure.
        /// </summary>
        /// <seealso cref="Tizen.Applications"/>
        /// <since_tizen> 5 </since_tizen>
        public SpeakerInfo Info { get; internal set; }
    }

    /// <summary>
    /// The Event arguments of the BtSpkInfoChanged event.
    /// </summary>
    /// <seealso cref="Tizen.Applications"/>
    public class BtSpkInfoChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Internal, so only this library raises the event with real data.
        /// </summary>
        internal BtSpkInfoChangedEventArgs(BluetoothSpeaker speaker)
        {
            Speaker = speaker;
        }
        /// <summary>
        /// Information of a changed bluetooth speaker.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public BluetoothSpeaker Speaker { get; }
    }
} // Namespace Tizen.TV.Network.BluetoothDevice
