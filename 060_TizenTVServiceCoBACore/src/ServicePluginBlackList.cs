/*
 * Keeps a set of plugin store ids, each paired with a long file time, and saves it to a text file
 * under DB.PATH_DATA. The set is read once when the singleton is built. Each Add or Remove that
 * changes it rewrites the whole file at once. Every public member locks the dictionary, so reads
 * and updates from several threads are serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ServicePluginBlacklist : Singleton<ServicePluginBlacklist>
    {
        /// <summary>
        /// File name appended to DB.PATH_DATA to form the full path for both load and save.
        /// </summary>
        private const string BLACK_LIST_FILE = ".servicePluginBlacklist";

        /// <summary>
        /// Store id mapped to the file time given when it was added.
        /// </summary>
        private Dictionary<string, long> blacklist = new Dictionary<string, long>();

        private ServicePluginBlacklist()
        {
            LoadBlacklist();
        }

        /// <summary>
        /// Returns a new list, so later changes to the blacklist do not show up in a list already
        /// handed out.
        /// </summary>
        public List<string> BlackList()
        {
            lock (blacklist)
            {
                return blacklist.Keys.ToList<string>();
            }
        }

        public bool InBlacklist(string storeId)
        {
            lock (blacklist)
            {
                return blacklist.ContainsKey(storeId);
            }
        }

        /// <summary>
        /// Returns 0 for an id that is not listed, which cannot be told apart from an entry stored
        /// with a file time of 0.
        /// </summary>
        public long PluginFileTime(string storeId)
        {
            lock (blacklist)
            {
                // InBlacklist takes the same lock again; this works because the C# lock is
                // reentrant.
                if (InBlacklist(storeId) == true)
                {
                    return blacklist[storeId];
                }
                return 0;
            }
        }

        public void AddBlacklist(string storeId, long filetime)
        {
            lock (blacklist)
            {
                FSLogger.Debug(string.Format("Add Blacklist {0} / {1}", storeId, filetime));

                // A duplicate id is only logged: the first stored file time is kept and the file
                // is not rewritten.
                if (InBlacklist(storeId) == false)
                {
                    blacklist.Add(storeId, filetime);
                    SaveBlacklist();
                }
                else
                {
                    FSLogger.Debug(storeId + " already in Blacklist");
                }
            }
        }

        public void RemoveBlacklist(string storeId)
        {
            lock (blacklist)
            {
                FSLogger.Debug("Remove Blacklist " + storeId);
                
                if (InBlacklist(storeId) == true)
                {
                    blacklist.Remove(storeId);
                    // The file is rewritten only when an entry was actually removed.
                    SaveBlacklist();
                }
                else
                {
                    FSLogger.Debug(storeId + " not exist in Blacklist");
                }
            }
        }

        /// <summary>
        /// Reads a count line and then that many "storeId&lt;TAB&gt;filetime" lines. For example,
        /// the lines "2", "a\t100" and "b\t200" give two entries. The method is called only from
        /// the constructor, so it runs before the instance is shared, without taking the lock.
        /// </summary>
        private void LoadBlacklist()
        {
            try
            {
                using (var check = new CheckTime("LoadBlacklist"))
                {
                    // Starts from an empty set, so an unparsable or failing file leaves only the
                    // entries read before the problem.
                    blacklist.Clear();

                    var file = DB.PATH_DATA + BLACK_LIST_FILE;

                    if (FSFile.Exists(file) == false)
                    {
                        FSLogger.Debug("nothing to load");
                        return;
                    }

                    using (var fs = new FSStreamReader(file))
                    {
                        var str_count = fs.ReadLine();
                        int data_count;
                        if (int.TryParse(str_count, out data_count) == false)
                        {
                            FSLogger.Debug("Cannot parse DATA Count ---> return!!!");
                            // An unreadable count line leaves the blacklist empty.
                            return;
                        }

                        FSLogger.Debug(string.Format("Blacklist entries: {0}", data_count));

                        for (int i = 0; i < data_count; i++)
                        {
                            var str = fs.ReadLine();

                            if (string.IsNullOrEmpty(str))
                            {
                                FSLogger.Debug("entry is null or empty");
                                // Blank lines still use up one of the counted entries, so a file
                                // with blank lines yields fewer entries than its count.
                                continue;
                            }

                            var split = str.Split('\t');

                            // A line with no tab, a non-numeric time or a repeated id throws here,
                            // and the catch below stops loading, keeping the entries already
                            // added.
                            blacklist.Add(split[0], Convert.ToInt64(split[1]));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }
        }

        /// <summary>
        /// Called from AddBlacklist and RemoveBlacklist while they hold the lock. It writes the
        /// same count-then-tab-separated layout that LoadBlacklist reads.
        /// </summary>
        private void SaveBlacklist()
        {
            try
            {

                FSLogger.Debug(string.Format("Blacklist count : {0}", blacklist.Count));
                using (var check = new CheckTime("SaveBlacklist"))
                {
                    using (var fs = new FSStreamWriter(DB.PATH_DATA + BLACK_LIST_FILE))
                    {
                        fs.WriteLine(blacklist.Count.ToString());

                        foreach (var entry in blacklist)
                        {
                            fs.WriteLine(entry.Key + "\t" + entry.Value.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failed write is only logged; the change stays in memory but can be lost on the
                // next load.
                FSLogger.Error("Exception : " + e.Message);
            }
        }
    }
}
