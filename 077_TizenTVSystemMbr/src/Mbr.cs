using System;
using System.Runtime.InteropServices;
using Tizen.TV.Security;
using Tizen;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.System.Mbr
{
    /// <summary>
    /// This class holds the Mbr APIs.
    /// </summary>
    public class Mbr
    {
        private const string LogTag = "cs_mbr";
        /// <summary>
        /// This is the number of entries read from each supported-key-map JSON array for every
        /// activity. JsonStringParse indexes both arrays from 0 to 79.
        /// </summary>
        private const int KMapSetLen = 80;

        /// <summary>
        /// Holds references to every delegate passed to RegisterEventCallback. Native
        /// code keeps only a function pointer, so without this field the garbage collector could
        /// collect the delegate while native code may still call it. Registering again adds the
        /// new delegate to the held references.
        /// </summary>
        private static MBREventCallBack myCallback;

        private static void CheckPrivilege()
        {
            // Every public method calls this before any native call, so without the permission
            // nothing reaches the native layer and no native memory is allocated.
            if (!MbrPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
        }

        /// <summary>
        /// Gets the current Activity index.
        ///  Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <returns>\ref MbrActivityIndex</returns>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static MbrActivityIndex GetActivityIndex()
        {
            CheckPrivilege();
            Log.Info(LogTag, "Enter MbrGetActivityIndex!!");
            MbrActivityIndex retValue = Interop.Mbr.mbr_get_activity_index();
            Log.Info(LogTag, "GetActivityIndex Called!! retValue: " + retValue);
            return retValue;
        }

        /// <summary>
        ///  Gets the current Activity Info.
        ///  Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="activityInfoRet">ActivityInfo</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.NullReferenceException">Thrown when no activity info is returned.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        
        public static void GetActivityInfo(out ActivityInfo activityInfoRet)
        {
            CheckPrivilege();
            Log.Info(LogTag, "Enter GetActivityInfo!!");
            IntPtr ret;

            ret = Interop.Mbr.CS_mbr_get_activity_info();
            // A zero pointer means no activity data. It is reported as NullReferenceException, as
            // the doc comment states, and there is nothing to free on this path.
            if (ret == IntPtr.Zero)
            {
                Log.Info(LogTag, "GetActivityInfo Return Null!!");
                throw new NullReferenceException("Return Null");
            }

            ActivityInfo activityInfo = new ActivityInfo();
            // This copies the native text up to its terminating zero byte into a managed string,
            // using the ANSI encoding.
            string data = Marshal.PtrToStringAnsi(ret);
            // Malformed JSON makes Parse throw here, before the buffer is freed.
            JObject jObject = JObject.Parse(data);

            // "Activity Number" must be present and numeric. A value of 0 gives an empty
            // ActivityInfo with activityNumber 0.
            int num = (int)jObject["Activity Number"];
            Log.Info(LogTag, "activityNum:: " + num);
            activityInfo.activityNumber = num;

            for (int i = 0; i < num; i++)
            {
                // Each pass converts and parses the whole JSON text again and takes only element i
                // of "ActivityNum Index". The count comes from "Activity Number", so each slot up
                // to num - 1 must exist in the activityInfoUnit array and in the JSON array, or
                // the indexer throws.
                JsonStringParse(ret, i, out activityInfo.activityInfoUnit[i]);
            }

            // The native buffer is freed only after the loop, because JsonStringParse reads the
            // same pointer again for every index. Freeing it earlier would make the later reads
            // use released memory. An exception thrown during parsing leaves this line unreached.
            Marshal.FreeHGlobal(ret);
            activityInfoRet = activityInfo;
        }


        /// <summary>
        /// Gets the current Activity Info.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="activityInfoRet">ActivityInfoUnit</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.NullReferenceException">Thrown when no activity info is returned.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void GetCurrentActivityInfo(out ActivityInfoUnit activityInfoRet)
        {
            CheckPrivilege();
            Log.Info(LogTag, "Call GetCurrentActivityInfo!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_current_activity_info();
            if (ret == IntPtr.Zero)
            {
                Log.Info(LogTag, "GetCurrentActivityInfo Return Null!!");
                throw new NullReferenceException("Return Null");
            }
            Log.Info(LogTag, "Return Something!!");
            // The single-activity queries return JSON in the same array shape as the list queries,
            // with the entry at index 0.
            JsonStringParse(ret, 0, out activityInfoRet);
            Marshal.FreeHGlobal(ret);
        }
        /// <summary>
        /// Gets the current Activity Info.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="sourceType">Source Type ( DTV / IP / EXT1~EXT7....)</param>
        /// <param name="activityInfoRet">ActivityInfoUnit</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.NullReferenceException">Thrown when no activity info is returned.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void GetActivityInfoBySource(int sourceType, out ActivityInfoUnit activityInfoRet)
        {
            CheckPrivilege();
            Log.Info(LogTag, "Call GetActivityInfoBySource!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_activity_info_by_source(sourceType);

            if (ret == IntPtr.Zero)
            {
                Log.Info(LogTag, "GetActivityInfoBySource Return Null!!");
                throw new NullReferenceException("Return Null");
            }

            JsonStringParse(ret, 0, out activityInfoRet);
            Marshal.FreeHGlobal(ret);
            // firstBrand is a managed string copied during parsing, so reading it after the native
            // buffer is freed is valid.
            Log.Info(LogTag, "Activity FirstBrand is " + activityInfoRet.firstBrand);
        }

        /// <summary>
        /// Gets the ActivityInfo By Stb.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="sourceType">Source Type ( DTV / IP / EXT1~EXT7....)</param>
        /// <param name="activityInfoRet">ActivityInfoUnit</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.NullReferenceException">Thrown when no activity info is returned.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void GetActivityInfoBySourceForStb(int sourceType, out ActivityInfoUnit activityInfoRet)
        {
            CheckPrivilege();
            Log.Info(LogTag, "Call GetActivityInfoBySourceForStb!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_activity_info_by_source_for_stb(sourceType);

            if (ret == IntPtr.Zero)
            {
                Log.Info(LogTag, "GetActivityInfoBySourceForStb Return Null!!");
                throw new NullReferenceException("Return Null");
            }

            JsonStringParse(ret, 0, out activityInfoRet);
            Marshal.FreeHGlobal(ret);
        }

        /// <summary>
        /// Gets the ActivityInfo for the Last Stb.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="activityInfoRet">ActivityInfoUnit</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.NullReferenceException">Thrown when no activity info is returned.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void GetActivityInfoForLastStb(out ActivityInfoUnit activityInfoRet)
        {
            CheckPrivilege();
            Log.Info(LogTag, "Call GetActivityInfoForLastStb!!");
            IntPtr ret = Interop.Mbr.CS_mbr_get_activity_info_for_last_stb();

            if (ret == IntPtr.Zero)
            {
                Log.Info(LogTag, "GetActivityInfoForLastStb Return Null!!");
                throw new NullReferenceException("Return Null");

            }

            JsonStringParse(ret, 0, out activityInfoRet);
            Marshal.FreeHGlobal(ret);
        }

        /// <summary>
        /// Reads one activity entry from the native JSON text. The expected shape is { "ActivityNum
        /// Index": [ { fields..., "Supported Key Map For First Index": [ { "Supported Key Map For
        /// First": bool } x80 ], ... } ] }. The caller owns ret and frees it. This method only
        /// reads it.
        /// </summary>
        private static void JsonStringParse(IntPtr ret, int activityInfoIndex, out ActivityInfoUnit activityInfoRet)
        {
            CheckPrivilege();
            Log.Info(LogTag, "JsonStringParse String Start");
            string data = Marshal.PtrToStringAnsi(ret);
            JObject jObject = JObject.Parse(data);

            ActivityInfoUnit activityInfo = new ActivityInfoUnit();
            // Numeric fields are cast straight to the enums, so a number with no named member
            // still yields an enum value without an error. A missing or null numeric field makes
            // the cast throw.
            activityInfo.activityIndex = (MbrActivityIndex)((int)jObject["ActivityNum Index"][activityInfoIndex]["activityindex"]);
            activityInfo.activityMode = (MbrActivityMode)((int)jObject["ActivityNum Index"][activityInfoIndex]["ActivityMode"]);
            activityInfo.videoSource = (int)jObject["ActivityNum Index"][activityInfoIndex]["VideoSource"];
            activityInfo.firstDeviceType = (MbrDeviceType)((int)jObject["ActivityNum Index"][activityInfoIndex]["First Device Type"]);
            activityInfo.secondDeviceType = (MbrDeviceType)((int)jObject["ActivityNum Index"][activityInfoIndex]["Second Device Type"]);
            activityInfo.firstMBRSettingMethod = (int)jObject["ActivityNum Index"][activityInfoIndex]["First MBR Setting Method"];
            activityInfo.secondMBRSettingMethod = (int)jObject["ActivityNum Index"][activityInfoIndex]["Second MBR Setting Method"];
            // String fields that are missing or null become null here rather than throwing.
            activityInfo.activityName = (string)jObject["ActivityNum Index"][activityInfoIndex]["Activity Name"];
            activityInfo.firstBrand = (string)jObject["ActivityNum Index"][activityInfoIndex]["First Brand"];
            activityInfo.secondBrand = (string)jObject["ActivityNum Index"][activityInfoIndex]["Second Brand"];
            activityInfo.codesetForFirst = (string)jObject["ActivityNum Index"][activityInfoIndex]["Codeset For First"];
            activityInfo.codesetForSecond = (string)jObject["ActivityNum Index"][activityInfoIndex]["Codeset For Second"];

            // Both key maps must hold at least KMapSetLen (80) entries. A shorter JSON array makes
            // the indexer throw. Extra entries are ignored.
            for (int i = 0; i < KMapSetLen; i++)
            {
                activityInfo.supportedKeyMapForFirst[i] = (bool)jObject["ActivityNum Index"][activityInfoIndex]["Supported Key Map For First Index"][i]["Supported Key Map For First"];
                activityInfo.supportedKeyMapForSecond[i] = (bool)jObject["ActivityNum Index"][activityInfoIndex]["Supported Key Map For Second Index"][i]["Supported Key Map For Second"];
            }

            activityInfoRet = activityInfo;
        }

        /// <summary>
        /// Gets a value that indicates whether the MBR function is supported.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <returns>bool\n\n Ture : Support MBR Function \n False : Not  Support MBR Function </returns>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static bool IsSupported()
        {
            CheckPrivilege();
            bool retValue = Interop.Mbr.mbr_is_supported();
            Log.Info(LogTag, "IsSupported Called!! retValue: " + retValue);
            return retValue;
        }

        /// <summary>
        /// Changes the channel number
        /// Main TV Videwr will persent the channel to the major and minor.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="major">Channel major ex) 12.2.  Major is 12. length is 3.\n After the decimal point, It automatically transfer left 5 digit ex) 0.02 => 200000.\n Should input 'major' param under 20 billion and over 0</param>
        /// <param name="minor">Channel minor ex) 12.2.  Minor's number is 2, And First 1 Digit after the decimal point is added when send to Channel Manager </param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when method failed due to an internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void SendChannelNumber(int major, int minor)
        {
            CheckPrivilege();
            // major and minor are passed unchanged. Any scaling described in the doc comment, for
            // example 12.2 sent as major 12 and minor 2, happens on the native side.
            bool retValue = Interop.Mbr.mbr_send_channel_number(major, minor);
            Log.Info(LogTag, "SendChannelNumber Called!! retValue: " + retValue);

            // The native call reports failure only as false. It is turned into
            // InvalidOperationException so callers never need to check a return value.
            if (retValue == false)
            {
                Log.Info(LogTag, "SendChannelNumber Fail!!");
                throw new InvalidOperationException("SendChannelNumber Fail!!");
            }
        }

        /// <summary>
        /// Changes the channel number
        /// Main TV Videwr will persent the channel to the major and minor.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="major">Channel Major ex) 12.2.  Major is 12. length is 3.\n After the decimal point, It automatically transfer left 5 digit ex) 0.02 => 200000.\n Should input 'major' param under (fuint max - 10000) and over 0</param>
        /// <param name="minor">Channel minor ex) 12.2.  Minor's number is 2, And First 1 Digit after the decimal point is added when send to Channel Manager</param>
        /// <param name="sourceType">Source type change and sendChannelnumber.\n -1 : same as Change Channel\n 0~outnum : Change Source Type\n</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when method failed due to an internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void SendChannelNumberWithSourceType(int major, int minor, int sourceType)
        {
            CheckPrivilege();
            // sourceType -1 keeps the current source, as described in the doc comment, and the
            // value is passed through unchanged.
            bool retValue = Interop.Mbr.mbr_send_channel_number_with_source_type(major, minor, sourceType);
            Log.Info(LogTag, "SendChannelNumberWithSourceType Called!! retValue: " + retValue);

            if (retValue == false)
            {
                Log.Info(LogTag, "SendChannelNumberWithSourceType Fail!!");
                throw new InvalidOperationException("SendChannelNumberWithSourceType Fail!!");
            }
        }


        /// <summary>
        /// Transmits the TCC Key.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="keyIndex">MbrKeyIndex which will executed</param>
        /// <param name="deviceType">DeviceType which will executed</param>
        /// <param name="fromIR">MbrKeyIndex will executed by IR or not</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when method failed due to an internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void SendKeyIndex(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool fromIR)
        {
            CheckPrivilege();
            // The key is sent to the given device type. fromIR is passed through to mark whether
            // the key came from IR.
            bool retValue = Interop.Mbr.mbr_send_key_index(keyIndex, deviceType, fromIR);
            Log.Info(LogTag, "SendKeyIndex Called!! retValue: " + retValue);

            if (retValue == false)
            {
                Log.Info(LogTag, "SendKeyIndex Fail!!");
                throw new InvalidOperationException("SendKeyIndex Fail!!");
            }
        }

        /// <summary>
        /// Transmits the key by index to activity.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="keyIndex">MbrKeyIndex which will executed</param>
        /// <param name="deviceType">DeviceType which will executed</param>
        /// <param name="fromIR">MbrKeyIndex will executed by IR or not</param>
        /// <param name="index">Index which will executed</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when method failed due to an internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void SendKeyIndexToActivity(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool fromIR, MbrActivityIndex index)
        {
            CheckPrivilege();
            // This works like SendKeyIndex but targets the given activity index rather than the
            // current one.
            bool retValue = Interop.Mbr.mbr_send_key_index_to_activity(keyIndex, deviceType, fromIR, index);
            Log.Info(LogTag, "SendKeyIndexToActivity Called!! retValue: " + retValue);

            if (retValue == false)
            {
                Log.Info(LogTag, "SendKeyIndexToActivity Fail!!");
                throw new InvalidOperationException("SendKeyIndexToActivity Fail!!");
            }
        }

        /// <summary>
        /// Sets the current Activity Index.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>        
        /// <param name="index">MBR Actvity Index. MBR will set current activity index to this index.</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void SetActivityIndex(MbrActivityIndex index)
        {
            CheckPrivilege();
            // The native setter returns nothing, so this method has no failure to report.
            Interop.Mbr.mbr_set_activity_index(index);
            Log.Info(LogTag, "SetActivityIndex Called!!!!");
        }


        /// <summary>
        /// Gets a value that indicates whether the key is supported.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>        
        /// <param name="keyCode">The selected Tcc Code </param>
        /// <returns>\ref True if Key Code Supporting, False if NOT.</returns>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static bool IsSupportedKeycode(int keyCode)
        {
            CheckPrivilege();
            bool retValue = Interop.Mbr.mbr_is_supported_keycode(keyCode);
            Log.Info(LogTag, "mbr_is_supported_keycode Called!!!! retValue:: " +retValue);
            return retValue;
        }

        
        /// <summary>
        /// Sets an event callback function for receiving an events.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="callback"> Callback function </param>
        /// <param name="userData"> An argument that passes user data to the callback function. 
        /// When the callback function is received, the user data received together can be accessed.</param>
        /// <param name="receiveType">MBRReceiveType to Notify Event. </param>
        /// <exception cref="ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when method failed due to an internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void RegisterEventCallback(MBREventCallBack callback, IntPtr userData, ReceiveType receiveType)
        {
            CheckPrivilege();
            Log.Info(LogTag, "RegisterEventCallback Called!!!!");
            // A null delegate is rejected before anything is stored or registered, so myCallback
            // is never set to null.
            if (callback == null)
            {
                Log.Info(LogTag, "callBack is null!!");
                throw new ArgumentNullException("Input value is Null");
            }

            // The delegate is stored before the native registration, so it stays reachable from
            // the moment native code can call it. It stays stored even when registration then
            // fails.
            myCallback += callback;
            // The same delegate instance must be passed to UnregisterEventCallback, together with
            // the same userData.
            bool retValue = Interop.Mbr.CS_mbr_register_event_callback(callback, userData, receiveType);


            if (retValue == false)
            {
                Log.Info(LogTag, "RegisterEventCallback Fail!!");
                throw new InvalidOperationException("RegisterEventCallback Fail!!");
            }
        }

        /// <summary>
        /// Unsets the event callback to receive notification about the Event.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>        
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="callback">Callback function that will be unregistered</param>
        /// <param name="userData">User data that is passed during registration of the callback</param>
        /// <exception cref="ArgumentNullException">Thrown when one or more required arguments are null.</exception>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when method failed due to an internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void UnregisterEventCallback(MBREventCallBack callback, IntPtr userData)
        {
            CheckPrivilege();
            Log.Info(LogTag, "UnregisterEventCallback Called!!!!");
            // The null check comes before the native call. myCallback is left as it is, so the
            // last registered delegate stays reachable after unregistering.
            if (callback == null)
            {
                Log.Info(LogTag, "callBack is null!!");
                throw new ArgumentNullException("Input value is Null");
            }

            // Native code matches registrations by callback and userData, so both must equal the
            // values given at registration.
            bool retValue = Interop.Mbr.CS_mbr_unregister_event_callback(callback, userData);

            if (retValue == false)
            {
                Log.Info(LogTag, "UnregisterEventCallback Fail!!");
                throw new InvalidOperationException("UnregisterEventCallback Fail!!");
            }
        }


        /// <summary>
        /// Powersyncing to Your TV.
        /// When You operate your other tv, MBR Set Activity to current Activity and Set other device to sync your tv.
        /// This function does that work.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>        
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="nSourceType">SourceType</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void Powersync(int nSourceType)
        {
            CheckPrivilege();
            // The native call returns nothing, so this method reports no failure.
            Interop.Mbr.mbr_powersync(nSourceType);
            Log.Info(LogTag, "mbr_powersync Called!! nSourceType: " + nSourceType);
        }

        /// <summary>
        /// Sets The sourcetype to UTS (iDTV|IP) for MBR_UnitTestAPI
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <param name="deviceType">Device Type</param>
        /// <param name="sourceType">SourceType</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void SettingForUT(MbrDeviceType deviceType, int sourceType)
        {
            CheckPrivilege();
            Log.Info(LogTag, "SettingForUT Called!!!! start");
            // This is unit-test setup. It passes deviceType and sourceType straight to native code
            // and reports no result.
            Interop.Mbr.CS_mbr_unit_test_init(deviceType, sourceType);
        }

        /// <summary>
        ///  Gets all the Activity Info for the source type.
        /// </summary>
        /// <param name="sourceType">SourceType</param>
        /// <param name="activityInfoRet">ACtivityinfo List for SourceType.</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        public static void GetAllActivityInfoBySource(int sourceType, out ActivityInfo activityInfoRet)
        {
            CheckPrivilege();
            Log.Info(LogTag, "Enter GetAllActivityInfoBySource!!");
            IntPtr ret;

            // This returns every activity for one source, in the same JSON shape as
            // GetActivityInfo.
            ret = Interop.Mbr.CS_mbr_get_all_activity_info_by_source(sourceType);
            if (ret == IntPtr.Zero)
            {
                Log.Info(LogTag, "GetAllActivityInfoBySource Return Null!!");
                throw new NullReferenceException("Return Null");
            }
            ActivityInfo activityInfo = new ActivityInfo();
            string data = Marshal.PtrToStringAnsi(ret);
            JObject jObject = JObject.Parse(data);
            int num = (int)jObject["Activity Number"];

            Log.Info(LogTag, "activityNum:: " + num);
            activityInfo.activityNumber = num;

            for (int i = 0; i < num; i++)
            {
                // Same per-index parse as in GetActivityInfo. The buffer must stay valid until the
                // loop ends.
                JsonStringParse(ret, i, out activityInfo.activityInfoUnit[i]);
            }

            // This frees the buffer only after every JsonStringParse call has read it.
            Marshal.FreeHGlobal(ret);
            activityInfoRet = activityInfo;
        }

        /// <summary>
        /// Gets a value that indicates whether the SourceType is valid.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="sourceType">SourceType</param>
        /// <returns>Ture/False</returns>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static bool IsInputSourceValid(int sourceType)
        {
            CheckPrivilege();
            bool retValue = Interop.Mbr.mbr_is_input_source_valid(sourceType);
            Log.Info(LogTag, "mbr_is_input_source_valid Called!!!! retValue:: " + retValue);
            return retValue;
        }

        /// <summary>
        /// Sends IR Code.
        /// </summary>
        /// <param name="keyName">IR Key Name</param>
        /// <param name="fromIR">If From IR</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when method failed due to an internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void SendIR(string keyName, bool fromIR)
        {
            CheckPrivilege();
            // keyName is marshalled to native code as a string. A key the native side rejects
            // comes back as false.
            bool retValue = Interop.Mbr.mbr_send_ir(keyName, fromIR);
            Log.Info(LogTag, "mbr_send_ir Called!! retValue: " + retValue);

            if (retValue == false)
            {
                Log.Info(LogTag, "mbr_send_ir Fail!!");
                throw new InvalidOperationException("mbr_send_ir Fail!!");
            }
        }

        /// <summary>
        /// Sends Power IR.
        /// </summary>
        /// <param name="opticalHTS">True if system supports Optical HTS, otherwise false</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when method failed due to an internal error.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void SendPowerIR(bool opticalHTS)
        {
            CheckPrivilege();
            // opticalHTS is passed through unchanged. Failure is reported only by a false result.
            bool retValue = Interop.Mbr.mbr_send_power_ir(opticalHTS);
            Log.Info(LogTag, "mbr_send_power_ir!! retValue: " + retValue);

            if (retValue == false)
            {
                Log.Info(LogTag, "mbr_send_power_ir Fail!!");
                throw new InvalidOperationException("mbr_send_power_ir Fail!!");
            }
        }

        /// <summary>
        /// Gets that the MBReady is Enabled. Just Device Type
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <returns> True or False </returns>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static bool MBRMode()
        {
            CheckPrivilege();
            bool retValue = Interop.Mbr.mbr_mode();
            Log.Info(LogTag, "mbr_mode Called!!!! retValue:: " + retValue);
            return retValue;
        }

        /// <summary>
        /// Gets that the MBReady is handled the Key. Just Device Type Mode
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <returns> True or False </returns>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static bool MBRHandled(string keyName)
        {
            CheckPrivilege();
            // This only reports whether native code handles the named key. It sends nothing.
            bool retValue = Interop.Mbr.mbr_handled(keyName);
            Log.Info(LogTag, "mbr_handled Called!!!! retValue:: " + retValue);
            return retValue;
        }

        /// <summary>
        /// Gets a value that indicates whether the key is supported by source.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="keyCode">The selected Tcc Code </param>
        /// <param name="sourceType">The source type</param>
        /// <returns>\ref True if Key Code Supporting, False if NOT.</returns>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static bool IsSupportedKeycodeBySource(int keyCode, int sourceType)
        {
            CheckPrivilege();
            // This works like IsSupportedKeycode, but the check is limited to the given source.
            bool retValue = Interop.Mbr.mbr_is_supported_keycode_by_source(keyCode, sourceType);
            Log.Info(LogTag, "mbr_is_supported_keycode_by_source Called!!!! retValue:: " +retValue);
            return retValue;
        }

        /// <summary>
        /// Removes the Activity from the MBR activity list.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="index">The Activity index</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void RemoveActivity(MbrActivityIndex index)
        {
            CheckPrivilege();
            Interop.Mbr.mbr_remove_activity(index);
            Log.Info(LogTag, "mbr_remove_activity Called!! index: " +index);
        }

        /// <summary>
        /// Removes the Activity from the MBR activity list.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <param name="sourceType">The source type. 0xFFFF means clear all.</param>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void RemoveActivityAllBySource(int sourceType)
        {
            CheckPrivilege();
            // sourceType 0xFFFF clears every activity, as the doc comment states. Other values
            // remove only that source's activities.
            Interop.Mbr.mbr_remove_activity_all_by_source(sourceType);
            Log.Info(LogTag, "mbr_remove_activity_all_by_source Called!! sourceType: " +sourceType);
        }

        /// <summary>
        /// Removes all the Activity from the MBR activity list.
        /// Requires [http://tizen.org/privilege/mbrmanager] privilege.
        /// </summary>
        /// <feature>http://tizen.org/feature/mbr</feature>
        /// <exception cref="UnauthorizedAccessException">Thrown when the application does not have the required permissions.</exception>
        /// <privilege>http://tizen.org/privilege/mbrmanager</privilege>
        public static void RemoveAllActivity()
        {
            CheckPrivilege();
            // This removes every activity regardless of source and reports no result.
            Interop.Mbr.mbr_remove_all_activity();
            Log.Info(LogTag, "mbr_remove_all_activity Called!!");
        }
    }
}
