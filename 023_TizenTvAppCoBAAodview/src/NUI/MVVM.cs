/*
 * Turns a model's tile tree (root, then visible groups, then visible items) into parallel group
 * and item lists for a list view. It rebuilds those lists when the model reports a change under
 * the root or one of its groups, then diffs the old lists against the new ones to emit insert,
 * remove and update notifications. The flow is OnNotify, then OnDataChanged, then
 * UpdateAndNotifyViewChange, which refreshes the lists and then runs RecursiveDiff. The old lists
 * stay readable through the backup fields only while that diff runs. FSModelBase and
 * FSViewModelBase each keep an observer list and fan events out to it, and Singleton keeps one
 * registered object per type key.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
	internal class ListViewModel : FSViewModelBase
	{
		protected string LogTag;
		/// <summary>
		/// When false, a group whose visible items all lack a CurrentElement (or that has none) is
		/// dropped from groups and items and ends up in hiddenGroups instead.
		/// </summary>
		protected virtual bool KeepEmptyGroups { get { return false; } }
		protected Tile root = null;
		/// <summary>
		/// Parallel to items: in the base GenerateItems, items[g] holds the visible children of
		/// groups[g], so one index addresses both lists.
		/// </summary>
		protected List<TileViewModel> groups { get; private set; } = new List<TileViewModel>();
		protected List<List<TileViewModel>> items { get; private set; } = new List<List<TileViewModel>>();
		/// <summary>
		/// Both backups hold the previous lists only during UpdateAndNotifyViewChange and are null
		/// otherwise; RecursiveDiff reads them as the "before" side.
		/// </summary>
		private List<TileViewModel> groupsBackup = null;
		private List<List<TileViewModel>> itemsBackup = null;
		/// <summary>
		/// Children of root that are not in groups, whether invisible or empty. They are kept so
		/// OnNotify still reacts when, for example, an empty group gains its first item.
		/// </summary>
		private List<Tile> hiddenGroups = new List<Tile>(); // Hide the Tile Item which has no related UI

		/// <summary>
		/// These three fields let OnDataChanged merge change events that arrive while an update is
		/// already running.
		/// </summary>
		private bool updateRequested = false;
		private bool updateInProgress = false;
		private int consequentUpdateCount = 0;

		public ListViewModel(FSModelBase model) : base(model)
		{
			LogTag = GetType().Name;
		}

		internal void SetRoot(Tile rootTile)
		{
			FSLogger.Debug(LogTag + ".SetRoot " + rootTile?.ID);

			root = rootTile;
			// The lists are rebuilt before the reset is sent, so observers that read GetDataList
			// while handling the reset see the new data.
			RefreshViewModel();

			FSLogger.Debug(LogTag + ".SetRoot " + rootTile?.ID + " resetting...");
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelReset));
			FSLogger.Debug(LogTag + ".SetRoot " + rootTile?.ID + " done");
		}

		internal void Clear()
		{
			// Only the root is dropped; groups and items keep their current contents until the
			// next refresh.
			root = null;
		}

		/// <summary>
		/// Returns an empty list when parent is null or the model returns no children, and locks
		/// the model's child list while reading it. Groups are read with allowNullElement true;
		/// items are read with false, so items without a CurrentElement are logged and skipped.
		/// </summary>
		private IReadOnlyList<TileViewModel> GetVisibleChildren(Tile parent, bool allowNullElement)
		{
			IReadOnlyList<Tile> children = parent == null ? null : refModel.GetChildren(parent);

			if (children == null)
			{
				children = new List<Tile>();
			}

			// Currently, all children are contained in the view model.
			List<TileViewModel> vmTiles = new List<TileViewModel>(children.Count);
			lock (children)
			{
				foreach (var tile in children)
				{
					if (tile?.IsVisible() == true)
					{
						if (allowNullElement || tile.CurrentElement != null)
						{
							vmTiles.Add(new TileViewModel(tile));
						}
						else
						{
							FSLogger.Error("Null CurrentElement for tile: " + tile.ID);
						}
					}
				}
			}

			FSLogger.Debug($"{LogTag}.GetVisibleChildren {parent?.ID} returned {vmTiles.Count} items (there are also {children.Count - vmTiles.Count} invisible items)");
			return vmTiles;
		}

		/// <summary>
		/// Returns freshly built lists rather than changing the fields, which lets the caller swap
		/// them in while backups still point at the old ones.
		/// </summary>
		protected virtual (List<TileViewModel>, List<List<TileViewModel>>) GenerateGroupsAndItems()
		{
			IReadOnlyList<TileViewModel> groups = GetVisibleChildren(root, true);

			List<List<TileViewModel>> rawItems = new List<List<TileViewModel>>();
			List<TileViewModel> rawGroups = new List<TileViewModel>();

			foreach (var group in groups)
			{
				IReadOnlyList<TileViewModel> tileViewModelList = GetVisibleChildren(group.Tile, false);

				// Example: if group G has three visible children but none has a CurrentElement,
				// the count is 0, so G and its items are skipped unless KeepEmptyGroups is
				// overridden to true.
				if (tileViewModelList.Count > 0 || KeepEmptyGroups)
				{
					GenerateItems(group.Tile.ID, tileViewModelList, ref rawItems);
					rawGroups.Add(group);
					FSLogger.Debug($"{LogTag} Group {group.Tile.ID}, Item count = {tileViewModelList?.Count}");
				}
			}

			return (rawGroups, rawItems);
		}

		/// <summary>
		/// ToList copies the read-only list, so each group gets its own mutable item list.
		/// </summary>
		protected virtual void GenerateItems(string groupID, IReadOnlyList<TileViewModel> tileList, ref List<List<TileViewModel>> items)
		{
			//Create items for each group
			items.Add(tileList.ToList());
		}

		private void RefreshViewModel()
		{
			FSLogger.Debug(LogTag + ".RefreshViewModel with root = " + root?.ID);

			// Fetches root's raw children, with no visibility filter and with null read as empty,
			// so that anything the generated groups leave out can be recorded.
			IReadOnlyList<Tile> groups = refModel.GetChildren(root) ?? new List<Tile>();

			(this.groups, this.items) = GenerateGroupsAndItems();

			// Example: root children A, B and C, where B is invisible and C has no usable items,
			// give groups [A] and hiddenGroups [B, C].
			hiddenGroups = groups.Where(group =>
			{
				return this.groups.Find(vm => vm.Tile == group) == null;
			}).ToList();

			FSLogger.Debug(LogTag + ".RefreshViewModel items = " + TileUtils.Describe(items));
		}

		internal int GetTotalCount()
		{
			return items.Sum(sublist => sublist.Count);
		}

		internal IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList()
		{
			return items;
		}

		internal IReadOnlyList<TileViewModel> GetGroupList()
		{
			return groups;
		}

		protected int FindGroupIndex(Tile group)
		{
			// Matches by reference on the wrapped tile and returns -1 when the group is not shown.
			return groups.FindIndex(vm => vm.Tile == group);
		}

		internal virtual Position FindChildPosition(Tile tile)
		{
			// Linear scan over every group and item; returns null when the tile is not shown.
			for (int g = 0; g < items.Count; ++g)
			{
				for (int i = 0; i < items[g].Count; ++i)
				{
					if (items[g][i].Tile == tile)
					{
						return new Position(g, i);
					}
				}
			}
			return null;
		}

		internal Position GetInitialFocusPosition()
		{
			return new Position(0, 0);
		}

		/// <summary>
		/// Always returns the initial position, (0,0), whatever tile is passed.
		/// </summary>
		internal Position GetNextFocusablePosition(Tile prevFocusTile)
		{
			return GetInitialFocusPosition();
		}

		internal int ListCount()
		{
			// Counts only the first group and requires at least one group to exist.
			return items[0].Count;
		}

		internal Position GetPosition(Tile tile)
		{
			return FindChildPosition(tile);
		}

		internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
		{
			// Each check returns null instead of indexing when FSLogger.Assert reports a failed
			// condition.
			if (!FSLogger.Assert(groupIndex != -1 && itemIndex != -1, LogTag + " Shouldn't get TileViewModel for item (-1;-1)"))
				return null;

			if (!FSLogger.Assert(groupIndex < items.Count, (string.Format("{0} Avoid beyond upper bound: group={1} item={2} groupCount={3}", LogTag, groupIndex, itemIndex, items.Count))))
				return null;

			if (!FSLogger.Assert(itemIndex < items[groupIndex].Count, (string.Format("{0} Avoid beyond upper bound: group={1} item={2} itemCount={3}", LogTag, groupIndex, itemIndex, items[groupIndex].Count))))
				return null;

			return items[groupIndex][itemIndex];
		}

		public override void OnNotify(FSModelEventArgs args)
		{
			FSLogger.Info(LogTag + ".OnNotify " + args.ToString());
			FSLogger.Info(LogTag + ".OnNotify root:" + root?.ID + ", args.Parent:" + args.Parent?.ID);
			base.OnNotify(args);

			// Events whose parent is neither root, a shown group nor a hidden group are ignored.
			switch (args.Type)
			{
				case FSEventArgs.FSEventType.ModelDataChanged:
					FSLogger.Debug(LogTag + " ModelDataChanged");
					if (root == args.Parent || FindGroupIndex(args.Parent) != -1 || hiddenGroups.Contains(args.Parent))
					{
						FSLogger.Info(LogTag + ".ModelDataChanged at parent = " + args.Parent?.ID);
						OnDataChanged();
					}
					break;

				case FSEventArgs.FSEventType.UpdateToShowItem:
					FSLogger.Debug(LogTag + " UpdateToShowItem");
					if (root == args.Parent || FindGroupIndex(args.Parent) != -1 || hiddenGroups.Contains(args.Parent))
					{
						FSLogger.Info(LogTag + ".UpdateItem at parent = " + args.Parent?.ID);
						FSLogger.Info(LogTag + ".UpdateItem current tile  = " + args.Tile?.ID);

						// Forwards the event with fresh wrappers around the tile and its parent
						// and no indices (-1, -1), leaving the view to locate them.
						Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelUpdateToShowItem, null, null, null,
							new TileViewModel(args.Tile), new TileViewModel(args.Parent), -1, -1));
					}
					break;
			}
		}

		/// <summary>
		/// If observers raise another ModelDataChanged during an update, the nested call only sets
		/// updateRequested and returns. The outer loop then runs another full pass.
		/// consequentUpdateCount counts these passes; reaching 2 only logs an error and does not
		/// stop the loop.
		/// </summary>
		protected virtual void OnDataChanged()
		{
			if (consequentUpdateCount >= 2)
			{
				FSLogger.Error("Too many update iteration, please check the logs");
			}

			/// Request update
			updateRequested = true;
			if (updateInProgress) return; //Update will be executed from the previous iteration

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

		/// <summary>
		/// The backups must take the current references before RefreshViewModel assigns new lists;
		/// otherwise the diff would compare the new data with itself.
		/// </summary>
		protected void UpdateAndNotifyViewChange()
		{
			FSLogger.Debug(LogTag + ".UpdateAndNotifyViewChange");
			//Prepare backup data first
			groupsBackup = groups;
			itemsBackup = items;

			RefreshViewModel();
			RecursiveDiff();

			//Clear backup data
			groupsBackup = null;
			itemsBackup = null;

			//Notify end of diff
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelDiffFinished));
		}

		#region Notify changes to observers
		private void NotifyReset()
		{
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelReset));
		}
		private void NotifyInsertChild(TileViewModel tile, int groupIndex, int itemIndex)
		{
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelInsertItem, null, null, null, tile, null, groupIndex, itemIndex));
		}
		private void NotifyInsertGroup(TileViewModel group, int groupIndex)
		{
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelInsertGroup, null, null, null, group, null, groupIndex, -1));
		}
		private void NotifyRemoveChild(int groupIndex, int itemIndex)
		{
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelRemoveItem, null, null, null, null, null, groupIndex, itemIndex));
		}
		private void NotifyRemoveGroup(int groupIndex)
		{
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelRemoveGroup, null, null, null, null, null, groupIndex, -1));
		}
		private void NotifyUpdateChild(TileViewModel tile, int groupIndex, int itemIndex)
		{
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelUpdateItem, null, null, null, tile, null, groupIndex, itemIndex));
		}
		private void NotifyUpdateGroup(TileViewModel tile, int groupIndex)
		{
			Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelUpdateGroup, null, null, null, tile, null, groupIndex, -1));
		}
		#endregion

		/// <summary>
		/// Passes the clicked tile to the model only when it is an FSEdenModel; otherwise nothing
		/// happens.
		/// </summary>
		public virtual void OnItemClick(int groupIndex, int itemIndex)
		{
			(refModel as FSEdenModel)?.OnItemClick(items[groupIndex][itemIndex].Tile);
		}

		/// <summary>
		/// ExecuteDiff moves one level down with level + 1, so Group leads to Item and Item leads
		/// to None, where RecursiveDiff does nothing.
		/// </summary>
		private enum DiffLevel
		{
			Group,
			Item,
			None
		}
		private delegate void DiffAction(TileViewModel tile = null, int itemIndex = -1);
		/// <summary>
		/// Matches a common head and a common tail by SameTile, and updates matched entries only
		/// when HasSameVersion is false. In the middle it overwrites positions up to the shorter
		/// length, then removes or inserts the rest. Example: before [A,B,C,D] and after [A,X,D]
		/// give head 1 and tail 1. Index 1 is updated to X, index 2 (C) is removed, and D is
		/// version-checked at after-index 2.
		/// </summary>
		private void ExecuteDiff(List<TileViewModel> beforeItems, List<TileViewModel> afterItems, DiffAction insertCallback, DiffAction removeCallback, DiffAction updateCallback, DiffLevel level)
		{
			///Init
			DiffLevel nextLevel = level + 1;
			int beforeItemsLength = beforeItems.Count;
			int afterItemsLength = afterItems.Count;
			int validHeadLength = beforeItems.FindCommonHeadLength(afterItems, (tile1, tile2) => tile1.SameTile(tile2));
			int validTailLength = beforeItems.FindCommonTailLength(afterItems, (tile1, tile2) => tile1.SameTile(tile2));

			///Debug log
			FSLogger.Debug(LogTag + " Diff between:");
			FSLogger.Debug($"                before= " + TileUtils.Describe(beforeItems));
			FSLogger.Debug($"                 after= " + TileUtils.Describe(afterItems));
			FSLogger.Debug($"Keeping head " + TileUtils.Describe(beforeItems, 0, validHeadLength));
			FSLogger.Debug($"Keeping tail " + TileUtils.Describe(beforeItems, beforeItems.Count - validTailLength, validTailLength));

			///First, Update items which are in both before and after.
			for (int index1 = 0; index1 < validHeadLength; ++index1)
			{
				if (!beforeItems[index1].HasSameVersion(afterItems[index1]))
				{
					FSLogger.Debug($"Replacing " + beforeItems[index1].ToString() + " with " + afterItems[index1].ToString());
					updateCallback(afterItems[index1], index1);
				}
				RecursiveDiff(index1, index1, nextLevel);
			}

			///Common
			if (validHeadLength == beforeItemsLength && beforeItemsLength == afterItemsLength)
			{
				FSLogger.Debug($"View model items are not changed, only may be updated");
				return;
			}

			if (beforeItemsLength >= afterItemsLength)
			{
				///Second, Replace items which are in both before and after.
				for (int index = validHeadLength; index < afterItemsLength - validTailLength; ++index)
				{
					FSLogger.Debug($"Replacing " + beforeItems[index].ToString() + " with " + afterItems[index].ToString());
					updateCallback(afterItems[index], index);
					RecursiveDiff(index, index, nextLevel);
				}

				///Third, Remove items which are over the bound.
				for (int index3 = beforeItemsLength - validTailLength - 1; index3 >= afterItemsLength - validTailLength; --index3)
				{
					FSLogger.Debug($"Removing " + beforeItems[index3].ToString());
					///Remove extra items
					removeCallback(null, index3);
				}
			}
			else
			{
				///Second, Replace items which are in both before and after.
				for (int index2 = validHeadLength; index2 < beforeItemsLength - validTailLength; ++index2)
				{
					FSLogger.Debug($"Replacing " + beforeItems[index2].ToString() + " with " + afterItems[index2].ToString());
					updateCallback(afterItems[index2], index2);
					RecursiveDiff(index2, index2, nextLevel);
				}

				///Third, Insert items which are over the bound.
				for (int index3 = beforeItemsLength - validTailLength; index3 < afterItemsLength - validTailLength; ++index3)
				{
					FSLogger.Debug($"Inserting {afterItems[index3].ToString()} to {index3}");
					insertCallback(afterItems[index3], index3);
					RecursiveDiff(-1, index3, nextLevel);
				}
			}

			///Forth, process untouched items. Update info if version is different.
			for (int index4 = validTailLength; index4 > 0; --index4)
			{
				if (!beforeItems[beforeItemsLength - index4].HasSameVersion(afterItems[afterItemsLength - index4]))
				{
					updateCallback(afterItems[afterItemsLength - index4], afterItemsLength - index4);
				}
				RecursiveDiff(beforeItemsLength - index4, afterItemsLength - index4, nextLevel);
			}
		}

		private void RecursiveDiff(int beforeIndex = -1, int afterIndex = -1, DiffLevel level = DiffLevel.Group)
		{
			if (level == DiffLevel.Group)
			{
				// A change in group count sends a full reset instead. The group-level diff
				// therefore only sees lists of equal length, which yield updates only.
				if (groupsBackup.Count != this.groups.Count)
				{
					NotifyReset();
					return;
				}
				ExecuteDiff(groupsBackup, groups,
						(tile, index) => NotifyInsertGroup(tile, index),
						(tile, index) => NotifyRemoveGroup(index),
						(tile, index) => NotifyUpdateGroup(tile, index),
						level
					);
			}
			else if (level == DiffLevel.Item)
			{
				try
				{
					///Internal items. Execute group item's diff.
					///Internally, try - catch is placed to control over disposed groups
					ExecuteDiff(beforeIndex == -1 ? new List<TileViewModel>() : itemsBackup[beforeIndex], items[afterIndex],
						(tile, index) => NotifyInsertChild(tile, afterIndex, index),
						(tile, index) => NotifyRemoveChild(afterIndex, index),
						(tile, index) => NotifyUpdateChild(tile, afterIndex, index),
						level
					);
				}
				catch (Exception e)
				{
					FSLogger.Error(e);
				}
			}
			else
			{
				///NOT USED
			}
		}

		/// <summary>
		/// Group and item indices into the lists returned by GetDataList.
		/// </summary>
		public class Position
		{
			public int Group { get; private set; }
			public int Item { get; private set; }
			public Position(int group, int item)
			{
				Group = group;
				Item = item;
			}
			public override string ToString()
			{
				return string.Format("[group={0} item={1}]", Group, Item);
			}
		}
	}

	///Base class of Model
	internal abstract class FSModelBase
	{
		/// <summary>
		/// Derived models implement the tree operations; this base only holds the observer list.
		/// </summary>
		internal abstract IReadOnlyList<Tile> GetChildren(Tile parent);
		internal abstract Tile AddItem(Tile parent, Entity entity);
		internal abstract Tile InsertItem(Tile parent, Tile previous, Entity entity);
		internal abstract bool UpdateItem(Tile curr, Entity entity);
		internal abstract bool RemoveItem(Tile curr);
		internal abstract bool MoveItem(Tile parent, Tile previous, Tile curr);
		internal abstract Entity MapEntity(Tile tileObj);

		internal abstract void NotifyDownloadDone(string url);

		public void AddObserver(IModelObserver observer)
		{
			observers.Add(observer);
		}
		public void RemoveObserver(IModelObserver observer)
		{
			observers.Remove(observer);
		}

		protected void Notify(FSModelEventArgs e)
		{
			///Copy list safely for inside iteration check
			List<IModelObserver> copiedList = new List<IModelObserver>(observers);
			copiedList.ForEach(o =>
			{
				if (null == o) return;
				o.OnNotify(e);
			});
		}

		protected List<IModelObserver> observers = new List<IModelObserver>();
	}

	///Base class of View
	internal abstract class FSViewBase : IViewModelObserver
	{
		public abstract void OnNotify(FSViewModelEventArgs e);
		internal abstract void CreateViews(object parent);
		internal abstract void OnShow();
		internal abstract void OnHide();
		internal abstract Tile GetFocusedTile();
	}

	///Base class of ViewModel
	internal class FSViewModelBase : IModelObserver
	{
		protected FSModelBase refModel = null;

		/// <summary>
		/// AddObserver rejects null, and Notify iterates this list directly rather than copying it.
		/// </summary>
		protected List<IViewModelObserver> observers = new List<IViewModelObserver>();

		public FSViewModelBase(FSModelBase model)
		{
			refModel = model;
		}

		internal void AddObserver(IViewModelObserver observer)
		{
			if (observer != null)
			{
				observers.Add(observer);
			}
		}
		internal void RemoveObserver(IViewModelObserver observer)
		{
			observers.Remove(observer);
		}
		protected void Notify(FSViewModelEventArgs e)
		{
			observers.ForEach(o =>
			{
				if (null == o) return;
				o.OnNotify(e);
			});
		}

		public virtual void OnNotify(FSModelEventArgs args) {}
	}

	/// <summary>
	/// Maps the compile-time type argument T, not the object's runtime type, to one object. A
	/// second Register for the same T leaves the first in place and returns false. Resolve returns
	/// null when nothing is registered or the stored object is not a T.
	/// </summary>
	internal static class Singleton
	{
		private static Dictionary<Type, object> singletonMap = new Dictionary<Type, object>();

		internal static bool Register<T>(T obj) where T : class
		{
			Type type = typeof(T);
			if (singletonMap.ContainsKey(type))
			{
				FSLogger.Debug("Type is Already Registered. Type = " + type.Name);
				return false;
			}

			singletonMap[type] = obj;
			return true;
		}

		internal static T Resolve<T>() where T : class
		{
			object ret = null;
			if (!singletonMap.TryGetValue(typeof(T), out ret))
			{
				FSLogger.Debug("No Instance Found. Type = " + typeof(T).Name);
			}

			return ret as T;
		}
	}
} // namespace Tizen.Tv.App.CoBA.Aodview.NUI
