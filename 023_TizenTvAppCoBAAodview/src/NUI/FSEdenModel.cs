/*
 * Keeps a tree of Tile objects that mirrors incoming Entity items, and tells observers when parts
 * of the tree change. childrenMap holds each parent's ordered children, and tileEntityMap holds
 * the entity each tile was last filled from. Add, insert, update, remove and move calls change
 * these maps and then queue the affected parent. The queue is sent out as ModelDataChanged events
 * plus one ModelDiffFinished, but only while UI updates are enabled. When GUIDef.ADDITEM_SKIP_ON
 * is set, children of the app and system layers are only prefilled, and UpdateItem starts a 10 ms
 * timer whose tick fills them. Image errors and finished downloads come back as UpdateItem calls
 * on the affected tile.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    /// <summary>
    /// This class is AoD data model by using NUI UI Toolkit.
    /// </summary>
    internal partial class FSEdenModel : FSModelBase
    {
        /// <summary>
        /// Stored by SetGetURLHandler.
        /// </summary>
        private GetPathHandler PathHandler;

        /// <summary>
        /// Each parent tile maps to its children in display order. InsertItem and MoveItem place
        /// tiles by index in these lists. A parent gets an entry only when its first child arrives,
        /// and GetParent searches every list linearly.
        /// </summary>
        private Dictionary<Tile, List<Tile>> childrenMap = new Dictionary<Tile, List<Tile>>();
        /// <summary>
        /// Each tile maps to the entity last used to fill it. AddItem and InsertItem write it
        /// inside a lock on the map itself. RemoveItem uses membership here to tell whether a tile
        /// still exists.
        /// </summary>
        private Dictionary<Tile, Entity> tileEntityMap = new Dictionary<Tile, Entity>();

        /// <summary>
        /// Parents whose children changed since the last flush. Being a set, a parent changed
        /// several times is reported once.
        /// </summary>
        private readonly HashSet<Tile> notifyChangedTiles = new HashSet<Tile>();

        /// <summary>
        /// Created empty in the constructor and filled when "s/firstscreen" is added with a null
        /// parent. It never appears as a child in childrenMap, so GetParent returns null for it.
        /// </summary>
        private Tile root;

        /// <summary>
        /// Calls back OnTileUpdateNecessary. NotifyDownloadDone feeds it URLs, and RemoveItem drops
        /// tiles from it.
        /// </summary>
        private ImageUpdateManager imageUpdateManager;

        /// <summary>
        /// Tiles that were only prefilled under the app or system layer and are waiting for
        /// AddMissingItem to fill them.
        /// </summary>
        private List<Tile> skipAddItem = new List<Tile>();
        /// <summary>
        /// Holds at most one tile: the latest tile added through the normal AddItem path that is
        /// not a preinstalled app. UpdateItem sends UpdateToShowItem for it.
        /// </summary>
        private List<Tile> needUpdateToShowAddItem = new List<Tile>();
        /// <summary>
        /// Created on demand by UpdateItem when skipping is on; AddMissingItem stops, disposes and
        /// nulls it.
        /// </summary>
        private Timer updateTimer = null;

        /// <summary>
        /// Gates both the flush of queued parents and UpdateToShowItem events.
        /// </summary>
        private bool uiUpdateEnabled = false;

        public FSEdenModel()
        {
            imageUpdateManager = new ImageUpdateManager(OnTileUpdateNecessary);

            root = new Tile(OnTileImageExistError);
        }

        /// <summary>
        /// Flushes at once any parents queued while updates were off, so observers catch up on
        /// changes made in the meantime.
        /// </summary>
        internal void EnableUiUpdate()
        {
            uiUpdateEnabled = true;
            NotifyDataChanged();
        }

        /// <summary>
        /// Later changes still queue in notifyChangedTiles until the next enable. UpdateToShowItem
        /// requests made while disabled are dropped, not queued.
        /// </summary>
        internal void DisableUiUpdate()
        {
            uiUpdateEnabled = false;
        }

        /// <summary>
        /// Adds a tile for the entity as the last child of parent and returns it, or returns null
        /// on a null entity or an illegal root. With a null parent, only "s/firstscreen" is
        /// accepted: it fills the existing root tile instead of creating a new one, and sends no
        /// notification.
        /// </summary>
        internal override Tile AddItem(Tile parent, Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Debug("Error: parameter entity is null!");
                return null;
            }

            FSLogger.Debug("FSEdenModel.AddItem id = " + entity.ID + " to parent = " + (parent?.ID ?? "null"));

            if (parent == null)
            {
                if (entity.ID != "s/firstscreen")
                {
                    FSLogger.Error("Trying to add item " + entity.ID + " as root item");
                    return null;
                }
                else
                {
                    parent = root;

                    FillTile(parent, entity);

                    tileEntityMap[parent] = entity;

                    return root;
                }
            }

            // Children lists are created on demand, so the first child of any parent creates its
            // entry.
            if (!childrenMap.ContainsKey(parent))
            {
                childrenMap[parent] = new List<Tile>();
            }

            var curr = new Tile(OnTileImageExistError);

            // Under the app or system layer with skipping on, the tile gets only its identity and
            // visibility. It goes into skipAddItem, and no event or show marker is raised for it.
            if(((parent.ID == "s/app.layer") || (parent.ID == "s/system.layer")) && GUIDef.ADDITEM_SKIP_ON == true)
            {
                FSLogger.Debug("FSEdenModel.AddItem Skip");

                // Skip FillTile and NotifyDataChanged so that initial layer won't be loaded any children tile.
                // At FirstScreenLaunched event, initial layer will be reloaded with all children tiles.
                PreFillTile(curr, entity);
                childrenMap[parent].Add(curr);

                skipAddItem.Add(curr);

                lock (tileEntityMap)
                {
                    tileEntityMap[curr] = entity;
                }
            }
            else
            {
                FillTile(curr, entity);

                childrenMap[parent].Add(curr);

                lock (tileEntityMap)
                {
                    tileEntityMap[curr] = entity;
                }

                // The parent is queued before the show marker is set. UpdateItem raises the show
                // event only later, when the tile is refilled.
                TryNotifyDataChanged(parent);

                SetUpdateToShowAddItem(curr);
            }

            return curr;
        }

        /// <summary>
        /// Queues parent and flushes the whole queue if UI updates are enabled. Otherwise the
        /// parent waits for EnableUiUpdate.
        /// </summary>
        private void TryNotifyDataChanged(Tile parent)
        {
            FSLogger.Debug("TryNotifyDataChanged");

            if (!notifyChangedTiles.Contains(parent))
            {
                notifyChangedTiles.Add(parent);
            }

            if (uiUpdateEnabled)
            {
                NotifyDataChanged();
            }
        }

        private void NotifyDataChanged()
        {
            FSLogger.Debug("NotifyDataChanged now");

            // Copying and clearing first means the loop walks a snapshot. Any tile queued while
            // these events are delivered stays for the next flush.
            Tile[] tiles = notifyChangedTiles.ToArray();
            notifyChangedTiles.Clear();

            foreach (Tile tile in tiles)
            {
                // One event per queued parent. With three parents queued, observers get three
                // ModelDataChanged events, then a single ModelDiffFinished.
                Notify(new FSModelEventArgs(FSEventArgs.FSEventType.ModelDataChanged, null, null, null, null, tile, -1, -1));
            }

            // The view models have made their diffs: the accelerator view loads its page again.
            if (tiles.Length > 0)
            {
                Notify(new FSModelEventArgs(FSEventArgs.FSEventType.ModelDiffFinished));
            }
        }

        /// <summary>
        /// Sends UpdateToShowItem for curr under parent only while UI updates are enabled.
        /// Otherwise it logs and returns, and the caller still clears its marker.
        /// </summary>
        private void NotifyUpdateToShowItem(Tile curr, Tile parent)
        {
            if(!uiUpdateEnabled)
            {
                FSLogger.Error("uiUpdateEnabled false");
                return;
            }

            FSLogger.Info("NotifyUpdateToShowItem now");

            Notify(new FSModelEventArgs(FSEventArgs.FSEventType.UpdateToShowItem, null, null, null , curr, parent, -1, -1));
        }

        /// <summary>
        /// Creates a fully filled tile just after previous among parent's children; it never takes
        /// the skip path or sets a show marker. A null parent with "s/firstscreen" adds a new child
        /// of root rather than filling root.
        /// </summary>
        internal override Tile InsertItem(Tile parent, Tile previous, Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Debug("Error: parameter entity is null!");
                return null;
            }

            FSLogger.Debug("FSEdenModel.InsertItem id = " + entity.ID + " to parent = " + (parent?.ID ?? "null"));

            if (parent == null)
            {
                if (entity.ID != "s/firstscreen")
                {
                    FSLogger.Error("Trying to add item " + entity.ID + " as root item");
                    return null;
                }
                parent = root;
            }

            var curr = new Tile(OnTileImageExistError);
            FillTile(curr, entity);

            if (!childrenMap.ContainsKey(parent))
            {
                childrenMap[parent] = new List<Tile>();
            }

            var pos = childrenMap[parent].IndexOf(previous);

            // If previous is missing or not among the children, IndexOf gives -1 and the tile goes
            // to the front. With children [A,B,C] and previous B (index 1), the tile is inserted
            // at 2, giving [A,B,X,C].
            pos = (pos == -1) ? 0 : pos + 1;
            childrenMap[parent].Insert(pos, curr);

            lock (tileEntityMap)
            {
                tileEntityMap[curr] = entity;
            }

            TryNotifyDataChanged(parent);

            return curr;
        }

        /// <summary>
        /// Tick handler of updateTimer. It fully fills each skipped tile that is still mapped, so
        /// tiles removed meanwhile are passed over, and it queues each tile's parent. Returning
        /// false, together with the explicit stop and dispose, ends the timer after this one tick.
        /// </summary>
        private bool AddMissingItem(object source, Timer.TickEventArgs tickEventArgs)
        {
            using (var checkTime = new CheckTime("CT:AddMissingItem"))
            {
                foreach(Tile tile in skipAddItem)
                {
                    if (!tileEntityMap.ContainsKey(tile))
                        continue;
                    FSLogger.Debug("Added ID : " + tile.ID);
                    FillTile(tile, tileEntityMap[tile]);

                    var parent = GetParent(tile);
                    TryNotifyDataChanged(parent);
                }

                skipAddItem.Clear();

                if(updateTimer != null)
                {
                    updateTimer.Stop();
                    updateTimer.Dispose();
                    updateTimer = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Refills curr from entity, replaces its mapping and queues its parent; it returns false
        /// only for a null entity or tile. With skipping on, each call restarts the 10 ms timer. It
        /// also removes curr from skipAddItem, because the tile is filled directly here.
        /// </summary>
        internal override bool UpdateItem(Tile curr, Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Info("Error: parameter entity is null!");
                return false;
            }

            FSLogger.Info("FSModelBase.UpdateItem id = " + entity?.ID);

            if (curr == null)
            {
                FSLogger.Info("FSEdenModel.UpdateItem curr = null");
                return false;
            }

            if(GUIDef.ADDITEM_SKIP_ON == true)
            {
                if (updateTimer == null)
                {
                    updateTimer = new Timer(10);
                    updateTimer.Tick += AddMissingItem;
                }

                FSLogger.Info("FSEdenModel.UpdateItem updateTimer start");

                updateTimer.Start();

                skipAddItem.Remove(curr);
            }

            // update to current tile
            FillTile(curr, entity);
            // Set even for a tile that was not mapped before.
            tileEntityMap[curr] = entity;

            var parent = GetParent(curr);
            TryNotifyDataChanged(parent);

            // Update to show on launcher window
            if (needUpdateToShowAddItem.Contains(curr))
            {
                FSLogger.Info("updateItem to show - needUpdateToShowAddItem : " + curr.ID);

                NotifyUpdateToShowItem(curr, parent);
                needUpdateToShowAddItem.Clear();
            }

            FSLogger.Info("FSModelBase UpdateItem return, type = " + curr?.GetType().FullName);

            return true;
        }

        /// <summary>
        /// Removes curr and its whole subtree from both maps and from imageUpdateManager. It
        /// returns false for a null tile, or one no longer in tileEntityMap, so removing twice is
        /// harmless.
        /// </summary>
        internal override bool RemoveItem(Tile curr)
        {
            FSLogger.Debug("FSModelBase.RemoveItem id = " + curr?.ID);

            if (curr == null)
            {
                FSLogger.Debug("FSEdenModel.RemoveItem curr = null");
                return false;
            }

            if (!tileEntityMap.ContainsKey(curr))
            {
                FSLogger.Debug("FSEdenModel.RemoveItem can't find curr, it may already be removed");
                return false;
            }

            var entity = tileEntityMap.GetOrDefault(curr, null);

            // When no list holds curr, the default pair gives a null Key.
            var parent = childrenMap.FirstOrDefault(pair => pair.Value.Contains(curr)).Key;

            FSLogger.Debug("FSEdenModel.Remove " + curr?.ID + " from parent = " + parent?.ID);

            foreach (var items in childrenMap.Values)
            {
                if (items.Remove(curr))
                {
                    tileEntityMap.Remove(curr);
                    imageUpdateManager.RemoveTile(curr);
                    break;
                }
            }

            // Drops curr's own children list and every descendant; curr itself was already
            // unmapped above.
            RemoveChild(curr);

            // A tile without a parent, such as root, queues root instead.
            TryNotifyDataChanged(parent ?? root);

            // The parent's Remove callback receives the removed entity, after the maps are
            // updated.
            parent?.Remove?.Invoke(entity);

            FSLogger.Debug("FSModelBase RemoveItem return, id = " + curr?.ID);

            return true;
        }

        /// <summary>
        /// Depth first: each child's descendants are unmapped before the child, then the parent's
        /// list entry is deleted. The tile passed in keeps its own tileEntityMap entry.
        /// </summary>
        private void RemoveChild(Tile parent)
        {
            if (parent != null && childrenMap.ContainsKey(parent) == true)
            {
                foreach (var child in childrenMap[parent])
                {
                    RemoveChild(child);

                    tileEntityMap.Remove(child);
                    imageUpdateManager.RemoveTile(child);
                }

                childrenMap.Remove(parent);
            }
        }
        /// <summary>
        /// Moves curr after previous. The target parent is previous's parent if found, else parent,
        /// else curr's current parent. A null previous puts curr at the front.
        /// </summary>
        internal override bool MoveItem(Tile parent, Tile previous, Tile curr)
        {
            FSLogger.Debug("FSEdenModel.MoveItem id = " + curr?.ID);

            // Only logged; the move continues, falls back to curr's own parent and moves curr to
            // the front.
            if (parent == null && previous == null)
            {
                FSLogger.Debug("Error: parent and previous tiles are both null!");
            }

            // Find Tile from map whose value contains 'curr'
            var assumedParent = GetParent(curr);

            // Find Tile from map whose value contains 'previous'
            var previousParent = GetParent(previous);

            if (curr == null)
            {
                FSLogger.Debug("current item is null");
                return false;
            }

            // When both are given, previous must already be a child of parent.
            if (parent != null && previous != null && parent != previousParent)  // does parent exists at 'previous' ?
            {
                FSLogger.Debug("cannot find previous in parent");
                return false;
            }

            if (assumedParent == null)  // is 'curr' in the tile child?
            {
                FSLogger.Debug("cannot find from parent");
                return false;
            }

            var delegateParent = previousParent ?? parent ?? assumedParent;
            if (delegateParent == assumedParent)  // change order
            {
                // Same parent: curr is taken out before the target index is computed. With
                // [A,B,C,D], moving A after C gives from 0, then IndexOf(C) in [B,C,D] is 1, so to
                // is 2 and the result is [B,C,A,D]. Move(0,2) is reported.
                var from = childrenMap[assumedParent].IndexOf(curr);
                childrenMap[assumedParent].Remove(curr);

                var to = (previous == null) ? 0 : childrenMap[assumedParent].IndexOf(previous) + 1;
                childrenMap[assumedParent].Insert(to, curr);

                TryNotifyDataChanged(assumedParent);
                assumedParent.Move?.Invoke(from, to);

                FSLogger.Debug("FSModelBase.MoveItem done  from:" + from.ToString() + " to:" + to.ToString());
            }
            else  // move tile
            {
                if (!childrenMap.ContainsKey(delegateParent))
                {
                    childrenMap[delegateParent] = new List<Tile>();
                }

                // Cross-parent move: both old and new parents are queued. No Move or Remove
                // callback is invoked here.
                childrenMap[assumedParent].Remove(curr);

                var to = (previous == null) ? 0 : childrenMap[delegateParent].IndexOf(previous) + 1;
                childrenMap[delegateParent].Insert(to, curr);

                TryNotifyDataChanged(assumedParent);
                TryNotifyDataChanged(delegateParent);

                FSLogger.Debug("FSModelBase.MoveItem done  from:" + assumedParent.ID + " to:" + delegateParent.ID);
            }

            return true;
        }

        /// <summary>
        /// Returns the first parent whose list contains item, or null for root, unknown tiles and
        /// removed tiles.
        /// </summary>
        internal Tile GetParent(Tile item)
        {
            foreach(var pair in childrenMap)
            {
                if(pair.Value.Contains(item) == true)
                {
                    return pair.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Passed to every Tile constructor. It refills a tile that is still mapped through
        /// UpdateItem, with the same entity, so the tile is rebuilt; removed tiles are only logged.
        /// </summary>
        private void OnTileImageExistError(Tile tile)
        {
            FSLogger.Debug("Request deal with image exist error of tile " + tile.ID);

            if (tileEntityMap.ContainsKey(tile))
            {
                FSLogger.Debug("Some image resource used by this tile is not existed!");

                // To create substitute tile use default image
                UpdateItem(tile, tileEntityMap[tile]);
            }
            else
            {
                FSLogger.Error("This tile has been removed!");
            }
        }

        /// <summary>
        /// Invoked by imageUpdateManager. It indexes tileEntityMap directly, without the membership
        /// check that OnTileImageExistError makes.
        /// </summary>
        private void OnTileUpdateNecessary(Tile tile)
        {
            FSLogger.Debug("Request update of tile " + tile.ID);

            UpdateItem(tile, tileEntityMap[tile]);
        }

        /// <summary>
        /// Forwards the URL; imageUpdateManager may answer by calling OnTileUpdateNecessary for
        /// tiles that use it.
        /// </summary>
        internal override void NotifyDownloadDone(String url)
        {
            FSLogger.Debug("NotifyDownloadDone " + url);

            imageUpdateManager.NotifyUrlUpdate(url);
        }

        /// <summary>
        /// Returns null for a null or unmapped tile.
        /// </summary>
        internal override Entity MapEntity(Tile tile)
        {
            if(tile != null && tileEntityMap.TryGetValue(tile, out var entity))
            {
                return entity;
            }

            return null;
        }

        /// <summary>
        /// Creates each view model once, adds it as an observer and registers it as a singleton;
        /// later calls return the registered instance. Only the launcher model gets root. An
        /// unknown name returns null.
        /// </summary>
        internal FSViewModelBase GetViewModel(string strVmName)
        {
            switch (strVmName)
            {
                case "Launcher":
                    {
                        LauncherViewModel launcherViewModel = Singleton.Resolve<LauncherViewModel>();
                        if (launcherViewModel == null)
                        {
                            launcherViewModel = new LauncherViewModel(this);
                            launcherViewModel.SetRoot(root);

                            AddObserver(launcherViewModel);

                            Singleton.Register<LauncherViewModel>(launcherViewModel);
                        }
                        return launcherViewModel;
                    }
                case "Accelerator":
                    {
                        AcceleratorViewModel acceleratorViewModel = Singleton.Resolve<AcceleratorViewModel>();
                        if (acceleratorViewModel == null)
                        {
                            acceleratorViewModel = new AcceleratorViewModel(this);

                            AddObserver(acceleratorViewModel);

                            Singleton.Register<AcceleratorViewModel>(acceleratorViewModel);
                        }
                        return acceleratorViewModel;
                    }
                default:
                    break;
            }

            return null;
        }

        internal override IReadOnlyList<Tile> GetChildren(Tile parent)
        {
            // null is passed as the fallback for a parent with no children entry, such as a leaf
            // or a removed tile.
            return childrenMap.GetOrDefault(parent, null);
        }

        internal void SetGetURLHandler(GetPathHandler pathHandler)
        {
            PathHandler = pathHandler;
        }

        internal void OnItemClick(Tile tile)
        {
            tile?.Selected?.Invoke();
        }

        /// <summary>
        /// Clears the tile and copies only ID, ClassID, InstanceID and Visible. FillTile completes
        /// the tile later, in AddMissingItem or UpdateItem.
        /// </summary>
        private void PreFillTile(Tile tile, Entity entity)
        {
            FSLogger.Debug("PreFillTile Enter, id = " + entity?.ID);

            if ((tile == null) || (entity == null))
            {
                FSLogger.Debug("NULL Tile or Entity, Do nothing.");
                return;
            }

            tile.Clear();

            tile.ID = entity.ID;
            tile.ClassID = entity.ClassID;
            tile.InstanceID = entity.InstanceID;
            tile.Visible = entity.Visible;

            return;
        }

        /// <summary>
        /// Marks tile as the one pending show update unless its InstanceID equals a subdirectory
        /// name under either preinstall folder below TZ_SYS_SHARE. A folder that does not exist is
        /// skipped.
        /// </summary>
        private void SetUpdateToShowAddItem(Tile tile)
        {
            FSLogger.Info("tile id: " + tile.ID + ", instance id: " + tile.InstanceID);

            string WAS_PREINSTALL_PATH_FIRST = Tizen.System.PlatformConfig.GetEnv("TZ_SYS_SHARE") + "/webappservice/preinstall/0/";
            string WAS_PREINSTALL_PATH_SECOND = Tizen.System.PlatformConfig.GetEnv("TZ_SYS_SHARE") + "/webappservice/preinstall/1/";

            if (Directory.Exists(WAS_PREINSTALL_PATH_FIRST))
            {
                DirectoryInfo di = new DirectoryInfo(WAS_PREINSTALL_PATH_FIRST);
                FSLogger.Info(string.Format("WAS_PREINSTALL_PATH_FIRST di.GetDirectories().Length: {0}", di.GetDirectories().Length));

                foreach(DirectoryInfo dirInfo in di.GetDirectories())
                {
                    if(tile.InstanceID == dirInfo.Name)
                    {
                        FSLogger.Info(dirInfo.Name + " is preinstall app, so not add UpdateToShowAddItem.");
                        return;
                    }
                }
            }

            if (Directory.Exists(WAS_PREINSTALL_PATH_SECOND))
            {
                DirectoryInfo di = new DirectoryInfo(WAS_PREINSTALL_PATH_SECOND);
                FSLogger.Info(string.Format("WAS_PREINSTALL_PATH_SECOND di.GetDirectories().Length: {0}", di.GetDirectories().Length));

                foreach (DirectoryInfo dirInfo in di.GetDirectories())
                {
                    if (tile.InstanceID == dirInfo.Name)
                    {
                        FSLogger.Info(dirInfo.Name + " is preinstall app, so not add UpdateToShowAddItem.");
                        return;
                    }
                }
            }

            // Clearing first keeps only the most recently added tile pending.
            needUpdateToShowAddItem.Clear();
            needUpdateToShowAddItem.Add(tile);
        }
    }
}
