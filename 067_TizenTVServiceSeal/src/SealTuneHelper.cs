/*
 * Builds TuneHelper setChannel commands for different tune types. Every method sends the same
 * function, setChannel, with the caller's tuneType and a nested channel object whose fields depend
 * on the variant, then returns the synchronous reply string unparsed. The variants differ only in
 * which fields the channel object carries and, for SetMBR, an extra top-level source.
 */
using System;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealTuneHelper
    {
        /// <summary>
        /// channel holds major, minor and serviceId, all integers.
        /// </summary>
        public static string SetAntenna(string tuneType, int major, int minor, int serviceId)
        {
            JsonData r = new JsonData();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TuneHelper");
            cmd.SetFunction("setChannel");
            cmd.AddParameters("tuneType", tuneType);

            // Marks r as a JSON object so the Add calls produce keyed members under channel.
            r.SetJsonType(JsonType.Object);
            r.Add("major", major);
            r.Add("minor", minor);
            r.Add("serviceId", serviceId);
            cmd.AddParameters("channel", r);

            string ret = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetAntenna rsp : " + ret);
            return ret; ;
        }
		
		/// <summary>
		/// Same as SetAntenna except channel carries programId, a string, in place of serviceId.
		/// </summary>
		public static string SetAntennaUsingPrgSrcId(string tuneType, int major, int minor, string programSourceId)
        {
            JsonData r = new JsonData();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TuneHelper");
            cmd.SetFunction("setChannel");
            cmd.AddParameters("tuneType", tuneType);

            r.SetJsonType(JsonType.Object);
            r.Add("major", major);
            r.Add("minor", minor);
            r.Add("programId", programSourceId);
            cmd.AddParameters("channel", r);

            string ret = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetAntenna rsp : " + ret);
            return ret; ;
        }

        /// <summary>
        /// source is added as a top-level parameter beside channel, not inside it, so channel holds
        /// only major and minor.
        /// </summary>
        public static string SetMBR(string tuneType, int major, int minor, int source)
        {
            JsonData r = new JsonData();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TuneHelper");
            cmd.SetFunction("setChannel");
            cmd.AddParameters("tuneType", tuneType);
            r.SetJsonType(JsonType.Object);
            r.Add("major", major);
            r.Add("minor", minor);
            cmd.AddParameters("channel", r);
            cmd.AddParameters("source", source);

            string ret = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetMBR rsp : " + ret);
            return ret; ;
        }

        /// <summary>
        /// channel holds just the url string.
        /// </summary>
        public static string SetMVPD(string tuneType, string url)
        {
            JsonData r = new JsonData();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TuneHelper");
            cmd.SetFunction("setChannel");
            cmd.AddParameters("tuneType", tuneType);
            r.SetJsonType(JsonType.Object);
            r.Add("url", url);
            cmd.AddParameters("channel", r);

            string ret = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetMVPD rsp : " + ret);
            return ret; ;
        }

        /// <summary>
        /// channel holds just chNum as a string.
        /// </summary>
        public static string SetRVU(string tuneType, string chNum)
        {
            JsonData r = new JsonData();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TuneHelper");
            cmd.SetFunction("setChannel");
            cmd.AddParameters("tuneType", tuneType);
            r.SetJsonType(JsonType.Object);
            r.Add("chNum", chNum);
            cmd.AddParameters("channel", r);

            string ret = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEAL_CS_TEST - GetVconfString rsp : " + ret);
            return ret; ;
        }
    }
}
