/*
 * Adds an IsFocused extension to ListH that is true only when the list reports a focused group
 * index and a focused item index, both not -1.
 */
using Tizen.Multimedia;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    static internal class ListHExtension
    {
        static internal bool IsFocused(this ListH list)
        {
            list.GetFocusedItemIndex(out int focusedGroupIndex, out int focusedItemIndex);
            if (focusedGroupIndex != -1 && focusedItemIndex != -1)
                return true;
            else
                return false;
        }
    }
}
