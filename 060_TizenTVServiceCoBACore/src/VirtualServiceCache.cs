/*
 * Keeps one integer count in memory and in the file DB.PATH_DATA + ".virtualCountCache"; the
 * private constructor loads it once, and every UpdateCache call rewrites it.
 */
using Tizen.TV.Service.CoBA.Common;
using System;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class VirtualServiceCache : Singleton<VirtualServiceCache>
    {
        private const string VIRTUARL_SERVICE_CACHE = ".virtualCountCache";
        private int lastCount;

        private VirtualServiceCache()
        {
            lastCount = 0;

            LoadCacheFile();
        }

        private void LoadCacheFile()
        {
            try
            {
                string fileData;
                using (var fileStream = new FSStreamReader(DB.PATH_DATA + VIRTUARL_SERVICE_CACHE))
                {
                    // Only the first line is read; an empty file or non-numeric text fails
                    // TryParse, which sets lastCount to 0.
                    fileData = fileStream.ReadLine();
                    if (!Int32.TryParse(fileData, out lastCount))
                        FSLogger.Error("Cannot parse Count");
                }
            }
            catch (Exception e)
            {
                // A missing or unreadable file leaves the constructor's value of 0.
                FSLogger.Error("Can't read CacheFile. " + e.Message);
            }
        }

        public int GetLastCount()
        {
            return this.lastCount;
        }

        public void UpdateCache(int changedValue)
        {
            FSLogger.Debug(string.Format("lastCount {0}, changedValue {1}", lastCount, changedValue));

            // Memory is updated before the write, so a failed save still leaves the new value for
            // GetLastCount.
            lastCount = changedValue;
            try
            {
                using (var fileStream = new FSStreamWriter(Common.DB.PATH_DATA + VIRTUARL_SERVICE_CACHE))
                {
                    fileStream.WriteLine(changedValue.ToString());
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't save virtual service count cache. Exception " + e.Message);
            }
        }
    }
}
