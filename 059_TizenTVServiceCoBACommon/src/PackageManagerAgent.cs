/*
 * Caches each package's root path and whether it holds the platform privilege. The cache is kept
 * in memory, saved to a line-based file, and refreshed by a background thread. Path answers from
 * the dictionary when it can and queues the id for a recheck. On a miss it queries PackageManager
 * directly, stores the result, marks the cache dirty and queues the id. The worker waits at
 * startup, then takes queued ids one at a time, re-reads each package, and rewrites the file when
 * a path is new or changed or the cache is dirty. The semaphore count follows the queue length so
 * the worker blocks only when the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Common
{
    public class PackageManagerAgent
    {
        private static readonly String FILENAME_CACHE = "packagemanager.cache";
        /// <summary>
        /// Looked up in each package's Privileges to set the privilege flag.
        /// </summary>
        private static readonly String PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";

        private class Info
        {
            public string path;
            public bool privilege;
            public Info(string path = "")
            {
                this.path = path;
            }
        };

        private static PackageManagerAgent instance = new PackageManagerAgent();
        /// <summary>
        /// Starts at zero with a maximum of 50. A Release beyond that throws; RequestCheck catches
        /// it after the id is already queued.
        /// </summary>
        private Semaphore sem = new Semaphore(0, 50);
        /// <summary>
        /// Set by m_Path when it adds an entry outside the worker, and cleared by m_Save.
        /// </summary>
        private bool dirty = false;
        private Dictionary<String, Info> dic = null;
        private List<String> listCache = new List<string>();

        /// <summary>
        /// Set by Finish or the finalizer and polled by the worker between waits.
        /// </summary>
        private bool escape = false;

        private PackageManagerAgent()
        {
            dic = new Dictionary<string, Info>();

            m_Load();

            using (var log = new CheckTime("PackageManagerAgent"))
            {
                // The instance is built by a static field initializer, so the worker starts on
                // first use of the type.
                Thread thread = new Thread(unused => m_Manage());
                thread.Start();
            }
        }

        ~PackageManagerAgent()
        {
            escape = true;
        }

        private void m_Manage()
        {
            FSThread.SetName("PkgMgrAgent");

            FSLogger.Debug("PackageManagerAgent m_Manage thread start");

            // Please the below sleep command.
            // We need heavy resource scheduling for sleeping this manage thread quickly.
            // Unless, we can suffer from a kind of freeze.
            long s = FSLogger.CurrentTime();
            // Startup delay: waits in steps of up to 20 seconds until CurrentTime has advanced 19
            // * 1000 * 1000 units. Releases from RequestCheck during this period use up semaphore
            // counts without ending the delay; only escape ends it early.
            do
            {
                sem.WaitOne(20 * 1000);
                if (escape)
                    break;
            } while ((FSLogger.CurrentTime() - s) < 19 * 1000 * 1000);

            while (!escape)
            {
                string packageId = "";
                int sleepTime = 1000;
                bool emptyList = false;
                lock (listCache)
                {
                    // Checks under the lock but waits outside it, so RequestCheck can queue ids
                    // and Release while the worker blocks.
                    if (listCache.Count == 0) emptyList = true;
                }
                if (emptyList)
                {
                    sem.WaitOne();
                }

                if (escape)
                    break;

                lock (listCache)
                {
                    if (listCache.Count > 0)
                    {
                        packageId = listCache[0];
                        listCache.RemoveAt(0);
                    }
                    // When items remain, the next pass sleeps 50 ms instead of 1000 ms, and
                    // WaitOne(0) takes back one count. Example: with three ids queued and a count
                    // of 3, taking one leaves two ids and a count of 2.
                    if (listCache.Count > 0)
                    {
                        sleepTime = 50;
                        // We have to make the semaphore count equal to the listCache.count
                        sem.WaitOne(0);
                    }
                }

                if (!string.IsNullOrEmpty(packageId))
                {
                    Package package = null;
                    try
                    {
                        package = PackageManager.GetPackage(packageId);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }

                    if (null != package)
                    {
                        lock (dic)
                        {
                            // A package not yet cached is added with its path and its privilege
                            // flag.
                            if (!dic.ContainsKey(packageId))
                            {
                                FSLogger.Debug(" Init " + packageId + " : " + package.RootPath);
                                // A new id gets its path and privilege flag, and the whole file is
                                // rewritten.
                                dic.Add(packageId, new Info(package.RootPath) { privilege = package.Privileges.Contains(PLATFORM_PRIVILEGE_NAME) });
                                m_Save();
                            }
                            else
                            {
                                // To ensure that RootPath is always right.
                                //because instatll method generate different path every time
                                if (package.RootPath != dic[packageId].path)
                                {
                                    FSLogger.Debug(" Change " + packageId + " : " + dic[packageId].path + " ->  " + package.RootPath);
                                    // Path and privilege are both refreshed from the package, then
                                    // saved.
                                    dic[packageId].path = package.RootPath;
                                    dic[packageId].privilege = package.Privileges.Contains(PLATFORM_PRIVILEGE_NAME);
                                    m_Save();
                                }
                                else
                                {
                                    // Entries that m_Path added end up here: same path, but dirty,
                                    // so the file is written.
                                    if (dirty)
                                    {
                                        m_Save();
                                    }
                                    else
                                    {
                                        FSLogger.Debug(" Nochange " + packageId + " : " + dic[packageId].path);
                                    }
                                }
                            }
                        }
                    }
                }


                // We need some heavy scheduling
                // Unless, we can suffer from a kind of freeze.
                Thread.Sleep(sleepTime);
            }

            FSLogger.Debug("PackageManagerAgent m_Manage thread terminated");
        }

        private void m_Load()
        {
            try
            {
                // File layout is one header line, then three lines per entry: id, path, and 1 or 0
                // for privilege.
                using (FSStreamReader db = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                {
                    // The header that m_Save writes as "1" is read and ignored.
                    string first = db.ReadLine();

                    while (!db.EndOfStream())
                    {
                        Info info = new Info("");
                        string id = db.ReadLine();
                        info.path = db.ReadLine();
                        // A parse error or a duplicate id stops the load, and entries read before
                        // it stay in the dictionary.
                        bool privilege = int.Parse(db.ReadLine()) == 1 ? true : false;
                        info.privilege = privilege;
                        dic.Add(id, info);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't read the PackageManagerCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
            }
        }

        /// <summary>
        /// Called by the worker while it holds the dic lock; Monitor locks are reentrant, so the
        /// inner lock succeeds.
        /// </summary>
        private void m_Save()
        {
            using (var log = new CheckTime("PackageManagerAgent Save"))
            {
                try
                {
                    using (FSStreamWriter db = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        db.WriteLine("1");
                        lock (dic)
                        {
                            foreach (KeyValuePair<string, Info> pair in dic)
                            {
                                db.WriteLine(pair.Key);
                                db.WriteLine(pair.Value.path);
                                db.WriteLine(pair.Value.privilege ? "1" : "0");
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't write the componentCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
                }
            }
            // Cleared even when the write failed, so a failed save is retried only when a later
            // entry triggers one.
            dirty = false;
        }

        public static PackageManagerAgent GetInstance()
        {
            return PackageManagerAgent.instance;
        }

        public void Finish()
        {
            escape = true;
            // Wakes the worker if it is blocked on an empty queue so it sees escape and exits.
            sem.Release();
        }

        /// <summary>
        /// Changes memory only; the file keeps the entry until the next save.
        /// </summary>
        public void Remove(string packageId)
        {
            lock (dic)
            {
                if (dic.ContainsKey(packageId))
                {
                    dic.Remove(packageId);
                }
            }
        }

        /// <summary>
        /// Returns "" when the lookup throws or finds no package, and leaves privilege unchanged in
        /// that case. The entry is added only if absent, but the returned path is always the
        /// freshly read one.
        /// </summary>
        private string m_Path(string packageId, ref bool privilege)
        {
            FSLogger.Debug("Check " + packageId);
            Package package = null;
            try
            {
                package = PackageManager.GetPackage(packageId);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            if (null == package)
                return "";
            Info info = new Info("");
            info.path = package.RootPath;
            privilege = info.privilege = package.Privileges.Contains(PLATFORM_PRIVILEGE_NAME);
            lock (dic)
            {
                if (!dic.ContainsKey(packageId))
                {
                    dic.Add(packageId, info);
                    dirty = true;
                    RequestCheck(packageId);
                }
            }
            return info.path;
        }

        /// <summary>
        /// The application of the package that carries the metadata key, else its first one; null
        /// when the package has none. A package's id need not be one of its application ids.
        /// </summary>
        public static ApplicationInfo Application(string packageId, string metadataKey)
        {
            var apps = PackageManager.GetPackage(packageId)?.GetApplications()?.ToList();
            return apps?.FirstOrDefault(a => a.Metadata != null && a.Metadata.ContainsKey(metadataKey)) ?? apps?.FirstOrDefault();
        }

        public string Path(string packageId)
        {
            bool privilege = false;
            // Discards the privilege flag.
            return Path(packageId, ref privilege);
        }

        // return value must be check
        public string Path(string packageId, ref bool privilege)
        {
            string path = "";
            lock (dic)
            {
                if (dic.ContainsKey(packageId))
                {
                    FSLogger.Debug("Contain " + packageId);
                    path = dic[packageId].path;
                    privilege = dic[packageId].privilege;
                }
            }
            // An empty cached path counts as a miss and goes to m_Path. A hit is returned as
            // cached and queued so the worker can correct it later.
            if (!string.IsNullOrEmpty(path))
            {
                RequestCheck(packageId);
                return path;
            }
            return m_Path(packageId, ref privilege);
        }

        /// <summary>
        /// An id already queued is not added again, and no extra count is released for it; the
        /// result is always true.
        /// </summary>
        private bool RequestCheck(string packageId)
        {
            try
            {
                lock (listCache)
                {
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
    }
}
