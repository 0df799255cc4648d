/*
 * Forwards each message to the Tizen Log API at the matching level under the fixed tag
 * "Hybridcast", so all of this library's log output can be filtered by that one tag.
 */
using Tizen;

namespace Tizen.TV.Broadcast.Hybridcast.Utility
{
    class Logger
    {
        private const string tag = "Hybridcast";

        public static void Debug(string msg)
        {
            Log.Debug(tag, msg);
        }

        public static void Error(string msg)
        {
            Log.Error(tag, msg);
        }

        public static void Fatal(string msg)
        {
            Log.Fatal(tag, msg);
        }

        public static void Info(string msg)
        {
            Log.Info(tag, msg);
        }

        public static void Verbose(string msg)
        {
            Log.Verbose(tag, msg);
        }

        public static void Warn(string msg)
        {
            Log.Warn(tag, msg);
        }
    }
}
