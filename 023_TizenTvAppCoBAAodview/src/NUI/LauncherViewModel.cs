using System;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
	internal class LauncherViewModel : ListViewModel
	{
		// This is important to keep empty groups or else their layout won't show
		protected override bool KeepEmptyGroups => true;

		// Tiles being moved around by the user
		private List<Tile> movingTiles = new List<Tile>();

		// How many steps away from its origin is the moving tile
		// Example: = 1 when moved to the right, = -2 means the user moved left twice
		private int moveShift = 0;

		// Index of the group being moved
		private int movingGroupIndex = -1;

		// Index of the item being moved when the move started (it's initial position)
		private int movingItemInitialIndex = -1;

		public LauncherViewModel(FSEdenModel model) : base(model)
		{
		}

		protected override (List<TileViewModel>, List<List<TileViewModel>>) GenerateGroupsAndItems()
		{
			var (groups, items) = base.GenerateGroupsAndItems();
			FSLogger.Debug("original:" + items.Describe());

			if (movingGroupIndex != -1)
			{
				var movingGroupItems = items[movingGroupIndex];
				FSLogger.Debug("movingGroupItems = " + movingGroupItems.Describe());

				// Remove tiles that don't belong to the group being moved because they can't be moved
				FSLogger.Debug("movingTiles = " + movingTiles.Describe());
				// Only tiles in the moving group can move; any selected tile found elsewhere is
				// dropped from movingTiles here.
				movingTiles.RemoveAll((tile) => movingGroupItems.Find((tvm) => tvm.Tile == tile) == null);

				var movingOrigin = movingTiles.FirstOrDefault();
				FSLogger.Debug("Moving origin = " + movingOrigin?.ID);

				// When no selected tile survives, items stay as the base produced them and no
				// moving tile view model is built.
				if (movingOrigin == null)
				{
					FSLogger.Debug("No movable tiles, will cancel move mode");
					return (groups, items);
				}

				// Remove tiles that already moved but were dropped before the moving origin
				movingGroupItems.RemoveAll((tvm) => movingTiles.Contains(tvm.Tile) && tvm.Tile != movingOrigin);

				// Create a view model for the moving item and choose if single or multi
				var unmovedPosition = movingGroupItems.FindIndex((tvm) => tvm.Tile == movingOrigin);
				FSLogger.Debug("unmovedPosition = " + unmovedPosition);
				movingItemInitialIndex = unmovedPosition;

				// Example: origin at index 2 with moveShift -3 gives -1, which is clamped to 0
				// below.
				var movedPosition = unmovedPosition + moveShift;

				if (movedPosition < 0)
					movedPosition = 0;

				if (!(movedPosition < movingGroupItems.Count))
					movedPosition = movingGroupItems.Count - 1;

                // Writing back the clamped shift keeps GetMovingPosition inside the row, e.g.
                // shift -3 becomes -2.
                moveShift = movedPosition - unmovedPosition;
                FSLogger.Debug("movedPosition = " + movedPosition);

                // Several selected tiles are shown as one multi-tile item; a single tile keeps a
                // plain view model.
                TileViewModel movingTileViewModel = movingTiles.Count > 1 ? new MultiTileViewModel(movingTiles) : new TileViewModel(movingOrigin);

				// Removal happens before insertion, so movedPosition counts indices in the list
				// without the origin; Count - 1 as the upper clamp keeps Insert in range.
				movingGroupItems.RemoveAt(unmovedPosition);
				movingGroupItems.Insert(movedPosition, movingTileViewModel);
				FSLogger.Debug("movingGroupItems = " + movingGroupItems.Describe());
			}

			FSLogger.Debug("returning:" + items.Describe());
			return (groups, items);
		}

		protected override void GenerateItems(string groupID, IReadOnlyList<TileViewModel> tileList, ref List<List<TileViewModel>> items)
		{
			FSLogger.Debug("GenerateItems");
			if (tileList == null || tileList.Count == 0)
			{
				FSLogger.Debug("GenerateItems tileList == null || tileList.Count == 0");
			}
			else
				items.Add(tileList.ToList());
		}

		internal void AddMoveTile(Tile tile)
		{
			var position = FindChildPosition(tile);

			if (position != null)
			{
				// The first tile added starts a new move: the shift resets and its group becomes
				// the only group that can move.
				if (movingTiles.Count == 0)
				{
					moveShift = 0;
					movingGroupIndex = position.Group;
				}

				// Adding the same tile twice is ignored, so a repeated add does not grow the
				// selection.
				if (!movingTiles.Contains(tile))
                {
					movingTiles.Add(tile);
                }

				// Now it will show the tile in move mode
				UpdateAndNotifyViewChange();

				var movingPosition = GetMovingPosition();
				FSLogger.Debug($"movingGroupIndex={movingPosition?.Group} movingItemIndex={movingPosition?.Item}");
			}
			else
				FSLogger.Error($"Couldn't find movable tile {tile?.ID} in launcher: {items.Describe()}");
		}

        internal Position FindParentPosition(Tile acceleratorTile)
		{
			// find parent tile, his parent and find position
			// ie: from survey tile you get the more services tile and find its position
			Tile parent = (refModel as FSEdenModel)?.GetParent(acceleratorTile);

			// Two GetParent steps are taken, so the position returned is the grandparent's; null
			// if either step finds nothing.
			parent = parent != null ? (refModel as FSEdenModel)?.GetParent(parent) : null;

			return parent != null ? GetPosition(parent) : null;
		}

		internal override Position FindChildPosition(Tile tile)
		{
			// Returns the first match by reference in row-major order, or null if the tile is not
			// shown.
			for (int group = 0; group < items.Count; group++)
			{
				for (int item = 0; item < items[group].Count; item++)
				{
					if (items[group][item].Tile == tile)
						return new Position(group, item);
				}
			}

			return null;
		}

		public void OnItemClick(int groupIndex, int itemIndex, int subItem = -1)
		{
			TileViewModel item = items[groupIndex][itemIndex];
			base.OnItemClick(groupIndex, itemIndex);
		}

		private void MoveTile(Tile prev, Tile curr)
		{
			refModel.MoveItem(null, prev, curr);
		}

		internal Position GetMovingPosition()
		{
			// Null when nothing is being moved; otherwise the current index is the initial index
			// plus the accumulated shift.
			if (movingTiles.Any())
                return new Position(movingGroupIndex, movingItemInitialIndex + moveShift);

            return null;

        }

		// Called by the layout. It gives the updated list / new positions of the tile being moved.
		// So when we re-calculate the structure, we can now generate items based on the new index to move them
		internal void ItemMoved(int groupIndex, int from, int to)
		{
			FSLogger.Debug($"ItemMoved in group {groupIndex} from {from} to {to}");

			// Only one group can move at a time; a move reported for any other group throws.
			if (movingGroupIndex != groupIndex)
				throw new Exception($"ItemMoved in group={groupIndex}, but not same as current moving group={movingGroupIndex}");

			// Shift accumulates across calls, e.g. 2 to 3 then 3 to 4 gives +2, so the next
			// regeneration puts the moving item at initial index + 2.
			moveShift += to - from;

			// Swap item positions
			var tmp = items[groupIndex][from];
			items[groupIndex][from] = items[groupIndex][to];
			items[groupIndex][to] = tmp;

			FSLogger.Debug($"moveShift = {moveShift}, movingItemOriginalIndex = {movingItemInitialIndex} current group = {items[groupIndex].Describe()}");
		}

		internal Tile GetTile(int groupIndex, int itemIndex)
		{
			if ((0 <= itemIndex) && (itemIndex < items[groupIndex].Count))
			{
				return items[groupIndex][itemIndex].Tile;
			}

			return null;
		}

        internal Tile GetNextTile(int groupIndex,int itemIndex, string direction)
        {
            itemIndex = GetNextItemIndex(itemIndex, direction);

            // Out-of-range indices give null rather than throwing, which is how callers find a row
            // edge.
            if ((0 <= itemIndex) && (itemIndex < items[groupIndex].Count))
            {
                return items[groupIndex][itemIndex].Tile;
            }

            return null;
        }

		internal int GetNextItemIndex(int itemIndex, string direction)
        {
			int index = itemIndex;
			// Any direction string other than "Left" steps right.
			index += direction == "Left" ? -1 : 1;

			return index;
        }

        internal Dictionary<NeighbourTile, Tile> GetNeighbourTiles(Tile tile, ViewController.FocusMoveDirection direction)
        {
			Position pos = FindChildPosition(tile);

			if (pos == null)
            {
				FSLogger.Error("cannot find child position");
				return null;
			}

			Dictionary<NeighbourTile, Tile> tiles = new Dictionary<NeighbourTile, Tile>();
			var row = pos.Group;
			var col = pos.Item;
			
			// for example, UI design guide 
			tiles.Add(NeighbourTile.Select, tile);

			Tile left = GetNextTile(row, col, "Left");
			if (left != null)
			{
				tiles.Add(NeighbourTile.Left, left);

				// Show one more tile when there is left or left left tile 
				if (direction == ViewController.FocusMoveDirection.Right)
				{
					left = GetNextTile(row, col - 1, "Left");
					if (left != null)
					{
						tiles.Add(NeighbourTile.LeftLeft, left);
					}
				}
			}


			Tile right = GetNextTile(row, col, "Right");
			if (right != null)
            {
				tiles.Add(NeighbourTile.Right, right);

				// Show one more tile when there is right or right right tile 
				if (direction == ViewController.FocusMoveDirection.Left)
				{
					right = GetNextTile(row, col + 1, "Right");
					if (right != null)
					{
						tiles.Add(NeighbourTile.RightRight, right);
					}
				}
			}

			return tiles;
		}

		internal List<Tile> GetLauncherTiles()
        {
			if (items == null)
            {
				return null;
            }

			List<Tile> tiles = new List<Tile>();

			// Only the first row is read; an empty items list would throw here.
			int itemCount = items[0].Count;
			for (int i = 0; i < itemCount; i++)
			{
				tiles.Add(GetTile(0, i));
			}

			return tiles;
		}

        public enum NeighbourTile
		{
			LeftLeft = 0,
			Left = 1,
			Select = 2,
			Right = 3,
			RightRight = 4
		}

	}
}
