/*
 * Reads and writes single objects as JSON files with Newtonsoft.Json and reports success as a bool
 * instead of throwing. Each operation runs inside a CT scope labelled with the path. Read and
 * Write call TryToDelete on certain failures, so an unreadable or half-written file is removed
 * rather than left in place.
 */
using MU = Tizen.TV.Service.ContentSharing.Common;
using Log = Tizen.TV.Service.CoBA.Common.FSLogger;

using Newtonsoft.Json;
using System.IO;
using System.Security;

namespace Tizen.TV.Service.ContentSharing.Common
{
    using CT = CoBA.Common.CheckTime;
    using B = CoBA.Common;

    internal static class SimpleFileIO
    {
        public static bool Read<T>(string filepath, out T obj)
            where T : class
        {
            bool ret = false;
            obj = null;
            using(new CT("[CoSS] SimepleFileIO.Read("+filepath+")"))
            {
            try
            {
                string body = null;

                FileInfo fileinfo = new FileInfo(filepath);

                using (FileStream fs = fileinfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
                using (StreamReader sr = new StreamReader(fs))
                {
                    body = sr.ReadToEnd();
                }

                // An empty file, or JSON that deserializes to null, leaves obj null and returns
                // false.
                if (body?.Length > 0)
                {
                    T jo = JsonConvert.DeserializeObject<T>(body);
                    if (null != jo)
                    {
                        obj = jo;
                        ret = true;
                    }
                }
            }
            catch (SecurityException e)
            {
                // Security and access errors delete the file; a missing file is only logged as
                // info, and any other exception is logged as an error, each returning false.
                Log.Exception(e);
                TryToDelete(filepath);
            }
            catch (System.UnauthorizedAccessException e)
            {
                Log.Exception(e);
                TryToDelete(filepath);
            }
            catch (FileNotFoundException e)
            {
                Log.Info("[CoSS] MESSAGE:" + e.Message);
            }
            catch (System.Exception e)
            {
                Log.Error($"[CoSS] Exception : {e}");
            }
            }
            return ret;
        }

        public static bool Write<T>(string filepath, T obj)
            where T : class
        {
            bool ret = false;
            using (new CT("[CoSS] SimepleFileIO.Write(" + filepath + ")"))
            {
                try
                {
                    FileInfo fileinfo = new FileInfo(filepath);
                    // Any existing file is removed first; FileInfo.Delete does not throw when the
                    // file is absent, and FileMode.Create then starts a new file.
                    fileinfo.Delete();

                    using (FileStream fs = fileinfo.Open(FileMode.Create))
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        string jo = JsonConvert.SerializeObject(obj);
                        sw.Write(jo);
                    }
                    // ret is set only after the writer is disposed, so the text has been flushed
                    // before success is reported.
                    ret = true;
                }
                catch (System.Exception e)
                {
                    Log.Error($"[CoSS] Exception: {e}");
                    // A failed write removes the possibly partial file.
                    TryToDelete(filepath);
                }
            }
            return ret;
        }

        public static bool TryToDelete(string filepath)
        {
            bool ret = false;
            using (new CT("[CoSS] SimepleFileIO.TryToDelete("+filepath+")"))
            {
                try
                {
                    FileInfo fileinfo = new FileInfo(filepath);
                    if (fileinfo.Exists)
                    {
                        fileinfo.Delete();
                    }
                    // Returns true when the file did not exist as well as when it was deleted;
                    // false only if the deletion threw.
                    ret = true;
                }
                catch (System.Exception e)
                {
                    Log.Exception(e);
                }
            }
            return ret;
        }
    }
}
