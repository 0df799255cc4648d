/*
 * Exposes product and system settings as static calls. Each call builds a fresh CommandObject for
 * the ProductInfo module, names one remote function, adds any arguments, sends the command through
 * WebsocketConnection.SendSync and returns the reply. No state is kept between calls, so they can
 * be made in any order. Every method except GetIOTDeviceInfo returns the raw reply string, even
 * those named Is..., so callers read or compare the text themselves. GetIOTDeviceInfo alone turns
 * its reply into JsonData and maps "-1" to null.
 */
using LitJson;


namespace Tizen.TV.Service.Seal
{
    public class SealProductInfo
    {
        /// <summary>
        /// Takes no arguments, so only the module and function are set before GetCommand produces
        /// the command; the reply from SendSync is logged and handed back untouched.
        /// </summary>
        public static string GetDuid()
        {
            SealLogger.D("SealProductInfo - GetDuid");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getDuid");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetDuid = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// GetMobileUBInfo and GetMobileUBTuneInfo differ only in the function name string they
        /// send; the content and format of each reply are decided by the remote side, not here.
        /// </summary>
        public static string GetMobileUBInfo()
        {
            SealLogger.D("SealProductInfo - GetMobileUBInfo");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getMobileUBInfo");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetMobileUBInfo = " + cmdResult);

            return cmdResult;
        }

        public static string GetMobileUBTuneInfo()
        {
            SealLogger.D("SealProductInfo - GetMobileUBTuneInfo");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getMobileUBTuneInfo");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetMobileUBTuneInfo = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// The reply is written to the debug log before it is returned, as in every method of this
        /// class, so each value read this way also appears in the log output.
        /// </summary>
        public static string GetPsid()
        {
            SealLogger.D("SealProductInfo - GetPsid");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getPsid");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetPsid = " + cmdResult);

            return cmdResult;
        }

        public static string GetSmartTVServerType()
        {
            SealLogger.D("SealProductInfo - GetSmartTVServerType");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getSmartTVServerType");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetSmartTVServerType = " + cmdResult);

            return cmdResult;
        }

