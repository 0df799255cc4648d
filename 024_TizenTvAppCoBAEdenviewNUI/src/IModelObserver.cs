/*
 * Contract for receiving model event notifications through a single OnNotify callback.
 */
namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal interface IModelObserver
    {
        void OnNotify(FSModelEventArgs args);
    }
}
