/*
 * Base class for outgoing commands. It holds the four serialized fields, and it times a send from
 * OnBeforeSend to OnAfterSend and logs the elapsed milliseconds.
 */
using System.Diagnostics;

using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    public abstract class CommandBase
    {
        private Stopwatch stopWatch;

        /// <summary>
        /// The Order values fix the field order in the JSON as version, command, requestId,
        /// content.
        /// </summary>
        [JsonProperty(Order = 1, PropertyName = "version")]
        internal string Version { get; set; }

        [JsonProperty(Order = 2, PropertyName = "command")]
        internal string Command { get; set; }

        [JsonProperty(Order = 3, PropertyName = "requestId")]
        internal string RequestId { get; set; }

        [JsonProperty(Order = 4, PropertyName = "content")]
        internal object Content { get; set; }

        internal CommandBase()
        {
            Version = "1.0";
        }

        /// <summary>
        /// Subclasses can return false to refuse a send. This base version always allows it.
        /// </summary>
        internal virtual bool OnBeforeSend()
        {
            stopWatch = new Stopwatch();
            stopWatch.Start();
            return true;
        }

        /// <summary>
        /// Call this only after OnBeforeSend; before that, stopWatch is still null.
        /// </summary>
        internal virtual void OnAfterSend()
        {
            stopWatch.Stop();
            Log.Info(Configuration.LogTag, 
                     "[ExecutionTime][" + Command + "] " + stopWatch.ElapsedMilliseconds + " msec");
        }

        public string GetCommand()
        {
            return Command;
        }
    }
}
