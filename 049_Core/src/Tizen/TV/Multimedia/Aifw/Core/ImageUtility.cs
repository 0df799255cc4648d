/*
 * Copies managed pixel bytes into unmanaged memory and wraps that pointer in a NativeRgbData
 * record for native run calls. Both returned pointers come from AllocHGlobal, and the caller must
 * free each with Marshal.FreeHGlobal, as StyleTransfer.Run_ does after Run.
 */
using System;
using System.Runtime.InteropServices;
using static Interop;

namespace Tizen.TV.Multimedia.Aifw.Core
{
    static class ImageUtility
    {
        internal static readonly string LogTag = "Tizen.Multimedia.Aifw.Core";
        internal static IntPtr CreateNativeBuffer(byte[] input_buffer, int buffersize, int width, int height, int channel)
        {
            Log.Info(LogTag, "buffersize: " + String.Format("{0}", buffersize));
            Log.Info(LogTag, "width: " + String.Format("{0}", width));
            Log.Info(LogTag, "height: " + String.Format("{0}", height));
            Log.Info(LogTag, "channel: " + String.Format("{0}", channel));

            if (input_buffer == null)
            {
                throw new InvalidOperationException("image buffer is null");
            }

            // Only positive width, height and buffersize are required, and channel is passed
            // through unchecked. A buffersize larger than input_buffer.Length makes Marshal.Copy
            // throw.
            if (!(width > 0 && height > 0) || !(buffersize > 0))
            {
                throw new InvalidOperationException("Invalid width, height or buffer size ");
            }

            var nativeImageBuffer = Marshal.AllocHGlobal(buffersize);
            Marshal.Copy(input_buffer, 0, nativeImageBuffer, buffersize);

            return nativeImageBuffer;
        }

        internal static IntPtr CreateNativeRgbData(IntPtr native_rgb_buffer, int width, int height, int channel)
        {
            NativeRgbData nativeRgbData;
            nativeRgbData.buffer = native_rgb_buffer;
            nativeRgbData.width = width;
            nativeRgbData.height = height;
            nativeRgbData.channel = channel;
            int nativeRgbDataSize = Marshal.SizeOf(nativeRgbData);

            var nativeRgbDataPtr = Marshal.AllocHGlobal(nativeRgbDataSize);
            // fDeleteOld is false because the block was just allocated and holds no earlier
            // structure to release. The record stores only the buffer pointer, so the pixel buffer
            // must outlive it.
            Marshal.StructureToPtr(nativeRgbData, nativeRgbDataPtr, false);

            return nativeRgbDataPtr;
        }
    }
}
