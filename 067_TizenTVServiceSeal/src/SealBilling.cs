/*
 * Sends a Billing buyItem request and returns the raw reply string.
 */
namespace Tizen.TV.Service.Seal
{
    public class SealBilling
    {
        public static string BuyItem(string strAppid, string strType, string strDetail)
        {
            SealLogger.D("billing - BuyItem(" + strAppid + "," + strType + "," + strDetail + ")");
            CommandObject command = new CommandObject();
            command.SetModule("Billing");
            command.SetFunction("buyItem");
            command.AddParameters("appid", strAppid);
            command.AddParameters("type", strType);
            // The detail text is parsed so that it nests as a JSON object; malformed detail throws
            // before anything is sent.
            command.AddParameters("detail", LitJson.JsonMapper.ToObject(strDetail));
            string ret = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("billing - BuyItem rsp : " + ret);
            return ret;
        }
    }
}
