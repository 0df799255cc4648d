/*
 * Wraps the TUNE module's commands: each static method builds a CommandObject with module TUNE, a
 * function name and its arguments, sends it synchronously over the websocket connection, logs the
 * reply and returns the raw reply string. Nothing is parsed or checked here, so callers must read
 * success or failure from the returned text. The methods share no state and can be called in any
 * order.
 */
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealTune
    {
        #region API_COMMAND
        /// <summary>
        /// Sends major, minor and source as integers under those exact keys; this call is logged at
        /// error level where the others use debug.
        /// </summary>
        public static string SetChannelNumberInfo(int major, int minor, int source)
        {
            SealLogger.E("Tune - SetChannelNumberInfo(" + major + "," + minor + "," + source + ")");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("setChannelNumberInfo");
            cmd.AddParameters("major", major);
            cmd.AddParameters("minor", minor);
            cmd.AddParameters("source", source);
            // Blocks until the reply arrives; the string is returned unchanged.
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - SetChannelNumberInfo rsp : " + test);
            return test;
        }

        /// <summary>
        /// Carries only major and minor, with no source field.
        /// </summary>
        public static string SetChannel(int major, int minor)
        {
            SealLogger.D("Tune - SetChannel(" + major + "," + minor + ")");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("setChannel");
            cmd.AddParameters("major", major);
            cmd.AddParameters("minor", minor);
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - SetChannel rsp : " + test);
            return test;
        }

        /// <summary>
        /// Both identifiers go out as strings under desktopid and appid.
        /// </summary>
        public static string SetAppInfo(string desktopid, string appid)
        {
            SealLogger.D("Tune - SetAppInfo(" + desktopid + "," + appid + ")");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("setAppInfo");
            cmd.AddParameters("desktopid", desktopid);
            cmd.AddParameters("appid", appid);
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - SetAppInfo rsp : " + test);
            return test;
        }

        /// <summary>
        /// Takes no arguments; the command carries a module and function only.
        /// </summary>
        public static string DisconnectSource()
        {
            SealLogger.D("Tune - DisconnectSource()");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("disconnectSource");
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - DisconnectSource rsp : " + test);
            return test;
        }

        /// <summary>
        /// The function name on the wire is setSource; source and seek go out as integers.
        /// </summary>
        public static string SetTVSource(int source, int seek)
        {
            SealLogger.D("Tune - SetTVSource(" + source + "," + seek + ")");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("setSource");
            cmd.AddParameters("source", source);
            cmd.AddParameters("seek", seek);
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - SetTVSource rsp : " + test);
            return test;
        }

        /// <summary>
        /// SetPictureNormal and SetPictureOff are the same argument-free command with different
        /// function names.
        /// </summary>
        public static string SetPictureNormal()
        {
            SealLogger.D("Tune - SetPictureNormal()");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("setPictureNormal");
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - SetPictureNormal rsp : " + test);
            return test;
        }

        public static string SetPictureOff()
        {
            SealLogger.D("Tune - SetPictureOff()");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("setPictureOff");
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - SetPictureOff rsp : " + test);
            return test;
        }

        /// <summary>
        /// The URL goes out under churl as given, with no escaping here.
        /// </summary>
        public static string SetMVPDChannel(string churl)
        {
            SealLogger.D("Tune - SetMVPDChannel(" + churl + ")");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("setMVPDChannel");
            cmd.AddParameters("churl", churl);
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - SetMVPDChannel rsp : " + test);
            return test;
        }

        /// <summary>
        /// The channel number is a string sent under the key chnum.
        /// </summary>
        public static string SetRVUChannel(string strChNum)
        {
            SealLogger.D("Tune - SetRVUChannel(" + strChNum + ")");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TUNE");
            cmd.SetFunction("setRVUChannel");
            cmd.AddParameters("chnum", strChNum);
            string test = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("Tune - SetRVUChannel rsp : " + test);
            return test;
        }

        #endregion API_COMMAND
    }
}
