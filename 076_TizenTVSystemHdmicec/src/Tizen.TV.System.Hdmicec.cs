/*
 * Gates access to the TV's HDMI-CEC native layer behind a platform privilege check and exposes
 * each native CEC call as a static pass-through method. HdmicecPrivilegeCheckUtil initializes
 * Cynara once per process, records this process's security label and user id, and asks Cynara
 * whether that identity holds a fixed privilege. Constructing an HdmiCec runs that check and
 * throws if it fails, but the static methods can be called without an instance and do not repeat
 * it. Each wrapper logs its arguments under the "cs_cec" tag and returns the native status code
 * and out values unchanged, except CecSetEnable, which validates its input first.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Tizen.TV.Security.Privilege;
namespace Tizen.TV.System.Hdmicec
{
    /// <summary>
    /// Holds the identity and privilege that every check sends to Cynara. All callers reach it
    /// through IsAllowedStatic, which uses a single shared instance.
    /// </summary>
    internal class HdmicecPrivilegeCheckUtil
    {
        /// <summary>
        /// Created by the type initializer on first use of the class. If the constructor throws,
        /// that first access surfaces as a TypeInitializationException, and later accesses fail the
        /// same way. Because this field keeps the instance reachable, its finalizer does not run
        /// while the class is in use.
        /// </summary>
        private static HdmicecPrivilegeCheckUtil privUtil = new HdmicecPrivilegeCheckUtil();

        private string smackLabel;
        private string uid;
        private string clientSession;
        private string privilege;

        /// <summary>
        /// Cynara must be initialized before GetUid and CynaraCheck are used, so the initialization
        /// call comes first. The label, uid and privilege are read once here and reused by every
        /// later check.
        /// </summary>
        internal HdmicecPrivilegeCheckUtil()
        {
            // A nonzero result is treated as failure, and the instance is then never finished.
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Log.Info("cs_cec", "Cynara Initialiaze Fail");
                throw new Exception("Cynara Initialization Fail");
            }
            Log.Info("cs_cec", "Initialiaze Success");
            // Reads the calling process's own security label from procfs, as raw file text with
            // nothing trimmed. Cynara uses it as the client identity.
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
            privilege = "http://tizen.org/privilege/internal/default/platform";
        }

        /// <summary>
        /// Releases the Cynara session opened in the constructor. It runs only when the object is
        /// collected or finalized.
        /// </summary>
        ~HdmicecPrivilegeCheckUtil()
        {
            Cynara.CynaraFinish();
        }

        /// <summary>
        /// Asks Cynara whether the stored label, session and uid hold the stored privilege, and
        /// logs the result.
        /// </summary>
        public bool IsAllowed()
        {
            // Only a result of exactly 2 counts as allowed. Every other value, including error
            // codes, returns false.
            if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) == 2)
            {
                Log.Info("cs_cec", "Cynara Check Success");
                return true;
            }
            else
            {
                Log.Info("cs_cec", "Cynara Check Fail");
                return false;
            }
        }

        /// <summary>
        /// Entry point for callers that have no instance. The first call triggers construction of
        /// the shared instance.
        /// </summary>
        public static bool IsAllowedStatic()
        {
            return HdmicecPrivilegeCheckUtil.privUtil.IsAllowed();
        }

    }

    /// <summary>
    /// Thin facade over the Interop.Hdmicec bindings. Instance construction enforces the privilege,
    /// and all operations are static.
    /// </summary>
    public class HdmiCec
    {
        /// <summary>
        /// Holding the delegate in a static field keeps it from being garbage collected while
        /// native code still holds the callback given to cec_subscribe_signal.
        /// </summary>
        private static Interop.Hdmicec.cec_signal_handler_cb _cec_signal_handler_cb = OnCecSignal;

        /// <summary>
        /// The native layer invokes this for every subscribed signal. It only logs the id and
        /// ignores both data pointers.
        /// </summary>
        private static void OnCecSignal(int signal_id, IntPtr data, IntPtr user_data)
        {
            Log.Info("cs_cec", "CEC signal: " + signal_id);
        }

        /// <summary>
        /// Throws UnauthorizedAccessException when the shared Cynara check returns false. Any
        /// Cynara initialization failure escapes from here as a type initialization error.
        /// </summary>
        public HdmiCec()
        {
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
        }

        /// <summary>
        /// Registers the shared logging callback for signal_id with a null user-data pointer. The
        /// native status code is returned unchanged.
        /// </summary>
        public static int CecSubscribeSignal(int signal_id)
        {
            Log.Info("cs_cec", "CecSubscribeSignal Called!!!");
            return Interop.Hdmicec.cec_subscribe_signal(signal_id, _cec_signal_handler_cb, IntPtr.Zero);
        }

        /// <summary>
        /// Removes the native subscription for signal_id. The callback delegate itself stays
        /// referenced by the static field.
        /// </summary>
        public static int CecUnsubscribeSignal(int signal_id)
        {
            Log.Info("cs_cec", "CecUnsubscribeSignal Called!!!");
            return Interop.Hdmicec.cec_unsubscribe_signal(signal_id);
        }

        /// <summary>
        /// Initializes the native proxy and returns no status, so callers cannot detect a failure
        /// here. CecCloseProxy is its counterpart.
        /// </summary>
        public static void CecInitProxy()
        {
            Log.Info("cs_cec", "CecInitProxy Called!!!");
            Interop.Hdmicec.cec_init_proxy();
        }

        public static void CecCloseProxy()
        {
            Log.Info("cs_cec", "CecCloseProxy Called!!!");
            Interop.Hdmicec.cec_close_proxy();
        }

        public static int CecCheckStatus(int status)
        {
            Log.Info("cs_cec", "CecCheckStatus Called!!!, status:" + status);
            return Interop.Hdmicec.cec_check_status(status);
        }

        public static int CecSendKeyToHDMICEC(int key)
        {
            Log.Info("cs_cec", "CecSendKeyToHDMICEC Called!!!, key: " + key);
            return Interop.Hdmicec.cec_send_key_to_hdmicec(key);
        }

        public static int CecReleaseKeyToHDMICEC(int key)
        {
            Log.Info("cs_cec", "CecReleaseKeyToHDMICEC Called!!!, key : " + key);
            return Interop.Hdmicec.cec_release_key_to_hdmicec(key);
        }

        /// <summary>
        /// The pointer goes to native code as is, and the caller keeps ownership of the string
        /// memory. It is also read as an ANSI string just for the log line, which is empty if the
        /// pointer is zero.
        /// </summary>
        public static int CecCheckRemoconKey(IntPtr key_name)
        {
            Log.Info("cs_cec", "CecCheckRemoconKey Called!!!, key_name:" + Marshal.PtrToStringAnsi(key_name));
            return Interop.Hdmicec.cec_check_remocon_key(key_name);
        }

        /// <summary>
        /// device_count is written by the native call. The int is_receiver_included flag is passed
        /// through without validation.
        /// </summary>
        public static int CecGetDeviceCount(int is_receiver_included, out int device_count)
        {
            Log.Info("cs_cec", "CecGetDeviceCount Called!!!, is_receiver_included" + is_receiver_included);
            return Interop.Hdmicec.cec_get_device_count(is_receiver_included, out device_count);
        }

        /// <summary>
        /// The native call fills device_name through string marshalling. Valid device_index values
        /// presumably range from zero up to the count from CecGetDeviceCount.
        /// </summary>
        public static int CecGetDeviceName(int device_index, out string device_name)
        {
            Log.Info("cs_cec", "CecGetDeviceCount Called!!!, device_index:" + device_index);
            return Interop.Hdmicec.cec_get_device_name(device_index, out device_name);
        }

        public static int CecGetDevicePortNum(int device_index, out int device_port_num)
        {
            Log.Info("cs_cec", "CecGetDevicePortNum Called!!!, device_index:" + device_index);
            return Interop.Hdmicec.cec_get_device_port_num(device_index, out device_port_num);
        }

        public static int CecGetActiveDeviceName(out string active_device_name)
        {
            Log.Info("cs_cec", "CecGetActiveDeviceName Called!!!");
            return Interop.Hdmicec.cec_get_active_device_name(out active_device_name);
        }

        /// <summary>
        /// Looks a device up by its CEC logical address rather than by the enumeration index used
        /// by CecGetDeviceName.
        /// </summary>
        public static int CecGetDeviceNameByLogicalAddress(int logical_address, out string device_name)
        {
            Log.Info("cs_cec", "CecGetDeviceNameByLogicalAddress Called!!!, logical_address:" + logical_address);
            return Interop.Hdmicec.cec_get_device_name_by_logical_address(logical_address, out device_name);
        }

        public static int CecGetDeviceType(int device_index, out string device_type)
        {
            Log.Info("cs_cec", "CecGetDeviceType Called!!!, device_index:" + device_index);
            return Interop.Hdmicec.cec_get_device_type(device_index, out device_type);
        }

        public static int CecIsTunerDevice()
        {
            Log.Info("cs_cec", "CecIsTunerDevice Called!!!");
            return Interop.Hdmicec.cec_is_tuner_device();
        }

        public static int CecIsActiveSource(int device_index)
        {
            Log.Info("cs_cec", "CecIsActiveSource Called!!!");
            return Interop.Hdmicec.cec_is_active_source(device_index);
        }

        public static int CecHasActiveSource()
        {
           Log.Info("cs_cec", "CecHasActiveSource Called!!!");
           return Interop.Hdmicec.cec_has_active_source();
        }

        public static int CecSetActiveSource()
        {
            Log.Info("cs_cec", "CecSetActiveSource Called!!!");
            return Interop.Hdmicec.cec_set_active_source();
        }

        public static int CecIsOnlyReceiverConnected(int hdmi_port)
        {
            Log.Info("cs_cec", "CecIsOnlyReceiverConnected Called!!!, hdmi_port:" + hdmi_port);
            return Interop.Hdmicec.cec_is_only_receiver_connected(hdmi_port);
        }

        public static int CecIsReceiverAvailable()
        {
            Log.Info("cs_cec", "CecIsReceiverAvailable Called!!!");
            return Interop.Hdmicec.cec_is_receiver_available();
        }

        public static int CecToggleReceiver()
        {
            Log.Info("cs_cec", "CecToggleReceiver Called!!!");
            return Interop.Hdmicec.cec_toggle_receiver();
        }

        public static int CecSetReceiverOn()
        {
            Log.Info("cs_cec", "CecSetReceiverOn Called!!!");
            return Interop.Hdmicec.cec_set_receiver_on();
        }

        public static int CecSetReceiverOff()
        {
            Log.Info("cs_cec", "CecSetReceiverOff Called!!!");
            return Interop.Hdmicec.cec_set_receiver_off();
        }

        public static int CecStartDeviceSearching()
        {
            Log.Info("cs_cec", "CecStartDeviceSearching Called!!!");
            return Interop.Hdmicec.cec_start_device_searching();
        }

        public static int CecStopDeviceSearching()
        {
            Log.Info("cs_cec", "CecStopDeviceSearching Called!!!");
            return Interop.Hdmicec.cec_stop_device_searching();
        }

        public static int CecIsVolumeControlEnable()
        {
            Log.Info("cs_cec", "CecIsVolumeControlEnable Called!!!");
            return Interop.Hdmicec.cec_is_volume_control_enable();
        }

        public static int CecSendRoutingChange(int from_source, int to_source)
        {
            Log.Info("cs_cec", "CecSendRoutingChange Called!!!, from_source:" + from_source + " to_source:" + to_source);
            return Interop.Hdmicec.cec_send_routing_change(from_source, to_source);
        }

        public static int CecIsEnable()
        {
            Log.Info("cs_cec", "CecIsEnable Called!!!");
            return Interop.Hdmicec.cec_is_enable();
        }

        /// <summary>
        /// The only wrapper that validates its input before calling native code.
        /// </summary>
        public static int CecSetEnable(int is_enable)
        {
            Log.Info("cs_cec", "CecSetEnable Called with param is_enable: " + is_enable);
            // Only 0 and 1 are accepted. For example, is_enable = 2 logs the value and throws
            // ArgumentException, so cec_set_enable is never reached.
            if (is_enable != 0 && is_enable != 1)
            {
                Log.Info("cs_cec", "wrong parameter!!! is_enable: " + is_enable);
                throw new ArgumentException("Wrong parameter passed");
            }
            return Interop.Hdmicec.cec_set_enable(is_enable);
        }

        public static int CecDetermine()
        {
            Log.Info("cs_cec", "CecDetermine Called!!!");
            return Interop.Hdmicec.cec_determine();
        }

        public static int CecGetReceiverPowerStatus()
        {
            Log.Info("cs_cec", "CecGetReceiverPowerStatus Called!!!");
            return Interop.Hdmicec.cec_get_receiver_power_status();
        }

        public static int CecSetSoundMode(int mode)
        {
            Log.Info("cs_cec", "CecSetSoundMode Called!!!, mode:" + mode);
            return Interop.Hdmicec.cec_set_sound_mode(mode);
        }

        public static int CecIsReceiverSameVender()
        {
            Log.Info("cs_cec", "CecIsReceiverSameVender Called!!!");
            return Interop.Hdmicec.cec_is_receiver_same_vender();
        }

        public static int CecSetReceiverPowerOnoff(int onoff)
        {
            Log.Info("cs_cec", "CecSetReceiverPowerOnoff Called!!!, onoff:" + onoff);
            return Interop.Hdmicec.cec_set_receiver_power_onoff(onoff);
        }

        public static int CecFactoryTestStart()
        {
            Log.Info("cs_cec", "CecFactoryTestStart Called!!!");
            return Interop.Hdmicec.cec_factory_test_start();
        }

        public static int CecHasTuner()
        {
            Log.Info("cs_cec", "CecHasTuner Called!!!");
            return Interop.Hdmicec.cec_has_tuner();

        }
        
        public static int CecGetTunerDevicePort()
        {
            Log.Info("cs_cec", "CecGetTunerDevicePort Called!!!");
            return Interop.Hdmicec.cec_get_tuner_device_port();
        }

        /// <summary>
        /// The five values and size are forwarded as plain ints. Their meaning and any limit on
        /// size are left to the native side.
        /// </summary>
        public static int CecSendReceiverOptionData(int param1, int param2, int param3, int param4, int param5, int size)
        {
            Log.Info("cs_cec", "CecSendReceiverOptionData Called!!!,  param1:" + param1 + " param2:" + param2 + " param3:" + param3 + " param4" + param4 + " param5" + param5 + " size:" + size);
            return Interop.Hdmicec.cec_send_receiver_option_data(param1, param2, param3, param4, param5, size);
        }

        /// <summary>
        /// Fills three outputs from one native call for the device on hdmi_port: name, logical
        /// address and vendor value.
        /// </summary>
        public static int CecGetDeviceInfoByHDMIPort(int hdmi_port, out string device_name, out int logical_address, out int vendor_para)
        {
            Log.Info("cs_cec", "CecGetDeviceInfoByHDMIPort Called!!!, hdmi_port:" + hdmi_port);
            return Interop.Hdmicec.cec_get_device_info_by_hdmi_port(hdmi_port, out device_name, out logical_address, out vendor_para);
        }

        public static int CecGiveOsdName()
        {
            Log.Info("cs_cec", "CecGiveOsdName Called!!!");
            return Interop.Hdmicec.cec_give_osd_name();
        }

        public static int CecGetDevicePowerStatusByHdmiPort(int hdmi_port)
        {
            Log.Info("cs_cec", "CecGetDevicePowerStatusByHdmiPort Called!!!, hdmi_port: " + hdmi_port);
            return Interop.Hdmicec.cec_get_device_power_status_by_hdmi_port(hdmi_port);
        }

        public static int CecSetDeviceStreamPathByHdmiPort(int hdmi_port)
        {
            Log.Info("cs_cec", "CecSetDeviceStreamPathByHdmiPort Called!!!, hdmi_port:" + hdmi_port);
            return Interop.Hdmicec.cec_set_device_stream_path_by_hdmi_port(hdmi_port);
        }

        /// <summary>
        /// Both strings are produced by the native call through out-parameter marshalling.
        /// </summary>
        public static int CecGetReceiverInfoData(out string model_name, out string icon_path)
        {
            Log.Info("cs_cec", "CecGetReceiverInfoData Called!!!");
            return Interop.Hdmicec.cec_get_receiver_info_data(out model_name, out icon_path);
        }

        /// <summary>
        /// vsId is marshalled as a string and passed to native code, and it is not written to the
        /// log.
        /// </summary>
        public static int CecSetReceiverOnInMultiView(string vsId)
        {
            Log.Info("cs_cec", "CecSetReceiverOnInMultiView Called!!!");
            return Interop.Hdmicec.cec_set_receiver_on_in_multi_view(vsId);
        }
        
        public static int CecSetReceiverOffInMultiView(string vsId)
        {
            Log.Info("cs_cec", "CecSetReceiverOffInMultiView Called!!!");
            return Interop.Hdmicec.cec_set_receiver_off_in_multi_view(vsId);
        }

        public static int CecCheckReceiverAvailabilityInMultiView()
        {
            Log.Info("cs_cec", "CecCheckReceiverAvailabilityInMultiView Called!!!");
            return -1;
        }

        /// <summary>
        /// The overload that takes a vsId reaches the native multi-view availability query. The
        /// parameterless overload above returns -1 without any native call.
        /// </summary>
        public static int CecCheckReceiverAvailabilityInMultiView(string vsId)
        {
            Log.Info("cs_cec", "CecCheckReceiverAvailabilityInMultiView Called!!!");
            return Interop.Hdmicec.cec_check_receiver_availability_in_multiview(vsId);
        }

    }
}
