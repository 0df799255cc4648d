/*
 * Wraps a WebSocket connection to a runtime behind synchronous and asynchronous calls for
 * connecting, sending plain messages, bundles and function calls, and routes incoming events to
 * callbacks the app registers. Outbound calls wrap their payload in JSON and pass it to
 * PisaIPCProxyWebSocket with a request kind of "message", "bundle" or "method". Incoming events
 * arrive through CallInternalCallback. The three internal handlers registered in the constructor
 * forward open and close events to the matching user callback, and split messages between the
 * bundle callback and the user message callback. The callback tables are indexed by
 * PisaIPCProxyCallbackTypes values, and the constructor fills them with empty slots, so
 * registering only replaces what a slot holds.
 */
using System;
using System.Reflection;
using System.IO;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.Pisa.IPC
{
    // The publicly exposed methods should include SetConnect (Port), IsConnected, SetDisconnect, SendMessage, CallFunction, and RegisterUserCallback.
    public class PisaIPCProxy
    {
        /// <summary>
        /// These are defaults until PrintBuildInformation overwrites them with the numbers parsed
        /// from the assembly's informational version. They are static, so every instance shares and
        /// rewrites them.
        /// </summary>
        internal static int PisaIPCVersionMajor = 1;
        internal static int PisaIPCVersionMinor = 0;
        internal static int PisaIPCVersionBulid = 0;
        /// <summary>
        /// Each holder pairs a delegate with the caller's opaque data object, which is passed back
        /// unchanged as the second argument when the delegate is invoked.
        /// </summary>
        private class PisaIpcProxyUserCallbackClass
        {
            public PisaIPCProxyCallback Callback { get; set; }
            public Object Data { get; set; }
        };
        private class PisaIpcProxyBundleCallbackClass
        {
            public PisaIPCProxyBundleCallback Callback { get; set; }
            public Object Data { get; set; }
        };
        private class PisaIpcProxyInternalCallbackClass
        {
            public PisaIPCProxyInternalCallback Callback { get; set; }
            public Object Data { get; set; }
        };
        private PisaIpcProxyBundleCallbackClass BundleCallback;
        private PisaIPCProxyWebSocket WebSocketHandle = null;
        /// <summary>
        /// Both arrays have one slot per callback type below PisaIpcProxyCallbackMax. The
        /// constructor fills every slot with an empty holder, so the register and call methods can
        /// index without checking the holder for null.
        /// </summary>
        private PisaIpcProxyInternalCallbackClass[] InternalCallbacks = new PisaIpcProxyInternalCallbackClass[(int)PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackMax];
        private PisaIpcProxyUserCallbackClass[] UserCallbacks = new PisaIpcProxyUserCallbackClass[(int)PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackMax];
        public PisaIPCProxy()
        {
            PisaPrivilegeCheck checkPrivilege = new PisaPrivilegeCheck();
            // It displays the build version information.
            PrintBuildInformation();
            //Make PisaIpcProxyWebSocket object and initial
            WebSocketHandle = new PisaIPCProxyWebSocket(this);

            for (int i = 0; i < (int)PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackMax; i++)
            {
                InternalCallbacks[i] = new PisaIpcProxyInternalCallbackClass() { Callback = null, Data = null };
                UserCallbacks[i] = new PisaIpcProxyUserCallbackClass() { Callback = null, Data = null };
            }
            BundleCallback = new PisaIpcProxyBundleCallbackClass() { Callback = null, Data = null };

            // Registration writes into the slots created by the loop above, so it must come after
            // it. The proxy passes itself as data because the handlers are static and cast it back
            // to reach its user callbacks.
            RegisterInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnOpen, PisaIpcProxyCallbackOnOpen, this);
            RegisterInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnClose, PisaIpcProxyCallbackOnClose, this);
            RegisterInternalCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnMessage, PisaIpcProxyCallbackOnMessage, this);
        }
        /// <summary>
        /// Reads this assembly's informational version and extracts every run of digits, storing
        /// the first three as major, minor and build. It then logs the module path and its last
        /// write time. Any exception, such as a missing attribute (null from GetCustomAttribute),
        /// is logged and swallowed, so construction still continues.
        /// </summary>
        private void PrintBuildInformation()
        {
            try
            {
                string versionAttr = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
                string dllLoc = Assembly.GetExecutingAssembly().Location;
                DateTime lastWriteTime = new FileInfo(dllLoc).LastWriteTime;
                if (versionAttr != null)
                {
                    Regex regex = new Regex(@"([0-9]+)");
                    MatchCollection matchCollection = regex.Matches(versionAttr);
                    //Required Three Column. Major.Minor.Patch
                    if (matchCollection.Count != 3)
                    {
                        InternalLog.Error("PISA_DOT_NET_IPC", "Version is wrong : " + versionAttr);
                    }

                    PisaIPCVersionMajor = int.Parse(matchCollection[0].Value);
                    PisaIPCVersionMinor = int.Parse(matchCollection[1].Value);
                    PisaIPCVersionBulid = int.Parse(matchCollection[2].Value);

                    InternalLog.Error("PISA_DOT_NET_IPC", "Module: " + dllLoc);
                    InternalLog.Error("PISA_DOT_NET_IPC", $"Version : {PisaIPCVersionMajor}.{PisaIPCVersionMinor}.{PisaIPCVersionBulid} " + $"({lastWriteTime})");
                }
                else
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "Version is null, build has some errors.");
                }
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"Connected exception : {e.GetType()}, {e.Message}");
            }
        }
        /// <summary>
        /// Blocking form of SetConnectAsync that runs the socket connect on the thread pool and
        /// waits on Result, so the calling thread blocks until it finishes. Any failure, including
        /// the AggregateException that Result raises for a faulted task, is logged and reported as
        /// false.
        /// </summary>
        public bool SetConnect(int port, string appId)
        {
            try
            {
                return Task.Run(() => WebSocketHandle.SetConnectAsync(port, appId)).Result;
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"Connected exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Awaits the socket connect without blocking; exceptions from it are logged and turned
        /// into false.
        /// </summary>
        public async Task<bool> SetConnectAsync(int port, string appId)
        {
            try
            {
                return await WebSocketHandle.SetConnectAsync(port, appId);
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"Connected exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }
        public bool IsConnected()
        {
            return WebSocketHandle.IsConnected();
        }
        public void SetDisconnect()
        {
            WebSocketHandle.SetDisconnect();
        }

        /// <summary>
        /// Wraps the text as {"message": text} and sends it as a "message" request. The reply text
        /// from the socket is discarded and only the send result is returned; exceptions are logged
        /// and reported as false.
        /// </summary>
        public bool SendMessage(string message) // app to Runtime
        {
            try
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "SendMessage : " + message);
                if (WebSocketHandle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "WebSocketHandle is null ");
                    return false;
                }

                JObject param = new JObject();
                param.Add("message", message);
                string result;
                return WebSocketHandle.SendMessage("message", param, out result);
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"SendMessage Fail Exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Sends the bundle's JSON as a "bundle" request and discards the reply. Returns false for
        /// a null bundle, a missing socket or any exception.
        /// </summary>
        public bool SendBundle(PisaIPCBundle Bundle)
        {
            try
            {
                if (Bundle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handle is null ");
                    return false;
                }
                InternalLog.Info("PISA_DOT_NET_IPC", "SendBundle : " + Bundle.GetJson());
                if (WebSocketHandle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "WebSocketHandle is null ");
                    return false;
                }

                return WebSocketHandle.SendMessage("bundle", Bundle.GetJson(), out _);
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"SendBundle Fail Exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Sends the function spec's JSON as a "method" request and hands back the reply through
        /// result. result starts as an empty string, so every early return and exception leaves it
        /// empty. The argument is typed object and cast to PisaIPCFunc, so any other type throws
        /// InvalidCastException, which the catch turns into false.
        /// </summary>
        public bool CallFunction(object pIpcFunc, out string result)
        {
            result = "";
            try
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "CallFunction");
                if (pIpcFunc == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handle is null ");
                    return false;
                }

                PisaIPCFunc func = (PisaIPCFunc)pIpcFunc;

                if (WebSocketHandle == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "WebSocketHandle is null ");
                    return false;
                }

                return WebSocketHandle.SendMessage("method", func.GetJson(), out result);
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"CallFunction Fail Exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Runs CallFunction and stores its success flag in the PisaIPCFuncResult, then parses the
        /// reply and stores its "result" object as that result's parameters. The return value is
        /// the stored success flag; any parsing failure returns false from the catch.
        /// </summary>
        public bool CallFunctionResult(object funcSpec, object result)
        {
            try
            {
                if (result == null || funcSpec == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handle is null");
                    return false;
                }
                PisaIPCFuncResult funcResult = (PisaIPCFuncResult)result;
                funcResult.SetResult(CallFunction(funcSpec, out string resp));
                // When CallFunction failed, resp is empty and parsing it throws, so control goes
                // to the catch and false is returned after SetResult has already recorded false.
                JObject jResp = JObject.Parse(resp);
                if (jResp["result"] == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "result response is null");
                    return false;
                }
                JToken respResultToken = jResp["result"];
                // The token is re-parsed from its text, so a "result" that is not a JSON object,
                // such as a string or number, throws here and the method returns false.
                JObject jRes = JObject.Parse(respResultToken.ToString());
                funcResult.SetJsonParam(jRes);
                InternalLog.Debug("PISA_DOT_NET_IPC", "result : " + funcResult.GetParamJson().ToString());
                return funcResult.GetResult();
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"CallFunctionResult Fail Exception : {e.GetType()}, {e.Message}");
                return false;
            }
        }
        /// <summary>
        /// Queues a "method" request carrying the callback and its data through SendMessageAsync,
        /// then returns without waiting. Nothing is returned, so failures here are reported only in
        /// the log.
        /// </summary>
        public void CallFunctionAsync(PisaIPCFunc pIpcFunc, PisaIPCProxyCallback callback, Object data)
        {
            try
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "CallFunctionAsync start");
                if (pIpcFunc == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handle is null ");
                    return;
                }

                var asyncData = new RequestAsyncData("method", pIpcFunc.GetJson(), callback, data);
                WebSocketHandle.SendMessageAsync(asyncData);

                InternalLog.Info("PISA_DOT_NET_IPC", "CallFunctionAsync end");
            }
            catch (Exception e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"CallFunctionAsync Fail Exception : {e.GetType()}, {e.Message}");
            }
        }

        /// <summary>
        /// The enum value is used directly as the index, so a value outside 0 to
        /// PisaIpcProxyCallbackMax minus one throws IndexOutOfRangeException. A later registration
        /// for the same type replaces the earlier one.
        /// </summary>
        internal void RegisterInternalCallback(PisaIPCProxyCallbackTypes callbackType, PisaIPCProxyInternalCallback callback, Object data)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "RegisterInternalCallback" + (int)callbackType);
            InternalCallbacks[(int)callbackType].Callback = callback;
            InternalCallbacks[(int)callbackType].Data = data;
        }
        internal void UnregisterInternalCallback(PisaIPCProxyCallbackTypes callbackType)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "UnregisterInternalCallback" + (int)callbackType);
            InternalCallbacks[(int)callbackType].Callback = null;
            InternalCallbacks[(int)callbackType].Data = null;
        }

        /// <summary>
        /// There is one slot per type, and registering again replaces the previous callback and
        /// data. The internal handlers below read the OnOpen, OnClose and OnMessage slots, so these
        /// registrations are how an app receives connection and message events.
        /// </summary>
        public void RegisterUserCallback(PisaIPCProxyCallbackTypes callbackType, PisaIPCProxyCallback callback, Object data) // If user app has callback functions
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "RegisterUserCallback" + (int)callbackType);
            UserCallbacks[(int)callbackType].Callback = callback;
            UserCallbacks[(int)callbackType].Data = data;
        }
        public void UnregisterUserCallback(PisaIPCProxyCallbackTypes callbackType)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "UnregisterUserCallback" + (int)callbackType);
            UserCallbacks[(int)callbackType].Callback = null;
            UserCallbacks[(int)callbackType].Data = null;
        }
        /// <summary>
        /// Only one bundle callback exists: a new registration replaces the old one, and
        /// unregistering clears both the delegate and the data.
        /// </summary>
        public void RegisterBundleCallback(PisaIPCProxyBundleCallback callback, Object data) // If user app has callback functions
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "RegisterBundleCallback");
            BundleCallback.Callback = callback;
            BundleCallback.Data = data;
        }
        public void UnregisterBundleCallback()
        {
            BundleCallback.Callback = null;
            BundleCallback.Data = null;
        }

        /// <summary>
        /// Invokes the internal handler for the type with its stored data and returns true, or logs
        /// and returns false when the slot is empty. Exceptions from the handler are not caught
        /// here.
        /// </summary>
        internal bool CallInternalCallback(PisaIPCProxyCallbackTypes callbackType, string str)
        {
            int type = (int)callbackType;
            if (InternalCallbacks[type].Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "type(" + type + ") callback not registered ");
                return false;
            }

            InternalCallbacks[type].Callback(str, InternalCallbacks[type].Data);
            return true;
        }
        /// <summary>
        /// Same lookup as CallInternalCallback, but against the app's callbacks; an empty slot is
        /// logged and gives false.
        /// </summary>
        internal bool CallUserCallback(PisaIPCProxyCallbackTypes callbackType, string str)
        {
            int type = (int)callbackType;
            if (UserCallbacks[type].Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "type(" + type + ") callback not registered ");
                return false;
            }

            UserCallbacks[type].Callback(str, UserCallbacks[type].Data);
            return true;
        }

        /// <summary>
        /// Wraps the received JSON in a new PisaIPCBundle before handing it to the app callback.
        /// Returns false without building the bundle when no callback is registered.
        /// </summary>
        internal bool CallBundleCallback(JObject param)
        {
            if (BundleCallback.Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "BundleCallback not registered ");
                return false;
            }
            PisaIPCBundle bundle = new PisaIPCBundle();
            bundle.SetJsonParam(param);

            BundleCallback.Callback(bundle, BundleCallback.Data);
            return true;
        }

        /// <summary>
        /// Forwards the open event text to the user's OnOpen callback. data must be the proxy, as
        /// registered in the constructor, since it is cast without a check.
        /// </summary>
        private static void PisaIpcProxyCallbackOnOpen(string str, Object data)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "PisaIpcProxyCallbackOnOpen");
            PisaIPCProxy pisaProxy = (PisaIPCProxy)data;
            int type = (int)PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnOpen;
            if (pisaProxy.UserCallbacks[type].Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "type(" + type + ") callback not registered ");
                return;
            }

            pisaProxy.UserCallbacks[type].Callback(str, pisaProxy.UserCallbacks[type].Data);
        }
        /// <summary>
        /// Forwards the close event text to the user's OnClose callback, with the same cast of data
        /// to the proxy.
        /// </summary>
        private static void PisaIpcProxyCallbackOnClose(string str, Object data)
        {
            InternalLog.Info("PISA_DOT_NET_IPC", "PisaIpcProxyCallbackOnClose");
            PisaIPCProxy pisaProxy = (PisaIPCProxy)data;
            int type = (int)PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnClose;
            if (pisaProxy.UserCallbacks[type].Callback == null)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", "type(" + type + ") callback not registered ");
                return;
            }

            pisaProxy.UserCallbacks[type].Callback(str, pisaProxy.UserCallbacks[type].Data);
        }
        /// <summary>
        /// Parses the incoming text as JSON with "request_type" and "request" keys. When
        /// request_type is "bundle", request.bundle goes to the bundle callback; any other type
        /// passes request.message as a string to the user OnMessage callback. For example,
        /// {"request_type":"message","request":{"message":"hi"}} delivers "hi".
        /// </summary>
        private static void PisaIpcProxyCallbackOnMessage(string str, Object data)
        {

            try
            {
                InternalLog.Info("PISA_DOT_NET_IPC", "PisaIpcProxyCallbackOnMessage");
                PisaIPCProxy pisaProxy = (PisaIPCProxy)data;                
                // A null data casts to null without throwing, so this check is reached for it.
                if (pisaProxy == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "handler is null");
                    return;
                }

                InternalLog.Info("PISA_DOT_NET_IPC", str);
                // Only NullReferenceException is caught below, which is what a missing "bundle" or
                // "message" key inside "request" produces. Other exceptions, such as one from
                // parsing malformed text here, reach the caller of this handler.
                JObject aJson = JObject.Parse(str);
                if (aJson["request_type"] == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "parameter is null");
                    return;
                }
                if (aJson["request"] == null)
                {
                    InternalLog.Error("PISA_DOT_NET_IPC", "parameter is null");
                    return;
                }

                // Only the exact text "bundle" selects the bundle path; every other request_type,
                // including unknown ones, is treated as a plain message.
                if (aJson["request_type"].ToString().CompareTo(@"bundle") == 0)
                {
                    JObject param = aJson["request"]["bundle"].ToObject<JObject>();
                    if (param != null)
                    {
                        pisaProxy.CallBundleCallback(param);
                    }
                }
                else
                {
                    string param = aJson["request"]["message"].ToObject<string>();
                    if (param != null)
                    {
                        pisaProxy.CallUserCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnMessage, param);
                    }
                }
            }
            catch (NullReferenceException e)
            {
                InternalLog.Error("PISA_DOT_NET_IPC", $"errer detected : {e.Message}");
            }
        }
    }
}
