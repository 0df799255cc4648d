/*
 * When a boot-time marker file exists, the constructor reads system uptime from /proc/uptime and
 * stores it in FSLogger.dloginittime in microseconds. If the marker is absent, nothing is changed.
 */
using System;
using System.IO;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class InitTime
    {
        public InitTime()
        {
            if (!File.Exists("/home/owner/share/boottime")) {
                return;
            }

            using (StreamReader myreader = new StreamReader("/proc/uptime"))
            {
                try
                {
                    string input = myreader.ReadToEnd();
                    string[] tempstr = input.Split(' ');
                    float uptime = global::System.Single.Parse(tempstr[0], CultureInfo.InvariantCulture);
                    // Seconds become microseconds: an uptime of 12.5 is stored as 12500000.
                    FSLogger.dloginittime = (long)(uptime * 1000 * 1000);
                }
                catch (Exception)
                {
                    FSLogger.dloginittime = 0;
                }
            }
        }
    }
}
