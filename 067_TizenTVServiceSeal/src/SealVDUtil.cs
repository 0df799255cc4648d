/*
 * Wraps three requests to the "VDUTil" module. Each static method builds a CommandObject with the
 * module, the function name and any parameters, sends it through WebsocketConnection.SendSync,
 * logs the reply, and converts the reply string to its return type. No state is kept between
 * calls.
 */
using System;
using LitJson;
namespace Tizen.TV.Service.Seal
{
    public class SealVDUtil
    {
        /*------------------------------------------- Static ------------------------------------------------*/

        public static JsonData IsAvailableAddToHome(String appId)
        {
            SealLogger.D("SealVDUtil - IsAvailableAddToHome appid = " + appId);
            CommandObject command = new CommandObject();
            command.SetModule("VDUTil");
            command.SetFunction("IsAvailableAddToHome");
            // The app id is the only parameter, sent under the key "appId".
            command.AddParameters("appId", appId);

            string retVal = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVDUtil - IsAvailableAddToHome ret = " + retVal);

            // LitJson parses the reply string into a JsonData tree for the caller to read.
            return JsonMapper.ToObject(retVal);
        }

        public static String GetSealayerVersion()
        {
            SealLogger.D("SealVDUtil - GetSealayerVersion");
            CommandObject command = new CommandObject();
            command.SetModule("VDUTil");
            command.SetFunction("GetSealayerVersion");

            string retVal = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVDUtil - GetSealayerVersion ret = " + retVal);

            // Unlike the other two methods, the reply is returned as the raw string.
            return retVal;
        }

        public static int GetSealayerConnectCount()
        {
            SealLogger.D("SealVDUtil - GetSealayerConnectCount");
            CommandObject command = new CommandObject();
            command.SetModule("VDUTil");
            command.SetFunction("GetSealayerConnectCount");

            string retVal = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVDUtil - GetSealayerConnectCount ret = " + retVal);

            // Convert.ToInt32 turns "3" into 3 and null into 0, and throws FormatException for
            // non-numeric text.
            return Convert.ToInt32(retVal);
        }
    }
}
