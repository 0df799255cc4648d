/*
 * Callback that receives a named enable flag's key and its new value.
 */
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public interface IEnableListener
    {
        void OnChange(string key, bool changedValue);
    }
}
