using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
  /// <summary>
  /// IServiceNavigation bridge implementation class
  /// </summary>
  class ServiceNavigation : TVSDisposable, Interface.IServiceNavigation
  {
    /// <summary>
    /// The connection is only stored and borrowed here, and every call in this class is sent
    /// through it.
    /// </summary>
    private TVServiceAPIConnection tvsConnection = null;
    private string interfaceName = "com.quavilor.IServiceNavigation";
    private Types.TVSHandle tvsHandle = new Types.TVSHandle();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pTVSConnection">TV Service API Connection</param>
    /// <param name="profileId">profile ID</param>
    /// <param name="subId">sub ID</param>
    internal ServiceNavigation( TVServiceAPIConnection pTVSConnection, Types.Profile profileId, ushort subId )
    {
      // The handle fields are set before any call is made, because _AddInterfaceProfiling pushes
      // them into every request.
      tvsHandle.profileId = profileId;
      tvsHandle.subId = subId;

      tvsConnection = pTVSConnection;

      // This blocks until the service exposes the interface, so every later Run call targets an
      // interface that already exists.
      tvsConnection.WaitForCreateInterface( interfaceName );
    }

    /// <summary>
    /// Pushes the profile and sub ID as the first inputs after the return slot. Every call except
    /// GetBroadcaster relies on this position in the argument order.
    /// </summary>
    private void _AddInterfaceProfiling( MarshalHelperProxy helper )
    {
      helper.PushIn( tvsHandle.profileId );
      // The sub ID is a ushort but is widened to int before it is pushed, so the value goes over
      // as a four-byte field.
      helper.PushIn( (int)tvsHandle.subId );
    }

    /// <summary>
    /// function codes
    /// </summary>
    internal enum FunctionCode : int
    {
      /// <summary>
      /// These values are sent as the function index and must keep their order. Inserting or
      /// reordering a member shifts every later code, for example SetTVMode would no longer be 5.
      /// </summary>
      SetService = 0,
      SetQuietService,
      TuneAlone,
      TuneForFeedingSI,
      GetTVMode2,
      SetTVMode,
      SetTVModeInfo,
      ResetCurrentTVModeInfo,
      ResetCurrentServiceInfo,
      ResetPreviousServiceInfo,
      ResetServiceInfo,
      GetCurrentServiceInfo,
      SetPreviousServiceInfo,
      GetPreviousServiceInfo,
      CheckService,
      SetServiceWithoutChangingServiceInfo,
      SetServiceWithoutChangingPreviousServiceInfo,
      GetNextService2,
      GetPreviousService3,
      GetOptimumService,
      GetDefaultServiceInfo,
      SetServiceNonDestructive,
      SetDTVMode,
      SetVideoPID,
      SetAudioPID,
      StartSatelliteSetting,
      StopSatelliteSetting,
      GetDynamicSIState,
      SetDynamicSIState,
      SetQuietServiceNonDestructive,
      GetStartService,
      GetServiceList,
      GetQuietServiceInfo,
      GetServiceCount,
      SetCurrentServiceInfo,
      NonDestructiveTuneAllowed,
      GetCurrentServiceInfo2,
      TuneBarkerChannel,
      SetNextService,
      SetPreviousService,
      SetOptimumService,
      SetNextService2,
      SetPreviousService3,
      SetOptimumService2,
      GetAvailableTVModes,
      GetLatestTVPlusService,
      SetDynamicLinkageService,
      GetLatestTVPlusService2,
      SetLatestTVPlusService,
      GetLatestRFService,
      SetServiceBG,
      GetDRMErrorCode,
      NotifyTVPlusTuneCompleted,
      ResetLatestTVPlusService,
      SetTVMode2
    }

    /// <summary>
    /// Get current TV Mode
    /// </summary>
    /// <param name="tvMode">holds a list of consists broadcasting mode, antenna input source for RF and service mode such as av, component, UPnp</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int GetTvMode( Types.TvMode tvMode )
    {
      // Each bridge method pushes its arguments in a fixed order: the int return slot first, then
      // the profile and sub ID, then the method's own inputs and outputs. Changing that order
      // changes what the service reads.
      MarshalHelperProxy helper = new MarshalHelperProxy();

      // Stays -1 if the service never writes the slot, so a failure that leaves the value
      // untouched still reads as failure.
      int returnInt = -1;
      // The slot points at a stack local. It is only valid while this method is running, so Run
      // must finish before the method returns.
      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      // The outputs are written into locals and copied into tvMode only after Run succeeds. On
      // failure the caller's object keeps its old values.
      Types.AntennaMode tmpAntennaMode = Types.AntennaMode.Air;
      Types.ServiceMode tmpServiceMode = Types.ServiceMode.ATSC;
      helper.PushOut( new Types.ValueWrapper( (void*)&tmpAntennaMode, tmpAntennaMode.GetType() ) );
      helper.PushOut( new Types.ValueWrapper( (void*)&tmpServiceMode, tmpServiceMode.GetType() ) );

      // This call uses the GetTVMode2 code, not an older mode code.
      if( false == helper.Run( tvsConnection, interfaceName, "GetTvMode", (int)FunctionCode.GetTVMode2, false ) )
      {
        Logger.Error( string.Format( "Fail: Run() rtn={0}", returnInt ) );
        // On transport failure the result is forced to -1, whatever the service wrote.
        returnInt = -1;
      }
      else
      {
        tvMode.antennaMode = tmpAntennaMode;
        tvMode.serviceMode = tmpServiceMode;

        Logger.Debug( string.Format( "Run() returned: tvMode=({0},{1}), rtn={2}", tvMode.antennaMode, tvMode.serviceMode, returnInt ) );
      }

      // The helper is released on both paths before the method returns.
      helper.Destroy();

      return returnInt;
    }

    /// <summary>
    /// Set Current TV Mode
    /// </summary>
    /// <param name="tvMode">holds a list of consists broadcasting mode, antenna input source for RF and service mode such as av, component, UPnp</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int SetTvMode( Tizen.TV.Broadcast.TVService.Types.TvMode tvMode, string appID = "NoAppId" )
    {
      // result is kept apart from returnInt so that a transport failure reports -1 even if the
      // slot was written.
      int result = -1,returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      helper.PushIn( tvMode.antennaMode );
      helper.PushIn( tvMode.serviceMode );

      // Both branches push a UTF-8 string. The default value is sent as the literal "NoAppId", and
      // any other value is sent as given.
      if( appID == "NoAppId" )
      {
        Types.MarshalableStringUTF8 cTmp = new Types.MarshalableStringUTF8("NoAppId");
        helper.PushIn( cTmp );
      }
      else
      {
        Types.MarshalableStringUTF8 cTmp = new Types.MarshalableStringUTF8(appID);
        helper.PushIn( cTmp );
      }

      if( false == helper.Run( tvsConnection, interfaceName, "SetTvMode", (int)FunctionCode.SetTVMode, false ) )
      {
        Logger.Error( string.Format( "Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, returnInt ) );
        result = -1;
      }
      else
      {
        Logger.Debug( string.Format( "Run() returned: rtn={0}", returnInt ) );

        result = returnInt;
      }

      helper.Destroy();

      return result;
    }

    /// <summary>
    /// Set Current TV Mode based on caching Mode
    /// </summary>
    /// <param name="tvMode">holds a list of consists broadcasting mode, antenna input source for RF and service mode such as av, component, UPnp</param>
    /// <param name="cacheOnly">indicates whether the caching Mode or not</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int SetTvModeInfo( Types.TvMode tvMode, bool cacheOnly )
    {
      int result = -1, returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      helper.PushIn( tvMode.antennaMode );
      helper.PushIn( tvMode.serviceMode );

      // cacheOnly is pushed after the mode pair, matching the order the SetTVModeInfo call
      // expects.
      helper.PushIn( cacheOnly );
      if( false == helper.Run( tvsConnection, interfaceName, "SetTvModeInfo", (int)FunctionCode.SetTVModeInfo, false ) )
      {
        Logger.Error( string.Format( "Fail: Run(tvMode=({0},{1}), cacheOnly={2}) rtn={3}", tvMode.antennaMode, tvMode.serviceMode, cacheOnly, returnInt ) );
        result = -1;
      }
      else
      {
        Logger.Debug( string.Format( "Run(tvMode=({0},{1}), cacheOnly={2}) returned: rtn={3}", tvMode.antennaMode, tvMode.serviceMode, cacheOnly, returnInt ) );

        result = returnInt;
      }
      helper.Destroy();
      return result;
    }

    /// <summary>
    /// Get Current Service Information
    /// </summary>
    /// <remarks>Member settings in fetchCriteria is as follows:
    /// \nfetchCriteria.Update_EID = true;
    /// \nfetchCriteria.EID is not required</remarks>
    /// <param name="tvMode">holds a list of consists broadcasting mode, antenna input source for RF and service mode such as av, component, UPnp</param>
    /// <param name="fetchCriteria">conditional factor to get the current service info (such as update EIT, EIT fetching duration)</param>
    /// <param name="service">current service information</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int GetCurrentServiceInfo(Types.TvMode tvMode, Types.CriteriaHelper fetchCriteria, Types.ServiceData service)
    {
      int returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      helper.PushIn( tvMode.antennaMode );
      helper.PushIn( tvMode.serviceMode );

      // The criteria go in before the service output object, and this order is part of the call
      // contract.
      helper.PushIn( fetchCriteria );

      // service is filled in place by the call. On failure it may be left unchanged or partly
      // written.
      helper.PushOut( service );

      if(false == helper.Run( tvsConnection, interfaceName, "GetCurrentServiceInfo", (int)FunctionCode.GetCurrentServiceInfo, false ) )
      {
        Logger.Error( string.Format( "Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, returnInt ) );
        returnInt = -1;
      }

      // This log also runs after a failure, so it can show rtn=-1.
      Logger.Debug( string.Format( "Run(tvMode=({0},{1})) returned: rtn={2}", tvMode.antennaMode, tvMode.serviceMode, returnInt ) );

      helper.Destroy();

      return returnInt;
    }

    /// <summary>
    /// Get Current Service Information
    /// </summary>
    /// <remarks>Member settings in fetchCriteria is as follows:
    /// \nfetchCriteria.Update_EID = true;
    /// \nfetchCriteria.EID is not required</remarks>
    /// <param name="fetchCriteria">conditional factor to get the current service info (such as update EIT, EIT fetching duration)</param>
    /// <param name="service">current service information</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int GetCurrentServiceInfo(Types.CriteriaHelper fetchCriteria, Types.ServiceData service)
    {
      int returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      helper.PushIn( fetchCriteria );

      helper.PushOut( service );

      // This overload sends no tvMode, and it uses the GetCurrentServiceInfo2 code to tell the
      // service which form is meant.
      if( false == helper.Run( tvsConnection, interfaceName, "GetCurrentServiceInfo", (int)FunctionCode.GetCurrentServiceInfo2, false ) )
      {
        Logger.Error( string.Format( "Fail: Run() rtn={0}", returnInt ) );
        // The helper is released on this path before returning, as in the tvMode overload.
        helper.Destroy();
        return -1;
      }

      Logger.Debug( string.Format( "Run() returned: rtn={0}", returnInt ) );

      helper.Destroy();

      return returnInt;
    }

    /// <summary>
    /// Get service list
    /// </summary>
    /// <param name="criteria">whether want or don't want with EIT</param>
    /// <param name="services">service list</param>
    /// <param name="tvMode">The service mode to seek</param>
    /// <param name="serviceListType">The service list type to seek</param>
    /// <param name="includeDefaultCurrent">the console service is included or not</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int GetServiceList(Types.CriteriaHelper criteria, List<Tizen.TV.Broadcast.TVService.Types.ServiceData> services, Types.TvMode tvMode, Types.ServiceListType serviceListType, bool includeDefaultCurrent )
    {
      int returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      helper.PushIn( criteria );

      // The list is an output pushed between the criteria and the mode inputs. The service fills
      // the caller's list in place.
      helper.PushOut( services );

      helper.PushIn( tvMode.antennaMode );
      helper.PushIn( tvMode.serviceMode );

      helper.PushIn( serviceListType );
      helper.PushIn( includeDefaultCurrent );

      if( false == helper.Run( tvsConnection, interfaceName, "GetServiceList", (int)FunctionCode.GetServiceList, false ) )
      {
        Logger.Error( string.Format( "Fail: Run(tvMode=({0},{1}), serviceListType={2}, includeDefaultCurrent={3}) rtn={4}", tvMode.antennaMode, tvMode.serviceMode, serviceListType, includeDefaultCurrent, returnInt ) );
        helper.Destroy();
        return -1;
      }

      Logger.Debug( string.Format( "Run(tvMode=({0},{1}) serviceListType={2}, includeDefaultCurrent={3}) returned: rtn={4}", tvMode.antennaMode, tvMode.serviceMode, serviceListType, includeDefaultCurrent, returnInt ) );

      helper.Destroy();

      return returnInt;
    }
    /// <summary>
    /// Get service list
    /// </summary>
    /// <param name="criteria">whether want or don't want with EIT</param>
    /// <param name="services">service list</param>
    /// <returns> zero on success or -1 if operation fails</returns>
    public int GetServiceList( Types.CriteriaHelper criteria, List<Tizen.TV.Broadcast.TVService.Types.ServiceData> services )
    {
      // The default is an empty TvMode, the Displayable list type and no default current service.
      return GetServiceList(criteria, services, new Types.TvMode(), Types.ServiceListType.Displayable, false);
    }

    /// <summary>
    /// Get service count
    /// </summary>
    /// <param name="criteria">conditional factor to the number of current service</param>
    /// <param name="count">count number of service list</param>
    /// <param name="tvMode">The service mode to seek</param>
    /// <param name="serviceListType">The service list type to seek</param>
    /// <returns> zero on success or -1 if operation fails</returns>
    public unsafe int GetServiceCount(Types.CriteriaHelper criteria, ref int count, Types.TvMode tvMode, Types.ServiceListType serviceListType)
    {
      int returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      helper.PushIn( criteria );

      int tempCount = 0;
      // The int type is taken from returnInt. Both values are int, so the size matches tempCount.
      helper.PushOut( new Types.ValueWrapper( (void*)&tempCount, returnInt.GetType() ) );

      // Here the whole TvMode object is pushed, not its two fields one by one as in the calls
      // above.
      helper.PushIn( tvMode );
      helper.PushIn( serviceListType );

      if( false == helper.Run( tvsConnection, interfaceName, "GetServiceCount", (int)FunctionCode.GetServiceCount, false ) )
      {
        Logger.Error( string.Format( "Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, returnInt ) );
        helper.Destroy();
        return -1;
      }

      // count is only updated when Run succeeds. On failure the caller keeps its previous value.
      count = tempCount;
      Logger.Debug( string.Format( "Run(tvMode=({0},{1}) returned: count={2}, rtn={3}", tvMode.antennaMode, tvMode.serviceMode, count, returnInt ) );

      helper.Destroy();

      return returnInt;
    }
    /// <summary>
    /// Get service count
    /// </summary>
    /// <param name="criteria">whether want or don't want with EIT</param>
    /// <param name="count">count number of service list</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public int GetServiceCount( Types.CriteriaHelper criteria, ref int count )
    {
      return GetServiceCount( criteria, ref count, new Types.TvMode(), Types.ServiceListType.Displayable );
    }

    /// <summary>
    /// Get latest service of RF
    /// </summary>
    /// <param name="serviceId">service ID</param>
    /// <param name="tvMode">The service mode to seek</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int GetLatestRFService(ref ulong serviceId, Types.TvMode tvMode)
    {
      int returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      // This is a temporary so that serviceId is written only after Run succeeds. Passing a ref
      // directly would need pinning.
      ulong tempServiceId = 0;
      helper.PushOut( new Types.ValueWrapper( (void*)&tempServiceId, tempServiceId.GetType() ) );

      helper.PushIn( tvMode );

      if( false == helper.Run( tvsConnection, interfaceName, "GetLatestRFService", (int)FunctionCode.GetLatestRFService, false ) )
      {
        Logger.Error( string.Format( "Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, returnInt ) );
        helper.Destroy();
        return -1;
      }

      serviceId = tempServiceId;
      Logger.Debug( string.Format( "Run(tvMode=({0},{1})) returned: serviceId={2}, rtn={3}", tvMode.antennaMode, tvMode.serviceMode, serviceId, returnInt ) );

      helper.Destroy();

      return returnInt;
    }

    /// <summary>
    /// Get latest service of TV Plus
    /// </summary>
    /// <param name="serviceId">service ID</param>
    /// <param name="tvMode">TV mode for getting latesr TV Plus service</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int GetLatestTvPlusService(ref ulong serviceId, Types.TvMode tvMode)
    {
      int returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      _AddInterfaceProfiling( helper );

      ulong tempServiceId = 0;
      helper.PushOut( new Types.ValueWrapper( (void*)&tempServiceId, tempServiceId.GetType() ) );

      helper.PushIn( tvMode );

      // The method name is GetLatestTvPlusService, but the code sent is GetLatestTVPlusService2.
      if( false == helper.Run( tvsConnection, interfaceName, "GetLatestTvPlusService", (int)FunctionCode.GetLatestTVPlusService2, false ) )
      {
        Logger.Error( string.Format( "Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, returnInt ) );
        helper.Destroy();
        return -1;
      }

      serviceId = tempServiceId;
      Logger.Debug( string.Format( "Run(tvMode=({0},{1})) returned: serviceId={2}, rtn={3}", tvMode.antennaMode, tvMode.serviceMode, serviceId, returnInt ) );

      helper.Destroy();

      return returnInt;
    }
  }

}
