/*
 * Holds the log tag shared by the sensor code.
 */
namespace Tizen.TV.System.Sensor
{
    static class Globals
    {
        internal const string LogTag = "SensorTV";
    }
}
