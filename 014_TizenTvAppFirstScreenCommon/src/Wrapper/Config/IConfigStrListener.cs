/*
 * Callback for changes to a string config value, given its key and new value.
 */
namespace Tizen.Tv.App.FirstScreen.Common.Wrapper.Config
{
    public interface IConfigStrListener
    {
        void OnChange(ConfigAdapter.EStrKey key, string changedValue);
    }
}
