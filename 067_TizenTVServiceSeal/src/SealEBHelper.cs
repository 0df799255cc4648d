/*
 * Builds requests for a remote "EBHelper" module over the websocket connection, to add items to
 * and read items from fields chosen by EBFieldType. Each call sends the enum value as an integer
 * "field" parameter, optionally narrowed by an "app_id", and waits for the reply with SendSync.
 * Add calls return the raw reply string, while Get calls parse the reply with LitJson's
 * JsonMapper.ToObject. The continue-watching methods are fixed-field forms of AddEBItem,
 * GetEBItems and GetEBItemsWithAppId.
 */
using LitJson;

namespace Tizen.TV.Service.Seal
{
    // ******************************************************************************
    //                  S E A L  E B H E L P E R
    // ******************************************************************************
    public class SealEBHelper
    {
        /// <summary>
        /// Members are sent as their integer values: NONE is -1, CONTINUE_WATCHING 0, SEARCH_ALL 1,
        /// MY_CONTENT 2 and ETC 10. Reordering members or changing the explicit values changes the
        /// numbers sent.
        /// </summary>
        public enum EBFieldType
        {
            NONE = -1,
            CONTINUE_WATCHING,
            SEARCH_ALL,
            MY_CONTENT,
            ETC = 10
        };

        //continue watching item
        public static string AddContinueWatchingItem(JsonData parameters)
        {
            SealLogger.D("EBHelper - AddContinueWatchingItem");

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("EBHelper");
            commandObject.SetFunction("AddItem");
            // The caller's parameters are set first and the field number is added afterwards; for
            // this method the field is always 0.
            commandObject.SetParameters(parameters);
            commandObject.AddParameters("field", (int)EBFieldType.CONTINUE_WATCHING);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("EBHelper - AddItem = " + RetValue);
            return RetValue;
        }

        public static JsonData GetContinueWatchingItems()
        {
            SealLogger.D("EBHelper - GetContinueWatchingItems");

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("EBHelper");
            commandObject.SetFunction("GetItems");
            commandObject.AddParameters("field", (int)EBFieldType.CONTINUE_WATCHING);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("EBHelper - GetItems = " + RetValue);
            // The JSON reply is parsed into a LitJson tree for the caller rather than returned as
            // text.
            return JsonMapper.ToObject(RetValue);
        }

        public static JsonData GetContinueWatchingItemsWithAppId(string appId)
        {
            SealLogger.D("EBHelper - GetContinueWatchingItems");

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("EBHelper");
            commandObject.SetFunction("GetItems");
            commandObject.AddParameters("field", (int)EBFieldType.CONTINUE_WATCHING);
            // app_id is sent alongside field, narrowing the continue-watching request to one
            // application's items.
            commandObject.AddParameters("app_id", appId);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("EBHelper - GetItems = " + RetValue);
            return JsonMapper.ToObject(RetValue);
        }
        

        // ******************************************************************************
        //                S E A L   E B H E L P E R - P U B L I C   A P I s 
        // ******************************************************************************

        // EB items
        public static string AddEBItem(EBFieldType eType, JsonData parameters)
        {
            SealLogger.D("EBHelper - AddEBItem");

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("EBHelper");
            commandObject.SetFunction("AddItem");
            // Same order as AddContinueWatchingItem, but the field comes from eType; for example,
            // MY_CONTENT is sent as field 2.
            commandObject.SetParameters(parameters);
            commandObject.AddParameters("field", (int)eType);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("EBHelper - AddItem = " + RetValue);
            return RetValue;
        }

        public static JsonData GetEBItems(EBFieldType eType)
        {
            SealLogger.D("EBHelper - GetEBItems");

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("EBHelper");
            commandObject.SetFunction("GetItems");
            // For SEARCH_ALL the command carries field 1 and no app_id.
            commandObject.AddParameters("field", (int)eType);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("EBHelper - GetItems = " + RetValue);
            return JsonMapper.ToObject(RetValue);
        }

        public static JsonData GetEBItems()
        {
            SealLogger.D("EBHelper - Get All EBItems");

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("EBHelper");
            commandObject.SetFunction("GetItems");
            // No field parameter is added, which is what separates this request for all items from
            // GetEBItems(eType).
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            // An empty reply yields null instead of parsed JSON, so callers of this overload must
            // handle null.
            if (RetValue.Length == 0)
                return null;

            SealLogger.D("EBHelper - GetItems = " + RetValue);
            return JsonMapper.ToObject(RetValue);
        }

        public static JsonData GetEBItemsWithAppId(EBFieldType eType, string appId)
        {
            SealLogger.D("EBHelper - GetEBItemsWithAppId");

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("EBHelper");
            commandObject.SetFunction("GetItems");
            commandObject.AddParameters("field", (int)eType);
            // With eType SEARCH_ALL and an appId, the command carries field 1 together with that
            // app_id.
            commandObject.AddParameters("app_id", appId);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("EBHelper - GetItems = " + RetValue);
            return JsonMapper.ToObject(RetValue);
        }
    }
}
