/*
 * Deletes cached images that no consumer references, then sweeps the image folder for files no
 * entry uses. Under tsLock it splits hashs into unreferenced source URLs and the file paths of
 * referenced entries. Each candidate is offered to every ICheckRemoveHandler, bracketed by one
 * Begin and one End per handler; approved ones go through RemoveImage. Any exception is logged and
 * ends the rest of the pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Tv.App.FirstScreen.Common.Util;

namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    public partial class DownloadManagerST
    {
        /// <summary>
        /// Removes every unreferenced entry that no ICheckRemoveHandler vetoes, then deletes any
        /// file in the image folder not used by a referenced or vetoed entry.
        /// </summary>
        public void RemoveUnnecessaryImage()
        {
            Logger.Debug("");
            // Source URLs (hashs keys) whose reference count is exactly zero; a negative count
            // keeps the entry.
            List<string> removes = new List<string>();
            // Used as a set of local file paths to keep; values are unused. Paths must match
            // GetFiles output exactly, e.g. IMAGE_PATH + "3.png".
            Dictionary<string, string> usings = new Dictionary<string, string>();

            try
            {
                lock (tsLock)
                {
                    foreach (KeyValuePair<string, ImageObject> temp in hashs)
                    {
                        Logger.Debug(string.Format(" {0} / {1}", temp.Key, temp.Value.referenceCount));
                        if (temp.Value.referenceCount == 0)
                        {
                            removes.Add(temp.Key);
                        }
                        else
                        {
                            if (!usings.ContainsKey(temp.Value.uri))
                            {
                                usings.Add(temp.Value.uri, "");
                            }
                        }
                    }
                }

                if (removes.Count > 0)
                {
                    foreach (ICheckRemoveHandler handler in listCheckRemove)
                    {
                        handler.Begin();
                    }
                    foreach (string remove in removes)
                    {
                        bool remove_decision = true;
                        // Every handler is asked even after one refuses, so each sees every
                        // candidate; a single false keeps the entry.
                        foreach (ICheckRemoveHandler handler in listCheckRemove)
                        {
                            if (handler.CheckRemove(remove) == false)
                            {
                                remove_decision = false;
                            }
                        }
                        if (remove_decision == true)
                        {
                            RemoveImage(remove);
                        }
                        else
                        {
                            // A kept entry may have been removed by another thread since the
                            // snapshot, hence TryGetValue.
                            lock (tsLock)
                            {
                                ImageObject kept;
                                if (hashs.TryGetValue(remove, out kept) && !usings.ContainsKey(kept.uri))
                                {
                                    usings.Add(kept.uri, "");
                                }
                            }
                        }
                    }
                    foreach (ICheckRemoveHandler handler in listCheckRemove)
                    {
                        handler.End();
                    }
                }

                // Files belonging to vetoed entries are in usings as well, so they are kept
                // together with their entries.
                string[] files = Directory.GetFiles(IMAGE_PATH, "*");
                foreach (string file in files)
                {
                    if (!usings.ContainsKey(file))
                    {
                        FileInfo fi = new FileInfo(file);
                        if (fi.Exists)
                        {
                            Logger.Debug("Remove file : " + file);
                            fi.Delete();
                        }
                    }
                }
                // FilesValidation turns false as soon as one removed key is not an existing file
                // path; CheckFileValidation reports it.
                foreach (string remove in removes)
                {
                    if (!File.Exists(remove))
                    {
                        FilesValidation = false;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
        }

        /// <summary>
        /// A handler added twice is consulted twice; UnsubscribeHandler removes one occurrence per
        /// call.
        /// </summary>
        public void SubscribeHandler(ICheckRemoveHandler handler)
        {
            listCheckRemove.Add(handler);
        }

        public void UnsubscribeHandler(ICheckRemoveHandler handler)
        {
            listCheckRemove.Remove(handler);
        }
    }
}
