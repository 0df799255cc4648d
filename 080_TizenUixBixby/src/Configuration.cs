/*
 * Holds the log tag passed to every shown Log call.
 */
namespace Tizen.Uix.Bixby
{
    internal static class Configuration
    {
        internal static string LogTag = "Tizen.Uix.Bixby";
    }
}
