/*
 * Keeps, per package id, the list of component assembly files in a dictionary that is loaded from
 * and saved to a line-based cache file. A listed file matches "Comp*.dll" and does not end in
 * ".ni.dll". The constructor loads the file and then starts one worker thread. Files answers from
 * the dictionary, or scans the given directory on a miss. In either case it queues the package id,
 * so the worker later rescans that package's "shared/res/" folder and saves the file when the list
 * changed. The dictionary and the queue are each locked on themselves, a semaphore wakes the
 * worker, and Finish stops it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    class ComponentFileManager : Singleton<ComponentFileManager>
    {
        static readonly string FILENAME_CACHE = "componentfile.cache";

        /// <summary>
        /// Maps package id to component file paths. Files, Delete, m_Save and the worker lock it,
        /// but m_Load fills it without a lock before the worker starts.
        /// </summary>
        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        /// <summary>
        /// Package ids waiting for a rescan, taken oldest first. An id leaves the list when the
        /// worker takes it, so a later Files call queues it again.
        /// </summary>
        List<string> listCache = new List<string>();
        /// <summary>
        /// Starts at 0 with a ceiling of 50. Each newly queued id and each Finish call releases one
        /// count to wake the worker.
        /// </summary>
        Semaphore sem = new Semaphore(0, 50);
        /// <summary>
        /// Stop flag read by the worker loop; Finish and the finalizer set it.
        /// </summary>
        bool escape = false;

        private ComponentFileManager()
        {
            FSLogger.Debug();
            // Loading before the thread starts keeps the unlocked adds in m_Load from overlapping
            // with the worker.
            m_Load();
            Thread t = new Thread(delegate (object unused) { m_Manage(); });
            t.Start();
        }

        ~ComponentFileManager()
        {
            escape = true;
        }

        /// <summary>
        /// Setting the flag alone would leave the worker blocked in WaitOne; the release wakes it
        /// so it sees the flag and exits.
        /// </summary>
        public void Finish()
        {
            escape = true;
            sem.Release();
        }

        /// <summary>
        /// Returns a copy, so callers can't change the cached list. On a miss, path is scanned and
        /// the result is cached under packageId. If the scan throws, for example because the
        /// directory is missing, the error is logged, an empty list is returned and nothing is
        /// cached.
        /// </summary>
        public List<string> Files(string packageId, string path)
        {
            // Queued even on a cache hit, so the worker later checks whether the cached list is
            // still current.
            RequestCheck(packageId);
            try
            {
                FSLogger.Debug("Check Files " + packageId);
                lock (dic)
                {
                    if (dic.ContainsKey(packageId))
                    {
                        FSLogger.Debug("Found cache " + packageId);
                        return new List<string>(dic[packageId]);
                    }

                    List<string> outlist = new List<string>();
                    string[] tempList = Directory.GetFiles(path, "Comp*.dll");
                    foreach (string file in tempList)
                    {
                        // Skips files ending in ".ni.dll", for example "CompFoo.ni.dll", so only
                        // the plain assembly of each component is listed.
                        if (file.EndsWith(".ni.dll")) continue;

                        outlist.Add(file);
                    }

                    dic.Add(packageId, outlist);

                    return new List<string>(outlist);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Only drops the in-memory entry; the cache file keeps it until the next m_Save rewrites
        /// the file.
        /// </summary>
        public void Delete(string packageId)
        {
            try
            {
                FSLogger.Debug("Delete " + packageId);
                lock (dic)
                {
                    if (dic.ContainsKey(packageId))
                        dic.Remove(packageId);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Reads records until end of stream: a package-id line, a count line, then that many path
        /// lines. For example "pkgA", "2", "/p/CompA.dll", "/p/CompB.dll" gives pkgA two paths. A
        /// missing file, a count that isn't a number or a repeated id throws. The error is logged,
        /// and records read before it stay in the dictionary.
        /// </summary>
        void m_Load()
        {
            try
            {
                using (new CheckTime("m_Load"))
                using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                {
                    while (!reader.EndOfStream())
                    {
                        List<string> item = new List<string>();
                        string packageid = reader.ReadLine();
                        int count = int.Parse(reader.ReadLine());
                        while (count-- != 0)
                        {
                            item.Add(reader.ReadLine());
                        }

                        dic.Add(packageid, item);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't read the ComponentFileManager cache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
            }
        }

        /// <summary>
        /// Rewrites the whole cache in the format m_Load reads. The worker calls this while already
        /// holding the dictionary lock; lock is re-entrant for the same thread, so the inner lock
        /// does not block.
        /// </summary>
        void m_Save()
        {
            using (new CheckTime("ComponentFileManager Save"))
            {
                try
                {
                    using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        lock (dic)
                        {
                            foreach (KeyValuePair<string, List<string>> item in dic)
                            {
                                writer.WriteLine(item.Key);
                                List<string> list = item.Value;
                                writer.WriteLine(list.Count.ToString());
                                foreach (string i in list)
                                {
                                    writer.WriteLine(i);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't write the ComponentFileManager cache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
                }
            }
        }

        /// <summary>
        /// Queues the id only while it is not already pending, and signals the worker. If the
        /// semaphore is already at 50, Release throws and the error is logged, but the id stays
        /// queued and the worker finds it by its count check. Always returns true.
        /// </summary>
        bool RequestCheck(string packageId)
        {
            try
            {
                lock (listCache)
                {
                    //프로그램 처음 실행때만 체크하니까 계속 요청할 필요 없이 한번 수행한 내역은 다시 체크 안해봐도 됨.
                    if (!listCache.Contains(packageId))
                    {
                        listCache.Add(packageId);
                        sem.Release();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return true;
        }

        /// <summary>
        /// First the worker idles until FSLogger.CurrentTime has advanced 19000000 units from its
        /// start, waking at least every 20000 ms. Signals consumed in this phase only shorten a
        /// wait; the queued ids stay in listCache. After that it takes one id per pass, rescans
        /// that package and saves the file on change.
        /// </summary>
        void m_Manage()
        {
            FSThread.SetName("FSCompFileMgr");

            FSLogger.Debug("CompFileMrg m_Manage thread start");

            long current = FSLogger.CurrentTime();
            do
            {
                sem.WaitOne(20000);

                if (escape) break;
            }
            while (FSLogger.CurrentTime() - current < 19000000);

            while (!escape)
            {
                string pkgid = "";
                // Pause in ms after each pass: 1000 normally, 50 when more ids are waiting.
                int timeoutsec = 1000;
                bool needwait = false;
                lock (listCache)
                {
                    if (listCache.Count == 0)
                    {
                        needwait = true;
                    }
                }

                // Blocks only when the queue is empty, so ids queued during the first phase are
                // handled without a new signal.
                if (needwait)
                {
                    sem.WaitOne();
                }

                // Finish also releases the semaphore, so a wake-up may be a stop request rather
                // than a new id.
                if (escape)
                {
                    break;
                }

                lock (listCache)
                {
                    if (listCache.Count > 0)
                    {
                        pkgid = listCache[0];
                        listCache.RemoveAt(0);
                    }

                    //queue에 있는 요청을 모두 처리하면 느리고, queue에 쌓이지 않으면 이 쓰레드가 밤샘 작업해서 지치게 됨.
                    if (listCache.Count > 0)
                    {
                        timeoutsec = 50;
                        // Takes one pending count without blocking, keeping the semaphore count
                        // roughly in step with ids the worker takes without waiting.
                        sem.WaitOne(0);
                    }
                }

                if (!string.IsNullOrEmpty(pkgid))
                {
                    List<string> outlist = new List<string>();

                    bool o = false;
                    string path = PackageManagerAgent.GetInstance().Path(pkgid, ref o);

                    // Scans the "shared/res/" folder under the path from PackageManagerAgent, not
                    // the path given to Files.
                    string newpath = path + "/shared/res/";

                    try
                    {
                        string[] tempList = Directory.GetFiles(newpath, "Comp*.dll");
                        foreach (string file in tempList)
                        {
                            if (file.EndsWith(".ni.dll")) continue;

                            outlist.Add(file);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed scan leaves outlist empty, and that empty list is still stored
                        // below.
                        FSLogger.Debug(e.Message);
                    }

                    // A new id is added, and a changed list replaces the old one; each of these
                    // saves the whole file. An unchanged list saves nothing.
                    lock (dic)
                    {
                        if (!dic.ContainsKey(pkgid))
                        {
                            FSLogger.Debug(" Init " + pkgid + " : " + newpath);
                            dic.Add(pkgid, outlist);
                            m_Save();
                        }
                        else
                        {
                            // Equal ignores order, so the same files returned in another order
                            // count as unchanged.
                            if (!Equal(outlist, dic[pkgid]))
                            {
                                FSLogger.Debug(" Change " + pkgid);
                                dic[pkgid] = outlist;
                                m_Save();
                            }
                            else
                            {
                                FSLogger.Debug(" Nochange " + pkgid);
                            }
                        }
                    }
                }

                Thread.Sleep(timeoutsec);
            }

            FSLogger.Debug("ComponentFileManager m_Manage thread terminated");
        }

        /// <summary>
        /// Compares two lists regardless of order. Different counts return false without sorting.
        /// Otherwise both lists are sorted in place, which also reorders the cached list passed in.
        /// Example: [B, A] and [A, B] both become [A, B] and match; [A, A] and [A, B] differ at
        /// index 1.
        /// </summary>
        bool Equal(List<string> listA, List<string> listB)
        {
            if (listA.Count != listB.Count)
            {
                return false;
            }

            listA.Sort();
            listB.Sort();
            for (int i = 0; i < listA.Count; i++)
            {
                if (listA[i] != listB[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
