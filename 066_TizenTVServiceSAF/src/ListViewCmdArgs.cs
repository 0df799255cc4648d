/*
 * Carries one focused item index as a command argument: the constructor stores it, and ItemIndex
 * and FocusItemIndex both return that same value.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
    
{
    public class ListViewCmdArgs
    {
        private int focusItemIndex;

        public ListViewCmdArgs(int ItemIndex)
        {
            focusItemIndex = ItemIndex;
        }

        public int ItemIndex
        {
            get { return focusItemIndex; }
        }

        public int FocusItemIndex
        {
            get { return focusItemIndex; }
        }
    }
}
