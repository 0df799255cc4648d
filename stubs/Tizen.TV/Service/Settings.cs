// Stand-in for Tizen.TV.Service.Settings, the client of the TV's settings service (the service behind
// the settings app). The service's state is <TvRoot>/device/settings/menu, one "name=value" a line: the
// enable state of each settings menu by its menu id (1 enabled, 0 disabled). The service is ready when
// that file is there.
namespace Tizen.TV.Service.Settings
{
    public static class Settings
    {
        private static readonly DeviceState menus = new DeviceState("settings", "menu");

        public static bool FlagServiceReady() => menus.Exists;

        /// <summary>The menu's enable state; false when the service holds none for the menu.</summary>
        public static bool GetMenuEnable(string menuId, out bool enable)
        {
            string value = menus.Get(menuId);
            enable = value == "1";
            return value != null;
        }
    }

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