        public static string GetSmartTVServerVersion()
        {
            SealLogger.D("SealProductInfo - GetSmartTVServerVersion");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getSmartTVServerVersion");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetSmartTVServerVersion = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Despite the Is prefix, the result is a string, not a bool; a caller must compare the
        /// reply text itself, because nothing here turns it into a truth value.
        /// </summary>
        public static string IsUDPanelSupported()
        {
            SealLogger.D("SealProductInfo - IsUDPanelSupported");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("isUDPanelSupported");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - IsUDPanelSupported = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Same pattern as the getters above: one function name, no parameters, and the raw reply
        /// returned; a change to the function string changes which remote call is made.
        /// </summary>
        public static string GetFirmware()
        {
            SealLogger.D("SealProductInfo - GetFirmware");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getFirmware");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetFirmware = " + cmdResult);

            return cmdResult;
        }

        public static string GetModelCode()
        {
            SealLogger.D("SealProductInfo - GetModelCode");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getModelCode");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetModelCode = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// GetModel and GetRealModel send different function names; which model string each yields
        /// is decided remotely, and nothing here relates the two replies.
        /// </summary>
        public static string GetModel()
        {
            SealLogger.D("SealProductInfo - GetModel");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getModel");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetModel = " + cmdResult);

            return cmdResult;
        }

        public static string GetTunerEpop()
        {
            SealLogger.D("SealProductInfo - GetTunerEpop");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getTunerEpop");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetTunerEpop = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Returns the reply text rather than a bool, like the other Is methods, so "enabled" has
        /// to be read from the string by the caller.
        /// </summary>
        public static string IsSoccerModeEnabled()
        {
            SealLogger.D("SealProductInfo - IsSoccerModeEnabled");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("isSoccerModeEnabled");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - IsSoccerModeEnabled = " + cmdResult);

            return cmdResult;
        }

        public static string IsTtvSupported()
        {
            SealLogger.D("SealProductInfo - IsTtvSupported");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("isTtvSupported");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - IsTtvSupported = " + cmdResult);

            return cmdResult;
        }

        public static string GetRealModel()
        {
            SealLogger.D("SealProductInfo - GetRealModel");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getRealModel");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetRealModel = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Uses the same no-argument pattern; the casing of getNoGlass3dSupport in the function
        /// string must match what the remote module expects, because it is sent verbatim.
        /// </summary>
        public static string GetNoGlass3dSupport()
        {
            SealLogger.D("SealProductInfo - GetNoGlass3dSupport");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getNoGlass3dSupport");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetNoGlass3dSupport = " + cmdResult);

            return cmdResult;
        }

        public static string GetLocalSet()
        {
            SealLogger.D("SealProductInfo - GetLocalSet");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("getLocalSet");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetLocalSet = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// The key is added as an int under the parameter name key, so the command carries a
        /// number, not text. Any sign of success or failure comes back only inside the returned
        /// string.
        /// </summary>
        public static string GetSystemConfig(int key)
        {
            SealLogger.D("SealProductInfo - GetSystemConfig");
            CommandObject param = new CommandObject();

            param.SetModule("ProductInfo");
            param.SetFunction("getSystemConfig");
            param.AddParameters("key", key);

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - GetSystemConfig = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Sends the same key name as GetSystemConfig plus the new value as a string, so a numeric
        /// setting has to be passed already formatted as text; the reply string is returned without
        /// being checked.
        /// </summary>
        public static string SetSystemConfig(int key, string value)
        {
            SealLogger.D("SealProductInfo - SetSystemConfig");
            CommandObject param = new CommandObject();

            param.SetModule("ProductInfo");
            param.SetFunction("setSystemConfig");
            param.AddParameters("key", key);
            param.AddParameters("value", value);

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - SetSystemConfig = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Sends the key under the name propertyKey, unlike the name key used by GetSystemConfig
        /// and SetSystemConfig. RemoveSystemConfigChangeListener sends the same name with the
        /// remove function, so callers pass the same number they added. Only the reply string is
        /// returned, and no local record of the listener is kept here.
        /// </summary>
        public static string AddSystemConfigChangeListener(int propertyKey)
        {
            SealLogger.D("SealProductInfo - AddSystemConfigChangeListener");
            CommandObject param = new CommandObject();

            param.SetModule("ProductInfo");
            param.SetFunction("addSystemConfigChangeListener");
            param.AddParameters("propertyKey", propertyKey);

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - AddSystemConfigChangeListener = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Mirrors AddSystemConfigChangeListener except for the function name; calling it with a
        /// key that was never added still sends the command, and the outcome is only visible in the
        /// reply.
        /// </summary>
        public static string RemoveSystemConfigChangeListener(int propertyKey)
        {
            SealLogger.D("SealProductInfo - RemoveSystemConfigChangeListener");
            CommandObject param = new CommandObject();

            param.SetModule("ProductInfo");
            param.SetFunction("removeSystemConfigChangeListener");
            param.AddParameters("propertyKey", propertyKey);

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - RemoveSystemConfigChangeListener = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Also sends propertyKey rather than key, so this parameter name has to stay in step with
        /// what the remote getMenuValue function reads.
        /// </summary>
        public static string GetMenuValue(int propertyKey)
        {
            SealLogger.D("SealProductInfo - GetMenuValue");
            CommandObject param = new CommandObject();

            param.SetModule("ProductInfo");
            param.SetFunction("getMenuValue");
            param.AddParameters("propertyKey", propertyKey);

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - getMenuValue = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// Another string-valued Is method; the reply is passed through unchanged, so callers
        /// decide how to read a resized or not-resized answer.
        /// </summary>
        public static string IsTVSPicSizeResized()
        {
            SealLogger.D("SealProductInfo - IsTVSPicSizeResized");

            CommandObject param = new CommandObject();
            param.SetModule("ProductInfo");
            param.SetFunction("isTVSPicSizeResized");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealProductInfo - isTVSPicSizeResized = " + cmdResult);

            return cmdResult;
        }

        /// <summary>
        /// The only method here that returns JsonData instead of the raw string; the reply is
        /// turned into a JSON value by CommonFunc.ParseToJson after a failure check.
        /// </summary>
        public static JsonData GetIOTDeviceInfo()
        {
            SealLogger.D("SealProductInfo - getIOTDeviceInfo");

            CommandObject param = new CommandObject();

            param.SetModule("ProductInfo");
            param.SetFunction("getIOTDeviceInfo");

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            // A reply of exactly "-1" is taken as a failure and yields null before the log line
            // runs, so callers must check for null. Any other reply, such as the text of a JSON
            // object, is logged and then given to CommonFunc.ParseToJson.
            if (cmdResult == "-1")
                return null;

            SealLogger.D("SealProductInfo - getIOTDeviceInfo = " + cmdResult);
            return CommonFunc.ParseToJson(cmdResult);
        }
    }
}
