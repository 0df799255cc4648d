/*
 * Client-side resolver that forwards every operation to a separate content sharing service over
 * IPC. The constructor creates a Proxy, hooks its connection events and starts connecting. Once
 * connected, it registers an IPC listener so the service can push messages, and
 * OnContentResolverEvent routes those messages by type. Synchronous calls serialize their
 * arguments into a Bundle and send them with SendSync. TryCheckException then rethrows any
 * serialized remote exception before the reply is deserialized. Pushed results go into the shared
 * ResponsePool or are handed to the listener on a worker thread. The framework info cache is
 * shared between callers and pushed events, guarded by autolock.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.ContentSharing.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;

namespace Tizen.TV.Service.ContentSharing.Resolver
{
    internal class ContentResolverService : IContentResolver, IDisposable
    {
        /// <summary>
        /// IPC channel to the service. It is disposed and set to null by Dispose.
        /// </summary>
        private Proxy proxy;

        /// <summary>
        /// True after OnConnected and false after OnDisconnected. A rejection leaves it unchanged.
        /// </summary>
        private bool connected = false;
        /// <summary>
        /// Held weakly, so this resolver does not keep the listener alive. Dispose(true) sets it to
        /// null, and every dispatch checks both the reference and its target.
        /// </summary>
        private WeakReference<IContentResolverListener> contentResolverListener = null;
        /// <summary>
        /// A GUID created per instance. It appears only in the Dispose log line.
        /// </summary>
        private string sessionID = null;
        private UserConfigurationInfo userInfo = null;
        /// <summary>
        /// Cached framework info. It stays null until a successful GetContentSharingFrameworkInfo
        /// call or a pushed AllContentProviderInfo event fills it.
        /// </summary>
        private ContentSharingFrameworkInfo cossInfo = null;
        /// <summary>
        /// Guards reads and writes of cossInfo. The IPC calls themselves run outside this lock.
        /// </summary>
        object autolock = null;

        public ContentResolverService(IContentResolverListener listener, UserConfigurationInfo userConfigurationInfo)
        {
            FSLogger.Info("[CoSS] ");

            // Created before any handler is attached, so the lock exists before any proxy event or
            // call can use it.
            autolock = new object();
            contentResolverListener = new WeakReference<IContentResolverListener>(listener);
            proxy = new Proxy(Globals.COSS_SERVICE_APPID, Globals.IPC_PORT);
            // All three handlers are subscribed before Connect, so the connection outcome reaches
            // them.
            proxy.Connected += new EventHandler(OnConnected);
            proxy.Disconnected += new EventHandler(OnDisconnected);
            proxy.Rejected += new EventHandler(OnRejected);
            proxy.Connect();

            sessionID = Guid.NewGuid().ToString();

            // Don't allow extenal process to configure ContentResolver
            // To keep the configuration setting by service
            if (userConfigurationInfo != null)
            {
                // Any non-null configuration is refused in this mode, so callers must pass null.
                // This check runs after Connect has already been called.
                throw new ArgumentException("Service Mode doesn't support creating ContentResolver w/ UserConfigurationInfo!");
            }
        }

        /// <summary>
        /// Sets the flag and registers the push listener. It then reports Connected through the
        /// same path used for pushed events: it serializes event args into a Bundle under the
        /// message key, and ProcessContentProviderEvent deserializes them again.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            FSLogger.Info("[CoSS] ");

            connected = true;
            RegisterListener();

            ContentProviderEventArgs contentProviderEventArgs = new ContentProviderEventArgs();
            contentProviderEventArgs.EventType = ContentProviderEventType.Connected;
            Bundle bundle = new Bundle();
            bundle.AddItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, Serializer.Serialize(contentProviderEventArgs));
            ProcessContentProviderEvent(bundle);
        }
        /// <summary>
        /// Reports NotConnected to the listener in the same bundle-wrapped form that OnConnected
        /// uses.
        /// </summary>
        private void OnDisconnected(object sender, EventArgs e)
        {
            FSLogger.Info("[CoSS] ");
            connected = false;

            ContentProviderEventArgs contentProviderEventArgs = new ContentProviderEventArgs();
            contentProviderEventArgs.EventType = ContentProviderEventType.NotConnected;
            Bundle bundle = new Bundle();
            bundle.AddItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, Serializer.Serialize(contentProviderEventArgs));
            ProcessContentProviderEvent(bundle);
        }
        /// <summary>
        /// Reports NotConnected just as a disconnect does, but leaves the connected flag as it was.
        /// </summary>
        private void OnRejected(object sender, EventArgs e)
        {
            FSLogger.Info("[CoSS] ");
            ContentProviderEventArgs contentProviderEventArgs = new ContentProviderEventArgs();
            contentProviderEventArgs.EventType = ContentProviderEventType.NotConnected;
            Bundle bundle = new Bundle();
            bundle.AddItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, Serializer.Serialize(contentProviderEventArgs));
            ProcessContentProviderEvent(bundle);
        }

        /// <summary>
        /// Returns the cached info when present. Otherwise it fetches the info from the service and
        /// caches it. The lock is not held during the IPC call, so two concurrent first callers may
        /// both fetch, and the later write replaces the earlier one. On failure the out value is
        /// set to null and the exception is rethrown.
        /// </summary>
        public void GetContentSharingFrameworkInfo(out ContentSharingFrameworkInfo cossInfo)
        {
            lock (autolock)
            {
                if (this.cossInfo != null)
                {
                    cossInfo = this.cossInfo;
                    return;
                }
            }

            try
            {
                // A fresh object is built for this call. It becomes the cache only after the whole
                // reply has been read.
                cossInfo = new ContentSharingFrameworkInfo();

                Bundle replyBundle = proxy.SendSync("GetContentSharingFrameworkInfo", null);

                TryCheckException(replyBundle);

                string contentProviderInfo;
                // TryGetItem's result is ignored. A missing key leaves the string null, and that
                // null goes to the deserializer.
                replyBundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, out contentProviderInfo);

                List<ContentProviderInfo> contentProviders = Serializer.Deserialize<List<ContentProviderInfo>>(contentProviderInfo);
                cossInfo.AllContentProviders = contentProviders;
                string frameworkVersion;
                // The version travels under its own key, separate from the provider list.
                replyBundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_VERSION, out frameworkVersion);
                cossInfo.Version = frameworkVersion;

                lock(autolock)
                {
                    this.cossInfo = cossInfo;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");

                cossInfo = null;
                throw e;
            }
        }

        /// <summary>
        /// Not cached: each call makes a new SendSync round trip. A remote exception or a failed
        /// deserialization sets cpInfo to null and is rethrown.
        /// </summary>
        public void GetContentProviderInfo(out ContentProviderInfo cpInfo)
        {
            try
            {
                Bundle replyBundle = proxy.SendSync("GetContentProviderInfo", null);

                TryCheckException(replyBundle);

                string contentProviderInfo;
                replyBundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, out contentProviderInfo);

                cpInfo = Serializer.Deserialize<ContentProviderInfo>(contentProviderInfo);
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");

                cpInfo = null;
                throw e;
            }
        }

        /// <summary>
        /// The service must accept the configuration first. userInfo is updated only after
        /// TryCheckException finds no remote exception.
        /// </summary>
        public void SetUserConfigurationInfo(UserConfigurationInfo configurationInfo)
        {
            try
            {
                Bundle data = new Bundle();
                data.AddItem(Globals.RequestKey.COSS_RESERVED_DATA, Serializer.Serialize(configurationInfo));
                Bundle replyBundle = proxy.SendSync("SetUserConfigurationInfo", data);

                TryCheckException(replyBundle);

                this.userInfo = configurationInfo;
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");

                throw e;
            }
        }

        /// <summary>
        /// Each of the six SQL operations serializes its statement and sends it under a function
        /// name equal to its RequestType name. The reply is a Request handle, and completion
        /// arrives later as a pushed "Request" message.
        /// </summary>
        public Request Insert(SqlInsert sql)
        {
            return SendRequest(RequestType.Insert.ToString(), Serializer.Serialize(sql));
        }

        public Request Query(SqlQuery sql)
        {
            return SendRequest(RequestType.Query.ToString(), Serializer.Serialize(sql));
        }

        public Request Update(SqlUpdate sql)
        {
            return SendRequest(RequestType.Update.ToString(), Serializer.Serialize(sql));
        }

        public Request Delete(SqlDelete sql)
        {
            return SendRequest(RequestType.Delete.ToString(), Serializer.Serialize(sql));
        }

        public Request Refresh(SqlRefresh sql)
        {
            return SendRequest(RequestType.Refresh.ToString(), Serializer.Serialize(sql));
        }

        public Request CopyTo(SqlCopyTo sql)
        {
            return SendRequest(RequestType.CopyTo.ToString(), Serializer.Serialize(sql));
        }

        /// <summary>
        /// Shared path for the SQL operations. For example, Query sends function "Query" with the
        /// serialized SqlQuery under the data key. The Request comes back under the request-id key,
        /// not the message key.
        /// </summary>
        private Request SendRequest(string functionID, string sqlData)
        {
            try
            {
                Bundle data = new Bundle();
                data.AddItem(Globals.RequestKey.COSS_RESERVED_DATA, sqlData);
                Bundle replyBundle = proxy.SendSync(functionID, data);

                TryCheckException(replyBundle);

                string requestStr;
                replyBundle.TryGetItem(Globals.RequestKey.COSS_RESERVED_REQUEST_ID, out requestStr);

                return Serializer.Deserialize<Request>(requestStr);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Unlike the other synchronous calls, this one does not call TryCheckException. The
        /// reply's data entry is deserialized directly, and on any exception responseInfo is set to
        /// null before the rethrow.
        /// </summary>
        public void GetResponseInfo(Request request, out ResponseInfo responseInfo)
        {
            try
            {
                Bundle data = new Bundle();
                data.AddItem(Globals.RequestKey.COSS_RESERVED_REQUEST_ID, Serializer.Serialize(request));
                Bundle replyBundle = proxy.SendSync("GetResponseInfo", data);

                string responseInfoStr;
                replyBundle.TryGetItem(Globals.RequestKey.COSS_RESERVED_DATA, out responseInfoStr);

                responseInfo = Serializer.Deserialize<ResponseInfo>(responseInfoStr);
            }
            catch (Exception e)
            {
                responseInfo = null;
                throw e;
            }
        }

        /// <summary>
        /// Fire-and-forget: it uses SendAsync and reads no reply. A null list sends no payload
        /// bundle at all, while a non-null list is serialized whole under the request-id key.
        /// </summary>
        public void CancelRequest(List<Request> requestList = null)
        {
            try
            {
                Bundle data = null;
                if (requestList != null)
                {
                    data = new Bundle();
                    data.AddItem(Globals.RequestKey.COSS_RESERVED_REQUEST_ID, Serializer.Serialize(requestList));
                }

                proxy.SendAsync(RequestType.CancelRequest.ToString(), data);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #region IDisposible Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// disposing is true only when called from Dispose(). In that case the listener reference
        /// is cleared, so worker tasks that run later find it null and skip the callback. The
        /// finalizer path skips that step, but both paths dispose the proxy. disposedValue turns
        /// repeat calls into no-ops, apart from the log line.
        /// </summary>
        private void Dispose(bool disposing)
        {
            FSLogger.Info("[CoSS] Dispose -> [" + sessionID + "]");
            if (!disposedValue)
            {
                if (disposing)
                {
                    contentResolverListener = null;
                }

                if (proxy != null)
                {
                    proxy.Dispose();
                    proxy = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        ~ContentResolverService()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // The proxy has already been released, so the finalizer has no further work to do.
            GC.SuppressFinalize(this);
        }
        #endregion


        /// <summary>
        /// Register listener to Service
        /// </summary>
        private void RegisterListener()
        {
            // Each call creates a new listener whose id has a GUID suffix, so ids stay distinct.
            // OnConnected calls this method, so every connection registers another listener.
            IPCListener ipcListener = new IPCListener(false);
            ipcListener.Received += new IPCListener.Callback(OnContentResolverEvent);
            ipcListener.ListenerId = "OnContentResolverEvent" + Guid.NewGuid().ToString();

            try
            {
                proxy.RegisterListener(ipcListener);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Process the message from service in IPC listener
        /// </summary>
        /// <param name="message"></param>
        private void OnContentResolverEvent(Bundle message)
        {
            // Dispatches on the message-type entry. Types not listed here, or a missing entry,
            // fall through and are ignored.
            string messageType;
            message.TryGetItem(Globals.MessageKey.COSS_RESERVED_MESSAGETYPE, out messageType);
            FSLogger.Info("[CoSS] MessageTyp:[" + messageType + "]");
            switch(messageType)
            {
                case "Request":
                    ProcessRequestMessage(message);
                    break;
                case "ContentProviderEvent":
                    ProcessContentProviderEvent(message);
                    break;
                case "ResponseInfo":
                    ProcessResponseInfoMessage(message);
                    break;
                case "ContentSharingFrameworkEvent":
                    ProcessContentSharingFrameworkEvent(message);
                    break;
            }
        }

        /// <summary>
        /// Delivers a completed request to the listener. If the listener reference was already
        /// cleared, the message is dropped before it is deserialized. A deserialization failure is
        /// logged and the message is discarded.
        /// </summary>
        private void ProcessRequestMessage(Bundle bundle)
        {
            RequestDoneEventArgs requestDoneEventArgs;
            if (this.contentResolverListener == null)
            {
                FSLogger.Info("[CoSS] contentResolverListener is null");
                return;
            }
            else
            {
                requestDoneEventArgs = new RequestDoneEventArgs();
            }

            try
            {
                string messageStr;
                bundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, out messageStr);
                requestDoneEventArgs = Serializer.Deserialize<RequestDoneEventArgs>(messageStr);

                FSLogger.Info("[CoSS] Message in string");
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception : {e}");
                return;
            }

            FSLogger.Info($"[CoSS] REQFLOW[{requestDoneEventArgs.RequestID}] - End, Result : {requestDoneEventArgs.Result}]");

            // Failed results are put into ResponsePool under their RequestID, so their error info
            // is available there even when the service answered without involving a standalone
            // resolver. Successful results are not stored here.
            if (!requestDoneEventArgs.Result)
            {
                // Request may be processed by service ContentResolver and returned by IPC without sent to standalone ContentResolver
                // Add error info to ResponsePool
                Singleton<ResponsePool>.GetInstance().Add(requestDoneEventArgs.RequestID, requestDoneEventArgs.ResponseInfo);
            }

            // The listener runs on a worker thread, so a slow callback does not hold up the IPC
            // receive path. The 5000 is passed as the watching timer interval.
            FSParallelThread.Task(
                delegate (Object o)
                {
                    // Checked again inside the task, because Dispose may clear the reference
                    // before the task runs. TryGetTarget returns null once the listener has been
                    // collected.
                    if (this.contentResolverListener != null)
                    {
                        IContentResolverListener listener;
                        this.contentResolverListener.TryGetTarget(out listener);
                        if (listener == null)
                            return null;

                        listener.OnRequestDone(requestDoneEventArgs);
                    }

                    return null;
                }
                ,
                null,                   // arg
                false,                  // longRunning
                5000                    // WatchingTimerInterval
            );
        }

        /// <summary>
        /// Handles both pushed provider events and the Connected and NotConnected events built
        /// locally by the connection handlers. Each is deserialized from the message key and passed
        /// to OnContentProviderChanged on a worker thread.
        /// </summary>
        private void ProcessContentProviderEvent(Bundle bundle)
        {
            ContentProviderEventArgs contentProviderEventArgs;

            if (this.contentResolverListener == null)
            {
                FSLogger.Info("[CoSS] contentResolverListener is null");
                return;
            }
            else
            {
                contentProviderEventArgs = new ContentProviderEventArgs();
            }

            try
            {
                string messageStr;
                bundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, out messageStr);
                contentProviderEventArgs = Serializer.Deserialize<ContentProviderEventArgs>(messageStr);

                FSLogger.Info("[CoSS] Message in string");
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception : {e}");
                return;
            }

            FSParallelThread.Task(
                delegate (Object o)
                {
                    if (this.contentResolverListener != null)
                    {
                        IContentResolverListener listener;
                        this.contentResolverListener.TryGetTarget(out listener);
                        if (listener == null)
                            return null;

                        listener.OnContentProviderChanged(contentProviderEventArgs);
                    }

                    return null;
                }
                ,
                null,                       // arg
                false,                      // longRunning
                5000                        // WatchingTimerInterval in milliseconds
            );
        }

        /// <summary>
        /// Stores pushed response info in ResponsePool, keyed by the raw request-id string. Both
        /// the id and the info must be non-empty, otherwise the message is ignored. A
        /// deserialization error is logged and the message is dropped.
        /// </summary>
        private void ProcessResponseInfoMessage(Bundle bundle)
        {
            string requestIDStr;
            bundle.TryGetItem(Globals.RequestKey.COSS_RESERVED_REQUEST_ID, out requestIDStr);
            string responseInfoStr;
            bundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, out responseInfoStr);
            FSLogger.Info("[CoSS] RequestID:[" + requestIDStr + "] ResponseInfo:[" + responseInfoStr + "]");
            if (string.IsNullOrEmpty(requestIDStr) || string.IsNullOrEmpty(responseInfoStr))
            {
                FSLogger.Info("[CoSS] No requestID or info");
                return;
            }

            try
            {
                ResponseInfo responseInfo = Serializer.Deserialize<ResponseInfo>(responseInfoStr);

                Singleton<ResponsePool>.GetInstance().Add(requestIDStr, responseInfo);
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception : {e}");
                return;
            }
        }

        /// <summary>
        /// Handles only the AllContentProviderInfo event type; all others are ignored. The pushed
        /// provider list and version replace the cached ones under the lock, and the cache object
        /// is created if none exists yet. The listener is then notified without arguments, so a
        /// later GetContentSharingFrameworkInfo call returns the new data from the cache.
        /// </summary>
        private void ProcessContentSharingFrameworkEvent(Bundle bundle)
        {
            string eventTypeStr;
            bundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_EVENTTYPE, out eventTypeStr);
            FSLogger.Info("[CoSS] EventType:[" + eventTypeStr + "]");

            switch(eventTypeStr)
            {
                case "AllContentProviderInfo":
                    {
                        List<ContentProviderInfo> cpInfo = null;
                        string frameworkVersion = null;
                        try
                        {
                            string messageStr;
                            bundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, out messageStr);
                            cpInfo = Serializer.Deserialize<List<ContentProviderInfo>>(messageStr);

                            FSLogger.Info("[CoSS] Message in string");
                            bundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_VERSION, out frameworkVersion);
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error($"[CoSS] Exception : {e}");
                            return;
                        }

                        FSLogger.Info("[CoSS] CoSS Version: [" + frameworkVersion + "]");
                        foreach (var provider in cpInfo)
                        {
                            FSLogger.Info($"[CoSS] READ - ID:{provider.ID}|Name:{provider.Name}|BasePath:{provider.BasePath}|Description:{provider.Description}");
                        }

                        lock (autolock)
                        {
                            if (this.cossInfo == null)
                                this.cossInfo = new ContentSharingFrameworkInfo();
                            cossInfo.Version = frameworkVersion;
                            this.cossInfo.AllContentProviders = cpInfo;
                        }

                        FSParallelThread.Task(
                            delegate (Object o)
                            {
                                if (this.contentResolverListener != null)
                                {
                                    IContentResolverListener listener;
                                    this.contentResolverListener.TryGetTarget(out listener);
                                    if (listener == null)
                                        return null;

                                    listener.OnContentSharingFrameworkChanged();
                                }

                                return null;
                            }
                            ,
                            null,                   // arg
                            false,                  // longRunning
                            5000                    // WatchingTimerInterval in milliseconds
                        );
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The service reports failure by putting a serialized exception under the exception key. A
        /// non-empty value is deserialized and thrown in this process. A missing or empty value
        /// means the call succeeded.
        /// </summary>
        private void TryCheckException(Bundle bundle)
        {
            string exceptionStr;
            bundle.TryGetItem(Globals.MessageKey.COSS_RESERVED_EXCEPTION, out exceptionStr);

            if (!string.IsNullOrEmpty(exceptionStr))
            {
                throw Serializer.Deserialize<Exception>(exceptionStr);
            }

        }
    }
}
