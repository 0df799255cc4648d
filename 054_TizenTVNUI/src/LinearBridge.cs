using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The data source of a LinearView: its groups and items, the size and view of each item, and
    /// what the view tells it (focus, visibility, unloading). A program derives its own bridge.
    /// </summary>
    public abstract class LinearBridge
    {
        /// <summary>What changed in the data (DataChangeEventArgs.param holds the indices, by type).</summary>
        public enum DataChangeEventType
        {
            Add,
            Remove,
            Insert,
            Clear,
            Load,
            Reset,
            Update,
            AddToHome,
            InsertToHome,
        }

        public class DataChangeEventArgs : EventArgs
        {
            public DataChangeEventType ChangeType;
            public int[] param = new int[4];
        }

        /// <summary>When the view shows or hides an item's view.</summary>
        public enum ItemVisibleChangeType
        {
            BeforeShow,
            AfterShow,
            BeforeHide,
            AfterHide,
            /// <summary>The item's view came into the screen (as AfterShow).</summary>
            Visible = AfterShow,
        }

        /// <summary>Raised when the data changes, for the view to follow.</summary>
        public event EventHandler<DataChangeEventArgs> DataChangeEvent;

        public abstract int GetGroupCount();

        public abstract int GetItemCount(int groupIndex);

        /// <summary>The number of items of all groups.</summary>
        public virtual int GetTotalCount()
        {
            int total = 0;
            for (int i = 0; i < GetGroupCount(); i++)
            {
                total += GetItemCount(i);
            }
            return total;
        }

        /// <summary>The number of kinds of item view (views of one kind are reused for each other).</summary>
        public virtual int GetItemTypeCount()
        {
            return 1;
        }

        public virtual int GetItemType(int groupIndex, int itemIndex)
        {
            return 0;
        }

        /// <summary>The item's size when it does not have the focus.</summary>
        public abstract Size GetNormalSize(int groupIndex, int itemIndex);

        /// <summary>The item's size when it has the focus (by default its normal size: no enlargement).</summary>
        public virtual Size GetFocusedSize(int groupIndex, int itemIndex)
        {
            return GetNormalSize(groupIndex, itemIndex);
        }

        /// <summary>A new view for the item.</summary>
        public abstract View GetItemView(int groupIndex, int itemIndex);

        /// <summary>Fills the view (a new or a reused one) with the item's data.</summary>
        public virtual void UpdateItem(int groupIndex, int itemIndex, View view)
        {
        }

        /// <summary>The view no longer shows the item.</summary>
        public virtual void UnloadItem(int groupIndex, int itemIndex, View view)
        {
        }

        /// <summary>A view of the kind is dropped from the view's pool of reusable views.</summary>
        public virtual void UnloadItemByViewType(int viewType, View view)
        {
        }

        /// <summary>The item got (focused true) or lost the focus.</summary>
        public virtual void FocusChange(int groupIndex, int itemIndex, View view, bool focused, bool selected = false)
        {
        }

        public virtual void ItemVisibleChange(int groupIndex, int itemIndex, View view, ItemVisibleChangeType type)
        {
        }

        /// <summary>The title view of the group, or null for none.</summary>
        public virtual View GetGroupTitleView(int groupIndex)
        {
            return null;
        }

        /// <summary>Whether the item can take the focus.</summary>
        public virtual bool IsItemEnabled(int groupIndex, int itemIndex)
        {
            return true;
        }

        public virtual bool IsGroupTitleNeedBounce(int groupIndex)
        {
            return false;
        }

        public virtual bool IsGroupDividerNeedBounce(int groupIndex)
        {
            return false;
        }

        public virtual bool IsItemDividerNeedBounce(int groupIndex, int itemIndex)
        {
            return false;
        }

        /// <summary>Moves the group's item data from one index to another (the user moves an item).</summary>
        public virtual void SwapGroupData(int groupIndex, int fromItemIndex, int toItemIndex)
        {
        }

        /// <summary>The data of the item, or null where the bridge keeps none.</summary>
        public virtual object GetData(int itemIndex, int groupIndex)
        {
            return null;
        }

        /// <summary>Tells the view what changed in the data (the indices as DataChangeEventArgs.param holds them).</summary>
        protected void NotifyDataChange(DataChangeEventType type, int param0 = 0, int param1 = 0, int param2 = 0, int param3 = 0)
        {
            DataChangeEvent?.Invoke(this, new DataChangeEventArgs { ChangeType = type, param = new[] { param0, param1, param2, param3 } });
        }

        /// <summary>Whether the moving arrows show on either side of the item being moved: where it can still move.</summary>
        public virtual void GetMovingArrowState(int groupIndex, int itemIndex, out bool leftShow, out bool rightShow)
        {
            leftShow = itemIndex > 0;
            rightShow = itemIndex < GetItemCount(groupIndex) - 1;
        }
    }
}
