/*
 * Sends REST requests by filling one shared static JSON template, JOSendMsg, and handing its text
 * to WebsocketConnection.SendAsync. Responses arrive later through RestCallback. Setters change
 * fields of the template, and each Send stamps the module, function, URL, method and a fresh reqId
 * before serializing the whole template. Callbacks are keyed by request URL, so a later Send to
 * the same URL replaces the earlier callback. Values set on the template stay for later sends
 * until the Clear methods reset them, and all of this state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Seal
{
	public class SealRest
	{
        /// <summary>
        /// Every Send serializes this whole object, so anything set earlier and not cleared goes
        /// out with the next request.
        /// </summary>
        static LitJson.JsonData JOSendMsg = new LitJson.JsonData();
        /// <summary>
        /// Accumulates the query string across SetParam calls; only ClearParam empties it.
        /// </summary>
        static string strUrlParam = "";

        static bool bRegistered = false;

        public delegate void CallbackDelegate(LitJson.JsonData InValue);
        public delegate void CallbackDelegateString(string InValue);

        /// <summary>
        /// Both lists are keyed by request URL. RestCallback checks this list first, so if a URL is
        /// in both, only the JsonData callback runs.
        /// </summary>
        static Dictionary<string, SealRest.CallbackDelegate> RestCBList = new Dictionary<string, CallbackDelegate>();
        static Dictionary<string, SealRest.CallbackDelegateString> RestStringCBList = new Dictionary<string, CallbackDelegateString>();

        /// <summary>
        /// The static constructor builds the template before any member is used, so setters called
        /// before init or the first Send are kept.
        /// </summary>
        static SealRest()
        {
            initSendMsg();
        }

        private static void initSendMsg()
        {
            JOSendMsg["module"] = "";
            JOSendMsg["func"] = "";
            JOSendMsg["params"] = new LitJson.JsonData();
            JOSendMsg["params"]["retry"] = 0;
            JOSendMsg["params"]["interval"] = 0;
            JOSendMsg["params"]["body"] = "";
            JOSendMsg["params"]["param"] = "";
            JOSendMsg["params"]["headerList"] = new LitJson.JsonData();
            // Typing headerList as an array makes it serialize as an empty list when no headers
            // are set and lets Add append entries.
            JOSendMsg["params"]["headerList"].SetJsonType(LitJson.JsonType.Array);
            JOSendMsg["params"]["smartHdParam"] = new LitJson.JsonData();
            JOSendMsg["params"]["smartHdParam"]["isUse"] = true;
            JOSendMsg["params"]["smartHdParam"]["isPSID"] = false;
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = new LitJson.JsonData();
            JOSendMsg["params"]["reqId"] = "";
            JOSendMsg["params"]["requrl"] = "";
            JOSendMsg["params"]["Method"] = "";
            JOSendMsg["params"]["strReqUrlKey"] = "";
        }

        public static void init()
        {
            if (!bRegistered)
            {
                SealLogger.D("SealRest - register callback!\n");
                WebsocketConnection.SetCallback("RestResponse", RestCallback);
                bRegistered = true;
            }			
        }

		/// <summary>
		/// Unescapes repeatedly until the text stops changing, so doubly encoded input is fully
		/// decoded. For example, "%2541" becomes "%41" and then "A", and the next pass changes
		/// nothing.
		/// </summary>
		private static string DecodeUrlString(string url)
		{
			string newUrl;
            while ((newUrl = Uri.UnescapeDataString(url)) != url)
                url = newUrl;
            return newUrl;
		}
        private static string RestCallback(LitJson.JsonData RetValue)
        {
            // The response is matched by requrl, not by reqId. Entries are not removed here, so a
            // URL's callback also receives any later response for that URL.
            string reqURLString = RetValue["rsp"]["requrl"].ToString();
            SealLogger.E("SealRest - RestCallback reqURL = " + reqURLString);

            if (RestCBList.ContainsKey(reqURLString))
            {
                SealLogger.D("SealRest - will invoke the CB that app set");
                LitJson.JsonData data = RetValue["rsp"];
                RestCBList[reqURLString].Invoke(data);
            }
            else if (RestStringCBList.ContainsKey(reqURLString))
            {
                SealLogger.D("SealRest - will invoke the CB that app set");
                // The string callback receives the whole rsp object as JSON text after URL
                // decoding.
                string data = RetValue["rsp"].ToString();
				string decodeString = DecodeUrlString(data);
				RestStringCBList[reqURLString].Invoke(decodeString);
            }

            return "";
        }

        /// <summary>
        /// @brief set and get info about time out and retry.
        /// @param interval  1, interval(millisecond) to retry request, It must be rounded in seconds. Eg. (2000->2s(invalid), 2300->2s(valid))
        /// @param retry  1, The count that the rest server is retried when receiving timeout without http status code .
        /// </summary>
        /// <param name="interval">Value to set time interval in milliseconds</param>
        /// <param name="retry">Value to set retry count</param>
        public static void SetTimeout(int interval, int retry)
        {
            // Interval is stored in whole seconds by integer division: 2300 gives 2 and 999 gives
            // 0.
            JOSendMsg["params"]["retry"] = retry;
            JOSendMsg["params"]["interval"] = (interval / 1000);
        }

        /// <summary>
        /// @brief set info about smart tv mattibute.
        /// <param name="isUse" >Smart HD parameter(Optional).Choose whether to follow the smart HD guidline.</param>
        /// <param name="isPSID">1 : X-CLIENT-PSID, 0: X-CLIENT-UUID </param>
        /// <param name="clientVersion">{"0.0.1"}</param>
        /// </summary>
        public static void SetSmartTVHeader(bool isUse, bool isPSID, string clientVersion)
        {
            JOSendMsg["params"]["smartHdParam"]["isUse"] = isUse;
            JOSendMsg["params"]["smartHdParam"]["isPSID"] = isPSID;
            // Replaces the empty JsonData placeholder with a plain string value.
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = clientVersion;
        }

        /// <summary>
        /// @brief set/clear info. key:valu, , eg. {"User-Agent: ", "Tizen4.0"}
        /// </summary>
        public static void SetHeader(string key, string value)
        {
            // A header is stored as one "key: value" string; SetHeader("User-Agent", "Tizen4.0")
            // gives "User-Agent: Tizen4.0". Headers accumulate, and a repeated key is appended
            // again.
            string val = key + ": " + value;

            if (JOSendMsg["params"]["headerList"].Count > 0)
            {
                JOSendMsg["params"]["headerList"].Add(val);
            }
            else
            {
                JOSendMsg["params"]["headerList"].Add(val);
            }
        }

        /// <summary>
        /// A helper function to clear values of headers.
        /// </summary>
        public static void ClearHeader()
        {
            // Only this method empties the header list; ClearParam leaves headers in place.
            if (JOSendMsg["params"]["headerList"].Count > 0)
            {
                JOSendMsg["params"]["headerList"].Clear();
            }
        }

        /// <summary>
        /// @brief set/clear info about body.
        /// </summary>
        public static void SetBody(string value)
        {
            JOSendMsg["params"]["body"] = value;
        }

        /// <summary>
        /// A helper function to clear the body.
        /// </summary>
        public static void ClearBody()
        {
            JOSendMsg["params"]["body"] = "";
        }

        /// <summary>
        /// @brief set/clear info about url parameter
        /// </summary>
        public static void SetParam(string key, string value)
        {
            // "&" goes only between pairs, and only the value is escaped. SetParam("q", "a b")
            // then SetParam("n", "1") gives "q=a%20b&n=1".
            if (strUrlParam.Length > 0)
            {
                strUrlParam += "&";
            }
            strUrlParam += key;
            strUrlParam += "=";
            strUrlParam += Uri.EscapeDataString(value);
            JOSendMsg["params"]["param"] = strUrlParam;
        }

        public static void SetReqUrlKey(string strKey)
        {
            JOSendMsg["params"]["strReqUrlKey"] = strKey;
        }

        /// <summary>
        /// A helper function to clear values of url parameters
        /// </summary>
        public static void ClearParam()
        {
            // Resets the URL parameters and also the module, function, body, URL, method, reqId,
            // smart HD values and request key. Headers, retry and interval are kept, and
            // clientVersion becomes an empty string rather than a JsonData.
            strUrlParam = "";
            JOSendMsg["module"] = "";
            JOSendMsg["func"] = "";
            JOSendMsg["params"]["param"] = "";
	        JOSendMsg["params"]["body"] = "";
	        JOSendMsg["params"]["requrl"] = "";
	        JOSendMsg["params"]["Method"] = "";
	        JOSendMsg["params"]["reqId"] = "";
	        
	        JOSendMsg["params"]["smartHdParam"]["isUse"] = true;
	        JOSendMsg["params"]["smartHdParam"]["isPSID"] = false;
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = "";
	        JOSendMsg["params"]["strReqUrlKey"] = "";
        }

        public static string Send(string reqURL, string method, CallbackDelegate CbFunc)
        {
		    // Registers the response callback on first use; the template is built once when the
		    // class is first used, so setters called before the first Send or init are kept.
		    init();
		    // Any earlier callback for this URL is replaced, so a response to an earlier request
		    // to the same URL reaches the new callback.
		    if (RestCBList.ContainsKey(reqURL))
            {
                RestCBList.Remove(reqURL);
            }

            RestCBList[reqURL] = CbFunc;
            JOSendMsg["module"] = "REST";
            JOSendMsg["func"] = "send";
            JOSendMsg["params"]["requrl"] = reqURL;
            JOSendMsg["params"]["Method"] = method;
            DateTime epochStart = System.DateTime.Now;
            epochStart = epochStart.ToUniversalTime();
            // Subtracting 621355968000000000, the tick count of the Unix epoch, and dividing by
            // 10000 turns 100 ns ticks into milliseconds since 1970 UTC.
            long cur_time = (epochStart.Ticks - 621355968000000000) / 10000;
            System.Random rnd = new System.Random();
            // Next(100, 999) yields 100 to 998, always three digits. With cur_time 5000 and
            // rnd_num 123, reqId is "5000123".
            Int32 rnd_num = rnd.Next(100, 999);
            string reqId = cur_time.ToString() + rnd_num.ToString();
            JOSendMsg["params"]["reqId"] = reqId;
            SealLogger.D("Send reqID = " + reqId);
            string strMessage = JOSendMsg.ToString();
            SealLogger.E("strMessage = " + strMessage);
            // SendAsync returns before any response, so the callback runs later from RestCallback.
            WebsocketConnection.SendAsync(strMessage);
            return reqId;
        }

        /// <summary>
        /// Same steps as the JsonData overload, but the callback goes in the string list and later
        /// gets decoded text.
        /// </summary>
        public static string Send(string reqURL, string method, CallbackDelegateString CbFunc)
        {
            init();
            if (RestStringCBList.ContainsKey(reqURL))
            {
                RestStringCBList.Remove(reqURL);
            }
            RestStringCBList[reqURL] = CbFunc;
            JOSendMsg["module"] = "REST";
            JOSendMsg["func"] = "send";
            JOSendMsg["params"]["requrl"] = reqURL;
            JOSendMsg["params"]["Method"] = method;
            DateTime epochStart = System.DateTime.Now;
            epochStart = epochStart.ToUniversalTime();
            long cur_time = (epochStart.Ticks - 621355968000000000) / 10000;
            System.Random rnd = new System.Random();
            Int32 rnd_num = rnd.Next(100, 999);
            string reqId = cur_time.ToString() + rnd_num.ToString();
            JOSendMsg["params"]["reqId"] = reqId;
            SealLogger.D("timestamp = " + reqId);
            string strMessage = JOSendMsg.ToString();
            SealLogger.E("strMessage = " + strMessage);
            WebsocketConnection.SendAsync(strMessage);
            return reqId;
        }

        /// <summary>
        /// Sends a separate command carrying only the reqId. The callback dictionaries are left
        /// untouched, so a response that still arrives for that URL reaches its callback.
        /// </summary>
        public static void cancel(string reqId)
        {
            Tizen.TV.Service.Seal.CommandObject oBJ = new Tizen.TV.Service.Seal.CommandObject();
            oBJ.SetModule("REST");
            oBJ.SetFunction("cancel");
            oBJ.AddParameters("reqid", reqId);
            WebsocketConnection.SendAsync(oBJ.GetCommand());
            SealLogger.D("SEAL_CS_TEST - cancel request : ");
        }

        /// <summary>
        /// @brief check payload
        /// </summary>
        public static string GetMsg()
        {
            // Returns the template as it stands now; after a Send it still holds that request's
            // module, function, URL and reqId until ClearParam.
            return JOSendMsg.ToString();
        }
    }
}
