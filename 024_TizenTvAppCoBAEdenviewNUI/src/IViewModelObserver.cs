/*
 * Contract for receiving view-model event notifications through a single OnNotify callback.
 */
namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal interface IViewModelObserver
    {
        void OnNotify(FSViewModelEventArgs args);
    }
}
