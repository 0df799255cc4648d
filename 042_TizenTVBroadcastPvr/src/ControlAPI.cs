using System;
using System.Linq;
using static Tizen.TV.Broadcast.Pvr.Types;
using System.Security;  //private API
namespace Tizen.TV.Broadcast.Pvr
{
    /// <summary>
    /// Provides Control methods for Service Module.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class ControlAPI
    {
        /// <summary>
        /// Created lazily by GetInstance and then shared by every caller in the process; the lock
        /// object below only guards that creation.
        /// </summary>
        private static ControlAPI instance = null;
        private static object locker = new object();

        /// <summary>
        /// Private so that GetInstance is the only way in; the platform privilege check therefore
        /// runs only once, when the shared instance is first built.
        /// </summary>
        private ControlAPI()
        {
            //Private API Permission Checker
            if (!PrivilegeChecker.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
               // Thrown before any native call is made, so a caller without the privilege never
               // gets an instance.
               throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// Gets the instance of ControlAPI class.
        /// </summary>
        /// <returns> an instance of ControlAPI class. </returns>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="MethodAccessException"> MethodAccessException will occurrs if the application does not have the privilege. </exception>
        public static ControlAPI GetInstance()
        {
            Interop.Logger.Fatal("==================== Run GetInstance ====================");
            // The first check skips the lock once the instance exists; the second check inside the
            // lock stops two threads that both saw null from building two instances.
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new ControlAPI();
                    }
                }
            }
            // If the constructor threw, instance is still null, so the next call runs the
            // privilege check again.
            return instance;
        }

