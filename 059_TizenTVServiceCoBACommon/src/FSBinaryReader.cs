/*
 * Keeps a binary record able to survive a crash by alternating between two slot files, name.1 and
 * name.2, each starting with a four-byte version number. FSBinaryWriter picks the slot to
 * overwrite and writes a 0 placeholder version. The caller then appends values, and only Dispose
 * stamps the real version, after the payload has been flushed to disk. FSBinaryReader compares the
 * two stamps and reads from the slot with the higher one, skipping its version header so that
 * ReadInt32 and ReadString return the payload. A reader must request values in the same order and
 * types the writer wrote them, since nothing else in the file marks their boundaries.
 */
using System;
using System.IO;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// One instance writes one slot, and it must be disposed for that slot to get its version; an
    /// undisposed slot keeps 0 and loses to the other slot.
    /// </summary>
    public class FSBinaryWriter : IDisposable
    {
        /// <summary>
        /// Used only while the constructor reads the two existing version headers; each is closed
        /// by its using block.
        /// </summary>
        Stream stream1 = null;
        Stream stream2 = null;
        /// <summary>
        /// The slot being written, owned by this instance and closed in Dispose.
        /// </summary>
        Stream stream = null;
        BinaryWriter writer = null;
        // A first copy gets version 1, so a slot left with the 0 placeholder never ties with a
        // complete one.
        int version = 1;
        /// <summary>
        /// Base file name without the slot suffix, kept only for the log line in Dispose.
        /// </summary>
        string name = "";

        #region IDisposable Support
        private bool disposedValue = false;

        public FSBinaryWriter(string filename)
        {
            FSLogger.Debug("BinaryWriter : " + filename);
            // Slot existence is checked once here, and the branch taken depends on which of the
            // two files exist.
            FileInfo info1 = new FileInfo(filename + ".1");
            FileInfo info2 = new FileInfo(filename + ".2");

            name = filename;

            // With both slots present, the one with the higher version is kept and the other is
            // overwritten with version + 1. Example: .1 holds 7 and .2 holds 5, so .2 is recreated
            // with version 8. The slot holds 0 until Dispose writes the version over it.
            if (info1.Exists && info2.Exists)
            {
                // A slot whose header can't be read keeps version 0, so the other slot is treated
                // as the newer one.
                int version1 = 0;
                int version2 = 0;
                try
                {
                    using (stream1 = File.Open(filename + ".1", FileMode.Open))
                    using (BinaryReader reader1 = new BinaryReader(stream1))
                        version1 = reader1.ReadInt32();
                }
                catch (Exception e)
                {
                    FSLogger.Error("Message:" + e.Message);
                }

                try
                {
                    using (stream2 = File.Open(filename + ".2", FileMode.Open))
                    using (BinaryReader reader2 = new BinaryReader(stream2))
                        version2 = reader2.ReadInt32();
                }
                catch (Exception e)
                {
                    FSLogger.Error("Message:" + e.Message);
                }

                // Ties go to the else branch. For example, with both slots at 0, .1 is recreated
                // with version 1.
                if (version1 > version2)
                {
                    version = version1 + 1;
                    stream = File.Open(filename + ".2", FileMode.Create);
                }
                else
                {
                    version = version2 + 1;
                    stream = File.Open(filename + ".1", FileMode.Create);
                }

                writer = new BinaryWriter(stream);
                // Reserves the first four bytes for the version; Dispose writes the real number
                // over this 0.
                writer.Write(0);
            }
            else
            {
                BinaryReader reader = null;
                string newFile = "";

                // With one slot present, that slot is opened only to read its version, and the
                // other slot becomes the target. With neither present, .1 is the target and
                // version stays 1.
                if (info1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    newFile = filename + ".2";
                }
                else if (info2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    newFile = filename + ".1";
                }
                else
                {
                    newFile = filename + ".1";
                }

                // The version read here is incremented for the new slot, so it wins over the old
                // one once complete.
                if (stream != null)
                {
                    // If the existing header can't be read, version keeps its initial value of 1.
                    try
                    {
                        using (reader = new BinaryReader(stream))
                            version = reader.ReadInt32() + 1;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Message:" + e.Message);
                    }
                    stream.Dispose();
                }

                // FileMode.Create truncates the target slot, so its old contents are gone from
                // this point on.
                stream = File.Open(newFile, FileMode.Create);
                writer = new BinaryWriter(stream);
                writer.Write(0);
            }
        }

        /// <summary>
        /// BinaryWriter writes strings with a length prefix, which is the format
        /// FSBinaryReader.ReadString expects.
        /// </summary>
        public void Write(string value)
        {
            writer.Write(value);
        }

        /// <summary>
        /// Writes four little-endian bytes, which FSBinaryReader.ReadInt32 reads back.
        /// </summary>
        public void Write(int value)
        {
            writer.Write(value);
        }

        /// <summary>
        /// Only marks the instance as disposed; the streams are released in Dispose().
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
            // Errors are logged and not rethrown. A failure before the version is written leaves
            // the slot at 0, so readers fall back to the other slot.
            try
            {
                FSLogger.Debug("Dispose : " + name);
                if (writer != null)
                {
                    FSLogger.Debug(string.Format(". : {0}", writer.BaseStream));
                    // Flush(true) pushes the payload through to the storage device before the
                    // version is stamped, so a slot showing a nonzero version has its data on
                    // disk.
                    if (writer.BaseStream is FileStream)
                    {
                        FSLogger.Debug("Flush");
                        (writer.BaseStream as FileStream).Flush(true);
                    }
                    // Overwrites the placeholder at offset 0 and leaves the payload after it as
                    // written.
                    writer.Seek(0, SeekOrigin.Begin);
                    writer.Write(version);
                    writer.Flush();
                    // A second durable flush makes the version stamp itself persistent.
                    if (writer.BaseStream is FileStream)
                        (writer.BaseStream as FileStream).Flush(true);
                }

                stream?.Flush();
                writer?.Dispose();
                stream?.Dispose();
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }


        #endregion
    }

    /// <summary>
    /// Opens the newest complete slot and exposes its payload after the version header.
    /// </summary>
    public class FSBinaryReader : IDisposable
    {
        Stream stream = null;
        BinaryReader reader = null;
        int version = 0;


        #region IDisposable Support
        private bool disposedValue = false;

        public FSBinaryReader(string filename)
        {
            FSLogger.Debug("FSBinaryReader : " + filename);
            FileInfo info1 = new FileInfo(filename + ".1");
            FileInfo info2 = new FileInfo(filename + ".2");

            // When both slots exist, each header is read through a short-lived stream, and then
            // the winning slot is reopened for the payload.
            if (info1.Exists && info2.Exists)
            {
                Stream stream1 = null;
                Stream stream2 = null;
                BinaryReader reader1 = null;
                BinaryReader reader2 = null;

                // A slot whose header fails to read counts as version 0.
                int file1_version = 0;
                int file2_version = 0;

                using (stream1 = File.Open(filename + ".1", FileMode.Open))
                using (stream2 = File.Open(filename + ".2", FileMode.Open))
                {
                    try
                    {
                        using (reader1 = new BinaryReader(stream1))
                        {
                            file1_version = reader1.ReadInt32();
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Message:" + e.Message);
                    }

                    try
                    {
                        using (reader2 = new BinaryReader(stream2))
                        {
                            file2_version = reader2.ReadInt32();
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Message:" + e.Message);
                    }
                }

                FSLogger.Debug(string.Format("Version {0} / {1}", file1_version, file2_version));
                // Example: .1 at 0 (still being written) and .2 at 4 selects .2. Equal versions
                // also select .2.
                if (file1_version > file2_version)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    version = file1_version;

                }
                else
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    version = file2_version;
                }
                reader = new BinaryReader(stream);

                try
                {
                    // Skips the four-byte version so that the next read returns the first payload
                    // value.
                    reader.ReadInt32();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                // With only one slot present, it is read directly and its header becomes the
                // version.
                if (info1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                }
                else if (info2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                }
                else
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                }

                reader = new BinaryReader(stream);

                try
                {
                    version = reader.ReadInt32();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Reads from the current position, so values must be requested in the order they were
        /// written. Reading past the end makes BinaryReader throw EndOfStreamException.
        /// </summary>
        public int ReadInt32()
        {
            return reader.ReadInt32();
        }

        public string ReadString()
        {
            return reader.ReadString();
        }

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
            // Closes the reader first and then the underlying stream.
            reader?.Dispose();
            stream?.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
