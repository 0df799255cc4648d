/*
 * Wraps a native style-transfer engine that turns an input image file into an output image file.
 * Unlike AiCoaching, the constructor creates nothing; Init creates the native handle and
 * configures engine and style, and it must run before either Run overload. Deinit and Dispose
 * release the handle, after which Run throws ObjectDisposedException.
 */
using System;
using static Interop;

using Tizen;
using Tizen.Multimedia;

namespace Tizen.TV.Multimedia.Aifw.Api
{
    public class PasticheGenerator : IDisposable
    {
        internal static readonly string LogTag = "Tizen.Multimedia.Aifw.Api";

        IntPtr handle_ = IntPtr.Zero;
        private bool disposed_ = false;

        public PasticheGenerator()
        {
            Log.Info(LogTag, "PasticheGenerator()");
        }

        public void Init(PasticheGeneratorEngine engine, PasticheGeneratorTargetStyle style)
        {
            Log.Info(LogTag, "Init!!");
            // A zero handle after Create makes VerifyHandle throw InvalidOperationException before
            // native Init is reached.
            NativePasticheGenerator.Create(out handle_);
            Log.Info(LogTag, "created handle:[" + handle_.ToString() + "]");
            handle_.VerifyHandle("PasticheGenerator Handle creation failed");

            // If Init fails here, the handle is already set, so Deinit or Dispose still destroys
            // it.
            NativePasticheGenerator.Init(handle_, engine, style).VerifyOperation("PasticheGenerator Init failed");
        }

        public void Run(string input_file, string output_file)
        {
            Log.Info(LogTag, "Run with an image File");
            // Throws ObjectDisposedException when Init was never called or the handle was already
            // destroyed.
            Checker.ValidateObject(ref handle_, disposed_);

            NativePasticheGenerator.Run(handle_, input_file, output_file).VerifyOperation("PasticheGenerator Runfile failed");
        }

        public void Run(string input_file, string output_file, int dst_width, int dst_height)
        {
            Log.Info(LogTag, "Run after resizing an image file");
            Checker.ValidateObject(ref handle_, disposed_);

            NativePasticheGenerator.Run(handle_, input_file, output_file, dst_width, dst_height).VerifyOperation("PasticheGenerator Runfile failed");
        }

        public void Deinit()
        {
            Log.Info(LogTag, "Deinit");
            // Calling Deinit without a handle, or a second time, does nothing.
            if (!(handle_.Equals(IntPtr.Zero)))
            {
                NativePasticheGenerator.Deinit(handle_).VerifyOperation("Deinit failed");
                // Destroy takes the handle by reference; the explicit zeroing that follows
                // guarantees the zero state whatever the native side writes back.
                NativePasticheGenerator.Destroy(out handle_).VerifyOperation("Destroy handle failed");
                handle_ = IntPtr.Zero;
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
        }

        ~PasticheGenerator()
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
                // Deinit errors are logged rather than rethrown, and the finally block marks the
                // instance disposed either way.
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
                handle_ = IntPtr.Zero;
                disposed_ = true;
            }
        }
    }
}
