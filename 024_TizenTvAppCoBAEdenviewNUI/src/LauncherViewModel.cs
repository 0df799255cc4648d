/*
 * Builds the launcher's grouped tile lists and runs the tile move mode on top of them. For the
 * "s/system.layer" group, GenerateItems folds every System tile flagged as a composition item into
 * one CompositeTileViewModel. AddMoveTile records the tiles being moved and their group.
 * GenerateGroupsAndItems then collapses those tiles into a single view model placed at the current
 * shift. ItemMoved swaps entries and accumulates the shift, and FinishMoving commits the order to
 * the model tile by tile before clearing the move state. FindChildPosition and GetNeighbourTiles
 * resolve tiles through composite sub-items via CompositePosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class LauncherViewModel : ListViewModel
    {
        /// <summary>
        /// Opts into the base class keeping groups with no tiles, so an inner list can be empty;
        /// the left and right walks in GetNeighbourTiles check for that case.
        /// </summary>
        protected override bool KeepEmptyGroups => true;

        /// <summary>
        /// A Position that also carries the index of a tile inside a CompositeTileViewModel;
        /// FindChildPosition returns it for composite members, and GetNeighbourTiles starts its
        /// walks from SubItem.
        /// </summary>
        internal class CompositePosition : Position
        {
            internal int SubItem { get; private set; }
            internal CompositePosition(int group, int item, int subItem) : base(group, item)
            {
                SubItem = subItem;
            }
            public override string ToString()
            {
                return $"[group={Group} item={Item} subItem={SubItem}]";
            }
        }

        /// <summary>
        /// Tiles chosen for moving, in the order they were added; the first one still present in
        /// the moving group becomes the origin, and FinishMoving commits them in this order.
        /// </summary>
        List<Tile> movingTiles = new List<Tile>();
        /// <summary>
        /// Offset of the merged moving tile from the origin's unmoved index; ItemMoved adds to it
        /// and GenerateGroupsAndItems clamps it to the group's bounds.
        /// </summary>
        int moveShift = 0;
        /// <summary>
        /// -1 outside move mode; otherwise the group of the first tile added by AddMoveTile.
        /// </summary>
        int movingGroupIndex = -1;
        /// <summary>
        /// Index of the origin after the other moving tiles are taken out of the group; set in
        /// GenerateGroupsAndItems and read by GetMovingPosition and FinishMoving.
        /// </summary>
        int movingItemInitialIndex = -1;

        public LauncherViewModel(FSEdenModel model) : base(model)
        {

        }

        public void MoveData(int groupIndex, int fromIndex, int toIndex)
        {
            UpdateAndNotifyViewChange();
        }

        /// <summary>
        /// Takes the base lists and, in move mode, rewrites only the moving group: other moving
        /// tiles are removed and the origin's slot is replaced by one view model shifted by
        /// moveShift. Example: group [A,B,C,D,E], moving [B,D], moveShift 2 gives [A,C,E] with the
        /// merged tile inserted at index 3. Inserting at index == Count is allowed, so the merged
        /// tile can end up last.
        /// </summary>
        override protected (List<TileViewModel> groupList, List<List<TileViewModel>> dataList) GenerateGroupsAndItems()
        {
            var res = base.GenerateGroupsAndItems();
            List<TileViewModel> allItems = res.groupList;
            List<List<TileViewModel>> items = res.dataList;
            FSLogger.Debug($"original:{TileUtils.Describe(items)}");

            if (movingGroupIndex != -1)
            {
                var movingGroupItems = items[movingGroupIndex];

                FSLogger.Debug($"movingGroupItems = {TileUtils.Describe(movingGroupItems)}");
                FSLogger.Debug($"movingTiles = {TileUtils.Describe(movingTiles)}");

                // Drops tiles that are no longer in the moving group, such as tiles added from
                // another group or tiles the model removed.
                movingTiles.RemoveAll(tile => movingGroupItems.Find(tvm => tvm.Tile == tile) == null);
                var movingOrigin = movingTiles.FirstOrDefault();
                FSLogger.Debug($"Moving origin = {movingOrigin?.ID}");

                // With no tiles left, the lists are returned unchanged while movingGroupIndex
                // stays set; OnDataChanged reacts to exactly this state with a cancel
                // notification.
                if (movingOrigin == null)
                {
                    FSLogger.Debug("No movable tiles, will cancel move mode");
                    return (allItems, items);
                }

                // Keeps the origin in place so its index can serve as the anchor for the shift.
                movingGroupItems.RemoveAll(tvm => movingTiles.Contains(tvm.Tile) && tvm.Tile != movingOrigin);

                var unmovedPosition = movingGroupItems.FindIndex(tvm => tvm.Tile == movingOrigin);

                FSLogger.Debug($"unmovedPosition = {unmovedPosition}");
                movingItemInitialIndex = unmovedPosition;
                var movedPosition = unmovedPosition + moveShift;
                // Clamps to the shortened list. Example: unmovedPosition 1 and moveShift 5 on a
                // 4-item list gives movedPosition 3, so moveShift becomes 2.
                if (movedPosition < 0)
                    movedPosition = 0;
                if (movedPosition >= movingGroupItems.Count)
                    movedPosition = movingGroupItems.Count - 1;
                // Writes the clamped shift back so GetMovingPosition and FinishMoving use the
                // index where the merged tile really sits.
                moveShift = movedPosition - unmovedPosition;

                FSLogger.Debug($"movedPosition = {movedPosition}");

                // Several moving tiles are shown as one MultiTileViewModel; a single tile gets a
                // fresh TileViewModel.
                TileViewModel movingTile = (movingTiles.Count > 1)
                    ? new MultiTileViewModel(movingTiles)
                    : new TileViewModel(movingOrigin);

                movingGroupItems.RemoveAt(unmovedPosition);
                movingGroupItems.Insert(movedPosition, movingTile);

                FSLogger.Debug($"movingGroupItems = {TileUtils.Describe(movingGroupItems)}");
            }
            FSLogger.Debug($"returning:{TileUtils.Describe(items)}");
            return (allItems, items);
        }

        /// <summary>
        /// Other groups get a copy of their tile list. In the system group, all System tiles whose
        /// UI extension marks them as composition items go into one CompositeTileViewModel, placed
        /// where the first of them appears. Example: [X, S1, Y, S2] becomes [X, Composite(S1,S2),
        /// Y]. Tiles without a CurrentElement are logged and left out.
        /// </summary>
        override protected void GenerateItems(string groupID, IReadOnlyList<TileViewModel> tileList, ref List<List<TileViewModel>> items)
        {
            if ("s/system.layer" != groupID)
            {
                FSLogger.Debug($"not system layers");
                items.Add(tileList.ToList());
            }
            else
            {
                FSLogger.Debug($"system layers");
                var compositeItemList = new List<TileViewModel>();
                items.Add(compositeItemList);

                CompositeTileViewModel CompositeTile = null;
                foreach (TileViewModel tile in tileList)
                {
                    if (tile.CurrentElement is null)
                    {
                        FSLogger.Error(new Exception("tile.CurrentElement is null"));
                        continue;
                    }

                    // A missing UiExtension gives a null object, and the null-conditional below
                    // then leaves compositionItem false.
                    FluxSystemView.Extension extensionObj = tile.CurrentElement.UiExtension?.ToObject<FluxSystemView.Extension>();

                    bool compositionItem = extensionObj?.composition_item == true;


                    FSLogger.Debug($"{tile.CurrentElement.Title} - compositionItem : {compositionItem}");

                    if (tile.CurrentElement.Type == "System" && compositionItem == true)
                    {
                        FSLogger.Debug($"type is System, title is {tile.CurrentElement.Title}");
                        if (CompositeTile == null)
                        {
                            CompositeTile = new CompositeTileViewModel(new List<TileViewModel>());
                            compositeItemList.Add(CompositeTile);
                        }
                        CompositeTile.Tiles.Add(tile);
                    }
                    else
                    {
                        FSLogger.Debug($"type is {tile.CurrentElement.Type}, title is {tile.CurrentElement.Title}");
                        compositeItemList.Add(tile);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a one-group outer list whose inner list is the same instance as the one in
        /// items, so changes to it show in both.
        /// </summary>
        internal IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList(int groupIndex)
        {
            return new List<List<TileViewModel>> { items[groupIndex] };
        }

        /// <summary>
        /// The first tile resets the shift and fixes the moving group. Later tiles from other
        /// groups are still recorded, but GenerateGroupsAndItems discards them. A duplicate tile is
        /// ignored, though the view is still refreshed. GetMovingPosition depends on
        /// movingItemInitialIndex, which is set in GenerateGroupsAndItems, so it is read only after
        /// the refresh.
        /// </summary>
        internal void AddMoveTile(Tile tile)
        {
            Position pos = FindChildPosition(tile);

            if (pos != null)
            {
                if (movingTiles.Count == 0)
                {
                    moveShift = 0;
                    movingGroupIndex = pos.Group;
                }
                if (!movingTiles.Contains(tile))
                {
                    movingTiles.Add(tile);
                }
                UpdateAndNotifyViewChange();

                Position movingPos = GetMovingPosition();
                FSLogger.Debug($"movingGroupIndex={movingPos?.Group} movingItemIndex={movingPos?.Item}");
            }
            else
            {
                FSLogger.Error($"Couldn't find movable tile {tile?.ID} in launcher: {TileUtils.Describe(items)}");
            }
        }

        internal bool IsMovingMode()
        {
            return movingTiles.Count > 0;
        }

        /// <summary>
        /// Goes two levels up the model hierarchy (parent of the parent) and returns that tile's
        /// position; returns null if either level is missing.
        /// </summary>
        internal Position FindParentPosition(Tile acceleratorTile)
        {
            var parentTile = (refModel as FSEdenModel)?.GetParent(acceleratorTile);
            parentTile = parentTile != null ? (refModel as FSEdenModel)?.GetParent(parentTile) : null;
            return parentTile != null ? GetPosition(parentTile) : null;
        }

        /// <summary>
        /// Scans the groups in order. Tiles inside a composite are matched by sub-tile and reported
        /// as a CompositePosition; an entry with the "CompositeTileView" type is never matched by
        /// its own Tile.
        /// </summary>
        internal override Position FindChildPosition(Tile tile)
        {
            for (int i = 0; i < items.Count; i++)
            {
                for (int j = 0; j < items[i].Count; j++)
                {
                    // composite-tile-model
                    if (items[i][j].Type == "CompositeTileView")
                    {
                        if (items[i][j] is CompositeTileViewModel composite)
                        {
                            for (int k = 0; k < composite.Tiles.Count; ++k)
                            {
                                if (composite.Tiles[k].Tile == tile)
                                {
                                    return new CompositePosition(i, j, k);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (items[i][j].Tile == tile)
                        {
                            return new Position(i, j);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Move mode is cancelled only when the tiles have all gone while a group is still set.
        /// FinishMoving resets movingGroupIndex to -1, so a normal finish does not trigger it.
        /// </summary>
        protected override void OnDataChanged()
        {
            base.OnDataChanged();
            if (movingTiles.Count == 0 && movingGroupIndex != -1)
            {
                FSLogger.Debug($"Moving tiles count became 0, cancelling move mode");
                Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelCancelMoveItem));
            }
        }

        /// <summary>
        /// For a composite, the click goes to FocusedTile. If nothing is focused, an in-range
        /// subItem selects that sub-tile and it stays focused afterwards. An out-of-range subItem
        /// with nothing focused does nothing.
        /// </summary>
        public void OnItemClick(int groupIndex, int itemIndex, int subItem = -1)
        {
            var item = items[groupIndex][itemIndex];
            if (item.Type != "CompositeTileView")
            {
                base.OnItemClick(groupIndex, itemIndex);
            }
            else if (item is CompositeTileViewModel compositeTileModel)
            {
                if (compositeTileModel.FocusedTile == null && subItem >= 0 && subItem < compositeTileModel.Tiles.Count)
                {
                    compositeTileModel.FocusedTile = compositeTileModel.Tiles[subItem];
                }
                if (compositeTileModel.FocusedTile != null)
                {
                    (refModel as FSEdenModel)?.OnItemClick(compositeTileModel.FocusedTile.Tile);
                }
            }
        }

        /// <summary>
        /// prev is the tile the moved tile should follow; FinishMoving passes null when the drop
        /// index is 0.
        /// </summary>
        void MoveTile(Tile prev, Tile curr)
        {
            refModel.MoveItem(null, prev, curr);
        }

        /// <summary>
        /// Commits the move and returns the position to focus. Removing the merged tile leaves the
        /// group without any moving tiles, so list[itemIndex - 1] is the tile in front of the drop
        /// point. Each moving tile is then placed after the previous one. Example: [A,C,E], moving
        /// [B,D], itemIndex 1 gives MoveTile(A,B) and then MoveTile(B,D).
        /// </summary>
        internal Position FinishMoving(int groupIndex, int itemIndex, LauncherView.MoveMode moveMode)
        {
            FSLogger.Debug($"Finishing RequestMove groupIndex={groupIndex} itemIndex={itemIndex} moveMode={moveMode}");
            // A group mismatch is only logged; the copy below still reads movingGroupIndex.
            if (movingTiles.Count > 0 && groupIndex != movingGroupIndex)
            {
                FSLogger.Exception(new Exception($"Inconsistency detected: movingGroup={movingGroupIndex}, but moved item appeared at group={groupIndex}"));
            }


            List<TileViewModel> list = new List<TileViewModel>(items[movingGroupIndex]);
            FSLogger.Debug("Items = " + TileUtils.Describe(list));
            if (movingTiles.Count > 0)
            {
                list.RemoveAt(movingItemInitialIndex + moveShift);
            }

            // The move state is cleared before the model calls, so any refresh they cause rebuilds
            // the group without the merged tile.
            Queue<Tile> queue = new Queue<Tile>(movingTiles);
            movingTiles.Clear();
            movingGroupIndex = -1;
            movingItemInitialIndex = -1;
            moveShift = 0;

            // The last tile committed is looked up again after the refresh so focus lands on it.
            Tile toFind = queue.LastOrDefault();
            Tile previousData = (itemIndex == 0) ? null : list[itemIndex - 1].Tile;
            FSLogger.Debug("previousData = " + previousData?.ID);
            while (queue.Count > 0)
            {
                Tile currData = queue.Dequeue();
                FSLogger.Debug($"FinishMoving item=" + currData?.ID + " previous=" + previousData?.ID);
                MoveTile(previousData, currData);
                previousData = currData;
            }

            UpdateAndNotifyViewChange();
            if (toFind != null)
            {
                Position p = FindChildPosition(toFind);
                if (p != null)
                {
                    return p;
                }
                else
                {
                    FSLogger.Error($"Movable item {toFind.ID} disappeared from launcher when move state is finished, items = {TileUtils.Describe(items)}");
                }
            }

            // Default focus
            var newFocusPosition = GetMaxBoundPosition(groupIndex, itemIndex);
            if (newFocusPosition == null)
            {
                FSLogger.Exception(new Exception($"Can't have empty position in launcher"));
            }
            FSLogger.Error($"No Moving Tile, Return default focus position: group={newFocusPosition.Group} item={newFocusPosition.Item}");
            return newFocusPosition;
        }

        /// <summary>
        /// Current index of the merged moving tile, or null outside move mode.
        /// </summary>
        internal Position GetMovingPosition()
        {
            return movingTiles.Any() ? new Position(movingGroupIndex, movingItemInitialIndex + moveShift) : null;
        }

        /// <summary>
        /// Swaps the two entries directly in items and adds to+from's difference to the shift; for
        /// adjacent indices the swap moves the item one step. Example: from 3 to 4 adds 1. A group
        /// other than the moving one throws.
        /// </summary>
        internal void ItemMoved(int groupIndex, int from, int to)
        {
            FSLogger.Debug($"ItemMoved in group {groupIndex} from {from} to {to}");
            if (movingGroupIndex != groupIndex)
            {
                throw new Exception($"ItemMoved in group={groupIndex}, but not same as current moving group={movingGroupIndex}");
            }
            moveShift += (to - from);

            TileViewModel temp = items[groupIndex][from];
            items[groupIndex][from] = items[groupIndex][to];
            items[groupIndex][to] = temp;

            FSLogger.Debug($"moveShift = {moveShift}, movingItemOriginalIndex = {movingItemInitialIndex} current group = {TileUtils.Describe(items[groupIndex])}");
        }

        /// <summary>
        /// Stays inside one group and returns null past either edge; for a composite entry it
        /// returns that entry's own Tile.
        /// </summary>
        internal Tile GetNextTile(int groupIndex, int itemIndex, string direction)
        {
            itemIndex = GetNextItemIndex(itemIndex, direction);

            if (0 <= itemIndex && itemIndex < items[groupIndex].Count)
            {
                return items[groupIndex][itemIndex].Tile;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Left-to-right, "Left" lowers the index; under RTL (the first tile on the right) "Left"
        /// raises it. Any other direction string counts as right.
        /// </summary>
        internal int GetNextItemIndex(int itemIndex, string direction)
        {
            int resultIndex = itemIndex;
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                resultIndex += (direction == "Left" ? 1 : -1);
            }
            else
            {
                resultIndex += (direction == "Left" ? -1 : 1);
            }
            return resultIndex;
        }

        /// <summary>
        /// Collects up to sideCount tiles on the left, nearest first, then walks right. The right
        /// walk takes sideCount steps plus however many the left side fell short. Example:
        /// sideCount 2 with one tile found on the left gives 3 right steps. Steps count positions
        /// visited, not tiles added, so leaving a composite or crossing an empty group uses a step.
        /// Returns null if the tile is not found.
        /// </summary>
        internal List<Tile> GetNeighbourTiles(Tile tile, int sideCount)
        {
            var pos = FindChildPosition(tile);
            if (pos == null)
            {
                FSLogger.Error($"cannot find child position");
                return null;
            }

            List<Tile> neighbours = new List<Tile>();

            // step stands for number of existing neighbour-tile on left(stepLeft) or right(stepRight)
            int group, item, subItem;
            int step;

            // collect tiles on left
            group = pos.Group;
            item = pos.Item;
            subItem = (pos as CompositePosition)?.SubItem ?? -1;
            FSLogger.Debug($"get left neighbour tiles for [{tile.ID}] [{group}:{item}:{subItem}]");

            step = 0;
            for (int i = 0; i < sideCount; i++)
            {
                // Inside a composite, moving left walks its sub-tiles. Stepping below index 0
                // yields null and sets subItem to -1, so the next iteration continues with the
                // previous item.
                if (subItem != -1)
                {
                    --subItem;
                    var leftTile = GetCompositeTile(group, item, subItem);
                    if (leftTile != null)
                    {
                        neighbours.Add(leftTile);
                        step++;
                        FSLogger.Debug($"[{leftTile.ID} added]");
                    }
                    continue;
                }

                --item;
                if (item < 0)
                {
                    --group;
                    if (group < 0)
                        break;

                    item = items[group].Count - 1;
                }
                // An empty previous group leaves item at -1, so this iteration adds nothing and
                // the next one moves to the group before it.
                if (item < 0)
                    continue;

                // Right-most sub-item of composite-item is rightside of single normal item
                if (items[group][item].Type == "CompositeTileView")
                {
                    var composite = items[group][item] as CompositeTileViewModel;
                    if (composite != null)
                    {
                        subItem = composite.Tiles.Count - 1;
                        var rightTile = GetCompositeTile(group, item, subItem);
                        if (rightTile != null)
                        {
                            neighbours.Add(rightTile);
                            step++;
                            FSLogger.Debug($"[{rightTile.ID} added]");
                        }
                    }
                }
                else
                {
                    neighbours.Add(items[group][item].Tile);
                    step++;
                    FSLogger.Debug($"[{items[group][item].Tile.ID} added]");
                }
            }
            FSLogger.Debug($"Finish adding left side");

            // collect tiles on right
            group = pos.Group;
            item = pos.Item;
            subItem = (pos as CompositePosition)?.SubItem ?? -1;
            FSLogger.Debug($"get right neighbour tiles for [{tile.ID}] [{group}:{item}:{subItem}]");

            // Double step, because we will recollect tiles on left that will be already collected.
            var stepRight = sideCount + (sideCount - step);
            for (int i = 0; i < stepRight; i++)
            {
                // Once subItem runs past the composite's last tile, GetCompositeTile returns null
                // and the walk falls through to the next item.
                if (subItem != -1)
                {
                    ++subItem;

                    var rightTile = GetCompositeTile(group, item, subItem);
                    if (rightTile != null)
                    {
                        neighbours.Add(rightTile);
                        FSLogger.Debug($"[{rightTile.ID} added]");
                        continue;
                    }

                    FSLogger.Debug($"next tile is not composite tile");
                }

                ++item;
                if (item >= items[group].Count)
                {
                    ++group;
                    if (group >= items.Count)
                        break;

                    item = 0;
                }

                if (items[group].Count > 0 && items[group][item].Type == "CompositeTileView")
                {
                    subItem = subItem == -1 ? 0 : subItem;
                }
                else
                {
                    subItem = -1;
                }

                FSLogger.Debug($"Adding [{group}:{item}:{subItem}]");
                if (item < items[group].Count)
                {
                    neighbours.Add(items[group][item].Tile);
                    FSLogger.Debug($"[{items[group][item].Tile.ID} added]");
                }
            }

            return neighbours;
        }

        /// <summary>
        /// Returns null for entries that are not composites and for out-of-range sub-indices; both
        /// walks in GetNeighbourTiles rely on that null to detect leaving a composite.
        /// </summary>
        private Tile GetCompositeTile(int group, int item, int subItem)
        {
            var target = items[group][item] as CompositeTileViewModel;
            if (target == null || subItem < 0 || subItem >= target.Tiles.Count)
                return null;

            return target.Tiles[subItem].Tile;
        }
    }
}
