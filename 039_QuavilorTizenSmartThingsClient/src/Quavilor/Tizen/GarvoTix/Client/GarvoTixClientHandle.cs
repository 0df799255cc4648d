using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    internal class GarvoTixClientHandle
    {
        private IntPtr _handle = IntPtr.Zero;
        private static GarvoTixClientHandle Handle = null;

        internal GarvoTixClientHandle()
        {
            global::Tizen.Log.Debug("SC_CSAPI", "GarvoTixClient Handle");
        }

        ~GarvoTixClientHandle()
        {
        }

        /// <summary>
        /// Creates the shared instance on the first call, and every later call returns that same
        /// object.
        /// </summary>
        internal static GarvoTixClientHandle GetInstance()
        {
            if (Handle == null)
            {
                Handle = new GarvoTixClientHandle();
            }
            return Handle;
        }

        internal void SetHandle(IntPtr value)
        {
            _handle = value;
        }

        /// <summary>
        /// Returns IntPtr.Zero until SetHandle stores a value.
        /// </summary>
        internal IntPtr GetHandle()
        {
            return _handle;
        }
    }
}
