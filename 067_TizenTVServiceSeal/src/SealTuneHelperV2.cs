/*
 * Sends TuneHelperV2 commands synchronously and returns the reply text unparsed; setChannel takes
 * a channel number and source id, setTVPlusChannel four identifiers, all as flat string parameters
 * with no nested channel object.
 */
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealTuneHelperV2
    {
        #region API Command
        public static string SetChannel(string channelNumber, string sourceId)
        {
            JsonData r = new JsonData();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TuneHelperV2");
            cmd.SetFunction("setChannel");
            cmd.AddParameters("channelNumber", channelNumber);
            cmd.AddParameters("sourceId", sourceId);

            string ret = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetChannel rsp : " + ret);
            return ret; ;
        }

        /// <summary>
        /// All four identifiers are passed through as strings without validation.
        /// </summary>
        public static string SetTVPlusChannel(string linkType, string providerId, string serviceId, string programId)
        {
            JsonData r = new JsonData();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("TuneHelperV2");
            cmd.SetFunction("setTVPlusChannel");
            cmd.AddParameters("linkType", linkType);
            cmd.AddParameters("providerId", providerId);
            cmd.AddParameters("serviceId", serviceId);
            cmd.AddParameters("programId", programId);

            string ret = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetChannel rsp : " + ret);
            return ret; ;
        }
        #endregion API Command
    }
}
