using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Logs the managed heap size every few seconds (FSDebug.Initialize in debug builds). /var/tmp/memory
    /// sets the gap in ms (first line, at least 10) and a forced collection before each figure (second
    /// line, non-zero); without the file it logs once a second.
    /// </summary>
    public class TraceMemory : Singleton<TraceMemory>
    {
        private bool escape = false;
        private int gap = 10;
        private int gcFlag = 0;
        private bool startFlag = false;
        private readonly Semaphore sem = new Semaphore(0, 50);

        protected TraceMemory()
        {
            InitializeAsync();
        }

        ~TraceMemory()
        {
            Finish();
        }

        public void Finish()
        {
            escape = true;
            sem.Release();
        }

        private async void InitializeAsync()
        {
            await Task.Run(() => { InitializeStartFlag(); });
            FSLogger.Debug("MEMORY FLAG:" + startFlag.ToString());
            if (startFlag)
            {
                Thread th = new Thread(new ParameterizedThreadStart(unused => MonitorMemory()));
                th.Start();
            }
        }

        private void InitializeStartFlag()
        {
            try
            {
                var file = new FileInfo("/var/tmp/memory");
                if (file.Exists)
                {
                    using (var fs = file.Open(FileMode.Open))
                    using (var sr = new StreamReader(fs))
                    {
                        int.TryParse(sr.ReadLine(), out gap);
                        if (gap < 10)
                        {
                            gap = 10;
                        }
                        startFlag = true;
                        int.TryParse(sr.ReadLine(), out gcFlag);
                    }
                }
                else
                {
                    gap = 1000;
                    startFlag = true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Can't read memory file : " + e.Message);
            }
        }

        private void MonitorMemory()
        {
            FSThread.SetName("MonitorMemoryThread");
            while (!escape)
            {
                FSLogger.Info("[[MEMORY]]" + GC.GetTotalMemory(gcFlag != 0).ToString());
                sem.WaitOne(gap);
            }
        }
    }
}
