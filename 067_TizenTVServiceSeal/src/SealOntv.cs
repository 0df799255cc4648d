/*
 * Exposes static calls that each forward one request to a remote "Slive" module over the websocket
 * connection and return that module's reply string unchanged. Every method follows the same order:
 * log the call, build a new CommandObject with the module and a function name, attach the caller's
 * string under the key "param" when the method takes one, serialize it with GetCommand, pass it to
 * WebsocketConnection.SendSync, log the reply, and return it. No state is kept between calls, and
 * no reply is parsed or checked here, so callers must interpret the returned string themselves.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Seal
{
	/// Provides Ontv method
	public class SealOntv
	{
		/// Provides the way to get remote content config string.
		public static String GetRemoteContentConfig(string strParam)
		{
            SealLogger.D("SealOntv - getRemoteContentConfig", "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetRemoteContentConfig), 34);

            // A fresh CommandObject is built for each call, so the module, function and parameters
            // belong to this request only. They are all set before GetCommand turns the object
            // into the text that is sent.
            CommandObject comObj = new CommandObject();
            comObj.SetModule("Slive");
            comObj.SetFunction("getRemoteContentConfig");
            // strParam is forwarded as given under the key "param". Nothing here checks or
            // reshapes it, so any format the remote function expects must already be in the
            // string.
            comObj.AddParameters("param", strParam);

            // Whatever SendSync returns becomes this method's result with no conversion, so an
            // empty or error reply reaches the caller as is.
            string retVal = WebsocketConnection.SendSync(comObj.GetCommand());

            // The full reply is written to the debug log before it is returned.
            SealLogger.D("SealDevice - getRemoteContentConfig = " + retVal, "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetRemoteContentConfig), 41);

            // The raw reply string is returned without parsing.
            return retVal;
        }

        /// Provides the way to Full channel List.
		public static String GetFullChannelList(string strParam)
		{
            SealLogger.D("SealOntv - getFullChannelList", "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetFullChannelList), 47);

            CommandObject comObj = new CommandObject();
            comObj.SetModule("Slive");
            comObj.SetFunction("getFullChannelList");
            // This is the same request shape as GetRemoteContentConfig; only the function name
            // "getFullChannelList" differs. The remote side gets the caller's string under
            // "param".
            comObj.AddParameters("param", strParam);

            // The channel list comes back as one reply string, which is logged in full below and
            // returned.
            string retVal = WebsocketConnection.SendSync(comObj.GetCommand());

            SealLogger.D("SealDevice - getFullChannelList = " + retVal, "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetFullChannelList), 54);

            return retVal;
        }

        /// Provides the way to Tunable channel List.
		public static String GetTunableChannelList(string strParam)
		{
            SealLogger.D("SealOntv - getTunableChannelList", "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetTunableChannelList), 60);

            CommandObject comObj = new CommandObject();
            comObj.SetModule("Slive");
            comObj.SetFunction("getTunableChannelList");
            // Built like the other lookups, this request differs only in the function name
            // "getTunableChannelList".
            comObj.AddParameters("param", strParam);

            string retVal = WebsocketConnection.SendSync(comObj.GetCommand());

            SealLogger.D("SealDevice - getTunableChannelList = " + retVal, "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetTunableChannelList), 67);

            return retVal;
        }

        /// Get Service ID From OnTVProvider And Service
		public static String GetServiceIdFromOnTVProviderAndService(string strParam)
		{
            SealLogger.D("SealOntv - getServiceIdFromOnTVProviderAndService", "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetServiceIdFromOnTVProviderAndService), 73);

            CommandObject comObj = new CommandObject();
            comObj.SetModule("Slive");
            comObj.SetFunction("getServiceIdFromOnTVProviderAndService");
            // The caller's string is the only input to this lookup, again sent under the key
            // "param".
            comObj.AddParameters("param", strParam);

            string retVal = WebsocketConnection.SendSync(comObj.GetCommand());

            SealLogger.D("SealDevice - getServiceIdFromOnTVProviderAndService = " + retVal, "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetServiceIdFromOnTVProviderAndService), 80);

            return retVal;
        }

        /// Get TCService Id By Program Source ID
		public static String GetTCServiceIdByProgramSourceID(string strParam)
		{
            SealLogger.D("SealOntv - getTCServiceIdByProgramSourceID", "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetTCServiceIdByProgramSourceID), 86);

            CommandObject comObj = new CommandObject();
            comObj.SetModule("Slive");
            comObj.SetFunction("getTCServiceIdByProgramSourceID");
            // This request has the same single "param" entry and differs only in the function name
            // "getTCServiceIdByProgramSourceID".
            comObj.AddParameters("param", strParam);

            string retVal = WebsocketConnection.SendSync(comObj.GetCommand());

            SealLogger.D("SealDevice - getTCServiceIdByProgramSourceID = " + retVal, "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetTCServiceIdByProgramSourceID), 93);

            return retVal;
        }

        /// Get Freesia Version
		public static String GetFreesiaVersion()
		{
            SealLogger.D("SealOntv - getFreesiaVersion", "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetFreesiaVersion), 99);

            CommandObject comObj = new CommandObject();
            comObj.SetModule("Slive");
            // Unlike every other method here, this one adds no "param" entry, so the command
            // carries only the module and the function name.
            comObj.SetFunction("getFreesiaVersion");

            // The reply string from SendSync is returned as the version value without any check.
            string retVal = WebsocketConnection.SendSync(comObj.GetCommand());

            SealLogger.D("SealDevice - getFreesiaVersion = " + retVal, "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(GetFreesiaVersion), 105);

            return retVal;
        }

        /// Set DeepLink Url
		public static String SetDeepLink(string strParam)
		{
            SealLogger.D("SealOntv - SetDeepLink", "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(SetDeepLink), 111);

            CommandObject comObj = new CommandObject();
            comObj.SetModule("Slive");
            comObj.SetFunction("setDeepLink");
            // setDeepLink is sent through the same request path as the getters. Its outcome
            // therefore comes back as the reply string, which the method returns.
            comObj.AddParameters("param", strParam);

            string retVal = WebsocketConnection.SendSync(comObj.GetCommand());

            SealLogger.D("SealDevice - SetDeepLink = " + retVal, "D:\\Perforce\\TIZEN\\MAIN\\ONEPROD_Prj\\DEV\\SERVICE\\SafSeal\\SAF\\SafDOTNET\\Tizen.TV.Service.Seal\\Tizen.TV.Service.Seal\\Ontv.cs", nameof(SetDeepLink), 118);

            // Callers get the remote reply unchanged and must decide from it whether the deep link
            // was set.
            return retVal;
        }
    }
}
