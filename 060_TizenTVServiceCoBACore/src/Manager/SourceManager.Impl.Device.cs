/*
 * Device-side helpers of the source manager answer questions about a connected input and write
 * user edits back to the platform source list. HDMI-CEC queries and source-list writes each run
 * through FSTimeoutCall with a 5000 ms limit, so a hung platform call is logged rather than left
 * blocking the caller. Cable-box checks combine the stored source category, the MBR activity mode
 * and the MSO provider source. That provider source is read from a JSON config string. The power
 * listener restarts source-list updates when the power state is ON and clears the readiness flags
 * for any other state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network;
using Tizen.TV.Network.Curl;


using Tizen.TV.Service.ContentService;
using Tizen.TV.Service.SourceList;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;


using Tizen.TV.Service.Bnr;

using Tizen.TV.System.Hdmicec;


using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    #region Manager

    public sealed partial class SourceManager : IConfigStrListener ,  FSPowerManager.IListener
    {
        /// <summary>
        /// Returns true whenever the CEC query finishes or times out, and returns false only when
        /// an exception is thrown, in which case connectionState is Unknown. A timeout is not
        /// reported through the return value but through the state value -1.
        /// </summary>
        private bool _GetReceiverConnectionState( SourceType sourceType, out ReceiverConnectionState connectionState )
        {
            bool bSuccess = false;
            try
            {
                // The port index comes from the source type, so HDMI sources are expected here.
                // Whatever the converter returns is passed to CEC unchanged.
                int hdmiPort = SourceTypeConverter.GetHdmiPortIndex( sourceType );
                int state = -1;

                // The lambda writes the captured local state. The call is given 5000 ms, and
                // isCompleted is false if it has not finished by then.
                bool isCompleted = FSTimeoutCall.Run<Object>(delegate(object o)
                {
                    state = HdmiCec.CecIsOnlyReceiverConnected( hdmiPort );
                },
                null,
                5000,
                "_GetReceiverConnectionState",
                __FILENAME,
                __LINE__);

                if(isCompleted == false)
                {
                    FSLogger.Error( "Timeout - HdmiCec.CecIsOnlyReceiverConnected", "_GetReceiverConnectionState", __FILENAME, __LINE__ );
                    // Forces -1 after a timeout so the result does not depend on whether the
                    // delegate got as far as assigning state.
                    state = -1;
                }

                // Enum.ToObject accepts any integer, including values the enum does not define. A
                // raw CEC result therefore becomes a ReceiverConnectionState without any range
                // check.
                connectionState = (ReceiverConnectionState)Enum.ToObject( typeof( ReceiverConnectionState ), state );

                FSLogger.Debug( "Receiver Connection State : [" + connectionState.ToString() + "]", "_GetReceiverConnectionState", __FILENAME, __LINE__ );

                bSuccess = true;
            }
            catch (Exception e)
            {
                connectionState = ReceiverConnectionState.Unknown;
                FSLogger.Exception( e, "_GetReceiverConnectionState", __FILENAME, __LINE__ );
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns true for a true cable box and for a home theater that MBR drives in STBHTS mode.
        /// Every other case returns false, including a null source and an exception.
        /// </summary>
        private bool _IsCableBox( SourceInfo sourceInfo )
        {
            if( sourceInfo == null )
            {
                FSLogger.Error( "SourceInfo is NULL", "_IsCableBox", __FILENAME, __LINE__ );
                return false;
            }

            // Before readiness reaches DeviceType_MbrActivityMode_OK, the values cached on
            // sourceInfo are used instead of querying again. For example, HOME_THEATER with
            // MbrActivityIndex 0 and mode STBHTS gives true, but the same source with index -1
            // gives false.
            if( readyForUse < ReadyForUse.DeviceType_MbrActivityMode_OK )
            {
                FSLogger.Error( string.Format( "{0} ===> use previous data [{1}|{2}|{3}]",
                                               readyForUse, sourceInfo.SourceCategory, sourceInfo.MbrActivityIndex,
                                               sourceInfo.MbrActivityMode ), "_IsCableBox", __FILENAME, __LINE__ );

                bool cableBox = sourceInfo.SourceCategory == Manager.SourceCategory.CABLE_BOX;
                bool stbModeHomeTheater = sourceInfo.SourceCategory == Manager.SourceCategory.HOME_THEATER && 
                                          //MBR STB Mode
                                          ( sourceInfo.MbrActivityIndex >= 0 && sourceInfo.MbrActivityMode == SourceMbrActivityMode.STBHTS );       
                return cableBox || stbModeHomeTheater;
            }

            try
            {
                // After readiness, the category comes from _SourceCategory, which may differ from
                // the cached sourceInfo.SourceCategory. Both values are logged when they disagree.
                SourceCategory sc = _SourceCategory( sourceInfo );
                if( sc == Manager.SourceCategory.CABLE_BOX )
                {
                    return true;
                }
                else
                {
                    FSLogger.Error( string.Format( "Invalid Source: [{0}] [ORG:{1}]", sc, sourceInfo.SourceCategory ),
                                    "_IsCableBox", __FILENAME, __LINE__ );

                    //If DeviceType is Home Theater
                    if( sc == Manager.SourceCategory.HOME_THEATER && sourceInfo.MbrActivityIndex >= 0 )
                    {
                        //Get MBR STB Mode Activity
                        SourceMbrActivityMode activityMode = _MbrActivityMode( sourceInfo );

                        // The activity mode is fetched only for a home theater with a non-negative
                        // MBR index, so other categories never trigger that lookup.
                        if( activityMode == SourceMbrActivityMode.STBHTS )
                        {
                            FSLogger.Error(string.Format("  But, MBR Activity Mode is [{0}]", activityMode), "_IsCableBox", __FILENAME, __LINE__);
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch( Exception e )
            {
                FSLogger.Error( "Exception: " + e.Message, "_IsCableBox", __FILENAME, __LINE__ );
                return false;
            }
        }

        /// <summary>
        /// A home theater in MBR STBHTS mode returns true straight from the else branch. A cable
        /// box leaves the try block without returning and goes on to the MBR and provider checks
        /// below.
        /// </summary>
        private bool _IsLiveTVCableBox( SourceInfo sourceInfo )
        {
            if( sourceInfo == null )
            {
                FSLogger.Error( "SourceInfo is NULL", "_IsLiveTVCableBox", __FILENAME, __LINE__ );
                return false;
            }

            try
            {
                SourceCategory sc = _SourceCategory( sourceInfo );
                // The empty branch is deliberate: a CABLE_BOX result must fall through past the
                // try block so that the MBR and MSO checks decide the answer.
                if( sc == Manager.SourceCategory.CABLE_BOX )
                {
                    //If MBR support Live tv, we'll launch OSD
                }
                else
                {
                    FSLogger.Error( string.Format( "Invalid Source: [{0}] [ORG:{1}]", sc, sourceInfo.SourceCategory ),
                                    "_IsLiveTVCableBox", __FILENAME, __LINE__ );

                    //If DeviceType is Home Theater
                    if( sc == Manager.SourceCategory.HOME_THEATER && sourceInfo.MbrActivityIndex >= 0 )
                    {
                        //Get MBR STB Mode Activity
                        SourceMbrActivityMode activityMode = _MbrActivityMode( sourceInfo );

                        if( activityMode == SourceMbrActivityMode.STBHTS )
                        {
                            FSLogger.Error(string.Format("  But, MBR Activity Mode is [{0}]", activityMode), "_IsLiveTVCableBox", __FILENAME, __LINE__);
                            return true;
                        }
                    }

                    // Any category other than CABLE_BOX ends here unless it is an STBHTS home
                    // theater, so it never reaches the MBR and provider checks.
                    return false;
                }
            }
            catch( Exception e )
            {
                FSLogger.Error( "Cannot get SourceCategory: " + e.Message, "_IsLiveTVCableBox", __FILENAME, __LINE__ );
                return false;
            }

            // A cable box counts as live TV when MbrManager reports MBR as available for its
            // source type.
            if( Singleton<MbrManager>.GetInstance().IsAvailable( sourceInfo.SourceType ) )
            {
                FSLogger.Error( string.Format( "MBR Available [{0}][SC:{1}]", 
                                               sourceInfo.SourceType, sourceInfo.SourceCategory ), "_IsLiveTVCableBox", __FILENAME, __LINE__ );
                return true;
            }

            // The return value of _GetProviderSourceType is ignored. On failure it yields
            // Undefined, which matches only a source whose type is also Undefined.
            SourceType providerSource;
            _GetProviderSourceType( out providerSource );

            if( sourceInfo.SourceType == providerSource )
            {
                FSLogger.Error( string.Format( "MSO Provider Available [{0}][SC:{1}]", 
                                               sourceInfo.SourceType, sourceInfo.SourceCategory ), "_IsLiveTVCableBox", __FILENAME, __LINE__ );
                return true;
            }

            FSLogger.Error( string.Format( "Non-MBR or Non-MSO [{0}][SC:{1}]", 
                                           sourceInfo.SourceType, sourceInfo.SourceCategory ), "_IsLiveTVCableBox", __FILENAME, __LINE__ );
            return false;
        }

        /// <summary>
        /// An HDMI source is valid only if its port index falls within 1 to the configured HDMI
        /// count. For example, with 4 ports configured, a port index of 5 is rejected. Any non-HDMI
        /// source type returns false.
        /// </summary>
        private bool _IsValidHdmiSource( SourceType sourceType )
        {
            int numberOfHdmi = 0;
            FSConfigAdapter.GetInstance().GetConfigInt( FSConfigAdapter.IntKey.FSCONFIG_PLATFORM_HDMI_NUMS, out numberOfHdmi );

            // A configured count of 0 means no HDMI source can be valid, so the switch is skipped
            // entirely.
            if( numberOfHdmi == 0 )
            {
                FSLogger.Debug( "The number of Hdmi is 0", "_IsValidHdmiSource", __FILENAME, __LINE__ );
                return false;
            }

            bool valid = false;

            switch( sourceType )
            {
                case Manager.SourceType.HDMI1:
                case Manager.SourceType.HDMI2:
                case Manager.SourceType.HDMI3:
                case Manager.SourceType.HDMI4:
                case Manager.SourceType.HDMI5:    //KANT4
                case Manager.SourceType.HDMI6:    //KANT4
                {
                    int portNumber = SourceTypeConverter.GetHdmiPortIndex( sourceType );
                    if( portNumber >= 1 && portNumber <= numberOfHdmi )
                    {
                        valid = true;
                    }
                    break;
                }

                default:
                {
                    FSLogger.Debug( string.Format( "{0} is not hdmi source!", sourceType ), "_IsValidHdmiSource", __FILENAME, __LINE__ );
                    break;
                }
            }

            return valid;
        }

        /// <summary>
        /// Returns false for every source type and list, without looking at either argument.
        /// </summary>
        private bool _IsHdmiEdited( SourceType sourceType, List<SourceType> currentHdmiSourceTypeList )
        {
            return false;
        }

        /// <summary>
        /// Always sets editState to null and returns false.
        /// </summary>
        private bool _GetEditState( SourceType sourceType, out string editState )
        {
            editState = null;

            return false;
        }

        /// <summary>
        /// Applies an edit result to the platform source list and then to the cached source entry.
        /// The payload must hold sourceId, sourceNumber and mbrIndex. The resultJson must hold an
        /// index field, while sourceName and deviceType are optional in it.
        /// </summary>
        private bool _SetEditInfoToSourceList( Dictionary<string, string> previousEditPayload, string resultJson )
        {
            if( previousEditPayload == null )
            {
                // A null payload is thrown to the caller and is not turned into a false return.
                throw new NullReferenceException( "previousEditPayload is null" );
            }
                                      
            // This lookup is outside the try block, so a payload without sourceId throws to the
            // caller.
            string sourceId = previousEditPayload["sourceId"].ToString();

            // Edits are applied only to sources already in previousSourceInfoList, because the
            // final step writes EditDeviceType into that entry.
            if( previousSourceInfoList.ContainsKey( sourceId ) == false )
            {
                FSLogger.Error( "SourceID:[" + sourceId + "] does not exist!!!", "_SetEditInfoToSourceList", __FILENAME, __LINE__ );
                return false;
            }

            try
            {
                JObject resultNode = JObject.Parse( resultJson );

                string sourceName = resultNode[ "sourceName" ]?.ToString();
                string sourceCategoryName = resultNode[ "deviceType" ]?.ToString();
                // A missing index field makes ToString throw on null, and the handler below turns
                // that into a false return.
                int hdmiPort = Convert.ToInt32( resultNode[ "index" ].ToString() );
                int sourceType = Convert.ToInt32( previousEditPayload["sourceNumber"].ToString() );
                int mbrActivityIndex = Convert.ToInt32( previousEditPayload["mbrIndex"].ToString() );

                //check source name , sourceCategoryName
                FSLogger.Debug(string.Format( "EDIT INFO - SourceName[{0}] DeviceType[{1}] Index[{2}] SourceType[{3}] MbrActivityIndex[{4}]", 
                    sourceName, sourceCategoryName, hdmiPort, sourceType, mbrActivityIndex ), 
                    "_SetEditInfoToSourceList", __FILENAME, __LINE__);

                // Keeps the raw deviceType, which may be null, for two uses: the original-source
                // test and the value finally cached as EditDeviceType. Only the parsing copy is
                // defaulted to None.
                string editedSourceCategory = sourceCategoryName;
                if( string.IsNullOrEmpty( sourceCategoryName ) )
                {
                    sourceCategoryName = Manager.SourceCategory.None.ToString();
                }

                if( string.IsNullOrEmpty( sourceName ) )
                {
                    sourceName = "";
                }

                // Parsing ignores case, so "cable_box" matches CABLE_BOX. An unknown name throws
                // and makes the whole edit return false.
                SourceCategory sourceCategory = (SourceCategory)Enum.Parse( typeof( SourceCategory ), sourceCategoryName, true );
                DeviceType deviceTypeID = ConvertSourceCategoryToDeviceType( sourceCategory );

                string previousEditDeviceType = string.Empty;
                try
                {
                    // Each optional payload key has its own handler with a fallback: a missing
                    // deviceType becomes "none", a missing sourceTypeName becomes "", and a
                    // missing sourceName becomes "NONE".
                    previousEditDeviceType = previousEditPayload["deviceType"];
                }
                catch(Exception e)
                {
                    FSLogger.Debug("No previous deviceType!!! : " + e.Message, "_SetEditInfoToSourceList", __FILENAME, __LINE__);
                    previousEditDeviceType = "none";
                }

                string previousDetectedSourceName = string.Empty;
                try
                {
                    previousDetectedSourceName = previousEditPayload["sourceTypeName"];
                }
                catch(Exception e)
                {
                    FSLogger.Debug("No previous sourceTypeName!!! : " + e.Message, "_SetEditInfoToSourceList", __FILENAME, __LINE__);
                    previousDetectedSourceName = "";
                }

                SourceInfo currentSourceInfo;

                GetSourceInfo(sourceId, out currentSourceInfo);

                // The name is cleared in two cases. The first is when the result carried no
                // deviceType and the chosen name equals the previously detected name. The second
                // is when the index is -1 and the current source has no detected name. In either
                // case an empty edit name is sent below.
                if( ( editedSourceCategory == null && previousDetectedSourceName == sourceName ) ||
                    ( hdmiPort == -1 && string.IsNullOrEmpty(currentSourceInfo.DetectedName) ) )
                {
                    // Do not set source name if original source was selected
                    FSLogger.Info( "Original Source was selected:[" + sourceName + "] => Do NOT Set EditName", "_SetEditInfoToSourceList", __FILENAME, __LINE__ );
                    sourceName = "";
                }

                {
                    //Get Edit for source name & Set new value - Blocking
                    string previousSourceName;
                    try
                    {
                        previousSourceName = previousEditPayload["sourceName"];
                    }
                    catch(Exception e)
                    {
                        FSLogger.Debug("No previous sourceName!!! : " + e.Message, "_SetEditInfoToSourceList", __FILENAME, __LINE__);
                        previousSourceName = "NONE";
                    }

                    // Blocks for at most 5000 ms. A timeout is only logged, and the method still
                    // goes on to the device type and returns true.
                    bool isCompleted = FSTimeoutCall.Run<Object>(delegate(object o)
                    {
                        FSLogger.Debug( "Set Source Edit Name - prev:[" + previousSourceName + "]   new:[" + sourceName + "]",
                            "_SetEditInfoToSourceList", __FILENAME, __LINE__ );
                        
                        SourceList.SourceList.SetSourceEditName( sourceType, sourceName, mbrActivityIndex );
                    },
                    null,
                    5000,
                    "_SetEditInfoToSourceList",
                    __FILENAME,
                    __LINE__);

                    if(isCompleted == false)
                    {
                        FSLogger.Error( "Timeout - SourceList.SetSourceEditName", "_SetEditInfoToSourceList", __FILENAME, __LINE__ );
                    }
                }

                //Get Edit for deviceType & Set new value - NonBlocking
                FSLogger.Debug( "Set Source Device Type - prev:[" + previousEditDeviceType + "]   new:[" + sourceCategoryName + "]",
                    "_SetEditInfoToSourceList", __FILENAME, __LINE__ );

                // For restoring a changed source type from Movie to Tuner before PVR play
                if( !previousEditDeviceType.Equals("none") || hdmiPort > 0 )
                {
                    bool isCompleted = FSTimeoutCall.Run<Object>(delegate(object o)
                    {
                        FSLogger.Debug( "SetSourceDeviceType", "_SetEditInfoToSourceList", __FILENAME, __LINE__ );
                        SourceList.SourceList.SetSourceDeviceType( sourceType, (int)deviceTypeID, mbrActivityIndex );
                    },
                    null,
                    5000,
                    "_SetEditInfoToSourceList",
                    __FILENAME,
                    __LINE__);

                    if(isCompleted == false)
                    {
                        FSLogger.Error( "Timeout - SourceList.SetSourceDeviceType", "_SetEditInfoToSourceList", __FILENAME, __LINE__ );
                    }
                }

                // Stores the raw edited category, not the parsed enum. When the result carried no
                // deviceType, the entry ends up with null.
                previousSourceInfoList[sourceId].EditDeviceType = editedSourceCategory;
                return true;
            }
            catch(Exception e)
            {
                FSLogger.Exception( e, "_SetEditInfoToSourceList", __FILENAME, __LINE__ );
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the adaptive care config is JSON whose strProSetting is exactly
        /// "Yes". The plain values "No" and "", unparsable text and a missing key all give false.
        /// </summary>
        private bool _HasProviderSetting()
        {
            string adaptConfig;
            FSConfigAdapter.GetInstance().GetConfigStr( FSConfigAdapter.StrKey.CSCONFIG_NAME_AUTADAPTIVECAREINFO, out adaptConfig);

            FSLogger.Info( "ontv support setting : " + adaptConfig, "_HasProviderSetting", __FILENAME, __LINE__ );

            // Both of these sentinel values mean the feature is switched off, so JSON parsing is
            // skipped for them.
            if( adaptConfig == "No" || adaptConfig == "" )
            {
                return false;
            }

            //Parse Config for ProSetting
            try
            {
                FSLogger.Info( "ontv support ", "_HasProviderSetting", __FILENAME, __LINE__ );

                JObject supportObj = JObject.Parse( adaptConfig );
                // A missing key makes ToString throw on null, and the handler turns that into
                // false.
                string proSetting = supportObj[ "strProSetting" ].ToString();
               
                if( proSetting != "Yes" )
                {
                    return false;
                }

                FSLogger.Info( "ontv support ", "_HasProviderSetting", __FILENAME, __LINE__ );
            }
            catch( Exception e )
            {
                FSLogger.Exception( e, "_HasProviderSetting",__FILENAME,__LINE__ );
                return false;
            }

            FSLogger.Info( "ontv support setting end", "_HasProviderSetting", __FILENAME, __LINE__ );

            return true;
        }

        /// <summary>
        /// Returns false and Undefined when the MSO config is empty or malformed, or when it has no
        /// line-up ID. A configured but unrecognised strTvSource still returns true, with
        /// Undefined.
        /// </summary>
        private bool _GetProviderSourceType( out SourceType sourceType )
        {
            string adaptConfig;
            FSConfigAdapter.GetInstance().GetConfigStr( FSConfigAdapter.StrKey.CSCONFIG_NAME_MSOCONFIGINFO, out adaptConfig );

            /* EXAMPLE
             * 
                {
                    "defaultSelectMso": "yes",
                    "config":
                    {
                        "operator": "None",
                        "server": {
                            "country": "us",
                            "server_url": "",
                            "bootstrap_url": "",
                            "request_timeout": 0
                        },
                        "speedTest":{
                            "time": 60,
                            "limit": 30000000,
                            "spacecode":"",
                            "selectedUrl":"",
                            "servers": []
                        },
                        "str_additional_info_with_json_format": "
                        {
                            \"strLineUpID\":\"\",
                            \"strDeliverySystemType\":\"\",
                            ...
                            \"strTvSource\": \"AV\"
                            ...
                            \"strElementaryEquipmentRemoteControl\":\"Yes\"
                        }"
                    }
                }
            */

            if( adaptConfig == null || adaptConfig.Length == 0 )
            {
                FSLogger.Error( "mso config is unset!!!", "_GetProviderSourceType",__FILENAME,__LINE__);
                sourceType = Manager.SourceType.Undefined;
                return false;
            }

            FSLogger.Info( "mso config : " + adaptConfig, "_GetProviderSourceType", __FILENAME, __LINE__ );
            try
            {
                JObject adaptConfigObj = JObject.Parse( adaptConfig );

                // The additional info is itself a JSON document stored as a string, so it is
                // parsed a second time. A missing config or additional-info field throws and ends
                // as false.
                JObject additionalInfoObj = JObject.Parse( adaptConfigObj[ "config" ][ "str_additional_info_with_json_format" ].ToString() );
                if( additionalInfoObj == null )
                {
                    throw new Exception( "Invalid additionalInfoObj" );
                }

                string lineUpID = additionalInfoObj[ "strLineUpID" ].ToString();
                // An empty strLineUpID is treated as no provider being configured, even when
                // strTvSource is set.
                if( String.IsNullOrEmpty( lineUpID ) )
                {
                    throw new Exception( "Invalid strLineUpID" );
                }

                string providerSource = additionalInfoObj[ "strTvSource" ].ToString();
                FSLogger.Info( "Provider Source:[" + providerSource + "]", "_GetProviderSourceType", __FILENAME, __LINE__ );

                switch( providerSource )
                {
                    // The match is exact and case-sensitive. For example, "AV" maps to AV1 and
                    // "COMP" to COMP1, while "hdmi1" falls to Undefined.
                    case "TV":      sourceType = Manager.SourceType.TV;        break;

                    case "HDMI1":   sourceType = Manager.SourceType.HDMI1;     break;
                    case "HDMI2":   sourceType = Manager.SourceType.HDMI2;     break;
                    case "HDMI3":   sourceType = Manager.SourceType.HDMI3;     break;
                    case "HDMI4":   sourceType = Manager.SourceType.HDMI4;     break;
                    case "HDMI5":   sourceType = Manager.SourceType.HDMI5;     break;     //KANT4
                    case "HDMI6":   sourceType = Manager.SourceType.HDMI6;     break;     //KANT4

                    case "AV":      sourceType = Manager.SourceType.AV1;       break;
                    case "COMP":    sourceType = Manager.SourceType.COMP1;     break;

                    default:        sourceType = Manager.SourceType.Undefined; break;
                }

                return true;
            }
            catch( Exception e )
            {
                FSLogger.Error( string.Format( "Exception: {0}", e ), "_GetProviderSourceType",__FILENAME,__LINE__);
                sourceType = Manager.SourceType.Undefined;
                return false;
            }
        }

    #endregion //Manager


    #region Power - FSPowerManager

        /// <summary>
        /// Explicit interface implementation, so it can be reached only through an
        /// FSPowerManager.IListener reference. The ON path refreshes the source list and the
        /// current source, and then starts the delayed flag thread.
        /// </summary>
        void FSPowerManager.IListener.OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            if ( current == FSPowerManager.State.ON)
            {
               
                FSLogger.Info("Power State changed to ON", "OnPowerChange", __FILENAME, __LINE__);

                //Start Updating Sourcelist
                _TryToUpdateSourceList(false);
               
                // Notify CurrentSourceUpdated to ThirdParty
                _TryToUpdateCurrentSource();

                // FlagSettingThread runs on a new thread with the 5 s and 90 s delays, so this
                // callback returns without waiting for it.
                new Thread(() => FlagSettingThread(Delay.Delay5Sec, Delay.Delay90Sec)).Start();
            }
            else
            {
                // Any state other than ON clears both readiness flags, so that work depending on
                // them waits for the next ON transition.
                myContentsPreloadReady = false;
                sourceUpdateReady = false;

                // The mounted list is cached from the current sources so that USB sources already
                // mounted are not reported as newly mounted a second time after standby.
                SourceListHelper.BuildCachedMountedList(previousSourceInfoList); //preventing twice UsbSourceMounted when exit standby mode
            }
        }

        /// <summary>
        /// Reports power as on until readyForUse reaches Done, so early callers are not blocked by
        /// a power check. After that it is true when no power manager exists or its state is ON.
        /// </summary>
        bool IsPowerOn()
        {
            if( ( readyForUse != ReadyForUse.Done ) )
            {
                FSLogger.Error( string.Format( "SourceManager State: [{0}] ==> Skip IsPowerOn()", readyForUse ), "IsPowerOn", __FILENAME, __LINE__ );
                return true;
            }

            return powerManager == null || powerManager.PowerState() == FSPowerManager.State.ON;
        }
    }

    #endregion // Power - FSPowerManager
}
