using System;
using System.Collections.Generic;
using static Tizen.TV.Broadcast.Pvr.Types;
using System.Security;
using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.Pvr
{
    /// <summary>
    /// Provides callback features to receive PVR service events
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class RegisterAPI
    {
        /// <summary>
        /// Shared singleton. _locker guards both its creation and the callback dictionaries below.
        /// </summary>
        private static RegisterAPI instance = null;
        private static object _locker = new object();
        /// <summary>
        /// Maps each delegate to itself, keeping the delegate reachable so the garbage collector
        /// cannot collect it while native code still holds its function pointer.
        /// </summary>
        private static Dictionary<PvrServiceSignalCb, PvrServiceSignalCb> mySignalCallback = new Dictionary<PvrServiceSignalCb, PvrServiceSignalCb>();
        private static Dictionary<PvrServiceResultCb, PvrServiceResultCb> myResultCallback = new Dictionary<PvrServiceResultCb, PvrServiceResultCb>();

        private RegisterAPI()
        {
            if (!PrivilegeChecker.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// Gets the instance of RegisterAPI class.
        /// </summary>
        /// <returns> an instance of RegisterAPI class. </returns>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="MethodAccessException"> MethodAccessException will occurrs if the application does not have the privilege. </exception>
        public static RegisterAPI GetInstance()
        {
            Interop.Logger.Fatal("RegisterAPI GetInstance");
            if (instance == null)
            {
                lock (_locker)
                {
                    if (instance == null)
                    {
                        instance = new RegisterAPI();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Register signal event callback
        /// </summary>
        /// <remarks>
        /// Even if one device is removed besides these event types, some other devices can be used for playing or recording.
        /// So they are not considered to be the stoping scenario.
        /// </remarks>
        /// <param name="func">Current signal type given by EventType</param>
        /// <param name="userData">User defined data, in case context is needed in Csharp code</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static int RegisterSignalCb(PvrServiceSignalCb func, System.IntPtr userData)
        {
            Interop.Logger.Fatal("Csharpside RegisterSignalCb PvrServiceSignal");
            // Registration runs under the same lock as the singleton and the other callback
            // methods, so dictionary updates never interleave.
            lock (_locker)
            {
                try
                {
                    //Thread safe
                    mySignalCallback[func] = func;
                    Interop.Logger.Fatal("Csharpside RegisterSignalCb");
                }
                catch (System.ArgumentException)
                {
                    // The indexer assignment overwrites an existing key instead of throwing, so
                    // this branch is not reached for a duplicate registration; the same delegate
                    // is passed to native code again.
                    Interop.Logger.Fatal("callback was already registered with same key");
                    return 0;
                }
                // The pointer is taken after the delegate is stored, so the dictionary is already
                // keeping it alive when native code receives it.
                System.IntPtr tmpfunc = Marshal.GetFunctionPointerForDelegate<PvrServiceSignalCb>(func);

                int ret = PvrServiceCTypeAPI.Internal.svc_pvr_register_signal_cb(tmpfunc, userData);
                Interop.Logger.Fatal("Csharpside svc_pvr_register_signal_cb end");
                return ret;
            }
        }

        /// <summary>
        /// Unregister for a PVR service handle signal event
        /// </summary>
        /// <param name="func">Service handle signal callback. \n
        /// A specific callback can be selected with the callback pointer.</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static int UnregisterSignalCb(PvrServiceSignalCb func)
        {
            Interop.Logger.Fatal("Csharpside UnregisterSignalCb PvrServiceSignal");
            lock (_locker)
            {
                try
                {
                    //Thread safe
                    PvrServiceSignalCb stored;
                    if (mySignalCallback.TryGetValue(func, out stored))
                        func = stored;
                    mySignalCallback.Remove(func);
                    Interop.Logger.Fatal("Csharpside UnregisterSignalCb");
                }
                catch (System.ArgumentException)
                {
                    // Dictionary.Remove returns false for a missing key instead of throwing; a
                    // null key throws ArgumentNullException, which is an ArgumentException and
                    // lands here.
                    Interop.Logger.Fatal("callback was not registered with this key");
                    return 0;
                }
                // Unregistration finds the callback by the same function pointer obtained from the
                // delegate at registration.
                System.IntPtr tmpfunc = Marshal.GetFunctionPointerForDelegate<PvrServiceSignalCb>(func);
                int ret = PvrServiceCTypeAPI.Internal.svc_pvr_unregister_signal_cb(tmpfunc);
                GC.KeepAlive(func);
                return ret;
            }
        }

        /// <summary>
        /// Register for a PVR service handle event
        /// </summary>
        /// <remarks>
        /// Result callback
        /// </remarks>
        /// <param name="func">Service handle signal callback</param>
        /// <param name="userData">User data to be delivered to the registered funciton, \n
        /// Application should provide this to distinguish the module that uses PVR service</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static int RegisterPvrResultCb(PvrServiceResultCb func, System.IntPtr userData)
        {
            Interop.Logger.Fatal("Csharpside RegisterPvrResultCb PsToPvrAppCb");
            lock (_locker)
            {
                try
                {
                    //Thread safe
                    myResultCallback[func] = func;
                    Interop.Logger.Fatal("Csharpside RegisterPvrResultCb");
                }
                catch (System.ArgumentException)
                {
                    Interop.Logger.Fatal("callback was already registered with same key");
                    return 0;
                }
                System.IntPtr tmpfunc = Marshal.GetFunctionPointerForDelegate<PvrServiceResultCb>(func);
                return PvrServiceCTypeAPI.Internal.svc_pvr_register_result_pvr_cb(tmpfunc, userData);
            }
        }

        /// <summary>
        /// Unregister for a PVR service handle event
        /// </summary>
        /// <param name="func">Service handle signal callback. \n
        /// A specific callback can be selected with the callback pointer.</param>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="NullReferenceException"> Thrown when the required parameter is null. </exception>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static int UnRegisterPvrResultCb(PvrServiceResultCb func)
        {
            Interop.Logger.Fatal("Csharpside UnRegisterPvrResultCb PvrServiceSignal");
            lock (_locker)
            {
                try
                {
                    //Thread safe
                    PvrServiceResultCb stored;
                    if (myResultCallback.TryGetValue(func, out stored))
                        func = stored;
                    myResultCallback.Remove(func);
                    Interop.Logger.Fatal("Csharpside UnRegisterPvrResultCb");
                }
                catch (System.ArgumentException)
                {
                    Interop.Logger.Fatal("callback was not registered with this key");
                    return 0;
                }
                System.IntPtr tmpfunc = Marshal.GetFunctionPointerForDelegate<PvrServiceResultCb>(func);
                int ret = PvrServiceCTypeAPI.Internal.svc_pvr_unregister_result_pvr_cb(tmpfunc);
                GC.KeepAlive(func);
                return ret;
            }
        }
    }
}
