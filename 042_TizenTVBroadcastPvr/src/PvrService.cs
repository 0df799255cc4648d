using System;
using Tizen.TV.Security;

namespace Tizen.TV.Broadcast.Pvr
{
    /// <summary>
    /// Provides PvrService Initializations.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class PvrService
    {
        /// <summary>
        /// Process-wide flag shared by every Get*APIInstance call; the native init runs only while
        /// this is false.
        /// </summary>
        private static bool flagInit = false;

        /// <summary>
        /// Constructs a new PvrService class.
        /// </summary>
        /// <exception cref="MethodAccessException">  MethodAccessException will occurrs if the application does not have the privilege. </exception>
        /// <since_tizen> 4 </since_tizen>
        public PvrService()
        {
            // Constructing PvrService only performs the privilege check; the static accessors
            // below do not need an instance.
            if (!PrivilegeChecker.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        ~PvrService()
        {
        }

        /// <summary>
        /// Returns the native init status on the first call and 1 on every later call. That return
        /// value is ignored by all the shown callers.
        /// </summary>
        private static int _Init()
        {
            Interop.Logger.Fatal("PvrService Init");
            int ret = 0;

            if (!flagInit)
            {
                ret = PvrServiceCTypeAPI.svc_pvr_service_init();
                // Set even when native init fails, so a failed init is not retried until Destroy
                // clears the flag.
                flagInit = true;
            }
            else
            {
                Interop.Logger.Fatal("PvrService has already Init");
                ret = 1;
            }
            return ret;
        }
        
        /// <summary>
        /// Provides Pvr Destroy Functionality.
        /// </summary>
        /// <returns> 0 on success, otherwise a negative error value. </returns>
        /// <exception cref="InvalidOperationException"> Thrown when failed because of the service-internal reason. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static int Destroy()
        {
            Interop.Logger.Fatal("PvrService Destroy");
            // Cleared before the native destroy, so the next Get*APIInstance call will run native
            // init again, even if this destroy fails.
            flagInit = false;
            return PvrServiceCTypeAPI.svc_pvr_service_destroy();
        }

        /// <summary>
        /// Gets the instance of the DeviceAPI.
        /// </summary>
        /// <returns> Instance of DeviceAPI class. </returns>
        /// <exception cref="MethodAccessException"> MethodAccessException will occurrs if the application does not have the privilege. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static DeviceAPI GetDeviceAPIInstance()
        {
            // Native init must come before handing out the API object, so that its calls reach an
            // initialised service.
            _Init();
            return DeviceAPI.GetInstance();
        }
        
        /// <summary>
        /// Gets the instance of the ControlAPI.
        /// </summary>
        /// <returns> Instance of ControlAPI class. </returns>
        /// <exception cref="MethodAccessException"> MethodAccessException will occurrs if the application does not have the privilege. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static ControlAPI GetControlAPIInstance()
        {
            _Init();
            return ControlAPI.GetInstance();

        }
        
        /// <summary>
        /// Gets the instance of the RegisterAPI.
        /// </summary>
        /// <returns> Instance of RegisterAPI class. </returns>
        /// <exception cref="MethodAccessException"> MethodAccessException will occurrs if the application does not have the privilege. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static RegisterAPI GetRegisterAPIInstance()
        {
            _Init();
            return RegisterAPI.GetInstance();
        }
        
        /// <summary>
        /// Gets the instance of the UtilAPI.
        /// </summary>
        /// <returns> Instance of UtilAPI class. </returns>
        /// <exception cref="MethodAccessException"> MethodAccessException will occurrs if the application does not have the privilege. </exception>
        /// <since_tizen> 4 </since_tizen>
        public static UtilAPI GetUtilAPIInstance()
        {
            _Init();
            return UtilAPI.GetInstance(); 
        }
    }
}
