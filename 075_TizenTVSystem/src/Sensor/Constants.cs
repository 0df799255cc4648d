
namespace Tizen.TV.System.Sensor
{
    /// <summary>
    /// Describes the accuracy of sensor data
    /// </summary>
    public enum SensorDataAccuracy
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = -1,
        /// <summary>
        /// Bad
        /// </summary>
        Bad = 0,
        /// <summary>
        /// Normal
        /// </summary>
        Normal = 1,
        /// <summary>
        /// Good
        /// </summary>
        Good = 2,
        /// <summary>
        /// Very Good
        /// </summary>
        VeryGood = 3
    }

    /// <summary>
    /// Describes the type of sensor
    /// </summary>
    internal enum SensorType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -2,

        /// <summary>
        /// All
        /// </summary>
        All = -1,

        /// <summary>
        /// Motion Sensor
        /// (3D Accelerometer,3D Gyroscope,3D Geomagnetic (3D Compass) Sensor)
        /// </summary>
        MotionSensor = 0x0501,

        /// <summary>
        /// Motion Detector
        /// (3D Accelerometer,3D Gyroscope,3D Geomagnetic (3D Compass) Sensor)
        /// </summary>
        MotionDetector = 0x0502,

        /// <summary>
        /// Tap Sensor
        /// (3D Accelerometer,3D Gyroscope,3D Geomagnetic (3D Compass) Sensor)
        /// </summary>
        TapSensor = 0x0503,

        /// <summary>
        /// Color Sensor
        /// </summary>
        ColorSensor = 0x0504
    }

    /// <summary>
    /// Represents the attributes for the sensor.
    /// </summary>
    internal enum SensorAttribute
    {
        /// <summary>
        /// Sets the Coordinate System Of The Sensor
        /// </summary>
        AxisOrientation = 0x0001,
        /// <summary>
        /// Sets the Pause Policy Of The Sensor
        /// </summary>
        PausePolicy = 0x0002,
        /// <summary>
        /// Sets the Sensitivity Of The Sensor
        /// </summary>
        Sensitivity = 0x0050,
        /// <summary>
        /// Sets the Operational Timer Of The Sensor
        /// </summary>
        Timer = 0x0051,
        /// <summary>
        /// Sets the Power State Of The Sensor
        /// </summary>
        PowerState = 0x0052,
    }

    /// <summary>
    /// Represents the pause policies for the when the application is in background state
    /// </summary>
    public enum SensorPausePolicy
    {
        /// <summary>
        /// No Pause Policy
        /// </summary>
        None = 0,
        /// <summary>
        /// Display Off Pause Policy
        /// Paused When The Display Turned Off Or In Background State
        /// </summary>
        DisplayOff = 1,
        /// <summary>
        /// Power Save Mode Pause Policy
        /// Paused When The Device Enters The Power Save Mode Or In Background State
        /// </summary>
        PowerSaveMode = 2,
        /// <summary>
        /// All Pause Policy
        /// Paused When The Device Enters The Power Save Mode, Display Off Or In Background State
        /// </summary>
        All = (DisplayOff | PowerSaveMode)
    }
}
