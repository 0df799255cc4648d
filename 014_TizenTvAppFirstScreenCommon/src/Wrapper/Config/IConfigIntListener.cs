/*
 * Callback for changes to an integer config value; PowerManager uses it to follow PmState.
 */
namespace Tizen.Tv.App.FirstScreen.Common.Wrapper.Config
{
    public interface IConfigIntListener
    {
        void OnChange(ConfigAdapter.EIntKey key, int changedValue);
    }
}
