/*
 * Declares access to three kinds of config value: boolean, integer and string, each keyed by its
 * own ConfigAdapter enum. Each kind has the same four operations: read through an out parameter,
 * write, and register or unregister a listener of the matching type for changes to one key. Every
 * call returns a bool.
 */
namespace Tizen.Tv.App.FirstScreen.Common.Wrapper.Config
{
    public interface IConfigTarget
    {
        bool GetConfigBool(ConfigAdapter.EBoolKey key, out bool value);
        bool SetConfigBool(ConfigAdapter.EBoolKey key, bool value);
        bool RegisterConfigBoolChanged(ConfigAdapter.EBoolKey key, IConfigBoolListener handler);
        bool UnregisterConfigBoolChanged(ConfigAdapter.EBoolKey key, IConfigBoolListener handler);

        bool GetConfigInt(ConfigAdapter.EIntKey key, out int value);
        bool SetConfigInt(ConfigAdapter.EIntKey key, int value);
        bool RegisterConfigIntChanged(ConfigAdapter.EIntKey key, IConfigIntListener handler);
        bool UnregisterConfigIntChanged(ConfigAdapter.EIntKey key, IConfigIntListener handler);

        bool GetConfigStr(ConfigAdapter.EStrKey key, out string value);
        bool SetConfigStr(ConfigAdapter.EStrKey key, string value);
        bool RegisterConfigStrChanged(ConfigAdapter.EStrKey key, IConfigStrListener handler);
        bool UnregisterConfigStrChanged(ConfigAdapter.EStrKey key, IConfigStrListener handler);
    }
}
