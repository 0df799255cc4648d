// Stand-in for Tizen.Tracer, the platform's trace markers: each value is appended, with the time, to
// <TvRoot>/device/trace/values.log (the TV sends it to the kernel's trace buffer).
using System;
using System.IO;
using Tizen.Applications;

namespace Tizen
{
    public static class Tracer
    {
        private static readonly object gate = new object();

        /// <summary>Records a named counter value.</summary>
        public static void TraceValue(int value, string name)
        {
            string dir = Path.Combine(AppHost.DeviceRoot, "trace");
            lock (gate)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "values.log"), DateTime.Now.ToString("HH:mm:ss.fff") + " " + name + "=" + value + Environment.NewLine);
            }
        }
    }
}
