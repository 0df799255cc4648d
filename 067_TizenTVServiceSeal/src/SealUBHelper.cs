/*
 * Fetches data from the remote "UBHelper" module over the websocket link. Each public method
 * builds a CommandObject for that module, sets one function name and optionally adds a single
 * parameter. It then sends the command through WebsocketConnection.SendSync, logs the reply and
 * returns the reply string as is. Nothing is parsed or cached here, and the methods share no
 * state, so any call order works.
 */
using Tizen.TV.Service.Seal;
using Tizen.TV.Service;
using Tizen;


namespace Tizen.TV.Service.Seal
{
    /*--------------------UBHelper--------------------*/

    public class SealUBHelper
    {
        private static void init()
        {

        }

        public static string GetUBPreview()
        {
            CommandObject command = new CommandObject();
            command.SetModule("UBHelper");
            command.SetFunction("getUBPreview");
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("UBHelper getUBPreview result =" + result);
            return result;
        }

        /// <summary>
        /// The no-argument form asks for "getCWData" with no parameters, while the overload below
        /// takes a list and sends it to a different remote function.
        /// </summary>
        public static string GetCWData()
        {
            CommandObject command = new CommandObject();
            command.SetModule("UBHelper");
            command.SetFunction("getCWData");
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + result);
            return result;
        }

        /// <summary>
        /// Passes strParam under the key "cw_list" to "getCWDataDirect". GetCWData2 sends the same
        /// key to "getCWNewData", so the two differ only in the remote function they call.
        /// </summary>
        public static string GetCWData(string strParam)
        {
            CommandObject command = new CommandObject();
            command.SetModule("UBHelper");
            command.SetFunction("getCWDataDirect");
            command.AddParameters("cw_list", strParam);
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + result);
            return result;
        }

        public static string GetCWData2(string strParam)
        {
            CommandObject command = new CommandObject();
            command.SetModule("UBHelper");
            command.SetFunction("getCWNewData");
            command.AddParameters("cw_list", strParam);
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + result);
            return result;
        }

        public static string GetMVPDChannelList()
        {
            CommandObject command = new CommandObject();
            command.SetModule("UBHelper");
            command.SetFunction("getMVPDChList");
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("UBHelper GetMVPDChannelList result =" + result);
            return result;
        }

        /// <summary>
        /// The app id is sent under the key "key" to the "getPreview" function, and the reply is
        /// logged at error level rather than debug.
        /// </summary>
        public static string GetPreviewDataList(string strAppId)
        {

            CommandObject command = new CommandObject();
            command.SetModule("UBHelper");
            command.SetFunction("getPreview");
            command.AddParameters("key", strAppId);
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.E("UBHelper GetNetflixDataList result =" + result);
            return result;
        }

        /// <summary>
        /// Sends "getChList" without parameters; GetMVPDChannelList above differs only in calling
        /// "getMVPDChList".
        /// </summary>
        public static string GetChannelList()
        {

            CommandObject command = new CommandObject();
            command.SetModule("UBHelper");
            command.SetFunction("getChList");
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("UBHelper getChList result =" + result);
            return result;
        }

    }
}
