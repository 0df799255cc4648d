/*
 * Writes a new version of data as one of two alternating copies, name.1 and name.2, leaving the
 * other copy untouched as a fallback for FSStreamReader. The constructor finds the current
 * version, picks which copy to overwrite, and writes version+1 as the first line. WriteLine
 * appends data lines. Dispose appends the MAGIC_KEY line that marks the copy complete and flushes
 * it to disk. When both copies exist, readers reject a copy whose writer was never disposed.
 */
using System;
using System.IO;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSStreamWriter : IDisposable
    {
        /// <summary>
        /// Written as the last line of a complete copy. Readers match it with Contains, so a data
        /// line holding this text is also treated as the marker.
        /// </summary>
        public const string MAGIC_KEY = "EOFCOBA";

        Stream stream1 = null;
        Stream stream2 = null;
        Stream stream = null;
        StreamWriter writer = null;
        int version = 0;

        string name = "";

        public FSStreamWriter(string filename)
        {

            FileInfo fileInfo1 = new FileInfo(filename + ".1");
            FileInfo fileInfo2 = new FileInfo(filename + ".2");

            name = filename;

            StreamReader reader1 = null;
            StreamReader reader2 = null;

            // Both copies exist: each scores -1 when its last line lacks the marker. If the
            // version line fails to parse, the catch leaves that score at 0.
            if (fileInfo1.Exists && fileInfo2.Exists)
            {
                int v1 = 0;
                int v2 = 0;

                FSLogger.Debug(".");

                using (stream1 = File.Open(filename + ".1", FileMode.Open))
                {
                    try
                    {
                        using (reader1 = new StreamReader(stream1))
                        {
                            v1 = int.Parse(reader1.ReadLine());
                        }
                        var lastline = File.ReadLines(filename + ".1").Last();
                        if (!lastline.Contains(MAGIC_KEY))
                        {
                            v1 = -1;
                        }
                    }
                    catch (Exception er)
                    {
                        FSLogger.Error("Message:" + er.Message);
                    }
                    stream1.Dispose();
                    stream1.Close();
                }

                using (stream2 = File.Open(filename + ".2", FileMode.Open))
                {
                    try
                    {
                        using (reader2 = new StreamReader(stream2))
                        {
                            v2 = int.Parse(reader2.ReadLine());
                        }
                        var lastline = File.ReadLines(filename + ".2").Last();
                        if (!lastline.Contains(MAGIC_KEY))
                        {
                            v2 = -1;
                        }
                    }
                    catch (Exception er)
                    {
                        FSLogger.Error("Message:" + er.Message);
                    }
                    stream2.Dispose();
                    stream2.Close();
                }

                // Overwrites the copy that did not win, so the winner stays readable during the
                // write. For example, v1=3, v2=5 writes version 6 to .1, and a tie at 4 writes 5
                // to .1.
                if (v1 > v2)
                {
                    version = v1 + 1;
                    // FileMode.Create truncates the existing copy.
                    stream = File.Open(filename + ".2", FileMode.Create);
                    FSLogger.Debug(".");

                }
                else
                {
                    version = v2 + 1;
                    stream = File.Open(filename + ".1", FileMode.Create);
                    FSLogger.Debug(".");
                }

                writer = new StreamWriter(stream);
                writer.WriteLine(version);

            }
            else
            {

                StreamReader reader = null;
                string otherFileName = "";

                // With one copy present, its version plus one goes into the other copy. With
                // neither present, version stays 0 and .1 is created.
                if (fileInfo1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    otherFileName = filename + ".2";
                    FSLogger.Debug(".");
                }
                else if (fileInfo2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    otherFileName = filename + ".1";
                    FSLogger.Debug(".");
                }
                else
                {
                    otherFileName = filename + ".1";
                }
                if (stream != null)
                {
                    try
                    {
                        using (reader = new StreamReader(stream))
                        {
                            // If the line fails to parse, version stays at its previous value of
                            // 0.
                            version = int.Parse(reader.ReadLine()) + 1;
                        }
                    }
                    catch (Exception er)
                    {
                        FSLogger.Error("Message:" + er.Message);
                    }
                    stream.Dispose();
                }

                stream = File.Open(otherFileName, FileMode.Create);

                FSLogger.Debug(" Create:" + otherFileName);

                writer = new StreamWriter(stream);
                writer.WriteLine(version);

            }
        }

        /// <summary>
        /// Lines go into the StreamWriter buffer and reach the file only when it flushes, at the
        /// latest in Dispose.
        /// </summary>
        public void WriteLine(string value)
        {
            writer.WriteLine(value);
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            try
            {
                // The marker is written before the flushes, so a following reader or writer sees
                // this copy as complete.
                writer?.WriteLine(MAGIC_KEY);


                FSLogger.Debug("Dispose : " + name);

                if (writer != null)
                {
                    FSLogger.Debug(".");

                    // Flush(true) also flushes intermediate OS file buffers, so the data is pushed
                    // to storage rather than left in caches.
                    if (writer.BaseStream is FileStream)
                    {
                        FSLogger.Debug("Flush");
                        (writer.BaseStream as FileStream).Flush(true);
                    }
                }
                if (stream != null)
                {
                    if (stream is FileStream)
                    {
                        (stream as FileStream).Flush(true);
                    }
                }
                stream?.Flush();

                writer?.Dispose();
                stream?.Dispose();
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception er)
            {
                // Any failure while flushing or closing is logged and not rethrown, so the caller
                // sees no exception.
                FSLogger.Error(er);
            }
        }
        #endregion
    }
}
