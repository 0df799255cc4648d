using System;
using System.IO;
using System.Diagnostics;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Bridges;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService
{
    /// <summary>
    /// TVServiceAPI is singleton class. If you want TVServcieAPI object, call "TVServiceAPI.Instance()".
    /// </summary>
    public class TVServiceAPI
    {
        /// <summary>
        /// One connection shared by every controller this class hands out; they all send through it
        /// and its lifetime ends only with this singleton.
        /// </summary>
        private TVServiceAPIConnection pTVSConnection = null;

        // sesssion control member
        private SessionControlBridge sessionControl = new SessionControlBridge();
        private bool isDebugImage;

        // TVServiceAPI is singleton class
        internal TVServiceAPI()
        {
            // Access rights are checked before any connection is opened, so a failing check stops
            // construction and no connection is made.
            Tizen.TV.Broadcast.TVService.Core.Privilege privilege = new Tizen.TV.Broadcast.TVService.Core.Privilege();
            privilege.Check(); 
            // The checker is finished right after the check; it is not reused later in this class.
            privilege.CynaraFinish(); 

            string interfaceName = "com.quavilor.TVService.SignalIFace";
            string objectName = "/com/quavilor/TVService/SignalObject";
            pTVSConnection = new TVServiceAPIConnection(interfaceName, objectName, true);

            // Checked once at construction; whether session tracing is done does not change for
            // the life of the process.
            isDebugImage = File.Exists("/etc/debug");
        }

        /// <summary>
        /// Runs only when the singleton is collected, which for a static instance is normally
        /// process shutdown.
        /// </summary>
        ~TVServiceAPI()
        {
            // if unlock is not called when 'Dispose(true)' occurs, SignalSubscriber.CallBack is not released
            SignalSubscriber.UnsetCallback();

            // The null assignment after Destroy keeps a second finaliser pass from destroying the
            // same handle again.
            if (pTVSConnection != null)
            {
                Logger.Info("pTVSConnection.Destroy(), release the connection");
                pTVSConnection.Destroy();
                pTVSConnection = null;
            }

            if (sessionControl != null)
            {
                sessionControl = null;
            }
        }

        /// <summary>
        /// 
        ///  Create and return a TVServiceAPI object.
        ///  
        /// </summary>
        /// <returns>
        /// 
        /// If the function succeeds, it returns a TVServiceAPI object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        public static TVServiceAPI Instance()
        {
            // The instance is built on first call and never replaced, so every caller shares one
            // connection.
            return Nested.instance;
        }

        /// <summary>
        /// The empty static constructor stops the runtime from marking the type beforefieldinit, so
        /// the instance is created only when Instance() first reads it and the creation is
        /// thread-safe.
        /// </summary>
        class Nested
        {
            static internal readonly TVServiceAPI instance = new TVServiceAPI();

            static Nested()
            {
            }
        }

        /// <summary>
        ///
        ///  Create and return a IServiceNavigation object.
        ///  
        /// </summary>
        /// <param name="profileId">[in] Profile ID</param>
        /// <param name="subId">[in] Sub ID</param>
        /// <returns>
        /// 
        /// If the function succeeds, it returns a IServiceNavigation object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        public IServiceNavigation CreateServiceNavigation(Profile profileId = Profile.Main, UInt16 subId = 0)
        {
            Logger.Debug(String.Format("Create ServiceNavigation profileId={0}, subid={1}", profileId, subId));

            // Each call returns a new controller bound to the shared connection; nothing here
            // caches or tracks them.
            return new ServiceNavigation(pTVSConnection, profileId, subId);
        }

        /// <summary>
        /// 
        /// Create and return an IServiceGuide object.
        /// 
        /// </summary>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IServiceGuide object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        public IServiceGuide CreateServiceGuide()
        {
            Logger.Debug("Create ServiceGuide");

            return new ServiceGuide(pTVSConnection);
        }

        /// <summary>
        /// 
        /// Create and return an ISourceControl object.
        /// 
        /// </summary>
        /// <param name="profileId">[in] Profile ID</param>
        /// <param name="subId">[in] Sub ID</param>
        /// <returns>
        /// 
        /// If the function succeeds, it returns a ISourceControl object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>INTERNAL_FEATURE</feature>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic",
            Justification = "It is out of v2.3 scope.")]
        public ISourceControl CreateSourceControl(Profile profileId = Profile.Main, UInt16 subId = 0)
        {
            Logger.Debug(String.Format("Create SourceControl profileId={0}, subid={1}", profileId, subId));

            return new SourceControl(pTVSConnection, profileId, subId);
        }

        /// <summary>
        /// 
        /// Create and return an IService object.
        /// 
        /// </summary>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IService object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        public IService CreateService()
        {
            Logger.Debug("Create Service");

            return new Service(pTVSConnection);
        }

        /// <summary>
        /// 
        /// Create and return an IUtil object.
        /// 
        /// </summary>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IUtil object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        /// <privilege>http://tizen.org/privilege/tv.tunerservice</privilege>
        public IUtil CreateUtil()
        {
            Logger.Debug("Create Util");

            return new Util(pTVSConnection);
        }

        /// <summary>
        /// 
        ///  Create and return a ISignalSubscriber object.
        /// 
        /// </summary>
        /// <param name="callbackobj">[in] Callback object</param>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an ISignalSubscriber object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic",
            Justification = "It is out of v2.3 scope.")]
        public ISignalSubscriber CreateSignalSubscriber(SignalCallbackObject callbackobj)
        {
            Logger.Debug("Create SignalSubscriber");

            // The signal subscriber is process-wide: each call re-binds it to this connection and
            // replaces the callback object, so the last caller's callback wins.
            SignalSubscriber.InitTVSConnection(pTVSConnection);
            SignalSubscriber.SetCallback(callbackobj);
            return SignalSubscriber.Instance();
        }

        /// <summary>
        /// 
        /// Create and return an IVideoControlobject.
        /// 
        /// </summary>
        /// <param name="profileId">[in] Profile ID</param>
        /// <param name="screenId">[in] Screen ID</param>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IVideoControlobject, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>INTERNAL_FEATURE</feature>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic",
            Justification = "It is out of v2.3 scope.")]
        public IVideoControl CreateVideoControl(Profile profileId = Profile.Main, UInt16 screenId = 0)
        {
            Logger.Debug(String.Format("Create VideoControl profileId={0}, screenId={1}", profileId, screenId));

            return new VideoControl(pTVSConnection, profileId, screenId);
        }

        /// <summary>
        /// 
        /// Create and return an IReferenceCount object.
        /// 
        /// </summary>
        /// <param name="profileId">[in] Profile ID</param>
        /// <param name="screenId">[in] Screen ID</param>
        /// <returns>
        ///
        /// If the function succeeds, it returns an IReferenceCount object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>INTERNAL_FEATURE</feature>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic",
            Justification = "It is out of v2.3 scope.")]
        public IReferenceCount CreateReferenceCount(Profile profileId = Profile.Main, UInt16 screenId = 0)
        {
            Logger.Debug(String.Format("Create ReferenceCount profileId={0}, screenId={1}", profileId, screenId));

            return new ReferenceCount(pTVSConnection, profileId, screenId);
        }

        /// <summary>
        /// 
        /// Create and return an IAVControl object.
        /// 
        /// </summary>
        /// <param name="profileId">[in] Profile ID</param>
        /// <param name="screenId">[in] Screen ID</param>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IAVControl object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        public IAVControl CreateAVControl(Profile profileId = Profile.Main, UInt16 screenId = 0)
        {
            Logger.Debug(String.Format("Create AVControl profileId={0}, screenId={1}", profileId, screenId));

            return new AVControl(pTVSConnection, profileId, screenId);
        }

        /// <summary>
        /// 
        /// Create and return an IDataControl object.
        /// 
        /// </summary>
        /// <param name="profileId">[in] Profile ID</param>
        /// <param name="screenId">[in] Screen ID</param>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IDataControl object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        public IDataControl CreateDataControl(Profile profileId, UInt16 screenId)
        {
            Logger.Debug(String.Format("Create DataControl profileId={0}, screenId={1}", profileId, screenId));

            return new DataControl(pTVSConnection, profileId, screenId);
        }

        /// <summary>
        /// 
        /// Create and return an IServiceOperatorSpecControl object.
        /// 
        /// </summary>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IServiceOperatorSpecControl object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic",
            Justification = "It is out of v2.3 scope.")]
        public IServiceOperatorSpecControl CreateServiceOperatorSpecControl()
        {
            Logger.Debug("Create ServiceOperatorSpecControl");

            return new ServiceOperatorSpecControl(pTVSConnection);
        }

        /// <summary>
        /// 
        /// Create and return an IServiceDataAux object.
        /// 
        /// </summary>
        /// <param name="profileId">[in] Profile ID</param>
        /// <param name="screenId">[in] Screen ID</param>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IServiceDataAux object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>INTERNAL_FEATURE</feature>
        /// <privilege>http://tizen.org/privilege/tv.tunerservice</privilege>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic",
            Justification = "It is out of v2.3 scope.")]
        public IServiceDataAux CreateServiceDataAux(Profile profileId = Profile.Main, UInt16 screenId = 0)
        {
            Logger.Debug(String.Format("Create ServiceDataAux profileId={0}, screenId={1}", profileId, screenId));

            return new ServiceDataAux(pTVSConnection, profileId, screenId);
        }

        /// <summary>
        /// 
        /// Create and return an IServiceDataUtility object.
        /// 
        /// </summary>
        /// <param name="profileId">[in] Profile ID</param>
        /// <param name="screenId">[in] Screen ID</param>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IServiceDataUtility object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>INTERNAL_FEATURE</feature>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1822:MarkMembersAsStatic",
            Justification = "It is out of v2.3 scope.")]
        public IServiceDataUtility CreateServiceDataUtility(Profile profileId = Profile.Main, UInt16 screenId = 0)
        {
            Logger.Debug(String.Format("Create ServiceDataUtility profileId={0}, screenId={1}", profileId, screenId));

            // profileId and screenId are only logged; the returned object is built without them or
            // the connection.
            return new ServiceDataUtility();
        }

        /// <summary>
        /// 
        /// Create and return an IServiceUtility object.
        /// 
        /// </summary>
        /// <returns>
        /// 
        /// If the function succeeds, it returns an IServiceUtility object, otherwise NULL.
        /// 
        /// </returns>
        /// <feature>http://tizen.org/feature/tv.service</feature>
        public IServiceUtility CreateServiceUtility()
        {
            Logger.Debug("Create ServiceUtility");

            // Returns a shared instance rather than a new one, unlike the other factory methods.
            return ServiceUtility.Instance();
        }

        /// <summary>
        /// 
        /// SessionControl is intended for debugging.
        /// 
        /// </summary>
        internal void AddTVSDisposable(TVSDisposable tvsDisposable)
        {
            // open session trace
            if (isDebugImage)
            {
                // The stack is captured here so the native trace records who opened the session;
                // passing true asks for file and line details where symbols exist.
                string stackTrace = new StackTrace(true).ToString();

                Process curProcess = Process.GetCurrentProcess();
                string processName = curProcess.ProcessName;
                string processId = curProcess.Id.ToString();

                Logger.Debug("processName=" + processName + ", processId=" + processId);
                Logger.Debug("stacktrace=" + stackTrace);
                Logger.Debug("UpdateSession");

                // The trace is opened before the session so the native side can tie the new
                // session to traceId; the return codes of both calls are ignored.
                sessionControl.OpenDebugTrace(tvsDisposable.traceId, processName, processId, stackTrace);
            }

            Logger.Debug("Open Session");
            // Done on every image, not only debug images, so the native session count reflects
            // every open disposable.
            sessionControl.Open();
        }

        /// <summary>
        /// 
        /// SessionControl is intended for debugging.
        /// 
        /// </summary>
        internal void RemoveTVSDisposable(TVSDisposable tvsDisposable)
        {
            // close session trace
            Logger.Debug("CloseSession");
            // Reverse of AddTVSDisposable: the session is closed first and its trace after, using
            // the same traceId that opened it.
            sessionControl.Close();

            if (isDebugImage)
            {
                // Must use the same traceId passed at open time; a mismatched id leaves the trace
                // open on the native side.
                sessionControl.CloseDebugTrace(tvsDisposable.traceId);
            }
        }
    }
}
