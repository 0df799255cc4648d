/*
 * Runs deferred sub-component creation on one background thread. AddComponents records a component
 * with its ids in hash and appends it to the listBgLoading queue. The worker started by Start
 * takes queued components in order and calls RunComponent, which removes the hash entry and calls
 * RequestCreateSubComponents. The semaphore wakes the worker, lock(this) guards both the queue and
 * hash, and the escape flag set by Stop or Finish ends the loop.
 */
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{

    // * ComponentThreadPool

    internal class ComponentThreadPool : Singleton<ComponentThreadPool>
    {
        private static readonly int TIMER_DELAY = 2000;
        private bool enable = false;
        private bool escape = false;
        /// <summary>
        /// Counts pending wake-ups. AddComponents and Set each release once, and a release past 500
        /// outstanding counts throws SemaphoreFullException.
        /// </summary>
        private Semaphore semWakeupBGLoading = new Semaphore(0, 500);
        private List<Component> listBgLoading = new List<Component>();

        /// <summary>
        /// Maps a component to the ids waiting for its RunComponent. The entry is removed on use,
        /// so each registration runs at most once.
        /// </summary>
        private Dictionary<Component, ParallelComponent> hash =
             new Dictionary<Component, ParallelComponent>();
        private Thread th = null;

        private class ParallelComponent
        {
            public Component comp;
            public string[] ids;
            public ParallelComponent(Component _comp, string[] _ids)
            {
                comp = _comp;
                ids = _ids;
            }
        }

        public ComponentThreadPool()
        {
        }

        public void Start()
        {
            FSLogger.Debug($"Start {th == null}");
            if (th == null)
            {
                th = new Thread((unused) => m_Main());
                // escape is cleared before the thread starts so that the new loop does not exit at
                // once.
                escape = false;
                th.Start();
            }
        }

        public void Stop()
        {
            FSLogger.Debug($"Stop {th == null}");
            if (th != null)
            {
                // The release unblocks the worker's WaitOne so it can see escape and return before
                // Join.
                escape = true;
                semWakeupBGLoading.Release();
                th.Join();
                th = null;
            }
        }

        /// <summary>
        /// Signals the worker to stop without waiting for it. th stays set, so a later Start does
        /// nothing until Stop clears it.
        /// </summary>
        internal void Finish()
        {
            FSLogger.Debug($"Finish {escape}");
            if (!escape)
            {
                escape = true;
                semWakeupBGLoading.Release();
            }
        }

        ~ComponentThreadPool()
        {
            Finish();
        }

        private void m_Main()
        {
            FSThread.SetName("PreloadPreview");
            FSLogger.Debug("Begin ComponentThreadPool");
            while (!escape)
            {
                semWakeupBGLoading.WaitOne();
                if (escape)
                {
                    FSLogger.Debug("PreloadingPreviewPage escape");
                    break;
                }
                Component currentComp = null;
                while (true)
                {
                    lock (this)
                    {
                        // Each queued item had its own release, but the outer wait consumes only
                        // one, so each extra item taken drains one more count without blocking.
                        // Example: three adds give a count of 3. The outer wait makes it 2, the
                        // first take (3 queued) makes it 1, the second take (2 queued) makes it 0,
                        // the third take drains nothing, and the worker then blocks again.
                        if (listBgLoading.Count > 1)
                            semWakeupBGLoading.WaitOne(0);
                        if (listBgLoading.Count > 0)
                        {
                            currentComp = listBgLoading[0];
                            listBgLoading.RemoveAt(0);
                            
                            string str = "";
                            foreach (Component c in listBgLoading)
                            {
                                if (c != null)
                                {
                                    str = str + " " + c.ID;
                                }
                            }
                            FSLogger.Debug("BG Loading : " + str);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // A null queue entry causes a pause of TIMER_DELAY milliseconds before the
                    // next take.
                    if (currentComp == null)
                    {
                        Thread.Sleep(TIMER_DELAY);
                        continue;
                    }

                    FSLogger.Debug(" m_Main::COMP:" + currentComp.ID);
                    Singleton<ComponentThreadPool>.GetInstance().RunComponent(currentComp, false);
                    var sleepInterval = 100;
                    // Waits 1000 ms between components when the Vdb Idle value is 0, and 100 ms
                    // otherwise.
                    if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.Idle) == 0)
                    {
                        sleepInterval = 1000;
                    }
                    Thread.Sleep(sleepInterval);
                }
            }
            FSLogger.Debug("PreloadingPreviewPage Terminated");
        }

        /// <summary>
        /// Moves each queued component for id to the front, one after another, so the last match
        /// processed ends up first. Entries already at index 0, or not queued (index -1), are left
        /// alone.
        /// </summary>
        public void PriorityUp(string id)
        {
            FSLogger.Debug("Preloading ID:" + id);
            List<Component> listComps = new List<Component>();
            if (!AppListManager.GetInstance().GetComponents(id, ref listComps))
            {
                FSLogger.Debug("ID<" + id + "> is not existed.");
                return;
            }
            lock (this)
            {
                foreach (Component comp in listComps)
                {
                    int index = listBgLoading.FindIndex(it => it == comp);
                    if (index > 0)
                    {
                        FSLogger.Debug($"Change from {index}({comp.ID}) to 0");
                        listBgLoading.RemoveAt(index);
                        listBgLoading.Insert(0, comp);
                    }
                }
            }
        }

        public void Set(List<Component> list)
        {
            lock (this)
            {
                // Takes the caller's list itself as the queue and releases only once. The worker's
                // inner loop still drains all of its items after that single wake-up.
                listBgLoading = list;
                FSLogger.Debug($" ThreadPool : {listBgLoading.Count}");
                semWakeupBGLoading.Release();
            }
        }

        public void RemoveAll()
        {
            lock (this)
            {
                // Only the queue is cleared. Hash entries and pending semaphore counts remain, so
                // the worker may wake and find nothing to take.
                listBgLoading.Clear();
            }
        }

        /// <summary>
        /// Returns the monitor object that guards the queue and hash, for callers that lock it
        /// themselves.
        /// </summary>
        public object AutoLock()
        {
            return this;
        }

        public void SetEnable(bool _enable)
        {
            lock (this)
            {
                FSLogger.Debug("SetEnable : " + _enable.ToString());
                enable = _enable;
            }
        }

        public bool Enable()
        {
            return enable;
        }

        /// <summary>
        /// Returns false only for a null comp. A second call for the same comp replaces its ids and
        /// queues it again, so the later dequeue finds no hash entry and RunComponent returns
        /// false.
        /// </summary>
        public bool AddComponents(Component comp, string[] ids)
        {
            if (comp == null)
                return false;
            // 1.hash에 추가
            lock (this)
            {
                if (!hash.ContainsKey(comp))
                {
                    ParallelComponent pcomp = new ParallelComponent(comp, ids);
                    hash.Add(comp, pcomp);
                }
                else
                {
                    FSLogger.Debug("Comp:" + comp.ID + " is already existed in ThreadPool");
                    ParallelComponent pcomp = new ParallelComponent(comp, ids);
                    hash[comp] = pcomp;
                }
            }

            // 2.pending에 추가
            lock (this)
            {
                listBgLoading.Add(comp);
                semWakeupBGLoading.Release();
            }
            return true;
        }

        /// <summary>
        /// Appends every component still waiting in hash to comps, and always returns true.
        /// </summary>
        public bool GetComponents(List<Component> comps)
        {
            lock (this)
            {
                foreach (var i in hash)
                {
                    comps.Add(i.Key);
                }
                return true;
            }
        }

        public bool RunComponent(Component comp, bool useThread)
        {
            // 1. hash에서 찾는다.
            bool ret = false;
            string[] ids = null;
            lock (this)
            {
                FSLogger.Debug("DEBUG BEGIN : " + comp.ID);
                if (hash.ContainsKey(comp))
                {
                    ids = hash[comp].ids;
                    hash.Remove(comp);
                    ret = true;
                }
            }

            // 2. comp를 생성.
            if (ret)
            {
                comp.RequestCreateSubComponents(ids, useThread);
            }
            FSLogger.Debug("DEBUG END   : " + comp.ID + " ret:" + ret.ToString());
            return ret;
        }
    }

}
