/*
 * Keeps the clock component's in-memory state in one static ClockSubItem and stores the ordered
 * list of clock ids to show as a JSON array file. Init must run first: it creates the queue and
 * dictionaries, then loads the show list from disk or falls back to CheckPreinstall. Each queue
 * change through AddClockShowQueue, AddClockShowQueueForPreinstall or SetClockShowQueue rewrites
 * the whole file, capped at MAX_LAYERLIST ids. The per-storeId dictionaries for content, mobile
 * commands and preview images live only in memory, and setting a key again replaces its value.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
namespace Tizen.Tv.App.CoBA.Components.Clock
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.Service.CoBA.Common;
    /// <summary>
    /// Holds all state DataManager keeps; every field starts null and is only created by
    /// DataManager.Init.
    /// </summary>
    public class ClockSubItem
    {
        /// <summary>
        /// Ordered clock ids; AddClockShowQueue puts the newest first, and every queue setter
        /// mirrors the list to FILE_CLOCK_SHOW_LIST.
        /// </summary>
        public List<string> clockShowQueue;
        public Dictionary<string, string> subItemsJsonDic;
        public Dictionary<string, string> requestedContent;          //key : storeId value : content json
        public Dictionary<string, string> requestedMobileCommand;    //key : storeId value : content json
        public Dictionary<string, string> previewImageUrl;           //key : storeId value : image url
        public Dictionary<string, string> previewImageFilePath;      //key : storeId value : image file path
    }

    public class DataManager : Singleton<DataManager>
    {
        /// <summary>
        /// Static, so every DataManager instance shares it; it stays null until Init runs, and any
        /// accessor called before that throws NullReferenceException.
        /// </summary>
        private static ClockSubItem clockSubItem;

        /// <summary>
        /// Empty, because the state lives in the static clockSubItem that Init sets up.
        /// </summary>
        public DataManager()
        {
        }

        public void Init()
        {
            FSLogger.Info("Init");
            // A new ClockSubItem discards all earlier state, so a second Init clears the
            // dictionaries and reloads the queue from the file.
            clockSubItem = new ClockSubItem();
            clockSubItem.clockShowQueue = new List<string>();
            clockSubItem.subItemsJsonDic = new Dictionary<string, string>();
            clockSubItem.requestedContent = new Dictionary<string, string>();
            clockSubItem.requestedMobileCommand = new Dictionary<string, string>();
            clockSubItem.previewImageUrl = new Dictionary<string, string>();
            clockSubItem.previewImageFilePath = new Dictionary<string, string>();

            List<string> resList;

            // A show list file that exists but cannot be parsed returns false, so it falls back to
            // the default face like a missing file.
            if (ReadFileShowList(out resList))
            {
                // Entries are copied as read, without the MAX_LAYERLIST cap or duplicate removal
                // that the queue setters apply.
                foreach (string str in resList)
                {
                    clockSubItem.clockShowQueue.Add(str);
                }
            }
            else
            {
                // Reached when the show list file is missing or cannot be parsed, so a list
                // holding just the default face is written.
                CheckPreinstall();
            }
        }

        public Dictionary<string, string> GetSubitemsJsonDic()
        {
            // Returns the live dictionary, not a copy, so a caller's changes show up here as well.
            return clockSubItem.subItemsJsonDic;
        }

        public void SetSubitemsJsonDic(Dictionary<string, string> subItemsJsonDic)
        {
            // Stores the caller's reference as is, including null, which later callers of
            // GetSubitemsJsonDic would then receive.
            clockSubItem.subItemsJsonDic = subItemsJsonDic;
        }

        public string GetRequestedContent(string storeId)
        {
            // Returns null for an unknown storeId, so a stored null value and a missing entry look
            // the same; a null storeId makes TryGetValue throw ArgumentNullException.
            string requestedContent;
            if (clockSubItem.requestedContent.TryGetValue(storeId, out requestedContent))
            {
                return requestedContent;
            }
            return null;
        }

        public void SetRequestedContent(string storeId, string contentInfo)
        {
            // Inserts or overwrites the entry for storeId and logs when an earlier value is
            // replaced; the three setters below follow the same upsert pattern.
            string requestedContent;
            if (clockSubItem.requestedContent.TryGetValue(storeId, out requestedContent))
            {
                FSLogger.Info("already saved " + storeId + ", it will be replaced");
                clockSubItem.requestedContent[storeId] = contentInfo;
            }
            else
            {
                clockSubItem.requestedContent.Add(storeId, contentInfo);
            }
        }

        public string GetRequestedMobileCommand(string storeId)
        {
            string requestedMobileCommand;
            if (clockSubItem.requestedMobileCommand.TryGetValue(storeId, out requestedMobileCommand))
            {
                return requestedMobileCommand;
            }
            return null;
        }

        public void SetRequestedMobileCommand(string storeId, string mobileCommand)
        {
            string requestedMobileCommand;
            if (clockSubItem.requestedMobileCommand.TryGetValue(storeId, out requestedMobileCommand))
            {
                FSLogger.Info("already saved " + storeId + ", it will be replaced");
                clockSubItem.requestedMobileCommand[storeId] = mobileCommand;
            }
            else
            {
                clockSubItem.requestedMobileCommand.Add(storeId, mobileCommand);
            }
        }

        public string GetPreviewImageUrl(string storeId)
        {
            string previewImageUrl;
            if (clockSubItem.previewImageUrl.TryGetValue(storeId, out previewImageUrl))
            {
                return previewImageUrl;
            }
            return null;
        }

        public void SetPreviewImageUrl(string storeId, string previewImageUrl)
        {
            string usePreviewImageUrl;
            // The looked-up value only decides between overwrite and Add; the new URL is stored
            // either way.
            if (clockSubItem.previewImageUrl.TryGetValue(storeId, out usePreviewImageUrl))
            {
                FSLogger.Info("already saved " + storeId + ", it will be replaced");
                clockSubItem.previewImageUrl[storeId] = previewImageUrl;
            }
            else
            {
                clockSubItem.previewImageUrl.Add(storeId, previewImageUrl);
            }
        }

        public string GetPreviewImageFilePath(string storeId)
        {
            string previewImageFilePath;
            if (clockSubItem.previewImageFilePath.TryGetValue(storeId, out previewImageFilePath))
            {
                return previewImageFilePath;
            }
            return null;
        }

        public void SetPreviewImageFilePath(string storeId, string previewImageFilePath)
        {
            // Only the text of the path is recorded per storeId; no check is made that the file
            // exists.
            string usePreviewImageFilePath;
            if (clockSubItem.previewImageFilePath.TryGetValue(storeId, out usePreviewImageFilePath))
            {
                FSLogger.Info("already saved " + storeId + ", it will be replaced");
                clockSubItem.previewImageFilePath[storeId] = previewImageFilePath;
            }
            else
            {
                clockSubItem.previewImageFilePath.Add(storeId, previewImageFilePath);
            }
        }

        public bool CheckPreinstall()
        {
            // Looks for a subdirectory named DEFAULT_CLOCK_ID under WAS_PREINSTALL_PATH. Directory
            // names are unique, so at most one match is added. An error while listing is logged
            // and treated as no match. The list then replaces the show queue and is written to
            // disk, and true is returned in every case.
            FSLogger.Info("CheckPreinstall");
            List<string> ReadClockSubitemsList = new List<string>();

            try
            {
                if (Directory.Exists(Globals.WAS_PREINSTALL_PATH))
                {
                    FSLogger.Info("CheckPreinstall exists Globals.WAS_PREINSTALL_PATH: " + Globals.WAS_PREINSTALL_PATH);
                    DirectoryInfo di = new DirectoryInfo(Globals.WAS_PREINSTALL_PATH);
                    FSLogger.Info(string.Format("CheckPreinstall di.GetDirectories().Length: {0}", di.GetDirectories().Length));
                    foreach (DirectoryInfo item in di.GetDirectories())
                    {
                        FSLogger.Info("CheckPreinstall item: " + item.Name);
                        if (Globals.DEFAULT_CLOCK_ID == item.Name)
                        {
                            ReadClockSubitemsList.Add(item.Name);
                        }
                    }
                }

            }
            catch(Exception ex)
            {
                FSLogger.Error(ex.Message);
            }

            FSLogger.Info(string.Format("CheckPreinstall clockShowQueue count: {0}", ReadClockSubitemsList.Count));
            // Reached when the preinstall folder is absent, holds no matching directory, or
            // listing it threw.
            if(ReadClockSubitemsList.Count <= 0)
            {
                ReadClockSubitemsList.Add(Globals.DEFAULT_CLOCK_ID);
                FSLogger.Info("add default clock id");
            }
            // SetClockShowQueue also writes FILE_CLOCK_SHOW_LIST, so the fallback list is on disk
            // for the next Init.
            SetClockShowQueue(ReadClockSubitemsList);

            return true;
        }

        public void AddClockShowQueue(string clockId)
        {
            // Moves or inserts clockId at the front, so the queue runs from most recent to oldest.
            // With ten ids A..J, adding K gives K,A..J (11 entries) and J is dropped. Adding C
            // takes C out of index 2 and puts it first, keeping ten.
            FSLogger.Info("AddClockShowQueue clockId: " + clockId);
            foreach (string sameItem in clockSubItem.clockShowQueue)
            {
                if (sameItem == clockId)
                {
                    FSLogger.Info(string.Format("same id item index: {0}", clockSubItem.clockShowQueue.IndexOf(sameItem)));
                    // Removing inside the foreach only works because break leaves the loop at
                    // once; continuing would make the enumerator throw InvalidOperationException.
                    clockSubItem.clockShowQueue.RemoveAt(clockSubItem.clockShowQueue.IndexOf(sameItem));
                    break;
                }
            }
            clockSubItem.clockShowQueue.Insert(0, clockId);

            if (clockSubItem.clockShowQueue.Count > Globals.MAX_LAYERLIST)
            {
                // Only one entry is trimmed, the oldest one at the end.
                clockSubItem.clockShowQueue.RemoveAt(clockSubItem.clockShowQueue.Count - 1);
                FSLogger.Info("last item index remove done");
            }

            foreach (string item in clockSubItem.clockShowQueue)
            {
                FSLogger.Info("AddClockShowQueue item: " + item);
            }
            
            WriteFileShowList(clockSubItem.clockShowQueue);
        }

        public void SetClockShowQueue(List<string> list)
        {
            // Replaces the queue with the leading entries of list and writes it out. The cut uses
            // list.IndexOf, the first position of each value. For example, with 12 distinct ids
            // the items at 0..9 are kept and the loop stops at the id at index 10.
            clockSubItem.clockShowQueue.Clear();
            foreach (string item in list)
            {
                if(list.IndexOf(item) >= Globals.MAX_LAYERLIST)
                {
                    break;
                }
                clockSubItem.clockShowQueue.Add(item);
                FSLogger.Info("SetClockShowQueue item: " + item);
            }
            FSLogger.Info(string.Format("SetClockShowQueue clockShowQueue count: {0}", clockSubItem.clockShowQueue.Count));
            WriteFileShowList(clockSubItem.clockShowQueue);
        }

        /// <summary>
        /// preinstall only call this method
        /// other use AddClockShowQueue.
        /// </summary>
        public void AddClockShowQueueForPreinstall(string clockId)
        {
            // Unlike AddClockShowQueue, this appends the id at the end, behind the ids already
            // queued; an existing copy is moved rather than duplicated.
            FSLogger.Info("AddClockShowQueue clockId: " + clockId);
            foreach (string sameItem in clockSubItem.clockShowQueue)
            {
                if (sameItem == clockId)
                {
                    FSLogger.Info(string.Format("same id item index: {0}", clockSubItem.clockShowQueue.IndexOf(sameItem)));
                    clockSubItem.clockShowQueue.RemoveAt(clockSubItem.clockShowQueue.IndexOf(sameItem));
                    break;
                }
            }
            clockSubItem.clockShowQueue.Add(clockId);
            FSLogger.Info("add item last index " + clockId);

            if (clockSubItem.clockShowQueue.Count > Globals.MAX_LAYERLIST)
            {
                clockSubItem.clockShowQueue.RemoveAt(clockSubItem.clockShowQueue.Count - 1);
                FSLogger.Info("last item index remove done");
            }

            foreach (string item in clockSubItem.clockShowQueue)
            {
                FSLogger.Info("AddClockShowQueue item: " + item);
            }

            WriteFileShowList(clockSubItem.clockShowQueue);
        }

        public List<string> GetClockShowQueue()
        {
            // Returns the live list; a caller's edits are not written to the file until one of the
            // queue setters runs.
            return clockSubItem.clockShowQueue;
        }


        /// <summary>
        /// json파일에 closkshowlist의 해당하는 큐를 저장한다. 
        /// 파일위치: FILE_CLOCK_SHOW_LIST
        /// </summary>
        public bool WriteFileShowList(List<string> list)
        {
            FSLogger.Info("WriteFileShowList");
            try
            {
                JArray subitemsjarr = new JArray();

                foreach (string item in list)
                {
                    subitemsjarr.Add(item);
                }

                string jsonObject = subitemsjarr.ToString();
                FSLogger.Info("WriteFileShowList json: " + jsonObject);
                // Replaces the whole file with an indented JSON array of the ids; a failure is
                // only logged, and true is still returned.
                File.WriteAllText(Globals.FILE_CLOCK_SHOW_LIST, jsonObject);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// 저장되어있는 json파일을 읽어서 리턴한다.
        /// </summary>
        public bool ReadFileShowList(out List<string> resList)
        {
            // Returns false when the file is missing or its text does not parse as a JSON array;
            // resList is then empty, because parsing finishes before any item is added.
            FSLogger.Info("ReadFileShowList");
            resList = new List<string>();
            try
            {
                if (!File.Exists(Globals.FILE_CLOCK_SHOW_LIST))
                {
                    FSLogger.Error("FILE_CLOCK_SHOW_LIST file not exists");
                    return false;
                }

                JArray subitemsjarr = JArray.Parse(File.ReadAllText(Globals.FILE_CLOCK_SHOW_LIST));

                foreach (var item in subitemsjarr)
                {
                    // For string entries ToString yields the bare text without JSON quotes.
                    resList.Add(item.ToString());
                    FSLogger.Info("ReadFileShowList item: " + item.ToString());
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.Message);
                return false;
            }

            FSLogger.Info(string.Format("ReadFileShowList item count: {0}", resList.Count));
            return true;
        }

        public bool WriteFileInstalledList(List<string> list)
        {
            // Same write as WriteFileShowList but to FILE_CLOCK_INSTALLED_LIST; it also returns
            // true when the write throws.
            FSLogger.Info("WriteFileInstalledList");
            try
            {
                JArray subitemsjarr = new JArray();

                foreach (string item in list)
                {
                    subitemsjarr.Add(item);
                }

                string jsonObject = subitemsjarr.ToString();
                FSLogger.Info("WriteFileInstalledList json: " + jsonObject);
                File.WriteAllText(Globals.FILE_CLOCK_INSTALLED_LIST, jsonObject);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Returns false only when the file is missing.
        /// </summary>
        public bool ReadFileInstalledList(out List<string> resList)
        {
            FSLogger.Info("ReadFileInstalledList");
            resList = new List<string>();
            try
            {
                if (!File.Exists(Globals.FILE_CLOCK_INSTALLED_LIST))
                {
                    FSLogger.Error("FILE_CLOCK_SUBITEMS_LIST file not exists");
                    return false;
                }

                JArray subitemsjarr = JArray.Parse(File.ReadAllText(Globals.FILE_CLOCK_INSTALLED_LIST));

                foreach (var item in subitemsjarr)
                {
                    resList.Add(item.ToString());
                    FSLogger.Info("ReadFileInstalledList item: " + item.ToString());
                }
            }
            catch (Exception ex)
            {
                // A parse error is logged and still ends in true with resList empty, so a corrupt
                // file reads like an empty array.
                FSLogger.Error(ex.Message);
            }

            FSLogger.Info(string.Format("ReadFileInstalledList item count: {0}", resList.Count));
            return true;
        }

        /// <summary>
        /// LCC 적용여부.
        /// </summary>
        public bool ReadFileLCCList(out List<string> resList)
        {
            // Reads the JSON array at FILE_PATH_LCC_DATAJSON; like ReadFileInstalledList, it
            // returns false only for a missing file, and a parse error gives true with an empty
            // resList.
            FSLogger.Info("ReadFileLCCList");
            resList = new List<string>();
            try
            {
                if (!File.Exists(Globals.FILE_PATH_LCC_DATAJSON))
                {
                    FSLogger.Error("FILE_PATH_LCC_DATAJSON file not exists");
                    return false;
                }

                JArray subitemsjarr = JArray.Parse(File.ReadAllText(Globals.FILE_PATH_LCC_DATAJSON));

                foreach (var item in subitemsjarr)
                {
                    resList.Add(item.ToString());
                    FSLogger.Info("ReadFileLCCList item: " + item.ToString());
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.Message);
            }

            FSLogger.Info(string.Format("ReadFileLCCList item count: {0}", resList.Count));
            return true;
        }
    }
}
