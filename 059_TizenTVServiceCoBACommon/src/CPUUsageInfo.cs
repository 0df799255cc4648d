/*
 * Reads the first line of /proc/stat, the aggregate "cpu" line, and returns cumulative tick
 * counters. Total sums user, nice, system, idle, iowait, irq and softirq; use leaves out idle and
 * iowait. Both counters grow from boot onward, so a usage ratio comes from the change between two
 * calls: use rising 50 while total rises 200 means 25%. A missing file, or any read or parse
 * failure, returns false with both outputs at 0.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class CPUUsageInfo
    {
        public static bool GetCpuUsage(out long total, out long use)
        {
            total = 0L;
            use = 0L;

            bool ret = false;
            try
            {
                FileInfo fileInfo = new FileInfo("/proc/stat");
                if (fileInfo.Exists)
                {
                    using (var fs = fileInfo.Open(FileMode.Open, FileAccess.Read))
                    {
                        using (var sr = new StreamReader(fs))
                        {
                            string cpuData = sr.ReadLine();

                            // The line starts with "cpu" and two spaces, so splitting on single
                            // spaces leaves an empty entry at index 1, and the user count sits at
                            // index 2.
                            string[] cpuInfos = cpuData.Split(' ');
                            long user = Convert.ToInt64(cpuInfos[2]);
                            long nice = Convert.ToInt64(cpuInfos[3]);
                            long system = Convert.ToInt64(cpuInfos[4]);
                            long idle = Convert.ToInt64(cpuInfos[5]);
                            long iowait = Convert.ToInt64(cpuInfos[6]);
                            long irq = Convert.ToInt64(cpuInfos[7]);
                            long softirq = Convert.ToInt64(cpuInfos[8]);
                            total = user + nice + system + idle + iowait + irq + softirq;
                            use = user + nice + system + irq + softirq;
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
            return ret;
        }
    }
}
