/*
 * Two loggers in different namespaces both forward to TVSLogger. [CallerMemberName] lets the
 * compiler fill in member with the calling method's name, so Logger.Error("failed") called inside
 * SetSource logs under SetSource. The second logger has no Warning.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    /// <summary>The log of the controllers; the member defaults to the calling one.</summary>
    internal static class Logger
    {
        /// <summary>
        /// A caller that passes member explicitly overrides the name the compiler would supply.
        /// </summary>
        internal static void Debug(string message = "", [CallerMemberName] string member = "") => TVSLogger.Debug(message, member);

        internal static void Info(string message = "", [CallerMemberName] string member = "") => TVSLogger.Info(message, member);

        internal static void Warning(string message = "", [CallerMemberName] string member = "") => TVSLogger.Warning(message, member);

        internal static void Error(string message = "", [CallerMemberName] string member = "") => TVSLogger.Error(message, member);
    }
}

namespace Tizen.TV.Broadcast.TVService.Log
{
    /// <summary>The log of the message coding (Core).</summary>
    internal static class Logger
    {
        internal static void Debug(string message = "", [CallerMemberName] string member = "") => TVSLogger.Debug(message, member);

        internal static void Info(string message = "", [CallerMemberName] string member = "") => TVSLogger.Info(message, member);

        internal static void Error(string message = "", [CallerMemberName] string member = "") => TVSLogger.Error(message, member);
    }
}
