/*
 * Wraps a native message buffer handle from the TV service library and exposes byte-array push,
 * read, write and size calls on it. A buffer made with the default constructor owns its handle and
 * destroys it once, through Dispose, Close or the finalizer. A buffer made from an existing handle
 * only borrows it and never destroys it.
 */
using System;
using System.Runtime.InteropServices;

using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Broadcast.TVService.Core
{
    internal class MessageBuffer : IDisposable
    {
        private IntPtr handle;
        private bool disposed = false;

        [DllImport(CAPIWrapper.libTVServiceAPI, EntryPoint = "TCMessageBuffer_Create")]
        private static extern IntPtr TCMessageBuffer_Create();

        [DllImport(CAPIWrapper.libTVServiceAPI, EntryPoint = "TCMessageBuffer_Destroy")]
        private static extern void TCMessageBuffer_Destroy(IntPtr handle);

        [DllImport(CAPIWrapper.libTVServiceAPI, EntryPoint = "TCMessageBuffer_PushConcatenated")]
        public static extern bool TCMessageBuffer_PushConcatenated(IntPtr handle, uint sizeOfData, byte[] pData);

        [DllImport(CAPIWrapper.libTVServiceAPI, EntryPoint = "TCMessageBuffer_WriteConcatenated")]
        public static extern bool TCMessageBuffer_WriteConcatenated(IntPtr handle, uint sizeOfData, byte[] pData, int offset);

        [DllImport(CAPIWrapper.libTVServiceAPI, EntryPoint = "TCMessageBuffer_ReadConcatenated")]
        public static extern void TCMessageBuffer_ReadConcatenated(IntPtr handle, uint sizeOfData, byte[] pData, int offset);

        [DllImport(CAPIWrapper.libTVServiceAPI, EntryPoint = "TCMessageBuffer_GetFullBufferSize")]
        public static extern uint TCMessageBuffer_GetFullBufferSize(IntPtr handle);

        [DllImport(CAPIWrapper.libTVServiceAPI, EntryPoint = "TCMessageBuffer_Print")]
        public static extern uint TCMessageBuffer_Print(IntPtr handle);

        public MessageBuffer()
        {
            handle = TCMessageBuffer_Create();
        }

        /// <summary>
        /// Create MesssageBuffer from exist MessageBuffer instance
        /// </summary>
        /// <param name="InputHandle"></param>
        public MessageBuffer(IntPtr InputHandle)
        {
            handle = InputHandle;
            // Marking the object disposed up front makes every Dispose path skip
            // TCMessageBuffer_Destroy, so whoever owns the handle must free it.
            disposed = true; // handle is external resource. so dispose is not own behavior
        }

        public IntPtr Handle
        {
            get
            {
                return handle;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The handle has already been released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            Dispose();
        }

        ~MessageBuffer()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                }

                // Zeroing the handle after destroying it keeps the handle from being freed twice.
                // A zero handle, such as one from a failed create, is never passed to Destroy.
                if (IntPtr.Zero != handle)
                {
                    TCMessageBuffer_Destroy(handle);
                    handle = IntPtr.Zero;
                }

                disposed = true;
            }
        }

        public void PushConcatenated(byte[] buffer)
        {
            // Sends the whole array, and its length becomes the native size argument.
            TCMessageBuffer_PushConcatenated(handle, (uint)buffer.Length, buffer);
        }

        public void ReadConcatenated(byte[] buffer, int size, int offset)
        {
            // Unlike the push and write calls, the byte count comes from size rather than
            // buffer.Length, so the array can be larger than what is read.
            TCMessageBuffer_ReadConcatenated(handle, (uint)size, buffer, offset);
        }

        public void WriteConcatenated(byte[] buffer, int offset)
        {
            // Sends all of buffer at the given offset, using its full length as the size.
            TCMessageBuffer_WriteConcatenated(handle, (uint)buffer.Length, buffer, offset);
        }

        public uint GetFullBufferSize()
        {
            return TCMessageBuffer_GetFullBufferSize(handle);
        }
    }
}
