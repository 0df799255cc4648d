using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using static Interop;

namespace Tizen.TV.Multimedia.Aifw.Core
{
    /// <summary>
    /// Class for style transfer.
    /// </summary>
    public class StyleTransfer : IDisposable
    {
        internal static readonly string LogTag = "Tizen.Multimedia.Aifw.Core";
        private IntPtr handle_ = IntPtr.Zero;
        private bool disposed_ = false;

        /// <summary>
        /// constructor
        /// </summary>
        /// <version>4.3</version>
        public StyleTransfer()
        {
            Log.Info(LogTag, "StyleTransfer()");
        }

        /// <summary>
        /// Init specific object of style transfer.
        /// </summary>
        /// <remarks>
        /// It stands for preparing models and other necessary variables.
        /// Check whether models exist in the corresponding location.
        /// </remarks>
        /// <version>4.3</version>
        /// <param name="engine">The engine type to be initialized.</param>
        /// <param name="target">The target style type because it doesn't support multi-style now</param>
        /// <exception cref="InvalidOperationException">Invalid operation</exception>
        public void Init(StyleTransferEngine engine, StyleTransferTargetStyle target)
        {
            Log.Info(LogTag, "Init");
            // Create runs again on every call, so calling Init twice overwrites handle_ and the
            // first native handle is never destroyed.
            NativeStyleTransfer.Create(out handle_);
            Log.Info(LogTag, "created handle:[" + handle_ + "]");
            // A zero handle throws InvalidOperationException here, before Init is passed an
            // invalid handle.
            handle_.VerifyHandle("NativeStyleTransfer Handle creation failed");
            NativeStyleTransfer.Init(handle_, engine, target).VerifyOperation("StyleTransfer Init failed");
        }

        /// <summary>
        /// Shared by Run and RunAsync_. It throws on bad input or a bad native result, and on
        /// success returns the single native output that RgbData takes over.
        /// </summary>
        private IntPtr Run_(byte[] input_buffer, int buffersize, int width, int height, int channel)
        {
            // Copies the managed pixels into unmanaged memory, because the native struct can only
            // point at unmanaged data.
            var rgb_buffer = ImageUtility.CreateNativeBuffer(input_buffer, buffersize, width, height, channel);
            rgb_buffer.VerifyHandle("Get IntPtr Buffer failed");
            var rgb = ImageUtility.CreateNativeRgbData(rgb_buffer, width, height, channel);
            rgb.VerifyHandle("GetNativeRgbData failed");

            IntPtr output = IntPtr.Zero;
            int nb_output = 0;
            // The AifwCoreResult from Run is not checked, so a failure shows up only as a wrong
            // nb_output or a zero output.
            NativeStyleTransfer.Run(handle_, rgb, 1, out output, out nb_output);
            // Both native allocations are freed here, on every path that reaches the native call.
            // If that call throws, they are not freed.
            Marshal.FreeHGlobal(rgb_buffer);
            Marshal.FreeHGlobal(rgb);
            // Exactly one input is passed, so any output count other than one is treated as
            // failure.
            if (nb_output != 1)
            {
                throw new InvalidOperationException("nb_output is not 1");
            }

            if (output == IntPtr.Zero)
            {
                throw new InvalidOperationException("output is null");
            }
            Log.Info(LogTag, "native run end");
            return output;
        }

        /// <summary>
        /// The function of running style transfer.
        /// </summary>
        /// <remarks>
        /// input was converted to byte array since c# didn't support the input type of native
        /// </remarks>
        /// <version>4.3</version>
        /// <param name="input_buffer">The array of input rgb data</param>
        /// <param name="buffersize">The buffer size of input_buffer</param>
        /// <param name="width">The width of input</param>
        /// <param name="height">The height of input</param>
        /// <param name="channel">The channel of input</param>
        /// <param name="output">The result of style transfer operation</param>
        public void Run(byte[] input_buffer, int buffersize, int width, int height, int channel, out RgbData output)
        {
            // Errors are logged and turned into a null output, so callers must check for null
            // rather than catch an exception.
            try
            {
                output = new RgbData(Run_(input_buffer, buffersize, width, height, channel), 1);
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, "ex : " + ex.Message);
                output = null;
            }
        }

        /// <summary>
        /// The asynchronous function of style transfer
        /// <remarks>
        /// input was converted to byte array since c# didn't support the input type of native
        /// </remarks>
        /// </summary>
        /// <version>4.3</version>
        /// <param name="input_buffer">The array of input rgb data</param>
        /// <param name="buffersize">The buffer size of input_buffer</param>
        /// <param name="width">The width of input</param>
        /// <param name="height">The height of input</param>
        /// <param name="channel">The channel of input</param>
        public async Task<RgbData> RunAsync(byte[] input_buffer, int buffersize, int width, int height, int channel)
        {
            // Yields first, so the caller gets the task back before the native work starts.
            await Task.Yield();
            return await RunAsync_(input_buffer, buffersize, width, height, channel);
        }

        /// <summary>
        /// There is no await in this method, so it runs synchronously on whatever thread reaches it
        /// after the yield in RunAsync.
        /// </summary>
        private async Task<RgbData> RunAsync_(byte[] input_buffer, int buffersize, int width, int height, int channel)
        {
            try
            {
                return new RgbData(Run_(input_buffer, buffersize, width, height, channel), 1);
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, "ex : " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Deinit the object.
        /// Internal resources of the object are released.
        /// </summary>
        /// <version>4.3</version>
        public void Deinit()
        {
            Log.Info(LogTag, "Deinit");
            // A zero handle means Init was never called or Deinit already ran, so repeated calls
            // do nothing.
            if (handle_.Equals(IntPtr.Zero))
                return;
            // The native object is deinitialised before it is destroyed. If either step fails, the
            // exception leaves handle_ unchanged.
            NativeStyleTransfer.Deinit(handle_).VerifyOperation("Deinit failed");
            NativeStyleTransfer.Destroy(handle_).VerifyOperation("Destroy handle failed");
            handle_ = IntPtr.Zero;
        }

        /// <summary>
        /// Dispose the object.
        /// Internal resources of the object and the handle release
        /// </summary>
        /// <version>4.3</version>
        public void Dispose()
        {
            Log.Info(LogTag, "Dispose");
            Dispose(true);
            // The finalizer is skipped, because the native handle has already been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        /// <version>4.3</version>
        ~StyleTransfer()
        {
            Log.Info(LogTag, "Destructor");
            // Runs on the finalizer thread with disposing false. Only the native handle is
            // released, so no managed objects are touched.
            Dispose(false);
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        /// <version>4.3</version>
        /// <param name="disposing">disposing flag</param>
        private void Dispose(bool disposing)
        {
            Log.Info(LogTag, "Dispose(bool)");
            if (!disposed_)
            {
                // Release errors are logged and swallowed, so neither Dispose nor the finalizer
                // ever throws.
                try
                {
                    if (handle_ != IntPtr.Zero)
                    {
                        this.Deinit();
                    }
                    Log.Info(LogTag, "this.Deinit() is called.");
                }
                catch (Exception ex)
                {
                    Log.Error(LogTag, "ex : " + ex.Message);
                }
                finally
                {
                    // The handle is cleared and the object marked disposed even when Deinit
                    // failed, so no later call retries a half-released handle.
                    handle_ = IntPtr.Zero;
                    disposed_ = true;
                }
            }
        }
    }
}
