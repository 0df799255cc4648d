/*
 * Holds the device type strings as constants in two groups: dotless lowercase names after "oic.d."
 * and dotted names after "x.com.st.d.". Because they are const, the values are copied into each
 * assembly that uses them when it builds, so a changed value reaches a user only after that user
 * is rebuilt. Several devices appear in both groups under different strings.
 */
namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// The device types ("dt") that a SmartThings message names: the OCF types ("oic.d.*") and SmartThings'
    /// own ("x.com.st.d.*").
    /// </summary>
    static class SmartThingsDeviceType
    {
        public const string DEVICE_TYPE_ACTIVE_SPEAKER = "oic.d.activespeaker";
        public const string DEVICE_TYPE_AIR_CONDITIONER = "oic.d.airconditioner";
        public const string DEVICE_TYPE_AIR_PURIFIER = "oic.d.airpurifier";
        public const string DEVICE_TYPE_AIR_QUALITY_MONITOR = "oic.d.airqualitymonitor";
        /// <summary>
        /// Blu-ray player here and the second group's blu ray player are two distinct strings, and
        /// a check against one never matches the other.
        /// </summary>
        public const string DEVICE_TYPE_BD_PLAYER = "oic.d.bdplayer";
        public const string DEVICE_TYPE_CAMERA = "oic.d.camera";
        public const string DEVICE_TYPE_COMPUTER = "oic.d.computer";
        /// <summary>
        /// Contact sensor also appears in the second group with a different string, so a check
        /// against one constant doesn't match a device that reports the other.
        /// </summary>
        public const string DEVICE_TYPE_CONTACT_SENSOR = "oic.d.contactsensor";
        public const string DEVICE_TYPE_DESKTOP_PC = "oic.d.desktoppc";
        public const string DEVICE_TYPE_DISHWASHER = "oic.d.dishwasher";
        public const string DEVICE_TYPE_DRYER = "oic.d.dryer";
        public const string DEVICE_TYPE_GAME_CONSOLE = "oic.d.gameconsole";
        public const string DEVICE_TYPE_GARAGE_DOOR = "oic.d.garagedoor";
        public const string DEVICE_TYPE_LIGHT = "oic.d.light";
        /// <summary>
        /// Micro oven and microwave oven are two distinct strings, and each matches only its own.
        /// </summary>
        public const string DEVICE_TYPE_MICRO_OVEN = "oic.d.microoven";
        public const string DEVICE_TYPE_MICROWAVE_OVEN = "oic.d.microwaveoven";
        /// <summary>
        /// Network speaker here and network audio in the second group are separate strings.
        /// </summary>
        public const string DEVICE_TYPE_NETWORK_SPEAKER = "oic.d.networkspeaker";
        public const string DEVICE_TYPE_OVEN = "oic.d.oven";
        public const string DEVICE_TYPE_PRINTER = "oic.d.printer";
        public const string DEVICE_TYPE_RANGE = "oic.d.range";
        public const string DEVICE_TYPE_REFRIGERATOR = "oic.d.refrigerator";
        public const string DEVICE_TYPE_ROBOT_CLEANER = "oic.d.robotcleaner";
        public const string DEVICE_TYPE_SMART_LOCK = "oic.d.smartlock";
        public const string DEVICE_TYPE_SMARTPLUG = "oic.d.smartplug";
        /// <summary>
        /// Smoke detector differs from the second group's sensor smoke string.
        /// </summary>
        public const string DEVICE_TYPE_SMOKE_DETECTOR = "oic.d.smokedetector";
        public const string DEVICE_TYPE_STEAM_CLOSET = "oic.d.steamcloset";
        public const string DEVICE_TYPE_SWITCH = "oic.d.switch";
        public const string DEVICE_TYPE_THERMOSTAT = "oic.d.thermostat";
        public const string DEVICE_TYPE_TV = "oic.d.tv";
        public const string DEVICE_TYPE_WASHER = "oic.d.washer";
        public const string DEVICE_TYPE_WIRELESS_ROUTER = "oic.d.wirelessrouter";

        /// <summary>
        /// This group separates words with dots. Air quality monitor and steam closet also have an
        /// OCF form above, spelled without dots, so the two forms never compare equal.
        /// </summary>
        public const string DEVICE_TYPE_ST_AIR_QUALITY_MONITOR = "x.com.st.d.air.quality.monitor";
        public const string DEVICE_TYPE_ST_BLU_RAY_PLAYER = "x.com.st.d.blu.ray.player";
        public const string DEVICE_TYPE_ST_CONTACT_SENSOR = "x.com.st.d.contact.sensor";
        public const string DEVICE_TYPE_ST_DOORBELL = "x.com.st.d.doorbell";
        public const string DEVICE_TYPE_ST_GAS_VALVE = "x.com.st.d.gas.valve";
        public const string DEVICE_TYPE_ST_HEALTH_TRACKER = "x.com.st.d.health.tracker";
        public const string DEVICE_TYPE_ST_IRRIGATION = "x.com.st.d.irrigation";
        public const string DEVICE_TYPE_ST_MOBILE_PRESENCE = "x.com.st.d.mobile.presence";
        public const string DEVICE_TYPE_ST_MOISTURE_SENSOR = "x.com.st.d.moisture.sensor";
        public const string DEVICE_TYPE_ST_MOTION_SENSOR = "x.com.st.d.motion.sensor";
        public const string DEVICE_TYPE_ST_MULTIFUNCTION_SENSOR = "x.com.st.d.multifunction.sensor";
        public const string DEVICE_TYPE_ST_NETWORK_AUDIO = "x.com.st.d.network.audio";
        public const string DEVICE_TYPE_ST_REMOTE_CONTROLLER = "x.com.st.d.remote.controller";
        public const string DEVICE_TYPE_ST_SENSOR_PRESENCE = "x.com.st.d.sensor.presence";
        public const string DEVICE_TYPE_ST_SENSOR_SMOKE = "x.com.st.d.sensor.smoke";
        /// <summary>
        /// The constant's name says SMARTTHING_HUB, while its value ends in just "hub".
        /// </summary>
        public const string DEVICE_TYPE_ST_SMARTTHING_HUB = "x.com.st.d.hub";
        public const string DEVICE_TYPE_ST_STEAM_CLOSET = "x.com.st.d.steam.closet";
        public const string DEVICE_TYPE_ST_VENT = "x.com.st.d.vent";
        public const string DEVICE_TYPE_ST_VOICE_ASSISTANCE = "x.com.st.d.voice.assistance";
    }
}
