using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The data source of a Banner: its items (one group) and the view, size and text of each. A
    /// program derives its own bridge for the views.
    /// </summary>
    public abstract class BannerViewBridge
    {
        public enum DataChangeEventType
        {
            Add,
            Insert,
            Remove,
            Reset,
        }

        public class DataChangeEventArgs : EventArgs
        {
            public DataChangeEventType ChangeType;
            public int[] param = new int[4];
        }

        public event EventHandler<DataChangeEventArgs> DataChangeEvent;

        private readonly List<object> dataList;

        protected BannerViewBridge(List<object> objects)
        {
            dataList = objects ?? new List<object>();
        }

        /// <summary>The banner's items are one group.</summary>
        public virtual int GetGroupCount()
        {
            return 1;
        }

        public virtual int GetItemCount(int groupIndex)
        {
            return groupIndex == 0 ? dataList.Count : 0;
        }

        /// <summary>The item's data, or null for an index out of range.</summary>
        public object GetData(int itemIndex, int groupIndex = 0)
        {
            return groupIndex == 0 && itemIndex >= 0 && itemIndex < dataList.Count ? dataList[itemIndex] : null;
        }

        public virtual int GetItemType(int groupIndex, int itemIndex)
        {
            return 0;
        }

        public abstract View GetItemView(int groupIndex, int itemIndex);

        public abstract Size GetNormalSize(int groupIndex, int itemIndex);

        /// <summary>The text shown with the item (its data as text when the data is a string).</summary>
        public virtual string GetTextString(int groupIndex, int itemIndex)
        {
            return GetData(itemIndex, groupIndex) as string;
        }

        public virtual void UpdateItem(int groupIndex, int itemIndex, View view)
        {
        }

        public virtual void UnloadItem(int groupIndex, int itemIndex, View view)
        {
        }

        public virtual void FocusChange(int groupIndex, int itemIndex, View view, bool flagFocused, bool bSelected = false)
        {
        }
    }
}
