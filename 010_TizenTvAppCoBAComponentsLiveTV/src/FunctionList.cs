/*
 * Static helpers that append function card component IDs to a caller's list, each gated by a
 * device or config condition. Cache classes call them in sequence on one shared list, so call
 * order decides card order, and no helper checks for duplicates. Every ID is built by AddFunction
 * from a class ID and an instance of the form "<source>.<function>".
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class FunctionList
    {
        public static void AddEPGFunction(LiveTVParameter param, ref List<string> idList)
        {
            int country = LiveTVUtil.GetDigitalCountryCode();
            int numOfDtv = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PROPERTY_CHANNEL_NUMOFDTV_INT, out numOfDtv);

            FSLogger.Debug($"[Country Code] {country} ({(SystemInfoCountryE)country}), [NumOfDTV] {numOfDtv}");
            // EPG is added when the config reports DTV channels and the digital country is not
            // Poland, or whenever the source is TVPlus. For example, numOfDtv 0 on RF adds
            // nothing, while TVPlus adds EPG regardless.
            if ((numOfDtv != 0 && country != (int)SystemInfoCountryE.POLAND) 
                || param.Source == ParamSource.TVPlus)
                AddFunction(LiveTVFunctions.ID_LIVETV_FUNC_TV_APP, string.Format("{0}.{1}", param.Source, ParamFunction.EPG), ref idList);
        }

        public static void AddAntennaType(LiveTVParameter param, ref List<string> idList)
        {
            // The antenna type card appears only if TVKeyManager reports an installed operator.
            if (Singleton<TVKeyManager>.GetInstance().IsinstalledOperatorExist())
            {
                FSLogger.Debug("Add AntennaType function");
                AddFunction(LiveTVFunctions.ID_LIVETV_FUNC_TV_APP, string.Format("{0}.{1}", param.Source, ParamFunction.AntennaType), ref idList);
            }
        }

        public static void AddRecordingOrSM(LiveTVParameter param, ref List<string> idList)
        {
            bool isPVRSupported = LiveTVUtil.IsPVRSupported();
            bool isUSBDeviceConnected = LiveTVUtil.IsUSBDeviceConnected();

            FSLogger.Debug($"[isPVRSupported] {isPVRSupported}, [isUSBDeviceConnected] {isUSBDeviceConnected}");
            // Exactly one of the two cards is added. Recording needs both PVR support and a
            // connected USB device; otherwise the schedule manager card takes its place.
            if (isPVRSupported && isUSBDeviceConnected)
            {
                AddFunction(LiveTVFunctions.ID_LIVETV_FUNC_TV_APP, string.Format("{0}.{1}", param.Source, ParamFunction.Recording), ref idList);
            }
            else
            {
                AddFunction(LiveTVFunctions.ID_LIVETV_FUNC_TV_APP, string.Format("{0}.{1}", param.Source, ParamFunction.SchedManager), ref idList);
            }
        }

        public static void AddMyTVPlus(LiveTVParameter param, ref List<string> idList)
        {
            string tvPlusModel = null;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.PROPERTY_TVPLUS_MODEL_STR, out tvPlusModel);
            // Only the model value "TVOD" (any case) adds the card. A null value read from config
            // adds no card.
            if (tvPlusModel?.ToUpperInvariant() == "TVOD")
            {
                AddFunction(LiveTVFunctions.ID_LIVETV_FUNC_TV_APP, string.Format("{0}.{1}", param.Source, ParamFunction.MyTVPlus), ref idList);
            }
        }

        public static void AddTVPlusStore(LiveTVParameter param, ref List<string> idList)
        {
            int country = LiveTVUtil.GetDigitalCountryCode();

            FSLogger.Debug($"[Country Code] {country}");
            // The store card needs a US digital country code and an installed app with this store
            // ID. It is registered under the web app function class, not the TV app one.
            if (country == (int)SystemInfoCountryE.US)
            {
                // TVPlus Store is only for US DTV (US entry code is same for dtv and atsc)
                ApplicationInfo info = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId("3201608010239");
                bool isInstalled = (info != null);

                FSLogger.Error($"{"3201608010239"} is installed? {isInstalled}");
                if (isInstalled)
                {
                    AddFunction(LiveTVFunctions.ID_LIVETV_FUNC_WEB_APP, string.Format("{0}.{1}", param.Source, ParamFunction.TVPlusStore), ref idList);
                }
            }
        }

        /// <summary>
        /// Only appends; the ref parameter is never reassigned, so the caller's list object stays
        /// the same.
        /// </summary>
        public static void AddFunction(string classID, string instanceID, ref List<string> idList)
        {
            idList.Add(Component.ComponentID(classID, instanceID));
        }
    }
}
