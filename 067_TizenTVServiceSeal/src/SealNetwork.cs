/*
 * Exposes the TV's network queries and settings as static calls, each forwarded over a shared
 * websocket connection. Every public method first runs init(), which registers NetworkCallback
 * with WebsocketConnection once. It then builds a CommandObject with module "Network" and a
 * function name, and sends it with SendSync. The reply comes back as the raw string or converted
 * by CommonFunc.ParseToBool or ParseToInt. Pushed events go the other way: NetworkCallback looks
 * up the event's "req" name in NetworkCBList and hands the parsed boolean to the stored delegate.
 * The registration flag and the delegate table are static, so all callers share them.
 */
using System;
using System.Collections.Generic;
using Tizen;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealNetwork
    {
        //Event CB
        public delegate void CallbackDelegate(bool InValue);

        /// <summary>
        /// Set by the first init() so the websocket callback is registered only once per process,
        /// however many calls follow.
        /// </summary>
        private static bool bRegistered = false;
        /// <summary>
        /// Maps an event's "req" name to the one delegate to run for it; only
        /// SetNetworkConnectionListener adds entries, under the key "RegisterCallback".
        /// </summary>
        private static Dictionary<string, CallbackDelegate> NetworkCBList = new Dictionary<string, CallbackDelegate>();
        /// <summary>
        /// Called at the start of every public method so NetworkCallback is in place before any
        /// command is sent; later calls do nothing because bRegistered is already true.
        /// </summary>
        private static void init()
        {
            if (false == bRegistered)
            {
                SealLogger.D("SealNetwork - register callback!\n");
                Tizen.TV.Service.Seal.WebsocketConnection.SetCallback("NetworkCallback", NetworkCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// Registered with WebsocketConnection under the name "NetworkCallback". Events whose "req"
        /// has no stored delegate are logged and dropped, and the returned string is always empty.
        /// </summary>
        private static string NetworkCallback(JsonData RetValue)
        {
            string req = RetValue["req"].ToString();
            SealLogger.E("SealNetwork - NetworkCallback req = " + req);

            if (NetworkCBList.ContainsKey(req))
            {
                // bool.Parse accepts "true" or "false" in any letter case, so both "true" and
                // "True" give true; any other text throws FormatException before the delegate
                // runs.
                bool tempValue = bool.Parse(RetValue["rsp"].ToString());
                NetworkCBList[req](tempValue);
            }

            return "";
        }

		/// <summary>
		/// Keeps one delegate per event type: a new registration replaces the earlier one rather
		/// than being added beside it.
		/// </summary>
		private static void AddEventListener(string eventType, CallbackDelegate cb)
		{
			SealLogger.D("SealNetwork - AddEventListener eventType = " + eventType);
			if (NetworkCBList.ContainsKey(eventType))
			{
				NetworkCBList.Remove(eventType);
			}
			NetworkCBList[eventType] = cb;
		}

        /// <summary>
        /// Returns CommonFunc's boolean reading of the reply; unlike CheckNetworkStatus, exceptions
        /// from sending or parsing reach the caller.
        /// </summary>
        public static bool GetNetworkStatus()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("checkNetworkStatus");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetNetworkStatus =" + value);
            return CommonFunc.ParseToBool(value);
        }

		/// <summary>
		/// Sends the same checkNetworkStatus command as GetNetworkStatus, but any exception raised
		/// inside the try block is logged and reported as false instead of propagating.
		/// </summary>
		public static bool CheckNetworkStatus()
        {
			init();

            try
            {
				CommandObject command = new CommandObject();
				command.SetModule("Network");
				command.SetFunction("checkNetworkStatus");

				string value = WebsocketConnection.SendSync(command.GetCommand());
				SealLogger.D("SealNetwork GetNetworkStatus =" + value);
				// Exact "true" and "false" replies are decided here without a parse; any other
				// text, such as "True" or "1", is left to CommonFunc.ParseToBool.
				if (value == "true")
				{
					return true;
				}
				else if (value == "false")
				{
					return false;
				}	
				else
				{
					return CommonFunc.ParseToBool(value);
				}
			}
            catch(Exception e)
            {				
                SealLogger.E("SealNetwork - CheckNetworkStatus error = " + e);
                return false;
            }
        }

        /// <summary>
        /// Uses the "checkGateway" function; IsConnectedToGateway below sends a different function
        /// name, "isConnectedToGateway", with the same boolean conversion.
        /// </summary>
        public static bool CheckGateway()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("checkGateway");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork CheckGateway =" + value);
            return CommonFunc.ParseToBool(value);
        }

        public static bool CheckPhysicalConnection()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("checkPhysicalConnection");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork CheckPhysicalConnection =" + value);
            return CommonFunc.ParseToBool(value);
        }

        public static string GetWiFiAPName()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getWiFiAPName");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork getWiFiAPName =" + value);
            // The reply is returned exactly as received, with no parsing; the other string getters
            // in this class do the same.
            return value;
        }

        /// <summary>
        /// Sends the same RegisterCallback command as SetNetworkConnectionListener but stores no
        /// delegate. A later "RegisterCallback" event therefore reaches only a delegate that
        /// SetNetworkConnectionListener stored earlier. The returned string is the raw synchronous
        /// reply.
        /// </summary>
        public static string RegisterCallback()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("RegisterCallback");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork RegisterCallback =" + value);
            return value;
        }

        public static string GetActiveConnectionType()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getActiveConnectionType");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetActiveConnectionType =" + value);
            return value;
        }

        public static string GetIP()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getIP");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetIP =" + value);
            return value;
        }

        public static string GetMac()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getMac");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetMac =" + value);
            return value;
        }

        public static int GetIPMode()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getIPMode");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetIPMode =" + value);
            // The reply text is converted with CommonFunc.ParseToInt, as in the three WiFi getters
            // that return int.
            return CommonFunc.ParseToInt(value);
        }

        public static string GetDNS()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getDNS");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetDNS =" + value);
            return value;
        }

        public static string GetSecondaryDNS()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getSecondaryDNS");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetSecondaryDNS =" + value);
            return value;
        }

        public static string GetSubnetMask()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getSubnetMask");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetSubnetMask =" + value);
            return value;
        }

        public static string GetGateway()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getGateway");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetGateway =" + value);
            return value;
        }

        public static bool IsConnectedToGateway()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("isConnectedToGateway");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork IsConnectedToGateway =" + value);
            return CommonFunc.ParseToBool(value);
        }

        public static bool SetDHCPOption60Field(string vendorName)
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("setDHCPOption60Field");
            // The vendor name travels as the "vendorName" parameter; this is the only command in
            // the class that carries a parameter.
            command.AddParameters("vendorName", vendorName);

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork SetDHCPOption60Field =" + value);
            return CommonFunc.ParseToBool(value);
        }

        public static bool RemoveDHCPOption60Field()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("removeDHCPOption60Field");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork RemoveDHCPOption60Field =" + value);
            return CommonFunc.ParseToBool(value);
        }

        public static string GetCurrentDHCPOption60Field()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getCurrentDHCPOption60Field");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetCurrentDHCPOption60Field =" + value);
            return value;
        }

        /// <summary>
        /// Returns the raw reply text; despite the check-style name, no boolean conversion is
        /// applied.
        /// </summary>
        public static string CheckCurrentIPwith60Field()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("checkCurrentIPwith60Field");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork CheckCurrentIPwith60Field =" + value);
            return value;
        }

        public static string GetWiFiSsid()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getWiFiSsid");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetWiFiSsid =" + value);
            return value;
        }

        public static int GetWiFiSignalStrengthLevel()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getWiFiSignalStrengthLevel");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetWiFiSignalStrengthLevel =" + value);
            // The level arrives as text and is converted with CommonFunc.ParseToInt before being
            // returned.
            return CommonFunc.ParseToInt(value);
        }

        public static int GetWiFiSecurityMode()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getWiFiSecurityMode");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetWiFiSecurityMode =" + value);
            return CommonFunc.ParseToInt(value);
        }

        public static int GetWiFiEncryptionType()
        {
			init();

            CommandObject command = new CommandObject();
            command.SetModule("Network");
            command.SetFunction("getWiFiEncryptionType");

            string value = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealNetwork GetWiFiEncryptionType =" + value);
            return CommonFunc.ParseToInt(value);
        }

		/// <summary>
		/// Stores cb under "RegisterCallback" before sending the command, so an event pushed right
		/// after the send already finds it. Calling again replaces the previous cb. The synchronous
		/// reply is only logged, not returned.
		/// </summary>
		public static void SetNetworkConnectionListener(CallbackDelegate cb)
		{
			init();

			AddEventListener("RegisterCallback", cb);

			CommandObject command = new CommandObject();
			command.SetModule("Network");
			command.SetFunction("RegisterCallback");

			string value = WebsocketConnection.SendSync(command.GetCommand());
			SealLogger.D("SealNetwork SetNetworkConnectionListener =" + value);
		}
    }
}
