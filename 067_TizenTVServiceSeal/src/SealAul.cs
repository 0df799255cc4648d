/*
 * Sends AUL commands to launch apps, terminate apps and read the foreground app. The launch and
 * terminate methods send without waiting and return true whatever happens, so their result does
 * not show success. Launch arguments go as the JsonData under "param". GetForegroundAppID sends
 * the same command twice, once without waiting and once synchronously, and returns only the
 * synchronous reply string.
 */
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealAul
    {
        public static bool LaunchApp(string appid, JsonData args)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);
            CommandObject command = new CommandObject();
            command.SetModule("AUL");
            command.SetFunction("launchApp");
            command.AddParameters("appid", appid);
            command.AddParameters("param", args);
            // The send does not wait for a reply, so the true returned below only means the
            // command was handed off.
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealAul - launchApp end");
            return true;
        }

        public static bool LaunchAppEx(string appid, JsonData args)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);
            CommandObject command = new CommandObject();
            command.SetModule("AUL");
            command.SetFunction("launchAppEx");
            command.AddParameters("appid", appid);
            command.AddParameters("param", args);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealAul - launchAppEx end");
            return true;
        }

        public static bool TerminateApp(string appid)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);
            CommandObject command = new CommandObject();
            command.SetModule("AUL");
            command.SetFunction("terminateApp");
            command.AddParameters("appid", appid);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealAul - terminateApp end");
            return true;
        }

        public static string GetForegroundAppID()
        {
            SealLogger.D("SealAul - GetForegroundAppID");
            CommandObject command = new CommandObject();
            command.SetModule("AUL");
            command.SetFunction("getForegroundAppID");
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            // The caller gets this raw reply string unparsed, or whatever the synchronous send
            // returns on failure.
            string ret = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealAul - GetForegroundAppID end");
            return ret;
        }
    }
}
