/*
 * Holds one shared native client pointer: GetInstance lazily creates a single holder, and callers
 * store the pointer with SetHandle and read it back with GetHandle, which returns IntPtr.Zero
 * until set.
 */
using System;

namespace Quavilor.Tizen.SmartThings.Client
{
    internal class SmartThingsClientHandle
    {
        private IntPtr _handle = IntPtr.Zero;
        private static SmartThingsClientHandle Handle = null;

        internal SmartThingsClientHandle()
        {
            global::Tizen.Log.Debug("SC_CSAPI", "SmartThingsClient Handle");
        }

        ~SmartThingsClientHandle()
        {
        }

        internal static SmartThingsClientHandle GetInstance()
        {
            // Only the first call creates the holder, so every caller shares one stored pointer.
            if (Handle == null)
            {
                Handle = new SmartThingsClientHandle();
            }
            return Handle;
        }

        internal void SetHandle(IntPtr value)
        {
            _handle = value;
        }

        internal IntPtr GetHandle()
        {
            return _handle;
        }
    }
}
