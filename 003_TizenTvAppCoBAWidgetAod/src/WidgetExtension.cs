using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Widget.Aod
{
    static class WidgetExtension
    {
        /// <summary>
        /// Hides a view of the widget, takes it from its parent, disposes it and clears the
        /// reference, so a second call does nothing.
        /// </summary>
        public static void DisposeAndErase<T>(this ExternalWidget widget, ref T view) where T : View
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
