/*
 * Treats a key event as a press only when the Return key is going down, as the banner buttons
 * require.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    static class KeyEventArgsExtension
    {
        public static bool IsPressed(this View.KeyEventArgs e)
        {
            return e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return";
        }
    }
}
