/*
 * Wraps a native AI coaching engine in a class that owns a native handle. The constructor creates
 * the handle, and Deinit or Dispose destroys it; Init, Start, Stop and the user-position calls
 * forward to native functions in between. Each forwarding call first passes
 * Checker.ValidateObject, and Checker.VerifyOperation turns a Fail result into an
 * InvalidOperationException. Native output, error and event notifications reach static trampoline
 * methods, which recover the caller's user data from a GCHandle and invoke user delegates held in
 * static fields, so every instance shares them. GetActivityList copies a native struct array into
 * managed values, relying on struct sizes that the ConfirmStructureSize methods compare.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using static Interop;

using Tizen;
using Tizen.Multimedia;

namespace Tizen.TV.Multimedia.Aifw.Api
{
    /// <summary>
    /// Extension helpers shared by all three wrappers to turn native results and handle state into
    /// exceptions.
    /// </summary>
    internal static class Checker
    {
        public static void VerifyOperation(this AifwApiResult result, string message)
        {
            // Only the Fail value throws; any other result value passes silently.
            if (result == AifwApiResult.Fail)
            {
                throw new InvalidOperationException(message);
            }
        }
        public static void VerifyHandle(this IntPtr ptr, string message)
        {
            if (ptr == IntPtr.Zero)
            {
                // A zero handle is reported through VerifyOperation, so it surfaces as
                // InvalidOperationException rather than a disposed error.
                VerifyOperation(AifwApiResult.Fail, message);
            }
        }
        public static void ValidateObject(ref IntPtr obj, bool disposed)
        {
            // The zero check comes first, so after Deinit or Dispose (both zero the handle)
            // callers see the "not created yet" message rather than the "disposed" one.
            if (obj == IntPtr.Zero)
            {
                throw new ObjectDisposedException("The instance is not created yet.");
            }

            if (disposed == true)
            {
                throw new ObjectDisposedException("The instance is disposed");
            }
        }
    }

    public class AiCoaching : IDisposable
    {
        internal static readonly string LogTag = "Tizen.Multimedia.Aifw.Api";

        IntPtr handle_ = IntPtr.Zero;
        List<AiCoachingActivity> activity_list_ = new List<AiCoachingActivity>();

        /// <summary>
        /// These fields are static, so setting a callback on one instance replaces it for every
        /// AiCoaching instance, and the last output and error values are shared too.
        /// </summary>
        static AiCoachingOutput output_;
        static AiCoachingErrorType error_;
        static AiCoachingEventType eventtype_;
        static OutputCallback output_cb_;
        static ErrorCallback error_cb_;
        static EventCallback event_cb_;
        private bool disposed_ = false;


        /// <summary>
        /// The delegates handed to native code are kept in static fields so they stay reachable for
        /// the garbage collector while native code may still call them.
        /// </summary>
        private static NativeAiCoaching.OutputCallback TransferOutputCB = new NativeAiCoaching.OutputCallback(TransferOutputCallback);
        private static NativeAiCoaching.ErrorCallback TransferErrorCB = new NativeAiCoaching.ErrorCallback(TransferErrorCallback);
        private static NativeAiCoaching.EventCallback TransferEventCB = new NativeAiCoaching.EventCallback(TransferEventCallback);

        public AiCoaching()
        {
            // The handle is created here and nowhere else, so once Deinit destroys it the instance
            // cannot be initialised again.
            NativeAiCoaching.Create(out handle_);

            Log.Info(LogTag, "created handle:[" + handle_.ToString() + "]");

            handle_.VerifyHandle("AiCoaching Handle creation failed");
        }

        public bool IsSupported()
        {
            Log.Info(LogTag, "check AI Coaching supported or not");

            // This native query takes no handle, so it needs no validation and works even after
            // disposal.
            bool ret = NativeAiCoaching.IsSupported();

            if (ret == true)
            {
                Log.Info(LogTag, "AI Coaching is supported");
                return true;
            }

            Log.Info(LogTag, "AI Coaching is not supported");
            return false;
        }

        public void SetOutputCallback(OutputCallback output_cb, object user_data)
        {
            Log.Info(LogTag, "SetOutputCallback");
            Checker.ValidateObject(ref handle_, disposed_);

            // The GCHandle keeps user_data alive and gives native code an IntPtr that
            // TransferOutputCallback converts back to the object.
            GCHandle gch = GCHandle.Alloc(user_data);
            var context = (IntPtr)gch;

            // The delegate is stored before registration, so a notification arriving during the
            // native call already finds it.
            output_cb_ = output_cb;
            NativeAiCoaching.SetOutputCallback(handle_, TransferOutputCB, context).VerifyOperation("AiCoaching SetOutputCallback failed");
        }

        public void SetErrorCallback(ErrorCallback error_cb, object user_data)
        {
            Log.Info(LogTag, "SetErrorCallback");
            Checker.ValidateObject(ref handle_, disposed_);

            GCHandle gch = GCHandle.Alloc(user_data);
            var context = (IntPtr)gch;

            error_cb_ = error_cb;
            NativeAiCoaching.SetErrorCallback(handle_, TransferErrorCB, context).VerifyOperation("AiCoaching SetErrorCallback failed");
        }
        public void SetEventcallback(EventCallback event_cb, object user_data)
        {
            Log.Info(LogTag, "SetEventcallback");
            Checker.ValidateObject(ref handle_, disposed_);

            GCHandle gch = GCHandle.Alloc(user_data);
            var context = (IntPtr)gch;

            event_cb_ = event_cb;

            NativeAiCoaching.SetEventCallback(handle_, TransferEventCB, context).VerifyOperation("AiCoaching EventCallback failed");
        }

        public void SetScalerForCapture(AiCoachingScalerType scaler_type)
        {
            Log.Info(LogTag, "SetScalerForCapture - type:" + scaler_type.ToString());
            Checker.ValidateObject(ref handle_, disposed_);

            NativeAiCoaching.SetScalerForCapture(handle_, scaler_type).VerifyOperation("Set Scaler failed");
        }

        public void SetCaptureResourceId(int resource_id)
        {
            Log.Info(LogTag, "capture - resource ID:" + resource_id.ToString());
            Checker.ValidateObject(ref handle_, disposed_);

            NativeAiCoaching.SetCaptureResourceId(handle_, resource_id).VerifyOperation("Set Resource ID failed");
        }


        public void Init()
        {
            Log.Info(LogTag, "Init");
            Checker.ValidateObject(ref handle_, disposed_);

            NativeAiCoaching.Init(handle_).VerifyOperation("AiCoaching Init failed");
        }

        public void GetActivityList(out List<AiCoachingActivity> activity_list)
        {
            Log.Info(LogTag, "GetActivityList");
            Checker.ValidateObject(ref handle_, disposed_);

            int activity_list_count;
            IntPtr pActivityList = IntPtr.Zero;
            // Native code returns a pointer to a contiguous array of activity structs and the
            // element count.
            NativeAiCoaching.GetActivityList(handle_, out pActivityList, out activity_list_count).VerifyOperation("Get Activity List failed");

            // The stride must equal the native struct size, which ConfirmStructureSizeOfActivity
            // checks; with a size of 16 and a count of 3, elements are read at offsets 0, 16 and
            // 32.
            int structSize = Marshal.SizeOf(typeof(NativeAiCoachingActivityS));
            Log.Info(LogTag, "number of activities: " + activity_list_count.ToString());

            // The cached list is cleared and refilled, so a list returned by an earlier call
            // changes along with it.
            activity_list_.Clear();
            for (int i = 0; i < activity_list_count; ++i)
            {
                NativeAiCoachingActivityS nativeActivity = (NativeAiCoachingActivityS)Marshal.PtrToStructure(pActivityList, typeof(NativeAiCoachingActivityS));
                AiCoachingActivity myActivity;

                myActivity.name = nativeActivity.name;
                myActivity.type = nativeActivity.type;
                activity_list_.Add(myActivity);

                Log.Info(LogTag, "idx[" + i.ToString() + "] name:" + myActivity.name + ", type:" + myActivity.type.ToString());

                pActivityList = IntPtr.Add(pActivityList, structSize);
            }

            // The caller receives the cached field itself, not a copy.
            activity_list = activity_list_;
        }

        public void Start(string activity_name)
        {
            Log.Info(LogTag, "Start");
            Checker.ValidateObject(ref handle_, disposed_);

            NativeAiCoaching.Start(handle_, activity_name).VerifyOperation("Start failed");
        }

        public void StartUserPositionCheck(AiCoachingDetectionArea detection_area, int checking_duration_msec)
        {
            Log.Info(LogTag, "StartUserPositionCheck");
            Checker.ValidateObject(ref handle_, disposed_);

            NativeAiCoaching.StartUserPositionCheck(handle_, detection_area, checking_duration_msec).VerifyOperation("StartUserPositionCheck failed");
        }

        public void StopUserPositionCheck()
        {
            Log.Info(LogTag, "StopUserPositionCheck");
            Checker.ValidateObject(ref handle_, disposed_);

            NativeAiCoaching.StopUserPositionCheck(handle_).VerifyOperation("StopUserPositionCheck failed");
        }

        public void Stop()
        {
            Log.Info(LogTag, "Stop");
            Checker.ValidateObject(ref handle_, disposed_);

            NativeAiCoaching.Stop(handle_).VerifyOperation("Stop failed");
        }

        public void Deinit()
        {
            Log.Info(LogTag, "Deinit");
            Checker.ValidateObject(ref handle_, disposed_);

            // If native Deinit fails, the exception skips Destroy and the handle stays set, so
            // Dispose will try Deinit again.
            NativeAiCoaching.Deinit(handle_).VerifyOperation("Deinit failed");
            NativeAiCoaching.Destroy(handle_).VerifyOperation("Destroy handle failed");

            // Zeroing the handle makes later validated calls throw ObjectDisposedException.
            handle_ = IntPtr.Zero;
        }

        private static int TransferOutputCallback(IntPtr output, IntPtr user_data)
        {
            // The native output struct is copied into the shared static field, whose layout must
            // match the native size checked by ConfirmStructureSizeOfOutput.
            output_ = (AiCoachingOutput)Marshal.PtrToStructure(output, typeof(AiCoachingOutput));

            Log.Info(LogTag, "transfer output from Native-lib to User IsCountIncreased : " + output_.IsCountIncreased.ToString());
            Log.Info(LogTag, "transfer output from Native-lib to User pose hilding : " + output_.IsPoseHolding.ToString());
            Log.Info(LogTag, "transfer output from Native-lib to User form accuracy level: " + output_.ConfidenceGrade.ToString());
            Log.Info(LogTag, "transfer output from Native-lib to User bbox roi left " + output_.Bbox.Left.ToString() + " top " + output_.Bbox.Top.ToString() + " width " + output_.Bbox.Width.ToString() + " height " + output_.Bbox.Height.ToString());

            var gch = (GCHandle)user_data;
            object data = gch.Target;

            // The user delegate gets a reference to the static copy, and a reference to a local
            // holding the target, so reassigning userData does not change the stored GCHandle
            // target.
            output_cb_(ref output_, ref data);

            // The result of the user delegate is discarded, and native code always receives 0.
            return 0;
        }

        private static int TransferErrorCallback(AiCoachingErrorType error, IntPtr user_data)
        {
            Log.Info(LogTag, "transfer error from Native-lib to User: ");

            var gch = (GCHandle)user_data;
            object data = gch.Target;
            error_ = error;

            error_cb_(error_, data);

            return 0;
        }

        private static int TransferEventCallback(AiCoachingEventType eventype, IntPtr user_data)
        {
            Log.Info(LogTag, "transfer event from Native-lib to User: ");
            eventtype_ = eventype;

            var gch = (GCHandle)user_data;
            object data = gch.Target;
            event_cb_(eventtype_, data);

            return 0;
        }

        /// <summary>
        /// Returns false when the managed and native activity struct sizes differ, in which case
        /// the stride used by GetActivityList would misread the array.
        /// </summary>
        public bool ConfirmStructureSizeOfActivity()
        {
            int size_cs = Marshal.SizeOf(typeof(NativeAiCoachingActivityS));
            int size_native = NativeAiCoaching.GetSizeOfAiCoachingActivityS();

            if (size_cs != size_native)
            {
                Log.Error(LogTag, "different. (C# side) " + size_cs.ToString() + "/(Native) " + size_native.ToString());
                return false;
            }

            Log.Info(LogTag, "same. (C# side) " + size_cs.ToString() + "/(Native) " + size_native.ToString());
            return true;
        }

        public bool ConfirmStructureSizeOfOutput()
        {
            // Same check as above for the output struct copied in TransferOutputCallback.
            int size_cs = Marshal.SizeOf(typeof(AiCoachingOutput));
            int size_native = NativeAiCoaching.GetSizeOfAiCoachingOutputS();

            if (size_cs != size_native)
            {
                Log.Error(LogTag, "different. (C# side) " + size_cs.ToString() + "/(Native) " + size_native.ToString());
                return false;
            }

            Log.Info(LogTag, "same. (C# side) " + size_cs.ToString() + "/(Native) " + size_native.ToString());
            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~AiCoaching()
        {
            this.Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            // A second Dispose, or the finalizer after Dispose, returns here without touching
            // native code.
            if (disposed_)
                return;

            // Release any unmanaged objects
            // Set the object references to null
            try
            {
                // Any exception from Deinit is logged and swallowed so disposal always finishes.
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
                // Runs even when Deinit throws, so the instance ends up marked disposed with a
                // zero handle.
                handle_ = IntPtr.Zero;
                disposed_ = true;
            }
        }

        [Description("@So : /usr/lib/libaifw_api_vision_ai_coaching.so@Function : get_size_of_ai_coaching_activity_s")]
        internal struct NativeAiCoachingActivityS
        {
            /// <summary>
            /// The name is marshalled as a pointer to a null-terminated ANSI string, so the field's
            /// size is pointer size.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            internal string name;
            internal AiCoachingActivityType type;
        }
        /// <summary>
        /// Signatures the user supplies to the SetOutputCallback, SetErrorCallback and
        /// SetEventcallback methods; their return values are ignored by the trampolines.
        /// </summary>
        public delegate int OutputCallback(ref AiCoachingOutput output, ref object userData);
        public delegate int ErrorCallback(AiCoachingErrorType error, object userData);
        public delegate int EventCallback(AiCoachingEventType eventType, object userData);
    }
}
