using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Interface that should be
    /// implemented in the application.
    /// </summary>
    public abstract class Bridge
    {
        /// <summary>
        /// Override this function to create a customize itemview object.
        /// </summary>
        /// <param name="viewType">The view type of itemview. If application
        /// does not define any itemview type, this type will be UNDEFINED.</param>
        /// <returns>The customized itemview object.</returns>
        public abstract Component OnCreateItemView(string viewType);

        /// <summary>
        /// Override this function to bind data for the itemview.
        /// </summary>
        /// <param name="itemView">The itemview to bind data.</param>
        /// <param name="groupIndex">The groupIndex of itemview to be bound.</param>
        /// <param name="itemIndex">The itemIndex of itemview to be bound.</param>
        public abstract void OnBindItemView(Component itemView,
                                            int groupIndex,
                                            int itemIndex);

        /// <summary>
        /// Override this function to destroy the itemview before the elements
        /// will be removed from widgetview.
        /// </summary>
        /// <param name="itemView">The itemview to be destroyed.</param>
        public abstract void OnDestroyItemView(Component itemView);

        /// <summary>
        /// Should return the groups count of the widget.
        /// </summary>
        /// <returns>The number of groups to be displayed.</returns>
        public abstract int GetGroupCount();

        /// <summary>
        /// Should return the items count of a group.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <returns>The number of items to be displayed in the given group.</returns>
        public abstract int GetItemCount(int groupIndex);

        /// <summary>
        /// Override this function to define a view type of itemview.  Default implementation return Undefined. The preset createad by this view type will be return by OnDefineItemViewPreset.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index.</param>
        /// <returns>The view type of the itemview at the given position.  </returns>
        public virtual string GetItemViewType(int groupIndex,
                                              int itemIndex)
        {
            // Every item shares the "Undefined" view type unless this is overridden.
            return "Undefined";
        }

        /// <summary>
        /// Override this function if the item size is different by item state. The default value is not defined so the size of the focused item is unit size. Undefined state is `Normal` state.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index.</param>
        /// <param name="state">state <see cref="States/>Common.States"/></param>
        /// <returns>The unit size only for the large item size.</returns>
        /// <seealso cref="Common.States"/>
        public virtual UnitSize GetItemSize(int groupIndex,
                                            int itemIndex,
                                            string state)
        {
            // Null means no state-specific size, so the item keeps its unit size.
            return null;
        }

        /// <summary>
        /// Override this function to change the default order of the reminder. The bottom of the views are attached to the reminder.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="itemIndex">The item index.</param>
        /// <param name="itemView">The item view.</param>
        /// <returns>A ItemView that attaches a Reminder. </returns>
        public virtual Component GetReminderView(int groupIndex,
                                                 int itemIndex,
                                                 Component itemView)
        {
            // By default the reminder attaches to the item view itself.
            return itemView;
        }

        /// <summary>
        /// Override this function to get a notification that an item has been moved in
        /// the ScrollableBase by user actions.  To show a different View according to the change of the item, call OnBindItemView.
        /// </summary>
        /// <param name="groupIndex">The current group containing the item.</param>
        /// <param name="fromIndex">The original position of the item.</param>
        /// <param name="toIndex">the new position of the item.</param>
        public virtual void OnItemMoved(int groupIndex,
                                        int fromIndex,
                                        int toIndex)
        {
        }

        /// <summary>
        /// Override this function to get a notification that an item has been updated.
        /// </summary>
        /// <param name="itemView">The itemview to be attached.</param>
        public virtual void OnViewAttachedToWindow(Component itemView)
        {
        }

        /// <summary>
        /// Override this function to get a notification that an item has been removed.
        /// </summary>
        /// <param name="itemView">The itemview to be detached. </param>
        public virtual void OnViewDetachedFromWindow(Component itemView)
        {
        }

        /// <summary>
        /// Override this function to get a notification that a group title has been updated.
        /// </summary>
        /// <param name="groupIndex">The current group containing the item.</param>
        /// <param name="propertyMap">The title property map.</param>
        public virtual void GetTitleTextProperty(int groupIndex,
                                                 Dictionary<string, object> propertyMap)
        {
        }

        /// <summary>
        /// Override this function to get text of group title directly.
        /// </summary>
        /// <param name="groupIndex">The current group containing the item.</param>
        public virtual string GetTitleText(int groupIndex)
        {
            return null;
        }

        /// <summary>
        /// Override this function to determine whether make a divider between items.
        /// </summary>
        /// <param name="groupIndex">The current group containing the item. </param>
        /// <returns>true if divider is needed. </returns>
        public virtual bool IsNeedGroupDivider(int groupIndex)
        {
            // Defaults to GroupDividerEnabled, which is true unless changed.
            return GroupDividerEnabled;
        }

        /// <summary>
        /// Override this function to determin whether render a divider between items.
        /// </summary>
        /// <param name="groupIndex">The current group containing the item.</param>
        /// <param name="itemIndex">The item index in the groupIndex.</param>
        /// <returns>true if divider is needed. </returns>
        public virtual bool IsNeedItemDivider(int groupIndex,
                                              int itemIndex)
        {
            // Defaults to ItemDividerEnabled, which is false unless changed.
            return ItemDividerEnabled;
        }

        internal virtual bool IsGroupFoldable(int groupIndex)
        {
            return false;
        }

        internal virtual Component OnCreateGroupFolder(int groupIndex)
        {
            return null;
        }

        internal virtual void OnBindGroupFolder(Component groupFolder,
                                                int groupIndex)
        {
        }

        /// <summary>
        /// Return the total count of items in the widget.
        /// </summary>
        /// <returns>The sum of items in the widget. </returns>
        public int GetTotalCount()
        {
            // For example, groups holding 3, 0 and 5 items give 8. With no groups the result is 0.
            // GetItemCount is called once per group.
            int sum = 0;
            int groupCount = GetGroupCount();

            for (int g = 0; g < groupCount; ++g)
            {
                sum += GetItemCount(g);
            }
            return sum;
        }

        /// <summary>
        /// Call this funcion when mm item has been added in the group at index.
        /// </summary>
        public void NotifyDataAdded(int groupIndex, int count = 1)
        {
            // The insert index is the group's item count at call time minus the added count. For
            // example, an item count of 4 after adding 1 inserts at index 3.
            NotifyDataInserted(groupIndex, GetItemCount(groupIndex) - count, count);
        }

        /// <summary>
        /// Call this funcion when an item has been added at the end of an existing
        /// list.
        /// </summary>
        public void NotifyDataInserted(int groupIndex, int itemIndex, int count = 1)
        {
            // Insert payload: group, first index, count and a motion flag. This overload always
            // passes 0 for the flag, so motion is disabled.
            ItemEventArgs arg = new ItemEventArgs();
            arg.EventType = ItemEventTypes.Insert;
            arg.param[0] = groupIndex;
            arg.param[1] = itemIndex;
            arg.param[2] = count;
            arg.param[3] = Convert.ToInt32(false);

            OnItemEvent(this, arg);
        }

        public void NotifyDataInserted(int groupIndex, int itemIndex, bool motionEnabled)
        {
            ItemEventArgs arg = new ItemEventArgs();
            arg.EventType = ItemEventTypes.Insert;
            arg.param[0] = groupIndex;
            arg.param[1] = itemIndex;
            arg.param[2] = 1;
            // The bool is carried as 1 for true and 0 for false because the payload is int-only.
            arg.param[3] = Convert.ToInt32(motionEnabled);

            OnItemEvent(this, arg);
        }

        /// <summary>
        /// Call this funcion when the item in the groupIndex and  itemIndex has been
        /// removed.
        /// You MUST inform Bridge with this API that the item set has changed.
        /// </summary>
        /// <param name="groupIndex">The group index where item is located.</param>
        /// <param name="itemIndex">The index of the first item that has been added.</param>
        /// <param name="count">The number of items removed.</param>
        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count = 1)
        {
            ItemEventArgs arg = new ItemEventArgs();
            arg.EventType = ItemEventTypes.Remove;
            arg.param[0] = groupIndex;
            arg.param[1] = itemIndex;
            arg.param[2] = count;
            // Remove payload: group, first index and count. The fourth slot stays at its default
            // of 0.
            OnItemEvent(this, arg);
        }

        /// <summary>
        /// Call this funcion when item at groupIndex  and fromIndex has been
        /// changed.
        /// You MUST inform Bridge with this API that the item set has changed.
        /// </summary>
        /// <param name="groupIndex">The group index where item is located.</param>
        /// <param name="fromIndex">The index of the first item that has been cahnged.</param>
        /// <param name="count">The number of items changed.</param>
        public void NotifyDataChanged(int groupIndex, int itemIndex, int count = 1)
        {
            ItemEventArgs arg = new ItemEventArgs();
            arg.EventType = ItemEventTypes.Change;
            arg.param[0] = groupIndex;
            arg.param[1] = itemIndex;
            arg.param[2] = count;

            OnItemEvent(this, arg);
        }

        /// <summary>
        /// Call this funcion when an item in groupIndex and fromIndex  has been moved
        /// to groupIndex and toIndex.
        /// </summary>
        /// <param name="groupIndex">The group index where item is located.</param>
        /// <param name="fromIndex">The current position of the item.</param>
        /// <param name="toIndex">the future position of the item.</param>
        public void NotifyDataMoved(int groupIndex, int fromIndex, int toIndex)
        {
            ItemEventArgs arg = new ItemEventArgs();
            arg.EventType = ItemEventTypes.Move;
            arg.param[0] = groupIndex;
            arg.param[1] = fromIndex;
            // Move reuses the payload slots: the third slot holds toIndex, not a count.
            arg.param[2] = toIndex;

            OnItemEvent(this, arg);
        }

        /// <summary>
        /// Call this funcion when the item status has been changed.
        /// </summary>
        public void NotifyDataReset()
        {
            ItemEventArgs arg = new ItemEventArgs();
            arg.EventType = ItemEventTypes.Reset;
            // The plain reset sends a recycle flag of 0.
            arg.param[0] = Convert.ToInt32(false);

            OnItemEvent(this, arg);
        }

        /// <summary>
        /// Call this funcion when the item status mode has been changed.
        /// Recycle feature work only OnBindItemView.
        /// </summary>
        /// <param name="recycleEnabled">the item status mode.</param>
        public void NotifyDataReset(bool recycleEnabled)
        {
            ItemEventArgs arg = new ItemEventArgs();
            arg.EventType = ItemEventTypes.Reset;
            arg.param[0] = Convert.ToInt32(recycleEnabled);

            OnItemEvent(this, arg);
        }

        /// <summary>
        /// Call this funcion when the item status has been changed.
        /// </summary>
        public void NotifyDataReset(int groupIndex, int itemIndex, int offset)
        {
            // ResetTo payload: group, item and offset. It is a separate event type from Reset, so
            // handlers must tell the two apart.
            ItemEventArgs arg = new ItemEventArgs();
            arg.EventType = ItemEventTypes.ResetTo;
            arg.param[0] = groupIndex;
            arg.param[1] = itemIndex;
            arg.param[2] = offset;

            OnItemEvent(this, arg);
        }

        private void OnItemEvent(object sender, ItemEventArgs e)
        {
            // With no subscribers every notification is a no-op.
            itemEventHandlers?.Invoke(sender, e);
        }

        internal bool GroupDividerEnabled { get; set; } = true;

        internal bool ItemDividerEnabled { get; set; } = false;

        internal class ItemEventArgs : EventArgs
        {
            public ItemEventTypes EventType { get; set; }
            /// <summary>
            /// Fixed four-slot payload. Its meaning depends on EventType as filled by the Notify
            /// methods above.
            /// </summary>
            public int[] param = new int[4];
        }

        internal event EventHandler<ItemEventArgs> ItemEvent
        {
            add
            {
                itemEventHandlers += value;
            }

            remove
            {
                itemEventHandlers -= value;
            }
        }

        internal enum ItemEventTypes
        {
            Insert,
            Remove,
            Move,
            Change,
            Reset,
            ResetTo
        }

        protected Bridge()
        {
        }

        private EventHandler<ItemEventArgs> itemEventHandlers;

    }
}
