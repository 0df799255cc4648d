/*
 * Reports and clears a pair of companion files derived from a base path by appending ".1" and
 * ".2". Exists looks only at the ".1" file, while Remove deletes both.
 */
using System;
using System.IO;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    public class CSFile
    {
        public static bool Exists(string filename)
        {
            FileInfo mBeforeFile = new FileInfo(filename + ".1");

            return mBeforeFile.Exists;
        }

        public static void Remove(string filename)
        {
            try
            {
                FileInfo f = new FileInfo(filename + ".1");
                if (f.Exists)
                {
                    f.Delete();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Message:" + ex.Message);
            }

            // A separate try block means a failure deleting the ".1" file is logged and still lets
            // the ".2" file be removed.
            try
            {
                FileInfo f = new FileInfo(filename + ".2");
                if (f.Exists)
                {
                    f.Delete();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Message:" + ex.Message);
            }
        }
    }
}
