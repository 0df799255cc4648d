/*
 * Holds the public lifecycle of CoBA: Preload, Initialize, Start and Finish. Initialize sets up
 * events, logging, threads and the DB, starts ComponentManager, allocates the presentation BPI
 * from the init data, queues m_Main on FSLazyThread, and registers the caller's BPIMain and a
 * CoBAMain with the BPI. Start passes the command-line arguments to the factory's RunApplication,
 * and Finish shuts the managers down in a fixed order.
 */
using System;
using Tizen;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Diagnostics;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class CoBA
    {
        /// <summary>
        /// Assigned only inside m_Main, so it stays null until that lazy job has run.
        /// </summary>
        static PreviewManager pm;

        static public void Initialize(CoBAInitData initData, long time = 0)
        {
            // A non-zero time lets the caller supply an earlier start point, so the logged
            // duration includes work done before this call.
            long beforeTime = (time == 0) ? FSLogger.CurrentTime() : time;
            FSLogger.CheckTime("1");

            FSEventManager.Initialize();
            long afterEvent = FSLogger.CurrentTime();

            BPIFactory.SetPackageName(initData.presentationPackageName);
            FSLogger.Initialize(initData.packageName, initData.logTag, initData.fileLogPath, initData.packageOwnerEmail);
            long afterLogger = FSLogger.CurrentTime();

            FSParallelThread.Initialize(8);
            FSLazyThread.Initialize();
            long afterThread = FSLogger.CurrentTime();

            DB.Initialize(initData.packageName, null);
            long afterDB = FSLogger.CurrentTime();

            Singleton<ComponentManager>.GetInstance().PreStart();
            long beforeStart = FSLogger.CurrentTime();

            var cs = new CheckCallstack();

            // beforeTime now holds elapsed time, while afterEvent through beforeStart are still
            // logged as raw timestamps.
            beforeTime = FSLogger.CurrentTime() - beforeTime;
            FSLogger.CheckTime(string.Format("Initialize Start : {0} / {1}, {2}, {3}, {4}, {5}", beforeTime, afterEvent, afterLogger, afterThread, afterDB, beforeStart));

            FSDebug.Initialize();

            // step is post-incremented in each label, so numbering depends on which steps run:
            // with a resource package, AllocInstance is Step 2; without one, SetPath is skipped
            // and AllocInstance is Step 1.
            int step = 0;
            using (new CheckTime(1, string.Format("Initialize : Step {0} ComponentManager.GetInstance().Start()", step++))) {
                Singleton<ComponentManager>.GetInstance().Start();
            }

            FSHttpRequest.Initialize(DB.PATH_DATA);
            Task task = null;
            // SetPath runs on its own Task in parallel with the BPI allocation and app
            // registration; it is joined only after ComponentManager.Sync.
            if (!string.IsNullOrEmpty(initData.resourcePackageName)) {
                using (new CheckTime(1, string.Format("Initialize : Step {0} SetPath", step++))) {
                    task = new Task(() => {
                        Singleton<ResourceManager>.GetInstance().SetPath(initData.resourcePackageName);
                    });
                    task.Start();
                }
            }

            BPIBase bpi = null;
            using (new CheckTime(1, string.Format("Initialize : Step {0} AllocInstance", step++))) {
                bpi = BPIFactory.AllocInstance(initData.presentationDllName, initData.presentationPackageName);
                // A null from the factory aborts Initialize with an exception before m_Main is
                // queued or any app is registered.
                if (bpi == null) {
                    throw new Exception("Check the bpi type !!!");
                }
            }

            using (new CheckTime(1, string.Format("Initialize : Step {0} DelegateJob", step++))) {
                FSLazyThread.RegisterJob(new DelegateJob(m_Main), null);
            }
            using (new CheckTime(1, string.Format("Initialize : Step {0} RegisterApp", step++))) {
                bpi.RegisterApp(initData.bpiMain);
            }
            using (new CheckTime(1, string.Format("Initialize : Step {0} RegisterApp CoBA", step++))) {
                bpi.RegisterApp(new CoBAMain(initData.initialFocusID, initData.audioFeedback));
            }

            Singleton<ComponentManager>.GetInstance().Sync();

            FSLogger.CheckTime(string.Format("Initialize END : {0}", FSLogger.CurrentTime() - beforeTime));

            // Wait rethrows a failure from SetPath wrapped in an AggregateException, so Initialize
            // fails at this point rather than earlier.
            if(task != null){
                task.Wait();
            }

            PrintVersion();

            FSLogger.Debug(".");
        }

        static public void Start(string[] args)
        {
            FSLogger.Debug("Start");
            BPIFactory.GetInstance().RunApplication(args);
        }

        static FSDownloadManager dm = null;

        static public void Finish()
        {
            // Uses the static FSDownloadManager.Finish rather than the dm instance.
            FSDownloadManager.Finish();

            FSLogger.Debug("Finish");

            Singleton<VoiceManager>.GetInstance().Finish();
            Singleton<AudioFeedback>.GetInstance().Finish();
            Singleton<TVServiceManager>.GetInstance().Finish();
            // pm is set only by m_Main, so Finish requires that lazy job to have run first.
            pm.Finish();
            PackageManagerAgent.GetInstance().Finish();
            Singleton<ComponentFileManager>.GetInstance().Finish();
            Singleton<ComponentManager>.GetInstance().Finish();
            Singleton<ComponentThreadPool>.GetInstance().Finish();
            FSDebug.Finish();
            FSParallelThread.Finish();
            FSLogger.Debug("Finish");
        }

        /// <summary>
        /// Initializes the event manager and creates the BPIFactory instance ahead of Initialize,
        /// which calls FSEventManager.Initialize again.
        /// </summary>
        static public void Preload()
        {
            FSEventManager.Initialize();
            BPIFactory.GetInstance();
        }
    }
}
