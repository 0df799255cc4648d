/*
 * Runs submitted delegates on a fixed pool of background threads that Initialize creates once, and
 * Initialize must run before Task. Task appends a ParallelObject to the shared static queue and
 * releases one count on the semaphore. A waiting worker wakes, takes the oldest queued item, runs
 * it and stores the result or exception on that item. For synchronous calls, a per-item semaphore
 * lets Task block until the worker releases it or the timeout passes, then rethrow the stored
 * exception or return the result. Finish sets the stop flag and wakes each worker so it exits.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSParallelThread
    {
        /// <summary>
        /// 
        /// 역할 :
        /// 1. 병렬적으로 수행되어야 하는 Task 들을 스케쥴링 해줌
        /// 2. Semaphore 대기경우가 발생할 수 있으므로 , 세마포어를 고려한 병렬 수행 을 수행
        /// 
        /// </summary>

        private Thread[] th = null;

        /// <summary>
        /// Stop flag that each worker checks before and after every semaphore wait; once it is set,
        /// workers exit even if items are still queued.
        /// </summary>
        private bool escape = false;

        private static FSParallelThread instance = null;

        /// <summary>
        /// FIFO queue shared by Task (adds) and all workers (removes); every access locks the list
        /// itself.
        /// </summary>
        private static List<ParallelObject> listWorker = new List<ParallelObject>();

        private static object instanceLock = new object();

        /// <summary>
        /// Cleared once a Task call finds an instance, so later calls skip taking instanceLock just
        /// for this check.
        /// </summary>
        private static bool needCheckInstance = true;

        /// <summary>
        /// Starts at 0 so workers block until something is released; each count is one queued item
        /// or one stop wake-up. Releasing past the maximum of 500 throws SemaphoreFullException,
        /// which Task catches and logs.
        /// </summary>
        private Semaphore sem = new Semaphore(0, 500);

        private int numberOfTasks = 0;

        private FSParallelThread(int numberOfTasks)
        {
            this.numberOfTasks = numberOfTasks;
            th = new Thread[numberOfTasks];
            for (int i = 0; i < numberOfTasks; i++)
            {
                FSLogger.Debug(string.Format("[{0}] Task is created", i));
                // Every thread runs the same worker loop; the lambda ignores the start argument.
                th[i] = new Thread(unused => mThread());
                th[i].Start();
            }
        }

        public static void Initialize(int numberOfTasks)
        {
            FSLogger.Debug(string.Format("Initialize numberOfTask:{0}", numberOfTasks));

            // A second call throws instead of replacing the running pool.
            if (instance != null)
            {
                throw new Exception("FSParallelThread module is created already!");
            }

            lock (instanceLock)
            {
                instance = new FSParallelThread(numberOfTasks);
            }
        }

        private void mThread()
        {

            FSThread.SetName("Parallel");

            FSLogger.Debug(string.Format("Start : {0}", escape));

            while (escape == false)
            {
                FSLogger.Debug("Waiting...");
                // Each release lets exactly one blocked worker through.
                sem.WaitOne();

                // Re-checked after waking because Finish releases the semaphore only to unblock
                // threads, not to hand out work.
                if (escape == true)
                    break;

                FSLogger.Debug("Wake Up");

                ParallelObject work = null;

                lock (listWorker)
                {
                    // A wake-up that finds the queue empty leaves work null, and the loop goes
                    // back to waiting.
                    if (listWorker.Count > 0)
                    {
                        work = listWorker[0];
                        listWorker.RemoveAt(0);
                    }
                }

                if (work != null)
                {
                    using (CheckTime checkTime = new CheckTime("Working..." + work.job.Method.Name))
                    {

                        try
                        {
                            // Result and exception are stored on the shared item, where Task reads
                            // them after its wait.
                            work.ret = work.job(work.obj);
                            checkTime.Check();
                        }
                        catch (Exception e)
                        {
                            work.ex = e;
                            FSLogger.Error(e);
                        }

                        // Released after success and failure alike, so a synchronous caller is
                        // always woken; asynchronous items carry no semaphore.
                        work.sync?.Release();
                    }
                }
            }

            FSLogger.Debug(string.Format("End : {0}", escape));

        }

        public static void Finish()
        {

            FSLogger.Debug("Finish...");

            lock (instanceLock)
            {
                instance?.InternalFinish();
            }
        }

        private void InternalFinish()
        {
            escape = true;

            // One release per created thread, so each blocked worker wakes once and sees escape
            // set.
            for (int i = 0; i < numberOfTasks; i++)
            {
                sem.Release();
            }

        }

        public static object Task(WorkerTask job, object obj = null, bool syncflag = false, int waitMs = 5000)
        {

            // When no instance exists, this only logs through FSLogger.Exception and carries on.
            if (needCheckInstance)
            {
                //InitCheck 할때는 부하를 줄이자.
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        FSLogger.Exception(new Exception("FSParallelThread Instance is not created yet!!!"));
                    }
                    else
                    {
                        needCheckInstance = false;
                    }
                }

            }

            FSLogger.Debug(string.Format("Task sync:{0}", syncflag));

            Semaphore sync = null;
            if (syncflag)
            {
                // Per-call semaphore starting at 0; the worker's single Release lets the WaitOne
                // below return.
                sync = new Semaphore(0, 5);
            }

            ParallelObject work = new ParallelObject(job, obj, sync);

            lock (listWorker)
            {
                listWorker.Add(work);
            }

            try
            {
                lock (instanceLock)
                {
                    // Wakes one worker. If this throws, for example because the semaphore is full,
                    // the error is only logged and the item stays queued.
                    instance.sem.Release();
                }
            }
            catch (Exception er)
            {
                FSLogger.Error(er);
            }
            // Waits at most waitMs (5000 by default). On timeout it returns whatever ret holds,
            // null if the job is unfinished. Without syncflag it returns at once, usually with ret
            // still null.
            sync?.WaitOne(waitMs);
            if (work.ex != null)
            {
                throw work.ex;
            }
            return work.ret;
        }

        /// <summary>
        /// Carries one job from Task to a worker and carries its outcome back.
        /// </summary>
        class ParallelObject
        {
            public WorkerTask job = null;
            public object obj = null;
            public Semaphore sync = null;
            public object ret = null;
            public Exception ex = null;

            public ParallelObject(WorkerTask job, object obj, Semaphore sync)
            {
                this.job = job;
                this.obj = obj;
                this.sync = sync;
            }
        }
    }
}
