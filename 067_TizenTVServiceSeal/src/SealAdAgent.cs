/*
 * Passes ad commands to the ADAgent module over the websocket and routes the replies back to the
 * caller. AdExecute first runs init, which registers ADCallback once under "ADAgentCallback". It
 * then stores the caller's callback under "adExecute" and sends the command without waiting. Each
 * reply reaches ADCallback, which looks up the callback by the reply's "req" and calls it with 998
 * and the payload, or with 999 and null. sendFlag is shared between the two: AdExecute sets it for
 * exec type "0", and every reply clears it.
 */
using LitJson;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Seal
{
    public class SealAdAgent
    {
        public const int AD_EXEC_REQUEST = 0;
        public const int AD_EXEC_CLICK = 1;
        public const int AD_EXEC_REPORT_IMPRESSION = 2;
        public const int AD_EXEC_REPORT_HOVER = 3;
        public const int AD_EXEC_REPORT_CLOSE = 4;
        public const int AD_EXEC_IS_AVAILABLE = 5;

        public const int ADAG_REQUEST_RESULT = 997;
        public const int ADAG_REQUEST_SUCESS = 998;
        public const int ADAG_REQUEST_FAILED = 999;

        public const int ADAG_EVENT_IS_AVAILABLE = 1000;
        public const int ADAG_EVENT_IS_UNAVAILABLE = 1001;
        public const int ADAG_EVENT_REQUEST_SUCESS = 1002;
        public const int ADAG_EVENT_REQUEST_FAIL = 1003;
        public const int ADAG_EVENT_REPORT_SUCESS = 1004;
        public const int ADAG_EVENT_REPORT_FAIL = 1005;
        public const int ADAG_EVENT_LAUNCH_SUCESS = 1006;
        public const int ADAG_EVENT_LAUNCH_FAIL = 1007;
        public const int ADAG_EVENT_THUMBNAIL_SUCESS = 1008;
        public const int ADAG_EVENT_THUMBNAIL_FAIL = 1009;

        public delegate void CallbackDelegate(int responseEvent, JsonData InValue);
        /// <summary>
        /// Set only by AdExecute for exec type "0" and cleared by each ADCallback; it decides only
        /// whether ADCallback checks for the key before the lookup.
        /// </summary>
        private static bool sendFlag = false;
        private static bool bRegistered = false;
        /// <summary>
        /// Maps a reply's "req" name to the caller's callback; AdExecute writes only the
        /// "adExecute" key.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> ADCBList = new Dictionary<string, CallbackDelegate>();
        /// <summary>
        /// Runs at the start of AdExecute, so the reply handler is registered before the first
        /// command goes out.
        /// </summary>
        private static void init()
        {
            if (!bRegistered)
            {
                SealLogger.E("SealAdAgent - register callback!\n");
                WebsocketConnection.SetCallback("ADAgentCallback", ADCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// A reply {"req":"adExecute","rsp":{...}} calls the stored callback with 998 and rsp, and
        /// an rsp of "error" gives 999 with null. With the flag set, a req that has no callback is
        /// skipped.
        /// </summary>
        private static string ADCallback(JsonData RetValue)
        {
            string req = RetValue["req"].ToString();
            SealLogger.E("SealAdagent - ADCallback req = " + req);
            if (sendFlag == true)
            {
                SealLogger.D("sendFlag is true");
                // The flag is cleared whether or not a callback matches, so only the first reply
                // after a type "0" request takes this branch.
                sendFlag = false;
                if (ADCBList.ContainsKey(req))
                {
                    if (RetValue["rsp"].ToString() == "error")
                    {
                        SealLogger.D("error in");
                        ADCBList[req].Invoke(ADAG_REQUEST_FAILED, null);
                    }
                    else
                    {
                        SealLogger.D("success in");
                        ADCBList[req].Invoke(ADAG_REQUEST_SUCESS, RetValue["rsp"]);
                    }
                }
            }
            else
            {
                // With the flag clear, the callback gets ADAG_REQUEST_FAILED when rsp is "error", and
                // ADAG_REQUEST_SUCESS with rsp otherwise. The
                // lookup has no ContainsKey check, so an unregistered req throws
                // KeyNotFoundException.
                SealLogger.D("sendFlag is false.");
                sendFlag = false;
                if (RetValue["rsp"].ToString() == "error")
                {
                    ADCBList[req].Invoke(ADAG_REQUEST_FAILED, null);
                }
                else
                {
                    ADCBList[req].Invoke(ADAG_REQUEST_SUCESS, RetValue["rsp"]);
                }
            }
            return "";
        }

        public static void AdExecute(string strADData, CallbackDelegate CbFunc)
        {
            init();
            // The data is parsed here to read the exec type and parsed again by SetParameters;
            // malformed JSON throws before anything is sent.
            JsonData lADdata = JsonMapper.ToObject(strADData);
            // Only a "0" exec type (AD_EXEC_REQUEST) changes the flag, and it sets it.
            if (lADdata != null && lADdata.ContainsKey("param_exec_type") == true && lADdata["param_exec_type"] != null && lADdata["param_exec_type"].ToString().Equals("0"))
            {
                SealLogger.D("param_exec_type is 0");
                if (sendFlag == true)
                {
                    SealLogger.D("sendFlag is true !!!");
                    sendFlag = true;
                }
                else
                {
                    SealLogger.D("sendFlag is false !!! set flag true");
                    sendFlag = true;
                }
            }
            else
            {
                SealLogger.D("param_exec_type is not 0");
            }
            if (ADCBList.ContainsKey("adExecute"))
            {
                ADCBList.Remove("adExecute");
            }
            // Replaces any earlier callback, so only the latest caller gets replies.
            ADCBList["adExecute"] = CbFunc;
            CommandObject command = new CommandObject();
            command.SetModule("ADAgent");
            command.SetFunction("adExecute");
            command.SetParameters(strADData);
            // No completion handler is passed; the result comes back through ADCallback.
            WebsocketConnection.SendAsync(command.GetCommand(), null);
        }

        /// <summary>
        /// Sends adFinalize with empty params and leaves the stored callback and the registration
        /// as they are.
        /// </summary>
        public static void AdFinalize()
        {
            SealLogger.D("AdAgent - AdFinalize()");
            CommandObject command = new CommandObject();
            command.SetModule("ADAgent");
            command.SetFunction("adFinalize");
            WebsocketConnection.SendAsync(command.GetCommand(), null);
        }
    }
}
