/*
 * Listener callbacks for adding, removing or moving an app by id.
 */
namespace Tizen.TV.Service.CoBA.Core
{
    public interface IChangeApp
    {
        void OnAddApp(string id);

        void OnRemoveApp(string id);

        void OnMoveApp(string id);
    }
}
