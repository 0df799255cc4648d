/*
 * Wraps four TV-source calls to the remote "TVS" module. Each static method builds a CommandObject
 * with the module name, a function name and its parameters, sends it with
 * WebsocketConnection.SendSync and logs the reply. Callers get that reply converted by CommonFunc
 * to an int or a bool, or the raw string in the case of FindService. No state is kept between
 * calls, so they can be made in any order.
 */
using Tizen.TV.Service.Seal;
using Tizen.TV.Service;
using Tizen;


namespace Tizen.TV.Service.Seal
{
    /*--------------------TVS--------------------*/

    public class SealTvs
    {
        /// <summary>
        /// The type argument goes out unchanged under the key "type", and the reply string is
        /// parsed to an int by CommonFunc.ParseToInt.
        /// </summary>
        public static int GetCurrentSourceInfo(int type)
        {
            SealLogger.D("SealTvs - getCurrentSourceInfo");

            CommandObject command = new CommandObject();
            command.SetModule("TVS");
            command.SetFunction("getCurrentSourceInfo");
            command.AddParameters("type", type);
            string result = WebsocketConnection.SendSync(command.GetCommand());

            SealLogger.D("SealTvs - getCurrentSourceInfo = " + result);

            return CommonFunc.ParseToInt(result);
        }

        public static bool SetSource(string Appid, int ESource)
        {
            SealLogger.D("SealTvs - setSource");

            CommandObject command = new CommandObject();
            command.SetModule("TVS");
            command.SetFunction("setSource");
            command.AddParameters("Appid", Appid);
            command.AddParameters("ESource", ESource);
            string result = WebsocketConnection.SendSync(command.GetCommand());

            SealLogger.D("SealTvs - setSource = " + result);

            return CommonFunc.ParseToBool(result);
        }

        public static bool SetService(string Serviceid)
        {
            SealLogger.D("SealTvs - setService");

            CommandObject command = new CommandObject();
            command.SetModule("TVS");
            command.SetFunction("setService");
            command.AddParameters("Serviceid", Serviceid);
            string result = WebsocketConnection.SendSync(command.GetCommand());

            SealLogger.D("SealTvs - setService = " + result);

            return CommonFunc.ParseToBool(result);
        }

        /// <summary>
        /// Unlike the other methods here, the parameters are not added key by key: the caller's
        /// args string is set as the whole parameter block, and the reply comes back unparsed.
        /// </summary>
        public static string FindService(string args)
        {
            SealLogger.D("SealTvs - findService");

            CommandObject command = new CommandObject();
            command.SetModule("TVS");
            command.SetFunction("findService");
            command.SetParameters(args);
            string result = WebsocketConnection.SendSync(command.GetCommand());

            SealLogger.D("SealTvs - findService = " + result);

            return result;
        }
    }

}
