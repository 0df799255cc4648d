/*
 * Wraps four BDApi commands. Each one builds a command, sends it synchronously and converts the
 * reply. The boolean queries use ParseToBool, so only the text "true" or "false" parses, and
 * anything else, including a missing reply, gives false. The loader calls use ParseToInt, so an
 * unparsable reply gives 0, which cannot be told apart from a real 0.
 */
namespace Tizen.TV.Service.Seal
{
    public class SealBdapi
    {
        public static bool IsAvailableAddToHome(string appid)
        {
            SealLogger.D("SealBdapi - IsAvailableAddToHome appid = " + appid);
            CommandObject command = new CommandObject();
            command.SetModule("BDApi");
            command.SetFunction("IsAvailableAddToHome");
            // The key here is "appID", unlike the "appid" that the AUL commands use.
            command.AddParameters("appID", appid);
            string ret = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealBdapi - IsAvailableAddToHome ret = " + ret);
            return CommonFunc.ParseToBool(ret);
        }

        public static bool IsMaxLauncherItemCount()
        {
            SealLogger.D("SealBdapi - IsMaxLauncherItemCount");
            CommandObject command = new CommandObject();
            command.SetModule("BDApi");
            command.SetFunction("IsMaxLauncherItemCount");
            string ret = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealBdapi - IsMaxLauncherItemCount ret = " + ret);
            return CommonFunc.ParseToBool(ret);
        }

        public static int DiscManagerStopLoader()
        {
            SealLogger.D("SealBdapi - DiscManagerStopLoader");
            CommandObject command = new CommandObject();
            command.SetModule("BDApi");
            command.SetFunction("DiscManagerStopLoader");
            string ret = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealBdapi - DiscManagerStopLoader ret = " + ret);
            return CommonFunc.ParseToInt(ret);
        }

        public static int SetLoaderSpeed(string speed)
        {
            SealLogger.D("SealBdapi - SetLoaderSpeed speed = " + speed);
            CommandObject command = new CommandObject();
            command.SetModule("BDApi");
            command.SetFunction("SetLoaderSpeed");
            // Speed is sent as a JSON string, not a number.
            command.AddParameters("speed", speed);
            string ret = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealBdapi - SetLoaderSpeed ret = " + ret);
            return CommonFunc.ParseToInt(ret);
        }
    }
}
