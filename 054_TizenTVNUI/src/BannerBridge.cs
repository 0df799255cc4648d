using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The data source of a BannerView: its items and the view and size of each. A program derives its
    /// own bridge for the views.
    /// </summary>
    public abstract class BannerBridge
    {
        public enum DataChangeEventType
        {
            Add,
            AddAll,
            Insert,
            Remove,
            Load,
        }

        public class DataChangeEventArgs : EventArgs
        {
            public DataChangeEventType ChangeType;
            public int[] param = new int[4];
            public object data;
        }

        public event EventHandler<DataChangeEventArgs> DataChangeEvent;

        private readonly List<object> dataList;

        protected BannerBridge(List<object> objects)
        {
            dataList = objects ?? new List<object>();
        }

        public uint GetCount()
        {
            return (uint)dataList.Count;
        }

        /// <summary>The item's data, or null for an index out of range.</summary>
        public object GetData(int index)
        {
            return index >= 0 && index < dataList.Count ? dataList[index] : null;
        }

        public abstract View GetItemView(int index);

        public abstract Size GetNormalSize(int index);

        public virtual void UpdateItem(int index, View view)
        {
        }

        public virtual void UnloadItem(int index, View view)
        {
        }

        public virtual void FocusChange(int index, View view, bool flagFocused)
        {
        }
    }
}
