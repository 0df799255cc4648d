/*
 * Collects string constants shared across the service: an IPC port name, the service application
 * ID, and three groups of reserved key names in nested static classes, plus a SHA-256 hex helper.
 * The keys are fixed strings, so any peer that reads or writes them must use the same spellings.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Tizen.TV.Service.ContentSharing.Common {
    internal static class Globals {
        public static readonly string IPC_PORT = "CoSSIPCPort";
        /// <summary>
        /// PackageInfo.RuntimeMode compares the initialized package name against this ID to choose
        /// Service over Application mode.
        /// </summary>
        public static readonly string COSS_SERVICE_APPID = "com.quavilor.tv.coss";
        /// <summary>
        /// Encodes the input as UTF-8, hashes it, and writes each of the 32 digest bytes as two
        /// lowercase hex digits, so the result is always 64 characters; a null input throws from
        /// GetBytes.
        /// </summary>
        public static string SHA256Hash(string value)
        {
            using (var hash = SHA256.Create()) {
                return string.Concat(hash
                    .ComputeHash(Encoding.UTF8.GetBytes(value))
                    .Select(item => item.ToString("x2")));
            }
        }

        public static class RequestKey {
            public static readonly string COSS_RESERVED_COMMAND = "command";
            public static readonly string COSS_RESERVED_NO_REPLY = "no-reply";
            public static readonly string COSS_RESERVED_REQUEST_ID = "requestID";
            public static readonly string COSS_RESERVED_DATA = "data";
        }

        public static class MessageKey {
            public static readonly string COSS_RESERVED_MESSAGETYPE = "messagetype";
            public static readonly string COSS_RESERVED_MESSAGE = "done-args";
            public static readonly string COSS_RESERVED_EVENTTYPE = "eventtype";
            public static readonly string COSS_RESERVED_VERSION = "version";
            public static readonly string COSS_RESERVED_UNIQUEID = "uniqueid";
            public static readonly string COSS_RESERVED_TOTAL_PACKET_NUMBER = "totalnumber";
            public static readonly string COSS_RESERVED_ORDER = "order";
            public static readonly string COSS_RESERVED_EXCEPTION = "exception";
        }

        public static class SharedMemoryKey {
            public static readonly string COSS_RESERVED_ID = "id";
            public static readonly string COSS_RESERVED_PATH = "path";
            public static readonly string COSS_RESERVED_SIZE = "size";
        }
    }
}
