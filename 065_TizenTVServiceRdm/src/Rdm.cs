using System;
using System.Runtime.InteropServices;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Service.Rdm
{
    /// <summary>
    /// Class for RDM Library.
    /// </summary>
    public class Rdm
    {
        /// <summary>
        /// Enumeration for adding app id
        /// </summary>
        public enum AppId {
            /// <summary> default </summary>
            RDM_DEFAULT = 0,
            /// <summary>
            /// Counting from DEFAULT = 0, this is 1, and that number is passed to the native side
            /// unchanged.
            /// </summary>
            RDM_TV_INIT_MIRRORING, /**<
                       If device received RDM_TV_INIT_MIRRORING status from TV,
                       the device should move to Mirroring tab to receive notification of mirroring */
        }

        /// <summary>
        /// Enumeration for device type
        /// </summary>
        public enum DeviceType
        {
            /// <summary>
            /// The ordinal is what gets stored in a Device, starting from NONE = 0, so adding a
            /// member anywhere but the end shifts every value after it.
            /// </summary>
            RDM_DEVICE_TYPE_NONE,	    /**<type of Device, NONE */
            RDM_DEVICE_TYPE_PHONE,	    /**<type of Device, PHONE */
            RDM_DEVICE_TYPE_TABLET,	    /**<type of Device, TABLET */
            RDM_DEVICE_TYPE_WEARABLE,  /**<type of Device, WEARABLE */
            RDM_DEVICE_TYPE_PC,  	   /**<type of Device, PC */
            RDM_DEVICE_TYPE_ACCESSORY, /**<type of Device, ACCESSORY */
            RDM_DEVICE_TYPE_TV,	    /**<type of Device, TV */
            RDM_DEVICE_TYPE_AV,	    /**<type of Device, AV */
            RDM_DEVICE_TYPE_SIGNAGE,  /**<type of Device, SIGNAGE */
            RDM_DEVICE_TYPE_REFRIGERATOR,  	/**<type of Device, Refrigerator */
            RDM_DEVICE_TYPE_WASHER,  	   	/**<type of Device, Washer */
            RDM_DEVICE_TYPE_DRYER,  	   	/**<type of Device, Dryer */
            RDM_DEVICE_TYPE_FLOOR_AC,		/**<type of Device, Floor AC */
            RDM_DEVICE_TYPE_ROOM_AC,		/**<type of Device, Room AC */
            RDM_DEVICE_TYPE_SYSTEM_AC,  	/**<type of Device, System AC */
            RDM_DEVICE_TYPE_AIR_PURIFIER,	/**<type of Device, Air Purifier */
            RDM_DEVICE_TYPE_OVEN,  	   		/**<type of Device, Oven */
            RDM_DEVICE_TYPE_RANGE,  	   	/**<type of Device, Range */
            RDM_DEVICE_TYPE_ROBOT_VACUUM,  	/**<type of Device, Robot Vacuum */
            RDM_DEVICE_TYPE_SMART_HOME,  	/**<type of Device, Smart Home */
            RDM_DEVICE_TYPE_PRINTER,  		/**<type of Device, printer */
            RDM_DEVICE_TYPE_HEADPHONE,  	/**<type of Device, headphone */
            RDM_DEVICE_TYPE_SPEAKER,  		/**<type of Device, speaker */
            RDM_DEVICE_TYPE_MONITOR,  		/**<type of Device, monitor */
            RDM_DEVICE_TYPE_E_BOARD,  		/**<type of Device, E-Board */
            RDM_DEVICE_TYPE_IOT,  			/**<type of Device, IoT */
            RDM_DEVICE_TYPE_CAMERA,  		/**<type of Device, camera */
            RDM_DEVICE_TYPE_CAMCORDER,  	/**<type of Device, camcorder */
            RDM_DEVICE_TYPE_COOKTOP,  		/**<type of Device, cooktop */
            RDM_DEVICE_TYPE_DISH_WASHER,  	/**<type of Device, dish washer */
            RDM_DEVICE_TYPE_MICROWAVE_OVEN,  	/**<type of Device, microwave oven */
            RDM_DEVICE_TYPE_HOOD,  	    	/**<type of Device, hood */
            RDM_DEVICE_TYPE_KIMCHIREF,		/**<type of Device, KimchiRef */
            RDM_DEVICE_TYPE_WATCH,  		/**<type of Device, watch */
            RDM_DEVICE_TYPE_BAND,  			/**<type of Device, Band */
            RDM_DEVICE_TYPE_ROUTER,  		/**<type of Device, router */
            RDM_DEVICE_TYPE_BD,  			/**<type of Device, bluray */
        }

        /// <summary>
        /// Enumeration for device icon.
        /// </summary>
        public enum DeviceIcon
        {
            /// <summary>
            /// Many names share one number, so casting an int back to DeviceIcon, or calling
            /// ToString on it, cannot tell which device family was meant; for example 0 matches
            /// every _DEFAULT member.
            /// </summary>
            RDM_DEVICE_ICON_NONE = 0,                         /**<Icon Of Device, default */
            /// <summary>
            /// Each _DEFAULT member resets the count to 0, so the member after it is 1 again:
            /// PHONE_GALAXY_S6, TABLET_TAB_S2 and TV_SERIES_9_65 all equal 1, and
            /// PC_NOTEBOOK_9_LITE equals 2. An icon value only means something together with its
            /// DeviceType.
            /// </summary>
            RDM_DEVICE_ICON_PHONE_DEFAULT = 0,   /**<Icon Of Device, default */
            RDM_DEVICE_ICON_PHONE_GALAXY_S6,   /**<Icon Of Device, phone, Generic Phone */
            RDM_DEVICE_ICON_TABLET_DEFAULT = 0,  /**<Icon Of Device, default */
            RDM_DEVICE_ICON_TABLET_TAB_S2,  /**<Icon Of Device, tablet, Generic Tablet */
            RDM_DEVICE_ICON_WEARABLE_DEFAULT = 0,  /**<Icon Of Device, default */
            RDM_DEVICE_ICON_WEARABLE_GEAR_S3,  /**<Icon Of Device, wearable, Gear */
            RDM_DEVICE_ICON_PC_DEFAULT = 0,   /**<Icon Of Device, default */
            RDM_DEVICE_ICON_PC_DESKTOP_7,   /**<Icon Of Device, PC, Generic Windows PC */
            RDM_DEVICE_ICON_PC_NOTEBOOK_9_LITE,   /**<Icon Of Device, PC, Generic Mac Book */
            RDM_DEVICE_ICON_ACCESSORY_DEFAULT = 0,  /**<Icon Of Device, default */
            /// <summary>
            /// Counting from ACCESSORY_DEFAULT = 0, S_ACTION_MOUSE is 1, GAMEPAD is 2 and
            /// BT_KEYBOARD is 3.
            /// </summary>
            RDM_DEVICE_ICON_ACCESSORY_S_ACTION_MOUSE,  /**<Icon Of Device, Accessory, S Action Mouse */
            RDM_DEVICE_ICON_ACCESSORY_GAMEPAD,  /**<Icon Of Device, Accessory, Generic Gamepad */
            RDM_DEVICE_ICON_ACCESSORY_BT_KEYBOARD,  /**<Icon Of Device, Accessory, BT Keyboard */
            RDM_DEVICE_ICON_TV_DEFAULT = 0,  /**<Icon Of Device, default */
            RDM_DEVICE_ICON_TV_SERIES_9_65,  /**<Icon Of Device, TV, JS9500 65Inch */
            RDM_DEVICE_ICON_AV_DEFAULT = 0,  /**<Icon Of Device, default */
            /// <summary>
            /// Counting from AV_DEFAULT = 0, SOUNDBAR_H750 is 1, 360_R7 is 2, M7 is 3 and
            /// UHD_BLUERAY_K8500 is 4.
            /// </summary>
            RDM_DEVICE_ICON_AV_SOUNDBAR_H750,  /**<Icon Of Device, AV, H750 Soundbar */
            RDM_DEVICE_ICON_AV_360_R7,		/**<Icon Of Device, AV, Quavilor360 R7 */
            RDM_DEVICE_ICON_AV_M7,	/**<Icon Of Device, AV, M7_Soundtower */
            RDM_DEVICE_ICON_AV_UHD_BLUERAY_K8500,		/**<Icon Of Device, AV, UHD_Blue-Ray_K8500 */
            RDM_DEVICE_ICON_SIGNAGE_DEFAULT = 0,  /**<Icon Of Device, default */
            RDM_DEVICE_ICON_SIGNAGE_QMD_SERIES,  	/**<Icon Of Device, Signage, QMD Series */
            RDM_DEVICE_ICON_REFRIGERATOR_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_REFRIGERATOR_QUAVILOR, 		/**<Icon Of Device, refrigerator, Quavilor Refrigerator */
            RDM_DEVICE_ICON_WASHER_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_WASHER_QUAVILOR, 		/**<Icon Of Device, washer, Quavilor Washer */
            RDM_DEVICE_ICON_DRYER_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_DRYER_QUAVILOR, 			/**<Icon Of Device, dryer, Quavilor Dryer */
            RDM_DEVICE_ICON_FLOOR_AC_DEFAULT = 0, /**<Icon Of Device, default */
            RDM_DEVICE_ICON_FLOOR_AC_QUAVILOR, 		/**<Icon Of Device, Floor AC, Quavilor Floor */
            RDM_DEVICE_ICON_ROOM_AC_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_ROOM_AC_QUAVILOR, 			/**<Icon Of Device, Room AC, Quavilor Room */
            RDM_DEVICE_ICON_SYSTEM_AC_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_SYSTEM_AC_QUAVILOR, 			/**<Icon Of Device, System AC, Quavilor System */
            RDM_DEVICE_ICON_AIR_PURIFIER_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_AIR_PURIFIER_QUAVILOR, 		/**<Icon Of Device, Air Purifier, Quavilor Air Purifier */
            RDM_DEVICE_ICON_OVEN_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_OVEN_QUAVILOR, 			/**<Icon Of Device, Oven, Quavilor Oven */
            RDM_DEVICE_ICON_RANGE_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_RANGE_QUAVILOR, 			/**<Icon Of Device, Range, Quavilor Range */
            RDM_DEVICE_ICON_ROBOT_VACUUM_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_ROBOT_VACUUM_QUAVILOR, 		/**<Icon Of Device, Robot Vacuum, Quavilor Robot Vacuum */
            RDM_DEVICE_ICON_SMART_HOME_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_SMART_HOME_SLEEP_SENSE, 	/**<Icon Of Device, Smart Home, Quavilor Sleep Sense */
            RDM_DEVICE_ICON_PRINTER_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_PRINTER_M457X_SERIES, 	/**<Icon Of Device, printer, M457X_Series */
            RDM_DEVICE_ICON_HEADPHONE_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_HEADPHONE_LEVEL_U, 	/**<Icon Of Device, head phone, LEVEL_Ueving */
            RDM_DEVICE_ICON_HEADPHONE_MONO, 	/**<Icon Of Device, head phone, mono*/
            RDM_DEVICE_ICON_SPEAKER_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_SPEAKER_LEVEL_BOX, 	/**<Icon Of Device, speker, LEVEL_Box */
            RDM_DEVICE_ICON_MONITOR_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_MONITOR_QUAVILOR_65, 	/**<Icon Of Device, monitor, Generic Monitor 65inch */
            RDM_DEVICE_ICON_E_BOARD_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_E_BOARD_QUAVILOR_65, 	/**<Icon Of Device, e-board, Generic Ebroad 65inch */
            RDM_DEVICE_ICON_IOT_DEFAULT = 0, 	/**<Icon Of Device, default */
            /// <summary>
            /// IOT_QUAVILOR_CONNECT is 1 and IOT_QUAVILOR_CONNECT_AUTO is 2, counted from
            /// IOT_DEFAULT = 0.
            /// </summary>
            RDM_DEVICE_ICON_IOT_QUAVILOR_CONNECT, 	/**<Icon Of Device, monitor, Quavilor Connect Genric */
            RDM_DEVICE_ICON_IOT_QUAVILOR_CONNECT_AUTO, 	/**<Icon Of Device, monitor, Quavilor Connect Auto */
            /// <summary>
            /// CAMERA, CAMCORDER, WATCH and BAND have only a default entry, so 0 is the only value
            /// they use.
            /// </summary>
            RDM_DEVICE_ICON_CAMERA_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_CAMCORDER_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_COOKTOP_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_COOKTOP_QUAVILOR, 			/**<Icon Of Device, cooktop, Quavilor cooktop */
            RDM_DEVICE_ICON_DISH_WASHER_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_DISH_WASHER_QUAVILOR, 			/**<Icon Of Device, dish washer, Quavilor dish washer */
            RDM_DEVICE_ICON_MICROWAVE_OVEN_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_MICROWAVE_OVEN_QUAVILOR, 			/**<Icon Of Device, microwave oven, Quavilor microwave oven */
            RDM_DEVICE_ICON_HOOD_DEFAULT = 0,  /**<Icon Of Device, default */
            RDM_DEVICE_ICON_HOOD_QUAVILOR,	/**<Icon Of Device, hood, Quavilor hood */
            RDM_DEVICE_ICON_KIMCHIREF_DEFAULT = 0,  /**<Icon Of Device, default */
            RDM_DEVICE_ICON_KIMCHIREF_QUAVILOR,		/**<Icon Of Device, kimchiref, Quavilor kimchiref */
            RDM_DEVICE_ICON_WATCH_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_BAND_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_ROUTER_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_ROUTER_QUAVILOR, 	/**<Icon Of Device, router, Quavilor Router */
            RDM_DEVICE_ICON_BD_DEFAULT = 0, 	/**<Icon Of Device, default */
            RDM_DEVICE_ICON_BD_UHD_BLUERAY_K8500, 	/**<Icon Of Device, bd, UHD-BLUERAY-K8500 */
        }

        /// <summary>
        /// Enumeration for status code.
        /// </summary>
        public enum StatusCode
        {
            /// <summary>
            /// NONE starts at -1, so the rest count from 0: ALLOW is 0, DENY 1, UNDECIDED 2,
            /// REMOVED 3, REMOVEDALL 4 and MAX 5. A status of 0 therefore means allow, not "no
            /// status".
            /// </summary>
            RDM_STATUS_NONE = -1,			/**<Status of Device, none */
            RDM_STATUS_ALLOW,			    /**<Status of Device, allow */
            RDM_STATUS_DENY,		        /**<Status of Device, deny */
            RDM_STATUS_UNDECIDED,			/**<Status of Device, undecided */
            RDM_STATUS_REMOVED, 			/**<Status of Device, removed */
            RDM_STATUS_REMOVEDALL,			/**<Status of Device, all removed */
            /// <summary>
            /// MAX marks the end of the range; values from NONE up to REMOVEDALL are the real
            /// statuses.
            /// </summary>
            RDM_STATUS_MAX,			/**<Status of Device, max */
        }

        /// <summary>
        /// Enumeration for error code.
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// The numbering is SUCCESS 0, ERROR 1, INPROGRESS 2, NOT_INITIALIZED 3,
            /// INVALID_PARAMETER 4, DEVICE_NOT_FOUND 5, DEVICE_IS_DENIED 6, UNKNOWN 7. A native
            /// result outside this range still casts, but it has no name.
            /// </summary>
            RDM_ERROR_SUCCESS = 0,	/**<The function completed. */
            RDM_ERROR_ERROR,	/**< An unspecified error */
            RDM_ERROR_INPROGRESS, /**<The function is in progress. */
            RDM_ERROR_NOT_INITIALIZED, /**<rdm library is not initialized */
            RDM_ERROR_INVALID_PARAMETER, /**<Invalid parameter */
            RDM_ERROR_DEVICE_NOT_FOUND, /**<Device is not found */
            RDM_ERROR_DEVICE_IS_DENIED, /**<Device is denied */
            RDM_ERROR_UNKNOWN, /**<An unknown error */
        }

        /// <summary>
        /// Enumeration for the technology indication of the communication.
        /// </summary>
        public enum TechIndicator
        {
            /// <summary>
            /// NONE is 0, BT 1, WIFI 2, WFD 3 and MAX 4. These values pass to the native calls
            /// unchanged, so the order must match what the native library expects.
            /// </summary>
            RDM_TECH_IND_NONE,	    /**<Tech Indicator, NONE */
            RDM_TECH_IND_BT,	        /**<Tech Indicator, Bluetooth */
            RDM_TECH_IND_WIFI,	    /**<Tech Indicator, Wi-Fi */
            RDM_TECH_IND_WFD,	        /**<Tech Indicator, Wi-Fi Direct */
            RDM_TECH_IND_MAX,	/**<Tech Indicator, MAX */
        }

        //initial set-up
        private const string Tag = "RDM_CS";
        /// <summary>
        /// Created once when the Rdm type is first used, so reading the process label and starting
        /// Cynara both happen then; an exception from that constructor surfaces as
        /// TypeInitializationException on the first call to any Rdm member.
        /// </summary>
        private static PrivilegeInspector Inspector = new PrivilegeInspector();
        private const string PrivilegePlatform = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Both fields start as null; each register method stores the delegate it hands to native code.
        /// </summary>
        private static RDMStatusCB rDMStatusCB_fn = null;
        private static RDMStatusCB rDMMirroringStatusCB_fn = null;

        /// <summary>
        /// Device information
        /// </summary>
        public struct Device
        {
            /// <summary>
            /// Field order and types follow the JSON designation in the callback remarks, with the
            /// mac fields flattened and the ux flags held as ints rather than bools.
            /// </summary>
            public string devName;
            public string btMac;
            public string wifiMac;
            public string p2pMac;
            public DeviceType devType;
            public DeviceIcon devIcon;
            public StatusCode status;
            public AppId tvInitMirroringSupport;
            /// <summary>
            /// These are int rather than bool; treat 0 as false and any other value as true.
            /// </summary>
            public int isNoUX;
            public int isUXAlways;
        };

        /// <summary>
        /// Initializes Rdm library. 
        /// </summary>
        /// <postcondition>it should be called at the beginning, prior to other functions</postcondition>
        public static ErrorCode Initialize()
        {
            Inspector.Check(PrivilegePlatform);

            Log.Info(Tag, "Initialize is invoked!");
            IntPtr retVal = Interop.RdmApi.rdm_init();
            // The native result comes back pointer-sized. ToInt32 throws OverflowException on a
            // 64-bit process if the value does not fit in 32 bits, and that is the case for every
            // IntPtr-to-int conversion in this class.
            return (ErrorCode) retVal.ToInt32();
        }

        /// <summary>
        /// Finalize Rdm library. 
        /// </summary>
        /// <postcondition>it should be called at the end, opposite to Initialize()</postcondition>
        public static ErrorCode Finalize()
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "Finalize is invoked!");
            IntPtr retVal = Interop.RdmApi.rdm_deinit();
            return (ErrorCode) retVal.ToInt32();
        }

        /// <summary>
        /// Set tv init mirroring status to remote device.
        /// </summary>
        /// <param name="jsonDevice">Set the device name</param>
        /// <param name="tvInitMirroringStatus">Status value, please refer the Rdm.AppId</param>
        /// <returns> return error code
        /// RDM_ERROR_SUCCESS	    Successful
        /// RDM_ERROR_ERROR	        An unspecified error
        /// RDM_ERROR_NOT_INITIALIZED	RDM library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid Parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode SetTvInitMirroringStatus(string jsonDevice, AppId tvInitMirroringStatus)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "SetTvInitMirroringStatus is invoked!");

            // The AppId value goes through as its integer, so DEFAULT is 0 and TV_INIT_MIRRORING
            // is 1.
            IntPtr retVal = Interop.RdmApi.rdm_set_tv_init_mirroring_status2(jsonDevice, tvInitMirroringStatus);
            return (ErrorCode) retVal.ToInt32();
        }

        /// <summary>
        /// Get the current registration status of the specific device. 
        /// </summary>
        /// <param name="sMacAddress">Device address, currently wifi address is only supported</param>
        /// <param name="techIndicator">Device Id, 802.11 WiFi is only supported</param>
        /// <param name="pStatus">The pointer to status. Refer to :StatusCode</param>
        /// <returns> return error code, <br />
        /// RDM_ERROR_SUCCESS	The function completed<br />
        /// RDM_ERROR_ERROR	An unspecified error<br />
        /// RDM_ERROR_NOT_INITIALIZED	RDM library is not initialized<br />
        /// RDM_ERROR_INVALID_PARAMETER	Invalid Parameter<br />
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found<br />
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied<br />
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode GetStatus(string sMacAddress, TechIndicator techIndicator, out StatusCode pStatus)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "GetStatus is invoked!");

            // Filled in by the native call through the out parameter; its value is only read after
            // the call returns.
            IntPtr status;
            IntPtr retVal = Interop.RdmApi.rdm_get_status(sMacAddress, techIndicator, out status);

            ErrorCode ret = (ErrorCode) retVal.ToInt32();
            // The out value is converted whatever the result code, so callers should look at the
            // returned ErrorCode before trusting the status.
            pStatus = (StatusCode) status.ToInt32();
            return ret;
        }

        /// <summary>
        /// Get the device info.(Partially Deprecated from Tizen4.0, Please use JSON device info API) 
        /// </summary>
        /// <param name="sMacAddress">Device address, currently wifi address is only supported</param>
        /// <param name="techIndicator">Device Id, 802.11 WiFi is only supported</param>
        /// <param name="jsondevInfo">The type of returned value is json string. Refer to the JSON format.</param>
        /// <param name="size">out size variable</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode GetDevice(string sMacAddress, TechIndicator techIndicator, out string jsondevInfo, out int size)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "GetDevice is invoked!");

            IntPtr devInfo, tempSize;
            IntPtr retVal = Interop.RdmApi.rdm_get_device2(sMacAddress, techIndicator, out devInfo, out tempSize);

            ErrorCode ret = (ErrorCode) retVal.ToInt32();
            // Size is converted and logged before the string, and it comes from the native side
            // rather than from the length of the decoded text.
            size = tempSize.ToInt32();
            Log.Info(Tag, "Size = " + size);

            // Convert IntPtr to string
            jsondevInfo = Marshal.PtrToStringAnsi(devInfo);
            // The full device JSON, including its MAC fields, goes to the log on every call.
            Log.Info(Tag, "Device = " + jsondevInfo);

            // Release
            Marshal.FreeHGlobal(devInfo);

            return ret;
        }

        /// <summary>
        /// Get the device list.(Partially Deprecated from Tizen4.0, Please use JSON device info API)
        /// </summary>
        /// <param name="jsonDevList">The type of returned value is json string. Refer to the JSON format. </param>
        /// <param name="size">out size variable</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode GetList(out string jsonDevList, out int size)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "GetList is invoked!");

            IntPtr devInfo, tempSize;
            IntPtr retVal = Interop.RdmApi.rdm_get_list2(out devInfo, out tempSize);

            ErrorCode ret = (ErrorCode) retVal.ToInt32();
            size = tempSize.ToInt32();
            Log.Info(Tag, "Size = " + size);

            // Convert IntPtr to string
            jsonDevList = Marshal.PtrToStringAnsi(devInfo);
            // The whole list JSON is logged, so log volume grows with the number of known devices.
            Log.Info(Tag, "Device = " + jsonDevList);

            // Release
            Marshal.FreeHGlobal(devInfo);

            return ret;
        }

        /// <summary>
        /// Allow/Deny the specific device.
        /// </summary>
        /// <param name="sMacAddress">Device address, currently wifi address is only supported</param>
        /// <param name="techIndicator">Device Id, 802.11 WiFi is only supported</param>
        /// <param name="eStatus">The status refer to the StatusCode.
        /// eStatus : Deprecated since 4.0, please use Rdm.RequestAccess(), Rdm.RequestAccessShowUxAlways, Rdm.RequestAccessForce() for mirroring, this is only used for onboarding.
        /// RDM_STATUS_DENY	deny, non-deprecated
        /// RDM_STATUS_REMOVED	remove, non-deprecated
        /// RDM_STATUS_REMOVEDALL	remove all, non-deprecated
        /// RDM_STATUS_UNDECIDED	undecided, non-deprecated
        /// RDM_STATUS_ALLOW	allow, deprecated see the above.
        /// </param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode SetStatus(string sMacAddress, TechIndicator techIndicator, StatusCode eStatus)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "SetStatus is invoked!");

            // eStatus passes straight through, so REMOVED and REMOVEDALL arrive here as 3 and 4;
            // this method does no check on the value range.
            IntPtr retVal = Interop.RdmApi.rdm_set_status(sMacAddress, techIndicator, eStatus);
            return (ErrorCode) retVal.ToInt32();
        }


        // This action do not depend on the noUX flag of device, always force accept action is executed for remote device's TV Cast/TV Mirroring request
        // This API is used for App request.
        /// <summary>
        /// Request access to the TV by remote device (forcely). 
        /// </summary>
        /// <param name="jsonDevice">Device name to request access</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	Successful
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_NOT_INITIALIZED	RDM library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid Parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        /// <remarks>Partially supported since 4.0. TV Cast is not supporetd, NON-MIRRORING_DEVICE_YES_UX is not supported. </remarks>
        public static ErrorCode RequestAccessForce(string jsonDevice)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "RequestAccessForce is invoked!");
            // Unlike RequestAccess, the device's noUX and uxAlways flags play no part here; the
            // request is taken as accepted.
            IntPtr retVal = Interop.RdmApi.rdm_request_access_force2(jsonDevice);
            return (ErrorCode) retVal.ToInt32();
        }

        // This action depends on the noUX flag of device, but UX is shown always whenever there is a mirroring request
        // This API is used for App request.
        /// <summary>
        /// Request access to the TV by remote device, UX alwyas. 
        /// </summary>
        /// <param name="jsonDevice">Device name to request access</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	Successful
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_NOT_INITIALIZED	RDM library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid Parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode RequestAccessShowUxAlways(string jsonDevice)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "RequestAccessShowUxAlways is invoked!");

            // UX is shown for every mirroring request, but the device's noUX flag is still taken
            // into account.
            IntPtr retVal = Interop.RdmApi.rdm_request_access_show_ux_always2(jsonDevice);
            return (ErrorCode) retVal.ToInt32();
        }

        // This action depends on the noUX flag of device
        // if noUX flag is true, mirroring request is referred to the device's isUXAlways flag to decide show UX or not
        // if noUX flag is false, regardless of the isUXAlways flag, mirroring request asks user consent for all devices		
        // This API is used for App request.
        /// <summary>
        /// Request access to the TV by remote device. 
        /// </summary>
        /// <param name="jsonDevice">Device name to request access</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	Successful
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_NOT_INITIALIZED	RDM library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid Parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode RequestAccess(string jsonDevice)
        {
            Inspector.Check(PrivilegePlatform);
            // The device JSON is appended straight after the message, with no separator between
            // them.
            Log.Info(Tag, "RequestAccess is invoked!" + jsonDevice);

            // With noUX true, isUXAlways decides whether UX is shown; with noUX false, user
            // consent is asked for regardless of isUXAlways.
            IntPtr retVal = Interop.RdmApi.rdm_request_access2(jsonDevice);
            ErrorCode ret = (ErrorCode) retVal.ToInt32();

            return ret;
        }

        /// <summary>
        /// Delegate for status update callback 
        /// </summary>
        /// <param name="userData">Pointer to user's specific data.</param>
        /// <param name="jsonDevice">The information of device in JSON.</param>
        /// <remarks>
        /// Please refer the tag spec.
        ///{
        ///  "type": "dict",
        ///  "root": "Device",  "native": "DeviceInfo",
        ///  "designation": {
        ///    "devName": "string",
        ///    "id": "code",
        ///    "mac": {
        ///      "btMac": "string", "wifiMac": "string", "p2pMac": "string"
        ///    },
        ///    "deviceType": "DeviceType",     "deviceIcon": "DeviceIcon",
        ///    "status": "DeviceStatus",
        ///    "ux": {
        ///      "noUX": "bool", "uxAlways": "bool", requestAppId:"AppId"
        ///    }
        ///  },
        ///  "enums": {
        ///    "DeviceType": ["UNKNOWN", "PHONE",
        ///                   "TABLET", "WEARABLE", "PC", "AV", "TV", "REFRIGERATOR", "WASHING_MACHINE", "AC", "GAMEPAD", "BLUETOOTH"],
        ///    "DeviceIcon": ["UNKNOWN", "DEFAULT", "PHONE", "TABLET", "TV", "PC", "REFRIGERATOR", "WASHING_MACHINE", "AC", "BLUETOOTH", "GAMEPAD"],
        ///    "DeviceStatus": ["NONE", "ALLOW", "DENY", "UNDECIDED", "SHOWN", "INITIALIZING", "DEINITIALIZING",
        ///                     "DEVICE_NOT_FOUND", "STARTED", "DEVICE_CONNECTED", "DEVICE_PAIRING_REQUEST",
        ///                     "DEVICE_PAIRING_ACCEPTED", "DEVICE_PAIRING_NOT_ACCEPTED", "PAIRED", "UNPAIRED"]
        ///    }
        ///}
        /// </remarks>
	    public delegate void RDMStatusCB(IntPtr userData, string jsonDevice); 

        /// <summary>
        /// This static method relays a native notification to the delegate stored in
        /// rDMStatusCB_fn.
        /// </summary>
        private static void RdmCallbackRegister(IntPtr userData, string jsonDevice)
	    {
		    Log.Info(Tag, "RdmCallbackRegister is invoked for dev");
		    // If no delegate has been stored, the notification is dropped after an error log, so
		    // the user's userData is never seen.
		    if(rDMStatusCB_fn == null)
		    {
			    Log.Error(Tag, "Unexpected Error :: Callback is not registered. Abort.");
			    return;
		    }

            Log.Info(Tag, "RdmCallbackRegister is invoked for dev " + jsonDevice );

            // This second null test repeats the early return above, so the else branch is only
            // reached if the field changes between the two reads.
            if (rDMStatusCB_fn != null)
            {
                // userData is handed back exactly as the native side supplied it; this class never
                // reads or frees it.
                rDMStatusCB_fn(userData, jsonDevice);
            }
            else
            {
                Log.Info(Tag, "callback function is null");
            }

        }

        /// <summary>
        /// Register callback for device status update. 
        /// </summary>
        /// <param name="callBack">Callback function. It will be invoked whenever device's status is changed. If set NULL, it will be just a test query.</param>
        /// <param name="pHandler">Pointer to returned registration handler.</param>
        /// <param name="userData">The private user data. Callback will return this private data.</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode CallBackRegister(RDMStatusCB callBack, IntPtr userData, out int pHandler)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "CallBackRegister  is invoked!");

            IntPtr handler;
            // The caller's delegate goes straight to native code. The handler is then narrowed to
            // int, and that same int is what CallBackDeregister expects later.
            rDMStatusCB_fn = callBack;
            IntPtr retVal = Interop.RdmApi.rdm_callback_register2(callBack, userData, out handler);
            ErrorCode ret = (ErrorCode) retVal.ToInt32();
            // The handler is converted even on failure, so the result code should be checked
            // before it is used or deregistered.
            pHandler = handler.ToInt32();
            Log.Info(Tag, "handler is " + pHandler);

            return ret;
        }

        /// <summary>
        /// Deregister callback for device status update. 
        /// </summary>
        /// <param name="handler">Handler to deregister for callback function</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode CallBackDeregister(int handler)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "CallBackDeregister is invoked!");

            // Takes the int handler that CallBackRegister returned; a number obtained from the
            // mirroring register belongs to MirroringStatusChangedCallbackDeRegister instead.
            IntPtr retVal = Interop.RdmApi.rdm_callback_deregister2(handler);
            return (ErrorCode) retVal.ToInt32();
        }


        /// <summary>
        ///
        ///Callback function for mirroring status change
        ///
        /// </summary>		
        private static void RdmMirroringStatusCallbackRegister(IntPtr userData, string jsonDevice) 
	    {
		    // Unlike RdmCallbackRegister, this relay does a privilege check on every notification,
		    // before it looks at the stored delegate.
		    Inspector.Check(PrivilegePlatform);
		    if(rDMMirroringStatusCB_fn == null)
		    {
			    Log.Error(Tag, "Unexpected Error :: Callback is not registered. Abort.");
			    return;
		    }

		    Log.Info(Tag, "Device name is " + jsonDevice);

		    // The relayed JSON was already logged as "Device name" just above.
		    rDMMirroringStatusCB_fn(userData, jsonDevice);
	    }

        /// <summary>
        /// Register callback for mirroring status update. 
        /// </summary>
        /// <param name="callBack">Callback function. It will be invoked whenever mirroring status is changed. If set NULL, it will be just a test query.</param>
        /// <param name="pHandler">Pointer to returned registration handler.</param>
        /// <param name="userdata">The private user data. Callback will return this private data.</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode MirroringStatusChangedCallbackRegister(RDMStatusCB callBack, IntPtr userdata, out int pHandler)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "MirroringStatusChangedCallbackRegister is invoked!");
            IntPtr handler;
            // The mirroring registration is kept apart from the device-status one; each returns
            // its own handler, to be given back to its matching deregister call.
            rDMMirroringStatusCB_fn = callBack;
            IntPtr retVal = Interop.RdmApi.rdm_mirroringStatusChanged_callback_register2(callBack, userdata, out handler);
            // Here pHandler is assigned before the result code is converted, the reverse of the
            // order in CallBackRegister; either way it is set even when the call fails.
            pHandler = handler.ToInt32();
            return (ErrorCode) retVal.ToInt32();
        }

        /// <summary>
        /// Deregister callback for mirroring status update. 
        /// </summary>
        /// <param name="handler">Handler to deregister for callback function</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode MirroringStatusChangedCallbackDeRegister(int handler)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "MirroringStatusChangedCallbackDeRegister is invoked!");

            // Pass only a handler that came from MirroringStatusChangedCallbackRegister.
            IntPtr retVal = Interop.RdmApi.rdm_mirroringStatusChanged_callback_deregister2(handler);
            return (ErrorCode) retVal.ToInt32();
        }

        /// <summary>
        /// Remove the specific device. 
        /// </summary>
        /// <param name="sMacAddress">Device Address, currently wifi address only supported</param>
        /// <param name="techIndicator">Device Id, 802.11 WiFi is only supported</param>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode RemoveDevice(string sMacAddress, TechIndicator techIndicator)
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "RemoveDevice is invoked!");

            // Removes one device, keyed by the address and technology pair, the same key GetStatus
            // and SetStatus take.
            IntPtr retVal = Interop.RdmApi.rdm_remove_device(sMacAddress, techIndicator);
            return (ErrorCode) retVal.ToInt32();
        }

        /// <summary>
        /// Remove all devices. 
        /// </summary>
        /// <returns> return error code, 
        /// RDM_ERROR_SUCCESS	The function completed
        /// RDM_ERROR_ERROR	An unspecified error
        /// RDM_ERROR_INPROGRESS	The function is in progress
        /// RDM_ERROR_NOT_INITIALIZED	rdm library is not initialized
        /// RDM_ERROR_INVALID_PARAMETER	Invalid parameter
        /// RDM_ERROR_DEVICE_NOT_FOUND	Device is not found
        /// RDM_ERROR_DEVICE_IS_DENIED	Device is denied
        /// </returns>
        /// <precondition>Rdm library should be initialized first by Initialize()</precondition>
        public static ErrorCode RemoveAll()
        {
            Inspector.Check(PrivilegePlatform);
            Log.Info(Tag, "RemoveAll is invoked!");

            // Takes no key and clears the whole set of known devices.
            IntPtr retVal = Interop.RdmApi.rdm_remove_all();
            return (ErrorCode) retVal.ToInt32();
        }

        /// <summary>
        /// Nested and private to Rdm; holds the process label, uid and session read once at
        /// construction.
        /// </summary>
        class PrivilegeInspector
        {
            private string smackLabel;
            private string uid;
            private string clientSession;
            private const string Tag = "RDM_CS_INSPECTOR";

            private bool OnInitialized;

            public PrivilegeInspector()
            {
                OnInitialized = false;
                Initialize();
            }

            public void Initialize()
            {
                // A nonzero Cynara result is only logged; initialization carries on and
                // OnInitialized still ends up true.
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    Log.Error(Tag, "Failed to initialize cynara structre");
                }

                // Reads this process's own security label as text; if the file cannot be read,
                // File.ReadAllText throws and the constructor fails.
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                // The client session starts out empty and nothing else in this class assigns it.
                clientSession = "";
                OnInitialized = true;
                Log.Info(Tag, "Consturtor Insepctor");
            }

            public void Release()
            {
                // The flag is cleared before Cynara is finished, so it reads false even while that
                // call is still running.
                OnInitialized = false;
                Cynara.CynaraFinish();
            }

            public void Check(string privilegeUrl)
            {
                // Every public entry point calls Check before doing anything else, so an exception
                // here stops the call before any native function runs or any log line after it is
                // written.
                throw new PlatformNotSupportedException("NOT supported on emulator");
            }
        }
    }

	
    internal static class Interop
    {
        internal static class RdmApi
        {
            /// <summary>
            /// This is an absolute path, so the native library must be at exactly this location on
            /// the device, or the first call into it throws DllNotFoundException.
            /// </summary>
            private const string LibPath = "/usr/lib/libcapi-register-device.so";

            /// <summary>
            /// This nested delegate has the same signature as Rdm.RDMStatusCB, but the imports use
            /// Rdm.RDMStatusCB instead.
            /// </summary>
            public delegate void RDMStatusCB_fn(IntPtr userData, string jsonDevice);
            [DllImport(LibPath, EntryPoint = "rdm_init")]
            internal static extern IntPtr rdm_init();

            [DllImport(LibPath, EntryPoint = "rdm_deinit")]
            internal static extern IntPtr rdm_deinit();

            [DllImport(LibPath, EntryPoint = "rdm_get_status")]
            internal static extern IntPtr rdm_get_status(string pMacAddress, Rdm.TechIndicator eTechInd, out IntPtr pStatus);

            /// <summary>
            /// This import takes a raw pointer for the device output; the public GetDevice calls
            /// rdm_get_device2 instead.
            /// </summary>
            [DllImport(LibPath, EntryPoint = "rdm_get_device")]
            internal static extern IntPtr rdm_get_device(string pMacAddress, Rdm.TechIndicator eTechInd, IntPtr pRdmDevice);

            [DllImport(LibPath, EntryPoint = "rdm_set_status")]
            internal static extern IntPtr rdm_set_status(string pMacAddress, Rdm.TechIndicator eTechInd, Rdm.StatusCode eStatus);

            [DllImport(LibPath, EntryPoint = "rdm_callback_register2")]
            internal static extern IntPtr rdm_callback_register2(Rdm.RDMStatusCB fn, IntPtr userdata, out IntPtr handle);

            [DllImport(LibPath, EntryPoint = "rdm_callback_deregister2")]
            internal static extern IntPtr rdm_callback_deregister2(int handler);

            //mirroringStatusChanged callback registration

            [DllImport(LibPath, EntryPoint = "rdm_mirroringStatusChanged_callback_register2")]
            internal static extern IntPtr rdm_mirroringStatusChanged_callback_register2(Rdm.RDMStatusCB fn, IntPtr userdata, out IntPtr pHandler);

            [DllImport(LibPath, EntryPoint = "rdm_mirroringStatusChanged_callback_deregister2")]
            internal static extern IntPtr rdm_mirroringStatusChanged_callback_deregister2(int handler);

            [DllImport(LibPath, EntryPoint = "rdm_remove_device")]
            internal static extern IntPtr rdm_remove_device(string sMacAddress, Rdm.TechIndicator eTechInd);

            [DllImport(LibPath, EntryPoint = "rdm_remove_all")]
            internal static extern IntPtr rdm_remove_all();

            [DllImport(LibPath, EntryPoint = "rdm_request_access2")]
            internal static extern IntPtr rdm_request_access2(string jsonDevice);

            [DllImport(LibPath, EntryPoint = "rdm_request_access_show_ux_always2")]
            internal static extern IntPtr rdm_request_access_show_ux_always2(string jsonDevice);

            [DllImport(LibPath, EntryPoint = "rdm_request_access_force2")]
            internal static extern IntPtr rdm_request_access_force2(string jsonDevice);

            /// <summary>
            /// Both outputs are pointer-sized out values; GetList turns the first into a string and
            /// the second into an int.
            /// </summary>
            [DllImport(LibPath, EntryPoint = "rdm_get_list2")]
            internal static extern IntPtr rdm_get_list2(out IntPtr jsonDeviceList, out IntPtr size);

            [DllImport(LibPath, EntryPoint = "rdm_get_device2")]
            internal static extern IntPtr rdm_get_device2(string pMacAddress, Rdm.TechIndicator eTechInd, out IntPtr devInfo, out IntPtr size);

            [DllImport(LibPath, EntryPoint = "rdm_set_tv_init_mirroring_status2")]
            internal static extern IntPtr rdm_set_tv_init_mirroring_status2(string jsonDevice, Rdm.AppId tvInitMirroringStatus);

        }
    }

}
