using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        public const string FIIPCConnection = "libfiipc-connection.so";
    }

    /// <summary>
    /// The IPC connection to the broadcast (live, TV Plus and thumbnail) service: a remote call sends
    /// a method name with its input as JSON text and gets the reply as JSON text; the service's
    /// events come to one callback, for the events subscribed to.
    /// </summary>
    internal static partial class FIIPCConnection_Bridge
    {
        [DllImport(Libraries.FIIPCConnection, EntryPoint = "FIIPCConnection_Call")]
        private static extern int Call(string method, string input, out string output);

        [DllImport(Libraries.FIIPCConnection, EntryPoint = "FIIPCConnection_SetCallbackFunction")]
        private static extern int SetCallbackFunction(EventHandleFunc callback);

        [DllImport(Libraries.FIIPCConnection, EntryPoint = "FIIPCConnection_AddMatchRule")]
        private static extern int AddMatchRule(int eventType);

        [DllImport(Libraries.FIIPCConnection, EntryPoint = "FIIPCConnection_RemoveMatchRule")]
        private static extern int RemoveMatchRule(int eventType);

        internal static bool RemoteCall(string method, JObject input, out JObject output)
        {
            output = null;
            string reply;
            if (!RemoteCall(method, input.ToString(Formatting.None), out reply))
            {
                return false;
            }
            try
            {
                output = JObject.Parse(reply);
                return true;
            }
            catch (JsonReaderException e)
            {
                Tizen.Log.Error("Hybridcast", method + " reply is no JSON object: " + e.Message);
                return false;
            }
        }

        internal static bool RemoteCall(string method, string input, out string output)
        {
            int ret = Call(method, input, out output);
            if (ret != 0)
            {
                Tizen.Log.Error("Hybridcast", method + " failed: " + ret);
                output = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// A text reply holds the same JSON object as the others; its "ret" is the answer.
        /// </summary>
        internal static bool ParseReturnValue(string returnValue)
        {
            JObject reply;
            try
            {
                reply = JObject.Parse(returnValue);
            }
            catch (JsonReaderException)
            {
                return false;
            }
            return reply.Value<bool?>("ret") == true;
        }

        /// <summary>
        /// The caller keeps the handler alive while the native side holds its pointer.
        /// </summary>
        internal static void RegisterSliveCallBack(EventHandleFunc handler)
        {
            SetCallbackFunction(handler);
        }

        internal static void SubscribeSliveEvent(int eventType)
        {
            AddMatchRule(eventType);
        }

        internal static void UnSubsribeSliveEvent(int eventType)
        {
            RemoveMatchRule(eventType);
        }
    }
}
