/*
 * Two observer contracts: one is notified with model events, the other with view-model events.
 */
namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    internal interface IModelObserver
    {
        void OnNotify(FSModelEventArgs args);
    }

    internal interface IViewModelObserver
    {
        void OnNotify(FSViewModelEventArgs args);
    }
}
