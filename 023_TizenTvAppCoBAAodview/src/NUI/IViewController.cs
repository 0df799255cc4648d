/*
 * Contract for a view controller: acting on the focused item, reporting window focus, and
 * accelerator navigation.
 */
namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    using Tizen.TV.Service.CoBA.Core;

    public interface IViewController
    {
        void OnFocusedItemSelected();

        bool IsWindowFocused();

        void AcceleratorNavigation(string keyPressedName);

        void AcceleratorBounceNavigation(string direction);
    }
}
