using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static Interop.NativeCommon;

namespace Tizen.TV.Multimedia.Aifw.Core
{
    /// <summary>
    /// This class uses to detect face in a image
    /// </summary>
    public class FaceDetection : IDisposable
    {
        private IntPtr handle_ = IntPtr.Zero;
        private bool disposed_ = false;
        internal static readonly string LogTag = "Tizen.Multimedia.Aifw.Core";

        /// <summary>
        /// Mirrors one native box as four consecutive ints in the order x, y, width, height.
        /// </summary>
        internal struct BoxForMarshalling
        {
            /// <summary>
            /// SizeConst is needed so the marshaller reads exactly four ints, which makes the
            /// struct 16 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            internal int[] box;
        }

        /// <summary>
        /// The constructor of the FaceDetection
        /// </summary>

        public FaceDetection()
        {
            Log.Info(LogTag, "FaceDetection()");
        }

        /// <summary>
        /// This method is used to initialize FaceDetection instance
        /// </summary>
        /// <param name="type">It indicates the Face Detection Type</param>

        public void Init(FaceDetectionType type)
        {
            Log.Info(LogTag, "Init FaceDetection");
            // The created handle is not checked before Init, so a failed Create shows up only
            // through Init's result.
            Interop.NativeFaceDetection.Create(out handle_);
            Log.Info(LogTag, "created handle:[" + handle_.ToString() + "]");
            Log.Info(LogTag, "type : " + type.ToString());
            Checker.VerifyOperation(Interop.NativeFaceDetection.Init(handle_, type), "FaceDetection Init failed");
        }

        /// <summary>
        /// Both native input allocations are freed right after Run, so they are not held once the
        /// native call returns.
        /// </summary>
        private void Run_(byte[] input_buffer, int buffersize, int width, int height, int channel, out List<Box> outputs, out int nb_outputs)
        {
            IntPtr buffer = ImageUtility.CreateNativeBuffer(input_buffer, buffersize, width, height, channel);
            Checker.VerifyHandle(buffer, "Get IntPtr Buffer failed");
            IntPtr input = ImageUtility.CreateNativeRgbData(buffer, width, height, channel);
            Checker.VerifyHandle(input, "GetNativeRgbData failed");

            IntPtr output_ptr = IntPtr.Zero; nb_outputs = 0;

            // The return value of Run is not checked; a failure is detected only through a zero
            // output pointer.
            Interop.NativeFaceDetection.Run(handle_, input, out output_ptr, out nb_outputs);

            // Frees the pixel buffer and the struct that points to it; neither is used after the
            // native call.
            Marshal.FreeHGlobal(buffer);
            Marshal.FreeHGlobal(input);

            // The input memory is freed before this check, so throwing here does not leak it.
            if (output_ptr == IntPtr.Zero)
            {
                throw new InvalidOperationException("output is null");
            }

            List<Box> boxes = new List<Box>();
            Box box;
            // This is the stride between boxes in the native array; with four ints it is 16, so
            // box i starts at output_ptr + 16 * i.
            int size = Marshal.SizeOf(typeof(FaceDetection.BoxForMarshalling));
            IntPtr temp = output_ptr;
            // If nb_outputs is zero the loop is skipped and an empty list is returned.
            for (int i = 0; i < nb_outputs; i++)
            {
                FaceDetection.BoxForMarshalling boxmarshal = (FaceDetection.BoxForMarshalling)Marshal.PtrToStructure(temp, typeof(FaceDetection.BoxForMarshalling));
                box.x = boxmarshal.box[0];
                box.y = boxmarshal.box[1];
                box.width = boxmarshal.box[2];
                box.height = boxmarshal.box[3];
                Log.Info(LogTag, "[x,y,w,h]: " + boxmarshal.box[0].ToString() + "," + boxmarshal.box[1].ToString() + "," + boxmarshal.box[2].ToString() + "," + boxmarshal.box[3].ToString());
                boxes.Add(box);

                temp = IntPtr.Add(temp, size);
            }

            // The native box array is released only after every box has been copied into managed
            // Box values.
            Interop.NativeCommon.DeleteNativeBoxData(output_ptr, nb_outputs);

            output_ptr = IntPtr.Zero;
            temp = IntPtr.Zero;
            outputs = boxes;
            Log.Info(LogTag, "native run end");
        }

        /// <summary>
        /// This method is used by user directly to call tizen native's interop
        /// and to get face detection list from a image.
        /// </summary>
        /// <param name="input_buffer">It indicates the pointer of the input buffer</param>
        /// <param name="buffersize">It indicates the size of input buffer</param>
        /// <param name="width">It indicates the width of the input image.</param>
        /// <param name="height">It indicates the height of the input image.</param>
        /// <param name="channel">It indicates the pixel number of image. For instance, 3 means RGB image, 1 means RAW image.</param>
        /// <param name="outputs">It indicates the list of face detection response which is the rectangle of detected face.</param>
        /// <param name="nb_outputs">It indicates the number of the output responses.</param>

        public void Run(byte[] input_buffer, int buffersize, int width, int height, int channel, out List<Box> outputs, out int nb_outputs)
        {
            // Errors are swallowed here: callers get an empty list and a zero count instead of an
            // exception.
            try
            {
                Run_(input_buffer, buffersize, width, height, channel, out outputs, out nb_outputs);
            }
            catch (Exception e)
            {
                Log.Error(LogTag, "ex : " + e.Message);
                outputs = new List<Box>();
                nb_outputs = 0;
            }
        }

        /// <summary>
        /// To Release FaceDetection Instance.
        /// </summary>
        public void Deinit()
        {
            Log.Info(LogTag, "Deinit");
            // A zero handle means Init was never called or Deinit already ran, so repeated calls
            // do nothing.
            if (handle_.Equals(IntPtr.Zero))
            {
                return;
            }
            // If Deinit fails, VerifyOperation stops here, so Destroy is skipped and the handle
            // stays set.
            Checker.VerifyOperation(Interop.NativeFaceDetection.Deinit(handle_), "Deinit failed");
            Checker.VerifyOperation(Interop.NativeFaceDetection.Destroy(handle_), "Destroy handle failed");
            handle_ = IntPtr.Zero;
        }

        /// <summary>
        /// To Release Ai Instance.
        /// </summary>
        public void Dispose()
        {
            Log.Info(LogTag, "FaceDetection Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor - calls of Dispose(false) to free unmanaged resources.
        /// </summary>
        ~FaceDetection()
        {
            Log.Info(LogTag, "FaceDetection Destructor");
            Dispose(false);
        }

        /// <summary>
        /// To Release Ai Instance.
        /// </summary>
        /// <param name="disposing">
        /// If disposing equals true, managed and unmanaged resources both can be disposed.
        /// If disposing equals false, only unmanaged resources can be disposed.
        /// </param>
        private void Dispose(bool disposing)
        {
            Log.Info(LogTag, "SaliencyDetection Dispose(bool)");
            // The disposed flag keeps the native handle from being released twice by Dispose and
            // the finalizer.
            if (!disposed_)
            {
                // free unmanaged resources even instance didn't call Deinit
                try
                {
                    // if Deinit was called, handle is already invalid
                    if (handle_ != IntPtr.Zero)
                    {
                        Deinit();
                    }

                    Log.Info(LogTag, "this.Deinit() is called.");
                }
                catch (Exception e)
                {
                    Log.Error(LogTag, "ex : " + e.Message);
                }
                finally
                {
                    // Cleared even when Deinit throws, so a failed release is not tried again.
                    handle_ = IntPtr.Zero;
                    disposed_ = true;
                }
            }
        }
    }
}
