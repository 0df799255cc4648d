/*
 * Internal severity levels, from Verbose at zero up to Performance at five.
 */
namespace Tizen.TV.NUI
{
    internal enum LogLevel
    {
        Verbose = 0,
        Debug,
        Information,
        Warning,
        Error,
        Performance,
    }
}
