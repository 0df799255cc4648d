/*
 * Holds a shared log tag and a mutable initialization flag, false at start.
 */
namespace Tizen.TV.Network.Bluetooth
{
    internal static class Globals
    {
        internal const string LogTag = "BTCSAPI";
        internal static bool IsInitialize = false;
    }
}
