using System;
using System.Runtime.InteropServices;
using static Tizen.TV.Broadcast.Pvr.Types;
using System.Security;
namespace Tizen.TV.Broadcast.Pvr
{
    /// <summary>
    /// Provides Methods for PVR devices.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class DeviceAPI
    {
        /// <summary>
        /// Same lazy, process-wide singleton pattern as ControlAPI, with its own lock object.
        /// </summary>
        private static DeviceAPI instance = null;
        private static object locker = new object();

        private DeviceAPI()
        {
            // The privilege check runs once per process, when the first successful instance is
            // created.
            if (!PrivilegeChecker.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// Gets the instance of DeviceAPI.
        /// </summary>
        /// <returns> an instance of DeviceAPI. </returns>
        /// <since_tizen> 4 </since_tizen>
        public static DeviceAPI GetInstance()
        {
            Interop.Logger.Fatal("==================== Run GetInstance ====================");
            // Double-checked creation: the outer check avoids taking the lock after the first
            // call, and the inner check prevents a second construction.
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new DeviceAPI();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Check whether PVR device is need run performance test
        /// </summary>
        /// <param name="result">Getting the result indicates whether the device test is performed.</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsNeedPerformanceTest(ref bool result)
        {
            Interop.Logger.Fatal("==================== Run IsNeedPerformanceTest ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_need_performance_test(ref resultInt);
            // Only the value 1 means a test is needed; result is written whatever ret is.
            result = (resultInt == 1) ? true : false;
            return ret;
        }

        /// <summary>
        /// Start PVR performance test
        /// </summary>
        /// <remarks>
        /// The performance test will be finished then application will receive the event "PSIWILLDS_EVENT_PVR_PERFORMANCE_TEST_RESULT"
        /// </remarks>
        /// <param name="devHandle">Selected PVR device handle for performance test</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int StartPerformanceTest(int devHandle)
        {
            Interop.Logger.Fatal("==================== Run StartPerformanceTest ====================");
            return PvrServiceCTypeAPI.svc_pvr_start_performance_test(devHandle);
        }

        /// <summary>
        /// Get performance test results
        /// </summary>
        /// <param name="devHandle">Selected device handle of performance test</param>
        /// <param name="result">Getting the result</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetPerformanceTestResult(int devHandle, ref PsResult result)
        {
            Interop.Logger.Fatal("==================== Run GetPerformanceTestResult ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_performance_test_result(devHandle, ref result);
        }

        /// <summary>
        /// Set default Rec device
        /// </summary>
        /// <param name="devHandle">Device handle to set device for direct recording</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int SetDefaultRecDevice(int devHandle)
        {
            Interop.Logger.Fatal("==================== Run SetDefaultRecDevice ====================");
            return PvrServiceCTypeAPI.svc_pvr_set_default_rec_device(devHandle);
        }

        /// <summary>
        /// Get the handle of default device for direct recording.
        /// </summary>
        /// <param name="devHandle">The handle of default device for PVR</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetDefaultRecDevice(ref int devHandle)
        {
            Interop.Logger.Fatal("==================== Run GetDefaultRecDevice ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_default_rec_device(ref devHandle);
        }

        /// <summary>
        /// Return the handle of devices attached.
        /// </summary>
        /// <param name="deviceHandleList">return device list whether we can play or record
        ///  When getting PSPVRSERVICE_PLAY_FLAG, we can play local device
        ///  When getting PSPVRSERVICE_REC_FLAG, we can record local device
        ///  It means only if we got PSPVRSERVICE_REC_FLAG, we can call recording APIs.</param>
        /// <param name="numOfItem">number of item</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetDeviceList([Out] int[] deviceHandleList, ref int numOfItem)
        {
            Interop.Logger.Fatal("==================== Run GetDeviceList ====================");
            // The native side may fill up to deviceHandleList.Length entries; numOfItem receives
            // the actual count. [Out] marshals the filled array back to the caller.
            return PvrServiceCTypeAPI.svc_pvr_get_device_list(deviceHandleList, deviceHandleList.Length, ref numOfItem);
        }

        /// <summary>
        /// Return device information.
        /// </summary>
        /// <param name="devHandle">Given device handle</param>
        /// <param name="devInfo">Device information</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int GetDeviceInfo(int devHandle, ref PsDeviceInfo devInfo)
        {
            Interop.Logger.Fatal("==================== Run GetDeviceInfo ====================");
            return PvrServiceCTypeAPI.svc_pvr_get_device_info(devHandle, ref devInfo);
        }

        /// <summary>
        /// Check that there is available local device.
        /// </summary>
        /// <param name="result">Device status.</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public int IsAvailableDevice(ref DeviceStatus result)
        {
            Interop.Logger.Fatal("==================== Run IsAvailableDevice ====================");
            uint resultInt = 0;
            int ret = PvrServiceCTypeAPI.svc_pvr_is_available(ref resultInt);
            // The raw value is cast straight to DeviceStatus without a range check, so an
            // unexpected native value produces an enum value that has no name.
            result = (DeviceStatus)resultInt;
            return ret;
        }
    }
}
