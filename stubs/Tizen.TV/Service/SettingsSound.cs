// Stand-in for the sound types of Tizen.TV.Service.Settings (the TV's settings service): the numbers that
// the sound settings and the volume setting's device records use.
namespace Tizen.TV.Service.Settings
{
    public static class Sound
    {
        /// <summary>The headphone and line outputs of the model (system info product.mrt_hp_line).</summary>
        public enum SoundMrtHpLine
        {
            HpOnly = 1,
        }

        /// <summary>How the audio receiver is connected (first line of the volume setting's receiver device).</summary>
        public enum ReceiverConnectionType
        {
            Systemap = 1,
        }

        public static class BtDevice
        {
            /// <summary>The Bluetooth major device class (first line of the volume setting's Bluetooth device).</summary>
            public enum MajorDeviceClass
            {
                Audio_Video = 0x0400,
            }
        }
    }
}
