/*
 * Asks the remote Privilege module for a privilege's display name or description. Each call builds
 * a CommandObject with the module, the function and three named parameters, sends it through
 * WebsocketConnection.SendSync, and returns the reply string as it came back, without parsing or
 * checking it.
 */
using LitJson;


namespace Tizen.TV.Service.Seal
{
    public class SealPrivilege
    {
        public static string GetDisplayName(string packageType, string version, string privilege)
        {
            SealLogger.D("SealPrivilege - getDisplayName");
            CommandObject param = new CommandObject();
            param.SetModule("Privilege");
            param.SetFunction("getDisplayName");
            // The parameter names packageType, version and privilege are part of the command text,
            // so renaming them changes what the remote side receives; GetDescription sends the
            // same three names.
            param.AddParameters("packageType", packageType);
            param.AddParameters("version", version);
            param.AddParameters("privilege", privilege);

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealPrivilege - GetDisplayName = " + cmdResult);
            return cmdResult;
        }

        public static string GetDescription(string packageType, string version, string privilege)
        {
            SealLogger.D("SealPrivilege - getDescription");
            CommandObject param = new CommandObject();
            param.SetModule("Privilege");
            param.SetFunction("getDescription");
            param.AddParameters("packageType", packageType);
            param.AddParameters("version", version);
            param.AddParameters("privilege", privilege);

            string cmdResult = WebsocketConnection.SendSync(param.GetCommand());
            SealLogger.D("SealDevice - getDescription = " + cmdResult);
            return cmdResult;
        }
    }
}
