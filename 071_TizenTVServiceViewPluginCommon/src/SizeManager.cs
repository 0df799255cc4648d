/*
 * Caches image width and height per URL in memory and persists the cache to a one-line file under
 * DB.PATH_DATA. The line holds a two-digit group number followed by the JSON of the dictionary.
 * Each entry records the group that was current when it was added; the group advances every 100
 * new entries and wraps after 16. When the cache holds 1600 entries, up to 100 entries of the
 * group about to be reused are evicted. Every SetSize restarts a 60-second timer, so the file is
 * written once changes pause, and the finalizer writes it once more.
 */
using System;
using System.IO;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class SizeManager
    {
        public class Size
        {
            /// <summary>
            /// These public fields, including group, are what the JSON line stores for each URL.
            /// </summary>
            public int width;
            public int height;
            public int group;
            public Size(int w, int h, int g)
            {
                group = g;
                width = w;
                height = h;
            }
        }
        private static readonly string filename = ".imageSize";
        private static readonly int maxItemIndex = 100;
        private static readonly int maxGruopIndex = 16;
        /// <summary>
        /// 100 items times 16 groups caps the cache at 1600 entries.
        /// </summary>
        private static readonly int totalCount = maxItemIndex * maxGruopIndex;

        private Timer saveTimer = null;
        private int currentGroup = 0;
        private Dictionary<string, Size> dictionary = new Dictionary<string, Size>();

        private static SizeManager instance = null;

        protected SizeManager()
        {
            // Loads the saved cache before the save timer exists, so loading never schedules a
            // save.
            LoadData();
            if (saveTimer == null)
            {
                saveTimer = new Timer(60000);
                saveTimer.Tick += SaveTimerTick;
            }
        }

        ~SizeManager()
        {
            if (saveTimer != null)
            {
                saveTimer.Stop();
                saveTimer.Tick -= SaveTimerTick;
                saveTimer.Dispose();
            }
            SaveData();
        }

        protected void LoadData()
        {
            FSLogger.Debug("LoadData");
            FileInfo fileInfo = new FileInfo(DB.PATH_DATA + filename);

            try
            {
                using (FileStream fileStream = fileInfo.Open(FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        var line = reader.ReadLine();
                        // The first two characters hold the group written by SaveData with "D2",
                        // for example "03".
                        var firstLine = line.Substring(0, 2);
                        currentGroup = int.Parse(firstLine);

                        var nextLine = line.Substring(2);
                        var fileDictionary = JsonConvert.DeserializeObject<Dictionary<string, Size>>(nextLine);
                        // A JSON body of "null" leaves the existing empty dictionary in place.
                        if (fileDictionary != null)
                        {
                            dictionary = fileDictionary;
                        }
                        FSLogger.Debug($"CurrentGroup : {currentGroup}w, dictionary.count : {dictionary.Count}");
                    }
                }
            }
            catch (Exception e)
            {
                // A missing file makes ReadLine return null and throw, so any load failure,
                // including a bad JSON body, restarts at group 0. The dictionary is replaced only
                // if deserialisation succeeded.
                currentGroup = 0;
                FSLogger.Debug("File not found : "+e.Message);
            }
        }

        protected void SaveData()
        {
            FileInfo fi = new FileInfo(DB.PATH_DATA + filename);
            // The old file is deleted first because FileMode.OpenOrCreate does not truncate, and a
            // shorter new line would otherwise leave old bytes behind.
            fi.Delete();
            using (FileStream fs = fi.Open(FileMode.OpenOrCreate))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    // The group is at most 15, so "D2" always yields the two characters that
                    // LoadData reads back.
                    string line = currentGroup.ToString("D2") + JsonConvert.SerializeObject((dictionary));
                    FSLogger.Debug($"currentGroup.ToString() : {currentGroup.ToString("D2")}, dictionary.count {dictionary.Count}");
                    sw.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Reads the cache only and never analyses the file; a miss returns false with both sizes
        /// -1.
        /// </summary>
        public bool GetSize(string url, out int width, out int height)
        {
            if (!dictionary.ContainsKey(url))
            {
                width = -1;
                height = -1;
                return false;
            }

            Size size = dictionary[url];
            width = size.width;
            height = size.height;
            return true;
        }

        public void SetSize(string url, int width, int height)
        {
            if (saveTimer != null)
            {
                if (saveTimer.IsRunning())
                {
                    // Stopping here and starting again at the end restarts the 60-second countdown
                    // on every change.
                    saveTimer.Stop();
                }
            }

            if (!dictionary.ContainsKey(url))
            {
                int currentCount = dictionary.Count;

                // Crossing each multiple of 100 on insert moves to the next group, so roughly 100
                // entries share a group. For example, the 101st new URL is the first in group 1.
                if (currentCount % maxItemIndex == 0 && currentCount != 0)
                {
                    currentGroup = (currentGroup + 1) % maxGruopIndex;

                    // At 1600 entries, after the group moves from 15 to 0, up to 100 entries
                    // tagged 0 are removed, leaving 1500. The new URL joins group 0, and group 1
                    // is evicted the next time the count reaches 1600.
                    if(currentCount == totalCount)
                    {
                        int count = 0;
                        List<string> keys = new List<string>();
                        foreach (KeyValuePair<string, Size> kv in dictionary)
                        {
                            if (kv.Value.group == currentGroup)
                            {
                                keys.Add(kv.Key);
                                ++count;
                                if(count == maxItemIndex)
                                {
                                    break;
                                }
                            }

                        }

                        if (keys.Count > 0)
                        {
                            foreach (string key in keys)
                            {
                                dictionary.Remove(key);
                            }
                        }

                        FSLogger.Debug($"Remove (Gruop({currentGroup}), Item({count}))");
                    }
                }

                // If eviction freed nothing, because the reused group had no entries, the whole
                // cache is cleared and grouping restarts at 0.
                if (dictionary.Count >= totalCount)
                {
                    FSLogger.Debug($"Dictionary OverFlow !!!");
                    dictionary.Clear();
                    currentGroup = 0;
                }

                Size s = new Size(width, height, currentGroup);
                dictionary[url] = s;
                FSLogger.Debug($"Add (group : {currentGroup}){url}");
            }
            else
            {
                // An existing URL keeps its original group, so updates do not protect it from
                // eviction.
                dictionary[url].width = width;
                dictionary[url].height = height;
                FSLogger.Debug($"Update (group : {currentGroup}){url}");
            }

            if (saveTimer != null)
            {
                saveTimer.Start();
            }
        }

        /// <summary>
        /// Caches the outcome of reading the file. A recognised image stores its size; an
        /// unrecognised format stores -2 x -2; a missing file or directory stores -1 x -1. Any
        /// other exception caches nothing, so the next lookup tries again.
        /// </summary>
        public bool AnalyzeImageSize(string url)
        {
            int width = 0;
            int height = 0;

            try
            {
                if (ImageInfo.GetImageSize(url, out width, out height))
                {
                    SetSize(url, width, height);
                    return true;
                }
                else
                {
                    SetSize(url, -2, -2);
                    FSLogger.Error("Failed to analyze image size for " + url);
                }
            }
            catch (DirectoryNotFoundException e)
            {
                SetSize(url, -1, -1);
                FSLogger.Error("Failed to analyze image size for " + url + ": " + e);
            }
            catch (FileNotFoundException e)
            {
                SetSize(url, -1, -1);
                FSLogger.Error("Failed to analyze image size for " + url + ": " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Analyses the file only on a cache miss. Cached failure markers count as hits, so this
        /// returns true with -1 or -2 sizes for files that could not be read.
        /// </summary>
        public bool GetImageSize(string url, out int width, out int height)
        {
            if (!dictionary.ContainsKey(url))
            {
                AnalyzeImageSize(url);
            }

            if (dictionary.ContainsKey(url))
            {
                width = dictionary[url].width;
                height = dictionary[url].height;
                FSLogger.Debug($"GetImageSize {url} : {width}X{height}");
                return true;
            }
            else
            {
                // Reached only when analysis threw an unexpected exception and nothing was cached.
                width = height = 0;
                return false;
            }
        }

        /// <summary>
        /// Writes the cache, then returns false, which the NUI Timer treats as a request not to
        /// tick again until the next Start.
        /// </summary>
        private bool SaveTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Debug("saveData");
            SaveData();
            return false;
        }

        /// <summary>
        /// Lazily creates the single instance, which loads the saved cache from disk on first use.
        /// </summary>
        public static SizeManager GetInstance()
        {
            if (instance == null)
            {
                instance = new SizeManager();
            }
            return instance;
        }
    }
}
