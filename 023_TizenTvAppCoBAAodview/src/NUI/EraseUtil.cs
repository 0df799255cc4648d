using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class EraseUtil
    {
        /// <summary>
        /// Hides the view, takes it from its parent, disposes it and clears the caller's reference,
        /// so a second call does nothing.
        /// </summary>
        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Hide();
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }
    }
}
