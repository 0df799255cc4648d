/*
 * Runs queued jobs one at a time on a single background thread, in the order they were registered.
 * RegisterJob appends to a locked list and releases a semaphore. The worker wakes on each release
 * and drains the whole list before waiting again. Finish sets a stop flag and wakes the worker,
 * which then exits.
 */
using System.Collections.Generic;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{

    public class FSLazyThread
    {
        private static bool flag = false;
        private static bool escape = false;

        /// <summary>
        /// Counts wake-ups and is capped at 50. A release beyond that throws
        /// SemaphoreFullException, but the job is already queued and runs at the next drain.
        /// </summary>
        private static readonly Semaphore sem = new Semaphore(0, 50);

        private class JobObject
        {
            public DelegateJob job = null;
            public object obj = null;

            public JobObject(DelegateJob _job, object _obj)
            {
                this.job = _job;
                this.obj = _obj;
            }
        }

        private static List<JobObject> listJob = new List<JobObject>();

        /// <summary>
        /// Starts the worker only on the first call; later calls return false.
        /// </summary>
        public static bool Initialize()
        {
            if (flag)
                return false;

            flag = true;
            Thread backgroundThread = new Thread(unused => sm_Main());
            backgroundThread.Start();
            return true;
        }

        public static void Finish()
        {
            escape = true;
            sem.Release();
        }

        static void sm_Main()
        {
            FSThread.SetName("FSLazyThread");

            while (true)
            {
                sem.WaitOne();

                // Checked only after waking, so a drain already in progress finishes its queued
                // jobs first.
                if (escape)
                    return;

                bool stopflag = false;
                while (!stopflag)
                {
                    JobObject jobobj = null;
                    lock (listJob)
                    {
                        if (listJob.Count <= 0)
                        {
                            stopflag = true;
                            break;
                        }
                        else
                        {
                            jobobj = listJob[0];
                            listJob.RemoveAt(0);
                        }
                    }

                    // The job runs outside the lock, so it can call RegisterJob itself. Its
                    // exceptions are logged and the loop carries on.
                    using (new CheckTime("Working..." + jobobj.job.Method.Name))
                    {
                        try
                        {
                            jobobj.job(jobobj.obj);
                        }
                        catch (global::System.Exception e)
                        {
                            FSLogger.Exception(e);
                        }
                    }
                }
            }
        }

        public static void RegisterJob(DelegateJob job, object obj = null)
        {
            lock (listJob)
            {
                listJob.Add(new JobObject(job, obj));
            }
            try
            {
                sem.Release();
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
