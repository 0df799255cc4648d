/*
 * Carries the focused group index and item index of a horizontally scrolling view as the argument
 * of a command event. Both values are fixed by the constructor, and each is exposed through two
 * read-only properties that return the same field.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

/// HorizontalView(横スクロールビュー)のコマンドイベントパラメータクラス
namespace Tizen.TV.Service.SAF
{
    public class LinearViewCmdArgs
    {
        private int focusGroupIndex;
        private int focusItemIndex;

        /// <summary>
        /// Values are stored as given, with no range check, so negative or out-of-range indexes
        /// pass through unchanged.
        /// </summary>
        public LinearViewCmdArgs(int GroupIndex, int ItemIndex)
        {
            focusGroupIndex = GroupIndex;
            focusItemIndex = ItemIndex;
        }
        /// <summary>
        /// GroupフォーカスインデックスIDをゲット
        /// </summary>
        public int GroupIndex { get { return focusGroupIndex; } }

        /// <summary>
        /// ItemフォーカスインデックスIDをゲット
        /// </summary>
        public int ItemIndex { get { return focusItemIndex; } }
        /// <summary>
        /// ItemフォーカスインデックスIDをゲット
        /// </summary>
        public int FocusItemIndex { get { return focusItemIndex; } }

        /// <summary>
        /// GroupフォーカスインデックスIDをゲット
        /// </summary>
        public int FocusGroupIndex { get { return focusGroupIndex; } }



    }
}
