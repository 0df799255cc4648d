/*
 * Owns the two memory streams of one call: a request is serialized into inputStream, and reply
 * bytes are placed in outputStream and deserialized from there. Serialize and Deserialize each
 * wrap their stream in a using block that disposes it, so each can run only once per instance.
 * GetInputStream still works after that, because MemoryStream.ToArray may be called on a closed
 * stream.
 */
using System;
using System.IO;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
    public class Formatter : IDisposable
    {
        private MemoryStream inputStream;
        private MemoryStream outputStream;

        private bool disposed = false;

        internal Formatter()
        {
            inputStream = new MemoryStream();
            outputStream = new MemoryStream();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
            }
            if (inputStream != null)
            {
                Log.Logger.Info("inputStream", "Dispose");
                inputStream.Dispose();
                inputStream = null;
            }
            if (outputStream != null)
            {
                Log.Logger.Info("outputStream", "Dispose");
                outputStream.Dispose();
                outputStream = null;
            }
            disposed = true;
        }

        ~Formatter()
        {
            Dispose(false);
        }

        internal byte[] GetInputStream()
        {
            return inputStream.ToArray();
        }

        /// <summary>
        /// Rewinds after writing so that the following Deserialize starts at the first byte.
        /// </summary>
        internal void SerOutputStream(byte[] buffer, int offset, int count)
        {
            outputStream.Write(buffer, offset, count);
            outputStream.Position = 0;
        }

        internal byte[] GetOutputStream()
        {
            return outputStream.ToArray();
        }

        /// <summary>
        /// Fills the top six bits of every node header. Serializer writes LeafVariable for leaves
        /// and BranchList for lists, dictionaries and plain objects.
        /// </summary>
        internal enum TreeNodeType : short
        {
            LeafFixed = 0,
            LeafVariable = 1,
            BranchList = 2,
            BranchMap = 3
        }

        internal void Serialize(TagAttribute attr, object obj)
        {
            using (Serializer serializer = new Serializer(inputStream))
            {
                serializer.Serialize(attr, obj);
            }
        }

        internal void Deserialize(object obj)
        {
            using (Deserializer deserializer = new Deserializer(outputStream))
            {
                deserializer.Deserialize(obj);
            }
        }

        /// <summary>
        /// Copies the serialized request bytes into the output stream and rewinds it, so they can
        /// be deserialized from the start.
        /// </summary>
        internal void CopyStreamFromInputToOutput()
        {
            for (int i = 0; i < inputStream.Length; i++)
            {
                outputStream.WriteByte(inputStream.ToArray()[i]);
            }

            outputStream.Position = 0;
        }
    }
}
