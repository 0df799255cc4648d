/*
 * Optionally logs the managed heap size on a background thread at a fixed interval. Construction
 * reads a settings file on a task, and a monitor thread starts only when that file exists. The
 * thread logs, then waits on a semaphore for the interval. Finish, which the finalizer also runs,
 * sets the exit flag and releases the semaphore, so the wait ends early and the loop stops.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Logger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.CoBA.Common
{
    public class TraceMemory : Singleton<TraceMemory>
    {
        private bool escape = false;
        /// <summary>
        /// Interval in milliseconds between samples, used as the semaphore wait timeout.
        /// </summary>
        private int gap = 10;
        private int gcFlag = 0;
        private bool startFlag = false;
        private readonly Semaphore sem = new Semaphore(0, 50);

        public void SetExit()
        {
            escape = true;
        }

        /// <summary>
        /// InitializeAsync is async void, so the constructor returns before the settings file is
        /// read and before any thread starts.
        /// </summary>
        protected TraceMemory(){
            InitializeAsync();
        }

        ~TraceMemory()
        {
            Finish();
        }

        public void Finish(){
            Logger.Debug("STEP");
            escape = true;
            sem.Release();
            Logger.Debug("STEP");
        }

        private async void InitializeAsync()
        {
            FSLazyThread.Initialize();
            await Task.Run(() => { InitializeStartFlag(); });
            Logger.Debug("MEMORY FLAG:" + startFlag.ToString());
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
                        var line = sr.ReadLine();
                        // An unparsable first line leaves gap at 0, which the clamp raises to 10
                        // ms, the floor for any value.
                        int.TryParse(line, out gap);
                        if(gap < 10)
                        {
                            gap = 10;
                        }
                        startFlag = true;

                        line = sr.ReadLine();
                        // A nonzero second line makes each sample force a full collection first,
                        // through GC.GetTotalMemory(true).
                        int.TryParse(line, out gcFlag);

                    }
                }
                else
                {
                    // Without the file, tracing stays off.
                    gap = 1000;
                    startFlag = false;
                }
            }
            catch (Exception e)
            {
                Logger.Debug("Can't read memory file : " + e.Message);
            }
        }

        private void MonitorMemory()
        {
            FSThread.SetName("MonitorMemoryThread");
            while (!escape)
            {
                Logger.Info("[[MEMORY]]" + GC.GetTotalMemory(gcFlag != 0 ? true : false).ToString() + "            ");
                sem.WaitOne(gap);
            }
            Logger.Debug("Finish TraceMemory thread");
        }
    }
}
