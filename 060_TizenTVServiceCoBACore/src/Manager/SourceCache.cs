/*
 * Keeps a string-keyed map of SourceInfo entries mirrored in a JSON file. The constructor loads
 * the file once, and each assignment to SourceInfoList replaces the map and starts a new thread
 * that writes it back. Saves from one instance are serialized by a lock. Failures are logged, not
 * thrown, and some also delete the file so a later load starts empty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class SourceCache
    {
        /// <summary>
        /// Both Load and Save use this path, which is DB.PATH_DATA with ".sourceCache" appended.
        /// </summary>
        private static readonly string SOURCE_DB_PATH = DB.PATH_DATA + ".sourceCache";

        public Dictionary<string, SourceInfo> SourceInfoList
        {
            get
            {
                FSLogger.Debug("SourceInfoList");
                return sourceInfoList;
            }
            // Only assignment persists. Changes made to the dictionary returned by the getter are
            // not written until the property is set again, and the setter returns before the write
            // finishes.
            set
            {
                sourceInfoList = value;
                new Thread(() => Save(value)).Start();
            }
        }

        private Dictionary<string, SourceInfo> sourceInfoList = new Dictionary<string, SourceInfo>();

        public SourceCache()
        {
            Load();
        }

        /// <summary>
        /// This is an instance field, so it only serializes saves started by this object.
        /// </summary>
        private object cacheSaveLock = new object();

        private void Load()
        {
            FSLogger.Debug("Load Begin");
            // The map is cleared first so that any failure below leaves it empty.
            sourceInfoList.Clear();
            try
            {
                string data = null;
                var fileInfo = new FileInfo(SOURCE_DB_PATH);
                // FileMode.Open throws FileNotFoundException when no file exists; that is logged
                // at debug level and the map stays empty.
                using (var stream = fileInfo.Open(FileMode.Open))
                {
                    using (var reader = new StreamReader(stream))
                    {
                        // read file content
                        data = reader.ReadToEnd();
                    }
                }
                if (data?.Length > 0)
                {
                    FSLogger.Debug($"Cache Data : {data}");
                    var cacheData = JsonConvert.DeserializeObject<Dictionary<string, SourceInfo>>(data);
                    // DeserializeObject returns null for the JSON literal null, and the empty map
                    // is kept in that case.
                    if (cacheData != null)
                    {
                        this.sourceInfoList = cacheData;
                    }
                }
            }
            catch (global::System.Security.SecurityException e)
            {
                FSLogger.Exception(e);
                this.TryToDelete(SOURCE_DB_PATH);
            }
            catch (UnauthorizedAccessException e)
            {
                FSLogger.Exception(e);
                this.TryToDelete(SOURCE_DB_PATH);
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Debug($"MESSAGE:{e.Message}");
            }
            catch (Exception e)
            {
                // Any other failure, such as malformed JSON, leaves the map empty but keeps the
                // file on disk.
                FSLogger.Error($"Exception : {e}");
            }
            FSLogger.Debug("Load End");
        }

        private void Save(Dictionary<string, SourceInfo> cacheData)
        {
            FSThread.SetName("SourceCache");
            int time = FSLogger.CurrentUTC();
            using (var __dbg__ = new CheckTime($"SourceCache Save - [{time}]"))
            {
                lock (cacheSaveLock)
                {
                    FSLogger.Debug($"Enter SourceCache Save - [{time}]");
                    try
                    {
                        var fileInfo = new FileInfo(SOURCE_DB_PATH);
                        // FileMode.Create truncates an existing file, so the new JSON replaces all
                        // previous content.
                        using (var stream = fileInfo.Open(FileMode.Create))
                        {
                            using (var writer = new StreamWriter(stream))
                            {
                                // write file content
                                string data = JsonConvert.SerializeObject(cacheData);
                                writer.Write(data);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception: {e}");
                        // Deleting after a failed write means the next Load finds no file instead
                        // of reading partly written content.
                        this.TryToDelete(SOURCE_DB_PATH);
                    }
                }
            }
        }

        /// <summary>
        /// Any exception is logged and swallowed, so a call from a catch block cannot raise a
        /// second exception.
        /// </summary>
        private void TryToDelete(string filepath)
        {
            try
            {
                FSLogger.Debug("Try to Delete : [" + filepath + "]");
                var fileInfo = new FileInfo(filepath);
                fileInfo.Delete();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
