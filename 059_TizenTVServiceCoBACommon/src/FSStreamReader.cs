/*
 * Reads the newest complete copy of data that FSStreamWriter saves as two alternating files,
 * name.1 and name.2. Each copy starts with an integer version line and, when complete, ends with a
 * line containing MAGIC_KEY. The constructor opens the chosen copy and consumes its version line.
 * EndOfStream peeks one line ahead into cache, and ReadLine returns that cached line before
 * reading further, so the marker ends reading instead of surfacing as data. Dispose closes the
 * reader and stream.
 */
using System;
using System.IO;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSStreamReader : IDisposable
    {
        Stream stream = null;

        StreamReader reader = null;

        int version = 0;

        string cache = null;

        public FSStreamReader(string filename)
        {
            FileInfo fileInfo1 = new FileInfo(filename + ".1");
            FileInfo fileInfo2 = new FileInfo(filename + ".2");

            // With both copies present, each is scored by its version. A score is -1 if the
            // version line fails to parse or the last line lacks the marker, and the higher score
            // wins.
            if (fileInfo1.Exists && fileInfo2.Exists)
            {
                Stream fileStream1 = null;
                Stream fileStream2 = null;

                StreamReader reader1 = null;
                StreamReader reader2 = null;

                int version1 = 0;
                int version2 = 0;
                try
                {
                    using (fileStream1 = File.Open(filename + ".1", FileMode.Open))
                    {
                        using (reader1 = new StreamReader(fileStream1))
                        {
                            // A null or non-numeric first line throws here, and the catch below
                            // turns it into -1.
                            version1 = int.Parse(reader1.ReadLine());
                        }
                    }
                }
                catch (Exception er)
                {
                    FSLogger.Error("Message:" + er.Message);
                    version1 = -1;
                }

                try
                {
                    if (version1 >= 0)
                    {
                        // Reads the whole file a second time only to get its final line; a copy
                        // whose writer never reached Dispose has no marker.
                        var lastline = File.ReadLines(filename + ".1").Last();
                        if (!lastline.Contains(FSStreamWriter.MAGIC_KEY))
                        {
                            version1 = -1;

                            using (Stream fileStreamc = File.Open(filename + ".1", FileMode.Open))
                            {
                                using (StreamReader readerc = new StreamReader(fileStreamc))
                                {
                                    // Logs the full content of the incomplete copy after rejecting
                                    // it.
                                    FSLogger.Info(" " + filename + ".1 => " + readerc.ReadToEnd());
                                }
                            }
                        }
                    }
                }
                catch (Exception er)
                {
                    FSLogger.Error(er);
                }

                try
                {
                    using (fileStream2 = File.Open(filename + ".2", FileMode.Open))
                    {
                        using (reader2 = new StreamReader(fileStream2))
                        {
                            version2 = int.Parse(reader2.ReadLine());
                        }
                    }
                }
                catch (Exception er)
                {
                    FSLogger.Error("Message:" + er.Message);
                    version2 = -1;
                }

                try
                {
                    if (version2 >= 0)
                    {
                        var lastline = File.ReadLines(filename + ".2").Last();
                        if (!lastline.Contains(FSStreamWriter.MAGIC_KEY))
                        {
                            version2 = -1;

                            using (Stream fileStreamc = File.Open(filename + ".2", FileMode.Open))
                            {
                                using (StreamReader readerc = new StreamReader(fileStreamc))
                                {
                                    FSLogger.Info(" " + filename + ".2 => " + readerc.ReadToEnd());
                                }
                            }
                        }
                    }
                }
                catch (Exception er)
                {
                    FSLogger.Error(er);
                }


                FSLogger.Debug(string.Format("Version {0} / {1} : {2}", version1, version2, filename));

                // Ties go to .2. For example, 3 vs 4 opens .2, 5 vs -1 opens .1, and -1 vs -1
                // opens .2 even though both copies were rejected.
                if (version1 > version2)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    version = version1;
                }
                else
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    version = version2;
                }

                reader = new StreamReader(stream);

                try
                {
                    // Reading the version again both sets version and moves past that line, so
                    // ReadLine starts at the first data line.
                    version = int.Parse(reader.ReadLine()); // remove version line
                }
                catch (Exception er)
                {
                    FSLogger.Error(er);
                }
            }
            else
            {
                // With only one copy present, it is opened without the marker check.
                if (fileInfo1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                }
                else if (fileInfo2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                }
                else
                {
                    // When neither copy exists, FileMode.Open throws FileNotFoundException out of
                    // the constructor.
                    stream = File.Open(filename + ".1", FileMode.Open);
                }
                reader = new StreamReader(stream);

                try
                {
                    version = int.Parse(reader.ReadLine()); // remove version line
                }
                catch (Exception er)
                {
                    FSLogger.Error(er);
                }
            }
        }

        public bool EndOfStream()
        {
            bool ret = reader.EndOfStream;

            if (ret == true)
                return true;

            // A null cache means no line is held; an empty data line is kept as a held line.
            if (cache != null)
            {
                throw new Exception("Please check whetner this function is called twice");
            }

            // Reads one line ahead; ReadLine must consume it before EndOfStream is called again.
            cache = reader.ReadLine();
            // A marker line counts as end of data. For lines "a" then the marker: EndOfStream
            // returns false, ReadLine gives "a", and the next EndOfStream returns true.
            if (cache?.Contains(FSStreamWriter.MAGIC_KEY) == true)
            {
                return true;
            }
            // If the peeked line was the last one, this returns true while that line is still held
            // in cache.
            return reader.EndOfStream;
        }

        public string ReadLine()
        {
            string line = "";
            if (cache != null)
            {
                line = cache;
                cache = null;
            }
            else
            {
                line = reader.ReadLine();
            }


            // The marker line becomes an empty string; at end of stream the reader returns null,
            // which passes through unchanged.
            if (line?.Contains(FSStreamWriter.MAGIC_KEY) == true)
            {
                return "";
            }

            return line;
        }

        public string ReadToEnd()
        {
            string text = reader.ReadToEnd();
            // Removes only the marker text and leaves its line break in the result.
            text = text.Replace(FSStreamWriter.MAGIC_KEY, "");
            return text;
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
            // Closes the reader and stream here, because Dispose(bool) holds no resources of its
            // own.
            reader?.Dispose();
            stream?.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
