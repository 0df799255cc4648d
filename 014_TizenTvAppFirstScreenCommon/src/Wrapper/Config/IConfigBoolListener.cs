/*
 * Callback for changes to a boolean config value, given its key and new value.
 */
namespace Tizen.Tv.App.FirstScreen.Common.Wrapper.Config
{
    public interface IConfigBoolListener
    {
        void OnChange(ConfigAdapter.EBoolKey key, bool changedValue);
    }
}
