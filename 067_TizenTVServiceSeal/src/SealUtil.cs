/*
 * Lets callers run remote timers from the "UTIL" module and receive a callback when a timer reply
 * arrives. init registers UtilCallback with WebsocketConnection once, guarded by bRegistered.
 * SetTimer stores the caller's delegate in UtilCBList under "setTimer" before sending.
 * UtilCallback later looks up the handler by the reply's rsp.req field and passes it rsp. Every
 * public method calls init first.
 */
using System.Collections.Generic;
using Tizen.TV.Service.Seal;
using Tizen.TV.Service;
using Tizen;


namespace Tizen.TV.Service.Seal
{
    public class SealUtil
    {
        private static bool bRegistered = false;
        public delegate void CallbackDelegate(LitJson.JsonData InValue);
        /// <summary>
        /// Holds one delegate per request name; a later registration for the same name replaces the
        /// earlier one.
        /// </summary>
        static Dictionary<string, CallbackDelegate> UtilCBList = new Dictionary<string, CallbackDelegate>();

        private static void init()
        {
            if (!bRegistered)
            {
                SealLogger.D("SealUtil - register callback!\n");
                WebsocketConnection.SetCallback("TimerCallback", UtilCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// Reads RetValue["rsp"]["req"] to choose the handler, so a reply whose req is "setTimer"
        /// reaches the delegate last given to SetTimer. Unknown names and null delegates are
        /// ignored, and an empty string is always returned.
        /// </summary>
        private static string UtilCallback(LitJson.JsonData RetValue)
        {
            string strReq = RetValue["rsp"]["req"].ToString();
            SealLogger.D("SealUtil - UtilCallback req = " + strReq);
            if (UtilCBList.ContainsKey(strReq))
            {
                LitJson.JsonData jsonRsp = RetValue["rsp"];
                if (UtilCBList[strReq] != null)
                {
                    UtilCBList[strReq](jsonRsp);
                }
            }
            return "";
        }

        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealUtil - AddEventListener eventType = " + eventType);
            if (UtilCBList.ContainsKey(eventType))
            {
                UtilCBList.Remove(eventType);
            }
            UtilCBList[eventType] = cb;
        }

        /// <summary>
        /// The delegate is stored before the command is sent, so it is in place for any callback
        /// that follows. Calling SetTimer again replaces the previous timer's callback, and the
        /// reply is returned as JSON via JsonHelper.
        /// </summary>
        public static LitJson.JsonData SetTimer(int type, int delay, CallbackDelegate cb)
        {
            init();
            AddEventListener("setTimer", cb);
            CommandObject command = new CommandObject();
            command.SetModule("UTIL");
            command.SetFunction("setTimer");
            command.AddParameters("type", type);
            command.AddParameters("delay", delay);
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealDmr setTimer result =" + result);

            return JsonHelper.ConvertJsonObject(result);
        }

        public static string StopTimer(int timerID)
        {
            init();
            CommandObject command = new CommandObject();
            command.SetModule("UTIL");
            command.SetFunction("stopTimer");
            command.AddParameters("type", timerID);
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealDmr stopTimer result =" + result);
            return result;
        }

        public static string GetSEALVersion()
        {
            init();
            CommandObject command = new CommandObject();
            command.SetModule("UTIL");
            command.SetFunction("getSEALVersion");
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealDmr getSEALVersion result =" + result);
            return result;

        }
    }

}
