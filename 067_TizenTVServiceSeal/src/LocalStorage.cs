/*
 * Forwards key-value storage requests, each scoped by an app ID, to a remote "LocalStorage" module
 * over the websocket connection. Each method builds a fresh CommandObject with the module name, a
 * function name and named parameters, sends it with SendSync and logs the reply. The class keeps
 * no state of its own, so the calls share nothing but the connection. GetItem is the only method
 * that hands the reply back; the others log it and drop it.
 */
namespace Tizen.TV.Service.Seal
{
    public class LocalStorage
    {
        public void Init(string appID)
        {
            SealLogger.Log("[SealLocalStorage]init appID = " + appID);
            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("LocalStorage");
            commandObject.SetFunction("init");
            commandObject.AddParameters("appID", appID);
            // The reply string is only logged, so the caller gets no result from Init.
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.Log("SEALLocalStorage - Init = " + RetValue);

        }

        public void SetItem(string appID, string key, string value)
        {
            // Only the app ID and key are logged; the value goes into the command but never into
            // the log.
            SealLogger.Log("[SealLocalStorage]SetItem appID = " + appID + "  key = " + key);
            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("LocalStorage");
            commandObject.SetFunction("setItem");
            commandObject.AddParameters("appID", appID);
            commandObject.AddParameters("key", key);
            commandObject.AddParameters("value", value);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.Log("SEALLocalStorage - SetItem = " + RetValue);

        }

        public string GetItem(string appID, string key)
        {
            SealLogger.Log("[SealLocalStorage]GetItem appID = " + appID + "  key = " + key);
            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("LocalStorage");
            commandObject.SetFunction("getItem");
            commandObject.AddParameters("appID", appID);
            commandObject.AddParameters("key", key);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.Log("SEALLocalStorage - GetItem = " + RetValue);

            // The raw reply string is returned unparsed, exactly as the remote module sent it.
            return RetValue;

        }

        public void RemoveItem(string appID, string key)
        {
            SealLogger.Log("[SealLocalStorage]RemoveItem appID = " + appID + "  key = " + key);
            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("LocalStorage");
            commandObject.SetFunction("removeItem");
            commandObject.AddParameters("appID", appID);
            commandObject.AddParameters("key", key);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.Log("SEALLocalStorage - RemoveItem = " + RetValue);

        }

        public void Clear(string appID)
        {
            SealLogger.Log("[SealLocalStorage]Clear appID = " + appID);
            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("LocalStorage");
            commandObject.SetFunction("clear");
            // Clear sends only the app ID and no key, unlike RemoveItem, so the request is not
            // tied to any single item.
            commandObject.AddParameters("appID", appID);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.Log("SEALLocalStorage - Clear = " + RetValue);
        }
    }
}
