/*
 * Wraps a native picture enhancement engine that processes a source image file into a destination
 * file. The constructor only logs, and Init creates the native handle and configures it with the
 * enhancer type. RunFile needs a live handle, and Deinit or Dispose destroys it, so a disposed
 * instance cannot run again.
 */
using System;
using static Interop;

using Tizen;
using Tizen.Multimedia;

namespace Tizen.TV.Multimedia.Aifw.Api
{
    public class PictureEnhancer : IDisposable
    {
        internal static readonly string LogTag = "Tizen.Multimedia.Aifw.Api";

        IntPtr handle_ = IntPtr.Zero;
        private bool disposed_ = false;

        public PictureEnhancer()
        {
            Log.Info(LogTag, "PictureEnhancer()");
        }

        public void Init(PictureEnhancerType type)
        {
            Log.Info(LogTag, "Init!!");
            // A failed Create leaves a zero handle, which VerifyHandle reports as
            // InvalidOperationException.
            NativePictureEnhancer.Create(out handle_);
            Log.Info(LogTag, "created handle:[" + handle_.ToString() + "]");
            handle_.VerifyHandle("PictureEnhancer Handle creation failed");

            NativePictureEnhancer.Init(handle_, type).VerifyOperation("PictureEnhancer Init failed");
        }

        public void RunFile(string src_file, string dest_file)
        {
            Log.Info(LogTag, "RunFile");
            // Without a prior successful Create in Init, or after Deinit, this throws
            // ObjectDisposedException.
            Checker.ValidateObject(ref handle_, disposed_);

            NativePictureEnhancer.RunFile(handle_, src_file, dest_file).VerifyOperation("Runfile failed");
        }

        public void Deinit()
        {
            Log.Info(LogTag, "Deinit");
            // Skipping a zero handle makes repeated Deinit calls harmless.
            if (!(handle_.Equals(IntPtr.Zero)))
            {
                NativePictureEnhancer.Deinit(handle_).VerifyOperation("Deinit failed");
                NativePictureEnhancer.Destroy(out handle_).VerifyOperation("Destroy handle failed");
                handle_ = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Once disposed, the finalizer has nothing left to release, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        ~PictureEnhancer()
        {
            this.Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (disposed_)
                return;

            // Release any unmanaged objects
            // Set the object references to null
            try
            {
                // Failures from Deinit are logged and swallowed.
                if (handle_ != IntPtr.Zero)
                    Deinit();
                Log.Info(LogTag, "this.Deinit() is called.");
            }
            catch (Exception e)
            {
                Log.Error(LogTag, "ex : " + e.Message);
            }
            finally
            {
                // Set even when Deinit throws, so later calls fail validation instead of reusing
                // the handle.
                handle_ = IntPtr.Zero;
                disposed_ = true;
            }
        }
    }
}
