/*
 * Adapts grouped tile data to a LinearView. The bridge holds a list of groups of TileViewModels
 * and answers the view's count, type, size and view requests from it. Binding, disposal, focus and
 * visibility calls are forwarded to overridable methods, and subclasses supply the view for each
 * item type T, the sizes and the focus handling. Data changes go through Reset, InsertItem, Update
 * and Remove, which edit the lists and send the matching NotifyDataChange event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    /// <summary>
    /// The bridge of a LinearView whose items are TileViewModels in groups, shown by TileViews of
    /// the item types T. It keeps the data, tells the view of each change and hands the view's
    /// calls on to the subclass.
    /// </summary>
    internal abstract class TileViewBridge<T> : LinearBridge where T : Enum
    {
        protected readonly FocusBlocker.BlockType blockerType;
        /// <summary>
        /// Mutable lists built with ToList, so edits here never touch the caller's lists.
        /// </summary>
        private List<List<TileViewModel>> objects;
        private List<TileViewModel> groups;
        /// <summary>
        /// One flag per group, true until a subclass clears it; the list is rebuilt with the groups
        /// on every SetData.
        /// </summary>
        private List<bool> firstFocusOnGroup;

        protected TileViewBridge(FocusBlocker.BlockType blockerType, IReadOnlyList<IReadOnlyList<TileViewModel>> objects,
            IReadOnlyList<TileViewModel> groups = null)
        {
            this.blockerType = blockerType;
            SetData(objects, groups);
        }

        private void SetData(IReadOnlyList<IReadOnlyList<TileViewModel>> objects, IReadOnlyList<TileViewModel> groups)
        {
            this.objects = objects.Select(group => group.ToList()).ToList();
            // groups may be null, in which case every group title view is null.
            this.groups = groups?.ToList();
            // The lambda ignores the group, so every flag starts true.
            firstFocusOnGroup = this.objects.Select(group => true).ToList();
        }

        protected abstract TileView CreateViewForType(T type);
        protected abstract void HandleFocusChange(TileView view, TileViewModel data, int groupIndex, int itemIndex, bool focused, bool selected);
        protected abstract T ResolveItemType(TileViewModel data);
        protected abstract Size2D GetNormalViewSize(TileViewModel data);
        protected abstract Size2D GetFocusedViewSize(TileViewModel data);
        protected abstract Size2D GetSelectedViewSize(TileViewModel data);

        public virtual View GetRemindView(int groupIndex, int itemIndex, View view) => view;

        protected virtual void ItemVisibleChange(TileViewModel data, TileView view, ItemVisibleChangeType type)
        {
        }

        protected virtual void BindData(TileView view, TileViewModel data)
        {
            view.BindData(data);
        }

        internal virtual void DisposeItem(TileView view)
        {
            view.DisposeItem();
        }

        protected virtual View CreateGroupTitleView() => null;

        protected virtual void BindGroupTitleView(View view, TileViewModel data)
        {
        }

        public IReadOnlyList<IReadOnlyList<TileViewModel>> GetObjects() => objects;

        /// <summary>
        /// Out-of-range indices give null instead of throwing, so the focus and visibility
        /// callbacks below can pass indices that are no longer valid.
        /// </summary>
        public TileViewModel GetDataItem(int groupIndex, int itemIndex) =>
            groupIndex >= 0 && groupIndex < objects.Count && itemIndex >= 0 && itemIndex < objects[groupIndex].Count ? objects[groupIndex][itemIndex] : null;

        /// <summary>
        /// Note the argument order: the view passes the item index first, while GetDataItem takes
        /// the group index first.
        /// </summary>
        public override object GetData(int itemIndex, int groupIndex) => GetDataItem(groupIndex, itemIndex);

        /// <summary>
        /// New data: the view drops its groups and items (Clear), then lays out and loads the new ones.
        /// </summary>
        public void Reset(IReadOnlyList<IReadOnlyList<TileViewModel>> objects, IReadOnlyList<TileViewModel> groups = null)
        {
            SetData(objects, groups);
            NotifyDataChange(DataChangeEventType.Clear);
            NotifyDataChange(DataChangeEventType.Reset);
        }

        public void InsertItem(int groupIndex, int itemIndex, TileViewModel data)
        {
            // There is no range check, so the indices must be valid for the current lists; the new
            // item takes itemIndex and later items move up by one.
            objects[groupIndex].Insert(itemIndex, data);
            NotifyDataChange(DataChangeEventType.Insert, groupIndex, itemIndex, 0);
        }

        public void Update(int groupIndex, int itemIndex, TileViewModel data, bool notify = true)
        {
            // With notify false, the data changes but the view keeps showing the old item until it
            // rebinds.
            objects[groupIndex][itemIndex] = data;
            if (notify)
            {
                NotifyDataChange(DataChangeEventType.Update, groupIndex, itemIndex, 0);
            }
        }

        /// <summary>
        /// The view is told first: it reads the removed item's size and type while it deletes it.
        /// </summary>
        public void Remove(int itemIndex, int groupIndex, bool animate, bool notify)
        {
            if (notify)
            {
                // The count is 1, and the last argument is 1 to animate and 0 otherwise.
                NotifyDataChange(DataChangeEventType.Remove, groupIndex, itemIndex, 1, animate ? 1 : 0);
            }
            objects[groupIndex].RemoveAt(itemIndex);
        }

        protected bool GetFirstFocusOnGroup(int groupIndex) => firstFocusOnGroup[groupIndex];

        protected void SetFirstFocusOnGroup(int groupIndex, bool first)
        {
            firstFocusOnGroup[groupIndex] = first;
        }

        protected void ResetFirstFocusOnGroup()
        {
            for (int i = 0; i < firstFocusOnGroup.Count; ++i)
            {
                firstFocusOnGroup[i] = true;
            }
        }

        public override int GetGroupCount() => objects.Count;

        public override int GetItemCount(int groupIndex) => objects[groupIndex].Count;

        /// <summary>
        /// Counts T's declared values; for example, an enum of three values gives 3, and
        /// GetItemType returns each value's underlying integer.
        /// </summary>
        public override int GetItemTypeCount() => Enum.GetValues(typeof(T)).Length;

        public override int GetItemType(int groupIndex, int itemIndex) => Convert.ToInt32(ResolveItemType(objects[groupIndex][itemIndex]));

        public override Size GetNormalSize(int groupIndex, int itemIndex) => ToSize(GetNormalViewSize(objects[groupIndex][itemIndex]));

        public override Size GetFocusedSize(int groupIndex, int itemIndex) => ToSize(GetFocusedViewSize(objects[groupIndex][itemIndex]));

        /// <summary>
        /// Copies width and height from the integer Size2D into a Size.
        /// </summary>
        private static Size ToSize(Size2D size) => new Size(size.Width, size.Height);

        /// <summary>
        /// Creates an unbound view from the item's type; the data is bound through UpdateItem.
        /// </summary>
        public override View GetItemView(int groupIndex, int itemIndex) => CreateViewForType(ResolveItemType(objects[groupIndex][itemIndex]));

        public override void UpdateItem(int groupIndex, int itemIndex, View view)
        {
            BindData((TileView)view, objects[groupIndex][itemIndex]);
        }

        public override void UnloadItemByViewType(int viewType, View view)
        {
            // viewType is not used, and the cast requires the view to be a TileView.
            DisposeItem((TileView)view);
        }

        public override void FocusChange(int groupIndex, int itemIndex, View view, bool focused, bool selected = false)
        {
            // as gives null for a view that is not a TileView, and GetDataItem gives null for bad
            // indices, so HandleFocusChange must accept both nulls.
            HandleFocusChange(view as TileView, GetDataItem(groupIndex, itemIndex), groupIndex, itemIndex, focused, selected);
        }

        public override void ItemVisibleChange(int groupIndex, int itemIndex, View view, ItemVisibleChangeType type)
        {
            ItemVisibleChange(GetDataItem(groupIndex, itemIndex), view as TileView, type);
        }

        public override View GetGroupTitleView(int groupIndex)
        {
            // There is no title when groups is null or the index is past its end.
            if (groups == null || groupIndex >= groups.Count)
            {
                return null;
            }
            // A subclass that keeps the default CreateGroupTitleView gets null here, and that null
            // is then passed to BindGroupTitleView.
            View title = CreateGroupTitleView();
            BindGroupTitleView(title, groups[groupIndex]);
            return title;
        }
    }
}
