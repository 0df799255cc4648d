/*
 * Newtonsoft trace sink that writes every trace message, plus any exception message, to a fixed
 * log file.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Tizen.Uix.Bixby
{
    internal class JsonTraceWriter : ITraceWriter
    {
        /// <summary>
        /// Opened once per process on first use of the type; FileMode.Create empties an existing
        /// file, and each entry is flushed at once.
        /// </summary>
        private static StreamWriter logWriter = new StreamWriter(new FileStream("/tmp/bixby_parser.log", FileMode.Create));

        public TraceLevel LevelFilter { get { return TraceLevel.Verbose; } }

        public void Trace(TraceLevel level, string message, Exception ex)
        {
            logWriter.WriteLine(message);
            if (ex != null)
            {
                logWriter.WriteLine("exception : " + ex.Message);
            }
            logWriter.Flush();
        }
    }
}
