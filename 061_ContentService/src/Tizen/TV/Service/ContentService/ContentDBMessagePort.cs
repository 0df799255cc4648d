using System;
using Tizen.Applications.Messages;

namespace Tizen.TV.Service.ContentService
{
    /// <summary>
    /// Enumeration for the operation state of ContentDB.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    public enum ContentDBOperationType : uint
    {
        /// <summary>
        /// Initialized value
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        Undefined = 0,
        /// <summary>
        /// Content body is deleted.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        DeleteAll,
        /// <summary>
        /// Tile is updated in the content body.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        InsertTile,
        /// <summary>
        /// Section is updated in the content body.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        InsertSection,
        /// <summary>
        /// Content body is updated.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        InsertAll,
        /// <summary>
        /// Tile state is updated in the content body.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        Modify,
        // The names the home screen's preview manager uses: a package's previews removed, given
        // (the whole body or a section of it), and a tile's state (enabled or disabled) changed.
        Delete = DeleteAll,
        Insert = InsertAll,
        Update = InsertSection,
        Set = Modify,
    }

    //[Explicit MessagePort Send/Receive Start]
    public class ContentDBMessagePort : IDisposable
    {
        private Tizen.Applications.Messages.MessagePort dbMessagePort = null;
        /// <summary>
        /// Shared by all instances and changed only under mLock.
        /// </summary>
        private static uint portCount = 0;
        private const string updatePreviewPortName = "preview_refresh_port";
        private const string requestCommand = "request_type";
        private const string subscribingRequest = "SubscribePreviewEvent";
        private const string unsubscribingRequest = "UnsubscribePreviewEvent";
        private const string previewPortAppID = "org.tizen.content-tiles-provider";
        private const string previewPortName = "preview-event-receiver";
        private const string keyAppPkgName = "app_pkg_name";
        private const string keySectionID = "section_id";
        private const string keyOperation = "OPERATION";
        private static readonly object mLock = new object();
        /// <summary>
        /// Static, so a message arriving on any instance's port reaches every handler registered
        /// through any instance.
        /// </summary>
        private static event EventHandler<ContentDBEventArgs> dbEventHandler;
        private bool isListening = false;

        public ContentDBMessagePort()
        {
            lock (mLock)
            {
                // The name uses the counter before it is incremented, and the counter wraps at
                // 1024. The first instance gets "preview_refresh_port0" and the 1024th
                // "preview_refresh_port1023"; the 1025th reuses "preview_refresh_port0".
                dbMessagePort = new Tizen.Applications.Messages.MessagePort(updatePreviewPortName + portCount, false);
                portCount++;
                portCount %= 1024;
            }
            // The callback is static, so all instances feed the same shared handler.
            dbMessagePort.MessageReceived += ContentDBMessageCallback;
        }

        ~ContentDBMessagePort()
        {
            Dispose(false);
        }

        public void Listen()
        {
            // isListening is set only after the subscribe request is sent. A failed send leaves it
            // false, so Listen can be called again.
            if (isListening)
            {
                Log.Info(ContentDBAPI.LOGTAG, "Already listen");
            }
            else
            {
                // Successive listen call without calling StopListening will throw InvalidOperationException
                //  dotnet/application.messages does not provide a way to chec if the port is already listening.
                //  only way is to get the exception on calling Listen again.
                //  StopListeing is already called from finalizer we can't call it here as it will not help (object will be already unusable)
                try
                {
                    dbMessagePort.Listen();
                }
                catch
                {
                    Log.Info(ContentDBAPI.LOGTAG, "Listen Exception");
                }
                Log.Info(ContentDBAPI.LOGTAG, "Start to listen");
                using (Tizen.Applications.Bundle dbBundle = new Tizen.Applications.Bundle())
                {
                    dbBundle.AddItem(requestCommand, subscribingRequest);
                    try
                    {
                        // The request is a bundle {request_type: SubscribePreviewEvent} sent to
                        // the provider's receiving port. If the send fails, the local port keeps
                        // listening.
                        dbMessagePort.Send(dbBundle, previewPortAppID, previewPortName);
                        Log.Info(ContentDBAPI.LOGTAG, "Sent subscribing event ");
                        isListening = true;
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(e.Message);
                    }
                }
            }
        }

        public void StopListening()
        {
            // A no-op when not listening, so repeated calls and calls after Dispose do nothing.
            if (!isListening)
            {
                Log.Info(ContentDBAPI.LOGTAG, "Already stopped listen");
            }
            else
            {
                using (Tizen.Applications.Bundle dbBundle = new Tizen.Applications.Bundle())
                {
                    dbBundle.AddItem(requestCommand, unsubscribingRequest);
                    try
                    {
                        // The unsubscribe request goes out before the local port stops. If the
                        // send throws, the port stays listening and isListening stays true.
                        dbMessagePort.Send(dbBundle, previewPortAppID, previewPortName);
                        Log.Info(ContentDBAPI.LOGTAG, "Sent unsubscribing event ");
                    }
                    catch (Exception e)
                    {
                        throw new InvalidOperationException(e.Message);
                    }
                }
                Log.Info(ContentDBAPI.LOGTAG, "Stop listening ");
                try
                {
                    dbMessagePort.StopListening();
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException(e.Message);
                }
                // Cleared only after both the request and the port stop succeed.
                isListening = false;
            }
        }

