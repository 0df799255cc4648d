using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
  /// <summary>
  /// IServiceOperatorSpecControl bridge implementation class
  /// </summary>
  class ServiceOperatorSpecControl : TVSDisposable, Interface.IServiceOperatorSpecControl
  {
    private TVServiceAPIConnection tvsConnection = null;
    /// <summary>
    /// This interface name is separate from the navigation interface, so its FunctionCode values
    /// start again from 0.
    /// </summary>
    private string interfaceName = "com.quavilor.ISOSpecControl";

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pTVSConnection">TV Service API connection</param>
    internal ServiceOperatorSpecControl( TVServiceAPIConnection pTVSConnection )
    {
      tvsConnection = pTVSConnection;

      tvsConnection.WaitForCreateInterface( interfaceName );
    }

    /// <summary>
    /// function code
    /// </summary>
    internal enum FunctionCode : int
    {
      /// <summary>
      /// These are the function indexes for this interface, and their order must stay the same.
      /// </summary>
      ChangeDigitalServiceOperatorSpec = 0,
      ChangeDigitalServiceOperatorSpec2,
      ChangeDigitalServiceOperatorSpec3,
      ChangeAnalogServiceOperatorSpec,
      ChangeAnalogServiceOperatorSpec_2,
      GetBroadcaster,
      GetDefaultBroadcaster,
      CheckBroadcasterSupported,
      SetDefalutUserSettings
    }

    /// <summary>
    /// Get current broadcaster id
    /// </summary>
    /// <param name="tvMode">holds a list of consists broadcasting mode, antenna input source for RF and service mode such as av, component, UPnp</param>
    /// <param name="broadcaster">broadcaster that consists the current service info</param>
    /// <returns>zero on success or -1 if operation fails</returns>
    public unsafe int GetBroadcaster(Tizen.TV.Broadcast.TVService.Types.TvMode tvMode, ref Types.BroadCaster broadcaster)
    {
      int returnInt = -1;
      MarshalHelperProxy helper = new MarshalHelperProxy();

      helper.PushOut( new Types.ValueWrapper( (void*)&returnInt, returnInt.GetType() ) );

      // This interface takes no profile or sub ID, so tvMode follows directly after the return
      // slot.
      helper.PushIn( tvMode );

      // Unknown is the value left in place if the service writes nothing. broadcaster is still
      // only assigned after Run succeeds.
      Types.BroadCaster tempBroadcast = Types.BroadCaster.Unknown;
      helper.PushOut( new Types.ValueWrapper( (void*)&tempBroadcast, tempBroadcast.GetType() ) );

      if( false == helper.Run( tvsConnection, interfaceName, "GetBroadcaster", (int)FunctionCode.GetBroadcaster, false ) )
      {
        Logger.Error( string.Format( "Fail: Run(tvMode=({0},{1})) rtn={2}", tvMode.antennaMode, tvMode.serviceMode, returnInt ) );
        return -1;
      }

      broadcaster = tempBroadcast;
      Logger.Debug( string.Format( "Run(tvMode=({0},{1})) returned: broadcaster={2}, rtn={3}", tvMode.antennaMode, tvMode.serviceMode, broadcaster, returnInt ) );

      return returnInt;
    }
  }

}
