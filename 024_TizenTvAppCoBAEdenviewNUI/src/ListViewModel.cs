/*
 * Builds a two-level list from a tile tree: the visible children of a root tile become groups, and
 * each group's visible children that have a current element become that group's item list. SetRoot
 * rebuilds both lists and sends a reset. After that, a model data-change under the root, a shown
 * group or a hidden group starts an update loop. Each update keeps the old lists as backups,
 * rebuilds them, and diffs old against new, sending group events before each group's item events.
 * Position and focus lookups always read the current lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    // Abstract ListViewModel class. 
    // For tileView, abstract view model will regard root->3dMenu->thumbnail
    // So 3dMenu will be list group item, thumbnail will be list child item.
    // For quickmenu, abstract view model will regard root->dummy tile->quickmenu
    // So dummy tile will be list group item, quickmenu will be list child item.
    internal class ListViewModel : FSViewModelBase
    {
        /// <summary>
        /// Whether group tiles with no items are kept.
        /// </summary>
        protected virtual bool KeepEmptyGroups { get => false; }

        /// <summary>
        /// Set in the constructor to the runtime type name, so subclasses log under their own name.
        /// </summary>
        protected string LogTag;

        protected Tile root = null;
        /// <summary>
        /// Each list in items belongs to the group at the same index in groups, because the base
        /// GenerateItems appends exactly one list per kept group.
        /// </summary>
        protected List<TileViewModel> groups { get; private set; } = new List<TileViewModel>();
        protected List<List<TileViewModel>> items { get; private set; } = new List<List<TileViewModel>>();

        // backup lists for diff and update
        private List<TileViewModel> groupsBackup = null;
        /// <summary>
        /// Non-null only while UpdateAndNotifyViewChange runs, so GetTileViewModel reads a non-null
        /// itemsBackup as "a diff is in progress".
        /// </summary>
        private List<List<TileViewModel>> itemsBackup = null;

        // hidden tiles out of visibility filter
        private List<Tile> hiddenGroups = new List<Tile>();

        /// <summary>
        /// Set by every OnDataChanged call, including one that arrives while an update is running,
        /// so the update loop makes one more pass.
        /// </summary>
        private bool updateRequested = false;
        private bool updateInProgress = false;
        /// <summary>
        /// Counts passes of the current update loop and goes back to zero when the loop ends.
        /// </summary>
        private int consequentUpdateCount = 0;

        /// <summary>
        /// Counts every child scanned by GetVisibleChildren, whether visible or not, since the last
        /// reset in GenerateGroupsAndItems.
        /// </summary>
        private int refCount = 0; // for debug purpose

        public ListViewModel(FSModelBase model) : base(model)
        {
            LogTag = GetType().Name;
        }

        /// <summary>
        /// Rebuilds without diffing, because no backups are set here, then sends a single reset so
        /// the view reloads everything.
        /// </summary>
        internal void SetRoot(Tile rootTile)
        {
            FSLogger.Debug(LogTag + ".SetRoot " + rootTile?.ID);
            root = rootTile;
            RefreshViewModel();

            FSLogger.Debug(LogTag + ".SetRoot " + rootTile?.ID + " resetting...");
            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelReset));
            FSLogger.Debug(LogTag + ".SetRoot " + rootTile?.ID + " done");
        }

        internal Tile GetRoot()
        {
            return root;
        }

        /// <summary>
        /// Only drops the root, so groups and items keep their contents until the next refresh.
        /// </summary>
        internal void Clear()
        {
            root = null;
        }

        /// <summary>
        /// A null parent or a null child list gives an empty result. With allowNullElement false,
        /// visible tiles without a CurrentElement are logged and left out. The child list is locked
        /// while it is read.
        /// </summary>
        private IReadOnlyList<TileViewModel> GetVisibleChildren(Tile parent, bool allowNullElement)
        {
            var children = parent == null ? null : refModel.GetChildren(parent);
            if (children == null) children = new List<Tile>();

            var tileVMs = new List<TileViewModel>(children.Count);
            lock (children)
            {
                foreach (Tile tile in children)
                {
                    // For dynamic profile(terra/proxima/lens2), it block other tiles which are without data  for meta, all
                    // Assume that 'terra' & 'dhcategory' tiles are dynamic profile, So bypass the visibility checking in this tiles
                    if (tile?.IsVisible() == true ||((root.ID == "s/terra.layer" || root.ID?.Contains("d/dhcategory.layer") == true) && tile?.Visible == true))
                    {
                        if (allowNullElement || tile.CurrentElement != null)
                        {
                            tileVMs.Add(new TileViewModel(tile));
                        }
                        else
                        {
                            FSLogger.Error("Null CurrentElement for tile: " + tile.ID);
                        }
                    }
                    refCount++;
                }
            }
            // The "invisible" figure is children minus results, so it also counts tiles dropped
            // for a null CurrentElement.
            FSLogger.Debug($"{LogTag}.GetVisibleChildren {parent?.ID} returned {tileVMs.Count} items (there are also {children.Count - tileVMs.Count } invisible items)");
            return tileVMs;
        }

        /// <summary>
        /// Groups may lack a CurrentElement, but items may not. refCount is reset after the root
        /// scan, so it ends as the number of children scanned across all visible groups. For
        /// example, two groups with 4 and 3 children give 7, even if some are hidden.
        /// </summary>
        protected virtual (List<TileViewModel> groupList, List<List<TileViewModel>> dataList) GenerateGroupsAndItems()
        {
            var groupParams = GetVisibleChildren(root, true);
            var dataLists = new List<List<TileViewModel>>();
            var groupList = new List<TileViewModel>();

            refCount = 0;
            foreach (var group in groupParams)
            {
                var tileList = GetVisibleChildren(group.Tile, false); // Drop null itemVM

                // A group with no usable items is dropped unless a subclass keeps empty groups.
                if (tileList.Count > 0 || KeepEmptyGroups)
                {
                    // A group with this ID is never added, even when it has items, so its tile
                    // ends up in hiddenGroups.
                    if (group.Tile.ID != "s/terra.layer")
                    {
                        // Subclasses can override GenerateItems to shape the lists. They are
                        // passed the shared dataLists to append to.
                        GenerateItems(group.Tile.ID, tileList, ref dataLists);
                        groupList.Add(group);
                        FSLogger.Debug($"{LogTag} Group {group.Tile.ID}, Item count = {tileList?.Count}");
                    }

                }
            }

            return (groupList, dataLists);
        }

        protected virtual void GenerateItems(string groupID, IReadOnlyList<TileViewModel> tileList, ref List<List<TileViewModel>> items)
        {
            items.Add(tileList.ToList());
        }

        /// <summary>
        /// Tiles under the root that did not become groups, because they were invisible, empty or
        /// excluded, are stored as hiddenGroups. A change under one of them still triggers an
        /// update, so a group that gains items can appear.
        /// </summary>
        private void RefreshViewModel()
        {
            FSLogger.Debug(LogTag + ".RefreshViewModel with root = " + root?.ID);
            // backup
            var hiddenTileList = refModel.GetChildren(root) ?? new List<Tile>();

            var result = GenerateGroupsAndItems();
            groups = result.groupList;
            items = result.dataList;

            hiddenGroups = hiddenTileList.Where(group => groups.Find(vm => vm.Tile == group) == null).ToList();
            FSLogger.Debug(LogTag + ".RefreshViewModel items = " + TileUtils.Describe(items));
        }

        /// <summary>
        /// Sums item counts over all groups. For example, lists of 2 and 1 items give 3.
        /// </summary>
        internal int GetTotalCount()
        {
            return items.Sum(sublist => sublist.Count);
        }
        internal int GetRefModelTotalCount()
        {
            return refCount;
        }
        /// <summary>
        /// Returns the current list object. A later refresh replaces it rather than changing it, so
        /// an older reference keeps the old data.
        /// </summary>
        internal IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList()
        {
            return items;
        }

        internal IReadOnlyList<TileViewModel> GetGroupList()
        {
            return groups;
        }

        /// <summary>
        /// Compares tiles by reference and returns -1 when the tile is not a shown group.
        /// </summary>
        protected int FindGroupIndex(Tile group)
        {
            return groups.FindIndex(vm => vm.Tile == group);
        }

        /// <summary>
        /// Find child tile position through iterating data to find tile.
        /// The position index may be composed of 
        ///  1) groupIndex and itemIndex
        ///  2) itemIndex only (like simple listview).
        /// </summary>
        /// <param name="tile"></param>
        /// <returns>Position index structure</returns>
        internal virtual Position FindChildPosition(Tile tile)
        {
            // Scans groups in order and items within each group, returning the first match, or
            // null when the tile is not among the current items.
            for (int i = 0; i < items.Count; i++)
                for (int j = 0; j < items[i].Count; j++)
                    if (items[i][j].Tile == tile)
                        return new Position(i, j);
            return null;
        }

        /// <summary>
        /// Find the position not exceed the given position
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        internal Position GetMaxBoundPosition(int groupIndex, int itemIndex)
        {
            // Clamps to the last non-empty group. With item counts [2,0,3,0], asking for (3,5)
            // gives group 2, which differs from 3, so the item is 3-1 = 2, giving (2,2). Asking
            // for (0,5) keeps group 0 and gives item min(5,1) = 1. If all groups are empty the
            // result is null. If the group asked for is empty but a later one is not, the item
            // becomes -1.
            var group = Math.Min(groupIndex, items.FindLastIndex(it => it.Count > 0));
            if (group == -1)
                return null;
            int item;
            if (group == groupIndex)
                item = Math.Min(itemIndex, items[groupIndex].Count - 1);
            else
                item = items[group].Count - 1;
            return new Position(group, item);
        }

        /// <summary>
        /// Scans in group then item order. Tiles with a null CurrentElement or a non-focusable
        /// element are skipped, and null is returned when nothing can take focus.
        /// </summary>
        internal Position GetInitialFocusPosition()
        {
            for (int i = 0; i < items.Count; i++)
            {
                for (int j = 0; j < items[i].Count; j++)
                {
                    if (items[i][j].CurrentElement?.TileFocusable == true)
                    {
                        FSLogger.Debug($"tile({i},{j}) is first focusable!");
                        return new Position(i, j);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// prevFocusTile is not read, so the result always equals GetInitialFocusPosition.
        /// </summary>
        internal Position GetNextFocusablePosition(Tile prevFocusTile)
        {
            return GetInitialFocusPosition();
        }

        internal Position GetPosition(Tile tile)
        {
            return FindChildPosition(tile);
        }

        /// <summary>
        /// Returns null for -1 indexes and for a group index past the end. During a diff, an item
        /// index past the end is clamped to the group's last item. For example, a request for 5 in
        /// a group of 3 gives index 2. Outside a diff the same request fails the assert and returns
        /// null.
        /// </summary>
        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            if (!FSLogger.Assert(!(groupIndex == -1 || itemIndex == -1),
                $"{LogTag} Shouldn't get TileViewModel for item (-1;-1)")) return null;

            if (groupIndex >= items.Count)
            {
                // The attached view requests outdated data, return null and do not fix
                FSLogger.Error($"{LogTag} Avoid beyond upper bound: group={groupIndex} item={itemIndex} groupCount={items.Count}");
                return null;
            }
            if (!(itemIndex < items[groupIndex].Count))
            {
                // handle focusBubbling item out of range
                if (itemsBackup != null)
                    itemIndex = items[groupIndex].Count - 1;
            }
            if (!FSLogger.Assert(itemIndex < items[groupIndex].Count,
                $"{LogTag} Avoid beyond upper bound: group={groupIndex} item={itemIndex} itemCount={items[groupIndex].Count}" ))
                return null;

            return items[groupIndex][itemIndex];
        }

        /// <summary>
        /// Remove callbacks receive a null tile and only use the index.
        /// </summary>
        delegate void DiffAction(TileViewModel tile = null, int itemIndex = -1);

        /// <summary>
        /// The member order matters: ExecuteDiff steps down with level + 1, and RecursiveDiff does
        /// nothing at None, which ends the recursion after items.
        /// </summary>
        enum DiffLevel
        {
            Group, Item, None
        }

        /// <summary>
        /// Only ModelDataChanged is handled. Other event types end up only in the base handler.
        /// </summary>
        public override void OnNotify(FSModelEventArgs args)
        {
            FSLogger.Debug(LogTag + ".OnNotify " + args.ToString());
            base.OnNotify(args);

            // Note that visibile DHTiles will be grouped to root tile( or group tile), which will be
            // shown at second layer(3dmenu, maincontent), So the flow doesn't need to handle
            // visibilty property update on child tile in OnNotify. 
            switch (args.Type)
            {
                case FSEventArgs.FSEventType.ModelDataChanged:
                    {
                        // The parent may be the root, a shown group, or a tile that was hidden at
                        // the last refresh.
                        if (root == args.Parent || FindGroupIndex(args.Parent) != -1 || hiddenGroups.Contains(args.Parent))
                        {
                            FSLogger.Debug(LogTag + ".ModelDataChanged at parent = " + args.Parent?.ID);
                            OnDataChanged();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The listview's data may change due to FSModel (XTile::OnTileElementChanged) changes, 
        /// this method is used to delegate from model to view. 
        /// After update, time complexity could be over O(1), make limit for update counts.
        /// </summary>
        protected virtual void OnDataChanged()
        {
            // A count of two or more means the loop is already on a further pass. This is logged,
            // but the request is still taken.
            if (consequentUpdateCount >= 2)
            {
                FSLogger.Error("Too many update iteration, please check the logs");
            }
            updateRequested = true;
            // A call that arrives during an update, for example from a view reacting to a
            // notification, only sets the flag. The running loop then does another full pass
            // instead of nesting a second update.
            if (updateInProgress) return; // guard the recurrent calling 

            while (updateRequested)
            {
                updateRequested = false;
                updateInProgress = true;
                consequentUpdateCount++;
                UpdateAndNotifyViewChange();
                updateInProgress = false;
            }
            consequentUpdateCount = 0;
        }

        protected void UpdateAndNotifyViewChange()
        {
            FSLogger.Debug(LogTag + ".UpdateAndNotifyViewChange");

            // The backups must take the old list objects before RefreshViewModel, because the
            // refresh assigns new lists and leaves these unchanged for the diff.
            groupsBackup = groups;
            itemsBackup = items;
            RefreshViewModel(); // regenerate groups and items

            RecursiveDiff();

            // Clearing the backups ends the window in which GetTileViewModel clamps item indexes.
            groupsBackup = null;
            itemsBackup = null;

            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelDiffFinished));
        }

        private void NotifyReset()
        {
            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelReset));
        }

        private void NotifyInsertChild(TileViewModel tile, int groupIndex, int itemIndex)
        {
            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelInsertItem, tile: tile, groupIndex: groupIndex, itemIndex: itemIndex));
        }
        private void NotifyInsertGroup(TileViewModel group, int groupIndex)
        {
            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelInsertGroup, tile: group, groupIndex: groupIndex));
        }
        private void NotifyRemoveChild(int groupIndex, int itemIndex)
        {
            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelRemoveItem, groupIndex: groupIndex, itemIndex: itemIndex));
        }
        private void NotifyRemoveGroup(int groupIndex)
        {
            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelRemoveGroup, groupIndex: groupIndex));
        }
        private void NotifyUpdateChild(TileViewModel tile, int groupIndex, int itemIndex)
        {
            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelUpdateItem, tile: tile, groupIndex: groupIndex, itemIndex: itemIndex));
        }
        private void NotifyUpdateGroup(TileViewModel tile, int groupIndex)
        {
            Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelUpdateGroup, tile: tile, groupIndex: groupIndex));
        }

        /// <summary>
        /// The indexes are not checked here. The tile is passed on only when the model is an
        /// FSEdenModel.
        /// </summary>
        public virtual void OnItemClick(int groupIndex, int itemIndex)
        {
            (refModel as FSEdenModel)?.OnItemClick(items[groupIndex][itemIndex].Tile);
        }

        // Do the item list diff
        private void ExecuteDiff(List<TileViewModel> beforeItems, List<TileViewModel> afterItems, DiffAction insertCallback, DiffAction removeCallback, DiffAction updateCallback, DiffLevel level)
        {
            // Matching runs from both ends with SameTile. Matched head and tail pairs get an
            // update only when their versions differ. Middle positions are paired by index as
            // replacements, and the length difference becomes inserts or removes. For example,
            // before [A,B,C,D] and after [A,X,D] give head 1 and tail 1: X replaces at index 1,
            // index 2 (C) is removed, and D at index 2 is updated if its version changed.
            DiffLevel nextLevel = level + 1;
            int beforeLen = beforeItems.Count;
            int afterLen = afterItems.Count;

            // Accending order iteration from head
            int numCommonHead = beforeItems.FindCommonHeadLength(afterItems, (tile1, tile2) => tile1.SameTile(tile2));
            int numCommonTail = beforeItems.FindCommonTailLength(afterItems, (tile1, tile2) => tile1.SameTile(tile2));

            FSLogger.Debug(LogTag + " Diff between:");

            FSLogger.Debug("                before= " + TileUtils.Describe(beforeItems) );
            FSLogger.Debug("                 after= " + TileUtils.Describe(afterItems));

            FSLogger.Debug("Keeping head " + TileUtils.Describe(beforeItems, 0, numCommonHead));
            FSLogger.Debug("Keeping tail " + TileUtils.Describe(beforeItems, beforeItems.Count-numCommonTail, numCommonTail));
            for (int i = 0; i < numCommonHead; ++i)
            {
                if (!beforeItems[i].HasSameVersion(afterItems[i]))
                {
                    FSLogger.Debug("Replacing " + beforeItems[i].ToString() + " with " + afterItems[i].ToString());
                    updateCallback(afterItems[i], i);
                }
                // Each kept position also has its children diffed one level down. At item level
                // this call does nothing.
                RecursiveDiff(i, i, nextLevel);
            }

            // Equal lengths with the whole list matched at the head leave nothing to insert,
            // remove or check at the tail.
            if ((numCommonHead == beforeLen) && (beforeLen == afterLen))
            {
                FSLogger.Debug("View model items are not changed, only may be updated");
            }
            else
            {
                if (beforeLen < afterLen)
                {
                    for (int i = numCommonHead; i < beforeLen - numCommonTail; i++)
                    {
                        FSLogger.Debug("Replacing " + beforeItems[i].ToString() + " with " + afterItems[i].ToString());
                        updateCallback(afterItems[i], i);
                        RecursiveDiff(i, i, nextLevel);
                    }
                    // For example, before [A,D] and after [A,B,C,D] give head 1 and tail 1, so
                    // there are no replacements and B and C are inserted at 1 and 2.
                    for (int i = beforeLen - numCommonTail; i < afterLen - numCommonTail; i++)
                    {
                        FSLogger.Debug($"Inserting {afterItems[i].ToString()} to {i}");
                        insertCallback(afterItems[i], i);
                        // A new group has no old children, so -1 makes its items diff against an
                        // empty list, which sends one insert per item.
                        RecursiveDiff(-1, i, nextLevel);
                    }
                }
                else
                {
                    for (int i = numCommonHead; i < afterLen - numCommonTail; i++)
                    {
                        FSLogger.Debug("Replacing " + beforeItems[i].ToString() + " with " + afterItems[i].ToString());
                        updateCallback(afterItems[i], i);
                        RecursiveDiff(i, i, nextLevel);
                    }
                    // Removal runs from the highest index down, so each index sent to the view is
                    // still valid when it is applied.
                    for (int i = beforeLen - numCommonTail - 1; i >= afterLen - numCommonTail; i--)
                    {
                        FSLogger.Debug("Removing " + beforeItems[i].ToString());
                        removeCallback(null, i);
                    }
                }

                // update tail
                for (int i = numCommonTail; i > 0; i--)
                {
                    // Tail pairs are counted from each list's own end, and updates use the new
                    // list's index.
                    if (!beforeItems[beforeLen - i].HasSameVersion(afterItems[afterLen - i]))
                    {
                        updateCallback(afterItems[afterLen - i], afterLen - i);
                    }
                    RecursiveDiff(beforeLen - i, afterLen - i, nextLevel);
                }
            }
        }

        // the order is matter to update, we should update group first, then groups's child data should be updated
        // This function does diff and UIUpdate to attached view
        private void RecursiveDiff(int beforeIndex=-1, int afterIndex=-1, DiffLevel level = DiffLevel.Group)
        {
            // The diff is sent to the view in order: group changes first, then each group's item
            // changes.
            if (level == DiffLevel.Group)
            {
                // A changed group count sends only a reset. With equal counts, ExecuteDiff can
                // only produce group updates, so group insert and remove events are never sent
                // from here.
                if (groupsBackup.Count != groups.Count)
                {
                    NotifyReset();
                }
                else
                {
                    ExecuteDiff(groupsBackup, groups,
                    (tile, index) => NotifyInsertGroup(tile, index),
                    (tile, index) => NotifyRemoveGroup(index),
                    (tile, index) => NotifyUpdateGroup(tile, index),
                    level);
                }
            }
            else if (level == DiffLevel.Item)
            {
                // afterIndex names the group in the new lists, so every item event carries the
                // group position the view will show. A group with no old counterpart is diffed
                // against an empty list.
                ExecuteDiff(beforeIndex != -1 ? itemsBackup[beforeIndex] : new List<TileViewModel>(), items[afterIndex],
                    (tile, index) => NotifyInsertChild(tile, afterIndex, index),
                    (tile, index) => NotifyRemoveChild(afterIndex, index),
                    (tile, index) => NotifyUpdateChild(tile, afterIndex, index),
                    level);
            }
        }

        /// <summary>
        /// For 1 dimension, group index must be -1.
        /// </summary>
        public class Position
        {
            /// <summary>
            /// A 1-D position uses -1 here, but the lookups in this class always return a real
            /// group index.
            /// </summary>
            public int Group { get; private set; }
            public int Item { get; private set; }

            /// <summary>
            /// Set only by the three-argument constructor, and 0 otherwise.
            /// </summary>
            public int Offset { get; private set; }

            public Position(int group, int item)
            {
                Group = group;
                Item = item;
            }

            public Position(int group, int item, int offset) : this(group, item)
            {
                Offset = offset;
            }

            /// <summary>
            /// Offset is left out of the text.
            /// </summary>
            public override string ToString()
            {
                return $"[group={Group} item={Item}]";
            }
        }
    }
}
