using System;
using System.Runtime.InteropServices;
using static Interop.NativeCommon;

namespace Tizen.TV.Multimedia.Aifw.Core
{
    /// <summary>
    /// This class contains the rgb input image buffer for run api
    /// </summary>
    public class RgbData
    {
        /// <summary>
        /// Owns the native RGB data pointer; releasing this handle frees the native struct through
        /// DeleteNativeRgbData.
        /// </summary>
        private readonly RgbDataSafeHandle native_unmanaged_rgb_data_;
        /// <summary>
        /// Copy of the native struct read once at construction; stays null when the pointer is
        /// zero.
        /// </summary>
        private Interop.NativeRgbData? native_rgb_data_ = null;
        internal static readonly string LogTag = "Tizen.Multimedia.Aifw.Core";
        /// <summary>
        /// nb_rgbdata is passed through to the release call, so it must match the count the native
        /// side allocated.
        /// </summary>
        internal RgbData(IntPtr rgbdata, int nb_rgbdata)
        {
            Log.Info(LogTag, "RgbData ctor");

            native_unmanaged_rgb_data_ = new RgbDataSafeHandle(rgbdata, nb_rgbdata);
            // A zero pointer leaves the handle invalid, so the struct is never read from address
            // zero.
            if (rgbdata != IntPtr.Zero)
            {
                native_rgb_data_ = Marshal.PtrToStructure<Interop.NativeRgbData>(rgbdata);
            }
        }

        /// <summary>
        /// To Get RGB image buffer data
        /// </summary>
        /// <returns>return RGB image buffer data</returns>
        public IntPtr GetBuffer()
        {
            // The handle check must come first, because the cached struct is only set for a
            // non-zero pointer.
            if (native_unmanaged_rgb_data_.IsInvalid)
                return IntPtr.Zero;
            else
                return native_rgb_data_.Value.buffer;
        }

        /// <summary>
        /// To check if RGB image buffer data is valid
        /// </summary>
        /// <returns> true if data is invalid
        /// false otherwise</returns>
        public bool IsInvalid()
        {
            return native_unmanaged_rgb_data_.IsInvalid;
        }
    } // class RgbData

    /// <summary>
    /// Stands in for a failed result: it wraps a zero pointer, so IsInvalid is true and GetBuffer
    /// returns zero.
    /// </summary>
    internal class NullRgbData : RgbData
    {
        internal NullRgbData()
            : base(IntPtr.Zero, 0)
        {
        }
    }

    /// <summary>
    /// This class is used to release unmanaged memory
    /// </summary>
    internal class RgbDataSafeHandle : SafeHandle
    {
        internal static readonly string LogTag = "Tizen.Multimedia.Aifw.Core";
        private int nb_rgbdata_ = 0;
        internal RgbDataSafeHandle(IntPtr rgbdata, int nb_rgbdata)
            : base(IntPtr.Zero, true)
        {
            nb_rgbdata_ = nb_rgbdata;
            SetHandle(rgbdata);
        }

        public override bool IsInvalid
        {
            // Zero is the only invalid value, matching the base call that passes IntPtr.Zero as
            // the invalid handle.
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            // Frees using the count given at construction; resetting the handle afterwards keeps
            // it from being released twice.
            DeleteNativeRgbData(handle, nb_rgbdata_);
            SetHandle(IntPtr.Zero);
            return true;
        }
    } // class RgbDataSafeHandle
}