        /// <summary>
        /// Runs for messages on any instance's port. Exceptions are logged and never reach the
        /// message port.
        /// </summary>
        static void ContentDBMessageCallback(object sender, MessageReceivedEventArgs e)
        {
            Log.Info(ContentDBAPI.LOGTAG, "Preview updated Message Received ");
            try
            {
                if (e.Message != null)
                {
                    string packageName, sectionID, operation;
                    ContentDBOperationType currentOperation = ContentDBOperationType.Undefined;
                    e.Message.TryGetItem(keyAppPkgName, out packageName);
                    e.Message.TryGetItem(keySectionID, out sectionID);
                    e.Message.TryGetItem(keyOperation, out operation);
                    // Messages without a package name are dropped without notifying handlers.
                    if (string.IsNullOrEmpty(packageName))
                    {
                        Log.Error(ContentDBAPI.LOGTAG, "PackageID is NULL or EMPTY. Wrong event is come. SKIP callback");
                        return;
                    }
                    // OPERATION "MODIFY" maps to Modify whatever section_id holds. Otherwise an
                    // empty section_id gives InsertAll, "delete" gives DeleteAll with the ID
                    // cleared, and any other value gives InsertSection. InsertTile is never
                    // produced here.
                    if (operation == "MODIFY")
                    {
                        currentOperation = ContentDBOperationType.Modify;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(sectionID))
                        {
                            currentOperation = ContentDBOperationType.InsertAll;
                        }
                        else if (sectionID == "delete")
                        {
                            currentOperation = ContentDBOperationType.DeleteAll;
                            sectionID = String.Empty;
                        }
                        else
                        {
                            currentOperation = ContentDBOperationType.InsertSection;
                        }
                    }
                    Log.Info(ContentDBAPI.LOGTAG, "app_pkg_name : {" + packageName + "}");
                    Log.Info(ContentDBAPI.LOGTAG, "OPERATION : {" + currentOperation + "}");
                    Log.Info(ContentDBAPI.LOGTAG, "section_id : {" + sectionID + "}");
                    ContentDBEventArgs eventArgs = new ContentDBEventArgs(packageName, currentOperation, sectionID);
                    // Handlers run while holding mLock. They therefore serialize with AddCallback,
                    // RemoveCallback, instance construction and other deliveries.
                    lock (mLock)
                    {
                        if (dbEventHandler != null)
                        {
                            dbEventHandler(sender, eventArgs);
                        }
                        else
                        {
                            Log.Warn(ContentDBAPI.LOGTAG, "EventHandler is not registered");
                        }
                    }
                }
                else
                {
                    Log.Error(ContentDBAPI.LOGTAG, "e.Message is empty");
                }
            }
            catch (Exception error)
            {
                Log.Error(ContentDBAPI.LOGTAG, "Exception was occurred at ContentDBMessageCallback() : " + error.Message);
            }
        }

        public void AddCallback(EventHandler<ContentDBEventArgs> handler)
        {
            lock (mLock)
            {
                dbEventHandler += handler;
            }
        }

        public void RemoveCallback(EventHandler<ContentDBEventArgs> handler)
        {
            lock (mLock)
            {
                dbEventHandler -= handler;
            }
        }

        public string GetPortName()
        {
            return dbMessagePort.PortName;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Errors are logged, not thrown, because this also runs from the finalizer.
            if (isListening)
            {
                try{
                    this.StopListening();
                }
                catch(Exception e)
                {
                    Log.Warn(this.GetType().Namespace, "Exception in Dispose :" + e.Message);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    //[Explicit MessagePort Send/Receive End]

    /// <summary>
    /// This contains event contents.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    public class ContentDBEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ContentDBEventArgs class.
        /// </summary>
        /// <param name="appPackageName">App package name</param>
        /// <param name="operationName">Operation type</param>
        /// <param name="number">Number of updated items</param>
        /// <since_tizen> 9 </since_tizen>
        public ContentDBEventArgs(string appPackageName, ContentDBOperationType operationName, string number)
        {
            PackageName = appPackageName;
            Operation = operationName;
            ID = number;
        }

        /// <summary>
        /// Gets package name.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string PackageName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets operation type.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public ContentDBOperationType Operation
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets id number
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string ID
        {
            get;
            private set;
        }
    }
}
