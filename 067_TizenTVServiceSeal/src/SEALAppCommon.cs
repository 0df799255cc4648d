/*
 * Builds an AppCommon setScreenSaver command from state, timeOut and interval, sends it
 * synchronously and returns the raw reply string unparsed.
 */
namespace Tizen.TV.Service.Seal
{
    public class SEALAppCommon
    {
        public static string SetScreenSaver(bool state, int timeOut, int interval)
        {
            SealLogger.D("SEALAppCommon - SetWideScreenMode");
            CommandObject command = new CommandObject();
            command.SetModule("AppCommon");
            command.SetFunction("setScreenSaver");
            command.AddParameters("state", state);
            command.AddParameters("timeOut", timeOut);
            command.AddParameters("interval", interval);
            string ret = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SEALAppCommon - SetScreenSaver = " + ret);
            return ret;
        }
    }
}
