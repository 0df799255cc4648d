/*
 * Asks a native library whether the TV service process has terminated, through one shared instance
 * of this class; if the native lookup or call throws, it reports false.
 */
using System.Runtime.InteropServices;

using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
  /// <summary>
  /// ServiceUtility class
  /// </summary>
  class ServiceUtility : global::Tizen.TV.Broadcast.TVService.API.Interface.IServiceUtility
  {
    #region Nested Class
    /// <summary>
    /// The runtime runs the type initializer of this class once, which gives a thread-safe shared
    /// instance returned by Instance().
    /// </summary>
    class Nested
    {
      static internal readonly ServiceUtility instance = new ServiceUtility();
    }

    /// <summary>
    /// Get descriptor instance.
    /// </summary>
    /// <returns>returns ServiceUtility instance</returns>
    public static ServiceUtility Instance()
    {
      return Nested.instance;
    }
    #endregion

    #region imports
    [DllImport( "/usr/lib/libtvs-api.so", EntryPoint = "TCServiceUtility_IsTvsTerminated" )]
    public static extern void TCServiceUtility_IsTvsTerminated(ref bool isTerminated);
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    internal ServiceUtility()
    {
    }

    /// <summary>
    /// Check if tvs process terminated
    /// </summary>
    /// <param name="isTerminated">hold TvsTerminating state</param>
    public void IsTvsTerminated(ref bool isTerminated)
    {
      try
      {
        // Binds every native import of this class first, so a missing library or entry point
        // throws inside this try.
        global::System.Runtime.InteropServices.Marshal.PrelinkAll(typeof(ServiceUtility));

        TCServiceUtility_IsTvsTerminated( ref isTerminated );
      }
      catch
      {
        // A failed lookup or call is reported as not terminated.
        isTerminated = false;
      }
      Logger.Debug( string.Format( "isTerminated={0}", isTerminated ) );
    }
  }

}
