/*
 * Maintains a text WebSocket client to a service on localhost and turns it into a request/response
 * channel. SetConnectAsync connects with retries, starts StartListen on the thread pool, and then
 * sends a register request carrying a SHA-256 auth token. Only after registration succeeds does it
 * raise the proxy's open callback. SendMessage tags each request with a random uniqueKey, parks a
 * WaitItem in WaitItems and blocks until StartListen hands the matching reply to OnMessage, which
 * signals the item; messages with no pending key go to the proxy as plain message callbacks.
 * readLock serializes connect and disconnect, sendLock serializes writes, and two small locks
 * guard the Connected and listening flags.
 */
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using static Tizen.TV.Service.Pisa.IPC.InternalLog;

namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// One instance owns one ClientWebSocket at a time, and SetConnectAsync replaces it with a
    /// fresh one on reconnect or failure, so members read the current WebSocket field each time
    /// they use it.
    /// </summary>
    internal class PisaIPCProxyWebSocket
    {
        /// <summary>
        /// Per-request rendezvous between the thread blocked in SendMessage and the listener thread
        /// running OnMessage.
        /// </summary>
        class WaitItem
        {
            /// <summary>
            /// Starts as an empty JObject and is replaced by the parsed response in OnMessage
            /// before Responded is set.
            /// </summary>
            public JObject Ret;
            /// <summary>
            /// Send time from GetTimeInMs, read only to log the round-trip time in OnMessage.
            /// </summary>
            public int StartTick;
            /// <summary>
            /// Set by OnMessage when the matching reply arrives; SendMessage waits on it for up to
            /// its timeout.
            /// </summary>
            public ManualResetEventSlim Responded = new ManualResetEventSlim(false);
        }

        /// <summary>
        /// Guards only the Connected flag.
        /// </summary>
        private readonly object ThisLock;
        /// <summary>
        /// Guards only the StartLitening flag, so reading it does not contend with Connected.
        /// </summary>
        private readonly object ThisLockForStartLiten;
        /// <summary>
        /// True between OnConnect and OnDisconnect; SetDisconnect uses it to decide whether to
        /// close and raise the close callback.
        /// </summary>
        private bool Connected;
        /// <summary>
        /// True while StartListen is in its receive loop; SetConnectAsync treats Open plus
        /// listening as already connected.
        /// </summary>
        private bool StartLitening;
        /// <summary>
        /// Held for the whole of SetConnectAsync and SetDisconnect so the two never run at once;
        /// receives and sends do not take it.
        /// </summary>
        private readonly SemaphoreSlim readLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Allows one SendAsync at a time, since ClientWebSocket supports only one outstanding send
        /// operation.
        /// </summary>
        private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Receive buffer size in bytes; longer messages arrive over several ReceiveAsync calls and
        /// are joined in StartListen.
        /// </summary>
        const int ReceiveChunkSize = 1024;

        private ClientWebSocket WebSocket = null;
        /// <summary>
        /// Set by SetConnectAsync and sent as the caller field of every request.
        /// </summary>
        private string ClientAppId;

        /// <summary>
        /// Receives the open, close, message and error callbacks; each call site checks it for
        /// null.
        /// </summary>
        private PisaIPCProxy Proxy;
        /// <summary>
        /// Pending requests keyed by uniqueKey, locked on itself because SendMessage, OnMessage and
        /// SetDisconnect touch it from different threads.
        /// </summary>
        private Dictionary<int, WaitItem> WaitItems;

        /// <summary>
        /// Creates an unconnected socket; nothing is opened until SetConnectAsync.
        /// </summary>
        internal PisaIPCProxyWebSocket(PisaIPCProxy proxy)
        {
            Info(LOG_TAG, "PisaIPCProxyWebSocket create ");
            WebSocket = new ClientWebSocket();
            WaitItems = new Dictionary<int, WaitItem>();
            ThisLock = new Object();
            ThisLockForStartLiten = new Object();
            Proxy = proxy;

        }

        internal async Task<bool> SetConnectAsync(int port, string appId)
        {
            await readLock.WaitAsync();
            Info(LOG_TAG, $" {readLock.CurrentCount} tasks can enter the semaphore.");
            try
            {
                // Early return when the socket is open and the listener already runs, so repeated
                // calls do not reconnect.
                if (WebSocket.State == WebSocketState.Open && IsStartLitening())
                {
                    Error(LOG_TAG, $" Already connected {ClientAppId} to {port}");
                    return true;
                }
                Info(LOG_TAG, $"start  ConnectAsync port({port}) appId({appId})");
                ClientAppId = appId;

                Info(LOG_TAG, $"Check WebSocket State and Retry Connect Async");
                // The lambda returns only when the state is Open; every other path throws
                // WebSocketException so Retry tries again. Even a successful ConnectAsync falls
                // through to the throw, and the next attempt sees Open and returns true. A used
                // ClientWebSocket cannot connect again, so finished or never-started states abort
                // and replace it first, while Connecting just waits 500 ms.
                bool Ret = await Retry(async () =>
                {
                    switch (WebSocket.State)
                    {
                        case WebSocketState.Open:
                            Error(LOG_TAG, "WebSocket is Opened!");
                            return true;
                        case WebSocketState.None:
                        case WebSocketState.CloseSent:
                        case WebSocketState.CloseReceived:
                        case WebSocketState.Closed:
                        case WebSocketState.Aborted:
                            Error(LOG_TAG, "WebSocket (Re)try connect!");
                            WebSocket.Abort();
                            WebSocket = new ClientWebSocket();
                            await this.ConnectAsync(port);
                            break;
                        case WebSocketState.Connecting:
                            Error(LOG_TAG, "WebSocket is connecting");
                            await Task.Delay(500);
                            break;
                        default:
                            Error(LOG_TAG, "WebSocket state is wrong");
                            break;
                    };

                    throw new WebSocketException($"Retry Connect : State({WebSocket.State})");
                });

                // when connetion is made, we can start listen
                if (Ret == true)
                {
                    // The listener must be running before RegisterAppId, because SendMessage
                    // blocks until StartListen passes the register reply to OnMessage; without it
                    // registration would time out.
                    _ = Task.Run(() => this.StartListen());

                    // do register first, if fail, websocket should not be available.
                    if (await RegisterAppId(appId))
                    {
                        OnHandShakingDone();
                    }
                    else
                    {
                        Error(LOG_TAG, appId + " is not Registered, Websocket will disconnect ");
                        // SetDisconnect waits for readLock, which this method still holds, so the
                        // actual close runs only after the finally below releases it.
                        SetDisconnect();
                        Ret = false;
                    }
                    Info(LOG_TAG, "end  ConnectAsync");

                }
                else
                {
                    // Retry gave up, so the socket is discarded and replaced, leaving a fresh one
                    // for the next call.
                    Error(LOG_TAG, "ConnectAsync fail, Websocket handle clear");
                    WebSocket.Abort();
                    WebSocket = new ClientWebSocket();
                }

               

                return Ret;
            }
            catch (Exception err)
            {
                Error(LOG_TAG, $"Connected exception : {err.GetType()}, {err.Message}");
                return false;
            }
            finally
            {
                readLock.Release();
                Info(LOG_TAG, $" Release semaphore");
            }

        }

        /// <summary>
        /// Sends a register request with the app id, IPC version numbers, a client name and an auth
        /// token built from the current Unix time. It returns true when SendMessage reports a reply
        /// within its timeout; the reply text is only logged.
        /// </summary>
        internal async Task<bool> RegisterAppId(string appId)
        {
            try
            {
                string IpcClient = "csapi-tv-service-pisa";



                JObject Request = new JObject();

                int Timestamp = GetTimeStamp();
                string Key = GenerateToken(IpcClient, Timestamp);

                string Result = "";

                Request["register"] = appId;
                Request["pisaIpcVersionMajor"] = PisaIPCProxy.PisaIPCVersionMajor;
                Request["pisaIpcVersionMinor"] = PisaIPCProxy.PisaIPCVersionMinor;
                Request["pisaIpcVersionBuild"] = PisaIPCProxy.PisaIPCVersionBulid;
                Request["pisaIpcClient"] = IpcClient;
                Request["authKey"] = Key;
                Request["timestamp"] = Timestamp;

                // SendMessage blocks the calling thread, so it runs on the thread pool to keep
                // this method awaitable.
                if (!await Task.Run<bool>(() => this.SendMessage("register", Request, out Result)))
                {
                    Error(LOG_TAG, "register app id fail(" + appId + ")");
                    return false;
                }

                Error(LOG_TAG, "register app id success(" + appId + ")");
                Info(LOG_TAG, "result : " + Result);
                return true;
            }
            catch (Exception err)
            {
                Error(LOG_TAG, "Register exception fail : " + err.Message);
                return false;
            }
        }

        /// <summary>
        /// Calls func until it returns, retrying only on WebSocketException. Attempts are numbered
        /// from 0 and the method returns false after attempt #10 fails, so at most 11 attempts run,
        /// with no delay between them. Other exceptions propagate, and func's result is returned as
        /// is.
        /// </summary>
        internal async Task<bool> Retry(Func<Task<bool>> func)
        {
            for (int i = 0; ; ++i)
            {
                try
                {
                    return await func();
                }
                catch (WebSocketException exc)
                {
                    Error(LOG_TAG, $"Retry after attempt #{i} failed with {exc.Message}");
                    if (i < 10)
                    {
                        continue;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and it returns at its first await; the
        /// close happens later under readLock, and its exceptions are caught inside.
        /// </summary>
        internal async void SetDisconnect()
        {
            await readLock.WaitAsync();
            Info(LOG_TAG, $" {readLock.CurrentCount} tasks can enter the semaphore.");
            try
            {
                //after send message, SetDisconnect is called 
                //so, WaitItems should be clear and remove
                lock (WaitItems)
                {
                    // A SendMessage still waiting keeps its own WaitItem reference, so its reply
                    // can no longer be matched and it ends by timeout.
                    WaitItems.Clear();
                }

                // Uses the Connected flag rather than the socket state, so only a socket that went
                // through OnConnect is closed here.
                if (IsConnected())
                {
                    Error(LOG_TAG, "Disconnect Websocket instance");
                    await WebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    OnDisconnect();
                    WebSocket.Dispose();
                }
            }
            catch(Exception err)
            {
                Error(LOG_TAG, $"SetDisconnect exception : {err.GetType()}, {err.Message}");

                // The close failed, but the flag is still cleared and the close callback raised so
                // the proxy does not keep treating the link as open.
                if (IsConnected())
                {
                    OnDisconnect();
                    WebSocket.Dispose();
                }
            }
            finally
            {
                readLock.Release();
                Info(LOG_TAG, $" Release semaphore");
            }

        }

        /// <summary>
        /// Sends one request and blocks until its reply or a timeout, returning true only when a
        /// reply arrived. output receives the reply JSON, or a failure object of the form stat
        /// fail, message, result {result: false}; it stays empty when the socket is not open.
        /// </summary>
        internal bool SendMessage(string requestType, JObject request, out string output)
        {
            Info(LOG_TAG, "SendMessage requestType = " + requestType);
            output = "";
            if (WebSocket.State != System.Net.WebSockets.WebSocketState.Open)
            {
                Error(LOG_TAG, "[SendMessage]Websocket connection is not established.");
                return false;
            }

            // The reply wait defaults to 10 s; a timeout field inside request overrides it in
            // milliseconds, and that field is still sent to the server.
            int timeout = 10000;
            
            if (request["timeout"] != null)
            {
                timeout = request["timeout"].ToObject<int>();
            }

            Debug(LOG_TAG, $"Set Timeout ({timeout})ms");
            JObject requestData = new JObject();
            requestData.Add("request_type", requestType);
            requestData.Add("request", request);

            // The random key lets OnMessage match the reply; if the same key is already pending,
            // its WaitItem entry is overwritten.
            Random rnd = new Random();
            int key = rnd.Next();
            requestData.Add("uniqueKey", key);

            // Milliseconds modulo 1e9 from GetTimeInMs, not full epoch time.
            int now = GetTimeInMs();
            requestData.Add("timestamp", now);
            requestData.Add("caller", ClientAppId);

            string request_str = requestData.ToString();

            WaitItem item = new WaitItem();
            item.StartTick = now;
            item.Ret = new JObject();
            // Registered before sending, so a fast reply cannot reach OnMessage before its key
            // exists.
            lock (WaitItems)
            {
                WaitItems[key] = item;
            }

            JObject jsonRet = null;
            string failReason = "exception";

            bool ret = false;

            try
            {
                // Two separate limits apply: up to 10 s for the write to finish, then up to
                // timeout for the reply. Example: with a timeout field of 3000, a reply after 4 s
                // fails with NoResponse even if the write took 50 ms.
                if (SendMessageAsyncInternal(request_str).Wait(10 * 1000))
                {
                    if (item.Responded.Wait(timeout))
                    {
                        Info(LOG_TAG, $"response detected ({key}) key.");
                        Debug(LOG_TAG, "Success sending message : " + request_str);
                        // Copies the reply set by OnMessage for this key.
                        jsonRet = new JObject(item.Ret);
                        ret = true;
                    }
                    else
                    {
                        Error(LOG_TAG, $"Error : Timeout ({timeout})ms for no response or not working StartListen ({request_str})");
                        jsonRet = new JObject();
                        jsonRet.Add("stat", "fail");
                        jsonRet.Add("message", "NoResponse");
                        jsonRet.Add("result", new JObject(){{"result", false}});
                        ret = false;
                    }
                    
                }
                else
                {
                    Error(LOG_TAG, "Error : SendMessageAsync Timeout (" + request_str + ")");
                    jsonRet = new JObject();
                    jsonRet.Add("stat", "fail");
                    jsonRet.Add("message", "Timeout");
                    jsonRet.Add("result", new JObject() { {"result", false } });
                    ret = false;
                }
            }
            catch (AggregateException ex)
            {
                failReason = "Occur InnerExceptions";
                foreach (var ine in ex.InnerExceptions)
                {
                    Error(LOG_TAG, $"exception : {ine.GetType()}, {ine.Message}");
                    if (ine is WebSocketException)
                    {
                        failReason = ine.Message;
                    }
                    else if(ine is ObjectDisposedException)
                    {
                        failReason = ine.Message;
                    }
                    else if (ine is NullReferenceException)
                    {
                        failReason = ine.Message;
                    }
                }
                
                jsonRet = new JObject();
                jsonRet.Add("stat", "fail");
                jsonRet.Add("message", failReason);
                
                jsonRet.Add("result", new JObject() { { "result", false } });
                ret = false;
            }
            catch (Exception err)
            {
                Error(LOG_TAG, $"exception : {err.GetType()}, {err.Message}");
                jsonRet = new JObject();
                jsonRet.Add("stat", "fail");
                jsonRet.Add("message", "exception");
                jsonRet.Add("result", new JObject() { { "result", false } });
                ret = false;
            }

             Info(LOG_TAG, $"WaitItems remove ({key}) key.");
            // Removed on every path, so a late reply for this key is passed by OnMessage to the
            // proxy as an unknown message.
            lock (WaitItems)
            {
                WaitItems.Remove(key);
            }

            Debug(LOG_TAG, "response to client : " + jsonRet.ToString());
            output = jsonRet.ToString();

            return ret;
        }

        /// <summary>
        /// Wait for connect to be in a WebSocketState.Open state
        /// (step 2.1 from https://tools.ietf.org/html/rfc6455#section-4.1)
        /// </summary>
        private async Task ConnectAsync(int port)
        {
            // Errors are logged and swallowed, and a port of 0 or less skips the attempt, so the
            // caller learns the outcome only from WebSocket.State.
            try
            {
                if (port > 0)
                {
                    string UriStr = "ws://localhost:";
                    UriStr += port.ToString();
                    Info(LOG_TAG, $"serverUri is " + UriStr);
                    Uri ServerUri = new Uri(UriStr);

                    

                    Info(LOG_TAG, "ConnectAsync");
                    await WebSocket.ConnectAsync(ServerUri, CancellationToken.None);
                    // Sets the Connected flag that SetDisconnect later checks.
                    OnConnect();

                }
                else
                {
                    Error(LOG_TAG, "Websocket ConnectAsync Port is null");
                }

            }
            catch (Exception err)
            {
                Error(LOG_TAG, $"Websocket ConnectAsync Exception {err.HResult} = {err.Message}");
            }
        }

        /// <summary>
        /// Runs on the thread pool for the life of a connection, reading whole text messages and
        /// handing each to OnMessage on this same thread. A slow OnMessage or proxy callback
        /// therefore delays all later replies.
        /// </summary>
        private async Task StartListen()
        {
            Info(LOG_TAG, "StartListen");
            var buffer = new byte[ReceiveChunkSize];

            try
            {
                while (WebSocket.State == WebSocketState.Open)
                {
                    var stringResult = new StringBuilder();
                    // Set at the start of each message so SetConnectAsync can see that the
                    // listener is live.
                    SetIsStartLitening(true);

                    WebSocketReceiveResult result;
                    do
                    {
                        // Each call fills at most 1024 bytes, and the inner loop appends decoded
                        // chunks until EndOfMessage. Example: a 2500-byte message may arrive as
                        // 1024, 1024 and 452 bytes.
                        result = await WebSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);

                        // A close frame from the server ends listening and triggers SetDisconnect,
                        // which closes this side and raises the close callback.
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            Error(LOG_TAG, "StartListen closed");
                            SetIsStartLitening(false);
                            SetDisconnect();
                            return;
                        }
                        else
                        {
                            var str = Encoding.UTF8.GetString(buffer, 0, result.Count);
                            stringResult.Append(str);
                        }
                    }
                    while (!result.EndOfMessage);

                    Debug(LOG_TAG, "OnMessage on Startlisten");
                    OnMessage(stringResult.ToString());
                }

                // Reached when the state leaves Open without a close frame; only the flag is
                // cleared here.
                SetIsStartLitening(false);
            }
            catch (Exception err)
            {
                // Any receive error, or an exception from OnMessage such as a JSON parse failure,
                // ends the loop and disconnects.
                Error(LOG_TAG, $"exception : {err.GetType()}, {err.Message}");
                SetIsStartLitening(false);
                SetDisconnect();
            }
        }

        /// <summary>
        /// Throws WebSocketException when the socket is not open; SendMessage sees it wrapped in an
        /// AggregateException from Wait.
        /// </summary>
        private async Task SendMessageAsyncInternal(string message)
        {
            if (WebSocket.State != WebSocketState.Open)
            {
                throw new WebSocketException("Connection is not open.");
            }

            await sendLock.WaitAsync();
            try
            {
                await WebSocket.SendAsync(
                    new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)),
                    WebSocketMessageType.Text,
                    true,
                    CancellationToken.None);
            }
            finally
            {
                sendLock.Release();
            }
        }

        /// <summary>
        /// Runs SendMessage on the thread pool, then invokes the caller's callback with the output
        /// string and user data. data must be a RequestAsyncData; otherwise the cast fails, and
        /// that error, like a callback exception, is only logged.
        /// </summary>
        internal async Task SendMessageAsync(object data)
        {
            try
            {
                Info(LOG_TAG, "SendMessageAsync start");
                RequestAsyncData AsyncData = (RequestAsyncData)data;
                string output = "";

                Task<bool> WaitAsyncTask = Task.Run<bool>(()=>this.SendMessage(AsyncData.RequestType, AsyncData.Request, out output));

                await WaitAsyncTask;

                if (AsyncData.Callback != null)
                {
                    Info(LOG_TAG, "call callback");
                    AsyncData.Callback(output, AsyncData.UserData);
                }
                Info(LOG_TAG, "SendMessageAsync end ");

            }
            catch (Exception err)
            {
                Error(LOG_TAG, $"exception : {err.GetType()}, {err.Message}");
            }
        }

        /// <summary>
        /// Read by SetConnectAsync on the caller's thread while StartListen writes it, hence the
        /// lock.
        /// </summary>
        internal bool IsStartLitening()
        {
            bool ret = false;
            lock (ThisLockForStartLiten)
            {
                ret = StartLitening;
            }
            return ret;
        }

        private void SetIsStartLitening(bool startLitening)
        {
            lock (ThisLockForStartLiten)
            {
                StartLitening = startLitening;
            }
        }

        /// <summary>
        /// Reflects OnConnect and OnDisconnect, not the socket's own state.
        /// </summary>
        internal bool IsConnected()
        {
            bool ret = false;
            lock (ThisLock)
            {
                ret = Connected;
            }
            return ret;
        }

        private void SetIsConnected(bool connected)
        {
            lock (ThisLock)
            {
                Connected = connected;
            }
        }

        /********* for internal use *********/
        private void OnConnect()
        {
            Info(LOG_TAG, "OnConnect");
            SetIsConnected(true);
        }

        /// <summary>
        /// Raised only after registration succeeds, so the proxy's open callback means the socket
        /// is ready for requests.
        /// </summary>
        private void OnHandShakingDone()
        {
            Info(LOG_TAG, "OnHandShakingDone");
            
            if(Proxy != null)
                Proxy.CallInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnOpen, "open");
        }

        private void OnDisconnect()
        {
            //we are setting the connected to false for all cases. Otherwise, we are keep sending messages
            Info(LOG_TAG, "OnDisConnect");
            SetIsConnected(false);

            if (Proxy != null)
                Proxy.CallInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnClose, "close");
        }

        /// <summary>
        /// Replies carrying the uniqueKey of a pending request are stored in its WaitItem and
        /// signalled. Everything else, including replies whose request already timed out, goes to
        /// the proxy as a message callback. JObject.Parse throws on text that is not a JSON object,
        /// and the exception reaches StartListen.
        /// </summary>
        private void OnMessage(string response)
        {
            Info(LOG_TAG, "OnMessage");
            Info(LOG_TAG, "response : " + response);

            if (response == null)
            {
                Error(LOG_TAG, "response is null");
            }
            else if (response.CompareTo("") == 0)
            {
                Error(LOG_TAG, "response is empty");
            }
            else
            {
                JObject respond = JObject.Parse(response);

                if (respond["uniqueKey"] != null)
                {
                    var key = respond["uniqueKey"];
                    var key_num = Convert.ToInt32(key);
                    Info(LOG_TAG, "key is : " + key_num.ToString());

                    WaitItem item = new WaitItem();

                    bool found;
                    lock (WaitItems)
                    {
                        found = WaitItems.TryGetValue(key_num, out item);
                    }
                    if (found)
                    {
                        int now = GetTimeInMs();
                        var diff = now - item.StartTick;
                        Info(LOG_TAG, "response of " + key + " Time elapsed : " + diff.ToString() + " ms");

                        // Ret is assigned before Set, so the waiter in SendMessage reads the reply
                        // after it wakes.
                        item.Ret = respond;

                        item.Responded.Set();

                        return;
                    }
                }

                if (Proxy != null)
                {
                    Info(LOG_TAG, "Unknown message");
                    Proxy.CallInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnMessage, response);
                }
            }

        }

        /// <summary>
        /// Raises the proxy's error callback with the text "error".
        /// </summary>
        private void OnError()
        {
            Error(LOG_TAG, "OnError");
           

            if (Proxy != null)
                Proxy.CallInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnError, "error");
        }

        /// <summary>
        /// Hashes "serviceName|secret|timeStamp" as UTF-8 with SHA-256 and returns 64 lowercase hex
        /// characters. The secret comes from PisaIPCProxySecureStorage; when Initialize fails, the
        /// fixed fallback string is hashed instead.
        /// </summary>
        internal static string GenerateToken(string serviceName, int timeStamp)
        {

            string Secret = "NotAValidSecret";
            PisaIPCProxySecureStorage secureStorage = new PisaIPCProxySecureStorage();
            if (secureStorage.Initialize())
            {
                Secret = secureStorage.GetSecretKey();
            }
            else
            {
                Error(LOG_TAG, "Secure Storage init fail.");
            }

            SHA256 mySHA256 = SHA256.Create();
            string SourceStr = serviceName + "|" + Secret + "|" + timeStamp.ToString();
            byte[] hash = mySHA256.ComputeHash(Encoding.UTF8.GetBytes(SourceStr));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // x2 writes each byte as two lowercase hex digits; for example, 10 becomes 0a.
                sb.Append(hash[i].ToString("x2"));
            }
            Info(LOG_TAG, "Hashed str generated");

            mySHA256.Dispose();

            return sb.ToString();
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC; Convert.ToInt32 rounds the fractional seconds
        /// to the nearest value rather than truncating.
        /// </summary>
        internal static int GetTimeStamp()
        {
            TimeSpan span = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            return Convert.ToInt32(span.TotalSeconds);
        }

        /// <summary>
        /// Milliseconds since the epoch, reduced modulo 1e9 so the value fits in an int. Example:
        /// 5,000,000,250 ms gives 250. Because the value wraps, it suits short differences such as
        /// the timing log in OnMessage.
        /// </summary>
        private static int GetTimeInMs()
        {
            TimeSpan span = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            int timestamp = (int)(span.TotalMilliseconds % 1e9);

            return timestamp;
        }
    }

}
