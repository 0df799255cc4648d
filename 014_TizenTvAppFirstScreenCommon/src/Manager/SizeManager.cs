/*
 * Caches image width and height per path in a singleton dictionary, which LoadData and SaveData
 * read from and write to a one-line JSON file under DB.PATH_DATA. GetImageSize serves cached
 * entries. On a miss it has ImageInfo read the file and stores the result, including negative
 * sentinel sizes for failures, so later calls do not read a failed file again. SetSize limits
 * growth by dropping old entries once more than 150 are held.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    public class SizeManager
    {
        private Dictionary< string, Size> dictionary = new Dictionary<string, Size>();
        /// <summary>
        /// Expects the whole map on the first line; any failure, including a missing file, is
        /// logged and leaves the current dictionary in place.
        /// </summary>
        protected void LoadData()
        {
            FileInfo f = new FileInfo(DB.PATH_DATA + filename);
            try
            {
                using (FileStream fileStream = f.Open(FileMode.Open))
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    string buf = reader.ReadLine();
                    dictionary = JsonConvert.DeserializeObject<Dictionary<string, Size>>(buf);
                }
            }
            catch (global::System.Exception e)
            {
                Logger.Debug("File not found : " + e.Message);
            }
        }
        /// <summary>
        /// Deleting first makes OpenOrCreate start from an empty file, so no bytes of a longer
        /// earlier version remain after the new text.
        /// </summary>
        protected void SaveData()
        {
            FileInfo f = new FileInfo(DB.PATH_DATA + filename);
            f.Delete();
            using (FileStream fileStream = f.Open(FileMode.OpenOrCreate))
            using (StreamWriter writer = new StreamWriter(fileStream))
            {
                string buf = JsonConvert.SerializeObject(dictionary);
                writer.WriteLine(buf);
            }
        }
        static readonly string filename = ".imageSize";
        public class Size
        {
            public int width;
            public int height;
            /// <summary>
            /// Set only at creation; SetSize updates to width and height leave it unchanged, so an
            /// entry's age counts from when its path was first stored.
            /// </summary>
            public long tick = 0;

            public Size(int w, int h)
            {
                tick = Logger.CurrentTime();
                width = w;
                height = h;
            }
        }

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

        public void SetSize(string url, int width, int height) {
            if (!dictionary.ContainsKey(url)) {

                // Eviction runs only when a new key is added to a map holding more than 150
                // entries. It removes entries older than 60000 CurrentTime units and, if there are
                // none, retries with 40000 and then 20000. Example: if every entry is younger than
                // 20000 units, three passes remove nothing, deletingTime reaches 0 and the map
                // grows to 152.
                if (dictionary.Count > 150)
                {
                    int deletingTime = 60;
                    List<string> removeList = new List<string>();
                    do
                    {
                        foreach (var item in dictionary)
                        {
                            if (item.Value.tick < (Logger.CurrentTime() - (1000 * deletingTime)))
                            {
                                removeList.Add(item.Key);
                            }
                        }
                        deletingTime -= 20;
                    } while (removeList.Count == 0 && deletingTime > 0);
                    if (removeList.Count > 0)
                    {
                        foreach(var key in removeList)
                        {
                            dictionary.Remove(key);
                        }
                    }
                }
                Size newsize = new Size(width, height);
                dictionary[url] = newsize;
            }
            else
            {
                Size size = dictionary[url];
                size.width = width;
                size.height = height;
            }
        }
        public bool AnalyzeImageSize(string url)
        {
            int width = 0, height = 0;
            try
            {
                if (ImageInfo.GetImageSize(url, out width, out height))
                {
                    SetSize(url, width, height);
                    return true;
                }
                else
                {
                    // -2 by -2 marks a file that was read but not recognised as PNG or JPEG.
                    SetSize(url, -2, -2);
                    Logger.Error("Failed to analyze image size for " + url);
                }
            }
            catch (global::System.IO.DirectoryNotFoundException e)
            {
                // -1 by -1 marks a missing file or directory; other exceptions store nothing, so
                // the next GetImageSize tries again.
                SetSize(url, -1, -1);
                Logger.Error("Failed to analyze image size for " + url + ": " + e);
            }
            catch (global::System.IO.FileNotFoundException e)
            {
                SetSize(url, -1, -1);
                Logger.Error("Failed to analyze image size for " + url + ": " + e);
            }
            catch (global::System.Exception e)
            {
                Logger.Exception(e);
            }
            return false;
        }


        # region "public implementation"
        /// <summary>
        /// Returns true whenever an entry exists, even one holding the -1 or -2 sentinels, so
        /// callers must check for negative sizes; it returns false with 0 by 0 only when analysis
        /// stored nothing.
        /// </summary>
        public bool GetImageSize(string url, out int width, out int height)
        {
            if (!dictionary.ContainsKey(url))
            {
                AnalyzeImageSize(url);
            }
            if (dictionary.ContainsKey(url))
            {
                Size size = dictionary[url];
                width = size.width;
                height = size.height;
                Logger.Debug($"GetImageSize {url} : {width}X{height}");
                return true;
            }
            width = height = 0;
            return false;
        }

        static SizeManager instance = null;
        /// <summary>
        /// Created on the first call; the protected constructor keeps other classes, apart from
        /// subclasses, from making further instances.
        /// </summary>
        public static SizeManager GetInstance()
        {
            if (instance == null)
            {
                instance = new SizeManager();
            }
            return instance;
        }
        protected SizeManager() { }
        #endregion
    }
}
