using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The bridge between a FLUX list and the data it shows: groups of data items (with an optional
    /// data item heading each group), a view created for each item's type and bound to its data.
    /// The list is told of each change made through it. Each group remembers whether its next focus
    /// is the first one since the last reset.
    /// </summary>
    internal abstract class FluxBindBridge<TData, TView> : Bridge
        where TData : class
        where TView : Component
    {
        private List<List<TData>> objects = new List<List<TData>>();
        private List<TData> groups = new List<TData>();
        private List<bool> firstFocusOnGroup = new List<bool>();

        protected FluxBindBridge(IReadOnlyList<IReadOnlyList<TData>> objects, IReadOnlyList<TData> groups = null)
        {
            Load(objects, groups);
        }

        protected abstract TView CreateViewForType(string type);

        protected abstract void BindData(TView view, TData data);

        protected virtual string GetItemType(TData data) => base.GetItemViewType(0, 0);

        internal virtual void DisposeItem(TView view) => view.Dispose();

        protected virtual void Tile_FocusGained(object sender, EventArgs e)
        {
        }

        protected virtual void Tile_FocusLost(object sender, EventArgs e)
        {
        }

        /// <summary>The title shown over a group, from the data item that heads it (none by default).</summary>
        protected virtual string GetGroupTitleView(TData data) => null;

        private void Load(IReadOnlyList<IReadOnlyList<TData>> objects, IReadOnlyList<TData> groups)
        {
            this.objects = new List<List<TData>>();
            foreach (var group in objects ?? new List<IReadOnlyList<TData>>())
                this.objects.Add(new List<TData>(group));
            this.groups = new List<TData>(groups ?? new List<TData>());
            firstFocusOnGroup = new List<bool>();
            foreach (var group in this.objects)
                firstFocusOnGroup.Add(true);
        }

        public override Component OnCreateItemView(string viewType)
        {
            TView view = CreateViewForType(viewType);
            view.FocusGained += Tile_FocusGained;
            view.FocusLost += Tile_FocusLost;
            return view;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            BindData(itemView as TView, GetDataItem(groupIndex, itemIndex));
        }

        public override void OnDestroyItemView(Component itemView)
        {
            itemView.FocusGained -= Tile_FocusGained;
            itemView.FocusLost -= Tile_FocusLost;
            DisposeItem(itemView as TView);
        }

        public override int GetGroupCount() => objects.Count;

        /// <summary>The items of the group (a list asks for group 0 even when there are no groups: none).</summary>
        public override int GetItemCount(int groupIndex) => groupIndex < objects.Count ? objects[groupIndex].Count : 0;

        /// <summary>The number of items in all groups.</summary>
        public int GetItemCount() => GetTotalCount();

        public override string GetItemViewType(int groupIndex, int itemIndex) => GetItemType(GetDataItem(groupIndex, itemIndex));

        public override string GetTitleText(int groupIndex) => GetGroupTitleView(GetGroupItem(groupIndex));

        public TData GetDataItem(int groupIndex, int itemIndex) => objects[groupIndex][itemIndex];

        /// <summary>The data item heading the group, or null when the groups have none.</summary>
        public TData GetGroupItem(int groupIndex) => groupIndex < groups.Count ? groups[groupIndex] : null;

        public IReadOnlyList<IReadOnlyList<TData>> GetObjects() => objects;

        public void Reset(IReadOnlyList<IReadOnlyList<TData>> objects, IReadOnlyList<TData> groups = null)
        {
            Load(objects, groups);
            NotifyDataReset();
        }

        /// <summary>Reloads the data and puts the list's focus at the item, scrolled by the offset.</summary>
        public void Reset(int groupIndex, int itemIndex, int offset, IReadOnlyList<IReadOnlyList<TData>> objects, IReadOnlyList<TData> groups = null)
        {
            Load(objects, groups);
            NotifyDataReset(groupIndex, itemIndex, offset);
        }

        public void Clear() => Reset(null);

        public void InsertGroup(int groupIndex, TData group)
        {
            objects.Insert(groupIndex, new List<TData>());
            groups.Insert(Math.Min(groupIndex, groups.Count), group);
            firstFocusOnGroup.Insert(groupIndex, true);
            NotifyDataReset();
        }

        public void RemoveGroup(int groupIndex)
        {
            objects.RemoveAt(groupIndex);
            if (groupIndex < groups.Count)
                groups.RemoveAt(groupIndex);
            firstFocusOnGroup.RemoveAt(groupIndex);
            NotifyDataReset();
        }

        public void UpdateGroup(int groupIndex, TData group)
        {
            if (groupIndex < groups.Count)
                groups[groupIndex] = group;
            NotifyDataChanged(groupIndex, 0, GetItemCount(groupIndex));
        }

        public void InsertItem(int groupIndex, int itemIndex, TData data)
        {
            objects[groupIndex].Insert(itemIndex, data);
            NotifyDataInserted(groupIndex, itemIndex);
        }

        public void Update(int groupIndex, int itemIndex, TData data, bool notify = true)
        {
            objects[groupIndex][itemIndex] = data;
            if (notify)
                NotifyDataChanged(groupIndex, itemIndex);
        }

        public void Remove(int groupIndex, int itemIndex, bool notify = true)
        {
            objects[groupIndex].RemoveAt(itemIndex);
            if (notify)
                NotifyDataRemoved(groupIndex, itemIndex);
        }

        public void Move(int groupIndex, int fromIndex, int toIndex)
        {
            TData data = objects[groupIndex][fromIndex];
            objects[groupIndex].RemoveAt(fromIndex);
            objects[groupIndex].Insert(toIndex, data);
            NotifyDataMoved(groupIndex, fromIndex, toIndex);
        }

        protected bool GetFirstFocusOnGroup(int groupIndex) => groupIndex >= 0 && groupIndex < firstFocusOnGroup.Count && firstFocusOnGroup[groupIndex];

        protected void SetFirstFocusOnGroup(int groupIndex, bool first)
        {
            if (groupIndex >= 0 && groupIndex < firstFocusOnGroup.Count)
                firstFocusOnGroup[groupIndex] = first;
        }

        protected void ResetFirstFocusOnGroup()
        {
            for (int i = 0; i < firstFocusOnGroup.Count; i++)
                firstFocusOnGroup[i] = true;
        }
    }
}
