using System;
using System.Linq;
using static Tizen.TV.Broadcast.Pvr.Types;
namespace Tizen.TV.Broadcast.Pvr
{
    /// <summary>
    /// Provides Utilitlies for PVR
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class UtilAPI
    {
        /// <summary>
        /// Lazy, process-wide singleton with the same privilege gate and double-checked locking as
        /// the other API classes.
        /// </summary>
        private static UtilAPI instance = null;
        private static object locker = new object();

        private UtilAPI()
        {
            if (!PrivilegeChecker.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// Gets the instance of UtilAPI class.
        /// </summary>
        /// <returns> an instance of UtilAPI class. </returns>
        /// <since_tizen> 4 </since_tizen>
        public static UtilAPI GetInstance()
        {
            Interop.Logger.Fatal("UtilAPI GetInstance");
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new UtilAPI();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Return Pvr information for the given PVR file
        /// </summary>
        /// <param name="filePath">File path want to get pvr information</param>
        /// <param name="pvrInfo">Result PVR information of given file</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetPvrFileInfo(string filePath, ref PvrFileInfo pvrInfo)
        {
            Interop.Logger.Fatal("UtilAPI GetPvrFileInfo");
            // filePath is marshalled as a string to native code, and pvrInfo is filled in place.
            return PvrServiceCTypeAPI.svc_pvr_get_pvr_file_info(filePath, ref pvrInfo);
        }

        /// <summary>
        /// Delete the given recorded file and ts file. If selected file is left over, repeat recursively. Otherwise, stop.
        /// </summary>
        /// <param name="filePath">Target recorded file path</param>
        /// <param name="result">Result success of fail</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int DeleteRecordFile(string filePath, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run GetRecordingServiceidList ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_delete_record_file(filePath, ref resultInt);
            // Only 1 counts as deleted; result is set even when ret reports an error.
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if Recorded File is Recorded Locally
        /// </summary>
        /// <param name="filePath">File path to check Local</param>
        /// <param name="result">Check if Locally Recorded or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsFileRecordedLocal(string filePath, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsFileRecordedLocal ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_file_recorded_local(filePath, ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if PVR recording is working on given recording file path.
        /// </summary>
        /// <param name="filePath">File path want to check recording</param>
        /// <param name="result">Result success of fail.</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsRecordingFile(string filePath, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsRecordingFile ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_recording_file(filePath, ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if it supports PVR feature
        /// </summary>
        /// <param name="result">Result whether support pvr or not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsSupportPvr(ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsSupportPvr ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_support_pvr(ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Get number of total system recorded
        /// </summary>
        /// <param name="count">Recorded number</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetSystemRecordNum(ref int count)
        {
            Interop.Logger.Fatal("==================== Run GetSystemRecordNum ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_system_record_num(ref count);
        }

        /// <summary>
        /// Check if whole duration exceeded 4GB
        /// </summary>
        /// <remarks>
        /// If whole file duration exceeded 4GB, file list panel cannot display properly because file string is trimmed
        /// So we have to notify, current recording file length exceeded maximum file length recordable (Default 4GB)
        /// </remarks>
        /// <param name="fileName">Check file name. This is bsd file not ts file</param>
        /// <param name="limitFile">1 : file is exceeded 4GB, 0 : not</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsThisWholeFileExceededRetentionLimit(string fileName, ref bool limitFile)
        {
            Interop.Logger.Fatal("==================== Run IsThisWholeFileExceededRetentionLimit ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_this_whole_file_exceeded_retention_limit(fileName, ref resultInt);
            // limitFile is true only when the native value is exactly 1.
            limitFile = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Check if Thumbnail is valid now
        /// </summary>
        /// <remarks>
        /// If the time is playing right now(current play time), we cannot get right image at that time. So it should be playback 10 secs
        /// </remarks>
        /// <param name="fileName">bsd file name</param>
        /// <param name="position">current playback position. if the position > 10 thumbnail is valid, otherwise not valid</param>
        /// <param name="result">result</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsThumbnailValid(string fileName, int position, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsThumbnailValid ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_thumbnail_valid(fileName, position, ref resultInt);
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Get CI thumbnail type from file
        /// </summary>
        /// <param name="filename">.inf file name path</param>
        /// <param name="thumbType">thumbnail type from inf file</param>
        /// <param name="result">result file exist?</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetCIThumbType(string filename, ref PsPvrThumbType thumbType, ref bool result)
        {
            Interop.Logger.Fatal("==================== Run GetCIThumbType ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_get_ci_thumb_type(filename, ref thumbType, ref resultInt);
            // thumbType is filled directly by the native call; result reflects whether that call
            // reported 1.
            result = (resultInt == 1) ? true : false;
            return ret;
        }
    }
}
