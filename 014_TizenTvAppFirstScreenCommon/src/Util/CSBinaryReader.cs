/*
 * Keeps saved data as two alternating copies, name.1 and name.2, each starting with a version
 * number, so a new save goes into one slot while the other still holds the previous save. The
 * writers read both headers and recreate the slot with the lower version, or ".1" on a tie, giving
 * it the higher version plus one. CSBinaryWriter leaves a 0 in the header until Dispose writes the
 * real number, while CSStreamWriter writes its version line first. The readers open the slot with
 * the higher version, or ".2" on a tie, consume its header and hand the rest to the caller. Data
 * must be read back with the same sequence of calls, binary or text, that wrote it.
 */
using System;
using System.IO;
using Tizen.TV.Logger;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    /// <summary>
    /// Callers construct it, issue Write calls and must then call Dispose, because only Dispose
    /// replaces the 0 header with the version that makes CSBinaryReader prefer this copy.
    /// </summary>
    public class CSBinaryWriter : IDisposable
    {
        /// <summary>
        /// stream1 and stream2 only hold the two header probes and are closed inside the
        /// constructor; stream is the slot being written once construction ends and is the base
        /// stream of writer.
        /// </summary>
        Stream stream1 = null;
        Stream stream2 = null;
        Stream stream = null;

        private BinaryWriter writer = null;

        // A first copy gets version 1, so a slot left with the 0 placeholder never ties with a
        // complete one.
        private int version = 1;

        /// <summary>
        /// Base path without the ".1" or ".2" suffix, used only in the Dispose log line.
        /// </summary>
        private string name = "";

        public CSBinaryWriter(string filename)
        {
            Logger.Debug("BinaryWriter : " + filename);

            FileInfo file1 = new FileInfo(filename + ".1");
            FileInfo file2 = new FileInfo(filename + ".2");

            name = filename;

            // Both copies exist, so their headers are compared. A header that cannot be read, such
            // as in an empty file, is logged and counts as 0.
            if (file1.Exists && file2.Exists)
            {
                BinaryReader reader1 = null;
                BinaryReader reader2 = null;

                int version1 = 0;
                int version2 = 0;

                try
                {
                    // Each probe opens, reads and closes its file before the chosen slot is
                    // reopened with FileMode.Create, which truncates it.
                    using (stream1 = File.Open(filename + ".1", FileMode.Open))
                    using (reader1 = new BinaryReader(stream1))
                    {
                        version1 = reader1.ReadInt32();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Message:" + ex.Message);
                }

                try
                {
                    using (stream2 = File.Open(filename + ".2", FileMode.Open))
                    using (reader2 = new BinaryReader(stream2))
                    {
                        version2 = reader2.ReadInt32();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Message:" + ex.Message);
                }

                // The slot with the lower version is overwritten and given the higher version plus
                // one. Example: ".1" holds 3 and ".2" holds 4, so ".1" is recreated and will carry
                // 5. If both hold 0, ".1" is recreated with version 1.
                if (version1 > version2)
                {
                    this.version = version1 + 1;
                    this.stream = File.Open(filename + ".2", FileMode.Create);
                }
                else
                {
                    this.version = version2 + 1;
                    this.stream = File.Open(filename + ".1", FileMode.Create);
                }

                this.writer = new BinaryWriter(this.stream);
                // The version is written by Dispose once the data is complete.
                this.writer.Write(0);
            }
            else
            {
                // With at most one copy present, the other slot is written. When neither exists,
                // this.stream stays null, the read below throws and is logged, and the version
                // stays 1.
                string fileName = "";

                BinaryReader reader = null;
                if (file1.Exists)
                {
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                    fileName = filename + ".2";
                }
                else if (file2.Exists)
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                    fileName = filename + ".1";
                }
                else
                {
                    fileName = filename + ".1";
                }


                try
                {
                    using (reader = new BinaryReader(this.stream))
                    {
                        // The version read here is incremented, so the new copy carries the
                        // higher number and the reader picks it.
                        this.version = reader.ReadInt32() + 1;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Message:" + ex.Message);
                }

                // The using block has already closed any opened copy, since disposing the
                // BinaryReader closes its stream. This second Dispose has no further effect, and
                // the null check covers the case where neither file exists.
                this.stream?.Dispose();
                // The target slot does not exist in this branch, so FileMode.Create makes it new.
                this.stream = File.Open(fileName, FileMode.Create);
                this.writer = new BinaryWriter(this.stream);
                // The version is written by Dispose once the data is complete.
                this.writer.Write(0);
            }
        }

        /// <summary>
        /// BinaryWriter stores the string with a length prefix, so CSBinaryReader.ReadString must
        /// be called at the same position to read it back.
        /// </summary>
        public void Write(string value)
        {
            this.writer.Write(value);
        }

        /// <summary>
        /// Four little-endian bytes. The order of the caller's Write calls is the whole file format
        /// after the header.
        /// </summary>
        public void Write(int value)
        {
            this.writer.Write(value);
        }

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Only marks the instance as disposed; the writer and stream are released by the public
        /// Dispose.
        /// </summary>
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
                Logger.Debug("Dispose : " + name);
                if (this.writer != null)
                {
                    Logger.Debug(string.Format(". : {0}", this.writer.BaseStream));
                    // The data is forced to disk before the header is rewritten, so it reaches the
                    // disk before the version that marks this copy as the newest.
                    if (this.writer.BaseStream is FileStream)
                    {
                        Logger.Debug("Flush");
                        (this.writer.BaseStream as FileStream).Flush(true);
                    }
                    // Seeks back over the 4-byte placeholder and overwrites it with the version,
                    // leaving the file length unchanged. Example: with version 5, the first four
                    // bytes change from 0 to 5.
                    this.writer.Seek(0, SeekOrigin.Begin);
                    this.writer.Write(this.version);
                    this.writer.Flush();
                    // A second forced flush puts the rewritten header itself on disk.
                    if (this.writer.BaseStream is FileStream)
                        (this.writer.BaseStream as FileStream).Flush(true);
                }

                this.stream?.Flush();
                this.writer?.Dispose();
                this.stream?.Dispose();
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown. If the header was not rewritten, the copy
                // keeps 0 and the readers pick the other slot.
                Logger.Error(ex);
            }
        }

        #endregion
    }
    /// <summary>
    /// Opens the newer of the two copies and leaves the reader just past its 4-byte header, so
    /// ReadInt32 and ReadString continue with the first value the writer wrote.
    /// </summary>
    public class CSBinaryReader : IDisposable
    {
        private Stream stream = null;

        private BinaryReader reader = null;

        private int version = 0;

        public CSBinaryReader(string filename)
        {
            Logger.Debug("CSBinaryReader : " + filename);

            FileInfo file1 = new FileInfo(filename + ".1");
            FileInfo file2 = new FileInfo(filename + ".2");

            if (file1.Exists && file2.Exists)
            {
                Stream stream1 = null;
                Stream stream2 = null;
                BinaryReader reader1 = null;
                BinaryReader reader2 = null;

                int version1 = 0;
                int version2 = 0;

                // The inner using blocks close each stream when its BinaryReader is disposed; the
                // outer using then disposes them again, which has no further effect.
                using (stream1 = File.Open(filename + ".1", FileMode.Open))
                using (stream2 = File.Open(filename + ".2", FileMode.Open))
                {
                    try
                    {
                        using (reader1 = new BinaryReader(stream1))
                        {
                            // A file shorter than four bytes throws EndOfStreamException here, and
                            // its version stays 0.
                            version1 = reader1.ReadInt32();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Message:" + ex.Message);
                    }

                    try
                    {
                        using (reader2 = new BinaryReader(stream2))
                        {
                            version2 = reader2.ReadInt32();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Message:" + ex.Message);
                    }
                }

                Logger.Debug(string.Format("Version {0} / {1}", version1, version2));
                // On a tie, ".2" is read.
                if (version1 > version2)
                {
                    // Example: versions 5 and 4 open ".1"; versions 0 and 1, as when ".1" was
                    // recreated but its Dispose never wrote the header, open ".2".
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                    this.version = version1;
                }
                else
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                    this.version = version2;
                }
                this.reader = new BinaryReader(this.stream);

                try
                {
                    // Skips the header so that the caller's first read gets data. A failure is
                    // only logged.
                    this.reader.ReadInt32();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            else
            {
                if (file1.Exists)
                {
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                }
                else if (file2.Exists)
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                }
                else
                {
                    // With neither copy present, FileMode.Open throws FileNotFoundException, which
                    // leaves the constructor.
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                }
                this.reader = new BinaryReader(this.stream);

                try
                {
                    // Reading the header into version also moves past it.
                    this.version = this.reader.ReadInt32();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Throws EndOfStreamException when fewer than four bytes remain.
        /// </summary>
        public int ReadInt32()
        {
            return reader.ReadInt32();
        }

        /// <summary>
        /// Reads a length-prefixed string as written by CSBinaryWriter.Write(string).
        /// </summary>
        public string ReadString()
        {
            return reader.ReadString();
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
            this.reader?.Dispose();
            this.stream?.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Text counterpart of CSBinaryWriter: the first line holds the version in decimal, and each
    /// WriteLine call adds one line. The version line is written during construction, before any
    /// data, and Dispose only flushes and closes.
    /// </summary>
    public class CSStreamWriter : IDisposable
    {
        Stream stream1 = null;
        Stream stream2 = null;
        Stream stream = null;

        private StreamWriter writer = null;

        private int version = 0;

        private string name = "";

        public CSStreamWriter(string filename)
        {
            FileInfo file1 = new FileInfo(filename + ".1");
            FileInfo file2 = new FileInfo(filename + ".2");

            name = filename;

            if (file1.Exists && file2.Exists)
            {
                StreamReader reader1 = null;
                StreamReader reader2 = null;

                // Both copies are opened with OpenOrCreate into the fields. Each is closed when
                // the StreamReader that wraps it is disposed.
                this.stream1 = File.Open(filename + ".1", FileMode.OpenOrCreate);
                this.stream2 = File.Open(filename + ".2", FileMode.OpenOrCreate);

                int version1 = 0;
                int version2 = 0;

                try
                {
                    using (reader1 = new StreamReader(stream1))
                    {
                        // An empty file makes ReadLine return null, and int.Parse then throws, as
                        // it does on non-numeric text. In either case the version counts as 0.
                        version1 = int.Parse(reader1.ReadLine());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Message:" + ex.Message);
                }

                try
                {
                    using (reader2 = new StreamReader(stream2))
                    {
                        version2 = int.Parse(reader2.ReadLine());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Message:" + ex.Message);
                }

                if (version1 > version2)
                {
                    this.version = version1 + 1;
                    this.stream = File.Open(filename + ".2", FileMode.Create);
                }
                else
                {
                    this.version = version2 + 1;
                    this.stream = File.Open(filename + ".1", FileMode.Create);
                }

                this.writer = new StreamWriter(this.stream);
                this.writer.WriteLine(this.version);
            }
            else
            {
                StreamReader reader = null;
                string fileName = "";

                if (file1.Exists)
                {
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                    fileName = filename + ".2";
                }
                else if (file2.Exists)
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                    fileName = filename + ".1";
                }
                else
                {
                    fileName = filename + ".1";
                }

                // When no copy exists, the StreamReader constructor throws on the null stream. The
                // error is logged and version keeps its initial 0, so the first file starts with
                // the line "0".
                try
                {
                    using (reader = new StreamReader(this.stream))
                    {
                        this.version = int.Parse(reader.ReadLine()) + 1;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Message:" + ex.Message);
                }

                this.stream?.Dispose();
                // The target slot does not exist in this branch, so OpenOrCreate creates it empty.
                this.stream = File.Open(fileName, FileMode.OpenOrCreate);
                this.writer = new StreamWriter(this.stream);
                this.writer.WriteLine(this.version);
            }
        }

        /// <summary>
        /// Each value becomes one line. A value containing a line break comes back from
        /// CSStreamReader.ReadLine as several lines.
        /// </summary>
        public void WriteLine(string value)
        {
            this.writer.WriteLine(value);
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
                Logger.Debug("Dispose : " + name);
                if (this.writer != null)
                {
                    Logger.Debug(string.Format(". : {0}", this.writer.BaseStream));
                    // The StreamWriter buffer is pushed into the stream first;
                    // FileStream.Flush(true) then asks the OS to write it to disk.
                    this.writer.Flush();
                    if (this.writer.BaseStream is FileStream)
                    {
                        Logger.Debug("Flush");
                        (this.writer.BaseStream as FileStream).Flush(true);
                    }
                }
                if (this.stream != null)
                {
                    if (this.stream is FileStream)
                    {
                        (this.stream as FileStream).Flush(true);
                    }
                }
                this.stream?.Flush();
                this.writer?.Dispose();
                this.stream?.Dispose();
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// Text counterpart of CSBinaryReader: it opens the copy with the higher first-line version, or
    /// ".2" on a tie, and leaves the reader on the second line.
    /// </summary>
    public class CSStreamReader : IDisposable
    {
        private Stream stream = null;

        private StreamReader reader = null;

        private int version = 0;

        public CSStreamReader(string filename)
        {
            FileInfo file1 = new FileInfo(filename + ".1");
            FileInfo file2 = new FileInfo(filename + ".2");

            if (file1.Exists && file2.Exists)
            {
                Stream stream1 = null;
                Stream stream2 = null;
                StreamReader reader1 = null;
                StreamReader reader2 = null;

                int version1 = 0;
                int version2 = 0;

                try
                {
                    using (stream1 = File.Open(filename + ".1", FileMode.Open))
                    using (reader1 = new StreamReader(stream1))
                    {
                        // An empty file gives a null line and int.Parse throws, so that copy
                        // counts as version 0.
                        version1 = int.Parse(reader1.ReadLine());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Message:" + ex.Message);
                }

                try
                {
                    using (stream2 = File.Open(filename + ".2", FileMode.Open))
                    using (reader2 = new StreamReader(stream2))
                    {
                        version2 = int.Parse(reader2.ReadLine());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Message:" + ex.Message);
                }
                Logger.Debug(string.Format("Version {0} / {1}", version1, version2));
                if (version1 > version2)
                {
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                    this.version = version1;
                }
                else
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                    this.version = version2;
                }
                this.reader = new StreamReader(this.stream);

                try
                {
                    // Reading the header again from the chosen copy moves the reader past it
                    // before the caller's reads.
                    this.version = int.Parse(this.reader.ReadLine());
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            else
            {
                if (file1.Exists)
                {
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                }
                else if (file2.Exists)
                {
                    this.stream = File.Open(filename + ".2", FileMode.Open);
                }
                else
                {
                    // With no copy present, FileMode.Open throws FileNotFoundException, which
                    // leaves the constructor.
                    this.stream = File.Open(filename + ".1", FileMode.Open);
                }
                this.reader = new StreamReader(this.stream);

                try
                {
                    this.version = int.Parse(this.reader.ReadLine());
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Turns true once every line after the header has been read.
        /// </summary>
        public bool EndOfStream()
        {
            return reader.EndOfStream;
        }

        /// <summary>
        /// Returns null at the end of the file.
        /// </summary>
        public string ReadLine()
        {
            return reader.ReadLine();
        }

        /// <summary>
        /// Returns all text left after the version line, or an empty string at the end.
        /// </summary>
        public string ReadToEnd()
        {
            return reader.ReadToEnd();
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
            this.reader?.Dispose();
            this.stream?.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