        /// <summary>
        /// Get PVR device handle for local device
        /// </summary>
        /// <param name="handle">Device handle reserved</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int ReserveHandle(ref int handle)
        {
            Interop.Logger.Fatal("==================== Run ReserveHandle ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_handle(ref handle);
        }

        /// <summary>
        /// Get PVR recording device handle with given UUIDs
        /// </summary>
        /// <param name="handleList">Handle of which device will be used for recording</param>
        /// <param name="count">The number of given uuid device</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetHandleForRecord(int[] handleList, ref int count)
        {
            Interop.Logger.Fatal("==================== Run GetHandleForRecord ====================");
            // The array length is passed as the capacity the native side may fill; count receives
            // the number of entries actually written. A null array throws NullReferenceException
            // here, before the native call.
            return PvrServiceCTypeAPI.svc_pvr_get_handle_for_record(handleList, handleList.Length, ref count);
        }

        /// <summary>
        /// Get PVR playback device handle
        /// </summary>
        /// <param name="handle">Handle of device will be used for PVR playback handle </param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetHandleForPlayback(ref int handle)
        {
            Interop.Logger.Fatal("==================== Run GetHandleForPlayback ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_handle_for_playback(ref handle);
        }

        /// <summary>
        /// Release PVR device attached to given UUID
        /// </summary>
        /// <param name="handle">Handle of device which will be released</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int ReleaseHandle(int handle)
        {
            Interop.Logger.Fatal("==================== Run ReleaseHandle ====================");
            return PvrServiceCTypeAPI.svc_pvr_release_handle(handle);
        }

        /// <summary>
        /// PVR Play pause
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int PlayPause(int handle)
        {
            Interop.Logger.Fatal("==================== Run PlayPause ====================");
            return PvrServiceCTypeAPI.svc_pvr_play_pause(handle);
        }

        /// <summary>
        /// PVR Play frame by frame
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int PlayStepFrame(int handle)
        {
            Interop.Logger.Fatal("==================== Run PlayStepFrame ====================");
            return PvrServiceCTypeAPI.svc_pvr_step_frame(handle);
        }

        /// <summary>
        /// Resume to normal speed play
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int PlayResume(int handle)
        {
            Interop.Logger.Fatal("==================== Run PlayResume ====================");
            return PvrServiceCTypeAPI.svc_pvr_play_resume(handle);
        }

        /// <summary>
        /// Play Forward
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <param name="forwardType">Forward type</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int PlayForward(int handle, PsPlayForwardType forwardType)
        {
            Interop.Logger.Fatal("==================== Run PlayForward ====================");
            return PvrServiceCTypeAPI.svc_pvr_play_forward(handle, forwardType);
        }

        /// <summary>
        /// Play Rewind
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <param name="rewindType">Rewind type</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int PlayRewind(int handle, PsPlayRewindType rewindType)
        {
            Interop.Logger.Fatal("==================== Run PlayRewind ====================");
            return PvrServiceCTypeAPI.svc_pvr_play_rewind(handle, rewindType);
        }

        /// <summary>
        /// Play skip
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <param name="skipType">Skip type</param>
        /// <param name="skipPos">Skip time</param>
        /// <param name="rate">speed rate</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int PlaySkip(int handle, PsPlaySkipType skipType, int skipPos, int rate)
        {
            Interop.Logger.Fatal("==================== Run PlaySkip ====================");
            return PvrServiceCTypeAPI.svc_pvr_play_skip(handle, skipType, skipPos, rate);
        }

        /// <summary>
        /// Start PVR playback
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <param name="uri">Source Uri</param>
        /// <param name="startPos">Start position</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int PlayStart(int handle, string uri, int startPos)
        {
            Interop.Logger.Fatal("==================== Run PlayStart ====================");
            return PvrServiceCTypeAPI.svc_pvr_play_start(handle, uri, startPos);
        }

        /// <summary>
        /// Stop PVR playback
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int PlayStop(int handle)
        {
            Interop.Logger.Fatal("==================== Run PlayStop ====================");
            return PvrServiceCTypeAPI.svc_pvr_play_stop(handle);
        }

        /// <summary>
        /// Start PVR recording
        /// </summary>
        /// <param name="handle">PVR device handle for record</param>
        /// <param name="serviceId">service id</param>
        /// <param name="recordType">recording type</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int RecordStart(int handle, ulong serviceId, PsRecordType recordType)
        {
            Interop.Logger.Fatal("==================== Run RecordStart ====================");
            return PvrServiceCTypeAPI.svc_pvr_record_start(handle, serviceId, recordType);
        }

        /// <summary>
        /// Stop PVR recording
        /// </summary>
        /// <remarks>
        /// If this is called before PVR recording started, it acts as nop
        /// </remarks>
        /// <param name="handle">PVR device handle for record</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int RecordStop(int handle)
        {
            Interop.Logger.Fatal("==================== Run RecordStop ====================");
            return PvrServiceCTypeAPI.svc_pvr_record_stop(handle);
        }

        /// <summary>
        /// Start the recording in timeshifting
        /// </summary>
        /// <remarks>
        /// It is applied when timeshifting is working
        /// </remarks>
        /// <param name="handle">PVR device handle for record</param>
        /// <param name="switchType">the time tobe start from</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int SwitchToRecord(int handle, PsSwitchType switchType)
        {
            Interop.Logger.Fatal("==================== Run SwitchToRecord ====================");
            return PvrServiceCTypeAPI.svc_pvr_switch_to_record(handle, switchType);
        }

        /// <summary>
        /// Stop all pvr(Playback, Record, PiP, Cutting)
        /// </summary>
        /// <param name="handle">PVR device handle to stop playback or record</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int StopPvr(int handle)
        {
            Interop.Logger.Fatal("==================== Run StopPvr ====================");
            return PvrServiceCTypeAPI.svc_pvr_stop_pvr(handle);
        }

        /// <summary>
        /// get playback progress on PVR
        /// </summary>
        /// <param name="handle">PVR device handle for playback</param>
        /// <param name="result">Result for success, fail etc.</param>
        /// <param name="time">Play time</param>
        /// <param name="duration">Duration of pvr</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetProgress(int handle, ref PsResult result, ref long time, ref long duration)
        {
            Interop.Logger.Fatal("==================== Run GetProgress ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_progress(handle, ref result, ref time, ref duration);
        }

        /// <summary>
        /// Set default recording duration
        /// </summary>
        /// <remarks>
        /// 0 means no recording time limit
        /// </remarks>
        /// <param name="handle">PVR device handle for record</param>
        /// <param name="duration">Duration of pvr</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int SetRecordingMaxDuration(int handle, int duration)
        {
            Interop.Logger.Fatal("==================== Run SetRecordingMaxDuration ====================");
            return PvrServiceCTypeAPI.svc_pvr_set_recording_duration(handle, duration);
        }

        /// <summary>
        /// Gets the max recording duration.
        /// </summary>
        /// <param name="handle">PVR device handle for record</param>
        /// <param name="duration">Duration of pvr.</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetRecordingMaxDuration(int handle, ref int duration)
        {
            Interop.Logger.Fatal("==================== Run GetRecordingMaxDuration ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_recording_duration(handle, ref duration);
        }

        /// <summary>
        /// Check if channel changeable on recording
        /// </summary>
        /// <param name="serviceId">service id</param>
        /// <param name="result">result whether it is available or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsChChangeAvailableOnRecording(ulong serviceId, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run GetRecordingMaxDuration ====================");
            // Starts at 0, so if the native call leaves it unset the result reads as false.
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_ch_change_available_on_recording(serviceId, ref resultInt);
            // Only the exact value 1 maps to true; any other value, including a nonzero one such
            // as 2, reads as false.
            result = (resultInt == 1) ? true : false;
            // The native status is returned unchanged; result is written even when the call fails,
            // so check the return value before trusting result.
            return ret;
        }

        /// <summary>
        /// Get recording URI
        /// </summary>
        /// <param name="handle">PVR device handle for record</param>
        /// <param name="uri">Recording file path</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetRecordingUri(int handle, System.Text.StringBuilder uri)
        {
            Interop.Logger.Fatal("==================== Run GetRecordingUri ====================");
            // The native side writes the path into the caller's StringBuilder, so its capacity
            // must be large enough for the path before this call.
            return PvrServiceCTypeAPI.svc_pvr_get_recording_uri(handle, uri);
        }

        /// <summary>
        /// Get recording Inf File Path URI
        /// </summary>
        /// <param name="handle">PVR device handle for record</param>
        /// <param name="uri">Recording Inf File Path File path</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetInfUri(int handle, System.Text.StringBuilder uri)
        {
            Interop.Logger.Fatal("==================== Run GetInfUri ====================");
            // Uses the same native call as GetRecordingUri; the .inf path is derived from the
            // recording path rather than queried separately.
            int ret = PvrServiceCTypeAPI.svc_pvr_get_recording_uri(handle, uri);

            // Replaces every occurrence of ".srf", not only the extension. For example,
            // "/rec/a.srf" becomes "/rec/a.inf". A path without ".srf" comes back unchanged.
            uri.Replace(".srf", ".inf");
            // The rewrite and the log run even when ret is an error, so uri may hold whatever the
            // failed call left in it.
            string temp = String.Format("recordinguri = {0}",uri.ToString());
            Interop.Logger.Fatal(temp);

            return ret;
        }

        /// <summary>
        /// Check if recording available
        /// </summary>
        /// <param name="serviceId">service id</param>
        /// <param name="isTimeshift">timeshift or not</param>
        /// <param name="result">result</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsRecordingAvailable(ulong serviceId, PsRecordType isTimeshift, ref PsResult result)
        {
            Interop.Logger.Fatal("==================== Run IsRecordingAvailable ====================");
            return PvrServiceCTypeAPI.svc_pvr_precheck_recording_available(serviceId, isTimeshift, ref result);
        }

        /// <summary>
        /// Check if device is already timeshifting
        /// </summary>
        /// <param name="serviceId">service id</param>
        /// <param name="result">result if timeshifting or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsTimeshifting(ulong serviceId, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsTimeshifting ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_timeshifting(serviceId, ref resultInt);
            // The same 1-means-true mapping applies here and in every bool query below; the bool
            // is assigned whatever the status code is.
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if device is already recording
        /// </summary>
        /// <param name="serviceId">service id</param>
        /// <param name="result">result if timeshifting or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsRecording(ulong serviceId, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsRecording ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_recording(serviceId, ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if device is already timer recording
        /// </summary>
        /// <param name="serviceId">service id</param>
        /// <param name="result">result.It's 1 if the service id is being in timer recording, 0 otherwise.</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsTimerRecording(ulong serviceId, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsTimerRecording ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_timer_recording(serviceId, ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if PVR recording is working on any device.
        /// </summary>
        /// <param name="result">result whether it is recording or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsRecordingNow(ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsRecordingNow ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_recording_now(ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if PVR playback is working on any device.
        /// </summary>
        /// <param name="result">result whether it is playing multimedia or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsPlayingNow(ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsPlayingNow ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_playing_multimedia(ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Get max recordable time in system
        /// </summary>
        /// <param name="time">max recordable time</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetMaxRecordableTime(ref int time)
        {
            Interop.Logger.Fatal("==================== Run GetMaxRecordableTime ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_max_recordable_time(ref time);
        }

        /// <summary>
        /// Return in timeshifting now
        /// </summary>
        /// <param name="result">The result if timeshifting continue or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsTimeshiftingNow(ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsTimeshiftingNow ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_timeshifting_now(ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if source changeable on recording
        /// </summary>
        /// <param name="sourceType">source type</param>
        /// <param name="result">result whether it is available or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsSourceChangeAvailableOnRecording(int sourceType, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsSourceChangeAvailableOnRecording ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_source_change_available_on_recording(sourceType, ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Return service id list that are recording now
        /// </summary>
        /// <param name="service_id_list">a pointer to a list of service id</param>
        /// <param name="count">number of service id list</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetRecordingServiceidList(ulong[] service_id_list, ref int count)
        {
            Interop.Logger.Fatal("==================== Run GetRecordingServiceidList ====================");
            // The array length tells the native side how many service ids fit; count reports how
            // many were filled. A null array throws before the native call.
            return PvrServiceCTypeAPI.svc_pvr_get_recording_service_id_list(service_id_list, service_id_list.Length, ref count);
        }
    }
}
